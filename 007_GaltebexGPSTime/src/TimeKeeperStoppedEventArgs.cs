using System;

namespace Galtebex.GPSTime
{
    /// <summary>
	/// TimeKeeperStopped Event arguments
	/// </summary>
	public class TimeKeeperStoppedEventArgs : EventArgs
	{
        #region Properties

        // Reason for time keeper stopping
        public GPSTimeSynchronizer.TimeKeeperStoppedReason Reason { get; set; }

        // Keep trying setting
        public bool KeepTrying { get; set; }

        #endregion
    }
}
