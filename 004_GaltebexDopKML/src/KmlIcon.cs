namespace Galtebex.DopKML
{
    /// <summary>
    /// Class representing a kml icon. Used as a placemark in google earth.
    /// </summary>
	public class KmlIcon : KmlPlacemark
	{
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">The name of the placemark, will be included in the kml element &lt;name&gt;.</param>
        /// <param name="styleID">The id of the placemark's style, will be included in the kml element &lt;styleUrl&gt;.</param>
        /// <param name="longitude">The longitude of the icon placemark.</param>
        /// <param name="latitude">The latitude of the icon placemark.</param>
        /// <param name="placeMarkID">The id of the placemark, will be included in the kml element &lt;id&gt;.</param>
        public KmlIcon(string name, string styleID, double longitude, double latitude, string placeMarkID)
            : base(name, styleID, placeMarkID)
        {
            // The icon holds one coordinate at altitude zero.
            coordinates.AddCoordinate(longitude, latitude);
        }

        public override void WriteKmlString(KmlTextWriter w)
        {
            WriteStartPlacemark(w);
            // Point gets no extrude or altitudeMode; only the coordinates are written.
            w.WriteStartElement("Point");
            coordinates.WriteKmlCoordinateString(w);
            w.WriteEndElement();  // Point
            WriteEndPlacemark(w);
        }

        /// <summary>
        /// Changes the position of an icon placemark.
        /// </summary>
        /// <param name="lon">The longitude position of the placemark.</param>
        /// <param name="lat">The latitude position of the placemark.</param>
        public void ChangePosition(double lon, double lat)
        {
            // Replaces the single point and marks the icon for the next update file.
            coordinates.ClearList();
            coordinates.AddCoordinate(lon, lat);
            changeStatus = Status.changed;
        }
    }
}
