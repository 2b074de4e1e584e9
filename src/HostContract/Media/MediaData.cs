/*
 * Base class for UI-bound media items. It carries a title, a path, a parent folder and an image.
 * Image is extracted lazily from the file through Host.MediaService and cached. BitmapImage turns
 * it into a WPF BitmapSource on every read, or falls back to one shared logo image. ToXml and
 * FromXml round-trip Title and Path as name-encoded attributes on an element named by XmlTag,
 * which derived classes must supply because the base property throws. Equality compares runtime
 * type, path and, when set, parent folder.
 */
using System;
using System.Linq;
using System.Xml;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Interop;
using TorleLin.Helper.BusinessObject;
using TorleLin.Helper.Imaging;
using System.IO;

namespace TorleLin.HostContract.Media
{
    public abstract class MediaData : AbstractBusinessObject
    {
        /// <summary>
        /// This field is part of Equals, so changing it can change whether two items compare equal.
        /// </summary>
        public MediaFolder ParentFolder;
        public object Tag;

        private string _title="";
        private string _path;
        private Bitmap _image;

        //a bit of hard-coded data to save some ram
        private static BitmapImage DefaultBitmapSource;
        /// <summary>
        /// This image is chosen on the first read of IsPresentImage and then kept, so a file that
        /// appears or disappears later keeps its first icon.
        /// </summary>
        private BitmapImage _isPresentImage;
        
        public MediaData()
        { 
        }

        /// <summary>
        /// Copies Tag, title, path and the image reference; the Bitmap itself is shared, not
        /// cloned. ParentFolder and the cached presence icon are not copied.
        /// </summary>
        public MediaData(MediaData toCopy)
        {
            this.Tag = toCopy.Tag;
            this._title = toCopy._title;
            this._path = toCopy._path;
            this._image = toCopy._image;
        }
        
        #region Properties

        public virtual string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public string ShortTitle
        {
            // Titles of up to 16 characters are returned whole. A 20-character title becomes its
            // first 14 characters plus "...", which is 17 characters. A null Title throws.
            get { if (Title.Length < 17) return Title; else return Title.Substring(0, 14) + "..."; }
        }
             
        public virtual string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        public virtual bool IsPresent
        {
            // The file system is checked again on every read; nothing is cached.
            get { return File.Exists(_path); }
        }

        public BitmapImage IsPresentImage
        {
            get
            {
                if (_isPresentImage == null)
                {
                    if (IsPresent)
                        _isPresentImage = new BitmapImage(new Uri("pack://application:,,,/_images/PartMusic/musicPresent.png", UriKind.RelativeOrAbsolute));
                    else
                        _isPresentImage = new BitmapImage(new Uri("pack://application:,,,/_images/PartMusic/musicNotPresent.png", UriKind.RelativeOrAbsolute));
                }

                return _isPresentImage;
            }
        }

        public Bitmap Image
        {
            get
            {
                // With no path, null is returned without caching. If extraction returns null, it
                // is tried again on the next read.
                if (_image != null)
                    return _image;
                else if (_path == null)
                    return null;
                else
                    _image = Host.MediaService.TagExtractBitmap(_path);

                return _image;

            }

            set { _image = value; }
        }

        /// <summary>
        /// Bitmap image from the Picture class
        /// </summary>
        public BitmapSource BitmapImage
        {
            get 
            {
                // Reading Image here may trigger the extraction; the conversion below then uses
                // the cached _image field.
                if (Image == null)
                {
                    if (DefaultBitmapSource == null)
                        DefaultBitmapSource = new BitmapImage(new Uri(@"pack://application:,,,/_images/logo/logo150x150.png"));

                    return DefaultBitmapSource;
                }

                // A new BitmapSource is built on every read, and the GDI bitmap it copies is freed.
                IntPtr hBitmap = _image.GetHbitmap();
                try
                {
                    return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                }
                finally
                {
                    Interop.DeleteObject(hBitmap);
                }
            }
        }

        /// <summary>
        /// Bitmap image from the Picture class
        /// </summary>
        public virtual BitmapImage IconSmall
        {
            // A new BitmapImage is created on each read.
            get { return new BitmapImage(new Uri("pack://application:,,,/_images/Generic/file.png", UriKind.RelativeOrAbsolute)); }
        }

        /// <summary>
        /// Bitmap image from the Picture class
        /// </summary>
        public virtual BitmapImage IconBig
        {
            // Derived classes that do not override IconBig get the small icon.
            get { return IconSmall; }
        }

        #endregion

        #region IXmlSerializableObject Members

        /// <summary>
        /// The element name comes from XmlTag, so on a class that does not override it this throws
        /// NotSupportedException. EncodeLocalName escapes characters that are not valid in XML
        /// names; for example, a space becomes "_x0020_". FromXml reverses this with DecodeName.
        /// </summary>
        public virtual XmlNode ToXml(XmlDocument document)
        {
            XmlNode node = document.CreateElement(XmlTag);
            XmlAttribute attribute;

            attribute = document.CreateAttribute("Title");
            attribute.Value = XmlConvert.EncodeLocalName(_title);
            node.Attributes.Append(attribute);

            attribute = document.CreateAttribute("Path");
            attribute.Value = XmlConvert.EncodeLocalName(_path);
            node.Attributes.Append(attribute);
 
            return node;
        }
        
        public virtual void FromXml(XmlNode node)
        {
            // A missing Title or Path attribute throws NullReferenceException. The fields are set
            // directly, so no Title change is raised.
            _title = XmlConvert.DecodeName(node.Attributes["Title"].Value);
            _path = XmlConvert.DecodeName(node.Attributes["Path"].Value);
        }
        
        public virtual string XmlTag
        {
            get { throw new NotSupportedException(); }
        }

        #endregion
                       
        public virtual void Visit(Visitor visitor)
        {
            visitor.Visit(this);
        }
        
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // The runtime types must match exactly, so instances of two different subclasses never
            // compare equal even when their paths match.
            if (!obj.GetType().Equals(this.GetType()))
                return false;
            else
            {
                MediaData md = (MediaData)obj;
                // The folder check is skipped when this item's ParentFolder is null.
                if (ParentFolder!=null && !ParentFolder.Equals(md.ParentFolder))
                    return false;
                if (this._path != md._path)
                    return false;
            }

            return true;
        }
    }
}
