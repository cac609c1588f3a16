namespace Galtebex.Utilities
{
    public partial class OptionsDialog : System.Windows.Forms.Form
    {
        private void InitializeComponent()
        {
            System.Windows.Forms.TabControl tabControl = new System.Windows.Forms.TabControl();
            this.mobileTabPage = new System.Windows.Forms.TabPage();
            this.ipPortLabel = new System.Windows.Forms.Label();
            this.ipPortText = new Galtebex.NumTextLibrary.IntText();
            this.ipAddressText = new Galtebex.NumTextLibrary.IPText();
            this.enableAutoScrollCheckBox = new System.Windows.Forms.CheckBox();
            this.mobileComPortLabel = new System.Windows.Forms.Label();
            this.mobileCOMPortComboBox = new System.Windows.Forms.ComboBox();
            this.disableCompassCheckbox = new System.Windows.Forms.CheckBox();
            this.centerBearingDispalyCheckbox = new System.Windows.Forms.CheckBox();
            this.autoScrollOptionsGroupBox = new System.Windows.Forms.GroupBox();
            this.keepSourceCenteredMapButton = new System.Windows.Forms.RadioButton();
            this.activeLocCenteredButton = new System.Windows.Forms.RadioButton();
            this.keepEstSourceOnMap = new System.Windows.Forms.RadioButton();
            this.keepActiveOnMapButton = new System.Windows.Forms.RadioButton();
            this.icomAddrComboBox = new System.Windows.Forms.ComboBox();
            this.icomAddrLabel = new System.Windows.Forms.Label();
            this.receiverGroupBox = new System.Windows.Forms.GroupBox();
            this.sr2200RadioButton = new System.Windows.Forms.RadioButton();
            this.otherRXRadioButton = new System.Windows.Forms.RadioButton();
            this.pcr1500Button = new System.Windows.Forms.RadioButton();
            this.aor8600Button = new System.Windows.Forms.RadioButton();
            this.aor5000Button = new System.Windows.Forms.RadioButton();
            this.icomRadioButton = new System.Windows.Forms.RadioButton();
            this.TimeSettingsPage = new System.Windows.Forms.TabPage();
            this.gpsSerialPortLabel = new System.Windows.Forms.Label();
            this.gpsSerialPortComboBox = new System.Windows.Forms.ComboBox();
            this.useGPSCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.twentyFourHourRadioButton = new System.Windows.Forms.RadioButton();
            this.twelveHourRadioButton = new System.Windows.Forms.RadioButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.utcRadioButton = new System.Windows.Forms.RadioButton();
            this.localTimeRadioButton = new System.Windows.Forms.RadioButton();
            this.label49 = new System.Windows.Forms.Label();
            this.label50 = new System.Windows.Forms.Label();
            this.ipConnectTimeBox = new Galtebex.NumTextLibrary.IntText();
            this.label32 = new System.Windows.Forms.Label();
            this.priorityChannelTimeTextBox = new Galtebex.NumTextLibrary.IntText();
            this.label31 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.remoteTimeoutText = new Galtebex.NumTextLibrary.IntText();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.IPWaitTime = new Galtebex.NumTextLibrary.IntText();
            this.label6 = new System.Windows.Forms.Label();
            this.RXWaitTimeText = new Galtebex.NumTextLibrary.IntText();
            this.label5 = new System.Windows.Forms.Label();
            this.DFWaitTimeText = new Galtebex.NumTextLibrary.IntText();
            this.label4 = new System.Windows.Forms.Label();
            this.PollTimeText = new Galtebex.NumTextLibrary.IntText();
            this.DisplayTabPage = new System.Windows.Forms.TabPage();
            this.label53 = new System.Windows.Forms.Label();
            this.averageEstimateHoldTimeTextBox = new Galtebex.NumTextLibrary.IntText();
            this.holdAveragePositionCheckBox = new System.Windows.Forms.CheckBox();
            this.mgrsPrecisionComboBox = new System.Windows.Forms.ComboBox();
            this.googleEarthEnabledCheckBox = new System.Windows.Forms.CheckBox();
            this.showMGRSCheckbox = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.HoldTimeTextBox = new Galtebex.NumTextLibrary.IntText();
            this.holdBearingCheckBox = new System.Windows.Forms.CheckBox();
            this.vsiteColorBtn = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.averageColorButton = new System.Windows.Forms.Button();
            this.estimateColorBtn = new System.Windows.Forms.Button();
            this.updateColorBtn = new System.Windows.Forms.Button();
            this.BleedTime = new Galtebex.NumTextLibrary.IntText();
            this.NPosToDisplay = new Galtebex.NumTextLibrary.IntText();
            this.NBearToDisplay = new Galtebex.NumTextLibrary.IntText();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.DegMinBtn = new System.Windows.Forms.RadioButton();
            this.DegMinSecBtn = new System.Windows.Forms.RadioButton();
            this.siteColorTabpage = new System.Windows.Forms.TabPage();
            this.label47 = new System.Windows.Forms.Label();
            this.siteSizeComboBox = new System.Windows.Forms.ComboBox();
            this.label46 = new System.Windows.Forms.Label();
            this.label45 = new System.Windows.Forms.Label();
            this.fixedSitecolorComboBox = new Galtebex.ZenmeLia.ColorComboBox();
            this.beaconColorComboBox = new Galtebex.ZenmeLia.ColorComboBox();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.label40 = new System.Windows.Forms.Label();
            this.colorComboBox10 = new Galtebex.ZenmeLia.ColorComboBox();
            this.label41 = new System.Windows.Forms.Label();
            this.colorComboBox9 = new Galtebex.ZenmeLia.ColorComboBox();
            this.label42 = new System.Windows.Forms.Label();
            this.colorComboBox8 = new Galtebex.ZenmeLia.ColorComboBox();
            this.label43 = new System.Windows.Forms.Label();
            this.colorComboBox7 = new Galtebex.ZenmeLia.ColorComboBox();
            this.label44 = new System.Windows.Forms.Label();
            this.colorComboBox6 = new Galtebex.ZenmeLia.ColorComboBox();
            this.label39 = new System.Windows.Forms.Label();
            this.colorComboBox5 = new Galtebex.ZenmeLia.ColorComboBox();
            this.label38 = new System.Windows.Forms.Label();
            this.colorComboBox4 = new Galtebex.ZenmeLia.ColorComboBox();
            this.label37 = new System.Windows.Forms.Label();
            this.colorComboBox3 = new Galtebex.ZenmeLia.ColorComboBox();
            this.label36 = new System.Windows.Forms.Label();
            this.colorComboBox2 = new Galtebex.ZenmeLia.ColorComboBox();
            this.label35 = new System.Windows.Forms.Label();
            this.colorComboBox1 = new Galtebex.ZenmeLia.ColorComboBox();
            this.radioModemTabPage = new System.Windows.Forms.TabPage();
            this.allowRemoteFreqSettingCheckBox = new System.Windows.Forms.CheckBox();
            this.label24 = new System.Windows.Forms.Label();
            this.radioModemFreqComboBox = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.rmSlotTimeText = new Galtebex.NumTextLibrary.IntText();
            this.label3 = new System.Windows.Forms.Label();
            this.rmPollingIntervalText = new Galtebex.NumTextLibrary.IntText();
            this.rmEnabledBox = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comPortBox = new System.Windows.Forms.ComboBox();
            this.remotesTabPage = new System.Windows.Forms.TabPage();
            this.label52 = new System.Windows.Forms.Label();
            this.remoteAudioMonitoringPort = new Galtebex.NumTextLibrary.IntText();
            this.remoteAudioMonitoring = new System.Windows.Forms.CheckBox();
            this.label51 = new System.Windows.Forms.Label();
            this.remoteUDPPort = new Galtebex.NumTextLibrary.IntText();
            this.remoteUDPCheckBox = new System.Windows.Forms.CheckBox();
            this.label34 = new System.Windows.Forms.Label();
            this.networkNameTextBox = new System.Windows.Forms.TextBox();
            this.label33 = new System.Windows.Forms.Label();
            this.networkMonitoringPortText = new Galtebex.NumTextLibrary.IntText();
            this.networkMonitoringCheckBox = new System.Windows.Forms.CheckBox();
            this.label12 = new System.Windows.Forms.Label();
            this.RemoteIPPort = new Galtebex.NumTextLibrary.IntText();
            this.RemoteTCPIPEnable = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.remCOM4 = new System.Windows.Forms.ComboBox();
            this.enableRemCOM4 = new System.Windows.Forms.CheckBox();
            this.remCOM3 = new System.Windows.Forms.ComboBox();
            this.enableRemCOM3 = new System.Windows.Forms.CheckBox();
            this.remCOM2 = new System.Windows.Forms.ComboBox();
            this.enableRemCOM2 = new System.Windows.Forms.CheckBox();
            this.label13 = new System.Windows.Forms.Label();
            this.remCOM1 = new System.Windows.Forms.ComboBox();
            this.enableRemCOM1 = new System.Windows.Forms.CheckBox();
            this.slaveTabPage = new System.Windows.Forms.TabPage();
            this.mobileIDText = new Galtebex.NumTextLibrary.IntText();
            this.slaveURLTextBox = new System.Windows.Forms.TextBox();
            this.slaveURLRadioButton = new System.Windows.Forms.RadioButton();
            this.slaveIPRadioButton = new System.Windows.Forms.RadioButton();
            this.label23 = new System.Windows.Forms.Label();
            this.slaveNameBox = new System.Windows.Forms.TextBox();
            this.slaveModemSetupLabel = new System.Windows.Forms.Label();
            this.slaveModemSetup = new System.Windows.Forms.TextBox();
            this.slavePhoneNumberLabel = new System.Windows.Forms.Label();
            this.slavePhoneText = new System.Windows.Forms.TextBox();
            this.slaveIPPortLabel = new System.Windows.Forms.Label();
            this.slaveIPPortBox = new Galtebex.NumTextLibrary.IntText();
            this.slaveIPAddressBox = new System.Windows.Forms.TextBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.slaveUDPBtn = new System.Windows.Forms.RadioButton();
            this.slaveSerialBtn = new System.Windows.Forms.RadioButton();
            this.slavePhoneBtn = new System.Windows.Forms.RadioButton();
            this.slaveTcpBtn = new System.Windows.Forms.RadioButton();
            this.slaveRadioModemBtn = new System.Windows.Forms.RadioButton();
            this.slaveComPortLabel = new System.Windows.Forms.Label();
            this.slaveComPortBox = new System.Windows.Forms.ComboBox();
            this.slaveSelectCheckBox = new System.Windows.Forms.CheckBox();
            this.loggingTabPage = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.logTextMessagesCheckBox = new System.Windows.Forms.CheckBox();
            this.logPositionEstimatesCheckBox = new System.Windows.Forms.CheckBox();
            this.logBearingsCheckBox = new System.Windows.Forms.CheckBox();
            this.logFolderBtn = new System.Windows.Forms.Button();
            this.logFolderBox = new System.Windows.Forms.TextBox();
            this.loggingEnableBox = new System.Windows.Forms.CheckBox();
            this.filePrefGroup = new System.Windows.Forms.GroupBox();
            this.newFileFreqBtn = new System.Windows.Forms.RadioButton();
            this.newFileRunBtn = new System.Windows.Forms.RadioButton();
            this.newFileDayBtn = new System.Windows.Forms.RadioButton();
            this.playbackTabPage = new System.Windows.Forms.TabPage();
            this.playBackFolderBtn = new System.Windows.Forms.Button();
            this.playBackFolderBox = new System.Windows.Forms.TextBox();
            this.playBackEnabledBox = new System.Windows.Forms.CheckBox();
            this.playBackPrefGroup = new System.Windows.Forms.GroupBox();
            this.newPlayBackFreq = new System.Windows.Forms.RadioButton();
            this.newPlayBackRun = new System.Windows.Forms.RadioButton();
            this.screenCaptureTab = new System.Windows.Forms.TabPage();
            this.screenCaptureFolderBtn = new System.Windows.Forms.Button();
            this.screenFolderBox = new System.Windows.Forms.TextBox();
            this.encryptionPage = new System.Windows.Forms.TabPage();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.noEncryptRadioButton = new System.Windows.Forms.RadioButton();
            this.DESRadioButton = new System.Windows.Forms.RadioButton();
            this.AESRadioButton = new System.Windows.Forms.RadioButton();
            this.label22 = new System.Windows.Forms.Label();
            this.keyLengthText = new Galtebex.NumTextLibrary.IntText();
            this.label21 = new System.Windows.Forms.Label();
            this.keyBox = new System.Windows.Forms.TextBox();
            this.pswdChangeBtn = new System.Windows.Forms.Button();
            this.label20 = new System.Windows.Forms.Label();
            this.passwordBox = new System.Windows.Forms.TextBox();
            this.scanTabpage = new System.Windows.Forms.TabPage();
            this.scanLingerRadioButton = new System.Windows.Forms.RadioButton();
            this.scanDwellRadioButton = new System.Windows.Forms.RadioButton();
            this.label27 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.scanLingerTimeTextbox = new Galtebex.NumTextLibrary.IntText();
            this.scanDwellTimeTextbox = new Galtebex.NumTextLibrary.IntText();
            this.scanMonitorTimeTextbox = new Galtebex.NumTextLibrary.IntText();
            this.scanMonitorCheckbox = new System.Windows.Forms.CheckBox();
            this.AlertSoundTabPage = new System.Windows.Forms.TabPage();
            this.label30 = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this.playSoundIntervalTextBox = new Galtebex.NumTextLibrary.IntText();
            this.label28 = new System.Windows.Forms.Label();
            this.playSoundFileNameTextBox = new System.Windows.Forms.TextBox();
            this.playSoundFileButton = new System.Windows.Forms.Button();
            this.playSoundTimeoutTextBox = new Galtebex.NumTextLibrary.IntText();
            this.playSoundCheckBox = new System.Windows.Forms.CheckBox();
            this.adminTabPage = new System.Windows.Forms.TabPage();
            this.revertToDefaultBtn = new System.Windows.Forms.Button();
            this.adminLoggingOptionsCheckbox = new System.Windows.Forms.CheckBox();
            this.adminAlertSoundOptonsCheckbox = new System.Windows.Forms.CheckBox();
            this.adminScanOptionsCheckbox = new System.Windows.Forms.CheckBox();
            this.adminRemoteOptionsCheckBox = new System.Windows.Forms.CheckBox();
            this.adminDisplayOptionsCheckbox = new System.Windows.Forms.CheckBox();
            this.adminTimeOptionsCheckbox = new System.Windows.Forms.CheckBox();
            this.adminMapbuildCheckbox = new System.Windows.Forms.CheckBox();
            this.adminCalibrateCheckbox = new System.Windows.Forms.CheckBox();
            this.adminDFSettingCheckbox = new System.Windows.Forms.CheckBox();
            this.adminChannelCheckbox = new System.Windows.Forms.CheckBox();
            this.adminSiteCheckBox = new System.Windows.Forms.CheckBox();
            this.adminEnableCheckbox = new System.Windows.Forms.CheckBox();
            this.OkBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.ApplyBtn = new System.Windows.Forms.Button();
            this.estimateColorDialog = new System.Windows.Forms.ColorDialog();
            this.soundFileDialog = new System.Windows.Forms.OpenFileDialog();
            tabControl.SuspendLayout();
            this.mobileTabPage.SuspendLayout();
            this.autoScrollOptionsGroupBox.SuspendLayout();
            this.receiverGroupBox.SuspendLayout();
            this.TimeSettingsPage.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.DisplayTabPage.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.siteColorTabpage.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.radioModemTabPage.SuspendLayout();
            this.remotesTabPage.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.slaveTabPage.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.loggingTabPage.SuspendLayout();
            this.panel1.SuspendLayout();
            this.filePrefGroup.SuspendLayout();
            this.playbackTabPage.SuspendLayout();
            this.playBackPrefGroup.SuspendLayout();
            this.screenCaptureTab.SuspendLayout();
            this.encryptionPage.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.scanTabpage.SuspendLayout();
            this.AlertSoundTabPage.SuspendLayout();
            this.adminTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            tabControl.Controls.Add(this.mobileTabPage);
            tabControl.Controls.Add(this.TimeSettingsPage);
            tabControl.Controls.Add(this.DisplayTabPage);
            tabControl.Controls.Add(this.siteColorTabpage);
            tabControl.Controls.Add(this.radioModemTabPage);
            tabControl.Controls.Add(this.remotesTabPage);
            tabControl.Controls.Add(this.slaveTabPage);
            tabControl.Controls.Add(this.loggingTabPage);
            tabControl.Controls.Add(this.playbackTabPage);
            tabControl.Controls.Add(this.screenCaptureTab);
            tabControl.Controls.Add(this.encryptionPage);
            tabControl.Controls.Add(this.scanTabpage);
            tabControl.Controls.Add(this.AlertSoundTabPage);
            tabControl.Controls.Add(this.adminTabPage);
            tabControl.Dock = System.Windows.Forms.DockStyle.Top;
            tabControl.Location = new System.Drawing.Point(0, 0);
            tabControl.Multiline = true;
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            tabControl.Size = new System.Drawing.Size(438, 233);
            tabControl.TabIndex = 0;
            tabControl.Tag = "0";
            tabControl.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControl_Selecting);
            tabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);
            // 
            // mobileTabPage
            // 
            this.mobileTabPage.Controls.Add(this.ipPortLabel);
            this.mobileTabPage.Controls.Add(this.ipPortText);
            this.mobileTabPage.Controls.Add(this.ipAddressText);
            this.mobileTabPage.Controls.Add(this.enableAutoScrollCheckBox);
            this.mobileTabPage.Controls.Add(this.mobileComPortLabel);
            this.mobileTabPage.Controls.Add(this.mobileCOMPortComboBox);
            this.mobileTabPage.Controls.Add(this.disableCompassCheckbox);
            this.mobileTabPage.Controls.Add(this.centerBearingDispalyCheckbox);
            this.mobileTabPage.Controls.Add(this.autoScrollOptionsGroupBox);
            this.mobileTabPage.Controls.Add(this.icomAddrComboBox);
            this.mobileTabPage.Controls.Add(this.icomAddrLabel);
            this.mobileTabPage.Controls.Add(this.receiverGroupBox);
            this.mobileTabPage.Location = new System.Drawing.Point(4, 40);
            this.mobileTabPage.Margin = new System.Windows.Forms.Padding(2);
            this.mobileTabPage.Name = "mobileTabPage";
            this.mobileTabPage.Padding = new System.Windows.Forms.Padding(2);
            this.mobileTabPage.Size = new System.Drawing.Size(430, 189);
            this.mobileTabPage.TabIndex = 13;
            this.mobileTabPage.Text = "General";
            this.mobileTabPage.UseVisualStyleBackColor = true;
            // 
            // ipPortLabel
            // 
            this.ipPortLabel.AutoSize = true;
            this.ipPortLabel.Location = new System.Drawing.Point(164, 14);
            this.ipPortLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.ipPortLabel.Name = "ipPortLabel";
            this.ipPortLabel.Size = new System.Drawing.Size(39, 13);
            this.ipPortLabel.TabIndex = 11;
            this.ipPortLabel.Text = "IP Port";
            // 
            // ipPortText
            // 
            this.ipPortText.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.ipPortText.Location = new System.Drawing.Point(208, 11);
            this.ipPortText.MaxValue = 0;
            this.ipPortText.MinValue = 0;
            this.ipPortText.Name = "ipPortText";
            this.ipPortText.Size = new System.Drawing.Size(47, 20);
            this.ipPortText.TabIndex = 10;
            this.ipPortText.Text = "0";
            this.ipPortText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ipPortText.Value = 0;
            // 
            // ipAddressText
            // 
            this.ipAddressText.Location = new System.Drawing.Point(61, 11);
            this.ipAddressText.Name = "ipAddressText";
            this.ipAddressText.Size = new System.Drawing.Size(81, 20);
            this.ipAddressText.TabIndex = 9;
            this.ipAddressText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // enableAutoScrollCheckBox
            // 
            this.enableAutoScrollCheckBox.AutoSize = true;
            this.enableAutoScrollCheckBox.Location = new System.Drawing.Point(309, 13);
            this.enableAutoScrollCheckBox.Name = "enableAutoScrollCheckBox";
            this.enableAutoScrollCheckBox.Size = new System.Drawing.Size(113, 17);
            this.enableAutoScrollCheckBox.TabIndex = 8;
            this.enableAutoScrollCheckBox.Text = "Enable Auto Scroll";
            this.enableAutoScrollCheckBox.UseVisualStyleBackColor = true;
            this.enableAutoScrollCheckBox.CheckedChanged += new System.EventHandler(this.enableAutoScrollCheckBox_CheckedChanged);
            // 
            // mobileComPortLabel
            // 
            this.mobileComPortLabel.AutoSize = true;
            this.mobileComPortLabel.Location = new System.Drawing.Point(7, 13);
            this.mobileComPortLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.mobileComPortLabel.Name = "mobileComPortLabel";
            this.mobileComPortLabel.Size = new System.Drawing.Size(52, 13);
            this.mobileComPortLabel.TabIndex = 7;
            this.mobileComPortLabel.Text = "COM port";
            this.mobileComPortLabel.Click += new System.EventHandler(this.label48_Click);
            // 
            // mobileCOMPortComboBox
            // 
            this.mobileCOMPortComboBox.FormattingEnabled = true;
            this.mobileCOMPortComboBox.Location = new System.Drawing.Point(61, 10);
            this.mobileCOMPortComboBox.Name = "mobileCOMPortComboBox";
            this.mobileCOMPortComboBox.Size = new System.Drawing.Size(66, 21);
            this.mobileCOMPortComboBox.TabIndex = 6;
            this.mobileCOMPortComboBox.SelectedIndexChanged += new System.EventHandler(this.remCOM_SelectedIndexChanged);
            this.mobileCOMPortComboBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.remCOM1_DropDown);
            // 
            // disableCompassCheckbox
            // 
            this.disableCompassCheckbox.AutoSize = true;
            this.disableCompassCheckbox.Location = new System.Drawing.Point(139, 145);
            this.disableCompassCheckbox.Margin = new System.Windows.Forms.Padding(2);
            this.disableCompassCheckbox.Name = "disableCompassCheckbox";
            this.disableCompassCheckbox.Size = new System.Drawing.Size(124, 17);
            this.disableCompassCheckbox.TabIndex = 5;
            this.disableCompassCheckbox.Text = "Disable the compass";
            this.disableCompassCheckbox.UseVisualStyleBackColor = true;
            // 
            // centerBearingDispalyCheckbox
            // 
            this.centerBearingDispalyCheckbox.AutoSize = true;
            this.centerBearingDispalyCheckbox.Location = new System.Drawing.Point(139, 127);
            this.centerBearingDispalyCheckbox.Margin = new System.Windows.Forms.Padding(2);
            this.centerBearingDispalyCheckbox.Name = "centerBearingDispalyCheckbox";
            this.centerBearingDispalyCheckbox.Size = new System.Drawing.Size(196, 17);
            this.centerBearingDispalyCheckbox.TabIndex = 4;
            this.centerBearingDispalyCheckbox.Text = "Center bearing display on active site";
            this.centerBearingDispalyCheckbox.UseVisualStyleBackColor = true;
            // 
            // autoScrollOptionsGroupBox
            // 
            this.autoScrollOptionsGroupBox.Controls.Add(this.keepSourceCenteredMapButton);
            this.autoScrollOptionsGroupBox.Controls.Add(this.activeLocCenteredButton);
            this.autoScrollOptionsGroupBox.Controls.Add(this.keepEstSourceOnMap);
            this.autoScrollOptionsGroupBox.Controls.Add(this.keepActiveOnMapButton);
            this.autoScrollOptionsGroupBox.Location = new System.Drawing.Point(132, 33);
            this.autoScrollOptionsGroupBox.Margin = new System.Windows.Forms.Padding(2);
            this.autoScrollOptionsGroupBox.Name = "autoScrollOptionsGroupBox";
            this.autoScrollOptionsGroupBox.Padding = new System.Windows.Forms.Padding(2);
            this.autoScrollOptionsGroupBox.Size = new System.Drawing.Size(294, 92);
            this.autoScrollOptionsGroupBox.TabIndex = 3;
            this.autoScrollOptionsGroupBox.TabStop = false;
            this.autoScrollOptionsGroupBox.Text = "Auto Scroll Options";
            // 
            // keepSourceCenteredMapButton
            // 
            this.keepSourceCenteredMapButton.AutoSize = true;
            this.keepSourceCenteredMapButton.Location = new System.Drawing.Point(8, 70);
            this.keepSourceCenteredMapButton.Margin = new System.Windows.Forms.Padding(2);
            this.keepSourceCenteredMapButton.Name = "keepSourceCenteredMapButton";
            this.keepSourceCenteredMapButton.Size = new System.Drawing.Size(256, 17);
            this.keepSourceCenteredMapButton.TabIndex = 3;
            this.keepSourceCenteredMapButton.TabStop = true;
            this.keepSourceCenteredMapButton.Tag = "3";
            this.keepSourceCenteredMapButton.Text = "Keep estimated source location centered on map";
            this.keepSourceCenteredMapButton.UseVisualStyleBackColor = true;
            // 
            // activeLocCenteredButton
            // 
            this.activeLocCenteredButton.AutoSize = true;
            this.activeLocCenteredButton.Location = new System.Drawing.Point(8, 52);
            this.activeLocCenteredButton.Margin = new System.Windows.Forms.Padding(2);
            this.activeLocCenteredButton.Name = "activeLocCenteredButton";
            this.activeLocCenteredButton.Size = new System.Drawing.Size(184, 17);
            this.activeLocCenteredButton.TabIndex = 2;
            this.activeLocCenteredButton.TabStop = true;
            this.activeLocCenteredButton.Tag = "2";
            this.activeLocCenteredButton.Text = "Keep active site centered on map";
            this.activeLocCenteredButton.UseVisualStyleBackColor = true;
            // 
            // keepEstSourceOnMap
            // 
            this.keepEstSourceOnMap.AutoSize = true;
            this.keepEstSourceOnMap.Location = new System.Drawing.Point(8, 34);
            this.keepEstSourceOnMap.Margin = new System.Windows.Forms.Padding(2);
            this.keepEstSourceOnMap.Name = "keepEstSourceOnMap";
            this.keepEstSourceOnMap.Size = new System.Drawing.Size(211, 17);
            this.keepEstSourceOnMap.TabIndex = 1;
            this.keepEstSourceOnMap.TabStop = true;
            this.keepEstSourceOnMap.Tag = "1";
            this.keepEstSourceOnMap.Text = "Keep estimated source location on map";
            this.keepEstSourceOnMap.UseVisualStyleBackColor = true;
            // 
            // keepActiveOnMapButton
            // 
            this.keepActiveOnMapButton.AutoSize = true;
            this.keepActiveOnMapButton.Location = new System.Drawing.Point(8, 16);
            this.keepActiveOnMapButton.Margin = new System.Windows.Forms.Padding(2);
            this.keepActiveOnMapButton.Name = "keepActiveOnMapButton";
            this.keepActiveOnMapButton.Size = new System.Drawing.Size(139, 17);
            this.keepActiveOnMapButton.TabIndex = 0;
            this.keepActiveOnMapButton.TabStop = true;
            this.keepActiveOnMapButton.Tag = "0";
            this.keepActiveOnMapButton.Text = "Keep active site on map";
            this.keepActiveOnMapButton.UseVisualStyleBackColor = true;
            // 
            // icomAddrComboBox
            // 
            this.icomAddrComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.icomAddrComboBox.FormattingEnabled = true;
            this.icomAddrComboBox.Location = new System.Drawing.Point(82, 161);
            this.icomAddrComboBox.Margin = new System.Windows.Forms.Padding(2);
            this.icomAddrComboBox.Name = "icomAddrComboBox";
            this.icomAddrComboBox.Size = new System.Drawing.Size(45, 21);
            this.icomAddrComboBox.TabIndex = 2;
            this.icomAddrComboBox.Visible = false;
            // 
            // icomAddrLabel
            // 
            this.icomAddrLabel.AutoSize = true;
            this.icomAddrLabel.Location = new System.Drawing.Point(7, 165);
            this.icomAddrLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.icomAddrLabel.Name = "icomAddrLabel";
            this.icomAddrLabel.Size = new System.Drawing.Size(71, 13);
            this.icomAddrLabel.TabIndex = 1;
            this.icomAddrLabel.Text = "Icom Address";
            this.icomAddrLabel.Visible = false;
            // 
            // receiverGroupBox
            // 
            this.receiverGroupBox.Controls.Add(this.sr2200RadioButton);
            this.receiverGroupBox.Controls.Add(this.otherRXRadioButton);
            this.receiverGroupBox.Controls.Add(this.pcr1500Button);
            this.receiverGroupBox.Controls.Add(this.aor8600Button);
            this.receiverGroupBox.Controls.Add(this.aor5000Button);
            this.receiverGroupBox.Controls.Add(this.icomRadioButton);
            this.receiverGroupBox.Location = new System.Drawing.Point(7, 33);
            this.receiverGroupBox.Margin = new System.Windows.Forms.Padding(2);
            this.receiverGroupBox.Name = "receiverGroupBox";
            this.receiverGroupBox.Padding = new System.Windows.Forms.Padding(2);
            this.receiverGroupBox.Size = new System.Drawing.Size(120, 124);
            this.receiverGroupBox.TabIndex = 0;
            this.receiverGroupBox.TabStop = false;
            this.receiverGroupBox.Text = "Receiver";
            // 
            // sr2200RadioButton
            // 
            this.sr2200RadioButton.AutoSize = true;
            this.sr2200RadioButton.Location = new System.Drawing.Point(10, 83);
            this.sr2200RadioButton.Margin = new System.Windows.Forms.Padding(2);
            this.sr2200RadioButton.Name = "sr2200RadioButton";
            this.sr2200RadioButton.Size = new System.Drawing.Size(90, 17);
            this.sr2200RadioButton.TabIndex = 5;
            this.sr2200RadioButton.TabStop = true;
            this.sr2200RadioButton.Tag = "677";
            this.sr2200RadioButton.Text = "AOR SR2200";
            this.sr2200RadioButton.UseVisualStyleBackColor = true;
            // 
            // otherRXRadioButton
            // 
            this.otherRXRadioButton.AutoSize = true;
            this.otherRXRadioButton.Location = new System.Drawing.Point(10, 100);
            this.otherRXRadioButton.Margin = new System.Windows.Forms.Padding(2);
            this.otherRXRadioButton.Name = "otherRXRadioButton";
            this.otherRXRadioButton.Size = new System.Drawing.Size(51, 17);
            this.otherRXRadioButton.TabIndex = 4;
            this.otherRXRadioButton.TabStop = true;
            this.otherRXRadioButton.Tag = "676";
            this.otherRXRadioButton.Text = "Other";
            this.otherRXRadioButton.UseVisualStyleBackColor = true;
            // 
            // pcr1500Button
            // 
            this.pcr1500Button.AutoSize = true;
            this.pcr1500Button.Location = new System.Drawing.Point(10, 66);
            this.pcr1500Button.Margin = new System.Windows.Forms.Padding(2);
            this.pcr1500Button.Name = "pcr1500Button";
            this.pcr1500Button.Size = new System.Drawing.Size(87, 17);
            this.pcr1500Button.TabIndex = 3;
            this.pcr1500Button.TabStop = true;
            this.pcr1500Button.Tag = "675";
            this.pcr1500Button.Text = "ICOM R2500";
            this.pcr1500Button.UseVisualStyleBackColor = true;
            // 
            // aor8600Button
            // 
            this.aor8600Button.AutoSize = true;
            this.aor8600Button.Location = new System.Drawing.Point(10, 49);
            this.aor8600Button.Margin = new System.Windows.Forms.Padding(2);
            this.aor8600Button.Name = "aor8600Button";
            this.aor8600Button.Size = new System.Drawing.Size(75, 17);
            this.aor8600Button.TabIndex = 2;
            this.aor8600Button.TabStop = true;
            this.aor8600Button.Tag = "674";
            this.aor8600Button.Text = "AOR 8600";
            this.aor8600Button.UseVisualStyleBackColor = true;
            // 
            // aor5000Button
            // 
            this.aor5000Button.AutoSize = true;
            this.aor5000Button.Location = new System.Drawing.Point(10, 32);
            this.aor5000Button.Margin = new System.Windows.Forms.Padding(2);
            this.aor5000Button.Name = "aor5000Button";
            this.aor5000Button.Size = new System.Drawing.Size(75, 17);
            this.aor5000Button.TabIndex = 1;
            this.aor5000Button.TabStop = true;
            this.aor5000Button.Tag = "673";
            this.aor5000Button.Text = "AOR 5000";
            this.aor5000Button.UseVisualStyleBackColor = true;
            // 
            // icomRadioButton
            // 
            this.icomRadioButton.AutoSize = true;
            this.icomRadioButton.Location = new System.Drawing.Point(10, 15);
            this.icomRadioButton.Margin = new System.Windows.Forms.Padding(2);
            this.icomRadioButton.Name = "icomRadioButton";
            this.icomRadioButton.Size = new System.Drawing.Size(87, 17);
            this.icomRadioButton.TabIndex = 0;
            this.icomRadioButton.TabStop = true;
            this.icomRadioButton.Tag = "672";
            this.icomRadioButton.Text = "ICOM R8500";
            this.icomRadioButton.UseVisualStyleBackColor = true;
            this.icomRadioButton.CheckedChanged += new System.EventHandler(this.icomRadioButton_CheckedChanged);
            // 
            // TimeSettingsPage
            // 
            this.TimeSettingsPage.Controls.Add(this.gpsSerialPortLabel);
            this.TimeSettingsPage.Controls.Add(this.gpsSerialPortComboBox);
            this.TimeSettingsPage.Controls.Add(this.useGPSCheckBox);
            this.TimeSettingsPage.Controls.Add(this.groupBox6);
            this.TimeSettingsPage.Controls.Add(this.panel2);
            this.TimeSettingsPage.Controls.Add(this.label49);
            this.TimeSettingsPage.Controls.Add(this.label50);
            this.TimeSettingsPage.Controls.Add(this.ipConnectTimeBox);
            this.TimeSettingsPage.Controls.Add(this.label32);
            this.TimeSettingsPage.Controls.Add(this.priorityChannelTimeTextBox);
            this.TimeSettingsPage.Controls.Add(this.label31);
            this.TimeSettingsPage.Controls.Add(this.label19);
            this.TimeSettingsPage.Controls.Add(this.label18);
            this.TimeSettingsPage.Controls.Add(this.remoteTimeoutText);
            this.TimeSettingsPage.Controls.Add(this.label17);
            this.TimeSettingsPage.Controls.Add(this.label16);
            this.TimeSettingsPage.Controls.Add(this.label15);
            this.TimeSettingsPage.Controls.Add(this.label14);
            this.TimeSettingsPage.Controls.Add(this.label7);
            this.TimeSettingsPage.Controls.Add(this.IPWaitTime);
            this.TimeSettingsPage.Controls.Add(this.label6);
            this.TimeSettingsPage.Controls.Add(this.RXWaitTimeText);
            this.TimeSettingsPage.Controls.Add(this.label5);
            this.TimeSettingsPage.Controls.Add(this.DFWaitTimeText);
            this.TimeSettingsPage.Controls.Add(this.label4);
            this.TimeSettingsPage.Controls.Add(this.PollTimeText);
            this.TimeSettingsPage.Location = new System.Drawing.Point(4, 40);
            this.TimeSettingsPage.Name = "TimeSettingsPage";
            this.TimeSettingsPage.Padding = new System.Windows.Forms.Padding(3);
            this.TimeSettingsPage.Size = new System.Drawing.Size(430, 189);
            this.TimeSettingsPage.TabIndex = 1;
            this.TimeSettingsPage.Text = "Times";
            this.TimeSettingsPage.UseVisualStyleBackColor = true;
            // 
            // gpsSerialPortLabel
            // 
            this.gpsSerialPortLabel.AutoSize = true;
            this.gpsSerialPortLabel.Location = new System.Drawing.Point(258, 110);
            this.gpsSerialPortLabel.Name = "gpsSerialPortLabel";
            this.gpsSerialPortLabel.Size = new System.Drawing.Size(80, 13);
            this.gpsSerialPortLabel.TabIndex = 24;
            this.gpsSerialPortLabel.Text = "GPS Serial Port";
            // 
            // gpsSerialPortComboBox
            // 
            this.gpsSerialPortComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.gpsSerialPortComboBox.FormattingEnabled = true;
            this.gpsSerialPortComboBox.Location = new System.Drawing.Point(347, 106);
            this.gpsSerialPortComboBox.Name = "gpsSerialPortComboBox";
            this.gpsSerialPortComboBox.Size = new System.Drawing.Size(56, 21);
            this.gpsSerialPortComboBox.TabIndex = 23;
            this.gpsSerialPortComboBox.SelectedIndexChanged += new System.EventHandler(this.gpsSerialPortComboBox_SelectedIndexChanged);
            // 
            // useGPSCheckBox
            // 
            this.useGPSCheckBox.AutoSize = true;
            this.useGPSCheckBox.Location = new System.Drawing.Point(260, 84);
            this.useGPSCheckBox.Name = "useGPSCheckBox";
            this.useGPSCheckBox.Size = new System.Drawing.Size(140, 17);
            this.useGPSCheckBox.TabIndex = 22;
            this.useGPSCheckBox.Text = "Use GPS for Local Time";
            this.useGPSCheckBox.UseVisualStyleBackColor = true;
            this.useGPSCheckBox.CheckedChanged += new System.EventHandler(this.useGPSTextBox_CheckedChanged);
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.panel3);
            this.groupBox6.Location = new System.Drawing.Point(255, 9);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(147, 61);
            this.groupBox6.TabIndex = 21;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Time Display";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.twentyFourHourRadioButton);
            this.panel3.Controls.Add(this.twelveHourRadioButton);
            this.panel3.Location = new System.Drawing.Point(6, 17);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(100, 40);
            this.panel3.TabIndex = 2;
            // 
            // twentyFourHourRadioButton
            // 
            this.twentyFourHourRadioButton.AutoSize = true;
            this.twentyFourHourRadioButton.Location = new System.Drawing.Point(8, 20);
            this.twentyFourHourRadioButton.Name = "twentyFourHourRadioButton";
            this.twentyFourHourRadioButton.Size = new System.Drawing.Size(63, 17);
            this.twentyFourHourRadioButton.TabIndex = 1;
            this.twentyFourHourRadioButton.TabStop = true;
            this.twentyFourHourRadioButton.Text = "24 Hour";
            this.twentyFourHourRadioButton.UseVisualStyleBackColor = true;
            // 
            // twelveHourRadioButton
            // 
            this.twelveHourRadioButton.AutoSize = true;
            this.twelveHourRadioButton.Location = new System.Drawing.Point(8, 2);
            this.twelveHourRadioButton.Name = "twelveHourRadioButton";
            this.twelveHourRadioButton.Size = new System.Drawing.Size(63, 17);
            this.twelveHourRadioButton.TabIndex = 0;
            this.twelveHourRadioButton.TabStop = true;
            this.twelveHourRadioButton.Text = "12 Hour";
            this.twelveHourRadioButton.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.utcRadioButton);
            this.panel2.Controls.Add(this.localTimeRadioButton);
            this.panel2.Location = new System.Drawing.Point(261, 146);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(100, 40);
            this.panel2.TabIndex = 0;
            this.panel2.Visible = false;
            // 
            // utcRadioButton
            // 
            this.utcRadioButton.AutoSize = true;
            this.utcRadioButton.Location = new System.Drawing.Point(8, 20);
            this.utcRadioButton.Name = "utcRadioButton";
            this.utcRadioButton.Size = new System.Drawing.Size(47, 17);
            this.utcRadioButton.TabIndex = 1;
            this.utcRadioButton.TabStop = true;
            this.utcRadioButton.Text = "UTC";
            this.utcRadioButton.UseVisualStyleBackColor = true;
            // 
            // localTimeRadioButton
            // 
            this.localTimeRadioButton.AutoSize = true;
            this.localTimeRadioButton.Location = new System.Drawing.Point(8, 2);
            this.localTimeRadioButton.Name = "localTimeRadioButton";
            this.localTimeRadioButton.Size = new System.Drawing.Size(51, 17);
            this.localTimeRadioButton.TabIndex = 0;
            this.localTimeRadioButton.TabStop = true;
            this.localTimeRadioButton.Text = "Local";
            this.localTimeRadioButton.UseVisualStyleBackColor = true;
            // 
            // label49
            // 
            this.label49.AutoSize = true;
            this.label49.Location = new System.Drawing.Point(192, 108);
            this.label49.Name = "label49";
            this.label49.Size = new System.Drawing.Size(24, 13);
            this.label49.TabIndex = 20;
            this.label49.Text = "sec";
            // 
            // label50
            // 
            this.label50.AutoSize = true;
            this.label50.Location = new System.Drawing.Point(9, 110);
            this.label50.Name = "label50";
            this.label50.Size = new System.Drawing.Size(149, 13);
            this.label50.TabIndex = 19;
            this.label50.Text = "Time to wait for IP Connection";
            // 
            // ipConnectTimeBox
            // 
            this.ipConnectTimeBox.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.ipConnectTimeBox.Location = new System.Drawing.Point(157, 107);
            this.ipConnectTimeBox.MaxValue = 500;
            this.ipConnectTimeBox.MinValue = 1;
            this.ipConnectTimeBox.Name = "ipConnectTimeBox";
            this.ipConnectTimeBox.Size = new System.Drawing.Size(32, 20);
            this.ipConnectTimeBox.TabIndex = 18;
            this.ipConnectTimeBox.Text = "20";
            this.ipConnectTimeBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ipConnectTimeBox.Value = 20;
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(168, 158);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(24, 13);
            this.label32.TabIndex = 17;
            this.label32.Text = "sec";
            // 
            // priorityChannelTimeTextBox
            // 
            this.priorityChannelTimeTextBox.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.priorityChannelTimeTextBox.Location = new System.Drawing.Point(128, 155);
            this.priorityChannelTimeTextBox.MaxValue = 0;
            this.priorityChannelTimeTextBox.MinValue = 0;
            this.priorityChannelTimeTextBox.Name = "priorityChannelTimeTextBox";
            this.priorityChannelTimeTextBox.Size = new System.Drawing.Size(34, 20);
            this.priorityChannelTimeTextBox.TabIndex = 16;
            this.priorityChannelTimeTextBox.Text = "30";
            this.priorityChannelTimeTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.priorityChannelTimeTextBox.Value = 30;
            this.priorityChannelTimeTextBox.WordWrap = false;
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(11, 158);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(117, 13);
            this.label31.TabIndex = 15;
            this.label31.Text = "Off priority channel time";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(108, 18);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(20, 13);
            this.label19.TabIndex = 14;
            this.label19.Text = "ms";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(215, 132);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(24, 13);
            this.label18.TabIndex = 13;
            this.label18.Text = "sec";
            // 
            // remoteTimeoutText
            // 
            this.remoteTimeoutText.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.remoteTimeoutText.Location = new System.Drawing.Point(173, 130);
            this.remoteTimeoutText.MaxValue = 3600;
            this.remoteTimeoutText.MinValue = 0;
            this.remoteTimeoutText.Name = "remoteTimeoutText";
            this.remoteTimeoutText.Size = new System.Drawing.Size(38, 20);
            this.remoteTimeoutText.TabIndex = 12;
            this.remoteTimeoutText.Text = "60";
            this.remoteTimeoutText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.remoteTimeoutText.Value = 60;
            this.remoteTimeoutText.TextChanged += new System.EventHandler(this.remoteTimeoutText_TextChanged);
            this.remoteTimeoutText.Validating += new System.ComponentModel.CancelEventHandler(this.remoteTimeoutText_Validating);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(192, 86);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(20, 13);
            this.label17.TabIndex = 11;
            this.label17.Text = "ms";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(191, 65);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(20, 13);
            this.label16.TabIndex = 10;
            this.label16.Text = "ms";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(192, 43);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(20, 13);
            this.label15.TabIndex = 9;
            this.label15.Text = "ms";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(9, 135);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(164, 13);
            this.label14.TabIndex = 8;
            this.label14.Text = "Timeout Interval for Remote Sites";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(9, 88);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(143, 13);
            this.label7.TabIndex = 7;
            this.label7.Text = "Time to wait for IP Response";
            // 
            // IPWaitTime
            // 
            this.IPWaitTime.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.IPWaitTime.Location = new System.Drawing.Point(151, 85);
            this.IPWaitTime.MaxValue = 50000;
            this.IPWaitTime.MinValue = 1000;
            this.IPWaitTime.Name = "IPWaitTime";
            this.IPWaitTime.Size = new System.Drawing.Size(38, 20);
            this.IPWaitTime.TabIndex = 6;
            this.IPWaitTime.Text = "3000";
            this.IPWaitTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.IPWaitTime.Value = 3000;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(9, 66);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(148, 13);
            this.label6.TabIndex = 5;
            this.label6.Text = "Time to wait for RX Response";
            // 
            // RXWaitTimeText
            // 
            this.RXWaitTimeText.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.RXWaitTimeText.Location = new System.Drawing.Point(157, 63);
            this.RXWaitTimeText.MaxValue = 10000;
            this.RXWaitTimeText.MinValue = 100;
            this.RXWaitTimeText.Name = "RXWaitTimeText";
            this.RXWaitTimeText.Size = new System.Drawing.Size(32, 20);
            this.RXWaitTimeText.TabIndex = 4;
            this.RXWaitTimeText.Text = "1000";
            this.RXWaitTimeText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.RXWaitTimeText.Value = 1000;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(9, 43);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(147, 13);
            this.label5.TabIndex = 3;
            this.label5.Text = "Time to wait for DF Response";
            // 
            // DFWaitTimeText
            // 
            this.DFWaitTimeText.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.DFWaitTimeText.Location = new System.Drawing.Point(157, 40);
            this.DFWaitTimeText.MaxValue = 2000;
            this.DFWaitTimeText.MinValue = 100;
            this.DFWaitTimeText.Name = "DFWaitTimeText";
            this.DFWaitTimeText.Size = new System.Drawing.Size(32, 20);
            this.DFWaitTimeText.TabIndex = 2;
            this.DFWaitTimeText.Text = "300";
            this.DFWaitTimeText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.DFWaitTimeText.Value = 300;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 18);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "Polling Time";
            // 
            // PollTimeText
            // 
            this.PollTimeText.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.PollTimeText.Location = new System.Drawing.Point(74, 15);
            this.PollTimeText.MaxValue = 2000;
            this.PollTimeText.MinValue = 300;
            this.PollTimeText.Name = "PollTimeText";
            this.PollTimeText.Size = new System.Drawing.Size(33, 20);
            this.PollTimeText.TabIndex = 0;
            this.PollTimeText.Text = "500";
            this.PollTimeText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.PollTimeText.Value = 500;
            // 
            // DisplayTabPage
            // 
            this.DisplayTabPage.Controls.Add(this.label53);
            this.DisplayTabPage.Controls.Add(this.averageEstimateHoldTimeTextBox);
            this.DisplayTabPage.Controls.Add(this.holdAveragePositionCheckBox);
            this.DisplayTabPage.Controls.Add(this.mgrsPrecisionComboBox);
            this.DisplayTabPage.Controls.Add(this.googleEarthEnabledCheckBox);
            this.DisplayTabPage.Controls.Add(this.showMGRSCheckbox);
            this.DisplayTabPage.Controls.Add(this.label2);
            this.DisplayTabPage.Controls.Add(this.HoldTimeTextBox);
            this.DisplayTabPage.Controls.Add(this.holdBearingCheckBox);
            this.DisplayTabPage.Controls.Add(this.vsiteColorBtn);
            this.DisplayTabPage.Controls.Add(this.groupBox2);
            this.DisplayTabPage.Controls.Add(this.BleedTime);
            this.DisplayTabPage.Controls.Add(this.NPosToDisplay);
            this.DisplayTabPage.Controls.Add(this.NBearToDisplay);
            this.DisplayTabPage.Controls.Add(this.label8);
            this.DisplayTabPage.Controls.Add(this.label9);
            this.DisplayTabPage.Controls.Add(this.label10);
            this.DisplayTabPage.Controls.Add(this.groupBox1);
            this.DisplayTabPage.Location = new System.Drawing.Point(4, 40);
            this.DisplayTabPage.Name = "DisplayTabPage";
            this.DisplayTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.DisplayTabPage.Size = new System.Drawing.Size(430, 189);
            this.DisplayTabPage.TabIndex = 2;
            this.DisplayTabPage.Text = "Display";
            this.DisplayTabPage.UseVisualStyleBackColor = true;
            // 
            // label53
            // 
            this.label53.AutoSize = true;
            this.label53.Location = new System.Drawing.Point(254, 161);
            this.label53.Name = "label53";
            this.label53.Size = new System.Drawing.Size(12, 13);
            this.label53.TabIndex = 38;
            this.label53.Text = "s";
            // 
            // averageEstimateHoldTimeTextBox
            // 
            this.averageEstimateHoldTimeTextBox.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.averageEstimateHoldTimeTextBox.Location = new System.Drawing.Point(206, 157);
            this.averageEstimateHoldTimeTextBox.MaxValue = 0;
            this.averageEstimateHoldTimeTextBox.MinValue = 0;
            this.averageEstimateHoldTimeTextBox.Name = "averageEstimateHoldTimeTextBox";
            this.averageEstimateHoldTimeTextBox.Size = new System.Drawing.Size(44, 20);
            this.averageEstimateHoldTimeTextBox.TabIndex = 37;
            this.averageEstimateHoldTimeTextBox.Text = "30";
            this.averageEstimateHoldTimeTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.averageEstimateHoldTimeTextBox.Value = 30;
            // 
            // holdAveragePositionCheckBox
            // 
            this.holdAveragePositionCheckBox.AutoSize = true;
            this.holdAveragePositionCheckBox.Checked = true;
            this.holdAveragePositionCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.holdAveragePositionCheckBox.Location = new System.Drawing.Point(16, 159);
            this.holdAveragePositionCheckBox.Name = "holdAveragePositionCheckBox";
            this.holdAveragePositionCheckBox.Size = new System.Drawing.Size(189, 17);
            this.holdAveragePositionCheckBox.TabIndex = 36;
            this.holdAveragePositionCheckBox.Text = "Hold Average Position Estimate for";
            this.holdAveragePositionCheckBox.UseVisualStyleBackColor = true;
            this.holdAveragePositionCheckBox.CheckedChanged += new System.EventHandler(this.holdAveragePositionCheckBox_CheckedChanged);
            // 
            // mgrsPrecisionComboBox
            // 
            this.mgrsPrecisionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mgrsPrecisionComboBox.FormattingEnabled = true;
            this.mgrsPrecisionComboBox.Items.AddRange(new object[] {
            "10 km",
            "1 km",
            "100 m",
            "10 m",
            "1 m"});
            this.mgrsPrecisionComboBox.Location = new System.Drawing.Point(298, 9);
            this.mgrsPrecisionComboBox.Margin = new System.Windows.Forms.Padding(2);
            this.mgrsPrecisionComboBox.Name = "mgrsPrecisionComboBox";
            this.mgrsPrecisionComboBox.Size = new System.Drawing.Size(48, 21);
            this.mgrsPrecisionComboBox.TabIndex = 35;
            // 
            // googleEarthEnabledCheckBox
            // 
            this.googleEarthEnabledCheckBox.AutoSize = true;
            this.googleEarthEnabledCheckBox.Location = new System.Drawing.Point(208, 32);
            this.googleEarthEnabledCheckBox.Name = "googleEarthEnabledCheckBox";
            this.googleEarthEnabledCheckBox.Size = new System.Drawing.Size(124, 17);
            this.googleEarthEnabledCheckBox.TabIndex = 34;
            this.googleEarthEnabledCheckBox.Text = "Enable Google Earth";
            this.googleEarthEnabledCheckBox.UseVisualStyleBackColor = true;
            // 
            // showMGRSCheckbox
            // 
            this.showMGRSCheckbox.AutoSize = true;
            this.showMGRSCheckbox.Location = new System.Drawing.Point(208, 11);
            this.showMGRSCheckbox.Name = "showMGRSCheckbox";
            this.showMGRSCheckbox.Size = new System.Drawing.Size(88, 17);
            this.showMGRSCheckbox.TabIndex = 33;
            this.showMGRSCheckbox.Text = "Show MGRS";
            this.showMGRSCheckbox.UseVisualStyleBackColor = true;
            this.showMGRSCheckbox.CheckedChanged += new System.EventHandler(this.showMGRSCheckbox_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(254, 137);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(12, 13);
            this.label2.TabIndex = 32;
            this.label2.Text = "s";
            // 
            // HoldTimeTextBox
            // 
            this.HoldTimeTextBox.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.HoldTimeTextBox.Location = new System.Drawing.Point(206, 133);
            this.HoldTimeTextBox.MaxValue = 0;
            this.HoldTimeTextBox.MinValue = 0;
            this.HoldTimeTextBox.Name = "HoldTimeTextBox";
            this.HoldTimeTextBox.Size = new System.Drawing.Size(44, 20);
            this.HoldTimeTextBox.TabIndex = 31;
            this.HoldTimeTextBox.Text = "30";
            this.HoldTimeTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.HoldTimeTextBox.Value = 30;
            // 
            // holdBearingCheckBox
            // 
            this.holdBearingCheckBox.AutoSize = true;
            this.holdBearingCheckBox.Checked = true;
            this.holdBearingCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.holdBearingCheckBox.Location = new System.Drawing.Point(16, 135);
            this.holdBearingCheckBox.Name = "holdBearingCheckBox";
            this.holdBearingCheckBox.Size = new System.Drawing.Size(180, 17);
            this.holdBearingCheckBox.TabIndex = 30;
            this.holdBearingCheckBox.Text = "Hold Last Measured Bearings for";
            this.holdBearingCheckBox.UseVisualStyleBackColor = true;
            this.holdBearingCheckBox.CheckedChanged += new System.EventHandler(this.holdBearingCheckBox_CheckedChanged);
            // 
            // vsiteColorBtn
            // 
            this.vsiteColorBtn.Location = new System.Drawing.Point(294, 159);
            this.vsiteColorBtn.Name = "vsiteColorBtn";
            this.vsiteColorBtn.Size = new System.Drawing.Size(101, 22);
            this.vsiteColorBtn.TabIndex = 29;
            this.vsiteColorBtn.Text = "Virtual Site Color";
            this.vsiteColorBtn.UseVisualStyleBackColor = true;
            this.vsiteColorBtn.Click += new System.EventHandler(this.colorBtn_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.averageColorButton);
            this.groupBox2.Controls.Add(this.estimateColorBtn);
            this.groupBox2.Controls.Add(this.updateColorBtn);
            this.groupBox2.Location = new System.Drawing.Point(284, 51);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(119, 99);
            this.groupBox2.TabIndex = 28;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Position Estimates";
            // 
            // averageColorButton
            // 
            this.averageColorButton.Location = new System.Drawing.Point(14, 71);
            this.averageColorButton.Name = "averageColorButton";
            this.averageColorButton.Size = new System.Drawing.Size(92, 23);
            this.averageColorButton.TabIndex = 28;
            this.averageColorButton.Text = "Average Color";
            this.averageColorButton.UseVisualStyleBackColor = true;
            this.averageColorButton.Click += new System.EventHandler(this.colorBtn_Click);
            // 
            // estimateColorBtn
            // 
            this.estimateColorBtn.Location = new System.Drawing.Point(14, 17);
            this.estimateColorBtn.Name = "estimateColorBtn";
            this.estimateColorBtn.Size = new System.Drawing.Size(92, 23);
            this.estimateColorBtn.TabIndex = 26;
            this.estimateColorBtn.Text = "Estimate Color";
            this.estimateColorBtn.UseVisualStyleBackColor = true;
            this.estimateColorBtn.Click += new System.EventHandler(this.colorBtn_Click);
            // 
            // updateColorBtn
            // 
            this.updateColorBtn.Location = new System.Drawing.Point(14, 43);
            this.updateColorBtn.Name = "updateColorBtn";
            this.updateColorBtn.Size = new System.Drawing.Size(92, 23);
            this.updateColorBtn.TabIndex = 27;
            this.updateColorBtn.Text = "Update Color";
            this.updateColorBtn.UseVisualStyleBackColor = true;
            this.updateColorBtn.Click += new System.EventHandler(this.colorBtn_Click);
            // 
            // BleedTime
            // 
            this.BleedTime.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.BleedTime.Location = new System.Drawing.Point(110, 106);
            this.BleedTime.MaxValue = 5000;
            this.BleedTime.MinValue = 50;
            this.BleedTime.Name = "BleedTime";
            this.BleedTime.Size = new System.Drawing.Size(40, 20);
            this.BleedTime.TabIndex = 14;
            this.BleedTime.Text = "0";
            this.BleedTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.BleedTime.Value = 0;
            // 
            // NPosToDisplay
            // 
            this.NPosToDisplay.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.NPosToDisplay.Location = new System.Drawing.Point(220, 82);
            this.NPosToDisplay.MaxValue = 50;
            this.NPosToDisplay.MinValue = 2;
            this.NPosToDisplay.Name = "NPosToDisplay";
            this.NPosToDisplay.Size = new System.Drawing.Size(26, 20);
            this.NPosToDisplay.TabIndex = 13;
            this.NPosToDisplay.Text = "0";
            this.NPosToDisplay.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NPosToDisplay.Value = 0;
            // 
            // NBearToDisplay
            // 
            this.NBearToDisplay.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.NBearToDisplay.Location = new System.Drawing.Point(166, 58);
            this.NBearToDisplay.MaxValue = 50;
            this.NBearToDisplay.MinValue = 1;
            this.NBearToDisplay.Name = "NBearToDisplay";
            this.NBearToDisplay.Size = new System.Drawing.Size(26, 20);
            this.NBearToDisplay.TabIndex = 12;
            this.NBearToDisplay.Text = "1";
            this.NBearToDisplay.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NBearToDisplay.Value = 1;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(12, 109);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(94, 13);
            this.label8.TabIndex = 11;
            this.label8.Text = "Bleed In Time (ms)";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(11, 85);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(203, 13);
            this.label9.TabIndex = 10;
            this.label9.Text = "Number of Estimated Positions To Display";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(11, 61);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(149, 13);
            this.label10.TabIndex = 9;
            this.label10.Text = "Number of Bearings to Display";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.DegMinBtn);
            this.groupBox1.Controls.Add(this.DegMinSecBtn);
            this.groupBox1.Location = new System.Drawing.Point(8, 9);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(184, 41);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Latitude/Longitude Display";
            // 
            // DegMinBtn
            // 
            this.DegMinBtn.AutoSize = true;
            this.DegMinBtn.Location = new System.Drawing.Point(97, 16);
            this.DegMinBtn.Name = "DegMinBtn";
            this.DegMinBtn.Size = new System.Drawing.Size(77, 17);
            this.DegMinBtn.TabIndex = 1;
            this.DegMinBtn.Text = "xxx° xx.xxx\'";
            this.DegMinBtn.UseVisualStyleBackColor = true;
            // 
            // DegMinSecBtn
            // 
            this.DegMinSecBtn.AutoSize = true;
            this.DegMinSecBtn.Checked = true;
            this.DegMinSecBtn.Location = new System.Drawing.Point(6, 16);
            this.DegMinSecBtn.Name = "DegMinSecBtn";
            this.DegMinSecBtn.Size = new System.Drawing.Size(85, 17);
            this.DegMinSecBtn.TabIndex = 0;
            this.DegMinSecBtn.TabStop = true;
            this.DegMinSecBtn.Text = "xxx° xx\' xx.x\"";
            this.DegMinSecBtn.UseVisualStyleBackColor = true;
            // 
            // siteColorTabpage
            // 
            this.siteColorTabpage.Controls.Add(this.label47);
            this.siteColorTabpage.Controls.Add(this.siteSizeComboBox);
            this.siteColorTabpage.Controls.Add(this.label46);
            this.siteColorTabpage.Controls.Add(this.label45);
            this.siteColorTabpage.Controls.Add(this.fixedSitecolorComboBox);
            this.siteColorTabpage.Controls.Add(this.beaconColorComboBox);
            this.siteColorTabpage.Controls.Add(this.groupBox7);
            this.siteColorTabpage.Location = new System.Drawing.Point(4, 40);
            this.siteColorTabpage.Margin = new System.Windows.Forms.Padding(2);
            this.siteColorTabpage.Name = "siteColorTabpage";
            this.siteColorTabpage.Padding = new System.Windows.Forms.Padding(2);
            this.siteColorTabpage.Size = new System.Drawing.Size(430, 189);
            this.siteColorTabpage.TabIndex = 14;
            this.siteColorTabpage.Text = "Sites";
            this.siteColorTabpage.UseVisualStyleBackColor = true;
            // 
            // label47
            // 
            this.label47.AutoSize = true;
            this.label47.Location = new System.Drawing.Point(310, 61);
            this.label47.Name = "label47";
            this.label47.Size = new System.Drawing.Size(48, 13);
            this.label47.TabIndex = 16;
            this.label47.Text = "Site Size";
            // 
            // siteSizeComboBox
            // 
            this.siteSizeComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.siteSizeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.siteSizeComboBox.FormattingEnabled = true;
            this.siteSizeComboBox.ItemHeight = 30;
            this.siteSizeComboBox.Items.AddRange(new object[] {
            "22",
            "26",
            "32"});
            this.siteSizeComboBox.Location = new System.Drawing.Point(303, 76);
            this.siteSizeComboBox.Name = "siteSizeComboBox";
            this.siteSizeComboBox.Size = new System.Drawing.Size(69, 36);
            this.siteSizeComboBox.TabIndex = 15;
            this.siteSizeComboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.siteSizeComboBox_DrawItem);
            // 
            // label46
            // 
            this.label46.AutoSize = true;
            this.label46.Location = new System.Drawing.Point(355, 6);
            this.label46.Name = "label46";
            this.label46.Size = new System.Drawing.Size(53, 13);
            this.label46.TabIndex = 14;
            this.label46.Text = "Fixed Site";
            // 
            // label45
            // 
            this.label45.AutoSize = true;
            this.label45.Location = new System.Drawing.Point(261, 6);
            this.label45.Name = "label45";
            this.label45.Size = new System.Drawing.Size(44, 13);
            this.label45.TabIndex = 13;
            this.label45.Text = "Beacon";
            // 
            // fixedSitecolorComboBox
            // 
            this.fixedSitecolorComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.fixedSitecolorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fixedSitecolorComboBox.FormattingEnabled = true;
            this.fixedSitecolorComboBox.Items.AddRange(new object[] {
            "Black",
            "Red",
            "Blue",
            "Green",
            "Cyan",
            "Fuchsia",
            "Yellow",
            "Brown",
            "Salmon",
            "Gray",
            "White",
            "Khaki",
            "LimeGreen",
            "LightBlue",
            "Beige"});
            this.fixedSitecolorComboBox.Location = new System.Drawing.Point(340, 22);
            this.fixedSitecolorComboBox.Name = "fixedSitecolorComboBox";
            this.fixedSitecolorComboBox.Size = new System.Drawing.Size(90, 21);
            this.fixedSitecolorComboBox.TabIndex = 12;
            // 
            // beaconColorComboBox
            // 
            this.beaconColorComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.beaconColorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.beaconColorComboBox.FormattingEnabled = true;
            this.beaconColorComboBox.Items.AddRange(new object[] {
            "Black",
            "Red",
            "Blue",
            "Green",
            "Cyan",
            "Fuchsia",
            "Yellow",
            "Brown",
            "Salmon",
            "Gray",
            "White",
            "Khaki",
            "LimeGreen",
            "LightBlue",
            "Beige"});
            this.beaconColorComboBox.Location = new System.Drawing.Point(243, 22);
            this.beaconColorComboBox.Name = "beaconColorComboBox";
            this.beaconColorComboBox.Size = new System.Drawing.Size(90, 21);
            this.beaconColorComboBox.TabIndex = 11;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.label40);
            this.groupBox7.Controls.Add(this.colorComboBox10);
            this.groupBox7.Controls.Add(this.label41);
            this.groupBox7.Controls.Add(this.colorComboBox9);
            this.groupBox7.Controls.Add(this.label42);
            this.groupBox7.Controls.Add(this.colorComboBox8);
            this.groupBox7.Controls.Add(this.label43);
            this.groupBox7.Controls.Add(this.colorComboBox7);
            this.groupBox7.Controls.Add(this.label44);
            this.groupBox7.Controls.Add(this.colorComboBox6);
            this.groupBox7.Controls.Add(this.label39);
            this.groupBox7.Controls.Add(this.colorComboBox5);
            this.groupBox7.Controls.Add(this.label38);
            this.groupBox7.Controls.Add(this.colorComboBox4);
            this.groupBox7.Controls.Add(this.label37);
            this.groupBox7.Controls.Add(this.colorComboBox3);
            this.groupBox7.Controls.Add(this.label36);
            this.groupBox7.Controls.Add(this.colorComboBox2);
            this.groupBox7.Controls.Add(this.label35);
            this.groupBox7.Controls.Add(this.colorComboBox1);
            this.groupBox7.Location = new System.Drawing.Point(2, 3);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(235, 153);
            this.groupBox7.TabIndex = 1;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Site Colors";
            // 
            // label40
            // 
            this.label40.AutoSize = true;
            this.label40.Location = new System.Drawing.Point(110, 129);
            this.label40.Name = "label40";
            this.label40.Size = new System.Drawing.Size(19, 13);
            this.label40.TabIndex = 19;
            this.label40.Text = "10";
            // 
            // colorComboBox10
            // 
            this.colorComboBox10.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.colorComboBox10.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.colorComboBox10.FormattingEnabled = true;
            this.colorComboBox10.Items.AddRange(new object[] {
            "Black",
            "Red",
            "Blue",
            "Green",
            "Cyan",
            "Fuchsia",
            "Yellow",
            "Brown",
            "Salmon",
            "Gray",
            "White",
            "Khaki",
            "LimeGreen",
            "LightBlue",
            "Beige"});
            this.colorComboBox10.Location = new System.Drawing.Point(128, 126);
            this.colorComboBox10.Name = "colorComboBox10";
            this.colorComboBox10.Size = new System.Drawing.Size(90, 21);
            this.colorComboBox10.TabIndex = 18;
            this.colorComboBox10.Tag = "9";
            // 
            // label41
            // 
            this.label41.AutoSize = true;
            this.label41.Location = new System.Drawing.Point(116, 103);
            this.label41.Name = "label41";
            this.label41.Size = new System.Drawing.Size(13, 13);
            this.label41.TabIndex = 17;
            this.label41.Text = "9";
            // 
            // colorComboBox9
            // 
            this.colorComboBox9.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.colorComboBox9.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.colorComboBox9.FormattingEnabled = true;
            this.colorComboBox9.Items.AddRange(new object[] {
            "Black",
            "Red",
            "Blue",
            "Green",
            "Cyan",
            "Fuchsia",
            "Yellow",
            "Brown",
            "Salmon",
            "Gray",
            "White",
            "Khaki",
            "LimeGreen",
            "LightBlue",
            "Beige"});
            this.colorComboBox9.Location = new System.Drawing.Point(128, 100);
            this.colorComboBox9.Name = "colorComboBox9";
            this.colorComboBox9.Size = new System.Drawing.Size(90, 21);
            this.colorComboBox9.TabIndex = 16;
            this.colorComboBox9.Tag = "8";
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.Location = new System.Drawing.Point(116, 76);
            this.label42.Name = "label42";
            this.label42.Size = new System.Drawing.Size(13, 13);
            this.label42.TabIndex = 15;
            this.label42.Text = "8";
            // 
            // colorComboBox8
            // 
            this.colorComboBox8.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.colorComboBox8.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.colorComboBox8.FormattingEnabled = true;
            this.colorComboBox8.Items.AddRange(new object[] {
            "Black",
            "Red",
            "Blue",
            "Green",
            "Cyan",
            "Fuchsia",
            "Yellow",
            "Brown",
            "Salmon",
            "Gray",
            "White",
            "Khaki",
            "LimeGreen",
            "LightBlue",
            "Beige"});
            this.colorComboBox8.Location = new System.Drawing.Point(128, 73);
            this.colorComboBox8.Name = "colorComboBox8";
            this.colorComboBox8.Size = new System.Drawing.Size(90, 21);
            this.colorComboBox8.TabIndex = 14;
            this.colorComboBox8.Tag = "7";
            // 
            // label43
            // 
            this.label43.AutoSize = true;
            this.label43.Location = new System.Drawing.Point(116, 49);
            this.label43.Name = "label43";
            this.label43.Size = new System.Drawing.Size(13, 13);
            this.label43.TabIndex = 13;
            this.label43.Text = "7";
            // 
            // colorComboBox7
            // 
            this.colorComboBox7.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.colorComboBox7.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.colorComboBox7.FormattingEnabled = true;
            this.colorComboBox7.Items.AddRange(new object[] {
            "Black",
            "Red",
            "Blue",
            "Green",
            "Cyan",
            "Fuchsia",
            "Yellow",
            "Brown",
            "Salmon",
            "Gray",
            "White",
            "Khaki",
            "LimeGreen",
            "LightBlue",
            "Beige"});
            this.colorComboBox7.Location = new System.Drawing.Point(128, 46);
            this.colorComboBox7.Name = "colorComboBox7";
            this.colorComboBox7.Size = new System.Drawing.Size(90, 21);
            this.colorComboBox7.TabIndex = 12;
            this.colorComboBox7.Tag = "6";
            // 
            // label44
            // 
            this.label44.AutoSize = true;
            this.label44.Location = new System.Drawing.Point(116, 22);
            this.label44.Name = "label44";
            this.label44.Size = new System.Drawing.Size(13, 13);
            this.label44.TabIndex = 11;
            this.label44.Text = "6";
            // 
            // colorComboBox6
            // 
            this.colorComboBox6.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.colorComboBox6.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.colorComboBox6.FormattingEnabled = true;
            this.colorComboBox6.Items.AddRange(new object[] {
            "Black",
            "Red",
            "Blue",
            "Green",
            "Cyan",
            "Fuchsia",
            "Yellow",
            "Brown",
            "Salmon",
            "Gray",
            "White",
            "Khaki",
            "LimeGreen",
            "LightBlue",
            "Beige"});
            this.colorComboBox6.Location = new System.Drawing.Point(128, 19);
            this.colorComboBox6.Name = "colorComboBox6";
            this.colorComboBox6.Size = new System.Drawing.Size(90, 21);
            this.colorComboBox6.TabIndex = 10;
            this.colorComboBox6.Tag = "5";
            // 
            // label39
            // 
            this.label39.AutoSize = true;
            this.label39.Location = new System.Drawing.Point(6, 129);
            this.label39.Name = "label39";
            this.label39.Size = new System.Drawing.Size(13, 13);
            this.label39.TabIndex = 9;
            this.label39.Text = "5";
            // 
            // colorComboBox5
            // 
            this.colorComboBox5.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.colorComboBox5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.colorComboBox5.FormattingEnabled = true;
            this.colorComboBox5.Items.AddRange(new object[] {
            "Black",
            "Red",
            "Blue",
            "Green",
            "Cyan",
            "Fuchsia",
            "Yellow",
            "Brown",
            "Salmon",
            "Gray",
            "White",
            "Khaki",
            "LimeGreen",
            "LightBlue",
            "Beige"});
            this.colorComboBox5.Location = new System.Drawing.Point(18, 126);
            this.colorComboBox5.Name = "colorComboBox5";
            this.colorComboBox5.Size = new System.Drawing.Size(90, 21);
            this.colorComboBox5.TabIndex = 8;
            this.colorComboBox5.Tag = "4";
            // 
            // label38
            // 
            this.label38.AutoSize = true;
            this.label38.Location = new System.Drawing.Point(6, 103);
            this.label38.Name = "label38";
            this.label38.Size = new System.Drawing.Size(13, 13);
            this.label38.TabIndex = 7;
            this.label38.Text = "4";
            // 
            // colorComboBox4
            // 
            this.colorComboBox4.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.colorComboBox4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.colorComboBox4.FormattingEnabled = true;
            this.colorComboBox4.Items.AddRange(new object[] {
            "Black",
            "Red",
            "Blue",
            "Green",
            "Cyan",
            "Fuchsia",
            "Yellow",
            "Brown",
            "Salmon",
            "Gray",
            "White",
            "Khaki",
            "LimeGreen",
            "LightBlue",
            "Beige"});
            this.colorComboBox4.Location = new System.Drawing.Point(18, 100);
            this.colorComboBox4.Name = "colorComboBox4";
            this.colorComboBox4.Size = new System.Drawing.Size(90, 21);
            this.colorComboBox4.TabIndex = 6;
            this.colorComboBox4.Tag = "3";
            // 
            // label37
            // 
            this.label37.AutoSize = true;
            this.label37.Location = new System.Drawing.Point(6, 76);
            this.label37.Name = "label37";
            this.label37.Size = new System.Drawing.Size(13, 13);
            this.label37.TabIndex = 5;
            this.label37.Text = "3";
            // 
            // colorComboBox3
            // 
            this.colorComboBox3.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.colorComboBox3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.colorComboBox3.FormattingEnabled = true;
            this.colorComboBox3.Items.AddRange(new object[] {
            "Black",
            "Red",
            "Blue",
            "Green",
            "Cyan",
            "Fuchsia",
            "Yellow",
            "Brown",
            "Salmon",
            "Gray",
            "White",
            "Khaki",
            "LimeGreen",
            "LightBlue",
            "Beige"});
            this.colorComboBox3.Location = new System.Drawing.Point(18, 73);
            this.colorComboBox3.Name = "colorComboBox3";
            this.colorComboBox3.Size = new System.Drawing.Size(90, 21);
            this.colorComboBox3.TabIndex = 4;
            this.colorComboBox3.Tag = "2";
            // 
            // label36
            // 
            this.label36.AutoSize = true;
            this.label36.Location = new System.Drawing.Point(6, 49);
            this.label36.Name = "label36";
            this.label36.Size = new System.Drawing.Size(13, 13);
            this.label36.TabIndex = 3;
            this.label36.Text = "2";
            // 
            // colorComboBox2
            // 
            this.colorComboBox2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.colorComboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.colorComboBox2.FormattingEnabled = true;
            this.colorComboBox2.Items.AddRange(new object[] {
            "Black",
            "Red",
            "Blue",
            "Green",
            "Cyan",
            "Fuchsia",
            "Yellow",
            "Brown",
            "Salmon",
            "Gray",
            "White",
            "Khaki",
            "LimeGreen",
            "LightBlue",
            "Beige"});
            this.colorComboBox2.Location = new System.Drawing.Point(18, 46);
            this.colorComboBox2.Name = "colorComboBox2";
            this.colorComboBox2.Size = new System.Drawing.Size(90, 21);
            this.colorComboBox2.TabIndex = 2;
            this.colorComboBox2.Tag = "1";
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Location = new System.Drawing.Point(6, 22);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(13, 13);
            this.label35.TabIndex = 1;
            this.label35.Text = "1";
            // 
            // colorComboBox1
            // 
            this.colorComboBox1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.colorComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.colorComboBox1.FormattingEnabled = true;
            this.colorComboBox1.Items.AddRange(new object[] {
            "Black",
            "Red",
            "Blue",
            "Green",
            "Cyan",
            "Fuchsia",
            "Yellow",
            "Brown",
            "Salmon",
            "Gray",
            "White",
            "Khaki",
            "LimeGreen",
            "LightBlue",
            "Beige"});
            this.colorComboBox1.Location = new System.Drawing.Point(18, 19);
            this.colorComboBox1.Name = "colorComboBox1";
            this.colorComboBox1.Size = new System.Drawing.Size(90, 21);
            this.colorComboBox1.TabIndex = 0;
            this.colorComboBox1.Tag = "0";
            // 
            // radioModemTabPage
            // 
            this.radioModemTabPage.Controls.Add(this.allowRemoteFreqSettingCheckBox);
            this.radioModemTabPage.Controls.Add(this.label24);
            this.radioModemTabPage.Controls.Add(this.radioModemFreqComboBox);
            this.radioModemTabPage.Controls.Add(this.label11);
            this.radioModemTabPage.Controls.Add(this.rmSlotTimeText);
            this.radioModemTabPage.Controls.Add(this.label3);
            this.radioModemTabPage.Controls.Add(this.rmPollingIntervalText);
            this.radioModemTabPage.Controls.Add(this.rmEnabledBox);
            this.radioModemTabPage.Controls.Add(this.label1);
            this.radioModemTabPage.Controls.Add(this.comPortBox);
            this.radioModemTabPage.Location = new System.Drawing.Point(4, 40);
            this.radioModemTabPage.Name = "radioModemTabPage";
            this.radioModemTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.radioModemTabPage.Size = new System.Drawing.Size(430, 189);
            this.radioModemTabPage.TabIndex = 3;
            this.radioModemTabPage.Text = "Radio Modem";
            this.radioModemTabPage.UseVisualStyleBackColor = true;
            // 
            // allowRemoteFreqSettingCheckBox
            // 
            this.allowRemoteFreqSettingCheckBox.AutoSize = true;
            this.allowRemoteFreqSettingCheckBox.Location = new System.Drawing.Point(17, 93);
            this.allowRemoteFreqSettingCheckBox.Name = "allowRemoteFreqSettingCheckBox";
            this.allowRemoteFreqSettingCheckBox.Size = new System.Drawing.Size(244, 17);
            this.allowRemoteFreqSettingCheckBox.TabIndex = 12;
            this.allowRemoteFreqSettingCheckBox.Text = "Allow Remotes to Change Network Frequency";
            this.allowRemoteFreqSettingCheckBox.UseVisualStyleBackColor = true;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(181, 9);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(56, 13);
            this.label24.TabIndex = 11;
            this.label24.Text = "Freq Band";
            // 
            // radioModemFreqComboBox
            // 
            this.radioModemFreqComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.radioModemFreqComboBox.FormattingEnabled = true;
            this.radioModemFreqComboBox.Items.AddRange(new object[] {
            "VHF",
            "UHF",
            "900 MHz"});
            this.radioModemFreqComboBox.Location = new System.Drawing.Point(178, 25);
            this.radioModemFreqComboBox.Name = "radioModemFreqComboBox";
            this.radioModemFreqComboBox.Size = new System.Drawing.Size(76, 21);
            this.radioModemFreqComboBox.TabIndex = 10;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(143, 60);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(73, 13);
            this.label11.TabIndex = 9;
            this.label11.Text = "Slot Time (ms)";
            // 
            // rmSlotTimeText
            // 
            this.rmSlotTimeText.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.rmSlotTimeText.Location = new System.Drawing.Point(222, 56);
            this.rmSlotTimeText.MaxValue = 1000;
            this.rmSlotTimeText.MinValue = 200;
            this.rmSlotTimeText.Name = "rmSlotTimeText";
            this.rmSlotTimeText.Size = new System.Drawing.Size(39, 20);
            this.rmSlotTimeText.TabIndex = 8;
            this.rmSlotTimeText.Text = "300";
            this.rmSlotTimeText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.rmSlotTimeText.Value = 300;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(13, 60);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(90, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Polling Interval (s)";
            // 
            // rmPollingIntervalText
            // 
            this.rmPollingIntervalText.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.rmPollingIntervalText.Location = new System.Drawing.Point(107, 56);
            this.rmPollingIntervalText.MaxValue = 20;
            this.rmPollingIntervalText.MinValue = 5;
            this.rmPollingIntervalText.Name = "rmPollingIntervalText";
            this.rmPollingIntervalText.Size = new System.Drawing.Size(30, 20);
            this.rmPollingIntervalText.TabIndex = 6;
            this.rmPollingIntervalText.Text = "0";
            this.rmPollingIntervalText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.rmPollingIntervalText.Value = 0;
            // 
            // rmEnabledBox
            // 
            this.rmEnabledBox.AutoSize = true;
            this.rmEnabledBox.Location = new System.Drawing.Point(17, 27);
            this.rmEnabledBox.Name = "rmEnabledBox";
            this.rmEnabledBox.Size = new System.Drawing.Size(65, 17);
            this.rmEnabledBox.TabIndex = 4;
            this.rmEnabledBox.Text = "Enabled";
            this.rmEnabledBox.UseVisualStyleBackColor = true;
            this.rmEnabledBox.CheckedChanged += new System.EventHandler(this.rmEnabledBox_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(94, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "COM Port";
            // 
            // comPortBox
            // 
            this.comPortBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comPortBox.FormattingEnabled = true;
            this.comPortBox.Location = new System.Drawing.Point(84, 25);
            this.comPortBox.Name = "comPortBox";
            this.comPortBox.Size = new System.Drawing.Size(88, 21);
            this.comPortBox.Sorted = true;
            this.comPortBox.TabIndex = 0;
            this.comPortBox.SelectedIndexChanged += new System.EventHandler(this.remCOM_SelectedIndexChanged);
            this.comPortBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.remCOM1_DropDown);
            // 
            // remotesTabPage
            // 
            this.remotesTabPage.Controls.Add(this.label52);
            this.remotesTabPage.Controls.Add(this.remoteAudioMonitoringPort);
            this.remotesTabPage.Controls.Add(this.remoteAudioMonitoring);
            this.remotesTabPage.Controls.Add(this.label51);
            this.remotesTabPage.Controls.Add(this.remoteUDPPort);
            this.remotesTabPage.Controls.Add(this.remoteUDPCheckBox);
            this.remotesTabPage.Controls.Add(this.label34);
            this.remotesTabPage.Controls.Add(this.networkNameTextBox);
            this.remotesTabPage.Controls.Add(this.label33);
            this.remotesTabPage.Controls.Add(this.networkMonitoringPortText);
            this.remotesTabPage.Controls.Add(this.networkMonitoringCheckBox);
            this.remotesTabPage.Controls.Add(this.label12);
            this.remotesTabPage.Controls.Add(this.RemoteIPPort);
            this.remotesTabPage.Controls.Add(this.RemoteTCPIPEnable);
            this.remotesTabPage.Controls.Add(this.groupBox3);
            this.remotesTabPage.Location = new System.Drawing.Point(4, 40);
            this.remotesTabPage.Name = "remotesTabPage";
            this.remotesTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.remotesTabPage.Size = new System.Drawing.Size(430, 189);
            this.remotesTabPage.TabIndex = 4;
            this.remotesTabPage.Text = "Remotes";
            this.remotesTabPage.UseVisualStyleBackColor = true;
            // 
            // label52
            // 
            this.label52.AutoSize = true;
            this.label52.Location = new System.Drawing.Point(298, 53);
            this.label52.Name = "label52";
            this.label52.Size = new System.Drawing.Size(26, 13);
            this.label52.TabIndex = 51;
            this.label52.Text = "Port";
            // 
            // remoteAudioMonitoringPort
            // 
            this.remoteAudioMonitoringPort.Enabled = false;
            this.remoteAudioMonitoringPort.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.remoteAudioMonitoringPort.Location = new System.Drawing.Point(330, 49);
            this.remoteAudioMonitoringPort.MaxValue = 32767;
            this.remoteAudioMonitoringPort.MinValue = 1;
            this.remoteAudioMonitoringPort.Name = "remoteAudioMonitoringPort";
            this.remoteAudioMonitoringPort.Size = new System.Drawing.Size(49, 20);
            this.remoteAudioMonitoringPort.TabIndex = 50;
            this.remoteAudioMonitoringPort.Text = "2104";
            this.remoteAudioMonitoringPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.remoteAudioMonitoringPort.Value = 2104;
            this.remoteAudioMonitoringPort.Validating += new System.ComponentModel.CancelEventHandler(this.remoteAudioMonitoringPort_Validating);
            // 
            // remoteAudioMonitoring
            // 
            this.remoteAudioMonitoring.AutoSize = true;
            this.remoteAudioMonitoring.Location = new System.Drawing.Point(156, 51);
            this.remoteAudioMonitoring.Name = "remoteAudioMonitoring";
            this.remoteAudioMonitoring.Size = new System.Drawing.Size(141, 17);
            this.remoteAudioMonitoring.TabIndex = 49;
            this.remoteAudioMonitoring.Text = "Enable Audio Monitoring";
            this.remoteAudioMonitoring.UseVisualStyleBackColor = true;
            this.remoteAudioMonitoring.CheckedChanged += new System.EventHandler(this.remoteAudioMonitoring_CheckedChanged);
            // 
            // label51
            // 
            this.label51.AutoSize = true;
            this.label51.Location = new System.Drawing.Point(298, 35);
            this.label51.Name = "label51";
            this.label51.Size = new System.Drawing.Size(26, 13);
            this.label51.TabIndex = 48;
            this.label51.Text = "Port";
            // 
            // remoteUDPPort
            // 
            this.remoteUDPPort.Enabled = false;
            this.remoteUDPPort.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.remoteUDPPort.Location = new System.Drawing.Point(330, 31);
            this.remoteUDPPort.MaxValue = 32767;
            this.remoteUDPPort.MinValue = 1;
            this.remoteUDPPort.Name = "remoteUDPPort";
            this.remoteUDPPort.Size = new System.Drawing.Size(49, 20);
            this.remoteUDPPort.TabIndex = 47;
            this.remoteUDPPort.Text = "2103";
            this.remoteUDPPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.remoteUDPPort.Value = 2103;
            this.remoteUDPPort.Validating += new System.ComponentModel.CancelEventHandler(this.remoteUDPPort_Validating);
            // 
            // remoteUDPCheckBox
            // 
            this.remoteUDPCheckBox.AutoSize = true;
            this.remoteUDPCheckBox.Location = new System.Drawing.Point(156, 33);
            this.remoteUDPCheckBox.Name = "remoteUDPCheckBox";
            this.remoteUDPCheckBox.Size = new System.Drawing.Size(100, 17);
            this.remoteUDPCheckBox.TabIndex = 46;
            this.remoteUDPCheckBox.Text = "Enable UDP/IP";
            this.remoteUDPCheckBox.UseVisualStyleBackColor = true;
            this.remoteUDPCheckBox.CheckedChanged += new System.EventHandler(this.remoteUDPCheckBox_CheckedChanged);
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(153, 119);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(78, 13);
            this.label34.TabIndex = 45;
            this.label34.Text = "Network Name";
            // 
            // networkNameTextBox
            // 
            this.networkNameTextBox.Enabled = false;
            this.networkNameTextBox.Location = new System.Drawing.Point(239, 116);
            this.networkNameTextBox.Name = "networkNameTextBox";
            this.networkNameTextBox.Size = new System.Drawing.Size(140, 20);
            this.networkNameTextBox.TabIndex = 44;
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(159, 93);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(39, 13);
            this.label33.TabIndex = 6;
            this.label33.Text = "IP Port";
            // 
            // networkMonitoringPortText
            // 
            this.networkMonitoringPortText.Enabled = false;
            this.networkMonitoringPortText.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.networkMonitoringPortText.Location = new System.Drawing.Point(207, 90);
            this.networkMonitoringPortText.MaxValue = 32767;
            this.networkMonitoringPortText.MinValue = 1;
            this.networkMonitoringPortText.Name = "networkMonitoringPortText";
            this.networkMonitoringPortText.Size = new System.Drawing.Size(49, 20);
            this.networkMonitoringPortText.TabIndex = 5;
            this.networkMonitoringPortText.Text = "2103";
            this.networkMonitoringPortText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.networkMonitoringPortText.Value = 2103;
            // 
            // networkMonitoringCheckBox
            // 
            this.networkMonitoringCheckBox.AutoSize = true;
            this.networkMonitoringCheckBox.Location = new System.Drawing.Point(156, 70);
            this.networkMonitoringCheckBox.Name = "networkMonitoringCheckBox";
            this.networkMonitoringCheckBox.Size = new System.Drawing.Size(194, 17);
            this.networkMonitoringCheckBox.TabIndex = 4;
            this.networkMonitoringCheckBox.Text = "Enable Remote Network Monitoring";
            this.networkMonitoringCheckBox.UseVisualStyleBackColor = true;
            this.networkMonitoringCheckBox.CheckedChanged += new System.EventHandler(this.networkMonitoringCheckBox_CheckedChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(298, 17);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(26, 13);
            this.label12.TabIndex = 3;
            this.label12.Text = "Port";
            // 
            // RemoteIPPort
            // 
            this.RemoteIPPort.Enabled = false;
            this.RemoteIPPort.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.RemoteIPPort.Location = new System.Drawing.Point(330, 13);
            this.RemoteIPPort.MaxValue = 32767;
            this.RemoteIPPort.MinValue = 1;
            this.RemoteIPPort.Name = "RemoteIPPort";
            this.RemoteIPPort.Size = new System.Drawing.Size(49, 20);
            this.RemoteIPPort.TabIndex = 2;
            this.RemoteIPPort.Text = "2102";
            this.RemoteIPPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.RemoteIPPort.Value = 2102;
            this.RemoteIPPort.Validating += new System.ComponentModel.CancelEventHandler(this.RemoteIPPort_Validating);
            // 
            // RemoteTCPIPEnable
            // 
            this.RemoteTCPIPEnable.AutoSize = true;
            this.RemoteTCPIPEnable.Location = new System.Drawing.Point(156, 15);
            this.RemoteTCPIPEnable.Name = "RemoteTCPIPEnable";
            this.RemoteTCPIPEnable.Size = new System.Drawing.Size(98, 17);
            this.RemoteTCPIPEnable.TabIndex = 1;
            this.RemoteTCPIPEnable.Text = "Enable TCP/IP";
            this.RemoteTCPIPEnable.UseVisualStyleBackColor = true;
            this.RemoteTCPIPEnable.CheckedChanged += new System.EventHandler(this.RemoteTCPIPEnable_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.remCOM4);
            this.groupBox3.Controls.Add(this.enableRemCOM4);
            this.groupBox3.Controls.Add(this.remCOM3);
            this.groupBox3.Controls.Add(this.enableRemCOM3);
            this.groupBox3.Controls.Add(this.remCOM2);
            this.groupBox3.Controls.Add(this.enableRemCOM2);
            this.groupBox3.Controls.Add(this.label13);
            this.groupBox3.Controls.Add(this.remCOM1);
            this.groupBox3.Controls.Add(this.enableRemCOM1);
            this.groupBox3.Location = new System.Drawing.Point(3, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(143, 126);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Serial Port Connections";
            // 
            // remCOM4
            // 
            this.remCOM4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.remCOM4.Enabled = false;
            this.remCOM4.FormattingEnabled = true;
            this.remCOM4.Location = new System.Drawing.Point(59, 86);
            this.remCOM4.Name = "remCOM4";
            this.remCOM4.Size = new System.Drawing.Size(64, 21);
            this.remCOM4.Sorted = true;
            this.remCOM4.TabIndex = 8;
            this.remCOM4.SelectedIndexChanged += new System.EventHandler(this.remCOM_SelectedIndexChanged);
            this.remCOM4.MouseDown += new System.Windows.Forms.MouseEventHandler(this.remCOM1_DropDown);
            // 
            // enableRemCOM4
            // 
            this.enableRemCOM4.AutoSize = true;
            this.enableRemCOM4.Location = new System.Drawing.Point(22, 89);
            this.enableRemCOM4.Name = "enableRemCOM4";
            this.enableRemCOM4.Size = new System.Drawing.Size(15, 14);
            this.enableRemCOM4.TabIndex = 7;
            this.enableRemCOM4.UseVisualStyleBackColor = true;
            // 
            // remCOM3
            // 
            this.remCOM3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.remCOM3.Enabled = false;
            this.remCOM3.FormattingEnabled = true;
            this.remCOM3.Location = new System.Drawing.Point(59, 67);
            this.remCOM3.Name = "remCOM3";
            this.remCOM3.Size = new System.Drawing.Size(64, 21);
            this.remCOM3.Sorted = true;
            this.remCOM3.TabIndex = 6;
            this.remCOM3.SelectedIndexChanged += new System.EventHandler(this.remCOM_SelectedIndexChanged);
            this.remCOM3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.remCOM1_DropDown);
            // 
            // enableRemCOM3
            // 
            this.enableRemCOM3.AutoSize = true;
            this.enableRemCOM3.Location = new System.Drawing.Point(22, 70);
            this.enableRemCOM3.Name = "enableRemCOM3";
            this.enableRemCOM3.Size = new System.Drawing.Size(15, 14);
            this.enableRemCOM3.TabIndex = 5;
            this.enableRemCOM3.UseVisualStyleBackColor = true;
            // 
            // remCOM2
            // 
            this.remCOM2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.remCOM2.Enabled = false;
            this.remCOM2.FormattingEnabled = true;
            this.remCOM2.Location = new System.Drawing.Point(59, 48);
            this.remCOM2.Name = "remCOM2";
            this.remCOM2.Size = new System.Drawing.Size(64, 21);
            this.remCOM2.Sorted = true;
            this.remCOM2.TabIndex = 4;
            this.remCOM2.SelectedIndexChanged += new System.EventHandler(this.remCOM_SelectedIndexChanged);
            this.remCOM2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.remCOM1_DropDown);
            // 
            // enableRemCOM2
            // 
            this.enableRemCOM2.AutoSize = true;
            this.enableRemCOM2.Location = new System.Drawing.Point(22, 51);
            this.enableRemCOM2.Name = "enableRemCOM2";
            this.enableRemCOM2.Size = new System.Drawing.Size(15, 14);
            this.enableRemCOM2.TabIndex = 3;
            this.enableRemCOM2.UseVisualStyleBackColor = true;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(6, 16);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(40, 13);
            this.label13.TabIndex = 2;
            this.label13.Text = "Enable";
            // 
            // remCOM1
            // 
            this.remCOM1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.remCOM1.Enabled = false;
            this.remCOM1.FormattingEnabled = true;
            this.remCOM1.Location = new System.Drawing.Point(59, 29);
            this.remCOM1.Name = "remCOM1";
            this.remCOM1.Size = new System.Drawing.Size(64, 21);
            this.remCOM1.Sorted = true;
            this.remCOM1.TabIndex = 1;
            this.remCOM1.SelectedIndexChanged += new System.EventHandler(this.remCOM_SelectedIndexChanged);
            this.remCOM1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.remCOM1_DropDown);
            // 
            // enableRemCOM1
            // 
            this.enableRemCOM1.AutoSize = true;
            this.enableRemCOM1.Location = new System.Drawing.Point(22, 32);
            this.enableRemCOM1.Name = "enableRemCOM1";
            this.enableRemCOM1.Size = new System.Drawing.Size(15, 14);
            this.enableRemCOM1.TabIndex = 0;
            this.enableRemCOM1.UseVisualStyleBackColor = true;
            // 
            // slaveTabPage
            // 
            this.slaveTabPage.Controls.Add(this.mobileIDText);
            this.slaveTabPage.Controls.Add(this.slaveURLTextBox);
            this.slaveTabPage.Controls.Add(this.slaveURLRadioButton);
            this.slaveTabPage.Controls.Add(this.slaveIPRadioButton);
            this.slaveTabPage.Controls.Add(this.label23);
            this.slaveTabPage.Controls.Add(this.slaveNameBox);
            this.slaveTabPage.Controls.Add(this.slaveModemSetupLabel);
            this.slaveTabPage.Controls.Add(this.slaveModemSetup);
            this.slaveTabPage.Controls.Add(this.slavePhoneNumberLabel);
            this.slaveTabPage.Controls.Add(this.slavePhoneText);
            this.slaveTabPage.Controls.Add(this.slaveIPPortLabel);
            this.slaveTabPage.Controls.Add(this.slaveIPPortBox);
            this.slaveTabPage.Controls.Add(this.slaveIPAddressBox);
            this.slaveTabPage.Controls.Add(this.groupBox4);
            this.slaveTabPage.Controls.Add(this.slaveComPortLabel);
            this.slaveTabPage.Controls.Add(this.slaveComPortBox);
            this.slaveTabPage.Controls.Add(this.slaveSelectCheckBox);
            this.slaveTabPage.Location = new System.Drawing.Point(4, 40);
            this.slaveTabPage.Name = "slaveTabPage";
            this.slaveTabPage.Size = new System.Drawing.Size(430, 189);
            this.slaveTabPage.TabIndex = 7;
            this.slaveTabPage.Text = "Slave";
            this.slaveTabPage.UseVisualStyleBackColor = true;
            // 
            // mobileIDText
            // 
            this.mobileIDText.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.mobileIDText.Location = new System.Drawing.Point(247, 17);
            this.mobileIDText.Margin = new System.Windows.Forms.Padding(2);
            this.mobileIDText.MaxValue = 255;
            this.mobileIDText.MinValue = 1;
            this.mobileIDText.Name = "mobileIDText";
            this.mobileIDText.Size = new System.Drawing.Size(26, 20);
            this.mobileIDText.TabIndex = 48;
            this.mobileIDText.Text = "1";
            this.mobileIDText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.mobileIDText.Value = 1;
            this.mobileIDText.Visible = false;
            // 
            // slaveURLTextBox
            // 
            this.slaveURLTextBox.Location = new System.Drawing.Point(72, 125);
            this.slaveURLTextBox.Name = "slaveURLTextBox";
            this.slaveURLTextBox.Size = new System.Drawing.Size(219, 20);
            this.slaveURLTextBox.TabIndex = 47;
            this.slaveURLTextBox.Visible = false;
            // 
            // slaveURLRadioButton
            // 
            this.slaveURLRadioButton.AutoSize = true;
            this.slaveURLRadioButton.Location = new System.Drawing.Point(19, 126);
            this.slaveURLRadioButton.Name = "slaveURLRadioButton";
            this.slaveURLRadioButton.Size = new System.Drawing.Size(47, 17);
            this.slaveURLRadioButton.TabIndex = 46;
            this.slaveURLRadioButton.TabStop = true;
            this.slaveURLRadioButton.Text = "URL";
            this.slaveURLRadioButton.UseVisualStyleBackColor = true;
            this.slaveURLRadioButton.Visible = false;
            this.slaveURLRadioButton.CheckedChanged += new System.EventHandler(this.slaveURLRadioButton_CheckedChanged);
            // 
            // slaveIPRadioButton
            // 
            this.slaveIPRadioButton.AutoSize = true;
            this.slaveIPRadioButton.Location = new System.Drawing.Point(19, 98);
            this.slaveIPRadioButton.Name = "slaveIPRadioButton";
            this.slaveIPRadioButton.Size = new System.Drawing.Size(76, 17);
            this.slaveIPRadioButton.TabIndex = 45;
            this.slaveIPRadioButton.TabStop = true;
            this.slaveIPRadioButton.Text = "IP Address";
            this.slaveIPRadioButton.UseVisualStyleBackColor = true;
            this.slaveIPRadioButton.Visible = false;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(237, 2);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(65, 13);
            this.label23.TabIndex = 44;
            this.label23.Text = "Slave Name";
            // 
            // slaveNameBox
            // 
            this.slaveNameBox.Enabled = false;
            this.slaveNameBox.Location = new System.Drawing.Point(238, 17);
            this.slaveNameBox.Name = "slaveNameBox";
            this.slaveNameBox.Size = new System.Drawing.Size(140, 20);
            this.slaveNameBox.TabIndex = 43;
            // 
            // slaveModemSetupLabel
            // 
            this.slaveModemSetupLabel.AutoSize = true;
            this.slaveModemSetupLabel.Location = new System.Drawing.Point(5, 127);
            this.slaveModemSetupLabel.Name = "slaveModemSetupLabel";
            this.slaveModemSetupLabel.Size = new System.Drawing.Size(103, 13);
            this.slaveModemSetupLabel.TabIndex = 42;
            this.slaveModemSetupLabel.Text = "Modem Setup String";
            this.slaveModemSetupLabel.Visible = false;
            // 
            // slaveModemSetup
            // 
            this.slaveModemSetup.Location = new System.Drawing.Point(111, 124);
            this.slaveModemSetup.Name = "slaveModemSetup";
            this.slaveModemSetup.Size = new System.Drawing.Size(273, 20);
            this.slaveModemSetup.TabIndex = 41;
            this.slaveModemSetup.Text = "AT &F &D0 -SMS=1 #VLS=5 $SB38400 &E3 E0  X4 &W";
            this.slaveModemSetup.Visible = false;
            // 
            // slavePhoneNumberLabel
            // 
            this.slavePhoneNumberLabel.AutoSize = true;
            this.slavePhoneNumberLabel.Location = new System.Drawing.Point(81, 104);
            this.slavePhoneNumberLabel.Name = "slavePhoneNumberLabel";
            this.slavePhoneNumberLabel.Size = new System.Drawing.Size(78, 13);
            this.slavePhoneNumberLabel.TabIndex = 40;
            this.slavePhoneNumberLabel.Text = "Phone Number";
            this.slavePhoneNumberLabel.Visible = false;
            // 
            // slavePhoneText
            // 
            this.slavePhoneText.Location = new System.Drawing.Point(165, 100);
            this.slavePhoneText.Name = "slavePhoneText";
            this.slavePhoneText.Size = new System.Drawing.Size(100, 20);
            this.slavePhoneText.TabIndex = 39;
            this.slavePhoneText.Text = "1-555-555-5555";
            this.slavePhoneText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.slavePhoneText.Visible = false;
            this.slavePhoneText.Validating += new System.ComponentModel.CancelEventHandler(this.slavePhoneText_Validating);
            // 
            // slaveIPPortLabel
            // 
            this.slaveIPPortLabel.AutoSize = true;
            this.slaveIPPortLabel.Location = new System.Drawing.Point(204, 78);
            this.slaveIPPortLabel.Name = "slaveIPPortLabel";
            this.slaveIPPortLabel.Size = new System.Drawing.Size(39, 13);
            this.slaveIPPortLabel.TabIndex = 8;
            this.slaveIPPortLabel.Text = "IP Port";
            this.slaveIPPortLabel.Visible = false;
            // 
            // slaveIPPortBox
            // 
            this.slaveIPPortBox.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.slaveIPPortBox.Location = new System.Drawing.Point(200, 95);
            this.slaveIPPortBox.MaxValue = 65535;
            this.slaveIPPortBox.MinValue = 0;
            this.slaveIPPortBox.Name = "slaveIPPortBox";
            this.slaveIPPortBox.Size = new System.Drawing.Size(47, 20);
            this.slaveIPPortBox.TabIndex = 7;
            this.slaveIPPortBox.Text = "2102";
            this.slaveIPPortBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.slaveIPPortBox.Value = 2102;
            this.slaveIPPortBox.Visible = false;
            // 
            // slaveIPAddressBox
            // 
            this.slaveIPAddressBox.Location = new System.Drawing.Point(101, 96);
            this.slaveIPAddressBox.Name = "slaveIPAddressBox";
            this.slaveIPAddressBox.Size = new System.Drawing.Size(92, 20);
            this.slaveIPAddressBox.TabIndex = 5;
            this.slaveIPAddressBox.Text = "127.0.0.1";
            this.slaveIPAddressBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.slaveIPAddressBox.Visible = false;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.slaveUDPBtn);
            this.groupBox4.Controls.Add(this.slaveSerialBtn);
            this.groupBox4.Controls.Add(this.slavePhoneBtn);
            this.groupBox4.Controls.Add(this.slaveTcpBtn);
            this.groupBox4.Controls.Add(this.slaveRadioModemBtn);
            this.groupBox4.Enabled = false;
            this.groupBox4.Location = new System.Drawing.Point(10, 39);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(412, 38);
            this.groupBox4.TabIndex = 4;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Slave Connection";
            // 
            // slaveUDPBtn
            // 
            this.slaveUDPBtn.AutoSize = true;
            this.slaveUDPBtn.Location = new System.Drawing.Point(176, 16);
            this.slaveUDPBtn.Name = "slaveUDPBtn";
            this.slaveUDPBtn.Size = new System.Drawing.Size(63, 17);
            this.slaveUDPBtn.TabIndex = 4;
            this.slaveUDPBtn.TabStop = true;
            this.slaveUDPBtn.Text = "UDP/IP";
            this.slaveUDPBtn.UseVisualStyleBackColor = true;
            this.slaveUDPBtn.CheckedChanged += new System.EventHandler(this.slaveRadioButton_CheckedChanged);
            // 
            // slaveSerialBtn
            // 
            this.slaveSerialBtn.AutoSize = true;
            this.slaveSerialBtn.Location = new System.Drawing.Point(244, 16);
            this.slaveSerialBtn.Name = "slaveSerialBtn";
            this.slaveSerialBtn.Size = new System.Drawing.Size(82, 17);
            this.slaveSerialBtn.TabIndex = 3;
            this.slaveSerialBtn.TabStop = true;
            this.slaveSerialBtn.Text = "Direct Serial";
            this.slaveSerialBtn.UseVisualStyleBackColor = true;
            this.slaveSerialBtn.CheckedChanged += new System.EventHandler(this.slaveRadioButton_CheckedChanged);
            // 
            // slavePhoneBtn
            // 
            this.slavePhoneBtn.AutoSize = true;
            this.slavePhoneBtn.Location = new System.Drawing.Point(335, 16);
            this.slavePhoneBtn.Name = "slavePhoneBtn";
            this.slavePhoneBtn.Size = new System.Drawing.Size(76, 17);
            this.slavePhoneBtn.TabIndex = 2;
            this.slavePhoneBtn.TabStop = true;
            this.slavePhoneBtn.Text = "Telephone";
            this.slavePhoneBtn.UseVisualStyleBackColor = true;
            this.slavePhoneBtn.CheckedChanged += new System.EventHandler(this.slaveRadioButton_CheckedChanged);
            // 
            // slaveTcpBtn
            // 
            this.slaveTcpBtn.AutoSize = true;
            this.slaveTcpBtn.Location = new System.Drawing.Point(107, 16);
            this.slaveTcpBtn.Name = "slaveTcpBtn";
            this.slaveTcpBtn.Size = new System.Drawing.Size(61, 17);
            this.slaveTcpBtn.TabIndex = 1;
            this.slaveTcpBtn.TabStop = true;
            this.slaveTcpBtn.Text = "TCP/IP";
            this.slaveTcpBtn.UseVisualStyleBackColor = true;
            this.slaveTcpBtn.CheckedChanged += new System.EventHandler(this.slaveRadioButton_CheckedChanged);
            // 
            // slaveRadioModemBtn
            // 
            this.slaveRadioModemBtn.AutoSize = true;
            this.slaveRadioModemBtn.Location = new System.Drawing.Point(8, 16);
            this.slaveRadioModemBtn.Name = "slaveRadioModemBtn";
            this.slaveRadioModemBtn.Size = new System.Drawing.Size(91, 17);
            this.slaveRadioModemBtn.TabIndex = 0;
            this.slaveRadioModemBtn.TabStop = true;
            this.slaveRadioModemBtn.Text = "Radio Modem";
            this.slaveRadioModemBtn.UseVisualStyleBackColor = true;
            this.slaveRadioModemBtn.CheckedChanged += new System.EventHandler(this.slaveRadioButton_CheckedChanged);
            // 
            // slaveComPortLabel
            // 
            this.slaveComPortLabel.AutoSize = true;
            this.slaveComPortLabel.Location = new System.Drawing.Point(14, 82);
            this.slaveComPortLabel.Name = "slaveComPortLabel";
            this.slaveComPortLabel.Size = new System.Drawing.Size(53, 13);
            this.slaveComPortLabel.TabIndex = 3;
            this.slaveComPortLabel.Text = "COM Port";
            this.slaveComPortLabel.Visible = false;
            // 
            // slaveComPortBox
            // 
            this.slaveComPortBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.slaveComPortBox.FormattingEnabled = true;
            this.slaveComPortBox.Location = new System.Drawing.Point(10, 100);
            this.slaveComPortBox.Name = "slaveComPortBox";
            this.slaveComPortBox.Size = new System.Drawing.Size(65, 21);
            this.slaveComPortBox.Sorted = true;
            this.slaveComPortBox.TabIndex = 2;
            this.slaveComPortBox.Visible = false;
            this.slaveComPortBox.SelectedIndexChanged += new System.EventHandler(this.remCOM_SelectedIndexChanged);
            this.slaveComPortBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.remCOM1_DropDown);
            // 
            // slaveSelectCheckBox
            // 
            this.slaveSelectCheckBox.AutoSize = true;
            this.slaveSelectCheckBox.Location = new System.Drawing.Point(10, 18);
            this.slaveSelectCheckBox.Name = "slaveSelectCheckBox";
            this.slaveSelectCheckBox.Size = new System.Drawing.Size(225, 17);
            this.slaveSelectCheckBox.TabIndex = 0;
            this.slaveSelectCheckBox.Text = "Make SignalTrack Supply Data To Master";
            this.slaveSelectCheckBox.UseVisualStyleBackColor = true;
            this.slaveSelectCheckBox.CheckedChanged += new System.EventHandler(this.slaveSelectCheckBox_CheckedChanged);
            // 
            // loggingTabPage
            // 
            this.loggingTabPage.Controls.Add(this.panel1);
            this.loggingTabPage.Controls.Add(this.logFolderBtn);
            this.loggingTabPage.Controls.Add(this.logFolderBox);
            this.loggingTabPage.Controls.Add(this.loggingEnableBox);
            this.loggingTabPage.Controls.Add(this.filePrefGroup);
            this.loggingTabPage.Location = new System.Drawing.Point(4, 40);
            this.loggingTabPage.Name = "loggingTabPage";
            this.loggingTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.loggingTabPage.Size = new System.Drawing.Size(430, 189);
            this.loggingTabPage.TabIndex = 5;
            this.loggingTabPage.Text = "Logging";
            this.loggingTabPage.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.logTextMessagesCheckBox);
            this.panel1.Controls.Add(this.logPositionEstimatesCheckBox);
            this.panel1.Controls.Add(this.logBearingsCheckBox);
            this.panel1.Location = new System.Drawing.Point(6, 36);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(223, 59);
            this.panel1.TabIndex = 4;
            // 
            // logTextMessagesCheckBox
            // 
            this.logTextMessagesCheckBox.AutoSize = true;
            this.logTextMessagesCheckBox.Location = new System.Drawing.Point(3, 42);
            this.logTextMessagesCheckBox.Name = "logTextMessagesCheckBox";
            this.logTextMessagesCheckBox.Size = new System.Drawing.Size(119, 17);
            this.logTextMessagesCheckBox.TabIndex = 2;
            this.logTextMessagesCheckBox.Text = "Log Text Messages";
            this.logTextMessagesCheckBox.UseVisualStyleBackColor = true;
            // 
            // logPositionEstimatesCheckBox
            // 
            this.logPositionEstimatesCheckBox.AutoSize = true;
            this.logPositionEstimatesCheckBox.Location = new System.Drawing.Point(3, 22);
            this.logPositionEstimatesCheckBox.Name = "logPositionEstimatesCheckBox";
            this.logPositionEstimatesCheckBox.Size = new System.Drawing.Size(132, 17);
            this.logPositionEstimatesCheckBox.TabIndex = 1;
            this.logPositionEstimatesCheckBox.Text = "Log Position Estimates";
            this.logPositionEstimatesCheckBox.UseVisualStyleBackColor = true;
            // 
            // logBearingsCheckBox
            // 
            this.logBearingsCheckBox.AutoSize = true;
            this.logBearingsCheckBox.Location = new System.Drawing.Point(3, 3);
            this.logBearingsCheckBox.Name = "logBearingsCheckBox";
            this.logBearingsCheckBox.Size = new System.Drawing.Size(88, 17);
            this.logBearingsCheckBox.TabIndex = 0;
            this.logBearingsCheckBox.Text = "Log Bearings";
            this.logBearingsCheckBox.UseVisualStyleBackColor = true;
            // 
            // logFolderBtn
            // 
            this.logFolderBtn.Location = new System.Drawing.Point(100, 10);
            this.logFolderBtn.Name = "logFolderBtn";
            this.logFolderBtn.Size = new System.Drawing.Size(48, 20);
            this.logFolderBtn.TabIndex = 3;
            this.logFolderBtn.Text = "Folder";
            this.logFolderBtn.UseVisualStyleBackColor = true;
            this.logFolderBtn.Click += new System.EventHandler(this.logFolderBtn_Click);
            // 
            // logFolderBox
            // 
            this.logFolderBox.Location = new System.Drawing.Point(156, 10);
            this.logFolderBox.Name = "logFolderBox";
            this.logFolderBox.Size = new System.Drawing.Size(228, 20);
            this.logFolderBox.TabIndex = 2;
            // 
            // loggingEnableBox
            // 
            this.loggingEnableBox.AutoSize = true;
            this.loggingEnableBox.Location = new System.Drawing.Point(8, 12);
            this.loggingEnableBox.Name = "loggingEnableBox";
            this.loggingEnableBox.Size = new System.Drawing.Size(65, 17);
            this.loggingEnableBox.TabIndex = 1;
            this.loggingEnableBox.Text = "Enabled";
            this.loggingEnableBox.UseVisualStyleBackColor = true;
            this.loggingEnableBox.CheckedChanged += new System.EventHandler(this.loggingEnableBox_CheckedChanged);
            // 
            // filePrefGroup
            // 
            this.filePrefGroup.Controls.Add(this.newFileFreqBtn);
            this.filePrefGroup.Controls.Add(this.newFileRunBtn);
            this.filePrefGroup.Controls.Add(this.newFileDayBtn);
            this.filePrefGroup.Enabled = false;
            this.filePrefGroup.Location = new System.Drawing.Point(8, 101);
            this.filePrefGroup.Name = "filePrefGroup";
            this.filePrefGroup.Size = new System.Drawing.Size(223, 82);
            this.filePrefGroup.TabIndex = 0;
            this.filePrefGroup.TabStop = false;
            this.filePrefGroup.Text = "File Preference";
            // 
            // newFileFreqBtn
            // 
            this.newFileFreqBtn.AutoSize = true;
            this.newFileFreqBtn.Location = new System.Drawing.Point(17, 56);
            this.newFileFreqBtn.Name = "newFileFreqBtn";
            this.newFileFreqBtn.Size = new System.Drawing.Size(155, 17);
            this.newFileFreqBtn.TabIndex = 2;
            this.newFileFreqBtn.TabStop = true;
            this.newFileFreqBtn.Text = "New file for each frequency";
            this.newFileFreqBtn.UseVisualStyleBackColor = true;
            // 
            // newFileRunBtn
            // 
            this.newFileRunBtn.AutoSize = true;
            this.newFileRunBtn.Location = new System.Drawing.Point(17, 37);
            this.newFileRunBtn.Name = "newFileRunBtn";
            this.newFileRunBtn.Size = new System.Drawing.Size(123, 17);
            this.newFileRunBtn.TabIndex = 1;
            this.newFileRunBtn.TabStop = true;
            this.newFileRunBtn.Text = "New file for each run";
            this.newFileRunBtn.UseVisualStyleBackColor = true;
            // 
            // newFileDayBtn
            // 
            this.newFileDayBtn.AutoSize = true;
            this.newFileDayBtn.Location = new System.Drawing.Point(17, 17);
            this.newFileDayBtn.Name = "newFileDayBtn";
            this.newFileDayBtn.Size = new System.Drawing.Size(125, 17);
            this.newFileDayBtn.TabIndex = 0;
            this.newFileDayBtn.TabStop = true;
            this.newFileDayBtn.Text = "New file for each day";
            this.newFileDayBtn.UseVisualStyleBackColor = true;
            // 
            // playbackTabPage
            // 
            this.playbackTabPage.Controls.Add(this.playBackFolderBtn);
            this.playbackTabPage.Controls.Add(this.playBackFolderBox);
            this.playbackTabPage.Controls.Add(this.playBackEnabledBox);
            this.playbackTabPage.Controls.Add(this.playBackPrefGroup);
            this.playbackTabPage.Location = new System.Drawing.Point(4, 40);
            this.playbackTabPage.Name = "playbackTabPage";
            this.playbackTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.playbackTabPage.Size = new System.Drawing.Size(430, 189);
            this.playbackTabPage.TabIndex = 6;
            this.playbackTabPage.Text = "Playback";
            this.playbackTabPage.UseVisualStyleBackColor = true;
            // 
            // playBackFolderBtn
            // 
            this.playBackFolderBtn.Location = new System.Drawing.Point(100, 8);
            this.playBackFolderBtn.Name = "playBackFolderBtn";
            this.playBackFolderBtn.Size = new System.Drawing.Size(48, 20);
            this.playBackFolderBtn.TabIndex = 7;
            this.playBackFolderBtn.Text = "Folder";
            this.playBackFolderBtn.UseVisualStyleBackColor = true;
            this.playBackFolderBtn.Click += new System.EventHandler(this.playBackFolderBtn_Click);
            // 
            // playBackFolderBox
            // 
            this.playBackFolderBox.Location = new System.Drawing.Point(156, 8);
            this.playBackFolderBox.Name = "playBackFolderBox";
            this.playBackFolderBox.Size = new System.Drawing.Size(228, 20);
            this.playBackFolderBox.TabIndex = 6;
            // 
            // playBackEnabledBox
            // 
            this.playBackEnabledBox.AutoSize = true;
            this.playBackEnabledBox.Location = new System.Drawing.Point(8, 10);
            this.playBackEnabledBox.Name = "playBackEnabledBox";
            this.playBackEnabledBox.Size = new System.Drawing.Size(65, 17);
            this.playBackEnabledBox.TabIndex = 5;
            this.playBackEnabledBox.Text = "Enabled";
            this.playBackEnabledBox.UseVisualStyleBackColor = true;
            this.playBackEnabledBox.CheckedChanged += new System.EventHandler(this.playBackEnabledBox_CheckedChanged);
            // 
            // playBackPrefGroup
            // 
            this.playBackPrefGroup.Controls.Add(this.newPlayBackFreq);
            this.playBackPrefGroup.Controls.Add(this.newPlayBackRun);
            this.playBackPrefGroup.Enabled = false;
            this.playBackPrefGroup.Location = new System.Drawing.Point(8, 33);
            this.playBackPrefGroup.Name = "playBackPrefGroup";
            this.playBackPrefGroup.Size = new System.Drawing.Size(223, 70);
            this.playBackPrefGroup.TabIndex = 4;
            this.playBackPrefGroup.TabStop = false;
            this.playBackPrefGroup.Text = "File Preference";
            // 
            // newPlayBackFreq
            // 
            this.newPlayBackFreq.AutoSize = true;
            this.newPlayBackFreq.Location = new System.Drawing.Point(11, 38);
            this.newPlayBackFreq.Name = "newPlayBackFreq";
            this.newPlayBackFreq.Size = new System.Drawing.Size(155, 17);
            this.newPlayBackFreq.TabIndex = 2;
            this.newPlayBackFreq.TabStop = true;
            this.newPlayBackFreq.Text = "New file for each frequency";
            this.newPlayBackFreq.UseVisualStyleBackColor = true;
            // 
            // newPlayBackRun
            // 
            this.newPlayBackRun.AutoSize = true;
            this.newPlayBackRun.Location = new System.Drawing.Point(11, 19);
            this.newPlayBackRun.Name = "newPlayBackRun";
            this.newPlayBackRun.Size = new System.Drawing.Size(123, 17);
            this.newPlayBackRun.TabIndex = 1;
            this.newPlayBackRun.TabStop = true;
            this.newPlayBackRun.Text = "New file for each run";
            this.newPlayBackRun.UseVisualStyleBackColor = true;
            // 
            // screenCaptureTab
            // 
            this.screenCaptureTab.Controls.Add(this.screenCaptureFolderBtn);
            this.screenCaptureTab.Controls.Add(this.screenFolderBox);
            this.screenCaptureTab.Location = new System.Drawing.Point(4, 40);
            this.screenCaptureTab.Name = "screenCaptureTab";
            this.screenCaptureTab.Padding = new System.Windows.Forms.Padding(3);
            this.screenCaptureTab.Size = new System.Drawing.Size(430, 189);
            this.screenCaptureTab.TabIndex = 9;
            this.screenCaptureTab.Text = "Screen Capture";
            this.screenCaptureTab.UseVisualStyleBackColor = true;
            // 
            // screenCaptureFolderBtn
            // 
            this.screenCaptureFolderBtn.Location = new System.Drawing.Point(13, 20);
            this.screenCaptureFolderBtn.Name = "screenCaptureFolderBtn";
            this.screenCaptureFolderBtn.Size = new System.Drawing.Size(48, 20);
            this.screenCaptureFolderBtn.TabIndex = 6;
            this.screenCaptureFolderBtn.Text = "Folder";
            this.screenCaptureFolderBtn.UseVisualStyleBackColor = true;
            this.screenCaptureFolderBtn.Click += new System.EventHandler(this.screenCaptureFolderBtn_Click);
            // 
            // screenFolderBox
            // 
            this.screenFolderBox.Location = new System.Drawing.Point(69, 20);
            this.screenFolderBox.Name = "screenFolderBox";
            this.screenFolderBox.Size = new System.Drawing.Size(228, 20);
            this.screenFolderBox.TabIndex = 5;
            // 
            // encryptionPage
            // 
            this.encryptionPage.Controls.Add(this.groupBox5);
            this.encryptionPage.Controls.Add(this.label22);
            this.encryptionPage.Controls.Add(this.keyLengthText);
            this.encryptionPage.Controls.Add(this.label21);
            this.encryptionPage.Controls.Add(this.keyBox);
            this.encryptionPage.Controls.Add(this.pswdChangeBtn);
            this.encryptionPage.Controls.Add(this.label20);
            this.encryptionPage.Controls.Add(this.passwordBox);
            this.encryptionPage.Location = new System.Drawing.Point(4, 40);
            this.encryptionPage.Name = "encryptionPage";
            this.encryptionPage.Padding = new System.Windows.Forms.Padding(3);
            this.encryptionPage.Size = new System.Drawing.Size(430, 189);
            this.encryptionPage.TabIndex = 8;
            this.encryptionPage.Text = "Encryption";
            this.encryptionPage.UseVisualStyleBackColor = true;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.noEncryptRadioButton);
            this.groupBox5.Controls.Add(this.DESRadioButton);
            this.groupBox5.Controls.Add(this.AESRadioButton);
            this.groupBox5.Location = new System.Drawing.Point(13, 43);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(218, 88);
            this.groupBox5.TabIndex = 8;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Encryption Method";
            this.groupBox5.Visible = false;
            // 
            // noEncryptRadioButton
            // 
            this.noEncryptRadioButton.AutoSize = true;
            this.noEncryptRadioButton.Location = new System.Drawing.Point(6, 15);
            this.noEncryptRadioButton.Name = "noEncryptRadioButton";
            this.noEncryptRadioButton.Size = new System.Drawing.Size(51, 17);
            this.noEncryptRadioButton.TabIndex = 2;
            this.noEncryptRadioButton.TabStop = true;
            this.noEncryptRadioButton.Text = "None";
            this.noEncryptRadioButton.UseVisualStyleBackColor = true;
            this.noEncryptRadioButton.Click += new System.EventHandler(this.noEncryptRadioButton_Click);
            // 
            // DESRadioButton
            // 
            this.DESRadioButton.AutoSize = true;
            this.DESRadioButton.Location = new System.Drawing.Point(6, 61);
            this.DESRadioButton.Name = "DESRadioButton";
            this.DESRadioButton.Size = new System.Drawing.Size(102, 17);
            this.DESRadioButton.TabIndex = 1;
            this.DESRadioButton.TabStop = true;
            this.DESRadioButton.Text = "DES (56 bit key)";
            this.DESRadioButton.UseVisualStyleBackColor = true;
            this.DESRadioButton.Click += new System.EventHandler(this.AESDESRadioButton_Click);
            // 
            // AESRadioButton
            // 
            this.AESRadioButton.AutoSize = true;
            this.AESRadioButton.Location = new System.Drawing.Point(6, 38);
            this.AESRadioButton.Name = "AESRadioButton";
            this.AESRadioButton.Size = new System.Drawing.Size(107, 17);
            this.AESRadioButton.TabIndex = 0;
            this.AESRadioButton.TabStop = true;
            this.AESRadioButton.Text = "AES (128 bit key)";
            this.AESRadioButton.UseVisualStyleBackColor = true;
            this.AESRadioButton.Click += new System.EventHandler(this.AESDESRadioButton_Click);
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(279, 157);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(57, 13);
            this.label22.TabIndex = 6;
            this.label22.Text = "characters";
            this.label22.Visible = false;
            // 
            // keyLengthText
            // 
            this.keyLengthText.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.keyLengthText.Location = new System.Drawing.Point(242, 153);
            this.keyLengthText.MaxValue = 16;
            this.keyLengthText.MinValue = 0;
            this.keyLengthText.Name = "keyLengthText";
            this.keyLengthText.ReadOnly = true;
            this.keyLengthText.Size = new System.Drawing.Size(32, 20);
            this.keyLengthText.TabIndex = 7;
            this.keyLengthText.Text = "0";
            this.keyLengthText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.keyLengthText.Value = 0;
            this.keyLengthText.Visible = false;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(11, 156);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(78, 13);
            this.label21.TabIndex = 4;
            this.label21.Text = "Encryption Key";
            this.label21.Visible = false;
            // 
            // keyBox
            // 
            this.keyBox.Location = new System.Drawing.Point(94, 153);
            this.keyBox.Name = "keyBox";
            this.keyBox.Size = new System.Drawing.Size(137, 20);
            this.keyBox.TabIndex = 3;
            this.keyBox.Visible = false;
            this.keyBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.keyBox_KeyUp);
            this.keyBox.Validating += new System.ComponentModel.CancelEventHandler(this.keyBox_Validating);
            // 
            // pswdChangeBtn
            // 
            this.pswdChangeBtn.Location = new System.Drawing.Point(252, 15);
            this.pswdChangeBtn.Name = "pswdChangeBtn";
            this.pswdChangeBtn.Size = new System.Drawing.Size(92, 23);
            this.pswdChangeBtn.TabIndex = 2;
            this.pswdChangeBtn.Text = "Change";
            this.pswdChangeBtn.UseVisualStyleBackColor = true;
            this.pswdChangeBtn.Click += new System.EventHandler(this.pswdChangeBtn_Click);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(10, 20);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(53, 13);
            this.label20.TabIndex = 1;
            this.label20.Text = "Password";
            // 
            // passwordBox
            // 
            this.passwordBox.Location = new System.Drawing.Point(94, 17);
            this.passwordBox.Name = "passwordBox";
            this.passwordBox.Size = new System.Drawing.Size(137, 20);
            this.passwordBox.TabIndex = 0;
            this.passwordBox.UseSystemPasswordChar = true;
            this.passwordBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.passwordBox_KeyUp);
            // 
            // scanTabpage
            // 
            this.scanTabpage.Controls.Add(this.scanLingerRadioButton);
            this.scanTabpage.Controls.Add(this.scanDwellRadioButton);
            this.scanTabpage.Controls.Add(this.label27);
            this.scanTabpage.Controls.Add(this.label26);
            this.scanTabpage.Controls.Add(this.label25);
            this.scanTabpage.Controls.Add(this.scanLingerTimeTextbox);
            this.scanTabpage.Controls.Add(this.scanDwellTimeTextbox);
            this.scanTabpage.Controls.Add(this.scanMonitorTimeTextbox);
            this.scanTabpage.Controls.Add(this.scanMonitorCheckbox);
            this.scanTabpage.Location = new System.Drawing.Point(4, 40);
            this.scanTabpage.Name = "scanTabpage";
            this.scanTabpage.Padding = new System.Windows.Forms.Padding(3);
            this.scanTabpage.Size = new System.Drawing.Size(430, 189);
            this.scanTabpage.TabIndex = 10;
            this.scanTabpage.Text = "Scan";
            this.scanTabpage.UseVisualStyleBackColor = true;
            // 
            // scanLingerRadioButton
            // 
            this.scanLingerRadioButton.AutoSize = true;
            this.scanLingerRadioButton.Location = new System.Drawing.Point(51, 99);
            this.scanLingerRadioButton.Name = "scanLingerRadioButton";
            this.scanLingerRadioButton.Size = new System.Drawing.Size(252, 17);
            this.scanLingerRadioButton.TabIndex = 11;
            this.scanLingerRadioButton.TabStop = true;
            this.scanLingerRadioButton.Text = "Time to linger on channel after signal disappears";
            this.scanLingerRadioButton.UseVisualStyleBackColor = true;
            this.scanLingerRadioButton.Click += new System.EventHandler(this.scanLingerRadioButton_Click);
            // 
            // scanDwellRadioButton
            // 
            this.scanDwellRadioButton.AutoSize = true;
            this.scanDwellRadioButton.Location = new System.Drawing.Point(51, 63);
            this.scanDwellRadioButton.Name = "scanDwellRadioButton";
            this.scanDwellRadioButton.Size = new System.Drawing.Size(256, 17);
            this.scanDwellRadioButton.TabIndex = 10;
            this.scanDwellRadioButton.TabStop = true;
            this.scanDwellRadioButton.Text = "Time to dwell on channel when receiving bearing";
            this.scanDwellRadioButton.UseVisualStyleBackColor = true;
            this.scanDwellRadioButton.Click += new System.EventHandler(this.scanDwellRadioButton_Click);
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(356, 101);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(12, 13);
            this.label27.TabIndex = 9;
            this.label27.Text = "s";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(362, 65);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(12, 13);
            this.label26.TabIndex = 8;
            this.label26.Text = "s";
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(304, 29);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(12, 13);
            this.label25.TabIndex = 7;
            this.label25.Text = "s";
            // 
            // scanLingerTimeTextbox
            // 
            this.scanLingerTimeTextbox.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.scanLingerTimeTextbox.Location = new System.Drawing.Point(304, 97);
            this.scanLingerTimeTextbox.MaxValue = 3600;
            this.scanLingerTimeTextbox.MinValue = 1;
            this.scanLingerTimeTextbox.Name = "scanLingerTimeTextbox";
            this.scanLingerTimeTextbox.Size = new System.Drawing.Size(45, 20);
            this.scanLingerTimeTextbox.TabIndex = 6;
            this.scanLingerTimeTextbox.Text = "0";
            this.scanLingerTimeTextbox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.scanLingerTimeTextbox.Value = 0;
            // 
            // scanDwellTimeTextbox
            // 
            this.scanDwellTimeTextbox.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.scanDwellTimeTextbox.Location = new System.Drawing.Point(309, 61);
            this.scanDwellTimeTextbox.MaxValue = 3600;
            this.scanDwellTimeTextbox.MinValue = 1;
            this.scanDwellTimeTextbox.Name = "scanDwellTimeTextbox";
            this.scanDwellTimeTextbox.Size = new System.Drawing.Size(45, 20);
            this.scanDwellTimeTextbox.TabIndex = 5;
            this.scanDwellTimeTextbox.Text = "0";
            this.scanDwellTimeTextbox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.scanDwellTimeTextbox.Value = 0;
            // 
            // scanMonitorTimeTextbox
            // 
            this.scanMonitorTimeTextbox.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.scanMonitorTimeTextbox.Location = new System.Drawing.Point(252, 25);
            this.scanMonitorTimeTextbox.MaxValue = 3600;
            this.scanMonitorTimeTextbox.MinValue = 1;
            this.scanMonitorTimeTextbox.Name = "scanMonitorTimeTextbox";
            this.scanMonitorTimeTextbox.Size = new System.Drawing.Size(45, 20);
            this.scanMonitorTimeTextbox.TabIndex = 4;
            this.scanMonitorTimeTextbox.Text = "0";
            this.scanMonitorTimeTextbox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.scanMonitorTimeTextbox.Value = 0;
            // 
            // scanMonitorCheckbox
            // 
            this.scanMonitorCheckbox.AutoSize = true;
            this.scanMonitorCheckbox.Location = new System.Drawing.Point(52, 27);
            this.scanMonitorCheckbox.Name = "scanMonitorCheckbox";
            this.scanMonitorCheckbox.Size = new System.Drawing.Size(197, 17);
            this.scanMonitorCheckbox.TabIndex = 0;
            this.scanMonitorCheckbox.Text = "Time to monitor channel during scan";
            this.scanMonitorCheckbox.UseVisualStyleBackColor = true;
            this.scanMonitorCheckbox.CheckedChanged += new System.EventHandler(this.scanMonitorCheckbox_CheckedChanged);
            // 
            // AlertSoundTabPage
            // 
            this.AlertSoundTabPage.Controls.Add(this.label30);
            this.AlertSoundTabPage.Controls.Add(this.label29);
            this.AlertSoundTabPage.Controls.Add(this.playSoundIntervalTextBox);
            this.AlertSoundTabPage.Controls.Add(this.label28);
            this.AlertSoundTabPage.Controls.Add(this.playSoundFileNameTextBox);
            this.AlertSoundTabPage.Controls.Add(this.playSoundFileButton);
            this.AlertSoundTabPage.Controls.Add(this.playSoundTimeoutTextBox);
            this.AlertSoundTabPage.Controls.Add(this.playSoundCheckBox);
            this.AlertSoundTabPage.Location = new System.Drawing.Point(4, 40);
            this.AlertSoundTabPage.Name = "AlertSoundTabPage";
            this.AlertSoundTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.AlertSoundTabPage.Size = new System.Drawing.Size(430, 189);
            this.AlertSoundTabPage.TabIndex = 11;
            this.AlertSoundTabPage.Text = "Alert Sounds";
            this.AlertSoundTabPage.UseVisualStyleBackColor = true;
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(46, 68);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(190, 13);
            this.label30.TabIndex = 8;
            this.label30.Text = "Interval to play sound after site is down";
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(285, 68);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(12, 13);
            this.label29.TabIndex = 7;
            this.label29.Text = "s";
            // 
            // playSoundIntervalTextBox
            // 
            this.playSoundIntervalTextBox.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.playSoundIntervalTextBox.Location = new System.Drawing.Point(238, 65);
            this.playSoundIntervalTextBox.MaxValue = 3600;
            this.playSoundIntervalTextBox.MinValue = 60;
            this.playSoundIntervalTextBox.Name = "playSoundIntervalTextBox";
            this.playSoundIntervalTextBox.Size = new System.Drawing.Size(41, 20);
            this.playSoundIntervalTextBox.TabIndex = 6;
            this.playSoundIntervalTextBox.Text = "60";
            this.playSoundIntervalTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.playSoundIntervalTextBox.Value = 60;
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(333, 35);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(12, 13);
            this.label28.TabIndex = 4;
            this.label28.Text = "s";
            // 
            // playSoundFileNameTextBox
            // 
            this.playSoundFileNameTextBox.Location = new System.Drawing.Point(93, 101);
            this.playSoundFileNameTextBox.Name = "playSoundFileNameTextBox";
            this.playSoundFileNameTextBox.Size = new System.Drawing.Size(315, 20);
            this.playSoundFileNameTextBox.TabIndex = 3;
            // 
            // playSoundFileButton
            // 
            this.playSoundFileButton.Location = new System.Drawing.Point(12, 100);
            this.playSoundFileButton.Name = "playSoundFileButton";
            this.playSoundFileButton.Size = new System.Drawing.Size(75, 23);
            this.playSoundFileButton.TabIndex = 2;
            this.playSoundFileButton.Text = "Sound File...";
            this.playSoundFileButton.UseVisualStyleBackColor = true;
            this.playSoundFileButton.Click += new System.EventHandler(this.playSoundFileButton_Click);
            // 
            // playSoundTimeoutTextBox
            // 
            this.playSoundTimeoutTextBox.IntMode = ((Galtebex.NumTextLibrary.IntText.INT_SIGN)(0));
            this.playSoundTimeoutTextBox.Location = new System.Drawing.Point(283, 33);
            this.playSoundTimeoutTextBox.MaxValue = 3600;
            this.playSoundTimeoutTextBox.MinValue = 60;
            this.playSoundTimeoutTextBox.Name = "playSoundTimeoutTextBox";
            this.playSoundTimeoutTextBox.Size = new System.Drawing.Size(41, 20);
            this.playSoundTimeoutTextBox.TabIndex = 1;
            this.playSoundTimeoutTextBox.Text = "60";
            this.playSoundTimeoutTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.playSoundTimeoutTextBox.Value = 60;
            // 
            // playSoundCheckBox
            // 
            this.playSoundCheckBox.AutoSize = true;
            this.playSoundCheckBox.Location = new System.Drawing.Point(28, 33);
            this.playSoundCheckBox.Name = "playSoundCheckBox";
            this.playSoundCheckBox.Size = new System.Drawing.Size(257, 17);
            this.playSoundCheckBox.TabIndex = 0;
            this.playSoundCheckBox.Text = "Play alert sound after an enabled site is down for ";
            this.playSoundCheckBox.UseVisualStyleBackColor = true;
            this.playSoundCheckBox.CheckedChanged += new System.EventHandler(this.playSoundCheckBox_CheckedChanged);
            // 
            // adminTabPage
            // 
            this.adminTabPage.Controls.Add(this.revertToDefaultBtn);
            this.adminTabPage.Controls.Add(this.adminLoggingOptionsCheckbox);
            this.adminTabPage.Controls.Add(this.adminAlertSoundOptonsCheckbox);
            this.adminTabPage.Controls.Add(this.adminScanOptionsCheckbox);
            this.adminTabPage.Controls.Add(this.adminRemoteOptionsCheckBox);
            this.adminTabPage.Controls.Add(this.adminDisplayOptionsCheckbox);
            this.adminTabPage.Controls.Add(this.adminTimeOptionsCheckbox);
            this.adminTabPage.Controls.Add(this.adminMapbuildCheckbox);
            this.adminTabPage.Controls.Add(this.adminCalibrateCheckbox);
            this.adminTabPage.Controls.Add(this.adminDFSettingCheckbox);
            this.adminTabPage.Controls.Add(this.adminChannelCheckbox);
            this.adminTabPage.Controls.Add(this.adminSiteCheckBox);
            this.adminTabPage.Controls.Add(this.adminEnableCheckbox);
            this.adminTabPage.Location = new System.Drawing.Point(4, 40);
            this.adminTabPage.Name = "adminTabPage";
            this.adminTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.adminTabPage.Size = new System.Drawing.Size(430, 189);
            this.adminTabPage.TabIndex = 12;
            this.adminTabPage.Text = "Administrator";
            this.adminTabPage.UseVisualStyleBackColor = true;
            // 
            // revertToDefaultBtn
            // 
            this.revertToDefaultBtn.Location = new System.Drawing.Point(121, 146);
            this.revertToDefaultBtn.Name = "revertToDefaultBtn";
            this.revertToDefaultBtn.Size = new System.Drawing.Size(189, 23);
            this.revertToDefaultBtn.TabIndex = 12;
            this.revertToDefaultBtn.Text = "Revert To Default Settings";
            this.revertToDefaultBtn.UseVisualStyleBackColor = true;
            this.revertToDefaultBtn.Click += new System.EventHandler(this.revertToDefaultBtn_Click);
            // 
            // adminLoggingOptionsCheckbox
            // 
            this.adminLoggingOptionsCheckbox.AutoSize = true;
            this.adminLoggingOptionsCheckbox.Enabled = false;
            this.adminLoggingOptionsCheckbox.Location = new System.Drawing.Point(161, 105);
            this.adminLoggingOptionsCheckbox.Name = "adminLoggingOptionsCheckbox";
            this.adminLoggingOptionsCheckbox.Size = new System.Drawing.Size(103, 17);
            this.adminLoggingOptionsCheckbox.TabIndex = 11;
            this.adminLoggingOptionsCheckbox.Tag = "128";
            this.adminLoggingOptionsCheckbox.Text = "Logging Options";
            this.adminLoggingOptionsCheckbox.UseVisualStyleBackColor = true;
            this.adminLoggingOptionsCheckbox.CheckedChanged += new System.EventHandler(this.adminSiteCheckBox_CheckedChanged);
            // 
            // adminAlertSoundOptonsCheckbox
            // 
            this.adminAlertSoundOptonsCheckbox.AutoSize = true;
            this.adminAlertSoundOptonsCheckbox.Enabled = false;
            this.adminAlertSoundOptonsCheckbox.Location = new System.Drawing.Point(303, 81);
            this.adminAlertSoundOptonsCheckbox.Name = "adminAlertSoundOptonsCheckbox";
            this.adminAlertSoundOptonsCheckbox.Size = new System.Drawing.Size(86, 17);
            this.adminAlertSoundOptonsCheckbox.TabIndex = 10;
            this.adminAlertSoundOptonsCheckbox.Tag = "1024";
            this.adminAlertSoundOptonsCheckbox.Text = "Alert Options";
            this.adminAlertSoundOptonsCheckbox.UseVisualStyleBackColor = true;
            this.adminAlertSoundOptonsCheckbox.CheckedChanged += new System.EventHandler(this.adminSiteCheckBox_CheckedChanged);
            // 
            // adminScanOptionsCheckbox
            // 
            this.adminScanOptionsCheckbox.AutoSize = true;
            this.adminScanOptionsCheckbox.Enabled = false;
            this.adminScanOptionsCheckbox.Location = new System.Drawing.Point(303, 35);
            this.adminScanOptionsCheckbox.Name = "adminScanOptionsCheckbox";
            this.adminScanOptionsCheckbox.Size = new System.Drawing.Size(90, 17);
            this.adminScanOptionsCheckbox.TabIndex = 9;
            this.adminScanOptionsCheckbox.Tag = "256";
            this.adminScanOptionsCheckbox.Text = "Scan Options";
            this.adminScanOptionsCheckbox.UseVisualStyleBackColor = true;
            this.adminScanOptionsCheckbox.CheckedChanged += new System.EventHandler(this.adminSiteCheckBox_CheckedChanged);
            // 
            // adminRemoteOptionsCheckBox
            // 
            this.adminRemoteOptionsCheckBox.AutoSize = true;
            this.adminRemoteOptionsCheckBox.Enabled = false;
            this.adminRemoteOptionsCheckBox.Location = new System.Drawing.Point(303, 58);
            this.adminRemoteOptionsCheckBox.Name = "adminRemoteOptionsCheckBox";
            this.adminRemoteOptionsCheckBox.Size = new System.Drawing.Size(102, 17);
            this.adminRemoteOptionsCheckBox.TabIndex = 8;
            this.adminRemoteOptionsCheckBox.Tag = "512";
            this.adminRemoteOptionsCheckBox.Text = "Remote Options";
            this.adminRemoteOptionsCheckBox.UseVisualStyleBackColor = true;
            this.adminRemoteOptionsCheckBox.CheckedChanged += new System.EventHandler(this.adminSiteCheckBox_CheckedChanged);
            // 
            // adminDisplayOptionsCheckbox
            // 
            this.adminDisplayOptionsCheckbox.AutoSize = true;
            this.adminDisplayOptionsCheckbox.Enabled = false;
            this.adminDisplayOptionsCheckbox.Location = new System.Drawing.Point(161, 81);
            this.adminDisplayOptionsCheckbox.Name = "adminDisplayOptionsCheckbox";
            this.adminDisplayOptionsCheckbox.Size = new System.Drawing.Size(99, 17);
            this.adminDisplayOptionsCheckbox.TabIndex = 7;
            this.adminDisplayOptionsCheckbox.Tag = "64";
            this.adminDisplayOptionsCheckbox.Text = "Display Options";
            this.adminDisplayOptionsCheckbox.UseVisualStyleBackColor = true;
            this.adminDisplayOptionsCheckbox.CheckedChanged += new System.EventHandler(this.adminSiteCheckBox_CheckedChanged);
            // 
            // adminTimeOptionsCheckbox
            // 
            this.adminTimeOptionsCheckbox.AutoSize = true;
            this.adminTimeOptionsCheckbox.Enabled = false;
            this.adminTimeOptionsCheckbox.Location = new System.Drawing.Point(161, 58);
            this.adminTimeOptionsCheckbox.Name = "adminTimeOptionsCheckbox";
            this.adminTimeOptionsCheckbox.Size = new System.Drawing.Size(88, 17);
            this.adminTimeOptionsCheckbox.TabIndex = 6;
            this.adminTimeOptionsCheckbox.Tag = "32";
            this.adminTimeOptionsCheckbox.Text = "Time Options";
            this.adminTimeOptionsCheckbox.UseVisualStyleBackColor = true;
            this.adminTimeOptionsCheckbox.CheckedChanged += new System.EventHandler(this.adminSiteCheckBox_CheckedChanged);
            // 
            // adminMapbuildCheckbox
            // 
            this.adminMapbuildCheckbox.AutoSize = true;
            this.adminMapbuildCheckbox.Enabled = false;
            this.adminMapbuildCheckbox.Location = new System.Drawing.Point(22, 104);
            this.adminMapbuildCheckbox.Name = "adminMapbuildCheckbox";
            this.adminMapbuildCheckbox.Size = new System.Drawing.Size(137, 17);
            this.adminMapbuildCheckbox.TabIndex = 5;
            this.adminMapbuildCheckbox.Tag = "8";
            this.adminMapbuildCheckbox.Text = "Map Menu Modification";
            this.adminMapbuildCheckbox.UseVisualStyleBackColor = true;
            this.adminMapbuildCheckbox.CheckedChanged += new System.EventHandler(this.adminSiteCheckBox_CheckedChanged);
            // 
            // adminCalibrateCheckbox
            // 
            this.adminCalibrateCheckbox.AutoSize = true;
            this.adminCalibrateCheckbox.Enabled = false;
            this.adminCalibrateCheckbox.Location = new System.Drawing.Point(161, 35);
            this.adminCalibrateCheckbox.Name = "adminCalibrateCheckbox";
            this.adminCalibrateCheckbox.Size = new System.Drawing.Size(96, 17);
            this.adminCalibrateCheckbox.TabIndex = 4;
            this.adminCalibrateCheckbox.Tag = "16";
            this.adminCalibrateCheckbox.Text = "Site Calibration";
            this.adminCalibrateCheckbox.UseVisualStyleBackColor = true;
            this.adminCalibrateCheckbox.CheckedChanged += new System.EventHandler(this.adminSiteCheckBox_CheckedChanged);
            // 
            // adminDFSettingCheckbox
            // 
            this.adminDFSettingCheckbox.AutoSize = true;
            this.adminDFSettingCheckbox.Enabled = false;
            this.adminDFSettingCheckbox.Location = new System.Drawing.Point(22, 81);
            this.adminDFSettingCheckbox.Name = "adminDFSettingCheckbox";
            this.adminDFSettingCheckbox.Size = new System.Drawing.Size(81, 17);
            this.adminDFSettingCheckbox.TabIndex = 3;
            this.adminDFSettingCheckbox.Tag = "4";
            this.adminDFSettingCheckbox.Text = "DF Settings";
            this.adminDFSettingCheckbox.UseVisualStyleBackColor = true;
            this.adminDFSettingCheckbox.CheckedChanged += new System.EventHandler(this.adminSiteCheckBox_CheckedChanged);
            // 
            // adminChannelCheckbox
            // 
            this.adminChannelCheckbox.AutoSize = true;
            this.adminChannelCheckbox.Enabled = false;
            this.adminChannelCheckbox.Location = new System.Drawing.Point(22, 58);
            this.adminChannelCheckbox.Name = "adminChannelCheckbox";
            this.adminChannelCheckbox.Size = new System.Drawing.Size(100, 17);
            this.adminChannelCheckbox.TabIndex = 2;
            this.adminChannelCheckbox.Tag = "2";
            this.adminChannelCheckbox.Text = "Channel Editing";
            this.adminChannelCheckbox.UseVisualStyleBackColor = true;
            this.adminChannelCheckbox.CheckedChanged += new System.EventHandler(this.adminSiteCheckBox_CheckedChanged);
            // 
            // adminSiteCheckBox
            // 
            this.adminSiteCheckBox.AutoSize = true;
            this.adminSiteCheckBox.Enabled = false;
            this.adminSiteCheckBox.Location = new System.Drawing.Point(22, 35);
            this.adminSiteCheckBox.Name = "adminSiteCheckBox";
            this.adminSiteCheckBox.Size = new System.Drawing.Size(79, 17);
            this.adminSiteCheckBox.TabIndex = 1;
            this.adminSiteCheckBox.Tag = "1";
            this.adminSiteCheckBox.Text = "Site Editing";
            this.adminSiteCheckBox.UseVisualStyleBackColor = true;
            this.adminSiteCheckBox.CheckedChanged += new System.EventHandler(this.adminSiteCheckBox_CheckedChanged);
            // 
            // adminEnableCheckbox
            // 
            this.adminEnableCheckbox.AutoSize = true;
            this.adminEnableCheckbox.Location = new System.Drawing.Point(10, 11);
            this.adminEnableCheckbox.Name = "adminEnableCheckbox";
            this.adminEnableCheckbox.Size = new System.Drawing.Size(122, 17);
            this.adminEnableCheckbox.TabIndex = 0;
            this.adminEnableCheckbox.Text = "Enable Administrator";
            this.adminEnableCheckbox.UseVisualStyleBackColor = true;
            this.adminEnableCheckbox.CheckedChanged += new System.EventHandler(this.adminEnableCheckbox_CheckedChanged);
            // 
            // OkBtn
            // 
            this.OkBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkBtn.Location = new System.Drawing.Point(88, 251);
            this.OkBtn.Name = "OkBtn";
            this.OkBtn.Size = new System.Drawing.Size(75, 23);
            this.OkBtn.TabIndex = 1;
            this.OkBtn.Text = "OK";
            this.OkBtn.UseVisualStyleBackColor = true;
            this.OkBtn.Click += new System.EventHandler(this.OkBtn_Click);
            // 
            // CancelBtn
            // 
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Location = new System.Drawing.Point(184, 251);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.CancelBtn.TabIndex = 2;
            this.CancelBtn.Text = "Cancel";
            this.CancelBtn.UseVisualStyleBackColor = true;
            // 
            // ApplyBtn
            // 
            this.ApplyBtn.Location = new System.Drawing.Point(280, 251);
            this.ApplyBtn.Name = "ApplyBtn";
            this.ApplyBtn.Size = new System.Drawing.Size(75, 23);
            this.ApplyBtn.TabIndex = 3;
            this.ApplyBtn.Text = "Apply";
            this.ApplyBtn.UseVisualStyleBackColor = true;
            this.ApplyBtn.Click += new System.EventHandler(this.ApplyBtn_Click);
            // 
            // soundFileDialog
            // 
            this.soundFileDialog.Filter = "wav|*.wav";
            this.soundFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.soundFileDialog_FileOk);
            // 
            // OptionsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(438, 286);
            this.Controls.Add(this.ApplyBtn);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.OkBtn);
            this.Controls.Add(tabControl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Options";
            this.Load += new System.EventHandler(this.OptionsDialog_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OptionsDialog_FormClosing);
            tabControl.ResumeLayout(false);
            this.mobileTabPage.ResumeLayout(false);
            this.mobileTabPage.PerformLayout();
            this.autoScrollOptionsGroupBox.ResumeLayout(false);
            this.autoScrollOptionsGroupBox.PerformLayout();
            this.receiverGroupBox.ResumeLayout(false);
            this.receiverGroupBox.PerformLayout();
            this.TimeSettingsPage.ResumeLayout(false);
            this.TimeSettingsPage.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.DisplayTabPage.ResumeLayout(false);
            this.DisplayTabPage.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.siteColorTabpage.ResumeLayout(false);
            this.siteColorTabpage.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.radioModemTabPage.ResumeLayout(false);
            this.radioModemTabPage.PerformLayout();
            this.remotesTabPage.ResumeLayout(false);
            this.remotesTabPage.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.slaveTabPage.ResumeLayout(false);
            this.slaveTabPage.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.loggingTabPage.ResumeLayout(false);
            this.loggingTabPage.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.filePrefGroup.ResumeLayout(false);
            this.filePrefGroup.PerformLayout();
            this.playbackTabPage.ResumeLayout(false);
            this.playbackTabPage.PerformLayout();
            this.playBackPrefGroup.ResumeLayout(false);
            this.playBackPrefGroup.PerformLayout();
            this.screenCaptureTab.ResumeLayout(false);
            this.screenCaptureTab.PerformLayout();
            this.encryptionPage.ResumeLayout(false);
            this.encryptionPage.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.scanTabpage.ResumeLayout(false);
            this.scanTabpage.PerformLayout();
            this.AlertSoundTabPage.ResumeLayout(false);
            this.AlertSoundTabPage.PerformLayout();
            this.adminTabPage.ResumeLayout(false);
            this.adminTabPage.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
