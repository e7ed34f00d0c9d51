/*
 * Verifies the items-per-page and style settings: their defaults after clearing data, that writes
 * persist across Application instances, and that each choice list offers the allowed values with
 * the stored one chosen.
 */
using System.Collections;
using Xunit;

namespace mceTapiRexv2.Tests
{
    /// <summary>The two settings, kept in data.mdb's Options.</summary>
    public class SettingsTests
    {
        [Fact]
        public void SettingsReadDefaultsAndStoreNewValues()
        {
            Application app = Install.Launched();
            Install.ClearData();
            Assert.Equal("20", app.itemsPP);
            Assert.Equal("jsmith", app.currStyle);
            app.itemsPP = "35";
            app.itemsPP = "40";
            // After 40 is stored, assigning an empty string must leave the stored value at 40, as
            // the assertion below expects.
            app.itemsPP = "";
            app.currStyle = "jsmith";
            Assert.Equal("40", app.itemsPP);
            Assert.Equal("jsmith", app.currStyle);
            // A fresh Application reads the same value, showing it was stored and not only kept on
            // this instance.
            Assert.Equal("40", new Application().itemsPP);
        }

        [Fact]
        public void ChoiceListsOfferTheValuesWithTheStoredOneChosen()
        {
            Application app = Install.Launched();
            Install.ClearData();
            app.itemsPP = "60";
            IList options = app.itemsPPselect.Options;
            // Sixteen options: 5 to 50 in steps of 5 (ten), then 60 to 100 in steps of 10 (five),
            // then "all".
            Assert.Equal(16, options.Count);
            Assert.Equal(new[] { "5", "10", "15", "20", "25", "30", "35", "40", "45", "50" }, new ArrayList(options).GetRange(0, 10).ToArray());
            Assert.Equal(new[] { "60", "70", "80", "90", "100", "all" }, new ArrayList(options).GetRange(10, 6).ToArray());
            // Chosen must follow the value written above, not the default of 20.
            Assert.Equal("60", app.itemsPPselect.Chosen);
            Assert.Equal(new[] { "jsmith" }, new ArrayList(app.styleSelect.Options).ToArray());
            Assert.Equal("jsmith", app.styleSelect.Chosen);
        }
    }
}
