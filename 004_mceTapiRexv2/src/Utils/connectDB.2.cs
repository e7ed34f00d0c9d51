using System;
using System.Data.OleDb;
using System.Data;
using Microsoft.Win32;

namespace mceTapiRexv2.Utils
{
    public class connectDB
    {
        public OleDbConnection con;
        DataSet ds;
        public connectDB()
        {

            // When the key or InstallDir value is missing, con stays null and every later
            // DataBaseCall throws.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Galvira\TapiRex");

            String strInstallationFolder = key == null ? null : key.GetValue("InstallDir") as string;
            if (strInstallationFolder != null)
            {

                con = new OleDbConnection(
                @"Provider=Microsoft.Jet.OLEDB.4.0;
             Data Source=" + strInstallationFolder + "data.mdb"
                );

                ds = new DataSet();
            }

        }

        public OleDbDataReader DataBaseCall(String query)
        {
            OleDbCommand cmd = new OleDbCommand(query, con);

            // The connection is left open for the returned reader; the caller must close both the
            // reader and con before the next call, since Open on an open connection throws.
            con.Open();
            OleDbDataReader MyReader = cmd.ExecuteReader();

            return MyReader;

        }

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
