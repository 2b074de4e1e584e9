// Stand-in for Infragistics' XamDataGrid: the grid view of a XamDataPresenter.

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// Represents a data grid.
    /// </summary>
    public class XamDataGrid : XamDataPresenter
    {
    }
}
