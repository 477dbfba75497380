/*
 * Fits and evaluates a cubic curve that is stored as a CurveExpress: a range plus four polynomial
 * coefficients. BuildCurveExpress least-squares-fits raw points with ALGLIB and keeps the first
 * segment of the unpacked spline. The GetInterpolant overloads rebuild a one-segment ALGLIB
 * interpolant from a stored express. GetFitPoints, GetMaxPoint and GetFitPointY then sample or
 * evaluate that interpolant. Instances wrap a single interpolant, built from points or from an
 * express, for use through IGetFitPointYFunc. The static methods share no state, and every call
 * rebuilds its interpolant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using alglib;
using Elnotra.Model;

namespace Elnotra.Common
{
    //全都是处理一条曲线
    public class TwinRelateCurve3A: IGetFitPointYFunc
    {
        /// <summary>
        /// Stays null when the points constructor receives null or fewer than four points. In that
        /// case the interface method returns 0.
        /// </summary>
        spline1d.spline1dinterpolant spline1dinterpolant;
  

        /// <summary>
        /// Explicit interface implementation, reachable only through an IGetFitPointYFunc
        /// reference.
        /// </summary>
        double IGetFitPointYFunc.GetFitPointY(double x)
        {
            if (spline1dinterpolant == null)
            {
                return 0;
            }
            return spline1d.spline1dcalc(spline1dinterpolant, x);
        }


        public TwinRelateCurve3A(List<FeatPoint> pointsInfoList)
        {
            if (pointsInfoList == null)
            {
                return ;
            }
            // Returning early leaves the object usable but unfitted, and every evaluation then
            // yields 0.
            if (pointsInfoList.Count < 4)  //这个点数是拟合方程，需要的最少点数
            {
                return ;
            }
            
            double[] x = pointsInfoList.Select(p => p.X).ToArray();
            double[] y = pointsInfoList.Select(p => p.Y).ToArray();

            spline1dinterpolant = new spline1d.spline1dinterpolant();
            lsfit.spline1dfitreport rep = new lsfit.spline1dfitreport();
            int info = 0;
            // Least-squares cubic spline fit using 4 basis functions over all points. A
            // non-positive info from ALGLIB means the fit failed.
            lsfit.spline1dfitcubic(x, y, pointsInfoList.Count, 4, ref info, spline1dinterpolant, rep);
            if (info <= 0)
            {
                throw new Exception("出现数值计算问题！无法解出拟合曲线！");
            }
        }

        /// <summary>
        /// Builds a one-segment interpolant by hand: two nodes (RangeMin, RangeMax) and one set of
        /// four cubic coefficients, mirroring GetInterpolant(CurveExpress).
        /// </summary>
        public TwinRelateCurve3A(CurveExpress express)
        {
            double[] xx = new double[2] { express.RangeMin, express.RangeMax };
            double[] cc = new double[4] { express.Index0, express.Index1, express.Index2, express.Index3 };
            spline1dinterpolant = new spline1d.spline1dinterpolant();

            // ALGLIB evaluates a cubic segment as c0 + t*(c1 + t*(c2 + t*c3)) with t measured from
            // the segment's left node, so these coefficients are relative to RangeMin.
            spline1dinterpolant.c = cc;
            spline1dinterpolant.k = 3;
            spline1dinterpolant.n = 2;
            spline1dinterpolant.periodic = false;
            spline1dinterpolant.x = xx;
        }

        /// <summary>
        /// Returns null for null input or fewer than four points. With isSavePointInfo the source
        /// points are also copied into DefinePoints, even when the method later returns null.
        /// </summary>
        public static CurveExpress BuildCurveExpress(List<FeatPoint> points,  bool isSavePointInfo)
        {
            if (points == null)
            {
                return null;
            }
           
            CurveExpress express = new CurveExpress();
            if (isSavePointInfo)
            {
                express.DefinePoints = new FeatPointList( points);
            }
            spline1d.spline1dinterpolant sp = GetInterpolant(points);
            if (sp == null)
            {
                return null;
            }
            int info = 0;
            double[,] resultparam = new double[12, 12];
            // The unpacked table holds one row per spline segment. Only row 0 is read: columns 0
            // and 1 become the range and columns 2 to 5 become Index0 to Index3.
            spline1d.spline1dunpack(sp, ref info, ref resultparam);
            express.CurvePow = 3;
            express.RangeMin = resultparam[0, 0];
            express.RangeMax = resultparam[0, 1];

            express.Index0 = resultparam[0, 2];
            express.Index1 = resultparam[0, 3];
            express.Index2 = resultparam[0, 4];
            express.Index3 = resultparam[0, 5];
            return express;
        }

        /// <summary>
        /// Samples across the express's own stored range.
        /// </summary>
        public static FeatPointList GetFitPoints(CurveExpress express, int pointNumber)
        {
            return GetFitPoints(express, express.RangeMin, express.RangeMax, pointNumber);
        }

        public static FeatPointList GetFitPoints(CurveExpressStartLine express, int pointNumber)
        {
            return GetFitPoints(express, express.RangeMin, express.RangeMax, pointNumber);
        }

        public static FeatPointList GetFitPoints(CurveExpress express,int pointNumber, params double[] MustPointX)
        {
            return GetFitPoints(express,express.RangeMin, express.RangeMax, pointNumber, MustPointX);
        }

        /// <summary>
        /// Samples pointNumber evenly spaced points from xMin to xMax inclusive. x values outside
        /// the stored range are still evaluated on the single cubic segment.
        /// </summary>
        public static FeatPointList GetFitPoints(CurveExpress express,double xMin, double xMax, int pointNumber)
        {
            if (express == null)
            {
                return null;
            }
            spline1d.spline1dinterpolant curve = GetInterpolant(express);
            // pointNumber below 2 becomes 12 and above 10000 becomes 10000, which keeps the
            // divisor pointNumber - 1 at least 1.
            if (pointNumber < 2)
            {
                pointNumber = 12;
            }
            if (pointNumber > 10000)
            {
                pointNumber = 10000;
            }
            // Example: xMin 0, xMax 10, pointNumber 11 gives space 1 and x = 0,1,...,10.
            double space = (xMax - xMin) / (pointNumber - 1);
            // A step under 0.0001, including any xMax <= xMin, yields null rather than an empty
            // list.
            if (space < 0.0001)
            {
                return null;
            }
            FeatPointList lst = new FeatPointList(pointNumber);
            for (int i = 0; i < pointNumber; i++)
            {
                double x = space * i + xMin;
                double y = spline1d.spline1dcalc(curve, x);
                lst.Add(new FeatPoint(x, y));
            }
            return lst;
        }


        /// <summary>
        /// Like the plain sampler, but it can prepend a flat start line at height StartLineY1
        /// before the curve begins at StartLineX2.
        /// </summary>
        public static FeatPointList GetFitPoints(CurveExpressStartLine express, double xMin, double xMax, int pointNumber)
        {
            if (express == null)
            {
                return null;
            }

            if (pointNumber < 2)
            {
                pointNumber = 12;
            }
            if (pointNumber > 10000)
            {
                pointNumber = 10000;
            }

            FeatPointList lst = new FeatPointList(pointNumber);

            // The start line is drawn only when it exists, StartLineX2 > StartLineX1, and the
            // sampled range begins left of StartLineX2. StartLineX1 is used only in this test, not
            // for point positions.
            if (express.IsHaveStartLine() && express.StartLineX2>express.StartLineX1 && xMin < express.StartLineX2)
            {
                //需要添加启动线 4个点

                double p_x1 = (xMin + express.StartLineX2) * 0.5;
                

                // Four flat points at xMin and at the quarter, half and three-quarter marks toward
                // StartLineX2. For example, xMin 0 and StartLineX2 8 give x = 0, 2, 4, 6.
                lst.Add(new FeatPoint(xMin, express.StartLineY1));
                lst.Add(new FeatPoint((xMin + p_x1) * 0.5, express.StartLineY1));
                lst.Add(new FeatPoint(p_x1, express.StartLineY1));
                lst.Add(new FeatPoint((p_x1 + express.StartLineX2) * 0.5, express.StartLineY1));

                double new_xMin = express.StartLineX2;
              
                spline1d.spline1dinterpolant curve = GetInterpolant(express);
                // The curve part is spaced over StartLineX2..xMax instead of xMin..xMax.
                double space = (xMax - new_xMin) / (pointNumber - 1);
                if (space > 0.0001)
                {
                    // Starting at i = 1 skips StartLineX2 itself and ends exactly at xMax. The
                    // list therefore holds pointNumber + 3 points in total.
                    for (int i = 1; i < pointNumber; i++)
                    {
                        double x = space * i + new_xMin;
                        double y = spline1d.spline1dcalc(curve, x);
                        // Curve values are clamped to at least StartLineY1, so the curve never
                        // dips below the start line.
                        if (y < express.StartLineY1)
                        {
                            y = express.StartLineY1;
                        }
                        lst.Add(new FeatPoint(x, y));
                    }
                    return lst;
                }
                // When the curve step is too small, the four start-line points already added are
                // discarded along with the list.
                return null;
            }
           

            
            // Without a start line, sampling matches the CurveExpress overload and no clamping is
            // applied.
            spline1d.spline1dinterpolant curve2 = GetInterpolant(express);
            double space2 = (xMax - xMin) / (pointNumber - 1);
            if (space2 < 0.0001)
            {
                return null;
            }
            for (int i=0; i < pointNumber; i++)
            {
                double x = space2 * i + xMin;
                double y = spline1d.spline1dcalc(curve2, x);
                lst.Add(new FeatPoint(x, y));
            }
            return lst;
        }

        /// <summary>
        /// Samples an even grid but guarantees that each x in MustPointX appears exactly. Grid
        /// points lying too close to a must point are dropped in its favour.
        /// </summary>
        public static FeatPointList GetFitPoints(CurveExpress express, double xMin, double xMax, int pointNumber, params double[] MustPointX)
        {
            if (express == null)
            {
                return null;
            }
            if (MustPointX == null || MustPointX.Count() == 0)
            {
                return GetFitPoints(express, xMin, xMax, pointNumber);
            }
            if (pointNumber < 2)
            {
                pointNumber = 12;
            }
            if (pointNumber > 10000)
            {
                pointNumber = 10000;
            }
            spline1d.spline1dinterpolant curve = GetInterpolant(express);
            double space = (xMax - xMin) / (pointNumber - 1);
            if (space < 0.0001)
            {
                return null;
            }
            // Example: xMin 0, xMax 10, pointNumber 11 gives space 1 and threshold 0.2. A must
            // point at 3.1 replaces grid x = 3 (11 points), while 3.5 replaces nothing (12
            // points).
            double thresholdValue = space / 5;
            List<FeatPoint> lst = new List<FeatPoint>(pointNumber);
            for (int i = 0; i < pointNumber; i++)
            {
                double x = space * i + xMin;
                bool isMustPoint = false;
                foreach(double p in MustPointX)
                {
                    if (Math.Abs(x - p) < thresholdValue)
                    {
                        isMustPoint = true;
                    }
                }
                if (!isMustPoint)
                {
                    double y = spline1d.spline1dcalc(curve, x);
                    lst.Add(new FeatPoint(x, y));
                }     
            }
            // Every must point is added, including duplicates and values outside xMin..xMax, each
            // evaluated on the curve.
            foreach (double p in MustPointX)
            {
                double y = spline1d.spline1dcalc(curve, p);
                lst.Add(new FeatPoint(p, y));
            }
            // Sorting by X merges the must points into grid order.
            lst.Sort(new FeatPoint.Comparer(FeatPoint.eSortType.X));
            return new FeatPointList(lst);
        }

        /// <summary>
        /// 获得一个曲线的拟合对象
        /// </summary>
        /// <param name="express"></param>
        /// <returns></returns>
        static spline1d.spline1dinterpolant GetInterpolant(CurveExpress express)
        {           
            // Reconstructs the one-segment interpolant from the stored range and coefficients. It
            // never returns null, even when the express fields are unset.
            spline1d.spline1dinterpolant interpolant = new spline1d.spline1dinterpolant()
            {
                c = new double[4] { express.Index0, express.Index1, express.Index2, express.Index3 },
                k = 3,
                n = 2,
                periodic = false,
                x = new double[2] { express.RangeMin, express.RangeMax }
            };
            return interpolant;
        }


        /// <summary>
        /// Same reconstruction for CurveExpressStartLine. The start-line fields play no part in the
        /// interpolant.
        /// </summary>
        static spline1d.spline1dinterpolant GetInterpolant(CurveExpressStartLine express)
        {
            spline1d.spline1dinterpolant interpolant = new spline1d.spline1dinterpolant()
            {
                c = new double[4] { express.Index0, express.Index1, express.Index2, express.Index3 },
                k = 3,
                n = 2,
                periodic = false,
                x = new double[2] { express.RangeMin, express.RangeMax }
            };
            return interpolant;
        }

        /// <summary>
        /// 获得一个拟合对象 
        /// </summary>
        /// <param name="pointsInfoList"></param>
        /// <returns></returns>
        static spline1d.spline1dinterpolant GetInterpolant(List<FeatPoint> pointsInfoList)
        {
            if (pointsInfoList == null)
            {
                return null;
            }
            if (pointsInfoList.Count < 4)  //这个点数是拟合方程，需要的最少点数
            {
                return null;
            }
            double[] x = pointsInfoList.Select(p => p.X).ToArray();
            double[] y = pointsInfoList.Select(p => p.Y).ToArray();

            spline1d.spline1dinterpolant interpolant = new spline1d.spline1dinterpolant();
            lsfit.spline1dfitreport rep = new lsfit.spline1dfitreport();

            int info = 0;
            // Same fit as the points constructor. It returns null for null input or fewer than
            // four points, and it throws instead of returning null when ALGLIB reports failure.
            lsfit.spline1dfitcubic(x, y, pointsInfoList.Count, 4, ref info, interpolant, rep);
            if (info <= 0)
            {
                throw new Exception("出现数值计算问题！无法解出拟合曲线！");
            }
            return interpolant;
        }

        /// <summary>
        /// Finds the highest point of the fitted curve, not of the raw data, by sampling
        /// pointNumber (default 200) evenly spaced x values across the data's X span.
        /// </summary>
        public static FeatPoint GetMaxPoint(List<FeatPoint> pointsInfoList, int pointNumber = 200)
        {
            if (pointsInfoList == null)
            {
                return null;
            }
            if (pointsInfoList.Count < 4)  //这个点数是拟合方程，需要的最少点数
            {
                return null;
            }
            if (pointNumber < 2)
            {
                pointNumber = 12;
            }
            if (pointNumber > 10000)
            {
                pointNumber = 10000;
            }

            spline1d.spline1dinterpolant curve = GetInterpolant(pointsInfoList);
            if (curve == null)
            {
                return null;
            }

            double[] x = pointsInfoList.Select(p => p.X).ToArray();
            double[] y = pointsInfoList.Select(p => p.Y).ToArray();

            // Min and Max are taken over all points, so the input need not be sorted by X. If
            // every X is equal, space is 0 and every sample is the same point.
            double xMin = x.Min();
            double space = (x.Max() - xMin) / (pointNumber - 1);

            // Starting from double.MinValue, any finite sample replaces it. If every sample is
            // NaN, the result stays at (0, double.MinValue).
            FeatPoint currentMax = new FeatPoint(0, double.MinValue);

            for (int i = 0; i < pointNumber; i++)
            {
                double tx = xMin + space * i; 
                double ty = spline1d.spline1dcalc(curve, tx);
                // The strict comparison keeps the first sample on ties, giving the leftmost
                // maximum.
                if (currentMax.Y < ty)
                {
                    currentMax.X = tx;
                    currentMax.Y = ty;
                }
            }
            return currentMax;
        }

        /// <summary>
        /// Searches the stored range. GetFitPoints returns null when the range divided by
        /// pointNumber - 1 is under 0.0001, and that null is passed on here.
        /// </summary>
        public static FeatPoint GetMaxPoint(CurveExpress express, int pointNumber = 200)
        {
            if (express == null)
            {
                return null;
            }
            if (pointNumber < 2)
            {
                pointNumber = 12;
            }
            if (pointNumber > 10000)
            {
                pointNumber = 10000;
            }

            spline1d.spline1dinterpolant curve = GetInterpolant(express);
            if (curve == null)
            {
                return null;
            }
            FeatPointList lst = GetFitPoints(express, pointNumber);
            if (lst == null)
            {
                return null;
            }

            double[] x = lst.Select(p => p.X).ToArray();
            double[] y = lst.Select(p => p.Y).ToArray();

            double xMin = x.Min();
            // The grid is rebuilt from the sampled list's ends, so these x values match those from
            // GetFitPoints and the curve is evaluated again at each one.
            double space = (x.Max() - xMin) / (pointNumber - 1);

            FeatPoint currentMax = new FeatPoint(0, double.MinValue);

            for (int i = 0; i < pointNumber; i++)
            {
                double tx = xMin + space * i;
                double ty = spline1d.spline1dcalc(curve, tx);
                if (currentMax.Y < ty)
                {
                    currentMax.X = tx;
                    currentMax.Y = ty;
                }
            }
            return currentMax;
        }

        /// <summary>
        /// Same search limited to range_min..range_max, which may extend past the stored range
        /// since the single cubic segment is evaluated anywhere.
        /// </summary>
        public static FeatPoint GetMaxPointByRange(CurveExpress express,double range_min,double range_max, int pointNumber = 200)
        {
            if (express == null)
            {
                return null;
            }
            if (pointNumber < 2)
            {
                pointNumber = 12;
            }
            if (pointNumber > 10000)
            {
                pointNumber = 10000;
            }

            spline1d.spline1dinterpolant curve = GetInterpolant(express);
            if (curve == null)
            {
                return null;
            }
            FeatPointList lst = GetFitPoints(express, range_min, range_max, pointNumber);
            if (lst == null)
            {
                return null;
            }

            double[] x = lst.Select(p => p.X).ToArray();
            double[] y = lst.Select(p => p.Y).ToArray();

            double xMin = x.Min();
            double space = (x.Max() - xMin) / (pointNumber - 1);

            FeatPoint currentMax = new FeatPoint(0, double.MinValue);

            for (int i = 0; i < pointNumber; i++)
            {
                double tx = xMin + space * i;
                double ty = spline1d.spline1dcalc(curve, tx);
                if (currentMax.Y < ty)
                {
                    currentMax.X = tx;
                    currentMax.Y = ty;
                }
            }
            return currentMax;
        }

        /// <summary>
        /// Evaluates the stored cubic at one x, and returns 0 for a null express.
        /// </summary>
        public static double GetFitPointY(CurveExpress express, double x)
        {
            if (express == null)
            {
                return 0;
            }
            spline1d.spline1dinterpolant curve = GetInterpolant(express);
            return spline1d.spline1dcalc(curve, x);
        }

        public static decimal GetFitPointY(CurveExpress express, decimal x)
        {
            if (express == null)
            {
                return 0;
            }
            spline1d.spline1dinterpolant curve = GetInterpolant(express);
            // Convert.ToDecimal throws OverflowException when the double result is NaN, infinite
            // or outside the decimal range.
            return Convert.ToDecimal( spline1d.spline1dcalc(curve, Convert.ToDouble(x)));
        }
    }
}
