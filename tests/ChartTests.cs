/*
 * Drives the blood pressure chart screen and checks the chart it builds. Readings stored for a new
 * user are read back from the chart's private series list by reflection, so the tests check
 * plotted coordinates rather than pixels. Choosing another grouping and pressing OK replaces the
 * chart with a by-time or by-week variant, and each later check finds the current chart again. The
 * first test changes static format and unit settings that later tests also see, and sets them back
 * in a finally block.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PCLinkMSChart;
using Xunit;

namespace Teldalor.Tests
{
    /// <summary>The blood pressure chart screen (panel 6) and the chart library under it.</summary>
    public class ChartTests
    {
        public ChartTests() { App.Ensure(); }

        static BPChartScatter OpenWithReadings()
        {
            string userNo = App.NewUserWithMeter("TD3128", PublicFunction.DB_ConWayShow.Cable);
            // The first value of each tuple is how many days ago the reading was taken, as the x
            // checks below confirm. The reading 40 days back falls outside the range the screen
            // opens with, so two points are plotted.
            App.Store(userNo, (1, "08:00", 1, 120, 80, 70, 0), (3, "20:30", 1, 135, 88, 74, 0), (40, "09:00", 1, 150, 95, 80, 0));
            return App.Open<BPChartScatter>(6);
        }

        /// <summary>The (x, y) points of each series the chart on the screen draws.</summary>
        static PointF[][] Points(Control screen)
        {
            var chart = App.Find<ChartBase>(screen);
            // Series sit in a private field, and each item exposes a public Points list, so both
            // are read by reflection. Renaming either field breaks every chart check.
            var series = (IEnumerable)typeof(ChartBase).GetField("series", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(chart);
            return series.Cast<object>().Select(s => ((System.Collections.Generic.List<PointF>)s.GetType().GetField("Points").GetValue(s)).ToArray()).ToArray();
        }

        static void Group(BPChartScatter screen, int index)
        {
            App.Find<BPChartGroupComboBox>(screen).ComboBox1.SelectedIndex = index;
            Modal.Click(screen, "PB_OK_Click");
        }

        [Fact]
        public void The_chart_holds_last_months_readings_in_the_users_unit_by_day_time_and_week()
        {
            var settings = global::My.Settings.Default;
            settings.SBPUnit = 64;
            MainForm.sDateFormat = "dd/MM/yyyy";
            try
            {
                var screen = OpenWithReadings();
                PointF[][] byDay = Points(screen);
                // Series 0 holds the systolic values, and with the unit set to 64 the readings 120
                // and 135 are drawn as 16 and 18. Series 2 holds the pulse values 70 and 74
                // unchanged.
                Assert.Equal(new[] { 16f, 18f }, byDay[0].Select(p => p.Y).OrderBy(y => y));
                Assert.Equal(new[] { 70f, 74f }, byDay[2].Select(p => p.Y).OrderBy(y => y));
                DateTime from = App.Find<BPDataCondition>(screen).DTP_BGFrom.Value.Date;
                // X is the number of days since the range start plus the hour as a fraction of a
                // day. With the start 30 days back, a reading one day ago at 08:00 gives 29 + 8/24
                // ≈ 29.33.
                Func<int, float, float> at = (daysAgo, hour) => (float)(DateTime.Today.AddDays(-daysAgo) - from).TotalDays + hour / 24f;
                Assert.Equal(new[] { at(3, 20.5f), at(1, 8) }, byDay[0].Select(p => p.X).OrderBy(x => x));
                var chart = Assert.IsType<PressureLinearTrend>(App.Find<ChartBase>(screen));
                // Date gridlines stand at the start of a day; the legend stands right of every reading.
                Assert.All(chart.Gridlines(), x => Assert.Equal(Math.Floor(x), x));
                using (Graphics g = chart.CreateGraphics())
                {
                    PointF legend;
                    Assert.True(chart.Layout(g, out legend).Right < legend.X, "the legend overlaps the plot");
                }

                // Index 1 gives the by-time chart, whose X is the hour of day alone, so 20:30
                // becomes 20.5.
                Group(screen, 1);
                Assert.IsType<PressureLinearTrendByTime>(App.Find<ChartBase>(screen));
                Assert.Equal(new[] { 8f, 20.5f }, Points(screen)[0].Select(p => p.X).OrderBy(x => x));

                Group(screen, 2);
                Assert.IsType<PressureLinearTrendByWeek>(App.Find<ChartBase>(screen));
                // Maps DayOfWeek, where Sunday is 0, to Monday 0 through Sunday 6. A Sunday gives
                // (0 + 6) % 7 = 6 and a Monday gives (1 + 6) % 7 = 0. The reading from one day ago
                // must land on that weekday.
                int weekday = ((int)DateTime.Today.AddDays(-1).DayOfWeek + 6) % 7;
                Assert.Contains(Points(screen)[0], p => (int)p.X == weekday);
            }
            finally
            {
                // Both values are static, so they are set back here even when an assertion above
                // fails.
                MainForm.sDateFormat = "yyyy/MM/dd";
                settings.SBPUnit = 32;
            }
        }

        [Fact]
        public void A_start_date_after_the_end_is_refused()
        {
            var screen = OpenWithReadings();
            var condition = App.Find<BPDataCondition>(screen);
            condition.DTP_BGFrom.Value = DateTime.Today;
            condition.DTP_BGTo.Value = DateTime.Today.AddDays(-5);
            // With the start five days after the end, OK must show exactly one message, the range
            // error.
            Assert.Equal(new[] { MainForm.Default.rm.GetString("DateRangeWrong") }, Modal.Messages_Of(() => Modal.Click(screen, "PB_OK_Click")));
        }

        [Fact]
        public void The_image_of_a_chart_with_readings_differs_from_an_empty_ones()
        {
            Func<bool, byte[]> image = withReadings =>
            {
                // Builds the chart directly from formats and colors, without opening a screen.
                var chart = new PressureLinearTrend("yyyy/MM/dd", "HH:mm", new ChartColors());
                if (withReadings) chart.BPDataList = new System.Collections.Generic.List<BPDataStruct> { new BPDataStruct { mDate = "2026/12/01", mTime = "08:00", SysValue = 120, DiaValue = 80, HRValue = 70, hasValue = true } };
                // The range 2026/11/20 to 2026/12/05 contains the one reading dated 2026/12/01, so
                // only the chart with readings has a point to draw.
                chart.ExeQuery(new DateTime(2026, 11, 20), new DateTime(2026, 12, 5), MPUnitEnum.BP_mmHg_HeartRate_BPM_Range, "mmHg", "bpm", true);
                return chart.getImage();
            };
            byte[] empty = image(false), full = image(true);
            // The first four bytes must match a fixed signature, and the two images must then
            // differ.
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, full.Take(4));
            Assert.NotEqual(empty, full);
        }
    }
}
