/*
 * Backs a page that lists transaction errors: each time the page appears, the errors are fetched
 * and published through Data so bound views refresh. Delete and DeleteAll first ask the user to
 * confirm with an alert on the page passed in. A single reset reloads the list afterwards, while
 * resetting all pops the page and shows a toast instead.
 */
namespace Mellavio.TM
{
    using System;
    using System.Collections.Generic;
    using Common;
    using Xamarin.Forms;

    public class ErrorPageController : BasePageController
    {
        #region Properties

        private List<TransactionResponse> data;
        
        //  ========================================

        public List<TransactionResponse> Data
        {
            get => this.data;
            private set
            {
                // The static object.Equals compares list references here, so assigning the same
                // instance raises nothing, while a new list with identical items still notifies.
                if (Equals(this.data, value))
                    return;

                this.data = value;
                this.NotifyPropertyChanged(nameof(this.Data));
            }
        }
        #endregion

        public override void OnAppearing()
        {
            base.OnAppearing();
            LoadData();
        }

        private async void LoadData()
        {
            // Callers do not await this, so Data is replaced whenever the fetch completes, after
            // OnAppearing or Delete has returned.
            this.Data = await TransactionErrorController.GetTransactionErrors();
        }
        
        //  ========================================
        // EVENTS
        
        public async void Delete(ContentPage page, TransactionResponse transaction)
        {
            if (await page.DisplayAlert("Reset", "Are you sure you want to reset error?", "Reset", "Cancel"))
            {
                AppHud.Show();
                await TransactionErrorController.DeleteTransactionError(transaction);
                AppHud.Dismiss();
                LoadData();
            }
        }
        
        public async void DeleteAll(ContentPage page)
        {
            if (await page.DisplayAlert("Reset All", "Are you sure you want to reset all errors?", "Reset", "Cancel"))
            {
                AppHud.Show();
                await TransactionErrorController.DeleteTransactionErrors();
                await page.Navigation.PopAsync();
                AppHud.Toast("All errors were deleted");
            }
        }
    }
}
