/*
 * Offers three ways to start a mission: the caller reads DialogResult, and on Yes reads Tag to
 * tell fixed from mobile; on a first run the option to copy an existing mission is disabled.
 */
using System;
using System.Windows.Forms;

namespace Galtebex.ControlPoint
{
    public partial class NewMissionForm : Form
    {
        private bool firstRun;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="firstRun">if true, this is a first time run.</param>
        public NewMissionForm(bool firstRun)
        {
            InitializeComponent();
            this.firstRun = firstRun;
        }

        // event handlers

        private void blankMissionBtn_Click(object sender, EventArgs e)
        {
            // Both blank buttons return DialogResult.Yes, so Tag 1 marks a fixed site and Tag 2 a
            // mobile one.
            Tag = 1;
            Close();
        }

        private void blankMobileMission_Click(object sender, EventArgs e)
        {
            Tag = 2;
            Close();
        }

        // event handlers
        private void NewMissionForm_Load(object sender, EventArgs e)
        {
            if (firstRun)
                existingMissionBtn.Enabled = false;
            else
                existingMissionBtn.Enabled = true;
        }
    }
}
