/*
 * Chooses ffmpeg video arguments by ConversionType and names the output with the extension from
 * Converter.ConversionTypeToString.
 */
using System;
using System.IO;

namespace YouTube
{
    // Converts a FLV-File to a video.
   public class VideoConverter : Converter
    {
        private ConversionType m_type;

        /// <summary>
        /// For example, outFile "clip" with MP4 becomes "clip.mp4"; a value that is not one of the
        /// three types maps to "flv".
        /// </summary>
        public VideoConverter(string inFile, string outFile, ConversionType type)
            : base(inFile, string.Format("{0}.{1}", outFile, Converter.ConversionTypeToString(type)))
        {
            m_type = type;
        }

        protected override string createArgs()
        {
            string result = string.Empty;

            // Each branch ends in -y so that ffmpeg overwrites an existing file; a type outside
            // the three values leaves the arguments empty.
            if (m_type == ConversionType.AVI)
                result = "-acodec libmp3lame -vcodec msmpeg4 -ab 192k -b 6000k -ar 44100 -y";
            else if (m_type == ConversionType.MP4)
                result = "-f mp4 -r 29.97 -vcodec mpeg4 -b 6000k -acodec libmp3lame -ar 48000 -ab 192k -coder 1 -flags +loop -cmp +chroma -partitions +parti4x4+partp8x8+partb8x8 -me_method epzs -subq 6 -me_range 16 -g 250 -keyint_min 25 -sc_threshold 40 -i_qfactor 0.71 -b_strategy 1 -threads 2 -y";
            else if (m_type == ConversionType.FLV)
                result = "-vcodec flv -f flv -b 6000k -ar 44100 -ab 192k -y";

            return result;
        }
    }
}
