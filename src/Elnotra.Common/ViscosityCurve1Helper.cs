/*
 * Converts a pump's water characteristic curves (head, efficiency and power against flow) into
 * curves for a viscous liquid. The core overload works on the per-stage rated point and halves the
 * flow for a double-suction pump. Below 20 cSt it does only a density conversion. Otherwise it
 * samples the water curves, scales flow, head and efficiency by coefficients from ViscosityHelper,
 * and rebuilds power from the scaled values. Other overloads either take the coefficients
 * ready-made or pass the result to AmendCurveHelper to bend the head curve through an extra point,
 * keeping the other curves as they are.
 */
using System;
using System.Collections.Generic;
using Elnotra.Model;

namespace Elnotra.Common
{
    /// <summary>
    /// 粘度曲线-1
    /// </summary>
    public class ViscosityCurve1Helper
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
            // The head curve is amended only after the full conversion. Efficiency, power and NPSH
            // are carried over untouched, so they do not pass through the forced point, and
            // NPSHmin is not copied.
            MelvetiaCurveGroupExpress curveGrp = Water2NianDu(RatedQ, RatedH, Viscosity, Density, WaterCurveGrp, pumpStageNumber, IsSxp);
            if (forceViscoPt == null || curveGrp == null)
                return curveGrp;

