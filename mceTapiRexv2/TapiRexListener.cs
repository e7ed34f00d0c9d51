using mceTapiRexv2.Utils;

namespace mceTapiRexv2
{
    /// <summary>
    /// Listens to TapiRex: an incoming call shows its caller in a dialog and opens the call's
    /// details page.
    /// </summary>
    public class TapiRexListener
    {
        Application oApplication;

        public TapiRexListener(Application oApplication)
        {
            this.oApplication = oApplication;
            oApplication.TapiRexApplication.evtIncomingCall += new TapiRex.__Application_evtIncomingCallEventHandler(incomingCall);
        }

        ///<summary>shows the caller and opens the details of the call</summary>
        private void incomingCall(int CallID)
        {
            ToolsLib.LogStr("TapiRexListener.incomingCall: " + CallID);
            // A CallID that names no call shows nothing.
            CallMember caller = oApplication.getCaller(CallID);
            if (caller == null) return;

            oApplication.MessageBox(caller.DisplayName, "TapiRex");
            oApplication.GoToPage("CallDetails", "CallDetails", "DetailsPage", new DetailsPage { CallID = CallID });
        }
    }
}
