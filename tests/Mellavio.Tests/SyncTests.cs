/*
 * Exercises the phone program's transaction queue: reviewing and deleting queued transactions, and
 * syncing online, offline and with the server gone. It also covers the error page that a failed
 * batch opens and log out, which syncs first. Most tests sign in as admin, queue the three
 * ThreeChanges transactions and continue from the main menu. The queue size is read both from the
 * Sync (n) button and from the store's ToolTransactionModel table. Several tests give one server
 * two or more data directories, to see what one phone's sync leaves for another.
 */
using System.Linq;
using Mellavio.TM;
using Xunit;

namespace Mellavio.Tests
{
    /// <summary>Review transactions, sync, sync errors and log out, through the phone stand-in.</summary>
    public sealed class SyncTests
    {
        private static readonly string[] SignIn = { "type 1 admin", "type 2 admin1", "tap 3" };

        // From the main menu: check T100 out to Bob, edit T100's location, edit T101's location.
        private static readonly string[] ThreeChanges =
        {
            "tap 7", "tap 6", "type 5 Bob", "tap 7", "tap 5", "type 3 Truck 9", "tap 13", "tap 8", "type 3 Shelf", "tap 13", "back"
        };

        [Theory]
        [InlineData("phone")]
        [InlineData("tablet")]
        public void DeletingATransactionRemovesTheLaterOnesOfItsToolAndRestoresIt(string idiom)
        {
            using var server = new ToolServerProcess();
            string data = PhoneRun.NewDataDir();
            var settings = new System.Collections.Generic.Dictionary<string, string> { ["MELLAVIO_IDIOM"] = idiom };

            // Command 15 opens the review list, 16 taps row 1's delete image, 17 confirms and 18
            // goes back. MELLAVIO_IDIOM repeats the run for the phone and tablet layouts.
            var run = new PhoneRun(server, data, settings, SignIn.Concat(ThreeChanges).Concat(new[] { "tap 5", "tap 3", "answer Delete", "back" }).ToArray());

            string review = run.Screens[15];
            Assert.Contains("list (3 rows)", review);
            // Takes only row 1's lines. Each expected value must appear there as a whole line at
            // the card's four-space indent.
            string first = review.Substring(0, review.IndexOf("row 2"));
            foreach (var shown in new[] { "Check Out", "[3] image <delete>", "T100", "HD-100", "Yard A", "Hammer Drill", "Checked Out to Associate", System.DateTime.Today.AddDays(2).ToString("MM/dd/yyyy"), "Bob" })
                Assert.Contains("    " + shown + "\n", first);
            Assert.Contains("ALERT Delete:", run.Screens[16]);
            // Deleting the T100 check-out also removes the later T100 location edit, leaving only
            // T101's Shelf edit.
            Assert.Contains("list (1 rows)", run.Screens[17]);
            Assert.Contains("Shelf", run.Screens[17]);
            Assert.Contains("button Sync (1) (error colour)", run.Last);

            var drill = ScanTests.Stored<ToolModel>(data).Single(t => t.ToolId == "T100");
            // T100's stored row is put back to its values from before both removed transactions.
            Assert.Equal(("I", "Yard A", (string)null), (drill.Status, drill.Location, drill.OutTo));
        }

        [Fact]
        public void SyncSendsTheQueueAndReloadsFromTheServer()
        {
            using var server = new ToolServerProcess();
            string data = PhoneRun.NewDataDir();

            // Commands 15 to 23 run a cancelled sync, then a sync with the network off, which
            // warns and keeps all three (screens 19 and 20). Last comes a successful sync once the
            // network is back.
            var run = new PhoneRun(server, data, SignIn.Concat(ThreeChanges).Concat(new[]
            {
                "tap 6", "answer Cancel", "network off", "tap 6", "answer Sync", "answer Ok", "network on", "tap 6", "answer Sync"
            }).ToArray());

            Assert.Contains("ALERT Warning: Internet not available", run.Screens[19]);
            Assert.Contains("button Sync (3) (error colour)", run.Screens[20]);
            Assert.Contains("* toast: Sync successful", run.Last);
            // The button shows no count and no error colour once the queue is empty.
            Assert.Contains("[6] button Sync\n", run.Last);
            Assert.Empty(ScanTests.Stored<ToolTransactionModel>(data));

            // A second phone reads the changes from the server.
            var other = new PhoneRun(server, PhoneRun.NewDataDir(), new[] { "type 1 worker", "type 2 worker1", "tap 3" });
            // The first phone's store, reloaded by its sync, holds the server's values for both
            // tools.
            var tools = ScanTests.Stored<ToolModel>(data);
            Assert.Equal(("O", "Bob", "Truck 9"), tools.Where(t => t.ToolId == "T100").Select(t => (t.Status, t.OutTo, t.Location)).Single());
            Assert.Equal("Shelf", tools.Single(t => t.ToolId == "T101").Location);
            Assert.Contains("button Checked Out (1) (error colour)", other.Last);
        }

