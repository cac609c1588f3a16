using System.Collections.Generic;
using System.Linq;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Defines a queue for all ICOM to display RX commands. A queue of Serial6002RXICOMCommand type objects are created and kept for sending to each ICOM display device. Elements are added or
    /// removed from teh queue and the queue may be purged as needed. 
    /// </summary>
    public class ICOMRXCmdControl
    {
        public Queue<Serial6002RXICOMCommand> icomCmdQueue;
        public bool sendingBlocked;

        public ICOMRXCmdControl()
        {
            icomCmdQueue = new Queue<Serial6002RXICOMCommand>();
        }
        //////////////////////////////////////////////////////////////////////////////////////////
        //
        //   This function appends a ICOM RX command to the old command queue 
        //
        public bool AddCommandToQueue(Serial6002RXICOMCommand cmd)
        {
            // While sending is blocked, new commands are refused rather than held back.
            if (sendingBlocked)
            {
                return false;
            }
            // Commands that have already timed out are never queued.
            if (!cmd.TimedOut)
            {
                icomCmdQueue.Enqueue(cmd);
                return true;
            }
            return false;
        }

        //////////////////////////////////////////////////////////////////////////////////////////
        //
        //   This function removes a ICOM RX command from the command queue first in first out.
        //
        public void RemoveCommandFromQueue()
        {
            // Throws if the queue is empty; callers must check first.
            icomCmdQueue.Dequeue();
        }

        //////////////////////////////////////////////////////////////////////////////////////////
        //
        //   This function returns the next ICOM RX command that needs to be sent
        //
        public Serial6002RXICOMCommand NextCommand()
        {
            Serial6002RXICOMCommand cmd;
            if (icomCmdQueue.Count > 0)
            {
                cmd = icomCmdQueue.Peek();
            }
            else
            {
                return null;
            }
            // A command that was never sent is returned so it goes out first.
            if (cmd.nTimesSent == 0)
            {
                return cmd;
            }
            // An answered head is dropped and the next one is returned, which may itself be a
            // command already sent.
            if (cmd.rcvd)
            {
                icomCmdQueue.Dequeue();
                if (icomCmdQueue.Count > 0)
                {
                    cmd = icomCmdQueue.Peek();
                    return cmd;
                }
                return null;
            }
            // A timed-out head is returned again for resending; a head that was sent and is still
            // waiting gives null so nothing else goes ahead of it.
            if (cmd.TimedOut)
            {
                return cmd;
            }
            return null;
        }

        public void ClearQueue()
        {
            icomCmdQueue.Clear();
        }
    }
}
