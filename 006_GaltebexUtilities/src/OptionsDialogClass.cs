/*
 * Declares the controls of a Windows Forms options dialog, the setting values it works with, and
 * the cleanup that runs when the form is disposed. There are two kinds of state. Instance fields
 * point at this dialog's own tab pages, buttons, text boxes, combo boxes and numeric entry boxes.
 * Static fields hold setting values that belong to the type, so every dialog object shares them
 * and code can read them before any dialog exists. A value written while one dialog is open is
 * still there for the next one. The class is partial, so other declarations of OptionsDialog share
 * all of these fields; Dispose is the only method declared here.
 */
namespace Galtebex.Utilities
{
    public partial class OptionsDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// This is a compile-time constant, so its value 10 is built into each place that reads it.
        /// Code in another assembly keeps the old value until it is rebuilt. It also sets the
        /// length of mobileSiteColorIndices, so the valid indices there are 0 through 9. Ten
        /// numbered ColorComboBox fields, colorComboBox1 to colorComboBox10, are declared below.
        /// Changing this constant does not add or remove any of them.
        /// </summary>
        public const int maxMobileSites = 10;

        /// <summary>
        /// Dispose checks this container for null before disposing it, so the form can be disposed
        /// even if nothing was ever assigned here.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Each TabPage field is an instance field, so two dialogs open at once each hold their own
        /// pages; only the static fields further down are shared between them.
        /// </summary>
        private System.Windows.Forms.TabPage TimeSettingsPage;

        private System.Windows.Forms.Button OkBtn;

        private System.Windows.Forms.Button CancelBtn;

        private System.Windows.Forms.Button ApplyBtn;

        private System.Windows.Forms.Label label4;

        private Galtebex.NumTextLibrary.IntText PollTimeText;

        private System.Windows.Forms.Label label5;

        private Galtebex.NumTextLibrary.IntText DFWaitTimeText;

        private System.Windows.Forms.Label label6;

        private Galtebex.NumTextLibrary.IntText RXWaitTimeText;

        private System.Windows.Forms.Label label7;

        private Galtebex.NumTextLibrary.IntText IPWaitTime;

        private System.Windows.Forms.TabPage DisplayTabPage;

        private System.Windows.Forms.GroupBox groupBox1;

        /// <summary>
        /// A RadioButton clears its siblings only when they share one parent container, so this
        /// button and DegMinBtn exclude each other only if they are placed in the same group.
        /// </summary>
        private System.Windows.Forms.RadioButton DegMinSecBtn;

        private System.Windows.Forms.RadioButton DegMinBtn;

        private Galtebex.NumTextLibrary.IntText BleedTime;

        private Galtebex.NumTextLibrary.IntText NPosToDisplay;

        private Galtebex.NumTextLibrary.IntText NBearToDisplay;

        private System.Windows.Forms.Label label8;

        private System.Windows.Forms.Label label9;

        private System.Windows.Forms.Label label10;

        private System.Windows.Forms.Button estimateColorBtn;

        /// <summary>
        /// A ColorDialog is a component, not a control, so the Controls collection never holds it;
        /// see Dispose below for how such components get freed.
        /// </summary>
        private System.Windows.Forms.ColorDialog estimateColorDialog;

        private System.Windows.Forms.Button updateColorBtn;

        private System.Windows.Forms.GroupBox groupBox2;

        private System.Windows.Forms.TabPage radioModemTabPage;

        private System.Windows.Forms.ComboBox comPortBox;

        private System.Windows.Forms.CheckBox rmEnabledBox;

        private System.Windows.Forms.Label label3;

        private Galtebex.NumTextLibrary.IntText rmPollingIntervalText;

        private System.Windows.Forms.Label label11;

        private Galtebex.NumTextLibrary.IntText rmSlotTimeText;

        private System.Windows.Forms.TabPage remotesTabPage;

        private System.Windows.Forms.GroupBox groupBox3;

        private System.Windows.Forms.CheckBox RemoteTCPIPEnable;

