using System;
using System.Windows.Controls;

namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// A text box for tags, separated by ';' or ',', whose known tags are the keys of one
    /// database of its <see cref="IntellisenseManager"/>.
    /// </summary>
    public class IntellisenseTextBox : TextBox
    {
        #region Private Fields

        private IntellisenseManager _intellisenseManager = new IntellisenseManager();
        private int _databaseIndex;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the manager that holds the known tags.
        /// </summary>
        /// <value>The intellisense manager.</value>
        public IntellisenseManager IntellisenseManager
        {
            get { return _intellisenseManager; }
        }

        /// <summary>
        /// Gets or sets the index of the database in <see cref="IntellisenseManager"/> whose keys
        /// are the known tags.
        /// </summary>
        /// <value>The database index.</value>
        public int DatabaseIndex
        {
            get { return _databaseIndex; }
            set { _databaseIndex = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Puts the tags chosen in an <see cref="IntellisenseTagsDialog"/> into the box.
        /// </summary>
        /// <param name="text">The chosen tags, separated by ';'.</param>
        public void UpdateTextFromDialog(String text)
        {
            this.Text = text;
        }

        #endregion
    }
}
