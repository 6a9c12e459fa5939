/*
 * Forms the download page of the wizard: a combo box for how many records to fetch, and a grid
 * listing the fetched records. The owning control calls UpdateCombox with the meter ID first,
 * because that sets sMeterID and sMeterNo, which ShowData relies on. It then reads DownloadCount,
 * hides the grid with noShow_DGView and passes the downloaded table to ShowData. ShowData turns
 * each record into display text according to its measurement type, stores each new record through
 * PublicFunction, and adds a numbered grid row for those it can display.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

namespace Teldalor
{
    public class UC_Download_Step3 : System.Windows.Forms.UserControl    
    {
        public UC_Download_Step3()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The heading is the localized "Step" text followed by the digit 3.
        /// </summary>
        private void UC_Download_Step3_Load(object sender, EventArgs e)
        {
            // 介面語言
            Label8.Text = MainForm.Default.rm.GetString("Step") + "3";
            lb_DownloadCount.Text = MainForm.Default.rm.GetString("DownLoad_Step3_Label");
        }
        /// <summary>
        /// Set only by UpdateCombox. sMeterNo is what PublicFunction.getMeterNo returns for the ID,
        /// and it is passed to every value-formatting and database call in ShowData.
        /// </summary>
        string sMeterID = "", sMeterNo = "";
        /// <summary>
        /// Replaces the designer's list with counts for this meter. The two IDs checked below get
        /// only 1, 5 and 10; every other meter also gets 20 to 100 and the localized "all" entry.
        /// The drop-down is widened to fit its items, measured with a Graphics created for this
        /// control and disposed afterwards.
        /// </summary>
        internal void UpdateCombox(string MeterID)
        {
            sMeterID = MeterID;
            sMeterNo = PublicFunction.getMeterNo(sMeterID);

            CBox1.Items.Clear();
            CBox1.Items.Add("1");
            CBox1.Items.Add("5");
            CBox1.Items.Add("10");
            if (MeterID != "TD1261" && MeterID != "TD1119")
            {
                CBox1.Items.Add("20");
                CBox1.Items.Add("30");
                CBox1.Items.Add("50");
                CBox1.Items.Add("100");
                CBox1.Items.Add(MainForm.Default.rm.GetString("RAll"));
            }
            // The grid stays hidden until ShowData has rows to show.
            DGView1.Visible = false;
            Graphics g = this.CreateGraphics();
            CBox1.DropDownWidth = PublicFunction.getComboboxDropDownWidth(this.CBox1, g);
            g.Dispose();
        }
        /// <summary>
        /// Turns the combo text into a record count. The localized "all" entry gives 2000, digits
        /// give their value and empty text gives 0. Text that fails to parse, or is outside the
        /// Int16 range, throws inside the try and also gives 0, which the caller treats as no
        /// choice. Example: "50" gives 50, "" gives 0.
        /// </summary>
        internal int DownloadCount()
        {
            int iCount = 0;
            try
            {
                if (CBox1.Text == MainForm.Default.rm.GetString("RAll"))
                {
                    iCount = 2000;
                }
                else if (CBox1.Text.Trim() != "")
                {
                    // Parsed as Int32 and then narrowed to Int16, so only values up to 32767 get
                    // through.
                    iCount = Convert.ToInt16(Convert.ToInt32(this.CBox1.Text));
                }
            }
            catch { }
            return iCount;
        }
        /// <summary>
        /// Fills the grid from the downloaded table and saves each record not already stored for
        /// the current user and meter. On a null or empty table the grid is only cleared and stays
        /// hidden, because the caller hides it before downloading. The columns are number, date,
        /// time, main value, second value and state.
        /// </summary>
        internal void ShowData(DataTable DT)
        {
            DGView1.Rows.Clear();
            if (DT == null) return;
            if (DT.Rows.Count == 0) return;

            DGView1.ReadOnly = true;
            DGView1.AllowUserToAddRows = false;
            DGView1.AllowUserToDeleteRows = false;
            DGView1.RowHeadersVisible = false;

            // Setting ColumnCount on each call gives six text columns, which are then named from
            // the resource strings.
            DGView1.ColumnCount = 6;
            DGView1.Columns[0].Name = MainForm.Default.rm.GetString("DownLoad_DataGridView_NO");
            DGView1.Columns[1].Name = MainForm.Default.rm.GetString("Date");
            DGView1.Columns[2].Name = MainForm.Default.rm.GetString("Time");
            DGView1.Columns[3].Name = MainForm.Default.rm.GetString("DownLoad_DataGridView_Value");
            DGView1.Columns[4].Name = MainForm.Default.rm.GetString("MPShow_HCT");
            DGView1.Columns[5].Name = MainForm.Default.rm.GetString("DownLoad_DataGridView_State");

            DGView1.Columns[0].FillWeight = 20;
            DGView1.Columns[1].FillWeight = 50;
            DGView1.Columns[2].FillWeight = 40;
            DGView1.Columns[3].FillWeight = 100;
            DGView1.Columns[4].FillWeight = 40;
            DGView1.Columns[5].FillWeight = 40;

            // When the language code contains "el", smaller fixed weights are used and the per-row
            // auto resize further down is skipped.
            if (MainForm.APPLang.Contains("el"))
            {
                DGView1.Columns[0].FillWeight = 10;
                DGView1.Columns[1].FillWeight = 15;
                DGView1.Columns[2].FillWeight = 10;
                DGView1.Columns[3].FillWeight = 20;
                DGView1.Columns[4].FillWeight = 15;
                DGView1.Columns[5].FillWeight = 15;
            }

            // The date column holds DateTime values and shows them in the app's date format.
            DGView1.Columns[1].DefaultCellStyle.Format = MainForm.sDateFormat;

            // These two meters also get the short count list in UpdateCombox; for them the
            // second-value column is hidden.
            if (sMeterID == "TD1261" || sMeterID == "TD1119")
            {
                DGView1.Columns[4].Visible = false;
            }
            else
            {
                DGView1.Columns[4].Visible = true;
            }
            DGView1.Visible = true;
            int iNum = 0;
            foreach (DataRow drDA in DT.Rows)
            {
                string NoText, MeasureTime, strText1 = "", strText2 = "", DataState = "";
                DateTime TestDatetime;

                // Import time stamp passed to AddRecoed2DB, in the form yyyy/MM/dd HH:mm:ss. It is
                // rebuilt for each record, and each part reads DateTime.Now separately.
                string ImportDummyTime = DateTime.Now.Year + "/"
                    + DateTime.Now.Month.ToString("00") + "/"
                    + DateTime.Now.Day.ToString("00") + " "
                    + DateTime.Now.Hour.ToString("00") + ":"
                    + DateTime.Now.Minute.ToString("00") + ":"
                    + DateTime.Now.Second.ToString("00");

                // The date is parsed into a DateTime for the grid, and the time is reformatted
                // with the app's time format.
                TestDatetime = PublicFunction.string2DateTime_Date(drDA["MDate"].ToString());
                MeasureTime = PublicFunction.TimeFormat(drDA["MTime"].ToString(), MainForm.sTimeFormat);
                strText1 = ""; strText2 = "";
                DataState = "";

                // The parameter type decides how strText1 (main column) and strText2 (second
                // column) are built. For a type not listed here strText1 stays empty, so the
                // record is still stored but gets no grid row.
                switch (Convert.ToInt16(drDA["PParasType"].ToString()))
                {
                    case (int)PublicFunction.ParasType.BG:
                        strText1 = PublicFunction.getParasTypeName(Convert.ToInt16(drDA["PParasType"]),
                            Convert.ToInt16(drDA["PParasSubType"])) + ":";

                        // The status decides what follows the type name: the formatted value when
                        // normal, and the localized low or high text for those states. Any other
                        // status blanks strText1, which keeps the record out of the grid.
                        switch (Convert.ToInt16(drDA["PMeasuredStatus"].ToString()))
                        {
                            case (int)PublicFunction.ext_falg.eNormal:
                                strText1 += (PublicFunction.MP_Value(sMeterNo, drDA["PParasSubType"].ToString()
                                    , drDA["PValue1"], (PublicFunction.ParasType)Convert.ToInt16(drDA["PParasType"].ToString())));
                                break;

                            case (int)PublicFunction.ext_falg.eLow:
                                strText1 += MainForm.Default.rm.GetString("Meter_display_low");
                                break;

                            case (int)PublicFunction.ext_falg.eHigh:
                                strText1 += MainForm.Default.rm.GetString("Meter_display_Hi");
                                break;
                            default:
                                strText1 = "";
                                break;
                        }

                        strText2 = "";
                        // The second value has its own status and sub-type fields but is formatted
                        // with the primary parameter type.
                        switch (Convert.ToInt16(drDA["SMeasuredStatus"].ToString()))
                        {
                            case (int)PublicFunction.ext_falg.eNormal:
                                strText2 += PublicFunction.MP_Value(sMeterNo
                                    , drDA["SMPType"].ToString(), drDA["SValue1"]
                                    , (PublicFunction.ParasType)Convert.ToInt16(drDA["PParasType"].ToString()));
                                break;

                            case (int)PublicFunction.ext_falg.eLow:
                                strText2 += MainForm.Default.rm.GetString("Meter_display_low");
                                break;

                            case (int)PublicFunction.ext_falg.eHigh:
                                strText2 += MainForm.Default.rm.GetString("Meter_display_Hi");
                                break;
                            default:
                                strText2 = "";
                                break;
                        }

                        // The time slot is written into the row itself before the existence check
                        // and the insert below, so both see it.
                        drDA["PAPSlot"] = PublicFunction.findTimeSlot(drDA["MTime"].ToString()).ToString();

                        break;
                    case (int)PublicFunction.ParasType.BP:

                        // Built as the Sys label and systolic value, the Dia label and diastolic
                        // value, then the Pulse label and the raw third value. Both pressures pass
                        // through BPValueTransfer with the meter's rounding setting for this type.
                        strText1 = MainForm.Default.rm.GetString("DataGridView_Sys") + ":"
                        + PublicFunction.BPValueTransfer(Convert.ToSingle(drDA["PValue1"])
                        , PublicFunction.getMeterRound(sMeterNo, (PublicFunction.ParasType)Convert.ToInt16(drDA["PParasType"].ToString())))
                        + " "
                        + MainForm.Default.rm.GetString("DataGridView_Dia") + ":"
                        + PublicFunction.BPValueTransfer(Convert.ToSingle(drDA["PValue2"])
                        , PublicFunction.getMeterRound(sMeterNo, (PublicFunction.ParasType)Convert.ToInt16(drDA["PParasType"].ToString())))
                        + " " + MainForm.Default.rm.GetString("Pulse") + ":" + drDA["PValue3"];

                        break;
                    case (int)PublicFunction.ParasType.Thermo:

                        // Only one value is shown; strText2 stays empty.
                        strText1 = PublicFunction.ThermoValueTransfer(Convert.ToSingle(drDA["PValue1"])
                            , PublicFunction.getMeterRound(sMeterNo, (PublicFunction.ParasType)Convert.ToInt16(drDA["PParasType"].ToString()))).ToString();

                        break;

                    case (int)PublicFunction.ParasType.HCT:
                        // Same as the BG branch but with no second value.
                        strText1 = PublicFunction.getParasTypeName(Convert.ToInt16(drDA["PParasType"]),
                           Convert.ToInt16(drDA["PParasSubType"])) + ":";

                        switch (Convert.ToInt16(drDA["PMeasuredStatus"].ToString()))
                        {
                            case (int)PublicFunction.ext_falg.eNormal:
                                strText1 += PublicFunction.MP_Value(sMeterNo, drDA["PParasSubType"].ToString()
                                    , drDA["PValue1"], (PublicFunction.ParasType)Convert.ToInt16(drDA["PParasType"].ToString()));
                                break;
                            case (int)PublicFunction.ext_falg.eLow:
                                strText1 += MainForm.Default.rm.GetString("Meter_display_low");
                                break;
                            case (int)PublicFunction.ext_falg.eHigh:
                                strText1 += MainForm.Default.rm.GetString("Meter_display_Hi");
                                break;

                            default:
                                strText1 = "";
                                break;
                        }
                        break;
                }
                // Records already stored for the current user and meter are marked as existing and
                // are not added again. A new record is inserted with the import time stamp, and
                // its state stays empty if the insert fails.
                if (PublicFunction.ifDataExist(drDA, PublicFunction.dr_Now_UserProfile["UserNo"].ToString(), sMeterNo))//如果已存在
                {
                    DataState = MainForm.Default.rm.GetString("SExist");
                }
                else
                {
                    if (PublicFunction.AddRecoed2DB(drDA, PublicFunction.dr_Now_UserProfile["UserNo"].ToString(), sMeterNo, ImportDummyTime))
                    {
                        DataState = MainForm.Default.rm.GetString("SSaved");
                    }
                }
                // Records with slot type 3 are stored but never listed and take no number. Every
                // other record takes the next number even when strText1 is empty and no row is
                // added, so the numbers shown can skip.
                if (Convert.ToInt32(drDA["PMeterSlotType"].ToString()) != 3) // = 3 no insert new grid
                {
                    iNum++;
                    NoText = iNum.ToString();
                    if (strText1 != "")
                    {
                        DGView1.Rows.Add(NoText, TestDatetime, MeasureTime, strText1, strText2, DataState);
                        // Row heights in the grid cannot be resized by the user.
                        DGView1.Rows[DGView1.Rows.Count - 1].Resizable = System.Windows.Forms.DataGridViewTriState.False;
                    }
                }
                // The resize and refresh run once for each record, not once after the loop.
                if (!MainForm.APPLang.Contains("el"))
                {
                    DGView1.AutoResizeColumns();
                }
                DGView1.Refresh();
            }
        }
        /// <summary>
        /// Only digits, Enter and Backspace reach the combo box; any other key is swallowed, so
        /// typed counts are plain digits, at most three because of MaxLength.
        /// </summary>
        private void CBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '0' || e.KeyChar == '1' || e.KeyChar == '2' || e.KeyChar == '3' || e.KeyChar == '4' || e.KeyChar == '5' ||
                e.KeyChar == '6' || e.KeyChar == '7' || e.KeyChar == '8' || e.KeyChar == '9' || e.KeyChar == Convert.ToChar(13) || e.KeyChar == 8)
            { e.Handled = false; return; }
            e.Handled = true;
        }

        /// <summary>
        /// The owner calls this before a download so the previous list is hidden.
        /// </summary>
        internal void noShow_DGView()
        {
            DGView1.Visible = false;
        }

        #region 原始碼
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private IContainer components;

        private System.Windows.Forms.Panel panel1;
        internal System.Windows.Forms.ComboBox CBox1;
        internal System.Windows.Forms.Label Label8;
        internal System.Windows.Forms.DataGridView DGView1;
        internal System.Windows.Forms.Label lb_DownloadCount;

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel1 = new System.Windows.Forms.Panel();
            this.CBox1 = new System.Windows.Forms.ComboBox();
            this.Label8 = new System.Windows.Forms.Label();
            this.DGView1 = new System.Windows.Forms.DataGridView();
            this.lb_DownloadCount = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGView1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.CBox1);
            this.panel1.Controls.Add(this.Label8);
            this.panel1.Controls.Add(this.DGView1);
            this.panel1.Controls.Add(this.lb_DownloadCount);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(718, 584);
            this.panel1.TabIndex = 0;
            // 
            // CBox1
            // 
            this.CBox1.FormattingEnabled = true;
            this.CBox1.Items.AddRange(new object[] {
            "1",
            "5",
            "10",
            "20",
            "30",
            "50",
            "100",
            "All"});
            this.CBox1.Location = new System.Drawing.Point(295, 66);
            this.CBox1.MaxLength = 3;
            this.CBox1.Name = "CBox1";
            this.CBox1.Size = new System.Drawing.Size(83, 25);
            this.CBox1.TabIndex = 17;
            this.CBox1.Text = "1";
            this.CBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CBox1_KeyPress);
            // 
            // Label8
            // 
            this.Label8.AutoSize = true;
            this.Label8.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.Label8.Location = new System.Drawing.Point(14, 15);
            this.Label8.Name = "Label8";
            this.Label8.Size = new System.Drawing.Size(139, 46);
            this.Label8.TabIndex = 16;
            this.Label8.Text = "Step 3";
            // 
            // DGView1
            // 
            this.DGView1.AllowUserToAddRows = false;
            this.DGView1.AllowUserToDeleteRows = false;
            this.DGView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.DGView1.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Arial", 9F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.DGView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.DGView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGView1.Location = new System.Drawing.Point(21, 107);
            this.DGView1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.DGView1.Name = "DGView1";
            this.DGView1.RowHeadersVisible = false;
            this.DGView1.RowTemplate.Height = 24;
            this.DGView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGView1.Size = new System.Drawing.Size(666, 338);
            this.DGView1.TabIndex = 15;
            this.DGView1.Visible = false;
            // 
            // lb_DownloadCount
            // 
            this.lb_DownloadCount.ForeColor = System.Drawing.Color.White;
            this.lb_DownloadCount.Location = new System.Drawing.Point(18, 62);
            this.lb_DownloadCount.Name = "lb_DownloadCount";
            this.lb_DownloadCount.Size = new System.Drawing.Size(271, 31);
            this.lb_DownloadCount.TabIndex = 14;
            this.lb_DownloadCount.Text = "Label2";
            this.lb_DownloadCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // UC_Download_Step3
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "UC_Download_Step3";
            this.Size = new System.Drawing.Size(718, 584);
            this.Load += new System.EventHandler(this.UC_Download_Step3_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGView1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
