/*
 * Builds the binary start-scan body 14, 34. The reply counts as success when it has at least 6
 * bytes and byte 5 is 0x5A.
 */
using System;

namespace Galtebex.ControlPointLibrary
{
    public class SerialRXStartMemoryScanCommand : SerialRXCommand
    {
        public SerialRXStartMemoryScanCommand() : base() { }

        public SerialRXStartMemoryScanCommand(UInt32 address, UInt32 bank)
            : base()
        {
            char[] cmd = new char[2];
            cmd[0] = (char)14;
            cmd[1] = (char)34;
            MakeTxCmd(address,cmd);
        }

        public override bool Decode(byte[] buffer)
        {
            // The length check comes first so short replies return false instead of indexing past
            // the end.
            if (buffer.Length >= 6 && buffer[5] == 0x5A)
                return true;
            return false;
        }
    }
}
