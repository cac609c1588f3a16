// Stand-in for the log viewer program that the control point starts from File > View Log File
// (LogViewer.exe beside the program, and the program its .alg log files open with); that program
// can't be had here. It lists the lines of the log file given as its argument or, with none, of the
// newest bearing log in the folder where the program's DataLogger writes them by default
// (My Documents\Galtebex Systems\SignalTrack\Log\Bearings, and its frequency subfolders).
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace LogViewer
{
    public class LogViewerForm : Form
    {
        private ListBox lines = new ListBox();

        public LogViewerForm(string fileName)
        {
            Text = "Log Viewer";
            Width = 700;
            Height = 400;
            lines.Dock = DockStyle.Fill;
            lines.HorizontalScrollbar = true;
            Controls.Add(lines);
            if (fileName == null)
            {
                lines.Items.Add("No log file found");
                return;
            }
            Text = "Log Viewer - " + fileName;
            // The program keeps the log open for writing while it runs.
            using (StreamReader reader = new StreamReader(new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                    lines.Items.Add(line);
            }
        }

        /// <summary>The most recently written bearing log, or null when there is none.</summary>
        private static string NewestLog()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                "Galtebex Systems", "SignalTrack", "Log", "Bearings");
            if (!Directory.Exists(folder))
                return null;
            return Directory.GetFiles(folder, "*.alg", SearchOption.AllDirectories)
                .OrderBy(f => File.GetLastWriteTimeUtc(f)).LastOrDefault();
        }

        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new LogViewerForm(args.Length > 0 ? args[0] : NewestLog()));
        }
    }
}
