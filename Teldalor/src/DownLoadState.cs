/*
 * A fixed dialog with no close box; its caller reports each download step through setContent,
 * which shows the step's text and moves the bar one unit.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Teldalor
{
    /// <summary>The progress window of a download.</summary>
    public class DownLoadState : Form
    {
        internal Label Label1;
        internal ProgressBar ProgressBar1;

        public DownLoadState()
        {
            Label1 = new Label();
            ProgressBar1 = new ProgressBar();
            Label1.Location = new Point(12, 12);
            Label1.Size = new Size(376, 24);
            ProgressBar1.Location = new Point(12, 44);
            ProgressBar1.Size = new Size(376, 24);
            ClientSize = new Size(400, 84);
            Controls.Add(Label1);
            Controls.Add(ProgressBar1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = MainForm.APP_Title;
        }

        //顯示目前步驟並前進一格
        public void setContent(string text)
        {
            Label1.Text = text;
            // With ProgressBar's default Maximum of 100, calls after the hundredth only change the
            // text, since a Value above Maximum throws.
            if (ProgressBar1.Value < ProgressBar1.Maximum)
            {
                ProgressBar1.Value++;
            }
            // Repaints at once, so the step shows even while the caller keeps the UI thread busy.
            Refresh();
        }
    }
}
