using System.Windows.Forms;
using System.Drawing;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// Provies a class that is a site with a status label associated with the site.
	/// </summary>
	public class StatusedSite : NetworkMonitoredSite
	{
		/// <summary>
		/// Create a site for which the status label is displayed outside the
		/// ControlPointForm window.  (No status label on ControlPointForm.)
		/// </summary>
		public StatusedSite ()
			: base () { }

		public StatusedSite ( StatusedSite cSite )
			: base ( cSite )
		{
		}

		public override void Dispose ()
		{
			if ( statusLabel != null )
			{
				// The label is disposed here but not removed from the status strip, and the field
				// keeps the reference.
				statusLabel.Dispose ();
			}
			base.Dispose ();
		}

		public ToolStripStatusLabel statusLabel;

		public override Color color
		{
			get
			{
				return base.color;
			}
			set
			{
				base.color = value;
				if ( statusLabel != null )
				{
					statusLabel.BackColor = value;
					// The text colour is the RGB inverse of the background, so it stays readable
					// on any site colour.
					statusLabel.ForeColor = Color.FromArgb ( ~color.R & 0xFF , ~color.G & 0xFF , ~color.B & 0xFF );
				}
			}
		}

		/// <summary>
		/// Called when the main form opens a new bearing log, and needs to stop current bearing collection at the site.
		/// </summary>
		public override void EndBearingDataCollection ()
		{
			if ( statusLabel != null )
			{
				statusLabel.Visible = false;
			}
			base.EndBearingDataCollection ();
		}

		public void SetStatusLabel ( StatusStrip statusStrip )
		{
			// The label is created and added to the strip only on the first call. Later calls only
			// refresh its text.
			if ( statusLabel == null )
			{
				statusLabel = new ToolStripStatusLabel ();
				statusLabel.BackColor = color;
				statusLabel.ForeColor = Color.FromArgb ( ~color.R & 0xFF , ~color.G & 0xFF , ~color.B & 0xFF );
				statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				statusLabel.AutoSize = true;
				statusLabel.ToolTipText = Name;
				statusLabel.Visible = false;
				statusLabel.BorderStyle = Border3DStyle.Sunken;
				statusLabel.BorderSides = ToolStripStatusLabelBorderSides.All;
				statusStrip.Items.Add ( statusLabel );
			}
			UpdateStatusLabel ();
		}

		protected void UpdateStatusLabel ()
		{
			// This assumes statusLabel is already set, which SetStatusLabel guarantees. A negative
			// bearing means no bearing, so the label is hidden.
			if ( bearingValue.bearing >= 0 )
			{
				statusLabel.Visible = true;
				statusLabel.Text = " " + bearingValue.bearing.ToString () +
					" S" + bearingValue.sMeter.ToString () + " ";
			}
			else
			{
				statusLabel.Visible = false;
			}
		}

		public override void RemoveBearings ()
		{
			base.RemoveBearings ();
			if ( statusLabel != null )
			{
				statusLabel.Text = "";
				statusLabel.Visible = false;
			}
		}
	}
}
