/*
 * Picks the inner start-scan command from the receiver type and version, all at address 74. ICOM
 * uses the binary start-scan command in a plain passthrough. AOR5000 and SR2200 use the ASCII "MS"
 * commands in an AOR passthrough. The wrapper's bytes become this command's txCmd and the wrapper
 * decodes the reply.
 */
using System;

namespace Galtebex.ControlPointLibrary
{
    public class SerialRXMPTStartMemoryScanCommand : SerialRXStartMemoryScanCommand
    {
        SerialMPTRXPassthroughCommand passthroughCmd;

        public SerialRXMPTStartMemoryScanCommand(UInt32 bank, Receiver.RXTYPE rxType, SerialRXAORVersionCommand.AORRXVersion version)
            : base()
        {
            if (rxType == Receiver.RXTYPE.ICOM)
            {
                SerialRXStartMemoryScanCommand startScanCmd = new SerialRXStartMemoryScanCommand(74, bank);
                passthroughCmd = new SerialMPTRXPassthroughCommand(startScanCmd);
            }
            else if(rxType == Receiver.RXTYPE.AOR5000)
            {
                // Only AR5000 gets the unpadded bank number; any other version uses the two-digit
                // AR5001D format.
                if(version == SerialRXAORVersionCommand.AORRXVersion.AR5000)
                {
                    SerialRXStartAORMemoryScanCommand startScanCmd = new SerialRXStartAORMemoryScanCommand(74, bank);
                    passthroughCmd = new SerialMPTRXAORPassthroughCommand(startScanCmd);
                }
                else
                {
                    SerialRXStartAOR5001DMemoryScanCommand startScanCmd = new SerialRXStartAOR5001DMemoryScanCommand(74, bank);
                    passthroughCmd = new SerialMPTRXAORPassthroughCommand(startScanCmd);
                }
            }
            else if(rxType == Receiver.RXTYPE.SR2200)
            {
                // SR2200 shares the AR5000 form, with the bank number unpadded.
                SerialRXStartAORMemoryScanCommand startScanCmd = new SerialRXStartAORMemoryScanCommand(74, bank);
                passthroughCmd = new SerialMPTRXAORPassthroughCommand(startScanCmd);
            }
            txCmd = passthroughCmd.txCmd;
        }

        public override bool Decode(byte[] buffer)
        {
            return passthroughCmd.Decode(buffer);
        }
    }
}
