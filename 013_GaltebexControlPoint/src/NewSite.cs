/*
 * Collects a name and a communication type for a new site in a modal dialog. Callers can prefill
 * the dialog through the SiteName and siteComType setters and read the same properties after it
 * closes. Closing with OK is vetoed until a name is typed and a type is chosen. Modem and direct
 * serial are enabled only when OptionsDialog.AvailableCOMPorts has entries.
 */
using System;
using System.Windows.Forms;
using Galtebex.Utilities;

namespace Galtebex.ControlPoint
{
    public partial class NewSite : Form
    {
        public NewSite()
        {
            InitializeComponent();
            // Enter presses the Ok button, whose DialogResult is OK, so it goes through the checks
            // in NewSite_FormClosing.
            AcceptButton = button1;
            ActiveControl = this.SiteNameText;
        }

        public string SiteName
        {
            get { return SiteNameText.Text; }
            set { SiteNameText.Text = value; }
        }

        public SiteType.ComType siteComType
        {
            get
            {
                // With no button checked this falls through to UDP; the OK check in
                // NewSite_FormClosing keeps that case from being accepted.
                if (PolledBtn.Checked)
                    return SiteType.ComType.POLLED;
                else if (DSBtn.Checked)
                    return SiteType.ComType.LOCALCOM;
                else if (ModemBtn.Checked)
                    return SiteType.ComType.MODEM;
                else if (TCPBtn.Checked)
                    return SiteType.ComType.TCP;
                else
                    return SiteType.ComType.UDP;
            }
            set
            {
                // Checking one radio button clears the others in the group box; a value outside
                // these five cases leaves the selection as it was.
                switch (value)
                {
                    case SiteType.ComType.POLLED:
                        PolledBtn.Checked = true;
                        break;

                    case SiteType.ComType.LOCALCOM:
                        DSBtn.Checked = true;
                        break;

                    case SiteType.ComType.MODEM:
                        ModemBtn.Checked = true;
                        break;

                    case SiteType.ComType.TCP:
                        TCPBtn.Checked = true;
                        break;

                    case SiteType.ComType.UDP:
                        UDPBtn.Checked = true;
                        break;
                }
            }
        }

        private void NewSite_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel closes without checks. Both checks run, so an empty name with no type shows
            // two messages.
            if (DialogResult == DialogResult.OK)
            {
                if (SiteNameText.Text.Length == 0)
                {
                    MessageBox.Show("You must specify a name.", "New Site Error");
                    e.Cancel = true;
                }

                if (!PolledBtn.Checked && !DSBtn.Checked && !ModemBtn.Checked && !TCPBtn.Checked && !UDPBtn.Checked)
                {
                    MessageBox.Show("You must select a site type.", "New Site Error");
                    e.Cancel = true;
                }
            }
        }

        private void NewSite_Load(object sender, EventArgs e)
        {
            if (OptionsDialog.AvailableCOMPorts.Length > 0)
            {
                ModemBtn.Enabled = true;
                DSBtn.Enabled = true;
            }
            else
            {
                ModemBtn.Enabled = false;
                DSBtn.Enabled = false;
            }
        }
    }
}
