/*
 * Builds the binary stop-scan body 14, 0 for the given address.
 */
using System;

namespace Galtebex.ControlPointLibrary
{
    public class SerialRXStopMemoryScanCommand : SerialRXCommand
    {
        /// <summary>
        /// Leaves the command unbuilt for subclasses that set txCmd themselves.
        /// </summary>
        public SerialRXStopMemoryScanCommand() : base() { }

        public SerialRXStopMemoryScanCommand(UInt32 address)
            : base()
        {
            char[] cmd = new char[2];
            cmd[0] = (char)14;
            cmd[1] = (char)0;
            MakeTxCmd(address,cmd);
        }
    }
}
