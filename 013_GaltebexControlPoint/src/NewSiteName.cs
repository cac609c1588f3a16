/*
 * A borderless, topmost text box with no taskbar entry, which its caller positions by hand because
 * StartPosition is Manual. Pressing Enter raises NameEntered, and SiteName reads or presets the
 * text.
 */
namespace Galtebex.ControlPoint
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// A borderless one-line editor laid over a site's tab. The caller places and sizes it;
    /// Enter raises NameEntered and the caller then reads SiteName and closes it.
    /// </summary>
    public class NewSiteName : Form
    {
        private TextBox nameTextBox;

        public event EventHandler NameEntered;

        public NewSiteName()
        {
            this.InitializeComponent();
        }

        public string SiteName
        {
            get { return this.nameTextBox.Text; }
            set { this.nameTextBox.Text = value; }
        }

        private void InitializeComponent()
        {
            this.nameTextBox = new TextBox();
            base.SuspendLayout();
            this.nameTextBox.Dock = DockStyle.Fill;
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.TabIndex = 0;
            this.nameTextBox.KeyDown += new KeyEventHandler(this.nameTextBox_KeyDown);
            base.ClientSize = new System.Drawing.Size(120, 20);
            base.Controls.Add(this.nameTextBox);
            base.FormBorderStyle = FormBorderStyle.None;
            base.Name = "NewSiteName";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.Manual;
            base.TopMost = true;
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void nameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Return) && (this.NameEntered != null))
            {
                // Marked as handled so the Enter key goes no further; with no subscriber, Enter is
                // ignored.
                e.SuppressKeyPress = true;
                this.NameEntered(this, EventArgs.Empty);
            }
        }
    }
}
