/*
 * Builds the three button captions for the maintenance page, each starting with plain default
 * text. Each time the page appears, Update fetches the past-due, out and scheduled tool lists one
 * after another and rewrites each caption with that list's count as soon as its own fetch
 * completes. Any failure is reported to App Center Crashes and shown as a toast; captions already
 * set keep their new counts, and the rest keep their earlier values.
 */
using System;
using Microsoft.AppCenter.Crashes;

namespace Mellavio.TM
{
    public class MaintenancePageController : Common.BasePageController
    {
        #region Properties

        string pastDueText = "Maintenance Past Due";
        public string PastDueText
        {
            get => pastDueText;
            set
            {
                // Ordinal comparison means the change notification is raised only when the text
                // actually differs, so repeated refreshes with equal counts cause no rebinding.
                if (!string.Equals(pastDueText, value, StringComparison.Ordinal))
                {
                    pastDueText = value;
                    OnPropertyChanged(nameof(PastDueText));
                }
            }
        }

        string maintenanceOutText = "Tools Out";
        public string MaintenanceOutText
        {
            get => maintenanceOutText;
            set
            {
                if (!string.Equals(maintenanceOutText, value, StringComparison.Ordinal))
                {
                    maintenanceOutText = value;
                    OnPropertyChanged(nameof(MaintenanceOutText));
                }
            }
        }

        string maintenanceScheduleText = "Tools With Maintenance Schedules";
        public string MaintenanceScheduleText
        {
            get => maintenanceScheduleText;
            set
            {
                if (!string.Equals(maintenanceScheduleText, value, StringComparison.Ordinal))
                {
                    maintenanceScheduleText = value;
                    OnPropertyChanged(nameof(MaintenanceScheduleText));
                }
            }
        }

        #endregion

        #region Methods

        public override void OnAppearing()
        {
            base.OnAppearing();
            Update();
        }

        /// <summary>
        /// Because this is async void, OnAppearing returns before any list arrives and no caller
        /// can observe errors, so every exception must be caught inside.
        /// </summary>
        async void Update()
        {
            try
            {
                var pastDueList = await ToolController.GetToolList(ToolCategory.MaintenancePastDue);
                // For example, three past-due tools give the caption "Maintenance Past Due (3)".
                PastDueText = $"Maintenance Past Due ({pastDueList.Count })";
                var outList = await ToolController.GetToolList(ToolCategory.MaintenanceOut);
                MaintenanceOutText = $"Tools Out ({outList.Count })";
                var scheduleList = await ToolController.GetToolList(ToolCategory.MaintenanceSchedule);
                MaintenanceScheduleText = $"Tools With Maintenance Schedules ({scheduleList.Count })";
            }
            catch (Exception ex)
            {
                // A failure at the second fetch leaves the first caption already updated.
                Crashes.TrackError(ex);
                AppHud.Toast(ex.Message);
            }
        }

        #endregion
    }
}
