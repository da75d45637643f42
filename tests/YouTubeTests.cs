/*
 * Shares one StandIn across the YouTube collection as an xUnit collection fixture, so its
 * constructor's CheckForUpdates runs once before the collection's tests and the result is kept in
 * FirstUpdate. The tests check that the update is installed once and matches the Dynamic
 * assembly's version. They also check that search parses titles, links, thumbnails and durations,
 * and that the watch page yields the download link. The Html helpers must pick URLs out of stream
 * maps and fmt_url_map text. The extern alias Dynamic reaches the separately referenced assembly,
 * whose Html class would otherwise clash with YouTube.Html.
 */
extern alias Dynamic;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using YouTube;

namespace Tests
{
    /// <summary>
    /// The stand-in server of stubs/ is reached through http_proxy, and the per-user data folder
    /// starts without YouTube.Dynamic.dll: the first update installs it for every test here.
    /// TEST_CLIPS names the stand-in's folder of clips.
    /// </summary>
    public class StandIn
    {
        /// <summary>
        /// Records the result of the first update check of the test run, which
        /// CheckForUpdatesInstallsTheServedDllOnce expects to be true.
        /// </summary>
        public bool FirstUpdate { get; private set; }

        public StandIn()
        {
            FirstUpdate = Html.CheckForUpdates();
        }

        public static string Clip(string title)
        {
            // Single throws unless exactly one file in the TEST_CLIPS folder has this title,
            // whatever its extension.
            return Directory.GetFiles(Environment.GetEnvironmentVariable("TEST_CLIPS"), title + ".*").Single();
        }

        /// <summary>
        /// A download of the clip "Sunset Beach" into the file, as the library joins search, info
        /// and download.
        /// </summary>
        public static YouTubeDownload CreateDownload(string file)
        {
            // Single also requires the search to return exactly one clip.
            YouTubeSearch found = YouTubeSearch.Search("sunset").Single();
            return new YouTubeDownload(file, YouTubeInfo.Create(found.Link, found.Title));
        }

        /// <summary>
        /// Downloads the clip "Sunset Beach" into a new temporary file.
        /// </summary>
        public static string Download()
        {
            // GetTempFileName creates an empty file that the download fills; the caller deletes
            // it.
            string file = Path.GetTempFileName();
            using (YouTubeDownload download = CreateDownload(file))
            {
                ManualResetEvent done = new ManualResetEvent(false);
                download.Completed += (sender, e) => done.Set();
                download.DownloadAsync();
                // Only Completed sets the event, so a canceled download shows up as this
                // assertion's 60-second timeout failing the calling test.
                Assert.True(done.WaitOne(60000));
            }
            return file;
        }
    }

    /// <summary>
    /// Ties the name "YouTube" to StandIn, so classes marked [Collection("YouTube")] receive the
    /// same instance and do not run in parallel with each other.
    /// </summary>
    [CollectionDefinition("YouTube")]
    public class YouTubeCollection : ICollectionFixture<StandIn>
    {
    }

    [Collection("YouTube")]
    public class YouTubeTests
    {
        private readonly StandIn m_standIn;

        public YouTubeTests(StandIn standIn)
        {
            m_standIn = standIn;
        }

        [Fact]
        public void CheckForUpdatesInstallsTheServedDllOnce()
        {
            Assert.True(m_standIn.FirstUpdate);
            // The fixture has already installed the dll, so a second check must report no update.
            Assert.False(Html.CheckForUpdates());
            Assert.Equal(typeof(Dynamic::YouTube.Dynamic.Html).Assembly.GetName().Version, Html.GetDllVersion());
        }

