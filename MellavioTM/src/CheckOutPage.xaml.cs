/*
 * Shows a check-out screen for one tool, bound to a controller that holds the form state and
 * performs the check-out; picking a name pushes a selection page whose callback writes the chosen
 * name into the controller.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mellavio.TM
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckOutPage : ContentPage
    {
        CheckOutPageController controller;

        public CheckOutPage(ToolModel tool)
        {
            InitializeComponent();

            // The controller becomes the binding context, so the XAML bindings read and write its
            // properties.
            controller = new CheckOutPageController(tool);
            BindingContext = controller;
        }

        async void OnBackPressed(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        void OnCheckOut(object sender, EventArgs e)
        {
            // The page itself is passed to the controller.
            controller.CheckOut(this);
        }

        async void OnSelectName(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new AssociateByOutToPage(OnNameSelected));
        }

        async void OnNameSelected(AssociateByOutTo name)
        {
            // The chosen name goes onto the bound controller, so the form can show it without
            // extra code here.
            controller.OutTo = name.Name;
            // Closes the selection page and returns to this one.
            await Navigation.PopAsync();
        }
    }
}
