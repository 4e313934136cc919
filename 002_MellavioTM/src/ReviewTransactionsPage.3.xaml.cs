using Mellavio.Core;
using Mellavio.Services.SqlLite;
using Mellavio.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mellavio.TM
{       
    //****************************************************************
    // ReviewTransactionsPage
    //****************************************************************
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReviewTransactionsPage : ContentPage
    {
        //============================================================
        // Constructor..............................................
        //============================================================
        public ReviewTransactionsPage()
        {
            // Builds the XAML tree, which wires Tapped to OnDeleteButton, a handler this class
            // must provide. TransactionList binds only after a caller sets BindingContext, since
            // none is set here.
            InitializeComponent();
        }
    }  // class
}  // namespace
