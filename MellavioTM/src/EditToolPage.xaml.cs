/*
 * Page code-behind that builds its XAML layout, creates a controller from the given tool model and
 * id, and binds the page to it; each event handler hands the page itself to the matching
 * controller call.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.StyleSheets;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace Mellavio.TM
{
    public partial class EditToolPage : ContentPage
    {
        private EditToolPageController controller;

        public EditToolPage(ToolModel tool, string newToolId)
        {
            InitializeComponent();

            controller = new EditToolPageController(tool, newToolId);
            // Bindings declared in the XAML resolve against this controller once it becomes the
            // binding context.
            this.BindingContext = controller;
        }

        /*
         * Handlers
         */

        private void OnBack(object sender, EventArgs e)
        {
            controller.Back(this);
        }

        private void OnDelete(object sender, EventArgs e)
        {
            controller.Delete(this);
        }

        private void OnSave(object sender, EventArgs e)
        {
            controller.Save(this);
        }
    }
}
