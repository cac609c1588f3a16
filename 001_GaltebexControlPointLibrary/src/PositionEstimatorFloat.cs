/*
 * Estimates where several bearings cross and how uncertain that point is. EstimatePosition first
 * solves a weighted least-squares intersection of the bearing lines in InitializeEstimate, then
 * refines it with repeated linear solves in CalcCurrentEstimate, which also yields a 95% error
 * ellipse. The point, the axes and the validity flag stay in fields between calls. A later call
 * with the same number of bearings skips the fresh start and refines from the stored point.
 * Positions are worked in the degree values of each bearing's start longitude (x) and latitude
 * (y).
 */
using System;
using System.Collections.Generic;

namespace Galtebex.ControlPointLibrary
{
    class PositionEstimatorFloat
    {
        /// <summary>
        /// Confidence level of the ellipse. chi2 = -2 ln(1 - 0.95) ≈ 5.99, the chi-squared value
        /// for two degrees of freedom at 95%, and it scales the squared axes.
        /// </summary>
        const double pe = 0.95;

        /// <summary>
        /// x and y hold the current estimate as longitude and latitude degrees. a and b are the
        /// ellipse semi-axes and thetaEllipse is the major-axis angle in radians.
        /// </summary>
        double x, y, a, b, thetaEllipse;
        bool estimateGood;
        public int Count;
        /// <summary>
        /// chi2 is static, and every constructor recomputes it to the same value.
        /// </summary>
        static double chi2;

        public PositionEstimatorFloat()
        {
            x = 400.0;
            y = 100.0;
            a = b = thetaEllipse = 0.0;

            estimateGood = false;
            Count = 0;

            chi2 = -2.0 * Math.Log(1 - pe);
        }

        public bool EstimatePosition(List<Bearing> bList, out EllipseData ellipse, out Galtebex.GeoConversion.GeographicalLocation estLocation)
        {
            // A change in the number of bearings discards the stored point and forces a fresh
            // least-squares start.
            if (Count != bList.Count)
            {
                estimateGood = false;
                Count = bList.Count;
            }

            // After a good run, refinement restarts from the stored x and y. A failed refinement
            // clears estimateGood, so the next call starts over from InitializeEstimate.
            if (estimateGood)
                CalcCurrentEstimate(bList);
            else
            {
                InitializeEstimate(bList);
                if (estimateGood)
                    CalcCurrentEstimate(bList);
            }

            // The ellipse and location are filled on every call, even when the result is not good,
            // so callers must check the return value. After a failure they hold whatever a, b, x
            // and y were left at.
            ellipse.a = a;
            ellipse.b = b;
            ellipse.thetaEllipse = thetaEllipse;       
            estLocation = new Galtebex.GeoConversion.GeographicalLocation(y, x);

            // Latitude in radians, used to shrink the east-west components by cos(latitude).
            double tmp = ((Galtebex.GeoConversion.Angle)estLocation.latitude).Value * Math.PI / 180.0;
            
            // Each semi-axis is split into an east-west part (the cos term, scaled by cos
            // latitude) and a north-south part (the sin term), both scaled by 111205.7. The minor
            // axis b is taken at thetaEllipse - 90°.
            double Dac = 111205.7 * a * Math.Cos(thetaEllipse) * Math.Cos(tmp);
            double Das = 111205.7 * a * Math.Sin(thetaEllipse);
            
            double Dbc = 111205.7 * b * Math.Cos(thetaEllipse - (Math.PI / 2)) * Math.Cos(tmp);
            double Dbs = 111205.7 * b * Math.Sin(thetaEllipse - (Math.PI / 2));
            
            // Da and Db are the squared scaled lengths of the two semi-axes.
            double Da = Dac * Dac + Das * Das;
            double Db = Dbc * Dbc + Dbs * Dbs;
            
            // For scaled axes 300 and 400: cep = 0.75 · √(90000 + 160000) = 375 and ellipseArea =
            // π · 120000.
            ellipse.cep = 0.75 * Math.Sqrt(Da + Db);
            ellipse.ellipseArea = Math.PI * Math.Sqrt(Da * Db);

            return estimateGood;
        }
        
