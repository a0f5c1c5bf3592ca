/*
 * Pairs two untyped values, IndependentValue and DependentValue. Each assignment raises
 * PropertyChanged with the property's name, even when the new value equals the old one, so bound
 * views always refresh.
 */
using System.ComponentModel;

namespace KwlInbetriebnahme.Model
{
    public class MultiDataValue : INotifyPropertyChanged
    {
        private object _independentValue;
        private object _dependentValue;

        public object IndependentValue
        {
            get
            {
                return _independentValue;
            }
            set
            {
                _independentValue = value;
                InvokePropertyChanged("IndependentValue");
            }
        }

        public object DependentValue
        {
            get
            {
                return _dependentValue;
            }
            set
            {
                _dependentValue = value;
                InvokePropertyChanged("DependentValue");
            }
        }

        private void InvokePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber removed on another thread
            // between the null check and the call cannot cause a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
