namespace Mellavio.TM
{
    using System.Collections.Generic;
    using Common;
    using Xamarin.Forms;

    /// <summary>
    /// Backs the queued-transactions screen; each appearance reloads the list, and a delete goes
    /// through TransactionController after the user confirms.
    /// </summary>
    public class ReviewTransactionsPageController : BasePageController
    {
        #region Properties

        private List<ToolTransactionModel> data;

        //  ========================================

        public List<ToolTransactionModel> Data
        {
            get => this.data;
            private set
            {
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
            this.Data = await TransactionController.GetTransactions();
        }

        //  ========================================
        // EVENTS

        /// <summary>
        /// Removes the transaction and every later one of the same tool, which puts the tool back
        /// as it was before them.
        /// </summary>
        public async void Delete(ContentPage page, ToolTransactionModel transaction)
        {
            if (await page.DisplayAlert("Delete", "Are you sure you want to delete this transaction and the ones after it?", "Delete", "Cancel"))
            {
                AppHud.Show();
                await TransactionController.DeleteTransactionAndAllAfter(transaction);
                AppHud.Dismiss();
                LoadData();
            }
        }
    }
}
