/*
 * For ICOM receivers, wraps a stop-scan command for address 74 in a passthrough command. It sends
 * the wrapper's bytes and hands reply decoding to the wrapper.
 */
namespace Galtebex.ControlPointLibrary
{
    public class SerialRXMPTStopMemoryScanCommand : SerialRXStopMemoryScanCommand
    {
        SerialMPTRXPassthroughCommand passthroughCmd;

        public SerialRXMPTStopMemoryScanCommand(Receiver.RXTYPE rxType)
            : base()
        {
            if (rxType == Receiver.RXTYPE.ICOM)
            {
                SerialRXStopMemoryScanCommand stopScanCmd = new SerialRXStopMemoryScanCommand(74);
                passthroughCmd = new SerialMPTRXPassthroughCommand(stopScanCmd);
            }
            // Takes the wrapper's frame as this command's transmit bytes.
            txCmd = passthroughCmd.txCmd;
        }

        public override bool Decode(byte[] buffer)
        {
            return passthroughCmd.Decode(buffer);
        }
    }
}
