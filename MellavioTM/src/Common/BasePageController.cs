/*
 * Base for page controllers that raise PropertyChanged for bindings; subclasses react to changes
 * by overriding WhenPropertyChanged and set fields through SetProperty.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Mellavio.TM.Common {
    public abstract class BasePageController : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        protected BasePageController() {
            // Self-subscribing makes every raised change, including SetProperty's, also reach the
            // WhenPropertyChanged override.
            PropertyChanged += WhenPropertyChanged;
        }

        protected virtual void WhenPropertyChanged(object sender, PropertyChangedEventArgs e) {
        }

        public virtual void OnAppearing() {
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Both aliases take the name explicitly, so they never pick up the caller's member name.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName) => OnPropertyChanged(propertyName);

        protected void Notify(string propertyName) => OnPropertyChanged(propertyName);

        /// <summary>
        /// Stores the value and raises PropertyChanged only when it differs from the old one.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null) {
            // Default equality means a reference type without an Equals override counts any new
            // instance as a change.
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
