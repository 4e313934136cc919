/*
 * Backs a main menu page: it shows counters for receivable, late, past-due-maintenance,
 * out-of-service tools and unsynced transactions, and it handles sync, logout, app updates and
 * barcode-driven check-in/out. OnAppearing loads a version summary and refreshes every counter
 * through SetupButtons; later calls such as OnUpdateApp read that stored summary. Check-in/out
 * opens a scanner with a tag that encodes the requested direction, and the scanned barcode comes
 * back as a message that the constructor's handler sends to ScanPage_Scanned. Sync and logout both
 * push local transactions first and branch on whether any transaction errors remain afterwards.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.AppCenter.Crashes;
using Mellavio.Core.Pages;
using Mellavio.TM.Model;
using Mellavio.TM.DataAccess;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Mellavio.TM
{
    public class MainMenuPageController : Common.BasePageController
    {
        #region Fields

        /// <summary>
        /// The starting colour and text values in this block match what the Setup methods produce
        /// for a count of zero. The menu therefore looks the same before and after a refresh that
        /// finds nothing.
        /// </summary>
        private Color checkedOutBackgroundColor = Constants.Colors.Primary;

        private string checkedOutText = "Checked Out";

        private Color maintenanceBackgroundColor = Constants.Colors.Primary;

        private string maintenanceText = "Maintenance";

        private Color serviceBackgroundColor = Constants.Colors.Primary;

        private string serviceText = "Out of Service";

        private Color syncBackgroundColor = Constants.Colors.Primary;

        private string syncText = "Sync";

        private bool isUpdateAppVisible;

        private bool isCheckInOutEnabled = true;

        /// <summary>
        /// This field has no initial value, so ReceiveText stays null until SetupReceive has run
        /// once.
        /// </summary>
        private string receiveText;

        private const string TAG = "MainMenuPageController";

        private VersionSummary versionSummary;

        #endregion

        #region Properties

        public bool IsUpdateAppVisible
        {
            get => this.isUpdateAppVisible;
            private set
            {
                // Each setter returns early when the value is unchanged, so bindings are notified
                // only on a real change. Text properties compare with ordinal equality.
                if (this.isUpdateAppVisible == value) return;

                this.isUpdateAppVisible = value;
                this.OnPropertyChanged(nameof(this.IsUpdateAppVisible));
            }
        }

        public string ReceiveText
        {
            get => this.receiveText;
            private set
            {
                if (string.Equals(this.receiveText, value, StringComparison.Ordinal)) return;

                this.receiveText = value;
                this.OnPropertyChanged(nameof(this.ReceiveText));
            }
        }

        public Color CheckedOutBackgroundColor
        {
            get => this.checkedOutBackgroundColor;
            private set
            {
                if (this.checkedOutBackgroundColor == value) return;

                this.checkedOutBackgroundColor = value;
                this.OnPropertyChanged(nameof(this.CheckedOutBackgroundColor));
            }
        }

        public string CheckedOutText
        {
            get => this.checkedOutText;
            private set
            {
                if (string.Equals(this.checkedOutText, value, StringComparison.Ordinal)) return;

                this.checkedOutText = value;
                this.OnPropertyChanged(nameof(this.CheckedOutText));
            }
        }

        public Color MaintenanceBackgroundColor
        {
            get => this.maintenanceBackgroundColor;
            private set
            {
                if (this.maintenanceBackgroundColor == value) return;

                this.maintenanceBackgroundColor = value;
                this.OnPropertyChanged(nameof(this.MaintenanceBackgroundColor));
            }
        }

        public string MaintenanceText
        {
            get => this.maintenanceText;
            private set
            {
                if (string.Equals(this.maintenanceText, value, StringComparison.Ordinal)) return;

                this.maintenanceText = value;
                this.OnPropertyChanged(nameof(this.MaintenanceText));
            }
        }

        public Color ServiceBackgroundColor
        {
            get => this.serviceBackgroundColor;
            private set
            {
                if (this.serviceBackgroundColor == value) return;

                this.serviceBackgroundColor = value;
                this.OnPropertyChanged(nameof(this.ServiceBackgroundColor));
            }
        }

        public string ServiceText
        {
            get => this.serviceText;
            private set
            {
                if (string.Equals(this.serviceText, value, StringComparison.Ordinal)) return;

                this.serviceText = value;
                this.OnPropertyChanged(nameof(this.ServiceText));
            }
        }

        public Color SyncBackgroundColor
        {
            get => this.syncBackgroundColor;
            private set
            {
                if (this.syncBackgroundColor == value) return;

                this.syncBackgroundColor = value;
                this.OnPropertyChanged(nameof(this.SyncBackgroundColor));
            }
        }

        public string SyncText
        {
            get => this.syncText;
            private set
            {
                if (string.Equals(this.syncText, value, StringComparison.Ordinal)) return;

                this.syncText = value;
                this.OnPropertyChanged(nameof(this.SyncText));
            }
        }

        public bool IsCheckInOutEnabled
        {
            get => this.isCheckInOutEnabled;
            // Unlike the other properties, this setter is public. OnAppearing resets it to the
            // manager check every time the page appears.
            set
            {
                if (this.isCheckInOutEnabled == value) return;

                this.isCheckInOutEnabled = value;
                this.OnPropertyChanged(nameof(this.IsCheckInOutEnabled));
            }
        }

        /// <summary>
        /// This value is read from the account on every access and raises no change notification. A
        /// binding therefore picks up a change only when it reads the value again.
        /// </summary>
        public bool IsReceiveToolsVisible => AppContext.Current.Account.DeliverReceiptProcess;

        public string Version => Constants.AppVersion;

        private ContentPage Page { get; }

        #endregion

        #region MainMenuPageController

        public MainMenuPageController(MainMenuPage page)
        {
            this.Page = page;

            // Listen for barcodes scanned on behalf of this page
            WeakReferenceMessenger.Default.Register<BarcodeScannedMessage>(this, (r, m) =>
            {
                if (m.Tag.StartsWith(TAG))
                {
                    var viewModel = (MainMenuPageController)r;
                    // ScanPage_Scanned closes the scanner itself on every branch.
                    viewModel.ScanPage_Scanned(m);
                }
            });
        }

        public override async void OnAppearing()
        {
            this.IsCheckInOutEnabled = AppContext.Current.Account.Security.IsManager();

            // The rest of OnAppearing and OnUpdateApp read this field. This await is outside the
            // try, so a failure here is not caught by the handler below.
            this.versionSummary = await LoginDataAccess.GetVersionSummary();

            // The counters are refreshed before the usability check. When the app version is
            // unusable, the user is still sent back to the root page afterwards, even if the
            // counters could not be loaded.
            try
            {
                await this.SetupButtons();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                AppHud.Toast(e.Message);
            }

            if (!this.versionSummary.IsAppUsable())
            {
                App.Instance.ShowRootPage();
            }
            else
            {
                // The update button is shown only when the app is still usable but is not the
                // newest version.
                this.IsUpdateAppVisible = !this.versionSummary.IsNewestVersion();
            }
        }

        public async void OnUpdateApp()
        {
            // Any platform other than iOS gets the Android store URL. The field is loaded in
            // OnAppearing, so the URL depends on that call having finished.
            await Browser.OpenAsync(Device.RuntimePlatform == Device.iOS ? this.versionSummary.IosStoreUrl : this.versionSummary.AndroidStoreUrl);
        }

        private async Task SetupButtons()
        {
            // The counters refresh one after another. If one fails, the later ones are not
            // refreshed, and the earlier ones keep their new values.
            await this.SetupReceive();
            await this.SetupCheckedOut();
            await this.SetupMaintenance();
            await this.SetupOutOfService();
            await this.SetupSync();
        }

        private async Task SetupReceive()
        {
            var receiveTools = await ToolController.GetToolList(ToolCategory.ReceiveTools);
            // Receive gets only a text counter and no warning colour. For example, 2 tools gives
            // "Receive Tools (2)", and 0 tools gives the plain label.
            this.ReceiveText = receiveTools.Count == 0 ? "Receive Tools" : $"Receive Tools ({receiveTools.Count})";
        }

        private async Task SetupCheckedOut()
        {
            var checkedOutTools = await ToolController.GetToolList(ToolCategory.CheckedOutLate);
            // Any nonzero count switches the button to the error colour. For example, 3 late tools
            // gives the error colour and "Checked Out (3)".
            this.CheckedOutBackgroundColor = checkedOutTools.Count == 0 ? Constants.Colors.Primary : Constants.Colors.Error;
            this.CheckedOutText = checkedOutTools.Count == 0 ? "Checked Out" : $"Checked Out ({checkedOutTools.Count})";
        }

        private async Task SetupMaintenance()
        {
            var maintenanceTools = await ToolController.GetToolList(ToolCategory.MaintenancePastDue);
            this.MaintenanceBackgroundColor = maintenanceTools.Count == 0 ? Constants.Colors.Primary : Constants.Colors.Error;
            this.MaintenanceText = maintenanceTools.Count == 0 ? "Maintenance" : $"Maintenance ({maintenanceTools.Count})";
        }

        private async Task SetupOutOfService()
        {
            var outOfService = await ToolController.GetToolList(ToolCategory.OutOfService);
            this.ServiceBackgroundColor = outOfService.Count == 0 ? Constants.Colors.Primary : Constants.Colors.Error;
            this.ServiceText = outOfService.Count == 0 ? "Out of Service" : $"Out of Service ({outOfService.Count})";
        }

        private async Task SetupSync()
        {
            var transactionList = await TransactionController.GetTransactions();
            // Here the count is of local transactions not yet synced, not of tools.
            this.SyncBackgroundColor = transactionList.Count == 0 ? Constants.Colors.Primary : Constants.Colors.Error;
            this.SyncText = transactionList.Count == 0 ? "Sync" : $"Sync ({transactionList.Count})";
        }

        public async void OnSyncButton()
        {
            var isContinue = await this.Page.DisplayAlert("Sync", "Continue? Syncing will take a while.", "Sync", "Cancel");
            if (!isContinue) return;
            var isSuccess = false;
            
            // Connectivity is checked after the confirmation but before the HUD is shown, so the
            // early return leaves no HUD to dismiss.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await this.Page.DisplayAlert("Warning", "Internet not available", "Ok");
                return;
            }
            
            AppHud.Show();

            try
            {
                await TransactionController.SyncTransactions();
                var errors = await TransactionErrorController.GetTransactionErrors();
                if (errors != null && errors.Count > 0)
                {
                    // When errors remain after the sync, the error page is pushed and no success
                    // toast is shown. The counters are still refreshed below.
                    await this.Page.Navigation.PushAsync(new ErrorPage());
                }
                else
                {
                    // isSuccess is set before the refresh calls. If SetupButtons then throws, the
                    // server-error alert appears and the success toast still shows in finally.
                    // SetupSync also runs a second time inside SetupButtons.
                    isSuccess = true;
                    await this.SetupSync();
                }

                await this.SetupButtons();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                await this.Page.DisplayAlert("Server Error", e.Message, "Ok");
            }
            finally
            {
                AppHud.Dismiss();

                if (isSuccess)
                {
                    AppHud.Toast("Sync successful");
                }
            }
        }

        public async void Logout()
        {
            var isContinue = await this.Page.DisplayAlert("Log out", "Are you sure you want to log out?", "Yes", "No");
            if (!isContinue) return;

            try
            {
                // The HUD is only dismissed in finally, so it stays up during the prompts below.
                // It is also dismissed on the early Cancel returns.
                AppHud.Show();

                await TransactionController.SyncTransactions();
                var errors = await TransactionErrorController.GetTransactionErrors();
                // Sync errors do not block logout. They only add a confirmation, and Cancel keeps
                // the user logged in.
                if (errors?.Count > 0)
                {
                    isContinue = await this.Page.DisplayAlert("Sync Errors", "Sync complete with errors. Do you want to log out?", "Log Out", "Cancel");
                    if (!isContinue) return;

                    await AuthenticationController.Logout();
                    App.Instance.ShowRootPage();
                }
                else
                {
                    await AuthenticationController.Logout();
                    App.Instance.ShowRootPage();
                }
            }
            catch (HttpRequestException)
            {
                // When the HTTP sync fails, the code checks local transactions instead. If any
                // exist, the user is warned that logging out will lose them; with none, logout
                // goes ahead without asking. An exception thrown inside this handler is not caught
                // by the general handler below.
                var trans = await DatabaseController.GetAllTransactions();
                if (trans?.Count > 0)
                {
                    isContinue = await this.Page.DisplayAlert("No Internet Connection", "You have transactions that will be lost if you log out. Do you wish to continue?", "Log Out", "Cancel");
                    if (!isContinue) return;

                    await AuthenticationController.Logout();
                    App.Instance.ShowRootPage();
                }
                else
                {
                    await AuthenticationController.Logout();
                    App.Instance.ShowRootPage();
                }
            }
            catch (Exception e)
            {
                // For any other failure the error is tracked, the user sees the message and stays
                // logged in.
                Crashes.TrackError(e);
                await this.Page.DisplayAlert("Server Error", e.Message, "Ok");
            }
            finally
            {
                AppHud.Dismiss();
            }
        }

        public async void CheckTool(bool shouldCheckIn)
        {
            // The tag carries the requested direction as a suffix, for example
            // "MainMenuPageController-false" for check-out. ScanPage_Scanned reads it back with
            // EndsWith("true").
            var tag = $"{TAG}-{(shouldCheckIn ? "true" : "false")}";
            var isSuccess = await ScanPage.PushAsync(this.Page.Navigation, tag);
            // A false result from ScanPage.PushAsync is reported to the user as missing camera
            // permission.
            if (!isSuccess)
            {
                AppHud.Instance.ShowToast("Camera permission required");
            }
        }

        private async void ScanPage_Scanned(BarcodeScannedMessage message)
        {
            try
            {
                var toolId = message.Value;

                // On an empty or whitespace barcode the method returns without popping the
                // scanner.
                if (string.IsNullOrWhiteSpace(toolId)) return;

                // The match uses string ==, so the barcode must equal ToolId exactly, including
                // case.
                var tool = (await ToolController.GetToolList(false)).Find(t => t.ToolId == toolId);

                if (tool == null)
                {
                    // The scanner is popped before the prompt, so the alert and any EditToolPage
                    // appear over the menu rather than over the scanner.
                    await this.Page.Navigation.PopAsync();
                    var isContinue = await this.Page.DisplayAlert("Warning", $"'{toolId}' does not exist. Add it?", "Add Tool", "Cancel");
                    if (isContinue)
                    {
                        await this.Page.Navigation.PushAsync(new EditToolPage(null, toolId));
                    }

                    return;
                }

                // Only a status of "I", in any case, counts as checked in; every other status
                // counts as checked out.
                var isCheckedIn = tool.Status.EqualsIgnoreCase("I");
                var shouldCheckIn = message.Tag.EndsWith("true", StringComparison.CurrentCultureIgnoreCase);

                // A request that matches the current state is rejected. For example, a "-true" tag
                // on a tool with status "I" shows "already checked in".
                if (isCheckedIn == shouldCheckIn)
                {
                    await this.Page.Navigation.PopAsync(true);
                    var checkedInOut = isCheckedIn ? "in" : "out";
                    await this.Page.DisplayAlert("Warning", $"'{toolId}' is already checked {checkedInOut}.", "Ok");
                    return;
                }

                if (shouldCheckIn)
                {
                    await this.PushPageAndRemoveScanner(new CheckInPage(tool));
                }
                else
                {
                    await this.PushPageAndRemoveScanner(new CheckOutPage(tool));
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                AppHud.Toast(e.Message);
            }
        }

        private async Task PushPageAndRemoveScanner(ContentPage newPage)
        {
            // The new page is pushed first and the scanner is removed afterwards, so Back from the
            // new page returns to the menu, not to the scanner.
            await this.Page.Navigation.PushAsync(newPage);
            // ToList takes a copy of the stack, because RemovePage changes the navigation stack
            // during the loop. Every ScanPage in the stack is removed, not only the top one.
            foreach (var page in this.Page.Navigation.NavigationStack.ToList())
            {
                if (page is ScanPage)
                {
                    this.Page.Navigation.RemovePage(page);
                }
            }
        }
        #endregion
    }
}
