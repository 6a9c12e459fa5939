/*
 * Turns rows of measurement records from a DataTable into chart-ready lists, with one method each
 * for the MP meter, the thermometer and blood-pressure readings. Each method first finds the
 * largest number of readings recorded on a single date, using findListMax on the MDate strings of
 * selected slot types, and stores it as i1DayMaxCount beside the list. It then walks the rows
 * again. It formats date and time with MainForm's formats and converts stored values through
 * PublicFunction helpers into MPDataStruct or BPDataStruct items. A null table yields an empty
 * result with a count of zero.
 */
using PCLinkMSChart;
using System;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows.Forms;

namespace Teldalor
{
    /// <summary>
    /// Holds no state, so its methods can be called in any order on one instance.
    /// </summary>
    public class Record2CarolChart
    {
        // Methods
        private int findListMax(List<string> Max)
        {
            // Gets one entry per list item: the running count of equal strings seen so far, so the
            // last entry of each run is that run's length.
            var retList = new List<int>();
            var iCount = 0;
            var sTemp = string.Empty;
            // Sorting puts equal dates next to each other so each run can be counted in one pass,
            // and it also reorders the caller's list. Example: B, A, B sorts to A, B, B and gives
            // counts 1, 1, 2.
            Max.Sort();
            foreach (var sValue in Max)
            {
                if (sValue != sTemp)
                {
                    iCount = 1;
                    retList.Add(iCount);
                    sTemp = sValue;
                }
                else
                {
                    iCount += 1;
                    retList.Add(iCount);
                }
            }
            // After sorting, the last element is the largest run length, which is 2 for the
            // example above.
            retList.Sort();
            // An empty input list gives an empty count list, so zero is returned rather than
            // indexing past the end.
            if (retList.Count <= 0)
            {
                return 0;
            }
            return retList[(retList.Count - 1)];
        }

