/*
 * Builds a tabbed dialog with one tab per enabled direction-finder site: the fixed sites first,
 * then an optional mobile site and an optional MPT site. Each tab hosts a DFTabPage, and the
 * site's update events are wired to that page. The site is stored in the tab's Tag. On load, only
 * the first tab's site is asked for its settings, and selecting a tab later asks that tab's site
 * again. The mobile and MPT sites are connected as their tabs are built.
 */
namespace Galtebex.ControlPoint
{
    using Galtebex.ControlPointLibrary;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class DirectionFinderDialog : Form
    {
        private IContainer components;
        /// <summary>
        /// Fixed sites; a disabled one gets no tab. The selection handler also checks this list to
        /// tell fixed sites from the mobile entries.
        /// </summary>
        private SiteList<LocalSite> LocalSites;
        /// <summary>
        /// Optional; when null or disabled, no tab is added for it.
        /// </summary>
        private LocalActiveMobileSite mobileSite;
        private MPTSite mobileMPTSite;
        private TabControl tabControl1;

        /// <summary>
        /// Only stores the arguments; the tabs are built in the Load handler, which runs after
        /// these fields are set.
        /// </summary>
        public DirectionFinderDialog(SiteList<LocalSite> sites, LocalActiveMobileSite ms, MPTSite mptSite)
        {
            this.InitializeComponent();
            this.LocalSites = sites;
            this.mobileSite = ms;
            this.mobileMPTSite = mptSite;
        }

        private void DirectionFinderDialog_Load(object sender, EventArgs e)
        {
            // Counts the tabs added so far, which is also the index of the tab just added, because
            // TabPages.Add appends and tabs are only added here. For example, with fixed sites A
            // (enabled), B (disabled) and C (enabled), A gets index 0, C gets 1, and an enabled
            // mobile site gets 2.
            int num = 0;
            foreach (LocalSite site in this.LocalSites)
            {
                if (site.Enabled)
                {
                    this.tabControl1.TabPages.Add(site.Name);
                    DFTabPage page = new DFTabPage(site);
                    site.DFPanelUpdateReceived += new EventHandler(page.UpdateDFPanelSettings);
                    site.DFParameterUpdateReceived += new EventHandler(page.UpdateDFParameterSettings);
                    // Only the first tab's site is queried at load; any other site is queried when
                    // its tab is selected.
                    if (num == 0)
                    {
                        site.SendDFCommand(DirectionFinder.GET_PANEL_SETTINGS);
                        site.SendDFCommand(DirectionFinder.GET_DF_PARAMETERS);
                    }
                    this.tabControl1.TabPages[num].Controls.Add(page);
                    // The selection handler reads the site back from here rather than mapping the
                    // tab index to a list position.
                    this.tabControl1.TabPages[num].Tag = site;
                    num++;
                }
            }
            if ((this.mobileSite != null) && this.mobileSite.Enabled)
            {
                this.tabControl1.TabPages.Add("DDF6002");
                DFTabPage page2 = new DFTabPage(this.mobileSite);
                // The mobile site only subscribes to panel updates, so it is only ever asked for
                // panel settings.
                this.mobileSite.DFPanelUpdateReceived += new EventHandler(page2.UpdateDFPanelSettings);
                if (num == 0)
                {
                    this.mobileSite.SendDFCommand(DirectionFinder.GET_PANEL_SETTINGS);
                }
                this.tabControl1.TabPages[num].Controls.Add(page2);
                this.tabControl1.TabPages[num].Tag = this.mobileSite;
                // Connects after the handler is attached, so a reply to the command above reaches
                // the page.
                this.mobileSite.Connect();
                num++;
            }
            if ((this.mobileMPTSite != null) && this.mobileMPTSite.Enabled)
            {
                this.tabControl1.TabPages.Add("MPT");
                DFTabPage page3 = new DFTabPage(this.mobileMPTSite);
                this.mobileMPTSite.DFPanelUpdateReceived += new EventHandler(page3.UpdateDFPanelSettings);
                if (num == 0)
                {
                    this.mobileMPTSite.SendDFCommand(DirectionFinder.GET_PANEL_SETTINGS);
                }
                this.tabControl1.TabPages[num].Controls.Add(page3);
                this.tabControl1.TabPages[num].Tag = this.mobileMPTSite;
                this.mobileMPTSite.Connect();
                num++;
            }
        }

        /// <summary>
        /// The selected tab's site gets the commands: a fixed site both, a mobile site the first.
        /// Disabled sites have no tab, so the tab is known by the site in its Tag, not by index.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A Tag that is not a LocalSite gives null, and then no command is sent.
            LocalSite site = this.tabControl1.SelectedTab.Tag as LocalSite;
            if (this.LocalSites.IndexOf(site) >= 0)
            {
                site.SendDFCommand(DirectionFinder.GET_PANEL_SETTINGS);
                site.SendDFCommand(DirectionFinder.GET_DF_PARAMETERS);
            }
            else if (site != null)
            {
                site.SendDFCommand(DirectionFinder.GET_PANEL_SETTINGS);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tabControl1 = new TabControl();
            base.SuspendLayout();
            this.tabControl1.Location = new System.Drawing.Point(0, 2);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(0xda, 0x107);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new EventHandler(this.tabControl1_SelectedIndexChanged);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(0xdb, 0x108);
            base.Controls.Add(this.tabControl1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "DirectionFinderDialog";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Direction Finder";
            base.TopMost = true;
            base.Load += new EventHandler(this.DirectionFinderDialog_Load);
            base.ResumeLayout(false);
        }
    }
}
