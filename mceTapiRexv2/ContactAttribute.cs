    using TapiRex;
    using Microsoft.MediaCenter.UI;

namespace mceTapiRexv2
{
    /// <summary>
    /// One labelled value of a contact. A null callBy means display only, while "phone" or "skype"
    /// makes it callable.
    /// </summary>
    public class ContactAttribute: ModelItem
    {
        string key;
        string value;
        string callBy;

        ///<summary>creates a contact attribute</summary>
        ///<returns>the contact attribute</returns>
        ///<changed date="07.07.2011">17:37:45</changed>
        public ContactAttribute(string key, string value)
        {
            this.key = key;
            this.value = value;
            this.callBy = null;
        }

        ///<summary>creates a contact attribute with possiblity to call it</summary>
        ///<returns>the contact attribute with possiblity to call it</returns>
        ///<changed date="07.07.2011">17:37:16</changed>
        public ContactAttribute(string key, string value, string callBy)
        {
            this.key = key;
            this.value = value;
            this.callBy = callBy;
        }

        ///<summary>calls a contact via phone or skype</summary>
        ///<changed date="07.07.2011">17:37:04</changed>
        public void callContact()
        {
            // Entries without a call method are ignored, as are callBy values other than the two
            // cases below.
            if (callBy == null) return;
            string s;
            TapiRex.Application app;
            switch (callBy)
            {
                case "skype":
                    s = "CallBy Skype";
                    break;
                case "phone":
                    try
                    {
                        // A new Helper is created for every call, and the value is passed to
                        // StartCall exactly as stored. A failed dial is written to the log.
                        Helper helper = new Helper();
                        app = helper.GetApplication;
                        app.StartCall(value);
                        s = "CallBy Phone";
                    }
                    catch (System.Exception e) { Utils.ToolsLib.LogStr("callContact failed: " + e.Message); }
                    break;
            }
        }

        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        public string CallBy
        {
            get { return callBy; }
            set { callBy = value; }
        }

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

    }
}
