/*
 * Lets the operator save, open and start missions, rebuild the map menu, toggle display and mobile
 * options, and run beacon calibration for fixed or mobile sites. Save As writes the current ini
 * data to a copy that becomes the mission file, and Open clears all sites, channels and maps
 * before reloading from the chosen file. Calibration retunes the sites to the beacon's frequency
 * and turns on running and slave mode if needed. It then counts bearing events until enough have
 * arrived, and restores the saved frequency and button states afterwards. One calibrationTimer
 * serves first as the failure timeout and then to hide the success label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Timers;
using System.Threading;
using System.Windows.Forms;
using System.Net.Sockets;
using System.IO.Ports;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;

using Galtebex.Utilities;
using Galtebex.ControlPointLibrary;
using Galtebex.RemoteControlLibrary;
using Galtebex.NetworkMonitoring;
using Galtebex.SerialLibrary;
using Galtebex.Wizards;
using Galtebex.Mapping;
using Galtebex.ZenmeLia;
using Galtebex.TextMessaging;

using Galtebex.GPSTime;
using System.Drawing.Imaging;

namespace Galtebex.ControlPoint
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Draws the mission name and the GPS time in a white box centred at the top of the image,
        /// with the name at y=5 and the time at y=25. The box is as wide as the wider of the two
        /// strings and twice the date's height. For an 800 px image with text widths 200 and 150,
        /// the box starts at x=(800-200+2)/2=301.
        /// </summary>
        private static void AddNameAndDateToScreenImage(Bitmap mapImg, Graphics gc, String mName)
        {
            Font DateNameFont = new Font("Times New Roman", 16, FontStyle.Bold);
            SizeF missionNameSize = gc.MeasureString(mName, DateNameFont);
            SizeF dateSize = gc.MeasureString(GPSTimeSynchronizer.Now.ToString(), DateNameFont);
            Rectangle r = new Rectangle((mapImg.Width - (int)Math.Max(missionNameSize.Width, dateSize.Width) + 2) / 2, 5,
                (int)Math.Max(missionNameSize.Width, dateSize.Width), 2*(int)dateSize.Height);
            gc.FillRectangle(Brushes.White, r);
            gc.DrawString(mName, DateNameFont, new SolidBrush(Color.Black), new PointF(mapImg.Width / 2 - missionNameSize.Width / 2, 5));
            gc.DrawString(GPSTimeSynchronizer.Now.ToString(), DateNameFont, new SolidBrush(Color.Black), new PointF(mapImg.Width / 2 - dateSize.Width / 2, 25)); 
        }

        /// <summary>
        /// Paints the status strip in a 22 px band starting at y=mapImg.Height, so it only shows if
        /// gc draws on a surface at least 22 px taller than mapImg.
        /// </summary>
        private void AddStatusStripToScreenImage(Bitmap mapImg, Graphics gc)
        {
            Rectangle r = new Rectangle(0, mapImg.Height, mapImg.Width, 22); 
            gc.FillRectangle(new SolidBrush(SystemColors.Control), r);

            int x = 0;    // spread out the status strip labels horizontally
            foreach (ToolStripStatusLabel tsl in statusStrip1.Items)
            {
                // Empty labels are skipped and leave no gap, so each visible label sits 60 px to
                // the right of the one before.
                if (tsl.Text.Length > 0)
                {
                    Rectangle rect = new Rectangle(x, mapImg.Height, 60, 22);
                    gc.FillRectangle(new SolidBrush(tsl.BackColor), rect); // add the background color
                    gc.DrawString(tsl.Text, tsl.Font, new SolidBrush(tsl.ForeColor), rect);
                    x += 60; // add spacing
                }
            }
        }
        
#region Responders
        /// <summary>
        /// Only prepares and shows the Save As dialog; the save itself happens in
        /// saveMissionFileDialog_FileOk. The mission folder is created first so InitialDirectory
        /// points at an existing folder.
        /// </summary>
        private void saveMissionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Directory.Exists(OptionsDialog.MissionFolder))
            {
                Directory.CreateDirectory(OptionsDialog.MissionFolder);
            }
            this.saveMissionFileDialog.InitialDirectory = OptionsDialog.MissionFolder;
            if (OptionsDialog.MissionFileName.Length > 0)
            {
                saveMissionFileDialog.FileName = GetMissionFileName();
            }
            else
            {
                saveMissionFileDialog.FileName = "SavedMission.dop";
            }
            saveMissionFileDialog.ShowDialog();
        }

        /// <summary>
        /// Copies the current ini file to the chosen path, and on success makes that path the
        /// current mission file. On failure the mission name, folder and changed flag stay as they
        /// were, and only an error box is shown.
        /// </summary>
        private void saveMissionFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            string oldFileName = null;
            if (OptionsDialog.MissionFileName.Length > 0)  // This is a hybrid file so we will want to delete it eventually
            {
                oldFileName = OptionsDialog.MissionFileName;
            }

            IniFile saveFile = OptionsDialog.CurrentIniFile;
            if (saveFile.MakeACopyOfFile(saveMissionFileDialog.FileName)) // Saved file becomes the current mission file
            {
                OptionsDialog.MissionFolder = Path.GetDirectoryName(saveMissionFileDialog.FileName);
                OptionsDialog.MissionFileName = this.saveMissionFileDialog.FileName;

                // show currently selected map name in caption bar
                try
                {
                    // The foreach casts each drop-down item to ToolStripMenuItem, so a separator
                    // reached before a checked item throws InvalidCastException and the catch
                    // shows the mission name alone.
                    foreach (ToolStripMenuItem tsmi in mapsToolStripMenuItem.DropDownItems)
                    {
                        if (tsmi.Checked)
                        {
                            Text = OptionsDialog.MissionName + "  " + tsmi.Text;
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    Text = OptionsDialog.MissionName;
                }
                MakeTempMissionsFile();
                dopData.StartupGoogleEarth(this);
                OptionsDialog.MissionFileChanged = false;
                // The old file is deleted last, after the new file is the current mission, so a
                // failure earlier never loses both copies. Kept when it is the new working copy.
                if (oldFileName != null && !string.Equals(oldFileName, OptionsDialog.MissionFileName, StringComparison.OrdinalIgnoreCase))
                    File.Delete(oldFileName);
            }
            else
            {
                MessageBox.Show("Unable to save mission file", "File Error");
            }
        }

        /// <summary>
        /// Returns without opening anything if the user cancels the save-changes prompt. The dialog
        /// is given only the file name part, because the folder is set through InitialDirectory.
        /// </summary>
        private void openMissionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (OverwriteMissionFile())
            {
                if (!Directory.Exists(OptionsDialog.MissionFolder))
                {
                    Directory.CreateDirectory(OptionsDialog.MissionFolder);
                }
                openMissionFileDialog.InitialDirectory = OptionsDialog.MissionFolder;
                if (OptionsDialog.MissionFileName.Length > 0)
                {
                    openMissionFileDialog.FileName = Path.GetFileName(GetMissionFileName());
                }
                else
                {
                    openMissionFileDialog.FileName = "";
                }
                openMissionFileDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Runs in a fixed order: the old mission is torn down before the new file name is set and
        /// its options loaded, and the sites, monitor server, remote servers and GPS time are
        /// rebuilt from the loaded ini afterwards. The changed flag is cleared last, because
        /// loading counts as unchanged.
        /// </summary>
        private void openMissonFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            ClearOutAllTheOldStuff();
            OptionsDialog.MissionFileName = openMissionFileDialog.FileName;
            OptionsDialog.LoadOptions();
            dopData.StartupGoogleEarth(this);
            Text = OptionsDialog.MissionName;
            if (OptionsDialog.ConfiguredAsMobile)
            {
                MakeActiveMobileSite();
            }
            CreateNetworkMonitorServer();
            FormLoadFromIniFile(OptionsDialog.CurrentIniFile);
            SetupRemoteIPServers();
            MakeTempMissionsFile();
            OptionsDialog.MissionFileChanged = false;
            // ClearOutAllTheOldStuff stopped the GPS time synchronizer, so it is set up again here
            // for the new mission.
            SetupGpsTime();
        }

        /// <summary>
        /// Clear out all the sites, channels, maps; reset all the toolstrips
        /// </summary>
        private void ClearOutAllTheOldStuff()
        {
            // Remove maps added to the Map menu from the previous mission (the shared Map Builder
            // item is kept)
            mapsToolStripMenuItem.DropDownItems.Remove(mapBuilderToolStipMenuItem);
            // Removes index 0 each pass and disposes it until the menu is empty; the Map Builder
            // item was detached just before, so it is not disposed.
            while (mapsToolStripMenuItem.DropDownItems.Count > 0)
            {
                ToolStripItem tsi = mapsToolStripMenuItem.DropDownItems[0];
                mapsToolStripMenuItem.DropDownItems.Remove(tsi);
                tsi.Dispose();
            }
            if (serialPort1.IsOpen)
            {
                serialPort1.Close();
            }
            // Closes the serial port and sets its name to "NONE", which leaves no port selected
            // until the new mission configures one.
            serialPort1.PortName = "NONE";

            DeleteAllChannels();

            // Delete all the local sites from the memory and all references to them
            while (dopData.localSites.Count > 0)
            {
                // RemoveLocalSite must take the site out of dopData.localSites, or this loop never
                // ends.
                LocalSite site = dopData.localSites[0];
                site.Disconnect(false);
                RemoveLocalSite(site);
            }

            // Delete all the virtual sites from the memory and all references to them
            while (dopData.virtualSites.Count > 0)
            {
                VirtualSite virtualSite = dopData.virtualSites[0];
                dopData.virtualSites.Remove(virtualSite);
                virtualSite.Dispose();
            }

            // Delete all the NCS sites from the memory and all references to them
            while (dopData.ncsSites.Count > 0)
            {
                NCSSite ncsSite = dopData.ncsSites[0];
                dopData.ncsSites.Remove(ncsSite);
                ncsSite.Dispose();
            }

            // Delete all the saved mobile sites from the memory and all references to them
            while (dopData.savedMobileSites.Count > 0)
            {
                SavedMobileSite mob = dopData.savedMobileSites[0];
                dopData.savedMobileSites.Remove(mob);
                mob.Dispose();
            }
            
            // Disconnect and delete the active mobile site from the memory and all references to it
            while (dopData.ActiveMobileSite != null)
            {
                // The reference is cleared before Dispose, so the loop exits after one pass and
                // nothing else reaches a disposed site through dopData.
                LocalActiveMobileSite mats = dopData.ActiveMobileSite;
                mats.Disconnect(false);
                dopData.ActiveMobileSite = null;
                mats.Dispose();
            }
            dopData.ActiveMobileSite = null;

            // Delete the active mobile MPT mission site from memory and all references to it
            while (dopData.ActiveMobileMPTSite != null)
            {
                MPTMobileSite mts = dopData.ActiveMobileMPTSite;
                mts.Disconnect(false);
                dopData.ActiveMobileMPTSite = null;
                mts.Dispose();
            }
            dopData.ActiveMobileMPTSite = null;

            // Delete all the beacon sites from the memory and all references to them
            while (dopData.beaconSites.Count > 0)
            {
                BeaconSite bs = dopData.beaconSites[0];
                dopData.beaconSites.Remove(bs);
                bs.Dispose();
            }

            // Hide the mobile icons when no mobile sites are in use
            if (OptionsDialog.ConfiguredAsMobile)
            {
                // Takes the mobile message indicator off the toolbar and restores the menus to
                // their fixed-site state.
                toolStrip1.Items.Remove(mobileMessageReceivedIndicator);

                // Some menu items need to be put back when in mobile gui
                siteEditorToolStripMenuItem.Visible = true;
                displayIncomingDataToolStripMenuItem.Visible = false;
                showBearingToolStripMenuItem.Visible = false;
            }

            if (networkMonitor != null)
            {
                networkMonitor.Dispose();  // This gets recreated later
                networkMonitor = null;
            }

            // Clears the map and removes the temporary mission file, then stops GPS time; open and
            // new-mission each rebuild these afterwards.
            map.NewMap("");
            OptionsDialog.DeleteTemporaryMissionFile();
            GPSTimeSynchronizer.Stop();
        }

        /// <summary>
        /// Plain Save: writes the sites into the current ini and copies it to the mission file. The
        /// changed flag is cleared only if the copy succeeds.
        /// </summary>
        private void saveMissionToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (OptionsDialog.MissionFileName.Length > 0)
            {
                WriteSitesToIniFile(OptionsDialog.CurrentIniFile);
                string fName = GetMissionFileName();
                if (OptionsDialog.CurrentIniFile.MakeACopyOfFile(fName))
                    OptionsDialog.MissionFileChanged = false;
            }
            else
            {
                // With no mission file yet, this falls through to Save As; the changed flag is
                // cleared only when that dialog saves a file.
                saveMissionToolStripMenuItem_Click(sender, e);
            }
            return;
        }

        /// <summary>
        /// Check if changes have been made to an existing mission file and prompt user to save those.
        /// </summary>
        /// <returns>False if the user cancels out</returns>
        private bool OverwriteMissionFile()
        {
            // Prompts only when a mission file exists and has unsaved changes; otherwise it
            // returns true straight away. Yes writes and copies the ini, ignoring the copy result.
            // No discards the changes by clearing the flag. Cancel returns false so callers can
            // stop.
            if (OptionsDialog.MissionFileName.Length > 0 && OptionsDialog.MissionFileChanged)
            {
                string fName = GetMissionFileName();
                DialogResult rslt = MessageBox.Show("Would you like to save changes to " + Path.GetFileName(fName) + "?", "Save Changes", MessageBoxButtons.YesNoCancel);
                if (rslt == DialogResult.Yes)
                {
                    WriteSitesToIniFile(OptionsDialog.CurrentIniFile);
                    OptionsDialog.CurrentIniFile.MakeACopyOfFile(fName);
                    OptionsDialog.MissionFileChanged = false;
                    return true;
                }
                else if (rslt == DialogResult.Cancel)
                {
                    return false;
                }
                else
                {
                    OptionsDialog.MissionFileChanged = false;
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// The result of OverwriteMissionFile is ignored, so cancelling that prompt does not stop
        /// the new-mission dialog from opening.
        /// </summary>
        private void newMissionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // offer to save a current mission if changes have been made
            OverwriteMissionFile();

            // if an existing mission file, save it so we can recover settings if user hits Cancel
            if (OptionsDialog.MissionFileName.Length > 0)
                OptionsDialog.CurrentIniFile.CopyToDefaultIniFile(Application.ProductName);

            NewMissionForm mform = new NewMissionForm(firstRun);

            DialogResult rslt = mform.ShowDialog();
            // Only the first time the new-mission form is shown is it told this is the first run.
            firstRun = false;
            if (rslt == DialogResult.Yes)
            {
                // delete any existing mission file
                OptionsDialog.DeleteTemporaryMissionFile();
                // File.Delete does nothing when the file does not exist, so this is harmless for a
                // mission never saved.
                File.Delete(Application.UserAppDataPath + "\\" + Application.ProductName);
                OptionsDialog.MissionFileName = "";
                ClearOutAllTheOldStuff();
                OptionsDialog.SetDefaults();
                SetupRemoteIPServers();
                map.NewMap("");
                map.RefreshScreen();

                // The form's Tag picks the setup: 1 runs the fixed-site wizard and 2 the mobile
                // wizard. Any other value leaves the cleared defaults in place.
                switch (Convert.ToInt32(mform.Tag))
                {
                    case 1:
                    {
                        ConfigurationWizard wiz = new ConfigurationWizard(ConfigurationWizard.CONFIGURATION_TYPE.FIXED);
                        wiz.ShowDialog();
                        wiz.Dispose();

                        OptionsDialog.LoadOptions();
                        dopData.StartupGoogleEarth(this);
                        LoadMapsFromIniFile(OptionsDialog.CurrentIniFile);

                        // BuildChannelMenu depends on application type so it can't be done in LoadOptions
                        BuildChannelMenu(OptionsDialog.CurrentIniFile);
                        rxMemoryDropDownButton.Visible = true;
                        // Opens the site editor at once, so the user can place the fixed sites of
                        // the new mission.
                        siteEditorToolStripMenuItem.PerformClick();
                        break;
                    }
                    case 2:
                    {
                        ConfigurationWizard wiz = new ConfigurationWizard(ConfigurationWizard.CONFIGURATION_TYPE.MOBILE);
                        wiz.ShowDialog();
                        wiz.Dispose();

                        OptionsDialog.LoadOptions();
                        dopData.StartupGoogleEarth(this);
                        // A mobile mission needs its active mobile site before maps and channels
                        // are loaded.
                        MakeActiveMobileSite();

                        LoadMapsFromIniFile(OptionsDialog.CurrentIniFile);

                        // BuildChannelMenu depends on application type so it can't be done in LoadOptions
                        BuildChannelMenu(OptionsDialog.CurrentIniFile);
                        break;
                    }
                }
            }
            // Any result other than Cancel, including Yes, goes on to the Save As dialog, so a new
            // mission gets a file name straight away.
            if (rslt != DialogResult.Cancel)
                saveMissionToolStripMenuItem_Click(this, new EventArgs());

            mform.Dispose();
        }

        /// <summary>
        /// Does nothing unless admin map-menu editing is enabled. On OK the old Map menu is
        /// disposed and replaced by the one the builder returns, put back in the menu strip at
        /// index 2, and saved to the ini.
        /// </summary>
        private void mapBuilderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (OptionsDialog.AdminMapMenuEditEnabled)
            {
                MapMenuBuilder mmb = new MapMenuBuilder(mapsToolStripMenuItem);
                if (mmb.ShowDialog() == DialogResult.OK)
                {
                    // delete and rebuild the existing map menu, keeping the shared Map Builder item
                    mapsToolStripMenuItem.DropDownItems.Remove(mapBuilderToolStipMenuItem);
                    mapsToolStripMenuItem.Dispose();
                    mapsToolStripMenuItem = mmb.MakeMapMenu();

                    // add event handlers to the new menu items
                    AddMapMenuClickEventHandlers();

                    // turn on the item that the user selected
                    ClickTheCheckedMapMenuItem();

                    menuStrip1.Items.Insert(2, mapsToolStripMenuItem);

                    // save the new mission file
                    MapMenuBuilder.SaveMapMenuInfoInIniFile(mapsToolStripMenuItem, OptionsDialog.CurrentIniFile);

                    AddMapMenuAddOns();
                    // Under Mono a moved item gets its parent only at layout, and the clicked Map Builder
                    // item still finishes its mouse-up.
                    mapsToolStripMenuItem.DropDown.PerformLayout();

                    // Marks the mission as changed so that Save, or the prompt on open or new,
                    // picks up the new map menu.
                    OptionsDialog.MissionFileChanged = true;
                }
                mmb.Dispose();
            }
        }

        private void AddMapMenuAddOns()
        {
            // the Map Builder item is always listed at the end of the menu
            mapsToolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());
            mapsToolStripMenuItem.DropDownItems.Add(mapBuilderToolStipMenuItem);
        }

        /// <summary>
        /// Covers two levels only: an item with children gets no handler itself, while each child
        /// does, and a childless top item gets the handler directly. Every item at both levels must
        /// be a ToolStripMenuItem.
        /// </summary>
        private void AddMapMenuClickEventHandlers()
        {
            foreach (ToolStripMenuItem tsmi in mapsToolStripMenuItem.DropDownItems)
            {
                if (tsmi.DropDownItems.Count > 0)
                {
                    foreach (ToolStripMenuItem cmi in tsmi.DropDownItems)
                    {
                        cmi.Click += new EventHandler(MapSelect_Click);
                    }
                }
                else
                {
                    tsmi.Click += new EventHandler(MapSelect_Click);
                }
            }
        }
#endregion
        /// <summary>
        /// On each tick, retunes all sites back to the priority channel's frequency.
        /// </summary>
        private void priorityTimer_Tick(object sender, EventArgs e)
        {
            SetSitesToFrequency(priorityChannel.Frequency);
        }

// analysis menu
#region analysis
        private void showBearingLinesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Reads the item's new checked state and stores it in the DISPLAY section, so the
            // setting is kept with the mission. The Section is set first so the key lands under
            // DISPLAY. The two handlers below work the same way.
            dopData.ShowBearings = showBearingLinesToolStripMenuItem.Checked;
            OptionsDialog.CurrentIniFile.Section = "DISPLAY";
            OptionsDialog.CurrentIniFile.SetVal("SHOWBEARINGS", dopData.ShowBearings);
        }

        private void showEstimatedPositionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            dopData.ShowEstimatedPosition = showEstimatedPositionsToolStripMenuItem.Checked;
            OptionsDialog.CurrentIniFile.Section = "DISPLAY";
            OptionsDialog.CurrentIniFile.SetVal("SHOWPOS", dopData.ShowEstimatedPosition);
        }

        private void showEstimateEllipseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            dopData.ShowEstimateEllipse = showEstimateEllipseToolStripMenuItem.Checked;
            OptionsDialog.CurrentIniFile.Section = "DISPLAY";
            OptionsDialog.CurrentIniFile.SetVal("SHOWELLIPSE", dopData.ShowEstimateEllipse);
        }
#endregion
        private void displayDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Starts DataDisplay.exe from the application's startup folder. Any failure to
                // start it ends in the same message box.
                System.Diagnostics.Process.Start(Application.StartupPath + "\\DataDisplay.exe");
            }
            catch (Exception)
            {
                MessageBox.Show("Data Display application is missing or corrupt");
            }
        }

// mobile menu
#region mobile
        private void showBearingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Toggles the bearing rose: a null roseForm means it is hidden. Closing it goes
            // through roseForm_FormClosed, which disposes it, clears the field and resets the menu
            // text.
            if (roseForm == null)
            {
                showBearingToolStripMenuItem.Text = "Hide Bearing Display";
                // The Rose gets true when the map is a DopMapControl and false for any other map
                // control.
                if (map is DopMapControl)
                    roseForm = new Rose(true);
                else
                    roseForm = new Rose(false);

                roseForm.FormClosed += new FormClosedEventHandler(roseForm_FormClosed);
                if (dopData.ActiveMobileMPTSite != null)
                    roseForm.MobileSiteMPT = dopData.ActiveMobileMPTSite;
                else 
                    roseForm.MobileSite = dopData.ActiveMobileSite;
                roseForm.MobileSiteMPT = dopData.ActiveMobileMPTSite;
                // Keys pressed while the rose has focus are sent to Form1_KeyDown, so the main
                // form's keyboard handling still works.
                roseForm.KeyDown += new KeyEventHandler(Form1_KeyDown);
                roseForm.Show();
                // The rose is placed at the screen point of the mobile site's location, using the
                // MPT site when one is active.
                Point pnt;
                if (dopData.ActiveMobileMPTSite != null)
                {
                    pnt = map.ConvertToScreen(roseForm.MobileSiteMPT.location);
                    roseForm.AdjustPosition(pnt);
                }
                else
                {
                    pnt = map.ConvertToScreen(roseForm.MobileSite.location);
                    roseForm.AdjustPosition(pnt);
                }
            }
            else
            {
                roseForm.Close();
            }
        }

        private void roseForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            roseForm.Dispose();
            roseForm = null;
            showBearingToolStripMenuItem.Text = "Show Bearing Display";
        }

        private void displayIncomingDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dopData.ActiveMobileSite != null)
                dopData.ActiveMobileSite.ShowMobileDataDisplay();
            if (dopData.ActiveMobileMPTSite != null)
                dopData.ActiveMobileMPTSite.ShowMobileDataDisplay();
        }

        private void calibrateCompassToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Assumes an active mobile site exists; with none, this throws NullReferenceException.
            dopData.ActiveMobileSite.CalibrateCompass();
        }
#endregion

        /// <summary>
        /// Sends the beacon calibration request to the mobile or the fixed procedure, depending on
        /// how this station is configured.
        /// </summary>
        private void mapBox1_CalibrationStarted(object sender, SiteListEventArgs<BeaconSite> e)
        {
            if (OptionsDialog.ConfiguredAsMobile)
            {
                StartMobileCalibration(e);
            }
            else
            {
                StartFixedSiteCalibration(e);
            }
        }

        #region calibration
        /// <summary>
        /// Needs at least one selected local site. The progress bar has one step for retuning plus
        /// five per selected site, so 3 sites give a maximum of 16. The frequency in use is saved
        /// and the sites are retuned to the beacon. The UI thread then blocks for twice the polled
        /// response time before it listens for bearings.
        /// </summary>
        private void StartFixedSiteCalibration(SiteListEventArgs<BeaconSite> e)
        {
            int nSelected = 0;
            foreach (LocalSite l in dopData.localSites)
            { 
                if (l.selected)
                    nSelected++;  
            }
            if (nSelected > 0)
            {
                calibrationProgressBar.Value = 0;
                calibrationProgressBar.Visible = true;
                calibrationProgressBar.Maximum = 5 * nSelected + 1;
                savedCalibrationFrequency = OptionsDialog.NetworkFrequency;
                SetSitesToFrequency(e.site.Frequency);
                Thread.Sleep(2 * OptionsDialog.PolledRXResponseTime);
                calibrationProgressBar.Value+=1;
                calibrationDictionary = new Dictionary<LocalSite, int>();
                foreach (LocalSite l in dopData.localSites)
                {
                    if (l.selected)
                    {
                        l.BearingChanged += new Site.BearingChangedEventHandler(fixedSiteCalibration_BearingChanged);
                        // Each selected site starts at 0 bearings; calibration succeeds when every
                        // site in the dictionary reaches 5.
                        calibrationDictionary.Add(l, 0);
                    }
                }
                // calibrationRunState remembers whether running was already on, so cleanup stops
                // only what calibration itself started. calibrationSlaveState is true only when
                // calibration turned slave mode on.
                if (!runButton.Checked)
                {
                    calibrationRunState = false;
                    runButton_Click(runButton, new EventArgs());
                }
                else
                    calibrationRunState = true;

                if (slaveConnect != null && !slaveBtn.Checked)
                {
                    slaveBtn.Checked = true;
                    calibrationSlaveState = true;
                    slaveBtn_Click(slaveBtn, new EventArgs());
                }
                else
                {
                    calibrationSlaveState = false;
                }
                if (calibrationTimer == null)
                {
                    calibrationTimer = new System.Windows.Forms.Timer();
                    calibrationTimer.Tick += new EventHandler(calibrationTimer_Tick);
                }
                // If the sites have not all reported five bearings within 5000 ms, the tick
                // reports failure. After a success the same still-running timer hides the success
                // label.
                calibrationTimer.Interval = 5000;
                calibrationTimer.Start();
            } 
            else
            {
                MessageBox.Show("There are no sites selected for calibration.\nUse the mouse to select the sites you want to calibrate and try again", "Calibration Error");
            }
        }

        /// <summary>
        /// Counts one bearing for the sending site and checks whether all selected sites have
        /// reached five. Unsubscribing with a new delegate works because C# delegates compare equal
        /// by target and method.
        /// </summary>
        private void fixedSiteCalibration_BearingChanged(object sender, BearingEvtArgs b)
        {
            LocalSite l = sender as LocalSite;
            int n = 0;
            bool done = true;
            if (calibrationDictionary.TryGetValue(l, out n))
            {
                calibrationDictionary[l] = ++n;
                if (calibrationProgressBar.Value < calibrationProgressBar.Maximum)
                    calibrationProgressBar.Value += 1;
            }
            foreach (int i in calibrationDictionary.Values)
            {
                if (i < 5)
                {
                    done = false;
                    break;
                }
            }
            if (done)
            {
                // Cleanup sets the success label, which the calibration timer's next tick will
                // see.
                dopData.EndLocalSiteCalibration();
                foreach (LocalSite h in calibrationDictionary.Keys)
                {
                    h.BearingChanged -= new Site.BearingChangedEventHandler(fixedSiteCalibration_BearingChanged);
                }
                CleanupAfterFixedSiteCalibration();
            }
        }

        /// <summary>
        /// Restores what calibration changed: hides the progress bar, stops running if calibration
        /// started it, turns slave mode back off if calibration turned it on, and retunes to the
        /// saved frequency.
        /// </summary>
        private void CleanupAfterFixedSiteCalibration()
        {
            calibrationProgressBar.Visible = false;
            if (!calibrationRunState)
            {
                stopButton_Click(stopButton, new EventArgs());
            }
            if (calibrationSlaveState)
            {
                slaveBtn.Checked = false;
                slaveBtn_Click(slaveBtn, new EventArgs());
                calibrationSlaveState = false;
            }
            calibrationToolStripLabel.Text = "Calibration Successful";
            calibrationToolStripLabel.Visible = true;
            SetSitesToFrequency(savedCalibrationFrequency);
        }

        /// <summary>
        /// Needs an active mobile site (plain or MPT) that is enabled and visible. Six heading
        /// slots start at -1, meaning empty, and the progress bar has six steps plus one for
        /// retuning. When both site types exist, the plain mobile site gets the bearing handler,
        /// the same one CleanupAfterMobileCalibration unsubscribes.
        /// </summary>
        private void StartMobileCalibration(SiteListEventArgs<BeaconSite> e)
        {
            if ((dopData.ActiveMobileSite != null && dopData.ActiveMobileSite.Enabled && dopData.ActiveMobileSite.visible) ||
                (dopData.ActiveMobileMPTSite != null && dopData.ActiveMobileMPTSite.Enabled && dopData.ActiveMobileMPTSite.visible))
            {
                calibrationHeadings = new double[] { -1, -1, -1, -1, -1, -1 };
                calibrationProgressBar.Value = 0;
                calibrationProgressBar.Maximum = calibrationHeadings.Length+1;
                calibrationProgressBar.Visible = true;
                savedCalibrationFrequency = OptionsDialog.NetworkFrequency;
                SetSitesToFrequency(e.site.Frequency);
                Thread.Sleep(2 * OptionsDialog.PolledRXResponseTime);
                calibrationProgressBar.Value += 1;
                
                if (dopData.ActiveMobileSite != null)
                {
                    dopData.ActiveMobileSite.BearingChanged += new Site.BearingChangedEventHandler(mobileSiteCalibration_BearingChanged);
                }
                else
                {
                    dopData.ActiveMobileMPTSite.BearingChanged += new Site.BearingChangedEventHandler(mobileSiteCalibration_BearingChanged);
                }
                toolStripSeparator9.Visible = true;

                if (!runButton.Checked)
                {
                    calibrationRunState = false; 
                    runButton_Click(runButton, new EventArgs());
                }
                else
                    calibrationRunState = true;

                if (slaveConnect != null && !slaveBtn.Checked)
                {
                    slaveBtn.Checked = true;
                    calibrationSlaveState = true;
                    slaveBtn_Click(slaveBtn, new EventArgs());
                }
                else
                {
                    calibrationSlaveState = false;
                }
                if (calibrationTimer == null)
                {
                    calibrationTimer = new System.Windows.Forms.Timer();
                    calibrationTimer.Tick += new EventHandler(calibrationTimer_Tick);
                }
                // The timeout is 2 × 6 × 500 = 6000 ms, so all headings must arrive within six
                // seconds.
                calibrationTimer.Interval = 2 * calibrationHeadings.Length * 500;
                calibrationTimer.Start();		
            }
            else
            {
                MessageBox.Show("Cannot calibrate. No mobile site is currently active.", "Calibration Error");
            }
        }

        /// <summary>
        /// The timer is stopped first so it fires only once per start. A visible success label
        /// means this tick is the end of the success notice: it hides the label and marks the
        /// frequency as changed. Otherwise calibration timed out, so the handlers are removed,
        /// state is restored and a failure is shown.
        /// </summary>
        private void calibrationTimer_Tick(object sender, EventArgs e)
        {
            calibrationTimer.Stop();
            if (calibrationToolStripLabel.Visible)
            {
                // calibration was successful, turn off notification
                calibrationToolStripLabel.Visible = false;
                dopData.FrequencyHasChanged = true;
            }
            else
            {
                if (OptionsDialog.ConfiguredAsMobile)
                {
                    CleanupAfterMobileCalibration();
                }
                else
                {
                    foreach (LocalSite h in calibrationDictionary.Keys)
                        h.BearingChanged -= new Site.BearingChangedEventHandler(fixedSiteCalibration_BearingChanged);
                    CleanupAfterFixedSiteCalibration();
                    // Fixed-site cleanup always shows the success label, so on timeout it is
                    // hidden again at once.
                    calibrationToolStripLabel.Visible = false;
                }
                MessageBox.Show("Calibration Failed", "Calibration Failure");
            }
        }

        /// <summary>
        /// Each bearing event stores the site's current heading in the first empty (negative) slot.
        /// The event after all six slots are full computes the average, so seven events are needed.
        /// </summary>
        private void mobileSiteCalibration_BearingChanged(object sender, BearingEvtArgs b)
        {
            int i = 0;
            foreach (double h in calibrationHeadings)
            {
                if (h < 0)
                    break;
                ++i;
            }
            if (i < calibrationHeadings.Length)
            {
                if (dopData.ActiveMobileMPTSite != null)
                {
                    calibrationHeadings[i] = dopData.ActiveMobileMPTSite.Heading;
                }
                else
                {
                    calibrationHeadings[i] = dopData.ActiveMobileSite.Heading;
                }
                // Progress shows the index of the slot just filled, so the first heading sets it
                // to 0.
                calibrationProgressBar.Value = i;
            }
            else
            {
                // Get an average of all the bearings
                double sumSin = 0, sumCos = 0;
                foreach (double h in calibrationHeadings)
                {
                    sumSin += Math.Sin(h * Math.PI / 180.0);
                    sumCos += Math.Cos(h * Math.PI / 180.0);
                }
                double avgH = Math.Atan2(sumSin, sumCos) * 180.0 / Math.PI;
                if (avgH < 0)
                    avgH += 360.0;
                dopData.EndCalibration(avgH);

                // stop timer so tick event won't fire during cleanup
                calibrationTimer.Stop();

                // Blocks the UI thread for ten 100 ms sleeps (1 s) before cleanup.
                for (int j = 0; j < 10; ++j)
                    Thread.Sleep(100);
                CleanupAfterMobileCalibration();

                calibrationToolStripLabel.Text = "Calibration Successful";
                calibrationToolStripLabel.Visible = true;

                // start timer to turn off notification
                calibrationTimer.Start();
            }
        }

        /// <summary>
        /// Removes the bearing handler from the same site, plain mobile first, that
        /// StartMobileCalibration subscribed. It then restores run, slave and frequency state just
        /// as the fixed-site cleanup does.
        /// </summary>
        private void CleanupAfterMobileCalibration()
        {
            if (dopData.ActiveMobileSite != null)
            {
                dopData.ActiveMobileSite.BearingChanged -= new Site.BearingChangedEventHandler(mobileSiteCalibration_BearingChanged);
            }
            else if (dopData.ActiveMobileMPTSite != null)
            {
                dopData.ActiveMobileMPTSite.BearingChanged -= new Site.BearingChangedEventHandler(mobileSiteCalibration_BearingChanged);
            }
            calibrationProgressBar.Visible = false;
            toolStripSeparator9.Visible = false;

            if (!calibrationRunState)
            {
                stopButton_Click(stopButton, new EventArgs());
            }
            if (calibrationSlaveState)
            {
                slaveBtn.Checked = false;
                slaveBtn_Click(slaveBtn, new EventArgs());
                calibrationSlaveState = false;
            }
            SetSitesToFrequency(savedCalibrationFrequency);
        }
#endregion


        /// <summary>
        /// On close, stops network monitoring if enabled, drops a dial-up connection, releases the
        /// GIS license when installed and closes the text message log when that logging is on.
        /// </summary>
        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (OptionsDialog.NetworkMonitoringEnabled)
                networkMonitor.HaltNetworkMonitor();
            if (NetworkMonitor.IsDialupConnection)
                NetworkMonitor.Disconnect(); 

            if (OptionsDialog.EsriLicenseInstalled) // release license
                ESRI.ArcGIS.ADF.COMSupport.AOUninitialize.Shutdown();

            if (OptionsDialog.LoggingEnabled && OptionsDialog.TextMessageLoggingEnabled)
            {
                DataLogger.CloseTextMessageLogFile();
            }
        }

    }
}
