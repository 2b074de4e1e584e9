using System.ComponentModel;

namespace TorleLin.Helper.BusinessObject
{
    /// <summary>
    /// Base for bindable objects; subclasses pass the exact property name so that WPF bindings
    /// refresh.
    /// </summary>
    public abstract class AbstractBusinessObject : INotifyPropertyChanged
    {
        #region PropertyChanged Implementation
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        
        /// <summary>
        /// This should be call for the UI to update itself.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so it must be checked before raising.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