        private Galtebex.NumTextLibrary.IntText RemoteIPPort;

        private System.Windows.Forms.Label label12;

        private System.Windows.Forms.Label label13;

        /// <summary>
        /// Four ComboBox and CheckBox pairs are declared from here, numbered 1 to 4, with each
        /// number used once for each kind. A fifth remote port would need a new pair of fields, not
        /// just a new list entry.
        /// </summary>
        private System.Windows.Forms.ComboBox remCOM1;

        private System.Windows.Forms.CheckBox enableRemCOM1;

        private System.Windows.Forms.ComboBox remCOM4;

        private System.Windows.Forms.CheckBox enableRemCOM4;

        private System.Windows.Forms.ComboBox remCOM3;

        private System.Windows.Forms.CheckBox enableRemCOM3;

        private System.Windows.Forms.ComboBox remCOM2;

        private System.Windows.Forms.CheckBox enableRemCOM2;

        private System.Windows.Forms.TabPage loggingTabPage;

        private System.Windows.Forms.CheckBox loggingEnableBox;

        private System.Windows.Forms.GroupBox filePrefGroup;

        /// <summary>
        /// Three log-file radio buttons are declared here, against two for playback further down.
        /// Both choices are stored as the same LogFileTypePref type, in logFileType and
        /// playBackFileType.
        /// </summary>
        private System.Windows.Forms.RadioButton newFileFreqBtn;

        private System.Windows.Forms.RadioButton newFileRunBtn;

        private System.Windows.Forms.RadioButton newFileDayBtn;

        private System.Windows.Forms.Button logFolderBtn;

        private System.Windows.Forms.TextBox logFolderBox;

        private System.Windows.Forms.TabPage playbackTabPage;

        private System.Windows.Forms.Button playBackFolderBtn;

        private System.Windows.Forms.TextBox playBackFolderBox;

        private System.Windows.Forms.CheckBox playBackEnabledBox;

        private System.Windows.Forms.GroupBox playBackPrefGroup;

        private System.Windows.Forms.RadioButton newPlayBackFreq;

        private System.Windows.Forms.RadioButton newPlayBackRun;

        private System.Windows.Forms.Label label18;

        private Galtebex.NumTextLibrary.IntText remoteTimeoutText;

        private System.Windows.Forms.Label label17;

        private System.Windows.Forms.Label label16;

        private System.Windows.Forms.Label label15;

        private System.Windows.Forms.Label label14;

        private System.Windows.Forms.Label label19;

        private System.Windows.Forms.TabPage slaveTabPage;

        private System.Windows.Forms.GroupBox groupBox4;

        private System.Windows.Forms.RadioButton slavePhoneBtn;

        private System.Windows.Forms.RadioButton slaveTcpBtn;

        private System.Windows.Forms.RadioButton slaveRadioModemBtn;

        private System.Windows.Forms.Label slaveComPortLabel;

        private System.Windows.Forms.ComboBox slaveComPortBox;

        private System.Windows.Forms.CheckBox slaveSelectCheckBox;

        private Galtebex.NumTextLibrary.IntText slaveIPPortBox;

        private System.Windows.Forms.TextBox slaveIPAddressBox;

        private System.Windows.Forms.Label slaveIPPortLabel;

        private System.Windows.Forms.Label slavePhoneNumberLabel;

        private System.Windows.Forms.TextBox slavePhoneText;

        private System.Windows.Forms.TextBox slaveModemSetup;

        private System.Windows.Forms.Label slaveModemSetupLabel;

        private System.Windows.Forms.RadioButton slaveSerialBtn;

        private System.Windows.Forms.TabPage encryptionPage;

        private System.Windows.Forms.TextBox passwordBox;

        private System.Windows.Forms.Label label20;

        private System.Windows.Forms.Label label21;

        private System.Windows.Forms.TextBox keyBox;

        private System.Windows.Forms.Button pswdChangeBtn;

        private Galtebex.NumTextLibrary.IntText keyLengthText;

