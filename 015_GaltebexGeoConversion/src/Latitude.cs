using System;

namespace Galtebex.GeoConversion
{
    /// <summary>
    /// Latitude in signed decimal degrees, north positive.
    /// </summary>
    [Serializable]
    public class Latitude : Angle
    {
        public enum LatDir { NORTH, SOUTH, South = SOUTH, south = SOUTH };

        public LatDir Direction
        {
            get { return Value < 0 ? LatDir.SOUTH : LatDir.NORTH; }
        }

        public Latitude(double deg) : base(deg) { }

        /// <summary>
        /// A size in degrees and its hemisphere; SOUTH gives a negative Value.
        /// </summary>
        public Latitude(LatDir dir, double deg) : base(dir == LatDir.SOUTH ? -Math.Abs(deg) : Math.Abs(deg)) { }

        public Latitude(string deg) : base(deg) { }
    }
}
