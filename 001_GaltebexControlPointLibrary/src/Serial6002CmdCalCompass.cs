/*
 * Builds three compass calibration commands for the 6002 serial protocol. Each one sets its port
 * and name and prepares its transmit bytes in the constructor. The start command also decodes the
 * replies sent during calibration: heading samples update a progress text, and a final noise score
 * line ends the run with the score and the magnetic environment. The abort and stop commands only
 * carry their byte strings and leave everything else to the base class.
 */
using System;
using System.Linq;
using System.Text;
using Galtebex.SerialLibrary;
using System.Windows.Forms;
using Galtebex.NetworkMonitoring;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
    public class SerialCalCompassCommand : Serial6002Command
    {
        // Decode values after calibration
        private string nextPos;
        public string NextPos {get {return (nextPos);}}

        private string noiseScore;
        public string NoiseScore { get { return noiseScore; } }

        private string magEnvironment;

        public string MagEnvironment { get { return magEnvironment; } }

        public SerialCalCompassCommand(byte port)
        {
            fPort = port;
            // Shown as progress until the first heading sample or the final result replaces it.
            nextPos = "Starting Calibration";
            this.Name = "Compass Calibration";
            this.MakeTxCmd();
        }

        private void MakeTxCmd()
        {
            txCmd = new byte[] {(byte)'=',(byte)'c',(byte)'e',(byte)'1',(byte)'\r'};
        }

        public override bool Decode(byte[] buffer)
        {
            StringBuilder str = new StringBuilder();
            // Each byte is widened to one char, so the string has one character per received byte
            // and its indices match the buffer.
            foreach (char ch in buffer)
                str.Append(ch);

            string rcvdString = str.ToString();

            // Check if reading is done

            if (rcvdString.Contains("Noise score"))
            {
                int idx;
                string subString;
                string[] subStringArray;

                idx = rcvdString.IndexOf(':');
                // The text after the first colon, for example "12,3", is split into noise score
                // and magnetic environment.
                subString = rcvdString.Substring(idx+1).Trim();
                subStringArray = subString.Split(',');
                noiseScore = subStringArray[0].Trim();
                // The text after the first colon is split at commas. Without a comma the magnetic
                // environment is empty, so "Noise score: 12" gives a noise score of "12". If there
                // is no colon, IndexOf returns -1 and the whole text is split.
                magEnvironment = subStringArray.Length > 1 ? subStringArray[1].Trim() : "";

                nextPos = "Done";
                return(true);
            }

            // Is this a sample of the heading?.

                if (buffer[0] != '$')
                    return (false);

                // A heading sample must be exactly seven bytes with the decimal point at index 4,
                // for example "$123.4" plus one terminating byte. The five characters after the
                // dollar sign, "123.4", become the progress text.
                if (buffer.Length != 7)
                    return (false);

                if (buffer[4] != '.')
                    return (false);

                // Yep, its a heading reading

                int pidx = rcvdString.IndexOf('$');
                if (pidx >= (0))
                {
                    nextPos = rcvdString.Substring(pidx + 1, 5);
                    return(true);
                }
                else
                {
                    return (false);
                }
        }
    }

    public class SerialAbortCompasCalibrationCmd : Serial6002Command
    {

        public SerialAbortCompasCalibrationCmd(byte port)
        {
            fPort = port;
            this.Name = "Abort Compass Calibration";
            this.MakeTxCmd();
        }

        private void MakeTxCmd()
        {
            txCmd = new byte[] { (byte)'=', (byte)'c', (byte)'e', (byte)'z', (byte)'\r' };
        }
    }
    public class SerialStopCompassCalibrationCmd : Serial6002Command
    {

        public SerialStopCompassCalibrationCmd(byte port)
        {
            fPort = port;
            this.Name = "Stop Compass Calibration";
            this.MakeTxCmd();
        }

        private void MakeTxCmd()
        {
            txCmd = new byte[] { (byte)'s', (byte)'\r' };
        }
    }
}
