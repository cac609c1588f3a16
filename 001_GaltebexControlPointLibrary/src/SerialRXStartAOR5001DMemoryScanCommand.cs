/*
 * Builds the AR5001D start-scan text, "MS", a two-digit bank number, then CR LF.
 */
using System;

namespace Galtebex.ControlPointLibrary
{
    public class SerialRXStartAOR5001DMemoryScanCommand : SerialRXStartMemoryScanCommand
    {
        public SerialRXStartAOR5001DMemoryScanCommand(UInt32 address, UInt32 bank)
        {
            // Bank 3 gives "MS03\r\n"; bank 123 gives "MS123\r\n", since "00" only sets a minimum
            // width.
            string cmd = "MS" + bank.ToString("00") + "\r\n";
            char[] asciiCmd = cmd.ToCharArray();
            MakeTxCmd(address, asciiCmd);
        }
    }
}
