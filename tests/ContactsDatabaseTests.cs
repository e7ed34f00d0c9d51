/*
 * Checks contacts with data.mdb as primary source: paging, keyword filtering, grouping by company,
 * the properties a contact lists, and the picture files written from stored bytes. AddContacts
 * builds a fixed set and Load prepares a Contacts the same way each time; Load and AllPages are
 * also used by the Outlook tests.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace mceTapiRexv2.Tests
{
    /// <summary>Contacts, groups and pictures with the database as primary source.</summary>
    public class ContactsDatabaseTests
    {
        /// <summary>Contacts L01..Lcount (last names), companies by turns Acme, Bolt, none (NULL), none ('').</summary>
        static void AddContacts(int count)
        {
            // Indexed by i % 4: i = 1, 5, 9 get Bolt; 4, 8, 12 get Acme; 2, 3, 6, 7, 10, 11 get
            // none, as NULL or ''. Even i get "Anna".
            string[] companies = { "Acme", "Bolt", null, "" };
            for (int i = 1; i <= count; i++)
                Install.Sql("data.mdb", "INSERT INTO Contacts (ContactGUID, FirstName, LastName, Company, TelPrivate) VALUES (@p0, @p1, @p2, @p3, @p4)",
                    "{C" + i + "}", i % 2 == 0 ? "Anna" : "Ben", "L" + i.ToString("00"), companies[i % 4], "030" + i);
        }

        /// <summary>Contacts at 5 (or itemsPP) a page from the primary source ("1" database, "2" Outlook).</summary>
        public static Contacts Load(string groupBy = null, string dataSource = "1", string itemsPP = "5")
        {
            // Order matters: the source and page size are set before the Contacts is made, and
            // GroupBy before the first RefreshList.
            Install.Launched();
            Install.UseDataSource(dataSource);
            Application.Current.itemsPP = itemsPP;
            Contacts contacts = new Contacts();
            if (groupBy != null) contacts.GroupBy = groupBy;
            contacts.RefreshList();
            return contacts;
        }

        /// <summary>Every page from the current one on, by last name, with hasNextPage checked on each.</summary>
        public static List<string> AllPages(Contacts contacts)
        {
            List<string> names = new List<string>();
            // Each page must be non-empty and, after each step, must offer a way back; the loop
            // leaves contacts on the last page.
            while (true)
            {
                Assert.NotEmpty(contacts.ContactList);
                names.AddRange(contacts.ContactList.Select(c => c.LastName));
                if (!contacts.hasNextPage()) break;
                contacts.nextPage();
                Assert.True(contacts.hasPrevPage());
            }
            return names;
        }

        public static List<string> Names(params int[] ids)
        {
            // Two-digit numbers keep L01..L12 in the same order by name as by number.
            return ids.Select(i => "L" + i.ToString("00")).ToList();
        }

        [Fact]
        public void ContactsComeByLastNameAPageAtATime()
        {
            Install.Launched();
            Install.ClearData();
            AddContacts(12);
            Contacts contacts = Load();
            Assert.False(contacts.hasPrevPage());
            // 12 contacts at 5 a page give pages L01..L05, L06..L10, L11..L12.
            Assert.Equal(Names(Enumerable.Range(1, 12).ToArray()), AllPages(contacts));
            // AllPages left the last page showing; nextPage stays there and prevPage goes back
            // one.
            contacts.nextPage();
            Assert.Equal(Names(11, 12), contacts.ContactList.Select(c => c.LastName));
            contacts.prevPage();
            Assert.Equal(Names(6, 7, 8, 9, 10), contacts.ContactList.Select(c => c.LastName));

            // With "all", everything is one page, and nextPage does not move past it.
            contacts = Load(itemsPP: "all");
            Assert.Equal(Names(Enumerable.Range(1, 12).ToArray()), AllPages(contacts));
            contacts.nextPage();
            Assert.False(contacts.hasPrevPage());
        }

        [Fact]
        public void KeywordWordsMatchSomeFieldAndMinusWordsExcludeInAnyOrder()
        {
            Install.Launched();
            Install.ClearData();
            AddContacts(12);
            Contacts contacts = Load();
            // Only even contacts are named Anna.
            contacts.Keyword = "anna";
            Assert.Equal(Names(2, 4, 6, 8, 10, 12), AllPages(contacts));

            contacts = Load();
            // "-acme" removes 4, 8 and 12 from the Annas; word order does not matter.
            contacts.Keyword = "anna -acme";
            Assert.Equal(Names(2, 6, 10), AllPages(contacts));
            contacts = Load();
            contacts.Keyword = "-acme anna";
            Assert.Equal(Names(2, 6, 10), AllPages(contacts));

            // Setting the same keyword again keeps the same list instance, so nothing is reloaded.
            List<Contact> shown = contacts.ContactList;
            contacts.Keyword = "-acme anna";
            Assert.Same(shown, contacts.ContactList);

            // Changing the keyword from the second page returns to the first.
            contacts = Load();
            contacts.nextPage();
            contacts.Keyword = "anna -acme";
            Assert.False(contacts.hasPrevPage());
            Assert.Equal(Names(2, 6, 10), AllPages(contacts));
        }

        [Fact]
        public void GroupsCountTheirContactsAndNarrowTheList()
        {
            Install.Launched();
            Install.ClearData();
            AddContacts(12);
            Contacts contacts = Load("Company");
            // NULL and '' companies count together as "(none)": 6 contacts.
            Assert.Equal(new[] { "(none):6", "Acme:3", "Bolt:3" }, contacts.GroupList.Select(g => g.Name + ":" + g.Count).OrderBy(s => s));

            // CurrentGroup takes effect only through RefreshList.
            contacts.CurrentGroup = "Acme";
            contacts.RefreshList();
            Assert.Equal(Names(4, 8, 12), AllPages(contacts));

            contacts = Load("Company");
            contacts.CurrentGroup = "(none)";
            contacts.RefreshList();
            Assert.Equal(Names(2, 3, 6, 7, 10, 11), AllPages(contacts));

            contacts = Load("Company");
            contacts.GroupView = true;
            // In group view the keyword narrows the groups; only Acme contains "ac".
            contacts.Keyword = "ac";
            Assert.Equal(new[] { "Acme:3" }, contacts.GroupList.Select(g => g.Name + ":" + g.Count));
        }

        [Fact]
        public void ContactFromARowListsItsFilledFieldsWithCallablePhones()
        {
            Install.Launched();
            Install.ClearData();
            Install.Sql("data.mdb", "INSERT INTO Contacts (ContactGUID, FirstName, LastName, Company, TelPrivate, TelCompany, Mobile, Fax, Voip, Picture) VALUES ('{P}', 'Anna', 'Berger', 'Acme', '0301', '0302', '0170', '0309', 'anna@voip', @p0)", new byte[] { 7, 7 });
            Install.Sql("data.mdb", "INSERT INTO Contacts (ContactGUID, LastName, Mobile) VALUES ('{Q}', 'Zeta', '0171')");
            Contacts contacts = Load();
            Contact full = contacts.ContactList[0], sparse = contacts.ContactList[1];

            // Fields come in a fixed order; only Private, Business and Mobile are callable by
            // phone.
            Assert.Equal(new[] { "Name=Anna Berger:", "Company=Acme:", "Private=0301:phone", "Business=0302:phone", "Mobile=0170:phone", "Fax=0309:", "VoIP=anna@voip:" },
                full.Properties.Select(p => p.Key + "=" + p.Value + ":" + p.CallBy));
            // No first name leaves a leading space in Name, and unfilled fields are left out.
            Assert.Equal(new[] { "Name= Zeta:", "Mobile=0171:phone" }, sparse.Properties.Select(p => p.Key + "=" + p.Value + ":" + p.CallBy));
            Assert.Equal("file://" + Application.Current.getPicturePath("{P}", "{P}"), full.Picture.Source);
            Assert.Null(sparse.Picture);
        }

        [Fact]
        public void PictureFileHoldsExactlyTheStoredBytes()
        {
            Application app = Install.Launched();
            Install.UseDataSource("1");
            Install.ClearData();
            Install.Sql("data.mdb", "INSERT INTO Contacts (ContactGUID, LastName, Picture) VALUES ('{P}', 'Berger', @p0)", new byte[] { 1, 2, 3, 4, 5 });
            Install.Sql("data.mdb", "INSERT INTO Contacts (ContactGUID, LastName) VALUES ('{N}', 'None')");
            // The first call writes the picture file; the row is then changed before the second
            // call.
            app.getPicture("{P}");
            Install.Sql("data.mdb", "UPDATE Contacts SET Picture = @p0 WHERE ContactGUID = '{P}'", new byte[] { 9, 8 });

            Assert.Equal("file://" + app.getPicturePath("{P}", "{P}"), app.getPicture("{P}").Source);
            // The file holds the new bytes, so getPicture rewrites it from the database each time.
            Assert.Equal(new byte[] { 9, 8 }, File.ReadAllBytes(app.getPicturePath("{P}", "{P}")));
            // A contact without a picture gets no Picture and no path.
            Assert.Null(app.getPicture("{N}"));
            Assert.Null(app.getPicturePath("{N}", "{N}"));
        }
    }
}
