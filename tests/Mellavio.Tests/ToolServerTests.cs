/*
 * Integration tests that run the app's authentication, tool, job and transaction controllers and
 * its data access in this process against a local ToolServerProcess. xUnit creates a new instance
 * for each test, so each test gets its own server, data directory and URLs through
 * InitializeAsync. It then logs out to clear cached state, and DisposeAsync shuts the server down.
 * Parallel runs are disabled because every test shares process environment variables and the
 * static AppContext.Current.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mellavio.Phone;
using Mellavio.TM;
using Mellavio.TM.DataAccess;
using Xunit;
using AppContext = Mellavio.TM.AppContext;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mellavio.Tests
{
    /// <summary>
    /// The app's own DataAccess and controllers, in this process, against the tool server
    /// stand-in.
    /// </summary>
    public sealed class ToolServerTests : IAsyncLifetime
    {
        /// <summary>
        /// Its ProdUrl and DevUrl become the app's server addresses in InitializeAsync.
        /// </summary>
        private readonly ToolServerProcess server = new ToolServerProcess();

        public async Task InitializeAsync()
        {
            PhonePlatform.Install();
            // The data directory and both URLs are read from environment variables, so they must
            // be set before any controller call.
            Environment.SetEnvironmentVariable("MELLAVIO_DATA_DIR", PhoneRun.NewDataDir());
            Environment.SetEnvironmentVariable("MELLAVIO_PROD_URL", server.ProdUrl);
            Environment.SetEnvironmentVariable("MELLAVIO_DEV_URL", server.DevUrl);
            // Clears what an earlier test left in the app's caches.
            await AuthenticationController.Logout();
        }

        public Task DisposeAsync()
        {
            server.Dispose();
            return Task.CompletedTask;
        }

        [Fact]
        public async Task SignInStoresTheAccountAndAWrongPasswordIsRefused()
        {
            // ThrowsAsync<Exception> passes only when the exact type Exception is thrown, not a
            // subclass.
            var wrong = await Assert.ThrowsAsync<Exception>(() => AuthenticationController.Authenticate("manager", "nope"));
            Assert.Equal("Error authenticating", wrong.Message);
            // A refused sign-in must leave no account behind.
            Assert.Null(AppContext.Current.Account);

            await AuthenticationController.Authenticate("manager", "manager1");

            var account = AppContext.Current.Account;
            Assert.False(string.IsNullOrWhiteSpace(account.Token));
            Assert.Equal(SecurityLevel.Manager, account.Security);
            Assert.Equal(12001, account.ToolManagement.CustomerConfig.AddressNumber);
            // The token must be saved to preferences.json in the preferences data folder, not only
            // held in memory.
            Assert.Contains(account.Token, File.ReadAllText(Path.Combine(Xamarin.Essentials.Preferences.DataFolder, "preferences.json")));
            // Signing in also fills the local database, which now holds 9 tools.
            Assert.Equal(9, (await DatabaseController.GetAllTools()).Count);
        }

        [Fact]
        public async Task DevSuffixSignsInWithoutItAgainstTheDevelopmentUrl()
        {
            // Production now points at an address other than the server's, so this sign-in
            // succeeds only if the "+dev" suffix routes it to DevUrl.
            Environment.SetEnvironmentVariable("MELLAVIO_PROD_URL", "http://127.0.0.1:9/MagicXPI/MgWebRequester.dll?");

            await AuthenticationController.Authenticate("worker+dev", "worker1");

            // The "+dev" suffix is removed from the stored user name.
            Assert.Equal("worker", AppContext.Current.Account.UserName);
            Assert.Equal(TargetServer.Development, Constants.TargetServer);
            Assert.Equal(server.DevUrl, Constants.BaseURL);
        }

        [Fact]
        public async Task ToolsAreReadByIdAndFilteredByOutToAndStatus()
        {
            await AuthenticationController.Authenticate("admin", "admin1");

            var tool = await ToolsDataAccess.Get("T102");
            Assert.Equal("Laser Level", tool.Description);
            // An unknown id gives null rather than an exception.
            Assert.Null(await ToolsDataAccess.Get("NOPE"));

            // The filter is (outTo, status): "worker" with "P" matches only T106, and a null outTo
            // with "O" matches 2 tools.
            var delivered = await ToolsDataAccess.GetList("worker", "P");
            Assert.Equal(new[] { "T106" }, delivered.Select(t => t.ToolId));
            Assert.Equal(2, (await ToolsDataAccess.GetList(null, "O")).Count);
        }

        [Fact]
        public async Task ABatchIsAppliedAndItsStatusPolledBeforeTheToolsAreReadBack()
        {
            await AuthenticationController.Authenticate("admin", "admin1");
            var tools = await ToolController.GetToolList();
            var drill = tools.Single(t => t.ToolId == "T100");
            var saw = tools.Single(t => t.ToolId == "T101");
            var job = (await JobController.GetJobList()).First(j => j.Active);

            await ToolController.CheckOut(drill, "Carla Crew", DateTime.Today.AddDays(2), "O", job);
            // A JSON round trip copies the saw before it is edited, so SaveTool receives both the
            // old values and the new ones.
            var oldSaw = Newtonsoft.Json.JsonConvert.DeserializeObject<ToolModel>(Newtonsoft.Json.JsonConvert.SerializeObject(saw));
            saw.Location = "Truck 9";
            await ToolController.SaveTool(saw, oldSaw);
            // The checkout and the save each queue one local transaction.
            Assert.Equal(2, (await TransactionController.GetTransactions()).Count);

            // After the sync, the queue is empty and reads from the server show both changes.
            await TransactionController.SyncTransactions();

            Assert.Empty(await TransactionController.GetTransactions());
            var drillNow = await ToolsDataAccess.Get("T100");
            Assert.Equal(("O", "Carla Crew", job.JobId), (drillNow.Status, drillNow.OutTo, drillNow.JobId));
            // The server stores due dates in Julian form, so the expected date goes through
            // ToJulian.
            Assert.Equal(DateTime.Today.AddDays(2).ToJulian(), drillNow.DueDate);
            Assert.Equal("Truck 9", (await ToolsDataAccess.Get("T101")).Location);
            Assert.Equal("Truck 9", (await ToolController.GetToolList()).Single(t => t.ToolId == "T101").Location);
        }

        [Fact]
        public async Task ARequestWithABadTokenIsUnauthorized()
        {
            await AuthenticationController.Authenticate("admin", "admin1");
            // A token the server does not accept must surface as UnauthorizedAccessException.
            AppContext.Current.Account.Token = "not-a-token";

            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => ToolsDataAccess.GetList());
        }
    }
}
