/*
 * Gives each meter model a class that runs the shared MeterProtocol over an AbstractConnection's
 * SendAndReceive. Each class has its own defaults for protocol version, wait between retries,
 * reply timeout and retry count. AbstractMeter carries the common reads and writes, and
 * GenBgmMeter adds target ranges and marks glucose readings outside a set measuring range as Lo or
 * Hi. MeterManager opens a link, asks the meter its model, and picks a generic class from the
 * first digit of the project number.
 */
using System;
using TeldaLor.PcLink.Connection;
using TeldaLor.PcLink.Meter.Record;

namespace TeldaLor.PcLink.Meter
{
    /// <summary>
    /// A meter on a cable or Bluetooth serial link. Every model speaks the one protocol of
    /// MeterProtocol; the classes differ in their link settings.
    /// </summary>
    public abstract class AbstractMeter
    {
        protected readonly AbstractConnection connection;
        internal readonly MeterProtocol protocol;
        public readonly int ProtocolVersion;

        protected AbstractMeter(AbstractConnection connection, int protocolVersion, int queryInterval, int queryTimeout, int retry)
        {
            this.connection = connection;
            ProtocolVersion = protocolVersion;
            // The link's timeout is shared: each meter built on a connection replaces it with its
            // own queryTimeout, so building a meter on a Bluetooth serial link changes it from
            // 3000 ms to that value.
            connection.RxTimeoutInMs = queryTimeout;
            // Every exchange expects an 8-byte reply; SendAndReceive throws TimeoutException or
            // InvalidDataException, both of which Ask retries.
            protocol = new MeterProtocol(frame => connection.SendAndReceive(frame, 8), queryInterval, retry);
        }

