/*
 * Drives a meter over a BLE link by running the cable library's MeterProtocol over an
 * AbstractConnection. Each command frame goes out with Send and its 8-byte reply comes back with
 * Receive, and MeterProtocol checks, retries and decodes that reply. The meter classes add nothing
 * to AbstractMeter except the BGM target ranges. GetRecord turns the protocol's kind number into
 * the matching BLE record class. MeterCmdUtil holds two standalone helpers, one for checksums and
 * one for MAC strings.
 */
using System;
using TeldaLor.BLE_PcLink.Connection;
using TeldaLor.BLE_PcLink.Meter.Record;
using TeldaLor.PcLink.Meter;

namespace TeldaLor.BLE_PcLink.Meter
{
    /// <summary>The BLE driver a meter model takes (MeterInfo.MeterType "0" to "3").</summary>
    public enum MeterType
    {
        GenBpm = 0,
        GenBgm = 1,
        Td4223 = 2,
        Unless = 3
    }

    public static class MeterCmdUtil
    {
        /// <summary>True when the last byte is the low byte of the sum of the bytes before it.</summary>
        public static bool IsDoLastByteCheckSumSuccess(byte[] packet)
        {
            // The length guard makes empty and one-byte packets false; for { 0x01, 0x02, 0x03 }
            // the sum 1 + 2 is 3, so it is true.
            return packet.Length > 1 && packet[packet.Length - 1] == MeterCommand.CheckSum(packet, packet.Length - 1);
        }

        /// <summary>The MAC of an association endpoint Id, which ends in "-aa:bb:cc:dd:ee:ff", upper-case without colons.</summary>
        public static string find_MAC_Address_for_Unpair(string deviceId)
        {
            // With no '-' in the Id, LastIndexOf gives -1, so the whole Id is kept;
            // "x-aa:bb:cc:dd:ee:ff" gives "AABBCCDDEEFF".
            return deviceId.Substring(deviceId.LastIndexOf('-') + 1).Replace(":", "").ToUpper();
        }
    }

    /// <summary>
    /// A meter on a BLE link. It speaks the same frames as the cable meters
    /// (TeldaLor.PcLink.Meter.MeterProtocol).
    /// </summary>
    public abstract class AbstractMeter
    {
        protected readonly AbstractConnection connection;
        internal readonly MeterProtocol protocol;

        protected AbstractMeter(AbstractConnection connection)
        {
            this.connection = connection;
            // Each exchange is Send then a Receive of 8 bytes, with no checksum check of its own;
            // Ask validates the frame and makes up to 3 sends 50 ms apart, but only on
            // TimeoutException or InvalidDataException, so other exceptions from Receive pass
            // straight out.
            protocol = new MeterProtocol(frame =>
            {
                connection.Send(frame);
                return connection.Receive(8);
            }, 50, 3);
        }

        public void Disconnect()
        {
            connection.DisconnectMeter();
        }

        public MeterInfo GetMeterInfo()
        {
            MeterInfo info = new MeterInfo();
            protocol.ReadModel(out info.ProjectNo, out info.SubModel, out info.UserCount);
            return info;
        }

        public int GetRecordAmount(MeterUserNo user)
        {
            return protocol.ReadCount((int)user);
        }

        public AbstractRecord GetRecord(int index, MeterUserNo user)
        {
            DateTime time;
            int kind;
            uint data = protocol.ReadRecord(index, (int)user, out time, out kind);
            PcLink.Meter.Record.AbstractRecord record;
            switch (kind)
            {
                // These names resolve to the BLE record subclasses, so the cast on return
                // succeeds; a kind of 4 to 7 from the 3-bit field gives null.
                case MeterCommand.KindGlucose: record = new BloodGlucose(); break;
                case MeterCommand.KindGlucose2in1: record = new BloodGlucose2in1(); break;
                case MeterCommand.KindPressure: record = new BloodPressure(); break;
                case MeterCommand.KindTemperature: record = new Temperature(); break;
                default: return null;
            }
            record.MeasureDateTime = time;
            record.Fill(data);
            return (AbstractRecord)record;
        }

        public void ClearAllRecords(MeterUserNo user)
        {
            protocol.Clear((int)user);
        }

        public void SetDateTime(DateTime time)
        {
            protocol.SetClock(time);
        }
    }

    public class GenBgmMeter : AbstractMeter
    {
        public GenBgmMeter(AbstractConnection connection) : base(connection)
        {
        }

        /// <summary>Throws TeldaLor.PcLink.Exceptions.NotSupportCommand when the meter keeps no targets.</summary>
        public bool ReadBGTargetRange(BloodParameter1 meal, ref int low, ref int high)
        {
            // The bool carries no information: it is true whenever no exception is thrown.
            protocol.ReadTarget((int)meal, ref low, ref high);
            return true;
        }

        public bool WriteBGTargetRange(BloodParameter1 meal, int low, int high)
        {
            protocol.WriteTarget((int)meal, low, high);
            return true;
        }
    }

    public class GenBpmMeter : AbstractMeter
    {
        public GenBpmMeter(AbstractConnection connection) : base(connection)
        {
        }
    }

    public class Td4223 : GenBgmMeter
    {
        public Td4223(AbstractConnection connection) : base(connection)
        {
        }
    }

    /// <summary>A meter of no listed kind, such as a thermometer.</summary>
    public class GenericMeter : AbstractMeter
    {
        public GenericMeter(AbstractConnection connection) : base(connection)
        {
        }
    }
}
