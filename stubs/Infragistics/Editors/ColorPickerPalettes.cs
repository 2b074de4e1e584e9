// Stand-in for Infragistics' ColorPickerPalettes: the palettes a XamColorPicker can offer.

namespace Infragistics.Windows.Editors
{
    /// <summary>
    /// Names the palettes a <see cref="XamColorPicker"/> offers.
    /// </summary>
    public enum ColorPickerPalettes
    {
        /// <summary>
        /// The standard colours.
        /// </summary>
        Standard
    }
}
