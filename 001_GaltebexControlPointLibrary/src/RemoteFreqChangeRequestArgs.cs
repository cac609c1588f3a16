using System;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Carries the frequency a remote site asks the network to change to.
    /// </summary>
    public class RemoteFreqChangeRequestArgs : EventArgs
    {
        public double frequency;

        public RemoteFreqChangeRequestArgs(double frequency)
        {
            this.frequency = frequency;
        }
    }
}
