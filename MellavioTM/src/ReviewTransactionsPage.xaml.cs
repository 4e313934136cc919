/*
 * Builds a phone item template loaded by a PhoneTemplate that points back to this page, gives it
 * to the page's template selector, and binds the page to a new controller that handles appearance
 * and row deletion.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Mellavio.TM
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReviewTransactionsPage : ContentPage
    {
        private ReviewTransactionsPageController controller;
        public ReviewTransactionsPage()
        {
            this.InitializeComponent();
            // This runs after InitializeComponent because the selector is looked up in Resources;
            // the template's views come from PhoneTemplate.LoadDataTemplate.
            var phoneTemplate = new DataTemplate();
            ((IDataTemplate)phoneTemplate).LoadTemplate = new PhoneTemplate { root = this }.LoadDataTemplate;
            ((ReviewTransactionsDataTemplateSelector)this.Resources["myTemplateSelector"]).PhoneTemplate = phoneTemplate;
            controller = new ReviewTransactionsPageController();
            this.BindingContext = controller;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The controller refreshes its own state each time the page is shown.
            this.controller.OnAppearing();
        }
        private async void OnBackPressed(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
        private void OnDeleteButton(object sender, EventArgs e)
        {
            // The row's item is read from the tapped image's binding context and handed, with this
            // page, to the controller.
            var model = (sender as Image).BindingContext as ToolTransactionModel;
            this.controller.Delete(this, model);
        }
    }
}
