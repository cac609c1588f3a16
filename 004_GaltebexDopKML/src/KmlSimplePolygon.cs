namespace Galtebex.DopKML
{
    /// <summary>
    /// Class representig a polygon without any holes, defined by and outer boundary.
    /// </summary>
	public class KmlSimplePolygon : KmlLine
	{
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The name of the placemark, will be included in xml element &lt;name&gt;.</param>
        /// <param name="styleID">The id of the placemark's style, will be included in xml element &lt;styleUrl&gt;.</param>
        /// <param name="outerBoundary">An array of Kml coordinates representing the outer boundary of the polygon.</param>
        /// <param name="placemarkID">The id of the plackmark, will be included in the xml element &lt;id&gt;.</param>
        public KmlSimplePolygon(string name, string styleID, KmlCoordinate[] outerBoundary, string placemarkID)
            : base(name, styleID, placemarkID)
        {
            // The points are copied one by one, so later changes to the caller's array are not
            // seen. The ring is written as given; nothing closes it by repeating the first point.
            foreach (KmlCoordinate c in outerBoundary)
            {
                coordinates.AddCoordinate(c);
            }
        }

        public override void WriteKmlString(KmlTextWriter w)
        {
            WriteStartPlacemark(w);
            w.WriteStartElement("Polygon");
            WriteParameters(w);
            // Replaces LineString with a Polygon that holds a single outer ring.
            WriteOuterBoundary(w);
            w.WriteEndElement();  // Polygon
            WriteEndPlacemark(w);
        }

        /// <summary>
        /// Ring points are written in stored order with no closing or orientation check.
        /// </summary>
        protected void WriteOuterBoundary(KmlTextWriter w)
        {
            // Creates:
            // <outerBoundaryIs>
            //  <LinearRing>....
            w.WriteStartElement("outerBoundaryIs");
            w.WriteStartElement("LinearRing");
            coordinates.WriteKmlCoordinateString(w);
            // end linearring,outerboundaryis
            w.WriteEndElement();
            w.WriteEndElement();
        }

        /// <summary>
        /// Changes the outer boundary of the polygon.
        /// </summary>
        /// <param name="newOuterBoundary">An array of Kml coordinates representing the outer boundary of the polygon.</param>
        /// <remarks>
        /// The coordinates are assumed to be ordered counter-clockwise, and verticies of the polygon.
        /// </remarks>
        public void ChangeOuterBoundary(KmlCoordinate[] newOuterBoundary)
        {
            coordinates.ClearList();
            // An empty array leaves the polygon with an empty ring but still marks it changed.
            foreach (KmlCoordinate c in newOuterBoundary)
            {
                coordinates.AddCoordinate(c);
            }
            changeStatus = Status.changed;
        }
    }
}
