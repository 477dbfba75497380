/*
 * Derives an NPSH curve for a working value that lies between a maximum and a minimum value. It
 * starts from curves given at the maximum and, optionally, at the minimum, and handles three
 * shapes: point lists, CurveExpress and CurveExpressStartLine. Each GetSimuParas overload first
 * returns an input unchanged when the working value is below 1 or within 2 of the maximum or the
 * minimum. Otherwise _method picks a branch: 一次方换算 scales every point, the blend branch mixes the
 * two curves by PsRatio, and the fallback keeps the maximum curve. Results then pass through a
 * TrimMaxFlow overload that cuts flow at _maxFlow, which the group overload overwrites before it
 * calls the curve overload.
 */
using System;
using System.Collections.Generic;
using Elnotra.Model;
using System.Linq;


namespace Elnotra.Common
{
    public class SimuNpshCalcer
    {
        /// <summary>
        /// Selects the branch in every GetSimuParas overload. Only 一次方换算 and 最大汽蚀线切除 are tested by
        /// name; any other value takes the blending branch when a minimum curve exists and
        /// _minValue is at least 1.
        /// </summary>
        eSimuCalcNpshMethod _method;
        double _maxValue;
        double _minValue;
        /// <summary>
        /// When this is below 1, every GetSimuParas overload returns the maximum input unchanged,
        /// so the scaling lambdas never run with a working value of zero.
        /// </summary>
        double _wrkValue;
        /// <summary>
        /// Flow cut-off used by TrimMaxFlow, and any value below 1 disables trimming. The group
        /// overload of GetSimuParas replaces it, so that change persists for later calls on the
        /// same instance.
        /// </summary>
        double _maxFlow;
        /// <summary>
        /// Maps a flow at the maximum value to the flow at the working value. Only the 一次方换算 branch
        /// uses it.
        /// </summary>
        Func<double, double> _flowCalculater;

        public SimuNpshCalcer(eSimuCalcNpshMethod method, double maxValue,
            double wrkValue, double minValue, double max_flow, Func<double, double> flowCalculater)
        {
            _method = method;
            _maxValue = maxValue;
            _wrkValue = wrkValue;
            _minValue = minValue;
            _maxFlow = max_flow;

            // With no delegate given, flow is divided by maxValue/wrkValue: for maxValue 2900 and
            // wrkValue 1450, a flow of 100 becomes 50.
            if (flowCalculater == null)
            {
                _flowCalculater = originQ =>
                {
                    double rdoRange = Math.Pow(_maxValue / _wrkValue, 1);
                    double realQ = originQ / rdoRange;

                    return realQ;
                };
            }
            else
            {
                _flowCalculater = flowCalculater;
            }
        }

        public SimuNpshCalcer(eSimuCalcNpshMethod method, double maxValue,
         double wrkValue, double minValue, double max_flow, double SimuIndexQ)
        {
            _method = method;
            _maxValue = maxValue;
            _wrkValue = wrkValue;
            _minValue = minValue;
            _maxFlow = max_flow;
            // An exponent below 0.1 is treated as unset and replaced by 1. Otherwise flow is
            // divided by (maxValue/wrkValue)^SimuIndexQ, so with a ratio of 2 and SimuIndexQ 1.2 a
            // flow of 100 becomes about 43.5.
            if (SimuIndexQ < 0.1)
            {
                _flowCalculater = originQ =>
                {
                    double rdoRange = Math.Pow(_maxValue / _wrkValue, 1);
                    double realQ = originQ / rdoRange;

                    return realQ;
                };
            }
            else
            {
                _flowCalculater = originQ =>
                {
                    double rdoRange = Math.Pow(_maxValue / _wrkValue, SimuIndexQ);
                    double realQ = originQ / rdoRange;

                    return realQ;
                };
            }

        }

        /// <summary>
        /// Scales an NPSH value by the same ratio with exponent 1, whatever exponent the flow uses:
        /// with maxValue 2900 and wrkValue 1450, an NPSH of 4 becomes 2.
        /// </summary>
        private double GetNPSH_Sect(double originNPSH)
        {
            //下式里Q的换算指数为1，这样体现的是H这个参数的特性，扬程随流量变化的影响在pt里考虑了
            double rdoNpsh = Math.Pow(_maxValue / _wrkValue, 1);
            double npshSection = originNPSH / rdoNpsh;

            return npshSection;
        }

