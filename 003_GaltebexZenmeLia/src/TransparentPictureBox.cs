using System.Drawing;
using System.Windows.Forms;

namespace Galtebex.ZenmeLia
{
	/// <summary>
	/// A picturebox that lets you choose an image and a transparent color.
	/// </summary>
	public class TransparentPictureBox : PictureBox
	{
		private System.ComponentModel.IContainer components;

		public TransparentPictureBox()
		{
			InitializeComponent();

			if (this.Image != null)
			{
				Bitmap b = new Bitmap(this.Image);
				b.MakeTransparent(transparentColor);
				this.Image = b;
			}
		}

		private Color transparentColor;
		/// <summary>
		/// Only a change of colour reprocesses the Image; an Image assigned afterwards is shown
		/// unchanged until the colour changes again.
		/// </summary>
		public Color TransparentColor
		{
			get { return transparentColor; }
			set
			{
				// if transparent color is changing
				if (value != transparentColor)
				{
					transparentColor = value;

					// redraw image with transparent color
					if (this.Image != null)
					{
						// MakeTransparent exists only on Bitmap, so the current Image is copied
						// into a new Bitmap and the copy replaces it.
						Bitmap b = new Bitmap(this.Image);
						b.MakeTransparent(transparentColor);
						this.Image = b;
					}
				}
			}
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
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

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
