/*
 * Holds two colours, VOGColor10 (black by default) and VOGColor1A (white by default). Each
 * property setter raises PropertyChanged with the property's own name, even when the value is
 * unchanged, so bindings refresh.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace TorleLin.HostContract
{
    public sealed class GlowColors : INotifyPropertyChanged
    {
        #region PropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// These backing fields are public, and writing to them directly skips the change
        /// notification.
        /// </summary>
        public Color _vogColor10 = Color.FromRgb(0, 0, 0);
        public Color _vogColor1A = Color.FromRgb(255, 255, 255);

        public Color VOGColor10
        {
            get { return _vogColor10; }
            set
            {
                _vogColor10 = value;
                RaisePropertyChanged("VOGColor10");
            }
        }

        public Color VOGColor1A
        {
            get { return _vogColor1A; }
            set
            {
                _vogColor1A = value;
                RaisePropertyChanged("VOGColor1A");
            }
        }

        protected void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
