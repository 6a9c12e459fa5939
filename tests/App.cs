using System.IO;
using System.Windows.Forms;

namespace Teldalor.Tests
{
    /// <summary>The program started once, as Main does, with a first user "U1".</summary>
    internal static class App
    {
        public static string DbFile => Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "TeldalorData", "Result.teldalor_sql");

        /// <summary>Starts on an empty folder, answering the first-user form with the given user.</summary>
        public static bool StartEmpty(string id = "U1", string name = "First")
        {
            File.Delete(DbFile);
            PublicFunction.dr_Now_UserProfile = null;
            bool ok = false;
            Modal.Run(() => ok = Program.Start(), f => AddUser((AddNewUser)f, id, name));
            return ok;
        }

        public static void Ensure()
        {
            if (PublicFunction.dt_SoftSetting == null || !File.Exists(DbFile)) StartEmpty();
        }

        public static void AddUser(AddNewUser form, string id, string name)
        {
            form.tb_UserID.Text = id;
            form.tb_UserName.Text = name;
            Modal.Click(form, "PB_Save_Click");
        }
    }
}
