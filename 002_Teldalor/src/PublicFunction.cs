using System;
using System.Data;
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

        public enum UserProfile
        {
            BP_Sys = 9,
            BP_Dia = 10,
            BP_HR = 11
        }
    }
}
