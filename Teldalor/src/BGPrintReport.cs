/*
 * Builds a printable measurement report for the current user from the filters chosen in the
 * embedded BGDataCondition panel. Clicking the OK picture checks the date range and then calls
 * getChart twice: the oldest-first call supplies the chart image, and the newest-first call
 * supplies the rows listed in the report. getChart turns the filter controls into a
 * where-and-order clause and runs it through PublicFunction.findData_MResult. It then renders one
 * of three chart types to a byte array. The click handler packs the image, the formatted rows and
 * a one-row table of profile data, targets, per-series statistics and localized captions into the
 * report viewer dialog, while the mouse handlers swap the button image and share one flag with the
 * click handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using PCLinkMSChart;


namespace Teldalor
{
    /// <summary>
    /// Blood Glucose Print Report
    /// </summary>
    public class BGPrintReport : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Set by PB_OK_Click and read by PB_OK_MouseUp. While it is true, the next mouse-up shows
        /// the plain button image instead of the hover image and clears the flag. It starts false,
        /// so an ordinary press and release returns to the hover image.
        /// </summary>
        private bool bIsShowMessageBox = false;
        /// <summary>
        /// One-row table of report header values and localized captions. It is rebuilt from scratch
        /// on every click and handed to BG_ReportViewerForm together with the DataSet holding the
        /// image and the listing.
        /// </summary>
        private System.Data.DataTable dt_MP;
        /// <summary>
        /// Picture box used as the query and print button. Its image is swapped by the four mouse
        /// handlers, and its tooltip text comes from setToolTip.
        /// </summary>
        internal System.Windows.Forms.PictureBox PB_OK;
        internal System.Windows.Forms.ToolTip TT_BGPrintReport;
        /// <summary>
        /// Container that owns the tooltip; Dispose(bool) disposes it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Filter panel whose date pickers and its date range, measurement type, slot and chart
        /// group combo boxes are read directly by getChart and PB_OK_Click. Nothing is cached, so
        /// the values shown at click time are the ones queried.
        /// </summary>
        private BGDataCondition BgDataCondition1;



        /// <summary>
        /// The constructor builds the designer controls; the combo boxes are filled later, in the
        /// Load handler.
        /// </summary>
        public BGPrintReport()
        {
            this.InitializeComponent();
        }

        private void BGPrintReport_Load(object sender, System.EventArgs e)
        {
            // Fills the filter combo boxes. getChart casts each combo item to DataRowView and
            // reads column 1 of its row, so the lists filled here are expected to hold data-bound
            // rows.
            this.BgDataCondition1.addComboBoxData();
            setToolTip();
        }


        /// <summary>
        /// 設定Tool Tip的文字
        /// </summary>
        private void setToolTip()
        {
            // The tooltip text comes from the shared resource manager, so it follows the UI
            // language in effect when the control loads.
            this.TT_BGPrintReport.SetToolTip(this.PB_OK, MainForm.Default.rm.GetString("Button_Query"));
        }



        /// <summary>
        /// 得到圖文件
        /// </summary>
        /// <param name="old2new">Sort, True:old2new, False:new2old</param>
        /// <returns>圖文件的byte array</returns>
        public byte[] getChart(ref DataTable findData, bool old2new)
        {
            // Builds a filter clause from the condition panel and loads the matching rows into
            // findData, which reaches the caller through ref. It then renders the chosen chart to
            // an image byte array. old2new changes only the sort direction and which end of the
            // result supplies the first and last date. On any exception the message is shown and
            // null is returned, and findData keeps whatever was assigned before the failure.
            Record2CarolChart Record2Charts = new Record2CarolChart();
            byte[] grab_diagram = null;

            // Slot value read once here. It later picks the legend size and the series definitions
            // for the chosen chart.
            Int32 iQuerySlot;
            string sCmd;
            try
            {

                // Both ends are truncated to midnight with .Date. They are overwritten further
                // down when the date range is All.
                DateTime StartDate = this.BgDataCondition1.DTP_BGFrom.Value.Date;
                DateTime EndDate = this.BgDataCondition1.DTP_BGTo.Value.Date;
                iQuerySlot = Convert.ToInt32(this.BgDataCondition1.SlotComboBox1.ComboBox1.SelectedValue);

                // To findData
                sCmd = " where UserNo = " + PublicFunction.dr_Now_UserProfile["UserNo"].ToString();
                // The clause starts with " where" and grows by concatenation, and each later
                // condition begins with " and". For a single type, range All and slot 1, sorted
                // oldest first, it reads " where UserNo = 7 and (PParasType = 3 or PParasType = 0)
                // and PParasSubType = X and PMeterSlotType = 1 and PMeterSlotType != 3 Order by
                // MDate Asc,MTime Asc". Here 7 is the user number and X is the converted subtype.
                sCmd += " and (PParasType = 3 or PParasType = 0)";

                // A selected type value of 99 means every type. Any other value is mapped through
                // DB_MP_Convert2_DLL into a single PParasSubType condition.
                if (!Convert.ToInt16(this.BgDataCondition1.cb_MP_Type.SelectedValue).Equals(99))
                {
                    sCmd += " and PParasSubType = " + PublicFunction.DB_MP_Convert2_DLL(Convert.ToInt16(this.BgDataCondition1.cb_MP_Type.SelectedValue));
                }
                else
                {
                    // For every type, the clause becomes a parenthesised OR over each list entry
                    // except the one whose column 1 holds "99", with each value again mapped
                    // through DB_MP_Convert2_DLL. " or " goes before every kept entry except index
                    // 0. Entries valued 0, 1, 2 and then 99 give "(PParasSubType = a or
                    // PParasSubType = b or PParasSubType = c)".
                    sCmd += " and (";
                    for (int i = 0; i < this.BgDataCondition1.cb_MP_Type.Items.Count; i++)
                    {
                        System.Data.DataRowView row = (System.Data.DataRowView)this.BgDataCondition1.cb_MP_Type.Items[i];

                        if (!row.Row.ItemArray[1].ToString().Equals("99"))
                        {
                            if (!i.Equals(0))
                            {
                                sCmd += " or ";
                            }

                            sCmd += "PParasSubType = " + PublicFunction.DB_MP_Convert2_DLL(Convert.ToInt16(row.Row.ItemArray[1].ToString()));
                        }
                    }
                    sCmd += ") ";
                }

                // Date bounds are added only for a range other than All. Both ends are inclusive
                // and are compared as the strings produced by DateTime2String_Date.
                if (Convert.ToInt16(this.BgDataCondition1.CB_Date_Range.SelectedValue) != (int)PublicFunction.DateRange.All)
                {
                    sCmd += " and " + "MDate >= '" + PublicFunction.DateTime2String_Date(StartDate) + "' and MDate <= '" + PublicFunction.DateTime2String_Date(EndDate) + "'";
                }

                // A single slot adds one equality test on PMeterSlotType. The All choice builds an
                // OR list in the same way as the type list, skipping the entry valued "99".
                if (Convert.ToInt32(this.BgDataCondition1.SlotComboBox1.ComboBox1.SelectedValue) != (int)PublicFunction.MeterSlotType.All)
                {
                    sCmd += " and PMeterSlotType = " + Convert.ToInt32(this.BgDataCondition1.SlotComboBox1.ComboBox1.SelectedValue);
                }
                else
                {
                    // Slot values are inserted exactly as they appear in column 1 of each item,
                    // without the conversion used for types.
                    sCmd += " and (";
                    for (int i = 0; i < this.BgDataCondition1.SlotComboBox1.ComboBox1.Items.Count; i++)
                    {
                        System.Data.DataRowView row = (System.Data.DataRowView)this.BgDataCondition1.SlotComboBox1.ComboBox1.Items[i];

                        if (!row.Row.ItemArray[1].ToString().Equals("99"))
                        {
                            if (!i.Equals(0))
                            {
                                sCmd += " or ";
                            }

                            sCmd += "PMeterSlotType = " + row.Row.ItemArray[1].ToString();
                        }
                    }
                    sCmd += ") ";
                }
                // 若是 BPM, 不能用 PMeterSlotType = 3
                sCmd += " and PMeterSlotType != " + 3;

                // The sort direction decides which row is earliest. Ascending puts the oldest
                // measurement in row 0 and descending puts it last, and the date-span block below
                // relies on this.
                if (old2new)
                {
                    sCmd += " Order by MDate Asc,MTime Asc";
                }
                else
                {
                    sCmd += " Order by MDate Desc,MTime Desc";
                }

                // findData is replaced here, so the caller's table reference changes even if
                // rendering fails afterwards.
                findData = PublicFunction.findData_MResult(sCmd);

                // update StartDate and EndDate if DateCondition is ALL
                if (Convert.ToInt16(this.BgDataCondition1.CB_Date_Range.SelectedValue) == (int)PublicFunction.DateRange.All)
                {
                    // With range All the chart span comes from the data itself. An ascending
                    // result of 12 rows takes its start from row 0 and its end from row 11, and a
                    // descending one does the reverse. The column is looked up as "Mdate"; DataRow
                    // lookup falls back to a case-insensitive match, so it reaches MDate.
                    DateTime DBMinDate;
                    DateTime DBMaxDate;
                    if (findData.Rows.Count > 0)
                    {
                        if (old2new)
                        {
                            DBMinDate = PublicFunction.string2DateTime_Date(findData.Rows[0]["Mdate"].ToString());
                            DBMaxDate = PublicFunction.string2DateTime_Date(findData.Rows[findData.Rows.Count - 1]["Mdate"].ToString());
                        }
                        else
                        {
                            DBMinDate = PublicFunction.string2DateTime_Date(findData.Rows[findData.Rows.Count - 1]["Mdate"].ToString());
                            DBMaxDate = PublicFunction.string2DateTime_Date(findData.Rows[0]["Mdate"].ToString());
                        }
                    }
                    else
                    {
                        // With no rows, the span falls back to one month before now up to now.
                        // Unlike the picker values, these keep the current time of day.
                        DBMinDate = DateTime.Now.AddMonths(-1);
                        DBMaxDate = DateTime.Now;
                    }

                    // From here on, StartDate and EndDate are passed on only by the plain linear
                    // trend's ExeQuery.
                    StartDate = DBMinDate;
                    EndDate = DBMaxDate;
                }

                // Converts the result rows into the chart's data list. It also yields the largest
                // number of readings on one day, which only the plain linear trend receives.
                stTOchart MPReturn = Record2Charts.setSource2MP(findData); // 字串轉圖表的對照

                // Unit and parameter names come from the selected type and together form the
                // value-axis title "<name> (<unit>)".
                string sUnit = PublicFunction.getUserSetting_Unit_Name(Convert.ToInt16(this.BgDataCondition1.cb_MP_Type.SelectedValue));
                string sParaName = PublicFunction.getParasTypeName2(0, Convert.ToInt16(this.BgDataCondition1.cb_MP_Type.SelectedValue));
                float fTargetH = 0, fTargetL = 0;
                // Fills the high and low targets for the selected type and slot list. Every chart
                // type draws them as its target range.
                PublicFunction.getTarget(ref fTargetH, ref fTargetL, Convert.ToInt16(this.BgDataCondition1.cb_MP_Type.SelectedValue), this.BgDataCondition1.SlotComboBox1.ComboBox1);
                float fLigendX = 0, fLigendY = 0;
                // Legend sizing input: 1 for a single slot, otherwise one less than the number of
                // entries in the slot list, so 5 entries give 4.
                Int32 iMaxSlot = 1;
                if (iQuerySlot == (int)PublicFunction.MeterSlotType.All)
                {
                    iMaxSlot = this.BgDataCondition1.SlotComboBox1.ComboBox1.Items.Count - 1;
                }

                // Computes the legend position into fLigendX and fLigendY. Only the by-time and
                // by-week charts pass these on through setLegend.
                PublicFunction.Legend_Convert(iMaxSlot, ref fLigendX, ref fLigendY);

                // The selected chart group index picks one of three chart classes. Any other index
                // leaves grab_diagram null, and that null is returned.
                switch (this.BgDataCondition1.ChartGroupComboBox1.ComboBox1.SelectedIndex)
                {
                    case 0: // Linear Trend
                        // Each chart is constructed with the application's date format, time
                        // format and chart colours, then given the converted data list before its
                        // series and titles are set.
                        LinearTrend Linear_Trend1 = new LinearTrend(MainForm.sDateFormat, MainForm.sTimeFormat, MainForm.MSChart_color);
                        Linear_Trend1.Location = new System.Drawing.Point(3, 3);
                        Linear_Trend1.Para1DataList = MPReturn.retList;

                        List<Series_infomation_Linear> p1_List;
                        p1_List = null;
                        // Series definitions are derived from the queried slot and the slot combo
                        // box's items.
                        p1_List = PublicFunction.getSeries_infomation_Linear(iQuerySlot, this.BgDataCondition1.SlotComboBox1.ComboBox1);
                        Linear_Trend1.setSeries(p1_List);

                        Linear_Trend1.Para1MaxRecordCountByDate = MPReturn.i1DayMaxCount;
                        // Captions for out-of-range readings, low first and then high. They are
                        // the same two texts the listing uses for measured statuses 1 and 2.
                        Linear_Trend1.setHiLoName(new string[] { MainForm.Default.rm.GetString("Meter_display_low"), MainForm.Default.rm.GetString("Meter_display_Hi") });
                        // The language setting selects one of two argument sets for the axis
                        // titles. Languages 9 and 20 share the first set on this chart.
                        if (My.Settings.Default.SLang.Equals(9))
                        {
                            Linear_Trend1.setAxisTitle(this.BgDataCondition1.ChartGroupComboBox1.ComboBox1.Text.ToString(), -6, 3, 3, 3, sParaName + " (" + sUnit + ")", 0, 0, 0, 0);
                        }
                        else if (My.Settings.Default.SLang.Equals(20))
                        {
                            Linear_Trend1.setAxisTitle(this.BgDataCondition1.ChartGroupComboBox1.ComboBox1.Text.ToString(), -6, 3, 3, 3, sParaName + " (" + sUnit + ")", 0, 0, 0, 0);
                        }
                        else
                        {
                            Linear_Trend1.setAxisTitle(this.BgDataCondition1.ChartGroupComboBox1.ComboBox1.Text.ToString(), -2, 5, 0, 0, sParaName + " (" + sUnit + ")", 0, 0, 0, 0);
                        }
                        Linear_Trend1.setShowP1Para = sParaName;
                        // The target range caption is the parameter name followed by the localized
                        // TargetRange text.
                        Linear_Trend1.setPara1TargetRange(fTargetH, fTargetL, sParaName + " " + MainForm.Default.rm.GetString("TargetRange"));

                        // The measurement type picks the parameter enum and the display unit. For
                        // types 0, 2 and 3, a unit setting of 1 chooses mg/dL and any other value
                        // the molar unit. Values outside 0 to 6, such as 99, match no case, so no
                        // ExeQuery runs before showChart.
                        switch (Convert.ToInt16(this.BgDataCondition1.cb_MP_Type.SelectedValue))
                        {
                            case 0:
                                if (My.Settings.Default.GlucoseUnit.Equals(1))
                                {
                                    Linear_Trend1.ExeQuery(LTParaEnum.ALB, StartDate, EndDate, MPUnitEnum.mg_dL, sUnit, true);
                                }
                                else
                                {
                                    Linear_Trend1.ExeQuery(LTParaEnum.ALB, StartDate, EndDate, MPUnitEnum.mmol_L, sUnit, true);
                                }
                                break;
                            case 1:
                                Linear_Trend1.ExeQuery(LTParaEnum.CRE, StartDate, EndDate, MPUnitEnum.mmol_L, sUnit, true);
                                break;
                            case 2:
                                if (My.Settings.Default.CHOLUnit.Equals(1))
                                {
                                    Linear_Trend1.ExeQuery(LTParaEnum.CHO, StartDate, EndDate, MPUnitEnum.mg_dL, sUnit, true);
                                }
                                else
                                {
                                    Linear_Trend1.ExeQuery(LTParaEnum.CHO, StartDate, EndDate, MPUnitEnum.mmol_L, sUnit, true);
                                }
                                break;
                            case 3:
                                if (My.Settings.Default.UAUnit.Equals(1))
                                {
                                    Linear_Trend1.ExeQuery(LTParaEnum.UA, StartDate, EndDate, MPUnitEnum.mg_dL, sUnit, true);
                                }
                                else
                                {
                                    Linear_Trend1.ExeQuery(LTParaEnum.UA, StartDate, EndDate, MPUnitEnum.umol_L, sUnit, true);
                                }
                                break;
                            case 4:
                                Linear_Trend1.ExeQuery(LTParaEnum.KET, StartDate, EndDate, MPUnitEnum.mmol_L, sUnit, true);
                                break;
                            case 5:
                                Linear_Trend1.ExeQuery(LTParaEnum.US, StartDate, EndDate, MPUnitEnum.ms, sUnit, true);
                                break;
                            case 6:
                                Linear_Trend1.ExeQuery(LTParaEnum.BMI, StartDate, EndDate, MPUnitEnum.bmi, sUnit, true);
                                break;
                        }
                        // The chart is drawn first and then captured as the byte array this method
                        // returns.
                        Linear_Trend1.showChart();
                        grab_diagram = Linear_Trend1.getImage();

                        break;

                    case 1: // Linear Trend By Time
                        // The by-time chart groups readings with the 30-minute TimeStyle and gets
                        // an average caption. Unlike the plain trend, its ExeQuery takes no dates.
                        LinearTrendByTime Linear_Trend2 = new LinearTrendByTime(MainForm.sDateFormat, MainForm.sTimeFormat, MainForm.MSChart_color);
                        Linear_Trend2.Location = new System.Drawing.Point(3, 3);

                        Linear_Trend2.Para1DataList = MPReturn.retList;

                        List<Series_infomation_Time> p1_List2;
                        p1_List2 = null;
                        p1_List2 = PublicFunction.getSeries_infomation_Time(iQuerySlot, this.BgDataCondition1.SlotComboBox1.ComboBox1);
                        Linear_Trend2.setSeries(p1_List2);

                        Linear_Trend2.setHiLoName(new string[] { MainForm.Default.rm.GetString("Meter_display_low"), MainForm.Default.rm.GetString("Meter_display_Hi") });
                        // On this chart only language 20 uses the first axis-title argument set.
                        if (My.Settings.Default.SLang.Equals(20))
                        {
                            Linear_Trend2.setAxisTitle(this.BgDataCondition1.ChartGroupComboBox1.ComboBox1.Text.ToString(), -6, 3, 3, 3, sParaName + " (" + sUnit + ")", 0, 0, 0, 0);
                        }
                        else
                        {
                            Linear_Trend2.setAxisTitle(this.BgDataCondition1.ChartGroupComboBox1.ComboBox1.Text.ToString(), -2, 5, 0, 0, sParaName + " (" + sUnit + ")", 0, 0, 0, 0);
                        }
                        Linear_Trend2.setShowP1Para = sParaName;
                        Linear_Trend2.TimeStyle = MPTimeTrendEnum.By30Min;
                        Linear_Trend2.setShowAverage = MainForm.Default.rm.GetString("RAVG");
                        Linear_Trend2.setPara1TargetRange(fTargetH, fTargetL, sParaName + " " + MainForm.Default.rm.GetString("TargetRange"));
                        Linear_Trend2.setLegend(fLigendX, fLigendY);

                        // Same type-to-enum and unit selection as the plain trend, using the
                        // date-less ExeQuery overload.
                        switch (Convert.ToInt16(this.BgDataCondition1.cb_MP_Type.SelectedValue))
                        {
                            case 0:
                                if (My.Settings.Default.GlucoseUnit.Equals(1))
                                {
                                    Linear_Trend2.ExeQuery(LTParaEnum.ALB, MPUnitEnum.mg_dL, sUnit, true, true);
                                }
                                else
                                {
                                    Linear_Trend2.ExeQuery(LTParaEnum.ALB, MPUnitEnum.mmol_L, sUnit, true, true);
                                }
                                break;
                            case 1:
                                Linear_Trend2.ExeQuery(LTParaEnum.CRE, MPUnitEnum.mmol_L, sUnit, true, true);
                                break;
                            case 2:
                                if (My.Settings.Default.CHOLUnit.Equals(1))
                                {
                                    Linear_Trend2.ExeQuery(LTParaEnum.CHO, MPUnitEnum.mg_dL, sUnit, true, true);
                                }
                                else
                                {
                                    Linear_Trend2.ExeQuery(LTParaEnum.CHO, MPUnitEnum.mmol_L, sUnit, true, true);
                                }
                                break;
                            case 3:
                                if (My.Settings.Default.UAUnit.Equals(1))
                                {
                                    Linear_Trend2.ExeQuery(LTParaEnum.UA, MPUnitEnum.mg_dL, sUnit, true, true);
                                }
                                else
                                {
                                    Linear_Trend2.ExeQuery(LTParaEnum.UA, MPUnitEnum.umol_L, sUnit, true, true);
                                }
                                break;
                            case 4:
                                Linear_Trend2.ExeQuery(LTParaEnum.KET, MPUnitEnum.mmol_L, sUnit, true, true);
                                break;
                            case 5:
                                Linear_Trend2.ExeQuery(LTParaEnum.US, MPUnitEnum.ms, sUnit, true, true);
                                break;
                            case 6:
                                Linear_Trend2.ExeQuery(LTParaEnum.BMI, MPUnitEnum.bmi, sUnit, true, true);
                                break;
                        }
                        Linear_Trend2.showChart();
                        grab_diagram = Linear_Trend2.getImage();

                        break;

                    case 2: // Linear Trend By Week

                        // Weekday captions are added from key WeekDay_2 up to WeekDay_7 and then
                        // WeekDay_1. The resource keyed WeekDay_1 therefore becomes the seventh
                        // label, and the chart receives the list in this order.
                        List<string> weekList = new List<string>();
                        weekList.Add(MainForm.Default.rm.GetString("WeekDay_2"));
                        weekList.Add(MainForm.Default.rm.GetString("WeekDay_3"));
                        weekList.Add(MainForm.Default.rm.GetString("WeekDay_4"));
                        weekList.Add(MainForm.Default.rm.GetString("WeekDay_5"));
                        weekList.Add(MainForm.Default.rm.GetString("WeekDay_6"));
                        weekList.Add(MainForm.Default.rm.GetString("WeekDay_7"));
                        weekList.Add(MainForm.Default.rm.GetString("WeekDay_1"));
                        LinearTrendByWeek Linear_Trend3 = new LinearTrendByWeek(MainForm.sDateFormat, MainForm.sTimeFormat, MainForm.MSChart_color);
                        Linear_Trend3.setWeekList = weekList;

                        Linear_Trend3.Location = new System.Drawing.Point(3, 3);
                        Linear_Trend3.Para1DataList = MPReturn.retList;

                        List<Series_infomation_Week> p1_List3;
                        p1_List3 = null;
                        p1_List3 = PublicFunction.getSeries_infomation_Week(iQuerySlot, this.BgDataCondition1.SlotComboBox1.ComboBox1);
                        Linear_Trend3.setSeries(p1_List3);

                        Linear_Trend3.setHiLoName(new string[] { MainForm.Default.rm.GetString("Meter_display_low"), MainForm.Default.rm.GetString("Meter_display_Hi") });
                        // Languages 11 and 9 share the first axis-title argument set on the week
                        // chart.
                        if (My.Settings.Default.SLang.Equals(11) || My.Settings.Default.SLang.Equals(9))
                        {
                            Linear_Trend3.setAxisTitle(this.BgDataCondition1.ChartGroupComboBox1.ComboBox1.Text.ToString(), -6, 3, 3, 3, sParaName + " (" + sUnit + ")", 0, 0, 0, 0);
                        }
                        else
                        {
                            Linear_Trend3.setAxisTitle(this.BgDataCondition1.ChartGroupComboBox1.ComboBox1.Text.ToString(), -2, 5, 0, 0, sParaName + " (" + sUnit + ")", 0, 0, 0, 0);
                        }
                        Linear_Trend3.setShowP1Para = sParaName;
                        Linear_Trend3.setShowAverage = MainForm.Default.rm.GetString("RAVG");
                        Linear_Trend3.setPara1TargetRange(fTargetH, fTargetL, sParaName + " " + MainForm.Default.rm.GetString("TargetRange"));
                        Linear_Trend3.setLegend(fLigendX, fLigendY);

                        // Same selection of enum and unit as the other two charts. The explicit
                        // default branch does nothing, so an unmatched type still reaches
                        // showChart.
                        switch (Convert.ToInt16(this.BgDataCondition1.cb_MP_Type.SelectedValue))
                        {
                            case 0:
                                if (My.Settings.Default.GlucoseUnit.Equals(1))
                                {
                                    Linear_Trend3.ExeQuery(LTParaEnum.ALB, MPUnitEnum.mg_dL, sUnit, true, true);
                                }
                                else
                                {
                                    Linear_Trend3.ExeQuery(LTParaEnum.ALB, MPUnitEnum.mmol_L, sUnit, true, true);
                                }
                                break;
                            case 1:
                                Linear_Trend3.ExeQuery(LTParaEnum.CRE, MPUnitEnum.mmol_L, sUnit, true, true);
                                break;
                            case 2:
                                if (My.Settings.Default.CHOLUnit.Equals(1))
                                {
                                    Linear_Trend3.ExeQuery(LTParaEnum.CHO, MPUnitEnum.mg_dL, sUnit, true, true);
                                }
                                else
                                {
                                    Linear_Trend3.ExeQuery(LTParaEnum.CHO, MPUnitEnum.mmol_L, sUnit, true, true);
                                }
                                break;
                            case 3:
                                if (My.Settings.Default.UAUnit.Equals(1))
                                {
                                    Linear_Trend3.ExeQuery(LTParaEnum.UA, MPUnitEnum.mg_dL, sUnit, true, true);
                                }
                                else
                                {
                                    Linear_Trend3.ExeQuery(LTParaEnum.UA, MPUnitEnum.umol_L, sUnit, true, true);
                                }
                                break;
                            case 4:
                                Linear_Trend3.ExeQuery(LTParaEnum.KET, MPUnitEnum.mmol_L, sUnit, true, true);
                                break;
                            case 5:
                                Linear_Trend3.ExeQuery(LTParaEnum.US, MPUnitEnum.ms, sUnit, true, true);
                                break;
                            case 6:
                                Linear_Trend3.ExeQuery(LTParaEnum.BMI, MPUnitEnum.bmi, sUnit, true, true);
                                break;
                            default:
                                break;
                        }
                        Linear_Trend3.showChart();
                        grab_diagram = Linear_Trend3.getImage();

                        break;
                }

                return grab_diagram;
            }
            catch (Exception e)
            {
                // The error is shown in a message box and null is returned, so callers get null
                // instead of an exception.
                MessageBox.Show(e.Message);
                return null;
            }
        }

        /// <summary>
        /// 列印報表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PB_OK_Click(object sender, System.EventArgs e)
        {
            // PB_OK_MouseUp reads this flag. WinForms raises Click before MouseUp for the same
            // release, so once the message box or viewer closes, MouseUp shows the plain image
            // instead of the hover one.
            this.bIsShowMessageBox = true; // 會有 MessageBox 訊息, back image 要依此來處理
            this.Focus();

            DataTable findTable;
            findTable = null;

            // An explicit range is checked with checkTimeRange before any query. On failure the
            // DateRangeWrong text is shown, and the handler returns before the cursor changes or
            // any table is built.
            if (Convert.ToInt16(this.BgDataCondition1.CB_Date_Range.SelectedValue) != (int)PublicFunction.DateRange.All)
            {
                if (!PublicFunction.checkTimeRange(this.BgDataCondition1.DTP_BGFrom.Value.Date, this.BgDataCondition1.DTP_BGTo.Value.Date))
                {
                    MessageBox.Show(MainForm.Default.rm.GetString("DateRangeWrong"), MainForm.APP_Title);
                    return;
                }
            }

            this.BgDataCondition1.Label3.Focus();
            // The wait cursor stays on while both charts render and the tables are built.
            this.Cursor = Cursors.WaitCursor;


            DataSet ds1 = new DataSet();
            #region [Build Image Table]
            // The Images table holds one row, whose single byte[] cell carries the chart from the
            // oldest-first call.
            ds1.Tables.Add("Images");
            ds1.Tables[0].Columns.Add("img", Type.GetType("System.Byte[]")); //圖片必須為byte[]格式 
            DataRow dr = ds1.Tables[0].NewRow();
            // This call also fills findTable, but that oldest-first table is dropped by the reset
            // that follows.
            dr[0] = getChart(ref findTable, true);
            ds1.Tables[0].Rows.Add(dr);
            #endregion
            findTable = null;
            // Second call, sorted newest first. Its image is ignored and only findTable is kept,
            // so the listing runs from the latest measurement down. The chart is rendered a second
            // time along the way.
            getChart(ref findTable, false);

            #region [Build MP_Data Table]
            // Listing table with seven string columns, filled by position below: date, time,
            // parameter type, value, second value, slot, note.
            ds1.Tables.Add("MPDataResult");
            ds1.Tables[1].Columns.Add("MR_Date", Type.GetType("System.String"));
            ds1.Tables[1].Columns.Add("MR_Time", Type.GetType("System.String"));
            ds1.Tables[1].Columns.Add("MR_ParaType", Type.GetType("System.String"));
            ds1.Tables[1].Columns.Add("MR_ParaValue", Type.GetType("System.String"));
            ds1.Tables[1].Columns.Add("MR_SecondValue", Type.GetType("System.String"));
            ds1.Tables[1].Columns.Add("MR_Slot", Type.GetType("System.String"));
            ds1.Tables[1].Columns.Add("MR_Note", Type.GetType("System.String"));


            // The visible text of the type combo supplies the report title and the target caption.
            string sParaName = this.BgDataCondition1.cb_MP_Type.Text;
            // If getChart failed before assigning findTable, it stays null and the listing stays
            // empty.
            if (findTable != null)
            {
                foreach (DataRow Row in findTable.Rows)
                {
                    // Rows with PMeterSlotType 3 are skipped, matching the != 3 condition in the
                    // query.
                    if (!Convert.ToInt16(Row["PMeterSlotType"]).Equals(3))
                    {
                        string sDate = string.Empty, sTime = string.Empty, sParaType = string.Empty, sParaValue = string.Empty, sSecondValue = string.Empty, sSlot = string.Empty, sNote = string.Empty;
                        // Date and time are reformatted from their stored strings into the user's
                        // chosen display formats.
                        sDate = PublicFunction.DateFormat(Row["MDate"].ToString(), MainForm.sDateFormat);
                        sTime = PublicFunction.TimeFormat(Row["MTime"].ToString(), MainForm.sTimeFormat);
                        sParaType = PublicFunction.getParasTypeName(Convert.ToInt16(Row["PParasType"]), Convert.ToInt16(Row["PParasSubType"]));

                        // PValue Tail
                        if (Convert.ToInt16(Row["PMeasuredStatus"]).Equals(0))
                        {
                            // Status 0 formats the stored value through MP_Value with the meter
                            // number and subtype. Statuses 1 and 2 substitute the low and high
                            // display texts, and any other status leaves the cell empty.
                            sParaValue = PublicFunction.MP_Value(Row["MeterNo"].ToString(), Row["PParasSubType"].ToString(), Row["PValue1"],(PublicFunction.ParasType) Convert.ToInt16(Row["PParasType"].ToString()));
                        }
                        else if (Convert.ToInt16(Row["PMeasuredStatus"]).Equals(1))
                        {
                            sParaValue = MainForm.Default.rm.GetString("Meter_display_low");
                        }
                        else if (Convert.ToInt16(Row["PMeasuredStatus"]).Equals(2))
                        {
                            sParaValue = MainForm.Default.rm.GetString("Meter_display_Hi");
                        }

                        // SValue Tail
                        if (Convert.ToInt16(Row["SMeasuredStatus"]).Equals(0))
                        {
                            // The second value follows the same status rules but reads SMPType and
                            // SValue1, while still passing the primary PParasType.
                            sSecondValue = PublicFunction.MP_Value(Row["MeterNo"].ToString(), Row["SMPType"].ToString(), Row["SValue1"],(PublicFunction.ParasType) Convert.ToInt16(Row["PParasType"].ToString()));
                        }
                        else if (Convert.ToInt16(Row["SMeasuredStatus"]).Equals(1))
                        {
                            sSecondValue = MainForm.Default.rm.GetString("Meter_display_low");
                        }
                        else if (Convert.ToInt16(Row["SMeasuredStatus"]).Equals(2))
                        {
                            sSecondValue = MainForm.Default.rm.GetString("Meter_display_Hi");
                        }

                        // The slot number is turned into its localized name.
                        sSlot = PublicFunction.MeterSlotType2Lang(Convert.ToInt16(Row["PMeterSlotType"]));
                        sNote = Row["Note"].ToString();

                        DataRow rDataRow1 = ds1.Tables[1].NewRow();
                        rDataRow1[0] = sDate;
                        rDataRow1[1] = sTime;
                        rDataRow1[2] = sParaType;
                        rDataRow1[3] = sParaValue;
                        rDataRow1[4] = sSecondValue;
                        rDataRow1[5] = sSlot;
                        rDataRow1[6] = sNote;
                        ds1.Tables[1].Rows.Add(rDataRow1);
                    }
                }
            }
            #endregion


            #region [Build New Table]
            // A fresh table is built on each click. Columns added by name alone default to string
            // type, and exactly one row is added at the end.
            dt_MP = new System.Data.DataTable();
            dt_MP.Columns.Add("ReportTitle");
            dt_MP.Columns.Add("UserID");
            dt_MP.Columns.Add("UserName");
            dt_MP.Columns.Add("Birthday");
            dt_MP.Columns.Add("Sex");
            dt_MP.Columns.Add("Height");
            dt_MP.Columns.Add("Weight");
            dt_MP.Columns.Add("UTraget");
            dt_MP.Columns.Add("LTraget");
            dt_MP.Columns.Add("BG_Unit");
            // Four groups of N, AVG, Max, Min, SD and P columns hold the figures for the four
            // series returned by MPreportValue.
            dt_MP.Columns.Add("N1");
            dt_MP.Columns.Add("AVG1");
            dt_MP.Columns.Add("Max1");
            dt_MP.Columns.Add("Min1");
            dt_MP.Columns.Add("SD1");
            dt_MP.Columns.Add("P1");
            dt_MP.Columns.Add("N2");
            dt_MP.Columns.Add("AVG2");
            dt_MP.Columns.Add("Max2");
            dt_MP.Columns.Add("Min2");
            dt_MP.Columns.Add("SD2");
            dt_MP.Columns.Add("P2");
            dt_MP.Columns.Add("N3");
            dt_MP.Columns.Add("AVG3");
            dt_MP.Columns.Add("Max3");
            dt_MP.Columns.Add("Min3");
            dt_MP.Columns.Add("SD3");
            dt_MP.Columns.Add("P3");
            dt_MP.Columns.Add("N4");
            dt_MP.Columns.Add("AVG4");
            dt_MP.Columns.Add("Max4");
            dt_MP.Columns.Add("Min4");
            dt_MP.Columns.Add("SD4");
            dt_MP.Columns.Add("P4");
            // Columns starting with T hold localized captions rather than measurements, filled
            // from the resource manager below.
            dt_MP.Columns.Add("TID");
            dt_MP.Columns.Add("TName");
            dt_MP.Columns.Add("TBirthday");
            dt_MP.Columns.Add("TSex");
            dt_MP.Columns.Add("THeight");
            dt_MP.Columns.Add("TWeight");
            dt_MP.Columns.Add("TTarget");
            dt_MP.Columns.Add("TRange");
            dt_MP.Columns.Add("TNumber");
            dt_MP.Columns.Add("TPercent");
            dt_MP.Columns.Add("TMax");
            dt_MP.Columns.Add("TMin");
            dt_MP.Columns.Add("TAverage");
            dt_MP.Columns.Add("TSD");
            dt_MP.Columns.Add("TAll");
            dt_MP.Columns.Add("TAboveTarget");
            dt_MP.Columns.Add("TWithinTarget");
            dt_MP.Columns.Add("TBelowTarget");
            dt_MP.Columns.Add("TDate");
            dt_MP.Columns.Add("TTime");
            dt_MP.Columns.Add("TParameterType");
            dt_MP.Columns.Add("TValue1");
            dt_MP.Columns.Add("TValue2");
            dt_MP.Columns.Add("TGENACPC");
            dt_MP.Columns.Add("TNote");
            dt_MP.Columns.Add("NowDate");
            dt_MP.Columns.Add("NowTime");

            DataRow Newdt_MPRow = dt_MP.NewRow();
            // The title joins the type combo's text with the localized Report word.
            Newdt_MPRow["ReportTitle"] = sParaName + " " + MainForm.Default.rm.GetString("Report");
            Newdt_MPRow["UserID"] = PublicFunction.dr_Now_UserProfile["UserID"].ToString();
            Newdt_MPRow["UserName"] = PublicFunction.dr_Now_UserProfile["UserName"].ToString();
            Newdt_MPRow["Birthday"] = PublicFunction.DateFormat(PublicFunction.dr_Now_UserProfile["Birthday"].ToString(), MainForm.sDateFormat);
            // A stored gender of "0" maps to the male caption. Every other value, including an
            // empty one, maps to the female caption.
            if (PublicFunction.dr_Now_UserProfile["Gender"].ToString().Equals("0"))
            {
                Newdt_MPRow["Sex"] = MainForm.Default.rm.GetString("Sex_M");
            }
            else
            {
                Newdt_MPRow["Sex"] = MainForm.Default.rm.GetString("Sex_F");
            }

            // A height unit setting of 512 prints the stored height with one decimal and the cm
            // caption. Any other value has chFormValue_Height_Feet and chFormValue_Height_Inch
            // split it into two one-decimal parts with feet and inch captions.
            if (My.Settings.Default.SHeightUnit.Equals(512))
            {
                Newdt_MPRow["Height"] = string.Format("{0:F1}", Convert.ToSingle(PublicFunction.dr_Now_UserProfile["Height"])) + " " + MainForm.Default.rm.GetString("HeightUnit_cm");
            }
            else
            {
                Newdt_MPRow["Height"] = string.Format("{0:F1}", PublicFunction.chFormValue_Height_Feet(Convert.ToSingle(PublicFunction.dr_Now_UserProfile["Height"]))) + " " + MainForm.Default.rm.GetString("UserProfile_feet") + " " + string.Format("{0:F1}", PublicFunction.chFormValue_Height_Inch(Convert.ToSingle(PublicFunction.dr_Now_UserProfile["Height"]))) + " " + MainForm.Default.rm.GetString("UserProfile_inch");
            }

            // Weight follows the same pattern. Setting 2048 prints the stored value with the kg
            // caption, and any other value converts it with chFormValue_Weight and uses the pound
            // caption.
            if (My.Settings.Default.SWeightUnit.Equals(2048))
            {
                Newdt_MPRow["Weight"] = string.Format("{0:F1}", Convert.ToSingle(PublicFunction.dr_Now_UserProfile["Weight"])) + " " + MainForm.Default.rm.GetString("WeightUnit_kg");
            }
            else
            {
                Newdt_MPRow["Weight"] = string.Format("{0:F1}", PublicFunction.chFormValue_Weight(Convert.ToSingle(PublicFunction.dr_Now_UserProfile["Weight"]))) + " " + MainForm.Default.rm.GetString("WeightUnit_pound");
            }

            // Targets are read from the same inputs getChart used, so the header figures match the
            // chart's target range.
            float fTargetH = 0, fTargetL = 0;
            PublicFunction.getTarget(ref fTargetH, ref fTargetL, Convert.ToInt16(this.BgDataCondition1.cb_MP_Type.SelectedValue), this.BgDataCondition1.SlotComboBox1.ComboBox1);
            // Rounds to one decimal by formatting and re-parsing: a high target of 180.04 becomes
            // "180.0", then 180, which prints as "180" because double.ToString drops the trailing
            // zero. Both steps use the current culture, so the round trip stays consistent.
            double dUtg = Convert.ToDouble(fTargetH.ToString("f1"));
            double dLTg = Convert.ToDouble(fTargetL.ToString("f1"));
            Newdt_MPRow["UTraget"] = dUtg.ToString();
            Newdt_MPRow["LTraget"] = dLTg.ToString();
            Newdt_MPRow["BG_Unit"] = PublicFunction.getUserSetting_Unit_Name(Convert.ToInt16(this.BgDataCondition1.cb_MP_Type.SelectedValue));
            // n0 is reused as the count of each series in turn, just before its PercentValue call.
            Int32 n0 = 0;

            // Series_1
            string cbt_Series1_N, cbt_Series1_Average, cbt_Series1_Max, cbt_Series1_Min, cbt_Series1_SD; // 資料筆數, 平均數, 最大值, 最小值, 標準差
            // Series_2
            string cbt_Series2_N, cbt_Series2_Average, cbt_Series2_Max, cbt_Series2_Min, cbt_Series2_SD; // 資料筆數, 平均數, 最大值, 最小值, 標準差
            // Series_3
            string cbt_Series3_N, cbt_Series3_Average, cbt_Series3_Max, cbt_Series3_Min, cbt_Series3_SD; // 資料筆數, 平均數, 最大值, 最小值, 標準差
            // Series_4
            string cbt_Series4_N, cbt_Series4_Average, cbt_Series4_Max, cbt_Series4_Min, cbt_Series4_SD; // 資料筆數, 平均數, 最大值, 最小值, 標準差


            // Statistics are computed from the same newest-first rows as the listing, using the
            // rounded targets. Every output is a string, parsed below.
            PublicFunction.MPreportValue(findTable, dUtg, dLTg,
                                         out cbt_Series1_N, out cbt_Series1_Average, out cbt_Series1_Max, out cbt_Series1_Min, out cbt_Series1_SD,
                                         out cbt_Series2_N, out cbt_Series2_Average, out cbt_Series2_Max, out cbt_Series2_Min, out cbt_Series2_SD,
                                         out cbt_Series3_N, out cbt_Series3_Average, out cbt_Series3_Max, out cbt_Series3_Min, out cbt_Series3_SD,
                                         out cbt_Series4_N, out cbt_Series4_Average, out cbt_Series4_Max, out cbt_Series4_Min, out cbt_Series4_SD);

            // Series 1's count is the first argument of every percentage, including P1. Counts of
            // 40, 10, 25 and 5 lead to PercentValue(40, 40), (40, 10), (40, 25) and (40, 5).
            Int32 totalCountTmp = Convert.ToInt32(cbt_Series1_N);
            n0 = Convert.ToInt32(cbt_Series1_N);
            Newdt_MPRow["N1"] = cbt_Series1_N;
            // Statistic strings are parsed with the invariant culture, so "." is the decimal point
            // in any locale. Each is rounded to two places and printed with f2, so "5.678" becomes
            // 5.68 and then "5.68". An empty or non-numeric string makes float.Parse throw.
            Newdt_MPRow["AVG1"] = Math.Round(float.Parse(cbt_Series1_Average, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            Newdt_MPRow["Max1"] = Math.Round(float.Parse(cbt_Series1_Max, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            Newdt_MPRow["Min1"] = Math.Round(float.Parse(cbt_Series1_Min, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            Newdt_MPRow["SD1"] = Math.Round(float.Parse(cbt_Series1_SD, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            Newdt_MPRow["P1"] = PublicFunction.PercentValue(totalCountTmp, n0);
            n0 = Convert.ToInt32(cbt_Series2_N);
            Newdt_MPRow["N2"] = cbt_Series2_N;
            Newdt_MPRow["AVG2"] = Math.Round(float.Parse(cbt_Series2_Average, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            Newdt_MPRow["Max2"] = Math.Round(float.Parse(cbt_Series2_Max, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            Newdt_MPRow["Min2"] = Math.Round(float.Parse(cbt_Series2_Min, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            Newdt_MPRow["SD2"] = Math.Round(float.Parse(cbt_Series2_SD, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            Newdt_MPRow["P2"] = PublicFunction.PercentValue(totalCountTmp, n0);
            n0 = Convert.ToInt32(cbt_Series3_N);
            Newdt_MPRow["N3"] = cbt_Series3_N;
            Newdt_MPRow["AVG3"] = Math.Round(float.Parse(cbt_Series3_Average, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            Newdt_MPRow["Max3"] = Math.Round(float.Parse(cbt_Series3_Max, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            Newdt_MPRow["Min3"] = Math.Round(float.Parse(cbt_Series3_Min, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            Newdt_MPRow["SD3"] = Math.Round(float.Parse(cbt_Series3_SD, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            Newdt_MPRow["P3"] = PublicFunction.PercentValue(totalCountTmp, n0);
            n0 = Convert.ToInt32(cbt_Series4_N);
            Newdt_MPRow["N4"] = cbt_Series4_N;
            Newdt_MPRow["AVG4"] = Math.Round(float.Parse(cbt_Series4_Average, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            Newdt_MPRow["Max4"] = Math.Round(float.Parse(cbt_Series4_Max, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            Newdt_MPRow["Min4"] = Math.Round(float.Parse(cbt_Series4_Min, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            Newdt_MPRow["SD4"] = Math.Round(float.Parse(cbt_Series4_SD, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), 2).ToString("f2");
            Newdt_MPRow["P4"] = PublicFunction.PercentValue(totalCountTmp, n0);

            // Captions for the header block, in the language of the current resource manager.
            Newdt_MPRow["TID"] = MainForm.Default.rm.GetString("UserProfile_UserID");
            Newdt_MPRow["TName"] = MainForm.Default.rm.GetString("UserName");
            Newdt_MPRow["TBirthday"] = MainForm.Default.rm.GetString("UserProfile_Birthday");
            Newdt_MPRow["TSex"] = MainForm.Default.rm.GetString("UserProfile_Sex");
            Newdt_MPRow["THeight"] = MainForm.Default.rm.GetString("UserProfile_Height");
            Newdt_MPRow["TWeight"] = MainForm.Default.rm.GetString("UserProfile_Weight");
            // The target caption is prefixed with the type name, matching the report title.
            Newdt_MPRow["TTarget"] = sParaName + " " + MainForm.Default.rm.GetString("UserProfile_BG_Target");

            Newdt_MPRow["TRange"] = MainForm.Default.rm.GetString("RRange");
            Newdt_MPRow["TNumber"] = MainForm.Default.rm.GetString("RNumber");
            Newdt_MPRow["TPercent"] = MainForm.Default.rm.GetString("RPercent");
            Newdt_MPRow["TMax"] = MainForm.Default.rm.GetString("RMax");
            Newdt_MPRow["TMin"] = MainForm.Default.rm.GetString("RMin");
            Newdt_MPRow["TAverage"] = MainForm.Default.rm.GetString("RAVG");
            Newdt_MPRow["TSD"] = MainForm.Default.rm.GetString("RSD");
            Newdt_MPRow["TAll"] = MainForm.Default.rm.GetString("RAll");
            Newdt_MPRow["TAboveTarget"] = MainForm.Default.rm.GetString("RAbove");
            Newdt_MPRow["TWithinTarget"] = MainForm.Default.rm.GetString("RWithin");
            Newdt_MPRow["TBelowTarget"] = MainForm.Default.rm.GetString("RBelow");
            Newdt_MPRow["TDate"] = MainForm.Default.rm.GetString("Date");
            Newdt_MPRow["TTime"] = MainForm.Default.rm.GetString("Time");
            Newdt_MPRow["TParameterType"] = MainForm.Default.rm.GetString("Parameter_Type");
            Newdt_MPRow["TValue1"] = MainForm.Default.rm.GetString("DownLoad_DataGridView_Value");
            Newdt_MPRow["TValue2"] = MainForm.Default.rm.GetString("MPShow_HCT");
            Newdt_MPRow["TGENACPC"] = MainForm.Default.rm.GetString("AcPcGen");
            Newdt_MPRow["TNote"] = MainForm.Default.rm.GetString("Note");
            // The print date and time come from the current clock. They are first converted to the
            // stored string form and then into the user's display formats.
            Newdt_MPRow["NowDate"] = PublicFunction.DateFormat(PublicFunction.DateTime2String_Date(DateTime.Now), MainForm.sDateFormat);
            Newdt_MPRow["NowTime"] = PublicFunction.TimeFormat(PublicFunction.DateTime2String_Time(DateTime.Now), MainForm.sTimeFormat);

            // The single row is added only after every column has a value.
            dt_MP.Rows.Add(Newdt_MPRow);
            #endregion

            // The cursor is restored before the modal viewer opens, so it does not stay busy while
            // the report is shown.
            this.Cursor = Cursors.Default;

            BG_ReportViewerForm 顯示報表 = new BG_ReportViewerForm(dt_MP, ds1);
            // LoadData runs before ShowDialog, so the viewer already holds both tables when it
            // appears. The form is disposed as soon as the dialog closes.
            顯示報表.LoadData();

            顯示報表.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            顯示報表.ShowDialog();
            顯示報表.Dispose();

            // Focus returns to the button once the viewer is closed.
            this.PB_OK.Focus();
        }

        #region [PB_OK 圖片設定]
        /// <summary>
        /// Hovering shows the Select image, pressing shows the Enter image, and releasing or
        /// leaving restores an image according to the rules below.
        /// </summary>
        private void PB_OK_MouseEnter(object sender, System.EventArgs e)
        {
            this.PB_OK.Image = My.Resources.Resources.Button_OK_Select;
        }

        private void PB_OK_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.PB_OK.Image = My.Resources.Resources.Button_OK_Enter;
        }

        private void PB_OK_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // After PB_OK_Click has set the flag, the plain image is shown and the flag is
            // cleared, so only the release that ended that click is affected. Other releases go
            // back to the hover image.
            if (bIsShowMessageBox)
            {
                this.bIsShowMessageBox = false;
                this.PB_OK.Image = My.Resources.Resources.Button_OK;
            }
            else
            {
                this.PB_OK.Image = My.Resources.Resources.Button_OK_Select;
            }
        }

        private void PB_OK_MouseLeave(object sender, System.EventArgs e)
        {
            // Leaving restores the plain image whatever the flag holds.
            this.PB_OK.Image = My.Resources.Resources.Button_OK;
        }
        #endregion

        #region [Component Designer generated code]
        /// <summary>
        /// 釋放資源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Owned components, including the tooltip, are disposed only on an explicit Dispose
            // call. The base class runs its own cleanup in both cases.
            if (disposing)
            {
                if (!(this.components == null))
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.PB_OK = new System.Windows.Forms.PictureBox();
            this.TT_BGPrintReport = new System.Windows.Forms.ToolTip(this.components);
            this.BgDataCondition1 = new BGDataCondition();
            ((System.ComponentModel.ISupportInitialize)(this.PB_OK)).BeginInit();
            this.SuspendLayout();
            // 
            // PB_OK
            // 
            this.PB_OK.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.PB_OK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.PB_OK.Image = My.Resources.Resources.Button_OK;
            this.PB_OK.Location = new System.Drawing.Point(608, 490);
            this.PB_OK.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.PB_OK.Name = "PB_OK";
            this.PB_OK.Size = new System.Drawing.Size(100, 50);
            this.PB_OK.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PB_OK.TabIndex = 7;
            this.PB_OK.TabStop = false;
            this.PB_OK.Click += new System.EventHandler(this.PB_OK_Click);
            this.PB_OK.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PB_OK_MouseDown);
            this.PB_OK.MouseEnter += new System.EventHandler(this.PB_OK_MouseEnter);
            this.PB_OK.MouseLeave += new System.EventHandler(this.PB_OK_MouseLeave);
            this.PB_OK.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PB_OK_MouseUp);
            // 
            // BgDataCondition1
            // 
            this.BgDataCondition1.ConditionType = BGDataCondition.DataConditionType.Chart;
            this.BgDataCondition1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BgDataCondition1.Location = new System.Drawing.Point(6, 14);
            this.BgDataCondition1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.BgDataCondition1.Name = "BgDataCondition1";
            this.BgDataCondition1.Size = new System.Drawing.Size(702, 130);
            this.BgDataCondition1.TabIndex = 8;
            // 
            // BGPrintReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.BgDataCondition1);
            this.Controls.Add(this.PB_OK);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "BGPrintReport";
            this.Size = new System.Drawing.Size(718, 584);
            this.Load += new System.EventHandler(this.BGPrintReport_Load);
            ((System.ComponentModel.ISupportInitialize)(this.PB_OK)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
