using System.ComponentModel;
using System.Windows.Forms;

namespace Galtebex.NumTextLibrary
{
    /// <summary>
    /// A text box for whole numbers. MinValue == MaxValue == 0 means no limit; otherwise the
    /// value is brought into range when the box is validated. Setting Value does not clamp.
    /// </summary>
    public class IntText : TextBox
    {
        public enum INT_SIGN { INT_SIGNED = 1, UNSIGNED, POSITIVE_ONLY };

        private INT_SIGN intMode = INT_SIGN.INT_SIGNED;
        private int minValue = 0;
        private int maxValue = 0;

        public INT_SIGN IntMode
        {
            get { return intMode; }
            set { intMode = value; }
        }

        public int MinValue
        {
            get { return minValue; }
            set { minValue = value; }
        }

        public int MaxValue
        {
            get { return maxValue; }
            set { maxValue = value; }
        }

        /// <summary>
        /// Text that does not parse reads as 0.
        /// </summary>
        public int Value
        {
            get
            {
                int v;
                int.TryParse(Text, out v);
                return v;
            }
            set { Text = value.ToString(); }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            bool minusAllowed = intMode != INT_SIGN.UNSIGNED && intMode != INT_SIGN.POSITIVE_ONLY;
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && !(e.KeyChar == '-' && minusAllowed))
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
