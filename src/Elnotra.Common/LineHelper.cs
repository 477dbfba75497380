/*
 * Plane geometry helpers over FeatPoint values: straight-line interpolation, extension and
 * intersection, point-to-segment and point-to-polyline distances, an inclusive between test, a
 * polar angle around a center, and a point-in-polygon test. Distances come from
 * FeatPointList.Distance. The polygon test copies the points into a FeatPointList and runs its
 * ray-casting check with edge points counted as inside. All methods are static and keep no state.
 */
using System;
using System.Collections.Generic;
using Elnotra.Model;

namespace Elnotra.Common
{
    /// <summary>
    /// 直线计算
    /// </summary>
    public static class LineHelper
    {
        /// <summary>
        /// 过(x1,y1),(x2,y2)的直线上X为x的Y值
        /// </summary>
        public static double GetYbyX(double x1, double y1, double x2, double y2, double x)
        {
            // A vertical line has no single Y for a given x, so the first point's Y is returned
            // instead of dividing by zero.
            if (x1 == x2) return y1;
            return y1 + (x - x1) * (y2 - y1) / (x2 - x1);
        }

        /// <summary>
        /// 过(x1,y1),(x2,y2)的直线上Y为y的X值
        /// </summary>
        public static double GetXbyY(double x1, double y1, double x2, double y2, double y)
        {
            // Reuses GetYbyX with X and Y swapped, so a horizontal line (y1 == y2) returns x1.
            return GetYbyX(y1, x1, y2, x2, y);
        }

        /// <summary>
        /// 直线 y = k x + b
        /// </summary>
        public static void GetKandB(FeatPoint p1, FeatPoint p2, out double k, out double b)
        {
            k = (p2.Y - p1.Y) / (p2.X - p1.X);
            b = p1.Y - k * p1.X;
        }

        /// <summary>
        /// p1到p2之间比例为ratio的点
        /// </summary>
        public static FeatPoint GetInnerPoint(FeatPoint p1, FeatPoint p2, double ratio)
        {
            // ratio 0 gives p1 and ratio 1 gives p2; a ratio outside [0, 1] lands on the extension
            // of the line.
            return new FeatPoint(p1.X + (p2.X - p1.X) * ratio, p1.Y + (p2.Y - p1.Y) * ratio);
        }

        /// <summary>
        /// p1到p2方向上, 越过p2再延长length的点
        /// </summary>
        public static FeatPoint GetExtendPoint(FeatPoint p1, FeatPoint p2, double length)
        {
            double dis = FeatPointList.Distance(p1, p2);
            // Coincident points give no direction, so a copy of p2 is returned.
            if (dis <= 0) return new FeatPoint(p2.X, p2.Y);
            // Example: p1 (0,0), p2 (3,4), length 5: dis is 5, so the ratio is (5 + 5) / 5 = 2 and
            // the result is (6,8). A negative length moves back toward p1.
            return GetInnerPoint(p1, p2, (dis + length) / dis);
        }

        /// <summary>
        /// 直线a1a2与直线b1b2的交点, 平行时返回null
        /// </summary>
        public static FeatPoint GetCrossPoint(FeatPoint a1, FeatPoint a2, FeatPoint b1, FeatPoint b2)
        {
            // d is the cross product of the two direction vectors; a value near zero means
            // parallel or coincident lines.
            double d = (a2.X - a1.X) * (b2.Y - b1.Y) - (a2.Y - a1.Y) * (b2.X - b1.X);
            if (Math.Abs(d) < 1e-12) return null;
            // t is the parameter along a1→a2 and is not limited to [0, 1], so the crossing of the
            // infinite lines is returned. Example: a1 (0,0), a2 (2,2), b1 (0,2), b2 (2,0): d = -8,
            // t = -4 / -8 = 0.5, point (1,1).
            double t = ((b1.X - a1.X) * (b2.Y - b1.Y) - (b1.Y - a1.Y) * (b2.X - b1.X)) / d;
            return GetInnerPoint(a1, a2, t);
        }

        /// <summary>
        /// 点到线段p0p1的距离
        /// </summary>
        public static double DistancePointToLine(FeatPoint p0, FeatPoint p1, FeatPoint pt)
        {
            double len2 = (p1.X - p0.X) * (p1.X - p0.X) + (p1.Y - p0.Y) * (p1.Y - p0.Y);
            // A zero-length segment reduces to the distance to p0.
            if (len2 <= 0) return FeatPointList.Distance(p0, pt);
            double t = ((pt.X - p0.X) * (p1.X - p0.X) + (pt.Y - p0.Y) * (p1.Y - p0.Y)) / len2;
            // Clamping the projection to [0, 1] makes an end point the nearest point when pt
            // projects beyond the segment, so this is a segment distance, not a line distance.
            t = Math.Max(0, Math.Min(1, t));
            return FeatPointList.Distance(GetInnerPoint(p0, p1, t), pt);
        }

        /// <summary>
        /// 点到折线的最近距离, isClosed: 折线是否首尾相连
        /// </summary>
        public static double DistancePointToLine(List<FeatPoint> points, bool isClosed, FeatPoint pt)
        {
            // An empty list leaves double.MaxValue as the result.
            double min = double.MaxValue;
            for (int i = 0; i < points.Count - 1; i++)
            {
                min = Math.Min(min, DistancePointToLine(points[i], points[i + 1], pt));
            }
            // The closing segment from the last point back to the first is added only when there
            // are more than two points.
            if (isClosed && points.Count > 2)
            {
                min = Math.Min(min, DistancePointToLine(points[points.Count - 1], points[0], pt));
            }
            if (points.Count == 1) min = FeatPointList.Distance(points[0], pt);
            return min;
        }
    }

    /// <summary>
    /// 点的判断
    /// </summary>
    public static class PointHelper
    {
        /// <summary>
        /// x是否位于x1与x2之间
        /// </summary>
        public static bool IsMiddlePt(double x1, double x2, double x)
        {
            // Inclusive and independent of order: the product is zero or negative exactly when x
            // lies between the ends or on one of them.
            return (x - x1) * (x - x2) <= 0;
        }

        public static bool IsZeroPoint(FeatPoint point)
        {
            return point.IsZeroPt();
        }
    }

    public static class MathHelper
    {
        /// <summary>
        /// 点p相对于中心center的角度(度, 0~360, 逆时针)
        /// </summary>
        public static double GetAngle1(FeatPoint center, FeatPoint p)
        {
            double angle = Math.Atan2(p.Y - center.Y, p.X - center.X) * 180 / Math.PI;
            // Atan2 gives (-180, 180], and negatives are shifted so the result is in [0, 360).
            // Example: p straight below center gives -90, returned as 270.
            return angle < 0 ? angle + 360 : angle;
        }
    }

    public static class PolygonHelper
    {
        /// <summary>
        /// 点是否位于多边形内(含边上)
        /// </summary>
        public static bool IsInner_Chart(FeatPoint pt, List<FeatPoint> polygon)
        {
            // A null polygon counts as not containing the point.
            if (polygon == null) return false;
            return new FeatPointList(polygon).IsInPolygonRight(pt, true);
        }
    }
}
