/*
 * Stores and reads the application's data in a SQLite database file in a TeldalorData folder
 * beside the executable, and sets a password on each connection before opening it. The data covers
 * user profiles, meter definitions, language names, software settings and measurement results.
 * Most queries go through Connect2DB, which opens a fresh connection with OpenConn, fills a
 * DataTable and returns null on any failure. Most single-statement writes go through Execute2DB,
 * which wraps the command in a transaction and reports success only when at least one row was
 * affected; Insert2DB is the one write that runs its own command without a transaction. Several
 * readers keep a unit choice as an integer bit mask in one column and expand each set bit into a
 * Display/Value row, with getUnitDBName choosing that column from a MeasureType.
 */
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Data.SQLite;

namespace Teldalor
{
    public class GetDBData
    {
        /// <summary>
        /// The integer values matter because callers pass measure types as int and the unit tables
        /// store (int)measureType in their Value column; the base kinds run from 0 to 14, then each
        /// of the seven sample kinds gets a block of three, e.g. Ketone_Gen is 18 and Ketone_PC is
        /// 20.
        /// </summary>
        public enum MeasureType
        {
            Glucose = 0,
            Ketone,
            CHOL,
            UA,
            Lactate,
            Hb,
            HCT,
            BP,         //blood pressure
            Thermo,     //體溫溫度
            HeightUnit,
            WeightUnit,
            BP_Sys,
            BP_Dia,
            BP_HR,
            Date_Format,
            /// <summary>
            /// The explicit 15 equals the value the sequence would reach anyway, so a member added
            /// just above this line would also get 15 and share it with Glucose_Gen.
            /// </summary>
            Glucose_Gen = 15,
            Glucose_AC,
            Glucose_PC,
            Ketone_Gen = 18,
            Ketone_AC,
            Ketone_PC,
            CHOL_Gen = 21,
            CHOL_AC,
            CHOL_PC,
            UA_Gen = 24,
            UA_AC,
            UA_PC,
            Lactate_Gen = 27,
            Lactate_AC,
            Lactate_PC,
            Hb_Gen = 30,
            Hb_AC,
            Hb_PC,
            HCT_Gen = 33,
            HCT_AC,
            HCT_PC
        }
        /// <summary>
        /// Pairs a display name with a MeasureType; PublicFunction.DB2LocalResource returns one for
        /// each set bit, and the unit readers copy Name into Display and the enum's integer into
        /// Value.
        /// </summary>
        internal struct Meter_Measure
        {
            internal string Name;
            internal MeasureType measureType;
        }

        /// <summary>
        /// Set once per instance from the executable's folder; DBExists checks this same file, and
        /// CreateDB creates its folder.
        /// </summary>
        string DB_Path = string.Concat(Path.GetDirectoryName(Application.ExecutablePath), "\\TeldalorData\\Result.teldalor_sql");        

        public GetDBData()
        {
            
        }

        /// <summary>
        /// Runs one query on a connection of its own and returns the first result table, closing
        /// the connection on both the success and the failure path.
        /// </summary>
        private DataTable Connect2DB(string sCMD, params SQLiteParameter[] sParams)
        {
            DataTable DT = new DataTable();
            SQLiteConnection conn = null;
            try
            {
                conn = OpenConn(DB_Path);
                SQLiteDataAdapter DA = new SQLiteDataAdapter(sCMD, conn);
                // Parameters are bound by name, and sParams may be empty for fixed queries.
                DA.SelectCommand.Parameters.AddRange(sParams);
                DataSet ds = new DataSet();
                ds.Clear();
                DA.Fill(ds);
                // A statement that yields no result set leaves the DataSet without tables, so this
                // indexer throws and the method returns null.
                DT = ds.Tables[0];

                if (conn.State == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }
            }
            catch (Exception)
            {
                // Any failure during open, bind or fill yields null instead of an exception; if
                // OpenConn itself threw, conn is still null and nothing is closed.
                DT = null;
                if (conn != null)
                {
                    conn.Close();
                }
            }
            return DT;
        }

