using System;
using System.Drawing;
using System.Windows.Forms;

namespace Teldalor
{
    /// <summary>
    /// Step 3 of setting a meter's clock: the date and time to send (now by default), Next sends
    /// it, Back returns to the meter choice.
    /// </summary>
    public class UC_SetMeterTime : StepPage
    {
        internal DateTimePicker DTP_Date = new DateTimePicker();
        internal DateTimePicker DTP_Time = new DateTimePicker();

        public UC_SetMeterTime()
        {
            DTP_Date.Format = DateTimePickerFormat.Custom;
            DTP_Date.Location = new Point(50, 173);
            DTP_Date.Size = new Size(200, 26);
            DTP_Time.Format = DateTimePickerFormat.Custom;
            DTP_Time.CustomFormat = "HH:mm";
            DTP_Time.ShowUpDown = true;
            DTP_Time.Location = new Point(270, 173);
            DTP_Time.Size = new Size(120, 26);
            panel1.Controls.Add(DTP_Date);
            panel1.Controls.Add(DTP_Time);
            reload();
        }

        //回到目前時間
        internal void reload()
        {
            // Both pickers get the same instant; getTime reads only the date from one and only the
            // hour and minute from the other.
            DTP_Date.Value = DTP_Time.Value = DateTime.Now;
        }

        internal void reLoadUI()
        {
            ShowStep(MainForm.Default.rm.GetString("MeterSet_SetTime"));
            DTP_Date.CustomFormat = MainForm.sDateFormat;
            DTP_Date.Enabled = DTP_Time.Enabled = true;
        }

        internal DateTime getTime()
        {
            // Seconds and smaller parts are dropped: a time picker showing 14:37:52 gives the
            // chosen date at 14:37:00.
            return DTP_Date.Value.Date.AddHours(DTP_Time.Value.Hour).AddMinutes(DTP_Time.Value.Minute);
        }

        internal void setMSG(string p, bool OK)
        {
            ShowResult(p, OK);
            // The pickers stay disabled after a result is shown, until reLoadUI enables them
            // again.
            DTP_Date.Enabled = DTP_Time.Enabled = false;
        }
    }
}
