/*
 * Builds in code the visual tree for one checked-out tool row on phones: a two-column grid of
 * bound labels and two buttons, then a thin separator, all inside a white padded vertical stack.
 * LoadDataTemplate assembles the tree. It relies on AddCaption and AddValue to place caption and
 * value pairs into numbered rows, and on GetStyle to resolve named styles. Button clicks go to
 * handlers on the enclosing page through root. Bindings without a source resolve against the item
 * the template is applied to.
 */
using Xamarin.Forms;

namespace Mellavio.TM
{
    public partial class ToolsPage
    {
        private sealed partial class CheckOutItemPhoneTemplate
        {
            internal object LoadDataTemplate()
            {
                var detailsGrid = new Grid
                {
                    RowSpacing = 5d,
                    ColumnSpacing = 16d
                };
                // Creates eleven auto-height rows: 0 is the id, 1 the description, 2 to 9 the
                // caption and value pairs, and 10 the buttons. Changing the count means updating
                // the row indices below to match.
                for (int i = 0; i < 11; i++)
                {
                    detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }
                // Two equal star columns split the width 50/50, with captions in column 0 and
                // values in column 1.
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });

                var toolIdLabel = new Label { Style = GetStyle("ListLegend") };
                toolIdLabel.SetBinding(Label.TextProperty, new Binding("ToolId"));
                Grid.SetRow(toolIdLabel, 0);
                Grid.SetColumn(toolIdLabel, 0);
                // Spans both columns so the id gets the full row width instead of half.
                Grid.SetColumnSpan(toolIdLabel, 2);
                detailsGrid.Children.Add(toolIdLabel);

                var descriptionLabel = new Label { Style = GetStyle("ListLabelBlack") };
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
                Grid.SetRow(descriptionLabel, 1);
                Grid.SetColumn(descriptionLabel, 0);
                Grid.SetColumnSpan(descriptionLabel, 2);
                detailsGrid.Children.Add(descriptionLabel);

                AddCaption(detailsGrid, "Location", 2);
                AddValue(detailsGrid, "Location", 2, null);
                AddCaption(detailsGrid, "Status", 3);
                AddValue(detailsGrid, "PrintedStatus", 3, null);
                AddCaption(detailsGrid, "Out To", 4);
                AddValue(detailsGrid, "OutTo", 4, null);
                AddCaption(detailsGrid, "Job", 5);
                AddValue(detailsGrid, "JobName", 5, null);
                AddCaption(detailsGrid, "Checked Out On", 6);
                AddValue(detailsGrid, "PrintedCheckOutDate", 6, null);
                AddCaption(detailsGrid, "Due Date", 7);
                // The MM/dd/yyyy pattern takes effect only when the bound value is a date; a
                // string value is shown unchanged.
                AddValue(detailsGrid, "PrintedDueDate", 7, "{0:MM/dd/yyyy}");
                AddCaption(detailsGrid, "Next Maintenance Due", 8);
                AddValue(detailsGrid, "PrintedMaintDue", 8, "{0:MM/dd/yyyy}");
                AddCaption(detailsGrid, "Maintenance Interval", 9);
                AddValue(detailsGrid, "PrintedMaintInterval", 9, null);

                // A nested grid in row 10 spans both detail columns and has its own two equal
                // columns, so the two buttons sit side by side in one fixed 44-unit row.
                var buttonGrid = new Grid { ColumnSpacing = 16d };
                Grid.SetRow(buttonGrid, 10);
                Grid.SetColumn(buttonGrid, 0);
                Grid.SetColumnSpan(buttonGrid, 2);
                buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                buttonGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(44) });

                var editButton = new Button();
                editButton.SetBinding(Button.TextProperty, new Binding("EditText"));
                // The handlers belong to the enclosing page, so the buttons of every row share the
                // same methods.
                editButton.Clicked += root.OnEditButton;
                Grid.SetColumn(editButton, 0);
                buttonGrid.Children.Add(editButton);

                var checkInButton = new Button { Text = "Check In" };
                checkInButton.Clicked += root.OnCheckInButton;
                Grid.SetColumn(checkInButton, 1);
                // Check In is disabled while the item's CanCheckInOut is false; the Edit button
                // has no such binding.
                checkInButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("CanCheckInOut"));
                buttonGrid.Children.Add(checkInButton);

                detailsGrid.Children.Add(buttonGrid);

                // A 1-unit light gray line is added after the details grid, separating consecutive
                // rows.
                var separator = new BoxView
                {
                    HeightRequest = 1d,
                    BackgroundColor = Color.FromRgb(230, 230, 230)
                };

                var layout = new StackLayout
                {
                    Padding = new Thickness(10d),
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Color.White
                };
                layout.Children.Add(detailsGrid);
                layout.Children.Add(separator);
                return layout;
            }

            /// <summary>
            /// Puts a fixed-text caption in column 0 of the given row.
            /// </summary>
            private void AddCaption(Grid grid, string text, int row)
            {
                var label = new Label
                {
                    Text = text,
                    Style = GetStyle("ListLabel")
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                grid.Children.Add(label);
            }

            /// <summary>
            /// Puts a label in column 1 of the given row with its Text bound to path. A null
            /// stringFormat shows the value's default text.
            /// </summary>
            private void AddValue(Grid grid, string path, int row, string stringFormat)
            {
                var label = new Label();
                label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
                label.Style = GetStyle("ListLabelBlack");
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 1);
                grid.Children.Add(label);
            }

            private Style GetStyle(string key)
            {
                // Checks the page's own resources first, so a page-level style with the same key
                // overrides the application-wide one.
                if (root.Resources.TryGetValue(key, out object value))
                {
                    return (Style)value;
                }
                return (Style)Application.Current.Resources[key];
            }
        }
    }
}
