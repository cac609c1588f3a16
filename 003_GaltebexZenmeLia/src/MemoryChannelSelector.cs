using System.Windows.Forms;
using Galtebex;

namespace Galtebex.ZenmeLia
{
    /// <summary>
    /// Passes the sender and the new value as a decimal.
    /// </summary>
    public delegate void ValueChangedHandler(object sender, decimal value);
} // end of Galtebex.ZenmeLia namespace
