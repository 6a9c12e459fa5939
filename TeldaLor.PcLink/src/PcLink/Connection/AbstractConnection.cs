using System;
using System.IO;
using TeldaLor.PcLink.Definition;
using TeldaLor.PcLink.Meter;

namespace TeldaLor.PcLink.Connection
{
    /// <summary>
    /// A cable or Bluetooth serial link to a meter: open, close, and one command frame out with
    /// its reply back.
    /// </summary>
    public abstract class AbstractConnection
    {
        public int RxTimeoutInMs = 1000;

        protected abstract bool Open();
        protected abstract void Close();
        protected abstract void Write(byte[] data);
        /// <summary>Reads what has come, up to count bytes, waiting at most timeoutMs; 0 when nothing came.</summary>
        protected abstract int Read(byte[] buffer, int offset, int count, int timeoutMs);

        /// <summary>Opens the link and asks the meter its model; true when a meter answers.</summary>
        public bool ConnectMeter()
        {
            try
            {
                if (!Open()) return false;
                SendAndReceive(new byte[] { MeterCommand.Head, MeterCommand.ReadModel, 0, 0, 0, 0, MeterCommand.ToMeter }, 8);
                return true;
            }
            catch (Exception)
            {
                DisconnectMeter();
                return false;
            }
        }

        public void DisconnectMeter()
        {
            Close();
        }

        /// <summary>
        /// Sends cmd (a 7-byte command gets its checksum byte added) and returns the rxLength-byte
        /// reply. Throws TimeoutException when the meter does not answer and InvalidDataException
        /// when the reply's checksum is wrong.
        /// </summary>
        public byte[] SendAndReceive(byte[] cmd, int rxLength)
        {
            byte[] frame = cmd;
            if (cmd.Length == 7)
            {
                frame = new byte[8];
                Array.Copy(cmd, frame, 7);
                frame[7] = MeterCommand.CheckSum(frame, 7);
            }
            Write(frame);
            byte[] reply = new byte[rxLength];
            int got = 0;
            DateTime end = DateTime.Now.AddMilliseconds(RxTimeoutInMs);
            while (got < rxLength)
            {
                int left = (int)(end - DateTime.Now).TotalMilliseconds;
                int n = left > 0 ? Read(reply, got, rxLength - got, left) : 0;
                if (n == 0) throw new TimeoutException("The meter did not answer.");
                got += n;
            }
            if (reply[rxLength - 1] != MeterCommand.CheckSum(reply, rxLength - 1))
            {
                throw new InvalidDataException("The meter's reply has a wrong checksum.");
            }
            return reply;
        }

        internal static int BaudRate(BaudRateType rate)
        {
            switch (rate)
            {
                case BaudRateType.BPS19200: return 19200;
                case BaudRateType.BPS38400: return 38400;
                case BaudRateType.BPS57600: return 57600;
                case BaudRateType.BPS115200: return 115200;
                default: return 9600;
            }
        }
    }
}
