using System.Windows.Media;

namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// Called when a picker's color changes.
    /// </summary>
    /// <param name="color">The new color.</param>
    public delegate void ColorChangedHandler(Color color);
}