        private System.Windows.Forms.Label label22;

        private System.Windows.Forms.Button vsiteColorBtn;

        private System.Windows.Forms.Label label23;

        private System.Windows.Forms.TextBox slaveNameBox;

        private System.Windows.Forms.TabPage screenCaptureTab;

        private System.Windows.Forms.Button screenCaptureFolderBtn;

        private System.Windows.Forms.TextBox screenFolderBox;

        private System.Windows.Forms.Label label24;

        private System.Windows.Forms.ComboBox radioModemFreqComboBox;

        private System.Windows.Forms.Label label1;

        private System.Windows.Forms.Label label2;

        private Galtebex.NumTextLibrary.IntText HoldTimeTextBox;

        private System.Windows.Forms.CheckBox holdBearingCheckBox;

        private System.Windows.Forms.CheckBox showMGRSCheckbox;

        private System.Windows.Forms.CheckBox allowRemoteFreqSettingCheckBox;

        private System.Windows.Forms.TabPage scanTabpage;

        private System.Windows.Forms.CheckBox scanMonitorCheckbox;

        private System.Windows.Forms.TabPage AlertSoundTabPage;

        private System.Windows.Forms.TabPage adminTabPage;

        private System.Windows.Forms.Label label27;

        private System.Windows.Forms.Label label26;

        private System.Windows.Forms.Label label25;

        private Galtebex.NumTextLibrary.IntText scanLingerTimeTextbox;

        private Galtebex.NumTextLibrary.IntText scanDwellTimeTextbox;

        private Galtebex.NumTextLibrary.IntText scanMonitorTimeTextbox;

        private System.Windows.Forms.RadioButton scanLingerRadioButton;

        private System.Windows.Forms.RadioButton scanDwellRadioButton;

        private Galtebex.NumTextLibrary.IntText playSoundTimeoutTextBox;

        private System.Windows.Forms.CheckBox playSoundCheckBox;

        private System.Windows.Forms.Label label28;

        private System.Windows.Forms.TextBox playSoundFileNameTextBox;

        private System.Windows.Forms.Button playSoundFileButton;

        private System.Windows.Forms.Label label30;

        private System.Windows.Forms.Label label29;

        private Galtebex.NumTextLibrary.IntText playSoundIntervalTextBox;

        /// <summary>
        /// Like estimateColorDialog, this is a component rather than a control, so base.Dispose
        /// does not reach it through the Controls collection.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog soundFileDialog;

        private System.Windows.Forms.Label label32;

        private Galtebex.NumTextLibrary.IntText priorityChannelTimeTextBox;

        private System.Windows.Forms.Label label31;

        /// <summary>
        /// Twelve admin check boxes are declared from here down to adminRemoteOptionsCheckBox.
        /// Their names are used as they stand, including adminAlertSoundOptonsCheckbox, so searches
        /// for them must match that spelling.
        /// </summary>
        private System.Windows.Forms.CheckBox adminMapbuildCheckbox;

        private System.Windows.Forms.CheckBox adminCalibrateCheckbox;

        private System.Windows.Forms.CheckBox adminDFSettingCheckbox;

        private System.Windows.Forms.CheckBox adminChannelCheckbox;

        private System.Windows.Forms.CheckBox adminSiteCheckBox;

        private System.Windows.Forms.CheckBox adminEnableCheckbox;

        private System.Windows.Forms.CheckBox adminTimeOptionsCheckbox;

        private System.Windows.Forms.CheckBox adminDisplayOptionsCheckbox;

        private System.Windows.Forms.CheckBox adminLoggingOptionsCheckbox;

        private System.Windows.Forms.CheckBox adminAlertSoundOptonsCheckbox;

        private System.Windows.Forms.CheckBox adminScanOptionsCheckbox;

        private System.Windows.Forms.CheckBox adminRemoteOptionsCheckBox;

        private System.Windows.Forms.RadioButton slaveIPRadioButton;

        private System.Windows.Forms.TextBox slaveURLTextBox;

