/*
 * Checks contacts with Outlook, through Redemption, as primary source: paging, keywords, company
 * groups, which phone fields a contact lists, and picture files cached under an item's EntryID.
 * The contacts folder is emptied and refilled per test, and contacts are loaded through the
 * database tests' helpers with DataSource "2".
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Redemption;
using Xunit;

namespace mceTapiRexv2.Tests
{
    /// <summary>Contacts, groups and pictures with Outlook (through Redemption) as primary source.</summary>
    public class OutlookTests
    {
        public static RDOItems Folder()
        {
            // Logs on with empty profile arguments and returns the default contacts folder's
            // items.
            RDOSession session = new RDOSessionClass();
            session.Logon("", "", false, false, false, false);
            return session.GetDefaultFolder(rdoDefaultFolders.olFolderContacts).Items;
        }

        /// <summary>Outlook contacts L01..Lcount, added in reverse; companies by turns Acme, Bolt, none (unset), none ('').</summary>
        public static List<RDOContactItem> AddContacts(int count)
        {
            RDOItems items = Folder();
            while (items.Count > 0) ((RDOContactItem)items.Item(1)).Delete();
            string[] companies = { "Acme", "Bolt", null, "" };
            List<RDOContactItem> added = new List<RDOContactItem>();
            // Items go in from L12 down to L01, so sorting by last name is left to the code under
            // test; Insert(0) returns them as L01 first.
            for (int i = count; i >= 1; i--)
            {
                RDOContactItem item = items.Add("IPM.Contact");
                item.FirstName = i % 2 == 0 ? "Anna" : "Ben";
                item.LastName = "L" + i.ToString("00");
                // null leaves CompanyName unset, unlike "" which sets it empty.
                if (companies[i % 4] != null) item.CompanyName = companies[i % 4];
                item.HomeTelephoneNumber = "030" + i;
                added.Insert(0, item);
            }
            return added;
        }

        static Contacts Load(string groupBy = null, string itemsPP = "5")
        {
            return ContactsDatabaseTests.Load(groupBy, "2", itemsPP);
        }

        static List<string> AllPages(Contacts contacts)
        {
            return ContactsDatabaseTests.AllPages(contacts);
        }

        static List<string> Names(params int[] ids)
        {
            return ContactsDatabaseTests.Names(ids);
        }

        [Fact]
        public void OutlookContactsComeByLastNameAPageAtATime()
        {
            Install.ClearData();
            AddContacts(12);
            Contacts contacts = Load();
            Assert.False(contacts.hasPrevPage());
            Assert.Equal(Names(Enumerable.Range(1, 12).ToArray()), AllPages(contacts));
            contacts.prevPage();
            Assert.Equal(Names(6, 7, 8, 9, 10), contacts.ContactList.Select(c => c.LastName));

            contacts = Load(itemsPP: "all");
            Assert.Equal(Names(Enumerable.Range(1, 12).ToArray()), AllPages(contacts));
            contacts.nextPage();
            Assert.False(contacts.hasPrevPage());

            contacts = Load();
            // "-l1" removes L10, L11 and L12; of the Annas this leaves 2, 4, 6 and 8, in either
            // word order.
            contacts.Keyword = "-l1 anna";
            Assert.Equal(Names(2, 4, 6, 8), AllPages(contacts));
            contacts = Load();
            contacts.Keyword = "anna -l1";
            Assert.Equal(Names(2, 4, 6, 8), AllPages(contacts));
        }

        [Fact]
        public void OutlookGroupsCountTheirContactsAndNarrowTheList()
        {
            Install.ClearData();
            AddContacts(12);
            Contacts contacts = Load("Company");
            // The database name "Company" is mapped to Outlook's CompanyName.
            Assert.Equal("CompanyName", contacts.GroupBy);
            // No sorting is applied here, so the groups must already come in this order.
            Assert.Equal(new[] { "(none):6", "Acme:3", "Bolt:3" }, contacts.GroupList.Select(g => g.Name + ":" + g.Count));

            contacts.CurrentGroup = "(none)";
            contacts.RefreshList();
            Assert.Equal(Names(2, 3, 6, 7, 10, 11), AllPages(contacts));

            contacts = Load("Company");
            contacts.GroupView = true;
            // Only Bolt is expected, even though the label "(none)" also contains "o".
            contacts.Keyword = "o";
            Assert.Equal(new[] { "Bolt:3" }, contacts.GroupList.Select(g => g.Name + ":" + g.Count));
        }

        [Fact]
        public void ContactFromAnOutlookItemPrefersHomeAndBusinessNumbers()
        {
            Install.Launched();
            Install.UseDataSource("2");
            RDOContactItem item = AddContacts(1)[0];
            item.CompanyName = "Acme";
            // With Home empty, Private falls back to Primary and Business to Other; Telex is
            // listed as Fax.
            item.HomeTelephoneNumber = "";
            item.PrimaryTelephoneNumber = "0300";
            item.OtherTelephoneNumber = "0400";
            item.MobileTelephoneNumber = "0170";
            item.TelexNumber = "0309";

            Contact contact = Application.Current.getContactFromOutlook(item.EntryID);
            Assert.Equal(new[] { "Name=Ben L01:", "Company=Acme:", "Private=0300:phone", "Business=0400:phone", "Mobile=0170:phone", "Fax=0309:" },
                contact.Properties.Select(p => p.Key + "=" + p.Value + ":" + p.CallBy));
            // Once Home and Business are set, they are listed first in place of the fallbacks.
            item.BusinessTelephoneNumber = "0500";
            item.HomeTelephoneNumber = "0600";
            Assert.Equal(new[] { "0600", "0500" }, Application.Current.getContactFromOutlook(item.EntryID).Properties.Where(p => p.CallBy == "phone").Take(2).Select(p => p.Value));

            // An empty id and an id wrapped in braces both give null.
            Assert.Null(Application.Current.getOutlookContact(""));
            Assert.Null(Application.Current.getOutlookContact("{" + item.EntryID + "}"));
            // DisableOutlook "1" turns Outlook off even with DataSource "2".
            Install.UseDataSource("2", "1");
            Assert.False(Application.Current.isOutlookPrimarySource());
        }

        [Fact]
        public void OutlookPictureIsCachedUnderTheEntryId()
        {
            Install.Launched();
            Install.UseDataSource("2");
            List<RDOContactItem> items = AddContacts(3);
            string source = Path.Combine(Install.Dir, "ContactPicture.jpg");
            File.WriteAllBytes(source, new byte[] { 1, 2, 3 });
            items[0].Attachments.Add(source);
            // This attachment differs from the first only by the value 4 passed with it.
            items[1].Attachments.Add(source, 4);
            Application app = Application.Current;

            Assert.Equal("file://" + app.getPicturePath(items[0].EntryID, ""), app.getPicture(items[0].EntryID).Source);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(app.getPicturePath(items[0].EntryID, "")));
            // After the item is deleted, the file written earlier under its EntryID is still
            // returned.
            items[0].Delete();
            Assert.Equal("file://" + app.getPicturePath(items[0].EntryID, ""), app.getPicture(items[0].EntryID).Source);

            // Here the expected picture is the attached file's own path, not a copy.
            Assert.Equal("file://" + source, app.getPicture(items[1].EntryID).Source);
            // An item with no attachment has no picture.
            Assert.Null(app.getPicture(items[2].EntryID));
        }
    }
}
