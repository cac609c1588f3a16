/*
 * Lets the user pick map files, keeping them as FileInfo objects in mapList and showing their
 * names without extension in mapListBox. The button opens a multi-select file dialog whose filter
 * depends on OptionsDialog.EsriLicenseInstalled. The FileOk handler adds each chosen file that
 * exists, and WriteParmsToIniFile writes the count and full paths to the MAP section.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Galtebex.Utilities;
using Microsoft.VisualBasic;

namespace Galtebex.Wizards
{
    public partial class MapSelection : BaseUC
    {
        /// <summary>
        /// Grows with each confirmed dialog and is never cleared here, so picking a file twice
        /// lists it twice. Its order matches mapListBox.
        /// </summary>
        List<FileInfo> mapList; 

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mapListBox = new System.Windows.Forms.ListBox();
            this.button1 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // mapListBox
            // 
            this.mapListBox.FormattingEnabled = true;
            this.mapListBox.Location = new System.Drawing.Point(27, 70);
            this.mapListBox.Name = "mapListBox";
            this.mapListBox.Size = new System.Drawing.Size(126, 134);
            this.mapListBox.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(41, 42);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(95, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "Load Map Files";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(38, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(99, 26);
            this.label1.TabIndex = 2;
            this.label1.Text = "Select the map files\r\nyou want to use";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "map|*.map";
            this.openFileDialog1.Multiselect = true;
            this.openFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog1_FileOk);
            // 
            // MapSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.mapListBox);
            this.Name = "MapSelection";
            this.Size = new System.Drawing.Size(189, 220);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListBox mapListBox;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;

        public MapSelection()
        {
            InitializeComponent();
            mapList = new List<FileInfo>();
        }

        public override void WriteParmsToIniFile()
        {
            base.WriteParmsToIniFile();

            IniFile file = OptionsDialog.CurrentIniFile;
            file.Section = "MAP";

            file.SetVal("NUMMAPS", mapList.Count);
            // Starts at -1 because the key uses pre-increment: two files give NUMMAPS 2, MAP0 and
            // MAP1.
            int i = -1;
            foreach (FileInfo f in mapList)
            {
                file.SetVal("MAP" + ++i, f.FullName);
            }
        }

        private void openFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            FileInfo fInfo;
            string mapName;

            // Runs only when the user confirms the dialog. Files that no longer exist are reported
            // and skipped.
            foreach (String name in openFileDialog1.FileNames)
            {
                try
                {
                    fInfo = new FileInfo(name);

                    if (fInfo.Exists)
                    {
                        // Removes the first dot and the three characters after it, so Harbor.map
                        // becomes Harbor. For a name with no dot, IndexOf returns -1, Remove
                        // throws, and the catch below skips that file without a message.
                        mapName = fInfo.Name.Remove(fInfo.Name.IndexOf('.'), 4);
                        mapListBox.Items.Add(mapName);

                        mapList.Add(fInfo);
                    }
                    else
                    {
                        MessageBox.Show("File " + name + " has been moved or deleted",
                            "File Read Error");
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            openFileDialog1.Multiselect = true;

            // Set on every click, replacing the filter assigned in InitializeComponent.
            if (OptionsDialog.EsriLicenseInstalled)
            {
                openFileDialog1.Filter = "Map Files(*.map;*.mxd)|*.map;*.mxd";
            }
            else
            {
                openFileDialog1.Filter = "Map Files(*.map)|*.map";
            }

            // Starts in a Maps folder under My Documents, the company name and the product name.
            openFileDialog1.InitialDirectory = Microsoft.VisualBasic.FileIO.SpecialDirectories.MyDocuments + "\\" +
                                               Application.CompanyName + "\\" +
                                               Application.ProductName + "\\Maps";

            openFileDialog1.ShowDialog();
        }
    }
}
