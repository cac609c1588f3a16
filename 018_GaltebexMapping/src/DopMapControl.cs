// Stand-in for the ArcGIS map control of the control point. The ArcGIS Engine that would draw
// and edit the .mxd maps can't be had here (see stubs/ESRI), and the main window creates this
// control only when an Engine licence is bound, which the stand-in always refuses. It holds the
// members the main window calls; with no engine behind it there is no map to open, make or save.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Galtebex.ControlPointLibrary;
using Galtebex.GeoConversion;

namespace Galtebex.Mapping
{
    /// <summary>
    /// Map control for ArcGIS map documents, used by the main window through IDopMap.
    /// </summary>
    public class DopMapControl : UserControl, IDopMap
    {
        private DopDataContainer dopData;
        private string mapFileName = "";
        private bool mapHasChanged;

        public event MapMouseEventHandler MapMouseMove;
        public event EventHandler MapChanged;
        public event EventHandler NewMapOpened;

        public DopDataContainer DopData
        {
            set { dopData = value; }
        }

        public bool MapHasChanged
        {
            get { return mapHasChanged; }
        }

        public string MapFileName
        {
            get { return mapFileName; }
        }

        public string MapName
        {
            get { return Path.GetFileNameWithoutExtension(mapFileName); }
        }

        public GeographicalLocation MapCenter
        {
            get { return new GeographicalLocation(); }
        }

        /// <summary>
        /// Creates a new map document; without the engine none can be made.
        /// </summary>
        public bool MakeNewESRIMap(string mapName)
        {
            return false;
        }

        public void OpenNewMap()
        {
        }

        public void SaveMapCommand()
        {
        }

        public bool SaveMapAsCommand()
        {
            return false;
        }

        public bool NewMap(string mapName)
        {
            return false;
        }

        public void SwitchCursorToArrow()
        {
            Cursor = Cursors.Arrow;
        }

        public void ScrollMapToMaintainProperPosition()
        {
        }

        public void Zoom(bool zoomIn)
        {
        }

        public void RefreshScreen()
        {
            Refresh();
        }

        public Bitmap CaptureScreen()
        {
            Bitmap b = new Bitmap(Width, Height);
            DrawToBitmap(b, ClientRectangle);
            return b;
        }

        public Point ConvertToPoint(GeographicalLocation loc)
        {
            return Point.Empty;
        }

        public Point ConvertToScreen(GeographicalLocation loc)
        {
            return PointToScreen(ConvertToPoint(loc));
        }
    }
}
