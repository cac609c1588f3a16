namespace Galtebex.Wizards
{
  partial class ReceiverSelection
  {
      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
          if (disposing && (components != null))
          {
              components.Dispose();
          }
          base.Dispose(disposing);
      }

      #region Component Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.sr2200RadioButton = new System.Windows.Forms.RadioButton();
            this.otherRadioButton = new System.Windows.Forms.RadioButton();
            this.pcr1500 = new System.Windows.Forms.RadioButton();
            this.aor8600RadioBtn = new System.Windows.Forms.RadioButton();
            this.aor5000RadioBtn = new System.Windows.Forms.RadioButton();
            this.icomRadioBtn = new System.Windows.Forms.RadioButton();
            this.icomAddrComboBox = new System.Windows.Forms.ComboBox();
            this.icomLabel = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(140, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "What receiver are you using";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.sr2200RadioButton);
            this.groupBox1.Controls.Add(this.otherRadioButton);
            this.groupBox1.Controls.Add(this.pcr1500);
            this.groupBox1.Controls.Add(this.aor8600RadioBtn);
            this.groupBox1.Controls.Add(this.aor5000RadioBtn);
            this.groupBox1.Controls.Add(this.icomRadioBtn);
            this.groupBox1.Location = new System.Drawing.Point(34, 26);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(105, 140);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Tag = "672";
            this.groupBox1.Text = "Receiver";
            // 
            // sr2200RadioButton
            // 
            this.sr2200RadioButton.AutoSize = true;
            this.sr2200RadioButton.Location = new System.Drawing.Point(11, 94);
            this.sr2200RadioButton.Name = "sr2200RadioButton";
            this.sr2200RadioButton.Size = new System.Drawing.Size(90, 17);
            this.sr2200RadioButton.TabIndex = 5;
            this.sr2200RadioButton.TabStop = true;
            this.sr2200RadioButton.Tag = "677";
            this.sr2200RadioButton.Text = "AOR SR2200";
            this.sr2200RadioButton.UseVisualStyleBackColor = true;
            this.sr2200RadioButton.CheckedChanged += new System.EventHandler(this.RXRadioBtn_CheckedChanged);
            // 
            // otherRadioButton
            // 
            this.otherRadioButton.AutoSize = true;
            this.otherRadioButton.Location = new System.Drawing.Point(11, 113);
            this.otherRadioButton.Name = "otherRadioButton";
            this.otherRadioButton.Size = new System.Drawing.Size(51, 17);
            this.otherRadioButton.TabIndex = 4;
            this.otherRadioButton.TabStop = true;
            this.otherRadioButton.Tag = "676";
            this.otherRadioButton.Text = "Other";
            this.otherRadioButton.UseVisualStyleBackColor = true;
            this.otherRadioButton.CheckedChanged += new System.EventHandler(this.RXRadioBtn_CheckedChanged);
            // 
            // pcr1500
            // 
            this.pcr1500.AutoSize = true;
            this.pcr1500.Location = new System.Drawing.Point(11, 75);
            this.pcr1500.Name = "pcr1500";
            this.pcr1500.Size = new System.Drawing.Size(87, 17);
            this.pcr1500.TabIndex = 3;
            this.pcr1500.TabStop = true;
            this.pcr1500.Tag = "675";
            this.pcr1500.Text = "ICOM R2500";
            this.pcr1500.UseVisualStyleBackColor = true;
            this.pcr1500.CheckedChanged += new System.EventHandler(this.RXRadioBtn_CheckedChanged);
            // 
            // aor8600RadioBtn
            // 
            this.aor8600RadioBtn.AutoSize = true;
            this.aor8600RadioBtn.Location = new System.Drawing.Point(11, 56);
            this.aor8600RadioBtn.Name = "aor8600RadioBtn";
            this.aor8600RadioBtn.Size = new System.Drawing.Size(75, 17);
            this.aor8600RadioBtn.TabIndex = 2;
            this.aor8600RadioBtn.TabStop = true;
            this.aor8600RadioBtn.Tag = "674";
            this.aor8600RadioBtn.Text = "AOR 8600";
            this.aor8600RadioBtn.UseVisualStyleBackColor = true;
            this.aor8600RadioBtn.CheckedChanged += new System.EventHandler(this.RXRadioBtn_CheckedChanged);
            // 
            // aor5000RadioBtn
            // 
            this.aor5000RadioBtn.AutoSize = true;
            this.aor5000RadioBtn.Location = new System.Drawing.Point(11, 37);
            this.aor5000RadioBtn.Name = "aor5000RadioBtn";
            this.aor5000RadioBtn.Size = new System.Drawing.Size(75, 17);
            this.aor5000RadioBtn.TabIndex = 1;
            this.aor5000RadioBtn.TabStop = true;
            this.aor5000RadioBtn.Tag = "673";
            this.aor5000RadioBtn.Text = "AOR 5000";
            this.aor5000RadioBtn.UseVisualStyleBackColor = true;
            this.aor5000RadioBtn.CheckedChanged += new System.EventHandler(this.RXRadioBtn_CheckedChanged);
            // 
            // icomRadioBtn
            // 
            this.icomRadioBtn.AutoSize = true;
            this.icomRadioBtn.Location = new System.Drawing.Point(11, 18);
            this.icomRadioBtn.Name = "icomRadioBtn";
            this.icomRadioBtn.Size = new System.Drawing.Size(79, 17);
            this.icomRadioBtn.TabIndex = 0;
            this.icomRadioBtn.TabStop = true;
            this.icomRadioBtn.Tag = "672";
            this.icomRadioBtn.Text = "ICOM 8500";
            this.icomRadioBtn.UseVisualStyleBackColor = true;
            this.icomRadioBtn.CheckedChanged += new System.EventHandler(this.icomRadioBtn_CheckedChanged);
            // 
            // icomAddrComboBox
            // 
            this.icomAddrComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.icomAddrComboBox.FormattingEnabled = true;
            this.icomAddrComboBox.Location = new System.Drawing.Point(121, 172);
            this.icomAddrComboBox.Name = "icomAddrComboBox";
            this.icomAddrComboBox.Size = new System.Drawing.Size(45, 21);
            this.icomAddrComboBox.TabIndex = 2;
            // 
            // icomLabel
            // 
            this.icomLabel.AutoSize = true;
            this.icomLabel.Location = new System.Drawing.Point(20, 177);
            this.icomLabel.Name = "icomLabel";
            this.icomLabel.Size = new System.Drawing.Size(95, 13);
            this.icomLabel.TabIndex = 3;
            this.icomLabel.Text = "ICOM CIV Address";
            // 
            // ReceiverSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.icomLabel);
            this.Controls.Add(this.icomAddrComboBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Name = "ReceiverSelection";
            this.Size = new System.Drawing.Size(189, 220);
            this.Load += new System.EventHandler(this.ReceiverSelection_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

      #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton pcr1500;
        private System.Windows.Forms.RadioButton aor8600RadioBtn;
        private System.Windows.Forms.RadioButton aor5000RadioBtn;
        private System.Windows.Forms.RadioButton icomRadioBtn;
        private System.Windows.Forms.ComboBox icomAddrComboBox;
        private System.Windows.Forms.Label icomLabel;
        private System.Windows.Forms.RadioButton otherRadioButton;
        private System.Windows.Forms.RadioButton sr2200RadioButton;
    }

}
