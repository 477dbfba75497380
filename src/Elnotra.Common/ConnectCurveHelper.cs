/*
 * Combines the head, flow and power curves of several pumps into one curve for pumps running
 * together in parallel or in series, and can also split a parallel curve back into one pump's
 * share. Instance use starts with AddSinglePumpCurve calls, which fill two lists that pair QH and
 * QP curves by position. Then CalculateParallel or CalculateSeries first narrows the shared H or Q
 * range into the maxH/minH or maxQ/minQ fields. It then samples that range at 30 points, summing
 * flow or head and power per sample. The static overloads scale a single pump's curve by a pump
 * count instead of using the stored lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnotra.Model;

namespace Elnotra.Common
{
    /// <summary>
    /// Instances keep state between calls: the curve lists grow until ClearCurve, and the range
    /// fields are overwritten by each calculation.
    /// </summary>
    public class ConnectCurveHelper
    {
        /// <summary>
        /// 单位 H
        /// </summary>
        protected UnitH _unitH;
        public UnitH UnitH { get { return _unitH; } set { _unitH = value; } }

        /// <summary>
        /// 单位流量
        /// </summary>
        protected UnitQ _unitQ = UnitQ.M3_S;
        public UnitQ UnitQ { get { return _unitQ; } set { _unitQ = value; } }

        /// <summary>
        /// 单位压力
        /// </summary>
        protected UnitP _unitP = UnitP.MPa;
        public UnitP UnitP { get { return _unitP; } set { _unitP = value; } }

        /// <summary>
        /// 单个泵的QH特征曲线
        /// </summary>
        List<Elnotra.Model.CurveExpress> curvesQH = new List<Elnotra.Model.CurveExpress>();

        /// <summary>
        /// 单个泵的QP特征曲线
        /// </summary>
        List<CurveExpress> curvesQP = new List<CurveExpress>();

        /// <summary>
        /// The range fields are shared by the calculation methods; each Calculate call rewrites
        /// them before sampling, and SeparateParallelQH overwrites maxH and minH with the combined
        /// curve's range.
        /// </summary>
        double maxH = 100000, maxQ = 100000, minH, minQ;

        /// <summary>
        /// 构造
        /// </summary>
        public ConnectCurveHelper()
        {
        }

        /// <summary>
        /// 添加单个泵的特征曲线
        /// </summary>
        /// <param name="pointsQH">QH曲线</param>
        /// <param name="pointsQP">QP曲线</param>
        public void AddSinglePumpCurve(CurveExpress pointsQH, CurveExpress pointsQP)
        {
            // Each list skips nulls on its own, so passing null for QP alone puts later QP curves
            // in earlier list slots than their QH curves, and index pairing in GetCurveParallel
            // and GetCurveSeries follows list position.
            if (pointsQH != null)
            {
                curvesQH.Add(pointsQH);
            }
            if (pointsQP != null)
            {
                curvesQP.Add(pointsQP);
            }
        }

        /// <summary>
        /// 添加单个泵的特征曲线
        /// </summary>
        /// <param name="pointsQH">QH曲线</param>
        /// <param name="pointsQP">QP曲线</param>
        public void AddSinglePumpCurve(List<FeatPoint> pointsQH, List<FeatPoint> pointsQP)
        {
            // At least four points are required before a curve is built; shorter or null lists are
            // dropped without any error.
            if (pointsQH != null && pointsQH.Count > 3)
            {
                curvesQH.Add(new CurveExpress(pointsQH));
            }
            if (pointsQP != null && pointsQP.Count > 3)
            {
                curvesQP.Add(new CurveExpress(pointsQP));
            }
        }

        /// <summary>
        /// 清空特征曲线
        /// </summary>
        public void ClearCurve()
        {
            // Clearing both lists together keeps the index pairing between QH and QP curves
            // aligned for the next set of pumps.
            curvesQH.Clear();
            curvesQP.Clear();
        }

        /// <summary>
        /// 计算并联特征曲线
        /// </summary>
        /// <param name="pointsQH">并联Q-H特征曲线</param>
        /// <param name="pointsQE">并联Q-η特征曲线</param>
        /// <param name="pointsQP">并联Q-p特征曲线</param>
        /// <returns>计算是否成功</returns>
        public bool CalculateParallel(out List<FeatPoint> pointsQH, out List<FeatPoint> pointsQE, out List<FeatPoint> pointsQP)
        {
            // The out values stay null when the head range check fails, so callers must test the
            // return value before using them.
            pointsQH = pointsQE = pointsQP = null;
            // The shared head range must be computed first, because GetCurveParallel samples
            // between minH and maxH.
            if (!CalculateMaxMinH())
            {
                return false;
            }
            return GetCurveParallel(out pointsQH, out pointsQE, out pointsQP);
        }
        /// <summary>
        /// Recovers the QH curve of one remaining pump by taking the combined parallel QH curve and
        /// subtracting, at each head, the flow of every stored pump; the stored QH curves must
        /// therefore be the other pumps only.
        /// </summary>
        public bool SeparateParallelQH(List<FeatPoint> connectPointsQH, out List<FeatPoint> separatePointsQH)
        {
            separatePointsQH = new List<FeatPoint>();
            // The combined curve must be non-null and non-empty, since Max and Min throw on an
            // empty sequence.
            maxH = connectPointsQH.Select(x => x.Y).Max();
            minH = connectPointsQH.Select(x => x.Y).Min();
            int num = 30;
            // 30 samples give 29 gaps, so for heads from 20 to 49 the step is 1 and the samples
            // are 20, 21, up to 49.
            double step = (maxH - minH) / (num - 1);

            double yTemp = minH;
            int j = 0;
            for (int i = 0; i < num; i++)
            {
                // When a head crosses the curve more than once, the point with the last X is used,
                // both here and for each stored pump.
                var point = FitCurveHelper.GetInterPointX(connectPointsQH, yTemp);
                if (point != null && point.Count > 0)
                {
                    double xTemp = point.Last().X;
                    bool flag = true;

                    // The loop does not stop on a miss: it keeps subtracting the other pumps'
                    // flows, but the flag still drops that sample.
                    for (j = 0; j < curvesQH.Count(); j++)
                    {
                        var curve = curvesQH[j];
                        var curvePoint = FitCurveHelper.GetInterPointX(curve, yTemp,50);
                        if (curvePoint == null || curvePoint.Count == 0)
                        {
                            flag = false;
                        }
                        else
                        {
                            double x = curvePoint.Last().X;
                            // For example, a combined flow of 90 at some head, minus stored pump
                            // flows of 30 and 25, leaves 35 for the remaining pump.
                            xTemp -= x;
                        }
                    }
                    if (flag)
                    {
                        separatePointsQH.Add(new FeatPoint(xTemp, yTemp));
                    }
                }
                yTemp += step;
            }
            // Fewer than three surviving samples are treated as failure, and the out list is set
            // to null rather than left partly filled.
            if (separatePointsQH.Count < 3)
            {
                separatePointsQH = null;
                return false;
            }
            else
            {
                // The surviving samples are refitted to 20 points, so the output point count does
                // not depend on how many samples survived.
                separatePointsQH = FitCurveHelper.GetFitPoints(separatePointsQH,20);
            }

            return true;
        }
        /// <summary>
        /// 计算串联特征曲线
        /// </summary>
        /// <param name="pointsQH">串联Q-H特征曲线</param>
        /// <param name="pointsQE">串联Q-η特征曲线</param>
        /// <param name="pointsQP">串联Q-p特征曲线</param>
        /// <returns>计算是否成功</returns>
        public bool CalculateSeries(out List<FeatPoint> pointsQH, out List<FeatPoint> pointsQE, out List<FeatPoint> pointsQP)
        {
            pointsQH = pointsQE = pointsQP = null;
            if (!CalculateMaxMinQ())
            {
                return false;
            }
            return GetCurveSeries(out pointsQH, out pointsQE, out pointsQP);
        }

        /// <summary>
        /// 计算H范围
        /// </summary>
        /// <returns>计算是否成功</returns>
        private bool CalculateMaxMinH()
        {
            // With no QH curves there is no range to intersect, and the method reports failure.
            if (curvesQH == null || curvesQH.Count() == 0)
            {
                return false;
            }
            double h1, h2;
            // The range starts wide, with min 0 and max 100000, and every non-null curve narrows
            // it, so the result is the overlap of all curves.
            maxH = 100000; minH = 0;
            foreach (Elnotra.Model.CurveExpress point in curvesQH)
            {
                if (point != null)
                {
                    h1 = 0;
                    h2 = 100000;
                    // minH becomes the largest of the second values returned and maxH the smallest
                    // of the first, across all curves.
                    Elnotra.Common.FitCurveHelper.GetMinMaxPointY(point, out h2, out h1);
                    minH = Math.Max(h1, minH);
                    maxH = Math.Min(h2, maxH);
                }
            }
            // The overlap must be wider than the tolerance; in metres, minH 10 and maxH 10.001
            // fail, because 10 is greater than 9.999.
            if (_unitH == UnitH.M)
            {
                if (minH > maxH - 0.002)
                {
                    return false;
                }
            }
            else
            {
                if (minH > maxH - 0.2)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 计算Q范围
        /// </summary>
        /// <returns>计算是否成功</returns>
        private bool CalculateMaxMinQ()
        {
            if (curvesQH == null || curvesQH.Count() == 0)
            {
                return false;
            }
            // Flow limits come from each QH curve's RangeMin and RangeMax, and the range is the
            // overlap of all of them.
            maxQ = 100000; minQ = 0;
            foreach (Elnotra.Model.CurveExpress curve in curvesQH)
            {
                if (curve != null)
                {
                    minQ = Math.Max(curve.RangeMin, minQ);
                    maxQ = Math.Min(curve.RangeMax, maxQ);
                }
            }
            // The check is relative: minQ 99.95 and maxQ 100 fail, because 99.95 is greater than
            // 99.9.
            if (minQ > maxQ * 0.999)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 求解并联曲线
        /// </summary>
        /// <param name="pointsQH">QH数据</param>
        /// <param name="pointsQE">QE数据</param>
        /// <param name="pointsQP">QP数据</param>
        /// <returns>求解是否成功</returns>
        private bool GetCurveParallel(out List<FeatPoint> pointsQH, out List<FeatPoint> pointsQE, out List<FeatPoint> pointsQP)
        {
            // Repeats the empty check because this method also builds the output lists.
            if (curvesQH.Count() == 0)
            {
                pointsQH = null;
                pointsQE = null;
                pointsQP = null;
                return false;
            }
            pointsQH = new List<FeatPoint>();
            pointsQE = new List<FeatPoint>();
            pointsQP = new List<FeatPoint>();

            int num = 30;
            // minH and maxH must already hold the narrowed head range from CalculateMaxMinH;
            // otherwise the field defaults of 0 and 100000 would be sampled.
            double step = (maxH - minH) / (num - 1);

            double yTemp = minH;
            int j = 0;
            for (int i = 0; i < num; i++)
            {
                double xTemp = 0;
                double qpTemp = 0;
                bool haveValue = true;

                // At each sampled head, parallel flow is the sum of each pump's flow at that head,
                // and power is the sum of each pump's power at its own flow.
                for (j = 0; j < curvesQH.Count(); j++)
                {
                    var curveQH = curvesQH[j];
                    CurveExpress curveQP = null;
                    // A pump with no QP curve at its index adds flow but no power.
                    if (curvesQP != null && curvesQP.Count() > j)
                    {
                        curveQP = curvesQP[j];
                    }
                    // If any pump's curve does not reach this head, the whole sample is dropped
                    // from all three output lists.
                    var curvePoint = FitCurveHelper.GetInterPointX(curveQH, yTemp,50);
                    
                    if (curvePoint == null || curvePoint.Count == 0)
                    {
                        haveValue = false;
                    }
                    else
                    {
                        // For example, flows of 30 and 25 at head 40 give a combined point of (55,
                        // 40).
                        double x = curvePoint.Last().X;
                        xTemp += x;
                        if (curveQP != null)
                        {
                            double y1 =  FitCurveHelper.GetFitPointY(curveQP, x);
                            qpTemp += y1;
                        }
                    }
                }
                if (haveValue)
                {
                    pointsQH.Add(new FeatPoint(xTemp, yTemp));
                    // Power and efficiency points are added only when the summed power exceeds
                    // 0.001, so QP and QE can have fewer points than QH.
                    if (qpTemp > 0.001)
                    {
                        pointsQP.Add(new FeatPoint(xTemp, qpTemp));
                        double etaTemp = PumpParaHelper.CalculateE(xTemp, yTemp, qpTemp);
                        pointsQE.Add(new FeatPoint(xTemp, etaTemp));
                    }
                }
                yTemp += step;
            }
            // The lowest shared flow of the power curves may lie below the first power point
            // added; in that case a power point at that flow is put in front.
            if (curvesQP != null && curvesQP.Count() > 0 && pointsQP.Count() > 3)
            {
                Double maxTripQ = 0;
                foreach (CurveExpress curve in curvesQP)
                {
                    // maxTripQ is the largest RangeMin among the power curves, that is the lowest
                    // flow at which every power curve is defined.
                    maxTripQ = Math.Max(maxTripQ, curve.RangeMin);
                }
                double xTemp = maxTripQ;
                // The first point added is from the lowest sampled head, and the 0.999 factor
                // keeps a point from being inserted at nearly the same flow.
                if (xTemp < pointsQP.First().X * 0.999)
                {
                    xTemp = maxTripQ;
                    double qpTemp = 0;
                    for (j = 0; j < curvesQP.Count(); j++)
                    {
                        var y = FitCurveHelper.GetFitPointY(curvesQP[j], xTemp);
                        qpTemp += y;
                    }
                    pointsQP.Insert(0, new FeatPoint(xTemp, qpTemp));
                }
            }

            // Points are built in head order, so they are sorted by flow before return; QE and QP
            // are sorted only when they hold more than two points.
            FeatPoint.Comparer comparerX = new FeatPoint.Comparer(FeatPoint.eSortType.X);
            pointsQH.Sort(comparerX);
            if (pointsQE != null && pointsQE.Count() > 2)
            {
                pointsQE.Sort(comparerX);
            }
            if (pointsQP != null && pointsQP.Count() > 2)
            {
                pointsQP.Sort(comparerX);
            }
            return true;
        }

        /// <summary>
        /// 求解串联曲线
        /// </summary>
        /// <param name="pointsQH">QH数据</param>
        /// <param name="pointsQE">QE数据</param>
        /// <param name="pointsQP">QP数据</param>
        /// <returns>求解是否成功</returns>
        private bool GetCurveSeries(out List<FeatPoint> pointsQH, out List<FeatPoint> pointsQE, out List<FeatPoint> pointsQP)
        {
            if (curvesQH.Count() == 0)
            {
                pointsQH = null;
                pointsQE = null;
                pointsQP = null;
                return false;
            }
            pointsQH = new List<FeatPoint>();
            pointsQE = new List<FeatPoint>();
            pointsQP = new List<FeatPoint>();

            int num = 30;
            // minQ and maxQ must come from CalculateMaxMinQ; 30 samples span that overlap in 29
            // equal steps.
            double step = (maxQ - minQ) / (num - 1);

            double xTemp = minQ;
            int j = 0;
            for (int i = 0; i < num; i++)
            {
                double yTemp = 0;
                double qpTemp = 0;
                bool haveValue = true;

                for (j = 0; j < curvesQH.Count(); j++)
                {
                    var curveQH = curvesQH[j];
                    CurveExpress curveQP = null;
                    if (curvesQP != null && curvesQP.Count() > j)
                    {
                        curveQP = curvesQP[j];
                    }
                    // In series every pump passes the same flow, so heads add: heads of 40 and 35
                    // at flow 10 give (10, 75), and powers add the same way.
                    double y = FitCurveHelper.GetFitPointY(curveQH, xTemp);

                    yTemp += y;

                    if (curveQP != null)
                    {
                        double y1 = FitCurveHelper.GetFitPointY(curveQP, xTemp);
                        qpTemp += y1;
                    }
                }
                // haveValue is never cleared here, so every sampled flow yields a QH point.
                if (haveValue)
                {
                    pointsQH.Add(new FeatPoint(xTemp, yTemp));
                    if (qpTemp > 0.001)
                    {
                        pointsQP.Add(new FeatPoint(xTemp, qpTemp));
                        double etaTemp = PumpParaHelper.CalculateE(xTemp, yTemp, qpTemp);
                        pointsQE.Add(new FeatPoint(xTemp, etaTemp));
                    }
                }
                xTemp += step;
            }
            FeatPoint.Comparer comparerX = new FeatPoint.Comparer(FeatPoint.eSortType.X);
            pointsQH.Sort(comparerX);
            if (pointsQE != null && pointsQE.Count() > 2)
            {
                pointsQE.Sort(comparerX);
            }
            if (pointsQP != null && pointsQP.Count() > 2)
            {
                pointsQP.Sort(comparerX);
            }
            return true;
        }

        /// <summary>
        /// 根据pumpNum计算串联
        /// </summary>
        /// <param name="pumpCurve">单泵曲线</param>
        /// <param name="pumpNum">泵台数</param>
        /// <returns>串联曲线</returns>
        public static CurveExpress CalculateSeries(CurveExpress pumpCurve, int pumpNum)
        {
            if (pumpCurve == null)
            {
                return null;
            }
            // Series scaling is handed to MelvetiaFeatCurveHelper.Multiply with the pump count; a
            // null curve returns null.
            return MelvetiaFeatCurveHelper.Multiply(pumpCurve, pumpNum);
        }

        /// <summary>
        /// 根据pumpNum计算串联
        /// </summary>
        /// <param name="pumpCurve">单泵曲线</param>
        /// <param name="pumpNum">泵台数</param>
        /// <returns>串联曲线</returns>
        public static MelvetiaCurveGroupExpress CalculateSeries(MelvetiaCurveGroupExpress pumpCurve, int pumpNum)
        {
            if (pumpCurve == null)
            {
                return null;
            }
            // A new group is returned, and the input group's curve references are not changed.
            MelvetiaCurveGroupExpress melvetiaEnvParaResult = new MelvetiaCurveGroupExpress();
            melvetiaEnvParaResult.CurveExpressQH = CalculateSeries(pumpCurve.CurveExpressQH, pumpNum);
            if (pumpCurve.CurveExpressQP != null)
            {
                melvetiaEnvParaResult.CurveExpressQP = CalculateSeries(pumpCurve.CurveExpressQP, pumpNum);
                // The efficiency curve is copied unchanged only when QP exists, and NPSH is always
                // copied unchanged.
                melvetiaEnvParaResult.CurveExpressQE = pumpCurve.CurveExpressQE;
            }
            melvetiaEnvParaResult.CurveExpressNPSH = pumpCurve.CurveExpressNPSH;
            return melvetiaEnvParaResult;
        }

        /// <summary>
        /// 根据pumpNum计算并联
        /// </summary>
        /// <param name="pumpCurve">单泵曲线</param>
        /// <param name="pumpNum">泵台数</param>
        /// <returns>并联曲线</returns>
        public static CurveExpress CalculateParallel(CurveExpress pumpCurve, int pumpNum)
        {
            if (pumpCurve == null)
            {
                return null;
            }
            // The single-pump curve is sampled at 12 fitted points, each flow is multiplied by the
            // pump count with the head kept, and a curve is rebuilt from the scaled points.
            FeatPointList ponitList = FitCurveHelper.GetFitPoints(pumpCurve,12);
            List<FeatPoint> points=new List<FeatPoint>();
            foreach (var p in ponitList)
	{
                // With three pumps, the point (10, 40) becomes (30, 40).
                points.Add(new FeatPoint(){ X=p.X*pumpNum, Y=p.Y});
	}
            
            return CurveExpressConver.ToParameter(points);
        }

        /// <summary>
        /// 根据pumpNum计算并联
        /// </summary>
        /// <param name="curvePara">单泵曲线</param>
        /// <param name="pumpNum">泵台数</param>
        /// <returns>并联曲线</returns>
        public static MelvetiaCurveGroupExpress CalculateParallel(MelvetiaCurveGroupExpress curvePara, int pumpNum)
        {
            if (curvePara == null)
            {
                return null;
            }
            MelvetiaCurveGroupExpress melvetiaEnvParaResult = new MelvetiaCurveGroupExpress();
            FeatPointList qh = FitCurveHelper.GetFitPoints(curvePara.CurveExpressQH,12);
            List<FeatPoint> qhList = new List<FeatPoint>();
            foreach (var p in qh)
            {
                qhList.Add(new FeatPoint() { X = p.X * pumpNum, Y = p.Y });
            }
            melvetiaEnvParaResult.CurveExpressQH = CurveExpressConver.ToParameter(qhList);
            if (curvePara.CurveExpressQP != null)
            {
                FeatPointList qpPointList= FitCurveHelper.GetFitPoints(curvePara.CurveExpressQP,12);
                List<FeatPoint> ponitList=new List<FeatPoint>();
                foreach (var p in qpPointList)
	{
                    // Power scales on both axes in parallel, so with three pumps (10, 5) becomes
                    // (30, 15).
                    ponitList.Add(new FeatPoint(){ X=p.X*pumpNum, Y=p.Y*pumpNum});
	}
                melvetiaEnvParaResult.CurveExpressQP = CurveExpressConver.ToParameter(ponitList);
                // Efficiency is recomputed from the new QH and QP curves instead of being copied,
                // and it is left unset when the input has no QP curve.
                melvetiaEnvParaResult.CurveExpressQE = MelvetiaFeatCurveHelper.CalculateE(melvetiaEnvParaResult.CurveExpressQH, melvetiaEnvParaResult.CurveExpressQP);
            }
            melvetiaEnvParaResult.CurveExpressNPSH = curvePara.CurveExpressNPSH;
            return melvetiaEnvParaResult;
        }
    }
}
