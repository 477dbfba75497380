/*
 * Converts water characteristic curves to viscous-liquid curves with a fixed flow step of one
 * tenth of the rated flow. The head factor is interpolated against the ratio of flow to rated flow
 * between four coefficient points rather than ramped. The shared preamble matches the other
 * helper: stage division, double-suction halving, and a density-only path below 20 cSt. The
 * forced-point overload resamples the converted head curve to 50 points before bending it through
 * the given point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnotra.Model;

namespace Elnotra.Common
{
    /// <summary>
    /// 粘度曲线-3
    /// </summary>
    public class ViscosityCurve3Helper
    {
        /// <summary>
        /// 将水的特性曲线转换为某流量q下的粘度曲线
        /// </summary>
        /// <param name="RatedQ"></param>
        /// <param name="RatedH"></param>
        /// <param name="Viscosity">运动粘度cSt</param>
        /// <param name="Density"></param>
        /// <param name="WaterCurveGrp"></param>
        /// <param name="IsSxp">双吸泵</param>
        /// <returns></returns>
        public static MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH, double Viscosity, double Density, MelvetiaCurveGroupExpress WaterCurveGrp, FeatPoint forceViscoPt, int pumpStageNumber, bool IsSxp)
        {
            // Only the head curve is amended; efficiency, power and NPSH pass through unchanged.
            MelvetiaCurveGroupExpress curveGrp = Water2NianDu(RatedQ, RatedH, Viscosity, Density, WaterCurveGrp, pumpStageNumber, IsSxp);
            if (forceViscoPt == null || curveGrp == null)
                return curveGrp;

            // The converted head curve is resampled to 50 fitted points, and that point list, not
            // the curve object, goes to the amending overload.
            var fitQh = FitCurveHelper.GetFitPoints(curveGrp.CurveExpressQH, 50);
            var qhCurve = AmendCurveHelper.ByOnePointY1(fitQh, forceViscoPt);
            return new MelvetiaCurveGroupExpress()
            {
                CurveExpressQH = new CurveExpress(qhCurve),
                CurveExpressQE = curveGrp.CurveExpressQE,
                CurveExpressQP = curveGrp.CurveExpressQP,
                CurveExpressNPSH = curveGrp.CurveExpressNPSH
            };
        }

        /// <summary>
        /// 将水的特性曲线转换为某流量q下的粘度曲线
        /// </summary>
        /// <param name="RatedQ"></param>
        /// <param name="RatedH"></param>
        /// <param name="Viscosity">运动粘度cSt</param>
        /// <param name="Density"></param>
        /// <param name="WaterCurveGrp"></param>
        /// <param name="IsSxp">双吸泵</param>
        /// <returns></returns>
        public static MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH, double Viscosity, double Density, MelvetiaCurveGroupExpress WaterCurveGrp, int pumpStageNumber, bool IsSxp)
        {
            if (WaterCurveGrp == null)
                return null;

            if (pumpStageNumber <= 0)
                pumpStageNumber = 1;

            double ratedHsg = RatedH / pumpStageNumber;
            double ratedQ = RatedQ;
            if (IsSxp == true)
                ratedQ = ratedQ * 0.5;

            if (Viscosity < 20)
            {
                if (Math.Abs(Density - ConstantParas.WaterDensity) < 10)
                    return WaterCurveGrp;
                //使用密度转换曲线
                MelvetiaCurveGroupExpress curveGrpNew = new MelvetiaCurveGroupExpress();
                curveGrpNew.CurveExpressQH = new CurveExpress(WaterCurveGrp.CurveExpressQH);
                curveGrpNew.CurveExpressQP = new CurveExpress(WaterCurveGrp.CurveExpressQP, Density / ConstantParas.WaterDensity);
                curveGrpNew.CurveExpressQE = MelvetiaFeatCurveHelper.CalculateE(curveGrpNew.CurveExpressQH, curveGrpNew.CurveExpressQP, Density);
                if (WaterCurveGrp.CurveExpressNPSH != null)
                    curveGrpNew.CurveExpressNPSH = new CurveExpressStartLine(WaterCurveGrp.CurveExpressNPSH);
                if (WaterCurveGrp.CurveExpressNPSHmin != null && WaterCurveGrp.CurveExpressNPSH != null)
                    curveGrpNew.CurveExpressNPSHmin = new CurveExpressStartLine(WaterCurveGrp.CurveExpressNPSHmin);
                return curveGrpNew;
            }

            List<FeatPoint> QH = new List<FeatPoint>();
            List<FeatPoint> QP = new List<FeatPoint>();
            List<FeatPoint> QE = new List<FeatPoint>();

            FitCurveHelper nlineH = new FitCurveHelper(WaterCurveGrp.CurveExpressQH);
            FitCurveHelper nlineE = new FitCurveHelper(WaterCurveGrp.CurveExpressQE);

            ViscosityCorrectCoeff visCorCoeff = ViscosityHelper.GetCoefficient(ratedQ, ratedHsg, Viscosity);

            // The flow step is a tenth of the possibly halved rated flow, so 100 gives 10.
            double qStepNum = ratedQ / 10;
            double qmax = WaterCurveGrp.CurveExpressQH.RangeMax;
            double qmin = WaterCurveGrp.CurveExpressQH.RangeMin;

            double q_viscous = 0;

            double h_water = 0;
            double e_water = 0;

            double q_viscous_amend, h_viscous_amend, e_viscous_amend, p_viscous_amend;

            // The first head and efficiency points are the uncorrected water values at qmin; no
            // power point is added here.
            h_water = nlineH.GetFitPointY(qmin);
            e_water = nlineE.GetFitPointY(qmin);
            QH.Add(new FeatPoint(qmin, h_water));
            QE.Add(new FeatPoint(qmin, e_water));

            q_viscous = qmin;
            // Corrected sampling skips the low-flow region. With rated flow 100 and qmin 0 it
            // starts at 60. With rated flow 20 or less it starts three steps above qmin.
            if (ratedQ > 20)
                q_viscous = qmin + qStepNum * 6;
            else
                q_viscous = qmin + qStepNum * 3;

            // The loop stops half a step short of qmax, so its last sample does not crowd the
            // explicit qmax point added after the loop.
            while (q_viscous < qmax - qStepNum / 2)
            {
                h_water = nlineH.GetFitPointY(q_viscous);
                e_water = nlineE.GetFitPointY(q_viscous);

                //扬程系数
                double kh = 1;
                // The head factor is piecewise linear in q / ratedQ through the coefficients at
                // 0.6, 0.8, 1.0 and 1.2, and is extended linearly below 0.6 and above 1.2. At a
                // ratio of 0.9 it lands halfway between KH_Q08 and KH_Q10.
                double qhRatio = q_viscous / ratedQ;
                if (qhRatio <= 0.8)
                    kh = visCorCoeff.KH_Q06 + (qhRatio - 0.6) * (visCorCoeff.KH_Q08 - visCorCoeff.KH_Q06) / (0.8 - 0.6);
                else if (qhRatio >= 1)
                    kh = visCorCoeff.KH_Q10 + (qhRatio - 1) * (visCorCoeff.KH_Q12 - visCorCoeff.KH_Q10) / (1.2 - 1.0);
                else
                    kh = visCorCoeff.KH_Q08 + (qhRatio - 0.8) * (visCorCoeff.KH_Q10 - visCorCoeff.KH_Q08) / (1.0 - 0.8);

                // Flow uses the full KQ at every sample, unlike the head factor.
                q_viscous_amend = visCorCoeff.KQ * q_viscous;
                h_viscous_amend = kh * h_water;

                QH.Add(new FeatPoint(q_viscous_amend, h_viscous_amend));

                // Efficiency and power are kept only where water efficiency exceeds 1.
                if (e_water > 1)
                {
                    e_viscous_amend = visCorCoeff.KE * e_water;
                    p_viscous_amend = PumpParaHelper.CalculateP(q_viscous_amend, h_viscous_amend, e_viscous_amend, Density);
                    QE.Add(new FeatPoint(q_viscous_amend, e_viscous_amend));
                    QP.Add(new FeatPoint(q_viscous_amend, p_viscous_amend));
                }

                q_viscous += qStepNum;
            }

            // Power is extrapolated linearly to zero flow from its first two points, so at least
            // two must have been collected. Efficiency gets no zero-flow point in this helper.
            double minPValue = QP[0].Y + (0 - QP[0].X) * (QP[1].Y - QP[0].Y) / (QP[1].X - QP[0].X);
            QP.Insert(0, new FeatPoint(0, minPValue));

            q_viscous = qmax;
            e_water = nlineE.GetFitPointY(qmax);
            h_water = nlineH.GetFitPointY(qmax);
            // The qmax point always uses the 1.0 to 1.2 segment, extended if qmax lies beyond 1.2
            // times the rated flow. It is added whatever its efficiency.
            double kh_qmax = visCorCoeff.KH_Q10 + (qmax / ratedQ - 1) * (visCorCoeff.KH_Q12 - visCorCoeff.KH_Q10) / (1.2 - 1.0);

            q_viscous_amend = visCorCoeff.KQ * q_viscous;
            h_viscous_amend = kh_qmax * h_water;
            e_viscous_amend = visCorCoeff.KE * e_water;
            p_viscous_amend = PumpParaHelper.CalculateP(q_viscous_amend, h_viscous_amend, e_viscous_amend, Density);
            QH.Add(new FeatPoint(q_viscous_amend, h_viscous_amend));
            QE.Add(new FeatPoint(q_viscous_amend, e_viscous_amend));
            QP.Add(new FeatPoint(q_viscous_amend, p_viscous_amend));

            // Points whose flows the comparer, built with ratedQ / 100, treats as equal are
            // collapsed, and the first one met is kept. This removes near-repeats such as the
            // uncorrected qmin point landing close to a corrected sample.
            QH = QH.Distinct(new FeatPoint.EqualComparer(ratedQ / 100, FeatPoint.eCompareType.X)).ToList();
            QE = QE.Distinct(new FeatPoint.EqualComparer(ratedQ / 100, FeatPoint.eCompareType.X)).ToList();
            QP = QP.Distinct(new FeatPoint.EqualComparer(ratedQ / 100, FeatPoint.eCompareType.X)).ToList();


            // Sorting is needed because the uncorrected qmin point and the KQ-scaled samples are
            // not guaranteed to be in flow order.
            FeatPoint.Comparer compare = new FeatPoint.Comparer(FeatPoint.eSortType.X);
            QH.Sort(compare);
            QE.Sort(compare);
            QP.Sort(compare);

            // No NPSH curves are set on the viscous result.
            return new MelvetiaCurveGroupExpress()
            {
                CurveExpressQH = new CurveExpress(QH),
                CurveExpressQE = new CurveExpress(QE),
                CurveExpressQP = new CurveExpress(QP)
            };
        }
    }
}
