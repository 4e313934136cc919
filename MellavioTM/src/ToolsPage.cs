/*
 * Lists the tools of one category through a controller that acts as the binding context, forwards
 * each appearance to it, and opens edit, check-in or check-out pages for the tool bound to the
 * tapped button.
 */
using Xamarin.Forms;

namespace Mellavio.TM
{
    public partial class ToolsPage : ContentPage
    {
        ToolsPageController controller;

        public ToolsPage(ToolCategory category)
        {
            InitializeComponent();
            controller = new ToolsPageController(category);
            BindingContext = controller;
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including when a pushed page is popped back to this one.
            controller.OnAppearing();
        }

        async void OnBackPressed(object sender, System.EventArgs e) => await Navigation.PopAsync();


        /// <summary>
        /// Each button's binding context is the tool model of its own row.
        /// </summary>
        async void OnEditButton(object sender, System.EventArgs e) =>
            await Navigation.PushAsync(new EditToolPage((sender as Button).BindingContext as ToolModel, null));

        async void OnCheckInButton(object sender, System.EventArgs e) =>
            await Navigation.PushAsync(new CheckInPage((sender as Button).BindingContext as ToolModel));

        async void OnCheckOutButton(object sender, System.EventArgs e) =>
            await Navigation.PushAsync(new CheckOutPage((sender as Button).BindingContext as ToolModel));

        /// <summary>
        /// Passes no existing tool to the edit page.
        /// </summary>
        async void OnAddTool(object sender, System.EventArgs e) =>
            await Navigation.PushAsync(new EditToolPage(null, null));
    }
}
