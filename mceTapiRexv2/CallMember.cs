/*
 * Represents one call participant, fetching its picture from the application as soon as it is
 * constructed. Display properties fall back when data is missing: the name falls back to the id,
 * and a missing picture falls back to a fixed file path or an embedded "Unknown" resource.
 * findInContacts finds the participant's contact record and opens the contact details page for it.
 */
using System;

namespace mceTapiRexv2 
{
	public class CallMember 
	{
		private string name = "";
		private string id = "";
		private Microsoft.MediaCenter.UI.Image picture;
		private string guid = "";
		private bool isCaller = false; 
		

		public CallMember(string name, string id, string guid, bool isCaller) {
			this.name = name;
			this.id = id;
			this.guid = guid;
			this.isCaller = isCaller;

			// The picture is fetched only here, so later changes to Guid or Id through the setters
			// do not refresh it.
			loadPicture();
		}

		private void loadPicture() {
			picture = Application.Current.getPicture(guid, id);
		}


		public string Name {
			get {return name;}
			set {name = value;}
		}

		public string DisplayName {
			get {
				// An empty name shows the id instead: name "" with id "42" displays "42".
				if (name != "") {
					return name;
				} else
					return id;
			}
			set {name = value;}
		}

		public void findInContacts() {

			Contact c = null;

			// With a guid, the lookup goes to whichever source is primary, and neither being
			// primary leaves c null. With an empty guid, the lookup goes by id.
			if (guid != "") {
				if (Application.Current.isOutlookPrimarySource())
					c = Application.Current.getContactFromOutlook(guid,picture);
				else if (Application.Current.isDatabasePrimarySource()) 
					c = Application.Current.getContactFromDatabase(guid,picture);
			}
			else {
				c = Application.Current.getContactFromSkype(id);
			}


			if (c != null)
				Application.Current.GoToPage("Contacts","ContactDetails","Contact",c);
		}
		
		public string	Id {
			get {return id;}
			set {id = value;}
		}

		public string Guid {
			get {return guid;}
			set {guid = value;}
		}
		public string PicturePath {
			get {
				if (picture != null)
					return Application.Current.getPicturePath(guid,id);
				else
					return "C:\\Galvira\\mceTapiRexv2CP\\Images\\galvira.gif";
			}
			set {}
		}

		public Microsoft.MediaCenter.UI.Image Picture {
			get {
				// The fallback builds a new Image on every get.
				if (picture != null)
					return picture;
				else 
					return new Microsoft.MediaCenter.UI.Image("resx://mceTapiRexv2/mceTapiRexv2.Resources/Unknown");
			}
			set {picture = value;}
		}
	}
}
