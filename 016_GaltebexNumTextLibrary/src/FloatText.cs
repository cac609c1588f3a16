using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Galtebex.NumTextLibrary
{
    /// <summary>
    /// A text box for decimal numbers, written with Format. MinValue == MaxValue == 0 means no
    /// limit; otherwise the value is brought into range when the box is validated. Setting Value
    /// does not clamp.
    /// </summary>
    public class FloatText : TextBox
    {
        private double minValue = 0;
        private double maxValue = 0;
        private string format = "";

        public double MinValue
        {
            get { return minValue; }
            set { minValue = value; }
        }

        public double MaxValue
        {
            get { return maxValue; }
            set { maxValue = value; }
        }

        public string Format
        {
            get { return format; }
            set { format = value; }
        }

        /// <summary>
        /// Text that does not parse reads as 0.
        /// </summary>
        public double Value
        {
            get
            {
                double v;
                double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out v);
                return v;
            }
            set { Text = value.ToString(format); }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '-' && sep.IndexOf(e.KeyChar) < 0)
                e.Handled = true;
            base.OnKeyPress(e);
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            if (minValue != 0 || maxValue != 0)
            {
                if (Value < minValue)
                    Value = minValue;
                else if (Value > maxValue)
                    Value = maxValue;
            }
            base.OnValidating(e);
        }
    }
}
