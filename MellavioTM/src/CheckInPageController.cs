using Mellavio.TM.Common;
using Xamarin.Forms;

namespace Mellavio.TM
{
	/// <summary>
	/// Controller for the check-in page.
	/// </summary>
	public class CheckInPageController : BasePageController
	{
		private string _toolId;
		private string _serialNumber;
		private string _location;
		private string _description;
		private string _status;
		private string _dateOut;
		private string _checkOutTo;
		private ToolModel tool;

		/// <summary>
		/// Checked out tool id
		/// </summary>
		public string ToolId
		{
			get { return _toolId; }
			private set
			{
				// Each setter raises PropertyChanged only when the value differs, so re-assigning
				// the same string does not refresh bindings.
				if (Equals(_toolId, value))
					return;
				_toolId = value;
				OnPropertyChanged(nameof(ToolId));
			}
		}

		/// <summary>
		/// Serial number
		/// </summary>
		public string SerialNumber
		{
			get { return _serialNumber; }
			private set
			{
				if (Equals(_serialNumber, value))
					return;
				_serialNumber = value;
				OnPropertyChanged(nameof(SerialNumber));
			}
		}

		/// <summary>
		/// Current location
		/// </summary>
		public string Location
		{
			get { return _location; }
			private set
			{
				if (Equals(_location, value))
					return;
				_location = value;
				OnPropertyChanged(nameof(Location));
			}
		}

		/// <summary>
		/// Description
		/// </summary>
		public string Description
		{
			get { return _description; }
			private set
			{
				if (Equals(_description, value))
					return;
				_description = value;
				OnPropertyChanged(nameof(Description));
			}
		}

		/// <summary>
		/// Current status
		/// </summary>
		public string Status
		{
			get { return _status; }
			private set
			{
				if (Equals(_status, value))
					return;
				_status = value;
				OnPropertyChanged(nameof(Status));
			}
		}

		/// <summary>
		/// Date the tool was checked out
		/// </summary>
		public string DateOut
		{
			get { return _dateOut; }
			private set
			{
				if (Equals(_dateOut, value))
					return;
				_dateOut = value;
				OnPropertyChanged(nameof(DateOut));
			}
		}

		/// <summary>
		/// Check out to information
		/// </summary>
		public string CheckOutTo
		{
			get { return _checkOutTo; }
			private set
			{
				if (Equals(_checkOutTo, value))
					return;
				_checkOutTo = value;
				OnPropertyChanged(nameof(CheckOutTo));
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckInPageController"/> class.
		/// </summary>
		/// <param name="tool">Checked out Tool.</param>
		public CheckInPageController(ToolModel tool)
		{
			this.tool = tool;

            // Tool properties
            ToolId = tool.ToolId;
			SerialNumber = tool.Serial;
			Location = tool.Location;
			Description = tool.Description;
			// Status is fixed to "Checked In" for display, not read from the tool, since this page
			// only performs check-ins.
			Status = "Checked In";
			// The stored date out is converted to a Julian date before formatting for display.
			DateOut = tool.DateOut.ToJulianDate().ToMellavioString();
			CheckOutTo = tool.OutTo;
		}

		/// <summary>
		/// Checks the tool in
		/// </summary>
		public async void CheckIn(ContentPage page)
        {
            // The tool is checked in before the page is popped, so a failure here skips navigation
            // and the success toast.
            await ToolController.CheckIn(tool, false);

            // The toast follows the pop so the confirmation is shown over the previous screen.
            await page.Navigation.PopAsync();

            AppHud.Toast("Checked in successfully");
        }
    }
}
