/*
 * Code-behind for the sign-in screen: it creates its own LoginPageController, makes it the binding
 * context so the XAML binds to its properties, and forwards appearance and the sign-in event to
 * it, passing itself so the controller can show alerts or toasts against this page.
 */
namespace Mellavio.TM
{
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        private readonly LoginPageController controller;
        
        //  ========================================
        // Init
        public LoginPage()
        {
            this.InitializeComponent();
            
            //  Init Controller
            this.controller = new LoginPageController();
            this.BindingContext = this.controller;
        }
        
        //  ========================================
        
        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.controller.OnAppearing();
        }
        
        //  ========================================
        // EVENTS
        
        private void OnSignIn(Object sender, EventArgs e)
        {
            this.controller.SignIn(this);
        }
    }
}
