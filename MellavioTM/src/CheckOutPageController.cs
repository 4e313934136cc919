/*
 * Backs a tool check-out page. The constructor copies the tool's fields for display, builds the
 * status choices, defaults the due date and starts loading jobs without awaiting them. While jobs
 * load, the submit control stays disabled. Once the list arrives or the load fails, it is enabled
 * again. CheckOut checks that a recipient is given, sends the check-out through ToolController,
 * then pops the page and shows a toast.
 */
using System;
using System.Collections.Generic;
using Mellavio.TM.Common;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Mellavio.TM
{
    public class CheckOutPageController : BasePageController
    {
        #region Properties
        public List<StatusItem> Statuses { get; private set; }
        public List<Job> Jobs { get; private set; }
        public string ToolId { get; private set; }
        public string SerialNumber { get; private set; }
        public string Location { get; private set; }
        public string Description { get; private set; }
        public string Status { get; private set; }
        public StatusItem NewStatus { get; set; }
        public string DateOut { get; private set; }
        public DateTime? DueDate { get; set; }
        public Job Job { get; set; }
        private string outTo;
        public string OutTo
        {
            // Notifies, so that a name chosen on the associate page shows in the entry.
            get { return outTo; }
            set { SetProperty(ref outTo, value); }
        }

        private bool isJobsEnabled;
        public bool IsJobsEnabled
        {
            get { return isJobsEnabled; }
            private set
            {
                // Returning early on an unchanged value avoids redundant notifications;
                // IsSubmitEnabled is notified too because it is derived from this flag.
                if (isJobsEnabled == value) return;
                isJobsEnabled = value;
                NotifyPropertyChanged(nameof(IsSubmitEnabled));
                NotifyPropertyChanged(nameof(IsJobsEnabled));
            }
        }

        /// <summary>
        /// Submit becomes available only once LoadJobs has finished, whether the load succeeded or
        /// threw.
        /// </summary>
        public bool IsSubmitEnabled
        {
            get { return IsJobsEnabled; }
        }

        public bool CanEnterCustomOutTo
        {
            // A null anywhere in the config chain counts as OutUserOnly false, so free-text entry
            // is allowed by default.
            get { return !(AppContext.Current.Account?.ToolManagement?.CustomerConfig?.OutUserOnly ?? false); }
        }

        public string OutToPlaceHolder
        {
            get { return CanEnterCustomOutTo ? "Tap to edit..." : "Select a user"; }
        }
        #endregion Properties

        ToolModel tool;

        #region Constructor
        public CheckOutPageController(ToolModel tool)
        {
            this.tool = tool;

            Statuses = new List<StatusItem>{
                new StatusItem { Key = "O", Text = "Checked Out to Associate" },
                new StatusItem { Key = "M", Text = "Checked Out for Maintenance" }
            };

            // use config setting to determine deliver option...
            if (AppContext.Current.Account.DeliverReceiptProcess)
                Statuses.Add(new StatusItem { Key = "P", Text = "Deliver to Associate" });

            ToolId = tool.ToolId;
            SerialNumber = tool.Serial;
            Location = tool.Location;
            Description = tool.Description;
            Status = PrintedToolStatus.GetPrintedValue(tool.Status);
            // The first status, checked out to an associate, is preselected.
            NewStatus = Statuses[0];
            DateOut = DateTime.Now.ToMellavioString();
            // When the tool's due date converts to null, the default is two days from today, for
            // example due on Wednesday for a Monday check-out.
            DueDate = (tool.DueDate.ToJulianDate() ?? DateTime.Today.AddDays(2));

            LoadJobs();
        }
        #endregion Constructor

        #region Public Methods
        public async void CheckOut(ContentPage page)
        {
            if (string.IsNullOrWhiteSpace(OutTo))
            {
                AppHud.Toast("Out To field is mandatory");
                return;
            }
            // Only a selected job with a positive InternalId is passed on; no selection or any
            // other job sends null.
            Job job = Job?.InternalId > 0 ? Job : null;
            // The page is popped and the success toast shown only after this awaited call returns.
            await ToolController.CheckOut(tool, OutTo, DueDate, NewStatus.Key, job);
            await page.Navigation.PopAsync();

            AppHud.Toast("Checked out successfully");
        }
        #endregion Public Methods

        #region Private Methods
        private async void LoadJobs()
        {
            IsJobsEnabled = false;
            try
            {
                // If this throws, Jobs and Job keep their previous values, and the flag is still
                // re-enabled below.
                List<Job> jobs = await JobController.GetJobList();
                Jobs = jobs.FindAll(x => x.Active);
                // A fresh Job is put first in the list and selected, so the picker opens on an
                // entry that CheckOut treats as no job unless its InternalId is positive.
                Job = new Job();
                Jobs.Insert(0, Job);
                // On the first check-out after sign-in the jobs come from the server after the
                // page has bound, so the picker is told of them.
                NotifyPropertyChanged(nameof(Jobs));
                NotifyPropertyChanged(nameof(Job));
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                AppHud.Toast(e.Message);
            }
            IsJobsEnabled = true;
        }
        #endregion Private Methods
    }

    /// <summary>
    /// Pairs the key passed to ToolController.CheckOut with the text shown in the status picker.
    /// </summary>
    public class StatusItem
    {
        public string Key { get; set; }
        public string Text { get; set; }
        public StatusItem() { }
    }
}
