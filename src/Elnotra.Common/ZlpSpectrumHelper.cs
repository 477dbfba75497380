/*
 * Finds, for an operating point in flow–head (Q–H) space, which sample curve or blended curve it
 * lies on, and interpolates an efficiency value for it from a set of equal-efficiency contours.
 * The setters store the sample curves and contours. They then recompute the state shared by every
 * calculation: the bounding box, a reference middle point, and the split of the contours into
 * up-shaped, C-shaped and down-shaped lists. SetDesignPoint first picks a placement angle and work
 * curve, then calls CalculatePointEta. That method tries, in order, "on a contour", "inside a C
 * contour", and then a region code from CalcPointPosi4Eta. Most geometric tests run in a chart
 * space that scales the bounding box onto the chart width and height, so both kinds of data must
 * be set before any calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnotra.Model;

namespace Elnotra.Common
{
    /// <summary>
    /// Every calculation reads the fields set by the setters, so results depend on which setters
    /// have run and in what order.
    /// </summary>
    public class ZlpSpectrumHelper
    {
        ///<summary>
        /// 第一判据：Q/Qmax的比等于这个值时，表示达到最大流量点，防止采样浪费
        ///</summary>
        public double SampleThresholdRatioQ = 0.00001;

        ///<summary>
        /// 第二判据：H(Q)/H定义为二者比的绝对值大于这个值时，表示达到最大比速点，防止采样浪费
        ///</summary>
        public double SampleThresholdRatioH;
        #region private fields
        /// <summary>
        /// Target CurvePara used by CalcMiddlePoint to pick the rated sample curve, matched within
        /// 0.1. It stays 0 until SetRatedDegree is called.
        /// </summary>
        private int _ratedDegree;
        /// <summary>
        /// Owned clone of the sample curves, each resampled to 30 points. Several methods walk it
        /// in list order and assume neighbouring entries bracket each other.
        /// </summary>
        private CombineCurveList _curveInfoQH;
        /// <summary>
        /// Bounding box of every Q–H sample point and every equal-efficiency point. It is null
        /// while fewer than two sample curves are set; the chart transforms and the range checks
        /// all read it.
        /// </summary>
        private Boundary _qhCurveBoundary;
        /// <summary>
        /// Speed passed to the most recent SetDesignPoint call.
        /// </summary>
        private double _wrkSpeed;
        /// <summary>
        /// Reference centre in data units. Radial offsets start from it, and several branches use
        /// its Y to decide between the upper and lower halves. It stays null if no branch of
        /// CalcMiddlePoint can set it.
        /// </summary>
        private FeatPoint _middlePt;
        /// <summary>
        /// Optional rated point. It is the fallback middle point and supplies the target efficiency
        /// in CalcEta_InMaxCSharp.
        /// </summary>
        private RatedParas _ratedParas;
        private eZlpCurveJudgeMethod _curveJudgeMethod;
        private eZlpCurveSelectMethod _curveSelectMethod;
        /// <summary>
        /// Equal-efficiency contours, kept as the caller passed them. CalcMiddlePoint treats the
        /// last entry (and the one before it) as the reference contours.
        /// </summary>
        private CombineCurveList _equalCurveE;
        /// <summary>
        /// Contours sorted into three shape groups by EqualParaCurveEListHelper.DevideCurveShape.
        /// The eta methods read the end entries of each list as the innermost or outermost curves.
        /// </summary>
        private CombineCurveList _upEtaCurves;
        private CombineCurveList _cEtaCurves;
        private CombineCurveList _downEtaCurves;
        /// <summary>
        /// End entries of the up and down lists: the "max" fields hold each list's Last(), the
        /// "min" fields its First(). Together they bound the regions used by CalcPointPosi4Eta.
        /// </summary>
        private CombineCurve _maxEtaUpParaCurve;
        private CombineCurve _minEtaUpParaCurve;
        private CombineCurve _maxEtaDownParaCurve;
        private CombineCurve _minEtaDownParaCurve;
        /// <summary>
        /// Chart size in the same units as the distance thresholds used later (for example
        /// height/150 and width/200). Both default to 100.
        /// </summary>
        private double _chartWidth = 100f;
        private double _chartHeight = 100f;
        #endregion

        #region public 

        #region ctor
        /// <summary>
        /// Leaves every field unset. SetBindingData, or both SetEqualCurveE and SetCurveInfoQH,
        /// must run before any calculation, because the boundary stays null until then.
        /// </summary>
        public ZlpSpectrumHelper()
        {

        }

        /// <param name="curveInfoQH">流量与扬程的曲线关系簇</param>
        /// <param name="equalCurveE">同效率曲线集</param>
        public ZlpSpectrumHelper(CombineCurveList curveInfoQH, CombineCurveList equalCurveE)
        {
            // Runs the same setter chain as SetBindingData, so the boundary and middle point are
            // ready once construction finishes.
            SetBindingData(curveInfoQH, equalCurveE);
        }

        /// <param name="width">wpf chart控件宽度</param>
        /// <param name="height">wpf chart控件高度</param>
        public ZlpSpectrumHelper(double width, double height)
        {
            // Sizes under 20 are ignored and the 100 × 100 default stays; the same rule applies in
            // SetChartControlSize.
            if (width < 20 || height < 20)
            {
                return;
            }
            _chartWidth = width;
            _chartHeight = height;
        }
        #endregion

        #region properties

        /// <summary>
        /// 样本数量，也叫样本的引数，通过样本数量，可以计算整数阶数
        /// </summary>
        public int RatedDegree { get { return _ratedDegree; } }

        #endregion

        #region methods

        #region 并联多项式样本曲线 操作
        /// <summary>
        /// 新建一遍CombineCurveList，来避免外部数据影响
        /// </summary>
        public CombineCurveList CurveInfoQH { get { return _curveInfoQH; } }

        /// <summary>
        /// 设置选择方式，控制工况点是通过哪种方式进行选择曲线
        /// </summary>
        public void SetSelectPara(eZlpCurveJudgeMethod method)
        {
            // Read only by SetDesignPoint when choosing the work curve, so it takes effect on the
            // next call.
            _curveJudgeMethod = method;
        }

        /// <summary>
        /// 设置选择方式，控制工况点是通过哪种方式进行选择曲线
        /// </summary>
        public void SetSelectPara(eZlpCurveSelectMethod method)
        {
            // When set to 使用工况点交叉方式确定所在曲线 and a CrossPoint is supplied, SetDesignPoint picks the
            // curve whose cross point lies nearest the design point.
            _curveSelectMethod = method;
        }

        /// <summary>
        /// 设置样本曲线的阶数
        /// </summary>
        public void SetRatedDegree(int degree)
        {
            // Does not recompute the middle point. The new degree is used only the next time
            // SetEqualCurveE, SetCurveInfoQH or SetRatedParas runs, so call this before setting
            // data.
            _ratedDegree = degree;
        }

        /// <summary>
        /// 设置参与计算的数据
        /// </summary>
        public void SetBindingData(CombineCurveList curveInfoQH, CombineCurveList equalCurveE)
        {
            // Contours are set first and sample curves second. The middle point and boundary are
            // computed by both calls, and the second call is the one that sees both data sets.
            SetEqualCurveE(equalCurveE);
            SetCurveInfoQH(curveInfoQH);
        }

        /// <summary>
        /// 同效率曲线
        /// </summary>
        public CombineCurveList EqualCurveE { get { return _equalCurveE; } }

        /// <summary>
        /// 设置同效率曲线集
        /// </summary>
        public void SetEqualCurveE(CombineCurveList equalCurveE)
        {
            // Unlike the sample curves, the contour list is stored without cloning.
            _equalCurveE = equalCurveE;
            // While no sample curves are set, CalcMiddlePoint can only fall back to the rated
            // point, so the middle point is final only after SetCurveInfoQH has run too.
            CalcMiddlePoint();
            CalcBoundaryPara();

            // DevideCurveShape assigns all three list fields through its out parameters even when
            // it returns false. On failure, though, the four max/min curve fields keep the values
            // from the previous call.
            if (!EqualParaCurveEListHelper.DevideCurveShape(_equalCurveE, out _upEtaCurves, out _cEtaCurves, out _downEtaCurves))
            {
                return;
            }
            if (_upEtaCurves != null && _upEtaCurves.Count > 0)
            {
                // In each list, Last() is taken as the max curve and First() as the min curve; a
                // list with one contour supplies the same curve for both.
                _maxEtaUpParaCurve = _upEtaCurves.Last();
                _minEtaUpParaCurve = _upEtaCurves.First();
            }
            if (_downEtaCurves != null && _downEtaCurves.Count > 0)
            {
                _maxEtaDownParaCurve = _downEtaCurves.Last();
                _minEtaDownParaCurve = _downEtaCurves.First();
            }

        }

        /// <summary>
        /// Returns a region code for a data-unit point. -1 means above the box and -3 below it. 11
        /// means on or beyond the min up curve and 13 beyond the min down curve. 1 means above the
        /// max up curve, 3 below the max down curve, and 2 anything left. The checks run in that
        /// order and the first match wins.
        /// </summary>
        private int CalcPointPosi4Eta(FeatPoint ptStdUnit)
        {
            // The vertical bounds are tested first, so a point above the box returns -1 even when
            // it also lies beyond a contour.
            if (ptStdUnit.Y > _qhCurveBoundary.MaxY)
            {
                return -1;
            }
            if (ptStdUnit.Y < _qhCurveBoundary.MinY)
            {
                return -3;
            }
            if (_minEtaUpParaCurve != null && _minEtaUpParaCurve.PointInfo != null)
            {
                // Sorted by X so the curve's two ends can be found. Outside its X span the min up
                // curve is extended flat at its end Y. For example, with ends at X 10 (Y 40) and X
                // 90 (Y 35), a point at X 5 and Y 41 returns 11.
                IOrderedEnumerable<FeatPoint> sortPoints = _minEtaUpParaCurve.PointInfo.OrderBy(x => x.X);
                if (ptStdUnit.X <= sortPoints.First().X)
                {
                    if (ptStdUnit.Y >= sortPoints.First().Y)
                    {
                        return 11;
                    }
                }
                else if (ptStdUnit.X >= sortPoints.Last().X)
                {
                    if (ptStdUnit.Y >= sortPoints.Last().Y)
                    {
                        return 11;
                    }
                }
                else
                {
                    // Within the span the fitted Y is used, and a point exactly on the curve does
                    // not count as beyond it here. At the ends, ">=" does count equal Y.
                    double returnY = FitCurveHelper.GetFitPointY(_minEtaUpParaCurve.PointInfo, ptStdUnit.X);
                    if (ptStdUnit.Y > returnY)
                    {
                        return 11;
                    }
                }
            }

            // Mirror of the up test: it checks for a point under the min down curve, extended flat
            // at both ends.
            if (_minEtaDownParaCurve != null)
            {
                IOrderedEnumerable<FeatPoint> sortPoints = _minEtaDownParaCurve.PointInfo.OrderBy(x => x.X);
                if (ptStdUnit.X <= sortPoints.First().X)
                {
                    if (ptStdUnit.Y <= sortPoints.First().Y)
                    {
                        return 13;
                    }
                }
                else if (ptStdUnit.X >= sortPoints.Last().X)
                {
                    if (ptStdUnit.Y <= sortPoints.Last().Y)
                    {
                        return 13;
                    }
                }
                else
                {
                    double returnY = FitCurveHelper.GetFitPointY(_minEtaDownParaCurve.PointInfo, ptStdUnit.X);
                    if (ptStdUnit.Y < returnY)
                    {
                        return 13;
                    }
                }
            }

            // The max curves are evaluated by their fit at any X, with no flat extension at the
            // ends.
            if (_maxEtaUpParaCurve != null)
            {
                double returnY = FitCurveHelper.GetFitPointY(_maxEtaUpParaCurve.PointInfo, ptStdUnit.X);
                if (ptStdUnit.Y > returnY)
                {
                    return 1;
                }
            }

            if (_maxEtaDownParaCurve != null)
            {
                double returnY = FitCurveHelper.GetFitPointY(_maxEtaDownParaCurve.PointInfo, ptStdUnit.X);
                if (ptStdUnit.Y < returnY)
                {
                    return 3;
                }
            }

            // Reached when the point is neither beyond a min curve nor outside a max curve.
            return 2;
        }


        /// <summary>
        /// 设置参与计算的样本曲线集
        /// </summary>
        public void SetCurveInfoQH(CombineCurveList curveInfoQH)
        {
            // Resampling runs on the clone, so the stored curves always have 30 points however
            // many the caller supplied.
            _curveInfoQH = curveInfoQH.Clone();
            for (int i = 0; i < _curveInfoQH.Count; i++)
            {
                _curveInfoQH[i].ReClacPoint(30);
            }
            // Recomputed because both the middle point and the boundary depend on the sample
            // curves.
            CalcMiddlePoint();
            CalcBoundaryPara();

        }
        public void SetRatedParas(RatedParas ratedParas)
        {
            _ratedParas = ratedParas;
            // Only the middle point is recomputed, since the rated point does not affect the
            // boundary.
            CalcMiddlePoint();
        }
        /// <summary>
        /// 根据最小效率曲线，计算中心点
        /// </summary>
        private void CalcMiddlePoint()
        {
            // The rated point is used only when it exists; otherwise _middlePt keeps whatever it
            // held before.
            if (_equalCurveE == null || _curveInfoQH == null)
            {
                if (_ratedParas != null)
                {
                    _middlePt = new FeatPoint(_ratedParas.Q, _ratedParas.H);
                }
                return;
            }
            if (_curveInfoQH == null || _curveInfoQH.Count < 2)
            {
                if (_ratedParas != null)
                {
                    _middlePt = new FeatPoint(_ratedParas.Q, _ratedParas.H);
                }
                return;
            }

            // Matches CurvePara to the rated degree within 0.1. For example, degree 4 accepts 3.95
            // or 4.08 but not 4.2, and the first match in list order wins.
            CombineCurve ratedDegreeCurve = _curveInfoQH.Find(x => (Math.Abs(x.CurvePara - _ratedDegree) < 0.1));
            if (ratedDegreeCurve == null)
            {
                if (_ratedParas != null)
                {
                    _middlePt = new FeatPoint(_ratedParas.Q, _ratedParas.H);
                }
                return;
            }
            // With fewer than two contours, the rated curve is sampled at 20 points and cut at the
            // mid height. For example, Y from 12 to 30 gives a middle Y of 21, and the last
            // crossing X at that height becomes the centre's Q.
            if (_equalCurveE == null || _equalCurveE.Count < 2)
            {
                FeatPointList fitPts = FitCurveHelper.GetFitPoints(ratedDegreeCurve.FitCurvePara, 20);
                var ys = fitPts.Select(x => x.Y);
                double minY = ys.Min();
                double maxY = ys.Max();
                double middleY = (maxY + minY) * 0.5;
                FeatPointList interPt = FitCurveHelper.GetInterPointX(fitPts, middleY);
                if (interPt == null || interPt.Count() == 0)
                {
                    return;
                }
                _middlePt = new FeatPoint( interPt.Last().X, middleY);
            }
            else
            {
                // The last contour is the reference. A closed or C-shaped one is intersected as a
                // single Bezier bundle, open when not closed.
                CombineCurve minEta = _equalCurveE.Last();
                if (minEta.IsClosed || EqualParaCurveEListHelper.IsShapeC(minEta.PointInfo))
                {
                    BezierCurveBundle minEtabcb = new BezierCurveBundle(minEta.PointInfo, !minEta.IsClosed);
                    FeatPointList pts = null;
                    if (ratedDegreeCurve.FitCurvePara != null)
                    {
                        pts = minEtabcb.GetCrossPoint(ratedDegreeCurve.FitCurvePara);
                    }
                    else
                    {
                        // With no stored fit, a fit is built from the raw points just for this
                        // intersection; nothing is stored.
                        pts = minEtabcb.GetCrossPoint(new CurveExpress(ratedDegreeCurve.PointInfo));
                    }
                    // Exactly two crossings are needed to average into a centre. Any other count
                    // falls back to the centroid of the contour's own points.
                    if (pts != null && pts.Count()==2)
                    {
                        _middlePt = new FeatPoint
                                                {
                                                    X = pts.Select(x => x.X).Average(),
                                                    Y = pts.Select(y => y.Y).Average()
                                                };
                    }
                    else
                    {
                        _middlePt = new FeatPoint
                                                {
                                                    X = minEta.PointInfo.Select(x => x.X).Average(),
                                                    Y = minEta.PointInfo.Select(y => y.Y).Average()
                                                };
                    }
                    return;
                }
                else
                {
                    // Otherwise the last two contours are each crossed with the rated curve. For
                    // example, crossings at (40, 22) and (60, 18) give a centre of (50, 20).
                    FeatPointList pt1 = _equalCurveE[_equalCurveE.Count - 1].PointInfo;
                    FeatPointList pt2 = _equalCurveE[_equalCurveE.Count - 2].PointInfo;
                    BezierCurveBundle cbBundle1 = new BezierCurveBundle(pt1, true);
                    BezierCurveBundle cbBundle2 = new BezierCurveBundle(pt2, true);
                    if (ratedDegreeCurve.FitCurvePara == null)
                    {
                        // The created fit is assigned to the stored curve, so later calls reuse
                        // it.
                        ratedDegreeCurve.FitCurvePara = new CurveExpress(ratedDegreeCurve.PointInfo);
                    }
                    FeatPointList crossPt1 = cbBundle1.GetCrossPoint(ratedDegreeCurve.FitCurvePara);
                    FeatPointList crossPt2 = cbBundle2.GetCrossPoint(ratedDegreeCurve.FitCurvePara);
                    // Each contour must cross exactly once. Otherwise the centre becomes the mean
                    // of every point of every contour.
                    if (crossPt1 != null && crossPt1.Count() == 1 && crossPt2 != null && crossPt2.Count() == 1)
                    {
                        _middlePt = new FeatPoint
                                        {
                                            X = (crossPt1.First().X + (crossPt2.First().X)) / 2,
                                            Y = (crossPt1.First().Y + (crossPt2.First().Y)) / 2
                                        };
                    }
                    else
                    {
                        double sumX = 0;
                        double sumY = 0;
                        int num = 0;
                        foreach (CombineCurve cv in _equalCurveE)
                        {
                            num += cv.PointInfo.Count;
                            for (int i = 0; i < cv.PointInfo.Count; i++)
                            {
                                sumX += cv.PointInfo[i].X;
                                sumY += cv.PointInfo[i].Y;
                            }
                        }
                        // Averages over all contour points together, so contours with more points
                        // weigh more.
                        sumX /= num;
                        sumY /= num;
                        _middlePt = new FeatPoint(sumX, sumY);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// 设置工况点的值，以及计算
        /// </summary>
        /// <param name="designPointStdUnit">标准单位制工况点</param>
        /// <param name="wrkSpeed"></param>
        /// <param name="CrossPoint"></param>
        /// <param name="errInfo"></param>
        /// <returns></returns>
        public ZlpWorkCurveParas SetDesignPoint(FeatPoint designPointStdUnit, double wrkSpeed,
                                                       CrossPoint CrossPoint, ref string errInfo)
        {
            // A null point returns null without touching errInfo.
            if (designPointStdUnit == null)
            {
                return null;
            }
            _wrkSpeed = wrkSpeed;
            // The design point must lie inside the combined box. The box must exist here, so
            // sample curves must already be set.
            if (designPointStdUnit.X > _qhCurveBoundary.MaxX || designPointStdUnit.X < _qhCurveBoundary.MinX ||
                    designPointStdUnit.Y > _qhCurveBoundary.MaxY || designPointStdUnit.Y < _qhCurveBoundary.MinY)
            {
                errInfo = "已超出范围1";
                return null;
            }

            ZlpWorkCurveParas result_plc = new ZlpWorkCurveParas();
            FeatPointList resultCurves = null;
            // Used only when the chosen curve has no stored fit to supply its own type.
            eCurveFitType curveType = eCurveFitType.CubicCurve;

            #region 计算占额角---开始
            double placeAngle = 0.0;
            // Walks the sample curves by ascending CurvePara and takes the first one with more
            // than three points whose last crossing at the design H lies right of the design Q.
            // SampleThresholdRatioQ adds slack: a crossing at Q 50 accepts design Q below 50.0005.
            if (_curveJudgeMethod == eZlpCurveJudgeMethod.靠上选择)
            {
                int intR = 0;
                IOrderedEnumerable<CombineCurve> sortCurves = _curveInfoQH.OrderBy(x => x.CurvePara);
                for (intR = 0; intR < sortCurves.Count(); intR++)
                {
                    CombineCurve spFit = sortCurves.ElementAt(intR);
                    if (spFit.PointInfo != null && spFit.PointInfo.Count() > 3)
                    {
                        FeatPointList interPt = FitCurveHelper.GetInterPointX(spFit.PointInfo, designPointStdUnit.Y);
                        if (interPt != null && interPt.Count() != 0)
                        {
                            double maxFitX = interPt.Last().X;
                            if (designPointStdUnit.X < maxFitX + maxFitX * SampleThresholdRatioQ)
                            {
                                placeAngle = spFit.CurvePara;
                                resultCurves = spFit.PointInfo;
                                // Without a stored fit the curve is still chosen, but the default
                                // cubic type is kept.
                                if (spFit.FitCurvePara == null)
                                {
                                    break;
                                }
                                curveType = spFit.FitCurvePara.CurveFitType;
                                break;
                            }
                        }
                    }
                }
            }

            // Tried only when the first stage found nothing. The distance is measured in data
            // units, so Q and H are mixed as they are.
            if (resultCurves == null && _curveSelectMethod == eZlpCurveSelectMethod.使用工况点交叉方式确定所在曲线 && CrossPoint != null)
            {
                //使用Cross 的方式，找到工况点所在的曲线
                double minDis = double.MaxValue;
                for (int i = 0; i < _curveInfoQH.Count(); i++)
                {
                    FeatPointList curveInfo = _curveInfoQH[i].PointInfo;
                    CurveExpress curve4Qh = new CurveExpress(curveInfo);
                    FeatPoint crossPeint = null;
                    if (curve4Qh.IsCrossDesign(designPointStdUnit, CrossPoint, out crossPeint))
                    {
                        // Euclidean distance from the design point to this curve's cross point.
                        // The smallest one decides placeAngle and resultCurves.
                        double dis = Math.Pow((crossPeint.X - designPointStdUnit.X) * (crossPeint.X - designPointStdUnit.X) + (crossPeint.Y - designPointStdUnit.Y) * (crossPeint.Y - designPointStdUnit.Y), 0.5);
                        if (dis < minDis)
                        {
                            minDis = dis;
                            placeAngle = _curveInfoQH[i].CurvePara;
                            resultCurves = curveInfo;
                            if (_curveInfoQH[i].FitCurvePara != null)
                            {
                                curveType = _curveInfoQH[i].FitCurvePara.CurveFitType;
                            }
                        }
                    }
                }
            }
            // Last resort: interpolate between the neighbouring sample curves. A failure there
            // makes the whole call return null, with errInfo set by CalculatePlaceAngle4Any.
            if (resultCurves == null)
            {
                if (!CalculatePlaceAngle4Any(designPointStdUnit, ref placeAngle, ref resultCurves, ref errInfo))
                {
                    return null;
                }
            }
            result_plc.PlaceAngle = placeAngle;

            // The work curve is rebuilt from the chosen points with the chosen fit type and is
            // then passed to the eta calculation.
            result_plc.WorkCurve = new CurveExpress(resultCurves, curveType);
            result_plc.WorkSpeed = wrkSpeed;
            #endregion

            #region 计算Eta
            double outEta = 0.0;
            // If the contour method fails, the efficiency becomes the CurvePara of the contour
            // nearest to the point by BezierCurveHelper.GetDistance. Starting from the maximum
            // CurvePara, it is replaced as soon as any finite distance is found.
            if (!CalculatePointEta(designPointStdUnit, result_plc.WorkCurve, ref outEta, ref errInfo))
            {
                // Fewer than two contours makes the call return null even though a work curve was
                // found.
                if (_equalCurveE == null || _equalCurveE.Count() < 2)
                {
                    return null;
                }

                outEta = _equalCurveE.Select(x => x.CurvePara).Max();

                double tempDis = double.MaxValue;
                foreach (CombineCurve cur in _equalCurveE)
                {
                    double dis = BezierCurveHelper.GetDistance(cur.PointInfo, designPointStdUnit);
                    if (dis < tempDis)
                    {
                        tempDis = dis;
                        outEta = cur.CurvePara;
                    }
                }
            }

            result_plc.WorkPoint = new GroupPoint();
            result_plc.WorkPoint.Q = designPointStdUnit.X;
            result_plc.WorkPoint.H = designPointStdUnit.Y;
            result_plc.WorkPoint.E = outEta;
            // Power is derived from the final Q, H and E through PumpParaHelper.CalculateP.
            result_plc.WorkPoint.P = PumpParaHelper.CalculateP(result_plc.WorkPoint.Q,
                                                                     result_plc.WorkPoint.H, result_plc.WorkPoint.E);
            #endregion
            return result_plc;
        }

        /// <summary>
        /// Builds the work curve for a given placement angle. The error text is dropped and null is
        /// returned on any failure.
        /// </summary>
        public CurveExpress ReCalcCurveByWrkDegree(FeatPoint wrkPointStdUnit, double degree)
        {
            if (wrkPointStdUnit == null)
            {
                return null;
            }
            FeatPointList workCurvePoint = null;
            string errInfo = null;
            if (!CalculateWorkCurveByPlacedAngle(wrkPointStdUnit, degree, out workCurvePoint, out errInfo))
            {
                return null;
            }
            CurveExpress curve = new CurveExpress(workCurvePoint);
            return curve;
        }

        /// <summary>
        /// Interpolates a placement angle for any point between two adjacent sample curves,
        /// assuming list order runs with increasing Q at a fixed H. It finds the pair whose
        /// crossings at the point's H bracket its Q. It then builds 10 intermediate curves between
        /// them and keeps the one whose crossing is closest. The angle is interpolated by that
        /// curve's index.
        /// </summary>
        private bool CalculatePlaceAngle4Any(FeatPoint calcPointQH, ref double placedAngle, ref FeatPointList workCurvePoint, ref string errInfo)
        {
            errInfo = null;
            workCurvePoint = null;
            if (calcPointQH == null)
            {
                return false;
            }
            if (_curveInfoQH == null || _curveInfoQH.Count() < 2)
            {
                return false;
            }

            //cut毛刺 
            int i = 0;
            List<FeatPointList> curves = new List<FeatPointList>();
            for (i = 0; i < _curveInfoQH.Count(); i++)
            {
                // Each sample curve is passed through CutHumpSmall before any crossing is
                // computed.
                curves.Add(MonotonicityHelper.CutHumpSmall(_curveInfoQH[i].PointInfo));
            }

            double preCurveX = 0;
            double curCurveX = 0;
            for (i = 0; i < curves.Count(); i++)
            {
                // Any curve that does not reach the point's H ends the whole search, even if a
                // later pair could bracket it.
                FeatPointList exPt = FitCurveHelper.GetInterPointExX(curves[i], calcPointQH.Y);
                if (exPt == null || exPt.Count == 0)
                {
                    errInfo = "已超出范围2";
                    return false;
                }
                if (i == 0)
                {
                    preCurveX = exPt.First().X;
                }
                else
                {
                    curCurveX = exPt.First().X;
                    // This pair does not bracket the point's Q, so the window slides to the next
                    // pair.
                    if (preCurveX > calcPointQH.X || curCurveX < calcPointQH.X)
                    {
                        preCurveX = curCurveX;
                        continue;
                    }
                    else
                    {
                        #region 计算最近的那条指导尺
                        // Slots 0 and 11 hold the two real curves and slots 1 to 10 the blended
                        // curves, giving 12 candidates.
                        int innerCurveCount = 10;

                        FeatPointList[] innerCurve = new FeatPointList[innerCurveCount + 2];
                        innerCurve[0] = curves[i - 1];
                        innerCurve[innerCurveCount + 1] = curves[i];
                        for (int index = 1; index < innerCurveCount + 1; index++)
                        {
                            innerCurve[index] = new FeatPointList();
                        }
                        // maxPt is the lower of the two first points and minPt the higher of the
                        // two last points, so the H levels stay within the span both curves cover
                        // when H falls along each list.
                        FeatPoint maxPt = (curves[i].First().Y > curves[i - 1].First().Y)
                            ? curves[i - 1].First()
                            : curves[i].First();
                        FeatPoint minPt = (curves[i].Last().Y > curves[i - 1].Last().Y)
                            ? curves[i].Last()
                            : curves[i - 1].Last();

                        int excountOfFivetimesLine = 12;
                        // Twelve H levels spaced evenly. For example, H from 40 down to 18 gives
                        // steps of 22/11 = 2, so levels 40, 38, …, 18.
                        double intervalOfFivetimes = Math.Abs(maxPt.Y - minPt.Y) / (excountOfFivetimesLine - 1);
                        for (int exid = 0; exid < excountOfFivetimesLine; exid++)
                        {
                            double y = maxPt.Y - exid * intervalOfFivetimes;
                            //X 方向
                            FeatPointList prepreExPt = FitCurveHelper.GetInterPointExX(curves[i - 1], y);
                            // A level where either curve has no crossing is skipped, so blended
                            // curves can have fewer than 12 points.
                            if (prepreExPt == null || prepreExPt.Count == 0)
                            {
                                continue;
                            }
                            double prepreX = prepreExPt.First().X;
                            FeatPointList curExPt = FitCurveHelper.GetInterPointExX(curves[i], y);
                            if (curExPt == null || curExPt.Count == 0)
                            {
                                continue;
                            }
                            double curX = curExPt.First().X;

                            for (int omid = 1; omid < innerCurveCount + 1; omid++)
                            {
                                // Splits the gap in Q into 11 equal parts. For example, crossings
                                // at 20 and 31 give blended points at 21, 22, …, 30.
                                double x = prepreX - (prepreX - curX) * omid / (innerCurveCount + 1);
                                innerCurve[omid].Add(new FeatPoint(x, y));
                            }
                        }

                        double minDis = 100000;
                        for (int j = 0; j < innerCurveCount + 2; j++)
                        {
                            // Each candidate, real or blended, is cut at the point's H, and the
                            // smallest gap in Q wins.
                            FeatPointList tempPts = FitCurveHelper.GetInterPointExX(innerCurve[j], calcPointQH.Y);
                            if (tempPts == null || tempPts.Count == 0)
                            {
                                continue;
                            }
                            if (Math.Abs(calcPointQH.X - tempPts.First().X) < minDis)
                            {
                                minDis = Math.Abs(calcPointQH.X - tempPts.First().X);
                                workCurvePoint = innerCurve[j];
                                double placedOfFivetimes = (j * 1.0 / (innerCurveCount + 1));
                                // Index j maps to a fraction j/11 of the angle gap. For example,
                                // with angles 10 and 20 and j = 3, the result is 10 + 10 × 3/11 ≈
                                // 12.73.
                                placedAngle = placedOfFivetimes * (_curveInfoQH[i].CurvePara - _curveInfoQH[i - 1].CurvePara) + _curveInfoQH[i - 1].CurvePara;
                            }
                        }
                        #endregion
                        return true;
                    }
                }
            }
            // No adjacent pair bracketed the point.
            errInfo = "已超出范围3";
            return false;
        }

        /// <summary>
        /// Rebuilds a work curve for a given angle. A sample curve within 0.1 of the angle is used
        /// directly, with 12 fit points. Otherwise the curve is blended between the two list
        /// neighbours around the angle, so CurvePara must rise along the list.
        /// </summary>
        private bool CalculateWorkCurveByPlacedAngle(FeatPoint calcPointQH, double placedAngle,
                                                            out FeatPointList workCurvePoint, out string errInfo)
        {
            errInfo = null;
            workCurvePoint = null;
            if (calcPointQH == null)
            {
                return false;
            }
            if (_curveInfoQH == null || _curveInfoQH.Count() < 2)
            {
                return false;
            }

            #region 利用插值
            foreach (CombineCurve cur in _curveInfoQH)
            {
                if (Math.Abs(cur.CurvePara - placedAngle) < 0.1)
                {
                    workCurvePoint = FitCurveHelper.GetFitPoints(cur.FitCurvePara, 12);
                    return true;
                }
            }

            for (int i = 0; i < _curveInfoQH.Count(); i++)
            {
                CombineCurve minCurvePara = _curveInfoQH[i];
                // The first curve whose CurvePara is above angle − 0.01 closes the bracket. At
                // index 0 the angle is at or below the first curve, which is returned unchanged.
                if (placedAngle < minCurvePara.CurvePara + 0.01)
                {
                    if (i == 0)
                    {
                        //没必要进行插值
                        workCurvePoint = FitCurveHelper.GetFitPoints(_curveInfoQH.First().FitCurvePara, 12);
                        return true;
                    }

                    //找到这个工况点的两条样本线
                    CombineCurve maxCurvePara = _curveInfoQH[i - 1];

                    //cut 毛刺
                    FeatPointList minCurvePoints = MonotonicityHelper.CutHumpSmall(minCurvePara.PointInfo);
                    FeatPointList maxCurvePoints = MonotonicityHelper.CutHumpSmall(maxCurvePara.PointInfo);
                    // Fraction of the way from curve i−1 (named maxCurvePara) to curve i. For
                    // example, paras 10 and 20 with angle 13 give 0.3.
                    double offsetRaito = (placedAngle - maxCurvePara.CurvePara) / (minCurvePara.CurvePara - maxCurvePara.CurvePara);

                    int innerCurveCount = 12;
                    workCurvePoint = new FeatPointList(innerCurveCount);
                    // The higher end points of both curves are blended into maxPt and the lower
                    // end points into minPt, so the result spans the blended H range whichever way
                    // each list runs.
                    FeatPoint maxPt = LineHelper.GetInnerPoint(
                                                            (maxCurvePoints.Last().Y > maxCurvePoints.First().Y) ? maxCurvePoints.Last() : maxCurvePoints.First(),
                                                            (minCurvePoints.Last().Y > minCurvePoints.First().Y) ? minCurvePoints.Last() : minCurvePoints.First(),
                                                             offsetRaito);
                    FeatPoint minPt = LineHelper.GetInnerPoint(
                                                            (maxCurvePoints.Last().Y < maxCurvePoints.First().Y) ? maxCurvePoints.Last() : maxCurvePoints.First(),
                                                            (minCurvePoints.Last().Y < minCurvePoints.First().Y) ? minCurvePoints.Last() : minCurvePoints.First(),
                                                             offsetRaito);
                    workCurvePoint.Add(maxPt);

                    //X 方向来计算切换线
                    //Y 方向
                    double intervalOfFivetimes = Math.Abs(maxPt.Y - minPt.Y) / (innerCurveCount - 1);
                    for (int exid = 0; exid < innerCurveCount; exid++)
                    {
                        double y = maxPt.Y - exid * intervalOfFivetimes;
                        //X 方向
                        FeatPointList prepreExPt = FitCurveHelper.GetInterPointExX(maxCurvePoints, y);
                        if (prepreExPt == null || prepreExPt.Count == 0)
                        {
                            continue;
                        }
                        FeatPointList curExPt = FitCurveHelper.GetInterPointExX(minCurvePoints, y);
                        if (curExPt == null || curExPt.Count == 0)
                        {
                            continue;
                        }
                        FeatPoint prepreX = prepreExPt.First();
                        FeatPoint curX = curExPt.First();
                        // The two crossings at this level are blended by the same offsetRaito as
                        // the end points.
                        FeatPoint X = LineHelper.GetInnerPoint(prepreX, curX, offsetRaito);
                        workCurvePoint.Add(X);
                    }
                    workCurvePoint.Add(minPt);

                    return true;
                }
            }
            #endregion

            // The angle lies above every sample curve's CurvePara.
            errInfo = "已超出范围3";
            return false;
        }
        #endregion

        #region 并联多项式样本曲线 计算
        /// <summary>
        /// 计算QHCurve的范围
        /// </summary>
        private void CalcBoundaryPara()
        {
            _qhCurveBoundary = GetBoundaryPara(_curveInfoQH, _equalCurveE);
        }

        /// <summary>
        /// 计算QH 的范围
        /// </summary>
        /// <param name="curveInfoQH"></param>
        /// <param name="curveInfoQE"></param>
        /// <returns></returns>
        private static Boundary GetBoundaryPara(CombineCurveList curveInfoQH, CombineCurveList curveInfoQE)
        {
            // Null while fewer than two sample curves exist. Code that needs the box then either
            // bails out or cannot run.
            if (curveInfoQH == null)
            {
                return null;
            }
            if (curveInfoQH.Count < 2)
            {
                return null;
            }
            // Starts from the first curve, then widens the box with each further curve's extremes.
            double maxX = curveInfoQH[0].PointInfo.Select(x => x.X).Max();
            double minX = curveInfoQH[0].PointInfo.Select(x => x.X).Min();
            double maxY = curveInfoQH[0].PointInfo.Select(x => x.Y).Max();
            double minY = curveInfoQH[0].PointInfo.Select(x => x.Y).Min();
            for (int i = 1; i < curveInfoQH.Count; i++)
            {
                maxX = Math.Max(maxX, curveInfoQH[i].PointInfo.Select(x => x.X).Max());
                minX = Math.Min(minX, curveInfoQH[i].PointInfo.Select(x => x.X).Min());
                maxY = Math.Max(maxY, curveInfoQH[i].PointInfo.Select(x => x.Y).Max());
                minY = Math.Min(minY, curveInfoQH[i].PointInfo.Select(x => x.Y).Min());
            }
            // Contours widen the box too, so an eta point outside every sample curve can still
            // pass the range checks.
            if (curveInfoQE != null)
            {
                foreach (CombineCurve combineCurve in curveInfoQE)
                {
                    maxX = Math.Max(maxX, combineCurve.PointInfo.Select(x => x.X).Max());
                    minX = Math.Min(minX, combineCurve.PointInfo.Select(x => x.X).Min());
                    maxY = Math.Max(maxY, combineCurve.PointInfo.Select(x => x.Y).Max());
                    minY = Math.Min(minY, combineCurve.PointInfo.Select(x => x.Y).Min());
                }
            }
            // Arguments go in the order minX, maxX, minY, maxY.
            return new Boundary(minX, maxX, minY, maxY);
        }

        /// <summary>
        /// 计算在同效率曲线样本的占额角，获取最小公用样本曲线
        /// </summary>
        /// <param name="curveInfoQH"></param>
        /// <param name="curveInfoQE"></param>
        /// <returns>公用QH 样本曲线</returns>
        public static List<FeatPoint> GetBoundaryPoint(List<CurveExpressExFitPoint> curveInfoQH, CombineCurveList curveInfoQE)
        {
            if (curveInfoQH == null || curveInfoQE == null)
            {
                return null;
            }
            // At least three sample curves and three contours are needed; otherwise null.
            if (curveInfoQH.Count < 3 || curveInfoQE.Count < 3)
            {
                return null;
            }
            CombineCurveList upEtaCurves = null, cEtaCurves = null, downEtaCurves = null;
            if (!EqualParaCurveEListHelper.DevideCurveShape(curveInfoQE, out upEtaCurves, out cEtaCurves, out downEtaCurves))
            {
                return null;
            }
            int i = 0;
            List<FeatPoint> returnPoints = new List<FeatPoint>();
            if (upEtaCurves != null && downEtaCurves != null)
            {
                returnPoints.AddRange(curveInfoQH.First().ToPoints(10));
                returnPoints.AddRange(upEtaCurves.First().PointInfo);
                // The list is reversed so the outline goes around the region instead of doubling
                // back.
                FeatPointList temp = curveInfoQH.Last().ToPoints(10);
                for (i = temp.Count - 1; i >= 0; i--)
                {
                    returnPoints.Add(temp[i]);
                }
                List<FeatPoint> temp2 = downEtaCurves.First().PointInfo;
                for (i = temp2.Count - 1; i >= 0; i--)
                {
                    returnPoints.Add(temp2[i]);
                }
            }
            else
            {
                if (cEtaCurves == null)
                {
                    return null;
                }
                returnPoints.AddRange(cEtaCurves.First().PointInfo);
                for (i = curveInfoQH.Last().FitPoints.Count - 1; i >= 0; i--)
                {
                    returnPoints.Add(curveInfoQH.Last().FitPoints[i]);
                }
            }
            return returnPoints;
        }

        /// <summary>
        /// 根据最大效率曲线集合，计算出当前效率三条（小效率、中效率、大效率）均值的，计算出封闭图形的中心点
        /// </summary>
        /// <returns></returns>
        public static FeatPoint GetCurveMiddlePtQE(CombineCurveList upEtaCurves, CombineCurveList cEtaCurves,
                                                         CombineCurveList downEtaCurves)
        {

            double totalY = 0.0;
            double totlalX = 0.0;
            if (cEtaCurves != null && cEtaCurves.Count != 0)
            {
                //计算C的均值
                List<FeatPoint> pts = cEtaCurves.Last().PointInfo;
                for (int i = 0; i < pts.Count; i++)
                {
                    totlalX += pts[i].X;
                    totalY += pts[i].Y;
                }
                totlalX /= pts.Count;
                totalY /= pts.Count;
            }
            else
            {
                int consum = 0;
                if (upEtaCurves != null)
                {
                    // Entries are enumerated as ThroughParaCurve.
                    foreach (ThroughParaCurve cur in upEtaCurves)
                    {
                        consum += cur.PointInfo.Count;
                        for (int i = 0; i < cur.PointInfo.Count; i++)
                        {
                            totlalX += cur.PointInfo[i].X;
                            totalY += cur.PointInfo[i].Y;
                        }
                    }
                }
                if (cEtaCurves != null)
                {
                    foreach (ThroughParaCurve cur in cEtaCurves)
                    {
                        consum += cur.PointInfo.Count;
                        for (int i = 0; i < cur.PointInfo.Count; i++)
                        {
                            totlalX += cur.PointInfo[i].X;
                            totalY += cur.PointInfo[i].Y;
                        }
                    }
                }
                if (downEtaCurves != null)
                {
                    foreach (ThroughParaCurve cur in downEtaCurves)
                    {
                        consum += cur.PointInfo.Count;
                        for (int i = 0; i < cur.PointInfo.Count; i++)
                        {
                            totlalX += cur.PointInfo[i].X;
                            totalY += cur.PointInfo[i].Y;
                        }
                    }
                }

                // If all lists are null or empty, consum stays 0 and the double division gives
                // NaN.
                totlalX /= consum;
                totalY /= consum;
            }
            return new FeatPoint(totlalX, totalY);
        }


        #endregion
        #region 变换坐标系统, 一般情况下，将Boundary缩小到 1 20 到 100 100 的空间
        /// <summary>
        /// 计算中间点距离图形边界点的平均距离
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        private double CalcAverageDisInChart(List<FeatPoint> points)
        {
            FeatPoint middle = ToChartPoint(_middlePt);
            int ptCount = points.Count;
            double addDis = 0.0;

            for (int i = 0; i < ptCount; i++)
            {
                FeatPoint temp = ToChartPoint(points[i]);
                addDis += Math.Sqrt(((middle.X - temp.X) * (middle.X - temp.X) + (middle.Y - temp.Y) * (middle.Y - temp.Y)));
            }
            return addDis / ptCount;
        }

        /// <summary>
        /// Same average, but counts only points at or above the middle H in data units, and returns
        /// 0 when none qualify. CalcEta_TwoCshparp uses it to measure just the half of a contour on
        /// the point's side.
        /// </summary>
        private double CalcAverageDisInChartUp(List<FeatPoint> points)
        {
            FeatPoint middle = ToChartPoint(_middlePt);
            int ptCount = points.Count;
            int consumpt = 0;
            double addDis = 0.0;

            for (int i = 0; i < ptCount; i++)
            {
                if (points[i].Y >= _middlePt.Y)
                {
                    consumpt++;
                    FeatPoint temp = ToChartPoint(points[i]);
                    addDis += Math.Sqrt(((middle.X - temp.X) * (middle.X - temp.X) + (middle.Y - temp.Y) * (middle.Y - temp.Y)));

                }
            }
            if (consumpt == 0)
            {
                return 0.0;
            }
            return addDis / consumpt;
        }

        /// <summary>
        /// Lower-half counterpart: counts points at or below the middle H.
        /// </summary>
        private double CalcAverageDisInChartDown(List<FeatPoint> points)
        {
            FeatPoint middle = ToChartPoint(_middlePt);
            int ptCount = points.Count;
            int consumpt = 0;
            double addDis = 0.0;

            for (int i = 0; i < ptCount; i++)
            {
                if (points[i].Y <= _middlePt.Y)
                {
                    consumpt++;
                    FeatPoint temp = ToChartPoint(points[i]);
                    addDis += Math.Sqrt(((middle.X - temp.X) * (middle.X - temp.X) + (middle.Y - temp.Y) * (middle.Y - temp.Y)));

                }
            }
            if (consumpt == 0)
            {
                return 0.0;
            }
            return addDis / consumpt;
        }

        /// <summary>
        /// 设置wpf 控件的大小
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetChartControlSize(double width, double height)
        {
            if (width < 20 || height < 20)
            {
                return;
            }
            _chartWidth = width;
            _chartHeight = height;
        }

        /// <summary>
        /// Linear map from the box onto 0..width and 0..height, with H increasing upward. For
        /// example, a box with Q from 0 to 200 and width 100 maps Q 50 to 25. A box with zero width
        /// or height divides by zero.
        /// </summary>
        private FeatPoint ToChartPoint(FeatPoint pt)
        {
            double dx = pt.X;
            double dy = pt.Y;

            return new FeatPoint
            {
                X = ((dx - _qhCurveBoundary.MinX) * _chartWidth / (_qhCurveBoundary.MaxX - _qhCurveBoundary.MinX)),
                Y = ((dy - _qhCurveBoundary.MinY) * _chartHeight / (_qhCurveBoundary.MaxY - _qhCurveBoundary.MinY))
            };
        }

        private FeatPointList ToChartPoint(List<FeatPoint> pts)
        {
            FeatPointList result = new FeatPointList();
            foreach (var pt in pts)
            {
                result.Add(ToChartPoint(pt));
            }
            return result;
        }

        /// <summary>
        /// The curve is resampled to 12 fit points before mapping, and its fit type is kept.
        /// </summary>
        private CurveExpress ToChartPoint(CurveExpress curve)
        {
            FeatPointList pts = FitCurveHelper.GetFitPoints(curve, 12);
            List<FeatPoint> curPoint = new List<FeatPoint>();
            foreach (FeatPoint pt in pts)
            {
                curPoint.Add(ToChartPoint(pt));
            }
            return new CurveExpress(curPoint, curve.CurveFitType);
        }

        /// <summary>
        /// Inverse of ToChartPoint: with the same box, chart X 25 maps back to Q 50.
        /// </summary>
        private FeatPoint FromChartPoint(FeatPoint pt)
        {
            double dx = pt.X;
            double dy = pt.Y;

            return new FeatPoint
            {
                X = (dx * (_qhCurveBoundary.MaxX - _qhCurveBoundary.MinX) / _chartWidth) + _qhCurveBoundary.MinX,
                Y = (dy * (_qhCurveBoundary.MaxY - _qhCurveBoundary.MinY) / _chartHeight) + _qhCurveBoundary.MinY
            };
        }

        private FeatPointList FromChartPoint(FeatPointList pts)
        {
            FeatPointList result = new FeatPointList();
            foreach (FeatPoint pt in pts)
            {
                result.Add(new FeatPoint
                {
                    X = (pt.X * (_qhCurveBoundary.MaxX - _qhCurveBoundary.MinX) / _chartWidth) + _qhCurveBoundary.MinX,
                    Y = (pt.Y * (_qhCurveBoundary.MaxY - _qhCurveBoundary.MinY) / _chartHeight) + _qhCurveBoundary.MinY
                });
            }
            return result;
        }

        /// <summary>
        /// Maps only the Q axis. Polygon builders use it to place box corners combined with a chart
        /// Y taken from another point.
        /// </summary>
        private double ToChartPointQ(double q)
        {
            double dq = q;
            return ((dq - _qhCurveBoundary.MinX) * _chartWidth / (_qhCurveBoundary.MaxX - _qhCurveBoundary.MinX));
        }

        private double ToChartPointH(double h)
        {
            double dh = h;
            return ((dh - _qhCurveBoundary.MinY) * _chartHeight / (_qhCurveBoundary.MaxY - _qhCurveBoundary.MinY));
        }

        /// <summary>
        /// Moves each point along the ray from the middle point by space, through
        /// LineHelper.GetExtendPoint. The input is in data units and the output is in chart units.
        /// Points within 0.1 chart units of the centre have no usable direction and are kept as
        /// they are.
        /// </summary>
        private FeatPointList GetExtendPtInChartRadialCenter(List<FeatPoint> ptList, double space)
        {
            FeatPoint middle = ToChartPoint(_middlePt);
            FeatPointList result = new FeatPointList(ptList.Count());
            foreach (FeatPoint pt in ptList)
            {
                FeatPoint temp = ToChartPoint(pt);
                if (Math.Abs(middle.X - temp.X) < 0.1 && Math.Abs(middle.Y - temp.Y) < 0.1)
                {
                    result.Add(temp);
                    continue;
                }
                FeatPoint temp22 = LineHelper.GetExtendPoint(middle, temp, space);
                result.Add(temp22);
            }
            return result;
        }


        /// <summary>
        /// Blends two polylines. Both are mapped to chart space and fitted as open Bezier chains,
        /// and their lengths are measured with 50 samples. Then maxCount points are taken at equal
        /// fractions of each length and blended pairwise by offset_ratio. At least one list needs
        /// two points, or the fraction divides by zero.
        /// </summary>
        private FeatPointList GetExtendPtInChartOffsetRatio(List<FeatPoint> ptList1, List<FeatPoint> ptList2,
                                                                  double offset_ratio)
        {
            if (ptList1 == null)
            {
                return null;
            }
            if (ptList2 == null)
            {
                return null;
            }
            List<BezierCurve> cbList1 = BezierCurveHelper.CreateOpenCurves(ToChartPoint(ptList1).ToArray());
            List<BezierCurve> cbList2 = BezierCurveHelper.CreateOpenCurves(ToChartPoint(ptList2).ToArray());
            int maxCount = Math.Max(ptList1.Count, ptList2.Count);
            double length1 = BezierCurve.CalcLength(cbList1, 50);
            double length2 = BezierCurve.CalcLength(cbList2, 50);
            FeatPointList result = new FeatPointList(maxCount);
            for (int i = 0; i < maxCount; i++)
            {
                // Fraction i/(maxCount−1) from 0 to 1. For example, with 5 points the fractions
                // are 0, 0.25, 0.5, 0.75 and 1.
                double curRatio = (i * 1.0) / (maxCount - 1);
                double tempLength1 = curRatio * length1;
                double tempLength2 = curRatio * length2;
                FeatPoint temp1 = BezierCurve.OfffsetLength(cbList1, tempLength1, 50);
                FeatPoint temp2 = BezierCurve.OfffsetLength(cbList2, tempLength2, 50);
                FeatPoint innerPt = LineHelper.GetInnerPoint(temp1, temp2, offset_ratio);
                result.Add(innerPt);
            }
            return result;
        }
        #endregion

        #region 依据设计工况点计算Eta

        /// <summary>
        /// When true, points beyond the outermost contour get a value slightly past that contour's
        /// CurvePara (0.1, 0.01 or an extrapolated step) instead of the contour's own value.
        /// </summary>
        private bool _isLargeMaxEtaCurveEnable = true;
        /// <summary>
        /// 计算工况点的Eta , 考虑到Eta曲线的覆盖性，只大于Eta Max 值0.1，用来计算
        /// </summary>
        public bool IsLargeMaxEtaCurveEnable { get { return _isLargeMaxEtaCurveEnable; } set { _isLargeMaxEtaCurveEnable = value; } }

        /// <summary>
        /// Looks up the stored fit of the sample curve whose CurvePara is within 0.1 of the given
        /// degree. With no degree, no sample curves or no match, a null work curve is passed on,
        /// which makes the interpolators fall back to their region-sweep variants.
        /// </summary>
        public bool CalculatePointEta(FeatPoint calcPoint, double? degreeInCalcPoint, ref double wrkE, ref string errInfo)
        {
            CurveExpress curveInCalcPoint = null;
            if (!degreeInCalcPoint.HasValue || _curveInfoQH == null)
            {
                return CalculatePointEta(calcPoint, curveInCalcPoint, ref wrkE, ref errInfo);
            }
            curveInCalcPoint = _curveInfoQH.Where(x => (Math.Abs(degreeInCalcPoint.Value - x.CurvePara) < 0.1f)).
                Select(x => x.FitCurvePara).FirstOrDefault();

            return CalculatePointEta(calcPoint, curveInCalcPoint, ref wrkE, ref errInfo);
        }
        /// <summary>
        /// 计算工况点的Eta
        /// </summary>
        /// <param name="calcPoint"></param>
        /// <param name="wrkCurve"></param>
        /// <param name="wrkE"></param>
        /// <param name="errInfo"></param>
        /// <returns></returns>
        public bool CalculatePointEta(FeatPoint calcPoint, CurveExpress wrkCurve, ref double wrkE, ref string errInfo)
        {
            // The position code is dropped.
            int ptposi = -1;
            return CalculatePointEta(calcPoint, wrkCurve, ref wrkE, ref errInfo, out ptposi);
        }

        /// <summary>
        /// ptPosi reports how the value was found. -99 means early exit, -1 out of range or no
        /// result, 9 on a contour, 0 inside a C contour; anything else is the CalcPointPosi4Eta
        /// code. wrkE is −1 until set; on range failure it becomes the lowest contour CurvePara.
        /// </summary>
        public bool CalculatePointEta(FeatPoint calcPoint, CurveExpress wrkCurve, ref double wrkE, ref string errInfo, out int ptPosi)
        {
            ptPosi = -99;
            wrkE = -1.0;
            if (calcPoint == null)
            {
                return false;
            }
            if (_equalCurveE == null || _equalCurveE.Count() < 2)
            {
                return false;
            }
            if (_qhCurveBoundary == null)
            {
                return false;
            }
            double eatMin = _equalCurveE.Select(x => x.CurvePara).Min();
            // Allows 5% slack, applied as a factor to the bounds. For example, Q bounds 10 to 200
            // accept 9.5 to 210.
            if (calcPoint.X < _qhCurveBoundary.MinX * 0.95 || calcPoint.X > _qhCurveBoundary.MaxX * 1.05)
            {
                ptPosi = -1;
                wrkE = eatMin;
                errInfo = "已超出范围5";
                return false;
            }
            if (calcPoint.Y < _qhCurveBoundary.MinY * 0.95 || calcPoint.Y > _qhCurveBoundary.MaxY * 1.05)
            {
                ptPosi = -1;
                wrkE = eatMin;
                errInfo = "已超出范围6";
                return false;
            }


            // First check: a point lying on any contour takes that contour's value, or ±0.01 next
            // to it.
            if (CalculatePointEtaInEqualCurve(calcPoint, _upEtaCurves, _cEtaCurves, _downEtaCurves, ref wrkE, ref errInfo))
            {
                ptPosi = 9;
                return true;
            }
            FeatPoint calcPointInChart = ToChartPoint(calcPoint);

            // The last C contour is tested first. If the point is inside it, the point lies beyond
            // the last contour and is extrapolated when _isLargeMaxEtaCurveEnable is set.
            if (_cEtaCurves != null && _cEtaCurves.Count > 0)
            {
                CombineCurve minEatCurve = _cEtaCurves.Last();
                if (CheckPtInInner4CSharp(calcPoint, minEatCurve))
                {
                    if (!_isLargeMaxEtaCurveEnable)
                    {
                        wrkE = minEatCurve.CurvePara;
                    }
                    else
                    {
                        CombineCurve preParaCurve = null;
                        // With more than one C contour, the previous C contour sets the step. With
                        // exactly one, the last up or down contour on the point's side of the
                        // middle H is used instead, or the C contour itself if that list is empty.
                        if (_cEtaCurves.Count > 1) //大于2 个C, 认为中间形状是同一个形状
                        {
                            preParaCurve = _cEtaCurves[_cEtaCurves.Count - 2];
                        }
                        else                       //等于2 个C, 认为中间形状是U或者D形状
                        {
                            if (calcPoint.Y > _middlePt.Y)
                            {
                                preParaCurve = _upEtaCurves != null && _upEtaCurves.Count > 0 ? _upEtaCurves.Last() : _cEtaCurves.Last();
                            }
                            else
                            {
                                preParaCurve = _downEtaCurves != null && _downEtaCurves.Count > 0 ? _downEtaCurves.Last() : _cEtaCurves.Last();
                            }
                        }
                        wrkE = CalcEta_InMaxCSharp(calcPoint, minEatCurve, preParaCurve);
                    }
                    ptPosi = 0;
                    return true;
                }

                // Otherwise the C contours are scanned from the second-to-last back to the first.
                // The first one found containing the point is interpolated against the next
                // contour in the list.
                for (int posi = _cEtaCurves.Count - 2; posi >= 0; posi--)
                {
                    CombineCurve bevCurve = _cEtaCurves[posi];
                    if (CheckPtInInner4CSharp(calcPoint, bevCurve))
                    {
                        ptPosi = 0;
                        CombineCurve afterCurve = _cEtaCurves[posi + 1];
                        wrkE = CalcEta_TwoCshparp(calcPoint, afterCurve, bevCurve);
                        return true;
                    }
                }

            }

            int intPosi4Eta = CalcPointPosi4Eta(calcPoint);
            ptPosi = intPosi4Eta;
            // In region 1, the up contours are scanned from the max one backward. Each is closed
            // into a polygon with the box edges at the middle H, and the first polygon containing
            // the point picks the bracket.
            if (intPosi4Eta == 1 && _upEtaCurves != null && _upEtaCurves.Count > 0)
            {
                for (int posi = _upEtaCurves.Count - 1; posi >= 0; posi--)
                {
                    CombineCurve tempCurve = _upEtaCurves[posi];
                    FeatPointList curveInChart = ToChartPoint(tempCurve.PointInfo);
                    FeatPointList pts = new FeatPointList();
                    pts.Add(ToChartPoint(new FeatPoint(_qhCurveBoundary.MinX, _middlePt.Y)));
                    pts.AddRange(curveInChart.OrderBy(x => x.X));
                    pts.Add(ToChartPoint(new FeatPoint(_qhCurveBoundary.MaxX, _middlePt.Y)));
                    if (pts.IsInPolygonRight(calcPointInChart, true))
                    {
                        // Inside the max up contour: with no C contours the value is its para
                        // (+0.1 when enabled). Otherwise the point is interpolated between this
                        // contour and the last C contour.
                        if (posi == _upEtaCurves.Count - 1)
                        {
                            if (_cEtaCurves == null || _cEtaCurves.Count == 0)
                            {
                                if (_isLargeMaxEtaCurveEnable)
                                {
                                    wrkE = tempCurve.CurvePara + 0.1;
                                }
                                else
                                {
                                    wrkE = tempCurve.CurvePara;
                                }
                            }
                            else
                            {
                                CombineCurve bev = tempCurve;
                                CombineCurve after = _cEtaCurves.Last();
                                wrkE = CalcEta_Cshparp_Horizontal(calcPoint, wrkCurve, after, bev, true);
                            }
                        }
                        else
                        {
                            // Between two up contours: posi+1 is passed as the large-eta curve and
                            // posi as the small one.
                            CombineCurve before = _upEtaCurves[posi + 1];
                            CombineCurve after = tempCurve;
                            wrkE = CalcEta_TwoParrelCurve_Up(calcPoint, wrkCurve, before, after);
                        }
                        return true;
                    }
                }
            }
            else if (intPosi4Eta == 3 && _downEtaCurves != null && _downEtaCurves.Count > 0)
            {
                for (int posi = _downEtaCurves.Count - 1; posi >= 0; posi--)
                {
                    CombineCurve tempCurve = _downEtaCurves[posi];
                    FeatPointList curveInChart = ToChartPoint(tempCurve.PointInfo);
                    FeatPointList pts = new FeatPointList();
                    IOrderedEnumerable<FeatPoint> sortCurveInChart = curveInChart.OrderBy(x => x.X);
                    pts.Add(ToChartPoint(new FeatPoint(_qhCurveBoundary.MinX, _qhCurveBoundary.MaxY)));
                    pts.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MinX), sortCurveInChart.First().Y));
                    pts.AddRange(sortCurveInChart);
                    pts.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MaxX), sortCurveInChart.Last().Y));
                    pts.Add(ToChartPoint(new FeatPoint(_qhCurveBoundary.MaxX, _qhCurveBoundary.MaxY)));
                    if (pts.IsInPolygonRight(calcPointInChart, true))
                    {
                        if (posi == _downEtaCurves.Count - 1)
                        {
                            if (_cEtaCurves == null || _cEtaCurves.Count == 0)
                            {
                                if (_isLargeMaxEtaCurveEnable)
                                {
                                    wrkE = tempCurve.CurvePara + 0.1;
                                }
                                else
                                {
                                    wrkE = tempCurve.CurvePara;
                                }
                            }
                            else
                            {
                                CombineCurve bev = _cEtaCurves.Last();
                                CombineCurve after = tempCurve;
                                wrkE = CalcEta_Cshparp_Horizontal(calcPoint, wrkCurve, bev, after, false);
                            }
                        }
                        else
                        {
                            CombineCurve bev = _downEtaCurves[posi + 1];
                            CombineCurve after = tempCurve;
                            wrkE = CalcEta_TwoParrelCurve_Down(calcPoint, wrkCurve, bev, after);
                        }
                        return true;
                    }
                }
            }
            else if (intPosi4Eta == 2)
            {
                if (_cEtaCurves == null || _cEtaCurves.Count == 0)
                {
                    if (_isLargeMaxEtaCurveEnable)
                    {
                        wrkE = Math.Max(_maxEtaUpParaCurve == null ? 0 : _maxEtaUpParaCurve.CurvePara, _maxEtaDownParaCurve == null ? 0 : _maxEtaDownParaCurve.CurvePara) + 0.1;
                    }
                    else
                    {
                        wrkE = Math.Max(_maxEtaUpParaCurve == null ? 0 : _maxEtaUpParaCurve.CurvePara, _maxEtaDownParaCurve == null ? 0 : _maxEtaDownParaCurve.CurvePara);
                    }
                }
                else
                {
                    wrkE = CalcEta_Cshparp_Horizontal(calcPoint, wrkCurve, _cEtaCurves.First());
                }
                return true;
            }
            else if (intPosi4Eta == 11 && _upEtaCurves != null && _upEtaCurves.Count > 0)
            {
                if (_upEtaCurves.Count() > 1)
                {
                    CombineCurve minPara = _upEtaCurves[0];
                    CombineCurve maxPara = _upEtaCurves[1];
                    wrkE = CalcEta_OutParrelCurve_Up(calcPoint, maxPara, minPara);
                    return true;
                }
                else
                {
                    double minEatPara = _upEtaCurves.Select(x => x.CurvePara).Min();
                    wrkE = minEatPara;
                    return true;
                }
            }
            else if (intPosi4Eta == 13 && _downEtaCurves != null && _downEtaCurves.Count > 0)
            {
                if (_downEtaCurves.Count() > 1)
                {
                    CombineCurve minPara = _downEtaCurves[0];
                    CombineCurve maxPara = _downEtaCurves[1];
                    wrkE = CalcEta_OutParrelCurve_Down(calcPoint, maxPara, minPara);
                    return true;
                }
                else
                {
                    double minEatPara = _downEtaCurves.Select(x => x.CurvePara).Min();
                    wrkE = minEatPara;
                    return true;
                }
            }

            // Reached for codes -1 and -3, when a region's list is empty, or when no polygon in
            // regions 1 or 3 contains the point.
            wrkE = eatMin;
            errInfo = "已超出范围9";
            ptPosi = -1;
            return false;
        }

        /// <summary>
        /// Tests whether the point lies on a contour: up contours first, then down, then C, each in
        /// list order. A near hit (code 1) returns the contour's para shifted 0.01 toward the side
        /// the point is on; an exact hit (code 2) returns the para itself.
        /// </summary>
        private bool CalculatePointEtaInEqualCurve(FeatPoint calcPoint, CombineCurveList upEtaCurves, CombineCurveList cEtaCurves, CombineCurveList downEtaCurves, ref double wrkE, ref string errInfo)
        {
            wrkE = -1.0;
            if (calcPoint == null)
            {
                return false;
            }
            if (_equalCurveE == null || _equalCurveE.Count() < 2)
            {
                return false;
            }

            FeatPoint calcPointInChart = ToChartPoint(calcPoint);
            if (upEtaCurves != null)
            {
                for (int i = 0; i < upEtaCurves.Count(); i++)
                {
                    CombineCurve temp = upEtaCurves[i];
                    FeatPoint sectPt = null;
                    int upDown = CheckIsInEtaCurve(temp, calcPointInChart, out sectPt);

                    if (upDown != 0)
                    {
                        if (upDown == 2)
                        {
                            wrkE = temp.CurvePara;
                            return true;
                        }
                        // Up contours: a point above the crossing is treated as lower efficiency
                        // (para − 0.01), and a point below it as higher.
                        if (sectPt.Y < calcPointInChart.Y)
                        {
                            wrkE = temp.CurvePara - 0.01;
                        }
                        else
                        {
                            wrkE = temp.CurvePara + 0.01;
                        }
                        return true;
                    }
                }
            }
            if (downEtaCurves != null)
            {
                for (int i = 0; i < downEtaCurves.Count(); i++)
                {
                    CombineCurve temp = downEtaCurves[i];
                    FeatPoint sectPt = null;
                    int upDown = CheckIsInEtaCurve(temp, calcPointInChart, out sectPt);
                    if (upDown != 0)
                    {
                        if (upDown == 2)
                        {
                            wrkE = temp.CurvePara;
                            return true;
                        }
                        // Down contours use the opposite sign: a point above the crossing gets
                        // para + 0.01.
                        if (sectPt.Y < calcPointInChart.Y)
                        {
                            wrkE = temp.CurvePara + 0.01;
                        }
                        else
                        {
                            wrkE = temp.CurvePara - 0.01;
                        }
                        return true;
                    }
                }
            }
            if (cEtaCurves != null)
            {
                //计算中间点位置
                for (int i = 0; i < cEtaCurves.Count(); i++)
                {
                    CombineCurve temp = cEtaCurves[i];
                    FeatPoint sectPt = null;
                    int upDown = CheckIsInEtaCurve(temp, calcPointInChart, out sectPt);
                    if (upDown != 0)
                    {
                        if (upDown == 2)
                        {
                            wrkE = temp.CurvePara;
                            return true;
                        }
                        // For C contours the sign depends on whether the crossing lies above or
                        // below the middle point. Moving away from the middle lowers the value and
                        // moving toward it raises it. The last C contour gets no +0.01 when
                        // _isLargeMaxEtaCurveEnable is false.
                        FeatPoint middlePt = ToChartPoint(_middlePt);
                        if (sectPt.Y > middlePt.Y)
                        {
                            if (sectPt.Y < calcPointInChart.Y) //在当前线的下方
                            {
                                wrkE = temp.CurvePara - 0.01;
                            }
                            else//在当前线的上方
                            {
                                if (i == cEtaCurves.Count() - 1)
                                {
                                    if (_isLargeMaxEtaCurveEnable)
                                    {
                                        wrkE = temp.CurvePara + 0.01;
                                    }
                                    else
                                    {
                                        wrkE = temp.CurvePara;
                                    }
                                }
                                else
                                {
                                    wrkE = temp.CurvePara + 0.01;
                                }
                            }
                        }
                        else
                        {
                            if (sectPt.Y < calcPointInChart.Y)
                            {
                                if (i == cEtaCurves.Count() - 1)
                                {
                                    if (_isLargeMaxEtaCurveEnable)
                                    {
                                        wrkE = temp.CurvePara + 0.01;
                                    }
                                    else
                                    {
                                        wrkE = temp.CurvePara;
                                    }
                                }
                                else
                                {
                                    wrkE = temp.CurvePara + 0.01;
                                }
                            }
                            else
                            {
                                wrkE = temp.CurvePara - 0.01;
                            }
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Containment test in chart space that treats the contour's own mapped points as a
        /// polygon, for closed and open contours alike.
        /// </summary>
        public bool CheckPtInInner4CSharp(FeatPoint calcPoint, CombineCurve currentEatCurve)
        {
            FeatPoint calcPointInChart = ToChartPoint(calcPoint);
            FeatPointList eatCurvePtListChart = ToChartPoint(currentEatCurve.PointInfo);
            if (currentEatCurve.IsClosed)
            {
                BezierCurveHelper.CreateCloseCurves(eatCurvePtListChart.ToArray());
            }
            else
            {
                BezierCurveHelper.CreateOpenCurves(eatCurvePtListChart.ToArray());
            }
            if (eatCurvePtListChart.IsInPolygonRight(calcPointInChart, true))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Cuts the contour, mapped to chart space and fitted as a Bezier chain, with a vertical
        /// line at the point's chart X. The first crossing within height/150 in Y gives code 1, and
        /// within a fifth of that gives code 2. At the default height of 100 these are about 0.67
        /// and 0.13 chart units.
        /// </summary>
        private int CheckIsInEtaCurve(CombineCurve eatCurve, FeatPoint dpChart, out FeatPoint sectPt)
        {
            sectPt = null;
            FeatPointList eatCurvePtListChart = ToChartPoint(eatCurve.PointInfo);
            double space = _chartHeight / 150.0f;
            List<BezierCurve> cbList = null;

            if (eatCurve.IsClosed)
            {
                cbList = BezierCurveHelper.CreateCloseCurves(eatCurvePtListChart.ToArray());
            }
            else
            {
                cbList = BezierCurveHelper.CreateOpenCurves(eatCurvePtListChart.ToArray());
            }

            FeatPointList sectPts = BezierCurveHelper.GetSectPointsByX(cbList, dpChart.X);
            if (sectPts != null && sectPts.Count > 0)
            {
                foreach (FeatPoint pt in sectPts)
                {
                    if (Math.Abs(pt.Y - dpChart.Y) < space)
                    {
                        sectPt = pt;
                        if (Math.Abs(pt.Y - dpChart.Y) < space * 0.2)
                            return 2;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Extrapolates inside the innermost C contour toward a target efficiency. The target is
        /// _ratedParas.E, or the contour para + 0.2 without a rated point. A target less than 0.1
        /// above the contour returns the contour value. Otherwise the contour is stepped radially
        /// by twentieths of its mean radius until the point falls outside.
        /// </summary>
        private double CalcEta_InMaxCSharp(FeatPoint calcPoint, CombineCurve maxEatCurve, CombineCurve outerEatCurve)
        {
            double ratedEta = maxEatCurve.CurvePara + 0.2;
            if (_ratedParas != null)
            {
                ratedEta = _ratedParas.E;
            }

            if (ratedEta < maxEatCurve.CurvePara + 0.1)
            {
                return maxEatCurve.CurvePara;
            }
            int cur = 0;
            FeatPoint calcPointInChart = ToChartPoint(calcPoint);
            double dis = CalcAverageDisInChart(maxEatCurve.PointInfo);
            int num4Loop = 20;
            double space = Math.Abs(dis / num4Loop);
            double curVal = -space;

            for (cur = 0; cur < num4Loop; cur++)
            {
                FeatPointList curveInloop = GetExtendPtInChartRadialCenter(maxEatCurve.PointInfo, curVal);
                if (!curveInloop.IsInPolygonRight(calcPointInChart, true))
                {
                    if (ratedEta <= maxEatCurve.CurvePara)
                    {
                        double limit = Math.Min(0.2, Math.Abs(maxEatCurve.CurvePara - outerEatCurve.CurvePara));
                        // For example, a contour at 80 with a target of 84 that the point leaves
                        // at step cur = 4 gives 80 + 4 × 5/20 = 81.
                        double space1 = 0.2 * (cur + 1) / num4Loop;
                        double eta = maxEatCurve.CurvePara + space1;
                        return eta;
                    }
                    else
                    {
                        double space1 = Math.Abs(ratedEta - maxEatCurve.CurvePara) * (cur + 1) / num4Loop;
                        double eta = maxEatCurve.CurvePara + space1;
                        return eta;
                    }
                }
                curVal -= space;
            }
            // If the point stays inside through all 20 steps, the gap to the outer contour is
            // added again. For example, 80 and outer 78 give 82.
            return maxEatCurve.CurvePara + maxEatCurve.CurvePara - outerEatCurve.CurvePara;
        }

        /// <summary>
        /// Interpolates between two nested C contours. Starting from the large-eta one, it steps
        /// radially in 10 increments of the gap between their mean radii. It stops at the first
        /// step whose offset curve passes near the point (within 0.41 of a step) or contains it.
        /// </summary>
        private double CalcEta_TwoCshparp(FeatPoint calcPoint, ThroughParaCurve largeEtaCurve, ThroughParaCurve smallEtaCurve)
        {
            int cur = 0;
            double disLarge = CalcAverageDisInChart(largeEtaCurve.PointInfo);
            double disSmall = CalcAverageDisInChart(smallEtaCurve.PointInfo);

            FeatPoint calcPointInChart = ToChartPoint(calcPoint);
            // If the large contour's mean radius is not clearly smaller, only its half on the
            // point's side is measured, so the step size follows that side.
            if (disLarge > disSmall - 0.5)
            {
                //修正计算点

                if (calcPoint.Y > _middlePt.Y)
                {
                    disLarge = CalcAverageDisInChartUp(largeEtaCurve.PointInfo);
                }
                else
                {
                    disLarge = CalcAverageDisInChartDown(largeEtaCurve.PointInfo);
                }
            }

            int num4Loop = 10;
            // The para gap is split into 9 parts. For example, large 80 and small 76 give a
            // paraSpan of about 0.444. A stop at step 3 returns 80 − 1.333 ≈ 78.67, and a stop at
            // step 0 returns 80 − 0.222 ≈ 79.78.
            double paraSpan = Math.Abs((largeEtaCurve.CurvePara - smallEtaCurve.CurvePara) / (num4Loop - 1));
            double distanceSpan = Math.Abs((disSmall - disLarge) / (num4Loop - 1));
            double curDistance = distanceSpan;

            for (cur = 0; cur < num4Loop; cur++)
            {
                FeatPointList innerCurve = GetExtendPtInChartRadialCenter(largeEtaCurve.PointInfo, curDistance);
                double dis = LineHelper.DistancePointToLine(innerCurve, false, calcPointInChart);
                if (dis < distanceSpan * 0.41)
                {
                    if (cur == 0)
                    {
                        if (smallEtaCurve.CurvePara > largeEtaCurve.CurvePara)
                        {
                            return largeEtaCurve.CurvePara + paraSpan / 2.0f;
                        }
                        else
                        {
                            return largeEtaCurve.CurvePara - paraSpan / 2.0f;
                        }
                    }
                    else if (cur == num4Loop - 1)
                    {
                        if (smallEtaCurve.CurvePara > largeEtaCurve.CurvePara)
                        {
                            return smallEtaCurve.CurvePara - paraSpan / 2.0f;
                        }
                        else
                        {
                            return smallEtaCurve.CurvePara + paraSpan / 2.0f;
                        }
                    }
                    else
                    {
                        return (largeEtaCurve.CurvePara - paraSpan * cur);
                    }
                }
                if (innerCurve.IsInPolygonRight(calcPointInChart, true))
                {
                    if (cur == 0)
                    {
                        if (smallEtaCurve.CurvePara > largeEtaCurve.CurvePara)
                        {
                            return largeEtaCurve.CurvePara + paraSpan / 2.0f;
                        }
                        else
                        {
                            return largeEtaCurve.CurvePara - paraSpan / 2.0f;
                        }
                    }
                    else if (cur == num4Loop - 1)
                    {
                        if (smallEtaCurve.CurvePara > largeEtaCurve.CurvePara)
                        {
                            return smallEtaCurve.CurvePara - paraSpan / 2.0f;
                        }
                        else
                        {
                            return smallEtaCurve.CurvePara + paraSpan / 2.0f;
                        }
                    }
                    else
                    {
                        return (largeEtaCurve.CurvePara - paraSpan * cur);
                    }
                }
                curDistance += distanceSpan;
            }
            // No step matched. A small contour that sits nearly on the centre returns its own
            // para; otherwise its para plus half a step is returned.
            if (disSmall < distanceSpan * 0.11)
            {
                return smallEtaCurve.CurvePara;
            }
            else
            {
                return smallEtaCurve.CurvePara + paraSpan / 2.0f;
            }
        }


        /// <summary>
        /// Takes the centre of the bounding box and compares GetAngle1 from it to the first and
        /// second points. It returns false when the first angle is greater, and true for two or
        /// fewer points.
        /// </summary>
        public static bool Is顺时针(List<FeatPoint> points)
        {
            if (points == null || points.Count() <= 2)
            {
                return true;
            }

            IEnumerable<double> xs = points.Select(x => x.X);
            IEnumerable<double> ys = points.Select(y => y.Y);
            FeatPoint middle = new FeatPoint((xs.Min() + xs.Max()) / 2.0f, (ys.Min() + ys.Max()) / 2.0f);
            FeatPoint first = points[0];
            FeatPoint last = points[1];
            // Nudges the centre's Y by 0.01 when either compared point lies level with it.
            if (middle.Y == first.Y || middle.Y == last.Y)
            {
                middle.Y += 0.01;
            }
            double angleFirst = MathHelper.GetAngle1(middle, first);
            double angleLast = MathHelper.GetAngle1(middle, last);
            if (angleFirst > angleLast)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Splits an open C contour into upper and lower runs at its extreme X. The points are
        /// first reversed when Is顺时针 returns true. The chain is resampled at t = 0, 0.2, …, 0.8 of
        /// each Bezier segment, so each segment's end at t = 1 is not sampled.
        /// </summary>
        private void SplitCSharpCurveOpen(ThroughParaCurve csharpCurve, out FeatPointList result_points_up, out FeatPointList result_points_down, out FeatPoint split_pt)
        {
            FeatPointList orginalPCurve = csharpCurve.PointInfo;
            if (Is顺时针(csharpCurve.PointInfo))
            {
                orginalPCurve = new FeatPointList(csharpCurve.PointInfo);
                orginalPCurve.Reverse();
            }

            IEnumerable<double> xs = orginalPCurve.Select(x => x.X);
            IEnumerable<double> ys = orginalPCurve.Select(y => y.Y);
            FeatPoint middle = new FeatPoint((xs.Min() + xs.Max()) / 2.0f, (ys.Min() + ys.Max()) / 2.0f);
            List<BezierCurve> bcList = BezierCurveHelper.CreateOpenCurves(orginalPCurve.ToArray());
            FeatPointList curvePoints = new FeatPointList();
            foreach (BezierCurve itemc in bcList)
            {
                for (int i = 0; i < 5; i++)
                {
                    double ratio = (i * 1.0) / 5;
                    double x1 = itemc.GetX(ratio);
                    double y1 = itemc.GetY(ratio);
                    curvePoints.Add(new FeatPoint(x1, y1));
                }
            }

            int ptCount = curvePoints.Count();

            // If the curve starts right of the centre, it is split at the leftmost sample: the
            // part up to it is "down" and the rest is "up". Otherwise it is split at the rightmost
            // sample with the roles swapped. The split sample belongs to both runs.
            if (orginalPCurve.First().X > middle.X)
            {
                int minIndex = -1;
                double minX = double.MaxValue;
                for (int i = 0; i < ptCount; i++)
                {
                    if (curvePoints[i].X < minX)
                    {
                        minX = curvePoints[i].X;
                        minIndex = i;
                    }
                }
                result_points_down = new FeatPointList();
                for (int i = 0; i <= minIndex; i++)
                {
                    result_points_down.Add(curvePoints[i]);
                }
                result_points_up = new FeatPointList();
                for (int i = minIndex; i < ptCount; i++)
                {
                    result_points_up.Add(curvePoints[i]);
                }
                split_pt = new FeatPoint();
                split_pt.X = curvePoints[minIndex].X;
                split_pt.Y = curvePoints[minIndex].Y;
            }
            else
            {
                int maxIndex = -1;
                double maxX = double.MinValue;
                for (int i = 0; i < ptCount; i++)
                {
                    if (curvePoints[i].X > maxX)
                    {
                        maxX = curvePoints[i].X;
                        maxIndex = i;
                    }
                }
                result_points_up = new FeatPointList();
                for (int i = 0; i <= maxIndex; i++)
                {
                    result_points_up.Add(curvePoints[i]);
                }
                result_points_down = new FeatPointList();
                for (int i = maxIndex; i < ptCount; i++)
                {
                    result_points_down.Add(curvePoints[i]);
                }
                split_pt = new FeatPoint();
                split_pt.X = curvePoints[maxIndex].X;
                split_pt.Y = curvePoints[maxIndex].Y;
            }
        }

        /// <summary>
        /// Closed counterpart. It finds both the leftmost and rightmost samples, and the upper run
        /// wraps from the rightmost through the end back to the leftmost. The points go through an
        /// open Bezier chain even though the contour is closed, and split_pt is always the leftmost
        /// sample.
        /// </summary>
        private void SplitCSharpCurveClose(ThroughParaCurve csharpCurve, out FeatPointList result_points_up, out FeatPointList result_points_down, out FeatPoint split_pt)
        {
            FeatPointList orginalPCurve = new FeatPointList(csharpCurve.PointInfo);
            if (Is顺时针(csharpCurve.PointInfo))
            {
                orginalPCurve.Reverse();
            }

            IEnumerable<double> xs = orginalPCurve.Select(x => x.X);
            IEnumerable<double> ys = orginalPCurve.Select(y => y.Y);
            FeatPoint middle = new FeatPoint((xs.Min() + xs.Max()) / 2.0f, (ys.Min() + ys.Max()) / 2.0f);
            List<BezierCurve> bcList = BezierCurveHelper.CreateOpenCurves(orginalPCurve.ToArray());
            FeatPointList curvePoints = new FeatPointList();
            foreach (BezierCurve itemc in bcList)
            {
                for (int i = 0; i < 5; i++)
                {
                    double ratio = (i * 1.0) / 5;
                    double x1 = itemc.GetX(ratio);
                    double y1 = itemc.GetY(ratio);
                    curvePoints.Add(new FeatPoint(x1, y1));
                }
            }

            int ptCount = curvePoints.Count();
            int minIndex = -1;
            double minX = double.MaxValue;
            int maxIndex = -1;
            double maxX = double.MinValue;
            for (int i = 0; i < ptCount; i++)
            {
                if (curvePoints[i].X < minX)
                {
                    minX = curvePoints[i].X;
                    minIndex = i;
                }
                if (curvePoints[i].X > maxX)
                {
                    maxX = curvePoints[i].X;
                    maxIndex = i;
                }
            }
            // Which wrap-around applies depends on whether the leftmost sample comes before the
            // rightmost one in sample order.
            if (minIndex < maxIndex)
            {
                result_points_up = new FeatPointList();
                for (int i = maxIndex; i < ptCount; i++)
                {
                    result_points_up.Add(curvePoints[i]);
                }
                for (int i = 0; i <= minIndex; i++)
                {
                    result_points_up.Add(curvePoints[i]);
                }
                result_points_down = new FeatPointList();
                for (int i = minIndex; i <= maxIndex; i++)
                {
                    result_points_down.Add(curvePoints[i]);
                }
            }
            else
            {
                result_points_up = new FeatPointList();
                for (int i = 0; i <= maxIndex; i++)
                {
                    result_points_up.Add(curvePoints[i]);
                }
                for (int i = minIndex; i < ptCount; i++)
                {
                    result_points_up.Add(curvePoints[i]);
                }
                result_points_down = new FeatPointList();
                for (int i = maxIndex; i <= minIndex; i++)
                {
                    result_points_down.Add(curvePoints[i]);
                }
            }
            split_pt = new FeatPoint();
            split_pt.X = curvePoints[minIndex].X;
            split_pt.Y = curvePoints[minIndex].Y;
        }

        /// <summary>
        /// Interpolates between one half of a C contour and the max up or down contour. If one half
        /// has fewer than two points, the other half is used. Otherwise the point's H against the
        /// split point picks the half, and the chosen half is passed as the large-eta curve.
        /// </summary>
        private double CalcEta_Cshparp_Horizontal(FeatPoint calcPoint, CurveExpress wrkCurve, ThroughParaCurve csharpCurve)
        {
            FeatPoint splitPt;
            FeatPointList upCurve = new FeatPointList(), topdown = new FeatPointList();
            if (csharpCurve.IsClosed)
            {
                SplitCSharpCurveClose(csharpCurve, out upCurve, out topdown, out splitPt);
            }
            else
            {
                SplitCSharpCurveOpen(csharpCurve, out upCurve, out topdown, out splitPt);
            }


            if (upCurve.Count() < 2)
            {
                ThroughParaCurve newMaxCurveList = new ThroughParaCurve(csharpCurve);
                newMaxCurveList.IsClosed = false;
                newMaxCurveList.PointInfo = topdown;
                return CalcEta_TwoParrelCurve_Down(calcPoint, wrkCurve, newMaxCurveList, _maxEtaDownParaCurve);
            }
            if (topdown.Count() < 2)
            {
                ThroughParaCurve newMaxCurveList = new ThroughParaCurve(csharpCurve);
                newMaxCurveList.IsClosed = false;
                newMaxCurveList.PointInfo = upCurve;
                return CalcEta_TwoParrelCurve_Up(calcPoint, wrkCurve, newMaxCurveList, _maxEtaUpParaCurve);
            }
            if (calcPoint.Y > splitPt.Y)
            {
                ThroughParaCurve newMaxCurveList = new ThroughParaCurve(csharpCurve);
                newMaxCurveList.IsClosed = false;
                newMaxCurveList.PointInfo = upCurve;
                return CalcEta_TwoParrelCurve_Up(calcPoint, wrkCurve, newMaxCurveList, _maxEtaUpParaCurve);
            }
            else
            {
                ThroughParaCurve newMaxCurveList = new ThroughParaCurve(csharpCurve);
                newMaxCurveList.IsClosed = false;
                newMaxCurveList.PointInfo = topdown;
                return CalcEta_TwoParrelCurve_Down(calcPoint, wrkCurve, newMaxCurveList, _maxEtaDownParaCurve);
            }
        }

        /// <summary>
        /// Same as the three-argument version, but the partner curve is supplied by the caller. A
        /// non-null isUpMiddelePt picks the half directly instead of comparing against the split
        /// point.
        /// </summary>
        private double CalcEta_Cshparp_Horizontal(FeatPoint calcPoint, CurveExpress wrkCurve, ThroughParaCurve csharpCurve, ThroughParaCurve horizontCurve, bool? isUpMiddelePt)
        {
            FeatPoint splitPt;
            FeatPointList upCurve = new FeatPointList(), topdown = new FeatPointList();
            if (csharpCurve.IsClosed)
            {
                SplitCSharpCurveClose(csharpCurve, out upCurve, out topdown, out splitPt);
            }
            else
            {
                SplitCSharpCurveOpen(csharpCurve, out upCurve, out topdown, out splitPt);
            }


            if (upCurve.Count() < 2)
            {
                ThroughParaCurve newMaxCurveList = new ThroughParaCurve(csharpCurve);
                newMaxCurveList.IsClosed = false;
                newMaxCurveList.PointInfo = topdown;
                return CalcEta_TwoParrelCurve_Down(calcPoint, wrkCurve, newMaxCurveList, horizontCurve);
            }
            if (topdown.Count() < 2)
            {
                ThroughParaCurve newMaxCurveList = new ThroughParaCurve(csharpCurve);
                newMaxCurveList.IsClosed = false;
                newMaxCurveList.PointInfo = upCurve;
                return CalcEta_TwoParrelCurve_Up(calcPoint, wrkCurve, newMaxCurveList, horizontCurve);
            }
            if (isUpMiddelePt != null)
            {
                if (isUpMiddelePt.Value)
                {
                    ThroughParaCurve newMaxCurveList = new ThroughParaCurve(csharpCurve);
                    newMaxCurveList.IsClosed = false;
                    newMaxCurveList.PointInfo = upCurve;
                    return CalcEta_TwoParrelCurve_Up(calcPoint, wrkCurve, newMaxCurveList, horizontCurve);
                }
                else
                {
                    ThroughParaCurve newMaxCurveList = new ThroughParaCurve(csharpCurve);
                    newMaxCurveList.IsClosed = false;
                    newMaxCurveList.PointInfo = topdown;
                    return CalcEta_TwoParrelCurve_Down(calcPoint, wrkCurve, newMaxCurveList, horizontCurve);
                }
            }

            if (calcPoint.Y > splitPt.Y)
            {
                ThroughParaCurve newMaxCurveList = new ThroughParaCurve(csharpCurve);
                newMaxCurveList.IsClosed = false;
                newMaxCurveList.PointInfo = upCurve;
                return CalcEta_TwoParrelCurve_Up(calcPoint, wrkCurve, newMaxCurveList, horizontCurve);
            }
            else
            {
                ThroughParaCurve newMaxCurveList = new ThroughParaCurve(csharpCurve);
                newMaxCurveList.IsClosed = false;
                newMaxCurveList.PointInfo = topdown;
                return CalcEta_TwoParrelCurve_Down(calcPoint, wrkCurve, newMaxCurveList, horizontCurve);
            }
        }

        /// <summary>
        /// 求解靠上的 导尺
        /// </summary>
        /// <param name="calcPoint"></param>
        /// <param name="wrkCurve"></param>
        /// <param name="largeEtaCurve"></param>
        /// <param name="smallEtaCurve"></param>
        /// <returns></returns>
        private double CalcEta_TwoParrelCurve_Up(FeatPoint calcPoint, CurveExpress wrkCurve, ThroughParaCurve largeEtaCurve, ThroughParaCurve smallEtaCurve)
        {
            if (wrkCurve == null)
            {
                return CalcEta_TwoParrelCurve_Up_Any(calcPoint, largeEtaCurve, smallEtaCurve);
            }
            // A missing or under-three-point contour returns the other contour's para.
            if (smallEtaCurve == null || smallEtaCurve.PointInfo == null || smallEtaCurve.PointInfo.Count() < 3)
            {
                return largeEtaCurve.CurvePara;
            }
            if (largeEtaCurve == null || largeEtaCurve.PointInfo == null || largeEtaCurve.PointInfo.Count() < 3)
            {
                return smallEtaCurve.CurvePara;
            }

            FeatPoint calcPointInChart = ToChartPoint(calcPoint);
            CurveExpress wrkCurveInChart = ToChartPoint(wrkCurve);
            FeatPointList smallCrossPt = BezierCurveHelper.GetCrossPoint(ToChartPoint(smallEtaCurve.PointInfo), wrkCurveInChart);
            FeatPointList largeCrossPt = BezierCurveHelper.GetCrossPoint(ToChartPoint(largeEtaCurve.PointInfo), wrkCurveInChart);
            // If either contour misses the work curve, the region-sweep variant is used instead.
            if (smallCrossPt == null || smallCrossPt.Count() == 0 || largeCrossPt == null || largeCrossPt.Count() == 0)
            {
                return CalcEta_TwoParrelCurve_Up_Any(calcPoint, largeEtaCurve, smallEtaCurve);
            }

            double smallDis = Math.Sqrt(((calcPointInChart.X - smallCrossPt.First().X) * (calcPointInChart.X - smallCrossPt.First().X) + (calcPointInChart.Y - smallCrossPt.First().Y) * (calcPointInChart.Y - smallCrossPt.First().Y)));
            double largeDis = Math.Sqrt(((calcPointInChart.X - largeCrossPt.First().X) * (calcPointInChart.X - largeCrossPt.First().X) + (calcPointInChart.Y - largeCrossPt.First().Y) * (calcPointInChart.Y - largeCrossPt.First().Y)));
            double result = smallEtaCurve.CurvePara + (largeEtaCurve.CurvePara - smallEtaCurve.CurvePara) * smallDis / (smallDis + largeDis);
            result = Math.Round(result, 2);
            return result;
        }

        /// <summary>
        /// Without a work curve, it tests 10 curves, from the large contour (stage 0) through
        /// blends to the small contour (stage 9). Each is closed downward to the box's bottom
        /// corners, and the first curve that lies near the point or contains it decides.
        /// </summary>
        private double CalcEta_TwoParrelCurve_Up_Any(FeatPoint calcPoint, ThroughParaCurve largeEtaCurve, ThroughParaCurve smallEtaCurve)
        {
            if (smallEtaCurve == null || smallEtaCurve.PointInfo == null || smallEtaCurve.PointInfo.Count() < 3)
            {
                return largeEtaCurve.CurvePara;
            }
            if (largeEtaCurve == null || largeEtaCurve.PointInfo == null || largeEtaCurve.PointInfo.Count() < 3)
            {
                return smallEtaCurve.CurvePara;
            }
            int cur = 0;
            FeatPoint calcPointInChart = ToChartPoint(calcPoint);
            int num4Loop = 10;
            for (cur = 0; cur < num4Loop; cur++)
            {
                FeatPointList tempCurve = new FeatPointList(largeEtaCurve.PointInfo.Count() + 4);
                FeatPointList innerCurve = null;
                if (cur == num4Loop - 1)
                {
                    innerCurve = ToChartPoint(smallEtaCurve.PointInfo);
                }
                else if (cur == 0)
                {
                    innerCurve = ToChartPoint(largeEtaCurve.PointInfo);
                }
                else
                {
                    double ratio = cur * 1.0 / (num4Loop - 1);
                    innerCurve = GetExtendPtInChartOffsetRatio(largeEtaCurve.PointInfo, smallEtaCurve.PointInfo, ratio);
                }
                // Orders each curve left to right so the corner points close the polygon without
                // crossing it.
                if (innerCurve.First().X > innerCurve.Last().X)
                {
                    innerCurve.Reverse();
                }

                tempCurve.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MinX), ToChartPointH(_qhCurveBoundary.MinY)));
                tempCurve.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MinX), innerCurve.First().Y));
                tempCurve.AddRange(innerCurve);
                tempCurve.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MaxX), innerCurve.Last().Y));
                tempCurve.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MaxX), ToChartPointH(_qhCurveBoundary.MinY)));

                // "Near" means within width/200 chart units, 0.5 at the default width.
                double limit = _chartWidth / 200.0f;
                double dis = LineHelper.DistancePointToLine(tempCurve, false, calcPointInChart);
                if (dis < limit)
                {
                    if (cur == 0)
                    {
                        return largeEtaCurve.CurvePara;
                    }
                    else if (cur == num4Loop - 1)
                    {
                        return smallEtaCurve.CurvePara;
                    }
                    else
                    {
                        // Stages are blended at cur/9 but valued at cur/10. For example, large 80
                        // and small 70 at stage 3 give 80 − 3 = 77.
                        double space1 = (largeEtaCurve.CurvePara - smallEtaCurve.CurvePara) * cur / num4Loop;
                        double eta = largeEtaCurve.CurvePara - space1;
                        return eta;
                    }
                }
                if (tempCurve.IsInPolygonRight(calcPointInChart, true))
                {
                    if (cur == 0)
                    {
                        if (smallEtaCurve.CurvePara > largeEtaCurve.CurvePara)
                        {
                            // Inside at stage 0 moves half a tenth of the gap, at least 0.02,
                            // toward the small contour. For example, a gap of 10 gives 79.5.
                            return largeEtaCurve.CurvePara + Math.Max(0.02, Math.Abs(largeEtaCurve.CurvePara - smallEtaCurve.CurvePara) * 0.5 / num4Loop);
                        }
                        else
                        {
                            return largeEtaCurve.CurvePara - Math.Max(0.02, Math.Abs(largeEtaCurve.CurvePara - smallEtaCurve.CurvePara) * 0.5 / num4Loop);
                        }
                    }
                    else if (cur == num4Loop - 1)
                    {
                        if (smallEtaCurve.CurvePara > largeEtaCurve.CurvePara)
                        {
                            return smallEtaCurve.CurvePara - Math.Max(0.02, Math.Abs(largeEtaCurve.CurvePara - smallEtaCurve.CurvePara) * 0.5 / num4Loop);
                        }
                        else
                        {
                            return smallEtaCurve.CurvePara + Math.Max(0.02, Math.Abs(largeEtaCurve.CurvePara - smallEtaCurve.CurvePara) * 0.5 / num4Loop);
                        }
                    }
                    else
                    {
                        double space1 = (largeEtaCurve.CurvePara - smallEtaCurve.CurvePara) * cur / num4Loop;
                        double eta = largeEtaCurve.CurvePara - space1;
                        return eta;
                    }
                }
            }
            return smallEtaCurve.CurvePara;
        }

        /// <summary>
        /// 求解靠下 的 导尺
        /// </summary>
        /// <param name="calcPoint"></param>
        /// <param name="wrkCurve"></param>
        /// <param name="largeEtaCurve"></param>
        /// <param name="smallEtaCurve"></param>
        /// <returns></returns>
        private double CalcEta_TwoParrelCurve_Down(FeatPoint calcPoint, CurveExpress wrkCurve, ThroughParaCurve largeEtaCurve, ThroughParaCurve smallEtaCurve)
        {
            if (wrkCurve == null)
            {
                return CalcEta_TwoParrelCurve_Down_Any(calcPoint, largeEtaCurve, smallEtaCurve);
            }
            if (smallEtaCurve == null || smallEtaCurve.PointInfo == null || smallEtaCurve.PointInfo.Count() < 3)
            {
                return largeEtaCurve.CurvePara;
            }
            if (largeEtaCurve == null || largeEtaCurve.PointInfo == null || largeEtaCurve.PointInfo.Count() < 3)
            {
                return smallEtaCurve.CurvePara;
            }

            FeatPoint calcPointInChart = ToChartPoint(calcPoint);
            CurveExpress wrkCurveInChart = ToChartPoint(wrkCurve);
            FeatPointList smallCrossPt = BezierCurveHelper.GetCrossPoint(ToChartPoint(smallEtaCurve.PointInfo), wrkCurveInChart);
            FeatPointList largeCrossPt = BezierCurveHelper.GetCrossPoint(ToChartPoint(largeEtaCurve.PointInfo), wrkCurveInChart);
            if (smallCrossPt == null || smallCrossPt.Count() == 0 || largeCrossPt == null || largeCrossPt.Count() == 0)
            {
                return CalcEta_TwoParrelCurve_Down_Any(calcPoint, largeEtaCurve, smallEtaCurve);
            }

            double smallDis = Math.Sqrt(((calcPointInChart.X - smallCrossPt.First().X) * (calcPointInChart.X - smallCrossPt.First().X) + (calcPointInChart.Y - smallCrossPt.First().Y) * (calcPointInChart.Y - smallCrossPt.First().Y)));
            double largeDis = Math.Sqrt(((calcPointInChart.X - largeCrossPt.First().X) * (calcPointInChart.X - largeCrossPt.First().X) + (calcPointInChart.Y - largeCrossPt.First().Y) * (calcPointInChart.Y - largeCrossPt.First().Y)));
            double result = smallEtaCurve.CurvePara + (largeEtaCurve.CurvePara - smallEtaCurve.CurvePara) * smallDis / (smallDis + largeDis);
            result = Math.Round(result, 2);
            return result;
        }

        /// <summary>
        /// Lower-half sweep. Each stage curve is closed upward through the top corners at MaxY
        /// instead of the bottom ones, and unlike the up variant it does not check point counts.
        /// </summary>
        private double CalcEta_TwoParrelCurve_Down_Any(FeatPoint calcPoint, ThroughParaCurve largeEtaCurve, ThroughParaCurve smallEtaCurve)
        {
            if (smallEtaCurve == null)
            {
                return largeEtaCurve.CurvePara;
            }
            if (largeEtaCurve == null)
            {
                return smallEtaCurve.CurvePara;
            }
            int cur = 0;
            FeatPoint calcPointInChart = ToChartPoint(calcPoint);

            int num4Loop = 10;
            for (cur = 0; cur < num4Loop; cur++)
            {
                FeatPointList tempCurve = null;
                tempCurve = new FeatPointList(largeEtaCurve.PointInfo.Count() + 4);

                FeatPointList innerCurve = null;
                if (cur == num4Loop - 1)
                {
                    innerCurve = ToChartPoint(smallEtaCurve.PointInfo);
                }
                else if (cur == 0)
                {
                    innerCurve = ToChartPoint(largeEtaCurve.PointInfo);
                }
                else
                {
                    double ratio = cur * 1.0 / (num4Loop - 1);
                    innerCurve = GetExtendPtInChartOffsetRatio(largeEtaCurve.PointInfo, smallEtaCurve.PointInfo, ratio);
                }

                if (innerCurve.First().X > innerCurve.Last().X)
                {
                    innerCurve.Reverse();
                }

                tempCurve.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MinX), ToChartPointH(_qhCurveBoundary.MaxY)));
                tempCurve.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MinX), innerCurve.First().Y));
                tempCurve.AddRange(innerCurve);
                tempCurve.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MaxX), innerCurve.Last().Y));
                tempCurve.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MaxX), ToChartPointH(_qhCurveBoundary.MaxY)));

                double limit = _chartWidth / 200.0f;
                double dis = LineHelper.DistancePointToLine(tempCurve, false, calcPointInChart);
                if (dis < limit)
                {
                    if (cur == 0)
                    {
                        return largeEtaCurve.CurvePara;
                    }
                    if (cur == num4Loop - 1)
                    {
                        return smallEtaCurve.CurvePara;
                    }
                    double space1 = (largeEtaCurve.CurvePara - smallEtaCurve.CurvePara) * cur / num4Loop;
                    double eta = largeEtaCurve.CurvePara - space1;
                    return eta;
                }
                if (tempCurve.IsInPolygonRight(calcPointInChart, true))
                {
                    if (cur == 0)
                    {
                        if (smallEtaCurve.CurvePara > largeEtaCurve.CurvePara)
                        {
                            return largeEtaCurve.CurvePara + Math.Max(0.02, Math.Abs(largeEtaCurve.CurvePara - smallEtaCurve.CurvePara) * 0.5 / num4Loop);
                        }
                        return largeEtaCurve.CurvePara - Math.Max(0.02, Math.Abs(largeEtaCurve.CurvePara - smallEtaCurve.CurvePara) * 0.5 / num4Loop);
                    }
                    else if (cur == num4Loop - 1)
                    {
                        if (smallEtaCurve.CurvePara > largeEtaCurve.CurvePara)
                        {
                            return smallEtaCurve.CurvePara - Math.Max(0.02, Math.Abs(largeEtaCurve.CurvePara - smallEtaCurve.CurvePara) * 0.5 / num4Loop);
                        }
                        return smallEtaCurve.CurvePara + Math.Max(0.02, Math.Abs(largeEtaCurve.CurvePara - smallEtaCurve.CurvePara) * 0.5 / num4Loop);
                    }
                    else
                    {
                        double space1 = (largeEtaCurve.CurvePara - smallEtaCurve.CurvePara) * cur / num4Loop;
                        double eta = largeEtaCurve.CurvePara - space1;
                        return eta;
                    }
                }
            }
            return smallEtaCurve.CurvePara;
        }

        /// <summary>
        /// Extrapolates beyond the outermost down contour. It steps outward from the small-eta
        /// contour by the radius gap between the two contours, up to 39 times. At each step it
        /// lowers the value by a ninth of their para gap until the point is near or inside.
        /// </summary>
        private double CalcEta_OutParrelCurve_Down(FeatPoint calcPoint, ThroughParaCurve largeEtaCurve, ThroughParaCurve smallEtaCurve)
        {
            if (smallEtaCurve == null)
            {
                return largeEtaCurve.CurvePara;
            }
            if (largeEtaCurve == null)
            {
                return smallEtaCurve.CurvePara;
            }
            int cur = 0;
            FeatPoint calcPointInChart = ToChartPoint(calcPoint);
            double disLarge = CalcAverageDisInChart(largeEtaCurve.PointInfo);
            double disSmall = CalcAverageDisInChart(smallEtaCurve.PointInfo);

            int num4Loop = 10;
            double paraSpan = Math.Abs((largeEtaCurve.CurvePara - smallEtaCurve.CurvePara) / (num4Loop - 1));
            double distanceSpan = Math.Abs((disSmall - disLarge) / (num4Loop - 1));
            double curDistance = distanceSpan;
            //剩下最后一根线是不会消失的，这里没有计算
            int num42Loop = 40;
            for (cur = 1; cur < num42Loop; cur++)
            {
                FeatPointList innerCurve = GetExtendPtInChartRadialCenter(smallEtaCurve.PointInfo, curDistance);

                double dis = LineHelper.DistancePointToLine(innerCurve, false, calcPointInChart);
                if (dis < distanceSpan * 0.45)
                {
                    // For example, large 80 and small 76 give a paraSpan of about 0.444, so a stop
                    // at step 2 returns about 75.11.
                    return (smallEtaCurve.CurvePara - paraSpan * cur);
                }

                FeatPointList pts = new FeatPointList();
                IOrderedEnumerable<FeatPoint> sortCurveInChart = innerCurve.OrderBy(x => x.X);
                pts.Add(ToChartPoint(new FeatPoint(_qhCurveBoundary.MinX, _qhCurveBoundary.MaxY)));
                pts.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MinX), sortCurveInChart.First().Y));
                pts.AddRange(sortCurveInChart);
                pts.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MaxX), sortCurveInChart.Last().Y));
                pts.Add(ToChartPoint(new FeatPoint(_qhCurveBoundary.MaxX, _qhCurveBoundary.MaxY)));
                if (pts.IsInPolygonRight(calcPointInChart, true))
                {
                    return (smallEtaCurve.CurvePara - paraSpan * cur);
                }
                curDistance += distanceSpan;
            }
            // No stop within 39 steps gives small − 40 × paraSpan; for the example above, about
            // 58.22.
            return (smallEtaCurve.CurvePara - paraSpan * num42Loop);
        }

        /// <summary>
        /// Upper counterpart: each offset curve is closed with end points at the middle H instead
        /// of the top corners, matching the region-1 polygons in CalculatePointEta.
        /// </summary>
        private double CalcEta_OutParrelCurve_Up(FeatPoint calcPoint, ThroughParaCurve largeEtaCurve, ThroughParaCurve smallEtaCurve)
        {
            if (smallEtaCurve == null)
            {
                return largeEtaCurve.CurvePara;
            }
            if (largeEtaCurve == null)
            {
                return smallEtaCurve.CurvePara;
            }
            int cur = 0;
            FeatPoint calcPointInChart = ToChartPoint(calcPoint);
            double disLarge = CalcAverageDisInChart(largeEtaCurve.PointInfo);
            double disSmall = CalcAverageDisInChart(smallEtaCurve.PointInfo);

            int num4Loop = 10;
            double paraSpan = Math.Abs((largeEtaCurve.CurvePara - smallEtaCurve.CurvePara) / (num4Loop - 1));
            double distanceSpan = Math.Abs((disSmall - disLarge) / (num4Loop - 1));

            int num42Loop = 40;
            double curDistance = distanceSpan;
            for (cur = 1; cur < num42Loop; cur++)
            {
                FeatPointList innerCurve = GetExtendPtInChartRadialCenter(smallEtaCurve.PointInfo, curDistance);

                double dis = LineHelper.DistancePointToLine(innerCurve, false, calcPointInChart);
                if (dis < distanceSpan * 0.45)
                {
                    return (smallEtaCurve.CurvePara - paraSpan * cur);
                }

                FeatPointList pts = new FeatPointList();
                IOrderedEnumerable<FeatPoint> sortCurveInChart = innerCurve.OrderBy(x => x.X);
                pts.Add(ToChartPoint(new FeatPoint(_qhCurveBoundary.MinX, _middlePt.Y)));
                pts.AddRange(sortCurveInChart);
                pts.Add(ToChartPoint(new FeatPoint(_qhCurveBoundary.MaxX, _middlePt.Y)));
                if (pts.IsInPolygonRight(calcPointInChart, true))
                {
                    return (smallEtaCurve.CurvePara - paraSpan * cur);
                }
                curDistance += distanceSpan;
            }
            return (smallEtaCurve.CurvePara - paraSpan * num42Loop);
        }

        #region 调试时候取得的点和曲线
        /// <summary>
        /// Lists returned as stored by the two getters and reset to null by ClearCheckObjInfo.
        /// </summary>
        private List<FeatPoint> _points4Check = null;
        private List<FeatPointList> _curves4Check = null;

        public void ClearCheckObjInfo()
        {
            _curves4Check = null;
            _points4Check = null;
        }

        public List<FeatPoint> GetPoints4Check()
        {
            return _points4Check;
        }

        public List<FeatPointList> GetCurves4Check()
        {
            return _curves4Check;
        }
        #endregion
        #region the unused methods
        /// <summary>
        /// Radial sweep between two contours. Each offset curve is either closed against the box,
        /// downward when isUpMiddelePt is true and upward otherwise, or used as is when the first
        /// curve is a C shape. The first offset that lies within 0.51 of a step or contains the
        /// point decides.
        /// </summary>
        private double CalcWrkE2_old(FeatPoint calcPoint, ThroughParaCurve beforeCurve, ThroughParaCurve afterCurve, bool beforeCurveIsCshparp, bool isUpMiddelePt)
        {
            int cur = 0;
            double disBev = CalcAverageDisInChart(beforeCurve.PointInfo);
            double disAfter = CalcAverageDisInChart(afterCurve.PointInfo);

            FeatPoint calcPointInChart = ToChartPoint(calcPoint);
            if (disBev > disAfter - 0.5)
            {
                //修正计算点

                if (calcPoint.Y > _middlePt.Y)
                {
                    disBev = CalcAverageDisInChartUp(beforeCurve.PointInfo);
                }
                else
                {
                    disBev = CalcAverageDisInChartDown(beforeCurve.PointInfo);
                }
            }

            int num4Loop = 10;
            double distanceSpan = Math.Abs((disAfter - disBev) / (num4Loop - 1));
            double curDistance = distanceSpan;
            for (cur = 0; cur < num4Loop; cur++)
            {
                FeatPointList innerCurve = null;
                if (!beforeCurveIsCshparp)
                {
                    if (isUpMiddelePt)
                    {
                        innerCurve = new FeatPointList(beforeCurve.PointInfo.Count() + 4);
                        FeatPointList tempPointList = null;
                        if (cur == num4Loop - 1)
                        {
                            tempPointList = ToChartPoint(afterCurve.PointInfo);
                        }
                        else
                        {
                            tempPointList = GetExtendPtInChartRadialCenter(beforeCurve.PointInfo, curDistance);
                        }
                        innerCurve.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MinX), tempPointList.First().Y));
                        innerCurve.AddRange(tempPointList);
                        innerCurve.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MaxX), tempPointList.Last().Y));
                        // The box corners are placed at whichever end the polyline starts from, so
                        // the closing edges do not cross it.
                        if (tempPointList.First().X < tempPointList.Last().X)
                        {
                            innerCurve.Insert(0, new FeatPoint(ToChartPointQ(_qhCurveBoundary.MinX), ToChartPointH(_qhCurveBoundary.MinY)));
                            innerCurve.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MaxX), ToChartPointH(_qhCurveBoundary.MinY)));
                        }
                        else
                        {
                            innerCurve.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MinX), ToChartPointH(_qhCurveBoundary.MinY)));
                            innerCurve.Insert(0, new FeatPoint(ToChartPointQ(_qhCurveBoundary.MaxX), ToChartPointH(_qhCurveBoundary.MinY)));
                        }
                    }
                    else
                    {
                        innerCurve = new FeatPointList(beforeCurve.PointInfo.Count() + 4);
                        FeatPointList tempPointList = GetExtendPtInChartRadialCenter(beforeCurve.PointInfo, curDistance);
                        innerCurve.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MinX), tempPointList.First().Y));
                        innerCurve.AddRange(tempPointList);
                        innerCurve.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MaxX), tempPointList.Last().Y));
                        if (tempPointList.First().X < tempPointList.Last().X)
                        {
                            innerCurve.Insert(0, new FeatPoint(ToChartPointQ(_qhCurveBoundary.MinX), ToChartPointH(_qhCurveBoundary.MaxY)));
                            innerCurve.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MaxX), ToChartPointH(_qhCurveBoundary.MaxY)));
                        }
                        else
                        {
                            innerCurve.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MinX), ToChartPointH(_qhCurveBoundary.MaxY)));
                            innerCurve.Insert(0, new FeatPoint(ToChartPointQ(_qhCurveBoundary.MaxX), ToChartPointH(_qhCurveBoundary.MaxY)));
                        }
                    }
                }
                else
                {
                    innerCurve = GetExtendPtInChartRadialCenter(beforeCurve.PointInfo, curDistance);
                }

                double dis = LineHelper.DistancePointToLine(innerCurve, false, calcPointInChart);

                if (dis < distanceSpan * 0.51)
                {
                    if (cur == 0)
                    {
                        return beforeCurve.CurvePara;
                    }
                    if (cur == num4Loop - 1)
                    {
                        return afterCurve.CurvePara;
                    }
                    double space1 = (beforeCurve.CurvePara - afterCurve.CurvePara) * cur / num4Loop;
                    double eta = beforeCurve.CurvePara - space1;
                    return eta;
                }
                if (innerCurve.IsInPolygonRight(calcPointInChart, true))
                {
                    if (cur == 0)
                    {
                        if (afterCurve.CurvePara > beforeCurve.CurvePara)
                        {
                            return beforeCurve.CurvePara + Math.Abs(beforeCurve.CurvePara - afterCurve.CurvePara) * 0.5 / num4Loop;
                        }
                        return beforeCurve.CurvePara - Math.Abs(beforeCurve.CurvePara - afterCurve.CurvePara) * 0.5 / num4Loop;
                    }
                    else if (cur == num4Loop - 1)
                    {
                        if (afterCurve.CurvePara > beforeCurve.CurvePara)
                        {
                            return afterCurve.CurvePara - Math.Abs(beforeCurve.CurvePara - afterCurve.CurvePara) * 0.5 / num4Loop;
                        }
                        return afterCurve.CurvePara + Math.Abs(beforeCurve.CurvePara - afterCurve.CurvePara) * 0.5 / num4Loop;
                    }
                    else
                    {
                        double space1 = (beforeCurve.CurvePara - afterCurve.CurvePara) * cur / num4Loop;
                        double eta = beforeCurve.CurvePara - space1;
                        return eta;
                    }
                }
                curDistance += distanceSpan;
            }

            return afterCurve.CurvePara;
        }

        /// <summary>
        /// Radial sweep outward from a C contour toward another contour in 10 steps, with the same
        /// half-side radius correction as CalcEta_TwoCshparp. The first offset within 0.41 of a
        /// step or containing the point decides.
        /// </summary>
        private double CalcEta_Cshparp_Horizont_old(FeatPoint calcPoint, ThroughParaCurve csharpCurve, ThroughParaCurve horizontCurve, bool isUpMiddelePt)
        {

            int cur = 0;
            double disCshparp = CalcAverageDisInChart(csharpCurve.PointInfo);
            double disHor = CalcAverageDisInChart(horizontCurve.PointInfo);

            FeatPoint calcPointInChart = ToChartPoint(calcPoint);
            if (disCshparp > disHor - 0.5)
            {
                //修正计算点

                if (calcPoint.Y > _middlePt.Y)
                {
                    disCshparp = CalcAverageDisInChartUp(csharpCurve.PointInfo);
                }
                else
                {
                    disCshparp = CalcAverageDisInChartDown(csharpCurve.PointInfo);
                }
            }

            int num4Loop = 10;
            double distanceSpan = Math.Abs((disHor - disCshparp) / (num4Loop - 1));
            double curDistance = distanceSpan;
            for (cur = 0; cur < num4Loop; cur++)
            {
                FeatPointList innerCurve = null;

                innerCurve = GetExtendPtInChartRadialCenter(csharpCurve.PointInfo, curDistance);

                double dis = LineHelper.DistancePointToLine(innerCurve, false, calcPointInChart);
                if (dis < distanceSpan * 0.41)
                {
                    if (cur == 0)
                    {
                        return csharpCurve.CurvePara;
                    }
                    if (cur == num4Loop - 1)
                    {
                        return horizontCurve.CurvePara;
                    }
                    double space1 = (csharpCurve.CurvePara - horizontCurve.CurvePara) * cur / num4Loop;
                    double eta = csharpCurve.CurvePara - space1;
                    return eta;
                }
                if (innerCurve.IsInPolygonRight(calcPointInChart, true))
                {
                    if (cur == 0)
                    {
                        if (horizontCurve.CurvePara > csharpCurve.CurvePara)
                        {
                            return csharpCurve.CurvePara + Math.Abs(csharpCurve.CurvePara - horizontCurve.CurvePara) * 0.5 / num4Loop;
                        }
                        return csharpCurve.CurvePara - Math.Abs(csharpCurve.CurvePara - horizontCurve.CurvePara) * 0.5 / num4Loop;
                    }
                    else if (cur == num4Loop - 1)
                    {
                        if (horizontCurve.CurvePara > csharpCurve.CurvePara)
                        {
                            return horizontCurve.CurvePara - Math.Abs(csharpCurve.CurvePara - horizontCurve.CurvePara) * 0.5 / num4Loop;
                        }
                        return horizontCurve.CurvePara + Math.Abs(csharpCurve.CurvePara - horizontCurve.CurvePara) * 0.5 / num4Loop;
                    }
                    else
                    {
                        double space1 = (csharpCurve.CurvePara - horizontCurve.CurvePara) * cur / num4Loop;
                        double eta = csharpCurve.CurvePara - space1;
                        return eta;
                    }
                }

                curDistance += distanceSpan;
            }

            return horizontCurve.CurvePara;
        }

        /// <summary>
        /// 在没有工况尺时候计算效率
        /// </summary>
        /// <param name="calcPoint"></param>
        /// <param name="wrkE"></param>
        /// <param name="errInfo"></param>
        /// <returns></returns>
        private bool CalculatePointEtaAnyPosi_old(FeatPoint calcPoint, ref double wrkE, ref string errInfo)
        {
            wrkE = -1.0;
            if (calcPoint == null)
            {
                return false;
            }
            if (_equalCurveE == null || _equalCurveE.Count() < 2)
            {
                return false;
            }
            if (_qhCurveBoundary == null)
            {
                return false;
            }
            double eatMin = _equalCurveE.Select(x => x.CurvePara).Min();
            if (calcPoint.X < _qhCurveBoundary.MinX * 0.95 || calcPoint.X > _qhCurveBoundary.MaxX * 1.05)
            {
                wrkE = eatMin;
                errInfo = "已超出范围5";
                return false;
            }
            if (calcPoint.Y < _qhCurveBoundary.MinY * 0.95 || calcPoint.Y > _qhCurveBoundary.MaxY * 1.05)
            {
                wrkE = eatMin;
                errInfo = "已超出范围6";
                return false;
            }


            if (CalculatePointEtaInEqualCurve(calcPoint, _upEtaCurves, _cEtaCurves, _downEtaCurves, ref wrkE, ref errInfo))
            {
                return true;
            }
            FeatPoint calcPointInChart = ToChartPoint(calcPoint);

            if (_cEtaCurves != null && _cEtaCurves.Count > 0)
            {
                CombineCurve minEatCurve = _cEtaCurves.Last();
                if (CheckPtInInner4CSharp(calcPoint, minEatCurve))
                {
                    if (!_isLargeMaxEtaCurveEnable)
                    {
                        wrkE = minEatCurve.CurvePara;
                    }
                    else
                    {
                        CombineCurve preParaCurve = null;
                        if (_cEtaCurves.Count > 1)
                        {
                            preParaCurve = _cEtaCurves[_cEtaCurves.Count - 2];
                        }
                        else
                        {
                            if (calcPoint.Y > _middlePt.Y)
                            {
                                preParaCurve = _upEtaCurves != null && _upEtaCurves.Count > 0 ? _upEtaCurves.Last() : _cEtaCurves.Last();
                            }
                            else
                            {
                                preParaCurve = _downEtaCurves != null && _downEtaCurves.Count > 0 ? _downEtaCurves.Last() : _cEtaCurves.Last();
                            }
                        }

                        wrkE = CalcEta_InMaxCSharp(calcPoint, minEatCurve, preParaCurve);
                    }

                    return true;
                }

                for (int posi = _cEtaCurves.Count - 2; posi >= 0; posi--)
                {
                    CombineCurve bevCurve = _cEtaCurves[posi];
                    if (CheckPtInInner4CSharp(calcPoint, bevCurve))
                    {
                        CombineCurve afterCurve = _cEtaCurves[posi + 1];
                        wrkE = CalcEta_TwoCshparp(calcPoint, afterCurve, bevCurve);
                        return true;
                    }
                }

            }

            int intPosi4Eta = CalcPointPosi4Eta(calcPoint);
            if (intPosi4Eta == 1 && _upEtaCurves != null && _upEtaCurves.Count > 0)
            {
                for (int posi = _upEtaCurves.Count - 1; posi >= 0; posi--)
                {
                    CombineCurve tempCurve = _upEtaCurves[posi];
                    FeatPointList curveInChart = ToChartPoint(tempCurve.PointInfo);
                    FeatPointList pts = new FeatPointList();
                    pts.Add(ToChartPoint(new FeatPoint(_qhCurveBoundary.MinX, _middlePt.Y)));
                    pts.AddRange(curveInChart.OrderBy(x => x.X));
                    pts.Add(ToChartPoint(new FeatPoint(_qhCurveBoundary.MaxX, _middlePt.Y)));
                    if (pts.IsInPolygonRight(calcPointInChart, true))
                    {
                        if (posi == _upEtaCurves.Count - 1)
                        {
                            if (_cEtaCurves == null || _cEtaCurves.Count == 0)
                            {
                                wrkE = tempCurve.CurvePara + 0.1;
                            }
                            else
                            {
                                CombineCurve bev = tempCurve;
                                CombineCurve after = _cEtaCurves.Last();
                                // With no work curve, the horizontal interpolators fall through to
                                // their region-sweep variants.
                                wrkE = CalcEta_Cshparp_Horizontal(calcPoint, null, after, bev, true);
                            }
                        }
                        else
                        {
                            CombineCurve before = _upEtaCurves[posi + 1];
                            CombineCurve after = tempCurve;
                            wrkE = CalcEta_TwoParrelCurve_Up(calcPoint, null, before, after);
                        }
                        return true;
                    }
                }
            }
            else if (intPosi4Eta == 3 && _downEtaCurves != null && _downEtaCurves.Count > 0)
            {
                for (int posi = _downEtaCurves.Count - 1; posi >= 0; posi--)
                {
                    CombineCurve tempCurve = _downEtaCurves[posi];
                    FeatPointList curveInChart = ToChartPoint(tempCurve.PointInfo);
                    FeatPointList pts = new FeatPointList();
                    IOrderedEnumerable<FeatPoint> sortCurveInChart = curveInChart.OrderBy(x => x.X);
                    pts.Add(ToChartPoint(new FeatPoint(_qhCurveBoundary.MinX, _qhCurveBoundary.MaxY)));
                    pts.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MinX), sortCurveInChart.First().Y));
                    pts.AddRange(sortCurveInChart);
                    pts.Add(new FeatPoint(ToChartPointQ(_qhCurveBoundary.MaxX), sortCurveInChart.Last().Y));
                    pts.Add(ToChartPoint(new FeatPoint(_qhCurveBoundary.MaxX, _qhCurveBoundary.MaxY)));
                    if (pts.IsInPolygonRight(calcPointInChart, true))
                    {
                        if (posi == _downEtaCurves.Count - 1)
                        {
                            if (_cEtaCurves == null || _cEtaCurves.Count == 0)
                            {
                                wrkE = tempCurve.CurvePara + 0.1;
                            }
                            else
                            {
                                CombineCurve bev = tempCurve;
                                CombineCurve after = _cEtaCurves.Last();
                                wrkE = CalcEta_Cshparp_Horizontal(calcPoint, null, after, bev, false);
                            }
                        }
                        else
                        {
                            CombineCurve bev = _downEtaCurves[posi + 1];
                            CombineCurve after = tempCurve;
                            wrkE = CalcEta_TwoParrelCurve_Down(calcPoint, null, bev, after);
                        }
                        return true;
                    }
                }
            }
            else if (intPosi4Eta == 2)
            {
                if (_cEtaCurves == null || _cEtaCurves.Count == 0)
                {
                    wrkE = Math.Max(_maxEtaUpParaCurve == null ? 0 : _maxEtaUpParaCurve.CurvePara, _maxEtaDownParaCurve == null ? 0 : _maxEtaDownParaCurve.CurvePara) + 0.1;
                }
                else
                {
                    wrkE = CalcEta_Cshparp_Horizontal(calcPoint, null, _cEtaCurves.First());
                }
                return true;
            }
            else if (intPosi4Eta == 11 && _upEtaCurves != null && _upEtaCurves.Count > 0)
            {
                if (_upEtaCurves.Count() > 1)
                {
                    CombineCurve minPara = _upEtaCurves[0];
                    CombineCurve maxPara = _upEtaCurves[1];
                    wrkE = CalcEta_OutParrelCurve_Up(calcPoint, maxPara, minPara);
                    return true;
                }
                else
                {
                    double minEatPara = _upEtaCurves.Select(x => x.CurvePara).Min();
                    wrkE = minEatPara;
                    return true;
                }
            }
            else if (intPosi4Eta == 13 && _downEtaCurves != null && _downEtaCurves.Count > 0)
            {
                if (_downEtaCurves.Count() > 1)
                {
                    CombineCurve minPara = _downEtaCurves[0];
                    CombineCurve maxPara = _downEtaCurves[1];
                    wrkE = CalcEta_OutParrelCurve_Down(calcPoint, maxPara, minPara);
                    return true;
                }
                else
                {
                    double minEatPara = _downEtaCurves.Select(x => x.CurvePara).Min();
                    wrkE = minEatPara;
                    return true;
                }
            }

            // Same fallback as the main method: the lowest contour para with an out-of-range error
            // text.
            wrkE = eatMin;
            errInfo = "已超出范围9";
            return false;
        }
        #endregion
        #endregion

        #endregion

        #endregion
    }
}
