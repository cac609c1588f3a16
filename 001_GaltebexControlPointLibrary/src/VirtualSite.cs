/*
 * Models a site whose bearing is entered by hand rather than received. It is always connected and
 * movable, uses the network frequency and holds at most one bearing. Closing the SetBearingDialog
 * opened by PopupBearingText turns the entered value into a new bearingValue. While network
 * monitoring and data collection are both on, a one-second WinForms timer reports the current
 * bearing to DFNetworkMonitor. The constructor or StartBearingDataCollection creates that timer,
 * and EndBearingDataCollection and Dispose stop it.
 */
using System;
using Galtebex.Utilities;
using Galtebex.NetworkMessaging;
using System.Drawing;
using System.Windows.Forms;
using Galtebex.NetworkMonitoring;

namespace Galtebex.ControlPointLibrary
{
    public class VirtualSite:NetworkMonitoredSite
    {
        private SetBearingDialog bearingDialog;


		private System.Windows.Forms.Timer networkMonitoringTimer;

        public VirtualSite()
        {
            enabled   = true;
            visible   = true;
            color     = OptionsDialog.VirtualSiteColor;
            IsMovable = true;
            this.Name = "Virtual Site";
            Status    = SiteStatus.CONNECTED;

            bearingDialog = new SetBearingDialog();
            bearingDialog.VisibleChanged+=new EventHandler(bearingDialog_VisibleChanged);
            // Enlarges the base size by 20 percent plus one pixel: 22 becomes 27, since 26.4
            // truncates to 26 and 1 is added.
            size = new Size((int)(1.2 * size.Width) + 1, (int)(1.2 * size.Height) + 1);
			if(OptionsDialog.DataCollectionRunning)
			{
				MakeNetworkMonitoringTimer();
			}
        }

		/// <summary>
		/// Nothing is sent until a bearing has been set.
		/// </summary>
		private void networkMonitoringTimer_Tick(object sender, EventArgs e)
		{
			if(bearing != null)
			{
				DFNetworkMonitor.SendNetworkMonitoringMessage(NetworkMessages.MakeBearingMessage(
					Name, bearing.Value, bearing.SMeterReading, location, Frequency, siteNum));
			}
		}

		public override void StartBearingDataCollection()
		{
			base.StartBearingDataCollection();
			MakeNetworkMonitoringTimer();
		}

		private void MakeNetworkMonitoringTimer()
		{
			// Both options must be on. Otherwise no timer is made and the field keeps its earlier
			// value.
			if(OptionsDialog.NetworkMonitoringEnabled && OptionsDialog.DataCollectionRunning)
			{
				networkMonitoringTimer = new System.Windows.Forms.Timer();
				networkMonitoringTimer.Interval = 1000;
				networkMonitoringTimer.Tick += new EventHandler(networkMonitoringTimer_Tick);
				networkMonitoringTimer.Start();
			}
		}

		public override void EndBearingDataCollection()
		{
			base.EndBearingDataCollection();
			if(networkMonitoringTimer != null)
			{
				networkMonitoringTimer.Stop();
				networkMonitoringTimer.Dispose();
			}
		}

		public override Bearing bearing
		{
			get
			{
				// The site keeps one bearing at index 0. The getter returns null when none is set.
				if(SiteBearingList.Count > 0)
				{
					return SiteBearingList[0];
				}
				return null;
			}
			set
			{
				// value must not be null. It is restyled with this site's colour and line width,
				// replaces any existing bearing, and then BearingChanged listeners are notified.
				value.Display.color = this.color;
				value.Display.lineWidth = this.bearingLineWidth;
				if(SiteBearingList.Count == 0)
				{
					SiteBearingList.Add(value);
				}
				else
				{
					SiteBearingList[0] = value;
				}
				OnBearingChanged(new BearingEvtArgs(value));
			}
		}

        void bearingDialog_VisibleChanged(object sender, EventArgs e)
        {
            if (!bearingDialog.Visible)
            {
                // The event fires on both show and hide, and only hiding commits the dialog's
                // bearing, with a constant S-meter reading of 9.
                bearingValue = new BearingUpdate(bearingDialog.Bearing, 9);
            }
        }
        public override void Dispose()
        {
			if(networkMonitoringTimer != null)
			{
				networkMonitoringTimer.Stop();
				networkMonitoringTimer.Dispose();
			}
            bearingDialog.Close();
            bearingDialog.Dispose();
            base.Dispose();
        }

        public override double Frequency
        {
            get
            {
                // Always reports the network frequency, and the setter ignores any assignment.
                return OptionsDialog.NetworkFrequency;
            }
            set
            {
            }
        }

        public override void PaintSite(Graphics graphics, Point pLoc)
        {
            if(visible)
            {
                Font f = new Font("Arial", 10);
                SizeF sz = new SizeF();
                sz = graphics.MeasureString("V", f);

                fSize = sz.ToSize();
                // Height is the measured "V" height plus 3, and width is taken from the current
                // size.Height, both before the base class paints.
                fSize.Height += 3;
                fSize.Width = size.Height;

                base.PaintSite(graphics, pLoc);

                Rectangle r = new Rectangle(pLoc - new Size(size.Width /2, size.Height / 2), size);
                // The letter colour is the inverse of the site colour, for example black on a
                // white site.
                SolidBrush b = new SolidBrush(Color.FromArgb(~color.R & 0xff, ~color.G & 0xff, ~color.B & 0xff));

                PointF p = new PointF((float)(r.Left + 2), (float)(r.Top + 2));
                graphics.DrawString("V", f, b, p);
                b.Dispose();
                f.Dispose();
            }
        }

        public void PopupBearingText(Point p)
        {
            bearingDialog.Location = p;
            bearingDialog.Show();
            bearingDialog.BringToFront();
            // The size is set after Show, giving a fixed 35 by 19 dialog.
            bearingDialog.Height = 19;
            bearingDialog.Width = 35;
        }
    }
}
