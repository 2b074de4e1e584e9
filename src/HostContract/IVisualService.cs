namespace TorleLin.HostContract
{
    /// <summary>
    /// The application's visual service.
    /// </summary>
    public interface IVisualService
    {
    }
}
