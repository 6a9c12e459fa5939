/*
 * Builds a blood-pressure chart for the current user from the filters on the embedded condition
 * control, and redraws it when the OK picture button is clicked. ApplyChart checks the date range,
 * then builds a WHERE clause from the user number, date range and time range. It fetches the
 * matching measurements, reads the three target ranges and converts the rows with
 * Record2CarolChart. It then replaces whatever chart the panel holds with a day, time or week
 * chart. Load fills the condition combos before the first ApplyChart because ApplyChart reads
 * their selections. The button's mouse handlers swap its image and use bIsShowMessageBox to learn
 * whether the last ApplyChart stopped on a date-range error.
 */
using Microsoft.VisualBasic;

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SQLite;

namespace Teldalor
{
    public partial class BPChartScatter : UserControl
    {

        /// <summary>
        /// The values match the item indices of the chart-group combo, and the switch in ApplyChart
        /// compares SelectedIndex against them by casting to int.
        /// </summary>
        public enum ChartTypeEnum : byte
        {
            Day = 0,
            Time = 1,
            Week = 2
        }

        /// <summary>
        /// One converter instance is reused on every ApplyChart to turn the fetched DataTable into
        /// the structure the chart controls consume.
        /// </summary>
        Record2CarolChart R2CC = new Record2CarolChart();
        string UserName = "";

        /// <summary>
        /// Requires PublicFunction.dr_Now_UserProfile to hold a row with a UserName column before
        /// the control is created, or the constructor throws.
        /// </summary>
        public BPChartScatter()
        {
            InitializeComponent();
            //取得使用者名稱
            UserName = PublicFunction.dr_Now_UserProfile["UserName"].ToString();
        }

        private void BPChartScatter_Load(object sender, EventArgs e)
        {
            // The combos must be filled first, because ApplyChart converts
            // CB_DataRange.SelectedValue and reads CB_TimeRange.SelectedIndex.
            BpDataCondition1.addComboBoxData();
            ApplyChart();
            setToolTip();
        }

