using System;
using System.Collections.Generic;
using System.Linq;

namespace Galtebex.RemoteControlLibrary
{
    /// <summary>
    /// Remote Bearing Entry for a single remote site
    /// </summary>
    class RemoteBearingEntry
    {
        public int RemoteID;
        public double Frequency;
        public ControlPointLibrary.RemoteBearingDataStruct[] RemoteBearings;
        public RemoteBearingEntry(int id, ControlPointLibrary.RemoteBearingDataStruct[] b,double frequency)
        {
            RemoteID = id;
            RemoteBearings = b;
            Frequency = frequency;
        }

    }

    /// <summary>
    /// Class to implement an array of remote bearing entries - one for each site
    /// </summary>
    class RemoteBearingList
    {
        private List<RemoteBearingEntry> bearingList;
        private DateTime syncTime;

        /// <summary>
        /// The sync time is kept with the list so bearings can be related to the command that
        /// produced them.
        /// </summary>
        public RemoteBearingList(DateTime t)
        {
            bearingList = new List<RemoteBearingEntry>();
            syncTime = t;
        }

        /// <summary>
        /// Time of the sync command
        /// </summary>
        public DateTime SyncTime
        {
            set { syncTime = value; }
            get { return syncTime; }
        }

        public void Add(int id, ControlPointLibrary.RemoteBearingDataStruct[] b,double frequency)
        {
            bearingList.Add(new RemoteBearingEntry(id, b,frequency));
        }

        public int Count
        {
            get { return bearingList.Count; }
        }

        public int maxTimeSlot
        {
            get
            {
                // Starts at -1 so an empty list, or sites with empty bearing arrays, report -1,
                // meaning no time slot has been received yet.
                int t = -1;
                foreach (RemoteBearingEntry rbe in bearingList)
                {
                    // A null RemoteBearings array throws here, so every entry must be added with
                    // an array, even if empty.
                    foreach(ControlPointLibrary.RemoteBearingDataStruct x in rbe.RemoteBearings)
                    {
                        t = Math.Max(x.sampleTime, t);
                    }
                }
                return t;
            }
        }

        /// <summary>
        /// Find the bearing from the site at the given index for the given time slot
        /// </summary>
        /// <param name="timeSlot"></param>
        /// <param name="index"></param>
        /// <param name="siteID"></param>
        /// <param name="siteFrequency"></param>
        /// <returns></returns>
        public ControlPointLibrary.RemoteBearingDataStruct GetBearingFromTimeSlotForSite(int timeSlot, int index, out int siteID, out double siteFrequency)
        {
            // The index is the position in the order sites were added, not the site ID; an index
            // outside 0 to Count-1 throws.
            RemoteBearingEntry rbe = bearingList[index];
	        siteFrequency = rbe.Frequency;
	        foreach(ControlPointLibrary.RemoteBearingDataStruct x in rbe.RemoteBearings)
	        {
		        if(x.sampleTime == timeSlot)
		        {
			        // Only the first bearing matching the slot is returned if a site reports the
			        // same slot twice.
			        siteID = rbe.RemoteID;
			        return x;
		        }
	        }
	        // Reached only when the site has no bearing for this slot; siteID is 0 and null is
	        // returned, so callers must check for null before using the bearing.
	        siteID = 0;
	        return null;

        }

        public RemoteBearingEntry this[int index]
        {
            get { return bearingList[index]; }
        }

    }
}
