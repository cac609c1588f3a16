using System;
using Galtebex.ControlPointLibrary;

namespace Galtebex.ControlPoint
{
    /// <summary>
    /// A volume or squelch value chosen for one site's receiver.
    /// </summary>
    public class RXAdjustEventArgs : EventArgs
    {
        private int value;
        private LocalSite site;

        public RXAdjustEventArgs(int value, LocalSite site)
        {
            this.value = value;
            this.site = site;
        }

        public int Value
        {
            get { return value; }
        }

        public LocalSite Site
        {
            get { return site; }
        }
    }
}