        /// <summary>
        /// Set to true only when ApplyChart rejects the date range and shows its message box;
        /// PB_OK_MouseUp reads and clears it.
        /// </summary>
        bool bIsShowMessageBox = false;
        private void ApplyChart()
        {
            // Cleared on every run so a flag from an earlier failed run cannot affect the next
            // mouse-up.
            bIsShowMessageBox = false;

            #region 檢查起訖日期

            // The interval check runs only when a concrete range is chosen; with DateRange.All the
            // pickers are ignored and the whole history is queried.
            if (Convert.ToInt16(BpDataCondition1.CB_DataRange.SelectedValue) != (int)PublicFunction.DateRange.All)
            { 
                //檢查開始時間和結束時間之間的間隔
                if (!PublicFunction.checkTimeRange(BpDataCondition1.DTP_BGFrom.Value.Date, BpDataCondition1.DTP_BGTo.Value.Date))
                {
                    MessageBox.Show(MainForm.Default.rm.GetString("DateRangeWrong"), MainForm.APP_Title);
                    bIsShowMessageBox = true;
                    // Returns before the wait cursor is set, so the cursor is unchanged and the
                    // previous chart stays in the panel.
                    return;
                }
            }

            #endregion

            // Restored at the end of the method after the new chart is added to the panel.
            Cursor = Cursors.WaitCursor;

            #region 抓取資料

            DateTime pMDateFrom, pMDateTo, pMTimeFrom, pMTimeTo;
            string sSQL = "";

            pMDateFrom = BpDataCondition1.DTP_BGFrom.Value.Date;
            pMDateTo = BpDataCondition1.DTP_BGTo.Value.Date;

            // Only the time part of these two pickers matters, since they are formatted with
            // DateTime2String_Time below.
            pMTimeFrom = BpDataCondition1.DateTimePicker1.Value;
            pMTimeTo = BpDataCondition1.DateTimePicker2.Value;

            //設定sql指令字串
            sSQL = " where UserNo = " + PublicFunction.dr_Now_UserProfile["UserNo"].ToString() + " and PParasType = " + 1;

            // Dates are compared as strings from DateTime2String_Date, so this filter depends on
            // that format sorting in calendar order.
            if (Convert.ToInt16(BpDataCondition1.CB_DataRange.SelectedValue) != (int)PublicFunction.DateRange.All)
            {
                sSQL = sSQL + " and MDate >= '" + PublicFunction.DateTime2String_Date(pMDateFrom) + "' and MDate <= '" + PublicFunction.DateTime2String_Date(pMDateTo) + "'";
            }

            // Index 0 of the time-range combo means no time filter; any other index adds the MTime
            // bounds from the second pair of pickers.
            if (Convert.ToInt16(BpDataCondition1.CB_TimeRange.SelectedIndex) != 0)
            {
                sSQL = sSQL + " and MTime >= '" + PublicFunction.DateTime2String_Time(pMTimeFrom) + "' and MTime <= '" + PublicFunction.DateTime2String_Time(pMTimeTo) + "'";
            }

            //排除無量測數據的時間
            sSQL = sSQL + " and PMeterSlotType != " + 3;

            //排序
            sSQL = sSQL + " Order by MDate Asc,MTime Asc";

            // The rows come back sorted by MDate then MTime, which the All branch below relies on
            // to find the first and last dates.
            DataTable dt = PublicFunction.findData_MResult(sSQL);

            //如果沒有輸入任何查詢條件則起始時間改為本身資料庫第一筆日期
            if (Convert.ToInt16(BpDataCondition1.CB_DataRange.SelectedValue) == (int)PublicFunction.DateRange.All)
            {
                //先抓取挑選的人的所有量測紀錄中最早的時間
                if (dt.Rows.Count > 0)
                {
                    // Because of the ascending sort, row 0 holds the earliest date and the last
                    // row holds the latest, so the day chart's axis spans exactly the stored data.
                    pMDateFrom = PublicFunction.string2DateTime_Date(dt.Rows[0]["Mdate"].ToString());
                    pMDateTo = PublicFunction.string2DateTime_Date(dt.Rows[dt.Rows.Count - 1]["Mdate"].ToString());
                }
                else
                {
                    //如果沒有資料，就用目前的系統日期為預設值
                    pMDateFrom = DateTime.Now.AddMonths(-1);
                    // With no rows the day chart still gets a range: one month back from now up to
                    // now.
                    pMDateTo = DateTime.Now;
                }

            }
            #endregion

            #region 取得目標值範圍

            // All six bounds start at zero; each getTarget call fills one max/min pair by
            // reference, chosen by its third argument.
            float fMaxSys=0, fMinSys=0,fMaxDia=0, fMinDia=0,fMaxPR=0, fMinPR=0 ;
            
            PublicFunction.getTarget(ref fMaxSys, ref fMinSys, 9);
            PublicFunction.getTarget(ref fMaxDia, ref fMinDia, 10);
            PublicFunction.getTarget(ref fMaxPR, ref fMinPR, 11);

            #endregion

            // retList feeds all three chart types, while i1DayMaxCount is used only by the day
            // chart.
            stBPchart stListBP= R2CC.setSource2BP(dt);

            float fLegend_left=0, fLegend_top=0;
            // The legend position is filled by reference here but is used only by the time chart
            // below.
            PublicFunction.Legend_Convert_BP (ref fLegend_left, ref fLegend_top);

            // The previous chart control is disposed, which also removes it from the panel, before
            // the new one is added.
            for (int i = panel1.Controls.Count - 1; i >= 0; i--) panel1.Controls[i].Dispose();
            // Disposing removes each child from the panel, so Clear runs on a collection that
            // should already be empty.
            panel1.Controls.Clear();
            // An index outside 0 to 2 matches no case, so no chart is added and the panel stays
            // empty after the clear above.
            switch (BpDataCondition1.BpChartGroupComboBox1.ComboBox1.SelectedIndex)
            {
                case (int)ChartTypeEnum.Day: //以日為序
                    // The day chart is the only one whose ExeQuery takes the date range, so the
                    // All-range adjustment above affects only this case.
                    PCLinkMSChart.PressureLinearTrend UC_PLT = new PCLinkMSChart.PressureLinearTrend(MainForm.sDateFormat, MainForm.sTimeFormat, MainForm.MSChart_color);
                    UC_PLT.Location = new System.Drawing.Point(3, 3);

                    UC_PLT.BPDataList = stListBP.retList; //資料流
                    // Gives the day chart the largest number of readings recorded on any single
                    // date in the result.
                    UC_PLT.BPMaxRecordCountByDate = stListBP.i1DayMaxCount; //一天內最大量測數

                    UC_PLT.setLegends(MainForm.Default.rm.GetString("DataGridView_Sys"), MainForm.Default.rm.GetString("DataGridView_Dia"),MainForm.Default.rm.GetString("Pulse"));

                    UC_PLT.setAxisTitle(MainForm.Default.rm.GetString("Date"),
                                        0,//字體大小
                                        0,//字體位移
                                        0,//刻度大小
                                        0,//刻度偏移 
                                        MainForm.Default.rm.GetString("BP") + " (" + PublicFunction.getUnitString(My.Settings.Default.SBPUnit) + ")", //字軸
                                        0,//字體大小
                                        0,//字體位移
                                        0,//刻度大小
                                        0,//刻度偏移
                                        MainForm.Default.rm.GetString("UserProfile_Heartrate")+" (" + MainForm.Default.rm.GetString("BPM") + ")", //字軸
                                        0,//字體大小
                                        0,//字體位移
                                        0,//刻度大小
                                        0//刻度偏移
                                        );

                    // This setter takes each minimum before its maximum, unlike the time and week
                    // setters, which take the maximum first.
                    UC_PLT.setTargetRange(fMinSys, fMaxSys, fMinDia, fMaxDia, fMinPR, fMaxPR, MainForm.Default.rm.GetString("DataGridView_Sys") + " " +MainForm.Default.rm.GetString("TargetRange"), 
                                                                                              MainForm.Default.rm.GetString("DataGridView_Dia") + " " + MainForm.Default.rm.GetString("TargetRange"),
                                                                                              MainForm.Default.rm.GetString("Pulse")+" "+ MainForm.Default.rm.GetString("TargetRange"));

                    // When the unit setting equals 32 the mmHg enum member is passed; any other
                    // value selects the kPa member. The unit string shown comes from the same
                    // setting either way.
                    if (My.Settings.Default.SBPUnit == 32)
                    {
                        UC_PLT.ExeQuery(pMDateFrom, pMDateTo, PCLinkMSChart.MPUnitEnum.BP_mmHg_HeartRate_BPM_Range,
                                        PublicFunction.getUnitString(My.Settings.Default.SBPUnit),
                                        MainForm.Default.rm.GetString("BPM"),
                                        true);
                    }
                    else
                    {
                        UC_PLT.ExeQuery(pMDateFrom, pMDateTo, PCLinkMSChart.MPUnitEnum.BP_kPa_HeartRate_BPM_Range,
                                        PublicFunction.getUnitString(My.Settings.Default.SBPUnit),
                                        MainForm.Default.rm.GetString("BPM"),
                                        true);
                    }

                    UC_PLT.showChart();
                    panel1.Controls.Add(UC_PLT);
                    break;
                case (int)ChartTypeEnum.Time: //以時為序
                    // The time chart receives only the data list and builds its own axis from it;
                    // no date range is passed.
                    PCLinkMSChart.PressureLinearTrendByTime UC_PLTB = new PCLinkMSChart.PressureLinearTrendByTime(MainForm.sDateFormat, MainForm.sTimeFormat, MainForm.MSChart_color);
                    UC_PLTB.Location = new System.Drawing.Point(3, 3);
                    UC_PLTB.Para1DataList = stListBP.retList;
                    UC_PLTB.setSlotName(new string[] { MainForm.Default.rm.GetString("DataGridView_Sys"), MainForm.Default.rm.GetString("DataGridView_Dia"), MainForm.Default.rm.GetString("Pulse") });
                    UC_PLTB.setHiLoName(new string[] { MainForm.Default.rm.GetString("Meter_display_low"), MainForm.Default.rm.GetString("Meter_display_Hi") });

                    // The x-axis title is the visible text of the chart-group combo rather than a
                    // resource string.
                    UC_PLTB.setAxisTitle(BpDataCondition1.BpChartGroupComboBox1.ComboBox1.Text.ToString(),
                                        0,//字體大小
                                        0,//字體位移
                                        0,//刻度大小
                                        0,//刻度偏移 
                                        MainForm.Default.rm.GetString("BP") + " (" + PublicFunction.getUnitString(My.Settings.Default.SBPUnit) + ")", //字軸
                                        0,//字體大小
                                        0,//字體位移
                                        0,//刻度大小
                                        0,//刻度偏移
                                        MainForm.Default.rm.GetString("UserProfile_Heartrate")+" (" + MainForm.Default.rm.GetString("BPM") + ")", //字軸
                                        0,//字體大小
                                        0,//字體位移
                                        0,//刻度大小
                                        0//刻度偏移
                                        );

                    // Only the time chart gets a TimeStyle; the week chart uses its own default.
                    UC_PLTB.TimeStyle = PCLinkMSChart.MPTimeTrendEnum.BP_MeanAverage;

                    UC_PLTB.setShowAverage = MainForm.Default.rm.GetString("RAVG");

                    UC_PLTB.setPara1TargetRange_Sys(fMaxSys, fMinSys, MainForm.Default.rm.GetString("DataGridView_Sys") + " " + MainForm.Default.rm.GetString("TargetRange"));

                    UC_PLTB.setPara1TargetRange_Dia(fMaxDia, fMinDia, MainForm.Default.rm.GetString("DataGridView_Dia") + " " + MainForm.Default.rm.GetString("TargetRange"));

                    UC_PLTB.setPara1TargetRange_HR(fMaxPR, fMinPR, MainForm.Default.rm.GetString("Pulse") + " " + MainForm.Default.rm.GetString("TargetRange"));
                    

                    // For language settings 19 and 20 the legend shifts 5 left and 10 down, so a
                    // computed position of (100, 40) becomes (95, 50).
                    if (My.Settings.Default.SLang == 19 || My.Settings.Default.SLang == 20)
                    {
                        UC_PLTB.setLegend(fLegend_left - 5, fLegend_top + 10);
                    }
                    else
                    {
                        UC_PLTB.setLegend(fLegend_left, fLegend_top);
                    }

                    if (My.Settings.Default.SBPUnit == 32)
                    {
                        // The time chart passes true for both boolean pairs, while the week chart
                        // below passes false for the second and fourth flags.
                        UC_PLTB.ExeQuery(PCLinkMSChart.MPUnitEnum.BP_mmHg_HeartRate_BPM_Range,
                                        PublicFunction.getUnitString(My.Settings.Default.SBPUnit), true, true,
                                        MainForm.Default.rm.GetString("BPM"), true, true);
                    }
                    else
                    {
                        UC_PLTB.ExeQuery(PCLinkMSChart.MPUnitEnum.BP_kPa_HeartRate_BPM_Range,
                                        PublicFunction.getUnitString(My.Settings.Default.SBPUnit), true, true,
                                        MainForm.Default.rm.GetString("BPM"), true, true);
                    }

                    UC_PLTB.showChart();
                    panel1.Controls.Add(UC_PLTB);
                    break;
                case (int)ChartTypeEnum.Week: //以星期為序
                    // The list starts at resource WeekDay_2 and ends with WeekDay_1, so its order
                    // is the order setWeekList receives.
                    List<string> DayOfWeek = new List<string>();
                    DayOfWeek.Add(MainForm.Default.rm.GetString("WeekDay_2"));
                    DayOfWeek.Add(MainForm.Default.rm.GetString("WeekDay_3"));
                    DayOfWeek.Add(MainForm.Default.rm.GetString("WeekDay_4"));
                    DayOfWeek.Add(MainForm.Default.rm.GetString("WeekDay_5"));
                    DayOfWeek.Add(MainForm.Default.rm.GetString("WeekDay_6"));
                    DayOfWeek.Add(MainForm.Default.rm.GetString("WeekDay_7"));
                    DayOfWeek.Add(MainForm.Default.rm.GetString("WeekDay_1"));

                    PCLinkMSChart.PressureLinearTrendByWeek UC_PLTC = new PCLinkMSChart.PressureLinearTrendByWeek(MainForm.sDateFormat, MainForm.sTimeFormat, MainForm.MSChart_color);
                    // The weekday names are assigned before the data list and the remaining chart
                    // settings.
                    UC_PLTC.setWeekList = DayOfWeek;
                    UC_PLTC.Location = new System.Drawing.Point(3, 3);
                    UC_PLTC.Para1DataList = stListBP.retList;
                    UC_PLTC.setSlotName(new string[] { MainForm.Default.rm.GetString("DataGridView_Sys"), MainForm.Default.rm.GetString("DataGridView_Dia"), MainForm.Default.rm.GetString("Pulse") });
                    UC_PLTC.setHiLoName(new string[] { MainForm.Default.rm.GetString("Meter_display_low"), MainForm.Default.rm.GetString("Meter_display_Hi") });
                    UC_PLTC.setAxisTitle(BpDataCondition1.BpChartGroupComboBox1.ComboBox1.Text.ToString(),
                    0,//字體大小
                    0,//字體位移
                    0,//刻度大小
                    0,//刻度偏移 
                    MainForm.Default.rm.GetString("BP") + " (" + PublicFunction.getUnitString(My.Settings.Default.SBPUnit) + ")", //字軸
                    0,//字體大小
                    0,//字體位移
                    0,//刻度大小
                    0,//刻度偏移
                    MainForm.Default.rm.GetString("UserProfile_Heartrate") + " (" + MainForm.Default.rm.GetString("BPM") + ")", //字軸
                    0,//字體大小
                    0,//字體位移
                    0,//刻度大小
                    0//刻度偏移
                    );

                    UC_PLTC.setShowAverage = MainForm.Default.rm.GetString("RAVG");

                    UC_PLTC.setPara1TargetRange_Sys(fMaxSys, fMinSys, MainForm.Default.rm.GetString("DataGridView_Sys") + " " + MainForm.Default.rm.GetString("TargetRange"));

                    UC_PLTC.setPara1TargetRange_Dia(fMaxDia, fMinDia, MainForm.Default.rm.GetString("DataGridView_Dia") + " " + MainForm.Default.rm.GetString("TargetRange"));

                    UC_PLTC.setPara1TargetRange_HR(fMaxPR, fMinPR, MainForm.Default.rm.GetString("Pulse") + " " + MainForm.Default.rm.GetString("TargetRange"));

                    if (My.Settings.Default.SBPUnit == 32)
                    {
                        // Same unit switch as in the other cases; only the fourth and seventh
                        // arguments differ from the time chart.
                        UC_PLTC.ExeQuery(PCLinkMSChart.MPUnitEnum.BP_mmHg_HeartRate_BPM_Range,
                                        PublicFunction.getUnitString(My.Settings.Default.SBPUnit), true, false,
                                        MainForm.Default.rm.GetString("BPM"), true, false);
                    }
                    else
                    {
                        UC_PLTC.ExeQuery(PCLinkMSChart.MPUnitEnum.BP_kPa_HeartRate_BPM_Range,
                                        PublicFunction.getUnitString(My.Settings.Default.SBPUnit), true, false,
                                        MainForm.Default.rm.GetString("BPM"), true, false);
                    }

                    // showChart runs before the control is added to the panel, as in the other two
                    // cases.
                    UC_PLTC.showChart();
                    panel1.Controls.Add(UC_PLTC);
                    break;
            }

            // Reached only after a normal pass through the switch, including when no case matched.
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Only the OK button has a tooltip, and its text comes from the Button_Query resource.
        /// </summary>
        private void setToolTip()
        {
            TT_BPChartScatter.SetToolTip(PB_OK, MainForm.Default.rm.GetString("Button_Query"));
        }

        #region "Button Event"

        /// <summary>
        /// Focus moves to a label inside the condition control before the chart is rebuilt, then
        /// returns to the button afterwards.
        /// </summary>
        private void PB_OK_Click(object sender, EventArgs e)
        {
            BpDataCondition1.Label4.Focus();
            ApplyChart();
            PB_OK.Focus();
        }

        /// <summary>
        /// Hover image, restored to the plain image by MouseLeave.
        /// </summary>
        private void PB_OK_MouseEnter(object sender, EventArgs e)
        {
            PB_OK.Image = (Image)(global::My.Resources.Resources.Button_OK_Select);
        }

        /// <summary>
        /// Pressed image, replaced on mouse-up by either the hover or the plain image.
        /// </summary>
        private void PB_OK_MouseDown(object sender, MouseEventArgs e)
        {
            PB_OK.Image = (Image)(global::My.Resources.Resources.Button_OK_Enter);
        }

        /// <summary>
        /// WinForms raises Click before MouseUp, so ApplyChart, including any message box, has
        /// already finished when this handler runs.
        /// </summary>
        private void PB_OK_MouseUp(object sender, MouseEventArgs e)
        {
            //Show Datacondition Message时
            //离开图标
            if (bIsShowMessageBox == true)
            {
                // Clearing the flag here makes the plain image appear only on the mouse-up that
                // follows a failed date check.
                bIsShowMessageBox = false;
                PB_OK.Image = (Image)(global::My.Resources.Resources.Button_OK);
            }
            else
            {
                PB_OK.Image = (Image)(global::My.Resources.Resources.Button_OK_Select);
            }
        }

        /// <summary>
        /// Also shows the plain image when the pointer leaves during a press, before any mouse-up.
        /// </summary>
        private void PB_OK_MouseLeave(object sender, EventArgs e)
        {
            PB_OK.Image = (Image)(global::My.Resources.Resources.Button_OK);
        }

        #endregion

    }
}
