using Xamarin.Forms;

namespace Mellavio.TM
{
    public class ReviewTransactionsDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PhoneTemplate { get; set; }

        public DataTemplate TabletTemplate { get; set; }

        /// <summary>
        /// Every idiom except Phone, such as Tablet or Desktop, uses the tablet template.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, BindableObject container)
        {
            return Device.Idiom == TargetIdiom.Phone ? PhoneTemplate : TabletTemplate;
        }
    }
}