        private bool InitializeEstimate(List<Bearing> bList)
        {
            int numBearings = 0;
            double angle;
            double dist;
            double a11 = 0.0;
            double a12 = 0.0;
            double a21 = 0.0;
            double b1 = 0.0;
            double b2 = 0.0;
            // Starts true and is cleared by any exception, a singular system, or fewer than two
            // bearings.
            estimateGood = true;
            foreach (Bearing b in bList)
            {
                try
                {
                    // Each bearing is weighted by 1/σ², with σ its stdDev in radians, so a 2°
                    // bearing counts four times as much as a 4° one. A stdDev of 0 gives an
                    // infinite weight and NaN or infinite sums rather than an exception.
                    double stdDevRad = b.stdDev * Math.PI / 180.0;
                    double sigma = 1.0 / (stdDevRad * stdDevRad);

                    // Turns a compass bearing (clockwise from north) into a math angle
                    // (counterclockwise from east): north (0) gives 90° and east (90) gives 0°.
                    angle = ((90 - b.Value) * Math.PI) / 180.0;
                    a11 += sigma * (Math.Sin(angle) * Math.Sin(angle));
                    a12 -= sigma * Math.Cos(angle) * Math.Sin(angle);
                    a21 += sigma * Math.Cos(angle) * Math.Cos(angle);

                    // The bearing line through the station (lon, lat) is sin(angle)·x -
                    // cos(angle)·y = dist. a11, a12, a21, b1 and b2 sum the weighted normal
                    // equations of all the lines, with a21 sitting in the lower-right place of the
                    // 2×2 matrix.
                    dist = (Math.Sin(angle) * ((Galtebex.GeoConversion.Angle)b.Display.startLocation.longitude).Value)
                                             - (Math.Cos(angle) * ((Galtebex.GeoConversion.Angle)b.Display.startLocation.latitude).Value);
                    b1 += sigma * dist * Math.Sin(angle);
                    b2 -= sigma * dist * Math.Cos(angle);

                    numBearings++;

                }
                catch (Exception)
                {
                    estimateGood = false;
                    return estimateGood;
                }
            }

            // Cramer's rule on the symmetric system. Example with equal weights: a north bearing
            // from (lon 10, lat 50) gives the line x = 10, an east bearing from (lon 12, lat 51)
            // gives y = 51, and the estimate is (10, 51). Bearings that are all parallel make det
            // 0.
            double det = a11 * a21 - a12 * a12;
            if (det != 0)
            {
                this.x = (b1 * a21 - a12 * b2) / det;
                this.y = (a11 * b2 - b1 * a12) / det;
            }
            else
                estimateGood = false;

            // Fewer than two bearings leaves the estimate not good, whatever det came to.
            if (numBearings <= 1)
                estimateGood = false;
            
            return estimateGood;
        }

