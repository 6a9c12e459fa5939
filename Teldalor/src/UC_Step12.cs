/*
 * Runs one wizard page with step texts on the left and an embedded UC_Meter picker on the right.
 * The constructor creates the picker and hooks its three events to handlers that store the chosen
 * meter and connection details in private fields. For setMeterTime and clearMeterRecord,
 * SelectMeter asks PublicFunction whether the chosen meter supports the operation, then shows
 * either an error or the Next button. Clicking Next raises rtEvent_Button(true). The owner then
 * calls getConnectInfo to read the stored fields, and can call reload to refresh the picker's
 * meter list.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;

namespace Teldalor
{
    public partial class UC_Step12 : UserControl
    {
        /// <summary>
        /// Set by PB_Next_Click and cleared by the next PB_Next_MouseUp, so that mouse-up restores
        /// the normal Next image instead of the hover image.
        /// </summary>
        bool bIsShowMessageBox = false;
        string Meter_AutoNo,
               MeterID;
        bool MultiUser;
        int iCOM_Port;
        /// <summary>
        /// Starts empty, so getConnectInfo returns "" for BLE_MAC_ComPort until a BLE connection is
        /// reported.
        /// </summary>
        string sMeter_MAC = "";

        UC_Meter uc_Meter;
        setMode mode;
        PublicFunction.DB_ConWayShow _ConWay;

        internal struct SelectMeterConnectInfo
        {
            public string sMeter_AutoNo;
            public string sMeterID;
            public PublicFunction.DB_ConWayShow ConWay;
            public int iCOM_Port;
            public bool bMultiUser;
            public int iMeterUserNo;
            /// <summary>
            /// Filled from sMeter_MAC; it only holds a MAC after SelectMeterConnect_BLE has run.
            /// </summary>
            public string BLE_MAC_ComPort;
        }

        /// <summary>
        /// The shown code raises this only with true, from the Next click.
        /// </summary>
        internal delegate void returnEvent(bool bIsNext);
        internal event returnEvent rtEvent_Button;

        public enum setMode : int
        {
            setMeterTime = 0,
            clearMeterRecord = 1,
            download = 2,
            softsetting = 3,
            setTarget = 4,
        }

        public UC_Step12(setMode MODE)
        {
            InitializeComponent();

            Lab_Step1.Text = Lab_Step2.Text = string.Empty;

            mode = MODE;
            // setMeterTime, clearMeterRecord and setTarget get a Navy picker; download and
            // softsetting fall to the White default, matching the light-on-dark colours set below
            // for download.
            switch (MODE)
            {
                case setMode.setMeterTime:
                case setMode.clearMeterRecord:
                case setMode.setTarget:
                    uc_Meter = new UC_Meter(false, Color.Navy, MODE);
                    break;
                default:
                    uc_Meter = new UC_Meter(false, Color.White, MODE);
                    break;
            }
            uc_Meter.rtEvent_MeterID += new UC_Meter.returnEvent(this.SelectMeter);
            uc_Meter.rtEvent_CONNECT += new UC_Meter.returnEvent2(this.SelectMeterConnect);
            uc_Meter.rtEvent_CONNECT_BLE += new UC_Meter.returnEvent_BLE(this.SelectMeterConnect_BLE);

            // Designer sizes still apply here because Load has not run yet. Lab_Step2 at (345,68)
            // with height 68 puts the picker at (330,138).
            uc_Meter.Location = new Point(Lab_Step2.Location.X - 15, Lab_Step2.Location.Y + Lab_Step2.Size.Height + 2);
            uc_Meter.Size = new Size(360, 200);
            panel1.Controls.Add(uc_Meter);
            label_err.Location = new Point(uc_Meter.Location.X, uc_Meter.Location.Y + uc_Meter.Size.Height + 5);
            // The height uses label_err's designer height of 101 before it is replaced. With the
            // picker at (330,138) and size 360x200, the label lands at (330,343), and its size is
            // 340 by 518 - (343 + 101) - 10 = 64.
            label_err.Size = new Size(uc_Meter.Size.Width - 20, panel1.Size.Height - (label_err.Location.Y + label_err.Size.Height) - 10);


            // Nothing in SelectMeter shows Next again in download mode, so this page offers no
            // Next button there.
            if (mode == setMode.download)
            {
                Label_Step1.ForeColor = Label_Step2.ForeColor = PictureBox1.BackColor = Color.FromArgb(255, 255, 192);
                Lab_Step1.ForeColor = Lab_Step2.ForeColor = Color.White;

                PB_Next.Visible = PB_Next.Enabled = false;
            }
            else
            {
                PB_Next.Visible = PB_Next.Enabled = true;
            }
        }

        private void UC_Step12_Load(object sender, EventArgs e)
        {
            // Text is read from the main form's resource manager here rather than in the
            // constructor, so designer placeholders are replaced only once the control loads.
            Label_Step1.Text = MainForm.Default.rm.GetString("Step") + "1";
            Label_Step2.Text = MainForm.Default.rm.GetString("Step") + "2";

            Lab_Step1.Text = MainForm.Default.rm.GetString("DownLoad_Step1_Text");
            Lab_Step2.Text = MainForm.Default.rm.GetString("DownLoad_Step2_Text");

            setToolTip();
        }
        private void setToolTip()
        {
            toolTip1.SetToolTip(PB_Next, MainForm.Default.rm.GetString("Button_Next"));
        }


        private void SelectMeterConnect(PublicFunction.DB_ConWayShow isCable, int iComPort)
        {
            _ConWay = isCable;
            iCOM_Port = iComPort;
        }
        private void SelectMeterConnect_BLE(PublicFunction.DB_ConWayShow isCable, string sMAC)
        {
            _ConWay = isCable;
            sMeter_MAC = sMAC;
        }
        private void SelectMeter(string Meter_ID, bool Multi_User, string Meter_Auto_No)
        {
            Meter_AutoNo = Meter_Auto_No;
            MeterID = Meter_ID;
            MultiUser = Multi_User;

            // Each selection resets the error label and Next visibility for its mode. softsetting
            // matches no branch, so only the fields above change.
            if (mode == setMode.setMeterTime)
            {
                if (PublicFunction.IfOfferUpdateTime(MeterID))
                {
                    label_err.Text = string.Empty;
                    label_err.Visible = false;
                    PB_Next.Visible = true;
                }
                else
                {
                    label_err.Text = MainForm.Default.rm.GetString("UpdateMeterTime");
                    label_err.Visible = true;
                    PB_Next.Visible = false;
                }
            }
            else if (mode == setMode.clearMeterRecord)
            {
                if (PublicFunction.IfOfferClearData(MeterID))
                {
                    label_err.Text = string.Empty;
                    label_err.Visible = false;
                    PB_Next.Visible = true;
                }
                else
                {
                    label_err.Text = MainForm.Default.rm.GetString("UpdateMeterTime");
                    label_err.Visible = true;
                    PB_Next.Visible = false;
                }
            }
            else if (mode == setMode.download)
            {
                //direct skip the step 2
            }
            else if (mode == setMode.setTarget)
            {
                label_err.Text = string.Empty;
                label_err.Visible = false;
                PB_Next.Visible = true;
            }
        }

        /// <summary>
        /// Fields never reported by the picker stay null, 0 or the default enum value.
        /// Convert.ToInt32 throws if the SUserNo setting is not an integer string.
        /// </summary>
        internal SelectMeterConnectInfo getConnectInfo()
        {
            SelectMeterConnectInfo sInfo;
            sInfo.sMeter_AutoNo = Meter_AutoNo;
            sInfo.sMeterID = MeterID;
            sInfo.ConWay = _ConWay;
            sInfo.BLE_MAC_ComPort = sMeter_MAC;
            sInfo.iCOM_Port = iCOM_Port;
            sInfo.bMultiUser = MultiUser;
            sInfo.iMeterUserNo = Convert.ToInt32(global::My.Settings.Default.SUserNo.ToString());

            return sInfo;
        }

        private void PB_Next_Click(object sender, EventArgs e)
        {
            bIsShowMessageBox = true;
            // With no subscriber, the click only sets the image flag.
            if (rtEvent_Button != null)
            {
                rtEvent_Button(true);
            }
        }

        private void PB_Next_MouseDown(object sender, MouseEventArgs e)
        {
            // Pressed image; MouseUp then chooses between the normal and hover images.
            PB_Next.Image = global::My.Resources.Resources.Button_Next_Enter;
        }
        private void PB_Next_MouseEnter(object sender, EventArgs e)
        {
            PB_Next.Image = global::My.Resources.Resources.Button_Next_Select;
        }
        private void PB_Next_MouseLeave(object sender, EventArgs e)
        {
            PB_Next.Image = global::My.Resources.Resources.Button_Next;
        }
        private void PB_Next_MouseUp(object sender, MouseEventArgs e)
        {
            // After a click the normal image is restored. A press that did not click leaves the
            // pointer hovering, so the hover image is shown.
            if (bIsShowMessageBox)
            {
                bIsShowMessageBox = false;
                PB_Next.Image = global::My.Resources.Resources.Button_Next;
            }
            else
            {
                PB_Next.Image = global::My.Resources.Resources.Button_Next_Select;
            }
        }

        internal void reload()
        {
            // Delegates to the picker so a repeated visit can refresh its meter list.
            uc_Meter.LoadMeterChoices();
        }
    }
}
