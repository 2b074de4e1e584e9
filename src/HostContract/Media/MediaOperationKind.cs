namespace TorleLin.HostContract.Media
{
    /// <summary>
    /// The kinds of operation notified to the media service.
    /// </summary>
    public enum MediaOperationKind
    {
        Added,
        Removed,
        Updated
    }
}
