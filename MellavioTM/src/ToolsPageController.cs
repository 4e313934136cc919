/*
 * Page model for one tool category. When the page appears, it loads that category's tools and sets
 * each tool's check-in/out and edit permissions from the account's security. It then copies the
 * tools matching Filter into Data. Changing Filter refilters RawData without reloading. Each
 * property setter raises a change notification only when the value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mellavio.TM.Common;
using Microsoft.AppCenter.Crashes;

namespace Mellavio.TM
{
    public class ToolsPageController : BasePageController
    {
        private string title;
        public string Title
        {
            get => title;
            private set
            {
                if (string.Equals(title, value, StringComparison.Ordinal))
                    return;
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        private string filter;
        public string Filter
        {
            get => filter;
            set
            {
                if (string.Equals(filter, value, StringComparison.Ordinal))
                    return;
                filter = value;
                OnPropertyChanged(nameof(Filter));
            }
        }

        private List<ToolModel> data;
        public List<ToolModel> Data
        {
            get => data;
            private set
            {
                // List does not override Equals, so this compares references. FilterData always
                // builds a new list, so every refilter sends a notification.
                if (Equals(data, value))
                    return;
                data = value;
                OnPropertyChanged(nameof(Data));
            }
        }

        private List<ToolModel> rawData;
        private List<ToolModel> RawData
        {
            get => rawData;
            set
            {
                if (Equals(rawData, value))
                    return;
                rawData = value;
                OnPropertyChanged(nameof(RawData));
            }
        }

        private ToolCategory category;

        /// <summary>
        /// Title is set only here, from the category; its setter is private.
        /// </summary>
        public ToolsPageController(ToolCategory category)
        {
            this.category = category;
            Title = category.GetPrintedValue();
        }

        /// <summary>
        /// async void because it overrides a void hook; an exception from LoadData is reported
        /// here, as the caller does not observe it.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                await LoadData();
            }
            catch (Exception ex)
            {
                AppHud.Dismiss();
                Crashes.TrackError(ex);
                AppHud.Toast(ex.Message);
                return;
            }
            FilterData();
        }

        private async Task LoadData()
        {
            AppHud.Show();
            RawData = await ToolController.GetToolList(category);

            // The flags are written onto tool objects shared with ToolController's cache, so they
            // stay on the cached tools after this page is gone.
            bool isManager = AppContext.Current.Account.Security.IsManager();
            bool isAdmin = AppContext.Current.Account.Security.IsAdmin();

            foreach (var tool in RawData)
            {
                tool.CanCheckInOut = isManager;
                tool.CanEdit = isAdmin;
            }

            // Skipped if GetToolList throws; OnAppearing dismisses the HUD then.
            AppHud.Dismiss();
        }

        /// <summary>
        /// RawData is set only by LoadData, so this must run after a successful load. A blank
        /// Filter shows a copy of all loaded tools.
        /// </summary>
        private void FilterData()
        {
            if (string.IsNullOrWhiteSpace(Filter))
            {
                Data = new List<ToolModel>(RawData);
                return;
            }

            Data = RawData.FindAll(x => x.IsFilteredBy(Filter));
        }

        /// <summary>
        /// Only Filter changes trigger work here; setting Data or RawData does not refilter.
        /// </summary>
        protected override void WhenPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Filter):
                    FilterData();
                    break;
            }
        }
    }
}
