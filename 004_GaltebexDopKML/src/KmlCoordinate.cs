namespace Galtebex.DopKML
{
    /// <summary>
    /// A simple structure that respresents a coordinate position defined by longitude, latitude
    /// and altitude.
    /// </summary>
    public struct KmlCoordinate
    {
        /// <summary>
        /// The longitude position of the coordinate in degrees.
        /// </summary>
        public double longitude;
        /// <summary>
        /// The latitude position of the coordinate in degrees.
        /// </summary>
        public double latitude;
        /// <summary>
        /// The altitude position of the coordinate in meters. 
        /// </summary>
        public double altitude;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="longitude">The longitude value of the coordinate in degrees.</param>
        /// <param name="latitude">The latitude value of the coordinate in degrees.</param>
        /// <param name="altitude">The altitude value of the coordinate in meters.</param>
        public KmlCoordinate(double longitude, double latitude, double altitude)
        {
            // Value type: copies made when adding to a list or passing as an argument are
            // independent of the original.
            this.longitude = longitude;
            this.latitude = latitude;
            this.altitude = altitude;
        }

        /// <summary>
        /// Alternate constructor
        /// </summary>
        /// <param name="longitude">The longitude value of the coordinate in degrees.</param>
        /// <param name="latitude">The latitude value of the coordinate in degrees.</param>
        /// <remarks>The altitude value will be set to zero</remarks>
        public KmlCoordinate(double longitude, double latitude)
        {
            // Altitude is zero here; how it is used depends on the altitude mode of the owning
            // geometry.
            this.longitude = longitude;
            this.latitude = latitude;
            this.altitude = 0;
        }
    }
}