        /// <summary>
        /// Runs one non-query inside a transaction on its own connection and turns the affected-row
        /// count into a bool. Opening the connection and beginning the transaction sit outside the
        /// try, so a failure there reaches the caller instead of returning false.
        /// </summary>
        private bool Execute2DB(string sCMD, params SQLiteParameter[] sParams)
        {
            int ret = -1;
            SQLiteConnection conn = OpenConn(DB_Path);
            SQLiteCommand DT = new SQLiteCommand(sCMD, conn);
            DT.Parameters.AddRange(sParams);
            SQLiteTransaction TR = conn.BeginTransaction();
            try
            {
                DT.Transaction = TR;
                ret = DT.ExecuteNonQuery();
                // Commit happens only after ExecuteNonQuery returns; any exception rolls back
                // instead, so a multi-statement script that fails partway leaves none of its
                // changes.
                TR.Commit();
            }
            catch (Exception)
            {
                TR.Rollback();
                ret = -1;
            }

            if (conn.State == System.Data.ConnectionState.Open)
            {
                conn.Close();
            }

            // True needs at least one affected row: an UPDATE or DELETE that matches nothing
            // returns 0 and reports false just like an error, e.g. deleting results for a user who
            // has none.
            if (ret >= 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a new connection on every call, sets the password before opening so the file is
        /// read and written through that keyed connection, and returns it open; the caller owns it
        /// and must close it.
        /// </summary>
        private SQLiteConnection OpenConn(string DB_Path)
        {

            string connectionString = string.Format("Data Source="+DB_Path+";");
            SQLiteConnection conn = new SQLiteConnection();
            conn.SetPassword("DB_PASSWORD_PLACEHOLDER");
            conn.ConnectionString = connectionString;
            if (conn.State == System.Data.ConnectionState.Open)
            {
                conn.Close();
            }
            conn.Open();
            return conn;
        }

        //資料庫檔是否已存在
        internal bool DBExists()
        {
            return File.Exists(DB_Path);
        }

        //依程式附帶的腳本建立資料庫, 經同一個加密連線寫入
        internal bool CreateDB(string script)
        {
            // Creates the TeldalorData folder first so that opening a connection at DB_Path can
            // create the file there.
            Directory.CreateDirectory(Path.GetDirectoryName(DB_Path));
            // The whole script runs as one command in Execute2DB's transaction, so the result is
            // true only when ExecuteNonQuery reports at least one affected row; a script of table
            // definitions alone can report zero and return false although it ran.
            return Execute2DB(script);
        }

        /// <summary>
        /// Reads the single Count(*) cell; int.TryParse overwrites the initial -1 with 0 when the
        /// text does not parse, so this method never returns -1.
        /// </summary>
        internal int getUserCount()
        {
            string sCMD = "Select Count(*) From UserProfile ";
            DataTable DT = Connect2DB(sCMD);
            int count = -1;
            int.TryParse(DT.Rows[0][0].ToString(),out count);
            return count;
        }

        internal DataTable getSoftwareSettingALL()
        {
            string sCMD = "select * from SoftwareSetting ";
            DataTable DT = Connect2DB(sCMD);
            return DT;
        }

        internal DataTable getLanguageNameALL()
        {
            // Only visible languages, in OrderNo order; getLanguageList applies the same filter.
            string sCMD = "select * from LanguageName where Visible = '1'order by OrderNo ";
            DataTable DT = Connect2DB(sCMD);
            return DT;
        }

        internal DataTable getUserProfileALL()
        {
            string sCMD ="select * from UserProfile order by UserName ";
            DataTable DT = Connect2DB(sCMD);
            return DT;
        }

        //將Meter_Measure傳過的參數
        //轉利部DB儲存用的欄位名稱
        public string getUnitDBName(MeasureType iType)
        {
            // Maps every variant of a sample kind to one column, e.g. Glucose, Glucose_Gen,
            // Glucose_AC and Glucose_PC all give GlucoseUnit, and BP, BP_Sys and BP_Dia share
            // BPUnit; Thermo reads the IRTUnit column.
            string Name = string.Empty;
            switch (iType)
            {
                case MeasureType.Glucose:
                case MeasureType.Glucose_Gen:
                case MeasureType.Glucose_AC:
                case MeasureType.Glucose_PC:
                    Name = "GlucoseUnit";
                    break;
                case MeasureType.Ketone:
                case MeasureType.Ketone_Gen:
                case MeasureType.Ketone_AC:
                case MeasureType.Ketone_PC:
                    Name = "KetoneUnit";
                    break;
                case MeasureType.CHOL:
                case MeasureType.CHOL_Gen:
                case MeasureType.CHOL_AC:
                case MeasureType.CHOL_PC:
                    Name = "CHOLUnit";
                    break;
                case MeasureType.UA:
                case MeasureType.UA_Gen:
                case MeasureType.UA_AC:
                case MeasureType.UA_PC:
                    Name = "UAUnit";
                    break;
                case MeasureType.Lactate:
                case MeasureType.Lactate_Gen:
                case MeasureType.Lactate_AC:
                case MeasureType.Lactate_PC:
                    Name = "LactateUnit";
                    break;
                case MeasureType.Hb:
                case MeasureType.Hb_Gen:
                case MeasureType.Hb_AC:
                case MeasureType.Hb_PC:
                    Name = "HbUnit";
                    break;
                case MeasureType.HCT:
                case MeasureType.HCT_Gen:
                case MeasureType.HCT_AC:
                case MeasureType.HCT_PC:
                    Name = "HCTUnit";
                    break;

                case MeasureType.BP:
                case MeasureType.BP_Sys:
                case MeasureType.BP_Dia:
                    Name = "BPUnit";
                    break;
                case MeasureType.Thermo:
                    Name = "IRTUnit";
                    break;
                case MeasureType.HeightUnit:
                    Name = "HeightUnit";
                    break;
                case MeasureType.WeightUnit:
                    Name = "WeightUnit";
                    break;
                // BP_HR and Date_Format have no unit column and leave Name empty, which each
                // caller in this class answers with null.
                case MeasureType.BP_HR:
                    
                    break;
                case MeasureType.Date_Format:
                    
                    break;
                default:
                    Name = string.Empty;
                    break;
            }
            return Name;
        }

        //將Meter_Measure傳過的參數轉換為Meter Support的單位
        internal DataTable getSoftwareSupportUnit(MeasureType iType)
        {
            // Returns a Display/Value table of the units the software allows for a measure kind;
            // Date_Format is listed from the DateFormat table, and every other kind is listed by
            // decoding the bit mask in its SoftwareSetting unit column.
            DataTable dt = new DataTable();
            if (iType == MeasureType.Date_Format)
            {
                dt.Columns.Add("Display", typeof(string));
                dt.Columns.Add("Value", typeof(string));
                // Each DateFormat row becomes one choice that shows Format and carries No as its
                // value.
                DataTable DT_Out = Connect2DB("Select * from DateFormat");
                foreach (DataRow DROut in DT_Out.Rows)
                {
                    DataRow dr = dt.NewRow();
                    dr["Display"] = DROut["Format"].ToString();
                    dr["Value"] = DROut["No"].ToString();
                    dt.Rows.Add(dr);
                }
            }
            else
            {
                string DBName = getUnitDBName(iType);
                if (DBName == string.Empty)
                {
                    // Kinds without a unit column, such as BP_HR, return null rather than an empty
                    // table.
                    return null;
                }
                string sCMD = "Select " + DBName + " from SoftwareSetting";
                DataTable DT = Connect2DB(sCMD);
                int j = 0;
                // Only the first SoftwareSetting row is read. The integer is rewritten as a binary
                // string so that bits can be taken from the right, e.g. 5 becomes "101".
                string b = Convert.ToString(Convert.ToInt32(DT.Rows[0][DBName].ToString()), 2); 

                dt.Columns.Add("Display", typeof(string));
                dt.Columns.Add("Value", typeof(string));

                // Each pass tests the rightmost character, which is bit j, and then drops it. For
                // 5, j=0 sees "1" and adds value 1, j=1 sees "0", and j=2 sees "1" and adds value
                // 4, giving two rows.
                while (b.Length > 0)
                {
                    string temp = b.Substring(b.Length - 1, 1);
                    if (temp == "1")
                    {
                        int value = System.Convert.ToInt32(Math.Pow(2, j));
                        string str = PublicFunction.getUnitString(value);
                        // A set bit for which PublicFunction.getUnitString returns an empty string
                        // adds no row, so the table can hold fewer rows than there are set bits.
                        if (str != string.Empty)
                        {
                            DataRow dr = dt.NewRow();
                            dr["Display"] = str;
                            dr["Value"] = value;
                            dt.Rows.Add(dr);
                            Console.WriteLine(str + ":" + value);
                        }
                        
                    }
                    b = b.Substring(0, b.Length - 1);
                    j++;
                }

            }
            return dt;
        }

        //取得所有顯示中的量測儀資訊
        internal DataTable getMeterInfo()
        {
            string sCMD = "Select * from MeterInfo where Visible='1' order by OrderNo";
            DataTable DT = Connect2DB(sCMD);
            return DT;
        }

        internal DataTable getMeterInfoByMeterID(string MeterID)
        {
            string sCMD = "Select * from MeterInfo where MeterID=@MeterID";
            DataTable DT = Connect2DB(sCMD, new SQLiteParameter("@MeterID", MeterID));
            return DT;
        }

        internal DataTable getMeterInfoByMeterNo(string auto_No)
        {
            string sCMD = "Select * from MeterInfo where AutoNo=@AutoNo";
            DataTable DT = Connect2DB(sCMD, new SQLiteParameter("@AutoNo", auto_No));
            return DT;
        }

        //來自編輯使用者,編輯頁面按完成編輯使用者資訊
        //並存回到DB
        internal bool EditUserProfile(DataTable DT)
        {
            // Builds one UPDATE from a Name/Value table. Each row's Name becomes a column
            // assignment bound to @Value plus the row index; the row named UserNo is left out of
            // the SET list, and its Value selects the record in the WHERE clause.
            bool ret = false;
            string UserNo = "";
            string sCMD = "Update UserProfile set ";
            List<SQLiteParameter> sParams = new List<SQLiteParameter>();
            for(int i=0;i<DT.Rows.Count;i++)
            {
                DataRow dr = DT.Rows[i];
                if (dr["Name"].ToString() == "UserNo")
                {
                    UserNo = dr["Value"].ToString();
                    continue;
                }
                sCMD = sCMD + dr["Name"].ToString() + " = ";
                // Parameter names use the row index i, so the numbering skips the index of the
                // UserNo row, and each name is used only once.
                sCMD = sCMD + "@Value" + i;
                sParams.Add(new SQLiteParameter("@Value" + i, dr["Value"].ToString()));
                // A comma follows every assignment except the one written at the last row index.
                // For example, rows named UserNo, UserName and Gender give "Update UserProfile set
                // UserName = @Value1,Gender = @Value2 where UserNo = @UserNo".
                if(i!=DT.Rows.Count-1)
                {
                    sCMD = sCMD + ",";
                }
                
            }
            sCMD = sCMD + " where UserNo = @UserNo";
            sParams.Add(new SQLiteParameter("@UserNo", UserNo));
            // True only when at least one profile row was updated.
            ret = Execute2DB(sCMD, sParams.ToArray());

            return ret;
        }

        //取得User的上下限設定
        internal string getUserProfile_Parameter_Range(string sUserID,int iType,bool loORup)
        {
            // Gets the column from PublicFunction.getUserProfileLoAndUp for the measure type and
            // the low/high flag. An empty column name returns null, while an unknown user returns
            // an empty string, so callers can tell the two cases apart.
            string ret = string.Empty;
            string sColumn = PublicFunction.getUserProfileLoAndUp(iType,loORup);
            if(sColumn == string.Empty)
            {
                return null;
            }

            string sCMD = "Select " + sColumn + " from UserProfile where UserID = @UserID";
            DataTable DT = Connect2DB(sCMD, new SQLiteParameter("@UserID", sUserID));
            if (DT.Rows.Count >= 1)
            {
                ret = DT.Rows[0][sColumn].ToString();
            }

            return ret;
        }

        //儲存新增使用者的相關資訊
        internal bool InsertUserProfile(DataTable DT)
        {
            // Builds the column list and the value list in step, one entry per row, with
            // parameters named by row index. For example, rows UserName and UserID give "Insert
            // into UserProfile (UserName,UserID)values(@Value0,@Value1)".
            bool ret = false;
            string sCMD = "Insert into UserProfile ";
            string sColumn = "(";
            string sValue = "values(";
            List<SQLiteParameter> sParams = new List<SQLiteParameter>();
            for (int i = 0; i < DT.Rows.Count; i++)
            {
                DataRow dr = DT.Rows[i];
                
                sColumn = sColumn + dr["Name"].ToString();
                sValue = sValue + "@Value" + i;
                sParams.Add(new SQLiteParameter("@Value" + i, dr["Value"].ToString()));
                // The closing parentheses are added only when the last row is written; every
                // earlier row gets a comma instead.
                if (i == DT.Rows.Count - 1)
                {
                    sColumn = sColumn + ")";
                    sValue = sValue + ")";
                }
                else
                {
                    sColumn = sColumn + ",";
                    sValue = sValue + ",";
                }

            }
            sCMD = sCMD + sColumn + sValue;
            ret = Execute2DB(sCMD, sParams.ToArray());

            return ret;
        }

        //取得語言名稱
        internal DataTable getLanguageList()
        {
            // Returns LangName/AutoNo rows for visible languages in OrderNo order. LangName is
            // whatever MainForm.Default.rm.GetString returns for the key "LanguageName_" followed
            // by the row's LangResName.
            DataTable DT = new DataTable();
            string sCMD = "Select AutoNo, LangResName from LanguageName where Visible = '1'order by OrderNo";
            DataTable DTsql = Connect2DB(sCMD);
            DT.Columns.Add("LangName", typeof(string));
            DT.Columns.Add("AutoNo", typeof(string));
            foreach(DataRow dr in DTsql.Rows)
            {
                DataRow drnew = DT.NewRow();
                drnew["AutoNo"] = dr["AutoNo"].ToString();
                drnew["LangName"] = MainForm.Default.rm.GetString("LanguageName_"+ dr["LangResName"].ToString());
                DT.Rows.Add(drnew);
            }
            return DT;
        }

        //取得某語系的LangResName
        internal string getLangResName(string sLangCode)
        {
            // sLangCode is matched against the AutoNo column. The loop keeps only the first row,
            // and no match returns an empty string.
            string ret = string.Empty;
            DataTable DT = new DataTable();
            string sCMD = "select LangResName from LanguageName where AutoNo = @AutoNo";
            DataTable DTsql = Connect2DB(sCMD, new SQLiteParameter("@AutoNo", sLangCode));
            if (DTsql.Rows.Count > 0)
            {
                foreach (DataRow dr in DTsql.Rows)
                {
                    ret = dr["LangResName"].ToString();
                    break;
                }
            }
            return ret;
        }

        //參數是當初傳進某使用者的Measure Type
        internal DataTable getUserProfileUnit(int Type)
        {
            // An int outside the enum falls to getUnitDBName's default case, which gives an empty
            // name, so the method returns null.
            MeasureType iType = (MeasureType)Type;
            DataTable dt = new DataTable();

            string DBName = getUnitDBName(iType);
            if (DBName == string.Empty)
            {
                return null;
            }

            // The query has no WHERE clause, so whichever UserProfile row comes back first
            // supplies the mask.
            string sCMD = "Select " + DBName + " from UserProfile";
            DataTable DT = Connect2DB(sCMD);
            int j = 0;

            // Uses the same right-to-left bit walk as getSoftwareSupportUnit, but passes each set
            // bit j with the column name to PublicFunction.DB2LocalResource. It adds a row for
            // every set bit, whatever name that call returns, and Value holds the returned measure
            // type as an int.
            string b = Convert.ToString(Convert.ToInt32(DT.Rows[0][DBName].ToString()), 2); 

            dt.Columns.Add("Display", typeof(string));
            dt.Columns.Add("Value", typeof(string));
            

            while (b.Length > 0)
            {

                string temp = b.Substring(b.Length - 1, 1);
                if (temp == "1")
                {
                    DataRow dr = dt.NewRow();
                    Meter_Measure MM = PublicFunction.DB2LocalResource(DBName, j);
                    dr["Display"] = MM.Name;
                    dr["Value"] = (int)MM.measureType;
                    dt.Rows.Add(dr);
                }
                b = b.Substring(0, b.Length - 1);
                j++;
            }

            return dt;
        }
         
        //參數是當初傳進某使用者的MeasureType
        //取得該使用者在該檢體的Unit
        internal string getUserSetting_Unit(string sUserID, int type)
        {
            // Reads one user's raw unit value by UserID. It returns null when the kind has no unit
            // column, an empty string when no user matches, and otherwise the stored text of the
            // first matching row.
            MeasureType iType = (MeasureType)type;
            string ret = string.Empty;

            string DBName = getUnitDBName(iType);
            if (DBName == string.Empty)
            {
                return null;
            }
            string sCMD = "Select " + DBName + " from UserProfile where UserID = @UserID";
            DataTable DT = Connect2DB(sCMD, new SQLiteParameter("@UserID", sUserID));
            if (DT.Rows.Count >= 1)
            {
                ret = DT.Rows[0][DBName].ToString();
            }
            return ret;
        }


        internal string getSoftwareSettingDefaultLang()
        {
            // Reads the first cell of the first SoftwareSetting row.
            string sCMD = "Select InitialLang from SoftwareSetting";
            DataTable DT = Connect2DB(sCMD);
            string sReturn = DT.Rows[0][0].ToString();
            return sReturn;
        }

        internal string getSoftwareSettingDefaultUnit(int iType)
        {
            // Looks up the matching Default_ column of SoftwareSetting. Only base kinds 0 to 10
            // map to a column, so values such as BP_Sys (11) or Glucose_AC (16) return null;
            // getUnitDBName, by contrast, folds such variants into their family.
            string DBName = getDefault_UnitDBName(iType);
            if (DBName == string.Empty)
            {
                return null;
            }
            string sCMD = "Select " + DBName + " from SoftwareSetting";
            DataTable DT = Connect2DB(sCMD);
            string sReturn = DT.Rows[0][DBName].ToString();
            return sReturn;
        }

        private string getDefault_UnitDBName(int iType)
        {
            // Compares the raw int with enum values cast to int, so callers pass plain numbers.
            // BP_HR, BP_Sys, BP_Dia, Date_Format and every _Gen, _AC and _PC value fall to the
            // default and give an empty name.
            string s = string.Empty;
            switch (iType)
            {
                case (int)MeasureType.Glucose:
                    s = "Default_GlucoseUnit";
                    break;
                case (int)MeasureType.Ketone:
                    s = "Default_KetoneUnit";
                    break;
                case (int)MeasureType.CHOL:
                    s = "Default_CHOLUnit";
                    break;
                case (int)MeasureType.UA:
                    s = "Default_UAUnit";
                    break;
                case (int)MeasureType.Lactate:
                    s = "Default_LactateUnit";
                    break;
                case (int)MeasureType.Hb:
                    s = "Default_HbUnit";
                    break;
                case (int)MeasureType.HCT:
                    s = "Default_HCTUnit";
                    break;
                case (int)MeasureType.BP:
                    s = "Default_BPUnit";
                    break;
                case (int)MeasureType.Thermo:
                    s = "Default_IRTUnit";
                    break;
                case (int)MeasureType.HeightUnit:
                    s = "Default_HeightUnit";
                    break;
                case (int)MeasureType.WeightUnit:
                    s = "Default_WeightUnit";
                    break;
                default:
                    s = string.Empty;
                    break;
            }

            return s;
        }

        //利用傳進來的MeterID去找MeterName
        internal string getMeterInfoFindMeterName(string sMeterID)
        {
            // Returns the first matching MeterName, or an empty string when none matches; the loop
            // breaks after one row.
            string ret = string.Empty;
            string sCMD = "Select MeterName from MeterInfo where MeterID=@MeterID";
            DataTable DT = Connect2DB(sCMD, new SQLiteParameter("@MeterID", sMeterID));
            foreach (DataRow dr in DT.Rows)
            {
                ret = dr["MeterName"].ToString();
                break;
            }
            return ret;
        }

        //利用傳進來的OrderNo去找MeterID
        internal string getMeterInfo_OrderNo2MeterID(string sOrderNo)
        {
            // Uses the same first-row pattern keyed by OrderNo; if several meters share an order
            // number, the first row returned decides the result.
            string ret = string.Empty;
            string sCMD = "Select MeterID from MeterInfo where OrderNo=@OrderNo";
            DataTable DT = Connect2DB(sCMD, new SQLiteParameter("@OrderNo", sOrderNo));
            foreach (DataRow dr in DT.Rows)
            {
                ret = dr["MeterID"].ToString();
                break;
            }
            return ret;
        }

        //利用MeterID去找出AutoNo
        internal string getMeterInfo_MeterID2AutoNo(string sMeterID)
        {
            string ret = string.Empty;
            string sCMD = "Select AutoNo from MeterInfo where MeterID=@MeterID";
            DataTable DT = Connect2DB(sCMD, new SQLiteParameter("@MeterID", sMeterID));
            foreach (DataRow dr in DT.Rows)
            {
                ret = dr["AutoNo"].ToString();
                break;
            }
            return ret;
        }

        //利用MeterID取得UserNo
        internal int getMeterUserNo(string sMeterID)
        {
            // Only visible meters count. The loop stops at the first UserNo that parses as an int,
            // and a value that does not parse resets the result to 0. The result is therefore 0
            // when the meter is hidden, missing or has no numeric UserNo.
            int iUserNo = 0;
            string sCMD = "Select UserNo from MeterInfo where Visible = '1' and MeterID = @MeterID";
            DataTable DT = Connect2DB(sCMD, new SQLiteParameter("@MeterID", sMeterID));
            foreach (DataRow dr in DT.Rows)
            {
                if (int.TryParse(dr["UserNo"].ToString(), out iUserNo))
                {
                    break;
                }
                else
                {
                    iUserNo = 0;
                }
            }
            return iUserNo;
        }

        //以UserNo找MResult資料,刪除
        internal bool delMResultbyUserNo(string UserNo)
        {
            // Reports false when the user has no results, because Execute2DB needs at least one
            // deleted row.
            bool ret = false;
            string sCMD = "Delete from MResult where UserNo = @UserNo";
            ret = Execute2DB(sCMD, new SQLiteParameter("@UserNo", UserNo));
            return ret;
        }

        //以UserNo刪除UserProfile
        internal bool delUserProfile(string UserNo)
        {
            // Likewise reports false when no profile has this UserNo.
            bool ret = false;
            string sCMD = "Delete from UserProfile where UserNo = @UserNo";
            ret = Execute2DB(sCMD, new SQLiteParameter("@UserNo", UserNo));
            return ret;
        }

        //取得某機器的單位
        internal DataTable getMeterInfo_UnitShow(string sMeterID)
        {
            // Decodes three bit-mask columns of one meter, MPShow, BPShow and IRTShow in that
            // order, each into its own Display/Value table. It then merges the second and third
            // tables into the first, so the result lists the shown entries of all three groups.
            DataTable DT = null;
            string DBName = string.Empty;
            for (int q = 0; q < 3; q++)
            {
                switch (q)
                {
                    case 0:
                        DBName = "MPShow";
                        break;
                    case 1:
                        DBName = "BPShow";
                        break;
                    case 2:
                        DBName = "IRTShow";
                        break;
                }

                DataTable dt = new DataTable();

                string sCMD = "Select " + DBName + " from MeterInfo where MeterID = @MeterID";
                DataTable dtsql = Connect2DB(sCMD, new SQLiteParameter("@MeterID", sMeterID));
                int j = 0;
                // Reads the meter's first row for each column, and j restarts at 0 each time. For
                // example, MPShow 3 sets bits 0 and 1, so DB2LocalResource is called with
                // ("MPShow", 0) and ("MPShow", 1) and two rows are added.
                string b = Convert.ToString(Convert.ToInt32(dtsql.Rows[0][DBName].ToString()), 2);

                dt.Columns.Add("Display", typeof(string));
                dt.Columns.Add("Value", typeof(string));

                while (b.Length > 0)
                {

                    string temp = b.Substring(b.Length - 1, 1);
                    if (temp == "1")
                    {
                        DataRow dr = dt.NewRow();
                        Meter_Measure MM = PublicFunction.DB2LocalResource(DBName, j);
                        dr["Display"] = MM.Name;
                        dr["Value"] = (int)MM.measureType;
                        dt.Rows.Add(dr);
                    }
                    b = b.Substring(0, b.Length - 1);
                    j++;
                }
                // The first table becomes the result. The later tables share its two-column schema
                // and have no primary key, so Merge appends their rows instead of replacing any.
                if (q == 0)
                {
                    DT = dt;
                }
                else
                {
                    DT.Merge(dt);
                }
            }

            return DT;
        }

        //找看看有沒有資料重複,如果有回傳true
        internal bool ifDataExist(DataRow item,string UserNo,string MeterNo)
        {
            //查詢條件
            int ret = -1;
            // Counts MResult rows that match this reading on UserNo and ten item columns, each
            // compared as text. PAPSlot, Note, SaveDTime and the two status columns are not
            // compared, so a reading that differs only in those counts as existing.
            string sCMD = "SELECT Count(*) FROM  MResult where " + 
                            " UserNo = @UserNo and MDate = @MDate" +
                            " and MTime = @MTime" +
                            " and PParasType = @PParasType" +
                            " and PParasSubType = @PParasSubType" +
                            " and PValue1 = @PValue1" +
                            " and PValue2 = @PValue2" +
                            " and PValue3 = @PValue3" +
                            " and PMeterSlotType = @PMeterSlotType" +
                            " and SMPType = @SMPType" +
                            " and SValue1 = @SValue1";


            DataTable dt = Connect2DB(sCMD,
                            new SQLiteParameter("@UserNo", UserNo),
                            new SQLiteParameter("@MDate", item["MDate"].ToString()),
                            new SQLiteParameter("@MTime", item["MTime"].ToString()),
                            new SQLiteParameter("@PParasType", item["PParasType"].ToString()),
                            new SQLiteParameter("@PParasSubType", item["PParasSubType"].ToString()),
                            new SQLiteParameter("@PValue1", item["PValue1"].ToString()),
                            new SQLiteParameter("@PValue2", item["PValue2"].ToString()),
                            new SQLiteParameter("@PValue3", item["PValue3"].ToString()),
                            new SQLiteParameter("@PMeterSlotType", item["PMeterSlotType"].ToString()),
                            new SQLiteParameter("@SMPType", item["SMPType"].ToString()),
                            new SQLiteParameter("@SValue1", item["SValue1"].ToString()));
            // A failed query returns false, the same answer as finding no match.
            if (dt == null)
            {
                return false;
            }
            foreach (DataRow dr in dt.Rows)
            {
                // Count(*) yields a single row; a cell that does not parse leaves ret at 0 after
                // TryParse, which also reads as no match.
                if (int.TryParse(dr[0].ToString(), out ret))
                {
                    break;
                }
            }
            if (ret > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //將資料存進DB
        internal bool Insert2DB(DataRow item)
        {
            // Writes one MResult row from seventeen item columns, bound to @Value1 through
            // @Value17 in column-list order. Unlike Execute2DB it uses no transaction, and an
            // error during execution returns false instead of throwing.
            int ret = -1;

            String cstrSQLStatement = "Insert into MResult (UserNo, MDate, MTime, PParasType, PParasSubType, " +
                    "PValue1, PValue2, PValue3, PMeterSlotType, PAPSlot, SMPType, SValue1, Note, MeterNo, SaveDTime " +
                    ", PMeasuredStatus, SMeasuredStatus" +
                    ") " +
                    "values( @Value1, @Value2, @Value3, @Value4, @Value5, " +
                    "        @Value6, @Value7, @Value8, @Value9, @Value10, " +
                    "        @Value11, @Value12, @Value13, @Value14, @Value15, " +
                    "        @Value16, @Value17 )";




            // OpenConn is called outside the try, so a failure to open reaches the caller.
            SQLiteConnection conn = OpenConn(DB_Path);
            SQLiteCommand DT = new SQLiteCommand(cstrSQLStatement, conn);
            // Each value is bound as its ToString text; an item without one of these columns
            // throws here, before the statement runs.
            DT.Parameters.AddWithValue("@Value1", item["UserNo"].ToString());
            DT.Parameters.AddWithValue("@Value2", item["MDate"].ToString());
            DT.Parameters.AddWithValue("@Value3", item["MTime"].ToString());
            DT.Parameters.AddWithValue("@Value4", item["PParasType"].ToString());
            DT.Parameters.AddWithValue("@Value5", item["PParasSubType"].ToString());
            DT.Parameters.AddWithValue("@Value6", item["PValue1"].ToString());
            DT.Parameters.AddWithValue("@Value7", item["PValue2"].ToString());
            DT.Parameters.AddWithValue("@Value8", item["PValue3"].ToString());
            DT.Parameters.AddWithValue("@Value9", item["PMeterSlotType"].ToString());
            DT.Parameters.AddWithValue("@Value10", item["PAPSlot"].ToString());
            DT.Parameters.AddWithValue("@Value11", item["SMPType"].ToString());
            DT.Parameters.AddWithValue("@Value12", item["SValue1"].ToString());
            DT.Parameters.AddWithValue("@Value13", item["Note"].ToString());
            DT.Parameters.AddWithValue("@Value14", item["MeterNo"].ToString());
            DT.Parameters.AddWithValue("@Value15", item["SaveDTime"].ToString());
            DT.Parameters.AddWithValue("@Value16", item["PMeasuredStatus"].ToString());
            DT.Parameters.AddWithValue("@Value17", item["SMeasuredStatus"].ToString());
    try
            {
                ret = DT.ExecuteNonQuery();
            }
            catch (Exception)
            {

                ret = -1;
            }
            

            if (conn.State == System.Data.ConnectionState.Open)
            {
                conn.Close();
            }

            if (ret >= 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //取得TestData
        internal DataTable findData_MResult(string scmd)
        {
            // scmd is appended as-is after "Select * from MResult ", so it carries the caller's
            // whole WHERE and ORDER BY text, e.g. "where UserNo = 3 order by MDate"; an empty
            // string selects every row.
            string sCMD = "Select * from MResult "+ scmd;
            DataTable DT = Connect2DB(sCMD);
            return DT;
        }

        //將儲存的文字存進DB
        internal bool UpdateMResult(string AutoNo,string Note)
        {
            // Replaces only the Note of the result with this AutoNo, and returns false when no row
            // has that AutoNo.
            bool ret = false;
            string sCMD = "Update MResult set Note = @Note where AutoNo = @AutoNo";
            ret = Execute2DB(sCMD, new SQLiteParameter("@Note", Note), new SQLiteParameter("@AutoNo", AutoNo));
            return ret;
        }

        //以UserNo取得某個User的Profile
        internal DataRow getUserProfile(string UserNo)
        {
            // Returns the first profile row with this UserNo, or null both when none matches and
            // when the query fails.
            string sCMD ="select * from UserProfile where UserNo = @UserNo";
            DataTable DT = Connect2DB(sCMD, new SQLiteParameter("@UserNo", UserNo));
            if ( DT != null && DT.Rows.Count > 0)
            {
                return DT.Rows[0];
            }
            else
            {
                return null;
            }
        }
        
    }
}
