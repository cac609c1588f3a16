#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading;



using Galtebex.Utilities;
using Galtebex.RemoteControlLibrary;
using Galtebex.ControlPointLibrary;
using Galtebex.SerialLibrary;
using Galtebex.ZenmeLia;
using Galtebex.Mapping;
using Galtebex.GeoConversion;
using Galtebex.GPSTime;
using System.IO.Ports;

#endregion

namespace Galtebex.ControlPoint
{
    public partial class Form1 : System.Windows.Forms.Form
    {

        #region Remote Polling

        /// <summary>
        /// This handles ticks from the each remote poll controller's timer.
        /// Each polling interval a sync message is sent to all the remote directly connected
        /// sites and then all of the enabled sites are polled.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void remotePollController_SyncTimerTick(object sender, EventArgs e)
        {
            //send a sync to each of the remote sites.
            NCSToSlaveSyncMsg msg = new NCSToSlaveSyncMsg();
            // The sync message is built once and the same bytes go to every directly connected
            // remote site.
            byte[] bts = msg.BuildTransmitMessage();
            foreach (RemoteDirectConnectedSite rs in dopData.remoteDirectConnectedSites)
                rs.SendDataToRemote(bts);

            //collect all enabled sites.
            SiteList<LocalSite> sites = new SiteList<LocalSite>();
            foreach (LocalSite ls in dopData.localSites)
            {
                // Disabled sites are left out of the poll list entirely rather than being polled
                // and ignored.
                if (ls.Enabled)
                    sites.Add(ls);
            }
           
            //poll sites.
            remotePollController.PollAndCollect(sites);
        }

        #endregion

        #region Down Buttons

        /// <summary>
        /// The hold button turns off scanning and polling but does not stop the bearing
        /// collection or reset the dop.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void holdButton_Click(object sender, EventArgs e)
        {
            // Clicking Hold while it is already checked does nothing; the three buttons act as a
            // radio group.
            if (holdButton.Checked == false)
            {
                runButton.Checked = false;
                holdButton.Checked = true;
                stopButton.Checked = false;

                //Hold the data collection from each of the sites
                foreach (Site s in dopData.Sites)
                    s.HoldBearingDataCollection();

                //Stop the timer that does polling and syncronization.
                SyncTimer.Enabled = false;

                //if we are a collection site then stop the pol timers.
                if (remotePollController != null)
                    remotePollController.StopPollandCollect(false);

                //stop the virtual site scanner if we have one.
                if (scanner != null)
                    scanner.StopScan();
            }
        }

        /// <summary>
        /// The stop button stops the scanning, polling and timers.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void stopButton_Click(object sender, EventArgs e)
        {
            if (stopButton.Checked == false)
            {
                // This flag is cleared first so other code sees collection as stopped while the
                // rest of the teardown runs.
                OptionsDialog.DataCollectionRunning = false;

                //make the estimate display invisible and stop any display update method we may have been doing
                estimateDisplay.Visible = false;
                cepLabel.Visible = false;

                //close the COM port
                ClosePollCOMPort();

                runButton.Checked = false;
                if (roseForm != null)
                    roseForm.Bearing = -1;
                holdButton.Checked = false;
                stopButton.Checked = true;

                playbackToolStripMenuItem.Enabled = true;
                //Stop the timer that does polling and syncronization.
                SyncTimer.Enabled = false;

                siteEditorToolStripMenuItem.Enabled = true;
                newMissionToolStripMenuItem.Enabled = true;
                openMissionToolStripMenuItem.Enabled = true;

                //if we are a collection site then stop the pol timers.
                if (remotePollController != null)
                    remotePollController.StopPollandCollect(true);

                if (slaveConnect != null)
                {
                    //if we are a slave then delete our instances of our site and our chat form along with it and restart
                    //our state like we first started the program.
                    slaveConnect.Disconnect();
                    slaveConnect.Dispose();

                    slaveBtn.Visible = false;

                    channelsToolStripMenuItem.Enabled = true;
                    channelDropDownButton.Enabled = true;
                    tuneReceiverToolStripMenuItem.Enabled = true;
                    FreqDisplay.Enabled = true;

                    slaveConnect.TextMessageForm.Hide();
                    slaveConnect = null;

                    // Items are removed from the front one at a time because a foreach over
                    // DropDownItems would fail once the collection changes.
                    while (textMessageToolStripMenuItem.DropDownItems.Count > 0)
                    {
                        ToolStripItem tsi = textMessageToolStripMenuItem.DropDownItems[0];
                        textMessageToolStripMenuItem.DropDownItems.Remove(tsi);
                        tsi.Dispose();
                    }
                    textMessageToolStripMenuItem.Visible = false;
                }
                else if (remotePollController != null)
                {
                    //remove the menu item for contacting the slaves - since we are not a slave and we are a collection site
                    //we would have those items in the menu.
                    foreach (ToolStripMenuItem tsmi in textMessageToolStripMenuItem.DropDownItems)
                    {
                        if (tsmi.Text == "Mobiles")
                        {
                            textMessageToolStripMenuItem.DropDownItems.Remove(tsmi);
                            // The break is required: removing from DropDownItems inside the
                            // foreach would make the next iteration throw.
                            break;
                        }
                    }
                    // The text message menu is hidden once it has nothing left to show.
                    if (textMessageToolStripMenuItem.DropDownItems.Count == 0)
                        textMessageToolStripMenuItem.Visible = false;
                }

                // Site data is reset only after polling and slave traffic have been stopped above,
                // so no late reply lands in the cleared data.
                dopData.StopAndReset();

                // Closing the logs here means the next run writes to new files.
                DataLogger.CloseLogFile();
                DataLogger.ClosePositionLogFile();    // time to log to a different file
                DataLogger.CloseErrorLog();


                if (OptionsDialog.PlayBackEnabled)
                    Playback.ClosePlaybackFile();

                //Stop the virtual site scanner if we have one.
                if (scanner != null)
                    scanner.StopScan();

                //stop the priority channel timer
                priorityTimer.Stop();
                priorityChannel = null;

                //Stop the frequency scanning if that's what we were doing.
                if (currentlyScanning)
                    StopScan();

                if (audioMonitorForm != null)
                {
                    audioMonitorForm.StopAudioMonitoring();
                }

                // stopTimer acts as a one-shot: its tick refreshes the map once and stops the
                // timer.
                stopTimer.Start(); // do the refreshScreen once more in 0.5 seconds

            }
        }

