/*
 * A DatePicker that can show "no date" through the bindable NullableDate. Date still holds the
 * picker's own value. Bindings write NullableDate, and the change callback copies non-null values
 * into Date. OnClear and OnDone are the two ways the user commits, either clearing the value or
 * accepting the picked Date.
 */
using System;
using Xamarin.Forms;

namespace Mellavio.TM
{
    public class NullableDatePicker: DatePicker
    {
        /// <summary>
        /// Two-way by default, so a bound view model receives both cleared and picked dates.
        /// </summary>
        public static readonly BindableProperty NullableDateProperty = BindableProperty.Create(
            nameof(NullableDate), typeof(DateTime?), typeof(NullableDatePicker), default(DateTime?),
            defaultBindingMode: BindingMode.TwoWay, propertyChanged: WhenNullableDateChanged);

        public DateTime? NullableDate
        {
            get => (DateTime?) GetValue(NullableDateProperty);

            set
            {
                // Returns early when the value is unchanged, so setting the same value raises no
                // change notification.
                if (NullableDate == value)
                    return;
                SetValue(NullableDateProperty, value);
                OnPropertyChanged(nameof(NullableDate));
            }

        }
        private static void WhenNullableDateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = bindable as NullableDatePicker;
            // A null value leaves Date as it was, so the control still shows the last date even
            // though NullableDate is empty.
            if(newValue!=null)
                picker.Date = ((DateTime?) newValue).Value;
        }

        public void OnClear()
        {
            NullableDate = null;
            Unfocus();
        }

        /// <summary>
        /// Commits the date currently in the picker as the nullable value.
        /// </summary>
        public void OnDone()
        {
            NullableDate = Date;
            Unfocus();
        }
    }
}
