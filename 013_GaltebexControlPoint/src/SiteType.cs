using System;
using Galtebex.ControlPointLibrary;

namespace Galtebex.ControlPoint
{
    /// <summary>
    /// The kind of a local site: which direction finder it has and how it is reached. The enum
    /// orders match the DF and link combo boxes of SiteDialogPage, which cast their indices.
    /// </summary>
    public class SiteType
    {
        public enum DFType { DDF6001 = 0, MPT = 1 }
        public enum ComType { POLLED = 0, LOCALCOM, MODEM, TCP, UDP }

        private DFType directionFinderType;
        private ComType communicationsType;

        public SiteType(DFType dfType, ComType comType)
        {
            directionFinderType = dfType;
            communicationsType = comType;
        }

        public DFType DirectionFinderType
        {
            get { return directionFinderType; }
        }

        public ComType CommunicationsType
        {
            get { return communicationsType; }
        }
    }

    /// <summary>
    /// Raised by a SiteDialogPage when its site type changes; the handler builds addedSite to
    /// replace removedSite.
    /// </summary>
    public class SiteDialogSiteEventArgs : EventArgs
    {
        public SiteType siteType;
        public LocalSite addedSite;
        public LocalSite removedSite;

        public SiteDialogSiteEventArgs(SiteType siteType, LocalSite addedSite, LocalSite removedSite)
        {
            this.siteType = siteType;
            this.addedSite = addedSite;
            this.removedSite = removedSite;
        }
    }

    /// <summary>
    /// Carries the polled COM port between a SiteDialogPage and the main window.
    /// </summary>
    public class SiteDialogPolledPortEventArgs : EventArgs
    {
        public string polledPort;

        public SiteDialogPolledPortEventArgs(string polledPort)
        {
            this.polledPort = polledPort;
        }
    }
}