        private void stopTimer_Tick(object sender, EventArgs e)
        {
            map.RefreshScreen();
            // Stopping here makes the refresh happen only once per Stop click.
            stopTimer.Stop();
        }

        #endregion

        #region Maps

        /// <summary>
        /// This event Handels a map selection from the mRUList of maps.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MapSelect_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;
            if (tsmi.Checked == false)
            {
                // The file extension, in either upper or lower case, picks the map control; any
                // other extension keeps whichever control is already installed.
                if ((tsmi.Name.Contains(".mxd")) || (tsmi.Name.Contains(".MXD")))
                {
                    // Without the ArcGIS licence there is no map control: .mxd maps are left out,
                    // as in the file dialogs.
                    if (!OptionsDialog.EsriLicenseInstalled)
                        return;
                    InstallMapControlInPanel();
                }

                else if ((tsmi.Name.Contains(".map")) || (tsmi.Name.Contains(".MAP")))
                {
                    InstallMapBoxInPanel();
                }


                this.Cursor = Cursors.WaitCursor;
                // try to read the map in from the new file
                if (map.NewMap(tsmi.Name))
                {
                    this.Text = OptionsDialog.MissionName + "  " + tsmi.Text;

                    // The checked item is still the previously shown map at this point; it is
                    // dropped from the menu if its file no longer exists.
                    ToolStripMenuItem tsmiRemove = GetCheckedMapMenuItem();
                    if ((tsmiRemove != null) && (!File.Exists(tsmiRemove.Name)))
                        mapsToolStripMenuItem.DropDownItems.Remove(tsmiRemove);
                    
                    UncheckAllMapMenuItems();
                    tsmi.Checked = true;

                    if (roseForm != null)
                    {
                        roseForm.Close();
                        // The rose form is closed and reopened through its menu item so it is
                        // rebuilt against the new map.
                        showBearingToolStripMenuItem.PerformClick();
                    }

                    IniFile iniFile = OptionsDialog.CurrentIniFile;
                    iniFile.Section = "MAP";

                    // MAPSEL is the selected map's position in the flattened menu, counting
                    // submenu children in place of their parent. Example: parent A with two
                    // children, then B with none; choosing B stores 2.
                    int i = 0;
                    try // When shutting down, controls can get disposed...
                    {
                        foreach (ToolStripMenuItem tsmiParent in mapsToolStripMenuItem.DropDownItems)
                        {
                            if (tsmiParent.DropDownItems.Count > 0)
                            {
                                foreach (ToolStripMenuItem tsmiSelected in tsmiParent.DropDownItems)
                                {
                                    if (tsmi == tsmiSelected)
                                        iniFile.SetVal("MAPSEL", i);
                                    i++;
                                }
                            }
                            else
                            {
                                if (tsmi == tsmiParent)
                                    iniFile.SetVal("MAPSEL", i);

                                i++;
                            }
                        }
                    }
                    catch (Exception) { } // put this here for when closing... can't hurt

                    // The mission file is marked changed only when the new map actually loaded.
                    OptionsDialog.MissionFileChanged = true;
                }

                this.Cursor = Cursors.Default;

            }
        }

