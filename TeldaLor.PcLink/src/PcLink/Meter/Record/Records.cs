/*
 * Decodes meter readings packed into one 32-bit unsigned value into typed records.
 * AbstractRecord.New picks the record class from a MeterCommand kind constant, and the caller then
 * passes the raw value to Fill, which cuts it into fields with MeterCommand.Bits and casts the
 * small fields onto the enums declared here. No Fill sets MeasureDateTime, so the caller must.
 */
using System;

namespace TeldaLor.PcLink.Meter.Record
{
    public class MeterInfo
    {
        public string ProjectNo;
        public string SubModel;
        public int UserCount;
    }

    /// <summary>Default (0) is the only user of a single-user meter.</summary>
    public enum MeterUserNo
    {
        Default = 0,
        UserNo1 = 1,
        UserNo2 = 2
    }

    /// <summary>Meal flag; 3 marks the second reading paired with the one before it.</summary>
    public enum BloodParameter1
    {
        NON = 0,
        Pre_Meal = 1,
        Post_Meal = 2,
        Second = 3,
        Exercise = 4,
        BedTime = 5
    }

    /// <summary>Analyte of a blood reading, numbered as GetDBData.MeasureType 0..6.</summary>
    public enum BloodParameter2
    {
        Glucose = 0,
        Ketone,
        CHOL,
        UA,
        Lactate,
        Hb,
        HCT
    }

    /// <summary>
    /// Fill casts a raw byte to this enum, and an enum cast does not check its value, so a number
    /// with no named member is kept as it is rather than rejected.
    /// </summary>
    public enum MeasuredStatus
    {
        Normal = 0,
        Lo = 1,
        Hi = 2
    }

    /// <summary>Where a thermometer measured.</summary>
    public enum ObjectTypes
    {
        Body = 0,
        Forehead = 1,
        Ear = 2,
        Object = 3
    }

    public abstract class AbstractRecord
    {
        /// <summary>
        /// Not set by Fill; it stays at DateTime.MinValue until the caller assigns it.
        /// </summary>
        public DateTime MeasureDateTime;

        /// <summary>Sets the values from the meter's record data (MeterCommand layouts).</summary>
        internal abstract void Fill(uint data);

        /// <summary>
        /// Returns null for a kind with no case, so a caller must check the result before calling
        /// Fill.
        /// </summary>
        internal static AbstractRecord New(int kind)
        {
            switch (kind)
            {
                case MeterCommand.KindGlucose: return new BloodGlucose();
                case MeterCommand.KindGlucose2in1: return new BloodGlucose2in1();
                case MeterCommand.KindPressure: return new BloodPressure();
                case MeterCommand.KindTemperature: return new Temperature();
                default: return null;
            }
        }
    }

    public class BloodGlucose : AbstractRecord
    {
        public int Value;
        public BloodParameter1 BloodPara1;
        public BloodParameter2 BloodPara2;
        public MeasuredStatus MeasuredStatus;

        internal override void Fill(uint data)
        {
            // The second and third arguments to Bits run 0/16, 16/4, 20/4 and 24/8: each pair's
            // sum is the next pair's first number, ending at 32, the width of data.
            Value = MeterCommand.Bits(data, 0, 16);
            BloodPara1 = (BloodParameter1)MeterCommand.Bits(data, 16, 4);
            BloodPara2 = (BloodParameter2)MeterCommand.Bits(data, 20, 4);
            MeasuredStatus = (MeasuredStatus)MeterCommand.Bits(data, 24, 8);
        }
    }

    /// <summary>A reading of a meter that measures two analytes from one strip.</summary>
    public class BloodGlucose2in1 : AbstractRecord
    {
        public int Glucose;
        public BloodParameter1 BloodPara1;
        public BloodParameter2 BloodPara2;
        public MeasuredStatus MeasuredStatus;

        internal override void Fill(uint data)
        {
            Glucose = MeterCommand.Bits(data, 0, 16);
            BloodPara1 = (BloodParameter1)MeterCommand.Bits(data, 16, 4);
            BloodPara2 = (BloodParameter2)MeterCommand.Bits(data, 20, 4);
            MeasuredStatus = (MeasuredStatus)MeterCommand.Bits(data, 24, 8);
        }
    }

    public class BloodPressure : AbstractRecord
    {
        public int Systolic;
        public int Diastolic;
        public int Pulse;

        internal override void Fill(uint data)
        {
            // The pairs 0/9, 9/9 and 18/9 follow one another in the same way and end at 27.
            Systolic = MeterCommand.Bits(data, 0, 9);
            Diastolic = MeterCommand.Bits(data, 9, 9);
            Pulse = MeterCommand.Bits(data, 18, 9);
        }
    }

    public class Temperature : AbstractRecord
    {
        public ObjectTypes ObjectType;
        public double ObjectTemperature;
        public double AmbientTemperature;

        internal override void Fill(uint data)
        {
            // Dividing by 10.0 gives one decimal place, so a field value of 365 becomes 36.5 in
            // whatever unit the meter reports.
            ObjectTemperature = MeterCommand.Bits(data, 0, 11) / 10.0;
            AmbientTemperature = MeterCommand.Bits(data, 11, 11) / 10.0;
            ObjectType = (ObjectTypes)MeterCommand.Bits(data, 22, 4);
        }
    }
}
