/*
 * Holds the data for one site as passed to a slave: its location, frequency, heading, ID, name and
 * a list of bearings. The event args bundle lists of fixed and remote site records with a list of
 * times, for raising a data-received event.
 */
using System;
using System.Collections.Generic;
using Galtebex.GeoConversion;
using Galtebex.ControlPointLibrary;

namespace Galtebex.ControlPoint
{
    public class NCStoSlaveData
    {
        private GeographicalLocation location;
        private double frequency;
        private int heading;
        private List<BearingUpdate> bearings;
        private int slaveID;
        private string name;

        public GeographicalLocation Location
        {
            get { return location; }
            set { location = value; }
        }

        public double Frequency
        {
            get { return frequency; }
            set { frequency = value; }
        }

        public int Heading
        {
            get { return heading; }
            set { heading = value; }
        }

        public List<BearingUpdate> Bearings
        {
            get { return bearings; }
            set { bearings = value; }
        }

        public int SlaveID
        {
            get { return slaveID; }
            set { slaveID = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// The list starts empty, so Bearing and Bearings are never null for a new instance.
        /// SlaveID and Heading start at -1, meaning not set.
        /// </summary>
        public NCStoSlaveData()
        {
            bearings = new List<BearingUpdate>();
            slaveID = -1;
            heading = -1;
        }

        /// <summary>
        /// The getter returns the first bearing, or a new default BearingUpdate when the list is
        /// empty. The setter appends to the list instead of replacing anything, so assigning twice
        /// leaves two bearings.
        /// </summary>
        public BearingUpdate Bearing
        {
            get
            {
                if (bearings.Count > 0)
                {
                    return bearings[0];
                }
                else
                {
                    return new BearingUpdate();
                }
            }
            set
            {
                bearings.Add(value);
            }
        }
    }

    public class SlaveRecveivedNCSDataEventArgs : EventArgs
    {
        public List<NCStoSlaveData> fixedSiteList;
        public List<NCStoSlaveData> remoteSiteList;
        public List<DateTime> timeList;

        /// <summary>
        /// The lists are stored as given, not copied, so later changes by the caller are visible
        /// through these fields.
        /// </summary>
        public SlaveRecveivedNCSDataEventArgs(List<NCStoSlaveData> siteList, List<NCStoSlaveData> remoteSiteList, List<DateTime> timelist)
        {
            this.fixedSiteList = siteList;
            this.remoteSiteList = remoteSiteList;
            this.timeList = timelist;
        }
    }

}
