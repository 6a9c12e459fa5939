/*
 * A Windows Forms user control that lets the user pick a meter, an optional user number and a
 * connection type, and then a COM port or Bluetooth device for that type. On load it fills the
 * meter list from the meter table and the connection types from three fixed rows, and it
 * preselects both from the current user profile. Choosing a meter lays out the user-number row,
 * loads the meter picture and raises rtEvent_MeterID. Choosing a connection type rebuilds the port
 * list and, once a port is settled, raises rtEvent_CONNECT or rtEvent_CONNECT_BLE. The host calls
 * checkUIbySave, then getParameter, to read the choices back as name/value rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Teldalor;
using System.Text.RegularExpressions;

namespace Teldalor
{
    public class UC_Meter : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Raised from CB_Meter_SelectedIndexChanged with the meter's MeterID, whether it has more
        /// than one user, and its AutoNo.
        /// </summary>
        internal delegate void returnEvent(string tmp, bool bMultiUser, string Meter_AutoNo);
        internal event returnEvent rtEvent_MeterID;
        /// <summary>
        /// Raised only for the Cable connection type, always with 0 as the port.
        /// </summary>
        internal delegate void returnEvent2(PublicFunction.DB_ConWayShow _ConWay, int iCOM);
        internal event returnEvent2 rtEvent_CONNECT;
        /// <summary>
        /// Raised for the V3 and BLE types with the selected cb_comport value as a string: a COM
        /// number, or "0" for auto link, under V3, and an upper-case MAC under BLE.
        /// </summary>
        internal delegate void returnEvent_BLE(PublicFunction.DB_ConWayShow _ConWay,string MAC);
        internal event returnEvent_BLE rtEvent_CONNECT_BLE;

        /// <summary>
        /// True while LoadMeterChoices binds cb_Conway, so the selection the binding makes does not
        /// start a port rebuild.
        /// </summary>
        bool bIsSetDataSource_Conway = false;
        /// <summary>
        /// Counts the starts of cb_Conway_select_Event. A run that resumes after the BLE scan and
        /// finds a higher count stops, which leaves the list to the newer run.
        /// </summary>
        int iConwayRun = 0;
        /// <summary>
        /// Set when the selected meter has more than one user; getParameter then adds a MeterUserNo
        /// row.
        /// </summary>
        private bool bMultiUser;
        private bool ShowPicture, ShowUserNo;
        /// <summary>
        /// Meter table loaded by LoadMeterChoices; CB_Meter_SelectedIndexChanged looks up the
        /// selected meter in it by name.
        /// </summary>
        DataTable DT_MeterInfo;

        private System.ComponentModel.IContainer components = null;
        internal System.Windows.Forms.GroupBox GroupBox1;
        internal System.Windows.Forms.ComboBox cb_comport;
        internal System.Windows.Forms.Label lb_comport;
        internal System.Windows.Forms.ComboBox cb_Conway;
        internal System.Windows.Forms.Label lbConway;
        internal System.Windows.Forms.ComboBox cb_UserNo;
        internal System.Windows.Forms.Label l_UserNo;
        internal System.Windows.Forms.PictureBox PB_MeterPicture;
        internal System.Windows.Forms.ComboBox CB_Meter;
        internal System.Windows.Forms.Label Label3;
        internal System.Windows.Forms.Label lb_BLE_MAC;
        internal System.Windows.Forms.Label lb_NoComMsg;

        public UC_Meter(bool bShowPicture, Color textColor, UC_Step12.setMode MODE)
        {
            InitializeComponent();

            ShowPicture = bShowPicture;
            // The user-number row is offered only in these two modes; in any other mode it stays
            // hidden, even for multi-user meters.
            if (MODE == UC_Step12.setMode.download || MODE == UC_Step12.setMode.softsetting) ShowUserNo = true;
            else ShowUserNo = false;

            this.Label3.ForeColor = textColor;
            this.l_UserNo.ForeColor = textColor;
            this.lbConway.ForeColor = textColor;
            this.lb_comport.ForeColor = textColor;
            this.lb_NoComMsg.ForeColor = textColor;
            this.lb_BLE_MAC.ForeColor = textColor;

            // Cleared so the designer placeholder text is not shown before a BLE device is chosen.
            this.lb_BLE_MAC.Text = "";

        }

        private void UI_setup(bool ShowPicture)
        {
            this.GroupBox1.Location = new Point(2, 2);
            // Inset by 2 pixels on every side, e.g. a 394×566 control gives a 390×562 group box.
            this.GroupBox1.Size = new System.Drawing.Size(this.Size.Width - 4, this.Size.Height - 4);

            PB_MeterPicture.Location = new System.Drawing.Point(5, 12);
            // Square, with both sides taken from the group box width: a 390-wide box gives a
            // 380×380 picture.
            PB_MeterPicture.Size = new System.Drawing.Size( GroupBox1.Size.Width - 10, GroupBox1.Size.Width - 10);
            PB_MeterPicture.Visible = ShowPicture;
            // Label3 anchors the rest of the layout: without the picture it sits near the
            // picture's top, otherwise 10 pixels below the picture.
            if (!ShowPicture)
            {
                this.Label3.Location = new Point(PB_MeterPicture.Location.X, PB_MeterPicture.Location.Y + 10);
            }
            else
            {
                this.Label3.Location = new System.Drawing.Point(PB_MeterPicture.Location.X - 2, PB_MeterPicture.Location.Y + PB_MeterPicture.Size.Height + 10);
            }
        }

        /// <summary>
        /// Stacks the rows below Label3 at 33-pixel steps, each combo box 155 pixels right of and 4
        /// pixels above its label; when p is false the connection row moves up into the user-number
        /// slot. Tracing Label3 at (5, 22) with p false gives CB_Meter (160, 18), lbConway (5, 55),
        /// cb_Conway (160, 51), lb_comport (5, 88), cb_comport (160, 84) and lb_BLE_MAC (160, 117).
        /// </summary>
        private void showUserNo(bool p)
        {
            l_UserNo.Visible = p;
            cb_UserNo.Visible = p;

            this.cb_UserNo.Enabled = p;

            CB_Meter.Location = new System.Drawing.Point(Label3.Location.X + 155, Label3.Location.Y - 4);
            l_UserNo.Location = new System.Drawing.Point(Label3.Location.X, Label3.Location.Y + 33);
            cb_UserNo.Location = new System.Drawing.Point(l_UserNo.Location.X + 155, l_UserNo.Location.Y - 4);
            var b = Label3.Location.X;
            var d = Label3.Location.Y;
            if (p)
            {
                b = l_UserNo.Location.X;
                d = l_UserNo.Location.Y;
            }
            lbConway.Location = new System.Drawing.Point(b, d + 33);
            lb_comport.Location = new System.Drawing.Point(lbConway.Location.X, lbConway.Location.Y + 33);
           
            cb_Conway.Location =new Point( lbConway.Location.X + 155, lbConway.Location.Y - 4);
            cb_comport.Location = new Point( lb_comport.Location.X + 155, lb_comport.Location.Y - 4);
            lb_BLE_MAC.Location = new Point(cb_comport.Location.X, cb_comport.Location.Y + 33);
             
            // Height follows the port label's bottom plus 32 pixels, so the box grows or shrinks
            // with the user-number row while its width is kept.
            GroupBox1.Size = new System.Drawing.Size(GroupBox1.Size.Width, lb_comport.Location.Y + lb_comport.Size.Height+ 32);

            // The no-port message is placed exactly on the port label's spot.
            this.lb_NoComMsg.Location = this.lb_comport.Location;
        }

        /// <summary>
        /// UI_setup must run before LoadMeterChoices, because selecting a meter there calls
        /// showUserNo, which places every row relative to the Label3 position that UI_setup sets.
        /// </summary>
        private void UC_Meter_Load(object sender, EventArgs e)
        {
            UI_setup(ShowPicture);
            this.LoadMeterChoices();
        }

        /// <summary>
        /// Sets the label texts from MainForm's resource strings. It then fills CB_Meter from
        /// getMeterInfo_ALL and cb_Conway from three fixed rows, selects each from
        /// dr_Now_UserProfile, and ends by building the port list for the chosen connection type.
        /// </summary>
        internal void LoadMeterChoices()
        {
            this.CB_Meter.Items.Clear();
            this.Label3.Text = MainForm.Default.rm.GetString("DownLoad_Step2_Meter");
            this.l_UserNo.Text = MainForm.Default.rm.GetString("UserNo");

            DT_MeterInfo = PublicFunction.getMeterInfo_ALL();

            int i = 0, j = 0;

            // Parallel to CB_Meter's items: entry j holds the AutoNo of item j, and getParameter
            // reads it back by SelectedIndex.
            string[] meterAutoNoList = new string[DT_MeterInfo.Rows.Count];

            // 增加選單
            // 需考量先前沒有選過監測裝置的情況
            foreach (DataRow item in DT_MeterInfo.Rows)
            {
                meterAutoNoList[j] = item["AutoNo"].ToString();
                CB_Meter.Items.Add(item["MeterName"].ToString());
                // If no row matches the profile's MeterNo, i stays 0 and the first meter is
                // selected.
                if (item["AutoNo"].ToString().Equals(PublicFunction.dr_Now_UserProfile["MeterNo"].ToString()))
                {
                    i = j;
                }
                j++;
            }

            CB_Meter.Tag = meterAutoNoList;

            // Setting the index raises CB_Meter_SelectedIndexChanged, which reports the meter and
            // lays out the user-number row.
            CB_Meter.SelectedIndex = i;

            // The values 1, 2 and 3 are the connection types that the rest of the control switches
            // on.
            DataTable dt = new DataTable();
            dt.Columns.Add("Display", typeof(string));
            dt.Columns.Add("Value", typeof(int));

            // 先清掉原本的選項
            cb_Conway.DataSource = null;
            cb_Conway.Items.Clear();

            this.lb_NoComMsg.Visible = false;
            this.lb_NoComMsg.Text = MainForm.Default.rm.GetString("ComPort_Non");
            this.lb_comport.Text = MainForm.Default.rm.GetString("DownLoad_Step2_Comport");

            lbConway.Text = MainForm.Default.rm.GetString("Conway");
            DataRow r = dt.NewRow();
            r["Display"] = MainForm.Default.rm.GetString("Conway_Wired");
            r["Value"] = 1;
            dt.Rows.Add(r);
            DataRow r2 = dt.NewRow();
            r2["Display"] = MainForm.Default.rm.GetString("Conway_Wireless_v3");
            r2["Value"] = 2;
            dt.Rows.Add(r2);
            DataRow r3 = dt.NewRow();
            r3["Display"] = MainForm.Default.rm.GetString("Conway_Wireless");
            r3["Value"] = 3;
            dt.Rows.Add(r3);

            // Binding the data source selects the first row and fires SelectedIndexChanged; this
            // flag makes that call return early.
            bIsSetDataSource_Conway = true;

            this.cb_Conway.DisplayMember = "Display";
            this.cb_Conway.ValueMember = "Value";
            this.cb_Conway.DataSource = dt;

            // 調整cb寬度
            Graphics g = this.CreateGraphics();
            cb_Conway.DropDownWidth = PublicFunction.getComboboxDropDownWidth(dt, cb_Conway, g);
            CB_Meter.DropDownWidth = PublicFunction.getComboboxDropDownWidth(this.CB_Meter, g);
            g.Dispose();
            
            PB_MeterPicture.BackgroundImageLayout = ImageLayout.Stretch;

            bIsSetDataSource_Conway = false;
            cb_Conway.SelectedValue = Convert.ToInt32(PublicFunction.dr_Now_UserProfile["ConWay"].ToString());
            // Called directly because assigning the profile value raises no event when it equals
            // the row the binding already selected. When it does differ, the event and this call
            // each start a run, and iConwayRun lets only the newer BLE run finish.
            cb_Conway_SelectedIndexChanged(null, null);
        }

        private void cb_Conway_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bIsSetDataSource_Conway) return;
            cb_Conway_select_Event();
        }

        /// <summary>
        /// async void: the BLE branch awaits the device scan, so the rest of this method runs
        /// later. A second conway change during the scan starts another run; only the newest run
        /// rebuilds cb_comport.
        /// </summary>
        async private void cb_Conway_select_Event()
        {
            if (this.cb_Conway.SelectedValue == null) return;
            int iRun = ++iConwayRun;
            
            lb_NoComMsg.Visible = false;

            // 增加COM Port
            string calibratePort = "";
            // Detached while the list is rebuilt so that clearing and binding cb_comport raise no
            // connect events; it is reattached after binding.
            this.cb_comport.SelectedValueChanged -= new System.EventHandler(this.cb_comport_SelectedIndexChanged);
            this.cb_comport.DataSource = null;
            this.cb_comport.Items.Clear();
            DataTable dt2 = new DataTable();
            dt2.Columns.Add("Display", typeof(string));
            dt2.Columns.Add("Value", typeof(string));
            List<TeldaLor.BLE_PcLink.Connection.BLEDeviceWatcher.TeldalorDevice> List_BP = new List<TeldaLor.BLE_PcLink.Connection.BLEDeviceWatcher.TeldalorDevice>();
            List<string> List_COM = new List<string>();
            bool b_ShowComGroup = false;
            // ConWay values 1, 2 and 3 match the rows built in LoadMeterChoices: wired, Wireless_v3
            // and Wireless. They are cast to DB_ConWayShow as Cable, V3 and BLE.
            switch ((PublicFunction.DB_ConWayShow)Convert.ToInt32(this.cb_Conway.SelectedValue.ToString()))
            {
                case PublicFunction.DB_ConWayShow.Cable:
                    showComPort(false);
                    b_ShowComGroup = true;
                    break;
                case PublicFunction.DB_ConWayShow.V3:
                    showComPort(true);
                    List_COM = PublicFunction.getBluetooth_COM_Port_List();
                    // With no Bluetooth COM ports, b_ShowComGroup stays false and the no-port
                    // message is shown below.
                    if (List_COM.Count <= 0) break;
                    b_ShowComGroup = true;
                    DataRow r0 = dt2.NewRow();
                    r0["Display"] = MainForm.Default.rm.GetString("DownLoad_Step2_AutoLink");
                    // "0" is the auto-link choice and the default selection unless the profile
                    // names a listed port.
                    r0["Value"] = "0";
                    dt2.Rows.Add(r0);
                    calibratePort = "0";
                    foreach (string item in List_COM)
                    {
                        // Keeps only the digits of the port name, e.g. "COM7" gives "7", which is
                        // stored back as Value 7 in the string column.
                        string number = Regex.Replace(item, "[^0-9]", "");

                        DataRow r = dt2.NewRow();
                        r["Display"] = "COM" + number;
                        r["Value"] = int.Parse(number);
                        dt2.Rows.Add(r);
                    }
                    break;
                case PublicFunction.DB_ConWayShow.BLE:
                    showComPort(true);

                    List_BP = await MainForm.getBLE_Device();
                    if (iRun != iConwayRun) return;

                    for (int i = 0; i < List_BP.Count; i++)
                    {
                        b_ShowComGroup = true;

                        TeldaLor.BLE_PcLink.Connection.BLEDeviceWatcher.TeldalorDevice TD = List_BP[i];

                        DataRow r = dt2.NewRow();
                        r["Display"] = TD.Devicename;
                        r["Value"] = TD.MAC.ToUpper();
                        dt2.Rows.Add(r);
                        // Unless the profile matches one of them, the last device found becomes
                        // the default selection.
                        calibratePort = TD.MAC.ToUpper();
                    }
                    break;
            }

            for(int i = 0;i< dt2.Rows.Count; i++)
            {
                // The profile's MeterBLEMAC field serves both wireless types, since getParameter
                // saves the selected port value there: a COM number under V3 and a MAC under BLE,
                // compared upper-case.
                if (dt2.Rows[i]["Value"].ToString() == PublicFunction.dr_Now_UserProfile["MeterBLEMAC"].ToString().ToUpper())
                {
                    calibratePort = dt2.Rows[i]["Value"].ToString().ToUpper();
                    break;
                }

            }

            // Bound before the handler is reattached, so the first row that binding selects raises
            // nothing.
            this.cb_comport.DataSource = dt2;
            this.cb_comport.DisplayMember = "Display";
            this.cb_comport.ValueMember = "Value";
            this.cb_comport.SelectedValueChanged += new System.EventHandler(this.cb_comport_SelectedIndexChanged);
            Graphics g = this.CreateGraphics();
            this.cb_comport.DropDownWidth = PublicFunction.getComboboxDropDownWidth(dt2, this.cb_comport, g);
            g.Dispose();

            // For Cable, dt2 is empty but the group flag is set, so neither branch runs and the
            // wired connect event is raised below.
            if (!b_ShowComGroup)
            {
                this.lb_NoComMsg.Visible = true;
                this.cb_comport.Visible = false;
            }else if (calibratePort != "") 
            {
                this.lb_NoComMsg.Visible = false;
                this.cb_comport.Visible = true;
                object shown = this.cb_comport.SelectedValue;
                this.cb_comport.SelectedValue = calibratePort;
                // A new selection has already raised the connect event through
                // cb_comport_SelectedIndexChanged.
                if (!Equals(shown, this.cb_comport.SelectedValue)) return;
            }

            // Reached when no port list was shown, for Cable, or when the chosen port was already
            // selected. With an empty list SelectedValue is null, so no wireless event is raised.
            PublicFunction.DB_ConWayShow DCWS = (PublicFunction.DB_ConWayShow)Convert.ToInt32(this.cb_Conway.SelectedValue.ToString());

            switch (DCWS)
            {
                case PublicFunction.DB_ConWayShow.Cable:
                    if (this.rtEvent_CONNECT != null) this.rtEvent_CONNECT(PublicFunction.DB_ConWayShow.Cable,0);
                    else { };
                    break;
                case PublicFunction.DB_ConWayShow.V3:
                    if (this.rtEvent_CONNECT_BLE != null && this.cb_comport.SelectedValue!=null) this.rtEvent_CONNECT_BLE(PublicFunction.DB_ConWayShow.V3, this.cb_comport.SelectedValue.ToString());
                    else { };
                    break;
                case PublicFunction.DB_ConWayShow.BLE:
                    if (this.rtEvent_CONNECT_BLE != null && this.cb_comport.SelectedValue != null) this.rtEvent_CONNECT_BLE(PublicFunction.DB_ConWayShow.BLE, this.cb_comport.SelectedValue.ToString());
                    break;
            }
        }

        /// <summary>
        /// Handles cb_comport's SelectedValueChanged, which is hooked in InitializeComponent and
        /// reattached by cb_Conway_select_Event after each rebuild.
        /// </summary>
        private void cb_comport_SelectedIndexChanged(object sender, EventArgs e)
        {
            lb_NoComMsg.Visible = false;

            List<string> List_COM = new List<string>();
            switch ((PublicFunction.DB_ConWayShow)Convert.ToInt32(this.cb_Conway.SelectedValue.ToString()))
            {
                case PublicFunction.DB_ConWayShow.Cable:
                    if (this.rtEvent_CONNECT != null) this.rtEvent_CONNECT(PublicFunction.DB_ConWayShow.Cable, 0);
                    else { };
                    break;
                case PublicFunction.DB_ConWayShow.V3:
                    lb_BLE_MAC.Visible = false;
                    lb_BLE_MAC.Text = "";

                    // The COM list is queried again; if no ports are found, the method stops
                    // without raising the event.
                    List_COM = PublicFunction.getBluetooth_COM_Port_List();
                    if (List_COM.Count <= 0) break;
                    lb_comport.Text = MainForm.Default.rm.GetString("DownLoad_Step2_Comport_v3");
                    lb_comport.Visible = lb_comport.Visible = this.cb_comport.Visible = true;
                    if (this.rtEvent_CONNECT_BLE != null && this.cb_comport.SelectedValue != null) this.rtEvent_CONNECT_BLE(PublicFunction.DB_ConWayShow.V3, this.cb_comport.SelectedValue.ToString());
                    else { };

                    break;
                case PublicFunction.DB_ConWayShow.BLE:
                    {
                        lb_comport.Text = MainForm.Default.rm.GetString("DownLoad_Step2_Comport");
                        if (this.cb_comport.SelectedValue == null)
                        {
                            this.lb_BLE_MAC.Visible = this.lb_comport.Visible = this.cb_comport.Visible = false;

                            lb_BLE_MAC.Text = "";

                            break;
                        }
                        string mac = this.cb_comport.SelectedValue.ToString();
                        // A value longer than twelve characters, or the twelve-zero value that
                        // getParameter saves for Cable, hides the port row and raises nothing.
                        if (mac.Length > "000000000000".Length || mac== "000000000000")
                        {
                            this.lb_BLE_MAC.Visible = this.lb_comport.Visible = this.cb_comport.Visible = false;

                            lb_BLE_MAC.Text = "";
                            break;
                        }
                        this.lb_BLE_MAC.Visible = this.lb_comport.Visible = this.cb_comport.Visible = true;

                        this.lb_NoComMsg.Visible = false;

                        lb_BLE_MAC.Text = mac;

                        if (this.rtEvent_CONNECT_BLE != null && this.cb_comport.SelectedValue != null) this.rtEvent_CONNECT_BLE(PublicFunction.DB_ConWayShow.BLE, this.cb_comport.SelectedValue.ToString());
                        else { }

                    }
                    break;
            }
        }

        private void showComPort(bool p)
        {
            this.lb_BLE_MAC.Visible = this.lb_comport.Visible = this.cb_comport.Visible = p;
        }

        /// <summary>
        /// Looks up the selected meter by its display name, so when names repeat the first row with
        /// that name is used.
        /// </summary>
        private void CB_Meter_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataRow DR = null;
            foreach (DataRow item in DT_MeterInfo.Rows)
            {
                if (item["MeterName"].ToString().Equals(CB_Meter.Text))
                {
                    DR = item;
                    break;
                }
            }

            int iUserNo = 0;

            //判斷是否顯示UserNo
            iUserNo = Convert.ToInt16(DR["UserNo"].ToString());
            bMultiUser = false;
            if (iUserNo > 1)
            {
                bMultiUser = true;
                if (ShowUserNo) showUserNo(true);
                else showUserNo(false);

                this.cb_UserNo.DataSource = null;
                DataTable dt = new DataTable();
                dt.Columns.Add("Display", typeof(string));
                dt.Columns.Add("Value", typeof(int));
                // For a UserNo of 3 this gives "User 1" to "User 3" with values 1 to 3.
                for (int i = 1; i <= iUserNo; i++)
                {
                    DataRow r = dt.NewRow();
                    r["Display"] = MainForm.Default.rm.GetString("User") + " " + i;
                    r["Value"] = i;
                    dt.Rows.Add(r);
                }
                this.cb_UserNo.DisplayMember = "Display";
                this.cb_UserNo.ValueMember = "Value";
                this.cb_UserNo.DataSource = dt;

                // Restores the user number last committed in cb_UserNo_SelectionChangeCommitted.
                this.cb_UserNo.SelectedValue = global::My.Settings.Default.SUserNo;

                Graphics g = this.CreateGraphics();
                this.cb_UserNo.DropDownWidth = PublicFunction.getComboboxDropDownWidth(dt, this.cb_UserNo, g);
                g.Dispose();
            }
            else
            {
                showUserNo(false);
            }




            // The previous image is disposed before the next is loaded, releasing its memory and
            // the file that Image.FromFile keeps open.
            if (PB_MeterPicture.Image != null) PB_MeterPicture.Image.Dispose();
            try
            {
                // The path is relative to the working directory; a missing or unreadable file
                // leaves an empty picture on a light steel blue background.
                PB_MeterPicture.Image = System.Drawing.Image.FromFile("image\\"
                + DR["MeterName"].ToString() + ".jpg");
            }
            catch (Exception)
            {
                PB_MeterPicture.Image = null;
                PB_MeterPicture.BackColor = Color.LightSteelBlue;
            }

            if (this.rtEvent_MeterID != null) this.rtEvent_MeterID(DR["MeterID"].ToString(), bMultiUser, DR["AutoNo"].ToString());
            else {; }

            // Each meter change resets the connection type to wired (value 1), which raises
            // cb_Conway's event if that changes the selection.
            if (this.cb_Conway.Items.Count > 0) this.cb_Conway.SelectedValue = 1;
        }

        /// <summary>
        /// Returns 0 when the choices can be saved, 1 when no connection type is selected, and 2
        /// when the port list is shown with nothing selected.
        /// </summary>
        internal int checkUIbySave()
        {
            int i = 0;

            if (cb_Conway.SelectedIndex == -1)
                return 1;

            if (this.cb_comport.Visible && this.cb_comport.SelectedValue == null) return 2;

            return i;
        }

        /// <summary>
        /// Packs the choices as Name/Value string rows: MeterNo, then MeterUserNo for multi-user
        /// meters, then ConWay and the port fields.
        /// </summary>
        internal DataTable getParameter()
        {
            DataTable dtParam = new DataTable();
            dtParam.Columns.Add("Name", typeof(string));
            dtParam.Columns.Add("Value", typeof(string));

            string[] tmp = (string[])CB_Meter.Tag;
            dtParam.Rows.Add("MeterNo", tmp[CB_Meter.SelectedIndex]);

            // The user number is the index plus 1, since the rows start at 1.
            if (bMultiUser) dtParam.Rows.Add("MeterUserNo", (cb_UserNo.SelectedIndex + 1).ToString());

            dtParam.Rows.Add("ConWay", cb_Conway.SelectedValue.ToString());
            // Cable saves port 0 and the twelve-zero MAC. V3 and BLE save only the selected port
            // value in MeterBLEMAC, so a V3 choice stores its COM number or "0" there, and
            // Convert.ToString turns a null selection into an empty string.
            if(cb_Conway.SelectedValue.ToString()== ((int)PublicFunction.DB_ConWayShow.Cable).ToString())
            {
                dtParam.Rows.Add("MeterComPort", "0");

                dtParam.Rows.Add("MeterBLEMAC", "000000000000");
            }
            else
                dtParam.Rows.Add("MeterBLEMAC", Convert.ToString(this.cb_comport.SelectedValue));


            return dtParam;
        }

        /// <summary>
        /// SelectionChangeCommitted fires only for user choices, so the value set in code by
        /// CB_Meter_SelectedIndexChanged is not written back to the settings.
        /// </summary>
        private void cb_UserNo_SelectionChangeCommitted(object sender, EventArgs e)
        {
            global::My.Settings.Default.SUserNo = Convert.ToInt32(this.cb_UserNo.SelectedValue.ToString());
        }

        /// <summary>
        /// Disposes the designer component container along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls at designer positions, which UI_setup and showUserNo override at
        /// load. The handlers for all four combo boxes and for Load are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.GroupBox1 = new System.Windows.Forms.GroupBox();
            this.lb_NoComMsg = new System.Windows.Forms.Label();
            this.cb_comport = new System.Windows.Forms.ComboBox();
            this.lb_BLE_MAC = new System.Windows.Forms.Label();
            this.lb_comport = new System.Windows.Forms.Label();
            this.cb_Conway = new System.Windows.Forms.ComboBox();
            this.lbConway = new System.Windows.Forms.Label();
            this.cb_UserNo = new System.Windows.Forms.ComboBox();
            this.l_UserNo = new System.Windows.Forms.Label();
            this.PB_MeterPicture = new System.Windows.Forms.PictureBox();
            this.CB_Meter = new System.Windows.Forms.ComboBox();
            this.Label3 = new System.Windows.Forms.Label();
            this.GroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PB_MeterPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // GroupBox1
            // 
            this.GroupBox1.Controls.Add(this.lb_NoComMsg);
            this.GroupBox1.Controls.Add(this.cb_comport);
            this.GroupBox1.Controls.Add(this.lb_BLE_MAC);
            this.GroupBox1.Controls.Add(this.lb_comport);
            this.GroupBox1.Controls.Add(this.cb_Conway);
            this.GroupBox1.Controls.Add(this.lbConway);
            this.GroupBox1.Controls.Add(this.cb_UserNo);
            this.GroupBox1.Controls.Add(this.l_UserNo);
            this.GroupBox1.Controls.Add(this.PB_MeterPicture);
            this.GroupBox1.Controls.Add(this.CB_Meter);
            this.GroupBox1.Controls.Add(this.Label3);
            this.GroupBox1.Location = new System.Drawing.Point(2, 0);
            this.GroupBox1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.Padding = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.GroupBox1.Size = new System.Drawing.Size(390, 560);
            this.GroupBox1.TabIndex = 18;
            this.GroupBox1.TabStop = false;
            // 
            // cb_comport
            // 
            this.cb_comport.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_comport.FormattingEnabled = true;
            this.cb_comport.Location = new System.Drawing.Point(192, 520);
            this.cb_comport.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.cb_comport.Name = "cb_comport";
            this.cb_comport.Size = new System.Drawing.Size(172, 24);
            this.cb_comport.TabIndex = 14;
            this.cb_comport.SelectedValueChanged += new System.EventHandler(this.cb_comport_SelectedIndexChanged);
            // 
            // lb_NoComMsg
            // 
            this.lb_NoComMsg.AutoSize = true;
            this.lb_NoComMsg.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lb_NoComMsg.ForeColor = System.Drawing.Color.White;
            this.lb_NoComMsg.Location = new System.Drawing.Point(93, 520);
            this.lb_NoComMsg.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lb_NoComMsg.Name = "lb_NoComMsg";
            this.lb_NoComMsg.Size = new System.Drawing.Size(42, 16);
            this.lb_NoComMsg.TabIndex = 13;
            this.lb_NoComMsg.Text = "label8";
            this.lb_NoComMsg.Visible = false;
            // 
            // lb_BLE_MAC
            // 
            this.lb_BLE_MAC.AutoSize = true;
            this.lb_BLE_MAC.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lb_BLE_MAC.ForeColor = System.Drawing.Color.Black;
            this.lb_BLE_MAC.Location = new System.Drawing.Point(192, 535);
            this.lb_BLE_MAC.Name = "lb_BLE_MAC";
            this.lb_BLE_MAC.Size = new System.Drawing.Size(106, 19);
            this.lb_BLE_MAC.TabIndex = 13;
            this.lb_BLE_MAC.Text = "lb_BLE_MAC";
            // 
            // lb_comport
            // 
            this.lb_comport.AutoSize = true;
            this.lb_comport.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lb_comport.ForeColor = System.Drawing.Color.White;
            this.lb_comport.Location = new System.Drawing.Point(12, 522);
            this.lb_comport.Name = "lb_comport";
            this.lb_comport.Size = new System.Drawing.Size(42, 16);
            this.lb_comport.TabIndex = 13;
            this.lb_comport.Text = "label8";
            // 
            // cb_Conway
            // 
            this.cb_Conway.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_Conway.FormattingEnabled = true;
            this.cb_Conway.Location = new System.Drawing.Point(192, 478);
            this.cb_Conway.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.cb_Conway.Name = "cb_Conway";
            this.cb_Conway.Size = new System.Drawing.Size(172, 24);
            this.cb_Conway.TabIndex = 14;
            this.cb_Conway.SelectedIndexChanged += new System.EventHandler(this.cb_Conway_SelectedIndexChanged);
            // 
            // lbConway
            // 
            this.lbConway.AutoSize = true;
            this.lbConway.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbConway.ForeColor = System.Drawing.Color.White;
            this.lbConway.Location = new System.Drawing.Point(12, 481);
            this.lbConway.Name = "lbConway";
            this.lbConway.Size = new System.Drawing.Size(49, 16);
            this.lbConway.TabIndex = 13;
            this.lbConway.Text = "label8_";
            // 
            // cb_UserNo
            // 
            this.cb_UserNo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_UserNo.FormattingEnabled = true;
            this.cb_UserNo.Location = new System.Drawing.Point(192, 437);
            this.cb_UserNo.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.cb_UserNo.Name = "cb_UserNo";
            this.cb_UserNo.Size = new System.Drawing.Size(172, 24);
            this.cb_UserNo.TabIndex = 14;
            this.cb_UserNo.SelectionChangeCommitted += new System.EventHandler(this.cb_UserNo_SelectionChangeCommitted);
            // 
            // l_UserNo
            // 
            this.l_UserNo.AutoSize = true;
            this.l_UserNo.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.l_UserNo.ForeColor = System.Drawing.Color.White;
            this.l_UserNo.Location = new System.Drawing.Point(12, 440);
            this.l_UserNo.Name = "l_UserNo";
            this.l_UserNo.Size = new System.Drawing.Size(42, 16);
            this.l_UserNo.TabIndex = 13;
            this.l_UserNo.Text = "label8";
            // 
            // PB_MeterPicture
            // 
            this.PB_MeterPicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.PB_MeterPicture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PB_MeterPicture.Location = new System.Drawing.Point(15, 23);
            this.PB_MeterPicture.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.PB_MeterPicture.Name = "PB_MeterPicture";
            this.PB_MeterPicture.Size = new System.Drawing.Size(350, 350);
            this.PB_MeterPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PB_MeterPicture.TabIndex = 5;
            this.PB_MeterPicture.TabStop = false;
            // 
            // CB_Meter
            // 
            this.CB_Meter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_Meter.DropDownWidth = 172;
            this.CB_Meter.FormattingEnabled = true;
            this.CB_Meter.Location = new System.Drawing.Point(192, 396);
            this.CB_Meter.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.CB_Meter.Name = "CB_Meter";
            this.CB_Meter.Size = new System.Drawing.Size(172, 24);
            this.CB_Meter.TabIndex = 4;
            this.CB_Meter.SelectedIndexChanged += new System.EventHandler(this.CB_Meter_SelectedIndexChanged);
            // 
            // Label3
            // 
            this.Label3.AutoSize = true;
            this.Label3.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label3.ForeColor = System.Drawing.Color.White;
            this.Label3.Location = new System.Drawing.Point(12, 396);
            this.Label3.Name = "Label3";
            this.Label3.Size = new System.Drawing.Size(46, 16);
            this.Label3.TabIndex = 11;
            this.Label3.Text = "Label3";
            // 
            // UC_Meter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.GroupBox1);
            this.Font = new System.Drawing.Font("Arial", 9.75F);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "UC_Meter";
            this.Size = new System.Drawing.Size(394, 566);
            this.Load += new System.EventHandler(this.UC_Meter_Load);
            this.GroupBox1.ResumeLayout(false);
            this.GroupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PB_MeterPicture)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