            // ByOnePointY1 reshapes the converted head curve so it goes through forceViscoPt; the
            // third argument is passed on as given.
            var qhCurve = AmendCurveHelper.ByOnePointY1(curveGrp.CurveExpressQH, forceViscoPt, 100);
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
        /// <param name="visCorCoeff">输出系数</param>
        /// <returns></returns>
        public static MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH, double Viscosity, double Density, MelvetiaCurveGroupExpress WaterCurveGrp, FeatPoint forceViscoPt, int pumpStageNumber, bool IsSxp, out ViscosityCorrectCoeff visCorCoeff)
        {
            // Works like the overload above, but also hands back the coefficients used by the
            // conversion. They stay null when the water curves are null or the viscosity is below
            // 20.
            MelvetiaCurveGroupExpress curveGrp = Water2NianDu(RatedQ, RatedH, Viscosity, Density, WaterCurveGrp, pumpStageNumber, IsSxp, out visCorCoeff);
            if (forceViscoPt == null || curveGrp == null)
                return curveGrp;

            var qhCurve = AmendCurveHelper.ByOnePointY1(curveGrp.CurveExpressQH, forceViscoPt, 100);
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
            // The coefficients are thrown away; only the curve group is returned.
            ViscosityCorrectCoeff visCorCoeff = null;
            return Water2NianDu(RatedQ, RatedH, Viscosity, Density, WaterCurveGrp, pumpStageNumber, IsSxp, out visCorCoeff);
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
        /// <param name="visCorCoeff">输出系数</param>
        /// <returns></returns>
        public static MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH, double Viscosity, double Density, MelvetiaCurveGroupExpress WaterCurveGrp, int pumpStageNumber, bool IsSxp, out ViscosityCorrectCoeff visCorCoeff)
        {
            // Set first so that every early return leaves the out parameter null.
            visCorCoeff = null;
            if (WaterCurveGrp == null)
                return null;

            // A stage count of zero or less is treated as one stage, so the head division below
            // never divides by zero.
            if (pumpStageNumber <= 0)
                pumpStageNumber = 1;

            // Coefficients are looked up for a single stage: a 3-stage pump rated at 150 m gives
            // 50 m per stage.
            double ratedHsg = RatedH / pumpStageNumber;
            double ratedQ = RatedQ;
            // A double-suction pump's coefficients use half the rated flow, so 200 becomes 100.
            // This halved value also sets where the sampling ramp ends below.
            if (IsSxp == true)
                ratedQ = ratedQ * 0.5;

            // Below 20 cSt no viscosity correction is applied, and only density is considered.
            if (Viscosity < 20)
            {
                // Within 10 of water density the input group itself is returned, not a copy, so
                // the caller gets the same instance back.
                if (Math.Abs(Density - ConstantParas.WaterDensity) < 10)
                    return WaterCurveGrp;
                //使用密度转换曲线
                MelvetiaCurveGroupExpress curveGrpNew = new MelvetiaCurveGroupExpress();
                curveGrpNew.CurveExpressQH = new CurveExpress(WaterCurveGrp.CurveExpressQH);
                // The head curve is copied as is, while power is scaled by the density ratio.
                // Efficiency is then recomputed from the new head and power rather than copied.
                curveGrpNew.CurveExpressQP = new CurveExpress(WaterCurveGrp.CurveExpressQP, Density / ConstantParas.WaterDensity);
                curveGrpNew.CurveExpressQE = MelvetiaFeatCurveHelper.CalculateE(curveGrpNew.CurveExpressQH, curveGrpNew.CurveExpressQP, Density);
                if (WaterCurveGrp.CurveExpressNPSH != null)
                    curveGrpNew.CurveExpressNPSH = new CurveExpressStartLine(WaterCurveGrp.CurveExpressNPSH);
                // NPSHmin is copied only when the NPSH curve exists too.
                if (WaterCurveGrp.CurveExpressNPSHmin != null && WaterCurveGrp.CurveExpressNPSH != null)
                    curveGrpNew.CurveExpressNPSHmin = new CurveExpressStartLine(WaterCurveGrp.CurveExpressNPSHmin);
                return curveGrpNew;
            }

            List<FeatPoint> QH = new List<FeatPoint>();
            List<FeatPoint> QP = new List<FeatPoint>();
            List<FeatPoint> QE = new List<FeatPoint>();

            FitCurveHelper nlineH = new FitCurveHelper(WaterCurveGrp.CurveExpressQH);
            FitCurveHelper nlineE = new FitCurveHelper(WaterCurveGrp.CurveExpressQE);


            // Coefficients come from the per-stage rated head and the possibly halved flow.
            visCorCoeff = ViscosityHelper.GetCoefficient(ratedQ, ratedHsg, Viscosity);

            double qmax = WaterCurveGrp.CurveExpressQH.RangeMax;
            double qmin = WaterCurveGrp.CurveExpressQH.RangeMin;

            double q = 0;
            double h = 0;
            double e = 0;

            double vis_q, vis_h, vis_e, vis_p;

            int dataNum = 20;
            // Twenty-one samples span qmin up to the rated flow. A sample beyond the end of the
            // water head curve stops the loop early.
            double step = (ratedQ - qmin) / dataNum;
            for (int j = 0; j <= dataNum; j++)
            {
                q = step * j + qmin;
                if (q > qmax)
                    break;

                // Correction factors ramp linearly from 1 at qmin to the full coefficient at the
                // rated flow, so the viscous curve starts on the water curve. With KQ = 0.9, j =
                // 10 gives 1 - 10 * 0.1 / 20 = 0.95.
                double waterKQ = 1 - j * (1 - visCorCoeff.KQ) / dataNum;
                double waterKH_Q10 = 1 - j * (1 - visCorCoeff.KH_Q10) / dataNum;

                h = nlineH.GetFitPointY(q);
                e = nlineE.GetFitPointY(q);

                vis_q = waterKQ * q;
                vis_h = waterKH_Q10 * h;
                QH.Add(new FeatPoint(vis_q, vis_h));

                // Efficiency and power are recorded only where water efficiency exceeds 1, which
                // drops points near zero flow. The head point is always kept.
                if (e > 1)
                {
                    vis_e = visCorCoeff.KE * e;
                    // Power is derived from the corrected flow, head and efficiency at the
                    // liquid's density, instead of being scaled from the water power curve.
                    vis_p = PumpParaHelper.CalculateP(vis_q, vis_h, vis_e, Density);
                    QE.Add(new FeatPoint(vis_q, vis_e));
                    QP.Add(new FeatPoint(vis_q, vis_p));
                }
            }
            // Extends the power curve to zero flow along a straight line through its first two
            // points. For example, (10, 5) and (20, 7) give 5 + (0 - 10) * 2 / 10 = 3. At least
            // two power points must exist here, or the indexing throws.
            double minPValue = QP[0].Y + (0 - QP[0].X) * (QP[1].Y - QP[0].Y) / (QP[1].X - QP[0].X);
            QP.Insert(0, new FeatPoint(0, minPValue));
            // Efficiency is anchored at zero for zero flow.
            QE.Insert(0, new FeatPoint(0, 0));

            // Beyond the rated flow, six evenly spaced samples up to qmax use the full
            // coefficients with no ramp. These samples keep efficiency and power whatever their
            // value.
            if (ratedQ < qmax)
            {
                step = (qmax - ratedQ) / 6;
                for (int j = 1; j <= 6; j++)
                {
                    q = step * j + ratedQ;
                    h = nlineH.GetFitPointY(q);
                    e = nlineE.GetFitPointY(q);

                    vis_q = visCorCoeff.KQ * q;
                    vis_h = visCorCoeff.KH_Q10 * h;
                    QH.Add(new FeatPoint(vis_q, vis_h));

                    vis_e = visCorCoeff.KE * e;
                    vis_p = PumpParaHelper.CalculateP(vis_q, vis_h, vis_e, Density);
                    QE.Add(new FeatPoint(vis_q, vis_e));
                    QP.Add(new FeatPoint(vis_q, vis_p));
                }
            }

            // Samples from both loops and the inserted zero-flow points are sorted by flow, so
            // each curve is built from ascending X.
            FeatPoint.Comparer compare = new FeatPoint.Comparer(FeatPoint.eSortType.X);
            QH.Sort(compare);
            QE.Sort(compare);
            QP.Sort(compare);

            // The viscous result carries no NPSH curves.
            return new MelvetiaCurveGroupExpress()
            {
                CurveExpressQH = new CurveExpress(QH),
                CurveExpressQE = new CurveExpress(QE),
                CurveExpressQP = new CurveExpress(QP)
            };

        }

        /// <summary>
        /// 将水的特性曲线转换为某流量q下的粘度曲线
        /// </summary>
        /// <param name="visCorCoeff"></param>   
        /// <returns></returns>
        public static MelvetiaCurveGroupExpress Water2NianDu(double Viscosity, double Density, MelvetiaCurveGroupExpress WaterCurveGrp, FeatPoint waterCoeffViscoPt, ViscosityCorrectCoeff visCorCoeff)
        {
            // Without coefficients, the water group is returned as is.
            if (visCorCoeff == null)
                return WaterCurveGrp;

            FitCurveHelper nlineH = new FitCurveHelper(WaterCurveGrp.CurveExpressQH);
            FitCurveHelper nlineE = new FitCurveHelper(WaterCurveGrp.CurveExpressQE);

            List<FeatPoint> QH = new List<FeatPoint>();
            List<FeatPoint> QP = new List<FeatPoint>();
            List<FeatPoint> QE = new List<FeatPoint>();

            double qmax = WaterCurveGrp.CurveExpressQH.RangeMax;
            double qmin = WaterCurveGrp.CurveExpressQH.RangeMin;

            double q = 0;
            double h = 0;
            double e = 0;
            double vis_q, vis_h, vis_e, vis_p;

            int dataNum = 20;
            // With no waterCoeffViscoPt, the ramp covers the whole water flow range. With one, the
            // ramp ends at that point's flow and the tail below continues to qmax.
            double step = (qmax - qmin) / dataNum;

            if (waterCoeffViscoPt != null)
                step = (waterCoeffViscoPt.X - qmin) / dataNum;

            for (int j = 0; j <= dataNum; j++)
            {
                q = step * j + qmin;
                if (q > qmax)
                    break;

                // This is the same linear ramp from 1 to the full coefficient, reached at the last
                // sample of the ramp range.
                double waterKQ = 1 - j * (1 - visCorCoeff.KQ) / dataNum;
                double waterKH_Q10 = 1 - j * (1 - visCorCoeff.KH_Q10) / dataNum;

                h = nlineH.GetFitPointY(q);
                e = nlineE.GetFitPointY(q);

                vis_q = waterKQ * q;
                vis_h = waterKH_Q10 * h;
                QH.Add(new FeatPoint(vis_q, vis_h));
                if (e > 1)
                {
                    vis_e = visCorCoeff.KE * e;
                    vis_p = PumpParaHelper.CalculateP(vis_q, vis_h, vis_e, Density);
                    QE.Add(new FeatPoint(vis_q, vis_e));
                    QP.Add(new FeatPoint(vis_q, vis_p));
                }
            }
            // The same zero-flow extrapolation applies here; it needs at least two power samples
            // whose efficiency is above 1.
            double minPValue = QP[0].Y + (0 - QP[0].X) * (QP[1].Y - QP[0].Y) / (QP[1].X - QP[0].X);
            QP.Insert(0, new FeatPoint(0, minPValue));
            QE.Insert(0, new FeatPoint(0, 0));

            // The full-coefficient tail is added only when waterCoeffViscoPt exists and lies below
            // qmax. Otherwise the curves end with the last ramp sample.
            if (waterCoeffViscoPt != null && waterCoeffViscoPt.X < qmax)
            {
                double sumP = waterCoeffViscoPt.X;
                step = (qmax - sumP) / 6;
                for (int j = 1; j <= 6; j++)
                {
                    q = step * j + sumP;
                    h = nlineH.GetFitPointY(q);
                    e = nlineE.GetFitPointY(q);

                    vis_q = visCorCoeff.KQ * q;
                    vis_h = visCorCoeff.KH_Q10 * h;
                    QH.Add(new FeatPoint(vis_q, vis_h));

                    vis_e = visCorCoeff.KE * e;
                    vis_p = PumpParaHelper.CalculateP(vis_q, vis_h, vis_e, Density);
                    QE.Add(new FeatPoint(vis_q, vis_e));
                    QP.Add(new FeatPoint(vis_q, vis_p));
                }
            }

            FeatPoint.Comparer compare = new FeatPoint.Comparer(FeatPoint.eSortType.X);
            QH.Sort(compare);
            QE.Sort(compare);
            QP.Sort(compare);

            return new MelvetiaCurveGroupExpress()
            {
                CurveExpressQH = new CurveExpress(QH),
                CurveExpressQE = new CurveExpress(QE),
                CurveExpressQP = new CurveExpress(QP)
            };
        }

        /// <summary>
        /// 将水的特性曲线转换为某流量q下的粘度曲线
        /// </summary>
        /// <param name="visCorCoeff"></param>   
        /// <returns></returns>
        public static MelvetiaCurveGroupExpress Water2NianDu(double Viscosity, double Density, MelvetiaCurveGroupExpress WaterCurveGrp, FeatPoint waterCoeffPt, FeatPoint jiezhiCoeffPt, ViscosityCorrectCoeff visCorCoeff)
        {
            // The head curve is forced through jiezhiCoeffPt after conversion. When visCorCoeff is
            // null, the conversion returns the water group itself, which is then amended in the
            // same way.
            MelvetiaCurveGroupExpress curveGrp = Water2NianDu(Viscosity, Density, WaterCurveGrp, waterCoeffPt, visCorCoeff);
            if (jiezhiCoeffPt == null)
                return curveGrp;

            var qhCurve = AmendCurveHelper.ByOnePointY1(curveGrp.CurveExpressQH, jiezhiCoeffPt, 100);
            return new MelvetiaCurveGroupExpress()
            {
                CurveExpressQH = new CurveExpress(qhCurve),
                CurveExpressQE = curveGrp.CurveExpressQE,
                CurveExpressQP = curveGrp.CurveExpressQP,
                CurveExpressNPSH = curveGrp.CurveExpressNPSH
            };
        }
    }
}
