/*
 * Plays UDP audio streamed by the monitored sites and lets the operator mute a site by unchecking
 * it. StartAudioMonitoring binds a UdpClient on ipPort and starts a background thread that reads
 * datagrams, looks up each sender's address in mutedAddresses and writes unmuted audio to
 * audioOutput. StopAudioMonitoring closes the socket to end that thread. The site list and the
 * checked list box stay index-aligned, and the ItemCheck handler adds or removes a site's address
 * in mutedAddresses, which both threads share under a lock.
 */
namespace Galtebex.ControlPoint
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using System.Windows.Forms;
    using Galtebex.ControlPointLibrary;
    using Audio;

    /// <summary>
    /// The sites whose audio is monitored. While monitoring runs, the audio that the sites stream
    /// to IPPort (UDP) is played; a datagram is known by its sender's address, and a site that is
    /// unchecked in the list is muted.
    /// </summary>
    public class AudioMonitorForm : Form
    {
        /// <summary>
        /// Item i of this box shows sites[i]; AddSite, RemoveSite and ClearSites change both
        /// together, so e.Index in the check handler finds the right site.
        /// </summary>
        private CheckedListBox sitesListBox;
        private List<LocalSite> sites;
        /// <summary>
        /// Addresses as text, as IPAddress.ToString gives them; read by the receive thread and
        /// changed on the UI thread, so every access locks the list itself. An address can appear
        /// more than once when two unchecked sites share it.
        /// </summary>
        private List<string> mutedAddresses;
        private int ipPort = 2104;
        /// <summary>
        /// Non-null exactly while monitoring runs; Start and Stop test it so that a second call
        /// does nothing.
        /// </summary>
        private UdpClient audioSocket;
        private Thread receiveThread;
        private AudioOutput audioOutput;

        public AudioMonitorForm()
        {
            this.InitializeComponent();
            this.sites = new List<LocalSite>();
            this.mutedAddresses = new List<string>();
            this.audioOutput = new AudioOutput();
        }

        private void InitializeComponent()
        {
            this.sitesListBox = new CheckedListBox();
            base.SuspendLayout();
            this.sitesListBox.CheckOnClick = true;
            this.sitesListBox.Dock = DockStyle.Fill;
            this.sitesListBox.Name = "sitesListBox";
            this.sitesListBox.TabIndex = 0;
            this.sitesListBox.ItemCheck += new ItemCheckEventHandler(this.sitesListBox_ItemCheck);
            base.ClientSize = new System.Drawing.Size(200, 150);
            base.Controls.Add(this.sitesListBox);
            base.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            base.Name = "AudioMonitorForm";
            this.Text = "Audio Monitor";
            base.FormClosing += new FormClosingEventHandler(this.AudioMonitorForm_FormClosing);
            base.ResumeLayout(false);
        }

        public int IPPort
        {
            get { return this.ipPort; }
            // A new port takes effect at once while monitoring runs: the old socket is closed and
            // a new one is bound to the new port.
            set
            {
                if (value != this.ipPort)
                {
                    this.ipPort = value;
                    if (this.audioSocket != null)
                    {
                        this.StopAudioMonitoring();
                        this.StartAudioMonitoring();
                    }
                }
            }
        }

        public void AddSite(LocalSite site)
        {
            if (!this.sites.Contains(site))
            {
                this.sites.Add(site);
                // Added checked, so a new site is heard until the operator unchecks it.
                this.sitesListBox.Items.Add(site.Name, true);
            }
        }

        public void RemoveSite(LocalEthernetSite site)
        {
            int index = this.sites.IndexOf(site);
            if (index >= 0)
            {
                this.sites.RemoveAt(index);
                this.sitesListBox.Items.RemoveAt(index);
            }
        }

        public void ClearSites()
        {
            this.sites.Clear();
            this.sitesListBox.Items.Clear();
            // The muted addresses belong to the sites just removed, so they go too.
            lock (this.mutedAddresses)
            {
                this.mutedAddresses.Clear();
            }
        }

        public void StartAudioMonitoring()
        {
            if (this.audioSocket == null)
            {
                // If binding fails, for example because the port is in use, the constructor throws
                // and audioSocket stays null.
                this.audioSocket = new UdpClient(this.ipPort);
                this.receiveThread = new Thread(new ParameterizedThreadStart(this.ReceiveAudio));
                this.receiveThread.IsBackground = true;
                // The socket is passed as the argument, so the thread keeps its own reference
                // after Stop sets the field to null.
                this.receiveThread.Start(this.audioSocket);
            }
        }

        public void StopAudioMonitoring()
        {
            if (this.audioSocket != null)
            {
                // Closing the socket ends the blocking receive of the listening thread.
                this.audioSocket.Close();
                this.audioSocket = null;
                // Waits for the receive thread to leave, so a following Start, as in the IPPort
                // setter, never runs beside the old thread.
                this.receiveThread.Join();
            }
        }

        private void ReceiveAudio(object socket)
        {
            UdpClient udp = socket as UdpClient;
            // Receive overwrites this endpoint with each datagram's sender.
            IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
            // Both exceptions end the loop; they arise when Close in StopAudioMonitoring
            // interrupts the blocking Receive.
            try
            {
                while (true)
                {
                    byte[] audio = udp.Receive(ref sender);
                    bool muted;
                    // The lock covers only the lookup, so audio is written without holding it.
                    lock (this.mutedAddresses)
                    {
                        muted = this.mutedAddresses.Contains(sender.Address.ToString());
                    }
                    if (!muted)
                        this.audioOutput.Write(audio, audio.Length);
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// A site is known by the address it streams from: an MPTSite by its IpAddress, any other
        /// site by its ServerIPAddress as a LocalEthernetSite.
        /// </summary>
        private static string SiteAddress(LocalSite site)
        {
            if (site is MPTSite)
                return (site as MPTSite).IpAddress;
            return (site as LocalEthernetSite).ServerIPAddress;
        }

        private void sitesListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            string address = SiteAddress(this.sites[e.Index]);
            lock (this.mutedAddresses)
            {
                // NewValue is the state about to be set, because ItemCheck is raised before the
                // box changes. Remove takes out only one copy, so when two unchecked sites share
                // an address, checking one leaves it muted.
                if (e.NewValue == CheckState.Checked)
                    this.mutedAddresses.Remove(address);
                else
                    this.mutedAddresses.Add(address);
            }
        }

        /// <summary>
        /// Closing the window only hides it; monitoring goes on until Stop.
        /// </summary>
        private void AudioMonitorForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Other close reasons, such as the application ending, let the form close.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
        }
    }
}