        private void UncheckAllMapMenuItems()
        {
            ToolStripMenuItem mi = GetCheckedMapMenuItem();
            if (mi != null)
            {
                mi.Checked = false;
            }
        }

        private void InstallMapBoxInPanel()
        {
            if (dopMapControl1 != null)
            {
                if (this.Controls.Contains(dopMapControl1))
                {
                    // remove the Control
                    dopMapControl1.Hide();
                    this.Controls.Remove(dopMapControl1);
                    // Add the Panel we made
                    this.Controls.Add(panel1);
                    // Index 0 puts the panel at the front of the form's z-order.
                    this.Controls.SetChildIndex(panel1, 0);
                    // Swap the pointers and make the MapBox visible
                    panel1.Show();
                    dopMapBox1.Show();
                    // From here on, every map call goes to the MapBox.
                    map = dopMapBox1;

                    saveMapToolStripMenuItem.Visible = false;
                    saveMapAsToolStripMenuItem.Visible = false;

                    if (roseForm != null)
                    {
                        roseForm.Hide();
                    }
                }
            }
        }

        #region Mouse Events

        /// <summary>
        /// This event handles mouse moves for the dopMapBox and sets 
        /// the status bar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mapBox1_MouseMove(object sender, MapMouseEventArgs e)
        {

            this.latLongToolText.Text = e.GeoLocation.ToString(OptionsDialog.GeoFormat);
            if (OptionsDialog.ShowMGRS)
            {
                mgrsToolText.Visible = true;
                separator.Visible = true;
                // The MGRS text and its separator are shown only while the option is on, using the
                // configured precision.
                mgrsToolText.Text = e.GeoLocation.ToString(GeographicalLocation.LocationFormat.FOUR_PARAM_MGRS, OptionsDialog.MGRSPrecision);
            }
            else
            {
                mgrsToolText.Visible = false;
                separator.Visible = false;
            }
        }

        #endregion

        #endregion

        #region Polling and Command Handling

        /// <summary>
        /// This is the backgrounde worker function that handles the queued commands to 
        /// the local sites.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pollingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            System.Collections.Generic.Queue<SerialCommand> myQ = cmdQue;

            SerialCommand cmd;
            CommandCarrier cmdCar = e.Argument as CommandCarrier;
            // Stale bytes left in the input buffer are dropped before the first command, so they
            // cannot be taken as the start of a reply.
            serialPort1.DiscardInBuffer();

            while (!e.Cancel)
            {
                //chech the boolean that tells us to stop and leave now.
                e.Cancel = worker.CancellationPending;
                //try and get a command from the queue.
                lock (myQ)
                {
                    if (myQ.Count > 0)
                    {
                        cmd = myQ.Dequeue();
                    }
                    else
                        cmd = null;
                }
                //if the queue returned a command, process it.
                if ((cmd != null) && (!e.Cancel))
                {
                    // The port stays locked for the whole write-and-wait exchange, so any code
                    // that takes the same lock cannot interleave traffic between a command and its
                    // reply.
                    lock (serialPort1)
                    {
                        #region Write command to serial port.
                        //write the command to the serial port.
                        e.Cancel = worker.CancellationPending;
                        serialPort1.Write(cmd.txCmd, 0, cmd.txCmd.Length);

                        DateTime start = GPSTimeSynchronizer.Now;
                        cmd.rcvd = false;
                        cmd.TimedOut = false;
                        cmd.rcvError = false;
                        // The carrier points at the command being processed; each ReportProgress
                        // call below carries the command itself as the user state.
                        cmdCar.command = cmd;
                        int ptr = 0;
                        byte[] rcv_dat = new byte[cmd.rcvLength];
                        // Exactly one of rcvd, TimedOut or rcvError ends the wait, unless the
                        // worker is cancelled; the flags are cleared just above so a requeued
                        // command starts fresh.
                        while ((!cmd.rcvd) && (!e.Cancel) && (!cmd.TimedOut) && (!cmd.rcvError))
                        {
                            e.Cancel = worker.CancellationPending;
                            // Elapsed time is measured on the GPS-synchronized clock, the same
                            // clock the start time came from.
                            TimeSpan elapsedTime = GPSTimeSynchronizer.Now - start;
                            bool recoveredSOM = false;

                            if (serialPort1.BytesToRead > 0)
                            {
                                int bytesToRead = serialPort1.BytesToRead;
                                // The check runs before Read so an over-long reply can never
                                // overrun rcv_dat; the excess is discarded and the command ends as
                                // a receive error rather than being decoded.
                                if ((ptr + bytesToRead) > cmd.rcvLength)
                                {
                                    serialPort1.DiscardInBuffer();
                                    cmd.rcvError = true;
                                    // The command is passed as the user state because the
                                    // progress handler casts UserState back to it.
                                    worker.ReportProgress(0, cmd);
                                    break;
                                }

                                int readCount = serialPort1.Read(rcv_dat, ptr, bytesToRead);
                                if (recoveredSOM)
                                {
                                    ptr += readCount;
                                }
                                else if (rcv_dat[0] == 0xFE)
                                {
                                    recoveredSOM = true;
                                    ptr += readCount;
                                }

                                // Decode is handed the whole buffer after every read; it returns
                                // true only once a complete reply is present, so partial replies
                                // keep the loop waiting.
                                if (cmd.Decode(rcv_dat))
                                {
                                    cmd.rcvd = true;
                                    worker.ReportProgress(0, cmd);
                                }
                            }
                            else if (elapsedTime.TotalMilliseconds > cmd.timeOut)
                            {
                                cmd.TimedOut = true;
                                worker.ReportProgress(0, cmd);
                            }
                            else
                                Thread.Sleep(20);
                        }

                        #endregion
                    }

                }
                // This pause between queue checks keeps an empty queue from spinning the worker
                // thread.
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// This is handled when the Synchronize Timer is triggered
        /// when active here we give the data collection thread sync messages.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SyncTimer_Tick(object sender, EventArgs e)
        {
            DateTime currTime = Galtebex.GPSTime.GPSTimeSynchronizer.Now;
            dopData.Synchronize(currTime);
        }

        /// <summary>
        /// This handles the completion of the background polling worker and closes the poll COM port.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pollingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ClosePollCOMPort();
        }

