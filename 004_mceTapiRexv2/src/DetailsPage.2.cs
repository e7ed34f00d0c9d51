using Microsoft.Office.Interop.Outlook;
using Microsoft.MediaCenter.UI;

namespace mceTapiRexv2
{
	public class DetailsPage : ModelItem
	{
		private int callid;

		public int CallID
		{
			get
			{
				return callid;
			}
			set
			{
				// Fires a change only when the id really changes.
				if( ( callid != value ) )
				{
					callid = value;

					FirePropertyChanged( "CallID" );
				}
			}
		}
    }
}
