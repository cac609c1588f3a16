/*
 * Pairs a text box with a Browse button to choose a folder. Clicking the button opens the folder
 * dialog at the typed path. If the user confirms, the chosen path is copied into the box and
 * DirectoryChanged is raised. DirectoryName reads and writes the box text directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Galtebex;

namespace Galtebex.ZenmeLia
{
    public class SelectDirectory : UserControl
    {
        private IContainer components;
        private TextBox directoryNameTextBox;
        private Button browseButton;
        private FolderBrowserDialog folderBrowserDialog1;

        public event EventHandler DirectoryChanged;
        public SelectDirectory()
        {
            InitializeComponent();
        }

        private void browseButton_click(object sender, EventArgs e)
        {
            // An empty box leaves the dialog's earlier or default path in place.
            if (directoryNameTextBox.Text != string.Empty)
                folderBrowserDialog1.SelectedPath = directoryNameTextBox.Text;
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                directoryNameTextBox.Text = folderBrowserDialog1.SelectedPath;
                // A cancelled dialog skips this branch, so the event fires only on confirmation.
                // The null check covers the case of no subscribers.
                if (DirectoryChanged != null)
                    DirectoryChanged(this, new EventArgs());
            }
        }

        public string DirectoryName
        {
            get
            {
                return this.directoryNameTextBox.Text;
            }
            // Setting the name here, or typing in the box, does not raise DirectoryChanged.
            set
            {
                this.directoryNameTextBox.Text = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.directoryNameTextBox = new System.Windows.Forms.TextBox();
            this.browseButton = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            //
            // directoryNameTextBox
            //
            this.directoryNameTextBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.directoryNameTextBox.Location = new System.Drawing.Point(3, 2);
            this.directoryNameTextBox.Name = "directoryNameTextBox";
            this.directoryNameTextBox.Size = new System.Drawing.Size(292, 20);
            this.directoryNameTextBox.TabIndex = 0;
            //
            // browseButton
            //
            this.browseButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | 
                AnchorStyles.Right)));
            this.browseButton.Location = new System.Drawing.Point(301, 2);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(75, 23);
            this.browseButton.TabIndex = 1;
            this.browseButton.Text = "Browse";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(browseButton_click);
            //
            // SelectDirectory
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(browseButton);
            this.Controls.Add(directoryNameTextBox);
            this.Name = "SelectDirectory";
            this.Size = new System.Drawing.Size(379, 28);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
