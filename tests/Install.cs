using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;
using Microsoft.Win32;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace mceTapiRexv2.Tests
{
    /// <summary>
    /// TapiRex's install layout in a folder of the tests' own: data.mdb and langdata.mdb built from the
    /// shipped SQL, the registry values under the tests' own MONO_REGISTRY_PATH. The add-in is launched
    /// once in this process by the host stand-in, as Media Center does.
    /// </summary>
    public static class Install
    {
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "mceTapiRexv2-tests-" + Process.GetCurrentProcess().Id) + "/";
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
        public static readonly string Registration = Bin + "Registration.xml";
        public const string MainEntryPoint = "{39834BA8-5B7B-4cfe-8429-8AB02EF51A88}";
        static bool launched;

        static Install()
        {
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Dir + "registry");
            Sql("data.mdb", File.ReadAllText(Bin + "data.sql"));
            Sql("langdata.mdb", File.ReadAllText(Bin + "langdata.sql"));
            SetTapiRex("InstallDir", Dir);
            SetTapiRex("Log", "1");
            SetOption("DataSource", "1");
            SetOption("DisableOutlook", "0");
            RegistryKey addIn = Registry.LocalMachine.CreateSubKey(@"Software\Galvira\mceTapiRexv2");
            addIn.SetValue("InstallDir", Dir);
            addIn.SetValue("LanguageColumn", "English");
        }

        public static void SetTapiRex(string name, string value)
        {
            Registry.LocalMachine.CreateSubKey(@"Software\Galvira\TapiRex").SetValue(name, value);
        }

        public static void SetOption(string name, string value)
        {
            Registry.LocalMachine.CreateSubKey(@"Software\Galvira\TapiRex\Options").SetValue(name, value);
        }

        /// <summary>Runs SQL on a database of the install folder; values bind to @p0, @p1, ...</summary>
        public static void Sql(string database, string sql, params object[] values)
        {
            using (SqliteConnection con = new SqliteConnection("Data Source=" + Dir + database))
            {
                con.Open();
                SqliteCommand cmd = con.CreateCommand();
                cmd.CommandText = sql;
                for (int i = 0; i < values.Length; i++) cmd.Parameters.Add(new SqliteParameter("@p" + i, values[i]));
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Chooses the primary source ("1" database, "2" Outlook) for the application and the
        /// instances the add-in's classes keep, which read it once.</summary>
        public static void UseDataSource(string dataSource, string disableOutlook = "0")
        {
            SetOption("DataSource", dataSource);
            SetOption("DisableOutlook", disableOutlook);
            List<Application> apps = new List<Application> { Launched() };
            foreach (Type type in typeof(Application).Assembly.GetTypes())
                foreach (System.Reflection.FieldInfo field in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
                    if (field.FieldType == typeof(Application) && field.GetValue(null) != null) apps.Add((Application)field.GetValue(null));
            foreach (Application app in apps) app.primarySource = app.ignoreOutlook = null;
        }

        /// <summary>Empties TapiRex's tables.</summary>
        public static void ClearData()
        {
            Sql("data.mdb", "DELETE FROM Calls; DELETE FROM Contacts; DELETE FROM Options;");
        }

        /// <summary>The add-in, launched once in this process by the host stand-in; Application.Current is its application.</summary>
        public static Application Launched()
        {
            if (!launched)
            {
                new MediaCenterHost.Host(Registration).Launch(null, null, new List<string>());
                launched = true;
            }
            return Application.Current;
        }

        /// <summary>What the action printed.</summary>
        public static string Output(Action action)
        {
            TextWriter old = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try { action(); }
            finally { Console.SetOut(old); }
            return writer.ToString();
        }

        /// <summary>Runs the host stand-in in a process of its own and gives what it printed.</summary>
        public static string RunHost(string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, "\"" + Bin + "MediaCenterHost.exe\" \"" + Registration + "\" " + arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Dir + "registry";
            using (Process run = Process.Start(start))
            {
                string output = run.StandardOutput.ReadToEnd();
                run.WaitForExit();
                Assert.True(run.ExitCode == 0, output);
                return output;
            }
        }
    }
}
