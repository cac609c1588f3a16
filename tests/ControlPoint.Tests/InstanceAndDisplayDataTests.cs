/*
 * Covers three startup matters. The single-instance check must find a copy of a program run under
 * the mono runtime. DataDisplay.exe must sit in the same folder as the main assembly. The maps
 * menu must leave out an .mxd map when the Esri licence flag is off. The first test compiles a
 * tiny program that blocks on standard input, runs it with mono, and polls the check until it sees
 * it.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Galtebex.ControlPoint;
using Galtebex.Utilities;
using InstanceCheck.InstConLib;
using Microsoft.CSharp;
using Xunit;

namespace ControlPoint.Tests
{
    [Collection("OptionsDialog")]
    public class InstanceAndDisplayDataTests
    {
        [Fact]
        public void InstanceCheckCountsACopyRunningUnderMono()
        {
            // Mono lists a copy started as "mono Twin.exe" under the runtime's name.
            string exe = Path.Combine(Path.GetTempPath(), "Twin" + Guid.NewGuid().ToString("N") + ".exe");
            CompilerParameters options = new CompilerParameters { OutputAssembly = exe, GenerateExecutable = true };
            Assert.Empty(new CSharpCodeProvider().CompileAssemblyFromSource(options,
                "class Twin { static void Main() { System.Console.ReadLine(); } }").Errors);
            // Standard input is redirected, so the child's ReadLine blocks and keeps it running
            // until Kill.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, RedirectStandardInput = true };
            using (Process twin = Process.Start(start))
            {
                // The GUID in the compiled program's name keeps any other process from matching.
                InstanceControl check = new InstanceControl(Path.GetFileNameWithoutExtension(exe));
                // Polls for up to 50 × 100 ms, that is 5 s, before the final assertion.
                for (int i = 0; i < 50 && !check.IsAnyInstanceExist(); i++)
                    System.Threading.Thread.Sleep(100);
                Assert.True(check.IsAnyInstanceExist());
                twin.Kill();
            }
        }

        [Fact]
        public void DisplayDataProgramIsBuiltBesideTheProgram()
        {
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(typeof(Form1).Assembly.Location), "DataDisplay.exe")));
        }

        [Fact]
        public void MissionMxdMapIsLeftOutOfTheMapsMenuWithoutTheLicence()
        {
            // A mission file of its own, so that the current mission keeps no maps.
            string dir = Path.Combine(Path.GetTempPath(), "cp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The mission file is written straight into a new temp folder, not through NewMission.
            IniFile ini = new IniFile(Path.Combine(dir, "Maps.msn"), false);
            ini.Section = "MAP";
            ini.SetVal("NUMMAPS", 2);
            // Both map files exist and are empty, so only the extension and the licence flag set
            // them apart.
            string mxd = Path.Combine(dir, "region.mxd"), picture = Path.Combine(dir, "town.map");
            File.WriteAllText(mxd, "");
            File.WriteAllText(picture, "");
            ini.SetVal("MAP0", mxd);
            ini.SetVal("MAP1", picture);
            OptionsDialog.EsriLicenseInstalled = false;
            ToolStripMenuItem maps = MapMenuBuilder.MakeMapMenuFromIniFile(ini);
            // Only the picture map is left, and its menu text is its file name without extension.
            Assert.Equal(new[] { "town" }, maps.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
        }
    }
}
