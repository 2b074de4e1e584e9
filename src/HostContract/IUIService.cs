namespace TorleLin.HostContract
{
    /// <summary>
    /// The application's UI service.
    /// </summary>
    public interface IUIService
    {
    }
}
