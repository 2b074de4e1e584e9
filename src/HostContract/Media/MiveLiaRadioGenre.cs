/*
 * Supplies a radio genre whose station list comes from an encrypted XML database file named
 * DBFile. On first access to Radios, the cached copy in the settings cache folder is loaded. A
 * fresh copy is then downloaded into an "autoupdate" subfolder. If the download succeeds, every
 * non-user entry is replaced by the downloaded entries, and user-added entries are kept. The
 * merged list is written back to the cached file, and the downloaded copy is deleted. A failed
 * download leaves the cached list as it was. Reads and writes both go through one XmlEncrypter, so
 * saved files are in the form the loader expects.
 */
using System;
using System.Net;
using System.IO;
using System.Xml;

using TorleLin.Device;
using TorleLin.Helper;
using TorleLin.Helper.Security;

namespace TorleLin.HostContract.Media
{
    public sealed class MiveLiaRadioGenre : RadioGenre
    {
        /// <summary>
        /// One encrypter per genre instance, used for the cached file and for the downloaded file
        /// alike.
        /// </summary>
        private XmlEncrypter _xmlEncrypter = Host.CreateEncrypter();
        /// <summary>
        /// File name only; it is appended both to the cache folder and to its "autoupdate"
        /// subfolder.
        /// </summary>
        public String DBFile;
        public MiveLiaRadioGenre(String dbFile, String title)
            : base(title)
        {
            DBFile = dbFile;
        }
        /// <summary>
        /// This method must be called before Radios list contains radios!
        /// </summary>
        public override void LoadRadios()
        {
            // Loading happens once per instance. The flag is set before Radios is touched because
            // the Radios getter calls LoadRadios itself. Without that order, the Radios.Clear()
            // below would re-enter this method endlessly.
            if (_isLoaded)
            {
                return;
            }

            _isLoaded = true;

            // Clearing also removes the default empty entry the base constructor adds, so a genre
            // with no cached file and a failed download ends up with an empty list.
            Radios.Clear();

            // load the standard db file saved by SaveChanges
            if (File.Exists(Host.SettingsService.CachePath + DBFile))
            {
                foreach (XmlNode node in LoadXmlDatabase(Host.SettingsService.CachePath).SelectNodes("/db/Radio"))
                {
                    Radios.Add(LoadXmlRadio(node));
                }
            }

            AutoUpdate();
        }



