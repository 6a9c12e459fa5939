/*
 * Each cable record gets a BLE subclass that adds only the empty AbstractRecord marker, so the BLE
 * GetRecord can return cable-filled records as one BLE type.
 */
namespace TeldaLor.BLE_PcLink.Meter.Record
{
    // The BLE records are the cable library's records (TeldaLor.PcLink.Meter.Record) read over BLE.

    public interface AbstractRecord
    {
    }

    public class BloodGlucose : PcLink.Meter.Record.BloodGlucose, AbstractRecord
    {
    }

    public class BloodGlucose2in1 : PcLink.Meter.Record.BloodGlucose2in1, AbstractRecord
    {
    }

    public class BloodPressure : PcLink.Meter.Record.BloodPressure, AbstractRecord
    {
    }

    public class Temperature : PcLink.Meter.Record.Temperature, AbstractRecord
    {
    }

    public class MeterInfo : PcLink.Meter.Record.MeterInfo
    {
    }

    public enum MeterUserNo
    {
        /// <summary>
        /// Sent as the user byte; ClearAllRecords with Default sends 0, which clears every user.
        /// </summary>
        Default = 0,
        UserNo1 = 1,
        UserNo2 = 2
    }

    public enum BloodParameter1
    {
        NON = 0,
        Pre_Meal = 1,
        Post_Meal = 2,
        Second = 3,
        Exercise = 4,
        BedTime = 5
    }
}
