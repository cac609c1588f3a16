namespace Galtebex.DopKML
{
    /// <summary>
    /// A class representing a linestring element in kml.
    /// </summary>
	public class KmlLine : KmlPlacemark
	{
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The name of the placemark, will be included in xml element &lt;name&gt;.</param>
        /// <param name="styleID">The id of the placemark's line style, will be included in xml element &lt;styleUrl&gt;.</param>
        /// <param name="placeMarkID">The id of the placemark, will be included in the xml element &lt;id&gt;.</param>
        public KmlLine(string name, string styleID, string placeMarkID)
            : base(name, styleID, placeMarkID)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The name of the placemark, will be included in xml element &lt;name&gt;.</param>
        /// <param name="styleID">The id of the placemark's line style, will be included in xml element &lt;styleUrl&gt;.</param>
        /// <param name="lonStart">The longitude value of the beginning of the line.</param>
        /// <param name="latStart">The latitude value of the beginning of the line.</param>
        /// <param name="lonEnd">The longitude value of the end of the line.</param>
        /// <param name="latEnd">The latitude value of the end of the line.</param>
        /// <param name="placeMarkID">The id of the plackmark, will be included in the xml element &lt;id&gt;.</param>
        /// <remarks>
        /// The coordinates are assumed to have an altitude of zero.
        /// </remarks>
        public KmlLine(string name, string styleID, double lonStart, double latStart, double lonEnd, double latEnd, string placeMarkID)
            : base(name, styleID, placeMarkID)
        {
            // Both ends get altitude 0.
            coordinates.AddCoordinate(lonStart, latStart);
            coordinates.AddCoordinate(lonEnd, latEnd);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The name of the placemark, will be included in xml element &lt;name&gt;.</param>
        /// <param name="styleID">The id of the placemark's line style, will be included in xml element &lt;styleUrl&gt;.</param>
        /// <param name="start">The coordinates position of the start of the line.</param>
        /// <param name="end">The coordinates position of the end of the line.</param>
        /// <param name="placemarkID">The id of the plackmark, will be included in the xml element &lt;id&gt;.</param>
        public KmlLine(string name, string styleID, KmlCoordinate start, KmlCoordinate end, string placemarkID)
            : base(name, styleID, placemarkID)
        {
            coordinates.AddCoordinate(start);
            coordinates.AddCoordinate(end);
        }
        
        /// <summary>
        /// Change the coordinates of the beginning and end of a line.
        /// </summary>
        /// <param name="lonStart">The longitude position of the beginning of the line.</param>
        /// <param name="latStart">The latitude position of the beginning of the line.</param>
        /// <param name="lonEnd">The longitude position of the end of the line.</param>
        /// <param name="latEnd">The latitude position of the end of the line.</param>
        /// <remarks>
        /// The coordinates are assigned an altitude value of zero.
        /// </remarks>
        public void ChangeCoordinates(double lonStart, double latStart, double lonEnd, double latEnd)
		{
            // Clears first so the line always has exactly these two points, then marks it changed
            // for the update file.
            coordinates.ClearList();
			coordinates.AddCoordinate(lonStart, latStart);
			coordinates.AddCoordinate(lonEnd, latEnd);
			changeStatus = Status.changed;				
		}

        /// <summary>
        /// Change the coordinates of the beginning and end of a line.
        /// </summary>
        /// <param name="start">The coordinate position of the beginning of the line.</param>
        /// <param name="end">The coordinate position of the end of the line.</param>
        public void ChangeCoordinates(KmlCoordinate start, KmlCoordinate end)
        {
            coordinates.ClearList();
            coordinates.AddCoordinate(start);
            coordinates.AddCoordinate(end);
            changeStatus = Status.changed;
        }

        public override void WriteKmlString(KmlTextWriter w)
		{
            WriteStartPlacemark(w);
			w.WriteStartElement("LineString");
            // Parameters are written before coordinates, inside the geometry element.
            WriteParameters(w);
            coordinates.WriteKmlCoordinateString(w);
            w.WriteEndElement();  // LineString
            WriteEndPlacemark(w);
        }

        /// <summary>
        /// Shared by lines and polygons, so the public fields below apply to both. Changing them
        /// does not alter changeStatus.
        /// </summary>
        protected void WriteParameters(KmlTextWriter w)
        {
            w.WriteBoolElement("extrude", extrude);
            w.WriteBoolElement("tessellate", tessellate);
            w.WriteElementString("altitudeMode", altitudeMode.ToString());			
        }

        /// <summary>
        /// Defaults to clampToGround, the first enum member; extrude defaults to false and
        /// tessellate to true.
        /// </summary>
        public AltitudeMode altitudeMode;
        public bool extrude;
        public bool tessellate = true;

	}
}
