using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Diagnostics;
using System.Data.OleDb;
using System.IO;
using System.Threading;

using Microsoft.Office.Interop;
using Microsoft.MediaCenter.Hosting;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.UI;
using Microsoft.Win32;

namespace mceTapiRexv2
{
	public class Application : ModelItem
	{
        /// <summary>
        /// Cached DataSource registry value. Null means not yet read; lookupPrimarySource fills it
        /// on first use and does not read the registry again afterwards.
        /// </summary>
        public string primarySource = null;
        /// <summary>
        /// Lazy cache for the DisableOutlook registry value, filled by lookupIgnoreOutlook in the
        /// same way as primarySource.
        /// </summary>
        public string ignoreOutlook = null;

		/// <summary>
		/// Assigned only by the constructor when a non-null host is passed. Instances built without
		/// a host, such as the static ones in Phonecall and Phonecalls, leave it as it was.
		/// </summary>
		private static Application singleApplicationInstance;
        private readonly HistoryOrientedPageSession session;
		private readonly AddInHost host;

        /// <summary>
        /// Host-less instance: its session and host are null, so MediaCenterEnvironment returns
        /// null and MessageBox only writes debug output. GoToPage, GoBack and GoToUrl still work if
        /// some other instance has become Current.
        /// </summary>
        public Application() : this(null, null)
        {			
        }

        Choice iPPChoice = new Choice();

        /// <summary>
        /// Each construction with a non-null host replaces any earlier Current, so the most
        /// recently hosted instance wins.
        /// </summary>
        public Application(HistoryOrientedPageSession session, AddInHost host)
		{
            this.session = session;
            this.host = host;            
            if (host != null)
				singleApplicationInstance = this;
		}

        /// <summary>
        /// Uses Current's environment rather than this instance's host, so it also works when
        /// called on a host-less instance. With no Current or no environment, the URL is only
        /// logged.
        /// </summary>
        public void GoToUrl(string url)
        {
            Application Current = Application.Current;  
            MediaCenterEnvironment mce = Current != null ? Current.MediaCenterEnvironment : null;

            if (mce != null)
                mce.NavigateToPage(PageId.ExtensibilityUrl, url);
            else
                Utils.ToolsLib.LogStr("GoToUrl failed : " + url);
        }

		public static Application Current
		{
			get
            {
                return Application.singleApplicationInstance;
            }
		}

        /// <summary>
        /// Null whenever the instance was created without a host; MessageBox checks for this before
        /// showing a dialog.
        /// </summary>
        public MediaCenterEnvironment MediaCenterEnvironment
		{
			get
			{
                if(host != null)
                    return host.MediaCenterEnvironment;
                return null;
			}
		}

        /// <summary>
        /// Navigates this instance's own session, not Current's, to the Default resource page.
        /// Without a session it only writes a debug line.
        /// </summary>
        public void GoToStartPage()
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();

			dictionary["Application"] = this;

			if(this.session != null)
			{
                this.session.GoToPage("resx://mceTapiRexv2/mceTapiRexv2.Resources/Default");
			}
			else
			{
				// For debug
                Debug.WriteLine( "GoToStartPage" );
			}
		}

        /// <summary>
        /// Reads DataSource under the HKLM Options key, with "0" as the default. Because the result
        /// is cached in primarySource, later registry changes are not seen by this instance.
        /// </summary>
        public string lookupPrimarySource()
        {
            if (primarySource == null)
            {
                primarySource = Utils.RegistryUtil.ReadFromRegistry(Registry.LocalMachine, @"SOFTWARE\Galvira\TapiRex\Options", "DataSource", "0");
            }

            return primarySource;
        }

