namespace Galtebex.Wizards
{
    partial class IPSelect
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
            this.ipAddressText = new Galtebex.NumTextLibrary.IPText();
            this.ipPortText = new Galtebex.NumTextLibrary.IntText();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ipAddressText
            // 
            this.ipAddressText.Location = new System.Drawing.Point(78, 34);
            this.ipAddressText.Name = "ipAddressText";
            this.ipAddressText.Size = new System.Drawing.Size(87, 20);
            this.ipAddressText.TabIndex = 0;
            this.ipAddressText.Text = "10.0.0.100";
            this.ipAddressText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // ipPortText
            // 
            this.ipPortText.IntMode = Galtebex.NumTextLibrary.IntText.INT_SIGN.UNSIGNED;
            this.ipPortText.Location = new System.Drawing.Point(103, 70);
            this.ipPortText.MaxValue = 0;
            this.ipPortText.MinValue = 0;
            this.ipPortText.Name = "ipPortText";
            this.ipPortText.Size = new System.Drawing.Size(62, 20);
            this.ipPortText.TabIndex = 1;
            this.ipPortText.Text = "2101";
            this.ipPortText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ipPortText.Value = 2101;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 38);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "IP Address";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(14, 73);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(39, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "IP Port";
            // 
            // IPSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ipPortText);
            this.Controls.Add(this.ipAddressText);
            this.Name = "IPSelect";
            this.Size = new System.Drawing.Size(185, 150);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Galtebex.NumTextLibrary.IPText ipAddressText;
        private Galtebex.NumTextLibrary.IntText ipPortText;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
    }
}
