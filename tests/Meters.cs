/*
 * Points the process-wide TELDALOR_METER variable at the file the simulated meter reads, or clears
 * it so no meter is found.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Teldalor.Tests
{
    /// <summary>Attaches a fresh copy of an example meter file (stubs/meters) as the simulated meter.</summary>
    internal static class Meters
    {
        public static string Attach(string name)
        {
            string dir = Path.GetDirectoryName(Application.ExecutablePath);
            // A Guid in the name gives each call its own copy, so changes one test makes stay out
            // of the example file.
            string copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "_" + name);
            File.Copy(Path.Combine(dir, "meters", name), copy);
            Environment.SetEnvironmentVariable("TELDALOR_METER", copy);
            return copy;
        }

        public static SimulatedDevice.SimulatedMeter Now => SimulatedDevice.SimulatedMeter.Attached();

        public static void Detach()
        {
            Environment.SetEnvironmentVariable("TELDALOR_METER", null);
        }
    }
}
