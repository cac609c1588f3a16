using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Galtebex.ZenmeLia;
using Galtebex.ControlPointLibrary;
using Galtebex.Utilities;
using Galtebex.GPSTime;
using Galtebex.GeoConversion;
using Galtebex.TextMessaging;

namespace Galtebex.ControlPoint
{
	public partial class Form1 : System.Windows.Forms.Form
	{
        #region Playback functions - almost exclusively for receiving and then playing back data records that were recorded sometime
        // earlier from somewhere else

        private bool CheckAndOpenPlaybackFile()
        {
            string FileName;
            if (!Directory.Exists(OptionsDialog.PlayBackFileFolder))
            {
                Directory.CreateDirectory(OptionsDialog.PlayBackFileFolder);
            }
            // Name is month, day and four-digit year with no separators, for example 0315 followed
            // by the year for March 15; single-file mode then appends HHmmss, and both modes read
            // GPSTimeSynchronizer.Now.
            FileName = GPSTimeSynchronizer.Now.Month.ToString("00") + GPSTimeSynchronizer.Now.Day.ToString("00") + GPSTimeSynchronizer.Now.Year.ToString();
            if (OptionsDialog.PlayBackFileType == OptionsDialog.LogFileTypePref.RUN)
            {
                // single file mode requires full timestamp
                FileName = FileName + GPSTimeSynchronizer.Now.Hour.ToString("00") + GPSTimeSynchronizer.Now.Minute.ToString("00") + GPSTimeSynchronizer.Now.Second.ToString("00");
                // Single-file mode writes straight into the playback folder, so every session gets
                // its own time-stamped file.
                FileName = OptionsDialog.PlayBackFileFolder + "\\" + FileName;
            }
            else
            {
                // in multiple file mode the direcotry is encoded with the frequency
                string dir = OptionsDialog.PlayBackFileFolder + "\\" + OptionsDialog.NetworkFrequency.ToString();
                // Each network frequency gets its own subfolder, created here on first use, so
                // recordings on different frequencies are never mixed in one folder.
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // and the filename with the hour, minute and second
                FileName = dir + "\\" + FileName + GPSTimeSynchronizer.Now.Hour.ToString("00") + GPSTimeSynchronizer.Now.Minute.ToString("00") + GPSTimeSynchronizer.Now.Second.ToString("00");
            }
            // Every playback file ends in .pck whichever naming mode is used.
            FileName += ".pck";
            // does the file already exist? -- we have to open it differently if it does
            bool fileExists = File.Exists(FileName);
            // An existing file is reopened for writing and skips the header; only a new file gets
            // the fixed-site header and the first mobile record.
            if (fileExists)
            {
                if (!Playback.CreatePlaybackFile(FileName, FileMode.Open, FileAccess.Write))
                {
                    MessageBox.Show("Unable to open or create playback file " + FileName, "File Error");
                    // On any failure to open or create the file, recording is switched off in the
                    // options and false is returned, so the caller must not log records.
                    OptionsDialog.PlayBackEnabled = false;
                    return false;
                }
            }
            else
            {
                // CreateNew fails if the file appeared after the Exists check; that case falls
                // into the same error path as any other failure.
                if (!Playback.CreatePlaybackFile(FileName, FileMode.CreateNew, FileAccess.Write))
                {
                    MessageBox.Show("Unable to open or create playback file " + FileName, "File Error");
                    OptionsDialog.PlayBackEnabled = false;
                    return false;
                }
                // The array is sized from localSites.Count and filled by pre-increment from -1, so
                // the site at position 0 lands in slot 0 and every slot is filled.
                FixedSitePlaybackRecord[] talkingSites = new FixedSitePlaybackRecord[dopData.localSites.Count];
                // prepare the header
                // update the information in the localsites & save in the file
                int j = -1;
                foreach (LocalSite s in dopData.localSites)
                {
                    FixedSitePlaybackRecord r = new FixedSitePlaybackRecord();
                    r.siteName = s.Name;
                    r.longitude = s.location.longitude.Value;
                    r.latitude = s.location.latitude.Value;
                    r.color = s.color.ToArgb();
                    r.width = s.size.Width;
                    r.height = s.size.Height;
                    r.bearingLineWidth = s.bearingLineWidth;
                    talkingSites[++j] = r;
                }
                // write the header
                Playback.WritePlaybackFileHeader(talkingSites);
                // immediately after prepare & write the header, we have to write any mobile information we can
                // into the file since this never changes during a given playback session
                if (OptionsDialog.ConfiguredAsMobile)
                {
                    // Written once right after the header because the mobile's identity and
                    // frequency do not change during one session.
                    PlaybackRecord p = new PlaybackRecord();
                    p.recordTime = GPSTimeSynchronizer.Now;

                    LocalSite a = null;
                    // The MPT mobile takes priority over the ordinary mobile when both exist; if
                    // neither exists, a is null and the next line throws.
                    if (dopData.ActiveMobileMPTSite == null)
                    {
                        a = dopData.ActiveMobileSite;
                    }
                    else
                    {
                        a = dopData.ActiveMobileMPTSite;
                    }

                    p.siteType = a.GetType().ToString();
                    p.siteName = a.Name;
                    p.longitude = a.location.longitude.Value;
                    p.latitude = a.location.latitude.Value;
                    p.networkFrequency = OptionsDialog.NetworkFrequency;
                    p.frequency = a.Frequency;
                    Playback.LogPlaybackRecord(p);
                }
            }
            return true;
        }

