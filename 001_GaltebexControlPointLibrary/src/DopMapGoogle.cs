/*
 * Keeps a KML document for Google Earth in step with the sites, bearing lines and position
 * estimates shown by the program. The constructor makes sure the icon images exist on disk, and
 * NewMission must run before any method that touches kmlDocGenerator. Site edits regenerate the
 * KML file at once, unless SuppressUpdates is set, in which case they only raise updateNeeded. A
 * data load runs as PrepareForDataLoad, then the Display methods, then UpdateAfterDataLoad, which
 * writes the file once. Style ids encode a site's type, color, status and heading, so every
 * distinct look gets one named style.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using Galtebex.GeoConversion;
using Galtebex.DopKML;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
    class DopMapGoogle
    {
        /// <summary>
        /// Null until NewMission runs; only ChangeSiteLocation checks for null, and every other
        /// method dereferences it directly.
        /// </summary>
        KmlDocumentGenerator kmlDocGenerator;
        /// <summary>
        /// Records that the generator holds changes not yet written to the file; ForceUpdate and
        /// UpdateAfterDataLoad clear it.
        /// </summary>
        private bool updateNeeded;
        /// <summary>
        /// While true, site edits are batched into updateNeeded instead of each rewriting the KML
        /// file; ForceUpdate resets it to false.
        /// </summary>
        private bool suppressUpdates;
        public bool SuppressUpdates
        {
            get { return suppressUpdates;}
            set { suppressUpdates = value; }
        }

        // Indexes defined here for these strings, so the order must not change
        private string[] iconFileNames = new string[] {"SiteEnabled.png", "SiteDisabled.png", "SiteDown.png", "Virtual.PNG", 
            "VirtualDisabled.PNG", "Beacon.PNG", "BeaconDisabled.PNG", "Mobile.PNG", "MobileDisabled.PNG", "PositionEstimate.png", "NCSSite.png", "NCSDisabled.png"};

        /// <summary>
        /// Constructor is used to make sure all necessary files have been created for a KLM file.
        /// </summary>
        public DopMapGoogle()
        { 
            string iconFileName;
            // Only icons missing from the Google Earth folder are created, each from the embedded
            // bitmap of the same name found beside the GoogleEarth type; files already on disk are
            // left untouched.
            foreach (string s in iconFileNames)
            {
                iconFileName = GoogleEarth.GoogleEarthFileFolder + "\\" + s;
                if (!File.Exists(iconFileName))
                {
                    Bitmap bmp = new Bitmap(typeof(GoogleEarth), s);
                    // The path is built with backslashes and then converted to the platform
                    // separator, so the save also works where the separator is '/'; every icon is
                    // written as PNG whatever the case of its extension.
                    bmp.Save(iconFileName.Replace('\\', Path.DirectorySeparatorChar), ImageFormat.Png);
                    bmp.Dispose();
                }
            }
        }

        public void NewMission()
        {
            // Replacing the generator drops every placemark and style held by the previous one.
            kmlDocGenerator = new KmlDocumentGenerator(OptionsDialog.MissionName, GoogleEarth.GoogleEarthDataFilename);
        }

        public void ForceUpdate()
        {
            // Clears both flags before writing, so later edits regenerate the file immediately
            // again.
            suppressUpdates = false;
            updateNeeded = false;
            kmlDocGenerator.GenerateKmlFile();
        }

        #region Map Interface Overrides
        /// <summary>
        /// Method adds a Galtebex site to the map.
        /// </summary>
        /// <param name="s">Site to be added to the map.</param>
        /// <returns>True if successful, false on failure.</returns>
        public bool AddSite(Site s)
        {
            // Generate icon filename based on site properties, files must be previously created
            string placeMarkId = MakeSiteIcon(s);
            // MakeSiteIcon has already registered the style; the placemark id is the site's Id
            // string, which the Change and Remove methods use to find it later. When AddIcon
            // returns false, nothing is written and updateNeeded is left as it was.
            if (kmlDocGenerator.AddIcon(s.Name, placeMarkId, s.location.longitude.Value, s.location.latitude.Value, s.Id.ToString()))
            {
                if (suppressUpdates)
                {
                    updateNeeded = true;
                }
                else
                {
                    kmlDocGenerator.GenerateKmlFile();
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the site on the map to be in a new location.
        /// </summary>
        /// <param name="site">Site being changed.</param>
        public void ChangeSiteLocation(Site site)
        {
            if (kmlDocGenerator != null)
            {
                // Find site and update location
                kmlDocGenerator.ChangeIconLocation(site.Id.ToString(), site.location.longitude.Value, site.location.latitude.Value);
                if (suppressUpdates)
                {
                    updateNeeded = true;
                    return;
                }
                kmlDocGenerator.GenerateKmlFile();
            }
        }

        /// <summary>
        /// Method changes a site's display color.
        /// </summary>
        /// <param name="site">Site to be changed.</param>
        public void ChangeSiteColor(Site site)
        {
            // Color, status and heading all go through ChangeSiteDisplay, because all three are
            // encoded in the style id.
            ChangeSiteDisplay(site);
        }

        public void ChangeSiteStatus(Site site)
        {
            ChangeSiteDisplay(site);
        }

        /// <summary>
        /// Method changes a site's name.
        /// </summary>
        /// <param name="site">Site to be changed.</param>
        public void ChangeSiteName(Site site)
        {
            kmlDocGenerator.ChangePlacemarkName(site.Id.ToString(), site.Name);
            if (suppressUpdates)
            {
                updateNeeded = true;
                return;
            }
            kmlDocGenerator.GenerateKmlFile();
        }

        /// <summary>
        /// Refreshes site heading.
        /// </summary>
        /// <param name="s"></param>
        public void ChangeSiteHeading(Site s)
        {
            ChangeSiteDisplay(s);
        }

        private void ChangeSiteDisplay(Site site)
        {
            int heading = 0;
            Color col = Color.Black;
            // GenerateSiteStyleId fills in heading and col through its ref parameters; they stay 0
            // and Black only when no type test matches.
            string styleId = GenerateSiteStyleId(site, ref heading, ref col);
            // Add style if needed
            if (!kmlDocGenerator.ChangeStyle(site.Id.ToString(), styleId))
            {
                float scale;
                // Mobile icons are scaled from the option value and others from the site width,
                // e.g. MobileSiteSize 58 gives 58/29 = 2.0 and a width of 36 gives 36/24 = 1.5.
                if (styleId.Contains("Mobile"))
                {
                    scale = OptionsDialog.MobileSiteSize / 29.0f; // Adjust to minimum of 29 to produce proper ratio
                }
                else
                {
                    scale = site.size.Width / 24.0f; // Adjust to minimum of 24 to produce proper ratio
                }
                
                
                // The style is created first and then applied again, because the first ChangeStyle
                // call reported failure.
                kmlDocGenerator.AddIconStyle(styleId, GetIconFileName(site), scale, (float)heading, col);
                kmlDocGenerator.ChangeStyle(site.Id.ToString(), styleId);
            }
            
            if (suppressUpdates)
            {
                updateNeeded = true;
                return;
            }
            kmlDocGenerator.GenerateKmlFile();
        }

        /// <summary>
        /// Method removes the specified site from the display.
        /// </summary>
        /// <param name="site">Site to be removed.</param>
        public void RemoveSite(Site site)
        {
            kmlDocGenerator.RemoveIcon(site.Id.ToString());
            if (suppressUpdates)
            {
                updateNeeded = true;
                return;
            }
            kmlDocGenerator.GenerateKmlFile();
        }

        /// <summary>
        /// Computes the same style id and scale as ChangeSiteDisplay but always registers the
        /// style, and returns the id that AddSite uses as the placemark's style.
        /// </summary>
        private string MakeSiteIcon(Site s)
        {           
            // Setup the display Icon as a string for the file name, it will be used for the style ID
            int heading = 0;
            Color col = Color.Black;
            string styleId = GenerateSiteStyleId(s, ref heading, ref col);

            // Set icon filename, must match existing files
            string iconFile = GetIconFileName(s);
            float scale;
            if (styleId.Contains("Mobile"))
            {
                scale = OptionsDialog.MobileSiteSize / 29.0f; // Adjust to minimum of 29 to produce proper ratio
            }
            else
            {
                scale = s.size.Width / 24.0f; // Adjust to minimum of 24 to produce proper ratio
            }
            kmlDocGenerator.AddIconStyle(styleId, iconFile, scale, (float)heading, col);

            return styleId;
        }

        /// <summary>
        /// The type tests are separate ifs, not else-ifs, so when a site matches more than one, the
        /// last matching test decides; if none match, an empty string is returned. Each index
        /// refers to a position in iconFileNames.
        /// </summary>
        private string GetIconFileName(Site s)
        {
            string iconFile = string.Empty;
            if (s is LocalSite)
            {
                if (s.Enabled)
                {
                    // Only local sites show the down icon; the other types choose only between
                    // their enabled and disabled icons.
                    if (s.Status == Site.SiteStatus.DOWN) // Overrides everything else
                    {
                        iconFile = iconFileNames[2]; // Red
                    }
                    else
                    {
                        iconFile = iconFileNames[0]; // Green
                    }
                }
                else
                { 
                    iconFile = iconFileNames[1]; // Black
                }
            }
            if (s is VirtualSite)
            {
                if (s.Enabled)
                {
                    iconFile = iconFileNames[3];
                }
                else
                {
                    iconFile = iconFileNames[4];
                }
            }
            if (s is BeaconSite)
            {
                if (s.Enabled)
                {
                    iconFile = iconFileNames[5];
                }
                else
                {
                    iconFile = iconFileNames[6];
                }
            }
            if (s is RemoteDirectConnectedSite)
            {
                if (s.Enabled)
                {
                    iconFile = iconFileNames[0];
                }
                else
                {
                    iconFile = iconFileNames[1];
                }
            }

            if (s is RadioModemSite)
            {
                // A negative heading means the radio modem site has none, so it uses the
                // fixed-site icons; otherwise it uses the mobile icons.
                if (((RadioModemSite)s).Heading >= 0)
                {
                    if (s.Enabled)
                    {
                        iconFile = iconFileNames[7];
                    }
                    else
                    {
                        iconFile = iconFileNames[8];
                    }
                }
                else
                {
                    if (s.Enabled)
                    {
                        iconFile = iconFileNames[0];
                    }
                    else
                    {
                        iconFile = iconFileNames[1];
                    }
                }
            }
            if (s is NCSSite)
            {
                if (s.Enabled)
                {
                    iconFile = iconFileNames[10];
                }
                else
                {
                    iconFile = iconFileNames[11];
                }
            }
            if ((s is SavedMobileSite) || (s is LocalMobileSite) || (s is NCSMobileSite))
            {
                if (s.Enabled)
                {
                    iconFile = iconFileNames[7];
                }
                else
                {
                    iconFile = iconFileNames[8];
                }
            }
            return iconFile;
        }

        /// <summary>
        /// Method prepares the map display for a fast data load by removing existing glyphs.
        /// </summary>
        public void PrepareForDataLoad()
        {
            // Nothing is written here; updateNeeded is raised only when something was actually
            // removed, and UpdateAfterDataLoad writes the file.
            if (kmlDocGenerator.RemoveAllLines())
            {
                updateNeeded = true;
            }
            if (kmlDocGenerator.RemoveAllIconsHavingPlaceMarkContaining("PosEst"))
            {
                updateNeeded = true;
            }
            if (kmlDocGenerator.RemoveAllIconsHavingPlaceMarkContaining("AvgEst"))
            {
                updateNeeded = true;
            }
        }
        #endregion

        #region Data load display methods
        /// <summary>
        /// i is the age of the batch, with 0 the newest. An empty list leaves updateNeeded
        /// unchanged, and an earlier true value is never cleared here.
        /// </summary>
        public void DisplayBearingList(int i, List<Bearing> bList)
        {
            if (!updateNeeded)
            {
                updateNeeded = bList.Count > 0;
            }

            int agescalar = 255 / OptionsDialog.NumberOfBearingLinesToDisplay;
            // The mask is 0xFFFFFFFF with the alpha byte reduced by i*agescalar. With 5 lines to
            // display, agescalar is 51, so i = 2 gives 0xFFFFFFFF - 0x66000000 = 0x99FFFFFF. When
            // i*agescalar reaches 128 or more, the shift overflows int, but the (int) cast in
            // DisplayBearingLine keeps only the low 32 bits, and those bits still hold the same
            // difference.
            long shade = -1 * ((i * agescalar) << 24) + 0x0ffffffff;

            int number = 0;
            foreach (Bearing b in bList)
            {
                // Placemark ids join the batch and line numbers with a separator, so batch 1 line
                // 12 gives "Bearing1_12" and batch 11 line 2 gives "Bearing11_2".
                DisplayBearingLine("Bearing" + (i + 1).ToString() + "_" + (++number).ToString(), b.Display, shade);
            }
        }

        /// <summary>
        /// Ids here have no batch part ("Bearing1", "Bearing2", ...), so they cannot clash with the
        /// underscored ids of the aged batches.
        /// </summary>
        public void DisplayBearingList(List<Bearing> bList)
        {
            if (!updateNeeded)
            {
                updateNeeded = bList.Count > 0;
            }

            // No time scaling for the most recently processed
            long shade = 0x0ffffffff;

            int number = 0;
            foreach (Bearing b in bList)
            {
                DisplayBearingLine("Bearing" + (++number).ToString(), b.Display, shade);
            }
        }

        private void DisplayBearingLine(string placeMarkId, BearingDisplayProperties bProp, long shade)
        {
            // The AND leaves R, G and B unchanged and combines the alpha byte bitwise with the
            // mask, e.g. an alpha of 0xFF with mask alpha 0x99 gives 0x99.
            Color col = Color.FromArgb(bProp.color.ToArgb() & (int)shade);
            // Because the id is built from the masked color and the width, lines that look the
            // same share one style id.
            string styleId = GenerateLineStyleId(col, bProp.lineWidth);
            kmlDocGenerator.AddLineSytle(styleId, col, bProp.lineWidth);
            kmlDocGenerator.AddLine(string.Empty, styleId, bProp.startLocation.longitude.Value, bProp.startLocation.latitude.Value, bProp.endLocation.longitude.Value, bProp.endLocation.latitude.Value, placeMarkId);
        }

        /// <summary>
        /// Estimates are aged like bearing batches, with the first one shown at full alpha. posNum
        /// counts only the estimates actually shown, so skipped ones do not age the rest.
        /// </summary>
        public void DisplayEstimatedPostionList(List<PositionEstimate> posList)
        {
            int agescalar = 255 / OptionsDialog.NumberOfEstimatedPositionsToDisplay;
            int posNum = -1; // Counter used to diplay the color appropriately

            // These starting values lie outside the longitude and latitude ranges, so the first
            // good estimate always differs from them and is shown.
            double longTest = 190.0;
            double latTest = 100.0;
            foreach (PositionEstimate p in posList)
            {
                if (p.EstimateGood)
                {
                    // Only an estimate at the same point as the one shown just before it is
                    // skipped; a point that comes back later is shown again.
                    if ((p.EstimatedLocation.longitude.Value != longTest) || (p.EstimatedLocation.latitude.Value != latTest))
                    {
                        longTest = p.EstimatedLocation.longitude.Value;
                        latTest = p.EstimatedLocation.latitude.Value;
                        // posNum becomes 0 before the first use, so the first shown estimate is
                        // not dimmed; with 10 estimates to display, agescalar is 25, and the third
                        // shown estimate gets mask alpha 0xFF - 50 = 0xCD.
                        long shade = -1 * (++posNum * agescalar << 24) + 0x0ffffffff;
                        string placeMarkId = "PosEst_" + (posNum + 1).ToString();
                        DisplayEstimatedPosition(placeMarkId, p.EstimatedLocation.longitude.Value, p.EstimatedLocation.latitude.Value, shade);
                        updateNeeded = true;
                    }

                }
            }
        }

        public void DisplayEstimatedPosition(string placeMarkId, double longitude, double latitude, long shade)
        {
            Color col = Color.FromArgb(OptionsDialog.EstimateColor.ToArgb() & (int)shade);
            // Color.ToString of an ARGB color lists its A, R, G and B values, so each shade gets
            // its own style id.
            string styleId = "PosEst_" + col.ToString();
            kmlDocGenerator.AddIconStyle(styleId, iconFileNames[9], 0.5f, 0.0f, col);
            kmlDocGenerator.AddIcon(string.Empty, styleId, longitude, latitude, placeMarkId);
        }

        /// <summary>
        /// Method displays the average position estimate.
        /// </summary>
        /// <param name="avgLoc">Estimated position to display.</param>
        public void DisplayAveragePositionEstimate(GeographicalLocation avgLoc)
        {
            // A fixed placemark id, so there is only ever one average-estimate icon.
            string placeMarkId = "AvgEst";
            // The style id carries the color's ARGB integer, so changing the option creates a new
            // style instead of reusing the old one.
            string styleId = "AvgEst_" + OptionsDialog.AverageEstimateColor.ToArgb().ToString();
            kmlDocGenerator.AddIconStyle(styleId, iconFileNames[9], 0.5f, 0.0f, OptionsDialog.AverageEstimateColor);
            kmlDocGenerator.AddIcon(string.Empty, styleId, avgLoc.longitude.Value, avgLoc.latitude.Value, placeMarkId);
        }

        public void DisplayEstimateEllipse(PositionEstimate e)
        {
            // Bad estimates draw nothing and leave updateNeeded unchanged.
            if (e.EstimateGood)
            {
                DisplayEstimateEllipse(e.CalculateEllipsePoints());
            }
        }

        private void DisplayEstimateEllipse(PointF[] ellipPoints)
        {
            // Despite its name, this value is the polygon's style id, one per estimate color; the
            // polygon's own placemark id is the fixed "PosEst_ellipse".
            string placeMarkId = "Poly_" + OptionsDialog.EstimateColor.ToString();
            kmlDocGenerator.AddPolyStyle(placeMarkId, OptionsDialog.EstimateColor, false, true);
            KmlCoordinate[] polyCoords = new KmlCoordinate[ellipPoints.Length];
            int i = 0;
            // X is taken as longitude and Y as latitude, and every vertex is placed at altitude 0.
            foreach (PointF p in ellipPoints)
            {
                polyCoords[i].longitude = (double)p.X;
                polyCoords[i].latitude = (double)p.Y;
                polyCoords[i].altitude = 0.0;
                i++;
            }
            kmlDocGenerator.AddPolygon(string.Empty, placeMarkId, polyCoords, "PosEst_ellipse");
        }

        public void UpdateAfterDataLoad()
        {
            if (updateNeeded)
            {
                kmlDocGenerator.GenerateKmlFile();
            }
            // Cleared even when nothing was written, so the next load starts clean.
            updateNeeded = false;
        }
        #endregion

        #region Styling methods
        private string GenerateLineStyleId(Color col, int w)
        {
            // For example, a color of Color [A=153, R=255, G=0, B=0] with width 3 gives
            // "Line_Color [A=153, R=255, G=0, B=0]_3".
            return "Line_" + col.ToString() + "_" + w.ToString();
        }
        #endregion

        public void MakeLinKML()
        {
            // Writes the link file that refers to the KML data file; the generator is disposed
            // once the file has been written.
            using (KmlNetworkLinkGenerator nlg = new KmlNetworkLinkGenerator("SignalTrack", GoogleEarth.GoogleEarthDataFilename, GoogleEarth.GoogleEarthLinkFilename,
                KmlNetworkLinkGenerator.RefreshMode.onChange, 1, KmlNetworkLinkGenerator.ViewRefreshMode.onStop, 3))
            {
                nlg.GenerateKmlFile();
            }
        }

        /// <summary>
        /// Status is "Down" only for an enabled site, and a disabled site is "Disabled" whatever
        /// its status. The type tests are separate ifs, so the last match sets the prefix, color
        /// and heading. For example, an enabled LocalMobileSite colored Red with heading 87.5 gives
        /// heading 88 and "Icon_Mobile_Color [Red]_Enabled_88".
        /// </summary>
        private string GenerateSiteStyleId(Site site, ref int heading, ref Color col)
        {
            string iconNameStart = string.Empty;

            // Setup the display Icon as a string for the file name, it will be used for the style ID
            string statusStr;
            string headingStr = string.Empty;
            if (site.Enabled)
            {
                if(site.Status==Site.SiteStatus.DOWN)
                    statusStr="Down";
                else
                statusStr = "Enabled";
            }
            else
            {
                statusStr = "Disabled";
            }

            if (site is LocalSite)
            {
                iconNameStart = "Icon_Fixed_";
                col = site.color;
            }
            if (site is VirtualSite)
            {
                iconNameStart = "Icon_Virtual_";
                col = Color.White; // Virtual site has the actual color for the line not the site, so change this to White to avoid confusion
            }
            if (site is BeaconSite)
            {
                iconNameStart = "Icon_Beacon_";
                col = Color.White; // Beacon site has the actual color for the line not the site, so change this to White to avoid confusion
            }
            if (site is RadioModemSite)
            {
                RemoteSite rSite = site as RemoteSite;
                if (rSite.Heading >= 0)
                {
                    iconNameStart = "Icon_Mobile_";
                    heading = rSite.Heading;
                    headingStr = "_" + rSite.Heading;
                    col = site.color;
                }
                else
                {
                    // Sites without a heading are drawn rotated by a constant 45, so no heading is
                    // added to their style id.
                    heading = 45;
                    iconNameStart = "Icon_Remote_";
                    col = site.color;
                }
            }
            if (site is RemoteDirectConnectedSite)
            {
                iconNameStart = "Icon_Fixed_";
                col = site.color;
                heading = 45;
            }
            if (site is LocalMobileSite)
            {
                LocalMobileSite locMobSite = site as LocalMobileSite;
                iconNameStart = "Icon_Mobile_";
                if (locMobSite.Heading < 0)
                {
                    heading = 0;
                }
                else
                {
                    // Halves round away from zero, so 87.5 becomes 88 and 87.4 becomes 87; the
                    // rounded value is used for both the icon rotation and the id.
                    heading = (int)Math.Round(locMobSite.Heading, MidpointRounding.AwayFromZero);
                }
                headingStr = "_" + heading;
                col = site.color;
            }
            if (site is SavedMobileSite)
            {
                SavedMobileSite locMobSite = site as SavedMobileSite;
                iconNameStart = "Icon_Mobile_";
                if (locMobSite.Heading < 0)
                {
                    heading = 0;
                }
                else
                {
                    heading = (int)Math.Round(locMobSite.Heading, MidpointRounding.AwayFromZero);
                }
                headingStr = "_" + heading;
                col = site.color;
            }
            if (site is NCSMobileSite)
            {
                NCSMobileSite ncsMobSite = site as NCSMobileSite;
                iconNameStart = "Icon_Mobile_";
                if (ncsMobSite.Heading < 0)
                {
                    heading = 0;
                }
                else
                {
                    // The heading is used as it stands, with no rounding step as the other mobile
                    // types have.
                    heading = ncsMobSite.Heading;
                }
                headingStr = "_" + heading;
                col = site.color;
            }
            if (site is NCSSite)
            {
                iconNameStart = "Icon_NCS_";
                col = site.color;
            }

            // Build up the style Id
            iconNameStart = iconNameStart + col + "_" + statusStr + headingStr;

            return iconNameStart;
        }

    }
}
