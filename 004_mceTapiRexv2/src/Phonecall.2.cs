using System;
using System.Text;
using System.Data.OleDb;

using Microsoft.Office.Interop.Outlook;
using Microsoft.MediaCenter.UI;

namespace mceTapiRexv2
{
    /// <summary>
    /// One row of the call list; columns are read by position, matching the SELECT in
    /// Phonecalls.loadCalls.
    /// </summary>
    public class Phonecall
    {
        /// <summary>
        /// Built without a host; navigation and dialogs go through the shared instance.
        /// </summary>
        private static Application mceTapiRexv2 = new Application();

        string dtCallDate;
        string dtCallDuration;

        bool bIncoming;
        bool bAnswered;
        bool bNew;

        CallMember caller;
        CallMember called;

        public Phonecall(OleDbDataReader dr)
        {
            DateTime? dtFrom = dr.GetDateTime(0);

            dtCallDate = dtFrom.ToString();

            // An empty CallEnd leaves the duration null.
            if (dr[1].ToString() != "")
            {
                DateTime? dtTo = (DateTime?)dr.GetValue(1);

                TimeSpan? diff = dtTo - dtFrom;
                // String 866 is a template whose "%s" gets the elapsed time.
                dtCallDuration = mceTapiRexv2.getResString("866", diff.ToString(), "");
            }
            
            // Column 3 is the caller name, 2 the caller id and 9 the caller GUID; the called side
            // uses 4, 8 and 10.
            caller = new CallMember(dr.GetString(3), dr.GetString(2),dr.GetValue(9).ToString(),true);
            called = new CallMember(dr.GetString(4), dr.GetString(8),dr.GetValue(10).ToString(), false);

            bIncoming = dr.GetBoolean(5);
            bAnswered = dr.GetBoolean(6);
            bNew = dr.GetBoolean(7);
        }

        public CallMember Caller
        {
            get
            {
                return caller;
            }

            set
            {
                caller = value;
            }
        }

        public CallMember Called
        {
            get
            {
                return called;
            }

            set
            {
                called = value;
            }
        }

        public string CallDate
        {
            get
            {
                return this.dtCallDate;
            }

            set
            {
                dtCallDate = value;
            }
        }

        public string CallDuration
        {
            get
            {
                return this.dtCallDuration;
            }

            set
            {
                dtCallDuration = value;
            }
        }

        public bool Incoming
        {
            get
            {
                return this.bIncoming;
            }

            set
            {
                bIncoming = value;
            }
        }

        public bool Answered
        {
            get
            {
                return this.bAnswered;
            }

            set
            {
                bAnswered = value;
            }
        }

        public bool New
        {
            get
            {
                return this.bNew;
            }

            set
            {
                bNew = value;
            }
        }        
    }

    /// <summary>
    /// One party of a call; its picture is loaded when it is built, so each row can start Outlook,
    /// database or Skype lookups.
    /// </summary>
    public class CallMember
    {
        private static Application mceTapiRexv2 = new Application();

        string name;
        string id;
        Image picture;
        string guid;
        bool isCaller;

        public CallMember(string name,string id,string guid,bool isCaller)
        {
            this.name = name;
            this.id = id;
            this.guid = guid;
            this.isCaller = isCaller;

            loadPicture();
        }

        private void loadPicture()
        {            
            picture = mceTapiRexv2.getPicture(guid,id);
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        /// <summary>
        /// GUID entries are looked up in the configured source; with no GUID the id is tried as a
        /// Skype handle. Nothing opens when no contact is found.
        /// </summary>
        public void findInContacts()
        {
            Contact c = null;
                
            if(guid != "")
            {
                if (mceTapiRexv2.isOutlookPrimarySource())
                {
                    c = mceTapiRexv2.getContactFromOutlook(guid,picture);
                }
                else if (mceTapiRexv2.isDatabasePrimarySource())
                {
                    c = mceTapiRexv2.getContactFromDatabase(guid,picture);
                }
            }
            else
            {
                c = mceTapiRexv2.getContactFromSkype(id);
            }
            
            if(c != null)
                mceTapiRexv2.GoToPage("Contacts","ContactDetails","Contact",c);            
        }

        public string Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        public string Guid
        {
            get
            {
                return guid;
            }

            set
            {
                guid = value;
            }
        }

        public Image Picture
        {
            get
            {
                return picture;
            }

            set
            {
                picture = value;
            }
        }    
    }
}
