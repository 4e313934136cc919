using System.Collections.Generic;
using Xamarin.Forms;

namespace Mellavio.TM
{
    /// <summary>
    /// A ListView whose rows are chosen by the project's own DataTemplateSelector. A chosen
    /// template may give a ViewCell or a plain View; a View is wrapped in a ViewCell so that both
    /// show as rows.
    /// </summary>
    public class ExtendedListView : ListView
    {
        private DataTemplateSelector itemTemplateSelector;

        public ExtendedListView() : base(ListViewCachingStrategy.RetainElement)
        {
        }

        public DataTemplateSelector ItemTemplateSelector
        {
            get => itemTemplateSelector;
            set
            {
                itemTemplateSelector = value;
                ItemTemplate = value == null ? null : new RowTemplateSelector(value);
            }
        }

        private sealed class RowTemplateSelector : Xamarin.Forms.DataTemplateSelector
        {
            private readonly DataTemplateSelector selector;
            private readonly Dictionary<DataTemplate, DataTemplate> rows = new Dictionary<DataTemplate, DataTemplate>();

            public RowTemplateSelector(DataTemplateSelector selector)
            {
                this.selector = selector;
            }

            protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            {
                var template = selector.SelectTemplate(item, container);
                if (template == null)
                {
                    return null;
                }
                if (!rows.TryGetValue(template, out var row))
                {
                    row = new DataTemplate(() =>
                    {
                        var content = template.CreateContent();
                        return content as Cell ?? new ViewCell { View = (View)content };
                    });
                    rows.Add(template, row);
                }
                return row;
            }
        }
    }
}
