/*
 * Starts the application from an empty folder and checks what first start creates: the database
 * file, the settings, language and meter tables, the first user and the main window's menu. The
 * assembly-level attribute turns off parallel test runs, because every test uses the same static
 * state such as MainForm.Default and the PublicFunction tables.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Teldalor.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_on_an_empty_folder_creates_the_database_asks_for_a_user_and_builds_the_main_window()
        {
            // StartEmpty gets the user ID and name that first start asks for, and must report
            // success before the rest is checked.
            Assert.True(App.StartEmpty("U1", "First"));

            Assert.True(File.Exists(App.DbFile));
            Assert.Equal("111", PublicFunction.dt_SoftSetting.Rows[0]["DBVersion"].ToString());
            Assert.Equal(new[] { "en", "zh-TW" }, PublicFunction.dt_Lang.Rows.Cast<DataRow>().Select(r => r["LangResName"].ToString()));
            Assert.Equal(5, PublicFunction.dt_AllMeter.Rows.Count);
            Assert.Equal("U1", PublicFunction.dr_Now_UserProfile["UserID"].ToString());
            var captions = App.All<MenuItem>(MainForm.Default).Select(m => m.LabelStr).ToList();
            // The main window is expected to hold exactly seven menu items, one of them captioned
            // in the default language.
            Assert.Equal(7, captions.Count);
            Assert.Contains("BP chart", captions);
        }
    }
}
