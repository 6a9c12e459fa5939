using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TeldaLor.BLE_PcLink.Connection
{
    /// <summary>Lists the paired meters that offer the meter service, off the calling thread.</summary>
    public class BLEDeviceWatcher
    {
        public struct TeldalorDevice
        {
            public string Devicename;
            public string MAC;
        }

        private readonly BLEConnection connection;

        public BLEDeviceWatcher(BLEConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>One scan at a time on a connection: scans share its result list.</summary>
        public Task<List<TeldalorDevice>> FindDevicesAsync()
        {
            return Task.Run(() =>
            {
                lock (connection)
                {
                    return connection.Find_BLE_Devices()
                        .Select(d => new TeldalorDevice { Devicename = d.deviceName, MAC = d.MAC }).ToList();
                }
            });
        }
    }
}
