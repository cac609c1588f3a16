/*
 * Keeps one site's location, status, enable flag, colour, size and list of bearings, raises events
 * when these change, and paints the site as a square on a Graphics surface. Readings come in
 * through bearingValue, which wraps them in a Bearing and passes that to the bearing setter. The
 * bearing setter decides whether to store the bearing, mark the site CONNECTED and raise
 * BearingChanged, and while data collection runs it also writes every bearing to the text log and
 * the playback log. Derived classes supply Frequency and can extend the virtual members and
 * FillInPlaybackRecord.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Galtebex.GeoConversion;
using Galtebex.Utilities;
using Galtebex.PCR1500;
using System.Windows.Forms;
using Galtebex.GPSTime;

namespace Galtebex.ControlPointLibrary
{
	public abstract class Site 
	{
		public enum SiteStatus
		{
			DOWN = 0,
			DISCONNECTED = 1,
			DIALING = 2,
			POLLING = 3,
			CONNECTED = 4,
			CONNECTING = 5,
			CLOSING = 6,
			SAVED = 7,
			BEACON = 8,
		}

		/// <summary>
		/// Shared by every Site instance; NextSiteId pre-increments it, so the first Id handed out
		/// is 1 and no two sites built in one process share an Id.
		/// </summary>
		private static int nextSiteId = 0;
		protected SiteStatus status;
		private GeographicalLocation fLocation = new GeographicalLocation ();
		/// <summary>
		/// Holds every accepted bearing for this site; SiteBearingList exposes its underlying list,
		/// so callers can change it directly.
		/// </summary>
		private BearingList siteBearingList;
		public delegate void BearingChangedEventHandler (object sender, BearingEvtArgs b);
		protected Size fSize;
		private Color fColor;
		private bool fSelected;
		protected bool fIsMovable = false;
		protected bool fIsMoving = false;
		private string name;
		public bool SiteOnFrequency = false;
		public int bearingLineWidth = 2;
		public bool visible = true;
		protected bool enabled = false;

		public abstract double Frequency
		{ 
			get; 
			set; 
		} 

		public event EventHandler SiteLocationChanged;
		public event BearingChangedEventHandler BearingChanged;
		public delegate void SiteStatusChangedEvenHandler (object sender, SiteStatusEventArgs e);
		public event SiteStatusChangedEvenHandler SiteStatusChanged;
		public event EventHandler SiteEnableStatusChanged;
		public event EventHandler SiteMoving;
		public event EventHandler SiteMoveStarted;
		public event EventHandler SiteMoveEnded;
		public event EventHandler SiteColorChanged;
		public event EventHandler SiteNameChanged;

		protected double stdDev = 0;
		public double StdDev
		{
			get { return stdDev; }
			set { stdDev = value; }
		}

		private long id;
		public long Id
		{
			get { return id; }
		}

		private static int NextSiteId
		{
			get { return ++nextSiteId; }
		}

		protected Site ()
		{
			fSize.Height = 12;
			fSize.Width = 12;
			fColor = Color.Black;
			fLocation = new GeographicalLocation ();
			fIsMoving = false;
			siteBearingList = new BearingList ();
			Status = SiteStatus.DISCONNECTED;
			visible = true;
			// Setting Status through the property moves it from the default DOWN to DISCONNECTED,
			// but no handlers can be attached yet, so no event is raised.
			id = NextSiteId;
		}

		/// <summary>
		/// Provide a copy constructor so derived classes don't need to write their own copy
		/// constructors - which would just duplicate the code here.
		/// </summary>
		protected Site ( Site cSite )
		{
			// The copy gets a fresh Id, an empty bearing list, and the status and enabled values
			// of a new object (DOWN and false) instead of the source's values.
			fLocation = cSite.location;
			name = cSite.name;
			fIsMovable = cSite.IsMovable;
			bearingLineWidth = cSite.bearingLineWidth;
			fColor = cSite.color;
			fSize = cSite.fSize;
			// Adding the source's delegate chains means handlers attached to the original also
			// fire for the copy.
			BearingChanged += cSite.BearingChanged;
			selected = cSite.selected;
			siteBearingList = new BearingList ();
			SiteLocationChanged += cSite.SiteLocationChanged;
			SiteOnFrequency = cSite.SiteOnFrequency;
			SiteStatusChanged += cSite.SiteStatusChanged;
			SiteEnableStatusChanged += cSite.SiteEnableStatusChanged;
			visible = cSite.visible;
			if ( cSite.SiteMoving != null )
			{
				SiteMoving += cSite.SiteMoving;
			}
			if ( cSite.SiteMoveStarted != null )
			{
				SiteMoveStarted += cSite.SiteMoveStarted;
			}
			if ( cSite.SiteMoveEnded != null )
			{
				SiteMoveEnded += cSite.SiteMoveEnded;
			}

			id = NextSiteId;
		}

		public virtual SiteStatus Status
		{
			get { return status; }
			set
			{
				// The event is raised only when the value really changes, so setting CONNECTED on
				// every bearing does not flood subscribers.
				if ( status != value )
				{
					status = value;
					OnSiteStatusChange ( value );
				}
			}
		}

		protected void OnSiteStatusChange ( SiteStatus value )
		{
			if ( SiteStatusChanged != null )
				SiteStatusChanged ( this , new SiteStatusEventArgs ( value ) );
		}

		public virtual bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				if ( enabled != value )
				{
					enabled = value;
					// Enabling or disabling raises both events, and the status event carries the
					// unchanged current status so listeners can redraw.
					if ( SiteEnableStatusChanged != null )
					{
						SiteEnableStatusChanged ( this , new EventArgs () );
					}
					if ( SiteStatusChanged != null )
					{
						SiteStatusChanged ( this , new SiteStatusEventArgs ( status ) );
					}
				}
			}
		}

		public string Name
		{
			get { return name; }
			set
			{
				if ( value != name )
				{
					name = value;
					if ( SiteNameChanged != null )
						SiteNameChanged ( this , new EventArgs () );
				}
			}
		}

		public override string ToString ()
		{
			// Returns null if no name has been set.
			return name;
		}

		public virtual GeographicalLocation location
		{
			get { return fLocation; }
			set
			{
				// Only a change in latitude or longitude counts; assigning a location with equal
				// coordinates stores nothing and raises no event.
				if ( value.latitude.Value != fLocation.latitude.Value || value.longitude.Value != fLocation.longitude.Value )
				{
					// Handlers run once before the new value is stored and once after, so a
					// handler that reads location sees the old point first and then the new one.
					if ( SiteLocationChanged != null )
						SiteLocationChanged ( this , new EventArgs () );

					fLocation = value;

					if ( SiteLocationChanged != null )
						SiteLocationChanged ( this , new EventArgs () );

					// SiteMoving fires only while IsMoving is true, so a location change made
					// outside a drag does not report movement.
					if ( SiteMoving != null & fIsMoving ) SiteMoving ( this , new EventArgs () );
				}
			}
		}

		public virtual Color color
		{
			get { return fColor; }
			set
			{
				// Unlike Name and Status, colour raises its event on every assignment, even when
				// the value is the same.
				fColor = value;
				if ( SiteColorChanged != null )
					SiteColorChanged ( this , new EventArgs () );
			}
		}
		public virtual BearingUpdate bearingValue
		{
			get
			{
				if ( siteBearingList.Count > 0 )
				{
					return new BearingUpdate ( siteBearingList.MostRecent.Value , siteBearingList.MostRecent.SMeterReading );
				}
				else
				{
					// The pair (-1, -1) means the site has no bearings; real bearings are kept in
					// [0, 360).
					return new BearingUpdate ( -1 , -1 );
				}
			}
			set
			{
				Bearing b = new Bearing ();
				b.Value = value.bearing;
				b.SMeterReading = value.sMeter;
				// DateTime.MinValue means the caller gave no time, so the current GPS-synchronised
				// time is used.
				if ( value.bearingTime == DateTime.MinValue )
				{
					b.time = GPSTimeSynchronizer.Now;
				}
				else
				{
					b.time = value.bearingTime;
				}
				b.Displayed = false;
				b.stdDev = stdDev;
				// Goes through the bearing setter so the frequency, range and mode checks apply to
				// every reading.
				bearing = b;
			}
		}

		public virtual Bearing bearing
		{
			get { return siteBearingList.MostRecent; }
			set
			{
				// Accepts frequencies strictly inside a window of plus or minus 0.000005 around
				// the network frequency; with a network frequency of 146.52 the site frequency
				// must lie between 146.519995 and 146.520005.
				double nwMinFreq = OptionsDialog.NetworkFrequency - 0.000005;
				double nwMaxFreq = OptionsDialog.NetworkFrequency + 0.000005;

				// Outside playback mode, a bearing is stored only when the site is enabled,
				// collection is running, the frequency matches and the value is in [0, 360).
				// Storing it sets the status to CONNECTED.
				if ( this.enabled
					&& !Playback.InPlaybackMode
					&& OptionsDialog.DataCollectionRunning
					&& Frequency < nwMaxFreq
					&& Frequency > nwMinFreq
					&& value.Value >= 0 && value.Value < 360 )
				{
					// The bearing is valid - add it to the bearing list and notify
					// subscribers that the bearing has changed:
					value.Display.color = this.color;
					value.Display.lineWidth = this.bearingLineWidth;
					siteBearingList.Add ( value );
					// Can't guarentee that site is connected.  Derived classes may need to set status.
					Status = SiteStatus.CONNECTED;
					OnBearingChanged ( new BearingEvtArgs ( value ) );
				}
				// Logging does not depend on the checks above, so bearings that were not stored
				// (disabled site, wrong frequency, out of range) are still written to both logs.
				if ( OptionsDialog.DataCollectionRunning )
				{
					if ( OptionsDialog.BearingLoggingEnabled && OptionsDialog.BearingLoggingEnabled )
					{
						string textToLog = MakeLogString ( value );
						DataLogger.WriteLogFile ( textToLog );
					}

					if ( OptionsDialog.PlayBackEnabled )
					{
						LogPlaybackData ( value );
					}
				}
				// In playback mode only this block stores the bearing; the one above is skipped.
				if ( this.enabled && Playback.InPlaybackMode )
				{
					// Even if the current frequency doesn't match the network
					// frequency, show the bearing on the display.
					value.stdDev = stdDev;
					// Playback bearings take this site's stdDev, colour and line width so they
					// draw like live bearings.
					value.Display.color = this.color;
					value.Display.lineWidth = this.bearingLineWidth;
					siteBearingList.Add ( value );
					// Can't guarentee that site is connected.  Derived classes may need to set status.
					Status = SiteStatus.CONNECTED;
					OnBearingChanged ( new BearingEvtArgs ( value ) );
				}
			}
		}

		protected virtual string MakeLogString ( Bearing value )
		{
			TimeSpan t = value.time.TimeOfDay;
			// Writes one tab-separated line: today's date, the bearing's time of day, name,
			// latitude, longitude, bearing, S-meter reading and frequency.
			string textToLog =
				DateTime.Today.ToString ( "d" ) + "\t" +
				DataLogger.MakeTimeStringForLog ( t ) + "\t" +
				Name + "\t" +
				location.latitude.ToString ( OptionsDialog.AngleFormat ) + "\t" +
				location.longitude.ToString ( OptionsDialog.AngleFormat ) + "\t" +
				value.Value.ToString () + "\t" +
				value.SMeterReading.ToString () + "\t" + Frequency;
			return textToLog;
		}

		/// <summary>
		/// Derived classes can put additional info into the playback record
		/// by overriding FillInPlaybackRecord.
		/// </summary>
		private void LogPlaybackData ( Bearing b )
		{
			PlaybackRecord pr = new PlaybackRecord ();
			DateTime dt = GPSTimeSynchronizer.Now;
			// The date comes from the current GPS time and the clock time from the bearing, so a
			// bearing taken at 23:59:59.500 but logged after midnight is stamped with the new day.
			dt = new DateTime ( dt.Year ,
				GPSTimeSynchronizer.Now.Month ,
				GPSTimeSynchronizer.Now.Day ,
				b.time.TimeOfDay.Hours ,
				b.time.TimeOfDay.Minutes ,
				b.time.TimeOfDay.Seconds ,
				b.time.TimeOfDay.Milliseconds );
			pr.recordTime = dt;
			pr.siteType = this.GetType ().ToString ();
			pr.networkFrequency = OptionsDialog.NetworkFrequency;
			pr.frequency = Frequency;
			pr.siteName = Name;
			pr.bearing = b.Value;
			pr.sMeter = b.SMeterReading;
			pr.latitude = this.location.latitude.Value;
			pr.longitude = this.location.longitude.Value;
			// Called after every base field is filled, so an override can add fields or overwrite
			// base values before the record is written.
			FillInPlaybackRecord ( ref pr );

			Playback.LogPlaybackRecord ( pr );
		}

		protected virtual void FillInPlaybackRecord ( ref PlaybackRecord p )
		{

		}

		public List<Bearing> SiteBearingList
		{
			get
			{
				return siteBearingList.Bearings;
			}
		}

		public virtual Size size
		{
			get { return fSize; }
			set
			{
				fSize.Height = value.Height;
				fSize.Width = value.Width;
			}
		}

		public bool selected
		{
			get { return fSelected; }
			set
			{
				fSelected = value;
			}
		}
		public bool IsMovable
		{
			get { return fIsMovable; }
			set { fIsMovable = value; }
		}
		public bool IsMoving
		{
			get { return fIsMoving; }
			set
			{
				if ( fIsMoving != value )
				{
					fIsMoving = value;
					if ( value == true && SiteMoveStarted != null ) SiteMoveStarted ( this , new EventArgs () );
					if ( value == false && SiteMoveEnded != null ) SiteMoveEnded ( this , new EventArgs () );
				}
			}
		}

		protected void OnBearingChanged ( BearingEvtArgs e )
		{
			if ( BearingChanged != null )
				BearingChanged ( this , e );
		}

		public virtual void PaintSite ( Graphics graphics , Point pLoc )
		{
			if ( visible )
			{
				// Centres the square on pLoc using integer halves; a 12 by 12 site at (100, 50)
				// fills the rectangle from (94, 44) to (106, 56).
				Rectangle bounds = new Rectangle ( pLoc - new Size ( size.Width / 2 , size.Height / 2 ) , size );
				if ( enabled )
				{
					Brush myBrush = new SolidBrush ( color );
					graphics.FillRectangle ( myBrush , bounds );
					// An enabled site that is neither CONNECTED nor POLLING gets an X through it.
					if ( status != SiteStatus.CONNECTED && status != SiteStatus.POLLING )
					{
						// If site is not active, draw an "X" through
						Pen opposingPen = new Pen ( Color.FromArgb ( ~color.R & 0xFF , ~color.G & 0xFF , ~color.B & 0xFF ) );
						graphics.DrawLine ( opposingPen , bounds.Left , bounds.Top , bounds.Right , bounds.Bottom );
						graphics.DrawLine ( opposingPen , bounds.Left , bounds.Bottom , bounds.Right , bounds.Top );
						opposingPen.Dispose ();
					}
					myBrush.Dispose ();
				}
				else
				{
					// if disabled
					Pen p = new Pen ( color , 2 );
					graphics.DrawRectangle ( p , bounds );
					p.Dispose ();
				}

				if ( selected )
				{
					// Draw the selection handles
					bounds.Inflate ( -1 , -1 );
					bounds.Offset ( -1 , -1 );
					Pen opposingPen = new Pen ( Color.FromArgb ( ~color.R & 0xFF , ~color.G & 0xFF , ~color.B & 0xFF ) , 2 );
					graphics.DrawRectangle ( opposingPen , bounds );
					opposingPen.Dispose ();
				}
			}
		}

		public virtual PointF[] GetIndicatorVertices ( int x , int y , float scale )
		{
			// Gives the four corners in screen order (top-left, top-right, bottom-right,
			// bottom-left) of the site square scaled by scale around (x, y).
			PointF[] vertices = new PointF[ 4 ];
			vertices[ 0 ].X = x - scale * size.Width / 2.0f;
			vertices[ 0 ].Y = y - scale * size.Height / 2.0f;
			vertices[ 1 ].X = x + scale * size.Width / 2.0f;
			vertices[ 1 ].Y = y - scale * size.Height / 2.0f;
			vertices[ 2 ].X = x + scale * size.Width / 2.0f;
			vertices[ 2 ].Y = y + scale * size.Height / 2.0f;
			vertices[ 3 ].X = x - scale * size.Width / 2.0f;
			vertices[ 3 ].Y = y + scale * size.Height / 2.0f;

			return vertices;
		}

		public virtual void RemoveAllBearingsYoungerThan ( DateTime t )
		{
			siteBearingList.RemoveAllBearingsYoungerThan ( t );
		}

		/// <summary>
		/// Called when the main form opens a new bearing log, and needs to stop current bearing collection at the site.
		/// </summary>
		public virtual void EndBearingDataCollection ()
		{
			// Calls the virtual RemoveBearings, so any derived override also runs when collection
			// ends.
			RemoveBearings ();
		}

		public virtual void RemoveBearings ()
		{
			// Removes from the front until the list is empty and disposes each bearing after it
			// leaves the list.
			while ( SiteBearingList.Count > 0 )
			{
				Bearing b = SiteBearingList[ 0 ];
				SiteBearingList.Remove ( b );
				b.Dispose ();
			}
		}

		/// <summary>
		/// Empty hooks that derived sites override to start or pause collection.
		/// </summary>
		public virtual void StartBearingDataCollection ()
		{
		}

		public virtual void HoldBearingDataCollection ()
		{
		}

		public virtual void Dispose ()
		{
			// Clears the list directly instead of calling RemoveBearings, so an override of
			// RemoveBearings does not run on dispose.
			while ( SiteBearingList.Count > 0 )
			{
				Bearing b = SiteBearingList[ 0 ];
				SiteBearingList.Remove ( b );
				b.Dispose ();
			}
		}

		public void Show ()
		{
			// Only flips the flag that PaintSite checks; bearings are still stored and logged
			// while hidden.
			visible = true;
		}

		public void Hide ()
		{
			visible = false;
		}

		private bool audioMonitoringEnabled;
		public bool AudioMonitoringEnabled
		{
			get
			{
				return audioMonitoringEnabled;
			}
			set
			{
				audioMonitoringEnabled = value;
			}
		}
	}
}
