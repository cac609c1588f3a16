namespace Galtebex.DopKML
{
    /// <summary>
    /// Abasract class derived from KmlBaseClass. This class involves Kml elements
    /// that are usually viewable and click-able objects.
    /// </summary>
	public abstract class KmlPlacemark : KmlBaseClass
	{
		protected string name;
        /// <summary>
        /// Stored without a leading "#"; the "#" is added only when writing styleUrl.
        /// </summary>
        protected string styleID;
        protected KmlCoordinates coordinates;

        /// <summary>
        /// Re-declared abstract, so every placemark type must write its own geometry between
        /// WriteStartPlacemark and WriteEndPlacemark.
        /// </summary>
        public abstract override void WriteKmlString(KmlTextWriter w);

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The name of the placemark, will be included with the xml element &lt;name&gt;.</param>
        /// <param name="styleID">The id of the KmlStyle that should be used with the place mark, </param>
        /// <param name="placeMarkId">The id of the placemark, will be included with the xml element &lt;id&gt;.</param>
        public KmlPlacemark(string name, string styleID, string placeMarkId)
            : base(placeMarkId)
		{
            coordinates = new KmlCoordinates();
            this.name = name;
            this.styleID = styleID;
        }

        /// <summary>
        /// Writes the start xml placemark to the KmlTextWriter that serves as the file stream
        /// </summary>
        /// <param name="w">The KmlTextWriter representing the file stream to write to.</param>
        protected void WriteStartPlacemark(KmlTextWriter w)
        {
            w.WriteStartElement("Placemark");
            // With an empty id the Placemark has no id attribute, and an update file cannot point
            // to it.
            if (Id != string.Empty)
            {
                // Id not supported inside network links - write as targetID if we need to here.
                if (changeStatus == Status.changed)
                {
                    // A changed placemark is written with targetID so an Update/Change block can
                    // refer to the existing object. This holds in the full document as well, as
                    // long as the status is still changed.
                    w.WriteAttributeString("targetID", Id);
                }
                else
                {
                    w.WriteAttributeString("id", Id);
                }
            }

            w.WriteElementString("name", name);
            // The style id is not checked here; the generator swaps unknown ids for a default id
            // before building placemarks.
            w.WriteElementString("styleUrl", "#" + styleID);
        }

        /// <summary>
        /// Writes the end xml placemark to the KmlTextWriter that serves as the file stream
        /// </summary>
        /// <param name="w">The KmlTextWriter representing the file stream to write to.</param>
        protected void WriteEndPlacemark(KmlTextWriter w)
        {
            // Closes only Placemark; every geometry element opened in between must already be
            // closed.
            w.WriteEndElement();
        }
        
        /// <summary>
        /// Sets the style referenced by the placemark.
        /// </summary>
        public string StyleID
        {
            set
            {
                // Only a real change marks the placemark changed.
                if (styleID != value)
                {
                    styleID = value;
                    changeStatus = Status.changed;
                }
            }
        }

        public string Name
        {
            set
            {
                if (name != value)
                {
                    name = value;
                    changeStatus = Status.changed;
                }
            }
        }
    }
}
