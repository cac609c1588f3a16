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
            Form1 form = new Form1(args);
            // Under Mono a form whose handle Application.Run makes records its thread only after Load, so a port's
            // Invoke during Load (the first-start wizard) ran on the port's thread; the handle made here gives it the UI thread.
            IntPtr handle = form.Handle;
            Application.Run(form);
        }
    }
}
