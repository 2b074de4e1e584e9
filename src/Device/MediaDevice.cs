using System;
using System.Collections.Generic;
using TorleLin.Helper.Collection;

namespace TorleLin.Device
{
    /// <summary>
    /// Represents a media device within the application. Devices are the first layer in the
    /// hierarchy and own the media features.
    /// </summary>
    public abstract class MediaDevice
    {
        // Fields...
        protected Uri _imageUri;
        protected TagsCollection _mediaTypeTags = new TagsCollection();
        protected List<MediaFeature> _mediaFeatures = new List<MediaFeature>();

        //**
        //** Constructor(s)
        //**

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaDevice"/> class.
        /// </summary>
        /// <param name="imageUri">The URI where the image resource of the device lies.</param>
        public MediaDevice(Uri imageUri)
        {
            this._imageUri = imageUri;
        }

        //**
        //** Properties
        //**

        /// <value>The title of the device.</value>
        public abstract string Title { get; }

        /// <value>True if the device is connected.</value>
        public abstract bool IsConnected { get; }

        /// <value>The URI where the image resource of the device lies.</value>
        public virtual Uri ImageUri
        {
            get { return this._imageUri; }
        }

        /// <value>The media features of the device.</value>
        public virtual List<MediaFeature> MediaFeatures
        {
            get { return _mediaFeatures; }
        }

        /// <summary>
        /// Gets the media type tags.
        /// </summary>
        /// <value>The media type tags.</value>
        public TagsCollection MediaTypeTags
        {
            get { return _mediaTypeTags; }
        }
    }
}
