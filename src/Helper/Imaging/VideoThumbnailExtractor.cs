/*
 * Returns a thumbnail for a video file. It first looks up the file's name in a thumbs.db file in
 * the same folder. If that finds nothing or throws, including when the stored image is not a
 * Bitmap, it asks FrameGrabber for a 100x100 frame at position 0.1. Errors in both steps are
 * swallowed, so the result is null when neither works.
 */
using System.IO;
using System.Drawing;

namespace TorleLin.Helper.Imaging
{
    public static class VideoThumbnailExtractor
    {
        public static Bitmap GetThumbnail(string videoPath)
        {
            Bitmap result = null;

            try
            {
                string parentPath = new FileInfo(videoPath).Directory.FullName;
                FileInfo thumbsdb = new FileInfo(parentPath + "\\thumbs.db");
                if (thumbsdb.Exists)
                {
                    ThumbDB tdb = new ThumbDB(thumbsdb.FullName);
                    result = (Bitmap)tdb.GetThumbnailImage(new FileInfo(videoPath).Name);
                }
            }
            catch { }
            
            if (result == null)
            {
                try
                {
                    result = FrameGrabber.GetFrameFromVideo(videoPath, 0.1, new Size(100, 100));
                }
                catch { }
            }

            return result;
        }
    }
}
