using System;
using System.Net;

namespace YouTube
{
    /// <summary>
    /// This class deliveres informations about the song/video
    /// on YouTube: The title of the video, the downloadlink
    /// and the real url of YouTube
    /// </summary>
    public class YouTubeInfo 
    {
        /// <summary>
        /// Title of the downloadable video-file
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Internal YouTube-Link
        /// </summary>
        public Uri Link { get; set; }

        /// <summary>
        /// YouTube URL
        /// </summary>
        public Uri Url { get; set; }

        /// <summary>
        /// Creates an instance YouTubeInfo
        /// </summary>
        /// <param name="url">YouTuve-URL</param>
        /// <param name="title">Title of YouTube-Video</param>
        /// <returns>YouTubeInfo-Instance</returns>
        public static YouTubeInfo Create(Uri url, string title)
        {
            // This fetches the page over the network, so a failed request surfaces as an exception
            // from here.
            string html = GetHtml(url);
            html = Html.Replace(html);

            // The link is searched in the replaced html, so Replace must run first.
            string link = Html.GetYouTubeDownloadUrl(html);

            // new Uri throws if the extracted link is null or not an absolute URI.
            return new YouTubeInfo() { Title = title, Link = new Uri(link), Url = url }; 
        }

        /// <summary>
        /// Only private constructor
        /// </summary>
        private YouTubeInfo()
        {
            
        }

        #region Methodes for access to YouTube-Html

        /// <summary>
        /// Get Html-code from acess YouTube-URL
        /// </summary>
        /// <param name="url">The browsers url</param>
        /// <returns>Html-Code from YouTube Homepage</returns>
        public static string GetHtml(Uri url)
        {
            using (WebClient client = new WebClient())
            {
                // Without this, a page with no charset header would be decoded with the system's
                // default code page.
                client.Encoding = System.Text.Encoding.UTF8;
                return client.DownloadString(url);
            }
        }
        #endregion

  
    }
}
