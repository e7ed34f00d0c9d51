using Microsoft.MediaCenter.Hosting;
using System.Collections.Generic;

namespace mceTapiRexv2
{		
	/// <summary>
	/// Media Center entry point: builds the page session and the host-bound application instance
	/// that others share.
	/// </summary>
	public class Plugin : IAddInModule, IAddInEntryPoint
	{
        static HistoryOrientedPageSession s_session;

        #region IAddInModule Members
        public void Initialize(Dictionary<string, object> appInfo, Dictionary<string, object> entryPointInfo)
        {
            Utils.ToolsLib.LogStr("Initialize");
        }

        public void Uninitialize()
        {
        }
        #endregion

        #region IAddInEntryPoint Members
        public void Launch(AddInHost host)
        {
            Utils.ToolsLib.LogStr("mceTapiRex.Plugin.Launch");

            s_session = new HistoryOrientedPageSession();

            // Passing the host makes this the shared instance for navigation and dialogs.
            Application app = new Application(s_session, host);
            app.GoToStartPage();
        }
        #endregion
    }
}
