/*
 * Links a PC to a Bluetooth LE meter through the Windows GATT APIs, with blocking public calls
 * built on async workers. Find_BLE_Devices, ConnectMeter and Send each start a worker on the
 * thread pool, then poll the shared result list ble_struct2DLL under ble_struct2DLL_Lock until the
 * worker posts a BLE_struct. Incoming data takes a second path. RXCharacteristic_ValueChanged
 * queues raw chunks in qRawData, the Data_Check thread cuts them into checked packets, and the
 * Analyzing_data thread raises an event chosen by the packet's second byte or posts the packet to
 * ble_struct2DLL_Teldalor for Receive. Both threads loop while bRun is true: ConnectMeter sets it
 * on success and DisconnectMeter clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TeldaLor.BLE_PcLink.Exceptions;
using TeldaLor.BLE_PcLink.Meter;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Enumeration;
using Windows.Storage.Streams;
using System.Threading;
using System.Collections;

namespace TeldaLor.BLE_PcLink.Connection
{
    /// <summary>
    /// Fills in the AbstractConnection operations for BLE. Results from different calls share one
    /// list and are read head first, so an entry left over from an earlier call can be taken by the
    /// next waiter.
    /// </summary>
    public class BLEConnection : AbstractConnection
    {
        /// <summary>
        /// Set to false when ConnectMeter starts and to true only after both notification threads
        /// have started.
        /// </summary>
        internal bool isConnect = false;

        /// <summary>
        /// Milliseconds that Find_BLE_Devices waits for a scan; ConnectBLE also uses it to limit
        /// its own rescan.
        /// </summary>
        private int timeoutForFindDevices = 5000;
        /// <summary>
        /// Milliseconds that ConnectMeter waits for ConnectBLE to post a result.
        /// </summary>
        private int timeoutForConnectDevices = 50000;

        /// <summary>
        /// Result codes the workers post. A waiting method acts on the codes it knows and removes
        /// any other entry without acting on it.
        /// </summary>
        private enum BLE_Result
        {
            Get_BLE_DEVICES_LIST,
            Connect_BLE_OK,
            Connect_BLE_FAIL,
            Connect_BLE_FAIL_Device_miss,
            Connect_BLE_FAIL_Set_notifications,
            Connect_BLE_Exception,
            Send_teldalorBus_OK,
            Send_teldalorBus_FAIL,
            Send_teldalorBus_Exception,
            Receive_teldalorBus,
            Send_teldalorBus_Null
        };

        /// <summary>
        /// One scanned device: MAC is the upper-case 12-character token parsed from the device Id,
        /// or empty if none was found; UID keeps the full Id, which ConnectBLE uses to open the
        /// service.
        /// </summary>
        public struct BLE_devices
        {
            public string MAC;
            public string deviceName;
            internal string UID;
        };

        private struct BLE_TeldalorBus
        {
            public byte[] Data;
        };

        /// <summary>
        /// One entry in a result list; only the field that matches CMD is filled in.
        /// </summary>
        private struct BLE_struct
        {
            public BLE_Result CMD;
            public BLE_devices device;
            public BLE_TeldalorBus teldalor;
        };


        /// <summary>
        /// Two separate done flags, so a rescan started by ConnectBLE cannot end the wait in
        /// Find_BLE_Devices, and the reverse; getDeviceList picks the flag from its bFind argument.
        /// </summary>
        private bool find_done = false;
        private bool rescan_done = false;
        /// <summary>
        /// Clears pending results, runs a scan, waits for find_done, then takes one entry per pass
        /// until the list is empty. Example: two devices found gives two entries, and the list is
        /// returned after the second pass. A scan that finds nothing posts one placeholder with an
        /// empty MAC, so the result is an empty list.
        /// </summary>
        public List<BLE_devices> Find_BLE_Devices()
        {
            lock (ble_struct2DLL_Lock)
            {
                ble_struct2DLL.Clear();
            }
            List<BLE_devices> dL = new List<BLE_devices>();
            try
            {
                //-- find BLE meter.
                // Lowered before the scan starts, so the loop can only see the flag set by this
                // scan; the timeout also ends a scan that never sets it.
                find_done = false;
                Task.Run(() => getDeviceList(true));
                DateTime dt_start = DateTime.Now;
                while (true)
                {
                    if (find_done == false)
                    {
                        // This timeout covers a scan that has not yet finished, including one
                        // whose FindAllAsync threw and so never set the flag.
                        if ((DateTime.Now - dt_start).TotalMilliseconds > timeoutForFindDevices)
                            throw new System.TimeoutException("timeout happen / process time(millisec) : " + (DateTime.Now - dt_start).TotalMilliseconds);
                        System.Threading.Thread.Sleep(1);
                        continue;
                    }

                    //-- check return.
                    lock (ble_struct2DLL_Lock)
                    {
                        // Once find_done is set the list holds at least one entry, because
                        // getDeviceList posts its placeholder before setting the flag, unless
                        // another call has cleared the list in the meantime.
                        if (ble_struct2DLL.Count > 0)
                        {
                            BLE_struct bs = ble_struct2DLL[0];
                            if (bs.CMD == BLE_Result.Get_BLE_DEVICES_LIST)
                            {
                                // Skips both the empty-scan placeholder and devices whose Id held
                                // no 12-character token.
                                if (bs.device.MAC != string.Empty)
                                {
                                    BLE_devices tD = new BLE_devices();
                                    tD.MAC = bs.device.MAC;
                                    tD.deviceName = bs.device.deviceName;
                                    dL.Add(tD);
                                }
                            }

                            ble_struct2DLL.RemoveAt(0);
                            // The list is returned once every posted entry has been read; the scan
                            // posts all its entries before setting find_done, so nothing is left
                            // behind.
                            if (ble_struct2DLL.Count <= 0)
                                return dL;
                        }
                    }
                    // Reached when the list is empty after the flag was set; pending entries are
                    // dropped before the timeout is thrown.
                    if ((DateTime.Now - dt_start).TotalMilliseconds > timeoutForFindDevices)
                    {
                        lock (ble_struct2DLL_Lock)
                        {
                            ble_struct2DLL.Clear();
                        }
                        throw new System.TimeoutException("timeout happen / process time(millisec) : " + (DateTime.Now - dt_start).TotalMilliseconds);
                    }
                    else
                        System.Threading.Thread.Sleep(1);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public int TimeoutForConnectDevices
        {
            get { return timeoutForConnectDevices; }
            set { timeoutForConnectDevices = value; }
        }

        public int TimeoutForFindDevices
        {
            get { return timeoutForFindDevices; }
            set { timeoutForFindDevices = value; }
        }

        /// <summary>
        /// Returns true once ConnectBLE posts Connect_BLE_OK and the two data threads are running,
        /// and false on any of the three failure codes. An exception code or a wait longer than
        /// timeoutForConnectDevices throws. Every throw passes through the catch below, which
        /// disconnects first.
        /// </summary>
        public override bool ConnectMeter(string MAC)
        {
            isConnect = false;
            try
            {
                DateTime dt_start = DateTime.Now;
                Task.Run(() => ConnectBLE(MAC));
                while (true)
                {
                    //-- check return.
                    lock (ble_struct2DLL_Lock)
                    {
                        if (ble_struct2DLL.Count > 0)
                        {
                            BLE_struct bs = ble_struct2DLL[0];
                            ble_struct2DLL.RemoveAt(0);
                            if (bs.CMD == BLE_Result.Connect_BLE_OK)
                            {
                                tRawData = new Thread(new ParameterizedThreadStart(Data_Check));
                                tRawData.IsBackground = true;
                                tAnalyzing_data = new Thread(new ParameterizedThreadStart(Analyzing_data));
                                tAnalyzing_data.IsBackground = true;
                                // bRun must be true before the threads start, or their while
                                // (bRun) loops would exit at once.
                                bRun = true;
                                tRawData.Start();
                                tAnalyzing_data.Start();
                                isConnect = true;
                                return true;
                            }
                            else if (bs.CMD == BLE_Result.Connect_BLE_FAIL_Device_miss || bs.CMD == BLE_Result.Connect_BLE_FAIL_Set_notifications || bs.CMD == BLE_Result.Connect_BLE_FAIL)
                            {
                                DisconnectMeter();
                                return false;
                            }
                            else if (bs.CMD == BLE_Result.Connect_BLE_Exception)
                            {
                                // An exception inside ConnectBLE reaches the caller as a
                                // TimeoutException with this message.
                                throw new System.TimeoutException("Connect BLE Exception.");
                            }
                        }
                    }
                    if ((DateTime.Now - dt_start).TotalMilliseconds > timeoutForConnectDevices)
                    {
                        throw new System.TimeoutException("timeout happen / process time(millisec) : " + (DateTime.Now - dt_start).TotalMilliseconds);
                    }
                    else
                        System.Threading.Thread.Sleep(1);
                }
            }
            catch (Exception ex)
            {
                // Releases the service and characteristic on every thrown path, including the
                // timeout, before rethrowing.
                DisconnectMeter();
                throw ex;
            }
        }

        /// <summary>
        /// Clearing bRun ends both data threads after their current pass. disconnectBLE is started
        /// but not awaited, so this returns before the notification descriptor write has completed.
        /// </summary>
        public override void DisconnectMeter()
        {
            bRun = false;
            disconnectBLE();
            GC.Collect();
        }

        /// <summary>
        /// Raised on the Analyzing_data thread for packets whose second byte is 0x61, 0x60 or 0x64
        /// respectively; a handler holds up every later packet until it returns.
        /// </summary>
        internal delegate void returnEvent(byte[] tmp);
        internal event returnEvent rtEvent2;
        internal event returnEvent rtEvent_IRWave;
        internal event returnEvent rtEvent_RWave;

        /// <summary>
        /// Service UUID that the scan searches for; the bus characteristic below is looked up
        /// inside this service.
        /// </summary>
        private Guid Teldalor_device_UUID = new Guid("00001523-1212-efde-1523-785feabcd123");
        private Guid Teldalor_bus_UUID = new Guid("00001524-1212-efde-1523-785feabcd123");
        /// <summary>
        /// Used for writes and notifications; SendCMD treats null as no connection and posts
        /// Send_teldalorBus_Null.
        /// </summary>
        GattCharacteristic busCharacteristic = null;

        /// <summary>
        /// Closes the link held in MeterService and busCharacteristic. The catch swallows any
        /// exception raised while doing so.
        /// </summary>
        private async Task disconnectBLE()
        {

            try
            {
                // The fields are cleared at once, so the next connect opens its own service and
                // characteristic even while this one is still being closed.
                GattDeviceService service = MeterService;
                GattCharacteristic characteristic = busCharacteristic;
                MeterService = null;
                selectedMAC = string.Empty;
                busCharacteristic = null;
                // Notifications are turned off on the device before the handler is removed, so no
                // more data is pushed after disconnect, and both before the service that owns the
                // characteristic is closed.
                if (characteristic != null)
                {
                    await characteristic.WriteClientCharacteristicConfigurationDescriptorAsync(0);
                    characteristic.ValueChanged -= RXCharacteristic_ValueChanged;
                }
                if (service != null)
                {
                    service.Dispose();
                }

            }
            catch (Exception ex)
            {
            }
        }


        //***************************************************************
        //send CMD
        //***************************************************************
        public override void Send(byte[] txCmd)
        {
            try
            {
                lock (rawDataLock)
                {
                    qRawData.Clear();
                }
                Task.Run(() => SendCMD(txCmd));
                while (true)
                {
                    lock (ble_struct2DLL_Lock)
                    {
                        if (ble_struct2DLL.Count > 0)
                        {
                            BLE_struct bs = ble_struct2DLL[0];
                            ble_struct2DLL.RemoveAt(0);

                            if (bs.CMD == BLE_Result.Send_teldalorBus_OK)
                            {
                                return;
                            }
                            else if (bs.CMD == BLE_Result.Send_teldalorBus_FAIL)
                            {
                                throw new Exception("call Send(...) method fail");
                            }
                            else if (bs.CMD == BLE_Result.Send_teldalorBus_Exception)
                            {
                                throw new Exception("call Send(...) method fail");
                            }
                            else if (bs.CMD == BLE_Result.Send_teldalorBus_Null)
                                throw new Exception("call Send(...) method Exception.");
                            else if (bs.CMD == BLE_Result.Connect_BLE_FAIL || bs.CMD == BLE_Result.Connect_BLE_FAIL_Device_miss || bs.CMD == BLE_Result.Connect_BLE_FAIL_Set_notifications || bs.CMD == BLE_Result.Connect_BLE_Exception)
                                throw new Exception("call Send(...) method Exception!");
                        }
                    }
                }
            }
            catch
            {
                // Every failure above, and any other exception, reaches the caller as this one
                // generic exception.
                throw new Exception("call Send(...) method Exception");
            }
        }

        /// <summary>
        /// Uses the receive timeout held by the base class.
        /// </summary>
        public override byte[] Receive(int rxCmdLength)
        {
            return Receive(rxCmdLength, base.RxTimeoutInMs);
        }

        /// <summary>
        /// Waits for one packet that Analyzing_data did not pass to an event, and copies it into a
        /// buffer of rxCmdLength bytes. A packet that is shorter leaves the rest of the buffer
        /// zero: for example, rxCmdLength 8 and a 7-byte packet give a last byte of 0. A packet
        /// longer than the buffer throws ReceiveDataLengthException.
        /// </summary>
        public override byte[] Receive(int rxCmdLength, int rxTimeoutInMS)
        {
            byte[] rxCmd = new byte[rxCmdLength];
            DateTime dt = DateTime.Now;
            while (true)
            {
                lock (ble_TeldalorBus_Lock)
                {
                    if (ble_struct2DLL_Teldalor.Count > 0)
                    {
                        BLE_struct bs = ble_struct2DLL_Teldalor[0];
                        ble_struct2DLL_Teldalor.RemoveAt(0);

                        if (bs.CMD == BLE_Result.Receive_teldalorBus)
                        {
                            // For this packet type the length is taken from the packet instead of
                            // from the caller: Data[3] = 10 gives a 16-byte buffer.
                            if (bs.teldalor.Data[0] == Pack_Head && bs.teldalor.Data[1] == 0xF2)
                            {
                                rxCmd = new byte[bs.teldalor.Data[3] + 6];
                            }
                            if (rxCmd.Length >= bs.teldalor.Data.Length)
                                Array.Copy(bs.teldalor.Data, rxCmd, bs.teldalor.Data.Length);
                            else
                                throw new ReceiveDataLengthException();

                            break;
                        }
                    }
                }

                // A timeout also clears the general result list, so results still waiting for
                // another call are lost.
                if ((DateTime.Now - dt).TotalMilliseconds > rxTimeoutInMS)
                {
                    lock (ble_TeldalorBus_Lock)
                    {
                        ble_struct2DLL_Teldalor.Clear();
                    }
                    lock (ble_struct2DLL_Lock)
                    {
                        ble_struct2DLL.Clear();
                    }
                    throw new System.TimeoutException("timeout happen / process time(millisec) : " + (DateTime.Now - dt).TotalMilliseconds);
                }
                else
                    System.Threading.Thread.Sleep(1);
            }
            return rxCmd;
        }

        /// <summary>
        /// Run flag for both data threads; written by ConnectMeter and DisconnectMeter.
        /// </summary>
        bool bRun = false;

        Thread tRawData = null;
        object rawDataLock = new object();
        /// <summary>
        /// Raw notification chunks, filled by RXCharacteristic_ValueChanged and drained by
        /// Data_Check under rawDataLock.
        /// </summary>
        Queue<byte[]> qRawData = new Queue<byte[]>();

        Thread tAnalyzing_data = null;
        object packetLock = new object();
        /// <summary>
        /// Cut packets, added by Queue_data and taken in order by Analyzing_data under packetLock.
        /// </summary>
        List<byte[]> qrcvdata = new List<byte[]>();

        /// <summary>
        /// Scans for devices that expose the meter service, rebuilds Device_List, and posts one
        /// entry per device, or one placeholder when none is found. The done flag is raised only
        /// after every entry is posted.
        /// </summary>
        private async Task getDeviceList(bool bFind)
        {
            if (bFind)
                find_done = false;
            else
                rescan_done = false;


            DeviceInformationCollection serviceInfoCollection =
               await DeviceInformation.FindAllAsync(
                   GattDeviceService.GetDeviceSelectorFromUuid(Teldalor_device_UUID));
            // Device_List is the list ConnectBLE uses to map a MAC to a device Id, so each scan
            // replaces it rather than adding to it.
            Device_List.Clear();
            if (serviceInfoCollection.Count == 0)
            {
                BLE_struct bs = new BLE_struct();
                bs.CMD = BLE_Result.Get_BLE_DEVICES_LIST;
                bs.device.MAC = string.Empty;
                lock (ble_struct2DLL_Lock)
                {
                    ble_struct2DLL.Add(bs);
                }
            }
            else
            {
                for (int j = 0; j < serviceInfoCollection.Count; j++)
                {
                    BLE_struct bs = new BLE_struct();
                    bs.CMD = BLE_Result.Get_BLE_DEVICES_LIST;
                    bs.device.deviceName = serviceInfoCollection[j].Name;
                    bs.device.UID = serviceInfoCollection[j].Id;
                    // The MAC is parsed out of the device Id, not read from a separate property.
                    bs.device.MAC = find_MAC_Address(bs.device.UID).ToUpper();
                    lock (ble_struct2DLL_Lock)
                    {
                        ble_struct2DLL.Add(bs);
                    }
                    Device_List.Add(bs.device);
                }
            }
            if (bFind)
                find_done = true;
            else
                rescan_done = true;
        }

        /// <summary>
        /// MAC of the device whose characteristic is currently held; ConnectBLE compares it with
        /// the requested MAC to decide whether to tear down the old link.
        /// </summary>
        string selectedMAC = string.Empty;
        private List<BLE_devices> Device_List = new List<BLE_devices>();
        /// <summary>
        /// Both locks are static and so shared by every instance, while the lists they guard belong
        /// to each instance.
        /// </summary>
        static object ble_struct2DLL_Lock = new object();
        private List<BLE_struct> ble_struct2DLL = new List<BLE_struct>();
        /// <summary>
        /// Packets waiting for Receive, posted by Analyzing_data under ble_TeldalorBus_Lock.
        /// </summary>
        private List<BLE_struct> ble_struct2DLL_Teldalor = new List<BLE_struct>();
        static object ble_TeldalorBus_Lock = new object();

        /// <summary>
        /// For each '#', takes the text between the last '_' before it and the '#', then returns
        /// the first piece that is exactly 12 characters long, or empty. A '#' with no '_' before
        /// it adds nothing. Example: "ab_cd#x_0123456789AB#y" yields "cd", then "0123456789AB", and
        /// the second is returned.
        /// </summary>
        string find_MAC_Address(string UID)
        {
            string MAC = string.Empty;
            List<string> aList = new List<string>();
            while (true)
            {
                int a = UID.IndexOf("#");
                if (a == -1)
                {
                    break;
                }
                int b = UID.LastIndexOf('_', a);
                if (a != -1 && b != -1)
                    aList.Add(UID.Substring(b + 1, a - b - 1));
                // Cutting off everything up to the '#' makes the next pass find the next '#', and
                // the next LastIndexOf works only inside the remaining text.
                UID = UID.Substring(a + 1);
            }

            foreach (string tmp in aList)
            {
                if (tmp.Length == 12)
                {
                    MAC = tmp;
                    break;
                }
            }
            return MAC;

        }
        GattDeviceService MeterService = null;
        /// <summary>
        /// Set to success or fail on each outcome of ConnectBLE, and reset to none before a rescan.
        /// </summary>
        ConnectBLE_FLAG conn_FLAG = ConnectBLE_FLAG.none;
        enum ConnectBLE_FLAG
        {
            success,
            fail,
            none
        }
        /// <summary>
        /// Opens the GATT link and turns on notifications. Each path posts exactly one result for
        /// ConnectMeter, and a throw inside the rescan is turned into Connect_BLE_Exception by the
        /// outer catch. The list is cleared first so ConnectMeter cannot take a stale entry.
        /// </summary>
        private async Task ConnectBLE(string MAC)
        {

            BLE_struct bs = new BLE_struct();

            lock (ble_struct2DLL_Lock)
            {
                ble_struct2DLL.Clear();
            }

            if (MAC == string.Empty)
            {
                bs.CMD = BLE_Result.Connect_BLE_FAIL;
                lock (ble_struct2DLL_Lock)
                {
                    ble_struct2DLL.Add(bs);
                }
                conn_FLAG = ConnectBLE_FLAG.fail;
                return;
            }
            try
            {
                // Asking for a different MAC than the one last connected shuts down the old link
                // and drops its characteristic, so a new one is fetched below.
                if (selectedMAC != string.Empty && selectedMAC != MAC)
                {
                    DisconnectMeter();
                    if (busCharacteristic != null)
                    {
                        await busCharacteristic.WriteClientCharacteristicConfigurationDescriptorAsync(0);
                        busCharacteristic.ValueChanged -= RXCharacteristic_ValueChanged;
                    }
                    busCharacteristic = null;
                }

                //== 搜尋 與 PC連接的 Device ID
                string DeviceId = string.Empty;
                foreach (BLE_devices iB in Device_List)
                {
                    // Both sides are upper-cased, so a MAC given as "0123456789ab" still matches
                    // the token inside the Id.
                    if (iB.UID.ToUpper().Contains(MAC.ToUpper()))
                    {
                        DeviceId = iB.UID;
                        break;
                    }
                }
                // 搜尋不到則重新搜尋 Device ID
                if (DeviceId == string.Empty)
                {
                    try
                    {
                        conn_FLAG = ConnectBLE_FLAG.none;
                        // Lowered before the scan starts, so the wait below cannot take the flag
                        // left raised by an earlier scan.
                        rescan_done = false;
                        Task.Run(() => getDeviceList(false));

                        DateTime dt_start = DateTime.Now;
                        while (true)
                        {
                            if (rescan_done == false)
                            {
                                System.Threading.Thread.Sleep(1);
                                if ((DateTime.Now - dt_start).TotalMilliseconds > timeoutForFindDevices)
                                {
                                    throw new System.TimeoutException("timeout happen / process time(millisec) : " + (DateTime.Now - dt_start).TotalMilliseconds);
                                }
                                continue;
                            }
                            else
                                break;
                        }

                    }
                    catch (Exception ex)
                    {
                        conn_FLAG = ConnectBLE_FLAG.fail;
                        throw ex;
                    }
                    // 再搜尋 Device
                    foreach (BLE_devices iB in Device_List)
                    {
                        if (iB.UID.ToUpper().Contains(MAC.ToUpper()))
                        {
                            DeviceId = iB.UID;
                            break;
                        }
                    }
                }

                if (DeviceId == string.Empty)
                {
                    bs.CMD = BLE_Result.Connect_BLE_FAIL;
                    lock (ble_struct2DLL_Lock)
                    {
                        ble_struct2DLL.Add(bs);
                    }
                    conn_FLAG = ConnectBLE_FLAG.fail;
                    return;
                }

                // A service left open from an earlier connect is closed before a new one is
                // opened.
                if (MeterService != null)
                {
                    DisconnectMeter();
                }
                MeterService = await GattDeviceService.FromIdAsync(DeviceId);
                if (MeterService == null)
                {
                    bs.CMD = BLE_Result.Connect_BLE_FAIL_Device_miss;
                    lock (ble_struct2DLL_Lock)
                    {
                        ble_struct2DLL.Add(bs);
                    }
                    conn_FLAG = ConnectBLE_FLAG.fail;
                    return;
                }

                // The characteristic is fetched only when none is held. Indexing [0] throws if the
                // service has no such characteristic, and the catch posts Connect_BLE_Exception.
                if (busCharacteristic == null)
                {
                    busCharacteristic = MeterService.GetCharacteristics(Teldalor_bus_UUID)[0];
                    busCharacteristic.ValueChanged += RXCharacteristic_ValueChanged;
                    selectedMAC = MAC;
                }

                GattCommunicationStatus status = await busCharacteristic.WriteClientCharacteristicConfigurationDescriptorAsync(
                                   GattClientCharacteristicConfigurationDescriptorValue.Notify);
                // Any status other than Success means notifications are not on.
                if (status != GattCommunicationStatus.Success)
                {
                    bs.CMD = BLE_Result.Connect_BLE_FAIL_Set_notifications;
                    lock (ble_struct2DLL_Lock)
                    {
                        ble_struct2DLL.Add(bs);
                    }
                    conn_FLAG = ConnectBLE_FLAG.fail;
                    return;
                }

                bs.CMD = BLE_Result.Connect_BLE_OK;
                lock (ble_struct2DLL_Lock)
                {
                    ble_struct2DLL.Add(bs);
                }
                conn_FLAG = ConnectBLE_FLAG.success;
            }
            catch (Exception ex)
            {
                bs.CMD = BLE_Result.Connect_BLE_Exception;
                // Dropping the characteristic makes the next connect fetch it again instead of
                // reusing one from a failed attempt.
                busCharacteristic = null;
                lock (ble_struct2DLL_Lock)
                {
                    ble_struct2DLL.Add(bs);
                }
                conn_FLAG = ConnectBLE_FLAG.fail;
            }
        }

        /// <summary>
        /// Writes the whole command as one value on the bus characteristic and posts exactly one
        /// result for Send: OK or FAIL by the write status, Null when there is no characteristic,
        /// and Exception if the write throws.
        /// </summary>
        private async Task SendCMD(byte[] bData)
        {
            BLE_struct bs = new BLE_struct();
            try
            {
                if (busCharacteristic == null)
                {
                    bs.CMD = BLE_Result.Send_teldalorBus_Null;
                    lock (ble_struct2DLL_Lock)
                    {
                        ble_struct2DLL.Add(bs);
                    }
                    return;
                }
                System.Console.WriteLine("發送資料 " + BitConverter.ToString(bData));
                var writer = new DataWriter();
                writer.WriteBytes(bData);
                GattCommunicationStatus status = await busCharacteristic.WriteValueAsync(writer.DetachBuffer());
                if (status == GattCommunicationStatus.Success)
                {
                    bs.CMD = BLE_Result.Send_teldalorBus_OK;
                    lock (ble_struct2DLL_Lock)
                    {
                        ble_struct2DLL.Add(bs);
                    }
                }
                else
                {
                    bs.CMD = BLE_Result.Send_teldalorBus_FAIL;
                    lock (ble_struct2DLL_Lock)
                    {
                        ble_struct2DLL.Add(bs);
                    }
                }
            }
            catch (Exception ex)
            {
                bs.CMD = BLE_Result.Send_teldalorBus_Exception;
                lock (ble_struct2DLL_Lock)
                {
                    ble_struct2DLL.Add(bs);
                }
            }
        }

        /// <summary>
        /// First byte of every packet that cutData accepts.
        /// </summary>
        private const byte Pack_Head = 0x51;

        /// <summary>
        /// Moves raw chunks into cutData one at a time. It sleeps 1 ms only after a pass that found
        /// nothing, so a backlog is drained without pausing. cutData runs while rawDataLock is
        /// held, so the notification handler waits while a chunk is being cut.
        /// </summary>
        private void Data_Check(object obj)
        {
            int num = 0;
            bool bDo = false;
            while (bRun)
            {
                try
                {
                    if (!bDo)
                        System.Threading.Thread.Sleep(1);
                }
                catch (Exception ex)
                {
                }

                lock (rawDataLock)
                {
                    num = qRawData.Count;
                }

                if (num > 0)
                {
                    bDo = true;
                    lock (rawDataLock)
                    {
                        if (qRawData.Count > 0)
                            cutData(qRawData.Dequeue());
                    }
                }
                else
                    bDo = false;
            }
            qRawData.Clear();
        }
        /// <summary>
        /// Returns false only when MeterCmdUtil reports a failed check; if the check throws, the
        /// packet is accepted.
        /// </summary>
        private bool checkSum(byte[] aTemp)
        {
            try
            {
                if (MeterCmdUtil.IsDoLastByteCheckSumSuccess(aTemp) == false)
                    return false;
            }
            catch (Exception ex)
            {
            }
            return true;
        }

        const byte GW2MD = 0xA3;
        /// <summary>
        /// Marker whose position, plus one more byte, ends a packet in cutData.
        /// </summary>
        const byte MD2GW = 0xA5;
        /// <summary>
        /// Adds the chunk to BeforeData, which carries bytes over between calls, then cuts packets
        /// from its front until none can be found. Each pass tries head/tail pairs in index order,
        /// where the head comes before the tail and one byte follows the tail, and takes the first
        /// pair that passes checkSum. Example: 00 51 10 A5 CS gives the cut 51 10 A5 CS (length
        /// 3-1+2 = 4), and bytes 0..4 are removed, so the leading 00 is dropped too.
        /// </summary>
        private void cutData(byte[] DT)
        {
            if (DT == null)
                return;
            List<byte[]> packs = new List<byte[]>();

            for (int i = 0; i < DT.Length; i++)
            {
                BeforeData.Add(DT[i]);
            }

            while (BeforeData.Count > 0)
            {
                byte[] aTemp = BeforeData.ToArray();

                List<int> headIndexList = new List<int>();
                for (int i = 0; i < aTemp.Length; i++)
                {
                    if (aTemp[i] == Pack_Head)
                        headIndexList.Add(i);
                }

                List<int> tailIndexList = new List<int>();
                for (int i = 0; i < aTemp.Length; i++)
                {
                    if (aTemp[i] == MD2GW)
                        tailIndexList.Add(i);
                }

                if (headIndexList.Count <= 0 || tailIndexList.Count <= 0)
                {
                    break;
                }
                bool isFoundPair = false;
                foreach (int headIndex in headIndexList)
                {
                    foreach (int tailIndex in tailIndexList)
                    {
                        // A tail in the last position is not used yet; its final byte has not
                        // arrived, so the data stays in BeforeData for the next chunk.
                        if (tailIndex + 1 < aTemp.Length && headIndex < tailIndex)
                        {
                            byte[] oneCut = new byte[(tailIndex - headIndex + 2)];
                            Array.Copy(aTemp, headIndex, oneCut, 0, oneCut.Length);
                            if (checkSum(oneCut))
                            {
                                packs.Add(oneCut);
                                // Removes everything up to and including the packet, so any bytes
                                // before the head are thrown away.
                                BeforeData.RemoveRange(0, tailIndex + 2);
                                isFoundPair = true;
                                break;
                            }
                        }
                    }
                    if (isFoundPair)
                    {
                        break;
                    }
                }
                if (!isFoundPair)
                {
                    break;
                }
            }
            // Packets are queued only after cutting has finished, in the order they were cut.
            foreach (byte[] tPackBytes in packs)
                Queue_data(tPackBytes);
        }




        /// <summary>
        /// Holds bytes not yet cut into packets; only cutData touches it, and only under
        /// rawDataLock.
        /// </summary>
        List<byte> BeforeData = new List<byte>();
        private void Queue_data(byte[] p)
        {
            lock (packetLock)
            {
                qrcvdata.Add(p);
            }
        }

        /// <summary>
        /// Takes cut packets in order and sends each one by its second byte: three values raise
        /// their matching event, and any other packet is posted for Receive. The catch keeps the
        /// thread running if a handler or a packet throws.
        /// </summary>
        private void Analyzing_data(object obj)
        {
            bool bDo = false;
            while (bRun)
            {
                try
                {
                    if (!bDo)
                        System.Threading.Thread.Sleep(1);
                }
                catch (Exception ex)
                {
                }
                try
                {

                    // Count is read without packetLock; it only decides whether to take the lock, and
                    // the item itself is taken under the lock.
                    if (qrcvdata.Count > 0)
                    {
                        bDo = true;
                    }
                    else
                    {
                        bDo = false;
                        continue;
                    }

                    //== 取出資料去處理
                    byte[] aTemp = null;
                    lock (packetLock)
                    {
                        aTemp = qrcvdata[0];
                        qrcvdata.RemoveAt(0);
                    }

                    //== 檢查資料
                    if (aTemp == null)
                    {
                        continue;
                    }
                    if (aTemp[1] == 0x61)
                    {
                        if (rtEvent2 != null)
                        {
                            rtEvent2(aTemp);
                        }
                    }
                    else if (aTemp[1] == 0x60)
                    {
                        if (rtEvent_IRWave != null)
                        {
                            rtEvent_IRWave(aTemp);
                        }
                    }
                    else if (aTemp[1] == 0x64)
                    {
                        if (rtEvent_RWave != null)
                        {
                            rtEvent_RWave(aTemp);
                        }
                    }
                    else
                    {


                        BLE_struct ret = new BLE_struct();
                        ret.CMD = BLE_Result.Receive_teldalorBus;
                        ret.teldalor.Data = aTemp;
                        lock (ble_TeldalorBus_Lock)
                        {
                            ble_struct2DLL_Teldalor.Add(ret);
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }
            qrcvdata.Clear();
        }


        /// <summary>
        /// Copies the notified value into a new array and queues it for Data_Check. Any exception
        /// while reading or queuing is swallowed, so a bad notification is dropped.
        /// </summary>
        private void RXCharacteristic_ValueChanged(GattCharacteristic sender, GattValueChangedEventArgs args)
        {
            try
            {
                var RXBuffer = args.CharacteristicValue;
                var buffer = new byte[RXBuffer.Length];
                using (DataReader aReader = DataReader.FromBuffer(RXBuffer))
                {
                    aReader.ReadBytes(buffer);
                }
                lock (rawDataLock)
                {
                    qRawData.Enqueue(buffer);
                }
            }
            catch { }
        }
    }
}
