using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Galtebex.ControlPoint;
using Galtebex.ControlPointLibrary;
using Galtebex.Utilities;

namespace Galtebex.ControlPoint
{
    /// <summary>
    /// UI to the site list.
    /// This module does that as follows:
    /// 1.  When constructed, generates a new tab page for each existing site, and populates the page with a SiteDialogPage
    /// to control that site.
    /// 2.  Allows keyboard entry of new site name.
    /// 3.  Allows creation of a new site to support the active mission.
    /// 4.  Handles deletion of a site.
    /// </summary>
    public partial class SiteDialog : Form
    {
        private Form1 owner;

        /// <summary>
        /// Constructor.
        /// Generates a new SiteDialog reflecting the current state of the DopData.localSites array.
        /// </summary>
        /// <param name="fowner"></param>
        public SiteDialog(Form1 fowner)
        {
            InitializeComponent();
            owner = fowner;
            tabControl1.DoubleClick += new EventHandler(TabPageDoubleClick);

            // i is the index of the tab just added, so each SiteDialogPage lands on its own site's
            // tab; this relies on the tab control starting with no pages.
            int i = 0;
            SiteDialogPage sdp;
            foreach (LocalSite ls in owner.DopData.localSites)
            {
                tabControl1.TabPages.Add(ls.Name);
                sdp = MakeNewSiteDialogPage(ls);
                tabControl1.TabPages[i].Controls.Add(sdp);
                i += 1;
            }
        }

        /// <summary>
        /// A double click on a page tab puts up a site name editor
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        private void TabPageDoubleClick(object Sender, EventArgs e)
        {
            TabPage t = this.tabControl1.SelectedTab;
            NewSiteName n = new NewSiteName();
            // The tab control is docked at the form's top-left, so tab coordinates serve as form
            // client coordinates here; the editor sits 20 pixels above the tab and spans its
            // width.
            Point p = this.PointToScreen(new Point(t.Left, t.Top));
            n.Location = new Point(p.X, p.Y - 20);
            n.Width = t.Width;
            n.SiteName = t.Text;
            n.NameEntered += new EventHandler(sn_NameEntered);
            n.Show();
            // These buttons stay disabled until a name is entered, so the editor is never left
            // open after its site is deleted or the dialog closes.
            NewBtn.Enabled = false;
            doneBtn.Enabled = false;
            deleteBtn.Enabled = false;
            tabControl1.Enabled = false;
        }

        private void sn_NameEntered(object sender, EventArgs e)
        {
            NewSiteName sn = sender as NewSiteName;
            TabPage t = tabControl1.SelectedTab;
            // Every tab page holds exactly one control, its SiteDialogPage, at index 0; the
            // handlers in this class rely on that.
            SiteDialogPage sdp = t.Controls[0] as SiteDialogPage;
            // This renames the site object itself as well as the tab caption.
            sdp.PageSite.Name = sn.SiteName;
            t.Text = sn.SiteName;
            // The name editor is modeless, so it is closed and disposed here rather than by a
            // ShowDialog return.
            sn.Close();
            sn.Dispose();
            NewBtn.Enabled = true;
            doneBtn.Enabled = true;
            deleteBtn.Enabled = true;
            tabControl1.Enabled = true;
        }

        /// <summary>
        /// Constructs a new SiteDialogPage for this site
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private SiteDialogPage MakeNewSiteDialogPage(LocalSite s)
        {
            SiteDialogPage sdp = new SiteDialogPage(s);

            // The used-address lists are snapshots that include this site's own values; later
            // changes reach the page through the CIVAddressSelected and SlaveIDSelected handlers.
            sdp.InstalEventHandlers();
            sdp.UsedCIVAddresses = GetUsedCIVAddresses();
            sdp.UsedSlaveIDs = GetUsedSlaveIDs();
            sdp.CIVAddressSelected += new EventHandler(SiteCIVAddressChanged);
            sdp.SlaveIDSelected += new EventHandler(Site_SlaveIDChanged);
            sdp.SiteTypeChanged += new SiteDialogPage.SiteEventHandler(siteTabPage_SiteTypeChanged);
            sdp.PolledPortChanged += new SiteDialogPage.SitePolledPortEvent(sdp_PollPortChanged);
            sdp.GetSitePolledPort += new SiteDialogPage.SitePolledPortEvent(sdp_GetSitePolledPort);
            return sdp;
        }

