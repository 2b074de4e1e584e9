namespace TorleLin.HostContract
{
    /// <summary>
    /// The mode of a <see cref="VisualPack"/>.
    /// </summary>
    public enum VisualPackMode
    {
    }
}
