using System.Windows.Media;

namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// Called when the gradient of a <see cref="GradientPicker"/> changes.
    /// </summary>
    /// <param name="brush">The new gradient, running from top to bottom.</param>
    public delegate void GradientChangedHandler(LinearGradientBrush brush);
}
