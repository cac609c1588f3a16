/*
 * Runs a step-by-step dialog that shows one BaseUC page at a time in panel1, stepping through a
 * page list built in the constructor from the chosen configuration type. The Next and Previous
 * buttons keep the navigation state in their Tag values: the index of the page each would show,
 * with -1 on Next meaning Finish. Before every page change, and on Finish, the outgoing page
 * writes its values to OptionsDialog.CurrentIniFile. In mobile mode, a DFSelection change swaps
 * the page at index 1 and toggles the SR2200 choice on the receiver page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Galtebex.Utilities;

namespace Galtebex.Wizards
{
    public partial class ConfigurationWizard : Form
    {
        public enum CONFIGURATION_TYPE
        {
            FIXED,
            MOBILE
        }

        /// <summary>
        /// Ordered pages; the button Tags count positions in this list.
        /// </summary>
        List<BaseUC> controlsList;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        /// 
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.nextBtn = new System.Windows.Forms.Button();
            this.previousBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(192, 220);
            this.panel1.TabIndex = 0;
            // 
            // nextBtn
            // 
            this.nextBtn.Location = new System.Drawing.Point(99, 228);
            this.nextBtn.Name = "nextBtn";
            this.nextBtn.Size = new System.Drawing.Size(82, 23);
            this.nextBtn.TabIndex = 1;
            this.nextBtn.Tag = "1";
            this.nextBtn.Text = "Next>>";
            this.nextBtn.UseVisualStyleBackColor = true;
            this.nextBtn.Click += new System.EventHandler(this.nextBtn_Click);
            // 
            // previousBtn
            // 
            this.previousBtn.Enabled = false;
            this.previousBtn.Location = new System.Drawing.Point(8, 228);
            this.previousBtn.Name = "previousBtn";
            this.previousBtn.Size = new System.Drawing.Size(77, 23);
            this.previousBtn.TabIndex = 2;
            this.previousBtn.Tag = "-1";
            this.previousBtn.Text = "<<Previous";
            this.previousBtn.UseVisualStyleBackColor = true;
            this.previousBtn.Click += new System.EventHandler(this.previousBtn_Click);
            // 
            // ConfigurationWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(192, 259);
            this.Controls.Add(this.previousBtn);
            this.Controls.Add(this.nextBtn);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigurationWizard";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Mobile Configuration Wizard";
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Holds exactly one page at all times, and the click handlers treat Controls[0] as the
        /// current page.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button nextBtn;
        private System.Windows.Forms.Button previousBtn;

        public ConfigurationWizard(CONFIGURATION_TYPE type)
        {
            InitializeComponent();

            // controlsList is a list containing the BaseUC derived user controls.
            // Creating all controls up front makes sure there is no chance to lose user's input
            // when using back and next navigation.
            controlsList = new List<BaseUC>();
            switch (type)
            {
                case CONFIGURATION_TYPE.FIXED:
                    this.Text = "Fixed Configuration Wizard";
                    controlsList.Add(new MapSelection());
                    controlsList.Add(new ChannelEntry());
                    break;

                case CONFIGURATION_TYPE.MOBILE:
                    this.Text = "Mobile Configuration Wizard";
                    // Mobile mode records itself in the OPTIONS section and on OptionsDialog
                    // before any page is shown.
                    OptionsDialog.CurrentIniFile.Section = "OPTIONS";
                    OptionsDialog.CurrentIniFile.SetVal("CONFIGUREDASMOBILE", true);
                    OptionsDialog.ConfiguredAsMobile = true;

                    DFSelection dfSel = new DFSelection();
                    dfSel.DFChange += new EventHandler(dfSel_DFChange);

                    controlsList.Add(dfSel);
                    controlsList.Add(new ComPortSelection());
                    controlsList.Add(new ReceiverSelection());
                    controlsList.Add(new MapSelection());
                    controlsList.Add(new ChannelEntry());
                    break;
            }

            // Set first control
            panel1.Controls.Add(controlsList[0]);
        }

        /// <summary>
        /// Replaces the page at index 1 with a new ComPortSelection when SelectedDF is 0, otherwise
        /// with an IPSelect. It then casts index 2 to ReceiverSelection, so it depends on the
        /// mobile page order. The inserted page starts from its designer defaults.
        /// </summary>
        void dfSel_DFChange(object sender, EventArgs e)
        {
            DFSelection dfSel = (DFSelection)sender;
            controlsList.RemoveAt(1);

            if (dfSel.SelectedDF == 0) // Mobile system
            {
                controlsList.Insert(1, new ComPortSelection());
                ((ReceiverSelection)controlsList[2]).SR2200Enabled = false;
            }
            else
            {
                controlsList.Insert(1, new IPSelect());
                ((ReceiverSelection)controlsList[2]).SR2200Enabled = true;
            }
        }

        private void nextBtn_Click(object sender, EventArgs e)
        {
            // Trace with two pages: the form starts on page 0 with Tag 1. Next shows page 1, sets
            // Previous to 0 and, since 1+1 equals Count, becomes Finish with Tag -1. Finish then
            // saves page 1 and closes.
            int i = Convert.ToInt32(nextBtn.Tag);

            // Last button click
            if (i == -1)
            {
                (panel1.Controls[0] as BaseUC).WriteParmsToIniFile();
                Close();
                return;
            }
            else
            {
                previousBtn.Tag = i - 1;
                previousBtn.Enabled = true;
            }

            if (i + 1 == controlsList.Count)
            {
                nextBtn.Tag = -1;
                nextBtn.Text = "Finish";
            }
            else
            {
                nextBtn.Tag = i + 1;
                nextBtn.Enabled = true;
            }

            (panel1.Controls[0] as BaseUC).WriteParmsToIniFile();
            panel1.Controls.Remove(panel1.Controls[0]);
            panel1.Controls.Add(controlsList[i]);
        }

        private void previousBtn_Click(object sender, EventArgs e)
        {
            // Moves back to page i and points Next at i+1 and Previous at i-1. Reaching page 0
            // disables Previous, and a Finish label reverts to Next.
            int i = Convert.ToInt32(previousBtn.Tag);

            nextBtn.Tag = i + 1;
            previousBtn.Tag = i - 1;
            nextBtn.Text = "Next>>";

            if ((i - 1) < 0)
            {
                previousBtn.Enabled = false;
            }
            else
            {
                previousBtn.Enabled = true;
            }

            (panel1.Controls[0] as BaseUC).WriteParmsToIniFile();
            panel1.Controls.Remove(panel1.Controls[0]);
            panel1.Controls.Add(controlsList[i]);
        }
    }
}
