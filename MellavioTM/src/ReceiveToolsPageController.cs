/*
 * Loads the list of tools ready to receive when the page appears. It keeps the unfiltered list in
 * RawData and exposes a filtered copy in Data. When a Filter change reaches WhenPropertyChanged,
 * FilterData runs again over the cached RawData without fetching the list again. AcceptTool checks
 * a tool out to the signed-in user, RejectTool checks it in, and both then reload the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Mellavio.TM.Common;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace Mellavio.TM
{
	public class ReceiveToolsPageController : BasePageController
	{
		/// <summary>
		/// The property names, as PropertyChanged reports them.
		/// </summary>
		private static class PropertyNames
		{
			public const string Title = nameof(Title);
			public const string Filter = nameof(Filter);
			public const string Data = nameof(Data);
			public const string RawData = nameof(RawData);
		}

		private string _title;
		private string _filter;
		private List<ToolModel> _data;
		private List<ToolModel> _rawData;
		public string Title
		{
			get => _title;
			private set => SetProperty(ref _title, value, PropertyNames.Title);
		}

		public string Filter
		{
			get => _filter;
			set => SetProperty(ref _filter, value, PropertyNames.Filter);
		}

		public List<ToolModel> Data
		{
			get => _data;
			private set => SetProperty(ref _data, value, PropertyNames.Data);
		}

		private List<ToolModel> RawData
		{
			get => _rawData;
			set => SetProperty(ref _rawData, value, PropertyNames.RawData);
		}
		public ReceiveToolsPageController()
		{
			// The title is set once, from the printed value of the receive-tools category.
			Title = ToolCategory.ReceiveTools.GetPrintedValue();
		}

		public override async void OnAppearing()
		{
			base.OnAppearing();
			try
			{
				await LoadData();
			}
			catch (Exception ex)
			{
				// LoadData's own Dismiss is skipped when it throws, so the busy indicator is
				// dismissed here.
				AppHud.Dismiss();
				Crashes.TrackError(ex);
				AppHud.Toast(ex.Message);
			}
		}
		public async void AcceptTool(ToolModel tool)
		{
			AppHud.Show();
			var currentUser = AppContext.Current.Account.UserName;
			// Reloading afterwards refreshes the list so it reflects the checkout.
			await ToolController.CheckOut(tool, currentUser, null, "O", null);
			await LoadData();
			AppHud.Toast("Tool Accepted");
			AppHud.Dismiss();
		}
		public async void RejectTool(ToolModel tool)
		{
			AppHud.Show();

			await ToolController.CheckIn(tool, true);
			await LoadData();
			AppHud.Toast("Tool Rejected");
			AppHud.Dismiss();
		}
		private async Task LoadData()
		{
			AppHud.Show();
			RawData = await ToolController.GetReadyToolList();
			FilterData();
			AppHud.Dismiss();
		}

		private void FilterData()
		{
			if (string.IsNullOrWhiteSpace(Filter))
			{
				// Copies RawData, so Data is never the same list object as RawData. An empty or
				// whitespace filter shows every tool.
				Data = new List<ToolModel>(RawData);
				return;
			}

			Data = RawData.FindAll(x => x.IsFilteredBy(Filter));
		}

		protected override void WhenPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only Filter triggers refiltering. The Data assignment inside FilterData doesn't
			// match this check, so it doesn't call FilterData again.
			if (e.PropertyName == nameof(Filter))
			{
				FilterData();
			}
		}

	}
}
