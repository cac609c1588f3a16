using System;
using System.Linq;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// NEMA compass message. Sent from the on board compass. In use by Windows based
    /// applications for several years. HDM if the magnetic heading
    /// </summary>
    public class SerialNMEACompassMessage : SerialNMEAMessage
    {
        // heading degrees, survey numbering system. north = 0, rotation in a cw direction (clock hands)
        private double magneticHeading;
        public double MagneticHeading { get { return magneticHeading; } }

        public SerialNMEACompassMessage() 
        {
            this.Name = "HCHDM";
        }

        public override bool Decode(byte[] buffer)
        {
            // Field 1 holds the heading; an empty or non-numeric field throws and returns false
            // with the old heading kept.
            this.msgFields = new string[3];
            if (base.Decode(buffer))
            {
                try
                {
                    magneticHeading = Convert.ToDouble(msgFields[1], System.Globalization.CultureInfo.InvariantCulture);
                    return true;
                }
                catch (Exception) { return false; }
            }
            else
                return false;
        }
    }
}
