using System;
using Galtebex.GeoConversion;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Class for holding a remote slave data message
    /// </summary>
    public class RemoteSlaveDataMessageHolder : RemoteFixedMessage
    {
        /// <summary>
        /// gets/sets the remote modem's 
        /// heading
        /// </summary>
        virtual public Int32 heading { get; set; }

        /// <summary>
        /// Gets/Sets the remote modem's 
        /// bearing
        /// </summary>
        virtual public Int32 bearing { get; set; }

        /// <summary>
        /// Gets/Sets the remote modem's 
        /// signal meter reading
        /// </summary>
        virtual public Int32 sMeter { get; set; }

        /// <summary>
        /// Gets/Sets the remote modem's 
        /// location
        /// </summary>
        virtual public GeographicalLocation location { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public RemoteSlaveDataMessageHolder() : base() { }
    }
}
