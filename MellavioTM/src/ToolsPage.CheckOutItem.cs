/*
 * Builds the visual tree for one checked-out tool entry: a white vertical stack holding a details
 * grid, then a thin grey separator line. The grid has ten auto-height rows and three columns,
 * filled by the label helpers. Values come from bindings to the item's properties, and styles are
 * looked up by key through FindStyle. Two buttons in the right column forward their clicks to
 * handlers on root.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Mellavio.TM
{
    public partial class ToolsPage : ContentPage
    {
        private sealed partial class CheckOutItemTemplate
        {
            /// <summary>
            /// Returns a new view tree on every call, so every list entry gets its own labels and
            /// buttons. The row numbers used below must stay under the ten rows defined here.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var itemLayout = new StackLayout
                {
                    Padding = new Thickness(10),
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Color.White
                };

                var detailsGrid = new Grid
                {
                    RowSpacing = 5,
                    ColumnSpacing = 16
                };
                for (int row = 0; row < 10; row++)
                {
                    detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The two star columns split the leftover width evenly between captions and
                // values. The auto column takes its width from the button stack's 160 request.
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // Row 0 spans all three columns so the id sits above the buttons. Row 1 spans the
                // first two columns, leaving column 2 free for the buttons.
                AddBoundLabel(detailsGrid, new Binding("ToolId"), "ListLegend", 0, 0, 3);
                AddBoundLabel(detailsGrid, new Binding("Description"), "ListLabelBlack", 1, 0, 2);

                AddTextLabel(detailsGrid, "Location", 2);
                AddBoundLabel(detailsGrid, new Binding("Location"), "ListLabelBlack", 2, 1);

                AddTextLabel(detailsGrid, "Status", 3);
                AddBoundLabel(detailsGrid, new Binding("PrintedStatus"), "ListLabelBlack", 3, 1);

                AddTextLabel(detailsGrid, "Out To", 4);
                AddBoundLabel(detailsGrid, new Binding("OutTo"), "ListLabelBlack", 4, 1);

                AddTextLabel(detailsGrid, "Job", 5);
                AddBoundLabel(detailsGrid, new Binding("JobName"), "ListLabelBlack", 5, 1);

                AddTextLabel(detailsGrid, "Checked Out On", 6);
                AddBoundLabel(detailsGrid, new Binding("PrintedCheckOutDate"), "ListLabelBlack", 6, 1);

                AddTextLabel(detailsGrid, "Due Date", 7);
                // The MM/dd/yyyy format only takes effect when the bound value is formattable,
                // such as a DateTime.
                AddBoundLabel(detailsGrid, new Binding("PrintedDueDate", stringFormat: "{0:MM/dd/yyyy}"), "ListLabelBlack", 7, 1);

                AddTextLabel(detailsGrid, "Next Maintenance Due", 8);
                AddBoundLabel(detailsGrid, new Binding("PrintedMaintDue", stringFormat: "{0:MM/dd/yyyy}"), "ListLabelBlack", 8, 1);

                AddTextLabel(detailsGrid, "Maintenance Interval", 9);
                AddBoundLabel(detailsGrid, new Binding("PrintedMaintInterval"), "ListLabelBlack", 9, 1);

                var buttonsLayout = new StackLayout
                {
                    WidthRequest = 160,
                    Spacing = 8,
                    Orientation = StackOrientation.Vertical
                };
                Grid.SetRow(buttonsLayout, 1);
                Grid.SetColumn(buttonsLayout, 2);
                // Spanning rows 1 through 7 keeps the buttons beside the description and the next
                // six rows. Rows 8 and 9 leave column 2 empty.
                Grid.SetRowSpan(buttonsLayout, 7);

                var editButton = new Button();
                editButton.SetBinding(Button.TextProperty, new Binding("EditText"));
                // Every generated entry subscribes its own buttons to the same handlers on root.
                editButton.Clicked += root.OnEditButton;
                editButton.HorizontalOptions = LayoutOptions.FillAndExpand;
                buttonsLayout.Children.Add(editButton);

                var checkInButton = new Button { Text = " Check In " };
                checkInButton.Clicked += root.OnCheckInButton;
                // The button is disabled whenever the item's CanCheckInOut value is false.
                checkInButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("CanCheckInOut"));
                checkInButton.HorizontalOptions = LayoutOptions.FillAndExpand;
                buttonsLayout.Children.Add(checkInButton);

                detailsGrid.Children.Add(buttonsLayout);
                itemLayout.Children.Add(detailsGrid);

                var separator = new BoxView
                {
                    HeightRequest = 1,
                    BackgroundColor = Color.FromRgb(230, 230, 230)
                };
                itemLayout.Children.Add(separator);

                return itemLayout;
            }

            /// <summary>
            /// Captions always go in column 0 and use the fixed "ListLabel" style.
            /// </summary>
            private void AddTextLabel(Grid grid, string text, int row)
            {
                var label = new Label { Text = text };
                label.Style = FindStyle("ListLabel");
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                grid.Children.Add(label);
            }

            private void AddBoundLabel(Grid grid, BindingBase binding, string styleKey, int row, int column, int columnSpan = 1)
            {
                var label = new Label();
                label.SetBinding(Label.TextProperty, binding);
                label.Style = FindStyle(styleKey);
                Grid.SetRow(label, row);
                Grid.SetColumn(label, column);
                // A column span of 1 is the grid default, so it is only set when wider.
                if (columnSpan > 1)
                {
                    Grid.SetColumnSpan(label, columnSpan);
                }
                grid.Children.Add(label);
            }

            /// <summary>
            /// Searches parentValues in order and returns the first VisualElement resource found
            /// under the key. If none matches, it falls back to the application resources. A
            /// resource found under the key that is not a Style throws InvalidCastException at the
            /// cast.
            /// </summary>
            private Style FindStyle(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        {
                            return (Style)value;
                        }
                    }
                }

                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                {
                    return (Style)appValue;
                }

                // A missing key throws during template creation, so every style key used above
                // must be defined before LoadDataTemplate runs.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
