// Stand-in for the Flash ActiveX control (a renderer that can't be had here): it plays nothing,
// it keeps and paints the address of the movie it was given, and whether it is playing.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AxShockwaveFlashObjects
{
    public class AxShockwaveFlash : Control, ISupportInitialize
    {
        /// <summary>
        /// The designer's saved state of the control; the stand-in keeps it and uses nothing of it.
        /// </summary>
        public AxHost.State OcxState { get; set; }

        public bool Loop { get; set; }

        /// <summary>
        /// True from LoadMovie until Stop.
        /// </summary>
        public bool Playing { get; private set; }

        public void LoadMovie(int layer, string url)
        {
            Text = string.Format("Layer {0}: {1}", layer, url);
            Playing = true;
            Invalidate();
        }

        public void Stop()
        {
            Playing = false;
            Invalidate();
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            string state = Playing ? (Loop ? "playing, looped" : "playing once") : "stopped";
            TextRenderer.DrawText(e.Graphics, Text + "\n" + state, Font, ClientRectangle, ForeColor);
        }
    }
}
