/*
 * Reshapes a characteristic curve so that it passes through three target points, a minimum, a
 * fixed and a maximum point, which must be ordered by X. AmendCurveQH makes one correction pass on
 * a CurveExpress. It samples the curve and lowers or raises each sample by a piecewise-linear
 * offset. It then refits the samples together with the targets and shifts the fit so that it hits
 * the fixed point. CreateCurveQH repeats that pass until all three targets are within tolerance.
 * CreateCurveQE runs a similar bounded loop through AmendCurveHelper.ByTwoPointY1, checks only the
 * two outer points, and then replaces the first point with the origin.
 */
using System;
using System.Collections.Generic;
using Elnotra.Model;

namespace Elnotra.Common
{
    public class DimensionlessCurvesBy3PtHelper
    {
        /// <summary>
        /// 使用气压试验修改特征曲线
        /// </summary>
        /// <param name="express"></param>
        /// <param name="minPoint"></param>
        /// <param name="fixPoint"></param>
        /// <param name="maxPoint"></param>
        public static CurveExpress AmendCurveQH(CurveExpress originCurve, FeatPoint minPt, FeatPoint fixPt, FeatPoint maxPt, RatedParas ratedParas)
        {
            //曲线为空则返回
            if (originCurve == null)
            {
                return null;
            }
            // The targets must satisfy minPt.X <= fixPt.X <= maxPt.X. Any other order returns null
            // instead of a curve.
            if (minPt.X > fixPt.X)
            {
                return null;
            }
            if (fixPt.X > maxPt.X)
            {
                return null;
            }
            //计算原来曲线在最小流量和最大流量对应的纵坐标,假设该曲线为扬程H         
            double minYOrigin = FitCurveHelper.GetFitPointY(originCurve, minPt.X);
            double maxYOrigin = FitCurveHelper.GetFitPointY(originCurve, maxPt.X);

            // These are the vertical gaps between the original curve and the targets at the two
            // ends. A positive gap means the curve lies above the target, and the matching samples
            // get lowered.
            double IdmaxXMax = minYOrigin - minPt.Y;
            double IdmaxXMin = maxYOrigin - maxPt.Y;
            //====================================修正后的点=====================================
            List<FeatPoint> fivePoints = new List<FeatPoint>();
            //取得原始曲线上更多原始点,包括最小流量、中间流量、最大流量
            FeatPointList originPt = FitCurveHelper.GetFitPoints(originCurve, 30);
            double IDmaxX = 0;
            // Each sample's offset is the full minimum-end gap at or left of minPt.X and the full
            // maximum-end gap at or right of maxPt.X. Between those, it falls linearly to zero at
            // fixPt.X.
            for (int index = 0; index < originPt.Count; index++)
            {
                IDmaxX = 1;
                if (originPt[index].X <= minPt.X)
                {
                    IDmaxX = IdmaxXMax;
                }
                else if (originPt[index].X > minPt.X && originPt[index].X <= fixPt.X)
                {
                    // Example: minPt.X=10, fixPt.X=20, IdmaxXMax=2 and a sample at X=15 give
                    // (20−15)×2/(20−10)=1, so that sample drops by 1. If minPt.X equals fixPt.X
                    // this branch can never be entered, so the divisor is never zero. The same
                    // holds for the next branch when fixPt.X equals maxPt.X.
                    IDmaxX = (fixPt.X - originPt[index].X) * IdmaxXMax / (fixPt.X - minPt.X);
                }
                else if (originPt[index].X < maxPt.X && originPt[index].X >= fixPt.X)
                {
                    IDmaxX = (fixPt.X - originPt[index].X) * IdmaxXMin / (fixPt.X - maxPt.X);
                }
                else
                {
                    IDmaxX = IdmaxXMin;
                }
                fivePoints.Add(new FeatPoint(originPt[index].X, originPt[index].Y - IDmaxX));
            }
            // The three targets are appended after the shifted samples so the refit is also pulled
            // through them.
            fivePoints.Add(minPt);
            fivePoints.Add(fixPt);
            fivePoints.Add(maxPt);

            List<FeatPoint> fitPointList = FitCurveHelper.GetFitPoints(fivePoints, 12);

            //==========================处理趋势偏离问题=============================
            double amendMaxX = (FitCurveHelper.GetFitPointY(fitPointList, fixPt.X) - fixPt.Y);
            foreach (FeatPoint p in fitPointList)
            {
                p.Y -= amendMaxX;
            }

            CurveExpress curveNew = new CurveExpress(fitPointList);
            return curveNew;
        }

