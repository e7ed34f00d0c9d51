/*
 * Checks the call history read from data.mdb: paging both ways, the fields each Phonecall shows,
 * the "all" page size, and looking up a caller or call by CallID. AddCalls fills Calls with a
 * fixed pattern from which every expected id, name and flag below is derived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace mceTapiRexv2.Tests
{
    /// <summary>The call history from data.mdb, and the calls that an incoming call looks up.</summary>
    public class CallsTests
    {
        static readonly DateTime Start = new DateTime(2026, 11, 1, 9, 0, 0);

        /// <summary>Calls 1..count, one a minute, from 030i; call i ended after i seconds, every fifth has no end.</summary>
        public static void AddCalls(int count)
        {
            // For i = 4: CallDate Start+4 min, CallEnd 4 s later, caller 0304, name "Caller 4",
            // incoming (4 % 3 != 0), GUID {G4}. For i = 3: no name, outgoing. For i = 5: CallEnd
            // NULL.
            for (int i = 1; i <= count; i++)
                Install.Sql("data.mdb", "INSERT INTO Calls (CallID, CallDate, CallEnd, CallerID, CallerName, CalledID, Incoming, Answered, New, CallerGUID) VALUES (@p0, @p1, @p2, @p3, @p4, '100', @p5, 1, 0, @p6)",
                    i, Start.AddMinutes(i), i % 5 == 0 ? (object)DBNull.Value : Start.AddMinutes(i).AddSeconds(i), "030" + i, i % 2 == 0 ? "Caller " + i : "", i % 3 != 0, i == 4 ? "{G4}" : null);
        }

        static List<int> Ids(Phonecalls calls)
        {
            // Drops the three-character "030" prefix, so caller 0304 gives 4.
            return calls.CallList.ConvertAll(c => int.Parse(c.Caller.Id.Substring(3)));
        }

        static List<int> Descending(int from, int to)
        {
            // Descending(45, 26) is Range(26, 20) reversed: 45 down to 26.
            return Enumerable.Range(to, from - to + 1).Reverse().ToList();
        }

        [Fact]
        public void CallHistoryComesNewestFirstAPageAtATime()
        {
            Install.Launched();
            Install.UseDataSource("1");
            Install.ClearData();
            AddCalls(45);
            Phonecalls calls = new Phonecalls();

            // 45 calls at 20 a page give pages 45..26, 25..6 and 5..1.
            Assert.Equal(Descending(45, 26), Ids(calls));
            Assert.False(calls.hasPrevPage());
            Assert.True(calls.hasNextPage());
            calls.nextPage();
            Assert.Equal(Descending(25, 6), Ids(calls));
            Assert.True(calls.hasPrevPage());
            Assert.True(calls.hasNextPage());
            calls.nextPage();
            Assert.Equal(Descending(5, 1), Ids(calls));
            Assert.False(calls.hasNextPage());
            // nextPage on the last page leaves it there.
            calls.nextPage();
            Assert.Equal(Descending(5, 1), Ids(calls));
            // Three prevPage calls from the third page reach the first and go no further.
            calls.prevPage();
            calls.prevPage();
            calls.prevPage();
            Assert.Equal(Descending(45, 26), Ids(calls));
            Assert.False(calls.hasPrevPage());
        }

        [Fact]
        public void EachCallShowsNamesDateDurationFlagsAndThumbnail()
        {
            Install.Launched();
            Install.UseDataSource("1");
            Install.ClearData();
            AddCalls(5);
            Install.Sql("data.mdb", "INSERT INTO Contacts (ContactGUID, FirstName, LastName, Picture) VALUES ('{G4}', 'Anna', 'Berger', @p0)", new byte[] { 1, 2, 3 });
            List<Phonecall> list = new Phonecalls().CallList;

            // Newest first, so list[0] is call 5, list[1] call 4 and list[2] call 3.
            Phonecall withName = list[1], withNumber = list[2], noEnd = list[0];
            Assert.Equal("Caller 4", withName.Caller.DisplayName);
            Assert.Equal("0303", withNumber.Caller.DisplayName);
            Assert.Equal("100", withNumber.Called.DisplayName);
            // CallList uses the default DateTime.ToString, unlike getPhonecall's "g" format below.
            Assert.Equal(Start.AddMinutes(4).ToString(), withName.CallDate);
            Assert.Equal("Duration: " + TimeSpan.FromSeconds(4), withName.CallDuration);
            // Call 5 has no CallEnd, so no duration is shown.
            Assert.Null(noEnd.CallDuration);
            Assert.True(withName.Incoming);
            Assert.False(withNumber.Incoming);
            Assert.True(withName.Answered);
            Assert.False(withName.New);
            // Call 4's GUID {G4} matches a contact with a picture; call 3 has no GUID and gets the
            // Unknown resource.
            Assert.Equal("file://" + withName.Caller.PicturePath, withName.Thumbnail.Source);
            Assert.Equal("resx://mceTapiRexv2/mceTapiRexv2.Resources/Unknown", withNumber.Thumbnail.Source);
        }

        [Fact]
        public void AllCallsOnOnePageWhenCallsPerPageIsAll()
        {
            Application app = Install.Launched();
            Install.UseDataSource("1");
            Install.ClearData();
            AddCalls(25);
            // The page size is set before the Phonecalls is made, so its first read already uses
            // it.
            app.itemsPP = "all";
            Phonecalls calls = new Phonecalls();
            Assert.Equal(25, calls.CallList.Count);
            Assert.False(calls.hasNextPage());
        }

        [Fact]
        public void CallerAndCallOfACallIdAndNullForAnUnknownOne()
        {
            Application app = Install.Launched();
            Install.UseDataSource("1");
            Install.ClearData();
            AddCalls(5);
            Assert.Equal("Caller 4", app.getCaller(4).DisplayName);
            Phonecall call = app.getPhonecall(4);
            Assert.Equal("0304", call.Caller.Id);
            Assert.Equal("100", call.Called.Id);
            Assert.Equal(Start.AddMinutes(4).ToString("g"), call.CallDate);
            Assert.NotNull(call.CallDuration);
            // An unknown CallID gives null from both lookups rather than throwing.
            Assert.Null(app.getCaller(99));
            Assert.Null(app.getPhonecall(99));
        }
    }
}