        private void openPlayBackDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            OpenFileDialog o;
            o = sender as OpenFileDialog;
            // Nothing below runs unless the chosen file opened for playback, so a bad file leaves
            // live mode untouched.
            if (Playback.OpenPlaybackFilePlayback(o.FileName))
            {
                (map as Control).Hide();
                // disable tons of functions while playing back
                EnableDisableFunctionsDuringPlayback(false);
                // disconnect from Server if connected
                if (tcpSocket != null)
                {
                    // The server link is dropped and cleared so live records cannot mix with
                    // replayed ones.
                    tcpSocket.Disconnect();
                    tcpSocket = null;
                }
                // disable the active mobile site
                if (dopData.ActiveMobileSite != null)
                {
                    dopData.ActiveMobileSite.Enabled = false;
                }
                // disable the active mpt mobile site
                if (dopData.ActiveMobileMPTSite != null)
                {
                    dopData.ActiveMobileMPTSite.Enabled = false;
                }
                // we have to keep a reference to this so that we can create what we need below and still
                // return to it if the user exits the playback mode.
                Playback.Tag = dopData;
                // we have to create this here or things don't work right at the point we try to create
                // a new mobile site -- else the new mobile has to be found in a dopdatacontainer different
                // from the one we should put it into
                dopData = new DopDataContainer();
                // Handlers must be attached to the new container before the map controls are
                // pointed at it and before any site is added.
                InstallDopDataEventHandlers();
                if (dopMapControl1 != null)
                {
                    // dopMapControl1 may be null, so only dopMapBox1 is always repointed.
                    dopMapControl1.DopData = dopData;
                }
                dopMapBox1.DopData = dopData;
                // restore the status to reflect what's in play
                dopData.ShowAveragePositionEstimate = (Playback.Tag as DopDataContainer).ShowAveragePositionEstimate;
                dopData.ShowBearings = (Playback.Tag as DopDataContainer).ShowBearings;
                dopData.ShowEstimatedPosition = (Playback.Tag as DopDataContainer).ShowEstimatedPosition;
                dopData.ShowEstimateEllipse = (Playback.Tag as DopDataContainer).ShowEstimateEllipse;
                // disable the MemoryList menu item
                rxMemoryDropDownButton.Visible = false;
                // restart the display by hiding and showing - google seems to need it
                (map as Control).Show();

                // Google Earth is started on the new, still empty container before any site is
                // added from the file.
                dopData.StartupGoogleEarth(this);

                // we are interested in not only getting playback records but also the setup record - this
                // link gets us that.
                FixedSitePlaybackRecord[] newSites = Playback.GetFixedSiteRecords();
                // Fixed sites from the file header are rebuilt as local sites before the first
                // playback record arrives, so those records find them by name.
                foreach (FixedSitePlaybackRecord m in newSites)
                {
                    MakeALocalSiteFromFixedPlaybackRecord(m);
                }
                playbackControl = new PlaybackControlDlg();
                // Closing the playback dialog is the only path shown that calls StopPlayback and
                // restores the live container.
                playbackControl.FormClosing += new FormClosingEventHandler(playbackControl_FormClosing);
                playbackControl.PlaybackRecordUpdate += new PlaybackControlDlg.PlaybackRecordChangedEventHandler(playbackControl_PlaybackRecordUpdate);
                // Key presses in the playback dialog go to the main key handler, so Delete and
                // Insert still work while replaying.
                playbackControl.PlaybackKeyDown += new KeyEventHandler(Form1_KeyDown);
                playbackControl.Show();
            }
        }

