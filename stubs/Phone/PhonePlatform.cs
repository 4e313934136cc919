// The phone stand-in's platform: what Xamarin.Forms' Android platform and the Android head do for
// the app, and no more. Device.PlatformServices (the UI thread, timers, RuntimePlatform "Android"),
// the system resources, the idiom, the head's IHud and IFileHelper, the network that the network
// switch cuts, and for pages: appearing and disappearing as they show and hide, and the platform
// enabled on each so that alerts reach the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Mellavio.TM;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Mellavio.Phone
{
    public sealed class PhonePlatform : IPlatformServices
    {
        private static readonly PropertyInfo IsPlatformEnabled =
            typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        private static readonly HttpClient Http = new HttpClient();

        public static PhonePlatform Current { get; private set; }

        public UiThread Ui { get; } = new UiThread();

        /// <summary>Alerts that wait for an answer, oldest first.</summary>
        public List<AlertArguments> Alerts { get; } = new List<AlertArguments>();

        /// <summary>Toasts and changes of the progress indicator since the screen was last printed.</summary>
        public List<string> Events { get; } = new List<string>();

        /// <summary>
        /// Installs the platform: MELLAVIO_IDIOM chooses phone (the default) or tablet. The data
        /// folder is MELLAVIO_DATA_DIR, shared with the Preferences stand-in.
        /// </summary>
        public static PhonePlatform Install()
        {
            if (Current != null)
            {
                return Current;
            }
            var platform = new PhonePlatform();
            Current = platform;
            Device.PlatformServices = platform;
            Device.SetIdiom("tablet".Equals(Environment.GetEnvironmentVariable("MELLAVIO_IDIOM"), StringComparison.OrdinalIgnoreCase)
                ? TargetIdiom.Tablet : TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            RegisterResourcesLoader();
            DependencyService.RegisterSingleton<IHud>(new PhoneHud(platform));
            DependencyService.RegisterSingleton<IFileHelper>(new PhoneFileHelper());
            HttpClient.DefaultProxy = new PhoneNetwork();
            MessagingCenter.Subscribe<Page, AlertArguments>(platform, Page.AlertSignalName, (page, alert) => platform.Alerts.Add(alert));
            return platform;
        }

        // Xamarin.Forms reads the stylesheets through its internal IResourcesLoader, which each
        // platform registers; a DispatchProxy may implement an internal interface.
        private static void RegisterResourcesLoader()
        {
            var type = typeof(Application).Assembly.GetType("Xamarin.Forms.IResourcesLoader");
            var create = typeof(DispatchProxy).GetMethods().Single(m => m.Name == nameof(DispatchProxy.Create) && m.GetGenericArguments().Length == 2);
            var loader = create.MakeGenericMethod(type, typeof(ResourcesLoader)).Invoke(null, null);
            typeof(DependencyService).GetMethods().Single(m => m.Name == nameof(DependencyService.RegisterSingleton))
                .MakeGenericMethod(type).Invoke(null, new[] { loader });
        }

        /// <summary>Starts the app on the UI thread, as the head's activity does: new App().</summary>
        public App StartApp()
        {
            App app = null;
            Ui.Run(() =>
            {
                Application.Current = null;
                app = new App();
                app.PropertyChanging += (s, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage))
                        app.MainPage?.SendDisappearing();
                };
                app.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage))
                        Show(app.MainPage);
                };
                Show(app.MainPage);
            });
            return app;
        }

        /// <summary>The page the user sees: the main page, or the top of its navigation stack.</summary>
        public Page CurrentPage
        {
            get
            {
                var page = Application.Current?.MainPage;
                return page is NavigationPage navigation ? navigation.CurrentPage : page;
            }
        }

        /// <summary>The phone's back button: the page may handle it, else the stack pops.</summary>
        public bool Back() => Application.Current.MainPage.SendBackButtonPressed();

        private void Show(Page page)
        {
            if (page == null)
                return;
            Enable(page);
            if (page is NavigationPage navigation)
            {
                foreach (var child in navigation.Pages)
                    Enable(child);
                var controller = (INavigationPageController)navigation;
                Page shown = null;
                // After any change of the stack, once the change is done: the page that was on
                // top disappears and the one now on top appears.
                void Settle() => Ui.Post(_ =>
                {
                    var top = navigation.CurrentPage;
                    if (Application.Current?.MainPage != navigation || top == shown)
                        return;
                    shown?.SendDisappearing();
                    shown = top;
                    top?.SendAppearing();
                }, null);
                controller.PushRequested += (s, e) => { Enable(e.Page); Settle(); };
                controller.InsertPageBeforeRequested += (s, e) => Enable(e.Page);
                controller.PopRequested += (s, e) => Settle();
                controller.PopToRootRequested += (s, e) => Settle();
                controller.RemovePageRequested += (s, e) => Settle();
                Ui.Post(_ =>
                {
                    if (Application.Current?.MainPage != navigation)
                        return;
                    shown = navigation.CurrentPage;
                    navigation.SendAppearing();
                }, null);
                return;
            }
            // Sent once the page is in place, as the platform does after laying it out.
            Ui.Post(_ =>
            {
                if (Application.Current?.MainPage == page)
                    page.SendAppearing();
            }, null);
        }

        private static void Enable(Page page)
        {
            IsPlatformEnabled.SetValue(page, true);
        }

        #region IPlatformServices

        public bool IsInvokeRequired => !Ui.IsOnThread;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Ui.Post(_ => action(), null);

        public Ticker CreateTicker() => new PhoneTicker(Ui);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: case NamedSize.Body: return 16;
                case NamedSize.Large: case NamedSize.Subtitle: return 20;
                case NamedSize.Title: return 22;
                case NamedSize.Header: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            await Http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage on the phone stand-in");

        public void OpenUriAction(Uri uri) => Xamarin.Essentials.Browser.OpenAsync(uri.ToString());

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Ui.Post(__ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null), null, interval, interval);
        }

        public void QuitApplication()
        {
            Environment.Exit(0);
        }

        // Nothing is measured: no native views exist.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(0, 0));

        #endregion
    }

    internal sealed class PhoneTicker : Ticker
    {
        private readonly UiThread ui;
        private Timer timer;

        public PhoneTicker(UiThread ui)
        {
            this.ui = ui;
        }

        protected override void EnableTimer()
        {
            timer = new Timer(_ => ui.Post(__ => SendSignals(), null), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    public sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Reads a resource that XAML names by path (the stylesheets) from its assembly.</summary>
    public class ResourcesLoader : DispatchProxy
    {
        // Serves string GetResource(string resourcePath, Assembly assembly, object target, IXmlLineInfo lineInfo).
        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (targetMethod.Name != "GetResource")
                throw new NotSupportedException(targetMethod.Name);
            string resourcePath = (string)args[0];
            var assembly = (Assembly)args[1];
            string id = assembly.GetCustomAttributes<Xamarin.Forms.Xaml.XamlResourceIdAttribute>()
                .FirstOrDefault(a => a.Path == resourcePath)?.ResourceId ?? throw new FileNotFoundException("No resource " + resourcePath);
            using var reader = new StreamReader(assembly.GetManifestResourceStream(id));
            return reader.ReadToEnd();
        }
    }

    /// <summary>The head's progress indicator and toasts, shown on the text screen.</summary>
    internal sealed class PhoneHud : IHud
    {
        private readonly PhonePlatform platform;

        public PhoneHud(PhonePlatform platform)
        {
            this.platform = platform;
        }

        public void Show() => Add("progress shown");

        public void Dismiss() => Add("progress dismissed");

        public void ShowToast(string message) => Add("toast: " + message);

        private void Add(string text)
        {
            lock (platform.Events)
                platform.Events.Add(text);
        }
    }

    /// <summary>
    /// The phone's network: while the network is switched off, every request goes to a closed
    /// loopback port and fails as it would with no connection.
    /// </summary>
    internal sealed class PhoneNetwork : IWebProxy
    {
        public ICredentials Credentials { get; set; }

        public Uri GetProxy(Uri destination) => new Uri("http://127.0.0.1:9/");

        public bool IsBypassed(Uri host) => Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet;
    }

    /// <summary>The head's files: in the phone's data folder.</summary>
    internal sealed class PhoneFileHelper : IFileHelper
    {
        public string GetLocalFilePath(string filename)
        {
            string folder = Xamarin.Essentials.Preferences.DataFolder;
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, filename);
        }
    }
}
