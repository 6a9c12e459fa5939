/*
 * Calls PCLinkLib_Connect, the layer the download and meter settings screens use, against a
 * simulated meter chosen by file. Connect attaches the file and links by cable or BLE, failing the
 * test if the link is refused. Download fetches up to a given number of records into a DataTable
 * and asserts that no message box appeared. The link object returned by Connect is reused for
 * setting the clock, writing targets and clearing. Results are checked in the returned rows, the
 * current user profile and the simulated meter's state.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Teldalor.Tests
{
    /// <summary>PCLinkLib_Connect as the download and meter settings screens call it.</summary>
    public class MeterLinkTests
    {
        public MeterLinkTests() { App.Ensure(); }

        /// <summary>
        /// Cable calls pass a MAC of all zeros, and BLE calls pass the meter's address.
        /// </summary>
        static PCLinkLib_Connect Connect(string file, string meterId, PublicFunction.DB_ConWayShow way, string mac = "000000000000")
        {
            Meters.Attach(file);
            var link = new PCLinkLib_Connect();
            string port = "";
            Assert.True(link.Connect2Meter(mac, meterId, way, ref port));
            return link;
        }

        static DataTable Download(PCLinkLib_Connect link, int count = 20)
        {
            DataTable dt = null;
            // Success means a true return and no message box at all.
            Assert.Empty(Modal.Messages_Of(() => Assert.True(link.DownLoad_And_ReadTarget(1, count, ref dt))));
            return dt;
        }

        [Fact]
        public void Cable_download_reads_glucose_rows_merges_the_paired_reading_and_reads_the_targets()
        {
            DataTable dt = Download(Connect("bg4238.txt", "TD4238", PublicFunction.DB_ConWayShow.Cable));

            Assert.Equal(8, dt.Rows.Count);
            // Rows follow record order without the merged record. Records 0 to 4 give rows 0 to 4,
            // record 5 joins row 4, and records 6 to 8 give rows 5 to 7.
            Assert.Equal(new[] { "1", "5", "4", "2", "1", "0", "1", "2" }, dt.Rows.Cast<DataRow>().Select(r => r["PMeterSlotType"].ToString()));
            DataRow paired = dt.Rows[4];
            Assert.Equal(("2026/11/30", "07:30", "112"), (paired["MDate"].ToString(), paired["MTime"].ToString(), paired["PValue1"].ToString()));
            Assert.Equal(("6", "44"), (paired["SMPType"].ToString(), paired["SValue1"].ToString()));
            // Row 7 comes from record 8, which the library reads as Hi; here that status is stored
            // as 2.
            Assert.Equal("2", dt.Rows[7]["PMeasuredStatus"].ToString());
            // Reading the targets also fills the current user profile with the meter's limits, 90
            // and 180.
            Assert.Equal(("90", "180"), (PublicFunction.dr_Now_UserProfile["TargetBG_PC_L"].ToString(), PublicFunction.dr_Now_UserProfile["TargetBG_PC_U"].ToString()));
        }

        [Fact]
        public void BLE_download_reads_pressure_and_thermometer_rows()
        {
            // Asking for three records gives exactly three rows.
            DataTable bp = Download(Connect("bp3128.txt", "TD3128", PublicFunction.DB_ConWayShow.BLE, "C0FFEE003128"), 3);
            Assert.Equal(3, bp.Rows.Count);
            Assert.Equal(("1", "135", "88", "74"), (bp.Rows[1]["PParasType"].ToString(), bp.Rows[1]["PValue1"].ToString(), bp.Rows[1]["PValue2"].ToString(), bp.Rows[1]["PValue3"].ToString()));

            // A count of 20 against this file yields five rows.
            DataTable thermo = Download(Connect("thermo1261.txt", "TD1261", PublicFunction.DB_ConWayShow.BLE, "C0FFEE001261"));
            Assert.Equal(5, thermo.Rows.Count);
            // Row 1 stores library record 1's 37.8 and 23.0 degrees as 378 and 230, in tenths.
            Assert.Equal(("2", "2", "378", "230"), (thermo.Rows[1]["PParasType"].ToString(), thermo.Rows[1]["PParasSubType"].ToString(), thermo.Rows[1]["PValue1"].ToString(), thermo.Rows[1]["PValue2"].ToString()));
        }

        [Fact]
        public void A_BLE_link_connects_again_after_a_disconnect_and_pads_a_short_reply()
        {
            Meters.Attach("bp3128.txt");
            var ble = new TeldaLor.BLE_PcLink.Connection.BLEConnection();
            // Connecting again after a disconnect must succeed on the same object.
            Assert.True(ble.ConnectMeter("C0FFEE003128"));
            ble.DisconnectMeter();
            Assert.True(ble.ConnectMeter("C0FFEE003128"));
            ble.Send(new byte[] { 0x51, 0x24, 0, 0, 0, 0, 0xA3, 0x18 });
            // Twelve bytes are asked for. The test expects zeros at positions 8 and 11, past the
            // short reply.
            byte[] reply = ble.Receive(12);
            ble.DisconnectMeter();
            Assert.Equal((0x51, 0xA5, 0, 0), (reply[0], reply[6], reply[8], reply[11]));
        }

        [Fact]
        public void A_BLE_scan_whose_enumeration_fails_ends_in_a_timeout()
        {
            // Points the meter variable at a file that doesn't exist, so enumeration fails and the
            // scan runs until its 300 limit.
            Environment.SetEnvironmentVariable("TELDALOR_METER", "no-such-meter.txt");
            var ble = new TeldaLor.BLE_PcLink.Connection.BLEConnection { TimeoutForFindDevices = 300 };
            var scan = System.Threading.Tasks.Task.Run(() => ble.Find_BLE_Devices());
            // Wait rethrows the faulted task's exception wrapped in an AggregateException. If the
            // scan were still running after 5000, Wait would return false and the test would fail.
            var error = Assert.Throws<AggregateException>(() => scan.Wait(5000));
            Assert.IsType<TimeoutException>(error.InnerException);
        }

        [Fact]
        public void No_meter_attached_fails_to_connect_by_cable_and_by_BLE()
        {
            Meters.Detach();
            string port = "";
            // Both ways must return false rather than throw when no meter is attached.
            Assert.False(new PCLinkLib_Connect().Connect2Meter("000000000000", "TD4238", PublicFunction.DB_ConWayShow.Cable, ref port));
            Assert.False(new PCLinkLib_Connect().Connect2Meter("C0FFEE004238", "TD4238", PublicFunction.DB_ConWayShow.BLE, ref port));
        }

        [Fact]
        public void Clock_clear_and_targets_reach_the_meter()
        {
            var link = Connect("bg4238.txt", "TD4238", PublicFunction.DB_ConWayShow.Cable);
            Assert.True(link.setTime(new DateTime(2027, 1, 2, 3, 4, 0), "TD4238"));
            Assert.Equal(new DateTime(2027, 1, 2, 3, 4, 0), Meters.Now.Clock);

            var targets = new DataTable();
            targets.Columns.Add("BG_Type");
            targets.Columns.Add("Lower_Value");
            targets.Columns.Add("Upper_Value");
            targets.Rows.Add((int)GetDBData.MeasureType.Glucose_AC, "80.6", "120");
            // The return value is 1 for the one row. The meter's target slot 1 receives 80 and
            // 120, so 80.6 arrives with its fraction dropped.
            Assert.Equal(1, link.setTaregt(targets));
            Assert.Equal(new[] { 80, 120 }, Meters.Now.Target(1));

            // ClearRecord(false) must leave no records counted under 1.
            Assert.True(link.ClearRecord(false));
            Assert.Equal(0, Meters.Now.Count(1));
        }
    }
}
