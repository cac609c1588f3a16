namespace Galtebex.ControlPoint
{
    partial class NewSite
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SiteNameText = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.TCPBtn = new System.Windows.Forms.RadioButton();
            this.ModemBtn = new System.Windows.Forms.RadioButton();
            this.DSBtn = new System.Windows.Forms.RadioButton();
            this.PolledBtn = new System.Windows.Forms.RadioButton();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.UDPBtn = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // SiteNameText
            // 
            this.SiteNameText.Location = new System.Drawing.Point(65, 6);
            this.SiteNameText.Name = "SiteNameText";
            this.SiteNameText.Size = new System.Drawing.Size(100, 20);
            this.SiteNameText.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Site Name";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.UDPBtn);
            this.groupBox1.Controls.Add(this.TCPBtn);
            this.groupBox1.Controls.Add(this.ModemBtn);
            this.groupBox1.Controls.Add(this.DSBtn);
            this.groupBox1.Controls.Add(this.PolledBtn);
            this.groupBox1.Location = new System.Drawing.Point(6, 32);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(159, 124);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Site Type";
            // 
            // TCPBtn
            // 
            this.TCPBtn.AutoSize = true;
            this.TCPBtn.Location = new System.Drawing.Point(6, 76);
            this.TCPBtn.Name = "TCPBtn";
            this.TCPBtn.Size = new System.Drawing.Size(61, 17);
            this.TCPBtn.TabIndex = 3;
            this.TCPBtn.TabStop = true;
            this.TCPBtn.Text = "TCP/IP";
            this.TCPBtn.UseVisualStyleBackColor = true;
            // 
            // ModemBtn
            // 
            this.ModemBtn.AutoSize = true;
            this.ModemBtn.Location = new System.Drawing.Point(6, 56);
            this.ModemBtn.Name = "ModemBtn";
            this.ModemBtn.Size = new System.Drawing.Size(60, 17);
            this.ModemBtn.TabIndex = 2;
            this.ModemBtn.TabStop = true;
            this.ModemBtn.Text = "Modem";
            this.ModemBtn.UseVisualStyleBackColor = true;
            // 
            // DSBtn
            // 
            this.DSBtn.AutoSize = true;
            this.DSBtn.Location = new System.Drawing.Point(6, 36);
            this.DSBtn.Name = "DSBtn";
            this.DSBtn.Size = new System.Drawing.Size(82, 17);
            this.DSBtn.TabIndex = 1;
            this.DSBtn.TabStop = true;
            this.DSBtn.Text = "Direct Serial";
            this.DSBtn.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.DSBtn.UseVisualStyleBackColor = true;
            // 
            // PolledBtn
            // 
            this.PolledBtn.AutoSize = true;
            this.PolledBtn.Location = new System.Drawing.Point(6, 16);
            this.PolledBtn.Name = "PolledBtn";
            this.PolledBtn.Size = new System.Drawing.Size(54, 17);
            this.PolledBtn.TabIndex = 0;
            this.PolledBtn.TabStop = true;
            this.PolledBtn.Text = "Polled";
            this.PolledBtn.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(25, 171);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(50, 23);
            this.button1.TabIndex = 3;
            this.button1.Text = "Ok";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(97, 171);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(48, 23);
            this.button2.TabIndex = 4;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // UDPBtn
            // 
            this.UDPBtn.AutoSize = true;
            this.UDPBtn.Location = new System.Drawing.Point(6, 96);
            this.UDPBtn.Name = "UDPBtn";
            this.UDPBtn.Size = new System.Drawing.Size(63, 17);
            this.UDPBtn.TabIndex = 4;
            this.UDPBtn.TabStop = true;
            this.UDPBtn.Text = "UDP/IP";
            this.UDPBtn.UseVisualStyleBackColor = true;
            // 
            // NewSite
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(172, 213);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.SiteNameText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewSite";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New Site";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.NewSite_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NewSite_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox SiteNameText;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton TCPBtn;
        private System.Windows.Forms.RadioButton ModemBtn;
        private System.Windows.Forms.RadioButton DSBtn;
        private System.Windows.Forms.RadioButton PolledBtn;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.RadioButton UDPBtn;
    }
}