        public bool Connect()
        {
            // ConnectMeter asks the model once through SendAndReceive, without MeterProtocol's
            // retries.
            return connection.ConnectMeter();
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

        /// <summary>The raw model reply: a liveness check.</summary>
        public byte[] GetMemoryData(int address, int length)
        {
            // Bypasses MeterProtocol: there is one try, and the 8 raw reply bytes, including head,
            // direction and checksum, are returned as they are.
            return connection.SendAndReceive(MeterCommand.Frame(MeterCommand.ReadModel, MeterCommand.ToMeter, 0), 8);
        }

        public int GetRecordAmount(MeterUserNo user)
        {
            return protocol.ReadCount((int)user);
        }

        /// <summary>Record index of the user's memory, 0 the newest.</summary>
        public virtual AbstractRecord GetRecord(int index, MeterUserNo user)
        {
            DateTime time;
            int kind;
            uint data = protocol.ReadRecord(index, (int)user, out time, out kind);
            // When New gives null, null is returned without setting a time or data.
            AbstractRecord record = AbstractRecord.New(kind);
            if (record != null)
            {
                record.MeasureDateTime = time;
                record.Fill(data);
            }
            return record;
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

    /// <summary>A blood glucose (and other blood analyte) meter, with target ranges per meal flag.</summary>
    public class GenBgmMeter : AbstractMeter
    {
        // Measuring range of each analyte (BloodParameter2 order); a reading outside it is Lo or Hi.
        private readonly int[] specLow = new int[7];
        private readonly int[] specHigh = new int[7];

        /// <summary>
        /// Defaults to a 500 ms timeout and 3 tries 50 ms apart; the spec ranges start at 0, which
        /// turns the range check off.
        /// </summary>
        public GenBgmMeter(AbstractConnection connection, int protocolVersion = 1, int queryInterval = 50, int queryTimeout = 500, int retry = 3)
            : base(connection, protocolVersion, queryInterval, queryTimeout, retry)
        {
        }

        /// <summary>
        /// Indexes 0 to 6 of the spec arrays follow the analyte order; a bound of 0 leaves that
        /// side unchecked.
        /// </summary>
        public int SpecGlucoseLow { get { return specLow[0]; } set { specLow[0] = value; } }
        public int SpecGlucoseHigh { get { return specHigh[0]; } set { specHigh[0] = value; } }
        public int SpecKetoneLow { get { return specLow[1]; } set { specLow[1] = value; } }
        public int SpecKetoneHigh { get { return specHigh[1]; } set { specHigh[1] = value; } }
        public int SpecCHOLLow { get { return specLow[2]; } set { specLow[2] = value; } }
        public int SpecCHOLHigh { get { return specHigh[2]; } set { specHigh[2] = value; } }
        public int SpecUALow { get { return specLow[3]; } set { specLow[3] = value; } }
        public int SpecUAHigh { get { return specHigh[3]; } set { specHigh[3] = value; } }
        public int SpecLACLow { get { return specLow[4]; } set { specLow[4] = value; } }
        public int SpecLACHigh { get { return specHigh[4]; } set { specHigh[4] = value; } }
        public int SpecHbLow { get { return specLow[5]; } set { specLow[5] = value; } }
        public int SpecHbHigh { get { return specHigh[5]; } set { specHigh[5] = value; } }
        public int SpecHCTLow { get { return specLow[6]; } set { specLow[6] = value; } }
        public int SpecHCTHigh { get { return specHigh[6]; } set { specHigh[6] = value; } }

        public override AbstractRecord GetRecord(int index, MeterUserNo user)
        {
            AbstractRecord record = base.GetRecord(index, user);
            BloodGlucose bg = record as BloodGlucose;
            // Only Normal readings whose analyte index falls within the seven spec slots are
            // checked, so any other status is kept.
            if (bg != null && (int)bg.BloodPara2 < specLow.Length && bg.MeasuredStatus == MeasuredStatus.Normal)
            {
                int i = (int)bg.BloodPara2;
                // With SpecGlucoseLow 20, a reading of 15 becomes Lo; with SpecGlucoseHigh 600, a
                // reading of 610 becomes Hi.
                if (specLow[i] > 0 && bg.Value < specLow[i]) bg.MeasuredStatus = MeasuredStatus.Lo;
                else if (specHigh[i] > 0 && bg.Value > specHigh[i]) bg.MeasuredStatus = MeasuredStatus.Hi;
            }
            return record;
        }

        /// <summary>Throws NotSupportCommand when the meter keeps no targets.</summary>
        public bool ReadBGTargetRange(BloodParameter1 meal, ref int low, ref int high)
        {
            // Low and high come back as the two 16-bit halves of the reply.
            protocol.ReadTarget((int)meal, ref low, ref high);
            return true;
        }

        public bool WriteBGTargetRange(BloodParameter1 meal, int low, int high)
        {
            // MeterProtocol.WriteTarget cuts both values to 12 bits and the meal flag to 4 bits.
            protocol.WriteTarget((int)meal, low, high);
            return true;
        }
    }

    public class GenBpmMeter : AbstractMeter
    {
        public GenBpmMeter(AbstractConnection connection, int protocolVersion = 1, int queryInterval = 50, int queryTimeout = 500, int retry = 3)
            : base(connection, protocolVersion, queryInterval, queryTimeout, retry)
        {
        }
    }

    public class GenThermometer : AbstractMeter
    {
        public GenThermometer(AbstractConnection connection, int protocolVersion = 1, int queryInterval = 50, int queryTimeout = 500, int retry = 3)
            : base(connection, protocolVersion, queryInterval, queryTimeout, retry)
        {
        }
    }

    public class Td4243 : GenBgmMeter
    {
        /// <summary>
        /// Defaults to protocol version 7, where the generic classes use 1.
        /// </summary>
        public Td4243(AbstractConnection connection, int protocolVersion = 7, int queryInterval = 50, int queryTimeout = 500, int retry = 3)
            : base(connection, protocolVersion, queryInterval, queryTimeout, retry)
        {
        }
    }

    public class Td4222 : GenBgmMeter
    {
        /// <summary>
        /// Waits up to 1000 ms per reply instead of the usual 500 ms.
        /// </summary>
        public Td4222(AbstractConnection connection, int protocolVersion = 1, int queryInterval = 50, int queryTimeout = 1000, int retry = 3)
            : base(connection, protocolVersion, queryInterval, queryTimeout, retry)
        {
        }
    }

    public class Td4227 : GenBgmMeter
    {
        public Td4227(AbstractConnection connection, int protocolVersion = 7, int queryInterval = 50, int queryTimeout = 500, int retry = 3)
            : base(connection, protocolVersion, queryInterval, queryTimeout, retry)
        {
        }
    }

    public class Td3018_527 : GenBpmMeter
    {
        public Td3018_527(AbstractConnection connection, int protocolVersion = 10, int queryInterval = 50, int queryTimeout = 500, int retry = 3)
            : base(connection, protocolVersion, queryInterval, queryTimeout, retry)
        {
        }
    }

    public static class MeterManager
    {
        /// <summary>
        /// Opens the link, asks the model and returns the meter class for it: 4xxx glucose,
        /// 3xxx blood pressure, others thermometers. Throws when no meter answers.
        /// </summary>
        public static AbstractMeter GetConnectedMeter(AbstractConnection connection)
        {
            // ConnectMeter returns false, rather than throwing, when the link cannot open or no
            // valid reply comes, so that case is turned into a TimeoutException here.
            if (!connection.ConnectMeter())
            {
                throw new TimeoutException("No meter answers on this link.");
            }
            // A thermometer object is built first just to ask the model; its constructor already
            // sets the link timeout to 500 ms.
            AbstractMeter meter = new GenThermometer(connection);
            string projectNo = meter.GetMeterInfo().ProjectNo;
            // Project number "4243" starts with 4 and gives a GenBgmMeter with generic defaults,
            // not a Td4243; a failed model read throws out of this method.
            if (projectNo.StartsWith("4")) return new GenBgmMeter(connection);
            if (projectNo.StartsWith("3")) return new GenBpmMeter(connection);
            return meter;
        }
    }
}

namespace TeldaLor.PcLink.Meter.Record
{
    /// <summary>The blood pressure meters 3213 and 3215.</summary>
    public class Td3213 : GenBpmMeter
    {
        /// <summary>
        /// Like Td4243, it defaults to protocol version 7.
        /// </summary>
        public Td3213(AbstractConnection connection, int protocolVersion = 7, int queryInterval = 50, int queryTimeout = 500, int retry = 3)
            : base(connection, protocolVersion, queryInterval, queryTimeout, retry)
        {
        }
    }
}
