/*
 * Message-less exception thrown by Html.GetYouTubeDownloadUrl when no link is found.
 */
using System;

namespace YouTube
{
    public class DownloadLinkNotFoundException : Exception
    {
        public DownloadLinkNotFoundException()
            : base()
        { }
    }
}
