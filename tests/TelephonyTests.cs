/*
 * Drives the telephony application and checks how the add-in reacts. An incoming call with a row
 * in Calls shows a dialog naming the caller and opens the CallDetails page for that call. Dialling
 * each entry of a contact must send exactly the number stored in it. Dialog and page events are
 * collected in lists while the handlers are attached, then compared after the calls.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;
using Xunit;

namespace mceTapiRexv2.Tests
{
    /// <summary>An incoming call, and dialling a contact, through TapiRex's stand-in.</summary>
    public class TelephonyTests
    {
        /// <summary>
        /// The telephony application object, reached through its helper; both tests use it, one to
        /// ring in calls and the other to read the dialled numbers from Line.
        /// </summary>
        static TapiRex.ApplicationClass TapiRexApp
        {
            get { return (TapiRex.ApplicationClass)new TapiRex.HelperClass().GetApplication; }
        }

        [Fact]
        public void IncomingCallShowsTheCallerAndOpensTheCallDetails()
        {
            Application app = Install.Launched();
            Install.UseDataSource("1");
            Install.ClearData();
            // Call 7 has a caller name and ends two minutes after it starts; call 8 has an empty
            // name and no end, and its dialog is expected to show the number 0302 instead.
            Install.Sql("data.mdb", "INSERT INTO Calls (CallID, CallDate, CallEnd, CallerID, CallerName, CalledID, Incoming) VALUES (7, '2026-12-01 10:00:00', '2026-12-01 10:02:00', '0301', 'Anna Berger', '100', 1), (8, '2026-12-01 11:00:00', NULL, '0302', '', '100', 1)");
            List<string> dialogs = new List<string>();
            List<DetailsPage> pages = new List<DetailsPage>();
            System.Action<string, string> dialog = (caption, text) => dialogs.Add(text);
            System.Action<string, IDictionary<string, object>> page = (uri, properties) =>
            {
                Assert.Equal("resx://mceTapiRexv2/mceTapiRexv2.Resources/CallDetails#CallDetails", uri);
                pages.Add((DetailsPage)properties["DetailsPage"]);
            };
            // Handlers are removed in finally so that a failing ring-in leaves no handler attached
            // for later tests.
            MediaCenterEnvironment.DialogShown += dialog;
            HistoryOrientedPageSession.PageOpened += page;
            try
            {
                TapiRexApp.RingIn(7);
                // Call 99 has no row, and neither list is expected to gain an entry for it.
                TapiRexApp.RingIn(99);
                TapiRexApp.RingIn(8);
            }
            finally
            {
                MediaCenterEnvironment.DialogShown -= dialog;
                HistoryOrientedPageSession.PageOpened -= page;
            }
            Assert.Equal(new[] { "Anna Berger", "0302" }, dialogs);
            Assert.Equal(new[] { 7, 8 }, pages.Select(p => p.CallID));
            Phonecall call = app.getPhonecall(pages[0].CallID);
            Assert.Equal("Anna Berger", call.Caller.DisplayName);
            Assert.Equal("100", call.Called.DisplayName);
            // A start of 10:00:00 and an end of 10:02:00 give the expected duration 00:02.
            Assert.Equal("Duration: 00:02", call.CallDuration);
        }

        [Fact]
        public void CallingAPhoneEntryDialsExactlyThatNumber()
        {
            Install.Launched();
            Install.UseDataSource("1");
            Install.ClearData();
            // Five contact fields are filled: three phone numbers, a fax and a VoIP address; only
            // the three phone numbers are expected in Line.
            Install.Sql("data.mdb", "INSERT INTO Contacts (ContactGUID, FirstName, LastName, TelPrivate, TelCompany, Mobile, Fax, Voip) VALUES ('{A}', 'Anna', 'Berger', '030 1234', '030 5678', '0170 99', '030 9999', 'anna@voip')");
            Contact contact = Application.Current.getContactFromDatabase("{A}");
            // Line keeps numbers from earlier tests, so only what is added after this count is
            // compared.
            int before = TapiRexApp.Line.Count;
            // Every property is called, yet only the three phone numbers must reach Line, in this
            // order.
            foreach (ContactAttribute entry in contact.Properties) entry.callContact();
            Assert.Equal(new[] { "030 1234", "030 5678", "0170 99" }, TapiRexApp.Line.Skip(before));
        }
    }
}
