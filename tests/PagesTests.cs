/*
 * Checks that the main menu's five entries carry the expected localized labels and image names,
 * that every image exists in the add-in's resources, and that each navigation writes one page line
 * in call order. The second test does the same for the start page and for pages opened directly
 * with a page property. Each test launches the add-in, selects data source "1" and clears its data
 * first, so earlier tests cannot change the results.
 */
using System.Linq;
using System.Resources;
using Xunit;

namespace mceTapiRexv2.Tests
{
    /// <summary>The main menu, and every page opening from the add-in's resources.</summary>
    public class PagesTests
    {
        /// <summary>
        /// Prefix of every page line in the captured output; a full line is this prefix, the page
        /// name, an optional #fragment and property list, then a newline.
        /// </summary>
        const string Pages = "Page: resx://mceTapiRexv2/mceTapiRexv2.Resources/";

        [Fact]
        public void MainMenuHasFiveLabelledEntriesThatOpenTheirPages()
        {
            Application app = Install.Launched();
            Install.UseDataSource("1");
            Install.ClearData();
            var menu = new MainMenuItems().MenuItems;
            Assert.Equal(new[] { "Calls", "Contacts", "Settings", "About", "Search" }, menu.Select(m => app.getResString(m.ResId)));
            // The image name is the text after the last '/', so a source ending in ".../Phone"
            // yields "Phone".
            Assert.Equal(new[] { "Phone", "Contacts1", "Settings1", "galvira", "Search1" }, menu.Select(m => m.Image.Source.Substring(m.Image.Source.LastIndexOf('/') + 1)));
            ResourceManager resources = new ResourceManager("mceTapiRexv2.Resources", typeof(Application).Assembly);
            // Each image name must also resolve to an object in the compiled resources, not just
            // appear at the end of the source path.
            Assert.All(menu, m => Assert.NotNull(resources.GetObject(m.Image.Source.Substring(m.Image.Source.LastIndexOf('/') + 1))));

            string output = Install.Output(() => menu.ForEach(m => m.Navigate()));
            // Order matters here: navigation runs in menu order, and each entry must yield exactly
            // one line ending in a newline.
            Assert.Equal(string.Concat(new[] { "Calls", "Contacts", "Settings", "About", "Search" }.Select(p => Pages + p + "\n")), output);
        }

        [Fact]
        public void EveryPageTheAddInNavigatesToOpens()
        {
            Application app = Install.Launched();
            Install.UseDataSource("1");
            Install.ClearData();
            // The contact row lets getContactFromDatabase("{A}") below return something to pass as
            // the page property.
            Install.Sql("data.mdb", "INSERT INTO Contacts (ContactGUID, LastName, Mobile) VALUES ('{A}', 'Berger', '0170')");
            string output = Install.Output(() =>
            {
                app.GoToStartPage();
                app.GoToPage("CallDetails", "CallDetails", "DetailsPage", new DetailsPage { CallID = 7 });
                app.GoToPage("Contacts", "ContactDetails", "Contact", app.getContactFromDatabase("{A}"));
            });
            // Properties print as {name=type name}, so only each property's type is checked here,
            // not its values.
            Assert.Equal(Pages + "Default\n" + Pages + "CallDetails#CallDetails {DetailsPage=mceTapiRexv2.DetailsPage}\n" +
                Pages + "Contacts#ContactDetails {Contact=mceTapiRexv2.Contact}\n", output);
        }
    }
}
