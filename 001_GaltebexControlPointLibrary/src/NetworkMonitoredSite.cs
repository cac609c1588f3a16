using Galtebex.GeoConversion;
using Galtebex.NetworkMonitoring;
using Galtebex.NetworkMessaging;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// NetworkMonitoredSite adds the capability to send messages about the site
	/// over the network monitoring connection.  The NetworkMonitoredSite does not
	/// handle socket connections or receive messages - these are handled by the
	/// ControlPointForm.  Since control point sites typically have short messages
	/// that are sent on button press or arrival of data, separate threads to receive
	/// messages are not needed.
	/// </summary>
	public class NetworkMonitoredSite : Site
	{
		private static int nextNetworkSiteNum = 0;
		protected double frequency;
		protected int siteNum;

		public NetworkMonitoredSite ()
		{
			// This numbering is separate from Site.Id and starts at 0. It identifies the site in
			// monitor messages.
			siteNum = nextNetworkSiteNum++;
			stdDev = 2.0;
		}
		public NetworkMonitoredSite ( NetworkMonitoredSite cSite )
			: base ( cSite )
		{
			siteNum = nextNetworkSiteNum++;
			this.stdDev = cSite.stdDev;
		}

		public override double Frequency
		{
			get { return frequency; } 
			set	{ frequency = value; }
		}

		public override BearingUpdate bearingValue
		{
			get
			{
				return base.bearingValue;
			}
			set
			{
				// The monitor message is sent before the base setter runs, so bearings that the
				// base class rejects are still reported.
				if ( OptionsDialog.NetworkMonitoringEnabled )
				{
					DFNetworkMonitor.SendNetworkMonitoringMessage (
						NetworkMessages.MakeBearingMessage ( this.Name , value.bearing , value.sMeter , this.location , this.Frequency , siteNum ) );
				}
				base.bearingValue = value;
			}
		}

		/// <summary>
		/// Sends a message to the remote monitoring server that gives the site location
		/// </summary>
		public void SendSiteLocation ()
		{
			if ( OptionsDialog.NetworkMonitoringEnabled )
			{
				DFNetworkMonitor.SendNetworkMonitoringMessage (
					NetworkMessages.MakeLocationMessage ( this.Name , this.location , siteNum ) );
			}
		}

		/// <summary>
		/// Only sends the site location when it changes to avoid flooding the network monitoring server.
		/// Since most sites will have a static location (not changing during a data collection), this
		/// provides an implicit way to reduce the amount of network traffic.
		/// </summary>
		public override GeographicalLocation location
		{
			get
			{
				return base.location;
			}
			set
			{
				// The old location is read before the base setter replaces it. An unchanged
				// position sends nothing, which keeps static sites quiet on the network.
				GeographicalLocation oldLocation = this.location;
				base.location = value;
				if ( value.latitude.Value != oldLocation.latitude.Value || value.longitude.Value != oldLocation.longitude.Value )
				{
					SendSiteLocation ();
				}
			}
		}

		public override void Dispose ()
		{
			// The monitor is told to delete the site before the local bearings are released.
			if ( OptionsDialog.NetworkMonitoringEnabled )
				DFNetworkMonitor.SendNetworkMonitoringMessage ( NetworkMessages.MakeDeleteMessage ( Name , siteNum ) );
			base.Dispose ();
		}
	}
}