        /// <summary>
        /// Reads DisableOutlook with default "0" and caches it in ignoreOutlook, like
        /// lookupPrimarySource.
        /// </summary>
        public string lookupIgnoreOutlook()
        {
            if (ignoreOutlook == null)
            {
                ignoreOutlook = Utils.RegistryUtil.ReadFromRegistry(Registry.LocalMachine, @"SOFTWARE\Galvira\TapiRex\Options", "DisableOutlook", "0");
            }

            return ignoreOutlook;
        }

        /// <summary>
        /// True only when the cached value is exactly "1". Any other string, including the default
        /// "0", gives false.
        /// </summary>
        public bool isOutlookPrimarySource()
        {
            if (lookupPrimarySource() == "1" && lookupPrimarySource() != "0")
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// True only for "2". A value such as "0" makes both this and isOutlookPrimarySource false;
        /// getPicture then still takes its database branch.
        /// </summary>
        public bool isDatabasePrimarySource()
        {
            if (lookupPrimarySource() == "2")
            {
                return true;
            }

            return false;
        }        

		// General function for changing pages
		public void GoToPage( string page )
		{
			Application Current = Application.Current;

			HistoryOrientedPageSession session = Current != null ? Current.session : null;

            if (session != null)
            {
                session.GoToPage("resx://mceTapiRexv2/mceTapiRexv2.Resources/" + page);
            }
		}

        /// <summary>
        /// Appends param after a '#', so page "Contact" with param "x" gives
        /// .../Resources/Contact#x. The page receives obj under the key uiProp. Nothing happens
        /// without a Current session.
        /// </summary>
        public void GoToPage(string page,string param,string uiProp,object obj)
        {
            Application Current = Application.Current;

            HistoryOrientedPageSession session = Current != null ? Current.session : null;

            if (session != null)
            {
                IDictionary<String,object> dictionary = new Dictionary<String,object>();
                dictionary.Add(uiProp, obj);

                session.GoToPage("resx://mceTapiRexv2/mceTapiRexv2.Resources/" + page + "#" + param, dictionary);
            }
        }

		// Go back function
		public void GoBack()
		{
			// Steps back through Current's session history; without a session it only logs to
			// debug output.
			Application Current = Application.Current;
			HistoryOrientedPageSession session = Current != null ? Current.session : null;

			if( session == null )
			{
				// For debug
                Debug.WriteLine( "GoBack" );
			}
			else
			{
				session.BackPage();
			}
		}

        // Image to display in the dialog
        private string DialogIconImagePath
        {
            get
            {
                string dllUserDir = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Galvira\TapiRex", "InstallDir", null) as string;

                if (dllUserDir == null)
                    dllUserDir = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Galvira\TapiRex", "InstallDir", null) as string;

                string imagePath = string.Format("file://{0}\\mceTapiRex.png", dllUserDir);
                return imagePath;
            }
        }

        // This method creates a dialog that is modal and shows for timeout seconds
        public void MessageBox(string text, string caption)
        {
            // Shorthand for a modal dialog that times out after 5 seconds.
            MessageBox(text, caption, 5, true);
        }

        public void MessageBox(string text, string caption, int timeout, bool modal)
        {
            // Without a host environment the dialog becomes a debug line such as "Dialog caption:
            // text", and nothing is shown.
            if (MediaCenterEnvironment == null)
            {
                Debug.WriteLine(string.Format("Dialog {0}: {1}", caption, text));
                return;
            }

            // Shows only an OK button with the add-in icon. The result callback is empty, so how
            // the dialog was dismissed has no effect.
            MediaCenterEnvironment.Dialog(text, caption, new object[] { DialogButtons.Ok }, timeout, modal, DialogIconImagePath, delegate(DialogResult dialogResult)
                                                                                                           {
                                                                                                           });
        }

        /// <summary>
        /// Page size stored in the Options table under calls_per_page, defaulting to "20". It holds
        /// either a number or "all", which Phonecalls.loadCalls treats as no limit.
        /// </summary>
        public string itemsPP
        {
            get 
            {
                return getSetting("calls_per_page","20");
            }

            set
            {
                Debug.WriteLine("Set items per page to"+ value);
                setSetting("calls_per_page", value);
            }
        }

        /// <summary>
        /// Skin name stored under the skin option, with "jdoe" as the default.
        /// </summary>
        public string currStyle
        {
            get
            {
                return getSetting("skin", "jdoe");
            }

            set
            {
                setSetting("skin", value);
            }
        }

        /// <summary>
        /// Builds 16 options: 5 to 50 in steps of 5 (ten values), then 60 to 100 in steps of 10
        /// (five values), then "all". A new Choice is made on every get, with Chosen preset from
        /// the stored itemsPP.
        /// </summary>
        public Choice itemsPPselect
        {
            get
            {
                Choice c = new Choice();
                
                List<string> lChoices = new List<string>();

                for (int i = 1; i <= 10; i++)
                {
                    string item = (i * 5).ToString();

                    lChoices.Add(item);
                }

                for (int i = 6; i <= 10; i++)
                {
                    string item = (i * 10).ToString();

                    lChoices.Add(item);
                }

                lChoices.Add("all");

                c.Options = lChoices;
                c.Chosen = itemsPP;
                
                return c;                
            }            
        }

        /// <summary>
        /// Offers a single skin option; Chosen comes from the stored skin setting.
        /// </summary>
        public Choice styleSelect
        {
            get
            {
                Choice c = new Choice();

                List<string> lChoices = new List<string>();

                string guess = "jdoe";

                lChoices.Add(guess);

                c.Options = lChoices;
                c.Chosen = currStyle;

                return c;
            }
        }        

        private string getSetting(string opt)
        {
            return getSetting(opt, "");
        }

        /// <summary>
        /// Reads one OptionsValue from data.mdb in the install directory. The Jet provider binds
        /// "?" parameters by position, so the parameter name passed to AddWithValue is not what
        /// matches.
        /// </summary>
        private string getSetting(string opt, string sdefault)
        {
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\Galvira\TapiRex");
            string sDir = rk.GetValue("InstallDir").ToString();

            if (sDir != null)
            {

                OleDbConnection conn = new OleDbConnection(
                @"Provider=Microsoft.Jet.OLEDB.4.0;
                Data Source=" + sDir + "data.mdb");

                string dbQuery = "SELECT OptionsValue FROM Options WHERE OptionsName=?";

                conn.Open();
                try
                {
                    OleDbCommand cmd = new OleDbCommand(dbQuery, conn);
                    cmd.Parameters.AddWithValue("@OptionsName", opt);

                    OleDbDataReader dr = cmd.ExecuteReader();

                    // Read's return value is not used; HasRows decides whether a value was found.
                    // When no row matches, sdefault is returned.
                    dr.Read();

                    string rVal = sdefault;

                    if (dr.HasRows)
                        rVal = dr.GetString(0);

                    dr.Close();

                    return rVal;
                }
                finally
                {
                    // The connection is closed even when the query throws; the exception still
                    // reaches the caller.
                    conn.Close();
                }
            }

            return sdefault;
        }

        public string getResString(string resId)
        {
            return getResString(resId, "", "");
        }

        private string getResString(string resId, string str1)
        {
            return getResString(resId, str1, "");
        }

        /// <summary>
        /// Looks up a localized string by numeric ID in langdata.mdb. The install directory comes
        /// from InstallDir and the language column name from LanguageColumn.
        /// </summary>
        public string getResString(string resId, string str1, string str2)
        {
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\Galvira\TapiRex");
            string sDir = rk.GetValue("InstallDir").ToString();            

            if (sDir != null)
            {
                OleDbConnection conn = new OleDbConnection(
                @"Provider=Microsoft.Jet.OLEDB.4.0;
                    Data Source=" + sDir + @"\langdata.mdb");

                // The column name is placed into the SQL text itself because a column cannot be a
                // query parameter. Only the ID value is passed as a parameter.
                string language_column = rk.GetValue("LanguageColumn").ToString();

                string dbQuery =
                      "SELECT " + language_column + ",Native FROM resstrings WHERE ID=?";

                try
                {
                    conn.Open();

                    OleDbCommand cmd = new OleDbCommand(dbQuery, conn);
                    // int.Parse throws for a non-numeric resId. The catch below logs that failure,
                    // and the method returns "".
                    cmd.Parameters.AddWithValue("@ID", int.Parse(resId));

                    OleDbDataReader dr = cmd.ExecuteReader();

                    dr.Read();

                    String result = "";

                    if (dr.HasRows)
                    {                        
                        // A null in the language column falls back to the Native column for that
                        // row.
                        if (dr.IsDBNull(0))
                            result = dr.GetString(1);
                        else
                            result = dr.GetString(0);

                        // Every "%s" is replaced with str1, so "Took %s" with "00:05:00" becomes
                        // "Took 00:05:00".
                        result = result.Replace("%s", str1);                        
                    }
                    else
                        result = "?#" + resId;
                                        
                    dr.Close();                    
                    conn.Close();

                    return result;                    
                }
                catch (Exception ex)
                {
                    // Any failure, including open, query or parse errors, is logged with the ID
                    // and produces "".
                    Utils.ToolsLib.LogStr("getResString(" + resId + "): " + ex.ToString());
                    conn.Close();
                }
            }

            return "";
        }

        #region Contact functions
        public Image getPicture(string guid)
        {
            // Passing the same value as guid and id means a Skype avatar is still tried when the
            // first lookup finds no picture.
            return getPicture(guid, guid);
        }

        /// <summary>
        /// Tries Outlook when DataSource is "1", otherwise the Contacts table. If that finds
        /// nothing, Skype is tried, but only when guid is empty or equal to id. It returns null if
        /// every source misses.
        /// </summary>
        public Image getPicture(string guid, string id)
        {
            if (isOutlookPrimarySource())
            {
                Image pic = GetPictureFromOutlook(guid);

                if (pic != null)
                {
                    return pic;
                }
            }
            else
            {
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\Galvira\TapiRex");
                string sDir = rk.GetValue("InstallDir").ToString();

                OleDbConnection conn = new OleDbConnection(
                @"Provider=Microsoft.Jet.OLEDB.4.0;
                    Data Source=" + sDir + "data.mdb");

                // Excluding null pictures means HasRows already implies there is blob data to
                // write.
                string dbQuery = "SELECT Picture FROM Contacts WHERE ContactGUID=? AND NOT Picture IS NULL";

                conn.Open();
                OleDbCommand cmd = new OleDbCommand(dbQuery, conn);
                cmd.Parameters.AddWithValue("@ContactGUID", guid);

                OleDbDataReader dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    dr.Read(); // Fetch data

                    byte[] BLOBData = new byte[0];
                    BLOBData = (byte[])dr[0];

                    int ArraySize = 0;
                    ArraySize = BLOBData.Length;

                    // The blob is written to the temp directory as <guid>.BMP and loaded by file
                    // URI. It is rewritten on every call rather than reused.
                    string dirPathOnly = Path.GetTempPath() + @"\" + guid + ".BMP";

                    // Create truncates an existing file, so a shorter blob leaves no old bytes.
                    FileStream fs = new FileStream(dirPathOnly, FileMode.Create, FileAccess.Write);
                    fs.Write(BLOBData, 0, ArraySize);
                    fs.Close();
                    dr.Close();
                    conn.Close();

                    Image img = new Image("file://" + dirPathOnly);

                    if (img != null)
                        return img;
                }
                else
                {
                    dr.Close();
                    conn.Close();
                }
            }

            // Example: getPicture("someHandle") has guid == id, so on a miss
            // GetPictureFromSkype("someHandle") runs and a non-empty path becomes the image.
            if (guid == "" || guid == id)
            {
                string skypeImage = GetPictureFromSkype(id);

                if(skypeImage != "")
                    return new Image("file://" + skypeImage);
            }

            return null;
        }

        /// <summary>
        /// Starts or attaches to Outlook through interop and resolves the entry ID in the MAPI
        /// namespace. An item that is not a contact gives null through the as cast, and any COM
        /// exception also yields null.
        /// </summary>
        public Microsoft.Office.Interop.Outlook.ContactItem getOutlookContact(string guid)
        {
            try
            {
                Microsoft.Office.Interop.Outlook.Application app = new Microsoft.Office.Interop.Outlook.Application();
                Microsoft.Office.Interop.Outlook.NameSpace ns = (Microsoft.Office.Interop.Outlook.NameSpace)app.GetNamespace("MAPI");
                Microsoft.Office.Interop.Outlook.ContactItem contact 
                    = ns.GetItemFromID(guid, "") as Microsoft.Office.Interop.Outlook.ContactItem;

                return contact;
            }
            catch
            {
            }

            return null;
        }           

        /// <summary>
        /// The caller supplies the picture. Any exception thrown while building the Contact is
        /// swallowed and null is returned.
        /// </summary>
        public Contact getContactFromOutlook(string guid, Image picture)
        {
            try
            {
                Microsoft.Office.Interop.Outlook.ContactItem contact = getOutlookContact(guid);

                return new Contact(contact, picture);

            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Same as the two-argument form, but the picture comes from GetPictureFromOutlook, which
        /// reuses a cached temp file when one exists.
        /// </summary>
        public Contact getContactFromOutlook(string guid)
        {
            try
            {
                Microsoft.Office.Interop.Outlook.ContactItem contact = getOutlookContact(guid);

                return new Contact(contact, GetPictureFromOutlook(guid));
            }
            catch
            {
            }

            return null;
        }

        public Image BufferOutlookPicture(string entryId)
        {
            return GetPictureFromOutlook(entryId);
        }

        public Image BufferOutlookPicture(Microsoft.Office.Interop.Outlook.ContactItem oContact)
        {
            // The contact's EntryID itself is passed as the save path for the picture attachment.
            return BufferOutlookPicture(oContact, oContact.EntryID);
        }

        /// <summary>
        /// Scans the contact's attachments, indexed from 1 as the COM collection is, for the first
        /// one named ContactPicture.jpg. If that attachment's PathName already exists it is used
        /// directly; otherwise the attachment is saved to sTempFile. A contact without a picture
        /// gives null.
        /// </summary>
        public Image BufferOutlookPicture(Microsoft.Office.Interop.Outlook.ContactItem oContact, string sTempFile)
        {
            if (oContact.HasPicture)
            {
                for (int i = 1; i <= oContact.Attachments.Count; i++)
                {
                    if (oContact.Attachments[i].FileName == "ContactPicture.jpg")
                    {
                        if (File.Exists(oContact.Attachments[i].PathName))
                            return new Image("file://" + oContact.Attachments[i].PathName);

                        oContact.Attachments[i].SaveAsFile(sTempFile);

                        return new Image("file://" + sTempFile);
                    }
                }
            }

            return null;
        }

        public string GetPictureFromSkype(string sUserHandle)
        {

            try
            {
                Utils.ToolsLib.LogStr("GetPictureFromSkype: " + sUserHandle);

                if (sUserHandle.IndexOf(", ") > -1)
                    sUserHandle = sUserHandle.Substring(0, sUserHandle.IndexOf(", "));

                if (sUserHandle.StartsWith("undisclosed_pstn:"))
                    return "";

                // The handle ends up in both the command text and the file name, so it must be one
                // whitespace-free token that is also a valid file name.
                if (!IsSkypeHandleToken(sUserHandle))
                    return "";

                string tmppath = Path.GetTempPath() + @"userimages\";

                if (!Directory.Exists(tmppath))
                    Directory.CreateDirectory(tmppath);

                string path = tmppath + sUserHandle + ".jpg";

                // Removing an old file makes the existence poll below wait for the new avatar
                // rather than finding a stale one.
                if (File.Exists(path))
                    File.Delete(path);

                SKYPE4COMLib.Command cmd = new SKYPE4COMLib.Command();
                cmd.Command = @"GET USER " + sUserHandle + " AVATAR 1 " + path;

                SKYPE4COMLib.Skype skypeCOM = new SKYPE4COMLib.Skype();

                skypeCOM.SendCommand(cmd);

                int wait_count = 0;

                // Polls up to 10 times at 200 ms, about 2 seconds in total, for the client to
                // write the file.
                while (!System.IO.File.Exists(path) && (wait_count < 10))
                {
                    System.Threading.Thread.Sleep(200);
                    wait_count++;
                }

                // If the file never appeared, reading Length throws FileNotFoundException. The
                // catch below turns that into "".
                System.IO.FileInfo f = new System.IO.FileInfo(path);

                // A zero-length file means no avatar was written; it is deleted so a later call
                // starts clean.
                if (f.Length == 0)
                {
                    if (File.Exists(path))
                        File.Delete(path);

                    return "";
                }

                return path;
            }
            catch
            {                
                return "";
            }
        }

        // A handle is used both as a single word of a Skype command and as a file name
        private static bool IsSkypeHandleToken(string sUserHandle)
        {
            // GetInvalidFileNameChars includes path separators, so a handle cannot point outside
            // the userimages folder.
            if (sUserHandle.IndexOfAny(Path.GetInvalidFileNameChars()) > -1)
                return false;

            foreach (char ch in sUserHandle)
            {
                if (char.IsWhiteSpace(ch))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the first Contacts row for the GUID and builds the Contact while the reader is
        /// still positioned on that row, which is why dr.Close comes after the constructor. No row
        /// gives null.
        /// </summary>
        public Contact getContactFromDatabase(string guid, Image picture)
        {
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\Galvira\TapiRex");
            string sDir = rk.GetValue("InstallDir").ToString();

            OleDbConnection conn = new OleDbConnection(
            @"Provider=Microsoft.Jet.OLEDB.4.0;
                Data Source=" + sDir + "data.mdb");

            string dbQuery = "SELECT * FROM Contacts WHERE ContactGUID=? ";

            conn.Open();
            OleDbCommand cmd = new OleDbCommand(dbQuery, conn);
            cmd.Parameters.AddWithValue("@ContactGUID", guid);

            OleDbDataReader dr = cmd.ExecuteReader();

            if (dr.HasRows)
            {

                dr.Read();

                Contact c = new Contact(dr, picture);

                dr.Close();
                conn.Close();

                return c;
            }
            else
            {                
                dr.Close();
                conn.Close();
                return null;
            }            
        }

        /// <summary>
        /// Same query as the overload above, but the Contact is built without a picture.
        /// </summary>
        public Contact getContactFromDatabase(string guid)
        {
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\Galvira\TapiRex");
            string sDir = rk.GetValue("InstallDir").ToString();

            OleDbConnection conn = new OleDbConnection(
            @"Provider=Microsoft.Jet.OLEDB.4.0;
                Data Source=" + sDir + "data.mdb");

            string dbQuery = "SELECT * FROM Contacts WHERE ContactGUID=? ";

            conn.Open();
            OleDbCommand cmd = new OleDbCommand(dbQuery, conn);
            cmd.Parameters.AddWithValue("@ContactGUID", guid);

            OleDbDataReader dr = cmd.ExecuteReader();

            if (dr.HasRows)
            {
                dr.Read();

                Contact c = new Contact(dr);

                dr.Close();
                conn.Close();                

                return c;
            }
            else
            {
                dr.Close();
                conn.Close();
                return null;
            }
        }

        /// <summary>
        /// Outlook pictures are cached in the temp directory as &lt;guid&gt;.jpg. An existing file
        /// is reused without contacting Outlook; otherwise BufferOutlookPicture saves the
        /// attachment there.
        /// </summary>
        private Image GetPictureFromOutlook(string guid)
        {
            string dirPathOnly = Path.GetTempPath() + @"\" + guid + ".jpg";
            if (File.Exists(dirPathOnly))
            {
                return new Image("file://" + dirPathOnly);
            }
            else
            {
                try
                {
                    Microsoft.Office.Interop.Outlook.ContactItem contact = getOutlookContact(guid);

                    if (contact != null)
                        return BufferOutlookPicture(contact, dirPathOnly);
                }
                catch
                {
                }
            }

            return null;
        }

        #region Skype Related Methods

        /// <summary>
        /// Builds a Contact from whatever getSkypeUser returns, which may be null.
        /// </summary>
        public Contact getContactFromSkype(string sUserHandle)
        {
            SKYPE4COMLib.User su = getSkypeUser(sUserHandle);

            return new Contact(su);
        }

        /// <summary>
        /// Applies the same ", " trimming and undisclosed_pstn: rejection as GetPictureFromSkype,
        /// then fetches the user through get_User. Any exception gives null.
        /// </summary>
        public SKYPE4COMLib.User getSkypeUser(string sUserHandle)
        {
            try
            {
                if (sUserHandle.IndexOf(", ") > -1)
                    sUserHandle = sUserHandle.Substring(0, sUserHandle.IndexOf(", "));

                if (sUserHandle.StartsWith("undisclosed_pstn:"))
                    return null;

                SKYPE4COMLib.Command cmd = new SKYPE4COMLib.Command();
                cmd.Command = @"GET USER " + sUserHandle;

                SKYPE4COMLib.Skype skypeCOM = new SKYPE4COMLib.Skype();

                SKYPE4COMLib.User su = skypeCOM.get_User(sUserHandle);

                return su;
            }
            catch
            {
            }

            return null;
        }

        #endregion

        #endregion

        #region Options
        /// <summary>
        /// Writes by updating first and inserting only when no row changed. Jet binds "?" by
        /// position, so UPDATE adds the value before the name, while INSERT adds the name first to
        /// match the Options column order.
        /// </summary>
        private void setSetting(string opt, string val)
        {
            
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\Galvira\TapiRex");
            string sDir = rk.GetValue("InstallDir").ToString();

            Debug.WriteLine("setSetting: option = " +opt+" value : "+ val);

            // An empty option name or value is not written; only a debug line is emitted.
            if (sDir != null && opt!="" && val!="")
            {
                
                OleDbConnection conn = new OleDbConnection(
                @"Provider=Microsoft.Jet.OLEDB.4.0;
                    Data Source=" + sDir + "data.mdb");
                                
                string dbQuery = "UPDATE Options SET OptionsValue=? WHERE OptionsName=?";

                conn.Open();
                try
                {
                    OleDbCommand cmd = new OleDbCommand(dbQuery, conn);
                    cmd.Parameters.AddWithValue("@OptionsValue", val);
                    cmd.Parameters.AddWithValue("@OptionsName", opt);

                    int rows = cmd.ExecuteNonQuery();

                    if(rows == 0)
                    {
                        dbQuery = "INSERT into Options values (? , ?)";

                        cmd = new OleDbCommand(dbQuery, conn);
                        cmd.Parameters.AddWithValue("@OptionsName", opt);
                        cmd.Parameters.AddWithValue("@OptionsValue", val);
                        rows = cmd.ExecuteNonQuery();
                    }
                }
                finally
                {
                    conn.Close();                
                }
            }
            else
            {
                Debug.WriteLine("Could not update setting");
            }
        }
        #endregion
    }
}
