// Stand-in for Infragistics' XamDataPresenter: keeps its selected records.
using System.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// Represents a presenter of data records.
    /// </summary>
    public class XamDataPresenter : Control
    {
        #region Private Fields

        private readonly Selection _selectedItems = new Selection();

        #endregion

        #region Properties

        /// <summary>
        /// Gets the selected items.
        /// </summary>
        public Selection SelectedItems
        {
            get { return _selectedItems; }
        }

        #endregion
    }
}
