/*
 * Exercises the software settings screen that App.Open shows as panel 9. Each test creates a user
 * with a meter, edits grid cells and presses Save through Modal. It then checks the messages
 * raised, the stored profile row, the shared application settings and the formats derived from
 * them. Because the settings object and the loaded language are shared by every test, the first
 * test restores the unit, the date format and the strings in its finally block.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Teldalor.Tests
{
    /// <summary>The software settings screen (panel 9) and its Save.</summary>
    public class SoftwareSetTests
    {
        /// <summary>
        /// xUnit builds a new instance for each Fact, so App.Ensure runs before every test in this
        /// class.
        /// </summary>
        public SoftwareSetTests() { App.Ensure(); }

        /// <summary>
        /// Find searches child controls recursively and takes the first match, so an unknown name
        /// throws instead of returning null.
        /// </summary>
        static DataGridView Grid(SoftwareSet screen, string name) => (DataGridView)screen.Controls.Find(name, true)[0];

        /// <summary>
        /// Invokes the private Save handler and returns the messages it raised, which the tests
        /// compare against resource strings.
        /// </summary>
        static System.Collections.Generic.List<string> Save(SoftwareSet screen) =>
            Modal.Messages_Of(() => Modal.Click(screen, "PB_Save_Click"));

        [Fact]
        public void Saving_stores_unit_date_format_and_meter_link_and_the_screens_follow()
        {
            var settings = global::My.Settings.Default;
            try
            {
                string userNo = App.NewUserWithMeter("TD4238", PublicFunction.DB_ConWayShow.Cable);
                var screen = App.Open<SoftwareSet>(9);
                // Writing "2" into both grids is what the asserts below expect to see stored as
                // GlucoseUnit and Date_Format.
                Grid(screen, "dataGridView1").Rows[0].Cells[1].Value = "2";
                Grid(screen, "DGV_personal").Rows[3].Cells[1].Value = "2";

                Assert.Equal(new[] { MainForm.Default.rm.GetString("SoftwareSet_SaveOK") }, Save(screen));

                DataRow profile = PublicFunction.DB.getUserProfile(userNo);
                // ConWay and MeterNo come from the cable connection and the TD4238 meter given
                // when the user was created, and Save keeps them.
                Assert.Equal(("2", "2", "1", "1"), (profile["GlucoseUnit"].ToString(), profile["Date_Format"].ToString(), profile["ConWay"].ToString(), profile["MeterNo"].ToString()));
                Assert.Equal((2, 2, "1"), (settings.GlucoseUnit, settings.DateFormat, settings.SConWay));
                // The stored format 2 must also reach the static format string the screens read,
                // and the test expects "MM/dd/yyyy".
                Assert.Equal("MM/dd/yyyy", MainForm.sDateFormat);
                // The test expects the same reading of 112 to be shown as "6.2 mmol/L" once the
                // unit is 2.
                Assert.Equal("6.2 mmol/L", PublicFunction.MP_Value("1", "0", "112", PublicFunction.ParasType.BG));

                // Reopened, each drop-down shows its stored item's name; opening one and choosing nothing keeps it.
                screen = App.Open<SoftwareSet>(9);
                var personal = Grid(screen, "DGV_personal");
                Assert.Equal(("MM/dd/yyyy", " mmol/L"), (personal.Rows[3].Cells[1].FormattedValue, Grid(screen, "dataGridView1").Rows[0].Cells[1].FormattedValue));
                // Entering the cell and ending the edit without picking an item must not clear the
                // stored date format, which the assert after the second Save checks.
                personal.CurrentCell = personal.Rows[3].Cells[1];
                personal.EndEdit();
                Save(screen);
                Assert.Equal("2", PublicFunction.DB.getUserProfile(userNo)["Date_Format"].ToString());
            }
            finally
            {
                // Puts both values back to 1 and saves them, so later tests start from the same
                // unit and date format whatever the asserts above did.
                settings.GlucoseUnit = 1;
                settings.DateFormat = 1;
                settings.Save();
                // Reloads the strings for the stored language, because the screens' text follows
                // the current resource set.
                MainForm.Default.setLocalResource(settings.SLang.ToString());
            }
        }

        [Fact]
        public void Switching_the_language_changes_the_strings_and_the_menu()
        {
            try
            {
                MainForm.Default.setLocalResource("4");
                Assert.Equal("血壓圖表", MainForm.Default.rm.GetString("Menu_BPChart"));
                Assert.Contains("血壓圖表", App.All<MenuItem>(MainForm.Default).Select(m => m.LabelStr));
            }
            finally
            {
                MainForm.Default.setLocalResource("3");
            }
            Assert.Equal("BP chart", MainForm.Default.rm.GetString("Menu_BPChart"));
        }

        [Fact]
        public void Saving_without_a_connection_way_is_refused()
        {
            Meters.Detach();
            App.NewUserWithMeter("TD4238", 0);
            var screen = App.Open<SoftwareSet>(9);
            Assert.Equal(new[] { MainForm.Default.rm.GetString("Msg_NotEmpty") }, Save(screen));
        }
    }
}
