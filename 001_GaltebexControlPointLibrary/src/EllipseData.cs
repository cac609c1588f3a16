namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Struct that holds ellipse parameters used for defining different solutions.
    /// </summary>
    public struct EllipseData
    {
        /// <summary>
        /// Angle offset between major axle and North.
        /// </summary>
        public double thetaEllipse;
        /// <summary>
        /// Major ellipse axle.
        /// </summary>
        public double a;
        /// <summary>
        /// Minor ellipse axle.
        /// </summary>
        public double b;
        /// <summary>
        /// Circular error probability radius.
        /// </summary>
        public double cep;
        /// <summary>
        /// Cimputed ellipse area.
        /// </summary>
        public double ellipseArea;
    }
}
