/*
 * Sorts media items so that a MediaFolder comes before a Video, and otherwise orders them by Title
 * with culture-sensitive comparison; a null Title on x throws.
 */
using System;
using System.Collections.Generic;

namespace TorleLin.HostContract.Media
{
    public sealed class VideoFeatureItemComparer : IComparer<MediaData>
    {
        #region IComparer<MediaData> Members

        public int Compare(MediaData x, MediaData y)
        {
            if (x is MediaFolder && y is Video)
                return -1;

            if (x is Video && y is MediaFolder)
                return 1;

            return x.Title.CompareTo(y.Title);
        }

        #endregion
    }
}
