using Xamarin.Forms;

namespace Mellavio.TM
{
    /// <summary>
    /// The base returns no template, and subclasses override SelectTemplate.
    /// </summary>
    public class DataTemplateSelector
    {
        public virtual DataTemplate SelectTemplate(object item, BindableObject container)
        {
            return null;
        }
    }

    public class ToolDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CheckInItem
        {
            get; set;
        }

        public DataTemplate CheckOutItem
        {
            get; set;
        }

        public DataTemplate MaintenanceItem
        {
            get; set;
        }

        public DataTemplate CheckInItemPhone
        {
            get; set;
        }

        public DataTemplate CheckOutItemPhone
        {
            get; set;
        }

        public DataTemplate MaintenanceItemPhone
        {
            get; set;
        }

        public override DataTemplate SelectTemplate(object item, BindableObject container)
        {
            // The item must be a ToolModel, or this cast throws InvalidCastException.
            var tool = (ToolModel)item;
            if (tool.Status.EqualsIgnoreCase("I"))
            {
                return Device.Idiom != TargetIdiom.Phone ? CheckInItem : CheckInItemPhone;
            }
            else if (tool.Status.EqualsIgnoreCase("O"))
            {
                return Device.Idiom != TargetIdiom.Phone ? CheckOutItem : CheckOutItemPhone;
            }
            else
            {
                return Device.Idiom != TargetIdiom.Phone ? MaintenanceItem : MaintenanceItemPhone;
            }
        }
    }
}
