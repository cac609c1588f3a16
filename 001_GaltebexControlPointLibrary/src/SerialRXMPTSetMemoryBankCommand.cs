/*
 * For ICOM receivers, wraps a set-memory-bank command for address 74 in a plain passthrough
 * command. It sends the wrapper's bytes and hands decoding of the reply to the wrapper.
 */
using System;

namespace Galtebex.ControlPointLibrary
{
    public class SerialRXMPTSetMemoryBankCommand : SerialRXSetMemoryBankCommand
    {
        SerialMPTRXPassthroughCommand passthroughCmd;

        public SerialRXMPTSetMemoryBankCommand(UInt32 bank, Receiver.RXTYPE rxType)
            : base()
        {
            if (rxType == Receiver.RXTYPE.ICOM)
            {
                SerialRXSetMemoryBankCommand setBankCmd = new SerialRXSetMemoryBankCommand(74, bank);
                passthroughCmd = new SerialMPTRXPassthroughCommand(setBankCmd);
            }
            // Overwrites txCmd, which the parameterless base constructor leaves unbuilt, with the
            // wrapper's frame.
            txCmd = passthroughCmd.txCmd;
        }

        public override bool Decode(byte[] buffer)
        {
            return passthroughCmd.Decode(buffer);
        }
    }
}
