/*
 * Builds ffmpeg audio-extraction arguments for MP3 or OGG output. It appends the matching
 * extension to the output name and uses the Mp3Quality value directly as the bitrate in kbit/s.
 */
using System;

namespace YouTube
{
    // Convert a FLV-File to mp3/ogg
    public class Mp3Converter : Converter
    {
        public enum Mp3Quality
        {
            Low=64,
            Normal=128,
            Optimal=192,
            High=256,
            ToHigh=320
        }

        public enum Format
        {
            MP3,
            OGG
        }

        // Field-Members of Properties
        private Mp3Quality m_quality;
        private Format m_format;


        /// <summary>
        /// The extension is appended before the base constructor runs; for example, outFile "song"
        /// with OGG gives "song.ogg".
        /// </summary>
        public Mp3Converter( string inFile, string outFile, Mp3Quality quality, Format format)
            : base( inFile, string.Format( "{0}{1}", outFile, format == Format.MP3 ? ".mp3" : ".ogg"))
        {
            m_format = format;
            m_quality = quality;
        }

        protected override string createArgs()
        {
            if (m_format == Format.OGG)
                return string.Format("-acodec libvorbis -ab {0}k -ac 2 -ar 44100 -vn -y", Convert.ToInt32(m_quality).ToString());
            else // I know this is useless, but for better readability
                return string.Format("-acodec libmp3lame -ab {0}k -ac 2 -ar 44100 -vn -y", Convert.ToInt32(m_quality).ToString());
            
        }

    }
}
