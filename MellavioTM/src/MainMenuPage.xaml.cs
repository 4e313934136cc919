/*
 * Main menu code-behind that creates a controller bound to this page and uses it as the binding
 * context, so the XAML bindings read from the controller. Button handlers either forward to the
 * controller (check in or out, sync, app update, logout, appearing) or push another page onto this
 * page's navigation stack. Both tool-list buttons open the same tools page through a shared
 * helper, each with a different category.
 */
using Mellavio.Views;
using Xamarin.Forms;

namespace Mellavio.TM
{
    public partial class MainMenuPage : ContentPage
    {
        MainMenuPageController controller;

        public MainMenuPage()
        {
            InitializeComponent();
            // Built after InitializeComponent, so the controller is handed a page whose XAML
            // elements already exist.
            controller = new MainMenuPageController(this);
            BindingContext = controller;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs after the base call, so the controller's appearing logic follows the page's
            // own.
            controller.OnAppearing();
        }

        public void OnUpdateApp(object sender, System.EventArgs e)
        {
            controller.OnUpdateApp();
        }

        void OnLogout(object sender, System.EventArgs e)
        {
            controller.Logout();
        }

        async void OnToolsButton(object sender, System.EventArgs e)
        {
            await Extensions.NavigateToToolsPage(ToolCategory.AllTools, Navigation);
        }

        async void OnCheckedOutButton(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new CheckedOutPage());
        }

        async void OnMaintenanceButton(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new MaintenancePage());
        }

        async void OnReviewTransactionsButton(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new ReviewTransactionsPage());
        }

        async void OnServiceButton(object sender, System.EventArgs e)
        {
            // Opens the same tools page as OnToolsButton, limited to out-of-service tools.
            await Extensions.NavigateToToolsPage(ToolCategory.OutOfService, Navigation);
        }

        void OnCheckInButton(object sender, System.EventArgs e)
        {
            // True selects check-in; OnCheckOutButton passes false for check-out.
            controller.CheckTool(true);
        }

        void OnCheckOutButton(object sender, System.EventArgs e)
        {
            controller.CheckTool(false);
        }

        void OnSyncButton(object sender, System.EventArgs e)
        {
            controller.OnSyncButton();
        }

        async void OnReceiveTools(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new ReceiveToolsPage());
        }
    }
}
