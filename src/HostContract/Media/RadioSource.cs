namespace TorleLin.HostContract.Media
{
    /// <summary>
    /// Where a radio entry comes from: the downloaded database or the user.
    /// </summary>
    public enum RadioSource
    {
        MiveLiaTv,
        User
    }
}
