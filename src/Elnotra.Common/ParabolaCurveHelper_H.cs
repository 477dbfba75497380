/*
 * Intersects a sampled curve with the parabola H = equipCurveZeroH + k·Q² through a given point.
 * The CurveExpress overloads first turn the curve into a point list and pass it to the list
 * overload: through-point curves use Bezier points from their define points, other curves use
 * fitted points extended by a ratio. The list overload walks consecutive point pairs, solves the
 * parabola against each straight segment, and returns the first root that lies inside that
 * segment's X span. A (0,0) result means nothing was found. When the parabola's k is tiny or
 * negative, it switches to GetSectPointLn, which intersects in log10 coordinates instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnotra.Common;
using Elnotra.Model;

namespace Elnotra.Common
{
    public class ParabolaCurveHelper_H
    { 

        #region 根据 H-Q 曲线计算 Hobj １查到曲线同特性曲线交点  #########################
        /// <summary>
        /// Uses a fixed 1.2 extension. Unlike the ratio overload, it does not check the
        /// define-point count before Bezier interpolation.
        /// </summary>
        public static FeatPoint GetSectPoint(CurveExpress curveExpress, FeatPoint simularPoint, double equipCurveZeroH)
        {
            FeatPointList objCurvePoints;
            if (curveExpress.CurveFitType == eCurveFitType.ThroughPoint)
            {
                objCurvePoints = BezierCurveHelper.GetMultiplyPoints(curveExpress.DefinePoints, 3);

                return GetSectPoint(objCurvePoints, simularPoint, equipCurveZeroH);
            }
            else
            {
                FeatPointList curveFitPoint = FitCurveHelper.GetFitPointsByExtend(curveExpress, 1.2, 50);// 用于计算的曲线 和 绘制的曲线分开，用于计算的曲线 延长了１．２

                return GetSectPoint(curveFitPoint, simularPoint, equipCurveZeroH);
            }
        }
        public static FeatPoint GetSectPoint(CurveExpress curveExpress, FeatPoint simularPoint, double equipCurveZeroH, double ratioExtend)
        {
            FeatPointList objCurvePoints;
            if (curveExpress.CurveFitType == eCurveFitType.ThroughPoint)
            {
                if (curveExpress.DefinePoints == null || curveExpress.DefinePoints.Count() < 3)
                {
                    // Fewer than three define points are refused with null before interpolation,
                    // which EquipCurveHelper treats as failure.
                    return null;
                }
                objCurvePoints = BezierCurveHelper.GetMultiplyPoints(curveExpress.DefinePoints, 3);

                return GetSectPoint(objCurvePoints, simularPoint, equipCurveZeroH);
            }
            else
            {
                FeatPointList curveFitPoint = FitCurveHelper.GetFitPointsByExtend(curveExpress, ratioExtend, 50);// 用于计算的曲线 和 绘制的曲线分开，用于计算的曲线按 ratioExtend 延长

                return GetSectPoint(curveFitPoint, simularPoint, equipCurveZeroH);
            }
        }
        public static FeatPoint GetSectPoint(List<FeatPoint> CurvePoints, FeatPoint simularPoint, double equipCurveZeroH)
        {
            FeatPoint sectPoint = new FeatPoint(0, 0);
            if (CurvePoints == null || CurvePoints.Count < 2)
            {
                // An empty or single-point list has no segment, so the (0,0) failure marker is
                // returned.
                return sectPoint;
            }

            // A design point at near-zero flow returns the curve's first point, and near-zero head
            // returns its last. Both shortcuts run before X² is used as a divisor below.
            if (simularPoint.X < 0.1)
            {
                return CurvePoints.First();
            }

            if (simularPoint.Y < 0.01)
            {
                return CurvePoints.Last();
            }

            // k is fixed by the design point. For example, zeroH 10 and point (100, 40) give k =
            // 30/10000 = 0.003.
            double k = (simularPoint.Y - equipCurveZeroH) / (simularPoint.X * simularPoint.X);
            // A k under 0.0001 falls back to the log method, which ignores equipCurveZeroH. This
            // includes a negative k, when the point lies below zeroH.
            if(k < 0.0001)
            {
                return GetSectPointLn(CurvePoints, simularPoint);
            }

            double k1, b1;
            double x2, x3;
            double temp;

            /// Point(Q, H), 其中 H = F(Q) 为二元一次
            ///                 H = k*Q^2      ...(1)
            ///     F(Q) = k1*Q+b1 ...(2)
            ///     (1) - (2) = 0;
            ///  k*Q^2 - k1*Q - b1 = 0;
            for (int i = 0; i < CurvePoints.Count - 1; i++)
            {
                // A flat segment is solved directly from its H as Q = sqrt((H − zeroH)/k). The
                // result is accepted only if it lies between the segment's X ends.
                if (Math.Abs(CurvePoints[i].Y - CurvePoints[i + 1].Y) < 0.00001)
                {
                    x2 = Math.Sqrt((CurvePoints[i].Y - equipCurveZeroH) / k);

                    if (PointHelper.IsMiddlePt(CurvePoints[i].X, CurvePoints[i + 1].X, x2))
                    {
                        sectPoint.X = x2;
                        sectPoint.Y = CurvePoints[i].Y;
                        return sectPoint;
                    }
                    continue;
                }

                LineHelper.GetKandB(CurvePoints[i], CurvePoints[i + 1], out k1, out b1);
                // Subtracting zeroH from the line H = k1·Q + b1 leaves k·Q² − k1·Q − b1 = 0, whose
                // discriminant is k1² + 4·k·b1.
                b1 = b1 - equipCurveZeroH; // 去掉开始H
                temp = k1 * k1 + 4 * k * b1;
                // A negative discriminant means this segment's line never meets the parabola.
                if (temp < 0)
                {
                    continue;
                }

                // The larger root is tried first. For example, k=0.003, k1=−0.2 and b1=50 give
                // temp 0.64 and x2 = 0.6/0.006 = 100, and H is restored by adding zeroH back.
                x2 = (k1 + Math.Sqrt(temp)) / (2 * k);
                if (x2 >= 0)
                {
                    if (PointHelper.IsMiddlePt(CurvePoints[i].X, CurvePoints[i + 1].X, x2))
                    {
                        sectPoint.X = x2;
                        sectPoint.Y = k1 * x2 + b1 + equipCurveZeroH;
                        return sectPoint;
                    }
                }

                // The smaller root is only reached when the larger one is negative or outside the
                // segment.
                x3 = (k1 - Math.Sqrt(temp)) / (2 * k);
                if (x3 >= 0)
                {
                    if (PointHelper.IsMiddlePt(CurvePoints[i].X, CurvePoints[i + 1].X, x3))
                    {
                        sectPoint.X = x3;
                        sectPoint.Y = k1 * x3 + b1 + equipCurveZeroH;
                        return sectPoint;
                    }
                }
            }
            // No segment held a root, so the (0,0) marker is returned.
            return sectPoint;
        }

        #region 对数曲线求取另外一点
        /// <summary>
        /// Treats the target curve as log H = ratio·log Q, a straight line through the origin in
        /// log space, and intersects it with each log-space segment.
        /// </summary>
        protected static FeatPoint GetSectPointLn(List<FeatPoint> CurvePoints, FeatPoint simularPoint)
        {
            FeatPoint sectPoint = new FeatPoint(0, 0);
            if (CurvePoints == null || CurvePoints.Count < 2)
            {
                return sectPoint;
            }
            // ratio is chosen so the power curve passes through simularPoint. For example, point
            // (100, 1000) gives 3/2 = 1.5.
            double ratio = Math.Log10(simularPoint.Y) / Math.Log10(simularPoint.X);

            // A ratio under 0.0001 returns the failure marker. This includes a negative ratio, as
            // when Y < 1 and X > 1.
            if (ratio < 0.0001)
            {
                return sectPoint;
            }
            List<FeatPoint> pts_base10 = new List<FeatPoint>();
            for (int i = 0; i < CurvePoints.Count; i++)
            {
                // Only points with X above 1 are kept, so their log10(X) values are positive. Y is
                // not filtered.
                if (CurvePoints[i].X > 1)
                { 
                    pts_base10.Add(new FeatPoint(Math.Log10(CurvePoints[i].X), Math.Log10(CurvePoints[i].Y)));
                }
            }
            double k1, b1,x1;

            for (int i = 0; i < pts_base10.Count - 1; i++)
            {

                LineHelper.GetKandB(pts_base10[i], pts_base10[i + 1], out k1, out b1);
                // Near-parallel segments are skipped, avoiding division by a tiny ratio − k1.
                if (Math.Abs(ratio - k1) < 0.001)
                {
                    continue;
                }
                // From ratio·x = k1·x + b1; the log-space result is mapped back with 10^x for both
                // coordinates.
                x1 = b1 / (ratio - k1);
                if (PointHelper.IsMiddlePt(pts_base10[i].X, pts_base10[i + 1].X, x1))
                {
                    sectPoint.X = Math.Pow(10,x1);
                    sectPoint.Y = Math.Pow(10, ratio * x1);
                    return sectPoint;
                }
            }
            return sectPoint;
        }
        #endregion
        #endregion ##################################################################
    }
}
