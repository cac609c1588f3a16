/*
 * A Button clipped to an ellipse. It paints an aqua pill in ForeColor over the standard button
 * face, then draws its Image centred and made transparent for TransparentColor. While the left
 * button is held, the image is nudged one pixel down and right. The elliptical Region is rebuilt
 * on every size change, so painting and clicks stay inside the ellipse.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace Galtebex.ZenmeLia
{
	/// <summary>
	/// A round button drawn in an aqua pill style.
	/// </summary>
	public class RoundButton : Button
	{
		private IContainer components;

		public RoundButton()
		{
			InitializeComponent();
			SetRegion();
		}

		private Color transparentColor;
		[Description("Sets the transparent color") , Category("Appearance")]
		public Color TransparentColor
		{
			get { return transparentColor; }
			set	{transparentColor = value;}
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);

			RectangleF r = new RectangleF(0, 0, this.Width, this.Height);
			DrawStyleHelper.DrawAquaPill(pe.Graphics, r, this.ForeColor, Orientation.Vertical);

			if (this.Image != null)
			{
				// A copy is made transparent on each paint, leaving Image itself unchanged. The
				// copy is disposed after drawing.
				Bitmap bmp = new Bitmap(this.Image);
				bmp.MakeTransparent(transparentColor);
				// Example: a 40×40 button with a 16×16 image draws it at (13, 13), or at (14, 14)
				// while pressed.
				float xPos = (r.Width-this.Image.Size.Width)/2.0f + 1;
				float yPos = (r.Height-this.Image.Size.Height)/2.0f + 1;

				if (leftMouseButtonDown)
				{
					xPos++;
					yPos++;
				}

				pe.Graphics.DrawImage(bmp, xPos, yPos);
				bmp.Dispose();
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			SetRegion();
		}

		private void SetRegion()
		{
			Rectangle r = new Rectangle(0, 0, this.Width, this.Height);
			// Inset by one pixel so the ellipse edge falls inside the control bounds.
			r.Inflate(-1,-1);

			GraphicsPath gp = new GraphicsPath();
			gp.AddEllipse(r);
			this.Region = new Region(gp);
			gp.Dispose();
		}
		
		private bool leftMouseButtonDown = false;
		protected override void OnMouseDown(MouseEventArgs mevent)
		{
			base.OnMouseDown(mevent);
			leftMouseButtonDown = (mevent.Button == MouseButtons.Left);
		}

		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			base.OnMouseUp(mevent);
			leftMouseButtonDown = false;
			this.Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			// Leaving clears the pressed offset without a repaint; the next paint draws the image
			// in its resting place.
			leftMouseButtonDown = false;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region new Windows Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.ResumeLayout(false);
		}
		#endregion

	}
}
