/*
 * Presents tools to accept or reject, with the work done by a controller that serves as the
 * binding context. Appearance is forwarded to the controller, and each button tap passes that
 * row's ToolModel to it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mellavio.TM
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReceiveToolsPage : ContentPage
	{
		private readonly ReceiveToolsPageController controller;

		public ReceiveToolsPage()
		{
			InitializeComponent();

			controller = new ReceiveToolsPageController();
			// XAML bindings on this page resolve against the controller from here on.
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

		private void OnAcceptTool(object sender, EventArgs e)
		{
			// Each button takes its row's ToolModel as BindingContext.
			ToolModel tool = (sender as Button).BindingContext as ToolModel;
			controller.AcceptTool(tool);
		}

		private void OnRejectTool(object sender, EventArgs e)
		{
			ToolModel tool = (sender as Button).BindingContext as ToolModel;
			controller.RejectTool(tool);
		}
	}
}
