/*
 * Tests the similarity-law calculators, reference cut curves, NPSH scaling, curve generation from
 * rated data, curve amendment through given points, equal-efficiency lines, and series/parallel
 * combination against the PumpData pump. Most tests get a calculator from
 * SimularHelper.GetCalculater by method, ask it for the speed or diameter whose curve passes
 * through Duty, then regenerate curves with Simular and check them at Duty's flow. CutCurves and
 * EqualEfficiencyLines build shared fixtures that later tests sort, interpolate or query before
 * asserting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnotra.Common;
using Elnotra.Model;
using Xunit;

namespace Elnotra.Curve.Tests
{
    /// <summary>
    /// 相似换算、参考切割曲线、NPSH换算、无因次曲线、曲线修正、等效率线、串并联
    /// </summary>
    public class SimilarityTests
    {
        /// <summary>
        /// At flow 90 the tabulated head lies between 48 and 41, so Duty at 36 m sits below the
        /// full-size curve and can be reached by a lower speed or a smaller diameter.
        /// </summary>
        static readonly FeatPoint Duty = new FeatPoint(90, 36);

        static MelvetiaCurveGroupExpress Simular(SimuBaseCalculater calc, MelvetiaCurveGroupExpress g, double max, double change)
        {
            // Fixes the power, efficiency and NPSH methods and the value 180 for every test, so
            // only the calculator, group, maximum and target value change between calls.
            return calc.GetSimularCurve(g, max, change, 180, eSimuCalcPowerMethod.插值法, eSimuCalcEtaMethod.相似换算, eSimuCalcNpshMethod.一次方换算);
        }

        /// <summary>
        /// 由最大叶轮(230 mm)按一次方切割得到的参考切割曲线 210, 190
        /// </summary>
        static SubSimuCurveParaGrpList CutCurves()
        {
            var g = PumpData.Group();
            var cut = SimularHelper.GetCalculater(eSimuCalcMethod.StdCut1);
            // Curves are added as 190 then 210, so SortByPara's reordering is visible. Each cut
            // result is sampled at 8 points, tagged with its diameter as CurvePara, and named "D"
            // plus the diameter.
            var list = new SubSimuCurveParaGrpList();
            foreach (double d in new[] { 190.0, 210 })
            {
                var s = Simular(cut, g, 230, d);
                list.Add(new SubSimuCurveParaGrp(s.CurveExpressQH.ToPoints(8), s.CurveExpressQE.ToPoints(8), s.CurveExpressQP.ToPoints(8), d, "P", "D" + d));
            }
            return list;
        }

        // ---- 相似换算 ----

        [Fact]
        public void SpeedLaw_FindsSpeedOnParabola_AndCurvesPassDuty()
        {
            var g = PumpData.Group();
            var calc = SimularHelper.GetCalculater(eSimuCalcMethod.StdSpeed1);
            // Returns the speed n2 whose scaled QH curve passes through Duty.
            double n2 = calc.GetSimuValue(g.CurveExpressQH, Duty, 2900);
            double r = n2 / 2900;

            // The speed law maps (Q, H) to (rQ, r²H), so the original head at Duty.X / r, scaled
            // by r², must give Duty's head to one decimal.
            Assert.Equal(Duty.Y, g.CurveExpressQH.GetFitPointY(Duty.X / r) * r * r, 1);
            // The parabola through Duty is H = kQ² with k = 36 / 8100. Its intersection with the
            // original curve has the same k, and its flow fixes the ratio n2 / 2900 = Duty.X /
            // sect.X.
            var sect = SimuBaseCalculater.GetSectPointParabola(g.CurveExpressQH, Duty);
            Assert.Equal(Duty.Y / Duty.X / Duty.X, sect.Y / sect.X / sect.X, 6);
            Assert.Equal(2900 * Duty.X / sect.X, n2, 6);

            var curves = Simular(calc, g, 2900, n2);
            Assert.Equal(Duty.Y, curves.CurveExpressQH.GetFitPointY(Duty.X), 0);
            double changed;
            // Although 1450 is passed as the target, the out value is expected to be the speed
            // found from Duty, and the returned power must match the regenerated QP curve at that
            // flow.
            var point = calc.GetSimuPoint(g, Duty.X, Duty.Y, 2900, 1450, eSimuCalcPowerMethod.插值法, eSimuCalcEtaMethod.相似换算, eSimuCalcNpshMethod.一次方换算, out changed);
            Assert.Equal(n2, changed, 6);
            Assert.Equal(curves.CurveExpressQP.GetFitPointY(Duty.X), point.P, 6);
        }

        [Theory]
        [InlineData(eSimuCalcMethod.StdCut1)]
        [InlineData(eSimuCalcMethod.GxfCutDx)]
        [InlineData(eSimuCalcMethod.GxfCutSx)]
        [InlineData(eSimuCalcMethod.SesCut1)]
        public void CutLaws_FindDiameter_WhoseCurvePassesDuty(eSimuCalcMethod method)
        {
            var g = PumpData.Group();
            var calc = SimularHelper.GetCalculater(method);
            double d2 = calc.GetSimuValue(g.CurveExpressQH, Duty, 230);

            // Each cut law must land between 200 and 229 mm, and at Duty's flow the cut pump's
            // power must be below the full-size pump's.
            Assert.InRange(d2, 200, 229);
            var curves = Simular(calc, g, 230, d2);
            Assert.Equal(Duty.Y, curves.CurveExpressQH.GetFitPointY(Duty.X), 0);
            Assert.True(curves.CurveExpressQP.GetFitPointY(Duty.X) < g.CurveExpressQP.GetFitPointY(Duty.X));
        }

        [Fact]
        public void StdCut1_ScalesPointsAndParas()
        {
            var calc = SimularHelper.GetCalculater(eSimuCalcMethod.StdCut1);
            // r = 0.9 for cutting 230 mm to 207 mm.
            double r = 207.0 / 230;
            Assert.Equal(230 * Duty.X / SimuBaseCalculater.GetSectPointParabola(PumpData.Group().CurveExpressQH, Duty).X,
                calc.GetSimuValue(PumpData.Group().CurveExpressQH, Duty, 230), 6);

            var qh = calc.GetSimuPointQH(PumpData.QH(), 230, 207);
            // StdCut1 scales flow by r and head by r², so (100, 41) becomes (90, 33.21).
            Assert.Equal(100 * r, qh[4].X, 9);
            Assert.Equal(41 * r * r, qh[4].Y, 9);
            var p = calc.GetSimuParas(new GroupPoint(1, 100, 41, 66, 16.6), 230, 207);
            // The scaled power is checked against the value recomputed from the scaled flow, head
            // and efficiency.
            Assert.Equal(PumpParaHelper.CalculateP(p.Q, p.H, p.E), p.P, 9);
            // 没有功率曲线时由扬程与效率求功率
            var noQP = Simular(calc, new MelvetiaCurveGroupExpress(PumpData.QH(), PumpData.QE(), null, null), 230, 207);
            Assert.Equal(Simular(calc, PumpData.Group(), 230, 207).CurveExpressQP.GetFitPointY(60), noQP.CurveExpressQP.GetFitPointY(60), 0.1);
            var region = calc.GetSimuParas(new MelvetiaPerformParas { AllowableRegionMin = 40, AllowableRegionMax = 120, PreferredRegionMin = 70, PreferredRegionMax = 110 }, 230, 207);
            // Region limits are flows and are scaled by r alone: 40 becomes 36 and 110 becomes 99.
            Assert.Equal(40 * r, region.AllowableRegionMin, 9);
            Assert.Equal(110 * r, region.PreferredRegionMax, 9);
        }

        [Fact]
        public void Simularity_RejectsBadInput()
        {
            var g = PumpData.Group();
            var calc = SimularHelper.GetCalculater(eSimuCalcMethod.StdSpeed1);
            // Error codes: -3 for a null curve, -2 for a duty point at zero flow, -4 for a point
            // at flow 400, outside the 0–125 data.
            Assert.Equal(-3, calc.GetSimuValue(null, Duty, 2900));
            Assert.Equal(-2, calc.GetSimuValue(g.CurveExpressQH, new FeatPoint(0, 36), 2900));
            Assert.Equal(-4, calc.GetSimuValue(g.CurveExpressQH, new FeatPoint(400, 10), 2900));
            // A target of 0.5 gives null, and a target above the maximum (2901 vs 2900) gives a
            // group named "MAX".
            Assert.Null(Simular(calc, g, 2900, 0.5));
            Assert.Equal("MAX", Simular(calc, g, 2900, 2901).Name);
            // Index 0 returns the same instance as StdSpeed1, index 9 throws a plain Exception,
            // and null spectrum parameters give null.
            Assert.Same(calc, SimularHelper.GetCalculater(0));
            Assert.Throws<Exception>(() => SimularHelper.GetCalculater(9));
            Assert.Null(SimularHelper.GetCalculater((MelvetiaSpectrumParas)null));
        }

        // ---- 参考切割曲线 ----

        [Fact]
        public void CutCurveList_SortsAndRoundTripsText()
        {
            var list = CutCurves();
            list.SortByPara();
            // SortByPara puts the larger diameter first.
            Assert.Equal(new[] { 210.0, 190 }, list.Select(x => x.CurvePara));

            // Round-tripping through text keeps count and order and reproduces the 190 curve's
            // head at flow 50 to three decimals. Empty text yields null.
            var back = SubSimuCurveParaGrpList.ToParameter(list.ToDsString());
            Assert.Equal(2, back.Count);
            Assert.Equal(190, back[1].CurvePara);
            Assert.Equal(list[1].CurveExpressQH.GetFitPointY(50), back[1].CurveExpressQH.GetFitPointY(50), 3);
            Assert.Null(SubSimuCurveParaGrpList.ToParameter(""));
        }

        [Fact]
        public void CutCurveList_PicksCurveForDutyPoint()
        {
            var g = PumpData.Group();
            var list = CutCurves();
            list.SortByPara();
            var calc = SimularHelper.GetCalculater(eSimuCalcMethod.StdCut1);
            // Taking the point on the 210 curve at flow 80 makes the expected selection exact for
            // the cut-curve methods.
            var onCurve210 = new FeatPoint(80, list[0].CurveExpressQH.GetFitPointY(80));
            var cross = new CrossPoint(onCurve210, eToleranceGrade.VAL02AB);
            var judge = eSimuJudgeMethod.插值计算;

            // 切割线优先 and 必须切割线 both return the matching reference curve, 210. 包络法选型 returns the
            // maximum diameter, 230. 任意 rounds to 210. judge is passed by ref, so each call can
            // change it.
            Assert.Equal(210, calc.GetSimuValue(g.CurveExpressQH, onCurve210, cross, 230, list, eSimuCurveSelectMethod.切割线优先, ref judge, eSimuCurveMissSelMethod.就近选择));
            Assert.Equal(210, calc.GetSimuValue(g.CurveExpressQH, onCurve210, cross, 230, list, eSimuCurveSelectMethod.必须切割线, ref judge, eSimuCurveMissSelMethod.就近选择));
            Assert.Equal(230, calc.GetSimuValue(g.CurveExpressQH, onCurve210, cross, 230, list, eSimuCurveSelectMethod.包络法选型, ref judge, eSimuCurveMissSelMethod.就近选择));
            double any = calc.GetSimuValue(g.CurveExpressQH, onCurve210, cross, 230, list, eSimuCurveSelectMethod.任意, ref judge, eSimuCurveMissSelMethod.就近选择);
            Assert.Equal(210, any, 0);

            // The point on the first sorted curve gives index 0. A point at head 100, above every
            // curve, gives -100.
            Assert.Equal(0, list.GetOptCurveOnlyInCutCurve(g.CurveExpressQH, onCurve210, null, 0));
            Assert.Equal(-100, list.GetOptCurveOnlyInCutCurve(g.CurveExpressQH, new FeatPoint(80, 100), null, 0));
        }

        [Fact]
        public void CutCurves_InterpolateBetweenTwo()
        {
            var list = CutCurves();
            list.SortByPara();
            var calc = SimularHelper.GetCalculater(eSimuCalcMethod.StdCut1);
            // Interpolating between the 210 and 190 reference curves to 200 must give a head at
            // flow 50 between theirs and, rounded, equal to a direct cut from 230 to 200.
            var qh = calc.GetSimuCurveQH(list[0].CurveExpressQH, 210, list[1].CurveExpressQH, 190, 200, eSimuJudgeMethod.插值计算);
            double h210 = list[0].CurveExpressQH.GetFitPointY(50), h190 = list[1].CurveExpressQH.GetFitPointY(50);

            Assert.InRange(qh.GetFitPointY(50), h190, h210);
            Assert.Equal(calc.GetSimuPointQH(PumpData.Group().CurveExpressQH, 230, 200).GetFitPointY(50), qh.GetFitPointY(50), 0);
            List<FeatPoint> pts;
            var qp = calc.GetSimuCurveQP(list[0].CurveExpressQP, 210, list[1].CurveExpressQP, 190, 200, eSimuJudgeMethod.插值计算, out pts);
            Assert.InRange(qp.GetFitPointY(50), list[1].CurveExpressQP.GetFitPointY(50), list[0].CurveExpressQP.GetFitPointY(50));
            // Asking for 190 exactly reproduces the 190 curve to nine decimals.
            Assert.Equal(h190, calc.GetSimuCurveQH(list[0].CurveExpressQH, 210, list[1].CurveExpressQH, 190, 190, eSimuJudgeMethod.插值计算).GetFitPointY(50), 9);
        }

        // ---- NPSH换算 ----

        [Fact]
        public void Npsh_AtNewDiameter()
        {
            var max = new List<FeatPoint> { new FeatPoint(20, 2), new FeatPoint(50, 2.2), new FeatPoint(80, 2.9), new FeatPoint(100, 3.6), new FeatPoint(125, 5) };
            // The minimum-diameter NPSH curve is the maximum curve with flows ×0.8 and NPSH ×0.7,
            // so its last flow is 100.
            var min = max.Select(p => new FeatPoint(p.X * 0.8, p.Y * 0.7)).ToList();

            var linear = new SimuNpshCalcer(eSimuCalcNpshMethod.一次方换算, 230, 210, 190, 120, 1).GetSimuParas(max, min);
            // 一次方换算 scales both coordinates by 210/230: (20, 2) becomes about (18.26, 1.826).
            Assert.Equal(20 * 210 / 230.0, linear[0].X, 9);
            Assert.Equal(2 * 210 / 230.0, linear[0].Y, 9);

            var cutOff = new SimuNpshCalcer(eSimuCalcNpshMethod.最大汽蚀线切除, 230, 210, 190, 120, 1).GetSimuParas(max, min);
            // 最大汽蚀线切除 keeps the maximum curve's values and ends at flow 120, the constructor's
            // limit. Point 2 (80, 2.9) is unchanged.
            Assert.Equal(120, cutOff.Last().X, 9);
            Assert.Equal(max[2].Y, cutOff[2].Y, 9);
            var interp = new SimuNpshCalcer(eSimuCalcNpshMethod.最大最小汽蚀插值法, 230, 220, 190, 120, 1).GetSimuParas(max, min);
            Assert.Equal(100, interp[interp.Count - 2].X, 9);
            // With 220 between 230 and 190 the weight is (220−190)/(230−190) = 0.75. The last flow
            // is therefore 100 + 0.75 × (125 − 100) = 118.75, and the point before it is expected
            // at 100.
            Assert.Equal(100 + 25 * 0.75, interp.Last().X, 9);

            var between = SimularHelper.GetSimuPointNPSH(max, min, 0.5);
            double x = between[2].X;
            // A factor of 0.5 averages the two fitted curves at each flow. With no minimum curve,
            // the maximum list itself is returned.
            Assert.Equal((FitCurveHelper.GetFitPointY(max, x) + FitCurveHelper.GetFitPointY(min, x)) / 2, between[2].Y, 1);
            Assert.Same(max, SimularHelper.GetSimuPointNPSH(max, null, 0.5));
        }

        // ---- 由比转速生成曲线, 三点修正 ----

        [Fact]
        public void Dimensionless_CurvesThroughRatedPoint()
        {
            // Rated power is derived from Q, H and E so the generated QP curve can be checked at
            // the rated flow.
            var rated = new RatedParas { Q = 100, H = 40, E = 75, P = PumpParaHelper.CalculateP(100, 40, 75), NPSHr = 3 };
            List<FeatPoint> qh = null, qe = null, qp = null, npsh = null;

            Assert.True(DimensionlessCurvesHelper.CalcPoints(rated, 2900, ref qh, ref qe, ref qp, ref npsh, false, 1));
            // The generated curves must pass through the rated point: head 40 and NPSH 3 at flow
            // 100, power to two decimals, and peak efficiency at flow 100 between 74 and 75.
            Assert.Equal(40, qh.Single(p => p.X == 100).Y, 6);
            Assert.Equal(100, MelvetiaFeatCurveHelper.GetMaxPointY(qe).X, 6);
            Assert.InRange(qe.Max(p => p.Y), 74, 75);
            Assert.Equal(rated.P, qp.Single(p => p.X == 100).Y, 2);
            Assert.Equal(3, npsh.Single(p => p.X == 100).Y, 6);

            List<FeatPoint> withK0 = null;
            Assert.True(DimensionlessCurvesHelper.CalcPoints(rated, 2900, 1.3, ref withK0, ref qe, ref qp, ref npsh, false, 1));
            // The overload taking 1.3 gives a zero-flow head of 1.3 × 40 = 52.
            Assert.Equal(52, withK0[0].Y, 6);
            // 小流量泵: 只有零流量点取关死扬程
            var small = new RatedParas { Q = 5, H = 40, E = 40, P = PumpParaHelper.CalculateP(5, 40, 40), NPSHr = 2 };
            Assert.True(DimensionlessCurvesHelper.CalcPoints(small, 2900, 1.3, ref withK0, ref qe, ref qp, ref npsh, false, 1));
            // For a 5 m3/h pump only the first point gets 52. Points 1 and 2 must stay at or below
            // 51.9 and not rise from 1 to 2.
            Assert.Equal(52, withK0[0].Y, 6);
            Assert.InRange(withK0[1].Y, withK0[2].Y, 51.9);
            List<FeatPoint> created = null;
            Assert.True(DimensionlessCurvesHelper.CreateNPSH(rated, 2900, false, 1, ref created));
            // CreateNPSH fails when the rated data have only Q and H, and CalcPoints fails on null
            // rated data.
            Assert.False(DimensionlessCurvesHelper.CreateNPSH(new RatedParas { Q = 100, H = 40 }, 2900, false, 1, ref created));
            Assert.False(DimensionlessCurvesHelper.CalcPoints(null, 2900, ref qh, ref qe, ref qp, ref npsh, false, 1));
        }

        [Fact]
        public void ThreePoints_ReshapeCurves()
        {
            var rated = new RatedParas { Q = 100, H = 42 };
            FeatPoint min = new FeatPoint(20, 57), fix = new FeatPoint(100, 42), max = new FeatPoint(125, 30);
            var qh = DimensionlessCurvesBy3PtHelper.CreateCurveQH(PumpData.QH(), min, fix, max, rated);
            foreach (var p in new[] { min, fix, max })
                Assert.Equal(p.Y, FitCurveHelper.GetFitPointY(qh, p.X), 0);

            var amended = DimensionlessCurvesBy3PtHelper.AmendCurveQH(new CurveExpress(PumpData.QH()), min, fix, max, rated);
            // Amending an existing curve must hit the fix point to six decimals.
            Assert.Equal(fix.Y, amended.GetFitPointY(fix.X), 6);

            FeatPoint emin = new FeatPoint(20, 30), efix = new FeatPoint(85, 70), emax = new FeatPoint(125, 60);
            var qe = DimensionlessCurvesBy3PtHelper.CreateCurveQE(PumpData.QE(), emin, efix, emax);
            // The created efficiency curve starts at zero efficiency.
            Assert.Equal(0, qe[0].Y);
            foreach (var p in new[] { emin, efix, emax })
                Assert.Equal(p.Y, FitCurveHelper.GetFitPointY(qe, p.X), 0);
            // Passing the points out of flow order (fix before min) yields null.
            Assert.Null(DimensionlessCurvesBy3PtHelper.CreateCurveQH(PumpData.QH(), fix, min, max, rated));
        }

        // ---- 过给定点修正曲线 ----

        [Fact]
        public void Amend_ThroughGivenPoints()
        {
            var curve = new CurveExpress(PumpData.QH());
            // Moving the curve through (80, 48) is exact to two decimals. With the 0.01 argument
            // it is only checked to one.
            Assert.Equal(48, AmendCurveHelper.ByOnePointY1(curve, new FeatPoint(80, 48)).GetFitPointY(80), 2);
            Assert.Equal(48, AmendCurveHelper.ByOnePointY1(curve, new FeatPoint(80, 48), 0.01).GetFitPointY(80), 1);

            FeatPoint min = new FeatPoint(20, 57), fix = new FeatPoint(80, 48), max = new FeatPoint(125, 30);
            var two = AmendCurveHelper.ByTwoPointY1(PumpData.QH(), min, fix, max);
            foreach (var p in new[] { min, fix, max })
                Assert.Equal(p.Y, FitCurveHelper.GetFitPointY(two, p.X), 0);

            var zero = AmendCurveHelper.ByZeroPointY(curve, 60, 60, eCurveFitType.CubicCurve);
            // The zero-flow head becomes 60 while the head at flow 100 keeps its original value,
            // rounded.
            Assert.Equal(60, zero.GetFitPointY(0), 0);
            Assert.Equal(curve.GetFitPointY(100), zero.GetFitPointY(100), 0);

            var three = AmendCurveHelper.ByThreePointY1(PumpData.QH(), min, fix, max);
            // The three-point amendment reaches 30 at flow 125 only within 1.0. Points out of
            // order, or a source of just two points, give null.
            Assert.Equal(30, FitCurveHelper.GetFitPointY(three, 125), 1.0);
            Assert.Null(AmendCurveHelper.ByThreePointY1(PumpData.QH(), fix, min, max));
            Assert.Null(AmendCurveHelper.ByTwoPointY1(PumpData.QH().Take(2).ToList(), min, fix, max));
        }

        // ---- 等效率线 ----

        static CombineCurveList EqualEfficiencyLines(MelvetiaCurveGroupExpress g, SimuBaseCalculater calc)
        {
            var lines = new CombineCurveList();
            // A single efficiency can yield more than one line, so indexes into the result do not
            // map one-to-one to these six values.
            foreach (double e in new[] { 50.0, 55, 60, 64, 66, 67.5 })
            {
                foreach (var line in EqualParaCurveEListHelper.CalcEqualParaCurveE(g, 230, 180, e, calc))
                {
                    lines.Add(new CombineCurve(line));
                }
            }
            return lines;
        }

        [Fact]
        public void EqualEfficiency_LinesOverD2Range_CarryTheirEfficiency()
        {
            var g = PumpData.Group();
            var calc = SimularHelper.GetCalculater(eSimuCalcMethod.StdCut1);
            var lines = EqualParaCurveEListHelper.CalcEqualParaCurveE(g, 230, 180, 60, calc);

            // At 60% the search over 230 to 180 mm gives two lines. Each carries 60 as CurvePara,
            // and the first point of the first lies on the full-size QH curve at 60% efficiency.
            Assert.Equal(2, lines.Count);
            Assert.All(lines, l => Assert.Equal(60, l.CurvePara));
            var first = lines[0].PointInfo[0];
            Assert.Equal(g.CurveExpressQH.GetFitPointY(first.X), first.Y, 6);
            Assert.Equal(60, g.CurveExpressQE.GetFitPointY(first.X), 0);
            // An efficiency of 90 and a reversed diameter range both yield null.
            Assert.Null(EqualParaCurveEListHelper.CalcEqualParaCurveE(g, 230, 180, 90, calc));
            Assert.Null(EqualParaCurveEListHelper.CalcEqualParaCurveE(g, 180, 230, 60, calc));
        }

        [Fact]
        public void EqualEfficiency_QECurveAndLineThroughDesignPoint()
        {
            var g = PumpData.Group();
            var calc = SimularHelper.GetCalculater(eSimuCalcMethod.StdCut1);
            var lines = EqualEfficiencyLines(g, calc);

            var sect = EqualParaCurveEListHelper.GetSectPoints2MaxFeatCurve(lines, g.CurveExpressQH, 0.5);
            // Intersections with the full-size QH curve, found with tolerance 0.5, must lie on
            // that curve to one decimal.
            Assert.All(sect, p => Assert.Equal(g.CurveExpressQH.GetFitPointY(p.X), p.Y, 1));
            List<FeatPoint> define;
            // The QE curve rebuilt from the lines must round to the original efficiency at flow
            // 60.
            var qe = EqualParaCurveEListHelper.CalcCurveQE4Max(lines, g.CurveExpressQH, g.CurveExpressQE, 0.5, out define);
            Assert.Equal(g.CurveExpressQE.GetFitPointY(60), qe.GetFitPointY(60), 0);

            var g180 = Simular(calc, g, 230, 180);
            var design = new FeatPoint(70, 40);
            var line = EqualParaCurveEListHelper.CalcEta(g, g180, lines, design);
            // Design point (70, 40) lies between the 230 and 180 mm curves. The returned line has
            // efficiency between 66 and 67.5 and passes within 1.5 of it.
            Assert.InRange(line.CurvePara, 66, 67.5);
            Assert.InRange(BezierCurveHelper.GetDistance(line.PointInfo, design), 0, 1.5);
            // A null point gives index -1.
            Assert.Equal(-1, EqualParaCurveEListHelper.GetBoudaryCurveIndex(g, g180, lines, null));
            var flipped = lines.Clone();
            // Each line's point order is reversed before asking for the boundary line for (107,
            // 39), which is expected at index 5.
            flipped.ForEach(l => l.PointInfo.Reverse());
            Assert.Equal(5, EqualParaCurveEListHelper.GetBoudaryCurveIndex(g, g180, flipped, new FeatPoint(107, 39)));
            // C形线外侧的直线自下而上给出
            var up = new List<FeatPoint> { new FeatPoint(420, 2), new FeatPoint(410, 5), new FeatPoint(400, 8), new FeatPoint(390, 11), new FeatPoint(380, 14) };
            var withC = new CombineCurveList { new CombineCurve(65, up, false, 0.5f), ChartTests.EtaC()[0] };
            Assert.Equal(0, EqualParaCurveEListHelper.GetBoudaryCurveIndex(g, g, withC, new FeatPoint(480, 13)));

            CombineCurveList large, middle, small;
            Assert.True(EqualParaCurveEListHelper.DevideCurveShape(lines, out large, out middle, out small));
            // 没有C形线时按最高效率线的平均扬程分为上下两组
            Assert.Null(middle);
            // Every line goes to either the large or the small group, and each large line's mean
            // head exceeds that of the last small line.
            Assert.Equal(lines.Count, large.Count + small.Count);
            Assert.All(large, l => Assert.True(l.PointInfo.Average(p => p.Y) > small.Last().PointInfo.Average(p => p.Y)));
        }

        // ---- 串联与并联 ----

        [Fact]
        public void TwoEqualPumps_ParallelDoublesFlow_SeriesDoublesHead()
        {
            var g = PumpData.Group();
            var helper = new ConnectCurveHelper();
            helper.AddSinglePumpCurve(g.CurveExpressQH, g.CurveExpressQP);
            helper.AddSinglePumpCurve(g.CurveExpressQH, g.CurveExpressQP);

            List<FeatPoint> qh, qe, qp;
            Assert.True(helper.CalculateParallel(out qh, out qe, out qp));
            double h = g.CurveExpressQH.GetFitPointY(100);
            // Two identical pumps in parallel deliver 200 at the single pump's head at flow 100.
            // Power doubles, and efficiency equals the single pump's at 100.
            Assert.Equal(200, FitCurveHelper.GetInterPointX(qh, h).Last().X, 0);
            Assert.Equal(2 * g.CurveExpressQP.GetFitPointY(100), FitCurveHelper.GetInterPointY(qp, 200).Last().Y, 1);
            Assert.Equal(PumpParaHelper.CalculateE(100, h, g.CurveExpressQP.GetFitPointY(100)), FitCurveHelper.GetInterPointY(qe, 200).Last().Y, 0);

            Assert.True(helper.CalculateSeries(out qh, out qe, out qp));
            // In series, the head at flow 100 doubles, within 0.1.
            Assert.Equal(2 * h, FitCurveHelper.GetInterPointY(qh, 100).Last().Y, 0.1);

            var fast = g.SimuBySpeed(1.2);
            helper.ClearCurve();
            helper.AddSinglePumpCurve(fast.CurveExpressQH, fast.CurveExpressQP);
            helper.AddSinglePumpCurve(fast.CurveExpressQH, fast.CurveExpressQP);
            Assert.True(helper.CalculateParallel(out qh, out qe, out qp));
            // After speeding both pumps by 1.2, the parallel curve's top head is the sped pump's
            // zero-flow head. The series curve ends at 125 × 1.2 = 150.
            Assert.Equal(fast.CurveExpressQH.GetFitPointY(0), qh.Max(p => p.Y), 0);
            Assert.True(helper.CalculateSeries(out qh, out qe, out qp));
            Assert.Equal(150, qh.Last().X, 6);

            var single = new ConnectCurveHelper();
            single.AddSinglePumpCurve(g.CurveExpressQH, g.CurveExpressQP);
            List<FeatPoint> separated;
            // Separating the two-pump parallel curve, sampled at 20 points, must recover the
            // single pump's head at flow 100.
            Assert.True(single.SeparateParallelQH(ConnectCurveHelper.CalculateParallel(g.CurveExpressQH, 2).ToPoints(20), out separated));
            Assert.Equal(h, FitCurveHelper.GetFitPointY(separated, 100), 0);
        }

        [Fact]
        public void NEqualPumps_StaticCurves()
        {
            var g = PumpData.Group();
            var par = ConnectCurveHelper.CalculateParallel(g, 3);
            // With three pumps, the parallel head at 300 equals the single head at 100 and power
            // triples, while the series head at 100 triples.
            Assert.Equal(g.CurveExpressQH.GetFitPointY(100), par.CurveExpressQH.GetFitPointY(300), 3);
            Assert.Equal(3 * g.CurveExpressQP.GetFitPointY(100), par.CurveExpressQP.GetFitPointY(300), 3);
            var ser = ConnectCurveHelper.CalculateSeries(g.CurveExpressQH, 3);
            Assert.Equal(3 * g.CurveExpressQH.GetFitPointY(100), ser.GetFitPointY(100), 3);

            // 单泵扬程达不到并联曲线的扬程时分离不出曲线
            var single = new ConnectCurveHelper();
            single.AddSinglePumpCurve(g.CurveExpressQH, g.CurveExpressQP);
            List<FeatPoint> separated;
            // The parallel curve's heads of 150–200 exceed the single pump's 56 m shut-off head,
            // so separation fails and the output is null.
            Assert.False(single.SeparateParallelQH(new List<FeatPoint> { new FeatPoint(0, 200), new FeatPoint(100, 150) }, out separated));
            Assert.Null(separated);
        }
    }
}
