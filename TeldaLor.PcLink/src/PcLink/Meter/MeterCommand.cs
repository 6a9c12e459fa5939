using System;

namespace TeldaLor.PcLink.Meter
{
    /// <summary>
    /// The meter frame protocol, shared by the cable and BLE links and by the simulated meter
    /// (stubs/ compiles this file too). A frame is 8 bytes: 0x51, command, d0..d3, direction
    /// (0xA3 PC to meter, 0xA5 meter to PC), then the low byte of the sum of the seven before it.
    /// </summary>
    internal static class MeterCommand
    {
        public const byte Head = 0x51;
        public const byte ToMeter = 0xA3;
        public const byte ToPC = 0xA5;

        /// <summary>Model: reply d0 d1 = ProjectNo as BCD, d2 = sub-model letter (0 none), d3 = users.</summary>
        public const byte ReadModel = 0x24;
        /// <summary>d0 = user; reply d0 d1 = number of records (low byte first).</summary>
        public const byte ReadCount = 0x2B;
        /// <summary>d0 d1 = index (0 newest), d2 = user; reply d0 d1 = date, d2 = minute, d3 = hour | kind &lt;&lt; 5.</summary>
        public const byte ReadRecordTime = 0x25;
        /// <summary>d0 d1 = index, d2 = user; reply d0..d3 = the record's values, low byte first.</summary>
        public const byte ReadRecordValue = 0x26;
        /// <summary>d0 d1 = date, d2 = minute, d3 = hour.</summary>
        public const byte SetClock = 0x33;
        /// <summary>d0 = user (0: every user).</summary>
        public const byte ClearMemory = 0x52;
        /// <summary>d0 = meal flag; reply d0 d1 = low, d2 d3 = high.</summary>
        public const byte ReadTarget = 0x3A;
        /// <summary>d0 d1 = low, d2 d3 = high, in 12 bits each; the meal flag in the top four bits of d3.</summary>
        public const byte WriteTarget = 0x3B;
        /// <summary>The meter's reply command to one it does not take.</summary>
        public const byte NotSupported = 0xFF;

        /// <summary>Record kinds in the ReadRecordTime reply.</summary>
        public const int KindGlucose = 0, KindGlucose2in1 = 1, KindPressure = 2, KindTemperature = 3;

        public static byte CheckSum(byte[] frame, int count)
        {
            int sum = 0;
            for (int i = 0; i < count; i++)
            {
                sum += frame[i];
            }
            return (byte)sum;
        }

        public static byte[] Frame(byte command, byte direction, uint data)
        {
            byte[] f = { Head, command, (byte)data, (byte)(data >> 8), (byte)(data >> 16), (byte)(data >> 24), direction, 0 };
            f[7] = CheckSum(f, 7);
            return f;
        }

        public static bool IsValid(byte[] frame)
        {
            return frame != null && frame.Length == 8 && frame[0] == Head && frame[7] == CheckSum(frame, 7);
        }

        public static uint Data(byte[] frame)
        {
            return (uint)(frame[2] | frame[3] << 8 | frame[4] << 16 | frame[5] << 24);
        }

        /// <summary>Date and time as d0..d3: 7 bits of years since 2000, 4 of month, 5 of day; minute; hour.</summary>
        public static uint PackTime(DateTime t, int kind)
        {
            uint date = (uint)((t.Year - 2000) << 9 | t.Month << 5 | t.Day);
            return date | (uint)t.Minute << 16 | (uint)(t.Hour | kind << 5) << 24;
        }

        public static DateTime UnpackTime(uint data)
        {
            return new DateTime(2000 + (int)(data >> 9 & 0x7F), (int)(data >> 5 & 0x0F), (int)(data & 0x1F),
                (int)(data >> 24 & 0x1F), (int)(data >> 16 & 0xFF), 0);
        }

        public static int Kind(uint data)
        {
            return (int)(data >> 29);
        }

        /// <summary>Glucose: bits 0-15 value, 16-19 meal flag, 20-23 analyte, 24-31 status.</summary>
        public static uint PackGlucose(int value, int meal, int analyte, int status)
        {
            return (uint)(value & 0xFFFF | (meal & 0xF) << 16 | (analyte & 0xF) << 20 | (status & 0xFF) << 24);
        }

        /// <summary>Pressure: bits 0-8 systolic, 9-17 diastolic, 18-26 pulse.</summary>
        public static uint PackPressure(int systolic, int diastolic, int pulse)
        {
            return (uint)(systolic & 0x1FF | (diastolic & 0x1FF) << 9 | (pulse & 0x1FF) << 18);
        }

        /// <summary>Temperature: bits 0-10 object, 11-21 ambient, in tenths of degC; 22-25 site.</summary>
        public static uint PackTemperature(int objectTenths, int ambientTenths, int site)
        {
            return (uint)(objectTenths & 0x7FF | (ambientTenths & 0x7FF) << 11 | (site & 0xF) << 22);
        }

        public static int Bits(uint data, int from, int count)
        {
            return (int)(data >> from & ((1u << count) - 1));
        }
    }
}
