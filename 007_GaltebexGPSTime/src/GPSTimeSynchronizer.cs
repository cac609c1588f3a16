using System;
using System.IO.Ports;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
using System.Threading;

using Galtebex.GeoConversion;

namespace Galtebex.GPSTime
{
    /// <summary>
    /// GPS Time Synchronizer
    /// </summary>
    public static class GPSTimeSynchronizer
    {
        #region Enumerations

        // Reasons for time keeper stopping
        public enum TimeKeeperStoppedReason
        { NORMAL, NO_GPS_FOUND, SERIAL_PORT_OPEN, NO_SERIAL_PORT_AVAILABLE };

        #endregion

        #region Map event handling members and properties

        // GPS Connection status
        static bool gpsConnected = false;

        // GPS COM port name
        static string gpsCOMPort = string.Empty;

        // Keep trying when no GPS is found
        static bool keepTrying = true;

        // Syncronization status
        static bool syncedToExternalSource = false;

        // GPS update timer. A thread timer, because fixes arrive on the worker thread, which has no
        // message loop for a Forms timer to tick on.
        static System.Threading.Timer gpsUpdateTimer = new System.Threading.Timer(delegate { gpsUpdateTimer_Tick(null, EventArgs.Empty); });

        // Syncronization update timer
        static System.Windows.Forms.Timer syncUpdateTimer = new System.Windows.Forms.Timer();

        // Background worker listening to the GPS
        static BackgroundWorker timeKeeper;

        // Timer used to check the ports again
        static System.Windows.Forms.Timer checkThePortsTimer;

        // Delegate definition
        public delegate void TimeKeeperStoppedEventHandler(object sender, TimeKeeperStoppedEventArgs e);

        /// <summary>
        /// TimeKeeperStopped Event
        /// </summary>
        public static event TimeKeeperStoppedEventHandler TimeKeeperStopped;

        /// <summary>
        /// Get the sysncornozation status
        /// </summary>
        public static bool SyncedToExternalSource
        {
            get { return syncedToExternalSource; }
        }

        /// <summary>
        /// Set/Get COM port name
        /// </summary>
        public static string GpsCOMPort
        {
            set
            {
                // Setting the same name again does nothing, so a running worker is not restarted.
                if (value != gpsCOMPort)
                {
                    gpsCOMPort = value;
                    if (timeKeeper != null && timeKeeper.IsBusy)
                    {
                        // The old worker is asked to cancel and a new one starts at once. The two
                        // can overlap briefly, and both use the shared static state.
                        timeKeeper.CancelAsync();
                        StartTimekeeperThread();
                    }
                }
            }

            get
            {
                return gpsCOMPort;
            }
        }

        /// <summary>
        /// Gets whether GPS time is running
        /// </summary>
        public static bool GpsTimeRunning
        {
            get { return timeKeeper != null && timeKeeper.IsBusy; }
        }

        /// <summary>
        /// Gets if there is a GPS connection active
        /// </summary>
        public static bool GpsConnected
        {
            get
            {
                return gpsConnected;
            }
        }

        /// <summary>
        /// Last measured time difference between GPS and local time
        /// </summary>
        private static TimeSpan timeDifference;

        /// <summary>
        /// GPS Location
        /// </summary>
        private static GeographicalLocation location = null;

        /// <summary>
        /// Gets GPS Location
        /// </summary>
		public static GeographicalLocation Location
		{
			get { return location; }
		}

        /// <summary>
        /// Gets last measured time difference between GPS and local time
        /// </summary>
		public static TimeSpan TimeDifference
		{
			get { return timeDifference; }
		}

        /// <summary>
        /// Gets GPS current time
        /// </summary>
        public static DateTime Now
        {
            // TimeDifference is local minus GPS, so subtracting it moves the local clock onto the
            // GPS clock; after the worker completes the difference is zero and this returns plain
            // local time.
            get { return DateTime.Now - timeDifference; }
        }

        #endregion

        #region GPS Operation Members and properties

        /// <summary>
        /// Start acquiring time
        /// </summary>
        public static bool Start(bool keepTrying)
        {
            GPSTimeSynchronizer.keepTrying = keepTrying;

            return Start();
        }

