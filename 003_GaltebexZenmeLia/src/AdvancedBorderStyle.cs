/*
 * Declares sixteen named border styles, with None first so it is the enum's default value.
 */
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Design;

namespace Galtebex.ZenmeLia
{
    public enum AdvancedBorderStyle
    {
        None,
        Dashed,
        Dotted,
        Inset,
        Outset,
        Solid,
        Adjust,
        Bump,
        Etched,
        Flat,
        Raised,
        RaisedInner,
        RaisedOuter,
        Sunken,
        SunkenInner,
        SunkenOuter
    };
}