        /// <summary>
        /// This is the even handler for the polling worker.  This event is triggered when the
        /// the serial port has recieved data from a poll command
        /// The command received is then decoded.  Each Site object has knowledge about commands
        /// and how to decode a received message.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pollingWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // UserState is always the SerialCommand passed by the worker, never a plain value.
            SerialCommand command = (SerialCommand)e.UserState;
            // The flags are tested in this order, so a command marked received never also raises a
            // timeout or error callback.
            if (command.rcvd)
                command.OnCommandReceived();
            else if (command.TimedOut)
                command.OnCommandTimedOut();
            else if (command.rcvError)
                command.OnCommandReceiveError();

        }

        #endregion

        #region Options and Dialog

        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OptionsDialog OpDialog = new OptionsDialog();
            OpDialog.ShowDialog();
            OpDialog.Dispose();

            // Google Earth is started again after the options dialog if it is not already running.
            if (!GoogleEarth.GoogleEarthRunning)
                dopData.StartupGoogleEarth(this);
        }

        private void optionsDlgApply_Click(object sender, EventArgs e)
        {
            SetupLocalSites();
            SetupRemoteSites();
            SetupRemoteIPServers();



            //reset the priority channel timer
            priorityTimer.Interval = OptionsDialog.PriorityChannelTime * 1000;

            //Setup the Virtual Sites if any were added or the color was changed.
            foreach (VirtualSite vs in dopData.virtualSites)
                vs.color = OptionsDialog.VirtualSiteColor;

            //Setup the Network monitoring server.
            CreateNetworkMonitorServer();


            if (OptionsDialog.ConfiguredAsMobile)
            {
                // i starts at -1 so the pre-increment gives saved sites colors 0, 1, 2 and so on;
                // the active site then takes the next color, wrapping to 0 at MaxMobileSites.
                // Example: two saved sites get colors 0 and 1 and the active site gets 2.
                int i = -1;
                LocalDirectConnectedSite activeMobile = null;
                if (dopData.ActiveMobileMPTSite != null)
                    activeMobile = dopData.ActiveMobileMPTSite;
                else 
                    activeMobile = dopData.ActiveMobileSite;

                //set the color and size of the mobile sites to the options settings and figure out what color the
                //active site will be.
                foreach (SavedMobileSite sms in dopData.savedMobileSites)
                {
                    sms.size = new Size(OptionsDialog.MobileSiteSize, OptionsDialog.MobileSiteSize);
                    sms.color = OptionsDialog.MobileSiteColors[++i];
                }
                if (++i >= OptionsDialog.MaxMobileSites)
                    i = 0;
                activeMobile.color = OptionsDialog.MobileSiteColors[i];

                activeMobile.SetReceiver((Receiver.RXTYPE)OptionsDialog.MobileReceiver);
                activeMobile.ReceiverAddress = (uint)OptionsDialog.MobileICOMReceiverID;
                activeMobile.SlaveId = (uint)OptionsDialog.MobileSlaveID;

                if (dopData.ActiveMobileSite != null)
                {
                    dopData.ActiveMobileSite.Port = OptionsDialog.MobileCOMPort;
                }
                else if (dopData.ActiveMobileMPTSite.Status == Galtebex.ControlPointLibrary.Site.SiteStatus.CONNECTED)
                {
                    // An online MPT site is reconnected only when its address or port actually
                    // changed; an offline one just stores the new values for its next connect.
                    if ((dopData.ActiveMobileMPTSite.IpAddress != OptionsDialog.MobileMPTIPAddress)
                        ||
                        (dopData.ActiveMobileMPTSite.IpPort != OptionsDialog.MobileMPTIPPort))
                    {
                        dopData.ActiveMobileMPTSite.Disconnect(false);
                        dopData.ActiveMobileMPTSite.IpAddress = OptionsDialog.MobileMPTIPAddress;
                        dopData.ActiveMobileMPTSite.IpPort = OptionsDialog.MobileMPTIPPort;
                        dopData.ActiveMobileMPTSite.Connect();
                    }
                }
                else
                {
                    dopData.ActiveMobileMPTSite.IpAddress = OptionsDialog.MobileMPTIPAddress;
                    dopData.ActiveMobileMPTSite.IpPort = OptionsDialog.MobileMPTIPPort;
                }
                SetUpReceiverButtonsAndMenus(activeMobile.rx.RxType);
            }

            //any file changes would have been made by here...
            OptionsDialog.MissionFileChanged = true;

            //restart the audio hardware monitor in case options have changed...
            if (OptionsDialog.AudioMonitoringEnabled)
                SetupAudioMonitoring();

            if (OptionsDialog.SlaveConnectionEnabled)
            {
                stopScanToolStripMenuItem.PerformClick();
                // This clicks the last entry of the control site menu.
                ToolStripMenuItem tsmi = (ToolStripMenuItem)controlSiteToolStripMenuItem.DropDownItems[controlSiteToolStripMenuItem.DropDownItems.Count - 1];
                tsmi.PerformClick();
                rxMemoryDropDownButton.Visible = false;
            }
            else
                rxMemoryDropDownButton.Visible = true;

            SetupGpsTime();

        }

        private static void SetupGpsTime()
        {
            // GPS time runs only when it is enabled and the station is not configured as mobile;
            // in every other case it is stopped.
            if (OptionsDialog.GpsTimeEnabled && !OptionsDialog.ConfiguredAsMobile)
            {
                GPSTimeSynchronizer.GpsCOMPort = OptionsDialog.GpsCOMPort;
                // The synchronizer is started only when it is not already running, so a repeated
                // Apply does not restart it.
                if (!GPSTimeSynchronizer.GpsTimeRunning)
                    GPSTimeSynchronizer.Start();
            }
            else
                GPSTimeSynchronizer.Stop();
        }

        /// <summary>
        /// This function sets up the of the "site" objects after a 
        /// change of options
        /// </summary>
        private void SetupLocalSites()
        {
            // This caps how many position estimates are kept for display.
            dopData.positionEstList.MaxCount = OptionsDialog.NumberOfEstimatedPositionsToDisplay;

            //work with the local sites.
            foreach (LocalSite site in dopData.localSites)
            {
                //if this is a polled receiver.
                if ((site is PolledSite)
                    ||
                    (site is LocalModemSite)
                    ||
                    (site is LocalCOMSite))
                {
                    //set the response time out values.
                    site.rxCmdTimeOut = (uint)OptionsDialog.PolledRXResponseTime;
                    // Serial and modem polled sites use the polled response time; Ethernet sites
                    // use the IP response time below; other site types keep their values.
                    site.dfCmdTimeOut = (uint)OptionsDialog.PolledRXResponseTime;
                }
                else if (site is LocalEthernetSite)
                {
                    //set the response time out values.
                    site.rxCmdTimeOut = (uint)OptionsDialog.IPResponseTime;
                    site.dfCmdTimeOut = (uint)OptionsDialog.IPResponseTime;
                }

                //set the poling interval - per site object.
                if (site is PolledSite)
                {
                    (site as PolledSite).PollTime = OptionsDialog.PollingInterval;
                }
            }
        }

        private void SetupRemoteSites()
        {
            //create remote site objects to match possible new COM ports we need to watch.
            foreach (string port in OptionsDialog.RemoteCOMPorts)
            {
                // notWatched stays true only when no RemoteCOMSite already watches this port, so
                // each port gets at most one site.
                bool notWatched = true;
                foreach (RemoteDirectConnectedSite rs in dopData.remoteDirectConnectedSites)
                {
                    if ((rs is RemoteCOMSite)
                        &&
                        (port == ((rs as RemoteCOMSite).Port)))
                    {
                        notWatched = false;
                        break;
                    }
                }

                if (notWatched)
                {
                    RemoteCOMSite rCOMs;
                    rCOMs = new RemoteCOMSite(this);
                    rCOMs.Port = port;
                    rCOMs.ConnectionLost += new EventHandler(RemoteCOM_ConnectionLost);
                    AddRemoteDirectConnectedSite(rCOMs);
                }
            }

            //get rid of RemoteCOMSite objects we should not watch anymore.
            bool stale;
            // Stale sites are collected first and removed afterwards because the site list cannot
            // change while it is being enumerated.
            SiteList<RemoteCOMSite> deleteList = new SiteList<RemoteCOMSite>();
            foreach (RemoteDirectConnectedSite s in dopData.remoteDirectConnectedSites)
            {
                if (s is RemoteCOMSite)
                {
                    stale = true;
                    foreach (string port in OptionsDialog.RemoteCOMPorts)
                    {
                        if (port == (s as RemoteCOMSite).Port)
                        {
                            stale = false;
                            break;
                        }
                    }
                    if (stale)
                        deleteList.Add(s as RemoteCOMSite);
                }
            }

            foreach (RemoteCOMSite site in deleteList)
            {
                dopData.remoteDirectConnectedSites.Remove(site);
                site.Dispose();
            }

        }

        private void SetupRemoteIPServers()
        {
            // don't add tcp socket or udp ports if we are connected as a slave.
            // Assumption is that since we created ourselves as a local site and connected 
            // we should be set up to see anything we need at that point. If we are set up 
            // as a TCP server we will just die when that port goes away
            if (!OptionsDialog.SlaveConnectionEnabled)
            {


                //if the TCP Server is supposed to be enabled.
                if (OptionsDialog.TCPSeverEnabled)
                {
                    //if the port number has changed - close the server arn't reopen it.
                    if (tcpSocket != null)
                    {
                        // On a port change the TCP server and its sites are torn down here;
                        // MakeRemoteIPServer is called further down whenever either server is
                        // enabled.
                        if (tcpSocket.LocalPort != OptionsDialog.TCPServerPort)
                        {
                            RemoveTCPSites();
                            tcpSocket.Disconnect();
                            tcpSocket.Dispose();
                            tcpSocket = null;
                        }
                    }
                }
                else
                {
                    //we want to shut down the tcp connetion server.
                    if (tcpSocket != null)
                    {
                        RemoveTCPSites();
                        tcpSocket.Disconnect();
                        tcpSocket.Dispose();
                        tcpSocket = null;
                    }
                }

                //if the UTP Server is supposed to be enabled.
                if (OptionsDialog.UDPServerEnabled)
                {
                    //if the port number has changed - close the server arn't reopen it.
                    if (udpSocket != null)
                    {
                        // On a UDP port change only the UDP sites are removed here; the socket
                        // itself is disposed only when UDP is switched off.
                        if (udpSocket.Socket.LocalPort != OptionsDialog.UDPServerPort)
                            RemoveUDPSites();
                    }

                }
                else
                {
                    //we want to shut down the tcp connetion server.
                    if (udpSocket != null)
                    {
                        RemoveUDPSites();

                        udpSocket.Dispose();
                        udpSocket = null;
                    }
                }

                if (OptionsDialog.TCPSeverEnabled || OptionsDialog.UDPServerEnabled)
                    MakeRemoteIPServer();
            }
        }

        private void RemoveUDPSites()
        {
            // Matching menu items are gathered first and removed after the loop, because
            // DropDownItems is being enumerated inside it.
            List<ToolStripMenuItem> pList = new List<ToolStripMenuItem>();
            foreach (RemoteUDPSite site in udpSites)
            {
                //remove the derected consnected site...
                dopData.remoteDirectConnectedSites.Remove(site);

                //find any menu items associated with the site and cache this to the list.
                foreach (ToolStripMenuItem pTsmi in textMessageToolStripMenuItem.DropDownItems)
                {
                    if (pTsmi.Text == site.Name)
                        pList.Add(pTsmi);
                }

                //dispose of site.
                site.Dispose();
            }

            //remove and Dispose of the menu items asociated with the site.
            foreach (ToolStripMenuItem pTsmi in pList)
            {
                textMessageToolStripMenuItem.DropDownItems.Remove(pTsmi);
                pTsmi.Dispose();
            }

            // The list is cleared because every site in it has just been disposed.
            udpSites.Clear();
        }

        private void RemoveTCPSites()
        {
            // TCP sites are copied out first so the main site list can be changed safely in the
            // second loop.
            SiteList<RemoteTCPSite> deleteList = new SiteList<RemoteTCPSite>();
            foreach (RemoteDirectConnectedSite site in dopData.remoteDirectConnectedSites)
            {
                if (site is RemoteTCPSite)
                    deleteList.Add(site as RemoteTCPSite);
            }
            foreach (RemoteTCPSite site in deleteList)
            {
                //remove from the main site list
                dopData.remoteDirectConnectedSites.Remove(site);

                //this will also take care of deleting the menu item from the textmessage menu
                //that is this and other objects will be notified via the list chenged event.
                site.Dispose();
            }
        }

        #endregion

        #region Mission Menu

        private void refreshScreenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            map.RefreshScreen();
        }

        #endregion

        #region Settings Menu

        private void directionFinderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (OptionsDialog.AdminDFEditEnabled)
            {
                dfDlg = new DirectionFinderDialog(dopData.localSites, dopData.ActiveMobileSite, dopData.ActiveMobileMPTSite);
                dfDlg.FormClosed += new FormClosedEventHandler(dfDlg_FormClosed);
                dfDlg.Show();
                // The menu entry stays disabled while the dialog is open, so only one instance can
                // exist; the close handler enables it again.
                directionFinderToolStripMenuItem.Enabled = false;
            }
        }

        private void dfDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            directionFinderToolStripMenuItem.Enabled = true;
            dfDlg = null;
        }

        private void tuneReceiverToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowReceiverControlDialog();
        }

        private void ShowReceiverControlDialog()
        {
            if (OptionsDialog.ConfiguredAsMobile)
            {
                if (OptionsDialog.MobileDFKind == OptionsDialog.MobileDFType.DDF6002)
                {

                    ReceiverControlDialog.AddSite(dopData.ActiveMobileSite );
                }
                else
                {
                    ReceiverControlDialog.AddSite(dopData.ActiveMobileMPTSite );
                }

            }
            else 
                ReceiverControlDialog.AddSites(dopData.localSites);
            ReceiverControlDialog.Show();
        }

        #endregion

        #region Building rx and Channels

        /// <summary>
        /// Builds the receiver menu items
        /// </summary>
        private void BuildReceivers(IniFile iniFile)
        {
            iniFile.Section = "RX";

            // Save tuning step increment to the mission settings and
            // we get a tuning step value from 0 to tuningStepMenuItem.DropDownItems.Count - 2.
            int incrementIndex = iniFile.GetIntVal("INCREMENT", tuningStepMenuItem.DropDownItems.Count - 2);

            if (incrementIndex < tuningStepMenuItem.DropDownItems.Count)
            {
                //Callt he click event on this item...
                tuningStepMenuItem.DropDownItems[incrementIndex].PerformClick();
            }
            else
            {
                //The saved value is no longer legal default and default to the first "static" tuning 
                //step.
                tuningStepMenuItem.DropDownItems[tuningStepMenuItem.DropDownItems.Count - 2].PerformClick();
            }
        }

        /// <summary>
        /// Builds the channel menu items.
        /// </summary>
        /// <param name="iniFile"></param>
        private void BuildChannelMenu(IniFile iniFile)
        {
            // Channels are stored as NAME0, FREQUENCY0, ENABLED0, PRIORITY0 and so on, up to
            // NUMCHANNELS - 1; a missing name reads as "Error" and a missing frequency as 100.0.
            iniFile.Section = "CHANNELS";

            //get the channel count;
            int iCount = iniFile.GetIntVal("NUMCHANNELS", 0);

            //Capture the channel list from the ini file.
            for (int i = 0; i < iCount; i++)
            {
                //Create a channel from the values.
                Channel chnl = new Channel(
                    iniFile.GetStrVal("NAME" + i.ToString(), "Error"),
                    iniFile.GetDoubleVal("FREQUENCY" + i.ToString(), 100.0),
                    iniFile.GetBoolVal("ENABLED" + i.ToString(), true),
                    iniFile.GetBoolVal("PRIORITY" + i.ToString(), false));

                //Add the channel to the menu
                AddAChannel(chnl);
            }


            //Set the channel the mission was saved at.
            int selectedchannel = iniFile.GetIntVal("SELECTED", -1);

            //Check to see if we had a channel to begin with
            if (selectedchannel >= 0)
            {
                //Check to see if we have any channels on the menus.
                if (channelDropDownButton.DropDownItems.Count > 0)
                {
                    ToolStripMenuItem tsmc = null;
                    // If the saved index is beyond the menu, the sites fall back to the last
                    // frequency, with a floor of 100.0. Example: a last frequency of 88.5 tunes to
                    // 100.0.
                    if (selectedchannel < channelDropDownButton.DropDownItems.Count)
                        tsmc = (channelDropDownButton.DropDownItems[selectedchannel] as ToolStripMenuItem);

                    if (tsmc == null)
                        SetSitesToFrequency(Math.Max(OptionsDialog.LastFrequency, 100.0));
                    else
                        tsmc.PerformClick();
                }
            }
            else
                SetSitesToFrequency(Math.Max(OptionsDialog.LastFrequency, 100.0));
        }

        /// <summary>
        /// This function handles when the "Channel Selection" button is clicked.
        /// We simply call the dialog, and on the return load those selected channels
        /// into our menu.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void editChannelsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (OptionsDialog.AdminChannelEditEnabled)
            {
                //get ini file handle
                IniFile iniFile = OptionsDialog.CurrentIniFile;

                //create a dialog.
                ChannelSelectionDialog chnlSelect = new ChannelSelectionDialog();

                //get the channels list out of the channel selection dialog and add them to the menu.
                List<Channel> currentChannels = new List<Channel>();

                iniFile.Section = "CHANNELS";

                Channel currentlySelectedChannel = GetSelectedChannel();
                // A copy is taken because DeleteAllChannels below clears the menu the selected
                // channel came from.
                if (currentlySelectedChannel != null)
                    currentlySelectedChannel = new Channel(currentlySelectedChannel.Name,
                        currentlySelectedChannel.Frequency,
                        currentlySelectedChannel.Enabled,
                        currentlySelectedChannel.Priority);

                int iCount = iniFile.GetIntVal("NUMCHANNELS", 0);
                for (int i = 0; i < iCount; i++)
                {
                    Channel cTemp = new Channel(
                        iniFile.GetStrVal("NAME" + i.ToString(), "Error"),
                        iniFile.GetDoubleVal("FREQUENCY" + i.ToString(), 100.0),
                        iniFile.GetBoolVal("ENABLED" + i.ToString(), true),
                        iniFile.GetBoolVal("PRIORITY" + i.ToString(), false));
                    currentChannels.Add(cTemp);
                }
                chnlSelect.SetChannels(currentChannels);

                // Nothing is written unless the dialog returns OK, so Cancel leaves the ini file
                // and the menus unchanged.
                if (chnlSelect.ShowDialog() == DialogResult.OK)
                {
                    currentChannels = chnlSelect.GetChannels();

                    //delete all menu items and var settings in ini file
                    DeleteAllChannels();

                    //Write out the new channel list.
                    int i = 0;
                    int shown = 0;
                    foreach (Channel chnl in currentChannels)
                    {
                        //Writing out to the ini file.
                        iniFile.SetVal("NAME" + i.ToString(), chnl.Name);
                        iniFile.SetVal("FREQUENCY" + i.ToString(), chnl.Frequency);
                        iniFile.SetVal("ENABLED" + i.ToString(), chnl.Enabled);
                        iniFile.SetVal("PRIORITY" + i.ToString(), chnl.Priority);

                        // The selection is matched by frequency; if two channels share it, the
                        // later index wins. It is stored as a menu index, which counts only the
                        // enabled channels.
                        if (chnl.Enabled && (currentlySelectedChannel != null) && (chnl.Frequency == currentlySelectedChannel.Frequency))
                            iniFile.SetVal("SELECTED", shown);

                        i++;
                        if (chnl.Enabled)
                            shown++;
                    }

                    // The count is written after the loop so it equals the number of entries just
                    // saved.
                    iniFile.SetVal("NUMCHANNELS", i);

                    //in case there was no selected frequency - or was deleted during edit, and there is the
                    //possibility of priority channels - select the highest priority channel.
                    // Its menu index, like the selection's, counts only the enabled channels.
                    i = -1;
                    foreach (Channel chnl in currentChannels)
                    {
                        if (chnl.Enabled)
                            i++;
                        if (chnl.Enabled && chnl.Priority)
                            iniFile.SetVal("SELECTED", i);
                    }

                    //rebuild the menus from the saved channel data.
                    BuildChannelMenu(iniFile);

                    //When return from the channel selection dialog (a channel list may have changed)
                    // set the MissionFileChanged to initiate the file resave.
                    OptionsDialog.MissionFileChanged = true;
                }

                chnlSelect.Dispose();
            }
        }

        private void AddAChannel(Channel c)
        {
            // Disabled channels remain in the ini file but never reach the menu or the receiver
            // dialog.
            if (c.Enabled)
            {
                AddChannelMenuItem(c);
                ReceiverControlDialog.AddChannel(c);
            }
        }

        #endregion
    }
}
