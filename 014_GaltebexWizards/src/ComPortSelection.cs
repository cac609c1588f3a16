/*
 * Lists the serial port names this computer reports in a drop-down that only accepts listed
 * entries, and selects the first one when there is any. When the wizard saves, the base class
 * writes its values first, then the chosen port name is stored under MOBILECOMPORT in the OPTIONS
 * section of the current ini file.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using Galtebex.Utilities;

namespace Galtebex.Wizards
{
    /// <summary>
    /// Mobile wizard page for a DF on a COM port: picks the port from those this computer has.
    /// </summary>
    public partial class ComPortSelection : BaseUC
    {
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
            this.comPortComboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 8);
            this.label1.Name = "label1";
            this.label1.Text = "Select the COM port of\r\nthe direction finder";
            // 
            // comPortComboBox
            // 
            this.comPortComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comPortComboBox.Location = new System.Drawing.Point(23, 60);
            this.comPortComboBox.Name = "comPortComboBox";
            this.comPortComboBox.Size = new System.Drawing.Size(140, 21);
            this.comPortComboBox.TabIndex = 0;
            // 
            // ComPortSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comPortComboBox);
            this.Controls.Add(this.label1);
            this.Name = "ComPortSelection";
            this.Size = new System.Drawing.Size(189, 220);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comPortComboBox;

        public ComPortSelection()
        {
            InitializeComponent();
            // Selecting index 0 means that whenever at least one port exists, SelectedItem is set
            // and a save always writes a port.
            comPortComboBox.Items.AddRange(SerialPort.GetPortNames());
            if (comPortComboBox.Items.Count > 0)
            {
                comPortComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// With no port on this computer nothing is written, and LoadOptions keeps its default.
        /// </summary>
        public override void WriteParmsToIniFile()
        {
            base.WriteParmsToIniFile();
            if (comPortComboBox.SelectedItem != null)
            {
                OptionsDialog.CurrentIniFile.Section = "OPTIONS";
                // Every item comes from GetPortNames, so the cast always yields a string.
                OptionsDialog.CurrentIniFile.SetVal("MOBILECOMPORT", comPortComboBox.SelectedItem as string);
            }
        }
    }
}
