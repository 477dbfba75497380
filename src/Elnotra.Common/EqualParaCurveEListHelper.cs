using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Elnotra.Model;
using Elnotra.Common;

namespace Elnotra.Common
{
  public  class EqualParaCurveEListHelper 
    {
        /// <summary>
        /// 计算离maxQH最近的点(边界点)
        /// </summary>
        /// <param name="equalCurveListE"></param>
        /// <param name="maxCurveQH"></param>
        /// <param name="igonre_h"></param>
        /// <returns></returns>
        public static List<FeatPoint> GetSectPoints2MaxFeatCurve(CombineCurveList equalCurveListE, CurveExpress maxCurveQH, double igonre_h)
        {
            // Returns null, not an empty list, when fewer than three curves are given or no QH
            // curve is supplied, so callers must check for null before iterating; past that check
            // the result is a list, possibly empty.
            List<FeatPoint> result = null;
            if (equalCurveListE == null || equalCurveListE.Count < 3 || maxCurveQH == null)
            {
                return result;
            }
            result = new List<FeatPoint>();
            foreach (var curve in equalCurveListE)
            {
                //有数据
                if (curve.PointInfo == null || curve.PointInfo.Count == 0)
                {
                    continue;
                }
                // A one-point curve is taken as it is, without testing its distance to the QH
                // curve, so it always reaches the result.
                if (curve.PointInfo.Count == 1)
                {
                    result.Add(new FeatPoint(curve.PointInfo.First().X, curve.PointInfo.First().Y));
                    continue;
                }

                // Longer curves are tested only at their first and last points, each kept when its
                // Y lies within igonre_h of the QH curve evaluated at its X. Example: with
                // igonre_h 0.5, a first point (120, 31.8) against a fitted Y of 32.1 differs by
                // 0.3 and is kept. Interior points are never considered, so a curve adds zero, one
                // or two points.
                var fit_y = FitCurveHelper.GetFitPointY(maxCurveQH, curve.PointInfo.First().X);
                if (Math.Abs(fit_y - curve.PointInfo.First().Y) < igonre_h)
                {
                    result.Add(new FeatPoint(curve.PointInfo.First().X, curve.PointInfo.First().Y));
                }
                fit_y = FitCurveHelper.GetFitPointY(maxCurveQH, curve.PointInfo.Last().X);
                if (Math.Abs(fit_y - curve.PointInfo.Last().Y) < igonre_h)
                {
                    result.Add(new FeatPoint(curve.PointInfo.Last().X, curve.PointInfo.Last().Y));
                }
            }
            return result;
        }
        /// <summary>
        /// 计算中间效率所在的点位置
        /// </summary>
        /// <param name="equalCurveListE"></param>
        /// <param name="maxCurveQH"></param>
        /// <param name="igonre_h"></param>
        /// <returns></returns>
        public static List<FeatPoint> GetSectPoints2MiddleFeatCurve(CombineCurveList EqualParaCurvesE, CurveExpress ExpressCurveQH, CurveExpress ExpressCurveQE_origin, double igonre_h)
        {
            List<FeatPoint> points_out;
            List<FeatPoint> points_middleE;
            // Runs the full intersection with isCheckEndPt false and returns only the points lying
            // on the QH curve; the fitted curve and its (X, CurvePara) points are dropped.
            // points_out is filled even when the fit returns null because fewer than four points
            // were found.
            CalcCurveQE4Middle(EqualParaCurvesE, ExpressCurveQH, ExpressCurveQE_origin, igonre_h, out points_out, out points_middleE);
            return points_out;
        }
        /// <summary>
        /// 计算中间效率所在的点位置
        /// </summary>
        /// <param name="equalCurveListE"></param>
        /// <param name="maxCurveQH"></param>
        /// <param name="igonre_h"></param>
        /// <returns></returns>
        public static List<FeatPoint> GetSectPoints2MinFeatCurve(CombineCurveList EqualParaCurvesE, CurveExpress ExpressCurveQH, CurveExpress ExpressCurveQE_origin, double igonre_h)
        {
            List<FeatPoint> points_out;
            List<FeatPoint> points_middleE;
            // Same as the middle variant but with isCheckEndPt true, so for each multi-point curve
            // the lowest-Y point is accepted first when it lies close enough to the QH curve.
            CalcCurveQE4Min(EqualParaCurvesE, ExpressCurveQH, ExpressCurveQE_origin, igonre_h, out points_out, out points_middleE);
            return points_out;
        }
        /// <summary>
        /// 计算等效率曲线,用于涡壳效率的近似
        /// </summary>
        /// <param name="EqualParaCurvesE"></param>
        /// <param name="maxCurveQH"></param>
        /// <param name="maxCurveQE_Origin"></param>
        /// <param name="igonre_h"></param>
        /// <returns></returns>
        public static CurveExpress CalcCurveQE4Middle(CombineCurveList EqualParaCurvesE, CurveExpress ExpressCurveQH, CurveExpress ExpressCurveQE_origin, double igonre_h, out List<FeatPoint> points_qe)
        {
            List<FeatPoint> points_out = null;
            // This overload keeps only the (X, CurvePara) points; the QH-plane intersection points
            // go into a local and are dropped.
            return CalcCurveQE4Middle(EqualParaCurvesE, ExpressCurveQH, ExpressCurveQE_origin, igonre_h, out points_out, out points_qe);
        }
        /// <summary>
        /// 计算等效率曲线,用于涡壳效率的近似
        /// </summary>
        /// <param name="EqualParaCurvesE"></param>
        /// <param name="maxCurveQH"></param>
        /// <param name="maxCurveQE_Origin"></param>
        /// <param name="igonre_h"></param>
        /// <returns></returns>
        public static CurveExpress CalcCurveQE4Middle(CombineCurveList EqualParaCurvesE, CurveExpress ExpressCurveQH, CurveExpress ExpressCurveQE_origin, double igonre_h, out List<FeatPoint> points_qh_效率, out List<FeatPoint> points_qe)
        {
            // The middle variant never lets the lowest-Y point stand in for a curve; every
            // multi-point curve goes through the crossing search.
            return CalcCurveQESimu(EqualParaCurvesE, ExpressCurveQH, ExpressCurveQE_origin, igonre_h, false, out points_qh_效率, out points_qe);
        }
        /// <summary>
        /// 计算等效率曲线,用于涡壳效率的近似
        /// </summary>
        /// <param name="EqualParaCurvesE"></param>
        /// <param name="maxCurveQH"></param>
        /// <param name="maxCurveQE_Origin"></param>
        /// <param name="igonre_h"></param>
        /// <returns></returns>
        public static CurveExpress CalcCurveQE4Min(CombineCurveList EqualParaCurvesE, CurveExpress ExpressCurveQH, CurveExpress ExpressCurveQE_origin, double igonre_h, out List<FeatPoint> points_qh_效率, out List<FeatPoint> points_qe)
        {
            // The min variant sets isCheckEndPt. A curve's lowest-Y point then stands in for its
            // crossing with the QH curve when it lies within tolerance, and the crossing search is
            // skipped for that curve.
            return CalcCurveQESimu(EqualParaCurvesE, ExpressCurveQH, ExpressCurveQE_origin, igonre_h, true, out points_qh_效率, out points_qe);
        }
        /// <summary>
        /// 计算等效率曲线
        /// </summary>
        /// <param name="EqualParaCurvesE"></param>
        /// <param name="ExpressCurveQH"></param>
        /// <param name="igonre_h"></param>
        /// <returns></returns>
        public static CurveExpress CalcCurveQESimu(CombineCurveList EqualParaCurvesE, CurveExpress ExpressCurveQH, CurveExpress ExpressCurveQE_origin, double igonre_h, bool isCheckEndPt, out List<FeatPoint> points_qh_效率, out List<FeatPoint> points_qe)
        {
            // Both out lists are null only when the curve list is null or has fewer than three
            // entries. Past that check they are always lists, even when the method later returns
            // null because too few points were found.
            points_qh_效率 = null;
            points_qe = null;
            if (EqualParaCurvesE == null || EqualParaCurvesE.Count < 3)
            {
                return null;
            }

            points_qh_效率 = new List<FeatPoint>();
            points_qe = new List<FeatPoint>();
            // value_max and value_min track the largest CurvePara seen so far and the X of that
            // curve's first point; value_min later helps form the X passed to
            // AmendCurveHelper.ByZeroPointY. Because value_max starts at 0, only curves with a
            // positive CurvePara update them, and if none do value_min stays 0.
            double value_min = 0;
            double value_max = 0;
            for (int i = 0; i < EqualParaCurvesE.Count; i++)
            {
                var singleCurve = EqualParaCurvesE[i];
                if (singleCurve.PointInfo == null || singleCurve.PointInfo.Count == 0)
                {
                    continue;
                }
                if (singleCurve.CurvePara > value_max)
                {
                    value_max = singleCurve.CurvePara;
                    value_min = singleCurve.PointInfo[0].X;
                }

                if (singleCurve.PointInfo.Count == 1)
                {
                    #region 只有一个点
                    var curPoint = singleCurve.PointInfo[0];
                    // igonre_h is a by-value parameter reassigned here, so an automatic tolerance
                    // computed for one curve carries over to all later curves unless it is still
                    // below 0.01. For a lone point the automatic value is 1% of its Y; for
                    // example, Y 42 gives 0.42.
                    if (igonre_h < 0.01)
                    {
                        igonre_h = curPoint.Y / 100.0;
                    }
                    var fit_y = FitCurveHelper.GetFitPointY(ExpressCurveQH, curPoint.X);
                    // A lone point within tolerance of the QH curve is added unchanged to the
                    // QH-plane list and as (X, CurvePara) to the efficiency list.
                    if (Math.Abs(fit_y - curPoint.Y) < igonre_h)
                    {
                        points_qh_效率.Add(curPoint);
                        points_qe.Add(new FeatPoint(curPoint.X, singleCurve.CurvePara));
                    }
                    #endregion
                }
                else
                {
                    #region  多个点
                    // Automatic tolerance for multi-point curves is one tenth of the curve's Y
                    // span; for example, Y from 30 to 38 gives 0.8. Since igonre_h is then no
                    // longer below 0.01, the three-point and longer branches below keep this value
                    // unless it came out under 0.01.
                    if (igonre_h < 0.01)
                    {
                        var ys = singleCurve.PointInfo.Select(x => x.Y);
                        igonre_h = Math.Abs(ys.Max() - ys.Min()) / 10.0;
                    }
                    // With isCheckEndPt, the curve's lowest-Y point (from GetPointOfMinY) is tried
                    // first. If it lies within tolerance of the QH curve it becomes this curve's
                    // only contribution, and the continue skips every crossing search below.
                    if (isCheckEndPt)
                    {
                        var pt_min_y = singleCurve.PointInfo.GetPointOfMinY();
                        double fit_min_y = FitCurveHelper.GetFitPointY(ExpressCurveQH, pt_min_y.X);
                        if (Math.Abs(fit_min_y - pt_min_y.Y) < igonre_h)
                        {
                            points_qh_效率.Add(pt_min_y);
                            points_qe.Add(new FeatPoint(pt_min_y.X, singleCurve.CurvePara));
                            continue;
                        }
                    }
                    if (singleCurve.PointInfo.Count == 2)
                    {
                        #region 2个点情况
                        var p_begin = singleCurve.PointInfo[0];
                        var p_end = singleCurve.PointInfo[1];
                        var yy_min = FitCurveHelper.GetFitPointY(ExpressCurveQH, p_begin.X);
                        var yy_max = FitCurveHelper.GetFitPointY(ExpressCurveQH, p_end.X);

                        // Tests for a sign change of fitted Y minus point Y between the two
                        // points, meaning the segment crosses the QH curve; touching counts, since
                        // <= and >= are used. Example: points (10, 30) and (20, 20) with fitted Y
                        // 25 at X 10 and 28 at X 20 give 25 <= 30 and 28 >= 20, so a crossing is
                        // assumed.
                        if ((yy_min <= p_begin.Y && yy_max >= p_end.Y) || (yy_min >= p_begin.Y && yy_max <= p_end.Y))
                        {
                            // The crossing is placed at the X midway between the two points. Its Y
                            // is read from the QH curve rather than from the segment, so the
                            // stored point lies on the QH curve.
                            double x_mean = (p_begin.X + p_end.X) / 2;
                            double y_mean = FitCurveHelper.GetFitPointY(ExpressCurveQH, x_mean);

                            var fit_p_avg = new FeatPoint(x_mean, y_mean);

                            points_qh_效率.Add(fit_p_avg);
                            points_qe.Add(new FeatPoint(x_mean, singleCurve.CurvePara));
                        }
                        else
                        {
                             // No crossing: the point vertically closer to the QH curve is stored
                             // at its own X with the fitted Y, and accepted only if that gap is
                             // below the tolerance.
                             double min_y = double.MaxValue;
                            var fit_p_avg = new FeatPoint();
                            var fit_y = FitCurveHelper.GetFitPointY(ExpressCurveQH, singleCurve.PointInfo[0].X);
                            if (Math.Abs(fit_y - singleCurve.PointInfo[0].Y) < min_y)
                            {
                                min_y = Math.Abs(fit_y - singleCurve.PointInfo[0].Y);
                                fit_p_avg.X = singleCurve.PointInfo[0].X;
                                fit_p_avg.Y = fit_y;
                            }
                            fit_y = FitCurveHelper.GetFitPointY(ExpressCurveQH, singleCurve.PointInfo[1].X);
                            if (Math.Abs(fit_y - singleCurve.PointInfo[1].Y) < min_y)
                            {
                                min_y = Math.Abs(fit_y - singleCurve.PointInfo[1].Y);
                                fit_p_avg.X = singleCurve.PointInfo[1].X;
                                fit_p_avg.Y = fit_y;
                            }
                            if (min_y<igonre_h)
                            {
                                points_qh_效率.Add(fit_p_avg);
                                points_qe.Add(new FeatPoint (fit_p_avg.X,singleCurve.CurvePara));
                            }
                        }
                        // Two-point curves are fully handled above; this continue keeps them out
                        // of the three-point and longer branches.
                        continue;
                        #endregion
                    }
                    // Three-point curves collect up to two candidates per curve in points_fit_qh
                    // and points_fit_qe, which reach the outputs only after near-duplicates are
                    // removed.
                    if (singleCurve.PointInfo.Count == 3)
                    {

                        List<FeatPoint> points_fit_qh = new List<FeatPoint>();
                        List<FeatPoint> points_fit_qe = new List<FeatPoint>();
                        #region 3个点的优化

                        // The three points become Point0, Point1 and Point2 of a BezierCurve2,
                        // which is then evaluated through GetX and GetY at parameter t from 0 to
                        // 1.
                        var cur_curve = new BezierCurve2();
                        cur_curve.Point0 = singleCurve.PointInfo[0];
                        cur_curve.Point1 = singleCurve.PointInfo[1];
                        cur_curve.Point2 = singleCurve.PointInfo[2];
                        // Reached only when the one-tenth tolerance above still came out below
                        // 0.01; it is then replaced by one fifteenth of the Y span.
                        if (igonre_h < 0.01)
                        {
                            var ys = singleCurve.PointInfo.Select(x => x.Y);
                            igonre_h = Math.Abs(ys.Max() - ys.Min()) / 15.0;
                        }
                        //分段
                        var yy_min_3 = FitCurveHelper.GetFitPointY(ExpressCurveQH, cur_curve.Point0.X);
                        var yy_max_3 = FitCurveHelper.GetFitPointY(ExpressCurveQH, cur_curve.Point2.X);
                        // The same sign-change test as for two points, applied to the curve's ends
                        // (Point0 and Point2). A crossing is searched for only when the ends lie
                        // on opposite sides of the QH curve.
                        if ((yy_min_3 <= cur_curve.Point0.Y && yy_max_3 >= cur_curve.Point2.Y) || (yy_min_3 >= cur_curve.Point0.Y && yy_max_3 <= cur_curve.Point2.Y))
                        {
                            // Three-level search for the first crossing in t: ten steps of 0.1,
                            // then ten of 0.01 inside the first straddling step, then ten of
                            // 0.001. The crossing is the middle X of the first 0.001 interval
                            // found, with Y from the QH curve. Example: a change within t 0.3–0.4,
                            // then 0.34–0.35, then 0.347–0.348 yields X as the mean of GetX(0.347)
                            // and GetX(0.348).
                            for (int j_ = 0; j_ < 10; j_++)
                            {
                                double start = j_ * 0.1;
                                double end = start + 0.1;
                                double xs = cur_curve.GetX(start);
                                double ys = cur_curve.GetY(start);
                                double xe = cur_curve.GetX(end);
                                double ye = cur_curve.GetY(end);
                                var yys = FitCurveHelper.GetFitPointY(ExpressCurveQH, xs);
                                var yye = FitCurveHelper.GetFitPointY(ExpressCurveQH, xe);
                                if ((yys <= ys && yye >= ye) || (yys >= ys && yye <= ye))
                                {
                                    for (int k_ = 0; k_ < 10; k_++)
                                    {
                                        double start2 = start + k_ * 0.01;
                                        double end2 = start2 + 0.01;
                                        double xs2 = cur_curve.GetX(start2);
                                        double ys2 = cur_curve.GetY(start2);
                                        double xe2 = cur_curve.GetX(end2);
                                        double ye2 = cur_curve.GetY(end2);
                                        var yys2 = FitCurveHelper.GetFitPointY(ExpressCurveQH, xs2);
                                        var yye2 = FitCurveHelper.GetFitPointY(ExpressCurveQH, xe2);
                                        if ((yys2 <= ys2 && yye2 >= ye2) || (yys2 >= ys2 && yye2 <= ye2))
                                        {
                                            for (int l_ = 0; l_ < 10; l_++)
                                            {
                                                double start3 = start2 + l_ * 0.001;
                                                double end3 = start3 + 0.001;
                                                double xs3 = cur_curve.GetX(start3);
                                                double ys3 = cur_curve.GetY(start3);
                                                double xe3 = cur_curve.GetX(end3);
                                                double ye3 = cur_curve.GetY(end3);
                                                var yys3 = FitCurveHelper.GetFitPointY(ExpressCurveQH, xs3);
                                                var yye3 = FitCurveHelper.GetFitPointY(ExpressCurveQH, xe3);
                                                if ((yys3 <= ys3 && yye3 >= ye3) || (yys3 >= ys3 && yye3 <= ye3))
                                                {
                                                    double x_mean = (xs3 + xe3) / 2.0;
                                                    double y_mean = FitCurveHelper.GetFitPointY(ExpressCurveQH, x_mean);
                                                    var p_mean = new FeatPoint(x_mean, y_mean);
                                                    points_fit_qh.Add(p_mean);
                                                    points_fit_qe.Add(new FeatPoint(x_mean, singleCurve.CurvePara));
                                                    break;
                                                }
                                            }
                                            break;
                                        }
                                    }
                                    // Leaves the coarse loop after the first straddling 0.1 step,
                                    // whether or not the finer levels found a crossing, so later
                                    // sign changes on the same curve are not searched.
                                    break;//应该是3次曲线

                                }

                            }


                        }

                        // Apart from the crossing search, the curve is sampled at 30 evenly spaced
                        // t values (0, 1/29, …, 1). The sample with the smallest vertical gap to
                        // the QH curve is kept at its own X with the fitted Y if the gap is below
                        // tolerance, giving a point even when the curve only approaches the QH
                        // curve without crossing it.
                        FeatPoint minPointQ = new FeatPoint();
                        double minYQ   = Double.MaxValue;
                        int n = 30;//采集点数
                        for (int j = 0; j < n; j++)
                        {
                            var curT = j * 1.0 / (n - 1);
                            var x = cur_curve.GetX(curT);
                            var y = cur_curve.GetY(curT);
                            var fit_y = FitCurveHelper.GetFitPointY(ExpressCurveQH, x);
                            if (Math.Abs(fit_y - y) < minYQ)
                            {
                                minYQ = Math.Abs(fit_y - y);
                                minPointQ.X = x;
                                minPointQ.Y = fit_y;
                            }
                        }
                        if (minYQ<igonre_h)
                        {
                            points_fit_qh.Add(minPointQ);
                            points_fit_qe.Add(new FeatPoint (minPointQ.X,singleCurve.CurvePara));
                        }

                        // points_fit_qe holds at most two entries here: the crossing from the
                        // search first, then the nearest sample.
                        if (points_fit_qe.Count == 1)
                        {
                            points_qh_效率.Add(points_fit_qh.First());
                            points_qe.Add(points_fit_qe.First());
                        }
                        else if (points_fit_qe.Count > 1)
                        {
                            points_qh_效率.Add(points_fit_qh.First());
                            points_qe.Add(points_fit_qe.First());

                            if (points_fit_qe.Count > 1)
                            {
                                // A second candidate is kept only if its X lies at least 1/30 of
                                // the curve's X span away from the first; closer ones count as the
                                // same point. Example: points spanning X 100 to 160 give a
                                // threshold of 2, so a crossing at 130.4 and a nearest sample at
                                // 131.0 count as one and only the first is added.
                                var xs__ = singleCurve.PointInfo.Select(x => x.X);
                                var xmin = xs__.Min();
                                var xmax = xs__.Max();
                                for (int ii = 1; ii < points_fit_qe.Count; ii++)
                                {
                                    if (Math.Abs(points_fit_qe[ii].X - points_fit_qe[0].X) < (xmax - xmin) / n)//某些情况下一组六个点的数据会搞出相同的一堆坐标
                                    {
                                        continue;
                                    }

                                    points_qh_效率.Add(points_fit_qh[ii]);
                                    points_qe.Add(points_fit_qe[ii]);
                                }
                            }

                        }
                        #endregion
                    }
                    else if (singleCurve.PointInfo.Count > 3)
                    {
                        List<FeatPoint> points_fit_qh = new List<FeatPoint>();
                        List<FeatPoint> points_fit_qe = new List<FeatPoint>();
                        #region >3个点的优化

                        List<BezierCurve> curves = null;
                        // Closed and open curves get their Bezier segments from different
                        // builders. Each segment is then searched on its own, so a curve can yield
                        // one crossing per segment.
                        if (singleCurve.IsClosed)
                        {
                            curves = BezierCurveHelper.CreateCloseCurves(singleCurve.PointInfo.ToArray());
                        }
                        else
                        {
                            curves = BezierCurveHelper.CreateOpenCurves(singleCurve.PointInfo.ToArray());
                        }
                        // If no segments could be built, the curve contributes nothing.
                        if (curves != null)
                        {
                            // Automatic tolerance here is one fifth of the Y span, applied only if
                            // the one-tenth value set above is still below 0.01.
                            if (igonre_h < 0.01)
                            {
                                var ys = singleCurve.PointInfo.Select(x => x.Y);
                                igonre_h = Math.Abs(ys.Max() - ys.Min()) / 5.0;
                            }
                            double y_min, y_max;
                            //分段
                            foreach (BezierCurve bCur in curves)
                            {
                                // Each segment gets the sign-change test between its ends, Point0
                                // and Point3. The same 0.1 / 0.01 / 0.001 refinement in t then
                                // finds at most one crossing per segment, placed on the QH curve.
                                y_min = FitCurveHelper.GetFitPointY(ExpressCurveQH, bCur.Point0.X);
                                y_max = FitCurveHelper.GetFitPointY(ExpressCurveQH, bCur.Point3.X);
                                //分段只判为3段,再往下2层遍历寻找,就够了

                                if ((y_min <= bCur.Point0.Y && y_max >= bCur.Point3.Y) || (y_min >= bCur.Point0.Y && y_max <= bCur.Point3.Y))
                                {
                                    for (int j_ = 0; j_ < 10; j_++)
                                    {
                                        double start = j_ * 0.1;
                                        double end = start + 0.1;
                                        double xs = bCur.GetX(start);
                                        double ys = bCur.GetY(start);
                                        double xe = bCur.GetX(end);
                                        double ye = bCur.GetY(end);

                                        var yys = FitCurveHelper.GetFitPointY(ExpressCurveQH, xs);
                                        var yye = FitCurveHelper.GetFitPointY(ExpressCurveQH, xe);
                                        if ((yys <= ys && yye >= ye) || (yys >= ys && yye <= ye))
                                        {
                                            for (int k_ = 0; k_ < 10; k_++)
                                            {
                                                double start2 = start + k_ * 0.01;
                                                double end2 = start2 + 0.01;
                                                double xs2 = bCur.GetX(start2);
                                                double ys2 = bCur.GetY(start2);
                                                double xe2 = bCur.GetX(end2);
                                                double ye2 = bCur.GetY(end2);
                                                var yys2 = FitCurveHelper.GetFitPointY(ExpressCurveQH, xs2);
                                                var yye2 = FitCurveHelper.GetFitPointY(ExpressCurveQH, xe2);

                                                if ((yys2 <= ys2 && yye2 >= ye2) || (yys2 >= ys2 && yye2 <= ye2))
                                                {
                                                    for (int l_ = 0; l_ < 10; l_++)
                                                    {
                                                        double start3 = start2 + l_ * 0.001;
                                                        double end3 = start3 + 0.001;
                                                        double xs3 = bCur.GetX(start3);
                                                        double ys3 = bCur.GetY(start3);
                                                        double xe3 = bCur.GetX(end3);
                                                        double ye3 = bCur.GetY(end3);
                                                        var yys3 = FitCurveHelper.GetFitPointY(ExpressCurveQH, xs3);
                                                        var yye3 = FitCurveHelper.GetFitPointY(ExpressCurveQH, xe3);
                                                        if ((yys3 <= ys3 && yye3 >= ye3) || (yys3 >= ys3 && yye3 <= ye3))
                                                        {
                                                            double x_mean = (xs3 + xe3) / 2.0;
                                                            double y_mean = FitCurveHelper.GetFitPointY(ExpressCurveQH, x_mean);
                                                            var p_mean = new FeatPoint(x_mean, y_mean);
                                                            points_fit_qh.Add(p_mean);
                                                            points_fit_qe.Add(new FeatPoint(x_mean, singleCurve.CurvePara));
                                                            break;
                                                        }
                                                    }
                                                    break;

                                                }
                                            }
                                            break;
                                        }
                                    }
                                }
                            }

                            // The nearest-sample search runs over all segments together (30
                            // samples each), so it adds at most one point for the whole curve, not
                            // one per segment.
                            FeatPoint minPointQ = new FeatPoint();
                            double minYQ = Double.MaxValue;
                            int n = 30;//采集点数
                            foreach (BezierCurve bCur in curves)
                            {
                                for (int j = 0; j < n; j++)
                                {
                                    var curT = j * 1.0 / (n - 1);
                                    var x = bCur.GetX(curT);
                                    var y = bCur.GetY(curT);
                                    var fit_y = FitCurveHelper.GetFitPointY(ExpressCurveQH, x);
                                    if (Math.Abs(fit_y - y) < minYQ)
                                    {
                                        minYQ = Math.Abs(fit_y - y);
                                        minPointQ.X = x;
                                        minPointQ.Y = fit_y;
                                    }
                                }
                            }
                            if (minYQ < igonre_h)
                            {
                                points_fit_qh.Add(minPointQ);
                                points_fit_qe.Add(new FeatPoint(minPointQ.X, singleCurve.CurvePara));
                            }

                            // Candidates here are up to one crossing per segment followed by the
                            // nearest sample. Near-duplicates are removed with a gap of 1/120 of
                            // the QH curve's X range; for example, range 0–600 gives a gap of 5.
                            if (points_fit_qe.Count == 1)
                            {
                                points_qh_效率.Add(points_fit_qh.First());
                                points_qe.Add(points_fit_qe.First());
                            }
                            else if (points_fit_qe.Count == 2)
                            {
                                // With exactly two candidates, the second is kept only if its X
                                // differs from the first by more than min_dx.
                                var min_dx = (ExpressCurveQH.RangeMax - ExpressCurveQH.RangeMin) / 120.0;
                                points_qh_效率.Add(points_fit_qh.First());
                                points_qe.Add(points_fit_qe.First());
                                if (Math.Abs(points_fit_qe[1].X - points_fit_qe[0].X) > min_dx)
                                {
                                    points_qh_效率.Add(points_fit_qh[1]);
                                    points_qe.Add(points_fit_qe[1]);
                                }
                            }
                            else if (points_fit_qe.Count > 2)
                            {
                                points_qh_效率.Add(points_fit_qh.First());
                                points_qe.Add(points_fit_qe.First());
                                // With three or more candidates the first is always kept. Each
                                // later one is dropped when it lies within min_dx of the first or
                                // of any candidate after it, so in a cluster only the last
                                // survives; accepted candidates other than the first are not
                                // compared. Example: with min_dx 5 and X values 100, 130, 132,
                                // 160, the 130 is dropped because 132 follows within 5, and 100,
                                // 132 and 160 are kept.
                                var min_dx = (ExpressCurveQH.RangeMax - ExpressCurveQH.RangeMin) / 120.0;
                                for (int ii = 1; ii < points_fit_qe.Count; ii++)
                                {
                                    bool isValid = true;
                                    if (Math.Abs(points_fit_qe[ii].X - points_fit_qe[0].X) < min_dx)
                                    {
                                        isValid = false;
                                    }
                                    for (int jj = ii + 1; jj < points_fit_qe.Count; jj++)
                                    {
                                        if (Math.Abs(points_fit_qe[jj].X - points_fit_qe[ii].X) < min_dx)
                                        {
                                            isValid = false;
                                        }
                                    }
                                    if (isValid)
                                    {
                                        points_qh_效率.Add(points_fit_qh[ii]);
                                        points_qe.Add(points_fit_qe[ii]);
                                    }
                                }
                            }
                        }

                        #endregion

                    }

                    #endregion
                }


            }
           
            #region 输出拟合的等效率曲线
            // At least four intersection points are needed for the fit; with fewer the method
            // returns null, but both out lists still hold what was found.
            if (points_qe.Count < 4)
            {
                return null;
            }
            // points_qe is replaced by a new X-sorted list, so the caller's out list is this list,
            // including the points inserted or appended below.
            points_qe = points_qe.OrderBy(x => x.X).ToList();
            {
                // cur_x keeps the smallest found X before any extra points are inserted; it is one
                // of the two values averaged into the X passed to ByZeroPointY.
                var cur_x = points_qe.First().X;

                var fit_type = eCurveFitType.CubicCurve;
                //把第一个效率曲线复原
                if (points_qe.Count < 6 && ExpressCurveQE_origin != null)
                {
                    fit_type = ExpressCurveQE_origin.CurveFitType;
                    if (points_qe[0].X > ExpressCurveQH.RangeMax / 10.0)
                    {
                        var new_x = points_qe[0].X / 2.0;
                        points_qe.Insert(0, new FeatPoint(new_x, FitCurveHelper.GetFitPointY(ExpressCurveQE_origin, new_x)));
                    }
                }

                //从零开始
                if (ExpressCurveQH.RangeMin < ExpressCurveQH.RangeMax / 20.0)
                {
                    // The origin is put at the front when the QH curve starts near zero, meaning
                    // RangeMin is below one twentieth of RangeMax.
                    points_qe.Insert(0, new FeatPoint(0, 0));
                }

                //用最后一个点来完成扩展
                var last_qh = ExpressCurveQH.GetLastPoint();
                // If the points stop short of the QH curve's last X and a reference QE curve
                // exists, a point at that X is appended. When the reference value there exceeds
                // the current last Y, the appended Y is extrapolated from a curve fitted to the
                // current points; otherwise the reference value is used.
                if (points_qe.Last().X < last_qh.X && ExpressCurveQE_origin != null)
                {
                    var last_y = FitCurveHelper.GetFitPointY(ExpressCurveQE_origin, last_qh.X);//原流量对应的效率
                    if (last_y > points_qe.Last().Y) //判断原始曲线效率是否更大
                    {
                        var expr_ex = new CurveExpress(points_qe, fit_type);//先用不校正的去取数值
                        var ptY = FitCurveHelper.GetFitPointY(expr_ex, last_qh.X);
                        points_qe.Add(new FeatPoint(last_qh.X, ptY));
                    }
                    else
                    {
                        points_qe.Add(new FeatPoint(last_qh.X, last_y));
                    }
                }

                //三角校正
                AmendCurveHelper.ByZeroPointY(points_qe, (cur_x + value_min) / 2.0, 0, fit_type);

                // The points were just passed to ByZeroPointY with an X halfway between cur_x and
                // value_min and a value of 0, then fitted with fit_type. Example: cur_x 60 and
                // value_min 140 give X 100.
                var ret = new CurveExpress (points_qe,fit_type);
                return ret;
            }
            #endregion
        }
        /// <summary>
        /// 计算最高效率时的曲线值（必须在外面调用调整满足包络线）
        /// </summary>
        /// <param name="equalCurveListE"></param>
        /// <param name="maxCurveQH"></param>
        /// <param name="maxCurveQE_Origin"></param>
        /// <param name="igonre_h"></param>
        /// <returns></returns>
        public static CurveExpress CalcCurveQE4Max(CombineCurveList equalCurveListE, CurveExpress maxCurveQH, CurveExpress maxCurveQE_Origin,double igonre_h, out List<FeatPoint> define_points_qe)
        {
            // define_points_qe is null only on the early exits (null list or fewer than three
            // curves); past them it is filled even when the method later returns null.
            define_points_qe = null;

            if (equalCurveListE == null || equalCurveListE.Count < 3)
            {
                return null;
            }

            // A tolerance below 0.01, including zero or a negative value, is raised to 0.01;
            // unlike CalcCurveQESimu, no tolerance is derived from the data.
            if (igonre_h<0.01)
            {
                igonre_h = 0.01;
            }

            define_points_qe = new List<FeatPoint>();
            // Builds (X, CurvePara) points by the rule of GetSectPoints2MaxFeatCurve: a
            // single-point curve always counts, otherwise each end point counts when it lies
            // within tolerance of the QH curve.
            foreach (var curve in equalCurveListE)
            {
                //有数据
                if (curve.PointInfo == null || curve.PointInfo.Count == 0)
                {
                    continue;
                }
                if (curve.PointInfo.Count == 1)
                {
                    define_points_qe.Add(new FeatPoint(curve.PointInfo.First().X, curve.CurvePara));
                    continue;
                }

                var fit_y = FitCurveHelper.GetFitPointY(maxCurveQH, curve.PointInfo.First().X);
                if (Math.Abs(fit_y - curve.PointInfo.First().Y) < igonre_h)
                {
                    define_points_qe.Add(new FeatPoint(curve.PointInfo.First().X, curve.CurvePara));
                }
                fit_y = FitCurveHelper.GetFitPointY(maxCurveQH, curve.PointInfo.Last().X);
                if (Math.Abs(fit_y - curve.PointInfo.Last().Y) < igonre_h)
                {
                    define_points_qe.Add(new FeatPoint(curve.PointInfo.Last().X, curve.CurvePara));
                }
            }

            // Fewer than three points are too few to fit, so null is returned.
            if (define_points_qe.Count < 3)
            {
                return null;
            }

            //补足最高效率点
            var max_x = maxCurveQH.RangeMax;
            // If the largest X found is below 99% of the QH RangeMax, the range end is appended
            // with a Y read from a fit over the points found so far. Example: RangeMax 400 and a
            // largest X of 380 (below 396) append (400, fit at 400). Sorting happens only
            // afterwards.
            var points_max_x = define_points_qe.Select(x => x.X).Max();
            if (points_max_x < max_x * 0.99) //少了一个点
            {
                var add_y = FitCurveHelper.GetFitPointY(define_points_qe, max_x);
                define_points_qe.Add(new FeatPoint(max_x, add_y));
            }

            define_points_qe.Sort(new FeatPoint.Comparer(FeatPoint.eSortType.X));
            #region 输出最高效率曲线
            {
                var fit_type = eCurveFitType.CubicCurve;
                // With a reference curve, its fit type is used and, if the first X exceeds a tenth
                // of RangeMax, a point at half that X is taken from the reference curve. Unlike
                // CalcCurveQESimu, this does not depend on the point count.
                if (maxCurveQE_Origin != null)
                {
                    fit_type = maxCurveQE_Origin.CurveFitType;
                    if (define_points_qe[0].X > maxCurveQH.RangeMax / 10.0)
                    {
                        var new_x = define_points_qe[0].X / 2.0;
                        define_points_qe.Insert(0, new FeatPoint(new_x, FitCurveHelper.GetFitPointY(maxCurveQE_Origin, new_x)));
                    }
                }

                //从零开始
                if (maxCurveQH.RangeMin < maxCurveQH.RangeMax / 20.0)
                {
                    // The origin is prepended on the same rule as in CalcCurveQESimu: when
                    // RangeMin is below one twentieth of RangeMax.
                    define_points_qe.Insert(0, new FeatPoint(0, 0));
                }

                //假设define_points_qe已经把极限点都处理过了
                var max_point = new FeatPoint();
                // Finds the point of largest Y, starting from a new FeatPoint and replacing only
                // on a strictly greater Y, so the first of equal maxima wins. ByOnePointY1
                // receives the points, this point and the fit type, and the list it returns is the
                // one fitted.
                foreach (var point in define_points_qe)
                {
                    if (point.Y > max_point.Y)
                    {
                        max_point.X = point.X;
                        max_point.Y = point.Y;
                    }
                }

                var define_points_last = AmendCurveHelper.ByOnePointY1(define_points_qe, max_point, fit_type);

                return new CurveExpress(define_points_last, fit_type);
            }
            #endregion
        }
        /// <summary>
        /// 计算效率曲线
        /// </summary>
        /// <param name="curveGroupMax">最大流量边界曲线组</param>
        /// <param name="curveGroupMin">>最小流量边界曲线组</param>
        /// <param name="equalCurveListE">离散化效率曲线</param>
        /// <param name="designPt">设计点</param>
        /// <returns>效率曲线</returns>
        public static ThroughParaCurve CalcEta(MelvetiaCurveGroupExpress curveGroupMax, MelvetiaCurveGroupExpress curveGroupMin, CombineCurveList equalCurveListE, FeatPoint designPt)
        {
            // Any exception inside ends in a null result instead of propagating. One case is
            // GetLastLargeCurve finding no curve above the located one, so that null is passed to
            // the overload below.
            try
            {
                if (equalCurveListE == null || equalCurveListE.Count < 2)
                {
                    return null;
                }
                // curveBoundary, the Boundary that GetBoundaryPoint returns for the whole list, is
                // used below for coordinate scaling and for the distance to the design point.
                var curveBoundary = equalCurveListE.GetBoundaryPoint();
                // index selects the curve whose region contains designPt. That curve is the
                // smaller value and its nearest higher-value neighbour the larger, and the result
                // is sought between them.
                var index = GetBoudaryCurveIndex(curveGroupMax, curveGroupMin, equalCurveListE, designPt);
                if (index < 0)
                {
                    return null;
                }
                var bondaryCurve = equalCurveListE[index];
                var largeBondaryCurve = GetLastLargeCurve(equalCurveListE, bondaryCurve);
                return CalcEta(curveBoundary, curveGroupMax, curveGroupMin, largeBondaryCurve, bondaryCurve, designPt);
            }
            catch
            {

                return null;
            }
        }
        /// <summary>
        /// 计算效率曲线
        /// </summary>
        /// <param name="boundary">效率曲线包围盒</param>
        /// <param name="curveGroupMax">最大流量边界曲线组</param>
        /// <param name="curveGroupMin">>最小流量边界曲线组</param>
        /// <param name="equalCurveListE_large">等效率曲线列表较大一条曲线</param>
        /// <param name="equalCurveListE_small">等效率曲线列表较小一条曲线</param>
        /// <param name="designPt">设计点</param>
        /// <returns>效率曲线</returns>
        public static ThroughParaCurve CalcEta(Boundary boundary, MelvetiaCurveGroupExpress curveGroupMax, MelvetiaCurveGroupExpress curveGroupMin, CombineCurve equalCurveListE_large, CombineCurve equalCurveListE_small, FeatPoint designPt)
        {
            var smallPoints = equalCurveListE_small.PointInfo;
            var largePoints = equalCurveListE_large.PointInfo;
            var smallValue = equalCurveListE_small.CurvePara;
            var largeValue = equalCurveListE_large.CurvePara;
            double minDistance = double.MaxValue;
            ThroughParaCurve realEqualCurve = null; 
            //从已知曲线分别插入,取最小距离作为满足条件的值
            for (int i = 0; i <= 10; i++)
            {
                // Eleven candidate values run from the small to the large CurvePara in tenths; for
                // example, 80 and 84 give 80, 80.4, …, 84. The exact end values reuse the given
                // curves' IsClosed and points. Values between are interpolated by
                // CalcEqualParaCurveE2, whose results are always open.
                var cur = smallValue + (largeValue - smallValue) * i / 10;
                ThroughParaCurve curveE;
                if (cur == smallValue)//最小值返回最小值
                {
                    curveE = new ThroughParaCurve()
                    {
                        IsClosed = equalCurveListE_small.IsClosed,
                        CurvePara = equalCurveListE_small.CurvePara,
                        DispTension = 0.5f,
                        PointInfo = equalCurveListE_small.PointInfo,
                    };
                }
                else if (cur == largeValue)//最大值返回最大值
                {
                    curveE = new ThroughParaCurve()
                    {
                        IsClosed = equalCurveListE_large.IsClosed,
                        CurvePara = equalCurveListE_large.CurvePara,
                        DispTension = 0.5f,
                        PointInfo = equalCurveListE_large.PointInfo,
                    };
                }
                else //中间值插值
                {
                    curveE = CalcEqualParaCurveE2(boundary, curveGroupMax, curveGroupMin, largePoints, equalCurveListE_large.CurvePara, smallPoints, equalCurveListE_small.CurvePara, cur);
                }
                // Candidates whose interpolation returned null are skipped; the first usable one
                // sets the reference distance.
                if (curveE == null)
                {
                    continue;
                }
                if (realEqualCurve == null)//取第一个效率曲线
                {
                    realEqualCurve = curveE;
                    minDistance = BezierCurveHelper.GetDistance(boundary, realEqualCurve.PointInfo, designPt);
                    continue;
                }

                // The candidate nearest designPt, measured by BezierCurveHelper.GetDistance within
                // the boundary, wins; ties keep the earlier candidate. If every candidate is null,
                // the result is null.
                var distance = BezierCurveHelper.GetDistance(boundary, curveE.PointInfo, designPt);
                if (distance < minDistance)//取大小适当的区间
                {
                    minDistance = distance;
                    realEqualCurve = curveE;
                }
            }
            return realEqualCurve;

        }
        /// <summary>
        /// 获取效率曲线在边界曲线的位置
        /// </summary>
        /// <param name="curveGroupMax"></param>
        /// <param name="curveGroupMin"></param>
        /// <param name="equalCurveListE"></param>
        /// <param name="designPt"></param>
        /// <returns></returns>
        public static int GetBoudaryCurveIndex(MelvetiaCurveGroupExpress curveGroupMax, MelvetiaCurveGroupExpress curveGroupMin, CombineCurveList equalCurveListE, FeatPoint designPt)
        {
            // -1 means no region was found: no design point, fewer than two curves, or no curve
            // region containing the point.
            if (designPt == null)
            {
                return -1;
            }

            if (equalCurveListE == null || equalCurveListE.Count < 2)
            {
                return -1;
            }

            var curveCnt = equalCurveListE.Count;
            // Scans from the last curve back to the first and returns the first hit, so when
            // regions overlap the highest index wins. Curves with fewer than three points are
            // skipped.
            for (var i = curveCnt - 1; i >= 0; i--)
            {
                var curve = equalCurveListE[i];
                if (curve.PointInfo == null || curve.PointInfo.Count <= 1 || curve.PointInfo.Count == 2)
                {
                    continue;
                }
                // A closed curve is its own region: it is turned into closed Bezier segments,
                // sampled by GetApexPoints with 30, and tested with PolygonHelper.IsInner_Chart,
                // with no neighbour curve needed.
                if (curve.IsClosed)
                {
                    var bCurve = BezierCurveHelper.CreateCloseCurves(curve.PointInfo.ToArray());
                    var apexPoints = BezierCurveHelper.GetApexPoints(bCurve, 30);

                    if (PolygonHelper.IsInner_Chart(designPt, apexPoints))
                    {
                        return i;
                    }
                    continue;
                }
                // An open curve's region is the polygon between it and its nearest higher-value
                // neighbour from GetLastLargeCurve; without such a neighbour the curve is skipped.
                var largeCurve = GetLastLargeCurve(equalCurveListE, curve);
                if (largeCurve == null)
                {
                    continue;
                }
                var boundary = GetBondaryPoints(largeCurve.PointInfo, curve.PointInfo, 30);
                if (PolygonHelper.IsInner_Chart(designPt, boundary))
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// 获取最近的大效率曲线
        /// </summary>
        /// <param name="equalCurveListE"></param>
        /// <param name="current_curve"></param>
        /// <returns></returns>
        public static CombineCurve GetLastLargeCurve(CombineCurveList equalCurveListE, CombineCurve current_curve)
        {
            // Among curves whose CurvePara exceeds the current one by more than 0.01, picks the
            // one with the lowest value; that margin always excludes the current curve itself.
            // Returns null if none qualifies.
            var currentValue = current_curve.CurvePara;
            CombineCurve resCurve = null;
            for (var i = 0; i < equalCurveListE.Count; i++)
            {
                var curve = equalCurveListE[i];
                if (curve.CurvePara <= currentValue + 0.01)
                {
                    continue;
                }
                if (resCurve == null)
                {
                    resCurve = curve;
                    continue;
                }
                // A strictly lower value always replaces the pick. A value not lower but within
                // 0.1 of it also replaces the pick when its first point is closer in X to the
                // current curve's first point. Example: current first X 118, curves 82 (first X
                // 50) then 82.05 (first X 120): 82.05 lies within 0.1 and 2 < 68, so it becomes
                // the result.
                if (curve.CurvePara < resCurve.CurvePara)
                {
                    resCurve = curve;
                    continue;
                }
                if (Math.Abs(curve.CurvePara - resCurve.CurvePara) < 0.1 && Math.Abs(current_curve.PointInfo.First().X - curve.PointInfo.First().X) < Math.Abs(current_curve.PointInfo.First().X - resCurve.PointInfo.First().X))
                {
                    resCurve = curve;
                    continue;
                }
            }
            return resCurve;
        }
        /// <summary>
        /// 获取边界点
        /// </summary>
        /// <param name="largeCurve"></param>
        /// <param name="smallCurve"></param>
        /// <param name="insertPointNumber"></param>
        /// <returns></returns>
        public static FeatPointList GetBondaryPoints(FeatPointList largeCurve, FeatPointList smallCurve, int insertPointNumber = 8)
        {
            #region 只有两个边界点
            // A larger curve with two or fewer points gives no usable edge, so the region is the
            // smaller curve alone. Both ends are capped by points at the end X values and 1.05
            // times the larger end Y; for example, end Ys 40 and 50 give caps at Y 52.5.
            if (largeCurve.Count <= 2)
            {
                var apexPoints1 = BezierCurveHelper.GetApexPoints(smallCurve, insertPointNumber);
                var resultBoundaryPoints1 = new FeatPointList();
                double maxY1 = Math.Max(apexPoints1.First().Y, apexPoints1.Last().Y) * 1.050;
                resultBoundaryPoints1.Add(new FeatPoint(apexPoints1.First().X, maxY1));
                resultBoundaryPoints1.AddRange(apexPoints1);
                resultBoundaryPoints1.Add(new FeatPoint(apexPoints1.Last().X, maxY1));
                return resultBoundaryPoints1;
            }
            #endregion

            #region C形曲线
            //C形曲线
            var isSameC = IsShapeC(smallCurve);
            // When the smaller curve turns back in X, both curves bound the region only if the
            // larger curve does too; otherwise the smaller curve's own points are returned as the
            // polygon.
            if (isSameC)
            {
                var isLargeC = IsShapeC(largeCurve);
                if (isLargeC)
                {
                    // Both curves are sampled and put in left-to-right order by comparing first
                    // and last X. The outline runs along the smaller curve left to right and back
                    // along the larger right to left, and each curve's ends are extended by points
                    // at 1.1 times their Y; the points are used in sequence as the polygon
                    // outline.
                    var apexPoints1 = BezierCurveHelper.GetApexPoints(largeCurve, insertPointNumber);
                    if (apexPoints1.First().X > apexPoints1.Last().X)//从左往右
                    {
                        apexPoints1.Reverse();
                    }
                    var apexPoints2 = BezierCurveHelper.GetApexPoints(smallCurve, insertPointNumber);
                    if (apexPoints2.First().X > apexPoints2.Last().X)//从左往右
                    {
                        apexPoints2.Reverse();
                    }
                    var resultBoundaryPoints2 = new FeatPointList();
                    resultBoundaryPoints2.Add(new FeatPoint(apexPoints2.First().X, apexPoints2.First().Y * 1.100));
                    resultBoundaryPoints2.AddRange(apexPoints2);
                    resultBoundaryPoints2.Add(new FeatPoint(apexPoints2.Last().X, apexPoints2.Last().Y * 1.100));
                    apexPoints1.Reverse();
                    resultBoundaryPoints2.Add(new FeatPoint(apexPoints1.First().X, apexPoints1.First().Y * 1.100));
                    resultBoundaryPoints2.AddRange(apexPoints1);
                    resultBoundaryPoints2.Add(new FeatPoint(apexPoints1.Last().X, apexPoints1.Last().Y * 1.100));
                    return resultBoundaryPoints2;
                }
                else
                {
                    return smallCurve;
                }
            }
            #endregion

            #region Q形曲线
            // Only the larger curve turns back in X. It is sampled left to right, and maxIndex
            // holds the index GetPointIndexOfMinY returns for it; the smaller curve is ordered
            // from high Y to low Y.
            var isLargeC1 = IsShapeC(largeCurve);
            if (isLargeC1)
            {
                var apexPoints1 = BezierCurveHelper.GetApexPoints(largeCurve, insertPointNumber);//画图要求坐标从左往右
                if (apexPoints1.First().X > apexPoints1.Last().X)
                {
                    apexPoints1.Reverse();
                }
                var maxIndex = apexPoints1.GetPointIndexOfMinY();
                var apexPoints2 = BezierCurveHelper.GetApexPoints(smallCurve, insertPointNumber);//画图要求坐标从左往右
                if (apexPoints2.First().Y < apexPoints2.Last().Y)
                {
                    apexPoints2.Reverse();
                }
                var largeArray1 = new FeatPointList();

                // If the smaller curve's first point lies left of the larger curve's first point,
                // the larger curve's samples from the start up to maxIndex are kept; otherwise
                // those from maxIndex to the end, reversed. The outline is the smaller curve
                // (capped at 1.1 and 0.9 times its end Ys) followed by that part reversed (capped
                // at 0.9 and 1.1).
                if (smallCurve.First().X < largeCurve.First().X)
                {
                    for (int j = 0; j <= maxIndex; j++)
                    {
                        largeArray1.Add(apexPoints1[j]);
                    }
                }
                else
                {
                    for (int j = maxIndex; j < apexPoints1.Count; j++)
                    {
                        largeArray1.Add(apexPoints1[j]);
                    }
                    largeArray1.Reverse();//反向处理
                }
                var resultBoundaryPoints2 = new FeatPointList();
                resultBoundaryPoints2.Add(new FeatPoint(apexPoints2.First().X, apexPoints2.First().Y * 1.100));
                resultBoundaryPoints2.AddRange(apexPoints2);
                resultBoundaryPoints2.Add(new FeatPoint(apexPoints2.Last().X, apexPoints2.Last().Y * 0.900));
                largeArray1.Reverse();
                resultBoundaryPoints2.Add(new FeatPoint(largeArray1.First().X, largeArray1.First().Y * 0.900));
                resultBoundaryPoints2.AddRange(largeArray1);
                resultBoundaryPoints2.Add(new FeatPoint(largeArray1.Last().X, largeArray1.Last().Y * 1.10));


                return resultBoundaryPoints2;
            }
            #endregion

            #region  多个坐标
            // Neither curve turns back in X. Both are sampled and ordered from high Y to low Y,
            // and the outline follows the smaller curve downward and the larger one upward, with
            // 1.1 and 0.9 caps stretching each curve's top and bottom ends.
            var apexPoints33 = BezierCurveHelper.GetApexPoints(largeCurve, insertPointNumber);//画图要求坐标从左往右
            if (apexPoints33.First().Y < apexPoints33.Last().Y)
            {
                apexPoints33.Reverse();
            }

            var apexPoints4 = BezierCurveHelper.GetApexPoints(smallCurve, insertPointNumber);//画图要求坐标从左往右
            if (apexPoints4.First().Y < apexPoints4.Last().Y)
            {
                apexPoints4.Reverse();
            }
            var resultBoundaryPoints = new FeatPointList();
            resultBoundaryPoints.Add(new FeatPoint(apexPoints4.First().X, apexPoints4.First().Y * 1.100));
            resultBoundaryPoints.AddRange(apexPoints4);
            resultBoundaryPoints.Add(new FeatPoint(apexPoints4.Last().X, apexPoints4.Last().Y * 0.9));
            apexPoints33.Reverse();
            resultBoundaryPoints.Add(new FeatPoint(apexPoints33.First().X, apexPoints33.First().Y * 0.9));
            resultBoundaryPoints.AddRange(apexPoints33);
            resultBoundaryPoints.Add(new FeatPoint(apexPoints33.Last().X, apexPoints33.Last().Y * 1.100));



            return resultBoundaryPoints;
            #endregion
        }
        /// <summary>
        /// 计算最佳效率点
        /// </summary>
        /// <param name="curveGroupExpress">曲线组(模型曲线组)</param>
        /// <param name="spectrumParas">变化系数</param>
        /// <param name="maxValueD2">直径最大值</param>
        /// <param name="currentEta">最佳效率值</param>
        /// <returns>效率曲线</returns>
        public static ThroughParaCurveList CalcEqualParaCurveE(MelvetiaCurveGroupExpress curveGroupExpress, MelvetiaSpectrumParas spectrumParas, SubSimuCurveParaGrpList allSimuCurves, double maxValueD2, double currentEta)
        {
            // Returns null without spectrum parameters. Otherwise ChangeMin is the lower bound,
            // the calculator from SimularHelper does the scaling, and allSimuCurves is passed on.
            if (spectrumParas == null)
            {
                return null;
            }
            SimuBaseCalculater helper = SimularHelper.GetCalculater(spectrumParas);
            double minValueD2 = spectrumParas.ChangeMin;
            return CalcEqualParaCurveE(curveGroupExpress, allSimuCurves, maxValueD2, minValueD2, currentEta, helper);
        }
        /// <summary>
        /// 计算最佳效率点
        /// </summary>
        /// <param name="curveGroupExpress">曲线组(模型曲线组)</param>
        /// <param name="spectrumParas">变化系数</param>
        /// <param name="maxValueD2">直径最大值</param>
        /// <param name="currentEta">最佳效率值</param>
        /// <returns>效率曲线</returns>
        public static ThroughParaCurveList CalcEqualParaCurveE(MelvetiaCurveGroupExpress curveGroupExpress, MelvetiaSpectrumParas spectrumParas, double maxValueD2, double currentEta)
        {
            if (spectrumParas == null)
            {
                return null;
            }
            // Same as the overload above but without pre-computed groups, so every QH curve is
            // derived from the model group by the calculator.
            SimuBaseCalculater helper = SimularHelper.GetCalculater(spectrumParas);
            double minValueD2 = spectrumParas.ChangeMin;
            return CalcEqualParaCurveE(curveGroupExpress, maxValueD2, minValueD2, currentEta, helper);
        }
        /// <summary>
        /// 计算最佳效率点
        /// </summary>
        /// <param name="curveGroupExpress">曲线组(模型曲线组)</param>
        /// <param name="maxValueD2">直径最大值</param>
        /// <param name="minValueD2">直径最小值</param>
        /// <param name="currentEta">最佳效率值</param>
        /// <param name="theSimularHelper">相似性计算器</param>
        /// <returns>效率曲线</returns>
        public static ThroughParaCurveList CalcEqualParaCurveE(MelvetiaCurveGroupExpress curveGroupExpress, double maxValueD2, double minValueD2, double currentEta, SimuBaseCalculater theSimularHelper)
        {
            // Passing null for allSimuCurves makes GetSimuCurveQH always scale the model group's
            // QH curve.
            return CalcEqualParaCurveE(curveGroupExpress, null, maxValueD2, minValueD2, currentEta, theSimularHelper);
        }
        /// <summary>
        /// 计算最佳效率点
        /// </summary>
        /// <param name="curveGroupExpress">曲线组(模型曲线组)</param>
        /// <param name="maxValueD2">直径最大值</param>
        /// <param name="minValueD2">直径最小值</param>
        /// <param name="currentEta">最佳效率值</param>
        /// <param name="theSimularHelper">相似性计算器</param>
        /// <returns>效率曲线</returns>
        public static ThroughParaCurveList CalcEqualParaCurveE(MelvetiaCurveGroupExpress curveGroupExpress, SubSimuCurveParaGrpList allSimuCurves, double maxValueD2, double minValueD2, double currentEta, SimuBaseCalculater theSimularHelper)
        {
            // Returns null when the range is empty or reversed, or when no model group is given;
            // the values themselves may be negative.
            if (maxValueD2 <= minValueD2 || curveGroupExpress == null)//转轮的cd也可以为负值，只要最大值大于最小值就可以
            {
                return null;
            }
            FeatPointList largePoints = new FeatPointList();
            FeatPointList smallPoints = new FeatPointList();
            // The range is walked from maxValueD2 down to minValueD2 in pointNumber equal steps.
            // Example: 400 down to 300 gives a step of 25 and values 400, 375, 350, 325, 300.
            int pointNumber = 5;
            bool isLargeConstent = false;
            bool isSmallConstent = false;
            double stepLength = (maxValueD2 - minValueD2) / (pointNumber - 1);
            for (int i = 0; i < pointNumber; i++)
            {
                var currentValue = maxValueD2 - stepLength * i;
                CurveExpress fitQH = null; CurveExpress fitQE = null;

                // The first step uses the model group's own curves unchanged. Later steps take QH
                // from GetSimuCurveQH and QE from the calculator.
                if (i == 0)
                {
                    fitQH = curveGroupExpress.CurveExpressQH;
                    fitQE = curveGroupExpress.CurveExpressQE;
                }
                else
                {
                    fitQH = GetSimuCurveQH(curveGroupExpress, allSimuCurves, maxValueD2, currentValue, theSimularHelper);
                    fitQE = theSimularHelper.GetSimuPointQE(curveGroupExpress.CurveExpressQE, maxValueD2, currentValue, 12);
                }

                // These are the X values where the QE curve reaches currentEta, each turned into a
                // point on the matching QH curve. The first X goes to largePoints and, when there
                // are exactly two, the last goes to smallPoints.
                var currentEtaTimes = FitCurveHelper.GetInterPointX(fitQE, currentEta, 200);
                if (currentEtaTimes == null || currentEtaTimes.Count == 0)
                {
                    // No intersection at maxValueD2 with the model curves means the target is not
                    // reached at all, so nothing can be built.
                    if (i==0)
                    {
                        return null;
                    }
                    // The target was lost between the previous value and this one, so the flag is
                    // set and that interval is walked again in five finer steps ending at the
                    // current value. Example: previous 375, step 25 gives 370, 365, 360, 355, 350.
                    // The refinement stops at the first value without intersection, and the outer
                    // loop ends afterward in every case.
                    isLargeConstent = true;
                    //计算这条曲线上的最大效率值迭代取点,最差的情况可直接使用曲线组中等效率曲线最大的那一条曲线
                    int maxIter = 6;
                    double stepLength2 = stepLength / (maxIter - 1);
                    double value_out = currentValue + stepLength;
                    for (int i2 = 1; i2 < maxIter; i2++)
                    {
                        var currentValue2 = value_out - stepLength2 * i2;

                        fitQH = GetSimuCurveQH(curveGroupExpress, allSimuCurves, maxValueD2, currentValue2, theSimularHelper);
                        fitQE = theSimularHelper.GetSimuPointQE(curveGroupExpress.CurveExpressQE, maxValueD2, currentValue2, 12);
                        var ctimes = FitCurveHelper.GetInterPointX(fitQE, currentEta, 50);
                        if (ctimes == null || ctimes.Count == 0)
                        {
                            break;
                        }
                        var xx = ctimes.First().X; //如果有2个值选大值
                        var yy = FitCurveHelper.GetFitPointY(fitQH, xx);
                        largePoints.Add(new FeatPoint(xx, yy));

                        // Once isSmallConstent is set at the first step, smallPoints stops
                        // growing.
                        if (ctimes.Count() == 2 && !isSmallConstent)
                        {
                            var xxx = ctimes.Last().X;
                            var yyy = FitCurveHelper.GetFitPointY(fitQH, xxx);
                            smallPoints.Add(new FeatPoint(xxx, yyy));
                        }
                    }
                    //说明已经用完了
                    break;
                }

                //大值
                var xx_big = currentEtaTimes.First().X; //如果有2个值选大值
                var yy_big = FitCurveHelper.GetFitPointY(fitQH, xx_big);
                largePoints.Add(new FeatPoint(xx_big, yy_big));
                // At the first step, two intersections less than 2 apart in X are treated as one.
                // This sets isSmallConstent and keeps every later second intersection out of
                // smallPoints.
                if (currentEtaTimes.Count() == 2)
                {

                    var xxx = currentEtaTimes.Last().X;
                    if (i == 0 && Math.Abs(xx_big - xxx) < 2)
                    {
                        isSmallConstent = true;
                    }
                    if (!isSmallConstent)
                    {

                        var yyy = FitCurveHelper.GetFitPointY(fitQH, xxx);
                        smallPoints.Add(new FeatPoint(xxx, yyy));
                    }
                }

            }

            ThroughParaCurveList resultList = new ThroughParaCurveList();
            // largePoints always holds at least the first step's point here, since that step
            // either adds one or returns null.
            if (isLargeConstent)//因为这里是从最大值往最小值计算的,只需要在最小值对largePoints中的点插点，且该位移较小,这里无论smallPoints点数大不大都需要插
            {
                // When the target was lost inside the range, the branches are joined into one open
                // curve. smallPoints are appended in reverse order, skipping those not more than 1
                // right of the last large X. Example: last large X 120 and reversed small Xs 118,
                // 125, 140 append 125 and 140.
                if (!isSmallConstent)
                {
                    double min_x = largePoints.Last().X;
                    for (int x = 0; x < smallPoints.Count; x++)
                    {
                        var large_point = smallPoints[smallPoints.Count - 1 - x];
                        if (large_point.X > min_x+1)
                        {
                            largePoints.Add(large_point);
                        }
                    }
                }

                {
                    ThroughParaCurve throughCur = new ThroughParaCurve();
                    throughCur.IsClosed = false;
                    throughCur.CurvePara = currentEta;
                    throughCur.PointInfo = largePoints;
                    resultList.Add(throughCur);
                }
            }
            else
            {

                // Otherwise the two branches are returned as separate open curves, both tagged
                // currentEta; the small one only when it was collected.
                if (largePoints.Count > 0)
                {
                    ThroughParaCurve throughCur1 = new ThroughParaCurve();
                    throughCur1.IsClosed = false;
                    throughCur1.CurvePara = currentEta;
                    throughCur1.PointInfo = largePoints;
                    resultList.Add(throughCur1);
                }
                if (!isSmallConstent && smallPoints.Count > 0)
                {
                    ThroughParaCurve throughCur2 = new ThroughParaCurve();
                    throughCur2.IsClosed = false;
                    throughCur2.CurvePara = currentEta;
                    throughCur2.PointInfo = smallPoints;
                    resultList.Add(throughCur2);
                }
            }
            return resultList;
        }
        /// <summary>
        /// 获取相似计算的曲线QH
        /// </summary>
        /// <param name="curveGroupExpress"></param>
        /// <param name="maxValueD2"></param>
        /// <param name="currentValueD2"></param>
        /// <param name="theSimularHelper"></param>
        /// <returns></returns>
        private static CurveExpress GetSimuCurveQH(MelvetiaCurveGroupExpress curveGroupExpress, SubSimuCurveParaGrpList allSimuCurves, double maxValueD2, double currentValueD2, SimuBaseCalculater theSimularHelper)
        {
            // Without pre-computed groups, the model QH curve is scaled from maxValueD2 to the
            // requested value.
            if (allSimuCurves == null || allSimuCurves.Count() == 0)
            {
                return theSimularHelper.GetSimuPointQH(curveGroupExpress.CurveExpressQH, maxValueD2, currentValueD2, 12);
            }
            // Groups are visited in ascending CurvePara. A group within 1.0 of the request is
            // returned as is; otherwise the first group above it is scaled from its own value.
            // Example: groups 320, 360, 400 and a request of 350 scale the 360 group, while 359.5
            // returns it directly. If no group lies above, the model group is scaled.
            var cur_curves_grps = allSimuCurves.OrderBy(x => x.CurvePara);
            foreach (var cur_curves_grp in cur_curves_grps)
            {
                if (Math.Abs(currentValueD2 - cur_curves_grp.CurvePara) < 1.0)
                {
                    return cur_curves_grp.CurveExpressQH;
                }
                else if (cur_curves_grp.CurvePara > currentValueD2)
                {
                    return theSimularHelper.GetSimuPointQH(cur_curves_grp.CurveExpressQH, cur_curves_grp.CurvePara, currentValueD2, 12);
                }
            }
            return theSimularHelper.GetSimuPointQH(curveGroupExpress.CurveExpressQH, maxValueD2, currentValueD2, 12);
        }
        /// <summary>
        /// 计算最佳效率点
        /// </summary>
        /// <param name="curveGroupMin">边界曲线组</param>
        /// <param name="curveGroupMax">边界曲线组</param>
        /// <param name="smallPoints">小范围点集</param>
        /// <param name="largePoints">大范围点集</param>
        /// <param name="currentEta">当前等效率曲线位置</param>
        /// <returns>曲线</returns>
        public static ThroughParaCurve CalcEqualParaCurveE2(Boundary boundary, MelvetiaCurveGroupExpress curveGroupMax, MelvetiaCurveGroupExpress curveGroupMin, FeatPointList largeCurve, double largeValue, FeatPointList smallCurve, double smallValue, double currentEta)
        {
            // If the larger value is not above the smaller, the interpolation fraction is
            // undefined, so null is returned.
            if (largeValue <= smallValue)
            {
                return null;
            }
            #region 特例,简单点处理
            // At or beyond either end, the matching curve's points are returned directly under the
            // requested value, without interpolation.
            if (currentEta >= largeValue)
            {
                return new ThroughParaCurve()
                {
                    IsClosed = false,
                    CurvePara = currentEta,
                    DispTension = 0.5f,
                    PointInfo = largeCurve,
                };
            }
            if (currentEta <= smallValue)
            {
                return new ThroughParaCurve()
                {
                    IsClosed = false,
                    CurvePara = currentEta,
                    DispTension = 0.5f,
                    PointInfo = smallCurve,
                };
            }
            #endregion
            // Without a boundary, the box spanning both curves' points is used.
            if (boundary == null)
            {
                boundary = new Boundary();
                boundary.MinX = Math.Min(largeCurve.Select(p => p.X).Min(), smallCurve.Select(p => p.X).Min());
                boundary.MaxX = Math.Max(largeCurve.Select(p => p.X).Max(), smallCurve.Select(p => p.X).Max());
                boundary.MinY = Math.Min(largeCurve.Select(p => p.Y).Min(), smallCurve.Select(p => p.Y).Min());
                boundary.MaxY = Math.Max(largeCurve.Select(p => p.Y).Max(), smallCurve.Select(p => p.Y).Max());
            }
            //如果比例尺不同,坐标范围会变,这里把坐标是为统一
            double scaleX = 0;
            // Both axes are mapped to a 0–100 span before interpolating, so lengths along a curve
            // do not depend on the units of X or Y; result points are mapped back afterward.
            // Example: MinX 0 and MaxX 400 give scaleX 0.25, so X 200 becomes 50. A zero-width
            // span uses 100 divided by the maximum instead.
            if (boundary.MinX == boundary.MaxX)
            {
                scaleX = 100 / boundary.MaxX;
            }
            else
            {
                scaleX = 100 / (boundary.MaxX - boundary.MinX);
            }

            double scaleY = 0;
            if (boundary.MinY == boundary.MaxY)
            {
                scaleY = 100 / boundary.MaxY;
            }
            else
            {
                scaleY = 100 / (boundary.MaxY - boundary.MinY);
            }

            // With a one-point larger curve, nine points at j/8 of the smaller curve's total
            // length each move toward that point by t = (currentEta − smallValue) / (largeValue −
            // smallValue). Example: values 80 and 84 with currentEta 81 give t 0.25, so scaled
            // point (20, 60) and target (40, 80) yield (25, 65).
            if (largeCurve.Count == 1)
            {
                var yMaxLarge = largeCurve.GetPointOfMaxY();
                var point1 = new FeatPoint
                {
                    X = (yMaxLarge.X - boundary.MinX) * scaleX,
                    Y = (yMaxLarge.Y - boundary.MinY) * scaleY
                };
                var apexPoints2 = BezierCurveHelper.GetApexPoints(smallCurve, 5);
                var smallPDatas = new FeatPointList();
                foreach (var pt in apexPoints2)
                {
                    smallPDatas.Add(new FeatPoint
                    {
                        X = (pt.X - boundary.MinX) * scaleX,
                        Y = (pt.Y - boundary.MinY) * scaleY
                    });
                }
                var smallTotalLength = smallPDatas.TotalLength();
                var pointsList = new FeatPointList();
                int n = 8, j = 0;
                for (j = 0; j <= n; j++)
                {
                    var small_x = smallPDatas.GetPosiByLength(j * smallTotalLength / n);
                    var x = small_x.X + (currentEta - smallValue) * (point1.X - small_x.X) / (largeValue - smallValue);
                    var y = small_x.Y + (currentEta - smallValue) * (point1.Y - small_x.Y) / (largeValue - smallValue);
                    pointsList.Add(new FeatPoint { X = x / scaleX + boundary.MinX, Y = y / scaleY + boundary.MinY });
                }
                return new ThroughParaCurve()
                {
                    IsClosed = false,
                    CurvePara = currentEta,
                    DispTension = 0.5f,
                    PointInfo = pointsList,
                };
            }
            //HY/HE效率曲线短处
            var isSameC = IsShapeC(smallCurve);
            // The smaller curve turns back in X, so it is put in left-to-right order. Reverse is
            // called on the passed list itself, so the caller's point list keeps that order
            // afterward.
            if (isSameC)
            {
                if (smallCurve.First().X > smallCurve.Last().X)
                {
                    smallCurve.Reverse();
                }
                // With a two- or three-point larger curve, its highest and lowest points span a
                // target segment. Each smaller-curve sample maps to the spot on that segment at
                // the same relative height p1 within the smaller curve's Y span (0 at its lowest,
                // 1 at its highest), then moves toward it by t. Example: a sample at the smaller
                // curve's lowest Y targets the larger curve's lowest point.
                if (largeCurve.Count == 3 || largeCurve.Count == 2)
                {
                    var yMaxLarge = largeCurve.GetPointOfMaxY();
                    var yMinLarge = largeCurve.GetPointOfMinY();
                    var point1 = new FeatPoint
                    {
                        X = (yMaxLarge.X - boundary.MinX) * scaleX,
                        Y = (yMaxLarge.Y - boundary.MinY) * scaleY
                    };
                    var point2 = new FeatPoint
                    {
                        X = (yMinLarge.X - boundary.MinX) * scaleX,
                        Y = (yMinLarge.Y - boundary.MinY) * scaleY
                    };
                    var apexPoints2 = BezierCurveHelper.GetApexPoints(smallCurve, 5);
                    var smallPDatas = new FeatPointList();
                    foreach (var pt in apexPoints2)
                    {
                        smallPDatas.Add(new FeatPoint
                        {
                            X = (pt.X - boundary.MinX) * scaleX,
                            Y = (pt.Y - boundary.MinY) * scaleY
                        });
                    }
                    var yMaxSmall = smallPDatas.GetPointOfMaxY();
                    var yMinSmall = smallPDatas.GetPointOfMinY();
                    var smallTotalLength = smallPDatas.TotalLength();
                    var pointsList = new FeatPointList();
                    int n = 8, j = 0;
                    for (j = 0; j <= n; j++)
                    {
                        var small_x = smallPDatas.GetPosiByLength(j * smallTotalLength / n);
                        var p1 = (small_x.Y - yMinSmall.Y) / (yMaxSmall.Y - yMinSmall.Y);
                        var aa = p1 * (point1.X - point2.X) + point2.X;
                        var bb = p1 * (point1.Y - point2.Y) + point2.Y;
                        var x = small_x.X + (currentEta - smallValue) * (aa - small_x.X) / (largeValue - smallValue);
                        var y = small_x.Y + (currentEta - smallValue) * (bb - small_x.Y) / (largeValue - smallValue);
                        pointsList.Add(new FeatPoint { X = x / scaleX + boundary.MinX, Y = y / scaleY + boundary.MinY });
                    }
                    return new ThroughParaCurve()
                    {
                        IsClosed = false,
                        CurvePara = currentEta,
                        DispTension = 0.5f,
                        PointInfo = pointsList,
                    };
                }
                // For a longer larger curve, both curves are sampled, scaled and paired at equal
                // fractions of their own total length (jj/8), each pair blended by t.
                var apexPointsLargeArray = BezierCurveHelper.GetApexPoints(largeCurve, 5);
                var largeArray = new FeatPointList();
                foreach (var pt in apexPointsLargeArray)
                {
                    largeArray.Add(new FeatPoint
                    {
                        X = (pt.X - boundary.MinX) * scaleX,
                        Y = (pt.Y - boundary.MinY) * scaleY
                    });
                }

                var largeArrayTotalLength = largeArray.TotalLength();
                var apexPointssmallLargeArray = BezierCurveHelper.GetApexPoints(smallCurve, 5);
                var smallArray = new FeatPointList();
                foreach (var pt in apexPointssmallLargeArray)
                {
                    smallArray.Add(new FeatPoint
                    {
                        X = (pt.X - boundary.MinX) * scaleX,
                        Y = (pt.Y - boundary.MinY) * scaleY
                    });
                }
                var smallArrayTotalLength = smallArray.TotalLength();
                var newLargeArray = new FeatPointList();
                int nn = 8, jj = 0;
                for (jj = 0; jj <= nn; jj++)
                {
                    var large_x = largeArray.GetPosiByLength(jj * largeArrayTotalLength / nn);
                    var small_x = smallArray.GetPosiByLength(jj * smallArrayTotalLength / nn);
                    var x = small_x.X + (currentEta - smallValue) * (large_x.X - small_x.X) / (largeValue - smallValue);
                    var y = small_x.Y + (currentEta - smallValue) * (large_x.Y - small_x.Y) / (largeValue - smallValue);
                    newLargeArray.Add(new FeatPoint { X = x / scaleX + boundary.MinX, Y = y / scaleY + boundary.MinY });
                }
                return new ThroughParaCurve()
                {
                    IsClosed = false,
                    CurvePara = currentEta,
                    DispTension = 0.5f,
                    PointInfo = newLargeArray,
                };
            }

            // The smaller curve does not turn back in X, so it is ordered from high Y to low Y,
            // again by reversing the passed list itself.
            if (smallCurve.First().Y < smallCurve.Last().Y)
            {
                smallCurve.Reverse();
            }

            // Same relative-height matching onto the larger curve's highest-to-lowest segment as
            // in the branch above.
            if (largeCurve.Count == 3 || largeCurve.Count == 2)
            {
                var yMaxLarge = largeCurve.GetPointOfMaxY();
                var yMinLarge = largeCurve.GetPointOfMinY();
                var point1 = new FeatPoint
                {
                    X = (yMaxLarge.X - boundary.MinX) * scaleX,
                    Y = (yMaxLarge.Y - boundary.MinY) * scaleY
                };
                var point2 = new FeatPoint
                {
                    X = (yMinLarge.X - boundary.MinX) * scaleX,
                    Y = (yMinLarge.Y - boundary.MinY) * scaleY
                };
                var apexPoints555 = BezierCurveHelper.GetApexPoints(smallCurve, 5);
                var smallPDatas = new FeatPointList();
                foreach (var pt in apexPoints555)
                {
                    smallPDatas.Add(new FeatPoint
                    {
                        X = (pt.X - boundary.MinX) * scaleX,
                        Y = (pt.Y - boundary.MinY) * scaleY
                    });
                }
                var yMaxSmall = smallPDatas.GetPointOfMaxY();
                var yMinSmall = smallPDatas.GetPointOfMinY();
                var smallTotalLength = smallPDatas.TotalLength();
                var pointsList = new FeatPointList();
                int n = 8, j = 0;
                for (j = 0; j <= n; j++)
                {
                    var small_x = smallPDatas.GetPosiByLength(j * smallTotalLength / n);
                    var p1 = (small_x.Y - yMinSmall.Y) / (yMaxSmall.Y - yMinSmall.Y);
                    var aa = p1 * (point1.X - point2.X) + point2.X;
                    var bb = p1 * (point1.Y - point2.Y) + point2.Y;
                    var x = small_x.X + (currentEta - smallValue) * (aa - small_x.X) / (largeValue - smallValue);
                    var y = small_x.Y + (currentEta - smallValue) * (bb - small_x.Y) / (largeValue - smallValue);
                    pointsList.Add(new FeatPoint { X = x / scaleX + boundary.MinX, Y = y / scaleY + boundary.MinY });
                }
                return new ThroughParaCurve()
                {
                    IsClosed = false,
                    CurvePara = currentEta,
                    DispTension = 0.5f,
                    PointInfo = pointsList,
                };
            }
            // A larger curve that turns back in X is handled only when the smaller curve starts
            // left of it; only its samples from the first to the lowest-Y one are used. With a
            // lower group, that part is cut at the first sample lying below the group's QH curve.
            // Otherwise null is returned, which CalcEta skips.
            var isLargeC1 = IsShapeC(largeCurve);
            if (isLargeC1)
            {
                var apexPoints665 = BezierCurveHelper.GetApexPoints(largeCurve, 5);
                if (apexPoints665.First().X > apexPoints665.Last().X)
                {
                    apexPoints665.Reverse();
                }
                var apexPointssmallLargeArray1 = BezierCurveHelper.GetApexPoints(smallCurve, 5);
                var smallArray1 = new FeatPointList();
                foreach (var pt in apexPointssmallLargeArray1)
                {
                    smallArray1.Add(new FeatPoint { X = (pt.X - boundary.MinX) * scaleX, Y = (pt.Y - boundary.MinY) * scaleY });
                }

                var smallArrayTotalLength = smallArray1.TotalLength();
                if (smallCurve.First().X < largeCurve.First().X)
                {
                    var largeArray1 = new FeatPointList();
                    var ss = apexPoints665.GetPointIndexOfMinY();
                    int ii = 0;
                    if (curveGroupMin != null)
                    {
                        for (ii = 0; ii <= ss; ii++)
                        {
                            var pt1 = apexPoints665[ii];
                            var minY = FitCurveHelper.GetFitPointY(curveGroupMin.CurveExpressQH, pt1.X);
                            if (!(minY <= pt1.Y))
                            {
                                break;
                            }
                            largeArray1.Add(new FeatPoint { X = (pt1.X - boundary.MinX) * scaleX, Y = (pt1.Y - boundary.MinY) * scaleY });
                        }
                    }
                    else
                    {
                        for (ii = 0; ii <= ss; ii++)
                        {
                            var pt1 = apexPoints665[ii];
                            largeArray1.Add(new FeatPoint { X = (pt1.X - boundary.MinX) * scaleX, Y = (pt1.Y - boundary.MinY) * scaleY });
                        }
                    }
                    var largeArrayTotalLength = largeArray1.TotalLength();
                    var newLargeArray = new FeatPointList();
                    int nn = 8, jj = 0;
                    for (jj = 0; jj <= nn; jj++)
                    {
                        var large_x = largeArray1.GetPosiByLength(jj * largeArrayTotalLength / nn);
                        var small_x = smallArray1.GetPosiByLength(jj * smallArrayTotalLength / nn);
                        var x = small_x.X + (currentEta - smallValue) * (large_x.X - small_x.X) / (largeValue - smallValue);
                        var y = small_x.Y + (currentEta - smallValue) * (large_x.Y - small_x.Y) / (largeValue - smallValue);
                        newLargeArray.Add(new FeatPoint { X = x / scaleX + boundary.MinX, Y = y / scaleY + boundary.MinY });
                    }
                    return new ThroughParaCurve()
                    {
                        IsClosed = false,
                        CurvePara = currentEta,
                        DispTension = 0.5f,
                        PointInfo = newLargeArray,
                    };
                }
                return null;
            }
            // General case: both curves are sampled, ordered from high Y to low Y, scaled, and
            // blended pairwise at equal length fractions.
            var apexPointssmallLargeArray44 = BezierCurveHelper.GetApexPoints(largeCurve, 5);
            if (apexPointssmallLargeArray44.First().Y < apexPointssmallLargeArray44.Last().Y)
            {
                apexPointssmallLargeArray44.Reverse();
            }
            var largeArray44 = new FeatPointList();

            foreach (var pt44 in apexPointssmallLargeArray44)
            {
                {
                    largeArray44.Add(new FeatPoint { X = (pt44.X - boundary.MinX) * scaleX, Y = (pt44.Y - boundary.MinY) * scaleY });
                }
            }
            var largeArrayTotalLength44 = largeArray44.TotalLength();
            var apexPointssmallLargeArray55 = BezierCurveHelper.GetApexPoints(smallCurve, 5);
            if (apexPointssmallLargeArray55.First().Y < apexPointssmallLargeArray55.Last().Y)
            {
                apexPointssmallLargeArray55.Reverse();
            }
            var smallArray55 = new FeatPointList();
            foreach (var pt in apexPointssmallLargeArray55)
            {
                smallArray55.Add(new FeatPoint { X = (pt.X - boundary.MinX) * scaleX, Y = (pt.Y - boundary.MinY) * scaleY });
            }
            var smallArrayTotalLength55 = smallArray55.TotalLength();
            var newLargeArray66 = new FeatPointList();
            int nn66 = 8, jj66 = 0;
            for (jj66 = 0; jj66 <= nn66; jj66++)
            {
                var large_x = largeArray44.GetPosiByLength(jj66 * largeArrayTotalLength44 / nn66);
                var small_x = smallArray55.GetPosiByLength(jj66 * smallArrayTotalLength55 / nn66);
                var x = small_x.X + (currentEta - smallValue) * (large_x.X - small_x.X) / (largeValue - smallValue);
                var y = small_x.Y + (currentEta - smallValue) * (large_x.Y - small_x.Y) / (largeValue - smallValue);
                newLargeArray66.Add(new FeatPoint { X = x / scaleX + boundary.MinX, Y = y / scaleY + boundary.MinY });
            }
            return new ThroughParaCurve()
            {
                IsClosed = false,
                CurvePara = currentEta,
                DispTension = 0.5f,
                PointInfo = newLargeArray66,
            };
        }
        /// <summary>
        /// 切分效率曲线形状
        /// </summary>
        /// <param name="curveInfoQE"></param>
        /// <param name="largeHcurve"></param>
        /// <param name="middleHcurve"></param>
        /// <param name="smallHcurve"></param>
        /// <returns></returns>
        public static bool DevideCurveShape(CombineCurveList curveInfoQE, out CombineCurveList largeHcurve, out CombineCurveList middleHcurve, out CombineCurveList smallHcurve)
        {
            // The three outputs stay null whenever the method returns false. largeHcurve or
            // smallHcurve is also null when it would be empty.
            largeHcurve = middleHcurve = smallHcurve = null;
            if (curveInfoQE == null || curveInfoQE.Count == 0)
            {
                return false;
            }

            CombineCurveList middleHcurves = new CombineCurveList();
            CombineCurveList otherCurves = new CombineCurveList();
            // Curves are visited in ascending CurvePara; those with fewer than three points are
            // skipped until the first curve that turns back in X is found.
            var curveInfoQE_order = from w in curveInfoQE orderby w.CurvePara select w;
            for (int i = 0; i < curveInfoQE_order.Count(); i++)
            {
                var curve = curveInfoQE_order.ElementAt(i);
                if (curve.PointInfo == null || curve.PointInfo.Count < 3)
                {
                    continue;
                }
                // That first turning curve and every curve after it in this order, whatever its
                // shape or point count, form middleHcurve; earlier usable curves are split further
                // below.
                if (IsShapeC(curve.PointInfo))
                {
                    //从当前位置开始往后的曲线为中高效等效率曲线
                    for (int j = i; j < curveInfoQE_order.Count(); j++)
                    {
                        middleHcurves.Add(curveInfoQE_order.ElementAt(j));
                    }
                    break;
                }
                else
                {
                    otherCurves.Add(curve);
                }
            }
            double avg = 0;
            if (middleHcurves.Count > 0)
            {
                middleHcurves.Sort(new ThroughParaCurve.Comparer());
                middleHcurve = middleHcurves;
                // If every usable curve went to the middle group, the method succeeds with only
                // middleHcurve set.
                if (otherCurves.Count == 0)
                {
                    return true;
                }
                //左边显示曲线的中间部分
                var points = middleHcurve.Last().PointInfo;
                // The split level avg is the mean Y of the last curve in middleHcurve after
                // sorting.
                for (int j = 0; j < points.Count; j++)
                {
                    avg += points[j].Y;
                }
                avg = avg / points.Count;
            }
            else
            {
                // With no turning curve and no other usable curve, there is nothing to split.
                if (otherCurves.Count == 0)
                {
                    return false;
                }
                //到这里说明没有C形等效率曲线,需要找出效率最高那条曲线再判断其它曲线是否为小效率曲线
                var max_eta = curveInfoQE.Select(x => x.CurvePara).Max();
                // Without turning curves, the split level is the average, over every input curve
                // sharing the highest CurvePara, of each curve's mean Y; this includes curves
                // skipped above. Example: two such curves with mean Ys 40 and 50 give a level of
                // 45.
                var max_curves = curveInfoQE.Where(x => x.CurvePara == max_eta).ToList();
                avg = 0;
                foreach (var curve in max_curves)
                {
                    double curAvg = 0;
                    for (int j = 0; j < curve.PointInfo.Count; j++)
                    {
                        curAvg += curve.PointInfo[j].Y;
                    }
                    avg += (curAvg / curve.PointInfo.Count);
                }
                avg /= max_curves.Count;
            }
            //开始进行分割
            //这里以最高效率曲线的平均值作为基准
            largeHcurve = new CombineCurveList();
            smallHcurve = new CombineCurveList();
            // Each remaining curve goes to largeHcurve when its mean Y is above the level,
            // otherwise (including equal) to smallHcurve.
            foreach (var curve in otherCurves)
            {
                double avgY = 0;
                for (int j = 0; j < curve.PointInfo.Count; j++)
                {
                    avgY += curve.PointInfo[j].Y;
                }
                avgY /= curve.PointInfo.Count;
                if (avgY > avg)
                {
                    largeHcurve.Add(curve);
                }
                else
                {
                    smallHcurve.Add(curve);
                }
            }
            if (largeHcurve.Count > 0)
            {
                largeHcurve.Sort(new ThroughParaCurve.Comparer());
            }
            else
            {
                largeHcurve = null;
            }
            if (smallHcurve.Count > 0)
            {
                smallHcurve.Sort(new ThroughParaCurve.Comparer());
            }
            else
            {
                smallHcurve = null;
            }
            return true;
        }
        /// <summary>
        /// 将等效率曲线C形修整操作
        /// </summary>
        /// <param name="curve"></param>
        public static void StandardCurve(ref CombineCurve curve)
        {
            // The whole adjustment is done by CombineCurve.Standard4EqualCurveE.
            CombineCurve.Standard4EqualCurveE(ref curve);
        }
        /// <summary>
        /// 将等效率曲线C形修整操作
        /// </summary>
        /// <param name="curves"></param>
        public static void StandardCurve(ref CombineCurveList curves)
        {
            // Null or empty lists are left as they are. Otherwise each curve is standardized in
            // turn and the list is then re-sorted with CombineCurve.Comparer.
            if (curves == null || curves.Count() == 0)
            {
                return;
            }
            for (int i = 0; i < curves.Count; i++)
            {
                CombineCurve curve = curves[i];
                StandardCurve(ref curve);
            }
            curves.Sort(new CombineCurve.Comparer());
        }
        /// <summary>
        /// 判断坐标点是否为形似" C "形
        /// I:坐标集
        /// </summary>
        /// <param name="curve"></param>
        /// <returns></returns>
        public static bool IsShapeC(List<FeatPoint> points)
        {
            // Two or fewer points never count as C-shaped.
            if (points == null || points.Count() <= 2)
            {
                return false;
            }
            // Three points are C-shaped when the middle X lies strictly left of both ends or
            // strictly right of both, so the path turns back in X. Example: (10, 0), (5, 5), (10,
            // 10) is C-shaped; (0, 0), (5, 5), (10, 10) is not.
            if (points.Count() == 3)
            {
                if (points[1].X < points[0].X && points[1].X < points[2].X)
                {
                    return true;
                }
                if (points[1].X > points[0].X && points[1].X > points[2].X)
                {
                    return true;
                }
                return false;
            }
            // Longer lists: open Bezier segments are built through the points and cut by 20 evenly
            // spaced vertical lines from the smallest to the largest X. A line with more than one
            // intersection marks an X where the curve overlaps itself, and at least three such
            // lines make it C-shaped. Example: X from 0 to 95 gives lines at 0, 5, …, 95.
            var curves = BezierCurveHelper.CreateOpenCurves(points.ToArray());
            var xs = points.Select(x => x.X);
            var xmax = xs.Max(); var xmin = xs.Min();
            int n = 20; double stepLength = (xmax - xmin) / (n - 1);
            int cnt = 0;
            for (int i = 0; i < n; i++)
            {
                double x = xmin + stepLength * i;
                var crssPts = BezierCurveHelper.GetSectPointsByX(curves, x);
                if (crssPts != null && crssPts.Count() > 1)
                {
                    cnt++;
                }
            }
            if (cnt >= 3)
            {
                return true;
            }
            return false;
        }
    }
}
