/*
 * Edits a bearing in a borderless, topmost form that holds a single integer box limited to 0–359.
 * Callers place the form, set or read Bearing, and the form hides itself when Return is pressed,
 * capping the value at the maximum first.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Galtebex.NumTextLibrary;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// Summary description for SetBearingDialog.
	/// </summary>
	public class SetBearingDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private IntText bearingText;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.bearingText = new Galtebex.NumTextLibrary.IntText();
			this.SuspendLayout();
			// 
			// bearingText
			// 
			this.bearingText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.bearingText.IntMode = Galtebex.NumTextLibrary.IntText.INT_SIGN.POSITIVE_ONLY;
			this.bearingText.Location = new System.Drawing.Point(0, 0);
			this.bearingText.MaxValue = 359;
			this.bearingText.MinValue = 0;
			this.bearingText.Name = "bearingText";
			this.bearingText.Size = new System.Drawing.Size(35, 20);
			this.bearingText.TabIndex = 0;
			this.bearingText.Text = "0";
			this.bearingText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.bearingText.Value = 0;
			this.bearingText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.bearingText_KeyDown);
			// 
			// SetBearingDialog
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(35, 19);
			this.ControlBox = false;
			this.Controls.Add(this.bearingText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SetBearingDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "SetBearingDialog";
			this.TopMost = true;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public int Bearing
		{
			get { return bearingText.Value; }
			set { bearingText.Value = value; }
		}

		public SetBearingDialog()
		{
			InitializeComponent();
		}

		private void bearingText_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Return)
			{
				// Caps any value above 359 before the caller reads Bearing.
				if(bearingText.Value > bearingText.MaxValue)
					bearingText.Value = bearingText.MaxValue;
				// Hiding rather than closing leaves the form undisposed, so Bearing stays readable
				// and the form can be shown again.
				this.Hide();
			}
		}
	}
}
