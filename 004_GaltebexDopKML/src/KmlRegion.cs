namespace Galtebex.DopKML
{
    /// <summary>
    /// Represents a kml element &lt;Region&gt;, which provides a condition for the display
    /// of a kml feature through the use of a &lt;Lod&gt; (Level of Detail) tag.
    /// </summary>
	public class KmlRegion : KmlBaseClass
	{
		/// <summary>
		/// Bounds are written as north/south/east/west with no check that max is at least min.
		/// </summary>
		double maxLatitude;
		double minLatitude;
		double maxLongitude;
		double minLongitude;
		int minLodExtent;
		int maxLodExtent;
		/// <summary>
		/// Defaults: minLodPixels is 256 and maxLodPixels is -1; extents and altitudes are 0 and
		/// the altitude mode is clampToGround. No member changes these defaults.
		/// </summary>
		int minLodPixels = 256;
		int maxLodPixels = -1;
		KmlBaseClass.AltitudeMode altitudeMode;
		double maxAltitude;
		double minAltitude;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="maxLat">The maximum latitude of the region.</param>
        /// <param name="minLat">The minimum latitude of the region.</param>
        /// <param name="maxLon">The maximum longitude of the region.</param>
        /// <param name="minLon">The minimum longitude of the region.</param>
        /// <remarks>
        /// Will not include an id tag in the xml kml generated file.
        /// </remarks>
		public KmlRegion(double maxLat, double minLat, double maxLon, double minLon) : base(string.Empty)
		{
			maxLatitude = maxLat;
			minLatitude = minLat;
			maxLongitude = maxLon;
			minLongitude = minLon;
		}

        /// <summary>
        /// Constructur
        /// </summary>
        /// <param name="maxLat">The maximum latitude of the region.</param>
        /// <param name="minLat">The minimum latitude of the region.</param>
        /// <param name="maxLon">The maximum longitude of the region.</param>
        /// <param name="minLon">The minimum longitude of the region.</param>
        /// <param name="regionId">The id of the region, will be included in the id tag of kml file generated.</param>
         public KmlRegion(double maxLat, double minLat, double maxLon, double minLon, string regionId)
            : base(regionId)
		{
			maxLatitude = maxLat;
			minLatitude = minLat;
			maxLongitude = maxLon;
			minLongitude = minLon;
		}

        /// <summary>
        /// Constructor - creates the largest possible region as it defaults to -90, 90 for lat and -180, 180 for long.
        /// </summary>
        /// <param name="regionID">The id of the region, will be included in the id tag of kml file generated.</param>
        public KmlRegion(string regionID)
            : base(regionID)
        {
            maxLatitude = 90;
            minLatitude = -90;
            maxLongitude = 180;
            minLongitude = -180;
        }

        /// <summary>
        /// Constructor - creates the largest possible region as per: -90, 90 for lat and -180, 180 for long.
        /// </summary>
        public KmlRegion() : base(string.Empty)
        {
            maxLatitude = 90;
            minLatitude = -90;
            maxLongitude = 180;
            minLongitude = -180;
        }

        public override void WriteKmlString(KmlTextWriter w)
        {
            w.WriteStartElement("Region");
            // An empty id leaves out the id attribute, in the same way as placemarks.
            if (Id != string.Empty)
            {
                w.WriteAttributeString("id", Id);
            }
            w.WriteStartElement("LatLonAltBox");
            // Bounds and altitudes are written with the invariant culture, so the decimal
            // separator is always a point.
            w.WriteElementString("altitudeMode", altitudeMode.ToString());
            w.WriteElementString("minAltitude", minAltitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("maxAltitude", maxAltitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("north", maxLatitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("south", minLatitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("east", maxLongitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("west", minLongitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteEndElement();	// LatLonAltBox
            w.WriteStartElement("Lod");
            w.WriteElementString("minLodPixels", minLodPixels.ToString());
            w.WriteElementString("maxLodPixels", maxLodPixels.ToString());
            w.WriteElementString("minLodExtent", minLodExtent.ToString());
            w.WriteElementString("maxLodExtent", maxLodExtent.ToString());
            w.WriteEndElement();	// Lod
            w.WriteEndElement();	// Region
        }

        /// <summary>
        /// Calculate a lat long aligned bounding box which contains the supplied coordinates.
        /// </summary>
        /// <param name="coords">An array of coordinates.</param>
        /// <remarks>
        /// This function requires at least 2 coordinates to be in the array, or the KmlRegion
        /// will keep its current values.
        /// </remarks>
        public void CalculateRegion(KmlCoordinate[] coords)
        {
            // Fewer than two coordinates leave the current bounds untouched; for a new default
            // region that means the whole globe.
            if (coords.Length > 1)
            {
                // The running max starts at the low limit and the running min at the high limit,
                // so the first point sets both.
                double maxlat = -90.0;
                double minlat = 90.0;
                double maxlon = -180.0;
                double minlon = 180.0;
                foreach (KmlCoordinate c in coords)
                {
                    maxlat = System.Math.Max(maxlat, c.latitude);
                    minlat = System.Math.Min(minlat, c.latitude);
                    maxlon = System.Math.Max(maxlon, c.longitude);
                    minlon = System.Math.Min(minlon, c.longitude);
                }
                // Results are clamped to the valid range. For example, points at lat 10 and 95
                // give north 90 and south 10.
                maxlat = System.Math.Min(90, maxlat);
                maxLatitude = maxlat;
                maxlon = System.Math.Min(180, maxlon);
                maxLongitude = maxlon;
                minlat = System.Math.Max(-90, minlat);
                minLatitude = minlat;
                minlon = System.Math.Max(-180, minlon);
                minLongitude = minlon;
            }
        }
	}
}
