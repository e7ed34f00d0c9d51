/*
 * Checks the application's navigation and dialog helpers by capturing what the Media Center host
 * prints, including instances made outside the host and the case with no hosted application at
 * all.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.MediaCenter;
using Xunit;

namespace mceTapiRexv2.Tests
{
    /// <summary>Dialogs and navigation helpers of the application that Plugin made.</summary>
    public class NavigationTests
    {
        /// <summary>
        /// Prefix of each page line the host prints.
        /// </summary>
        const string Pages = "Page: resx://mceTapiRexv2/mceTapiRexv2.Resources/";

        [Fact]
        public void HelpersNavigateAndShowDialogsThroughMediaCenter()
        {
            Application app = Install.Launched();
            string output = Install.Output(() =>
            {
                app.GoToPage("Calls");
                app.GoToPage("Contacts", "ContactDetails", "Contact", "c1");
                // GoBack returns to Calls, the page before Contacts.
                app.GoBack();
                // MessageBox shows for 5 s, showMessageBox for 40 s, each with only Ok.
                app.MessageBox("Anna Berger", "TapiRex");
                app.showMessageBox("Title", "Text");
                app.GoToUrl("http://localhost/");
            });
            Assert.Equal(
                Pages + "Calls\n" +
                Pages + "Contacts#ContactDetails {Contact=c1}\n" +
                Pages + "Calls\n" +
                "Dialog: [TapiRex] Anna Berger (Ok, 5s)\n" +
                "Dialog: [Title] Text (Ok, 40s)\n" +
                "NavigateToPage: ExtensibilityUrl http://localhost/\n", output);
        }

        [Fact]
        public void BlankParameterAddsNoFragmentAndInstancesWithoutHostRouteThroughCurrent()
        {
            Install.Launched();
            Application unhosted = new Application();
            string output = Install.Output(() =>
            {
                // A blank second part adds no fragment; the page is still reached through the
                // hosted application.
                unhosted.GoToPage("CallDetails", " ", "DetailsPage", "d");
                // MessageBox on this instance prints nothing.
                unhosted.MessageBox("not shown", "none");
            });
            Assert.Equal(Pages + "CallDetails {DetailsPage=d}\n", output);
        }

        [Fact]
        public void WithoutAHostedApplicationNavigationDoesNothingAndTheUrlIsLogged()
        {
            Application hosted = Install.Launched();
            // Clearing the private static singleApplicationInstance leaves no hosted application;
            // finally restores it for the other tests.
            FieldInfo current = typeof(Application).GetField("singleApplicationInstance", BindingFlags.Static | BindingFlags.NonPublic);
            current.SetValue(null, null);
            try
            {
                Application unhosted = new Application();
                string output = Install.Output(() =>
                {
                    unhosted.GoToPage("Calls");
                    unhosted.GoToPage("Contacts", "ContactDetails", "Contact", "c1");
                    unhosted.GoBack();
                    unhosted.GoToUrl("http://localhost/unhosted");
                });
                Assert.Equal("", output);
                // GoToUrl records its failure in the protocol log instead of printing.
                Assert.Contains("GoToUrl failed : http://localhost/unhosted\n", File.ReadAllText(Install.Dir + "protocol.log"));
            }
            finally { current.SetValue(null, hosted); }
        }
    }
}
