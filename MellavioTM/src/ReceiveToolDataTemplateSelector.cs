using Xamarin.Forms;
using Mellavio.TM.Common;

namespace Mellavio.TM
{
	public class ReceiveToolDataTemplateSelector : DataTemplateSelector
	{
		
		public DataTemplate ReceiveToolItem { get; set; }

		/// <summary>
		/// Every item gets the same template.
		/// </summary>
		public override DataTemplate SelectTemplate(object item, BindableObject container)
		{
			return ReceiveToolItem;
		}
	}
}
