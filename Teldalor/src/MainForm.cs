/*
 * Main window with a user selector, a column of menu items and a content panel that shows one
 * screen at a time. Other forms reach it through the shared Default instance for its resource
 * manager, the user list refresh and the screen switch. OpenPanel maps a screen number to a new
 * control, disposes the old one and stores the number in P_Panel, so that REflashCombo and a user
 * change rebuild the same screen for the user in PublicFunction.dr_Now_UserProfile.
 * setLocalResource changes the UI culture and date format, then reloads the captions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TeldaLor.BLE_PcLink.Connection;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows.Forms;

namespace Teldalor
{
    /// <summary>
    /// The main window: the user selector, the menu and the content panel that OpenPanel fills.
    /// </summary>
    public partial class MainForm : Form
    {
        private static MainForm defaultInstance;

        /// <summary>
        /// Built on first use and again whenever the last instance has been disposed, so every
        /// other form reaches the same live window.
        /// </summary>
        public static MainForm Default
        {
            get
            {
                if (defaultInstance == null || defaultInstance.IsDisposed)
                {
                    defaultInstance = new MainForm();
                }
                return defaultInstance;
            }
        }

        public static string APP_Title = "Teldalor";
        public static string sDateFormat = "yyyy/MM/dd";
        public static string sTimeFormat = "HH:mm";
        public static string APPLang = string.Empty;

        public static PCLinkMSChart.ChartColors MSChart_color = new PCLinkMSChart.ChartColors();
        public static PCLinkLib_Connect PCL_Connect = new PCLinkLib_Connect();
        public static BLEConnection BLE_win = new BLEConnection();

        //列出已配對、提供量測儀服務的 BLE 裝置, 不佔用 UI 執行緒
        public static async Task<List<BLEDeviceWatcher.TeldalorDevice>> getBLE_Device()
        {
            return await new BLEDeviceWatcher(BLE_win).FindDevicesAsync();
        }

        /// <summary>
        /// GetString without a culture argument uses the thread's CurrentUICulture, which
        /// setLocalResource changes.
        /// </summary>
        public ResourceManager rm = new ResourceManager("Teldalor.Strings", typeof(MainForm).Assembly);
        /// <summary>
        /// Number of the screen OpenPanel last opened, kept so that REflashCombo and a user change
        /// can reopen it; 0 means none.
        /// </summary>
        public int P_Panel;

        private Label lb_User;
        private ComboBox cb_User;
        private Button btn_AddUser;
        private Button btn_DeleteUser;
        private FlowLayoutPanel P_Body;
        private FlowLayoutPanel P_Menu;
        private Panel P_Content;
        //選單項目與其標題的資源名稱
        private MenuItem[] menuItems;
        /// <summary>
        /// MenuTypes and MenuKeys are read by the same index, so menu i gets type MenuTypes[i] and
        /// caption MenuKeys[i]; both must keep the same length and order.
        /// </summary>
        private static readonly MenuItem.MenuItemType[] MenuTypes =
        {
            MenuItem.MenuItemType.DownLoadData, MenuItem.MenuItemType.BGReport, MenuItem.MenuItemType.BPChar,
            MenuItem.MenuItemType.BPReport, MenuItem.MenuItemType.ThermoReport, MenuItem.MenuItemType.SetMeter,
            MenuItem.MenuItemType.SetSoftware
        };
        private static readonly string[] MenuKeys =
        {
            "Download", "Menu_BGReport", "Menu_BPChart", "Menu_BPReport", "Menu_ThermoReport", "Menu_SetMeter", "Menu_SetSoftware"
        };

        public MainForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            lb_User = new Label();
            cb_User = new ComboBox();
            btn_AddUser = new Button();
            btn_DeleteUser = new Button();
            P_Body = new FlowLayoutPanel();
            P_Menu = new FlowLayoutPanel();
            P_Content = new Panel();
            SuspendLayout();
            lb_User.Location = new Point(12, 16);
            lb_User.Size = new Size(150, 20);
            lb_User.TextAlign = ContentAlignment.MiddleRight;
            cb_User.DropDownStyle = ComboBoxStyle.DropDownList;
            cb_User.Location = new Point(170, 14);
            cb_User.Size = new Size(240, 24);
            cb_User.SelectionChangeCommitted += cb_User_SelectionChangeCommitted;
            btn_AddUser.Location = new Point(420, 12);
            btn_AddUser.Size = new Size(130, 28);
            btn_AddUser.Click += (s, e) => new AddNewUser(AddNewUser.FType.AddUser).ShowDialog();
            btn_DeleteUser.Location = new Point(556, 12);
            btn_DeleteUser.Size = new Size(130, 28);
            btn_DeleteUser.Click += (s, e) => new DeleteUser().ShowDialog();
            // The menu and the content panel grow when a screen is scaled larger than designed.
            P_Body.Location = new Point(8, 52);
            P_Body.AutoSize = true;
            P_Body.WrapContents = false;
            P_Menu.FlowDirection = FlowDirection.TopDown;
            P_Menu.WrapContents = false;
            P_Menu.AutoSize = true;
            P_Menu.MinimumSize = new Size(154, 0);
            menuItems = new MenuItem[MenuTypes.Length];
            for (int i = 0; i < MenuTypes.Length; i++)
            {
                menuItems[i] = new MenuItem();
                menuItems[i].ItemType = MenuTypes[i];
                P_Menu.Controls.Add(menuItems[i]);
            }
            P_Content.Size = new Size(718, 584);
            P_Content.BackColor = Color.FromArgb(46, 84, 140);
            ClientSize = new Size(896, 648);
            Controls.Add(lb_User);
            Controls.Add(cb_User);
            Controls.Add(btn_AddUser);
            Controls.Add(btn_DeleteUser);
            Controls.Add(P_Body);
            P_Content.MinimumSize = P_Content.Size;
            P_Content.AutoSize = true;
            P_Body.Controls.Add(P_Menu);
            P_Body.Controls.Add(P_Content);
            AutoSize = true;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = APP_Title;
            ResumeLayout(false);
            setCaptions();
        }

        /// <summary>
        /// Runs at the end of InitializeComponent and after each language change, reading every
        /// caption through rm.
        /// </summary>
        private void setCaptions()
        {
            lb_User.Text = rm.GetString("UserName");
            btn_AddUser.Text = rm.GetString("Button_AddUser");
            btn_DeleteUser.Text = rm.GetString("Delete_MSG");
            for (int i = 0; i < menuItems.Length; i++)
            {
                menuItems[i].LabelStr = rm.GetString(MenuKeys[i]);
                menuItems[i].ClearImage();
            }
        }

        //換成 LanguageName.AutoNo 的語系, 重新載入視窗文字與日期格式
        public void setLocalResource(string langNo)
        {
            // An empty name keeps the current culture, but the date format and captions are still
            // reloaded.
            string resName = PublicFunction.DB.getLangResName(langNo);
            if (resName != string.Empty)
            {
                APPLang = resName;
                CultureInfo culture = new CultureInfo(resName);
                // Setting the default as well makes threads started later use the same language.
                Thread.CurrentThread.CurrentUICulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = culture;
            }
            foreach (DataRow dr in PublicFunction.DB.getSoftwareSupportUnit(GetDBData.MeasureType.Date_Format).Rows)
            {
                // The last row matching the saved setting wins; with no match, sDateFormat keeps
                // its value.
                if (dr["Value"].ToString() == global::My.Settings.Default.DateFormat.ToString())
                {
                    sDateFormat = dr["Display"].ToString();
                }
            }
            setCaptions();
        }

        public void OpenPanel(int n)
        {
            Control panel;
            string userID = PublicFunction.dr_Now_UserProfile == null ? "" : PublicFunction.dr_Now_UserProfile["UserID"].ToString();
            switch (n)
            {
                case 1:
                    panel = new UC_DownLoad(userID);
                    break;
                case 4:
                    panel = new BGPrintReport();
                    break;
                case 6:
                    panel = new BPChartScatter();
                    break;
                case 7:
                    panel = new BPPrintReport();
                    break;
                case 8:
                    panel = new UC_MeterSet(userID);
                    break;
                case 9:
                    panel = new SoftwareSet();
                    break;
                case 13:
                    panel = new ThermoPrintReport();
                    break;
                // An unknown number returns before closePanel, so the open screen and P_Panel stay
                // as they were.
                default:
                    return;
            }
            closePanel();
            // The new screen is added only after the old ones are disposed and cleared, so the
            // panel holds one screen.
            P_Content.Controls.Add(panel);
            // A screen scaled smaller than designed still fills the panel.
            panel.MinimumSize = P_Content.MinimumSize;
            P_Panel = n;
        }

        //關閉內容區的畫面 (P_Panel 0: 沒有開啟的畫面)
        private void closePanel()
        {
            foreach (Control old in P_Content.Controls)
            {
                old.Dispose();
            }
            P_Content.Controls.Clear();
        }

        //重新載入使用者清單, 保留目前使用者(已刪除時改選第一位)
        public void REflashCombo()
        {
            // Remembers the current UserNo as text, because the profile rows are replaced below.
            string now = PublicFunction.dr_Now_UserProfile == null ? "" : PublicFunction.dr_Now_UserProfile["UserNo"].ToString();
            PublicFunction.dt_ALL_UserProfile = PublicFunction.getUserProfile_ALL();
            cb_User.DataSource = PublicFunction.dt_ALL_UserProfile;
            cb_User.DisplayMember = "UserName";
            cb_User.ValueMember = "UserNo";
            PublicFunction.dr_Now_UserProfile = null;
            foreach (DataRow dr in PublicFunction.dt_ALL_UserProfile.Rows)
            {
                // The first row is a fallback that a row with the remembered UserNo replaces: with
                // UserNo 1, 2 and 3 and "2" remembered, row 1 is taken, then row 2, and row 3
                // passes neither test.
                if (PublicFunction.dr_Now_UserProfile == null || dr["UserNo"].ToString() == now)
                {
                    PublicFunction.dr_Now_UserProfile = dr;
                }
            }
            // With no profiles left, nothing is selected and the open screen is left as it is.
            if (PublicFunction.dr_Now_UserProfile != null)
            {
                cb_User.SelectedValue = PublicFunction.dr_Now_UserProfile["UserNo"];
                if (P_Panel != 0)
                {
                    OpenPanel(P_Panel);
                }
                else
                {
                    closePanel();
                }
            }
        }

        private void cb_User_SelectionChangeCommitted(object sender, EventArgs e)
        {
            //重新讀取, 取得儲存後的設定
            PublicFunction.dr_Now_UserProfile = PublicFunction.DB.getUserProfile(cb_User.SelectedValue.ToString());
            if (P_Panel != 0)
            {
                OpenPanel(P_Panel);
            }
        }
    }
}
