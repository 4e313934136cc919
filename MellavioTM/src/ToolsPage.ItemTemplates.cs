using Xamarin.Forms;
using Mellavio.Core;
using Xamarin.Forms.Xaml;

namespace Mellavio.TM
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToolsPage : ContentPage
    {
        // The six card templates that InitializeComponent registers; ToolDataTemplateSelector
        // picks one by the tool's status and the idiom. Each is given the template, the resources
        // and the page as parentValues, and the page as root, whose handlers its buttons call.

        private sealed partial class CheckInItemTemplate
        {
            internal object[] parentValues;
            internal ToolsPage root;

            internal object LoadDataTemplate() => root.CreateToolTemplate().CreateContent();
        }

        private sealed partial class CheckInItemPhoneTemplate
        {
            internal object[] parentValues;
            internal ToolsPage root;
        }

        private sealed partial class CheckOutItemTemplate
        {
            internal object[] parentValues;
            internal ToolsPage root;
        }

        private sealed partial class CheckOutItemPhoneTemplate
        {
            internal object[] parentValues;
            internal ToolsPage root;
        }

        private sealed partial class MaintenanceItemTemplate
        {
            internal object[] parentValues;
            internal ToolsPage root;

            internal object LoadDataTemplate() => root.LoadDataTemplate();
        }

        private sealed partial class MaintenanceItemPhoneTemplate
        {
            internal object[] parentValues;
            internal ToolsPage root;
        }
    }
}
