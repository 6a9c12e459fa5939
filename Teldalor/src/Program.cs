/*
 * Starts the Windows Forms app. Start prepares the database and the shared tables, asks for a
 * first user when none exists, and Main shows MainForm.Default only if at least one user exists
 * afterwards.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Teldalor
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (Start())
            {
                Application.Run(MainForm.Default);
            }
        }

        //建立缺少的資料庫, 載入共用資料表, 套用語系與日期格式
        internal static bool Start()
        {
            string dir = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "TeldalorData");
            if (!PublicFunction.DB.DBExists())
            {
                // The schema script is read only when no database exists, from TeldalorData beside
                // the executable; a missing file makes File.ReadAllText throw.
                PublicFunction.DB.CreateDB(File.ReadAllText(Path.Combine(dir, "schema.sql")));
            }
            PublicFunction.dt_SoftSetting = PublicFunction.DB.getSoftwareSettingALL();
            PublicFunction.dt_Lang = PublicFunction.DB.getLanguageNameALL();
            PublicFunction.dt_AllMeter = PublicFunction.DB.getMeterInfo();
            MainForm.Default.setLocalResource(global::My.Settings.Default.SLang.ToString());
            MainForm.Default.REflashCombo();
            if (PublicFunction.getUserCount() <= 0)
            {
                new AddNewUser(AddNewUser.FType.InitialApp).ShowDialog();
            }
            // Counted again after the dialog, so closing it without adding a user makes Main skip
            // Application.Run.
            return PublicFunction.getUserCount() > 0;
        }
    }
}
