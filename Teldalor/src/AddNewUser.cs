/*
 * Collects a new user profile, stores it and makes it the current user of the main window.
 * InitializeComponent lays six fields out beside matching labels, and ResourceText fills their
 * captions and the gender list at Load. PB_Save_Click checks the ID and name, writes the fields
 * and the current settings as name/value rows through PublicFunction.DB.InsertUserProfile, reloads
 * all profiles and picks the newest. The saved flag decides at closing whether an InitialApp
 * dialog ends the program.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Teldalor
{
    /// <summary>
    /// Adds a user profile. InitialApp is the first user the program needs: closing it without a
    /// saved user ends the program.
    /// </summary>
    public class AddNewUser : Form
    {
        public enum FType
        {
            InitialApp,
            AddUser
        }

        private FType type;
        /// <summary>
        /// Becomes true only after InsertUserProfile succeeds; AddNewUser_FormClosed reads it.
        /// </summary>
        private bool saved;

        internal PictureBox PB_Save;
        internal PictureBox PB_Cancel;
        private ToolTip TT_AddUser;
        private Panel panel1;
        private Label label1;
        internal TextBox tb_UserID;
        internal TextBox tb_UserName;
        internal DateTimePicker dtp_Birthday;
        internal ComboBox cb_Gender;
        internal NumericUpDown nud_Height;
        internal NumericUpDown nud_Weight;
        /// <summary>
        /// Captions in the order of the fields array in InitializeComponent and of the keys in
        /// ResourceText, so index 4 is height and index 5 is weight.
        /// </summary>
        private Label[] labels;

        public AddNewUser(FType type)
        {
            this.type = type;
            InitializeComponent();
        }

        /// <summary>
        /// Row i of the panel sits at y = 48 + i * 30, so the sixth row (i = 5) is at 198 and,
        /// being 24 high, ends at 222, inside the panel's height of 244.
        /// </summary>
        private void InitializeComponent()
        {
            TT_AddUser = new ToolTip();
            PB_Save = new PictureBox();
            PB_Cancel = new PictureBox();
            panel1 = new Panel();
            label1 = new Label();
            tb_UserID = new TextBox();
            tb_UserName = new TextBox();
            dtp_Birthday = new DateTimePicker();
            cb_Gender = new ComboBox();
            nud_Height = new NumericUpDown();
            nud_Weight = new NumericUpDown();
            SuspendLayout();
            PB_Save.Cursor = Cursors.Hand;
            PB_Save.Image = global::My.Resources.Resources.Button_Save;
            PB_Save.Location = new Point(453, 436);
            PB_Save.Size = new Size(101, 50);
            PB_Save.SizeMode = PictureBoxSizeMode.StretchImage;
            PB_Save.Click += PB_Save_Click;
            PB_Save.MouseEnter += (s, e) => PB_Save.Image = global::My.Resources.Resources.Button_Save_Select;
            PB_Save.MouseDown += (s, e) => PB_Save.Image = global::My.Resources.Resources.Button_Save_Enter;
            PB_Save.MouseLeave += (s, e) => PB_Save.Image = global::My.Resources.Resources.Button_Save;
            PB_Cancel.Cursor = Cursors.Hand;
            PB_Cancel.Image = global::My.Resources.Resources.Button_Cancel;
            PB_Cancel.Location = new Point(560, 436);
            PB_Cancel.Size = new Size(101, 50);
            PB_Cancel.SizeMode = PictureBoxSizeMode.StretchImage;
            PB_Cancel.Click += (s, e) => Close();
            PB_Cancel.MouseEnter += (s, e) => PB_Cancel.Image = global::My.Resources.Resources.Button_Cancel_Select;
            PB_Cancel.MouseDown += (s, e) => PB_Cancel.Image = global::My.Resources.Resources.Button_Cancel_Enter;
            PB_Cancel.MouseLeave += (s, e) => PB_Cancel.Image = global::My.Resources.Resources.Button_Cancel;
            panel1.BackColor = SystemColors.Window;
            panel1.Location = new Point(25, 162);
            panel1.Size = new Size(650, 244);
            label1.AutoSize = true;
            label1.Font = new Font("Arial", 14.25F);
            label1.Location = new Point(52, 10);
            panel1.Controls.Add(label1);
            Control[] fields = { tb_UserID, tb_UserName, dtp_Birthday, cb_Gender, nud_Height, nud_Weight };
            labels = new Label[fields.Length];
            for (int i = 0; i < fields.Length; i++)
            {
                labels[i] = new Label();
                labels[i].Location = new Point(56, 48 + i * 30);
                labels[i].Size = new Size(180, 24);
                labels[i].TextAlign = ContentAlignment.MiddleRight;
                fields[i].Location = new Point(246, 48 + i * 30);
                fields[i].Size = new Size(250, 24);
                panel1.Controls.Add(labels[i]);
                panel1.Controls.Add(fields[i]);
            }
            dtp_Birthday.Format = DateTimePickerFormat.Custom;
            dtp_Birthday.CustomFormat = MainForm.sDateFormat;
            dtp_Birthday.Value = new DateTime(1970, 1, 1);
            cb_Gender.DropDownStyle = ComboBoxStyle.DropDownList;
            nud_Height.DecimalPlaces = 1;
            nud_Height.Maximum = 300;
            nud_Weight.DecimalPlaces = 1;
            nud_Weight.Maximum = 500;
            BackgroundImage = global::My.Resources.Resources.pop_window;
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = new Size(700, 525);
            Controls.Add(panel1);
            Controls.Add(PB_Save);
            Controls.Add(PB_Cancel);
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            Load += AddNewUser_Load;
            FormClosed += AddNewUser_FormClosed;
            ResumeLayout(false);
        }

        /// <summary>
        /// Runs at Load because the corner arcs use the form's final Width and Height; the
        /// top-right arc starts 30 pixels left of the right edge.
        /// </summary>
        private void AddNewUser_Load(object sender, EventArgs e)
        {
            ResourceText();
            // The same rounded outline as DeleteUser.
            GraphicsPath gp = new GraphicsPath();
            gp.AddArc(0, 0, 30, 30, 180, 90);
            gp.AddArc(Width - 30, 0, 30, 30, 270, 90);
            gp.AddArc(Width - 30, Height - 30, 30, 30, 0, 90);
            gp.AddArc(0, Height - 30, 30, 30, 90, 90);
            gp.CloseAllFigures();
            Region = new Region(gp);
        }

        private void ResourceText()
        {
            System.Resources.ResourceManager rm = MainForm.Default.rm;
            Text = MainForm.APP_Title;
            label1.Text = rm.GetString("Button_AddUser");
            string[] keys = { "UserProfile_UserID", "UserName", "UserProfile_Birthday", "UserProfile_Sex", "UserProfile_Height", "UserProfile_Weight" };
            for (int i = 0; i < keys.Length; i++)
            {
                labels[i].Text = rm.GetString(keys[i]);
            }
            // ResourceText runs once, at Load; a second call would add the units and the gender
            // items again.
            labels[4].Text += " (" + rm.GetString("HeightUnit_cm") + ")";
            labels[5].Text += " (" + rm.GetString("WeightUnit_kg") + ")";
            cb_Gender.Items.AddRange(new object[] { rm.GetString("Sex_M"), rm.GetString("Sex_F") });
            // Gender is saved as this index, so the order male then female fixes the stored values
            // 0 and 1.
            cb_Gender.SelectedIndex = 0;
            TT_AddUser.SetToolTip(PB_Save, rm.GetString("Save"));
            TT_AddUser.SetToolTip(PB_Cancel, rm.GetString("Button_Cancel"));
        }

        private void PB_Save_Click(object sender, EventArgs e)
        {
            // UserID keys the database queries, so neither it nor the name may be empty.
            if (tb_UserID.Text.Trim() == string.Empty || tb_UserName.Text.Trim() == string.Empty)
            {
                MessageBox.Show(MainForm.Default.rm.GetString("Msg_NotEmpty"), MainForm.APP_Title);
                return;
            }
            // The profile also stores the program's current language, unit and date format
            // settings, as text taken at this moment.
            global::My.Settings s = global::My.Settings.Default;
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("Value", typeof(string));
            dt.Rows.Add("UserID", tb_UserID.Text.Trim());
            dt.Rows.Add("UserName", tb_UserName.Text.Trim());
            dt.Rows.Add("Birthday", PublicFunction.DateTime2String_Date(dtp_Birthday.Value));
            dt.Rows.Add("Gender", cb_Gender.SelectedIndex.ToString());
            // The invariant culture keeps '.' as the decimal sign whatever the UI language, so
            // 172.5 is never stored as 172,5.
            dt.Rows.Add("Height", nud_Height.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            dt.Rows.Add("Weight", nud_Weight.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            dt.Rows.Add("LanguageNo", s.SLang.ToString());
            dt.Rows.Add("HeightUnit", s.SHeightUnit.ToString());
            dt.Rows.Add("WeightUnit", s.SWeightUnit.ToString());
            dt.Rows.Add("Date_Format", s.DateFormat.ToString());
            dt.Rows.Add("GlucoseUnit", s.GlucoseUnit.ToString());
            dt.Rows.Add("KetoneUnit", s.KetoneUnit.ToString());
            dt.Rows.Add("CHOLUnit", s.CHOLUnit.ToString());
            dt.Rows.Add("UAUnit", s.UAUnit.ToString());
            dt.Rows.Add("LactateUnit", s.LactateUnit.ToString());
            dt.Rows.Add("HbUnit", s.HbUnit.ToString());
            dt.Rows.Add("HCTUnit", s.HCTUnit.ToString());
            dt.Rows.Add("BPUnit", s.SBPUnit.ToString());
            dt.Rows.Add("IRTUnit", s.SThermoUnit.ToString());
            if (!PublicFunction.DB.InsertUserProfile(dt))
            {
                MessageBox.Show(MainForm.Default.rm.GetString("SoftwareSet_SaveFail"), MainForm.APP_Title);
                return;
            }
            saved = true;
            // The new row has the highest UserNo; REflashCombo keeps it as the current user.
            PublicFunction.dt_ALL_UserProfile = PublicFunction.getUserProfile_ALL();
            DataRow newest = null;
            // Compares UserNo as numbers, so a profile numbered 10 wins over one numbered 9, which
            // a text comparison would reverse.
            foreach (DataRow dr in PublicFunction.dt_ALL_UserProfile.Rows)
            {
                if (newest == null || Convert.ToInt64(dr["UserNo"]) > Convert.ToInt64(newest["UserNo"]))
                {
                    newest = dr;
                }
            }
            PublicFunction.dr_Now_UserProfile = newest;
            MainForm.Default.REflashCombo();
            Close();
        }

        private void AddNewUser_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Cancel also closes through Close, so leaving the first-run dialog without a saved
            // user ends the application.
            if (type == FType.InitialApp && !saved)
            {
                Application.Exit();
            }
        }
    }
}
