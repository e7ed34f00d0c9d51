// Stand-in for the Media Center program: does Media Center's part for an add-in and no more. It reads
// the add-in's registration, creates its add-in class, calls Initialize with the entry point's ID (and
// Context when given) and Launch with an AddInHost carrying the entry point parameters.
// LaunchEntryPoint runs the named entry point in a new run of this program.
//
//   MediaCenterHost <Registration.xml> [--entrypoint <id>] [--context <text>] [--ring <CallID>]... [parameter]...
//
// --ring lets TapiRex's stand-in ring in that call after the launch.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;

namespace MediaCenterHost
{
    public class Host
    {
        readonly string registration;
        readonly string applicationId;
        readonly string mainEntryPoint;
        readonly string addInClass;

        public Host(string registration)
        {
            this.registration = Path.GetFullPath(registration);
            XmlDocument doc = new XmlDocument();
            doc.Load(this.registration);
            XmlElement application = (XmlElement)doc.SelectSingleNode("/application");
            XmlElement entryPoint = (XmlElement)application.SelectSingleNode("entrypoint");
            applicationId = application.GetAttribute("id");
            mainEntryPoint = entryPoint.GetAttribute("id");
            addInClass = entryPoint.GetAttribute("addin");
        }

        /// <summary>Creates the add-in class and launches the entry point (the main one when null).</summary>
        public object Launch(string entryPointId, string context, IList<string> parameters)
        {
            // The add-in's assemblies, and those it brings along, load from its registration's folder.
            string folder = Path.GetDirectoryName(registration);
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                string file = Path.Combine(folder, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            string[] name = addInClass.Split(',');
            Assembly assembly = Assembly.LoadFrom(Path.Combine(folder, name[1].Trim() + ".dll"));
            object addIn = Activator.CreateInstance(assembly.GetType(name[0].Trim(), true));

            Dictionary<string, object> appInfo = new Dictionary<string, object>();
            appInfo["ID"] = applicationId;
            Dictionary<string, object> entryPointInfo = new Dictionary<string, object>();
            entryPointInfo["ID"] = entryPointId ?? mainEntryPoint;
            if (context != null) entryPointInfo["Context"] = context;
            Console.WriteLine("Launch: " + entryPointInfo["ID"] + (context != null ? " Context=" + context : "") + (parameters.Count > 0 ? " " + string.Join(" ", parameters) : ""));

            MediaCenterEnvironment environment = new MediaCenterEnvironment();
            environment.EntryPointLauncher = LaunchInNewRun;
            ((IAddInModule)addIn).Initialize(appInfo, entryPointInfo);
            ((IAddInEntryPoint)addIn).Launch(new AddInHost(environment, parameters));
            return addIn;
        }

        void LaunchInNewRun(Guid application, Guid entryPoint, string parameter)
        {
            List<string> args = new List<string> { "\"" + Assembly.GetExecutingAssembly().Location + "\"", "\"" + registration + "\"", "--entrypoint", entryPoint.ToString("B") };
            if (parameter != null) args.Add("\"" + parameter + "\"");
            ProcessStartInfo start = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, string.Join(" ", args));
            start.UseShellExecute = false;
            Console.Out.Flush();
            using (Process run = Process.Start(start)) run.WaitForExit();
        }

        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: MediaCenterHost <Registration.xml> [--entrypoint <id>] [--context <text>] [--ring <CallID>]... [parameter]...");
                return 2;
            }
            string entryPoint = null, context = null;
            List<int> rings = new List<int>();
            List<string> parameters = new List<string>();
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--entrypoint") entryPoint = args[++i];
                else if (args[i] == "--context") context = args[++i];
                else if (args[i] == "--ring") rings.Add(int.Parse(args[++i]));
                else parameters.Add(args[i]);
            }
            new Host(args[0]).Launch(entryPoint, context, parameters);
            foreach (int callId in rings)
                ((TapiRex.ApplicationClass)new TapiRex.HelperClass().GetApplication).RingIn(callId);
            return 0;
        }
    }
}
