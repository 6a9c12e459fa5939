/*
 * Connects to a meter in one of three ways: USB HID, a serial port (cable or Bluetooth serial), or
 * BLE. Once connected it can clear the meter's records, set its clock, download measurements into
 * a DataTable, and read or write target ranges. Connect2Meter must run first, because it fixes the
 * link mode in bIsCable and stores MeterID and the port or MAC in sMeterMAC_ComPort. Every later
 * operation except getLastNRecord and ReadBGTarget_no_Connect calls ConnectMeter again with those
 * stored values. It then works through myMeter (HID and serial) or myMeter_BLE (BLE) and
 * disconnects when done. The connection fields and the remembered baud rate are static, so every
 * instance of the class shares them.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using TeldaLor.PcLink.Connection;
using TeldaLor.PcLink.Meter;

using TeldaLor.BLE_PcLink;

using TeldaLor.PcLink.Definition;

using PcLink = TeldaLor.PcLink;
using BLE_PcLink = TeldaLor.BLE_PcLink;
using Record = TeldaLor.PcLink.Meter.Record;

namespace Teldalor
{
    public partial class PCLinkLib_Connect
    {
        /// <summary>
        /// USB vendor and product IDs passed, unchanged, to each Silicon Labs-style HID connection
        /// opened in ConnectByHID, which covers every model except meter ID 4261.
        /// </summary>
        private const ushort MeterVID = 0x10C4;
        private const ushort MeterPID = 0xEA80;

        /// <summary>
        /// A second vendor and product ID pair, used only to open the ST_HIDConnection for meter ID
        /// 4261, both in ConnectByHID and in the serial path of ConnectByRS232.
        /// </summary>
        private const ushort MeterVID_ST = 0x255A;
        private const ushort MeterPID_ST = 0x4FFF;

        /// <summary>
        /// Link mode chosen by Connect2Meter. cable tries USB HID first and then a serial port from
        /// the cable port list. V2_3 goes straight to a serial port from the Bluetooth port list,
        /// with extra sleeps. BLE goes through MainForm.BLE_win and myMeter_BLE.
        /// </summary>
        private enum Connectby
        {
            cable,
            BLE,
            V2_3,
        }

        /// <summary>
        /// Model key that every switch in the class dispatches on. For cable and V2_3 it is the
        /// four characters after the first two of the caller's ID; for BLE it is the whole ID. When
        /// a cable or V2_3 ID is shorter than six characters, the field keeps its earlier value.
        /// </summary>
        private string MeterID;
        /// <summary>
        /// Where the meter was last reached: a COM port number as text on the serial paths, or the
        /// MAC for BLE. Later operations pass it back into ConnectMeter, so a serial meter found by
        /// scanning is reopened directly on that port instead of rescanning.
        /// </summary>
        private string sMeterMAC_ComPort;

        /// <summary>
        /// BLE link. It is set only after MainForm.BLE_win reports a successful connection and is
        /// null otherwise. It is static, so all instances share it.
        /// </summary>
        private static BLE_PcLink.Connection.AbstractConnection myConn_BLE;

        /// <summary>
        /// Meter wrapper for BLE mode, created by ConnectByBLE around myConn_BLE. All BLE-mode
        /// reads and writes go through it.
        /// </summary>
        private BLE_PcLink.Meter.AbstractMeter myMeter_BLE;

        /// <summary>
        /// HID connection from the latest ConnectByHID attempt. disConnect closes it but does not
        /// clear the reference.
        /// </summary>
        private static SiliconLabHIDConnection myConn;

        /// <summary>
        /// Cable serial connection. connectRS232 opens it only to probe a port and always closes
        /// and nulls it before returning, so ConnectByRS232 reopens it for real use.
        /// </summary>
        private static RS232Connection myRSConn;

        /// <summary>
        /// Bluetooth serial counterpart of myRSConn, with the same probe-then-reopen lifecycle. It
        /// is used whenever bIsCable is not cable on the serial path.
        /// </summary>
        private static RS232Connection_forBT myRSConn_BT;

        /// <summary>
        /// Meter wrapper for HID and serial modes. Cable and V2_3 operations call it once
        /// ConnectMeter has succeeded.
        /// </summary>
        private AbstractMeter myMeter;

        /// <summary>
        /// Baud rate remembered across connections and instances. Fake_Protocol marks it as unknown
        /// and makes connectRS232 probe 19200 and then 9600. A failed connect at a known rate
        /// resets it to Fake_Protocol. Before any probe it holds the enum's default value.
        /// </summary>
        private static BaudRateType connectBaudRateType;

        /// <summary>
        /// Holds one of the three Connectby modes rather than a yes/no flag. Every operation
        /// branches on it to choose between myMeter and myMeter_BLE.
        /// </summary>
        private Connectby bIsCable;

        /// <summary>
        /// Retry count passed to most meter constructors; some recipes pass a fixed 1 or 2 instead.
        /// </summary>
        private int iretry = 3;

        /// <summary>
        /// Milliseconds slept around the creation of Bluetooth serial connections in V2_3 mode.
        /// </summary>
        private int iV2_V3_delay = 500;

        /// <summary>
        /// All state is filled in later by Connect2Meter and the static fields, so construction
        /// prepares nothing.
        /// </summary>
        public PCLinkLib_Connect()
        {

        }

        /// <summary>
        /// Public entry point. It maps the stored connection way to a Connectby mode, connects, and
        /// on success remembers the port or MAC so later operations can reconnect without being
        /// told again. An unknown way returns false before any field is changed.
        /// </summary>
        internal bool Connect2Meter(string sMAC, string Meter_ID, PublicFunction.DB_ConWayShow _ConWay, ref string Successful_Port)
        {
            // Only three ways are accepted. The choice fixes which connect path every later
            // reconnect takes, because bIsCable is not changed again outside this switch.
            switch (_ConWay)
            {
                case PublicFunction.DB_ConWayShow.Cable:
                    this.bIsCable = Connectby.cable;
                    break;
                case PublicFunction.DB_ConWayShow.V3:
                    this.bIsCable = Connectby.V2_3;
                    break;
                case PublicFunction.DB_ConWayShow.BLE:
                    this.bIsCable = Connectby.BLE;
                    break;
                default:
                    return false;
            }
            // Successful_Port is filled by the serial scan, or with the MAC in BLE mode. After an
            // HID success it keeps whatever value the caller passed in.
            bool bConnect = ConnectMeter(sMAC, Meter_ID, ref Successful_Port);
            if (bConnect)
            {
                // Overwrites the value ConnectMeter may have stored from sMAC, so the reconnect
                // key is the one that actually succeeded.
                sMeterMAC_ComPort = Successful_Port;
            }
            return bConnect;
        }

        /// <summary>
        /// Dispatches on bIsCable and, on success, leaves myMeter or myMeter_BLE ready for use.
        /// Connect2Meter calls it first, and every later operation calls it again with the stored
        /// port or MAC and MeterID.
        /// </summary>
        private bool ConnectMeter(string sMAC, string Meter_ID, ref string Successful_Port)
        {
            if (this.bIsCable == Connectby.cable)
            {
                // Extracts the model key. An ID such as "AB4243" gives Substring(2, 4) = "4243".
                // Shorter IDs leave MeterID unchanged.
                if (Meter_ID.Length >= 6) { MeterID = Meter_ID.Substring(2, 4); }
                // HID is tried before any serial port, so a USB-connected meter never reaches the
                // serial scan.
                if (ConnectByHID()) { return true; }

                // An empty value, or one of 12 or more characters such as a MAC, becomes "0",
                // which makes ConnectByRS232 scan every listed port. Any other value must parse as
                // an integer, or int.Parse throws out of this method.
                if (sMAC == String.Empty || sMAC.Length >= 12) { sMAC = "0"; }
                return ConnectByRS232(int.Parse(sMAC), ref Successful_Port);
            }
            else if (this.bIsCable == Connectby.V2_3)
            {
                // Stored before connecting, so later reconnects reuse the same Bluetooth serial
                // port number.
                sMeterMAC_ComPort = sMAC;
                if (Meter_ID.Length >= 6) { MeterID = Meter_ID.Substring(2, 4); }
                
                this.bIsCable = Connectby.V2_3;
                // Unlike the cable branch, there is no HID attempt and no empty-string guard. sMAC
                // must already be a port number, or 0 or less to scan the Bluetooth port list;
                // anything else makes int.Parse throw.
                return ConnectByRS232(int.Parse(sMAC), ref Successful_Port);
            }
            else
            {
                // Clears the shared BLE link before the lookup, so an old link cannot remain set
                // if connectBLE fails.
                myConn_BLE = null;
                sMeterMAC_ComPort = sMAC;
                MeterID = Meter_ID;
                // Default used when the ID is not in dt_AllMeter, or when its MeterType text is
                // not one of "0" to "3".
                BLE_PcLink.Meter.MeterType _ePCLinkMeter_ModelType = BLE_PcLink.Meter.MeterType.GenBpm;
                // Linear search of the meter table for the row with this exact ID; its MeterType
                // text selects the BLE meter class.
                foreach (DataRow dr in PublicFunction.dt_AllMeter.Rows)
                {
                    if (dr["MeterID"].ToString() == Meter_ID)
                    {
                        // MeterType is compared as text, so the column works as long as its values
                        // print as 0 to 3.
                        switch (dr["MeterType"].ToString())
                        {
                            case "0":
                                _ePCLinkMeter_ModelType = BLE_PcLink.Meter.MeterType.GenBpm;
                                break;
                            case "1":
                                _ePCLinkMeter_ModelType = BLE_PcLink.Meter.MeterType.GenBgm;
                                break;
                            case "2":
                                _ePCLinkMeter_ModelType = BLE_PcLink.Meter.MeterType.Td4223;
                                break;
                            case "3":
                                _ePCLinkMeter_ModelType = BLE_PcLink.Meter.MeterType.Unless;
                                break;
                        }
                        // Stops at the first matching row, so duplicates further down are ignored.
                        break;
                    }
                }
                // In BLE mode the reported port is the MAC itself.
                Successful_Port = sMeterMAC_ComPort;
                return ConnectByBLE(_ePCLinkMeter_ModelType, sMeterMAC_ComPort);
            }
        }

        /// <summary>
        /// Asks the shared BLE window to connect to the MAC and, on success, adopts that window
        /// object as myConn_BLE. Any exception is swallowed and reported as false.
        /// </summary>
        private bool connectBLE(string sMAC)
        {
            bool bConnect = false;
            try
            {
                myConn_BLE = null;
                // Returning here leaves myConn_BLE null. ConnectByBLE sees only the false result
                // and creates no wrapper.
                if (!MainForm.BLE_win.ConnectMeter(sMAC)) return bConnect;
                
                // The shared window object itself becomes the connection, so the main form and
                // this class use the same link state.
                myConn_BLE = MainForm.BLE_win;
                bConnect = true;
            }
            catch (Exception ex)
            {
                
            }
            return bConnect;
        }

        //以 BLE 連上該 MAC 的量測儀, 並依機種建立 myMeter_BLE
        private bool ConnectByBLE(BLE_PcLink.Meter.MeterType meterType, string sMAC)
        {
            // Creates the wrapper without querying the meter, so true only means the BLE link came
            // up. The meter class comes from the table lookup in ConnectMeter.
            if (!connectBLE(sMAC)) return false;
            switch (meterType)
            {
                case BLE_PcLink.Meter.MeterType.GenBgm:
                    myMeter_BLE = new BLE_PcLink.Meter.GenBgmMeter(myConn_BLE);
                    break;
                case BLE_PcLink.Meter.MeterType.Td4223:
                    myMeter_BLE = new BLE_PcLink.Meter.Td4223(myConn_BLE);
                    break;
                case BLE_PcLink.Meter.MeterType.Unless:
                    myMeter_BLE = new BLE_PcLink.Meter.GenericMeter(myConn_BLE);
                    break;
                // GenBpm and any other value land here.
                default:
                    myMeter_BLE = new BLE_PcLink.Meter.GenBpmMeter(myConn_BLE);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Opens the meter over USB HID using a per-model recipe: connection class, baud rate,
        /// meter class, constructor settings and fallbacks. For most classes it then confirms that
        /// the meter's ProjectNo matches MeterID. Any exception ends in disConnect and false.
        /// </summary>
        private bool ConnectByHID()
        {
            bool bConnect = false;
            try
            {
                // 4243 , 4231 , 4223 , 4225 , 4227 , 4222 , 4209 , 4207 , 4238 , 4253 , 4255 , 4261
                // 3213 , 3215 , 3128 , 3022 , 3018 , 3026

                switch (MeterID)
                {
                    // Each case leaves myConn and myMeter set for the model. bConnect holds the
                    // meter's own Connect result unless a fallback attempt overrides it.
                    case "4243":
                        myConn = new SiliconLabHIDConnection(MeterVID, MeterPID, BaudRateType.BPS9600);
                        myMeter = new Td4243(
                            myConn,
                            protocolVersion: 7,
                            queryInterval: 50,
                            queryTimeout: 500,
                            retry: iretry);
                        // 4243 gets a single attempt. Connect's result is final, because Td4243 is
                        // exempt from the ProjectNo check below.
                        bConnect = myMeter.Connect();
                        break;
                    // Meter ID 4231 tries up to three ways: library auto-detection at 9600 plus a
                    // fixed-command probe, then auto-detection at 19200, then a Td4243 wrapper at
                    // 9600. Trace: if detection at 9600 succeeds but the probe throws, isConnected
                    // stays true, so the 19200 detection is skipped and the Td4243 fallback runs.
                    case "4231":
                        bool isConnected = false;
                        // The factory method is used here instead of the constructor, as in the
                        // default case.
                        myConn = ConnectionManager.CreateSiliconLabHIDConnection(MeterVID, MeterPID, BaudRateType.BPS9600);
                        try
                        {
                            // Throws when no meter is detected. The catch closes the connection
                            // and leaves isConnected false.
                            myMeter = MeterManager.GetConnectedMeter(myConn);
                            isConnected = true;
                        }
                        catch
                        {
                            bConnect = false;
                            myConn.DisconnectMeter();
                        }

                        if (isConnected)
                        {
                            try
                            {
                                byte[] strCmd = { 0x51, 0x24, 0x00, 0x00, 0x00, 0x00, 0xA3 };//取使用者資訊判斷測試項目
                                // Sends the fixed seven-byte command and expects an 8-byte reply.
                                // Only whether the call throws matters; the reply is discarded.
                                myConn.SendAndReceive(strCmd, 8);
                                bConnect = true;
                            }
                            catch
                            {
                                bConnect = false;
                                myConn.DisconnectMeter();
                            }
                        }
                        // Reached only when detection at 9600 threw outright.
                        if (!bConnect && (!isConnected))
                        {
                            myConn = ConnectionManager.CreateSiliconLabHIDConnection(MeterVID, MeterPID, BaudRateType.BPS19200);
                            try
                            {
                                myMeter = MeterManager.GetConnectedMeter(myConn);
                                bConnect = true;
                            }
                            catch
                            {
                                bConnect = false;
                                myConn.DisconnectMeter();
                            }
                        }

                        // Last resort for any earlier failure, including a detected meter that
                        // failed the command probe.
                        if (!bConnect)
                        {
                            // A new 9600 connection replaces whatever the failed attempts left in
                            // myConn.
                            myConn = new SiliconLabHIDConnection(MeterVID, MeterPID, BaudRateType.BPS9600);
                            try
                            {
                                myMeter = new Td4243(
                                    myConn,
                                    protocolVersion: 7,
                                    queryInterval: 50,
                                    queryTimeout: 500,
                                    retry: iretry);

                                bConnect = myMeter.Connect();

                            }
                            catch
                            {
                                bConnect = false;
                                myConn.DisconnectMeter();
                            }
                        }
                        break;
                    // 4223 uses the Td4243 class with the same settings as 4243, so it also skips
                    // the ProjectNo check.
                    case "4223":
                        myConn = new SiliconLabHIDConnection(MeterVID, MeterPID, BaudRateType.BPS9600);
                        myMeter = new Td4243(
                            myConn,
                            protocolVersion: 7,
                            queryInterval: 50,
                            queryTimeout: 500,
                            retry: iretry);
                        bConnect = myMeter.Connect();
                        break;
                    // Meter ID 4225 first tries the GenBgmMeter wrapper at 19200. It falls back to
                    // Td4222 at 9600 with a single retry and a 1000 ms query timeout.
                    case "4225":
                        myConn = new SiliconLabHIDConnection(MeterVID, MeterPID, BaudRateType.BPS19200);
                        try
                        {
                            myMeter = new GenBgmMeter(
                                    myConn);
                            bConnect = myMeter.Connect();
                        }
                        catch
                        {
                            myMeter.Disconnect();
                            bConnect = false;
                        }

                        // A successful 19200 connection skips the 9600 fallback.
                        if (bConnect)
                            break;

                        // The 9600 fallback uses retry 1 and a 1000 ms timeout rather than iretry
                        // and 500 ms.
                        myConn = new SiliconLabHIDConnection(MeterVID, MeterPID, BaudRateType.BPS9600);
                        myMeter = new Td4222(
                            myConn,
                            protocolVersion: 1,
                            queryInterval: 50,
                            queryTimeout: 1000,
                            retry: 1);
                        try
                        {
                            bConnect = myMeter.Connect();

                            bConnect = true;
                        }
                        catch
                        {
                            bConnect = false;
                            myConn.DisconnectMeter();
                        }
                        break;
                    // 4227 has its own class but the 4243 settings. Unlike 4243, it goes through
                    // the ProjectNo check.
                    case "4227":
                        myConn = new SiliconLabHIDConnection(MeterVID, MeterPID, BaudRateType.BPS9600);
                        myMeter = new Td4227(
                            myConn,
                            protocolVersion: 7,
                            queryInterval: 50,
                            queryTimeout: 500,
                            retry: iretry);
                        bConnect = myMeter.Connect();
                        break;
                    // Meter ID 4222 uses the factory method at 19200 and, unlike 4225, has no
                    // fallback.
                    case "4222":
                        myConn = ConnectionManager.CreateSiliconLabHIDConnection(MeterVID, MeterPID, BaudRateType.BPS19200);
                        myMeter = new GenBgmMeter(
                                myConn,
                                protocolVersion: 1,
                                queryInterval: 50,
                                queryTimeout: 500,
                                retry: iretry);
                        bConnect = myMeter.Connect();
                        break;
                    // 4209 and 4207 share one Td4222 recipe at 9600. Td4222 is exempt from the
                    // ProjectNo check.
                    case "4209":
                    case "4207":
                        myConn = new SiliconLabHIDConnection(MeterVID, MeterPID, BaudRateType.BPS9600);
                        myMeter = new Td4222(
                            myConn,
                            protocolVersion: 1,
                            queryInterval: 50,
                            queryTimeout: 1000,
                            retry: 1);
                        bConnect = myMeter.Connect();
                        break;
                    // Three IDs share GenBgmMeter at 19200 with a fixed retry of 2 instead of
                    // iretry.
                    case "4238":
                    case "4253":
                    case "4255":
                        myConn = new SiliconLabHIDConnection(MeterVID, MeterPID, BaudRateType.BPS19200);
                        myMeter = new GenBgmMeter(
                                myConn,
                                protocolVersion: 1,
                                queryInterval: 50,
                                queryTimeout: 500,
                                retry: 2);
                        bConnect = myMeter.Connect();
                        break;
                    // 4261 uses its own HID device IDs. The connection is not stored in myConn, so
                    // disConnect reaches it only through myMeter.
                    case "4261":
                        ST_HIDConnection stConn = new ST_HIDConnection(MeterVID_ST, MeterPID_ST);
                        myMeter = new GenBgmMeter(
                                stConn,
                                protocolVersion: 1,
                                queryInterval: 50,
                                queryTimeout: 500,
                                retry: iretry);
                        bConnect = myMeter.Connect();
                        break;

                    // 3213 and 3215 try Record.Td3213 at 19200 and then at 9600, closing the HID
                    // connection after each failure.
                    case "3213":
                    case "3215":
                        myConn = new SiliconLabHIDConnection(MeterVID, MeterPID, BaudRateType.BPS19200);
                        try
                        {
                            myMeter = new Record.Td3213(
                                myConn,
                                protocolVersion: 7,
                                queryInterval: 50,
                                queryTimeout: 500,
                                retry: iretry);
                            bConnect = myMeter.Connect();
                        }
                        catch
                        {
                            bConnect = false;
                            myConn.DisconnectMeter();
                        }

                        if (bConnect)
                            break;

                        // A fresh connection at 9600 for the second attempt.
                        myConn = new SiliconLabHIDConnection(MeterVID, MeterPID, BaudRateType.BPS9600);
                        try
                        {
                            myMeter = new Record.Td3213(
                                myConn,
                                protocolVersion: 7,
                                queryInterval: 50,
                                queryTimeout: 500,
                                retry: iretry);
                            bConnect = myMeter.Connect();
                        }
                        catch
                        {
                            bConnect = false;
                            myConn.DisconnectMeter();
                        }
                        break;
                    // 3128 gets a single GenBpmMeter attempt at 19200. An exception here falls to
                    // the outer catch.
                    case "3128":
                        myConn = new SiliconLabHIDConnection(MeterVID, MeterPID, BaudRateType.BPS19200);
                        myMeter = new GenBpmMeter(
                            myConn);

                        bConnect = myMeter.Connect();
                        break;
                    // 3022, 3018 and 3026 try GenBpmMeter at 19200 first, then Td3018_527 at 9600
                    // with protocol version 10 and a single retry.
                    case "3022":
                    case "3018":
                    case "3026":
                        myConn = ConnectionManager.CreateSiliconLabHIDConnection(MeterVID, MeterPID, BaudRateType.BPS19200);
                        try
                        {
                            myMeter = new GenBpmMeter(myConn);

                            bConnect = myMeter.Connect();
                        }
                        catch
                        {
                            myMeter.Disconnect();
                            bConnect = false;
                        }

                        if (bConnect)
                            break;

                        myConn = new SiliconLabHIDConnection(MeterVID, MeterPID, BaudRateType.BPS9600);
                        myMeter = new Td3018_527(
                            myConn,
                            protocolVersion: 10,
                            queryInterval: 50,
                            queryTimeout: 500,
                            retry: 1);
                        try
                        {
                            bConnect = myMeter.Connect();
                            // The GetMemoryData call acts as a probe: if it throws, the catch
                            // reports failure and closes the connection.
                            myMeter.GetMemoryData(0, 0);

                            bConnect = true;
                        }
                        catch
                        {
                            bConnect = false;
                            myConn.DisconnectMeter();
                        }
                        break;


                    // Any other ID gets a factory-made connection at 19200 and library
                    // auto-detection. A null connection leaves bConnect false. Otherwise success
                    // is assumed and left to the ProjectNo check below, and a throw from
                    // GetConnectedMeter reaches the outer catch.
                    default:
                        myConn = ConnectionManager.CreateSiliconLabHIDConnection(MeterVID, MeterPID, BaudRateType.BPS19200);
                        if (myConn != null)
                        {
                            myMeter = MeterManager.GetConnectedMeter(myConn);
                            bConnect = true;
                        }
                        break;
                }

                // Td3018_527, Td4222 and Td4243 wrappers skip the identity check. Every other
                // wrapper must report a ProjectNo matching MeterID.
                if (!(myMeter is Td3018_527) && !(myMeter is Td4222) && !(myMeter is Td4243))
                {
                    // Checked only when a case reported success; failures go straight to the
                    // return.
                    if (bConnect)
                    {
                        //check meter info
                        TeldaLor.PcLink.Meter.Record.MeterInfo record = myMeter.GetMeterInfo();

                        string sTemp;
                        // A ProjectNo shorter than six characters is compared on its first four
                        // characters; a longer one on the four after the first two. So "4225"
                        // gives "4225" and "AB4225" gives "4225". A ProjectNo under four
                        // characters makes Substring throw, which the outer catch turns into
                        // false.
                        if (record.ProjectNo.Length < 6)
                        {
                            sTemp = record.ProjectNo.Substring(0, 4);
                        }
                        else
                        {
                            sTemp = record.ProjectNo.Substring(2, 4);
                        }
                        // Case-insensitive comparison. A mismatch is treated as failure and the
                        // link is closed.
                        if (sTemp.ToLower() == MeterID.ToLower())
                        {
                            bConnect = true;
                        }
                        else
                        {
                            bConnect = false;
                            disConnect();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from any case end here, with every link closed through disConnect.
                bConnect = false;
                disConnect();
            }
            return bConnect;
        }

        /// <summary>
        /// Finds a working port and baud rate with connectRS232, which closes its probe connection.
        /// It then reopens that port with the model's recipe and, for most classes, checks
        /// ProjectNo against MeterID. A ComPort of 0 or less scans the port list for the current
        /// mode.
        /// </summary>
        private bool ConnectByRS232(int ComPort, ref string Successful_Port)
        {
            bool bConnect = false;

            int iComMeterID = 0;
            // Used as-is when ComPort is given. During a scan it is rewritten on each try and left
            // on the port that succeeded, which the model switch below reopens.
            string sPortName = "COM" + ComPort;


            // 0 or less means no port is known yet, which is what ConnectMeter passes for an empty
            // or MAC-length value.
            if (ComPort <= 0)
            {
                List<string> PortName = new List<string>();
                // Cable mode scans the cable port list; any other mode scans the Bluetooth serial
                // port list.
                if (this.bIsCable == Connectby.cable) 
                    PortName = PublicFunction.getTeldalor_COM_Port_List();
                else
                    PortName = PublicFunction.getBluetooth_COM_Port_List();
                List<Int16> ichPort = new List<Int16>();
                ichPort.Clear();

                foreach (string TemPort in PortName)
                {
                    // Keeps only the digits of each name, so "COM12" becomes 12. Names with no
                    // digits, or whose digits do not fit an int, leave TryParse at 0 and are
                    // skipped.
                    string str = System.Text.RegularExpressions.Regex.Replace(TemPort, "[^0-9]", "");
                    int.TryParse(str, out iComMeterID);
                    if (iComMeterID > 0)
                    { ichPort.Add((Int16)iComMeterID); }
                    
                }

                // Ports are probed in ascending numeric order, so if COM3 and COM7 both answer,
                // COM3 wins.
                ichPort.Sort();

                if (this.bIsCable == Connectby.cable)
                {
                    for (int i = 0; i < ichPort.Count; i++)
                    {
                        sPortName = "COM" + ichPort[i];
                        // connectRS232 also settles connectBaudRateType, which the model switch
                        // below reuses.
                        if (connectRS232(sPortName, MeterID, Connectby.cable))
                        { 
                            // Returns the bare number, for example "3" for COM3. ConnectMeter can
                            // later parse it back and go straight to that port.
                            Successful_Port = ichPort[i].ToString();
                            bConnect = true; 
                            break; 
                        }
                    }
                }
                else
                {
                    // The same ascending scan over the Bluetooth port list.
                    for (int i = 0; i < ichPort.Count; i++)
                    {
                        sPortName = "COM" + ichPort[i];
                        if (connectRS232(sPortName, MeterID, Connectby.V2_3))
                        {
                            Successful_Port = ichPort[i].ToString();
                            bConnect = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                // A given port is reported back as-is, even if the probe below fails.
                Successful_Port = ComPort.ToString();
                bConnect = connectRS232(sPortName, MeterID, this.bIsCable);
            }

            // A successful probe only shows that something answered on the port. The switch builds
            // the model-specific wrapper and connects again.
            if (bConnect)
            {
                try
                {
                    // The serial recipes mirror the HID ones, each with a cable variant
                    // (RS232Connection) and a Bluetooth variant (RS232Connection_forBT) chosen by
                    // bIsCable.
                    switch (MeterID)
                    {
                        #region myMeter
                        // 4243 is the only named model here that reuses the probed
                        // connectBaudRateType instead of a fixed rate.
                        case "4243":
                            if (this.bIsCable == Connectby.cable)
                            {
                                // The cable and Bluetooth variants differ only in the connection
                                // class.
                                myRSConn = new RS232Connection(sPortName, connectBaudRateType);
                                myMeter = new Td4243(
                                    myRSConn,
                                    protocolVersion: 7,
                                    queryInterval: 50,
                                    queryTimeout: 500,
                                    retry: iretry);
                            }
                            else
                            {
                                myRSConn_BT = new RS232Connection_forBT(sPortName, connectBaudRateType);
                                myMeter = new Td4243(
                                    myRSConn_BT,
                                    protocolVersion: 7,
                                    queryInterval: 50,
                                    queryTimeout: 500,
                                    retry: iretry);
                            }

                            bConnect = myMeter.Connect();
                            break;
                        // The same three-step strategy as the HID path for 4231: auto-detection at
                        // 9600 with a fixed-command probe, then auto-detection at 19200 only if
                        // detection at 9600 threw, then a Td4243 wrapper at 9600.
                        case "4231":
                            bool isConnected = false;
                            try
                            {
                                if (this.bIsCable == Connectby.cable)
                                {
                                    myRSConn = ConnectionManager.CreateRS232Connection(sPortName, BaudRateType.BPS9600);
                                    myMeter = MeterManager.GetConnectedMeter(myRSConn);
                                }
                                else
                                {
                                    myRSConn_BT = ConnectionManager.CreateBTRS232Connection(sPortName, BaudRateType.BPS9600);
                                    myMeter = MeterManager.GetConnectedMeter(myRSConn_BT);
                                }
                                isConnected = true;
                            }
                            catch
                            {
                                bConnect = false;
                                if (this.bIsCable == Connectby.cable)
                                {
                                    myRSConn.DisconnectMeter();
                                }
                                else
                                {
                                    myRSConn_BT.DisconnectMeter();
                                }
                            }

                            if (isConnected)
                            {
                                try
                                {
                                    byte[] strCmd = { 0x51, 0x24, 0x00, 0x00, 0x00, 0x00, 0xA3 };//取使用者資訊判斷測試項目
                                    // An 8-byte reply is expected; only a throw counts as failure.
                                    if (this.bIsCable == Connectby.cable)
                                    {
                                        myRSConn.SendAndReceive(strCmd, 8);
                                    }
                                    else
                                    {
                                        myRSConn_BT.SendAndReceive(strCmd, 8);
                                    }
                                    bConnect = true;
                                }
                                catch
                                {
                                    bConnect = false;
                                    if (this.bIsCable == Connectby.cable)
                                    {
                                        myRSConn.DisconnectMeter();
                                    }
                                    else
                                    {
                                        myRSConn_BT.DisconnectMeter();
                                    }
                                }
                            }
                            // Runs only when auto-detection at 9600 threw. A detected meter whose
                            // probe failed goes straight to the Td4243 fallback.
                            if (!bConnect && (!isConnected))
                            {
                                try
                                {
                                    if (this.bIsCable == Connectby.cable)
                                    {
                                        myRSConn = ConnectionManager.CreateRS232Connection(sPortName, BaudRateType.BPS19200);
                                        myMeter = MeterManager.GetConnectedMeter(myRSConn);
                                    }
                                    else
                                    {
                                        myRSConn_BT = ConnectionManager.CreateBTRS232Connection(sPortName, BaudRateType.BPS19200);
                                        myMeter = MeterManager.GetConnectedMeter(myRSConn_BT);
                                    }
                                    bConnect = true;
                                }
                                catch
                                {
                                    bConnect = false;
                                    if (this.bIsCable == Connectby.cable)
                                    {
                                        myRSConn.DisconnectMeter();
                                    }
                                    else
                                    {
                                        myRSConn_BT.DisconnectMeter();
                                    }
                                }
                            }

                            if (!bConnect)
                            {
                                try
                                {
                                    if (this.bIsCable == Connectby.cable)
                                    {
                                        myRSConn = new RS232Connection(sPortName, BaudRateType.BPS9600);
                                        myMeter = new Td4243(
                                            myRSConn,
                                            protocolVersion: 7,
                                            queryInterval: 50,
                                            queryTimeout: 500,
                                            retry: iretry);
                                    }
                                    else
                                    {
                                        myRSConn_BT = new RS232Connection_forBT(sPortName, BaudRateType.BPS9600);
                                        myMeter = new Td4243(
                                            myRSConn_BT,
                                            protocolVersion: 7,
                                            queryInterval: 50,
                                            queryTimeout: 500,
                                            retry: iretry);
                                    }

                                    bConnect = myMeter.Connect();

                                }
                                catch
                                {
                                    bConnect = false;
                                    if (this.bIsCable == Connectby.cable)
                                    {
                                        myRSConn.DisconnectMeter();
                                    }
                                    else
                                    {
                                        myRSConn_BT.DisconnectMeter();
                                    }
                                }
                            }
                            break;
                        // 4223 again uses Td4243, at a fixed 9600.
                        case "4223":
                            if (this.bIsCable == Connectby.cable)
                            {
                                myRSConn = new RS232Connection(sPortName, BaudRateType.BPS9600);
                                myMeter = new Td4243(
                                myRSConn,
                                protocolVersion: 7,
                                queryInterval: 50,
                                queryTimeout: 500,
                                retry: iretry);
                            }
                            else
                            {
                                myRSConn_BT = new RS232Connection_forBT(sPortName, BaudRateType.BPS9600);
                                myMeter = new Td4243(
                                myRSConn_BT,
                                protocolVersion: 7,
                                queryInterval: 50,
                                queryTimeout: 500,
                                retry: iretry);
                            }
                            bConnect = myMeter.Connect();
                            break;
                        // GenBgmMeter at 19200 first, then Td4222 at 9600. Here the fallback uses
                        // iretry rather than the single retry of the HID path.
                        case "4225":
                            try
                            {
                                if (this.bIsCable == Connectby.cable)
                                {
                                    myRSConn = new RS232Connection(sPortName, BaudRateType.BPS19200);
                                    myMeter = new GenBgmMeter(
                                    myRSConn);
                                }
                                else
                                {
                                    myRSConn_BT = new RS232Connection_forBT(sPortName, BaudRateType.BPS19200);
                                    myMeter = new GenBgmMeter(
                                    myRSConn_BT);
                                }
                                bConnect = myMeter.Connect();
                            }
                            catch
                            {
                                myMeter.Disconnect();
                                bConnect = false;
                            }

                            // Success at 19200 skips the Td4222 fallback.
                            if (bConnect)
                                break;
                            if (this.bIsCable == Connectby.cable)
                            {
                                myRSConn = new RS232Connection(sPortName, BaudRateType.BPS9600);
                                myMeter = new Td4222(
                                    myRSConn,
                                    protocolVersion: 1,
                                    queryInterval: 50,
                                    queryTimeout: 1000,
                                    retry: iretry);
                            }
                            else
                            {
                                myRSConn_BT = new RS232Connection_forBT(sPortName, BaudRateType.BPS9600);
                                myMeter = new Td4222(
                                    myRSConn_BT,
                                    protocolVersion: 1,
                                    queryInterval: 50,
                                    queryTimeout: 1000,
                                    retry: iretry);
                            }
                            try
                            {
                                bConnect = myMeter.Connect();
                                bConnect = true;
                            }
                            catch
                            {
                                bConnect = false;
                                if (this.bIsCable == Connectby.cable)
                                {
                                    myRSConn.DisconnectMeter();
                                }
                                else
                                {
                                    myRSConn_BT.DisconnectMeter();
                                }
                            }
                            break;
                        case "4227":
                            if (this.bIsCable == Connectby.cable)
                            {
                                myRSConn = new RS232Connection(sPortName, BaudRateType.BPS9600);
                                myMeter = new Td4227(
                                myRSConn,
                                protocolVersion: 7,
                                queryInterval: 50,
                                queryTimeout: 500,
                                retry: iretry);
                            }
                            else
                            {
                                myRSConn_BT = new RS232Connection_forBT(sPortName, BaudRateType.BPS9600);
                                myMeter = new Td4227(
                                myRSConn_BT,
                                protocolVersion: 7,
                                queryInterval: 50,
                                queryTimeout: 500,
                                retry: iretry);
                            }
                            bConnect = myMeter.Connect();
                            break;
                        // On serial, 4222, 4209 and 4207 share Td4222 at 9600, whereas on HID 4222
                        // uses GenBgmMeter at 19200.
                        case "4222":
                        case "4209":
                        case "4207":
                            if (this.bIsCable == Connectby.cable)
                            {
                                myRSConn = new RS232Connection(sPortName, BaudRateType.BPS9600);
                                myMeter = new Td4222(
                                myRSConn,
                                protocolVersion: 1,
                                queryInterval: 50,
                                queryTimeout: 1000,
                                retry: iretry);
                            }
                            else
                            {
                                myRSConn_BT = new RS232Connection_forBT(sPortName, BaudRateType.BPS9600);
                                myMeter = new Td4222(
                                myRSConn_BT,
                                protocolVersion: 1,
                                queryInterval: 50,
                                queryTimeout: 1000,
                                retry: iretry);
                            }
                            bConnect = myMeter.Connect();
                            break;
                        // Serial uses iretry here, where the HID path uses a fixed 2.
                        case "4238":
                        case "4253":
                        case "4255":
                            if (this.bIsCable == Connectby.cable)
                            {
                                myRSConn = new RS232Connection(sPortName, BaudRateType.BPS19200);
                                myMeter = new GenBgmMeter(
                                myRSConn,
                                protocolVersion: 1,
                                queryInterval: 50,
                                queryTimeout: 500,
                                retry: iretry);
                            }
                            else
                            {
                                myRSConn_BT = new RS232Connection_forBT(sPortName, BaudRateType.BPS19200);
                                myMeter = new GenBgmMeter(
                                myRSConn_BT,
                                protocolVersion: 1,
                                queryInterval: 50,
                                queryTimeout: 500,
                                retry: iretry);
                            }
                            bConnect = myMeter.Connect();
                            break;
                        // 4261 opens its HID device even on the serial path; the probed port is
                        // not passed to it.
                        case "4261":
                            ST_HIDConnection stConn = new ST_HIDConnection(MeterVID_ST, MeterPID_ST);
                            myMeter = new GenBgmMeter(
                            stConn,
                            protocolVersion: 1,
                            queryInterval: 50,
                            queryTimeout: 500,
                            retry: iretry);
                            bConnect = myMeter.Connect();
                            break;
                        // Td3213 at 19200, then at 9600. Each failure closes the serial connection
                        // for the current mode.
                        case "3213":
                        case "3215":
                            try
                            {
                                if (this.bIsCable == Connectby.cable)
                                {
                                    myRSConn = new RS232Connection(sPortName, BaudRateType.BPS19200);
                                    myMeter = new Record.Td3213(
                                        myRSConn,
                                        protocolVersion: 7,
                                        queryInterval: 50,
                                        queryTimeout: 500,
                                        retry: iretry);
                                }
                                else
                                {
                                    myRSConn_BT = new RS232Connection_forBT(sPortName, BaudRateType.BPS19200);
                                    myMeter = new Record.Td3213(
                                        myRSConn_BT,
                                        protocolVersion: 7,
                                        queryInterval: 50,
                                        queryTimeout: 500,
                                        retry: iretry);
                                }
                                bConnect = myMeter.Connect();
                            }
                            catch
                            {
                                bConnect = false;
                                if (this.bIsCable == Connectby.cable)
                                {
                                    myRSConn.DisconnectMeter();
                                }
                                else
                                {
                                    myRSConn_BT.DisconnectMeter();
                                }
                            }

                            if (bConnect)
                                break;

                            try
                            {
                                if (this.bIsCable == Connectby.cable)
                                {
                                    myRSConn = new RS232Connection(sPortName, BaudRateType.BPS9600);
                                    myMeter = new Record.Td3213(
                                        myRSConn,
                                        protocolVersion: 7,
                                        queryInterval: 50,
                                        queryTimeout: 500,
                                        retry: iretry);
                                }
                                else
                                {
                                    myRSConn_BT = new RS232Connection_forBT(sPortName, BaudRateType.BPS9600);
                                    myMeter = new Record.Td3213(
                                        myRSConn_BT,
                                        protocolVersion: 7,
                                        queryInterval: 50,
                                        queryTimeout: 500,
                                        retry: iretry);
                                }
                                bConnect = myMeter.Connect();
                            }
                            catch
                            {
                                bConnect = false;
                                if (this.bIsCable == Connectby.cable)
                                {
                                    myRSConn.DisconnectMeter();
                                }
                                else
                                {
                                    myRSConn_BT.DisconnectMeter();
                                }
                            }
                            break;
                        // A single GenBpmMeter attempt at 19200; exceptions reach the outer catch.
                        case "3128":
                            if (this.bIsCable == Connectby.cable)
                            {
                                myRSConn = new RS232Connection(sPortName, BaudRateType.BPS19200);
                                myMeter = new GenBpmMeter(
                                    myRSConn);
                            }
                            else
                            {
                                myRSConn_BT = new RS232Connection_forBT(sPortName, BaudRateType.BPS19200);
                                myMeter = new GenBpmMeter(
                                    myRSConn_BT);
                            }
                            bConnect = myMeter.Connect();
                            break;
                        // bConnect is preset to true, but the Connect result or the catch
                        // overwrites it before it is read.
                        case "3022":
                        case "3018":
                        case "3026":
                            bConnect = true;
                            try
                            {
                                if (this.bIsCable == Connectby.cable)
                                {
                                    myRSConn = ConnectionManager.CreateRS232Connection(sPortName, BaudRateType.BPS19200);
                                    myMeter = new GenBpmMeter(
                                        myRSConn);

                                }
                                else
                                {
                                    myRSConn_BT = ConnectionManager.CreateBTRS232Connection(sPortName, BaudRateType.BPS19200);
                                    myMeter = new GenBpmMeter(
                                        myRSConn_BT);
                                }
                                bConnect = myMeter.Connect();
                            }
                            catch
                            {
                                myMeter.Disconnect();
                                bConnect = false;
                            }

                            if (bConnect)
                                break;
                            // Fallback to Td3018_527 at 9600. Here bConnect comes from Connect
                            // alone, and the GetMemoryData call only has to complete without
                            // throwing.
                            if (this.bIsCable == Connectby.cable)
                            {
                                myRSConn = new RS232Connection(sPortName, BaudRateType.BPS9600);
                                myMeter = new Td3018_527(
                                    myRSConn,
                                    protocolVersion: 10,
                                    queryInterval: 50,
                                    queryTimeout: 500,
                                    retry: iretry);
                            }
                            else
                            {
                                myRSConn_BT = new RS232Connection_forBT(sPortName, BaudRateType.BPS9600);
                                myMeter = new Td3018_527(
                                    myRSConn_BT,
                                    protocolVersion: 10,
                                    queryInterval: 50,
                                    queryTimeout: 500,
                                    retry: iretry);
                            }
                            try
                            {
                                bConnect = myMeter.Connect();
                                myMeter.GetMemoryData(0, 0);

                            }
                            catch
                            {
                                bConnect = false;
                                if (this.bIsCable == Connectby.cable)
                                {
                                    myRSConn.DisconnectMeter();
                                }
                                else
                                {
                                    myRSConn_BT.DisconnectMeter();
                                }
                            }
                            break;
                        // Unknown models get a connection at the probed rate plus library
                        // auto-detection. In V2_3 mode the code sleeps iV2_V3_delay milliseconds
                        // before and after creating the Bluetooth connection.
                        default:
                            if (this.bIsCable == Connectby.cable)
                            {
                                myRSConn = ConnectionManager.CreateRS232Connection(sPortName, connectBaudRateType);
                                if (myRSConn != null)
                                {
                                    myMeter = MeterManager.GetConnectedMeter(myRSConn);
                                    bConnect = true;
                                }
                            }
                            else
                            {
                                if (this.bIsCable == Connectby.V2_3)
                                {
                                    System.Threading.Thread.Sleep(iV2_V3_delay);
                                }
                                myRSConn_BT = ConnectionManager.CreateBTRS232Connection(sPortName, connectBaudRateType);
                                if (this.bIsCable == Connectby.V2_3)
                                {
                                    System.Threading.Thread.Sleep(iV2_V3_delay);
                                }
                                if (myRSConn_BT != null)
                                {
                                    myMeter = MeterManager.GetConnectedMeter(myRSConn_BT);
                                    bConnect = true;
                                }
                            }
                            break;
                        #endregion
                    }

                    // The same identity check as ConnectByHID: ProjectNo "AB4255" gives "4255",
                    // and a mismatch disconnects and fails.
                    if (!(myMeter is Td3018_527) && !(myMeter is Td4222) && !(myMeter is Td4243))
                    {
                        if (bConnect)
                        {
                            //check meter info
                            TeldaLor.PcLink.Meter.Record.MeterInfo record = myMeter.GetMeterInfo();

                            string sTemp;
                            if (record.ProjectNo.Length < 6)
                            {
                                sTemp = record.ProjectNo.Substring(0, 4);
                            }
                            else
                            {
                                sTemp = record.ProjectNo.Substring(2, 4);
                            }
                            if (sTemp.ToLower() == MeterID.ToLower())
                            {
                                bConnect = true;
                            }
                            else
                            {
                                bConnect = false;
                                disConnect();
                            }


                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including a Substring throw from a short ProjectNo, reports
                    // failure.
                    bConnect = false;
                }
            }
            return bConnect;
        }

        /// <summary>
        /// Probes a serial port and returns whether a meter answered ConnectMeter. It always closes
        /// and nulls the probe connection before returning, so its only lasting effect is on
        /// connectBaudRateType. It chooses the cable or Bluetooth connection from the bIsCable
        /// field.
        /// </summary>
        private bool connectRS232(string portName, string sMeterID, Connectby bIsCable)
        {
            bool bConnect = false;
            try
            {
                // Rate unknown, so candidates are tried in order. Trace for COM3: i = 0 tries
                // 19200 and ConnectMeter fails, so the loop continues. i = 1 tries 9600 and
                // succeeds, so connectBaudRateType becomes BPS9600 and the loop breaks.
                if (connectBaudRateType == BaudRateType.Fake_Protocol)
                {
                    BaudRateType rateType = BaudRateType.Fake_Protocol;
                    var values = (BaudRateType[])Enum.GetValues(typeof(BaudRateType));

                    int minView = 0;
                    int maxView = 0;
                    // Every ID gets the range 0 to 1, so only 19200 and 9600 are tried. Indexes 2
                    // to 5 are reachable only if that range is widened.
                    switch (sMeterID.ToUpper())
                    {
                        default:
                            minView = 0;
                            maxView = 1;
                            break;
                    }

                    try
                    {


                        // Maps an index to a rate: 0 is 19200, 1 is 9600, 2 to 4 are the faster
                        // rates, and 5 is Fake_Protocol itself.
                        for (int i = minView; i <= maxView; i++)
                        {
                            if (i == (int)0)
                            {
                                rateType = BaudRateType.BPS19200;
                            }
                            else if (i == 1)
                            {
                                rateType = BaudRateType.BPS9600;
                            }
                            else if (i == 2)
                            {
                                rateType = BaudRateType.BPS115200;
                            }
                            else if (i == 3)
                            {
                                rateType = BaudRateType.BPS38400;
                            }
                            else if (i == 4)
                            {
                                rateType = BaudRateType.BPS57600;
                            }
                            else if (i == 5)
                            {
                                rateType = BaudRateType.Fake_Protocol;
                            }

                            if (this.bIsCable == Connectby.cable)
                            {
                                myRSConn = ConnectionManager.CreateRS232Connection(portName, rateType);
                                // A null from the factory moves on to the next rate.
                                if (myRSConn == null)
                                {
                                    bConnect = false;
                                    continue;
                                }
                                // On success the rate is recorded in the static field, so later
                                // calls skip the probe.
                                bConnect = myRSConn.ConnectMeter();

                                if (!bConnect)
                                    continue;

                                connectBaudRateType = rateType;
                                break;
                            }
                            else if (this.bIsCable == Connectby.V2_3)
                            {
                                myRSConn_BT = ConnectionManager.CreateBTRS232Connection(portName, rateType);
                                // Waits iV2_V3_delay milliseconds after creating each Bluetooth
                                // connection before checking it.
                                System.Threading.Thread.Sleep(iV2_V3_delay);
                                if (myRSConn_BT == null)
                                {
                                    bConnect = false;
                                    continue;
                                }
                                bConnect = myRSConn_BT.ConnectMeter();

                                if (bConnect)
                                {
                                    connectBaudRateType = rateType;
                                    break;
                                }
                                continue;

                            }

                            // Reached only in a mode other than cable or V2_3, which ends the
                            // probe after the first rate.
                            break;
                        }
                        
                    }
                    catch
                    {
                        // A throw during probing closes and drops the probe connection for the
                        // current mode. bConnect is still false at that point, because any success
                        // breaks out of the loop before another call can throw.
                        if (this.bIsCable == Connectby.cable)
                        {
                            if (myRSConn != null)
                            {
                                myRSConn.DisconnectMeter();
                            }
                            myRSConn = null;
                        }
                        else
                        {
                            if (myRSConn_BT != null)
                            {
                                myRSConn_BT.DisconnectMeter();
                            }
                            myRSConn_BT = null;
                        }
                    }
                }
                else
                {
                    // Rate known, so there is one attempt at that rate. A failure resets
                    // connectBaudRateType to Fake_Protocol, so the next call probes again.
                    if (this.bIsCable == Connectby.cable)
                    {
                        myRSConn = ConnectionManager.CreateRS232Connection(portName, connectBaudRateType);
                        if (myRSConn == null)
                            bConnect = false;
                        else
                        {
                            bConnect = myRSConn.ConnectMeter();
                            if (!bConnect)
                                connectBaudRateType = BaudRateType.Fake_Protocol;
                        }
                    }
                    else
                    {
                        myRSConn_BT = ConnectionManager.CreateBTRS232Connection(portName, connectBaudRateType);
                        if (this.bIsCable == Connectby.V2_3)
                        {
                            System.Threading.Thread.Sleep(iV2_V3_delay);
                        }
                        if (myRSConn_BT == null)
                        {
                            bConnect = false;
                        }
                        else
                        {
                            bConnect = myRSConn_BT.ConnectMeter();
                            if (!bConnect)
                                connectBaudRateType = BaudRateType.Fake_Protocol;
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                // Forces failure and drops the probe connection; the block below repeats the
                // cleanup harmlessly.
                bConnect = false;
                if (this.bIsCable == Connectby.cable)
                {
                    if (myRSConn != null)
                    {
                        myRSConn.DisconnectMeter();
                    }
                    myRSConn = null;
                }
                else
                {
                    if (myRSConn_BT != null)
                    {
                        myRSConn_BT.DisconnectMeter();
                    }
                    myRSConn_BT = null;
                }
            }
            // Runs on every path. The probe connection is closed and cleared, so callers must open
            // their own connection afterwards.
            if (this.bIsCable == Connectby.cable)
            {
                if (myRSConn != null)
                {
                    myRSConn.DisconnectMeter();
                }
                myRSConn = null;
            }
            else
            {
                if (myRSConn_BT != null)
                {
                    myRSConn_BT.DisconnectMeter();
                }
                myRSConn_BT = null;
            }
            return bConnect;
        }


        /// <summary>
        /// Public wrapper so callers outside the class can close whatever links are open.
        /// </summary>
        public void DisConnect2Meter()
        {
            disConnect();
        }

        /// <summary>
        /// Closes every meter and connection that is set, in this order: myMeter, myConn, myRSConn,
        /// myRSConn_BT, myMeter_BLE, myConn_BLE. The whole sequence shares one try with an empty
        /// catch, so a throw from one call skips the ones after it.
        /// </summary>
        private void disConnect()
        {
            try
            {
                if (myMeter != null)
                    myMeter.Disconnect();

                if (myConn != null)
                    myConn.DisconnectMeter();

                // Only DisconnectMeter sits under the if. The assignment to null after it on the
                // same line runs every time, and the same holds for myRSConn_BT below. The other
                // fields keep references to the closed objects.
                if (myRSConn != null)
                    myRSConn.DisconnectMeter(); myRSConn = null;

                if (myRSConn_BT != null)
                    myRSConn_BT.DisconnectMeter(); myRSConn_BT = null; 

                if (myMeter_BLE != null)
                    myMeter_BLE.Disconnect();

                if (myConn_BLE != null)
                    myConn_BLE.DisconnectMeter();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Reconnects, clears the records of one user slot, and always disconnects afterwards.
        /// Multi-user mode saves SUserNo = 1 to the application settings and clears user 1;
        /// single-user mode clears user 0.
        /// </summary>
        internal bool ClearRecord(bool bMultiUser)
        {
            bool bSuccessful = true;
            //根據不同MeterID清除法不同,目前以User No當分類

            if (bMultiUser)
            {
                My.Settings.Default.SUserNo = 1;
                My.Settings.Default.Save();

                // Reads the setting just saved, so the value is 1 here.
                bSuccessful = clearMemory(Convert.ToByte(My.Settings.Default.SUserNo));
                disConnect();
            }
            else
            {
                bSuccessful = clearMemory(0);
                disConnect();
            }
            return bSuccessful;
        }



        /// <summary>
        /// Reconnects with the stored port or MAC and clears the records for UserNo on myMeter or
        /// myMeter_BLE, depending on the mode. Failures and exceptions disconnect and return false.
        /// Success returns true and leaves the link open for the caller to close.
        /// </summary>
        private bool clearMemory(byte UserNo)
        {
            try
            {
                bool bSuccessful = false;

                string sPortName = "";
                // Reconnects with the values stored by Connect2Meter. The local sPortName only
                // receives the port and is not used further.
                bSuccessful = ConnectMeter(sMeterMAC_ComPort, MeterID, ref sPortName);
                if (bSuccessful)
                {
                    if (this.bIsCable == Connectby.cable || this.bIsCable == Connectby.V2_3)
                    {
                        // UserNo is cast straight to the enum: 0 from the single-user call, 1 from
                        // the multi-user call.
                        Record.MeterUserNo meterUserNo = (Record.MeterUserNo)UserNo;

                        var myRecord = myMeter.GetMeterInfo();
                        // ProjectNo "3261" with SubModel "E" or "e" holds two user memories, so
                        // both are cleared and UserNo is ignored. The BLE branch below applies the
                        // same rule.
                        if (myRecord.ProjectNo == "3261" && myRecord.SubModel.ToUpper() == "E")
                        {
                            myMeter.ClearAllRecords(Record.MeterUserNo.UserNo1);
                            myMeter.ClearAllRecords(Record.MeterUserNo.UserNo2);
                        }
                        else
                        {
                            myMeter.ClearAllRecords(meterUserNo);
                        }
                    }
                    else
                    {
                        BLE_PcLink.Meter.Record.MeterUserNo meterUserNo = (BLE_PcLink.Meter.Record.MeterUserNo)UserNo;

                        var myRecord = myMeter_BLE.GetMeterInfo();
                        if (myRecord.ProjectNo == "3261" && myRecord.SubModel.ToUpper() == "E")
                        {
                            myMeter_BLE.ClearAllRecords(BLE_PcLink.Meter.Record.MeterUserNo.UserNo1);
                            myMeter_BLE.ClearAllRecords(BLE_PcLink.Meter.Record.MeterUserNo.UserNo2);
                        }
                        else
                        {
                            myMeter_BLE.ClearAllRecords(meterUserNo);
                        }
                    }

                    return true;
                }
                else
                {
                    disConnect();
                    return bSuccessful;
                }
            }
            catch (Exception ex)
            {
                disConnect();
                return false;
            }
        }

        internal bool setTime(DateTime dateTime, string sMeterID)
        {
            bool bSuccessful = false;

            string sPortName = "";

            // Uses the port or MAC and MeterID stored by Connect2Meter.
            bSuccessful = ConnectMeter(sMeterMAC_ComPort, MeterID, ref sPortName);
            if (bSuccessful)
            {
                try
                {
                    if (this.bIsCable == Connectby.cable || this.bIsCable == Connectby.V2_3)
                    {
                        myMeter.SetDateTime(dateTime);
                    }
                    else
                    {
                        myMeter_BLE.SetDateTime(dateTime);
                    }
                    // Reached only if SetDateTime did not throw.
                    bSuccessful = true;

                }
                catch
                {
                    bSuccessful = false;
                }
            }
            // Runs whether or not the write succeeded, and also after a failed reconnect.
            disConnect();
            return bSuccessful;

        }


        /// <summary>
        /// Reconnects, downloads up to DataNum records for UserNo through getLastNRecord, and
        /// always disconnects. A DataNum above 32767 makes Convert.ToInt16 throw, and nothing here
        /// catches it.
        /// </summary>
        internal bool DownLoad(byte UserNo, int DataNum, ref DataTable DT, bool isCable)
        {
            bool bSuccessful = true;

            string sPortName = "";
            bSuccessful = ConnectMeter(sMeterMAC_ComPort, MeterID, ref sPortName);
            if (bSuccessful)
            {
                DT = getLastNRecord(Convert.ToInt16(DataNum), UserNo);
                // getLastNRecord returns null after showing its own message, whether for no data,
                // a library error or a read failure.
                if (DT == null)
                {
                    bSuccessful = false;
                }
            }
            else
            {
                // Only a connection failure gets its message here.
                System.Windows.Forms.MessageBox.Show(MainForm.Default.rm.GetString("Msg_ComError"), MainForm.APP_Title);
            }

            disConnect();
            return bSuccessful;
        }

        /// <summary>
        /// Reads up to N records for userNo from the already connected meter into a new DataTable,
        /// one row per measurement. A record with PMeterSlotType 3 that shares its date and time
        /// with the row before it is folded into that row's S columns. Returns null after a message
        /// box when the meter is empty, reports a negative count, or throws.
        /// </summary>
        public DataTable getLastNRecord(Int16 N, Int16 userNo)
        {
            int imemory_amout, i;
            DateTime dTime;


            bool bIsNormal = true;

            // The progress window is created up front so the catch can close it, but it is shown
            // only after the record count is known.
            DownLoadState form = new DownLoadState();

            bool bEssensorPIO = false;
            try
            {
                // Columns.Add with only a name creates string columns, so every value below is
                // stored as text.
                DataTable dt = new DataTable();
                dt.Columns.Add("UserNo");
                dt.Columns.Add("MDate");
                dt.Columns.Add("MTime");
                dt.Columns.Add("PParasType");
                dt.Columns.Add("PParasSubType");
                dt.Columns.Add("PValue1");
                dt.Columns.Add("PValue2");
                dt.Columns.Add("PValue3");
                dt.Columns.Add("PMeterSlotType");
                dt.Columns.Add("PAPSlot");
                dt.Columns.Add("SMPType");
                dt.Columns.Add("SValue1");
                dt.Columns.Add("Note");
                dt.Columns.Add("MeterNo");
                dt.Columns.Add("SaveDTime");
                dt.Columns.Add("PMeasuredStatus");
                dt.Columns.Add("SMeasuredStatus");

                // Typed as object because cable and BLE modes return different MeterInfo classes;
                // each later use casts it according to bIsCable.
                object meterInfo;
                if (this.bIsCable == Connectby.cable || this.bIsCable == Connectby.V2_3)
                {
                    meterInfo = myMeter.GetMeterInfo();
                }
                else
                {
                    meterInfo = myMeter_BLE.GetMeterInfo();
                }
                //add meter from file on 20170404, avoid set wronge specific range leading incorrect evaluation on different version(system might crash)
                #region
                if (myMeter is GenBgmMeter)
                {
                    // Copies per-model spec limits from the meter table onto the GenBgmMeter
                    // before reading. A row matches when its MeterID with non-digits removed
                    // equals ProjectNo, so "XY-4255" matches "4255". The loop does not stop at a
                    // match, so the last matching row wins.
                    foreach (DataRow dr in PublicFunction.dt_AllMeter.Rows)
                    {
                        string meterAdditionalInformation = string.Empty;
                        if (this.bIsCable == Connectby.cable || this.bIsCable == Connectby.V2_3)
                        {
                            meterAdditionalInformation = ((PcLink.Meter.Record.MeterInfo)meterInfo).ProjectNo;
                        }
                        else
                        {
                            meterAdditionalInformation = ((BLE_PcLink.Meter.Record.MeterInfo)meterInfo).ProjectNo;
                        }
                        if (System.Text.RegularExpressions.Regex.Replace(dr["MeterID"].ToString(), "[^0-9]", "") == meterAdditionalInformation)
                        {
                            // MPShow becomes an 8-digit binary string, reversed so that index 0 is
                            // the lowest bit. Example: MPShow 5 gives "101", padded to "00000101",
                            // reversed to "10100000", so the glucose limits (bit 0) and CHOL
                            // limits (bit 2) are set.
                            string sMPShow = Convert.ToString(Convert.ToInt32(PublicFunction.dt_SoftSetting.Rows[0]["MPShow"].ToString()), 2);
                            sMPShow = sMPShow.PadLeft(8, '0');
                            char[] TemString;
                            TemString = sMPShow.ToCharArray();
                            Array.Reverse(TemString);

                            if (TemString[0] == '1')
                            {
                                // An empty cell leaves the meter's existing limit. A non-empty
                                // cell must parse as an int, or int.Parse throws into the outer
                                // catch.
                                if (dr["SpecGlucoseLow"].ToString() != string.Empty)
                                {
                                    ((GenBgmMeter)myMeter).SpecGlucoseLow = int.Parse(dr["SpecGlucoseLow"].ToString());
                                }
                                if (dr["SpecGlucoseHigh"].ToString() != string.Empty)
                                {
                                    ((GenBgmMeter)myMeter).SpecGlucoseHigh = int.Parse(dr["SpecGlucoseHigh"].ToString());
                                }
                            }
                            if (TemString[1] == '1')
                            {
                                if (dr["SpecKetoneLow"].ToString() != string.Empty)
                                {
                                    ((GenBgmMeter)myMeter).SpecKetoneLow = int.Parse(dr["SpecKetoneLow"].ToString());
                                }
                                if (dr["SpecKetoneHigh"].ToString() != string.Empty)
                                {
                                    ((GenBgmMeter)myMeter).SpecKetoneHigh = int.Parse(dr["SpecKetoneHigh"].ToString());
                                }
                            }
                            if (TemString[2] == '1')
                            {
                                if (dr["SpecCHOLLow"].ToString() != string.Empty)
                                {
                                    ((GenBgmMeter)myMeter).SpecCHOLLow = int.Parse(dr["SpecCHOLLow"].ToString());
                                }
                                if (dr["SpecCHOLHigh"].ToString() != string.Empty)
                                {
                                    ((GenBgmMeter)myMeter).SpecCHOLHigh = int.Parse(dr["SpecCHOLHigh"].ToString());
                                }
                            }
                            if (TemString[3] == '1')
                            {
                                if (dr["SpecUALow"].ToString() != string.Empty)
                                {
                                    ((GenBgmMeter)myMeter).SpecUALow = int.Parse(dr["SpecUALow"].ToString());
                                }
                                if (dr["SpecUAHigh"].ToString() != string.Empty)
                                {
                                    ((GenBgmMeter)myMeter).SpecUAHigh = int.Parse(dr["SpecUAHigh"].ToString());
                                }
                            }
                            if (TemString[4] == '1')
                            {
                                if (dr["SpecLACLow"].ToString() != string.Empty)
                                {
                                    ((GenBgmMeter)myMeter).SpecLACLow = int.Parse(dr["SpecLACLow"].ToString());
                                }
                                if (dr["SpecLACHigh"].ToString() != string.Empty)
                                {
                                    ((GenBgmMeter)myMeter).SpecLACHigh = int.Parse(dr["SpecLACHigh"].ToString());
                                }
                            }
                            if (TemString[5] == '1')
                            {
                                if (dr["SpecHbLow"].ToString() != string.Empty)
                                {
                                    ((GenBgmMeter)myMeter).SpecHbLow = int.Parse(dr["SpecHbLow"].ToString());
                                }
                                if (dr["SpecHbHigh"].ToString() != string.Empty)
                                {
                                    ((GenBgmMeter)myMeter).SpecHbHigh = int.Parse(dr["SpecHbHigh"].ToString());
                                }
                            }
                            // Bits 6 and 7 both select the HCT limits.
                            if (TemString[6] == '1' || TemString[7] == '1')
                            {
                                if (dr["SpecHCTLow"].ToString() != string.Empty)
                                {
                                    ((GenBgmMeter)myMeter).SpecHCTLow = int.Parse(dr["SpecHCTLow"].ToString());
                                }
                                if (dr["SpecHCTHigh"].ToString() != string.Empty)
                                {
                                    ((GenBgmMeter)myMeter).SpecHCTHigh = int.Parse(dr["SpecHCTHigh"].ToString());
                                }
                            }

                        }
                    }
                }
                #endregion
                // Both per-user counters start at 0 and are used only by the two-user path.
                imemory_amout = 0;
                int imemory_1_amount = 0;
                int imemory_2_amount = 0;
                if (this.bIsCable == Connectby.cable || this.bIsCable == Connectby.V2_3)
                {
                    // ProjectNo "3261" with SubModel "E" switches to the two-user download below.
                    if (((PcLink.Meter.Record.MeterInfo)meterInfo).ProjectNo == "3261" && ((PcLink.Meter.Record.MeterInfo)meterInfo).SubModel.ToUpper() == "E")
                    {
                        bEssensorPIO = true;
                    }
                }
                else
                {
                    if (((BLE_PcLink.Meter.Record.MeterInfo)meterInfo).ProjectNo == "3261" && ((BLE_PcLink.Meter.Record.MeterInfo)meterInfo).SubModel.ToUpper() == "E")
                    {
                        bEssensorPIO = true;
                    }
                }

                // Two-user download: reads user 1 and then user 2, each capped at N, without the
                // timestamp merging of the single-user path.
                if (bEssensorPIO)
                {
                    if (this.bIsCable == Connectby.cable || this.bIsCable == Connectby.V2_3)
                    {
                        imemory_1_amount = myMeter.GetRecordAmount(Record.MeterUserNo.UserNo1);
                        imemory_2_amount = myMeter.GetRecordAmount(Record.MeterUserNo.UserNo2);
                    }
                    else
                    {
                        imemory_1_amount = myMeter_BLE.GetRecordAmount(BLE_PcLink.Meter.Record.MeterUserNo.UserNo1);
                        imemory_2_amount = myMeter_BLE.GetRecordAmount(BLE_PcLink.Meter.Record.MeterUserNo.UserNo2);
                    }
                    // The total of both users decides whether the meter counts as empty.
                    imemory_amout = imemory_1_amount + imemory_2_amount;

                    // A total of 0 or 65535 is reported as an empty meter and a negative total as
                    // a library error. Both return before the progress form is shown.
                    if (imemory_amout == 0 || imemory_amout == 65535)
                    {
                        System.Windows.Forms.MessageBox.Show(MainForm.Default.rm.GetString("Msg_NoDataInMeter"), MainForm.APP_Title);
                        return null;
                    }
                    else if (imemory_amout < 0)
                    {
                        System.Windows.Forms.MessageBox.Show(MainForm.Default.rm.GetString("Msg_DllError"), MainForm.APP_Title);
                        return null;
                    }

                    // Example: user 1 holds 30 records, user 2 holds 5, and N = 20. The code reads
                    // 20 from user 1 and 5 from user 2, while the progress maximum stays at the
                    // uncapped 35.
                    imemory_1_amount = Math.Min(imemory_1_amount, N);
                    imemory_2_amount = Math.Min(imemory_2_amount, N);
                    // The owner is whichever form is active. The progress window is shown
                    // non-modally, so this method keeps running while it is visible.
                    form.Owner = System.Windows.Forms.Form.ActiveForm;

                    form.Label1.Text = "abc";
                    form.ProgressBar1.Maximum = imemory_amout;
                    form.Show();

                    int iGetTimes = 0;

                    for (int iPara = 1; iPara <= 2; iPara++)
                    {
                        if (iPara == 2)
                        {
                            // On the second pass the user 1 counter is reused to hold user 2's
                            // capped count.
                            imemory_1_amount = imemory_2_amount;
                        }
                        for (i = 0; i <= imemory_1_amount - 1; i++)//如果同時量測，病患取得的紀錄為20*2時速度過慢
                        {
                            iGetTimes = iGetTimes + 1;

                            // Only the status text is updated; the progress value itself is not
                            // advanced here.
                            form.setContent(MainForm.Default.rm.GetString("Download") + "...");

                            // Defaults for columns the record types do not fill. Status 3 is kept
                            // unless the record supplies its own.
                            DataRow MPdr = dt.NewRow();
                            MPdr["UserNo"] = 0;
                            MPdr["SMPType"] = 0;
                            MPdr["SValue1"] = 0;
                            MPdr["PAPSlot"] = 0;
                            MPdr["Note"] = string.Empty;
                            MPdr["MeterNo"] = 0;
                            MPdr["SaveDTime"] = " ";
                            MPdr["PMeasuredStatus"] = 3;
                            MPdr["SMeasuredStatus"] = 3;

                            object _oRecord = null;
                            if (this.bIsCable == Connectby.cable || this.bIsCable == Connectby.V2_3)
                            {
                                // Record indexes start at 0 for each user, and the pass number 1
                                // or 2 is cast to the user enum.
                                _oRecord = myMeter.GetRecord(i, (Record.MeterUserNo)iPara);
                            }
                            else
                            {
                                _oRecord = myMeter_BLE.GetRecord(i, (BLE_PcLink.Meter.Record.MeterUserNo)iPara);
                            }

                            if (_oRecord != null)
                            {
                                // BloodGlucose2in1 is tested before BloodGlucose because its type
                                // name also contains "BloodGlucose".
                                if (_oRecord.GetType().ToString().Contains("BloodGlucose2in1"))
                                {
                                    Record.BloodGlucose2in1 MyRecord = (Record.BloodGlucose2in1)_oRecord;

                                    dTime = MyRecord.MeasureDateTime;
                                    // The date becomes year/MM/dd and the time HH:mm, with seconds
                                    // dropped. Month 3 and minute 7 become "03" and "07".
                                    MPdr["MDate"] = dTime.Year + "/" + dTime.Month.ToString("00") + "/" + dTime.Day.ToString("00");
                                    MPdr["MTime"] = dTime.Hour.ToString("00") + ":" + dTime.Minute.ToString("00");
                                    // PParasType codes used here: 0 glucose, 1 blood pressure, 2
                                    // temperature, 3 two-in-one glucose.
                                    MPdr["PParasType"] = 3;
                                    MPdr["PParasSubType"] = (int)MyRecord.BloodPara2;
                                    MPdr["PMeasuredStatus"] = (int)MyRecord.MeasuredStatus;
                                    MPdr["PValue1"] = MyRecord.Glucose;
                                    MPdr["PValue2"] = "0";
                                    MPdr["PValue3"] = "0";


                                    //3:OK 4:超過錯誤上限
                                    //5:超過錯誤下限 6:Lo
                                    //7:Hi 8~:錯誤訊息
                                    MPdr["PMeterSlotType"] = (int)MyRecord.BloodPara1;//機台時段
                                }
                                else if (_oRecord.GetType().ToString().Contains("BloodGlucose"))
                                {

                                    Record.BloodGlucose MyRecord = (Record.BloodGlucose)_oRecord;

                                    dTime = MyRecord.MeasureDateTime;
                                    MPdr["MDate"] = dTime.Year + "/" + dTime.Month.ToString("00") + "/" + dTime.Day.ToString("00");
                                    MPdr["MTime"] = dTime.Hour.ToString("00") + ":" + dTime.Minute.ToString("00");
                                    MPdr["PParasType"] = 0;
                                    MPdr["PParasSubType"] = (int)MyRecord.BloodPara2;
                                    MPdr["PMeasuredStatus"] = (int)MyRecord.MeasuredStatus;
                                    MPdr["PValue1"] = MyRecord.Value;
                                    MPdr["PValue2"] = "0";
                                    MPdr["PValue3"] = "0";
                                    MPdr["PMeterSlotType"] = (int)MyRecord.BloodPara1;//機台時段
                                }
                                else if (_oRecord.GetType().ToString().Contains("BloodPressure"))
                                {
                                    Record.BloodPressure MyRecord;

                                    MyRecord = (Record.BloodPressure)_oRecord;

                                    dTime = MyRecord.MeasureDateTime;
                                    MPdr["MDate"] = dTime.Year + "/" + dTime.Month.ToString("00") + "/" + dTime.Day.ToString("00");
                                    MPdr["MTime"] = dTime.Hour.ToString("00") + ":" + dTime.Minute.ToString("00");
                                    MPdr["PParasType"] = 1;
                                    MPdr["PParasSubType"] = "0";
                                    MPdr["PValue1"] = MyRecord.Systolic;
                                    MPdr["PValue2"] = MyRecord.Diastolic;
                                    MPdr["PValue3"] = MyRecord.Pulse;
                                    MPdr["PMeterSlotType"] = "0";//機台時段
                                }
                                else if (_oRecord.GetType().ToString().Contains("Temperature"))
                                {
                                    Record.Temperature MyRecord;

                                    MyRecord = (Record.Temperature)_oRecord;

                                    dTime = MyRecord.MeasureDateTime;
                                    MPdr["MDate"] = dTime.Year + "/" + dTime.Month.ToString("00") + "/" + dTime.Day.ToString("00");
                                    MPdr["MTime"] = dTime.Hour.ToString("00") + ":" + dTime.Minute.ToString("00");
                                    MPdr["PParasType"] = 2;
                                    MPdr["PParasSubType"] = (int)MyRecord.ObjectType;
                                    // Temperatures are stored in tenths: 36.5 becomes 365 through
                                    // Convert.ToInt32.
                                    MPdr["PValue1"] = System.Convert.ToInt32(MyRecord.ObjectTemperature * 10);
                                    MPdr["PValue2"] = System.Convert.ToInt32(MyRecord.AmbientTemperature * 10);
                                    MPdr["PValue3"] = "0";
                                    MPdr["PMeterSlotType"] = "0";//機台時段
                                }
                                else
                                {
                                    // An unrecognised record type is not added; the check below
                                    // shows a message and leaves the loop for the current user.
                                    bIsNormal = false;
                                }

                                if (bIsNormal)
                                {
                                    dt.Rows.Add(MPdr);
                                }
                                else
                                {
                                    System.Windows.Forms.MessageBox.Show(MainForm.Default.rm.GetString("Msg_ReadMeterData"), MainForm.APP_Title);
                                    break;//intermittent error
                                }
                            }
                            else
                            {
                                // A null record counts as a read error and ends the current user's
                                // loop; rows already read are kept.
                                System.Windows.Forms.MessageBox.Show(MainForm.Default.rm.GetString("Msg_ReadMeterData"), MainForm.APP_Title);
                                break;//intermittent error
                            }
                        }
                    }
                }
                else
                {
                    // Single-user download for userNo. The raw count is kept in imemory_max for
                    // the merging logic.
                    if (this.bIsCable == Connectby.cable || this.bIsCable == Connectby.V2_3)
                    {
                        imemory_amout = myMeter.GetRecordAmount((Record.MeterUserNo)userNo);
                    }
                    else
                    {
                        imemory_amout = myMeter_BLE.GetRecordAmount((BLE_PcLink.Meter.Record.MeterUserNo)userNo);
                    }
                    int imemory_max = imemory_amout;
                    if (imemory_amout == 0 || imemory_amout == 65535)
                    {
                        System.Windows.Forms.MessageBox.Show(MainForm.Default.rm.GetString("Msg_NoDataInMeter"), MainForm.APP_Title);
                        return null;
                    }
                    else if (imemory_amout < 0)
                    {
                        System.Windows.Forms.MessageBox.Show(MainForm.Default.rm.GetString("Msg_DllError"), MainForm.APP_Title);
                        return null;
                    }


                    // Example: 50 stored records with N = 10 reads 10 at first; merging below may
                    // raise the count.
                    imemory_amout = Math.Min(imemory_amout, N);

                    form.Owner = System.Windows.Forms.Form.ActiveForm;

                    form.Label1.Text = "abc";

                    //user 1 出現兩個資料相同的時間且 有一個未配對型態的紀錄，如果該時段無PP存在時其實不需要恢復
                    bool bHaveDownload = false;
                    // Set once any pair is merged; it decides whether the extra record read for N
                    // = 1 is removed at the end.
                    bool bGetSMP = false;
                    // When only one of several records is wanted (N = 1), a second record is read
                    // so that a paired slot-type-3 record can be merged into the first. If no
                    // merge happens, the extra row is removed after the loop.
                    if (imemory_max != imemory_amout && imemory_amout == 1)
                    {
                        bHaveDownload = true;
                        imemory_amout = imemory_amout + 1;
                    }

                    form.ProgressBar1.Maximum = imemory_amout;
                    form.Show();

                    for (i = 0; i <= imemory_amout - 1; i++)
                    {
                        // Reset on every pass because merging can raise imemory_amout.
                        form.ProgressBar1.Maximum = imemory_amout;
                        form.setContent(MainForm.Default.rm.GetString("Download") + "...");

                        DataRow MPdr = dt.NewRow();
                        MPdr["UserNo"] = 0;
                        MPdr["SMPType"] = 0;
                        MPdr["SValue1"] = 0;
                        MPdr["PAPSlot"] = 0;
                        MPdr["Note"] = string.Empty;
                        MPdr["MeterNo"] = 0;
                        MPdr["SaveDTime"] = " ";
                        MPdr["PMeasuredStatus"] = 3;
                        MPdr["SMeasuredStatus"] = 3;
                        if (this.bIsCable == Connectby.cable || this.bIsCable == Connectby.V2_3)
                        {
                            #region Cable

                            // Records are fetched by index from 0 upward for the given user.
                            Record.AbstractRecord _oRecord = myMeter.GetRecord(i, (Record.MeterUserNo)userNo);
                            if (_oRecord != null)
                            {
                                if (_oRecord.GetType().ToString().Contains("BloodGlucose2in1"))
                                {

                                    Record.BloodGlucose2in1 MyRecord = (Record.BloodGlucose2in1)_oRecord;

                                    dTime = MyRecord.MeasureDateTime;
                                    MPdr["MDate"] = dTime.Year + "/" + dTime.Month.ToString("00") + "/" + dTime.Day.ToString("00");
                                    MPdr["MTime"] = dTime.Hour.ToString("00") + ":" + dTime.Minute.ToString("00");
                                    MPdr["PParasType"] = 3;
                                    MPdr["PParasSubType"] = (int)MyRecord.BloodPara2;
                                    MPdr["PMeasuredStatus"] = (int)MyRecord.MeasuredStatus;
                                    MPdr["PValue1"] = MyRecord.Glucose;
                                    MPdr["PValue2"] = "0";
                                    MPdr["PValue3"] = "0";

                                    //3:OK 4:超過錯誤上限
                                    //5:超過錯誤下限 6:Lo
                                    //7:Hi 8~:錯誤訊息
                                    MPdr["PMeterSlotType"] = (int)MyRecord.BloodPara1;//機台時段
                                }
                                else if (_oRecord.GetType().ToString().Contains("BloodGlucose"))
                                {

                                    Record.BloodGlucose MyRecord = (Record.BloodGlucose)_oRecord;

                                    dTime = MyRecord.MeasureDateTime;
                                    MPdr["MDate"] = dTime.Year + "/" + dTime.Month.ToString("00") + "/" + dTime.Day.ToString("00");
                                    MPdr["MTime"] = dTime.Hour.ToString("00") + ":" + dTime.Minute.ToString("00");
                                    MPdr["PParasType"] = 0;
                                    MPdr["PParasSubType"] = (int)MyRecord.BloodPara2;
                                    MPdr["PMeasuredStatus"] = (int)MyRecord.MeasuredStatus;
                                    MPdr["PValue1"] = MyRecord.Value;
                                    MPdr["PValue2"] = "0";
                                    MPdr["PValue3"] = "0";
                                    MPdr["PMeterSlotType"] = (int)MyRecord.BloodPara1;//機台時段
                                }
                                else if (_oRecord.GetType().ToString().Contains("BloodPressure"))
                                {
                                    Record.BloodPressure MyRecord;

                                    MyRecord = (Record.BloodPressure)_oRecord;

                                    dTime = MyRecord.MeasureDateTime;
                                    MPdr["MDate"] = dTime.Year + "/" + dTime.Month.ToString("00") + "/" + dTime.Day.ToString("00");
                                    MPdr["MTime"] = dTime.Hour.ToString("00") + ":" + dTime.Minute.ToString("00");
                                    MPdr["PParasType"] = 1;
                                    MPdr["PParasSubType"] = "0";
                                    MPdr["PValue1"] = MyRecord.Systolic;
                                    MPdr["PValue2"] = MyRecord.Diastolic;
                                    MPdr["PValue3"] = MyRecord.Pulse;
                                    MPdr["PMeterSlotType"] = "0";//機台時段
                                }
                                else if (_oRecord.GetType().ToString().Contains("Temperature"))
                                {
                                    Record.Temperature MyRecord;

                                    MyRecord = (Record.Temperature)_oRecord;

                                    dTime = MyRecord.MeasureDateTime;
                                    MPdr["MDate"] = dTime.Year + "/" + dTime.Month.ToString("00") + "/" + dTime.Day.ToString("00");
                                    MPdr["MTime"] = dTime.Hour.ToString("00") + ":" + dTime.Minute.ToString("00");
                                    MPdr["PParasType"] = 2;
                                    MPdr["PParasSubType"] = (int)MyRecord.ObjectType;
                                    // Temperature rows on this path set status 0 instead of the
                                    // default 3.
                                    MPdr["PMeasuredStatus"] = 0;
                                    MPdr["PValue1"] = System.Convert.ToInt32(MyRecord.ObjectTemperature * 10);
                                    MPdr["PValue2"] = System.Convert.ToInt32(MyRecord.AmbientTemperature * 10);
                                    MPdr["PValue3"] = "0";
                                    MPdr["PMeterSlotType"] = "0";//機台時段
                                }
                                else
                                {
                                    bIsNormal = false;
                                }

                                if (bIsNormal)
                                {
                                    dt.Rows.Add(MPdr);
                                }
                                else
                                {
                                    System.Windows.Forms.MessageBox.Show(MainForm.Default.rm.GetString("Msg_ReadMeterData"), MainForm.APP_Title);
                                    break;//intermittent error
                                }
                                // Merging: if the two newest rows share MDate and MTime and the
                                // newest has PMeterSlotType 3, the newest row's subtype, value and
                                // status move into the previous row's SMPType, SValue1 and
                                // SMeasuredStatus. The newest row is then dropped.
                                if (dt.Rows.Count >= 2)
                                {
                                    if (dt.Rows[dt.Rows.Count - 2]["MDate"].ToString() == dt.Rows[dt.Rows.Count - 1]["MDate"].ToString() && dt.Rows[dt.Rows.Count - 2]["MTime"].ToString() == dt.Rows[dt.Rows.Count - 1]["MTime"].ToString())
                                    {
                                        // PMeterSlotType is stored as text, so the integer 3 is
                                        // compared through its string form.
                                        if (dt.Rows[dt.Rows.Count - 1]["PMeterSlotType"].ToString() == 3.ToString())
                                        {
                                            bGetSMP = true;
                                            dt.Rows[dt.Rows.Count - 2]["SMPType"] = dt.Rows[dt.Rows.Count - 1]["PParasSubType"].ToString();
                                            dt.Rows[dt.Rows.Count - 2]["SValue1"] = dt.Rows[dt.Rows.Count - 1]["PValue1"].ToString();
                                            dt.Rows[dt.Rows.Count - 2]["SMeasuredStatus"] = dt.Rows[dt.Rows.Count - 1]["PMeasuredStatus"].ToString();
                                            dt.Rows.RemoveAt(dt.Rows.Count - 1);

                                            // Each merge consumes two records, so the read count
                                            // becomes twice the cap, bounded by the total.
                                            // Example: with 50 stored and N = 10, imemory_amout
                                            // goes from 10 to 20. With 15 stored and N = 10, 20
                                            // exceeds 15, so all 15 are read. When everything is
                                            // already being read, nothing changes.
                                            if (imemory_amout != imemory_max)
                                            {
                                                if (Math.Min(imemory_max, N) * 2 > imemory_max)
                                                {
                                                    imemory_amout = imemory_max;
                                                }
                                                else
                                                {
                                                    imemory_amout = Math.Min(imemory_max, N) * 2;
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                            else
                            {
                                // A null record ends the download early, keeping the rows read so
                                // far.
                                System.Windows.Forms.MessageBox.Show(MainForm.Default.rm.GetString("Msg_ReadMeterData"), MainForm.APP_Title);
                                break;//intermittent error
                            }

                            #endregion
                        }
                        else
                        {
                            #region BLE

                            // BLE branch: the same mapping and merging as the cable branch, using
                            // the BLE library's record types.
                            BLE_PcLink.Meter.Record.AbstractRecord _oRecord = myMeter_BLE.GetRecord(i, (BLE_PcLink.Meter.Record.MeterUserNo)userNo);
                            if (_oRecord != null)
                            {
                                if (_oRecord.GetType().ToString().Contains("BloodGlucose2in1"))
                                {

                                    BLE_PcLink.Meter.Record.BloodGlucose2in1 MyRecord = (BLE_PcLink.Meter.Record.BloodGlucose2in1)_oRecord;

                                    dTime = MyRecord.MeasureDateTime;
                                    MPdr["MDate"] = dTime.Year + "/" + dTime.Month.ToString("00") + "/" + dTime.Day.ToString("00");
                                    MPdr["MTime"] = dTime.Hour.ToString("00") + ":" + dTime.Minute.ToString("00");
                                    MPdr["PParasType"] = 3;
                                    MPdr["PParasSubType"] = (int)MyRecord.BloodPara2;
                                    MPdr["PMeasuredStatus"] = (int)MyRecord.MeasuredStatus;
                                    MPdr["PValue1"] = MyRecord.Glucose;
                                    MPdr["PValue2"] = "0";
                                    MPdr["PValue3"] = "0";

                                    //3:OK 4:超過錯誤上限
                                    //5:超過錯誤下限 6:Lo
                                    //7:Hi 8~:錯誤訊息
                                    MPdr["PMeterSlotType"] = (int)MyRecord.BloodPara1;//機台時段
                                }
                                else if (_oRecord.GetType().ToString().Contains("BloodGlucose"))
                                {

                                    BLE_PcLink.Meter.Record.BloodGlucose MyRecord = (BLE_PcLink.Meter.Record.BloodGlucose)_oRecord;

                                    dTime = MyRecord.MeasureDateTime;
                                    MPdr["MDate"] = dTime.Year + "/" + dTime.Month.ToString("00") + "/" + dTime.Day.ToString("00");
                                    MPdr["MTime"] = dTime.Hour.ToString("00") + ":" + dTime.Minute.ToString("00");
                                    MPdr["PParasType"] = 0;
                                    MPdr["PParasSubType"] = (int)MyRecord.BloodPara2;
                                    MPdr["PMeasuredStatus"] = (int)MyRecord.MeasuredStatus;
                                    MPdr["PValue1"] = MyRecord.Value;
                                    MPdr["PValue2"] = "0";
                                    MPdr["PValue3"] = "0";
                                    MPdr["PMeterSlotType"] = (int)MyRecord.BloodPara1;//機台時段
                                }
                                else if (_oRecord.GetType().ToString().Contains("BloodPressure"))
                                {
                                    BLE_PcLink.Meter.Record.BloodPressure MyRecord;

                                    MyRecord = (BLE_PcLink.Meter.Record.BloodPressure)_oRecord;

                                    dTime = MyRecord.MeasureDateTime;
                                    MPdr["MDate"] = dTime.Year + "/" + dTime.Month.ToString("00") + "/" + dTime.Day.ToString("00");
                                    MPdr["MTime"] = dTime.Hour.ToString("00") + ":" + dTime.Minute.ToString("00");
                                    MPdr["PParasType"] = 1;
                                    MPdr["PParasSubType"] = "0";
                                    MPdr["PValue1"] = MyRecord.Systolic;
                                    MPdr["PValue2"] = MyRecord.Diastolic;
                                    MPdr["PValue3"] = MyRecord.Pulse;
                                    MPdr["PMeterSlotType"] = "0";//機台時段
                                }
                                else if (_oRecord.GetType().ToString().Contains("Temperature"))
                                {
                                    BLE_PcLink.Meter.Record.Temperature MyRecord;

                                    MyRecord = (BLE_PcLink.Meter.Record.Temperature)_oRecord;

                                    dTime = MyRecord.MeasureDateTime;
                                    MPdr["MDate"] = dTime.Year + "/" + dTime.Month.ToString("00") + "/" + dTime.Day.ToString("00");
                                    MPdr["MTime"] = dTime.Hour.ToString("00") + ":" + dTime.Minute.ToString("00");
                                    MPdr["PParasType"] = 2;
                                    MPdr["PParasSubType"] = (int)MyRecord.ObjectType;
                                    MPdr["PMeasuredStatus"] = 0;
                                    MPdr["PValue1"] = System.Convert.ToInt32(MyRecord.ObjectTemperature * 10);
                                    MPdr["PValue2"] = System.Convert.ToInt32(MyRecord.AmbientTemperature * 10);
                                    MPdr["PValue3"] = "0";
                                    MPdr["PMeterSlotType"] = "0";//機台時段
                                }
                                else
                                {
                                    bIsNormal = false;
                                }

                                if (bIsNormal)
                                {
                                    dt.Rows.Add(MPdr);
                                }
                                else
                                {
                                    System.Windows.Forms.MessageBox.Show(MainForm.Default.rm.GetString("Msg_ReadMeterData"), MainForm.APP_Title);
                                    break;//intermittent error
                                }

                                if (dt.Rows.Count >= 2)
                                {
                                    if (dt.Rows[dt.Rows.Count - 2]["MDate"].ToString() == dt.Rows[dt.Rows.Count - 1]["MDate"].ToString() && dt.Rows[dt.Rows.Count - 2]["MTime"].ToString() == dt.Rows[dt.Rows.Count - 1]["MTime"].ToString())
                                    {
                                        if (dt.Rows[dt.Rows.Count - 1]["PMeterSlotType"].ToString() == 3.ToString())
                                        {
                                            bGetSMP = true;
                                            dt.Rows[dt.Rows.Count - 2]["SMPType"] = dt.Rows[dt.Rows.Count - 1]["PParasSubType"].ToString();
                                            dt.Rows[dt.Rows.Count - 2]["SValue1"] = dt.Rows[dt.Rows.Count - 1]["PValue1"].ToString();
                                            dt.Rows[dt.Rows.Count - 2]["SMeasuredStatus"] = dt.Rows[dt.Rows.Count - 1]["PMeasuredStatus"].ToString();
                                            dt.Rows.RemoveAt(dt.Rows.Count - 1);

                                            if (imemory_amout != imemory_max)
                                            {
                                                if (Math.Min(imemory_max, N) * 2 > imemory_max)
                                                {
                                                    imemory_amout = imemory_max;
                                                }
                                                else
                                                {
                                                    imemory_amout = Math.Min(imemory_max, N) * 2;
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                            else
                            {
                                System.Windows.Forms.MessageBox.Show(MainForm.Default.rm.GetString("Msg_ReadMeterData"), MainForm.APP_Title);
                                break;//intermittent error
                            }

                            #endregion

                        }
                    }
                    // Drops the extra record read for N = 1 when it was not merged into the first
                    // row.
                    if (bHaveDownload && !bGetSMP)
                    {
                        dt.Rows.RemoveAt(dt.Rows.Count - 1);
                    }
                }

                // Keeps the progress window up, pumping messages, before closing it and returning
                // the rows.
                wait_UI(500);
                form.Close();
                return dt;
            }
            catch (Exception ex)
            {
                // Any exception shows a read error, closes all links and the progress window, and
                // returns null.
                System.Windows.Forms.MessageBox.Show(MainForm.Default.rm.GetString("Msg_ReadMeterData"), MainForm.APP_Title);
                disConnect();
                form.Close();
                return null;
            }
        }

        /// <summary>
        /// Busy-waits while calling Application.DoEvents so the UI keeps repainting. The loop
        /// compares TimeSpan.Milliseconds, the millisecond component of the elapsed time, with
        /// iWait.
        /// </summary>
        private void wait_UI(int iWait)
        {
            DateTime start = DateTime.Now;
            DateTime now;
            TimeSpan diff;
            do
            {
                System.Windows.Forms.Application.DoEvents();
                now = DateTime.Now;
                diff = now - start;
            } while (diff.Milliseconds <= iWait);

        }

        /// <summary>
        /// Like DownLoad, but first reads the meter's target ranges into the user profile, then
        /// downloads on the same connection. It always disconnects.
        /// </summary>
        internal bool DownLoad_And_ReadTarget(byte UserNo, int DataNum, ref DataTable DT)
        {
            bool bSuccessful = true;

            string sPortName = "";
            bSuccessful = ConnectMeter(sMeterMAC_ComPort, MeterID, ref sPortName);
            if (bSuccessful)
            {
                // Runs before the download so both use the same open connection; its outcome does
                // not affect the return value.
                ReadBGTarget_no_Connect();
                DT = getLastNRecord(Convert.ToInt16(DataNum), UserNo);
                if (DT == null)
                {
                    bSuccessful = false;
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(MainForm.Default.rm.GetString("Msg_ComError"), MainForm.APP_Title);
            }

            disConnect();
            return bSuccessful;
        }

        /// <summary>
        /// For each measurement enabled in MPShow, reads the meter's target ranges for that
        /// measurement and its variants, and saves each successful read to the current user
        /// profile. It needs an open connection and neither connects nor disconnects.
        /// </summary>
        internal void ReadBGTarget_no_Connect()
        {
            int iBit = 0;
            PublicFunction.getSoftwareSetting("MPShow");
            // This uses the same MPShow bit mask as the download. The string is consumed from its
            // last character, and iBit counts the bit position. For example, "110"
            // processes bits 1 and 2.
            string sMPShow = Convert.ToString(Convert.ToInt32(PublicFunction.dt_SoftSetting.Rows[0]["MPShow"].ToString()), 2);
            for (; sMPShow.Length > 0; sMPShow = sMPShow.Substring(0, sMPShow.Length - 1), iBit = iBit + 1)
            {
                string sBit = sMPShow.Substring(sMPShow.Length - 1, 1);
                if (sBit == "1")
                {
                    // Maps the bit position to a measurement; an empty name means the bit has no
                    // measurement and is skipped.
                    GetDBData.Meter_Measure MyResouce = PublicFunction.DB2LocalResource("MPShow", iBit);

                    if (MyResouce.Name != null && MyResouce.Name != String.Empty)
                    {
                        int low, high, Pre_Meal;
                        switch (MyResouce.measureType)
                        {
                            case GetDBData.MeasureType.Glucose:
                            case GetDBData.MeasureType.Ketone:
                            case GetDBData.MeasureType.CHOL:
                            case GetDBData.MeasureType.UA:
                            case GetDBData.MeasureType.Lactate:
                            case GetDBData.MeasureType.Hb:
                            case GetDBData.MeasureType.HCT:
                                // DB2LocalResource_2 is asked for variants 2, 1 and 0 in turn, and
                                // low and high are zeroed before each one.
                                for (Pre_Meal = 2, low = 0, high = 0; Pre_Meal >= 0; Pre_Meal -= 1)
                                {
                                    low = 0;
                                    high = 0;
                                    GetDBData.Meter_Measure Measure = PublicFunction.DB2LocalResource_2(MyResouce.measureType, Pre_Meal, false);
                                    // A variant is read from the meter only when
                                    // DB2LocalResource_2 returns a named measurement, and saved
                                    // only when the read returns pass.
                                    if (Measure.Name != null && Measure.Name != String.Empty)
                                        if (ReadBGTargetRange(Measure.measureType, ref low, ref high) == PublicFunction.ReadWriteTargetRange.pass)
                                            PublicFunction.SaveUserProfile(getUserProfileParameters_TargetRange(Measure.measureType, low, high));
                                }
                                break;
                            default:
                                // Other measurement types move on to the next bit. This continue
                                // applies to the for loop, so its shift and bit counter still run.
                                continue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Standalone version of ReadBGTarget_no_Connect: reconnect, read, and always disconnect.
        /// Returns only whether the connection succeeded.
        /// </summary>
        internal bool ReadBGTarget()
        {
            bool bSuccessful = true;

            string sPortName = "";
            bSuccessful = ConnectMeter(sMeterMAC_ComPort, MeterID, ref sPortName);
            if (bSuccessful)
            {
                ReadBGTarget_no_Connect();

            }
            else
            {
                System.Windows.Forms.MessageBox.Show(MainForm.Default.rm.GetString("Msg_ComError"), MainForm.APP_Title);
            }
            disConnect();
            return bSuccessful;


        }

        /// <summary>
        /// Builds the name/value table SaveUserProfile takes: the current UserNo plus a low key and
        /// a high key for the measurement. Example: Glucose_AC with 70 and 130 gives TargetBG_AC_L
        /// = "70" and TargetBG_AC_U = "130". Types without a key return null.
        /// </summary>
        private DataTable getUserProfileParameters_TargetRange(GetDBData.MeasureType measureType, int lowRang, int highRange)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("Value", typeof(string));

            // UserNo comes from the profile currently selected in PublicFunction, not from the
            // meter.
            dt.Rows.Add("UserNo", PublicFunction.dr_Now_UserProfile["UserNo"].ToString());
            
            switch (measureType)
            {
                case GetDBData.MeasureType.Glucose:
                    dt.Rows.Add("TargetBG_L", lowRang.ToString());
                    dt.Rows.Add("TargetBG_U", highRange.ToString());
                    break;
                case GetDBData.MeasureType.Glucose_AC:
                    dt.Rows.Add("TargetBG_AC_L", lowRang.ToString());
                    dt.Rows.Add("TargetBG_AC_U", highRange.ToString());
                    break;
                case GetDBData.MeasureType.Glucose_PC:
                    dt.Rows.Add("TargetBG_PC_L", lowRang.ToString());
                    dt.Rows.Add("TargetBG_PC_U", highRange.ToString());
                    break;

                case GetDBData.MeasureType.Ketone:
                    dt.Rows.Add("TargetKetone_L", lowRang.ToString());
                    dt.Rows.Add("TargetKetone_U", highRange.ToString());
                    break;
                case GetDBData.MeasureType.Ketone_AC:
                    dt.Rows.Add("TargetKetone_AC_L", lowRang.ToString());
                    dt.Rows.Add("TargetKetone_AC_U", highRange.ToString());
                    break;
                case GetDBData.MeasureType.Ketone_PC:
                    dt.Rows.Add("TargetKetone_PC_L", lowRang.ToString());
                    dt.Rows.Add("TargetKetone_PC_U", highRange.ToString());
                    break;

                case GetDBData.MeasureType.CHOL:
                    dt.Rows.Add("TargetCHOL_L", lowRang.ToString());
                    dt.Rows.Add("TargetCHOL_U", highRange.ToString());
                    break;
                case GetDBData.MeasureType.CHOL_AC:
                    dt.Rows.Add("TargetCHOL_AC_L", lowRang.ToString());
                    dt.Rows.Add("TargetCHOL_AC_U", highRange.ToString());
                    break;
                case GetDBData.MeasureType.CHOL_PC:
                    dt.Rows.Add("TargetCHOL_PC_L", lowRang.ToString());
                    dt.Rows.Add("TargetCHOL_PC_U", highRange.ToString());
                    break;

                case GetDBData.MeasureType.UA:
                    dt.Rows.Add("TargetUA_L", lowRang.ToString());
                    dt.Rows.Add("TargetUA_U", highRange.ToString());
                    break;
                case GetDBData.MeasureType.UA_AC:
                    dt.Rows.Add("TargetUA_AC_L", lowRang.ToString());
                    dt.Rows.Add("TargetUA_AC_U", highRange.ToString());
                    break;
                case GetDBData.MeasureType.UA_PC:
                    dt.Rows.Add("TargetUA_PC_L", lowRang.ToString());
                    dt.Rows.Add("TargetUA_PC_U", highRange.ToString());
                    break;

                case GetDBData.MeasureType.Lactate:
                    dt.Rows.Add("TargetLAC_L", lowRang.ToString());
                    dt.Rows.Add("TargetLAC_U", highRange.ToString());
                    break;
                case GetDBData.MeasureType.Lactate_AC:
                    dt.Rows.Add("TargetLAC_AC_L", lowRang.ToString());
                    dt.Rows.Add("TargetLAC_AC_U", highRange.ToString());
                    break;
                case GetDBData.MeasureType.Lactate_PC:
                    dt.Rows.Add("TargetLAC_PC_L", lowRang.ToString());
                    dt.Rows.Add("TargetLAC_PC_U", highRange.ToString());
                    break;

                case GetDBData.MeasureType.Hb:
                    dt.Rows.Add("TargetHb_L", lowRang.ToString());
                    dt.Rows.Add("TargetHb_U", highRange.ToString());
                    break;
                case GetDBData.MeasureType.Hb_AC:
                    dt.Rows.Add("TargetHb_AC_L", lowRang.ToString());
                    dt.Rows.Add("TargetHb_AC_U", highRange.ToString());
                    break;
                case GetDBData.MeasureType.Hb_PC:
                    dt.Rows.Add("TargetHb_PC_L", lowRang.ToString());
                    dt.Rows.Add("TargetHb_PC_U", highRange.ToString());
                    break;

                case GetDBData.MeasureType.HCT:
                    dt.Rows.Add("TargetHCT_L", lowRang.ToString());
                    dt.Rows.Add("TargetHCT_U", highRange.ToString());
                    break;
                case GetDBData.MeasureType.HCT_AC:
                    dt.Rows.Add("TargetHCT_AC_L", lowRang.ToString());
                    dt.Rows.Add("TargetHCT_AC_U", highRange.ToString());
                    break;
                case GetDBData.MeasureType.HCT_PC:
                    dt.Rows.Add("TargetHCT_PC_L", lowRang.ToString());
                    dt.Rows.Add("TargetHCT_PC_U", highRange.ToString());
                    break;
                default:
                    return null;
            }

            return dt;
        }

        /// <summary>
        /// Reads one target range from the meter. Only meters whose ProjectNo starts with "4" are
        /// asked; other meters and unmapped types give NoSupport. The measurement type is reduced
        /// to a meal flag (NON, Pre_Meal or Post_Meal) before the call. On pass, lowValue and
        /// HighValue receive the range; otherwise they keep their values.
        /// </summary>
        private PublicFunction.ReadWriteTargetRange ReadBGTargetRange(GetDBData.MeasureType measureType, ref int lowValue, ref int HighValue)
        {
            bool isSuccess = true;
            if (this.bIsCable == Connectby.cable || this.bIsCable == Connectby.V2_3)
            {
                PcLink.Meter.Record.MeterInfo myMeterInfo = myMeter.GetMeterInfo();
                if (!myMeterInfo.ProjectNo.StartsWith("4"))
                    isSuccess = false;
            }
            else
            {
                BLE_PcLink.Meter.Record.MeterInfo myMeterInfo = myMeter_BLE.GetMeterInfo();
                if (!myMeterInfo.ProjectNo.StartsWith("4"))
                    isSuccess = false;
            }
            if (!isSuccess)
            {
                return PublicFunction.ReadWriteTargetRange.NoSupport;
            }
            {
                PcLink.Meter.Record.BloodParameter1 Meal;
                BLE_PcLink.Meter.Record.BloodParameter1 Meal_BLE;
                // All seven measurement families share the same three meal flags, so the meter
                // call receives only the flag.
                switch (measureType)
                {
                    case GetDBData.MeasureType.Glucose:
                    case GetDBData.MeasureType.Ketone:
                    case GetDBData.MeasureType.CHOL:
                    case GetDBData.MeasureType.UA:
                    case GetDBData.MeasureType.Lactate:
                    case GetDBData.MeasureType.Hb:
                    case GetDBData.MeasureType.HCT:
                        Meal = PcLink.Meter.Record.BloodParameter1.NON;
                        Meal_BLE = BLE_PcLink.Meter.Record.BloodParameter1.NON;
                        break;
                    case GetDBData.MeasureType.Glucose_AC:
                    case GetDBData.MeasureType.Ketone_AC:
                    case GetDBData.MeasureType.CHOL_AC:
                    case GetDBData.MeasureType.UA_AC:
                    case GetDBData.MeasureType.Lactate_AC:
                    case GetDBData.MeasureType.Hb_AC:
                    case GetDBData.MeasureType.HCT_AC:
                        Meal = PcLink.Meter.Record.BloodParameter1.Pre_Meal;
                        Meal_BLE = BLE_PcLink.Meter.Record.BloodParameter1.Pre_Meal;
                        break;
                    case GetDBData.MeasureType.Glucose_PC:
                    case GetDBData.MeasureType.Ketone_PC:
                    case GetDBData.MeasureType.CHOL_PC:
                    case GetDBData.MeasureType.UA_PC:
                    case GetDBData.MeasureType.Lactate_PC:
                    case GetDBData.MeasureType.Hb_PC:
                    case GetDBData.MeasureType.HCT_PC:
                        Meal = PcLink.Meter.Record.BloodParameter1.Post_Meal;
                        Meal_BLE = BLE_PcLink.Meter.Record.BloodParameter1.Post_Meal;
                        break;
                    default:
                        return PublicFunction.ReadWriteTargetRange.NoSupport;
                }
                int iLowValue = 0;
                int iHighValue = 0;
                bool retValue = false;
                try
                {
                    // Casts to the GenBgmMeter class of the current mode. If the meter is another
                    // class, the cast throws and ends as fail below.
                    if (this.bIsCable == Connectby.cable || this.bIsCable == Connectby.V2_3)
                    {
                        retValue = ((GenBgmMeter)myMeter).ReadBGTargetRange(Meal, ref iLowValue, ref iHighValue);
                    }
                    else
                    {
                        retValue = ((BLE_PcLink.Meter.GenBgmMeter)myMeter_BLE).ReadBGTargetRange(Meal_BLE, ref iLowValue, ref iHighValue);
                    }
                }
                catch (Exception ex)
                {
                    // Only the library's NotSupportCommand exception maps to NoSupport, matched by
                    // full type name. Any other exception leaves retValue false and yields fail.
                    if (ex.GetType().ToString() == "TeldaLor.PcLink.Exceptions.NotSupportCommand")
                        return PublicFunction.ReadWriteTargetRange.NoSupport;
                }
                if (retValue)
                {
                    lowValue = iLowValue;
                    HighValue = iHighValue;
                }

                return retValue ? PublicFunction.ReadWriteTargetRange.pass : PublicFunction.ReadWriteTargetRange.fail;
            }

        }

        /// <summary>
        /// Returns 1 when every write succeeded, 0 when the meter cannot be reached, any write
        /// failed or nothing was written, and 2 when the meter does not support target ranges.
        /// </summary>
        internal int setTaregt(DataTable DT)
        {
            try
            {
                bool bSuccessful = true;

                string sPortName = "";
                // Reconnects with the stored port or MAC; a failure shows a message and returns 0.
                bSuccessful = ConnectMeter(sMeterMAC_ComPort, MeterID, ref sPortName);
                if (!bSuccessful)
                {
                    System.Windows.Forms.MessageBox.Show(MainForm.Default.rm.GetString("Msg_ComError"), MainForm.APP_Title);
                    disConnect();
                    return 0;
                }
                else if (this.bIsCable == Connectby.cable || this.bIsCable == Connectby.V2_3)
                {
                    PcLink.Meter.Record.MeterInfo myMeterInfo = myMeter.GetMeterInfo();
                    // Only meters whose ProjectNo starts with "4" accept target writes; other
                    // meters return 2.
                    if (!myMeterInfo.ProjectNo.StartsWith("4"))
                        bSuccessful = false;
                }
                else
                {
                    BLE_PcLink.Meter.Record.MeterInfo myMeterInfo = myMeter_BLE.GetMeterInfo();
                    if (!myMeterInfo.ProjectNo.StartsWith("4"))
                        bSuccessful = false;
                }

                // A non-"4" meter is disconnected before 2 is returned.
                if (!bSuccessful)
                {
                    disConnect();
                    return 2;
                }

                if (bSuccessful)
                {
                    List<bool> setSuccess = new List<bool>();

                    for (int i = 0; i < DT.Rows.Count; i++)
                    {
                        DataRow dr = DT.Rows[i];

                        // BG_Type holds the numeric value of GetDBData.MeasureType. A non-numeric
                        // cell throws and ends as 0 through the catch.
                        int iMEaType = Convert.ToInt32(dr["BG_Type"].ToString());

                        // Bounds are floored before conversion: "7.9" becomes 7 and "-0.5" becomes
                        // -1.
                        int iLowValue = Convert.ToInt32(Math.Floor(Convert.ToDouble(dr["Lower_Value"].ToString())));
                        int iHighVule = Convert.ToInt32(Math.Floor(Convert.ToDouble(dr["Upper_Value"].ToString())));

                        PcLink.Meter.Record.BloodParameter1 MealType_Cable;
                        BLE_PcLink.Meter.Record.BloodParameter1 MealType_BLE;
                        switch ((GetDBData.MeasureType)iMEaType)
                        {
                            case GetDBData.MeasureType.Glucose:
                            case GetDBData.MeasureType.Ketone:
                            case GetDBData.MeasureType.CHOL:
                            case GetDBData.MeasureType.UA:
                            case GetDBData.MeasureType.Lactate:
                            case GetDBData.MeasureType.Hb:
                            case GetDBData.MeasureType.HCT:
                                MealType_Cable = PcLink.Meter.Record.BloodParameter1.NON;
                                MealType_BLE = BLE_PcLink.Meter.Record.BloodParameter1.NON;
                                break;
                            case GetDBData.MeasureType.Glucose_AC:
                            case GetDBData.MeasureType.Ketone_AC:
                            case GetDBData.MeasureType.CHOL_AC:
                            case GetDBData.MeasureType.UA_AC:
                            case GetDBData.MeasureType.Lactate_AC:
                            case GetDBData.MeasureType.Hb_AC:
                            case GetDBData.MeasureType.HCT_AC:
                                MealType_Cable = PcLink.Meter.Record.BloodParameter1.Pre_Meal;
                                MealType_BLE = BLE_PcLink.Meter.Record.BloodParameter1.Pre_Meal;
                                break;
                            case GetDBData.MeasureType.Glucose_PC:
                            case GetDBData.MeasureType.Ketone_PC:
                            case GetDBData.MeasureType.CHOL_PC:
                            case GetDBData.MeasureType.UA_PC:
                            case GetDBData.MeasureType.Lactate_PC:
                            case GetDBData.MeasureType.Hb_PC:
                            case GetDBData.MeasureType.HCT_PC:
                                MealType_Cable = PcLink.Meter.Record.BloodParameter1.Post_Meal;
                                MealType_BLE = BLE_PcLink.Meter.Record.BloodParameter1.Post_Meal;
                                break;
                            default:
                                // Rows whose BG_Type is none of the 21 mapped types are skipped
                                // without adding a result.
                                continue;
                        }

                        if (this.bIsCable == Connectby.cable || this.bIsCable == Connectby.V2_3)
                        {
                            // Each write's result is collected. A write that throws abandons the
                            // remaining rows and goes to the catch.
                            setSuccess.Add(((GenBgmMeter)myMeter).WriteBGTargetRange(MealType_Cable, iLowValue, iHighVule));
                        }
                        else
                        {
                            setSuccess.Add(((BLE_PcLink.Meter.GenBgmMeter)myMeter_BLE).WriteBGTargetRange(MealType_BLE, iLowValue, iHighVule));
                        }

                    }
                    // Folds all results into one value: a single false makes the whole call fail.
                    for (int i = 0; i < setSuccess.Count; i++)
                    {
                        bSuccessful = bSuccessful ? setSuccess[i] : false;//全过等于1~有一次失败等于0
                    }
                    // An empty table, or one with no mapped rows, writes nothing.
                    if (setSuccess.Count == 0)
                    {
                        bSuccessful = false;
                    }
                }
                // Closes the link after all writes, whatever the outcome.
                disConnect();
                if (bSuccessful)
                    return 1;
                else
                    return 0;
            }
            catch (Exception ex)
            {
                // The link is closed before the exception is classified.
                disConnect();
                // NotSupportCommand is matched by a substring of the exception type name and maps
                // to 2; every other exception maps to 0.
                if (ex.GetType().ToString().Contains("NotSupportCommand"))
                {
                    return 2;
                }
                else
                {
                    return 0;
                }
            }
        }
    }

}