        private void playbackControl_PlaybackRecordUpdate(object sender, PlaybackEventArg e)
        {
            timeToolText.Text = e.time.ToString();
            // it may be null if there are no records currently
            if (e.playBackRecords != null && e.playBackRecords.Length > 0)
            {
                Site s;
                // 20070804 change -- we need to be able to look up which site is the active mobile... and let it handle itself
                foreach (PlaybackRecord p in e.playBackRecords)
                {
                    // 2007-1218 change to add channel frequency
                    try
                    {
                        // The raw frequency is shown first and replaced by the channel name only
                        // when a channel menu item has exactly that frequency.
                        channelLabel.Text = p.frequency.ToString();
                        foreach (ToolStripMenuItem item in channelDropDownButton.DropDownItems)
                        {
                            // Every channel menu item's Tag is cast to Channel; a missing or
                            // different Tag throws and ends in the message box below.
                            if (((Channel)item.Tag).Frequency == p.frequency)
                            {
                                channelLabel.Text = item.Text;
                                break;
                            }
                        }
                    }
                    catch (Exception x)
                    {
                        MessageBox.Show(x.Message);
                    }
                    // Sites are matched by name only, so two sites with the same name resolve to
                    // the first one found.
                    s = null;
                    // route all sites through the routine so every record gets added or updated
                    foreach (Site s1 in dopData.Sites)
                    {
                        if (s1.Name == p.siteName)
                        {
                            s = s1;
                            break;
                        }
                    }
                    // sometimes we have to bring in a new site because it doesn't exist - and we brought in the record from the playback file
                    if (s == null)
                    {
                        // A record for an unknown site builds the site from its siteType; an
                        // unknown siteType creates nothing, and the next record with that name is
                        // again unmatched.
                        MakeANewSiteFromPlaybackRecord(p);
                    }
                    else if (s == dopData.ActiveMobileSite)
                    {
                        // horizontal direction finder
                        FillInMobileSiteDataFromPlaybackRecord(p, dopData.ActiveMobileSite);
                    }
                    else if (s == dopData.ActiveMobileMPTSite)
                    {
                        // mpt direction finder
                        FillInMobileSiteDataFromPlaybackRecord(p, dopData.ActiveMobileMPTSite);
                    }
                    else if (s is LocalSite)
                    {
                        // The active mobile checks come before the LocalSite check, so a mobile
                        // site never reaches the plain local-site path here.
                        FillInSiteRecord(p, s);
                    }
                    else if (s is RemoteSite)
                    {
                        FillInRemoteSiteDataFromPlaybackRecord(p, s as RemoteSite );
                    }
                    else if (s is NCSSite)
                    {
                        FillInNCSSiteDataFromPlaybackRecord(p, s as NCSSite);
                    }
                }
            }

            // Runs even when the batch is null or empty, so the display still follows the playback
            // clock.
            dopData.Synchronize(e.time);
        }

