/*
 * Event data that hands one client's BackgroundWorkerData to the connect and disconnect handlers.
 */
using System;

namespace Galtebex.NetworkMonitoring
{
    public class NetworkMonitorEventArgs : EventArgs
    {
        private BackgroundWorkerData bwData;
        public BackgroundWorkerData BWData { get { return bwData; } set { bwData = value; } }

        public NetworkMonitorEventArgs(BackgroundWorkerData bwd)
        {
            bwData = bwd;
        }

    }
}
