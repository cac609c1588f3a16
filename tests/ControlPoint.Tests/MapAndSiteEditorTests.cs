/*
 * Exercises the map box and the site editor page in real, shown forms. ShowMap writes a map file,
 * loads it into a DopMapBox inside a panel, and returns the box with its data container. The file
 * is a 200×100 24-bit bitmap followed by five doubles. ShowNewSitePage puts a new TCP site's page
 * in a form and sets the site moving. The tests check the loaded picture's pixel format, and that
 * attaching a bearing to a site gives it a display region. They also check that closing the editor
 * raises no fault, and that typing a position stops the site and places it there.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Galtebex.ControlPoint;
using Galtebex.ControlPointLibrary;
using Galtebex.GeoConversion;
using Galtebex.NumTextLibrary;
using Galtebex.Utilities;
using Xunit;

namespace ControlPoint.Tests
{
    [Collection("OptionsDialog")]
    public class MapAndSiteEditorTests
    {
        /// <summary>
        /// Each map test gets a fresh mission folder and options reloaded from it.
        /// </summary>
        private static string NewMission()
        {
            string dir = UtilitiesTests.NewMission();
            OptionsDialog.LoadOptions();
            return dir;
        }

        /// <summary>A shown form holding a map box with a 24-bit BMP map of 40..41 N, 101..99 W.</summary>
        private static DopMapBox ShowMap(Form form, out DopDataContainer data)
        {
            string dir = NewMission();
            // Google Earth files go under this test's own folder.
            GoogleEarth.GoogleEarthFileFolder = Path.Combine(dir, "GoogleEarth");
            string mapFile = Path.Combine(dir, "map.map");
            using (Bitmap bmp = new Bitmap(200, 100, PixelFormat.Format24bppRgb))
            {
                bmp.Save(mapFile, ImageFormat.Bmp);
            }
            // The doubles are appended after the bitmap data. The first four match the corners in
            // the summary, each longitude written before its latitude.
            using (BinaryWriter bw = new BinaryWriter(File.Open(mapFile, FileMode.Append)))
            {
                foreach (double d in new[] { -101.0, 40.0, -99.0, 41.0, 0.0 })
                    bw.Write(d);
            }
            Panel panel = new Panel();
            panel.Size = new Size(300, 200);
            DopMapBox map = new DopMapBox();
            panel.Controls.Add(map);
            form.Controls.Add(panel);
            // The map box is told its panel as well as being added to it.
            map.Panel = panel;
            map.DopData = data = new DopDataContainer();
            // NewMap must accept the bitmap with its appended numbers.
            Assert.True(map.NewMap(mapFile));
            form.Show();
            map.Show();
            return map;
        }

        [Fact]
        public void TwentyFourBitMapPictureIsKeptAs32Bit()
        {
            using (Form form = new Form())
            {
                DopDataContainer data;
                DopMapBox map = ShowMap(form, out data);
                Assert.Equal(PixelFormat.Format32bppArgb, map.Image.PixelFormat);
            }
        }

        [Fact]
        public void FirstBearingOfASiteIsTakenByTheMap()
        {
            using (Form form = new Form())
            {
                DopDataContainer data;
                ShowMap(form, out data);
                VirtualSite site = new VirtualSite();
                // 40.5 N, 100 W is the centre of the map's bounds.
                site.location = new GeographicalLocation(40.5, -100.0);
                data.virtualSites.Add(site);
                Bearing b = new Bearing();
                b.Value = 45;
                b.Display.startLocation = site.location;
                // A bearing not yet on a site has no region to draw.
                Assert.Null(b.Display.dispRegion);

                // Assigning the bearing to a site held in the map's data container gives it a
                // display region.
                site.bearing = b;

                Assert.NotNull(b.Display.dispRegion);
                site.Dispose();
            }
        }

        /// <summary>A new TCP site's page in a shown form, the site following the mouse on the map.</summary>
        private static SiteDialogPage ShowNewSitePage(Form form, out LocalTCPSite site)
        {
            NewMission();
            site = new LocalTCPSite();
            site.location = new GeographicalLocation(40.75, -100.0);
            SiteDialogPage page = new SiteDialogPage(site);
            // Handlers are installed before the form is shown, so the later text changes reach the
            // site.
            page.InstalEventHandlers();
            form.Controls.Add(page);
            form.Show();
            // From here the site follows the mouse. Typing a position must clear this.
            site.IsMoving = true;
            return page;
        }

        [Fact]
        public void ClosingTheEditorValidatesANonModemPage()
        {
            // Mono validates every child when a form closes; a handler's fault reaches this event.
            Exception fault = null;
            // Catches a fault raised while the form closes, so it is not lost.
            ThreadExceptionEventHandler onFault = (s, e) => fault = e.Exception;
            Application.ThreadException += onFault;
            Form form = new Form();
            LocalTCPSite site;
            ShowNewSitePage(form, out site);
            // Closing the form validates every child control, the hidden MGRS box included.
            form.Close();
            Application.ThreadException -= onFault;
            Assert.Null(fault);
            // Nor does the hidden MGRS box round the position to its metre.
            Assert.Equal(40.75, site.location.latitude.Value);
            site.Dispose();
        }

        [Fact]
        public void TypedPositionPlacesANewSiteWhereTheBoxesShow()
        {
            using (Form form = new Form())
            {
                LocalTCPSite site;
                SiteDialogPage page = ShowNewSitePage(form, out site);
                // The map moves the following site; the boxes still show 40 45 0 N, 100 0 0 W.
                site.location = new GeographicalLocation(41.0425, -100.745);

                // Setting degrees, then minutes, makes the boxes read 40° 30′ 0″ N, 100° 0′ 0″ W.
                // The site must move there, not keep the 41.0425, −100.745 the map gave it.
                UtilitiesTests.Find<IntText>(page, "latDegText").Text = "40";
                UtilitiesTests.Find<IntText>(page, "latMinText").Text = "30";

                // A typed position stops the site following the mouse.
                Assert.False(site.IsMoving);
                Assert.Equal(40.5, site.location.latitude.Value, 6);
                Assert.Equal(-100.0, site.location.longitude.Value, 6);
                site.Dispose();
            }
        }
    }
}
