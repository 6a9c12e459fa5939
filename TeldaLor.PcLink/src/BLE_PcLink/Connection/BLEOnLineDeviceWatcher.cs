/*
 * Tracks which paired Bluetooth LE devices are currently reporting, by collecting their addresses
 * from a device watcher's update events. The constructor starts the watcher. Each update passes
 * the device id through MeterCmdUtil.find_MAC_Address_for_Unpair and stores the result once in a
 * shared list. Check_BLE_Device_is_Open empties that list, waits, and then looks for the requested
 * address among those reported during the wait. Stop halts the watcher and is also run by the
 * finalizer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Devices.Bluetooth;
using Windows.Devices.Enumeration;
using Windows.Foundation;
using Windows.Storage;
using TeldaLor.BLE_PcLink.Meter;
using System.Threading;

namespace TeldaLor.BLE_PcLink.Connection
{
    public partial class BLEOnLineDeviceWatcher
    {
        /// <summary>
        /// Wait in milliseconds used by Check_BLE_Device_is_Open, so the default call blocks for
        /// 3000 ms (three seconds).
        /// </summary>
        int iWaitReplyMS = 3000;
        private List<string> onlineMACs;
        private DeviceWatcher onlineWatcher;
        
        public int Waiting_BLE_reply
        {
            get { return iWaitReplyMS; }
            set { iWaitReplyMS = value; }
        }
        public BLEOnLineDeviceWatcher()
        {
            onlineMACs = new List<string>();
            // The signal strength property is requested so that update events keep arriving while
            // devices report.
            onlineWatcher = DeviceInformation.CreateWatcher(BluetoothLEDevice.GetDeviceSelectorFromPairingState(true), new String[] { "System.Devices.Aep.SignalStrength" }, DeviceInformationKind.AssociationEndpoint);
            onlineWatcher.Updated += OnlineWatcher_Updated;
            onlineWatcher.Start();
        }

        private void OnlineWatcher_Updated(DeviceWatcher sender, DeviceInformationUpdate deviceInformationUpdate)
        {
            // Events from any watcher other than this instance's own are ignored.
            if (sender == onlineWatcher)
            { OnLine_Add(MeterCmdUtil.find_MAC_Address_for_Unpair(deviceInformationUpdate.Id)); }
        }

        void OnLine_Add(string sMAC)
        {
            bool isListed = false;
            // Keeps each address once, so repeated signal updates from one meter do not grow the
            // list. Updates arrive on a worker thread, so the list is locked.
            lock (onlineMACs)
            {
                for (int i = 0; i < onlineMACs.Count; i++)
                {
                    if (onlineMACs[i] == sMAC)
                    {
                        isListed = true;
                    }
                }
                if(isListed==false)
                {
                    onlineMACs.Add(sMAC);
                }
            }
        }

        ~BLEOnLineDeviceWatcher()
        {
            Stop();
        }

        public void Stop()
        {
            onlineWatcher.Stop();
        }

        /// <summary>
        /// Blocks the caller for the whole wait. Clearing the list first means only updates
        /// received during this window count.
        /// </summary>
        public bool Check_BLE_Device_is_Open(string MAC)
        {
            lock (onlineMACs)
            {
                onlineMACs.Clear();
            }
            Thread.Sleep(iWaitReplyMS);
            lock (onlineMACs)
            {
                // Both sides are uppercased, so the address matches regardless of letter case.
                for (int i = 0; i < onlineMACs.Count; i++)
                { if (onlineMACs[i].ToUpper() == MAC.ToUpper()) return true; }
            }
            return false;
        }
    }
}
