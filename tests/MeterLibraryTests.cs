/*
 * Exercises the meter library directly, below the application's screens. Find attaches an example
 * file as the simulated meter, opens a HID connection with fixed identifiers and baud rate, and
 * lets MeterManager return the meter class for the model it reports. Records are fetched by index
 * and cast to the record type of the meter's kind, with index 0 holding the 2026/12/01 reading.
 * Changes to the clock, targets and record count are checked through Meters.Now or through the
 * meter's own read calls.
 */
using System;
using TeldaLor.PcLink.Connection;
using TeldaLor.PcLink.Definition;
using TeldaLor.PcLink.Exceptions;
using TeldaLor.PcLink.Meter;
using TeldaLor.PcLink.Meter.Record;
using Xunit;

namespace Teldalor.Tests
{
    public class MeterLibraryTests
    {
        static AbstractMeter Find(string file)
        {
            Meters.Attach(file);
            // Each call opens a new connection, so the meter returned reflects the file just
            // attached.
            return MeterManager.GetConnectedMeter(ConnectionManager.CreateSiliconLabHIDConnection(0x10C4, 0xEA80, BaudRateType.BPS19200));
        }

        [Fact]
        public void Each_kind_of_meter_is_found_by_its_model_and_read_back_record_by_record()
        {
            AbstractMeter bg = Find("bg4238.txt");
            Assert.IsType<GenBgmMeter>(bg);
            Assert.Equal("4238", bg.GetMeterInfo().ProjectNo);
            // The meter holds nine records. The download tests save eight rows from it, because
            // one record is merged into another.
            Assert.Equal(9, bg.GetRecordAmount(MeterUserNo.Default));
            var newest = (BloodGlucose)bg.GetRecord(0, MeterUserNo.Default);
            Assert.Equal(new DateTime(2026, 12, 1, 7, 45, 0), newest.MeasureDateTime);
            Assert.Equal((98, BloodParameter1.Pre_Meal), (newest.Value, newest.BloodPara1));
            // Record 5 carries a second parameter (HCT, value 44) rather than a glucose reading of
            // its own.
            var second = (BloodGlucose)bg.GetRecord(5, MeterUserNo.Default);
            Assert.Equal((44, BloodParameter1.Second, BloodParameter2.HCT), (second.Value, second.BloodPara1, second.BloodPara2));
            // The last record, index 8, carries the Hi status.
            Assert.Equal(MeasuredStatus.Hi, ((BloodGlucose)bg.GetRecord(8, MeterUserNo.Default)).MeasuredStatus);

            AbstractMeter bp = Find("bp3128.txt");
            Assert.IsType<GenBpmMeter>(bp);
            var p = (BloodPressure)bp.GetRecord(1, MeterUserNo.Default);
            Assert.Equal((135, 88, 74), (p.Systolic, p.Diastolic, p.Pulse));

            AbstractMeter thermo = Find("thermo1261.txt");
            var t = (Temperature)thermo.GetRecord(1, MeterUserNo.Default);
            // Thermometer records carry the object temperature, the ambient temperature and the
            // measuring site.
            Assert.Equal((37.8, 23.0, ObjectTypes.Ear), (t.ObjectTemperature, t.AmbientTemperature, t.ObjectType));
        }

        [Fact]
        public void Clear_clock_and_targets_change_the_meter()
        {
            var bg = (GenBgmMeter)Find("bg4238.txt");
            // The clock is read back from the simulated meter's state, not through the library.
            bg.SetDateTime(new DateTime(2027, 3, 4, 5, 6, 0));
            Assert.Equal(new DateTime(2027, 3, 4, 5, 6, 0), Meters.Now.Clock);

            // Writing returns true on success, and reading fills the ref arguments with the stored
            // limits.
            Assert.True(bg.WriteBGTargetRange(BloodParameter1.Post_Meal, 100, 199));
            int low = 0, high = 0;
            bg.ReadBGTargetRange(BloodParameter1.Post_Meal, ref low, ref high);
            Assert.Equal((100, 199), (low, high));

            bg.ClearAllRecords(MeterUserNo.Default);
            Assert.Equal(0, bg.GetRecordAmount(MeterUserNo.Default));
        }

        [Fact]
        public void A_meter_without_targets_refuses_them_as_not_supported()
        {
            // The glucose class is built by hand on a pressure meter's file. Connecting works, but
            // the glucose target command throws NotSupportCommand.
            var bg = new GenBgmMeter(ConnectionManager.CreateSiliconLabHIDConnection(0x10C4, 0xEA80, BaudRateType.BPS19200));
            Meters.Attach("bp3128.txt");
            Assert.True(bg.Connect());
            int low = 0, high = 0;
            Assert.Throws<NotSupportCommand>(() => bg.ReadBGTargetRange(BloodParameter1.NON, ref low, ref high));
        }

        [Fact]
        public void No_meter_attached_and_a_wrong_checksum_both_fail()
        {
            Meters.Detach();
            // With no file attached, finding a meter must throw; the exception type is not
            // checked.
            Assert.ThrowsAny<Exception>(() => MeterManager.GetConnectedMeter(ConnectionManager.CreateSiliconLabHIDConnection(0x10C4, 0xEA80, BaudRateType.BPS19200)));

            Meters.Attach("bg4238.txt");
            var conn = ConnectionManager.CreateSiliconLabHIDConnection(0x10C4, 0xEA80, BaudRateType.BPS19200);
            Assert.True(conn.ConnectMeter());
            // The seven-byte command gets an eight-byte reply. The same bytes with one more
            // appended get no reply and time out.
            Assert.Equal(8, conn.SendAndReceive(new byte[] { 0x51, 0x24, 0, 0, 0, 0, 0xA3 }, 8).Length);
            Assert.Throws<TimeoutException>(() => conn.SendAndReceive(new byte[] { 0x51, 0x24, 0, 0, 0, 0, 0xA3, 0x00 }, 8));
        }
    }
}
