using System.Collections.Generic;

namespace TorleLin.Helper.Collection
{
    /// <summary>
    /// The media type tags of a device, feature, item or visual part.
    /// </summary>
    public sealed class TagsCollection : List<string>
    {
        public TagsCollection()
        {
        }

        public TagsCollection(string[] tags)
            : base(tags)
        {
        }

        /// <summary>
        /// Returns true when every tag of the given collection is in this one.
        /// </summary>
        public bool Contains(TagsCollection tags)
        {
            foreach (string tag in tags)
            {
                if (!Contains(tag))
                    return false;
            }

            return true;
        }
    }
}
