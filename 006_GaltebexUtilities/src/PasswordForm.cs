/*
 * A change-password dialog built in code, with two masked boxes. OK first checks that the first
 * box is not empty and then that both boxes hold the same text. A failed check shows a red message
 * and leaves the form open. Only a passing check copies the text into the public password field
 * and closes with OK. Cancel or Escape closes with Cancel and leaves the field unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Galtebex.Utilities
{
    /// <summary>
    /// Asks for a new password twice. OK closes the form only when both entries match and are not
    /// empty; the new password is then in password.
    /// </summary>
    public class PasswordForm : Form
    {
        /// <summary>
        /// Null until an OK succeeds, so read it only after a DialogResult of OK.
        /// </summary>
        public string password;
        private TextBox passwordBox;
        private TextBox confirmBox;
        private Label messageLabel;

        public PasswordForm()
        {
            Label label1 = new Label();
            label1.Text = "New password:";
            label1.Location = new Point(12, 12);
            label1.AutoSize = true;
            passwordBox = new TextBox();
            passwordBox.PasswordChar = '*';
            passwordBox.Location = new Point(12, 30);
            passwordBox.Size = new Size(200, 20);
            Label label2 = new Label();
            label2.Text = "Confirm password:";
            label2.Location = new Point(12, 56);
            label2.AutoSize = true;
            confirmBox = new TextBox();
            confirmBox.PasswordChar = '*';
            confirmBox.Location = new Point(12, 74);
            confirmBox.Size = new Size(200, 20);
            messageLabel = new Label();
            messageLabel.Location = new Point(12, 100);
            messageLabel.Size = new Size(200, 16);
            messageLabel.ForeColor = Color.Red;
            Button okBtn = new Button();
            okBtn.Text = "OK";
            okBtn.Location = new Point(56, 122);
            // No DialogResult is set here, so only the handler can close the form with OK.
            okBtn.Click += new EventHandler(okBtn_Click);
            Button cancelBtn = new Button();
            cancelBtn.Text = "Cancel";
            cancelBtn.Location = new Point(137, 122);
            cancelBtn.DialogResult = DialogResult.Cancel;

            this.Controls.AddRange(new Control[] { label1, passwordBox, label2, confirmBox, messageLabel, okBtn, cancelBtn });
            this.AcceptButton = okBtn;
            this.CancelButton = cancelBtn;
            this.ClientSize = new Size(224, 154);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Change Password";
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            // Checked first, so two empty boxes report a missing password rather than passing as a
            // match.
            if (passwordBox.Text.Length == 0)
            {
                messageLabel.Text = "Please enter a password.";
            }
            else if (passwordBox.Text != confirmBox.Text)
            {
                // Only the confirmation is cleared. For example, "abc" against "abd" keeps "abc"
                // in the first box and asks for the second again.
                messageLabel.Text = "The passwords do not match.";
                confirmBox.Clear();
            }
            else
            {
                // The confirm box needs no emptiness test, because here it equals the non-empty
                // first box.
                password = passwordBox.Text;
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
