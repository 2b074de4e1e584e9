// Stand-in for Infragistics' DataRecord: a record that holds one data item.

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// Represents a record that shows one data item.
    /// </summary>
    public class DataRecord : Record
    {
        #region Private Fields

        private readonly object _dataItem;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataRecord"/> class.
        /// </summary>
        /// <param name="dataItem">The data item the record shows.</param>
        public DataRecord(object dataItem)
        {
            _dataItem = dataItem;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the data item the record shows.
        /// </summary>
        public object DataItem
        {
            get { return _dataItem; }
        }

        #endregion
    }
}
