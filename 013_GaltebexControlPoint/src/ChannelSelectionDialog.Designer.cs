namespace Galtebex.ControlPoint
{
    partial class ChannelSelectionDialog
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.channelGridView = new System.Windows.Forms.DataGridView();
            this.ChannelFrequency = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ChannelName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ChannelEnabled = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Priority = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.deleteBtn = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.channelGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // channelGridView
            // 
            this.channelGridView.AllowUserToResizeColumns = false;
            this.channelGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.channelGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.channelGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.channelGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ChannelFrequency,
            this.ChannelName,
            this.ChannelEnabled,
            this.Priority});
            this.channelGridView.Location = new System.Drawing.Point(12, 12);
            this.channelGridView.Name = "channelGridView";
            this.channelGridView.RowHeadersVisible = false;
            this.channelGridView.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.channelGridView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.channelGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.channelGridView.Size = new System.Drawing.Size(316, 240);
            this.channelGridView.TabIndex = 0;
            this.channelGridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.channelGridView_KeyDown);
            this.channelGridView.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.channelGridView_RowsAdded);
            this.channelGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.channelGridView_CellValidating);
            this.channelGridView.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.channelGridView_RowsRemoved);
            this.channelGridView.SelectionChanged += new System.EventHandler(this.channelGridView_SelectionChanged);
            this.channelGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.channelGridView_CellContentClick);
            // 
            // ChannelFrequency
            // 
            this.ChannelFrequency.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ChannelFrequency.HeaderText = "Frequency";
            this.ChannelFrequency.MinimumWidth = 10;
            this.ChannelFrequency.Name = "ChannelFrequency";
            this.ChannelFrequency.Width = 80;
            // 
            // ChannelName
            // 
            this.ChannelName.HeaderText = "Name";
            this.ChannelName.Name = "ChannelName";
            this.ChannelName.Width = 120;
            // 
            // ChannelEnabled
            // 
            this.ChannelEnabled.FalseValue = "false";
            this.ChannelEnabled.HeaderText = "Enabled";
            this.ChannelEnabled.Name = "ChannelEnabled";
            this.ChannelEnabled.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ChannelEnabled.TrueValue = "True";
            this.ChannelEnabled.Width = 50;
            // 
            // Priority
            // 
            this.Priority.HeaderText = "Priority";
            this.Priority.Name = "Priority";
            this.Priority.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Priority.Width = 50;
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(140, 272);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(56, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(218, 272);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(59, 23);
            this.button2.TabIndex = 2;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // deleteBtn
            // 
            this.deleteBtn.Location = new System.Drawing.Point(62, 272);
            this.deleteBtn.Name = "deleteBtn";
            this.deleteBtn.Size = new System.Drawing.Size(56, 23);
            this.deleteBtn.TabIndex = 3;
            this.deleteBtn.Text = "Delete";
            this.deleteBtn.UseVisualStyleBackColor = true;
            this.deleteBtn.Click += new System.EventHandler(this.deleteBtn_Click);
            // 
            // ChannelSelectionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(338, 312);
            this.Controls.Add(this.deleteBtn);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.channelGridView);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChannelSelectionDialog";
            this.Text = "Channels";
            ((System.ComponentModel.ISupportInitialize)(this.channelGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView channelGridView;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button deleteBtn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ChannelFrequency;
        private System.Windows.Forms.DataGridViewTextBoxColumn ChannelName;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ChannelEnabled;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Priority;
    }
}
