namespace TorleLin.Visual
{
    /// <summary>
    /// The priority a <see cref="VisualPart"/> asks for when it is displayed.
    /// </summary>
    public enum VisualPartPriority
    {
        None
    }
}
