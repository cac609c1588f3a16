namespace Galtebex.DopKML
{
    using System.Collections.Generic;
    using System.Collections;
    /// <summary>
    /// A class that maintains a list of KmlCoordinate objects. The list and the order
    /// of the coordinates maintained in the list are written to an XML format (Kml).
    /// </summary>
    public class KmlCoordinates : IEnumerable
    {
        /// <summary>
        /// The order of insertion is the order written out, which sets the path of a line or the
        /// ring of a polygon.
        /// </summary>
        private List<KmlCoordinate> coordinates;

        /// <summary>
        /// Non-generic enumerator over the shared list. It reads the live list, so changing the
        /// list while enumerating is not detected.
        /// </summary>
        private class CoordinateListEnumerator : IEnumerator
        {
            private List<KmlCoordinate> list;
            private int position = -1;

            public CoordinateListEnumerator(List<KmlCoordinate> coordinates)
            {
                list = coordinates;
            }

            /// <summary>
            /// Moves forward only while a next index exists; on an empty list the first call
            /// returns false.
            /// </summary>
            public bool MoveNext()
            {
                if (position < list.Count - 1)
                {
                    position++;
                    return true;
                }
                return false;
            }

            public void Reset()
            {
                position = -1;
            }

            public object Current
            {
                // Boxes a copy of the coordinate; reading before MoveNext or after the end throws
                // from the list indexer.
                get { return list[position]; }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public KmlCoordinates()
        {
            coordinates = new List<KmlCoordinate>();
        }

        /// <summary>
        /// Adds a coordinate to the end of the list of maintained coordinates.
        /// </summary>
        /// <param name="c">The coordinate that is to be added</param>
        public void AddCoordinate(KmlCoordinate c)
        {
            coordinates.Add(c);
        }

        /// <summary>
        /// Adds a coordinate to the end of the list of maintained coordinates.
        /// </summary>
        /// <param name="lon">The longitude value of the coordinate.</param>
        /// <param name="lat">The latitude value of the coordinate.</param>
        /// <param name="alt">The altitude value of the coordinte.</param>
        public void AddCoordinate(double lon, double lat, double alt)
        {
            coordinates.Add(new KmlCoordinate(lon, lat, alt));
        }

        /// <summary>
        /// Adds a coordinate to the end of the list of maintained coordinates.
        /// </summary>
        /// <param name="lon">The longitude value of the coordinate in degrees.</param>
        /// <param name="lat">The latitude value of the coordinate in degrees.</param>
        /// <remarks>The altitude value of the coordinate will be set to zero.</remarks>
        public void AddCoordinate(double lon, double lat)
        {
            coordinates.Add(new KmlCoordinate(lon, lat));
        }

        /// <summary>
        /// Clears all the coordiantes in the list
        /// </summary>
        public void ClearList()
        {
            coordinates.Clear();
        }

        /// <summary>
        /// Writes the list of coordinates in an xml format to the file specified in the KmlTextWriter
        /// </summary>
        /// <param name="w">A KmlTextWriter object, used as the file stream.</param>
        public void WriteKmlCoordinateString(KmlTextWriter w)
        {
            // <coordinates>
            //   ...x,y,z...
            // </coordinates>
            w.WriteStartElement("coordinates");
            // An empty list still writes an empty coordinates element.
            foreach (KmlCoordinate c in coordinates)
            {
                w.WriteKmlCoordinate(c);
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Yields boxed KmlCoordinate copies, so changes made through the enumerator do not reach
        /// the stored values.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new CoordinateListEnumerator(coordinates);
        }
    }

}
