/*
 * Exercises MediaFeature and MediaItem through TestFeature and TestItem: the background load
 * behind MediaDatas, one-time on-demand loading, folder search, tag updates and item
 * notifications. Service results come from the RecordingMediaService placed in Host.MediaService.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using TorleLin.Device;
using TorleLin.HostContract;
using TorleLin.HostContract.Media;
using Xunit;

namespace TorleLin.Tests
{
    public class MediaFeatureTests
    {
        [Fact]
        public void FirstReadOfMediaDatasLoadsOnceInTheBackgroundAndWaits()
        {
            TestFeature feature = new TestFeature();
            feature.Content.Add(new Video { Title = "a" });

            Assert.False(feature.IsMediaDatasLoaded);
            // The first read starts the load and blocks until it ends; since the fake load sleeps
            // before adding its item, a read that returned early would find the list empty. The
            // second read must not load again.
            Assert.Single(feature.MediaDatas);
            Assert.Single(feature.MediaDatas);

            Assert.True(feature.IsMediaDatasLoaded);
            Assert.Equal(1, feature.Loads);
            Assert.NotSame(Thread.CurrentThread, feature.LoaderThread);
            // The load runs on another thread at the lowest priority.
            Assert.Equal(ThreadPriority.Lowest, feature.LoaderPriority);
        }

        [Fact]
        public void MediaDatasStopsWaitingWhenTheLoadThrows()
        {
            TestFeature feature = new TestFeature { Throws = true };
            feature.Content.Add(new Video { Title = "a" });

            // The fake adds its item before throwing, so the read sees it and returns, and
            // IsMediaDatasLoaded is expected true even after the failure.
            Assert.Single(feature.MediaDatas);
            Assert.True(feature.IsMediaDatasLoaded);
        }

        [Fact]
        public void OnLoadOnDemandLoadsItemsAndContentOnce()
        {
            TestFeature feature = new TestFeature();
            feature.OnLoadOnDemand();
            feature.OnLoadOnDemand();
            Assert.Equal(1, feature.ItemLoads);
            Assert.True(feature.IsLoaded);

            TestFeature withoutItems = new TestFeature { HasItems = false };
            withoutItems.OnLoadOnDemand();
            // A feature without items skips the item load but still counts as loaded.
            Assert.Equal(0, withoutItems.ItemLoads);
            Assert.True(withoutItems.IsLoaded);

            TestItem item = new TestItem(feature);
            item.OnLoadOnDemand();
            item.OnLoadOnDemand();
            Assert.Equal(1, item.ContentLoads);
        }

        [Fact]
        public void FindMediaFolderSearchesTheRootOrTheGivenFolder()
        {
            MediaFolder films = new MediaFolder { Title = "Films" };
            MediaFolder inner = new MediaFolder { Title = "Drama" };
            films.MediaDatas.Add(new Video { Title = "Drama" });
            films.MediaDatas.Add(inner);
            TestFeature feature = new TestFeature();
            feature.Content.Add(new Video { Title = "films" });
            feature.Content.Add(films);

            // A null folder means the root list, which the fake load fills from Content. Matching
            // ignores case, and the Video titled films is passed over because only folders are
            // returned.
            Assert.Same(films, feature.FindMediaFolder(null, "FILMS"));
            Assert.Same(inner, feature.FindMediaFolder(films, "drama"));
            // Only the children of the given folder are searched, not the folder itself.
            Assert.Null(feature.FindMediaFolder(films, "Films"));
        }

        [Fact]
        public void UpdateTagWithAnImageSetsSavesAndNotifiesOnce()
        {
            RecordingMediaService service = new RecordingMediaService { PictureInformation = new object() };
            Host.MediaService = service;
            TestFeature feature = new TestFeature();
            List<MediaData> datas = new List<MediaData> { new Video { Path = "a.avi" }, new Video { Path = "b.avi" } };

            using (Bitmap bitmap = new Bitmap(2, 2))
            {
                feature.UpdateTag(datas, MediaDataTagField.Image, bitmap);

                Assert.Same(bitmap, datas[0].Image);
                Assert.Same(bitmap, datas[1].Image);
                // Each video gets the bitmap and a save to its own path, in list order, then one
                // Updated notification with a null item and the same list instance.
                Assert.Equal(new[] { "Save a.avi", "Save b.avi", "NotifyData Updated True" }, service.Calls);
                Assert.Same(datas, service.NotifiedDatas);

                service.PictureInformation = null;
                service.Calls.Clear();
                Video other = new Video { Path = "c.avi" };
                feature.UpdateTag(new List<MediaData> { other }, MediaDataTagField.Image, bitmap);

                // When the service returns no picture information nothing is saved, notified or
                // assigned.
                Assert.Empty(service.Calls);
                Assert.Null(other.Image);
            }
        }

        [Fact]
        public void RemoveAndCreateMediaItemNotify()
        {
            RecordingMediaService service = new RecordingMediaService();
            Host.MediaService = service;
            TestFeature feature = new TestFeature();
            TestItem item = new TestItem(feature);
            feature.MediaItems.Add(item);

            feature.RemoveMediaItem(item);
            Assert.Null(feature.CreateNewMediaItem());

            // Removal reports the removed item; CreateNewMediaItem returns null and reports Added
            // with a null item.
            Assert.Equal(new[] { "NotifyItem Removed " + item.GetHashCode(), "NotifyItem Added null" }, service.Calls);
            Assert.Single(feature.MediaItems);
        }
    }
}
