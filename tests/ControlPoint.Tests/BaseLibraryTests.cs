/*
 * Checks three base library pieces against fixed expectations: the CRC calculator on a standard
 * check string, the KML generator by writing files into a temporary folder and reading them back
 * with LINQ to XML, and instance detection by process name. The KML test follows the order the
 * generator is used in, creating the main file first and then, after moving an icon, the update
 * file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Galtebex.CRC;
using Galtebex.DopKML;
using InstanceCheck.InstConLib;
using Xunit;

namespace ControlPoint.Tests
{
    public class BaseLibraryTests
    {
        [Fact]
        public void CrcIsCrc16ArcAndOverloadsAgree()
        {
            CRCCalculator.InitialzeCRC();
            byte[] data = Encoding.ASCII.GetBytes("123456789");
            // 0xBB3D is the published CRC-16/ARC check value for the nine ASCII bytes "123456789".
            Assert.Equal(0xBB3Du, CRCCalculator.CalcCRC(data));
            // The test treats the last argument as an inclusive end index, so Length - 1 = 8 still
            // covers all nine bytes.
            Assert.Equal(0xBB3Du, CRCCalculator.CalcCRC(data, 0, (uint)data.Length - 1));
            Assert.Equal(0xBB3Du, CRCCalculator.CalcCRC(data[0], data.Skip(1).ToArray()));
        }

        [Fact]
        public void KmlDocumentHoldsIconAndLineAndUpdateCarriesMove()
        {
            // A fresh GUID-named folder keeps this run's files apart from any other run.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "sites.kml");
            using (KmlDocumentGenerator doc = new KmlDocumentGenerator("Sites", file))
            {
                doc.UpdateFilename = Path.Combine(dir, "update.kml");
                doc.AddIcon("Site A", "none", 10.5, 50.25, "siteA");
                doc.AddLine("Bearing A", "none", 10.5, 50.25, 11.5, 51.25, "lineA");
                doc.GenerateKmlFile();

                XNamespace ns = "http://www.opengis.net/kml/2.2";
                XDocument kml = XDocument.Load(file);
                var marks = kml.Descendants(ns + "Placemark").ToList();
                Assert.Equal(2, marks.Count);
                string[] coords = marks.Select(m => m.Descendants(ns + "coordinates").Single().Value.Trim()).ToArray();
                Assert.Contains("10.5,50.25,0", coords);
                // A line's coordinates hold both points, separated by a space, each with altitude
                // 0.
                Assert.Contains("10.5,50.25,0 11.5,51.25,0", coords);

                doc.ChangeIconLocation("siteA", 12.75, 52.5);
                doc.GeneratedUpdateKmlFile();
                XDocument update = XDocument.Load(doc.UpdateFilename);
                // The update file must hold only the moved placemark, addressed by the id given as
                // the last AddIcon argument.
                XElement changed = update.Descendants(ns + "Placemark").Single();
                Assert.Equal("siteA", (string)changed.Attribute("targetID"));
                Assert.Equal("12.75,52.5,0", changed.Descendants(ns + "coordinates").Single().Value.Trim());
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void InstanceControlFindsOnlyARunningProcessName()
        {
            string own = Process.GetCurrentProcess().ProcessName;
            Assert.True(new InstanceControl(own).IsAnyInstanceExist());
            // A GUID suffix gives a name no running process can have.
            Assert.False(new InstanceControl("no-such-process-" + Guid.NewGuid().ToString("N")).IsAnyInstanceExist());
        }
    }
}
