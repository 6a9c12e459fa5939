-- Teldalor database: tables and reference data. The program runs this script through
-- GetDBData's own connection when TeldalorData/Result.teldalor_sql is missing.
-- Unit codes are single bits: 1 mg/dL, 2 mmol/L, 4 umol/L, 8 g/dL, 16 %, 32 mmHg, 64 kPa,
-- 128 degF, 256 degC, 512 cm, 1024 ft/in, 2048 kg, 4096 lb. Stored values: BG mg/dL, BP mmHg,
-- temperatures in tenths of degC, height cm, weight kg; as the meters give them, ketone,
-- lactate and hemoglobin in tenths of mmol/L (g/dL for hemoglobin), uric acid in tenths of
-- mg/dL, cholesterol mg/dL, HCT %. UP_Time1..7 split the user's day into 8 periods (PAPSlot).

CREATE TABLE SoftwareSetting (
    DBVersion INTEGER, MPShow INTEGER, BPShow INTEGER, IRTShow INTEGER, SlotTypeShow INTEGER,
    InitialLang INTEGER,
    GlucoseUnit INTEGER, KetoneUnit INTEGER, CHOLUnit INTEGER, UAUnit INTEGER, LactateUnit INTEGER,
    HbUnit INTEGER, HCTUnit INTEGER, BPUnit INTEGER, IRTUnit INTEGER, HeightUnit INTEGER, WeightUnit INTEGER,
    Default_GlucoseUnit INTEGER, Default_KetoneUnit INTEGER, Default_CHOLUnit INTEGER, Default_UAUnit INTEGER,
    Default_LactateUnit INTEGER, Default_HbUnit INTEGER, Default_HCTUnit INTEGER, Default_BPUnit INTEGER,
    Default_IRTUnit INTEGER, Default_HeightUnit INTEGER, Default_WeightUnit INTEGER
);
-- MPShow: the analytes shown, those the meters in MeterInfo measure (glucose alone).
INSERT INTO SoftwareSetting VALUES (111, 1, 1, 1, 55, 3,
    3, 2, 3, 5, 2, 10, 16, 96, 384, 1536, 6144,
    1, 2, 1, 1, 2, 8, 16, 32, 256, 512, 2048);

CREATE TABLE LanguageName (
    AutoNo INTEGER PRIMARY KEY, LangResName TEXT, Visible TEXT, OrderNo INTEGER
);
INSERT INTO LanguageName VALUES (3, 'en', '1', 1);
INSERT INTO LanguageName VALUES (4, 'zh-TW', '1', 2);

CREATE TABLE DateFormat (
    No INTEGER PRIMARY KEY, Format TEXT
);
INSERT INTO DateFormat VALUES (1, 'yyyy/MM/dd');
INSERT INTO DateFormat VALUES (2, 'MM/dd/yyyy');
INSERT INTO DateFormat VALUES (3, 'dd/MM/yyyy');

-- MeterType: the BLE driver, 0 GenBpm, 1 GenBgm, 2 Td4223, 3 other. UserNo: users the meter
-- holds. OfferUpdateTime, OfferClearData: 1 when the model takes a clock or a memory clear.
-- RoundMP, RoundBP, RoundThermo: decimal places shown for its readings.
CREATE TABLE MeterInfo (
    AutoNo INTEGER PRIMARY KEY, MeterID TEXT, MeterName TEXT, OrderNo INTEGER, Visible TEXT,
    UserNo INTEGER, MPShow INTEGER, BPShow INTEGER, IRTShow INTEGER, MeterType TEXT,
    SpecGlucoseLow TEXT DEFAULT '',
    SpecGlucoseHigh TEXT DEFAULT '',
    SpecKetoneLow TEXT DEFAULT '',
    SpecKetoneHigh TEXT DEFAULT '',
    SpecCHOLLow TEXT DEFAULT '',
    SpecCHOLHigh TEXT DEFAULT '',
    SpecUALow TEXT DEFAULT '',
    SpecUAHigh TEXT DEFAULT '',
    SpecLACLow TEXT DEFAULT '',
    SpecLACHigh TEXT DEFAULT '',
    SpecHbLow TEXT DEFAULT '',
    SpecHbHigh TEXT DEFAULT '',
    SpecHCTLow TEXT DEFAULT '',
    SpecHCTHigh TEXT DEFAULT '',
    OfferUpdateTime INTEGER, OfferClearData INTEGER,
    RoundMP INTEGER, RoundBP INTEGER, RoundThermo INTEGER
);
INSERT INTO MeterInfo (AutoNo, MeterID, MeterName, OrderNo, Visible, UserNo, MPShow, BPShow, IRTShow, MeterType,
    SpecGlucoseLow, SpecGlucoseHigh, OfferUpdateTime, OfferClearData, RoundMP, RoundBP, RoundThermo)
VALUES (1, 'TD4238', 'TD-4238', 1, '1', 1, 1, 0, 0, '1', '20', '600', 1, 1, 0, 0, 1),
       (2, 'TD4243', 'TD-4243', 2, '1', 1, 1, 0, 0, '1', '', '', 1, 1, 0, 0, 1),
       (3, 'TD3128', 'TD-3128', 3, '1', 1, 0, 1, 0, '0', '', '', 1, 1, 0, 0, 1),
       (4, 'TD1261', 'TD-1261', 4, '1', 1, 0, 0, 1, '3', '', '', 1, 0, 0, 0, 1),
       (5, 'TD3261', 'TD-3261', 5, '1', 2, 0, 1, 0, '0', '', '', 1, 1, 0, 0, 1);

