using System;

using Galtebex.ControlPointLibrary;

namespace Galtebex.RemoteControlLibrary
{
    /// <summary>
    /// This class contains information needed for the remote poll worker function.
    /// </summary>
    public class RemotePollWorkerData
    {
        /// <summary>
        /// Allow radio modem to switch from transmit to receive (ms):
        /// </summary>
        public const int radioModemDelay = 150;

        /// <summary>
        /// Time of the next slot (ms after the start of the poll and bearing operations).
        /// </summary>
        public int slotTime;
        /// <summary>
        /// Number of slots used by poll-bearing operation.
        /// </summary>
        public int numberOfSlots;
        /// <summary>
        /// Start time of the synchronized poll-bearing period.
        /// </summary>
        public DateTime syncStartTime;
        /// <summary>
        /// The remote message that is sent to the mobiles.
        /// </summary>
        public RemoteMessage message;
        /// <summary>
        /// The number of times the remote messages will be transmitted during the time slot.
        /// </summary>
        public int times;

        /// <summary>
        /// Creates the worker data with all counters cleared.
        /// </summary>
        /// <param name="t">The tiem the next command will be transmitted.</param>
        public RemotePollWorkerData(DateTime t)
        {
            // slotTime counts milliseconds from syncStartTime, not a clock time, so it starts at
            // zero with the sync period itself.
            slotTime = 0;
            // Zero slots means no poll-bearing slots have been allotted yet; the worker fills this
            // in before polling.
            numberOfSlots = 0;
            // No message is attached at creation, so a reader of this field must handle null until
            // one is set.
            message = null;
            // The passed time becomes the base that every slot offset is added to, e.g. a slotTime
            // of 300 falls 300 ms after t.
            syncStartTime = t;
            // Zero transmissions until set, so an unset holder sends nothing during its slot.
            times = 0;
        }
    }

    /// <summary>
    /// This class is used by a delayed thread when a mobile dataupdate is requested from a
    /// synchronized poll and bearing operation.
    /// </summary>
    public class DelayedBearingUpdateTimeArgs : EventArgs
    {
        /// <summary>
        /// The time the event is to occur.
        /// </summary>
        public DateTime UpdateTime;
        /// <summary>
        /// The time slot the update takes place in.
        /// </summary>
        public int TimeSlot;

        /// <summary>
        /// Creates a boundary time for a mobile data update request.
        /// </summary>
        /// <param name="t">The time to update the mobile data.</param>
        /// <param name="s">The time slot the update takes place in.</param>
        public DelayedBearingUpdateTimeArgs(DateTime t, int s)
        {
            // UpdateTime is an absolute DateTime, unlike slotTime, so the delayed thread can wait
            // for it directly.
            UpdateTime = t;
            // The slot number is kept with the time so the update can be matched to its slot when
            // it fires.
            TimeSlot = s;
        }
    }

    /// <summary>
    /// A simple class to hold the data for a text message.
    /// </summary>
    public class MobileTextMessage
    {
        /// <summary>
        /// The ID of the asset that will receive this message.
        /// </summary>
        public int mobileID;
        /// <summary>
        /// The message to be sent.
        /// </summary>
        public String message;

        /// <summary>
        /// Holds a text message that is to be transmitted to the mobiles.
        /// </summary>
        /// <param name="id">The ID or -1 for all mobiles.</param>
        /// <param name="msg">The message to be sent.</param>
        public MobileTextMessage(int id, String msg)
        {
            // An id of -1 addresses every mobile rather than a single asset, so it must not be
            // looked up as one ID.
            mobileID = id;
            message = msg;
        }
    }

    /// <summary>
    /// This is used for transmitting the results of a mobile command to the modem.
    /// </summary>
    public class RadioModemMessageArgs : EventArgs
    {
        /// <summary>
        /// A remote message to be processed.
        /// </summary>
        public RemoteDataMessage msg;

        /// <summary>
        /// Creates the arguments for a message.
        /// </summary>
        /// <param name="m">A mobile to base point mesage to be transmitted.</param>
        public RadioModemMessageArgs(RemoteDataMessage m)
        {
            msg = m;
        }
    }
}
