using System;
using System.Collections.Generic;

using Galtebex.GeoConversion;
using Galtebex.GPSTime;

namespace Galtebex.ControlPointLibrary
{
    public struct RadioModemSiteData
    {
        public int timeSlot;
        public List<SiteSingleBearingData> data;

        public RadioModemSiteData(int t)
        {
            timeSlot = t;
            data = new List<SiteSingleBearingData>();
        }
    }

    public struct SiteSingleBearingData
    {
        public GeographicalLocation location;
        public int bearing;
        public int sMeter;
        public int heading;
        public int remoteID;
        // Frequency in Hz
        public int frequency;

        /// <summary>
        /// The argument f is in MHz, while the stored frequency field is in Hz.
        /// </summary>
        public SiteSingleBearingData(GeographicalLocation loc, int b, int s, int h, int n, double f)
        {
            location = loc;
            bearing = b;
            sMeter = s;
            heading = h;
            remoteID = n;
            // MHz input is stored as whole Hz, rounded half away from zero; 146.5205 MHz gives
            // 146520500.
            frequency = (int)Math.Round(f * 1e6, MidpointRounding.AwayFromZero);
        }
    }

    public struct SpecialDrawParms
    {
        public List<Bearing> bearingList;
        public PositionEstimate estimate;
        public bool valid;

        private SpecialDrawParms(List<Bearing> b, PositionEstimate e)
        {
            bearingList = b;
            estimate = e;
            valid = false;
        }
    }

    /// <summary>
    /// The bearing owns Display.dispRegion and releases it in Dispose; the finalizer also calls
    /// Dispose, so a second call must stay harmless.
    /// </summary>
    public class Bearing : IDisposable
    {
        // The bearing value is in degrees
        public int Value;
        // The time the bearing was recevied.  Set to DateTime.Now by the derived
        // classes when the bearing is received.
        public DateTime time;
        // True if the bearing is displayed on the map
        public bool Displayed;
        // The display properties when this is a displayed bearing
        public BearingDisplayProperties Display;
        // Indicates the signal strength of this bearing
        public int SMeterReading;
        // Indicates how accuralty the site thinks the bearing is
        public double stdDev;

        /// <summary>
        /// Age is measured against GPSTimeSynchronizer.Now, so time should come from the same clock
        /// or the age will be skewed.
        /// </summary>
        public System.TimeSpan BearingAge
        {
            get { return GPSTimeSynchronizer.Now - time; }
        }

        public Bearing()
        {
            Value = 0;
            Displayed = false;
            Display.lineWidth = 3;
        }

        public Bearing(Bearing b)
        {
            // The copy constructor does not copy Display beyond lineWidth, so the copy starts with
            // no display region of its own.
            Display.lineWidth = 3;
            time = b.time;
            SMeterReading = b.SMeterReading;
            Displayed = b.Displayed;
            Value = b.Value;
            stdDev = b.stdDev;
        }

        public virtual void Dispose()
        {
            if (Display.dispRegion != null)
                Display.dispRegion.Dispose();
            // Suppressing finalization after an explicit Dispose keeps the finalizer from running
            // Dispose a second time.
            GC.SuppressFinalize(this);
        }

        ~Bearing()
        {
            Dispose();
        }
    }
}
