using Mellavio.TM.DataAccess;
using Mellavio.TM.Model;
using Xamarin.Forms;

namespace Mellavio.TM
{
    /// <summary>
    /// The start router: checks the version summary, then shows the main menu for an account
    /// stored from an earlier run, or the login page when none is. A build the server no longer
    /// accepts stays here with its message.
    /// </summary>
    public class RootPage : ContentPage
    {
        private readonly Label message;

        public RootPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            message = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(16)
            };
            Content = new StackLayout
            {
                Children = { message, new Label { Text = Constants.AppVersion, HorizontalOptions = LayoutOptions.Center, Margin = new Thickness(8) } }
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            var versionSummary = await LoginDataAccess.GetVersionSummary();
            if (!versionSummary.IsAppUsable())
            {
                message.Text = "This version of the app is no longer supported. Please update the app to continue.";
                return;
            }

            if (AppContext.Current.Account != null)
            {
                App.Instance.ShowMainMenuPage();
            }
            else
            {
                App.Instance.ShowLoginPage();
            }
        }
    }
}
