using System.ComponentModel;
using System.Diagnostics;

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
            // True only for exactly one match; zero matches or a second running copy both return
            // false.
            if (AProc.Length != 1)
            {
                return false;
            }
            return true;
        }
    }
}
