namespace Galtebex.DopKML
{
    using System.Collections.Generic;
    /// <summary>
    /// Generates a kml file, and an update file when requested.
    /// </summary>
    public class KmlDocumentGenerator : KmlFileGenerator
    {
        /// <summary>
        /// Null means no Region element is written.
        /// </summary>
        private KmlRegion region;

        /// <summary>
        /// Holds the Id's of the styles that are being managed by the KmlDocumentGenerator,
        /// implemented as a Dictionary so objects are easy to find.
        /// </summary>
        /// <remarks>
        /// This dictionary holds the style id's, and all other objects hold a string reference
        /// to the style id as specified by the kml spec.
        /// </remarks>
        private Dictionary<string, KmlColorStyle> styleDictionary;

        /// <summary>
        /// Contains a mapping of placemark IDs to placemark objects, used for easy
        /// placemark lookup.
        /// </summary>
        private Dictionary<string, KmlPlacemark> placeMarks;

        /// <summary>
        /// The id is the number of whole seconds since local midnight when the generator was built,
        /// for example 13:05:30 gives "47130". Two generators made in the same second get the same
        /// id.
        /// </summary>
        private string id;
        private string name;

        /// <summary>
        /// The file name to be used when writing an "update" file. Set
        /// as an empty string if no "update" file is desired.
        /// </summary>
        private string updateFilename;
        /// <summary>
        /// Leaving this unset (null) or setting an empty string skips the update write.
        /// </summary>
        public string UpdateFilename
        {
            get { return updateFilename; }
            set { updateFilename = value; }
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">The name of the document, could be displayed in Google Earth.</param>
        /// <param name="fileName">Filename of the file the document will be saved to, must conform to the convention: "Some file name.kml", or nasty errors will result.</param>
        public KmlDocumentGenerator(string name, string fileName)
            : base(fileName)
        {
            InitializeKmlDocumentGenerator(name);
        }
        
        /// <summary>
        /// Both dictionaries start empty; the default styles are not stored in them but written by
        /// GenerateKmlFile itself.
        /// </summary>
        private void InitializeKmlDocumentGenerator(string name)
        {
            styleDictionary = new Dictionary<string, KmlColorStyle>();
            placeMarks = new Dictionary<string, KmlPlacemark>();
            this.name = name;

            int timestamp = (int)System.DateTime.Now.TimeOfDay.TotalSeconds;
            id = timestamp.ToString();
        }

        /// <summary>
        /// Adds a KmlColorStyle to the KmlDocumentGenerator.
        /// </summary>
        /// <param name="style">The style to be added.</param>
        /// <returns>True if the style was added successfully, false if style already exists.</returns>
        public bool AddStyle(KmlColorStyle style)
        {
            // A duplicate id returns false and keeps the first style.
            if (styleDictionary.ContainsKey(style.Id))
            {
                // failure style already exists
                return false;
            }
            styleDictionary.Add(style.Id, style);
            return true;
        }

        /// <summary>
        /// Changes the name of a feature (or placemark).
        /// </summary>
        /// <param name="placeMarkId">The id of the placemark for which to change the name of.</param>
        /// <param name="newName">The new name of the feature.</param>
        public void ChangePlacemarkName(string placeMarkId, string newName)
        {
            KmlPlacemark p;
            // An unknown id is silently ignored.
            if (placeMarks.TryGetValue(placeMarkId, out p))
            {
                p.Name = newName;
            }
        }
        
        /// <summary>
        /// Change the style id of a kml placemark.
        /// </summary>
        /// <param name="placeMarkID">The placemark where you want to change the style of.</param>
        /// <param name="newStyleId">The new style id of the placemark.</param>
        /// <returns>True if the styleID exists, and the placemark exists, otherwise false.</returns>
        public bool ChangeStyle(string placeMarkID, string newStyleId)
        {
            KmlPlacemark p;
            if (placeMarks.TryGetValue(placeMarkID, out p))
            {
                // An unregistered style id falls back to the default icon style id for any
                // placemark type, and it is still assigned.
                string styleString = GetIconStyleID(newStyleId);
                p.StyleID = styleString;
                // False also means the fallback was applied, even though the placemark now points
                // at the default style.
                if (styleString == KmlIconStyle.DefaultStyleID)
                    return false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a region to the KmlDocumentGenerator. The maxAltitude, minAltitude and
        /// LodPixels are not supported for customization. The region id is supplied.
        /// </summary>
        /// <param name="maxLat">The maximum latitude of the region (KmlComponenets.KmlRegion).</param>
        /// <param name="minLat">The minimum latitude of the region.</param>
        /// <param name="maxLon">The maximum longitude of the region.</param>
        /// <param name="minLon">The minimum longitude of the region.</param>
        /// <param name="id">The region id.</param>
        public void AddRegion(double maxLat, double minLat, double maxLon, double minLon, string id)
        {
            // Replaces any earlier region; there is only ever one.
            region = new KmlRegion(maxLat, minLat, maxLon, minLon, id);            
        }

        /// <summary>
        /// Adds a region to the KmlDocumentGenerator. The maxAltitude, minAltitude and
        /// LodPixels are not supported for customization. The region id is set to the empty string.
        /// </summary>
        /// <param name="maxLat">The maximum latitude of the region (KmlComponenets.KmlRegion).</param>
        /// <param name="minLat">The minimum latitude of the region.</param>
        /// <param name="maxLon">The maximum longitude of the region.</param>
        /// <param name="minLon">The minimum longitude of the region.</param>
        public void AddRegion(double maxLat, double minLat, double maxLon, double minLon)
        {
            region = new KmlRegion(maxLat, minLat, maxLon, minLon);
        }

        /// <summary>
        /// Adds a region to the KmlDocumentGenerator. As much as possible of the
        /// region is shown, e.g if the KmlFileGenerator object does not contain
        /// any placemarks, the default region will be set to lat = -90...90, 
        /// lon = -180 ... 180. The region id is set to the empty string.
        /// </summary>
        /// <param name="coords">An array of KmlCoordinates presumably from a kml feature.</param>
        public void AddRegion(KmlCoordinate[] coords)
        {
            // Starts at the full globe so that fewer than two coordinates leave the whole world as
            // the region.
            region = new KmlRegion();
            region.CalculateRegion(coords);
        }

        /// <summary>
        /// Adds a region to the KmlDocumentGenerator. As much as possible of the
        /// region is shown, e.g if the KmlFileGenerator object does not contain
        /// any placemarks, the default region will be set to lat = -90...90, 
        /// lon = -180 ... 180.
        /// </summary>
        /// <param name="coords">An array of KmlCoordintes presumably from a kml feature.</param>
        /// <param name="regionId">The id of the region.</param>
        public void AddRegion(KmlCoordinate[] coords, string regionId)
        {
            region = new KmlRegion(regionId);
            region.CalculateRegion(coords);
        }

        /// <summary>
        /// Adds a region to the KmlDocumentGenerator. The region id is not modified.
        /// </summary>
        /// <param name="r">The region to be added.</param>
        public void AddRegion(KmlRegion r)
        {
            // The caller's instance is stored, not copied; later changes to it show up in the next
            // file.
            region = r;
        }

        /// <summary>
        /// Adds a KmlPolyStyle to the KmlDocumentGenerator.
        /// </summary>
        /// <param name="styleID">Sylte id of the KmlPolyStyle.</param>
        /// <param name="c">Color of the KmlPolyStyle.</param>
        /// <returns>True if the style was added successfully, otherwise false is returned.</returns>
        /// <remarks>Defaults: fill=true, outline=true, colorMode= normal</remarks>
        public bool AddPolyStyle(string styleID, System.Drawing.Color c)
        {
            if (styleDictionary.ContainsKey(styleID))
            {
                // failure style already exists
                return false;
            }
            // Fill and outline default to true, colour mode to normal.
            KmlPolyStyle ps = new KmlPolyStyle(styleID, c);
            styleDictionary.Add(styleID, ps);
            return true;
        }
        
        /// <summary>
        /// Adds a KmlPolyStyle to the KmlDocumentGenerator.
        /// </summary>
        /// <param name="styleID">Sylte id of the KmlPolyStyle.</param>
        /// <param name="c">Color of the KmlPolyStyle.</param>
        /// <param name="fill">Specifies if the polygon should be filled in with color.</param>
        /// <param name="outline">Specifies if the polygon has an outline.</param>
        /// <returns>True if the style was added successfully, otherwise false is returned.</returns>
        /// <remarks>Default: colorMode= normal</remarks>
        public bool AddPolyStyle(string styleID, System.Drawing.Color c, bool fill, bool outline)
        {
            if (styleDictionary.ContainsKey(styleID))
            {
                // failure style already exists
                return false;
            }
            KmlPolyStyle ps = new KmlPolyStyle(styleID, c, KmlColorStyle.ColorMode.normal, fill, outline);
            styleDictionary.Add(styleID, ps);
            return true;
        }
        
        /// <summary>
        /// Adds a placemark representing a polygon with an outer boundary, but no holes
        /// into the KmlDocumentGenerator.
        /// </summary>
        /// <param name="name">The name of the placemark (Should be unique).</param>
        /// <param name="styleID">The id of the style that the placemark will use.</param>
        /// <param name="outerBoundary">An array of KmlCoordinates representing the outer boundary of the polygon.</param>
        /// <param name="placeMarkID">The id of the placemark (Should be unique).</param>
        /// <returns>True if the placemark was added successfully, otherwise false is returned indicating the placemark already exists.</returns>
        public bool AddPolygon(string name, string styleID, KmlCoordinate[] outerBoundary, string placeMarkID)
        {
            // A duplicate placemark id returns false and nothing is added.
            if (!placeMarks.ContainsKey(placeMarkID))
            {
                string styleString;
                // An unregistered style falls back to defaultPolyStyle, which is always written.
                if (styleDictionary.ContainsKey(styleID))
                    styleString = styleID;
                else
                    styleString = KmlPolyStyle.DefaultStyleID;
                // Stored as KmlPolygon so holes can be added later, but the generator exposes no
                // member for that.
                KmlPolygon p = new KmlPolygon(name, styleString, outerBoundary, placeMarkID);
                placeMarks.Add(placeMarkID, p);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a KmlLineStyle to the KmlDocumentGenerator.
        /// </summary>
        /// <param name="styleID">Sylte id of the KmlLineStyle, must be unique.</param>
        /// <param name="c">Color of the KmlLineStyle.</param>
        /// <param name="width">Width of the KmlLineStyle</param>
        /// <returns>True if the style was added successfully, otherwise false is returned.</returns>
        /// <remarks>Default: colorMode = normal</remarks>
        public bool AddLineSytle(string styleID, System.Drawing.Color c, int width)
        {
            if (styleDictionary.ContainsKey(styleID))
            {
                // failure style already exists
                return false;
            }
            // The int width is widened to float.
            KmlLineStyle ls = new KmlLineStyle(styleID, c, width);
            styleDictionary.Add(styleID, ls);
            return true;
        }
        
        /// <summary>
        /// Adds a placemark (linestring) representing a kml line, to the KmlDocumentGenerator.
        /// </summary>
        /// <param name="name">The name of the placemark (should be unique).</param>
        /// <param name="styleID">The style id of the line.</param>
        /// <param name="startLon">The longitude position of the beginning of the line.</param>
        /// <param name="startLat">The latitude position of the beginning of the line.</param>
        /// <param name="endLon">The longitude position of the end of the line.</param>
        /// <param name="endLat">The latitude position of the end of the line.</param>
        /// <param name="placeMarkID">The id of the placemark (should be unique).</param>
        /// <returns>True if the placemark was added successfully, otherwise false is returned.</returns>
        public bool AddLine(string name, string styleID, double startLon, double startLat, double endLon, double endLat, string placeMarkID)
        {
            if (!placeMarks.ContainsKey(placeMarkID))
            {
                // Unknown style ids become defaultLineStyle.
                string styleString = GetLineStyleID(styleID);
                KmlLine l = new KmlLine(name, styleString, startLon, startLat, endLon, endLat, placeMarkID);
                placeMarks.Add(placeMarkID, l);
                return true;
            }
            return false;
        }

        private string GetLineStyleID(string styleID)
        {
            string styleString;
            if (styleDictionary.ContainsKey(styleID))
                styleString = styleID;
            else
                styleString = KmlLineStyle.DefaultStyleID;
            return styleString;
        }
        /// <summary>
        /// Changes the end points of a line.
        /// </summary>
        /// <param name="placemarkID">The placemarkID of the kml linestring you want to change.</param>
        /// <param name="startLon">The longitude position of the beginning of the line.</param>
        /// <param name="startLat">The latitude position of the beginning of the line.</param>
        /// <param name="endLon">The longitude position of the end of the line.</param>
        /// <param name="endLat">The latitude position of the end of the line.</param>
        public void ChangeLineEndPoints(string placemarkID, double startLon, double startLat, double endLon, double endLat)
        {
            KmlPlacemark p;
            if (placeMarks.TryGetValue(placemarkID, out p))
            {
                // Note: Best just store the KmlLine objects in 
                // a separate list, but keep it simple to start
                ((KmlLine)p).ChangeCoordinates(startLon, startLat, endLon, endLat);
            }
        }

        /// <summary>
        /// Removes all the lines (KmlComponents.KmlLine) from the KmlDocumentGenerator.
        /// </summary>
        /// <remarks>
        /// Removes all kml linestring placemarks (lines) in the KmlFileGenerator objects
        /// placemark collection.
        /// </remarks>
        public bool RemoveAllLines()
        {
            // Collected first because removing from a Dictionary while enumerating its Values
            // throws.
            List<KmlPlacemark> toBeRemoved = new List<KmlPlacemark>();
            foreach (KmlPlacemark p in placeMarks.Values)
            {
                // KmlSimplePolygon and KmlPolygon derive from KmlLine, so polygons are removed
                // too.
                if (p is KmlLine)
                {
                    toBeRemoved.Add(p);
                }
            }

            foreach (KmlPlacemark p in toBeRemoved)
            {
                placeMarks.Remove(p.Id);
            }

            // True only if at least one placemark was removed.
            return toBeRemoved.Count > 0;
        }

        /// <summary>
        /// Adds a KmlIconStyle to the KmlDocumentGenerator. This style should be used for KmlIcons (KmlComponents.KmlIcon).
        /// </summary>
        /// <param name="id">The style id of the KmlIconStyle.</param>
        /// <param name="uri">The location of the icon referenced by the style.</param>
        /// <param name="scale">The scale of the KmlIconStyle.</param>
        /// <param name="heading">Heading of the placemark.</param>
        /// <param name="c">Color of the KkmlIconStyle.</param>
        /// <returns>True if the style was added successfully, otherwise false is returned.</returns>
        public bool AddIconStyle(string id, string uri, float scale, float heading, System.Drawing.Color c)
        {
            if (styleDictionary.ContainsKey(id))
            {
                // failure style already exists
                return false;
            }
            KmlIconStyle ic = new KmlIconStyle(id, uri, scale, heading, c);
            // Stored under ic.Id, which equals id, the key checked above.
            styleDictionary.Add(ic.Id, ic);
            return true;
        }

        /// <summary>
        /// Adds an icon placemark (KmlComponents.KmlIcon) to the KmlDocumentGenerator.
        /// </summary>
        /// <param name="name">The name of the icon.</param>
        /// <param name="styleID">The style id of the KmlIcon.</param>
        /// <param name="longitude">The longitude position of the icon.</param>
        /// <param name="latitude">The latitude position of the icon.</param>
        /// <param name="placeMarkID">The placemark id of the icon. Should be meaningful as it is included in the generated kml file.</param>
        /// <returns>True if the placemark was added successfully, otherwise false if the placemark already exists inside the KmlDocumentGenerator.</returns>
        public bool AddIcon(string name, string styleID, double longitude, double latitude, string placeMarkID)
        {
            if (!placeMarks.ContainsKey(placeMarkID))
            {
                string styleString = GetIconStyleID(styleID);
                KmlIcon icon = new KmlIcon(name, styleString, longitude, latitude, placeMarkID);
                placeMarks.Add(placeMarkID, icon);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes an icon (KmlComponents.KmlIcon) from the KmlDocumentGenerator.
        /// </summary>
        /// <param name="placeMarkId">The placemark id of the icon to be removed.</param>
        public void RemoveIcon(string placeMarkId)
        {
            // Removes any placemark with this id, not only icons; a missing id does nothing. No
            // update entry records the removal.
            placeMarks.Remove(placeMarkId);
        }

        /// <summary>
        /// Moves the position of a kml icon.
        /// </summary>
        /// <param name="placeMarkId">The id of the kml icon you want to move.</param>
        /// <param name="lon">The new longitude position.</param>
        /// <param name="lat">The new latitude position.</param>
        public void ChangeIconLocation(string placeMarkId, double lon, double lat)
        {
            KmlPlacemark p;
            if (placeMarks.TryGetValue(placeMarkId, out p))
            {
                (p as KmlIcon).ChangePosition(lon, lat);
            }
        }

        /// <summary>
        /// Plain case-sensitive substring match on the id for every placemark type. An empty
        /// removeStr matches and removes everything.
        /// </summary>
        public bool RemoveAllIconsHavingPlaceMarkContaining(string removeStr)
        {
            List<KmlPlacemark> toBeRemoved = new List<KmlPlacemark>();
            // Collected first so the dictionary is not changed during enumeration.
            foreach (KmlPlacemark p in placeMarks.Values)
            {
                if (p.Id.Contains(removeStr))
                {
                    toBeRemoved.Add(p);
                }
            }
            foreach (KmlPlacemark p in toBeRemoved)
            {
                placeMarks.Remove(p.Id);
            }
            return toBeRemoved.Count > 0;
        }

        private string GetIconStyleID(string styleID)
        {
            string styleString;
            if (styleDictionary.ContainsKey(styleID))
                styleString = styleID;
            else
                styleString = KmlIconStyle.DefaultStyleID;
            return styleString;
        }

        /// <summary>
        /// Writes a kml file containing the objects inside the KmlDocumentGenerator to the
        /// file path specified when the KmlDocumentGenerator was constructed.
        /// </summary>
        public override void GenerateKmlFile()
        {
            if (WriteKmlStartDocument())
            {

                // document start
                writer.WriteStartElement("Document");
                // The document id is the seconds-based value set at construction.
                writer.WriteAttributeString("id", id);
                writer.WriteElementString("name", name);
                if (region != null)
                {
                    region.WriteKmlString(writer);
                }

                // Print defaults
                KmlIconStyle.DefaultStyle.WriteKmlString(writer);
                KmlLineStyle.DefaultStyle.WriteKmlString(writer);
                KmlPolyStyle.DefaultStyle.WriteKmlString(writer);
                        
                // Styles
                // Writing resets each style's status to current.
                foreach (KmlColorStyle style in styleDictionary.Values)
                {
                    style.WriteKmlString(writer);
                }
                // Place marks
                foreach (KmlPlacemark placeMark in placeMarks.Values)
                {
                    // Writing resets each placemark to current, so an update file made after this
                    // will not include them.
                    placeMark.WriteKmlString(writer);
                }

				writer.WriteEndElement();	// Document;
                writer.WriteEndElement(); //kml end

                WriteKmlEndDocument();
            }
        }

        /// <summary>
        /// Generates an update file, a file used to change features of a kml file being managed by
        /// this KmlDocumentGenerator.
        /// </summary>
        /// <remarks>
        /// The update file will only contain the feature objects (KmlPlacemark) that have been
        /// changed since the most recent WriteKmlString call - which is made in the file generation method.
        /// <p></p>
        /// For each object in the KmlDocumentGenerator of type KmlPlacemark, the objects elements 
        /// which are children of KmlPlacemark will be written out only if the object has been changed 
        /// since the last call to its WriteKmlString method.
        /// </remarks>
        public void GeneratedUpdateKmlFile()
        {
            // A null or empty filename skips the update write.
            string s = updateFilename;
            if (!string.IsNullOrEmpty(s))
            {
                // Saves the main writer and base filename; the update writer reuses the shared
                // field for a while.
                KmlTextWriter wkeep = writer;
                string baseKeep = baseFilename;
                baseFilename = updateFilename;
                // The return value is ignored; if the open fails, writer is still the old (closed
                // or null) writer and the writes below fail.
                WriteKmlStartDocument();
                // Restored at once so targetHref names the main document file the update applies
                // to.
                baseFilename = baseKeep;
                writer.WriteStartElement("NetworkLinkControl");
                writer.WriteStartElement("Update");
                writer.WriteElementString("targetHref", baseFilename);
                writer.WriteStartElement("Change");
                foreach (KmlPlacemark p in placeMarks.Values)
                {
                    // Only changed placemarks are written, with targetID; writing resets them to
                    // current, so each change goes into only one update file. Created, removed and
                    // style changes are not included.
                    if (p.ChangeStatus == KmlBaseClass.Status.changed)
                    {
                        p.WriteKmlString(writer);
                    }
                }
                writer.WriteEndElement();	// change
                writer.WriteEndElement();	// update
                writer.WriteEndElement();	// NetworkLinkControl
                WriteKmlEndDocument();
                // The writer is already closed by WriteKmlEndDocument; a second Close on
                // XmlTextWriter has no effect.
                writer.Close();
                // Puts back the earlier writer so Dispose acts on it.
                writer = wkeep;
            }
        }
    }
}
