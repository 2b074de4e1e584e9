/*
 * Checks Video and MediaFolder behaviour: title shortening, change notification, equality, image
 * lookup through the host's media service, and the comparer that sorts folders before videos.
 */
using System.Collections.Generic;
using System.Drawing;
using TorleLin.HostContract;
using TorleLin.HostContract.Media;
using Xunit;

namespace TorleLin.Tests
{
    public class MediaDataTests
    {
        [Fact]
        public void ShortTitleCutsTitlesOfSeventeenCharactersOrMore()
        {
            // Sixteen characters stay whole; at seventeen the title becomes its first fourteen
            // characters plus three dots, seventeen in all.
            Assert.Equal("0123456789abcdef", new Video { Title = "0123456789abcdef" }.ShortTitle);
            Assert.Equal("0123456789abcd...", new Video { Title = "0123456789abcdefg" }.ShortTitle);
        }

        [Fact]
        public void TitleAndRatingNotify()
        {
            Video video = new Video();
            List<string> names = new List<string>();
            video.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            video.Title = "x";
            video.Rating = 3;

            // The list must match exactly: Title announces once, and setting Rating announces all
            // five IsRating flags in order but not Rating itself.
            Assert.Equal(new[] { "Title", "IsRating1", "IsRating2", "IsRating3", "IsRating4", "IsRating5" }, names);
            Assert.True(video.IsRating3);
            Assert.False(video.IsRating4);
        }

        [Fact]
        public void EqualsComparesTypePathAndOwnParentFolder()
        {
            MediaFolder folder = new MediaFolder { Path = "f" };
            Video video = new Video { Path = "a.avi" };

            Assert.False(video.Equals(null));
            Assert.False(video.Equals(new MediaFolder { Path = "a.avi" }));
            Assert.False(video.Equals(new Video { Path = "A.avi" }));
            Assert.True(video.Equals(new Video { Path = "a.avi", ParentFolder = folder }));
            // Path comparison is case-sensitive, and only the receiver's parent folder is compared
            // when it has one: a receiver without a folder matches either way, a receiver with one
            // does not match a video without it, and two separate folders with the same path count
            // as equal.
            Assert.False(new Video { Path = "a.avi", ParentFolder = folder }.Equals(video));
            Assert.True(new Video { Path = "a.avi", ParentFolder = folder }.Equals(new Video { Path = "a.avi", ParentFolder = new MediaFolder { Path = "f" } }));
        }

        [Fact]
        public void ImageIsLookedUpThroughTheMediaServiceAndCachedWhenFound()
        {
            RecordingMediaService service = new RecordingMediaService();
            Host.MediaService = service;

            // With no path no lookup is made at all.
            Assert.Null(new Video().Image);
            Assert.Equal(0, service.Extractions);

            Video video = new Video { Path = "a.avi" };
            Assert.Null(video.Image);
            Assert.Null(video.Image);
            // A null result is not cached, so each read asks the service again.
            Assert.Equal(2, service.Extractions);

            using (Bitmap bitmap = new Bitmap(1, 1))
            {
                service.ExtractedBitmap = bitmap;
                Assert.Same(bitmap, video.Image);
                Assert.Same(bitmap, video.Image);
                // Once a bitmap is found it is kept: two more reads add only one extraction.
                Assert.Equal(3, service.Extractions);
            }
        }

        [Fact]
        public void ComparerPutsFoldersFirstThenOrdersByTitle()
        {
            List<MediaData> datas = new List<MediaData>
            {
                new Video { Title = "b" },
                new MediaFolder { Title = "z" },
                new Video { Title = "a" },
                new MediaFolder { Title = "c" }
            };

            datas.Sort(new VideoFeatureItemComparer());

            // Folders c and z come first, then videos a and b, each group sorted by title.
            Assert.Equal(new[] { "c", "z", "a", "b" }, datas.ConvertAll(d => d.Title));
        }
    }
}
