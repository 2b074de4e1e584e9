namespace TorleLin.HostContract
{
    /// <summary>
    /// The application's auto update service.
    /// </summary>
    public interface IAutoUpdateService
    {
    }
}
