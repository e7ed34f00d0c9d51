// Stand-in for Redemption (RDO), the library the add-in reads Outlook's contacts folder with. One
// contacts folder per process, filled by the caller through Items.Add; Restrict evaluates the
// add-in's SQL (SELECT * FROM Folder [WHERE ...] [ORDER BY ...]) on the items through
// DataTable.Select. Items and attachments are 1-based.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Redemption
{
    public enum rdoDefaultFolders { olFolderContacts = 10 }

    [ComImport, Guid("5A3E1C52-8F0B-4D63-9C1E-6F1A2B3C4D03"), CoClass(typeof(RDOSessionClass))]
    public interface RDOSession
    {
        void Logon(object profileName, object password, object showDialog, object newSession, object parentWindowHandle, object noMailIntegration);
        RDOFolder GetDefaultFolder(rdoDefaultFolders folderType);
    }

    public class RDOSessionClass : RDOSession
    {
        static readonly RDOFolder contacts = new RDOFolder();
        bool loggedOn;

        public void Logon(object profileName, object password, object showDialog, object newSession, object parentWindowHandle, object noMailIntegration)
        {
            // Every argument is ignored and the logon always succeeds, where Redemption logs on to
            // a MAPI profile and can fail.
            loggedOn = true;
        }

        public RDOFolder GetDefaultFolder(rdoDefaultFolders folderType)
        {
            if (!loggedOn) throw new InvalidOperationException("Not logged on.");
            // folderType is ignored, where Redemption returns the default folder of the type asked
            // for.
            return contacts;
        }
    }

    public class RDOFolder
    {
        public RDOFolder()
        {
            Items = new RDOItems(new List<RDOContactItem>());
        }

        public RDOItems Items { get; private set; }
    }

    public class RDOItems
    {
        static readonly Regex query = new Regex(@"^\s*SELECT\s+\*\s+FROM\s+Folder\b(?:\s*WHERE\s+(.*?))?\s*(?:\bORDER\s+BY\s+(.*?))?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex identifier = new Regex(@"\b[A-Za-z_][A-Za-z0-9_]*\b");
        static readonly string[] keywords = { "AND", "OR", "NOT", "LIKE", "IS", "NULL", "IN", "ASC", "DESC", "TRUE", "FALSE" };
        readonly List<RDOContactItem> items;

        internal RDOItems(List<RDOContactItem> items)
        {
            this.items = items;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public object Item(object index)
        {
            int i = Convert.ToInt32(index);
            return i >= 1 && i <= items.Count ? items[i - 1] : null;
        }

        /// <summary>Adds a new item of the message class (IPM.Contact) to the folder and returns it.</summary>
        public RDOContactItem Add(object messageClass)
        {
            RDOContactItem item = new RDOContactItem(this);
            item.set_Fields("MessageClass", messageClass == null ? "IPM.Contact" : messageClass.ToString());
            // The item joins the folder at once, where a new Redemption item is stored only when
            // it is saved.
            items.Add(item);
            return item;
        }

        internal void Remove(RDOContactItem item)
        {
            items.Remove(item);
        }

        public RDOItems Restrict(string sql)
        {
            Match m = query.Match(sql);
            if (!m.Success) throw new ArgumentException("Unsupported query: " + sql);
            string where = m.Groups[1].Value, orderBy = m.Groups[2].Value;

            DataTable table = new DataTable();
            table.Columns.Add("__index", typeof(int));
            // Every field named in the query becomes a string column, so comparisons and ORDER BY
            // go by text, and '10' sorts before '9', unlike Redemption's comparisons by property
            // type.
            foreach (Match name in identifier.Matches(Regex.Replace(where + " " + orderBy, "'[^']*'", "")))
                if (Array.IndexOf(keywords, name.Value.ToUpperInvariant()) < 0 && !table.Columns.Contains(name.Value))
                    table.Columns.Add(name.Value, typeof(string));
            for (int i = 0; i < items.Count; i++)
            {
                DataRow row = table.NewRow();
                row[0] = i;
                for (int c = 1; c < table.Columns.Count; c++)
                    row[c] = Convert.ToString(items[i].get_Fields(table.Columns[c].ColumnName));
                table.Rows.Add(row);
            }

            List<RDOContactItem> found = new List<RDOContactItem>();
            foreach (DataRow row in table.Select(where, orderBy))
                found.Add(items[(int)row[0]]);
            return new RDOItems(found);
        }
    }

    /// <summary>A contact of the folder: its named fields, of which the properties are views.</summary>
    public class RDOContactItem
    {
        readonly Dictionary<string, object> fields = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        readonly RDOItems folderItems;

        internal RDOContactItem(RDOItems folderItems)
        {
            this.folderItems = folderItems;
            EntryID = Guid.NewGuid().ToString("N").ToUpperInvariant();
            Attachments = new RDOAttachments();
        }

        public string EntryID { get; private set; }
        public RDOAttachments Attachments { get; private set; }

        public object get_Fields(string name)
        {
            object value;
            if (fields.TryGetValue(name, out value)) return value;
            if (name.Equals("EntryID", StringComparison.OrdinalIgnoreCase)) return EntryID;
            if (name.Equals("FullName", StringComparison.OrdinalIgnoreCase)) return (FirstName + " " + LastName).Trim();
            if (name.Equals("LastNameAndFirstName", StringComparison.OrdinalIgnoreCase))
                return LastName + (LastName != "" && FirstName != "" ? ", " : "") + FirstName;
            return null;
        }

        public void set_Fields(string name, object value)
        {
            fields[name] = value;
        }

        string Text(string name)
        {
            return Convert.ToString(get_Fields(name));
        }

        public string FirstName { get { return Text("FirstName"); } set { set_Fields("FirstName", value); } }
        public string LastName { get { return Text("LastName"); } set { set_Fields("LastName", value); } }
        public string FullName { get { return Text("FullName"); } set { set_Fields("FullName", value); } }
        public string LastNameAndFirstName { get { return Text("LastNameAndFirstName"); } }
        public string CompanyName { get { return Text("CompanyName"); } set { set_Fields("CompanyName", value); } }
        public string HomeTelephoneNumber { get { return Text("HomeTelephoneNumber"); } set { set_Fields("HomeTelephoneNumber", value); } }
        public string PrimaryTelephoneNumber { get { return Text("PrimaryTelephoneNumber"); } set { set_Fields("PrimaryTelephoneNumber", value); } }
        public string BusinessTelephoneNumber { get { return Text("BusinessTelephoneNumber"); } set { set_Fields("BusinessTelephoneNumber", value); } }
        public string OtherTelephoneNumber { get { return Text("OtherTelephoneNumber"); } set { set_Fields("OtherTelephoneNumber", value); } }
        public string MobileTelephoneNumber { get { return Text("MobileTelephoneNumber"); } set { set_Fields("MobileTelephoneNumber", value); } }
        public string TelexNumber { get { return Text("TelexNumber"); } set { set_Fields("TelexNumber", value); } }
        public string NetMeetingAlias { get { return Text("NetMeetingAlias"); } set { set_Fields("NetMeetingAlias", value); } }

        public bool HasPicture
        {
            get
            {
                for (int i = 1; i <= Attachments.Count; i++)
                    if (Attachments[i].FileName == "ContactPicture.jpg") return true;
                return false;
            }
        }

        /// <summary>Removes the item from its folder.</summary>
        public void Delete()
        {
            folderItems.Remove(this);
        }
    }

    public class RDOAttachments
    {
        readonly List<RDOAttachment> attachments = new List<RDOAttachment>();

        public int Count
        {
            get { return attachments.Count; }
        }

        [System.Runtime.CompilerServices.IndexerName("Attachment")]
        public RDOAttachment this[object index]
        {
            get { return Item(index); }
        }

        public RDOAttachment Item(object index)
        {
            return attachments[Convert.ToInt32(index) - 1];
        }

        /// <summary>Attaches a copy of the file; a type of 4 (by reference) also keeps its path.</summary>
        public RDOAttachment Add(string source, object type = null)
        {
            RDOAttachment attachment = new RDOAttachment(Path.GetFileName(source), File.ReadAllBytes(source), Convert.ToInt32(type) == 4 ? source : "");
            attachments.Add(attachment);
            return attachment;
        }
    }

    public class RDOAttachment
    {
        readonly byte[] data;

        internal RDOAttachment(string fileName, byte[] data, string pathName)
        {
            FileName = fileName;
            this.data = data;
            PathName = pathName;
        }

        public string FileName { get; private set; }
        public string PathName { get; private set; }

        public void SaveAsFile(string path)
        {
            File.WriteAllBytes(path, data);
        }
    }
}