        private void playbackControl_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Live mode is restored first, then the controls turned off during playback are turned
            // back on.
            StopPlayback();
            EnableDisableFunctionsDuringPlayback(true);
        }

        private void playbackToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dopData.ActiveMobileSite != null)
            {
                // Both mobiles are disconnected before the file dialog opens; they are reconnected
                // unless a chosen file actually starts playback.
                dopData.ActiveMobileSite.Disconnect(false);
            }
            if (dopData.ActiveMobileMPTSite != null)
            {
                dopData.ActiveMobileMPTSite.Disconnect(false);
            }
            if (openPlayBackDialog.ShowDialog() == DialogResult.Cancel || !Playback.InPlaybackMode)
            {
                if (dopData.ActiveMobileSite != null)
                {
                    dopData.ActiveMobileSite.Connect();
                }
                if (dopData.ActiveMobileMPTSite != null)
                {
                    dopData.ActiveMobileMPTSite.Connect();
                }
            }
        }

        private void MakeALocalSiteFromFixedPlaybackRecord(FixedSitePlaybackRecord p)
        {
            // this doesn't go straight into a list because in the case of the localsite we don't need to disconnect/destroy it like
            // we do with the remotes & mobiles - these are persistent items
            LocalSite l = new LocalSite();
            // Local sites from the header are always enabled and keep the colour, size and bearing
            // line width they had when recorded.
            l.location = new GeographicalLocation(p.latitude, p.longitude );
            l.Name = p.siteName;
            l.Enabled = true;
            l.bearingLineWidth = p.bearingLineWidth;
            l.color = Color.FromArgb(p.color);
            l.size = new Size(p.width, p.height);
            dopData.localSites.Add(l);
        }

        private void MakeANewSiteFromPlaybackRecord(PlaybackRecord p)
        {
            // siteType is compared with full type names as strings, so renaming or moving one of
            // these classes stops its records from creating sites on replay.
            if (p.siteType == "Galtebex.ControlPointLibrary.RadioModemSite")
            {
                RadioModemSite r = new RadioModemSite();
                dopData.radioModemSites.Add(r);
                FillInRemoteSiteDataFromPlaybackRecord(p, r);
            }
            // TCP, COM and UDP remote sites all replay as one RemoteDirectConnectedSite, so the
            // connection kind is lost on replay.
            if (p.siteType == "Galtebex.ControlPointLibrary.RemoteTCPSite" || p.siteType == "Galtebex.ControlPointLibrary.RemoteCOMSite" || p.siteType == "Galtebex.ControlPointLibrary.RemoteUDPSite")
            {
                RemoteDirectConnectedSite r = new RemoteDirectConnectedSite();
                r.visible = true;
                dopData.remoteDirectConnectedSites.Add(r);
                FillInRemoteSiteDataFromPlaybackRecord(p, r);
            }
            if (p.siteType == "Galtebex.ControlPointLibrary.LocalActiveMobileSite")
            {
                LocalActiveMobileSite l = new LocalActiveMobileSite(this);
                l.SetStatusLabel(statusStrip1);
                // A replayed active mobile replaces any existing ActiveMobileSite in the playback
                // container.
                dopData.ActiveMobileSite = l;
                // this is necessary to put the value of increment in the ReceiverControlDialog box and make it usable
                ReceiverControlDialog.AddSite(l);
                FillInMobileSiteDataFromPlaybackRecord(p, l);
            }
            // 20070803 change to add playback ability to the MPT
            if (p.siteType == "Galtebex.ControlPointLibrary.MPTSite")
            {
                MPTMobileSite m = new MPTMobileSite();
                m.SetStatusLabel(statusStrip1);
                dopData.ActiveMobileMPTSite = m;
                // this is necessary to put the value of increment in the ReceiverControlDialog box and make it usable
                ReceiverControlDialog.AddSite(m);
                FillInMobileSiteDataFromPlaybackRecord(p, m);
            }
            if (p.siteType == "Galtebex.ControlPointLibrary.NCSSite")
            {
                NCSSite l = new NCSSite();
                l.visible = true;
                dopData.ncsSites.Add(l);
                FillInNCSSiteDataFromPlaybackRecord(p, l);
            }
        }

        private void FillInSiteRecord(PlaybackRecord p, Site s)
        {
            // first off - we should get the name since we don't have a name from the database yet
            s.Name = p.siteName;
            // bearing filters condition includes the requirement that the network frequency = the records frequency
            // this is the way to catch the non track frequency bearing records
            if (p.networkFrequency == p.frequency && p.bearing >= 0)
            {
                Bearing b = new Bearing();
                b.time = p.recordTime;
                b.Value = p.bearing;
                b.SMeterReading = p.sMeter;
                s.bearing = b;
                // The site frequency changes only together with an accepted bearing.
                s.Frequency = p.frequency;
            }
        }

        private void FillInMobileSiteDataFromPlaybackRecord(PlaybackRecord p, LocalActiveMobileSite s)
        {
            s.location = new GeographicalLocation(p.latitude, p.longitude);
            // if the data is valid we make the mobile viable
            if (s.location.latitude.Value != 0 && s.location.longitude.Value != 0)
            {
                s.visible = true;
            }
            s.Heading = p.heading;
            // The map is scrolled after every mobile record, so the view follows the replayed
            // mobile.
            map.ScrollMapToMaintainProperPosition();
            FillInSiteRecord(p, s);
        }
        /// <summary>
        /// 20070803 change - add ability to play back MPT data
        /// </summary>
        /// <param name="p"></param>
        /// <param name="s"></param>
        private void FillInMobileSiteDataFromPlaybackRecord(PlaybackRecord p, MPTMobileSite s)
        {
            s.location = new GeographicalLocation(p.latitude, p.longitude);
            // if the data is valid we make the mobile viable
            if (s.location.latitude.Value != 0 && s.location.longitude.Value != 0)
            {
                s.visible = true;
            }
            s.Heading = p.heading;
            map.ScrollMapToMaintainProperPosition();
            FillInSiteRecord(p, s);
        }

        private void FillInRemoteSiteDataFromPlaybackRecord(PlaybackRecord p, RemoteSite s)
        {
            s.location = new GeographicalLocation(p.latitude, p.longitude);
            s.Heading = p.heading;
            FillInSiteRecord(p, s);
        }

        private void FillInNCSSiteDataFromPlaybackRecord(PlaybackRecord p, NCSSite s)
        {
            s.location = new GeographicalLocation(p.latitude, p.longitude);
            // NCS sites are re-enabled on every record, because only records bring them into the
            // playback container.
            s.Enabled = true;
            FillInSiteRecord(p, s);
        }

        private void StopPlayback()
        {
            // go back to normal mode
            Playback.StopPlayback();
            // restore the data container
            (map as Control).Hide();
            // The playback container is disposed before the saved live one is taken back from
            // Playback.Tag; after that the playback sites no longer exist.
            dopData.Dispose();
            // If Tag does not hold a DopDataContainer, dopData becomes null and the lines below
            // throw.
            dopData = Playback.Tag as DopDataContainer;
            dopMapBox1.DopData = dopData;
            if (dopMapControl1 != null)
            {
                dopMapControl1.DopData = dopData;
            }

            // restore the active mobile site
            if (dopData.ActiveMobileSite != null)
            {
                // The ordinary mobile and the MPT mobile are both re-enabled and reconnected here.
                dopData.ActiveMobileSite.Enabled = true;
                dopData.ActiveMobileSite.Connect();
            }
            if (dopData.ActiveMobileMPTSite != null)
            {
                dopData.ActiveMobileMPTSite.Enabled = true;
                dopData.ActiveMobileMPTSite.Connect();
            }
            dopData.RestartGoogleEarth();
            (map as Control).Show();
            EnableRXMemoryMenu();
            StartClock();
            // The clock and IP servers are restarted because live operation is resuming.
            SetupRemoteIPServers();
        }

        private void EnableDisableFunctionsDuringPlayback(bool enable)
        {
            // better not be able to go here during playback of course
            runButton.Enabled = enable;
            stopButton.Enabled = enable;
            holdButton.Enabled = enable;
            playbackToolStripMenuItem.Enabled = enable;
            channelsToolStripMenuItem.Enabled = enable;
            channelDropDownButton.Enabled = enable;
            directionFinderToolStripMenuItem.Enabled = enable;
            tuneReceiverToolStripMenuItem.Enabled = enable;
            siteEditorToolStripMenuItem.Enabled = enable;
            openMissionToolStripMenuItem.Enabled = enable;
            saveMissionToolStripMenuItem.Enabled = enable;
            newMissionToolStripMenuItem.Enabled = enable;
            saveMissionToolStripMenuItem1.Enabled = enable;
            // The mobile-only indicator and menus change only on mobile setups; on fixed setups
            // they keep their state.
            if (OptionsDialog.ConfiguredAsMobile)
            {
                mobileMessageReceivedIndicator.Visible = enable;
                calibrateCompassToolStripMenuItem.Enabled = enable;
                displayIncomingDataToolStripMenuItem.Enabled = enable;
            }

            receiverButton.Enabled = enable;
            displayDataToolStripMenuItem.Enabled = enable;
            // these are used with slaved sites
            FreqDisplay.Enabled = enable;
        }
        #endregion

        private void viewLogFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // With no log file open, the viewer program itself is started; otherwise the log
                // is flushed so the viewer sees the latest entries, then the log file is opened by
                // its file association.
                if (DataLogger.LogFileName == null)
                {
                    logViewerProcess.StartInfo.FileName = Application.StartupPath + "\\logviewer.exe";
                }
                else
                {
                    DataLogger.FlushLogFile();
                    logViewerProcess.StartInfo.FileName = DataLogger.LogFileName;
                }
                logViewerProcess.Start();
            }
            catch (System.Exception)
            {
                try
                {
                    // Fallback starts the viewer by path, so a failed log file launch still shows
                    // something.
                    Process.Start(Application.StartupPath + "\\LogViewer.exe");
                }
                catch (System.Exception)
                {
                    MessageBox.Show("Unable to open LogViewer.\r\nCheck to see if it is in the " + Application.ProductName + " folder");
                }
            }
        }

        private void aboutControlPointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutControlPoint a = new AboutControlPoint();
            a.ShowDialog();
            a.Dispose();
        }

        private void slaveBtnTimer_Tick(object sender, EventArgs e)
        {
            // -- turn the button image to normal - this happens after a brief delay
            slaveBtnTimer.Stop();
            // Assumes imageList1 holds at least two images, with index 1 being the normal button
            // image.
            slaveBtn.Image = imageList1.Images[1];
        }

        private void slaveBtn_Click(object sender, EventArgs e)
        {
            if (slaveBtn.Checked)
            {
                // Tag mirrors the checked state as a bool, and the frequency controls are enabled
                // only when the button is checked.
                slaveBtn.Tag = true;
                slaveBtn.ToolTipText = "Press for remote frequency control";
                channelsToolStripMenuItem.Enabled = true;
                channelDropDownButton.Enabled = true;
                tuneReceiverToolStripMenuItem.Enabled = true;
                requestFrequencyChangeToolStripMenuItem.Visible = true;
                FreqDisplay.Enabled = true;
            }
            else
            {
                slaveBtn.Tag = false;
                slaveBtn.ToolTipText = "Press for local frequency control";
                channelsToolStripMenuItem.Enabled = false;
                channelDropDownButton.Enabled = false;
                tuneReceiverToolStripMenuItem.Enabled = false;
                requestFrequencyChangeToolStripMenuItem.Visible = false;
                FreqDisplay.Enabled = false;
            }
        }

        private void requestFrequencyChangeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // this is a trick to pass the network frequency to the local server connection so that this can occur if the site is in
            // remote contril mode
            if (slaveConnect != null)
            {
                // The negative sign marks the value as a network frequency request rather than a
                // normal local frequency.
                slaveConnect.LocalFrequency = -OptionsDialog.NetworkFrequency;
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void zoomInToolStripMenuItem_Click(object sender, EventArgs e)
        {
            map.Zoom(true);
        }

        private void zoomOutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            map.Zoom(false);
        }

        private void statusStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
        }

        private void helpToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(this, Application.StartupPath + "\\" + Application.ProductName + ".chm");
        }

        private void indexToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Help.ShowHelpIndex(this, Application.StartupPath + "\\" + Application.ProductName + ".chm");
        }

        private void networkingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(this, Application.StartupPath + "\\Networking Galtebex Direction Finders.chm");
        }

        private void Form1_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void Form1_KeyDown(object sender, KeyEventArgs e)
        {
            // Backspace and Delete remove selected virtual and beacon sites in every mode; saved
            // mobiles are removed only on mobile setups or during playback, and Shift asks before
            // removing all of them.
            if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete)
            {
                // saved mobile sites are only removed on mobile sites or in playback mode
                if (OptionsDialog.ConfiguredAsMobile || Playback.InPlaybackMode)
                {
                    if (e.Shift)
                    {
                        if (MessageBox.Show("You are about to delete all saved mobile sites.  Proceed?", "Mobile Site Deletion", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            dopData.RemoveAllSavedMobileSites();
                        }
                    }
                    else
                    {
                        dopData.RemoveSelectedSavedMobileSites();
                    }
                }
                dopData.RemoveSelectedVirtualSites();
                dopData.RemoveSelectedBeaconSites();
            }
            if (e.KeyCode == Keys.Insert)
            {
                // we don't allow this in playback mode in non mobile sites unless they're in playback mode
                if (dopData.ActiveMobileSite != null && dopData.ActiveMobileSite.Enabled && dopData.ActiveMobileSite.bearingValue.bearing >= 0)
                {
                    if (runButton.Checked || Playback.InPlaybackMode)
                    {
                        SavedMobileSite s = new SavedMobileSite(dopData.ActiveMobileSite);
                        s.SetStatusLabel(statusStrip1);
                        dopData.savedMobileSites.Add(s);
                        // The colour is stepped after each save so each saved fix can be told
                        // apart from the next one.
                        dopData.ActiveMobileSite.IncrementColor();
                    }
                }
                // 20070216 change to add the mpt machine capability to saved site
                if (dopData.ActiveMobileMPTSite != null && dopData.ActiveMobileMPTSite.Enabled && dopData.ActiveMobileMPTSite.bearingValue.bearing >= 0)
                {
                    // we don't allow this in playback mode in non mobile sites unless they're in playback mode
                    if (runButton.Checked || Playback.InPlaybackMode)
                    {
                        SavedMobileSite s = new SavedMobileSite(dopData.ActiveMobileMPTSite);
                        s.SetStatusLabel(statusStrip1);
                        dopData.savedMobileSites.Add(s);
                        dopData.ActiveMobileMPTSite.IncrementColor();
                    }
                }
            }
            // Ctrl with the keypad plus or minus keys zooms through the same handlers as the menu
            // items.
            if (e.Modifiers == Keys.Control)
            {
                if (e.KeyCode == Keys.Add)
                {
                    zoomInToolStripMenuItem_Click(zoomInToolStripMenuItem, new EventArgs());
                }
                else if (e.KeyCode == Keys.Subtract)
                {
                    zoomOutToolStripMenuItem_Click(zoomOutToolStripMenuItem, EventArgs.Empty);
                }
            }
        }

        private void ReceiverControlDialog_IncrementChanged(object sender, EventArgs e)
        {
            // the step is changed - act appropriately
            foreach (ToolStripMenuItem item in tuningStepMenuItem.DropDownItems)
            {
                // Tags are converted through decimal so the menu values compare exactly with the
                // dialog's double increment; with no match, nothing is clicked.
                if (ReceiverControlDialog.Increment == Convert.ToDouble(Convert.ToDecimal(item.Tag)))
                {
                    item.PerformClick();
                    break;
                }
            }
        }

        private void tuningStepMenuItem_Click(object sender, EventArgs e)
        {
            // remove all the checkmarks
            foreach (ToolStripMenuItem item in tuningStepMenuItem.DropDownItems)
            {
                item.Checked = false;
            }
            ToolStripMenuItem t = sender as ToolStripMenuItem;
            // Each step menu item stores its increment in Tag.
            decimal increment = Convert.ToDecimal(t.Tag);
            t.Checked = true;
            FreqDisplay.Increment = increment;

            ReceiverControlDialog.Increment = Convert.ToDouble(increment);
            OptionsDialog.CurrentIniFile.Section = "RX";
            // The INI file stores the menu position, not the increment, so reordering the menu
            // items changes what a saved setting selects.
            OptionsDialog.CurrentIniFile.SetVal("INCREMENT", tuningStepMenuItem.DropDownItems.IndexOf(t));
        }

        private void receiverButton_Click(object sender, EventArgs e)
        {
            ShowReceiverControlDialog();
        }

        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            printDocument1.DefaultPageSettings.Landscape = true;
            if (printDialog1.ShowDialog() == DialogResult.OK)
            {
                printDocument1.Print();
            }
        }

        private void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // The image is stretched to the page margins, so its aspect ratio follows the paper
            // rather than the screen.
            Bitmap b = GetScreenImage();
            e.Graphics.DrawImage(b, e.MarginBounds);
        }

        private void saveScreenToFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Directory.Exists(OptionsDialog.ScreenCaptureFileFolder))
            {
                Directory.CreateDirectory(OptionsDialog.ScreenCaptureFileFolder);
            }
            saveFileDialog2.InitialDirectory = OptionsDialog.ScreenCaptureFileFolder;
            if (OptionsDialog.MissionName.Length > 0)
            {
                string s = OptionsDialog.MissionName;
                // The mission name is used as the default file name, with the .jpg extension.
                saveFileDialog2.FileName = OptionsDialog.ScreenCaptureFileFolder + "\\" + s + ".jpg";
            }
            else
            {
                saveFileDialog2.FileName = "";
            }
            saveFileDialog2.ShowDialog();
        }

        private void saveFileDialog2_FileOk(object sender, CancelEventArgs e)
        {
            Bitmap b = GetScreenImage();
            string fileName = saveFileDialog2.FileName.Replace('\\', Path.DirectorySeparatorChar);
            // Mono's dialog lets a missing folder through; Windows' refuses it, as here.
            if (saveFileDialog2.CheckPathExists && !Directory.Exists(Path.GetDirectoryName(fileName)))
            {
                MessageBox.Show(fileName + "\nPath does not exist. Check the path and try again.", saveFileDialog2.Title);
                e.Cancel = true;
                return;
            }
            // the file format depends on the extension
            string ext = Path.GetExtension(saveFileDialog2.FileName).ToLowerInvariant();
            // Only .jpg, .bmp and .gif are written; any other extension writes no image, although
            // the folder is still saved below.
            if (ext == ".jpg")
            {
                b.Save(fileName, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            else if (ext == ".bmp")
            {
                b.Save(fileName, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            else if (ext == ".gif")
            {
                b.Save(fileName, System.Drawing.Imaging.ImageFormat.Gif);
            }
            // write the output path to Options
            string path = Path.GetDirectoryName(saveFileDialog2.FileName);
            if (OptionsDialog.ScreenCaptureFileFolder != path)
            {
                OptionsDialog.ScreenCaptureFileFolder = path;
                // Changing the capture folder marks the mission as changed so the new folder is
                // saved with it.
                OptionsDialog.MissionFileChanged = true;
            }
        }

        private Bitmap GetScreenImage()
        {
            // this routine inserts the ArcObjects machine image then inserts the title bar image above it.
            Bitmap b, b2;
            Graphics gr;
            string s;
            b = map.CaptureScreen();
            // 22 extra pixel rows below the map hold the status strip, mission name and date.
            b2 = new Bitmap(b.Width, b.Height + 22);
            gr = Graphics.FromImage(b2);
            // draw the ESRI arcobject portion
            gr.DrawImageUnscaled(b, new Point(0, 0));

            // draw the header & the date/time
            AddStatusStripToScreenImage(b, gr);

            // determine the name of the mission
            if (OptionsDialog.MissionFileName.Length > 0)
            {
                s = OptionsDialog.MissionName;
            }
            else if (saveFileDialog2.FileName.Length > 0)
            {
                s = Path.GetFileName(saveFileDialog2.FileName);
                // Removes exactly four characters from the last dot, which fits three-letter
                // extensions such as .jpg; a name with no dot makes LastIndexOf return -1 and
                // Remove throw.
                s = s.Remove(s.LastIndexOf('.'), 4);
            }
            else
            {
                s = this.Text;
            }

            AddNameAndDateToScreenImage(b, gr, s);
            return b2;
        }
	}
}
