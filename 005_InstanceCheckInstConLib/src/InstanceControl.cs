using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace InstanceCheck.InstConLib
{
    public class InstanceControl: Component
    {
        private string stProcName;
 
        public InstanceControl(string ProcName)
        {
            stProcName = ProcName;
        }
 
        public bool IsAnyInstanceExist()
        {
            // Process names here carry no ".exe" extension.
            Process[] AProc = Process.GetProcessesByName(stProcName);
            // Under Mono another copy is named after the runtime ("mono-sgen"): it is counted when its
            // command line runs an exe of this name.
            int count = AProc.Length + Process.GetProcessesByName("mono-sgen").Count(p => RunsExe(p.Id));
            // True only for exactly one match; zero matches or a second running copy both return
            // false.
            if (count != 1)
            {
                return false;
            }
            return true;
        }

        private bool RunsExe(int pid)
        {
            try
            {
                return File.ReadAllText("/proc/" + pid + "/cmdline").Split('\0').Any(a => a.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)
                    && string.Equals(Path.GetFileNameWithoutExtension(a), stProcName, StringComparison.OrdinalIgnoreCase));
            }
            catch (IOException)
            {
                return false; // the process has ended meanwhile
            }
        }
    }
}
