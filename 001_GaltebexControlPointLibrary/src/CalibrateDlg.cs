/*
 * Edits one site's DF calibration bearing: the constructor loads the site's current value into a
 * 0–359 box, and OK sends the entered value to the site.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Galtebex.NumTextLibrary;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// Sets a site's DF calibration bearing; OK sends it to the site.
	/// </summary>
	public class CalibrateDlg : System.Windows.Forms.Form
	{
		private LocalSite site;
		private Label bearingLabel;
		private IntText bearingText;
		private Button okButton;
		private Button cancelButton;

		private void InitializeComponent()
		{
			this.bearingLabel = new System.Windows.Forms.Label();
			this.bearingText = new Galtebex.NumTextLibrary.IntText();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// bearingLabel
			// 
			this.bearingLabel.Location = new System.Drawing.Point(12, 15);
			this.bearingLabel.Name = "bearingLabel";
			this.bearingLabel.Size = new System.Drawing.Size(100, 20);
			this.bearingLabel.Text = "Calibration Bearing";
			// 
			// bearingText
			// 
			this.bearingText.IntMode = Galtebex.NumTextLibrary.IntText.INT_SIGN.POSITIVE_ONLY;
			this.bearingText.Location = new System.Drawing.Point(120, 12);
			this.bearingText.MaxValue = 359;
			this.bearingText.MinValue = 0;
			this.bearingText.Name = "bearingText";
			this.bearingText.Size = new System.Drawing.Size(50, 20);
			this.bearingText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(12, 45);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(95, 45);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.Text = "Cancel";
			// 
			// CalibrateDlg
			// 
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(184, 80);
			this.Controls.Add(this.bearingLabel);
			this.Controls.Add(this.bearingText);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CalibrateDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public CalibrateDlg(LocalSite site)
		{
			InitializeComponent();
			this.site = site;
			this.Text = "Calibrate " + site.Name;
			bearingText.Value = site.df.dfSettings.calBearingValue;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// Only OK runs this, so Cancel or Escape leaves the site's bearing unchanged.
			site.SetDFCalBearing(bearingText.Value);
		}
	}
}