        private bool AutoUpdate()
        {
            // update database file
            string remoteDbURI = "http://radios.example/_RemoteCache/" + DBFile;
            // The download goes to a separate folder so the cached database keeps its contents
            // until the new copy has been fully fetched.
            string localDbURI = Host.SettingsService.CachePath + "autoupdate\\" + DBFile;


            // download database file; return if failed
            if (!DownloadDatabaseFile(remoteDbURI, localDbURI)) return false;


            // Remove all preloaded Entries
            for (int i = Radios.Count - 1; i > -1; i--)
            {
                if (Radios[i].Source == RadioSource.MiveLiaTv)
                {
                    Radios.RemoveAt(i);
                }
            }

            // update entries
            foreach (XmlNode node in LoadXmlDatabase(Host.SettingsService.CachePath + "autoupdate\\").SelectNodes("/db/Radio"))
            {
                Radios.Add(LoadXmlRadio(node));
            }

            // Save updated entries, includes adding entries TO standard db file
            SaveChanges();

            File.Delete(localDbURI);

            return true;
        }
        /// <summary>
        /// Fetches remoteDbURL into localDbURL, overwriting any earlier file. It first sets the
        /// process-wide default proxy selection to the system default proxy with the current user's
        /// credentials. The response is copied in 256-byte chunks until Read returns 0. Any
        /// exception makes it return false.
        /// </summary>
        private bool DownloadDatabaseFile(string remoteDbURL, string localDbURL)
        {
            try
            {
                IWebProxy proxy = WebProxy.GetDefaultProxy();
                System.Net.GlobalProxySelection.Select = proxy;
                GlobalProxySelection.Select.Credentials = CredentialCache.DefaultCredentials;

                WebRequest objRequest = System.Net.WebRequest.Create(remoteDbURL);
                objRequest.Proxy = proxy;

                HttpWebResponse objResponse = (HttpWebResponse)objRequest.GetResponse();
                Stream objStream = objResponse.GetResponseStream();

                Directory.CreateDirectory(Host.SettingsService.CachePath + "autoupdate\\");
                FileStream objFs = new FileStream(localDbURL, FileMode.Create, FileAccess.Write);
                byte[] buffer = new byte[256];
                int ReadBytes = objStream.Read(buffer, 0, 256);
                while (ReadBytes > 0)
                {
                    objFs.Write(buffer, 0, ReadBytes);
                    ReadBytes = objStream.Read(buffer, 0, 256);
                }

                objResponse.Close();
                objStream.Close();
                objFs.Close();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Serialises every entry in Radios as a Radio element under a db root and saves it
        /// encrypted to the cached file. Text values go through XmlConvert.EncodeLocalName so that
        /// characters invalid in XML names become _xHHHH_ escapes (a space becomes _x0020_);
        /// LoadXmlRadio reverses this with DecodeName. BitRate, Rating and Priority are written as
        /// they are. Source is written as "USER" for user-added stations and as "VO" for every
        /// other source.
        /// </summary>
        public void SaveChanges()
        {
            string xmlDocumentText = "<db>" + Environment.NewLine;

            foreach (Radio radio in Radios)
            {
                xmlDocumentText += "<Radio";
                xmlDocumentText += " Title=\"" + XmlConvert.EncodeLocalName(radio.Title) + "\"";
                xmlDocumentText += " Id=\"" + XmlConvert.EncodeLocalName(radio.RadioId) + "\"";
                if (radio.Source == RadioSource.MiveLiaTv)
                {
                    xmlDocumentText += " Source=\"VO\"";
                }
                else
                {
                    xmlDocumentText += " Source=\"USER\"";
                }
                xmlDocumentText += " BitRate=\"" + radio.BitRate + "\"";
                xmlDocumentText += " Genre=\"" + XmlConvert.EncodeLocalName(radio.Genre) + "\"";
                xmlDocumentText += " Rating=\"" + radio.Rating + "\"";
                xmlDocumentText += " Description=\"" + XmlConvert.EncodeLocalName(radio.Description) + "\"";
                xmlDocumentText += " PictureUrl=\"" + XmlConvert.EncodeLocalName(radio.PictureUrl) + "\"";
                xmlDocumentText += " SiteUrl=\"" + XmlConvert.EncodeLocalName(radio.SiteUrl) + "\"";
                xmlDocumentText += " StreamUrl=\"" + XmlConvert.EncodeLocalName(radio.StreamUrl) + "\"";
                xmlDocumentText += " Country=\"" + XmlConvert.EncodeLocalName(radio.Country) + "\"";
                xmlDocumentText += " Language=\"" + XmlConvert.EncodeLocalName(radio.Language) + "\"";
                xmlDocumentText += " Priority=\"" + radio.Priority + "\"";
                xmlDocumentText += "/>" + Environment.NewLine;
            }

            xmlDocumentText += "</db>";

            XmlDocument xmlDocument = new XmlDocument();
            // Parsing the assembled text checks it is well-formed before it is encrypted and
            // written.
            xmlDocument.LoadXml(xmlDocumentText);

            _xmlEncrypter.SaveEncryptedXML(xmlDocument, Host.SettingsService.CachePath + DBFile);
        }
        private XmlDocument LoadXmlDatabase(string directory)
        {
            return _xmlEncrypter.LoadEncryptedXML(directory + DBFile);
        }
        /// <summary>
        /// Builds a Radio from one Radio element. A missing Id attribute gives an empty id. Every
        /// other attribute is read without a null check, so a missing one makes the call throw.
        /// Rating and Priority go through int.Parse and throw on non-integer text.
        /// </summary>
        private Radio LoadXmlRadio(XmlNode node)
        {
            Radio radio = new Radio();

            try
            {
                radio.RadioId = XmlConvert.DecodeName(node.Attributes["Id"].Value);
            }
            catch
            {
                radio.RadioId = "";
            }

            radio.Title = XmlConvert.DecodeName(node.Attributes["Title"].Value);

            string radioSourceStr = XmlConvert.DecodeName(node.Attributes["Source"].Value);
            // Only the exact value "USER" marks a user station. "VO" and any other value map to
            // the non-user source, so those entries are replaced on the next successful update.
            if (radioSourceStr == "USER")
            {
                radio.Source = RadioSource.User;
            }
            else
            {
                radio.Source = RadioSource.MiveLiaTv;
            }

            radio.Genre = XmlConvert.DecodeName(node.Attributes["Genre"].Value);
            radio.Rating = int.Parse(node.Attributes["Rating"].Value);
            radio.Description = XmlConvert.DecodeName(node.Attributes["Description"].Value);
            radio.BitRate = XmlConvert.DecodeName(node.Attributes["BitRate"].Value);
            radio.PictureUrl = XmlConvert.DecodeName(node.Attributes["PictureUrl"].Value);
            radio.SiteUrl = XmlConvert.DecodeName(node.Attributes["SiteUrl"].Value);
            radio.StreamUrl = XmlConvert.DecodeName(node.Attributes["StreamUrl"].Value);
            radio.Country = XmlConvert.DecodeName(node.Attributes["Country"].Value);
            radio.Language = XmlConvert.DecodeName(node.Attributes["Language"].Value);
            radio.Priority = int.Parse(node.Attributes["Priority"].Value);

            return radio;
        }
    }
}
