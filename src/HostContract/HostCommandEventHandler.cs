namespace TorleLin.HostContract
{
    /// <summary>
    /// Handles a command sent through <see cref="Host.SendCommand"/>.
    /// </summary>
    public delegate void HostCommandEventHandler(object sender, string commandId, object[] parameters);
}
