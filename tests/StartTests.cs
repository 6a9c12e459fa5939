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
        public void Start_on_an_empty_folder_creates_the_database_and_the_main_window()
        {
            string db = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "TeldalorData", "Result.teldalor_sql");
            File.Delete(db);

            Assert.True(Program.Start());

            Assert.True(File.Exists(db));
            Assert.Equal("111", PublicFunction.dt_SoftSetting.Rows[0]["DBVersion"].ToString());
            Assert.Equal(new[] { "en", "zh-TW" }, PublicFunction.dt_Lang.Rows.Cast<DataRow>().Select(r => r["LangResName"].ToString()));
            Assert.Equal(5, PublicFunction.dt_AllMeter.Rows.Count);
            var captions = MainForm.Default.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<MenuItem>()).Select(m => m.LabelStr).ToList();
            Assert.Equal(7, captions.Count);
            Assert.Contains(MainForm.Default.rm.GetString("Menu_BPChart"), captions);
            Assert.Equal("BP chart", MainForm.Default.rm.GetString("Menu_BPChart"));
        }
    }
}
