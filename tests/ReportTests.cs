/*
 * Stores readings for a new user, opens a report screen and presses OK, then checks what the
 * report viewer receives. Report runs the click under Modal, which hands the modal viewer to a
 * callback. The callback reads the viewer's private header table and data set, checks that the
 * page fits and scrolls, and closes it. The header's first row holds counts, averages and
 * percentages, and table 1 of the data set lists the readings.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Teldalor.Tests
{
    /// <summary>The three report screens (panels 4, 7, 13): what their OK hands to the report viewer.</summary>
    public class ReportTests
    {
        public ReportTests() { App.Ensure(); }

        /// <summary>Clicks the screen's OK and returns the viewer's header row and data.</summary>
        static (DataRow header, DataSet data) Report(Control screen)
        {
            DataTable header = null;
            DataSet data = null;
            // The click does not return while the viewer is open, so the callback must close it.
            Modal.Run(() => Modal.Click(screen, "PB_OK_Click"), f =>
            {
                header = (DataTable)Modal.Field(f, "header");
                data = (DataSet)Modal.Field(f, "data");
                Assert.NotNull(((ReportViewerForm)f).Page);
                var scroll = f.Controls.OfType<Panel>().Single();
                var page = (PictureBox)Modal.Field(f, "picture");
                Assert.True(f.ClientRectangle.Contains(scroll.Bounds), "the page area overruns the window");
                // Scrolling by the page height must bring the page's bottom into the panel's
                // visible area.
                scroll.AutoScrollPosition = new System.Drawing.Point(0, page.Height);
                Assert.InRange(page.Bottom, 0, scroll.ClientSize.Height);
                f.Close();
            });
            return (header.Rows[0], data);
        }

        [Fact]
        public void The_BP_report_counts_readings_against_the_targets_and_lists_them_newest_first()
        {
            string userNo = App.NewUserWithMeter("TD3128", PublicFunction.DB_ConWayShow.Cable);
            // Three systolic values, 120, 150 and 85, taken three, two and one day ago.
            App.Store(userNo, (3, "08:00", 1, 120, 80, 70, 0), (2, "08:00", 1, 150, 95, 72, 0), (1, "08:00", 1, 85, 55, 65, 0));
            var (h, data) = Report(App.Open<BPPrintReport>(7));

            Assert.Equal(PublicFunction.dr_Now_UserProfile["UserID"].ToString(), h["UserID"].ToString());
            // All three readings count in S_N1, and one falls in each of the other three groups.
            Assert.Equal(new[] { "3", "1", "1", "1" }, new[] { "S_N1", "S_N2", "S_N3", "S_N4" }.Select(c => h[c].ToString()));
            // (120 + 150 + 85) / 3 = 118.33. One reading of three gives S_P2 = 33.3 percent.
            Assert.Equal("118.33", h["S_AVG1"].ToString());
            Assert.Equal("33.3", h["S_P2"].ToString());
            // Rows run newest first: 85 from one day ago, then 150, then 120. The first word of
            // M_Value1 is the value.
            Assert.Equal(new[] { "85", "150", "120" }, data.Tables[1].Rows.Cast<DataRow>().Select(r => r["M_Value1"].ToString().Split(' ')[0]));
        }

        [Fact]
        public void A_BG_report_narrowed_to_one_meal_slot_counts_only_that_slot()
        {
            string userNo = App.NewUserWithMeter("TD4238", PublicFunction.DB_ConWayShow.Cable);
            App.Store(userNo, (1, "07:00", 0, 100, 0, 0, 1), (1, "12:30", 0, 200, 0, 0, 2), (2, "07:10", 0, 60, 0, 0, 1));
            var screen = App.Open<BGPrintReport>(4);
            // Narrowing to one meal slot leaves two of the three readings and drops the 200.
            App.Find<BGDataCondition>(screen).SlotComboBox1.ComboBox1.SelectedValue = (int)PublicFunction.MeterSlotType.AC;
            var (h, data) = Report(screen);

            Assert.Equal(new[] { "2", "0", "1", "1" }, new[] { "N1", "N2", "N3", "N4" }.Select(c => h[c].ToString()));
            Assert.Equal(2, data.Tables[1].Rows.Count);
        }

        [Fact]
        public void A_thermometer_chart_point_names_its_second_reading_and_unit()
        {
            string userNo = App.NewUserWithMeter("TD1261", PublicFunction.DB_ConWayShow.Cable);
            App.Store(userNo, (1, "07:00", 2, 366, 220, 0, 0));
            // Builds the thermometer chart points from the stored rows without opening a screen.
            var point = new Record2CarolChart().setSource2IRT(App.Readings(userNo)).retList[0];
            Assert.Equal((MainForm.Default.rm.GetString("Site_0"), PublicFunction.getUnitString(global::My.Settings.Default.SThermoUnit)), (point.sShowSName, point.sShowSUnit));
        }

        [Fact]
        public void An_empty_date_range_gives_zero_counts()
        {
            string userNo = App.NewUserWithMeter("TD1261", PublicFunction.DB_ConWayShow.Cable);
            App.Store(userNo, (1, "07:00", 2, 366, 220, 0, 0));
            var screen = App.Open<ThermoPrintReport>(13);
            var condition = App.Find<BPDataCondition>(screen);
            // A range in 2001 holds none of the readings, so the count is zero and the list is
            // empty.
            condition.DTP_BGFrom.Value = new DateTime(2001, 1, 1);
            condition.DTP_BGTo.Value = new DateTime(2001, 1, 31);
            var (h, data) = Report(screen);

            Assert.Equal("0", h["N1"].ToString());
            Assert.Empty(data.Tables[1].Rows);
        }
    }
}
