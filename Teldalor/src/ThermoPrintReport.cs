/*
 * Builds a printable Thermo report for the current user inside a WinForms user control. A
 * condition bar supplies the date range, time range and chart type, and getChart turns these into
 * a filter clause, loads the matching records and renders one of three chart kinds to image bytes.
 * The OK picture button's click handler calls getChart twice: once oldest-first to keep the chart
 * image, and once newest-first to get the rows for the record table. It then builds a one-row
 * summary table of profile data, statistics and localized captions, and shows both data sets in a
 * modal report viewer. The mouse handlers only swap the button image, and a flag shared with the
 * click handler decides which image MouseUp restores.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PCLinkMSChart;

namespace  Teldalor
{
    /// <summary>
    /// User control holding the condition bar and the OK button. Query settings are read from the
    /// condition bar's controls at the moment of each click, so only dt_IRT outlives a report run.
    /// </summary>
    public class ThermoPrintReport : UserControl
    {
        /// <summary>
        /// Set true on every click of PB_OK. PB_OK_MouseUp reads and clears it to choose between
        /// the plain and the hover button image.
        /// </summary>
        bool bIsShowMessageBox = false;
        /// <summary>
        /// Only builds the child controls. Combo box data and the tooltip are filled later, in the
        /// Load handler.
        /// </summary>
        public ThermoPrintReport()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Wired to Load in InitializeComponent. It fills the condition bar's lists so that the
        /// SelectedValue and SelectedIndex read by getChart and PB_OK_Click come from populated
        /// combos.
        /// </summary>
        private void BGPrintReport_Load(object sender, EventArgs e)
        {
            ThermoDataCondition1.addComboBoxData();  //設定條件bar的下拉式選單(時間區間clearnup紅織部分)
            setToolTip();
        }

        /// <summary>
        /// The tooltip text comes from the shared resource manager under the key Button_Query, so
        /// it follows the loaded language resources.
        /// </summary>
        private void setToolTip()
        {
            TT_BGPrintReport.SetToolTip(this.PB_OK, MainForm.Default.rm.GetString("Button_Query"));
        }

        public byte[] ttByte;
        private string UserID;
        /// <summary>
        /// Summary table, rebuilt from scratch on every click and handed to the report viewer with
        /// exactly one row.
        /// </summary>
        private DataTable dt_IRT;

        /// <summary>
        /// Container that owns the tooltip; it is released in Dispose(bool).
        /// </summary>
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.ToolTip TT_BGPrintReport;
        internal System.Windows.Forms.PictureBox PB_OK;
        /// <summary>
        /// Condition bar supplying the date pickers DTP_BGFrom and DTP_BGTo, the time pickers
        /// DateTimePicker1 and DateTimePicker2, the range combos and the chart-group combo read by
        /// getChart.
        /// </summary>
        internal BPDataCondition ThermoDataCondition1;

        /// <summary>
        /// Queries the current user's records and renders a chart image. The rows go to findData
        /// through the ref parameter, ascending when old2new is true and descending otherwise. The
        /// chart type follows the chart-group combo index 0, 1 or 2; any other index returns null
        /// with findData still filled. On an exception the message is shown and null is returned,
        /// and findData keeps whatever was assigned before the failure.
        /// </summary>
        public byte[] getChart(ref System.Data.DataTable findData, bool old2new)
        {
            Record2CarolChart RCP = new Record2CarolChart();
            byte[] ImageByte = null;

            try
            {
                // The date pickers are cut to midnight with .Date, while the two time pickers are
                // read whole and only passed to DateTime2String_Time.
                DateTime FromDTP = ThermoDataCondition1.DTP_BGFrom.Value.Date;
                DateTime ToDTP = ThermoDataCondition1.DTP_BGTo.Value.Date;
                DateTime FromTP = ThermoDataCondition1.DateTimePicker1.Value;
                DateTime ToTP = ThermoDataCondition1.DateTimePicker2.Value;

                //取出範圍內單位 = 2 的值(NewracordingSheet 只查詢螢幕上的資料)
                string sqltext;
                // Base filter: the user number from the current profile and PParasType 2. The
                // clause is text passed to findData_MResult, so new terms must keep the shape of a
                // leading where, and-joined terms and a trailing Order by.
                sqltext = " where UserNo = " + PublicFunction.dr_Now_UserProfile["UserNo"] + " and PParasType = " + 2;

                //依照使用者選擇的條件進行查詢(選擇在範圍內時)
                if (Convert.ToInt16(ThermoDataCondition1.CB_DataRange.SelectedValue) != (int)PublicFunction.DateRange.All)
                {
                    // Both date bounds are inclusive, so records on the From day and on the To day
                    // are both kept.
                    sqltext += " and MDate >= '" + PublicFunction.DateTime2String_Date(FromDTP) + "' and MDate <= '" + PublicFunction.DateTime2String_Date(ToDTP) + "'";
                }

                //依照使用者選擇的條件進行查詢(時間區間)
                if (Convert.ToInt16(ThermoDataCondition1.CB_TimeRange.SelectedIndex) != 0)
                {
                    // MTime is compared separately from MDate, so the time window applies to every
                    // day in the range. Index 0 of CB_TimeRange skips this term.
                    sqltext += " and MTime >= '" + PublicFunction.DateTime2String_Time(FromTP) + "' and MTime <= '" + PublicFunction.DateTime2String_Time(ToTP) + "'";
                }
                //排除試紙
                sqltext = sqltext + " and PMeterSlotType != " + 3;
                // The filter is identical for both orders; only the sort direction differs between
                // the two calls made by PB_OK_Click.
                if (old2new == true)
                {
                    sqltext = sqltext + " Order by MDate Asc,MTime Asc";
                }
                else
                {
                    sqltext = sqltext + " Order by MDate Desc,MTime Desc";
                }

                // The result is assigned to the caller's variable before any chart work, so the
                // caller keeps the rows even if a later step throws.
                findData = PublicFunction.findData_MResult(sqltext);

                //選擇全部記錄時日期區間變更
                if (Convert.ToInt16(ThermoDataCondition1.CB_DataRange.SelectedValue) == (int)PublicFunction.DateRange.All)
                {
                    // With the All range, the picker dates are ignored and the chart span is taken
                    // from the data. For example, days D1 < D2 < D3 read ascending give From D1
                    // and To D3; the same rows descending read D3, D2, D1 and still give From D1
                    // and To D3.
                    if (findData.Rows.Count > 0)
                    {
                        if (old2new == true)
                        {
                            FromDTP = PublicFunction.string2DateTime_Date(findData.Rows[0]["Mdate"].ToString());
                            ToDTP = PublicFunction.string2DateTime_Date(findData.Rows[findData.Rows.Count - 1]["Mdate"].ToString());
                        }
                        else
                        {
                            FromDTP = PublicFunction.string2DateTime_Date(findData.Rows[findData.Rows.Count - 1]["Mdate"].ToString());
                            ToDTP = PublicFunction.string2DateTime_Date(findData.Rows[0]["Mdate"].ToString());
                        }
                    }
                    else
                    {
                        // With no rows, the span falls back to one month before now up to now.
                        // Unlike the .Date values above, these keep the time of day.
                        FromDTP = DateTime.Now.AddMonths(-1);
                        ToDTP = DateTime.Now;
                    }
                }
                // Converts the rows into retList and i1DayMaxCount, which the chart branches below
                // feed to the chart controls.
                stTOchart st = RCP.setSource2IRT(findData);

                // The unit name for setting 8 and the localized Thermo label form the value-axis
                // title as label, space, unit in parentheses.
                string str_unit = PublicFunction.getUserSetting_Unit_Name(8);
                string str_BG = MainForm.Default.rm.GetString("Thermo");

                float targetUp = 0;
                float targetLow = 0;
                // The target bounds for the IRT measure type come back through the ref arguments;
                // both stay 0 if the call leaves them unchanged.
                PublicFunction.getTarget(ref targetUp, ref targetLow, Convert.ToInt16(PublicFunction.DB_MPType.IRT));

                // Each branch sets the data list, series, hi/lo labels, axis titles and target
                // range, then runs ExeQuery, draws the chart and captures its image bytes.
                switch (ThermoDataCondition1.BpChartGroupComboBox1.ComboBox1.SelectedIndex)
                {
                    case 0:
                        // Only this branch passes the resolved FromDTP/ToDTP span to ExeQuery and
                        // sets the per-date maximum record count.
                        LinearTrend LT = new LinearTrend(MainForm.sDateFormat, MainForm.sTimeFormat,MainForm.MSChart_color);
                        LT.Location = new System.Drawing.Point(3, 3);
                        LT.Para1DataList = st.retList;

                        List<Series_infomation_Linear> sl1 = PublicFunction.getSeries_infomation_Linear(MainForm.Default.rm.GetString("Thermo"), 0);
                        LT.setSeries(sl1);
                        LT.Para1MaxRecordCountByDate = st.i1DayMaxCount;
                        LT.setHiLoName(new string[] { MainForm.Default.rm.GetString("Meter_display_low"), MainForm.Default.rm.GetString("Meter_display_Hi") });  // 設定high low字眼

                        // Language setting 20 gets different axis-title offsets. The numbers
                        // differ per branch; the week chart uses -2, 3, 0, 0 for that language.
                        if (global::My.Settings.Default.SLang == 20)
                        {
                            LT.setAxisTitle(ThermoDataCondition1.BpChartGroupComboBox1.ComboBox1.Text.ToString(), -6, 3, 3, 3, str_BG + " (" + str_unit + ")", 0, 0, 0, 0);
                            
                        }
                        else
                        {
                            LT.setAxisTitle(ThermoDataCondition1.BpChartGroupComboBox1.ComboBox1.Text.ToString(), -2, 5, 0, 0, str_BG + " (" + str_unit + ")", 0, 0, 0, 0);
                        }

                        LT.setShowP1Para = str_BG;
                        LT.setPara1TargetRange(targetUp, targetLow, str_BG + " " + MainForm.Default.rm.GetString("TargetRange"));
						
                        // Setting value 128 selects MPUnitEnum.Thermo_Tf and any other value
                        // selects Thermo_Tc; all three branches use the same test.
                        if (global::My.Settings.Default.SThermoUnit == 128)
                        {
                            LT.ExeQuery(LTParaEnum.P, FromDTP, ToDTP, MPUnitEnum.Thermo_Tf, str_unit, true);  // 開始查詢DB
						}else{
							LT.ExeQuery(LTParaEnum.P, FromDTP, ToDTP, MPUnitEnum.Thermo_Tc, str_unit, true);  // 開始查詢DB
						}
                        // showChart runs after ExeQuery and before getImage, so the captured bytes
                        // show the queried chart.
                        LT.showChart();
                        ImageByte = LT.getImage();
                        break;
                    case 1:
                        // Unlike case 0, this chart's ExeQuery takes no date span; its data come
                        // from Para1DataList.
                        LinearTrendByTime LTBT = new LinearTrendByTime(MainForm.sDateFormat, MainForm.sTimeFormat, MainForm.MSChart_color);
                        LTBT.Location = new System.Drawing.Point(3, 3);
                        LTBT.Para1DataList = st.retList;

                        List<Series_infomation_Time> sl2 = PublicFunction.getSeries_infomation_Time(MainForm.Default.rm.GetString("Thermo"), 0);
                        LTBT.setSeries(sl2);
                        LTBT.setHiLoName(new string[] { MainForm.Default.rm.GetString("Meter_display_low"), MainForm.Default.rm.GetString("Meter_display_Hi") });

                        if (global::My.Settings.Default.SLang == 20)
                        {
                            LTBT.setAxisTitle(ThermoDataCondition1.BpChartGroupComboBox1.ComboBox1.Text.ToString(), -6, 3, 3, 3, str_BG + " (" + str_unit + ")", 0, 0, 0, 0);
                        }
                        else
                        {
                            LTBT.setAxisTitle(ThermoDataCondition1.BpChartGroupComboBox1.ComboBox1.Text.ToString(), -2, 5, 0, 0, str_BG + " (" + str_unit + ")", 0, 0, 0, 0);
                        }
						
                        LTBT.setShowP1Para = str_BG;
                        // Rows are grouped with MPTimeTrendEnum.Day, and the average series is
                        // named with the localized RAVG text.
                        LTBT.TimeStyle = MPTimeTrendEnum.Day;
                        LTBT.setShowAverage = MainForm.Default.rm.GetString("RAVG");

						
						if (global::My.Settings.Default.SThermoUnit == 128)
                        {
                            LTBT.setPara1TargetRange(targetUp, targetLow, str_BG + " " +MainForm.Default.rm.GetString("TargetRange"));
                            LTBT.ExeQuery(LTParaEnum.P, MPUnitEnum.Thermo_Tf, str_unit, true, true);  // 開始查詢DB
						}else{
                            LTBT.setPara1TargetRange(targetUp, targetLow, str_BG + " " + MainForm.Default.rm.GetString("TargetRange"));
							LTBT.ExeQuery(LTParaEnum.P, MPUnitEnum.Thermo_Tc, str_unit, true, true);  // 開始查詢DB
						}
                        LTBT.showChart();
                        ImageByte = LTBT.getImage();

                        break;
                    case 2:
                        // Labels are added from WeekDay_2 through WeekDay_7 and then WeekDay_1, so
                        // WeekDay_1 is the last of the seven entries given to the week chart.
                        List<string> weekdayL = new List<string>();
                        weekdayL.Add(MainForm.Default.rm.GetString("WeekDay_2"));
                        weekdayL.Add(MainForm.Default.rm.GetString("WeekDay_3"));
                        weekdayL.Add(MainForm.Default.rm.GetString("WeekDay_4"));
                        weekdayL.Add(MainForm.Default.rm.GetString("WeekDay_5"));
                        weekdayL.Add(MainForm.Default.rm.GetString("WeekDay_6"));
                        weekdayL.Add(MainForm.Default.rm.GetString("WeekDay_7"));
                        weekdayL.Add(MainForm.Default.rm.GetString("WeekDay_1"));
                        // The weekday list is set on the chart before its data and series.
                        LinearTrendByWeek LTBWeek = new LinearTrendByWeek(MainForm.sDateFormat, MainForm.sTimeFormat,MainForm.MSChart_color);
                        LTBWeek.setWeekList = weekdayL;
                        LTBWeek.Location = new System.Drawing.Point(3, 3);
                        LTBWeek.Para1DataList = st.retList;

                        List<Series_infomation_Week> sl3 = PublicFunction.getSeries_infomation_Week(MainForm.Default.rm.GetString("Thermo"), 0);
                        LTBWeek.setSeries(sl3);
                        LTBWeek.setHiLoName(new string[] { MainForm.Default.rm.GetString("Meter_display_low"), MainForm.Default.rm.GetString("Meter_display_Hi") });  // 設定high low字眼

                        if (global::My.Settings.Default.SLang == 20)
                        {
                            LTBWeek.setAxisTitle(ThermoDataCondition1.BpChartGroupComboBox1.ComboBox1.Text.ToString(), -2, 3, 0, 0, str_BG + " (" + str_unit + ")", 0, 0, 0, 0);
                        }
                        else
                        {
                            LTBWeek.setAxisTitle(ThermoDataCondition1.BpChartGroupComboBox1.ComboBox1.Text.ToString(), -2, 5, 0, 0, str_BG + " (" + str_unit + ")", 0, 0, 0, 0);
                        }
                        LTBWeek.setShowP1Para = str_BG;
                        LTBWeek.setShowAverage = MainForm.Default.rm.GetString("RAVG");
                        LTBWeek.setPara1TargetRange(targetUp, targetLow, str_BG + " " + MainForm.Default.rm.GetString("TargetRange"));

						if (global::My.Settings.Default.SThermoUnit == 128)
                        {
                            LTBWeek.ExeQuery(LTParaEnum.P, MPUnitEnum.Thermo_Tf, str_unit, true, true);  // 開始查詢DB
						}else{
							LTBWeek.ExeQuery(LTParaEnum.P, MPUnitEnum.Thermo_Tc, str_unit, true, true);  // 開始查詢DB
						}
                        LTBWeek.showChart();
                        ImageByte = LTBWeek.getImage();
                        
                        break;
                }
                // Stays null when the combo index is outside 0 to 2.
                return ImageByte;
            }
            catch (Exception ex)
            {
                // After the message the method returns null normally, so callers see a null image
                // instead of an exception.
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Builds the whole report in a fixed order. It validates the range, gets the chart image
        /// from the ascending query, gets the rows from the descending query and fills the summary
        /// row. The viewer is then shown modally and disposed after it closes.
        /// </summary>
        private void PB_OK_Click(object sender, EventArgs e)
        {
            // This is set before any early return, so even when validation fails the next MouseUp
            // restores the plain button image.
            bIsShowMessageBox = true;
            this.Focus();   //將輸出完畢後的Focus 放在此PB_Print，避免再度Focus在DG_Record的時候需要再Click一次後才有反應
            DataTable ir_dt = null;

            // Only explicit ranges go through checkTimeRange. The All range skips the check
            // because getChart takes its dates from the data.
            if (Convert.ToInt16(ThermoDataCondition1.CB_DataRange.SelectedValue) != (int)PublicFunction.DateRange.All)
            {
                if (!(PublicFunction.checkTimeRange(ThermoDataCondition1.DTP_BGFrom.Value.Date, ThermoDataCondition1.DTP_BGTo.Value.Date)))
                {
                    MessageBox.Show(MainForm.Default.rm.GetString("DateRangeWrong"), MainForm.APP_Title);
                    return;
                }
            }

            ThermoDataCondition1.Label3.Focus();
            this.Cursor = Cursors.WaitCursor;

            // ds_img carries two tables to the viewer. Table 0, Images_IRT, holds one byte-array
            // image row; table 1, IRTDataResult, holds the formatted record rows.
            DataSet ds_img = new DataSet();
            ds_img.Tables.Add("Images_IRT");
            ds_img.Tables[0].Columns.Add("img", System.Type.GetType("System.Byte[]"));
            DataRow newRow = ds_img.Tables[0].NewRow();
            // First call, oldest-first; only its chart image is kept here.
            newRow[0] = getChart(ref ir_dt, true);
            ds_img.Tables[0].Rows.Add(newRow);
            // ir_dt is cleared and the query rerun newest-first. This call's image is discarded;
            // only the rows it assigns to ir_dt feed the record table and the statistics.
            ir_dt = null;
            getChart(ref ir_dt, false);

            //2.設定Report內含的TableAdapter
            ds_img.Tables.Add("IRTDataResult");
            // All four columns are strings because values are preformatted here with the user's
            // date and time formats and the localized low/high labels.
            ds_img.Tables[1].Columns.Add("MR_Date", System.Type.GetType("System.String"));
            ds_img.Tables[1].Columns.Add("MR_Time", System.Type.GetType("System.String"));
            ds_img.Tables[1].Columns.Add("MR_Value1", System.Type.GetType("System.String"));
            ds_img.Tables[1].Columns.Add("MR_Note", System.Type.GetType("System.String"));


            //3.撈此user 此時間的資料
            string str_thermo = MainForm.Default.rm.GetString("Thermo");
            // When ir_dt is null, the record table stays empty.
            if (ir_dt != null)
            {
                foreach (DataRow dr in ir_dt.Rows)
                {
					//消除試紙資料
                    if (Convert.ToInt16(dr["PMeterSlotType"]) != 3)
                    {
                        string i_date = string.Empty;
                        string i_time = string.Empty;
                        string i_value1 = string.Empty;
                        string i_note = string.Empty;

                        i_date = PublicFunction.DateFormat(dr["MDate"].ToString(), MainForm.sDateFormat);
                        i_time = PublicFunction.TimeFormat(dr["MTime"].ToString(), MainForm.sTimeFormat);
                        // Status 0 shows PValue1 converted by ThermoValueTransfer, using the
                        // rounding looked up for the row's MeterNo and PParasType. Statuses 1 and
                        // 2 show the localized low and high labels, and any other status leaves
                        // the value cell empty.
                        if (Convert.ToInt16(dr["PMeasuredStatus"]) == 0)
                        {
							i_value1 = (PublicFunction.ThermoValueTransfer( Convert.ToSingle(dr["PValue1"]),
                            PublicFunction.getMeterRound(dr["MeterNo"].ToString(), (PublicFunction.ParasType)(Convert.ToInt16(dr["PParasType"].ToString())))
                            )).ToString() ;
                        }
                        else if (Convert.ToInt16(dr["PMeasuredStatus"]) == 1)
                        {
                            i_value1 = MainForm.Default.rm.GetString("Meter_display_low");
                        }
                        else if (Convert.ToInt16(dr["PMeasuredStatus"]) == 2)
                        {
                            i_value1 = MainForm.Default.rm.GetString("Meter_display_Hi");
                        }
                        // A DBNull note becomes an empty string through ToString.
                        i_note = dr["Note"].ToString();
                        DataRow ir_row = ds_img.Tables[1].NewRow();
                        ir_row[0] = i_date;
                        ir_row[1] = i_time;
                        ir_row[2] = i_value1;
                        ir_row[3] = i_note;

                        ds_img.Tables[1].Rows.Add(ir_row);
                    }
                }

            }

            //以下是統計的部分---
            dt_IRT = new System.Data.DataTable();
            // Columns are added without a type, so each defaults to string. The single row
            // combines profile data, four statistic groups, localized captions and the print date
            // and time.
            dt_IRT.Columns.Add("ReportTitle");

            dt_IRT.Columns.Add("UserID");
            dt_IRT.Columns.Add("UserName");
            dt_IRT.Columns.Add("Birthday");
            dt_IRT.Columns.Add("Sex");
            dt_IRT.Columns.Add("Height");
            dt_IRT.Columns.Add("Weight");
            dt_IRT.Columns.Add("UTraget");
            dt_IRT.Columns.Add("LTraget");
            dt_IRT.Columns.Add("BG_Unit");

            dt_IRT.Columns.Add("N1");
            dt_IRT.Columns.Add("AVG1");
            dt_IRT.Columns.Add("Max1");
            dt_IRT.Columns.Add("Min1");
            dt_IRT.Columns.Add("SD1");
            dt_IRT.Columns.Add("P1");

            dt_IRT.Columns.Add("N2");
            dt_IRT.Columns.Add("AVG2");
            dt_IRT.Columns.Add("Max2");
            dt_IRT.Columns.Add("Min2");
            dt_IRT.Columns.Add("SD2");
            dt_IRT.Columns.Add("P2");

            dt_IRT.Columns.Add("N3");
            dt_IRT.Columns.Add("AVG3");
            dt_IRT.Columns.Add("Max3");
            dt_IRT.Columns.Add("Min3");
            dt_IRT.Columns.Add("SD3");
            dt_IRT.Columns.Add("P3");

            dt_IRT.Columns.Add("N4");
            dt_IRT.Columns.Add("AVG4");
            dt_IRT.Columns.Add("Max4");
            dt_IRT.Columns.Add("Min4");
            dt_IRT.Columns.Add("SD4");
            dt_IRT.Columns.Add("P4");

            dt_IRT.Columns.Add("TID");
            dt_IRT.Columns.Add("TName");
            dt_IRT.Columns.Add("TBirthday");
            dt_IRT.Columns.Add("TSex");
            dt_IRT.Columns.Add("THeight");
            dt_IRT.Columns.Add("TWeight");
            dt_IRT.Columns.Add("TTarget");

            dt_IRT.Columns.Add("TRange");
            dt_IRT.Columns.Add("TNumber");
            dt_IRT.Columns.Add("TPercent");
            dt_IRT.Columns.Add("TMax");
            dt_IRT.Columns.Add("TMin");
            dt_IRT.Columns.Add("TAverage");
            dt_IRT.Columns.Add("TSD");
            dt_IRT.Columns.Add("TAll");
            dt_IRT.Columns.Add("TAboveTarget");
            dt_IRT.Columns.Add("TWithinTarget");
            dt_IRT.Columns.Add("TBelowTarget");

            dt_IRT.Columns.Add("TDate");
            dt_IRT.Columns.Add("TTime");
            dt_IRT.Columns.Add("TValue");
            dt_IRT.Columns.Add("TNote");

            dt_IRT.Columns.Add("NowDate");
            dt_IRT.Columns.Add("NowTime");

            DataRow dt_row = dt_IRT.NewRow();
            dt_row["ReportTitle"] = str_thermo + " " + MainForm.Default.rm.GetString("Report");

            dt_row["UserID"] = PublicFunction.dr_Now_UserProfile["UserID"].ToString();
            dt_row["UserName"] = PublicFunction.dr_Now_UserProfile["UserName"].ToString();
            dt_row["Birthday"] = PublicFunction.DateFormat(PublicFunction.dr_Now_UserProfile["Birthday"].ToString(), MainForm.sDateFormat);
            // Gender text "0" maps to Sex_M; any other value, including empty, maps to Sex_F.
            if (PublicFunction.dr_Now_UserProfile["Gender"].ToString() == "0")
            {
                dt_row["Sex"] = MainForm.Default.rm.GetString("Sex_M");
            }
            else
            {
                dt_row["Sex"] = MainForm.Default.rm.GetString("Sex_F");
            }
            // Height setting 512 prints the stored value with one decimal and the cm label.
            // Otherwise the feet and inch helpers split the stored value, and each part is printed
            // with one decimal.
            if (global::My.Settings.Default.SHeightUnit == 512)
            {
                dt_row["Height"] = string.Format("{0:F1}", Convert.ToSingle(PublicFunction.dr_Now_UserProfile["Height"])) + " " + MainForm.Default.rm.GetString("HeightUnit_cm");
            }
            else
            {
                dt_row["Height"] = string.Format("{0:F1}", PublicFunction.chFormValue_Height_Feet(Convert.ToSingle(PublicFunction.dr_Now_UserProfile["Height"]))) + " "
                    + MainForm.Default.rm.GetString("UserProfile_feet") + " " + string.Format("{0:F1}", PublicFunction.chFormValue_Height_Inch(Convert.ToSingle(PublicFunction.dr_Now_UserProfile["Height"]))) + " "
                    + MainForm.Default.rm.GetString("UserProfile_inch");
            }
            // Weight setting 2048 prints the stored value with the kg label. Otherwise
            // chFormValue_Weight converts it before it is printed with the pound label.
            if (global::My.Settings.Default.SWeightUnit == 2048)
            {
                dt_row["Weight"] = string.Format("{0:F1}", Convert.ToSingle(PublicFunction.dr_Now_UserProfile["Weight"])) + " " + MainForm.Default.rm.GetString("WeightUnit_kg");
            }
            else
            {
                dt_row["Weight"] = string.Format("{0:F1}", PublicFunction.chFormValue_Weight(Convert.ToSingle(PublicFunction.dr_Now_UserProfile["Weight"]))) + " " + MainForm.Default.rm.GetString("WeightUnit_pound");
            }

            double upperB = Convert.ToDouble(PublicFunction.getUserProfil_TargerRange(8, true));
            double LowB = Convert.ToDouble(PublicFunction.getUserProfil_TargerRange(8, false));

            dt_row["UTraget"] = PublicFunction.getUserProfil_TargerRange(8, true);
            dt_row["LTraget"] = PublicFunction.getUserProfil_TargerRange(8, false);
            dt_row["BG_Unit"] = PublicFunction.getUserSetting_Unit_Name(8);
            string n1, avg1, max1, min1, sd1, n2, avg2, max2, min2, sd2, n3, avg3, max3, min3, sd3, n4, avg4, max4, min4, sd4;
            int intN, totalN;
            intN = 0; totalN = 0;

            // Returns four groups of count, average, max, min and SD as strings, computed from
            // ir_dt against the upper and lower bounds.
            PublicFunction.IRTreportValue(ir_dt, upperB, LowB,
                out n1, out avg1, out max1, out min1, out  sd1,
                out n2, out avg2, out max2, out min2, out  sd2,
                out n3, out avg3, out max3, out min3, out  sd3,
                out n4, out avg4, out max4, out min4, out  sd4);

            // The group 1 count becomes totalN, and each group's percentage is
            // PercentValue(totalN, groupN). For example, n1 = 20 and n3 = 5 pass (20, 5) for P3,
            // while P1 always passes (n1, n1). Convert.ToInt32 needs whole-number text in every
            // count string.
            intN = Convert.ToInt32(n1);
            totalN = Convert.ToInt32(n1);
            // Statistic strings are parsed with the invariant culture, rounded to two decimals and
            // written with f2, so "36.456" becomes "36.46"; the output decimal separator follows
            // the current culture. The N columns receive the parsed float itself.
            dt_row["N1"] = float.Parse(n1, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            dt_row["AVG1"] = System.Math.Round(float.Parse(avg1, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            dt_row["Max1"] = System.Math.Round(float.Parse(max1, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            dt_row["Min1"] = System.Math.Round(float.Parse(min1, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            dt_row["SD1"] = System.Math.Round(float.Parse(sd1, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            dt_row["P1"] = PublicFunction.PercentValue(totalN, intN);

            intN = Convert.ToInt32(n2);
            dt_row["N2"] = float.Parse(n2, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            dt_row["AVG2"] = System.Math.Round(float.Parse(avg2, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            dt_row["Max2"] = System.Math.Round(float.Parse(max2, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            dt_row["Min2"] = System.Math.Round(float.Parse(min2, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            dt_row["SD2"] = System.Math.Round(float.Parse(sd2, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            dt_row["P2"] = PublicFunction.PercentValue(totalN, intN);

            intN = Convert.ToInt32(n3);
            dt_row["N3"] = float.Parse(n3, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            dt_row["AVG3"] = System.Math.Round(float.Parse(avg3, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            dt_row["Max3"] = System.Math.Round(float.Parse(max3, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            dt_row["Min3"] = System.Math.Round(float.Parse(min3, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            dt_row["SD3"] = System.Math.Round(float.Parse(sd3, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            dt_row["P3"] = PublicFunction.PercentValue(totalN, intN);

            intN = Convert.ToInt32(n4);
            dt_row["N4"] = float.Parse(n4, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            dt_row["AVG4"] = System.Math.Round(float.Parse(avg4, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            dt_row["Max4"] = System.Math.Round(float.Parse(max4, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            dt_row["Min4"] = System.Math.Round(float.Parse(min4, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            dt_row["SD4"] = System.Math.Round(float.Parse(sd4, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            dt_row["P4"] = PublicFunction.PercentValue(totalN, intN);

            // The T-prefixed columns hold localized captions, so the report's labels follow the
            // loaded language; TTarget is prefixed with the Thermo label.
            dt_row["TID"] = MainForm.Default.rm.GetString("UserProfile_UserID");
            dt_row["TName"] = MainForm.Default.rm.GetString("UserName");
            dt_row["TBirthday"] = MainForm.Default.rm.GetString("UserProfile_Birthday");
            dt_row["TSex"] = MainForm.Default.rm.GetString("UserProfile_Sex");
            dt_row["THeight"] = MainForm.Default.rm.GetString("UserProfile_Height");
            dt_row["TWeight"] = MainForm.Default.rm.GetString("UserProfile_Weight");
            dt_row["TTarget"] = str_thermo + " " + MainForm.Default.rm.GetString("UserProfile_BG_Target");

            dt_row["TRange"] = MainForm.Default.rm.GetString("RRange");
            dt_row["TNumber"] = MainForm.Default.rm.GetString("RNumber");
            dt_row["TPercent"] = MainForm.Default.rm.GetString("RPercent");
            dt_row["TMax"] = MainForm.Default.rm.GetString("RMax");
            dt_row["TMin"] = MainForm.Default.rm.GetString("RMin");
            dt_row["TAverage"] = MainForm.Default.rm.GetString("RAVG");
            dt_row["TSD"] = MainForm.Default.rm.GetString("RSD");
            dt_row["TAll"] = MainForm.Default.rm.GetString("RAll");
            dt_row["TAboveTarget"] = MainForm.Default.rm.GetString("RAbove");
            dt_row["TWithinTarget"] = MainForm.Default.rm.GetString("RWithin");
            dt_row["TBelowTarget"] = MainForm.Default.rm.GetString("RBelow");

            dt_row["TDate"] = MainForm.Default.rm.GetString("Date");
            dt_row["TTime"] = MainForm.Default.rm.GetString("Time");
            // The value column caption carries the unit name for setting 8, the same unit used for
            // the target columns.
            dt_row["TValue"] = MainForm.Default.rm.GetString("DownLoad_DataGridView_Value") + "(" + PublicFunction.getUserSetting_Unit_Name(8) + ")";
            dt_row["TNote"] = MainForm.Default.rm.GetString("Note");

            // The print date and time go through the same formatting helpers as the record rows,
            // so they follow the user's date and time formats.
            dt_row["NowDate"] = PublicFunction.DateFormat(PublicFunction.DateTime2String_Date(DateTime.Now), MainForm.sDateFormat);
            dt_row["NowTime"] = PublicFunction.TimeFormat(PublicFunction.DateTime2String_Time(DateTime.Now), MainForm.sTimeFormat);

            dt_IRT.Rows.Add(dt_row);

            // The cursor is restored before the viewer opens. ShowDialog blocks until the viewer
            // closes, and the form is disposed explicitly because a form shown with ShowDialog is
            // not disposed on close.
            this.Cursor = Cursors.Default;
            IRT_ReportViewerForm IRT_RVF = new IRT_ReportViewerForm(dt_IRT, ds_img);
            IRT_RVF.LoadData();
            IRT_RVF.StartPosition = FormStartPosition.CenterParent;
            IRT_RVF.ShowDialog();
            IRT_RVF.Dispose();
            this.PB_OK.Focus();  //將輸出完畢後的Focus Out

        }

        /// <summary>
        /// Hover image. MouseDown swaps to the pressed image and MouseLeave back to the plain one.
        /// </summary>
        private void PB_OK_MouseEnter(object sender, EventArgs e)
        {
            PB_OK.Image = global::My.Resources.Resources.Button_OK_Select;
        }

        private void PB_OK_MouseDown(object sender, MouseEventArgs e)
        {
            PB_OK.Image = global::My.Resources.Resources.Button_OK_Enter;
        }

        /// <summary>
        /// After a click, the flag is cleared and the plain image restored. Without the flag, the
        /// pointer is still over the button, so the hover image returns.
        /// </summary>
        private void PB_OK_MouseUp(object sender, MouseEventArgs e)
        {
            if(bIsShowMessageBox)
            {
                bIsShowMessageBox = false;
                PB_OK.Image = global::My.Resources.Resources.Button_OK;
            }
            else
            {
                PB_OK.Image = global::My.Resources.Resources.Button_OK_Select;
            } 
        }

        private void PB_OK_MouseLeave(object sender, EventArgs e)
        {
            PB_OK.Image = global::My.Resources.Resources.Button_OK;
        }

        /// <summary>
        /// Components, including the tooltip, are released only when disposing is true; base
        /// disposal always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the tooltip inside components, the OK picture box with its five mouse handlers
        /// and the condition bar in Chart mode, then adds both to this control and wires Load.
        /// BeginInit/EndInit and SuspendLayout/ResumeLayout bracket the setup.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.TT_BGPrintReport = new System.Windows.Forms.ToolTip(this.components);
            this.PB_OK = new System.Windows.Forms.PictureBox();
            this.ThermoDataCondition1 = new BPDataCondition();
            ((System.ComponentModel.ISupportInitialize)(this.PB_OK)).BeginInit();
            this.SuspendLayout();
            // 
            // PB_OK
            // 
            this.PB_OK.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.PB_OK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.PB_OK.Image = global::My.Resources.Resources.Button_OK;
            this.PB_OK.Location = new System.Drawing.Point(608, 490);
            this.PB_OK.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.PB_OK.Name = "PB_OK";
            this.PB_OK.Size = new System.Drawing.Size(100, 50);
            this.PB_OK.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PB_OK.TabIndex = 7;
            this.PB_OK.TabStop = false;
            this.PB_OK.MouseLeave += new System.EventHandler(this.PB_OK_MouseLeave);
            this.PB_OK.Click += new System.EventHandler(this.PB_OK_Click);
            this.PB_OK.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PB_OK_MouseDown);
            this.PB_OK.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PB_OK_MouseUp);
            this.PB_OK.MouseEnter += new System.EventHandler(this.PB_OK_MouseEnter);
            // 
            // ThermoDataCondition1
            // 
            this.ThermoDataCondition1.ConditionType = BPDataCondition.DataConditionType.Chart;
            this.ThermoDataCondition1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ThermoDataCondition1.Location = new System.Drawing.Point(14, 5);
            this.ThermoDataCondition1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.ThermoDataCondition1.Name = "ThermoDataCondition1";
            this.ThermoDataCondition1.Size = new System.Drawing.Size(690, 169);
            this.ThermoDataCondition1.TabIndex = 8;
            // 
            // ThermoPrintReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ThermoDataCondition1);
            this.Controls.Add(this.PB_OK);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "ThermoPrintReport";
            this.Size = new System.Drawing.Size(718, 584);
            this.Load += new System.EventHandler(this.BGPrintReport_Load);
            ((System.ComponentModel.ISupportInitialize)(this.PB_OK)).EndInit();
            this.ResumeLayout(false);
        }

    }
}
