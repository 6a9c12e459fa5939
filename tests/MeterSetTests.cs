/*
 * Drives the meter settings screen, one tab per action, against a simulated meter attached by
 * file. OpenTab opens the screen and selects the tab. It then checks that the step page's Next
 * button fits inside the page and presses it to test the cable link, which must report success.
 * Each test then works its tab's page to clear the meter, set its clock or write glucose targets.
 * It checks both the simulated meter's state and the page's message label.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Teldalor.Tests
{
    /// <summary>The meter settings screen (panel 8): each tab tests the link, then acts.</summary>
    public class MeterSetTests
    {
        public MeterSetTests() { App.Ensure(); }

        /// <summary>Opens panel 8 on a tab and passes step 2 (the link test) by cable.</summary>
        static UC_MeterSet OpenTab(int tab)
        {
            var screen = App.Open<UC_MeterSet>(8);
            ((TabControl)screen.Controls.Find("tabControl1", true)[0]).SelectedIndex = tab;
            // The step 1/2 page is the first control on the selected tab page.
            var step12 = (UC_Step12)((TabControl)screen.Controls.Find("tabControl1", true)[0]).TabPages[tab].Controls[0];
            Control next = step12.Controls.Find("PB_Next", true)[0];
            // Next must lie within the step page's width and height.
            Assert.True(next.Right <= step12.Width && next.Bottom <= step12.Height, "Next lies outside the step page");
            Assert.Equal(new[] { MainForm.Default.rm.GetString("Msg_ComOK") }, Modal.Messages_Of(() => Modal.Click(step12, "PB_Next_Click")));
            return screen;
        }

        static string Message(Control page) => ((Label)Modal.Field(page, "lb_MSG")).Text;

        [Fact]
        public void Clearing_after_the_confirmation_empties_the_meter()
        {
            Meters.Attach("bg4238.txt");
            App.NewUserWithMeter("TD4238", PublicFunction.DB_ConWayShow.Cable);
            var screen = OpenTab(0);
            var page = App.Find<UC_ClearMeterRecord>(screen);

            // Answer is static. Yes answers the clear confirmation here, and the finally block
            // sets it back to No even if the press throws.
            Modal.Answer = DialogResult.Yes;
            try { Modal.Messages_Of(() => Modal.Press(page.PB_Next)); }
            finally { Modal.Answer = DialogResult.No; }

            Assert.Equal(0, Meters.Now.Count(1));
            Assert.Equal(MainForm.Default.rm.GetString("ClearData_Finish_Title"), Message(page));
        }

        [Fact]
        public void Setting_the_clock_sends_the_chosen_time()
        {
            Meters.Attach("bg4238.txt");
            App.NewUserWithMeter("TD4238", PublicFunction.DB_ConWayShow.Cable);
            var page = App.Find<UC_SetMeterTime>(OpenTab(1));
            page.DTP_Date.Value = new DateTime(2027, 5, 6);
            // Only this picker's time is used and the date comes from DTP_Date, so 2027/05/06 and
            // 13:14 combine into the clock checked below.
            page.DTP_Time.Value = new DateTime(2000, 1, 1, 13, 14, 0);

            Modal.Press(page.PB_Next);

            Assert.Equal(new DateTime(2027, 5, 6, 13, 14, 0), Meters.Now.Clock);
            Assert.Equal(MainForm.Default.rm.GetString("UpdateMeterTime_Finish"), Message(page));
        }

        static DataGridView Grid(UC_TargetSetting page) => (DataGridView)page.Controls.Find("dataGridView1", true)[0];

        [Fact]
        public void Targets_are_written_to_the_meter_and_profile_and_read_back_by_a_download()
        {
            Meters.Attach("bg4238.txt");
            string userNo = App.NewUserWithMeter("TD4238", PublicFunction.DB_ConWayShow.Cable);
            var page = App.Find<UC_TargetSetting>(OpenTab(2));
            // Cells 1 and 2 of row 0 hold the lower and upper limits, which reach meter target 0.
            Grid(page).Rows[0].Cells[1].Value = "82";
            Grid(page).Rows[0].Cells[2].Value = "168";
            Assert.Empty(Modal.Messages_Of(() => Modal.Click(page, "PB_Next_Click")));

            Assert.Equal(MainForm.Default.rm.GetString("TarRngToM_SaveOK"), Message(page));
            Assert.Equal(new[] { 82, 168 }, Meters.Now.Target(0));

            // A separate link and a one-record download read the targets back from the meter into
            // the stored profile.
            var link = new PCLinkLib_Connect();
            string port = "";
            Assert.True(link.Connect2Meter("000000000000", "TD4238", PublicFunction.DB_ConWayShow.Cable, ref port));
            DataTable dt = null;
            Modal.Messages_Of(() => link.DownLoad_And_ReadTarget(1, 1, ref dt));
            DataRow profile = PublicFunction.DB.getUserProfile(userNo);
            // The ketone upper limit stays 0.
            Assert.Equal(("82", "168", "0"), (profile["TargetBG_L"].ToString(), profile["TargetBG_U"].ToString(), profile["TargetKetone_U"].ToString()));
        }

        [Fact]
        public void A_lower_limit_above_the_upper_is_refused_and_a_meter_without_targets_says_so()
        {
            Meters.Attach("bg4238.txt");
            App.NewUserWithMeter("TD4238", PublicFunction.DB_ConWayShow.Cable);
            var page = App.Find<UC_TargetSetting>(OpenTab(2));
            Grid(page).Rows[0].Cells[1].Value = "200";
            Grid(page).Rows[0].Cells[2].Value = "100";
            // A lower limit of 200 above an upper of 100 is refused with one message. The meter
            // keeps its limits of 70 and 180.
            Assert.Equal(new[] { MainForm.Default.rm.GetString("MSG_Upper_Lower") }, Modal.Messages_Of(() => Modal.Click(page, "PB_Next_Click")));
            Assert.Equal(new[] { 70, 180 }, Meters.Now.Target(0));

            // Meters.Attach copies files from the example folder, so this one-reading file with
            // ProjectNo 4243 is written to the temp folder. It is attached by setting the variable
            // directly.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "_4243.txt");
            File.WriteAllLines(file, new[] { "ProjectNo=4243", "BG=1,2026/11/30,07:30,112,1,0,0" });
            Environment.SetEnvironmentVariable("TELDALOR_METER", file);
            App.NewUserWithMeter("TD4243", PublicFunction.DB_ConWayShow.Cable);
            page = App.Find<UC_TargetSetting>(OpenTab(2));
            Modal.Messages_Of(() => Modal.Click(page, "PB_Next_Click"));
            // For this model, writing targets ends with the not-supported text in the message
            // label.
            Assert.Equal(MainForm.Default.rm.GetString("WriteTargRngNoSupport"), Message(page));
        }
    }
}
