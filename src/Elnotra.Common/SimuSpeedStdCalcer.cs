/*
 * Applies standard speed-change similarity: flow is proportional to speed, head to speed squared
 * and power to speed cubed. Efficiency is unchanged unless the inherited correction flag is set
 * and the speed drops. Head can be inverted to a speed, and intersections with similarity
 * parabolas go through the base helpers. GetMinFlowCurve reuses the parabola construction, with
 * its diameter arguments fed into the speed law.
 */
namespace Elnotra.Common
{
    using System;
    using System.Collections.Generic;
    using Elnotra.Model;

    /// <summary>
    /// 标准变速
    /// </summary>
    public class SimuSpeedStdCalcer : SimuBaseCalculater
    {
        private double _speedIndexQ = 1;
        private double _speedIndexH = 2;

        public SimuSpeedStdCalcer()
        {
            // Marks this calculator as a speed change rather than a trim for the shared base
            // logic.
            _isCutSimu = false;
        }

        public override double GetIndexQ()
        {
            return _speedIndexQ;
        }

        public override double GetIndexH()
        {
            return _speedIndexH;
        }
       
        public override double GetQ(double originQ, double originN, double changeN)
        {
            // Uses the plain speed ratio, which equals raising it to _speedIndexQ = 1.
            double den = originN / changeN;
            return originQ / den;
        }

        public override double GetH(double originH, double originN, double changeN)
        {
            // Example: a speed change from 2900 to 1450 gives a ratio of 2, so H = 40 becomes 10.
            double den = Math.Pow((originN / changeN), _speedIndexH);
            return originH / den;
        }
        
        public override double GetP(double originP, double originN, double changeN)
        {
            double den = Math.Pow((originN / changeN), _speedIndexH + _speedIndexQ);
            return originP / den;
        }

        /// <summary>
        /// 效率随变形量而修正
        /// </summary>
        /// <param name="originE">原效率</param>
        /// <param name="originN">原转速</param>
        /// <param name="changeN">新转速</param>
        public override double GetE(double originE, double originN, double changeN)
        {
            // Efficiency correction is controlled by the inherited _isEtaCorrect flag; when it is
            // off, efficiency passes through unchanged.
            if (!_isEtaCorrect)
            {
                return originE;
            }

            // Only speed reductions are corrected; equal or higher speeds keep the original
            // efficiency.
            if (changeN >= originN)
            {
                return originE;
            }

            double k = originN / changeN;

            //修正公式
            double temp = Math.Pow(k, 0.17);
            // Example: with E = 80 and k = 2, 2^0.17 ≈ 1.125, so E = 8000 / (80 + 20 · 1.125) ≈
            // 78.1.
            return 100 * originE / (originE + (100 - originE) * temp);
        }
        #region Simu By H 2016-03-03
        public override double GetSimuByH(double originSpeend, double originH, double changeH)
        {
            double den = Math.Pow((originH / changeH), 1 / _speedIndexH);
            // Inverse of GetH: the square root of the head ratio gives the speed ratio, so 40 → 10
            // from 2900 returns 1450.
            return originSpeend / den;
        }

        public override double GetConnCurveY(double q, double constQ, double constH)
        {
            // Parabola through (constQ, constH), since the exponent ratio is 2.
            return constH * Math.Pow((q / constQ), (_speedIndexH / _speedIndexQ));
        }
        
        public FeatPoint GetSectPoint(List<FeatPoint> CurvePoints, FeatPoint simularPoint)
        {
            // Without a tolerance, the intersection uses the base parabola helper. The tolerance
            // overload below uses the general helper with exponent 2.
            return SimuBaseCalculater.GetSectPointParabola(CurvePoints, simularPoint);
        }
 
        public override FeatPoint GetSectPoint(CurveExpress CurveExpress, FeatPoint simularPoint)
        {
            return SimuBaseCalculater.GetSectPointParabola(CurveExpress, simularPoint);
        }

        public override FeatPoint GetSectPoint(CurveExpress CurveExpress, FeatPoint simularPoint, double ratioIgnore)
        {
            return SimuBaseCalculater.GetSectPointGeneral(CurveExpress, simularPoint, 2, ratioIgnore);
        }

        public override FeatPointList GetMinFlowCurve(CurveExpress qh_curve, double min_flow_in_origin_curve_q, double max_d2, double min_d2, int pointNumber = 12)
        {
            double yMinInOriginCurve = FitCurveHelper.GetFitPointY(qh_curve, min_flow_in_origin_curve_q);
            
            ParabolaCurveHelper_Z Pz = new ParabolaCurveHelper_Z(min_flow_in_origin_curve_q, yMinInOriginCurve);
            FeatPointList results = new FeatPointList();
 
            // max_d2 and min_d2 go into GetQ here, so the lowest X is the minimum flow scaled by
            // their ratio as if they were speeds.
            double xMin = this.GetQ(min_flow_in_origin_curve_q, max_d2, min_d2);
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
