// Stand-in for the Google Earth viewer, a host program that can't be had here. Started as the
// control point starts the viewer (the program GOOGLEPATH names, with the link .kml as its
// argument), it follows the link's NetworkLink to the data file and, each time that file changes,
// prints the placemarks it holds: sites and estimates as points, bearing lines, estimate ellipses.
// It runs until it is closed (Ctrl+C or the end of its process).
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;

namespace GoogleEarth
{
    static class Viewer
    {
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: googleearth LINK.kml");
                return 1;
            }
            string link = LocalPath(args[0], Environment.CurrentDirectory);
            string data = null;
            XmlDocument doc = new XmlDocument();
            doc.Load(link);
            foreach (XmlElement networkLink in doc.GetElementsByTagName("NetworkLink", "*"))
            {
                XmlNodeList href = networkLink.GetElementsByTagName("href", "*");
                if (href.Count > 0)
                {
                    data = LocalPath(href[0].InnerText.Trim(), Path.GetDirectoryName(link));
                    break;
                }
            }
            if (data == null)
            {
                Console.Error.WriteLine(link + ": no NetworkLink");
                return 1;
            }
            Console.WriteLine(link + " links to " + data);

            DateTime shown = DateTime.MinValue;
            while (true)
            {
                DateTime written = File.Exists(data) ? File.GetLastWriteTimeUtc(data) : DateTime.MinValue;
                if (written != shown && Show(data))
                {
                    shown = written;
                }
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// A file name or file: URL as Windows takes it, with '\' or '/' between folders, made a local
        /// path; a relative one is taken from folder.
        /// </summary>
        static string LocalPath(string name, string folder)
        {
            if (name.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                name = new Uri(name).LocalPath;
            }
            name = name.Replace('\\', Path.DirectorySeparatorChar);
            return Path.Combine(folder, name);
        }

        /// <summary>
        /// Prints the placemarks of the data file; false while the file can't be read whole (it may
        /// be in the middle of being written).
        /// </summary>
        static bool Show(string data)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(data);
            }
            catch (Exception e)
            {
                if (e is IOException || e is XmlException || e is UnauthorizedAccessException)
                {
                    return false;
                }
                throw;
            }
            XmlNodeList placemarks = doc.GetElementsByTagName("Placemark", "*");
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + Path.GetFileName(data) + ": " + placemarks.Count + " placemarks");
            foreach (XmlElement placemark in placemarks)
            {
                string name = Child(placemark, "name");
                if (name == "")
                {
                    name = placemark.HasAttribute("id") ? placemark.GetAttribute("id") : placemark.GetAttribute("targetID");
                }
                string[] points = Child(placemark, "coordinates").Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                string shape;
                if (placemark.GetElementsByTagName("Point", "*").Count > 0)
                {
                    shape = "point    " + Position(points[0]);
                }
                else if (placemark.GetElementsByTagName("LineString", "*").Count > 0)
                {
                    shape = "line     " + Position(points[0]) + " to " + Position(points[points.Length - 1]);
                }
                else if (placemark.GetElementsByTagName("Polygon", "*").Count > 0)
                {
                    shape = "polygon  " + points.Length + " corners around " + Centre(points);
                }
                else
                {
                    shape = "(no geometry)";
                }
                Console.WriteLine("  " + shape + "  " + name);
            }
            return true;
        }

        static string Child(XmlElement e, string name)
        {
            XmlNodeList nodes = e.GetElementsByTagName(name, "*");
            return nodes.Count > 0 ? nodes[0].InnerText.Trim() : "";
        }

        /// <summary>"lon,lat[,alt]" as "lat N/S lon E/W".</summary>
        static string Position(string coordinate)
        {
            string[] parts = coordinate.Split(',');
            return LatLon(double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[0], CultureInfo.InvariantCulture));
        }

        static string Centre(string[] points)
        {
            double lat = 0, lon = 0;
            foreach (string p in points)
            {
                string[] parts = p.Split(',');
                lon += double.Parse(parts[0], CultureInfo.InvariantCulture);
                lat += double.Parse(parts[1], CultureInfo.InvariantCulture);
            }
            return LatLon(lat / points.Length, lon / points.Length);
        }

        static string LatLon(double lat, double lon)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0.00000} {1} {2:0.00000} {3}",
                Math.Abs(lat), lat < 0 ? "S" : "N", Math.Abs(lon), lon < 0 ? "W" : "E");
        }
    }
}
