/*
 * Exercises the curve library against shared pump data whose six flows run from 0 to 125 in steps
 * of 25. Polynomial fits are compared with independent MathNet least-squares results, text forms
 * are written and parsed back, and polylines, NPSH start lines, flow and head units, speed scaling
 * and derived efficiency and power curves are checked by value. The only static state is two
 * arrays of flow and head taken from the pump head data. Expected values come either from MathNet
 * fits or from interpolation and physics numbers worked out by hand.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Elnotra.Common;
using Elnotra.Model;
using MathNet.Numerics;
using Xunit;

namespace Elnotra.Curve.Tests
{
    /// <summary>
    /// 曲线拟合、文本格式、公式、折线、NPSH、单位、变速、曲线组、效率与功率
    /// </summary>
    public class CurveTests
    {
        /// <summary>
        /// Flow and head columns of the pump head curve, fed to MathNet so each fit can be checked
        /// against an independent least-squares result.
        /// </summary>
        static readonly double[] Qs = PumpData.QH().Select(p => p.X).ToArray();
        static readonly double[] Hs = PumpData.QH().Select(p => p.Y).ToArray();

        /// <summary>
        /// NPSH points whose first three heads are all 2, so a flat start line ends at X = 40
        /// before the curve rises.
        /// </summary>
        static List<FeatPoint> Npsh()
        {
            return new List<FeatPoint>
            {
                new FeatPoint(0, 2), new FeatPoint(20, 2), new FeatPoint(40, 2), new FeatPoint(60, 2.4),
                new FeatPoint(80, 2.9), new FeatPoint(100, 3.6), new FeatPoint(125, 5)
            };
        }

        // ---- 拟合与求值 ----

        [Fact]
        public void Fit_ConicAndFourM_AreLeastSquaresPolynomials()
        {
            // Reference coefficients, constant term first, for the degree-2 and degree-4
            // least-squares fits.
            double[] c2 = Fit.Polynomial(Qs, Hs, 2);
            double[] c4 = Fit.Polynomial(Qs, Hs, 4);
            var conic = new CurveExpress(PumpData.QH(), eCurveFitType.ConicCurve);
            // Passing the integer 4 selects the FourM fit type, as the next assertion shows.
            var four = new CurveExpress(PumpData.QH(), 4);

            Assert.Equal(eCurveFitType.FourM, four.CurveFitType);
            Assert.Equal(Polynomial.Evaluate(60, c2), conic.GetFitPointY(60), 6);
            Assert.Equal(Polynomial.Evaluate(60, c4), four.GetFitPointY(60), 6);
            Assert.Equal(Polynomial.Evaluate(60, c4), FitCurveHelper.GetFitPointY(four, 60.0), 6);
            // 三点的二次拟合过这三点
            var three = PumpData.QH().Take(3).ToList();
            // Three points fix a parabola exactly, so the fit returns the middle point's head of
            // 55 at Q = 25.
            Assert.Equal(55, new FitCurveHelper(three, eCurveFitType.ConicCurve).GetFitPointY(25), 6);
        }

        [Fact]
        public void Fit_ConicB0_HasNoLinearTerm_LeastSquaresInQSquared()
        {
            // Basis functions 1 and Q squared give the least-squares model H = c0 + c1·Q², which
            // the B0 fit must reproduce with no linear term.
            double[] c = Fit.LinearCombination(Qs, Hs, q => 1.0, q => q * q);
            var b0 = new CurveExpress(PumpData.QH(), eCurveFitType.ConicCurveB0);

            Assert.Equal(0, b0.Index1);
            Assert.Equal(c[0] + c[1] * 80 * 80, FitCurveHelper.GetFitPointY(b0, 80.0), 6);
        }

        [Fact]
        public void Fit_ThroughPoint_PassesThroughItsPoints()
        {
            var through = new CurveExpress(PumpData.QH(), eCurveFitType.ThroughPoint);
            // Power 0 and power 1 both resolve to the through-point fit, reported as CurvePow 0.
            var byPower = new CurveExpress(PumpData.QH(), 0);
            var byOne = new CurveExpress(PumpData.QH(), 1);

            Assert.Equal(0, byPower.CurvePow);
            Assert.Equal(0, byOne.CurvePow);
            // Each point after the first must be reproduced to three decimals by all three curves.
            foreach (var p in PumpData.QH().Skip(1))
            {
                Assert.Equal(p.Y, through.GetFitPointY(p.X), 3);
                Assert.Equal(p.Y, byPower.GetFitPointY(p.X), 3);
                Assert.Equal(p.Y, byOne.GetFitPointY(p.X), 3);
            }
            // Between the points at 50 (head 52.5) and 75 (head 48), the value must stay inside
            // the neighbouring heads.
            Assert.InRange(through.GetFitPointY(60), 48, 52.5);
            // Past the last point at 125, the through-point curve gives 0 instead of
            // extrapolating.
            Assert.Equal(0, through.GetFitPointY(140));
            // Fit points run up to the range maximum of 125, and the requested count is returned
            // exactly.
            Assert.Equal(125, FitCurveHelper.GetFitPoints(through, 12).Last().X, 9);
            Assert.Equal(6, FitCurveHelper.GetFitPoints(through, 6).Count);
        }

        [Fact]
        public void FitPoints_SpanRangeExtendAndCount()
        {
            var curve = new CurveExpress(PumpData.QH());

            var pts = curve.ToPoints(6);
            // Six points over 0..125 are spaced (125 − 0) / 5 = 25 apart, with both ends included.
            Assert.Equal(new[] { 0.0, 25, 50, 75, 100, 125 }, pts.Select(p => p.X).ToArray());
            Assert.Equal(curve.GetFitPointY(75), pts[3].Y, 9);
            var range = FitCurveHelper.GetFitPointsByRange(curve, 10, 90, 5);
            Assert.Equal(10, range.First().X);
            Assert.Equal(90, range.Last().X);
            // Extending by 1.2 moves the end to 125 × 1.2 = 150, evaluated on the fitted
            // polynomial beyond the data.
            var extended = FitCurveHelper.GetFitPointsByExtend(curve, 1.2, 5);
            Assert.Equal(150, extended.Last().X, 9);
            Assert.Equal(curve.GetFitPointY(150), extended.Last().Y, 9);
        }

        [Fact]
        public void ResetCurve_KeepsDefinePoints_AndChangesFitType()
        {
            var curve = new CurveExpress();
            // Fits with power 3 while keeping all six define points, so the fit type can later be
            // changed from the original data.
            curve.ResetCurve(PumpData.QH(), 3, true);
            Assert.Equal(6, curve.DefinePoints.Count);

            // Switching to the conic type refits the same define points, so the value at 40
            // matches MathNet's degree-2 fit.
            curve.ResetFiteType(eCurveFitType.ConicCurve);
            Assert.Equal(2, curve.CurvePow);
            Assert.Equal(Polynomial.Evaluate(40, Fit.Polynomial(Qs, Hs, 2)), curve.GetFitPointY(40), 6);
            curve.ResetFiteType(eCurveFitType.ConicCurveB0);
            Assert.Equal(eCurveFitType.ConicCurveB0, curve.CurveFitType);

            // 复制的曲线有自己的定义点
            var clone = curve.Clone();
            clone.DefinePoints[0].Y = -1;
            // 56 is the head of the first define point at Q = 0, left untouched by the edit to the
            // copy.
            Assert.Equal(56, curve.DefinePoints[0].Y);
        }

        [Fact]
        public void Fit_TooFewPoints_GivesNoPoints()
        {
            var three = PumpData.QH().Take(3).ToList();
            // Three points are below what these helpers need, so each returns null rather than a
            // list.
            Assert.Null(FitCurveHelper.GetFitPoints(three, 5));
            Assert.Null(FitCurveHelper.GetFitPoints(three, eCurveFitType.FourM, 5));
            Assert.Null(FitCurveHelper.GetFitPointsByExtend(three, 1.2, 5));

            // 点数不够时曲线为空, 不抛异常
            var four = PumpData.QH().Take(4).ToList();
            // Four points are too few for the fourth-order fit, whether it is chosen by type or by
            // power 4, and three are too few for the default fit.
            Assert.True(new CurveExpress(four, eCurveFitType.FourM).IsNull);
            Assert.True(new CurveExpress(four, 4).IsNull);
            Assert.True(new CurveExpress(three).IsNull);
            Assert.Null(TwinRelateCurve3A.BuildCurveExpress(three, false));
            // A cubic from four points is kept with its define points; changing to FourM with only
            // four points must leave the value at 30 unchanged.
            var cubic = new CurveExpress(four, 3, true);
            double y = cubic.GetFitPointY(30);
            cubic.ResetFiteType(eCurveFitType.FourM);
            Assert.Equal(y, cubic.GetFitPointY(30), 9);
        }

        // ---- 文本格式 ----

        [Fact]
        public void CurveText_RoundTrips()
        {
            var curve = new CurveExpress(PumpData.QH(), eCurveFitType.FourM, true);
            // Curve to text and back: the fit type, the six define points and the values to three
            // decimals survive the trip.
            var back = CurveExpressConver.ToParameter(CurveExpressConver.ToDsString(curve));

            Assert.Equal(eCurveFitType.FourM, back.CurveFitType);
            Assert.Equal(6, back.DefinePoints.Count);
            Assert.Equal(curve.GetFitPointY(60), back.GetFitPointY(60), 3);

            // A list of two curves is written as one text and parsed back into two curves in the
            // same order.
            var list = new CurveExpressList(CurveExpressList.ToDsString(new CurveExpressList { curve, new CurveExpress(PumpData.QP()) }));
            Assert.Equal(2, list.Count);
            Assert.Equal(new CurveExpress(PumpData.QP()).GetFitPointY(60), list[1].GetFitPointY(60), 3);
        }

        [Fact]
        public void CurveText_EmptyOrShort_IsNull()
        {
            Assert.Null(CurveExpress.ToParameter(""));
            // A text carrying too few values for a fit yields an empty curve rather than an
            // exception.
            Assert.True(new CurveExpress("S3T0,0,125").IsNull);
            Assert.Null(CurveExpressList.ToParameter(null));
            Assert.Null(CurveExpressExPara.ToParameter("1,2"));
            Assert.Null(CurveExpressStartLine.ToParameter(""));
        }

        [Fact]
        public void CurveWithParaText_RoundTripsParaAndCurve()
        {
            var list = new CurveExpressExParaList { new CurveExpressExPara(PumpData.QH(), 230), new CurveExpressExPara(PumpData.QP(), 210) };
            // Each element keeps its parameter value (230, 210) through the text form.
            var back = new CurveExpressExParaList(list.ToDsString());

            Assert.Equal(2, back.Count);
            Assert.Equal(210, back[1].CurvePara);
            Assert.Equal(list[1].GetFitPointY(60), back[1].GetFitPointY(60), 3);

            // Parsing the same text with a count of 7 produces seven fit points per curve, the
            // last at the range end 125.
            var fit = new CurveExpressExFitPointList(list.ToDsString(), 7);
            Assert.Equal(230, fit[0].CurvePara);
            Assert.Equal(7, fit[0].FitPoints.Count);
            Assert.Equal(list[0].GetFitPointY(125), fit[0].FitPoints.Last().Y, 3);
        }

        // ---- 公式文本与图片 ----

        [Fact]
        public void CurveFunction_TextAndImage()
        {
            var curve = new CurveExpress(PumpData.QH());
            string text = FitCurveHelper.GetCurveFunction(curve);

            // The function text begins with the constant coefficient formatted to two decimals.
            Assert.StartsWith(curve.Index0.ToString("0.00"), curve.GetCurveFunction());
            Assert.Contains("Q^3", text);
            // The RTF form marks exponents with the \super control word.
            Assert.Contains("\\super", FitCurveHelper.GetCurveFunctionRtf(curve));
            // Points Q = 50i, H = −1.5 + 10i − i² give H = −1.5 + 0.2Q − 0.0004Q², so the text
            // starts with the constant −1.50 followed by the linear coefficient 0.2000 to four
            // decimals.
            var negative = Enumerable.Range(0, 7).Select(i => new FeatPoint(50 * i, -1.5 + 10 * i - 1.0 * i * i)).ToList();
            Assert.StartsWith("-1.50 + 0.2000", new CurveExpress(negative).GetCurveFunction());

            // The rendered formula counts as drawn when more than 100 pixels differ from the
            // top-left background pixel.
            using (var image = (Bitmap)CurveExpressConver.ToCurveFuncImage(curve))
            {
                var background = image.GetPixel(0, 0);
                int ink = 0;
                for (int x = 0; x < image.Width; x++)
                    for (int y = 0; y < image.Height; y++)
                        if (image.GetPixel(x, y) != background) ink++;
                Assert.True(ink > 100);
            }
        }

        // ---- 折线求值 ----

        [Fact]
        public void Polyline_InterpolatesAndFindsExtremes()
        {
            var qh = PumpData.QH();
            // Linear interpolation between (50, 52.5) and (75, 48): 52.5 − 4.5 × 10/25 = 50.7.
            Assert.Equal(50.7, FitCurveHelper.GetInterPointY(qh, 60).Single().Y, 9);
            // Head 46 lies between 48 at flow 75 and 41 at flow 100, so Q = 75 + 25 × 2/7.
            Assert.Equal(75 + 25 * 2.0 / 7, FitCurveHelper.GetInterPointX(qh, 46).Single().X, 9);
            // 超出范围时按端部直线外推
            Assert.Equal(125 + 25 * 2.0 / 9, FitCurveHelper.GetInterPointExX(qh, 30).Single().X, 9);

            double max, min;
            // Returns true with the polyline's extreme heads; 56 at zero flow and 32 at 125 fall
            // inside the asserted bands.
            Assert.True(FitCurveHelper.GetMinMaxPointY(qh, out max, out min));
            Assert.InRange(min, 31, 33);
            Assert.InRange(max, 55.5, 56.5);
            double none;
            // A head of 95 is above every point, so no flow is found and the method returns false.
            Assert.False(FitCurveHelper.GetInterPointX(qh, 95, out none));
            var best = FitCurveHelper.GetMaxPoint(PumpData.QE());
            Assert.InRange(best.X, 70, 95);

            var fitter = new FitCurveHelper(qh);
            var pts = new FeatPointList(qh);
            // Extrapolates the last segment to Q = 130, giving 32 − 9 × 5/25, and appends that
            // point to the passed list.
            double y = fitter.InsertExX(130, ref pts);
            Assert.Equal(32 - 9 * 5.0 / 25, y, 9);
            Assert.Equal(130, pts.Last().X);
        }

        // ---- 带起始线的NPSH曲线 ----

        [Fact]
        public void Npsh_StartLineIsFlat_ThenFollowsFit()
        {
            // The repeated heads of 2 up to Q = 40 are taken as a flat start line.
            var npsh = new CurveExpressStartLine(Npsh());
            Assert.True(npsh.IsHaveStartLine());
            Assert.Equal(40, npsh.StartLineX2);
            // On the start line the value is the flat 2; past it, the result equals the fitted
            // curve.
            Assert.Equal(2, FitCurveHelper.GetFitPointY4Npsh(npsh, 25));
            Assert.Equal(npsh.GetFitPointY(100), FitCurveHelper.GetFitPointY4Npsh(npsh, 100), 9);

            var pts = FitCurveHelper.GetFitPoints4Npsh(npsh, 6);
            // Fit points at 0 and 25 fall on the start line and must equal 2 exactly.
            Assert.All(pts.Where(p => p.X <= 40), p => Assert.Equal(2, p.Y));
            Assert.Equal(npsh.GetFitPointY(125), pts.Last().Y, 9);
            // A range starting at 10 begins on the start line, so its first value is 2.
            var range = FitCurveHelper.GetFitPointsByRange4Npsh(npsh, 10, 120, 6);
            Assert.Equal(10, range.First().X);
            Assert.Equal(2, range.First().Y);
            Assert.Equal(120, range.Last().X, 9);
            // 起始线之后按指定的拟合方式
            var conic = FitCurveHelper.GetFitPoints4Npsh(Npsh(), eCurveFitType.ConicCurve, 8);
            Assert.Equal(FitCurveHelper.GetFitPointY(new CurveExpress(Npsh(), eCurveFitType.ConicCurve), 125.0), conic.Last().Y, 9);

            // The start line and the curve both survive the text form.
            var back = CurveExpressStartLine.ToParameter(npsh.ToDsString());
            Assert.Equal(40, back.StartLineX2);
            Assert.Equal(FitCurveHelper.GetFitPointY4Npsh(npsh, 90), FitCurveHelper.GetFitPointY4Npsh(back, 90), 3);
        }

        // ---- 流量单位 ----

        [Fact]
        public void FlowUnits_ConvertCurvesAndPoints()
        {
            var curve = new CurveExpress(PumpData.QH());
            // 1 L/s is 3.6 m³/h, so the range end 125 becomes 125/3.6 and a flow of 72 maps to 20.
            var ls = curve.TransUnitQ(UnitQ.M3H, UnitQ.LS);
            Assert.Equal(125 / 3.6, ls.RangeMax, 9);
            Assert.Equal(curve.GetFitPointY(72), ls.GetFitPointY(20), 6);
            Assert.Equal(curve.GetFitPointY(72), CurveExpress.toLS(UnitQ.M3H, curve).GetFitPointY(20), 6);
            Assert.Equal(curve.GetFitPointY(72), ls.toM3H(UnitQ.LS).GetFitPointY(72), 6);
            // CombineCurve and SubSimuCurveParaGrp convert their inner curves the same way, in
            // both directions.
            var combineLS = CombineCurve.toLS(UnitQ.M3H, new CombineCurve(new CurveExpressExPara(PumpData.QH(), 230), 6));
            Assert.Equal(curve.GetFitPointY(72), combineLS.FitCurvePara.GetFitPointY(20), 6);
            Assert.Equal(curve.GetFitPointY(72), CombineCurve.toM3H(UnitQ.LS, combineLS).FitCurvePara.GetFitPointY(72), 6);
            var grp = new SubSimuCurveParaGrp(PumpData.QH(), PumpData.QE(), PumpData.QP(), 230, "P1", "D230");
            Assert.Equal(curve.GetFitPointY(72), SubSimuCurveParaGrp.toLS(UnitQ.M3H, grp).CurveExpressQH.GetFitPointY(20), 6);

            var pts = PumpData.QH();
            // Read as L/s, the flow 25 at index 1 becomes 25 × 3.6 = 90 m³/h.
            Assert.Equal(90, MelvetiaFeatCurveHelper.toM3H(UnitQ.LS, pts)[1].X, 9);
            Assert.Equal(25 / 3.6, MelvetiaFeatCurveHelper.toLS(UnitQ.M3H, pts)[1].X, 9);
            // Metres of head to MPa: 55 × 1000 × 9.81 / 10⁶.
            Assert.Equal(55 * 1000 * 9.81 / 1e6, MelvetiaFeatCurveHelper.toMPa(UnitH.M, pts)[1].Y, 9);
            // 0.01 m³/s is 36 m³/h, and 0.5 MPa is 0.5 × 10⁶ / (1000 × 9.81) metres.
            var std = MelvetiaFeatCurveHelper.toStdUnit(UnitQ.M3_S, UnitH.MPa, new List<FeatPoint> { new FeatPoint(0.01, 0.5) });
            Assert.Equal(36, std[0].X, 9);
            Assert.Equal(0.5e6 / (1000 * 9.81), std[0].Y, 9);
            // When the units are already m³/h and metres, the same list instance comes back.
            Assert.Same(pts, MelvetiaFeatCurveHelper.toStdUnit(UnitQ.M3H, UnitH.M, pts));
        }

        // ---- 变速与50Hz->60Hz ----

        [Fact]
        public void SpeedChange_FollowsAffinityLaws()
        {
            double r = 0.8;
            var qh = new CurveExpress(PumpData.QH());
            var qp = new CurveExpress(PumpData.QP());
            // Affinity laws: at speed ratio r, flow scales by r, head by r² and power by r³, so
            // the point at 100 moves to 80.
            Assert.Equal(qh.GetFitPointY(100) * r * r, qh.SimuBySpeed(eFeatCurveType.QH, r).GetFitPointY(100 * r), 6);
            Assert.Equal(qp.GetFitPointY(100) * r * r * r, qp.SimuBySpeed(eFeatCurveType.QP, r).GetFitPointY(100 * r), 6);
            // Going from 50 Hz to 60 Hz is a ratio of 1.2, so flow 100 goes to 120 and head scales
            // by 1.2² = 1.44.
            Assert.Equal(qh.GetFitPointY(100) * 1.44, qh.From50to60HZ(eFeatCurveType.QH).GetFitPointY(120), 6);

            var group = PumpData.Group();
            var g2 = group.SimuBySpeed(r);
            // Efficiency keeps its value at the scaled flow, while power follows r³.
            Assert.Equal(group.CurveExpressQE.GetFitPointY(100), g2.CurveExpressQE.GetFitPointY(100 * r), 6);
            Assert.Equal(group.CurveExpressQP.GetFitPointY(100) * r * r * r, g2.CurveExpressQP.GetFitPointY(100 * r), 6);

            // After scaling, the NPSH curve still has a start line and the value 2 at Q = 20.
            var npsh = new CurveExpressStartLine(Npsh()).SimuBySpeed(eFeatCurveType.QNPSH, r);
            Assert.True(npsh.IsHaveStartLine());
            Assert.Equal(2, FitCurveHelper.GetFitPointY4Npsh(npsh, 20));
        }

        [Fact]
        public void SpeedChange_OfParameterCurves()
        {
            double r = 0.5;
            var combine = new CombineCurve(new CurveExpressExPara(PumpData.QH(), 230), 6);
            // The second entry is built from raw points; its point at 100 with head 41 becomes 50
            // and 41 × 0.25.
            var list = new CombineCurveList { combine, new CombineCurve(200, PumpData.QH(), false, 0.5f) }.SimuBySpeed(r);
            Assert.Equal(combine.FitCurvePara.GetFitPointY(100) * r * r, list[0].FitCurvePara.GetFitPointY(50), 6);
            Assert.Equal(50, list[1].PointInfo[4].X, 9);
            Assert.Equal(41 * r * r, list[1].PointInfo[4].Y, 9);

            var grp = new SubSimuCurveParaGrp(PumpData.QH(), PumpData.QE(), PumpData.QP(), 230, "P1", "D230");
            var grps = new SubSimuCurveParaGrpList { grp }.From50to60HZ();
            // Power at 60 Hz scales by 1.2³ = 1.728, and the parameter 230 is kept.
            Assert.Equal(grp.CurveExpressQP.GetFitPointY(100) * 1.728, grps[0].CurveExpressQP.GetFitPointY(120), 6);
            Assert.Equal(230, grps[0].CurvePara);
            // A group without an efficiency curve can still be scaled, and its power curve follows
            // r³.
            var noQE = new SubSimuCurveParaGrp(PumpData.QH(), null, PumpData.QP(), 230, "P1", "D230").SimuBySpeed(r);
            Assert.Equal(grp.CurveExpressQP.GetFitPointY(100) * r * r * r, noQE.CurveExpressQP.GetFitPointY(50), 6);
        }

        // ---- 曲线组 ----

        [Fact]
        public void CurveGroup_FromGroupPoints_TextAndCompare()
        {
            var group = PumpData.Group();
            // Six group points over 0..125 put index 4 at Q = 100, with power read from the QP
            // fit.
            var pts = group.ToGroupPoints(6);
            Assert.Equal(100, pts[4].Q, 9);
            Assert.Equal(group.CurveExpressQP.GetFitPointY(100), pts[4].P, 9);

            // Rebuilding a group from its sampled points refits the efficiency curve to within
            // three decimals.
            var fromPoints = new MelvetiaCurveGroupExpress(pts);
            Assert.Equal(group.CurveExpressQE.GetFitPointY(70), fromPoints.CurveExpressQE.GetFitPointY(70), 3);

            var back = MelvetiaCurveGroupExpressConver.ToParameter(MelvetiaCurveGroupExpressConver.ToDsString(group));
            // IsEqual holds after a text round trip but not after a speed change of 0.9.
            Assert.True(group.IsEqual(back));
            Assert.Equal(group.CurveExpressQP.GetFitPointY(70), back.CurveExpressQP.GetFitPointY(70), 3);
            Assert.False(group.IsEqual(group.SimuBySpeed(0.9)));
            group.Name = "D230";
            Assert.True(group.Clone().IsEqual(group));
            // Two empty groups compare equal, and an empty group differs from a filled one.
            Assert.True(new MelvetiaCurveGroupExpress().IsEqual(new MelvetiaCurveGroupExpress()));
            Assert.False(new MelvetiaCurveGroupExpress().IsEqual(group));
        }

        [Fact]
        public void CurveGroup_AlignMaxFlowByQH_CutsLongerConicCurves()
        {
            var longer = PumpData.QP().Concat(new[] { new FeatPoint(150, 19.5) }).ToList();
            var group = new MelvetiaCurveGroupExpress
            {
                CurveExpressQH = new CurveExpress(PumpData.QH()),
                CurveExpressQP = new CurveExpress(longer, eCurveFitType.ConicCurve),
                CurveExpressQE = new CurveExpress(PumpData.QE().Concat(new[] { new FeatPoint(150, 50) }).ToList())
            };
            // QP and QE are extended to 150; aligning to the head curve cuts the conic QP back to
            // 125, while the default-fit QE keeps 150.
            group.AlignMaxFlowByQH();
            Assert.Equal(125, group.CurveExpressQP.RangeMax);
            Assert.Equal(150, group.CurveExpressQE.RangeMax);
        }

        // ---- 由扬程与功率求效率, 由扬程与效率求功率 ----

        [Fact]
        public void Efficiency_FromHeadAndPower()
        {
            var qh = new CurveExpress(PumpData.QH());
            var qp = new CurveExpress(PumpData.QP());
            // Efficiency % = ρgQH / P: 1000 × 9.81 × (100/3600) m³/s × H, divided by 1000 for kW,
            // over the shaft power P, times 100.
            double expected = 1000 * 9.81 * 100 / 3600 * qh.GetFitPointY(100) / 1000 / qp.GetFitPointY(100) * 100;

            // Checked to an absolute tolerance of 1.0; a density of 900 lowers the result by the
            // factor 0.9.
            Assert.Equal(expected, MelvetiaFeatCurveHelper.CalculateE(qh, qp).GetFitPointY(100), 1.0);
            Assert.Equal(expected * 0.9, MelvetiaFeatCurveHelper.CalculateE(qh, qp, 900).GetFitPointY(100), 1.0);

            var aligned = MelvetiaFeatCurveHelper.CalculateE_AlignPointP(PumpData.QH(), PumpData.QP(), 1000, true);
            // At zero flow the aligned efficiency is 0; at index 4 it is computed from the raw
            // head 41 and power 16.6.
            Assert.Equal(0, aligned[0].Y);
            Assert.Equal(1000 * 9.81 * 100 / 3600 * 41 / 1000 / 16.6 * 100, aligned[4].Y, 9);
        }

        [Fact]
        public void Power_FromHeadAndEfficiency()
        {
            var qh = new CurveExpress(PumpData.QH());
            var qe = new CurveExpress(PumpData.QE());
            // Shaft power in kW = ρgQH / 1000 divided by efficiency as a fraction; at Q = 100 it
            // agrees with 16.6 when both are rounded to whole kW.
            double expected = 1000 * 9.81 * 100 / 3600 * qh.GetFitPointY(100) / 1000 / (qe.GetFitPointY(100) / 100);

            Assert.Equal(16.6, expected, 0);
            Assert.Equal(expected, MelvetiaFeatCurveHelper.CalculateP(qh, qe).GetFitPointY(100), 0);
            Assert.Equal(expected, MelvetiaFeatCurveHelper.CalculateP2(qh, qe).GetFitPointY(100), 0);
            // 给定零流量功率
            Assert.Equal(6.5, MelvetiaFeatCurveHelper.CalculateP_RefZero(qh, qe, 1000, 6.5, true).GetFitPointY(0), 1);
            // 扬程曲线从25开始时, 在两曲线共同的范围内取点
            var qh25 = new CurveExpress(PumpData.QH().Skip(1).ToList());
            // With a head curve starting at 25, the result still ends at 125, and with the last
            // flag false it starts at 25.
            Assert.Equal(125, MelvetiaFeatCurveHelper.CalculateP_RefZero(qh25, qe, 1000, 6.5, true).RangeMax, 6);
            Assert.Equal(25, MelvetiaFeatCurveHelper.CalculateP_RefZero(qh25, qe, 1000, 0, false).RangeMin, 6);
            Assert.Equal(125, MelvetiaFeatCurveHelper.CalculateP2(PumpData.QH().Skip(1).ToList(), PumpData.QE()).Last().X, 6);

            var aligned = MelvetiaFeatCurveHelper.CalculateP_AlignPointE(PumpData.QH(), PumpData.QE(), 1000, 0, true);
            // The aligned point at 100 equals PumpParaHelper's power from flow 100, head 41 and
            // the efficiency at index 4, rounded to two decimals.
            Assert.Equal(Math.Round(PumpParaHelper.CalculateP(100, 41, PumpData.QE()[4].Y), 2), aligned.Single(p => p.X == 100).Y, 9);
        }
    }
}
