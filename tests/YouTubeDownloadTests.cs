/*
 * Drives YouTubeDownload through DownloadAsync, waiting on an event that Completed or Canceled
 * sets. A normal run must raise Started, StatusChanged and Completed, end at status 100 with
 * TotalBytesToReceive equal to the saved size, and save the bytes of "Sunset Beach". Abort must
 * raise Canceled with a null error, and a link to an unknown video must raise Canceled with an
 * error.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;
using YouTube;

namespace Tests
{
    [Collection("YouTube")]
    public class YouTubeDownloadTests
    {
        [Fact]
        public void DownloadSavesTheClipAndReportsItsProgress()
        {
            string file = Path.GetTempFileName();
            bool started = false, statusChanged = false, completed = false;
            ManualResetEvent done = new ManualResetEvent(false);
            using (YouTubeDownload download = StandIn.CreateDownload(file))
            {
                download.Started += (sender, e) => started = true;
                download.StatusChanged += (sender, e) => statusChanged = true;
                download.Completed += (sender, e) => { completed = true; done.Set(); };
                // Canceled also ends the wait, so a failed download stops the test at once and
                // fails on the completed flag instead of timing out.
                download.Canceled += (sender, error) => done.Set();
                download.DownloadAsync();
                Assert.True(done.WaitOne(60000));

                Assert.True(started && statusChanged && completed);
                // Status is unsigned, hence the 100u literal for the equality check.
                Assert.Equal(100u, download.Status);
                Assert.Equal(new FileInfo(file).Length, download.TotalBytesToReceive);
            }
            Assert.Equal(File.ReadAllBytes(StandIn.Clip("Sunset Beach")), File.ReadAllBytes(file));
            File.Delete(file);
        }

        [Fact]
        public void AbortedDownloadIsCanceledWithoutAnError()
        {
            // Starts non-null, so a null afterwards can only have come from the Canceled handler.
            Exception error = new Exception("not canceled");
            ManualResetEvent done = new ManualResetEvent(false);
            using (YouTubeDownload download = StandIn.CreateDownload(Path.GetTempFileName()))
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
            using (YouTubeDownload download = StandIn.CreateDownload(Path.GetTempFileName()))
            {
                // The link is replaced before DownloadAsync starts, so the request goes to a video
                // that cannot be found.
                download.Info.Link = new Uri("http://www.youtube.com/videoplayback?id=unknown");
                download.Canceled += (sender, e) => { error = e; done.Set(); };
                download.DownloadAsync();
                Assert.True(done.WaitOne(60000));
            }
            Assert.NotNull(error);
        }
    }
}