        private System.Windows.Forms.RadioButton slaveURLRadioButton;

        private System.Windows.Forms.Label label33;

        private Galtebex.NumTextLibrary.IntText networkMonitoringPortText;

        private System.Windows.Forms.CheckBox networkMonitoringCheckBox;

        private System.Windows.Forms.Label label34;

        private System.Windows.Forms.TextBox networkNameTextBox;

        private Galtebex.NumTextLibrary.IntText mobileIDText;

        private System.Windows.Forms.TabPage mobileTabPage;

        private System.Windows.Forms.GroupBox receiverGroupBox;

        private System.Windows.Forms.RadioButton icomRadioButton;

        private System.Windows.Forms.ComboBox icomAddrComboBox;

        private System.Windows.Forms.Label icomAddrLabel;

        private System.Windows.Forms.RadioButton pcr1500Button;

        private System.Windows.Forms.RadioButton aor8600Button;

        private System.Windows.Forms.RadioButton aor5000Button;

        private System.Windows.Forms.GroupBox autoScrollOptionsGroupBox;

        private System.Windows.Forms.RadioButton keepSourceCenteredMapButton;

        private System.Windows.Forms.RadioButton activeLocCenteredButton;

        private System.Windows.Forms.RadioButton keepEstSourceOnMap;

        private System.Windows.Forms.RadioButton keepActiveOnMapButton;

        private System.Windows.Forms.CheckBox disableCompassCheckbox;

        private System.Windows.Forms.CheckBox centerBearingDispalyCheckbox;

        private System.Windows.Forms.TabPage siteColorTabpage;

        /// <summary>
        /// The numbered colorComboBox fields run from 1 to 10, one for each of the maxMobileSites
        /// slots. fixedSitecolorComboBox and beaconColorComboBox are separate from that count.
        /// </summary>
        private Galtebex.ZenmeLia.ColorComboBox colorComboBox1;

        private System.Windows.Forms.GroupBox groupBox7;

        private System.Windows.Forms.Label label37;

        private Galtebex.ZenmeLia.ColorComboBox colorComboBox3;

        private System.Windows.Forms.Label label36;

        private Galtebex.ZenmeLia.ColorComboBox colorComboBox2;

        private System.Windows.Forms.Label label35;

        private System.Windows.Forms.ComboBox siteSizeComboBox;

        private System.Windows.Forms.Label label46;

        private System.Windows.Forms.Label label45;

        private Galtebex.ZenmeLia.ColorComboBox fixedSitecolorComboBox;

        private Galtebex.ZenmeLia.ColorComboBox beaconColorComboBox;

        private System.Windows.Forms.Label label40;

        private Galtebex.ZenmeLia.ColorComboBox colorComboBox10;

        private System.Windows.Forms.Label label41;

        private Galtebex.ZenmeLia.ColorComboBox colorComboBox9;

        private System.Windows.Forms.Label label42;

        private Galtebex.ZenmeLia.ColorComboBox colorComboBox8;

        private System.Windows.Forms.Label label43;

        private Galtebex.ZenmeLia.ColorComboBox colorComboBox7;

        private System.Windows.Forms.Label label44;

        private Galtebex.ZenmeLia.ColorComboBox colorComboBox6;

        private System.Windows.Forms.Label label39;

        private Galtebex.ZenmeLia.ColorComboBox colorComboBox5;

        private System.Windows.Forms.Label label38;

        private Galtebex.ZenmeLia.ColorComboBox colorComboBox4;

        private System.Windows.Forms.Label label47;

        private System.Windows.Forms.ComboBox mobileCOMPortComboBox;

        private System.Windows.Forms.Label mobileComPortLabel;

        private System.Windows.Forms.CheckBox enableAutoScrollCheckBox;

        private System.Windows.Forms.CheckBox googleEarthEnabledCheckBox;

        private System.Windows.Forms.Label label49;

        private System.Windows.Forms.Label label50;

        private Galtebex.NumTextLibrary.IntText ipConnectTimeBox;

