/*
 * Builds the visual layout for one phone-sized list row in the check-in list. A padded white
 * vertical stack holds a seven-row, two-column grid and then a thin gray divider. The grid shows
 * labels bound by property name to the row's binding context, followed by a nested grid of two
 * buttons whose clicks go to handlers on `root`. Each label's style is looked up first in `root`'s
 * resources and then in the application's resources.
 */
using System;
using Xamarin.Forms;

namespace Mellavio.TM
{
    public partial class ToolsPage : ContentPage
    {
        private sealed partial class CheckInItemPhoneTemplate
        {
            /// <summary>
            /// Each call creates a new set of controls, so every row gets its own labels and
            /// buttons. The binding paths are plain strings that must match property names on the
            /// bound item.
            /// </summary>
            internal object LoadDataTemplate()
            {
                StackLayout stack = new StackLayout
                {
                    Padding = new Thickness(10.0),
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Color.White
                };

                Grid grid = new Grid
                {
                    RowSpacing = 5.0,
                    ColumnSpacing = 16.0
                };
                // The seven auto-height rows are used in this order: tool id, description, four
                // caption/value pairs in rows 2 to 5, and the button row. Adding another field
                // needs another row here.
                for (int i = 0; i < 7; i++)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }
                // Two equal 5-star columns split the width in half, with captions on the left and
                // values on the right.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });

                Label toolIdLabel = new Label();
                toolIdLabel.SetBinding(Label.TextProperty, "ToolId");
                toolIdLabel.Style = FindStyle("ListLegend");
                // The tool id sits in row 0, column 0, and spans both columns. The description
                // below it does the same.
                AddToGrid(grid, toolIdLabel, 0, 0, 2);

                Label descriptionLabel = new Label();
                descriptionLabel.SetBinding(Label.TextProperty, "Description");
                descriptionLabel.Style = FindStyle("ListLabelBlack");
                AddToGrid(grid, descriptionLabel, 1, 0, 2);

                Label locationCaption = new Label { Text = "Location" };
                locationCaption.Style = FindStyle("ListLabel");
                AddToGrid(grid, locationCaption, 2, 0, 1);

                Label locationLabel = new Label();
                locationLabel.SetBinding(Label.TextProperty, "Location");
                locationLabel.Style = FindStyle("ListLabelBlack");
                AddToGrid(grid, locationLabel, 2, 1, 1);

                Label statusCaption = new Label { Text = "Status" };
                statusCaption.Style = FindStyle("ListLabel");
                AddToGrid(grid, statusCaption, 3, 0, 1);

                Label statusLabel = new Label();
                statusLabel.SetBinding(Label.TextProperty, "PrintedStatus");
                statusLabel.Style = FindStyle("ListLabelBlack");
                AddToGrid(grid, statusLabel, 3, 1, 1);

                Label maintDueCaption = new Label { Text = "Next Maintenance Due" };
                maintDueCaption.Style = FindStyle("ListLabel");
                AddToGrid(grid, maintDueCaption, 4, 0, 1);

                Label maintDueLabel = new Label();
                // The format string applies when the bound value is a DateTime. It shows a
                // two-digit month and day and a four-digit year, separated by slashes.
                maintDueLabel.SetBinding(Label.TextProperty, new Binding("PrintedMaintDue", stringFormat: "{0:MM/dd/yyyy}"));
                maintDueLabel.Style = FindStyle("ListLabelBlack");
                AddToGrid(grid, maintDueLabel, 4, 1, 1);

                Label maintIntervalCaption = new Label { Text = "Maintenance Interval" };
                maintIntervalCaption.Style = FindStyle("ListLabel");
                AddToGrid(grid, maintIntervalCaption, 5, 0, 1);

                Label maintIntervalLabel = new Label();
                maintIntervalLabel.SetBinding(Label.TextProperty, "PrintedMaintInterval");
                maintIntervalLabel.Style = FindStyle("ListLabelBlack");
                AddToGrid(grid, maintIntervalLabel, 5, 1, 1);

                Grid buttonGrid = new Grid
                {
                    ColumnSpacing = 16.0
                };
                buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                // The button row has a fixed height of 44 units instead of sizing to its content.
                buttonGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(44) });

                Button editButton = new Button
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                editButton.SetBinding(Button.TextProperty, "EditText");
                // The handler on `root` receives the clicked button as the sender.
                editButton.Clicked += root.OnEditButton;
                Grid.SetColumn(editButton, 0);
                buttonGrid.Children.Add(editButton);

                Button checkoutButton = new Button
                {
                    Text = "Check Out",
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                checkoutButton.Clicked += root.OnCheckOutButton;
                Grid.SetColumn(checkoutButton, 1);
                // Enabled state follows `CanCheckInOut`, so Check Out cannot be tapped while that
                // value is false.
                checkoutButton.SetBinding(VisualElement.IsEnabledProperty, "CanCheckInOut");
                buttonGrid.Children.Add(checkoutButton);

                // The nested button grid fills the last row and spans both columns of the outer
                // grid.
                AddToGrid(grid, buttonGrid, 6, 0, 2);

                stack.Children.Add(grid);

                // The 1-unit-high light gray box, added after the grid, separates this row from
                // the next one.
                BoxView boxView = new BoxView
                {
                    HeightRequest = 1.0,
                    BackgroundColor = Color.FromRgb(230, 230, 230)
                };
                stack.Children.Add(boxView);

                return stack;
            }

            /// <summary>
            /// Row and column indexes are zero-based. A span of 1 is already the default, so the
            /// span is only set when it is larger than 1.
            /// </summary>
            private static void AddToGrid(Grid grid, View view, int row, int column, int columnSpan)
            {
                Grid.SetRow(view, row);
                Grid.SetColumn(view, column);
                if (columnSpan > 1)
                {
                    Grid.SetColumnSpan(view, columnSpan);
                }
                grid.Children.Add(view);
            }

            /// <summary>
            /// Page resources are checked first, so the page can override an application-wide style
            /// with the same key. In the fallback, the application's resource indexer throws if the
            /// key is missing, and the cast throws if the stored value is not a Style.
            /// </summary>
            private Style FindStyle(string key)
            {
                if (root.Resources != null && root.Resources.TryGetValue(key, out object value))
                {
                    return (Style)value;
                }
                return (Style)Application.Current.Resources[key];
            }
        }
    }
}
