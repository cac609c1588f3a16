/*
 * Extends the Windows Forms mouse event arguments with a geographical location, so one event
 * carries the button, click count, pixel position, wheel delta and the matching map position.
 */
using System.Windows.Forms;
using Galtebex.GeoConversion;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Capture the mouse event and its geographical location
    /// </summary>
    public class MapMouseEventArgs : MouseEventArgs
    {
        private GeographicalLocation geoLocation;
        public GeographicalLocation GeoLocation { get { return geoLocation; } }

        public MapMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta, GeographicalLocation loc)
            :base (button, clicks, x, y, delta)
        {
            geoLocation = loc;
        }
    }
}
