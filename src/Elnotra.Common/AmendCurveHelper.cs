/*
 * Static helpers that reshape a sampled or parametric performance curve so that it passes through
 * one or more known points. Each method measures how far the fitted original curve sits from each
 * known point, shifts sampled Y values by an offset interpolated from those gaps, inserts the
 * known points, and refits through FitCurveHelper. The CurveExpress overloads sample the
 * parametric curve into points, apply the same kind of shift, and build or convert a new
 * parametric curve from the result. No state is shared between calls; invalid input makes a method
 * return null rather than throw.
 */
namespace Elnotra.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Elnotra.Model;

    /// <summary>
    /// 根据已知点修正QH或NPSH曲线
    /// </summary>
    public static class AmendCurveHelper
    {
        /// <summary>
        /// 根据已知点修正QH或NPSH曲线
        /// </summary>
        /// <param name="originCurvePoints">原始曲线，注意，曲线上点的数量很关键，点太少会很不准确</param>
        /// <param name="newPt">新点，要确保这个点在曲线上，否则会出问题</param>
        /// <returns></returns>
        public static List<FeatPoint> ByOnePointY1(List<FeatPoint> originCurvePoints, FeatPoint newPt)
        {
            // Defaults to cubic fitting.
            return ByOnePointY1(originCurvePoints, newPt, eCurveFitType.CubicCurve);
        }

        /// <summary>
        /// 根据已知点修正QH或NPSH曲线
        /// </summary>
        /// <param name="originCurvePoints">原始曲线，注意，曲线上点的数量很关键，点太少会很不准确</param>
        /// <param name="newPt">新点，要确保这个点在曲线上，否则会出问题</param>
        /// <returns></returns>
        public static List<FeatPoint> ByOnePointY1(List<FeatPoint> originCurvePoints, FeatPoint newPt, eCurveFitType fitType)
        {
            if (originCurvePoints == null)
            {
                return null;
            }

            List<FeatPoint> retPts = new List<FeatPoint>();

            double A = newPt.X;
            // dY is how far the fitted original curve lies above newPt at its X. A positive dY
            // lowers the curve and a negative one raises it.
            double dY = FitCurveHelper.GetFitPointY(originCurvePoints, fitType, A) - newPt.Y;
            
            //先修正
            for (int i = 0; i < originCurvePoints.Count; i++)
            {
                double temp = 1;
                // The shift ramps linearly from zero at X = 0 to the full dY at X = A, then stays
                // at dY. For example, with A = 50 and dY = 4, a point at X = 25 drops by 2 and a
                // point at X = 80 drops by 4.
                if (originCurvePoints[i].X <= A)
                {
                    temp = originCurvePoints[i].X * dY / A;
                }
                else
                {
                    temp = dY;
                }
                // After the loop, newPt is appended and the set is refit to the input's point
                // count, so the output has as many points as originCurvePoints.
                retPts.Add(new FeatPoint(originCurvePoints[i].X, originCurvePoints[i].Y - temp));
            }

            //再添加新点
            retPts.Add(newPt);
            //最后拟合
            return FitCurveHelper.GetFitPoints(retPts, fitType, originCurvePoints.Count);
        }

        /// <summary>
        /// 默认添加30个点插值拟合，根据已知点修正QH或NPSH曲线,要注意原始曲线上点的数量很关键，点太少会很不准确
        /// </summary>
        /// <param name="originCurve">原始曲线，参数曲线</param>
        /// <param name="newPt"></param>
        /// <returns></returns>
        public static CurveExpress ByOnePointY1(CurveExpress originCurve, FeatPoint newPt)
        {
            // The literal 30 is an int, so this call resolves to the insertPointNumber overload
            // and not the iterative overload that takes a double tolerance.
            return ByOnePointY1(originCurve, newPt, 30);
        }

        /// <summary>
        /// 以指定点数去插值拟合，根据已知点修正QH或NPSH曲线
        /// </summary>
        /// <param name="originCurve">原始曲线，参数曲线</param>
        /// <param name="newPt"></param>
        /// <param name="insertPointNumber">添加的用于拟合的点数</param>
        /// <returns></returns>
        public static CurveExpress ByOnePointY1(CurveExpress originCurve, FeatPoint newPt, int insertPointNumber)
        {
            if (originCurve == null)
            {
                return null;
            }

            CurveExpress tempExpress = originCurve;

            // Each of the three passes resamples the curve from the previous pass and measures the
            // remaining gap at newPt.X on that curve.
            for (int i = 0; i < 3; i++)
            {
                tempExpress = ByOnePointY1内部(tempExpress, newPt, insertPointNumber);
            }
            
            return tempExpress;
        }

        private static CurveExpress ByOnePointY1内部(CurveExpress originCurve, FeatPoint newPt, int insertPointNumber)
        {
            if (originCurve == null)
            {
                return null;
            }
            
            List<FeatPoint> retPts = new List<FeatPoint>();
            // The loop below reads retInserted by index up to insertPointNumber, so it relies on
            // this call returning at least that many points.
            List<FeatPoint> retInserted = FitCurveHelper.GetFitPoints(originCurve, insertPointNumber);
            
            double A = newPt.X;
            // The gap is measured on the curve passed into this pass, not on the caller's first
            // curve.
            double dY = FitCurveHelper.GetFitPointY(originCurve, A) - newPt.Y;

            //先修正
            for (int i = 0; i < insertPointNumber; i++)
            {
                double temp = 1;
                // Uses the same linear ramp as the point-list overload: X / A of the gap below
                // newPt.X and the full gap beyond it.
                if (retInserted[i].X <= A)
                {
                    temp = retInserted[i].X * dY / A;
                }
                else
                {
                    temp = dY;
                }
                // Once the shifted samples and newPt are collected, they are refit with the
                // incoming curve's own fit type.
                retPts.Add(new FeatPoint(retInserted[i].X, retInserted[i].Y - temp));
            }

            //再添加新点
            retPts.Add(newPt);
            //最后拟合
            CurveExpress ret = new CurveExpress(retPts, originCurve.CurveFitType);
            return ret;
        }

        /// <summary>
        /// 逐步逼近修正曲线
        /// </summary>
        /// <param name="originCurve">原始曲线</param>
        /// <param name="newPt">新点</param>
        /// <param name="ignoreDis">容许误差</param>
        /// <param name="SplitPointNumber">中间点数</param>
        /// <param name="iterationNum">迭代次数</param>
        /// <returns></returns>
        public static CurveExpress ByOnePointY1(CurveExpress originCurve, FeatPoint newPt, double ignoreDis, int SplitPointNumber = 100, int iterationNum = 6)
        {
            if (originCurve == null)
            {
                return null;
            }

            // Iterations run on a new CurveExpress built from originCurve, and tempCurve is
            // reassigned on each pass.
            CurveExpress tempCurve = new CurveExpress(originCurve);
            
            for (int i = 0; i < iterationNum; i++)
            {
                List<FeatPoint> originPts = FitCurveHelper.GetFitPoints(tempCurve, SplitPointNumber);
                // The shift uses the point-list overload, so each pass fits cubically before
                // ToParameter turns the points back into a parametric curve.
                List<FeatPoint> amendPts = ByOnePointY1(originPts, newPt);
                tempCurve = CurveExpressConver.ToParameter(amendPts);

                // Stops early once the fitted Y at newPt.X lies within ignoreDis of newPt.Y. If
                // the tolerance is never met, the curve from the last iteration is still returned.
                if (Math.Abs(FitCurveHelper.GetFitPointY(tempCurve, newPt.X) - newPt.Y) < ignoreDis)
                {
                    return tempCurve;
                }
            }

            return tempCurve;
        }

        /// <summary>
        /// 根据三点修正曲线
        /// </summary>
        /// <param name="originCurve0"></param>
        /// <param name="minPt"></param>
        /// <param name="fixPt"></param>
        /// <param name="maxPt"></param>
        /// <returns></returns>
        public static List<FeatPoint> ByTwoPointY1(List<FeatPoint> originCurve0, FeatPoint minPt, FeatPoint fixPt, FeatPoint maxPt)
        {
            // At least three original points are required, or the method returns null.
            if (originCurve0 == null || originCurve0.Count < 3)
            {
                return null;
            }

            double x, y;
            List<FeatPoint> originCurve = originCurve0;

            // d50, d80 and d100 are the gaps between the fitted original curve and fixPt, minPt
            // and maxPt at their X values.
            double d80 = FitCurveHelper.GetFitPointY(originCurve, fixPt.X) - fixPt.Y;
            double d50 = FitCurveHelper.GetFitPointY(originCurve, minPt.X) - minPt.Y;
            double d100 = FitCurveHelper.GetFitPointY(originCurve, maxPt.X) - maxPt.Y;
            List<FeatPoint> retPts = new List<FeatPoint>();

            int fixSectorNumber = 4;
            // The first three points sit at even steps below minPt.X, and their shift ramps from 0
            // toward d50. For example, with minPt.X = 60, points at X = 0, 20 and 40 are shifted
            // by 0, d50/3 and 2·d50/3.
            double mineditX = minPt.X / (fixSectorNumber - 1);
            for (int i = 0; i < (fixSectorNumber - 1); i++)
            {
                x = mineditX * i;
                y = FitCurveHelper.GetFitPointY(originCurve, x) - d50 * i / (fixSectorNumber - 1);
                retPts.Add(new FeatPoint(x, y));
            }
            retPts.Add(minPt);

            // Between minPt and fixPt, two points at one third and two thirds of the way take
            // offsets interpolated linearly from d50 to d80.
            x = minPt.X + (fixPt.X - minPt.X ) / 3;
            y = FitCurveHelper.GetFitPointY(originCurve, x) - (d50 + (d80 - d50) / 3);
            retPts.Add(new FeatPoint(x, y));

            x = minPt.X + (fixPt.X - minPt.X) * 2 / 3;
            y = FitCurveHelper.GetFitPointY(originCurve, x) - (d50 + (d80 - d50) * 2 / 3);
            retPts.Add(new FeatPoint(x, y));
            
            retPts.Add(fixPt);

            // The same one-third and two-thirds interpolation is used between fixPt and maxPt,
            // from d80 to d100.
            x = fixPt.X + (maxPt.X - fixPt.X) / 3;
            y = FitCurveHelper.GetFitPointY(originCurve, x) - (d80 + (d100 - d80) / 3);
            retPts.Add(new FeatPoint(x, y));

            x = fixPt.X + (maxPt.X - fixPt.X) * 2 / 3;
            y = FitCurveHelper.GetFitPointY(originCurve, x) - (d80 + (d100 - d80) * 2 / 3);
            retPts.Add(new FeatPoint(x, y));

            retPts.Add(maxPt);

            // When maxPt ends before 98% of the original curve's last X, the original end point is
            // kept, shifted by d100, so the tail is not lost in the refit.
            if (maxPt.X < originCurve.Last().X * 0.98)
            {
                retPts.Add(new FeatPoint(originCurve.Last().X, originCurve.Last().Y - d100));
            }

            //最后拟合
            return FitCurveHelper.GetFitPoints(retPts, 0);
        }
  
        public static List<FeatPoint> ByThreePointY1(List<FeatPoint> originCurve0, FeatPoint minPt, FeatPoint ratedPt, FeatPoint maxPt, int splitPointNum = 13)
        {
            if (originCurve0 == null || originCurve0.Count < 3)
            {
                return null;
            }

            // minPt.X ≤ ratedPt.X ≤ maxPt.X is required; any other order returns null.
            if (minPt.X > ratedPt.X)
            {
                return null;
            }

            if (ratedPt.X > maxPt.X)
            {
                return null;
            }

            // The original curve is resampled to splitPointNum points, and each of the three known
            // points then replaces its nearest sample.
            FeatPointList motifiedPoint = FitCurveHelper.GetFitPoints(originCurve0, splitPointNum);

            int minIndex = 0;
            // The search bound starts at the target's own X, so a sample is chosen only if it is
            // closer than that; otherwise index 0 is overwritten. For example, with samples at X =
            // 0, 10, ..., 120 and minPt.X = 43, the sample at 40 becomes (43, minPt.Y).
            double minDis = minPt.X;
            for (int i = 0; i < motifiedPoint.Count; i++)
            {
                var item = motifiedPoint[i];
                if (Math.Abs(item.X - minPt.X) < minDis)
                {
                    minDis = Math.Abs(item.X - minPt.X);
                    minIndex = i;
                }
            }
            motifiedPoint[minIndex].X = minPt.X;
            motifiedPoint[minIndex].Y = minPt.Y;

            minIndex = 0;
            minDis = ratedPt.X;
            for (int i = 0; i < motifiedPoint.Count; i++)
            {
                var item = motifiedPoint[i];
                if (Math.Abs(item.X - ratedPt.X) < minDis)
                {
                    minDis = Math.Abs(item.X - ratedPt.X);
                    minIndex = i;
                }
            }
            // If ratedPt has the same nearest sample as minPt, this overwrites minPt's
            // replacement, and maxPt below can do the same.
            motifiedPoint[minIndex].X = ratedPt.X;
            motifiedPoint[minIndex].Y = ratedPt.Y;

            minIndex = 0;
            minDis = maxPt.X;
            for (int i = 0; i < motifiedPoint.Count; i++)
            {
                var item = motifiedPoint[i];
                if (Math.Abs(item.X - maxPt.X) < minDis)
                {
                    minDis = Math.Abs(item.X - maxPt.X);
                    minIndex = i;
                }
            }
            motifiedPoint[minIndex].X = maxPt.X;
            motifiedPoint[minIndex].Y = maxPt.Y;

            //最后拟合
            return FitCurveHelper.GetFitPoints(motifiedPoint, 0);
        }

        /// <summary>
        /// 通过固定一点和零点压力修正曲线
        /// </summary>
        /// <param name="originCurve">原始点</param>
        /// <param name="fixPtX">固定点横坐标</param>
        /// <param name="zeroPtY">零点压力</param>
        /// <param name="fitType">拟合方法</param>
        /// <returns></returns>
        public static FeatPointList ByZeroPointY(List<FeatPoint> originCurve, double fixPtX, double zeroPtY, eCurveFitType fitType)
        {
            if (originCurve == null || originCurve.Count < 3)
            {
                return null;
            }

            FeatPointList temp = new FeatPointList();
            // d is how far the first point sits above the target zero-flow value. When the first
            // point has X = 0, it lands exactly on zeroPtY.
            double d = originCurve.First().Y - zeroPtY;
            for (int i = 0; i < originCurve.Count; i++)
            {
                double dY = 0;
                // The shift falls linearly from d at X = 0 to zero at fixPtX. For example, with d
                // = 2 and fixPtX = 80, a point at X = 40 drops by 1, and points past fixPtX stay
                // unchanged.
                if (originCurve[i].X <= fixPtX)
                {
                    //修正函数1
                    dY = d * (1 - originCurve[i].X / fixPtX);
                }
                else
                {
                    //修正函数2
                    dY = 0;
                }

                temp.Add(new FeatPoint(originCurve[i].X, originCurve[i].Y - dY));
            }
            
            // The result is refit with the requested fit type to the same number of points as the
            // input.
            return FitCurveHelper.GetFitPoints(temp, fitType, originCurve.Count);
        }

        public static CurveExpress ByZeroPointY(CurveExpress originCurve, double fixPtX, double zeroPtY, eCurveFitType fitType)
        {
            if (originCurve == null)
            {
                return null;
            }
            // The parametric curve is sampled at 30 points, shifted by the point-list overload,
            // and converted back with ToParameter.
            List<FeatPoint> originPts = FitCurveHelper.GetFitPoints(originCurve, 30);
            return CurveExpressConver.ToParameter(AmendCurveHelper.ByZeroPointY(originPts, fixPtX, zeroPtY, fitType));
        }
    }
}
