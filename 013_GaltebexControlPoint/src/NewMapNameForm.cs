/*
 * A dialog that asks for a map name. OK and Cancel close it through their DialogResult, Enter and
 * Esc press them, and MapName returns the text box contents afterward.
 */
namespace Galtebex.ControlPoint
{
    using System.Windows.Forms;

    /// <summary>
    /// Asks for the name of a new ArcGIS map; OK returns DialogResult.OK.
    /// </summary>
    public class NewMapNameForm : Form
    {
        private Label nameLabel;
        private TextBox nameTextBox;
        private Button okButton;
        private Button cancelButton;

        public NewMapNameForm()
        {
            this.InitializeComponent();
        }

        public string MapName
        {
            get { return this.nameTextBox.Text; }
        }

        private void InitializeComponent()
        {
            this.nameLabel = new Label();
            this.nameTextBox = new TextBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            base.SuspendLayout();
            this.nameLabel.AutoSize = true;
            this.nameLabel.Location = new System.Drawing.Point(12, 15);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Text = "Map Name";
            this.nameTextBox.Location = new System.Drawing.Point(80, 12);
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(180, 20);
            this.nameTextBox.TabIndex = 0;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(104, 44);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(185, 44);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            base.AcceptButton = this.okButton;
            base.CancelButton = this.cancelButton;
            base.ClientSize = new System.Drawing.Size(272, 79);
            base.Controls.Add(this.nameLabel);
            base.Controls.Add(this.nameTextBox);
            base.Controls.Add(this.okButton);
            base.Controls.Add(this.cancelButton);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "NewMapNameForm";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "New Map";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
