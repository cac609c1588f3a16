using System;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Galtebex.ControlPointLibrary;
using Galtebex.SerialLibrary;
using Galtebex.RemoteControlLibrary;
using Galtebex.NetworkMonitoring;
using Galtebex.Utilities;
using Galtebex.GeoConversion;
using Galtebex.Wizards;
using Galtebex.ZenmeLia;
using System.Runtime.Serialization.Formatters.Soap;
using SocketTools;
using Galtebex.NetworkMessaging;

namespace Galtebex.ControlPoint
{
	// Structure that contains the data received from Mobile Site.
	public struct MessageStruct
	{
		/// <summary>
		/// This holds the parse state for a message from the Mobile Site. msgIndex tracks the
		/// position in msgBuf as bytes arrive.
		/// </summary>
		public byte msgID;
		public byte[] msgBuf;
		public int msgLength;
		public int msgIndex;			// Index into msgBuf
		public int state;				// State of parsing the data.
		public uint crcHi;				// 16 bit CRC for Hi byte
		public uint crcLo;				// 16 bit CRC for Lo byte
	};
	
	public class FrequencyChangedEvtArgs:System.EventArgs
	{
		public double Frequency;

		public FrequencyChangedEvtArgs(double frequency)
		{
			Frequency=frequency;
		}
	}
	
	public class ChannelChangedEvtArgs:System.EventArgs
	{
		public Channel	channel;
		public ChannelChangedEvtArgs(Channel c)
		{
			channel = c;
		}
	}
	
    public class PlaybackEventArg : System.EventArgs
    {
        public PlaybackRecord[] playBackRecords;
        public DateTime time;

        public PlaybackEventArg(PlaybackRecord[] p, DateTime t)
        {
			playBackRecords = p;
			time = t;
        }

    }

	public class MobileSiteDataReceivedEventArgs : System.EventArgs
	{
		public NCSToSlaveMobileDataMsg Msg;

		public MobileSiteDataReceivedEventArgs(NCSToSlaveMobileDataMsg msg)
		{
			Msg = msg;
		}
	}


    /// <summary>
    /// Arguments for the Scanner events
    /// </summary>
    public class ScannerEventArgs
    {
        public double frequency;

        public ScannerEventArgs(double f)
        {
            frequency = f;
        }
    }

    /// <summary>
    /// Class that contains the Scanner's state machine.
    /// </summary>
    internal class Scanner
    {
        /// <summary>
        /// This timer is used to monitor the current frequency for a specified amount of time.
        /// </summary>
        private System.Windows.Forms.Timer monitorTimer;
        /// <summary>
        /// This timer is used to pause on the frequency for a specified amount of time if dwell is enabled.
        /// </summary>
        private System.Windows.Forms.Timer dwellTimer;
        /// <summary>
        /// This timer is used to linger on the frequency after the signal drops if dwell is disabled.
        /// </summary>
        private System.Windows.Forms.Timer lingerTimer;
        /// <summary>
        /// This timer is used to ignore signal bearings for a short time after a frequency change.
        /// </summary>
        private System.Windows.Forms.Timer raceTimer;
        /// <summary>
        /// The set of scanned frequencies.
        /// </summary>
        private double[] frequency;
        /// <summary>
        /// All three events pass the frequency that has just become current, after the index has
        /// advanced.
        /// </summary>
        public delegate void ScannerTimerEventHandler(object sender, ScannerEventArgs e);
        public event ScannerTimerEventHandler MonitorTimeout;
        public event ScannerTimerEventHandler DwellTimeout;
        public event ScannerTimerEventHandler LingerTimeout;
        private int freqIndex;

        /// <summary>
        /// Scanner constructor.  Sets up the timers.
        /// </summary>
        public Scanner()
        {
            monitorTimer = new System.Windows.Forms.Timer();
            dwellTimer = new System.Windows.Forms.Timer();
            lingerTimer = new System.Windows.Forms.Timer();
            raceTimer = new System.Windows.Forms.Timer();
            // This is the 500 ms window after a frequency change during which bearings are
            // ignored. Its tick handler is attached once here, because the race timer is never
            // unwired.
            raceTimer.Interval = 500;
            raceTimer.Tick += new EventHandler(raceTimer_Tick);
        }

        /// <summary>
        /// Handles the tick event for the raceTimer.  Simply stops the timer.
        /// </summary>
        private void raceTimer_Tick(object sender, System.EventArgs e)
        {
            raceTimer.Stop();
        }

        /// <summary>
        /// Handles the tick event for the dwellTimer.  
        /// If dwell is enabled, it advances to the next frequency and starts the monitor timer.
        /// If dwell is disabled, it starts the linger timer.
        /// </summary>
        private void dwellTimer_Tick(object sender, System.EventArgs e)
        {
            // Stopped first so the tick fires once per pause. It is started again only by the next
            // bearing or by a later scan.
            dwellTimer.Stop();
            
            if (OptionsDialog.ScanDwellEnabled)
            {
                // Wraps to 0 after the last entry. For example, with 3 frequencies the index goes
                // 0, 1, 2, 0. An empty array would make the index 1, and the next read would
                // throw.
                if (++freqIndex == frequency.Length)
                    freqIndex = 0;
       
                if (DwellTimeout != null)
                { DwellTimeout.Invoke(this, new ScannerEventArgs(frequency[freqIndex])); }
                
                // The monitor timer is restarted after a pause, so the scan resumes from the new
                // frequency.
                raceTimer.Start();
                monitorTimer.Start();
            }
            else
            {
                // Without dwell, the scanner stays on the same frequency for the linger time after
                // the signal drops. Only lingerTimer_Tick then moves on.
                lingerTimer.Start();
            }
        }

