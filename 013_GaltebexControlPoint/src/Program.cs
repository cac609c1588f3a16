using System;
using System.Diagnostics;
using System.Windows.Forms;
using InstanceCheck.InstConLib;

namespace Galtebex.ControlPoint
{
    static class Program
    {
        /// <summary>
        /// The program runs once per machine: a second copy tells the operator and ends.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            InstanceControl instance = new InstanceControl(Process.GetCurrentProcess().ProcessName);
            if (!instance.IsAnyInstanceExist())
            {
                MessageBox.Show(Application.ProductName + " is already running.", Application.ProductName);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1(args));
        }
    }
}
