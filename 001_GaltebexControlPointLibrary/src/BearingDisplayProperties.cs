using System.Drawing;
using Galtebex.GeoConversion;
namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Struct for bearing display properties that are used by the Bearing class.
    /// </summary>
    public struct BearingDisplayProperties
    {
        /// <summary>
        /// Denotes the region of the screen where display properties will be displayed.
        /// This region includes the region between the startLocation and endLocation.
        /// </summary>
        public Region dispRegion;
        /// <summary>
        /// Point in which display properties are to begin.
        /// </summary>
        public Point startPt;
        /// <summary>
        /// Point in which display properties end.
        /// </summary>
        public Point endPt;
        /// <summary>
        /// Width of the display bearing "line" in pixels.
        /// </summary>
        public int lineWidth;
        /// <summary>
        /// Color of bearing "line".
        /// </summary>
        public Color color;
        /// <summary>
        /// Denotes of the struct hold valid display properties.
        /// </summary>
        public bool valid;

        /// <summary>
        /// Location of the starting bearing point.
        /// </summary>
        public GeographicalLocation startLocation;
        /// <summary>
        /// Location of the ending bearing point.
        /// </summary>
        public GeographicalLocation endLocation;

    }
}
