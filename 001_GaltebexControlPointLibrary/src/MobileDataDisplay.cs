/*
 * Shows the mobile unit's latest readings in one text block in an always-on-top tool window. Each
 * write-only property stores its value and rebuilds the whole label, so readings can arrive in any
 * order.
 */
using System.Drawing;
using System.Windows.Forms;
using Galtebex.GeoConversion;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// Shows what the mobile unit reports: its bearing, compass, declination, GPS heading, speed
	/// and position.
	/// </summary>
	public class MobileDataDisplay : System.Windows.Forms.Form
	{
		private Label dataLabel;
		private int bearing;
		private double compass;
		private double declination;
		private double gpsHeading;
		private double speed;
		private GeographicalLocation geoLocation;

		private void InitializeComponent()
		{
			this.dataLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// dataLabel
			// 
			this.dataLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.dataLabel.Name = "dataLabel";
			// 
			// MobileDataDisplay
			// 
			this.ClientSize = new System.Drawing.Size(240, 130);
			this.Controls.Add(this.dataLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "MobileDataDisplay";
			this.Text = "Mobile Data";
			this.TopMost = true;
			this.ResumeLayout(false);
		}

		public MobileDataDisplay()
		{
			InitializeComponent();
			// Paints zero defaults and an empty position before any reading arrives.
			UpdateDisplay();
		}

		public int Bearing
		{
			set { bearing = value; UpdateDisplay(); }
		}

		public double Compass
		{
			set { compass = value; UpdateDisplay(); }
		}

		public double Declination
		{
			set { declination = value; UpdateDisplay(); }
		}

		public double GPSHeading
		{
			set { gpsHeading = value; UpdateDisplay(); }
		}

		public double Speed
		{
			set { speed = value; UpdateDisplay(); }
		}

		public GeographicalLocation GeoLocation
		{
			set { geoLocation = value; UpdateDisplay(); }
		}

		private void UpdateDisplay()
		{
			// Tabs separate each name from its value. Every reading except bearing shows one
			// decimal, so a compass of 12.36 shows as "12.4". Position uses the format chosen in
			// OptionsDialog, and is blank while no location is set.
			dataLabel.Text = "Bearing\t" + bearing.ToString() +
				"\r\nCompass\t" + compass.ToString("0.0") +
				"\r\nDeclination\t" + declination.ToString("0.0") +
				"\r\nGPS Heading\t" + gpsHeading.ToString("0.0") +
				"\r\nSpeed\t" + speed.ToString("0.0") +
				"\r\nPosition\t" + (geoLocation == null ? "" : geoLocation.ToString(OptionsDialog.GeoFormat));
		}
	}
}
