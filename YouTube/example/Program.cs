/*
 * Runs the library end to end: checks for an update of YouTube.Dynamic.dll, searches by KEYWORD
 * and prints every hit, builds a YouTubeInfo from the first hit, downloads it to
 * OUTPUT_FOLDER/Title.video, then converts that file to MP3 and AVI. The download is asynchronous,
 * and Main blocks on an event until it completes or is canceled. The exit code is 1 for wrong
 * arguments, no hits or a failed download, otherwise 0; failed conversions are only reported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using YouTube;

namespace YouTubeExample
{
    // Finds videos by keyword, downloads the first and converts it to MP3 and to AVI.
    // Usage: YouTubeExample.exe KEYWORD OUTPUT_FOLDER
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("Usage: YouTubeExample.exe KEYWORD OUTPUT_FOLDER");
                return 1;
            }
            // CreateDirectory succeeds when the folder already exists, so the program can be rerun
            // into the same folder.
            Directory.CreateDirectory(args[1]);

            Console.WriteLine("YouTube.Dynamic.dll updated: {0}, version {1}", Html.CheckForUpdates(), Html.GetDllVersion());

            List<YouTubeSearch> found = YouTubeSearch.Search(args[0]);
            foreach (YouTubeSearch video in found)
                Console.WriteLine("{0} [{1}] {2} (thumbnail {3})", video.Title, video.GetTimeSpanDuration(), video.Link, video.Thumnail);
            if (found.Count == 0)
            {
                Console.WriteLine("Nothing found for '{0}'", args[0]);
                return 1;
            }

            YouTubeInfo info = YouTubeInfo.Create(found[0].Link, found[0].Title);
            Console.WriteLine("Downloading {0} from {1}", info.Title, info.Link);
            string file = Path.Combine(args[1], info.Title + ".video");
            bool completed = false;
            // Completed and Canceled both set the event, so WaitOne returns in either case; the
            // completed flag tells the two outcomes apart after the wait.
            using (ManualResetEvent done = new ManualResetEvent(false))
            using (YouTubeDownload download = new YouTubeDownload(file, info))
            {
                download.StatusChanged += (sender, e) => Console.WriteLine("  {0}% of {1} bytes", download.Status, download.TotalBytesToReceive);
                download.Completed += (sender, e) => { completed = true; done.Set(); };
                download.Canceled += (sender, error) => { Console.WriteLine("Download failed: {0}", error); done.Set(); };
                download.DownloadAsync();
                done.WaitOne();
            }
            // Checked after the using block has disposed the download, so the file is no longer
            // being written when conversion starts.
            if (!completed)
                return 1;
            Console.WriteLine("Wrote {0}", file);

            Converter[] converters = {
                new Mp3Converter(file, Path.Combine(args[1], info.Title), Mp3Converter.Mp3Quality.Normal, Mp3Converter.Format.MP3),
                new VideoConverter(file, Path.Combine(args[1], info.Title), Converter.ConversionType.AVI) };
            foreach (Converter converter in converters)
            {
                converter.ConvertNow();
                // ConvertNow gives no result here, so success is judged only by whether the
                // expected output file exists afterwards.
                Console.WriteLine(File.Exists(converter.OutFileName) ? "Wrote {0}" : "Conversion to {0} failed", converter.OutFileName);
            }
            return 0;
        }
    }
}
