using System.CodeDom.Compiler;
using System.Configuration;
using System.Runtime.CompilerServices;

namespace My
{
    /// <summary>
    /// The user's choices, saved between runs: language, meter link and the unit of each
    /// measurement (unit codes as in the SoftwareSetting masks).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting, DefaultSettingValue("3")]
        public int SLang { get { return (int)this["SLang"]; } set { this["SLang"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int SMeter { get { return (int)this["SMeter"]; } set { this["SMeter"] = value; } }

        [UserScopedSetting, DefaultSettingValue("1")]
        public int SUserNo { get { return (int)this["SUserNo"]; } set { this["SUserNo"] = value; } }

        [UserScopedSetting, DefaultSettingValue("1")]
        public string SConWay { get { return (string)this["SConWay"]; } set { this["SConWay"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string SMeterMAC { get { return (string)this["SMeterMAC"]; } set { this["SMeterMAC"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int SCom { get { return (int)this["SCom"]; } set { this["SCom"] = value; } }

        [UserScopedSetting, DefaultSettingValue("1")]
        public int GlucoseUnit { get { return (int)this["GlucoseUnit"]; } set { this["GlucoseUnit"] = value; } }

        [UserScopedSetting, DefaultSettingValue("2")]
        public int KetoneUnit { get { return (int)this["KetoneUnit"]; } set { this["KetoneUnit"] = value; } }

        [UserScopedSetting, DefaultSettingValue("1")]
        public int CHOLUnit { get { return (int)this["CHOLUnit"]; } set { this["CHOLUnit"] = value; } }

        [UserScopedSetting, DefaultSettingValue("1")]
        public int UAUnit { get { return (int)this["UAUnit"]; } set { this["UAUnit"] = value; } }

        [UserScopedSetting, DefaultSettingValue("2")]
        public int LactateUnit { get { return (int)this["LactateUnit"]; } set { this["LactateUnit"] = value; } }

        [UserScopedSetting, DefaultSettingValue("8")]
        public int HbUnit { get { return (int)this["HbUnit"]; } set { this["HbUnit"] = value; } }

        [UserScopedSetting, DefaultSettingValue("16")]
        public int HCTUnit { get { return (int)this["HCTUnit"]; } set { this["HCTUnit"] = value; } }

        [UserScopedSetting, DefaultSettingValue("32")]
        public int SBPUnit { get { return (int)this["SBPUnit"]; } set { this["SBPUnit"] = value; } }

        [UserScopedSetting, DefaultSettingValue("256")]
        public int SThermoUnit { get { return (int)this["SThermoUnit"]; } set { this["SThermoUnit"] = value; } }

        [UserScopedSetting, DefaultSettingValue("512")]
        public int SHeightUnit { get { return (int)this["SHeightUnit"]; } set { this["SHeightUnit"] = value; } }

        [UserScopedSetting, DefaultSettingValue("2048")]
        public int SWeightUnit { get { return (int)this["SWeightUnit"]; } set { this["SWeightUnit"] = value; } }

        [UserScopedSetting, DefaultSettingValue("1")]
        public int DateFormat { get { return (int)this["DateFormat"]; } set { this["DateFormat"] = value; } }
    }
}
