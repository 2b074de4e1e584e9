// Stand-in for Infragistics' Record: the base of the records a XamDataPresenter shows.

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// Represents a record of a <see cref="XamDataPresenter"/>.
    /// </summary>
    public abstract class Record
    {
    }
}
