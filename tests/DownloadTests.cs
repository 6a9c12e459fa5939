/*
 * Walks the download screen through its steps as a user would, against a simulated meter chosen by
 * file. TestLink opens the screen and presses Next once to test the link; for BLE it first waits
 * for the scan to report the expected MAC. Download then types a record count into step 3 and
 * presses Next again. Saved readings are checked through App.Readings, and the state column of the
 * step 3 grid shows whether each reading was new or already stored. Modal captures every message
 * box, so each step's outcome is an exact list of texts.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Teldalor.Tests
{
    /// <summary>The download screen (panel 1) step by step, as the main window opens it.</summary>
    public class DownloadTests
    {
        public DownloadTests() { App.Ensure(); }

        /// <summary>Opens panel 1, tests the link (step 2) and returns the messages shown.</summary>
        static (UC_DownLoad screen, System.Collections.Generic.List<string> messages) TestLink(Func<bool> ready = null)
        {
            var screen = App.Open<UC_DownLoad>(1);
            if (ready != null)
            {
                // The scan must first deliver the chosen device. The second wait uses a condition
                // that never holds, so it lets the screen run for the 300 limit before Next is
                // pressed.
                App.Until(ready);
                App.Until(() => false, 300);
            }
            var messages = Modal.Messages_Of(() => Modal.Click(screen, "PB_Next_Click"));
            return (screen, messages);
        }

        static System.Collections.Generic.List<string> Download(UC_DownLoad screen, string count)
        {
            // CBox1 holds how many records to fetch. An empty text is refused with Msg_NotEmpty.
            App.Find<UC_Download_Step3>(screen).Controls.Find("CBox1", true)[0].Text = count;
            return Modal.Messages_Of(() => Modal.Click(screen, "PB_Next_Click"));
        }

        /// <summary>True once the BLE device list has been shown and the MAC reported to step 1/2.</summary>
        static bool Picked(string mac) => (string)Modal.Field(App.Find<UC_Step12>(MainForm.Default), "sMeter_MAC") == mac;

        /// <summary>
        /// Cell 5 of a step 3 grid row holds the save state: SSaved for a new reading and SExist
        /// for one already stored.
        /// </summary>
        static string State(UC_DownLoad screen, int row) =>
            ((DataGridView)App.Find<UC_Download_Step3>(screen).Controls.Find("DGView1", true)[0]).Rows[row].Cells[5].Value.ToString();

        [Fact]
        public void Cable_download_saves_the_readings_once_for_the_current_user()
        {
            Meters.Attach("bg4238.txt");
            string userNo = App.NewUserWithMeter("TD4238", PublicFunction.DB_ConWayShow.Cable);
            var (screen, messages) = TestLink();
            Assert.Equal(new[] { MainForm.Default.rm.GetString("Msg_ComOK") }, messages);

            Assert.Empty(Download(screen, "20"));
            DataTable saved = App.Readings(userNo);
            // The meter holds nine records, but the record read as a second parameter (value 44)
            // is merged into row 4. That leaves eight saved rows.
            Assert.Equal(8, saved.Rows.Count);
            DataRow paired = saved.Rows[4];
            Assert.Equal(("07:30", "112", "1", "6", "44"), (paired["MTime"].ToString(), paired["PValue1"].ToString(), paired["PMeterSlotType"].ToString(), paired["SMPType"].ToString(), paired["SValue1"].ToString()));
            Assert.Equal(PublicFunction.getMeterNo("TD4238"), paired["MeterNo"].ToString());
            // SaveDTime starts with the save date in yyyy/MM/dd form, so only today's date is
            // compared.
            Assert.Equal(DateTime.Now.ToString("yyyy/MM/dd"), paired["SaveDTime"].ToString().Substring(0, 10));
            Assert.Equal(MainForm.Default.rm.GetString("SSaved"), State(screen, 0));

            // Downloading the same records again adds no rows, and the state column shows SExist
            // instead.
            Assert.Empty(Download(screen, "20"));
            Assert.Equal(8, App.Readings(userNo).Rows.Count);
            Assert.Equal(MainForm.Default.rm.GetString("SExist"), State(screen, 0));
        }

        [Fact]
        public void BLE_download_saves_pressure_and_thermometer_readings()
        {
            string mac = "C0FFEE003128";
            Meters.Attach("bp3128.txt");
            string bpUser = App.NewUserWithMeter("TD3128", PublicFunction.DB_ConWayShow.BLE, "C0FFEE003128");
            // Picked reads the MAC that the step 1/2 page stored. The link is tested once it
            // equals this meter's address.
            var (bpScreen, bpMessages) = TestLink(() => Picked(mac));
            Assert.Equal(new[] { MainForm.Default.rm.GetString("Msg_ComOK") }, bpMessages);
            Download(bpScreen, "5");
            // The five pressure readings are compared by systolic value, in the order they are
            // saved.
            Assert.Equal(new[] { "118", "135", "128", "145", "122" }, App.Readings(bpUser).Rows.Cast<DataRow>().Select(r => r["PValue1"].ToString()));

            mac = "C0FFEE001261";
            Meters.Attach("thermo1261.txt");
            string thermoUser = App.NewUserWithMeter("TD1261", PublicFunction.DB_ConWayShow.BLE, "C0FFEE001261");
            var (thermoScreen, _) = TestLink(() => Picked(mac));
            Download(thermoScreen, "5");
            // Temperatures are kept in tenths of a degree; the link tests show 37.8 stored as 378.
            Assert.Equal("366", App.Readings(thermoUser).Rows[0]["PValue1"].ToString());
        }

        [Fact]
        public void Choosing_cable_while_a_BLE_scan_runs_leaves_no_BLE_device_listed()
        {
            Meters.Attach("bp3128.txt");
            App.NewUserWithMeter("TD3128", PublicFunction.DB_ConWayShow.BLE, "C0FFEE003128");
            UC_Meter meter;
            // The scan waits for the connection until the cable is chosen.
            lock (MainForm.BLE_win)
            {
                // Opening the screen for a BLE user starts the scan. Cable is chosen while the
                // lock is still held.
                meter = App.Find<UC_Meter>(App.Open<UC_DownLoad>(1));
                meter.cb_Conway.SelectedValue = (int)PublicFunction.DB_ConWayShow.Cable;
            }
            // After the lock is released the scan may go on. This wait gives it time to list a
            // device before the port list is checked.
            App.Until(() => false, 1500);
            // With cable chosen, the port list's table must hold no rows from the BLE scan.
            Assert.Empty(((DataTable)meter.cb_comport.DataSource).Rows);
        }

        [Fact]
        public void An_empty_count_is_refused_and_no_meter_gives_a_link_error()
        {
            Meters.Attach("bg4238.txt");
            string userNo = App.NewUserWithMeter("TD4238", PublicFunction.DB_ConWayShow.Cable);
            var (screen, _) = TestLink();
            // An empty count stops at step 3 with one message, and nothing reaches the database.
            Assert.Equal(new[] { MainForm.Default.rm.GetString("Msg_NotEmpty") }, Download(screen, ""));
            Assert.Empty(App.Readings(userNo).Rows);

            // With no meter attached, the link test fails and the screen stays at step 1 with the
            // step 1/2 page still present.
            Meters.Detach();
            var (again, messages) = TestLink();
            Assert.Equal(new[] { MainForm.Default.rm.GetString("Msg_ComError") }, messages);
            Assert.Equal(1, (int)Modal.Field(again, "iStep"));
            Assert.NotNull(App.Find<UC_Step12>(again));
        }
    }
}
