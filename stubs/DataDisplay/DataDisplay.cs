// Stand-in for the data display program that the control point starts from Analysis > Display Data
// (DataDisplay.exe beside the program); that program can't be had here. It connects to the control
// point's data display server on this machine (TCP 22101, one line a message) and lists the lines it
// receives: the frames each link sent and received.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace DataDisplay
{
    public class DataDisplayForm : Form
    {
        private ListBox lines = new ListBox();

        public DataDisplayForm()
        {
            Text = "Data Display";
            Width = 700;
            Height = 400;
            lines.Dock = DockStyle.Fill;
            lines.HorizontalScrollbar = true;
            Controls.Add(lines);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Thread reader = new Thread(Receive);
            reader.IsBackground = true;
            reader.Start();
        }

        /// <summary>
        /// Reads the server's lines; when it can't connect or the server drops it, it tries again a
        /// second later (the server serves one client at a time).
        /// </summary>
        private void Receive()
        {
            while (true)
            {
                try
                {
                    using (TcpClient client = new TcpClient("localhost", 22101))
                    using (StreamReader reader = new StreamReader(client.GetStream()))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                            if (line.Length > 0)
                                BeginInvoke((Action<string>)Add, line);
                    }
                }
                catch (SocketException) { }
                catch (IOException) { }
                Thread.Sleep(1000);
            }
        }

        private void Add(string line)
        {
            lines.Items.Add(line);
            lines.TopIndex = lines.Items.Count - 1;
        }

        [STAThread]
        static void Main()
        {
            Application.Run(new DataDisplayForm());
        }
    }
}
