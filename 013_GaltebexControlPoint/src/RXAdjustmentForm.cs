/*
 * Shows a receiver window with one tab per enabled fixed site and an optional tab for the mobile
 * site's receiver. Each tab holds an RXTabPageControl. Its squelch and volume events go to two
 * handlers that write the value to the site carried in the event. The mobile tab is labelled by
 * receiver type, and one type has its volume slider hidden.
 */
namespace Galtebex.ControlPoint
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Galtebex.ControlPointLibrary;

    public class RXAdjustmentForm : Form
    {
        private IContainer components;
        private List<LocalSite> siteList;
        private TabControl siteRXTabControl;

        /// <summary>
        /// Every page's control subscribes to the same two handlers; the site travels in the event
        /// args, so the handlers do not need to know which tab raised the event.
        /// </summary>
        public RXAdjustmentForm(SiteList<LocalSite> sites, LocalActiveMobileSite mobileSite)
        {
            this.InitializeComponent();
            this.siteList = new List<LocalSite>();
            foreach (LocalSite site in sites)
            {
                // A disabled site gets no tab.
                if (site.Enabled)
                {
                    TabPage page = new TabPage();
                    RXTabPageControl control = new RXTabPageControl(site);
                    control.SquelchChanged += new RXTabPageControl.RXAdjustEventHandler(this.rxTabPageCtl_SquelchChanged);
                    control.VolumeChanged += new RXTabPageControl.RXAdjustEventHandler(this.rxTabPageCtl_VolumeChanged);
                    page.Controls.Add(control);
                    page.Text = site.Name;
                    this.siteRXTabControl.TabPages.Add(page);
                }
            }
            if ((mobileSite != null) && mobileSite.Enabled)
            {
                TabPage page2 = new TabPage();
                RXTabPageControl control2 = new RXTabPageControl(mobileSite);
                control2.SquelchChanged += new RXTabPageControl.RXAdjustEventHandler(this.rxTabPageCtl_SquelchChanged);
                control2.VolumeChanged += new RXTabPageControl.RXAdjustEventHandler(this.rxTabPageCtl_VolumeChanged);
                page2.Controls.Add(control2);
                // A receiver type not listed here leaves the tab text empty, because a new TabPage
                // starts with empty text.
                switch (mobileSite.rx.RxType)
                {
                    case Receiver.RXTYPE.ICOM:
                        page2.Text = "ICOM";
                        break;

                    case Receiver.RXTYPE.AOR5000:
                        page2.Text = "AOR 5000";
                        break;

                    case Receiver.RXTYPE.AOR8600:
                        page2.Text = "AOR 8600";
                        // For this receiver type, only squelch can be adjusted from the tab.
                        control2.VolumeEnabled = false;
                        break;

                    case Receiver.RXTYPE.SR2200:
                        page2.Text = "AOR SR2200";
                        break;
                }
                this.siteRXTabControl.TabPages.Add(page2);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.siteRXTabControl = new TabControl();
            base.SuspendLayout();
            this.siteRXTabControl.Dock = DockStyle.Fill;
            this.siteRXTabControl.Location = new System.Drawing.Point(0, 0);
            this.siteRXTabControl.Name = "siteRXTabControl";
            this.siteRXTabControl.SelectedIndex = 0;
            this.siteRXTabControl.Size = new System.Drawing.Size(0x67, 180);
            this.siteRXTabControl.TabIndex = 0;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(0x67, 180);
            base.Controls.Add(this.siteRXTabControl);
            base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            base.Name = "RXAdjustmentForm";
            this.Text = "Receiver";
            base.TopMost = true;
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Writes the slider value straight to that site's squelch; the value range is 0 to 255,
        /// set by the slider's maximum.
        /// </summary>
        private void rxTabPageCtl_SquelchChanged(object sender, RXAdjustEventArgs r)
        {
            r.Site.RXSquelch = r.Value;
        }

        /// <summary>
        /// Same as the squelch handler, but sets the site's volume.
        /// </summary>
        private void rxTabPageCtl_VolumeChanged(object sender, RXAdjustEventArgs r)
        {
            r.Site.RXVolume = r.Value;
        }
    }
}
