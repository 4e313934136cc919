/*
 * Supplies the late and out button labels for the checked-out page, appending tool counts fetched
 * from ToolController each time the page appears.
 */
using System;
using Microsoft.AppCenter.Crashes;

namespace Mellavio.TM
{
	public class CheckedOutPageController : Common.BasePageController
	{
		#region Properties

		/// <summary>
		/// Shown without a count until the first fetch finishes.
		/// </summary>
		private string _lateText = "Tools Late";
		public string LateText
		{
			get => _lateText;
			private set => SetProperty(ref _lateText, value, nameof(LateText));
		}

		private string _outText = "Tools Out";
		public string OutText
		{
			get => _outText;
			private set => SetProperty(ref _outText, value, nameof(OutText));
		}

		#endregion

		#region Page State

		public override void OnAppearing()
		{
			base.OnAppearing();

			Update();
		}

		/// <summary>
		/// OnAppearing does not wait for this. If the second fetch fails, LateText is already
		/// updated and OutText keeps its old value; the error is logged and toasted.
		/// </summary>
		private async void Update()
		{
			try
			{
				var lateTools = await ToolController.GetToolList(ToolCategory.CheckedOutLate);

				LateText = $"Tools Late ({lateTools.Count})";

				var outTools = await ToolController.GetToolList(ToolCategory.CheckedOut);

				OutText = $"Tools Out ({outTools.Count})";
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex);
				AppHud.Toast(ex.Message);
			}
		}

		#endregion
	}
}
