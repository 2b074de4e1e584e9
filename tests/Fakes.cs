/*
 * Recording versions of the host, settings and media-service contracts, plus small device, item
 * and feature subclasses, let the tests see which calls the code under test makes and in what
 * order. The tests assign these to the static slots of Host, so the assembly attribute below turns
 * off parallel runs; two tests at once would overwrite each other's Host.Instance or
 * Host.MediaService. Each Calls list holds one string per call, so a test can compare the whole
 * sequence at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TorleLin.Device;
using TorleLin.Helper.Security;
using TorleLin.HostContract;
using TorleLin.HostContract.Media;
using TorleLin.HostContract.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorleLin.Tests
{
    class RecordingHost : IHostContract
    {
        /// <summary>
        /// Each entry is the method name, a space and the task's hash code, so entries for the same
        /// task can be matched across methods.
        /// </summary>
        public List<string> Calls = new List<string>();
        public XmlEncrypter Encrypter;

        public void EnqueueTask(Task task) { Calls.Add("EnqueueTask " + task.GetHashCode()); }
        public void EnqueueUniqueTask(Task task) { Calls.Add("EnqueueUniqueTask " + task.GetHashCode()); }
        /// <summary>
        /// Returns whatever the test stored in Encrypter, null unless set, so HostTests can compare
        /// it by reference.
        /// </summary>
        public XmlEncrypter CreateEncrypter() { return Encrypter; }
        public void InsureSerialRegistration(Type a, Type b) { Calls.Add("InsureSerialRegistration " + a.Name + " " + b.Name); }
        public void OnTaskCompleted(Task task) { Calls.Add("OnTaskCompleted " + task.GetHashCode()); }
    }

    class NoopTask : Task
    {
        public override void Execute() { }
    }

    class Settings : ISettingsService
    {
        public string CachePath { get; set; }
    }

    class RecordingMediaService : IMediaService
    {
        public MediaDevice CurrentMediaDevice { get; set; }
        public MediaFeature CurrentMediaDeviceFeature { get; set; }
        public MediaItem CurrentMediaDeviceFeatureItem { get; set; }
        public List<MediaDevice> MediaDevices { get; set; }

        /// <summary>
        /// Returned as-is by TagCreatePictureInformation; MediaFeatureTests sets it to null to
        /// check that UpdateTag then saves nothing.
        /// </summary>
        public object PictureInformation;
        public Bitmap ExtractedBitmap;
        /// <summary>
        /// Counts every TagExtractBitmap call, including those that return null, so the image test
        /// can tell a cached result from a fresh lookup.
        /// </summary>
        public int Extractions;
        public List<string> Calls = new List<string>();
        public List<MediaData> NotifiedDatas;

        public object TagCreatePictureInformation(Bitmap bitmap) { return PictureInformation; }
        public void TagSaveImageInformation(object info, string path) { Calls.Add("Save " + path); }
        public Bitmap TagExtractBitmap(string path) { Extractions++; return ExtractedBitmap; }
        public void NotifyMediaDataOperation(MediaFeature feature, MediaItem item, MediaOperationKind kind, List<MediaData> datas)
        {
            Calls.Add("NotifyData " + kind + " " + (item == null));
            NotifiedDatas = datas;
        }
        public void NotifyMediaItemOperation(MediaFeature feature, MediaOperationKind kind, MediaItem item)
        {
            Calls.Add("NotifyItem " + kind + " " + (item == null ? "null" : item.GetHashCode().ToString()));
        }
        public bool CanCopyMediaDatas(MediaFeature feature, MediaItem item) { return false; }
        public bool CanCopyMediaDatasToDisk() { return false; }
        public bool CopyMediaDatas(List<MediaData> datas, MediaFeature feature, MediaItem item) { return false; }
        public bool CopyMediaDatasToDisk(List<MediaData> datas, string path) { return false; }
    }

    class TestDevice : MediaDevice
    {
        public TestDevice() : base(null) { }
        public override string Title { get { return "Device"; } }
        public override bool IsConnected { get { return true; } }
    }

    class TestItem : MediaItem
    {
        public int ContentLoads;
        public TestItem(MediaFeature feature) : base(feature, null) { }
        /// <summary>
        /// Calls OnLoadOnDemand back from inside the load; the tests expect ContentLoads to stay at
        /// one, so the loaded state has to be set before this override runs or the call would
        /// recurse.
        /// </summary>
        public override void OnLoadItemContent()
        {
            ContentLoads++;
            OnLoadOnDemand();
        }
    }

    class TestFeature : MediaFeature
    {
        public int Loads;
        public int ItemLoads;
        public bool Throws;
        public bool HasItems = true;
        public System.Threading.Thread LoaderThread;
        public System.Threading.ThreadPriority LoaderPriority;
        public List<MediaData> Content = new List<MediaData>();

        public TestFeature() : base(null, null) { }

        public override bool HasMediaItems { get { return HasItems; } }

        /// <summary>
        /// Records the calling thread and its priority for the background-load test. The 150 ms
        /// sleep makes a reader of MediaDatas that returned early see an empty list. Content is
        /// copied before Throws is checked, so a failing load still leaves its items in place.
        /// </summary>
        public override void OnLoadMediaDatas()
        {
            Loads++;
            LoaderThread = System.Threading.Thread.CurrentThread;
            LoaderPriority = LoaderThread.Priority;
            System.Threading.Thread.Sleep(150);
            foreach (MediaData data in Content)
                MediaDatas.Add(data);
            if (Throws)
                throw new InvalidOperationException();
        }

        /// <summary>
        /// Re-enters OnLoadOnDemand the same way as TestItem; ItemLoads shows whether the load ran
        /// more than once.
        /// </summary>
        public override void OnLoadMediaItems()
        {
            ItemLoads++;
            OnLoadOnDemand();
        }
    }
}
