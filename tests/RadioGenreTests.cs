/*
 * Tests that MiveLiaRadioGenre saves its radios as an encrypted XML file in the cache folder and
 * reads them back, and that XmlEncrypter rejects a file saved with another key. xUnit builds a new
 * instance per test, so each test gets its own empty cache folder, made in the constructor and
 * deleted with its contents in Dispose. The genre reaches its encrypter and cache path through
 * Host, which the constructor points at these.
 */
using System;
using System.IO;
using System.Xml;
using TorleLin.Helper.Security;
using TorleLin.HostContract;
using TorleLin.HostContract.Media;
using Xunit;

namespace TorleLin.Tests
{
    public class RadioGenreTests : IDisposable
    {
        private readonly byte[] _key = new byte[32];
        /// <summary>
        /// Ends with a separator because the tests append file names directly.
        /// </summary>
        private readonly string _cachePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public RadioGenreTests()
        {
            Directory.CreateDirectory(_cachePath);
            // A fixed seed gives the same key on every run.
            new Random(7).NextBytes(_key);
            Host.Instance = new RecordingHost { Encrypter = new XmlEncrypter(_key) };
            Host.SettingsService = new Settings { CachePath = _cachePath };
        }

        public void Dispose()
        {
            Directory.Delete(_cachePath, true);
        }

        [Fact]
        public void SaveChangesWritesTheRadiosEncrypted()
        {
            MiveLiaRadioGenre genre = new MiveLiaRadioGenre("radios.db", "Rock");
            // The cache folder is new, so no saved file exists and the list starts empty.
            Assert.Empty(genre.Radios);
            genre.Radios.Add(new Radio { Title = "Radio One", RadioId = "r1", Source = RadioSource.User, BitRate = "128", Genre = "Rock & Roll", Description = "", SiteUrl = "http://one/", StreamUrl = "http://one/live", Country = "UK", Language = "en", Priority = 2 });
            genre.Radios.Add(new Radio { Title = "Two", RadioId = "r2", Source = RadioSource.MiveLiaTv, BitRate = "64", Genre = "", Description = "d", SiteUrl = "", StreamUrl = "", Country = "", Language = "", Priority = 0 });

            genre.SaveChanges();

            // The saved file must not show the element name in plain text.
            Assert.DoesNotContain("Radio", File.ReadAllText(_cachePath + "radios.db"));
            XmlNodeList nodes = new XmlEncrypter(_key).LoadEncryptedXML(_cachePath + "radios.db").SelectNodes("/db/Radio");
            Assert.Equal(2, nodes.Count);
            // The title is stored in XML-name encoding, with the space written as _x0020_.
            Assert.Equal("Radio_x0020_One", nodes[0].Attributes["Title"].Value);
            Assert.Equal("USER", nodes[0].Attributes["Source"].Value);
            Assert.Equal("VO", nodes[1].Attributes["Source"].Value);
            Assert.Equal("2", nodes[0].Attributes["Priority"].Value);
        }

        [Fact]
        public void LoadRadiosWithoutDownloadKeepsTheSavedRadios()
        {
            MiveLiaRadioGenre genre = new MiveLiaRadioGenre("radios.db", "Rock");
            Assert.Empty(genre.Radios);
            genre.Radios.Add(new Radio { Title = "Radio One", RadioId = "r1", Source = RadioSource.User, BitRate = "128", Genre = "Rock & Roll", Description = "", SiteUrl = "http://one/", StreamUrl = "http://one/live", Country = "UK", Language = "en", Priority = 2 });
            genre.SaveChanges();

            // A second genre over the same file name reads back what the first one saved.
            Radio radio = Assert.Single(new MiveLiaRadioGenre("radios.db", "Rock").Radios);

            Assert.Equal("Radio One", radio.Title);
            Assert.Equal(RadioSource.User, radio.Source);
            Assert.Equal("Rock & Roll", radio.Genre);
            Assert.Equal("http://one/live", radio.StreamUrl);
            Assert.Equal(0, radio.Rating);
            Assert.Equal(2, radio.Priority);
            Assert.Equal("", radio.PictureUrl);
            // No autoupdate folder appears in the cache, so loading stayed with the saved file.
            Assert.False(Directory.Exists(_cachePath + "autoupdate\\"));
        }

        [Fact]
        public void LoadEncryptedXmlWithAnotherKeyFails()
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml("<db><Radio Title=\"a\"/></db>");
            new XmlEncrypter(_key).SaveEncryptedXML(document, _cachePath + "a.db");

            // Record resolves to xUnit's Record class here; adding a using for
            // Infragistics.Windows.DataPresenter would make the name ambiguous.
            Exception error = Record.Exception(() => new XmlEncrypter(new byte[32]).LoadEncryptedXML(_cachePath + "a.db"));

            // A wrong key may fail during decryption or yield bytes that do not parse as XML, so
            // either exception passes.
            Assert.True(error is System.Security.Cryptography.CryptographicException || error is XmlException);
        }
    }
}
