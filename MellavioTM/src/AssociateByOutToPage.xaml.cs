/*
 * Lists AssociateByOutTo entries from a controller used as binding context and hands a tapped
 * entry to the caller's callback.
 */
using System;
using Xamarin.Forms;
using Mellavio.TM.Common;

namespace Mellavio.TM
{
    public partial class AssociateByOutToPage : ContentPage
	{
        private AssociateByOutToPageController controller;
        public AssociateByOutToPage(Action<AssociateByOutTo> selectAction)
        {
            InitializeComponent();
            controller = new AssociateByOutToPageController(selectAction);
            BindingContext = controller;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            controller.OnAppearing();
        }
        async void OnBackPressed(object sender, EventArgs e) => await Navigation.PopAsync();

        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A tapped item of any other type becomes null here, and that null still reaches the
            // callback.
            controller.SetAssociateByOutToName(e.Item as AssociateByOutTo);
        }
    }
}
