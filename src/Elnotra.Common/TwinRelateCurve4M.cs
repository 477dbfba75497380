/*
 * Fits and evaluates quartic polynomials of the form y = c0 + c1·x + c2·x² + c3·x³ + c4·x⁴. The
 * coefficients come either from a least-squares fit of at least five points through
 * MathNet.Numerics or from the Index0 to Index4 fields of a CurveExpress. The static helpers build
 * such an instance and sample it on an even grid of x values to produce point lists or the highest
 * sampled point. Start-line expressions can get a horizontal lead-in at StartLineY1 ahead of the
 * polynomial part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnotra.Model;

using MathNet.Numerics;
namespace Elnotra.Common
{
    /// <summary>
    /// 4次曲线拟合
    /// </summary>
    public class TwinRelateCurve4M : IGetFitPointYFunc
    {
        /// <summary>
        /// 曲线参数
        /// y = Index4 * x ^ 4 + Index3 * x ^ 3 + Index2 * x ^ 2 + Index1 * x + Index0
        /// </summary>
        private double[] _res;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="pointsInfoList">用于拟合的点列</param>

        public TwinRelateCurve4M(List<FeatPoint> pointsInfoList)
        {
            // With fewer than five points the coefficients stay null, and GetFitPointY then
            // returns 0 for every x.
            if (pointsInfoList == null || pointsInfoList.Count < 5) return;
            double[] xList = pointsInfoList.Select(x => x.X).ToArray();
            double[] yList = pointsInfoList.Select(x => x.Y).ToArray();
            // Fit.Polynomial returns the coefficients lowest power first, so index i is the factor
            // of x to the power i.
            _res = MathNet.Numerics.Fit.Polynomial(xList, yList, 4);
        }
        /// <summary>
        /// 根据曲线表达式构造
        /// </summary>
        /// <param name="express">曲线表达式</param>
        public TwinRelateCurve4M(CurveExpress express)
        {
            // Copies the five Index fields in ascending power order, matching the layout that
            // Fit.Polynomial produces.
            _res = new double[5];
            _res[0] = express.Index0;
            _res[1] = express.Index1;
            _res[2] = express.Index2;
            _res[3] = express.Index3;
            _res[4] = express.Index4;

        }
        /// <summary>
        /// 得到曲线某个x对应的y值
        /// </summary>
        /// <param name="x">x</param>
        /// <returns>y</returns>
        public double GetFitPointY(double x)
        {
            // Returns 0 when no coefficients were set; otherwise it evaluates all five terms. For
            // example, coefficients {1,0,0,0,1} at x=2 give 16+1=17.
            if (_res == null || _res.Count() <= 2) return 0;
            return _res[4] * x * x * x *x + _res[3] * x * x * x + _res[2] * x * x + _res[1] * x + _res[0];
        }
      

        #region 曲线表达和函数的转换

        /// <summary>
        /// Fits the points as the list constructor does and stores the result as a FourM expression
        /// of power 4. Its range spans the smallest to the largest input X, and the input points
        /// are kept as DefinePoints only when asked.
        /// </summary>
        internal static CurveExpress BuildCurveExpress(List<FeatPoint> points, bool isSaveDefintPoint)
        {
            if (points == null || points.Count() < 5) return null;
            double[] xList = points.Select(x => x.X).ToArray();
            double[] yList = points.Select(x => x.Y).ToArray();
            var res = MathNet.Numerics.Fit.Polynomial(xList, yList, 4);
            CurveExpress express = new CurveExpress();
            if (isSaveDefintPoint)
            {
                express.DefinePoints = new FeatPointList(points);
            }
            express.CurvePow = 4;
            express.CurveFitType = eCurveFitType.FourM;
            express.RangeMin = xList.Min();
            express.RangeMax = xList.Max();
            express.Index0 = res[0];
            express.Index1 = res[1];
            express.Index2 = res[2];
            express.Index3 = res[3];
            express.Index4 = res[4];
            return express;
        }

  

        /// <summary>
        /// 得到某个指定工况下的数据
        /// </summary>
        /// <param name="express">本型的曲线表达</param> 
        /// <param name="xMin">数据最小几点</param>
        /// <param name="xMax">数据最大几点</param>
        /// <param name="pointNumber">点的个数，包括最大边界</param>
        /// <returns>拟合出来的数据</returns>
        public static FeatPointList GetFitPoints(CurveExpress express, double xMin, double xMax, int pointNumber)
        {
            // Samples pointNumber evenly spaced points from xMin to xMax inclusive. A count under
            // 2 becomes 12, and a count over 10000 is capped at 10000.
            if (express == null) return null;

            TwinRelateCurve4M fitCurve = new TwinRelateCurve4M(express);
            if (pointNumber < 2) pointNumber = 12;
            if (pointNumber > 10000) pointNumber = 10000;
            // For example, xMin 0, xMax 10 and 11 points give an interval of 1, so x runs 0, 1,
            // ..., 10.
            double interval = (xMax - xMin) / (pointNumber - 1);
            // A step below 0.0001, which includes an empty or reversed range, returns null.
            if (interval < 0.0001) return null;
            FeatPointList retList = new FeatPointList();
            for (int i = 0; i < pointNumber; i++)
            {
                double x = interval * i + xMin;
                double y = fitCurve.GetFitPointY(x);
                retList.Add(new FeatPoint(x, y));
            }
            return retList;
        }

        /// <summary>
        /// Finds the highest fitted value by sampling pointNumber evenly spaced x values across the
        /// input X range; for example, 200 samples over 0 to 199 step by 1. Needs at least five
        /// points.
        /// </summary>
        public static FeatPoint GetMaxPoint(List<FeatPoint> pointsInfoList, int pointNumber = 200)
        {
            if (pointsInfoList == null || pointsInfoList.Count() < 5) return null;            
            if (pointNumber < 2) pointNumber = 12;
            if (pointNumber > 10000) pointNumber = 10000;
            var fitCurve = new TwinRelateCurve4M(pointsInfoList);
            if (fitCurve == null) return null;
            var xx =   pointsInfoList.Select(p=>p.X).ToArray();
            var yy = pointsInfoList.Select(p=>p.Y).ToArray();
            double xMin = xx.Min();
            double interval = (xx.Max() - xMin) / (pointNumber - 1);            
            // Starting Y at double.MinValue lets the first sample replace it. A later sample wins
            // only if it is strictly higher, so ties keep the earliest x.
            FeatPoint retPoint = new FeatPoint(0, double.MinValue);
            for (int i = 0; i < pointNumber; i++)
            {
                var x = interval * i + xMin;
                var y = fitCurve.GetFitPointY(x);
                if (retPoint.Y < y)
                {
                    retPoint.X = x;
                    retPoint.Y = y;
                }
            }
            return retPoint;

        }
        /// <summary>
        /// Runs the same search over the expression's RangeMin to RangeMax. The sampled point list
        /// supplies that range and makes the method return null when the range is too narrow to
        /// sample.
        /// </summary>
        public static FeatPoint GetMaxPoint(CurveExpress express, int pointNumber = 200)
        {
            if (express == null) return null;
            if (pointNumber < 2) pointNumber = 12;
            if (pointNumber > 10000) pointNumber = 10000;
            var fitCurve = new TwinRelateCurve4M(express);
            if (fitCurve == null) return null;
            var pp = GetFitPoints(express, pointNumber);
            if (pp == null) return null;
            var xx = pp.Select(p => p.X).ToArray();
            var yy = pp.Select(p => p.Y).ToArray();
            double xMin = xx.Min();
            double interval = (xx.Max() - xMin) / (pointNumber - 1);
            FeatPoint retPoint = new FeatPoint(0, double.MinValue);
            for (int i = 0; i < pointNumber; i++)
            {
                var x = interval * i + xMin;
                var y = fitCurve.GetFitPointY(x);
                if (retPoint.Y < y)
                {
                    retPoint.X = x;
                    retPoint.Y = y;
                }
            }
            return retPoint;

        }

        #endregion


        /// <summary>
        /// Evaluates the expression at x, returning 0 for a null expression.
        /// </summary>
        public static double GetFitPointY(CurveExpress express, double x)
        {
            if (express == null) return 0;
            var tpc = new TwinRelateCurve4M(express);
            return tpc.GetFitPointY(x);
        }

        public static FeatPointList GetFitPoints(CurveExpress express, int pointNumber)
        {
            // The expression must be non-null here, because its range is read before the inner
            // null check runs.
            return GetFitPoints(express, express.RangeMin, express.RangeMax, pointNumber);
        }

        /// <summary>
        /// With an argument typed as a start-line expression, this call resolves to the start-line
        /// overload below.
        /// </summary>
        public static FeatPointList GetFitPoints(CurveExpressStartLine express, int pointNumber)
        {
            return GetFitPoints(express, express.RangeMin, express.RangeMax, pointNumber);
        }


        /// <summary>
        /// Works like the plain overload, except in one case: when the expression has a start line
        /// with StartLineX2 greater than StartLineX1 and the range starts before StartLineX2. Then
        /// the part before StartLineX2 is replaced by four horizontal points at StartLineY1.
        /// </summary>
        public static FeatPointList GetFitPoints(CurveExpressStartLine express, double xMin, double xMax, int pointNumber)
        {
            if (express == null) return null;
            if (pointNumber < 2) pointNumber = 12;
            if (pointNumber > 10000) pointNumber = 10000;

            FeatPointList pointInfo0 = new FeatPointList();
            double xMinD;
            if (express.IsHaveStartLine() && express.StartLineX2 > express.StartLineX1 && xMin < express.StartLineX2) 
            {
                //进一步修正有起始线，但是xMin小于起始线的情况
                double startLinePointNumber = ( xMin + express.StartLineX2)* 0.5;
                // The four lead-in x values are xMin and its quarter, half and three-quarter marks
                // toward StartLineX2. With xMin 0 and StartLineX2 8 they are 0, 2, 4 and 6.
                pointInfo0.Add(new FeatPoint(xMin, express.StartLineY1));                
                pointInfo0.Add(new FeatPoint((xMin + startLinePointNumber) * 0.5, express.StartLineY1));
                pointInfo0.Add(new FeatPoint(startLinePointNumber, express.StartLineY1));
                pointInfo0.Add(new FeatPoint((startLinePointNumber + express.StartLineX2) * 0.5, express.StartLineY1));
                // The polynomial part then runs from StartLineX2 to xMax with pointNumber points,
                // so the result holds pointNumber + 4 points.
                xMinD = express.StartLineX2;
                TwinRelateCurve4M fitCurve = new TwinRelateCurve4M(express);
                double intervalD = (xMax - xMinD) / (pointNumber - 1);
                if (intervalD < 0.0001) return null;
                for (int i = 0; i < pointNumber; i++)
                {
                    double x = intervalD * i + xMinD;
                    double y = fitCurve.GetFitPointY(x);
                    pointInfo0.Add(new FeatPoint(x, y));
                }
                return pointInfo0;
            }

            // Without a usable start line, sampling is the same as in the plain overload.
            TwinRelateCurve4M fitCurve0 = new TwinRelateCurve4M(express);
            double interval = (xMax - xMin) / (pointNumber - 1);
            if (interval < 0.0001) return null;
            for (int i = 0; i < pointNumber; i++)
            {
                double x = interval * i + xMin;
                double y = fitCurve0.GetFitPointY(x);
                pointInfo0.Add(new FeatPoint(x, y));
            }
            return pointInfo0;
        }
    }
}
