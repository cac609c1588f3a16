/*
 * Keeps every direction-finding site and the position estimates built from their bearings, and
 * drives the Google Earth view of both. Sites live in per-kind lists whose add, remove and insert
 * handlers mirror each change into the master sites list, and that list's handlers add or remove
 * the site on the map and hook its change events. Synchronize is the per-time-sync entry point: it
 * stores the sync time, then appends a new estimate, rewinds for playback, or queues a late
 * estimate that a timer later bleeds into the displayed list. A one-second timer defers the reset
 * after a frequency change. The calibration methods turn the bearing from a site to a chosen
 * beacon into a direction-finder correction.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Galtebex.GeoConversion;
using Galtebex.Utilities;
using Galtebex.GPSTime;
using Galtebex.NetworkMonitoring;



namespace Galtebex.ControlPointLibrary
{
        /// <summary>
        /// Owns the site lists, the estimate list and two WinForms timers, whose ticks run on the
        /// UI thread.
        /// </summary>
        public class DopDataContainer : IDisposable
    {
        /// <summary>
        /// Master list of every site of every kind; the typed lists below feed it through their
        /// event handlers, so code that needs all sites walks this one.
        /// </summary>
        private SiteList<Site>
                sites;

        public SiteList<LocalSite>
                localSites;

        public SiteList<RadioModemSite>
                radioModemSites;

        public SiteList<RemoteDirectConnectedSite>
                remoteDirectConnectedSites;

        public SiteList<NCSSite>
                ncsSites;

        public SiteList<VirtualSite>
                virtualSites;

        /// <summary>
        /// The ActiveMobileSite setter keeps this list to at most one site; ActiveMobileSiteList
        /// exposes the list itself, where that limit is not applied.
        /// </summary>
        private SiteList<LocalActiveMobileSite>
                mobileSites;

        private SiteList<MPTMobileSite>
                mobileMPTSites;

        public SiteList<SavedMobileSite>
                savedMobileSites;

        public SiteList<BeaconSite>
                beaconSites;


        /// <summary>
        /// Displayed estimates, newest at index 0 (playback trimming treats PosList[0] as the
        /// newest); MaxCount is read from the options only in the constructor.
        /// </summary>
        public PositionEstimateList
                positionEstList;

        /// <summary>
        /// Queue of recomputed estimates for late time syncs; StartDelayedEstimateBleedIn and the
        /// bleed-in timer take them from the front one at a time.
        /// </summary>
        public List<PositionEstimate>
                delayedPositionEstimateList;

        /// <summary>
        /// Describes the one estimate highlighted as a late update, with the bearings behind it;
        /// valid says whether there is a highlight for BeforeDelayedUpdate listeners to erase.
        /// </summary>
        public SpecialDrawParms
                DelayedUpdateDraw;

        /// <summary>
        /// Raised just before and just after a new estimate is appended for a newer time sync.
        /// </summary>
        public event EventHandler BeforeNewPositionAdded;
        public event EventHandler AfterNewPostionAdded;

        /// <summary>
        /// BeforeDelayedUpdate is raised while DelayedUpdateDraw still holds the old highlight,
        /// AfterDelayedUpdate once it holds the substituted estimate.
        /// </summary>
        public event EventHandler BeforeDelayedUpdate;
        public event EventHandler AfterDelayedUpdate;

        private System.Windows.Forms.Timer delayedEstimateBleedInTimer;

        public event EventHandler FrequencyChanged;

        private bool showBearings;

        /// <summary>
        /// Delays the frequency-change reset; started by FrequencyHasChanged and stopped on its
        /// first tick.
        /// </summary>
        private System.Windows.Forms.Timer FreqChangeTimer;

        public event EventHandler DataCollectionStopped;

        public event SiteList<BeaconSite>.SiteListEventHandler CalibrationStarted;
        public event SiteList<BeaconSite>.SiteListEventHandler CalibrationEnded;

        private BeaconSite
                currentBeacon;

        /// <summary>
        /// The map renderer that every Google Earth call in this class goes through.
        /// </summary>
        private DopMapGoogle
                dopMapGoogle;

        private bool
                showEstimate;

        private bool
                showEllipse;

        private bool
                showAveragePositionEstimate;

        /// <summary>
        /// Set only by Synchronize; AddNewPositionEstimate stamps new estimates with this value.
        /// </summary>
        private DateTime
                tsync;

        /// <summary>
        /// Bearings used for the newest estimate, rebuilt on each newer time sync by
        /// UpdateListofMostRecentBearings and cleared on stop or frequency change.
        /// </summary>
        public List<Bearing>
                MostRecentBearings;

        public bool ShowBearings
        {
            set
            {
                showBearings = value;
            }
            get
            {
                return showBearings;
            }
        }

        public bool ShowEstimatedPosition
        {
            get
            {
                return showEstimate;
            }
            set
            {
                showEstimate = value;
            }
        }

        public bool ShowEstimateEllipse
        {
            get
            {
                return showEllipse;
            }

            set
            {
                showEllipse = value;
            }
        }

        public bool ShowAveragePositionEstimate
        {
            set
            {
                showAveragePositionEstimate = value;
            }

            get
            {
                return showAveragePositionEstimate;
            }
        }

        /// <summary>
        /// Time of last time sync broadcast
        /// </summary>
        public DateTime Tsync
        {
            get
            {
                return tsync;
            }
        }

        /// <summary>
        /// The get returns the single entry, or null when the list is empty.
        /// </summary>
        public LocalActiveMobileSite ActiveMobileSite
        {
        get 
            {
                if (mobileSites.Count > 0)
                    return mobileSites[0];
                else
                    return null;
            }
        // Replacing raises mobileSites_SiteRemoved for the old site and mobileSites_SiteAdded for
        // the new one, so the master list and map follow; assigning null only clears.
        set 
            {
                // only one active mobile site at a time
                if (mobileSites.Count > 0)
                    mobileSites.Remove(mobileSites[0]);

                if (value != null)
                    mobileSites.Add(value);
            }
        }

        public MPTMobileSite ActiveMobileMPTSite
        {
        get 
            {
                if (mobileMPTSites.Count > 0)
                    return mobileMPTSites[0];
                else
                    return null;
            }
        // Same replace-then-add rule as ActiveMobileSite, applied to the MPT list and its
        // handlers.
        set 
            {
                // only one active mobile site at a time
                if (mobileMPTSites.Count > 0)
                    mobileMPTSites.Remove(mobileMPTSites[0]);

                if (value != null)
                    mobileMPTSites.Add(value);
            }
        }

        /// <summary>
        /// Each typed list is subscribed before anything can be added to it, so every site added to
        /// one reaches the master list; only the site, local, radio-modem and remote
        /// direct-connected lists also forward inserts.
        /// </summary>
        public DopDataContainer()
        {
            sites = new SiteList<Site>();
            sites.SiteAdded += new SiteList<Site>.SiteListEventHandler(sites_SiteAdded);
            sites.SiteRemoved += new SiteList<Site>.SiteListEventHandler(sites_SiteRemoved);
            sites.SiteInserted += new SiteList<Site>.SiteListInsertEventHandler(sites_SiteInserted);

            localSites = new SiteList<LocalSite>();
            localSites.SiteAdded += new SiteList<LocalSite>.SiteListEventHandler(localSites_SiteAdded);
            localSites.SiteRemoved += new SiteList<LocalSite>.SiteListEventHandler(localSites_SiteRemoved);
            localSites.SiteInserted += new SiteList<LocalSite>.SiteListInsertEventHandler(localSites_SiteInserted);

            radioModemSites = new SiteList<RadioModemSite>();
            radioModemSites.SiteAdded += new SiteList<RadioModemSite>.SiteListEventHandler(radioModemSites_SiteAdded);
            radioModemSites.SiteRemoved += new SiteList<RadioModemSite>.SiteListEventHandler(radioModemSites_SiteRemoved);
            radioModemSites.SiteInserted += new SiteList<RadioModemSite>.SiteListInsertEventHandler(radioModemSites_SiteInserted);

            remoteDirectConnectedSites = new SiteList<RemoteDirectConnectedSite>();
            remoteDirectConnectedSites.SiteAdded += new SiteList<RemoteDirectConnectedSite>.SiteListEventHandler(remoteDirectConnectedSites_SiteAdded);
            remoteDirectConnectedSites.SiteRemoved += new SiteList<RemoteDirectConnectedSite>.SiteListEventHandler(remoteDirectConnectedSites_SiteRemoved);
            remoteDirectConnectedSites.SiteInserted += new SiteList<RemoteDirectConnectedSite>.SiteListInsertEventHandler(remoteDirectConnectedSites_SiteInserted);

            ncsSites = new SiteList<NCSSite>();
            ncsSites.SiteAdded += new SiteList<NCSSite>.SiteListEventHandler(ncsSites_SiteAdded);
            ncsSites.SiteRemoved += new SiteList<NCSSite>.SiteListEventHandler(ncsSites_SiteRemoved);

            virtualSites = new SiteList<VirtualSite>();
            virtualSites.SiteAdded += new SiteList<VirtualSite>.SiteListEventHandler(virtualSites_SiteAdded);
            virtualSites.SiteRemoved += new SiteList<VirtualSite>.SiteListEventHandler(virtualSites_SiteRemoved);

            mobileSites = new SiteList<LocalActiveMobileSite>();
            mobileSites.SiteAdded += new SiteList<LocalActiveMobileSite>.SiteListEventHandler(mobileSites_SiteAdded);
            mobileSites.SiteRemoved += new SiteList<LocalActiveMobileSite>.SiteListEventHandler(mobileSites_SiteRemoved);

            mobileMPTSites = new SiteList<MPTMobileSite>();
            mobileMPTSites.SiteAdded += new SiteList<MPTMobileSite>.SiteListEventHandler(mobileMPTSites_SiteAdded);
            mobileMPTSites.SiteRemoved += new SiteList<MPTMobileSite>.SiteListEventHandler(mobileMPTSites_SiteRemoved);

            savedMobileSites = new SiteList<SavedMobileSite>();
            savedMobileSites.SiteAdded += new SiteList<SavedMobileSite>.SiteListEventHandler(savedMobileSites_SiteAdded);
            savedMobileSites.SiteRemoved += new SiteList<SavedMobileSite>.SiteListEventHandler(savedMobileSites_SiteRemoved);

            beaconSites = new SiteList<BeaconSite>();
            beaconSites.SiteAdded += new SiteList<BeaconSite>.SiteListEventHandler(beaconSites_SiteAdded);
            beaconSites.SiteRemoved += new SiteList<BeaconSite>.SiteListEventHandler(beaconSites_SiteRemoved);

            positionEstList = new PositionEstimateList();
            positionEstList.MaxCount = OptionsDialog.NumberOfEstimatedPositionsToDisplay;

            delayedPositionEstimateList = new List<PositionEstimate>();
            MostRecentBearings = new List<Bearing>();

            // The interval set here is overwritten by StartDelayedEstimateBleedIn before each run.
            delayedEstimateBleedInTimer = new System.Windows.Forms.Timer();
            delayedEstimateBleedInTimer.Interval = OptionsDialog.MobileBleedTime;
            delayedEstimateBleedInTimer.Tick += new EventHandler(delayedEstimateBleedInTimer_Tick);

            // One-second delay between a frequency-change notice and the reset; left disabled
            // until FrequencyHasChanged starts it.
            FreqChangeTimer = new System.Windows.Forms.Timer();
            FreqChangeTimer.Tick += new EventHandler(FreqChangeTimer_Tick);
            FreqChangeTimer.Interval = 1000;
            FreqChangeTimer.Enabled = false;

            dopMapGoogle = new DopMapGoogle();
        }

        /// <summary>
        /// Applies the front queued estimate: it replaces the displayed estimate with the same
        /// Time, the previous highlight is erased first through BeforeDelayedUpdate, and the new
        /// one is recorded in DelayedUpdateDraw together with its bearings. When the queue is empty
        /// the highlight is erased and the timer stops, so the last highlight stays up for one more
        /// interval.
        /// </summary>
        private void delayedEstimateBleedInTimer_Tick(object sender, EventArgs e)
        {
            if (delayedPositionEstimateList.Count > 0)
            {
                PositionEstimate newPositionEstimate = delayedPositionEstimateList[0];
                List<Bearing> listOfBearings;

                // find the position in the position list that has the right time to substitute this in for.
                foreach (PositionEstimate estimate in positionEstList.PosList)
                {
                    if (estimate.Time == newPositionEstimate.Time)
                    {
                        // first erase the estimate that's already there.
                        if (DelayedUpdateDraw.valid)
                        {
                            if (BeforeDelayedUpdate != null)
                                BeforeDelayedUpdate(this, new EventArgs());
                            DelayedUpdateDraw.valid = false;
                        }

                        // build a new list of corresponding bearings
                        listOfBearings = GetListOfBearingsInTimeSpan(estimate.Time, estimate.Time - TimeSpan.FromMilliseconds(OptionsDialog.SystemSyncTime), true);

                        positionEstList.Substitute(estimate, newPositionEstimate);
                        DelayedUpdateDraw.bearingList = listOfBearings;
                        DelayedUpdateDraw.estimate = newPositionEstimate;
                        DelayedUpdateDraw.valid = true;

                        if (AfterDelayedUpdate != null)
                            AfterDelayedUpdate(this, new EventArgs());

                        // Only the first displayed estimate with that Time is replaced.
                        break;
                    }
                }

                // Removed whether or not a match was found, so each tick consumes one queued
                // estimate and one already pushed out of the displayed list is dropped.
                delayedPositionEstimateList.Remove(newPositionEstimate);
            }
            else
            {
                if (DelayedUpdateDraw.valid)
                {
                    if (BeforeDelayedUpdate != null)
                        BeforeDelayedUpdate(this, new EventArgs());
                    DelayedUpdateDraw.valid = false;
                }
                delayedEstimateBleedInTimer.Stop();
            }
        }

        /// <summary>
        /// Applies one queued estimate at once, then spreads the rest evenly over MobileBleedTime:
        /// with 1000 ms and 4 left after the first, the timer ticks every 250 ms, and a final tick
        /// on the empty queue clears the highlight and stops it. An empty queue does nothing.
        /// </summary>
        public void StartDelayedEstimateBleedIn()
        {
            if (delayedPositionEstimateList.Count > 0)
            {
                delayedEstimateBleedInTimer_Tick(delayedEstimateBleedInTimer, new EventArgs());

                if (delayedPositionEstimateList.Count > 0)
                {
                    int interval = OptionsDialog.MobileBleedTime / delayedPositionEstimateList.Count + 1;
                    if (interval > 0)
                    {
                        delayedEstimateBleedInTimer.Interval = OptionsDialog.MobileBleedTime / delayedPositionEstimateList.Count;
                        delayedEstimateBleedInTimer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Each site is taken out of the master list before it is disposed, so sites_SiteRemoved
        /// still sees a live site when it drops it from the map; the typed lists are not changed
        /// here.
        /// </summary>
        public void Dispose()
        {
            while (sites.Count > 0)
            {
                Site site = sites[0];
                sites.Remove(site);
                site.Dispose();
            }
        }

        public SiteList<Site> Sites
        {
            get
            {
                return sites;
            }
        }

        public SiteList<LocalActiveMobileSite> ActiveMobileSiteList
        {
            get
            {
                return mobileSites;
            }
        }

        public SiteList<MPTMobileSite> ActiveMobileMPTSiteList
        {
            get
            {
                return mobileMPTSites;
            }
        }

        /// <summary>
        /// Map placement and change hooks happen only if Google Earth is enabled when the site is
        /// added; LoadSitesIntoGoogleEarth can place such a site later but does not hook its
        /// events.
        /// </summary>
        private void sites_SiteAdded(object sender, SiteListEventArgs<Site> e)
        {
            if (GoogleEarth.GoogleEarthEnabled && dopMapGoogle != null)
            {
                dopMapGoogle.AddSite(e.site);
                e.site.SiteColorChanged += new EventHandler(site_SiteColorChanged);
                e.site.SiteMoveEnded += new EventHandler(site_SiteLocationChanged);
                e.site.SiteNameChanged += new EventHandler(site_SiteNameChanged);
                e.site.SiteStatusChanged += new Site.SiteStatusChangedEvenHandler(site_SiteStatusChanged);
            }

        }

        /// <summary>
        /// This and the next three handlers pass the sending site to the matching map update.
        /// </summary>
        private void site_SiteNameChanged(object sender, EventArgs e)
        {
            dopMapGoogle.ChangeSiteName(sender as Site);
        }

        private void site_SiteLocationChanged(object sender, EventArgs e)
        {
            dopMapGoogle.ChangeSiteLocation(sender as Site);
        }


        /// <summary>
        /// Hooks the bearing relay to remote sites before the site joins the master list.
        /// </summary>
        private void localSites_SiteAdded(object sender, SiteListEventArgs<LocalSite> e)
        {
            e.site.BearingChanged += new Site.BearingChangedEventHandler(localSite_BearingChanged);

            sites.Add(e.site);
        }

        private void site_SiteStatusChanged(object sender, SiteStatusEventArgs e)
        {
            dopMapGoogle.ChangeSiteStatus(sender as Site);
        }
        private void site_SiteColorChanged(object sender, EventArgs e)
        {
            dopMapGoogle.ChangeSiteColor(sender as Site);
        }

        /// <summary>
        /// Builds one message from the changed local site and the network frequency and sends the
        /// same bytes to every remote direct-connected site; the variant carrying bearing time is
        /// used only while GPS time is connected. With no remote sites the message is built but
        /// sent nowhere.
        /// </summary>
        private void localSite_BearingChanged(object sender, BearingEvtArgs b)
        {
            byte[] messageBytes;

            if (GPSTimeSynchronizer.GpsConnected)
            {
                NCSToSlaveFixedSiteDataWithBearingTimeMsg slaveDataMsg = new NCSToSlaveFixedSiteDataWithBearingTimeMsg();
                messageBytes = slaveDataMsg.BuildTransmitMessage(sender as LocalSite, OptionsDialog.NetworkFrequency);
            }
            else
            {
                NCSToSlaveFixedSiteDataMsg slaveDataMsg = new NCSToSlaveFixedSiteDataMsg();
                messageBytes = slaveDataMsg.BuildTransmitMessage(sender as LocalSite, OptionsDialog.NetworkFrequency);
            }

            foreach (RemoteDirectConnectedSite Rsite in remoteDirectConnectedSites)
            {
                Rsite.SendDataToRemote(messageBytes);
            }
        }

        /// <summary>
        /// Location and heading hooks are added only when Google Earth is enabled; the master-list
        /// add afterwards places the site on the map.
        /// </summary>
        private void radioModemSites_SiteAdded(object sender, SiteListEventArgs<RadioModemSite> e)
        {
            if (GoogleEarth.GoogleEarthEnabled)
            {
                e.site.SiteLocationChanged += new EventHandler(RemoteSite_SiteLocationChanged);
                e.site.SiteHeadingChanged += new EventHandler(Mobile_SiteHeadingChanged);
            }

            sites.Add(e.site);
        }

        private void Mobile_SiteHeadingChanged(object sender, EventArgs e)
        {
            dopMapGoogle.ChangeSiteHeading(sender as Site);
        }

        private void RemoteSite_SiteLocationChanged(object sender, EventArgs e)
        {
            dopMapGoogle.ChangeSiteLocation(sender as Site);
        }

        /// <summary>
        /// Only location is hooked for these sites; remoteDirectConnectedSites_SiteRemoved unhooks
        /// it.
        /// </summary>
        private void remoteDirectConnectedSites_SiteAdded(object sender, SiteListEventArgs<RemoteDirectConnectedSite> e)
        {
            if(GoogleEarth.GoogleEarthEnabled)
            {
                e.site.SiteLocationChanged +=new EventHandler(RemoteSite_SiteLocationChanged);
            }

            sites.Add(e.site);
        }

        /// <summary>
        /// Virtual sites only join the master list and get no extra hooks.
        /// </summary>
        private void virtualSites_SiteAdded(object sender, SiteListEventArgs<VirtualSite> e)
        {


            sites.Add(e.site);
        }

        /// <summary>
        /// When a site leaves the master list, its current bearing is taken out of
        /// MostRecentBearings if its bearing list is not empty, its map entry is removed, and the
        /// running average is restarted.
        /// </summary>
        private void sites_SiteRemoved(object sender, SiteListEventArgs<Site> e)
        {
            foreach (Bearing b in e.site.SiteBearingList)
                if (MostRecentBearings.Count > 0)
                    MostRecentBearings.Remove(e.site.bearing);

            if (GoogleEarth.GoogleEarthEnabled && dopMapGoogle != null)
            {
                dopMapGoogle.RemoveSite(e.site);
            }


            positionEstList.ResetAverageLocationCalculation();
        }

        private void localSites_SiteRemoved(object sender, SiteListEventArgs<LocalSite> e)
        {
            sites.Remove(e.site);
        }

        private void radioModemSites_SiteRemoved(object sender, SiteListEventArgs<RadioModemSite> e)
        {
            sites.Remove(e.site);
        }

        private void remoteDirectConnectedSites_SiteRemoved(object sender, SiteListEventArgs<RemoteDirectConnectedSite> e)
        {
            sites.Remove(e.site);

            // Unsubscribing with a new delegate works because delegate removal matches on target
            // and method, not on the delegate instance.
            if(GoogleEarth.GoogleEarthEnabled)
                e.site.SiteLocationChanged -= new EventHandler(RemoteSite_SiteLocationChanged);
        }

        private void ncsSites_SiteRemoved(object sender, SiteListEventArgs<NCSSite> e)
        {
            sites.Remove(e.site);
        }

        /// <summary>
        /// Virtual sites are disposed by this handler, so removing one from virtualSites also ends
        /// its life.
        /// </summary>
        private void virtualSites_SiteRemoved(object sender, SiteListEventArgs<VirtualSite> e)
        {
            sites.Remove(e.site);
            e.site.Dispose();
        }

        /// <summary>
        /// The index reported by the typed list is reused as the master-list index.
        /// </summary>
        private void radioModemSites_SiteInserted(object sender, SiteListInsertEventArgs<RadioModemSite> e)
        {
            sites.Insert(e.index, e.site);

            if (GoogleEarth.GoogleEarthEnabled)
            {
                e.site.SiteLocationChanged += new EventHandler(RemoteSite_SiteLocationChanged);
                e.site.SiteHeadingChanged += new EventHandler(Mobile_SiteHeadingChanged);
            }
        }

        private void localSites_SiteInserted(object sender, SiteListInsertEventArgs<LocalSite> e)
        {
            sites.Insert(e.index, e.site);
        }

        /// <summary>
        /// Same map placement and hooks as sites_SiteAdded, for sites inserted at an index.
        /// </summary>
        private void sites_SiteInserted(object sender, SiteListInsertEventArgs<Site> e)
        {
            if (GoogleEarth.GoogleEarthEnabled && dopMapGoogle != null)
            {
                dopMapGoogle.AddSite(e.site);
                e.site.SiteColorChanged += new EventHandler(site_SiteColorChanged);
                e.site.SiteMoveEnded += new EventHandler(site_SiteLocationChanged);
                e.site.SiteNameChanged += new EventHandler(site_SiteNameChanged);
                e.site.SiteStatusChanged += new Site.SiteStatusChangedEvenHandler(site_SiteStatusChanged);
            }
        }

        private void remoteDirectConnectedSites_SiteInserted(object sender, SiteListInsertEventArgs<RemoteDirectConnectedSite> e)
        {
            sites.Insert(e.index, e.site);
        }

        /// <summary>
        /// Heading is hooked only for NCS sites that are NCSMobileSite; other NCS sites report
        /// location only.
        /// </summary>
        private void ncsSites_SiteAdded(object sender, SiteListEventArgs<NCSSite> e)
        {
            if (GoogleEarth.GoogleEarthEnabled)
            {
                e.site.SiteLocationChanged += new EventHandler(RemoteSite_SiteLocationChanged);

                if (e.site is NCSMobileSite)
                    ((NCSMobileSite)e.site).SiteHeadingChanged += new EventHandler(Mobile_SiteHeadingChanged);
            }

            sites.Add(e.site);
        }

        private void mobileSites_SiteRemoved(object sender, SiteListEventArgs<LocalActiveMobileSite> e)
        {
            sites.Remove(e.site);
        }

        /// <summary>
        /// These mobile sites report heading through HeadingChanged rather than SiteHeadingChanged.
        /// </summary>
        private void mobileSites_SiteAdded(object sender, SiteListEventArgs<LocalActiveMobileSite> e)
        {
            sites.Add(e.site);

            if (GoogleEarth.GoogleEarthEnabled)
            {
                e.site.SiteLocationChanged += new EventHandler(RemoteSite_SiteLocationChanged);
                e.site.HeadingChanged += new EventHandler(Mobile_SiteHeadingChanged);
            }
        }

        private void mobileMPTSites_SiteRemoved(object sender, SiteListEventArgs<MPTMobileSite> e)
        {
            sites.Remove(e.site);
        }

        private void mobileMPTSites_SiteAdded(object sender, SiteListEventArgs<MPTMobileSite> e)
        {
            sites.Add(e.site);

            if (GoogleEarth.GoogleEarthEnabled)
            {
                e.site.SiteLocationChanged += new EventHandler(RemoteSite_SiteLocationChanged);
                e.site.HeadingChanged += new EventHandler(Mobile_SiteHeadingChanged);
            }
        }

        private void savedMobileSites_SiteRemoved(object sender, SiteListEventArgs<SavedMobileSite> e)
        {
            sites.Remove(e.site);
        }

        /// <summary>
        /// Saved mobile and beacon sites only mirror into the master list.
        /// </summary>
        private void savedMobileSites_SiteAdded(object sender, SiteListEventArgs<SavedMobileSite> e)
        {
            sites.Add(e.site);
        }

        private void beaconSites_SiteRemoved(object sender, SiteListEventArgs<BeaconSite> e)
        {
            sites.Remove(e.site);
        }

        private void beaconSites_SiteAdded(object sender, SiteListEventArgs<BeaconSite> e)
        {
            sites.Add(e.site);
        }


        #region Accessors

        // allows you to substitute a site at the same index spot. so that when you insert it it goes in the right spot
        public void SubstituteSite(LocalSite addedSite, LocalSite removedSite)
        {
            // Inserting before removing keeps the replacement at the removed site's index: with
            // removedSite at 3, addedSite goes to 3 and removedSite shifts to 4 before it is
            // removed. Each step raises the localSites handlers, so the master list follows.
            int index = localSites.IndexOf(removedSite);
            localSites.Insert(index, addedSite);
            localSites.Remove(removedSite);
        }



        /// <summary>
        /// Returns the bearings between estimate i and the next older one, (PosList[i+1].Time,
        /// PosList[i].Time]; for the oldest estimate the lower bound is DateTime.MinValue, so every
        /// earlier bearing counts. An i at or past the count returns null.
        /// </summary>
        public List<Bearing> GetBearingLinesOfPostionEstimate(int i)
        {
            if (i < positionEstList.PosList.Count)
            {
                DateTime t2 = positionEstList.PosList[i].Time;
                DateTime t1 = DateTime.MinValue;

                if (i < positionEstList.PosList.Count - 1)
                    t1 = positionEstList.PosList[i + 1].Time;

                return GetListOfBearingsInTimeSpan(t2, t1, true);
            }
            return null;
        }

        /// <summary>
        /// Collects bearings in (t1, t2] from sites that are visible and enabled, and only when
        /// onlyShown is true. Virtual sites contribute every bearing scanned, NCS sites with a
        /// positive SlaveID contribute their current bearing in place of each scanned one, and all
        /// other sites are filtered by time.
        /// </summary>
        public List<Bearing> GetListOfBearingsInTimeSpan(DateTime t2, DateTime t1, bool onlyShown)
        {
            List<Bearing> list = new List<Bearing>();

            foreach (Site site in sites)
            {
                if ((onlyShown) && (site.visible) && (site.Enabled))
                {
                    foreach (Bearing b in site.SiteBearingList)
                    {
                        if (site is VirtualSite)
                        {
                            list.Add(b);
                        }
                        else if (site is NCSSite)
                        {
                            NCSSite nSite = (NCSSite)site;

                            if (nSite.SlaveID > 0)
                            {
                                list.Add(nSite.bearing);
                            }
                            else
                            {
                                if ((b.time <= t2) && (b.time > t1))
                                    list.Add(b);
                            }
                        }
                        else
                        {
                            if ((b.time <= t2) && (b.time > t1))
                                list.Add(b);
                        }

                        // A site's scan stops at its first bearing at or before t1, which fits a
                        // bearing list ordered newest first; entries after it are not examined.
                        if (b.time <= t1)
                            break;
                    }
                }
            }

            return list;
        }

        #endregion



        /// <summary>
        /// tsync must be stored before UpdatePositionEstimates, because AddNewPositionEstimate
        /// stamps the new estimate with the field rather than with t. With Google Earth enabled the
        /// whole picture is then reloaded between PrepareForDataLoad and UpdateAfterDataLoad.
        /// </summary>
        public void Synchronize(DateTime t)
        {
            // remember the time of the last time sync message
            tsync = t;

            UpdatePositionEstimates(t);

            if (GoogleEarth.GoogleEarthEnabled)
            {
                dopMapGoogle.PrepareForDataLoad();

                DateTime estTime = DateTime.MinValue;

                if (positionEstList.MostRecentEstimate != null)
                    estTime = positionEstList.MostRecentEstimate.Time;

                // Bearing lines are drawn only once an estimate with a real time exists;
                // NumberOfBearingLinesToDisplay 3 with 10 estimates draws lines for indexes 0 to
                // 2, then the current bearings.
                if (estTime > DateTime.MinValue)
                {
                    for (int i = 0; i < Math.Min(positionEstList.PosList.Count, OptionsDialog.NumberOfBearingLinesToDisplay); ++i)
                    {
                        List<Bearing> l = GetBearingLinesOfPostionEstimate(i);
                        dopMapGoogle.DisplayBearingList(i, l);
                    }

                    dopMapGoogle.DisplayBearingList(MostRecentBearings);
                }

                dopMapGoogle.DisplayEstimatedPostionList(positionEstList.PosList);

                if (positionEstList.AverageLocation != null)
                    dopMapGoogle.DisplayAveragePositionEstimate(positionEstList.AverageLocation);

                // The ellipse is drawn only for a newest estimate flagged EstimateGood.
                if (positionEstList.MostRecentEstimate.EstimateGood)
                {
                    dopMapGoogle.DisplayEstimateEllipse(positionEstList.MostRecentEstimate);
                }

                dopMapGoogle.UpdateAfterDataLoad();
            }

        }

        /// <summary>
        /// Chooses by comparing t with the newest estimate: a later t, or no estimate yet, appends
        /// a new one between the Before and After events; an equal or earlier t rewinds in playback
        /// mode and otherwise queues a late estimate. With the newest at 12:00:05, t 12:00:06
        /// appends and t 12:00:03 outside playback queues.
        /// </summary>
        public void UpdatePositionEstimates(DateTime t)
        {
            PositionEstimate mostRecentPositionEstimate = positionEstList.MostRecentEstimate;

            if ((mostRecentPositionEstimate == null) || (t > mostRecentPositionEstimate.Time))
                //this time sync is the later one
            {
                if (BeforeNewPositionAdded != null)
                    BeforeNewPositionAdded(this, new EventArgs());

                // The average-hold timeout is checked against t before the new estimate is
                // appended.
                CheckToSeeIfPositionAverageTimedOut(t);
                AddNewPositionEstimate();


                if (AfterNewPostionAdded != null)
                    AfterNewPostionAdded(this, new EventArgs());
            }
            else if (Playback.InPlaybackMode == true)
            {
                UpdatePlaybackPositionEstimates(t);
            }
            else        // time sync is earlier but not in playback mode
            {
                UpdatePositionEstimatesFromDelayedData(t);
            }
        }

        /// <summary>
        /// With holding on and a positive hold time, the average restarts once t is more than the
        /// hold time past AverageEstimateTime: hold 30 s, average at 12:00:00, t 12:00:31 restarts
        /// it while 12:00:30 does not. A zero hold time or an unset AverageEstimateTime never
        /// restarts it; with holding off the average is nulled on every newer sync.
        /// </summary>
        private void CheckToSeeIfPositionAverageTimedOut(DateTime t)
        {
            if (OptionsDialog.HoldAverageEstimate)
            {
                if ((OptionsDialog.AverageEstimateHoldTime > TimeSpan.FromSeconds(0))
                && (positionEstList.AverageEstimateTime > DateTime.MinValue)
                && (t - positionEstList.AverageEstimateTime > OptionsDialog.AverageEstimateHoldTime))
                {
                    positionEstList.ResetAverageLocationCalculation();
                }
            }
            else
            {
                positionEstList.NullAverageLocation();
            }
        }

        /// <summary>
        /// Rebuilds MostRecentBearings for tsync, makes an estimate from that list and appends it
        /// to positionEstList.
        /// </summary>
        private PositionEstimate AddNewPositionEstimate()
        {
            // make a list of 0 or 1 bearings
            UpdateListofMostRecentBearings(tsync);

            PositionEstimate pos = new PositionEstimate(MostRecentBearings, tsync);
            positionEstList.Add(pos);

            //write to log file if log file info if needed.
            if (OptionsDialog.LoggingEnabled && OptionsDialog.PositionLoggingEnabled && pos.EstimateGood)
            {
                // Tab-separated fields: short date, GPS time of day, latitude and longitude in the
                // configured angle format, then the network frequency; written only when both
                // logging options are on and the estimate is good.
                string logString = DateTime.Today.ToString("d") + '\t' +
                DataLogger.MakeTimeStringForLog(GPSTimeSynchronizer.Now.TimeOfDay) + '\t' +
                ((Angle)pos.EstimatedLocation.latitude).ToString(OptionsDialog.AngleFormat) + '\t' +
                ((Angle)pos.EstimatedLocation.longitude).ToString(OptionsDialog.AngleFormat) + '\t' +
                OptionsDialog.NetworkFrequency;
                DataLogger.WritePositionLogFile(logString);
            }

            return pos;
        }


        /// <summary>
        /// PosList is walked newest first with next holding the previously visited, newer estimate,
        /// so each window is (estimate.Time, next.Time] and the queued estimate carries next.Time,
        /// which lets the bleed-in replace that newer estimate. The oldest estimate uses (Time -
        /// SystemSyncTime, Time] and its own Time. With estimates at :04, :03, :02, :01 and t =
        /// :02.5, the match is at the :02 estimate, giving bearings in (:02, :03] stamped :03.
        /// </summary>
        private void UpdatePositionEstimatesFromDelayedData(DateTime t)
        {
            // this time sync is earlier than when we've already run
            PositionEstimate next = positionEstList.MostRecentEstimate;

            foreach (PositionEstimate estimate in positionEstList.PosList)
            {
                // has to be earlier than estimate time, but later than the interval we found
                DateTime tstart, tstop;
                if (estimate == positionEstList.Oldest)
                {
                    tstart = estimate.Time;
                    tstop = estimate.Time - TimeSpan.FromMilliseconds(OptionsDialog.SystemSyncTime);
                    next = estimate;
                }
                else
                {
                    tstop = estimate.Time;
                    tstart = next.Time;
                }

                // The newest estimate is excluded; its window is empty anyway because next starts
                // as that same estimate. With a single estimate it is both oldest and newest, so
                // nothing is queued.
                if ((t > tstop) && (t <= tstart) && (estimate != positionEstList.MostRecentEstimate))
                {
                    // build a list from this time sync back to the next

                    List<Bearing> listOfOldBearings = GetListOfBearingsInTimeSpan(tstart, tstop, true);

                    // add on all the saved mobile bearings.
                    foreach (SavedMobileSite site in savedMobileSites)
                    {
                        // Saved mobile sites add their current bearing whatever its time, as
                        // UpdateListofMostRecentBearings also always includes them.
                        listOfOldBearings.Add(site.bearing);
                    }

                    PositionEstimate newEstimate = new PositionEstimate(listOfOldBearings, next.Time);

                    // put this in a list and draw it when the timer expires
                    delayedPositionEstimateList.Add(newEstimate);

                    newEstimate.Updated = true;

                    // we only want to insert this once
                    break;
                }

                next = estimate;
            }
        }

        /// <summary>
        /// Rewinds to t for playback: drops estimates newer than t from the front of PosList, drops
        /// every site's bearings newer than t, then refills PosList up to MaxCount with estimates
        /// spaced one sync period apart going back from t.
        /// </summary>
        private void UpdatePlaybackPositionEstimates(DateTime t)
        {
            // delete all the estimates that are "in the future"
            while (positionEstList.PosList.Count > 0)
            {
                PositionEstimate newestEstimate = positionEstList.PosList[0];

                if (newestEstimate.Time > t)
                    positionEstList.Remove(newestEstimate);
                else
                    break;
            }

            // and all the bearings of in the future of the current time

            foreach (Site s in sites)
            {
                s.RemoveAllBearingsYoungerThan(t);
            }

            // make sure the list of estimates is complete.
            for (int i = positionEstList.PosList.Count; i < positionEstList.MaxCount; ++i)
            {
                // Estimate i is stamped t - i·SystemSyncTime with bearings from the period before
                // it: 2 kept estimates, MaxCount 5 and 1000 ms add estimates at t-2 s, t-3 s and
                // t-4 s, the first using (t-3 s, t-2 s]. They go straight onto PosList, not
                // through positionEstList.Add.
                DateTime tstop = t - TimeSpan.FromMilliseconds(i * OptionsDialog.SystemSyncTime);
                DateTime tstart = tstop - TimeSpan.FromMilliseconds(OptionsDialog.SystemSyncTime);

                // Here tstop is the upper bound and tstart the lower one, the reverse of how those
                // names are used in UpdatePositionEstimatesFromDelayedData.
                List<Bearing> listOfOldBearings = GetListOfBearingsInTimeSpan(tstop, tstart, true);

                positionEstList.PosList.Add(new PositionEstimate(listOfOldBearings, tstop));
            }
        }

        /// <summary>
        /// Gathers one entry per radio-modem bearing whose time equals t exactly, with the site's
        /// location, heading, remote ID and frequency; the result is tagged with tSlot and is empty
        /// when nothing matches.
        /// </summary>
        public RadioModemSiteData GetRemoteSitesWithSpecificBearingTime(DateTime t, int tSlot)
        {
            RadioModemSiteData list = new RadioModemSiteData(tSlot);

            foreach (RadioModemSite site in radioModemSites)
            {
                foreach (Bearing b in site.SiteBearingList)
                {
                    // the time has to match exactly since this data is not as resolved as the system data
                    if (b.time == t)
                    {
                        SiteSingleBearingData sListElement = new SiteSingleBearingData(site.location, b.Value, b.SMeterReading, site.Heading, site.RemoteID, site.Frequency);
                        list.data.Add(sListElement);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Takes each visible, enabled site's current bearing: saved mobile and virtual sites
        /// always; with HoldBearing, bearings younger than BearingHoldTime, or of any age when that
        /// time is zero; otherwise only bearings newer than one sync period. With 1000 ms and Tsync
        /// 12:00:05, 12:00:04.5 is kept and 12:00:04.0 is not. The parameter hides the Tsync
        /// property, so the value passed in is what counts.
        /// </summary>
        private void UpdateListofMostRecentBearings(DateTime Tsync)
        {
            MostRecentBearings.Clear();
            foreach (Site site in sites)
            {
                if ((site.Enabled) && (site.visible))
                {
                    Bearing b = site.bearing;

                    if (b != null)
                    {
                        // for saved sites or virtual we always use the most recent bearing
                        if ((site is SavedMobileSite) || (site is VirtualSite))
                        {
                            MostRecentBearings.Add(b);
                        }
                        else if (OptionsDialog.HoldBearing)
                        {
                            if (OptionsDialog.BearingHoldTime > TimeSpan.FromSeconds(0))
                            {
                                // Strictly younger: with a 10 s hold, a bearing exactly 10 s old
                                // is left out.
                                if ((Tsync - b.time) < OptionsDialog.BearingHoldTime)
                                    MostRecentBearings.Add(b);
                            }
                            else
                            {
                                MostRecentBearings.Add(b);
                            }
                        }
                        else if (b.time > Tsync - TimeSpan.FromMilliseconds(OptionsDialog.SystemSyncTime))
                        {
                            MostRecentBearings.Add(site.bearing);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tells every site to start collecting and, with Google Earth enabled, sets
        /// SuppressUpdates on the map.
        /// </summary>
        public void StartBearingDataCollection()
        {
            foreach (Site s in sites)
            {
                s.StartBearingDataCollection();
            }

            if (GoogleEarth.GoogleEarthEnabled)
                dopMapGoogle.SuppressUpdates = true;
        }

        /// <summary>
        /// Ends collection on every site, then removes and disposes all radio-modem and NCS sites,
        /// clears the estimates and saved mobile sites, raises DataCollectionStopped and refreshes
        /// the map. Local, remote direct-connected, virtual, beacon and active mobile sites stay in
        /// place. Each site is removed before Dispose so the removal handlers take it out of the
        /// master list and the map first.
        /// </summary>
        public void StopAndReset()
        {
            MostRecentBearings.Clear();
            foreach (Site s in sites)
            {
                s.EndBearingDataCollection();
            }

            while (radioModemSites.Count > 0)
            {
                RadioModemSite site = radioModemSites[0];
                radioModemSites.Remove(site);
                site.Dispose();
            }

            while (ncsSites.Count > 0)
            {
                NCSSite site = ncsSites[0];
                ncsSites.Remove(site);
                site.Dispose();
            }

            // clear all the estimates.
            positionEstList.Clear();


            // clear all the saved mobile sites

            RemoveAllSavedMobileSites();


            if (DataCollectionStopped != null)
                DataCollectionStopped(this, new EventArgs());


            //finish stopping

            DelayedUpdateDraw.estimate = null;

            if (GoogleEarth.GoogleEarthEnabled)
            {
                dopMapGoogle.PrepareForDataLoad();
                dopMapGoogle.ForceUpdate();
            }

        }

        /// <summary>
        /// Removal cascades through beaconSites_SiteRemoved to the master list and map before
        /// Dispose runs.
        /// </summary>
        public void RemoveSelectedBeaconSites()
        {
            SiteList<BeaconSite> sitesToRemove = new SiteList<BeaconSite>();

            // cannot remove from beaconSites while enumerating it, have to pick them out first
            foreach (BeaconSite b in beaconSites)
            {
                if (b.selected)
                    sitesToRemove.Add(b);
            }

            foreach (BeaconSite b in sitesToRemove)
            {
                beaconSites.Remove(b);
                b.Dispose();
            }
        }

        /// <summary>
        /// Removal raises virtualSites_SiteRemoved, which takes each site out of the master list
        /// and disposes it there too.
        /// </summary>
        public void RemoveSelectedVirtualSites()
        {
            SiteList<VirtualSite> sitesToRemove = new SiteList<VirtualSite>();

            // cannot remove from virtualSites while enumerating it, have to pick them out first
            foreach (VirtualSite v in virtualSites)
            {
                if (v.selected)
                    sitesToRemove.Add(v);
            }

            foreach (VirtualSite v in sitesToRemove)
            {
                virtualSites.Remove(v);
                v.Dispose();
            }
        }

        /// <summary>
        /// Selection comes from each saved mobile site's selected flag; removal cascades to the
        /// master list and map before Dispose.
        /// </summary>
        public void RemoveSelectedSavedMobileSites()
        {
            SiteList<SavedMobileSite> sitesToRemove = new SiteList<SavedMobileSite>();

            // cannot remove from savedMobileSites while enumerating it, have to pick them out first
            foreach (SavedMobileSite s in savedMobileSites)
            {
                if (s.selected)
                    sitesToRemove.Add(s);
            }

            foreach (SavedMobileSite s in sitesToRemove)
            {
                savedMobileSites.Remove(s);
                s.Dispose();
            }
        }

        /// <summary>
        /// Takes index 0 until the list is empty, so no enumerator runs over the shrinking list;
        /// each removal also clears the site from the master list.
        /// </summary>
        public void RemoveAllSavedMobileSites()
        {
            while (savedMobileSites.Count > 0)
            {
                SavedMobileSite site = savedMobileSites[0];
                savedMobileSites.Remove(site);
                site.Dispose();
            }
        }

        /// <summary>
        /// Drops the bearings held here and by each site, every estimate, and the delayed
        /// highlight, without raising BeforeDelayedUpdate.
        /// </summary>
        private void ResetForFrequencyChange()
        {
            MostRecentBearings.Clear();
            positionEstList.Clear();

            foreach (Site s in sites)
            {
                s.RemoveBearings();
            }

            DelayedUpdateDraw.estimate = null;
            DelayedUpdateDraw.valid = false;
        }

        /// <summary>
        /// Write-only trigger: any assigned value, true or false, starts FreqChangeTimer; the reset
        /// and FrequencyChanged follow on its tick, about a second later on the UI thread.
        /// </summary>
        public bool FrequencyHasChanged
        {
            set
            {
                FreqChangeTimer.Start();
            }
        }

        /// <summary>
        /// Stopping first makes the reset run once per start of the timer.
        /// </summary>
        private void FreqChangeTimer_Tick(object sender, EventArgs e)
        {
            FreqChangeTimer.Stop();

            ResetForFrequencyChange();

            if (FrequencyChanged != null)
                FrequencyChanged(this, new EventArgs());

        }


        /// <summary>
        /// Must come before EndCalibration or EndLocalSiteCalibration, which both measure against
        /// currentBeacon.
        /// </summary>
        public void StartCalibration(BeaconSite bSite)
        {
            currentBeacon = bSite;

            if (CalibrationStarted != null)
                CalibrationStarted(this, new SiteListEventArgs<BeaconSite>(currentBeacon));
        }

        /// <summary>
        /// Computes the bearing from the active mobile site, or else the MPT one, to the beacon,
        /// subtracts the averaged heading and stores the rounded result on that site. Latitude and
        /// longitude differences are used as flat coordinates: atan2 gives the angle from east
        /// counter-clockwise, and 90 minus it turns that into a compass bearing, so a beacon due
        /// north gives 0, due east 90. With no active mobile site the deltas stay 10 and 10, the
        /// bearing is 45, and only CalibrationEnded follows.
        /// </summary>
        public void EndCalibration(double avgHeading)
        {
            double deltaL = 10, deltaLambda = 10, DFCalBear;


            if (ActiveMobileSite != null)
            {
                deltaLambda = ((Angle)currentBeacon.location.longitude).Value - ((Angle)ActiveMobileSite.location.longitude).Value;
                deltaL = ((Angle)currentBeacon.location.latitude).Value - ((Angle)ActiveMobileSite.location.latitude).Value;
            }
            else if (ActiveMobileMPTSite != null)
            {
                deltaLambda = ((Angle)currentBeacon.location.longitude).Value - ((Angle)ActiveMobileMPTSite.location.longitude).Value;
                deltaL = ((Angle)currentBeacon.location.latitude).Value - ((Angle)ActiveMobileMPTSite.location.latitude).Value;
            }

            double BrngNorth = 90 - 180 * Math.Atan2(deltaL, deltaLambda) / Math.PI;

            // Wraps a value such as -90, a beacon due west, to 270.
            if (BrngNorth < 0)
            {
                BrngNorth += 360;
            }
            else if (BrngNorth >= 360)
            {
                BrngNorth -= 360;
            }

            // Heading correction: bearing 90 with avgHeading 120 gives -30, wrapped to 330.
            DFCalBear = BrngNorth - avgHeading;

            if (DFCalBear < 0)
            {
                DFCalBear += 360;
            }

            if (ActiveMobileSite != null)
            {
                // Rounding away from zero turns 329.5 into 330.
                ActiveMobileSite.SetDFCalBearing((int)Math.Round(DFCalBear, MidpointRounding.AwayFromZero));
            }
            else if (ActiveMobileMPTSite != null)
            {
                ActiveMobileMPTSite.SetDFCalBearing((int)Math.Round(DFCalBear, MidpointRounding.AwayFromZero));
            }

            if (CalibrationEnded != null)
                CalibrationEnded(this, new SiteListEventArgs<BeaconSite>(currentBeacon));
        }

        /// <summary>
        /// Gives each selected local site the bearing from it to currentBeacon, with no heading
        /// subtracted, unlike EndCalibration. The calling thread sleeps 200 ms after every local
        /// site, selected or not, so 5 local sites hold it for about one second.
        /// </summary>
        public void EndLocalSiteCalibration()
        {
            double deltaL, deltaLambda, DFCalBear;

            for (int i = 0; i < localSites.Count; i++)
            {
                if (localSites[i].selected)
                {
                    deltaLambda = ((Angle)currentBeacon.location.longitude).Value - ((Angle)localSites[i].location.longitude).Value;
                    deltaL = ((Angle)currentBeacon.location.latitude).Value - ((Angle)localSites[i].location.latitude).Value;

                    double BrngNorth = 90 - 180 * Math.Atan2(deltaL, deltaLambda) / Math.PI;

                    if (BrngNorth < 0)
                    {
                        BrngNorth += 360;
                    }
                    else if (BrngNorth >= 360)
                    {
                        BrngNorth -= 360;
                    }

                    DFCalBear = BrngNorth;

                    localSites[i].SetDFCalBearing((int)Math.Round(DFCalBear, MidpointRounding.AwayFromZero));
                }
                System.Threading.Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Shows the beacon dialog modally at popUpPoint; only on OK is a beacon built at loc and
        /// added, which cascades to the master list and map. The dialog is disposed on either
        /// outcome.
        /// </summary>
        public void AddBeaconAtLocation(GeographicalLocation loc, Point popUpPoint)
        {
            BeaconDialog beaconDialog = new BeaconDialog();
            beaconDialog.Location = popUpPoint;

            if (beaconDialog.ShowDialog() == DialogResult.OK)
            {
                BeaconSite site = new BeaconSite();
                site.location = loc;
                site.Frequency = beaconDialog.BeaconFrequency;
                site.Name = beaconDialog.BeaconName;

                beaconSites.Add(site);
            }

            beaconDialog.Dispose();
        }

        #region GoogleManagement

        /// <summary>
        /// Only forces a map redraw, and does nothing when Google Earth is disabled.
        /// </summary>
        public void RestartGoogleEarth()
        {
            if (GoogleEarth.GoogleEarthEnabled)
            {
                dopMapGoogle.ForceUpdate();
            }
        }

        /// <summary>
        /// Adds every site with updates suppressed, then forces one update; it does not check
        /// GoogleEarthEnabled itself, and StartupGoogleEarth calls it only when enabled.
        /// </summary>
        public void LoadSitesIntoGoogleEarth()
        {
            dopMapGoogle.SuppressUpdates = true;
            foreach (Site s in sites)
            {
                dopMapGoogle.AddSite(s);

            }
            dopMapGoogle.ForceUpdate();
        }

        /// <summary>
        /// Starts a new map mission, creates the KML link and launches Google Earth with f1 when it
        /// is not already running, then loads all current sites.
        /// </summary>
        public void StartupGoogleEarth(System.Windows.Forms.Form f1)
        {
            if (GoogleEarth.GoogleEarthEnabled)
            {
                dopMapGoogle.NewMission();

                if (!GoogleEarth.GoogleEarthRunning)
                {
                    dopMapGoogle.MakeLinKML();
                    GoogleEarth.StartGoogleEarth(f1);
                }

                LoadSitesIntoGoogleEarth();
            }
        }

        #endregion
    }
}
