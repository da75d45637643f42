/*
 * Holds a parsed URI together with a width and height that the constructor looks up from an
 * integer format code. Pixel multiplies the two to give the frame area.
 */
using System;

namespace YouTube.Dynamic
{
    internal class YouTubeVideoUrl
    {

        public Uri Url
        {
            get;
            private set;
        }

        public ushort Height
        {
            get;
            private set;
        }

        public ushort Width
        {
            get;
            private set;
        }

        public int Pixel
        {
            // The ushort operands promote to int, so even 4096 × 3072 = 12582912 fits.
            get { return Height * Width; }
        }

        /// <summary>
        /// Uri throws on a malformed or relative string. A format not listed below leaves Width and
        /// Height at 0, so Pixel is 0.
        /// </summary>
        public YouTubeVideoUrl(int format, string url)
        {

            Url = new Uri(url);

            // Several codes share a size: 35 and 43 both give 854×480, and 22 and 45 both give
            // 1280×720.
            if (format == 5)
            {
                Width = 400;
                Height = 240;
            }
            else if (format == 34)
            {
                Width = 640;
                Height = 360;
            }
            else if (format == 35)
            {
                Width = 854;
                Height = 480;
            }
            else if (format == 18)
            {
                Width = 480;
                Height = 360;
            }
            else if (format == 22)
            {
                Width = 1280;
                Height = 720;
            }
            else if (format == 37)
            {
                Width = 1920;
                Height = 1080;
            }
            else if (format == 38)
            {
                Width = 4096;
                Height = 3072;
            }
            else if (format == 43)
            {
                Width = 854;
                Height = 480;
            }
            else if (format == 45)
            {
                Width = 1280;
                Height = 720;
            }
            else if (format == 17)
            {
                Width = 176;
                Height = 144;
            }
        }
    }
}
