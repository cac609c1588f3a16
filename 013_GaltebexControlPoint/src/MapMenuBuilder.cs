/*
 * Edits the application's map menu as a tree. The constructor copies an existing menu of map file
 * items into a TreeView. The toolbar, context menu, keyboard and drag-and-drop handlers rearrange
 * the tree, and MakeMapMenu turns it back into a ToolStripMenuItem. Tree nodes carry an int Tag of
 * 0 for a category and 1 for a map; a map's Name holds its full file path and its Text holds the
 * display name. Static methods convert the same menu shape to and from the MAP section of an
 * IniFile, numbering maps in display order. The static mapFilePath and badMapFile are shared by
 * these static methods and by every form instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Microsoft.VisualBasic;
using Galtebex.Utilities;

namespace Galtebex.ControlPoint
{
    /// <summary>
    /// Modal dialog; the caller reads the OK or Cancel result and then calls MakeMapMenu to get the
    /// rebuilt menu.
    /// </summary>
    public class MapMenuBuilder : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton moveUpButton;
        private System.Windows.Forms.TreeView mapMenuTreeView;
        private System.Windows.Forms.ToolStripButton moveDownButton;
        private System.Windows.Forms.ToolStripButton indentButton;
        private System.Windows.Forms.ToolStripButton outdentButton;
        private System.Windows.Forms.ToolStripDropDownButton addDropDownButton;
        private System.Windows.Forms.ToolStripMenuItem mapsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem categoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton deleteButton;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem editCategoryNameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem moveUpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem moveDownToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem indentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem outdentToolStripMenuItem;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.ToolStripMenuItem addMapsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addNewCategoryToolStripMenuItem;
        /// <summary>
        /// Category that newly added maps go into. It is null when maps should go to the top level.
        /// AfterSelect, MouseDown and deleteButton_Click keep it current.
        /// </summary>
        private TreeNode selectedCategory = null;
        /// <summary>
        /// Name (file path) of the menu item that was checked when the dialog opened.
        /// MakeAMapMenuItem uses it to check the same map again in the rebuilt menu.
        /// </summary>
        private string selectedMap = "";
        /// <summary>
        /// Static, so it persists across dialogs. It is the folder of the first map path seen, and
        /// it is left empty until a map path is read.
        /// </summary>
        private static string mapFilePath="";
        /// <summary>
        /// Set by MakeMapMenuFromIniFile when a categorized entry could not be made into a menu
        /// item, and reset at the start of each load or save.
        /// </summary>
        private static bool badMapFile = false;
        #region dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        /// <summary>
        /// Returns the remembered map folder. If none is known yet, it builds a default folder
        /// under My Documents from the company and product names and creates that folder when it is
        /// missing.
        /// </summary>
        public static string MapFilePath
        {
            get
            {
                if (mapFilePath.Length == 0)
                {
                    string filePath = Microsoft.VisualBasic.FileIO.SpecialDirectories.MyDocuments + "\\" +
                     System.Windows.Forms.Application.CompanyName + "\\" + Application.ProductName + "\\Maps";

                    if (!System.IO.Directory.Exists(filePath))
                        System.IO.Directory.CreateDirectory(filePath);
                    return filePath;
                }
                else
                    return mapFilePath;
            }
        }
        #region Constructor

        /// <summary>
        /// Both the toolbar buttons and the matching context-menu items are wired to the same click
        /// handlers, so changes to a handler apply to both. button1 and button2 close the dialog
        /// with OK and Cancel through their DialogResult.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapMenuBuilder));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.moveUpButton = new System.Windows.Forms.ToolStripButton();
            this.moveDownButton = new System.Windows.Forms.ToolStripButton();
            this.indentButton = new System.Windows.Forms.ToolStripButton();
            this.outdentButton = new System.Windows.Forms.ToolStripButton();
            this.addDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.mapsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.categoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteButton = new System.Windows.Forms.ToolStripButton();
            this.mapMenuTreeView = new System.Windows.Forms.TreeView();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addMapsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addNewCategoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editCategoryNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.moveUpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moveDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.indentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.outdentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.toolStrip1.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.moveUpButton,
            this.moveDownButton,
            this.indentButton,
            this.outdentButton,
            this.addDropDownButton,
            this.deleteButton});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(221, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // moveUpButton
            // 
            this.moveUpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.moveUpButton.Enabled = false;
            this.moveUpButton.Image = ((System.Drawing.Image)(resources.GetObject("moveUpButton.Image")));
            this.moveUpButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.moveUpButton.Name = "moveUpButton";
            this.moveUpButton.Size = new System.Drawing.Size(23, 22);
            this.moveUpButton.Text = "toolStripButton1";
            this.moveUpButton.ToolTipText = "Move Up";
            this.moveUpButton.Click += new System.EventHandler(this.moveUpButton_Click);
            // 
            // moveDownButton
            // 
            this.moveDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.moveDownButton.Enabled = false;
            this.moveDownButton.Image = ((System.Drawing.Image)(resources.GetObject("moveDownButton.Image")));
            this.moveDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.moveDownButton.Name = "moveDownButton";
            this.moveDownButton.Size = new System.Drawing.Size(23, 22);
            this.moveDownButton.Text = "toolStripButton1";
            this.moveDownButton.ToolTipText = "Move Down";
            this.moveDownButton.Click += new System.EventHandler(this.moveDownButton_Click);
            // 
            // indentButton
            // 
            this.indentButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.indentButton.Enabled = false;
            this.indentButton.Image = ((System.Drawing.Image)(resources.GetObject("indentButton.Image")));
            this.indentButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.indentButton.Name = "indentButton";
            this.indentButton.Size = new System.Drawing.Size(23, 22);
            this.indentButton.Text = "toolStripButton1";
            this.indentButton.ToolTipText = "Indent";
            this.indentButton.Click += new System.EventHandler(this.moveRightButton_Click);
            // 
            // outdentButton
            // 
            this.outdentButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.outdentButton.Enabled = false;
            this.outdentButton.Image = ((System.Drawing.Image)(resources.GetObject("outdentButton.Image")));
            this.outdentButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.outdentButton.Name = "outdentButton";
            this.outdentButton.Size = new System.Drawing.Size(23, 22);
            this.outdentButton.Text = "toolStripButton2";
            this.outdentButton.ToolTipText = "Outdent";
            this.outdentButton.Click += new System.EventHandler(this.outdentButton_Click);
            // 
            // addDropDownButton
            // 
            this.addDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.addDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mapsToolStripMenuItem,
            this.categoryToolStripMenuItem});
            this.addDropDownButton.Image = ((System.Drawing.Image)(resources.GetObject("addDropDownButton.Image")));
            this.addDropDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addDropDownButton.Name = "addDropDownButton";
            this.addDropDownButton.Size = new System.Drawing.Size(39, 22);
            this.addDropDownButton.Text = "Add";
            // 
            // mapsToolStripMenuItem
            // 
            this.mapsToolStripMenuItem.Name = "mapsToolStripMenuItem";
            this.mapsToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
            this.mapsToolStripMenuItem.Text = "Maps...";
            this.mapsToolStripMenuItem.Click += new System.EventHandler(this.mapsToolStripMenuItem_Click);
            // 
            // categoryToolStripMenuItem
            // 
            this.categoryToolStripMenuItem.Name = "categoryToolStripMenuItem";
            this.categoryToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
            this.categoryToolStripMenuItem.Text = "New Category";
            this.categoryToolStripMenuItem.Click += new System.EventHandler(this.categoryToolStripMenuItem_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.deleteButton.Enabled = false;
            this.deleteButton.Image = ((System.Drawing.Image)(resources.GetObject("deleteButton.Image")));
            this.deleteButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(23, 22);
            this.deleteButton.Text = "toolStripButton1";
            this.deleteButton.ToolTipText = "Delete";
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // mapMenuTreeView
            // 
            this.mapMenuTreeView.AllowDrop = true;
            this.mapMenuTreeView.ContextMenuStrip = this.contextMenuStrip;
            this.mapMenuTreeView.Location = new System.Drawing.Point(8, 27);
            this.mapMenuTreeView.Name = "mapMenuTreeView";
            this.mapMenuTreeView.Size = new System.Drawing.Size(205, 253);
            this.mapMenuTreeView.TabIndex = 0;
            this.mapMenuTreeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.mapMenuTreeView_AfterLabelEdit);
            this.mapMenuTreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.mapMenuTreeView_DragDrop);
            this.mapMenuTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.mapMenuTreeView_AfterSelect);
            this.mapMenuTreeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mapMenuTreeView_MouseDown);
            this.mapMenuTreeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.mapMenuTreeView_DragEnter);
            this.mapMenuTreeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.mapMenuTreeView_KeyDown);
            this.mapMenuTreeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.mapMenuTreeView_ItemDrag);
            this.mapMenuTreeView.DragOver += new System.Windows.Forms.DragEventHandler(this.mapMenuTreeView_DragOver);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addMapsToolStripMenuItem,
            this.addNewCategoryToolStripMenuItem,
            this.editCategoryNameToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.toolStripSeparator1,
            this.moveUpToolStripMenuItem,
            this.moveDownToolStripMenuItem,
            this.indentToolStripMenuItem,
            this.outdentToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(182, 186);
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // addMapsToolStripMenuItem
            // 
            this.addMapsToolStripMenuItem.Name = "addMapsToolStripMenuItem";
            this.addMapsToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.addMapsToolStripMenuItem.Text = "Add Maps...";
            this.addMapsToolStripMenuItem.Click += new System.EventHandler(this.mapsToolStripMenuItem_Click);
            // 
            // addNewCategoryToolStripMenuItem
            // 
            this.addNewCategoryToolStripMenuItem.Name = "addNewCategoryToolStripMenuItem";
            this.addNewCategoryToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.addNewCategoryToolStripMenuItem.Text = "Add New Category";
            this.addNewCategoryToolStripMenuItem.Visible = false;
            this.addNewCategoryToolStripMenuItem.Click += new System.EventHandler(this.categoryToolStripMenuItem_Click);
            // 
            // editCategoryNameToolStripMenuItem
            // 
            this.editCategoryNameToolStripMenuItem.Name = "editCategoryNameToolStripMenuItem";
            this.editCategoryNameToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.editCategoryNameToolStripMenuItem.Tag = "0";
            this.editCategoryNameToolStripMenuItem.Text = "Edit Category Name";
            this.editCategoryNameToolStripMenuItem.Visible = false;
            this.editCategoryNameToolStripMenuItem.Click += new System.EventHandler(this.editCategoryNameToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("deleteToolStripMenuItem.Image")));
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.deleteToolStripMenuItem.Tag = "-1";
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Visible = false;
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(178, 6);
            this.toolStripSeparator1.Tag = "1";
            this.toolStripSeparator1.Visible = false;
            // 
            // moveUpToolStripMenuItem
            // 
            this.moveUpToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("moveUpToolStripMenuItem.Image")));
            this.moveUpToolStripMenuItem.Name = "moveUpToolStripMenuItem";
            this.moveUpToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.moveUpToolStripMenuItem.Tag = "1";
            this.moveUpToolStripMenuItem.Text = "Move Up";
            this.moveUpToolStripMenuItem.Visible = false;
            this.moveUpToolStripMenuItem.Click += new System.EventHandler(this.moveUpButton_Click);
            // 
            // moveDownToolStripMenuItem
            // 
            this.moveDownToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("moveDownToolStripMenuItem.Image")));
            this.moveDownToolStripMenuItem.Name = "moveDownToolStripMenuItem";
            this.moveDownToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.moveDownToolStripMenuItem.Tag = "1";
            this.moveDownToolStripMenuItem.Text = "Move Down";
            this.moveDownToolStripMenuItem.Visible = false;
            this.moveDownToolStripMenuItem.Click += new System.EventHandler(this.moveDownButton_Click);
            // 
            // indentToolStripMenuItem
            // 
            this.indentToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("indentToolStripMenuItem.Image")));
            this.indentToolStripMenuItem.Name = "indentToolStripMenuItem";
            this.indentToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.indentToolStripMenuItem.Tag = "1";
            this.indentToolStripMenuItem.Text = "Indent";
            this.indentToolStripMenuItem.Visible = false;
            this.indentToolStripMenuItem.Click += new System.EventHandler(this.moveRightButton_Click);
            // 
            // outdentToolStripMenuItem
            // 
            this.outdentToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("outdentToolStripMenuItem.Image")));
            this.outdentToolStripMenuItem.Name = "outdentToolStripMenuItem";
            this.outdentToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.outdentToolStripMenuItem.Tag = "1";
            this.outdentToolStripMenuItem.Text = "Outdent";
            this.outdentToolStripMenuItem.Visible = false;
            this.outdentToolStripMenuItem.Click += new System.EventHandler(this.outdentButton_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "Map Files(*.map;*.mxd)|*.map;*.mxd";
            this.openFileDialog1.Multiselect = true;
            this.openFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog1_FileOk);
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(21, 290);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "Ok";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(124, 290);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 3;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // MapMenuBuilder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button2;
            this.ClientSize = new System.Drawing.Size(221, 321);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.mapMenuTreeView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MapMenuBuilder";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Map Menu Builder";
            this.Load += new System.EventHandler(this.MapMenuBuilder_Load);
            this.AcceptButton = this.button1;
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Each top-level item that has sub-items becomes a category node, and every other item
        /// becomes a top-level map node. For example, a menu of [Ports{Harbor, Dock}, Coast] yields
        /// a category with two children plus one map. Any exception stops the copy where it is and
        /// is ignored.
        /// </summary>
        public MapMenuBuilder(ToolStripMenuItem mapMenu)
            : base()
        {
            this.InitializeComponent();
            // BeginUpdate suppresses redraws while many nodes are added. EndUpdate sits after the
            // try block so the tree is redrawn even when the copy fails.
            this.mapMenuTreeView.BeginUpdate();
            try
            {
                foreach (ToolStripMenuItem mapMenuItem in mapMenu.DropDownItems)
                {
                    if (mapMenuItem.DropDownItems.Count > 0)
                    {
                        TreeNode category = MakeNewCategory(mapMenuItem.Text);

                        foreach (ToolStripMenuItem mi in mapMenuItem.DropDownItems)
                        {
                            // Only maps inside a category can set the remembered folder here, and
                            // only when no folder is known yet.
                            if (mapFilePath.Length == 0)
                                mapFilePath = System.IO.Path.GetDirectoryName(mi.Name); 
                            MakeNewMapNode(category, mi);
                            // The check mark is tracked by file path, not by position, so it
                            // survives reordering in the tree.
                            if (mi.Checked)
                                this.selectedMap = mi.Name;
                        }
                    }
                    else
                    {
                        MakeNewMapNode(null, mapMenuItem);
                        if (mapMenuItem.Checked)
                            this.selectedMap = mapMenuItem.Name;
                    }
                }

            }
            catch (Exception)
            {
 
            }
            this.mapMenuTreeView.EndUpdate();
        }
        /// <summary>
        /// Numbers the default name from the count of top-level categories plus one, so with two
        /// existing categories the new one is "Category 3". It then selects the new node and opens
        /// its label for editing.
        /// </summary>
        private TreeNode MakeNewCategory()
        {
            int newCategoryNumber = 1;
            foreach (TreeNode naviNode in mapMenuTreeView.Nodes)
            {
                if ((int)naviNode.Tag == 0)
                    newCategoryNumber++;
            }

            TreeNode category = this.MakeNewCategory("Category " + newCategoryNumber.ToString());
            // LabelEdit is enabled only for this edit; mapMenuTreeView_AfterLabelEdit switches it
            // off again.
            this.mapMenuTreeView.LabelEdit = true;
            this.mapMenuTreeView.SelectedNode = category;
            category.Expand();
            category.BeginEdit();
            return category;

        }
        /// <summary>
        /// Appends a category node with Tag 0 at the end of the top level.
        /// </summary>
        private TreeNode MakeNewCategory(string catTitle)
        {

            TreeNode category = new TreeNode(catTitle);
            category.Tag = 0;
            this.mapMenuTreeView.Nodes.Add(category);
            return category;
        }
        private TreeNode MakeNewMapNode(TreeNode category, ToolStripMenuItem mapMenuItem)
        {
            return this.MakeNewMapNode(category, mapMenuItem.Text, mapMenuItem.Name);
        }
        /// <summary>
        /// Map nodes keep the display name as Text and the file path as Name. MakeMapMenu later
        /// copies both back into menu items.
        /// </summary>
        private TreeNode MakeNewMapNode(TreeNode category, string name, string fileName)
        {
            TreeNode newMapNode = new TreeNode(name);
            newMapNode.Tag = 1;
            newMapNode.Name = fileName;


            if (category == null)
                this.mapMenuTreeView.Nodes.Add(newMapNode);
            else
                category.Nodes.Add(newMapNode);

            return newMapNode;
        }

        #endregion

 

        #region Event Handlers

        /// <summary>
        /// The first time the dialog opens, its starting folder is the remembered map folder or the
        /// default folder. After that, the dialog keeps whatever folder it last used.
        /// </summary>
        private void mapsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.openFileDialog1.Multiselect = true;

            if (this.openFileDialog1.InitialDirectory.Length == 0)
            {
                if (mapFilePath.Length != 0)
                    this.openFileDialog1.InitialDirectory = mapFilePath;
                else
                    this.openFileDialog1.InitialDirectory =
                        Microsoft.VisualBasic.FileIO.SpecialDirectories.MyDocuments + "\\" +
                        System.Windows.Forms.Application.CompanyName + "\\" + Application.ProductName + "\\Maps";
            }
            // .mxd files are offered only when the ArcGIS licence is present; otherwise only .map
            // files are offered.
            if (OptionsDialog.EsriLicenseInstalled)
                this.openFileDialog1.Filter = "Map Files(*.map;*.mxd)|*.map;*.mxd";
            else
                this.openFileDialog1.Filter = "Map Files(*.map)|*.map";
            // Chosen files are handled by openFileDialog1_FileOk while ShowDialog is still
            // running.
            this.openFileDialog1.ShowDialog();
            this.openFileDialog1.Multiselect = false;

        }
        /// <summary>
        /// Adds one map node per existing file, into selectedCategory or at the top level. A
        /// missing file is reported in a message box, and an exception on one file is ignored so
        /// the remaining files are still loaded.
        /// </summary>
        private void LoadMaps(string[] fileNames)
        {
            for (int i = 0; i < fileNames.Length; i++)
            {
                try
                {
                    FileInfo fi = new FileInfo(fileNames[i]);
                    if (fi.Exists)
                    {
                        // Removes four characters starting at the first dot, so "Harbor.map"
                        // becomes "Harbor".
                        string name = fi.Name.Remove(fi.Name.IndexOf('.'), 4);
                        TreeNode newMapNode = new TreeNode(name);
                        newMapNode.Name = fi.FullName;
                        newMapNode.Tag = 1;

                        if (this.selectedCategory == null)
                            this.mapMenuTreeView.Nodes.Add(newMapNode);
                        else
                            this.selectedCategory.Nodes.Add(newMapNode);
                    }
                    else
                        MessageBox.Show("File " + fileNames[i] + " has been moved or deleted", "File Read Error");

                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// FileOk fires only after the user confirms at least one file, so FileNames[0] is present.
        /// The folder of that first file becomes the remembered map folder.
        /// </summary>
        private void openFileDialog1_FileOk(object sender, CancelEventArgs e)
        {
            mapFilePath = Path.GetDirectoryName(openFileDialog1.FileNames[0]);
            this.LoadMaps(this.openFileDialog1.FileNames);
        }
        /// <summary>
        /// Indent acts only on a top-level node. It creates a new category at the end of the top
        /// level, moves the node into it, and opens the category's name for editing. With one
        /// existing category, the new name is "Category2", without a space.
        /// </summary>
        private void moveRightButton_Click(object sender, EventArgs e)
        {
            if (this.mapMenuTreeView.SelectedNode != null)
            {
                int nextCategoryNumber = 1;
                TreeNode selectedNode = this.mapMenuTreeView.SelectedNode;
                foreach (TreeNode naviNode in mapMenuTreeView.Nodes)
                {
                    if ((int)naviNode.Tag == 0)
                        nextCategoryNumber++;
                }

                if (selectedNode.Parent == null)
                {
                    TreeNode category = new TreeNode("Category" + nextCategoryNumber.ToString());
                    category.Tag = 0;


                    this.mapMenuTreeView.Nodes.Add(category);
                    // A TreeNode can belong to only one collection, so it is detached before being
                    // added elsewhere; adding it while still attached would throw.
                    selectedNode.Remove();
                    category.Nodes.Add(selectedNode);

                    this.mapMenuTreeView.LabelEdit = true;
                    this.mapMenuTreeView.SelectedNode = category;
                    category.Expand();
                    category.BeginEdit();
                }
            }

        }
        /// <summary>
        /// Outdent moves a node out of its category and appends it at the end of the top level.
        /// </summary>
        private void outdentButton_Click(object sender, EventArgs e)
        {
            if (this.mapMenuTreeView.SelectedNode != null)
            {
                TreeNode selectedNode = this.mapMenuTreeView.SelectedNode;
                if (selectedNode.Parent != null)
                {

                    selectedNode.Remove();
                    this.mapMenuTreeView.Nodes.Add(selectedNode);

                }
            }

        }

        /// <summary>
        /// The index is read before the node is detached, and the node is reinserted at index - 1.
        /// For example, a node at 2 goes back in at 1. The first child and the first top-level node
        /// stay put.
        /// </summary>
        private void moveUpButton_Click(object sender, EventArgs e)
        {
            if (this.mapMenuTreeView.SelectedNode != null)
            {
                TreeNode selectedNode = this.mapMenuTreeView.SelectedNode;
                if (selectedNode.Parent != null)
                {
                    TreeNode parent = selectedNode.Parent;

                    if (parent.FirstNode != selectedNode)
                    {
                        int index = selectedNode.Parent.Nodes.IndexOf(selectedNode);
                        selectedNode.Remove();
                        parent.Nodes.Insert(index - 1, selectedNode);
                    }

                }
                else
                {
                    int index = this.mapMenuTreeView.Nodes.IndexOf(selectedNode);
                    if (index > 0)
                    {
                        selectedNode.Remove();
                        this.mapMenuTreeView.Nodes.Insert(index - 1, selectedNode);
                    }
                }
                // Detaching the node clears the selection, so the node is selected again to keep
                // the toolbar state and further moves on it.
                this.mapMenuTreeView.SelectedNode = selectedNode;
            }

        }
        /// <summary>
        /// The node is reinserted at index + 1 after being detached. For example, with [a, b, c], b
        /// at 1 is removed to give [a, c] and inserted at 2 to give [a, c, b]. The last node stays
        /// put.
        /// </summary>
        private void moveDownButton_Click(object sender, EventArgs e)
        {
            if (this.mapMenuTreeView.SelectedNode != null)
            {
                TreeNode selectedNode = this.mapMenuTreeView.SelectedNode;
                if (selectedNode.Parent != null)
                {
                    TreeNode parent = selectedNode.Parent;

                    if (parent.LastNode != selectedNode)
                    {
                        int index = selectedNode.Parent.Nodes.IndexOf(selectedNode);
                        selectedNode.Remove();
                        parent.Nodes.Insert(index + 1, selectedNode);
                    }

                }
                else
                {
                    int index = this.mapMenuTreeView.Nodes.IndexOf(selectedNode);
                    if (index < this.mapMenuTreeView.Nodes.Count - 1)
                    {
                        selectedNode.Remove();
                        this.mapMenuTreeView.Nodes.Insert(index + 1, selectedNode);
                    }
                }
                this.mapMenuTreeView.SelectedNode = selectedNode;
            }


        }

        /// <summary>
        /// A category that has children asks Yes/No/Cancel. Yes removes the category with its maps,
        /// No moves the maps to the end of the top level and then removes the category, and Cancel
        /// leaves everything unchanged. Empty categories and maps are removed at once.
        /// </summary>
        private void deleteButton_Click(object sender, EventArgs e)
        {
            if (this.mapMenuTreeView.SelectedNode != null)
            {
                TreeNode selectedNode = this.mapMenuTreeView.SelectedNode;
                if ((int)selectedNode.Tag == 0 && selectedNode.Nodes.Count > 0)
                {
                    DialogResult result = MessageBox.Show("Press Yes to delete the category an all map references.\n" +
                        "Press No to delete the category and move map references to top level menu.", "Category Delete Warning",
                        MessageBoxButtons.YesNoCancel);
                    if (result == DialogResult.Yes)
                        selectedNode.Remove();
                    else if (result == DialogResult.No)
                    {
                        // Always takes the first child, because each Remove shifts the remaining
                        // children down to index 0.
                        while (selectedNode.Nodes.Count > 0)
                        {
                            TreeNode node = selectedNode.Nodes[0];
                            node.Remove();
                            this.mapMenuTreeView.Nodes.Add(node);
                        }
                        selectedNode.Remove();
                    }
                }
                else
                {
                    selectedNode = this.mapMenuTreeView.SelectedNode;
                    selectedNode.Remove();
                    this.mapMenuTreeView.SelectedNode = null;
                }
                // A removed category has no TreeView. Clearing selectedCategory here stops
                // LoadMaps from adding maps into a node that is no longer shown.
                if (this.selectedCategory != null && this.selectedCategory.TreeView == null)
                    this.selectedCategory = null;
            }


        }

        /// <summary>
        /// Ends the edit, keeping the new label, and turns LabelEdit off so plain clicks do not
        /// start renaming.
        /// </summary>
        private void mapMenuTreeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            e.Node.EndEdit(false);
            this.mapMenuTreeView.LabelEdit = false;
        }

        /// <summary>
        /// Selects the node under the cursor for any mouse button, so a right-click makes the
        /// context menu act on the clicked node. AfterSelect is run directly so the button and menu
        /// states are recomputed on every click.
        /// </summary>
        private void mapMenuTreeView_MouseDown(object sender, MouseEventArgs e)
        {
            this.mapMenuTreeView.SelectedNode = this.mapMenuTreeView.GetNodeAt(e.X, e.Y);
            if (this.mapMenuTreeView.SelectedNode != null)
                this.mapMenuTreeView_AfterSelect(this, new TreeViewEventArgs(this.mapMenuTreeView.SelectedNode));
            else
            {
                // A click on empty space clears the target category, so new maps go to the top
                // level. It leaves only the add items usable.
                this.selectedCategory = null;
                this.addNewCategoryToolStripMenuItem.Visible = true;
                this.indentButton.Enabled = false;
                this.outdentButton.Enabled = false;
                this.editCategoryNameToolStripMenuItem.Visible = false;
                this.deleteToolStripMenuItem.Visible = false;
                this.indentToolStripMenuItem.Visible = false;
                this.outdentToolStripMenuItem.Visible = false;
                this.moveUpToolStripMenuItem.Visible = false;
                this.moveDownToolStripMenuItem.Visible = false;
                this.moveUpButton.Enabled = false;
                this.moveDownButton.Enabled = false;
                this.deleteButton.Enabled = false;
                this.toolStripSeparator1.Visible = false;
            }
        }
        /// <summary>
        /// Only category nodes (Tag 0) can be renamed.
        /// </summary>
        private void editCategoryNameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.mapMenuTreeView.SelectedNode != null &&
                (int)this.mapMenuTreeView.SelectedNode.Tag == 0)
            {
                this.mapMenuTreeView.LabelEdit = true;
                this.mapMenuTreeView.SelectedNode.BeginEdit();
            }
        }

        /// <summary>
        /// Sets which toolbar buttons and context items apply to the selected node. A category
        /// becomes the target for added maps. A map's parent becomes the target, so a map added
        /// after selecting a map lands beside it. Indent is offered only for top-level maps and
        /// outdent only for maps inside a category.
        /// </summary>
        private void mapMenuTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.addNewCategoryToolStripMenuItem.Visible = false;
            this.indentToolStripMenuItem.Visible = true;
            this.outdentToolStripMenuItem.Visible = false;
            this.moveUpToolStripMenuItem.Visible = true;
            this.moveDownToolStripMenuItem.Visible = true;
            this.deleteButton.Enabled = true;
            this.moveUpButton.Enabled = true;
            this.moveDownButton.Enabled = true;
            this.deleteToolStripMenuItem.Visible = true;
            this.toolStripSeparator1.Visible = true;

            if ((int)this.mapMenuTreeView.SelectedNode.Tag == 0)
            {
                this.selectedCategory = this.mapMenuTreeView.SelectedNode;
                this.indentButton.Enabled = false;
                this.outdentButton.Enabled = false;
                this.editCategoryNameToolStripMenuItem.Visible = true;
                this.deleteToolStripMenuItem.Visible = true;
                this.indentToolStripMenuItem.Visible = false;
                this.outdentToolStripMenuItem.Visible = false;
            }
            else if ((int)mapMenuTreeView.SelectedNode.Tag == 1)
            {
                this.selectedCategory = this.mapMenuTreeView.SelectedNode.Parent;
                if (this.selectedCategory == null)
                {
                    this.indentButton.Enabled = true;
                    this.outdentButton.Enabled = false;
                    this.indentToolStripMenuItem.Visible = true;
                    this.outdentToolStripMenuItem.Visible = false;
                }
                else
                {
                    this.indentButton.Enabled = false;
                    this.outdentButton.Enabled = true;
                    this.indentToolStripMenuItem.Visible = false;
                    this.outdentToolStripMenuItem.Visible = true;
                }

                this.editCategoryNameToolStripMenuItem.Visible = false;

            }


        }

        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            
        }
        private void MapMenuBuilder_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Only a left-button drag starts a move, and the dragged TreeNode itself is the drag data.
        /// </summary>
        private void mapMenuTreeView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                DoDragDrop(e.Item, DragDropEffects.Move);
            }
        }
        private void mapMenuTreeView_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.AllowedEffect;
        }

        private void mapMenuTreeView_DragOver(object sender, DragEventArgs e)
        {
            // Drag coordinates are in screen space and are converted to tree coordinates. The node
            // under the cursor is then selected, and DragDrop uses that selection as the drop
            // target.
            Point formP = this.mapMenuTreeView.PointToClient(new Point(e.X, e.Y));
            this.mapMenuTreeView.SelectedNode = this.mapMenuTreeView.GetNodeAt(formP);
        }

        /// <summary>
        /// Dropping on a category appends the dragged node to it. Dropping on a map inserts the
        /// dragged node at the index the target held, in the target's own collection. A drop on
        /// empty space does nothing.
        /// </summary>
        private void mapMenuTreeView_DragDrop(object sender, DragEventArgs e)
        {
            TreeNode newNode = (TreeNode)e.Data.GetData(typeof(TreeNode));
            if (this.mapMenuTreeView.SelectedNode == null)
                return;

            if ((int)this.mapMenuTreeView.SelectedNode.Tag == 0)
            {
                // Skips the move when the target category lies inside the dragged node.
                if (!ContainsNode(newNode, this.mapMenuTreeView.SelectedNode))
                {
                    newNode.Remove();
                    this.mapMenuTreeView.SelectedNode.Nodes.Add(newNode);
                    this.mapMenuTreeView.SelectedNode.Expand();
                }
            }
            else if ((int)mapMenuTreeView.SelectedNode.Tag == 1)
            {
                if(this.mapMenuTreeView.SelectedNode.Parent==null)
                {
                    int index = this.mapMenuTreeView.Nodes.IndexOf(this.mapMenuTreeView.SelectedNode);

                    newNode.Remove();
                    this.mapMenuTreeView.Nodes.Insert(index, newNode);
                }
                else
                {
                    int index = this.mapMenuTreeView.SelectedNode.Parent.Nodes.IndexOf(this.mapMenuTreeView.SelectedNode);

                    newNode.Remove();
                     this.mapMenuTreeView.SelectedNode.Parent.Nodes.Insert(index, newNode);
                }
            }
        }
        /// <summary>
        /// Walks up from node2 through its ancestors and returns true if node1 is one of them. For
        /// example, for a map inside category C, ContainsNode(C, map) is true and ContainsNode(map,
        /// C) is false.
        /// </summary>
        private bool ContainsNode(TreeNode node1, TreeNode node2)
        {
            if (node2.Parent == null) return false;
            if (node2.Parent.Equals(node1)) return true;
            return ContainsNode(node1, node2.Parent);
        }

        private void categoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.MakeNewCategory();
        }
        #endregion
        /// <summary>
        /// Categories with no children are dropped. Every other category becomes a submenu, and
        /// top-level maps become plain items, all in tree order.
        /// </summary>
        public ToolStripMenuItem MakeMapMenu()
        {
            ToolStripMenuItem mapMenu = new ToolStripMenuItem("Maps");

            foreach (TreeNode mapNode in this.mapMenuTreeView.Nodes)
            {
                if ((int)mapNode.Tag == 0 && mapNode.Nodes.Count > 0)
                {
                    ToolStripMenuItem categoryMenu = new ToolStripMenuItem(mapNode.Text);
                    mapMenu.DropDownItems.Add(categoryMenu);
                    foreach (TreeNode node in mapNode.Nodes)
                    {
                        MakeAMapMenuItem(categoryMenu, node.Text, node.Name);
                    }
                }
                else if ((int)mapNode.Tag == 1)
                    MakeAMapMenuItem(mapMenu, mapNode.Text, mapNode.Name);
            }
            return mapMenu;
        }

        private ToolStripMenuItem MakeAMapMenuItem(ToolStripMenuItem owner, string name, string fileName)
        {
            ToolStripMenuItem newMapMenuItem = new ToolStripMenuItem(name);
            newMapMenuItem.Name = fileName;
            owner.DropDownItems.Add(newMapMenuItem);

            // Restores the check mark on the map that was checked when the dialog opened, matched
            // by file path.
            if (newMapMenuItem.Name == this.selectedMap)
                newMapMenuItem.Checked = true;

            return newMapMenuItem;
        }
        /// <summary>
        /// Reads NUMMAPS entries named MAP0 to MAPn-1, each either "path" or "path;category". The
        /// entries are read from the highest index down, and each item is inserted at index 0, so
        /// the final order runs from MAP0 upward. A category sits where its highest-numbered map
        /// would have sat. Missing files and, without the licence, .mxd files are left out.
        /// </summary>
        public static ToolStripMenuItem MakeMapMenuFromIniFile(IniFile iniFile)
        {
            mapFilePath = string.Empty;
            badMapFile = false;
            iniFile.Section = "MAP";

            List<string> mapList = new List<string>();
            int numMaps = iniFile.GetIntVal("NUMMAPS", 0);
            ToolStripMenuItem mapMenu = new ToolStripMenuItem("Maps");
            while (numMaps > 0)
            {
                // The decrement happens before the key is built, so with NUMMAPS 3 the keys read
                // are MAP2, MAP1 and MAP0.
                string mapFileName = iniFile.GetStrVal("MAP" + (--numMaps).ToString(), "");
                if (mapFileName.Contains(";"))
                {
                    // Splits at the first semicolon. For example, "Harbor.map;Ports" gives the
                    // category "Ports" and the file "Harbor.map".
                    int catIndex = mapFileName.IndexOf(';');
                    string catName = mapFileName.Remove(0, catIndex + 1);
                    mapFileName = mapFileName.Remove(catIndex, mapFileName.Length - catIndex);
                    if (MapFileOffered(mapFileName))
                    {
                        AddMapToCategoryMenu(mapMenu, catName, mapFileName);
                    }

                }
                else if (MapFileOffered(mapFileName))
                    MakeMapMenuItem(mapMenu, mapFileName);

                // Because reading runs downward, the remembered folder comes from the
                // highest-numbered entry, even one that was left out.
                if (mapFilePath == string.Empty)
                    mapFilePath = System.IO.Path.GetDirectoryName(mapFileName); 
            }

            // Counts maps in display order across submenus and the top level, which is the same
            // numbering SaveMapMenuInfoInIniFile uses. For example, with [Ports{A, B}, C], a
            // MAPSEL of 2 checks C.
            int selectedMapIndex = iniFile.GetIntVal("MAPSEL", 0);
            int mapIndex = -1;
            foreach (ToolStripMenuItem mapItem in mapMenu.DropDownItems)
            {
                if (mapItem.DropDownItems.Count > 0)
                {
                    foreach (ToolStripMenuItem m in mapItem.DropDownItems)
                    {
                        mapIndex++;
                        if (mapIndex == selectedMapIndex)
                            m.Checked = true;
                    }
                }
                else
                {
                    mapIndex++;
                    if (mapIndex == selectedMapIndex)
                        mapItem.Checked = true;
                }
            }
            return mapMenu;
        }
        /// <summary>
        /// A listed map file must exist; an .mxd map is left out without the ArcGIS licence, as in
        /// the file dialog.
        /// </summary>
        private static bool MapFileOffered(string mapFileName)
        {
            // File.Exists returns false instead of throwing for an empty or malformed path.
            return File.Exists(mapFileName) && (OptionsDialog.EsriLicenseInstalled || !mapFileName.EndsWith(".mxd", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Reuses the first top-level item whose Text equals the category name. Otherwise it
        /// inserts a new category at the front, but only when a display name can be derived from
        /// the file.
        /// </summary>
        private static void AddMapToCategoryMenu(ToolStripMenuItem mapMenu, string catName, string mapFileName)
        {
            ToolStripMenuItem catMenu = null;
            if (mapMenu.DropDownItems.Count > 0)
            {
                foreach (ToolStripMenuItem mapMenuItem in mapMenu.DropDownItems)
                {
                    if (mapMenuItem.Text == catName)
                    {
                        catMenu = mapMenuItem;
                        break;
                    }
                }

            }

            if (catMenu == null && GetMapNameFromFileName(mapFileName).Length > 0)
            {
                catMenu = new ToolStripMenuItem(catName);
                mapMenu.DropDownItems.Insert(0, catMenu);
            }
            if (catMenu != null)
                badMapFile = !MakeMapMenuItem(catMenu, mapFileName);
        }
        /// <summary>
        /// Inserts the item at the front of its owner, which keeps the downward reading loop in
        /// ascending order. It returns false, after showing a message, only when the file name is
        /// empty.
        /// </summary>
        private static bool MakeMapMenuItem(ToolStripMenuItem catMenu, string mapFileName)
        {
            string mapName = MapMenuBuilder.GetMapNameFromFileName(mapFileName);
            if (mapFileName.Length > 0)
            {
                ToolStripMenuItem mapMenuItem = new ToolStripMenuItem(MapMenuBuilder.GetMapNameFromFileName(mapFileName));
                mapMenuItem.Name = mapFileName;
                catMenu.DropDownItems.Insert(0, mapMenuItem);

                return true;
            }
            else
                MessageBox.Show("The file " + mapFileName + " is not accessible.\n The file may have been moved or deleted.", "File Error");
            return false;
        }
        /// <summary>
        /// Returns the file name without its extension. It returns "" when the file does not exist
        /// or the path cannot be read.
        /// </summary>
        private static string GetMapNameFromFileName(string fileName)
        {
            string name = "";
            try
            {
                FileInfo fi = new FileInfo(fileName);
                if (fi.Exists)
                {
                    name = fi.Name.Remove(fi.Name.IndexOf('.'), 4);
                }
            }
            catch (Exception)
            {
                return "";
            }
            return name;
        }

        /// <summary>
        /// Writes one key per map in display order, numbered from 0. A categorized map is written
        /// as "path;category". Items with an empty Name are skipped and do not use a number.
        /// </summary>
        public static void SaveMapMenuInfoInIniFile(ToolStripMenuItem mapMenu, IniFile iniFile)
        {
            badMapFile = false;
            iniFile.Section = "MAP";
            int mapCount = -1;
            int selectedMapIndex = 0;
            try
            {

                foreach (ToolStripMenuItem mapMenuItem in mapMenu.DropDownItems)
                {
                    if (mapMenuItem.DropDownItems.Count > 0)
                    {
                        string categoryName = mapMenuItem.Text;
                        foreach (ToolStripMenuItem categoryMenuItem in mapMenuItem.DropDownItems)
                        {
                            if (categoryMenuItem.Name.Length > 0)
                            {
                                iniFile.SetVal("MAP" + (++mapCount).ToString(), categoryMenuItem.Name + ";" + categoryName);
                                if (categoryMenuItem.Checked)
                                    selectedMapIndex = mapCount;
                            }
                        }
                    }
                    else if (mapMenuItem.Name.Length > 0)
                    {
                        iniFile.SetVal("Map" + (++mapCount).ToString(), mapMenuItem.Name);
                        if (mapMenuItem.Checked)
                            selectedMapIndex = mapCount;
                    }
                }

            }
            catch (Exception)
            {
            }
            // mapCount starts at -1, so three maps leave it at 2 and NUMMAPS is written as 3; an
            // empty menu writes 0. MAPSEL is the index of the last checked map, or 0 when none is
            // checked.
            iniFile.SetVal("NUMMAPS", mapCount + 1);
            iniFile.SetVal("MAPSEL", selectedMapIndex);
        }
        public static bool BadMapFile
        {
            get
            {
                return MapMenuBuilder.badMapFile;
            }
        }

        /// <summary>
        /// Delete and Backspace go through the delete button, so keyboard deletes get the same
        /// category prompt.
        /// </summary>
        private void mapMenuTreeView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
                this.deleteButton.PerformClick();
        }

    }
}