        private System.Windows.Forms.ComboBox mgrsPrecisionComboBox;

        private System.Windows.Forms.Label label51;

        private Galtebex.NumTextLibrary.IntText remoteUDPPort;

        private System.Windows.Forms.CheckBox remoteUDPCheckBox;

        private System.Windows.Forms.RadioButton slaveUDPBtn;

        private System.Windows.Forms.Label label52;

        private Galtebex.NumTextLibrary.IntText remoteAudioMonitoringPort;

        private System.Windows.Forms.CheckBox remoteAudioMonitoring;

        private System.Windows.Forms.Button revertToDefaultBtn;

        private System.Windows.Forms.Panel panel1;

        private System.Windows.Forms.CheckBox logTextMessagesCheckBox;

        private System.Windows.Forms.CheckBox logPositionEstimatesCheckBox;

        private System.Windows.Forms.CheckBox logBearingsCheckBox;

        private System.Windows.Forms.GroupBox groupBox5;

        private System.Windows.Forms.RadioButton DESRadioButton;

        private System.Windows.Forms.RadioButton AESRadioButton;

        private System.Windows.Forms.RadioButton noEncryptRadioButton;

        private System.Windows.Forms.Label label53;

        private Galtebex.NumTextLibrary.IntText averageEstimateHoldTimeTextBox;

        private System.Windows.Forms.CheckBox holdAveragePositionCheckBox;

        private System.Windows.Forms.Button averageColorButton;

        private System.Windows.Forms.GroupBox groupBox6;

        private System.Windows.Forms.Panel panel3;

        private System.Windows.Forms.RadioButton twentyFourHourRadioButton;

        private System.Windows.Forms.RadioButton twelveHourRadioButton;

        private System.Windows.Forms.Panel panel2;

        private System.Windows.Forms.RadioButton utcRadioButton;

        private System.Windows.Forms.RadioButton localTimeRadioButton;

        private System.Windows.Forms.Label gpsSerialPortLabel;

        private System.Windows.Forms.ComboBox gpsSerialPortComboBox;

        private System.Windows.Forms.CheckBox useGPSCheckBox;

        private System.Windows.Forms.RadioButton otherRXRadioButton;

        private Galtebex.NumTextLibrary.IPText ipAddressText;

        private System.Windows.Forms.Label ipPortLabel;

        private Galtebex.NumTextLibrary.IntText ipPortText;

        private System.Windows.Forms.RadioButton sr2200RadioButton;

        /// <summary>
        /// This delegate is static, so a single handler is shared by all dialogs. While the field
        /// refers to a handler built on an instance method, the object behind it cannot be garbage
        /// collected.
        /// </summary>
        private static System.EventHandler cachedEventHandler;

        /// <summary>
        /// Until assigned, the static value fields below keep their runtime defaults: 0 for int,
        /// 0.0 for double, false for bool, and the zero value for enums and structs. They are not
        /// read from anywhere when the type loads.
        /// </summary>
        private static int pollingInterval;

        private static int ipResponseTime;

        private static int ipConnectTime;

        private static int polledDFResponseTime;

        private static int polledRXResponseTime;

        /// <summary>
        /// An enum field starts as the member whose value is 0, or as plain 0 if the enum has no
        /// such member. Code that switches on timeZone should therefore handle that starting value.
        /// </summary>
        private static OptionsDialog.TimeZoneEnum timeZone;

        /// <summary>
        /// Same rule as timeZone: until assigned, timeFormat holds the TimeFormatEnum value 0.
        /// </summary>
        private static OptionsDialog.TimeFormatEnum timeFormat;

        private static int numberOfBearingLinesToDisplay;

        private static int numberOfEstimatedPositionsToDisplay;

        private static int mobileBleedTime;

        /// <summary>
        /// A bool setting that starts false. The selected state of DegMinBtn or DegMinSecBtn is not
        /// tied to it by anything declared here.
        /// </summary>
        private static bool displayMinutes;

