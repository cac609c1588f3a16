using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace Galtebex.ControlPointLibrary
{
    partial class Rose
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            this.brightnessControl = new System.Windows.Forms.TrackBar();
            this.bearingDisplayContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.adjustBrightnessToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.centerOnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.brightnessControl)).BeginInit();
            this.bearingDisplayContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // brightnessControl
            // 
            this.brightnessControl.AutoSize = false;
            this.brightnessControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(2)))), ((int)(((byte)(192)))));
            this.brightnessControl.Dock = System.Windows.Forms.DockStyle.Right;
            this.brightnessControl.Location = new System.Drawing.Point(196, 0);
            this.brightnessControl.Maximum = 100;
            this.brightnessControl.Minimum = 20;
            this.brightnessControl.Name = "brightnessControl";
            this.brightnessControl.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.brightnessControl.Size = new System.Drawing.Size(28, 204);
            this.brightnessControl.TabIndex = 0;
            this.brightnessControl.TickFrequency = 5;
            this.brightnessControl.TickStyle = System.Windows.Forms.TickStyle.None;
            this.brightnessControl.Value = 100;
            this.brightnessControl.Scroll += new System.EventHandler(this.brightnessControl_Scroll);
            this.brightnessControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.brightnessControl_MouseUp);
            // 
            // bearingDisplayContextMenu
            // 
            this.bearingDisplayContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.adjustBrightnessToolStripMenuItem,
            this.centerOnToolStripMenuItem,
            this.closeToolStripMenuItem});
            this.bearingDisplayContextMenu.Name = "bearingDisplayContextMenu";
            this.bearingDisplayContextMenu.ShowCheckMargin = true;
            this.bearingDisplayContextMenu.ShowImageMargin = false;
            this.bearingDisplayContextMenu.Size = new System.Drawing.Size(254, 70);
            // 
            // adjustBrightnessToolStripMenuItem
            // 
            this.adjustBrightnessToolStripMenuItem.Name = "adjustBrightnessToolStripMenuItem";
            this.adjustBrightnessToolStripMenuItem.Size = new System.Drawing.Size(253, 22);
            this.adjustBrightnessToolStripMenuItem.Text = "Hide Brightness Control";
            this.adjustBrightnessToolStripMenuItem.Click += new System.EventHandler(this.adjustBrightnessToolStripMenuItem_Click);
            // 
            // centerOnToolStripMenuItem
            // 
            this.centerOnToolStripMenuItem.CheckOnClick = true;
            this.centerOnToolStripMenuItem.Name = "centerOnToolStripMenuItem";
            this.centerOnToolStripMenuItem.Size = new System.Drawing.Size(253, 22);
            this.centerOnToolStripMenuItem.Text = "Center Bearing Display on Active Site";
            this.centerOnToolStripMenuItem.Click += new System.EventHandler(this.centerOnToolStripMenuItem_Click);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(253, 22);
            this.closeToolStripMenuItem.Text = "Close";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // Rose
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(224, 204);
            this.ContextMenuStrip = this.bearingDisplayContextMenu;
            this.Controls.Add(this.brightnessControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "Rose";
            this.Opacity = 0;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Bearing";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.Rose_Load);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Rose_MouseUp);
            this.ClientSizeChanged += new System.EventHandler(this.Rose_ClientSizeChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Rose_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Rose_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Rose_MouseMove);
            ((System.ComponentModel.ISupportInitialize)(this.brightnessControl)).EndInit();
            this.bearingDisplayContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        private System.Windows.Forms.TrackBar brightnessControl;
        private System.Windows.Forms.ContextMenuStrip bearingDisplayContextMenu;
        private System.Windows.Forms.ToolStripMenuItem adjustBrightnessToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem centerOnToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;


        #endregion
    }
}