CREATE TABLE UserProfile (
    UserNo INTEGER PRIMARY KEY AUTOINCREMENT, UserID TEXT, UserName TEXT, Birthday TEXT,
    Gender TEXT DEFAULT '0', Height REAL DEFAULT 0, Weight REAL DEFAULT 0,
    MeterNo INTEGER DEFAULT 0, MeterUserNo INTEGER DEFAULT 1, ConWay INTEGER DEFAULT 0,
    MeterComPort INTEGER DEFAULT 0, MeterBLEMAC TEXT DEFAULT '',
    LanguageNo INTEGER DEFAULT 3, HeightUnit INTEGER DEFAULT 512, WeightUnit INTEGER DEFAULT 2048,
    Date_Format INTEGER DEFAULT 1,
    GlucoseUnit INTEGER DEFAULT 1, KetoneUnit INTEGER DEFAULT 2, CHOLUnit INTEGER DEFAULT 1,
    UAUnit INTEGER DEFAULT 1, LactateUnit INTEGER DEFAULT 2, HbUnit INTEGER DEFAULT 8,
    HCTUnit INTEGER DEFAULT 16, BPUnit INTEGER DEFAULT 32, IRTUnit INTEGER DEFAULT 256,
    UP_Time1 TEXT DEFAULT '06:00', UP_Time2 TEXT DEFAULT '09:00', UP_Time3 TEXT DEFAULT '11:00',
    UP_Time4 TEXT DEFAULT '14:00', UP_Time5 TEXT DEFAULT '17:00', UP_Time6 TEXT DEFAULT '20:00',
    UP_Time7 TEXT DEFAULT '22:00',
    TargetBG_L REAL DEFAULT 70,
    TargetBG_U REAL DEFAULT 180,
    TargetBG_AC_L REAL DEFAULT 70,
    TargetBG_AC_U REAL DEFAULT 130,
    TargetBG_PC_L REAL DEFAULT 70,
    TargetBG_PC_U REAL DEFAULT 180,
    TargetKetone_L REAL DEFAULT 0,
    TargetKetone_U REAL DEFAULT 0,
    TargetKetone_AC_L REAL DEFAULT 0,
    TargetKetone_AC_U REAL DEFAULT 0,
    TargetKetone_PC_L REAL DEFAULT 0,
    TargetKetone_PC_U REAL DEFAULT 0,
    TargetCHOL_L REAL DEFAULT 0,
    TargetCHOL_U REAL DEFAULT 0,
    TargetCHOL_AC_L REAL DEFAULT 0,
    TargetCHOL_AC_U REAL DEFAULT 0,
    TargetCHOL_PC_L REAL DEFAULT 0,
    TargetCHOL_PC_U REAL DEFAULT 0,
    TargetUA_L REAL DEFAULT 0,
    TargetUA_U REAL DEFAULT 0,
    TargetUA_AC_L REAL DEFAULT 0,
    TargetUA_AC_U REAL DEFAULT 0,
    TargetUA_PC_L REAL DEFAULT 0,
    TargetUA_PC_U REAL DEFAULT 0,
    TargetLAC_L REAL DEFAULT 0,
    TargetLAC_U REAL DEFAULT 0,
    TargetLAC_AC_L REAL DEFAULT 0,
    TargetLAC_AC_U REAL DEFAULT 0,
    TargetLAC_PC_L REAL DEFAULT 0,
    TargetLAC_PC_U REAL DEFAULT 0,
    TargetHb_L REAL DEFAULT 0,
    TargetHb_U REAL DEFAULT 0,
    TargetHb_AC_L REAL DEFAULT 0,
    TargetHb_AC_U REAL DEFAULT 0,
    TargetHb_PC_L REAL DEFAULT 0,
    TargetHb_PC_U REAL DEFAULT 0,
    TargetHCT_L REAL DEFAULT 0,
    TargetHCT_U REAL DEFAULT 0,
    TargetHCT_AC_L REAL DEFAULT 0,
    TargetHCT_AC_U REAL DEFAULT 0,
    TargetHCT_PC_L REAL DEFAULT 0,
    TargetHCT_PC_U REAL DEFAULT 0,
    TargetSys_L REAL DEFAULT 90,
    TargetSys_U REAL DEFAULT 140,
    TargetDia_L REAL DEFAULT 60,
    TargetDia_U REAL DEFAULT 90,
    TargetHR_L REAL DEFAULT 60,
    TargetHR_U REAL DEFAULT 100,
    TargetIRT_L REAL DEFAULT 355,
    TargetIRT_U REAL DEFAULT 375
);

CREATE TABLE MResult (
    AutoNo INTEGER PRIMARY KEY AUTOINCREMENT, UserNo INTEGER, MDate TEXT, MTime TEXT,
    PParasType INTEGER, PParasSubType INTEGER, PValue1 REAL, PValue2 REAL, PValue3 REAL,
    PMeterSlotType INTEGER, PAPSlot INTEGER DEFAULT 0, SMPType INTEGER DEFAULT 0, SValue1 REAL DEFAULT 0,
    Note TEXT DEFAULT '', MeterNo INTEGER, SaveDTime TEXT,
    PMeasuredStatus INTEGER DEFAULT 3, SMeasuredStatus INTEGER DEFAULT 3
);