        [Fact]
        public void SearchFindsMatchingClipsWithTheirDetails()
        {
            YouTubeSearch sunset = YouTubeSearch.Search("SUNSET").Single();
            Assert.Equal("Sunset Beach", sunset.Title);
            Assert.Equal("/watch", sunset.Link.AbsolutePath);
            // Splitting the query on '=' and '&' turns "?v=abc&x=1" into "?v", "abc", "x", "1", so
            // index 1 is the video id.
            string id = sunset.Link.Query.Split('=', '&')[1];
            Assert.Equal(new Uri("http://www.youtube.com/v/" + id), sunset.EnclosureUrl);
            Assert.Contains(id, sunset.Thumnail.ToString());
            // The two searches cover both duration forms, mm:ss and hh:mm:ss, and
            // GetTimeSpanDuration must parse each.
            Assert.Equal("00:03", sunset.Duration);
            Assert.Equal(TimeSpan.FromSeconds(3), sunset.GetTimeSpanDuration());

            YouTubeSearch night = YouTubeSearch.Search("night drive").Single();
            Assert.Equal("01:02:03", night.Duration);
            Assert.Equal(new TimeSpan(1, 2, 3), night.GetTimeSpanDuration());

            Assert.Empty(YouTubeSearch.Search("nothing like this"));
        }

        [Fact]
        public void InfoFindsTheDownloadLinkAndTitleOnTheWatchPage()
        {
            YouTubeSearch found = YouTubeSearch.Search("sunset").Single();
            YouTubeInfo info = YouTubeInfo.Create(found.Link, found.Title);

            Assert.Equal("/videoplayback", info.Link.AbsolutePath);
            Assert.Equal(found.Link, info.Url);
            // The page is passed through Replace before the title is read, as the helpers expect
            // flattened whitespace.
            Assert.Equal("Sunset Beach", Html.GetYouTubeVideoTitle(Html.Replace(YouTubeInfo.GetHtml(found.Link))));
        }

        [Fact]
        public void HtmlHelpersThroughTheDynamicDll()
        {
            // Each run of line breaks, spaces and tabs collapses into one space.
            Assert.Equal("a b", Html.Replace("a\r\n \tb"));
            // The "YouTube- " prefix is dropped and the slash is removed from the title.
            Assert.Equal("ACDC Live", Html.GetYouTubeVideoTitle("<title>YouTube- AC/DC Live</title>"));
            // A page with only an embed and no stream map throws rather than returning an empty
            // link.
            Assert.Throws<DownloadLinkNotFoundException>(() => Html.GetYouTubeDownloadUrl("<title>YouTube- x</title><embed src=\"a.swf\">"));
        }

        [Fact]
        public void ScriptDataStreamMapIsTheFallbackAndTheBestQualityWins()
        {
            string page = "<script>var swf = {\"url_encoded_fmt_stream_map\": \""
                + "url=http%3A%2F%2Fv.example%2Fa%3Fquality%3Dsmall\\u0026fallback_host=f,"
                + "url=http%3A%2F%2Fv.example%2Fb%3Fquality%3Dhd720\\u0026fallback_host=f,"
                + "url=http%3A%2F%2Fv.example%2Fc%3Fquality%3Dmedium\\u0026fallback_host=f\"};</script>";

            Assert.Equal("http://v.example/b?quality=hd720", Html.GetYouTubeDownloadUrl(page));
            // With every entry at the same quality, the first entry, a, is returned.
            Assert.Equal("http://v.example/a?quality=small", Html.GetYouTubeDownloadUrl(page.Replace("hd720", "small").Replace("medium", "small")));
        }

        [Fact]
        public void RegexFindsTheFmtUrlMapEntryWithRateBypassElseTheLast()
        {
            // Each entry is a number followed by an escaped URL. The entry carrying ratebypass
            // wins, decoded to &ratebypass=yes with \/ unescaped. Without one, the last entry, c,
            // is taken, and text with no map gives an empty string.
            string map = "\"fmt_url_map\": \"34http:\\/\\/v.example\\/a?id=1,18http:\\/\\/v.example\\/b?id=1%26ratebypass%3Dyes,5http:\\/\\/v.example\\/c?id=1\"";

            Assert.Equal("http://v.example/b?id=1&ratebypass=yes", Dynamic::YouTube.Dynamic.Html.getYouTubeDownloadUrlByRegex(map));
            Assert.Equal("http://v.example/c?id=1", Dynamic::YouTube.Dynamic.Html.getYouTubeDownloadUrlByRegex(map.Replace("ratebypass", "other")));
            Assert.Equal("", Dynamic::YouTube.Dynamic.Html.getYouTubeDownloadUrlByRegex("<html></html>"));
        }
    }
}
