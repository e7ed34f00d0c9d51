/*
 * Media Center add-in entry. Initialize stores the entry point info that Launch reads, so it must
 * run first. Launch uses a named mutex to allow one running instance, and a second launch returns
 * to Media Center. A launch through any other entry point relaunches the fixed one and forwards
 * its Context. Only the fixed entry point builds the page session, Application and TapiRexListener
 * and opens the first page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using mceTapiRexv2;
using mceTapiRexv2.Utils;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;

namespace mceTapiRexv2
{
    /// <summary>
    /// Plugin object - kicks off the application.
    /// </summary>
    public class Plugin : IAddInModule, IAddInEntryPoint
    {
        public Dictionary<string, object> entryPoint;

        public void Initialize(Dictionary<string, object> appInfo, Dictionary<string, object> entryPointInfo)
        {
                entryPoint = entryPointInfo;
                ToolsLib.LogStr("Initialize");
        }

        public void Uninitialize()
        {

        }
        TapiRexListener tRexListener = null;
        Mutex mutex;

        public void Launch(AddInHost host)
        {
            ToolsLib.LogStr("mceTapiRex.Plugin.Launch");

            // check if TapiRex already running in mce
            bool createdNew;
            // The mutex is requested as initially owned; createdNew is false when another holder
            // already has the name. Keeping it in a field keeps it referenced while the plugin
            // lives.
            mutex = new Mutex(true, "mceTapiRexv2Mutex", out createdNew);

            if (!createdNew)
            {
                // switch back to mce
                host.ApplicationContext.ReturnToApplication();
            }
            else
            {
                // Compares ids case-insensitively by lowering both sides.
                if (entryPoint["ID"].ToString().ToLower() != "{39834BA8-5B7B-4cfe-8429-8AB02EF51A88}".ToLower())
                {
                    if (entryPoint.ContainsKey("Context"))
                    {
                        MediaCenterEnvironment mce = host.MediaCenterEnvironment;

                        // The Context value is forwarded as a string to the relaunched entry
                        // point.
                        mce.LaunchEntryPoint(new Guid("{9E568EE3-96A2-4de9-B1E8-0632A9E37068}"), new Guid("{39834BA8-5B7B-4cfe-8429-8AB02EF51A88}"), entryPoint["Context"].ToString());

                    }
                    else
                        host.MediaCenterEnvironment.LaunchEntryPoint(new Guid("{9E568EE3-96A2-4de9-B1E8-0632A9E37068}"), new Guid("{39834BA8-5B7B-4cfe-8429-8AB02EF51A88}"), null);



                }
                else
                {
                    s_session = new HistoryOrientedPageSession();
                    Application oApplication = new Application(s_session, host);
                    tRexListener = new TapiRexListener(oApplication);

                    // The first entry parameter names a resource page, e.g. "Default"; with none
                    // the start page opens.
                    if (host.EntryPointParameters.Count > 0)
                    {
                        oApplication.GoToPage(host.EntryPointParameters[0].ToString());
                    }
                    else
                        oApplication.GoToStartPage();

                    Debug.WriteLine("Create New Instance");

                }
            }





        }



        /// <summary>
        /// Static, so the session created by the last full launch is kept for the life of the
        /// process.
        /// </summary>
        static HistoryOrientedPageSession s_session;

        public Plugin()
        {

        }
    }
}
