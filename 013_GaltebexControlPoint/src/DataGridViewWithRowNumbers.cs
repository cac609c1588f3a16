using System.Drawing;
using System.Windows.Forms;

namespace Galtebex.ControlPoint
{
    /// <summary>
    /// A grid that writes each row's number in its row header. The rows of the memory grid are
    /// the receiver's memory channels, so the number shown is the channel number (the row index).
    /// </summary>
    public class DataGridViewWithRowNumbers : DataGridView
    {
        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            base.OnRowPostPaint(e);
            Rectangle header = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, RowHeadersWidth, e.RowBounds.Height);
            TextRenderer.DrawText(e.Graphics, e.RowIndex.ToString(), RowHeadersDefaultCellStyle.Font ?? Font, header,
                RowHeadersDefaultCellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
        }
    }
}
