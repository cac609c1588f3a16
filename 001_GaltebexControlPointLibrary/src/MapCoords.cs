namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Structure that holds map coordinate information.
    /// </summary>
    public struct MapCoords
    {
        /// <summary>
        /// Left map limit
        /// </summary>
        /// [decimal degree]
        public double left;
        /// <summary>
        /// Upper map limit
        /// </summary>
        /// [decimal degree]
        public double top;
        /// <summary>
        /// Right map limit
        /// </summary>
        /// [decimal degree]
        public double right;
        /// <summary>
        /// Lower map limit
        /// </summary>
        /// [decimal degree]
        public double bottom;
    }
}
