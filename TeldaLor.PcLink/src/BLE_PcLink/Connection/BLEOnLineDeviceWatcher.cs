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
        int iWaitReplyMS = 3000;
        private List<string> lonLine;
        private DeviceWatcher onlineDevice;
        
        public int Waiting_BLE_reply
        {
            get { return iWaitReplyMS; }
            set { iWaitReplyMS = value; }
        }
        public BLEOnLineDeviceWatcher()
        {
            lonLine = new List<string>();
            // Watches only paired LE devices and asks for signal strength so updates keep arriving
            // while a device is in range.
            onlineDevice = DeviceInformation.CreateWatcher(BluetoothLEDevice.GetDeviceSelectorFromPairingState(true), new String[] { "System.Devices.Aep.SignalStrength" }, DeviceInformationKind.AssociationEndpoint);
            onlineDevice.Updated += OnlineDevice_Updated;
            onlineDevice.Start();
        }

        private void OnlineDevice_Updated(DeviceWatcher sender, DeviceInformationUpdate deviceInformationUpdate)
        {
            if (sender == onlineDevice)
            { OnLine_Add(MeterCmdUtil.find_MAC_Address_for_Unpair(deviceInformationUpdate.Id)); }
        }

        void OnLine_Add(string sMAC)
        {
            bool isAdd = false;
            // Keeps each address once, so repeated signal updates from one meter do not grow the
            // list. Updates arrive on a worker thread, so the list is locked.
            lock (lonLine)
            {
                for (int i = 0; i < lonLine.Count; i++)
                {
                    if (lonLine[i] == sMAC)
                    {
                        isAdd = true;
                    }
                }
                if(isAdd==false)
                {
                    lonLine.Add(sMAC);
                }
            }
        }

        ~BLEOnLineDeviceWatcher()
        {
            Stop();
        }

        public void Stop()
        {
            onlineDevice.Stop();
        }

        public bool Check_BLE_Device_is_Open(string MAC)
        {
            lock (lonLine)
            {
                lonLine.Clear();
            }
            // Clearing first means only devices reporting during this wait count; a meter that
            // stays silent for the whole iWaitReplyMS is reported as not open.
            Thread.Sleep(iWaitReplyMS);
            lock (lonLine)
            {
                for (int i = 0; i < lonLine.Count; i++)
                { if (lonLine[i].ToUpper() == MAC.ToUpper()) return true; }
            }
            return false;
        }
    }
}
