using Galtebex.ControlPointLibrary;

namespace Galtebex.ControlPoint
{
    /// <summary>
    /// The polling worker's argument: it points at the command in progress, so that the
    /// progress handler on the UI thread can finish that command.
    /// </summary>
    public class CommandCarrier
    {
        public SerialCommand command;
    }
}
