using Xamarin.Forms;
using Mellavio.TM.Common;

namespace Mellavio.TM
{
	public class ReceiveToolDataTemplateSelector : DataTemplateSelector
	{
		
		public DataTemplate ReceiveToolItem { get; set; }

		/// <summary>
		/// Every item gets the same template, and the cast throws unless the item is a ToolModel.
		/// </summary>
		public override DataTemplate SelectTemplate(object item, BindableObject container)
		{
			var p = (ToolModel)item;
			return ReceiveToolItem;
		}
	}
}
