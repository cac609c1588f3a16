using System;
using System.Collections.Generic;
using System.Drawing;
using Galtebex.GeoConversion;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// The transmitter position estimated from a set of bearings at one time, by the weighted
	/// least-squares fix of PositionEstimatorFloat, with its 95% error ellipse (a and b in degrees,
	/// thetaEllipse from the longitude axis) and the screen point the map has cached for it.
	/// </summary>
	public class PositionEstimate
	{
		private const int ellipsePointCount = 36;

		private DateTime time;
		private bool estimateGood;
		private bool updated;
		private GeographicalLocation estimatedLocation;
		private EllipseData ellipse;
		private Point estScreenLoc;

		public PositionEstimate(List<Bearing> bearings, DateTime time)
		{
			this.time = time;
			PositionEstimatorFloat estimator = new PositionEstimatorFloat();
			estimateGood = estimator.EstimatePosition(bearings, out ellipse, out estimatedLocation);
		}

		public DateTime Time
		{
			get { return time; }
		}

		public bool EstimateGood
		{
			get { return estimateGood; }
		}

		/// <summary>
		/// Marks an estimate rebuilt from bearings that arrived late.
		/// </summary>
		public bool Updated
		{
			get { return updated; }
			set { updated = value; }
		}

		public GeographicalLocation EstimatedLocation
		{
			get { return estimatedLocation; }
		}

		public EllipseData Ellipse
		{
			get { return ellipse; }
		}

		public Point EstScreenLoc
		{
			get { return estScreenLoc; }
			set { estScreenLoc = value; }
		}

		/// <summary>
		/// Points around the error ellipse: X is longitude and Y latitude, in degrees.
		/// </summary>
		public PointF[] CalculateEllipsePoints()
		{
			PointF[] pts = new PointF[ellipsePointCount];
			double x0 = estimatedLocation.longitude.Value;
			double y0 = estimatedLocation.latitude.Value;
			double cosTheta = Math.Cos(ellipse.thetaEllipse);
			double sinTheta = Math.Sin(ellipse.thetaEllipse);
			for (int i = 0; i < ellipsePointCount; i++)
			{
				double t = 2.0 * Math.PI * i / ellipsePointCount;
				double u = ellipse.a * Math.Cos(t);
				double v = ellipse.b * Math.Sin(t);
				pts[i] = new PointF((float)(x0 + u * cosTheta + v * sinTheta),
					(float)(y0 + u * sinTheta - v * cosTheta));
			}
			return pts;
		}

		private Point[] CalculateEllipseScreenPoints(DopMapBox map)
		{
			PointF[] pts = CalculateEllipsePoints();
			Point[] screenPts = new Point[pts.Length];
			for (int i = 0; i < pts.Length; i++)
			{
				screenPts[i] = map.ConvertToPoint(new GeographicalLocation(pts[i].Y, pts[i].X));
			}
			return screenPts;
		}

		public void DrawEllipse(Graphics graphics, Color color, DopMapBox map)
		{
			Pen pen = new Pen(color, 2);
			graphics.DrawPolygon(pen, CalculateEllipseScreenPoints(map));
			pen.Dispose();
		}

		public void DrawPos(Graphics graphics, Color color)
		{
			SolidBrush brush = new SolidBrush(color);
			graphics.FillEllipse(brush, new Rectangle(estScreenLoc.X - 4, estScreenLoc.Y - 4, 8, 8));
			brush.Dispose();
		}

		public void InvalidateEllipse(DopMapBox map)
		{
			Point[] pts = CalculateEllipseScreenPoints(map);
			int minX = int.MaxValue, minY = int.MaxValue, maxX = int.MinValue, maxY = int.MinValue;
			foreach (Point p in pts)
			{
				minX = Math.Min(minX, p.X);
				minY = Math.Min(minY, p.Y);
				maxX = Math.Max(maxX, p.X);
				maxY = Math.Max(maxY, p.Y);
			}
			// The margin covers the pen width and rounding.
			map.Invalidate(Rectangle.FromLTRB(minX - 3, minY - 3, maxX + 3, maxY + 3));
		}

		public void InvalidateEstPos(DopMapBox map)
		{
			map.Invalidate(new Rectangle(estScreenLoc.X - 6, estScreenLoc.Y - 6, 12, 12));
		}
	}

	public class PosEstimateEvtArgs : EventArgs
	{
		public PositionEstimate posEst;

		public PosEstimateEvtArgs(PositionEstimate posEst)
		{
			this.posEst = posEst;
		}
	}
}
