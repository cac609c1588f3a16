/*
 * A small round lamp painted in the colour that the level selects from a colour list. Flash sets a
 * level and starts a WinForms timer, and the timer's first tick puts the level back to zero. Every
 * property setter repaints, and IndicatorSize also resizes the control to a square. The timer is
 * created in the constructor and disposed with the control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Galtebex.ZenmeLia
{
    /// <summary>
    /// A round lamp whose colour is ColorList[Level]; level 0 is the resting colour. Flash shows
    /// a level for a while and then drops back to 0.
    /// </summary>
    public class MLActivityIndicator : Control
    {
        /// <summary>
        /// Index 0 is the resting colour and index 1 the lit one, so Flash with level 1 shows Lime.
        /// </summary>
        private List<Color> colorList = new List<Color>(new Color[] { Color.DarkGray, Color.Lime });
        private int level = 0;
        private int indicatorSize = 12;
        private Timer flashTimer;

        public List<Color> ColorList
        {
            get { return colorList; }
            set { colorList = value; Invalidate(); }
        }

        public int Level
        {
            get { return level; }
            set { level = value; Invalidate(); }
        }

        public int IndicatorSize
        {
            get { return indicatorSize; }
            set
            {
                indicatorSize = value;
                // OnPaint sizes the lamp from indicatorSize, not from the control's Size.
                Size = new Size(value, value);
                Invalidate();
            }
        }

        public MLActivityIndicator()
        {
            this.DoubleBuffered = true;
            Size = new Size(indicatorSize, indicatorSize);
            flashTimer = new Timer();
            flashTimer.Tick += new EventHandler(flashTimer_Tick);
        }

        public void Flash(int cLevel, int durationMS)
        {
            // Stopping first restarts the countdown, so a Flash during a running one gets its own
            // full duration. The timer's Interval rejects values below 1.
            flashTimer.Stop();
            Level = cLevel;
            flashTimer.Interval = durationMS;
            flashTimer.Start();
        }

        private void flashTimer_Tick(object sender, EventArgs e)
        {
            // Stopped here so each Flash gives exactly one tick.
            flashTimer.Stop();
            Level = 0;
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            // A null or empty list paints no lamp. A negative level clamps to 0, so with two
            // colours level -3 reads index 0.
            if (colorList != null && colorList.Count > 0)
            {
                // A level beyond the list shows the last colour.
                Color c = colorList[Math.Max(0, Math.Min(level, colorList.Count - 1))];
                Rectangle r = new Rectangle(0, 0, indicatorSize - 1, indicatorSize - 1);
                using (SolidBrush b = new SolidBrush(c))
                    pe.Graphics.FillEllipse(b, r);
                pe.Graphics.DrawEllipse(Pens.Black, r);
            }
            base.OnPaint(pe);
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is disposed only on an explicit Dispose, not from the finalizer.
            if (disposing)
                flashTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