        /// <summary>
        /// Remove all event handlers so everything will settle down and terminate nicely on dialog exit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SiteDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            SiteDialogPage s;
            foreach (TabPage t in tabControl1.TabPages)
            {
                s = t.Controls[0] as SiteDialogPage;
                s.RemoveSiteEventHandlers();
                // The handlers are removed first, and then each site gets back the enabled state
                // its page kept.
                s.PageSite.Enabled = s.siteEnabled;
            }
        }

        /// <summary>
        /// Get a list of the slave IDs already in use.
        /// </summary>
        /// <returns></returns>
        private List<uint> GetUsedSlaveIDs()
        {
            // There is one entry per site and duplicates are kept; with no sites the list is
            // empty.
            List<uint> addr = new List<uint>();
            foreach (LocalSite site in owner.DopData.localSites)
                addr.Add(site.SlaveId);
            return addr;
        }


        /// <summary>
        /// Report any site's change of slaveID to every site
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Site_SlaveIDChanged(object sender, EventArgs e)
        {
            List<uint> addr = GetUsedSlaveIDs();
            SiteDialogPage changing;
            SiteDialogPage s = sender as SiteDialogPage;
            foreach (TabPage t in tabControl1.TabPages)
            {
                changing = t.Controls[0] as SiteDialogPage;
                // The page that raised the change is skipped, and every other page gets the same
                // list instance.
                if (s != changing) changing.UsedSlaveIDs = addr;
            }
        }

        /// <summary>
        /// Get a list of the CIV Addresses already in use.
        /// General formatting is hex.
        /// </summary>
        /// <returns></returns>
        private List<string> GetUsedCIVAddresses()
        {
            // There are two entries per site, the DF address and the receiver address, as
            // uppercase hex without a prefix (26 gives "1A"). NewBtn_Click matches on these
            // strings, so the format must stay the same.
            List<string> addr = new List<string>();
            foreach (LocalSite site in owner.DopData.localSites)
            {
                addr.Add(site.df.dfAddress.ToString("X"));
                addr.Add(site.ReceiverAddress.ToString("X"));
            }
            return addr;
        }

        /// <summary>
        /// Call back for a changed CIV Address.
        /// This call back constructs an updated list of current CIV
        /// addresses and passes it to all the sites.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SiteCIVAddressChanged(object sender, EventArgs e)
        {
            List<string> addr = GetUsedCIVAddresses();
            SiteDialogPage changing;
            SiteDialogPage s = sender as SiteDialogPage;

            foreach (TabPage t in tabControl1.TabPages)
            {
                // Unlike the other page loops, this one tolerates a tab with no page.
                if (t.Controls.Count > 0)
                {
                    changing = t.Controls[0] as SiteDialogPage;
                    if (s != changing) changing.UsedCIVAddresses = addr;
                }
            }
        }

        /// <summary>
        /// Construct a site of a new type as a merge of the current site and the site type.
        /// We also have to remember to install the new site object into the
        /// Form1.Dopdata.sites array.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void siteTabPage_SiteTypeChanged(object sender, SiteDialogSiteEventArgs e)
        {
            // Any type that is not a direction finder always becomes an MPTSite; otherwise the
            // communications type picks the class, and each is built from the site being replaced.
            if (e.siteType.DirectionFinderType == SiteType.DFType.DDF6001)
            {
                switch(e.siteType.CommunicationsType)
                {
                    case (SiteType.ComType.LOCALCOM):
                        // if no ports are available, puke
                        if (OptionsDialog.AvailableCOMPorts.Length > 0)
                        {
                            e.addedSite = new LocalCOMSite(e.removedSite, owner);
                        }
                        else
                        {
                            MessageBox.Show("There are no serial ports available.\nUse the options dialog or delete a site to free up a serial port");
                            // With no free serial port, no site is added and the old site stays in
                            // place.
                            e.addedSite = null;
                        }
                        break;
                    case (SiteType.ComType.MODEM):
                        e.addedSite = new LocalModemSite(e.removedSite, owner);
                        break;
                    case (SiteType.ComType.POLLED):
                        e.addedSite = new PolledSite(e.removedSite, owner.cmdQue);
                        break;
                    case (SiteType.ComType.TCP):
                        e.addedSite = new LocalTCPSite(e.removedSite);
                        break;
                    case (SiteType.ComType.UDP):
                        e.addedSite = new LocalUDPSite(e.removedSite);
                        break;
                }
            }
            else
            {
                e.addedSite = new MPTSite(e.removedSite);
            }
            if(e.addedSite != null)
            {
                // The new site goes into the owner's list before the old one is disposed, and only
                // then does the page switch to it.
                owner.DopData.SubstituteSite(e.addedSite, e.removedSite);
                e.removedSite.Dispose();
                (sender as SiteDialogPage).PageSite = e.addedSite;
                // The type may have moved away from POLLED, so the shared polled port is checked
                // again.
                CheckForRemainingPolledSites();
            }
        }

