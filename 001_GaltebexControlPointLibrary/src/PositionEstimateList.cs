/*
 * Keeps a bounded, newest-first history of position estimates and, alongside it, an average
 * location built from good estimates that agree with each other. Add first screens the incoming
 * estimate for the average, then inserts it at the front of PosList, drops the oldest entry past
 * maxCount and raises OnEstimateAdded. Removals through Remove, Clear, Substitute or a lower
 * MaxCount raise OnEstimateRemoved. A separate good-estimate list, also newest first and capped at
 * maxCount, holds the accepted estimates. When a new one's ellipse bounding box overlaps those of
 * at least three earlier ones, their mean latitude and longitude becomes AverageLocation.
 */
using System;
using System.Drawing.Design;
using System.Collections.Generic;

namespace Galtebex.ControlPointLibrary
{
    public class PositionEstimateList 
    {
        #region variables

        /// <summary>
        /// Newest estimate at index 0 and oldest at the end; Add and the MaxCount setter keep it to
        /// at most maxCount entries.
        /// </summary>
        public List<PositionEstimate> PosList;
        private int maxCount = 20;

        public event PosEstimateEventHandler OnEstimateRemoved;
        public event PosEstimateEventHandler OnEstimateAdded;
        #endregion
        #region properties

        Galtebex.GeoConversion.GeographicalLocation averageLocation = null;
        public Galtebex.GeoConversion.GeographicalLocation AverageLocation
        {
            get { return averageLocation; }
        }

        /// <summary>
        /// Time of the newest estimate in the last averaged group; ResetAverageLocationCalculation
        /// sets it to DateTime.MinValue.
        /// </summary>
        public DateTime AverageEstimateTime;


        // this is the list of Estimates we are using to calculate the average location
        private List<PositionEstimate> goodEstimateList;







        #endregion
        // constructor
        public PositionEstimateList()
        {
            PosList = new List<PositionEstimate>();
            goodEstimateList = new List<PositionEstimate>();
        }

        public PositionEstimate MostRecentEstimate
        {
            get
            {
                // Index 0 because Add inserts at the front; returns null when the list is empty.
                if (PosList.Count > 0)
                    return PosList[0];
                else
                    return null;
            }
        }

        public PositionEstimate Oldest
        {
            get
            {
                if (PosList.Count > 0)
                    return PosList[PosList.Count -1];
                else
                    return null;
            }
        }

        public int MaxCount 
        {
            get { return maxCount ; }
            set 
            {
                // Trims from the end, oldest first, so 20 entries and a new value of 15 remove
                // five. Here the removed event fires before each entry leaves the list, while
                // Remove raises it afterwards; goodEstimateList is not trimmed here.
                if (value < PosList.Count)
                {
                    for (int i=PosList.Count; i > value; i--)
                    {
                        PositionEstimate pos = PosList[PosList.Count-1];
                        PosEstimateEvtArgs e = new PosEstimateEvtArgs(pos);
                        PositionEstimateRemoved(e);
                        PosList.Remove(pos); 
                        }
                }

            maxCount = value; 
            
            }

        }
        private void AddGoodPositionEstimate(PositionEstimate posEst)
        {
            // Each insert drops at most one entry from the end, so the list stays within maxCount
            // only if it was within it before.
            goodEstimateList.Insert(0, posEst);
            if (goodEstimateList.Count > maxCount)
                goodEstimateList.RemoveAt(goodEstimateList.Count - 1);
            return;
        }
        #region Add, Remove, Substitute
        public void Add(PositionEstimate posEst)
        {
            // Runs before the insert, so the new estimate is compared only with earlier good
            // estimates.
            EstimateAveragePosition(posEst);
            
            PosList.Insert(0, posEst);
            // The insert adds one entry, so at most one oldest entry has to go. It leaves through
            // Remove, so OnEstimateRemoved fires before OnEstimateAdded for the new estimate.
            if (PosList.Count > maxCount)
            {
                PositionEstimate pos = PosList[PosList.Count - 1];
                Remove(pos);
            }
            PosEstimateEvtArgs e = new PosEstimateEvtArgs(posEst);
            PositionEstimateAdded(e);
        }

        private void EstimateAveragePosition(PositionEstimate posEst)
        {            
            PositionEstimate good = null;
            if (goodEstimateList.Count > 0)
                good = goodEstimateList[0];
            // Accepts only estimates flagged EstimateGood that either start the list or differ
            // from the newest good estimate in both latitude and longitude; matching just one
            // coordinate is enough to skip it.
            if ( (good == null || (good.EstimatedLocation.longitude.Value != posEst.EstimatedLocation.longitude.Value && 
                                  good.EstimatedLocation.latitude.Value != posEst.EstimatedLocation.latitude.Value)) &&
                                  posEst.EstimateGood )
            {
                List<PositionEstimate> list = new List<PositionEstimate>();
                // Collects earlier good estimates whose ellipse bounding boxes meet the new one's;
                // the new estimate itself is not part of the group.
                foreach (PositionEstimate old in goodEstimateList)
                {
                    if (EstimateEllipsesOverlap(old, posEst))
                        list.Add(old);
                }

                // At least three overlapping earlier estimates are needed to update the average,
                // otherwise the previous AverageLocation stays. In both cases the new estimate
                // joins the good list.
                if (list.Count > 2)
                    CalculateAveragePositionEstimate(list);
                
                AddGoodPositionEstimate(posEst);
            }

        }