        /// <summary>
        /// Start acquiring time
        /// </summary>
        public static bool Start()
        {
            // Each Start creates a new ports timer. Its 10-second tick reruns the port search
            // after a NO_GPS_FOUND result when keepTrying is set.
            checkThePortsTimer = new System.Windows.Forms.Timer();
            checkThePortsTimer.Interval = 10000;
            checkThePortsTimer.Tick += new EventHandler(checkThePortsTimer_Tick);

            StartTimekeeperThread();

            return true;
        }

        /// <summary>
        /// Start Timekeeper Thread
        /// </summary>
        static void StartTimekeeperThread()
        {
            timeKeeper = new BackgroundWorker();
            timeKeeper.WorkerSupportsCancellation = true;
            timeKeeper.RunWorkerCompleted += new RunWorkerCompletedEventHandler(timeKeeper_RunWorkerCompleted);
            timeKeeper.DoWork += new DoWorkEventHandler(timeKeeper_DoWork);
            timeKeeper.RunWorkerAsync();
        }

        /// <summary>
        /// Check ports timer tick event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void checkThePortsTimer_Tick(object sender, EventArgs e)
        {
            // The timer is one-shot: it stops before relaunching, and only a later failure starts
            // it again.
            checkThePortsTimer.Stop();
            StartTimekeeperThread();
        }

        /// <summary>
        /// Stop acquiring time
        /// </summary>
        public static void Stop()
        {
            if (checkThePortsTimer != null)
            {
                checkThePortsTimer.Stop();
            }

            if (timeKeeper != null)
            {
                // A busy worker is only asked to cancel; its completion handler clears
                // gpsConnected later. If there is no running worker, the flag is cleared here.
                if (timeKeeper.IsBusy)
                {
                    timeKeeper.CancelAsync();
                }
                else
                {
                    gpsConnected = false;
                }
            }
            else
            {
                gpsConnected = false;
            }
        }

        /// <summary>
        /// Background thread do work event handler that will listen to GPS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void timeKeeper_DoWork(object sender, DoWorkEventArgs e)
        {
            SerialPort serialPort = new SerialPort();
            serialPort.BaudRate = 4800;
            serialPort.Parity = Parity.None;
            serialPort.StopBits = StopBits.One;
            serialPort.Handshake = Handshake.None;

            bool gpsFound = false;

            if (gpsCOMPort == string.Empty)
            {
                // Step 1 - get the list of serial ports available and open them

                List<String> serialPorts = new List<string>();
                String[] portNames = SerialPort.GetPortNames();
                foreach (String portName in portNames)
                {
                    try
                    {
                        // A port that cannot be opened and closed is left out of probing; failures
                        // are ignored silently.
                        serialPort.PortName = portName;
                        serialPort.Open();
                        serialPort.Close();
                        serialPorts.Add(portName);
                    }
                    catch(Exception)
                    {
                    }
                }

                // Finding no openable port ends the run with its own reason, separate from ports
                // that open but show no GPS.
                if (serialPorts.Count == 0)
                {
                    // Error: No Serial Port available
                    e.Result = TimeKeeperStoppedReason.NO_SERIAL_PORT_AVAILABLE;
                    return;
                }

                // Step 2 - see which of the serial ports has GPS input

                foreach (String serial in serialPorts)
                {
                    serialPort.PortName = serial;
                    serialPort.Open();

                    // keep collecting 2 seconds of data, if it finds a good clue then we have a GPS port

                    TimeSpan gpsTotalListeningTime = TimeSpan.FromSeconds(2);

                    DateTime currentTime = DateTime.Now;

                    // Buffer to hold the incoming GPS data
                    byte[] gpsData = new byte[1024];

                    // Current pointer to data that will be put in the gpsBuffer
                    int index = 0;

                    // Each port is sampled for two seconds of wall-clock time. This loop keeps
                    // polling without sleeping.
                    while ((DateTime.Now - currentTime) < gpsTotalListeningTime)
                    {
                        int bytesToRead = serialPort.BytesToRead;
                        if (bytesToRead > 0)
                        {
                            // Read in the data
                            int bytesRead = serialPort.Read(gpsData, index, 1024 - index);
                            index += bytesRead;

                            // Put the string together
                            String stringValue = Encoding.ASCII.GetString(gpsData);

                            // Search for a clue that this serial port has valid GPS data coming in
                            if(stringValue.Contains("\r\n") && stringValue.Contains("GGA"))
                            {
                                gpsFound = true;
                                break;
                            }
                        }
                    }

                    if (gpsFound)
                    {
                        // On a match the port stays open and is handed to the read loop in Step 3.
                        break;
                    }
                    else
                    {
                        serialPort.Close();
                    }
                }
            }
            else
            {
                // Use the COM port the user selected
                serialPort.PortName = gpsCOMPort;
                try
                {
                    // A port the user names is trusted without probing, so gpsFound is set as soon
                    // as it opens.
                    serialPort.Open();
                    gpsFound = true;
                }
                catch (Exception)
                {
                    // Error: port is already being used by someone
                    e.Result = TimeKeeperStoppedReason.SERIAL_PORT_OPEN;
                    return;
                }
            }

            // Step 3 - go into a loop and keep checking the port for GPS data

            if (gpsFound)
            {
                // The cancel flag is copied into e.Cancel, so a cancelled run reports Cancelled
                // and RunWorkerCompleted skips the stop event and any restart.
                e.Cancel = ((BackgroundWorker)sender).CancellationPending;

                // Buffer to hold the incoming GPS data
                int index = 0;
                byte[] gpsData = new byte[1024];

                // Keep reading GPS data until the time keeper is stopped
                while (!e.Cancel)
                {
                    if (serialPort.BytesToRead > 0)
                    {
                        // Read gps data and add it to the buffer
                        int bytesRead = serialPort.Read(gpsData, index, 1024 - index);
                        ProcessGpsData(gpsData, ref index, bytesRead);
                    }

                    // Check for cancel status
                    e.Cancel = ((BackgroundWorker)sender).CancellationPending;
                    // Sleeping between polls keeps this loop from spinning while no bytes are
                    // waiting.
                    Thread.Sleep(100);
                }
            }
            else
            {
                // Error: no gps found
                e.Result = TimeKeeperStoppedReason.NO_GPS_FOUND;
            }

            // Close the serial port
            if (serialPort.IsOpen)
            {
                serialPort.Close();
            }

            // Every error path above sets Result before returning, so only a run that really ended
            // normally reaches this default.
            if (e.Result == null)
            {
                // No error condition flagged - so there wasn't an error
                e.Result = TimeKeeperStoppedReason.NORMAL;
            }
        }

