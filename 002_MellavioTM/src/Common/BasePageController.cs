using System.ComponentModel;

namespace Mellavio.TM.Common {
    public abstract class BasePageController : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        protected BasePageController() {
            // Subscribing to its own event lets subclasses react to every property change through
            // one hook.
            PropertyChanged += WhenPropertyChanged;
        }

        protected virtual void WhenPropertyChanged(object sender, PropertyChangedEventArgs e) {
        }

        public virtual void OnAppearing() {
        }
    }
}
