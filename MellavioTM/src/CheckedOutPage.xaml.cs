/*
 * Code-behind for the checked-out tools page: it binds to a CheckedOutPageController, passes each
 * appearance on to it, and opens the tools list for the late or out category.
 */
using System;
using Xamarin.Forms;

namespace Mellavio.TM
{
	public partial class CheckedOutPage : ContentPage
	{
		private CheckedOutPageController controller;

		public CheckedOutPage()
		{
			InitializeComponent();

			controller = new CheckedOutPageController();
			BindingContext = controller;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Passing the event on makes the controller refresh its counts each time the page is
			// shown, including on return from a tools page.
			controller.OnAppearing();
		}

		private async void OnBack(object? sender, EventArgs e)
		{
			await Navigation.PopAsync();
		}

		private async void OnToolsLateButton(object? sender, EventArgs e)
		{
			await Extensions.NavigateToToolsPage(ToolCategory.CheckedOutLate, Navigation);
		}

		private async void OnToolsOutButton(object? sender, EventArgs e)
		{
			await Extensions.NavigateToToolsPage(ToolCategory.CheckedOut, Navigation);
		}
	}
}
