/*
 * Partial Form1 event handlers for the map, view, status strip, audio monitor, receiver scan,
 * display and network menus. The first map action swaps the placeholder panel1 for dopMapControl1,
 * which then serves as the form's map. Each map in the maps menu is a ToolStripMenuItem whose Name
 * holds the map's full file path; that Name is how maps are matched. Each time a map item is added
 * or replaced, the menu is written to the current ini file and the mission file is marked as
 * changed. Other handlers show or enable menu items from the current run, scan and option state
 * whenever a menu is opened.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading;

using Galtebex.ControlPointLibrary;
using Galtebex.Mapping;
using Galtebex.Utilities;
using Galtebex.NetworkMonitoring;

namespace Galtebex.ControlPoint 
{
    /// <summary>
    /// This is an instance of the SignalTrack application that will take
    /// in data from a remote DF controller or from a network connection
    /// and display the data onto a map
    /// </summary>
    public partial class Form1 : System.Windows.Forms.Form
    {
        #region Miscellaneous Menu Routines
        /// <summary>
        /// Creates a map under the chosen name and puts it first in the maps menu as the only
        /// checked item. The new item gets no Name and no Click handler here; FillInMapMenuName
        /// supplies both after the map is first saved.
        /// </summary>
        private void newMapToolStripMenuItem_Click(object sender, EventArgs e)
        {
            NewMapNameForm form = new NewMapNameForm();
            if(form.ShowDialog() == DialogResult.OK)
            {
                InstallMapControlInPanel();
                // The menu, window title and ini file are updated only when the map control
                // reports that it created the map.
                if(dopMapControl1.MakeNewESRIMap(form.MapName))
                {  
                    ToolStripMenuItem newMap = new ToolStripMenuItem(form.MapName);
                    mapsToolStripMenuItem.DropDownItems.Insert(0,newMap);
                    UncheckAllMapMenuItems();
                    this.Text = OptionsDialog.MissionName + "  " + newMap.Text;
                    newMap.Checked = true;
                    MapMenuBuilder.SaveMapMenuInfoInIniFile(mapsToolStripMenuItem, OptionsDialog.CurrentIniFile);
                    OptionsDialog.MissionFileChanged = true;
                }                         
            }
            // Disposed on every path, because a form shown with ShowDialog is not disposed when it
            // closes.
            form.Dispose();
        }

        private void dopMapControl1_NewMapOpened(object sender, System.EventArgs e)
        {
            PutNewESRIMapInMapMenu();
        }

        private void dopMapControl1_MapChanged(object sender, EventArgs e)
        {
            // Keeps Save enabled only while the map control reports unsaved changes.
            saveMapToolStripMenuItem.Enabled = dopMapControl1.MapHasChanged;
        }

        #endregion

        #region Map Menu Routines

        /// <summary>
        /// Does its work only while panel1 is still on the form, so later calls do nothing and the
        /// map control is installed once.
        /// </summary>
        private void InstallMapControlInPanel()
        {
            if (this.Controls.Contains(panel1))
            {
                dopMapBox1.Hide();
                panel1.Hide();
                this.Controls.Remove(panel1);
                this.Controls.Add(dopMapControl1);
                // Index 0 brings the map control to the front of the z-order so it draws above the
                // form's other controls.
                this.Controls.SetChildIndex(dopMapControl1, 0);
                dopMapControl1.Show();
                dopMapControl1.Focus();
                // From here on, the form's map field refers to the map control instead of the map
                // box.
                map = dopMapControl1;
                saveMapAsToolStripMenuItem.Visible = true;
                saveMapToolStripMenuItem.Visible = true;
                saveMapToolStripMenuItem.Enabled = dopMapControl1.MapHasChanged;
                if(roseForm != null)
                {
                    roseForm.Hide();
                }
            }
        }

        private void openMapToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            InstallMapControlInPanel();
            dopMapControl1.OpenNewMap();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Adds the map control's current file to the top of the maps menu unless an item with that
        /// path already exists, either at the top level or one submenu down.
        /// </summary>
        private void PutNewESRIMapInMapMenu()
        {
            string mapName;
            ToolStripMenuItem mapItem;
            
            // The foreach casts each item to ToolStripMenuItem. An item of another type throws,
            // the exception is discarded, and the method goes on to add a new item.
            try
            {
                foreach (ToolStripMenuItem menuItem in this.mapsToolStripMenuItem.DropDownItems)
                {
                    if (menuItem.Name == dopMapControl1.MapFileName)
                    {
                        return;
                    }
                    foreach (ToolStripMenuItem dropDownItem in menuItem.DropDownItems)
                    {
                        if (dropDownItem.Name == dopMapControl1.MapFileName)
                        {
                            return;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            mapName = Path.GetFileName(dopMapControl1.MapFileName);
            // Removes the last dot and the three characters after it. For example,
            // "C:\maps\Area.mxd" becomes "Area.mxd" and then "Area".
            mapName = mapName.Remove(mapName.LastIndexOf('.'), 4);

            mapItem = new ToolStripMenuItem(mapName);
            mapItem.Click += new EventHandler(MapSelect_Click);
            // Storing the full path in Name lets later searches find this item again and lets
            // MapSelect_Click know which file to open.
            mapItem.Name = dopMapControl1.MapFileName;
            UncheckAllMapMenuItems();
            this.mapsToolStripMenuItem.DropDownItems.Insert(0, mapItem);
            mapItem.Checked = true;
            MapMenuBuilder.SaveMapMenuInfoInIniFile(this.mapsToolStripMenuItem, OptionsDialog.CurrentIniFile);
            OptionsDialog.MissionFileChanged = true;
        }

        private void saveMapToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            dopMapControl1.SaveMapCommand();
            this.Cursor = Cursors.Arrow;
            FillInMapMenuName();
        }

        /// <summary>
        /// Gives the first checked top-level item the current file path as its Name and attaches
        /// the select handler. This completes items created by New Map, which have no Name until
        /// the map is saved.
        /// </summary>
        private void FillInMapMenuName()
        {
            try
            {
                foreach (ToolStripMenuItem menuItem in this.mapsToolStripMenuItem.DropDownItems)
                {
                    if (menuItem.Checked && menuItem.Name != dopMapControl1.MapFileName)
                    {
                        menuItem.Name = dopMapControl1.MapFileName;
                        menuItem.Click += new EventHandler(MapSelect_Click);
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        private void saveMapAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            // The checked item is captured before the save, because it is removed only once the
            // save succeeds.
            ToolStripMenuItem currentMapItem = GetCheckedMapMenuItem();
            if (dopMapControl1.SaveMapAsCommand())
            {
                mapsToolStripMenuItem.DropDownItems.Remove(currentMapItem);
                this.Cursor = Cursors.Arrow;
                // Names whichever top-level item is checked after the old item is removed; the
                // menu is then saved to the ini file.
                FillInMapMenuName();
                MapMenuBuilder.SaveMapMenuInfoInIniFile(this.mapsToolStripMenuItem, OptionsDialog.CurrentIniFile);
            }

        }


        /// <summary>
        /// Ensures the current map file is in the menu. It returns early if an item already has the
        /// map's path. If no item is checked, the map is added. If the checked item's path is not a
        /// file on disk, that item is replaced by the current map.
        /// </summary>
        private void ReplaceESRIMapInMapMenu()
        {
            ToolStripMenuItem checkedMenu = null;

            try
            {
                foreach (ToolStripMenuItem menuItem in this.mapsToolStripMenuItem.DropDownItems)
                {
                    if (menuItem.Name == dopMapControl1.MapFileName)
                    {
                        return;
                    }
                    if (menuItem.Checked)
                    {
                        checkedMenu = menuItem;
                        break;
                    }
                    foreach (ToolStripMenuItem dropDownItem in menuItem.DropDownItems)
                    {
                        if (dropDownItem.Name == dopMapControl1.MapFileName)
                        {
                            return;
                        }
                        if (dropDownItem.Checked)
                        {
                            checkedMenu = menuItem;
                            // This break leaves only the submenu loop, so the outer scan goes on
                            // and a later item can still cause a return or change checkedMenu.
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            if (checkedMenu == null)
            {
                PutNewESRIMapInMapMenu();
            }
            else
            {
                if (!File.Exists(checkedMenu.Name))
                {
                    mapsToolStripMenuItem.DropDownItems.Remove(checkedMenu);
                    PutNewESRIMapInMapMenu();
                }
            }
        }
        #endregion

        #region GoogleEarth

        /// <summary>
        /// Runs each time View is clicked, so item visibility and the Start/Stop label reflect
        /// Google Earth's state at that moment.
        /// </summary>
        private void viewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (GoogleEarth.GoogleEarthEnabled)
            {
                startGoogleEarthToolStripMenuItem.Visible = true;
                toolStripSeparator11.Visible = true;
                if (GoogleEarth.GoogleEarthRunning)
                {
                    startGoogleEarthToolStripMenuItem.Text = "Stop Google Earth";
                }
                else
                {
                    startGoogleEarthToolStripMenuItem.Text = "Start Google Earth";
                }
            }
            else
            {
                startGoogleEarthToolStripMenuItem.Visible = false;
                toolStripSeparator11.Visible = false;
            }

            if (OptionsDialog.AudioMonitoringEnabled)
            {
                audioMonitorToolStripMenuItem.Visible = true;
                toolStripSeparator12.Visible = true;
            }
            else
            {
                audioMonitorToolStripMenuItem.Visible = false;
                toolStripSeparator12.Visible = false;
            }
        }

        /// <summary>
        /// Toggles Google Earth: stops it when it is running, otherwise starts it through dopData.
        /// </summary>
        private void startGoogleEarthToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (GoogleEarth.GoogleEarthRunning)
            {
                GoogleEarth.StopGoogleEarth();
            }
            else
            {
                dopData.StartupGoogleEarth(this);
            }
        }
        #endregion        

        #region Lat/Long/Time Status Strip
        /// <summary>
        /// Widens the status field so its text fits, with 6 pixels of padding. It never shrinks the
        /// field. For example, text measuring 120.4 gives 126.4, which is truncated to a width of
        /// 126.
        /// </summary>
        private void latLongToolText_Paint(object sender, PaintEventArgs e)
        {
            SizeF stringSize = new SizeF();
            stringSize = e.Graphics.MeasureString(latLongToolText.Text,
                                                latLongToolText.Font);

            if (stringSize.Width + 6 > latLongToolText.Width)
            {
                latLongToolText.Width = (int)(stringSize.Width + 6);
            }
        }

        private void mgrsToolText_Paint(object sender, PaintEventArgs e)
        {
            SizeF stringSize = new SizeF();
            stringSize = e.Graphics.MeasureString(mgrsToolText.Text,
                                                mgrsToolText.Font);

            if (stringSize.Width + 6 > mgrsToolText.Width)
            {
                mgrsToolText.Width = (int)(stringSize.Width + 6);
            }
        }
        #endregion
        #region Audio Monitor

        private void audioMonitorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetupAudioMonitoring();
            audioMonitorForm.Show();
        }

        /// <summary>
        /// Reuses a single audio monitor form and rebuilds its site list from scratch each time.
        /// </summary>
        private void SetupAudioMonitoring()
        {
            if (audioMonitorForm == null)
            {
                audioMonitorForm = new AudioMonitorForm();
            }

            audioMonitorForm.ClearSites();
            // The port is assigned before the sites are set up, so the MPT sites send to it.
            audioMonitorForm.IPPort = OptionsDialog.AudioMonitoringPort;

            // Only LocalEthernetSite and MPTSite sites are considered. A site is added to the form
            // only when it is enabled and has audio monitoring enabled.
            foreach (LocalSite site in dopData.localSites)
            {
                if (site is LocalEthernetSite || site is MPTSite)
                {
                    if (site.Enabled && site.AudioMonitoringEnabled)
                    {
                        audioMonitorForm.AddSite(site);
                    }
                    // Every MPT site is told to start audio monitoring on the port, whether or not
                    // it was added to the form. The cast keeps only the low 16 bits of the port.
                    if (site is MPTSite)
                    {
                        (site as MPTSite).StartAudioMonitoring((UInt16)audioMonitorForm.IPPort);
                    }
                }
            }
        }
        #endregion

        #region Receiver Scan

         /// <summary>
         /// Uses the first checked item in the control site menu. If no item is checked, or the
         /// checked item's Tag is not a LocalSite, the error message is shown instead.
         /// </summary>
         private void editRXMemoriesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LocalSite localSite = null;
            foreach (ToolStripMenuItem menuItem in controlSiteToolStripMenuItem.DropDownItems)
            {
                if (menuItem.Checked)
                {
                    localSite = menuItem.Tag as LocalSite;
                    break;
                }
            }
            if (localSite != null)
            {
                RXChannelMemoryForm memoryForm = new RXChannelMemoryForm(localSite);
                memoryForm.ShowDialog();
            }
            else
            {
                MessageBox.Show("No Control Site has been specified.\n Select a Control Site from the drop down menu.",
                                "Control Site Error",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }

        }


        /// <summary>
        /// One menu item serves as both Stop Scan and Start Scan. Start is offered only when a bank
        /// is selected (BankToScan &gt;= 0), the run button is checked and a control site is set.
        /// </summary>
        private void toolStripDropDownButton1_DropDownOpening(object sender, EventArgs e)
        {
            if (currentlyScanning)
            {
                stopScanToolStripMenuItem.Text = "Stop Scan";
                stopScanToolStripMenuItem.Visible = true;
            }
            else
            {
                if ((BankToScan >= 0) && (runButton.Checked) && (controlSite != null))
                {
                    stopScanToolStripMenuItem.Text = "Start Scan";
                    stopScanToolStripMenuItem.Visible = true;
                }
                else
                {
                    stopScanToolStripMenuItem.Visible = false;
                }

            }
            // Channel memories can be edited only while a control site is set and the stop button
            // is checked.
            editRXMemoriesToolStripMenuItem.Enabled = ((controlSite != null) && stopButton.Checked);
            scanBankToolStripMenuItem.Enabled = (controlSite != null);
        }

        private void controlSiteToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem menuItem in controlSiteToolStripMenuItem.DropDownItems)
            {
                // The control site can be changed only while the stop button is checked.
                menuItem.Enabled = stopButton.Checked;
            }
        }
        #endregion

        #region Display Menu
        private void showAverageEstimatedPositionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            dopData.ShowAveragePositionEstimate = this.showAverageEstimatedPositionToolStripMenuItem.Checked;
            // The section is selected before the value is written, so SHOWAVGESTIMATE is stored
            // under DISPLAY.
            OptionsDialog.CurrentIniFile.Section = "DISPLAY";
            OptionsDialog.CurrentIniFile.SetVal("SHOWAVGESTIMATE", dopData.ShowAveragePositionEstimate);
        }
        #endregion

        #region NetworkEvents
        private void networkFrequencyChangeTimer_Tick(object sender, EventArgs e)
        {
            // Stopping the timer first makes each start send exactly one frequency message,
            // carrying the network frequency held at tick time.
            networkFrequencyChangeTimer.Stop();
            DFNetworkMonitor.SendNetworkMonitoringMessage(NetworkMessaging.NetworkMessages.MakeFrequencyMessage(OptionsDialog.NetworkFrequency));
        }


        #endregion

        /// <summary>
        /// Delegate signatures for handlers of fixed site, mobile site and slave NCS data events.
        /// </summary>
        public delegate void FixedSiteDataHandler(object sender, System.EventArgs e);
        public delegate void MobileSiteDataHandler(object sender, MobileSiteDataReceivedEventArgs e);
        public delegate void SlaveNCSDataHandler(object sender, SlaveRecveivedNCSDataEventArgs e);
        #region Scan Code

        private void scanBankToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // The scan bank submenu is rebuilt every time it opens, so it always reflects the
            // current banks.
            BuildScanBankMenu();
        }
        #endregion

    }


}
