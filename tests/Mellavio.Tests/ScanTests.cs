/*
 * Signs in on the phone program, points its camera at one or more labels and scans by tapping
 * Check Out or Check In. Each test then checks both the printed screens and the SQLite store left
 * in the run's data directory. Each test starts its own ToolServerProcess and reads results by
 * index from PhoneRun, where Screens[i] follows the i-th command. Stored reads a table back once
 * the run has exited, and the other test classes use it too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mellavio.TM;
using SQLite;
using Xunit;

namespace Mellavio.Tests
{
    /// <summary>Check out and check in by scanning, through the phone stand-in's camera.</summary>
    public sealed class ScanTests
    {
        /// <summary>
        /// Types the user into entry 1 and the password into entry 2, then taps Login. Screens[3]
        /// is then the main menu, so a scan tapped as command 5 shows at Screens[5].
        /// </summary>
        private static readonly string[] SignIn = { "type 1 manager", "type 2 manager1", "tap 3" };

        /// <summary>
        /// Returns every row of T's table from the store file named by Constants.DB_FILE_NAME in
        /// that data directory.
        /// </summary>
        internal static List<T> Stored<T>(string data) where T : new()
        {
            using var db = new SQLiteConnection(Path.Combine(data, Constants.DB_FILE_NAME));
            return db.Table<T>().ToList();
        }

        [Fact]
        public void ScanningACheckedInToolChecksItOut()
        {
            using var server = new ToolServerProcess();
            string data = PhoneRun.NewDataDir();

            // Command 6 taps 7 with Out To still empty and is refused. pick 2 2 sets status choice
            // 2 and pick 4 3 sets job choice 3. Tap 6 opens the Out To list and tap 3 fills Dan
            // Driller by screen 10. The final tap 7 checks the tool out.
            var run = new PhoneRun(server, data, SignIn.Concat(new[]
            {
                "camera label T100", "tap 2", "tap 7", "pick 2 2", "pick 4 3", "tap 6", "tap 3", "tap 7"
            }).ToArray());

            string page = run.Screens[5];
            Assert.Contains("---- CheckOutPage ----", page);
            Assert.Contains("T100\nSerial Number\nHD-100\nLocation\nYard A\nDescription\nHammer Drill\nStatus\nChecked In", page);
            Assert.Contains("choices: 1 Checked Out to Associate, 2 Checked Out for Maintenance, 3 Deliver to Associate", page);
            // The due date defaults to two days ahead. The store keeps it as (year - 1900) * 1000
            // + day of year, so a scan on day 32 of year 124 expects 124034.
            Assert.Contains($"[3] date {DateTime.Today.AddDays(2):MM/dd/yyyy}", page);
            Assert.Contains("choices: 1 NONE, 2 J-301 - Pier Repair, 3 J-302 - Warehouse Roof\n", page);
            Assert.Contains("* toast: Out To field is mandatory", run.Screens[6]);
            Assert.Contains("[5] entry 'Dan Driller'", run.Screens[10]);
            Assert.Contains("---- MainMenuPage ----", run.Last);
            Assert.Contains("* toast: Checked out successfully", run.Last);
            Assert.Contains("button Sync (1) (error colour)", run.Last);

            var tool = Stored<ToolModel>(data).Single(t => t.ToolId == "T100");
            // Choice 2 is stored as status "M", and the job is stored by its id J-302, not by its
            // shown name.
            Assert.Equal(("M", "Dan Driller", "J-302", DateTime.Today.AddDays(2).ToJulian()), (tool.Status, tool.OutTo, tool.JobId, tool.DueDate));
            Assert.Single(Stored<ToolTransactionModel>(data));
        }

        [Fact]
        public void JobsThatFailedToLoadAreFetchedOnTheNextCheckOut()
        {
            using var server = new ToolServerProcess();

            // The network is off only for the first scan, whose jobs request is refused (screen
            // 6). After network on and back, the second tap 2 scans the same label and requests
            // the jobs again.
            var run = new PhoneRun(server, PhoneRun.NewDataDir(), SignIn.Concat(new[]
            {
                "camera label T100", "network off", "tap 2", "network on", "back", "tap 2"
            }).ToArray());

            Assert.Contains("* toast: Connection refused", run.Screens[6]);
            Assert.Contains("choices: 1 NONE, 2 J-301 - Pier Repair, 3 J-302 - Warehouse Roof\n", run.Last);
        }

        [Fact]
        public void OutToChoicesFollowTheCustomerAndTheNetwork()
        {
            using var server = new ToolServerProcess(seed =>
            {
                seed["customer"]["out_user_only"] = true;
                seed["customer"]["deliver_receipt_process"] = false;
            });
            string data = PhoneRun.NewDataDir();

            var run = new PhoneRun(server, data, SignIn.Concat(new[]
            {
                "camera label T101", "tap 2", "tap 6", "back", "network off", "tap 6"
            }).ToArray());

            // With deliver_receipt_process off, Deliver to Associate is not offered. With
            // out_user_only on, the Out To entry is disabled and is filled from the user list that
            // tap 6 opens.
            Assert.Contains("choices: 1 Checked Out to Associate, 2 Checked Out for Maintenance\n", run.Screens[5]);
            Assert.Contains("[5] entry <Select a user> (disabled)", run.Screens[5]);
            Assert.Contains("list (3 rows)\n  [2] row 1\n    admin\n  [3] row 2\n    manager\n  [4] row 3\n    worker", run.Screens[6]);
            // Offline, the list stored on the last fetch is shown.
            Assert.Contains("    admin\n  [3] row 2\n    manager", run.Last);
        }

        [Fact]
        public void ScanningACheckedOutToolChecksItInAndSchedulesMaintenance()
        {
            using var server = new ToolServerProcess();
            string data = PhoneRun.NewDataDir();

            var run = new PhoneRun(server, data, SignIn.Concat(new[] { "camera label T104", "tap 3", "tap 2" }).ToArray());

            Assert.Contains("---- CheckInPage ----", run.Screens[5]);
            Assert.Contains("* toast: Checked in successfully", run.Last);
            Assert.Contains("button Sync (1) (error colour)", run.Last);
            var tool = Stored<ToolModel>(data).Single(t => t.ToolId == "T104");
            Assert.Equal("I", tool.Status);
            // The expected date is derived from today in Julian form, as the stored value is, so
            // the check holds on any day.
            Assert.Equal(DateTime.Today.AddDays(-3 + 30).ToJulian(), tool.MaintDue);
            Assert.Single(Stored<ToolTransactionModel>(data));
        }

        [Fact]
        public void AfterAScanTheScannerIsGoneAndBackReturnsToTheMainMenu()
        {
            using var server = new ToolServerProcess();

            var run = new PhoneRun(server, PhoneRun.NewDataDir(), SignIn.Concat(new[] { "camera label T100", "tap 2", "back" }).ToArray());

            Assert.Contains("---- CheckOutPage ----", run.Screens[5]);
            Assert.Contains("---- MainMenuPage ----", run.Last);
        }

        [Fact]
        public void AnUnknownIdOffersToAddTheTool()
        {
            using var server = new ToolServerProcess();

            var run = new PhoneRun(server, PhoneRun.NewDataDir(), SignIn.Concat(new[] { "camera label NEW-1", "tap 2", "answer Add Tool" }).ToArray());

            // The alert is printed over the main menu, so the scanner has closed before an unknown
            // id is reported. Answering Add Tool opens the edit page with that id.
            Assert.Contains("ALERT Warning: 'NEW-1' does not exist. Add it?", run.Screens[5]);
            Assert.Contains("---- MainMenuPage ----", run.Screens[5]);
            Assert.Contains("---- EditToolPage ----", run.Last);
            Assert.Contains("'NEW-1'", run.Last);
        }

        [Fact]
        public void AToolAlreadyInTheAskedStateIsWarnedOfAndTheScannerCloses()
        {
            using var server = new ToolServerProcess();

            var run = new PhoneRun(server, PhoneRun.NewDataDir(), SignIn.Concat(new[] { "camera label T100", "tap 3", "answer Ok" }).ToArray());

            Assert.Contains("ALERT Warning: 'T100' is already checked in.", run.Screens[5]);
            Assert.Contains("---- MainMenuPage ----", run.Screens[5]);
            Assert.Contains("---- MainMenuPage ----", run.Last);
        }

        [Fact]
        public void SeveralLabelsInOneFrameAreOfferedSortedAndATapChoosesOne()
        {
            using var server = new ToolServerProcess();

            // There is one button per label, sorted T102 before T103 although the frame lists T103
            // first. Tap 5 picks T103.
            var run = new PhoneRun(server, PhoneRun.NewDataDir(), SignIn.Concat(new[] { "camera label T103 T102", "tap 3", "tap 5" }).ToArray());

            Assert.Contains("[4] button T102\n[5] button T103", run.Screens[5]);
            Assert.Contains("---- CheckInPage ----", run.Last);
            Assert.Contains("T103", run.Last);
        }

        [Fact]
        public void WithoutCameraPermissionNoScannerOpens()
        {
            using var server = new ToolServerProcess();

            // Denied permission leaves the app on the main menu with a toast, and no scanner
            // opens.
            var run = new PhoneRun(server, PhoneRun.NewDataDir(), SignIn.Concat(new[] { "camera-permission deny", "tap 2" }).ToArray());

            Assert.Contains("---- MainMenuPage ----", run.Last);
            Assert.Contains("* toast: Camera permission required", run.Last);
        }
    }
}
