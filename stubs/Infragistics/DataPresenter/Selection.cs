// Stand-in for the selection behind SelectedItems of Infragistics' XamDataPresenter: the selected records.
using System.Collections.ObjectModel;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// Holds the selected items of a <see cref="XamDataPresenter"/>.
    /// </summary>
    public class Selection
    {
        #region Private Fields

        private readonly Collection<Record> _records = new Collection<Record>();

        #endregion

        #region Properties

        /// <summary>
        /// Gets the selected records.
        /// </summary>
        public Collection<Record> Records
        {
            get { return _records; }
        }

        #endregion
    }
}
