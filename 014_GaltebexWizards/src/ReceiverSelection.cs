/*
 * Offers a receiver choice as radio buttons whose Tag holds a receiver code. The checked button
 * copies its Tag into groupBox1.Tag, which WriteParmsToIniFile writes as MRECEIVER along with the
 * ICOM CIV address from the combo box.
 */
using System;
using System.Windows.Forms;
using Galtebex.Utilities;

namespace Galtebex.Wizards
{
    public partial class ReceiverSelection : BaseUC
    {
        // Receiver type codes
        private const int ICOMRX = 672;
        private const int AOR5000RX = 673;
        private const int AOR8600RX = 674;
        private const int ICOM1500  = 675;
        private const int AORSR2200 = 676;

        public ReceiverSelection()
        {
            InitializeComponent();
        }

        private void ReceiverSelection_Load(object sender, EventArgs e)
        {
            // Items are 1 to 223 in unpadded upper-case hex, so 10 is A and 223 is DF, and each
            // item's index is its value minus one.
            for (int i = 1; i < 224; i++)
            {
                icomAddrComboBox.Items.Add(i.ToString("X"));
            }
            // Index 73 preselects value 74, shown as 4A. Checking ICOM raises its handler, which
            // makes the address controls visible.
            icomAddrComboBox.SelectedIndex = 73;
            icomRadioBtn.Checked = true;
        }

        /// <summary>
        /// Unlike the other buttons' handler, this one copies its Tag on every change, checked or
        /// not, and shows the address controls only while checked.
        /// </summary>
        private void icomRadioBtn_CheckedChanged(object sender, EventArgs e)
        {
            icomLabel.Visible = icomRadioBtn.Checked;
            icomAddrComboBox.Visible = icomRadioBtn.Checked;
            this.groupBox1.Tag = icomRadioBtn.Tag;
        }

        /// <summary>
        /// Hiding the SR2200 button moves Other up into its slot at y 94; showing it puts both back
        /// in their designer positions.
        /// </summary>
        public bool SR2200Enabled
        {
            get
            {
                return this.sr2200RadioButton.Visible;
            }

            set
            {
                this.sr2200RadioButton.Visible = value;

                if (value)
                {
                    this.sr2200RadioButton.Location = new System.Drawing.Point(11, 94);
                    this.otherRadioButton.Location = new System.Drawing.Point(11, 113);
                }
                else
                {
                    this.otherRadioButton.Location = new System.Drawing.Point(11, 94);
                }
            }
        }

        private int ICOMAddress
        {
            get
            {
                // Reverses the item order from Load: index 73 gives 74.
                return icomAddrComboBox.SelectedIndex + 1;
            }
        }

        public override void WriteParmsToIniFile()
        {
            IniFile ini = OptionsDialog.CurrentIniFile;
            ini.Section = "Options";
            ini.SetVal("MRECEIVER", Convert.ToInt32(groupBox1.Tag));
            ini.SetVal("MICOMRECEIVERID", ICOMAddress);
        }

        private void RXRadioBtn_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked)
            {
                this.groupBox1.Tag = (sender as RadioButton).Tag;
            }
        }
    }
}