        /// <summary>
        /// Builds the MP chart source. The per-day maximum is taken over the five slot types
        /// counted separately, so a day with two AC and two PC readings counts as 2, not 4.
        /// </summary>
        internal stTOchart setSource2MP(DataTable findData)
        {
            var chart = new stTOchart();
            if (findData != null)
            {
                var iDayMaxCount = 0;
                var sGen = new List<string>();
                var sAC = new List<string>();
                var sPC = new List<string>();
                var sExcer = new List<string>();
                var sBedTime = new List<string>();
                // Rows whose slot type matches none of the five listed take no part in the per-day
                // maximum.
                foreach (DataRow dr in findData.Rows)
                {
                    if (Convert.ToInt16(dr["PMeterSlotType"]) == (int)PublicFunction.MeterSlotType.Gen)
                    {
                        sGen.Add(dr["MDate"].ToString());
                    }
                    else if (Convert.ToInt16(dr["PMeterSlotType"]) == (int)PublicFunction.MeterSlotType.AC)
                    {
                        sAC.Add(dr["MDate"].ToString());
                    }
                    else if (Convert.ToInt16(dr["PMeterSlotType"]) == (int)PublicFunction.MeterSlotType.PC)
                    {
                        sPC.Add(dr["MDate"].ToString());
                    }
                    else if (Convert.ToInt16(dr["PMeterSlotType"]) == (int)PublicFunction.MeterSlotType.Exercise)
                    {
                        sExcer.Add(dr["MDate"].ToString());
                    }
                    else if (Convert.ToInt16(dr["PMeterSlotType"]) == (int)PublicFunction.MeterSlotType.BedTime)
                    {
                        sBedTime.Add(dr["MDate"].ToString());
                    }
                }
                var iGenMaxCount = this.findListMax(sGen);
                var iACMaxCount = this.findListMax(sAC);
                var iPCMaxCount = this.findListMax(sPC);
                var iExcerMaxCount = this.findListMax(sExcer);
                var iBedTimeMaxCount = this.findListMax(sBedTime);
                // Starting from zero, these five comparisons leave the largest of the counts. With
                // counts 3, 1, 0, 0, 2 the result is 3.
                if (iDayMaxCount <= iGenMaxCount)
                {
                    iDayMaxCount = iGenMaxCount;
                }
                if (iDayMaxCount <= iACMaxCount)
                {
                    iDayMaxCount = iACMaxCount;
                }
                if (iDayMaxCount <= iPCMaxCount)
                {
                    iDayMaxCount = iPCMaxCount;
                }
                if (iDayMaxCount <= iExcerMaxCount)
                {
                    iDayMaxCount = iExcerMaxCount;
                }
                if (iDayMaxCount <= iBedTimeMaxCount)
                {
                    iDayMaxCount = iBedTimeMaxCount;
                }
                // The maximum above was counted over all rows, so rows skipped here for a non-zero
                // PMeasuredStatus still add to it.
                foreach (DataRow dr in findData.Rows)
                {
                    if (Convert.ToInt16(dr["PMeasuredStatus"]) == 0)
                    {
                        MPDataStruct stMP = default(MPDataStruct);
                        stMP.mDate = PublicFunction.DateFormat(dr["MDate"].ToString(), MainForm.sDateFormat);
                        stMP.mTime = PublicFunction.TimeFormat(dr["MTime"].ToString(), MainForm.sTimeFormat);
                        stMP.PSlot = Convert.ToInt16(dr["PMeterSlotType"].ToString());
                        var PValue = 0.0F;
                        var SValue = 0.0F;
                        var strPRange = string.Empty;
                        var strSRange = string.Empty;
                        // MP_Value returns the converted value and its unit text through the ref
                        // arguments, which are then copied into the item.
                        PublicFunction.MP_Value(dr["MeterNo"].ToString(), dr["PParasSubType"].ToString(), dr["PValue1"], (PublicFunction.ParasType)Convert.ToInt16(dr["PParasType"].ToString()), ref PValue, ref strPRange);
                        stMP.PValue = PValue;
                        stMP.iSStatus = Convert.ToInt16(dr["SMeasuredStatus"]);
                        // A secondary status of 0, 1 or 2 means a secondary value is shown. Any
                        // other status leaves SValue as NaN with an empty name and unit, while
                        // iSStatus keeps the row's status.
                        if ((Convert.ToInt16(dr["SMeasuredStatus"]) == 0) || (Convert.ToInt16(dr["SMeasuredStatus"]) == 2) || (Convert.ToInt16(dr["SMeasuredStatus"]) == 1))
                        {
                            // The secondary value is converted with SMPType as subtype but with
                            // the primary PParasType as parameter type.
                            PublicFunction.MP_Value(dr["MeterNo"].ToString(), dr["SMPType"].ToString(), dr["SValue1"], (PublicFunction.ParasType)Convert.ToInt16(dr["PParasType"].ToString()), ref SValue, ref strSRange);
                            stMP.SValue = SValue;
                            stMP.sShowSName = PublicFunction.getParasTypeName(PublicFunction.MeterType.MP, Convert.ToInt16(dr["SMPType"]));
                            stMP.sShowSUnit = strSRange;
                        }
                        else
                        {
                            stMP.SValue = float.NaN;
                            stMP.sShowSName = string.Empty;
                            stMP.sShowSUnit = string.Empty;
                        }
                        stMP.hasValue = true;
                        stMP.sShowPName = PublicFunction.getParasTypeName(PublicFunction.MeterType.MP, Convert.ToInt16(dr["PParasSubType"]));
                        stMP.sShowPUnit = strPRange;
                        chart.retList.Add(stMP);
                    }
                }
                // Set only when a table was given; a null table returns zero.
                chart.i1DayMaxCount = iDayMaxCount;
            }
            return chart;
        }

