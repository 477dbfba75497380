/*
 * Supplies one fixed pump's test data: six tabulated flow–head points and six flow–power points,
 * plus an efficiency curve derived from them. Every method builds new lists, so a test can sort or
 * change its copy without touching other tests. QE fits the head table and, at each power-table
 * flow, computes efficiency from the fitted head and the tabulated power. Group wraps the three
 * point sets into a curve group whose fourth curve is null.
 */
using System.Collections.Generic;
using Elnotra.Common;
using Elnotra.Model;

namespace Elnotra.Curve.Tests
{
    /// <summary>
    /// 试验用的离心泵数据(2900 r/min, 额定点 Q=100 m3/h, H=41 m)
    /// </summary>
    static class PumpData
    {
        public static List<FeatPoint> QH()
        {
            // Head falls from 56 at zero flow to 32 at 125. Index 4 is the rated point (100, 41),
            // which the StdCut1 test reads as qh[4].
            return new List<FeatPoint>
            {
                new FeatPoint(0, 56), new FeatPoint(25, 55), new FeatPoint(50, 52.5),
                new FeatPoint(75, 48), new FeatPoint(100, 41), new FeatPoint(125, 32)
            };
        }

        public static List<FeatPoint> QP()
        {
            return new List<FeatPoint>
            {
                new FeatPoint(0, 6.5), new FeatPoint(25, 9.2), new FeatPoint(50, 11.9),
                new FeatPoint(75, 14.4), new FeatPoint(100, 16.6), new FeatPoint(125, 18.3)
            };
        }

        public static List<FeatPoint> QE()
        {
            var qh = new CurveExpress(QH());
            var qp = new CurveExpress(QP());
            var qe = new List<FeatPoint>();
            foreach (var p in QP())
            {
                // Both tables share the same six flows, so the fitted head here is effectively the
                // tabulated head.
                qe.Add(new FeatPoint(p.X, PumpParaHelper.CalculateE(p.X, qh.GetFitPointY(p.X), p.Y)));
            }
            return qe;
        }

        public static MelvetiaCurveGroupExpress Group()
        {
            return new MelvetiaCurveGroupExpress(QH(), QE(), QP(), null);
        }
    }
}
