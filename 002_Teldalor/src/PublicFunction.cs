using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Globalization;

namespace Teldalor
{
    /// <summary>
    /// Shared tables and helpers of every screen, backed by GetDBData.
    /// </summary>
    public static class PublicFunction
    {
        internal static GetDBData DB = new GetDBData();

        public static DataTable dt_SoftSetting;
        public static DataTable dt_Lang;
        public static DataTable dt_AllMeter;
        public static DataTable dt_ALL_UserProfile;
        public static DataRow dr_Now_UserProfile;

        //目標範圍欄位名稱的字首, 依 MeasureType 0..6
        static readonly string[] TargetPrefix = { "TargetBG", "TargetKetone", "TargetCHOL", "TargetUA", "TargetLAC", "TargetHb", "TargetHCT" };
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

        //更新目前使用者的設定 (Name/Value 為欄位與 SQL 常值), 並重新讀取 dr_Now_UserProfile
        public static bool SaveUserProfile(DataTable nameValue)
        {
            if (nameValue == null || !DB.EditUserProfile(nameValue))
            {
                return false;
            }
            if (dr_Now_UserProfile != null)
            {
                dr_Now_UserProfile = DB.getUserProfile(dr_Now_UserProfile["UserNo"].ToString());
            }
            return true;
        }

        //重新讀取 SoftwareSetting, 回傳該遮罩欄位各位元的項目 (Display/Value)
        public static DataTable getSoftwareSetting(string column, bool flag = true)
        {
            dt_SoftSetting = DB.getSoftwareSettingALL();
            DataTable dt = new DataTable();
            dt.Columns.Add("Display", typeof(string));
            dt.Columns.Add("Value", typeof(string));
            int mask = Convert.ToInt32(dt_SoftSetting.Rows[0][column]);
            for (int bit = 0; mask >> bit > 0; bit++)
            {
                GetDBData.Meter_Measure mm = DB2LocalResource(column, bit);
                if ((mask >> bit & 1) == 1 && !string.IsNullOrEmpty(mm.Name) && dt.Select("Value = '" + (int)mm.measureType + "'").Length == 0)
                {
                    dt.Rows.Add(mm.Name, ((int)mm.measureType).ToString());
                }
            }
            return dt;
        }

        //量測項目依餐別 (0 一般, 1 餐前, 2 餐後) 轉成目標範圍的項目; 餐前、餐後未開放時 Name 為空
        internal static GetDBData.Meter_Measure DB2LocalResource_2(GetDBData.MeasureType baseType, int meal, bool flag)
        {
            GetDBData.Meter_Measure mm = new GetDBData.Meter_Measure();
            int slots = Convert.ToInt32(dt_SoftSetting.Rows[0]["SlotTypeShow"]);
            if ((int)baseType <= (int)GetDBData.MeasureType.HCT && meal >= 0 && meal <= 2 && (meal == 0 || (slots >> meal & 1) == 1))
            {
                mm.measureType = meal == 0 ? baseType : (GetDBData.MeasureType)((int)GetDBData.MeasureType.Glucose_Gen + (int)baseType * 3 + meal);
                mm.Name = DB2LocalResource("MPShow", (int)baseType).Name;
            }
            return mm;
        }

        //序列埠名稱 (COMn); 量測儀的 USB 線與藍牙序列埠皆列在其中
        public static List<string> getTeldalor_COM_Port_List()
        {
            return SerialPort.GetPortNames().Where(p => p.StartsWith("COM")).ToList();
        }

        public static List<string> getBluetooth_COM_Port_List()
        {
            return getTeldalor_COM_Port_List();
        }

        //資料庫儲存的日期格式 yyyy/MM/dd
        public static string DateTime2String_Date(DateTime d)
        {
            return d.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
        }

        //單位代碼(一個位元)轉顯示文字, 不是單位時回傳空字串
        public static string getUnitString(int unitCode)
        {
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
                    default: return string.Empty;
                }
            }
            return prefix + (upper ? "_U" : "_L");
        }

        //遮罩欄位的第 bit 位元轉成量測項目與顯示名稱; 單位欄位則轉成單位代碼與單位文字
        internal static GetDBData.Meter_Measure DB2LocalResource(string dbColumn, int bit)
        {
            GetDBData.Meter_Measure mm = new GetDBData.Meter_Measure();
            switch (dbColumn)
            {
                case "MPShow":
                    if (bit < MPShowKey.Length)
                    {
                        mm.measureType = (GetDBData.MeasureType)Math.Min(bit, 6);
                        mm.Name = MainForm.Default.rm.GetString(MPShowKey[bit]);
                    }
                    break;
                case "BPShow":
                    mm.measureType = GetDBData.MeasureType.BP;
                    mm.Name = MainForm.Default.rm.GetString("BP");
                    break;
                case "IRTShow":
                    mm.measureType = GetDBData.MeasureType.Thermo;
                    mm.Name = MainForm.Default.rm.GetString("Thermo");
                    break;
                default:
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

        public enum UserProfile
        {
            BP_Sys = 9,
            BP_Dia = 10,
            BP_HR = 11
        }
    }
}
