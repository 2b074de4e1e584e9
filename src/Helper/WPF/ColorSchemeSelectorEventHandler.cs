namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// Called when the color range of a <see cref="ColorRangePicker"/> changes. The handler reads
    /// the new range from the picker.
    /// </summary>
    public delegate void ColorSchemeSelectorEventHandler();
}
