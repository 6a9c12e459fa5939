/*
 * Builds and saves a settings page made of a personal grid (language, height unit, weight unit
 * and, on newer databases, date format), a grid of units per measurement type, and a
 * meter-settings child control. Load attaches the grid handlers, creates the child control and
 * fills both grids from the shared software-settings table and the saved application settings.
 * Each drop-down cell stores its ValueMember text, and the formatting and editing handlers
 * translate between that value and the shown name through the cell's own DataTable. Save first
 * asks the child control to validate, then collects the grid values by fixed row order and by
 * measure-type tags. It stores them through PublicFunction.SaveUserProfile, copies them into the
 * application settings and rebuilds the page in the chosen language.
 */
using Microsoft.VisualBasic;
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Teldalor
{
    public partial class SoftwareSet
    {
        /// <summary>
        /// The meter-settings control on the left of the page. reload_UCMeter replaces it with a
        /// new instance, and Save asks it both to validate and to supply its own parameter rows.
        /// </summary>
        private UC_Meter uc_Meter;
        /// <summary>
        /// Set by a click on Save and cleared by the MouseUp that follows. After a save, the button
        /// therefore shows its plain image instead of the hover image.
        /// </summary>
        private bool bChangeIMG = false;

        /// <summary>
        /// Replaces the meter control with a new one at a fixed place and size, so after a save it
        /// is built again in the language just chosen. The old instance is removed first, so only
        /// one stays among Controls.
        /// </summary>
        private void reload_UCMeter()
        {
            this.Controls.Remove(uc_Meter);
            uc_Meter = new UC_Meter(true, Color.White, UC_Step12.setMode.softsetting);
            uc_Meter.Location = new Point(14, 4);
            uc_Meter.Size = new Size(358, 555);
            this.Controls.Add(uc_Meter);
        }

        /// <summary>
        /// The formatting and editing handlers are attached here and not in getComboData.
        /// getComboData runs again after every save and would attach them once more each time. The
        /// child control is then built before the grids are filled.
        /// </summary>
        private void SoftwareSet_Load(object sender, EventArgs e)
        {
            // The date preview starts empty and is filled by getComboData only when the
            // date-format row exists.
            label1.Text = "";
            DGV_personal.CellFormatting += ShowItemName;
            dataGridView1.CellFormatting += ShowItemName;
            dataGridView1.EditingControlShowing += OpenOnStoredItem;
            reload_UCMeter();
            getComboData();
            setToolTip();
        }

        private void setToolTip()
        {
            // Reads the text from MainForm's resource manager. It is read again after a save, so
            // the tooltip follows the newly chosen language.
            TT_SoftwareSet.SetToolTip(PB_Save, MainForm.Default.rm.GetString("Save"));
        }

        /// <summary>
        /// For each (Display, Value) measure-type row, adds a row to the unit grid. Its second cell
        /// is a drop-down of the units that type supports, set to the saved unit. The grid is then
        /// sized to fit every row. Types that support no units get no row.
        /// </summary>
        private void AddItems(DataTable DT_tmp)
        {
            // The graphics object is only used to measure text for drop-down widths and is
            // disposed after the loop.
            System.Drawing.Graphics graphics = this.CreateGraphics();

            int RowHeight = 0;

            foreach (DataRow tmpDR in DT_tmp.Rows)
            {
                // The Value column holds the measure-type number as text, so it is converted
                // before it is cast to the enum.
                DataTable data_temp = PublicFunction.getSoftwareSettingSupportUnit((GetDBData.MeasureType)Convert.ToInt32(tmpDR["Value"].ToString()));
                if (data_temp.Rows.Count == 0)
                {
                    // A skipped type has no row and no Tag, so findNowUnit returns "-1" for it and
                    // nothing is saved for it.
                    continue;
                }

                for (int i = 0; i < data_temp.Rows.Count; i++)
                {
                    // Only the Display text gets the leading space. Value is left unchanged, so
                    // stored and saved values are not affected.
                    data_temp.Rows[i]["Display"] = " " + data_temp.Rows[i]["Display"];
                }

                dataGridView1.Rows.Add(tmpDR["Display"].ToString());
                // The Tag keeps the measure-type number as text. findNowUnit matches on it when
                // Save collects the unit values.
                dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells[0].Tag = tmpDR["Value"].ToString();
                DataGridViewComboBoxCell dataGridViewComboBoxCell = new DataGridViewComboBoxCell();
                dataGridViewComboBoxCell.DataSource = null;
                dataGridViewComboBoxCell.Items.Clear();
                dataGridViewComboBoxCell.MaxDropDownItems = 4;

                // Stays empty for types outside the switch, and also when the conversion below
                // throws, because that exception is caught and ignored.
                string nowUnit = string.Empty;
                try
                {
                    int iIndex = Convert.ToInt32(tmpDR["Value"].ToString());
                    // Picks the saved setting for this type. BP reads SBPUnit and Thermo reads
                    // SThermoUnit, the same settings Save writes back under "BPUnit" and
                    // "IrtUnit".
                    switch ((GetDBData.MeasureType)iIndex)
                    {
                        case GetDBData.MeasureType.Glucose:
                            nowUnit = global::My.Settings.Default.GlucoseUnit.ToString();
                            break;
                        case GetDBData.MeasureType.Ketone:
                            nowUnit = global::My.Settings.Default.KetoneUnit.ToString();
                            break;
                        case GetDBData.MeasureType.CHOL:
                            nowUnit = global::My.Settings.Default.CHOLUnit.ToString();
                            break;
                        case GetDBData.MeasureType.UA:
                            nowUnit = global::My.Settings.Default.UAUnit.ToString();
                            break;
                        case GetDBData.MeasureType.Lactate:
                            nowUnit = global::My.Settings.Default.LactateUnit.ToString();
                            break;
                        case GetDBData.MeasureType.Hb:
                            nowUnit = global::My.Settings.Default.HbUnit.ToString();
                            break;
                        case GetDBData.MeasureType.HCT:
                            nowUnit = global::My.Settings.Default.HCTUnit.ToString();
                            break;
                        case GetDBData.MeasureType.BP:
                            nowUnit = global::My.Settings.Default.SBPUnit.ToString();
                            break;
                        case GetDBData.MeasureType.Thermo:
                            nowUnit = global::My.Settings.Default.SThermoUnit.ToString();
                            break;
                    }
                }
                catch (Exception)
                {
                }

                // The list shows Display and stores Value. ShowItemName turns the stored value
                // back into its name whenever the cell is drawn.
                dataGridViewComboBoxCell.DataSource = data_temp;
                dataGridViewComboBoxCell.DisplayMember = "Display";
                dataGridViewComboBoxCell.ValueMember = "Value";
                dataGridViewComboBoxCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
                // The drop-down width comes from PublicFunction.getComboboxDropDownWidth, which is
                // given a column width, this list's display texts, the measuring graphics and a
                // font.
                dataGridViewComboBoxCell.DropDownWidth = PublicFunction.getComboboxDropDownWidth(DGV_personal.Columns[1].Width, (DataTable)dataGridViewComboBoxCell.DataSource, dataGridViewComboBoxCell.DisplayMember, graphics, DGV_personal.Font);
                // Replaces the default cell of the combo column with this row's own cell, because
                // each measure type has a different unit list.
                dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells[1] = dataGridViewComboBoxCell;
                // The cell holds the value text of the saved unit, not its display name.
                dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells[1].Value = nowUnit;
                dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells[0].Style.Padding = new Padding(5, 0, 0, 0);
                RowHeight = RowHeight + dataGridView1.Rows[dataGridView1.Rows.Count - 1].Height;
            }
            graphics.Dispose();
            // With a 25-pixel header and three 24-pixel rows, the height becomes 25 + 72 + 2 = 99,
            // so every row shows without a scroll bar.
            dataGridView1.Height = dataGridView1.ColumnHeadersHeight + RowHeight + 2;
        }

        /// <summary>
        /// Rebuilds both grids from scratch. The personal grid gets rows in fixed order: language,
        /// height, weight and, from Version_108 on, date format. The unit grid is then filled from
        /// three bit masks. getUserProfileParameters reads the personal rows back by these indices,
        /// so the order must stay.
        /// </summary>
        private void getComboData()
        {
            System.Drawing.Graphics graphics = this.CreateGraphics();

            DGV_personal.Columns.Clear();
            DGV_personal.Rows.Clear();
            // EditOnEnter opens the drop-down editor as soon as a cell is entered. That is when
            // DGV_personal_EditingControlShowing runs and positions the list on the stored item.
            DGV_personal.EditMode = DataGridViewEditMode.EditOnEnter;
            DataGridViewTextBoxColumn unit_temp = new DataGridViewTextBoxColumn();
            unit_temp.HeaderText = "Unit_item";
            unit_temp.ReadOnly = true;
            unit_temp.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            DGV_personal.Columns.Add(unit_temp);
            DataGridViewComboBoxColumn unit_temp2 = new DataGridViewComboBoxColumn();
            unit_temp2.HeaderText = MainForm.Default.rm.GetString("UserProfile_Unit");
            unit_temp2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            DGV_personal.Columns.Add(unit_temp2);
            // With both columns in Fill mode, weights of 100 and 70 give the name column 100/170
            // of the width, about 59 percent.
            DGV_personal.Columns[0].FillWeight = 100;
            DGV_personal.Columns[1].FillWeight = 70;
            DGV_personal.ColumnHeadersVisible = false;
            DGV_personal.RowHeadersVisible = false;
            DGV_personal.AllowUserToAddRows = false;

            DGV_personal.DataSource = null;
            DGV_personal.Rows.Clear();
            // Row 0 is the language row.
            DGV_personal.Rows.Add(MainForm.Default.rm.GetString("SoftwareSet_Lang"));
            // The Tag names the row, but the values are read back by row index.
            DGV_personal.Rows[DGV_personal.Rows.Count - 1].Cells[0].Tag = "Lang";
            DataGridViewComboBoxCell dataGridViewComboBoxCell = new DataGridViewComboBoxCell();
            dataGridViewComboBoxCell.DataSource = null;
            dataGridViewComboBoxCell.Items.Clear();
            dataGridViewComboBoxCell.MaxDropDownItems = 4;

            DataTable table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Value", typeof(string));
            // Adds one item per row of dt_Lang. The name comes from the resource key
            // "LanguageName_" + LangResName, and the value is the row's AutoNo as text.
            foreach (DataRow dataRow in PublicFunction.dt_Lang.Rows)
            {
                table.Rows.Add(MainForm.Default.rm.GetString("LanguageName_" + dataRow["LangResName"].ToString()), dataRow["AutoNo"].ToString());
            }
            dataGridViewComboBoxCell.DataSource = table;
            dataGridViewComboBoxCell.DisplayMember = "Name";
            dataGridViewComboBoxCell.ValueMember = "Value";
            dataGridViewComboBoxCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
            dataGridViewComboBoxCell.DropDownWidth = PublicFunction.getComboboxDropDownWidth(DGV_personal.Columns[1].Width, (DataTable)dataGridViewComboBoxCell.DataSource, dataGridViewComboBoxCell.DisplayMember, graphics, DGV_personal.Font);
            DGV_personal.Rows[DGV_personal.Rows.Count - 1].Cells[1] = dataGridViewComboBoxCell;
            // The cell stores the saved language number as text, in the same form as the Value
            // column strings, so ShowItemName can find it.
            DGV_personal.Rows[DGV_personal.Rows.Count - 1].Cells[1].Value = global::My.Settings.Default.SLang.ToString();

            // Row 1 is the height unit.
            DGV_personal.Rows.Add(MainForm.Default.rm.GetString("HeightUnit"));
            DGV_personal.Rows[DGV_personal.Rows.Count - 1].Cells[0].Tag = "Height";
            DataGridViewComboBoxCell dataGridViewComboBoxCell2 = new DataGridViewComboBoxCell();
            dataGridViewComboBoxCell2.DataSource = null;
            dataGridViewComboBoxCell2.Items.Clear();
            dataGridViewComboBoxCell2.MaxDropDownItems = 4;
            dataGridViewComboBoxCell2.DataSource = PublicFunction.getSoftwareSettingSupportUnit(GetDBData.MeasureType.HeightUnit);
            dataGridViewComboBoxCell2.DisplayMember = "Display";
            dataGridViewComboBoxCell2.ValueMember = "Value";
            dataGridViewComboBoxCell2.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
            dataGridViewComboBoxCell2.DropDownWidth = PublicFunction.getComboboxDropDownWidth(DGV_personal.Columns[1].Width, (DataTable)dataGridViewComboBoxCell2.DataSource, dataGridViewComboBoxCell2.DisplayMember, graphics, DGV_personal.Font);
            DGV_personal.Rows[DGV_personal.Rows.Count - 1].Cells[1] = dataGridViewComboBoxCell2;
            DGV_personal.Rows[DGV_personal.Rows.Count - 1].Cells[1].Value = global::My.Settings.Default.SHeightUnit.ToString();

            // Row 2 is the weight unit.
            DGV_personal.Rows.Add(MainForm.Default.rm.GetString("WeightUnit"));
            DGV_personal.Rows[DGV_personal.Rows.Count - 1].Cells[0].Tag = "Weight";
            DataGridViewComboBoxCell dataGridViewComboBoxCell3 = new DataGridViewComboBoxCell();
            dataGridViewComboBoxCell3.DataSource = null;
            dataGridViewComboBoxCell3.Items.Clear();
            dataGridViewComboBoxCell3.MaxDropDownItems = 4;
            dataGridViewComboBoxCell3.DataSource = PublicFunction.getSoftwareSettingSupportUnit(GetDBData.MeasureType.WeightUnit);
            dataGridViewComboBoxCell3.DisplayMember = "Display";
            dataGridViewComboBoxCell3.ValueMember = "Value";
            dataGridViewComboBoxCell3.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
            dataGridViewComboBoxCell3.DropDownWidth = PublicFunction.getComboboxDropDownWidth(DGV_personal.Columns[1].Width, (DataTable)dataGridViewComboBoxCell3.DataSource, dataGridViewComboBoxCell3.DisplayMember, graphics, DGV_personal.Font);
            DGV_personal.Rows[DGV_personal.Rows.Count - 1].Cells[1] = dataGridViewComboBoxCell3;
            DGV_personal.Rows[DGV_personal.Rows.Count - 1].Cells[1].Value = global::My.Settings.Default.SWeightUnit.ToString();
            // The height of 76 fits the three header-less rows. The date-format row below adds
            // another 23.
            DGV_personal.Height = 76;

            // The date-format row exists only at Version_108 or later. getUserProfileParameters
            // applies the same test before reading row 3, and the live preview is wired only for
            // row 3.
            if (Convert.ToInt32(PublicFunction.dt_SoftSetting.Rows[0]["DBVersion"]) >= (int)DBVersion.Version_108)
            {
                DGV_personal.Rows.Add(MainForm.Default.rm.GetString("UserProfile_DateFormat"));
                DGV_personal.Rows[DGV_personal.Rows.Count - 1].Cells[0].Tag = "Date_Format";
                DataGridViewComboBoxCell datagridviewComboboxcell_time = new DataGridViewComboBoxCell();
                datagridviewComboboxcell_time.DataSource = null;
                datagridviewComboboxcell_time.Items.Clear();
                datagridviewComboboxcell_time.MaxDropDownItems = 4;
                DataTable dt_datetime = PublicFunction.getSoftwareSettingSupportUnit(GetDBData.MeasureType.Date_Format);
                datagridviewComboboxcell_time.DataSource = dt_datetime;
                datagridviewComboboxcell_time.DisplayMember = "Display";
                datagridviewComboboxcell_time.ValueMember = "Value";
                datagridviewComboboxcell_time.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
                datagridviewComboboxcell_time.DropDownWidth = PublicFunction.getComboboxDropDownWidth(DGV_personal.Columns[1].Width, (DataTable)datagridviewComboboxcell_time.DataSource, datagridviewComboboxcell_time.DisplayMember, graphics, DGV_personal.Font);
                DGV_personal.Rows[DGV_personal.Rows.Count - 1].Cells[1] = datagridviewComboboxcell_time;
                DGV_personal.Rows[DGV_personal.Rows.Count - 1].Cells[1].Value = global::My.Settings.Default.DateFormat.ToString();
                DGV_personal.Height = DGV_personal.Height + 23;
                // With the grid at Y 40 and a height of 76 + 23 = 99, the preview label moves to Y
                // 40 + 99 + 5 = 144, just under the grid.
                label1.Location = new System.Drawing.Point(label1.Location.X, DGV_personal.Location.Y + DGV_personal.Size.Height + 5);
                // Finds the list item whose Value equals the saved DateFormat and formats today's
                // date with that item's Display text. If no item matches, the label stays empty.
                for (int i = 0; i < dt_datetime.Rows.Count; i++)
                {
                    if (dt_datetime.Rows[i]["Value"].ToString() == global::My.Settings.Default.DateFormat.ToString())
                    {
                        label1.Text = PublicFunction.DateFormat(PublicFunction.DateTime2String_Date(System.DateTime.Now), dt_datetime.Rows[i]["Display"].ToString());
                        break;
                    }
                }
            }
            graphics.Dispose();

            // Unlike the personal grid, this grid keeps its column headers visible.
            dataGridView1.Columns.Clear();
            dataGridView1.DataSource = null;
            dataGridView1.Rows.Clear();
            DataGridViewTextBoxColumn unitpara = new DataGridViewTextBoxColumn();
            unitpara.HeaderText = MainForm.Default.rm.GetString("Parameter_Type");
            unitpara.ReadOnly = true;
            unitpara.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridView1.Columns.Add(unitpara);
            DataGridViewComboBoxColumn unitpara2 = new DataGridViewComboBoxColumn();
            unitpara2.HeaderText = MainForm.Default.rm.GetString("UserProfile_Unit");
            unitpara2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridView1.Columns.Add(unitpara2);
            dataGridView1.Columns[0].FillWeight = 100;
            dataGridView1.Columns[1].FillWeight = 70;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.AllowUserToAddRows = false;

            DataTable unitTable = null;
            string sMaskColumn = string.Empty;
            // Each of the three passes reads one mask column from the first software-settings row.
            // Each set bit in that number selects a measure type to list.
            for (int i = 0; i <= 2; i++)
            {
                switch (i)
                {
                    case 0:
                        sMaskColumn = "MPShow";
                        break;
                    case 1:
                        sMaskColumn = "BPShow";
                        break;
                    case 2:
                        sMaskColumn = "IRTShow";
                        break;
                }
                DataTable maskTable = new DataTable();
                int valueBitCount = 0;
                // Example: a mask of 5 gives "101". The loop below reads from the right: bit 0 is
                // 1, so it asks DB2LocalResource(column, 0); bit 1 is 0 and is skipped; bit 2
                // gives index 2.
                string sBits = Convert.ToString(Convert.ToInt32(PublicFunction.dt_SoftSetting.Rows[0][sMaskColumn].ToString()), 2);
                maskTable.Columns.Add("Display", typeof(string));
                maskTable.Columns.Add("Value", typeof(string));
                while (sBits.Length > 0)
                {
                    // The rightmost character is the lowest remaining bit. valueBitCount holds
                    // that bit's position as the string is shortened.
                    string sBit = sBits.Substring(sBits.Length - 1, 1);
                    if (sBit == "1")
                    {
                        DataRow dataRow = maskTable.NewRow();
                        GetDBData.Meter_Measure measure = PublicFunction.DB2LocalResource(sMaskColumn, valueBitCount);
                        // Set bits for which DB2LocalResource gives no name add no row.
                        if (measure.Name != null && measure.Name != string.Empty)
                        {
                            dataRow["Display"] = measure.Name;
                            // Value holds the measure-type number. AddItems uses it to fetch the
                            // supported units and to tag the row.
                            dataRow["Value"] = (int)measure.measureType;
                            maskTable.Rows.Add(dataRow);
                        }
                    }
                    sBits = sBits.Substring(0, sBits.Length - 1);
                    valueBitCount += 1;
                }
                // The first pass's table becomes the result, and the rows of the later passes are
                // merged into it.
                if (i == 0)
                {
                    unitTable = maskTable;
                }
                else
                {
                    unitTable.Merge(maskTable);
                }
            }
            AddItems(unitTable);
        }

        /// <summary>
        /// Refills the unit grid from the list PublicFunction.getMeterUnitShow returns for the
        /// given meter id. AddItems still puts a drop-down cell into the second column of every row
        /// it adds.
        /// </summary>
        private void getMeterUnit(string sSeleMeterID, bool bMultiUser)
        {
            dataGridView1.Columns.Clear();
            dataGridView1.DataSource = null;
            dataGridView1.Rows.Clear();
            DataGridViewTextBoxColumn unittemp = new DataGridViewTextBoxColumn();
            unittemp.HeaderText = "Unit_item";
            unittemp.ReadOnly = true;
            unittemp.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridView1.Columns.Add(unittemp);
            DataGridViewTextBoxColumn unittemp2 = new DataGridViewTextBoxColumn();
            unittemp2.HeaderText = MainForm.Default.rm.GetString("UserProfile_Unit");
            unittemp2.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridView1.Columns.Add(unittemp2);
            dataGridView1.AutoResizeColumns();
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.AllowUserToAddRows = false;

            DataTable DT_Meter = PublicFunction.getMeterUnitShow(sSeleMeterID);
            AddItems(DT_Meter);
        }

        /// <summary>
        /// Returns a two-row table of connection choices, "1" and "2", with names taken from the
        /// resource manager.
        /// </summary>
        private DataTable getConway()
        {
            DataTable dt_con = new DataTable();
            dt_con.Columns.Add("Dispaly", typeof(string));
            dt_con.Columns.Add("Value", typeof(string));
            dt_con.Rows.Add(MainForm.Default.rm.GetString("Conway_Wired"), "1");
            dt_con.Rows.Add(MainForm.Default.rm.GetString("Conway_Wireless"), "2");
            return dt_con;
        }

        /// <summary>
        /// Collects the Name/Value rows to save: the current user number, the personal grid values
        /// by row index, the unit values found in the unit grid, and then the meter control's rows.
        /// Returns null when the meter control gives null, and Save then stops without a message.
        /// </summary>
        private DataTable getUserProfileParameters()
        {
            DataTable dt_temp = new DataTable();
            dt_temp.Columns.Add("Name", typeof(string));
            dt_temp.Columns.Add("Value", typeof(string));
            dt_temp.Rows.Add("UserNo", PublicFunction.dr_Now_UserProfile["UserNo"]);
            // CellValue gives the value member text, such as the language AutoNo, rather than the
            // shown name.
            dt_temp.Rows.Add("LanguageNo", CellValue(DGV_personal.Rows[0].Cells[1]));
            dt_temp.Rows.Add("HeightUnit", CellValue(DGV_personal.Rows[1].Cells[1])); //身高
            dt_temp.Rows.Add("WeightUnit", CellValue(DGV_personal.Rows[2].Cells[1])); //體重
            if (Convert.ToInt32(PublicFunction.dt_SoftSetting.Rows[0]["DBVersion"]) >= (int)DBVersion.Version_108)
            {
                dt_temp.Rows.Add("Date_Format", CellValue(DGV_personal.Rows[3].Cells[1]));
            }

            // i is compared with the measure-type numbers kept in the unit grid Tags. So
            // "GlucoseUnit" is saved from the row tagged "0". Indices with no such row give "-1"
            // and are left out.
            for (int i = 0; i < 9; i++)
            {
                string sName = string.Empty;
                switch (i)
                {
                    case 0:
                        sName = "GlucoseUnit";
                        break;
                    case 1:
                        sName = "KetoneUnit";
                        break;
                    case 2:
                        sName = "CHOLUnit";
                        break;
                    case 3:
                        sName = "UAUnit";
                        break;
                    case 4:
                        sName = "LactateUnit";
                        break;
                    case 5:
                        sName = "HbUnit";
                        break;
                    case 6:
                        sName = "HCTUnit";
                        break;
                    case 7:
                        sName = "BPUnit";
                        break;
                    case 8:
                        sName = "IrtUnit";
                        break;
                }

                string sValue = findNowUnit(i);
                if (sValue != "-1")
                {
                    dt_temp.Rows.Add(sName, sValue);
                }
            }

            // The meter control's rows, such as MeterNo or ConWay, are appended after the page's
            // own rows and are handled by name in Save.
            DataTable dt_Meter = uc_Meter.getParameter();
            if (dt_Meter == null)
            {
                return null;
            }

            dt_temp.Merge(dt_Meter);
            return dt_temp;
        }

        /// <summary>
        /// The ValueMember value of a drop-down cell. Some WinForms implementations (Mono's)
        /// leave the display text in the cell after an edit, so it is looked up again.
        /// </summary>
        private static string CellValue(DataGridViewCell cell)
        {
            // Cells that are not drop-downs, or whose text matches no item, fall through to their
            // own value text.
            DataGridViewComboBoxCell combo = cell as DataGridViewComboBoxCell;
            // Looks the text up by DisplayMember. When the cell holds a shown name, the matching
            // item's value member is returned instead.
            DataRow item = combo == null ? null : ComboItem(combo, combo.DisplayMember, cell.Value);
            return item == null ? cell.Value.ToString() : item[combo.ValueMember].ToString();
        }

        /// <summary>A drop-down cell shows the name (DisplayMember) of its stored value.</summary>
        private void ShowItemName(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // This runs for every cell, including the text column. The cast gives null there, so
            // those cells keep their default formatting.
            DataGridViewComboBoxCell combo = ((DataGridView)sender)[e.ColumnIndex, e.RowIndex] as DataGridViewComboBoxCell;
            DataRow item = combo == null ? null : ComboItem(combo, combo.ValueMember, e.Value);
            if (item != null)
            {
                // FormattingApplied tells the grid the value is already final display text.
                e.Value = item[combo.DisplayMember].ToString();
                e.FormattingApplied = true;
            }
        }

        /// <summary>The item of a drop-down cell whose column member holds the text, or null.</summary>
        private static DataRow ComboItem(DataGridViewComboBoxCell combo, string member, object text)
        {
            // Only DataTable sources are searched. Any other source, or a null text, gives null.
            DataTable items = combo.DataSource as DataTable;
            if (items == null || text == null) return null;
            foreach (DataRow dr in items.Rows)
            {
                // Both sides are compared as strings, so an int 3 matches "3". The first matching
                // row wins.
                if (dr[member].ToString() == text.ToString()) return dr;
            }
            return null;
        }

        /// <summary>An opened drop-down starts on the cell's stored item, which stays if nothing is chosen.</summary>
        private void OpenOnStoredItem(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Editors that are not combo boxes are ignored.
            ComboBox comboBox = e.Control as ComboBox;
            if (comboBox != null)
            {
                // Setting SelectedValue to the stored value makes the editor open on the current
                // item. If nothing else is picked, that value is what gets committed.
                comboBox.SelectedValue = CellValue(((DataGridView)sender).CurrentCell);
            }
        }

        /// <summary>
        /// Returns the unit value text from the unit-grid row whose Tag equals p as text. Returns
        /// "-1" when no row has that tag.
        /// </summary>
        private string findNowUnit(int p)
        {
            string sResult = "-1";
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                if (dataGridView1.Rows[i].Cells[0].Tag.ToString() == p.ToString())
                {
                    sResult = CellValue(dataGridView1.Rows[i].Cells[1]);
                    break;
                }
            }
            return sResult;
        }

        private void PB_Save_MouseEnter(object sender, EventArgs e)
        {
            // The hover image is shown while the pointer is over the button.
            PB_Save.Image = global::My.Resources.Resources.Button_Save_Select;
        }

        private void PB_Save_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The pressed image is shown while the mouse button is held down.
            PB_Save.Image = global::My.Resources.Resources.Button_Save_Enter;
        }

        private void PB_Save_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // In WinForms, Click fires before MouseUp. After a save the flag is therefore already
            // set here and the plain image is shown. Otherwise the pointer is still over the
            // button, so the hover image returns.
            if (bChangeIMG)
            {
                PB_Save.Image = global::My.Resources.Resources.Button_Save;
            }
            else
            {
                PB_Save.Image = global::My.Resources.Resources.Button_Save_Select;
            }
            bChangeIMG = false;
        }

        private void PB_Save_MouseLeave(object sender, EventArgs e)
        {
            // The plain image is restored when the pointer leaves.
            PB_Save.Image = global::My.Resources.Resources.Button_Save;
        }

        private void PB_Save_Click(object sender, EventArgs e)
        {
            bChangeIMG = true;
            // Focusing the grid and moving its current cell ends any open edit there. That commits
            // the drop-down choice before the values are read.
            dataGridView1.Focus();
            dataGridView1.CurrentCell = dataGridView1.Rows[0].Cells[0];
            // The meter control validates first. notEmpty and comError each stop the save with a
            // message and restore the plain image.
            int code = uc_Meter.checkUIbySave();
            if (code == (int)popSyncReturnCode.notEmpty)
            {
                Interaction.MsgBox(MainForm.Default.rm.GetString("Msg_NotEmpty"), MsgBoxStyle.OkOnly, MainForm.APP_Title);
                PB_Save.Image = global::My.Resources.Resources.Button_Save;
                return;
            }
            else if (code == (int)popSyncReturnCode.comError)
            {
                Interaction.MsgBox(MainForm.Default.rm.GetString("Msg_ComError"), MsgBoxStyle.OkOnly, MainForm.APP_Title);
                PB_Save.Image = global::My.Resources.Resources.Button_Save;
                return;
            }

            DataTable dt_Save = getUserProfileParameters();
            // A null parameter table from the meter control ends the save without a message.
            if (dt_Save == null)
            {
                PB_Save.Image = global::My.Resources.Resources.Button_Save;
                return;
            }

            if (PublicFunction.SaveUserProfile(dt_Save))
            {
                Interaction.MsgBox(MainForm.Default.rm.GetString("SoftwareSet_SaveOK"), MsgBoxStyle.OkOnly, MainForm.APP_Title);
                int intCount = 0;
                // Each saved row is copied into the application setting of the same meaning, and
                // unknown names are ignored. MeterUserNo strips every non-digit before converting,
                // so "U03" becomes "03" and then 3.
                while (intCount < dt_Save.Rows.Count)
                {
                    DataRow dataRow = dt_Save.Rows[intCount];
                    string text = dataRow["Name"].ToString();
                    switch (text)
                    {
                        case "LanguageNo":
                            global::My.Settings.Default.SLang = Convert.ToInt32(dataRow["Value"].ToString());
                            break;
                        case "MeterNo":
                            global::My.Settings.Default.SMeter = Convert.ToInt32(dataRow["Value"].ToString());
                            break;
                        case "MeterUserNo":
                            global::My.Settings.Default.SUserNo = Convert.ToInt32(System.Text.RegularExpressions.Regex.Replace(dataRow["Value"].ToString(), "[^0-9]", ""));
                            break;
                        case "ConWay":
                            global::My.Settings.Default.SConWay = dataRow["Value"].ToString();
                            break;
                        case "MeterBLEMAC":
                            global::My.Settings.Default.SMeterMAC = dataRow["Value"].ToString();
                            break;
                        case "MeterComPort":
                            global::My.Settings.Default.SCom = Convert.ToInt32(dataRow["Value"].ToString());
                            break;
                        case "GlucoseUnit":
                            global::My.Settings.Default.GlucoseUnit = Convert.ToInt32(dataRow["Value"].ToString());
                            break;
                        case "KetoneUnit":
                            global::My.Settings.Default.KetoneUnit = Convert.ToInt32(dataRow["Value"].ToString());
                            break;
                        case "CHOLUnit":
                            global::My.Settings.Default.CHOLUnit = Convert.ToInt32(dataRow["Value"].ToString());
                            break;
                        case "UAUnit":
                            global::My.Settings.Default.UAUnit = Convert.ToInt32(dataRow["Value"].ToString());
                            break;
                        case "LactateUnit":
                            global::My.Settings.Default.LactateUnit = Convert.ToInt32(dataRow["Value"].ToString());
                            break;
                        case "HbUnit":
                            global::My.Settings.Default.HbUnit = Convert.ToInt32(dataRow["Value"].ToString());
                            break;
                        case "HCTUnit":
                            global::My.Settings.Default.HCTUnit = Convert.ToInt32(dataRow["Value"].ToString());
                            break;
                        case "BPUnit":
                            global::My.Settings.Default.SBPUnit = Convert.ToInt32(dataRow["Value"].ToString());
                            break;
                        case "IrtUnit":
                            global::My.Settings.Default.SThermoUnit = Convert.ToInt32(dataRow["Value"].ToString());
                            break;
                        case "HeightUnit":
                            global::My.Settings.Default.SHeightUnit = Convert.ToInt32(dataRow["Value"].ToString());
                            break;
                        case "WeightUnit":
                            global::My.Settings.Default.SWeightUnit = Convert.ToInt32(dataRow["Value"].ToString());
                            break;
                        case "Date_Format":
                            global::My.Settings.Default.DateFormat = Convert.ToInt32(dataRow["Value"].ToString());
                            break;
                    }
                    intCount += 1;
                }
                // The settings are persisted, then the language is switched before the page is
                // rebuilt. The new controls therefore read their strings in that language, and the
                // grids re-read the saved units.
                global::My.Settings.Default.Save();
                MainForm.Default.setLocalResource(global::My.Settings.Default.SLang.ToString());
                reload_UCMeter();
                getComboData();
                setToolTip();
            }
            else
            {
                // On failure the application settings are left as they were and the page is not
                // rebuilt.
                Interaction.MsgBox(MainForm.Default.rm.GetString("SoftwareSet_SaveFail"), MsgBoxStyle.OkOnly, MainForm.APP_Title);
            }
            PB_Save.Image = global::My.Resources.Resources.Button_Save;
        }

        /// <summary>
        /// The grid reuses its editing ComboBox across cells. The handler is therefore removed
        /// every time before it may be added again, so there is at most one subscription, and only
        /// while the row 3 value cell is being edited.
        /// </summary>
        private void DGV_personal_EditingControlShowing(object sender, System.Windows.Forms.DataGridViewEditingControlShowingEventArgs e)
        {
            ComboBox comboBox = e.Control as ComboBox;
            comboBox.SelectedIndexChanged -= new EventHandler(this.LastColumnComboSelectionChanged);
            OpenOnStoredItem(sender, e);
            // Row 3, column 1 is the date-format cell, which exists only at Version_108 or later.
            if (DGV_personal.CurrentCell.RowIndex == 3 && DGV_personal.CurrentCell.ColumnIndex == 1)
            {
                comboBox.SelectedIndexChanged += new EventHandler(this.LastColumnComboSelectionChanged);
            }
        }

        /// <summary>
        /// Compares the editor's shown text with the Display text of each date-format item. On a
        /// match, the label shows today's date in that format. With no match, the label keeps its
        /// previous text.
        /// </summary>
        private void LastColumnComboSelectionChanged(object sender, EventArgs e)
        {
            DataGridViewComboBoxEditingControl comboBox = sender as DataGridViewComboBoxEditingControl;
            DataTable data_datetime = PublicFunction.getSoftwareSettingSupportUnit(GetDBData.MeasureType.Date_Format);
            for (int i = 0; i < data_datetime.Rows.Count; i++)
            {
                if (data_datetime.Rows[i]["Display"].ToString() == comboBox.EditingControlFormattedValue.ToString())
                {
                    label1.Text = PublicFunction.DateFormat(PublicFunction.DateTime2String_Date(System.DateTime.Now), comboBox.EditingControlFormattedValue.ToString());
                    return;
                }
            }
        }
    }
}
