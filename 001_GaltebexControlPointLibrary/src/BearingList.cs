/*
 * Keeps bearings in a list ordered newest first by their time field, bounded by a count and
 * optionally by an age. Add inserts each bearing at its time position and disposes the oldest
 * entry once the count passes maxCount + 1. RemoveAllBearingsYoungerThan removes newer entries
 * from the front, ClearBearingList empties the list, and the MaxAge setter sweeps the whole list
 * once; each of these disposes the bearings it removes. MostRecent reads index 0 and Oldest reads
 * the last entry, so both depend on that ordering.
 */
using System;
using System.Collections.Generic;

namespace Galtebex.ControlPointLibrary
{
    public class BearingList
    {
        public List<Bearing> Bearings;

        /// <summary>
        /// Starts at 120. Add lets the list reach maxCount + 1 entries before it drops one.
        /// </summary>
        private int maxCount;
        /// <summary>
        /// Limit in seconds, compared with BearingAge.TotalSeconds. It is applied only when the
        /// MaxAge setter runs, not by Add.
        /// </summary>
        private int maxAge;

        public BearingList()
        {
            Bearings = new List<Bearing>();
            maxCount = 120;
        }

        public int MaxCount
        {
            get { return maxCount; }
            set
            {
                if (Bearings.Count > value)
                {
                    int count = Bearings.Count;
                    // Removes from the end, which is the oldest side, so the newest `value`
                    // entries remain. For example, with 5 entries and value 3, indices 4 and 3 go.
                    for (int i = (count - 1); i >= value && i >= 0; i--)
                        Bearings.RemoveAt(i);
                }
                maxCount = value;
            }
        }

        public int Count
        {
            get { return Bearings.Count; }
        }

        public Bearing MostRecent
        {
            get
            {
                // An empty list gives null here, while Oldest below throws from the list indexer.
                if (Bearings.Count > 0)
                    return Bearings[0];
                else
                    return null;
            }
        }

        public Bearing Oldest
        {
            get { return Bearings[Bearings.Count - 1]; }
        }

        public Bearing this[int index]
        {
            get
            {
                // The index is checked only against maxCount. An index below maxCount but at or
                // beyond Count still throws from the list.
                if (index < maxCount)
                    return Bearings[index];
                else
                    throw new IndexOutOfRangeException();
            }
        }

        public void Add(Bearing b)
        {
            if (Bearings.Count == 0)
                Bearings.Add(b);
            else
            {
                // The bearing is inserted before the first entry it is newer than; if it is not
                // newer than any, it is appended as the oldest.
                bool inserted = false;
                for (int i = 0; i < Bearings.Count; i++)
                {
                    // The comparison is strict, so a bearing whose time equals existing entries
                    // goes after them. For times 10, 8, a new 8 is appended as the oldest.
                    if (b.time > Bearings[i].time)
                    {
                        Bearings.Insert(i, b);
                        inserted = true;
                        break;
                    }
                }
                if (!inserted)
                    Bearings.Add(b);
            }
            if (Bearings.Count > maxCount + 1)
            {
                Bearing oldBearing = Bearings[Bearings.Count - 1];
                Bearings.Remove(oldBearing);
                oldBearing.Dispose();
            }
        }

        public void RemoveAllBearingsYoungerThan(DateTime t)
        {
            // Because the list is newest first, the first entry that is not newer than t ends the
            // loop; older entries are never examined.
            while (Bearings.Count > 0)
            {
                Bearing b = Bearings[0];
                if (b.time > t)
                {
                    Bearings.Remove(b);
                    b.Dispose();
                }
                else
                    break;
            }
        }

        public void ClearBearingList()
        {
            int count = Bearings.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                Bearing b = Bearings[i];
                Bearings.Remove(b);
                b.Dispose();
            }
        }

        public int MaxAge
        {
            get { return maxAge; }
            set
            {
                maxAge = value;
                // Iterates over a copy so that removing entries does not disturb the enumeration.
                foreach (Bearing b in Bearings.ToArray())
                {
                    if (b.BearingAge.TotalSeconds > maxAge)
                    {
                        Bearings.Remove(b);
                        b.Dispose();
                    }
                }
            }
        }

        public bool Contains(Bearing bTest)
        {
            // Compares by reference, so an equal but separate Bearing object is not found.
            foreach (Bearing b in Bearings)
                if (bTest == b) return true;
            return false;
        }

    }
}
