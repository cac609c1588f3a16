/*
 * Builds a three-byte set-memory-bank command: 8, 160, then the bank number as one char. It
 * expects a 7-byte reply.
 */
using System;

namespace Galtebex.ControlPointLibrary
{
    public class SerialRXSetMemoryBankCommand : SerialRXCommand
    {
        /// <summary>
        /// Leaves the command unbuilt for subclasses that set txCmd themselves.
        /// </summary>
        public SerialRXSetMemoryBankCommand() : base() { }

        public SerialRXSetMemoryBankCommand(UInt32 address, UInt32 bank)
            : base()
        {
            char[] cmd = new char[3];
            cmd[0] = (char)8;
            cmd[1] = (char)160;
            cmd[2] = (char)bank;
            MakeTxCmd(address, cmd);
            rcvLength = 7;
        }
    }
}
