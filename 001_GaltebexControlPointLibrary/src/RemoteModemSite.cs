/*
 * A remote site type that adds nothing to RemoteCOMSite and only passes the parent form on to it.
 */
using System.Windows.Forms;
using GPSTimeSynchronizer = Galtebex.GPSTime.GPSTimeSynchronizer;

namespace Galtebex.ControlPointLibrary
{
    public class RemoteModemSite : RemoteCOMSite
    {
        public RemoteModemSite(Form parent)
            : base(parent)
        {
        }
    }
}
