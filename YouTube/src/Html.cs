/*
 * Hands HTML parsing to static methods of YouTube.Dynamic.Html in an assembly kept under the local
 * application data folder, and reloads that assembly from disk on each call. One static lock
 * serializes every load, the version read and the swap done by CheckForUpdates, so the file is not
 * replaced in the middle of a call. GetYouTubeDownloadUrl turns an empty result into a
 * DownloadLinkNotFoundException.
 */
using System;
using System.IO;
using System.Reflection;
using FileUpdater;

namespace YouTube
{
    /// <summary>
    /// Class oim YouTube-Namespace, that helps to interpret Html-pages
    /// </summary>
    public class Html
    {
        static object s_lock = new object();

        /// <summary>
        /// Builds the path inside LocalApplicationData and creates its folder, so callers get a
        /// path whose directory exists even when the file does not yet.
        /// </summary>
        static string getDllPath()
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (!folder.EndsWith("/"))
                folder = folder.Insert(folder.Length, @"\");

            folder += @"Obrotia\YouTube Song Downloader\YouTube.Dynamic.dll";

            Directory.CreateDirectory(Path.GetDirectoryName(folder));
            return folder;
        }

        // Some magic pixie-dust is here :-)   
        public static string Replace(string html)
        {
            string result;

            lock (s_lock)
            {
                // Each call reads and loads the assembly bytes again, so a DLL swapped in by
                // CheckForUpdates is used on the next call.
                result = DynDLL.LoadDllMethod("YouTube.Dynamic.Html", "Replace", getDllPath(), html );
            }

            return result;
        }

        // We need this for update process
        public static Version GetDllVersion()
        {
            Version ver;

            lock (s_lock)
            {
                byte[] file = File.ReadAllBytes(getDllPath());
                // Loading from bytes leaves the file unlocked, which lets the updater replace it.
                Assembly assembly = Assembly.Load(file);

                ver = assembly.GetName().Version;
            }

            return ver;
        }

        /// <summary>
        /// From YouTube-Download-Page we get informations about video,
        /// like the thumnail, title etc. Even for short or long search informations
        /// e.g. KC & JoJo Lost In Music
        /// </summary>
        public static string GetThumnailFromContent(string content)
        {
            string result;

            lock (s_lock)
            {
                result = DynDLL.LoadDllMethod("YouTube.Dynamic.Html", "GetThumnailFromContent", getDllPath(), content);
            }

            return result;
        }

        public static string GetDurationFromContent( string content )
        {
            string result;

            lock (s_lock)
            {
                result = DynDLL.LoadDllMethod("YouTube.Dynamic.Html", "GetDurationFromContent", getDllPath(), content);
            }

            return result;
        }

        public static string GetYouTubeVideoTitle(string html)
        {
            string result;

            lock (s_lock)
            {
                result = DynDLL.LoadDllMethod("YouTube.Dynamic.Html", "GetYouTubeVideoTitle", getDllPath(), html);
            }

            return result;
        }

        public static string GetYouTubeDownloadUrl(string html)
        {
            string result;

            lock (s_lock)
            {
                result = DynDLL.LoadDllMethod("YouTube.Dynamic.Html", "GetYouTubeDownloadUrl", getDllPath(), html);

                // A null or an empty string both count as no link, and throwing inside the lock
                // still releases it.
                if (string.IsNullOrEmpty(result))
                    throw new DownloadLinkNotFoundException();
            }

            return result;
        }


        public static bool CheckForUpdates()
        {
            bool result = false;
            Updater updater = new Updater(getDllPath(), new Uri("http://obrotia.de/updatedata/youtubesongdownloader/youtubedll.xml"));

            // Download runs only when a newer version is reported, and it runs outside the lock;
            // only the swap takes the lock, so no Html call is loading the file while it changes.
            if ( updater.IsNewVersionAvailable && updater.Download() )
            {
                lock (s_lock)
                    result = updater.SwitchOldToNew();
            }

            return result;
        }

        // EOC
    }
}
