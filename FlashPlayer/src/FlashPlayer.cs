/*
 * Hosts a Shockwave Flash ActiveX control that fills this WinForms user control, loads movies by
 * URL with looping turned off, and stops and disposes the Flash control when this control is
 * disposed.
 */
using System;
using System.Windows.Forms;

namespace FlashPlayer
{
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;

    public class FlashPlayer : UserControl
    {
        private IContainer components;
        private AxShockwaveFlashObjects.AxShockwaveFlash m_player;

        public FlashPlayer()
        {
            this.InitializeComponent();
            // Any error from stopping or disposing the ActiveX control is swallowed, so disposal
            // still completes.
            this.Disposed += (object sender, EventArgs e) =>
            {
                try
                {
                    this.m_player.Stop();
                    this.m_player.Dispose();
                }
                catch
                {
                }
            };
        }

        public void LoadMovie(string url)
        {
            this.m_player.LoadMovie(0, url);
            this.m_player.Loop = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The Flash control's saved ActiveX state is restored from resources between BeginInit and
        /// EndInit.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FlashPlayer));
            this.m_player = new AxShockwaveFlashObjects.AxShockwaveFlash();
            ((ISupportInitialize)this.m_player).BeginInit();
            this.SuspendLayout();

            this.m_player.Dock = DockStyle.Fill;
            this.m_player.Enabled = true;
            this.m_player.Location = new System.Drawing.Point(0, 0);
            this.m_player.Name = "m_player";
            this.m_player.OcxState = (System.Windows.Forms.AxHost.State)resources.GetObject("m_player.OcxState");
            this.m_player.Size = new System.Drawing.Size(150, 150);
            this.m_player.TabIndex = 0;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_player);
            this.Name = "FlashPlayer";
            ((ISupportInitialize)this.m_player).EndInit();
            this.ResumeLayout(false);
        }
    }
}
