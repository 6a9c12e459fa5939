using System;
using System.Drawing;
using System.Windows.Forms;

namespace Teldalor
{
    /// <summary>
    /// Step 3 of clearing a meter's memory: Next asks to confirm and clears, Back returns to
    /// the meter choice. The page of UC_TargetSetting, without its grid.
    /// </summary>
    public class UC_ClearMeterRecord : UserControl
    {
        internal delegate void returnEvent(bool bIsNext);
        internal event returnEvent rtEvent_Button;

        internal Label lb_Title;
        internal Label lb_MSG;
        internal PictureBox PB_Next;
        internal PictureBox PB_Back;
        private ToolTip TT_MeterSet;

        public UC_ClearMeterRecord()
        {
            lb_Title = new Label();
            lb_MSG = new Label();
            PB_Next = new PictureBox();
            PB_Back = new PictureBox();
            TT_MeterSet = new ToolTip();
            StepPage.Build(this, lb_Title, lb_MSG, PB_Next, PB_Back);
            PB_Next.Click += (s, e) => { if (rtEvent_Button != null) rtEvent_Button(true); };
            PB_Back.Click += (s, e) => { if (rtEvent_Button != null) rtEvent_Button(false); };
            Load += (s, e) => reLoadUI();
        }

        internal void reLoadUI()
        {
            lb_Title.Text = MainForm.Default.rm.GetString("Step") + "3";
            lb_MSG.Text = MainForm.Default.rm.GetString("MeterSet_ClearData");
            lb_MSG.ForeColor = Color.Navy;
            lb_Title.Visible = PB_Next.Visible = PB_Back.Visible = true;
            TT_MeterSet.SetToolTip(PB_Back, MainForm.Default.rm.GetString("Button_Back"));
            TT_MeterSet.SetToolTip(PB_Next, MainForm.Default.rm.GetString("Button_Next"));
        }

        internal void setMessage(string p, bool OK)
        {
            lb_MSG.Text = p;
            lb_MSG.ForeColor = OK ? Color.Navy : Color.Red;
            PB_Next.Visible = PB_Back.Visible = lb_Title.Visible = false;
        }
    }

    /// <summary>The layout the step-3 pages of the meter settings share (as UC_TargetSetting's).</summary>
    internal static class StepPage
    {
        internal static void Build(UserControl page, Label title, Label message, PictureBox next, PictureBox back)
        {
            title.AutoSize = true;
            title.Font = new Font("Arial", 24F, FontStyle.Bold);
            title.ForeColor = Color.FromArgb(128, 128, 255);
            title.Location = new Point(17, 30);
            message.Font = new Font("Arial", 9.75f);
            message.ForeColor = Color.Navy;
            message.Location = new Point(21, 88);
            message.Size = new Size(638, 55);
            SetButton(next, new Point(600, 455), "Next");
            SetButton(back, new Point(500, 455), "Back");
            page.Controls.AddRange(new Control[] { title, message, next, back });
            page.Size = new Size(704, 518);
        }

        private static void SetButton(PictureBox button, Point at, string name)
        {
            Func<string, Image> image = n => (Image)global::My.Resources.Resources.ResourceManager.GetObject(n);
            button.Cursor = Cursors.Hand;
            button.Image = image("Button_" + name);
            button.Location = at;
            button.Size = new Size(106, 59);
            button.SizeMode = PictureBoxSizeMode.StretchImage;
            button.MouseEnter += (s, e) => button.Image = image("Button_" + name + "_Select");
            button.MouseDown += (s, e) => button.Image = image("Button_" + name + "_Enter");
            button.MouseLeave += (s, e) => button.Image = image("Button_" + name);
        }
    }
}
