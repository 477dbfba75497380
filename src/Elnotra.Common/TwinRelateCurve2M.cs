/*
 * Fits and evaluates a parabola y = c0 + c1·x + c2·x² over feature points. The coefficients come
 * from one of two sources: a least-squares fit of a point list using MathNet's Fit.Polynomial with
 * order 2, or the Index0..Index2 values of a stored CurveExpress. The static helpers build such a
 * CurveExpress, wrap it in a temporary instance and then sample it. Sampling spaces x values
 * evenly across a range and can insert required x positions. The max-point helpers scan those
 * samples for the highest y, and no state is shared between calls.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Elnotra.Model;
using MathNet.Numerics;

namespace Elnotra.Common
{
    /// <summary>
    /// 当基于三个坐标点做二次拟合的时候，使用
    /// </summary>
	public class TwinRelateCurve2M : IGetFitPointYFunc //2M : 确定的2次方程拟合曲线(抛物线)
    {
        /// <summary>
        /// Coefficients in ascending power order: res[0] is the constant, res[1] the linear term
        /// and res[2] the quadratic term. The array stays null when the point-list constructor
        /// receives fewer than three points.
        /// </summary>
        private double[] res;
        public double GetFitPointY(double x)
        {
            // A curve with no coefficients evaluates to 0 for every x instead of throwing, so a
            // zero result can also mean the curve was never fitted.
            if (res == null || res.Count() <= 2)
            {
                return 0;
            }

            // For example, coefficients [1, 2, 3] at x = 2 give 3·4 + 2·2 + 1 = 17.
            return res[2] * x * x + res[1] * x + res[0];
        }




        /// <summary>
        /// Three points are the minimum for a determined quadratic; with fewer, res stays null.
        /// </summary>
        public TwinRelateCurve2M(List<FeatPoint> pointsInfoList)
        {
            if (pointsInfoList == null || pointsInfoList.Count < 3)
            {
                return;
            }

            double[] xs = pointsInfoList.Select(x => x.X).ToArray();
            double[] ys = pointsInfoList.Select(x => x.Y).ToArray();
            double min = xs.Min();
            double max = xs.Max();
            double step = (max - min) / 12;

            // Fit.Polynomial returns order + 1 coefficients with the constant first, which is the
            // layout GetFitPointY reads.
            res = MathNet.Numerics.Fit.Polynomial(xs, ys, 2);
        }

        /// <summary>
        /// Only the first three stored coefficients are copied and Index3 is not read, so any cubic
        /// term is ignored. Dereferences express directly, which is why the static helpers test it
        /// for null before calling.
        /// </summary>
        public TwinRelateCurve2M(CurveExpress express)
        {
           
			res = new double[3];
			res[0] = express.Index0;
			res[1] = express.Index1;
			res[2] = express.Index2;

        }

        /// <summary>
        /// Packages the fit as a conic CurveExpress whose valid range is the min..max of the input
        /// x values, and returns null for fewer than three points. With isSavePointInfo set, the
        /// input points are also kept in DefinePoints.
        /// </summary>
        public static CurveExpress BuildCurveExpress(List<FeatPoint> points, bool isSavePointInfo)
        {
            if (points == null || points.Count() < 3)
            {
                return null;
            }

            CurveExpress express = new CurveExpress();
            if (isSavePointInfo)
            {
                express.DefinePoints = new FeatPointList(points);
            }

            double[] xs = points.Select(x => x.X).ToArray();
            double[] ys = points.Select(x => x.Y).ToArray();
            double min = xs.Min();
            double max = xs.Max();


            double[] res = MathNet.Numerics.Fit.Polynomial(xs, ys, 2);

            express.CurvePow = 2;
            express.CurveFitType = eCurveFitType.ConicCurve;

            express.RangeMin = xs.Min();
            express.RangeMax = xs.Max();

            express.Index0 = res[0];
            express.Index1 = res[1];
            express.Index2 = res[2];
            // A quadratic fit has no cubic term, so Index3 is set to 0.
            express.Index3 = 0;


            return express;
        }

        /// <summary>
        /// Samples pointNumber evenly spaced x values from xMin to xMax inclusive. A pointNumber
        /// below 2 becomes 12, and one above 10000 is capped at 10000.
        /// </summary>
        public static FeatPointList GetFitPoints( CurveExpress express, double xMin, double xMax, int pointNumber)
        {

            if (express == null)
            {
                return null;
            }


            TwinRelateCurve2M curve = new TwinRelateCurve2M(express);


            if (pointNumber < 2)
            {
                pointNumber = 12;
            }
            if (pointNumber > 10000)
            {
                pointNumber = 10000;
            }


            // The range is divided into pointNumber - 1 intervals so the last sample lands on
            // xMax. For example, 0..10 with 11 points gives step 1 and x = 0, 1, ..., 10.
            double step = (xMax - xMin) / (pointNumber - 1);

            // A reversed, equal or near-empty range (step under 0.0001) yields null rather than a
            // list.
            if (step < 0.0001)
            {
                return null;
            }


            FeatPointList features = new FeatPointList();

            for (int i = 0; i < pointNumber; i++)
            {
                double x = step * i + xMin;
                double y = curve.GetFitPointY(x);

                features.Add(new FeatPoint(x, y));
            }

            return features;


        }
        /// <summary>
        /// Express must be non-null because its RangeMin and RangeMax are read before the called
        /// overload checks for null.
        /// </summary>
        public static FeatPointList GetFitPoints(CurveExpress express, int pointNumber)
        {
            return GetFitPoints(express, express.RangeMin, express.RangeMax, pointNumber);
        }
        public static FeatPointList GetFitPoints(CurveExpressStartLine express, int pointNumber)
        {
            // The cast routes the call to the CurveExpress overload, so sampling runs between the
            // start-line curve's own RangeMin and RangeMax.
            return GetFitPoints((CurveExpress)express, express.RangeMin, express.RangeMax, pointNumber);
        }
        public static FeatPointList GetFitPoints(CurveExpress express, int pointNumber, params double[] MustPointX)
        {
            return GetFitPoints(express, express.RangeMin, express.RangeMax, pointNumber, MustPointX);
        }
        /// <summary>
        /// Guarantees that each x in MustPointX appears exactly in the output. Grid samples closer
        /// than a fifth of a step to any required x are dropped, the required points are added, and
        /// the list is sorted by X. Unlike the plain sampler, pointNumber is used as given.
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


            TwinRelateCurve2M curve = new TwinRelateCurve2M(express);



            double step = (xMax - xMin) / (pointNumber - 1);

            if (step < 0.0001)
            {
                return null;
            }

            // This is the exclusion radius around each required x. For example, range 0..10 with
            // 11 points gives step 1 and radius 0.2, so a required x of 3.1 drops the grid sample
            // at 3, while a required x of 3.5 drops nothing.
            double ignore = step / 5.0;

            List<FeatPoint> features = new List<FeatPoint>();

            for (int i = 0; i < pointNumber; i++)
            {
                double x = step * i + xMin;

                bool ignore_add = false;

                foreach (double ax in MustPointX)
                {
                    if (Math.Abs(x - ax) < ignore)
                    {
                        ignore_add = true;
                    }
                }

                if (!ignore_add)
                {
                    double y = curve.GetFitPointY(x);
                    features.Add(new FeatPoint(x , y));
                }
            }

            // Required x values are evaluated even when they lie outside xMin..xMax, and repeated
            // values produce repeated points.
            foreach (double x in MustPointX)
            {
                double y = curve.GetFitPointY(x);
                features.Add(new FeatPoint(x , y));
            }

            // The required points were appended at the end, so this sort restores ascending X
            // order.
            features.Sort(new FeatPoint.Comparer(FeatPoint.eSortType.X));


            return new FeatPointList(features);


        }








        /// <summary>
        /// Fits a parabola to the points, samples pointNumber x values across the points' own x
        /// range and keeps the highest y; at least four points are needed. The result is the best
        /// sample, not the analytic vertex, so its x is only as fine as the sampling step.
        /// </summary>
        public static FeatPoint GetMaxPoint(List<FeatPoint> pointsInfoList, int pointNumber = 200)
        {

            if (pointsInfoList == null || pointsInfoList.Count < 4)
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



            TwinRelateCurve2M curve = new TwinRelateCurve2M(pointsInfoList);

            if (curve == null)
            {
                return null;
            }



            double[] xs = pointsInfoList.Select(p => p.X).ToArray();
            double[] ys = pointsInfoList.Select(p => p.Y).ToArray();
            double min = xs.Min();



            double step = (xs.Max() - min) / (pointNumber - 1);


            // Seeding with double.MinValue lets the first finite sample replace the seed.
            FeatPoint point = new FeatPoint(0, double.MinValue);

            for (int i = 0; i < pointNumber; i++)
            {
                double x = min + step * i;
                double y = curve.GetFitPointY(x);

                // The strict comparison keeps the earliest x when samples tie, as on a flat curve.
                if (point.Y < y)
                {
                    point.X = x;
                    point.Y = y;
                }
            }


            return point;
        }

        /// <summary>
        /// Runs the same scan as the point-list version, but over the expression's stored range.
        /// The list from GetFitPoints only confirms that the range is usable and supplies its
        /// endpoints; y values are recomputed in the loop.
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


            TwinRelateCurve2M curve = new TwinRelateCurve2M(express);

            if (curve == null)
            {
                return null;
            }


            // A stored range narrower than the 0.0001 step limit makes GetFitPoints return null,
            // so this method returns null too.
            var features = GetFitPoints(express, pointNumber);
            if (features == null)
            {
                return null;
            }



            double[] xs = features.Select(p => p.X).ToArray();
            double[] ys = features.Select(p => p.Y).ToArray();
            double min = xs.Min();



            double step = (xs.Max() - min) / (pointNumber - 1);


            FeatPoint point = new FeatPoint(0, double.MinValue);

            for (int i = 0; i < pointNumber; i++)
            {
                double x = min + step * i;
                double y = curve.GetFitPointY(x);

                if (point.Y < y)
                {
                    point.X = x;
                    point.Y = y;
                }
            }


            return point;
        }
        /// <summary>
        /// Works like GetMaxPoint(CurveExpress) but scans the caller's range_min..range_max, which
        /// may extend beyond the range that was fitted.
        /// </summary>
        public static FeatPoint GetMaxPointByRange(CurveExpress express,double range_min, double range_max, int pointNumber = 200)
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


            TwinRelateCurve2M curve = new TwinRelateCurve2M(express);

            if (curve == null)
            {
                return null;
            }

            var features = GetFitPoints(express, range_min, range_max, pointNumber);
            if (features == null)
            {
                return null;
            }


            double[] xs = features.Select(p => p.X).ToArray();
            double[] ys = features.Select(p => p.Y).ToArray();
            double min = xs.Min();



            double step = (xs.Max() - min) / (pointNumber - 1);


            FeatPoint point = new FeatPoint(0, double.MinValue);

            for (int i = 0; i < pointNumber; i++)
            {
                double x = min + step * i;
                double y = curve.GetFitPointY(x);

                if (point.Y < y)
                {
                    point.X = x;
                    point.Y = y;
                }
            }


            return point;
        }






        /// <summary>
        /// Builds a temporary curve on every call and returns 0 for a null expression.
        /// </summary>
        public static double GetFitPointY(CurveExpress express, double x)
        {
            if (express == null)
            {
                return 0;
            }

            TwinRelateCurve2M curve = new TwinRelateCurve2M(express);


            return curve.GetFitPointY(x);
        }
        public static decimal GetFitPointY(CurveExpress express, decimal x)
        {
            if (express == null)
            {
                return new decimal(0);
            }



            TwinRelateCurve2M curve = new TwinRelateCurve2M(express);


            // The arithmetic runs in double, so the result has only double precision.
            // Convert.ToDecimal throws OverflowException when the double result is outside
            // decimal's range.
            return Convert.ToDecimal(curve.GetFitPointY(Convert.ToDouble(x)));

        }





    }
}
