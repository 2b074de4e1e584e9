using System.Collections.Generic;
using System.Drawing;
using TorleLin.Device;
using TorleLin.HostContract.Media;

namespace TorleLin.HostContract
{
    /// <summary>
    /// The application's media service: the devices, the current selection, tag access and the
    /// copy operations.
    /// </summary>
    public interface IMediaService
    {
        MediaDevice CurrentMediaDevice { get; }

        MediaFeature CurrentMediaDeviceFeature { get; }

        MediaItem CurrentMediaDeviceFeatureItem { get; }

        List<MediaDevice> MediaDevices { get; }

        /// <summary>
        /// Builds the tag picture information for the bitmap, or returns null when none can be
        /// built.
        /// </summary>
        object TagCreatePictureInformation(Bitmap bitmap);

        void TagSaveImageInformation(object pictureInformation, string path);

        /// <summary>
        /// Returns the picture held in the tags of the file, or null.
        /// </summary>
        Bitmap TagExtractBitmap(string path);

        void NotifyMediaDataOperation(MediaFeature feature, MediaItem featureItem, MediaOperationKind kind, List<MediaData> mediaDatas);

        void NotifyMediaItemOperation(MediaFeature feature, MediaOperationKind kind, MediaItem featureItem);

        bool CanCopyMediaDatas(MediaFeature feature, MediaItem featureItem);

        bool CanCopyMediaDatasToDisk();

        bool CopyMediaDatas(List<MediaData> mediasToCopy, MediaFeature feature, MediaItem featureItem);

        bool CopyMediaDatasToDisk(List<MediaData> mediasToCopy, string path);
    }
}
