using System;
using System.Drawing;
using System.Windows.Forms;

namespace Teldalor
{
    /// <summary>
    /// Step 3 of setting a meter's clock: the date and time to send (now by default), Next sends
    /// it, Back returns to the meter choice.
    /// </summary>
    public class UC_SetMeterTime : UserControl
    {
        internal delegate void returnEvent(bool bIsNext);
        internal event returnEvent rtEvent_Button;

        internal Label lb_Title;
        internal Label lb_MSG;
        internal PictureBox PB_Next;
        internal PictureBox PB_Back;
        internal DateTimePicker DTP_Date;
        internal DateTimePicker DTP_Time;
        private ToolTip TT_MeterSet;

        public UC_SetMeterTime()
        {
            lb_Title = new Label();
            lb_MSG = new Label();
            PB_Next = new PictureBox();
            PB_Back = new PictureBox();
            DTP_Date = new DateTimePicker();
            DTP_Time = new DateTimePicker();
            TT_MeterSet = new ToolTip();
            StepPage.Build(this, lb_Title, lb_MSG, PB_Next, PB_Back);
            DTP_Date.Format = DateTimePickerFormat.Custom;
            DTP_Date.Location = new Point(50, 173);
            DTP_Date.Size = new Size(200, 26);
            DTP_Time.Format = DateTimePickerFormat.Custom;
            DTP_Time.CustomFormat = "HH:mm";
            DTP_Time.ShowUpDown = true;
            DTP_Time.Location = new Point(270, 173);
            DTP_Time.Size = new Size(120, 26);
            Controls.Add(DTP_Date);
            Controls.Add(DTP_Time);
            PB_Next.Click += (s, e) => { if (rtEvent_Button != null) rtEvent_Button(true); };
            PB_Back.Click += (s, e) => { if (rtEvent_Button != null) rtEvent_Button(false); };
            Load += (s, e) => reLoadUI();
            reload();
        }

        //回到目前時間
        internal void reload()
        {
            DTP_Date.Value = DTP_Time.Value = DateTime.Now;
        }

        internal void reLoadUI()
        {
            lb_Title.Text = MainForm.Default.rm.GetString("Step") + "3";
            lb_MSG.Text = MainForm.Default.rm.GetString("MeterSet_SetTime");
            lb_MSG.ForeColor = Color.Navy;
            DTP_Date.CustomFormat = MainForm.sDateFormat;
            lb_Title.Visible = PB_Next.Visible = PB_Back.Visible = DTP_Date.Enabled = DTP_Time.Enabled = true;
            TT_MeterSet.SetToolTip(PB_Back, MainForm.Default.rm.GetString("Button_Back"));
            TT_MeterSet.SetToolTip(PB_Next, MainForm.Default.rm.GetString("Button_Next"));
        }

        internal DateTime getTime()
        {
            return DTP_Date.Value.Date.AddHours(DTP_Time.Value.Hour).AddMinutes(DTP_Time.Value.Minute);
        }

        internal void setMSG(string p, bool OK)
        {
            lb_MSG.Text = p;
            lb_MSG.ForeColor = OK ? Color.Navy : Color.Red;
            PB_Next.Visible = PB_Back.Visible = lb_Title.Visible = false;
            DTP_Date.Enabled = DTP_Time.Enabled = false;
        }
    }
}
