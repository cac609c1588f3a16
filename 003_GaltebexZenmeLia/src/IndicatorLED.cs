/*
 * A double-buffered control that fills its bounds with one black-outlined ellipse in one of two
 * colours, picked by the on flag; each property setter repaints.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Galtebex.ZenmeLia
{
    /// <summary>
    /// A round lamp filling the control, in OnColor while On and in OffColor otherwise.
    /// </summary>
    public class IndicatorLED : Control
    {
        private bool on = false;
        private Color onColor = Color.Red;
        private Color offColor = Color.Brown;

        public bool On
        {
            get { return on; }
            set { on = value; Invalidate(); }
        }

        public Color OnColor
        {
            get { return onColor; }
            set { onColor = value; Invalidate(); }
        }

        public Color OffColor
        {
            get { return offColor; }
            set { offColor = value; Invalidate(); }
        }

        public IndicatorLED()
        {
            this.DoubleBuffered = true;
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            // One pixel smaller than the control so the outline's right and bottom edges stay
            // visible: a 20x20 control draws a 19x19 box from 0,0.
            Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
            using (SolidBrush b = new SolidBrush(on ? onColor : offColor))
                pe.Graphics.FillEllipse(b, r);
            pe.Graphics.DrawEllipse(Pens.Black, r);
            base.OnPaint(pe);
        }
    }
}
