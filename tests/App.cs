using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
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
            // As under Application.Run, awaits in the screens continue on this thread.
            if (!(SynchronizationContext.Current is WindowsFormsSynchronizationContext))
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            if (PublicFunction.dt_SoftSetting == null || !File.Exists(DbFile)) StartEmpty();
        }

        /// <summary>Pumps the message loop until the condition holds (at most 10 s).</summary>
        public static void Until(Func<bool> condition, int ms = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>Opens panel n from the shown main window, as its menu does, and returns the screen.</summary>
        public static T Open<T>(int n) where T : Control
        {
            MainForm.Default.Show();
            MainForm.Default.OpenPanel(n);
            Application.DoEvents();
            return Find<T>(MainForm.Default);
        }

        public static System.Collections.Generic.IEnumerable<T> All<T>(Control root) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                if (c is T t) yield return t;
                foreach (T inner in All<T>(c)) yield return inner;
            }
        }

        public static T Find<T>(Control root) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                if (c is T t) return t;
                T inner = Find<T>(c);
                if (inner != null) return inner;
            }
            return null;
        }

        /// <summary>A new current user whose profile names the meter and the connection.</summary>
        public static string NewUserWithMeter(string meterId, PublicFunction.DB_ConWayShow way, string mac = "000000000000")
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            // Reopening the shown screen for the new user closes the old one, whose grid may still
            // validate what was typed in it.
            Modal.Run(() => AddUser(new AddNewUser(AddNewUser.FType.AddUser), id, "User " + id));
            SaveMeter(meterId, way, mac);
            return PublicFunction.dr_Now_UserProfile["UserNo"].ToString();
        }

        /// <summary>Saves the meter and connection into the current user's profile, as the settings screen does.</summary>
        public static void SaveMeter(string meterId, PublicFunction.DB_ConWayShow way, string mac = "000000000000")
        {
            var profile = new DataTable();
            profile.Columns.Add("Name");
            profile.Columns.Add("Value");
            profile.Rows.Add("UserNo", PublicFunction.dr_Now_UserProfile["UserNo"]);
            profile.Rows.Add("MeterNo", PublicFunction.getMeterNo(meterId));
            profile.Rows.Add("ConWay", (int)way);
            profile.Rows.Add("MeterBLEMAC", mac);
            PublicFunction.SaveUserProfile(profile);
        }

        /// <summary>Chooses a user in the main window's selector, as a click on it does.</summary>
        public static void Choose(string userNo)
        {
            var combo = (ComboBox)Modal.Field(MainForm.Default, "cb_User");
            combo.SelectedIndex = combo.Items.Cast<DataRowView>().ToList().FindIndex(r => r["UserNo"].ToString() == userNo);
            Modal.Click(MainForm.Default, "cb_User_SelectionChangeCommitted");
        }

        /// <summary>Stores readings for a user as a download would: (days ago, time, kind, v1, v2, v3, meal slot).</summary>
        public static void Store(string userNo, params (int daysAgo, string time, int kind, double v1, double v2, double v3, int slot)[] readings)
        {
            foreach (var r in readings)
            {
                DataRow row = PublicFunction.DB.findData_MResult("where 1 = 0").NewRow();
                foreach (DataColumn c in row.Table.Columns) row[c] = 0;
                row["MDate"] = PublicFunction.DateTime2String_Date(DateTime.Today.AddDays(-r.daysAgo));
                row["MTime"] = r.time;
                row["PParasType"] = r.kind;
                row["PValue1"] = r.v1;
                row["PValue2"] = r.v2;
                row["PValue3"] = r.v3;
                row["PMeterSlotType"] = r.slot;
                row["MeterNo"] = 3;
                PublicFunction.AddRecoed2DB(row, userNo, "3", "2026/12/01 08:00:00");
            }
        }

        public static DataTable Readings(string userNo) =>
            PublicFunction.DB.findData_MResult("where UserNo = " + userNo + " order by MDate desc, MTime desc");

        public static void AddUser(AddNewUser form, string id, string name)
        {
            form.tb_UserID.Text = id;
            form.tb_UserName.Text = name;
            Modal.Click(form, "PB_Save_Click");
        }
    }
}
