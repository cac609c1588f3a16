/*
 * A panel that shows one image drawn over its whole area. Setting Image resizes the panel to that
 * image and then invalidates it, so the next OnPaint draws the new image.
 */
using System.Windows.Forms;
using System.Drawing;
namespace Galtebex.ControlPointLibrary
{
    public class DopPictureBox : Panel
    {
        private Image image;
        public Image Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
                // The panel takes the image's size; a null image clears it and keeps the size.
                if (image != null)
                {
                    this.Height = image.Height;
                    this.Width = image.Width;
                }
                // Queues a repaint so a null image also erases the old picture.
                this.Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (image != null)
            {
                // Drawing uses the panel's current size, so a later resize stretches the image to
                // fill it.
                e.Graphics.DrawImage(image,new Rectangle(0,0,this.Width,this.Height));
            }
        }

        private PictureBoxSizeMode sizeMode;
        public PictureBoxSizeMode SizeMode
        {
            get
            {
                return sizeMode;
            }
            set
            {
                sizeMode = value;
            }
        }
    }
}
