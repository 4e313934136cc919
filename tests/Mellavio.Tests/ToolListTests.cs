/*
 * Walks the phone program's tool lists, tool cards, tool edit page and receive page. Rows and
 * Title pull each list's title and row ids out of a printed screen, so most assertions compare
 * whole id arrays in their on-screen order. SignIn builds the login commands for a seed user, and
 * that user's role decides which buttons are enabled. Store checks afterwards confirm the status
 * and the queued transactions each action left behind.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Mellavio.TM;
using Xunit;

namespace Mellavio.Tests
{
    /// <summary>Tool lists, tool editing and receiving delivered tools, through the phone stand-in.</summary>
    public sealed class ToolListTests
    {
        /// <summary>
        /// The typed password is the user name followed by 1.
        /// </summary>
        private static string[] SignIn(string user) => new[] { $"type 1 {user}", $"type 2 {user}1", "tap 3" };

        /// <summary>The first label of each list row: the tool id.</summary>
        private static string[] Rows(string screen) =>
            Regex.Matches(screen, @"\] row \d+\n\s+(\S+)").Select(m => m.Groups[1].Value).ToArray();

        /// <summary>
        /// Returns the text between "== " and " ==" in the first such heading, or an empty string
        /// when the screen has none.
        /// </summary>
        private static string Title(string screen) => Regex.Match(screen, "== (.*) ==").Groups[1].Value;

        [Fact]
        public void EachListShowsItsCategoryInItsOrder()
        {
            using var server = new ToolServerProcess();

            // Screens 4, 7, 9, 13, 15, 17 and 20 are, in order: the list opened by tap 7, the two
            // lists reached from the menu behind tap 8, the three behind tap 9, and the list
            // opened by tap 10. Screens 6 and 12 are those two menus.
            var run = new PhoneRun(server, PhoneRun.NewDataDir(), SignIn("worker").Concat(new[]
            {
                "tap 7", "back", "tap 8", "tap 2", "back", "tap 3", "back", "back",
                "tap 9", "tap 2", "back", "tap 3", "back", "tap 4", "back", "back", "tap 10"
            }).ToArray());

            // Each list becomes a (title, ids) pair, so a wrong title, a missing or extra tool, or
            // a changed order fails the single comparison.
            var lists = new[] { 4, 7, 9, 13, 15, 17, 20 }.Select(i => (Title(run.Screens[i]), Rows(run.Screens[i])));
            Assert.Equal(new[]
            {
                ("In Service Tools", new[] { "T100", "T101", "T102", "T103", "T104", "T105", "T106", "T107" }),
                ("Tools Late", new[] { "T102" }),
                ("Tools Checked Out", new[] { "T102", "T103" }),
                ("Maintenance Past Due", new[] { "T105" }),
                ("Tools Out For Maintenance", new[] { "T104" }),
                ("Tools With Maintenance Schedules", new[] { "T105", "T104", "T100" }),
                ("Out of Service", new[] { "T108" })
            }, lists);
            Assert.Contains("[2] button Tools Late (1)\n[3] button Tools Out (2)", run.Screens[6]);
            Assert.Contains("[2] button Maintenance Past Due (1)\n[3] button Tools Out (1)\n[4] button Tools With Maintenance Schedules (3)", run.Screens[12]);
        }

        [Theory]
        [InlineData("phone")]
        [InlineData("tablet")]
        public void CardsFollowTheStatusAndOnlyManagersMayCheckToolsInOrOut(string idiom)
        {
            using var server = new ToolServerProcess();
            var settings = new Dictionary<string, string> { ["MELLAVIO_IDIOM"] = idiom };

            // As a worker, tap 7 opens In Service Tools and typing drill into entry 3 filters it
            // to T100 and T103 (screen 5). Tap 5 then opens T100 in view mode.
            var worker = new PhoneRun(server, PhoneRun.NewDataDir(), settings, SignIn("worker").Concat(new[] { "tap 7", "type 3 drill", "tap 5" }).ToArray());
            string list = worker.Screens[4];
            // A checked-in card offers Check Out; a checked-out one shows Out To and Job and
            // offers Check In; any other status offers Check In.
            Assert.Matches(@"row 1\n    T100\n(    .*\n)*?    \[5\] button View\n    \[6\] button Check Out \(disabled\)", list);
            Assert.Matches(@"row 3\n    T102\n(    .*\n)*?    Out To\n    Carla Crew\n    Job\n    Pier Repair\n(    .*\n)*?    \[11\] button View\n    \[12\] button Check In \(disabled\)", list);
            // The tablet's maintenance card offers a fixed Edit, enabled for admins.
            Assert.Matches(@"row 5\n    T104\n(    .*\n)*?    \[17\] button (View|Edit \(disabled\))\n    \[18\] button Check In \(disabled\)", list);
            Assert.Equal(new[] { "T100", "T103" }, Rows(worker.Screens[5]));
            Assert.Contains("== View Tool ==", worker.Last);
            Assert.Contains("[2] entry 'HD-100' (disabled)", worker.Last);
            Assert.DoesNotContain("button Save", worker.Last);

            // For a manager, tap 6 is T100's Check Out, now enabled, and opens check-out for T100.
            // After back, tap 2 opens Add Tool.
            var manager = new PhoneRun(server, PhoneRun.NewDataDir(), settings, SignIn("manager").Concat(new[] { "tap 7", "tap 6", "back", "tap 2" }).ToArray());
            Assert.Contains("[6] button Check Out\n", manager.Screens[4]);
            Assert.Contains("---- CheckOutPage ----", manager.Screens[5]);
            Assert.Contains("T100", manager.Screens[5]);
            Assert.Contains("== Add Tool ==", manager.Last);
        }

        [Fact]
        public void AnAdminEditsAddsAndDeletesTools()
        {
            using var server = new ToolServerProcess();
            string data = PhoneRun.NewDataDir();

            // Commands 4 to 9 edit and save T101; typing abc leaves 12 in entry 6. Commands 10 to
            // 19 add a tool, which is refused while Tool Id is empty, for t101 as T101 exists, and
            // while date 9 is set without a reason. Commands 20 to 22 open T100 and delete it.
            var run = new PhoneRun(server, data, SignIn("admin").Concat(new[]
            {
                "tap 7", "tap 8", "type 3 Truck 9", "type 6 12", "type 6 abc", "tap 13",
                "tap 2", "tap 12", "type 2 t101", "tap 12", "type 2 T200", "type 5 Torque Wrench",
                "date 9 12/01/2026", "tap 12", "date 9 none", "tap 12",
                "tap 5", "tap 12", "answer Yes"
            }).ToArray());

            Assert.Contains("[6] entry '12'", run.Screens[8]);
            Assert.Contains("* toast: Data saved", run.Screens[9]);
            Assert.Contains("T101\n    Circular Saw\n    Location\n    Truck 9", run.Screens[9]);
            Assert.Contains("* toast: 'Tool Id' is mandatory", run.Screens[11]);
            Assert.Contains("* toast: Tool Id already exists", run.Screens[13]);
            Assert.Contains("* toast: 'Out Of Service Reason' is mandatory", run.Screens[17]);
            Assert.Contains("T200", Rows(run.Screens[19]));
            Assert.Contains("ALERT Delete: Are you sure you want to delete this entry?", run.Screens[21]);
            Assert.Equal(new[] { "T101", "T102", "T103", "T104", "T105", "T106", "T107", "T200" }, Rows(run.Last));

            // Ordered by Date, the queue holds one transaction per saved action in the order done.
            // The edit's transaction carries the tool with its new interval of 12.
            var transactions = ScanTests.Stored<ToolTransactionModel>(data).OrderBy(t => t.Date).ToList();
            Assert.Equal(new[] { ActionCode.EditTool, ActionCode.AddTool, ActionCode.DeleteTool }, transactions.Select(t => t.ActionCode));
            Assert.Equal(12, transactions[0].Tool.MaintInterval);
        }

        [Fact]
        public void BackAsksBeforeDroppingEditsAndASavedEditIsNoDelivery()
        {
            using var server = new ToolServerProcess();

            // Back from an unchanged edit returns straight to the list (screen 6). After a change,
            // back asks first (screen 9), and Continue editing keeps the typed Truck 9.
            var run = new PhoneRun(server, PhoneRun.NewDataDir(), SignIn("admin").Concat(new[]
            {
                "tap 7", "tap 8", "tap 1", "tap 8", "type 3 Truck 9", "tap 1", "answer Continue editing", "tap 13", "tap 1", "tap 4"
            }).ToArray());

            Assert.Contains("---- ToolsPage ----", run.Screens[6]);
            Assert.Contains("ALERT Cancel: Are you sure you want to go back? Changes will be lost.", run.Screens[9]);
            Assert.Contains("[3] entry 'Truck 9'", run.Screens[10]);
            // After the save, Receive Tools shows no count and its list has no rows, so saving an
            // edit adds nothing to receive.
            Assert.Contains("[4] button Receive Tools\n", run.Screens[12]);
            Assert.Empty(Rows(run.Last));
        }

        [Fact]
        public void AListThatCannotLoadSaysSo()
        {
            string data = PhoneRun.NewDataDir();
            using (var server = new ToolServerProcess())
            {
                new PhoneRun(server, data, SignIn("worker"));
            }

            // A sync with the server gone empties the store; the list and the menu then fail to
            // load their tools and say so.
            var run = new PhoneRun(null, data, "tap 6", "answer Sync", "answer Ok", "tap 7", "back");

            // Screen 4 follows tap 7. The list's progress indicator is dismissed before the
            // failure toast is shown.
            Assert.Contains("* progress dismissed\n* toast: Connection refused", run.Screens[4]);
            Assert.Contains("* toast: Connection refused", run.Last);
            // The failure appears only as toasts, and no unhandled UI-thread error is written to
            // standard error.
            Assert.DoesNotContain("[ui thread] unhandled", run.Errors);
        }

        [Fact]
        public void ReceiveToolsAcceptsAndRejectsDeliveredTools()
        {
            using var server = new ToolServerProcess();
            string data = PhoneRun.NewDataDir();

            // Typing mixer into entry 2 filters the list to T106, and typing nothing clears the
            // filter. The first tap 5 accepts T106. The second tap 5, with T106's buttons gone,
            // rejects T107.
            var run = new PhoneRun(server, data, SignIn("worker").Concat(new[] { "tap 4", "type 2 mixer", "type 2 ", "tap 5", "tap 5" }).ToArray());

            Assert.Contains("== Receive Tools ==", run.Screens[4]);
            Assert.Equal(new[] { "T106", "T107" }, Rows(run.Screens[4]));
            Assert.Equal(new[] { "T106" }, Rows(run.Screens[5]));
            Assert.Contains("* toast: Tool Accepted", run.Screens[7]);
            // An accepted tool stays listed as changed here, without its buttons.
            Assert.Contains("T106\n    Concrete Mixer\n    Location\n    Yard B\n    Status\n    Checked Out to Associate\n    Next Maintenance Due\n    Maintenance Interval\n  [4] row 2", run.Screens[7]);
            Assert.Contains("* toast: Tool Rejected", run.Last);

            var tools = ScanTests.Stored<ToolModel>(data);
            // Accepting checks the tool out to the signed-in worker as "O", and rejecting stores
            // "R". Each of the two queues one transaction.
            Assert.Equal(("O", "worker"), tools.Where(t => t.ToolId == "T106").Select(t => (t.Status, t.OutTo)).Single());
            Assert.Equal("R", tools.Single(t => t.ToolId == "T107").Status);
            Assert.Equal(2, ScanTests.Stored<ToolTransactionModel>(data).Count);
        }
    }
}
