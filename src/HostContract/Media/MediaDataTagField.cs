namespace TorleLin.HostContract.Media
{
    /// <summary>
    /// The tag fields of a media data that can be updated.
    /// </summary>
    public enum MediaDataTagField
    {
        Image
    }
}
