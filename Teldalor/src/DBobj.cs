/*
 * Wraps one OLE DB connection to a password-protected Jet database file and offers query helpers
 * over it. The constructor only builds the connection object. ConnetDB and DisConnetDB open and
 * close it explicitly, GetDataTable and getUserDataTable fill DataTables through data adapters,
 * and ExecuteCmdPar opens the connection itself when needed and hands back a live reader. The two
 * getUserSlot overloads read one user's seven boundary times and map a time of day to slot 1–8, or
 * 0 when nothing matches. Most methods swallow exceptions and report failure as false or null.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace Teldalor
{
    class DBobj
    {
        /// <summary>
        /// Shared by every method. If the constructor's try block fails, it stays null, and each
        /// try-guarded method then reports failure as false or null.
        /// </summary>
        private OleDbConnection objConn;

        public DBobj()
        {
            string strConn;

            try
            {
                // The Data Source is a relative path, so the file is resolved from the process's
                // current directory.
                strConn = "Provider=Microsoft.Jet.OLEDB.4.0;" +
                "Data Source=TeldalorData\\Result.teldalor;" +
                "Persist Security Info=True;Jet OLEDB:Database Password=DB_PASSWORD_PLACEHOLDER";

                objConn = new OleDbConnection(strConn);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns false on any error, including calling it while the connection is already open,
        /// since Open throws in that case.
        /// </summary>
        public bool ConnetDB()
        {
            try
            {
                objConn.Open();
     
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool DisConnetDB()
        {
            try
            {
                if (objConn.State != ConnectionState.Closed)
                { objConn.Close(); }
                
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the SQL text verbatim. Fill opens a closed connection and closes it again
        /// afterwards, and leaves an already open one open, so calling ConnetDB first is optional.
        /// </summary>
        public DataTable GetDataTable(string SQL)
        {
            DataTable objDataTable;
            OleDbDataAdapter objDataAdapter;
            try
            {
                objDataTable = new DataTable();
                objDataAdapter = new OleDbDataAdapter(SQL, objConn);
                objDataAdapter.Fill(objDataTable);
    
                return objDataTable;
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        //取得時段區間
        public DataTable getUserDataTable(string UserID)
        {
            DataTable dt = new DataTable();
            string sql;
            try
            {   
                // Jet's OLE DB provider binds "?" placeholders by position, so the "@UserID" name
                // below is not used for matching.
                sql = "select *" +
                    "   from UserProfile" +
                    "  where UP_UserID = ?";

                OleDbDataAdapter objDataAdapter = new OleDbDataAdapter(sql, objConn);
                // A null UserID becomes an empty string so the parameter always carries a value;
                // such a query simply returns no rows.
                objDataAdapter.SelectCommand.Parameters.AddWithValue("@UserID", UserID ?? "");
                objDataAdapter.Fill(dt);
                return dt;
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        //區分時段 回傳8段時段
        public short getUserSlot(string UserID, DateTime MTime)
        {
            DataTable dt;
            DateTime[] TimeArray;

            // Drops the date and seconds by re-parsing "H:m", which yields today's date at that
            // minute. For example, 14:37:52 becomes today 14:37:00, so comparisons against the
            // boundaries built the same way compare only time of day.
            MTime = Convert.ToDateTime(MTime.Hour.ToString() + ":" + MTime.Minute.ToString());

            // A null table or a table with no row for this user is not caught here, so the
            // exception reaches the caller.
            dt = getUserDataTable(UserID);
             TimeArray = new DateTime[9];
            TimeArray[0] = Convert.ToDateTime("00:00");
            TimeArray[1] = formatTime(Convert.ToDateTime(dt.Rows[0]["UP_Time1"].ToString()));
            TimeArray[2] = formatTime(Convert.ToDateTime(dt.Rows[0]["UP_Time2"].ToString()));
            TimeArray[3] = formatTime(Convert.ToDateTime(dt.Rows[0]["UP_Time3"].ToString()));
            TimeArray[4] = formatTime(Convert.ToDateTime(dt.Rows[0]["UP_Time4"].ToString()));
            TimeArray[5] = formatTime(Convert.ToDateTime(dt.Rows[0]["UP_Time5"].ToString()));
            TimeArray[6] = formatTime(Convert.ToDateTime(dt.Rows[0]["UP_Time6"].ToString()));
            TimeArray[7] = formatTime(Convert.ToDateTime(dt.Rows[0]["UP_Time7"].ToString()));
            // Because seconds were dropped, 23:59:30 becomes 23:59 and still falls in slot 8. Each
            // range includes its upper bound, so with boundaries 06:00 and 09:00, a time of 06:00
            // is slot 1 and 06:01 is slot 2.
            TimeArray[8] = Convert.ToDateTime("23:59");

            //區分時段
            if (MTime >= TimeArray[0] && MTime <= TimeArray[1])
            {
                return 1;
            }
            else if (MTime > TimeArray[1] && MTime <= TimeArray[2])
            {
                return 2;
            }
            else if (MTime > TimeArray[2] && MTime <= TimeArray[3])
            {
                return 3;
            }
            else if (MTime > TimeArray[3] && MTime <= TimeArray[4])
            {
                return 4;
            }
            else if (MTime > TimeArray[4] && MTime <= TimeArray[5])
            {
                return 5;
            }
            else if (MTime > TimeArray[5] && MTime <= TimeArray[6])
            {
                return 6;
            }
            else if (MTime > TimeArray[6] && MTime <= TimeArray[7])
            {
                return 7;
            }
            else if (MTime > TimeArray[7] && MTime <= TimeArray[8])
            {
                return 8;
            } 
            else
            {
                // Reached only when no range matches, for example when the stored boundaries are
                // not in ascending order.
                return 0;
            }

        }
        
        /// <summary>
        /// Merges the slot pairs (2,3), (4,5) and (6,7) into one wider range each and lets BGType
        /// pick which slot of the pair to return.
        /// </summary>
        public short getUserSlot(string UserID, DateTime MTime, string BGType)
        {
            DataTable dt;
            DateTime[] TimeArray;

            MTime = Convert.ToDateTime(MTime.Hour.ToString() + ":" + MTime.Minute.ToString());

            dt = getUserDataTable(UserID);
            TimeArray = new DateTime[9];
            TimeArray[0] = Convert.ToDateTime("00:00");
            TimeArray[1] = formatTime(Convert.ToDateTime(dt.Rows[0]["UP_Time1"].ToString()));
            TimeArray[2] = formatTime(Convert.ToDateTime(dt.Rows[0]["UP_Time2"].ToString()));
            TimeArray[3] = formatTime(Convert.ToDateTime(dt.Rows[0]["UP_Time3"].ToString()));
            TimeArray[4] = formatTime(Convert.ToDateTime(dt.Rows[0]["UP_Time4"].ToString()));
            TimeArray[5] = formatTime(Convert.ToDateTime(dt.Rows[0]["UP_Time5"].ToString()));
            TimeArray[6] = formatTime(Convert.ToDateTime(dt.Rows[0]["UP_Time6"].ToString()));
            TimeArray[7] = formatTime(Convert.ToDateTime(dt.Rows[0]["UP_Time7"].ToString()));
            TimeArray[8] = Convert.ToDateTime("23:59");

            //區分時段
            if (MTime >= TimeArray[0] && MTime <= TimeArray[1])
            {
                return 1;
            }
            else if (MTime > TimeArray[1] && MTime <= TimeArray[3])
            {
                // Parses BGType as hex and keeps the bits above the low four. "1A" gives 26 >> 4 =
                // 1, minus 1 is 0, so the lower slot is returned; "2A" gives 1, so the upper slot.
                // Any other result, such as from "0A" or from a null BGType (which converts to 0),
                // falls to the default case. Text that is not valid hex throws, and the exception
                // is not caught.
                switch ((Convert.ToInt32(BGType, 16) >> 4) - 1)
                {
                    case 0:
                        return 2;
                    case 1:
                        return 3;

                    default:
                        // The default case splits the pair at its middle boundary, as the first
                        // overload does.
                        if (MTime > TimeArray[2])
                            return 3;
                        else
                            return 2;
                }
            }
            else if (MTime > TimeArray[3] && MTime <= TimeArray[5])
            {
                switch ((Convert.ToInt32(BGType, 16) >> 4) - 1)
                {
                    case 0:
                        return 4;
                    case 1:
                        return 5;

                    default:
                        if (MTime > TimeArray[4])
                            return 5;
                        else
                            return 4;
                }
            }
            else if (MTime > TimeArray[5] && MTime <= TimeArray[7])
            {
                switch ((Convert.ToInt32(BGType, 16) >> 4) - 1)
                {
                    case 0:
                        return 6;
                    case 1:
                        return 7;

                    default:
                        if (MTime > TimeArray[6])
                            return 7;
                        else
                            return 6;
                }
            }
            else if (MTime > TimeArray[7] && MTime <= TimeArray[8])
            {
                return 8;
            }
            else
            {
                return 0;
            }

        }


        //轉成時間格式
        public DateTime formatTime(DateTime dt)
        {
            // Keeps only hour and minute and re-parses them, so a stored value such as 07:30:15 on
            // any date becomes today at 07:30:00.
            return Convert.ToDateTime(dt.Hour.ToString() + ":" + dt.Minute.ToString());
        }


        //可帶入查詢參數的sql執行函式
        public OleDbDataReader ExecuteCmdPar(string SQL, OleDbParameterCollection parameters)
        {
            // Returns null on any error. On success the connection is left open and the returned
            // reader holds it until the caller closes the reader.
            try
            {
                //查詢環境開啟判斷
                if (objConn.State != ConnectionState.Open) { objConn.Open(); } 
               
                //建置OleDbCommand
                OleDbCommand cmd = new OleDbCommand(SQL, objConn);

                //判斷是否帶有參數傳入
                if (parameters != null)
                {
                    cmd.Parameters.Clear();

                    //將帶入參數物件轉為資料庫可讀取型態後置入執行緒
                    foreach (OleDbParameter parameter in parameters)
                    {
                        // Each parameter is copied by name and value into this command's own
                        // collection, because an OleDbParameter cannot belong to two collections
                        // at once. The copies keep the source order, which is what positional "?"
                        // binding uses.
                        cmd.Parameters.AddWithValue(parameter.ParameterName, parameter.Value);
                    }
                }

                //回傳執行緒
                return cmd.ExecuteReader();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

}
