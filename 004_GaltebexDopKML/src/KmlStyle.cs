namespace Galtebex.DopKML
{
    /// <summary>
    /// Abstract base class wrapping a feature style. Styles may (should?) be shared by many objects.
    /// </summary>
    public abstract class KmlStyle : KmlBaseClass
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">An identification string for the kml element the object pertains to. The ID identifies the placemark (KmlPlacemark)
        /// containing this element - for example a geometry placemark or feature placemark. The id tag must have a value for the
        /// the object to be modified in Google Earth.</param>
        public KmlStyle(string id)
            : base(id)
        {
        }

        /// <summary>
        /// Produces the xml representation of the object and writes it to the kml file. Inheriting classes should call
        /// this method at the end of the implementation.
        /// </summary>
        /// <param name="w"></param>
        public override void WriteKmlString(KmlTextWriter w)
        {
            // Passes through to the base so that changeStatus becomes current once writing
            // finishes.
            base.WriteKmlString(w);
        }
    }
}
