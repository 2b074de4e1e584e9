using System;
using System.Collections.Generic;

namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// Holds the word databases of an <see cref="IntellisenseTextBox"/>.
    /// </summary>
    public class IntellisenseManager
    {
        #region Private Fields

        /// <summary>
        /// Starts with one empty database, so database index 0 is valid.
        /// </summary>
        private List<Dictionary<String, String>> _databases = new List<Dictionary<String, String>>() { new Dictionary<String, String>() };

        #endregion

        #region Properties

        /// <summary>
        /// Gets the databases. The keys of each are the words it knows.
        /// </summary>
        /// <value>The databases.</value>
        public List<Dictionary<String, String>> Databases
        {
            get { return _databases; }
        }

        #endregion
    }
}
