/*
 * Builds the visual layout for one tool item in a list, as a grid of bound labels with Edit and
 * Check In buttons on the right. The item's ToolId, Description, location, status, check-out date
 * and maintenance fields fill the rows through data bindings to named properties. Each button's
 * enabled state is bound to a flag on the item, and its click goes to a handler on this page.
 */
using Xamarin.Forms;

namespace Mellavio.TM {
	public partial class ToolsPage : ContentPage {
		object LoadDataTemplate() {
			// Every row sizes to its content. The two star columns split the width left over after
			// the auto third column, which fits the buttons.
			var grid = new Grid {
				RowSpacing = 5.0,
				ColumnSpacing = 15.0,
				RowDefinitions = {
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto }
				},
				ColumnDefinitions = {
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Auto }
				}
			};

			var toolId = new Label { Style = FindStyle("ListLegend") };
			toolId.SetBinding(Label.TextProperty, "ToolId");
			grid.Children.Add(toolId, 0, 0);
			// Row 0 holds only the ID, so it can span all three columns.
			Grid.SetColumnSpan(toolId, 3);

			var description = new Label { Style = FindStyle("ListLabelBlack") };
			description.SetBinding(Label.TextProperty, "Description");
			grid.Children.Add(description, 0, 1);
			// Spans only two columns, because column 2 from row 1 down holds the buttons.
			Grid.SetColumnSpan(description, 2);

			grid.Children.Add(CreateCaption("Location"), 0, 2);
			grid.Children.Add(CreateValue("Location"), 1, 2);

			grid.Children.Add(CreateCaption("Status"), 0, 3);
			grid.Children.Add(CreateValue("PrintedStatus"), 1, 3);

			grid.Children.Add(CreateCaption("Checked Out On"), 0, 4);
			grid.Children.Add(CreateValue("PrintedCheckOutDate"), 1, 4);

			grid.Children.Add(CreateCaption("Next Maintenance Due"), 0, 5);
			// The format string takes effect only if the bound value is a DateTime or other
			// formattable type.
			grid.Children.Add(CreateValue("PrintedMaintDue", "{0:MM/dd/yyyy}"), 1, 5);

			grid.Children.Add(CreateCaption("Maintenance Interval"), 0, 6);
			grid.Children.Add(CreateValue("PrintedMaintInterval"), 1, 6);

			var editButton = new Button {
				Style = FindStyle("SecondaryButtonSmall"),
				Text = " Edit ",
				Margin = new Thickness(0.0, 0.0, 0.0, 10.0)
			};
			editButton.Clicked += OnEditButton;
			// Every item built from this layout shares the same OnEditButton handler.
			editButton.SetBinding(VisualElement.IsEnabledProperty, "CanEdit");

			var checkInButton = new Button {
				Style = FindStyle("SecondaryButtonSmall"),
				Text = " Check In "
			};
			checkInButton.Clicked += OnCheckInButton;
			checkInButton.SetBinding(VisualElement.IsEnabledProperty, "CanCheckInOut");

			var buttons = new StackLayout {
				Orientation = StackOrientation.Vertical,
				Children = { editButton, checkInButton }
			};
			grid.Children.Add(buttons, 2, 1);
			// The span covers rows 1 through 6, so the buttons sit beside the description and all
			// five caption/value rows.
			Grid.SetRowSpan(buttons, 6);

			// The 1-unit grey BoxView under the grid draws a separator line between items.
			return new StackLayout {
				Padding = new Thickness(10.0),
				Orientation = StackOrientation.Vertical,
				BackgroundColor = Color.White,
				Children = {
					grid,
					new BoxView {
						HeightRequest = 1.0,
						BackgroundColor = Color.FromRgb(230, 230, 230)
					}
				}
			};
		}

		Label CreateCaption(string text) {
			return new Label { Style = FindStyle("ListLabel"), Text = text };
		}

		/// <summary>
		/// When stringFormat is null, the bound value is shown without extra formatting.
		/// </summary>
		Label CreateValue(string path, string stringFormat = null) {
			var label = new Label { Style = FindStyle("ListLabel"), TextColor = Color.Black };
			label.SetBinding(Label.TextProperty, path, stringFormat: stringFormat);
			return label;
		}
	}
}
