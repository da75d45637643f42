/*
 * Runs Mp3Converter and VideoConverter on a clip fetched through StandIn. Each format must produce
 * a non-empty file named output plus extension, and ffmpeg's version banner must appear on the
 * Output event. ConvertAsync must raise Canceled both when Cancel is called mid-run and when
 * ffmpeg.exe can't be started. Being in the YouTube collection, these tests share the StandIn
 * fixture and do not run in parallel with the other tests of that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;
using YouTube;

namespace Tests
{
    [Collection("YouTube")]
    public class ConverterTests
    {
        [Theory]
        [InlineData("mp3")]
        [InlineData("ogg")]
        [InlineData("avi")]
        [InlineData("mp4")]
        [InlineData("flv")]
        public void ConverterWritesTheNamedFileWithFfmpeg(string extension)
        {
            string clip = StandIn.Download();
            string output = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            List<string> lines = new List<string>();
            // mp3 and ogg go to Mp3Converter with the matching Format; every other extension is
            // upper-cased and parsed to a ConversionType, so "avi" becomes ConversionType.AVI.
            Converter converter = extension == "mp3" || extension == "ogg"
                ? (Converter)new Mp3Converter(clip, output, Mp3Converter.Mp3Quality.Normal, extension == "mp3" ? Mp3Converter.Format.MP3 : Mp3Converter.Format.OGG)
                : new VideoConverter(clip, output, (Converter.ConversionType)Enum.Parse(typeof(Converter.ConversionType), extension.ToUpper()));
            // The list is locked so the handler stays correct if Output is raised from more than
            // one thread.
            converter.Output += (sender, text) => { lock (lines) lines.Add(text); };

            converter.ConvertNow();
            // DeleteInFileName removes the downloaded clip, which the check below confirms.
            converter.DeleteInFileName();

            Assert.Equal(output + "." + extension, converter.OutFileName);
            Assert.True(new FileInfo(converter.OutFileName).Length > 0);
            Assert.Contains(lines, line => line != null && line.StartsWith("ffmpeg version"));
            Assert.False(File.Exists(clip));
            File.Delete(converter.OutFileName);
        }

        [Fact]
        public void CancelDuringConvertAsyncRaisesCanceled()
        {
            string output = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            ManualResetEvent running = new ManualResetEvent(false), canceled = new ManualResetEvent(false);
            using (Mp3Converter converter = new Mp3Converter(StandIn.Clip("Long Night Drive"), output, Mp3Converter.Mp3Quality.High, Mp3Converter.Format.MP3))
            {
                // The first Output line proves ffmpeg is running, so Cancel below hits a live
                // conversion rather than one that has not started.
                converter.Output += (sender, text) => running.Set();
                converter.Canceled += (sender, e) => canceled.Set();
                converter.ConvertAsync();
                Assert.True(running.WaitOne(30000));
                converter.Cancel();
                Assert.True(canceled.WaitOne(30000));
            }
            File.Delete(output + ".mp3");
        }

        [Fact]
        public void ConvertAsyncThatCannotStartFfmpegRaisesCanceled()
        {
            string ffmpeg = Path.Combine(Path.GetDirectoryName(typeof(Converter).Assembly.Location), "ffmpeg.exe");
            ManualResetEvent canceled = new ManualResetEvent(false);
            // Moving ffmpeg.exe away from the assembly's folder makes the start fail; the finally
            // block moves it back so later tests still find it.
            File.Move(ffmpeg, ffmpeg + ".moved");
            try
            {
                Mp3Converter converter = new Mp3Converter(StandIn.Clip("Sunset Beach"), Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()), Mp3Converter.Mp3Quality.Low, Mp3Converter.Format.MP3);
                converter.Canceled += (sender, e) => canceled.Set();
                converter.ConvertAsync();
                Assert.True(canceled.WaitOne(30000));
            }
            finally
            {
                File.Move(ffmpeg + ".moved", ffmpeg);
            }
        }
    }
}
