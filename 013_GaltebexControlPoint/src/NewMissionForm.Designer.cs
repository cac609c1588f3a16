namespace Galtebex.ControlPoint
{
    partial class NewMissionForm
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

        private void InitializeComponent()
        {
            this.blankMissionBtn = new System.Windows.Forms.Button();
            this.existingMissionBtn = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.blankMobileMission = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // blankMissionBtn
            // 
            this.blankMissionBtn.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.blankMissionBtn.Location = new System.Drawing.Point(21, 15);
            this.blankMissionBtn.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.blankMissionBtn.Name = "blankMissionBtn";
            this.blankMissionBtn.Size = new System.Drawing.Size(287, 30);
            this.blankMissionBtn.TabIndex = 0;
            this.blankMissionBtn.Text = "Blank Fixed Site Mission";
            this.blankMissionBtn.UseVisualStyleBackColor = true;
            this.blankMissionBtn.Click += new System.EventHandler(this.blankMissionBtn_Click);
            // 
            // existingMissionBtn
            // 
            this.existingMissionBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.existingMissionBtn.Location = new System.Drawing.Point(21, 84);
            this.existingMissionBtn.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.existingMissionBtn.Name = "existingMissionBtn";
            this.existingMissionBtn.Size = new System.Drawing.Size(285, 30);
            this.existingMissionBtn.TabIndex = 2;
            this.existingMissionBtn.Text = "Make new mission from existing Mission";
            this.existingMissionBtn.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Location = new System.Drawing.Point(21, 118);
            this.button1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(285, 30);
            this.button1.TabIndex = 3;
            this.button1.Text = "Cancel";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // blankMobileMission
            // 
            this.blankMobileMission.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.blankMobileMission.Location = new System.Drawing.Point(21, 49);
            this.blankMobileMission.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.blankMobileMission.Name = "blankMobileMission";
            this.blankMobileMission.Size = new System.Drawing.Size(287, 30);
            this.blankMobileMission.TabIndex = 1;
            this.blankMobileMission.Text = "Blank Mobile Site Mission";
            this.blankMobileMission.UseVisualStyleBackColor = true;
            this.blankMobileMission.Click += new System.EventHandler(this.blankMobileMission_Click);
            // 
            // NewMissionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(325, 184);
            this.ControlBox = false;
            this.Controls.Add(this.blankMobileMission);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.existingMissionBtn);
            this.Controls.Add(this.blankMissionBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewMissionForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "New Mission";
            this.Load += new System.EventHandler(this.NewMissionForm_Load);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button blankMissionBtn;
        private System.Windows.Forms.Button existingMissionBtn;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button blankMobileMission;
    }
}
