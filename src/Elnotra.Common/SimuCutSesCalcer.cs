/*
 * Converts pump performance between impeller diameters with a cut law that shifts the diameter
 * ratio before applying the exponents: factor = ((changeD/originD − 0.25)/0.75)^k, with k = 1 for
 * flow and k = 2 for head. Efficiency and power use their own diameter formulas, and GetSimuByH
 * inverts the head law to recover a diameter. The GetSectPoint overloads pass the exponent ratio
 * H/Q (here 2) to inherited general routines. GetMinFlowCurve uses GetQ to find the cut-down
 * minimum flow and samples a parabola from there up to the original minimum-flow point.
 */
using System;
using System.Collections.Generic;

using Elnotra.Model;
using Elnotra.Common;

namespace Elnotra.Common
{
    // 比转数切割计算
    class SimuCutSesCalcer : SimuBaseCalculater
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SimuCutSesCalcer()
        {
            // Every instance sets this inherited flag to true on construction; the exponent fields
            // below keep their initial values.
            _isCutSimu = true;
        }

        /// <summary>
        /// param 指数 n
        /// </summary>
        /// <returns></returns>
        private double _cutIndexQ = 1.0;
        /// <summary>
        /// The flow exponent n is 1.0 and divides the head exponent in GetConnCurveY and the
        /// GetSectPoint overloads, so it must stay non-zero.
        /// </summary>
        public override double GetIndexQ() { return _cutIndexQ; }

        /// <summary>
        /// param 指数 m
        /// </summary>
        /// <returns></returns>
        private double _cutIndexH = 2.0;
        /// <summary>
        /// The head exponent m is 2.0, so the ratio m/n passed to the section-point routines is 2
        /// and the similarity curve is a parabola.
        /// </summary>
        public override double GetIndexH() { return _cutIndexH; }


        /// <summary>
        /// 据变换直径,求得新的H
        /// </summary>
        /// <param name="originH"></param>
        /// <param name="originD"></param>
        /// <param name="changeD"></param>
        /// <returns></returns>
        public override double GetH(double originH, double originD, double changeD)
        {
            // Example with originD 200 and changeD 180: B = 0.9, then (0.9 − 0.25)/0.75 = 0.8667,
            // and squaring gives 0.7511, so the head drops to about 75% of originH; an unchanged
            // diameter gives a factor of exactly 1.
            var B = changeD / originD;
            B = (Math.Pow((B - 0.25) / 0.75, _cutIndexH));
            return originH * B;
        }

        /// <summary>
        /// 据变换直径,求得新的Q
        /// </summary>
        /// <param name="originQ"></param>
        /// <param name="originD"></param>
        /// <param name="changeD"></param>
        /// <returns></returns>
        public override double GetQ(double originQ, double originD, double changeD)
        {
            // This is the same shifted ratio with exponent 1: a cut from 200 to 180 scales flow by
            // 0.8667.
            var B = changeD / originD;
            B = (Math.Pow((B - 0.25) / 0.75, _cutIndexQ));
            return originQ * B;
        }
        /// <summary>
        /// 据变换直径,求得新的E
        /// </summary>
        public override double GetE(double originE, double originD, double changeD)
        {
            // Efficiency is in percent. Example with originE 80, originD 200 and changeD 180:
            // (200/180)^0.4 ≈ 1.0430, so the change is 0.5·0.2·(−0.0430) = −0.0043, or −0.43
            // points, giving 79.57. A larger changeD gives a positive change.
            var E = originE / 100.0;
            var eta_delte = 0.5 * (1 - E) * (1 - Math.Pow(originD / changeD, 0.4));
            return originE + (eta_delte * 100);
        }

        /// <summary>
        /// 据变换直径,求得新的P
        /// </summary>
        public override double GetP(double originP, double originD, double changeD)
        {
            // Power uses the plain diameter ratio raised to m + n = 3, without the 0.25/0.75 shift
            // used by GetQ and GetH. A cut from 200 to 180 gives 0.9³ = 0.729 × originP.
            var C = Math.Pow(originD / changeD, _cutIndexH + _cutIndexQ);
            return (originP / C) ;
        }


