/*
 * A dialog that lists the given names in a list box and keeps Connect disabled until an item is
 * selected. Connect closes with OK and Cancel with Cancel. SelectedConnection reads the list's
 * current selection, so it names the chosen entry after an OK result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Galtebex.Utilities
{
    /// <summary>
    /// Lets the user pick one of several dial-up (RAS) phonebook entries. OK is enabled once an
    /// entry is selected; the choice is then in SelectedConnection.
    /// </summary>
    public class RASSelectionDlg : Form
    {
        private ListBox connectionList;
        private Button okBtn;

        public RASSelectionDlg(string[] names)
        {
            Label label = new Label();
            label.Text = "Select the dial-up connection:";
            label.Location = new Point(12, 12);
            label.AutoSize = true;
            connectionList = new ListBox();
            connectionList.Location = new Point(12, 32);
            connectionList.Size = new Size(200, 95);
            // Items keep the given order, and none is preselected, so the index starts at -1.
            connectionList.Items.AddRange(names);
            connectionList.SelectedIndexChanged += new EventHandler(connectionList_SelectedIndexChanged);
            okBtn = new Button();
            okBtn.Text = "Connect";
            okBtn.Location = new Point(56, 135);
            // Starts disabled so the form cannot close with OK before an entry is chosen.
            okBtn.Enabled = false;
            okBtn.DialogResult = DialogResult.OK;
            Button cancelBtn = new Button();
            cancelBtn.Text = "Cancel";
            cancelBtn.Location = new Point(137, 135);
            cancelBtn.DialogResult = DialogResult.Cancel;

            this.Controls.AddRange(new Control[] { label, connectionList, okBtn, cancelBtn });
            this.AcceptButton = okBtn;
            this.CancelButton = cancelBtn;
            this.ClientSize = new Size(224, 170);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Dial-up Connection";
        }

        public string SelectedConnection
        {
            // Null when nothing is selected.
            get { return connectionList.SelectedItem as string; }
        }

        private void connectionList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Re-evaluated on every selection change, so clearing the selection disables Connect
            // again.
            okBtn.Enabled = connectionList.SelectedIndex >= 0;
        }
    }
}
