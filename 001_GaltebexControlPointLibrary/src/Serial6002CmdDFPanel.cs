/*
 * Decodes the direction finder's panel status reply into averages, sweep rate and four switch
 * states. The base class splits the reply into fields. Field 1 selects the averages, field 2 the
 * sweep rate, and field 3 holds a bit-flag character. Each property keeps its value from the last
 * successful decode.
 */
using System.Linq;
using Averages = Galtebex.ControlPointLibrary.DirectionFinder.Averages;
using SweepRate = Galtebex.ControlPointLibrary.DirectionFinder.SweepRate;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Remote direction finder panel status. Form the send back to PC
    /// </summary>
    public class Serial6002CmdDFPanel : Serial6002DFCommand
    {
        // averages, sweep rate, state of the calibrate button, pulse, dimmed, and attenuator

        //  a is average, 0-4: 1, 2, 5, 10, or 20 averages, respecitively
        //  s is sweep rate, 0-4: 0, 300, 600, 1200, and 2400 Hz
        //  flags character, offset from '0': bit 0 clear = dimmed, bit 1 = attenuator,
        //  bit 2 = pulse, bit 3 = calibrate on

        private Averages averages;
        public Averages Averages { get { return averages;} }

        private SweepRate sweepRate;
        public SweepRate SweepRate { get { return sweepRate; } }

        private bool calOn;
        public bool CalOn { get { return calOn; } }

        private bool pulse;
        public bool Pulse { get { return pulse; } }

        private bool dimmed;
        public bool Dimmed { get { return dimmed; } }

        private bool attenuator;
        public bool Attenuator { get { return attenuator; } }

#region Construction

        public Serial6002CmdDFPanel()
            : base(DirectionFinder.GET_PANEL_SETTINGS)
        {
            this.Name = "DFPNL";
        }
#endregion

#region Methods

        public override bool Decode(byte[] buffer)
        {
            // msgFields is replaced by a new four-entry array on every call. It must be in place
            // before base.Decode runs, since the fields read below come from that same array.
            this.msgFields = new string[4];
            if (base.Decode(buffer))
            {
                byte flags;

                //Averages
                byte averageChar = (byte)msgFields[1][0];
                // Only the characters '0' to '4' are mapped. Any other character leaves averages
                // at its previous value, and the same holds for the sweep rate switch below.
                switch (averageChar)
                {
                    case 0x30:
                        averages = Averages.AVG1;
                        break;
                    case 0x31:
                        averages = Averages.AVG2;
                        break;
                    case 0x32:
                        averages = Averages.AVG5;
                        break;
                    case 0x33:
                        averages = Averages.AVG10;
                        break;
                    case 0x34:
                        averages = Averages.AVG20;
                        break;
                }

                //SweepRate
                byte rateChar = (byte)msgFields[2][0];
                switch (rateChar)
                {
                    case 0x30:
                        sweepRate = SweepRate.SWP0;
                        break;
                    case 0x31:
                        sweepRate = SweepRate.SWP300;
                        break;
                    case 0x32:
                        sweepRate = SweepRate.SWP600;
                        break;
                    case 0x33:
                        sweepRate = SweepRate.SWP1200;
                        break;
                    case 0x34:
                        sweepRate = SweepRate.SWP2400;
                        break;
                }

                //DCAP
                flags = (byte)msgFields[3][0];
                // The flag character is taken relative to '0' before masking. For example, '6'
                // gives 6, binary 0110, so dimmed, attenuator and pulse are true and calibrate is
                // false. Dimmed is set when bit 0 is clear, the opposite sense of the other three
                // bits.
                dimmed = ((flags - 0x30) & 1) == 0;
                attenuator =  ((flags - 0x30) & 2) > 0;
                pulse = ((flags - 0x30) & 4) > 0;
                calOn = ((flags - 0x30) & 8) > 0;

                return true;
            }
            else
                return false;
        }

#endregion
    }
}