        /// <summary>
        /// 据变换后的扬程求得变换直径
        /// </summary>
        /// <param name="originD"></param>
        /// <param name="originH"></param>
        /// <param name="changeH"></param>
        /// <returns></returns>
        public override double GetSimuByH(double originD, double originH, double changeH)
        {
            // This inverts GetH. The square root of originH/changeH undoes the exponent, and
            // 0.75·Doca + 0.25·originD undoes the shift. Example: originD 200 and head 100 → 75.11
            // give sqrt ≈ 1.1538 and Doca ≈ 173.3, so the result is 130 + 50 = 180.
            var ratio1 = Math.Pow(originH / changeH, 1.0 / _cutIndexH);
            var Doca = originD / ratio1;
            return (Doca * 0.75 + 0.25 * originD);
        }

        /// <summary>
        /// 据流量点求得对应的扬程值
        /// </summary>
        /// <param name="q"></param>
        /// <param name="constQ"></param>
        /// <param name="constH"></param>
        /// <returns></returns>
        public override double GetConnCurveY(double q, double constQ, double constH)
        {
            // This gives H = constH·(q/constQ)^(m/n), the curve through the origin point with
            // exponent 2. Example: constQ 100, constH 50 and q 80 give 50·0.64 = 32.
            return constH * Math.Pow(q / constQ, _cutIndexH / (_cutIndexQ));
        }

        /// <summary>
        /// QH曲线中求得变换点
        /// </summary>
        public FeatPoint GetSectPoint(List<FeatPoint> CurvePoints, FeatPoint simularPoint)
        {
            // Passes the exponent ratio 2 so that the general routine intersects the curve with
            // the similarity parabola through simularPoint.
            return GetSectPointGeneral(CurvePoints, simularPoint, GetIndexH() / GetIndexQ());
        }


        /// <summary>
        /// QH曲线中求得变换点
        /// </summary>
        public override FeatPoint GetSectPoint(CurveExpress CurveExpress, FeatPoint simularPoint)
        {
            return GetSectPointGeneral(CurveExpress, simularPoint, GetIndexH() / GetIndexQ());
        }
        /// <summary>
        /// QH曲线中求得变换点
        /// </summary>
        public override FeatPoint GetSectPoint(CurveExpress CurveExpress, FeatPoint simularPoint, double ratioIgnore)
        {
            // ratioIgnore is forwarded unchanged to the inherited routine.
            return GetSectPointGeneral(CurveExpress, simularPoint, GetIndexH() / GetIndexQ(), ratioIgnore);
        }

        /// <summary>
        /// 比转数切割的最小流量线
        /// </summary>
        /// <param name="qh_curve">满足要求的QH曲线</param>
        /// <param name="min_flow_in_origin_curve_q">使用的最小切割线对应的流量点</param>
        /// <param name="max_d2">切割范围的最大值</param>
        /// <param name="min_d2">切割范围的最小值</param>
        /// <param name="pointNumber">输出点的个数</param>
        /// <returns></returns>
        public override FeatPointList GetMinFlowCurve(Model.CurveExpress qh_curve, double min_flow_in_origin_curve_q, double max_d2, double min_d2, int pointNumber = 12)
        {
            // 切割后的最小流量点
            var originH = FitCurveHelper.GetFitPointY(qh_curve, min_flow_in_origin_curve_q);
            // Builds the parabola through the original minimum-flow point, with its head read from
            // the fitted QH curve just above.
            var shapeCurve = new ParabolaCurveHelper_Z(min_flow_in_origin_curve_q, originH);
            FeatPointList LeftParabolaPoints = new FeatPointList();
            // Finds the minimum flow after cutting from max_d2 to min_d2. Example: q 40 with 200 →
            // 180 gives 40·0.8667 ≈ 34.67.
            var newQ = GetQ(min_flow_in_origin_curve_q, max_d2, min_d2);
            // pointNumber must be at least 2 for the step to be finite. The default of 12 splits
            // the span into 11 equal steps.
            var stepX = (min_flow_in_origin_curve_q - newQ) / (pointNumber - 1);
            //右抛物线使用原始的最小流量对应的H
            for (var i = 0; i < pointNumber; i++)
            {
                // At i = 0, X is newQ, and at i = pointNumber − 1 it reaches
                // min_flow_in_origin_curve_q, so the last sample is the original minimum-flow
                // point.
                var X = newQ + i * stepX;
                var Y = shapeCurve.GetY(X);
                LeftParabolaPoints.Add(new FeatPoint(X, Y));
            }
            // Points run in increasing X when min_d2 < max_d2, because newQ is then below the
            // original minimum flow.
            return LeftParabolaPoints;
        }

    }
}
