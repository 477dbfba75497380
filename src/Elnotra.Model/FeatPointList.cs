/*
 * A list of FeatPoint used as a polyline or polygon. It round-trips through a comma-separated
 * invariant-culture text and makes deep copies. It finds the Y values where a vertical line
 * crosses it and finds its lowest and highest points. It measures and walks its length and tests
 * whether a point lies inside it as a polygon. Distance, the shared two-point length, is also used
 * by LineHelper.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Elnotra.Model
{
    /// <summary>
    /// 点集合(折线)
    /// </summary>
    [Serializable]
    public class FeatPointList : List<FeatPoint>
    {
        public FeatPointList() { }

        public FeatPointList(int capacity) : base(capacity) { }

        public FeatPointList(IEnumerable<FeatPoint> points) : base(points) { }

        public FeatPointList(FeatPoint point)
        {
            Add(point);
        }

        /// <summary>
        /// 字符串构造(ToDsString的逆过程): x1,y1,x2,y2...
        /// </summary>
        public FeatPointList(string strStore)
        {
            // A null or empty string gives an empty list.
            if (string.IsNullOrEmpty(strStore)) return;
            string[] strParameters = strStore.Split(new char[] { ',' });
            // Values are read as X,Y pairs, and an odd trailing value is ignored. Invariant
            // culture makes '.' the decimal separator whatever the current culture, matching
            // ToDsString.
            for (int i = 0; i + 1 < strParameters.Length; i += 2)
            {
                Add(new FeatPoint(Convert.ToDouble(strParameters[i], CultureInfo.InvariantCulture), Convert.ToDouble(strParameters[i + 1], CultureInfo.InvariantCulture)));
            }
        }

        public string ToDsString()
        {
            // Example: points (1.5, 2) and (3, 4) become "1.5,2,3,4".
            return String.Join(",", this.Select(p => p.X.ToString(CultureInfo.InvariantCulture) + "," + p.Y.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// 深复制
        /// </summary>
        public FeatPointList Clone()
        {
            // New FeatPoint objects are made, so changing a cloned point leaves this list
            // unchanged.
            return new FeatPointList(this.Select(p => new FeatPoint(p.X, p.Y)));
        }

        /// <summary>
        /// 重置点集合
        /// </summary>
        public void ResetCurve(List<FeatPoint> points)
        {
            Clear();
            if (points != null) AddRange(points);
        }

        /// <summary>
        /// 折线与竖线x的所有交点的Y值, 无交点返回null
        /// </summary>
        public List<double> GetInterPointY(double x)
        {
            List<double> result = new List<double>();
            for (int i = 0; i < Count - 1; i++)
            {
                FeatPoint p1 = this[i], p2 = this[i + 1];
                // Segments whose X range excludes x are skipped. The next check drops a segment
                // ending exactly at x unless it is the last, because the following segment reports
                // that node. Example: (0,0), (1,1), (2,0) with x = 1 yields only [1].
                if ((x - p1.X) * (x - p2.X) > 0) continue;
                //交于节点时只计一次
                if (x == p2.X && i < Count - 2) continue;
                if (p1.X == p2.X)
                {
                    // A vertical segment at x reports only its first end's Y.
                    result.Add(p1.Y);
                    continue;
                }
                result.Add(p1.Y + (x - p1.X) * (p2.Y - p1.Y) / (p2.X - p1.X));
            }
            if (Count == 1 && this[0].X == x) result.Add(this[0].Y);
            // No crossing returns null rather than an empty list, so callers must check for null.
            return result.Count == 0 ? null : result;
        }

        public int GetPointIndexOfMinY()
        {
            int index = -1;
            for (int i = 0; i < Count; i++)
            {
                // Strict less-than keeps the first point on ties, and an empty list returns -1.
                if (index < 0 || this[i].Y < this[index].Y) index = i;
            }
            return index;
        }

        public FeatPoint GetPointOfMinY()
        {
            int index = GetPointIndexOfMinY();
            return index < 0 ? null : this[index];
        }

        public FeatPoint GetPointOfMaxY()
        {
            FeatPoint max = null;
            foreach (var p in this)
            {
                if (max == null || p.Y > max.Y) max = p;
            }
            return max;
        }

        /// <summary>
        /// 折线总长度
        /// </summary>
        public double TotalLength()
        {
            double length = 0;
            for (int i = 0; i < Count - 1; i++)
            {
                length += Distance(this[i], this[i + 1]);
            }
            return length;
        }

        /// <summary>
        /// 沿折线从起点走过length长度处的点
        /// </summary>
        public FeatPoint GetPosiByLength(double length)
        {
            if (Count == 0) return null;
            if (length <= 0) return new FeatPoint(this[0].X, this[0].Y);
            for (int i = 0; i < Count - 1; i++)
            {
                double segment = Distance(this[i], this[i + 1]);
                if (length <= segment && segment > 0)
                {
                    double ratio = length / segment;
                    return new FeatPoint(this[i].X + (this[i + 1].X - this[i].X) * ratio, this[i].Y + (this[i + 1].Y - this[i].Y) * ratio);
                }
                // Zero-length segments are skipped by the segment > 0 check. Example: (0,0),
                // (3,4), (3,10) with length 8: the first segment uses 5, leaving 3 on the second
                // segment, which is 6 long. That gives ratio 0.5 and point (3,7). A length past
                // the end returns a copy of the last point.
                length -= segment;
            }
            return new FeatPoint(this.Last().X, this.Last().Y);
        }

        /// <summary>
        /// 点是否在多边形内(射线法, 向右发射), isIncludeEdge: 边上的点是否算在内
        /// </summary>
        public bool IsInPolygonRight(FeatPoint pt, bool isIncludeEdge)
        {
            // Fewer than three points cannot enclose an area. The polygon closes implicitly, since
            // j starts at the last point and the first edge runs from last to first.
            if (pt == null || Count < 3) return false;
            bool inside = false;
            for (int i = 0, j = Count - 1; i < Count; j = i++)
            {
                FeatPoint a = this[i], b = this[j];
                double cross = (b.X - a.X) * (pt.Y - a.Y) - (b.Y - a.Y) * (pt.X - a.X);
                // A cross product near 0 together with pt inside the edge's bounding box means pt
                // lies on the edge, and the answer is decided at once.
                if (Math.Abs(cross) < 1e-9 && (pt.X - a.X) * (pt.X - b.X) <= 0 && (pt.Y - a.Y) * (pt.Y - b.Y) <= 0)
                {
                    return isIncludeEdge;
                }
                // The half-open above/not-above test counts a vertex shared by two edges once and
                // skips horizontal edges, which keeps b.Y - a.Y non-zero in the division. Each
                // edge crossed to the right of pt flips the state.
                if ((a.Y > pt.Y) != (b.Y > pt.Y) && pt.X < a.X + (pt.Y - a.Y) * (b.X - a.X) / (b.Y - a.Y))
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>
        /// 两个点集合的X值是否逐点相同
        /// </summary>
        public static bool IsEqualValueX(List<FeatPoint> points1, List<FeatPoint> points2)
        {
            if (points1 == null || points2 == null || points1.Count != points2.Count) return false;
            for (int i = 0; i < points1.Count; i++)
            {
                // Only X is compared, with an absolute tolerance of 1e-6; two empty lists count as
                // equal.
                if (Math.Abs(points1[i].X - points2[i].X) > 1e-6) return false;
            }
            return true;
        }

        /// <summary>
        /// 两点间距离
        /// </summary>
        internal static double Distance(FeatPoint p1, FeatPoint p2)
        {
            return Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
        }
    }
}
