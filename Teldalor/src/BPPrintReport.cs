/*
 * Builds a printable blood-pressure report for the current user profile from the query conditions
 * set in BpDataCondition1. Clicking PB_OK checks the date range, then calls getChart twice: the
 * first call renders the chart picked in the chart-group combo box from oldest-first rows, and the
 * second returns the same records newest-first for the detail table. The click handler then puts
 * the image and the formatted readings into a DataSet and fills a one-row header table, dt_BP,
 * with profile data, targets, per-group statistics and localized captions. Both go to a modal
 * BP_ReportViewerForm, while the mouse handlers swap PB_OK's image for its hover and pressed
 * states.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using PCLinkMSChart;

namespace Teldalor
{
    public partial class BPPrintReport : UserControl
    {
        // 是否已顯示訊息視窗
        bool bIsShowMessageBox;

        /// <summary>
        /// The control keeps one converter instance, but getChart declares a local of the same
        /// name, so each getChart call builds its chart data with a new converter.
        /// </summary>
        private Record2CarolChart R2CC = new Record2CarolChart();

        // 當前用使用者名稱
        private string UserName = "";
        /// <summary>
        /// The report's header table. Each click of PB_OK rebuilds it from scratch with exactly one
        /// row and passes it to the report viewer along with the DataSet that holds the image and
        /// detail rows.
        /// </summary>
        private DataTable dt_BP;

        public BPPrintReport()
        {
            // InitializeComponent has to run first because it creates BpDataCondition1, PB_OK and
            // the tool tip that the Load and click handlers use.
            InitializeComponent();

            // The name is read from the shared current-profile row once, when the control is
            // built. If the active profile changes later, this field keeps the old value until a
            // new control is created.
            UserName = PublicFunction.dr_Now_UserProfile["UserName"].ToString();
        }

        private void BPPrintReport_Load(object sender, EventArgs e)
        {
            // Fills the condition control's combo boxes when the control loads, before PB_OK can
            // be pressed. Later code reads CB_DataRange, CB_TimeRange and the chart-group combo,
            // so it depends on this step having run.
            BpDataCondition1.addComboBoxData();
            setToolTip();
        }

        private void setToolTip()
        {
            // The tool-tip text is fetched from the main form's resource manager under
            // Button_Query, so it follows whatever culture that resource manager resolves.
            TT_BPPrintReport.SetToolTip(PB_OK, MainForm.Default.rm.GetString("Button_Query"));
        }

        //取得圖表資料
        //傳出呈現圖表的資料
        private byte[] getChart(ref DataTable findData, 
            bool old2new)
        {
            // Queries the current user's BP records that match the conditions and writes them to
            // findData, sorted oldest first when old2new is true and newest first otherwise. It
            // then renders them as the chart kind chosen in BpDataCondition1's chart-group combo
            // and returns the chart's image bytes. Index 0 plots by date, 1 by time of day and 2
            // by weekday. Any other index returns null but leaves findData filled. Any exception
            // shows its message and returns null.
            Record2CarolChart R2CC = new Record2CarolChart();
            // Stays null unless one of the three switch cases assigns it.
            byte[] Chart_data = null;

            try
            {
                // Only the date part of the range pickers is kept. These values feed the MDate
                // filter and, for the date chart, the start and end of the plotted range.
                DateTime sBp_Start = BpDataCondition1.DTP_BGFrom.Value.Date;
                DateTime sBp_End = BpDataCondition1.DTP_BGTo.Value.Date;

                // The time pickers are read as whole values here, but only their time part is
                // turned into a string for the MTime filter below.
                DateTime dTP_StartTime = BpDataCondition1.DateTimePicker1.Value;
                DateTime dTP_EndTime = BpDataCondition1.DateTimePicker2.Value;

                //日期與時間都是最完整的情況
                string sqlScript = " where UserNo = " + PublicFunction.dr_Now_UserProfile["UserNo"].ToString() + " and PParasType = " + (int)PublicFunction.ParasType.BP;

                // The date filter is added only when the range selection is not All. With All,
                // every date is searched and the chart range is taken from the result rows further
                // down.
                if (Convert.ToInt16(BpDataCondition1.CB_DataRange.SelectedValue) != (int)PublicFunction.DateRange.All)//不是「全部的結果」
                {
                    //把日期的條件合出來
                    sqlScript += " and MDate >= '"
                        + PublicFunction.DateTime2String_Date(sBp_Start) + "' and MDate <= '"
                        + PublicFunction.DateTime2String_Date(sBp_End) + "'";
                }
                
                // Index 0 of the time-range combo adds no time filter. Any other index limits
                // MTime to the two pickers' times, inclusive at both ends.
                if (Convert.ToInt16(BpDataCondition1.CB_TimeRange.SelectedIndex) != 0)
                {
                    //把時間的條件合出來
                    sqlScript += " and MTime >= '"
                        + PublicFunction.DateTime2String_Time(dTP_StartTime) + "' and MTime <= '"
                        + PublicFunction.DateTime2String_Time(dTP_EndTime) + "'";

                }

                // Rows of the individual slot type are excluded in the query itself. The detail
                // loop in PB_OK_Click tests the same condition again on each row.
                sqlScript += " and PMeterSlotType != " + (int)PublicFunction.SlotTypes.individual;

                // old2new changes only the sort direction, so both calls from PB_OK_Click use the
                // same filter. Date is the main sort key and time breaks ties within a day.
                if (old2new == true)
                {
                    sqlScript += " Order by MDate Asc,MTime Asc";
                }
                else
                {
                    sqlScript += " Order by MDate Desc,MTime Desc";
                }

                // The result goes straight into the caller's variable, so findData stays filled
                // even if building the chart later throws and this method returns null.
                findData = PublicFunction.findData_MResult(sqlScript);

                // With All there are no picker dates to use, so the chart range comes from the
                // first and last result rows. When old2new is true these are the earliest and
                // latest dates: rows spanning the 2nd to the 9th of a month give a start on the
                // 2nd and an end on the 9th.
                if (Convert.ToInt16(BpDataCondition1.CB_DataRange.SelectedValue) == (int)PublicFunction.DateRange.All)
                {
                    if (findData.Rows.Count > 0)
                    {
                        // The column is named here as Mdate. A DataRow name lookup falls back to a
                        // case-insensitive match, so this finds the MDate column used in the
                        // query.
                        sBp_Start = Convert.ToDateTime(findData.Rows[0]["Mdate"].ToString());
                        sBp_End = Convert.ToDateTime(findData.Rows[findData.Rows.Count - 1]["Mdate"].ToString());
                    }
                    else
                    {
                        // With no rows the range defaults to one month back up to now. Both ends
                        // keep the current time of day rather than falling on a date boundary.
                        sBp_Start = System.DateTime.Now.AddMonths(-1);
                        sBp_End = System.DateTime.Now;
                    }
                }

                // The targets start at zero and getTarget fills them for the systolic, diastolic
                // and heart-rate profile entries. PB_OK_Click repeats the same three lookups for
                // the header table.
                float Sys_Target_High = 0, Sys_Target_Low = 0;
                float Dia_Target_High = 0, Dia_Target_Low = 0;
                float HR_Target_High = 0, HR_Target_Low = 0;

                PublicFunction.getTarget(ref Sys_Target_High, ref Sys_Target_Low, (int)PublicFunction.UserProfile.BP_Sys);
                PublicFunction.getTarget(ref Dia_Target_High, ref Dia_Target_Low, (int)PublicFunction.UserProfile.BP_Dia);
                PublicFunction.getTarget(ref HR_Target_High, ref HR_Target_Low, (int)PublicFunction.UserProfile.BP_HR);

                // Converts the query rows into the structure the chart classes take. In this
                // method all three cases read retList, and only the date chart reads
                // i1DayMaxCount.
                stBPchart iList = R2CC.setSource2BP(findData);


                float Legend_x = 0, Legend_Y = 0;

                // Legend_Convert_BP writes the legend position through the two refs. Only the
                // time-of-day chart in case 1 passes it on through setLegend.
                PublicFunction.Legend_Convert_BP(ref Legend_x, ref Legend_Y);

                // The combo read here is the one nested inside BpDataCondition1. The
                // BpChartGroupComboBox1 placed in this control's own GroupBox1, which the designer
                // sets invisible, is not used.
                switch (BpDataCondition1.BpChartGroupComboBox1.ComboBox1.SelectedIndex)
                {
                    case 0:
                        // Case 0 is the date-based trend. The display date format, time format and
                        // chart colour set come from the main form, and each call builds a new
                        // chart object.
                        PressureLinearTrend chartWinForm = new PCLinkMSChart.PressureLinearTrend(MainForm.sDateFormat, MainForm.sTimeFormat, MainForm.MSChart_color);

                        //加大
                        chartWinForm.Location = new System.Drawing.Point(3, 3);

                        //lines
                        chartWinForm.BPDataList = iList.retList;
                        // The per-day maximum record count from the conversion is passed here. The
                        // other two chart kinds do not receive it.
                        chartWinForm.BPMaxRecordCountByDate = iList.i1DayMaxCount;
                        chartWinForm.setLegends(MainForm.Default.rm.GetString("DataGridView_Sys"), MainForm.Default.rm.GetString("DataGridView_Dia"), MainForm.Default.rm.GetString("Pulse"));

                        // The three titles are for the date axis, the pressure axis with its unit
                        // string and the heart-rate axis in BPM. The four zeros after each title
                        // are passed unchanged for all three axes.
                        chartWinForm.setAxisTitle(MainForm.Default.rm.GetString("Date"), 0, 0, 0, 0,
                                MainForm.Default.rm.GetString("BP") + " (" + PublicFunction.getUnitString(global::My.Settings.Default.SBPUnit) + ")",
                                    0, 0, 0, 0,
                                MainForm.Default.rm.GetString("UserProfile_Heartrate") + " (" + MainForm.Default.rm.GetString("BPM") + ")",
                                    0, 0, 0, 0);

                        // This chart takes each target as low then high. The setters used by the
                        // time and weekday charts take high then low, so the argument order
                        // differs between the cases.
                        chartWinForm.setTargetRange(
                            Sys_Target_Low, Sys_Target_High, Dia_Target_Low, Dia_Target_High, HR_Target_Low,
                            HR_Target_High,
                            MainForm.Default.rm.GetString("DataGridView_Sys") + " " + MainForm.Default.rm.GetString("TargetRange"),
                            MainForm.Default.rm.GetString("DataGridView_Dia") + " " + MainForm.Default.rm.GetString("TargetRange"),
                            MainForm.Default.rm.GetString("Pulse") + " " + MainForm.Default.rm.GetString("TargetRange"));

                        // The two branches differ only in the unit enum given to ExeQuery: mmHg
                        // when that is the configured unit, kPa for any other setting. This is the
                        // only chart that receives the start and end dates.
                        if (global::My.Settings.Default.SBPUnit == VitalSignCommon.BpUnit.Default_mmHg)
                        {
                            chartWinForm.ExeQuery(sBp_Start, sBp_End, PCLinkMSChart.MPUnitEnum.BP_HR_mmhg, PublicFunction.getUnitString(global::My.Settings.Default.SBPUnit), MainForm.Default.rm.GetString("BPM"), true);
                        }
                        else
                        {
                            chartWinForm.ExeQuery(sBp_Start, sBp_End, PCLinkMSChart.MPUnitEnum.BP_HR_kpa, PublicFunction.getUnitString(global::My.Settings.Default.SBPUnit), MainForm.Default.rm.GetString("BPM"), true);
                        }

                        // All three cases end the same way: ExeQuery, then showChart, then
                        // getImage to get the bytes returned to the caller.
                        chartWinForm.showChart();
                        Chart_data = chartWinForm.getImage();
                        break;
                    case 1:
                        // Case 1 plots readings against time of day. Unlike case 0, no date range
                        // is passed, so sBp_Start and sBp_End are not used by this chart.
                        PressureLinearTrendByTime Chart2 = new PCLinkMSChart.PressureLinearTrendByTime(MainForm.sDateFormat, MainForm.sTimeFormat, MainForm.MSChart_color);

                        //加大
                        Chart2.Location = new System.Drawing.Point(3, 3);


                        //lines
                        Chart2.Para1DataList = iList.retList;
                        // The names of the three series and the low and high markers come from
                        // resource strings, set the same way in cases 1 and 2.
                        Chart2.setSlotName(MainForm.Default.rm.GetString("DataGridView_Sys"), MainForm.Default.rm.GetString("DataGridView_Dia"), MainForm.Default.rm.GetString("Pulse"));
                        Chart2.setHiLoName(MainForm.Default.rm.GetString("Meter_display_low"), MainForm.Default.rm.GetString("Meter_display_Hi"));

                        // The x-axis title is the visible text of the selected chart-group item,
                        // not a fixed resource string.
                        Chart2.setAxisTitle(BpDataCondition1.BpChartGroupComboBox1.ComboBox1.Text.ToString(), 0, 0, 0, 0,
                                MainForm.Default.rm.GetString("BP") + " (" + PublicFunction.getUnitString(global::My.Settings.Default.SBPUnit) + ")",
                                    0, 0, 0, 0,
                                MainForm.Default.rm.GetString("UserProfile_Heartrate") + " (" + MainForm.Default.rm.GetString("BPM") + ")",
                                    0, 0, 0, 0);

                        // Fixes the time axis to the 24-hour enum value. Case 2 does not set
                        // TimeStyle.
                        Chart2.TimeStyle = PCLinkMSChart.MPTimeTrendEnum.RWD_24h;
                        Chart2.setShowAverage = MainForm.Default.rm.GetString("RAVG");
                        Chart2.setPara1TargetRange_Sys(Sys_Target_High, Sys_Target_Low, MainForm.Default.rm.GetString("DataGridView_Sys") + " " + MainForm.Default.rm.GetString("TargetRange"));
                        Chart2.setPara1TargetRange_Dia(Dia_Target_High, Dia_Target_Low, MainForm.Default.rm.GetString("DataGridView_Dia") + " " + MainForm.Default.rm.GetString("TargetRange"));

                        Chart2.setPara1TargetRange_HR(HR_Target_High, HR_Target_Low, MainForm.Default.rm.GetString("Pulse") + " " + MainForm.Default.rm.GetString("TargetRange"));
                        // Only this case applies the legend position computed by
                        // Legend_Convert_BP.
                        Chart2.setLegend(Legend_x, Legend_Y);

                        if (global::My.Settings.Default.SBPUnit == VitalSignCommon.BpUnit.Default_mmHg)
                        {
                            // The flag arguments differ from case 2, which passes false in the
                            // fourth and seventh positions where this case passes true.
                            Chart2.ExeQuery(PCLinkMSChart.MPUnitEnum.BP_HR_mmhg, PublicFunction.getUnitString(global::My.Settings.Default.SBPUnit), true, true, MainForm.Default.rm.GetString("BPM"), true, true);
                        }
                        else
                        {
                            Chart2.ExeQuery(PCLinkMSChart.MPUnitEnum.BP_HR_kpa, PublicFunction.getUnitString(global::My.Settings.Default.SBPUnit), true, true, MainForm.Default.rm.GetString("BPM"), true, true);
                        }
                        Chart2.showChart();


                        Chart_data = Chart2.getImage();

                        break;
                    case 2:
                        // The weekday labels are added from WeekDay_2 through WeekDay_7 and end
                        // with WeekDay_1. The order of this list, not the numbers in the resource
                        // keys, decides which label each weekday position of the chart shows.
                        List<String> weekList = new List<String>();
                        weekList.Add(MainForm.Default.rm.GetString("WeekDay_2"));
                        weekList.Add(MainForm.Default.rm.GetString("WeekDay_3"));
                        weekList.Add(MainForm.Default.rm.GetString("WeekDay_4"));
                        weekList.Add(MainForm.Default.rm.GetString("WeekDay_5"));
                        weekList.Add(MainForm.Default.rm.GetString("WeekDay_6"));
                        weekList.Add(MainForm.Default.rm.GetString("WeekDay_7"));
                        weekList.Add(MainForm.Default.rm.GetString("WeekDay_1"));

                        // Index 2 is the weekday chart. It is built like case 1, plus the label
                        // list, and without TimeStyle or a legend position.
                        PressureLinearTrendByWeek Chart3 = new PCLinkMSChart.PressureLinearTrendByWeek(MainForm.sDateFormat, MainForm.sTimeFormat, MainForm.MSChart_color);

                        // The label list is assigned before the data, target and query calls.
                        Chart3.setWeekList = weekList;
                        //加大 
                        Chart3.Location = new System.Drawing.Point(3, 3);

                        //lines
                        Chart3.Para1DataList = iList.retList;
                        Chart3.setSlotName(MainForm.Default.rm.GetString("DataGridView_Sys"), MainForm.Default.rm.GetString("DataGridView_Dia"), MainForm.Default.rm.GetString("Pulse"));
                        Chart3.setHiLoName(MainForm.Default.rm.GetString("Meter_display_low"), MainForm.Default.rm.GetString("Meter_display_Hi"));

                        Chart3.setAxisTitle(BpDataCondition1.BpChartGroupComboBox1.ComboBox1.Text.ToString(), 0, 0, 0, 0,
                                MainForm.Default.rm.GetString("BP") + " (" + PublicFunction.getUnitString(global::My.Settings.Default.SBPUnit) + ")",
                                    0, 0, 0, 0,
                                MainForm.Default.rm.GetString("UserProfile_Heartrate") + " (" + MainForm.Default.rm.GetString("BPM") + ")",
                                    0, 0, 0, 0);
                        // The average-line label is set from the RAVG resource, as in case 1.
                        Chart3.setShowAverage = MainForm.Default.rm.GetString("RAVG");
                        Chart3.setPara1TargetRange_Sys(Sys_Target_High, Sys_Target_Low, MainForm.Default.rm.GetString("DataGridView_Sys") + " " + MainForm.Default.rm.GetString("TargetRange"));
                        Chart3.setPara1TargetRange_Dia(Dia_Target_High, Dia_Target_Low, MainForm.Default.rm.GetString("DataGridView_Dia") + " " + MainForm.Default.rm.GetString("TargetRange"));
                        Chart3.setPara1TargetRange_HR(HR_Target_High, HR_Target_Low, MainForm.Default.rm.GetString("Pulse") + " " + MainForm.Default.rm.GetString("TargetRange"));

                        // The same unit choice as the other cases, with the weekday chart's own
                        // flag pattern.
                        if (global::My.Settings.Default.SBPUnit == VitalSignCommon.BpUnit.Default_mmHg)
                        {
                            Chart3.ExeQuery(PCLinkMSChart.MPUnitEnum.BP_HR_mmhg, PublicFunction.getUnitString(global::My.Settings.Default.SBPUnit), true, false, MainForm.Default.rm.GetString("BPM"), true, false);
                        }
                        else
                        {
                            Chart3.ExeQuery(PCLinkMSChart.MPUnitEnum.BP_HR_kpa, PublicFunction.getUnitString(global::My.Settings.Default.SBPUnit), true, false, MainForm.Default.rm.GetString("BPM"), true, false);
                        }
                        Chart3.showChart();


                        Chart_data = Chart3.getImage();

                        break;
                }

                // Returns null when the index matches none of the cases, for example -1 when
                // nothing is selected.
                return Chart_data;
            }
            catch (Exception e)
            {
                // The error is shown and not rethrown, so callers see only a null image.
                // PB_OK_Click stores the result in the image row without checking for null.
                MessageBox.Show(e.Message);
                return null;
            }
        }

        //使用者點選「確定」執行的動作
        private void PB_OK_Click(object sender, EventArgs e)
        {
            // Set on every click so that MouseUp puts back PB_OK's plain image and clears the
            // flag, rather than leaving the pressed or hover image after the dialogs shown below.
            bIsShowMessageBox = true;
            // Takes focus to this control. Before the work starts, focus moves to Label4, and
            // PB_OK gets it back at the end.
            this.Focus();

            //日期範圍的確認
            if (Convert.ToInt16(BpDataCondition1.CB_DataRange.SelectedValue) != (int)PublicFunction.DateRange.All)
            {
                // The range is checked only when it is not All. If checkTimeRange rejects the From
                // and To dates, a message is shown and the handler returns without running any
                // query.
                if (!PublicFunction.checkTimeRange(BpDataCondition1.DTP_BGFrom.Value.Date, BpDataCondition1.DTP_BGTo.Value.Date))
                {
                    MessageBox.Show(MainForm.Default.rm.GetString("DateRangeWrong"), MainForm.APP_Title);
                    return;
                }
            }

            // getChart fills this through its ref parameter. Starting from null means a query that
            // fails before assigning it leaves it null.
            DataTable findData = null;
            BpDataCondition1.Label4.Focus();
            // The wait cursor is put back to the default just before the report viewer opens.
            Cursor = Cursors.WaitCursor;

            // The DataSet takes two tables to the viewer: table 0 is ImageBP with one byte-array
            // cell, and table 1 is DataResultBP with the detail rows. Code below refers to them by
            // index, so they must be added in this order.
            DataSet dataSet = new DataSet();

            //圖表
            //新增資料表
            dataSet.Tables.Add("ImageBP");


            //建立圖片
            //插入資料行
            dataSet.Tables[0].Columns.Add("image", System.Type.GetType("System.Byte[]"));



            //建立資料列
            DataRow dataRow = dataSet.Tables[0].NewRow();
            //插入資料列
            dataRow[0] = getChart(ref findData,
            true);

            // ImageBP ends up with a single row holding the oldest-first chart.
            dataSet.Tables[0].Rows.Add(dataRow);

            //資料

            findData = null; //搜尋結果
            // Called again only for findData, which now holds the same records newest first. The
            // chart this call renders is thrown away.
            getChart(ref findData, 
            false);

            //新增資料表
            dataSet.Tables.Add("DataResultBP");
            //插入資料行
            dataSet.Tables[1].Columns.Add("M_Date", System.Type.GetType("System.String"));
            dataSet.Tables[1].Columns.Add("M_Time", System.Type.GetType("System.String"));
            dataSet.Tables[1].Columns.Add("M_Value1", System.Type.GetType("System.String"));
            dataSet.Tables[1].Columns.Add("M_Value2", System.Type.GetType("System.String"));
            dataSet.Tables[1].Columns.Add("M_Value3", System.Type.GetType("System.String"));
            dataSet.Tables[1].Columns.Add("M_Note", System.Type.GetType("System.String"));

            // The localized BP caption. It is later joined with the Report resource string to form
            // the header title.
            string ReportTitle = MainForm.Default.rm.GetString("BP");//列印報表標題

            // If the second getChart failed before its query assigned findData, findData is still
            // null and DataResultBP stays empty.
            if (findData != null)
            {
                foreach (DataRow dr in findData.Rows)
                {
                    // Repeats, row by row, the slot-type exclusion that getChart puts in its
                    // query.
                    if (Convert.ToInt16(dr["PMeterSlotType"]) != (int)PublicFunction.SlotTypes.individual)//不等於個人設定
                    {
                        //建立資料列
                        string M_Date = string.Empty;
                        string M_Time = string.Empty;
                        string M_Value1 = string.Empty;
                        string M_Value2 = string.Empty;
                        string M_Value3 = string.Empty;
                        string M_Note = string.Empty;
                        //資料格式
                        M_Date = PublicFunction.DateFormat(dr["MDate"].ToString(), MainForm.sDateFormat);
                        M_Time = PublicFunction.TimeFormat(dr["MTime"].ToString(), MainForm.sTimeFormat);
                        // Systolic and diastolic values go through BPValueTransfer with the
                        // rounding set for the row's meter and parameter type, and the configured
                        // BP unit is appended. Pulse is shown as the raw float followed by the BPM
                        // string.
                        M_Value1 = PublicFunction.BPValueTransfer(Convert.ToSingle(dr["PValue1"]), PublicFunction.getMeterRound(dr["MeterNo"].ToString(), (PublicFunction.ParasType)Convert.ToInt16(dr["PParasType"].ToString()) )) + " " + PublicFunction.getUnitString(global::My.Settings.Default.SBPUnit);
                        M_Value2 = PublicFunction.BPValueTransfer(Convert.ToSingle(dr["PValue2"]), PublicFunction.getMeterRound(dr["MeterNo"].ToString(), (PublicFunction.ParasType)Convert.ToInt16(dr["PParasType"].ToString()) )) + " " + PublicFunction.getUnitString(global::My.Settings.Default.SBPUnit);
                        M_Value3 = Convert.ToSingle(dr["PValue3"]).ToString() + " " + MainForm.Default.rm.GetString("BPM");
                        // The note is copied as text. A DBNull note becomes an empty string
                        // through ToString.
                        M_Note = dr["Note"].ToString();
                        //建立資料列
                        DataRow drow = dataSet.Tables[1].NewRow();
                        //插入資料列
                        drow["M_Date"] = M_Date;
                        drow["M_Time"] = M_Time;
                        drow["M_Value1"] = M_Value1;
                        drow["M_Value2"] = M_Value2;
                        drow["M_Value3"] = M_Value3;
                        drow["M_Note"] = M_Note;
                        // Every row that passes the slot-type test gets exactly one detail row, in
                        // newest-first order.
                        dataSet.Tables[1].Rows.Add(drow);
                    }
                }
            }

            //列印
            dt_BP = new DataTable();
            // dt_BP is recreated on every click, so columns are never added twice. Columns.Add
            // with only a name creates string columns.
            dt_BP.Columns.Add("ReportTitle");
            dt_BP.Columns.Add("UserID");
            dt_BP.Columns.Add("UserName");
            dt_BP.Columns.Add("Birthday");
            dt_BP.Columns.Add("Sex");
            dt_BP.Columns.Add("Height");
            dt_BP.Columns.Add("Weight");


            //target

            dt_BP.Columns.Add("Sys_LTraget");
            dt_BP.Columns.Add("Sys_UTraget");
            dt_BP.Columns.Add("Dia_LTraget");
            dt_BP.Columns.Add("Dia_UTraget");
            dt_BP.Columns.Add("HR_LTraget");
            dt_BP.Columns.Add("HR_UTraget");

            dt_BP.Columns.Add("BP_Unit");
            dt_BP.Columns.Add("HR_Unit");


            //周期統計結果
            //6-2收縮壓
            dt_BP.Columns.Add("S_N1");
            dt_BP.Columns.Add("S_AVG1");
            dt_BP.Columns.Add("S_Max1");
            dt_BP.Columns.Add("S_Min1");
            dt_BP.Columns.Add("S_SD1");
            dt_BP.Columns.Add("S_P1");
            dt_BP.Columns.Add("S_N2");
            dt_BP.Columns.Add("S_AVG2");
            dt_BP.Columns.Add("S_Max2");
            dt_BP.Columns.Add("S_Min2");
            dt_BP.Columns.Add("S_SD2");
            dt_BP.Columns.Add("S_P2");
            dt_BP.Columns.Add("S_N3");
            dt_BP.Columns.Add("S_AVG3");
            dt_BP.Columns.Add("S_Max3");
            dt_BP.Columns.Add("S_Min3");
            dt_BP.Columns.Add("S_SD3");
            dt_BP.Columns.Add("S_P3");
            dt_BP.Columns.Add("S_N4");
            dt_BP.Columns.Add("S_AVG4");
            dt_BP.Columns.Add("S_Max4");
            dt_BP.Columns.Add("S_Min4");
            dt_BP.Columns.Add("S_SD4");
            dt_BP.Columns.Add("S_P4");

            dt_BP.Columns.Add("D_N1");
            dt_BP.Columns.Add("D_AVG1");
            dt_BP.Columns.Add("D_Max1");
            dt_BP.Columns.Add("D_Min1");
            dt_BP.Columns.Add("D_SD1");
            dt_BP.Columns.Add("D_P1");
            dt_BP.Columns.Add("D_N2");
            dt_BP.Columns.Add("D_AVG2");
            dt_BP.Columns.Add("D_Max2");
            dt_BP.Columns.Add("D_Min2");
            dt_BP.Columns.Add("D_SD2");
            dt_BP.Columns.Add("D_P2");
            dt_BP.Columns.Add("D_N3");
            dt_BP.Columns.Add("D_AVG3");
            dt_BP.Columns.Add("D_Max3");
            dt_BP.Columns.Add("D_Min3");
            dt_BP.Columns.Add("D_SD3");
            dt_BP.Columns.Add("D_P3");
            dt_BP.Columns.Add("D_N4");
            dt_BP.Columns.Add("D_AVG4");
            dt_BP.Columns.Add("D_Max4");
            dt_BP.Columns.Add("D_Min4");
            dt_BP.Columns.Add("D_SD4");
            dt_BP.Columns.Add("D_P4");

            dt_BP.Columns.Add("H_N1");
            dt_BP.Columns.Add("H_AVG1");
            dt_BP.Columns.Add("H_Max1");
            dt_BP.Columns.Add("H_Min1");
            dt_BP.Columns.Add("H_SD1");
            dt_BP.Columns.Add("H_P1");
            dt_BP.Columns.Add("H_N2");
            dt_BP.Columns.Add("H_AVG2");
            dt_BP.Columns.Add("H_Max2");
            dt_BP.Columns.Add("H_Min2");
            dt_BP.Columns.Add("H_SD2");
            dt_BP.Columns.Add("H_P2");
            dt_BP.Columns.Add("H_N3");
            dt_BP.Columns.Add("H_AVG3");
            dt_BP.Columns.Add("H_Max3");
            dt_BP.Columns.Add("H_Min3");
            dt_BP.Columns.Add("H_SD3");
            dt_BP.Columns.Add("H_P3");
            dt_BP.Columns.Add("H_N4");
            dt_BP.Columns.Add("H_AVG4");
            dt_BP.Columns.Add("H_Max4");
            dt_BP.Columns.Add("H_Min4");
            dt_BP.Columns.Add("H_SD4");
            dt_BP.Columns.Add("H_P4");

            //表格標題
            dt_BP.Columns.Add("TID");

            // Columns starting with T hold localized captions for the report layout rather than
            // data.
            dt_BP.Columns.Add("TName");
            dt_BP.Columns.Add("TBirthday");
            dt_BP.Columns.Add("TSex");
            dt_BP.Columns.Add("THeight");
            dt_BP.Columns.Add("TWeight");

            dt_BP.Columns.Add("TSysTarget");
            dt_BP.Columns.Add("TDiaTarget");
            dt_BP.Columns.Add("THRTarget");

            dt_BP.Columns.Add("TRange");
            dt_BP.Columns.Add("TNumber");
            dt_BP.Columns.Add("TPercent");
            dt_BP.Columns.Add("TMax");
            dt_BP.Columns.Add("TMin");
            dt_BP.Columns.Add("TAverage");
            dt_BP.Columns.Add("TSD");
            dt_BP.Columns.Add("TAll");
            dt_BP.Columns.Add("TAbove");
            dt_BP.Columns.Add("TWithin");
            dt_BP.Columns.Add("TBelow");
            dt_BP.Columns.Add("TDate");
            dt_BP.Columns.Add("TTime");
            dt_BP.Columns.Add("TSys");
            dt_BP.Columns.Add("TDia");
            dt_BP.Columns.Add("TPulse");

            dt_BP.Columns.Add("TNote");

            // NowDate and NowTime record when the report was produced.
            dt_BP.Columns.Add("NowDate");

            dt_BP.Columns.Add("NowTime");




            // The header table gets exactly this one row, holding profile data, targets,
            // statistics and captions.
            DataRow row_BP = dt_BP.NewRow();
            row_BP["ReportTitle"] = ReportTitle + " " + MainForm.Default.rm.GetString("Report");
            row_BP["UserID"] = PublicFunction.dr_Now_UserProfile["UserID"].ToString();
            row_BP["UserName"] = PublicFunction.dr_Now_UserProfile["UserName"].ToString();
            row_BP["Birthday"] = PublicFunction.DateFormat(PublicFunction.dr_Now_UserProfile["Birthday"].ToString(),MainForm.sDateFormat);
            // Gender text "0" maps to the male caption. Any other value, including an empty one,
            // maps to the female caption.
            if (PublicFunction.dr_Now_UserProfile["Gender"].ToString() == "0")
            {
                row_BP["Sex"] = MainForm.Default.rm.GetString("Sex_M");
            }
            else
            {
                row_BP["Sex"] = MainForm.Default.rm.GetString("Sex_F");
            }
            // The stored height is shown as-is when the setting is cm, so 170 gives "170.0" plus
            // the cm caption. Otherwise two helpers turn it into a feet value and an inch value,
            // each shown with one decimal.
            if (global::My.Settings.Default.SHeightUnit == VitalSignCommon.HeightUnit.Default_cm)
            {
                row_BP["Height"] = String.Format("{0:F1}", System.Convert.ToSingle(PublicFunction.dr_Now_UserProfile["Height"])) + " " + MainForm.Default.rm.GetString("HeightUnit_cm");
            }
            else
            {
                row_BP["Height"] = String.Format("{0:F1}", PublicFunction.chFormValue_Height_Feet(System.Convert.ToSingle(PublicFunction.dr_Now_UserProfile["Height"])))
                        + " " + MainForm.Default.rm.GetString("UserProfile_feet") + " "
                        + String.Format("{0:F1}", PublicFunction.chFormValue_Height_Inch(System.Convert.ToSingle(PublicFunction.dr_Now_UserProfile["Height"])))
                        + " " + MainForm.Default.rm.GetString("UserProfile_inch");
            }

            // Weight works the same way: the raw value with the kg caption, or the
            // chFormValue_Weight result with the pound caption, in both cases with one decimal.
            if (global::My.Settings.Default.SWeightUnit == VitalSignCommon.WeightUnit.Default_kg)
            {
                row_BP["Weight"] = String.Format("{0:F1}", System.Convert.ToSingle(PublicFunction.dr_Now_UserProfile["Weight"])) + " " + MainForm.Default.rm.GetString("WeightUnit_kg");
            }
            else
            {
                row_BP["Weight"] = String.Format("{0:F1}", PublicFunction.chFormValue_Weight(System.Convert.ToSingle(PublicFunction.dr_Now_UserProfile["Weight"]))) + " " + MainForm.Default.rm.GetString("WeightUnit_pound");
            }

            //target
            float Sys_Target_High = 0, Sys_Target_Low = 0;
            float Dia_Target_High = 0, Dia_Target_Low = 0;
            float HR_Target_High = 0, HR_Target_Low = 0;

            // The same target lookups as in getChart, run again because those values were locals
            // of that method.
            PublicFunction.getTarget(ref Sys_Target_High, ref Sys_Target_Low, (int)PublicFunction.UserProfile.BP_Sys);
            PublicFunction.getTarget(ref Dia_Target_High, ref Dia_Target_Low, (int)PublicFunction.UserProfile.BP_Dia);
            PublicFunction.getTarget(ref HR_Target_High, ref HR_Target_Low, (int)PublicFunction.UserProfile.BP_HR);

            // In mmHg the pressure targets are cut to whole numbers, so 139.9 becomes 139. In the
            // other unit they are formatted with one decimal, so 18.66 becomes "18.7".
            if (global::My.Settings.Default.SBPUnit == VitalSignCommon.BpUnit.Default_mmHg)
            {
                row_BP["Sys_LTraget"] = (int)Sys_Target_Low;
                row_BP["Sys_UTraget"] = (int)Sys_Target_High;

                row_BP["Dia_LTraget"] = (int)Dia_Target_Low;
                row_BP["Dia_UTraget"] = (int)Dia_Target_High;
            }
            else
            {
                row_BP["Sys_LTraget"] = String.Format("{0:F1}", Sys_Target_Low);
                row_BP["Sys_UTraget"] = String.Format("{0:F1}", Sys_Target_High);

                row_BP["Dia_LTraget"] = String.Format("{0:F1}", Dia_Target_Low);
                row_BP["Dia_UTraget"] = String.Format("{0:F1}", Dia_Target_High);
            }

            // Heart-rate targets are stored as their float values under every unit setting, with
            // no truncation and no fixed number of decimals.
            row_BP["HR_LTraget"] = HR_Target_Low;
            row_BP["HR_UTraget"] = HR_Target_High;

            row_BP["BP_Unit"] = PublicFunction.getUnitString(global::My.Settings.Default.SBPUnit);
            row_BP["HR_Unit"] = MainForm.Default.rm.GetString("BPM");

            //周期統計7-1收縮壓及6-2收縮壓
            string N1, N2, N3, N4;
            string AVG1, AVG2, AVG3, AVG4;
            string Max1, Max2, Max3, Max4;
            string Min1, Min2, Min3, Min4;
            string SD1, SD2, SD3, SD4;

            // Kind 1 is passed with the systolic targets. Through its out parameters the helper
            // returns the count, average, max, min and SD as strings for each of four groups, and
            // the same variables are reused by the diastolic and heart-rate calls. No try block
            // surrounds this work, so an exception here leaves the click handler.
            PublicFunction.BPreportValue(1, findData, Sys_Target_High, Sys_Target_Low, out N1, out AVG1, out Max1, out Min1, out SD1, out N2, out AVG2, out Max2, out Min2, out SD2, out N3, out AVG3, out Max3, out Min3, out SD3, out N4, out AVG4, out Max4, out Min4, out SD4);

            // totalCount keeps the group-1 count, and every percentage in this block is taken
            // against it. For the first percentage both arguments are that count; for the later
            // ones groupCount is replaced by each group's count, for example N1 = 20 and N3 = 5
            // passes (20, 5).
            int totalCount = System.Convert.ToInt32(N1);
            int groupCount = System.Convert.ToInt32(N1);

            row_BP["S_N1"] = N1;
            // Each statistic string is parsed with the invariant culture, so it needs a dot as the
            // decimal separator; empty or non-numeric text throws. It is rounded to two places, so
            // 123.456 gives 123.46. ToString("f2") then formats with the current culture, so the
            // stored text can contain a comma.
            row_BP["S_AVG1"] = Math.Round(float.Parse(AVG1, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["S_Max1"] = Math.Round(float.Parse(Max1, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["S_Min1"] = Math.Round(float.Parse(Min1, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["S_SD1"] = Math.Round(float.Parse(SD1, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["S_P1"] = PublicFunction.PercentValue(totalCount, groupCount);


            groupCount = System.Convert.ToInt32(N2);

            row_BP["S_N2"] = N2;
            row_BP["S_AVG2"] = Math.Round(float.Parse(AVG2, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["S_Max2"] = Math.Round(float.Parse(Max2, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["S_Min2"] = Math.Round(float.Parse(Min2, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["S_SD2"] = Math.Round(float.Parse(SD2, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["S_P2"] = PublicFunction.PercentValue(totalCount, groupCount);


            groupCount = System.Convert.ToInt32(N3);

            row_BP["S_N3"] = N3;
            row_BP["S_AVG3"] = Math.Round(float.Parse(AVG3, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["S_Max3"] = Math.Round(float.Parse(Max3, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["S_Min3"] = Math.Round(float.Parse(Min3, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["S_SD3"] = Math.Round(float.Parse(SD3, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["S_P3"] = PublicFunction.PercentValue(totalCount, groupCount);

            groupCount = System.Convert.ToInt32(N4);

            row_BP["S_N4"] = N4;
            row_BP["S_AVG4"] = Math.Round(float.Parse(AVG4, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["S_Max4"] = Math.Round(float.Parse(Max4, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["S_Min4"] = Math.Round(float.Parse(Min4, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["S_SD4"] = Math.Round(float.Parse(SD4, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["S_P4"] = PublicFunction.PercentValue(totalCount, groupCount);



            //周期統計7-2舒張壓

            PublicFunction.BPreportValue(2, findData, Dia_Target_High, Dia_Target_Low, out N1, out AVG1, out Max1, out Min1, out SD1, out N2, out AVG2, out Max2, out Min2, out SD2, out N3, out AVG3, out Max3, out Min3, out SD3, out N4, out AVG4, out Max4, out Min4, out SD4);

            // The diastolic call has overwritten all twenty out strings. totalCount is reset to
            // that call's group-1 count so diastolic percentages are not taken against the
            // systolic total.
            totalCount = System.Convert.ToInt32(N1);
            groupCount = System.Convert.ToInt32(N1);

            row_BP["D_N1"] = N1;
            row_BP["D_AVG1"] = Math.Round(float.Parse(AVG1, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["D_Max1"] = Math.Round(float.Parse(Max1, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["D_Min1"] = Math.Round(float.Parse(Min1, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["D_SD1"] = Math.Round(float.Parse(SD1, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["D_P1"] = PublicFunction.PercentValue(totalCount, groupCount);

            groupCount = System.Convert.ToInt32(N2);

            row_BP["D_N2"] = N2;
            row_BP["D_AVG2"] = Math.Round(float.Parse(AVG2, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["D_Max2"] = Math.Round(float.Parse(Max2, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["D_Min2"] = Math.Round(float.Parse(Min2, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["D_SD2"] = Math.Round(float.Parse(SD2, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["D_P2"] = PublicFunction.PercentValue(totalCount, groupCount);

            groupCount = System.Convert.ToInt32(N3);

            row_BP["D_N3"] = N3;
            row_BP["D_AVG3"] = Math.Round(float.Parse(AVG3, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["D_Max3"] = Math.Round(float.Parse(Max3, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["D_Min3"] = Math.Round(float.Parse(Min3, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["D_SD3"] = Math.Round(float.Parse(SD3, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["D_P3"] = PublicFunction.PercentValue(totalCount, groupCount);

            groupCount = System.Convert.ToInt32(N4);

            row_BP["D_N4"] = N4;
            row_BP["D_AVG4"] = Math.Round(float.Parse(AVG4, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["D_Max4"] = Math.Round(float.Parse(Max4, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["D_Min4"] = Math.Round(float.Parse(Min4, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["D_SD4"] = Math.Round(float.Parse(SD4, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["D_P4"] = PublicFunction.PercentValue(totalCount, groupCount);


            //周期統計7-3心博

            PublicFunction.BPreportValue(3, findData, HR_Target_High, HR_Target_Low, out N1, out AVG1, out Max1, out Min1, out SD1, out N2, out AVG2, out Max2, out Min2, out SD2, out N3, out AVG3, out Max3, out Min3, out SD3, out N4, out AVG4, out Max4, out Min4, out SD4);

            // The same reset for heart rate, which uses kind 3 and the heart-rate targets. For
            // example, N1 = 12 and N2 = 3 make H_P2 come from PercentValue(12, 3).
            totalCount = System.Convert.ToInt32(N1);
            groupCount = System.Convert.ToInt32(N1);

            row_BP["H_N1"] = N1;
            row_BP["H_AVG1"] = Math.Round(float.Parse(AVG1, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["H_Max1"] = Math.Round(float.Parse(Max1, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["H_Min1"] = Math.Round(float.Parse(Min1, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["H_SD1"] = Math.Round(float.Parse(SD1, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["H_P1"] = PublicFunction.PercentValue(totalCount, groupCount);

            groupCount = System.Convert.ToInt32(N2);

            row_BP["H_N2"] = N2;
            row_BP["H_AVG2"] = Math.Round(float.Parse(AVG2, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["H_Max2"] = Math.Round(float.Parse(Max2, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["H_Min2"] = Math.Round(float.Parse(Min2, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["H_SD2"] = Math.Round(float.Parse(SD2, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["H_P2"] = PublicFunction.PercentValue(totalCount, groupCount);


            groupCount = System.Convert.ToInt32(N3);

            row_BP["H_N3"] = N3;
            row_BP["H_AVG3"] = Math.Round(float.Parse(AVG3, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["H_Max3"] = Math.Round(float.Parse(Max3, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["H_Min3"] = Math.Round(float.Parse(Min3, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["H_SD3"] = Math.Round(float.Parse(SD3, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["H_P3"] = PublicFunction.PercentValue(totalCount, groupCount);

            groupCount = System.Convert.ToInt32(N4);

            row_BP["H_N4"] = N4;
            row_BP["H_AVG4"] = Math.Round(float.Parse(AVG4, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["H_Max4"] = Math.Round(float.Parse(Max4, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["H_Min4"] = Math.Round(float.Parse(Min4, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["H_SD4"] = Math.Round(float.Parse(SD4, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            row_BP["H_P4"] = PublicFunction.PercentValue(totalCount, groupCount);

            // The report's captions all come from the resource manager, so the printed labels
            // follow the UI language.
            row_BP["TID"] = MainForm.Default.rm.GetString("UserProfile_UserID");
            row_BP["TName"] = MainForm.Default.rm.GetString("UserName");
            row_BP["TBirthday"] = MainForm.Default.rm.GetString("UserProfile_Birthday");
            row_BP["TSex"] = MainForm.Default.rm.GetString("UserProfile_Sex");
            row_BP["THeight"] = MainForm.Default.rm.GetString("UserProfile_Height");
            row_BP["TWeight"] = MainForm.Default.rm.GetString("UserProfile_Weight");

            // Each target caption joins the parameter name with the UserProfile_BG_Target string,
            // for all three parameters.
            row_BP["TSysTarget"] = MainForm.Default.rm.GetString("DataGridView_Sys") + " " + MainForm.Default.rm.GetString("UserProfile_BG_Target");
            row_BP["TDiaTarget"] = MainForm.Default.rm.GetString("DataGridView_Dia") + " " + MainForm.Default.rm.GetString("UserProfile_BG_Target");
            row_BP["THRTarget"] = MainForm.Default.rm.GetString("UserProfile_Heartrate") + " " + MainForm.Default.rm.GetString("UserProfile_BG_Target");

            row_BP["TRange"] = MainForm.Default.rm.GetString("RRange");
            row_BP["TNumber"] = MainForm.Default.rm.GetString("RNumber");
            row_BP["TPercent"] = MainForm.Default.rm.GetString("RPercent");
            row_BP["TMax"] = MainForm.Default.rm.GetString("RMax");
            row_BP["TMin"] = MainForm.Default.rm.GetString("RMin");
            row_BP["TAverage"] = MainForm.Default.rm.GetString("RAVG");
            row_BP["TSD"] = MainForm.Default.rm.GetString("RSD");
            row_BP["TAll"] = MainForm.Default.rm.GetString("RAll");
            row_BP["TAbove"] = MainForm.Default.rm.GetString("RAbove");
            row_BP["TWithin"] = MainForm.Default.rm.GetString("RWithin");
            row_BP["TBelow"] = MainForm.Default.rm.GetString("RBelow");
            row_BP["TDate"] = MainForm.Default.rm.GetString("Date");
            row_BP["TTime"] = MainForm.Default.rm.GetString("Time");
            row_BP["TSys"] = MainForm.Default.rm.GetString("DataGridView_Sys");
            row_BP["TDia"] = MainForm.Default.rm.GetString("DataGridView_Dia");
            row_BP["TPulse"] = MainForm.Default.rm.GetString("Pulse");
            row_BP["TNote"] = MainForm.Default.rm.GetString("Note");

            // The current time is first turned into the stored date and time string form and then
            // into the display formats, the same two steps used for the detail rows.
            row_BP["NowDate"] = PublicFunction.DateFormat(PublicFunction.DateTime2String_Date(System.DateTime.Now),MainForm.sDateFormat);
            row_BP["NowTime"] = PublicFunction.TimeFormat(PublicFunction.DateTime2String_Time(System.DateTime.Now),MainForm.sTimeFormat);

            dt_BP.Rows.Add(row_BP);


            // Reset before the modal viewer opens, so the cursor is normal while the report is on
            // screen.
            Cursor = Cursors.Default;

            // The viewer gets both the header table and the DataSet. LoadData runs before
            // ShowDialog, which blocks until the user closes the viewer, and the form is disposed
            // right after.
            BP_ReportViewerForm dg = new BP_ReportViewerForm(dt_BP, dataSet);
            dg.LoadData();

            dg.StartPosition = FormStartPosition.CenterParent;
            dg.ShowDialog();
            dg.Dispose();


            // Gives focus back to the button once the viewer has closed.
            PB_OK.Focus();


        }


        /// <summary>
        /// Hover image. MouseLeave restores the plain image.
        /// </summary>
        private void PB_OK_MouseEnter(object sender, EventArgs e)
        {
            PB_OK.Image = global::My.Resources.Resources.Button_OK_Select;
        }

        /// <summary>
        /// Pressed image while the mouse button is held down.
        /// </summary>
        private void PB_OK_MouseDown(object sender, MouseEventArgs e)
        {
            PB_OK.Image = global::My.Resources.Resources.Button_OK_Enter;
        }

        /// <summary>
        /// When the click flag is set, the plain image is shown and the flag is cleared. Otherwise
        /// the pointer is still over the button, so the hover image comes back.
        /// </summary>
        private void PB_OK_MouseUp(object sender, MouseEventArgs e)
        {
            if (bIsShowMessageBox)//如果是跳出訊息視窗
            {
                bIsShowMessageBox = false;
                PB_OK.Image = global::My.Resources.Resources.Button_OK;
            }
            else
            {
                PB_OK.Image = global::My.Resources.Resources.Button_OK_Select;
            }
        }

        /// <summary>
        /// Leaving the button always restores the plain image, whatever state it was in.
        /// </summary>
        private void PB_OK_MouseLeave(object sender, EventArgs e)
        {
            PB_OK.Image = global::My.Resources.Resources.Button_OK;
        }
    }
}
