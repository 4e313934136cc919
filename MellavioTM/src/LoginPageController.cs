/*
 * Holds the sign-in form state for binding and runs the sign-in flow. The Username and Password
 * setters notify only when the value differs by ordinal comparison, and IsLoginEnabled lets the
 * view disable the login control while a request runs. SignIn rejects blank fields with a toast,
 * then authenticates and switches the app to the main menu, or records the exception and shows its
 * message.
 */
namespace Mellavio.TM
{
    using System;
    using Common;
    using Microsoft.AppCenter.Crashes;
    using Xamarin.Forms;


    public class LoginPageController : BasePageController
    {
        #region Properties
        
        private String username;
        private String password;
        private bool isLoginEnabled = true;

        //  ========================================
        
        public String Username
        {
            get => this.username;
            set
            {
                // Ordinal comparison is case-sensitive, so changing only letter case, e.g. "bob"
                // to "Bob", still counts as a change and notifies.
                if (String.Equals(this.username, value, StringComparison.Ordinal))
                    return;
                
                this.username = value;
                this.NotifyPropertyChanged(nameof(this.Username));
            }
        }
        
        //  ========================================
        
        public String Password
        {
            get => this.password;
            set
            {
                if (String.Equals(this.password, value, StringComparison.Ordinal))
                    return;
                
                this.password = value;
                this.NotifyPropertyChanged(nameof(this.Password));
            }
        }
        
        //  ========================================
        
        public bool IsLoginEnabled
        {
            get => this.isLoginEnabled;
            set
            {
                if (this.isLoginEnabled == value)
                    return;
                
                this.isLoginEnabled = value;
                this.NotifyPropertyChanged(nameof(this.IsLoginEnabled));
            }
        }
        
        //  ========================================

        public String Version => Constants.AppVersion;
        #endregion

        public override void OnAppearing()
        {
            base.OnAppearing();
        }
        
        //  ========================================
        // EVENTS
        
        public async void SignIn(ContentPage page)
        {
            //  Check
            if (String.IsNullOrWhiteSpace(this.Username))
            {
                // Whitespace-only input such as "   " counts as empty, so no request is made and
                // the loader is never shown.
                AppHud.Toast("Please enter username");
                return;
            }
            
            if (String.IsNullOrWhiteSpace(this.Password))
            {
                AppHud.Toast("Please enter password");
                return;
            }
            
            //  Show Loader
            AppHud.Show();
            // Disabled before the await so repeated taps cannot start a second authentication;
            // only the failure path re-enables it, since success moves on to the main menu.
            this.IsLoginEnabled = false;
            
            try
            {
                await AuthenticationController.Authenticate(this.Username, this.Password);
                App.Instance.ShowMainMenuPage();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                
                //  Toast
                this.IsLoginEnabled = true;
                AppHud.Toast(e.Message);
            }
            finally
            {
                // Runs on both outcomes, after the page switch or the error toast has been
                // requested.
                AppHud.Dismiss();
            }
        }
    }
}
