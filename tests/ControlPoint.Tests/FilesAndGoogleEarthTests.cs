/*
 * Checks two file paths the program builds. First, an ini file named with a backslash separator
 * must land inside the mission folder. Second, Google Earth startup must write a link file and
 * hand its path to the configured viewer. That test replaces the viewer with a shell script that
 * writes its first argument to a file, waits for the file, then opens the link file it names. Both
 * tests change shared options, so the OptionsDialog collection runs them one at a time with its
 * other tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Galtebex.ControlPointLibrary;
using Galtebex.Utilities;
using Xunit;

namespace ControlPoint.Tests
{
    [Collection("OptionsDialog")]
    public class FilesAndGoogleEarthTests
    {
        [Fact]
        public void IniNamedWithBackslashesIsWrittenInItsFolder()
        {
            string dir = UtilitiesTests.NewMission();
            // The name is joined with a backslash, and the check below finds the file with
            // Path.Combine, so it must end up as Valley.dop inside dir.
            IniFile ini = new IniFile(dir + "\\Valley.dop", false);
            ini.Section = "MAP";
            ini.SetVal("NUMMAPS", 2);

            Assert.Contains("NUMMAPS=2", File.ReadAllText(Path.Combine(dir, "Valley.dop")));
            Assert.Equal(2, ini.GetIntVal("NUMMAPS", 0));
        }

        [Fact]
        public void GoogleEarthStartsTheConfiguredViewerOnTheLinkFileInTheConfiguredFolder()
        {
            string dir = UtilitiesTests.NewMission();
            OptionsDialog.LoadOptions();
            string folder = Path.Combine(dir, "GE");
            string viewer = Path.Combine(dir, "viewer.sh");
            // The script saves its first argument, the link path, to dir/args so the test can see
            // what the viewer was started on.
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$1\" > \"" + dir + "/args\"\n");
            Process.Start("chmod", "+x \"" + viewer + "\"").WaitForExit();
            IniFile ini = OptionsDialog.CurrentIniFile;
            ini.Section = "GOOGLE_EARTH";
            ini.SetVal("GOOGLEENABLED", true);
            ini.SetVal("GOOGLEFOLDER", folder);
            ini.SetVal("GOOGLEPATH", viewer);
            GoogleEarth.InitializeGoogleEarth();
            try
            {
                new DopDataContainer().StartupGoogleEarth(null);
                string args = Path.Combine(dir, "args");
                // Waits up to 100 × 100 ms, that is 10 s, for the script to run.
                for (int i = 0; i < 100 && !File.Exists(args); i++)
                    Thread.Sleep(100);

                // Backslashes become slashes so the path compares with Path.Combine's form here.
                string link = File.ReadAllText(args).Trim().Replace('\\', '/');
                Assert.Equal(Path.Combine(folder, "STLink.kml"), link);
                // The link file names the data file with a backslash, so the expected text is
                // built by hand.
                Assert.Contains(folder + "\\STData.kml", File.ReadAllText(link));
                // Gives the viewer up to 5 s to end before Google Earth is turned off.
                for (int i = 0; i < 50 && GoogleEarth.GoogleEarthRunning; i++)
                    Thread.Sleep(100);
            }
            finally
            {
                // Clears the static flag so later tests in the collection don't start the viewer.
                GoogleEarth.GoogleEarthEnabled = false;
            }
        }
    }
}
