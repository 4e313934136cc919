/*
 * Builds the tools page in code: six row templates feed one selector, and a header, filter box and
 * list are bound to Title, Filter and Data.
 */
using System.Collections.Generic;
using System.Reflection;
using Mellavio.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.StyleSheets;

namespace Mellavio.TM
{
	public partial class ToolsPage : ContentPage
	{
		/// <summary>
		/// The selector is built before the list view, which is given it as its item template
		/// selector.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ResourceDictionary();

			var checkInItem = new DataTemplate();
			((IDataTemplate)checkInItem).LoadTemplate = new CheckInItemTemplate { parentValues = new object[] { checkInItem, resources, this }, root = this }.LoadDataTemplate;
			resources.Add("CheckInItem", checkInItem);

			var checkInItemPhone = new DataTemplate();
			((IDataTemplate)checkInItemPhone).LoadTemplate = new CheckInItemPhoneTemplate { parentValues = new object[] { checkInItemPhone, resources, this }, root = this }.LoadDataTemplate;
			resources.Add("CheckInItemPhone", checkInItemPhone);

			var checkOutItem = new DataTemplate();
			((IDataTemplate)checkOutItem).LoadTemplate = new CheckOutItemTemplate { parentValues = new object[] { checkOutItem, resources, this }, root = this }.LoadDataTemplate;
			resources.Add("CheckOutItem", checkOutItem);

			var checkOutItemPhone = new DataTemplate();
			((IDataTemplate)checkOutItemPhone).LoadTemplate = new CheckOutItemPhoneTemplate { parentValues = new object[] { checkOutItemPhone, resources, this }, root = this }.LoadDataTemplate;
			resources.Add("CheckOutItemPhone", checkOutItemPhone);

			var maintenanceItem = new DataTemplate();
			((IDataTemplate)maintenanceItem).LoadTemplate = new MaintenanceItemTemplate { parentValues = new object[] { maintenanceItem, resources, this }, root = this }.LoadDataTemplate;
			resources.Add("MaintenanceItem", maintenanceItem);

			var maintenanceItemPhone = new DataTemplate();
			((IDataTemplate)maintenanceItemPhone).LoadTemplate = new MaintenanceItemPhoneTemplate { parentValues = new object[] { maintenanceItemPhone, resources, this }, root = this }.LoadDataTemplate;
			resources.Add("MaintenanceItemPhone", maintenanceItemPhone);

			var templateSelector = new ToolDataTemplateSelector
			{
				CheckInItem = checkInItem,
				CheckOutItem = checkOutItem,
				MaintenanceItem = maintenanceItem,
				CheckInItemPhone = checkInItemPhone,
				CheckOutItemPhone = checkOutItemPhone,
				MaintenanceItemPhone = maintenanceItemPhone
			};
			resources.Add("ToolDataTemplateSelector", templateSelector);

			NavigationPage.SetHasNavigationBar(this, false);
			Resources.Add(StyleSheet.FromResource("CSS/Mellavio.css", typeof(ToolsPage).GetTypeInfo().Assembly));
			Resources.Add(resources);

			var grid = new Grid();
			grid.Style = (Style)Application.Current.Resources["pageMainGrid"];
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

			var header = new DefaultHeaderView();
			header.SetBinding(DefaultHeaderView.TitleProperty, "Title");
			header.SetValue(DefaultHeaderView.LeftButtonImageProperty, "chevron_left_white");
			header.LeftButtonClicked += OnBackPressed;
			header.SetValue(DefaultHeaderView.RightButtonVisibleProperty, true);
			header.SetValue(DefaultHeaderView.RightButtonImageProperty, "round_add_white");
			header.RightButtonClicked += OnAddTool;
			grid.Children.Add(header);

			var stack = new StackLayout();
			stack.SetValue(Grid.RowProperty, 1);
			stack.Spacing = 0d;

			var filterEntry = new BorderlessEntry();
			filterEntry.Placeholder = "Filter...";
			filterEntry.SetBinding(Entry.TextProperty, "Filter");
			filterEntry.Style = (Style)Application.Current.Resources["TransparentEntry"];
			filterEntry.HeightRequest = 44d;
			filterEntry.Margin = new Thickness(16d, 0d, 8d, 0d);
			filterEntry.Keyboard = Keyboard.Create(KeyboardFlags.None);
			stack.Children.Add(filterEntry);

			var separator = new BoxView();
			separator.StyleClass = new List<string> { "compactFormSeparator" };
			separator.HorizontalOptions = LayoutOptions.FillAndExpand;
			stack.Children.Add(separator);

			var listView = new ExtendedListView();
			listView.SetBinding(ListView.ItemsSourceProperty, "Data");
			listView.HasUnevenRows = true;
			listView.SeparatorVisibility = SeparatorVisibility.None;
			listView.ItemTemplateSelector = templateSelector;
			stack.Children.Add(listView);

			grid.Children.Add(stack);
			Content = grid;
		}
	}
}
