namespace TorleLin.HostContract
{
    /// <summary>
    /// The application's settings service.
    /// </summary>
    public interface ISettingsService
    {
        /// <summary>
        /// The folder for cached data, ending with a directory separator.
        /// </summary>
        string CachePath { get; }
    }
}