        /// <summary>
        /// 创建包含指定三点的特性曲线
        /// </summary>
        /// <param name="originCurve"></param>
        /// <param name="minPt"></param>
        /// <param name="fixPt"></param>
        /// <param name="maxPt"></param>
        /// <returns></returns>
        public static List<FeatPoint> CreateCurveQH(List<FeatPoint> originCurve1, FeatPoint minPt, FeatPoint fixPt, FeatPoint maxPt, RatedParas ratedParas)
        {
            //曲线为空则返回
            if (originCurve1 == null)
            {
                return null;
            }
            if (minPt.X > fixPt.X)
            {
                return null;
            }
            if (fixPt.X > maxPt.X)
            {
                return null;
            }
            CurveExpress originCurve = new CurveExpress(originCurve1);
            //初始最大误差值
            double maxYError = fixPt.Y / 80;
            //最差计算次数为8
            for (int index = 0; index < 8; index++)
            {
                // Each pass corrects the result of the previous one. Because the inputs were
                // already checked and originCurve is not null, AmendCurveQH does not return null
                // here.
                originCurve = AmendCurveQH(originCurve, minPt, fixPt, maxPt, ratedParas);
                double dateMinY = FitCurveHelper.GetFitPointY(originCurve, minPt.X) - minPt.Y;
                double dateMaxY = FitCurveHelper.GetFitPointY(originCurve, maxPt.X) - maxPt.Y;
                double dateFixY = FitCurveHelper.GetFitPointY(originCurve, fixPt.X) - fixPt.Y;
                // The loop stops early only when all three residuals are inside the tolerance.
                // Otherwise the curve from the eighth pass is used as it stands.
                if (Math.Abs(dateMinY) < maxYError && Math.Abs(dateMaxY) < maxYError
                    && Math.Abs(dateFixY) < maxYError)
                {
                    break;
                }
            }

            return FitCurveHelper.GetFitPoints(originCurve, 12);
        }

        /// <summary>
        /// 创建包含指定三点的特性曲线
        /// </summary>
        /// <param name="originCurve"></param>
        /// <param name="minPt"></param>
        /// <param name="fixPt"></param>
        /// <param name="maxPt"></param>
        /// <returns></returns>
        public static List<FeatPoint> CreateCurveQE(List<FeatPoint> originCurve, FeatPoint minPt, FeatPoint fixPt, FeatPoint maxPt, double minDis = 0.3)
        {
            //曲线为空则返回
            if (originCurve == null)
            {
                return null;
            }
            if (minPt.X > fixPt.X)
            {
                return null;
            }
            if (fixPt.X > maxPt.X)
            {
                return null;
            }
            //最差计算次数为5
            List<FeatPoint> tmpPointList = null;
            List<FeatPoint> tmpList = originCurve;
            for (int index = 0; index < 5; index++)
            {
                tmpPointList = AmendCurveHelper.ByTwoPointY1(tmpList, minPt, fixPt, maxPt);
                double dateMinY = FitCurveHelper.GetFitPointY(tmpPointList, minPt.X) - minPt.Y;
                double dateMaxY = FitCurveHelper.GetFitPointY(tmpPointList, maxPt.X) - maxPt.Y;
                // Only the two outer targets are checked here, not the fixed point. Math.Abs lets
                // a negative minDis act like a positive one.
                if (Math.Abs(dateMinY) < Math.Abs(minDis) && Math.Abs(dateMaxY) < Math.Abs(minDis))
                {
                    break;
                }
                // The next pass starts from this pass's result, so corrections accumulate.
                tmpList = tmpPointList;
            }
            // The first point is replaced with (0, 0) after the loop, whether or not the tolerance
            // was reached.
            tmpPointList[0] = new FeatPoint(0, 0);
            return tmpPointList;
        }
    }
}
