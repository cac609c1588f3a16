/*
 * A ToolStrip or StatusStrip label that shows a clock: GPSTimeSynchronizer.Now minus Bias,
 * formatted according to ShowDate, ShowTime, DateFormat and TimeFormat. A BackgroundWorker drives
 * the refresh. DoWork only sleeps 100 ms on a pool thread. The completion handler is raised
 * through the worker's captured synchronization context, updates Text, and starts the next cycle
 * unless Paused is set. Pause and Restart turn that loop off and on.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Galtebex.GPSTime;
using System.ComponentModel;

namespace Galtebex.ZenmeLia
{
    /// <summary>
    /// A ToolStripLabel-derived control that displays the date and/or time on a toolstrip.
    /// </summary>
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.StatusStrip)]
    [DesignerCategoryAttribute("code")]
    public class DTGDisplay : ToolStripLabel
    {
        private IContainer components;

        private bool showDate = true;
        private bool showTime = true;

        /// <summary>
        /// These are custom .NET format strings; hh is the 12-hour clock and shows no AM/PM marker.
        /// </summary>
        private string dateFormat = "MM/dd/yy";
        private string timeFormat = "hh:mm:ss";

        /// <summary>
        /// The bias is subtracted from the clock, so a Bias of +1 hour shows 12:00 when the clock
        /// reads 13:00.
        /// </summary>
        private TimeSpan bias = TimeSpan.FromMilliseconds(0);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }


        public bool ShowDate
        {
            get { return showDate; }
            set { showDate = value; }
        }

        public bool ShowTime
        {
            get { return showTime; }
            set { showTime = value; }
        }

        public string DateFormat
        {
            get { return dateFormat; }
            set { dateFormat = value; }
        }

        public string TimeFormat
        {
            get { return timeFormat; }
            set { timeFormat = value; }
        }

        /// <summary>
        /// Gets or sets the bias for this clock relative to the operating system clock.
        /// </summary>
        public TimeSpan Bias
        {
            get { return bias; }
            set { bias = value; }
        }

        private bool paused;
        public bool Paused
        {
            get { return paused; }
            set { paused = value; }
        }

        private System.ComponentModel.BackgroundWorker bw;

        public DTGDisplay()
        {
            bw = new System.ComponentModel.BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);

            bw.RunWorkerAsync();
        }

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            System.Threading.Thread.Sleep(100);
        }

        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A completion that arrives after disposal ends the loop here, because no new run is
            // started.
            if (IsDisposed)
                return;
            DateTime dt = GPSTimeSynchronizer.Now-bias;
            // With both flags false, Text keeps its last value while the loop keeps running.
            if (showDate && showTime)
            {
                Text = " " + dt.ToString(dateFormat + " " + timeFormat) + " ";
            }
            else if (showDate)
            {
                Text = " " + dt.ToString(dateFormat) + " ";
            }
            else if (showTime)
            {
                Text = " " + dt.ToString(TimeFormat) + " ";
            }

            // Each cycle re-arms the worker, which gives roughly ten refreshes a second. Once
            // Paused is set, the cycle already in flight still updates Text, and then the loop
            // stops.
            if (!Paused)
            {
                BackgroundWorker bw1 = (BackgroundWorker)sender;
                bw1.RunWorkerAsync();
            }
        }

        public void Pause()
        {
            paused = true;
        }

        public void Restart()
        {
            if (paused)
            {
                paused = false;
                // The last cycle may still be running after Pause. If it is, its completion sees
                // Paused cleared and restarts the loop itself, and calling RunWorkerAsync on a
                // busy worker would throw.
                if (!bw.IsBusy)
                    bw.RunWorkerAsync();
            }
        }
    }
}
