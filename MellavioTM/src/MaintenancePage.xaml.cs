/*
 * Code-behind for the maintenance menu page: it creates its controller, makes it the binding
 * context and forwards appearance events to it so the tool counts reload each time the page is
 * shown. The three category buttons each open the tools page filtered to one maintenance category,
 * and the back button pops this page off the navigation stack.
 */
namespace Mellavio.TM
{
    public partial class MaintenancePage
    {
        private MaintenancePageController controller;

        public MaintenancePage()
        {
            InitializeComponent();
            controller = new MaintenancePageController();
            // Set here so bindings on the page read the controller's caption properties and react
            // to its change notifications.
            BindingContext = controller;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including a return from a tools page, so the counts
            // reflect any changes made there.
            controller.OnAppearing();
        }

        private async void OnBack(object sender, System.EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private async void OnPastDueButton(object sender, System.EventArgs e)
        {
            await Extensions.NavigateToToolsPage(ToolCategory.MaintenancePastDue, Navigation);
        }

        private async void OnToolsOutButton(object sender, System.EventArgs e)
        {
            await Extensions.NavigateToToolsPage(ToolCategory.MaintenanceOut, Navigation);
        }

        private async void OnToolsMaintenanceScheduleButton(object sender, System.EventArgs e)
        {
            await Extensions.NavigateToToolsPage(ToolCategory.MaintenanceSchedule, Navigation);
        }
    }
}
