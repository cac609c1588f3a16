/*
 * A password dialog built in code. OK compares the typed text with the string given to the
 * constructor. Only on an exact match does it set a static flag and close with OK; on a mismatch
 * it shows a red message, clears the box and refocuses it. Because the flag is static and never
 * cleared in this class, one correct entry holds for every later instance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Galtebex.Utilities
{
    /// <summary>
    /// Asks for the administrator password. OK closes the form only when the typed text equals
    /// the password it was given; a wrong entry keeps it open. A right entry is remembered for the
    /// rest of the program in PasswordEntered, so the Admin*Enabled checks stop asking.
    /// </summary>
    public class PasswordEntryForm : Form
    {
        /// <summary>
        /// Shared by all instances and only ever set to true.
        /// </summary>
        private static bool passwordEntered;
        private string expectedPassword;
        private TextBox passwordBox;
        private Label messageLabel;

        public static bool PasswordEntered
        {
            get { return passwordEntered; }
        }

        public PasswordEntryForm(string expectedPwd)
        {
            expectedPassword = expectedPwd;

            Label label = new Label();
            label.Text = "Administrator password:";
            label.Location = new Point(12, 12);
            label.AutoSize = true;
            passwordBox = new TextBox();
            passwordBox.PasswordChar = '*';
            passwordBox.Location = new Point(12, 32);
            passwordBox.Size = new Size(200, 20);
            messageLabel = new Label();
            messageLabel.Location = new Point(12, 58);
            messageLabel.Size = new Size(200, 16);
            messageLabel.ForeColor = Color.Red;
            Button okBtn = new Button();
            okBtn.Text = "OK";
            okBtn.Location = new Point(56, 80);
            // OK has no DialogResult of its own, so the form stays open unless the handler sets
            // one; Enter runs the same handler through AcceptButton.
            okBtn.Click += new EventHandler(okBtn_Click);
            Button cancelBtn = new Button();
            cancelBtn.Text = "Cancel";
            cancelBtn.Location = new Point(137, 80);
            // Closes with Cancel and leaves the static flag unchanged.
            cancelBtn.DialogResult = DialogResult.Cancel;

            this.Controls.AddRange(new Control[] { label, passwordBox, messageLabel, okBtn, cancelBtn });
            this.AcceptButton = okBtn;
            this.CancelButton = cancelBtn;
            this.ClientSize = new Size(224, 112);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Password";
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            // Ordinal, case-sensitive comparison of the whole text.
            if (passwordBox.Text == expectedPassword)
            {
                passwordEntered = true;
                // On a form shown with ShowDialog, setting DialogResult closes it.
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                messageLabel.Text = "Invalid password. Try again.";
                passwordBox.Clear();
                passwordBox.Focus();
            }
        }
    }
}
