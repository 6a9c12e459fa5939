// Stand-in for the meter itself (a device): the model, users, readings, clock and target ranges
// come from the text file named by TELDALOR_METER, read each time a device is looked for. It
// answers the library's frames (TeldaLor.PcLink.Meter.MeterCommand) from that state, keeps its
// changes for the life of the process and writes one line to standard error for each change.
// With TELDALOR_METER unset no meter is attached.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TeldaLor.PcLink.Meter;

namespace SimulatedDevice
{
    public class SimulatedMeter
    {
        private class Reading
        {
            public int User;
            public DateTime Time;
            public int Kind;
            public uint Data;
        }

        private static readonly Dictionary<string, SimulatedMeter> meters = new Dictionary<string, SimulatedMeter>();

        public string ProjectNo = "0000";
        public string SubModel = "";
        public string MAC = "";
        public string Name = "";
        public int Users = 1;
        public DateTime Clock;
        private Dictionary<int, int[]> targets;
        private readonly List<Reading> readings = new List<Reading>();

        public ushort Vid { get { return ProjectNo == "4261" ? (ushort)0x255A : (ushort)0x10C4; } }
        public ushort Pid { get { return ProjectNo == "4261" ? (ushort)0x4FFF : (ushort)0xEA80; } }

        /// <summary>The meter of the file TELDALOR_METER names, or null when it is unset.</summary>
        public static SimulatedMeter Attached()
        {
            string path = Environment.GetEnvironmentVariable("TELDALOR_METER");
            if (string.IsNullOrEmpty(path)) return null;
            path = Path.GetFullPath(path);
            lock (meters)
            {
                SimulatedMeter meter;
                if (!meters.TryGetValue(path, out meter))
                {
                    meter = Load(File.ReadAllLines(path));
                    meters[path] = meter;
                }
                return meter;
            }
        }

        public static SimulatedMeter Load(IEnumerable<string> lines)
        {
            SimulatedMeter m = new SimulatedMeter();
            foreach (string raw in lines)
            {
                string line = raw.Split('#')[0].Trim();
                int eq = line.IndexOf('=');
                if (eq < 0) continue;
                string key = line.Substring(0, eq).Trim();
                string value = line.Substring(eq + 1).Trim();
                string[] f = value.Split(',').Select(s => s.Trim()).ToArray();
                switch (key)
                {
                    case "ProjectNo": m.ProjectNo = value; break;
                    case "SubModel": m.SubModel = value; break;
                    case "MAC": m.MAC = value.ToUpper(); break;
                    case "Name": m.Name = value; break;
                    case "Users": m.Users = int.Parse(value); break;
                    case "Clock": m.Clock = Time(value); break;
                    case "Target":
                        if (m.targets == null) m.targets = new Dictionary<int, int[]>();
                        m.targets[int.Parse(f[0])] = new[] { int.Parse(f[1]), int.Parse(f[2]) };
                        break;
                    case "BG":
                    case "BG2in1":
                        m.Add(f, key == "BG" ? MeterCommand.KindGlucose : MeterCommand.KindGlucose2in1,
                            MeterCommand.PackGlucose(int.Parse(f[3]), int.Parse(f[4]), int.Parse(f[5]), int.Parse(f[6])));
                        break;
                    case "BP":
                        m.Add(f, MeterCommand.KindPressure, MeterCommand.PackPressure(int.Parse(f[3]), int.Parse(f[4]), int.Parse(f[5])));
                        break;
                    case "Temp":
                        m.Add(f, MeterCommand.KindTemperature, MeterCommand.PackTemperature(Tenths(f[3]), Tenths(f[4]), int.Parse(f[5])));
                        break;
                }
            }
            return m;
        }

