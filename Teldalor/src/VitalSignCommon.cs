namespace Teldalor
{
    /// <summary>The default unit codes (SoftwareSetting unit bits) the reports compare settings with.</summary>
    public static class VitalSignCommon
    {
        public static class BpUnit
        {
            public const int Default_mmHg = 32;
        }

        public static class HeightUnit
        {
            public const int Default_cm = 512;
        }

        public static class WeightUnit
        {
            public const int Default_kg = 2048;
        }
    }
}
