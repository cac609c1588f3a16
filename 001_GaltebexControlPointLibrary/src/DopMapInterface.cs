using System.Drawing;
using Galtebex.GeoConversion;
namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Mouse Event Handler for the IDopMap interface.
    /// </summary>
    /// <param name="sender">The object sending the event.</param>
    /// <param name="e">Event arguments.</param>
    public delegate void MapMouseEventHandler(object sender, MapMouseEventArgs e);

    /// <summary>
    /// Interface for map objects to use with the DataWrapper Class.
    /// </summary>
    public interface IDopMap
    {
        /// <summary>
        /// Represents the event generated whenever the mouse is moved over the map interface.
        /// </summary>
        event MapMouseEventHandler MapMouseMove;

        /// <summary>
        /// Sets the map/data in control
        /// </summary>
        DopDataContainer DopData { set; }

        /// <summary>
        /// Method used to scroll the map to maintain proper site locations on map.
        /// </summary>
        void ScrollMapToMaintainProperPosition();

        /// <summary>
        /// Retrieves the location of the center of map.
        /// </summary>
        GeographicalLocation MapCenter { get; }

        /// <summary>
        /// Method used to zoom the map either in or out while maintaining center of view.
        /// </summary>
        /// <param name="zoomIn">True if zooming in, false if zooming out.</param>
        void Zoom(bool zoomIn);

        /// <summary>
        /// Method used to change the map being viewed.
        /// </summary>
        /// <param name="mapName">Name of the map file to be loaded.</param>
        /// <returns>True if successful, false on failure.</returns>
        bool NewMap(string mapName);

        /// <summary>
        /// Method used to refresh the map screen.
        /// </summary>
        void RefreshScreen();
        /// <summary>
        /// Method used to create an image of the current map screen.
        /// </summary>
        /// <returns></returns>
        Bitmap CaptureScreen();

        /// <summary>
        /// Turns a geographic location into a map pixel point.
        /// </summary>
        Point ConvertToPoint(GeographicalLocation loc);
        /// <summary>
        /// Turns a geographic location into a screen position.
        /// </summary>
        Point ConvertToScreen(GeographicalLocation loc);
    }
}
