using System;
using System.Collections.Generic;
using System.Windows;
using TorleLin.Helper.Collection;
using TorleLin.Helper.Class;
using TorleLin.HostContract;
using System.Drawing;
using TorleLin;
using TorleLin.HostContract.Media;
using TorleLin.HostContract.Tasks;
using System.IO;
using System.Threading;

namespace TorleLin.Device
{
    /// <summary>
    /// Represents a media feature within the application.
    /// </summary>
    public abstract class MediaFeature : IGenericInfo
    {
        // Fields...
        protected Uri _imageUri;
        /// <summary>
        /// A feature loads two things separately. Its MediaDatas load once in the background on
        /// first read. Its MediaItems load once through OnLoadOnDemand.
        /// </summary>
        public MediaDevice MediaDevice;
        protected TagsCollection _mediaTypeTags = new TagsCollection();
        protected ExtObservableCollection<MediaData> _mediaDatas;
        protected bool _isLoaded;
        protected List<MediaItem> _mediaItems = new List<MediaItem>();
        private bool _isActive;
        /// <summary>
        /// Guards OnLoadOnDemand only; the background MediaDatas load does not take this lock.
        /// </summary>
        private object _loadingLock = new object();
        /// <summary>
        /// Set by the loader thread once OnLoadMediaDatas returns or throws; the MediaDatas getter
        /// waits on it.
        /// </summary>
        private bool _isMediaDatasLoaded;

        //**
        //** Constructor(s)
        //**

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaFeature"/> class.
        /// </summary>
        /// <param name="imageUri">The URI where the image resource of the feature lies.</param>
        /// <param name="device">The <see cref="MediaDevice"/> owning the media feature.</param>
        public MediaFeature(Uri imageUri, MediaDevice device)
        {
            this._imageUri = imageUri;
            this.MediaDevice = device;
        }

        /// <summary>
        /// Runs on a lowest-priority background thread started by the first read of MediaDatas. Any
        /// exception it throws is discarded.
        /// </summary>
        public abstract void OnLoadMediaDatas();

        //**
        //** Properties
        //**

