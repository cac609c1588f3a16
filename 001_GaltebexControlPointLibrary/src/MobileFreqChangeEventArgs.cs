/*
 * Carries one frequency value as event data; the constructor sets it and it can only be read
 * afterward.
 */
using System;

namespace Galtebex.ControlPointLibrary
{
    public class MobileFreqChangeEventArgs:EventArgs
    {
        private double frequency;

        public double Frequency
        {
            get { return frequency; }
        }

        public MobileFreqChangeEventArgs(double frequency)
        {
            this.frequency = frequency;
        }
    }
}
