/*
 * Traces IsCurrentMediaDeviceSupported through the current device, feature and item held by the
 * recording media service.
 */
using TorleLin.HostContract;
using TorleLin.Visual;
using Xunit;

namespace TorleLin.Tests
{
    public class VisualPartHelperTests
    {
        [Fact]
        public void CurrentDeviceAndItsItemOrFeatureMustCarryTheTags()
        {
            TestDevice device = new TestDevice();
            TestFeature feature = new TestFeature();
            TestItem item = new TestItem(feature);
            RecordingMediaService service = new RecordingMediaService { CurrentMediaDevice = device };
            Host.MediaService = service;
            item.MediaTypeTags.Add("Video");
            feature.MediaTypeTags.Add("Music");

            Assert.False(VisualPartHelper.IsCurrentMediaDeviceSupported("Video"));

            device.MediaTypeTags.Add("Video");
            device.MediaTypeTags.Add("Music");
            device.MediaTypeTags.Add("Radio");
            // The device's own tags are not enough while no feature or item is current.
            Assert.False(VisualPartHelper.IsCurrentMediaDeviceSupported("Video"));

            service.CurrentMediaDeviceFeatureItem = item;
            Assert.True(VisualPartHelper.IsCurrentMediaDeviceSupported("Video"));
            // With an item current, the tag must be on the item as well as the device.
            Assert.False(VisualPartHelper.IsCurrentMediaDeviceSupported("Music"));

            service.CurrentMediaDeviceFeature = feature;
            Assert.True(VisualPartHelper.IsCurrentMediaDeviceSupported("Music"));
            Assert.False(VisualPartHelper.IsCurrentMediaDeviceSupported("Radio"));
            // Once a feature is current its tags decide: Video and Music together fail although
            // the item has Video and the feature Music, so tags are not pooled across the two.
            Assert.False(VisualPartHelper.IsCurrentMediaDeviceSupported(new Helper.Collection.TagsCollection(new[] { "Video", "Music" })));
        }
    }
}