        public virtual string Handle
        {
            // The base always throws, so subclasses that expose a handle must override this.
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets the media type tags.
        /// </summary>
        /// <value>The media type tags.</value>
        public TagsCollection MediaTypeTags
        {
            get { return _mediaTypeTags; }
        }

        /// <value>True if the device is loaded.</value>
        public bool IsLoaded
        {
            get { return this._isLoaded; }
        }

        /// <value>The URI where the image resource of the feature lies.</value>
        public virtual Uri ImageUri
        {
            get { return this._imageUri; }
        }

        /// <value>Determines whether this instance supports media items support.</value>
        public virtual bool HasMediaItems
        {
            get { return false; }
        }

        public virtual List<MediaItem> MediaItems
        {
            get { return _mediaItems; }
        }

        /// <summary>
        /// Gets the media data childs.
        /// </summary>
        /// <value>The media data childs.</value>
        public virtual ExtObservableCollection<MediaData> MediaDatas
        {
            get
            {
                // The field is assigned before the loader starts, so OnLoadMediaDatas can read
                // MediaDatas without starting a second load. The first caller then blocks until
                // the loader has finished, checking every 100 ms. A caller on the UI thread is
                // held for the whole load.
                if (_mediaDatas == null)
                {
                    // Create the folders
                    _mediaDatas = new ExtObservableCollection<MediaData>();

                    // Load content
                    StartLoadMediaDatas();

                    // Wait until loading is complete
                    while (!_isMediaDatasLoaded)
                        System.Threading.Thread.Sleep(100);
                }
                return this._mediaDatas;
            }
        }

        public virtual bool IsTagUpdateSupported
        {
            get { return false; }
        }
        
        /// <summary>
        /// Invoked when the application shuts down.
        /// </summary>
        public virtual void OnApplicationExit()
        {
        }

        /// <summary>
        /// Loads the media items on demand.
        /// </summary>
        public void OnLoadOnDemand()
        {
            // _isLoaded is set before OnLoadMediaItems runs. A nested call on the same thread
            // therefore returns at once. If OnLoadMediaItems throws, the feature stays marked
            // loaded and is not loaded again.
            lock (_loadingLock)
            {
                // Is already loaded?
                if (_isLoaded)
                    return;

                //
                // Mark as loaded
                //
                _isLoaded = true;

                //
                // Load?
                //
                if (HasMediaItems)
                    OnLoadMediaItems();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the object is active.
        /// </summary>
        /// <value><c>true</c> if the object is active; otherwise, <c>false</c>.</value>
        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }

        /// <value>Determines whether this instance supports import operations.</value>
        public virtual bool IsImportSupported
        {
            get { return false; }
        }

        /// <value>Determines whether this instance supports repeat operations.</value>
        public virtual bool IsRepeatSupported
        {
            get { return false; }
        }

        /// <value>Determines whether this instance supports shuffles operations.</value>
        public virtual bool IsShuffleSupported
        {
            get { return false; }
        }

        /// <value>Determines whether this instance supports next/previous operations.</value>
        public virtual bool IsNextPreviousSupported
        {
            get { return false; }
        }

        /// <value>Determines whether this instance supports remove operations.</value>
        public virtual bool IsRemoveSupported
        {
            get { return false; }
        }

        /// <value>Determines whether the media items can be burned.</value>
        public virtual bool IsBurningSupported
        {
            get { return false; }
        }

        /// <value>Determines whether this instance supports manage file path operations.</value>
        public virtual bool IsManageFilePathSupported
        {
            get { return false; }
        }

        /// <value>Determines whether that mini mode is supported.</value>
        public virtual bool IsMiniModeSupported
        {
            get { return true; }
        }

        /// <value>Determines whether the feature supports the "Play Directly" flag.</value>
        public virtual bool IsDirectPlaySupported
        {
            get { return true; }
        }

        /// <value>Gets a value indicating whether the media datas are loaded.</value>
        public bool IsMediaDatasLoaded
        {
            get { return _isMediaDatasLoaded; }
        }

        private void StartLoadMediaDatas()
        {
            Thread runnerThread = new Thread(new ThreadStart(
                delegate()
                {
                    try
                    {
                        OnLoadMediaDatas();
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Set after a failure too, so the waiting getter always stops waiting.
                        _isMediaDatasLoaded = true;
                    }
                }));
            // Lowest priority keeps the load from competing with the thread that waits in the
            // getter or with the UI.
            runnerThread.Priority = ThreadPriority.Lowest;
            runnerThread.Start();
        }

        public virtual void OnLoadMediaItems()
        {
        }

        /// <summary>
        /// Saves all made changes.
        /// </summary>
        public virtual void OnSaveChanges()
        {
        }

        /// <summary>
        /// Determines whether a specific object can be imported in the given parent folder.
        /// </summary>
        /// <param name="parentFolder">The parent folder.</param>
        /// <param name="objectToImport">The object to import.</param>
        /// <returns>Returns <c>true</c> if the object can be imported within the feature.</returns>
        public virtual bool CanImport(MediaFolder parentFolder, object objectToImport)
        {
            return false;
        }

        /// <summary>
        /// Determines whether the tags of a media data item can be updated.
        /// </summary>
        /// <param name="mediaData">The media data item.</param>
        /// <returns>Returns <c>true</c> if the tags of the given item can be updated.</returns>
        public virtual bool CanUpdateTag(MediaData mediaData)
        {
            return true;
        }

        /// <summary>
        /// Gets the import directory task.
        /// </summary>
        /// <param name="parentFolder">The parent folder.</param>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        public virtual Task GetImportDirectoryTask(MediaFolder parentFolder, string path)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Adds the media data child.
        /// </summary>
        /// <param name="parentFolder">The parent folder.</param>
        /// <param name="media">The media.</param>
        /// <param name="saveChanges">if set to <c>true</c> [save changes].</param>
        public virtual void AddMediaData(MediaFolder parentFolder, MediaData media, bool saveChanges)
        {
        }

        /// <summary>
        /// Removes the media datas from the parent folder.
        /// </summary>
        /// <param name="parentFolder">The parent folder.</param>
        /// <param name="mediaDatas">The media datas.</param>
        public virtual void RemoveMediaDatas(MediaFolder parentFolder, List<MediaData> mediaDatas)
        {
        }

        /// <summary>
        /// Searches a media folder to fit the given criteria.
        /// </summary>
        /// <param name="parentFolder">The parent folder.</param>
        /// <param name="name">The folder name.</param>
        /// <returns>Returns the found media folder, otherwise <c>null</c>.</returns>
        public MediaFolder FindMediaFolder(MediaFolder parentFolder, string name)
        {
            // A null parent means the feature's root list. Reading MediaDatas here can start the
            // first load and wait for it.
            ExtObservableCollection<MediaData> collection = MediaDatas;
            if (parentFolder != null)
                collection = parentFolder.MediaDatas;

            foreach (MediaData data in collection)
            {
                // The comparison ignores case using the current culture, and the first match wins.
                // A null name throws NullReferenceException.
                if (data is MediaFolder && data.Title.ToLower() == name.ToLower())
                    return data as MediaFolder;
            }

            return null;
        }

        /// <summary>
        /// Moves a media folder into another folder.
        /// </summary>
        /// <param name="sourceFolder">The source folder.</param>
        /// <param name="targetFolder">The target folder.</param>
        public virtual void MoveMediaFolder(MediaFolder sourceFolder, MediaFolder targetFolder)
        {
        }

        /// <summary>
        /// Updates the tag of media files.
        /// </summary>
        /// <param name="mediaDatas">The media datas to update.</param>
        /// <param name="field">The field to update.</param>
        /// <param name="newValue">The new value.</param>
        public virtual void UpdateTag(List<MediaData> mediaDatas, MediaDataTagField field, object newValue)
        {
            // Only the image field is handled here; other fields are ignored unless a subclass
            // overrides.
            if (field == MediaDataTagField.Image)
            {
                object imageInfo = Host.MediaService.TagCreatePictureInformation(newValue as Bitmap);

                // If no picture information can be built, no item is changed and no notification
                // is sent.
                if (imageInfo == null)
                    return;

                foreach (MediaData data in mediaDatas)
                {
                    data.Image = (Bitmap)newValue;
                    Host.MediaService.TagSaveImageInformation(imageInfo, data.Path);
                }

                // One notification covers the whole batch and is sent after every file has been
                // written.
                Host.MediaService.NotifyMediaDataOperation(this, null, MediaOperationKind.Updated, 
                    mediaDatas);
            }
        }

        public virtual void RemoveMediaItem(MediaItem item)
        {
            // The base only notifies; it does not take the item out of MediaItems.
            Host.MediaService.NotifyMediaItemOperation(this, MediaOperationKind.Removed,
                item);
        }

        public virtual MediaItem CreateNewMediaItem()
        {
            // Notifies with a null item and returns null; subclasses that create items override
            // this.
            Host.MediaService.NotifyMediaItemOperation(this, MediaOperationKind.Added, null);
            return null;
        }

        public virtual object GetProperty(string name)
        {
            // Both property accessors throw unless a subclass overrides them.
            throw new NotSupportedException();
        }

        public virtual bool SetProperty(string name, object value)
        {
            throw new NotSupportedException();
        }
    }
}
