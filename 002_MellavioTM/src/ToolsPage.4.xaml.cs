using Xamarin.Forms;
using Mellavio.Core;
using Xamarin.Forms.Xaml;

namespace Mellavio.TM
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToolsPage : ContentPage
    {
    }
}
