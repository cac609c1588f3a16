using System.Collections.Generic;

namespace Galtebex.Wizards
{
  partial class ChannelEntry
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
            this.channelGridView = new System.Windows.Forms.DataGridView();
            this.label1 = new System.Windows.Forms.Label();
            this.FrequencyColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.channelGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // channelGridView
            // 
            this.channelGridView.AllowUserToDeleteRows = false;
            this.channelGridView.BackgroundColor = System.Drawing.SystemColors.Control;
            this.channelGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.channelGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FrequencyColumn,
            this.NameColumn});
            this.channelGridView.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.channelGridView.Location = new System.Drawing.Point(0, 20);
            this.channelGridView.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.channelGridView.Name = "channelGridView";
            this.channelGridView.RowHeadersVisible = false;
            this.channelGridView.RowTemplate.Height = 24;
            this.channelGridView.Size = new System.Drawing.Size(256, 251);
            this.channelGridView.TabIndex = 0;
            this.channelGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dataGridView1_CellValidating);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(248, 17);
            this.label1.TabIndex = 1;
            this.label1.Text = "Enter channel frequencies and names";
            // 
            // FrequencyColumn
            // 
            this.FrequencyColumn.HeaderText = "Frequency";
            this.FrequencyColumn.Name = "FrequencyColumn";
            this.FrequencyColumn.ToolTipText = "Channel Frequency";
            this.FrequencyColumn.Width = 80;
            // 
            // NameColumn
            // 
            this.NameColumn.HeaderText = "Name";
            this.NameColumn.Name = "NameColumn";
            this.NameColumn.ToolTipText = "Channel Name";
            // 
            // ChannelEntry
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.channelGridView);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "ChannelEntry";
            this.Size = new System.Drawing.Size(256, 271);
            ((System.ComponentModel.ISupportInitialize)(this.channelGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

      }

      #endregion

        private System.Windows.Forms.DataGridView channelGridView;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridViewTextBoxColumn FrequencyColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn NameColumn;
    }
}
