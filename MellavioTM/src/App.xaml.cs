/*
 * Holds the running app in a static property and switches the whole screen by replacing MainPage
 * with the root, login or menu page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mellavio.TM
{
    public partial class App : Application
    {        
        public static App Instance { get; private set; }

        /// <summary>
        /// The cast throws unless MainPage is a NavigationPage, as it is after ShowMainMenuPage.
        /// </summary>
        public NavigationPage MainNavigationPage => (NavigationPage)MainPage;

        public App()
        {
            // Set first so pages built during startup can already reach Instance.
            Instance = this;
            InitializeComponent();
            ShowRootPage();
        }

        protected override void OnStart()
        {

        }

        protected override void OnSleep()
        {

        }

        protected override void OnResume()
        {

        }

        public void ShowRootPage()
        {
            MainPage = new RootPage();
        }

        public void ShowMainMenuPage()
        {
            MainPage = new NavigationPage(new MainMenuPage());
        }

        public void ShowLoginPage()
        {
            MainPage = new LoginPage();
        }
    }
}
