using System;
using System.Drawing;
using System.Windows.Forms;

namespace Teldalor
{
    /// <summary>
    /// Step 3 of clearing a meter's memory: Next asks to confirm and clears, Back returns to
    /// the meter choice.
    /// </summary>
    public class UC_ClearMeterRecord : StepPage
    {
        /// <summary>
        /// Restores the step view after a result, bringing back the title, both buttons and the
        /// navy message.
        /// </summary>
        internal void reLoadUI()
        {
            ShowStep(MainForm.Default.rm.GetString("MeterSet_ClearData"));
        }

        /// <summary>
        /// OK picks navy for success and red for failure. The title and both buttons stay hidden
        /// until reLoadUI runs.
        /// </summary>
        internal void setMessage(string p, bool OK)
        {
            ShowResult(p, OK);
        }
    }

    /// <summary>
    /// A step-3 page of the meter settings, laid out as UC_TargetSetting: a title, a message and
    /// the Back and Next picture buttons, whose clicks go to rtEvent_Button.
    /// </summary>
    public class StepPage : UserControl
    {
        internal delegate void returnEvent(bool bIsNext);
        internal event returnEvent rtEvent_Button;

        internal Label lb_Title = new Label();
        internal Label lb_MSG = new Label();
        internal PictureBox PB_Next = new PictureBox();
        internal PictureBox PB_Back = new PictureBox();
        private ToolTip TT_MeterSet = new ToolTip();
        protected Panel panel1 = new Panel();

        public StepPage()
        {
            lb_Title.AutoSize = true;
            lb_Title.Font = new Font("Arial", 24F, FontStyle.Bold);
            lb_Title.ForeColor = Color.FromArgb(128, 128, 255);
            lb_Title.Location = new Point(17, 30);
            lb_MSG.Font = new Font("Arial", 9.75f);
            lb_MSG.Location = new Point(21, 88);
            lb_MSG.Size = new Size(638, 55);
            SetButton(PB_Next, new Point(600, 455), "Next", true);
            SetButton(PB_Back, new Point(500, 455), "Back", false);
            Size = new Size(704, 518);
            panel1.Dock = DockStyle.Fill;
            // panel1 fills the control and holds all four controls, so they sit on the panel
            // rather than on the control itself.
            panel1.Controls.AddRange(new Control[] { lb_Title, lb_MSG, PB_Next, PB_Back });
            Controls.Add(panel1);
        }

        private void SetButton(PictureBox button, Point at, string name, bool next)
        {
            // Images are looked up by name. For the Next button the hover image is
            // "Button_Next_Select" and the pressed one is "Button_Next_Enter".
            Func<string, Image> image = global::My.Resources.Resources.Image;
            button.Cursor = Cursors.Hand;
            button.Image = image("Button_" + name);
            button.Location = at;
            button.Size = new Size(106, 59);
            button.SizeMode = PictureBoxSizeMode.StretchImage;
            button.MouseEnter += (s, e) => button.Image = image("Button_" + name + "_Select");
            button.MouseDown += (s, e) => button.Image = image("Button_" + name + "_Enter");
            button.MouseLeave += (s, e) => button.Image = image("Button_" + name);
            // Next reports true and Back reports false. With no handler attached, a click does
            // nothing.
            button.Click += (s, e) => { if (rtEvent_Button != null) rtEvent_Button(next); };
        }

        //顯示步驟 3 與說明, 並顯示按鈕
        protected void ShowStep(string message)
        {
            // The step number is always 3; only the localized "Step" word varies.
            lb_Title.Text = MainForm.Default.rm.GetString("Step") + "3";
            lb_MSG.Text = message;
            lb_MSG.ForeColor = Color.Navy;
            lb_Title.Visible = PB_Next.Visible = PB_Back.Visible = true;
            TT_MeterSet.SetToolTip(PB_Back, MainForm.Default.rm.GetString("Button_Back"));
            TT_MeterSet.SetToolTip(PB_Next, MainForm.Default.rm.GetString("Button_Next"));
        }

        //顯示結果並隱藏標題與按鈕
        protected void ShowResult(string p, bool OK)
        {
            lb_MSG.Text = p;
            lb_MSG.ForeColor = OK ? Color.Navy : Color.Red;
            // With Next and Back hidden, there is no way to go on from this page until ShowStep
            // runs again.
            PB_Next.Visible = PB_Back.Visible = lb_Title.Visible = false;
        }
    }
}
