/*
 * Derives an efficiency-versus-flow curve from head and power curves, and a power-versus-flow
 * curve from head and efficiency curves; it also converts point units, finds a peak, pads sparse
 * point sets, scales fitted curves and finds a similar point on a curve. Each family of overloads
 * fills in defaults (cubic fits, ConstantParas.WaterDensity for midu, and a from-zero flag guessed
 * from the first and last flow) and then hands off to one full overload. A full overload fits one
 * input curve with FitCurveHelper and evaluates it at the other curve's flows or on a fixed grid.
 * It computes each point with PumpParaHelper, refits the result and, when the curve is taken to
 * start at zero flow, replaces or extrapolates the first point. All members are static and keep no
 * state between calls, and the efficiency and power calculations return null when an input curve
 * is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnotra.Model;

namespace Elnotra.Common
{
    /// <summary>
    /// 曲线的高阶运算，包括 效率、功率曲线计算，对齐，单位换算，倍乘
    /// </summary>
    public class MelvetiaFeatCurveHelper
    {
        /// <summary>
        /// 通过 H-Q 和 P-Q 计算 E - Q
        /// </summary>
        public static FeatPointList CalculateE(List<FeatPoint> pointQH, List<FeatPoint> pointQP)
        {
            // Cubic fits for all three curves and the default midu. The from-zero flag is not
            // fixed here: the overload taking midu without a flag guesses it from the head points'
            // flow range.
            return CalculateE(eCurveFitType.CubicCurve, eCurveFitType.CubicCurve, eCurveFitType.CubicCurve, pointQH, pointQP, ConstantParas.WaterDensity);
        }
        /// <summary>
        /// Same as the shortest overload, but the caller decides whether the efficiency curve is
        /// anchored at zero flow, so no guess is made from the data.
        /// </summary>
        public static FeatPointList CalculateE(List<FeatPoint> pointQH, List<FeatPoint> pointQP, bool isFromZero)
        {
            return CalculateE(eCurveFitType.CubicCurve, eCurveFitType.CubicCurve, eCurveFitType.CubicCurve, pointQH, pointQP, ConstantParas.WaterDensity, isFromZero);
        }
        /// <summary>
        /// The caller supplies midu; the from-zero flag is still guessed from the head points.
        /// </summary>
        public static FeatPointList CalculateE(List<FeatPoint> pointQH, List<FeatPoint> pointQP, double midu)
        {
            return CalculateE(eCurveFitType.CubicCurve, eCurveFitType.CubicCurve, eCurveFitType.CubicCurve, pointQH, pointQP, midu);
        }
        public static FeatPointList CalculateE(List<FeatPoint> pointQH, List<FeatPoint> pointQP, double midu, bool isFromZero)
        {
            return CalculateE(eCurveFitType.CubicCurve, eCurveFitType.CubicCurve, eCurveFitType.CubicCurve, pointQH, pointQP, midu, isFromZero);
        }
        /// <summary>
        /// The caller chooses the fit type for each curve, and midu defaults to
        /// ConstantParas.WaterDensity.
        /// </summary>
        public static FeatPointList CalculateE(eCurveFitType CurveFitTypeQH, eCurveFitType CurveFitTypeQE, eCurveFitType CurveFitTypeQP, List<FeatPoint> pointQH, List<FeatPoint> pointQP)
        {
            return CalculateE(CurveFitTypeQH, CurveFitTypeQE, CurveFitTypeQP, pointQH, pointQP, ConstantParas.WaterDensity);
        }
        public static FeatPointList CalculateE(eCurveFitType CurveFitTypeQH, eCurveFitType CurveFitTypeQE, eCurveFitType CurveFitTypeQP, List<FeatPoint> pointQH, List<FeatPoint> pointQP, bool isFromZero)
        {
            return CalculateE(CurveFitTypeQH, CurveFitTypeQE, CurveFitTypeQP, pointQH, pointQP, ConstantParas.WaterDensity, isFromZero);
        }
        /// <summary>
        /// Decides the from-zero flag from the head points, then forwards to the full point-list
        /// overload.
        /// </summary>
        public static FeatPointList CalculateE(eCurveFitType CurveFitTypeQH, eCurveFitType CurveFitTypeQE, eCurveFitType CurveFitTypeQP, List<FeatPoint> pointQH, List<FeatPoint> pointQP, double midu)
        {
            // Count() <= 2 rejects the same inputs as the Count < 3 check in the full overload, so
            // the flag below is only computed for lists that can be fitted.
            if (pointQH == null || pointQH.Count() <= 2)
                return null;
            bool isFromZero = true;
            // The head curve counts as starting from zero flow unless its first flow exceeds 500
            // or exceeds a tenth of its last flow. For example, a first flow of 20 and a last of
            // 400 gives a limit of 40, so from-zero is true; a first flow of 60 gives false. This
            // relies on the list running from low to high flow.
            if (pointQH.First().X > 500 || pointQH.First().X > pointQH.Last().X * 0.1)
            {
                isFromZero = false;
            }
            else
            {
                isFromZero = true;
            }
            return CalculateE(CurveFitTypeQH, CurveFitTypeQE, CurveFitTypeQP, pointQH, pointQP, midu, isFromZero);
        }
        /// <summary>
        /// Full point-list efficiency calculation. The output points sit at the power curve's
        /// flows, and both inputs need at least three points.
        /// </summary>
        public static FeatPointList CalculateE(eCurveFitType CurveFitTypeQH, eCurveFitType CurveFitTypeQE, eCurveFitType CurveFitTypeQP, List<FeatPoint> pointQH, List<FeatPoint> pointQP, double midu, bool isFromZero)
        {
            if (pointQH == null || pointQH.Count < 3)
                return null;
            if (pointQP == null || pointQP.Count < 3)
                return null;

            List<FeatPoint> pointsE = new List<FeatPoint>();
            double xHValue, yHValue, yEValue, yPValue;
            // Only the head curve is fitted. The power values are used as given, so the head
            // points need not share flows with the power points.
            FitCurveHelper fitter = new FitCurveHelper(pointQH, CurveFitTypeQH);
            // One efficiency point is produced per power point, in the power list's order, so
            // pointsE has the same count as pointQP.
            for (int iP = 0; iP < pointQP.Count; iP++)
            {
                xHValue = pointQP[iP].X;
                yPValue = pointQP[iP].Y;
                yHValue = fitter.GetFitPointY(xHValue);
                // PumpParaHelper.CalculateE combines flow, fitted head, measured power and midu
                // into one efficiency value.
                yEValue = PumpParaHelper.CalculateE(xHValue, yHValue, yPValue, midu);
                pointsE.Add(new FeatPoint(xHValue, yEValue));
            }
            if (isFromZero)
            {
                // The first computed point is overwritten with (0,0) whatever its flow was, so the
                // curve is forced through the origin before refitting.
                pointsE[0] = new FeatPoint(0, 0);
                // The refit asks for as many output points as there are computed points.
                FeatPointList ptsFitQE = FitCurveHelper.GetFitPoints(pointsE, CurveFitTypeQE, pointsE.Count());
                // Math.Min keeps the index in range. With twelve points the fourth point's flow
                // (index 3) is passed; with three points the last one (index 2) is used. The index
                // is read after the first point has already been replaced.
                return AmendCurveHelper.ByZeroPointY(ptsFitQE, pointsE[Math.Min(3, pointsE.Count - 1)].X, 0, CurveFitTypeQE);
            }
            else
            {
                // Without the origin anchor, the computed points are simply refitted with the
                // efficiency fit type.
                return FitCurveHelper.GetFitPoints(pointsE, CurveFitTypeQE, pointsE.Count());
            }
        }

        /// <summary>
        /// Expression-based variants mirror the point-list ones but return a CurveExpress instead
        /// of fitted points.
        /// </summary>
        public static CurveExpress CalculateE(CurveExpress expressQH, CurveExpress expressQP)
        {
            return CalculateE(expressQH, expressQP, ConstantParas.WaterDensity);
        }
        public static CurveExpress CalculateE(CurveExpress expressQH, CurveExpress expressQP, bool isFromZero)
        {
            return CalculateE(expressQH, expressQP, ConstantParas.WaterDensity, isFromZero);
        }
        public static CurveExpress CalculateE(CurveExpress expressQH, CurveExpress expressQP, double midu)
        {
            if (expressQH == null)
                return null;
            // The head expression's own fit type is reused as the fit type for the efficiency
            // result.
            return CalculateE(expressQH.CurveFitType, expressQH, expressQP, midu);
        }
        public static CurveExpress CalculateE(CurveExpress expressQH, CurveExpress expressQP, double midu, bool isFromZero)
        {
            if (expressQH == null)
                return null;
            return CalculateE(expressQH.CurveFitType, expressQH, expressQP, midu, isFromZero);
        }

        public static CurveExpress CalculateE(eCurveFitType CurveFitTypeQE, CurveExpress expressQH, CurveExpress expressQP)
        {
            return CalculateE(CurveFitTypeQE, expressQH, expressQP, ConstantParas.WaterDensity);
        }
        /// <summary>
        /// Guesses the from-zero flag from the head expression's declared range instead of from
        /// points.
        /// </summary>
        public static CurveExpress CalculateE(eCurveFitType CurveFitTypeQE, CurveExpress expressQH, CurveExpress expressQP, double midu)
        {
            if (expressQH == null)
                return null;
            bool isFromZero = true;
            // Same rule as for point lists: RangeMin above 500 or above a tenth of RangeMax means
            // the curve does not start from zero. For example, a range of 0 to 300 gives true.
            if (expressQH.RangeMin > 500 || expressQH.RangeMin > expressQH.RangeMax * 0.1)
            {
                isFromZero = false;
            }
            else
            {
                isFromZero = true;
            }
            return CalculateE(CurveFitTypeQE, expressQH, expressQP, midu, isFromZero);
        }
        /// <summary>
        /// Full expression efficiency calculation: it samples the power expression, evaluates the
        /// head expression at those flows and builds a new expression.
        /// </summary>
        public static CurveExpress CalculateE(eCurveFitType CurveFitTypeQE, CurveExpress expressQH, CurveExpress expressQP, double midu, bool isFromZero)
        {
            if (expressQH == null)
                return null;
            if (expressQP == null)
                return null;
            // The power expression is sampled at this many points, and these samples set the flows
            // of the efficiency points.
            int pointNumberCalE = 12; //Max 12 points
            List<FeatPoint> pointsE = new List<FeatPoint>();
            List<FeatPoint> pointsQP = FitCurveHelper.GetFitPoints(expressQP, pointNumberCalE);
            double xHValue, yHValue, yEValue, yPValue;
            // The head fitter is built from the expression, so no refit of head data is done here.
            FitCurveHelper fitter = new FitCurveHelper(expressQH);
            for (int iP = 0; iP < pointsQP.Count; iP++)
            {
                xHValue = pointsQP[iP].X;
                yPValue = pointsQP[iP].Y;
                yHValue = fitter.GetFitPointY(xHValue);
                // Each sample point combines the sampled power with the head evaluated at the same
                // flow.
                yEValue = PumpParaHelper.CalculateE(xHValue, yHValue, yPValue, midu);
                pointsE.Add(new FeatPoint(xHValue, yEValue));
            }
            if (isFromZero)
            {
                pointsE[0] = new FeatPoint(0, 0);
                FeatPointList ptsFitQE = FitCurveHelper.GetFitPoints(pointsE, CurveFitTypeQE, pointsE.Count());
                // Unlike the point-list path, index 3 is read directly, so the sampled power curve
                // must yield at least four points when from-zero is set. The amended points then
                // replace pointsE.
                pointsE = AmendCurveHelper.ByZeroPointY(ptsFitQE, pointsE[3].X, 0, CurveFitTypeQE);
                // The amended points are wrapped in a new expression with the efficiency fit type.
                return new CurveExpress(pointsE, CurveFitTypeQE);
            }
            else
            {
                // Without the anchor, the raw computed points go straight into the expression
                // constructor with no intermediate refit.
                return new CurveExpress(pointsE, CurveFitTypeQE);
            }
        }

        /// <summary>
        /// 求效率曲线的点集
        /// </summary>
        public static List<FeatPoint> CalculateEpoint(eCurveFitType CurveFitTypeQE, CurveExpress expressQH, CurveExpress expressQP, int PointNumber, double midu)
        {
            if (expressQH == null)
                return null;
            if (expressQP == null)
                return null;
            List<FeatPoint> pointsE = new List<FeatPoint>();
            // PointNumber controls how many power samples are taken, and therefore how many
            // efficiency points are produced before refitting.
            List<FeatPoint> pointsQP = FitCurveHelper.GetFitPoints(expressQP, PointNumber);
            double xHValue, yHValue, yEValue, yPValue;
            FitCurveHelper fitter = new FitCurveHelper(expressQH);
            for (int iP = 0; iP < pointsQP.Count; iP++)
            {
                xHValue = pointsQP[iP].X;
                yPValue = pointsQP[iP].Y;
                yHValue = fitter.GetFitPointY(xHValue);
                yEValue = PumpParaHelper.CalculateE(xHValue, yHValue, yPValue, midu);
                pointsE.Add(new FeatPoint(xHValue, yEValue));
            }
            bool isFromZero = true;
            // Same 500 and one-tenth thresholds, measured on the sampled flows. These equal the
            // power expression's sample flows, not the head curve's range.
            if (pointsE.First().X > 500 || pointsE.First().X > pointsE.Last().X * 0.1)
            {
                isFromZero = false;
            }
            else
            {
                isFromZero = true;
            }
            if (isFromZero)
            {
                pointsE[0] = new FeatPoint(0, 0);
                FeatPointList ptsFitQE = FitCurveHelper.GetFitPoints(pointsE, CurveFitTypeQE, pointsE.Count());
                // Math.Min guards the index when fewer than four samples exist. The amended list
                // is returned as it is.
                pointsE = AmendCurveHelper.ByZeroPointY(ptsFitQE, pointsE[Math.Min(3, pointsE.Count - 1)].X, 0, CurveFitTypeQE);
                return pointsE;
            }
            else
            {
                // Otherwise the efficiency points are refitted to the same count with the
                // requested fit type.
                return FitCurveHelper.GetFitPoints(pointsE, CurveFitTypeQE, pointsE.Count());
            }
        }

        /// <summary>
        /// 对齐 - 以P 对齐
        /// </summary>
        public static List<FeatPoint> CalculateE_AlignPointP(List<FeatPoint> pointQH, List<FeatPoint> pointQP, double midu, bool isFromZero)
        {
            // Aligns efficiency on the power points: every output X is exactly a power point's
            // flow, and no final refit is done.
            return CalculateE_AlignPointP(eCurveFitType.CubicCurve, eCurveFitType.CubicCurve, eCurveFitType.CubicCurve, pointQH, pointQP, midu, isFromZero);
        }
        /// <summary>
        /// CurveFitTypeQH and CurveFitTypeQP only matter when the two inputs have different flows
        /// and must be fitted.
        /// </summary>
        public static List<FeatPoint> CalculateE_AlignPointP(eCurveFitType CurveFitTypeQH, eCurveFitType CurveFitTypeQE, eCurveFitType CurveFitTypeQP, List<FeatPoint> pointQH, List<FeatPoint> pointQP, double midu, bool isFromZero)
        {
            if (pointQH == null || pointQH.Count < 3)
                return null;
            if (pointQP == null || pointQP.Count < 3)
                return null;

            List<FeatPoint> pointsE = new List<FeatPoint>();
            // When both lists share the same flow values, head and power are paired by index with
            // no fitting. Otherwise both curves are fitted and evaluated at the power flows.
            if (FeatPointList.IsEqualValueX(pointQH, pointQP))
            {
                for (int iP = 0; iP < pointQP.Count; iP++)
                {
                    double xValue = pointQP[iP].X;
                    double yEValue, yHValue, yPValue;
                    yPValue = pointQP[iP].Y;
                    // Index pairing is correct only because IsEqualValueX confirmed the flows
                    // match. Both lists are then read with the same iP.
                    yHValue = pointQH[iP].Y;
                    yEValue = PumpParaHelper.CalculateE(xValue, yHValue, yPValue, midu);
                    pointsE.Add(new FeatPoint(xValue, yEValue));
                }
            }
            else
            {
                FitCurveHelper fitterQP = new FitCurveHelper(pointQP, CurveFitTypeQP);
                FitCurveHelper fitterQH = new FitCurveHelper(pointQH, CurveFitTypeQH);
                for (int iP = 0; iP < pointQP.Count; iP++)
                {
                    double xValue = pointQP[iP].X;
                    double yEValue, yHValue, yPValue;
                    // In the fitted branch, even the power values at the power curve's own flows
                    // come from the fit, so they are smoothed rather than the measured Y.
                    yPValue = fitterQP.GetFitPointY(xValue);
                    yHValue = fitterQH.GetFitPointY(xValue);
                    yEValue = PumpParaHelper.CalculateE(xValue, yHValue, yPValue, midu);
                    pointsE.Add(new FeatPoint(xValue, yEValue));
                }
            }
            if (isFromZero)
            {
                // Only the first point is replaced with (0,0). There is no refit or amendment
                // afterwards, so the rest of the points keep their computed values.
                pointsE[0] = new FeatPoint(0, 0);
            }
            return pointsE;
        }

        /// <summary>
        /// 效率2次求值
        /// </summary>
        public static List<FeatPoint> CalculateE2(List<FeatPoint> pointQH, List<FeatPoint> pointQP)
        {
            // Second efficiency variant, built on PumpParaHelper.CalculateE2, with midu defaulting
            // to ConstantParas.WaterDensity.
            return CalculateE2(pointQH, pointQP, ConstantParas.WaterDensity);
        }
        public static List<FeatPoint> CalculateE2(List<FeatPoint> pointQH, List<FeatPoint> pointQP, double midu)
        {
            if (pointQH == null || pointQH.Count < 3)
                return null;
            if (pointQP == null || pointQP.Count < 3)
                return null;
            List<FeatPoint> pointsE = new List<FeatPoint>();
            double xHValue, yHValue, yEValue, yPValue;
            // The head fitter uses FitCurveHelper's default fit type, since none is passed here.
            FitCurveHelper fitter = new FitCurveHelper(pointQH);
            for (int iP = 0; iP < pointQP.Count; iP++)
            {
                xHValue = pointQP[iP].X;
                yPValue = pointQP[iP].Y;
                yHValue = fitter.GetFitPointY(xHValue);
                // Same loop shape as CalculateE, but each value comes from
                // PumpParaHelper.CalculateE2.
                yEValue = PumpParaHelper.CalculateE2(xHValue, yHValue, yPValue, midu);
                pointsE.Add(new FeatPoint(xHValue, yEValue));
            }
            // Here the origin anchor depends only on the first flow being below 1, not on the
            // range rules the other overloads use. A list starting at flow 0.5 is anchored; one
            // starting at 5 is not.
            if (pointsE.First().X < 1)
            {
                pointsE[0] = new FeatPoint(0, 0);
            }
            // The refit output is returned, not the raw computed points.
            return FitCurveHelper.GetFitPoints(pointsE, 0);
        }
        public static CurveExpress CalculateE2(CurveExpress expressQH, CurveExpress expressQP)
        {
            return CalculateE2(expressQH, expressQP, ConstantParas.WaterDensity);
        }
        public static CurveExpress CalculateE2(CurveExpress expressQH, CurveExpress expressQP, double midu)
        {
            if (expressQH == null)
                return null;
            if (expressQP == null)
                return null;
            // Each expression is turned into 15 points, processed by the point-list overload, and
            // the result is turned back into an expression. Because that overload needs at least
            // three points, its null result passes straight through.
            List<FeatPoint> points = CalculateE2(CurveExpressConver.ToPoints(expressQH, 15),
                CurveExpressConver.ToPoints(expressQP, 15), midu);
            if (points == null)
                return null;
            return CurveExpressConver.ToParameter(points);
        }

        /// <summary>
        /// 对齐 - 以 E 对齐
        /// </summary>
        public static List<FeatPoint> CalculateP_AlignPointE(List<FeatPoint> pointQH, List<FeatPoint> pointQE, double midu, double ref_zero_power, bool isFromZero)
        {
            if (pointQH == null || pointQH.Count < 3)
                return null;
            if (pointQE == null || pointQE.Count < 3)
                return null;

            List<FeatPoint> pointsP = new List<FeatPoint>();

            // Matching flow values allow direct index pairing. Otherwise efficiency and head are
            // fitted with default fit types and evaluated at the efficiency flows.
            if (FeatPointList.IsEqualValueX(pointQH, pointQE))
            {
                for (int iP = 0; iP < pointQE.Count(); iP++)
                {
                    double xValue = pointQE[iP].X;
                    double yEValue, yHValue, yPValue;
                    yEValue = pointQE[iP].Y;
                    yHValue = pointQH[iP].Y;
                    // Points with head below 0.1 or efficiency below 0.5 are skipped. The result
                    // can therefore hold fewer points than pointQE, and its first point may not be
                    // the first input flow.
                    if (yHValue < 0.1 || yEValue < 0.5)
                        continue;
                    yPValue = PumpParaHelper.CalculateP(xValue, yHValue, yEValue, midu);
                    // Rounding scales with size: below 5 keeps three decimals, below 50 keeps two,
                    // and otherwise one. For example, 3.14159 becomes 3.142, 12.3456 becomes 12.35
                    // and 75.26 becomes 75.3.
                    if (yPValue < 5)
                        yPValue = Math.Round(yPValue, 3);
                    else if (yPValue < 50)
                        yPValue = Math.Round(yPValue, 2);
                    else
                        yPValue = Math.Round(yPValue, 1);
                    pointsP.Add(new FeatPoint(xValue, yPValue));
                }
            }
            else
            {
                FitCurveHelper fitterQE = new FitCurveHelper(pointQE);
                FitCurveHelper fitterQH = new FitCurveHelper(pointQH);
                for (int iP = 0; iP < pointQE.Count(); iP++)
                {
                    double xValue = pointQE[iP].X;
                    double yEValue, yHValue, yPValue;
                    // In the fitted branch both efficiency and head come from fits, which smooths
                    // measured efficiency values too.
                    yEValue = fitterQE.GetFitPointY(xValue);
                    yHValue = fitterQH.GetFitPointY(xValue);
                    if (yHValue < 0.1 || yEValue < 0.5)
                        continue;
                    yPValue = PumpParaHelper.CalculateP(xValue, yHValue, yEValue, midu);
                    if (yPValue < 5)
                        yPValue = Math.Round(yPValue, 3);
                    else if (yPValue < 50)
                        yPValue = Math.Round(yPValue, 2);
                    else
                        yPValue = Math.Round(yPValue, 1);
                    pointsP.Add(new FeatPoint(xValue, yPValue));
                }
            }
            // The zero-flow handling below reads pointsP[0], and in the extrapolating branches
            // pointPFit[1] as well, so enough points must survive the filter whenever isFromZero
            // is set.
            if (isFromZero)
            {
                // A first point below flow 1 is treated as the zero-flow point and replaced.
                // Otherwise a new zero-flow point is put in front of it.
                if (pointsP[0].X < 1)
                {
                    if (ref_zero_power > 0)
                    {
                        // The existing FeatPoint is changed in place to sit at flow 0 with the
                        // reference power.
                        pointsP[0].X = 0;
                        pointsP[0].Y = ref_zero_power;
                    }
                    else
                    {
                        // The near-zero point is dropped first, so it does not affect the fit used
                        // for extrapolation.
                        pointsP.RemoveAt(0);
                        // The fitted copy is used only to derive the zero-flow value. pointsP
                        // itself keeps its unfitted computed points.
                        FeatPointList pointPFit = FitCurveHelper.GetFitPoints(pointsP, 0);
                        // Forces the first fitted power below the second before extending to flow
                        // 0. For example, fitted values 8 then 7 make the first one 6.65.
                        if (pointPFit[0].Y >= pointPFit[1].Y)
                        {
                            pointPFit[0].Y = pointPFit[1].Y * 0.95;
                        }
                        // LineHelper.GetYbyX is given the first two fitted points and X = 0 to get
                        // the zero-flow power.
                        double ynewZero = LineHelper.GetYbyX(pointPFit[0].X, pointPFit[0].Y, pointPFit[1].X, pointPFit[1].Y, 0);
                        // A result below 0.001 (including negative ones) is replaced by the first
                        // fitted power, so the inserted value is never that small.
                        if (ynewZero < 0.001)
                        {
                            ynewZero = pointPFit[0].Y;
                        }
                        if (ynewZero < 5)
                            ynewZero = Math.Round(ynewZero, 3);
                        else if (ynewZero < 50)
                            ynewZero = Math.Round(ynewZero, 2);
                        else
                            ynewZero = Math.Round(ynewZero, 1);
                        // The new zero-flow point always goes at index 0, so the list stays
                        // ordered by flow.
                        pointsP.Insert(0, new FeatPoint(0, ynewZero));
                    }
                }
                else
                {
                    // The first kept point is at flow 1 or above, so the reference point is added
                    // in front of it rather than replacing it.
                    if (ref_zero_power > 0)
                    {
                        pointsP.Insert(0, new FeatPoint(0, ref_zero_power));
                    }
                    else
                    {
                        // Same extrapolation as above, but no point is removed because none lies
                        // near zero flow.
                        FeatPointList pointPFit = FitCurveHelper.GetFitPoints(pointsP, 0);
                        if (pointPFit[0].Y >= pointPFit[1].Y)
                        {
                            pointPFit[0].Y = pointPFit[1].Y * 0.95;
                        }
                        double ynewZero = LineHelper.GetYbyX(pointPFit[0].X, pointPFit[0].Y, pointPFit[1].X, pointPFit[1].Y, 0);
                        if (ynewZero < 0.001)
                        {
                            ynewZero = pointPFit[0].Y;
                        }
                        if (ynewZero < 5)
                            ynewZero = Math.Round(ynewZero, 3);
                        else if (ynewZero < 50)
                            ynewZero = Math.Round(ynewZero, 2);
                        else
                            ynewZero = Math.Round(ynewZero, 1);
                        pointsP.Insert(0, new FeatPoint(0, ynewZero));
                    }
                }
            }
            return pointsP;
        }

        /// <summary>
        /// 通过 H-Q 和 E-Q 计算 P - Q
        /// </summary>
        public static FeatPointList CalculateP(List<FeatPoint> pointQH, List<FeatPoint> pointQE)
        {
            if (pointQH == null || pointQH.Count() <= 2)
                return null;
            bool isFromZero = true;
            // This overload uses a one-fifth threshold. A first flow of 60 with a last of 400 has
            // a limit of 80, so it counts as starting from zero.
            if (pointQH.First().X > 500 || pointQH.First().X > pointQH.Last().X * 0.2)
            {
                isFromZero = false;
            }
            return CalculateP_RefZero(eCurveFitType.CubicCurve, eCurveFitType.CubicCurve, eCurveFitType.CubicCurve, pointQH, pointQE, ConstantParas.WaterDensity, -1, isFromZero);
        }
        public static FeatPointList CalculateP(List<FeatPoint> pointQH, List<FeatPoint> pointQE, bool isFromZero)
        {
            return CalculateP_RefZero(eCurveFitType.CubicCurve, eCurveFitType.CubicCurve, eCurveFitType.CubicCurve, pointQH, pointQE, ConstantParas.WaterDensity, -1, isFromZero);
        }
        public static FeatPointList CalculateP(eCurveFitType CurveFitTypeQH, eCurveFitType CurveFitTypeQE, eCurveFitType CurveFitTypeQP, List<FeatPoint> pointQH, List<FeatPoint> pointQE)
        {
            if (pointQH == null || pointQH.Count() <= 2)
                return null;
            bool isFromZero = true;
            if (pointQH.First().X > 500 || pointQH.First().X > pointQH.Last().X * 0.2)
            {
                isFromZero = false;
            }
            return CalculateP_RefZero(CurveFitTypeQH, CurveFitTypeQE, CurveFitTypeQP, pointQH, pointQE, ConstantParas.WaterDensity, -1, isFromZero);
        }
        public static FeatPointList CalculateP(eCurveFitType CurveFitTypeQH, eCurveFitType CurveFitTypeQE, eCurveFitType CurveFitTypeQP, List<FeatPoint> pointQH, List<FeatPoint> pointQE, bool isFromZero)
        {
            return CalculateP_RefZero(CurveFitTypeQH, CurveFitTypeQE, CurveFitTypeQP, pointQH, pointQE, ConstantParas.WaterDensity, -1, isFromZero);
        }
        public static FeatPointList CalculateP(eCurveFitType CurveFitTypeQH, eCurveFitType CurveFitTypeQE, eCurveFitType CurveFitTypeQP, List<FeatPoint> pointQH, List<FeatPoint> pointQE, double midu)
        {
            if (pointQH == null || pointQH.Count() <= 2)
                return null;
            bool isFromZero = true;
            // This overload uses 5% instead. The same first flow of 60 against a last of 400
            // (limit 20) counts as not starting from zero.
            if (pointQH.First().X > 500 || pointQH.First().X > pointQH.Last().X * 0.05)
            {
                isFromZero = false;
            }
            return CalculateP_RefZero(CurveFitTypeQH, CurveFitTypeQE, CurveFitTypeQP, pointQH, pointQE, midu, -1, isFromZero);
        }
        public static FeatPointList CalculateP(eCurveFitType CurveFitTypeQH, eCurveFitType CurveFitTypeQE, eCurveFitType CurveFitTypeQP, List<FeatPoint> pointQH, List<FeatPoint> pointQE, double midu, bool isFromZero)
        {
            return CalculateP_RefZero(CurveFitTypeQH, CurveFitTypeQE, CurveFitTypeQP, pointQH, pointQE, midu, -1, isFromZero);
        }
        /// <summary>
        /// Expression version. It uses the 5% rule on the head range and passes false for
        /// isSavePointInExpress.
        /// </summary>
        public static CurveExpress CalculateP(CurveExpress expressQH, CurveExpress expressQE)
        {
            if (expressQH == null || expressQE == null)
                return null;
            bool isFromZero = true;
            if (expressQH.RangeMin > 500 || expressQH.RangeMin > expressQH.RangeMax * 0.05)
            {
                isFromZero = false;
            }
            // Forwards to the overload without a fit type, which fixes the power fit type as
            // cubic.
            return CalculateP_RefZero(expressQH, expressQE, ConstantParas.WaterDensity, -1, isFromZero,false);
        }
        public static CurveExpress CalculateP(CurveExpress expressQH, CurveExpress expressQE, bool isFromZero)
        {
            return CalculateP_RefZero(expressQH, expressQE, ConstantParas.WaterDensity, -1, isFromZero,false);
        }
        /// <summary>
        /// Same calculation as CalculateP for expressions, but it uses the one-fifth rule and
        /// passes true for isSavePointInExpress, which goes on to the CurveExpress constructor.
        /// </summary>
        public static CurveExpress CalculateP_SavePointInExpress(CurveExpress expressQH, CurveExpress expressQE)
        {
            if (expressQH == null || expressQE == null)
                return null;
            bool isFromZero = true;
            if (expressQH.RangeMin > 500 || expressQH.RangeMin > expressQH.RangeMax * 0.2)
            {
                isFromZero = false;
            }
            return CalculateP_RefZero(expressQH, expressQE, ConstantParas.WaterDensity, -1, isFromZero, true);
        }
        public static CurveExpress CalculateP_SavePointInExpress(CurveExpress expressQH, CurveExpress expressQE, bool isFromZero)
        {
            return CalculateP_RefZero(expressQH, expressQE, ConstantParas.WaterDensity, -1, isFromZero, true);
        }

        /// <summary>
        /// Caller-supplied midu, one-fifth from-zero rule and a cubic power fit.
        /// </summary>
        public static CurveExpress CalculateP(CurveExpress expressQH, CurveExpress expressQE, double midu)
        {
            if (expressQH == null || expressQE == null)
                return null;
            bool isFromZero = true;
            if (expressQH.RangeMin > 500 || expressQH.RangeMin > expressQH.RangeMax * 0.2)
            {
                isFromZero = false;
            }
            return CalculateP_RefZero(eCurveFitType.CubicCurve, expressQH, expressQE, midu, -1, isFromZero, false);
        }
        public static CurveExpress CalculateP(CurveExpress expressQH, CurveExpress expressQE, double midu, bool isFromZero)
        {
            return CalculateP_RefZero(eCurveFitType.CubicCurve, expressQH, expressQE, midu, -1, isFromZero, false);
        }
        /// <summary>
        /// Same as the previous overload, but the caller also chooses the power fit type.
        /// </summary>
        public static CurveExpress CalculateP(eCurveFitType CurveFitTypeQP, CurveExpress expressQH, CurveExpress expressQE, double midu)
        {
            if (expressQH == null || expressQE == null)
                return null;
            bool isFromZero = true;
            if (expressQH.RangeMin > 500 || expressQH.RangeMin > expressQH.RangeMax * 0.2)
            {
                isFromZero = false;
            }
            return CalculateP_RefZero(CurveFitTypeQP, expressQH, expressQE, midu, -1, isFromZero, false);
        }
        public static CurveExpress CalculateP(eCurveFitType CurveFitTypeQP, CurveExpress expressQH, CurveExpress expressQE, double midu,		
			bool isFromZero)		
		{
			return CalculateP_RefZero(CurveFitTypeQP, expressQH, expressQE, midu, -1, isFromZero, false);		
		}

        /// <summary>
        /// Point-list front end. It wraps both lists as expressions with their fit types, runs the
        /// expression calculation, and samples the resulting power curve at as many points as
        /// pointQE has.
        /// </summary>
        public static FeatPointList CalculateP_RefZero(eCurveFitType CurveFitTypeQH, eCurveFitType CurveFitTypeQE, eCurveFitType CurveFitTypeQP, List<FeatPoint> pointQH, List<FeatPoint> pointQE, double midu, double ref_zero_power, bool isFromZero)
        {
            if (pointQH == null || pointQH.Count < 3)
                return null;
            if (pointQE == null || pointQE.Count < 3)
                return null;

            CurveExpress expressQH = new CurveExpress(pointQH, CurveFitTypeQH);
            CurveExpress expressQE = new CurveExpress(pointQE, CurveFitTypeQE);
            CurveExpress expressP = CalculateP_RefZero(CurveFitTypeQP, expressQH, expressQE, midu, ref_zero_power, isFromZero,false);
            return FitCurveHelper.GetFitPoints(expressP, pointQE.Count());
        }
        public static FeatPointList CalculateP_RefZero(List<FeatPoint> pointQH, List<FeatPoint> pointQE, double midu, double ref_zero_power, bool isFromZero)
        {
            return CalculateP_RefZero(eCurveFitType.CubicCurve, eCurveFitType.CubicCurve, eCurveFitType.CubicCurve, pointQH, pointQE, midu, ref_zero_power, isFromZero);
        }
        public static FeatPointList CalculateP_RefZero(List<FeatPoint> pointQH, List<FeatPoint> pointQE, double ref_zero_power, bool isFromZero)
        {
            return CalculateP_RefZero(eCurveFitType.CubicCurve, eCurveFitType.CubicCurve, eCurveFitType.CubicCurve, pointQH, pointQE, ConstantParas.WaterDensity, ref_zero_power, isFromZero);
        }
        /// <summary>
        /// Expression variants with a reference zero power. The from-zero flag uses the one-fifth
        /// rule when not given.
        /// </summary>
        public static CurveExpress CalculateP_RefZero(CurveExpress expressQH, CurveExpress expressQE, double ref_zero_power)
        {
            if (expressQH == null || expressQE == null)
                return null;
            bool isFromZero = true;
            if (expressQH.RangeMin > 500 || expressQH.RangeMin > expressQH.RangeMax * 0.2)
            {
                isFromZero = false;
            }
            return CalculateP_RefZero(eCurveFitType.CubicCurve, expressQH, expressQE, ConstantParas.WaterDensity, ref_zero_power, isFromZero,false);
        }
        public static CurveExpress CalculateP_RefZero(CurveExpress expressQH, CurveExpress expressQE, double ref_zero_power, bool isFromZero)
        {
            return CalculateP_RefZero(eCurveFitType.CubicCurve, expressQH, expressQE, ConstantParas.WaterDensity, ref_zero_power, isFromZero,false);
        }
        /// <summary>
        /// Same as CalculateP_RefZero, but asks the result expression to keep its points
        /// (isSavePointInExpress true).
        /// </summary>
        public static CurveExpress CalculateP_RefZero_SavePoint(CurveExpress expressQH, CurveExpress expressQE, double ref_zero_power)
        {
            if (expressQH == null || expressQE == null)
                return null;
            bool isFromZero = true;
            if (expressQH.RangeMin > 500 || expressQH.RangeMin > expressQH.RangeMax * 0.2)
            {
                isFromZero = false;
            }
            return CalculateP_RefZero(eCurveFitType.CubicCurve, expressQH, expressQE, ConstantParas.WaterDensity, ref_zero_power, isFromZero,true);
        }
        public static CurveExpress CalculateP_RefZero_SavePoint(CurveExpress expressQH, CurveExpress expressQE, double ref_zero_power, bool isFromZero)
        {
            return CalculateP_RefZero(eCurveFitType.CubicCurve, expressQH, expressQE, ConstantParas.WaterDensity, ref_zero_power, isFromZero,true);
        }

        public static CurveExpress CalculateP_RefZero(CurveExpress expressQH, CurveExpress expressQE, double midu, double ref_zero_power)
        {
            if (expressQH == null || expressQE == null)
                return null;
            bool isFromZero = true;
            if (expressQH.RangeMin > 500 || expressQH.RangeMin > expressQH.RangeMax * 0.2)
            {
                isFromZero = false;
            }
            return CalculateP_RefZero(eCurveFitType.CubicCurve, expressQH, expressQE, midu, ref_zero_power, isFromZero,false);
        }
        public static CurveExpress CalculateP_RefZero(CurveExpress expressQH, CurveExpress expressQE, double midu, double ref_zero_power, bool isFromZero)
        {
            return CalculateP_RefZero(eCurveFitType.CubicCurve, expressQH, expressQE, midu, ref_zero_power, isFromZero,false);
        }


        public static CurveExpress CalculateP_RefZero(CurveExpress expressQH, CurveExpress expressQE, double midu, double ref_zero_power, bool isFromZero,bool isSavePointInExpress)
        {
            return CalculateP_RefZero(eCurveFitType.CubicCurve, expressQH, expressQE, midu, ref_zero_power, isFromZero, isSavePointInExpress);
        }
        /// <summary>
        /// Core power calculation. It samples both expressions, builds a uniform flow grid over
        /// their shared range, computes power on that grid, refits, optionally prepends a zero-flow
        /// point, and returns a new expression.
        /// </summary>
        public static CurveExpress CalculateP_RefZero(eCurveFitType CurveFitTypeQP, CurveExpress expressQH, CurveExpress expressQE, double midu, double ref_zero_power, bool isFromZero, bool isSavePointInExpress)
        {
            
            if (expressQH == null)
                return null;
            if (expressQE == null)
                return null;
            // Both the sampling and the grid use 16 positions, and the refit also produces 16
            // points.
            int pointNumberCalE = 16;
            // Either sampled curve having fewer than three points makes the whole result null.
            FeatPointList pointsQH = FitCurveHelper.GetFitPoints(expressQH, pointNumberCalE);
            if (pointsQH == null || pointsQH.Count < 3)
                return null;
            FeatPointList pointsQE = FitCurveHelper.GetFitPoints(expressQE, pointNumberCalE);
            if (pointsQE == null || pointsQE.Count < 3)
                return null;

            List<FeatPoint> pointsP = new List<FeatPoint>();

            // The grid covers only the overlap of the two flow ranges. For example, head from 0 to
            // 400 and efficiency from 20 to 380 give 20 to 380, and dX = 360/15 = 24.
            double startX = Math.Max(pointsQH.First().X, pointsQE.First().X), endX = Math.Min(pointsQH.Last().X, pointsQE.Last().X);
            double xValue, yEValue, yHValue, yPValue;
            // Dividing by 15 makes grid index 15 land exactly on endX.
            double dX = (endX - startX) / (pointNumberCalE - 1);
            FitCurveHelper fitterQE = new FitCurveHelper(expressQE);
            FitCurveHelper fitterQH = new FitCurveHelper(expressQH);
            if (isFromZero)
            {
                // Starting at index 5 skips the low-flow third of the grid, where efficiency is
                // small. In the example, X runs from 140 to 380, which gives up to 11 points.
                for (int iP = 5; iP < pointNumberCalE; iP++)
                {
                    xValue = startX + dX * iP;
                    yEValue = fitterQE.GetFitPointY(xValue);
                    yHValue = fitterQH.GetFitPointY(xValue);
                    // The same head and efficiency floors as the aligned variant apply, so the
                    // grid can lose more points here.
                    if (yHValue < 0.1 || yEValue < 0.5)
                        continue;
                    yPValue = PumpParaHelper.CalculateP(xValue, yHValue, yEValue, midu);
                    if (yPValue < 5)
                        yPValue = Math.Round(yPValue, 3);
                    else if (yPValue < 50)
                        yPValue = Math.Round(yPValue, 2);
                    else
                        yPValue = Math.Round(yPValue, 1);
                    pointsP.Add(new FeatPoint(xValue, yPValue));
                }
                // The surviving points are refitted to 16 points with the chosen power fit type,
                // spreading them back out over their flow span.
                pointsP = FitCurveHelper.GetFitPoints(pointsP, CurveFitTypeQP, pointNumberCalE);
                if (pointsP == null)
                    return null;
                // This branch uses a threshold of 0.1 on ref_zero_power, so the default -1 always
                // leads to extrapolation.
                if (ref_zero_power > 0.1)
                {
                    pointsP.Insert(0, new FeatPoint(0, ref_zero_power));
                }
                else
                {
                    // Same clamp as the aligned variant: if the first fitted power is not below
                    // the second, it is cut to 95% of the second before extending to flow 0.
                    if (pointsP[0].Y >= pointsP[1].Y)
                    {
                        pointsP[0].Y = pointsP[1].Y * 0.95;
                    }
                    double ynewZero = LineHelper.GetYbyX(pointsP[0].X, pointsP[0].Y, pointsP[1].X, pointsP[1].Y, 0);
                    if (ynewZero < 0.001)
                    {
                        ynewZero = pointsP[0].Y;
                    }
                    if (ynewZero < 5)
                        ynewZero = Math.Round(ynewZero, 3);
                    else if (ynewZero < 50)
                        ynewZero = Math.Round(ynewZero, 2);
                    else
                        ynewZero = Math.Round(ynewZero, 1);
                    // The zero-flow point is added after the refit, so it does not enter the fit.
                    // The expression is then built from 17 points.
                    pointsP.Insert(0, new FeatPoint(0, ynewZero));
                }
                return new CurveExpress(pointsP, CurveFitTypeQP,isSavePointInExpress);
            }
            else
            {
                // Without the anchor, the whole grid from startX to endX is used and no zero-flow
                // point is added.
                for (int iP = 0; iP < pointNumberCalE; iP++)
                {
                    xValue = startX + dX * iP;
                    yEValue = fitterQE.GetFitPointY(xValue);
                    yHValue = fitterQH.GetFitPointY(xValue);
                    if (yHValue < 0.1 || yEValue < 0.5)
                        continue;
                    yPValue = PumpParaHelper.CalculateP(xValue, yHValue, yEValue, midu);
                    if (yPValue < 5)
                        yPValue = Math.Round(yPValue, 3);
                    else if (yPValue < 50)
                        yPValue = Math.Round(yPValue, 2);
                    else
                        yPValue = Math.Round(yPValue, 1);
                    pointsP.Add(new FeatPoint(xValue, yPValue));
                }
                pointsP = FitCurveHelper.GetFitPoints(pointsP, CurveFitTypeQP, pointNumberCalE);
                if (pointsP == null)
                    return null;
                return new CurveExpress(pointsP, CurveFitTypeQP, isSavePointInExpress);
            }
        }







        /// <summary>
        /// 功率2次求值
        /// </summary>
        public static List<FeatPoint> CalculateP2(List<FeatPoint> pointQH, List<FeatPoint> pointQE)
        {
            // Second power variant built on PumpParaHelper.CalculateP2, with default fit types and
            // midu defaulting to ConstantParas.WaterDensity.
            return CalculateP2(pointQH, pointQE, ConstantParas.WaterDensity);
        }
        public static List<FeatPoint> CalculateP2(List<FeatPoint> pointQH, List<FeatPoint> pointQE, double midu)
        {
            if (pointQH == null || pointQH.Count < 3)
                return null;
            if (pointQE == null || pointQE.Count < 3)
                return null;

            List<FeatPoint> pointsP = new List<FeatPoint>();

            // The overlap is taken from the raw lists' first and last flows, so both lists must be
            // ordered by flow.
            double startX = Math.Max(pointQH.First().X, pointQE.First().X), endX = Math.Min(pointQH.Last().X, pointQE.Last().X);
            double xValue, yEValue, yHValue, yPValue;
            int pointNumberCalE = 16;
            double dX = (endX - startX) / (pointNumberCalE - 1);
            FitCurveHelper fitterQE = new FitCurveHelper(pointQE);
            FitCurveHelper fitterQH = new FitCurveHelper(pointQH);
            // The first five of 16 grid positions are always skipped here; there is no from-zero
            // parameter.
            for (int iP = 5; iP < pointNumberCalE; iP++)
            {
                xValue = startX + dX * iP;
                yEValue = fitterQE.GetFitPointY(xValue);
                yHValue = fitterQH.GetFitPointY(xValue);
                if (yHValue < 0.1 || yEValue < 0.5)
                    continue;
                yPValue = PumpParaHelper.CalculateP2(xValue, yHValue, yEValue, midu);
                if (yPValue < 5)
                    yPValue = Math.Round(yPValue, 3);
                else if (yPValue < 50)
                    yPValue = Math.Round(yPValue, 2);
                else
                    yPValue = Math.Round(yPValue, 1);
                pointsP.Add(new FeatPoint(xValue, yPValue));
            }
            // If no point survives the floors, the refit result decides what happens; a null
            // result becomes the return value.
            pointsP = FitCurveHelper.GetFitPoints(pointsP, 0);
            if (pointsP == null)
                return null;
            // A zero-flow point is added only when the efficiency data starts below flow 1. There
            // is no 95% clamp before extrapolating here.
            if (pointQE.First().X < 1)
            {
                double ynewZero = LineHelper.GetYbyX(pointsP[0].X, pointsP[0].Y, pointsP[1].X, pointsP[1].Y, 0);
                if (ynewZero < 0.001)
                {
                    ynewZero = pointsP[0].Y;
                }
                if (ynewZero < 5)
                    ynewZero = Math.Round(ynewZero, 3);
                else if (ynewZero < 50)
                    ynewZero = Math.Round(ynewZero, 2);
                else
                    ynewZero = Math.Round(ynewZero, 1);
                pointsP.Insert(0, new FeatPoint(0, ynewZero));
            }
            // The final curve is resampled to the number of head points, after the zero-flow point
            // was added.
            return FitCurveHelper.GetFitPoints(pointsP, pointQH.Count());
        }
        public static CurveExpress CalculateP2(CurveExpress expressQH, CurveExpress expressQE)
        {
            return CalculateP2(expressQH, expressQE, ConstantParas.WaterDensity);
        }
        public static CurveExpress CalculateP2(CurveExpress expressQH, CurveExpress expressQE, double midu)
        {
            if (expressQH == null)
                return null;
            if (expressQE == null)
                return null;
            // Both expressions are converted to 15 points each, then the point-list overload does
            // the work.
            List<FeatPoint> points = CalculateP2(CurveExpressConver.ToPoints(expressQH, 15),
                CurveExpressConver.ToPoints(expressQE, 15), midu);
            if (points == null)
                return null;
            // The result is fitted back into an expression using the head expression's CurvePow.
            return CurveExpressConver.ToParameter(points, expressQH.CurvePow);
        }

        /// <summary>
        /// When the unit is already M3H, the same list instance is returned. Otherwise a new list
        /// holds converted flows and unchanged Y values.
        /// </summary>
        public static List<FeatPoint> toM3H(UnitQ unit, List<FeatPoint> points)
        {
            if (unit == UnitQ.M3H)
                return points;
            if (points == null)
                return null;
            List<FeatPoint> pointsLSUnit = new List<FeatPoint>();
            for (int iP = 0; iP < points.Count; iP++)
                pointsLSUnit.Add(new FeatPoint(UnitQHelper.toM3H(unit, points[iP].X), points[iP].Y));
            return pointsLSUnit;
        }

        /// <summary>
        /// Mirror of toM3H for the LS flow unit. It returns the input list itself when no
        /// conversion is needed.
        /// </summary>
        public static List<FeatPoint> toLS(UnitQ unit, List<FeatPoint> points)
        {
            if (unit == UnitQ.LS)
                return points;
            if (points == null)
                return null;
            List<FeatPoint> pointsLSUnit = new List<FeatPoint>();
            for (int iP = 0; iP < points.Count; iP++)
                pointsLSUnit.Add(new FeatPoint(UnitQHelper.toLS(unit, points[iP].X), points[iP].Y));
            return pointsLSUnit;
        }


        /// <summary>
        /// Converts the Y axis (head) to MPa and leaves flows as they are.
        /// </summary>
        public static List<FeatPoint> toMPa(UnitH unit, List<FeatPoint> points)
        {
            if (unit == UnitH.MPa)
                return points;
            if (points == null)
                return null;
            List<FeatPoint> pointsLSUnit = new List<FeatPoint>();
            for (int iP = 0; iP < points.Count; iP++)
                pointsLSUnit.Add(new FeatPoint(points[iP].X, UnitHHelper.toMPa(unit, points[iP].Y)));
            return pointsLSUnit;
        }

        /// <summary>
        /// Returns the input unchanged only when both units are already standard (M and M3H).
        /// Otherwise both axes go through their unit helpers, even if only one needs converting.
        /// </summary>
        public static List<FeatPoint> toStdUnit(UnitQ unitQ, UnitH unitH, List<FeatPoint> points)
        {
            if (unitH == UnitH.M && unitQ == UnitQ.M3H)
                return points;
            if (points == null)
                return null;
            List<FeatPoint> pointsLSUnit = new List<FeatPoint>();
            for (int iP = 0; iP < points.Count; iP++)
                pointsLSUnit.Add(new FeatPoint(UnitQHelper.toM3H(unitQ, points[iP].X), UnitHHelper.toM(unitH, points[iP].Y)));
            return pointsLSUnit;
        }

        /// <summary>
        /// 获取y最大点
        /// </summary>
        public static FeatPoint GetMaxPointY(List<FeatPoint> points)
        {
            // A null list gives (0,0). An empty list, or one whose Y values never exceed -10000,
            // gives (-10000,-10000).
            if (points == null)
                return new FeatPoint(0, 0);
            double xValue = -10000, yValue = -10000;
            for (int iP = 0; iP < points.Count(); iP++)
            {
                // The strict comparison keeps the first point when several share the maximum Y.
                if (points[iP].Y > yValue)
                {
                    xValue = points[iP].X;
                    yValue = points[iP].Y;
                }
            }
            return new FeatPoint(xValue, yValue);
        }
        /// <summary>
        /// 求曲线的5点
        /// </summary>
        public static List<FeatPoint> ToFivePoints(List<FeatPoint> curvePoints)
        {
            if (curvePoints == null)
                return null;
            // Distinct and ToList produce a new list, so sorting it by X does not reorder the
            // caller's list.
            curvePoints = curvePoints.Distinct(new FeatPoint.EqualComparer()).ToList();
            curvePoints.Sort(new FeatPoint.Comparer(FeatPoint.eSortType.X));
            // Counts are taken after duplicates are removed: 0 or 1 gives null, 2 is returned as
            // is, 3 gains midpoints to make five points, 4 gains midpoints to make seven, and 5 or
            // more are returned as they are.
            switch (curvePoints.Count)
            {
                case 0:
                case 1: return null;
                case 2: return curvePoints;
                case 3:
                    // Midpoints are inserted between neighbours. For example, (0,0), (10,20),
                    // (20,30) becomes (0,0), (5,10), (10,20), (15,25), (20,30).
                    return new List<FeatPoint> {
						curvePoints[0],
						new FeatPoint((curvePoints[0].X + curvePoints[1].X) / 2, (curvePoints[0].Y + curvePoints[1].Y) / 2),
						curvePoints[1],
						new FeatPoint((curvePoints[2].X + curvePoints[1].X) / 2, (curvePoints[2].Y + curvePoints[1].Y) / 2),
						curvePoints[2]
					};
                case 4:
                    return new List<FeatPoint> {
						curvePoints[0],
						new FeatPoint((curvePoints[0].X + curvePoints[1].X) / 2, (curvePoints[0].Y + curvePoints[1].Y) / 2),
						curvePoints[1],
						new FeatPoint((curvePoints[2].X + curvePoints[1].X) / 2, (curvePoints[2].Y + curvePoints[1].Y) / 2),
						curvePoints[2],
						new FeatPoint((curvePoints[2].X + curvePoints[3].X )/ 2, (curvePoints[2].Y + curvePoints[3].Y )/ 2),
						curvePoints[3]
					};
                default: return curvePoints;
            }
        }

        /// <summary>
        /// 数值曲线倍乘
        /// </summary>
        public static CurveExpress Multiply(CurveExpress curveExpress, double ratio)
        {
            // Scales a curve's Y values by ratio in one of three ways, depending on the curve
            // kind, and returns a new expression.
            if (curveExpress == null)
                return null;
            // For the start-line subtype, all four coefficients are scaled and the range is
            // copied, keeping the result the same subtype.
            if (curveExpress is CurveExpressStartLine)
            {
                return new CurveExpressStartLine(curveExpress)
                {
                    RangeMin = curveExpress.RangeMin,
                    RangeMax = curveExpress.RangeMax,
                    Index0 = curveExpress.Index0 * ratio,
                    Index1 = curveExpress.Index1 * ratio,
                    Index2 = curveExpress.Index2 * ratio,
                    Index3 = curveExpress.Index3 * ratio
                };
            }
            else if (curveExpress.CurveFitType == eCurveFitType.ThroughPoint ||
                curveExpress.CurvePow == 0)
            {
                CurveExpress express = new CurveExpress(curveExpress);
                express.RangeMin = curveExpress.RangeMin;
                express.RangeMax = curveExpress.RangeMax;
                if (express.DefinePoints != null)
                {
                    // Each defining point's Y is multiplied in place within the copy's
                    // DefinePoints.
                    foreach (FeatPoint point in express.DefinePoints)
                    {
                        point.Y = point.Y * ratio;
                    }
                }
                return express;
            }
            else
            {
                // Polynomial curves have every coefficient scaled. For example, ratio 1.1 turns an
                // Index0 of 50 into 55. Any defining points are scaled as well, so the two stay
                // consistent.
                CurveExpress express = new CurveExpress(curveExpress);
                express.RangeMin = curveExpress.RangeMin;
                express.RangeMax = curveExpress.RangeMax;
                express.Index0 = curveExpress.Index0 * ratio;
                express.Index1 = curveExpress.Index1 * ratio;
                express.Index2 = curveExpress.Index2 * ratio;
                express.Index3 = curveExpress.Index3 * ratio;
                if (express.DefinePoints != null)
                {
                    foreach (FeatPoint point in express.DefinePoints)
                    {
                        point.Y = point.Y * ratio;
                    }
                }
                return express;
            }
        }

        /// <summary>
        /// 获取曲线相似的点
        /// </summary>
        public static FeatPoint GetSectPointParabola(CurveExpress curveExpress, FeatPoint simularPoint)
        {
            // The curve is sampled at 50 points, and SimuBaseCalculater.GetSectPointParabola finds
            // the point matching simularPoint on them.
            FeatPointList pointsFit = FitCurveHelper.GetFitPoints(curveExpress, 50);
            return SimuBaseCalculater.GetSectPointParabola(pointsFit, simularPoint);
        }
        public static FeatPoint GetSectPointParabola(CurveExpress curveExpress, FeatPoint simularPoint, double ratioExtend)
        {
            // Same as above, but the curve is sampled through GetFitPointsByExtend with
            // ratioExtend, so the match can fall outside the curve's normal range.
            FeatPointList pointsFit = FitCurveHelper.GetFitPointsByExtend(curveExpress,ratioExtend, 50);
            return SimuBaseCalculater.GetSectPointParabola(pointsFit, simularPoint);
        }

    }
}
