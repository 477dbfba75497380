/*
 * Cubic Bezier segment defined by four control points, evaluated in Bernstein form. The
 * nearest-point search samples 101 parameter values in a normalised space, and lengths are
 * approximated by a 30-segment polyline built from the same evaluation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elnotra.Model
{
    public class BezierCurve3
    {
        public FeatPoint Point0;
        public FeatPoint Point1;
        public FeatPoint Point2;
        public FeatPoint Point3;

        /// <summary>
        /// u = 0 gives Point0.X and u = 1 gives Point3.X; at u = 0.5 the four weights are 1/8, 3/8,
        /// 3/8, 1/8.
        /// </summary>
        public double GetX(double uu)
        {
            double x_0 = Point3.X * uu * uu * uu;
            double x_1 = 3 * Point2.X * uu * uu * (1 - uu);
            double x_2 = 3 * Point1.X * uu * (1 - uu) * (1 - uu);
            double x_3 = Point0.X * (1 - uu) * (1 - uu) * (1 - uu);
            return x_0 + x_1 + x_2 + x_3;
        }

        public double GetY(double uu)
        {
            double y_0 = Point3.Y * uu * uu * uu;
            double y_1 = 3 * Point2.Y * uu * uu * (1 - uu);
            double y_2 = 3 * Point1.Y * uu * (1 - uu) * (1 - uu);
            double y_3 = Point0.Y * (1 - uu) * (1 - uu) * (1 - uu);
            return y_0 + y_1 + y_2 + y_3;
        }

        /// <summary>
        /// Both axes are scaled so that the endpoint span becomes 100, which keeps axes in
        /// different units weighted equally. A zero span scales by 100/value, or by 1 when that
        /// value is 0. The result is the closest of the sampled points, so its precision is limited
        /// to u steps of 0.01.
        /// </summary>
        public FeatPoint GetClosePoint(FeatPoint ref_pt)
        {
            if (ref_pt == null)
            {
                return null;
            }

            // Bounds come only from the end points; inner control points can carry the curve
            // outside them, which only shifts the normalised values.
            double minX = Math.Min(Point0.X, Point3.X);
            double maxX = Math.Max(Point0.X, Point3.X);

            double minY = Math.Min(Point0.Y, Point3.Y);
            double maxY = Math.Max(Point0.Y, Point3.Y);

            double x_change = 0;
            if (maxX == minX)
            {
                x_change = maxX == 0 ? 1 : 100 / maxX;
            }
            else
            {
                x_change = 100 / (maxX - minX);
            }

            double y_change = 0;
            if (maxY == minY)
            {
                y_change = maxY == 0 ? 1 : 100 / maxY;
            }
            else
            {

                y_change = 100 / (maxY - minY);
            }
            //for Quick
            double refX_2 = (ref_pt.X - minX) * x_change;
            double refY_2 = (ref_pt.Y - minY) * y_change;

            FeatPoint closePt = null;
            double tmpMinDis = Double.MaxValue;

            //---U for from 0 -> 1
            for (int n = 0; n <= 100; n++)
            {
                double uu = n * 0.01;
                double dx2 = (GetX(uu) - minX) * x_change - refX_2;
                double dy2 = (GetY(uu) - minY) * y_change - refY_2;

                double tmpDis = dx2 * dx2 + dy2 * dy2;

                if (tmpDis < tmpMinDis)
                {
                    tmpMinDis = tmpDis;
                    closePt = new FeatPoint(GetX(uu), GetY(uu));
                }
            }
            return closePt;
        }

        /// <summary>
        /// Unlike the search, the distance is measured in the original units; a null point gives 0.
        /// </summary>
        public double GetDistance(FeatPoint point)
        {
            if (point == null)
            {
                return 0;
            }
            FeatPoint tmpPt = GetClosePoint(point);
            return Math.Sqrt((tmpPt.X - point.X) * (tmpPt.X - point.X) + (tmpPt.Y - point.Y) * (tmpPt.Y - point.Y));
        }

        public double CalcLength()
        {
            // 30 segments over 31 evaluated points.
            FeatPointList pts = GetApexPoints(30);
            return pts.TotalLength();
        }

        public static double CalcLength(BezierCurve3 c)
        {
            if (c == null) { return 0; }

            FeatPointList pts = c.GetApexPoints(30);
            return pts.TotalLength();
        }

        public static double CalcLength(List<BezierCurve3> cs)
        {
            if (cs == null) { return 0; }
            double sumLen = 0;
            foreach (var item in cs)
            {
                FeatPointList pts = item.GetApexPoints(30);
                sumLen += pts.TotalLength();
            }
            return sumLen;
        }
        public static double CalcLength(BezierCurve3[] cs)
        {
            if (cs == null) { return 0; }
            double sumLen = 0;
            foreach (var item in cs)
            {
                FeatPointList pts = item.GetApexPoints(30);
                sumLen += pts.TotalLength();
            }
            return sumLen;
        }

        /// <summary>
        /// Returns pointNumber + 1 points, including both ends, at evenly spaced parameter values
        /// (not evenly spaced along the arc).
        /// </summary>
        public FeatPointList GetApexPoints(int pointNumber)
        {
            FeatPointList apexLst = new FeatPointList();
            for (int i = 0; i <= pointNumber; i++)
            {
                double u = i * 1.0 / pointNumber;
                double x = GetX(u);
                double y = GetY(u);
                apexLst.Add(new FeatPoint(x, y));
            }
            return apexLst;
        }

        /// <summary>
        /// True when y lies between the end-point Y values inclusive, in either direction; any
        /// bulge of the curve past those values is ignored.
        /// </summary>
        public bool IsMiddleByY(double y)
        {
            if (Point0.Y <= y && Point3.Y >= y)
            {
                return true;
            }
            if (Point0.Y >= y && Point3.Y <= y)
            {
                return true;
            }
            return false;
        }

    }
}
