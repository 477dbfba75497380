/*
 * Applies impeller-trim similarity laws with fixed exponents, a flow exponent of 1 and a larger
 * head exponent. The trimmed diameter scales flow, head and power, and efficiency is lowered by a
 * diameter-ratio rule. GetSimuByH inverts the head law to find the diameter for a target head. The
 * similarity curve and the intersection search both use the head-to-flow exponent ratio, and
 * GetMinFlowCurve extends the low-flow end down to the trimmed flow.
 */
namespace Elnotra.Common
{
    using System;
    using System.Collections.Generic;
    using Elnotra.Model;

    /// <summary>
    /// 叶轮割小
    /// </summary>
    class SimuCutGxfDxCalcer : SimuBaseCalculater
    {
        private double _cutIndexQ = 1;
        /// <summary>
        /// Head exponent. Dividing it by the flow exponent gives the power used by GetConnCurveY
        /// and the intersection search.
        /// </summary>
        private double _cutIndexH = 2.3255813953488373;

        public SimuCutGxfDxCalcer()
        {
            // Marks this calculator as a trimming (cut) simulation for the shared base logic.
            _isCutSimu = true;
        }

        public override double GetIndexQ()
        {
            return _cutIndexQ;
        }

        public override double GetIndexH()
        {
            return _cutIndexH;
        }

        public override double GetQ(double originQ, double originD, double changeD)
        {
            // Example: with D0 = 200 and D1 = 180, the ratio is 1.111, so Q = 100 becomes 90.
            double den = Math.Pow((originD / changeD), _cutIndexQ);
            return originQ / den;
        }

        public override double GetH(double originH, double originD, double changeD)
        {
            // With the same diameters, 1.111 raised to the head exponent is about 1.278, so H = 50
            // becomes about 39.1.
            double den = Math.Pow((originD / changeD), _cutIndexH);
            return originH / den;
        }

        public override double GetE(double originE, double originD, double changeD)
        {
            double emptyE = originE / 100.0;
            // Trimming makes the diameter ratio exceed 1, so dE is negative. For example, with E =
            // 80 and a ratio of 1.1, 1.1^0.4 ≈ 1.0389, which gives dE ≈ -0.0039 and E ≈ 79.6.
            double dE = 0.5 * (1 - emptyE) * (1- Math.Pow((originD / changeD), 0.4));
            
            return originE + dE * 100;
        }
        
        public override double GetP(double originP, double originD, double changeD)
        {
            // Power uses the sum of the head and flow exponents.
            double den = Math.Pow((originD / changeD), _cutIndexH + _cutIndexQ);
            return originP / den;
        }
        
        public override double GetSimuByH(double originD2, double originH, double changeH)
        {
            // Inverts GetH: the head ratio raised to 1/indexH gives the diameter ratio, so a
            // target head of 39.1 from 50 on D0 = 200 returns about 180.
            double den = Math.Pow((originH / changeH), 1 / _cutIndexH);
            return originD2 / den;
        }

        public override double GetConnCurveY(double q, double constQ, double constH)
        {
            // Gives the similarity curve through (constQ, constH): head grows with flow raised to
            // indexH/indexQ.
            return constH * Math.Pow((q / constQ), (_cutIndexH / _cutIndexQ));
        }

        #region Simu By H 2016-03-03
        public FeatPoint GetSectPoint(List<FeatPoint> CurvePoints, FeatPoint simularPoint)
        {
            // This point-list overload hides the base method instead of overriding it, so it is
            // only chosen when the call goes through this concrete type.
            return SimuBaseCalculater.GetSectPointGeneral(CurvePoints, simularPoint, GetIndexH() / GetIndexQ());
        }

        public override FeatPoint GetSectPoint(CurveExpress CurveExpress, FeatPoint simularPoint)
        {
            return SimuBaseCalculater.GetSectPointGeneral(CurveExpress, simularPoint, GetIndexH() / GetIndexQ());
        }

        public override FeatPoint  GetSectPoint(CurveExpress CurveExpress, FeatPoint simularPoint, double ratioIgnore)
        {
            return SimuBaseCalculater.GetSectPointGeneral(CurveExpress, simularPoint, GetIndexH() / GetIndexQ(), ratioIgnore);
        }

        public override FeatPointList GetMinFlowCurve(CurveExpress qh_curve, double min_flow_in_origin_curve_q, double max_d2, double min_d2, int pointNumber = 12)
        {
            // The parabola helper is anchored at the original curve's minimum-flow point.
            double yMinInOriginCurve = FitCurveHelper.GetFitPointY(qh_curve, min_flow_in_origin_curve_q);
            
            ParabolaCurveHelper_Z Pz = new ParabolaCurveHelper_Z(min_flow_in_origin_curve_q, yMinInOriginCurve);
            FeatPointList results = new FeatPointList();
 
            double xMin = this.GetQ(min_flow_in_origin_curve_q, max_d2, min_d2);
            // Spreads pointNumber points evenly from the trimmed minimum flow up to the original
            // one, so pointNumber must be at least 2. For example, with q = 100, D 200→180 and 12
            // points, X runs from 90 to 100 in steps of about 0.909.
            double dis = (min_flow_in_origin_curve_q - xMin) / (pointNumber - 1);
            for (int i = 0; i < pointNumber; i++)
            {
                double tmpX = xMin + i * dis;
                double tmpY = Pz.GetY(tmpX);
                results.Add(new FeatPoint(tmpX, tmpY));
            }

            return results;
        }
        #endregion
    }
}