        /// <summary>
        /// Builds the thermometer chart source. Only Gen slot rows are counted for the per-day
        /// maximum, and every row is added whatever its PMeasuredStatus.
        /// </summary>
        internal stTOchart setSource2IRT(DataTable findData)
        {
            var chart = new stTOchart();
            if (findData != null)
            {
                var iDayMaxCount = 0;
                var sGen = new List<string>();
                foreach (DataRow dr in findData.Rows)
                {
                    if (Convert.ToInt16(dr["PMeterSlotType"]) == (int)PublicFunction.MeterSlotType.Gen)
                    {
                        sGen.Add(dr["MDate"].ToString());
                    }
                }
                // With a single count, the comparison below simply copies it, since counts are
                // never negative.
                var iGenMaxCount = this.findListMax(sGen);
                if (iDayMaxCount <= iGenMaxCount)
                {
                    iDayMaxCount = iGenMaxCount;
                }
                foreach (DataRow dr in findData.Rows)
                {
                    MPDataStruct stIR = default(MPDataStruct);
                    stIR.mDate = PublicFunction.DateFormat(dr["MDate"].ToString(), MainForm.sDateFormat);
                    stIR.mTime = PublicFunction.TimeFormat(dr["MTime"].ToString(), MainForm.sTimeFormat);
                    stIR.PSlot = Convert.ToInt16(dr["PMeterSlotType"].ToString());
                    var strPRange = string.Empty;
                    var strSRange = string.Empty;
                    // The stored reading is converted with ThermoValueTransfer at the meter's
                    // rounding, and the unit label comes from the user's SThermoUnit setting.
                    stIR.PValue = PublicFunction.ThermoValueTransfer(Convert.ToSingle(dr["PValue1"]), PublicFunction.getMeterRound(dr["MeterNo"].ToString(), (PublicFunction.ParasType)Convert.ToInt16(dr["PParasType"].ToString())));
                    strPRange = PublicFunction.getUnitString(global::My.Settings.Default.SThermoUnit);
                    // For any other secondary status the item gets iSStatus -1, unlike the MP
                    // method, which keeps the row's status.
                    if ((Convert.ToInt16(dr["SMeasuredStatus"]) == 0) || (Convert.ToInt16(dr["SMeasuredStatus"]) == 2) || (Convert.ToInt16(dr["SMeasuredStatus"]) == 1))
                    {
                        stIR.iSStatus = Convert.ToInt16(dr["SMeasuredStatus"]);
                        // The rounding uses the parameter type, as for the primary value.
                        stIR.SValue = PublicFunction.ThermoValueTransfer(Convert.ToSingle(dr["SValue1"]), PublicFunction.getMeterRound(dr["MeterNo"].ToString(), (PublicFunction.ParasType)Convert.ToInt16(dr["PParasType"].ToString())));
                        strSRange = PublicFunction.getUnitString(global::My.Settings.Default.SThermoUnit);
                        stIR.sShowSName = PublicFunction.getParasTypeName(PublicFunction.MeterType.THERMO, Convert.ToInt16(dr["SMPType"]));
                        stIR.sShowSUnit = strSRange;
                    }
                    else
                    {
                        stIR.iSStatus = -1;
                        stIR.SValue = float.NaN;
                        stIR.sShowSName = string.Empty;
                        stIR.sShowSUnit = string.Empty;
                    }
                    stIR.hasValue = true;
                    stIR.sShowPName = PublicFunction.getParasTypeName(PublicFunction.MeterType.THERMO, Convert.ToInt16(dr["PParasSubType"]));
                    stIR.sShowPUnit = strPRange;
                    chart.retList.Add(stIR);
                }
                chart.i1DayMaxCount = iDayMaxCount;
            }
            return chart;
        }

        /// <summary>
        /// Builds the blood-pressure chart source, counting the per-day maximum over Gen slot rows
        /// only and adding every row.
        /// </summary>
        internal stBPchart setSource2BP(DataTable findData)
        {
            var chart = new stBPchart();
            if (findData != null)
            {
                var iDayMaxCount = 0;
                var sGen = new List<string>();
                foreach (DataRow dr in findData.Rows)
                {
                    if (Convert.ToInt16(dr["PMeterSlotType"]) == (int)PublicFunction.MeterSlotType.Gen)
                    {
                        sGen.Add(dr["MDate"].ToString());
                    }
                }
                var iGenMaxCount = this.findListMax(sGen);
                if (iDayMaxCount <= iGenMaxCount)
                {
                    iDayMaxCount = iGenMaxCount;
                }
                foreach (DataRow dr in findData.Rows)
                {
                    BPDataStruct stBP = default(BPDataStruct);
                    stBP.mDate = PublicFunction.DateFormat(dr["MDate"].ToString(), MainForm.sDateFormat);
                    stBP.mTime = PublicFunction.TimeFormat(dr["MTime"].ToString(), MainForm.sTimeFormat);
                    // Systolic and diastolic come from PValue1 and PValue2 and share one rounding
                    // taken from the meter and parameter type. The heart rate in PValue3 is used
                    // unconverted.
                    stBP.SysValue = PublicFunction.BPValueTransfer(Convert.ToSingle(dr["PValue1"]), PublicFunction.getMeterRound(dr["MeterNo"].ToString(), (PublicFunction.ParasType)Convert.ToInt16(dr["PParasType"].ToString())));
                    stBP.DiaValue = PublicFunction.BPValueTransfer(Convert.ToSingle(dr["PValue2"]), PublicFunction.getMeterRound(dr["MeterNo"].ToString(), (PublicFunction.ParasType)Convert.ToInt16(dr["PParasType"].ToString())));
                    stBP.HRValue = Convert.ToSingle(dr["PValue3"]);
                    stBP.hasValue = true;
                    chart.retList.Add(stBP);
                }
                chart.i1DayMaxCount = iDayMaxCount;
            }
            return chart;
        }
    }
}
