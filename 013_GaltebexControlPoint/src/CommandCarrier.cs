using Galtebex.ControlPointLibrary;

namespace Galtebex.ControlPoint
{
    /// <summary>
    /// The polling worker's argument: it points at the command in progress.
    /// </summary>
    public class CommandCarrier
    {
        public SerialCommand command;
    }
}
