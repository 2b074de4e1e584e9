namespace TorleLin.HostContract.Media
{
    /// <summary>
    /// Visits media datas through <see cref="MediaData.Visit"/>.
    /// </summary>
    public abstract class Visitor
    {
        public abstract void Visit(MediaData mediaData);
    }
}
