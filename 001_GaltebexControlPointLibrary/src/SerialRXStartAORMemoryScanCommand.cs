/*
 * Builds the AOR start-scan text, "MS", the bank number, then CR LF.
 */
using System;

namespace Galtebex.ControlPointLibrary
{
    public class SerialRXStartAORMemoryScanCommand : SerialRXStartMemoryScanCommand
    {
        public SerialRXStartAORMemoryScanCommand(UInt32 address, UInt32 bank)
        {
            // No padding here, so bank 3 gives "MS3\r\n".
            string cmd = "MS" + bank.ToString() + "\r\n";
            char[] asciiCmd = cmd.ToCharArray();
            MakeTxCmd(address, asciiCmd);
        }
    }
}
