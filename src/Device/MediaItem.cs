using System;
using System.Collections.Generic;
using TorleLin.HostContract.Media;
using TorleLin.Helper.Collection;
using TorleLin.HostContract;

namespace TorleLin.Device
{
    /// <summary>
    /// Represents a single media item within the application. 
    /// Media items describe the second layer in the hierachy and 
    /// are either filters or lists.
    /// </summary>
    public abstract class MediaItem : TorleLin.Helper.BusinessObject.AbstractBusinessObject
    {
        /// <summary>
        /// Items are the second level under a feature. Unlike a feature, an item's MediaDatas
        /// collection exists from construction. It is filled by OnLoadItemContent through
        /// OnLoadOnDemand, not on first read.
        /// </summary>
        public MediaFeature MediaFeature;
        protected Uri _imageUri;
        protected TagsCollection _mediaTypeTags = new TagsCollection();
        protected ExtObservableCollection<MediaData> _mediaDatas = new ExtObservableCollection<MediaData>();
        private bool _isLoaded = false;
        private bool _isActive;
        private object _loadingLock = new object();

        //**
        //** Constructors
        //**

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaItem"/> class.
        /// </summary>
        /// <param name="feature">The parent MediaFeature owning this media item.</param>
        /// <param name="imageUri">The URI of the image for the item.</param>
        public MediaItem(MediaFeature feature, Uri imageUri)
        {
            this.MediaFeature = feature;
            this._imageUri = imageUri;
        }

        //**
        //** Properties
        //**

        /// <summary>
        /// Gets or sets the handle of the object within the underlaying context.
        /// </summary>
        public virtual string Handle
        {
            // Both accessors throw unless a subclass overrides them.
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets the media type tags.
        /// </summary>
        /// <value>The media type tags.</value>
        public TagsCollection MediaTypeTags
        {
            get { return _mediaTypeTags; }
        }

        /// <summary>
        /// Gets the URI where the image resource of the feature lies.
        /// </summary>
        /// <value>The URI where the image resource of the feature lies.</value>
        public virtual Uri ImageUri
        {
            get { return this._imageUri; }
        }

        /// <summary>
        /// Gets the media data childs.
        /// </summary>
        /// <value>The media data childs.</value>
        public virtual ExtObservableCollection<MediaData> MediaDatas
        {
            // This never triggers a load; callers need OnLoadOnDemand first, or the collection may
            // still be empty.
            get { return this._mediaDatas; }
        }

        /// <summary>
        /// Loads the item content on demand.
        /// </summary>
        public void OnLoadOnDemand()
        {
            // The flag is set before OnLoadItemContent runs. A nested call on the same thread
            // returns at once. A load that throws is not retried.
            lock (_loadingLock)
            {
                // Is already loaded?
                if (_isLoaded)
                    return;

                // Mark as loaded
                _isLoaded = true;

                // Load content...
                OnLoadItemContent();
            }
        }

        /// <summary>
        /// Called when the item content should be loaded.
        /// </summary>
        public virtual void OnLoadItemContent()
        {

        }

        /// <summary>
        /// Saves the content of this list.
        /// </summary>
        public virtual void OnSaveChanges()
        {
        }

        /// <summary>
        /// Determines whether a specific object can be imported in this item.
        /// </summary>
        /// <param name="objectToImport">The object to import.</param>
        /// <returns>Returns <c>true</c> if the object can be imported within the item.</returns>
        public virtual bool CanImport(object objectToImport)
        {
            return false;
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

        /// <summary>
        /// Determines whether this instance supports import operations.
        /// </summary>
        /// <value>Determines whether this instance supports import operations.</value>
        public virtual bool IsImportSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Determines whether this instance supports repeat operations.
        /// </summary>
        /// <value>Determines whether this instance supports repeat operations.</value>
        public virtual bool IsRepeatSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Determines whether this instance supports shuffle operations.
        /// </summary>
        /// <value>Determines whether this instance supports shuffle operations.</value>
        public virtual bool IsShuffleSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Determines whether this instance supports remove operations.
        /// </summary>
        /// <value>Determines whether this instance supports remove operations.
        /// </value>
        public virtual bool IsRemoveSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Adds the media data to the media item.
        /// </summary>
        /// <param name="mediaData">The media data to add.</param>
        /// <returns>Returns <c>true</c> if the data has been added.</returns>
        public virtual bool AddMediaData(TorleLin.HostContract.Media.MediaData mediaData)
        {
            // The base throws NotSupportedException rather than returning false, so subclasses
            // that accept additions must override this.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removes the given media datas from the current object.
        /// </summary>
        /// <param name="mediaDatas">The media data.</param>
        public virtual void RemoveMediaDatas(List<MediaData> mediaDatas)
        {
        }
    }
}
