/*
 * A knob that clamps Value to MinValue..MaxValue and converts it to valueAngle, so that MinValue
 * sits at MinValueAngle and higher values move clockwise from there.
 */
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Galtebex.ZenmeLia
{
	/// <summary>
	/// A knob whose value is limited to a range and mapped onto an angle range.
	/// </summary>
	public class KnobSetting : KnobBase
	{
		private System.ComponentModel.IContainer components = null;
		private int maxValue = 0;
		private int minValue = 0;
		private int maxValueAngle = 0;
		private int minValueAngle = 0;

		public int MaxValue
		{
			get { return maxValue; }
			set {maxValue = value;}
		}

		public int MinValue
		{
			get { return minValue; }
			set { minValue = value;}
		}

		public int MaxValueAngle
		{
			get	{ return maxValueAngle;	}
			set	{maxValueAngle = value;}
		}

		public int MinValueAngle
		{
			get { return minValueAngle;	}
			set { minValueAngle = value; }
		}

		public override int Value
		{
			get	{ return base.Value; }
			set
			{
				// validate
				if (value < minValue)
					base.Value = minValue;
				else if (value > maxValue)
					base.Value = maxValue;
				else
					base.Value = value;

				// determine angle
				int angleRange;
				// Clockwise travel from the min angle to the max angle. The defaults 240 and 300
				// give 360 - 60 = 300 degrees.
				if (maxValueAngle > minValueAngle)
					angleRange = 360-(maxValueAngle-minValueAngle);
				else
					angleRange = minValueAngle-maxValueAngle;

				double stepWidth = ((double)angleRange)/(maxValue-minValue);

				// With the defaults, stepWidth = 300 / 255 ≈ 1.18. Value 0 gives 240 (lower left),
				// 128 gives about 89 (near the top), and 255 gives -60 (lower right). This runs
				// after base.Value has already raised ValueChanged.
				this.valueAngle = -stepWidth*(this.Value-minValue)+minValueAngle;
			}
		}
		public KnobSetting()
		{
			InitializeComponent();
			minValue = 0;
			maxValue = 255;
			minValueAngle = 240;
			maxValueAngle = 300;
			// The base already holds 0, so no ValueChanged fires, but the setter still runs and
			// sets the starting angle of 240.
			Value = 0;
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint (pe);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.ResumeLayout(false);
		}
	}
}
