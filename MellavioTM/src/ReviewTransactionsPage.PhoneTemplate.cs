/*
 * Builds in code the list cell for one transaction on the phone layout: a white, padded vertical
 * stack holding a two-column grid of captioned fields and a thin grey separator. The grid's first
 * row shows the bound action code beside a delete icon whose taps go to the owning page's
 * OnDeleteButton handler. AddField fills each later row with a caption and a value label bound to
 * a path on the cell's binding context. FindStyle looks for each style key in the page's resources
 * first, then in the application's.
 */
using Mellavio.Views;
using Mellavio.TM;
using Xamarin.Forms;

namespace Mellavio.TM
{
    public partial class ReviewTransactionsPage
    {
        private sealed partial class PhoneTemplate
        {
            /// <summary>
            /// Owning page; it must be assigned before LoadDataTemplate runs, because the tap
            /// wiring and every style lookup dereference it.
            /// </summary>
            internal ReviewTransactionsPage root;

            /// <summary>
            /// Each call builds a fresh, independent control tree, so every list row gets its own
            /// labels and its own tap subscription.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                var layout = new StackLayout
                {
                    Padding = new Thickness(10),
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Color.White
                };

                var grid = new Grid
                {
                    RowSpacing = 5,
                    ColumnSpacing = 10
                };
                // Twelve auto-height rows: row 0 for the action line and rows 1 to 11 for the
                // AddField calls below, so adding a field needs another row here.
                for (int i = 0; i < 12; i++)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }
                // The caption column sizes to the widest caption, and the value column takes the
                // remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var actionLabel = new Label
                {
                    Text = "Action",
                    Style = FindStyle("ListLabel"),
                    VerticalOptions = LayoutOptions.End
                };
                grid.Children.Add(actionLabel, 0, 0);

                var actionGrid = new Grid
                {
                    RowSpacing = 5,
                    ColumnSpacing = 10
                };
                actionGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var actionCode = new Label
                {
                    Style = FindStyle("ListLabelBlack"),
                    VerticalOptions = LayoutOptions.End
                };
                // The binding path is resolved against the cell's BindingContext, which is the
                // list item shown in that row.
                actionCode.SetBinding(Label.TextProperty, "PrintedActionCode");
                actionGrid.Children.Add(actionCode, 0, 0);

                var deleteImage = new Image
                {
                    WidthRequest = 32,
                    HeightRequest = 32,
                    Source = "delete"
                };
                var deleteTap = new TapGestureRecognizer();
                // The handler gets the tapped Image as sender, so it has to find the row's item
                // from that image's context.
                deleteTap.Tapped += root.OnDeleteButton;
                deleteImage.GestureRecognizers.Add(deleteTap);
                actionGrid.Children.Add(deleteImage, 1, 0);

                grid.Children.Add(actionGrid, 1, 0);

                AddField(grid, 1, "Tool ID", "Tool.ToolId", "ListLegend");
                AddField(grid, 2, "Serial No", "Tool.Serial", "ListLabelBlack");
                AddField(grid, 3, "Location", "Tool.Location", "ListLabelBlack");
                AddField(grid, 4, "Description", "Tool.Description", "ListLabelBlack");
                AddField(grid, 5, "Status", "Tool.PrintedStatus", "ListLabelBlack");
                AddField(grid, 6, "Date Out", "Tool.PrintedCheckOutDate", "ListLabelBlack");
                // The date format only changes the text when the bound value is formattable; a
                // plain string value is shown as it is.
                AddField(grid, 7, "Date Due", "Tool.PrintedDueDate", "ListLabelBlack", "{0:MM/dd/yyyy}");
                AddField(grid, 8, "Out To", "Tool.OutTo", "ListLabelBlack");
                AddField(grid, 9, "Job", "Tool.JobName", "ListLabelBlack");
                AddField(grid, 10, "Maintenance Due", "Tool.PrintedMaintDue", "ListLabelBlack", "{0:MM/dd/yyyy}");
                AddField(grid, 11, "Maintenance Interval", "Tool.PrintedMaintInterval", "ListLabelBlack");

                layout.Children.Add(grid);

                var separator = new BoxView
                {
                    HeightRequest = 1,
                    BackgroundColor = Color.FromHex("#E6E6E6")
                };
                layout.Children.Add(separator);

                cell.View = layout;
                return cell;
            }

            private void AddField(Grid grid, int row, string caption, string path, string valueStyleKey, string stringFormat = null)
            {
                var captionLabel = new Label
                {
                    Text = caption,
                    Style = FindStyle("ListLabel")
                };
                grid.Children.Add(captionLabel, 0, row);

                var valueLabel = new Label
                {
                    Style = FindStyle(valueStyleKey)
                };
                // A null stringFormat leaves the value unformatted.
                valueLabel.SetBinding(Label.TextProperty, path, stringFormat: stringFormat);
                grid.Children.Add(valueLabel, 1, row);
            }

            private Style FindStyle(string key)
            {
                // Page-level styles override application-level ones with the same key.
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                {
                    return (Style)value;
                }
                // Indexing throws if the application has no resource with this key, and the cast
                // fails if the resource is not a Style.
                return (Style)Application.Current.Resources[key];
            }
        }
    }
}
