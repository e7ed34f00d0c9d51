/*
 * Checks how a call's party is resolved: findInContacts is watched through the PageOpened event,
 * and Skype users and avatars are filled in through SKYPE4COMLib's User indexer before the add-in
 * reads them. Each test launches the add-in first, and the contact tests pick the primary source
 * with UseDataSource before any lookup.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.MediaCenter.Hosting;
using SKYPE4COMLib;
using Xunit;

namespace mceTapiRexv2.Tests
{
    /// <summary>Finding a call's party in the contacts, and pictures on Skype's side.</summary>
    public class CallerLookupTests
    {
        /// <summary>
        /// The process id keeps these handles apart from other runs; the Skype user table is
        /// static, so users filled in here last for the whole process.
        /// </summary>
        static readonly string Handle = "anna.skype" + System.Diagnostics.Process.GetCurrentProcess().Id;

        static User SkypeUser(string handle)
        {
            // The indexer creates the user on first use, and all SkypeClass instances share one
            // table, so any new SkypeClass gives the same user to fill.
            return new SkypeClass().User[handle];
        }

        /// <summary>The contact that findInContacts opened, or null.</summary>
        static Contact Opened(CallMember member)
        {
            Contact opened = null;
            // The handler checks that the contact details page was the one opened and keeps the
            // Contact passed to it; it stays null if no page opens.
            System.Action<string, IDictionary<string, object>> seen = (uri, properties) =>
            {
                Assert.EndsWith("/Contacts#ContactDetails", uri);
                opened = (Contact)properties["Contact"];
            };
            // Unsubscribing in finally keeps a failing lookup from leaving this handler attached
            // for later tests.
            HistoryOrientedPageSession.PageOpened += seen;
            try { member.findInContacts(); }
            finally { HistoryOrientedPageSession.PageOpened -= seen; }
            return opened;
        }

        [Fact]
        public void PartyOfACallIsFoundInThePrimarySourceOrSkype()
        {
            Install.Launched();
            Install.UseDataSource("1");
            Install.ClearData();
            Install.Sql("data.mdb", "INSERT INTO Contacts (ContactGUID, FirstName, LastName, Mobile) VALUES ('{A}', 'Anna', 'Berger', '0170')");
            // Call 2 has the Skype handle as caller and no GUID; call 3 has a GUID that no contact
            // has. CallList is newest first, so calls[2] is call 1, calls[1] is call 2 and
            // calls[0] is call 3.
            Install.Sql("data.mdb", "INSERT INTO Calls (CallID, CallDate, CallerID, CallerName, CalledID, Incoming, CallerGUID) VALUES (1, '2026-12-01 10:00:00', '0170', 'Anna Berger', '100', 1, '{A}'), (2, '2026-12-01 11:00:00', @p0, '', '100', 1, NULL), (3, '2026-12-01 12:00:00', '0399', '', '100', 1, '{X}')", Handle);
            User user = SkypeUser(Handle);
            user.FullName = "Anna Skype";
            user.City = "Berlin";
            user.Country = "DE";
            user.PhoneMobile = "0171";
            List<Phonecall> calls = new Phonecalls().CallList;

            // Call 1 carries the GUID of the database contact, so that contact opens.
            Assert.Equal("Berger", Opened(calls[2].Caller).LastName);
            // Call 2 has no GUID, so its party comes from Skype: name, city with country, mobile,
            // and the handle itself callable by skype.
            Assert.Equal(new[] { "Name=Anna Skype:", "Location=Berlin(DE):", "Mobile=0171:", "Skype=" + Handle + ":skype" },
                Opened(calls[1].Caller).Properties.Select(p => p.Key + "=" + p.Value + ":" + p.CallBy));
            // A GUID with no matching contact opens nothing.
            Assert.Null(Opened(calls[0].Caller));
        }

        [Fact]
        public void OutlookPartyIsFoundByEntryIdAndWithheldNumbersOpenNothing()
        {
            Install.Launched();
            Redemption.RDOContactItem item = OutlookTests.AddContacts(1)[0];
            Install.UseDataSource("2");
            // The Outlook item is found by its EntryID; an unknown entry id and a withheld
            // undisclosed_pstn number both open no page.
            Assert.Equal("L01", Opened(new CallMember("", "030", item.EntryID, true)).LastName);
            Assert.Null(Opened(new CallMember("", "030", "NOSUCHENTRY", true)));
            Assert.Null(Opened(new CallMember("", "undisclosed_pstn:1", "", true)));
        }

        [Fact]
        public void SkypeAvatarIsWrittenCachedOrRemovedWhenEmpty()
        {
            Application app = Install.Launched();
            SkypeUser(Handle + "a").Avatar = new byte[] { 4, 5 };
            // The path equals the one for the bare handle below, so the text after the comma does
            // not enter it.
            string path = app.GetPictureFromSkype(Handle + "a, Anna");
            Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(path));
            // The avatar changes to one byte, yet the same path returns with the old two bytes:
            // the file is reused, not rewritten.
            SkypeUser(Handle + "a").Avatar = new byte[] { 6 };
            Assert.Equal(path, app.GetPictureFromSkype(Handle + "a"));
            Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(path));
            File.Delete(path);

            // A user without an avatar gets an empty file from SendCommand; the expected result is
            // "" and no file left behind.
            Assert.Equal("", app.GetPictureFromSkype(Handle + "b"));
            Assert.False(File.Exists(path.Replace(Handle + "a", Handle + "b")));
            Assert.Equal("", app.GetPictureFromSkype("undisclosed_pstn:0301"));
        }
    }
}
