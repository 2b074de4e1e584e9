namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// Tells which of the two infos an FBDValue holds.
    /// </summary>
    internal enum FBDValueType
    {
        Drive,
        Folder
    }
}