        private static int systemSyncTime;

        /// <summary>
        /// A System.Drawing.Color field defaults to Color.Empty, which has all ARGB components 0
        /// and IsEmpty true. This applies to each of the three estimate colors and to
        /// virtualSiteColor until they are assigned.
        /// </summary>
        private static System.Drawing.Color estimateColor;

        private static System.Drawing.Color updatedEstimateColor;

        private static System.Drawing.Color averageEstimateColor;

        private static int localBlankingTimerInterval;

        /// <summary>
        /// A double setting that starts at 0.0. networkFrequency and lastFrequency below start at
        /// the same value.
        /// </summary>
        private static double radioModemFrequency;

        private static string radioModemCOMPort;

        private static bool radioModemEnabled;

        private static int radioModemPollingInterval;

        private static int radioModemSlotTime;

        /// <summary>
        /// Starts empty, as do availableCOMPorts, missionFileName and mobileSiteColorIndices, because
        /// callers read them before LoadOptions runs. The other static reference fields stay null
        /// until assigned.
        /// </summary>
        private static System.Collections.Generic.List<string> remoteEnabledCOMPorts = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Static field initializers run in the order they are written, the first time the type is
        /// used. This list and the others are created before any static method or dialog
        /// constructor can read them.
        /// </summary>
        private static System.Collections.Generic.List<string> availableCOMPorts = new System.Collections.Generic.List<string>();

        private static bool remoteIPServerEnabled;

        private static bool tcpServerEnabled;

        private static int tcpServerPort;

        private static bool udpServerEnabled;

        private static int udpServerPort;

        private static bool dataCollectionRunning;

        private static double networkFrequency;

        private static double lastFrequency;

        private static bool loggingEnabled;

        private static bool bearingLoggingEnabled;

        private static bool positionLoggingEnabled;

        private static bool textMessageLoggingEnabled;

        /// <summary>
        /// logFileType and playBackFileType share the LogFileTypePref type, so a value from one can
        /// be assigned to the other directly.
        /// </summary>
        private static OptionsDialog.LogFileTypePref logFileType;

        private static string logFileFolder;

        private static string errorFileFolder;

        private static string playBackFileFolder;

        private static bool playBackEnabled;

        private static OptionsDialog.LogFileTypePref playBackFileType;

        private static int remoteTimeOut;

        private static OptionsDialog.SlaveConnectionType slaveConnectionType;

        private static bool slaveConnectionEnabled;

        private static string slaveCOMPort;

        private static string slaveIPAddress;

        private static int slaveIPPort;

        private static bool slaveURLEnabled;

        private static string slaveURL;

        private static string slavePhoneNumber;

        private static string slaveSetupString;

        /// <summary>
        /// An instance field, unlike the static settings around it. Each new dialog starts with
        /// false here, whatever an earlier dialog set.
        /// </summary>
        private bool suppressMessages;

        private static System.Drawing.Color virtualSiteColor;

        private static string slaveName;

        private static string screenCaptureFileFolder;

        private static string missionFileFolder;

        private static string missionFileName = "";

        /// <summary>
        /// A single static IniFile reference shared by all dialogs. It is null until assigned, so
        /// reads of it must come after that.
        /// </summary>
        private static IniFile currentIniFile;

        /// <summary>
        /// A TimeSpan field starts as TimeSpan.Zero, a length of 0 ticks. averageEstimateHoldTime
        /// below starts the same way.
        /// </summary>
        private static System.TimeSpan bearingHoldTime;

        private static bool holdBearing;

        private static bool holdAverageEstimate;

        private static System.TimeSpan averageEstimateHoldTime;

        private static bool showMGRS;

        private static int mgrsPrecision;

        /// <summary>
        /// Because this is static, a tab index stored by one dialog is still there when the next
        /// dialog is created.
        /// </summary>
        private static OptionsDialog.TabPageNum currentlySelectedTabIndex;

        private static bool allowRemoteFrequencySetting;

        private static int scanMonitorTime;

