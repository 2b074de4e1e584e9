/*
 * A video media item carrying metadata such as genres, languages, companies, cast, director, plot,
 * rating, duration, release date and trailers, plus a thumbnail. Each list is exposed directly and
 * as a joined string for editing; the string setters re-split on commas and semicolons into a new
 * list. Reading IconBig starts, once per instance, a lowest-priority thread that fetches the
 * thumbnail through VideoThumbnailExtractor and raises a Thumbnail change on the application
 * window's dispatcher; Thumbnail then converts that bitmap lazily. ToXml and FromXml add metadata
 * attributes and child-element lists to the base Title and Path. VideoCast holds one cast entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Windows.Interop;
using System.Windows;
using System.Windows.Media.Imaging;
using TorleLin.Helper.BusinessObject;
using TorleLin.Helper.Imaging;
using TorleLin.Helper.WPF;

namespace TorleLin.HostContract.Media
{
    public sealed class Video : MediaData
    {
        #region Custom variables

        private List<string> _metaTags = new List<string>();
        private List<string> _genres = new List<string>();
        /// <summary>
        /// Only FromXml assigns the duration, so it stays zero for videos built by FromUri or
        /// FromFile.
        /// </summary>
        private TimeSpan _duration = TimeSpan.Zero;
        private int _rating;
        private string _director = "";
        private string _plotOutline = "";
        /// <summary>
        /// DateTime.MinValue marks an unknown date, and FormattedReleaseDate shows it as
        /// "01-01-0001".
        /// </summary>
        private DateTime _releaseDate = DateTime.MinValue;
        private List<String> _languages = new List<string>();
        private List<string> _traillers = new List<string>();
        private List<string> _companies = new List<string>();
        private List<VideoCast> _casts = new List<VideoCast>();
        /// <summary>
        /// Once converted, this cached BitmapSource is returned on every later read.
        /// </summary>
        private BitmapSource _thumbnail;
        private Bitmap _thumbnailBitmap;

        /// <summary>
        /// This flag is set before the thread starts, so later reads of IconBig do not start
        /// another load for the same instance.
        /// </summary>
        private bool _isVideoThumbailLoaded;

        /// <summary>
        /// The lock is static, so background thumbnail loads of all Video instances run one at a
        /// time.
        /// </summary>
        private static Object LOCK = new Object();

        #endregion

        /// <summary>
        /// Basic construct
        /// </summary>
        public Video()
        {
        }
               
        #region Properties

        public List<string> MetaTags
        {
            get { return _metaTags; }
        }

        public List<string> Languages
        {
            get { return _languages; }
        }

        public List<string> Genres
        {
            get { return _genres; }
        }

        public List<string> Companies
        {
            get { return _companies; }
        }

        public List<VideoCast> Casts
        {
            get { return _casts; }
        }

        /// <summary>
        /// The setter raises change events for IsRating1 to IsRating5, but not for Rating itself.
        /// </summary>
        public int Rating
        {
            get { return _rating; }
            set
            {
                _rating = value;
                OnPropertyChanged("IsRating1");
                OnPropertyChanged("IsRating2");
                OnPropertyChanged("IsRating3");
                OnPropertyChanged("IsRating4");
                OnPropertyChanged("IsRating5");
            }
        }        

        public string Director
        {
            get { return _director; }
            set
            {
                _director = value;
                OnPropertyChanged("Director");
            }
        }
        
        public string PlotOutline
        {
            get { return _plotOutline; }
            set
            {
                _plotOutline = value;
                OnPropertyChanged("PlotOutline");
            }
        } 

        /// <summary>
        /// Only the Minutes and Seconds components are shown and hours are dropped, so 1:05:07 is
        /// shown as "05:07".
        /// </summary>
        public string FormattedDuration
        {
            get
            {
                try
                {
                    return String.Format("{0:00}:{1:00}", _duration.Minutes, _duration.Seconds);
                }
                catch { return "- : -"; }
            }
        }

        /// <summary>
        /// The date is shown as day-month-year; for example, 7 March 2004 becomes "07-03-2004".
        /// </summary>
        public string FormattedReleaseDate
        {
            get
            {
                try
                {
                    return String.Format("{0:00}-{1:00}-{2:0000}", _releaseDate.Day, _releaseDate.Month, _releaseDate.Year);
                }
                catch { return "- : -"; }
            }
            set
            {
                // The four-digit-year form is tried first, then the two-digit form, where the
                // culture's calendar rules choose the century. If both fail, TryParseExact leaves
                // _releaseDate at DateTime.MinValue, so bad input clears any earlier date.
                if (!DateTime.TryParseExact(value, "d-M-yyyy", System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat, System.Globalization.DateTimeStyles.None, out _releaseDate))
                    DateTime.TryParseExact(value, "d-M-yy", System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat, System.Globalization.DateTimeStyles.None, out _releaseDate);
            }
        }
        
        public string FormattedMetaTags
        {
            get { return GetFormattedList(_metaTags); }
            // Each Formatted* setter swaps in a new list, so a list obtained earlier through
            // MetaTags, Genres or similar no longer reflects the video.
            set { _metaTags = SetFormattedList(value); }
        }

        public string FormattedGenres
        {
            get { return GetFormattedList(_genres); }
            set { _genres = SetFormattedList(value); }
        }

        /// <summary>
        /// The getter lists "First Last; " for each entry and omits Role. The setter rebuilds
        /// entries from the first two space-separated words, so "A B C, D" gives A/B and D with a
        /// null LastName, and every Role is lost.
        /// </summary>
        public string FormattedCasts
        {
            get { return GetFormattedListVideoCast(_casts); }
            set { _casts = SetFormattedListVideoCast(value); }
        }

        public string FormattedCompanies
        {
            get { return GetFormattedList(_companies); }
            set { _companies = SetFormattedList(value); }
        }

        public string FormattedLanguages
        {
            get { return GetFormattedList(_languages); }
            set { _languages = SetFormattedList(value); }
        }

        public string FormattedTraillers
        {
            get { return GetFormattedList(_traillers); }
            set { _traillers = SetFormattedList(value); }
        }

        /// <summary>
        /// Rating 3 makes IsRating1 to IsRating3 true and IsRating4 and IsRating5 false. The
        /// setters of these five properties discard the value.
        /// </summary>
        public bool IsRating1
        {
            get { return Rating >= 1; }
            set { }
        }

        public bool IsRating2
        {
            get { return Rating >= 2; }
            set { }
        }

        public bool IsRating3
        {
            get { return Rating >= 3; }
            set { }
        }

        public bool IsRating4
        {
            get { return Rating >= 4; }
            set { }
        }

        public bool IsRating5
        {
            get { return Rating >= 5; }
            set { }
        }

        public BitmapSource Thumbnail
        {
            get
            {
                // This returns null until the background thread has stored a bitmap. Reading
                // Thumbnail does not start that load; only IconBig does.
                if (_thumbnail == null && _thumbnailBitmap!=null)
                    _thumbnail = LoadBitmap(_thumbnailBitmap);
                
                return _thumbnail;
            }
        }

        #endregion                

        #region BitmapSource loading thread

        private void LoadVideoThumbail()
        {
            if (_isVideoThumbailLoaded)
                return;
            _isVideoThumbailLoaded = true;
            //a lower thread to ahve an unblocking and not priority update.
            Thread t = new Thread(new ThreadStart(this.AsyncLoadPreview)) { Priority = ThreadPriority.Lowest };
            t.Start();
        }

        private void AsyncLoadPreview()
        {
            // The extraction and the notification both run inside the shared lock.
            // Dispatcher.Invoke blocks this thread until the UI thread has raised the Thumbnail
            // change.
            lock (LOCK)
            {
                _thumbnailBitmap = VideoThumbnailExtractor.GetThumbnail(Path);

                Host.ApplicationWindow.Dispatcher.Invoke
                (
                    System.Windows.Threading.DispatcherPriority.Normal, new DelegateInvoker(delegate
                    {
                        this.OnPropertyChanged("Thumbnail");
                    }
                ));
            }
        }

        /// <summary>
        /// The bitmap is copied into a GDI handle, wrapped as a BitmapSource, and the handle is
        /// deleted in finally even when the conversion throws.
        /// </summary>
        private static BitmapSource LoadBitmap(Bitmap source)
        {
            IntPtr hBitmap = source.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                Interop.DeleteObject(hBitmap);
            }
        }

        #endregion

        /// <summary>
        /// The first read starts the background load and returns null until a bitmap is present.
        /// After that, every read re-encodes the bitmap as PNG into a new BitmapImage.
        /// </summary>
        public override BitmapImage IconBig
        {
            get
            {
                LoadVideoThumbail();

                if (_thumbnailBitmap == null)
                    return null;

                MemoryStream ms = new MemoryStream();
                _thumbnailBitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                // The bytes are copied into a fresh stream that the BitmapImage reads as its
                // source.
                bitmapImage.StreamSource = new MemoryStream(ms.ToArray());
                bitmapImage.EndInit();
                return bitmapImage;
            }
        }

        #region IXmlSerializableObject Members

        public static Video FromUri(string uri)
        {
            Video retVal = new Video();
            retVal.Path = uri;
            try
            {
                Uri uriObj = new Uri(uri);
                retVal.Title = uriObj.Segments[uriObj.Segments.Length - 1];
            }
            catch (Exception)
            {
                return null;
            }

            return retVal;
        }

        public static Video FromFile(string path)
        {
            // Title is the file name with its extension. The path is not checked for existence.
            return new Video() { Path = path, Title = new FileInfo(path).Name };
        }
         
        public override string XmlTag
        {
            get { return "Video"; }
        }

        /// <summary>
        /// Encode directly in XaOM to be stored in a XML string
        /// </summary>
        public override XmlNode ToXml(XmlDocument document)
        {
            // The base call creates the "Video" element with its Title and Path attributes, and
            // the metadata is added to it.
            XmlNode retval = base.ToXml(document), subNode, subSubNode;
            XmlAttribute attribute;

            // Meta tags are stored as one joined string such as "a;b;", while the other lists are
            // written as child elements.
            attribute = document.CreateAttribute("MetaTags");
            attribute.Value = XmlConvert.EncodeLocalName(FormattedMetaTags);
            retval.Attributes.Append(attribute);

            subNode = retval.AppendChild(document.CreateElement("Genres"));
            foreach (string s in _genres)
            {
                subSubNode = subNode.AppendChild(document.CreateElement("Genre"));
                attribute = subSubNode.Attributes.Append(document.CreateAttribute("Value"));
                attribute.Value = XmlConvert.EncodeLocalName(s);
            }
            
            attribute = retval.Attributes.Append(document.CreateAttribute("Duration"));
            // TimeSpan.ToString gives a form such as "01:05:07", which TimeSpan.Parse reads back
            // in FromXml.
            attribute.Value = _duration.ToString();

            attribute = retval.Attributes.Append(document.CreateAttribute("Rate"));
            attribute.Value = _rating.ToString();

            attribute = retval.Attributes.Append(document.CreateAttribute("Director"));
            attribute.Value = XmlConvert.EncodeLocalName(_director);
            
            attribute = retval.Attributes.Append(document.CreateAttribute("PlotOutline"));
            attribute.Value = XmlConvert.EncodeLocalName(_plotOutline);

            attribute = retval.Attributes.Append(document.CreateAttribute("ReleaseDate"));
            // The date is written as day-month-year, which the FormattedReleaseDate setter parses
            // back with its "d-M-yyyy" pattern.
            attribute.Value = XmlConvert.EncodeLocalName(FormattedReleaseDate);

            subNode = retval.AppendChild(document.CreateElement("LanguagesCodes"));
            foreach (string s in _languages)
            {
                subSubNode = subNode.AppendChild(document.CreateElement("Language"));
                attribute = subSubNode.Attributes.Append(document.CreateAttribute("Value"));
                attribute.Value = XmlConvert.EncodeLocalName(s);
            }

            subNode = retval.AppendChild(document.CreateElement("Traillers"));
            foreach (string s in _traillers)
            {
                subSubNode = subNode.AppendChild(document.CreateElement("Trailler"));
                attribute = subSubNode.Attributes.Append(document.CreateAttribute("Value"));
                attribute.Value = XmlConvert.EncodeLocalName(s);
            }

            subNode = retval.AppendChild(document.CreateElement("Companies"));
            foreach (string s in _companies)
            {
                subSubNode = subNode.AppendChild(document.CreateElement("Company"));
                attribute = subSubNode.Attributes.Append(document.CreateAttribute("Value"));
                attribute.Value = XmlConvert.EncodeLocalName(s);
            }

            subNode = retval.AppendChild(document.CreateElement("Casts"));
            foreach (VideoCast vc in _casts)
            {
                subSubNode = subNode.AppendChild(document.CreateElement("Cast"));

                attribute = subSubNode.Attributes.Append(document.CreateAttribute("FirstName"));
                attribute.Value = XmlConvert.EncodeLocalName(vc.FirstName);
                
                attribute = subSubNode.Attributes.Append(document.CreateAttribute("LastName"));
                attribute.Value = XmlConvert.EncodeLocalName(vc.LastName);
                
                attribute = subSubNode.Attributes.Append(document.CreateAttribute("Role"));
                attribute.Value = XmlConvert.EncodeLocalName(vc.Role);
            }

            return retval;
        }

        /// <summary>
        /// Encode from XML and saves it in the variables
        /// </summary>
        public override void FromXml(XmlNode node)
        {
            base.FromXml(node);

            // All metadata is read only when the MetaTags attribute exists; otherwise only Title
            // and Path are restored. Inside this branch, a missing Duration, Rate, Director,
            // PlotOutline or ReleaseDate attribute throws NullReferenceException, and a malformed
            // Duration or Rate throws from Parse.
            if (node.Attributes["MetaTags"] != null)
            {
                string value = XmlConvert.DecodeName(node.Attributes["MetaTags"].Value);
                this._metaTags = SetFormattedList(value);

                // Entries are appended to the existing lists without clearing them, so loading
                // into a video that already has entries keeps the old ones; only the meta tags are
                // replaced.
                foreach (XmlNode subnode in node.SelectNodes("Genres/Genre"))
                {
                    _genres.Add(XmlConvert.DecodeName(subnode.Attributes["Value"].Value));
                }

                this._duration = TimeSpan.Parse(node.Attributes["Duration"].Value);
                this._rating = int.Parse(node.Attributes["Rate"].Value);
                this._director = XmlConvert.DecodeName(node.Attributes["Director"].Value);
                this._plotOutline = XmlConvert.DecodeName(node.Attributes["PlotOutline"].Value);
                this.FormattedReleaseDate = XmlConvert.DecodeName(node.Attributes["ReleaseDate"].Value);

                foreach (XmlNode subnode in node.SelectNodes("LanguagesCodes/Language"))
                {
                    _languages.Add(XmlConvert.DecodeName(subnode.Attributes["Value"].Value));
                }

                foreach (XmlNode subnode in node.SelectNodes("Traillers/Trailler"))
                {
                    _traillers.Add(XmlConvert.DecodeName(subnode.Attributes["Value"].Value));
                }

                foreach (XmlNode subnode in node.SelectNodes("Companies/Company"))
                {
                    _companies.Add(XmlConvert.DecodeName(subnode.Attributes["Value"].Value));
                }

                foreach (XmlNode subnode in node.SelectNodes("Casts/Cast"))
                {
                    VideoCast vc = new VideoCast();
                    vc.FirstName = XmlConvert.DecodeName(subnode.Attributes["FirstName"].Value);
                    vc.LastName = XmlConvert.DecodeName(subnode.Attributes["LastName"].Value);
                    vc.Role = XmlConvert.DecodeName(subnode.Attributes["Role"].Value);
                    _casts.Add(vc);
                }
            }
        }

        #endregion
        
        #region Internal Use

        /// <summary>
        /// Every item is followed by ";", including the last, so ["a","b"] gives "a;b;" and an
        /// empty list gives "".
        /// </summary>
        private string GetFormattedList(List<string> list)
        {
            string toReturn = "";

            foreach (string s in list)
                toReturn+= s + ";";

            return toReturn;
        }

        private List<string> SetFormattedList(string formatted)
        {
            List<string> toReturn = new List<string>();
            // Splitting on both separators, trimming and dropping empty pieces turns "a; b,,c;"
            // into ["a","b","c"]. A null string throws.
            string[] s = formatted.Split(new char[] { ',', ';' });
            foreach (string ss in s)
                if (ss.Trim().Length > 0)
                    toReturn.Add(ss.Trim());
            return toReturn;
        }

        private string GetFormattedListVideoCast(List<VideoCast> list)
        {
            string toReturn = "";

            foreach (VideoCast vc in list)
                toReturn += vc.FirstName + " " + vc.LastName + "; ";

            return toReturn;
        }

        private List<VideoCast> SetFormattedListVideoCast(string formatted)
        {
            List<VideoCast> toReturn = new List<VideoCast>();
            string[] s = formatted.Split(new char[] { ',', ';' });
            string[] ss;
            VideoCast vc;
            foreach (string sss in s)
            {
                if (sss.Trim().Length<1)
                    continue;

                // The split is on single spaces, so "A  B" with two spaces yields a FirstName of
                // "A" and an empty LastName.
                ss = sss.Trim().Split(new char[]{' '});

                if (ss.Length <= 0)
                    continue;

                    vc = new VideoCast();
                    vc.FirstName = ss[0];
                    if (ss.Length>1)
                        vc.LastName = ss[1];
                    toReturn.Add(vc);
            }
            return toReturn;
        }
        #endregion
    }

    /// <summary>
    /// A plain data holder; any of its fields may be null, for example LastName for a single-word
    /// entry or Role for entries built from a string.
    /// </summary>
    public sealed class VideoCast
    {
        public string FirstName;
        public string LastName;
        public string Role;
    }
}
