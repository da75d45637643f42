/*
 * Static helpers that pull values out of a video page's HTML string using regexes and plain string
 * searches: line-break stripping, the thumbnail source, the play time, the title and a download
 * URL. GetYouTubeDownloadUrl first reads the flashvars attribute of the first embed tag. If any
 * step of that throws, it falls back to GetYouTubeDownloadUrlv2 on the untouched page, and returns
 * an empty string if that also throws. getYouTubeDownloadUrlByRegex is a separate path over an
 * fmt_url_map field. The regex fields are static and are built once, when the class is first used.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Linq;

namespace YouTube.Dynamic
{
	public class Html
	{
        /// <summary>
        /// HTMLの改行削除用正規表現
        /// </summary>
        private static Regex s_regexHtml = new Regex(@"[\r|\n|\r\|\t]");

        /// <summary>
        /// 動画タイトル用正規表現
        /// </summary>
        private static Regex s_regexTitle = new Regex(@"<title>YouTube- (.*?)</title>",RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// 動画タイトルから無効な文字を削除する正規表現
        /// </summary>
        private static Regex s_regexTitleFix = new Regex(string.Format("[{0}]", Regex.Escape(
            string.Format("{0}{1}", new String(Path.GetInvalidFileNameChars()), new String(Path.GetInvalidPathChars())))));

        /// <summary>
        /// ダウンロードリンク取得用正規表現
        /// </summary>
        private static Regex s_regexDownloadLink = new Regex("\"fmt_url_map\": \"(.*?)\"",RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        /// <summary>
        /// サムネイル用正規表現
        /// </summary>
        private static Regex s_regexThumnail = new Regex("<img.*?>");

        /// <summary>
        /// ビデオの再生時間用正規表現
        /// </summary>
        private static Regex s_regexDuration = new Regex("[0-9][0-9]:[0-9][0-9]");
        private static Regex s_regexDurationWithHours = new Regex("[0-9][0-9]:[0-9][0-9]:[0-9][0-9]");

        /// <summary>
        /// Deletes every character in the s_regexHtml class, which includes carriage returns, line
        /// feeds and tabs, so multi-line markup becomes a single line.
        /// </summary>
        public static string Replace(string html){
            return  s_regexHtml.Replace(html,"");
        }

        /// <summary>
        /// HTMLからサムネイルを取得するメソッド
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string GetThumnailFromContent(string content)
        {
            // Takes the first <img ...> tag and appends a closing tag so XElement can parse it. If
            // there is no img tag, or the tag is not well-formed XML, Parse throws. If the tag has
            // no src attribute, Attribute returns null and reading Value throws.
            XElement xelement = XElement.Parse(s_regexThumnail.Match(content).Value + "</img>");

            return xelement.Attribute("src").Value;
        }

        /// <summary>
        /// HTMLからビデオの再生時間を取得するメソッド
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string GetDurationFromContent(string content)
        {
            // Returned as is when neither time pattern matches.
            string str = "00:00";
            // Prefer hh:mm:ss matches and fall back to mm:ss only when there are none, because the
            // mm:ss pattern also matches inside "01:02:03".
            MatchCollection mc = s_regexDurationWithHours.Matches(content);
            if(mc.Count == 0)
                mc = s_regexDuration.Matches(content);

            // Only the last match is kept; for example, content "12:00 ... 03:45" returns "03:45".
            foreach (Match mt in mc)
            {
                str = mt.Value;
            }
            return str;
        }


   /// <summary>
        /// HTMLからビデオのタイトルを取得するメソッド
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public static string GetYouTubeVideoTitle(string html)
        {
            var title = string.Empty;

            // The pattern needs the exact "<title>YouTube- " prefix; when it does not match, the
            // empty string is returned.
            Match m = s_regexTitle.Match(html);
            if (m.Success)
            {
                title = m.Groups[1].ToString();
                // Drops every character that is invalid in a file name or path, leaving a string
                // usable as a file name.
                title = s_regexTitleFix.Replace(title, "");
            }

            return title;
        }

        /// <summary>
        /// HTMLからダウンロード用のURLを取得するメソッド
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public static string GetYouTubeDownloadUrl(string html)
        {
            // The whole page is kept here because html is cut down by the Substring calls below,
            // and the fallback needs the full text.
            string htmlOld = html;
            var url = string.Empty;
            try
            {
                // embed タグを探し
                int start = html.IndexOf("<embed");
                // With no embed tag, IndexOf gives -1, Substring throws and control goes to the
                // fallback.
                html = html.Substring(start);

                // タグの終りを探し '>' 閉じる
                int end = html.IndexOf('>');
                html = html.Substring(0, end);
                // Closes the truncated tag as a self-closing element so XDocument can parse it,
                // e.g. "<embed flashvars=\"a=1\"" becomes "<embed flashvars=\"a=1\"/>".
                html += "/>";

                XDocument doc = XDocument.Parse(html);
                string param = doc.Root.Attribute("flashvars").Value;
                string[] prms = param.Split(new char[] { '&' });

                Dictionary<string, string> dicVideoParams = new Dictionary<string, string>();
                foreach (var pp in prms)
                {
                    string[] prm = pp.Split(new char[] { '=' });

                    // 動画のダウンロードパスは、url_encoded_fmt_stream_map
                    // のなかに 入っていました。ほかの情報は要りません。
                    if (prm[0] == "url_encoded_fmt_stream_map")
                        dicVideoParams.Add(prm[0], Uri.UnescapeDataString(prm[1]));
                }

                // The value is unescaped a second time here, so it is decoded twice in total.
                string url_encoded_fmt_stream_map = Uri.UnescapeDataString(dicVideoParams["url_encoded_fmt_stream_map"]);

                // Empty entries are removed, so when the map starts with "url=", urls[0] is the
                // first URL.
                string[] urls = url_encoded_fmt_stream_map.Split(new string[] { "url=" }, StringSplitOptions.RemoveEmptyEntries);
                // If "&fallback_host" is missing, IndexOf returns -1 and Substring throws, which
                // triggers the fallback.
                url = urls[0].Substring(0, urls[0].IndexOf("&fallback_host"));
            }
            catch (Exception)
            {
                try
                {
                    // The fallback's exceptions are swallowed, so the caller gets an empty string.
                    url = GetYouTubeDownloadUrlv2(htmlOld);
                }
                catch
                {
                }
            }
            return url;
        }

        public static string GetYouTubeDownloadUrlv2(string html)
        {
            // A quality's rank is its index in this array. Because hd1080 appears again at index
            // 5, it outranks hd720 at index 4.
            string[] qualityLink = new string[] { "quality=small", "quality=medium", "quality=large", "quality=hd1080" , "quality=hd720", "quality=hd1080" };
            string strStartUrl = "\"url_encoded_fmt_stream_map\": \"";

            int iStart = html.IndexOf(strStartUrl);
            int iEnd = html.IndexOf('"', iStart + strStartUrl.Length);

            string strListUrl = html.Substring(iStart + strStartUrl.Length, iEnd - (iStart + strStartUrl.Length));
            string[] listUrl = strListUrl.Split(',');


            int maxLink = -1;
            string highQualityUrl = string.Empty;
            foreach (string strUrllow in listUrl)
            {
                if (strUrllow.StartsWith("url="))
                {
                    string strUrAdjusted = Uri.UnescapeDataString((XDocument.Parse("<root>" + strUrllow.Substring(4, strUrllow.Length - 4) + "</root>").Root.Value));
                    strUrAdjusted = strUrAdjusted.Replace("\\u0026", "&");
                    int fallbackHost = strUrAdjusted.IndexOf("&fallback_host");
                    if (fallbackHost != -1)
                        strUrAdjusted = strUrAdjusted.Substring(0, fallbackHost);

                    for (int i = 0; i < qualityLink.Length; i++)
                    {

                        if (strUrAdjusted.IndexOf(qualityLink[i]) != -1)
                        {
                            // The strict comparison keeps the first URL seen at each rank. For
                            // small, large, medium in that order, maxLink goes 0 then 2, and
                            // medium is ignored.
                            if (maxLink < i)
                            {
                                maxLink = i;
                                highQualityUrl = strUrAdjusted;
                            }
                        }
                    }
                }
            }
            // Empty when no entry contains any listed quality.
            return highQualityUrl;
        }

        /// <summary>
        /// HTMLから正規表現を使用してダウンロード用のURLを取得するメソッド
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public static string getYouTubeDownloadUrlByRegex(string html)
        {
            var url = string.Empty;
            string strUrl = null;

            Match m = s_regexDownloadLink.Match(html);
            if (m.Success)
            {
                strUrl = m.Groups[1].ToString();  
                // The captured value is URL-decoded twice.
                strUrl = System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode(strUrl));
                strUrl = System.Text.RegularExpressions.Regex.Replace(strUrl, @",(\d+)http","|http",System.Text.RegularExpressions.RegexOptions.Singleline);
                strUrl = System.Text.RegularExpressions.Regex.Replace(strUrl, @"(\d+)http", "|http", System.Text.RegularExpressions.RegexOptions.Singleline);          
            }
            if (strUrl != null)
            {
                string[] arData = strUrl.Split('|');

                // Starts at 1 because element 0 holds the text before the first '|'.
                for (int i = 1; i < arData.Length; i++)
                {
                    // The last entry containing "ratebypass" wins; if none does, the last piece is
                    // used.
                    if (arData[i].Contains("ratebypass"))
                    {
                        url = arData[i];
                    }
                }
                if (url == string.Empty)
                    url = arData[arData.Length-1];

            }
          
            
            // Unescapes the JSON "\/" sequence to "/".
            return url.Replace("\\/", "/");
        }

        /// <summary>
        /// Finds strParamName from nStart, then returns the text between the next chParamStart and
        /// the following chParamEnd, e.g. "a=\"x\"" with name "a=" and quote delimiters gives "x".
        /// Throws when the name is absent.
        /// </summary>
        private static string getVideoParam(string html, string strParamName, char chParamStart, char chParamEnd, int nStart)
        {
            int n = html.IndexOf(strParamName, nStart);
            if (n < 0)
                throw new Exception("HQ Video picture is not found.");

            n = n + strParamName.Length;
            int nParamStart = html.IndexOf(chParamStart, n) + 1;
            int nParamEnd = html.IndexOf(chParamEnd, nParamStart);

            return html.Substring(nParamStart, nParamEnd - nParamStart);
        }
    }
}