        public void NullAverageLocation() 
        {
            // Clears only the average; the good list stays, so a later overlapping estimate can
            // set it again.
            averageLocation = null;
        }


        public void ResetAverageLocationCalculation()
        {
           // Emptying the good list as well makes averaging start over from the next good
           // estimate.
           goodEstimateList.Clear();
           NullAverageLocation();
           AverageEstimateTime = DateTime.MinValue;
            
        }

        public void Remove(PositionEstimate posEst)
        {
            PosList.Remove(posEst);

            PosEstimateEvtArgs e = new PosEstimateEvtArgs(posEst);
            PositionEstimateRemoved(e);
        }


        public void Substitute(PositionEstimate pe, PositionEstimate peSub)
        {
            // Does nothing unless pe is present. The substitute takes pe's index, so order and
            // count are unchanged and no trimming is needed.
            if (PosList.Contains(pe))
            {
                int i = PosList.IndexOf(pe);
                Remove(pe);
                PosList.Insert(i, peSub);
                // pe leaves the good list before peSub is screened, so peSub is compared with the
                // next-newest good estimate.
                if (goodEstimateList.Contains(pe))
                    goodEstimateList.Remove(pe);

                EstimateAveragePosition(peSub);
                PosEstimateEvtArgs e = new PosEstimateEvtArgs(peSub);
                PositionEstimateAdded(e);
            }


        }

        private void CalculateAveragePositionEstimate(List<PositionEstimate> eList)
        {
            int i = 0;
            double lat = 0;
            double lon = 0;

            // Plain arithmetic mean of latitude and longitude; latitudes 10, 11 and 12 average to
            // 11.
            foreach (PositionEstimate pos in eList)
            {
                lat += pos.EstimatedLocation.latitude.Value;
                lon += pos.EstimatedLocation.longitude.Value;
                i++;
            }

            if (i > 0)
            {
                lon /= i;
                lat /= i;
                averageLocation = new Galtebex.GeoConversion.GeographicalLocation(lat, lon);

                // eList keeps goodEstimateList's newest-first order, so element 0 is the newest
                // overlapping estimate.
                AverageEstimateTime = eList[0].Time;
                
            }
            else
                averageLocation = null;

        }

        private bool EstimateEllipsesOverlap(PositionEstimate e1, PositionEstimate e2)
        {
            // Ellipse overlap is approximated by intersecting the axis-aligned bounding boxes of
            // the points from CalculateEllipsePoints. RectangleF.IntersectsWith does not count
            // boxes that only touch along an edge.
            System.Drawing.PointF[] pe1 = e1.CalculateEllipsePoints();
            System.Drawing.PointF[] pe2 = e2.CalculateEllipsePoints();

            System.Drawing.RectangleF rect1 = GetBoundingRectangleOfEllipse(pe1);
            System.Drawing.RectangleF rect2 = GetBoundingRectangleOfEllipse(pe2);

            return rect1.IntersectsWith(rect2);
        }

        private static System.Drawing.RectangleF GetBoundingRectangleOfEllipse(System.Drawing.PointF[] e1Pts)
        {
            // These starting values let the first point set both the minimum and the maximum; a
            // single point gives a zero-size rectangle.
            float maxX = float.MinValue, maxY = float.MinValue, minX = float.MaxValue, minY = float.MaxValue;

            foreach (System.Drawing.PointF pt in e1Pts)
            {
                maxX = Math.Max(maxX, pt.X);
                maxY = Math.Max(maxY, pt.Y);
                minX = Math.Min(minX, pt.X);
                minY = Math.Min(minY, pt.Y);
            }

            float w = maxX - minX;
            float h = maxY - minY;
            System.Drawing.RectangleF rect = new System.Drawing.RectangleF(minX, minY, w, h);
            return rect;

        }
        #endregion
        #region Clear
        // convenience method to clear the Estimate list
        public void Clear()
        {
            // Removes from the front one at a time so that each estimate raises OnEstimateRemoved.
            while (PosList.Count > 0)
                Remove(PosList[0]);
            ResetAverageLocationCalculation();
        }
        #endregion

        #region Triggers

        public delegate void PosEstimateEventHandler(object sender, PosEstimateEvtArgs e);
        protected void PositionEstimateRemoved(PosEstimateEvtArgs e)
        {
            // Raised only when a handler is attached.
            if (OnEstimateRemoved != null)
                OnEstimateRemoved(this, e);
        }

        protected void PositionEstimateAdded(PosEstimateEvtArgs e)
        {
            if (OnEstimateAdded != null)
                OnEstimateAdded(this, e);
        }


        #endregion


    }




    
}
