namespace mceTapiRexv2.Utils {
    using System;
    using System.IO;

    public class ToolsLib {

        ///<summary>returns the log file</summary>
        ///<returns>the log file</returns>
        ///<changed date="18.06.2011">23:23:38</changed>
        public static string LogFileName {
            get {
                // The install directory comes from HKLM InstallDir, falling back to the executing
                // assembly's folder with the "file:\" prefix removed and a backslash added. The
                // file name is appended directly, so a registry value must end with a separator.
                return RegistryUtil.ReadFromRegistry(Microsoft.Win32.Registry.LocalMachine, @"SOFTWARE\Galvira\TapiRex", "InstallDir", System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).Replace(@"file:\", "")+@"\") + @"protocol.log";
            }
        }

        ///<summary>write a log file if log is true</summary>
        ///<returns>returns if log is activ</returns>
        ///<changed date="18.06.2011">23:21:26</changed>
        public static bool WriteLog {
            get {
                // The registry is read on every call, so switching logging on or off takes effect
                // with the next entry. A missing value counts as "false".
                return isTrue(RegistryUtil.ReadFromRegistry(Microsoft.Win32.Registry.LocalMachine, @"SOFTWARE\Galvira\TapiRex", "Log", "false"));
            }
        }

        ///<summary>returns true if this object is true</summary>
        ///<returns>the result</returns>
        ///<changed date="18.06.2011">23:20:52</changed>
        public static bool isTrue(object o) {
            // Only null, "0", and "false" or "falsch" in any letter case are false. Everything
            // else is true, including an empty string and " 0".
            if (o == null) {
                return false;
            } else if (o.ToString() == "0") {
                return false;
            } else if (o.ToString().ToLower() == "false") {
                return false;
            } else if (o.ToString().ToLower() == "falsch") {
                return false;
            } else {
                return true;
            }
        }

        ///<summary>converts an object to an int or returns 0</summary>
        ///<returns>converts an object to an int</returns>
        ///<changed date="18.06.2011">23:21:37</changed>
        public static int Val(object o) {
            int value;
            try {
                // Any failure gives 0, including null input, whitespace or overflow. For example
                // "12a" gives 0 and "007" gives 7.
                value = int.Parse(o.ToString());
            } catch {
                value = 0;
            }
            return value;
        }


        ///<summary>adds an entry to the logfile with the content logText</summary>
        ///<changed date="18.06.2011">23:21:52</changed>
        public static void LogStr(string sLogText) {

            if (WriteLog) {
                try {
                    // The file is opened in append mode and closed again for each entry, so no
                    // handle is kept between calls.
                    StreamWriter sw = new StreamWriter(LogFileName, true);
                    sw.WriteLine(DateTime.Now + " " + sLogText);
                    sw.Close();
                } catch {
                } //kann vorkommen wenn er auf den logfile schreibt in mehreren threads
            }

        }

        ///<summary>formats an int to a two digit int</summary>
        ///<returns>the result</returns>
        ///<changed date="18.06.2011">23:21:13</changed>
        private static string Format00(int iIn) {
            // Only one-digit values are padded, so 7 gives "07", while 12 and negative numbers are
            // left unchanged.
            if (iIn < 10) {
                return "0" + iIn.ToString();
            } else {
                return iIn.ToString();
            }
        }

        ///<summary>converts a date to a string</summary>
        ///<returns>the converted date</returns>
        ///<changed date="18.06.2011">23:21:01</changed>
        public static string PackDate(DateTime tim) {
            // Produces four-digit year, two-digit month and two-digit day with no separators. For
            // example, month 3 and day 7 end in "0307".
            return tim.Year.ToString() + Format00(tim.Month) + Format00(tim.Day);
        }

        ///<summary>converts a string to a date</summary>
        ///<returns>the converted string</returns>
        ///<changed date="18.06.2011">23:20:43</changed>
        public static DateTime UnpackDate(string sIn) {
            // Expects at least eight characters, otherwise Substring throws. A part that does not
            // parse becomes 0, which the DateTime constructor rejects for month and day.
            return new DateTime(Val(sIn.Substring(0, 4)), Val(sIn.Substring(4, 2)), Val(sIn.Substring(6, 2)));
        }
    }
}
