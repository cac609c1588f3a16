/*
 * Extends KnobContinuous with a double value held inside MinValue and MaxValue. A caller can set
 * DoubleValue directly, which clamps the value and raises OnValueChanged. Or the knob's int Value
 * can change, which moves the double value by one Increment toward the side the int moved. The int
 * and double values are not proportional, because each int change of any size is one step.
 */
using System.Windows;
using System.Windows.Forms;

namespace Galtebex.ZenmeLia
{
    public class KnobContinuousDouble : KnobContinuous
    {
        /// <summary>
        /// The bounds start at the full double range, so nothing is clamped until they are set.
        /// Changing a bound later does not clamp the current value again.
        /// </summary>
        private double increment = 1;
        private double maxValue = double.MaxValue;
        private double minValue = double.MinValue;
        private double doubleValue = 0;

        private System.ComponentModel.IContainer components;

        public double MaxValue
        {
            get
            {
                return this.maxValue;
            }
            set
            {
                this.maxValue = value;
            }
        }
        public double MinValue
        {
            get
            {
                return this.minValue;
            }
            set
            {
                this.minValue = value;
            }
        }
        public double Increment
        {
            get
            {
                return this.increment;
            }
            set
            {
                this.increment = value;
            }
        }
        public double DoubleValue
        {
            get
            {
                return doubleValue;
            }
            set
            {
                // With maxValue 10, setting 12 stores 10. An equal value skips both the store and
                // the notification.
                if (value != this.doubleValue)
                {
                    if (value > maxValue)
                        doubleValue = maxValue;
                    else if (value < minValue)
                        doubleValue = minValue;
                    else doubleValue = value;
                    this.OnValueChanged();
                }
            }
        }

        public KnobContinuousDouble()
        {
            this.InitializeComponent();
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        public override int Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                // Only the direction counts: going from 3 to 7 adds one Increment. With
                // doubleValue 9.5, Increment 1 and maxValue 10, the result is 10. At a limit
                // base.Value is left as it was, so the int stays put as well.
                if ((value > base.Value) && (this.doubleValue < maxValue))
                {
                    doubleValue = System.Math.Min(doubleValue + increment, maxValue);
                    base.Value = value;
                }
                else if ((value < base.Value) && (this.doubleValue > minValue))
                {
                    doubleValue = System.Math.Max(doubleValue - increment, minValue);
                    base.Value = value;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the empty container that Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

    }//public class KnobContinuousDouble : KnobContinuous
}//namespace Galtebex.ZenmeLia
