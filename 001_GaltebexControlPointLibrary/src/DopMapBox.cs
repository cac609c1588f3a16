#region Library Usings

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Timers;
using System.Collections.Generic;
using Galtebex.GeoConversion;
using Galtebex.Utilities;
using System.ComponentModel;

#endregion

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// DopMapBox is a picture box customized to display areas from a map and 
	/// facilitate converting from latitude and longitude to pixels.
	/// </summary>
	public class DopMapBox : PictureBox, IDopMap
	{
		private System.ComponentModel.IContainer components;
		private ContextMenuStrip mapPopup;
		private ToolStripMenuItem zoomInMenu;
		private ToolStripMenuItem zoomOutMenu;
		private ToolStripSeparator siteToolStripSeparator;
		private ToolStripMenuItem disableSiteMenuItem;
		private ToolStripMenuItem enableSiteMenuItem;
		private ToolStripMenuItem calibrateSiteMenuItem;
		private ToolStripMenuItem virtualSiteStripMenuItem;
		private ToolStripMenuItem setVirtualBearingStripMenuItem1;
		private ToolStripMenuItem addBeaconMenuItem;
		private ToolStripMenuItem calibrateToBeaconMenuItem;
		private ToolStripMenuItem deleteBeaconMenuItem;
		private ToolStripMenuItem enableAutoScrollToolStripMenuItem;
		private ToolStripMenuItem deleteVirtualSiteMenuItem;
		public MapCoords mapCoords = new MapCoords { left = 0, top = 0, right = 512, bottom = 512 };
		private ToolTip toolTip1;
		private ZoomEventHandler zoomInHandler;
		private ZoomEventHandler zoomOutHandler;
		private MapMouseEventHandler mapMouseMoveHandler;
		private static double xIntercept;
		private static double yIntercept;
		private static double xScaleFactor;
		private static double yScaleFactor;
		private string mapName;
		private bool passwordEntered = false;
		private DopDataContainer dopData;
		private Panel panel1;
		private Point locOffset = new Point(0, 0);

		// Event handlers used to update display
		private SiteList<Site>.SiteListEventHandler SiteListAddedEventHandler;
		private SiteList<Site>.SiteListEventHandler SiteListRemovedEventHandler;
		private SiteList<LocalSite>.SiteListEventHandler LocalSiteListAddedHandler;
		private SiteList<LocalSite>.SiteListEventHandler LocalSiteListRemovedHandler;
		private SiteList<Site>.SiteListInsertEventHandler SiteListInsertedHandler;
		private SiteList<VirtualSite>.SiteListEventHandler VirtualListSiteAddedHandler;
		private SiteList<VirtualSite>.SiteListEventHandler VirtualSiteListRemovedHandler;
		private SiteList<LocalActiveMobileSite>.SiteListEventHandler MobileSiteListAddedhandler;
		private SiteList<LocalActiveMobileSite>.SiteListEventHandler MobileSiteListRemovedhandler;
		private EventHandler BeforePositionAddedHandler;
		private EventHandler AfterPositionAddedHandler;
		private EventHandler BeforePositionUpdateHandler;
		private EventHandler AfterPositionUpdateHandler;
		private PositionEstimateList.PosEstimateEventHandler PositionMapUpdateHandler;
		private EventHandler FrequencyChangedHandler;
		private EventHandler DataCollectionStoppedHandler;
		private Site.BearingChangedEventHandler SiteBearingChangedEventHandler;
		private EventHandler SiteLocationChangedEventHandler;
		private Site.SiteStatusChangedEvenHandler SiteStatusChangedEventHandler;
		private EventHandler SiteDisplayPropertiesEventHandler;

		#region Windows Designer Initalization

		/// <summary>
		/// Initializes component.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mapPopup = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.zoomInMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.zoomOutMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.siteToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.enableAutoScrollToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.disableSiteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.enableSiteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.calibrateSiteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.virtualSiteStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.setVirtualBearingStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.addBeaconMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.calibrateToBeaconMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteBeaconMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteVirtualSiteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mapPopup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// mapPopup
			// 
			this.mapPopup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.zoomInMenu,
            this.zoomOutMenu,
            this.siteToolStripSeparator,
            this.enableAutoScrollToolStripMenuItem,
            this.disableSiteMenuItem,
            this.enableSiteMenuItem,
            this.calibrateSiteMenuItem,
            this.virtualSiteStripMenuItem,
            this.setVirtualBearingStripMenuItem1,
            this.addBeaconMenuItem,
            this.calibrateToBeaconMenuItem,
            this.deleteBeaconMenuItem,
            this.deleteVirtualSiteMenuItem});
			this.mapPopup.Name = "mapPopup";
			this.mapPopup.Size = new System.Drawing.Size(182, 274);
			this.mapPopup.Opening += new System.ComponentModel.CancelEventHandler(this.mapPopup_Opening);
			// 
			// zoomInMenu
			// 
			this.zoomInMenu.Name = "zoomInMenu";
			this.zoomInMenu.Size = new System.Drawing.Size(181, 22);
			this.zoomInMenu.Text = "Zoom In";
			this.zoomInMenu.ToolTipText = "Zoom in by 2";
			// 
			// zoomOutMenu
			// 
			this.zoomOutMenu.Name = "zoomOutMenu";
			this.zoomOutMenu.Size = new System.Drawing.Size(181, 22);
			this.zoomOutMenu.Text = "Zoom Out";
			this.zoomOutMenu.ToolTipText = "Zoom out by 2";
			// 
			// siteToolStripSeparator
			// 
			this.siteToolStripSeparator.Name = "siteToolStripSeparator";
			this.siteToolStripSeparator.Size = new System.Drawing.Size(178, 6);
			// 
			// enableAutoScrollToolStripMenuItem
			// 
			this.enableAutoScrollToolStripMenuItem.Name = "enableAutoScrollToolStripMenuItem";
			this.enableAutoScrollToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
			this.enableAutoScrollToolStripMenuItem.Text = "toolStripMenuItem1";
			// 
			// disableSiteMenuItem
			// 
			this.disableSiteMenuItem.Name = "disableSiteMenuItem";
			this.disableSiteMenuItem.Size = new System.Drawing.Size(181, 22);
			this.disableSiteMenuItem.Text = "Disable Site";
			this.disableSiteMenuItem.Visible = false;
			// 
			// enableSiteMenuItem
			// 
			this.enableSiteMenuItem.Name = "enableSiteMenuItem";
			this.enableSiteMenuItem.Size = new System.Drawing.Size(181, 22);
			this.enableSiteMenuItem.Text = "Enable Site";
			this.enableSiteMenuItem.Visible = false;
			// 
			// calibrateSiteMenuItem
			// 
			this.calibrateSiteMenuItem.Name = "calibrateSiteMenuItem";
			this.calibrateSiteMenuItem.Size = new System.Drawing.Size(181, 22);
			this.calibrateSiteMenuItem.Text = "Calibrate Site";
			this.calibrateSiteMenuItem.Visible = false;
			// 
			// virtualSiteStripMenuItem
			// 
			this.virtualSiteStripMenuItem.Name = "virtualSiteStripMenuItem";
			this.virtualSiteStripMenuItem.Size = new System.Drawing.Size(181, 22);
			this.virtualSiteStripMenuItem.Text = "Add Virtual Site";
			// 
			// setVirtualBearingStripMenuItem1
			// 
			this.setVirtualBearingStripMenuItem1.Name = "setVirtualBearingStripMenuItem1";
			this.setVirtualBearingStripMenuItem1.Size = new System.Drawing.Size(181, 22);
			this.setVirtualBearingStripMenuItem1.Text = "Set Bearing";
			// 
			// addBeaconMenuItem
			// 
			this.addBeaconMenuItem.Name = "addBeaconMenuItem";
			this.addBeaconMenuItem.Size = new System.Drawing.Size(181, 22);
			this.addBeaconMenuItem.Text = "Add Beacon";
			this.addBeaconMenuItem.Visible = false;
			// 
			// calibrateToBeaconMenuItem
			// 
			this.calibrateToBeaconMenuItem.Name = "calibrateToBeaconMenuItem";
			this.calibrateToBeaconMenuItem.Size = new System.Drawing.Size(181, 22);
			this.calibrateToBeaconMenuItem.Text = "Calibrate To Beacon";
			this.calibrateToBeaconMenuItem.Visible = false;
			// 
			// deleteBeaconMenuItem
			// 
			this.deleteBeaconMenuItem.Name = "deleteBeaconMenuItem";
			this.deleteBeaconMenuItem.Size = new System.Drawing.Size(181, 22);
			this.deleteBeaconMenuItem.Text = "Delete Beacon";
			this.deleteBeaconMenuItem.Visible = false;
			// 
			// deleteVirtualSiteMenuItem
			// 
			this.deleteVirtualSiteMenuItem.Name = "deleteVirtualSiteMenuItem";
			this.deleteVirtualSiteMenuItem.Size = new System.Drawing.Size(181, 22);
			this.deleteVirtualSiteMenuItem.Text = "Delete";
			// 
			// DopMapBox
			// 
			this.ContextMenuStrip = this.mapPopup;
			this.Visible = false;
			this.VisibleChanged += new System.EventHandler(this.DopMapBox_VisibleChanged);
			this.mapPopup.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		[Category("Action"),
		Description("Event generated when user zooms in"),]
		public event ZoomEventHandler ZoomIn
		{
			add
			{
				zoomInHandler += value;
			}
			remove
			{
				zoomInHandler -= value;
			}
		}

		[Category("Action"),
		Description("Event generated when user zooms out"),]
		public event ZoomEventHandler ZoomOut
		{
			add
			{
				zoomOutHandler += value;
			}
			remove
			{
				zoomOutHandler -= value;
			}
		}

		public event MapMouseEventHandler MapMouseMove
		{
			add
			{
				mapMouseMoveHandler += value;
			}
			remove
			{
				mapMouseMoveHandler -= value;
			}
		}

		public Panel Panel
		{
			set
			{
				panel1 = value;
				// Each assignment adds another Scroll handler; the same panel set twice reports
				// every scroll twice.
				panel1.Scroll += new ScrollEventHandler(panel1_Scroll);
			}
		}


		/// <summary>
		/// These are static, so all map boxes share one scroll position.
		/// </summary>
		private static int xScrollPosition;
		private static int yScrollPosition;

		public static int XScrollPosition
		{
			get
			{
				return DopMapBox.xScrollPosition;
			}
			set
			{
				DopMapBox.xScrollPosition = value;
			}
		}

		public static int YScrollPosition
		{
			get
			{
				return DopMapBox.yScrollPosition;
			}
			set
			{
				DopMapBox.yScrollPosition = value;
			}
		}


		/// <summary>
		///  Constructor.
		/// </summary>
		public DopMapBox()
		{
			InitializeComponent();
			toolTip1 = new ToolTip();
			toolTip1.UseAnimation = false;
			toolTip1.UseFading = false;
			toolTip1.ShowAlways = true;

			// Add event handlers
			this.disableSiteMenuItem.Click += new EventHandler(disableSiteMenuItem_Click);
			this.enableSiteMenuItem.Click += new EventHandler(enableSiteMenuItem_Click);
			this.calibrateSiteMenuItem.Click += new EventHandler(calibrateSiteMenuItem_Click);
			this.virtualSiteStripMenuItem.Click += new EventHandler(virtualSiteStripMenuItem_Click);
			this.setVirtualBearingStripMenuItem1.Click += new EventHandler(setVirtualBearingStripMenuItem1_Click);
			this.addBeaconMenuItem.Click += new EventHandler(addBeaconMenuItem_Click);
			this.deleteBeaconMenuItem.Click += new EventHandler(deleteBeaconMenuItem_Click);
			this.calibrateToBeaconMenuItem.Click += new EventHandler(calibrateToBeaconMenuItem_Click);
			this.deleteVirtualSiteMenuItem.Click += new EventHandler(deleteVirtualSiteMenuItem_Click);
			this.zoomInMenu.Click += new EventHandler(zoomInMenu_Click);
			this.zoomOutMenu.Click += new EventHandler(zoomOutMenu_Click);
			this.enableAutoScrollToolStripMenuItem.Click += new EventHandler(enableAutoScrollMenuItem_Click);

			// Create event handlers
			this.SiteListAddedEventHandler = new SiteList<Site>.SiteListEventHandler(Sites_SiteAdded);
			this.LocalSiteListAddedHandler = new SiteList<LocalSite>.SiteListEventHandler(localSites_SiteAdded);
			this.VirtualListSiteAddedHandler = new SiteList<VirtualSite>.SiteListEventHandler(virtualSites_SiteAdded);
			this.SiteListRemovedEventHandler = new SiteList<Site>.SiteListEventHandler(Sites_SiteRemoved);
			this.LocalSiteListRemovedHandler = new SiteList<LocalSite>.SiteListEventHandler(localSites_SiteRemoved);
			this.VirtualSiteListRemovedHandler = new SiteList<VirtualSite>.SiteListEventHandler(virtualSites_SiteRemoved);
			this.SiteListInsertedHandler = new SiteList<Site>.SiteListInsertEventHandler(Sites_SiteInserted);
			this.SiteBearingChangedEventHandler = new Site.BearingChangedEventHandler(OnBearingChanged);
			this.SiteLocationChangedEventHandler = new EventHandler(UpdateSiteLocation);
			this.SiteStatusChangedEventHandler = new Site.SiteStatusChangedEvenHandler(SiteStatusChanged);
			this.SiteDisplayPropertiesEventHandler = new EventHandler(UpdateSiteDisplay);
			this.BeforePositionAddedHandler = new EventHandler(BeforePositionAdded);
			this.AfterPositionAddedHandler = new EventHandler(AfterPositionAdded);
			this.BeforePositionUpdateHandler = new EventHandler(BeforeDelayedUpdate);
			this.AfterPositionUpdateHandler = new EventHandler(AfterDelayedUpdate);
			this.PositionMapUpdateHandler = new PositionEstimateList.PosEstimateEventHandler(PositionMapUpdate);
			this.DataCollectionStoppedHandler = new EventHandler(StopAndReset);
			this.FrequencyChangedHandler = new EventHandler(FrequencyChanged);
			this.MobileSiteListAddedhandler = new SiteList<LocalActiveMobileSite>.SiteListEventHandler(MobileSiteAdded);
			this.MobileSiteListRemovedhandler = new SiteList<LocalActiveMobileSite>.SiteListEventHandler(MobileSiteRemoved);
		}

		private void enableAutoScrollMenuItem_Click(object sender, EventArgs e)
		{
			// Toggles a shared option; the label shows the action the next click will take.
			if (OptionsDialog.AutoScrollEnabled)
			{
				OptionsDialog.AutoScrollEnabled = false;
				this.enableAutoScrollToolStripMenuItem.Text = "Enable Auto Scroll";
			}
			else
			{
				OptionsDialog.AutoScrollEnabled = true;
				this.enableAutoScrollToolStripMenuItem.Text = "Disable Auto Scroll";
			}
		}

		public DopDataContainer DopData
		{
			set
			{
				this.dopData = value;
			}
		}

		private void DopMapBox_VisibleChanged(object sender, System.EventArgs e)
		{
			if (this.Visible)
			{
				if (dopData != null)
				{
					// Subscriptions are added while the box is visible and removed in the mirrored
					// branch when it is hidden. Each += here needs a matching -= there, or the
					// handlers get doubled.
					this.dopData.Sites.SiteAdded += this.SiteListAddedEventHandler;
					this.dopData.localSites.SiteAdded += this.LocalSiteListAddedHandler;
					this.dopData.virtualSites.SiteAdded += this.VirtualListSiteAddedHandler;
					this.dopData.Sites.SiteRemoved += this.SiteListRemovedEventHandler;
					this.dopData.localSites.SiteRemoved += this.LocalSiteListRemovedHandler;
					this.dopData.virtualSites.SiteRemoved += this.VirtualSiteListRemovedHandler;
					this.dopData.Sites.SiteInserted += this.SiteListInsertedHandler;
					this.dopData.BeforeNewPositionAdded += this.BeforePositionAddedHandler;
					this.dopData.AfterNewPostionAdded += this.AfterPositionAddedHandler;
					this.dopData.positionEstList.OnEstimateAdded += this.PositionMapUpdateHandler;
					this.dopData.BeforeDelayedUpdate += this.BeforePositionUpdateHandler;
					this.dopData.AfterDelayedUpdate += this.AfterPositionUpdateHandler;
					this.dopData.DataCollectionStopped += this.DataCollectionStoppedHandler;
					this.dopData.FrequencyChanged += this.FrequencyChangedHandler;
					// These use a new delegate instance each time; removal still works because
					// delegate equality compares the target and the method.
					this.dopData.radioModemSites.SiteAdded += new SiteList<RadioModemSite>.SiteListEventHandler(radioModemSites_SiteAdded);
					this.dopData.radioModemSites.SiteRemoved += new SiteList<RadioModemSite>.SiteListEventHandler(radioModemSites_SiteRemoved);

					foreach (LocalSite aSite in this.dopData.localSites)
					{
						aSite.SiteDisplayPropertiesChanged += this.SiteDisplayPropertiesEventHandler;
					}

					if (this.dopData.ActiveMobileSite != null)
					{
						this.dopData.ActiveMobileSite.HeadingChanged += this.SiteDisplayPropertiesEventHandler;
					}

					if (this.dopData.ActiveMobileMPTSite != null)
					{
						this.dopData.ActiveMobileMPTSite.HeadingChanged += this.SiteDisplayPropertiesEventHandler;
					}

					if (this.dopData.ActiveMobileSiteList != null)
					{
						this.dopData.ActiveMobileSiteList.SiteAdded += this.MobileSiteListAddedhandler;
						this.dopData.ActiveMobileSiteList.SiteRemoved += this.MobileSiteListRemovedhandler;
					}
					if (this.dopData.ActiveMobileMPTSiteList != null)
					{
						this.dopData.ActiveMobileMPTSiteList.SiteAdded += new SiteList<MPTMobileSite>.SiteListEventHandler(ActiveMobileMPTSiteList_SiteAdded);
						this.dopData.ActiveMobileMPTSiteList.SiteRemoved += new SiteList<MPTMobileSite>.SiteListEventHandler(ActiveMobileMPTSiteList_SiteRemoved);
					}

					foreach (Site aSite in this.dopData.Sites)
					{
						aSite.BearingChanged += this.SiteBearingChangedEventHandler;
						aSite.SiteLocationChanged += this.SiteLocationChangedEventHandler;
						aSite.SiteStatusChanged += this.SiteStatusChangedEventHandler;
					}

					if (this.dopData.ncsSites != null)
					{
						this.dopData.ncsSites.SiteAdded += new SiteList<NCSSite>.SiteListEventHandler(ncsSites_SiteAdded);
					}
					foreach (RadioModemSite r in this.dopData.radioModemSites)
					{
						r.UpdateColorChanged += new EventHandler(radioModemSite_UpdateColorChanged);
					}
					// The cached bearing geometry may be stale from while the box was hidden, so
					// it is recomputed on show.
					CalculateAllBearingDisplayProperties();
				}
			}
			else
			{
				if (this.dopData != null)
				{
					this.dopData.Sites.SiteAdded -= this.SiteListAddedEventHandler;
					this.dopData.localSites.SiteAdded -= this.LocalSiteListAddedHandler;
					this.dopData.virtualSites.SiteAdded -= this.VirtualListSiteAddedHandler;
					this.dopData.Sites.SiteRemoved -= this.SiteListRemovedEventHandler;
					this.dopData.localSites.SiteRemoved -= this.LocalSiteListRemovedHandler;
					this.dopData.virtualSites.SiteRemoved -= this.VirtualSiteListRemovedHandler;
					this.dopData.Sites.SiteInserted -= this.SiteListInsertedHandler;
					this.dopData.BeforeNewPositionAdded -= this.BeforePositionAddedHandler;
					this.dopData.AfterNewPostionAdded -= this.AfterPositionAddedHandler;
					this.dopData.positionEstList.OnEstimateAdded -= this.PositionMapUpdateHandler;
					this.dopData.BeforeDelayedUpdate -= this.BeforePositionUpdateHandler;
					this.dopData.AfterDelayedUpdate -= this.AfterPositionUpdateHandler;
					this.dopData.DataCollectionStopped -= this.DataCollectionStoppedHandler;
					this.dopData.FrequencyChanged -= this.FrequencyChangedHandler;
					this.dopData.radioModemSites.SiteAdded -= new SiteList<RadioModemSite>.SiteListEventHandler(radioModemSites_SiteAdded);
					this.dopData.radioModemSites.SiteRemoved -= new SiteList<RadioModemSite>.SiteListEventHandler(radioModemSites_SiteRemoved);

					foreach (LocalSite aSite in this.dopData.localSites)
					{
						aSite.SiteDisplayPropertiesChanged -= this.SiteDisplayPropertiesEventHandler;
					}

					if (this.dopData.ActiveMobileSite != null)
					{
						this.dopData.ActiveMobileSite.HeadingChanged -= this.SiteDisplayPropertiesEventHandler;
					}

					if (this.dopData.ActiveMobileMPTSite != null)
					{
						this.dopData.ActiveMobileMPTSite.HeadingChanged -= this.SiteDisplayPropertiesEventHandler;
					}

					if (this.dopData.ActiveMobileSiteList != null)
					{
						this.dopData.ActiveMobileSiteList.SiteAdded -= this.MobileSiteListAddedhandler;
						this.dopData.ActiveMobileSiteList.SiteRemoved -= this.MobileSiteListRemovedhandler;
					}
					if (this.dopData.ActiveMobileMPTSiteList != null)
					{
						this.dopData.ActiveMobileMPTSiteList.SiteAdded -= new SiteList<MPTMobileSite>.SiteListEventHandler(ActiveMobileMPTSiteList_SiteAdded);
						this.dopData.ActiveMobileMPTSiteList.SiteRemoved -= new SiteList<MPTMobileSite>.SiteListEventHandler(ActiveMobileMPTSiteList_SiteRemoved);
					}

					foreach (Site aSite in this.dopData.Sites)
					{
						aSite.BearingChanged -= this.SiteBearingChangedEventHandler;
						aSite.SiteLocationChanged -= this.SiteLocationChangedEventHandler;
						aSite.SiteStatusChanged -= this.SiteStatusChangedEventHandler;
					}

					if (this.dopData.ncsSites != null)
					{
						this.dopData.ncsSites.SiteAdded -= new SiteList<NCSSite>.SiteListEventHandler(ncsSites_SiteAdded);
					}
					foreach (RadioModemSite r in this.dopData.radioModemSites)
					{
						r.UpdateColorChanged -= new EventHandler(radioModemSite_UpdateColorChanged);
					}
				}
			}
		}

		private void radioModemSites_SiteRemoved(object sender, SiteListEventArgs<RadioModemSite> e)
		{
			e.site.UpdateColorChanged -= new EventHandler(radioModemSite_UpdateColorChanged);
		}

		private void radioModemSites_SiteAdded(object sender, SiteListEventArgs<RadioModemSite> e)
		{
			e.site.UpdateColorChanged += new EventHandler(radioModemSite_UpdateColorChanged);
		}

		void radioModemSite_UpdateColorChanged(object sender, EventArgs e)
		{
			RadioModemSite rmSite = (RadioModemSite)sender;
			Rectangle r = this.GetSiteRectangle(rmSite);
			// Slight inflation covers the site's outline or antialiasing pixels.
			r.Inflate(2, 2);
			this.Invalidate(r);
		}

		void ncsSites_SiteAdded(object sender, SiteListEventArgs<NCSSite> e)
		{
			if (e.site is NCSMobileSite)
			{
				NCSMobileSite mobileSite = (NCSMobileSite)e.site;
				mobileSite.SiteHeadingChanged += new EventHandler(ncsMobileSite_SiteHeadingChanged);
			}
		}

		void ncsMobileSite_SiteHeadingChanged(object sender, EventArgs e)
		{
			NCSMobileSite mobileSite = sender as NCSMobileSite;
			Rectangle r = this.GetSiteRectangle(mobileSite);
			r.Inflate(2, 2);
			this.Invalidate(r);
		}

		private void panel1_Scroll(object sender, ScrollEventArgs e)
		{
			if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
			{
				DopMapBox.XScrollPosition = e.NewValue;
			}
			else
			{
				DopMapBox.YScrollPosition = e.NewValue;
			}

		}

		// Event handler for site added events.
		private void Sites_SiteInserted(Object sender, SiteListInsertEventArgs<Site> e)
		{
			this.Invalidate(GetSiteRectangle(e.site));
		}

		// Event handler for virtual sites removed events
		private void virtualSites_SiteRemoved(Object sender, SiteListEventArgs<VirtualSite> e)
		{
		}

		// Event handler for sites removed events.
		private void Sites_SiteRemoved(Object sender, SiteListEventArgs<Site> e)
		{
			Rectangle r = GetSiteRectangle(e.site);
			// Extra margin so the whole site drawing is erased on removal.
			r.Inflate(5, 5);
			this.Invalidate(r);
			InvalidateBearingLines(e.site);

			e.site.BearingChanged -= this.SiteBearingChangedEventHandler;
			e.site.SiteLocationChanged -= this.SiteLocationChangedEventHandler;
			e.site.SiteStatusChanged -= this.SiteStatusChangedEventHandler;
		}

		// Event handler for local sites removed events.
		private void localSites_SiteRemoved(Object sender, SiteListEventArgs<LocalSite> e)
		{
			e.site.SiteDisplayPropertiesChanged -= this.SiteDisplayPropertiesEventHandler;
		}

		private void virtualSites_SiteAdded(Object sender, SiteListEventArgs<VirtualSite> e)
		{
		}

		private void localSites_SiteAdded(Object sender, SiteListEventArgs<LocalSite> e)
		{
			e.site.SiteDisplayPropertiesChanged += this.SiteDisplayPropertiesEventHandler;
		}

		// Event handler for sites added events
		private void Sites_SiteAdded(Object sender, SiteListEventArgs<Site> e)
		{
			e.site.BearingChanged += this.SiteBearingChangedEventHandler;
			e.site.SiteLocationChanged += this.SiteLocationChangedEventHandler;
			e.site.SiteStatusChanged += this.SiteStatusChangedEventHandler;
		}

		private void MobileSiteAdded(Object sender, SiteListEventArgs<LocalActiveMobileSite> e)
		{
			e.site.HeadingChanged += this.SiteDisplayPropertiesEventHandler;
		}

		private void MobileSiteRemoved(Object sender, SiteListEventArgs<LocalActiveMobileSite> e)
		{
			e.site.HeadingChanged -= this.SiteDisplayPropertiesEventHandler;
		}

		private void ActiveMobileMPTSiteList_SiteRemoved(object sender, SiteListEventArgs<MPTMobileSite> e)
		{
			e.site.HeadingChanged -= this.SiteDisplayPropertiesEventHandler;
		}

		private void ActiveMobileMPTSiteList_SiteAdded(object sender, SiteListEventArgs<MPTMobileSite> e)
		{
			e.site.HeadingChanged += this.SiteDisplayPropertiesEventHandler;
		}

		// Make sure that the oldest bearing lines and estimate are
		// completely invalidated before the algorthims step on them and their
		// removal from the list.
		private void BeforePositionAdded(Object sender, EventArgs e)
		{
			// Clean up the lines which will be deleted for the n+2 positions.  Although it should already
			// been done when the data was added, check before it gets moved again.
			// also bearing lines for pos est at n+1.
			if (this.dopData.positionEstList.Oldest != null)
			{
				// The oldest estimate is about to drop off, so its lines and marker are
				// invalidated while their regions are still known.
				InvalidateBearingLines(this.dopData.positionEstList.Oldest.Time);
				this.dopData.positionEstList.Oldest.InvalidateEstPos(this);
			}

			InvalidateAverageEstimatedPosition();
			int i;
			i = -1;
			// The index runs alongside the foreach, so this touches up to
			// NumberOfBearingLinesToDisplay + 2 estimates, reaching past the displayed ones that
			// are about to shift.
			foreach (PositionEstimate posEst in this.dopData.positionEstList.PosList)
			{
				InvalidateBearingLines(this.dopData.positionEstList.PosList[++i].Time);

				if (i > OptionsDialog.NumberOfBearingLinesToDisplay)
				{
					break;
				}
			}

			InvalidateBearingLines(this.dopData.MostRecentBearings);

			// The ellipse is cleared before the new estimate arrives; AfterPositionAdded then
			// invalidates the ellipse of the new estimate.
			PositionEstimate pe1 = this.dopData.positionEstList.MostRecentEstimate;
			if (pe1 != null && pe1.EstimateGood)
				pe1.InvalidateEllipse(this);
		}

		private void AfterPositionAdded(Object sender, EventArgs e)
		{
			PositionEstimate pe = this.dopData.positionEstList.MostRecentEstimate;
			// MostRecentEstimate is assumed to be non-null once a position has been added.
			if (pe.EstimateGood)
			{
				ScrollMapToMaintainProperPosition(pe);

			}

			foreach (PositionEstimate posEst in this.dopData.positionEstList.PosList)
			{
				if (posEst.EstimateGood)
					posEst.InvalidateEstPos(this);
			}

			InvalidateAverageEstimatedPosition();
			InvalidateBearingLines(this.dopData.MostRecentBearings);

			if (pe.EstimateGood)
				pe.InvalidateEllipse(this);
		}


		// Event handler for estimate added event in PositionEstimateList - calculates screen position of estimate.
		// Assume that we never get enough position estimates to max out int's.
		private void PositionMapUpdate(Object sender, PosEstimateEvtArgs e)
		{
			// Caches the pixel location; it is recomputed in CalculateScreenLocationOfEstimates
			// when the transform changes.
			e.posEst.EstScreenLoc = this.ConvertToPoint(e.posEst.EstimatedLocation);
		}

		// Event handler for the calibrate off of beacon menu item.
		private void calibrateToBeaconMenuItem_Click(object sender, EventArgs e)
		{
			this.dopData.StartCalibration(calibrateToBeaconMenuItem.Tag as BeaconSite);
		}

		// Event handler for the delete beacon menu item.
		private void deleteBeaconMenuItem_Click(object sender, EventArgs e)
		{
			this.dopData.beaconSites.Remove(deleteBeaconMenuItem.Tag as BeaconSite);
			this.Invalidate();
		}

		// Event handler for Add Beacon menu item.
		private void addBeaconMenuItem_Click(object sender, EventArgs e)
		{
			// The Tag holds the client point captured when the menu opened.
			Point mousePt = (Point)this.addBeaconMenuItem.Tag;
			Point screenLoc = this.PointToScreen(mousePt);
			this.dopData.AddBeaconAtLocation(DopMapBox.ConvertToLocation(mousePt), screenLoc);
			this.Invalidate();
		}

		// Override Dispose.
		public new void Dispose()
		{
			base.Dispose();
		}

		public new int Height
		{
			get
			{
				return base.Height;
			}
			set
			{
				// Setting the size recomputes only the y transform and then all cached display
				// points.
				base.Height = value;
				CalcYTransformParams();
				CalculateAllBearingDisplayProperties();
				CalculateScreenLocationOfEstimates();
			}
		}

		public new int Width
		{
			get
			{
				return base.Width;
			}
			set
			{
				base.Width = value;
				CalcXTransformParams();
				CalculateAllBearingDisplayProperties();
				CalculateScreenLocationOfEstimates();
			}
		}

		/// <summary>
		/// Gets the location at the center of the map.
		/// </summary>
		public GeographicalLocation MapCenter
		{
			get
			{
				// Integer halves of the current size. After a zoom this is the middle of the whole
				// image, not of the visible panel.
				return ConvertToLocation(this.Width / 2, this.Height / 2);
			}
		}

		/// <summary>
		/// Gets the current map name.
		/// </summary>
		public string MapName
		{
			get
			{
				return mapName;
			}
		}

		/// <summary>
		/// Captures current state of control.
		/// </summary>
		/// <returns>Bitmap image of the current state of the control: used for report.</returns>
		public Bitmap CaptureScreen()
		{
			// The bitmap takes its resolution from the control's graphics, and the control paints
			// into it through OnPaint. The caller owns and disposes the bitmap.
			Bitmap b = new Bitmap(this.Width, this.Height, this.CreateGraphics());
			Graphics gc = Graphics.FromImage(b);
			PaintForScreenCapture(gc);
			return b;

		}

		/// <summary>
		/// Paints the control for screen capture.  Taken from dotNet magic page 364.
		/// </summary>
		/// <param name="gc">Graphics context to use to paint.</param>
		private void PaintForScreenCapture(Graphics gc)
		{
			PaintEventArgs pe;
			pe = new PaintEventArgs(gc, this.ClientRectangle);
			this.OnPaint(pe);
		}

		/// <summary>
		/// Overrides OnPaint to paint on top of image in box.
		/// </summary>
		/// <param name="pe">PaintEventArgs passed by handler.</param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			if (this.Image != null)
			{
				// Drawing order sets what ends up on top: map image, estimates, average, faded
				// history, current bearings, sites, and last the delayed-update overlay. Nothing
				// is drawn when no map is loaded.
				base.OnPaint(pe);
				PaintEstimatedPositions(pe.Graphics);
				DrawAverageEstimatedPosition(pe.Graphics);
				this.DrawAllBearings(pe);
				// An all-ones mask keeps each bearing's own color, so the most recent bearings are
				// drawn at full strength.
				DrawBearingLines(this.dopData.MostRecentBearings, 0xFFFFFFFFL, pe.Graphics);
				PaintSites(pe);

				if (Utilities.Playback.InPlaybackMode)
				{
					DrawSavedMobileSites(pe);
				}

				DrawUpdatedEstimate(pe.Graphics);
			}
		}

		private void DrawSavedMobileSites(PaintEventArgs pe)
		{
			List<Bearing> bl = new List<Bearing>();
			foreach (SavedMobileSite sms in dopData.savedMobileSites)
			{
				if (sms.bearing != null)
				{
					bl.Add(sms.bearing);
				}
			}

			DrawBearingLines(bl, 0xFFFFFFFFL, pe.Graphics);
		}

		protected void PaintSites(PaintEventArgs pe)
		{
			foreach (Site aSite in this.dopData.Sites)
			{
				Point pt = ConvertToPoint(aSite.location);
				aSite.PaintSite(pe.Graphics, pt);
			}
		}

		/// <summary>
		/// Paints all cached bearings lines, drawn with decreasing intensity.
		/// </summary>
		/// <param name="pe"></param>
		protected void DrawAllBearings(PaintEventArgs pe)
		{
			DateTime estTime = DateTime.MinValue;

			if (this.dopData.positionEstList.MostRecentEstimate != null)
			{
				estTime = this.dopData.positionEstList.MostRecentEstimate.Time;
			}

			if (estTime > DateTime.MinValue)
			{
				// NumberOfBearingLinesToDisplay must be at least 1, or this divides by zero.
				int seg = 255 / OptionsDialog.NumberOfBearingLinesToDisplay;
				for (int i = 0; i <
			Math.Min(this.dopData.positionEstList.PosList.Count, OptionsDialog.NumberOfBearingLinesToDisplay); i++)
				{
					// Builds a mask that lowers only the alpha byte by i * seg and leaves the RGB
					// bytes unchanged. Example: with 5 lines, seg = 51, so line 2 gets alpha 255 -
					// 102 = 153. The result is ANDed with the bearing color, so older lines become
					// more transparent.
					long shade = -(i * seg << 24) + 0xFFFFFFFFL;
					DrawBearingLines(this.dopData.GetBearingLinesOfPostionEstimate(i), shade, pe.Graphics);
				}
			}
		}

		/// <summary>
		/// Paints updated positions - after receipt of new bearings.
		/// </summary>
		/// <param name="graphics"></param>
		protected void DrawUpdatedEstimate(Graphics graphics)
		{
			// draw the bearings which were updated
			// Draw seperate from enclosed loop so don't confuse bSite list and pEstList.
			if (this.dopData.DelayedUpdateDraw.valid == true)
			{
				if (this.dopData.ShowBearings)
				{
					Pen myPen = new Pen(Color.Black);
					foreach (Bearing bearing in this.dopData.DelayedUpdateDraw.bearingList)
					{
						myPen.Color = bearing.Display.color;
						myPen.Width = bearing.Display.lineWidth;
						graphics.DrawLine(myPen, bearing.Display.startPt, bearing.Display.endPt);
						bearing.Displayed = true;
					}

					myPen.Dispose();
				}

				if (this.dopData.DelayedUpdateDraw.estimate != null && this.dopData.ShowEstimateEllipse)
				{
					this.dopData.DelayedUpdateDraw.estimate.DrawEllipse(graphics, OptionsDialog.UpdatedEstimateColor, this);
				}
			}
			else
			{
				if (this.dopData.DelayedUpdateDraw.estimate != null && this.dopData.ShowEstimateEllipse)
				{
					this.dopData.DelayedUpdateDraw.estimate.DrawEllipse(graphics, OptionsDialog.UpdatedEstimateColor, this);
				}
			}
		}



		/// <summary>
		/// Draws the bearing lines with given shade and color attributes.
		/// </summary>
		/// <param name="bList">The list of bearings to draw.</param>
		/// <param name="shade">Shade of the bearings - controls transparency.</param>
		/// <param name="graphics">Graphics context to draw on.</param>
		protected void DrawBearingLines(List<Bearing> bList, long shade, Graphics graphics)
		{
			if (this.dopData.ShowBearings)
			{
				Pen myPen = new Pen(Color.Black, 3);

				foreach (Bearing bearing in bList)
				{
					myPen.Width = bearing.Display.lineWidth;
					myPen.Color = Color.FromArgb(bearing.Display.color.ToArgb() & (int)shade);
					graphics.DrawLine(myPen, bearing.Display.startPt, bearing.Display.endPt);
					bearing.Displayed = true;
				}
				myPen.Dispose();
			}
		}

		/// <summary>
		/// Paints the position estimates with diminshed colors as position get older.
		/// </summary>
		/// <param name="graphics"></param>
		protected void PaintEstimatedPositions(Graphics graphics)
		{
			if (this.dopData.ShowEstimatedPosition)
			{
				int count = 0;
				int seg = 0;
				// MaxCount must be greater than zero. count goes up only for estimates that are
				// drawn, so fading follows the drawn order rather than the position in the list.
				seg = 255 / dopData.positionEstList.MaxCount;
				foreach (PositionEstimate posEst in this.dopData.positionEstList.PosList)
				{
					if (posEst.EstimateGood && posEst.Ellipse.a > 0 && posEst.Ellipse.b > 0)
					{
						int argb = OptionsDialog.EstimateColor.ToArgb();
						int upArgb = OptionsDialog.UpdatedEstimateColor.ToArgb();
						// Same alpha mask as for bearing lines: each drawn estimate is 'seg' alpha
						// lower than the one before it.
						long shade = -(count * seg << 24) + 0xFFFFFFFFL;
						if (posEst.Updated)
						{
							posEst.DrawPos(graphics, Color.FromArgb(upArgb & (int)shade));
						}
						else
						{
							posEst.DrawPos(graphics, Color.FromArgb(argb & (int)shade));
						}
						count++;
					}
				}
			}
			if (this.dopData.positionEstList.MostRecentEstimate != null
				&& this.dopData.positionEstList.MostRecentEstimate.EstimateGood && this.dopData.ShowEstimateEllipse)
			{
				this.dopData.positionEstList.MostRecentEstimate.DrawEllipse(graphics, OptionsDialog.EstimateColor, this);
			}
		}

		/// <summary>
		/// Draw the cached value of the location estimate.
		/// </summary>
		/// <param name="graphics"></param>
		protected void DrawAverageEstimatedPosition(Graphics graphics)
		{
			if (this.dopData.ShowAveragePositionEstimate && this.dopData.positionEstList.AverageLocation != null)
			{
				Point pt = ConvertToPoint(this.dopData.positionEstList.AverageLocation);
				Rectangle r = new Rectangle(pt.X - 6, pt.Y - 6, 12, 12);
				SolidBrush sb = new SolidBrush(OptionsDialog.AverageEstimateColor);
				graphics.FillEllipse(sb, r);
				sb.Dispose();
			}
		}

		/// <summary>
		/// Update the display for the average position estimate.
		/// </summary>
		protected void InvalidateAverageEstimatedPosition()
		{
			if (this.dopData.positionEstList.AverageLocation != null)
			{
				// Slightly larger than estimate ellipse to account for roundoff.
				Point pt = ConvertToPoint(this.dopData.positionEstList.AverageLocation);
				// Invalidates 20 by 20 around a marker drawn at 12 by 12, leaving margin for
				// rounding.
				Rectangle r = new Rectangle(pt.X - 10, pt.Y - 10, 20, 20);
				this.Invalidate(r);
			}
		}

		/// <summary>
		///  Gets a rectangle which outlines the sites measurement extent.
		/// </summary>
		/// <param name="aSite"></param>
		/// <returns></returns>
		protected Rectangle GetSiteRectangle(Site aSite)
		{
			Point pt = ConvertToPoint(aSite.location);
			// A rectangle of the site's size centered on its pixel location, used for hit tests
			// and invalidation.
			Rectangle ret = new Rectangle(pt - new Size(aSite.size.Width / 2, aSite.size.Height / 2), aSite.size);
			return ret;
		}

		/// <summary>
		/// Makes a new map from the file at the given path name.
		/// </summary>
		/// <param name="name">Path name of the file to use as the map.</param>
		/// <returns>True if file exists.</returns>
		public bool NewMap(string name)
		{
			if (File.Exists(name))
			{
				mapName = name;
				// AutoSize makes the box take the image's pixel size, so Width and Height match
				// the image when the transform is computed below.
				this.SizeMode = PictureBoxSizeMode.AutoSize;
				if (Image != null)
				{
					Image.Dispose();
				}

				FileStream fs = new FileStream(mapName, FileMode.Open);
				BinaryReader br = new BinaryReader(fs);
				// The map file carries four doubles after the image data, read in the order left,
				// bottom, right, top, for 32 bytes. The read starts 40 bytes from the end, so the
				// last 8 bytes are not read; this offset must match the file layout exactly.
				fs.Position = fs.Length - 40;
				mapCoords.left = br.ReadDouble();
				mapCoords.bottom = br.ReadDouble();
				mapCoords.right = br.ReadDouble();
				mapCoords.top = br.ReadDouble();
				br.Close();
				fs.Close();

				// The bounds are read and the stream is closed before the image is opened, so the
				// bounds are in place before the transform is computed from the new image size.
				// A 32-bit copy: Mono's libgdiplus draws 24-bit pictures (BMP, JPEG, RGB PNG) blank.
				using (Image picture = Image.FromFile(mapName))
				{
					this.Image = new Bitmap(picture);
				}
				// Mono's PictureBox does not take the image's size in AutoSize mode by itself.
				this.Size = this.Image.Size;
				CalcTransformParams();
				CalculateAllBearingDisplayProperties();
				CalculateScreenLocationOfEstimates();
				// make sure that map fits in ctrl (in case image is large)
				ZoomOutOnPoint(new Point(0, 0), 1);

				return true;
			}
			else
			{
				if (this.Image != null)
				{
					this.Image.Dispose();
					this.Image = null;
				}
				return false;
			}
		}

		/// <summary>
		/// Converts a box location at (x,y) to a geographical location.
		/// </summary>
		/// <param name="x">x coordinate.</param>
		/// <param name="y">y coordinate.</param>
		/// <returns>A geographical location corresponding to the (x, y) pair.</returns>
		static public GeographicalLocation ConvertToLocation(int x, int y)
		{
			GeographicalLocation loc = new GeographicalLocation();
			// A zero x scale means no transform has been computed yet; the result is then (0, 0)
			// rather than a division by zero. Only the x scale is checked, so the y scale must be
			// set whenever the x scale is.
			if (xScaleFactor != 0.0)
			{
				loc.longitude = new Longitude((x - xIntercept) / xScaleFactor);
				loc.latitude = new Latitude((y - yIntercept) / yScaleFactor);
			}
			else
			{
				loc.latitude = new Latitude(0);
				loc.longitude = new Longitude(0);
			}

			return loc;
		}

		/// <summary>
		/// Converts a box location at p to a geographical location.
		/// </summary>
		/// <param name="p">A point in the picture box coordinate system..</param>
		/// <returns>A geographical location corresponding to the (x, y) pair.</returns>
		static public GeographicalLocation ConvertToLocation(Point p)
		{
			return ConvertToLocation(p.X, p.Y);
		}

		/// <summary>
		/// Given a point in the dot map, convert it to a string.
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="format">The format to display the point using. Choices are
		/// Latitude and Longitude, UTM,or LatitudeBnadsLongitude.</param>
		/// <returns>Location in string format.</returns>
		static public string ConvertToLocation(int x, int y, GeographicalLocation.LocationFormat format)
		{
			GeographicalLocation loc = ConvertToLocation(x, y);
			return loc.ToString(format);
		}

		/// <summary>
		/// Calculates parameters used in transforms.
		/// </summary>
		private void CalcXTransformParams()
		{
			// Linear map from longitude to x pixel: x = xScaleFactor * lon + xIntercept. Example:
			// left = -100, right = -90, Width = 1000 gives xScaleFactor = 100 and xIntercept =
			// (-100 * 1000) / (-10) = 10000, so longitude -100 maps to x = 0 and -90 maps to x =
			// 1000. These fields are static, so every instance shares the transform of whichever
			// box last set its size or loaded a map.
			xIntercept = (mapCoords.left * this.Width) / (mapCoords.left - mapCoords.right);
			xScaleFactor = this.Width / (mapCoords.right - mapCoords.left);
		}

		/// <summary>
		/// Calculates parameters used in the y transform.
		/// </summary>
		private void CalcYTransformParams()
		{
			// Same form for y, but the scale is negative when top is greater than bottom, so
			// latitude rises as y falls. Example: top = 40, bottom = 30, Height = 500 gives
			// yScaleFactor = -50 and yIntercept = 2000, so latitude 40 maps to y = 0 and latitude
			// 30 maps to y = 500.
			yIntercept = (mapCoords.top * this.Height) / (mapCoords.top - mapCoords.bottom);
			yScaleFactor = this.Height / (mapCoords.bottom - mapCoords.top);
		}

		private void CalcTransformParams()
		{
			CalcXTransformParams();
			CalcYTransformParams();
		}

		/// <summary>
		/// Converts a geographical location to a point in the picture box coordinate system.
		/// </summary>
		/// <param name="loc">Location to convert</param>
		/// <returns>Point in the picture box coordinate system corresponding to the location.</returns>
		public Point ConvertToPoint(GeographicalLocation loc)
		{
			// Rounding to the nearest pixel; the results are cached in bearings and estimates and
			// are refreshed whenever the transform changes.
			Point retPoint = new Point
			{
				X = (int)Math.Round(xScaleFactor * loc.longitude.Value + xIntercept),
				Y = (int)Math.Round(yScaleFactor * loc.latitude.Value + yIntercept),
			};
			return retPoint;
		}

		public Point ConvertToScreen(GeographicalLocation loc)
		{
			Point ret;
			ret = ConvertToPoint(loc);
			ret = this.PointToScreen(ret);
			return ret;
		}

		/// <summary>
		/// Called when bearing changes at a site - invalidate display on old line and nev line.
		/// </summary>
		/// <param name="sender">Object generating the event - a Site.</param>
		/// <param name="e">Event arguments - contains a ref to bearing.</param>
		private void OnBearingChanged(Object sender, BearingEvtArgs e)
		{
			Site newSite = (Site)sender;
			// The old region is invalidated before the end points and region are recomputed, so
			// both the old line and the new line are repainted.
			this.Invalidate(e.bearing.Display.dispRegion);
			CalculateEndPoints(newSite, e.bearing);
			CalculateBearingRegion(e.bearing);

			this.Invalidate(e.bearing.Display.dispRegion);
		}

		/// <summary>
		/// A region not yet computed (a bearing not yet painted) invalidates the whole control, as
		/// on Windows; Mono's Control.Invalidate(Region) throws for null.
		/// </summary>
		private new void Invalidate(Region region)
		{
			if (region == null) base.Invalidate(); else base.Invalidate(region);
		}

		void UpdateSiteDisplay(Object sender, EventArgs e)
		{
			LocalSite newSite = sender as LocalSite;
			Rectangle r = GetSiteRectangle(newSite);
			r.Inflate(2, 2);
			this.Invalidate(r);
		}

		/// <summary>
		/// Update after site location has changed or new site has been added.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UpdateSiteLocation(Object sender, EventArgs e)
		{
			Site newSite = sender as Site;
			// The rectangle is taken before the location changes are applied to the bearings, so
			// the site's old area is the one invalidated.
			Rectangle r = this.GetSiteRectangle(newSite);
			// N.B. If this isn't first, it seems as tho the background is painted
			// in the area, so the lines don't get erased.  Ie. don't move, no logic
			// errors, no exceptions, but the least durable color gets left behind.

			InvalidateBearingLines(newSite);
			InvalidateBearingLines(this.dopData.MostRecentBearings);

			r.Inflate(4, 4);
			this.Invalidate(r);
			// Following not needed if can be sure that new site was added when
			// 1st created, and then later after beings loaded from the files.
			// they are added to the spot calc, since the size of the site region won't
			// change.
			if (newSite.bearing != null)
			{
				CalculateEndPoints(newSite, newSite.bearing);
				CalculateBearingRegion(newSite.bearing);
			}

			InvalidateBearingLines(newSite);
			InvalidateBearingLines(this.dopData.MostRecentBearings);
		}

		/// <summary>
		/// Update when site status changes.
		/// </summary>
		/// <param name="sender">The CSite object which sent the event.</param>
		/// <param name="e">Status event args - not used.</param>
		private void SiteStatusChanged(Object sender, SiteStatusEventArgs e)
		{
			Site newSite = sender as Site;
			InvalidateBearingLines(newSite);
			InvalidateBearingLines(this.dopData.MostRecentBearings);
			// force most recent to be recalculated if any of the sites changes its stats, locaiton, or Bearing.
			this.dopData.MostRecentBearings.Clear();
			// In case site graphics changes.
			Rectangle r = this.GetSiteRectangle(newSite);
			r.Inflate(4, 4);
			this.Invalidate(r);
		}

		/// <summary>
		/// Before a delayed update is applied, we need to clear the old drawings.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BeforeDelayedUpdate(Object sender, EventArgs e)
		{
			// The last delayed-update bearings are invalidated and the flag is cleared before new
			// data replaces them, so the old overlay gets erased.
			if (this.dopData.DelayedUpdateDraw.valid == true)
			{
				// clean up the bearings from the prior run
				InvalidateBearingLines(this.dopData.DelayedUpdateDraw.bearingList);
				this.dopData.DelayedUpdateDraw.valid = false;
			}

			if (this.dopData.DelayedUpdateDraw.estimate != null)
			{
				dopData.DelayedUpdateDraw.estimate.InvalidateEllipse(this);
			}

		}

		/// <summary>
		/// Now draw the new lines.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void AfterDelayedUpdate(Object sender, EventArgs e)
		{
			InvalidateBearingLines(this.dopData.DelayedUpdateDraw.bearingList);
		}

		/// <summary>
		/// Called to invalidate the bearing lines in the time period t(+/- SystemSyncTime).
		/// </summary>
		/// <param name="t">The time to invalidate.</param>
		protected void InvalidateBearingLines(DateTime t)
		{
			try
			{
				// Covers the window from t back by 1.2 times the sync time; the 20% margin catches
				// bearings stamped a little early. Any exception is swallowed, so a failed lookup
				// only skips the repaint.
				InvalidateBearingLines(this.dopData.GetListOfBearingsInTimeSpan(t,
				  t - TimeSpan.FromMilliseconds(1.2 * OptionsDialog.SystemSyncTime), true));
			}
			catch
			{

			}
		}

		protected void InvalidateBearingLines()
		{
			DateTime t1 = dopData.positionEstList.MostRecentEstimate.Time;
			DateTime t0;
			// With two or fewer estimates the window runs back to the earliest time; otherwise it
			// ends at the oldest estimate still displayed, capped at the end of the list.
			if (dopData.positionEstList.PosList.Count <= 2)
			{
				t0 = DateTime.MinValue;
			}
			else
			{
				t0 = dopData.positionEstList.PosList[Math.Min(OptionsDialog.NumberOfBearingLinesToDisplay + 1,
				  dopData.positionEstList.PosList.Count - 1)].Time;

			}
			InvalidateBearingLines(dopData.GetListOfBearingsInTimeSpan(t1, t0, true));
		}

		/// <summary>
		/// Marks the bearing lines for the input bearings in 'bList' as invalid.  They
		/// will be updated in the OnPaint call.
		/// </summary>
		/// <param name="bList">A list of Bearings to invdalidate the display for.</param>
		protected void InvalidateBearingLines(List<Bearing> bList)
		{
			foreach (Bearing bearing in bList)
			{
				try
				{
					// A disposed region throws ArgumentException; that bearing is skipped but still
					// marked as not displayed.
					this.Invalidate(bearing.Display.dispRegion);
				}
				catch (ArgumentException)
				{
					// The display region is gone, so there is nothing to invalidate.
				}
				// Not used after this, don't add another call here, just let paint reset.
				bearing.Displayed = false;
			}
		}

		/// <summary>
		/// Marks the displayed bearings for a site as invalid
		/// </summary>
		/// <param name="s">Site whose bearing lines to invalidate</param>
		protected void InvalidateBearingLines(Site s)
		{
			int count = -1;
			foreach (Bearing b in s.SiteBearingList)
			{
				this.Invalidate(b.Display.dispRegion);
				b.Displayed = false;
				// count starts at -1, so this invalidates NumberOfBearingLinesToDisplay + 1
				// bearings, one more than are drawn, to clear a line that has just aged out.
				if (++count == OptionsDialog.NumberOfBearingLinesToDisplay)
				{
					break;
				}
			}

		}

		/// <summary>
		/// Calculates the end points for the displayed bearing lines of a site.
		/// To be called when the display changes, so the data in the display
		/// struct and the associated cached regions will be updated to reflect
		/// changes in the map display, not the data.  Saves recalculating the intersect
		/// of the line with the map boundaries.
		/// </summary>
		/// <param name="s">The site who's bearings must be updated.</param>
		protected void CalcEndPointsOfDisplayedBearingLines(Site s)
		{
			// The <= bound likewise covers one bearing beyond the displayed count.
			for (int count = 0; count <= OptionsDialog.NumberOfBearingLinesToDisplay; count++)
			{
				if (count < s.SiteBearingList.Count)
				{
					CalculateEndPoints(s, s.SiteBearingList[count]);
					CalculateBearingRegion(s.SiteBearingList[count]);
				}
			}
		}

		/// <summary>
		/// Recalculates the end points of all sites bearing lines.  Must
		/// be called when the display changes, since the transformations change
		/// the displayed value.  Not needed when only new data arrives, because
		/// the transform from graphic to locatiaon is what changes, not the bearing.
		/// </summary>
		protected void CalculateAllBearingDisplayProperties()
		{
			foreach (Site site in this.dopData.Sites)
			{
				foreach (Bearing bearing in site.SiteBearingList)
				{
					CalculateEndPoints(site, bearing);
					CalculateBearingRegion(bearing);
				}
			}
		}

		protected void CalculateScreenLocationOfEstimates()
		{
			foreach (PositionEstimate posEst in this.dopData.positionEstList.PosList)
			{
				posEst.EstScreenLoc = ConvertToPoint(posEst.EstimatedLocation);
			}
		}

		/// <summary>
		/// Caluclates the end points of a line ending at the map border given a start loc and a heading.
		/// </summary>
		/// <param name="site">Site making the measurement.</param>
		/// <param name="bearing">Bearing at the site.</param>

		protected void CalculateEndPoints(Site site, Bearing bearing)
		{
			GeographicalLocation loc = new GeographicalLocation();
			int heading = bearing.Value;
			double deltaX = site.location.longitude.Value;
			double deltaY = site.location.latitude.Value;

			// The cardinal headings are handled apart because tan is infinite or zero there, and
			// the general branches divide by it. Only integer headings land on these cases.
			if (heading == 0)
			{
				loc.latitude.Value = mapCoords.top;
				loc.longitude.Value = site.location.longitude.Value;
			}
			else if (heading == 180)
			{
				loc.latitude.Value = mapCoords.bottom;
				loc.longitude.Value = site.location.longitude.Value;
			}
			else if (heading == 90)
			{
				loc.latitude.Value = site.location.latitude.Value;
				loc.longitude.Value = mapCoords.right;
			}
			else if (heading == 270)
			{
				loc.latitude.Value = site.location.latitude.Value;
				loc.longitude.Value = mapCoords.left;
			}
			else
			{
				// Converts a compass heading, measured clockwise from north, into a math angle
				// measured counterclockwise from east. Example: a heading of 30 gives 60 degrees,
				// so the line's slope in degrees is tan(60).
				double rads = (90 - heading) * Math.PI / 180;
				// Each quadrant works out where the ray meets the two map edges it heads toward
				// and keeps the nearer one. Here the ray meets the top edge unless that crossing
				// lies past the right edge.
				if (heading < 90)
				{
					double chkYU = (mapCoords.right - deltaX) * Math.Tan(rads);
					double chkXU = (mapCoords.top - deltaY) / Math.Tan(rads);
					GeographicalLocation locU = new GeographicalLocation(mapCoords.top, deltaX + chkXU);
					GeographicalLocation locR = new GeographicalLocation(deltaY + chkYU, mapCoords.right);
					// If the crossing with the top edge falls past the right boundary, the ray
					// leaves through the right edge first.
					if (locU.X > mapCoords.right)
					{
						loc = locR;
					}
					else
					{
						loc = locU;
					}
				}
				else if (heading < 180)
				{
					double chkYD = (mapCoords.right - deltaX) * Math.Tan(rads);
					double chkXD = (mapCoords.bottom - deltaY) / Math.Tan(rads);
					GeographicalLocation locD = new GeographicalLocation(mapCoords.bottom, deltaX + chkXD);
					GeographicalLocation locR = new GeographicalLocation(deltaY + chkYD, mapCoords.right);
					if (locD.X < mapCoords.right)
					{
						loc = locD;
					}
					else
					{
						loc = locR;
					}
				}
				else if (heading < 270)
				{
					double chkYD = (deltaX - mapCoords.left) * Math.Tan(rads);
					double chkXD = (deltaY - mapCoords.bottom) / Math.Tan(rads);
					GeographicalLocation locD = new GeographicalLocation(mapCoords.bottom, deltaX - chkXD);
					GeographicalLocation locL = new GeographicalLocation(deltaY - chkYD, mapCoords.left);
					if (locD.X > mapCoords.left)
					{
						loc = locD;
					}
					else
					{
						loc = locL;
					}
				}
				else if (heading < 360)
				{
					double chkYU = (mapCoords.left - deltaX) * Math.Tan(rads);
					double chkXU = (mapCoords.top - deltaY) / Math.Tan(rads);
					GeographicalLocation locU = new GeographicalLocation(mapCoords.top, deltaX + chkXU);
					GeographicalLocation locL = new GeographicalLocation(deltaY + chkYU, mapCoords.left);
					if (locU.X > mapCoords.left)
					{
						loc = locU;
					}
					else
					{
						loc = locL;
					}
				}
			}
			// Make sure we have the right site listed - may have changed during other processing on other threads.
			bearing.Display.startLocation = site.location;
			bearing.Display.endLocation = loc;

			// The pixel points depend on the present transform, so they go stale after any resize,
			// zoom or new map until recomputed.
			bearing.Display.startPt = this.ConvertToPoint(site.location);
			bearing.Display.endPt = ConvertToPoint(loc);
		}

		/// <summary>
		/// Calculates the region in which to record the invalidated area of the drawing surface.
		/// </summary>
		/// <param name="bearing"></param>
		protected void CalculateBearingRegion(Bearing bearing)
		{

			GraphicsPath gPath = new GraphicsPath();
			Point p1 = bearing.Display.startPt;
			Point p2 = bearing.Display.endPt;

			// The invalidation region is the union of the line widened horizontally and vertically
			// by 5 plus the line width on each side. This keeps coverage for both near-vertical
			// and near-horizontal lines without working out a perpendicular.
			Size dX = new Size(5 + bearing.Display.lineWidth, 0);
			Size dY = new Size(0, 5 + bearing.Display.lineWidth);

			Point[] pl = new Point[4];
			pl[0] = p1 - dX;
			pl[1] = p1 + dX;
			pl[2] = p2 + dX;
			pl[3] = p2 - dX;

			gPath.AddPolygon(pl);

			bearing.Display.dispRegion = new Region(gPath);

			GraphicsPath gPath2 = new GraphicsPath();

			pl[0] = p1 - dY;
			pl[1] = p1 + dY;
			pl[2] = p2 + dY;
			pl[3] = p2 - dY;

			gPath2.AddPolygon(pl);

			bearing.Display.dispRegion.Union(gPath2);

			gPath.Dispose();
			gPath2.Dispose();
		}

		#region Event Handlers

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			bool wasOverSite = false;

			foreach (Site aSite in this.dopData.Sites)
			{
				Rectangle r = GetSiteRectangle(aSite);
				if (aSite.IsMoving)
				{
					// With admin options on, the move goes ahead only if site editing is allowed;
					// passwordEntered keeps the check from repeating on every mouse move during
					// one drag, and OnMouseUp resets it.
					if (OptionsDialog.AdminOptionEnabled)
					{
						if (passwordEntered == false)
						{
							if (OptionsDialog.AdminSiteEditEnabled)
							{
								passwordEntered = true;
							}
							else
							{
								aSite.IsMoving = false;
							}
						}
						if (passwordEntered == true)
						{
							// The admin path places the site's center at the cursor and ignores
							// the grab offset, unlike the non-admin path.
							aSite.location = ConvertToLocation(e.X, e.Y);
							this.CalcEndPointsOfDisplayedBearingLines(aSite);
							InvalidateBearingLines(aSite);
						}
					}
					else
					{
						// The grab offset from OnMouseDown keeps the site from jumping so its
						// center lands under the cursor.
						aSite.location = ConvertToLocation(e.X - locOffset.X, e.Y - locOffset.Y);
						this.CalcEndPointsOfDisplayedBearingLines(aSite);
						InvalidateBearingLines(aSite);
					}
				}
				else if (r.Contains(e.Location))
				{
					if (aSite.Enabled)
					{
						string tt = aSite.Name + "\n" + aSite.Status.ToString() + "\n" + aSite.Frequency.ToString();
						// The tooltip is shown again only when its text changes, which avoids
						// flicker on every mouse move.
						if (toolTip1.GetToolTip(this) != tt)
						{
							toolTip1.Show(tt, this, r.Right + 2, r.Top - 10);
						}
					}
					else
					{
						string tt = aSite.Name + "\n" + "Disabled";
						if (tt != toolTip1.GetToolTip(this))
						{
							toolTip1.Show(tt, this, r.Right + 2, r.Top - 10);
						}
					}

					wasOverSite = true;
				}
				else
				{

					int bearingCount = 0;
					foreach (Bearing b in aSite.SiteBearingList)
					{
						if (bearingCount >= OptionsDialog.NumberOfBearingLinesToDisplay)
						{
							break;
						}
						// Only bearings that are painted and within the display count give a
						// tooltip, and only the first bearing hit gives one.
						if (b.Display.dispRegion != null && b.Display.dispRegion.IsVisible(e.Location) && !wasOverSite && b.Displayed)
						{
							string tt = aSite.Name + "\nBearing = " + b.Value.ToString() +
							  ", S = " + b.SMeterReading.ToString();
							if (tt != toolTip1.GetToolTip(this))
							{
								toolTip1.Show(tt, this, e.X + 2, e.Y - 30);
							}
							wasOverSite = true;
							break;
						}
						bearingCount++;
					}
				}
			}
			if (!wasOverSite)
			{
				toolTip1.Hide(this);
			}
			if (mapMouseMoveHandler != null)
			{
				// The location passed to listeners is shifted by the drag offset, which is (0, 0)
				// except while a site is being dragged.
				GeographicalLocation loc = ConvertToLocation(e.X - locOffset.X, e.Y - locOffset.Y);
				mapMouseMoveHandler(this, new MapMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta, loc));
			}
			base.OnMouseMove(e);
		}

		/// <summary>
		///  Override to keep track of no longer moving visible sites.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				foreach (Site aSite in this.dopData.Sites)
				{
					Rectangle r = GetSiteRectangle(aSite);
					if (aSite.IsMoving)
					{
						// The final drop position uses the same offset as the drag. Only the first
						// moving site is placed.
						aSite.location = ConvertToLocation(e.X - locOffset.X, e.Y - locOffset.Y);
						aSite.IsMoving = false;
						this.Invalidate(r);
						passwordEntered = false;
						break;
					}
				}
			}
			// The offset is always reset, even for a button other than the left, so a stale offset
			// cannot shift the next drag.
			locOffset = new Point(0, 0);
			base.OnMouseUp(e);
		}

		/// <summary>
		/// Do some checking here because Windows automatically calls OnClick when we click and
		/// move outside the control (can be bad if the sites get bigger).  ModifierKeys was needed
		/// because when clicking on a not selected site, the selected ones deselect before the 
		/// current one gets set (deselect then sets it), instead of not deselecting because
		/// of a different site getting selected.
		/// </summary>
		/// <param name="e">Object generated by a MouseClick event.</param>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				foreach (Site aSite in this.dopData.Sites)
				{
					Rectangle r = GetSiteRectangle(aSite);
					// Without the modifier, the first selected site in the list is deselected and
					// the loop stops, so that click does not also select a site.
					if ((ModifierKeys & Keys.Shift) != Keys.Shift && aSite.selected == true)
					{
						aSite.selected = false;
						this.Invalidate(r);
						break;
					}
					else if (r.Contains(e.Location))
					{
						aSite.selected = true;
						this.Invalidate(r);
						break;
					}
				}
			}
			base.OnMouseClick(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				foreach (Site aSite in this.dopData.Sites)
				{
					Rectangle r = GetSiteRectangle(aSite);
					if (r.Contains(e.Location))
					{
						// Clicking a site that cannot be moved stops the search, so a movable site
						// underneath it is not picked up.
						if (!aSite.IsMovable)
						{
							break;
						}
						aSite.IsMoving = true;
						Point pt = ConvertToPoint(aSite.location);
						// Records where inside the site the user grabbed it, as an offset from the
						// site's center point.
						locOffset = new Point(e.X - pt.X, e.Y - pt.Y);
						this.Invalidate(r);
						break;
					}
				}
			}
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Event handler for doubling clicking.
		/// </summary>
		/// <param name="e">Things we don't need to know about.</param>
		protected override void OnDoubleClick(EventArgs e)
		{
			foreach (VirtualSite virtualSite in this.dopData.virtualSites)
			{
				Rectangle r = GetSiteRectangle(virtualSite);
				Point cp = this.PointToClient(new Point(Control.MousePosition.X, Control.MousePosition.Y));
				// Double-click uses the current mouse position, because EventArgs carries no
				// coordinates.
				if (r.Contains(cp) && OptionsDialog.DataCollectionRunning)
				{
					virtualSite.PopupBearingText(cp);
					break;
				}
			}
			base.OnDoubleClick(e);
		}



		#endregion

		#region Map Zooming methods


		/// <summary>
		/// Zooms the control in or out.
		/// </summary>
		/// <param name="zoomIn">True to zoom in, false to zoom out.</param>
		public void Zoom(bool zoomIn)
		{
			// Zoom on center - should look into how to zoom towards center of screen.
			Point pt = new Point(this.Width / 2, this.Height / 2);
			if (zoomIn)
			{
				ZoomInOnPoint(pt, 2);
			}
			else
			{
				ZoomOutOnPoint(pt, 2);
			}
		}

		/// <summary>
		/// Called by the app once new data added.
		/// </summary>
		public void RefreshScreen()
		{
			this.Invalidate();
		}

		/// <summary>
		///  Event handler for zoomin in toolstrip menu.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void zoomInMenu_Click(object sender, EventArgs e)
		{
			Point mousePoint = this.PointToClient(Control.MousePosition);
			ZoomInOnPoint(mousePoint, 2);
		}

		/// <summary>
		///  Resizes map to zoom in on the displayed map.
		/// </summary>
		/// <param name="ptToZoom">Point about which to zoom.</param>
		/// <param name="amtToZoom">The amount to adapat the size by.</param>
		public void ZoomInOnPoint(Point ptToZoom, int amtToZoom)
		{
			// Keeping max image at 100 megapixels.  Convenient for largest map used
			// to date (15000 x 6100).  Any larger and we need the memory for other stuff.
			int hgt = amtToZoom * this.Height;
			int wid = amtToZoom * this.Width;
			// The product is computed in int before it is compared with 1E8; dimensions whose
			// product passes int.MaxValue wrap around and can slip past the cap.
			if ((wid * hgt) < 1E8)
			{
				this.SizeMode = PictureBoxSizeMode.Zoom;
				// The overridden Height and Width setters each recompute their half of the
				// transform and refresh the cached bearing end points and estimate screen points,
				// so nothing else needs recalculating after a zoom.
				this.Height = hgt;
				this.Width = wid;
				// The zoom point is scaled into the new, larger image coordinates before
				// centering. Example: a point (300, 200) with a zoom of 2 becomes (600, 400).
				ptToZoom.X *= amtToZoom;
				ptToZoom.Y *= amtToZoom;
				AdjustAfterZoom(ptToZoom);
				ZoomedIn(ptToZoom);
				this.Invalidate();
			}
		}

		/// <summary>
		/// Adjusts the map so that ptToZoom will be in the middle of the screen after the zoom.
		/// </summary>
		/// <param name="ptToZoom"></param>
		private void AdjustAfterZoom(Point ptToZoom)
		{
			Rectangle r = panel1.ClientRectangle;
			Point p = panel1.AutoScrollPosition;
			p.X = -p.X;
			p.Y = -p.Y;
			r.Offset(p);
			// xm and ym are the largest scroll offsets that keep the image filling the panel;
			// taking the minimum stops the target from scrolling past the right or bottom edge. A
			// negative target is left to the panel to handle.
			int xm = this.Width - r.Width;
			int ym = this.Height - r.Height;
			// Puts the zoom point at the center of the visible panel area. Example: a panel 800
			// wide and a point at x = 1000 gives a scroll x of 600.
			int xr = ptToZoom.X - r.Width / 2;
			int yr = ptToZoom.Y - r.Height / 2;
			Point newpos = new Point(Math.Min(xm, xr), Math.Min(ym, yr));

			panel1.AutoScrollPosition = newpos;
		}

		/// <summary>
		/// Event handler for the zoom backgroiund menu item.
		/// </summary>
		/// <param name="sender">Unnecessary.</param>
		/// <param name="e">Also unnecessary.</param>
		private void zoomOutMenu_Click(object sender, EventArgs e)
		{
			Point mousePoint = this.PointToClient(Control.MousePosition);
			ZoomOutOnPoint(mousePoint, 2);

		}

		/// <summary>
		/// Resizes map to zoom out on the displayed map.
		/// </summary>
		/// <param name="ptToZoom">Point about which to zoom.</param>
		/// <param name="amtToZoom">The amount to adapat the size by.</param>
		public void ZoomOutOnPoint(Point ptToZoom, int amtToZoom)
		{
			// Maps scaled down 
			int wid = this.Width / amtToZoom;
			int hgt = this.Height / amtToZoom;
			this.SizeMode = PictureBoxSizeMode.Zoom; // this will scale to fit the box if its bigger.
			this.Height = hgt;
			this.Width = wid;
			// Integer division drops the remainder, so repeated zoom in and out can lose a pixel
			// each time. Example: a width of 1001 zoomed out by 2 gives 500, which zoomed back in
			// gives 1000.
			ptToZoom.X /= amtToZoom;
			ptToZoom.Y /= amtToZoom;
			AdjustAfterZoom(ptToZoom);
			ZoomedOut(ptToZoom);
			this.Invalidate();
		}

		/// <summary>
		/// Calls the ZoomIn event handlers.
		/// </summary>
		/// <param name="p">Point ZoomInOnPoint zooms-in on.</param>
		private void ZoomedIn(Point p)
		{
			if (zoomInHandler != null)
			{
				zoomInHandler(this, new ZoomEventArgs(p));
			}
		}

		/// <summary>
		/// Calls the ZoomOut event handlers.
		/// </summary>
		/// <param name="p">Point ZoomOutOnPoint zooms-out on.</param>
		private void ZoomedOut(Point p)
		{
			if (zoomOutHandler != null)
			{
				zoomOutHandler(this, new ZoomEventArgs(p));
			}
		}

		#endregion

		/// <summary>
		/// Reset when the data stops..
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void StopAndReset(Object sender, EventArgs e)
		{
			this.Invalidate();
		}


		/// <summary>
		/// Redraw when the frequency changes.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FrequencyChanged(Object sender, EventArgs e)
		{
			this.Invalidate();
		}

		public void ScrollMapToMaintainProperPosition()
		{
			Point pointLoc;
			if (this.dopData.ActiveMobileSite != null)
			{
				pointLoc = this.PointToScreen(ConvertToPoint(this.dopData.ActiveMobileSite.location));
			}
			else
			{
				// If there is no active mobile site, the MPT site is assumed to be non-null.
				pointLoc = this.PointToScreen(ConvertToPoint(this.dopData.ActiveMobileMPTSite.location));
			}
			ScrollMapToMaintainProperPosition(pointLoc);
		}

		/// <summary>
		/// Computes the screen location of the last estimated position.
		/// </summary>
		private void ScrollMapToMaintainProperPosition(PositionEstimate pe)
		{
			// Only computes the screen point. It does not call the overload that takes a Point, so
			// estimates do not scroll the map.
			Point pointLoc = this.PointToScreen(pe.EstScreenLoc);
		}

		/// <summary>
		/// Guarantees that the point pointLoc remains onscreen.
		/// </summary>
		private void ScrollMapToMaintainProperPosition(Point pointLoc)
		{
			if (OptionsDialog.AutoScrollEnabled)
			{
				Rectangle panelRect = panel1.RectangleToScreen(panel1.ClientRectangle);

				switch (OptionsDialog.MobileSitePosition)
				{
					case OptionsDialog.SitePosition.SITE_CENTERED:
						PlacePointInCenterOfTheMap(pointLoc, panelRect);
						break;
					case OptionsDialog.SitePosition.SITE_ON_MAP:
						PlacePointOnMap(pointLoc, panelRect);
						break;
					case OptionsDialog.SitePosition.SOURCE_CENTERED:
						PlacePointInCenterOfTheMap(pointLoc, panelRect);
						break;
					case OptionsDialog.SitePosition.SOURCE_ON_MAP:
						PlacePointOnMap(pointLoc, panelRect);
						break;
				}
			}
		}

		private void PlacePointInCenterOfTheMap(Point pointLoc, Rectangle panelRect)
		{
			Point center = new Point((panelRect.Right + panelRect.Left) / 2, (panelRect.Bottom + panelRect.Top) / 2);

			int diffx = pointLoc.X - center.X;
			int diffy = pointLoc.Y - center.Y;

			ScrollMapBox(diffx, diffy);
		}

		private void PlacePointOnMap(Point pointLoc, Rectangle panelRect)
		{
			int diffY = 0;
			int diffX = 0;
			if (!panelRect.Contains(pointLoc))
			{
				if (pointLoc.X < (panelRect.Left + 10))
				{
					// An off-screen point is brought back 20 pixels inside the edge it crossed.
					// The 10-pixel test only applies once the point is outside the panel.
					diffX = pointLoc.X - panelRect.Left - 20;
				}
				else if (pointLoc.X > (panelRect.Right - 10))
				{
					diffX = pointLoc.X - panelRect.Right + 20;
				}
				if (pointLoc.Y < (panelRect.Top + 10))
				{
					diffY = pointLoc.Y - panelRect.Top - 20;
				}
				else if (pointLoc.Y > (panelRect.Bottom - 10))
				{
					diffY = pointLoc.Y - panelRect.Bottom + 20;
				}
			}

			ScrollMapBox(diffX, diffY);
		}

		private void ScrollMapBox(int hScroll, int vScroll)
		{
			if (hScroll != 0)
			{
				// The scroll value is clamped to the scroll bar's Minimum and Maximum, since
				// setting a value outside that range throws.
				if (hScroll + panel1.HorizontalScroll.Value > panel1.HorizontalScroll.Maximum)
				{
					panel1.HorizontalScroll.Value = panel1.HorizontalScroll.Maximum;
				}
				else if (hScroll + panel1.HorizontalScroll.Value < panel1.HorizontalScroll.Minimum)
				{
					panel1.HorizontalScroll.Value = panel1.HorizontalScroll.Minimum;
				}
				else
				{
					panel1.HorizontalScroll.Value = panel1.HorizontalScroll.Value + hScroll;
				}
			}

			if (vScroll != 0)
			{
				if (vScroll + panel1.VerticalScroll.Value > panel1.VerticalScroll.Maximum)
				{
					panel1.VerticalScroll.Value = panel1.VerticalScroll.Maximum;
				}
				else if (vScroll + panel1.VerticalScroll.Value < panel1.VerticalScroll.Minimum)
				{
					panel1.VerticalScroll.Value = panel1.VerticalScroll.Minimum;
				}
				else
				{
					panel1.VerticalScroll.Value = panel1.VerticalScroll.Value + vScroll;
				}
			}

			// Setting the scroll bar values does not raise Scroll, so the static scroll positions
			// are synced here from the box's negative location.
			if (DopMapBox.XScrollPosition != -this.Location.X)
			{
				panel1_Scroll(panel1, new ScrollEventArgs(ScrollEventType.EndScroll, DopMapBox.XScrollPosition,
				  -this.Location.X, ScrollOrientation.HorizontalScroll));
			}

			if (DopMapBox.YScrollPosition != -this.Location.Y)
			{
				panel1_Scroll(panel1, new ScrollEventArgs(ScrollEventType.EndScroll, DopMapBox.YScrollPosition,
				  -this.Location.Y, ScrollOrientation.VerticalScroll));
			}

		}

		private Site SiteAtPoint(Point p)
		{
			foreach (Site s in this.dopData.Sites)
			{
				Rectangle r = GetSiteRectangle(s);
				if (r.Contains(p))
				{
					return s;
				}
			}
			return null;
		}

		/// <summary>
		/// Called prior to bring the bring up the context menu when right clicking.
		/// Here is where the items we want to enable are set to enabled.  
		/// </summary>
		/// <param name="sender">Object generating the event.</param>
		/// <param name="e">Description of the event.</param>
		private void mapPopup_Opening(object sender, CancelEventArgs e)
		{
			ContextMenuStrip cm = sender as ContextMenuStrip;
			// Get the point to insert the virtual site if menu item pressed.
			Point p = this.PointToClient(Control.MousePosition);
			// Make them all invisible
			foreach (ToolStripItem tsi in cm.Items)
			{
				// Every item is hidden first, and only the items that apply to the clicked spot
				// are shown again; the Tag on each shown item records the site or point it acts
				// on.
				tsi.Visible = false;
			}
			if (OptionsDialog.ConfiguredAsMobile)
			{
				enableAutoScrollToolStripMenuItem.Visible = true;
				if (OptionsDialog.AutoScrollEnabled)
				{
					enableAutoScrollToolStripMenuItem.Text = "Disable Auto Scroll";
				}
				else
				{
					enableAutoScrollToolStripMenuItem.Text = "Enable Auto Scroll";
				}
			}

			this.zoomInMenu.Visible = true;
			this.zoomOutMenu.Visible = true;
			this.siteToolStripSeparator.Visible = true;

			Site s = SiteAtPoint(p);
			// There is a site at this location
			if (s != null)
			{
				// if the site is enabled 
				if (s.Enabled == true)
				{
					this.disableSiteMenuItem.Visible = true;
					this.disableSiteMenuItem.Tag = s;
					// make sure not a virtual site
					if (s is LocalSite && !Playback.InPlaybackMode && (s as LocalSite).Status == LocalSite.SiteStatus.CONNECTED && !OptionsDialog.ConfiguredAsMobile)
					{
						this.calibrateSiteMenuItem.Visible = true;
						this.calibrateSiteMenuItem.Tag = s;
					}
					// Turn on the virtual site menu if not a moving site
					if (s is VirtualSite)
					{
						this.deleteVirtualSiteMenuItem.Tag = s;
						this.deleteVirtualSiteMenuItem.Visible = true;
						if (OptionsDialog.DataCollectionRunning)
						{
							setVirtualBearingStripMenuItem1.Visible = true;
							setVirtualBearingStripMenuItem1.Tag = s;
						}
					}
					// if its a beacon, add items onto the menu which only apply to beacons
					if (s is BeaconSite)
					{
						this.deleteBeaconMenuItem.Visible = true;
						this.deleteBeaconMenuItem.Tag = s;
						this.calibrateToBeaconMenuItem.Visible = true;
						this.calibrateToBeaconMenuItem.Tag = s;
					}

				}
				// the site is disabled
				else
				{
					this.enableSiteMenuItem.Visible = true;
					this.enableSiteMenuItem.Tag = s;
				}
			}
			else
			{
				this.virtualSiteStripMenuItem.Visible = true;
				// The client point is stored at the moment the menu opens, because the mouse may
				// have moved by the time the item is clicked.
				this.virtualSiteStripMenuItem.Tag = p;
				this.addBeaconMenuItem.Visible = true;
				this.addBeaconMenuItem.Tag = p;
			}
		}

		/// <summary>
		/// Prior to calibration - if this site is site 1, make sure that the other site is enabled.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void calibrateSiteMenuItem_Click(object sender, EventArgs e)
		{
			// Calibration opens only when the admin calibrate option is enabled; otherwise the
			// click does nothing.
			if (OptionsDialog.AdminCalibrateEnabled)
			{
				ToolStripMenuItem tsm = sender as ToolStripMenuItem;
				LocalSite selSite = tsm.Tag as LocalSite;
				CalibrateDlg cd = new CalibrateDlg(selSite);
				// The dialog opens just above the cursor.
				cd.Location = new Point(Control.MousePosition.X, Control.MousePosition.Y - cd.Height);
				cd.ShowDialog();
				cd.Dispose();
			}
		}

		/// <summary>
		/// Enables the site represented by the menu item.
		/// </summary>
		/// <param name="sender">Menu item pressed to bring up dialog.</param>
		/// <param name="e">Description of event.</param>
		private void enableSiteMenuItem_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem tsm = sender as ToolStripMenuItem;
			Site s = tsm.Tag as Site;
			s.Enabled = true;
		}

		/// <summary>
		/// Disables the site represented by the menu item.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void disableSiteMenuItem_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem tsm = sender as ToolStripMenuItem;
			Site s = tsm.Tag as Site;
			s.Enabled = false;
		}

		/// <summary>
		/// Nothing to do yet.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void statusStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
		}


		/// <summary>
		/// Adds a virtual site to the site list.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void virtualSiteStripMenuItem_Click(object sender, EventArgs e)
		{
			VirtualSite vs = new VirtualSite();
			Point pt = (Point)this.virtualSiteStripMenuItem.Tag;
			vs.location = ConvertToLocation(pt);
			// The name uses the count before the add, so after deletions two sites can end up with
			// the same name.
			vs.Name = "Virtual Site " + dopData.virtualSites.Count.ToString();
			dopData.virtualSites.Add(vs);
			if (OptionsDialog.DataCollectionRunning)
			{
				Point p1 = this.PointToScreen(pt);
				vs.PopupBearingText(p1);
			}
			this.Invalidate();
		}

		/// <summary>
		/// Pops up a dialog box in which to set the heading of the virtual site.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void setVirtualBearingStripMenuItem1_Click(object sender, EventArgs e)
		{
			VirtualSite vs = this.setVirtualBearingStripMenuItem1.Tag as VirtualSite;
			Point p1 = this.PointToScreen(ConvertToPoint(vs.location));
			vs.PopupBearingText(p1);
		}

		/// <summary>
		/// Deletes the selected virtual site.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void deleteVirtualSiteMenuItem_Click(object sender, EventArgs e)
		{
			this.dopData.virtualSites.Remove(this.deleteVirtualSiteMenuItem.Tag as VirtualSite);
			this.Invalidate();
		}

		/// <summary>
		/// Handler for the ZoomIn and ZoomOut events.
		/// </summary>
		public delegate void ZoomEventHandler(object sender, ZoomEventArgs e);
	}
}
