/*
 * Asks an AOR receiver for its version text ("VR" followed by CR LF) and reads the reply into
 * Version. Decode accepts only a reply framed by FE FE E0 at the start and FD at the end, whose
 * byte 3 equals txCmd[2].
 */
using System;
using System.Text;

namespace Galtebex.ControlPointLibrary
{
    public class SerialRXAORVersionCommand : SerialRXCommand
    {
        public enum AORRXVersion { AR5000, AR5001};
        AORRXVersion version;
        public AORRXVersion Version { get { return version; } }


        public SerialRXAORVersionCommand(UInt32 address) : base()
        {
            Name = "Get Version";
            char[] cmd = new char[4];
            cmd[0] = 'V';
            cmd[1] = 'R';
            cmd[2] = '\r';
            cmd[3] = '\n';
            MakeTxCmd(address, cmd);
        }

        public override bool Decode(byte[] buffer)
        {
            if (buffer[0] != 0xFE || buffer[1] != 0xFE || buffer[2] != 0xE0 ||
                    buffer[3] != txCmd[2] || buffer[buffer.Length - 1] != 0xFD)
                return false;
            // Takes the text from index 3 up to, but not including, the final FD byte.
            string versionStr = System.Text.Encoding.ASCII.GetString(buffer, 3, buffer.Length - 4);
            // "5001D" is tested first, so a reply containing both markers counts as AR5001.
            if (versionStr.Contains("5001D"))
                version = AORRXVersion.AR5001;
            else if (versionStr.Contains("VER-"))
                version = AORRXVersion.AR5000;
            else
                return false;
            return true;
        }
    }
}
