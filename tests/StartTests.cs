/*
 * Runs the add-in through the host and checks which page each launch opens. An empty command line
 * opens the start page, and a page name opens that page instead. Another entry point relaunches
 * the main entry point with its context passed along. A second launch in the same process returns
 * to the running application without opening any page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.MediaCenter.Hosting;
using Xunit;

namespace mceTapiRexv2.Tests
{
    /// <summary>The host launches the add-in's entry points.</summary>
    public class StartTests
    {
        const string Pages = "Page: resx://mceTapiRexv2/mceTapiRexv2.Resources/";

        [Fact]
        public void MainEntryPointOpensTheStartPageOrTheNamedPage()
        {
            Install.Launched();
            Assert.Contains(Pages + "Default\n", Install.RunHost(""));
            string calls = Install.RunHost("Calls");
            Assert.Contains(Pages + "Calls\n", calls);
            // The named page replaces the start page; it is not opened after it.
            Assert.DoesNotContain("Default", calls);
        }

        [Fact]
        public void AnotherEntryPointRelaunchesTheMainOneWithItsContext()
        {
            Install.Launched();
            // The arguments name a non-main entry point and a context string that should be
            // forwarded.
            string output = Install.RunHost("--entrypoint {00000000-0000-0000-0000-000000000001} --context Contacts");
            // The relaunch must name both identifiers and carry the context "Contacts" unchanged,
            // and the output must end with the Contacts page line.
            Assert.Contains("LaunchEntryPoint: {9e568ee3-96a2-4de9-b1e8-0632a9e37068} {39834ba8-5b7b-4cfe-8429-8ab02ef51a88} Contacts", output);
            Assert.Contains("Launch: {39834ba8-5b7b-4cfe-8429-8ab02ef51a88} Contacts", output);
            Assert.EndsWith(Pages + "Contacts\n", output);
        }

        [Fact]
        public void SecondLaunchInOneProcessReturnsToTheApplication()
        {
            Application first = Install.Launched();
            // Launch is called directly in this process with null arguments and an empty list,
            // while the add-in is already running.
            string output = Install.Output(() => new MediaCenterHost.Host(Install.Registration).Launch(null, null, new List<string>()));
            Assert.Contains("ReturnToApplication", output);
            Assert.DoesNotContain("Page:", output);
            // The running instance stays current; no new Application replaces it.
            Assert.Same(first, Application.Current);
        }
    }
}
