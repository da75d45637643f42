using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using YouTube;

namespace Tests
{
    [Collection("YouTube")]
    public class YouTubeDownloadTests
    {
        private static YouTubeDownload createDownload(string file, Uri link = null)
        {
            YouTubeSearch found = YouTubeSearch.Search("sunset").Single();
            YouTubeInfo info = YouTubeInfo.Create(found.Link, found.Title);
            info.Link = link ?? info.Link;
            return new YouTubeDownload(file, info);
        }

        [Fact]
        public void DownloadSavesTheClipAndReportsItsProgress()
        {
            string file = Path.GetTempFileName();
            bool started = false, statusChanged = false, completed = false;
            ManualResetEvent done = new ManualResetEvent(false);
            using (YouTubeDownload download = createDownload(file))
            {
                download.Started += (sender, e) => started = true;
                download.StatusChanged += (sender, e) => statusChanged = true;
                download.Completed += (sender, e) => { completed = true; done.Set(); };
                download.Canceled += (sender, error) => done.Set();
                download.DownloadAsync();
                Assert.True(done.WaitOne(60000));

                Assert.True(started && statusChanged && completed);
                Assert.Equal(100u, download.Status);
                Assert.Equal(new FileInfo(file).Length, download.TotalBytesToReceive);
            }
            Assert.Equal(File.ReadAllBytes(StandIn.Clip("Sunset Beach")), File.ReadAllBytes(file));
            File.Delete(file);
        }

        [Fact]
        public void AbortedDownloadIsCanceledWithoutAnError()
        {
            Exception error = new Exception("not canceled");
            ManualResetEvent done = new ManualResetEvent(false);
            using (YouTubeDownload download = createDownload(Path.GetTempFileName()))
            {
                download.Canceled += (sender, e) => { error = e; done.Set(); };
                download.DownloadAsync();
                download.Abort();
                Assert.True(done.WaitOne(60000));
            }
            Assert.Null(error);
        }

        [Fact]
        public void FailedDownloadIsCanceledWithTheError()
        {
            Exception error = null;
            ManualResetEvent done = new ManualResetEvent(false);
            using (YouTubeDownload download = createDownload(Path.GetTempFileName(), new Uri("http://www.youtube.com/videoplayback?id=unknown")))
            {
                download.Canceled += (sender, e) => { error = e; done.Set(); };
                download.DownloadAsync();
                Assert.True(done.WaitOne(60000));
            }
            Assert.NotNull(error);
        }
    }
}
