/*
 * A fixed about dialog whose title and three-line label are filled after layout from the
 * application's product name, version and company.
 */
namespace Galtebex.ControlPoint
{
    using System.Windows.Forms;

    /// <summary>
    /// The about box: product, version and company, taken from the assembly.
    /// </summary>
    public class AboutControlPoint : Form
    {
        private Label aboutLabel;
        private Button okButton;

        public AboutControlPoint()
        {
            this.InitializeComponent();
            this.Text = "About " + Application.ProductName;
            // CR LF breaks put name, version and company on separate lines.
            this.aboutLabel.Text = Application.ProductName + "\r\nVersion " + Application.ProductVersion
                + "\r\n" + Application.CompanyName;
        }

        private void InitializeComponent()
        {
            this.aboutLabel = new Label();
            this.okButton = new Button();
            base.SuspendLayout();
            this.aboutLabel.Location = new System.Drawing.Point(12, 12);
            this.aboutLabel.Name = "aboutLabel";
            this.aboutLabel.Size = new System.Drawing.Size(248, 60);
            this.aboutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(98, 80);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            base.AcceptButton = this.okButton;
            base.ClientSize = new System.Drawing.Size(272, 115);
            base.Controls.Add(this.aboutLabel);
            base.Controls.Add(this.okButton);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "AboutControlPoint";
            base.StartPosition = FormStartPosition.CenterParent;
            base.ResumeLayout(false);
        }
    }
}