        /// <summary>
        /// Deletes this site.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void deleteBtn_Click(object sender, EventArgs e)
        {
            // With no tab selected there is nothing to delete.
            if (tabControl1.SelectedTab == null)
                return;
            SiteDialogPage removing = tabControl1.SelectedTab.Controls[0] as SiteDialogPage;
            if (MessageBox.Show("Do you wan to delete site " + removing.PageSite.Name + "?",
                  "Delete Site",MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // The site leaves the owner's list before it and its page are disposed.
                owner.RemoveLocalSite(removing.PageSite);
                removing.PageSite.Dispose();
                removing.Dispose();
                tabControl1.TabPages.Remove(tabControl1.SelectedTab);
                // This check runs after the tab is removed, so the deleted site no longer counts
                // as polled.
                CheckForRemainingPolledSites();
                if (tabControl1.TabCount > 0)
                {
                    tabControl1.SelectedTab = tabControl1.TabPages[0];
                    // The first page is passed as sender, so the freed addresses reach every page
                    // except that one.
                    removing = tabControl1.TabPages[0].Controls[0] as SiteDialogPage;
                    SiteCIVAddressChanged(removing, new EventArgs());
                }
            }
        }

        /// <summary>
        /// If no remaining page holds a POLLED site, including when there are no pages, the owner's
        /// polled port is set to "NONE".
        /// </summary>
        private void CheckForRemainingPolledSites()
        {
            bool polledSiteFound = false;
            SiteDialogPage sdp;
            foreach (TabPage tabPage in tabControl1.TabPages)
            {
                sdp = tabPage.Controls[0] as SiteDialogPage;
                if (sdp.Type.CommunicationsType == SiteType.ComType.POLLED)
                {
                    polledSiteFound = true;
                    break;
                }
            }
            if (polledSiteFound == false)
                owner.PolledPort = "NONE";

        }

        /// <summary>
        /// Creates a new site for this mission
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewBtn_Click(object sender, EventArgs e)
        {
            // First get site type, site name.
            NewSite n = new NewSite();
            // On cancel nothing is created.
            if (n.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                n.Dispose();
                return;
            }

            // Now build a new site and dialog page.
            List<string> addr = GetUsedCIVAddresses();
            // This is the index the new tab will get.
            int i = tabControl1.TabPages.Count;

            // always build a DF6001 site.  Convert later if necessary
            LocalSite ls = owner.MakeANewSite(new SiteType(SiteType.DFType.DDF6001, n.siteComType), n.SiteName);

            // auto increment ID's not yet used
            while (addr.IndexOf(ls.df.dfAddress.ToString("X")) >= 0)
                ls.df.dfAddress += 1;
            // The DF address is reserved before the receiver address is searched, so the two never
            // collide. For example, with "10" and "11" in use, a DF address of 0x10 becomes 0x12,
            // and a receiver address starting at 0x11 becomes 0x13.
            addr.Add(ls.df.dfAddress.ToString("X"));
            while (addr.IndexOf(ls.ReceiverAddress.ToString("X")) >= 0)
                ls.ReceiverAddress += 1;
            addr.Add(ls.ReceiverAddress.ToString("X"));

            // build and add a new page
            SiteDialogPage sdp = MakeNewSiteDialogPage(ls);

            tabControl1.TabPages.Add(ls.Name);
            tabControl1.TabPages[i].Controls.Add(sdp);
            SiteCIVAddressChanged(sdp, EventArgs.Empty);
            Site_SlaveIDChanged(sdp, EventArgs.Empty);
            ls.IsMoving = true;
            ls.visible = true;

            tabControl1.SelectedTab = tabControl1.TabPages[i];
            n.Dispose();
        }

        private void doneBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Event handler for site dialog page's polled port
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sdp_PollPortChanged(object sender, SiteDialogPolledPortEventArgs e)
        {
            // There is one polled port per owner, shared by all polled sites.
            owner.PolledPort = e.polledPort;
        }

        private void sdp_GetSitePolledPort(object sender, SiteDialogPolledPortEventArgs e)
        {
            e.polledPort = owner.PolledPort;
        }
    }
}
