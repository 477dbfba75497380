/*
 * Fits Q-H and Q-P curves from six test points each, builds a Q-E curve from those two fits, and
 * bundles all three into one group. It prints the fitted Q-H function, then a table of Q, H, E and
 * P at the tested speed and again after scaling the group to another speed.
 */
using System;
using System.Collections.Generic;
using Elnotra.Common;
using Elnotra.Model;

namespace Elnotra.Curve.Example
{
    /// <summary>
    /// 由测试点拟合Q-H、Q-P曲线, 推出Q-E曲线, 再换算到另一转速
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // 2900 r/min 下的测试点: Q m3/h, H m, P kW
            var pointsQH = new List<FeatPoint>
            {
                new FeatPoint(0, 56), new FeatPoint(25, 55), new FeatPoint(50, 52.5),
                new FeatPoint(75, 48), new FeatPoint(100, 41), new FeatPoint(125, 32)
            };
            // Uses the same six Q values as the Q-H points, so each flow has a measured head and
            // power.
            var pointsQP = new List<FeatPoint>
            {
                new FeatPoint(0, 6.5), new FeatPoint(25, 9.2), new FeatPoint(50, 11.9),
                new FeatPoint(75, 14.4), new FeatPoint(100, 16.6), new FeatPoint(125, 18.3)
            };

            var curveQH = new CurveExpress(pointsQH);
            var curveQP = new CurveExpress(pointsQP);
            var curveQE = MelvetiaFeatCurveHelper.CalculateE(curveQH, curveQP);
            var group = new MelvetiaCurveGroupExpress
            {
                CurveExpressQH = curveQH,
                CurveExpressQE = curveQE,
                CurveExpressQP = curveQP
            };

            Console.WriteLine("Q-H: " + FitCurveHelper.GetCurveFunction(curveQH));
            Print("2900 r/min", group);
            // The literal 2400.0 keeps the ratio floating-point (about 0.828); 2400 / 2900 in
            // integers would give 0.
            Print("2400 r/min", group.SimuBySpeed(2400.0 / 2900));
        }

        static void Print(string title, MelvetiaCurveGroupExpress group)
        {
            Console.WriteLine(title);
            // The header widths (12, 10, 10, 10) match the format widths below, so the values line
            // up under their headings.
            Console.WriteLine("     Q(m3/h)      H(m)      E(%)     P(kW)");
            foreach (var p in group.ToGroupPoints(6))
            {
                Console.WriteLine("{0,12:F1}{1,10:F2}{2,10:F1}{3,10:F2}", p.Q, p.H, p.E, p.P);
            }
        }
    }
}
