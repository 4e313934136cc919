/*
 * Shows a check-in page for one tool, uses a controller built from that tool as its binding
 * source, and hands check-in work to that controller.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.CodeDom.Compiler;
using Mellavio.Views;


namespace Mellavio.TM
{
	public partial class CheckInPage : ContentPage
	{
		CheckInPageController controller;

		public CheckInPage (ToolModel tool)
		{
			InitializeComponent ();

			controller = new CheckInPageController (tool);
			// Bindings in the page's markup resolve against the controller.
			BindingContext = controller;
		}

		async void OnBackPressed(object sender, EventArgs e){
			await Navigation.PopAsync ();
		}

		void OnCheckIn(object sender, EventArgs e){
			controller.CheckIn (this);
		}
	}
}
