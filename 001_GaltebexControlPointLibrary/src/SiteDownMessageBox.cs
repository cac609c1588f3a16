/*
 * A fixed, topmost dialog showing the given text, whose two buttons close it with OK or Cancel;
 * Enter and Escape choose the same results.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// Tells the operator that a site stopped answering. OK means the site is to be disabled;
	/// Cancel keeps it and lets the alarm repeat.
	/// </summary>
	public class SiteDownMessageBox : System.Windows.Forms.Form
	{
		private Label messageLabel;
		private Button okButton;
		private Button cancelButton;

		private void InitializeComponent()
		{
			this.messageLabel = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// messageLabel
			// 
			this.messageLabel.Location = new System.Drawing.Point(12, 12);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(290, 40);
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(62, 60);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(90, 23);
			this.okButton.Text = "Disable Site";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(162, 60);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(90, 23);
			this.cancelButton.Text = "Keep Site";
			// 
			// SiteDownMessageBox
			// 
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(314, 95);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SiteDownMessageBox";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Site Down";
			this.TopMost = true;
			this.ResumeLayout(false);
		}

		public SiteDownMessageBox(string message)
		{
			// Must run first, since it creates the label set on the next line.
			InitializeComponent();
			messageLabel.Text = message;
		}
	}
}
