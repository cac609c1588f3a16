/*
 * Hosts an MLActivityIndicator control inside a ToolStrip or StatusStrip. Its ColorList, Level,
 * IndicatorSize and Flash are exposed as pass-through members, so they can be used on the strip
 * item itself.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;

namespace Galtebex.ZenmeLia
{
    /// <summary>
    /// Activty indicator display color depends on the level.
    /// </summary>
    [ToolStripItemDesignerAvailabilityAttribute(
      ToolStripItemDesignerAvailability.ToolStrip |
                   ToolStripItemDesignerAvailability.StatusStrip),
     DesignerCategory("code")]
    public class ToolStripMLActivityIndicator : ToolStripControlHost
    {
        public ToolStripMLActivityIndicator()
            : base(new MLActivityIndicator())
        {
        }

        public MLActivityIndicator Indicator
        {
            // The constructor creates the hosted control, so this cast returns that
            // MLActivityIndicator, and every forwarding member below goes through it.
            get { return this.Control as MLActivityIndicator; }
        }

        public List<Color> ColorList
        {
            get { return Indicator.ColorList; }
            set { Indicator.ColorList = value; }
        }

        public int Level
        {
            get { return Indicator.Level; }
            set { Indicator.Level = value; }
        }

        public int IndicatorSize
        {
            get { return Indicator.IndicatorSize; }
            set { Indicator.IndicatorSize = value; }
        }

        public void Flash(int cLevel, int durationMS)
        {
            Indicator.Flash(cLevel, durationMS);
        }
    }
}
