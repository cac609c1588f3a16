/*
 * Small types passed with site events: a bearing update value, and event arguments carrying either
 * a Bearing or a site status.
 */
using System;

namespace Galtebex.ControlPointLibrary
{
    public struct BearingUpdate
    {
        public int bearing;
        public int sMeter;
        public DateTime bearingTime;

        public BearingUpdate(int b, int s, DateTime bTime)
        {
            bearing = b;
            sMeter = s;
            bearingTime = bTime;
        }

        /// <summary>
        /// Without a time, bearingTime is set to DateTime.MinValue.
        /// </summary>
        public BearingUpdate(int b, int s)
        {
            bearing = b;
            sMeter = s;
            bearingTime = DateTime.MinValue;
        }
    }

    public class BearingEvtArgs : EventArgs
    {
        public Bearing bearing;
        public BearingEvtArgs(Bearing b)
        {
            this.bearing = b;
        }
    }

    public class SiteStatusEventArgs : EventArgs
    {
        public Site.SiteStatus status;
        public SiteStatusEventArgs(Site.SiteStatus s)
        {
            this.status = s;
        }
    }
}
