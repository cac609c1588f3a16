using System.Collections.Generic;

namespace Galtebex.DopKML
{
    /// <summary>
    /// Class representing a kml polygon. The polygon may contain holes or kml inner boundaries.
    /// </summary>
    public class KmlPolygon : KmlSimplePolygon
	{
        /// <summary>
        /// Each entry is one hole, written in the order it was added.
        /// </summary>
        private List<KmlCoordinates> innerBoundaries;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The name of the placemark, will be included in the kml element &lt;name&gt;.</param>
        /// <param name="styleID">The id of the placemark's style, will be included in the kml element &lt;styleUrl&gt;.</param>
        /// <param name="outerBoundary">An array of KmlCoordinates representing the outer boundary of the polygon.</param>
        /// <param name="placeMarkID">The id of the placemark, will be included in the kml element &lt;id&gt;.</param>
        public KmlPolygon(string name, string styleID, KmlCoordinate[] outerBoundary, string placeMarkID)
            : base(name, styleID, outerBoundary, placeMarkID)
        {
            innerBoundaries = new List<KmlCoordinates>();
        }

        /// <summary>
        /// Adds an inner boundary (hole) to the polygon.
        /// </summary>
        /// <param name="innerBoundary">An array of KmlCoordinates representing the inner boundary of the polygon.</param>
        public void AddInnerBoundary(KmlCoordinate[] innerBoundary)
        {
            // Copied into its own list so that each hole keeps its own points.
            KmlCoordinates innerBoundaryCoords = new KmlCoordinates();
            foreach (KmlCoordinate c in innerBoundary)
            {
                innerBoundaryCoords.AddCoordinate(c);
            }
            innerBoundaries.Add(innerBoundaryCoords);
            changeStatus = Status.changed;
        }
        
        /// <summary>
        /// Removes all the inner boundaries (holes), leaving just the outer boundary of the polygon.
        /// </summary>
        public void RemoveInnerBoundaries()
        {
            innerBoundaries.Clear();
            changeStatus = Status.changed;
        }

        public override void WriteKmlString(KmlTextWriter w)
        {
            WriteStartPlacemark(w);
            w.WriteStartElement("Polygon");
            WriteParameters(w);
            WriteOuterBoundary(w);
            // inner boundaries
            foreach (KmlCoordinates ib in innerBoundaries)
            {
                w.WriteStartElement("innerBoundaryIs");
                w.WriteStartElement("LinearRing");
                ib.WriteKmlCoordinateString(w);
                w.WriteEndElement();    // LinearRing
                w.WriteEndElement();    // innerBoundaryIs                
            }
            w.WriteEndElement();  // Polygon
            WriteEndPlacemark(w);
        }
	}
}
