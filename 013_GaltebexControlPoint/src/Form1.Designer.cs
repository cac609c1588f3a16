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
    }
}
