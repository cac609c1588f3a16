using System;
using System.Windows.Forms;
using Galtebex.TextMessaging;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// A site that reports from elsewhere: its heading (negative when it has none), its remote id,
	/// a text message window, and a timer that raises TimedOut after TimeOutInterval seconds
	/// without news. Subclasses restart the timer when news arrives.
	/// </summary>
	public class RemoteSite : NetworkMonitoredSite
	{
		protected int heading;
		private int remoteID;
		protected Timer timeOutTimer;
		protected TextMessageForm textMessageForm;

		public event EventHandler TimedOut;

		public RemoteSite()
		{
			heading = -1;
			// Nothing else enables a remote site, and a site takes bearings only while enabled.
			enabled = true;
			timeOutTimer = new Timer();
			timeOutTimer.Tick += new EventHandler(timeOutTimer_Tick);
			// A timer interval must be positive, so a timeout of zero keeps the default.
			if (OptionsDialog.RemoteTimeOut > 0)
				TimeOutInterval = OptionsDialog.RemoteTimeOut;
			textMessageForm = new TextMessageForm();
		}

		private void timeOutTimer_Tick(object sender, EventArgs e)
		{
			timeOutTimer.Stop();
			if (TimedOut != null)
				TimedOut(this, new EventArgs());
		}

		public virtual int Heading
		{
			get { return heading; }
			set { heading = value; }
		}

		public virtual int RemoteID
		{
			get { return remoteID; }
			set { remoteID = value; }
		}

		/// <summary>
		/// Seconds without news before TimedOut is raised.
		/// </summary>
		public int TimeOutInterval
		{
			get { return timeOutTimer.Interval / 1000; }
			set { timeOutTimer.Interval = value * 1000; }
		}

		public TextMessageForm TextMessageForm
		{
			get { return textMessageForm; }
		}

		public override void Dispose()
		{
			timeOutTimer.Stop();
			timeOutTimer.Dispose();
			textMessageForm.Dispose();
			base.Dispose();
		}
	}
}
