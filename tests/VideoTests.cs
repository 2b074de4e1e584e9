/*
 * Tests Video's XML round trip, the parsing behind its Formatted properties, and the FromFile and
 * FromUri factories.
 */
using System;
using System.Xml;
using TorleLin.HostContract.Media;
using Xunit;

namespace TorleLin.Tests
{
    public class VideoTests
    {
        [Fact]
        public void ToXmlAndFromXmlRoundTripEveryField()
        {
            // The values hold spaces, a colon, angle brackets, an ampersand and quotes, so the
            // round trip also covers escaping.
            Video video = new Video
            {
                Title = "Le film: 2",
                Path = @"C:\films\le film.avi",
                FormattedMetaTags = "new, seen",
                FormattedGenres = "Drama;War",
                FormattedLanguages = "fr",
                FormattedTraillers = "http://t/1",
                FormattedCompanies = "Studio <A>",
                Director = "Jean & Co",
                PlotOutline = "Two \"friends\"",
                FormattedReleaseDate = "5-3-2009",
                Rating = 4
            };
            video.Casts.Add(new VideoCast { FirstName = "Ann", LastName = "Lee", Role = "Hero" });
            XmlDocument document = new XmlDocument();
            XmlNode node = video.ToXml(document);
            // Duration is written into the node by hand before reading; the expected formatted
            // value below shows minutes and seconds only.
            node.Attributes["Duration"].Value = "01:05:30";

            Video copy = new Video();
            copy.FromXml(node);

            Assert.Equal("Video", node.Name);
            Assert.Equal(video.Title, copy.Title);
            Assert.Equal(video.Path, copy.Path);
            // Comma-separated input comes back split, trimmed, and with a semicolon after every
            // entry.
            Assert.Equal("new;seen;", copy.FormattedMetaTags);
            Assert.Equal("Drama;War;", copy.FormattedGenres);
            Assert.Equal("fr;", copy.FormattedLanguages);
            Assert.Equal("http://t/1;", copy.FormattedTraillers);
            Assert.Equal("Studio <A>;", copy.FormattedCompanies);
            Assert.Equal("Jean & Co", copy.Director);
            Assert.Equal("Two \"friends\"", copy.PlotOutline);
            // Day and month given with one digit come back padded to two.
            Assert.Equal("05-03-2009", copy.FormattedReleaseDate);
            Assert.Equal(4, copy.Rating);
            Assert.Equal("05:30", copy.FormattedDuration);
            Assert.Equal("Hero", Assert.Single(copy.Casts).Role);
            // Writing the copy out again must give the same XML, the edited duration included.
            Assert.Equal(node.OuterXml, copy.ToXml(new XmlDocument()).OuterXml);

            Video undated = new Video();
            undated.FromXml(new Video().ToXml(new XmlDocument()));
            // A video with no release date reads back as the default date.
            Assert.Equal("01-01-0001", undated.FormattedReleaseDate);
        }

        [Fact]
        public void FromXmlWithoutMetaTagsReadsTitleAndPathOnly()
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml("<Video Title=\"a_x0020_b\" Path=\"p\" Director=\"ignored\"/>");
            Video video = new Video { Director = "kept" };

            video.FromXml(document.DocumentElement);

            // The encoded space in the title is decoded on reading.
            Assert.Equal("a b", video.Title);
            Assert.Equal("p", video.Path);
            // Director is not taken from this element, so the value set beforehand stays.
            Assert.Equal("kept", video.Director);
        }

        [Fact]
        public void FormattedCastsKeepsTwoWordsAndDropsRoles()
        {
            Video video = new Video { FormattedCasts = "Jean Claude Van, Solo;;" };

            // Names split on commas and semicolons, empty entries dropped, each cut to its first
            // two words and printed as first name, space, last name, semicolon and space, which
            // leaves Solo with an empty last name.
            Assert.Equal("Jean Claude; Solo ; ", video.FormattedCasts);
            Assert.Null(video.Casts[1].LastName);
        }

        [Fact]
        public void ReleaseDateTakesFourThenTwoDigitYears()
        {
            Video video = new Video { FormattedReleaseDate = "05-03-09" };
            // A two-digit year is widened to four digits.
            Assert.Equal("05-03-2009", video.FormattedReleaseDate);

            video.FormattedReleaseDate = "not a date";
            // Text that is not a date yields the default date.
            Assert.Equal("01-01-0001", video.FormattedReleaseDate);
        }

        [Fact]
        public void FromFileAndFromUriTakeTheLastNameAsTitle()
        {
            Video file = Video.FromFile("/tmp/films/a.avi");
            Assert.Equal("a.avi", file.Title);
            Assert.Equal("/tmp/films/a.avi", file.Path);

            Video uri = Video.FromUri("http://host/dir/clip.mp4");
            Assert.Equal("clip.mp4", uri.Title);
            Assert.Equal("http://host/dir/clip.mp4", uri.Path);

            // A string that is not a URI gives null rather than an exception.
            Assert.Null(Video.FromUri("not a uri"));
        }
    }
}