        /// <summary>
        /// Handles the bytesRead bytes just read into gpsData at index. Once a whole GGA sentence is
        /// in the buffer, the time difference and the location are taken from it and the buffer is
        /// emptied; otherwise the bytes are kept and index moves past them.
        /// </summary>
        internal static void ProcessGpsData(byte[] gpsData, ref int index, int bytesRead)
        {
            // Transform the binary data to strings 
            // Reason why we use ASCII encoding is because that's the type of data 
            // the GPS's output protocol NMEA speaks
            String stringValue = Encoding.ASCII.GetString(gpsData);

            // Check for a valid GPGGA sentence

            int gpggaPosition = stringValue.IndexOf("GGA");
            int lastNewLine = stringValue.LastIndexOf("\r\n");

            // A sentence is handled only once a line break follows the GGA tag, so the
            // fields after it have arrived. Without this check the field lookups below
            // could run on a half-received sentence.
            if (gpggaPosition >= 0 && lastNewLine > gpggaPosition)
            {
                // We've found a valid GPS so reset index and clear the buffer
                index = 0;
                // The buffer is zeroed because the whole 1024 bytes are decoded each
                // pass, and stale bytes would otherwise show up as old sentences.
                Array.Clear(gpsData, 0, gpsData.Length);

                // That means that we may have valid GPS data
                string[] gpsFields = stringValue.Split(',');

                // Clear variables
                int fieldIndex = -1;

                // Find the right GPS sentence in the stream (GPGGA?)
                while ((!gpsFields[++fieldIndex].Contains("GGA"))) { }

                // Get the Time Field
                String time = gpsFields[++fieldIndex];
                // The time field is hhmmss, or hhmmss.ss with fractional seconds, which are
                // dropped.
                if (time.Length >= 6)
                {
                    // Build a date object that represents GPS time

                    int satellites = Convert.ToInt32(gpsFields[fieldIndex + 5]);

                    if (satellites > 0)
                    {
                        // Hour
                        int hours = Convert.ToInt32(time.Substring(0, 2));

                        // Minute
                        int minutes = Convert.ToInt32(time.Substring(2, 2));

                        // Second
                        int seconds = Convert.ToInt32(time.Substring(4, 2));

                        // Calculate the time difference in GPS and local time
                        CalculateTimeDifference(hours, minutes, seconds);

                        // Get the latitude
                        string latitudeString = gpsFields[fieldIndex + 1];

                        // Latitude arrives as ddmm.mmmm. For example, 4807.038 gives
                        // 48 degrees plus 7.038/60, which is 48.1173.
                        int latitudeDeg = Convert.ToInt32(latitudeString.Substring(0, 2));

                        latitudeString = latitudeString.Substring(2, latitudeString.Length - 2);

                        double latitudeMinutes = Convert.ToDouble(latitudeString, CultureInfo.InvariantCulture);

                        double latitude = latitudeDeg + (latitudeMinutes / 60);

                        if (gpsFields[fieldIndex + 2] == "S")
                        {
                            latitude *= -1;
                        }

                        string longitudeString = gpsFields[fieldIndex + 3];

                        // Longitude uses three degree digits (dddmm.mmmm). For
                        // example, 01131.000 gives 11 degrees plus 31/60, which is
                        // 11.5167.
                        int longitudeDeg = Convert.ToInt32(longitudeString.Substring(0, 3));

                        longitudeString = longitudeString.Substring(3, longitudeString.Length - 3);

                        double longitudeMinutes = Convert.ToDouble(longitudeString, CultureInfo.InvariantCulture);

                        double longitude = longitudeDeg + (longitudeMinutes / 60);

                        if (gpsFields[fieldIndex + 4] == "W")
                        {
                            longitude *= -1;
                        }

                        // Update GPS location object
                        if (location != null)
                        {
                            // The stored location changes when latitude or longitude
                            // differs from the stored values.
                            if (location.latitude.Value != latitude ||
                                location.longitude.Value != longitude)
                            {
                                // Update the location
                                location.latitude.Value = latitude;
                                location.longitude.Value = longitude;
                            }
                        }
                        else
                        {
                            location = new GeographicalLocation(latitude, longitude);
                        }
                    }
                }
            }
            else
            {
                // No valid GPS, probably a bad stream - so let's see if we can
                // find a valid packet in the stream

                // Increment the index
                index += bytesRead;

                // Some streams don't have the necessary build up sequence
                // reset stream if buffer is 1024 bytes (or hit the size of the buffer)
                if (index >= gpsData.Length)
                {
                    // We have a stream that doesn't have a build up sequence so reset
                    // the buffer and get new data
                    index = 0;
                    // When a full buffer holds no complete sentence, it is dropped so
                    // the next read has room.
                    Array.Clear(gpsData, 0, gpsData.Length);
                }
            }
        }

