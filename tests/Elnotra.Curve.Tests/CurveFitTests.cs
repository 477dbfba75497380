/*
 * Checks that a five-point curve built with the default fit type becomes a cubic whose range spans
 * the input flows, and whose values match a MathNet degree-3 least-squares polynomial, both on the
 * curve itself and through the static helper.
 */
using System.Collections.Generic;
using System.Linq;
using Elnotra.Common;
using Elnotra.Model;
using MathNet.Numerics;
using Xunit;

namespace Elnotra.Curve.Tests
{
    public class CurveFitTests
    {
        [Fact]
        public void CubicCurve_FitsLeastSquares_SameThroughCurveExpressAndFitCurveHelper()
        {
            var points = new List<FeatPoint>
            {
                new FeatPoint(20, 52), new FeatPoint(40, 50.5), new FeatPoint(60, 47.6),
                new FeatPoint(80, 43), new FeatPoint(100, 36)
            };
            var curve = new CurveExpress(points);
            double[] ls = Fit.Polynomial(points.Select(p => p.X).ToArray(), points.Select(p => p.Y).ToArray(), 3);

            Assert.Equal(eCurveFitType.CubicCurve, curve.CurveFitType);
            Assert.Equal(20, curve.RangeMin);
            Assert.Equal(100, curve.RangeMax);
            foreach (double q in new[] { 30.0, 55.0, 90.0 })
            {
                // Fit.Polynomial returns coefficients from the constant term upward, so ls[3]
                // multiplies Q cubed.
                double expected = ls[0] + ls[1] * q + ls[2] * q * q + ls[3] * q * q * q;
                Assert.Equal(expected, curve.GetFitPointY(q), 6);
                Assert.Equal(expected, FitCurveHelper.GetFitPointY(curve, q), 6);
            }
        }
    }
}