        /// <summary>
        /// Point-list form. Results from the blending branch are returned as CalcSimuPointRatio
        /// builds them, without passing through TrimMaxFlow as the other two branches do.
        /// </summary>
        public List<FeatPoint> GetSimuParas(List<FeatPoint> PointsNPSHmax, List<FeatPoint> PointsNPSHmin)
        {
            if (PointsNPSHmax == null || PointsNPSHmax.Count == 0)
            {
                return PointsNPSHmax;
            }
            if (_wrkValue < 1)
            {
                return PointsNPSHmax;
            }
            // The maximum check comes before the minimum check, so when both lie within 2 of the
            // working value the maximum curve wins. The minimum input is returned only when it is
            // not null; otherwise the code falls through to the method branches.
            if (Math.Abs(_wrkValue - _maxValue) < 2)
            {
                return PointsNPSHmax;
            }
            if (Math.Abs(_wrkValue - _minValue) < 2 && PointsNPSHmin != null)
            {
                return PointsNPSHmin;
            }
            // Each point is mapped on its own, X through _flowCalculater and Y through
            // GetNPSH_Sect, keeping the original order before trimming.
            if (_method == eSimuCalcNpshMethod.一次方换算)
            {
                List<FeatPoint> resultPts = new List<FeatPoint>(PointsNPSHmax.Count());
                foreach (var item in PointsNPSHmax)
                {
                    resultPts.Add(new FeatPoint(_flowCalculater(item.X), GetNPSH_Sect(item.Y)));
                }
                return TrimMaxFlow(resultPts);
            }
            else if (PointsNPSHmin != null && _method != eSimuCalcNpshMethod.最大汽蚀线切除 && _minValue >= 1)
            {
                // Blending needs a minimum curve, a method other than 最大汽蚀线切除 and a minimum value
                // of at least 1. Any case that fails these goes to the else branch, which only
                // trims the maximum curve.
                return CalcSimuPointRatio(PointsNPSHmax, PointsNPSHmin);
            }
            else
            {
                return TrimMaxFlow(PointsNPSHmax);
            }

        }
        public CurveExpress GetSimuParas(CurveExpress OriginExpressMax, CurveExpress OriginExpressMin)
        {
            if (OriginExpressMax == null)
            {
                return OriginExpressMax;
            }

            if (_wrkValue < 1)
            {
                return OriginExpressMax;
            }

            if (Math.Abs(_wrkValue - _maxValue) < 2)
            {
                return OriginExpressMax;
            }
            if (Math.Abs(_wrkValue - _minValue) < 2 && OriginExpressMin != null)
            {
                return OriginExpressMin;
            }

            if (_method == eSimuCalcNpshMethod.一次方换算)
            {
                List<FeatPoint> resultPoints = new List<FeatPoint>();
                // The expression is first turned into points by CurveExpressConver.ToPoints with
                // argument 8. The points are then scaled one by one and turned back into an
                // expression through CurveExpressConver.ToParameter.
                var points = CurveExpressConver.ToPoints(OriginExpressMax, 8);
                foreach (var item in points)
                {
                    resultPoints.Add(new FeatPoint(_flowCalculater(item.X), GetNPSH_Sect(item.Y)));
                }
                CurveExpress simularExpress = CurveExpressConver.ToParameter(resultPoints);
                return TrimMaxFlow(simularExpress);
            }
            else if (OriginExpressMin != null && _method != eSimuCalcNpshMethod.最大汽蚀线切除 && _minValue >= 1)
            {
                return TrimMaxFlow(CalcSimuPointRatio(OriginExpressMax, OriginExpressMin));
            }
            else
            {
                return TrimMaxFlow(OriginExpressMax);
            }

        }

        public CurveExpressStartLine GetSimuParas(CurveExpressStartLine OriginExpressMax, CurveExpressStartLine OriginExpressMin)
        {
            if (OriginExpressMax == null)
            {
                return OriginExpressMax;
            }

            if (_wrkValue < 1)
            {
                return OriginExpressMax;
            }

            if (Math.Abs(_wrkValue - _maxValue) < 2)
            {
                return OriginExpressMax;
            }
            if (Math.Abs(_wrkValue - _minValue) < 2 && OriginExpressMin != null)
            {
                return OriginExpressMin;
            }

            if (_method == eSimuCalcNpshMethod.一次方换算)
            {
                List<FeatPoint> resultPoints = new List<FeatPoint>();
                var points = CurveExpressConver.ToPoints(OriginExpressMax, 8);
                foreach (var item in points)
                {
                    resultPoints.Add(new FeatPoint(_flowCalculater(item.X), GetNPSH_Sect(item.Y)));
                }
                // Unlike the CurveExpress overload, the scaled points go straight into the
                // CurveExpressStartLine constructor.
                CurveExpressStartLine simularExpress = new CurveExpressStartLine(resultPoints);
                return TrimMaxFlow(simularExpress);
            }
            else if (OriginExpressMin != null && _method != eSimuCalcNpshMethod.最大汽蚀线切除 && _minValue >= 1)
            {
                return TrimMaxFlow(CalcSimuPointRatio(OriginExpressMax, OriginExpressMin));
            }
            else
            {
                return TrimMaxFlow(OriginExpressMax);
            }

        }

