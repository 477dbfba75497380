/*
 * A quadratic Bezier segment with three control points. It has the same sampled nearest-point,
 * distance and fitted-curve crossing queries as BezierCurve. GetSectPointYByX adds a nested
 * interval search over the parameter to find Y at a given X. The array constructor takes the first
 * three points. A null or shorter array leaves every point null, so evaluation throws
 * NullReferenceException until the points are set.
 */
using System;
using System.Linq;

namespace Elnotra.Model
{
    /// <summary>
    /// 二阶贝塞尔曲线
    /// </summary>
    public class BezierCurve2
    {
        public FeatPoint Point0;
        public FeatPoint Point1;
        public FeatPoint Point2;


        #region -----------构造函数---------
        public BezierCurve2()
        {
        }

        public BezierCurve2(FeatPoint[] originPoint)
        {
            if (originPoint == null || originPoint.Count() < 3)
            {
                return;
            }
            Point0 = originPoint[0];
            Point1 = originPoint[1];
            Point2 = originPoint[2];
        }
        #endregion
        /// <summary>
        /// 计算点
        /// </summary>
        /// <param name="uu">0 ～ 1 中间的小数, uu 代表比例</param>
        public double GetX(double uu)
        {
            // (1−u)²·P0 + 2u(1−u)·P1 + u²·P2, which gives Point0 at uu 0 and Point2 at uu 1.
            return Point0.X * Math.Pow(1 - uu, 2) + Point1.X * uu * (1 - uu) * 2 + Point2.X * Math.Pow(uu, 2);
        }
        public double GetY(double uu)
        {
            return Point0.Y * Math.Pow(1 - uu, 2) + Point1.Y * uu * (1 - uu) * 2 + Point2.Y * Math.Pow(uu, 2);
        }
        /// <summary>
        /// 根据 X 坐标计算 Y 坐标是否经过
        /// </summary>
        public bool GetSectPointYByX(double x, out double sect_y)
        {
            sect_y = 0;
            // An x outside the end points' X span returns false with sect_y 0, even where the
            // control point bends the curve further out.
            if ((x <= Point0.X && x >= Point2.X) || (x >= Point0.X && x <= Point2.X))
            {
                // Three levels of ten intervals narrow uu to tenths, then hundredths, then
                // thousandths. Y is then taken at the midpoint of the final 0.001 interval.
                for (int i = 0; i < 10; i++)
                {
                    double start1 = i * 0.1;
                    double end1 = start1 + 0.1;

                    double start_x = GetX(start1);
                    double end_x = GetX(end1);

                    if ((x <= start_x && x >= end_x) || (x >= start_x && x <= end_x))
                    {
                        for (int j = 0; j < 10; j++)
                        {
                            double start2 = start1 + j * 0.01;
                            double end2 = start2 + 0.01;

                            double start_x2 = GetX(start2);
                            double end_x2 = GetX(end2);

                            if ((x <= start_x2 && x >= end_x2) || (x >= start_x2 && x <= end_x2))
                            {
                                for (int k = 0; k < 10; k++)
                                {
                                    double start3 = start2 + k * 0.001;
                                    double end3 = start3 + 0.001;

                                    double start_x3 = GetX(start3);
                                    double end_x3 = GetX(end3);

                                    if ((x <= start_x3 && x >= end_x3) || (x >= start_x3 && x <= end_x3))
                                    {
                                        sect_y = GetY((start3 + end3) / 2);
                                        return true;
                                    }
                                }
                                // Only the first matching interval at each level is searched. If
                                // its sub-intervals all miss, the loops break instead of trying
                                // later intervals, so with a non-monotonic X only the earliest uu
                                // range counts.
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            return false;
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
            double minX = Math.Min(Point0.X, Point2.X);
            double maxX = Math.Max(Point0.X, Point2.X);
            double minY = Math.Min(Point0.Y, Point2.Y);
            double maxY = Math.Max(Point0.Y, Point2.Y);

            //将 minX-maxX; 图像最左侧或最右侧 转化为与图形最左侧一致。例如从 10 - 2010；。。。 图像为 -20～60；二次方程 Y=-20+a*X*X 图像并不能经过（10，-20）点或（2010，60）点
            double Wr;

            // Same 0–100 scaling as the cubic version, with the box taken from Point0 and Point2.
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
        /// 计算与特性曲线交点
        /// </summary>       
        public FeatPoint GetCrossPoint(CurveExpress curve)
        {
            if (curve == null)
            {
                return null;
            }

            // Same coarse 0.2 pass and fine 0.02 pass as BezierCurve.GetCrossPoint. The result is
            // accurate to 0.02 in uu.
            int startIndex0_5 = GetCrossPointIndex_不迭代(curve, 0.2, 0, 5);
            if (startIndex0_5 < 0)
            {
                return null;
            }

            int startIndex0_01 = GetCrossPointIndex_不迭代(curve, 0.02, 0.2 * startIndex0_5, 10);

            if (startIndex0_01 < 0)
            {
                return null;
            }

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

                // Seeds lastValue from the first sample; with a start above 0, the 0 initial value
                // plays the same role.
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
            // Returns pointNumber + 1 points, unlike the cubic version, which returns pointNumber.
            // For example, 4 gives uu 0, 0.25, 0.5, 0.75 and 1.
            FeatPointList result = new FeatPointList();
            for (int i = 0; i <= pointNumber; i++)
            {
                //使用百分比计算曲线上的点
                double uu = i * 1.0 / pointNumber;
                double tempx = GetX(uu);
                double tempy = GetY(uu);
                result.Add(new FeatPoint(tempx, tempy));
            }
            return result;
        }


        /// <summary>
        /// 计算距离贝塞尔曲线垂点距离
        /// </summary>
        /// <param name="point"></param>
        public double GetDistance(FeatPoint point)
        {
            // The nearest point is a 0.01-step sample, so this distance is approximate.
            FeatPoint closePt = GetClosePoint(point);
            return Math.Sqrt((closePt.X - point.X) * (closePt.X - point.X) + (closePt.Y - point.Y) * (closePt.Y - point.Y));
        }
    }
}
