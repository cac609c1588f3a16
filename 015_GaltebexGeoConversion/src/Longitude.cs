using System;

namespace Galtebex.GeoConversion
{
    /// <summary>
    /// Longitude in signed decimal degrees, east positive.
    /// </summary>
    [Serializable]
    public class Longitude : Angle
    {
        public enum LongDir { EAST, WEST, West = WEST, west = WEST };

        public LongDir Direction
        {
            get { return Value < 0 ? LongDir.WEST : LongDir.EAST; }
        }

        public Longitude(double deg) : base(deg) { }

        /// <summary>
        /// A size in degrees and its hemisphere; WEST gives a negative Value.
        /// </summary>
        public Longitude(LongDir dir, double deg) : base(dir == LongDir.WEST ? -Math.Abs(deg) : Math.Abs(deg)) { }

        public Longitude(string deg) : base(deg) { }
    }
}
