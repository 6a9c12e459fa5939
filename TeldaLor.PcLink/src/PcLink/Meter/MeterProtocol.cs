/*
 * Runs the meter commands over whatever exchange function a meter class supplies. It builds each
 * request frame, checks the reply, and unpacks the reply's four data bytes into model, count,
 * record, clock and target values. Ask is the single path to the meter; the other methods only
 * pack their arguments into d0..d3 and decode the result.
 */
using System;
using System.IO;
using System.Threading;
using TeldaLor.PcLink.Exceptions;

namespace TeldaLor.PcLink.Meter
{
    /// <summary>
    /// The meter's commands over any link: the cable and BLE meter classes hand it their way of
    /// sending one frame and receiving the reply.
    /// </summary>
    internal class MeterProtocol
    {
        private readonly Func<byte[], byte[]> exchange;
        private readonly int queryInterval;
        private readonly int retry;

        public MeterProtocol(Func<byte[], byte[]> exchange, int queryInterval, int retry)
        {
            this.exchange = exchange;
            this.queryInterval = queryInterval;
            // Clamped so Ask sends at least once, even when retry is 0 or less.
            this.retry = Math.Max(1, retry);
        }

        /// <summary>Sends one command and returns the data of the meter's reply, trying again on a timeout.</summary>
        public uint Ask(byte command, uint data)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    byte[] reply = exchange(MeterCommand.Frame(command, MeterCommand.ToMeter, data));
                    // A reply whose direction byte is not ToPC, such as an echo of the request,
                    // counts as invalid and is retried.
                    if (!MeterCommand.IsValid(reply) || reply[6] != MeterCommand.ToPC)
                    {
                        throw new InvalidDataException("The meter's reply is not a valid frame.");
                    }
                    if (reply[1] == MeterCommand.NotSupported)
                    {
                        // Not caught below, so an unsupported command fails at once without
                        // retries.
                        throw new NotSupportCommand("The meter does not take command 0x" + command.ToString("X2") + ".");
                    }
                    return MeterCommand.Data(reply);
                }
                catch (Exception e) when (e is TimeoutException || e is InvalidDataException)
                {
                    // With retry 3 and queryInterval 50 there are at most three sends and two 50
                    // ms sleeps, and then the third exception is rethrown.
                    if (attempt >= retry) throw;
                    Thread.Sleep(queryInterval);
                }
            }
        }

        /// <summary>ProjectNo, sub-model letter ("" for none) and the number of users.</summary>
        public void ReadModel(out string projectNo, out string subModel, out int users)
        {
            uint d = Ask(MeterCommand.ReadModel, 0);
            // Each byte prints as two hex digits, d0 first: d0 0x42 and d1 0x43 give "4243".
            projectNo = (d & 0xFF).ToString("X2") + (d >> 8 & 0xFF).ToString("X2");
            subModel = (d >> 16 & 0xFF) == 0 ? string.Empty : ((char)(d >> 16 & 0xFF)).ToString();
            users = (int)(d >> 24);
        }

        public int ReadCount(int user)
        {
            return (int)(Ask(MeterCommand.ReadCount, (uint)user) & 0xFFFF);
        }

        /// <summary>Record index (0 newest) of a user: its time and kind, and its values.</summary>
        public uint ReadRecord(int index, int user, out DateTime time, out int kind)
        {
            // The index goes in bits 0-15 and the user in bits 16-23, so index 5 of user 2 is
            // 0x00020005; the same value is sent for both asks.
            uint where = (uint)(index & 0xFFFF | (user & 0xFF) << 16);
            uint t = Ask(MeterCommand.ReadRecordTime, where);
            // A reply with an impossible date, such as month 0, makes the DateTime constructor
            // throw ArgumentOutOfRangeException, which is not retried.
            time = MeterCommand.UnpackTime(t);
            kind = MeterCommand.Kind(t);
            return Ask(MeterCommand.ReadRecordValue, where);
        }

        public void Clear(int user)
        {
            Ask(MeterCommand.ClearMemory, (uint)user);
        }

        public void SetClock(DateTime time)
        {
            Ask(MeterCommand.SetClock, MeterCommand.PackTime(time, 0));
        }

        public void ReadTarget(int meal, ref int low, ref int high)
        {
            uint d = Ask(MeterCommand.ReadTarget, (uint)meal);
            low = (int)(d & 0xFFFF);
            high = (int)(d >> 16);
        }

        public void WriteTarget(int meal, int low, int high)
        {
            // Low 70, high 180 and meal 1 give 0x46 | 0xB4000 | 0x10000000 = 0x100B4046; values
            // above 4095 lose their high bits.
            Ask(MeterCommand.WriteTarget, (uint)(low & 0xFFF | (high & 0xFFF) << 12 | (meal & 0xF) << 28));
        }
    }
}