        /// <summary>
        /// Handles the tick event for the monitorTimer.
        /// Advances to the next frequency, raises MonitorTimeout, and restarts itself.
        /// </summary>
        private void monitorTimer_Tick(object sender, System.EventArgs e)
        {
            monitorTimer.Stop();

            if (++freqIndex == frequency.Length)
                freqIndex = 0;

            if (MonitorTimeout != null)
            { MonitorTimeout.Invoke(this, new ScannerEventArgs(frequency[freqIndex])); }

            // The monitor timer keeps cycling through the list until a bearing stops it.
            monitorTimer.Start();
        }
        
        /// <summary>
        /// Handles the tick event for the lingerTimer.
        /// Advances to the next frequency, and starts both the raceTimer 
        /// and the monitorTimer.
        /// </summary>
        private void lingerTimer_Tick(object sender, System.EventArgs e)
        {
            lingerTimer.Stop();

            // Same wrap-around as the other ticks, so all three timers share one index.
            if (++freqIndex == frequency.Length)
                freqIndex = 0;

            if (LingerTimeout != null)
            { LingerTimeout.Invoke(this, new ScannerEventArgs(frequency[freqIndex])); }

            raceTimer.Start();
            monitorTimer.Start();
        }

        
        /// <summary>
        /// Start scanning the requested frequencies.
        /// Set up the state machine's initial conditions.
        /// Start the monitorTimer.
        /// </summary>
        /// <param name="freq">Array of requested scanner frequencies.</param>
        public void StartScan(double[] freq)
        {
            // The caller's array is kept rather than copied, so later changes to it affect the
            // scan. The first frequency is not announced. Scanning begins on index 0 and the first
            // event reports index 1.
            frequency = freq;
            freqIndex = 0;

            // Option values are in seconds and timer intervals are in milliseconds. For example, 5
            // becomes 5000. A value of 0 or less makes the Interval setter throw.
            monitorTimer.Interval = OptionsDialog.ScanMonitorTime * 1000;    // Interval in milliseconds
            // Tick handlers are added on every start and removed in StopScan. Calling StartScan
            // twice without StopScan would attach a second handler, and each tick would then
            // advance the index twice.
            monitorTimer.Tick += new EventHandler(monitorTimer_Tick);

			dwellTimer.Interval = OptionsDialog.ScanDwellTime * 1000;        // Interval in milliseconds
            dwellTimer.Tick += new EventHandler(dwellTimer_Tick);

			lingerTimer.Interval = OptionsDialog.ScanLingerTime * 1000;					// Interval in milliseconds
			lingerTimer.Tick += new EventHandler(lingerTimer_Tick);
			
            monitorTimer.Start();
        }
        
        /// <summary>
        /// Stop scanning.
        /// Stops all the timers, and clears any pending timer ticks.
        /// The state machine will not be reset until the next call to StartScan().
        /// </summary>
        public void StopScan()
        {
            dwellTimer.Stop();
            monitorTimer.Stop();
            lingerTimer.Stop();
            raceTimer.Stop();

            // Removing a newly created delegate works because delegate equality matches on the
            // target and method. This leaves the timers free to be wired up again by the next
            // StartScan.
            monitorTimer.Tick -= new EventHandler(monitorTimer_Tick);
            lingerTimer.Tick -= new EventHandler(lingerTimer_Tick);
            dwellTimer.Tick -= new EventHandler(dwellTimer_Tick);
        }

        /// <summary>
        /// Called whenever a signal bearing is received.  Stops the monitorTimer, and if dwell is disabled,
        /// modifies the dwellTimer's interval.  If the dwellTimer is stopped, start it.
        /// </summary>
        public void SignalBearingReceived()
        {
            // Bearings that arrive while raceTimer is running are dropped. It runs for 500 ms
            // after every frequency change made by a dwell or linger tick, so bearings still
            // coming in from the previous frequency do not hold the scanner on the new one.
            if (!raceTimer.Enabled)    // Ignore bearings just after a frequency change.
            {
                monitorTimer.Stop();

                // Without dwell, each bearing stops and restarts dwellTimer at 1000 ms. The timer
                // then fires only once bearings have been absent for a full second, which means
                // the signal has dropped. With dwell on, the timer runs on from the first bearing
                // and later bearings do not extend it.
                if (!OptionsDialog.ScanDwellEnabled)
                {
                    dwellTimer.Stop();
                    dwellTimer.Interval = 1000;
                }

                if (!dwellTimer.Enabled)
                    dwellTimer.Start();
            }
        }
    }
}
