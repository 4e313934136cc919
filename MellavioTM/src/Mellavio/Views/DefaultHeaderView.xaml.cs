using Mellavio.TM;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mellavio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultHeaderView : ContentView
    {
        /// <summary>
        /// Bindings and styles set this property through SetValue directly, so the equality check
        /// and extra notification in the setter run only when Title is assigned from code.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
        BindableProperty.Create("Title", typeof(string), typeof(DefaultHeaderView), "No Title");
        public string Title
        {
            set
            {
                if (String.Equals(Title, value))
                    return;

                SetValue(TitleProperty, value);
                OnPropertyChanged();
            }
            get => (string)GetValue(TitleProperty);
        }

        public static readonly BindableProperty LeftButtonVisibleProperty =
        BindableProperty.Create("LeftButtonVisible", typeof(Boolean), typeof(DefaultHeaderView), true);
        public bool LeftButtonVisible
        {
            set
            {
                if (LeftButtonVisible == value)
                    return;

                SetValue(LeftButtonVisibleProperty, value);
                OnPropertyChanged();
            }
            get => (Boolean)GetValue(LeftButtonVisibleProperty);
        }


        public static readonly BindableProperty LeftButtonImageProperty =
        BindableProperty.Create("LeftButtonImage", typeof(string), typeof(DefaultHeaderView), "chevron_left_white");
        public string LeftButtonImage
        {
            set
            {
                if (String.Equals(LeftButtonImage, value))
                    return;

                SetValue(LeftButtonImageProperty, value);
                OnPropertyChanged();
            }
            get => (string)GetValue(LeftButtonImageProperty);
        }

        public event EventHandler LeftButtonClicked;
        /// <summary>
        /// Being async void, a failure in PopAsync never reaches the caller and is raised on the UI
        /// thread instead.
        /// </summary>
        public async void OnLeftButtonClicked(object sender, EventArgs e)
        {
            
            // Any subscriber replaces the default back navigation entirely. The main navigation
            // page pops only when nobody handles the event.
            if (LeftButtonClicked != null)
                LeftButtonClicked(sender, e);
            else
                await App.Instance.MainNavigationPage.PopAsync();
        }

        /// <summary>
        /// Two-way by default, so a binding on RightButtonVisible also writes changes back to its
        /// source.
        /// </summary>
        public static readonly BindableProperty RightButtonVisibleProperty =
        BindableProperty.Create("RightButtonVisible", typeof(Boolean), typeof(DefaultHeaderView), false, BindingMode.TwoWay);
        public bool RightButtonVisible
        {
            set
            {
                if (RightButtonVisible == value)
                    return;

                SetValue(RightButtonVisibleProperty, value);
                OnPropertyChanged();
            }
            get => (Boolean)GetValue(RightButtonVisibleProperty);
        }

        public static readonly BindableProperty RightButtonImageProperty =
        BindableProperty.Create("RightButtonImage", typeof(string), typeof(DefaultHeaderView), "chevron_left_white");
        public string RightButtonImage
        {
            set
            {
                if (String.Equals(RightButtonImage, value))
                    return;

                SetValue(RightButtonImageProperty, value);
                OnPropertyChanged();
            }
            get => (string)GetValue(RightButtonImageProperty);
        }

        public event EventHandler RightButtonClicked;
        /// <summary>
        /// The right button has no default action; with no subscribers a tap does nothing.
        /// </summary>
        public void OnRightButtonClicked(object sender, EventArgs e)
        {
            RightButtonClicked?.Invoke(sender, e);
        }


        /// <summary>
        /// The XAML binds to this view by x:Reference, so the inherited BindingContext does not
        /// feed these properties.
        /// </summary>
        public DefaultHeaderView()
        {
            InitializeComponent();
        }


    }
}
