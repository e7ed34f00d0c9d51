// Stand-in for Media Center's hosting API (Microsoft.MediaCenter.Hosting): the add-in host, the
// add-in interfaces and the page session. A page opens from the MCML in the add-in's resources: the
// UI its fragment names, failing where it names none, or the first UI where there is no fragment;
// it is printed; see the README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Xml;

namespace Microsoft.MediaCenter.Hosting
{
    public interface IAddInModule
    {
        void Initialize(Dictionary<string, object> appInfo, Dictionary<string, object> entryPointInfo);
        void Uninitialize();
    }

    public interface IAddInEntryPoint
    {
        void Launch(AddInHost host);
    }

    /// <summary>What Media Center hands to an add-in's Launch.</summary>
    public class AddInHost
    {
        public AddInHost(MediaCenterEnvironment environment, IList<string> entryPointParameters)
        {
            MediaCenterEnvironment = environment;
            EntryPointParameters = entryPointParameters;
            ApplicationContext = new ApplicationContext();
            Current = this;
        }

        public static AddInHost Current { get; private set; }
        public MediaCenterEnvironment MediaCenterEnvironment { get; private set; }
        public ApplicationContext ApplicationContext { get; private set; }
        public IList<string> EntryPointParameters { get; private set; }
    }

    public class ApplicationContext
    {
        public void ReturnToApplication()
        {
            Console.WriteLine("ReturnToApplication");
        }
    }

    /// <summary>
    /// Keeps the pages opened in this session; BackPage returns to the one before. A page
    /// (resx://assembly/resources/Name[#UI]) opens from the MCML resource Name: the UI named by the
    /// fragment (which must name one), or the first where there is no fragment; each property handed
    /// to it must be declared there, each required one handed, and each type the page names from an
    /// assembly must exist. It is printed with its properties and raised through PageOpened.
    /// </summary>
    public class HistoryOrientedPageSession
    {
        readonly Stack<KeyValuePair<string, IDictionary<string, object>>> history = new Stack<KeyValuePair<string, IDictionary<string, object>>>();

        public static event Action<string, IDictionary<string, object>> PageOpened;

        public void GoToPage(string uri)
        {
            GoToPage(uri, null);
        }

        public void GoToPage(string uri, IDictionary<string, object> properties)
        {
            history.Push(new KeyValuePair<string, IDictionary<string, object>>(uri, properties));
            Open(uri, properties);
        }

        public void BackPage()
        {
            if (history.Count < 2) return;
            history.Pop();
            Open(history.Peek().Key, history.Peek().Value);
        }

        static void Open(string uri, IDictionary<string, object> properties)
        {
            Load(uri, properties ?? new Dictionary<string, object>());
            List<string> shown = new List<string>();
            if (properties != null)
                foreach (KeyValuePair<string, object> p in properties) shown.Add(p.Key + "=" + p.Value);
            Console.WriteLine("Page: " + uri + (shown.Count > 0 ? " {" + string.Join(", ", shown) + "}" : ""));
            if (PageOpened != null) PageOpened(uri, properties);
        }

        static void Load(string uri, IDictionary<string, object> properties)
        {
            string[] parts = uri.Substring("resx://".Length).Split('#')[0].Split('/');
            string fragment = uri.Contains("#") ? uri.Substring(uri.IndexOf('#') + 1) : null;
            Assembly assembly = Assembly.Load(parts[0]);
            byte[] mcml = new ResourceManager(parts[1], assembly).GetObject(parts[2]) as byte[];
            if (mcml == null) throw new InvalidOperationException("No page " + uri);
            XmlDocument page = new XmlDocument();
            page.Load(new MemoryStream(mcml));
            XmlNamespaceManager ns = new XmlNamespaceManager(page.NameTable);
            ns.AddNamespace("m", "http://schemas.microsoft.com/2006/mcml");

            foreach (XmlElement element in page.SelectNodes("//*"))
                if (element.NamespaceURI.StartsWith("assembly://") && !element.NamespaceURI.StartsWith("assembly://MSCorLib/"))
                {
                    string[] type = element.NamespaceURI.Substring("assembly://".Length).Split('/');
                    if (Assembly.Load(type[0]).GetType(type[1] + "." + element.LocalName) == null)
                        throw new InvalidOperationException("Page " + uri + " names the missing type " + type[1] + "." + element.LocalName);
                }

            XmlElement ui = (XmlElement)page.SelectSingleNode(fragment == null ? "/m:Mcml/m:UI" : "/m:Mcml/m:UI[@Name='" + fragment + "']", ns);
            if (ui == null) throw new InvalidOperationException("Page " + uri + " has no UI " + fragment);
            List<string> declared = new List<string>();
            foreach (XmlElement property in ui.SelectNodes("m:Properties/*", ns))
            {
                declared.Add(property.GetAttribute("Name"));
                if (property.GetAttribute(property.LocalName) == "$Required" && !properties.ContainsKey(property.GetAttribute("Name")))
                    throw new InvalidOperationException("Page " + uri + " needs the property " + property.GetAttribute("Name"));
            }
            foreach (string key in properties.Keys)
                if (!declared.Contains(key))
                    throw new InvalidOperationException("UI " + ui.GetAttribute("Name") + " of " + uri + " declares no property " + key);
        }
    }
}
