/*
 * xUnit tests check how pump curves measured on water are converted into curves for a viscous
 * liquid by `ViscosityCurveHelper` (SH3014 and ANSI methods), `ViscosityCurve1Helper` and
 * `ViscosityCurve3Helper`. Each test builds the water group from `PumpData.Group()` and converts
 * it. The shared `AssertViscous` then checks the coefficient bounds and the direction of change in
 * head, efficiency and power. Further checks cover forcing a curve through a given point,
 * double-suction halving, and inputs where the result matches the water curves.
 */
using System.Linq;
using Elnotra.Common;
using Elnotra.Model;
using Xunit;

namespace Elnotra.Curve.Tests
{
    /// <summary>
    /// 粘度换算
    /// </summary>
    public class ViscosityTests
    {
        /// <summary>
        /// 粘性介质的曲线: 同流量下扬程、效率更低, 功率更高; 最大流量按KQ缩小
        /// </summary>
        static void AssertViscous(MelvetiaCurveGroupExpress water, MelvetiaCurveGroupExpress oil, ViscosityCorrectCoeff coeff)
        {
            // The flow factor must be a real reduction below 1, but not below 0.5.
            Assert.InRange(coeff.KQ, 0.5, 0.999);
            // The efficiency factor is capped by `KQ`, so efficiency must fall at least as much as
            // flow.
            Assert.InRange(coeff.KE, 0.3, coeff.KQ);
            // The end of the viscous QH range must equal the water range end times `KQ`, to 6
            // decimals.
            Assert.Equal(coeff.KQ * water.CurveExpressQH.RangeMax, oil.CurveExpressQH.RangeMax, 6);
            foreach (double q in new[] { 40.0, 80.0 })
            {
                Assert.True(oil.CurveExpressQH.GetFitPointY(q) < water.CurveExpressQH.GetFitPointY(q));
                // The 0.99 multiplier requires efficiency to drop by more than 1%, not just by a
                // rounding amount.
                Assert.True(oil.CurveExpressQE.GetFitPointY(q) < water.CurveExpressQE.GetFitPointY(q) * 0.99);
                Assert.True(oil.CurveExpressQP.GetFitPointY(q) > water.CurveExpressQP.GetFitPointY(q));
            }
        }

        [Theory]
        [InlineData(eViscosityCorrectMethod.SH3014)]
        [InlineData(eViscosityCorrectMethod.ANSI_967_83)]
        public void Build_Water2NianDu_At100cSt_LowersHeadFlowEfficiency(eViscosityCorrectMethod method)
        {
            var water = PumpData.Group();
            ViscosityCorrectCoeff coeff;
            // The coefficients used for the curves come back through `out`, so they can be
            // compared below.
            var oil = ViscosityCurveHelper.Build(method).Water2NianDu(100, 41, 100, 1000, 2900, water, 1, false, out coeff);

            AssertViscous(water, oil, coeff);
            if (method == eViscosityCorrectMethod.SH3014)
            {
                // For SH3014 the builder's coefficients must equal a direct `GetCoefficient` call
                // with the same five values.
                var expected = ViscosityHelper_Water2NianDu.GetCoefficient(method, 100, 41, 100, 1000, 2900);
                Assert.Equal(expected.KQ, coeff.KQ);
                Assert.Equal(expected.KE, coeff.KE);
                Assert.Equal(expected.KH_Q10, coeff.KH_Q10);

                // 双吸泵: 系数按半流量, 曲线仍在0到额定流量间逐步修正
                var sxp = ViscosityCurveHelper.Build(method).Water2NianDu(100, 41, 100, 1000, 2900, water, 1, true, out coeff);
                // Double suction halves each factor's loss; for example, `KQ` 0.9 gives `kq` 0.95.
                double kq = 1 - (1 - coeff.KQ) / 2, kh = 1 - (1 - coeff.KH_Q10) / 2;
                // The water head at flow 50, scaled by `kh`, must appear at flow 50·`kq` on the
                // double-suction curve, within 0.3.
                Assert.Equal(water.CurveExpressQH.GetFitPointY(50) * kh, sxp.CurveExpressQH.GetFitPointY(50 * kq), 0.3);
            }
            // The overload taking a `FeatPoint` makes the QH curve pass through (60, 48), to 1
            // decimal.
            var forced = ViscosityCurveHelper.Build(method).Water2NianDu(100, 41, 100, 1000, 2900, water, new FeatPoint(60, 48), 1, false);
            Assert.Equal(48, forced.CurveExpressQH.GetFitPointY(60), 1);
        }

