// Stand-in for Media Center's hosting API (Microsoft.MediaCenter.Hosting): the add-in host, the
// add-in interfaces and the page session. Pages that open are printed; see the README.
using System;
using System.Collections.Generic;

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
    /// Keeps the pages opened in this session; BackPage returns to the one before. Every page that
    /// opens is printed with the properties handed to it and raised through PageOpened.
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
            List<string> shown = new List<string>();
            if (properties != null)
                foreach (KeyValuePair<string, object> p in properties) shown.Add(p.Key + "=" + p.Value);
            Console.WriteLine("Page: " + uri + (shown.Count > 0 ? " {" + string.Join(", ", shown) + "}" : ""));
            if (PageOpened != null) PageOpened(uri, properties);
        }
    }
}