        private bool CalcCurrentEstimate(List<Bearing> bList)
        {
            double optXLoc, optYLoc;
            int numBearings = 0;
            double angle, sinAngle, cosAngle;

            double xLoc;
            double yLoc;

            double distSquared;
            double distCubed;
            double yTerm;
            double xTerm;
            double h;

            // The loop ends when a pass moves the point by less than errorThresh, which is in
            // squared degrees (about 0.017° of movement), or after maxIterations passes. A failure
            // sets currentErrorDist to -1 to leave at once.
            double currentErrorDist = double.MaxValue;
            double errorThresh = 3e-4;
            int maxIterations = 21;
            int iterations = 0;

            double a11 = 0.0;
            double a12 = 0.0;
            double a21 = 0.0;
            double a22 = 0.0;
            double b1 = 0.0;
            double b2 = 0.0;

            optXLoc = this.x;
            optYLoc = this.y;

            estimateGood = true;
            // Loop from the initial estimate, until we get results within the threshold, or we go over
            //   the max number of iterations.

            while ((currentErrorDist > errorThresh) && (iterations < maxIterations))
            {
                // The sums are rebuilt from scratch on each pass around the latest point.
                a11 = a12 = a21 = a22 = b1 = b2 = 0;
                numBearings = 0;

                foreach (Bearing b in bList)
                {
                    double stdDevRad = b.stdDev * Math.PI / 180.0;
                    double sigma = 1.0 / (stdDevRad * stdDevRad);

                    xLoc = ((Galtebex.GeoConversion.Angle)b.Display.startLocation.longitude).Value;
                    yLoc = ((Galtebex.GeoConversion.Angle)b.Display.startLocation.latitude).Value;

                    // A point exactly on a station, an overflow or a NaN distance ends the run as
                    // not good, before x and y are updated.
                    distSquared = (optXLoc - xLoc) * (optXLoc - xLoc) + (optYLoc - yLoc) * (optYLoc - yLoc);
                    if ((distSquared > 0.0) && (distSquared < double.MaxValue))
                    {
                        // Each station's terms are scaled by its offset over distance cubed, so in
                        // this pass nearer stations get more weight than far ones.
                        distCubed = Math.Pow(Math.Sqrt(distSquared), 3.0);
                        yTerm = (optYLoc - yLoc) / distCubed;
                        xTerm = (optXLoc - xLoc) / distCubed;
                    }
                    else
                    {
                        estimateGood = false;
                        return estimateGood;
                    }
                    
                    angle = ((90 - b.Value) * Math.PI) / 180.0;
                    sinAngle = Math.Sin(angle);
                    cosAngle = Math.Cos(angle);
                    // h is the same line constant as in InitializeEstimate. Here the four matrix
                    // entries are filled separately, and the matrix need not be symmetric.
                    h = (sinAngle * xLoc) - (cosAngle * yLoc);

                    a11 += sinAngle * yTerm * sigma;
                    a12 += -cosAngle * yTerm * sigma;
                    a21 += -sinAngle * xTerm * sigma;
                    a22 += cosAngle * xTerm * sigma;

                    b1 += yTerm * h * sigma;
                    b2 -= xTerm * h * sigma;

                    numBearings++;
                }

                // If we haven't passed an iteration where we've added values, then quit
                if (numBearings > 1)
                {
                    double x0 = optXLoc;
                    double y0 = optYLoc;
                    // Solves the 2×2 system by Cramer's rule. currentErrorDist becomes the squared
                    // move of the point, which the loop condition tests.
                    double det = a11 * a22 - a12 * a21;
                    if (det != 0)
                    {
                        optXLoc = (b1 * a22 - a12 * b2) / det;
                        optYLoc = (a11 * b2 - b1 * a21) / det;

                        currentErrorDist = (optXLoc - x0) * (optXLoc - x0) + (optYLoc - y0) * (optYLoc - y0);
                    }
                    else
                    {
                        estimateGood = false;
                        currentErrorDist = -1.0;
                    }
                }
                else
                {
                    estimateGood = false;
                    currentErrorDist = -1.0;
                }

                iterations++;
            }

            // The point is stored even when the run ended as not good.
            x = optXLoc;
            y = optYLoc;

            // The loop stops at 21 passes, so iterations exceeds 20 only when a 21st pass ran.
            // That clears estimateGood whether or not the last pass met the threshold.
            if (iterations > 20)
                estimateGood = false;

            // Compute the eccentricity
            if (estimateGood)
            {
                // The ellipse comes from the last pass's matrix. temp is the determinant of its
                // symmetric part [[a11, m], [m, a22]] with m = (a12 + a21)/2, and aTerm, bTerm and
                // cTerm are the entries of that part's inverse.
                double temp = a11 * a22 - ((a12 + a21) * (a12 + a21) * 0.25);

                double aTerm = a22 / temp;
                double bTerm = -(a12 + a21) * 0.50 / temp;
                double cTerm = a11 / temp;
                // temp2 is the root of the eigenvalue discriminant and must be positive and
                // finite. A perfectly circular case (aTerm = cTerm, bTerm = 0) is therefore
                // rejected.
                double temp2 = ((cTerm - aTerm) * (cTerm - aTerm)) + 4.0 * bTerm * bTerm;
                if ((temp2 > 0.0) && (temp2 < double.MaxValue))
                    temp2 = Math.Sqrt(temp2);
                else
                {
                    estimateGood = false;
                    return estimateGood;
                }

                // The inverse's eigenvalues are (cTerm + aTerm ± temp2)/2; scaled by chi2 and
                // square-rooted, they give a ≥ b. Example: aTerm 4, cTerm 1, bTerm 0 give temp2 3
                // and eigenvalues 4 and 1, so a = √(4 · 5.99) ≈ 4.9 and b ≈ 2.45.
                a = 0.50 * (cTerm + aTerm + temp2) * chi2;
                b = 0.50 * (cTerm + aTerm - temp2) * chi2;

                if (a > 0.0)
                    a = Math.Sqrt(a);
                else
                    a = 0.0;

                if (b > 0.0)
                    b = Math.Sqrt(b);
                else
                    b = 0.0;

                // This is the angle of the major axis from the x (east) axis. It is perpendicular
                // to the eigenvector of the smaller eigenvalue.
                thetaEllipse = Math.Atan2(-2.0 * bTerm, cTerm - aTerm - temp2);

                // If either one is zero, then don't do it.
                if ((a > 1000.0) || (b > 1000.0))
                {
                    // Zeroed axes fail the check below, so oversized ellipses end up marked not
                    // good.
                    a = 0.0;
                    b = 0.0;
                }

                if ((a == 0.0) || (b == 0.0))
                    estimateGood = false;
            }

            return estimateGood;
        }
    }
}
