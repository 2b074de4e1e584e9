using TorleLin.Helper.Collection;

namespace TorleLin.HostContract.Media
{
    /// <summary>
    /// A folder of the library, holding media datas and other folders.
    /// </summary>
    public class MediaFolder : MediaData
    {
        private ExtObservableCollection<MediaData> _mediaDatas = new ExtObservableCollection<MediaData>();

        public ExtObservableCollection<MediaData> MediaDatas
        {
            get { return _mediaDatas; }
        }
    }
}