        /// <summary>
        /// Writes the derived NPSH curve into simularCurveGrp and clears its NPSHmin curve; only
        /// the object's properties change, and the ref is never reassigned. A null maxCurveGroup or
        /// simularCurveGrp, or a null NPSH or QH curve on maxCurveGroup, makes it return without
        /// changes.
        /// </summary>
        public void GetSimuParas(MelvetiaCurveGroupExpress maxCurveGroup, ref MelvetiaCurveGroupExpress simularCurveGrp)
        {
            if (maxCurveGroup == null)
            {
                return;
            }
            if (maxCurveGroup.CurveExpressNPSH == null)
            {
                return;
            }
            if (maxCurveGroup.CurveExpressQH == null)
            {
                return;
            }
            if (simularCurveGrp == null)
            {
                return;
            }
            // Trimming follows the flow range of the target group's QH curve. This overwrites the
            // value given to the constructor, for this call and every later one.
            _maxFlow = simularCurveGrp.CurveExpressQH.RangeMax;
            simularCurveGrp.CurveExpressNPSH = GetSimuParas(maxCurveGroup.CurveExpressNPSH, maxCurveGroup.CurveExpressNPSHmin);
            simularCurveGrp.CurveExpressNPSHmin = null;
        }


        /// <summary>
        /// Keeps points with X below _maxFlow and stops at the first point at or above it, which
        /// relies on X ascending. With X from 10 to 60 in steps of 10 and _maxFlow 45, points 10 to
        /// 40 are kept. Because there are more than 4 points, a point (45, fitted Y at 45) is then
        /// appended; with 4 points or fewer the curve just ends at 40.
        /// </summary>
        private List<FeatPoint> TrimMaxFlow(List<FeatPoint> points)
        {
            if (_maxFlow < 1)
            {
                return points;
            }
            // Only the last X is checked, so a list ending at or below the limit is returned as
            // the same list object.
            if (points.Last().X <= _maxFlow)
            {
                return points;
            }

            //大于最大流量的点丢弃
            List<FeatPoint> newPoints = new List<FeatPoint>(points.Count());
            for (int i = 0; i < points.Count(); i++)
            {
                if (points[i].X < _maxFlow)
                {
                    newPoints.Add(points[i]);
                }
                else
                {
                    if (points.Count() > 4)
                    {
                        newPoints.Add(new FeatPoint()
                        {
                            X = _maxFlow,
                            Y = FitCurveHelper.GetFitPointY(points, _maxFlow)
                        });
                    }
                    return newPoints;
                }
            }
            return newPoints;
        }

        /// <summary>
        /// The curve is always copied through the CurveExpress copy constructor. On that copy only
        /// RangeMax is changed, and it is only ever lowered to _maxFlow, never raised.
        /// </summary>
        private CurveExpress TrimMaxFlow(CurveExpress curve)
        {
            CurveExpress trimmedCurve = new CurveExpress(curve);

            if (_maxFlow < 1)
            {
                return trimmedCurve;
            }
            if (trimmedCurve.RangeMax > _maxFlow)
            {
                trimmedCurve.RangeMax = _maxFlow;
            }

            return trimmedCurve;
        }

        private CurveExpressStartLine TrimMaxFlow(CurveExpressStartLine curve)
        {
            CurveExpressStartLine trimmedCurve = new CurveExpressStartLine(curve);

            if (_maxFlow < 1)
            {
                return trimmedCurve;
            }
            if (trimmedCurve.RangeMax > _maxFlow)
            {
                trimmedCurve.RangeMax = _maxFlow;
            }

            return trimmedCurve;
        }

