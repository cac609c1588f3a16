/*
 * Edits one site in a Windows Forms page: its location in degrees, minutes and seconds or in
 * decimal minutes, with an MGRS box kept in step; its colour, bearing line width and marker size;
 * its receiver and CIV addresses; and its link settings (COM port, modem, IP address or URL,
 * polled port). Setting PageSite picks a SiteType from the site's runtime class, and the Type
 * setter shows and hides the controls to suit it. Load then fills every control from the site and
 * attaches the location handlers last, and the owner calls InstalEventHandlers afterwards. Most
 * edits are written straight into the site. Type, address, slave ID and polled-port changes also
 * go out through events. Three flags stop the location boxes and the MGRS box from feeding each
 * other in a loop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Galtebex.ControlPointLibrary;
using Galtebex.Utilities;
using Galtebex.GeoConversion;

namespace Galtebex.ControlPoint
{
    public partial class SiteDialogPage : UserControl
    {
        #region Constructor
        /// <summary>
        /// Takes the site to edit. All dialog controls exist once InitializeComponent returns, and
        /// the PageSite setter needs them because it selects combo items and sets their visibility.
        /// </summary>
        public SiteDialogPage (LocalSite s)
        {
            InitializeComponent ();
            PageSite = s;
	        // siteEnabled is only copied from the site here. Later the checkbox changes only this
	        // field and never writes back to the site.
	        siteEnabled = PageSite.Enabled;
        }
        #endregion

        #region members
        /// <summary>
        /// Setting this also sets Type, selects the matching items in the site-type and DF combos,
        /// and subscribes to the site's SiteMoveEnded event.
        /// </summary>
        public LocalSite PageSite {
            get { return site; }
            set
            {
                site = value;
                // The first class that matches wins. Every local class maps to the DDF6001 DF
                // type, and an MPTSite maps to MPT over TCP. If the site matches none of these
                // classes, Type is not assigned and the type field keeps its old value.
                if (site is PolledSite)
                {
                    Type = new SiteType(SiteType.DFType.DDF6001, SiteType.ComType.POLLED);
                }
                else if (site is LocalModemSite)
                {
                    Type = new SiteType(SiteType.DFType.DDF6001, SiteType.ComType.MODEM);
                }
                else if (site is LocalCOMSite)
                {
                    Type = new SiteType(SiteType.DFType.DDF6001, SiteType.ComType.LOCALCOM);
                }
                else if (site is LocalTCPSite)
                {
                    Type = new SiteType(SiteType.DFType.DDF6001, SiteType.ComType.TCP);
                }
                else if (site is LocalUDPSite)
                {
                    Type = new SiteType(SiteType.DFType.DDF6001, SiteType.ComType.UDP);
                }
                else if (site is MPTSite)
                {
                    Type = new SiteType(SiteType.DFType.MPT, SiteType.ComType.TCP);
                }
                // The cast assumes the ComType values follow the order of the combo's items:
                // Polled 0, Direct Serial 1, Modem 2, TCP/IP 3, UDP/IP 4.
                // dfComboBox_SelectedIndexChanged lists the same mapping case by case.
                siteComboBox.SelectedIndex = (int)type.CommunicationsType;
                // dfComboBox's SelectedIndexChanged is wired in InitializeComponent, so this
                // assignment runs dfComboBox_SelectedIndexChanged whenever the index actually
                // changes. That handler rebuilds type and refreshes the receiver and address
                // lists.
                dfComboBox.SelectedIndex = (int)type.DirectionFinderType;
                // The delegate is kept in a field so that PlaceAtTypedPosition and
                // RemoveSiteEventHandlers can detach the same instance they attached.
                MoveEndedEventHandler = new EventHandler(SiteEndedMove);
                site.SiteMoveEnded += (MoveEndedEventHandler);
            }
        }
        #endregion

        #region SiteType
        private SiteType type;
        /// <summary>
        /// Assigning a type reconfigures the page. For a DDF6001 the work is passed to
        /// Setup6001Site. For an MPT only the network controls are kept, the CIV address group is
        /// hidden, and the link type is fixed at TCP/IP.
        /// </summary>
        public SiteType Type
        {
            get { return type; }
            set
            {
                // The field is stored before any branch runs because Setup6001Site reaches
                // BuildCOMPortComboBoxList, which reads this field and not the value passed in.
                type = value;
                if (value.DirectionFinderType == SiteType.DFType.DDF6001)
                {
                    Setup6001Site(value);
                }
                else
                {
                    urlRadioButton.Show();
                    comPortBox.Hide();
                    label11.Hide();
                    IPAddressText.Show();
                    IPPort.Show();
                    label18.Show();
                    ipRadioButton.Show();
                    phoneText.Hide();
                    label19.Hide();
                    label20.Hide();
                    modemSetup.Hide();
                    // This is a direct cast, so any site that is not an MPTSite throws
                    // InvalidCastException here.
                    MPTSite s = (MPTSite)site;
                    // Only one of the IP box and the URL box is visible at a time. The site's
                    // URLEnabled flag decides which one, and the radio buttons are set to match.
                    if (s.URLEnabled)
                    {
                        ipRadioButton.Checked = false;
                        IPAddressText.Hide();
                        urlTextBox.Show();
                        urlRadioButton.Checked = true;
                    }
                    else
                    {
                        ipRadioButton.Checked = true;
                        IPAddressText.Show();
                        urlTextBox.Hide();
                        urlRadioButton.Checked = false;
                    }
                    IPAddressText.Text = s.IpAddress;
                    IPPort.Value = s.IpPort;
                    urlTextBox.Text = s.URL;
                    // The CIV address group has no use for an MPT, so it is hidden. Setup6001Site
                    // shows it again.
                    groupBox1.Visible = false;
                    siteComboBox.Enabled = false;
                    siteComboBox.SelectedItem = "TCP/IP";
                }
                return;
            }
        }
        /// <summary>
        /// Lays out the controls for a DDF6001 site in three steps. First it chooses network
        /// controls or COM port controls. Then it chooses whether the modem fields show. Finally it
        /// copies the site's current values into whichever fields apply.
        /// </summary>
        private void Setup6001Site(SiteType value)
        {
            // set up appropraite controls
            if ((value.CommunicationsType == SiteType.ComType.TCP) || (value.CommunicationsType == SiteType.ComType.UDP))
            {
                urlRadioButton.Show();
                comPortBox.Hide();
                label11.Hide();
                IPAddressText.Show();
                IPPort.Show();
                label18.Show();
                ipRadioButton.Show();
                // TCP and UDP sites are both reached through LocalEthernetSite. A site of any
                // other class throws InvalidCastException on this cast.
                LocalEthernetSite les = (LocalEthernetSite)site;
                if (les.URLEnabled)
                {
                    ipRadioButton.Checked = false;
                    IPAddressText.Hide();
                    urlTextBox.Show();
                    urlRadioButton.Checked = true;
                }
                else
                {
                    ipRadioButton.Checked = true;
                    IPAddressText.Show();
                    urlTextBox.Hide();
                    urlRadioButton.Checked = false;
                }
            }
            else
            {
                comPortBox.Show();
                // The COM list is rebuilt each time the page switches to a serial, modem or polled
                // type, because each of these fills the list differently.
                BuildCOMPortComboBoxList ();
                label11.Show();
                IPAddressText.Hide();
                IPPort.Hide();
                label18.Hide();
                ipRadioButton.Hide();
                urlRadioButton.Hide();
                urlTextBox.Hide();
            }
            if (value.CommunicationsType == SiteType.ComType.MODEM)
            {
                phoneText.Show();
                label19.Show();
                label20.Show();
                modemSetup.Show();
            }
            else
            {
                phoneText.Hide();
                label19.Hide();
                label20.Hide();
                modemSetup.Hide();
            }
            // Audio monitoring is offered only for TCP and UDP. It is hidden first, and the TCP
            // and UDP cases show it again.
            monitorAudioCheckbox.Hide();
            switch (value.CommunicationsType)
            {
                case SiteType.ComType.TCP:
                    IPAddressText.Text = (site as LocalEthernetSite).ServerIPAddress;
                    IPPort.Text = (site as LocalEthernetSite).ServerPort.ToString();
                    urlTextBox.Text = (site as LocalEthernetSite).URL;
                    monitorAudioCheckbox.Show();
                    monitorAudioCheckbox.Checked = site.AudioMonitoringEnabled;
                    break;
                case SiteType.ComType.UDP:
                    IPAddressText.Text = (site as LocalEthernetSite).ServerIPAddress;
                    IPPort.Text = (site as LocalEthernetSite).ServerPort.ToString();
                    urlTextBox.Text = (site as LocalEthernetSite).URL;
                    monitorAudioCheckbox.Show();
                    monitorAudioCheckbox.Checked = site.AudioMonitoringEnabled;
                    break;
                case SiteType.ComType.MODEM:
                    phoneText.Text = (site as LocalModemSite).PhoneNumber;
                    modemSetup.Text = (site as LocalModemSite).ProgramOriginateStr;
                    break;
                default:
                    break;
            }
            // These two lines undo what the MPT branch of Type did, so a page switched back from
            // MPT to DDF6001 regains its address group and a usable site-type combo.
            groupBox1.Visible = true;
            siteComboBox.Enabled = true;
        }
        #endregion

        #region Local Variables
        private LocalSite site;
        private System.EventHandler MoveEndedEventHandler;
        /// <summary>
        /// Set while SiteEndedMove refills the boxes from the site. latLocChange and longLocChange
        /// then skip, so the values they would compute are not written back to the site.
        /// </summary>
        private bool externalUpdate = false;
        /// <summary>
        /// Set while the lat/long handlers write MGRSTextBox. The MGRS handlers then do not parse
        /// that text again and overwrite the location.
        /// </summary>
        private bool inhibitMGRSTextChange = false;
        /// <summary>
        /// Set while the MGRS handlers fill the lat/long boxes. Each box assignment raises
        /// TextChanged, and this flag stops those changes from rebuilding the location from
        /// half-updated boxes.
        /// </summary>
        private bool inhibitLatLongTextChange = false;
        /// <summary>
        /// The palette. An index into this array is also the item index in siteColorBox, and
        /// siteColorBox_DrawItem depends on that.
        /// </summary>
        private Color[] siteColors;
        /// <summary>
        /// A copy of OptionsDialog.DisplayMinutes taken at Load. When true, decimal minutes are
        /// shown in latMinFloat and longMinFloat. When false, whole minutes and seconds are shown
        /// in separate boxes.
        /// </summary>
        private bool dispMin;
        /// <summary>
        /// Set by dfComboBox_SelectedIndexChanged while it moves siteComboBox.
        /// siteComboBox_SelectedIndexChanged then skips, and the DF handler raises SiteTypeChanged
        /// once on its own.
        /// </summary>
        private bool inhibitSelectionChange = false;
        #endregion

        #region Events
        public delegate void SiteEventHandler(object sender, SiteDialogSiteEventArgs e);
        public delegate void SitePolledPortEvent(object sender, SiteDialogPolledPortEventArgs e);

        /// <summary>
        /// Raised with the new SiteType and the site whenever the user changes the DF type or the
        /// link type.
        /// </summary>
        public event SiteEventHandler SiteTypeChanged;
		public event EventHandler CIVAddressSelected;
        public event EventHandler SlaveIDSelected;
        public event SitePolledPortEvent PolledPortChanged;
        /// <summary>
        /// Raised to ask the owner which port this polled site uses. The handler writes the answer
        /// into the args object it is passed.
        /// </summary>
        public event SitePolledPortEvent GetSitePolledPort;
        #endregion

        /// <summary>
        /// A public field the owner reads. The enabled checkbox changes only this field and never
        /// changes site.Enabled.
        /// </summary>
        public bool siteEnabled;

		/// <summary>
		/// Rebuilds both CIV lists with the addresses 1 to 127. An address is left out when its
		/// uppercase hex text, with no leading zero, is in value, unless it is this site's own DF
		/// address (for the DF list) or receiver address (for the RX list). For example, if value
		/// holds "4A", then 74 is missing from both lists unless it belongs to this site. Items are
		/// stored as uint, which is what the SelectedItem assignments elsewhere compare against.
		/// </summary>
		public List<string> UsedCIVAddresses {
            set
            {
                dfAddressBox.Items.Clear ();
                rxAddressBox.Items.Clear ();
                for (uint i = 1; i < 128; i++)
                {
                    if (site.df.dfAddress == (i))
                    {
                        dfAddressBox.Items.Add(i);
                    }
                    else if (!value.Contains(i.ToString("X")))
                    {
                        dfAddressBox.Items.Add(i);
                    }
                    if (site.ReceiverAddress == (i))
                    {
                        rxAddressBox.Items.Add(i);
                    }
                    else if (!value.Contains(i.ToString("X")))
                    {
                        rxAddressBox.Items.Add(i);
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the slave ID list with 1 to 254 as strings. The site's own ID is added even
        /// when value lists it, so its current selection can still be shown.
        /// </summary>
        public List<uint> UsedSlaveIDs
        {
            set
            {
                slaveIDBox.Items.Clear();
                for (uint i = 1; i < 255; i++)
                {
                    if (i == site.SlaveId)
                    {
                        slaveIDBox.Items.Add(i.ToString());
                    }
                    if (!value.Contains(i))
                    {
                        slaveIDBox.Items.Add(i.ToString());
                    }
                }
            }
        }

        #region Events and Methods

        #region SiteDialog Initialization
        /// <summary>
        /// Runs once when the page is first loaded, after PageSite has already set up the
        /// type-dependent controls.
        /// </summary>
        private void SiteDialogPage_Load(object sender, EventArgs e)
        {
            siteColors = new Color[10];
            siteColors[0] = System.Drawing.Color.Black;
            siteColors[1] = Color.Red;
            siteColors[2] = Color.Blue;
            siteColors[3] = Color.Green;
            siteColors[4] = Color.Yellow;
            siteColors[5] = Color.Brown;
            siteColors[6] = Color.Cyan;
            siteColors[7] = Color.Violet;
            siteColors[8] = Color.LightBlue;
            siteColors[9] = Color.Chartreuse;
            for (int i = 0; i < siteColors.Length; i++)
            {
                // The item text is never shown, because siteColorBox is owner-drawn and paints a
                // swatch from siteColors by index. The items are there to give each colour an
                // index.
                siteColorBox.Items.Add(siteColors[i].ToString());
            }
            int count = 0;
            foreach (Color c in siteColors)
            {
                // Colours are compared by ARGB value, so a named colour and an unnamed one with
                // the same value still match. If the site's colour is not in the palette, nothing
                // is selected.
                if (site.color.ToArgb() == (c.ToArgb()))
                {
                    siteColorBox.SelectedIndex = count;
                    break;
                }
                count++;
            }
            dispMin = OptionsDialog.DisplayMinutes;
            // Only one set of minute boxes is visible at a time. Hiding the whole-minute and
            // second boxes also hides their ' and " marks.
            if (dispMin)
            {
                latMinText.Hide();
                longMinText.Hide();
                latSecText.Hide();
                longSecText.Hide();
                label3.Hide();
                label4.Hide();
                label5.Hide();
                label6.Hide();
            }
            else
            {
                label21.Hide();
                label22.Hide();
                latMinFloat.Hide();
                longMinFloat.Hide();
            }
            if (OptionsDialog.ShowMGRS)
            {
                MGRSLabel.Visible = true;
                MGRSTextBox.Visible = true;
            }
            else
            {
                MGRSLabel.Visible = false;
                MGRSTextBox.Visible = false;
            }
            // The items are strings, so the width is turned into text before the lookup. A width
            // that is not among 1, 2, 4, 6 or 8 gives -1, which leaves the combo with no
            // selection.
            lineWidthBox.SelectedIndex = lineWidthBox.Items.IndexOf(site.bearingLineWidth.ToString());
            // The marker is square, so only its height is looked up.
            sizeComboBox.SelectedIndex = sizeComboBox.Items.IndexOf(site.size.Height.ToString());
            // These selections take effect only if UsedCIVAddresses has already filled the lists
            // with uint items. With empty lists nothing is selected.
            rxAddressBox.SelectedItem = site.ReceiverAddress;
            dfAddressBox.SelectedItem = site.df.dfAddress;
            // Runs before the location handlers are attached at the end of Load, so filling the
            // boxes here does not write the rounded box values back into the site.
            FillLocationTextBoxes();
            if (site.rx == null)
            {
                site.SetReceiver(Receiver.RXTYPE.AOR5000);
            }
            // This must come before the switch. Whether "AOR SR2200" is present changes which
            // index "Other" has.
            CheckForSR2200();
            switch (site.rx.RxType)
            {
                case Receiver.RXTYPE.AOR5000:
                    this.rxComboBox.SelectedIndex = 0;
                    this.rxAddressBox.Show();
                    this.rxAddressBox.Enabled = true;
                    break;
                case Receiver.RXTYPE.AOR8600:
                    this.rxComboBox.SelectedIndex = 1;
                    this.rxAddressBox.Enabled = false;  
                    this.rxAddressBox.Show();
                    break;
                case Receiver.RXTYPE.ICOM:
                    this.rxComboBox.SelectedIndex = 2;
                    this.rxAddressBox.Enabled = false;
                    this.rxAddressBox.Show();
                    break;
                case Receiver.RXTYPE.PCR1500:
                    this.rxAddressBox.Hide();
                    this.rxComboBox.SelectedIndex = 3;
                    break;
                case Receiver.RXTYPE.SR2200:
                    this.rxComboBox.SelectedIndex = 4;
                    this.rxAddressBox.Hide();
                    break;
                case Receiver.RXTYPE.OTHER:
                    this.rxAddressBox.Hide();
                    // "Other" is always the last item, but it is index 4 or 5 depending on whether
                    // CheckForSR2200 left the SR2200 entry in.
                    this.rxComboBox.SelectedIndex = this.rxComboBox.Items.Count - 1;
                    break;
            }
            if (site is LocalModemSite)
            {
                this.phoneText.Text = (site as LocalModemSite).PhoneNumber;
                this.modemSetup.Text = (site as LocalModemSite).ProgramOriginateStr;
            }
            enabledCheckBox.Checked = site.Enabled;
            localChkBox.Checked = site.local;
            monitorAudioCheckbox.Checked = site.AudioMonitoringEnabled;
            if (OptionsDialog.SlaveConnectionEnabled)
            {
                slaveIDLabel.Visible = true;
                slaveIDBox.Visible = true;
                if (site.SlaveId > 0)
                {
                    slaveIDBox.SelectedItem = site.SlaveId.ToString();
                }
                // Attached only after the initial selection is made, so loading the page neither
                // writes the ID back nor raises SlaveIDSelected.
                slaveIDBox.SelectedIndexChanged += new EventHandler(slaveIDBox_SelectedIndexChanged);
            }
            else
            {
                slaveIDLabel.Visible = false;
                slaveIDBox.Visible = false;
            }
            // create event handlers for location related tuff
            latDir.SelectedIndexChanged += new EventHandler(latLocChange);
            latDegText.TextChanged += new EventHandler(latLocChange);
            latMinText.TextChanged += new EventHandler(latLocChange);
            latSecText.TextChanged += new EventHandler(latLocChange);
            lonDir.SelectedIndexChanged += new EventHandler(longLocChange);
            longDegText.TextChanged += new EventHandler(longLocChange);
            longMinText.TextChanged += new EventHandler(longLocChange);
            longSecText.TextChanged += new EventHandler(longLocChange);
            MGRSTextBox.TextChanged += new EventHandler(MGRSTextBox_TextChanged);
            MGRSTextBox.Validating += new System.ComponentModel.CancelEventHandler(MGRSTextBox_Validating);
        }

        /// <summary>
        /// Keeps "AOR SR2200" in the receiver list only when the site's DF is an MPT. It is
        /// inserted at index 4, just before "Other", and removed for any other DF type. The
        /// decision reads site.df.dfType, not dfComboBox. If the entry is not found, i ends on the
        /// last index, but i is then never used.
        /// </summary>
        private void CheckForSR2200()
        {
            bool foundSR2200 = false;
            int i = -1;
            foreach (string p in this.rxComboBox.Items)
            {
                i++;
                if (p.Contains("SR2200"))
                {
                    foundSR2200 = true;
                    break;
                }
            }
            if (site.df.dfType == DirectionFinder.DFTYPE.MPT)
            {
                if (!foundSR2200)
                {
                    rxComboBox.Items.Insert(4, "AOR SR2200");
                }
            }
            else
            {
                if (foundSR2200)
                {
                    object o = rxComboBox.Items[i];
                    rxComboBox.Items.Remove(o);
                }
            }
        }
        #endregion // Sitedialog intialization

        /// <summary>
        /// Attaches the handlers that write receiver, address and type choices into the site. It is
        /// kept apart from Load so the owner can attach them only after the initial selections are
        /// made. Each call attaches another copy of each handler.
        /// </summary>
        public void InstalEventHandlers()
        {
            // create event handlers for controls that can change the underlying site
            rxComboBox.SelectedIndexChanged += new EventHandler(rxComboBox_SelectedIndexChanged);
            rxAddressBox.SelectedIndexChanged += new EventHandler(rxAddressBox_SelectedIndexChanged);
            dfAddressBox.SelectedIndexChanged += new EventHandler(dfAddressBox_SelectedIndexChanged);
			siteComboBox.SelectedIndexChanged += new EventHandler(siteComboBox_SelectedIndexChanged);
            dfComboBox.SelectedIndexChanged += new EventHandler(dfComboBox_SelectedIndexChanged);
        }

        #region Direction bearing line

        #region Site colors

        /// <summary>
        /// Paints each item as a swatch of its palette colour, inset 2 pixels inside the background
        /// that FillSiteBackground paints.
        /// </summary>
        private void siteColorBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index >= 0 && e.Index < siteColors.Length)
            {
                Rectangle r = FillSiteBackground(e);
                r.Inflate(-2, -2);
                SolidBrush b = new SolidBrush(siteColors[e.Index]);
                e.Graphics.FillRectangle(b, r);
                b.Dispose();
            }
        }
        private Rectangle FillSiteBackground(DrawItemEventArgs e)
        {
            Rectangle r = e.Bounds;
            Color fillColor = Color.White;
            Color borderColor = siteColors[e.Index];
            // The selection background is the RGB inverse of the item's colour, so the swatch
            // stays visible. For example, Red (255,0,0) is drawn on (0,255,255).
            Color selectedColor = Color.FromArgb(~borderColor.R & 0xff, ~borderColor.G & 0xff, ~borderColor.B & 0xff);
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                fillColor = selectedColor;
            }
            e.Graphics.FillRectangle(new SolidBrush(fillColor), r);
            return r;
        }

        #endregion // site colors

        #region line widths

        /// <summary>
        /// Previews each width as a horizontal line in the site's colour, drawn across the full
        /// item at its vertical midpoint. The selected item gets the inverse of the site colour as
        /// its background.
        /// </summary>
        private void lineWidthBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0)
            {
                return;
            }
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                Color selectedColor = Color.FromArgb(
                    ~site.color.R & 0xff,
                    ~(site.color.G) & 0xff,
                    ~(site.color.B) & 0xff);
                e.Graphics.FillRectangle(new SolidBrush(selectedColor),
                    e.Bounds);
            }
            else
            {
                e.Graphics.FillRectangle(Brushes.White, e.Bounds);
            }
            Rectangle r = e.Bounds;
            Point leftPoint = new Point(r.Left, (e.Bounds.Bottom + e.Bounds.Top) / 2);
            r = e.Bounds;
            Point rightPoint = new Point(r.Right, (e.Bounds.Bottom + e.Bounds.Top) / 2);
            // The item text is the pen width. Item "6" gives a 6-pixel line.
            Pen lwPen = new Pen(site.color, Convert.ToInt32(lineWidthBox.Items[e.Index]));
            e.Graphics.DrawLine(lwPen, leftPoint, rightPoint);
            lwPen.Dispose();
        }
        #endregion // line widths

        #region size

        /// <summary>
        /// Called for each item because the combo is OwnerDrawVariable. The item is enlarged only
        /// when the square would not fit with 3 pixels to spare. For example, with a supplied
        /// height of 15, item "8" stays at 15, while "16" becomes 20 by 20.
        /// </summary>
        private void sizeComboBox_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            //Set suggested height and width to size of items in pixels
            int iSize = Convert.ToInt32(sizeComboBox.Items[e.Index]);
            if (iSize > e.ItemHeight - 3)
            {
                e.ItemHeight = iSize + 4;
                e.ItemWidth = iSize + 4;
            }
        }

        /// <summary>
        /// Draws each size as a filled square in the site's colour, centred in the item. Selection
        /// uses the same inverse-colour background as the line width list.
        /// </summary>
        private void sizeComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index >= 0)
            {
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    Color selectedColor = Color.FromArgb(
                        ~site.color.R & 0xff,
                        ~(site.color.G) & 0xff,
                        ~(site.color.B) & 0xff);
                    e.Graphics.FillRectangle(new SolidBrush(selectedColor),
                        e.Bounds);
                }
                else
                {
                    e.Graphics.FillRectangle(Brushes.White, e.Bounds);
                }
                int iSize = Convert.ToInt32(sizeComboBox.Items[e.Index]);
                SolidBrush b = new SolidBrush(site.color);
                // This is the midpoint minus half the size. With bounds from 0 to 20 and a size of
                // 16, top is 10 - 8 = 2.
                int top = ((e.Bounds.Top + e.Bounds.Bottom) / 2) - (iSize / 2);
                int left = ((e.Bounds.Left + e.Bounds.Right) / 2) - (iSize / 2);
                Rectangle r = new Rectangle(left, top, iSize, iSize);
                e.Graphics.FillRectangle(b, r);
                b.Dispose();
            }
        }
        #endregion // size

        private void siteColorBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.site.color = siteColors[siteColorBox.SelectedIndex];
            // Both combos draw their previews in site.color, so they are redrawn to show the new
            // colour.
            sizeComboBox.Invalidate();
            lineWidthBox.Invalidate();
        }
        private void sizeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int iSize = Convert.ToInt32(sizeComboBox.SelectedItem);
            System.Drawing.Size s = new System.Drawing.Size(iSize, iSize);
            site.size = s;
        }

        #endregion // bearing line

        #region Location related tuff

        /// <summary>
        /// Rebuilds the latitude from the boxes, keeps the current longitude, and then writes the
        /// matching MGRS text. It is skipped while the boxes are being filled from the site or from
        /// MGRS.
        /// </summary>
        private void latLocChange(object sender, EventArgs e)
        {
            if (!inhibitLatLongTextChange && !externalUpdate)
            {
                // For example, 45° 30' 36" gives 45 + 0.5 + 0.01 = 45.51.
                double d = (double)latDegText.Value + ((double)latMinText.Value / 60.0) + ((double)latSecText.Value / 3600.0);
                double m;
                // In decimal-minute mode the float box replaces the minutes and seconds. If its
                // text does not parse, the hidden whole-minute and second boxes are used instead.
                if (dispMin && double.TryParse(latMinFloat.Text, out m))
                {
                    d = (double)latDegText.Value + (m / 60.0);
                }
                // Index 1 is "S" (or "W" for longitude), so southern and western values are stored
                // as negative.
                if (latDir.SelectedIndex == 1)
                {
                    d = -d;
                }
                site.location = new GeographicalLocation(d, site.location.longitude.Value);
                // PlaceAtTypedPosition sets IsMoving to false before calling this method again, so
                // the call does not recurse.
                if (site.IsMoving) PlaceAtTypedPosition();
                inhibitMGRSTextChange = true;
                MGRSTextBox.Text = site.location.ToString(GeographicalLocation.LocationFormat.MGRS);
                inhibitMGRSTextChange = false;
            }
        }

        /// <summary>
        /// Mirrors latLocChange for the longitude. It keeps the current latitude, and index 1 of
        /// lonDir ("W") makes the value negative.
        /// </summary>
        private void longLocChange(object sender, EventArgs e)
        {
            if (!inhibitLatLongTextChange && !externalUpdate)
            {
                double d = (double)longDegText.Value + ((double)longMinText.Value / 60.0) + ((double)longSecText.Value / 3600.0);
                double m;
                if (dispMin && double.TryParse(longMinFloat.Text, out m))
                {
                    d = (double)longDegText.Value + (m / 60.0);
                }
                if (lonDir.SelectedIndex == 1)
                {
                    d = -d;
                }
                site.location = new GeographicalLocation(site.location.latitude.Value, d);
                if (site.IsMoving) PlaceAtTypedPosition();
                inhibitMGRSTextChange = true;
                MGRSTextBox.Text = site.location.ToString(GeographicalLocation.LocationFormat.MGRS);
                inhibitMGRSTextChange = false;
            }
        }

        /// <summary>
        /// A new site follows the mouse on the map until it is dropped there. A typed position
        /// places it instead: it follows no more and stands where the lat/long boxes show, so
        /// they are not refilled from the point the mouse gave.
        /// </summary>
        private void PlaceAtTypedPosition()
        {
            // The handler is detached only while IsMoving changes and is attached again straight
            // after, so later moves still refill the boxes.
            site.SiteMoveEnded -= MoveEndedEventHandler;
            site.IsMoving = false;
            site.SiteMoveEnded += MoveEndedEventHandler;
            // Both handlers run again because the one that triggered this call rebuilt only its
            // own coordinate. Each now rebuilds its coordinate from the typed boxes and refreshes
            // the MGRS text.
            latLocChange(this, EventArgs.Empty);
            longLocChange(this, EventArgs.Empty);
        }

        private void MGRSTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Mono validates every child on close, also a hidden box (MGRS not shown, or another
            // site's page), which would round the site's typed position to the text's metre.
            if (!inhibitMGRSTextChange && MGRSTextBox.Visible)
            {
                double lat;
                double lon;
                // A non-zero return means the text could not be converted. Setting Cancel keeps
                // the focus in the box until the entry is corrected.
                if (MGRS.Convert_MGRS_To_Geodetic(MGRSTextBox.Text, out lat, out lon) != 0)
                {
                    e.Cancel = true;
                    MessageBox.Show(
                        "Improper entry of MGRS coordinates. Try again.",
                        "Illegal MGRS Coordinates");
                }
                else
                {
                    // The converter returns radians, and 57.29577951308232 is 180/π. For example,
                    // 0.5 rad becomes about 28.648°.
                    site.location = new GeographicalLocation(
                        57.29577951308232 * lat,
                        57.29577951308232 * lon);
                    inhibitLatLongTextChange = true;
                    FillInLatLongLocationTextBoxes();
                    inhibitLatLongTextChange = false;
                }
            }
        }

        /// <summary>
        /// Applies the MGRS text on every change that parses. Partial or invalid text is ignored
        /// here without a message, and MGRSTextBox_Validating reports it later.
        /// </summary>
        private void MGRSTextBox_TextChanged(object sender, EventArgs e)
        {
            double lat;
            double lon;
            if (!inhibitMGRSTextChange && MGRS.Convert_MGRS_To_Geodetic(MGRSTextBox.Text, out lat, out lon) == 0)
            {
                site.location = new GeographicalLocation(
                    57.29577951308232 * lat,
                    57.29577951308232 * lon);
                inhibitLatLongTextChange = true;
                FillInLatLongLocationTextBoxes();
                inhibitLatLongTextChange = false;
            }
        }

        /// <summary>
        /// Runs when the site's SiteMoveEnded is raised. externalUpdate stops the refill from being
        /// read back through the lat/long handlers.
        /// </summary>
        private void SiteEndedMove(object sender, EventArgs e)
        {
            externalUpdate = true;
            FillLocationTextBoxes();
            externalUpdate = false;
        }
        private void FillLocationTextBoxes()
        {
            FillInLatLongLocationTextBoxes();
            MGRSTextBox.Text = site.location.ToString(GeographicalLocation.LocationFormat.MGRS);
        }
        /// <summary>
        /// Splits the site's location into the visible boxes. Each assignment raises TextChanged or
        /// SelectedIndexChanged, which is why callers set externalUpdate or
        /// inhibitLatLongTextChange first.
        /// </summary>
        private void FillInLatLongLocationTextBoxes()
        {
            if (site.location.latitude.Direction == Latitude.LatDir.NORTH)
            {
                latDir.SelectedIndex = 0;
            }
            else
            {
                latDir.SelectedIndex = 1;
            }
            if (site.location.longitude.Direction == Longitude.LongDir.EAST)
            {
                lonDir.SelectedIndex = 0;
            }
            else
            {
                lonDir.SelectedIndex = 1;
            }
            latDegText.Text = site.location.latitude.degrees.ToString();
            longDegText.Text = site.location.longitude.degrees.ToString();
            if (dispMin)
            {
                // Seconds are folded into decimal minutes. For example, 30' 36" becomes 30.6,
                // shown as "30.6" by the "#0.0##" format.
                double lat = site.location.latitude.minutes + (site.location.latitude.seconds / 60.0);
                double lon = site.location.longitude.minutes + (site.location.longitude.seconds / 60.0);
                latMinFloat.Text = lat.ToString("#0.0##");
                longMinFloat.Text = lon.ToString("#0.0##");
            }
            else
            {
                latMinText.Text = site.location.latitude.minutes.ToString();
                latSecText.Text = site.location.latitude.seconds.ToString("#0.0#");
                longMinText.Text = site.location.longitude.minutes.ToString();
                longSecText.Text = site.location.longitude.seconds.ToString("#0.0#");
            }
        }
        #endregion // location

        #region Remove

        /// <summary>
        /// Detaches this page from the site's SiteMoveEnded, so the site no longer calls back into
        /// a page that has been discarded.
        /// </summary>
        public void RemoveSiteEventHandlers()
        {
            site.SiteMoveEnded -= (MoveEndedEventHandler);
        }
        #endregion //remove

        #region Site and Control point change members
        #region Data Collection System
        /// <summary>
        /// Applies the chosen receiver to the site and sets its CIV address. The AOR5000 uses the
        /// address box. The AOR8600 and ICOM are set to the DF address plus 32. Every other choice
        /// is fixed at 74. dfComboBox_SelectedIndexChanged calls this with a null sender.
        /// </summary>
        private void rxComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (this.rxComboBox.SelectedIndex)
            {
                case 0:
                    site.SetReceiver(Receiver.RXTYPE.AOR5000);
                    if (this.rxAddressBox.SelectedItem == null)
                    {
                        // FindString matches the start of the item text, which for these uint
                        // items is the decimal number. If 74 is not in the list, the index is -1
                        // and no address is taken.
                        rxAddressBox.SelectedIndex = rxAddressBox.FindString("74");
                    }
                    if (this.rxAddressBox.SelectedItem != null)
                    {
                        this.site.ReceiverAddress = ((uint)this.rxAddressBox.SelectedItem);
                        this.rxAddressBox.Enabled = true;	
                        this.rxAddressBox.Show();
                        this.label16.Show ();
						this.rxAddressBox.SelectedItem = this.site.ReceiverAddress;
                    }
                    break;
                case 1:
                    this.site.SetReceiver(Receiver.RXTYPE.AOR8600);
                    // For example, a DF address of 20 gives a receiver address of 52. The
                    // selection follows it only if 52 is in the list.
                    this.site.ReceiverAddress = site.df.dfAddress + (32);
                    this.rxAddressBox.SelectedItem = this.site.ReceiverAddress;
                    this.rxAddressBox.Hide();
                    this.rxAddressBox.Enabled = false;
                    this.label16.Hide ();
                    break;
                case 2:
                    this.site.SetReceiver(Receiver.RXTYPE.ICOM);
                    this.site.ReceiverAddress = site.df.dfAddress + (32);
                    this.rxAddressBox.SelectedItem = this.site.ReceiverAddress;
                    this.rxAddressBox.Hide();
                    this.rxAddressBox.Enabled = false;
                    this.label16.Hide ();
                    break;
                case 3: // PCR1500
                    this.site.SetReceiver(Receiver.RXTYPE.PCR1500);
                    this.site.ReceiverAddress = (74);
                    this.rxAddressBox.Hide();
                    label16.Hide ();
                    break;
                case 4: // SR2200
                    // Index 4 is the SR2200 only when CheckForSR2200 has inserted it. Otherwise
                    // index 4 is "Other", so the item text decides.
                    if ((this.rxComboBox.SelectedItem as string).Contains("SR2200"))
                    {
                        this.site.SetReceiver(Receiver.RXTYPE.SR2200);
                        this.site.ReceiverAddress = (74);
                        this.rxAddressBox.Hide();
                        label16.Hide();
                    }
                    else
                    {
                        this.site.SetReceiver(Receiver.RXTYPE.OTHER);
                        this.site.ReceiverAddress = (74);
                        this.rxAddressBox.Hide();
                        label16.Hide();
                    }
                    break;
                case 5: // other
                        this.site.SetReceiver(Receiver.RXTYPE.OTHER);
                        this.site.ReceiverAddress = (74);
                        this.rxAddressBox.Hide();
                        label16.Hide();
                    break;
                default:
                    break;
            }
        }
        #endregion //Site Control

        #region DF Line
        private void lineWidthBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            site.bearingLineWidth = Convert.ToInt32(lineWidthBox.SelectedItem);
        }
        #endregion //DF Line

        #region Address Box
        #region DF CIV Address
        /// <summary>
        /// Swaps the DF address in the receiver list. The old DF address goes back into the RX
        /// list, the new one is stored, and then it is taken out of the RX list, so the two boxes
        /// cannot hold the same address. The old address must be added back before it is
        /// overwritten.
        /// </summary>
        private void dfAddressBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            AddSingleEntryToRXAddressBox(site.df.dfAddress);
            if (this.dfAddressBox.SelectedItem != null)
            {
                site.df.dfAddress = (uint)dfAddressBox.SelectedItem;
            }
            // Indexes 1 and 2 are the AOR8600 and ICOM, whose receiver address follows the DF
            // address plus 32.
            if ((rxComboBox.SelectedIndex == 1)
                || (rxComboBox.SelectedIndex == 2))
            {
                rxAddressBox.SelectedItem = site.df.dfAddress + 32;
            }
            if (CIVAddressSelected != null)
            {
                CIVAddressSelected.Invoke(this, new EventArgs());
            }
			RemoveSingleEntryFromRXAddressBox (site.df.dfAddress);
        }
        #endregion // dfCIV address
        #region RX CIV Address
        /// <summary>
        /// The mirror of dfAddressBox_SelectedIndexChanged for the receiver address. It is skipped
        /// for the PCR1500, whose address is fixed at 74.
        /// </summary>
        private void rxAddressBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if((site.rx != null) && (site.rx.RxType != Receiver.RXTYPE.PCR1500) && (rxAddressBox.SelectedItem != null))
            {
                AddSingleEntryToDFAddressBox(site.ReceiverAddress);
                site.ReceiverAddress = (uint)rxAddressBox.SelectedItem;
                if (CIVAddressSelected != null)
                {
                    CIVAddressSelected.Invoke(this, new EventArgs());
                }
                RemoveSingleEntryFromDFAddressBox(site.ReceiverAddress);
            }
        }
        #endregion // rxCIV address
        #region CIV Addresses
        private void RemoveSingleEntryFromRXAddressBox(uint addr)
        {
            rxAddressBox.Items.Remove(addr);
        }
        /// <summary>
        /// Puts addr back in ascending order, just before the first larger item. For example, with
        /// items 10, 11, 13, the address 12 goes before 13. Any existing copy is removed first, so
        /// it moves and is not duplicated. The index of c is read only after that removal, because
        /// the removal can shift it.
        /// </summary>
        private void AddSingleEntryToRXAddressBox(uint addr)
        {
            int n;
            foreach (uint c in rxAddressBox.Items)
            {
                if (addr < c)
                {
                    rxAddressBox.Items.Remove(addr);
                    n = rxAddressBox.Items.IndexOf(c);
                    rxAddressBox.Items.Insert(n, addr);
                    // Inserting can shift the selected index, so the receiver address is selected
                    // again by value. The loop then breaks and does not go on over the changed
                    // Items.
                    rxAddressBox.SelectedItem = site.ReceiverAddress;
                    break;
                }
            }
        }
        private void RemoveSingleEntryFromDFAddressBox(uint addr)
        {
            dfAddressBox.Items.Remove(addr);
        }
        /// <summary>
        /// The same sorted reinsertion for the DF list, after which the DF address is selected
        /// again.
        /// </summary>
        private void AddSingleEntryToDFAddressBox(uint addr)
        {
            int n;
            foreach (uint c in dfAddressBox.Items)
            {
                if (addr < c)
                {
                    dfAddressBox.Items.Remove(addr);
                    n = dfAddressBox.Items.IndexOf(c);
                    dfAddressBox.Items.Insert(n, addr);
                    dfAddressBox.SelectedItem = site.df.dfAddress;
                    break;
                }
            }
        }
        #endregion // civ address
        #endregion // address box
        #endregion // site change

        #region Visible
        /// <summary>
        /// Runs whenever the page is shown or hidden. It selects the site's addresses again,
        /// because UsedCIVAddresses may have rebuilt the lists, and reloads the link fields from
        /// the site.
        /// </summary>
        private void SiteDialogPage_VisibleChanged(object sender, EventArgs e)
        {
            rxAddressBox.SelectedItem = site.ReceiverAddress;
            dfAddressBox.SelectedItem = site.df.dfAddress;
            if (type.DirectionFinderType == SiteType.DFType.DDF6001)
            {
                DDF6001VisibleChanged();
            }
            else if (type.DirectionFinderType == SiteType.DFType.MPT)
            {
                IPAddressText.Text = (site as MPTSite).IpAddress;
                IPPort.Value = (site as MPTSite).IpPort;
                urlTextBox.Text = (site as MPTSite).URL;
            }
        }
        #endregion // visible

        #region 6001
        /// <summary>
        /// Refreshes only the fields that match the current link type. Serial, modem and polled
        /// types rebuild the port list, because the available ports are read again from
        /// OptionsDialog.
        /// </summary>
        private void DDF6001VisibleChanged()
        {
            switch (type.CommunicationsType)
            {
                case SiteType.ComType.LOCALCOM:
                    BuildCOMPortComboBoxList ();
                    break;
                case SiteType.ComType.MODEM:
                    BuildCOMPortComboBoxList ();
                    phoneText.Text = (site as LocalModemSite).PhoneNumber;
                    modemSetup.Text = (site as LocalModemSite).ProgramOriginateStr;
                    break;
                case SiteType.ComType.POLLED:
                    BuildCOMPortComboBoxList ();
                    break;
                case SiteType.ComType.TCP:
                    IPAddressText.Text = (site as LocalEthernetSite).ServerIPAddress;
                    IPPort.Value = (site as LocalEthernetSite).ServerPort;
                    urlTextBox.Text = (site as LocalEthernetSite).URL;
                    break;
                case SiteType.ComType.UDP:
                    IPAddressText.Text = (site as LocalEthernetSite).ServerIPAddress;
                    IPPort.Value = (site as LocalEthernetSite).ServerPort;
                    urlTextBox.Text = (site as LocalEthernetSite).URL;
                    break;
            }
        }
        #endregion // 6001

        #region COM Port
        /// <summary>
        /// Fills comPortBox by link type. A serial or modem site lists its own port with the
        /// available ports. A polled site lists the available ports plus the port its owner
        /// reports. The list is sorted, so items are always selected by value.
        /// </summary>
        public void BuildCOMPortComboBoxList ()
        {
            if ((type.CommunicationsType == SiteType.ComType.LOCALCOM) || (type.CommunicationsType == SiteType.ComType.MODEM))
            {
                comPortBox.Items.Clear ();
                comPortBox.Items.Add((site as LocalCOMSite).Port);
                comPortBox.Items.AddRange (Galtebex.Utilities.OptionsDialog.AvailableCOMPorts);
                // A Tag of 1 tells comPortBox_SelectedIndexChanged not to write the port back
                // while the site's own port is being selected. If nothing ends up selected, index
                // 0 is chosen with the Tag back at 0, so that port is stored in the site.
                comPortBox.Tag = 1;
                comPortBox.SelectedItem = (site as LocalCOMSite).Port;
                comPortBox.Tag = 0;
                if (comPortBox.SelectedIndex < 0)
                {
                    comPortBox.SelectedIndex = 0;
                }
            }
            if (type.CommunicationsType == SiteType.ComType.POLLED)
            {
                comPortBox.Items.Clear();
                comPortBox.Items.AddRange (Galtebex.Utilities.OptionsDialog.AvailableCOMPorts);
                // The polled port is not kept on the site. It is asked for through
                // GetSitePolledPort and only taken when it contains "COM" or "/dev/tty". Without a subscriber,
                // nothing is selected.
                if (GetSitePolledPort != null)
                {
                    SiteDialogPolledPortEventArgs e = new SiteDialogPolledPortEventArgs("");
                    GetSitePolledPort(this, e);
                    if (e.polledPort.Contains("COM") || e.polledPort.StartsWith("/dev/tty"))
                    {
                        // The reported port is added because it may not be among the available
                        // ports. Selecting it raises PolledPortChanged with that same port.
                        comPortBox.Items.Add(e.polledPort);
                        comPortBox.SelectedItem = e.polledPort;
                    }
                    else
                    {
                        comPortBox.SelectedIndex = 0;
                    }
                }
            }
        }
        #endregion // com port

        #region Enable

        private void enabledCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (enabledCheckBox.Checked)
            {
                siteEnabled = true;
            }
            else
            {
                siteEnabled = false;
            }
        }
        #endregion // enable

        #region Site change
        /// <summary>
        /// Records the new type from both combos and tells the owner, which passes the site along.
        /// This assigns the type field directly and not through Type, so the controls are not laid
        /// out again here.
        /// </summary>
        private void siteComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!inhibitSelectionChange)
            {
                // The combo indexes are cast straight to DFType and ComType, which relies on the
                // enum values following the item order.
                this.type = new SiteType((SiteType.DFType)dfComboBox.SelectedIndex, (SiteType.ComType)this.siteComboBox.SelectedIndex);
                if (this.SiteTypeChanged != null)
                {
                    SiteDialogSiteEventArgs arg = new SiteDialogSiteEventArgs(type, null, site);
                    this.SiteTypeChanged(this, arg);
                    // Runs only when there is a subscriber, after the owner has handled the
                    // change.
                    BuildCOMPortComboBoxList();
                }
            }
        }
        #endregion // site change

        #region COM Port
        /// <summary>
        /// For serial and modem sites the chosen port is stored in the site, unless the Tag is 1
        /// during BuildCOMPortComboBoxList. For polled sites the port is not stored in the site and
        /// is passed to the owner through PolledPortChanged.
        /// </summary>
        private void comPortBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((type.CommunicationsType == SiteType.ComType.MODEM) || (type.CommunicationsType == SiteType.ComType.LOCALCOM))
            {
                if ((int)(comPortBox.Tag) != 1)
                {
                    (site as LocalCOMSite).Port = comPortBox.SelectedItem as string;
                }
            }
            else
			if (type.CommunicationsType == SiteType.ComType.POLLED)
            {
                if (PolledPortChanged != null)
                {
                    PolledPortChanged(this, new SiteDialogPolledPortEventArgs(comPortBox.Items[comPortBox.SelectedIndex].ToString()));
                }
            }
        }
        #endregion // com port

        #region Direct Ethernet

        private void IPAddressText_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.ipRadioButton.Checked)
            {
                int i;
                string IP = IPAddressText.Text;
                for (int n = 0; n < 3; n++)
                {
                    i = IP.IndexOf('.');
                    if (i < 0)
                    {
                        e.Cancel = true;
                        break;
                    }
                    string s = IP.Substring(0, i);
                    try
                    {
                        int x = Convert.ToInt32(s);
                        if (x > 255)
                        {
                            e.Cancel = true;
                            break;
                        }
                    }
                    catch (Exception)
                    {
                        e.Cancel = true;
                        break;
                    }
                    // Removes the checked number and its dot, so the next pass starts on the next
                    // number. After three passes only the last number is left.
                    IP = IP.Remove(0, i + 1);
                }
                try
                {
                    int x = Convert.ToInt32(IP);
                    if (x > 255)
                    {
                        e.Cancel = true;
                    }
                }
                catch
                {
                    e.Cancel = true;
                }
                if (e.Cancel)
                {
                    System.Windows.Forms.MessageBox.Show("Invalid IP Address. Please correct",
                        "IP Address Error");
                }
            }
        }
        /// <summary>
        /// Runs only after validation passes. A typed IP address also turns URL mode off in the
        /// site.
        /// </summary>
        private void IPAddressText_Validated(object sender, EventArgs e)
        {
            if (this.ipRadioButton.Checked)
            {
                if (site is LocalEthernetSite)
                {
                    (site as LocalEthernetSite).ServerIPAddress = IPAddressText.Text;
                    (site as LocalEthernetSite).URLEnabled = false;
                }
                else if (site is MPTSite)
                {
                    (site as MPTSite).IpAddress = IPAddressText.Text;
                    (site as MPTSite).URLEnabled = false;
                }
            }
        }
        private void IPPort_Validated(object sender, EventArgs e)
        {
            if (site is LocalEthernetSite)
            {
                (site as LocalEthernetSite).ServerPort = IPPort.Value;
            }
            else if (site is MPTSite)
            {
                (site as MPTSite).IpPort = IPPort.Value;
            }
        }
        #endregion // direct ethernet

        #region Modem
        private void phoneText_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Characters allowed in a dial string: digits, separators and the uppercase letters
            // listed. For example, "555-1234" passes, while "555 1234" fails because of the space.
            string phoneChars = "-.()01234567890PT*#W,ABCD";
            char c;
            string p = phoneText.Text;
            for (int i = 0; i < p.Length; i++)
            {
                c = p[i];
                if (!(phoneChars.Contains(new string(c, 1))))
                {
                    e.Cancel = true;
                    break;
                }
            }
            if (e.Cancel)
            {
                System.Windows.Forms.MessageBox.Show("Invalid Phone Number. Please correct.",
                    "Invalid Phone Number");
            }
        }
        private void phoneText_Validated(object sender, EventArgs e)
        {
            if (site is LocalModemSite)
                (site as LocalModemSite).PhoneNumber = phoneText.Text;
        }

        private void modemSetup_Validated(object sender, EventArgs e)
        {
            if (site is LocalModemSite)
                (site as LocalModemSite).ProgramOriginateStr = modemSetup.Text;
        }
        #endregion // phone

        #region Local
        private void localChkBox_CheckedChanged(object sender, EventArgs e)
        {
            site.local = localChkBox.Checked;
        }
        #endregion

        #region Slave
        private void slaveIDBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The items are decimal strings, so the selected text is turned back into a number for
            // the site.
            site.SlaveId = Convert.ToUInt32(slaveIDBox.SelectedItem as string);
            if (SlaveIDSelected != null)
            {
                SlaveIDSelected(this, new EventArgs());
            }
        }
        #endregion 

        #region URL
        /// <summary>
        /// Switches to URL mode. The URL box replaces the IP box, and the site is marked for URL
        /// mode only when the box already holds text. Otherwise it is marked when
        /// urlTextBox_Validated runs.
        /// </summary>
        private void urlRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (urlRadioButton.Checked)
            {
                ipRadioButton.Checked = false;
                urlTextBox.Show();
                IPAddressText.Hide();
                if (urlTextBox.Text.Length > 0)
                {
                    // On a DDF6001 page the URL and IP controls appear only for TCP and UDP sites,
                    // which are LocalEthernetSite. On every other page the site is an MPTSite.
                    if (type.DirectionFinderType == SiteType.DFType.DDF6001)
                    {
                        (site as LocalEthernetSite).URL = this.urlTextBox.Text;
                        (site as LocalEthernetSite).URLEnabled = true;
                    }
                    else
                    {
                        (site as MPTSite).URLEnabled = true;
                        (site as MPTSite).URL = this.urlTextBox.Text;
                    }
                }
            }
        }
        /// <summary>
        /// Switches back to IP mode and clears URLEnabled in the site straight away. The address
        /// itself is stored when IPAddressText_Validated runs.
        /// </summary>
        private void ipRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (ipRadioButton.Checked)
            {
                urlRadioButton.Checked = false;
                urlTextBox.Hide();
                IPAddressText.Show();
                if (type.DirectionFinderType == SiteType.DFType.DDF6001)
                {
                    (site as LocalEthernetSite).URLEnabled = false;
                }
                else
                {
                    (site as MPTSite).URLEnabled = false;
                }
            }
        }
        private void urlTextBox_Validated(object sender, EventArgs e)
        {
            if (urlRadioButton.Checked)
            {
                if (site is LocalEthernetSite)
                {
                    (site as LocalEthernetSite).URL = urlTextBox.Text;
                    (site as LocalEthernetSite).URLEnabled = true;
                }
                else if (site is MPTSite)
                {
                    (site as MPTSite).URL = urlTextBox.Text;
                    (site as MPTSite).URLEnabled = true;
                }
            }
        }

        #endregion // url
        /// <summary>
        /// Shared by both CIV lists. Each address is drawn in decimal and in hex, so 74 shows as
        /// "74 (4A)". This is the same hex form UsedCIVAddresses compares against.
        /// </summary>
        private void civAddressBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index >= 0)
            {
                ComboBox cb = sender as ComboBox;
                Color textColor = Color.Black;
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    textColor = Color.White;
                }
                e.DrawBackground();
                uint v = (uint)cb.Items[e.Index];
                e.Graphics.DrawString(v.ToString() + " (" + (((int)v).ToString("X")) + ")",
                    new System.Drawing.Font("Microsoft Sans Serif", 8.25F),
                    new SolidBrush(textColor), e.Bounds);
                e.DrawFocusRectangle();
            }
        }

        private void monitorAudioCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            site.AudioMonitoringEnabled = monitorAudioCheckbox.Checked;
        }

        /// <summary>
        /// Handles a DF type change. For a DDF6001 the site-type combo is put back to the current
        /// link type, and for an MPT it is forced to TCP/IP. The new type is then raised once, and
        /// the receiver, address and SR2200 lists are brought in line.
        /// </summary>
        private void dfComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Blocks siteComboBox_SelectedIndexChanged while siteComboBox is moved, so only the
            // one SiteTypeChanged below is raised.
            inhibitSelectionChange = true;
            if (dfComboBox.SelectedIndex == 0)
            {
				// type is still null when no type has been set yet, and TCP/IP is then used.
				if (type != null) {
            		switch (type.CommunicationsType) {
              			case SiteType.ComType.LOCALCOM:
                			siteComboBox.SelectedIndex = 1;
               	 			break;
            			case SiteType.ComType.MODEM:
               	 			siteComboBox.SelectedIndex = 2;
                			break;
            			case SiteType.ComType.POLLED:
                			siteComboBox.SelectedIndex = 0;
                			break;
            			case SiteType.ComType.TCP:
                			siteComboBox.SelectedIndex = 3;
                			break;
            			case SiteType.ComType.UDP:
                			siteComboBox.SelectedIndex = 4;
                			break;
            			default:
                			break;
            			}
              			   
				} 
				else 
				{
				siteComboBox.SelectedItem = "TCP/IP";                
				}
            }
            else
            {
                siteComboBox.SelectedItem = "TCP/IP";
            }
            inhibitSelectionChange = false;
            this.type = new SiteType((SiteType.DFType)dfComboBox.SelectedIndex, (SiteType.ComType)this.siteComboBox.SelectedIndex);
            if (this.SiteTypeChanged != null)
            {
                SiteDialogSiteEventArgs arg = new SiteDialogSiteEventArgs(type, null,site);
                this.SiteTypeChanged(this, arg);
                BuildCOMPortComboBoxList();
            }
            // Both handlers are called directly with a null sender. The receiver addresses are
            // reapplied and the DF address is removed from the RX list again for the new type.
            rxComboBox_SelectedIndexChanged(this, null);
            dfAddressBox_SelectedIndexChanged(this, null);
            // Runs last because it reads site.df.dfType, which the SiteTypeChanged subscriber may
            // have updated.
            CheckForSR2200();
        }
        #endregion // events and methods
    }
}
