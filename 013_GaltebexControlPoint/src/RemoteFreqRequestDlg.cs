using System;
using System.Windows.Forms;

namespace Galtebex.ControlPoint
{
    /// <summary>
    /// Small dialog box to ask for a remote frequency change
    /// </summary>
    public partial class RemoteFreqRequestDlg : Form
    {
        /// <summary>
        /// This stays false unless Accept is clicked, so closing the window any other way counts as
        /// a rejection.
        /// </summary>
        public bool accepted;
        /// <summary>
        /// Only MessageText sets what the dialog shows; this value is kept here for the caller to
        /// read back.
        /// </summary>
        public double frequency;

        /// <summary>
        /// Constructor for this dialog.
        /// </summary>
        /// <param name="freq"></param>
        public RemoteFreqRequestDlg(double freq)
        {
            InitializeComponent();
            frequency = freq;
        }

        /// <summary>
        /// Sets the message text string
        /// </summary>
        public string MessageText
        {
            set
            {
                msgText.Text = value;
            }
        }


        private void AcceptBtn_Click(object sender, EventArgs e)
        {
            accepted = true;
            Close();
        }

        private void RejectBtn_Click(object sender, EventArgs e)
        {
            accepted = false;
            Close();
        }
    }
}
