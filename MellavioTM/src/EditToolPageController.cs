/*
 * Backs a page that adds, views, edits or deletes one tool record. The constructor copies a
 * ToolModel into bindable properties and, for an existing tool, keeps a JSON round-trip copy as
 * the pre-edit snapshot. Later property changes pass through WhenPropertyChanged, which sets
 * IsEdited and parses the maintenance interval text. Save checks the input, writes the values back
 * onto the same ToolModel and hands it to ToolController, along with the snapshot for existing
 * tools. Back and Delete ask the user to confirm before popping the page, and admin rights decide
 * CanEdit, which together with IsNewTool drives the title and visibility flags.
 */
using Mellavio.TM.Common;
using Mellavio.TM.Utility;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Mellavio.TM
{
	public class EditToolPageController : BasePageController
	{
		/// <summary>
		/// The model that Save changes and sends; for a new tool it is the instance built in the
		/// constructor.
		/// </summary>
		ToolModel tool;
		/// <summary>
		/// Stays null for new tools; for existing tools it is a separate copy made before any edit
		/// and passed to SaveTool with the edited tool.
		/// </summary>
		ToolModel originalTool;

		/// <summary>
		/// Raises change notifications for every property whose value is derived from IsNewTool, so
		/// bindings refresh when it flips.
		/// </summary>
		void NotifyAll()
		{
			Notify(nameof(IsDeleteVisible));
			Notify(nameof(IsToolIdEntryVisible));
			Notify(nameof(IsToolIdLabelVisible));
			Notify(nameof(Title));
			Notify(nameof(IsCurrentStatusVisible));
			Notify(nameof(IsNewTool));
		}

		bool isNewTool;
		public bool IsNewTool
		{
			get => isNewTool;
			private set
			{
				if (isNewTool == value)
					return;

				isNewTool = value;
				NotifyAll();
			}
		}

		public bool IsDeleteVisible => !IsNewTool;
		public bool IsToolIdEntryVisible => IsNewTool;
		/// <summary>
		/// The label needs both an existing tool and edit rights, so a non-admin viewing an
		/// existing tool sees neither the entry nor the label.
		/// </summary>
		public bool IsToolIdLabelVisible => !IsNewTool && CanEdit;

		bool canEdit;
		public bool CanEdit
		{
			get => canEdit;
			// Title and IsToolIdLabelVisible both read CanEdit, so they are notified with it.
			private set
			{
				if (canEdit == value)
					return;

				canEdit = value;
				Notify(nameof(IsToolIdLabelVisible));
				Notify(nameof(Title));
				Notify(nameof(CanEdit));
			}
		}

		/// <summary>
		/// A new tool always shows "Add Tool" whatever CanEdit is; an existing one shows "Edit
		/// Tool" for admins and "View Tool" otherwise.
		/// </summary>
		public string Title => IsNewTool ? "Add Tool" : CanEdit ? "Edit Tool" : "View Tool";
		public bool IsCurrentStatusVisible => !IsNewTool;

		bool isEdited;
		public bool IsEdited
		{
			get => isEdited;
			private set
			{
				if (isEdited == value)
					return;

				isEdited = value;
				Notify(nameof(IsEdited));
			}
		}

		string toolId;
		public string ToolId
		{
			get => toolId;
			set
			{
				// Ordinal comparison means assigning the same text raises no notification, so it
				// does not mark the tool as edited.
				if (string.Equals(toolId, value, StringComparison.Ordinal))
					return;

				toolId = value;
				Notify(nameof(ToolId));
			}
		}

		string serialNumber;
		public string SerialNumber
		{
			get => serialNumber;
			set
			{
				if (string.Equals(serialNumber, value, StringComparison.Ordinal))
					return;

				serialNumber = value;
				Notify(nameof(SerialNumber));
			}
		}

		string location;
		public string Location
		{
			get => location;
			set
			{
				if (string.Equals(location, value, StringComparison.Ordinal))
					return;

				location = value;
				Notify(nameof(Location));
			}
		}

		string description;
		public string Description
		{
			get => description;
			set
			{
				if (string.Equals(description, value, StringComparison.Ordinal))
					return;

				description = value;
				Notify(nameof(Description));
			}
		}

		string status;
		public string Status
		{
			get => status;
			// Status, DateOut and OutTo have private setters and are absent from the edited
			// switch, so they are display values set only by the constructor.
			private set
			{
				if (string.Equals(status, value, StringComparison.Ordinal))
					return;

				status = value;
				Notify(nameof(Status));
			}
		}

		string dateOut;
		public string DateOut
		{
			get => dateOut;
			private set
			{
				if (string.Equals(dateOut, value, StringComparison.Ordinal))
					return;

				dateOut = value;
				Notify(nameof(DateOut));
			}
		}

		DateTime? dueDate;
		public DateTime? DueDate
		{
			get => dueDate;
			set
			{
				if (dueDate == value)
					return;

				dueDate = value;
				Notify(nameof(DueDate));
			}
		}

		string outTo;
		public string OutTo
		{
			get => outTo;
			private set
			{
				if (string.Equals(outTo, value, StringComparison.Ordinal))
					return;

				outTo = value;
				Notify(nameof(OutTo));
			}
		}

		string maintenanceIntervalString;
		public string MaintenanceIntervalString
		{
			get => maintenanceIntervalString;
			set
			{
				if (string.Equals(maintenanceIntervalString, value, StringComparison.Ordinal))
					return;

				maintenanceIntervalString = value;
				Notify(nameof(MaintenanceIntervalString));
			}
		}

		int maintenanceInterval;
		/// <summary>
		/// Holds the parsed form of MaintenanceIntervalString; Save writes this value, not the
		/// text.
		/// </summary>
		int MaintenanceInterval
		{
			get => maintenanceInterval;
			set
			{
				if (maintenanceInterval == value)
					return;

				maintenanceInterval = value;
				Notify(nameof(MaintenanceInterval));
			}
		}

		DateTime? maintenanceDue;
		public DateTime? MaintenanceDue
		{
			get => maintenanceDue;
			set
			{
				if (maintenanceDue == value)
					return;

				maintenanceDue = value;
				Notify(nameof(MaintenanceDue));
			}
		}

		DateTime dateInService;
		public DateTime DateInService
		{
			get => dateInService;
			set
			{
				if (dateInService == value)
					return;

				dateInService = value;
				Notify(nameof(DateInService));
			}
		}

		DateTime? dateOutOfService;
		public DateTime? DateOutOfService
		{
			get => dateOutOfService;
			set
			{
				if (dateOutOfService == value)
					return;

				dateOutOfService = value;
				Notify(nameof(DateOutOfService));
			}
		}

		public List<ListItem> OutOfServiceReasons => OutOfServiceStatus.Items;

		ListItem outOfServiceReason;
		public ListItem OutOfServiceReason
		{
			get => outOfServiceReason;
			set
			{

				// object.Equals also covers null on either side, so clearing the reason to null
				// still notifies.
				if (object.Equals(outOfServiceReason, value))
					return;

				outOfServiceReason = value;
				Notify(nameof(OutOfServiceReason));
			}
		}

		string notes;
		public string Notes
		{
			get => notes;
			set
			{
				if (string.Equals(notes, value, StringComparison.Ordinal))
					return;

				notes = value;
				Notify(nameof(Notes));
			}
		}

		public EditToolPageController(ToolModel tool, string newToolId)
		{
			// Set before any field is filled, so Title already reflects edit rights when the
			// fields are loaded.
			CanEdit = AppContext.Current.Account.Security.IsAdmin();

			if (tool == null)
			{
				IsNewTool = true;
				// A new tool starts with the caller's id, status "I" and the current account's
				// user name.
				tool = new ToolModel
				{
					ToolId = newToolId,
					Status = "I",
					User = AppContext.Current.Account.UserName
				};
			}
			else
			{
				originalTool = JsonConvert.DeserializeObject<ToolModel>(JsonConvert.SerializeObject(tool));
			}

			this.tool = tool;

			ToolId = tool.ToolId;
			SerialNumber = tool.Serial;
			Location = tool.Location;
			Description = tool.Description;

			// Stored values are converted for display: the status to its printed form and the
			// Julian-style dates to DateTime values.
			Status = PrintedToolStatus.GetPrintedValue(tool.Status);
			DateOut = tool.DateOut.ToJulianDate().ToMellavioString();
			DueDate = tool.DueDate.ToJulianDate();
			OutTo = tool.OutTo;

			MaintenanceIntervalString = tool.MaintInterval.ToString();
			MaintenanceDue = tool.PrintedMaintDue;
			// When the start date converts to null, today is used, so this property always holds a
			// date.
			DateInService = tool.DateServiceBegan.ToJulianDate() ?? DateTime.Today;
			DateOutOfService = tool.DateServiceEnd.ToJulianDate();
			// The stored reason key is turned into the matching list item for the picker.
			OutOfServiceReason = OutOfServiceStatus.GetItem(tool.OutOfServiceReason);

			Notes = tool.Notes;

			// Filling the fields above is not an edit.
			IsEdited = false;
		}

		protected override void WhenPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The base handler runs first, then this switch reacts to the edited fields.
			base.WhenPropertyChanged(sender, e);

			switch (e.PropertyName)
			{
				// A change to any field that the page edits marks the tool as edited, so Back asks
				// before the changes are dropped.
				case nameof(ToolId):
				case nameof(SerialNumber):
				case nameof(Location):
				case nameof(Description):
				case nameof(DueDate):
				case nameof(MaintenanceDue):
				case nameof(DateInService):
				case nameof(DateOutOfService):
				case nameof(OutOfServiceReason):
				case nameof(Notes):
					IsEdited = true;
					break;
				case nameof(MaintenanceIntervalString):
					// Marks the tool edited before parsing, so even rejected text counts as an
					// edit.
					IsEdited = true;
					if (string.IsNullOrWhiteSpace(MaintenanceIntervalString))
					{
						MaintenanceInterval = 0;
					}
					else if (int.TryParse(MaintenanceIntervalString, out int maintInt))
					{
						MaintenanceInterval = maintInt;
					}
					else
					{
						// Bad text is replaced by the last good value; e.g. with 30 stored, "3a"
						// becomes "30", and with 0 or a negative stored it becomes empty. The
						// restored text is empty or numeric, so parsing it again takes one of the
						// first two branches.
						MaintenanceIntervalString = MaintenanceInterval > 0 ? MaintenanceInterval.ToString() : string.Empty;
					}
					break;
			}
		}

		public async void Back(ContentPage page)
		{
			if (IsEdited)
			{
				// DisplayAlert returns true for "Go back", so only that choice pops the page.
				if (await page.DisplayAlert("Cancel", "Are you sure you want to go back? Changes will be lost.", "Go back", "Continue editing"))
					await page.Navigation.PopAsync();
			}
			else
			{
				await page.Navigation.PopAsync();
			}
		}

		public async void Delete(ContentPage page)
		{
			// The page is popped only after DeleteTool completes; if it throws, the error is shown
			// and the page stays open.
			if (await page.DisplayAlert("Delete", "Are you sure you want to delete this entry?", "Yes", "No"))
			{
				try
				{
					await ToolController.DeleteTool(tool);
				}
				catch (Exception ex)
				{
					Crashes.TrackError(ex);
					AppHud.Toast(ex.Message);
					return;
				}
				await page.Navigation.PopAsync();
			}
		}

		public async void Save(ContentPage page)
		{
			// Checks run in order and the first failure shows its toast and stops the save.
			if (string.IsNullOrWhiteSpace(ToolId))
			{
				AppHud.Toast("'Tool Id' is mandatory");
				return;
			}
			// A reason is required only when an out-of-service date is set; an item with a blank
			// key counts as missing.
			if (DateOutOfService.HasValue && string.IsNullOrWhiteSpace(OutOfServiceReason?.Key))
			{
				AppHud.Toast("'Out Of Service Reason' is mandatory");
				return;
			}

			if (IsNewTool)
			{
				try
				{
					var tools = await ToolController.GetToolList(false);
					// The duplicate check ignores case, so "ab1" clashes with an existing "AB1".
					if (tools.Any(x => string.Equals(ToolId, x.ToolId, StringComparison.InvariantCultureIgnoreCase)))
					{
						AppHud.Toast("Tool Id already exists");
						return;
					}
				}
				catch (Exception ex)
				{
					Crashes.TrackError(ex);
					AppHud.Toast(ex.Message);
					return;
				}

				// Only a new tool receives the edited id; for an existing tool a change to ToolId
				// never reaches the model.
				tool.ToolId = ToolId;
			}

			tool.Description = Description;
			tool.OutTo = OutTo;
			tool.Serial = SerialNumber;
			tool.Location = Location;
			tool.MaintInterval = MaintenanceInterval;
			tool.PrintedMaintDue = MaintenanceDue;
			// A new tool is saved with a due date of 0 instead of the converted DueDate.
			tool.DueDate = IsNewTool ? 0 : DueDate.ToJulian();
			tool.DateServiceBegan = DateInService.ToJulian();
			tool.DateServiceEnd = DateOutOfService.ToJulian();
			tool.OutOfServiceReason = OutOfServiceReason?.Key;
			tool.Notes = Notes;

			// The model fields are already overwritten at this point, so after a failure the page
			// stays open and a retry sends the same values again.
			try
			{
				if (IsNewTool)
				{
					await ToolController.AddTool(tool);
				}
				else
				{
					await ToolController.SaveTool(tool, originalTool);
				}
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex);
				AppHud.Toast(ex.Message);
				return;
			}

			// After a 100 ms pause the page is popped, and only then is the success toast shown.
			await Task.Delay(100);
			await page.Navigation.PopAsync();
			AppHud.Toast("Data saved");
		}
	}
}
