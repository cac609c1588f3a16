namespace Galtebex.DopKML
{
    /// <summary>
    /// This is an enhanced version of the XmlTextWriter supplied in Microsoft's C# .NET Framework.
    /// It has a simpler constructor and supplies methods that allow better writing of boolean values
    /// as well as KmlCoordinate values.
    /// </summary>
    public class KmlTextWriter : System.Xml.XmlTextWriter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="w">TextWriter object which the XML text data is written to.</param>
        public KmlTextWriter(System.IO.TextWriter w)
            : base(w)
        {
            // Two-space indentation with Indented formatting is set the same way in all three
            // constructors; keep them in step so every output file is laid out alike.
            Indentation = 2;
            Formatting = System.Xml.Formatting.Indented;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="filename">Filename where the XML text data will be saved.</param>
        /// <param name="e">Text encoding format.</param>
        public KmlTextWriter(string filename, System.Text.Encoding e)
            : base(filename, e)
        {
            Indentation = 2;
            Formatting = System.Xml.Formatting.Indented;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="w">The stream where the XML text data will be written to.</param>
        /// <param name="e">Text encoding format.</param>
        public KmlTextWriter(System.IO.Stream w, System.Text.Encoding e)
            : base(w, e)
        {
            Indentation = 2;
            Formatting = System.Xml.Formatting.Indented;
        }

        /// <summary>
        /// Writes an XML element tag where the element has a numeric value corresponding
        /// to a boolean value, i.e. &lt;foo&gt;1&lt;/foo&gt; or &lt;bar&gt;0&lt;/bar&gt;
        /// </summary>
        /// <param name="name">Name of the element</param>
        /// <param name="value">Value of the boolean tag, true = 1, false = 0</param>
        public void WriteBoolElement(string name, bool value)
        {
            // Writes out a tag where the value is 1 for true and 0 for false
            if (value)
                WriteElementString(name, "1");
            else
                WriteElementString(name, "0");
        }

        /// <summary>
        /// Writes one coordinate as "lon,lat,alt " with a trailing space, so repeated calls inside
        /// one coordinates element stay space separated. The doubles are converted with the
        /// invariant culture, whatever the current culture is.
        /// </summary>
        public void WriteKmlCoordinate(KmlCoordinate c)
        {
            // For example (12.5, 55.25, 0) becomes "12.5,55.25,0 ". The invariant culture keeps a
            // comma decimal separator from mixing with the field separator.
            WriteValue(c.longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," +
                c.latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," +
                c.altitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + " ");
        }
    }
}
