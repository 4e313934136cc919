/*
 * Builds the item template for a list of tools. Each item is a white card holding a six-row,
 * three-column grid of styled labels bound to the item's tool properties, plus an edit button and
 * a check-out button stacked in the right column, with a thin grey divider below. The factory
 * passed to DataTemplate runs each time the template creates content, so every card gets its own
 * controls and its own handler subscriptions. Labels get their styles through FindStyle, which
 * checks the page's resources before the application's.
 */
using Mellavio.Views;
using Xamarin.Forms;

namespace Mellavio.TM
{
    public partial class ToolsPage : ContentPage
    {
        public ToolsPage ()
        {
            InitializeComponent ();
        }

        private DataTemplate CreateToolTemplate ()
        {
            return new DataTemplate (() =>
            {
                var card = new StackLayout
                {
                    Padding = new Thickness (10),
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Color.White
                };

                var grid = new Grid
                {
                    RowSpacing = 5,
                    ColumnSpacing = 16
                };
                // Six auto-height rows hold the ID (row 0), the description (row 1) and four
                // caption/value pairs (rows 2 to 5); the two star columns split the free width
                // equally, and the auto column sizes to the button stack.
                for (int row = 0; row < 6; row++)
                    grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });

                var toolIdLabel = CreateLabel ("ListLegend");
                toolIdLabel.SetBinding (Label.TextProperty, "ToolId");
                // The ID spans all three columns, so it sits above the button stack, which starts
                // at row 1.
                AddToGrid (grid, toolIdLabel, 0, 0, 3);

                var descriptionLabel = CreateLabel ("ListLabelBlack");
                descriptionLabel.SetBinding (Label.TextProperty, "Description");
                // The description spans only two columns, leaving column 2 free for the buttons
                // from row 1 downward.
                AddToGrid (grid, descriptionLabel, 1, 0, 2);

                var locationCaption = CreateLabel ("ListLabel");
                locationCaption.Text = "Location";
                AddToGrid (grid, locationCaption, 2, 0, 1);

                var locationLabel = CreateLabel ("ListLabelBlack");
                locationLabel.SetBinding (Label.TextProperty, "Location");
                AddToGrid (grid, locationLabel, 2, 1, 1);

                var statusCaption = CreateLabel ("ListLabel");
                statusCaption.Text = "Status";
                AddToGrid (grid, statusCaption, 3, 0, 1);

                var statusLabel = CreateLabel ("ListLabelBlack");
                statusLabel.SetBinding (Label.TextProperty, "PrintedStatus");
                AddToGrid (grid, statusLabel, 3, 1, 1);

                var maintDueCaption = CreateLabel ("ListLabel");
                maintDueCaption.Text = "Next Maintenance Due";
                AddToGrid (grid, maintDueCaption, 4, 0, 1);

                var maintDueLabel = CreateLabel ("ListLabelBlack");
                // The format only takes effect when the bound value is a date or another
                // formattable type; a string value is shown unchanged.
                maintDueLabel.SetBinding (Label.TextProperty, new Binding ("PrintedMaintDue", stringFormat: "{0:MM/dd/yyyy}"));
                AddToGrid (grid, maintDueLabel, 4, 1, 1);

                var maintIntervalCaption = CreateLabel ("ListLabel");
                maintIntervalCaption.Text = "Maintenance Interval";
                AddToGrid (grid, maintIntervalCaption, 5, 0, 1);

                var maintIntervalLabel = CreateLabel ("ListLabelBlack");
                maintIntervalLabel.SetBinding (Label.TextProperty, "PrintedMaintInterval");
                AddToGrid (grid, maintIntervalLabel, 5, 1, 1);

                // The 160 width request is what the auto third column sizes to.
                var buttons = new StackLayout
                {
                    WidthRequest = 160,
                    Spacing = 8,
                    Orientation = StackOrientation.Vertical
                };
                // The stack covers rows 1 to 5 of column 2, so it sits beside the description and
                // every caption/value pair.
                Grid.SetRow (buttons, 1);
                Grid.SetColumn (buttons, 2);
                Grid.SetRowSpan (buttons, 5);

                var editButton = new Button
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                editButton.SetBinding (Button.TextProperty, "EditText");
                editButton.Clicked += OnEditButton;
                buttons.Children.Add (editButton);

                var checkOutButton = new Button
                {
                    Text = " Check Out ",
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                checkOutButton.Clicked += OnCheckOutButton;
                // The check-out button is enabled or disabled by the bound item's CanCheckInOut
                // value, while the edit button takes its text from the item's EditText.
                checkOutButton.SetBinding (VisualElement.IsEnabledProperty, "CanCheckInOut");
                buttons.Children.Add (checkOutButton);

                grid.Children.Add (buttons);
                card.Children.Add (grid);

                // The one-unit-high grey box separates consecutive cards in the list.
                card.Children.Add (new BoxView
                {
                    HeightRequest = 1,
                    BackgroundColor = Color.FromRgb (230, 230, 230)
                });

                return card;
            });
        }

        private Label CreateLabel (string styleKey)
        {
            // If no style is found under the key, the Style is null and the label keeps its
            // default look.
            return new Label { Style = FindStyle (styleKey) };
        }

        private static void AddToGrid (Grid grid, View view, int row, int column, int columnSpan)
        {
            Grid.SetRow (view, row);
            Grid.SetColumn (view, column);
            // A span of 1 is already the default, so only wider spans are set; a span of zero or
            // less leaves the default of 1.
            if (columnSpan > 1)
                Grid.SetColumnSpan (view, columnSpan);
            grid.Children.Add (view);
        }

        private Style FindStyle (string key)
        {
            // A key found in the page resources ends the search there, so a value that is not a
            // Style yields null without trying the application resources.
            if (Resources != null && Resources.TryGetValue (key, out object value))
                return value as Style;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue (key, out value))
                return value as Style;
            return null;
        }
    }
}
