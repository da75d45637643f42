using System;

namespace YouTube
{
    /// <summary>
    /// 指定されたビデオのダウンロードリンクが取得できなかった場合の例外
    /// </summary>
    public class DownloadLinkNotFoundException : Exception
    {

        /// <summary>
        /// ダウンロードリンクがみつからなかった場合
        /// </summary>
        public DownloadLinkNotFoundException()
            : base()
        {
        }
    }
}
