namespace Galtebex.ControlPoint
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        private const int DFDialogOpen = 2;
        private const int RXDialogOpen = 1;
        private const int calibrationCollectionNumber = 5;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton runButton;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mapsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ImageList ToolBarImageList;
        private System.Windows.Forms.ToolStripButton stopButton;
        private System.Windows.Forms.ToolStripButton holdButton;
        private System.Windows.Forms.ToolStripLabel latLongToolText;
        private System.IO.Ports.SerialPort serialPort1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.ComponentModel.BackgroundWorker pollingWorker;
        private System.Windows.Forms.Timer SyncTimer;
        private System.Windows.Forms.ToolStripMenuItem setupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshScreenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem directionFinderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem channelsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tuneReceiverToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editChannelsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadChanelGroupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveChannelGroupToolStripMenuItem;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.OpenFileDialog openChannelFileDialog;
        private System.Windows.Forms.ToolStripLabel channelLabel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem siteEditorToolStripMenuItem;
        private System.Windows.Forms.Timer closeTimer;
        private System.Windows.Forms.ToolStripLabel timeToolText;
        private System.Windows.Forms.ToolStripSeparator separator;
        private System.Windows.Forms.ToolStripMenuItem playbackToolStripMenuItem;
        private System.Windows.Forms.OpenFileDialog openPlayBackDialog;
        private System.Windows.Forms.ToolStripMenuItem viewLogFToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Diagnostics.Process logViewerProcess;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem aboutControlPointToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton slaveBtn;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Timer slaveBtnTimer;
        private System.Windows.Forms.ToolStripMenuItem requestFrequencyChangeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zoomInToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zoomOutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private System.Windows.Forms.PrintDialog printDialog1;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem indexToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem textMessageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem networkingToolStripMenuItem;
        private System.Windows.Forms.ToolStripDropDownButton channelDropDownButton;
        private System.Windows.Forms.ToolStripDropDownButton tuningStepMenuItem;
        private System.Windows.Forms.ToolStripButton receiverButton;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.ToolStripMenuItem saveScreenToFileToolStripMenuItem;
        private System.Windows.Forms.SaveFileDialog saveFileDialog2;
        private System.Windows.Forms.ToolStripMenuItem saveMissionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openMissionToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.SaveFileDialog saveMissionFileDialog;
        private System.Windows.Forms.OpenFileDialog openMissionFileDialog;
        private System.Windows.Forms.ToolStripMenuItem saveMissionToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem newMissionToolStripMenuItem;
        private System.Windows.Forms.ToolStripLabel mgrsToolText;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.Timer priorityTimer;
        private System.Windows.Forms.ToolStripMenuItem showBearingLinesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showEstimatedPositionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showEstimateEllipseToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem displayDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem showBearingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem displayIncomingDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem calibrateCompassToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripProgressBar calibrationProgressBar;
        private System.Windows.Forms.ToolStripLabel calibrationToolStripLabel;
        private System.Windows.Forms.ContextMenuStrip mapMenuContextStrip;
        private System.Windows.Forms.ToolStripMenuItem mapBuilderToolStipMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newMapToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openMapToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveMapToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveMapAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem startGoogleEarthToolStripMenuItem;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStripMenuItem audioMonitorToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripDropDownButton rxMemoryDropDownButton;
        private System.Windows.Forms.ToolStripMenuItem controlSiteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editRXMemoriesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem scanBankToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stopScanToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearControlSiteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showAverageEstimatedPositionToolStripMenuItem;
        private System.Windows.Forms.Timer networkFrequencyChangeTimer;
        private System.Windows.Forms.ToolStripLabel estimateDisplay;
        private System.Windows.Forms.Timer stopTimer;
        private System.Windows.Forms.ToolStripLabel cepLabel;

        public System.Collections.Generic.Queue<Galtebex.ControlPointLibrary.SerialCommand> cmdQue;
        private ReceiverControl1 ReceiverControlDialog;
        private DirectionFinderDialog dfDlg;
        private SiteDialog siteDlg;
        private Galtebex.RemoteControlLibrary.RemotePollController remotePollController;
        private SlaveConnect slaveConnect;
        private Galtebex.ZenmeLia.Channel.Antenna currentAntenna;
        private Galtebex.ZenmeLia.Channel notInMenuChannel;
        private SocketTools.SocketWrench tcpSocket;
        private Galtebex.SerialLibrary.DopComSocket udpSocket;
        private ToolStripNumericUpdown FreqDisplay;
        private bool remoteRequestingFrequencyChange;
        private Scanner scanner;
        private Galtebex.ZenmeLia.Channel priorityChannel;
        private Galtebex.NetworkMonitoring.DFNetworkMonitor networkMonitor;
        private Galtebex.ZenmeLia.ToolStripReceivedDataIndicator mobileMessageReceivedIndicator;
        private double[] calibrationHeadings;
        private bool calibrationSlaveState;
        private bool calibrationRunState;
        private System.Windows.Forms.Timer calibrationTimer;
        private double savedCalibrationFrequency;
        private System.Collections.Generic.Dictionary<Galtebex.ControlPointLibrary.LocalSite, int> calibrationDictionary;
        private bool firstRun;
        private Galtebex.ControlPointLibrary.IDopMap map;
        private Galtebex.ControlPointLibrary.DopMapBox dopMapBox1;
        private Galtebex.Mapping.DopMapControl dopMapControl1;
        private Galtebex.ControlPointLibrary.Rose roseForm;
        private bool runAfterInitialize;
        private Galtebex.ControlPointLibrary.DopDataContainer dopData;
        private bool slaveBtnState;
        private System.Collections.Generic.List<Galtebex.ControlPointLibrary.RemoteUDPSite> udpSites;
        private AudioMonitorForm audioMonitorForm;
        private bool currentlyScanning;
        private Galtebex.ControlPointLibrary.LocalSite controlSite;
        private System.EventHandler controlSiteFrequencyReceivedEventHandler;
        private PlaybackControlDlg playbackControl;
        private System.EventHandler RemoteIPConnectionSucceededHandler;
        private System.EventHandler RemoteIPConnectionDroppedHandler;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newMissionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openMissionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveMissionToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.saveMissionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.newMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveMapAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.playbackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewLogFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveScreenToFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshScreenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomInToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomOutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.startGoogleEarthToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.audioMonitorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.showBearingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.displayIncomingDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.calibrateCompassToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mapsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mapBuilderToolStipMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.showBearingLinesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showEstimatedPositionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showEstimateEllipseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showAverageEstimatedPositionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.displayDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.siteEditorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.directionFinderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.channelsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editChannelsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadChanelGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveChannelGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tuneReceiverToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.requestFrequencyChangeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.textMessageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.indexToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.networkingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutControlPointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.runButton = new System.Windows.Forms.ToolStripButton();
            this.holdButton = new System.Windows.Forms.ToolStripButton();
            this.stopButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.channelDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.tuningStepMenuItem = new System.Windows.Forms.ToolStripDropDownButton();
            this.channelLabel = new System.Windows.Forms.ToolStripLabel();
            this.receiverButton = new System.Windows.Forms.ToolStripButton();
            this.slaveBtn = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.rxMemoryDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.controlSiteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearControlSiteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editRXMemoriesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scanBankToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopScanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.estimateDisplay = new System.Windows.Forms.ToolStripLabel();
            this.cepLabel = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.calibrationProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.calibrationToolStripLabel = new System.Windows.Forms.ToolStripLabel();
            this.timeToolText = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.latLongToolText = new System.Windows.Forms.ToolStripLabel();
            this.separator = new System.Windows.Forms.ToolStripSeparator();
            this.mgrsToolText = new System.Windows.Forms.ToolStripLabel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.panel1 = new System.Windows.Forms.Panel();
            this.mapMenuContextStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolBarImageList = new System.Windows.Forms.ImageList(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
            this.pollingWorker = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.SyncTimer = new System.Windows.Forms.Timer(this.components);
            this.closeTimer = new System.Windows.Forms.Timer(this.components);
            this.slaveBtnTimer = new System.Windows.Forms.Timer(this.components);
            this.priorityTimer = new System.Windows.Forms.Timer(this.components);
            this.networkFrequencyChangeTimer = new System.Windows.Forms.Timer(this.components);
            this.stopTimer = new System.Windows.Forms.Timer(this.components);
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openChannelFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.openPlayBackDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog2 = new System.Windows.Forms.SaveFileDialog();
            this.saveMissionFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.openMissionFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.logViewerProcess = new System.Diagnostics.Process();
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.mapsToolStripMenuItem,
            this.toolStripMenuItem1,
            this.setupToolStripMenuItem,
            this.textMessageToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newMissionToolStripMenuItem,
            this.openMissionToolStripMenuItem,
            this.saveMissionToolStripMenuItem1,
            this.saveMissionToolStripMenuItem,
            this.toolStripSeparator3,
            this.newMapToolStripMenuItem,
            this.openMapToolStripMenuItem,
            this.saveMapToolStripMenuItem,
            this.saveMapAsToolStripMenuItem,
            this.toolStripSeparator4,
            this.playbackToolStripMenuItem,
            this.viewLogFToolStripMenuItem,
            this.toolStripSeparator5,
            this.printToolStripMenuItem,
            this.saveScreenToFileToolStripMenuItem,
            this.toolStripSeparator7,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "&File";
            this.newMissionToolStripMenuItem.Name = "newMissionToolStripMenuItem";
            this.newMissionToolStripMenuItem.Text = "&New Mission...";
            this.newMissionToolStripMenuItem.Click += new System.EventHandler(this.newMissionToolStripMenuItem_Click);
            this.openMissionToolStripMenuItem.Name = "openMissionToolStripMenuItem";
            this.openMissionToolStripMenuItem.Text = "&Open Mission...";
            this.openMissionToolStripMenuItem.Click += new System.EventHandler(this.openMissionToolStripMenuItem_Click);
            this.saveMissionToolStripMenuItem1.Name = "saveMissionToolStripMenuItem1";
            this.saveMissionToolStripMenuItem1.Text = "&Save Mission";
            this.saveMissionToolStripMenuItem1.Click += new System.EventHandler(this.saveMissionToolStripMenuItem1_Click);
            this.saveMissionToolStripMenuItem.Name = "saveMissionToolStripMenuItem";
            this.saveMissionToolStripMenuItem.Text = "Save Mission &As...";
            this.saveMissionToolStripMenuItem.Click += new System.EventHandler(this.saveMissionToolStripMenuItem_Click);
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Visible = false;
            this.newMapToolStripMenuItem.Name = "newMapToolStripMenuItem";
            this.newMapToolStripMenuItem.Text = "New Map...";
            this.newMapToolStripMenuItem.Visible = false;
            this.newMapToolStripMenuItem.Click += new System.EventHandler(this.newMapToolStripMenuItem_Click);
            this.openMapToolStripMenuItem.Name = "openMapToolStripMenuItem";
            this.openMapToolStripMenuItem.Text = "Open Map...";
            this.openMapToolStripMenuItem.Visible = false;
            this.openMapToolStripMenuItem.Click += new System.EventHandler(this.openMapToolStripMenuItem_Click);
            this.saveMapToolStripMenuItem.Name = "saveMapToolStripMenuItem";
            this.saveMapToolStripMenuItem.Text = "Save Map";
            this.saveMapToolStripMenuItem.Visible = false;
            this.saveMapToolStripMenuItem.Click += new System.EventHandler(this.saveMapToolStripMenuItem_Click);
            this.saveMapAsToolStripMenuItem.Name = "saveMapAsToolStripMenuItem";
            this.saveMapAsToolStripMenuItem.Text = "Save Map As...";
            this.saveMapAsToolStripMenuItem.Visible = false;
            this.saveMapAsToolStripMenuItem.Click += new System.EventHandler(this.saveMapAsToolStripMenuItem_Click);
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.playbackToolStripMenuItem.Name = "playbackToolStripMenuItem";
            this.playbackToolStripMenuItem.Text = "&Playback...";
            this.playbackToolStripMenuItem.Click += new System.EventHandler(this.playbackToolStripMenuItem_Click);
            this.viewLogFToolStripMenuItem.Name = "viewLogFToolStripMenuItem";
            this.viewLogFToolStripMenuItem.Text = "View &Log File";
            this.viewLogFToolStripMenuItem.Click += new System.EventHandler(this.viewLogFToolStripMenuItem_Click);
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            this.printToolStripMenuItem.Text = "P&rint...";
            this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
            this.saveScreenToFileToolStripMenuItem.Name = "saveScreenToFileToolStripMenuItem";
            this.saveScreenToFileToolStripMenuItem.Text = "Save Screen to File...";
            this.saveScreenToFileToolStripMenuItem.Click += new System.EventHandler(this.saveScreenToFileToolStripMenuItem_Click);
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshScreenToolStripMenuItem,
            this.zoomInToolStripMenuItem,
            this.zoomOutToolStripMenuItem,
            this.toolStripSeparator11,
            this.startGoogleEarthToolStripMenuItem,
            this.toolStripSeparator12,
            this.audioMonitorToolStripMenuItem,
            this.toolStripMenuItem4,
            this.showBearingToolStripMenuItem,
            this.displayIncomingDataToolStripMenuItem,
            this.calibrateCompassToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Text = "&View";
            this.viewToolStripMenuItem.DropDownOpening += new System.EventHandler(this.viewToolStripMenuItem_Click);
            this.refreshScreenToolStripMenuItem.Name = "refreshScreenToolStripMenuItem";
            this.refreshScreenToolStripMenuItem.Text = "&Refresh";
            this.refreshScreenToolStripMenuItem.Click += new System.EventHandler(this.refreshScreenToolStripMenuItem_Click);
            this.zoomInToolStripMenuItem.Name = "zoomInToolStripMenuItem";
            this.zoomInToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+Num +";
            this.zoomInToolStripMenuItem.Text = "Zoom &In";
            this.zoomInToolStripMenuItem.Click += new System.EventHandler(this.zoomInToolStripMenuItem_Click);
            this.zoomOutToolStripMenuItem.Name = "zoomOutToolStripMenuItem";
            this.zoomOutToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+Num -";
            this.zoomOutToolStripMenuItem.Text = "Zoom &Out";
            this.zoomOutToolStripMenuItem.Click += new System.EventHandler(this.zoomOutToolStripMenuItem_Click);
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.startGoogleEarthToolStripMenuItem.Name = "startGoogleEarthToolStripMenuItem";
            this.startGoogleEarthToolStripMenuItem.Text = "Start Google Earth";
            this.startGoogleEarthToolStripMenuItem.Click += new System.EventHandler(this.startGoogleEarthToolStripMenuItem_Click);
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.audioMonitorToolStripMenuItem.Name = "audioMonitorToolStripMenuItem";
            this.audioMonitorToolStripMenuItem.Text = "&Audio Monitor";
            this.audioMonitorToolStripMenuItem.Click += new System.EventHandler(this.audioMonitorToolStripMenuItem_Click);
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.showBearingToolStripMenuItem.Name = "showBearingToolStripMenuItem";
            this.showBearingToolStripMenuItem.Text = "Show Bearing Display";
            this.showBearingToolStripMenuItem.Visible = false;
            this.showBearingToolStripMenuItem.Click += new System.EventHandler(this.showBearingToolStripMenuItem_Click);
            this.displayIncomingDataToolStripMenuItem.Name = "displayIncomingDataToolStripMenuItem";
            this.displayIncomingDataToolStripMenuItem.Text = "Display Incoming Data";
            this.displayIncomingDataToolStripMenuItem.Visible = false;
            this.displayIncomingDataToolStripMenuItem.Click += new System.EventHandler(this.displayIncomingDataToolStripMenuItem_Click);
            this.calibrateCompassToolStripMenuItem.Name = "calibrateCompassToolStripMenuItem";
            this.calibrateCompassToolStripMenuItem.Text = "Calibrate Compass";
            this.calibrateCompassToolStripMenuItem.Visible = false;
            this.calibrateCompassToolStripMenuItem.Click += new System.EventHandler(this.calibrateCompassToolStripMenuItem_Click);
            // 
            // mapsToolStripMenuItem (rebuilt from the mission's MAP section on load)
            // 
            this.mapsToolStripMenuItem.Name = "mapsToolStripMenuItem";
            this.mapsToolStripMenuItem.Text = "Maps";
            this.mapBuilderToolStipMenuItem.Name = "mapBuilderToolStipMenuItem";
            this.mapBuilderToolStipMenuItem.Text = "Map &Builder...";
            this.mapBuilderToolStipMenuItem.Click += new System.EventHandler(this.mapBuilderToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showBearingLinesToolStripMenuItem,
            this.showEstimatedPositionsToolStripMenuItem,
            this.showEstimateEllipseToolStripMenuItem,
            this.showAverageEstimatedPositionToolStripMenuItem,
            this.toolStripMenuItem2,
            this.displayDataToolStripMenuItem});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Text = "&Analysis";
            this.showBearingLinesToolStripMenuItem.Checked = true;
            this.showBearingLinesToolStripMenuItem.CheckOnClick = true;
            this.showBearingLinesToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showBearingLinesToolStripMenuItem.Name = "showBearingLinesToolStripMenuItem";
            this.showBearingLinesToolStripMenuItem.Text = "Show Bearing Lines";
            this.showBearingLinesToolStripMenuItem.Click += new System.EventHandler(this.showBearingLinesToolStripMenuItem_Click);
            this.showEstimatedPositionsToolStripMenuItem.Checked = true;
            this.showEstimatedPositionsToolStripMenuItem.CheckOnClick = true;
            this.showEstimatedPositionsToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showEstimatedPositionsToolStripMenuItem.Name = "showEstimatedPositionsToolStripMenuItem";
            this.showEstimatedPositionsToolStripMenuItem.Text = "Show Estimated Positions";
            this.showEstimatedPositionsToolStripMenuItem.Click += new System.EventHandler(this.showEstimatedPositionsToolStripMenuItem_Click);
            this.showEstimateEllipseToolStripMenuItem.Checked = true;
            this.showEstimateEllipseToolStripMenuItem.CheckOnClick = true;
            this.showEstimateEllipseToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showEstimateEllipseToolStripMenuItem.Name = "showEstimateEllipseToolStripMenuItem";
            this.showEstimateEllipseToolStripMenuItem.Text = "Show Estimate Ellipse";
            this.showEstimateEllipseToolStripMenuItem.Click += new System.EventHandler(this.showEstimateEllipseToolStripMenuItem_Click);
            this.showAverageEstimatedPositionToolStripMenuItem.Checked = true;
            this.showAverageEstimatedPositionToolStripMenuItem.CheckOnClick = true;
            this.showAverageEstimatedPositionToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showAverageEstimatedPositionToolStripMenuItem.Name = "showAverageEstimatedPositionToolStripMenuItem";
            this.showAverageEstimatedPositionToolStripMenuItem.Text = "Show Average Estimated Position";
            this.showAverageEstimatedPositionToolStripMenuItem.Click += new System.EventHandler(this.showAverageEstimatedPositionToolStripMenuItem_Click);
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.displayDataToolStripMenuItem.Name = "displayDataToolStripMenuItem";
            this.displayDataToolStripMenuItem.Text = "Display Data";
            this.displayDataToolStripMenuItem.Click += new System.EventHandler(this.displayDataToolStripMenuItem_Click);
            // 
            // setupToolStripMenuItem
            // 
            this.setupToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionsToolStripMenuItem,
            this.siteEditorToolStripMenuItem,
            this.directionFinderToolStripMenuItem,
            this.toolStripMenuItem3,
            this.channelsToolStripMenuItem,
            this.tuneReceiverToolStripMenuItem,
            this.requestFrequencyChangeToolStripMenuItem});
            this.setupToolStripMenuItem.Name = "setupToolStripMenuItem";
            this.setupToolStripMenuItem.Text = "&Setup";
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Text = "&Options...";
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            this.siteEditorToolStripMenuItem.Name = "siteEditorToolStripMenuItem";
            this.siteEditorToolStripMenuItem.Text = "&Site Editor...";
            this.siteEditorToolStripMenuItem.Click += new System.EventHandler(this.siteEditorToolStripMenuItem_Click);
            this.directionFinderToolStripMenuItem.Name = "directionFinderToolStripMenuItem";
            this.directionFinderToolStripMenuItem.Text = "&Direction Finder...";
            this.directionFinderToolStripMenuItem.Click += new System.EventHandler(this.directionFinderToolStripMenuItem_Click);
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.channelsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editChannelsToolStripMenuItem,
            this.loadChanelGroupToolStripMenuItem,
            this.saveChannelGroupToolStripMenuItem});
            this.channelsToolStripMenuItem.Name = "channelsToolStripMenuItem";
            this.channelsToolStripMenuItem.Text = "&Channels";
            this.editChannelsToolStripMenuItem.Name = "editChannelsToolStripMenuItem";
            this.editChannelsToolStripMenuItem.Text = "&Edit Channels...";
            this.editChannelsToolStripMenuItem.Click += new System.EventHandler(this.editChannelsToolStripMenuItem_Click);
            this.loadChanelGroupToolStripMenuItem.Name = "loadChanelGroupToolStripMenuItem";
            this.loadChanelGroupToolStripMenuItem.Text = "&Load Channel Group...";
            this.loadChanelGroupToolStripMenuItem.Click += new System.EventHandler(this.loadChanelGroupToolStripMenuItem_Click);
            this.saveChannelGroupToolStripMenuItem.Name = "saveChannelGroupToolStripMenuItem";
            this.saveChannelGroupToolStripMenuItem.Text = "&Save Channel Group...";
            this.saveChannelGroupToolStripMenuItem.Click += new System.EventHandler(this.saveChannelGroupToolStripMenuItem_Click);
            this.tuneReceiverToolStripMenuItem.Name = "tuneReceiverToolStripMenuItem";
            this.tuneReceiverToolStripMenuItem.Text = "&Tune Receiver...";
            this.tuneReceiverToolStripMenuItem.Click += new System.EventHandler(this.tuneReceiverToolStripMenuItem_Click);
            this.requestFrequencyChangeToolStripMenuItem.Name = "requestFrequencyChangeToolStripMenuItem";
            this.requestFrequencyChangeToolStripMenuItem.Text = "&Request Frequency Change";
            this.requestFrequencyChangeToolStripMenuItem.Visible = false;
            this.requestFrequencyChangeToolStripMenuItem.Click += new System.EventHandler(this.requestFrequencyChangeToolStripMenuItem_Click);
            // 
            // textMessageToolStripMenuItem (one item per station that can take text)
            // 
            this.textMessageToolStripMenuItem.Name = "textMessageToolStripMenuItem";
            this.textMessageToolStripMenuItem.Text = "&Text Message";
            this.textMessageToolStripMenuItem.Visible = false;
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpToolStripMenuItem1,
            this.indexToolStripMenuItem,
            this.networkingToolStripMenuItem,
            this.toolStripSeparator6,
            this.aboutControlPointToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Text = "&Help";
            this.helpToolStripMenuItem1.Name = "helpToolStripMenuItem1";
            this.helpToolStripMenuItem1.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.helpToolStripMenuItem1.Text = "&Help";
            this.helpToolStripMenuItem1.Click += new System.EventHandler(this.helpToolStripMenuItem1_Click);
            this.indexToolStripMenuItem.Name = "indexToolStripMenuItem";
            this.indexToolStripMenuItem.Text = "&Index";
            this.indexToolStripMenuItem.Click += new System.EventHandler(this.indexToolStripMenuItem_Click);
            this.networkingToolStripMenuItem.Name = "networkingToolStripMenuItem";
            this.networkingToolStripMenuItem.Text = "&Networking";
            this.networkingToolStripMenuItem.Click += new System.EventHandler(this.networkingToolStripMenuItem_Click);
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.aboutControlPointToolStripMenuItem.Name = "aboutControlPointToolStripMenuItem";
            this.aboutControlPointToolStripMenuItem.Text = "&About...";
            this.aboutControlPointToolStripMenuItem.Click += new System.EventHandler(this.aboutControlPointToolStripMenuItem_Click);
            // 
            // toolStrip1 (Form1_Load inserts the frequency box at index 5, a mobile mission its
            // data indicator at index 15)
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.runButton,
            this.holdButton,
            this.stopButton,
            this.toolStripSeparator1,
            this.channelDropDownButton,
            this.tuningStepMenuItem,
            this.channelLabel,
            this.receiverButton,
            this.slaveBtn,
            this.toolStripSeparator2,
            this.rxMemoryDropDownButton,
            this.toolStripSeparator8,
            this.estimateDisplay,
            this.cepLabel,
            this.toolStripSeparator9,
            this.calibrationProgressBar,
            this.calibrationToolStripLabel,
            this.mgrsToolText,
            this.separator,
            this.latLongToolText,
            this.toolStripSeparator10,
            this.timeToolText});
            this.toolStrip1.Location = new System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.TabIndex = 1;
            this.runButton.Image = ((System.Drawing.Image)(resources.GetObject("runButton.Image")));
            this.runButton.Name = "runButton";
            this.runButton.Text = "Run";
            this.runButton.Click += new System.EventHandler(this.runButton_Click);
            this.holdButton.Image = ((System.Drawing.Image)(resources.GetObject("holdButton.Image")));
            this.holdButton.Name = "holdButton";
            this.holdButton.Text = "Hold";
            this.holdButton.Click += new System.EventHandler(this.holdButton_Click);
            this.stopButton.Checked = true;
            this.stopButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.stopButton.Image = ((System.Drawing.Image)(resources.GetObject("stopButton.Image")));
            this.stopButton.Name = "stopButton";
            this.stopButton.Text = "Stop";
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.channelDropDownButton.Name = "channelDropDownButton";
            this.channelDropDownButton.Text = "Channel";
            this.tuningStepMenuItem.Name = "tuningStepMenuItem";
            this.tuningStepMenuItem.Text = "Step";
            this.channelLabel.Name = "channelLabel";
            this.receiverButton.Image = ((System.Drawing.Image)(resources.GetObject("receiverButton.Image")));
            this.receiverButton.Name = "receiverButton";
            this.receiverButton.Text = "Receiver";
            this.receiverButton.Click += new System.EventHandler(this.receiverButton_Click);
            this.slaveBtn.CheckOnClick = true;
            this.slaveBtn.Name = "slaveBtn";
            this.slaveBtn.Text = "Slave";
            this.slaveBtn.ToolTipText = "Press for local frequency control";
            this.slaveBtn.Visible = false;
            this.slaveBtn.Click += new System.EventHandler(this.slaveBtn_Click);
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.rxMemoryDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.controlSiteToolStripMenuItem,
            this.editRXMemoriesToolStripMenuItem,
            this.scanBankToolStripMenuItem,
            this.stopScanToolStripMenuItem});
            this.rxMemoryDropDownButton.Name = "rxMemoryDropDownButton";
            this.rxMemoryDropDownButton.Text = "RX Memory";
            this.rxMemoryDropDownButton.Visible = false;
            this.rxMemoryDropDownButton.DropDownOpening += new System.EventHandler(this.toolStripDropDownButton1_DropDownOpening);
            this.controlSiteToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearControlSiteToolStripMenuItem});
            this.controlSiteToolStripMenuItem.Name = "controlSiteToolStripMenuItem";
            this.controlSiteToolStripMenuItem.Text = "Control Site";
            this.controlSiteToolStripMenuItem.DropDownOpening += new System.EventHandler(this.controlSiteToolStripMenuItem_DropDownOpening);
            this.clearControlSiteToolStripMenuItem.Checked = true;
            this.clearControlSiteToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.clearControlSiteToolStripMenuItem.Name = "clearControlSiteToolStripMenuItem";
            this.clearControlSiteToolStripMenuItem.Text = "None";
            this.clearControlSiteToolStripMenuItem.Click += new System.EventHandler(this.controlSiteMenuItem_Click);
            this.editRXMemoriesToolStripMenuItem.Name = "editRXMemoriesToolStripMenuItem";
            this.editRXMemoriesToolStripMenuItem.Text = "Edit RX Memories...";
            this.editRXMemoriesToolStripMenuItem.Click += new System.EventHandler(this.editRXMemoriesToolStripMenuItem_Click);
            this.scanBankToolStripMenuItem.Name = "scanBankToolStripMenuItem";
            this.scanBankToolStripMenuItem.Text = "Scan Bank";
            this.scanBankToolStripMenuItem.DropDownOpening += new System.EventHandler(this.scanBankToolStripMenuItem_DropDownOpening);
            this.stopScanToolStripMenuItem.Name = "stopScanToolStripMenuItem";
            this.stopScanToolStripMenuItem.Text = "Stop Scan";
            this.stopScanToolStripMenuItem.Click += new System.EventHandler(this.stopScanToolStripMenuItem_Click);
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.estimateDisplay.Name = "estimateDisplay";
            this.estimateDisplay.Visible = false;
            this.cepLabel.Name = "cepLabel";
            this.cepLabel.Visible = false;
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Visible = false;
            this.calibrationProgressBar.Name = "calibrationProgressBar";
            this.calibrationProgressBar.Visible = false;
            this.calibrationToolStripLabel.Name = "calibrationToolStripLabel";
            this.calibrationToolStripLabel.Visible = false;
            this.mgrsToolText.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            // Not auto-sized: its Paint handler widens it to fit the text.
            this.mgrsToolText.AutoSize = false;
            this.mgrsToolText.Size = new System.Drawing.Size(120, 22);
            this.mgrsToolText.Name = "mgrsToolText";
            this.mgrsToolText.Visible = false;
            this.mgrsToolText.Paint += new System.Windows.Forms.PaintEventHandler(this.mgrsToolText_Paint);
            this.separator.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.separator.Name = "separator";
            this.separator.Visible = false;
            this.latLongToolText.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            // Not auto-sized: its Paint handler widens it to fit the text.
            this.latLongToolText.AutoSize = false;
            this.latLongToolText.Size = new System.Drawing.Size(150, 22);
            this.latLongToolText.Name = "latLongToolText";
            this.latLongToolText.Paint += new System.Windows.Forms.PaintEventHandler(this.latLongToolText_Paint);
            this.toolStripSeparator10.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.timeToolText.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.timeToolText.Name = "timeToolText";
            // 
            // statusStrip1 (holds only status labels: each site adds its own)
            // 
            this.statusStrip1.Location = new System.Drawing.Point(0, 578);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.statusStrip1_ItemClicked);
            // 
            // panel1 (holds the picture map)
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Name = "panel1";
            this.panel1.TabIndex = 3;
            // 
            // mapMenuContextStrip
            // 
            this.mapMenuContextStrip.Name = "mapMenuContextStrip";
            // 
            // ToolBarImageList
            // 
            this.ToolBarImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.ToolBarImageList.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // imageList1 (image 0 lights the slave button on data from the control station,
            // image 1 puts it back)
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("imageList1.ON"))));
            this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("imageList1.OFF"))));
            // 
            // serialPort1 (the polled sites' port; set from the mission's COM section)
            // 
            this.serialPort1.PortName = "NONE";
            // 
            // pollingWorker
            // 
            this.pollingWorker.WorkerReportsProgress = true;
            this.pollingWorker.WorkerSupportsCancellation = true;
            this.pollingWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.pollingWorker_DoWork);
            this.pollingWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.pollingWorker_ProgressChanged);
            this.pollingWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.pollingWorker_RunWorkerCompleted);
            // 
            // timers
            // 
            this.SyncTimer.Tick += new System.EventHandler(this.SyncTimer_Tick);
            this.closeTimer.Interval = 1000;
            this.closeTimer.Tick += new System.EventHandler(this.closeTimer_Tick);
            this.slaveBtnTimer.Interval = 250;
            this.slaveBtnTimer.Tick += new System.EventHandler(this.slaveBtnTimer_Tick);
            this.priorityTimer.Tick += new System.EventHandler(this.priorityTimer_Tick);
            this.networkFrequencyChangeTimer.Interval = 2000;
            this.networkFrequencyChangeTimer.Tick += new System.EventHandler(this.networkFrequencyChangeTimer_Tick);
            this.stopTimer.Interval = 500;
            this.stopTimer.Tick += new System.EventHandler(this.stopTimer_Tick);
            // 
            // file dialogs
            // 
            this.saveFileDialog1.DefaultExt = "csv";
            this.saveFileDialog1.Filter = "Channel groups (*.csv)|*.csv";
            this.saveFileDialog1.Title = "Save Channel Group";
            this.saveFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog1_FileOk);
            this.openChannelFileDialog.DefaultExt = "csv";
            this.openChannelFileDialog.Filter = "Channel groups (*.csv)|*.csv";
            this.openChannelFileDialog.Title = "Load Channel Group";
            this.openChannelFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openChannelFileDialog_FileOk);
            this.openPlayBackDialog.DefaultExt = "pck";
            this.openPlayBackDialog.Filter = "Playback files (*.pck)|*.pck";
            this.openPlayBackDialog.Title = "Playback";
            this.openPlayBackDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openPlayBackDialog_FileOk);
            this.saveFileDialog2.DefaultExt = "jpg";
            this.saveFileDialog2.Filter = "JPEG (*.jpg)|*.jpg|Bitmap (*.bmp)|*.bmp|GIF (*.gif)|*.gif";
            this.saveFileDialog2.Title = "Save Screen to File";
            this.saveFileDialog2.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog2_FileOk);
            this.saveMissionFileDialog.DefaultExt = "dop";
            this.saveMissionFileDialog.Filter = "Missions (*.dop)|*.dop";
            this.saveMissionFileDialog.Title = "Save Mission As";
            this.saveMissionFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.saveMissionFileDialog_FileOk);
            this.openMissionFileDialog.DefaultExt = "dop";
            this.openMissionFileDialog.Filter = "Missions (*.dop)|*.dop";
            this.openMissionFileDialog.Title = "Open Mission";
            this.openMissionFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openMissonFileDialog_FileOk);
            // 
            // logViewerProcess
            // 
            this.logViewerProcess.SynchronizingObject = this;
            // 
            // printDocument1 / printDialog1
            // 
            this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
            this.printDialog1.Document = this.printDocument1;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.Text = "Galtebex Systems SignalTrack";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Form1_KeyPress);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
