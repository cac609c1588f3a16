namespace Galtebex.DopKML
{
    /// <summary>
    /// Base class that is used by classes that support the kml specifications. These
    /// classes are used in the generation of kml files and kml documents.
    /// </summary>
    public abstract class KmlBaseClass
    {
        /// <summary>
        /// The status type of an object specifies if it has been changed since 
        /// instantiation or any calls to the WriteKmlString method.
        /// </summary>
        public enum Status
        {

            /// <summary>
            /// The object is unchanged since the last call to the WriteKmlString method,
            /// or unchanged since instantiation if WriteKmlString has not been called
            /// </summary>
            current,
            /// <summary>
            /// The object has been changed since the last call to WriteKmlString, or instantiation
            /// if WriteKmlString has not been called.
            /// </summary>
            changed,
            /// <summary>
            /// The object was created after the last call to WriteKmlString
            /// </summary>
            created,
            /// <summary>
            /// The object has been deleted.
            /// </summary>
            deleted
        }

        /// <summary>
        /// Used by the altitude of an object denotes the altitude mode, how it relates to terrain...
        /// </summary>
        public enum AltitudeMode
        {
            /// <summary>
            /// position is placed on the ground, the altitude is ignored.
            /// </summary>
            clampToGround,
            /// <summary>
            /// position is the distance from the earth's surface, with zero being located at the height of the surface
            /// </summary>
            relativeToGround,
            /// <summary>
            /// position is the distance in meters above sea level.
            /// </summary>
            absolute
        }
        /// <summary>
        /// Set only in the constructor. An empty id is treated by several writers as "no id
        /// attribute".
        /// </summary>
        private string id;
        /// <summary>
        /// The status of a KmlBaseClass attribute denotes if it has been changed since
        /// instantiation, or the last call to writeKmlString()
        /// </summary>
        protected Status changeStatus;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">An identification string for the kml element the object pertains to.</param>
        /// <remarks>
        /// The ID identifies the placemark (KmlPlacemark) containing this element - for example 
        /// a geometry placemark or feature placemark. The id tag must have a value in order for the
        /// the object to be modified in Google Earth. Google Earth uses the id tag to reference objects
        /// that it knwos about.
        /// </remarks>
        protected KmlBaseClass(string id)
        {
            // Each new object starts as created; only the base WriteKmlString moves it to current,
            // and only setters move it to changed.
            this.id = id;
            changeStatus = Status.created;
        }

        /// <summary>
        /// Gets the status of the change in the object
        /// </summary>
        /// <remarks>
        /// This property should be checked anytime the object is used, to determine
        /// the objects status since the last call to writeKmlString
        /// </remarks>
        public Status ChangeStatus
        {
            // The update file includes only placemarks whose status is changed. Created or current
            // objects are left out of it.
            get
            {
                return changeStatus;
            }
        }

        /// <summary>
        /// The id is also the key under which the document generator stores placemarks and styles,
        /// so it must be unique within each dictionary.
        /// </summary>
        public string Id
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Writes the contents of the attributes and all its children out to the 
        /// KmlTextWriter in an XML format. The changeStatus property is set to Status.current
        /// after the call.
        /// </summary>
        /// <param name="w"></param>
        public virtual void WriteKmlString(KmlTextWriter w)
        {
            // Should be called at end of derived implementations and passed the file stream (w) to
            // write to.
            changeStatus = Status.current;
        }
    }
}
