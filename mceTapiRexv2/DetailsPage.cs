/*
 * Page model holding the selected call id; setting a different value raises a CallID change
 * notification.
 */
using Microsoft.MediaCenter.UI;
using mceTapiRexv2.Utils;


namespace mceTapiRexv2
{
    public class DetailsPage : ModelItem
    {  
        private int callid;

        public int CallID
        {
            get { return callid; }
            set
            {
                if (this.callid != value)
                {
                    this.callid = value;
                    FirePropertyChanged("CallID");
                }
            }
        }

    }
}
