/*
 * Keeps the main form's channel menu and local site list in step with the receiver hardware and
 * the mission ini file. Receiver dialog events and channel menu clicks all go through
 * SetSitesToFrequency. When the frequency is new, it calls SetLocalSitesToFrequency to retune
 * local sites, update the channel menu checks and label, and refresh the frequency displays. It
 * then updates NetworkFrequency, the slave link, remote sites and per-frequency log files.
 * Channels are stored in the CHANNELS section as indexed NAMEn, FREQUENCYn, ENABLEDn and PRIORITYn
 * keys counted by NUMCHANNELS, and can be exported to or imported from a comma-separated file. The
 * site editor dialog suspends site connections and controls while it is open, and closing the form
 * retries through closeTimer until COM sites have disconnected.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using Galtebex.ZenmeLia;
using Galtebex.ControlPointLibrary;
using Galtebex.Mapping;
using Galtebex.Utilities;
using Galtebex.GeoConversion;
using Galtebex.GPSTime;
using Galtebex.NetworkMonitoring;

namespace Galtebex.ControlPoint
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Clears channels from both the receiver dialog and the toolbar drop-down; the ini
        /// CHANNELS keys are left as they are.
        /// </summary>
        private void DeleteAllChannels()
        {
            ReceiverControlDialog.DeleteAllChannels();
            try
            {
                // Removes the item at index 0 once per original item, so the collection shrinks
                // from the front and every menu item is disposed; an item that is not a
                // ToolStripMenuItem ends the loop through the caught cast exception.
                int count = channelDropDownButton.DropDownItems.Count;
                while ((--count) >= 0)
                {
                    ToolStripMenuItem tsmi = (ToolStripMenuItem)channelDropDownButton.DropDownItems[0];
                    channelDropDownButton.DropDownItems.Remove(tsmi);
                    tsmi.Dispose();
                }
            }
            catch (InvalidCastException)
            {
            }
        }

        /// <summary>
        /// Returns the Channel stored in the Tag of the first checked menu item. When no item is
        /// checked, or the walk meets an item that is not a ToolStripMenuItem, it falls back to
        /// notInMenuChannel, which SetChannelLabelText builds for frequencies that match no menu
        /// entry.
        /// </summary>
        private Channel GetSelectedChannel()
        {
            Channel c;
            try
            {
                foreach (ToolStripMenuItem tsmi in channelDropDownButton.DropDownItems)
                {
                    c = tsmi.Tag as Channel;
                    if (tsmi.Checked)
                    {
                        return c;
                    }
                }
            }
            catch (InvalidCastException)
            {
                // comes here if it's trying to cast the dummy channel to ToolStripMenuItem
                return notInMenuChannel;
            }
            return notInMenuChannel;
        }

        /// <summary>
        /// The Channel is kept in the item's Tag, which is how GetSelectedChannel,
        /// SetChannelLabelText and ChannelMenu_Click get back from a menu item to its frequency.
        /// </summary>
        private void AddChannelMenuItem(Channel c)
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem(c.Name);
            // Inserting at Count appends the item.
            channelDropDownButton.DropDownItems.Insert(channelDropDownButton.DropDownItems.Count, menuItem);
            menuItem.Click += new EventHandler(ChannelMenu_Click);
            menuItem.Tag = c;
        }

        /// <summary>
        /// Handles a channel saved in the receiver dialog: it appends the channel to the menu, then
        /// persists it at the next free index of the CHANNELS section.
        /// </summary>
        private void ReceiverDialogChannelSaved(object sender, ChannelChangedEvtArgs e)
        {
            IniFile file = OptionsDialog.CurrentIniFile;
            AddChannelMenuItem(e.channel);

            file.Section = "CHANNELS";
            // The new channel goes after the stored ones, disabled ones included: with two
            // stored it writes NAME2, FREQUENCY2 and so on, and NUMCHANNELS becomes 3.
            int offs = file.GetIntVal("NUMCHANNELS", 0);
            file.SetVal("NAME" + offs.ToString(), e.channel.Name);
            file.SetVal("FREQUENCY" + offs.ToString(), e.channel.Frequency);
            file.SetVal("ENABLED" + offs.ToString(), e.channel.Enabled);
            file.SetVal("PRIORITY" + offs.ToString(), e.channel.Priority);
            file.SetVal("NUMCHANNELS", offs + 1);
            // Marks the mission file dirty so the new channel is offered for saving.
            OptionsDialog.MissionFileChanged = true;
        }

        /// <summary>
        /// Syncs the menu check marks and channel label to a frequency. Frequencies are compared
        /// with exact double equality, so only an item whose Frequency equals the value exactly is
        /// matched.
        /// </summary>
        private void SetChannelLabelText(Double frequency)
        {
            try
            {
                // The label starts empty and stays empty unless a matching item supplies a name.
                channelLabel.Text = "";
                if (channelDropDownButton.DropDownItems.Count > 0)
                {
                    bool found = false;
                    foreach (ToolStripMenuItem tsmi in channelDropDownButton.DropDownItems)
                    {
                        Channel c = tsmi.Tag as Channel;
                        // Checks are cleared as the walk goes, so at most the matching entries
                        // stay checked; if several items share the frequency, each is checked and
                        // SELECTED ends up holding the index of the last one.
                        if (tsmi.Checked && c.Frequency != frequency)
                        {
                            tsmi.Checked = false;
                        }
                        if (c.Frequency == frequency)
                        {
                            tsmi.Checked = true;
                            UpdateIniFileWithSelectedChannel(channelDropDownButton.DropDownItems.IndexOf(tsmi));
                            try  // test to see if the channel name is a frequency
                            {
                                if (Convert.ToDouble(tsmi.Text) == c.Frequency)
                                {
                                    channelLabel.Text = "";
                                }
                                else
                                {
                                    channelLabel.Text = tsmi.Text;
                                }
                            }
                            catch (Exception)
                            {
                                channelLabel.Text = tsmi.Text;
                            }
                            found = true;
                        }
                    }
                    // No menu entry has this frequency, so a stand-alone Channel named after the
                    // frequency text becomes the selected channel and SELECTED is set to -1.
                    if (!found)
                    {
                        notInMenuChannel = new Channel(frequency.ToString(), frequency, true, false);
                        UpdateIniFileWithSelectedChannel(-1);
                    }

                }
                else
                {
                    // An empty menu is handled the same way as a frequency missing from the menu.
                    notInMenuChannel = new Channel(frequency.ToString(), frequency, true, false);
                    UpdateIniFileWithSelectedChannel(-1);
                }
            }
            catch (InvalidCastException)
            {
                // comes here if it's trying to cast the dummy channel to ToolStripMenuItem
                notInMenuChannel = new Channel(frequency.ToString(), frequency, true, false);
            }
        }

        /// <summary>
        /// The receiver dialog's frequency and channel events and the menu click handler all
        /// forward to SetSitesToFrequency, so every retune from these sources follows one path.
        /// </summary>
        private void ReceiverDialogSetFrequency(object sender, FrequencyChangedEvtArgs e)
        {
            SetSitesToFrequency(e.Frequency);
        }

        private void ReceiverDialogChannelSelected(object Sender, ChannelChangedEvtArgs e)
        {
            SetSitesToFrequency(e.channel.Frequency);
        }

        private void ChannelMenu_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            Channel channel = menuItem.Tag as Channel;

            SetSitesToFrequency(channel.Frequency);
        }

        /// <summary>
        /// Stores the selected menu index in CHANNELS/SELECTED; -1 means the current frequency is
        /// not a menu channel.
        /// </summary>
        private void UpdateIniFileWithSelectedChannel(int index)
        {
            IniFile file = OptionsDialog.CurrentIniFile;
            file.Section = "CHANNELS";
            file.SetVal("SELECTED", index);
            OptionsDialog.MissionFileChanged = true;
        }

        /// <summary>
        /// Central retune entry. The priority timer check runs on every call, but the rest runs
        /// only when freq differs from the stored NetworkFrequency.
        /// </summary>
        private void SetSitesToFrequency(Double freq)
        {
            // With a priority channel defined and collection running, the timer is stopped while
            // tuned to the priority frequency and started on any other frequency.
            if (priorityChannel != null && OptionsDialog.DataCollectionRunning)
            {
                if (freq == priorityChannel.Frequency)
                {
                    priorityTimer.Stop();
                }
                else
                {
                    priorityTimer.Start();
                }
            }

            // NetworkFrequency is stored rounded to six decimals while freq is compared unrounded,
            // e.g. 145.1234567 is stored as 145.123457.
            if (freq != OptionsDialog.NetworkFrequency)
            {
                #region clear sites if they have a different frequency
                // Local sites are retuned before NetworkFrequency changes.
                SetLocalSitesToFrequency(freq);
                // The estimate display and CEP label are hidden on every retune.
                estimateDisplay.Visible = false;
                cepLabel.Visible = false;
                #endregion clear sites if they have a different frequency

                #region start network frequenchy change timer
                // this prevents the network monitor from reporting that the
                // frequency did not change properly after the change request
                // has been dispatched while the change is actually still
                // in progress.
                if (OptionsDialog.NetworkMonitoringEnabled)
                {
                    networkFrequencyChangeTimer.Start();
                }
                #endregion start network frequenchy change timer

                OptionsDialog.NetworkFrequency = Math.Round(freq, 6);

                // The slave connection and remote direct-connected sites receive the unrounded
                // frequency.
                if (slaveConnect != null)
                {
                    slaveConnect.LocalFrequency = freq;
                }

                foreach (RemoteDirectConnectedSite site in dopData.remoteDirectConnectedSites)
                {
                    site.Frequency = freq;
                }

                #region change log files if necessary
                // Log and playback files are only reopened while collection runs and only when the
                // matching preference splits files by frequency.
                if (OptionsDialog.DataCollectionRunning)
                {
                    if (OptionsDialog.LogFileType == OptionsDialog.LogFileTypePref.FREQUENCY)
                    {
                        DataLogger.CheckAndOpenLogFiles();
                    }
                    if (OptionsDialog.PlayBackFileType == OptionsDialog.LogFileTypePref.FREQUENCY)
                    {
                        CheckAndOpenPlaybackFile();
                    }
                }
                #endregion change log files if necessary

                // Blocks the calling thread for 200 ms before FrequencyHasChanged is set and the
                // mission file is marked changed.
                Thread.Sleep(200);
                dopData.FrequencyHasChanged = true;
                OptionsDialog.MissionFileChanged = true;
            }
        }

        /// <summary>
        /// Retunes enabled local sites, then refreshes the mobile site, menu, label and frequency
        /// displays; sitedlg_FormClosed also calls it directly, bypassing the NetworkFrequency
        /// check.
        /// </summary>
        private void SetLocalSitesToFrequency(Double freq)
		{
			LocalSite mobileSite;
			Channel.Antenna antenna;
			// The antenna is chosen by frequency band: below 250 gives VHF, 250 up to but not
			// including 500 gives UHF1, and 500 or above gives UHF2. For example, 300 selects UHF1.
			if (freq < Channel.VHFUpperLimit)
				antenna = Channel.Antenna.VHF;
			else if (freq < Channel.UHF1UpperLimit)
				antenna = Channel.Antenna.UHF1;
			else
				antenna = Channel.Antenna.UHF2;

			// Only enabled sites that are not already on freq get commands; control sites are
			// skipped while a scan is running.
			foreach (LocalSite site in dopData.localSites)
			{
				if (site.Enabled && site.Frequency != freq)
				{
					if (site.IsControlSite)
					{
						if (!currentlyScanning)
						{
							// The antenna is switched only when the band differs from
							// currentAntenna, which is updated after the loop, so all sites in one
							// call compare against the previous band.
							if (antenna != currentAntenna)
								site.SetAntenna(antenna);
							site.SetRXFrequency(freq);
						}
					}
					else
					{
						if (antenna != currentAntenna)
							site.SetAntenna(antenna);
						site.SetRXFrequency(freq);
					}
				}
			}

			// When both mobile site kinds are active, the MPT site takes precedence.
			if (dopData.ActiveMobileSite != null || dopData.ActiveMobileMPTSite != null)
			{	// if there's a mobile site, set the frequency of its display to the current local frequency
				mobileSite = null;
				if (dopData.ActiveMobileMPTSite == null)
				{
					mobileSite = dopData.ActiveMobileSite;
				}
				else
				{
					mobileSite = dopData.ActiveMobileMPTSite;
				}
				mobileSite.Frequency = freq;
				// freq is read back from the mobile site, so the label and displays below show the
				// value the site holds after assignment.
				freq = mobileSite.Frequency;
			}

			currentAntenna = antenna;

			SetChannelLabelText(freq);
			// The display is compared and assigned as decimal, and is written only when it
			// differs.
			if (FreqDisplay.Value != (decimal)freq)
			{
				FreqDisplay.Value = (decimal)freq;
			}

			ReceiverControlDialog.FrequencyDisplay = freq;

			// Saved mobile sites are discarded on every call.
			dopData.RemoveAllSavedMobileSites();
		}

        /// <summary>
        /// Only opens the dialog; the export itself happens in saveFileDialog1_FileOk.
        /// </summary>
        private void saveChannelGroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            saveFileDialog1.ShowDialog();
        }

        /// <summary>
        /// Exports the stored channels as one "frequency,name,enabled,priority" line each, in the
        /// order openChannelFileDialog_FileOk reads them back.
        /// </summary>
        private void saveFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            IniFile ini = OptionsDialog.CurrentIniFile;
            // File.CreateText replaces any existing file of that name.
            using (StreamWriter sw = File.CreateText(saveFileDialog1.FileName))
            {
                ini.Section = "CHANNELS";
                int count = ini.GetIntVal("NUMCHANNELS", 0);

                for (int i = 0; i < count; i++)
                {
                    string freq, name, enabled, priority;

                    // The frequency is formatted with the invariant culture so the decimal point
                    // matches the invariant parse on load. Missing keys fall back to 100.0 for
                    // frequency, the frequency text for name, "True" for enabled and "False" for
                    // priority.
                    freq = ini.GetDoubleVal("FREQUENCY" + i.ToString(), 100.0).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    name = ini.GetStrVal("NAME" + i.ToString(), freq);
                    enabled = ini.GetStrVal("ENABLED" + i.ToString(), "True");
                    priority = ini.GetStrVal("PRIORITY" + i.ToString(), "False");

                    // For example, channel 0 at 146.52 named Simplex, enabled and not priority,
                    // gives "146.52,Simplex,True,False".
                    sw.WriteLine(freq + "," + name + "," + enabled + "," + priority);
                }
            }
        }

        /// <summary>
        /// Importing replaces all channels, so it is offered only when admin channel editing is
        /// enabled.
        /// </summary>
        private void loadChanelGroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (OptionsDialog.AdminChannelEditEnabled)
            {
                openChannelFileDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Imports a channel file into the CHANNELS section from index 0 and rebuilds the menu.
        /// </summary>
        private void openChannelFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Existing menu items are removed before parsing, so the menu stays empty until
            // BuildChannelMenu runs at the end.
            DeleteAllChannels();
            int count = 0;
            IniFile file = OptionsDialog.CurrentIniFile;
            file.Section = "CHANNELS";
            using (StreamReader sr = new StreamReader(openChannelFileDialog.FileName))
            {
                string newString;
                while ((newString = sr.ReadLine()) != null)
                {
                    // This parsing expects at least three commas per line. Blank lines are
                    // skipped. On a short line IndexOf returns -1 and Substring throws.
                    // Everything after the third comma becomes PRIORITY.
                    if (newString.Trim().Length == 0)
                    {
                        continue;
                    }
                    int commaPos = newString.IndexOf(',');
                    // The frequency is parsed with the invariant culture, matching the export
                    // format.
                    file.SetVal("FREQUENCY" + count.ToString(), Convert.ToDouble(newString.Substring(0, commaPos), System.Globalization.CultureInfo.InvariantCulture));
                    newString = newString.Remove(0, commaPos + 1);
                    commaPos = newString.IndexOf(',');
                    file.SetVal("NAME" + count.ToString(), newString.Substring(0, commaPos));
                    newString = newString.Remove(0, commaPos + 1);
                    commaPos = newString.IndexOf(',');
                    file.SetVal("ENABLED" + count.ToString(), newString.Substring(0, commaPos));
                    newString = newString.Remove(0, commaPos + 1);
                    file.SetVal("PRIORITY" + count.ToString(), newString);
                    count++;
                }
            }
            // NUMCHANNELS bounds the list, so higher-indexed keys left from a longer earlier list
            // are not read as channels.
            file.SetVal("NUMCHANNELS", count);

            BuildChannelMenu(file);
            OptionsDialog.MissionFileChanged = true;
        }

        /// <summary>
        /// Runs on every close attempt. closeTimer.Tag counts retries, and the mission-file, GPS
        /// and map steps run only on the first attempt.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (Playback.InPlaybackMode)
            {
                playbackControl.Close();
            }

            // Sites are written to the ini on every attempt, retries included.
            WriteSitesToIniFile(OptionsDialog.CurrentIniFile);


            if (((int)closeTimer.Tag) == 0)
            {
                // If OverwriteMissionFile returns false, the close is cancelled and nothing else
                // runs.
                if (!OverwriteMissionFile())
                {
                    e.Cancel = true;
                    return;
                }

                GPSTimeSynchronizer.Stop();
                Thread.Sleep(200);
                if (OptionsDialog.MissionFileName.Length > 0)
                {
                    OptionsDialog.CurrentIniFile.CopyToDefaultIniFile(Application.ProductName);

                    // The saved file name is read before DeleteTemporaryMissionFile runs;
                    // SAVEDFILENAME is then written into the FILE section.
                    string missionFile = GetMissionFileName();  // get the Mission File Name before the temp file is deleted
                    OptionsDialog.DeleteTemporaryMissionFile();
                    OptionsDialog.CurrentIniFile.Section = "FILE";
                    OptionsDialog.CurrentIniFile.SetVal("SAVEDFILENAME", missionFile);
                }

                if (dopMapControl1 != null && dopMapControl1.MapHasChanged)
                {
                    if (MessageBox.Show(dopMapControl1.MapName + " map has changed.\nWould you like to save the changes?", "Save Map Changes", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        dopMapControl1.SaveMapCommand();
                    }
                }

            }

            // Data collection is stopped through the stop button's click handler if the button is
            // not already checked.
            if (!stopButton.Checked)
            {
                stopButton_Click(stopButton, new EventArgs());
            }

            foreach (LocalSite site in dopData.localSites)
            {
                if (site.Status == Galtebex.ControlPointLibrary.Site.SiteStatus.CONNECTED)
                {
                    site.Disconnect(true);
                }

                // Any LocalCOMSite that is neither DISCONNECTED nor DOWN cancels this attempt,
                // since its disconnect is still under way.
                if (site is LocalCOMSite && site.Status != Galtebex.ControlPointLibrary.Site.SiteStatus.DISCONNECTED && site.Status != Galtebex.ControlPointLibrary.Site.SiteStatus.DOWN)
                {
                    e.Cancel = true;
                    break;
                }
            }

            // A cancelled close is retried through closeTimer while Tag is below 5. For example,
            // Tag goes 0, 1, 2, 3, 4 with a tick between each, and on the attempt with Tag 5 the
            // close proceeds anyway.
            if (e.Cancel && ((int)closeTimer.Tag) < 5)
            {
                closeTimer.Start();
            }
            else
            {
                // e.Cancel is forced false here, so when the retries run out the close proceeds
                // even with COM sites still connected.
                e.Cancel = false;
                ClosePollCOMPort();

                // Remove the local sites like this because some sites have mobile related sites that also need to be removed
                while ((dopData.localSites.Count) > 0)
                {
                    RemoveLocalSite(dopData.localSites[0]);             
                }

                if(dopData.ActiveMobileSite != null)
                    dopData.ActiveMobileSite.rx.Dispose();
                if (dopData.ActiveMobileMPTSite != null)
                {
                    dopData.ActiveMobileMPTSite.Disconnect(true);
                    dopData.ActiveMobileMPTSite.rx.Dispose(); 
                }
            }

            // The network monitor is disposed and Google Earth stopped on every attempt, including
            // ones that are cancelled and retried.
            if (networkMonitor != null)
            {
                networkMonitor.Dispose();
            }

            GoogleEarth.StopGoogleEarth();
        }

        /// <summary>
        /// Writes local, virtual and beacon sites as indexed keys counted by NUMSITE in their own
        /// sections, plus the tuning step under RX.
        /// </summary>
        private void WriteSitesToIniFile(IniFile iniFile)
        {
            int count = 0;
            iniFile.Section = "SITES";
            // NUMSITE bounds the list, so keys for higher indices from a longer earlier list are
            // not read as sites.
            iniFile.SetVal("NUMSITE", dopData.localSites.Count);
            foreach (LocalSite site in dopData.localSites)
            {
                iniFile.SetVal("NAME" + count.ToString(), site.Name);
                iniFile.SetVal("ENABLED" + count.ToString(), site.Enabled);
                iniFile.SetVal("LATITUDE" + count.ToString(), site.location.latitude.ToString(Angle.AngleFormat.DecimalDegrees));
                iniFile.SetVal("LONGITUDE" + count.ToString(), site.location.longitude.ToString(Angle.AngleFormat.DecimalDegrees));
                iniFile.SetVal("RCVADDR" + count.ToString(), site.ReceiverAddress);
                iniFile.SetVal("DFADDR" + count.ToString(), site.df.dfAddress);
                iniFile.SetVal("COLOR" + count.ToString(), site.color.ToArgb());
                iniFile.SetVal("DIM" + count.ToString(), site.size.Height);
                iniFile.SetVal("RXTYPE" + count.ToString(), (int)site.rx.RxType);
                iniFile.SetVal("LOCAL" + count.ToString(), site.local);

				iniFile.SetVal("SLAVEID" + count.ToString(), site.SlaveId);
				iniFile.SetVal("CAL" + count.ToString(), site.CalConstant);

                iniFile.SetVal("AUDIOMONITORENABLED" + count.ToString(), site.AudioMonitoringEnabled);
                iniFile.SetVal("ISCONTROLSITE" + count.ToString(), site.IsControlSite);

				iniFile.SetVal("VOLUME" + count.ToString(), site.RXVolume);
				iniFile.SetVal("SQUELCH" + count.ToString(), site.RXSquelch);

                // SCANBANK is unindexed, so it is written once for each control site, each time
                // with the same BankToScan value.
                if (site.IsControlSite)
                {
					iniFile.SetVal("SCANBANK", BankToScan);
                }

                // Type-specific keys are chosen by exact runtime type name, so a site whose class
                // is not one of these six gets no TYPE key.
                if (site.GetType().ToString() == "Galtebex.ControlPointLibrary.LocalCOMSite")
                {
                    iniFile.SetVal("TYPE" + count.ToString(), "DIRECT");
                    iniFile.SetVal("PORT" + count.ToString(), (site as LocalCOMSite).Port);
                }
                else if (site.GetType().ToString() == "Galtebex.ControlPointLibrary.LocalModemSite")
                {
                    iniFile.SetVal("TYPE" + count.ToString(), "MODEM");
                    iniFile.SetVal("PORT" + count.ToString(), (site as LocalModemSite).Port);
                    iniFile.SetVal("PHONENO" + count.ToString(), (site as LocalModemSite).PhoneNumber);
                    iniFile.SetVal("INISTRING" + count.ToString(), (site as LocalModemSite).ProgramOriginateStr);
                }
                else if (site.GetType().ToString() == "Galtebex.ControlPointLibrary.LocalTCPSite")
                {
                    iniFile.SetVal("TYPE" + count.ToString(), "TCP");
                    iniFile.SetVal("IPADDR" + count.ToString(), (site as LocalTCPSite).ServerIPAddress);
                    iniFile.SetVal("IPPORT" + count.ToString(), (site as LocalTCPSite).ServerPort);
                    iniFile.SetVal("URLENABLED" + count.ToString(), (site as LocalTCPSite).URLEnabled);
                    iniFile.SetVal("URL" + count.ToString(), (site as LocalTCPSite).URL);
                }
                else if (site.GetType().ToString() == "Galtebex.ControlPointLibrary.LocalUDPSite")
                {
                    iniFile.SetVal("TYPE" + count.ToString(), "UDP");
                    iniFile.SetVal("IPADDR" + count.ToString(), (site as LocalUDPSite).ServerIPAddress);
                    iniFile.SetVal("IPPORT" + count.ToString(), (site as LocalUDPSite).ServerPort);
                    iniFile.SetVal("URLENABLED" + count.ToString(), (site as LocalUDPSite).URLEnabled);
                    iniFile.SetVal("URL" + count.ToString(), (site as LocalUDPSite).URL);
                }
                else if (site.GetType().ToString() == "Galtebex.ControlPointLibrary.PolledSite")
                {
                    iniFile.SetVal("TYPE" + count.ToString(), "POLLED");
                }
                else if (site.GetType().ToString() == "Galtebex.ControlPointLibrary.MPTSite")
                {
                    iniFile.SetVal("TYPE" + count.ToString(), "MPT");
                    iniFile.SetVal("IPADDR" + count.ToString(), (site as MPTSite).IpAddress);
                    iniFile.SetVal("IPPORT" + count.ToString(), (site as MPTSite).IpPort);
                    iniFile.SetVal("URLENABLED" + count.ToString(), (site as MPTSite).URLEnabled);
                    iniFile.SetVal("URL" + count.ToString(), (site as MPTSite).URL);
                }

                count++;
            }

            // Indices restart at 0 for each section.
            count = 0;
            iniFile.Section = "VSITES";
            iniFile.SetVal("NUMSITE", dopData.virtualSites.Count);
            foreach (VirtualSite site in dopData.virtualSites)
            {
                iniFile.SetVal("NAME" + count.ToString(), site.Name);
                iniFile.SetVal("LATITUDE" + count.ToString(), site.location.latitude.ToString(Angle.AngleFormat.DecimalDegrees));
                iniFile.SetVal("LONGITUDE" + count.ToString(), site.location.longitude.ToString(Angle.AngleFormat.DecimalDegrees));
                iniFile.SetVal("ENABLED" + count.ToString(), site.Enabled);
                count++;
            }

            iniFile.Section = "BEACONSITES";
            iniFile.SetVal("NUMSITE", dopData.beaconSites.Count);
            count = 0;
            foreach (BeaconSite site in dopData.beaconSites)
            {
                iniFile.SetVal("NAME" + count.ToString(), site.Name);
                iniFile.SetVal("LATITUDE" + count.ToString(), site.location.latitude.ToString(Angle.AngleFormat.DecimalDegrees));
                iniFile.SetVal("LONGITUDE" + count.ToString(), site.location.longitude.ToString(Angle.AngleFormat.DecimalDegrees));
                iniFile.SetVal("ENABLED" + count.ToString(), site.Enabled);
                iniFile.SetVal("FREQUENCY" + count.ToString(), site.Frequency);
                count++;
            }

            // INCREMENT is the index of the first checked tuning-step item, e.g. 2 when the third
            // is checked; if none is checked, cnt equals the item count and nothing is written.
            iniFile.Section = "RX";
            {
                int cnt = 0;
                foreach (ToolStripMenuItem item in tuningStepMenuItem.DropDownItems)
                {
                    if (item.Checked) { break; }
                    cnt++;
                }
                if (cnt < tuningStepMenuItem.DropDownItems.Count)
                {
                    iniFile.SetVal("INCREMENT", cnt);  
                }
            }
        }

        /// <summary>
        /// Opens the site editor only when admin site editing is enabled, first disconnecting every
        /// local site and removing it from the scan menu.
        /// </summary>
        private void siteEditorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (OptionsDialog.AdminSiteEditEnabled)
            {
                foreach (LocalSite site in dopData.localSites)
                {
                    site.Disconnect(false);
                    RemoveSiteFromScanMenu(site);
                }
                siteDlg = new SiteDialog(this);
                siteDlg.FormClosed += new FormClosedEventHandler(sitedlg_FormClosed);
                directionFinderToolStripMenuItem.Enabled = false;
                tuneReceiverToolStripMenuItem.Enabled = false;
                // ReceiverControlDialog.Tag works as bit flags: 1 means the receiver dialog was
                // hidden here, 2 means the DF dialog was closed here. For example, with both open
                // it becomes 3 and both are restored when the editor closes.
                ReceiverControlDialog.Tag = 0;
                if (ReceiverControlDialog.Visible)
                {
                    ReceiverControlDialog.Hide();
                    ReceiverControlDialog.Tag = (int)ReceiverControlDialog.Tag | 1;
                }

                if (dfDlg != null)
                {
                    dfDlg.Close();
                    ReceiverControlDialog.Tag = (int)ReceiverControlDialog.Tag | 2;
                }
                // Frequency, run and site-editing controls stay disabled until sitedlg_FormClosed
                // re-enables them.
                siteEditorToolStripMenuItem.Enabled = false;
                tuneReceiverToolStripMenuItem.Enabled = false;
                directionFinderToolStripMenuItem.Enabled = false;
                runButton.Enabled = false;
                holdButton.Enabled = false;
                channelsToolStripMenuItem.Enabled = false;
                channelDropDownButton.Enabled = false;
                if (map is DopMapControl)
                {
                    (map as DopMapControl).SwitchCursorToArrow(); 
                }
                siteDlg.Show();
            }
        }

        /// <summary>
        /// Builds a LocalSite from the site type, centres it on the map, names it and registers it
        /// through AddLocalSite.
        /// </summary>
        public LocalSite MakeANewSite(SiteType type, String name)
        {
            LocalSite newSite;
            // Only the DDF6001 direction finder type selects a class by communications type; any
            // other DF type creates an MPTSite whatever its communications type.
            if (type.DirectionFinderType == SiteType.DFType.DDF6001)
            {
                switch (type.CommunicationsType)
                {
                    case SiteType.ComType.POLLED:
                        newSite = new PolledSite(cmdQue);
                        break;
                    case SiteType.ComType.LOCALCOM:
                        newSite = new LocalCOMSite(this);
                        break;
                    case SiteType.ComType.MODEM:
                        newSite = new LocalModemSite(this);
                        break;
                    case SiteType.ComType.TCP:
                        newSite = new LocalTCPSite();
                        break;
                    case SiteType.ComType.UDP:
                        newSite = new LocalUDPSite();
                        break;
                    // An unrecognised communications type for a DDF6001 throws rather than
                    // creating a site.
                    default:
                        throw new InvalidOperationException("Invalid Site Type");
                }
            }
            else
            {
                newSite = new MPTSite();
            }

            // Center new site on the map
            newSite.location = map.MapCenter;

            newSite.Name = name;

            AddLocalSite(newSite);

            return newSite;
        }

        private void localSite_SiteMoveEnded(object sender, EventArgs e)
        {
            OptionsDialog.MissionFileChanged = true;
        }

        /// <summary>
        /// A status change marks the mission dirty and redraws the map.
        /// </summary>
        private void site_SiteStatusChanged(object sender, EventArgs e)
        {
            OptionsDialog.MissionFileChanged = true;
            map.RefreshScreen();
        }

        #region Site Dialog Event Handling
        /// <summary>
        /// Restores the form after the site editor closes, undoing what
        /// siteEditorToolStripMenuItem_Click changed.
        /// </summary>
        private void sitedlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Sites added or edited in the dialog are tuned to the current network frequency.
            SetLocalSitesToFrequency(OptionsDialog.NetworkFrequency);
            directionFinderToolStripMenuItem.Enabled = true;
            // The flags saved when the editor opened decide whether the receiver dialog is shown
            // again and whether the DF dialog is reopened through its menu handler.
            if (((int)ReceiverControlDialog.Tag & 1) > 0)
            {
                ReceiverControlDialog.Show();
            }
            if (((int)ReceiverControlDialog.Tag & 2) > 0)
            {
                directionFinderToolStripMenuItem_Click(directionFinderToolStripMenuItem, new EventArgs());
            }
            // The flags are reset once they have been used.
            ReceiverControlDialog.Tag = 0;
            tuneReceiverToolStripMenuItem.Enabled = true;
            runButton.Enabled = true;
            holdButton.Enabled = true;
            channelsToolStripMenuItem.Enabled = true;
            channelDropDownButton.Enabled = true;
            siteEditorToolStripMenuItem.Enabled = true;
            // Sites go back into the scan menu, reversing their removal when the editor opened.
            foreach (LocalSite site in dopData.localSites)
            {
                AddSiteToScanMenu(site);
            }
            OptionsDialog.MissionFileChanged = true;

            SetupReceiverMenus();
            siteDlg.Dispose();
        }
        #endregion Site Dialog Event Handling

        /// <summary>
        /// Fires once per retry: it bumps the attempt count, stops itself and calls Close again,
        /// which re-enters Form1_FormClosing.
        /// </summary>
        private void closeTimer_Tick(object sender, EventArgs e)
        {
            closeTimer.Tag = ((int)closeTimer.Tag) + 1;
            closeTimer.Stop();
            this.Close();
        }
    }
}
