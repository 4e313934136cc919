/*
 * Builds the view for one entry in a list of maintenance tools: a white, padded stack holding a
 * two-column grid of captions and data-bound values, a row with edit and check-in buttons, and a
 * thin grey separator underneath. Every value label and the edit button text are bound by property
 * name to whatever binding context the returned view receives. Button clicks go to handlers on
 * `root`, and `GetStyle` looks up styles in `root`'s resources before falling back to the
 * application's.
 */
using Mellavio.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mellavio.TM
{
	public partial class ToolsPage : ContentPage
	{
		private sealed partial class MaintenanceItemPhoneTemplate
		{
			/// <summary>
			/// Each call builds a fresh, independent set of views, so no controls are shared
			/// between list entries. A misspelled binding path does not throw; the label simply
			/// stays empty at runtime.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var layout = new StackLayout
				{
					Padding = new Thickness(10),
					BackgroundColor = Color.White
				};

				var grid = new Grid
				{
					RowSpacing = 5,
					ColumnSpacing = 16
				};
				// Rows 0 through 7 are sized to their content; row 7 holds the button grid, so
				// adding another data row means raising this count and shifting that row index.
				for (int i = 0; i < 8; i++)
				{
					grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				}
				// Two 5-star columns split the width equally; for example, 300 units wide minus 16
				// spacing gives 142 per column.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });

				var toolIdLabel = new Label { Style = GetStyle("ListLegend") };
				toolIdLabel.SetBinding(Label.TextProperty, "ToolId");
				Grid.SetRow(toolIdLabel, 0);
				Grid.SetColumn(toolIdLabel, 0);
				// The tool id spans both columns so it can use the full width instead of sharing
				// it with a caption.
				Grid.SetColumnSpan(toolIdLabel, 2);
				grid.Children.Add(toolIdLabel);

				var descriptionLabel = new Label { Style = GetStyle("ListLabelBlack") };
				descriptionLabel.SetBinding(Label.TextProperty, "Description");
				Grid.SetRow(descriptionLabel, 1);
				Grid.SetColumn(descriptionLabel, 0);
				Grid.SetColumnSpan(descriptionLabel, 2);
				grid.Children.Add(descriptionLabel);

				var locationCaption = new Label { Text = "Location", Style = GetStyle("ListLabel") };
				Grid.SetRow(locationCaption, 2);
				Grid.SetColumn(locationCaption, 0);
				grid.Children.Add(locationCaption);

				var locationLabel = new Label { Style = GetStyle("ListLabelBlack") };
				locationLabel.SetBinding(Label.TextProperty, "Location");
				Grid.SetRow(locationLabel, 2);
				Grid.SetColumn(locationLabel, 1);
				grid.Children.Add(locationLabel);

				var statusCaption = new Label { Text = "Status", Style = GetStyle("ListLabel") };
				Grid.SetRow(statusCaption, 3);
				Grid.SetColumn(statusCaption, 0);
				grid.Children.Add(statusCaption);

				// A locally set `TextColor` takes precedence over any color the `ListLabel` style
				// sets, so the value shows black while its caption keeps the style's color.
				var statusLabel = new Label { Style = GetStyle("ListLabel"), TextColor = Color.Black };
				statusLabel.SetBinding(Label.TextProperty, "PrintedStatus");
				Grid.SetRow(statusLabel, 3);
				Grid.SetColumn(statusLabel, 1);
				grid.Children.Add(statusLabel);

				var checkOutCaption = new Label { Text = "Checked Out On", Style = GetStyle("ListLabel") };
				Grid.SetRow(checkOutCaption, 4);
				Grid.SetColumn(checkOutCaption, 0);
				grid.Children.Add(checkOutCaption);

				var checkOutLabel = new Label { Style = GetStyle("ListLabel"), TextColor = Color.Black };
				checkOutLabel.SetBinding(Label.TextProperty, "PrintedCheckOutDate");
				Grid.SetRow(checkOutLabel, 4);
				Grid.SetColumn(checkOutLabel, 1);
				grid.Children.Add(checkOutLabel);

				var maintDueCaption = new Label { Text = "Next Maintenance Due", Style = GetStyle("ListLabel") };
				Grid.SetRow(maintDueCaption, 5);
				Grid.SetColumn(maintDueCaption, 0);
				grid.Children.Add(maintDueCaption);

				var maintDueLabel = new Label { Style = GetStyle("ListLabel"), TextColor = Color.Black };
				// The date format only takes effect if the bound value is a formattable date; if
				// `PrintedMaintDue` yields a string, it is shown unchanged.
				maintDueLabel.SetBinding(Label.TextProperty, "PrintedMaintDue", stringFormat: "{0:MM/dd/yyyy}");
				Grid.SetRow(maintDueLabel, 5);
				Grid.SetColumn(maintDueLabel, 1);
				grid.Children.Add(maintDueLabel);

				var maintIntervalCaption = new Label { Text = "Maintenance Interval", Style = GetStyle("ListLabel") };
				Grid.SetRow(maintIntervalCaption, 6);
				Grid.SetColumn(maintIntervalCaption, 0);
				grid.Children.Add(maintIntervalCaption);

				var maintIntervalLabel = new Label { Style = GetStyle("ListLabel"), TextColor = Color.Black };
				maintIntervalLabel.SetBinding(Label.TextProperty, "PrintedMaintInterval");
				Grid.SetRow(maintIntervalLabel, 6);
				Grid.SetColumn(maintIntervalLabel, 1);
				grid.Children.Add(maintIntervalLabel);

				var buttonGrid = new Grid
				{
					ColumnSpacing = 16
				};
				Grid.SetRow(buttonGrid, 7);
				Grid.SetColumn(buttonGrid, 0);
				Grid.SetColumnSpan(buttonGrid, 2);
				buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
				buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
				// A single fixed row of 44 units gives both buttons the same height regardless of
				// their text.
				buttonGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(44) });

				var editButton = new Button { Style = GetStyle("SecondaryButtonSmall") };
				editButton.SetBinding(Button.TextProperty, "EditText");
				// The handler lives on the outer page, so every list entry's button calls the same
				// method on `root`.
				editButton.Clicked += root.OnEditButton;
				Grid.SetRow(editButton, 0);
				Grid.SetColumn(editButton, 0);
				buttonGrid.Children.Add(editButton);

				var checkInButton = new Button { Text = "Check In", Style = GetStyle("SecondaryButtonSmall") };
				checkInButton.Clicked += root.OnCheckInButton;
				Grid.SetRow(checkInButton, 0);
				Grid.SetColumn(checkInButton, 1);
				// Only check-in is gated by `CanCheckInOut`; the edit button has no enabled
				// binding and stays enabled.
				checkInButton.SetBinding(VisualElement.IsEnabledProperty, "CanCheckInOut");
				buttonGrid.Children.Add(checkInButton);

				grid.Children.Add(buttonGrid);
				layout.Children.Add(grid);

				// Added after the grid in the vertical stack, the one-unit box draws a divider
				// beneath each entry.
				var separator = new BoxView
				{
					HeightRequest = 1,
					BackgroundColor = Color.FromRgb(230, 230, 230)
				};
				layout.Children.Add(separator);

				return layout;
			}

			/// <summary>
			/// A missing key in both dictionaries makes the application indexer throw, and a
			/// resource that is not a `Style` makes either cast throw.
			/// </summary>
			private Style GetStyle(string key)
			{
				// The null check lets a page without its own resource dictionary fall through to
				// the application's resources.
				if (root.Resources != null && root.Resources.TryGetValue(key, out object value))
				{
					return (Style)value;
				}
				return (Style)Application.Current.Resources[key];
			}
		}
	}
}