        /// <summary>
        /// Blends linearly between the minimum and maximum curves, with PsRatio = (wrk - min) /
        /// (max - min) and each Y = yMin + (yMax - yMin) * PsRatio. With max 2900, min 1450 and wrk
        /// 2175, PsRatio is 0.5, so yMin 2 and yMax 4 give 3.
        /// </summary>
        private List<FeatPoint> CalcSimuPointRatio(List<FeatPoint> PointsNPSHmax, List<FeatPoint> PointsNPSHmin)
        {
            if (PointsNPSHmax == null)
            {
                return null;
            }
            if (PointsNPSHmin == null)
            {
                return PointsNPSHmin;
            }

            //求出比例
            double dhS = _wrkValue - _minValue;
            double dhMax = _maxValue - _minValue;
            double PsRatio = dhS / dhMax;
            // Sampling starts at the larger of the two first X values and ends at the last X of
            // the minimum curve, not the maximum one.
            double xStart = Math.Max(PointsNPSHmax.First().X, PointsNPSHmin.First().X);
            double xEnd = PointsNPSHmin.Last().X;

            // The range is cut into 5 intervals. A range under 0.005, or a negative one, gives an
            // interval below 0.001, and the method then returns null.
            const int DOTNUM = 5;
            double interval = (xEnd - xStart) / DOTNUM;

            if (interval < 0.001)
            {
                return null;
            }

            List<FeatPoint> fpsSimuNPSH = new List<FeatPoint>();

            // The 0.01 tolerance lets the end point be reached despite rounding in the repeated
            // addition. For X from 0 to 100, the loop samples 0, 20, 40, 60, 80 and 100, six
            // points, and the next statement adds a seventh.
            for (double x = xStart; x < xEnd + 0.01; x += interval)
            {
                double yMax = FitCurveHelper.GetFitPointY(PointsNPSHmax, x);
                double yMin = FitCurveHelper.GetFitPointY(PointsNPSHmin, x);
                double y = yMin + (yMax - yMin) * PsRatio;
                fpsSimuNPSH.Add(new FeatPoint(x, y));
            }
            // The final point comes from LineHelper.GetInnerPoint on the two curves' last points
            // with PsRatio, so its X can differ from xEnd.
            fpsSimuNPSH.Add(LineHelper.GetInnerPoint(PointsNPSHmin.Last(), PointsNPSHmax.Last(), PsRatio));
            return fpsSimuNPSH;

        }

        private CurveExpress CalcSimuPointRatio(CurveExpress maxExpress, CurveExpress minExpress)
        {
            if (maxExpress == null)
            {
                return null;
            }
            if (minExpress == null)
            {
                return maxExpress;
            }

            // Equal ToDsString forms are treated as the same curve, so the maximum curve is
            // returned without sampling.
            if (maxExpress.ToDsString() == minExpress.ToDsString())
            {
                return maxExpress;
            }

            //求出比例
            double dhS = _wrkValue - _minValue;
            double dhMax = _maxValue - _minValue;
            double PsRatio = dhS / dhMax;
            // Samples the same way as the list overload, taking the ranges from each expression's
            // RangeMin and RangeMax and the last points from GetLastPoint.
            double xStart = Math.Max(maxExpress.RangeMin, minExpress.RangeMin);
            double xEnd = minExpress.RangeMax;

            const int DOTNUM = 5;
            double interval = (xEnd - xStart) / DOTNUM;

            if (interval < 0.001)
            {
                return null;
            }

            List<FeatPoint> fpsSimuNPSH = new List<FeatPoint>();

            for (double x = xStart; x < xEnd + 0.01; x += interval)
            {
                double yMax = FitCurveHelper.GetFitPointY(maxExpress, x);
                double yMin = FitCurveHelper.GetFitPointY(minExpress, x);
                double y = yMin + (yMax - yMin) * PsRatio;
                fpsSimuNPSH.Add(new FeatPoint(x, y));
            }
            fpsSimuNPSH.Add(LineHelper.GetInnerPoint(minExpress.GetLastPoint(), maxExpress.GetLastPoint(), PsRatio));
            return new CurveExpress(fpsSimuNPSH);
        }

        /// <summary>
        /// Mirrors the CurveExpress overload for CurveExpressStartLine and rebuilds the result from
        /// the sampled points through its constructor.
        /// </summary>
        private CurveExpressStartLine CalcSimuPointRatio(CurveExpressStartLine maxExpress, CurveExpressStartLine minExpress)
        {
            if (maxExpress == null)
            {
                return null;
            }
            if (minExpress == null)
            {
                return maxExpress;
            }

            if (maxExpress.ToDsString() == minExpress.ToDsString())
            {
                return maxExpress;
            }

            //求出比例
            double dhS = _wrkValue - _minValue;
            double dhMax = _maxValue - _minValue;
            double PsRatio = dhS / dhMax;
            double xStart = Math.Max(maxExpress.RangeMin, minExpress.RangeMin);
            double xEnd = minExpress.RangeMax;

            const int DOTNUM = 5;
            double interval = (xEnd - xStart) / DOTNUM;

            if (interval < 0.001)
            {
                return null;
            }

            List<FeatPoint> fpsSimuNPSH = new List<FeatPoint>();

            for (double x = xStart; x < xEnd + 0.01; x += interval)
            {
                double yMax = FitCurveHelper.GetFitPointY(maxExpress, x);
                double yMin = FitCurveHelper.GetFitPointY(minExpress, x);
                double y = yMin + (yMax - yMin) * PsRatio;
                fpsSimuNPSH.Add(new FeatPoint(x, y));
            }
            fpsSimuNPSH.Add(LineHelper.GetInnerPoint(minExpress.GetLastPoint(), maxExpress.GetLastPoint(), PsRatio));
            return new CurveExpressStartLine(fpsSimuNPSH);
        }
    }
}
