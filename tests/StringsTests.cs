/*
 * Checks string lookup from langdata.mdb. Numeric IDs read the configured language column and fall
 * back to Native when it is NULL, and %s placeholders are filled from the extra arguments. A
 * missing ID shows as ?# followed by the ID, and a non-numeric key comes back unchanged. The
 * second test checks that contact property labels come through the same lookup.
 */
using Microsoft.Win32;
using Xunit;

namespace mceTapiRexv2.Tests
{
    /// <summary>Strings of langdata.mdb in the add-in's language column.</summary>
    public class StringsTests
    {
        [Fact]
        public void StringsComeInTheLanguageColumnWithNativeFallback()
        {
            Application app = Install.Launched();
            // INSERT OR REPLACE keeps the test repeatable if the row already exists; English is
            // NULL to force the Native fallback.
            Install.Sql("langdata.mdb", "INSERT OR REPLACE INTO resstrings (ID, Native, English) VALUES (9001, 'nur %s nativ %s', NULL)");
            Assert.Equal("Calls", app.getResString("1497"));
            Assert.Equal("Duration: 00:05", app.getResString("866", "00:05"));
            // Both %s become "x" and the second argument "y" goes unused, as the expected result
            // shows.
            Assert.Equal("nur x nativ x", app.getResString("9001", "x", "y"));
            // ID 9002 has no row, so the result is "?#" followed by the ID.
            Assert.Equal("?#9002", app.getResString("9002"));
            Assert.Equal("plain text", app.getResString("plain text"));
            try
            {
                // The language column comes from the registry; switching it to Native changes the
                // result for the same ID, and the finally block restores English for the other
                // tests.
                Registry.LocalMachine.CreateSubKey(@"Software\Galvira\mceTapiRexv2").SetValue("LanguageColumn", "Native");
                Assert.Equal("Anrufe", app.getResString("1497"));
            }
            finally { Registry.LocalMachine.CreateSubKey(@"Software\Galvira\mceTapiRexv2").SetValue("LanguageColumn", "English"); }
        }

        [Fact]
        public void ContactLabelsComeThroughTheStrings()
        {
            Install.Launched();
            Install.UseDataSource("1");
            Install.ClearData();
            Install.Sql("data.mdb", "INSERT INTO Contacts (ContactGUID, FirstName, LastName, Mobile) VALUES ('{C}', 'Anna', 'Berger', '0170')");
            Contacts contacts = new Contacts();
            contacts.RefreshList();
            // The contact has a first name, a last name and a mobile number, and these appear as
            // exactly the two keys Name and Mobile, in that order.
            Assert.Equal(new[] { "Name", "Mobile" }, contacts.ContactList[0].Properties.ConvertAll(p => p.Key).ToArray());
        }
    }
}
