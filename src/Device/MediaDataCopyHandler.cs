/*
 * Abstract contract for copying a list of media data into a media feature item or to a disk path,
 * with a capability check for each kind of copy and a bool result from each copy.
 */
namespace TorleLin.Device
{
    #region Using Directives

    using System.Collections.Generic;

    using TorleLin.HostContract.Media;

    #endregion

    public abstract class MediaDataCopyHandler
    {
        public abstract bool CanCopy(MediaFeature feature, MediaItem featureItem);

        public abstract bool CanCopyToDisk();

        public abstract bool Copy(
            List<MediaData> mediasToCopy, MediaFeature feature, MediaItem featureItem);

        public abstract bool CopyToDisk(List<MediaData> mediasToCopy, string path);
    }
}