        [Fact]
        public void AnUnreachableServerKeepsTheQueue()
        {
            string data = PhoneRun.NewDataDir();
            using (var server = new ToolServerProcess())
            {
                new PhoneRun(server, data, SignIn.Concat(ThreeChanges).ToArray());
            }

            // The server is gone. Network off warns that the Internet is not available, but this
            // sync reports a server error instead.
            var run = new PhoneRun(null, data, "tap 6", "answer Sync");

            Assert.Contains("ALERT Server Error:", run.Last);
            Assert.Equal(3, ScanTests.Stored<ToolTransactionModel>(data).Count);
        }

        [Fact]
        public void ABatchWithErrorsOpensTheErrorsPageWhereErrorsAreReset()
        {
            using var server = new ToolServerProcess();
            string late = PhoneRun.NewDataDir();
            string leaving = PhoneRun.NewDataDir();
            // Both phones store the seed before T101 is deleted on the server, so their later T101
            // edits sync with errors.
            new PhoneRun(server, late, SignIn);
            new PhoneRun(server, leaving, SignIn);
            // Another phone deletes T101 and syncs first.
            new PhoneRun(server, PhoneRun.NewDataDir(), SignIn.Concat(new[] { "tap 7", "tap 8", "tap 12", "answer Yes", "back", "tap 6", "answer Sync" }).ToArray());

            // late edits T101's location and syncs, and screen 7 is the error page. Tap 4 then
            // Reset clears one error. Tap 2 then Reset clears all errors and returns to the menu.
            var run = new PhoneRun(server, late, "tap 7", "tap 8", "type 3 Shelf", "tap 13", "back", "tap 6", "answer Sync", "tap 4", "answer Reset", "tap 2", "answer Reset");

            Assert.Contains("---- ErrorPage ----", run.Screens[7]);
            Assert.Contains("Code\n    1\n    Details\n    Errors while synchronising. Please check your email.", run.Screens[7]);
            // The failed transaction stays queued, shown again as Sync (1) on the menu.
            Assert.Single(ScanTests.Stored<ToolTransactionModel>(late));
            Assert.Contains("ALERT Reset: Are you sure you want to reset error?", run.Screens[8]);
            Assert.Contains("list (0 rows)", run.Screens[9]);
            Assert.Contains("ALERT Reset All: Are you sure you want to reset all errors?", run.Screens[10]);
            Assert.Contains("---- MainMenuPage ----", run.Last);
            Assert.Contains("* toast: All errors were deleted", run.Last);
            Assert.Contains("button Sync (1) (error colour)", run.Last);

            // Log out syncs first. Errors in that sync ask again before leaving, and answering Log
            // Out continues to the login page.
            var logout = new PhoneRun(server, leaving, "tap 7", "tap 8", "type 3 Shelf", "tap 13", "back", "tap 1", "answer Yes", "answer Log Out");
            Assert.Contains("ALERT Sync Errors: Sync complete with errors. Do you want to log out?", logout.Screens[7]);
            Assert.Contains("---- LoginPage ----", logout.Last);
        }

        [Fact]
        public void LogOutSyncsClearsAndLeadsToTheLoginPage()
        {
            using var server = new ToolServerProcess();
            string data = PhoneRun.NewDataDir();

            // The first log out is refused with No and stays on the menu (screen 16). The second
            // log out is accepted.
            var run = new PhoneRun(server, data, SignIn.Concat(ThreeChanges).Concat(new[] { "tap 1", "answer No", "tap 1", "answer Yes" }).ToArray());

            Assert.Contains("ALERT Log out: Are you sure you want to log out?", run.Screens[15]);
            Assert.Contains("---- MainMenuPage ----", run.Screens[16]);
            Assert.Contains("---- LoginPage ----", run.Last);
            Assert.Empty(ScanTests.Stored<ToolTransactionModel>(data));
            string other = PhoneRun.NewDataDir();
            new PhoneRun(server, other, SignIn);
            // A new phone signing in sees T101 at Shelf, so the log out sent the queue before
            // clearing it.
            Assert.Equal("Shelf", ScanTests.Stored<ToolModel>(other).Single(t => t.ToolId == "T101").Location);
        }

        [Fact]
        public void LogOutWithTheServerUnreachableWarnsOfLostTransactions()
        {
            string queued = PhoneRun.NewDataDir();
            string empty = PhoneRun.NewDataDir();
            using (var server = new ToolServerProcess())
            {
                new PhoneRun(server, queued, SignIn.Concat(ThreeChanges).ToArray());
                new PhoneRun(server, empty, SignIn);
            }

            var run = new PhoneRun(null, queued, "tap 1", "answer Yes", "answer Log Out");
            // With no server and a non-empty queue, log out warns that the transactions will be
            // lost. Answering Log Out goes on to the login page.
            Assert.Contains("ALERT No Internet Connection: You have transactions that will be lost if you log out. Do you wish to continue?", run.Screens[2]);
            Assert.Contains("---- LoginPage ----", run.Last);

            // With an empty queue there is no warning, and answering Yes reaches the login page.
            var none = new PhoneRun(null, empty, "tap 1", "answer Yes");
            Assert.Contains("---- LoginPage ----", none.Last);
        }
    }
}
