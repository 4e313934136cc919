/*
 * Covers start-up and sign-in of the phone program: which page a start shows, the build check,
 * login errors, the development URL, and what the main menu offers by role and by customer
 * settings. Each test starts its own ToolServerProcess. Settings passed to PhoneRun override its
 * environment variables, such as MELLAVIO_APP_BUILD or MELLAVIO_PROD_URL.
 */
using System.Collections.Generic;
using Xunit;

namespace Mellavio.Tests
{
    /// <summary>The phone stand-in started as the README says, against the tool server stand-in.</summary>
    public sealed class StartAndSignInTests
    {
        [Fact]
        public void StartShowsLoginThenTheMainMenuOnceAnAccountIsStored()
        {
            using var server = new ToolServerProcess();
            string data = PhoneRun.NewDataDir();

            // Sign-in fills the store from the server's seed: nine tools and three associates.
            var first = new PhoneRun(server, data, "type 1 manager", "type 2 manager1", "tap 3");
            Assert.Contains("---- LoginPage ----", first.Screens[0]);
            Assert.Contains("---- MainMenuPage ----", first.Last);
            Assert.Equal(9, ScanTests.Stored<Mellavio.TM.ToolModel>(data).Count);
            Assert.Equal(3, ScanTests.Stored<Mellavio.TM.AssociateByOutTo>(data).Count);

            // This run has no commands and reuses the same data directory, so the stored account
            // sends the start straight to the main menu.
            var again = new PhoneRun(server, data);
            Assert.Contains("---- MainMenuPage ----", again.Screens[0]);
        }

        [Fact]
        public void ABuildBelowTheCutoffIsHeldAtTheStartPage()
        {
            using var server = new ToolServerProcess();

            // Build 9 stays on the root page with the unsupported message and its version line,
            // and no command is needed to see it. Build 11, used at the end of this class, gets
            // past this page.
            var run = new PhoneRun(server, PhoneRun.NewDataDir(), new Dictionary<string, string> { ["MELLAVIO_APP_BUILD"] = "9" });

            Assert.Contains("---- RootPage ----", run.Screens[0]);
            Assert.Contains("This version of the app is no longer supported", run.Screens[0]);
            Assert.Contains("v.1.0 (9)", run.Screens[0]);
        }

        [Fact]
        public void BlankFieldsAndAWrongPasswordKeepTheLoginPageUsable()
        {
            // No server: a blank field is refused before any request is made.
            var blank = new PhoneRun(null, PhoneRun.NewDataDir(), "tap 3", "type 1 manager", "tap 3");
            // Screens[1] follows the first tap with both fields empty. Screens[3] follows the tap
            // made after only the user name was typed.
            Assert.Contains("* toast: Please enter username", blank.Screens[1]);
            Assert.Contains("* toast: Please enter password", blank.Screens[3]);

            using var server = new ToolServerProcess();
            // The Login button is still enabled after the failed attempt at Screens[3]. That lets
            // the later retry with the right password reach the main menu.
            var wrong = new PhoneRun(server, PhoneRun.NewDataDir(), "type 1 manager", "type 2 wrong", "tap 3", "type 2 manager1", "tap 3");
            Assert.Contains("* toast: Error authenticating", wrong.Screens[3]);
            Assert.Contains("[3] button Login\n", wrong.Screens[3]);
            Assert.Contains("---- MainMenuPage ----", wrong.Last);
        }

        [Fact]
        public void DevSuffixSignsInAgainstTheDevelopmentUrl()
        {
            using var server = new ToolServerProcess();
            var settings = new Dictionary<string, string> { ["MELLAVIO_PROD_URL"] = "http://127.0.0.1:9/MagicXPI/MgWebRequester.dll?" };

            // The prod URL is pointed away from the server, so reaching the main menu shows that
            // the +dev suffix on the typed user name sent the login to DevUrl.
            var run = new PhoneRun(server, PhoneRun.NewDataDir(), settings, "type 1 worker+dev", "type 2 worker1", "tap 3");

            Assert.Contains("---- MainMenuPage ----", run.Last);
        }

        [Fact]
        public void MainMenuCountsToolsAndEnablesCheckingForManagersOnly()
        {
            using var server = new ToolServerProcess();

            // These counts come from the seed. Sync without a count or error colour means an empty
            // queue. Build 12, the default, shows no update banner.
            var worker = new PhoneRun(server, PhoneRun.NewDataDir(), "type 1 worker", "type 2 worker1", "tap 3");
            Assert.Contains("button Check Out (disabled)", worker.Last);
            Assert.Contains("button Check In (disabled)", worker.Last);
            Assert.Contains("button Receive Tools (2)", worker.Last);
            Assert.Contains("button Checked Out (1) (error colour)", worker.Last);
            Assert.Contains("button Maintenance (1) (error colour)", worker.Last);
            Assert.Contains("button Out of Service (1) (error colour)", worker.Last);
            Assert.Contains("button Sync\n", worker.Last);
            Assert.DoesNotContain("Update available", worker.Last);

            var manager = new PhoneRun(server, PhoneRun.NewDataDir(), "type 1 manager", "type 2 manager1", "tap 3");
            // A manager's Check Out and Check In buttons carry no (disabled) marker.
            Assert.Contains("[2] button Check Out\n", manager.Last);
            Assert.Contains("[3] button Check In\n", manager.Last);
        }

        [Fact]
        public void ReceiveToolsIsOnlyForADeliverReceiptCustomer()
        {
            // Only deliver_receipt_process is turned off in this server's seed.
            using var server = new ToolServerProcess(seed => seed["customer"]["deliver_receipt_process"] = false);

            var run = new PhoneRun(server, PhoneRun.NewDataDir(), "type 1 worker", "type 2 worker1", "tap 3");

            Assert.Contains("---- MainMenuPage ----", run.Last);
            Assert.DoesNotContain("Receive Tools", run.Last);
        }

        [Fact]
        public void AnOlderBuildShowsTheUpdateBannerWhichOpensTheStore()
        {
            using var server = new ToolServerProcess();
            var settings = new Dictionary<string, string> { ["MELLAVIO_APP_BUILD"] = "11" };

            // Build 11 signs in but shows the banner as element 11 of the main menu at Screens[3].
            // Tapping it opens the store link in the browser.
            var run = new PhoneRun(server, PhoneRun.NewDataDir(), settings, "type 1 manager", "type 2 manager1", "tap 3", "tap 11");

            Assert.Contains("v.1.0 (11)", run.Screens[3]);
            Assert.Contains("[11] tap\n    Update available. Click here to update.", run.Screens[3]);
            Assert.Contains("[browser] opens https://play.store.test/tms", run.Last);
        }
    }
}
