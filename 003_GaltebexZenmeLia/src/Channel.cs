/*
 * Holds a named channel with enabled and priority flags, and sets its antenna band again every
 * time the frequency is assigned.
 */
namespace Galtebex.ZenmeLia
{
    public class Channel
    {
        public const double VHFUpperLimit = 250.0;
        public const double UHF1UpperLimit = 500.0;
        public enum Antenna { NONE, VHF, UHF1, UHF2 };
        public Antenna antenna;
        public string Name;
        private double frequency;
        public bool Priority;
        public bool Enabled;

        public Channel(string name, double freq, bool enabled, bool priority)
        {
            this.Name = name;
            // Assigning through the property rather than the field makes the constructor set
            // antenna too.
            this.Frequency = freq;
            this.Enabled = enabled;
            this.Priority = priority;
        }

        public double Frequency
        {
            get
            {
                return this.frequency;
            }
            set
            {
                this.frequency = value;
                // Both limits use a strict less-than: 100.0 gives VHF, exactly 250.0 gives UHF1,
                // and 500.0 or more gives UHF2. This setter never assigns NONE.
                if (this.frequency < VHFUpperLimit)
                    this.antenna = Antenna.VHF;
                else if (this.frequency < UHF1UpperLimit)
                    this.antenna = Antenna.UHF1;
                else this.antenna = Antenna.UHF2; 
            }
        }
    }//public class Channel
}//namespace Galtebex.ZenmeLia
