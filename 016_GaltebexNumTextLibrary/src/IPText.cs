using System.Windows.Forms;

namespace Galtebex.NumTextLibrary
{
    /// <summary>
    /// A text box for a dotted IPv4 address: only digits and dots can be typed.
    /// </summary>
    public class IPText : TextBox
    {
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.')
                e.Handled = true;
            base.OnKeyPress(e);
        }
    }
}
