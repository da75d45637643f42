/*
 * Checks that FlashPlayer.LoadMovie hands the URL to its first child AxShockwaveFlash on layer 0,
 * switches Loop off even when it was set, and starts playback. Disposing the FlashPlayer must stop
 * and dispose that child.
 */
using AxShockwaveFlashObjects;
using Xunit;

namespace Tests
{
    public class FlashPlayerTests
    {
        [Fact]
        public void LoadMoviePlaysOnceInLayerZeroAndDisposingStopsThePlayer()
        {
            FlashPlayer.FlashPlayer control = new FlashPlayer.FlashPlayer();
            AxShockwaveFlash player = (AxShockwaveFlash)control.Controls[0];
            player.Loop = true;

            control.LoadMovie("http://example.org/movie.swf");

            Assert.Equal("Layer 0: http://example.org/movie.swf", player.Text);
            Assert.False(player.Loop);
            Assert.True(player.Playing);

            control.Dispose();

            Assert.False(player.Playing);
            Assert.True(player.IsDisposed);
        }
    }
}
