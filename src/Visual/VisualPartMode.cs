namespace TorleLin.Visual
{
    /// <summary>
    /// The display mode of a <see cref="VisualPart"/>.
    /// </summary>
    public enum VisualPartMode
    {
        Normal
    }
}
