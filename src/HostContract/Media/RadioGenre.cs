using System;

using TorleLin.Helper;
using TorleLin.Helper.Collection;

namespace TorleLin.HostContract.Media
{
    /// <summary>
    /// Genres for radios
    /// </summary>
    public abstract class RadioGenre : MediaData
    {
        /// <summary>
        /// Implementations set this so the list is loaded only once.
        /// </summary>
        protected bool _isLoaded = false;


        /// <summary>
        /// This method must be called before Radios list contains radios! Loads the radios
        /// </summary>
        public abstract void LoadRadios();


        protected ExtObservableCollection<Radio> _radios = new ExtObservableCollection<Radio>();
        /// <summary>
        /// Starts the list with Radio.EmptyRadio so it is not empty before loading; LoadRadios
        /// implementations may clear it.
        /// </summary>
        public RadioGenre(String title)
        {
            Title = title;

            // Add default entry
            _radios.Add(Radio.EmptyRadio);
        }
        /// <summary>
        /// Contains all Radios of the RadioGenre
        /// </summary>
        public ExtObservableCollection<Radio> Radios
        {
            get
            {
                // Every read triggers LoadRadios, so implementations must set _isLoaded before
                // reading Radios themselves.
                LoadRadios();
                
                return _radios;
            }
        }
    }
}
