namespace TorleLin.HostContract
{
    /// <summary>
    /// The application's burning service.
    /// </summary>
    public interface IBurningService
    {
    }
}
