/*
 * Static helpers shared by the screens. One GetDBData instance answers every query, and public
 * tables plus dr_Now_UserProfile hold state that many methods read; Program.Start fills
 * dt_SoftSetting, dt_Lang and dt_AllMeter. SoftwareSetting bitmask columns become Display/Value
 * tables through DB2LocalResource. Meal targets are built by arithmetic on GetDBData.MeasureType,
 * and getUserProfileLoAndUp turns them back into UserProfile column names. Readings and targets
 * move between stored units and the unit chosen in My.Settings through ToUserUnit, TargetToUser
 * and TargetToStored, and report helpers sort readings against a target range and return
 * statistics as strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using System.Linq;
using System.Globalization;

namespace Teldalor
{
    /// <summary>SoftwareSetting.DBVersion from which a feature exists.</summary>
    public enum DBVersion
    {
        Version_108 = 108
    }

    /// <summary>UC_Meter.checkUIbySave's answers.</summary>
    public enum popSyncReturnCode
    {
        notEmpty = 1,
        comError = 2
    }

    /// <summary>
    /// Shared tables and helpers of every screen, backed by GetDBData.
    /// </summary>
    public static class PublicFunction
    {
        /// <summary>
        /// Every database call in this class goes through this one instance.
        /// </summary>
        internal static GetDBData DB = new GetDBData();

        /// <summary>
        /// Settings live in row 0; getSoftwareSetting reloads this table on each call, and
        /// DB2LocalResource_2 reads whatever is loaded.
        /// </summary>
        public static DataTable dt_SoftSetting;
        public static DataTable dt_Lang;
        public static DataTable dt_AllMeter;
        public static DataTable dt_ALL_UserProfile;
        /// <summary>
        /// Row of the current user. Target, time-slot and connection helpers index it directly, so
        /// they need it set, and SaveUserProfile reloads it after each edit.
        /// </summary>
        public static DataRow dr_Now_UserProfile;

        //目標範圍欄位名稱的字首, 依 MeasureType 0..6
        static readonly string[] TargetPrefix = { "TargetBG", "TargetKetone", "TargetCHOL", "TargetUA", "TargetLAC", "TargetHb", "TargetHCT" };
        /// <summary>
        /// Resource keys of analyte names by MeasureType 0..6. Index 7 repeats the HCT key, so bit
        /// 7 of an MPShow mask is also named HCT.
        /// </summary>
        static readonly string[] MPShowKey = { "MPShow_Glucose", "MPShow_Ketone", "MPShow_CHOL", "MPShow_UA", "MPShow_Lactate", "MPShow_Hb", "MPShow_HCT", "MPShow_HCT" };

        public static DataTable getUserProfile_ALL()
        {
            return DB.getUserProfileALL();
        }

        public static int getUserCount()
        {
            return DB.getUserCount();
        }

        public static bool delMResultbyUserNo(string userNo)
        {
            return DB.delMResultbyUserNo(userNo);
        }

        public static bool delUserProfile(string userNo)
        {
            return DB.delUserProfile(userNo);
        }

        //更新目前使用者的設定 (Name/Value 為欄位與其值), 並重新讀取 dr_Now_UserProfile
        public static bool SaveUserProfile(DataTable nameValue)
        {
            // A null table or a failed edit returns false without reloading, so dr_Now_UserProfile
            // keeps its old values.
            if (nameValue == null || !DB.EditUserProfile(nameValue))
            {
                return false;
            }
            if (dr_Now_UserProfile != null)
            {
                // Reloaded by UserNo so the cached row matches the database; with no current user
                // nothing is reloaded.
                dr_Now_UserProfile = DB.getUserProfile(dr_Now_UserProfile["UserNo"].ToString());
            }
            return true;
        }

        //重新讀取 SoftwareSetting, 回傳該遮罩欄位各位元的項目 (Display/Value)
        public static DataTable getSoftwareSetting(string column, bool flag = true)
        {
            // Reloaded first so the mask reflects settings saved since startup; the table needs at
            // least one row.
            dt_SoftSetting = DB.getSoftwareSettingALL();
            DataTable dt = new DataTable();
            dt.Columns.Add("Display", typeof(string));
            dt.Columns.Add("Value", typeof(string));
            int mask = Convert.ToInt32(dt_SoftSetting.Rows[0][column]);
            // Walks bits upward until no higher bit is set. For mask 5 (binary 101) bits 0 and 2
            // give rows and the loop stops at bit 3; a zero or negative mask gives an empty table.
            for (int bit = 0; mask >> bit > 0; bit++)
            {
                GetDBData.Meter_Measure mm = DB2LocalResource(column, bit);
                // A bit is kept only if it is set, has a name and its measure type is not already
                // listed. Two bits with the same type, such as MPShow bits 6 and 7, give one row.
                if ((mask >> bit & 1) == 1 && !string.IsNullOrEmpty(mm.Name) && dt.Select("Value = '" + (int)mm.measureType + "'").Length == 0)
                {
                    dt.Rows.Add(mm.Name, ((int)mm.measureType).ToString());
                }
            }
            return dt;
        }

        //軟體支援的單位 (或日期格式) 清單, 欄位 Display/Value
        public static DataTable getSoftwareSettingSupportUnit(GetDBData.MeasureType type)
        {
            // A null result becomes an empty Display/Value table, so callers can bind it without a
            // null check.
            DataTable dt = DB.getSoftwareSupportUnit(type);
            if (dt == null)
            {
                dt = new DataTable();
                dt.Columns.Add("Display", typeof(string));
                dt.Columns.Add("Value", typeof(string));
            }
            return dt;
        }

        public static DataTable getMeterUnitShow(string meterID)
        {
            return DB.getMeterInfo_UnitShow(meterID);
        }

        //資料庫日期 yyyy/MM/dd 依格式顯示; 空白時回傳空字串
        public static string DateFormat(string storedDate, string format)
        {
            DateTime d;
            // Anything not exactly in yyyy/MM/dd form, including null or empty, gives an empty
            // string rather than an exception.
            if (!DateTime.TryParseExact(storedDate, "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
            {
                return string.Empty;
            }
            return d.ToString(format, CultureInfo.InvariantCulture);
        }

        //量測項目依餐別 (0 一般, 1 餐前, 2 餐後) 轉成目標範圍的項目; 餐前、餐後未開放時 Name 為空
        internal static GetDBData.Meter_Measure DB2LocalResource_2(GetDBData.MeasureType baseType, int meal, bool flag)
        {
            GetDBData.Meter_Measure mm = new GetDBData.Meter_Measure();
            // SlotTypeShow is a mask indexed by meal: bit 1 enables before-meal targets and bit 2
            // after-meal targets.
            int slots = Convert.ToInt32(dt_SoftSetting.Rows[0]["SlotTypeShow"]);
            // Types above HCT, a meal outside 0..2, or a meal whose bit is clear leave mm as
            // constructed, with no Name.
            if ((int)baseType <= (int)GetDBData.MeasureType.HCT && meal >= 0 && meal <= 2 && (meal == 0 || (slots >> meal & 1) == 1))
            {
                // Meal targets come in blocks of three per analyte after Glucose_Gen. Ketone (1)
                // after a meal (2) gives Glucose_Gen + 1*3 + 2, which getUserProfileLoAndUp names
                // TargetKetone_PC; meal 0 keeps the base type.
                mm.measureType = meal == 0 ? baseType : (GetDBData.MeasureType)((int)GetDBData.MeasureType.Glucose_Gen + (int)baseType * 3 + meal);
                mm.Name = DB2LocalResource("MPShow", (int)baseType).Name;
            }
            return mm;
        }

        //序列埠名稱 (COMn); 量測儀的 USB 線與藍牙序列埠皆列在其中
        public static List<string> getTeldalor_COM_Port_List()
        {
            // Only names beginning with COM are kept from what SerialPort.GetPortNames reports.
            return SerialPort.GetPortNames().Where(p => p.StartsWith("COM")).ToList();
        }

        public static List<string> getBluetooth_COM_Port_List()
        {
            // Returns the same list as getTeldalor_COM_Port_List.
            return getTeldalor_COM_Port_List();
        }

        //量測結果; 查詢失敗時為空表
        public static DataTable findData_MResult(string whereOrder)
        {
            // A null query result becomes an empty table with no columns.
            return DB.findData_MResult(whereOrder) ?? new DataTable();
        }

        public static string DateTime2String_Time(DateTime t)
        {
            return t.ToString("HH:mm", CultureInfo.InvariantCulture);
        }

        //開始日期不可晚於結束日期
        public static bool checkTimeRange(DateTime from, DateTime to)
        {
            // Equal dates pass.
            return from <= to;
        }

        public static string DateRange2Lang(int dateRange)
        {
            // Values other than All and Userdefine build the key from the enum name, so Month_1
            // gives DateRange_Month_1; a value outside the enum gives its number, such as
            // DateRange_7.
            switch ((DateRange)dateRange)
            {
                case DateRange.All: return MainForm.Default.rm.GetString("RAll");
                case DateRange.Userdefine: return MainForm.Default.rm.GetString("UserDefine");
                default: return MainForm.Default.rm.GetString("DateRange_" + (DateRange)dateRange);
            }
        }

        //量測項目名稱: MP 依分析物代碼, THERMO 依量測部位
        public static string getParasTypeName(MeterType meterType, int subType)
        {
            if (meterType == MeterType.THERMO)
            {
                // Thermometer sub types 0..3 use Site_0..Site_3; any other value gives an empty
                // string.
                return subType >= 0 && subType <= 3 ? MainForm.Default.rm.GetString("Site_" + subType) : string.Empty;
            }
            // Every other meter type is looked up as a BG parameter, so subType is read as an
            // analyte code 0..6.
            return getParasTypeName((int)ParasType.BG, subType);
        }

        //目前使用者的目標上下限 (使用者單位); 沒有目標時不變
        public static void getTarget(ref float high, ref float low, int type)
        {
            // With no target column for type, high and low stay as passed in. Otherwise both are
            // replaced by the target text, parsed with the current culture.
            if (getUserProfileLoAndUp(type, true) == string.Empty) return;
            high = Convert.ToSingle(getUserProfil_TargerRange(type, true));
            low = Convert.ToSingle(getUserProfil_TargerRange(type, false));
        }

        //血壓圖的圖例位置 (圖表寬、高的百分比)
        public static void Legend_Convert_BP(ref float x, ref float y)
        {
            // Fixed position, whatever values are passed in.
            x = 78f;
            y = 4f;
        }

        //依標籤左緣到 rightLimitX 的寬度將標籤文字換行
        public static string stringWrap(Label label, int rightLimitX, Graphics g)
        {
            // Width in pixels, as measured by g, from the label's left edge to rightLimitX.
            float width = rightLimitX - label.Left;
            string result = string.Empty, line = string.Empty;
            // Splits on single spaces only, so text without spaces is never wrapped.
            foreach (string word in label.Text.Split(' '))
            {
                string next = line.Length == 0 ? word : line + " " + word;
                // Greedy wrap: a word starts a new line only when it overflows a line that already
                // has text, so one word wider than the limit stays alone on its line, unbroken.
                if (line.Length > 0 && g.MeasureString(next, label.Font).Width > width)
                {
                    result += line + Environment.NewLine;
                    next = word;
                }
                line = next;
            }
            return result + line;
        }

        //時段名稱; 不在清單的代碼以數字顯示
        public static string MeterSlotType2Lang(MeterSlotType slot)
        {
            return MeterSlotType2Lang((int)slot);
        }

        public static string MeterSlotType2Lang(int slot)
        {
            if (slot == (int)MeterSlotType.All) return MainForm.Default.rm.GetString("RAll");
            // All (99) uses the RAll text. A slot with no Slot_n resource falls back to its
            // number, because ResourceManager.GetString returns null for a missing key.
            return MainForm.Default.rm.GetString("Slot_" + slot) ?? slot.ToString();
        }

        //血糖類的量測項目 (GetDBData.MeasureType 0..6) 即量測儀存的分析物代碼
        public static int DB_MP_Convert2_DLL(int mpType)
        {
            return mpType;
        }

        public static string getParasTypeName2(int parasType, int mpType)
        {
            return getParasTypeName(parasType, DB_MP_Convert2_DLL(mpType));
        }

        //依時段下拉選單的餐前、餐後取該量測項目的目標; 其他時段用一般目標
        public static void getTarget(ref float high, ref float low, int mpType, ComboBox slotCombo)
        {
            // SelectedValue must convert to an int slot code.
            int slot = Convert.ToInt32(slotCombo.SelectedValue);
            if (slot == (int)MeterSlotType.AC || slot == (int)MeterSlotType.PC)
            {
                // Only before-meal (1) and after-meal (2) switch to meal targets: glucose (0) with
                // slot 2 becomes Glucose_Gen + 0*3 + 2, the TargetBG_PC columns. Other slots keep
                // the general analyte.
                mpType = (int)GetDBData.MeasureType.Glucose_Gen + mpType * 3 + slot;
            }
            getTarget(ref high, ref low, mpType);
        }

        //每個時段一條圖表數列: 99 為選單中除「全部」外的每個時段
        static List<T> Series<T>(int querySlot, ComboBox slotCombo) where T : PCLinkMSChart.Series_infomation, new()
        {
            List<T> list = new List<T>();
            foreach (object item in slotCombo.Items)
            {
                // Column 1 of each bound row holds the slot code, so the combo must be bound to
                // rows whose second column is the slot.
                int slot = Convert.ToInt32(((DataRowView)item).Row.ItemArray[1]);
                // A query slot that is not in the combo gives an empty list.
                if (slot != (int)MeterSlotType.All && (querySlot == (int)MeterSlotType.All || querySlot == slot))
                {
                    list.Add(new T { Name = MeterSlotType2Lang(slot), Slot = slot });
                }
            }
            return list;
        }

        public static List<PCLinkMSChart.Series_infomation_Linear> getSeries_infomation_Linear(int querySlot, ComboBox slotCombo) { return Series<PCLinkMSChart.Series_infomation_Linear>(querySlot, slotCombo); }
        public static List<PCLinkMSChart.Series_infomation_Time> getSeries_infomation_Time(int querySlot, ComboBox slotCombo) { return Series<PCLinkMSChart.Series_infomation_Time>(querySlot, slotCombo); }
        public static List<PCLinkMSChart.Series_infomation_Week> getSeries_infomation_Week(int querySlot, ComboBox slotCombo) { return Series<PCLinkMSChart.Series_infomation_Week>(querySlot, slotCombo); }
        /// <summary>
        /// These overloads build one series from the given name and slot and do not read a combo.
        /// </summary>
        public static List<PCLinkMSChart.Series_infomation_Linear> getSeries_infomation_Linear(string name, int slot) { return new List<PCLinkMSChart.Series_infomation_Linear> { new PCLinkMSChart.Series_infomation_Linear { Name = name, Slot = slot } }; }
        public static List<PCLinkMSChart.Series_infomation_Time> getSeries_infomation_Time(string name, int slot) { return new List<PCLinkMSChart.Series_infomation_Time> { new PCLinkMSChart.Series_infomation_Time { Name = name, Slot = slot } }; }
        public static List<PCLinkMSChart.Series_infomation_Week> getSeries_infomation_Week(string name, int slot) { return new List<PCLinkMSChart.Series_infomation_Week> { new PCLinkMSChart.Series_infomation_Week { Name = name, Slot = slot } }; }

        //參數圖的圖例位置 (圖表寬、高的百分比)
        public static void Legend_Convert(int seriesCount, ref float x, ref float y)
        {
            x = 78f;
            y = 4f;
        }

        //身高 (公分) 的呎、其餘的吋, 體重 (公斤) 的磅
        public static float chFormValue_Height_Feet(float cm)
        {
            // Whole feet: 170 cm / 30.48 = 5.58, floored to 5.
            return (float)Math.Floor(cm / 30.48);
        }

        public static float chFormValue_Height_Inch(float cm)
        {
            // Inches left over after the whole feet, not rounded: 170 / 2.54 = 66.93, minus 12 *
            // 5, gives 6.93.
            return cm / 2.54f - 12 * chFormValue_Height_Feet(cm);
        }

        public static float chFormValue_Weight(float kg)
        {
            // Not rounded: 70 kg gives about 154.32 lb.
            return kg * 2.20462f;
        }

        //count 佔 total 的百分比; total 為 0 時為 "0"
        public static string PercentValue(int total, int count)
        {
            // Rounded to one decimal with the invariant culture: 1 of 3 gives 33.3.
            return total == 0 ? "0" : Math.Round(count * 100.0 / total, 1).ToString(CultureInfo.InvariantCulture);
        }

        //全部、高於、範圍內、低於目標四組的筆數、平均、最大、最小、標準差 (不變文化的數字; 空組為 "0")
        static string[] ReportValue(IEnumerable<double> values, double high, double low)
        {
            // Listed once, because each group and each statistic enumerates the values again.
            List<double> all = values.ToList();
            // Group order is all, above high (strict), within low..high (inclusive), below low
            // (strict).
            List<double>[] groups = { all, all.Where(v => v > high).ToList(), all.Where(v => v >= low && v <= high).ToList(), all.Where(v => v < low).ToList() };
            List<string> r = new List<string>();
            foreach (List<double> g in groups)
            {
                double avg = g.Count == 0 ? 0 : g.Average();
                // Sample standard deviation with n - 1; fewer than two values give 0.
                double sd = g.Count < 2 ? 0 : Math.Sqrt(g.Sum(v => (v - avg) * (v - avg)) / (g.Count - 1));
                // Each group adds count, average, max, min and SD, so the array always has 20
                // unrounded entries. For 4, 6, 8 with low 5 and high 7, all gives 3, 6, 8, 4, 2;
                // above gives 1, 8, 8, 8, 0; within gives 1, 6, 6, 6, 0; below gives 1, 4, 4, 4,
                // 0.
                r.Add(g.Count.ToString());
                r.AddRange(new[] { avg, g.Count == 0 ? 0 : g.Max(), g.Count == 0 ? 0 : g.Min(), sd }.Select(v => v.ToString(CultureInfo.InvariantCulture)));
            }
            return r.ToArray();
        }

        static IEnumerable<DataRow> Rows(DataTable data)
        {
            // A null table counts as no rows, so every statistic comes out 0.
            return data == null ? Enumerable.Empty<DataRow>() : data.Rows.Cast<DataRow>();
        }

        //血壓: series 1 收縮壓, 2 舒張壓 (使用者單位), 3 脈搏
        public static void BPreportValue(int series, DataTable data, float high, float low,
            out string n1, out string avg1, out string max1, out string min1, out string sd1,
            out string n2, out string avg2, out string max2, out string min2, out string sd2,
            out string n3, out string avg3, out string max3, out string min3, out string sd3,
            out string n4, out string avg4, out string max4, out string min4, out string sd4)
        {
            // series picks PValue1, PValue2 or PValue3. Series 1 and 2 are converted with the row
            // meter's RoundBP, and pulse (3) is used as stored.
            string[] r = ReportValue(Rows(data).Select(dr =>
            {
                float v = Convert.ToSingle(dr["PValue" + series], CultureInfo.InvariantCulture);
                return (double)(series == 3 ? v : BPValueTransfer(v, getMeterRound(dr["MeterNo"].ToString(), ParasType.BP)));
            }), high, low);
            // Outputs follow ReportValue's groups: 1 all, 2 above high, 3 within range, 4 below
            // low.
            n1 = r[0]; avg1 = r[1]; max1 = r[2]; min1 = r[3]; sd1 = r[4];
            n2 = r[5]; avg2 = r[6]; max2 = r[7]; min2 = r[8]; sd2 = r[9];
            n3 = r[10]; avg3 = r[11]; max3 = r[12]; min3 = r[13]; sd3 = r[14];
            n4 = r[15]; avg4 = r[16]; max4 = r[17]; min4 = r[18]; sd4 = r[19];
        }

        //血糖類: 有數值 (狀態 0) 的讀值, 換成使用者單位
        public static void MPreportValue(DataTable data, double upper, double lower,
            out string n1, out string avg1, out string max1, out string min1, out string sd1,
            out string n2, out string avg2, out string max2, out string min2, out string sd2,
            out string n3, out string avg3, out string max3, out string min3, out string sd3,
            out string n4, out string avg4, out string max4, out string min4, out string sd4)
        {
            // Only rows with PMeasuredStatus 0 are counted. Each row is converted with its own
            // meter and analyte, so readings stored in different ways all end up in the user's
            // unit.
            string[] r = ReportValue(Rows(data).Where(dr => dr["PMeasuredStatus"].ToString() == "0").Select(dr =>
            {
                float v = 0;
                string unit = "";
                MP_Value(dr["MeterNo"].ToString(), dr["PParasSubType"].ToString(), dr["PValue1"], (ParasType)Convert.ToInt32(dr["PParasType"]), ref v, ref unit);
                return (double)v;
            }), upper, lower);
            n1 = r[0]; avg1 = r[1]; max1 = r[2]; min1 = r[3]; sd1 = r[4];
            n2 = r[5]; avg2 = r[6]; max2 = r[7]; min2 = r[8]; sd2 = r[9];
            n3 = r[10]; avg3 = r[11]; max3 = r[12]; min3 = r[13]; sd3 = r[14];
            n4 = r[15]; avg4 = r[16]; max4 = r[17]; min4 = r[18]; sd4 = r[19];
        }

        //體溫: 有數值 (狀態 0) 的讀值, 換成使用者單位
        public static void IRTreportValue(DataTable data, double upper, double lower,
            out string n1, out string avg1, out string max1, out string min1, out string sd1,
            out string n2, out string avg2, out string max2, out string min2, out string sd2,
            out string n3, out string avg3, out string max3, out string min3, out string sd3,
            out string n4, out string avg4, out string max4, out string min4, out string sd4)
        {
            // Stored tenths of a degree become degrees in the user's unit, with the meter's
            // RoundThermo but at least one decimal.
            string[] r = ReportValue(Rows(data).Where(dr => dr["PMeasuredStatus"].ToString() == "0").Select(dr =>
                (double)ThermoValueTransfer(Convert.ToSingle(dr["PValue1"], CultureInfo.InvariantCulture), getMeterRound(dr["MeterNo"].ToString(), ParasType.Thermo))), upper, lower);
            n1 = r[0]; avg1 = r[1]; max1 = r[2]; min1 = r[3]; sd1 = r[4];
            n2 = r[5]; avg2 = r[6]; max2 = r[7]; min2 = r[8]; sd2 = r[9];
            n3 = r[10]; avg3 = r[11]; max3 = r[12]; min3 = r[13]; sd3 = r[14];
            n4 = r[15]; avg4 = r[16]; max4 = r[17]; min4 = r[18]; sd4 = r[19];
        }

        //量測儀清單 (顯示中, 依 OrderNo)
        public static DataTable getMeterInfo_ALL()
        {
            return DB.getMeterInfo();
        }

        public static string getMeterNo(string meterID)
        {
            return DB.getMeterInfo_MeterID2AutoNo(meterID);
        }

        //該機種是否可設定時間 / 清除記憶
        public static bool IfOfferUpdateTime(string meterID)
        {
            DataTable dt = DB.getMeterInfoByMeterID(meterID);
            // A missing meter or null table means not offered, and only the exact text 1 means
            // offered.
            return dt != null && dt.Rows.Count > 0 && dt.Rows[0]["OfferUpdateTime"].ToString() == "1";
        }

        public static bool IfOfferClearData(string meterID)
        {
            DataTable dt = DB.getMeterInfoByMeterID(meterID);
            return dt != null && dt.Rows.Count > 0 && dt.Rows[0]["OfferClearData"].ToString() == "1";
        }

        //連線測試成功後, 記下目前使用者的量測儀與連線方式
        internal static void update_Now_UserProfile_MeterConnectInfo(UC_Step12.SelectMeterConnectInfo info)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("Value", typeof(string));
            // Needs a current user. UserNo, meter, connection way and port are always written, and
            // MeterUserNo only for a multi-user meter.
            dt.Rows.Add("UserNo", dr_Now_UserProfile["UserNo"].ToString());
            dt.Rows.Add("MeterNo", info.sMeter_AutoNo);
            dt.Rows.Add("ConWay", ((int)info.ConWay).ToString());
            dt.Rows.Add("MeterComPort", info.iCOM_Port.ToString());
            // A null BLE address is written as an empty string.
            dt.Rows.Add("MeterBLEMAC", info.BLE_MAC_ComPort ?? "");
            if (info.bMultiUser)
            {
                dt.Rows.Add("MeterUserNo", info.iMeterUserNo.ToString());
            }
            // SaveUserProfile also reloads dr_Now_UserProfile.
            SaveUserProfile(dt);
        }

        public static bool ifDataExist(DataRow item, string userNo, string meterNo)
        {
            return DB.ifDataExist(item, userNo, meterNo);
        }

        public static bool AddRecoed2DB(DataRow item, string userNo, string meterNo, string saveDTime)
        {
            // Stamps the caller's row in place before the insert, so the row keeps these values
            // whether or not the insert succeeds.
            item["UserNo"] = userNo;
            item["MeterNo"] = meterNo;
            item["SaveDTime"] = saveDTime;
            return DB.Insert2DB(item);
        }

        //依使用者的 UP_Time1..UP_Time7 將一天分為 8 個時段, 回傳 1..8; 都不符合時為 0
        public static int findTimeSlot(string mTime)
        {
            // previous starts empty, so any non-empty time is after it when slot 1 is tested.
            string previous = "";
            for (int i = 1; i <= 8; i++)
            {
                // Ordinal comparison matches time order because times are zero-padded HH:mm. With
                // UP_Time3 11:00 and UP_Time4 14:00, 12:30 is after 11:00 and at most 14:00,
                // giving slot 4. Each bound belongs to the slot it ends, and slot 8 ends at 23:59.
                string bound = i == 8 ? "23:59" : dr_Now_UserProfile["UP_Time" + i].ToString();
                if (string.CompareOrdinal(mTime, previous) > 0 && string.CompareOrdinal(mTime, bound) <= 0)
                {
                    // A time that fits no interval, as when the bounds are out of order, falls
                    // through to 0.
                    return i;
                }
                previous = bound;
            }
            return 0;
        }

        //量測項目名稱: 血糖類 (0, 3) 依分析物代碼
        public static string getParasTypeName(int parasType, int subType)
        {
            // Other parameter types and codes outside 0..6 give an empty string.
            if ((parasType == (int)ParasType.BG || parasType == (int)ParasType.HCT) && subType >= 0 && subType <= 6)
            {
                return MainForm.Default.rm.GetString(MPShowKey[subType]);
            }
            return string.Empty;
        }

        //分析物 (GetDBData.MeasureType 0..6) 的儲存單位與其換算: 量測儀值 / RawScale 為基本單位的值
        static readonly int[] BaseUnit = { 1, 2, 1, 1, 2, 8, 16 };
        /// <summary>
        /// Divisor from the meter value to the base unit for each analyte: ketone, UA, lactate and
        /// Hb are stored in tenths, so a stored ketone of 15 is 1.5 mmol/L.
        /// </summary>
        static readonly double[] RawScale = { 1, 10, 1, 10, 10, 10, 1 };
        /// <summary>
        /// Second unit each analyte may show in, as a getUnitString code; 0 means no second unit is
        /// defined.
        /// </summary>
        static readonly int[] OtherUnit = { 2, 0, 2, 4, 0, 2, 0 };
        /// <summary>
        /// Multiplier from the base unit to the second unit: glucose 180 mg/dL gives 180 / 18.016 =
        /// 9.99 mmol/L.
        /// </summary>
        static readonly double[] OtherFactor = { 1 / 18.016, 0, 1 / 38.67, 59.48, 0, 0.6206, 0 };

        //使用者為各分析物選的單位
        static int UserUnit(int analyte)
        {
            global::My.Settings s = global::My.Settings.Default;
            // Array order follows MeasureType 0..6; an analyte outside that range throws
            // IndexOutOfRangeException.
            return new[] { s.GlucoseUnit, s.KetoneUnit, s.CHOLUnit, s.UAUnit, s.LactateUnit, s.HbUnit, s.HCTUnit }[analyte];
        }

        //各單位顯示的小數位數
        static int UnitDecimals(int unit)
        {
            // mmol/L, g/dL, kPa, degF and degC show one decimal; every other unit shows none.
            return unit == 2 || unit == 8 || unit == 64 || unit == 128 || unit == 256 ? 1 : 0;
        }

        //量測儀的值轉成使用者單位的文字, 附單位
        public static string MP_Value(string meterNo, string subType, object rawValue, ParasType parasType)
        {
            float value = 0;
            string unit = string.Empty;
            MP_Value(meterNo, subType, rawValue, parasType, ref value, ref unit);
            // The number is formatted with the current culture, followed by a space and the unit
            // text.
            return value.ToString() + " " + unit;
        }

        public static void MP_Value(string meterNo, string subType, object rawValue, ParasType parasType, ref float value, ref string unit)
        {
            // subType is clamped into 0..6, so a code out of range is read as glucose or HCT.
            int analyte = Math.Max(0, Math.Min(6, Convert.ToInt32(subType)));
            int code;
            double v = ToUserUnit(analyte, Convert.ToDouble(rawValue, CultureInfo.InvariantCulture), out code);
            // Decimals are the larger of the meter's setting and the unit's need. Glucose 180
            // shown in mmol/L on a meter rounding to 0 gives 9.99 rounded to one decimal, 10.0.
            value = (float)Math.Round(v, Math.Max(getMeterRound(meterNo, parasType), UnitDecimals(code)));
            unit = getUnitString(code);
        }

        //分析物的量測儀值轉成使用者單位; code 為該單位代碼
        static double ToUserUnit(int analyte, double raw, out int code)
        {
            // After dividing by RawScale the value is in the base unit.
            double v = raw / RawScale[analyte];
            code = UserUnit(analyte);
            // A user unit equal to the base, or one the analyte has no factor for, falls back to
            // the base unit, and code reports the unit actually used. UA stored as 65 is 6.5
            // mg/dL; with user unit 4 it becomes 6.5 * 59.48 = 386.62 umol/L.
            if (code != BaseUnit[analyte] && code == OtherUnit[analyte])
            {
                return v * OtherFactor[analyte];
            }
            code = BaseUnit[analyte];
            return v;
        }

        //目標範圍的儲存值 (量測儀單位) 轉成使用者單位, 與其小數位數
        static double TargetToUser(int type, double stored, out int decimals)
        {
            if (type >= 0 && type <= 6)
            {
                int code;
                double v = ToUserUnit(type, stored, out code);
                // Analytes stored in tenths keep at least one decimal, even in a whole-number
                // unit.
                decimals = Math.Max(UnitDecimals(code), RawScale[type] > 1 ? 1 : 0);
                return v;
            }
            bool bp = type == (int)UserProfile.BP_Sys || type == (int)UserProfile.BP_Dia;
            // Temperature, and BP in kPa, get one decimal; BP in mmHg and every other type get
            // none.
            decimals = type == (int)GetDBData.MeasureType.Thermo || bp && global::My.Settings.Default.SBPUnit != 32 ? 1 : 0;
            // Temperature goes through ThermoValueTransfer, BP sys/dia through BPValueTransfer,
            // and other types such as heart rate come back unchanged.
            if (type == (int)GetDBData.MeasureType.Thermo) return ThermoValueTransfer((float)stored, 1);
            return bp ? BPValueTransfer((float)stored, 0) : stored;
        }

        //使用者單位的目標值換回儲存值
        static double TargetToStored(int type, double display)
        {
            if (type >= 0 && type <= 6)
            {
                // Reverses ToUserUnit: glucose 9.99 mmol/L gives 9.99 * 18.016 = 180, and UA
                // 386.62 umol/L gives 6.5, then times RawScale 10 gives 65.
                if (UserUnit(type) != BaseUnit[type] && UserUnit(type) == OtherUnit[type])
                {
                    display /= OtherFactor[type];
                }
                return display * RawScale[type];
            }
            if (type == (int)GetDBData.MeasureType.Thermo)
            {
                // degF is turned into degC first, then into tenths: 98.6 gives 370.
                return (global::My.Settings.Default.SThermoUnit == 128 ? (display - 32) * 5 / 9 : display) * 10;
            }
            if ((type == (int)UserProfile.BP_Sys || type == (int)UserProfile.BP_Dia) && global::My.Settings.Default.SBPUnit != 32)
            {
                // kPa back to mmHg: 16 gives about 120.
                return display / 0.133322;
            }
            // Heart rate and any other type stay as entered.
            return display;
        }

        //目前使用者的目標上限或下限, 以使用者單位的文字
        public static string getUserProfil_TargerRange(int type, bool upper)
        {
            double stored;
            // A blank or non-numeric target reads as 0. The column name must exist in the row, so
            // a type with no target column fails at the indexer.
            double.TryParse(dr_Now_UserProfile[getUserProfileLoAndUp(type, upper)].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out stored);
            int decimals;
            double v = TargetToUser(type, stored, out decimals);
            // Text uses the current culture, the same culture getTarget and IsNumeric parse with.
            return Math.Round(v, decimals).ToString();
        }

        //使用者單位輸入的值換成儲存 (量測儀) 單位的文字
        public static string ValueChangeByUnit(int type, string displayValue)
        {
            // Input is parsed with the current culture, and the result is written with the
            // invariant culture, rounded to one decimal.
            double v = TargetToStored(type, Convert.ToDouble(displayValue));
            return Math.Round(v, 1).ToString(CultureInfo.InvariantCulture);
        }

        //使用者目前在該量測項目的單位名稱
        public static string getUserSetting_Unit_Name(int type)
        {
            if (type >= 0 && type <= 6)
            {
                int code;
                // Converting 0 only reveals which unit code applies after the fallback.
                ToUserUnit(type, 0, out code);
                return getUnitString(code);
            }
            if (type == (int)GetDBData.MeasureType.Thermo) return getUnitString(global::My.Settings.Default.SThermoUnit);
            // Heart rate uses the BPM text, and types not matched above show the BP unit from
            // settings.
            if (type == (int)UserProfile.BP_HR) return MainForm.Default.rm.GetString("BPM");
            return getUnitString(global::My.Settings.Default.SBPUnit);
        }

        //值 (使用者單位) 是否在儲存單位 min..max 換算後的範圍內; 不在時 strRange 為上限文字
        public static bool CheckTypeAndRange(int type, string value, float min, float max, ref string strRange)
        {
            int decimals;
            // Only the upper bound is rounded to display decimals, so a value equal to the shown
            // maximum passes; strRange is set only on failure.
            double low = TargetToUser(type, min, out decimals);
            double high = Math.Round(TargetToUser(type, max, out decimals), decimals);
            double v = Convert.ToDouble(value);
            if (v >= low && v <= high)
            {
                return true;
            }
            strRange = high.ToString();
            return false;
        }

        //使用者單位是否可有小數
        public static bool checkUnit_Decimal(string value, int type)
        {
            int decimals;
            // Decimals depend only on type; 0 is converted just to obtain them.
            TargetToUser(type, 0, out decimals);
            return decimals > 0;
        }

        public static bool IsNumeric(string s)
        {
            double d;
            // NumberStyles.Any with the current culture also accepts thousands separators and
            // currency symbols.
            return double.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out d);
        }

        //是否為數字; isInteger 為是否沒有小數部分
        public static bool IsInteger(string s, ref bool isInteger)
        {
            double d;
            if (!double.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out d))
            {
                return false;
            }
            // isInteger is left unchanged when parsing fails; 3.0 counts as an integer.
            isInteger = d == Math.Floor(d);
            return true;
        }

        //量測儀該類量測值顯示的小數位數 (MeterInfo 的 RoundMP, RoundBP, RoundThermo)
        public static int getMeterRound(string meterNo, ParasType type)
        {
            DataTable dt = DB.getMeterInfoByMeterNo(meterNo);
            // BP and Thermo use their own columns and every other type uses RoundMP. An unknown
            // meter or an unparsable value gives 0 decimals.
            string column = type == ParasType.BP ? "RoundBP" : type == ParasType.Thermo ? "RoundThermo" : "RoundMP";
            int round;
            return dt != null && dt.Rows.Count > 0 && int.TryParse(dt.Rows[0][column].ToString(), out round) ? round : 0;
        }

        //血壓 mmHg 轉成使用者單位 (32 mmHg, 其他為 kPa)
        public static float BPValueTransfer(float stored, int round)
        {
            // 32 is the mmHg code; the meter's rounding applies as is.
            if (global::My.Settings.Default.SBPUnit == 32)
            {
                return (float)Math.Round(stored, round);
            }
            // kPa keeps at least one decimal: 120 mmHg is 15.99864, rounded to 16.0.
            return (float)Math.Round(stored * 0.133322, Math.Max(round, 1));
        }

        //體溫 (0.1 degC) 轉成使用者單位 (128 degF, 其他為 degC)
        public static float ThermoValueTransfer(float storedTenths, int round)
        {
            // 365 stored is 36.5 degC, or 36.5 * 9 / 5 + 32 = 97.7 degF, with at least one
            // decimal.
            double c = storedTenths / 10.0;
            return (float)Math.Round(global::My.Settings.Default.SThermoUnit == 128 ? c * 9 / 5 + 32 : c, Math.Max(round, 1));
        }

        //下拉選單的寬度: 最寬的項目加上捲軸
        public static int getComboboxDropDownWidth(DataTable items, ComboBox combo, Graphics g, string displayMember = "Display")
        {
            // Starts from the combo's own width, so the list is never narrower than the box.
            return getComboboxDropDownWidth(combo.Width, items, displayMember, g, combo.Font);
        }

        public static int getComboboxDropDownWidth(int minWidth, DataTable items, string displayMember, Graphics g, Font font)
        {
            int width = minWidth;
            foreach (DataRow dr in items.Rows)
            {
                // Scrollbar width is added to each measured text so the widest item still fits
                // when the list scrolls.
                width = Math.Max(width, (int)g.MeasureString(dr[displayMember].ToString(), font).Width + SystemInformation.VerticalScrollBarWidth);
            }
            return width;
        }

        public static int getComboboxDropDownWidth(ComboBox combo, Graphics g)
        {
            int width = combo.Width;
            foreach (object item in combo.Items)
            {
                // Measures the combo's display text for each item, so bound and unbound lists both
                // work.
                width = Math.Max(width, (int)g.MeasureString(combo.GetItemText(item), combo.Font).Width + SystemInformation.VerticalScrollBarWidth);
            }
            return width;
        }

        //資料庫日期 yyyy/MM/dd 轉 DateTime
        public static DateTime string2DateTime_Date(string stored)
        {
            // Text not exactly in yyyy/MM/dd form throws FormatException, whereas DateFormat
            // returns an empty string.
            return DateTime.ParseExact(stored, "yyyy/MM/dd", CultureInfo.InvariantCulture);
        }

        //資料庫時間 HH:mm 依格式顯示
        public static string TimeFormat(string storedTime, string format)
        {
            // Parsing uses the invariant culture, but the output is formatted with the current
            // culture.
            return DateTime.ParseExact(storedTime, "HH:mm", CultureInfo.InvariantCulture).ToString(format);
        }

        //資料庫儲存的日期格式 yyyy/MM/dd
        public static string DateTime2String_Date(DateTime d)
        {
            return d.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
        }

        //單位代碼(一個位元)轉顯示文字, 不是單位時回傳空字串
        public static string getUnitString(int unitCode)
        {
            // Codes are single bits: 1..16 analyte units, 32 and 64 BP, 128 and 256 temperature,
            // 512..4096 height and weight. Any other value, including combined bits, gives an
            // empty string.
            string key;
            switch (unitCode)
            {
                case 1: key = "Unit_mg_dL"; break;
                case 2: key = "Unit_mmol_L"; break;
                case 4: key = "Unit_umol_L"; break;
                case 8: key = "Unit_g_dL"; break;
                case 16: key = "Unit_Percent"; break;
                case 32: key = "Unit_mmHg"; break;
                case 64: key = "Unit_kPa"; break;
                case 128: key = "Unit_F"; break;
                case 256: key = "Unit_C"; break;
                case 512: key = "HeightUnit_cm"; break;
                case 1024: key = "Unit_ft_in"; break;
                case 2048: key = "WeightUnit_kg"; break;
                case 4096: key = "WeightUnit_pound"; break;
                default: return string.Empty;
            }
            return MainForm.Default.rm.GetString(key);
        }

        //目標範圍在 UserProfile 的欄位名稱; 9, 10, 11 為血壓收縮壓、舒張壓、心跳(UserProfile 列舉)
        public static string getUserProfileLoAndUp(int type, bool upper)
        {
            string prefix;
            if (type >= 0 && type <= 6)
            {
                prefix = TargetPrefix[type];
            }
            else if (type >= (int)GetDBData.MeasureType.Glucose_Gen && type <= (int)GetDBData.MeasureType.HCT_PC)
            {
                // Meal types are counted from Glucose_Gen: i / 3 picks the analyte and i % 3 the
                // suffix. Glucose_Gen + 4 gives analyte 1 with _AC, so TargetKetone_AC.
                int i = type - (int)GetDBData.MeasureType.Glucose_Gen;
                prefix = TargetPrefix[i / 3] + new[] { "", "_AC", "_PC" }[i % 3];
            }
            else
            {
                switch (type)
                {
                    case (int)GetDBData.MeasureType.Thermo: prefix = "TargetIRT"; break;
                    case (int)UserProfile.BP_Sys: prefix = "TargetSys"; break;
                    case (int)UserProfile.BP_Dia: prefix = "TargetDia"; break;
                    case (int)UserProfile.BP_HR: prefix = "TargetHR"; break;
                    // Unknown types give an empty string, which getTarget treats as having no
                    // target.
                    default: return string.Empty;
                }
            }
            // BP_Sys with upper gives TargetSys_U.
            return prefix + (upper ? "_U" : "_L");
        }

        //遮罩欄位的第 bit 位元轉成量測項目與顯示名稱; 單位欄位則轉成單位代碼與單位文字
        internal static GetDBData.Meter_Measure DB2LocalResource(string dbColumn, int bit)
        {
            GetDBData.Meter_Measure mm = new GetDBData.Meter_Measure();
            switch (dbColumn)
            {
                case "MPShow":
                    // Bits 0..7 are named. Bit 7 reuses the HCT key and Math.Min keeps its type at
                    // 6; higher bits leave Name unset, so getSoftwareSetting skips them.
                    if (bit < MPShowKey.Length)
                    {
                        mm.measureType = (GetDBData.MeasureType)Math.Min(bit, 6);
                        mm.Name = MainForm.Default.rm.GetString(MPShowKey[bit]);
                    }
                    break;
                case "BPShow":
                    // BPShow and IRTShow ignore bit, so every set bit gives the same item and
                    // getSoftwareSetting keeps one.
                    mm.measureType = GetDBData.MeasureType.BP;
                    mm.Name = MainForm.Default.rm.GetString("BP");
                    break;
                case "IRTShow":
                    mm.measureType = GetDBData.MeasureType.Thermo;
                    mm.Name = MainForm.Default.rm.GetString("Thermo");
                    break;
                default:
                    // Any other column is read as a unit mask: bit 1 gives code 2 and the mmol/L
                    // text, with the unit code cast into measureType.
                    mm.measureType = (GetDBData.MeasureType)(1 << bit);
                    mm.Name = getUnitString(1 << bit);
                    break;
            }
            return mm;
        }

        public enum DB_ConWayShow
        {
            Cable = 1,
            V3 = 2,
            BLE = 3
        }

        public enum ReadWriteTargetRange
        {
            pass,
            fail,
            NoSupport
        }

        /// <summary>
        /// BG and HCT name analytes in getParasTypeName; BP and Thermo pick RoundBP and RoundThermo
        /// in getMeterRound.
        /// </summary>
        public enum ParasType
        {
            BG = 0,
            BP = 1,
            Thermo = 2,
            HCT = 3
        }

        public enum ext_falg
        {
            eNormal = 0,
            eLow = 1,
            eHigh = 2
        }

        /// <summary>
        /// AC (1) and PC (2) also serve as SlotTypeShow bit numbers and meal offsets; 99 means
        /// every slot in series building and texts.
        /// </summary>
        public enum MeterSlotType
        {
            Gen = 0,
            AC = 1,
            PC = 2,
            Exercise = 4,
            BedTime = 5,
            All = 99
        }

        /// <summary>
        /// All (99) and Userdefine (100) have their own texts; other values build a DateRange_ key
        /// from the name.
        /// </summary>
        public enum DateRange
        {
            Month_1 = 0,
            Month_2 = 1,
            halfyear = 2,
            year = 3,
            All = 99,
            Userdefine = 100
        }

        public enum MeterType
        {
            MP,
            BP,
            THERMO
        }

        public enum SlotTypes
        {
            individual = 3
        }

        public enum DB_MPType
        {
            IRT = 8
        }

        /// <summary>
        /// Type codes for BP targets, accepted by the target helpers in their int type parameter.
        /// </summary>
        public enum UserProfile
        {
            BP_Sys = 9,
            BP_Dia = 10,
            BP_HR = 11
        }
    }
}
