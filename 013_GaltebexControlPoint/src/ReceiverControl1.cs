/*
 * Defines the receiver tuning window and the base class that names its event delegates.
 * ReceiverControl1 wraps a FrequencyDisplay: the display's frequency, channel choice and step
 * changes are passed on as the window's own events, with the window as sender. The display shows
 * the window's channel list, which is assigned to it again after each change. The window also
 * keeps the set of sites being tuned and opens an RXAdjustmentForm for their volume and squelch.
 */
namespace Galtebex.ControlPoint
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Galtebex.ControlPointLibrary;
    using Galtebex.ZenmeLia;

    /// <summary>
    /// Base of the receiver tuning windows; it names the delegates of their events.
    /// </summary>
    public class FreqCntrlDlg : Form
    {
        public delegate void FrequencyChangedEventHandler(object sender, FrequencyChangedEvtArgs e);
        public delegate void ChannelChangedEventHandler(object sender, ChannelChangedEvtArgs e);
    }

    /// <summary>
    /// The receiver tuning window, made once and only hidden when closed. Its frequency display
    /// tunes the sites it was given (the main window retunes them on FrequencyChanged), picks a
    /// channel from the channel menu, saves the tuned frequency as a new channel and changes the
    /// tuning step. Volume and squelch of each site are set in an RXAdjustmentForm.
    /// </summary>
    public class ReceiverControl1 : FreqCntrlDlg
    {
        private FrequencyDisplay frequencyDisplay;
        private Label channelNameLabel;
        private TextBox channelNameTextBox;
        private Button saveChannelButton;
        private Button volumeSquelchButton;
        /// <summary>
        /// Shared with frequencyDisplay through ChannelList.
        /// </summary>
        private List<Channel> channels;
        /// <summary>
        /// The sites this window tunes and adjusts; AddSite keeps each site only once.
        /// </summary>
        private SiteList<LocalSite> sites;

        public event FrequencyChangedEventHandler FrequencyChanged;
        public event ChannelChangedEventHandler ChannelSaved;
        public event ChannelChangedEventHandler ChannelSelected;
        public event EventHandler IncrementChanged;

        public ReceiverControl1()
        {
            this.InitializeComponent();
            this.channels = new List<Channel>();
            this.sites = new SiteList<LocalSite>();
            this.frequencyDisplay.ChannelList = this.channels;
        }

        private void InitializeComponent()
        {
            this.frequencyDisplay = new FrequencyDisplay();
            this.channelNameLabel = new Label();
            this.channelNameTextBox = new TextBox();
            this.saveChannelButton = new Button();
            this.volumeSquelchButton = new Button();
            base.SuspendLayout();
            this.frequencyDisplay.Location = new System.Drawing.Point(0, 0);
            this.frequencyDisplay.Name = "frequencyDisplay";
            this.frequencyDisplay.TabIndex = 0;
            this.frequencyDisplay.FrequencyChanged += new EventHandler(this.frequencyDisplay_FrequencyChanged);
            this.frequencyDisplay.SelectedChannelChanged += new EventHandler(this.frequencyDisplay_SelectedChannelChanged);
            this.frequencyDisplay.IncrementChanged += new EventHandler(this.frequencyDisplay_IncrementChanged);
            this.channelNameLabel.AutoSize = true;
            this.channelNameLabel.Location = new System.Drawing.Point(4, 90);
            this.channelNameLabel.Name = "channelNameLabel";
            this.channelNameLabel.Text = "Channel";
            this.channelNameTextBox.Location = new System.Drawing.Point(56, 87);
            this.channelNameTextBox.Name = "channelNameTextBox";
            this.channelNameTextBox.Size = new System.Drawing.Size(120, 20);
            this.channelNameTextBox.TabIndex = 1;
            this.saveChannelButton.Location = new System.Drawing.Point(182, 86);
            this.saveChannelButton.Name = "saveChannelButton";
            this.saveChannelButton.Size = new System.Drawing.Size(90, 23);
            this.saveChannelButton.TabIndex = 2;
            this.saveChannelButton.Text = "Save Channel";
            this.saveChannelButton.Click += new EventHandler(this.saveChannelButton_Click);
            this.volumeSquelchButton.Location = new System.Drawing.Point(182, 115);
            this.volumeSquelchButton.Name = "volumeSquelchButton";
            this.volumeSquelchButton.Size = new System.Drawing.Size(90, 23);
            this.volumeSquelchButton.TabIndex = 3;
            this.volumeSquelchButton.Text = "Vol / Squelch";
            this.volumeSquelchButton.Click += new EventHandler(this.volumeSquelchButton_Click);
            base.ClientSize = new System.Drawing.Size(278, 144);
            base.Controls.Add(this.frequencyDisplay);
            base.Controls.Add(this.channelNameLabel);
            base.Controls.Add(this.channelNameTextBox);
            base.Controls.Add(this.saveChannelButton);
            base.Controls.Add(this.volumeSquelchButton);
            base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            base.Name = "ReceiverControl1";
            base.ShowInTaskbar = false;
            this.Text = "Receiver";
            base.FormClosing += new FormClosingEventHandler(this.ReceiverControl1_FormClosing);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Write-only: the main window pushes a frequency into the display.
        /// </summary>
        public double FrequencyDisplay
        {
            set { this.frequencyDisplay.Frequency = value; }
        }

        public double Increment
        {
            get { return this.frequencyDisplay.Increment; }
            set { this.frequencyDisplay.Increment = value; }
        }

        public void AddSite(LocalSite site)
        {
            // A site already in the list is skipped, so AddSites can be called with overlapping
            // lists.
            if (this.sites.IndexOf(site) < 0)
                this.sites.Add(site);
        }

        public void AddSites(SiteList<LocalSite> siteList)
        {
            foreach (LocalSite site in siteList)
                this.AddSite(site);
        }

        public void RemoveSite(LocalSite site)
        {
            this.sites.Remove(site);
        }

        public void AddChannel(Channel channel)
        {
            this.channels.Add(channel);
            // Reassigned after the change, so the display receives the updated list through its
            // setter rather than only through the shared reference.
            this.frequencyDisplay.ChannelList = this.channels;
        }

        public void DeleteAllChannels()
        {
            this.channels.Clear();
            this.frequencyDisplay.ChannelList = this.channels;
        }

        private void frequencyDisplay_FrequencyChanged(object sender, EventArgs e)
        {
            // The event carries the display's frequency at the moment it changed, with this
            // window, not the display, as sender.
            if (this.FrequencyChanged != null)
                this.FrequencyChanged(this, new FrequencyChangedEvtArgs(this.frequencyDisplay.Frequency));
        }

        private void frequencyDisplay_SelectedChannelChanged(object sender, EventArgs e)
        {
            if (this.ChannelSelected != null)
                this.ChannelSelected(this, new ChannelChangedEvtArgs(this.frequencyDisplay.SelectedChannel));
        }

        private void frequencyDisplay_IncrementChanged(object sender, EventArgs e)
        {
            if (this.IncrementChanged != null)
                this.IncrementChanged(this, e);
        }

        /// <summary>
        /// The tuned frequency becomes a channel named by the text box, or by the frequency
        /// itself when the box is empty.
        /// </summary>
        private void saveChannelButton_Click(object sender, EventArgs e)
        {
            double frequency = this.frequencyDisplay.Frequency;
            string name = this.channelNameTextBox.Text.Trim();
            // A blank box, after Trim, falls back to the frequency: with 146.52 tuned and no name
            // typed, the channel is named "146.52", formatted in the current culture.
            Channel channel = new Channel(name.Length > 0 ? name : frequency.ToString(), frequency, true, false);
            // The channel joins the display's list before ChannelSaved is raised.
            this.AddChannel(channel);
            // The box is cleared so the next save does not reuse the name.
            this.channelNameTextBox.Text = string.Empty;
            if (this.ChannelSaved != null)
                this.ChannelSaved(this, new ChannelChangedEvtArgs(channel));
        }

        /// <summary>
        /// A mobile's receiver gets the mobile tab of the adjustment form; the other sites one tab
        /// each.
        /// </summary>
        private void volumeSquelchButton_Click(object sender, EventArgs e)
        {
            // If more than one mobile site is in the list, only the last one found goes to the
            // mobile tab.
            SiteList<LocalSite> fixedSites = new SiteList<LocalSite>();
            LocalActiveMobileSite mobileSite = null;
            foreach (LocalSite site in this.sites)
            {
                if (site is LocalActiveMobileSite)
                    mobileSite = site as LocalActiveMobileSite;
                else
                    fixedSites.Add(site);
            }
            // Each click makes a new non-modal form owned by this window.
            new RXAdjustmentForm(fixedSites, mobileSite).Show(this);
        }

        /// <summary>
        /// The window lives as long as the program: closing it by hand only hides it.
        /// </summary>
        private void ReceiverControl1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a user's close is turned into a hide; other reasons, such as the application
            // exiting, let the window close.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
        }
    }
}
