using System.Windows.Controls;

namespace TorleLin.View
{
    /// <summary>
    /// The picture of a desktop icon. It is the part of the icon that takes the clicks, and its
    /// corners are what a lasso selection tests.
    /// </summary>
    public class Icon : Image
    {
    }
}
