/*
 * Sends the AOR version request wrapped in an AOR passthrough command. It sends the wrapper's
 * bytes and hands reply decoding to the wrapper.
 */
using System;

namespace Galtebex.ControlPointLibrary
{
    public class SerialRXMPTAORVersionCommand : SerialRXAORVersionCommand
    {
        SerialMPTRXPassthroughCommand passthroughCmd;

        public SerialRXMPTAORVersionCommand(UInt32 address) : base(address)
        {
            SerialRXAORVersionCommand aorVersionCmd = new SerialRXAORVersionCommand(address);
            passthroughCmd = new SerialMPTRXAORPassthroughCommand(aorVersionCmd);
            // Replaces the bytes the base constructor built with the wrapped frame.
            txCmd = passthroughCmd.txCmd;
        }

        public override bool Decode(byte[] buffer)
        {
            return passthroughCmd.Decode(buffer);
        }
    }
}