        private static DateTime Time(string s)
        {
            return DateTime.ParseExact(s, "yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture);
        }

        private static int Tenths(string s)
        {
            return (int)Math.Round(double.Parse(s, CultureInfo.InvariantCulture) * 10);
        }

        private void Add(string[] f, int kind, uint data)
        {
            readings.Add(new Reading { User = int.Parse(f[0]), Time = Time(f[1] + " " + f[2]), Kind = kind, Data = data });
        }

        private List<Reading> Of(int user)
        {
            return readings.Where(r => r.User == Math.Max(1, user)).ToList();
        }

        private static void Log(string text)
        {
            Console.Error.WriteLine("simulated meter: " + text);
        }

        /// <summary>The reply to one frame, or null for a frame it refuses (no answer).</summary>
        public byte[] Answer(byte[] frame)
        {
            if (!MeterCommand.IsValid(frame) || frame[6] != MeterCommand.ToMeter) return null;
            uint d = MeterCommand.Data(frame);
            uint reply;
            lock (this)
            {
                switch (frame[1])
                {
                    case MeterCommand.ReadModel:
                        reply = (uint)(Convert.ToByte(ProjectNo.Substring(0, 2), 16) | Convert.ToByte(ProjectNo.Substring(2, 2), 16) << 8
                            | (SubModel.Length > 0 ? SubModel[0] : 0) << 16 | Users << 24);
                        break;
                    case MeterCommand.ReadCount:
                        reply = (uint)Of((int)(d & 0xFF)).Count;
                        break;
                    case MeterCommand.ReadRecordTime:
                    case MeterCommand.ReadRecordValue:
                        List<Reading> list = Of((int)(d >> 16 & 0xFF));
                        int index = (int)(d & 0xFFFF);
                        if (index >= list.Count) return NotSupported();
                        reply = frame[1] == MeterCommand.ReadRecordTime ? MeterCommand.PackTime(list[index].Time, list[index].Kind) : list[index].Data;
                        break;
                    case MeterCommand.SetClock:
                        Clock = MeterCommand.UnpackTime(d);
                        Log("clock set to " + Clock.ToString("yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture));
                        reply = 0;
                        break;
                    case MeterCommand.ClearMemory:
                        readings.RemoveAll(r => d == 0 || r.User == d);
                        Log(d == 0 ? "memory cleared" : "memory of user " + d + " cleared");
                        reply = 0;
                        break;
                    case MeterCommand.ReadTarget:
                        if (targets == null) return NotSupported();
                        int[] t;
                        targets.TryGetValue((int)d, out t);
                        reply = t == null ? 0 : (uint)(t[0] | t[1] << 16);
                        break;
                    case MeterCommand.WriteTarget:
                        if (targets == null) return NotSupported();
                        int meal = (int)(d >> 28);
                        targets[meal] = new[] { (int)(d & 0xFFF), (int)(d >> 12 & 0xFFF) };
                        Log("target of meal flag " + meal + " written: " + targets[meal][0] + "-" + targets[meal][1]);
                        reply = 0;
                        break;
                    default:
                        return NotSupported();
                }
            }
            return MeterCommand.Frame(frame[1], MeterCommand.ToPC, reply);
        }

        /// <summary>Takes the whole frames from the bytes sent so far and returns the replies.</summary>
        public List<byte[]> AnswerAll(List<byte> pending)
        {
            List<byte[]> replies = new List<byte[]>();
            while (pending.Count > 0 && (pending[0] != MeterCommand.Head || pending.Count >= 8))
            {
                if (pending[0] != MeterCommand.Head)
                {
                    pending.RemoveAt(0);
                    continue;
                }
                byte[] reply = Answer(pending.GetRange(0, 8).ToArray());
                pending.RemoveRange(0, 8);
                if (reply != null) replies.Add(reply);
            }
            return replies;
        }

        private static byte[] NotSupported()
        {
            return MeterCommand.Frame(MeterCommand.NotSupported, MeterCommand.ToPC, 0);
        }

        /// <summary>The target range of a meal flag, or null (for tests and the log).</summary>
        public int[] Target(int meal)
        {
            int[] t = null;
            if (targets != null) targets.TryGetValue(meal, out t);
            return t;
        }

        public int Count(int user)
        {
            return Of(user).Count;
        }
    }
}
