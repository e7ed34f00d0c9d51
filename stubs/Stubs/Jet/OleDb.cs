// Stand-in for the Jet OLE DB provider (System.Data.OleDb is not implemented under Mono). Declared in
// the global namespace, so these types take the place of System.Data.OleDb's. The "Data Source" file
// is a SQLite database opened through Mono.Data.Sqlite; Jet's "TOP n" becomes "LIMIT n" for its own
// SELECT and "?" parameters bind by position.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

public class OleDbConnection : IDisposable
{
    internal SqliteConnection inner;
    // As with Jet, closing the connection closes the readers still open on it.
    internal readonly List<OleDbDataReader> readers = new List<OleDbDataReader>();

    public OleDbConnection(string connectionString)
    {
        ConnectionString = connectionString;
    }

    public string ConnectionString { get; private set; }

    public ConnectionState State
    {
        get { return inner == null ? ConnectionState.Closed : inner.State; }
    }

    public void Open()
    {
        if (State == ConnectionState.Open) throw new InvalidOperationException("The connection is already open.");
        string file = null;
        foreach (string part in ConnectionString.Split(';'))
        {
            int eq = part.IndexOf('=');
            if (eq > 0 && part.Substring(0, eq).Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                file = part.Substring(eq + 1).Trim();
        }
        // A missing file throws InvalidOperationException here, where Jet's Open throws an
        // OleDbException.
        if (file == null || !File.Exists(file)) throw new InvalidOperationException("Could not find file '" + file + "'.");
        inner = new SqliteConnection("Data Source=" + file);
        inner.Open();
    }

    public void Close()
    {
        foreach (OleDbDataReader reader in readers) reader.Close();
        readers.Clear();
        if (inner != null) inner.Close();
    }

    public void Dispose()
    {
        Close();
    }
}

public class OleDbParameterCollection
{
    internal readonly List<object> values = new List<object>();

    public void AddWithValue(string name, object value)
    {
        values.Add(value);
    }
}

public class OleDbCommand
{
    static readonly Regex selectTop = new Regex(@"\GSELECT\s+TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);

    public OleDbCommand(string commandText, OleDbConnection connection)
    {
        CommandText = commandText;
        Connection = connection;
        Parameters = new OleDbParameterCollection();
    }

    public string CommandText { get; set; }
    public OleDbConnection Connection { get; set; }
    public OleDbParameterCollection Parameters { get; private set; }

    public OleDbDataReader ExecuteReader()
    {
        OleDbDataReader reader = new OleDbDataReader(Build().ExecuteReader());
        Connection.readers.Add(reader);
        return reader;
    }

    public int ExecuteNonQuery()
    {
        return Build().ExecuteNonQuery();
    }

    internal SqliteCommand Build()
    {
        if (Connection == null || Connection.State != ConnectionState.Open) throw new InvalidOperationException("The connection is not open.");
        SqliteCommand cmd = Connection.inner.CreateCommand();
        // Only TOP and "?" are rewritten, so other Jet SQL, such as #...# date literals, reaches
        // SQLite as written.
        cmd.CommandText = Translate(CommandText);
        for (int i = 0; i < Parameters.values.Count; i++)
            cmd.Parameters.Add(new SqliteParameter("@p" + i, Parameters.values[i]));
        return cmd;
    }

    /// <summary>Jet to SQLite: "SELECT TOP n" ends its SELECT with "LIMIT n"; the i-th "?" becomes @pi.</summary>
    internal static string Translate(string sql)
    {
        StringBuilder sb = new StringBuilder();
        Stack<string> limits = new Stack<string>();
        limits.Push(null);
        int parameter = 0;
        for (int i = 0; i < sql.Length; i++)
        {
            char c = sql[i];
            Match top = selectTop.Match(sql, i);
            if (top.Success && (i == 0 || !char.IsLetterOrDigit(sql[i - 1])))
            {
                limits.Pop();
                limits.Push(top.Groups[1].Value);
                sb.Append("SELECT ");
                i += top.Length - 1;
            }
            else if (c == '\'')
            {
                int end = sql.IndexOf('\'', i + 1);
                if (end < 0) end = sql.Length - 1;
                sb.Append(sql, i, end - i + 1);
                i = end;
            }
            else if (c == '(')
            {
                limits.Push(null);
                sb.Append(c);
            }
            else if (c == ')' && limits.Count > 1)
            {
                AppendLimit(sb, limits.Pop());
                sb.Append(c);
            }
            else if (c == '?')
                sb.Append("@p" + parameter++);
            else
                sb.Append(c);
        }
        AppendLimit(sb, limits.Pop());
        return sb.ToString();
    }

    static void AppendLimit(StringBuilder sb, string limit)
    {
        if (limit != null) sb.Append(" LIMIT " + limit);
    }
}

public class OleDbDataReader
{
    readonly SqliteDataReader inner;

    internal OleDbDataReader(SqliteDataReader inner)
    {
        this.inner = inner;
    }

    public bool HasRows { get { return inner.HasRows; } }
    public object this[int i] { get { return inner.GetValue(i); } }
    public object this[string name] { get { return inner[name]; } }

    public bool Read() { return inner.Read(); }
    public void Close() { inner.Close(); }
    public bool IsDBNull(int i) { return inner.IsDBNull(i); }
    public object GetValue(int i) { return inner.GetValue(i); }
    public string GetString(int i) { return (string)inner.GetValue(i); }
    /// <summary>
    /// Converts any value Convert.ToInt32 accepts, such as a long or a numeric string, where
    /// OleDb's GetInt32 throws InvalidCastException for a column not holding an Int32.
    /// </summary>
    public int GetInt32(int i) { return Convert.ToInt32(inner.GetValue(i)); }
    public bool GetBoolean(int i) { return Convert.ToBoolean(inner.GetValue(i)); }
    public DateTime GetDateTime(int i) { return (DateTime)inner.GetValue(i); }
}

public class OleDbDataAdapter
{
    public OleDbCommand SelectCommand { get; set; }

    public int Fill(DataSet dataSet)
    {
        // The command's connection must already be open, where ADO.NET's Fill opens a closed
        // connection itself and closes it again.
        return new SqliteDataAdapter(SelectCommand.Build()).Fill(dataSet);
    }
}

public class OleDbCommandBuilder
{
    /// <summary>
    /// The adapter is ignored, where ADO.NET's builder hooks itself to it to make insert, update
    /// and delete commands.
    /// </summary>
    public OleDbCommandBuilder(OleDbDataAdapter adapter)
    {
    }
}
