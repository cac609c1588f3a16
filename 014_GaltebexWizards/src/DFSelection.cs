/*
 * Offers two radio buttons for how the direction finder is reached, with the COM-port button
 * checked at start, so SelectedDF reads 0 until the user picks the network. Each switch raises
 * DFChange once. Saving writes the current SelectedDF to MOBILEDFTYPE in the OPTIONS section,
 * after the base class has written its own values.
 */
using System;
using System.Windows.Forms;
using Galtebex.Utilities;

namespace Galtebex.Wizards
{
    /// <summary>
    /// First page of the mobile wizard: how the DF is reached. SelectedDF is the
    /// OptionsDialog.MobileDFType value: 0 is the DF on a COM port, 1 the MPT on the network.
    /// DFChange tells the wizard to swap the connection page that follows.
    /// </summary>
    public partial class DFSelection : BaseUC
    {
        /// <summary>
        /// Raised with this page as sender and the radio button's event args; with no subscriber a
        /// change is ignored.
        /// </summary>
        public event EventHandler DFChange;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.comPortRadioButton = new System.Windows.Forms.RadioButton();
            this.networkRadioButton = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 8);
            this.label1.Name = "label1";
            this.label1.Text = "How is the direction\r\nfinder connected?";
            // 
            // comPortRadioButton
            // 
            this.comPortRadioButton.AutoSize = true;
            this.comPortRadioButton.Checked = true;
            this.comPortRadioButton.Location = new System.Drawing.Point(23, 60);
            this.comPortRadioButton.Name = "comPortRadioButton";
            this.comPortRadioButton.TabIndex = 0;
            this.comPortRadioButton.TabStop = true;
            this.comPortRadioButton.Tag = "0";
            this.comPortRadioButton.Text = "DDF6002 on a COM port";
            this.comPortRadioButton.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // networkRadioButton
            // 
            this.networkRadioButton.AutoSize = true;
            this.networkRadioButton.Location = new System.Drawing.Point(23, 84);
            this.networkRadioButton.Name = "networkRadioButton";
            this.networkRadioButton.TabIndex = 1;
            this.networkRadioButton.Tag = "1";
            this.networkRadioButton.Text = "MPT on the network";
            this.networkRadioButton.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // DFSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.networkRadioButton);
            this.Controls.Add(this.comPortRadioButton);
            this.Controls.Add(this.label1);
            this.Name = "DFSelection";
            this.Size = new System.Drawing.Size(189, 220);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton comPortRadioButton;
        private System.Windows.Forms.RadioButton networkRadioButton;

        public DFSelection()
        {
            InitializeComponent();
        }

        public int SelectedDF
        {
            get
            {
                // Only the COM button is read, not the Tag strings: whenever it is unchecked the
                // value is 1.
                return comPortRadioButton.Checked ? 0 : 1;
            }
        }

        public override void WriteParmsToIniFile()
        {
            base.WriteParmsToIniFile();
            OptionsDialog.CurrentIniFile.Section = "OPTIONS";
            OptionsDialog.CurrentIniFile.SetVal("MOBILEDFTYPE", SelectedDF);
        }

        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Both buttons raise this; only the one that became checked reports the change.
            if ((sender as RadioButton).Checked && DFChange != null)
            {
                DFChange(this, e);
            }
        }
    }
}
