using System;
using System.Windows.Forms;
using System.Drawing;

namespace Galtebex.ZenmeLia
{
	/// <summary>
	/// A combo box that draws each color name next to a swatch of that color.
	/// </summary>
	public class ColorComboBox : ComboBox
	{
		public ColorComboBox()
		{
			this.DropDownStyle = ComboBoxStyle.DropDown;
			this.DrawMode = DrawMode.OwnerDrawFixed;
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			base.OnDrawItem(e);
			
			// background
			Rectangle r = e.Bounds;
			// The swatch is a square of the row height less 4, placed 2 px in: an 18 px row gives
			// a 14 px swatch and text from 18 px.
			r.Inflate(0, -2);
			r.Location = new Point(r.Left+2, r.Top);
			r.Width = r.Height;

			// An index of -1 draws nothing here.
			if (e.Index >= 0)
			{
				string s = this.Items[e.Index] as string;

				Color c = Color.FromName(s);

				e.Graphics.FillRectangle(new SolidBrush(c), r);
				e.Graphics.DrawRectangle(new Pen(Color.Black), r);

				e.Graphics.DrawString(s, this.Font, new SolidBrush(Color.Black), new PointF(r.Right + 2, r.Top));
			}
		}
	}
}
