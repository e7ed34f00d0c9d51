/*
 * Runs SQL text against data.mdb, found under the registry install directory, through the Jet OLE
 * DB provider. The constructor only builds the connection string. Each SelectQuery or Modify call
 * opens a fresh connection through Connect, runs the statement, and closes and disposes the
 * connection in a finally block, even when the statement throws.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using Microsoft.Win32;

namespace mceTapiRexv2.Utils
{
    public partial class connectDB
    {
        /// <summary>
        /// Replaced by Connect on each call and disposed after it, so it holds a usable connection
        /// only while a call runs.
        /// </summary>
        public OleDbConnection con;
        string strConnection;


        /// <summary>
        /// Needs HKLM\Software\Galvira\TapiRex\InstallDir to exist. Its value is joined directly
        /// to "data.mdb", so it must end with a path separator.
        /// </summary>
        public connectDB()
        {
            RegistryKey regkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Galvira\TapiRex");
            string strSource = regkey.GetValue("InstallDir").ToString();
            if (strSource != null)
            {
                strConnection = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + strSource + "data.mdb";
                con = new OleDbConnection(strConnection);
            }

        }

      

        protected void Connect()
        {
            OleDbConnection conTemp = new OleDbConnection(strConnection);
            // con is assigned only after Open succeeds; a failed Open leaves con as it was.
            conTemp.Open();

            con = conTemp;
        }
        public DataSet SelectQuery(String query)
        {
            Connect();
            DataSet myData = new DataSet();
            OleDbDataAdapter dataAdapter = new OleDbDataAdapter();
            OleDbCommandBuilder cb = new OleDbCommandBuilder(dataAdapter);
            OleDbCommand cm = new OleDbCommand(query, con);
            dataAdapter.SelectCommand = cm;
            

            try
            {
                // Fill copies the rows into the DataSet, which stays readable after the connection
                // is disposed.
                dataAdapter.Fill(myData);
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
            return myData;
        }

        public void Modify(string modify)
        {
            // Opens a new connection as SelectQuery does, since an earlier query disposed con.
            Connect();
            OleDbCommand cm = new OleDbCommand(modify, con);
            try
            {
                cm.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
        }
    }
}
