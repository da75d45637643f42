using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace YouTube
{
  /// <summary>
    /// This class gives informations about the songs, 
    /// that are in YouTube. 
    /// Mostly for internal use.
    /// </summary>
    public class YouTubeSearch
    {
        private const string SEARCH = "http://gdata.youtube.com/feeds/base/videos?q={0}";

        /// <summary>
        /// Url Link, that can opend in a brwoser
        /// </summary>
        public Uri Link { get; set; }
        /// <summary>
        /// Thumbnail
        /// </summary>
        public Uri Thumnail { get; set; }
        /// <summary>
        /// Link to the file/song/video
        /// </summary>
        public Uri EnclosureUrl { get; set; }
        /// <summary>
        /// Title of the song/video
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Duration of the yotuube-video
        /// </summary>
        public string Duration { get; set; }

        private YouTubeSearch()
        {
            
        }

        /// <summary>
        /// Parses Duration and converts the string
        /// </summary>
        /// <returns></returns>
        public TimeSpan GetTimeSpanDuration()
        {
            string[] parts = Duration.Split(':');
            TimeSpan ts = new TimeSpan(0, int.Parse(parts[0]), int.Parse(parts[1]));
            // From an hour on the duration is hh:mm:ss
            if (parts.Length == 3)
                ts = new TimeSpan(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));

            return ts;
        }

        /// <summary>
        /// With static Search-Method you can create a list of YouTube-search-items
        /// </summary>
        /// <param name="keyWord">Keyword, like artist, title, alb. For search</param>
        /// <returns>List of YouTubedSearch items</returns>
        public static List<YouTubeSearch> Search(string keyWord, bool proxy = false)
        {
            string url = string.Format( SEARCH, Uri.EscapeDataString(keyWord) );

            return search(YouTubeInfo.GetHtml(new Uri(url)));
        }

        // This one parses the XML-Code from YouTube       
        static List<YouTubeSearch> search(string xmltext)
        {
            XDocument doc = XDocument.Parse(xmltext);
            XNamespace atom = "http://www.w3.org/2005/Atom";
            List<YouTubeSearch> result = new List<YouTubeSearch>();

            foreach (XElement item in from i in doc.Descendants(atom + "entry") select i)
            {
                string title = item.Element(atom + "title").Value;
                string content = item.Element(atom + "content").Value;

                string url = item.Descendants(atom + "link").First().Attribute("href").Value;
                string enclosureUrl = url.Replace("watch?", "").Replace('=', '/');
                enclosureUrl = enclosureUrl.Substring(0, enclosureUrl.IndexOf("&"));

                YouTubeSearch yt = new YouTubeSearch() { Title = title, Link = new Uri(url), EnclosureUrl = new Uri(enclosureUrl)};
                yt.parseContent(content);

                result.Add(yt);
            }

            return result;
        }

        // For internal use only
        void parseContent(string content)
        {
            Duration = Html.GetDurationFromContent(content);
            Thumnail = new Uri(Html.GetThumnailFromContent(content));
        }

        // Uri of YouTube-Embedded-Objects
        // E.g.: http://www.youtube.de/watch?v=zb5hb3Bc8yE -> http://www.youtube.de/v/zb5hb3Bc8yE
        static string GetEmbedUrlFromLink(string link)
        {
            try
            {
                string result = "http://www.";
                string str;
                str = link.Substring(link.IndexOf("you"));
                result += str.Substring(0, str.LastIndexOf("/"));
                result += "/v/";
                result += str.Substring(str.LastIndexOf("=") + 1);
                result += "&hl=en";

                return result;
            }
            catch
            {
                return link;
            }
        }

    }


}
