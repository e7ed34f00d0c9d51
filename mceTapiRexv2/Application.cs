/*
 * Central model object of the add-in. It holds the Media Center page session and host, moves
 * between resource pages and shows dialogs. It also reads settings, localized strings, contacts,
 * call records and contact pictures. Settings live in an Options table in data.mdb and strings in
 * a resstrings table in langdata.mdb, both found through an InstallDir registry value. Registry
 * values read once and cached decide whether contacts and pictures come from the Outlook store
 * through Redemption or from the Contacts table. Each instance built with a host replaces Current,
 * and most navigation goes through Current's session rather than the calling instance's own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;
using Microsoft.MediaCenter.UI;

using mceTapiRexv2.Utils;

using System.Data.OleDb;
using System.IO;
using System.Data;
using SKYPE4COMLib;
using Redemption;
using Microsoft.Win32;

namespace mceTapiRexv2
{
    /// <summary>
    /// Class that serves as the top-level object.
    /// </summary>
    public class Application : ModelItem
    {
        /// <summary>
        /// DataSource registry value as read by lookupPrimarySource; null until the first lookup,
        /// then cached for the life of this object.
        /// </summary>
        public string primarySource;
        /// <summary>
        /// DisableOutlook registry value as read by lookupIgnoreOutlook; null until the first
        /// lookup, then cached.
        /// </summary>
        public string ignoreOutlook;

        /// <summary>
        /// Created on first use of TapiRexApplication and reused afterwards.
        /// </summary>
        private TapiRex.Application tRexApplication = null;
        private static Application singleApplicationInstance = null;

        HistoryOrientedPageSession session;
        AddInHost host;

        /// <summary>
        /// Leaves session and host null: GoToStartPage and MessageBox then only write debug output,
        /// and Current keeps pointing at the hosted instance.
        /// </summary>
        public Application() : this(null, null)
        {

        }
        private Choice iPPChoice = new Choice();

        public Application(HistoryOrientedPageSession session, AddInHost host)
        {
            this.session = session;
            this.host = host;

            // Only a hosted instance becomes Current, so objects made with the parameterless
            // constructor never replace the one Plugin.Launch builds.
            if( host != null)singleApplicationInstance=this;
        }

        public TapiRex.Application TapiRexApplication
        {
            get
            {
                // Created lazily through the helper on first access, so later reads return the
                // same object.
                if (tRexApplication == null)
                {
                    TapiRex.Helper oHelper = new TapiRex.HelperClass();
                    tRexApplication = oHelper.GetApplication;
                }

                return tRexApplication;
            }
        }

        public void GoToUrl(string url)
        {
            // Goes through Current rather than this instance, so it also works from an unhosted
            // instance as long as a hosted one exists; otherwise the URL is only logged.
            MediaCenterEnvironment mce = Application.Current != null ? Application.Current.MediaCenterEnvironment : null;
            if ( mce != null) mce.NavigateToPage(PageId.ExtensibilityUrl, url); else ToolsLib.LogStr("GoToUrl failed : " + url);
        }
        
        public static Application Current
        {
            get
            {
                return singleApplicationInstance;
            }
        }
        public MediaCenterEnvironment MediaCenterEnvironment
        {
            get
            {
                // Null for unhosted instances; MessageBox uses that to fall back to debug output.
                if (host == null) return null;
                return host.MediaCenterEnvironment;
            }
        }
        ////////// navigation
        public void GoToStartPage()
        {
            Dictionary<string, object> propertyBag = new Dictionary<string, object>();
            propertyBag["Application"] = this;

            // Uses this instance's own session, so an unhosted instance only writes a debug line.
            if (session != null)
            {
                session.GoToPage("resx://mceTapiRexv2/mceTapiRexv2.Resources/Default");
            }
            else
            {
                Debug.WriteLine("GoToStartPage");
            }
        }

        public string lookupPrimarySource()
        {
            // Read from the registry once, defaulting to "0" when the value is missing; later
            // registry changes are not seen by this instance.
            if ( primarySource == null )
            {
                primarySource = RegistryUtil.ReadFromRegistry(Registry.LocalMachine, @"SOFTWARE\Galvira\TapiRex\Options", "DataSource", "0");
            }
            return primarySource;
        }

        public string lookupIgnoreOutlook()
        {
            if (ignoreOutlook == null)
            {
                ignoreOutlook = RegistryUtil.ReadFromRegistry(Registry.LocalMachine, @"SOFTWARE\Galvira\TapiRex\Options", "DisableOutlook", "0");
            }
            return ignoreOutlook;
        }

        public bool useSkype()
        {
            Process[] processes = Process.GetProcessesByName("Skype");
            return false;
        }

        public bool isOutlookPrimarySource()
        {
            // Example: DataSource "2" with DisableOutlook "1" gives false, so picture and contact
            // lookups take the database branch.
            return ( lookupPrimarySource() == "2" && lookupIgnoreOutlook() != "1"  );
        }

        public bool isDatabasePrimarySource()
        {
            // With DataSource "0" neither this nor isOutlookPrimarySource is true; getPicture
            // still uses its database branch, which serves every non-Outlook case.
            return (lookupPrimarySource() == "1");
        }

        public void GoToPage(string page)
        {
            // Uses Current's session, so any instance can navigate once a hosted one exists; with
            // none the call does nothing.
            HistoryOrientedPageSession t = Application.Current != null ? Application.Current.session : null;
            if (t != null)
            {
                // page names a resource under mceTapiRexv2.Resources; "Default" gives the same
                // address GoToStartPage opens.
                t.GoToPage("resx://mceTapiRexv2/mceTapiRexv2.Resources/" + page);
            }
        }

        public void GoToPage(string page,string param,string uiProp, object obj)
        {

            IDictionary<string, object> propertyBag = new Dictionary<string, object>();
            // The object is handed to the new page under the key uiProp; a duplicate key cannot
            // occur because the bag is new.
            propertyBag.Add(uiProp, obj);

            HistoryOrientedPageSession t = Application.Current != null ? Application.Current.session : null;
            if (t != null)
            {
                // A non-blank param becomes a fragment, the UI of the page: page "Contacts" with param
                // "ContactDetails" opens ".../Contacts#ContactDetails". A blank one adds nothing.
                param = param.Trim() != "" ? "#" + param : "";
                t.GoToPage("resx://mceTapiRexv2/mceTapiRexv2.Resources/" + page + param, propertyBag);
            }
        }

        public void GoBack()
        {
            // Steps back in Current's page history; without a hosted Current only a debug line is
            // written.
            HistoryOrientedPageSession t = Application.Current != null ? Application.Current.session : null;
            if (t == null)
            {
                Debug.WriteLine("GoBack");
            }
            else t.BackPage();
        }

        private string DialogIconImagePath
        {
            get
            {
                // Builds a file URL to the icon in the install directory; when InstallDir is
                // missing the directory part of the URL is empty.
                string path = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Galvira\\TapiRex", "InstallDir", null) as string;

                if (path == null) path = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Galvira\\TapiRex", "InstallDir", null) as string;

                return String.Format("file://{0}\\mceTapiRex.png", path);
            }
        }

        public void MessageBox(string text, string caption)
        {
            // Defaults to a 5-second timeout and a modal dialog.
            this.MessageBox(text, caption, 5, true);
        }

        public void MessageBox(string text, string caption, int timeout, bool modal)
        {
            // Without a Media Center environment the text goes to debug output instead of a
            // dialog.
            if (MediaCenterEnvironment == null)
            {
                Debug.WriteLine(string.Format("Dialog {0}: {1}", caption, text));
                return;
            }
            // Shows a single OK button; the callback ignores the result, so the dialog only
            // informs.
            MediaCenterEnvironment.Dialog(
                text,
                caption,
                 new object[] {DialogButtons.Ok},
                timeout,
                modal,
                DialogIconImagePath,
                delegate(DialogResult dialogResult)
                {
                }
                );

        }

        /// <summary>
        /// Page size for the call list, stored as text under calls_per_page in Options; "20" when
        /// the option is absent. It may hold "all", which itemsPPselect offers.
        /// </summary>
        public string itemsPP
        {
            get
            {
                return getSetting("calls_per_page", "20");
            }
            set
            {
                Debug.WriteLine("Set items per page to" + value);
                setSetting("calls_per_page", value);
            }
        }
        public string currStyle
        {
            get
            {
                // Skin name stored under skin in Options, "jsmith" when absent.
                return getSetting("skin", "jsmith");
            }
            set
            {
                setSetting("skin", value);
            }
        }

        public Choice itemsPPselect
        {
            get
            {
                // Each read builds a new Choice with 16 options: 5 to 50 in steps of 5, 60 to 100
                // in steps of 10, then "all", with the stored page size preselected.
                Choice ch = new Choice();

                List<string> nums = new List<string>();
                for (int i = 1; i <= 10; i++)
                {
                    nums.Add((i * 5).ToString());
                }
                for (int i = 6; i <= 10; i++)
                {
                    nums.Add((i * 10).ToString());
                }
                nums.Add("all");

                ch.Options = nums;
                ch.Chosen = itemsPP;

                return ch;
            }

        }

        public Choice styleSelect
        {
            get
            {
                // Offers a single skin; the stored skin is preselected.
                Choice ch = new Choice();

                List<string> skins = new List<string>();
                skins.Add("jsmith");

                ch.Options = skins;
                ch.Chosen = currStyle;

                return ch;
            }

        }


        private string getSetting(string opt)
        {
            // Missing options read as an empty string.
            return getSetting(opt, "");
        }

        /// <summary>
        /// Gets a single opt val from the options table.
        /// </summary>
        private string getSetting(string opt, string sdefault)
        {
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\Galvira\TapiRex");
            // InstallDir is joined straight to data.mdb, so the stored directory must end with a
            // path separator.
            string path = rk.GetValue("InstallDir").ToString();
            if (path != null)
            {

                OleDbConnection cn = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;
                Data Source=" + path + @"data.mdb");

                // OLE DB parameters are positional, so the single ? takes the first added
                // parameter whatever its name.
                string selectQuery = @"SELECT OptionsValue FROM Options WHERE OptionsName=?";

                //command object
                cn.Open();
                try
                {
                    OleDbCommand cmd = new OleDbCommand(selectQuery, cn);
                    cmd.Parameters.AddWithValue("@opt", opt);

                    OleDbDataReader dr = cmd.ExecuteReader();

                    // Only the first matching row is read; with no row the caller's default is
                    // returned.
                    dr.Read();
                    string result = sdefault;
                    if (dr.HasRows) result = dr.GetString(0);
                    dr.Close();

                    return result;
                }
                finally
                {
                    // Closes the connection whether or not the query throws; any exception still
                    // reaches the caller.
                    cn.Close();
                }
            }
            else return sdefault;
        }


        /// <summary>
        /// Looks up a string resource in the res db from an id.
        /// </summary>
        /// <param name="resId">String resource id.</param>
        /// <returns>An application-specific string (stored in res db and accessable by id)</returns>
        public string getResString(string resId)
        {
            return getResString(resId, "", "");
        }

        public string getResString(string resId, string str1)
        {
            return getResString(resId, str1, "");
        }

        public string getResString(string resId, string str1, string str2)
        {
            int intResId;
            // Ids that are not integers come back unchanged, e.g. "abc" returns "abc", so literal
            // text can pass through the same call.
            if (!Int32.TryParse(resId, out intResId))
                return resId;

            // Reads the mceTapiRexv2 registry key, not the one getSetting uses, for both the
            // install directory and the language column.
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\Galvira\mceTapiRexv2");
           string path = rk.GetValue("InstallDir").ToString();
            if (path != null)
            {
                OleDbConnection cn = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;
                    Data Source=" + path + @"langdata.mdb");

                // LanguageColumn names the column with the current language's text; the Native
                // column is read alongside as the fallback.
                string lang = rk.GetValue("LanguageColumn").ToString(); 

                string selectQuery = @"SELECT " + lang + @",Native FROM resstrings WHERE ID=" + resId;

                //command object
                try
                {
                    cn.Open();
                    OleDbCommand cmd = new OleDbCommand(selectQuery, cn);

                    OleDbDataReader dr = cmd.ExecuteReader();

                    dr.Read();
                    string res = "";
                    // A missing row yields "?#" plus the id, e.g. "?#866", which marks the gap on
                    // screen.
                    if (dr.HasRows)
                    {
                        // A null cell in the language column falls back to the Native column, so
                        // an untranslated string still shows.
                        if (dr.IsDBNull(0)) res = dr.GetString(1);
                        else res = dr.GetString(0);

                        // Every "%s" is replaced by str1, e.g. stored text "%s min" with str1 "5"
                        // gives "5 min".
                        res = res.Replace("%s",str1);

                    }
                    else res = "?#" + resId;

                    dr.Close();
                    cn.Close();
                    return res;
                }
                catch (Exception ex)
                {
                    // Any failure, such as an unknown column name, is logged and the raw id is
                    // returned.
                    ToolsLib.LogStr("getResString(" + resId + "): " + ex.ToString());
                    cn.Close();
                    return resId;
                }
            }
            else return "";
        }

        /// <summary>
        /// get a image by contact guid
        /// </summary>
        /// <param name="guid">contact guid</param>
        /// <returns>image</returns>
        public Image getPicture(string guid)
        {
            // Passes the guid as the id too, so the guid == id test for the Skype fallback holds.
            return getPicture(guid, guid);
        }
        public string getPicturePath( string guid, string id )
        {
            // Returns the temp file name getPicture uses for a contact's picture, without reading
            // the file. An Outlook picture gives the .jpg name once GetPictureFromOutlook finds
            // one. A Contacts row with a picture gives the .BMP name, which exists on disk only
            // after getPicture has written it. Null when no source has a picture.
            if( isOutlookPrimarySource()) {
                Image outlookPic = GetPictureFromOutlook(guid);
                if( outlookPic != null)
                    return Path.GetTempPath() + "\\" + guid + ".jpg";
            } else {
                // read the picture from the database
                connectDB DB = new connectDB();
                // Single quotes in the guid are doubled so the value stays inside the SQL string
                // literal.
                string selectQuery = @"SELECT Picture FROM Contacts WHERE ContactGUID='" + guid.Replace("'", "''") + @"' AND NOT Picture IS NULL";

                //fire the query
                DataSet dset = DB.SelectQuery(selectQuery);

                //store the resulting data as a datatable
                DataTable dtbl = dset.Tables[0];

                if (dtbl.Rows.Count > 0)
                {
                    return Path.GetTempPath() + "\\" + guid + ".BMP";
                }
            }

            // The Skype fallback is only tried when the guid is empty or equal to the id, i.e.
            // when there is no separate contact key.
            if (useSkype() && (guid == "" || ( guid == id ) ) )
            {
                return GetPictureFromSkype(id);
            }
            return null;
        
        }

        public Image getPicture(string guid, string id)
        {
            if (isOutlookPrimarySource()) {
                // An Outlook contact without a picture skips the database and goes straight to the
                // Skype check.
                Image outlookPic = GetPictureFromOutlook(guid);
                if( outlookPic != null)
                    return outlookPic;
            } else {

            // read the picture from the database
            connectDB DB = new connectDB();
            string selectQuery = @"SELECT Picture FROM Contacts WHERE ContactGUID='" + guid.Replace("'", "''") + @"' AND NOT Picture IS NULL";

            //fire the query
            DataSet dset = DB.SelectQuery(selectQuery);

            //store the resulting data as a datatable
            DataTable dtbl = dset.Tables[0];

            if (dtbl.Rows.Count > 0)
            {

                DataRow DataRw = dtbl.Rows[0];
                byte[] file = (byte[])DataRw["Picture"];


                // UBound + 1 is the array length, so the whole Picture blob is written.
                int UBound = file.GetUpperBound(0);

                string filepath = Path.GetTempPath() + "\\" + guid + ".BMP";

                // FileMode.Create overwrites any earlier file for this guid, so each call
                // refreshes the cached copy.
                FileStream ss = new FileStream(filepath, FileMode.Create, FileAccess.Write);
                ss.Write(file, 0, UBound + 1);



                ss.Close();

                Image final = new Image("file://" + filepath);
                if (final != null) return final;
            }
            }
            if (useSkype() && (guid == "" || (guid == id))) {
            

                // GetPictureFromSkype signals failure with an empty string, not null.
                string tmp = GetPictureFromSkype(id);
                if (tmp != "")
                {
                    return new Image("file://" +tmp);
                }
            }
            return null;
        }

        public Redemption.RDOContactItem getOutlookContact(string guid)
        {
 
            // Null, empty and brace-containing ids are rejected before any session is opened.
            if (guid == null || guid == "" || guid.Contains("{")) return null;
            else
            {
                try
                {
                    // Each lookup opens its own Redemption session and logs on.
                    RDOSession oSession = new RDOSession();
                    oSession.Logon("", "", false, false, false, false);
                    RDOFolder oFolder = (RDOFolder)oSession.GetDefaultFolder(rdoDefaultFolders.olFolderContacts);
                    // Filters the contacts folder on message class and entry ID; Items is 1-based,
                    // so Item(1) is the first match.
                    RDOItems items = oFolder.Items.Restrict("SELECT * FROM Folder WHERE  MessageClass='IPM.Contact' AND EntryID='" + guid.Replace("'", "''") + "'");
                    if (items.Count > 0)
                    {
                        return (RDOContactItem)items.Item(1);
                    }


                }
                catch (Exception exc) { Debug.WriteLine(exc.Message); ToolsLib.LogStr(exc.Message); }
                // Reached when nothing matches or after an error has been logged.
                return null;
            }
        }

        public Contact getContactFromOutlook(string guid, Image picture)
        {
            // Any exception while building the contact yields null.
            try
            {
                Redemption.RDOContactItem oContact = getOutlookContact(guid);
                return new Contact(oContact, picture);

            }
            catch { return null; }
        }
        public Contact getContactFromOutlook(string guid)
        {
            try
            {
                Redemption.RDOContactItem oContact = getOutlookContact(guid);
                return new Contact(oContact, GetPictureFromOutlook(guid));

            }
            catch { return null; }
        }

        public Image BufferOutlookPicture(string entryId)
        {
            // Goes through GetPictureFromOutlook, so a cached temp file is used before the store
            // is opened.
            return GetPictureFromOutlook(entryId);
        }
        public Image BufferOutlookPicture(Redemption.RDOContactItem oContact)
        {
            // The temp name uses the EntryID, the same name GetPictureFromOutlook checks, so later
            // lookups hit the cached file.
            string sTempFile = System.IO.Path.GetTempPath() + "\\" + oContact.EntryID + ".jpg";
            return BufferOutlookPicture(oContact, sTempFile);
        }

        public Image BufferOutlookPicture(Redemption.RDOContactItem oContact, string sTempFile)
        {
          
            if (oContact.HasPicture)
            {
                
                // Attachment indexes run from 1 to Count.
                for (int i = 1; i <= oContact.Attachments.Count; i++)
                {

                    if (oContact.Attachments.Item(i).FileName == "ContactPicture.jpg")
                    {
                        
                        // If the attachment already has a file on disk, that file is shown and
                        // nothing is written to sTempFile.
                        if (System.IO.File.Exists(oContact.Attachments.Item(i).PathName))
                        {
                            return new Image("file://" + oContact.Attachments.Item(i).PathName);
                        }

                        oContact.Attachments[i].SaveAsFile(sTempFile);
                        return new Image("file://" + sTempFile);
                    }
                }
                
            }
            // Null when the contact has no picture or no attachment named ContactPicture.jpg.
            return null;
        }



        public string GetPictureFromSkype(string sUserHandle)
        {
      
            try
            {
                ToolsLib.LogStr("GetPictureFromSkype: " + sUserHandle);

                // Anything after the first ", " is cut off, e.g. "alice, Alice Smith" becomes
                // "alice".
                if(sUserHandle.IndexOf(", " ) > -1 ) sUserHandle = sUserHandle.Substring( 0, sUserHandle.IndexOf(", " ) );
                // Handles with this prefix have no avatar to fetch.
                if (sUserHandle.StartsWith("undisclosed_pstn:")) return "";

                // Avatars are cached per handle in a userimages folder under the temp path,
                // created on first use.
                string path = System.IO.Path.GetTempPath() + "userimages\\";

                if (!Directory.Exists(path))
                    System.IO.Directory.CreateDirectory(path);
                string sFullPath = path + sUserHandle + ".jpg";

                // A cached avatar is reused without asking Skype again.
                if (System.IO.File.Exists(sFullPath)) return sFullPath;


                Command cmd = new CommandClass();

                // Skype API command asking the client to save avatar 1 of the user to sFullPath.
                cmd.Command = "GET USER " + sUserHandle + " AVATAR 1 " + sFullPath;
                Skype s = new SkypeClass();
                s.SendCommand(cmd);

                int i = 0;
                // Polls up to 10 times at 200 ms, about 2 seconds, for the client to write the
                // file.
                while (!System.IO.File.Exists(sFullPath) && ( i < 10 ) )
                {
                    System.Threading.Thread.Sleep(200);
                    i ++;
                }

                // If the file never appeared, reading Length throws and the catch returns ""; a
                // zero-length file is deleted so the next call asks again.
                System.IO.FileInfo oFile = new System.IO.FileInfo(sFullPath);
                if (oFile.Length == 0)
                {
                    // empty pic
                    if (System.IO.File.Exists(sFullPath)) System.IO.File.Delete(sFullPath);
                    return "";
                }

                return sFullPath;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
                return "";
            }

        }

        public Contact getContactFromDatabase(string guid, Image picture)
        {

            connectDB DB = new connectDB();
            // Single quotes are doubled; only the first matching row is used, and the given
            // picture is passed through unchanged.
            string sSelectQuery = "SELECT * FROM Contacts WHERE ContactGUID='" + guid.Replace("'", "''") + "' ";
            DataSet dSet = DB.SelectQuery(sSelectQuery);
            DataTable dtSet = dSet.Tables[0];
            if (dtSet.Rows.Count > 0)
            {
                return new Contact(dtSet.Rows[0], picture);
            }
            return null;
        }
        public Contact getContactFromDatabase(string guid)
        {

            connectDB DB = new connectDB();
            // Same lookup as the overload above, but the Contact is built without a picture.
            string sSelectQuery = "SELECT * FROM Contacts WHERE ContactGUID='" + guid.Replace("'", "''") + "' ";
            DataSet dSet = DB.SelectQuery(sSelectQuery);
            DataTable dtSet = dSet.Tables[0];
            if (dtSet.Rows.Count > 0)
            {
                return new Contact(dtSet.Rows[0]);
            }
            return null;
        }

        private Image GetPictureFromOutlook(string guid)
        {
            // gets the picture from the buffer directory of the temp folder
            string sTempFile = System.IO.Path.GetTempPath() + "\\" + guid + ".jpg";
            // The temp copy is used first, so a picture changed in Outlook is not read again while
            // this file exists.
            if (System.IO.File.Exists(sTempFile))
                return new Image("file://" + sTempFile);

            // gets the contact
            RDOContactItem oContact;
            try
            {
                oContact = getOutlookContact(guid);
                if (oContact != null)
                    return BufferOutlookPicture(oContact, sTempFile);


            }
            catch { }

            // Null when the contact is missing, has no picture, or any step throws.
            return null;
        }


        public Contact getContactFromSkype(string sUserHandle)
        {
            User oUser = getSkypeUser(sUserHandle);
            // Null when the handle is rejected or the lookup fails.
            if (oUser == null) return null;
            return new Contact(oUser);
        }

        public User getSkypeUser(string sUserHandle)
        {
            try
            {
                // Same handle trimming and hidden-number rule as GetPictureFromSkype.
                if(sUserHandle.IndexOf(", " ) > -1 ) sUserHandle = sUserHandle.Substring( 0, sUserHandle.IndexOf(", " ) );
                if (sUserHandle.StartsWith("undisclosed_pstn:")) return null;
                Command cmd = new CommandClass();
                cmd.Command = "GET USER " + sUserHandle;
                Skype s = new SkypeClass();
                // The user is read through the Skype object's User indexer; any exception gives
                // null.
                User oUser = s.User[sUserHandle];

                return oUser;
            }
            catch {
                return null;
            }

        }

        private void setSetting(string opt, string val)
        {


            RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\Galvira\TapiRex");
            string path = rk.GetValue("InstallDir").ToString();
            Debug.WriteLine("setSetting: option = " + opt + " value : " + val);
            // An empty option name or value is never written, so a setting cannot be set to blank
            // this way.
            if (path != null && opt != "" && val != "")
            {

                OleDbConnection cn = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;
                    Data Source=" + path + @"data.mdb");




                // Parameters are positional: val fills the first ? and opt the second, matching
                // the order added below.
                string selectQuery = @"UPDATE Options SET OptionsValue=? WHERE OptionsName=?";

                //command object
                cn.Open();
                try
                {
                    OleDbCommand cmd = new OleDbCommand(selectQuery, cn);
                    cmd.Parameters.AddWithValue("@val", val);
                    cmd.Parameters.AddWithValue("@opt", opt);

                    int result = cmd.ExecuteNonQuery();

                    // Zero updated rows means the option does not exist yet. The insert names no
                    // columns, so Options must have the name and value columns in that order.
                    if (result == 0)
                    {
                        // no row updated, add the setting
                        selectQuery = @"INSERT into Options values (?, ?)";
                        cmd = new OleDbCommand(selectQuery, cn);
                        cmd.Parameters.AddWithValue("@opt", opt);
                        cmd.Parameters.AddWithValue("@val", val);

                        result = cmd.ExecuteNonQuery();

                    }
                }
                finally
                {
                    // The connection is closed even if either statement throws.
                    cn.Close();
                }




            }
            else
            {
                Debug.WriteLine("Could not update setting");
            }

        }
        public void showMessageBox(string title, string message)
        {
            // Unlike MessageBox, takes the title first and the message second.
            showMessageBox(title, message, DialogButtons.Ok);
        }

        public void showMessageBox(string title, string message, object buttons)
        {
            // Uses AddInHost.Current instead of the stored host, with a 40-second modal dialog;
            // buttons must be a DialogButtons value or the cast throws.
            AddInHost.Current.MediaCenterEnvironment.Dialog
              (message, title,
                  (DialogButtons)buttons, 40, true);
        }

        public CallMember getCaller(int id)
        {
            // Index 2 is CallerID, 3 CallerName and 9 CallerGUID in this column list.
            string selectQuery = @"SELECT  CallDate,CallEnd,CallerID,CallerName,CalledName,Incoming,Answered, New,CalledID,CallerGUID,CalledGUID FROM Calls WHERE CallID=" + id.ToString();

            connectDB DB = new connectDB();

            DataSet dset = DB.SelectQuery(selectQuery);

            DataTable dtbl = dset.Tables[0];
            if( dtbl != null && dtbl.Rows.Count > 0 ) {
                DataRow dr = dtbl.Rows[0];
                // Builds the caller the same way Phonecall builds its Caller: name, id, guid and
                // true.
                return new CallMember(dr[3].ToString(), dr[2].ToString(), dr[9].ToString(), true);

            }
            return null;
        }

        public Phonecall getPhonecall(int id)
        {
            // The column order must match the indexes the Phonecall constructor reads.
            string selectQuery = @"SELECT  CallDate,CallEnd,CallerID,CallerName,CalledName,Incoming,Answered, New,CalledID,CallerGUID,CalledGUID FROM Calls WHERE CallID=" + id.ToString();

            connectDB DB = new connectDB();

            DataSet dset = DB.SelectQuery(selectQuery);

            DataTable dtbl = dset.Tables[0];
            if (dtbl != null && dtbl.Rows.Count > 0)
            {
                DataRow dr = dtbl.Rows[0];
                return new Phonecall(dr);

            }
            return null;
        }
    }
}