        /// <summary>
        /// Calculate the difference in GPS and loacl time
        /// </summary>
        /// <param name="hour"></param>
        /// <param name="minute"></param>
        /// <param name="second"></param>
        public static void CalculateTimeDifference(int hour, int minute, int second)
        {
            // While an external source is driving the clock, GPS fixes neither change the time
            // difference nor refresh the connection timeout.
            if (!syncedToExternalSource)
            {
                gpsUpdateTimer.Change(Timeout.Infinite, Timeout.Infinite);

                // Get the current date and time in UTC which is what we compare to
                DateTime currentDateTime = DateTime.UtcNow;

                // Build a date time container to hold the GPS time
                DateTime gpsDateTime = new DateTime(currentDateTime.Year,
                    currentDateTime.Month, currentDateTime.Day, hour, minute, second, DateTimeKind.Utc);

                // Record the time difference
                timeDifference = currentDateTime - gpsDateTime;

                // Check to make sure that time difference belongs to current hours only (not yesterday or tomorrow)
                if (timeDifference < TimeSpan.FromHours(-20))
                {
                    // Only a day-boundary wrap can produce a gap over 20 hours, so 24 hours is
                    // added to or taken from the GPS date rather than treating the gap as real
                    // drift.
                    gpsDateTime = gpsDateTime.Subtract(TimeSpan.FromHours(24));
                    timeDifference = currentDateTime - gpsDateTime;
                }
                else if (timeDifference > TimeSpan.FromHours(20))
                {
                    gpsDateTime = gpsDateTime.Add(TimeSpan.FromHours(24));
                    timeDifference = currentDateTime - gpsDateTime;
                }

                // Set GPS State
                gpsConnected = true;

                // Set GPS update timeout timer
                // If we don't receive a GPS signal in 10 seconds
                // set the GPS connected property to false
                // Restarting the timer on each fix means gpsConnected only drops after 10 seconds
                // with no accepted sentence.
                gpsUpdateTimer.Change(10000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// GPS Update Timer Tick Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void gpsUpdateTimer_Tick(object sender, EventArgs e)
        {
            // If we reached this code, then GPS has timed out
            gpsConnected = false;
        }

        /// <summary>
        /// Synchronize the local time with an external device time
        /// Currently being used by simulator to sync the local time with
        /// the physical receivers time
        /// </summary>
        /// <param name="extDateTime">External Date/Time</param>
        public static void SynchronizeToExternalSource(DateTime extDateTime)
        {
            // stop current sync timer
            syncUpdateTimer.Stop();

            // Get current pc time
            DateTime current = DateTime.Now;

            // Get the time difference between the current and the external time
            timeDifference = current - extDateTime;

            // External timer syncronized
            syncedToExternalSource = true;

            // Set timeout for 1 minute
            syncUpdateTimer.Interval = 60000;
            // The handler is removed and added again so repeated calls never stack handlers. Each
            // call restarts the one-minute window, after which GPS fixes take over again.
            syncUpdateTimer.Tick -= new EventHandler(syncUpdateTimer_Tick);
            syncUpdateTimer.Tick += new EventHandler(syncUpdateTimer_Tick);
            syncUpdateTimer.Start();
        }

        /// <summary>
        /// Sync update timer tick event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void syncUpdateTimer_Tick(object sender, EventArgs e)
        {
            // Stop the sync
            syncedToExternalSource = false;
        }

        /// <summary>
        /// Background thread completed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void timeKeeper_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Check to see if we were canceled or failed; Result can't be read after a failure
            if (!e.Cancelled && e.Error == null)
            {
                // Check to see if we have a valid event handler
                if (TimeKeeperStopped != null)
                {
                    // Raise the event so the program knows that the time keeper stopped
                    TimeKeeperStoppedEventArgs keepGoingEventArgs = new TimeKeeperStoppedEventArgs();
                    // Subscribers receive the current keepTrying value and may change it. The
                    // value left on the event decides whether the worker restarts right away.
                    keepGoingEventArgs.KeepTrying = keepTrying;
                    keepGoingEventArgs.Reason = (TimeKeeperStoppedReason)e.Result;

                    // Subscribers run with a null sender because this class is static.
                    TimeKeeperStopped(null, keepGoingEventArgs);

                    // Use the current setting: keep trying?
                    if (keepGoingEventArgs.KeepTrying)
                    {
                        // Restart the time keeper
                        StartTimekeeperThread();
                    }
                }
                // Check to see if there were something from the event
                else if (e.Result != null)
                {
                    // Check result
                    switch ((TimeKeeperStoppedReason)e.Result)
                    {
                        // There was no GPS found so try the COM ports again later
                        case TimeKeeperStoppedReason.NO_GPS_FOUND:
                            if (keepTrying)
                            {
                                // Without subscribers, NO_GPS_FOUND waits for the 10-second ports
                                // timer instead of restarting at once.
                                checkThePortsTimer.Start();
                            }
                            break;

                        // No serial port was available
                        case TimeKeeperStoppedReason.NO_SERIAL_PORT_AVAILABLE:
                            // Inform user about the problem of serial port not being available
                            System.Windows.Forms.MessageBox.Show(
                                "All serial ports are in use or not available.\r\n" +
                                "Check to see if other application are using them and restart SignalTrack",
                                "GPS Serial Port Error", System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Error);
                            break;

                        // The serial port was busy
                        case TimeKeeperStoppedReason.SERIAL_PORT_OPEN:
                            // Serial port busy
                            System.Windows.Forms.MessageBox.Show(
                                "GPS serial Port is in use or not available.\r\n" +
                                "Check to see if another application is using it and restart application",
                                "GPS Serial Port Error", System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Error);
                            break;
                    }
                }
            }

            // Dispose the backgound worker
            ((BackgroundWorker)sender).Dispose();

            // Every completion, including a cancelled one, clears the connection flag and the
            // offset, so Now falls back to local time.
            gpsConnected = false;
            timeDifference = TimeSpan.FromSeconds(0);
        }
        #endregion
    }
}
