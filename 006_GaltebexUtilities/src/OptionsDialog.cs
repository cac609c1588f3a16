/*
 * Copies the values edited in the options dialog into static option fields shared by the program,
 * and saves those fields as keys in the OPTIONS section of the current INI file. On Apply, the
 * handler may first validate the encryption key. It then calls UpdateStaticVariables to read the
 * controls, WriteOptionsToIniFile to save the fields, creates any enabled output folders that are
 * missing, and raises the static ApplyClicked event. Connection, logging, slave, encryption, audio
 * and GPS settings are read from the controls only while DataCollectionRunning is false.
 * ConfigureMobileInputs switches the mobile input controls between a COM port entry and an IP
 * address and port entry, depending on mobileDFType.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using Galtebex.NetworkMessaging;
#region INITIALIZATION

namespace Galtebex.Utilities
{
    public partial class OptionsDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Event raised when the apply button is clicked
        /// </summary>
        public static event System.EventHandler ApplyClicked;

        /// <summary>
        /// Only builds the designer controls. None of the static option fields are read or written
        /// here.
        /// </summary>
        public OptionsDialog()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }


        #endregion


        #region SAVING AND UPDATING
        /// <summary>
        /// Static, so it needs no dialog instance. It saves whatever the static fields hold and
        /// never reads a control, so UpdateStaticVariables must run first for edits in the dialog
        /// to reach the file.
        /// </summary>
        static void WriteOptionsToIniFile()
        {
            // The shared INI object returned by CurrentIniFile receives every key written below.
            IniFile ini = CurrentIniFile;

            // The section is assigned before any SetVal call, so the keys that follow are written
            // with OPTIONS as the current section.
            ini.Section = "OPTIONS";
            ini.SetVal("POLLTIME", pollingInterval);
            ini.SetVal("IPTIME", ipResponseTime);
            // Enums are stored as their integer values, so code reading these keys back has to
            // cast the integers to the enum types.
            ini.SetVal("TIMEFORMAT", (int)OptionsDialog.timeFormat);
            ini.SetVal("TIMEZONE", (int)OptionsDialog.timeZone);
            ini.SetVal("IPCONNECTTIME", ipConnectTime);
            ini.SetVal("DFTIME", polledDFResponseTime);
            ini.SetVal("RXTIME", polledRXResponseTime);
            ini.SetVal("NBEARINGS", numberOfBearingLinesToDisplay);
            ini.SetVal("NESTIMATES", numberOfEstimatedPositionsToDisplay);
            ini.SetVal("BLEEDTIME", mobileBleedTime);
            ini.SetVal("DISPMIN", displayMinutes);
            // Colors are stored as packed ARGB integers from ToArgb. Color.FromArgb turns such an
            // integer back into the same color.
            ini.SetVal("ESTCOLOR", estimateColor.ToArgb());
            ini.SetVal("UPDATECOLOR", updatedEstimateColor.ToArgb());
            ini.SetVal("AVGESTCOLOR", averageEstimateColor.ToArgb());
            ini.SetVal("VCOLOR", virtualSiteColor.ToArgb());

            // The frequency field holds a value such as 150, 450 or 900 and is multiplied by one
            // million before storing, so 450 is saved as 450000000. The largest value, 900, gives
            // 900000000, which still fits in an int.
            ini.SetVal("RMFREQ", (int)(radioModemFrequency * 1e6));
            ini.SetVal("RMPORT", radioModemCOMPort);
            ini.SetVal("RMENABLED", radioModemEnabled);
            ini.SetVal("RMPOLLINTERVAL", radioModemPollingInterval);
            ini.SetVal("RMSLOTTIME", radioModemSlotTime);

            // The count is written first, followed by one indexed key per port. Two ports give
            // NUMREMCOMPORTS=2, REMCOMPORT0 and REMCOMPORT1. Readers should rely on the count,
            // because this loop only writes indices below it.
            ini.SetVal("NUMREMCOMPORTS", remoteEnabledCOMPorts.Count);
            for (int i = 0; i < remoteEnabledCOMPorts.Count; i++)
                ini.SetVal("REMCOMPORT" + i.ToString(), remoteEnabledCOMPorts[i]);


            ini.SetVal("REMIPSERVEREN", remoteIPServerEnabled);
            ini.SetVal("TCPSERVERENABLED", tcpServerEnabled);
            // The TCP server port is stored under the REMIPSERVERPORT key, not under a TCP-named
            // key.
            ini.SetVal("REMIPSERVERPORT", tcpServerPort);
            ini.SetVal("UDPSERVERENABLED", udpServerEnabled);
            ini.SetVal("UDPPORT", udpServerPort);

            ini.SetVal("LOGFILEEN", loggingEnabled);
            ini.SetVal("BEARINGLOGEN", bearingLoggingEnabled);
            ini.SetVal("TEXTLOGEN", textMessageLoggingEnabled);
            ini.SetVal("POSLOGEN", positionLoggingEnabled);
            ini.SetVal("LOGFILETYPE", (int)logFileType);
            ini.SetVal("LOGFILEFOLDER", logFileFolder);
            ini.SetVal("ERRORFILEFOLDER", errorFileFolder);

            ini.SetVal("PLAYBKFILEEN", playBackEnabled);
            ini.SetVal("PLAYBACKFILETYPE", (int)playBackFileType);
            ini.SetVal("PLAYBACKFOLDER", playBackFileFolder);

            ini.SetVal("REMTIMEOUT", remoteTimeOut);

            ini.SetVal("SLAVETYPE", (int)slaveConnectionType);
            ini.SetVal("SLAVEENABLED", slaveConnectionEnabled);
            ini.SetVal("SLAVEPORT", slaveCOMPort);
            ini.SetVal("SLAVEIPADDR", slaveIPAddress);
            ini.SetVal("SLAVEIPPORT", slaveIPPort);
            ini.SetVal("SLAVEURLENABLED", slaveURLEnabled);
            ini.SetVal("SLAVEURL", slaveURL);
            ini.SetVal("SLAVEPHONENUM", slavePhoneNumber);
            ini.SetVal("SLAVEPHONESETUP", slaveSetupString);
            ini.SetVal("SLAVENAME", slaveName);

            ini.SetVal("SCRNCAPTURE", screenCaptureFileFolder);
            ini.SetVal("MISSION", missionFileFolder);

            // TimeSpans are saved as total seconds, which are doubles. A 90-second hold is stored
            // as 90, matching the seconds value UpdateStaticVariables takes from the hold time
            // box.
            ini.SetVal("BRGHOLDTIME", bearingHoldTime.TotalSeconds);
            ini.SetVal("HOLDBRG", holdBearing);

            ini.SetVal("HOLDAVGEST", holdAverageEstimate);
            ini.SetVal("AVGESTHOLDTIME", averageEstimateHoldTime.TotalSeconds);

            ini.SetVal("SHOWMGRS", showMGRS);
            ini.SetVal("MGRSPRECISION", mgrsPrecision);
            ini.SetVal("REMOTEFREQSET", allowRemoteFrequencySetting);

            ini.SetVal("SCANMONITORTIME", scanMonitorTime);
            ini.SetVal("SCANDWELLTIME", scanDwellTime);
            ini.SetVal("SCANLINGERTIME", scanLingerTime);
            ini.SetVal("SCANENABLED", scanEnabled);
            ini.SetVal("SCANDWELLENABLED", scanDwellEnabled);

            ini.SetVal("PLAYSNDTIMEOUT", playSoundTimeout);
            ini.SetVal("PLAYSNDINTERVAL", playSoundInterval);
            ini.SetVal("PLAYSNDFILENAME", playSoundFilename);
            ini.SetVal("PLAYSNDENABLED", playSoundEnabled);


            ini.SetVal("PRIORITYTIME", priorityChannelTime);
            ini.SetVal("SYNCTIME", systemSyncTime);
            ini.SetVal("BLANKTIME", localBlankingTimerInterval);
            
            //Save Admin stuff
            ini.SetVal("AEOW", (int)adminOptions);
            ini.SetVal("NETWORKMONENABLED", networkMonitoringEnabled);
            ini.SetVal("NETWORKIPPORT", networkIPPort);

            //Save the mobile system stuff
            ini.SetVal("CONFIGUREDASMOBILE", configuredAsMobile);
            // The mobile DF type is written in every case. The connection keys are written only
            // for a mobile configuration: DDF6002 saves a COM port, and every other type saves an
            // IP address and port. Keys for the branch not taken keep whatever the file already
            // held.
            ini.SetVal("MOBILEDFTYPE", (int)mobileDFType);
            if (configuredAsMobile)
            {
                if (mobileDFType == MobileDFType.DDF6002)
                {
                    ini.SetVal("MOBILECOMPORT", mobileCOMPort);
                }
                else
                {
                    ini.SetVal("MOBILEMPTIPADDRESS", mobileMPTIPAddress);
                    ini.SetVal("MOBILEMPTIPPORT", mobileMPTIPPort);
                }
            }

            // The encryption parameters are saved through the same INI object.
            STEncryptor.SaveEncryptionParameters(ini);

            // One color index is written per possible mobile site, from MSITECOLOR0 up to
            // maxMobileSites minus one. These are positions in the available color list, not color
            // values.
            for (int i = 0; i < maxMobileSites; i++)
                ini.SetVal("MSITECOLOR" + i.ToString(), mobileSiteColorIndices[i]);
            ini.SetVal("MBEACONCOLOR", mobileBeaconColorIndex);
            ini.SetVal("MFIXEDCOLOR", mobileFixedSiteColorIndex);
            ini.SetVal("MSITESIZE", mobileSiteSize);
            ini.SetVal("MRECEIVER", mobileReceiver);
            ini.SetVal("MICOMRECEIVERID", mobileICOMReceiverID);
            ini.SetVal("COMPASSDISABLED", compassDisabled);

            ini.SetVal("CENTERBDISP", centerBearingDisplayOnSite);
            ini.SetVal("BEARDISPBRIGHT", bearingDisplayBrightness);
            ini.SetVal("BEARDISPTRANSPARENT", bearingDisplayTransparent);
            // The point is split into separate X and Y keys, because the location is saved as two
            // integers.
            ini.SetVal("BEARDISPX", bearingDisplayLocation.X);
            ini.SetVal("BEARDISPY", bearingDisplayLocation.Y);
            ini.SetVal("BEARDISPW", bearingDisplayWidth);
            ini.SetVal("BEARDISPH", bearingDisplayHeight);
            ini.SetVal("SITEPOSITION", (int)mobileSitePosition);
            ini.SetVal("AUTOSCROLL", autoScrollEnabled);
            ini.SetVal("MSLAVEID", mobileSlaveID);

            // Save the audio monitoring options
            ini.SetVal("AUDIOMONITORINGENABLED", audioMonitoringEnabled);
            ini.SetVal("AUDIOMONITORINGPORT", audioMonitoringPort);
            ini.SetVal("AUDIODIRECTORY", audioFileDirectory);
            ini.SetVal("GPSCOMPORT", gpsCOMPort);
            ini.SetVal("GPSTIMEENABLED", gpsTimeEnabled);


        }

        /// <summary>
        /// Copies the current state of the controls into the static fields, with no range checks
        /// and nothing written to disk. Settings at the top are taken on every call. The block
        /// guarded by DataCollectionRunning leaves its fields unchanged while collection is
        /// running.
        /// </summary>
        private void UpdateStaticVariables()
        {  // options page
            pollingInterval = PollTimeText.Value;
            ipResponseTime = IPWaitTime.Value;
            // The box value is scaled by 1000 before storing, so 5 becomes 5000. The IP wait time
            // on the line above is stored without scaling.
            ipConnectTime = ipConnectTimeBox.Value * 1000;
            // Only the local button is tested: any other state, including neither button being
            // checked, selects UTC. The time format below works the same way and defaults to
            // twenty-four hour.
            if (localTimeRadioButton.Checked)
                timeZone = TimeZoneEnum.LOCAL;
            else
                timeZone = TimeZoneEnum.UTC;
            if (twelveHourRadioButton.Checked)
                timeFormat = TimeFormatEnum.TWELVE;
            else
                timeFormat = TimeFormatEnum.TWENTY_FOUR;

            polledDFResponseTime = DFWaitTimeText.Value;
            polledRXResponseTime = RXWaitTimeText.Value;

            

            remoteTimeOut = remoteTimeoutText.Value;

            // The box value is treated as seconds. WriteOptionsToIniFile converts it back to
            // seconds with TotalSeconds.
            bearingHoldTime = TimeSpan.FromSeconds(HoldTimeTextBox.Value);
            holdBearing = holdBearingCheckBox.Checked;

            holdAverageEstimate = holdAveragePositionCheckBox.Checked;
            averageEstimateHoldTime = TimeSpan.FromSeconds(averageEstimateHoldTimeTextBox.Value);

            showMGRS = showMGRSCheckbox.Checked;
            // The combo index is shifted by one, so the first entry gives precision 1. With no
            // selection, the index of -1 gives 0.
            mgrsPrecision = mgrsPrecisionComboBox.SelectedIndex + 1;

            allowRemoteFrequencySetting = allowRemoteFreqSettingCheckBox.Checked;

            scanMonitorTime = scanMonitorTimeTextbox.Value;
            scanDwellTime = scanDwellTimeTextbox.Value;
            scanLingerTime = scanLingerTimeTextbox.Value;

            scanEnabled = scanMonitorCheckbox.Checked;
            // Dwell mode is on only when the dwell radio button is checked, and any other choice
            // in that group gives false.
            scanDwellEnabled = scanDwellRadioButton.Checked;

            playSoundTimeout = playSoundTimeoutTextBox.Value;
            playSoundInterval = playSoundIntervalTextBox.Value;
            playSoundFilename = playSoundFileNameTextBox.Text;
            playSoundEnabled = playSoundCheckBox.Checked;


            networkMonitoringEnabled = networkMonitoringCheckBox.Checked;
            networkIPPort = networkMonitoringPortText.Value;

            priorityChannelTime = priorityChannelTimeTextBox.Value;

            // With admin options enabled, the flags are rebuilt from None by ORing the numeric Tag
            // of each checked box. Checked boxes tagged 1 and 4 give 5. With admin options
            // disabled, adminOptions keeps its previous value and is still saved.
            adminOptionEnabled = adminEnableCheckbox.Checked;
            if (adminOptionEnabled)
            {
                adminOptions = AdministratorOptions.None;
                // Only the direct children of the admin tab page are visited. A check box placed
                // inside a nested container on that page is not counted. The enable box itself is
                // skipped because its Tag is not a flag.
                foreach (Control c in adminTabPage.Controls)
                {
                    if (c is CheckBox && c != adminEnableCheckbox)
                    {
                        CheckBox cb = c as CheckBox;

                        if (cb.Checked)
                            adminOptions |= (AdministratorOptions)System.Convert.ToInt32(c.Tag);
                    }
                }
            }


            numberOfBearingLinesToDisplay = NBearToDisplay.Value;
            numberOfEstimatedPositionsToDisplay = NPosToDisplay.Value;

            mobileBleedTime = BleedTime.Value;
            displayMinutes = DegMinBtn.Checked;

            // Each color button carries its chosen Color in its Tag, and these casts throw if a
            // Tag holds no Color.
            estimateColor = (Color)estimateColorBtn.Tag;
            updatedEstimateColor = (Color)updateColorBtn.Tag;
            averageEstimateColor = (Color)averageColorButton.Tag;
            virtualSiteColor = (Color)vsiteColorBtn.Tag;

            // Each of the ten combos must have a selection. The loop below uses these indices to
            // look up mobileAvailableColors, and an index of -1 would be out of range there.
            mobileSiteColorIndices[0] = colorComboBox1.SelectedIndex;
            mobileSiteColorIndices[1] = colorComboBox2.SelectedIndex;
            mobileSiteColorIndices[2] = colorComboBox3.SelectedIndex;
            mobileSiteColorIndices[3] = colorComboBox4.SelectedIndex;
            mobileSiteColorIndices[4] = colorComboBox5.SelectedIndex;
            mobileSiteColorIndices[5] = colorComboBox6.SelectedIndex;
            mobileSiteColorIndices[6] = colorComboBox7.SelectedIndex;
            mobileSiteColorIndices[7] = colorComboBox8.SelectedIndex;
            mobileSiteColorIndices[8] = colorComboBox9.SelectedIndex;
            mobileSiteColorIndices[9] = colorComboBox10.SelectedIndex;

            // Resolves every site index into an actual color. The loop runs over the length of
            // mobileSiteColors, so the index array must be at least that long.
            for (int i = 0; i < mobileSiteColors.Length; i++)
            {
                mobileSiteColors[i] = mobileAvailableColors[mobileSiteColorIndices[i]];
            }

            mobileFixedSiteColorIndex = fixedSitecolorComboBox.SelectedIndex;
            mobileBeaconColorIndex = beaconColorComboBox.SelectedIndex;


            // The selected item text must parse as an integer; for example, "8" gives a site size
            // of 8.
            mobileSiteSize = System.Convert.ToInt32(siteSizeComboBox.SelectedItem.ToString());

            // Every child of the receiver group box is cast to RadioButton, so any other kind of
            // control placed there would throw. The checked button's numeric Tag becomes the
            // receiver. If no button is checked, the previous value is kept.
            foreach (Control c in receiverGroupBox.Controls)
            {
                RadioButton rb = (RadioButton)c;
                if (rb.Checked)
                {
                    mobileReceiver = System.Convert.ToInt32(rb.Tag);
                }
            }

            // The list index is shifted by one, so the first entry is receiver ID 1.
            mobileICOMReceiverID = icomAddrComboBox.SelectedIndex + 1;

            compassDisabled = disableCompassCheckbox.Checked;
            mobileSlaveID = mobileIDText.Value;

            // The same pattern as the receiver group: the Tag of the checked radio button is
            // converted to an integer and cast to SitePosition.
            foreach (Control c in autoScrollOptionsGroupBox.Controls)
            {
                RadioButton rb = (RadioButton)c;
                if (rb.Checked)
                {
                    mobileSitePosition = (SitePosition)System.Convert.ToInt32(rb.Tag);
                }
            }

            autoScrollEnabled = enableAutoScrollCheckBox.Checked;
            centerBearingDisplayOnSite = centerBearingDispalyCheckbox.Checked;
            // The mobile connection fields follow the same branch as the save: DDF6002 reads the
            // COM port combo, and every other type reads the IP address and port boxes.
            if (configuredAsMobile)
            {
                if (mobileDFType == MobileDFType.DDF6002)
                {
                    mobileCOMPort = mobileCOMPortComboBox.SelectedItem as string;
                }
                else
                {
                    mobileMPTIPPort = ipPortText.Value;
                    mobileMPTIPAddress = ipAddressText.Text;
                }
            }

            // This setting is applied directly to the GoogleEarth class and is not among the keys
            // saved by WriteOptionsToIniFile.
            GoogleEarth.GoogleEarthEnabled = googleEarthEnabledCheckBox.Checked;

            // While collection is running, none of the fields below change. WriteOptionsToIniFile
            // still saves their earlier values.
            if (DataCollectionRunning == false)
            {
                // The combo position maps to a frequency: 0 gives 150, 1 gives 450 and 2 gives
                // 900. Any other index leaves the previous frequency unchanged.
                switch (radioModemFreqComboBox.SelectedIndex)
                {
                    case 0:
                        radioModemFrequency = 150;
                        break;
                    case 1:
                        radioModemFrequency = 450;
                        break;
                    case 2:
                        radioModemFrequency = 900;
                        break;
                }
                radioModemEnabled = rmEnabledBox.Checked;

                // Scaled by 1000 in the same way as the IP connect time, so 2 becomes 2000.
                radioModemPollingInterval = rmPollingIntervalText.Value * 1000;
                radioModemSlotTime = rmSlotTimeText.Value;

                // When the port changes, the port previously held is passed to AddCOMPort and the
                // newly selected one to RemoveCOMPort. When the modem is disabled, the old port
                // goes to AddCOMPort and the field becomes "NONE".
                if (radioModemEnabled)
                {
                    if (radioModemCOMPort != comPortBox.SelectedText)
                    {
                        AddCOMPort(radioModemCOMPort);
                        radioModemCOMPort = comPortBox.SelectedItem as string;
                        RemoveCOMPort(radioModemCOMPort);
                    }
                }
                else
                {
                    AddCOMPort(radioModemCOMPort);
                    radioModemCOMPort = "NONE";
                }

                // The list is rebuilt from scratch on each apply, in box order 1 to 4, and
                // includes only the ports whose enable box is checked.
                remoteEnabledCOMPorts.Clear();
                if (enableRemCOM1.Checked)
                    remoteEnabledCOMPorts.Add(remCOM1.SelectedItem as string);
                if (enableRemCOM2.Checked)
                    remoteEnabledCOMPorts.Add(remCOM2.SelectedItem as string);
                if (enableRemCOM3.Checked)
                    remoteEnabledCOMPorts.Add(remCOM3.SelectedItem as string);
                if (enableRemCOM4.Checked)
                    remoteEnabledCOMPorts.Add(remCOM4.SelectedItem as string);


                // The IP server counts as enabled when either TCP or UDP is checked.
                remoteIPServerEnabled = RemoteTCPIPEnable.Checked | remoteUDPCheckBox.Checked;
                tcpServerEnabled = RemoteTCPIPEnable.Checked;
                tcpServerPort = RemoteIPPort.Value;
                udpServerPort = remoteUDPPort.Value;
                udpServerEnabled = remoteUDPCheckBox.Checked;

                // logging options
                loggingEnabled = loggingEnableBox.Checked;
                bearingLoggingEnabled = logBearingsCheckBox.Checked;
                positionLoggingEnabled = logPositionEstimatesCheckBox.Checked;
                textMessageLoggingEnabled = logTextMessagesCheckBox.Checked;
                // If none of the three buttons is checked, the log file type keeps its previous
                // value.
                if (newFileDayBtn.Checked)
                    logFileType = LogFileTypePref.DAILY;
                else if (newFileRunBtn.Checked)
                    logFileType = LogFileTypePref.RUN;
                else if (newFileFreqBtn.Checked)
                    logFileType = LogFileTypePref.FREQUENCY;
                logFileFolder = logFolderBox.Text;
                screenCaptureFileFolder = screenFolderBox.Text;

                // playback options
                playBackEnabled = playBackEnabledBox.Checked;
                playBackFileFolder = playBackFolderBox.Text;
                // Playback has only two outcomes: RUN when its button is checked, FREQUENCY
                // otherwise.
                if (newPlayBackRun.Checked)
                    playBackFileType = LogFileTypePref.RUN;
                else
                    playBackFileType = LogFileTypePref.FREQUENCY;

                // slave options
                if (slaveSelectCheckBox.Checked)
                {
                    // The first checked type button, in the order tested below, decides the
                    // connection type. Only that type's fields are refreshed, and the others keep
                    // their old values. If no type button is checked, the connection is enabled
                    // with the previous type.
                    slaveConnectionEnabled = true;
                    if (slaveRadioModemBtn.Checked)
                    {
                        slaveConnectionType = SlaveConnectionType.RADIO_MODEM;
                        slaveCOMPort = slaveComPortBox.SelectedItem as string;
                    }
                    else if (slaveTcpBtn.Checked)
                    {
                        // TCP and UDP read the same address, port and URL boxes, so both types
                        // share those saved values.
                        slaveConnectionType = SlaveConnectionType.TCPIP;
                        slaveIPAddress = slaveIPAddressBox.Text;
                        slaveIPPort = slaveIPPortBox.Value;
                        slaveURL = slaveURLTextBox.Text;
                        slaveURLEnabled = slaveURLRadioButton.Checked;
                    }
                    else if (slaveUDPBtn.Checked)
                    {
                        slaveConnectionType = SlaveConnectionType.UDPIP;
                        slaveIPAddress = slaveIPAddressBox.Text;
                        slaveIPPort = slaveIPPortBox.Value;
                        slaveURL = slaveURLTextBox.Text;
                        slaveURLEnabled = slaveURLRadioButton.Checked;
                    }
                    else if (slavePhoneBtn.Checked)
                    {
                        slaveConnectionType = SlaveConnectionType.PHONE;
                        slaveCOMPort = slaveComPortBox.SelectedItem as string;
                        slavePhoneNumber = slavePhoneText.Text;
                        slaveSetupString = slaveModemSetup.Text;
                    }
                    else if (slaveSerialBtn.Checked)
                    {
                        slaveConnectionType = SlaveConnectionType.DIRECT;
                        slaveCOMPort = slaveComPortBox.SelectedItem as string;
                    }

                }
                else
                {
                    slaveConnectionEnabled = false;
                }
                // The name is read from whichever tab is currently selected: the network name box
                // on the remotes tab, and the slave name box otherwise.
                if (currentlySelectedTabIndex == TabPageNum.REMOTES)
                    slaveName = networkNameTextBox.Text;
                else
                    slaveName = slaveNameBox.Text;

                // The key box is emptied when the dialog loads; only the unlocked Encryption page
                // sets the key.
                if (groupBox5.Enabled)
                    Encryptor.EncryptionKey = keyBox.Text;
                // The password box is overwritten with a fixed mask on each apply made while
                // collection is stopped.
                passwordBox.Text = "****";

                audioMonitoringEnabled = remoteAudioMonitoring.Checked;
                audioMonitoringPort = remoteAudioMonitoringPort.Value;

                gpsTimeEnabled = useGPSCheckBox.Checked;
                if (gpsTimeEnabled)
                {
                    // The GPS port is taken from the combo's Tag, not from its selected item. When
                    // GPS time is off, the port is cleared to an empty string.
                    gpsCOMPort = gpsSerialPortComboBox.Tag as string;
                }
                else
                {
                    gpsCOMPort = string.Empty;
                }

            }
        }

        /// <summary>
        /// Contro the Mobile Input Tab Page
        /// </summary>
        private void ConfigureMobileInputs()
        {

            // DDF6002 mobiles connect through a COM port. The combo lists the current port first,
            // then the available ports, selects the current one and stores it in Tag, while the IP
            // controls are hidden. Other types hide the combo and show the IP address and port
            // with their saved values.
            if (mobileDFType == MobileDFType.DDF6002)
            {
                mobileCOMPortComboBox.Show();
                mobileCOMPortComboBox.Items.Add(mobileCOMPort);
                mobileCOMPortComboBox.Items.AddRange(availableCOMPorts.ToArray()); // populate the available ports
                mobileCOMPortComboBox.SelectedItem = mobileCOMPort;
                mobileCOMPortComboBox.Tag = mobileCOMPort;

                ipAddressText.Hide();
                ipPortText.Hide();
                ipPortLabel.Hide();
                mobileComPortLabel.Text = "COM Port";

                sr2200RadioButton.Visible = false;
                // With the SR2200 button hidden, this button takes the vertical position 83 that
                // the SR2200 button uses when it is shown.
                otherRXRadioButton.Location = new Point(maxMobileSites, 83);
            }
            else
            {
               

                mobileCOMPortComboBox.Hide();
                mobileComPortLabel.Text = "IP Address";

                ipAddressText.Show();
                ipAddressText.Text = mobileMPTIPAddress;
                ipPortLabel.Show();
                ipPortText.Show();
                ipPortText.Value = mobileMPTIPPort;

                sr2200RadioButton.Visible = true;
                sr2200RadioButton.Location = new Point(maxMobileSites, 83);

                // Placed 17 pixels below the SR2200 button, at y = 83 + 17 = 100, so the two
                // buttons stack without overlapping.
                otherRXRadioButton.Location = new Point(maxMobileSites, 83+17);
            }
        }
        #endregion

        #region DELEGATE EVENT HANDLERS <APPLY> <OK> <CANCEL>
        /// <summary>
        /// The key is checked only when the encryption tab is selected and the key box is enabled.
        /// An invalid key returns before any field is updated, anything is saved or the event is
        /// raised.
        /// </summary>
        private void ApplyBtn_Click(object sender, System.EventArgs e)
        {
            if (currentlySelectedTabIndex == TabPageNum.ENCRYPTION)
            {
                if (keyBox.Enabled)
                {
                    if (IsEncryptionKeyValid() == false)
                        return;
                }
            }
            // The order matters: the fields must be refreshed from the controls before they are
            // written, or the previous values would be saved.
            UpdateStaticVariables();
            WriteOptionsToIniFile();

            // A folder is created only when it is missing and its feature box is checked. The path
            // is the field just updated, which stays at its previous value if collection was
            // running.
            if (!Directory.Exists(logFileFolder))
                if (loggingEnableBox.Checked == true)
                    Directory.CreateDirectory(logFileFolder);
            if (!Directory.Exists(playBackFileFolder))
                if (playBackEnabledBox.Checked == true)
                    Directory.CreateDirectory(playBackFileFolder);
            // make sure Google Earth folder exists
            if (!Directory.Exists(GoogleEarth.GoogleEarthFileFolder))
                if (googleEarthEnabledCheckBox.Checked == true)
                    Directory.CreateDirectory(GoogleEarth.GoogleEarthFileFolder);

            // The event is static, so its handlers receive every apply from any dialog instance.
            // The null check skips raising it when nothing is subscribed.
            if (ApplyClicked != null)
                ApplyClicked(this, e);
        }

        #endregion
    } // End Partial Class OptionsDialog
} // End Namespace Galtebex.Utilities