        private static int scanDwellTime;

        private static int scanLingerTime;

        private static bool scanEnabled;

        private static bool scanDwellEnabled;

        private static int playSoundTimeout;

        private static int playSoundInterval;

        private static string playSoundFilename;

        private static bool playSoundEnabled;

        private static int priorityChannelTime;

        private static bool adminOptionEnabled;

        private static OptionsDialog.AdministratorOptions adminOptions;

        private static bool networkMonitoringEnabled;

        private static int networkIPPort;

        /// <summary>
        /// An instance flag, so it starts false for every new dialog. A password entered in an
        /// earlier dialog does not carry over through this field.
        /// </summary>
        private bool passwordEntered;

        private static bool configuredAsMobile;

        /// <summary>
        /// This array and mobileSiteColors have no initializer. Reading Length or indexing either
        /// one before it is assigned throws NullReferenceException.
        /// </summary>
        private static System.Drawing.Color[] mobileAvailableColors;

        private static System.Drawing.Color[] mobileSiteColors;

        /// <summary>
        /// This gives an int array of length 10, every entry 0. Index 10 or higher throws
        /// IndexOutOfRangeException. A const can be used in this initializer wherever it appears,
        /// because it has no run-time initialization order.
        /// </summary>
        private static int[] mobileSiteColorIndices = new int[maxMobileSites];

        private static int mobileBeaconColorIndex;

        private static int mobileFixedSiteColorIndex;

        private static int mobileSiteSize;

        private static int mobileReceiver;

        private static int mobileICOMReceiverID;

        private static bool compassDisabled;

        private static bool centerBearingDisplayOnSite;

        private static int bearingDisplayBrightness;

        /// <summary>
        /// A Point field starts at (0, 0). bearingDisplayWidth and bearingDisplayHeight below start
        /// at 0, so the default size is empty.
        /// </summary>
        private static System.Drawing.Point bearingDisplayLocation;

        private static bool bearingDisplayTransparent;

        private static int bearingDisplayWidth;

        private static int bearingDisplayHeight;

        private static string mobileCOMPort;

        private static OptionsDialog.SitePosition mobileSitePosition;

        private static string mobileMPTIPAddress;

        private static int mobileMPTIPPort;

        private static OptionsDialog.MobileDFType mobileDFType;

        private static bool autoScrollEnabled;

        private static int mobileSlaveID;

        private static bool esriLicenseInstalled;

        private static bool missionFileChanged;

        private static bool audioMonitoringEnabled;

        private static int audioMonitoringPort;

        private static string audioFileDirectory;

        private static string gpsCOMPort;

        private static bool gpsTimeEnabled;

        /// <summary>
        /// A static bool that starts false and is shared by every dialog, not reset for each one.
        /// </summary>
        private static bool firstTime;

        /// <summary>
        /// An instance TabControl field, kept separate from the static currentlySelectedTabIndex
        /// that outlives the dialog.
        /// </summary>
        private System.Windows.Forms.TabControl tabControlDop;

        /// <summary>
        /// An instance array with no initializer. Each dialog's copy is null until assigned, so
        /// looping over it before then throws NullReferenceException.
        /// </summary>
        private System.Windows.Forms.CheckBox[] enCheckBoxes;

        /// <summary>
        /// Overrides the standard disposal pattern. When disposing is true, the call came from
        /// Dispose or Close, and managed objects may be released. When it is false, the call came
        /// from the finalizer, and only base cleanup should run.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Both conditions are needed. The container is skipped on the finalizer path and when
            // it was never assigned, so neither case throws.
            if (disposing && components != null)
            {
                // This releases every component added to the container. Non-control components
                // such as the ColorDialog and OpenFileDialog fields are not in the Controls
                // collection, so they are freed here only if they were added to this container.
                components.Dispose();
            }
            // Runs last, for both values of disposing, so the Form's own cleanup, including
            // disposal of its child controls, happens whether or not a container existed.
            base.Dispose(disposing);
        }
    }
}
