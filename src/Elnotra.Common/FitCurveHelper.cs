/*
 * Turns feature point lists, curve expressions and expression strings into fitted curves, then
 * answers questions about those curves. It can sample points over the defined range, an extended
 * range or an X window, and it can find Y at a given X, X at a given Y, the maximum point, the
 * min/max Y, and formatted function text. Many static methods build a CurveExpress when given raw
 * points and return null when IsNull is set. They then dispatch on CurveFitType to
 * TwinRelateCurve2M, TwinRelateCurve2B0_elnotra, TwinRelateCurve4M or TwinRelateCurve3A, while
 * ThroughPoint or unfitted curves go through BezierCurveHelper or linear interpolation on the
 * define points. The Npsh methods wrap that dispatch so a flat leading run of Y stays level and no
 * later point falls below it. An instance picks one IGetFitPointYFunc in its constructor and
 * serves repeated Y lookups through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Elnotra.Model;

namespace Elnotra.Common
{
    /// <summary>
    /// Apart from the evaluator field at the end of the class, no member keeps state between calls;
    /// InsertX and InsertExX are instance methods but work only on their arguments and the static
    /// helpers.
    /// </summary>
    public class FitCurveHelper
    {
        /// <summary>
        /// Default instance evaluator: always TwinRelateCurve3A, whatever shape the points have.
        /// </summary>
        public FitCurveHelper(List<FeatPoint> points)
        {
            _iGetFitPointYFunc = new TwinRelateCurve3A(points);
        }

        /// <summary>
        /// Maps the fit type to an evaluator built from the raw points; any type not named here,
        /// including CubicCurve, ends at TwinRelateCurve3A, and ThroughPoint uses a
        /// BezierCurveBundle built with true.
        /// </summary>
        public FitCurveHelper(List<FeatPoint> points, eCurveFitType CurveFitType)
        {
            if (CurveFitType == eCurveFitType.ConicCurve)
            {
                _iGetFitPointYFunc = new TwinRelateCurve2M(points); return;
            }
            else if (CurveFitType == eCurveFitType.ConicCurveB0)
            {
                _iGetFitPointYFunc = new TwinRelateCurve2B0_elnotra(points); return;
            }
            else if (CurveFitType == eCurveFitType.ThroughPoint)
            {
                _iGetFitPointYFunc = new BezierCurveBundle(points, true); return;
            }
            else if (CurveFitType == eCurveFitType.FourM)
            {
                _iGetFitPointYFunc = new TwinRelateCurve4M(points); return;
            }
            else
            {
                _iGetFitPointYFunc = new TwinRelateCurve3A(points); return;
            }
        }

        /// <summary>
        /// Same mapping as the points constructor, but read from an existing expression;
        /// ThroughPoint only takes the Bezier branch when DefinePoints is non-null, otherwise it
        /// fails the FourM test too and ends at TwinRelateCurve3A(express).
        /// </summary>
        public FitCurveHelper(CurveExpress express)
        {
            if (express.CurveFitType == eCurveFitType.ConicCurve)
            {
                _iGetFitPointYFunc = new TwinRelateCurve2M(express); return;
            }
            else if (express.CurveFitType == eCurveFitType.ConicCurveB0)
            {
                _iGetFitPointYFunc = new TwinRelateCurve2B0_elnotra(express); return;
            }
            else if (express.CurveFitType == eCurveFitType.ThroughPoint && express.DefinePoints != null)
            {
                _iGetFitPointYFunc = new BezierCurveBundle(express.DefinePoints, true); return;
            }
            else if (express.CurveFitType == eCurveFitType.FourM)
            {
                _iGetFitPointYFunc = new TwinRelateCurve4M(express); return;
            }
            else
            {
                _iGetFitPointYFunc = new TwinRelateCurve3A(express); return;
            }
        }





        #region  获取拟合线上的点
        /// <summary>
        /// 根据扩展比例，获取拟合点集合，点数为定义点的点数
        /// </summary>
        /// <param name="pointsInfoList"></param>
        /// <param name="ratioExtend"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPointsByExtend(List<FeatPoint> pointsInfoList, double ratioExtend)
        {
            // The null test must come before Count is read; the call then fixes the fit to
            // CubicCurve and asks for as many samples as there are define points.
            if (pointsInfoList == null) return null;
            return GetFitPointsByExtend(eCurveFitType.CubicCurve, pointsInfoList, ratioExtend, pointsInfoList.Count);
        }

        /// <summary>
        /// 根据扩展比例，获取拟合点集合
        /// </summary>
        /// <param name="CurveFitType"></param>
        /// <param name="pointsInfoList"></param>
        /// <param name="ratioExtend"></param>
        /// <param name="pointNumber"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPointsByExtend(eCurveFitType CurveFitType, List<FeatPoint> pointsInfoList, double ratioExtend, int pointNumber)
        {
            // At least four points are needed to fit; ThroughPoint returns the input points
            // wrapped as they are, so ratioExtend and pointNumber have no effect for it.
            if (pointsInfoList == null || pointsInfoList.Count < 4) return null;
            if (CurveFitType == eCurveFitType.ThroughPoint)
                return new FeatPointList(pointsInfoList);
            // Sample count is held at 1000 at most before the expression is built.
            if (pointNumber > 1000) pointNumber = 1000;
            // Fitting happens in the CurveExpress constructor; IsNull reports that no usable
            // expression came out, and the method then returns null instead of sampling.
            CurveExpress _express = new CurveExpress(pointsInfoList, CurveFitType);
            if (_express.IsNull) return null;
            return GetFitPointsByExtend(_express, ratioExtend, pointNumber);                   
        }   
  
        /// <summary>
        /// 根据扩展比例，获取拟合点集合
        /// </summary>
        /// <param name="pointsInfoList"></param>
        /// <param name="ratioExtend"></param>
        /// <param name="pointNumber"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPointsByExtend(List<FeatPoint> pointsInfoList, double ratioExtend, int pointNumber)
        {
            // Unlike the overload taking a fit type, this one neither limits pointNumber nor looks
            // at a fit type; it always fits the default expression and samples with
            // TwinRelateCurve3A.
            if (pointsInfoList == null || pointsInfoList.Count < 4) return null;
            CurveExpress _express = new CurveExpress(pointsInfoList);
            if (_express.IsNull) return null;
            // Only the upper end is stretched: with RangeMin 0, RangeMax 100 and ratioExtend 1.2
            // the samples run from 0 to 120, while RangeMin stays put.
            return TwinRelateCurve3A.GetFitPoints(_express, _express.RangeMin, _express.RangeMax * ratioExtend, pointNumber);
        }


        /// <summary>
        /// 根据扩展比例，获取拟合点集合
        /// </summary>
        /// <param name="curveExpress"></param>
        /// <param name="ratioExtend"></param>
        /// <param name="pointNumber"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPointsByExtend(CurveExpress curveExpress, double ratioExtend, int pointNumber)
        {
            // curveExpress must be non-null, since its CurveFitType is read at once; each fitted
            // branch samples from RangeMin to RangeMax × ratioExtend.
            if (curveExpress.CurveFitType == eCurveFitType.ConicCurve)
            {
                return TwinRelateCurve2M.GetFitPoints(curveExpress, curveExpress.RangeMin, curveExpress.RangeMax * ratioExtend, pointNumber);
            }
            else if (curveExpress.CurveFitType == eCurveFitType.ConicCurve)
            {
                return TwinRelateCurve2M.GetFitPoints(curveExpress, curveExpress.RangeMin, curveExpress.RangeMax * ratioExtend, pointNumber);
            }
            else if (curveExpress.CurveFitType == eCurveFitType.FourM)
            {
                return TwinRelateCurve4M.GetFitPoints(curveExpress, curveExpress.RangeMin, curveExpress.RangeMax * ratioExtend, pointNumber);
            }
            else if (curveExpress.CurveFitType == eCurveFitType.ConicCurveB0)
            {
                return TwinRelateCurve2B0_elnotra.GetFitPoints(curveExpress, curveExpress.RangeMin, curveExpress.RangeMax * ratioExtend, pointNumber);
            }
            else if (curveExpress.CurveFitType == eCurveFitType.ThroughPoint)
            {
                // With fewer than three define points nothing can be multiplied, so DefinePoints
                // goes back as is, which may be null; ratioExtend is not used anywhere on this
                // branch.
                if (curveExpress.DefinePoints == null || curveExpress.DefinePoints.Count() < 3)
                    return curveExpress.DefinePoints;

                // The ratio of wanted to existing points picks the multiplier, with the 1.2, 2.2
                // and 3.2 bounds pulling values just above a whole number down: 10 define points
                // and 11 wanted gives 1.1, a plain copy; 21 gives 2.1, factor 2; 50 gives 5.0,
                // factor 5.
                double ratio = pointNumber * 1d / curveExpress.DefinePoints.Count();//新增点数
                if (ratio < 1.2)
                    return new FeatPointList (curveExpress.DefinePoints);
                else if (ratio < 2.2)
                    return BezierCurveHelper.GetMultiplyPoints(curveExpress.DefinePoints, 2);
                else if (ratio < 3.2)
                    return BezierCurveHelper.GetMultiplyPoints(curveExpress.DefinePoints, 3);
                else
                    return BezierCurveHelper.GetMultiplyPoints(curveExpress.DefinePoints, (int)ratio);
            }
            else if (curveExpress is CurveExpressStartLine)
            {
                return TwinRelateCurve3A.GetFitPoints((curveExpress as CurveExpressStartLine), curveExpress.RangeMin, curveExpress.RangeMax * ratioExtend, pointNumber);
            }
            else
            {
                return TwinRelateCurve3A.GetFitPoints(curveExpress, curveExpress.RangeMin, curveExpress.RangeMax * ratioExtend, pointNumber);
            }
        }

        #region  获取拟合见点

        /// <summary>
        /// 获取区间内的拟合线点集合
        /// </summary>
        /// <param name="pointsInfoList"></param>
        /// <param name="minX"></param>
        /// <param name="maxX"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPointsByRange(List<FeatPoint> pointsInfoList, double minX, double maxX)
        {
            // Sample count follows the point count but never exceeds 1000, for example 1500 points
            // give 1000 samples and 40 points give 40.
            if (pointsInfoList == null) return null;
            if (pointsInfoList.Count > 1000)
                return GetFitPointsByRange(eCurveFitType.CubicCurve, pointsInfoList, minX, maxX, 1000);

            return GetFitPointsByRange(eCurveFitType.CubicCurve, pointsInfoList, minX, maxX, pointsInfoList.Count);

        }

        /// <summary>
        /// 获取区间内的拟合线点集合
        /// </summary>        
        /// <param name="pointsInfoList">表达式集合</param>
        /// <param name="minX"></param>
        /// <param name="maxX"></param>
        /// <param name="pointNumber">拟合点点数</param>
        /// <returns></returns>
        public static FeatPointList GetFitPointsByRange(List<FeatPoint> pointsInfoList, double minX, double maxX, int pointNumber)
        {
            // The window must be at least 0.01 wide: minX 5.0 with maxX 5.005 returns null, as
            // does any reversed window.
            if (minX > maxX - 0.01) return null;
            if (pointsInfoList == null || pointsInfoList.Count < 4) return null;            
            CurveExpress _express = new CurveExpress(pointsInfoList);
            // The null test on a freshly constructed object never fires; the IsNull test is the
            // one that rejects a failed fit.
            if (_express == null || _express.IsNull) return null;

            // Always the TwinRelateCurve3A sampler on the default expression, whatever the points
            // look like.
            return TwinRelateCurve3A.GetFitPoints(_express, minX, maxX, pointNumber);
        }

        /// <summary>
        /// 获取区间内的拟合线点集合
        /// </summary>
        /// <param name="CurveFitType"></param>
        /// <param name="pointsInfoList"></param>
        /// <param name="minX"></param>
        /// <param name="maxX"></param>
        /// <param name="pointNumber"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPointsByRange(eCurveFitType CurveFitType, List<FeatPoint> pointsInfoList, double minX, double maxX, int pointNumber)
        {
            // Same width and four-point rules as the overload above, then the fit type chosen by
            // the caller is honoured.
            if (minX > maxX - 0.01) return null;
            if (pointsInfoList == null || pointsInfoList.Count < 4) return null;            
            
            CurveExpress _express = new CurveExpress(pointsInfoList, CurveFitType);
            if (_express == null || _express.IsNull) return null;
            // ThroughPoint samples the raw list between minX and maxX through BezierCurveHelper,
            // so pointNumber is not passed on.
            if (_express.CurveFitType == eCurveFitType.ThroughPoint)
                return BezierCurveHelper.GetFitPointsByRange(pointsInfoList, minX, maxX);
            if (_express.CurveFitType == eCurveFitType.ConicCurve)
                return TwinRelateCurve2M.GetFitPoints(_express, minX, maxX, pointNumber);
            if (_express.CurveFitType == eCurveFitType.ConicCurveB0)
                return TwinRelateCurve2B0_elnotra.GetFitPoints(_express, minX, maxX, pointNumber);
            if (_express.CurveFitType == eCurveFitType.FourM)
                return TwinRelateCurve4M.GetFitPoints(_express, minX, maxX, pointNumber);

            // CubicCurve and any other unlisted type end here.
            return TwinRelateCurve3A.GetFitPoints(_express, minX, maxX, pointNumber);
        }

        /// <summary>
        /// 获取区间内的拟合线点集合
        /// </summary>
        /// <param name="express"></param>
        /// <param name="minX"></param>
        /// <param name="maxX"></param>
        /// <param name="pointNumber">拟合点点数</param>
        /// <returns></returns>
        public static FeatPointList GetFitPointsByRange(CurveExpress express, double minX, double maxX, int pointNumber)
        {
            // Width check first, so an invalid window returns null even when express is null.
            if (minX > maxX - 0.01) return null;

            if (express == null || express.IsNull) return null;
            
            if (express.CurveFitType == eCurveFitType.ThroughPoint)
            {
                // Fewer than three define points cannot form Bezier segments; the define points
                // (possibly null) are returned unsampled.
                if (express.DefinePoints == null || express.DefinePoints.Count() < 3)
                    return express.DefinePoints;

                return BezierCurveHelper.GetFitPointsByRange(express.DefinePoints, minX, maxX);
            }
            // pointNumber is only used by the fitted branches below; the ThroughPoint branch above
            // ignores it.
            if (express.CurveFitType == eCurveFitType.ConicCurve)
                return TwinRelateCurve2M.GetFitPoints(express, minX, maxX, pointNumber);
            if (express.CurveFitType == eCurveFitType.ConicCurveB0)
                return TwinRelateCurve2B0_elnotra.GetFitPoints(express, minX, maxX, pointNumber);
            if (express.CurveFitType == eCurveFitType.FourM)
                return TwinRelateCurve4M.GetFitPoints(express, minX, maxX, pointNumber);
            // Reached only for fit types not matched above; the cast picks the start-line overload
            // of the TwinRelateCurve3A sampler.
            if (express is CurveExpressStartLine)
            {
                return TwinRelateCurve3A.GetFitPoints((express as CurveExpressStartLine), minX, maxX, pointNumber);
            }
            return TwinRelateCurve3A.GetFitPoints(express, minX, maxX, pointNumber);
        }

        /// <summary>
        /// 获取区间内的拟合线点集合
        /// </summary>
        /// <param name="express"></param>
        /// <param name="minX"></param>
        /// <param name="maxX"></param>
        /// <param name="pointNumber">拟合点点数</param>
        /// <returns></returns>
        public static FeatPointList GetFitPointsByRange(CurveExpress express, double? minX, double? maxX, int pointNumber)
        {
            // With nullable operands the comparison is false when either bound is null, so a
            // missing bound never fails this width check.
            if (minX > maxX - 0.01) return null;

            if (express == null || express.IsNull) return null;

            if (express.CurveFitType == eCurveFitType.ThroughPoint)
            {
                if (express.DefinePoints == null || express.DefinePoints.Count() < 3)
                    return express.DefinePoints;

                // The nullable bounds go to BezierCurveHelper unchanged; only the fitted branches
                // below replace a null bound.
                return BezierCurveHelper.GetFitPointsByRange(express.DefinePoints, minX, maxX);
            }

            // A null bound falls back to the expression's own range: minX null and maxX 50 over a
            // range of 0 to 120 samples 0 to 50.
            double _RangeMin = express.RangeMin;
            if (minX.HasValue) _RangeMin = minX.Value;
            double _RangeMax = express.RangeMax;
            if (maxX.HasValue) _RangeMax = maxX.Value;

            if (express.CurveFitType == eCurveFitType.ConicCurve)
                return TwinRelateCurve2M.GetFitPoints(express, _RangeMin, _RangeMax, pointNumber);
            if (express.CurveFitType == eCurveFitType.ConicCurveB0)
                return TwinRelateCurve2B0_elnotra.GetFitPoints(express, _RangeMin, _RangeMax, pointNumber);
            if (express.CurveFitType == eCurveFitType.FourM)
                return TwinRelateCurve4M.GetFitPoints(express, _RangeMin, _RangeMax, pointNumber);
            if (express is CurveExpressStartLine)
            {
                return TwinRelateCurve3A.GetFitPoints((express as CurveExpressStartLine), _RangeMin, _RangeMax, pointNumber);
            }
            return TwinRelateCurve3A.GetFitPoints(express, _RangeMin, _RangeMax, pointNumber);
        }

        #endregion


        /// <summary>
        /// 获取拟合点
        /// </summary>
        /// <param name="pointsInfoList"></param>
        /// <param name="CurveFitType"></param>
        /// <param name="point_number"></param>
        /// <returns></returns>
        public static FeatPointList GetFitOrDefinePoints(List<FeatPoint> pointsInfoList, eCurveFitType CurveFitType, int point_number)
        {
            // ThroughPoint returns the input points themselves, wrapped, without the four-point
            // minimum that GetFitPoints applies.
            if (CurveFitType == eCurveFitType.ThroughPoint)
                return new FeatPointList(pointsInfoList);
            return GetFitPoints(pointsInfoList, CurveFitType, point_number);
        }

        /// <summary>
        /// 获取拟合点
        /// </summary>
        /// <param name="pointsInfoList"></param>
        /// <param name="CurveFitType"></param>
        /// <param name="point_number"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPoints(List<FeatPoint> pointsInfoList, eCurveFitType CurveFitType, int point_number)
        {
            // The minimum of four points holds for every fit type here, including ThroughPoint.
            if (pointsInfoList == null || pointsInfoList.Count() < 4) return null;

            if (CurveFitType == eCurveFitType.ThroughPoint)
            {
                // Same multiplier rule as in GetFitPointsByExtend: 8 points with 20 wanted gives
                // 2.5, so each segment is multiplied by 3.
                double ratio = point_number * 1d / pointsInfoList.Count();//新增点数
                if (ratio < 1.2)
                    return new FeatPointList(pointsInfoList);
                else if (ratio < 2.2)
                    return BezierCurveHelper.GetMultiplyPoints(pointsInfoList, 2);
                else if (ratio < 3.2)
                    return BezierCurveHelper.GetMultiplyPoints(pointsInfoList, 3);
                else
                    return BezierCurveHelper.GetMultiplyPoints(pointsInfoList, (int)ratio);
            }

            // The fit is built with the requested type, and IsNull rejects it before any sampler
            // runs.
            CurveExpress _express = new CurveExpress(pointsInfoList, CurveFitType);
            if (_express.IsNull) return null;
            if (CurveFitType == eCurveFitType.ConicCurve)
                return TwinRelateCurve2M.GetFitPoints(_express, point_number);
            if (CurveFitType == eCurveFitType.ConicCurveB0)
                return TwinRelateCurve2B0_elnotra.GetFitPoints(_express, point_number);
            if (CurveFitType == eCurveFitType.FourM)
                return TwinRelateCurve4M.GetFitPoints(_express, point_number);

            // CubicCurve and unlisted types are sampled by TwinRelateCurve3A.
            return TwinRelateCurve3A.GetFitPoints(_express, point_number);            
        }

        /// <summary>
        /// 获取拟合点
        /// </summary>
        /// <param name="pointsInfoList"></param>
        /// <param name="point_number"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPoints(List<FeatPoint> pointsInfoList, int point_number = 0)
        {
            // Fits the default expression and samples it only with TwinRelateCurve3A.
            if (pointsInfoList == null || pointsInfoList.Count() < 4) return null;
            CurveExpress _express = new CurveExpress(pointsInfoList);
            if (_express.IsNull) return null;

            // The default of 0 means as many samples as define points: 15 points and point_number
            // 0 give 15 samples.
            if (point_number == 0)
                point_number = pointsInfoList.Count();

            return TwinRelateCurve3A.GetFitPoints(_express, point_number);
        }

        /// <summary>
        /// 根据曲线次数获取拟合线上的点，默认点数为定义点的点数
        /// </summary>
        /// <param name="pointsInfoList"></param>
        /// <param name="curvePower"></param>
        /// <param name="point_number"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPointsByCurvePower(List<FeatPoint> pointsInfoList, int curvePower, int point_number = 0)
        {
            // A non-positive power means no fit at all, so the points come back wrapped; otherwise
            // the power goes into the CurveExpress constructor and sampling goes through the
            // expression dispatcher.
            if (pointsInfoList == null || pointsInfoList.Count() < 4) return null;
            if (curvePower <= 0) return new FeatPointList(pointsInfoList);
            if (point_number == 0)
                point_number = pointsInfoList.Count();
            CurveExpress _express = new CurveExpress(pointsInfoList, curvePower);
            if (_express.IsNull) return null;
            return GetFitPoints(_express, point_number);
        }


        /// <summary>
        /// 获取拟合点
        /// </summary>
        /// <param name="pointsInfoList"></param>
        /// <param name="point_number"></param>
        /// <param name="MustPointX"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPoints(List<FeatPoint> pointsInfoList, int point_number, params double[] MustPointX)
        {
            // Needs at least four points; point_number 0 means as many samples as define points,
            // sampled with TwinRelateCurve3A on the default expression.
            if (pointsInfoList == null || pointsInfoList.Count() < 4) return null;
            CurveExpress _express = new CurveExpress(pointsInfoList);
            if (_express.IsNull) return null;

            if (point_number == 0)
                point_number = pointsInfoList.Count();

            return TwinRelateCurve3A.GetFitPoints(_express, point_number);
        }

        /// <summary>
        /// 更加表达式，获取拟合线上的点
        /// </summary>
        /// <param name="strExpress"></param>
        /// <param name="point_number"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPoints(string strExpress, int point_number)
        {
            // The string is parsed by the CurveExpress constructor; an empty string or a failed
            // parse gives null.
            if (string.IsNullOrEmpty(strExpress)) return null;
            CurveExpress _express = new CurveExpress(strExpress);
            if (_express.IsNull) return null;
            return GetFitPoints(_express, point_number);
        }

        /// <summary>
        /// 根据表达式，获取拟合线上的点
        /// </summary>
        /// <param name="express"></param>
        /// <param name="point_number"></param>
        /// <returns></returns>
        public static FeatPointList GetFitOrDefinePoints(CurveExpress express, int point_number)
        {
            // For unfitted or ThroughPoint curves with at least two define points, those points
            // are returned without resampling; other cases, including a single define point, go
            // through GetFitPoints.
            if (express == null) return null;
            if (express.CurvePow <= 0 || express.CurveFitType == eCurveFitType.ThroughPoint)
            {
                if (express.DefinePoints != null && express.DefinePoints.Count > 1)
                    return express.DefinePoints;
            }
            return GetFitPoints(express, point_number);
        }

        /// <summary>
        /// 根据表达式，获取拟合线上的点
        /// </summary>
        /// <param name="express"></param>
        /// <param name="point_number"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPoints(CurveExpress express, int point_number = 12)
        {
            // The central dispatcher for an existing expression, with 12 samples when the caller
            // gives none.
            if (express == null) return null;
            if (express.CurvePow <= 0 || express.CurveFitType == eCurveFitType.ThroughPoint)
            {
                // Unfitted expressions (power zero or below) are treated like ThroughPoint and use
                // the define points with the Bezier multiplier rule.
                if (express.DefinePoints == null || express.DefinePoints.Count() < 3)
                    return express.DefinePoints;

                double ratio = point_number * 1d / express.DefinePoints.Count();//新增点数
                if (ratio < 1.2)
                    return new FeatPointList(express.DefinePoints);
                else if (ratio < 2.2)
                    return BezierCurveHelper.GetMultiplyPoints(express.DefinePoints, 2);
                else if (ratio < 3.2)
                    return BezierCurveHelper.GetMultiplyPoints(express.DefinePoints, 3);
                else
                    return BezierCurveHelper.GetMultiplyPoints(express.DefinePoints, (int)ratio);
            }

            // Start-line expressions are handed to their own overload before the fit type is
            // looked at; that overload repeats the type dispatch with its own sampler calls.
            if (express is CurveExpressStartLine)
                return GetFitPoints((express as CurveExpressStartLine), point_number);
            if (express.CurveFitType == eCurveFitType.ConicCurve)
                return TwinRelateCurve2M.GetFitPoints(express, point_number);
            if (express.CurveFitType == eCurveFitType.ConicCurveB0)
                return TwinRelateCurve2M.GetFitPoints(express, point_number);
            if (express.CurveFitType == eCurveFitType.FourM)
                return TwinRelateCurve4M.GetFitPoints(express, point_number);
            // CubicCurve and unlisted types are sampled with TwinRelateCurve3A.
            return TwinRelateCurve3A.GetFitPoints(express, point_number);
        }

        /// <summary>
        /// 拟合线点集合：首先取起始Y相等的集合点，后面按照最大流量等分点，起始点与末尾点之间按照原始表达式生成（最大流量内的点不够时，按等分和贝塞尔算法混合扩展）
        /// </summary>
        /// <param name="express"></param>
        /// <param name="point_number"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPoints(CurveExpressStartLine express, int point_number)
        {
            // Overload chosen at compile time for CurveExpressStartLine arguments and reached at
            // run time through the type test in the CurveExpress overload.
            if (express == null) return null;
            if (express.CurvePow <= 0 || express.CurveFitType == eCurveFitType.ThroughPoint)
            {
                if (express.DefinePoints == null || express.DefinePoints.Count() < 3)
                    return express.DefinePoints;

                double ratio = point_number * 1d / express.DefinePoints.Count();//新增点数
                if (ratio < 1.2)
                    return new FeatPointList(express.DefinePoints);
                else if (ratio < 2.2)
                    return BezierCurveHelper.GetMultiplyPoints(express.DefinePoints, 2);
                else if (ratio < 3.2)
                    return BezierCurveHelper.GetMultiplyPoints(express.DefinePoints, 3);
                else
                    return BezierCurveHelper.GetMultiplyPoints(express.DefinePoints, (int)ratio);
            }

            // FourM is tested first here, then the two conic types, and the TwinRelateCurve3A
            // start-line sampler takes everything else.
            if (express.CurveFitType == eCurveFitType.FourM)
                return TwinRelateCurve4M.GetFitPoints(express, point_number);
            if (express.CurveFitType == eCurveFitType.ConicCurve)
                return TwinRelateCurve2M.GetFitPoints(express, point_number);
            if (express.CurveFitType == eCurveFitType.ConicCurveB0)
                return TwinRelateCurve2B0_elnotra.GetFitPoints(express , point_number);
            if (express.IsHaveStartLine())
                return TwinRelateCurve3A.GetFitPoints(express, point_number);

            return TwinRelateCurve3A.GetFitPoints(express, point_number);
        }

        /// <summary>
        ///  拟合线点集合：同GetFitPoints，只是按照最大流量作为Max点，进行切取点
        /// </summary>
        /// <param name="express"></param>
        /// <param name="max_flow"></param>
        /// <param name="point_number"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPoints4MaxRange(CurveExpressStartLine express, double max_flow, int point_number)
        {
            // Like GetFitPoints for start-line expressions, but nothing beyond max_flow is
            // returned.
            if (express == null) return null;
            if (express.CurvePow <= 0 || express.CurveFitType == eCurveFitType.ThroughPoint)
            {
                // Fewer than three define points are returned unfiltered, before max_flow is
                // applied.
                if (express.DefinePoints == null || express.DefinePoints.Count() < 3)
                    return express.DefinePoints;
                //抽取需要的点
                FeatPointList RealDefinePoints = new FeatPointList ();
                // Keeps define points with X up to and including max_flow, in their order; the
                // multiplier ratio is then taken against this smaller count.
                foreach (var feaPoint in express.DefinePoints)
                {
                    if (feaPoint.X <= max_flow)
                        RealDefinePoints.Add(feaPoint);
                }

                double ratio = point_number * 1d / RealDefinePoints.Count();//新增点数
                if (ratio < 1.2)
                    return new FeatPointList(RealDefinePoints);
                else if (ratio < 2.2)
                    return BezierCurveHelper.GetMultiplyPoints(RealDefinePoints, 2);
                else if (ratio < 3.2)
                    return BezierCurveHelper.GetMultiplyPoints(RealDefinePoints, 3);
                else
                    return BezierCurveHelper.GetMultiplyPoints(RealDefinePoints, (int)ratio);
            }
            // The upper bound is the smaller of the range end and max_flow: RangeMax 120 with
            // max_flow 100 samples to 100, and max_flow 150 still stops at 120; the lower bound is
            // always RangeMin.
            if (express.CurveFitType == eCurveFitType.FourM)
                return TwinRelateCurve4M.GetFitPoints(express, express.RangeMin, Math.Min (express.RangeMax, max_flow) , point_number);
            if (express.CurveFitType == eCurveFitType.ConicCurve)
                return TwinRelateCurve2M.GetFitPoints(express, express.RangeMin, Math.Min(express.RangeMax, max_flow), point_number);
            if (express.CurveFitType == eCurveFitType.ConicCurveB0)
                return TwinRelateCurve2B0_elnotra.GetFitPoints(express , express.RangeMin, Math.Min(express.RangeMax, max_flow), point_number);
            if (express.IsHaveStartLine())
                return TwinRelateCurve3A.GetFitPoints(express, express.RangeMin, Math.Min(express.RangeMax, max_flow), point_number);

            return TwinRelateCurve3A.GetFitPoints(express, express.RangeMin, Math.Min(express.RangeMax, max_flow), point_number);
        }


        #region  吸程计算单独生成拟合点点集合
        /// <summary>
        /// 吸程拟合点的生成，先按照初始的Y值进行初始点生成，直到曲线有变化
        /// </summary>
        /// <param name="pointInfo"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPoints4Npsh(List<FeatPoint> pointInfo)
        {
            // Defaults to a CubicCurve fit with 8 samples for the curved part.
            return GetFitPoints4Npsh(pointInfo, eCurveFitType.CubicCurve, 8);
        }

        /// <summary>
        /// 吸程拟合点的生成，先按照初始的Y值进行初始点生成，直到曲线有变化
        /// </summary>
        /// <param name="pointInfo"></param>
        /// <param name="fitType"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPoints4Npsh(List<FeatPoint> pointInfo, eCurveFitType fitType, int point_number = 8)
        {
            // Only three points are required here, but the plain fit paths below need four and
            // return null for three.
            if (pointInfo == null || pointInfo.Count() < 3) return null;

            #region  查询Y相同的最后的索引
            // The flat run is measured against the first Y with a 0.01 tolerance: Y values 5.0,
            // 5.005, 5.2 end the run at index 1.
            double tageY = pointInfo.First().Y;//第一个点的值
            int tagIndex = 0;

            for (int i = 1; i < pointInfo.Count; i++)
            {
                if (!(Math.Abs(pointInfo[i].Y - tageY) < 0.01))
                    break;
                tagIndex = i;
            }
            #endregion

            #region  只分初始点
            // With no flat run (tagIndex 0), or a run covering every point, the level-line
            // treatment has nothing to split, so a plain fit is returned.
            if (tagIndex == 0) return GetFitPoints(pointInfo, fitType, point_number);
            if (tagIndex == pointInfo.Count() - 1) return GetFitPoints(pointInfo, fitType, point_number);
            #endregion

            try
            {
                List<FeatPoint> newPoints = new List<FeatPoint>();

                // Five level points per define interval in the run, stopping one short of the
                // run's end: tagIndex 2 over X 0 to 10 gives 10 slots and points at 0, 1.11, …
                // 8.89, leaving X 10 to the fitted part.
                int sectPointNumber = tagIndex * 5;
                for (int i = 0; i < sectPointNumber - 1; i++)
                {
                    double x = pointInfo.First().X + (pointInfo[tagIndex].X - pointInfo.First().X) * i / (sectPointNumber - 1);
                    newPoints.Add(new FeatPoint(x, tageY));
                }

                // The fitted part covers the run's last X through the last define X; a null result
                // makes the Count read throw, which the catch below turns into a plain fit.
                FeatPointList tageFitPointList = GetFitPointsByRange(fitType, pointInfo, pointInfo[tagIndex].X, pointInfo.Last().X, point_number);

                for (int j = 0; j < tageFitPointList.Count; j++)
                {
                    FeatPoint currFeatPoint = tageFitPointList[j];
                    // The first fitted point is pinned to the level Y so the two parts join, and
                    // each later point is lifted to the level if it dips below it, e.g. level 3.0
                    // and fitted 2.8 becomes 3.0.
                    if (j == 0)
                        currFeatPoint.Y = tageY;
                    else       //保证曲线的顺序一致
                    {
                        if (currFeatPoint.Y < tageY)
                            currFeatPoint.Y = tageY;
                    }
                    newPoints.Add(currFeatPoint);
                }

                return new FeatPointList(newPoints);
            }
            catch
            {
                // Any exception in the split path falls back to the plain fit of the whole list.
                return GetFitPoints(pointInfo, fitType, point_number);
            }
        }

        /// <summary>
        /// 吸程拟合点的生成，先按照初始的Y值进行初始点生成，直到曲线有变化
        /// </summary>
        /// <param name="express"></param>
        /// <param name="CurvePointNumber"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPoints4Npsh(CurveExpress express, int CurvePointNumber, int LinePointNumber = 5)
        {
            // Only start-line expressions get the level-line treatment; any other expression is
            // sampled as an ordinary fit.
            if (express == null) return null;
            if (express is CurveExpressStartLine)
                return GetFitPoints4Npsh(express as CurveExpressStartLine, CurvePointNumber, LinePointNumber);
            return GetFitPoints(express, CurvePointNumber);
        }

        /// <summary>
        /// 吸程拟合点的生成，先按照初始的Y值进行初始点生成，直到曲线有变化
        /// </summary>
        /// <param name="express"></param>
        /// <param name="CurvePointNumber"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPoints4Npsh(CurveExpressStartLine express, int CurvePointNumber, int LinePointNumber = 5)
        {
            if (express == null) return null;
            // Without a start line there is no level part, so the ordinary start-line sampler is
            // used.
            if (!express.IsHaveStartLine())
                return GetFitPoints(express, CurvePointNumber);

            try
            {
                // StartLineY1 is the level for both the line points and the clamp; StartLineY2 is
                // not read.
                double tageY = express.StartLineY1;
                List<FeatPoint> newPoints = new List<FeatPoint>();

                // LinePointNumber 5 over StartLineX1 0 to StartLineX2 8 gives 0, 2, 4, 6; the
                // point at 8 comes from the first fitted sample, forced to the level below.
                for (int i = 0; i < LinePointNumber - 1; i++)
                {
                    double x = express.StartLineX1 + (express.StartLineX2 - express.StartLineX1) * i / (LinePointNumber - 1);
                    newPoints.Add(new FeatPoint(x, tageY));
                }

                // The curved part runs from StartLineX2 to RangeMax; if that window is under 0.01
                // wide the result is null, the Count read throws, and the catch returns the
                // ordinary fit.
                FeatPointList tageFitPointList = GetFitPointsByRange(express, express.StartLineX2, express.RangeMax, CurvePointNumber);
                for (int j = 0; j < tageFitPointList.Count; j++)
                {
                    FeatPoint currFeatPoint = tageFitPointList[j];
                    // Same join-and-clamp rule as the point-list overload: first fitted Y set to
                    // the level, later ones never below it.
                    if (j == 0)
                        currFeatPoint.Y = tageY;
                    else       //保证曲线的顺序一致
                    {
                        if (currFeatPoint.Y < tageY)
                            currFeatPoint.Y = tageY;
                    }
                    newPoints.Add(currFeatPoint);
                }

                return new FeatPointList(newPoints);
            }
            catch
            {
                return GetFitPoints(express, CurvePointNumber);
            }
        }

        /// <summary>
        /// 获取拟合点（吸程） 有隐层检查
        /// </summary>
        /// <param name="express"></param>
        /// <param name="X"></param>
        /// <returns></returns>
        public static double GetFitPointY4Npsh(CurveExpress express, double X)
        {
            // For a start-line expression, any X up to StartLineX2 gets the level Y StartLineY1,
            // including X before StartLineX1; beyond it the fitted Y is lifted to the level if
            // lower.
            if (express is CurveExpressStartLine)
            {
                CurveExpressStartLine expressTemp = express as CurveExpressStartLine;
                if (!expressTemp.IsHaveStartLine()) return GetFitPointY(express, X);
                double tageY = expressTemp.StartLineY1;
                // With level 3.0 and StartLineX2 10: X 8 returns 3.0, X 12 with fitted 2.7 returns
                // 3.0, X 15 with fitted 3.4 returns 3.4.
                if (X > expressTemp.StartLineX2)
                {
                    double fitY = GetFitPointY(expressTemp, X);
                    if (fitY < tageY)
                        fitY = tageY;
                    return fitY;
                }
                return tageY;
            }
            // Non-start-line expressions go straight to the ordinary Y lookup with no clamp.
            return GetFitPointY(express, X);
        }

        /// <summary>
        /// 获取拟合线上的点集合
        /// </summary>
        /// <param name="express"></param>
        /// <param name="minX"></param>
        /// <param name="maxX"></param>
        /// <param name="pointNumber"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPointsByRange4Npsh(CurveExpress express, double minX, double maxX, int pointNumber)
        {
            // Width and IsNull are checked here once, before the start-line overload, which does
            // not repeat them.
            if (minX > maxX - 0.01) return null;
            if (express == null || express.IsNull) return null;

            if (express is CurveExpressStartLine)
                return GetFitPointsByRange4Npsh(express as CurveExpressStartLine, minX, maxX, pointNumber);
            return GetFitPointsByRange(express, minX, maxX, pointNumber);
        }

        /// <summary>
        /// 获取拟合线上的点集合
        /// </summary>
        /// <param name="express"></param>
        /// <param name="minX"></param>
        /// <param name="maxX"></param>
        /// <param name="pointNumber"></param>
        /// <returns></returns>
        public static FeatPointList GetFitPointsByRange4Npsh(CurveExpressStartLine express, double minX, double maxX, int pointNumber)
        {
            // express must be non-null because IsHaveStartLine is called at once.
            if (!express.IsHaveStartLine())
                return GetFitPointsByRange(express, minX, maxX, pointNumber);

            // When the whole window lies past the start line, plain samples are taken and only
            // clamped up to the level, with no level points added.
            if (minX > express.StartLineX2)
            {
                FeatPointList points = GetFitPointsByRange(express, minX, maxX, pointNumber);
                double tageY = express.StartLineY1;
                for (int j = 0; j < points.Count; j++)
                {
                    FeatPoint currFeatPoint = points[j];
                    if (currFeatPoint.Y < tageY)
                        currFeatPoint.Y = tageY;
                }
                return points;
            }

            try
            {
                double tageY = express.StartLineY1;

                List<FeatPoint> newPoints = new List<FeatPoint>();
                // Three level points mark the flat section: minX 0 and StartLineX2 10 give X 0, 5
                // and 10, all at StartLineY1.
                newPoints.Add(new FeatPoint(minX, tageY));
                newPoints.Add(new FeatPoint((minX + express.StartLineX2) / 2d, tageY));
                newPoints.Add(new FeatPoint(express.StartLineX2, tageY));

                // One fewer sample is asked for and index 0 is skipped, because the level point at
                // StartLineX2 already stands for the start of the fitted range.
                FeatPointList tageFitPointList = GetFitPointsByRange(express, express.StartLineX2, maxX, pointNumber -1);
                for (int j = 1; j < tageFitPointList.Count; j++)
                {
                    FeatPoint currFeatPoint = tageFitPointList[j];
                    if (currFeatPoint.Y < tageY)
                        currFeatPoint.Y = tageY;
                    newPoints.Add(currFeatPoint);
                }

                return new FeatPointList(newPoints);
            }
            catch
            {
                // On any exception the window is sampled as an ordinary fit with no level section.
                return GetFitPointsByRange(express, minX, maxX, pointNumber);
            }
        }

        /// <summary>
        /// 获取Npsh中取值范围的采样点
        /// </summary>
        /// <param name="express"></param>
        /// <param name="minX"></param>
        /// <param name="maxX"></param>
        /// <returns></returns>
        public static FeatPointList GetRangePoints4Npsh(CurveDispParasEx express, double minX, double maxX)
        {
            // With three or fewer stored curve points, 8 Npsh samples are generated from the
            // expression instead.
            if (express == null) return null;
            if (express.CurveInfo == null || express.CurveInfo.Count <= 3)
                return GetFitPointsByRange4Npsh(express.CurveExpress, minX, maxX, 8);
            // Only a window reaching past the range on both sides strictly returns every stored
            // point; a window equal to the range takes the trimming path.
            if (minX < express.CurveExpress.RangeMin && maxX > express.CurveExpress.RangeMax)
                return new FeatPointList(express.CurveInfo);

            // The window ends are evaluated with the level-aware Npsh lookup so they agree with
            // the stored points between them.
            var minY = GetFitPointY4Npsh(express.CurveExpress, minX);
            var maxY = GetFitPointY4Npsh(express.CurveExpress, maxX);

            FeatPointList points = new FeatPointList() { new FeatPoint() { X = minX, Y = minY } };
            foreach (var p in express.CurveInfo)
            {
                // Stored points strictly inside the window keep their order between the two end
                // points; points exactly at minX or maxX are left out because the end points
                // replace them.
                if (p.X > minX && p.X < maxX)
                    points.Add(p);
            }
            points.Add(new FeatPoint() { X = maxX, Y = maxY });
            return points;
        }

        #endregion




        /// <summary>
        /// 求Y的集合中最大和最小值
        /// </summary>
        /// <param name="points"></param>
        /// <param name="maxY"></param>
        /// <param name="minY"></param>
        /// <returns></returns>
        public static bool GetMinMaxPointY(List<FeatPoint> points, out double maxY, out double minY)
        {
            // Both outputs are zeroed on every failure path so callers always get defined values
            // along with false.
            if (points == null)
            {
                maxY = minY = 0;
                return false;
            }

            // The extremes come from 50 samples of the default fit, so a peak between samples can
            // be missed and fewer than four points fail with false.
            FeatPointList fitPointList = GetFitPoints(points, 50);

            if (fitPointList == null)
            {
                maxY = minY = 0;
                return false;
            }
            maxY = fitPointList.Max(x => x.Y);
            minY = fitPointList.Min(x => x.Y);
            return true;
        }

        /// <summary>
        /// 求表达式中Y中最大最小值
        /// </summary>
        /// <param name="express"></param>
        /// <param name="maxY"></param>
        /// <param name="minY"></param>
        /// <returns></returns>
        public static bool GetMinMaxPointY(CurveExpress express, out double maxY, out double minY)
        {
            if (express == null)
            {
                maxY = minY = 0;
                return false;
            }
            // 50 samples through the expression dispatcher, so unfitted and ThroughPoint curves
            // are judged on their define or multiplied points.
            FeatPointList fitPointList = GetFitPoints(express, 50);

            if (fitPointList == null)
            {
                maxY = minY = 0;
                return false;
            }
            maxY = fitPointList.Max(x => x.Y);
            minY = fitPointList.Min(x => x.Y);
            return true;
        }

        /// <summary>
        /// 求表达式中Y中最大最小值
        /// </summary>
        /// <param name="express"></param>
        /// <param name="xRangeMin"></param>
        /// <param name="xRangeMax"></param>
        /// <param name="maxY"></param>
        /// <param name="minY"></param>
        /// <returns></returns>
        public static bool GetMinMaxPointY(CurveExpress express, double xRangeMin, double xRangeMax, out double maxY, out double minY)
        {
            if (express == null)
            {
                maxY = minY = 0;
                return false;
            }

            // An empty or reversed window fails here, before the 0.01 width rule of
            // GetFitPointsByRange is applied.
            if (xRangeMin >= xRangeMax)
            {
                maxY = minY = 0;
                return false;
            }

            // The expression's fit type picks the sampler through the CurveExpress range overload.
            FeatPointList fitPointList = GetFitPointsByRange(express, xRangeMin, xRangeMax, 50);

            if (fitPointList == null)
            {
                maxY = minY = 0;
                return false;
            }
            maxY = fitPointList.Max(x => x.Y);
            minY = fitPointList.Min(x => x.Y);
            return true;
        }


        /// <summary>
        /// 获取曲线的最大值点，默认点数为200
        /// </summary>
        /// <param name="pointsInfoList"></param>
        /// <param name="pointNumber"></param>
        /// <returns></returns>
        public static FeatPoint GetMaxPoint(List<FeatPoint> pointsInfoList, int pointNumber = 200)
        {
            // Always the TwinRelateCurve3A path, whatever shape the points have.
            return TwinRelateCurve3A.GetMaxPoint(pointsInfoList, pointNumber);
        }

        /// <summary>
        /// 获取曲线的最大值点
        /// </summary>
        /// <param name="express"></param>
        /// <param name="pointNumber"></param>
        /// <returns></returns>
        public static FeatPoint GetMaxPoint(CurveExpress express, int pointNumber = 200)
        {
            if (express == null) return null;
            // Unfitted curves with define points take the highest define point directly, without
            // sampling.
            if (express.CurvePow <= 0 && express.DefinePoints != null)
                return express.DefinePoints.GetPointOfMaxY();
            // ThroughPoint also uses the define points directly rather than the Bezier curve
            // between them.
            if (express.CurveFitType == eCurveFitType.ThroughPoint)
                return express.DefinePoints.GetPointOfMaxY();
            // Fitted curves are sampled across their own range (200 samples by default) and the
            // sample with the largest Y is taken.
            FeatPointList fitPoints = GetFitPoints(express, pointNumber);
            return fitPoints.GetPointOfMaxY();
        }

        /// <summary>
        /// 获取曲线的最大值点
        /// </summary>
        /// <param name="express"></param>
        /// <param name="range_min"></param>
        /// <param name="range_max"></param>
        /// <param name="pointNumber"></param>
        /// <returns></returns>
        public static FeatPoint GetMaxPointByRange(CurveExpress express, double range_min, double range_max, int pointNumber = 200)
        {
            if (express == null) return null;
            // For unfitted curves the define points' maximum is returned even when it lies outside
            // range_min to range_max.
            if (express.CurvePow <= 0 && express.DefinePoints != null)
                return express.DefinePoints.GetPointOfMaxY();
            FeatPointList fitPoints = GetFitPointsByRange(express, range_min, range_max, pointNumber);
            return fitPoints.GetPointOfMaxY();
        }

        /// <summary>
        /// 获取最大点的位置（集合内无表达式）
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static FeatPoint GetMaxPointInPoints(List<FeatPoint> points)
        {
            // A null list gives (0, 0); otherwise the scan starts from -10000, so an empty list,
            // or one with every Y at or below -10000, returns (-10000, -10000).
            if (points == null)
                return new FeatPoint(0, 0);
            double _MaxX = -10000; double _MaxY = -10000;
            for (int i = 0; i < points.Count(); i++)
            {
                // Strictly greater, so the first of several equal maxima wins.
                if (points[i].Y > _MaxY)
                {
                    _MaxX = points[i].X;
                    _MaxY = points[i].Y;
                }
            }
            return new FeatPoint(_MaxX, _MaxY);
        }

        /// <summary>
        /// Adds a point at x to mPoints and returns its Y; it needs at least three points and
        /// returns -1 otherwise.
        /// </summary>
        public double InsertExX(double x, ref FeatPointList mPoints)
        {
            if (mPoints == null || mPoints.Count < 3) return -1;
            // Inside the X span the fitted Y from InsertX is used; the span test assumes mPoints
            // is sorted by X.
            if (x >= mPoints.First().X && x <= mPoints.Last().X)
                return InsertX(x, ref mPoints);

            double y = 0;
            // Outside the span the Y is extended along the straight line through the first two
            // points (left side) or the last two points (right side) via LineHelper.GetYbyX.
            if (x <= mPoints.First().X)
            {
                y = LineHelper.GetYbyX(mPoints[0].X, mPoints[0].Y, mPoints[1].X, mPoints[1].Y, x);
            }
            else if (x >= mPoints.Last().X)
            {
                y = LineHelper.GetYbyX(mPoints[mPoints.Count - 2].X, mPoints[mPoints.Count - 2].Y, mPoints[mPoints.Count - 1].X, mPoints[mPoints.Count - 1].Y, x);
            }
            else
                return InsertX(x, ref mPoints);

            // A negative Y is returned without being inserted, so callers cannot tell a rejected
            // point from a real negative result by the return alone.
            if (y < 0) return y;
            mPoints.Add(new FeatPoint(x, y));
            // Sorting by X after the append keeps the list ordered for the next span test.
            FeatPoint.Comparer _Comparer = new FeatPoint.Comparer(FeatPoint.eSortType.X);
            mPoints.Sort(_Comparer);
            return y;
        }

        public double InsertX(double x, ref FeatPointList mPoints)
        {
            if (mPoints == null) return -1;
            // The Y comes from the static point-list GetFitPointY, which fits mPoints again on
            // every call.
            double y = GetFitPointY(mPoints, x);
            // A negative Y is returned but not inserted, so mPoints only grows when Y is zero or
            // above.
            if (y < 0) return y;
            mPoints.Add(new FeatPoint(x, y));
            FeatPoint.Comparer _Comparer = new FeatPoint.Comparer(FeatPoint.eSortType.X);
            mPoints.Sort(_Comparer);
            return y;
        }



        #region  获取表达式中的原有的值

        /// <summary>
        /// 获取表达式中，X=0时，对应的值
        /// </summary>
        /// <param name="curve"></param>
        /// <returns></returns>
        public static double GetZeroPointY(CurveExpress curve)
        {
            // Reads Index0 directly with no evaluation; curve must be non-null.
            return curve.Index0;
        }

        /// <summary>
        /// 获取某X位置的插值
        /// </summary>
        /// <param name="points"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public static FeatPointList GetInterPointY(List<FeatPoint> points, double x)
        {
            // Every segment containing x, in either X direction, contributes one point, so x on a
            // shared vertex or on a curve that folds back in X gives several points; one point
            // gives an empty list.
            if (points == null || points.Count() == 0)
                return null;

            FeatPointList result = new FeatPointList();
            int _Count = points.Count();
            for (int i = 0; i < _Count - 1; i++)
            {
                if ((x >= points[i].X && x <= points[i + 1].X) || (x <= points[i].X && x >= points[i + 1].X))
                {
                    double y = 0;
                    // Segments less than 0.01 wide in X take the mean of their two Ys to avoid
                    // dividing by a tiny width.
                    if (Math.Abs(points[i].X - points[i + 1].X) < 0.01)
                        y = (points[i].Y + points[i + 1].Y) * 0.5f;
                    else
                        y = points[i].Y + (points[i + 1].Y - points[i].Y) * (x - points[i].X) / (points[i + 1].X - points[i].X);

                    result.Add(new FeatPoint(x, y));
                }
            }
            return result;
        }

        /// <summary>
        /// 根据X轴位置求Y ： 若两端无值，Y值取最大或最小值加扩展
        /// </summary>
        /// <param name="points"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public static FeatPointList GetInterPointY_Extend(List<FeatPoint> points, double x)
        {
            if (points == null || points.Count() == 0)
                return null;
            FeatPointList result = new FeatPointList();
            // Outside the span the end point itself is returned, keeping that point's own X rather
            // than x; this clamp assumes ascending X.
            if (x <= points.First().X)
            {
                result.Add(points.First());
                return result;
            }
            if (x >= points.Last().X)
            {
                result.Add(points.Last());
                return result;
            }
            int _Count = points.Count();
            for (int i = 0; i < _Count - 1; i++)
            {
                if ((x >= points[i].X && x <= points[i + 1].X) || (x <= points[i].X && x >= points[i + 1].X))
                {
                    double y = 0;
                    if (Math.Abs(points[i].X - points[i + 1].X) < 0.01)
                        y = (points[i].Y + points[i + 1].Y) * 0.5f;
                    else
                        y = points[i].Y + (points[i + 1].Y - points[i].Y) * (x - points[i].X) / (points[i + 1].X - points[i].X);
                    result.Add(new FeatPoint(x, y));
                }
            }
            return result;
        }

        /// <summary>
        /// 获取某X位置的插值
        /// </summary>
        /// <param name="points"></param>
        /// <param name="x"></param>
        /// <param name="y">输出的插值</param>
        /// <returns></returns>
        public static bool GetInterPointY(List<FeatPoint> points, double x, out double y)
        {
            // Out form of GetInterPointY: y is 0 unless a segment contains x, and only the first
            // matching segment is used.
            y = 0;
            if (points == null)
                return false;

            int _Count = points.Count();
            for (int i = 0; i < _Count - 1; i++)
            {
                if ((x >= points[i].X && x <= points[i + 1].X) || (x <= points[i].X && x >= points[i + 1].X))
                {
                    if (Math.Abs(points[i].X - points[i + 1].X) < 0.01)
                        y = (points[i].Y + points[i + 1].Y) * 0.5f;
                    else
                        y = points[i].Y + (points[i + 1].Y - points[i].Y) * (x - points[i].X) / (points[i + 1].X - points[i].X);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 根据X获取点的Y值 (双线性插值算法)
        /// </summary>
        /// <param name="points"></param>
        /// <returns>返回插值点</returns>
        public static double GetFitPointY(List<FeatPoint> points, double x)
        {
            // Builds a default CurveExpress from the points on every call; a null list returns 0.
            if (points == null) return 0;

            CurveExpress express = new CurveExpress(points);
            // Unfitted curves use straight-line interpolation between define points, clamped to
            // the end Ys outside the span.
            if (express.CurvePow <= 0 && express.DefinePoints != null)
            {
                FeatPointList linePoints = GetInterPointY_Extend(express.DefinePoints, x);
                if (linePoints == null) return 0;
                return linePoints.First().Y;
            }

            // A fitted power of 2 is evaluated with TwinRelateCurve2M.
            if (express.CurvePow == 2)
                return TwinRelateCurve2M.GetFitPointY(express, x);

            // Other powers need at least four points and then use TwinRelateCurve3A; fewer give 0.
            if (points == null || points.Count() <= 3) return 0;
            return TwinRelateCurve3A.GetFitPointY(express, x);
        }

        /// <summary>
        /// 根据X获取点的Y值 (双线性插值算法)
        /// </summary>
        /// <param name="points"></param>
        /// <returns>返回插值点</returns>
        public static double GetFitPointY(List<FeatPoint> points, eCurveFitType curveFitType, double x)
        {
            // Minimum point counts differ by type: ThroughPoint and the conic types need 3,
            // CubicCurve and unlisted types need 4, FourM needs 5; below that the result is 0.
            if (points == null) return 0;
            if (curveFitType == eCurveFitType.ThroughPoint)
            {
                if (points.Count() < 3) return 0;
                // Bezier segments are built from the points in their given order, and the last
                // intersection with the vertical line at x is used when there are several.
                List<BezierCurve> _OpenCurves = BezierCurveHelper.CreateOpenCurves(points.ToArray());
                FeatPointList interPoints = BezierCurveHelper.GetSectPointsByX(_OpenCurves, x);
                if (interPoints == null || interPoints.Count() == 0)
                    return 0;
                return interPoints.Last().Y;
            }
            else if (curveFitType == eCurveFitType.ConicCurve || curveFitType == eCurveFitType.ConicCurveB0)
            {
                if (points.Count() < 3) return 0;
                var express = new CurveExpress(points, curveFitType, false);
                return TwinRelateCurve2M.GetFitPointY(express, x);
            }
            else if (curveFitType == eCurveFitType.CubicCurve)
            {
                if (points.Count() <= 3) return 0;
                var express = new CurveExpress(points, curveFitType, false);
                return TwinRelateCurve3A.GetFitPointY(express, x);
            }
            else if (curveFitType == eCurveFitType.FourM)
            {
                if (points.Count() <= 4) return 0;
                var express = new CurveExpress(points, curveFitType, false);
                return TwinRelateCurve4M.GetFitPointY(express, x);
            }
            else
            {
                if (points.Count() <= 3) return 0;
                var express = new CurveExpress(points, curveFitType, false);
                return TwinRelateCurve3A.GetFitPointY(express, x);
            }
        }



        /// <summary>
        /// 根据X获取点的Y值 (双线性插值算法)
        /// </summary>
        /// <param name="strExpress"></param>
        /// <returns>返回插值点</returns>
        public static double GetFitPointY(string strExpress, double x)
        {
            // -1 marks an empty or unparseable expression string.
            if (string.IsNullOrEmpty(strExpress)) return -1;
            CurveExpress express = new CurveExpress(strExpress);
            if (express.IsNull) return -1;
            return GetFitPointY(express, x);
        }

        /// <summary>
        /// 根据X获取点的Y值 (双线性插值算法)
        /// </summary>
        /// <param name="strExpress"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public static decimal GetFitPointY(string strExpress, decimal x)
        {
            // decimal form: -1 for an empty or unparseable string, -2 for an unfitted curve
            // without define points.
            if (string.IsNullOrEmpty(strExpress)) return -1;
            CurveExpress express = new CurveExpress(strExpress);
            if (express.IsNull) return -1;
            if (express.CurvePow <= 0 || express.CurveFitType == eCurveFitType.ThroughPoint)
            {
                if (express.DefinePoints == null) return -2;
                // Four or more define points are read off Bezier segments, fewer by straight-line
                // interpolation with end clamping.
                if (express.DefinePoints.Count >= 4)
                {
                    List<BezierCurve> _OpenCurves = BezierCurveHelper.CreateOpenCurves(express.DefinePoints.ToArray());
                    FeatPointList interPoints = BezierCurveHelper.GetSectPointsByX(_OpenCurves, Convert.ToDouble(x));
                    if (interPoints == null || interPoints.Count() == 0)
                        return 0;
                    return Convert.ToDecimal(interPoints.Last().Y);
                }
                FeatPointList linePoints = GetInterPointY_Extend(express.DefinePoints, Convert.ToDouble(x));
                if (linePoints == null) return 0;
                return Convert.ToDecimal(linePoints.First().Y);
            }
            // FourM is evaluated in double and converted; the conic and default paths call decimal
            // overloads of their evaluators.
            if (express.CurveFitType == eCurveFitType.FourM)
                return Convert.ToDecimal(TwinRelateCurve4M.GetFitPointY(express, Convert.ToDouble(x)));
            if (express.CurveFitType == eCurveFitType.ConicCurve || express.CurveFitType == eCurveFitType.ConicCurveB0)
                return TwinRelateCurve2M.GetFitPointY(express, x);

            return TwinRelateCurve3A.GetFitPointY(express, x);
        }

        /// <summary>
        /// 根据X获取点的Y值 (双线性插值算法)
        /// </summary>
        /// <param name="express"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double GetFitPointY(CurveExpress express, double x)
        {
            // Sentinels: -1 for a null expression and -2 for an unfitted curve without define
            // points.
            if (express == null) return -1;
            if (express.CurvePow <= 0 || express.CurveFitType == eCurveFitType.ThroughPoint)
            {
                if (express.DefinePoints == null) return -2;
                // With four or more define points the curve is read off Bezier segments through
                // them; with fewer, straight-line interpolation is used.
                if (express.DefinePoints.Count >= 4)
                {
                    List<BezierCurve> _OpenCurves = BezierCurveHelper.CreateOpenCurves(express.DefinePoints.ToArray());
                    FeatPointList interPoints = BezierCurveHelper.GetSectPointsByX(_OpenCurves, x);
                    // When x misses every Bezier segment, an x past the last define point takes
                    // the last Y and anything else gives 0.
                    if (interPoints == null || interPoints.Count() == 0)
                    {
                        if (x > express.DefinePoints.Last().X)
                            return express.DefinePoints.Last().Y;
                        return 0;
                    }
                    return interPoints.Last().Y;
                }
                FeatPointList linePoints = GetInterPointY_Extend(express.DefinePoints, x);
                if (linePoints == null)
                {
                    if (x > express.DefinePoints.Last().X)
                        return express.DefinePoints.Last().Y;
                    return 0;
                }
                return linePoints.First().Y;
            }
            // Fitted curves dispatch on fit type; CubicCurve and unlisted types end at
            // TwinRelateCurve3A.
            if (express.CurveFitType == eCurveFitType.FourM)
                return TwinRelateCurve4M.GetFitPointY(express, x);
            if (express.CurveFitType == eCurveFitType.ConicCurve)
                return TwinRelateCurve2M.GetFitPointY(express, x);
            if (express.CurveFitType == eCurveFitType.ConicCurveB0)
                return TwinRelateCurve2M.GetFitPointY(express, x);

            return TwinRelateCurve3A.GetFitPointY(express, x);
        }

        /// <summary>
        /// 根据X获取点的Y值 (双线性插值算法)
        /// </summary>
        /// <param name="express"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public static decimal GetFitPointY(CurveExpress express, decimal x)
        {
            if (express == null) return -1;
            // Evaluated in double and converted back, so precision is that of the double overload.
            double temDouble = Convert.ToDouble(x);
            return Convert.ToDecimal(GetFitPointY(express, temDouble));
        }

        #endregion

        

        #region  获取某Y值下的X值

        /// <summary>
        /// 根据表达式求出给定Y值的X值
        /// </summary>
        /// <param name="points">表达式集合</param>
        /// <param name="y">给定的Y值</param>
        /// <returns></returns>
        public static FeatPointList GetInterPointExX(List<FeatPoint> points, double y)
        {
            // Finds X values where the sampled polyline reaches y; the list needs at least two
            // points for the end-segment steps below.
            if (points == null) return null;

            double _Max_Y = points.Max(yyy => yyy.Y);
            double _Min_Y = points.Min(yyy => yyy.Y);
            // A y strictly between the lowest and highest Y is solved by interpolation; y at or
            // beyond either extreme is instead extended along the end segments.
            if (y > _Min_Y && y < _Max_Y)
                return GetInterPointX(points, y);

            FeatPointList result = new FeatPointList();
            double x = LineHelper.GetXbyY(points[0].X, points[0].Y, points[1].X, points[1].Y, y);
            // A start-side solution is kept only when it lies at or before the first X, above 0,
            // and within 10% of it: first X 100 accepts X in (90, 100].
            if (x <= points[0].X && x > 0 && x > points[0].X * 0.9)
                result.Add(new FeatPoint(x, y));

            x = LineHelper.GetXbyY(points[points.Count - 2].X, points[points.Count - 2].Y, points[points.Count - 1].X, points[points.Count - 1].Y, y);
            // An end-side solution is kept only at or beyond the last X and below 110% of it: last
            // X 200 accepts X in [200, 220).
            if (x >= points[points.Count - 1].X && x < points[points.Count - 1].X * 1.1)
                result.Add(new FeatPoint(x, y));

            if (result.Count == 0)
                return null;
            return result;
        }

        /// <summary>
        /// 根据表达式求出给定Y值的X值
        /// </summary>
        /// <param name="curve">表达式</param>
        /// <param name="y">给定的Y值</param>
        /// <returns>返回X值【有可能对应Y值有两个】</returns>
        public static FeatPointList GetInterPointExX(CurveExpress curve, double y, int interPointNum)
        {
            if (curve == null) return null;
            // The expression is converted to interPointNum points by CurveExpressConver.ToPoints,
            // and the same search as the point-list overload runs on them.
            List<FeatPoint> curvePoints = CurveExpressConver.ToPoints(curve, interPointNum);

            if (curvePoints == null) return null;

            double _Max_Y = curvePoints.Max(yyy => yyy.Y);
            double _Min_Y = curvePoints.Min(yyy => yyy.Y);
            if (y > _Min_Y && y < _Max_Y)
                return GetInterPointX(curvePoints, y);

            FeatPointList result = new FeatPointList();
            double x = LineHelper.GetXbyY(curvePoints[0].X, curvePoints[0].Y, curvePoints[1].X, curvePoints[1].Y, y);
            if (x <= curvePoints[0].X && x > 0 && x > curvePoints[0].X * 0.9)
                result.Add(new FeatPoint(x, y));

            x = LineHelper.GetXbyY(curvePoints[curvePoints.Count - 2].X, curvePoints[curvePoints.Count - 2].Y, curvePoints[curvePoints.Count - 1].X, curvePoints[curvePoints.Count - 1].Y, y);
            if (x >= curvePoints[curvePoints.Count - 1].X && x < curvePoints[curvePoints.Count - 1].X * 1.1)
                result.Add(new FeatPoint(x, y));

            if (result.Count == 0)
                return null;
            return result;
        }

        /// <summary>
        /// 根据表达式求出给定Y值的X值
        /// </summary>
        /// <param name="curve">表达式</param>
        /// <param name="y">给定的Y值</param>
        /// <param name="interPointNum">表达式转点的点数</param>
        /// <param name="extendRatio">线性插值的范围比率，如1.1</param>
        /// <returns></returns>
        public static FeatPointList GetInterPointExX(CurveExpress curve, double y, int interPointNum, double extendRatio)
        {
            // extendRatio sets both how far the sampled curve is stretched and how far past its
            // last X an extrapolated solution may lie.
            if (curve == null) return null;

            // Samples come from GetFitPointsByExtend, so the search covers RangeMin to RangeMax ×
            // extendRatio.
            FeatPointList tmpPoints = GetFitPointsByExtend(curve, extendRatio, interPointNum);
            if (tmpPoints == null) return null;

            double _Max_Y = tmpPoints.Max(yyy => yyy.Y);
            double _Min_Y = tmpPoints.Min(yyy => yyy.Y);
            if (y > _Min_Y && y < _Max_Y)
                return GetInterPointX(tmpPoints, y);

            FeatPointList result = new FeatPointList();
            double x = LineHelper.GetXbyY(tmpPoints[0].X, tmpPoints[0].Y, tmpPoints[1].X, tmpPoints[1].Y, y);
            if (x <= tmpPoints[0].X && x > 0 && x > tmpPoints[0].X * 0.9)
                result.Add(new FeatPoint(x, y));

            x = LineHelper.GetXbyY(tmpPoints[tmpPoints.Count - 2].X, tmpPoints[tmpPoints.Count - 2].Y, tmpPoints[tmpPoints.Count - 1].X, tmpPoints[tmpPoints.Count - 1].Y, y);
            // With last X 120 and extendRatio 1.1, an end-side X is kept if it lies in [120, 132).
            if (x >= tmpPoints[tmpPoints.Count - 1].X && x < tmpPoints[tmpPoints.Count - 1].X * extendRatio)
                result.Add(new FeatPoint(x, y));

            if (result.Count == 0)
                return null;
            return result;
        }



        /// <summary>
        /// 根据表达式求出给定Y值的X值
        /// </summary>
        /// <param name="points">表达式</param>
        /// <param name="y">给定的Y值</param>
        /// <returns></returns>
        public static FeatPointList GetInterPointX(List<FeatPoint> points, double y)
        {
            // Returns one point for every segment whose Y interval holds y, so a curve that rises
            // and falls gives two or more X values.
            if (points == null) return null;
            FeatPointList result = new FeatPointList();
            int _Count = points.Count();

            for (int i = 0; i < _Count - 1; i++)
            {
                if ((y >= points[i].Y && y <= points[i + 1].Y) || (y <= points[i].Y && y >= points[i + 1].Y))
                {
                    double x = 0;
                    // Segments flatter than 0.01 in Y return their middle X.
                    if (Math.Abs(points[i].Y - points[i + 1].Y) < 0.01)
                        x = (points[i].X + points[i + 1].X) * 0.5f;
                    else
                        x = points[i].X + (points[i + 1].X - points[i].X) * (y - points[i].Y) / (points[i + 1].Y - points[i].Y);

                    result.Add(new FeatPoint(x, y));
                }
            }
            return result;
        }

        /// <summary>
        /// 根据表达式求出给定Y值的X值
        /// </summary>
        /// <param name="points">表达式</param>
        /// <param name="y">给定的Y值</param>
        /// <param name="interPointNum">插值点数</param>
        /// <returns></returns>
        public static FeatPointList GetInterPointX(CurveExpress points, double y, int interPointNum = 50)
        {
            if (points == null) return null;
            // The expression is turned into interPointNum points (50 by default) before the
            // polyline search, so accuracy follows that count.
            return GetInterPointX(CurveExpressConver.ToPoints(points, interPointNum), y);
        }

        /// <summary>
        /// 根据表达式求出给定Y值的X值
        /// </summary>
        /// <param name="points">表达式</param>
        /// <param name="y">给定的Y值</param>
        /// <param name="x">求出的X值</param>
        /// <returns></returns>
        public static bool GetInterPointX(List<FeatPoint> points, double y, out double x)
        {
            // Out form: x is 0 unless a crossing is found, and only the first crossing along the
            // list is reported.
            x = 0;
            if (points == null) return false;

            int _Count = points.Count();
            for (int i = 0; i < _Count - 1; i++)
            {
                if ((y >= points[i].Y && y <= points[i + 1].Y) || (y <= points[i].Y && y >= points[i + 1].Y))
                {
                    if (Math.Abs(points[i].Y - points[i + 1].Y) < 0.01)
                        x = (points[i].X + points[i + 1].X) * 0.5f;
                    else
                        x = points[i].X + (points[i + 1].X - points[i].X) * (y - points[i].Y) / (points[i + 1].Y - points[i].Y);
                    return true;
                }
            }
            return false;
        }

        #endregion



        /// <summary>      
        /// 指针排序
        /// </summary>
        /// <param name="arrX"></param>
        /// <param name="arrY"></param>
        public static void Sort(ref double[] arrX,ref double[] arrY)
        {
            // Bubble sort by X that moves each Y with its X; arrY must be at least as long as
            // arrX.
            int i, j;
            double tempX, tempY;
            bool flag = false;
            for (j = 1; j < arrX.Length && !flag; j++)
            {
                // flag stays true after a pass with no swaps and ends the outer loop early: [3, 1,
                // 2] with Ys [a, b, c] becomes [1, 2, 3] with [b, c, a].
                flag = true;
                for (i = 0; i < arrX.Length - j; i++)
                {
                    if (arrX[i] > arrX[i + 1])
                    {
                        flag = false;
                        tempX = arrX[i];
                        tempY = arrY[i];
                        arrX[i] = arrX[i + 1];
                        arrY[i] = arrY[i + 1];
                        arrX[i + 1] = tempX;
                        arrY[i + 1] = tempY;
                    }
                }
            }
        }

        /// <summary>
        /// 表达式
        /// </summary>
        /// <param name="express"></param>
        /// <param name="xName"></param>
        /// <returns></returns>
        public static string GetCurveFunction(CurveExpress express, string xName = "Q")
        {
            // Text comes from CurveExpress.GetCurveFunction, with xName as the variable shown.
            if (express == null)
                return null;
            return express.GetCurveFunction(xName);
        }

        /// <summary>
        /// 表达式（支持科学计数法）
        /// </summary>
        /// <param name="express"></param>
        /// <param name="xName"></param>
        /// <returns></returns>
        public static string GetCurveFunctionRtf(CurveExpress express, string xName = "Q")
        {
            // Builds an RTF fragment of a cubic in xName from Index0 to Index3; Index0 is shown
            // with one decimal and Index1 with five.
            if (express == null)
                return null;
            double FunctionCoeff0 = express.Index0;
            double FunctionCoeff1 = express.Index1;
            double FunctionCoeff2 = express.Index2;
            double FunctionCoeff3 = express.Index3;

            double sign2value = 0;
            int index2value = 0;
            double sign3value = 0;
            int index3value = 0;

            // The squared and cubed coefficients are split into mantissa and power of ten so they
            // can be shown with a superscript exponent.
            GetFuncScientificValue(2, FunctionCoeff2, ref sign2value, ref index2value);
            GetFuncScientificValue(3, FunctionCoeff3, ref sign3value, ref index3value);

            StringBuilder buff = new StringBuilder();
            buff.Append(FunctionCoeff0.ToString("0.0"));
            buff.Append(" ");
            // The sign is written separately and the magnitude follows, so the term reads as
            // addition or subtraction.
            if (FunctionCoeff1 > 0)
            {
                buff.Append(" +  ");
                buff.Append(FunctionCoeff1.ToString("0.00000"));
            }
            else
            {
                buff.Append(" -  ");
                buff.Append((Math.Abs(FunctionCoeff1)).ToString("0.00000"));
            }
            buff.Append(" \\'d7 " + xName + "  ");
            if (sign2value > 0)
            {
                buff.Append(" +  ");
                buff.Append(sign2value.ToString("0.0000000000"));
            }
            else
            {
                buff.Append(" -  ");
                buff.Append((Math.Abs(sign2value)).ToString("0.0000000000"));
            }
            // \super and \nosupersub switch RTF superscript on and off around the exponent.
            buff.Append(" \\'d7 10\\super ");
            buff.Append(index2value);
            buff.Append(" \\nosupersub ");
            buff.Append(" \\'d7 " + xName + "\\super 2  ");
            buff.Append("\\nosupersub ");
            if (sign3value > 0)
            {
                buff.Append(" +  ");
                buff.Append(sign3value.ToString("0.00000000000000"));
            }
            else
            {
                buff.Append(" -  ");
                buff.Append((Math.Abs(sign3value)).ToString("0.00000000000000"));
            }
            buff.Append(" \\'d7 10\\super ");
            buff.Append(index3value);
            buff.Append(" \\nosupersub ");
            buff.Append(" \\'d7 " + xName + "\\super 3  ");
            buff.Append("\\nosupersub ");

            return buff.ToString();
        }

        /// <summary>
        /// Formats the coefficient in exponent notation and splits at 'e': 0.00012345 with the
        /// index 2 pattern gives "1.2345e-004", so signValue 1.2345 and indexValue -4.
        /// </summary>
        static void GetFuncScientificValue(int FunctionIndex, double FunctionCoeff, ref double signValue, ref int indexValue)
        {
            string targetString = "";
            if (FunctionIndex == 0)
                targetString = FunctionCoeff.ToString("0.000e+000");
            else if (FunctionIndex == 1)
                targetString = FunctionCoeff.ToString("0.0000000e+000");
            else if (FunctionIndex == 2)
                targetString = FunctionCoeff.ToString("#.##########e+000");
            else if (FunctionIndex == 3)
                targetString = FunctionCoeff.ToString("#.#############e+000");
            string[] arrs = null;
            arrs = targetString.Split(new char[] { 'e' });
            signValue = Convert.ToDouble(arrs[0]);
            indexValue = Convert.ToInt32(arrs[1]);
        }



        /// <summary>
        /// 获取表达式
        /// </summary>
        /// <param name="pointsInfoList"></param>
        /// <param name="xName"></param>
        /// <returns></returns>
        public static string GetCurveFunction(List<FeatPoint> pointsInfoList, string xName = "Q")
        {
            if (pointsInfoList == null)
                return null;
            // The default expression is fitted from the points before its text is produced.
            CurveExpress express = new CurveExpress(pointsInfoList);
            return express.GetCurveFunction(xName);
        }

        /// <summary>
        /// 获取表达式（支持科学计数法）
        /// </summary>
        /// <param name="pointsInfoList"></param>
        /// <param name="xName"></param>
        /// <returns></returns>
        public static string GetCurveFunctionRtf(List<FeatPoint> pointsInfoList, string xName = "Q")
        {
            if (pointsInfoList == null)
                return null;
            // Fits the default expression and formats it with the RTF overload above.
            CurveExpress express = new CurveExpress(pointsInfoList);
            return GetCurveFunctionRtf(express, xName);
        }
        #endregion


        /// <summary>
        /// Set only by the constructors, each of which assigns it, and read only by the instance
        /// GetFitPointY below.
        /// </summary>
        private IGetFitPointYFunc _iGetFitPointYFunc;
        public double GetFitPointY(double x)
        {
            // Returns 0 when no evaluator is set; otherwise each call goes straight to the
            // evaluator chosen at construction.
            if (_iGetFitPointYFunc == null) return 0;
            return _iGetFitPointYFunc.GetFitPointY(x);
        }
    }
}
