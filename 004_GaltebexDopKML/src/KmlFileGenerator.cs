using System;
using System.Text;

namespace Galtebex.DopKML
{
    /// <summary>
    /// The abstract class used to generate kml files.
    /// </summary>
    public abstract class KmlFileGenerator : IDisposable
    {
        /// <summary>
        /// Null until WriteKmlStartDocument succeeds. It is closed by WriteKmlEndDocument and held
        /// only for one file at a time.
        /// </summary>
        protected KmlTextWriter writer;
        protected string baseFilename;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileName">The filename of the file to create when the "GenerateKmlFile()" method is called.</param>
        public KmlFileGenerator(string fileName)
        {
            this.baseFilename = fileName;
        }

        /// <summary>
        /// Closes the file stream if one is open.
        /// </summary>
        public void Dispose()
        {
            if (writer != null)
            {
                // Closing an already closed XmlTextWriter does no harm, so Dispose after a
                // finished write is allowed.
                writer.Close();
            }
        }

        /// <summary>
        /// Called to write to the KmlFileGenerator to the filename provided when constructed.
        /// </summary>
        public abstract void GenerateKmlFile();

        /// <summary>
        /// Writes the end xml element and closes the file stream.
        /// </summary>
        protected void WriteKmlEndDocument()
        {
            // WriteEndDocument closes any elements still open, then Flush and Close release the
            // file.
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Used to open the file stream. The filename should be set.
        /// Is called by the GenerateKmlFile method.
        /// </summary>
        /// <returns>Returns true if the file stream opens successfully, otherwise false is returned.</returns>
        protected bool WriteKmlStartDocument()
        {
            // used to write start element of kml string
            try
            {
                // Any failure to open the file, such as a bad path or a file in use, is turned
                // into a false return, and writer keeps its previous value.
                writer = new KmlTextWriter(baseFilename, System.Text.Encoding.UTF8);
            }
            catch
            {
                return false;
            }
            // Writes the XML declaration, then the root element, which callers must close before
            // WriteKmlEndDocument.
            writer.WriteStartDocument();
            writer.WriteStartElement("kml");

            writer.WriteAttributeString("xmlns", "http://www.opengis.net/kml/2.2");

            return true;
        }
    }
}
