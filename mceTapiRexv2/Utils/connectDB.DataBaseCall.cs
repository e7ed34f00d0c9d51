/*
 * Runs SQL on the class's shared connection and returns a reader that is still open. Each call
 * opens con, so the caller must close both the reader and the connection before making the next
 * call.
 */
using System;
using System.Data.OleDb;
using System.Data;
using Microsoft.Win32;

namespace mceTapiRexv2.Utils
{
    public partial class connectDB
    {
        DataSet ds;

        public OleDbDataReader DataBaseCall(String query)
        {
            OleDbCommand cmd = new OleDbCommand(query, con);

            con.Open();
            OleDbDataReader MyReader = cmd.ExecuteReader();

            return MyReader;

        }

        /// <summary>
        /// OleDb binds parameters by position and ignores the "?" name, so the values must follow
        /// the order of the placeholders. A null value is sent as DBNull.
        /// </summary>
        public OleDbDataReader DataBaseCall(String query, params object[] parameters)
        {
            OleDbCommand cmd = new OleDbCommand(query, con);
            if (parameters != null)
            {
                foreach (object value in parameters)
                    cmd.Parameters.AddWithValue("?", value ?? DBNull.Value);
            }

            con.Open();
            OleDbDataReader MyReader = cmd.ExecuteReader();

            return MyReader;
        }
    }
}
