using System;

namespace Galtebex.NetworkMessaging
{
    // Summary:
    //     Represents a delete operation of a site
    [Serializable]
    public class NetworkDeleteSitePacket : NetworkPacket
    {
        /// <summary>
        /// Adds no fields; name and number pass unchanged to the base packet.
        /// </summary>
        public NetworkDeleteSitePacket(string siteName, int siteNum) : base(siteName, siteNum) { }
    }
}
