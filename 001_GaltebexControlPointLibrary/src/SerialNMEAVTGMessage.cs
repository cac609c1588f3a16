/*
 * Decodes an NMEA VTG sentence into true heading, magnetic heading and speed, read from fields 1,
 * 3 and 7 of the nine-field split that the base class performs.
 */
using System;
using System.Globalization;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// NMEA VTG Message (Heading based on Movement)
    /// </summary>
    public class SerialNMEAVTGMessage : SerialNMEAMessage
    {
        private double trueHeading;

        public double TrueHeading { get { return trueHeading; } }

        private double magneticHeading;

        public double MagneticHeading { get { return magneticHeading; } }

        private double speed;

        public double Speed { get { return speed; } }

#region Contruction

        public SerialNMEAVTGMessage()
        {
            this.Name = "GPVTG";
        }

#endregion

#region Methods
        public override bool Decode(byte[] buffer)
        {
            this.msgFields = new string[9];
            if (base.Decode(buffer))
            {
                try
                {
                    // An empty field or a value that cannot be parsed makes Decode return false,
                    // but any heading stored before that point keeps its new value.
                    if (msgFields[1].Length > 0)
                    {
                        // InvariantCulture makes the decimal separator a period whatever the
                        // machine's regional settings.
                        trueHeading = Convert.ToDouble(msgFields[1], CultureInfo.InvariantCulture);
                    }
                    else
                        return (false);

                    if (msgFields[3].Length > 0)
                    {
                        magneticHeading = Convert.ToDouble(msgFields[3], CultureInfo.InvariantCulture);
                    }
                    else
                        return(false);

                    if (msgFields[7].Length > 0)
                    {
                        // Field 7 is the last one read; the other fields of the sentence are
                        // ignored.
                        speed = Convert.ToDouble(msgFields[7], CultureInfo.InvariantCulture);
                    }
                    else
                        return (false);
                }
                catch (Exception) { return (false); }

                return (true);
            }
            else
                return (false);
        }
#endregion
    }
}
