/*
 * CurveDispProp holds a width and color. BezierCurve is a cubic Bezier segment with four control
 * points, evaluated per coordinate at a parameter uu from 0 to 1. On that evaluation it builds
 * several queries: sampled nearest-point and distance, a two-stage sign-change search for where
 * the segment crosses a fitted CurveExpress, and polyline sampling. It also finds positions by
 * length along a chain of segments. Lengths are polyline approximations from GetApexPoints, so
 * results depend on the sample count num.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Elnotra.Model
{
    public class CurveDispProp
    {
        public float Width;
        public Color Color;
    }
    /// <summary>
    /// 贝赛尔曲线
    /// </summary>
    public class BezierCurve
    {
        public FeatPoint Point0;
        public FeatPoint Point1;
        public FeatPoint Point2;
        public FeatPoint Point3;

        /// <summary>
        /// 计算图形上获取X坐标
        /// </summary>
        /// <param name="uu">0 ～ 1 中间的小数, uu 代表比例</param>
        public double GetX(double uu)
        {
            // Bernstein form P3·u³ + 3·P2·u²(1−u) + 3·P1·u(1−u)² + P0·(1−u)³; uu 0 gives Point0
            // and uu 1 gives Point3.
            double v1 = this.Point3.X * uu * uu * uu;
            double v2 = 3.0 * this.Point2.X * uu * uu * (1.0 - uu);
            double v3 = 3.0 * this.Point1.X * uu * (1.0 - uu) * (1.0 - uu);
            double v4 = this.Point0.X * (1 - uu) * (1 - uu) * (1 - uu);
            return v1 + v2 + v3 + v4;
        }
        public double GetY(double uu)
        {
            double v1 = this.Point3.Y * uu * uu * uu;
            double v2 = 3.0 * this.Point2.Y * uu * uu * (1.0 - uu);
            double v3 = 3.0 * this.Point1.Y * uu * (1.0 - uu) * (1.0 - uu);
            double v4 = this.Point0.Y * (1-uu) * (1-uu) * (1-uu);
            return v1 + v2 + v3 + v4;
        }

        public FeatPoint GetByU(double uu)
        {
            return new FeatPoint(GetX(uu), GetY(uu));
        }

        /// <summary>
        /// 获取与贝塞尔曲线最近的点
        /// </summary>
        /// <param name="ref_pt"></param>
        public FeatPoint GetClosePoint(FeatPoint ref_pt)
        {
            if (ref_pt == null)
            {
                return null;
            }
            //指定坐标范围
            double minX = Math.Min(Point0.X, Point3.X);
            double maxX = Math.Max(Point0.X, Point3.X);
            double minY = Math.Min(Point0.Y, Point3.Y);
            double maxY = Math.Max(Point0.Y, Point3.Y);

            //将 minX-maxX; 图像最左侧或最右侧 转化为与图形最左侧一致。例如从 10 - 2010；。。。 图像为 -20～60；二次方程 Y=-20+a*X*X 图像并不能经过（10，-20）点或（2010，60）点
            double Wr;

            // Scales the end-point box to about 0–100 on each axis so X and Y weigh equally in the
            // distance. For example, X 10–2010 gives Wr 0.05 and Y −20–60 gives Hr 1.25.
            // Zero-width extents use 100/value, or 1 when that value is 0. The box ignores Point1
            // and Point2.
            if (maxX == minX)
            {
                Wr = maxX == 0 ? 1 : 100 / maxX;
            }
            else
            {
                Wr = 100 / (maxX - minX);
            }


            double Hr;

            if (maxY == minY)
            {
                Hr = maxY == 0 ? 1 : 100 / maxY;
            }
            else
            {
                Hr = 100 / (maxY - minY);
            }
            //使与图像坐标一致
            double x0 = (ref_pt.X - minX) * Wr;
            double y0 = (ref_pt.Y - minY) * Hr;

            // Samples 101 parameters at 0.01 steps. The result is the closest sample, so its
            // precision depends on how long the segment is.
            FeatPoint minPoint = null;
            double distance = double.MaxValue;

            //注意uu的范围0～ 1
            for (int n = 0; n <= 100; n++)
            {
                double i = n * 0.01;
                double x1 = (GetX(i) - minX) * Wr - x0;
                double y1 = (GetY(i) - minY) * Hr - y0;

                double temp = x1 * x1 + y1 * y1;
                if (temp < distance)
                {
                    distance = temp;
                    minPoint = new FeatPoint(GetX(i), GetY(i));
                }
            }

            return minPoint;
        }


        /// <summary>
        /// 计算距离贝塞尔曲线垂点距离
        /// </summary>
        /// <param name="point"></param>
        public double GetDistance(FeatPoint point)
        {
            if (point == null)
            {
                return 0;
            }
            // The distance is measured in real units, unlike the scaled comparison GetClosePoint
            // uses to pick the sample.
            FeatPoint closePt = GetClosePoint(point);

            return Math.Sqrt((closePt.X - point.X) * (closePt.X - point.X) + (closePt.Y - point.Y) * (closePt.Y - point.Y));
        }
        /// <summary>
        /// 计算与特性曲线交点
        /// </summary>       
        public FeatPoint GetCrossPoint(CurveExpress curve)
        {
            if (curve == null)
            {
                return null;
            }

            // The coarse pass samples uu 0, 0.2 … 1.0 and returns the interval index where the
            // Bezier Y minus the fitted Y at the same X changes sign.
            int startIndex0_5 = GetCrossPointIndex_不迭代(curve, 0.2, 0, 5);
            if (startIndex0_5 < 0)
            {
                return null;
            }

            // The fine pass scans that 0.2 interval in ten 0.02 steps. For example, coarse index 2
            // makes it sample uu 0.40 to 0.60.
            int startIndex0_01 = GetCrossPointIndex_不迭代(curve, 0.02, 0.2 * startIndex0_5, 10);

            if (startIndex0_01 < 0)
            {
                return null;
            }

            // For example, indices 2 and 3 give uu 0.46, the left end of the sign-change step. The
            // returned X is the Bezier X there, and Y is the fitted curve's Y at that X.
            double sectX = 0.2 * startIndex0_5 + 0.02 * startIndex0_01;
            double sectY_BzCurve = GetX(sectX);

            double sectY_fitchart = Elnotra.Common.FitCurveHelper.GetFitPointY(curve, sectY_BzCurve);

            return new FeatPoint(sectY_BzCurve, sectY_fitchart);
        }
        /// <summary>
        /// 计算与特性曲线交点。返回同特性曲线交点的索引值，返回 -1 时表示未找到。
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="space">索引之间的间隔,0.1 表示 0.0 0.1 0.2 0.3.１为总长</param>
        /// <param name="start"></param>
        /// <param name="number"></param>
        private int GetCrossPointIndex_不迭代(CurveExpress curve, double space, double start, int number)
        {
            if (curve == null)
            {
                // A null curve returns 0, not −1; GetCrossPoint rejects null before calling.
                return 0;
            }
            double lastValue = 0;
            for (int j = 0; j <= number; j++)
            {
                double uu = start + space * j;

                double newY = GetY(uu);

                double fitPointY = Elnotra.Common.FitCurveHelper.GetFitPointY(curve, GetX(uu));

                double newValue = newY - fitPointY;

                // When start is above 0, lastValue begins at 0, which counts as neither sign, so
                // the first sample only seeds it. A difference of exactly 0 never registers as a
                // crossing.
                if (uu == 0)
                {
                    lastValue = newValue;
                    continue;
                }
                if ((newValue > 0 && lastValue < 0) || (newValue < 0 && lastValue > 0))
                {
                    return j - 1;
                }
                lastValue = newValue;
            }
            return -1;
        }

        /// <summary>
        /// 生成插值点
        /// </summary>
        /// <param name="pointNumber">插值数量</param>
        public FeatPointList GetApexPoints(int pointNumber)
        {
            // A count below 1 is replaced by 3.
            if (pointNumber < 1)
            {
                pointNumber = 3;
            }

            FeatPointList points = new FeatPointList(pointNumber);

            //从左到右使用分割点
            double bezierSpace = 1.0 / (pointNumber - 1);
            for (int i = 0; i < pointNumber; i++)
            {
                double uu = i * bezierSpace;
                double x = GetX(uu);
                double y = GetY(uu);
                points.Add(new FeatPoint(x, y));
            }
            return points;
        }

        public bool IsMiddleByY(double y)
        {
            // Only the end-point Y values are checked, in either direction; the control points are
            // ignored.
            if (this.Point0.Y <= y && this.Point3.Y >= y)
            {
                return true;
            }
            else if (this.Point0.Y >= y && this.Point3.Y <= y)
            {
                return true;
            }
            return false;
        }

        #region 计算曲线长度 ＝＝＝＝＝＝＝＝＝＝＝
        public double CalcLength( int num = 50)
        {
            // A larger num samples more points, so the polyline length gets closer to the true
            // length.
            FeatPointList points = this.GetApexPoints(num);
            return points.TotalLength();
        }

        public static double CalcLength(BezierCurve c, int num = 50)
        {
            if (c == null)
            {
                return 0;
            }


            FeatPointList points = c.GetApexPoints(num);
            return points.TotalLength();
        }
        public static double CalcLength(List<BezierCurve> cs, int num = 50)
        {
            // A null list gives 0; the elements themselves are not null-checked.
            if (cs == null)
            {
                return 0;
            }

            double allLen = 0;
            foreach (BezierCurve c in cs)
            {
                FeatPointList points = c.GetApexPoints(num);
                allLen += points.TotalLength();
            }

            return allLen;
        }

        /// <summary>
        /// 根据曲线长知识点在控制点组成的整个图形中的位置
        /// </summary>
        /// <param name="cs">控制点组成的图形</param>
        /// <param name="ratio">点距离最左侧曲线长度与左右侧点构成曲线总长度的比例</param>
        /// <param name="num">用于计算长度时内部分割数量的一半，数值越大结果越精确，但计算机酬劳时间越大</param>
        public static FeatPoint OfffsetLengthRatio(List<BezierCurve> cs, double ratio, int num = 50)
        {

            if (cs == null)
            {
                return null;
            }
            // A ratio at or below 0.0001 returns the first segment's start. An empty list makes
            // First() throw InvalidOperationException.
            if (ratio <= 0.0001)
            {
                return cs.First().Point0;
            }

            double allLen = 0;
            foreach (BezierCurve c in cs)
            {
                FeatPointList points = c.GetApexPoints(num);
                allLen += points.TotalLength();
            }

            ///计算偏移度
            double OfffsetLen = allLen * ratio;

            // The second pass resamples each segment to find the one whose cumulative length
            // passes the target.
            double val = 0;
            for (int i = 0; i < cs.Count; i++)
            {
                BezierCurve bc = cs[i];
                FeatPointList points = bc.GetApexPoints(num);
                double len = points.TotalLength();

                if (OfffsetLen < val + len)
                {
                    //offset 比例
                    double u_ratio = (OfffsetLen - val) / len;

                    return bc.GetByU(u_ratio);
                }
                else
                {
                    val += len;
                }
            }
            // A target at or beyond the total length returns the last segment's end.
            return cs.Last().Point3;
        }


        /// <summary>
        /// 根据曲线长知识点在控制点组成的整个图形中的位置
        /// </summary>
        /// <param name="cs">控制点组成的图形</param>
        /// <param name="offset_length">长度</param>
        /// <param name="num">用于计算长度时内部分割数量的一半，数值越大结果越精确，但计算机酬劳时间越大</param>
        public static FeatPoint OfffsetLength(List<BezierCurve> cs, double offset_length, int num = 50)
        {

            // Works like OfffsetLengthRatio with an absolute length, so no total-length pass is
            // needed.
            if (cs == null)
            {
                return null;
            }
            if (offset_length <= 0.0001)
            {
                return cs.First().Point0;
            }

            double val = 0;
            for (int i = 0; i < cs.Count; i++)
            {
                BezierCurve bc = cs[i];

                FeatPointList points = bc.GetApexPoints(num);
                double len = points.TotalLength();

                if (offset_length < val + len)
                {
                    double u_ratio = (offset_length - val) / len;

                    return bc.GetByU(u_ratio);
                }
                else
                {
                    val += len;
                }
            }

            // A length past the chain's end returns the last segment's Point3.
            return cs.Last().Point3;
        }
        #endregion
    }
}
