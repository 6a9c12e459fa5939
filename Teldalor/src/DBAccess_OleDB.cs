/*
 * Wraps one OleDb connection to a Jet database file and runs SQL text through it for the rest of
 * the program. The first instance builds the connection and stores it in a static field, and every
 * later instance reuses that same object until ClearConnect empties the field. Each query method
 * opens the connection when it is not already open and leaves it open afterwards. Errors never
 * reach the caller: each is shown in a message box, and the method returns null or 0 instead.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Microsoft.VisualBasic;

namespace Teldalor
{
    /// <summary>
    /// OleDB Access Library
    /// </summary>
    public class DBAccess_OleDB
    {

        /// <summary>
        /// Counts the connections the constructor has built; nothing in this class reads it.
        /// </summary>
        private static int iInstance = 0;
        private OleDbConnection conn;
        private string connStr;
        /// <summary>
        /// Shared by every instance, so a database name passed to any constructor after the first
        /// is ignored while this holds a connection.
        /// </summary>
        private static OleDbConnection defaultInstance;

        public DBAccess_OleDB(string OleDbExpressDbName) 
        {           
            // connStr is set only on the branch that builds a new connection, so a reusing
            // instance keeps it null.
            if (defaultInstance != null)
            {
                conn = defaultInstance;
            }
            else
            {
                try
                {
                    connStr = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + OleDbExpressDbName + ";Persist Security Info=False;Jet OLEDB:Database Password=DB_PASSWORD";
                    conn = new OleDbConnection(connStr);
                    defaultInstance = conn;
                    iInstance++;
                }
                catch (Exception x)
                {
                    // The constructor cannot report failure, so conn stays null here and any later
                    // query on this instance fails into its own message box.
                    Interaction.MsgBox("OleDB:" + x.Message, MsgBoxStyle.Critical, MainForm.APP_Title);
                }
            }
        }

        public DataTable GetDataTable(string SQL)
        {
            try
            {
                DataTable dt = new DataTable();
                // Fill opens a closed connection itself and puts it back in the state it found it,
                // so this method needs no Open call.
                OleDbDataAdapter da = new OleDbDataAdapter(SQL, conn);
                dt.Clear();
                da.Fill(dt);
                return dt;
            }
            catch (Exception x)
            {
                Interaction.MsgBox("OleDB:" + x.Message, MsgBoxStyle.Critical, MainForm.APP_Title);
                // Callers must test for null, because an error gives no table at all, not an empty
                // one.
                return null;
            }
        }


        /// <summary>
        /// Boxes the affected-row count from the overload below, so callers must unbox it as an
        /// int.
        /// </summary>
        public object ExecuteCmd(string SQL)
        {
            return ExecuteCmd(SQL, null);
        }
        /// <summary>
        /// Returns the number of rows changed, or 0 after an error, so a failed statement and one
        /// that matched nothing look alike to the caller.
        /// </summary>
        public int ExecuteCmd(string SQL, OleDbParameterCollection parameters)
        {
            try
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                using (OleDbCommand cmd = new OleDbCommand(SQL, conn))
                {
                    if (parameters != null)
                    {
                        // Each parameter is copied into the new command by name and value only.
                        // Because OleDb binds placeholders by position, the collection's order
                        // must match the order of the ? marks in the SQL.
                        cmd.Parameters.Clear();
                        foreach (OleDbParameter pary in parameters)
                            cmd.Parameters.AddWithValue(pary.ParameterName, pary.Value);
                    }
                    return cmd.ExecuteNonQuery();
                }
            }
            catch (Exception x)
            {
                Interaction.MsgBox("OleDB" + x.Message, MsgBoxStyle.Critical, MainForm.APP_Title);
                return 0;
            }
        }



        /// <summary>
        /// Passes no parameters; the reader from the overload below comes back typed as object.
        /// </summary>
        public object ExecuteCmdPar(string SQL)
        {
            return ExecuteCmdPar(SQL, null);
        }
        /// <summary>
        /// Returns an open reader that uses the shared connection; the caller owns it and must
        /// close it.
        /// </summary>
        public OleDbDataReader ExecuteCmdPar(string SQL, OleDbParameterCollection parameters)
        {
            try
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                OleDbCommand cmd = new OleDbCommand(SQL, conn);
                if (parameters != null)
                {
                    cmd.Parameters.Clear();
                    foreach (OleDbParameter pary in parameters)
                        cmd.Parameters.AddWithValue(pary.ParameterName, pary.Value);
                }
                return cmd.ExecuteReader();
            }
            catch (Exception x)
            {
                Interaction.MsgBox("OleDB:" + x.Message, MsgBoxStyle.Critical, MainForm.APP_Title);
                return null;
            }
        }

       
        /// <summary>
        /// Returns the first column of the first row as text. A database NULL gives an empty
        /// string, because DBNull converts to String.Empty.
        /// </summary>
        public string ExecuteScalar(string SQL)
        {
            try
            {
                string result = "";
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                using (OleDbCommand cmd = new OleDbCommand(SQL, conn))
                {
                    // When the query yields no row, ExecuteScalar returns null and so does this
                    // method, with no message box.
                    object value = cmd.ExecuteScalar();
                    result = value == null ? null : value.ToString();
                    return result;
                }
            }
            catch (Exception x)
            {
                Interaction.MsgBox("OleDB:" + x.Message, MsgBoxStyle.Critical, MainForm.APP_Title);
                return null;
            }
        }

        /// <summary>
        /// Only forgets the shared connection and does not close it. Instances that already hold it
        /// keep using it, and the next constructor builds a fresh one.
        /// </summary>
        public void ClearConnect()
        {
            defaultInstance = null;
        }
    }
}
