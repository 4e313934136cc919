/*
 * Code-behind for a page bound to its own controller; it forwards page appearance and delete taps
 * to that controller and pops itself off the navigation stack on back.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mellavio.TM
{
	public partial class ErrorPage : ContentPage
	{
        private ErrorPageController controller;
		public ErrorPage()
		{
			InitializeComponent();
            controller = new ErrorPageController();
            // Bindings declared in the page resolve against the controller.
            BindingContext = controller;
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            controller.OnAppearing();
        }
        private async void OnBackPressed(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
        private void OnDeleteButton(object sender, EventArgs e)
        {
            var btn = sender as Image;
            // The tapped image inherits the row item as its BindingContext.
            var action = btn.BindingContext as TransactionResponse;
            controller.Delete(this, action);
        }
        private void OnDeleteAllButton(object sender, EventArgs e)
        {
            controller.DeleteAll(this);
        }

    }
}