        [Fact]
        public void ViscosityCurve1Helper_Water2NianDu_UsesHelperCoefficients()
        {
            var water = PumpData.Group();
            ViscosityCorrectCoeff coeff;
            var oil = ViscosityCurve1Helper.Water2NianDu(100, 41, 100, 1000, water, null, 1, false, out coeff);

            // `ViscosityCurve1Helper` must take its `KQ` and `KH_Q06` from
            // `ViscosityHelper.GetCoefficient`, which gets only the first three values.
            var expected = ViscosityHelper.GetCoefficient(100, 41, 100);
            Assert.Equal(expected.KQ, coeff.KQ);
            Assert.Equal(expected.KH_Q06, coeff.KH_Q06);
            AssertViscous(water, oil, coeff);

            var forced = ViscosityCurve1Helper.Water2NianDu(100, 41, 100, 1000, water, new FeatPoint(60, 48), 1, false);
            Assert.Equal(48, forced.CurveExpressQH.GetFitPointY(60), 1);
        }

        [Fact]
        public void ViscosityCurve3Helper_Water2NianDu_InterpolatesHeadFactorsByFlow()
        {
            var water = PumpData.Group();
            // The coefficients are computed separately because this helper returns none, and
            // `AssertViscous` needs them.
            var coeff = ViscosityHelper.GetCoefficient(100, 41, 100);
            var oil = ViscosityCurve3Helper.Water2NianDu(100, 41, 100, 1000, water, 1, false);

            AssertViscous(water, oil, coeff);
            // 点集修正只做一次, 曲线靠近指定点
            var forced = ViscosityCurve3Helper.Water2NianDu(100, 41, 100, 1000, water, new FeatPoint(60, 48), 1, false);
            double before = System.Math.Abs(oil.CurveExpressQH.GetFitPointY(60) - 48);
            // The forced curve's miss at flow 60 must be at most a fifth of the unforced curve's
            // miss.
            Assert.InRange(System.Math.Abs(forced.CurveExpressQH.GetFitPointY(60) - 48), 0, before / 5);
        }

        [Fact]
        public void Below20cSt_ReturnsWaterCurves_OrScalesPowerByDensity()
        {
            var water = PumpData.Group();
            // `Assert.Same` requires the very same water instance to be returned, not an equal
            // copy.
            Assert.Same(water, ViscosityCurveHelper.Build(eViscosityCorrectMethod.SH3014).Water2NianDu(100, 41, 10, 1000, 2900, water, 1, false));
            Assert.Same(water, ViscosityCurve1Helper.Water2NianDu(100, 41, 10, 1000, water, 1, false));
            // ANSI 9.6.7: 大流量时参数B不大于1, 不修正
            var large = new MelvetiaCurveGroupExpress(PumpData.QH().Select(p => new FeatPoint(p.X * 10, p.Y)).ToList(),
                PumpData.QE().Select(p => new FeatPoint(p.X * 10, p.Y)).ToList(), PumpData.QP().Select(p => new FeatPoint(p.X * 10, p.Y * 10)).ToList(), null);
            ViscosityCorrectCoeff coeff;
            var ansi = ViscosityCurveHelper.Build(eViscosityCorrectMethod.ANSI_967_83).Water2NianDu(1000, 41, 20, 1000, 2900, large, 1, false, out coeff);
            // A `KQ` of exactly 1 means no flow correction was applied.
            Assert.Equal(1, coeff.KQ);
            Assert.Equal(large.CurveExpressQH.GetFitPointY(800), ansi.CurveExpressQH.GetFitPointY(800), 2);
            Assert.Equal(large.CurveExpressQE.GetFitPointY(800), ansi.CurveExpressQE.GetFitPointY(800), 1);

            // With 850 as the fourth value against 1000, head stays unchanged and power scales by
            // 0.85; efficiency is only checked to 0 decimals.
            var light = ViscosityCurve3Helper.Water2NianDu(100, 41, 10, 850, water, 1, false);
            Assert.Equal(water.CurveExpressQH.GetFitPointY(80), light.CurveExpressQH.GetFitPointY(80), 6);
            Assert.Equal(water.CurveExpressQP.GetFitPointY(80) * 0.85, light.CurveExpressQP.GetFitPointY(80), 6);
            Assert.Equal(water.CurveExpressQE.GetFitPointY(80), light.CurveExpressQE.GetFitPointY(80), 0);
        }
    }
}
