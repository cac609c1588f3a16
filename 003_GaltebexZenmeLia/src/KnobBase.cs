/*
 * An owner-drawn rotary knob whose integer Value is stepped by mouse buttons, the wheel and keys.
 * valueAngle, in degrees counterclockwise from the positive x axis, places a line, dot or rim-arc
 * indicator; the shown base code leaves it at 0, and KnobSetting sets it. A button press or
 * Up/Down gives one immediate step; after the 200 ms valueClickTimer delay, valueChangeTimer
 * repeats the step in the direction held in countUp. F14–F17 and F20–F23 start a jog and F13 stops
 * it. ValueChanged reports each change, and ValueDoneChanging reports the end of a gesture.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Galtebex.ZenmeLia
{
	/// <summary>
	/// Base class for a rotary knob control.
	/// </summary>
	public class KnobBase : Control
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Timer valueChangeTimer;
		private System.Windows.Forms.Timer valueClickTimer;
		private System.Windows.Forms.Timer shuttleJogTimer;
		/// <summary>
		/// Radius of the inner disc. It is recomputed on each paint and used by the line and dot
		/// geometry.
		/// </summary>
		protected int radius;
		private int value = 0;
		protected double valueAngle = 0;
		private bool countUp;

		public event System.EventHandler ValueChanged;
		public event EventHandler ValueDoneChanging;

		protected override void Dispose(bool disposing )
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.valueChangeTimer = new System.Windows.Forms.Timer(this.components);
			this.valueClickTimer = new System.Windows.Forms.Timer(this.components);
			this.shuttleJogTimer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// valueChangeTimer
			// 
			this.valueChangeTimer.Interval = 15;
			this.valueChangeTimer.Tick += new System.EventHandler(this.valueChangeTimer_Tick);
			// 
			// valueClickTimer
			// 
			this.valueClickTimer.Interval = 200;
			this.valueClickTimer.Tick += new System.EventHandler(this.valueClickTimer_Tick);
			// 
			// shuttleJogTimer
			// 
			this.shuttleJogTimer.Tick += new System.EventHandler(this.shuttleJogTimer_Tick);
			this.ResumeLayout(false);

		}
		#endregion

		public enum IndicatorType { Line, Dot, KnobArc }

		private IndicatorType indicator;
		public IndicatorType Indicator
		{
			get { return indicator; }
			set { indicator = value; }
		}

		/// <summary>
		/// Colour of the outer ring: Aquamarine while focused, LightGray otherwise.
		/// </summary>
		private Color selectColor = Color.LightGray;

		/// <summary>
		/// No clamping happens here. Assigning the current value does nothing, so there is no
		/// repaint and no ValueChanged.
		/// </summary>
		public virtual int Value
		{
			get	{ return value;	}
			set
			{
				if (this.value != value)
				{
					this.value = value;
					this.Invalidate();
					OnValueChanged();
				}
			}
		}

		public KnobBase()
		{
			InitializeComponent();
			this.DoubleBuffered = true;
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			pe.Graphics.SmoothingMode = SmoothingMode.HighQuality;

			// create the blend pattern for the brush
			Blend blend = new Blend(9);			
			blend.Factors =		new float[] { 0f, 0.2f, 0.5f, 0.7f, 1f, 0.7f, 0.5f, 0.2f, 0f};
			blend.Positions =	new float[] { 0f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f, 0.8f, 1f};

			// draw the outermost circle
			Rectangle rect = new Rectangle(0, 0, this.Width, this.Width);
			// The rectangle is sized from Width alone, so the knob is drawn as a circle even if
			// Height differs.
			rect.Inflate(-2, -2);
			pe.Graphics.FillEllipse(new SolidBrush(selectColor), rect);
			pe.Graphics.DrawEllipse(new Pen(Color.Black, 1), rect);

			// draw the inner circle with a blend
			rect.Inflate(-3,-3);

			// Example: Width 50 gives an outer rect of 46 and an inner one of 40, so radius =
			// round(39 / 2) = 20, with 19.5 rounded away from zero.
			this.radius = (int)Math.Round((double)(rect.Width-1)/2, 0, MidpointRounding.AwayFromZero);
			LinearGradientBrush b = new LinearGradientBrush(
				rect, Color.Black, Color.SlateGray, 45, true);
			b.Blend = blend;
			pe.Graphics.FillEllipse(b, rect);

			// cleanup
			b.Dispose();

			// Draw the value indicator.
			switch (indicator)
			{
				case IndicatorType.Dot:
					Rectangle r = CalculateIndicatorRectangle();
					pe.Graphics.FillEllipse(Brushes.Red, r);
					break;

				case IndicatorType.Line:
					Point point1;
					Point point2;
					CalculateLineEndPoints(out point1, out point2);
					pe.Graphics.DrawLine(Pens.White, point1, point2);
					break;

				// An arc along the rim, 30 degrees wide and centred on the value.
				case IndicatorType.KnobArc:
					// DrawArc measures angles clockwise on screen, while valueAngle runs
					// counterclockwise as in the line and dot maths, hence the negation.
					using (Pen p = new Pen(Color.Red, 2))
						pe.Graphics.DrawArc(p, rect, (float)(-valueAngle - 15), 30);
					break;
			}
			
			base.OnPaint(pe);
		}

		private void valueChangeTimer_Tick(object sender, System.EventArgs e)
		{
			if (countUp)
				Value++;
			else
				Value--;
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			this.selectColor = Color.Aquamarine;
			this.Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			this.selectColor = Color.LightGray;
			this.valueChangeTimer.Stop();
			this.Invalidate();
		}


		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// The right button counts up and the left counts down. Select then moves focus here so
			// keys and the focus colour follow.
			if (e.Button == MouseButtons.Right)
			{
				StartIncreasing();
			}
			else if (e.Button == MouseButtons.Left)
			{
				StartDecreasing();
			}

			this.Select();
		}

		private void StartDecreasing()
		{
			this.countUp = false;
			this.Value--;
			this.valueClickTimer.Start();
		}

		private void StartIncreasing()
		{
			this.countUp = true;
			this.Value++;
			this.valueClickTimer.Start();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			StopIncreaseDecrease();
		}

		/// <summary>
		/// Shared end of a mouse gesture. It stops both repeat timers and reports ValueDoneChanging
		/// even when the press changed nothing.
		/// </summary>
		private void StopIncreaseDecrease()
		{
			this.valueChangeTimer.Stop();
			this.valueClickTimer.Stop();

			if (this.ValueDoneChanging!=null)
				this.ValueDoneChanging(this, new EventArgs());
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel (e);

			// Each wheel message moves one step: a delta of 240 still moves by 1, and deltas
			// between -120 and 120 are ignored.
			if (e.Delta >= 120)
			{
				this.countUp = true;
				this.Value++;

				if (ValueDoneChanging!=null)
					ValueDoneChanging(this, new EventArgs());
			}
			else if (e.Delta <= -120)
			{
				this.countUp = false;
				this.Value--;

				if (ValueDoneChanging!=null)
					ValueDoneChanging(this, new EventArgs());
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown (e);

			switch (e.KeyCode)
			{
				case Keys.Up:
					countUp = true;
					this.Value++;
					this.valueClickTimer.Start();
					break;

				case Keys.Down:
					countUp = false;
					this.Value--;
					this.valueClickTimer.Start();
					break;

				// F13 ends a jog. It stops all three timers, reports ValueDoneChanging, and
				// restores the 15 ms repeat rate that F14–F23 overwrite.
				case Keys.F13:
					valueChangeTimer.Stop();
					valueClickTimer.Stop();
					shuttleJogTimer.Stop();
					if (ValueDoneChanging!=null)
						ValueDoneChanging(this, new EventArgs());
					valueChangeTimer.Interval = 15;
					break;

				// Jog speeds: F14–F17 step up every 500, 200, 100 and 20 ms, and F20–F23 step down
				// at the same rates.
				case Keys.F14:
					valueChangeTimer.Interval = 500;
					StartJogUp();
					break;

				case Keys.F15:
					valueChangeTimer.Interval = 200;
					StartJogUp();
					break;

				case Keys.F16:
					valueChangeTimer.Interval = 100;
					StartJogUp();
					break;

				case Keys.F17:
					valueChangeTimer.Interval = 20;
					StartJogUp();
					break;

				case Keys.F20:
					valueChangeTimer.Interval = 500;
					StartJogDown();
					break;

				case Keys.F21:
					valueChangeTimer.Interval = 200;
					StartJogDown();
					break;

				case Keys.F22:
					valueChangeTimer.Interval = 100;
					StartJogDown();
					break;

				case Keys.F23:
					valueChangeTimer.Interval = 20;
					StartJogDown();
					break;

				case Keys.F18:
				case Keys.F19:
				case Keys.Right:
					break;
			}
		}

		private void StartJogDown()
		{
			countUp = false;
			this.Value--;

			StartJog();
		}

		private void StartJogUp()
		{
			countUp = true;
			this.Value++;

			StartJog();
		}

		/// <summary>
		/// shuttleJogTimer raises ValueChanged on each tick even when Value has not moved.
		/// </summary>
		private void StartJog()
		{
			valueChangeTimer.Start();
			shuttleJogTimer.Start();
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp (e);
			// shuttleJogTimer is not stopped here, so after a jog key is released it keeps raising
			// ValueChanged until F13.
			valueChangeTimer.Stop();
			valueClickTimer.Stop();
			if (ValueDoneChanging!=null)
				ValueDoneChanging(this, new EventArgs());
		}

		/// <summary>
		/// Without this, Up and Down would move focus to another control instead of reaching
		/// OnKeyDown.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			if (keyData == Keys.Down || keyData == Keys.Up)
				return true;				

			return base.IsInputKey (keyData);
		}

		/// <summary>
		/// Screen y grows downwards, hence the minus on the sine term, so a valueAngle of 90 points
		/// straight up. Width is used for both centre coordinates, matching the circle drawn in
		/// OnPaint.
		/// </summary>
		private void CalculateLineEndPoints(out Point center, out Point edge)
		{
			center = new Point(this.Width/2, this.Width/2);

			edge = new Point();
			edge.X = (int)(center.X + radius * Math.Cos(valueAngle*Math.PI/180));
			edge.Y = (int)(center.Y - radius * Math.Sin(valueAngle*Math.PI/180));
		}

		/// <summary>
		/// Returns the 6×6 square for a dot centred 6 pixels inside the radius, on the same ray as
		/// the line indicator.
		/// </summary>
		private Rectangle CalculateIndicatorRectangle()
		{
			Point center = new Point(this.Width/2, this.Width/2);
			Point edge = new Point();
			edge.X = (int)(center.X + (radius-6) * Math.Cos(valueAngle*Math.PI/180));
			edge.Y = (int)(center.Y - (radius-6) * Math.Sin(valueAngle*Math.PI/180));
			
			int x1 = edge.X-3;
			int y1 = edge.Y-3;

			Rectangle rect = new Rectangle(x1, y1, 6, 6);
			return rect;
		}

		/// <summary>
		/// End of the 200 ms hold delay: the single step gives way to continuous stepping.
		/// </summary>
		private void valueClickTimer_Tick(object sender, System.EventArgs e)
		{
			this.valueClickTimer.Stop();
			this.valueChangeTimer.Start();
		}

		protected void OnValueChanged()
		{
			if (ValueChanged != null)
				ValueChanged(this, new EventArgs());
		}

		private void shuttleJogTimer_Tick(object sender, System.EventArgs e)
		{
			OnValueChanged();
		}

		private string toolTipText;
		public string ToolTipText
		{
			get { return toolTipText; }
			set	{ toolTipText = value; }
		}
	}
}
