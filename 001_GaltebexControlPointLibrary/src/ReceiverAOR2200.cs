/*
 * Reuses all AOR5000 receiver behaviour but tags the instance as an SR2200.
 */
using Galtebex.Utilities;
namespace Galtebex.ControlPointLibrary
{
    public class ReceiverAOR2200 : ReceiverAOR5000
    {
        public ReceiverAOR2200(LocalSite owner)
            : base(owner)
        {
            rxType = RXTYPE.SR2200;
        }
    }
}
