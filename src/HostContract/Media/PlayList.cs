using System;
using TorleLin.Helper.Collection;
using TorleLin.Device;
using TorleLin.HostContract.Tasks;

namespace TorleLin.HostContract.Media
{
    /// <summary>
    /// Represents a single play list
    /// </summary>
    public abstract class PlayList : MediaItem
    {
        /// <summary>
        /// Set by subclasses and exposed read-only through IsSmart.
        /// </summary>
        protected bool _isSmart;

        //**
        //** Constructors
        //**

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayList"/> class.
        /// </summary>
        /// <param name="feature">The media feature owning this playlist.</param>
        /// <param name="imageUri">The URI to the image of the playlist.</param>
        public PlayList(MediaFeature feature, Uri imageUri)
            : base(feature, imageUri)
        {
            // Every playlist carries the "Music" media type tag. It is added after the base
            // constructor has created the tag collection.
            this.MediaTypeTags.Add("Music");
        }

        //**
        //** Properties
        //**

        /// <summary>
        /// Gets a value indicating whether this instance is a smart list.
        /// </summary>
        /// <value><c>true</c> if this instance is smart; otherwise, <c>false</c>.</value>
        public virtual bool IsSmart
        {
            get { return _isSmart; }
        }
    }
}
