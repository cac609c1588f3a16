using System;
using System.Drawing;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Event handler arguments.
    /// </summary>
    public class ZoomEventArgs : EventArgs
    {
        /// <summary>
        /// Location of mouse during event.
        /// </summary>
        public Point MousePosition;

        /// <summary>
        /// Contructor.
        /// </summary>
        /// <param name="p">Location of mouse during event.</param>
        public ZoomEventArgs(Point p)
        {
            // Stores the point as given; no conversion to map coordinates is applied here.
            MousePosition = p;
        }
    }
}
