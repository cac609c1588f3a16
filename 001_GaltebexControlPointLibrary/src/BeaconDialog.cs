/*
 * Collects a beacon's name and frequency: when shown with ShowDialog, OK or Enter closes it with
 * DialogResult.OK, and the caller then reads BeaconName and BeaconFrequency.
 */
using System.Drawing;
using System.Windows.Forms;
using Galtebex.NumTextLibrary;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// Asks for the name and frequency (MHz) of a beacon placed on the map.
	/// </summary>
	public class BeaconDialog : System.Windows.Forms.Form
	{
		private Label nameLabel;
		private TextBox nameText;
		private Label frequencyLabel;
		private FloatText frequencyText;
		private Button okButton;
		private Button cancelButton;

		private void InitializeComponent()
		{
			this.nameLabel = new System.Windows.Forms.Label();
			this.nameText = new System.Windows.Forms.TextBox();
			this.frequencyLabel = new System.Windows.Forms.Label();
			this.frequencyText = new Galtebex.NumTextLibrary.FloatText();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// nameLabel
			// 
			this.nameLabel.Location = new System.Drawing.Point(12, 15);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(90, 20);
			this.nameLabel.Text = "Name";
			// 
			// nameText
			// 
			this.nameText.Location = new System.Drawing.Point(110, 12);
			this.nameText.Name = "nameText";
			this.nameText.Size = new System.Drawing.Size(120, 20);
			this.nameText.Text = "Beacon";
			// 
			// frequencyLabel
			// 
			this.frequencyLabel.Location = new System.Drawing.Point(12, 41);
			this.frequencyLabel.Name = "frequencyLabel";
			this.frequencyLabel.Size = new System.Drawing.Size(90, 20);
			this.frequencyLabel.Text = "Frequency (MHz)";
			// 
			// frequencyText
			// 
			this.frequencyText.Location = new System.Drawing.Point(110, 38);
			this.frequencyText.Name = "frequencyText";
			this.frequencyText.Size = new System.Drawing.Size(120, 20);
			this.frequencyText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(40, 70);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(125, 70);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.Text = "Cancel";
			// 
			// BeaconDialog
			// 
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(242, 105);
			this.Controls.Add(this.nameLabel);
			this.Controls.Add(this.nameText);
			this.Controls.Add(this.frequencyLabel);
			this.Controls.Add(this.frequencyText);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BeaconDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Beacon";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public BeaconDialog()
		{
			InitializeComponent();
		}

		public string BeaconName
		{
			// Starts as "Beacon" if the operator leaves it unchanged.
			get { return nameText.Text; }
		}

		public double BeaconFrequency
		{
			get { return frequencyText.Value; }
		}
	}
}
