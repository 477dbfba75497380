/*
 * Converts a pump's water performance curves (head, efficiency, power, NPSH) into curves for a
 * viscous medium, using coefficients from ViscosityHelper_Water2NianDu with the SH3014 method. The
 * overloads chain together: the ones taking forceViscoPt call the core routine and then reshape
 * only its head curve through that point, and the plain overload drops the coefficients. The core
 * routine works on per-stage, single-suction duty. Below 20 mm2/s it only rescales for density;
 * otherwise it samples the water curves, applies coefficients that ramp linearly up to full
 * strength, adds points past the rated flow, sorts, and builds new curves. The last overload runs
 * the same sampling with coefficients supplied by the caller.
 */
using System;
using System.Collections.Generic;
using Elnotra.Model;

namespace Elnotra.Common
{
    /// <summary>
    /// 粘度曲线转化辅助类， 此类用于把水性曲线根据SH/T 3014--2010换算成高粘度介质性能曲线
    /// </summary>
    internal class ViscosityCurveSH3014Helper : ViscosityCurveHelper
    {
        /// <summary>
        /// 水性性能曲线 ==> 粘性性能曲线
        /// 此函数的修正逻辑修改为完全以粘度修正为基础， 在SH/T 3014--2010标准里有提到两种修正方式， 经过对
        /// 不同的方式进行计算和实验， 发现只有一种方式适合于国内的实际情况， 这种修正方式里全扬程使用Hf(h)
        /// 程序中是用Hf表示，函数中是用KH_Q10表示， 修改之前扬程为用Hf表示， 修改后为用总扬程H修正，
        /// 其他条件都一样
        /// </summary>
        /// <param name="RatedQ">额定流量</param>
        /// <param name="RatedH">额定扬程</param>
        /// <param name="Viscosity">介质粘度(mm2/s)</param>
        /// <param name="Density">介质比重(kg/m³)</param>
        /// <param name="Speed">额定转速</param>
        /// <param name="WaterCurveGrp">水性性能曲线组</param>
        /// <param name="forceViscoPt">手动修正参考点</param>
        /// <returns>高粘度介质特性曲线组</returns>
        public override MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH,
            double Viscosity, double Density, double Speed,
            MelvetiaCurveGroupExpress WaterCurveGrp, FeatPoint forceViscoPt,
            int pumpStageNumber, bool IsSxp)
        {
            // The core conversion runs first; the coefficients it computes are not kept by this
            // overload.
            MelvetiaCurveGroupExpress lcge = Water2NianDu(RatedQ, RatedH,
                Viscosity, Density, Speed, WaterCurveGrp, pumpStageNumber, IsSxp);
            // With no reference point, or when the conversion returned null because WaterCurveGrp
            // was null, the converted group is returned as it is.
            if (forceViscoPt == null || lcge == null)
            {
                return lcge;
            }

            // Only the head curve is bent through the reference point; efficiency and power keep
            // the values computed from the unadjusted head.
            CurveExpress ce = AmendCurveHelper.ByOnePointY1(lcge.CurveExpressQH, forceViscoPt, 100);
            // QE, QP and NPSH are reused from the converted group, while NPSHmin is not copied
            // into the new group.
            return new MelvetiaCurveGroupExpress()
            {
                CurveExpressQH = new CurveExpress(ce),
                CurveExpressQE = lcge.CurveExpressQE,
                CurveExpressQP = lcge.CurveExpressQP,
                CurveExpressNPSH = lcge.CurveExpressNPSH
            };
        }

        /// <summary>
        /// 水性性能曲线 ==> 粘性性能曲线
        /// 此函数的修正逻辑修改为完全以粘度修正为基础， 在SH/T 3014--2010标准里有提到两种修正方式， 经过对
        /// 不同的方式进行计算和实验， 发现只有一种方式适合于国内的实际情况， 这种修正方式里全扬程使用Hf(h)
        /// 程序中是用Hf表示，函数中是用KH_Q10表示， 修改之前扬程为用Hf表示， 修改后为用总扬程H修正，
        /// 其他条件都一样
        /// </summary>
        /// <param name="RatedQ">额定流量</param>
        /// <param name="RatedH">额定扬程</param>
        /// <param name="Viscosity">介质粘度(mm2/s)</param>
        /// <param name="Density">介质比重(kg/m³)</param>
        /// <param name="Speed">额定转速</param>
        /// <param name="WaterCurveGrp">水性性能曲线组</param>
        /// <param name="forceViscoPt">手动修正参考点</param>
        /// <param name="visCorCoeff">粘度特性换算系数</param >
        /// <returns>高粘度介质特性曲线组</returns>
        public override MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH,
            double Viscosity, double Density, double Speed,
            MelvetiaCurveGroupExpress WaterCurveGrp, FeatPoint forceViscoPt,
            int pumpStageNumber, bool IsSxp, out ViscosityCorrectCoeff visCorCoeff)
        {
            // visCorCoeff is handed back to the caller even when the head curve is later adjusted
            // through forceViscoPt.
            MelvetiaCurveGroupExpress lcge = Water2NianDu(RatedQ, RatedH,
                Viscosity, Density, Speed, WaterCurveGrp, pumpStageNumber, IsSxp, out visCorCoeff);
            if (forceViscoPt == null || lcge == null)
            {
                return lcge;
            }

            CurveExpress ce = AmendCurveHelper.ByOnePointY1(lcge.CurveExpressQH, forceViscoPt, 100);
            return new MelvetiaCurveGroupExpress()
            {
                CurveExpressQH = new CurveExpress(ce),
                CurveExpressQE = lcge.CurveExpressQE,
                CurveExpressQP = lcge.CurveExpressQP,
                CurveExpressNPSH = lcge.CurveExpressNPSH
            };
        }

        /// <summary>
        /// 水性性能曲线 ==> 粘性性能曲线
        /// 此函数的修正逻辑修改为完全以粘度修正为基础， 在SH/T 3014--2010标准里有提到两种修正方式， 经过对
        /// 不同的方式进行计算和实验， 发现只有一种方式适合于国内的实际情况， 这种修正方式里全扬程使用Hf(h)
        /// 程序中是用Hf表示，函数中是用KH_Q10表示， 修改之前扬程为用Hf表示， 修改后为用总扬程H修正，
        /// 其他条件都一样
        /// </summary>
        /// <param name="RatedQ">额定流量</param>
        /// <param name="RatedH">额定扬程</param>
        /// <param name="Viscosity">介质粘度(mm2/s)</param>
        /// <param name="Density">介质比重(kg/m³)</param>
        /// <param name="Speed">额定转速</param>
        /// <param name="WaterCurveGrp">水性性能曲线组</param>
        /// <returns>高粘度介质特性曲线组</returns>
        public override MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH,
            double Viscosity, double Density, double Speed,
            MelvetiaCurveGroupExpress WaterCurveGrp,
            int pumpStageNumber, bool IsSxp)
        {
            // The coefficients are requested only to satisfy the out overload and are then
            // discarded.
            ViscosityCorrectCoeff visCorCoeff = null;
            return Water2NianDu(RatedQ, RatedH,
            Viscosity, Density, Speed,
            WaterCurveGrp, pumpStageNumber, IsSxp, out visCorCoeff);
        }

        /// <summary>
        /// 水性性能曲线 ==> 粘性性能曲线
        /// 此函数的修正逻辑修改为完全以粘度修正为基础， 在SH/T 3014--2010标准里有提到两种修正方式， 经过对
        /// 不同的方式进行计算和实验， 发现只有一种方式适合于国内的实际情况， 这种修正方式里全扬程使用Hf(h)
        /// 程序中是用Hf表示，函数中是用KH_Q10表示， 修改之前扬程为用Hf表示， 修改后为用总扬程H修正，
        /// 其他条件都一样
        /// </summary>
        /// <param name="RatedQ">额定流量</param>
        /// <param name="RatedH">额定扬程</param>
        /// <param name="Viscosity">介质粘度(mm2/s)</param>
        /// <param name="Density">介质比重(kg/m³)</param>
        /// <param name="Speed">额定转速</param>
        /// <param name="WaterCurveGrp">水性性能曲线组</param>
        /// <param name="visCorCoeff">粘度特性换算系数</param >
        /// <returns>高粘度介质特性曲线组</returns>
        public override MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH,
            double Viscosity, double Density, double Speed,
            MelvetiaCurveGroupExpress WaterCurveGrp,
            int pumpStageNumber, bool IsSxp, out ViscosityCorrectCoeff visCorCoeff)
        {
            // The coefficient stays null on every early exit: a null curve group and the
            // low-viscosity branch.
            visCorCoeff = null;
            if (WaterCurveGrp == null)
	        {
	            return null;
	        }

            // A stage count of zero or less is treated as a single stage, which keeps the division
            // below finite. For example, a rated head of 120 with 3 stages gives a per-stage H of
            // 40.
            if (pumpStageNumber <= 0)
            {
                pumpStageNumber = 1;
            }

            // 单级扬程
            double H = RatedH / pumpStageNumber;

            // Coefficients are looked up for one impeller side. For example, a double-suction pump
            // rated at 200 is corrected as a single-suction pump at 100.
            double Q = RatedQ;
            // 双吸泵折算到单吸泵
            if (IsSxp)
            {
                Q *= 0.5;
            }

            // 粘度比较小时不进行修正
            if (Viscosity < 20)
            {
                // 介质密度几乎和水的一样的时候直接返回
                if (Math.Abs(Density - ConstantParas.WaterDensity) < 10)
                {
                    // The caller's own group object is returned, not a copy, so changes to the
                    // result also affect the input.
                    return WaterCurveGrp;
                }

                // For a different density only power changes. For example, with a density of 850
                // and a water density of 1000, every power value is scaled by 0.85, and efficiency
                // is then recomputed from head, power and density.
                MelvetiaCurveGroupExpress lcg = new MelvetiaCurveGroupExpress();
                // 扬程不变
                lcg.CurveExpressQH = new CurveExpress(WaterCurveGrp.CurveExpressQH);
                // 功率随密度的变化而变化
                lcg.CurveExpressQP = new CurveExpress(WaterCurveGrp.CurveExpressQP, Density / ConstantParas.WaterDensity);
                // E计算式中包含了密度成分， 所以效率也没有变化
                lcg.CurveExpressQE = MelvetiaFeatCurveHelper.CalculateE(lcg.CurveExpressQH, lcg.CurveExpressQP, Density);

                if (WaterCurveGrp.CurveExpressNPSH != null)
                {
                    lcg.CurveExpressNPSH = new CurveExpressStartLine(WaterCurveGrp.CurveExpressNPSH);
                }
                // NPSHmin is only carried over when the NPSH curve exists as well.
                if (WaterCurveGrp.CurveExpressNPSHmin != null && WaterCurveGrp.CurveExpressNPSH != null)
                {
                    lcg.CurveExpressNPSHmin = new CurveExpressStartLine(WaterCurveGrp.CurveExpressNPSHmin);
                }

                return lcg;
            }

            // The QE and QP lists only receive points whose efficiency is above 1, so they can end
            // up shorter than the QH list.
            List<FeatPoint> lstScatterQH = new List<FeatPoint>();
            List<FeatPoint> lstScatterQE = new List<FeatPoint>();
            List<FeatPoint> lstScatterQP = new List<FeatPoint>();

            FitCurveHelper fitCurveQH = new FitCurveHelper(WaterCurveGrp.CurveExpressQH);
            FitCurveHelper fitCurveQE = new FitCurveHelper(WaterCurveGrp.CurveExpressQE);

            // KQ, KH_Q10 and KE come from the per-stage head and the possibly halved flow computed
            // above.
            visCorCoeff = ViscosityHelper_Water2NianDu.GetCoefficient(
                eViscosityCorrectMethod.SH3014,
                Q, H, Viscosity, Density, Speed);

            // The range of the water head curve limits both sampling passes.
            double nQMax = WaterCurveGrp.CurveExpressQH.RangeMax;
            double nQMin = WaterCurveGrp.CurveExpressQH.RangeMin;

            double vQ = 0;
            double vH = 0;
            double vE = 0;
            double vP = 0;

            #region 首先取20等分曲线点
            int equivalentNumber = 20;
            // The step is the corrected-side flow divided by 20, giving up to 21 points starting
            // at nQMin. For example, with RatedQ 200 and IsSxp set, Q is 100 and the step is 5;
            // doubling below then makes vQ equal 10e, so sampling spans 0 to 200 on the
            // double-suction curve when nQMin is 0.
            double QValue = Q / equivalentNumber;

            for (int e = 0; e <= equivalentNumber; e++)
            {
                vQ = QValue * e + nQMin;
                if (IsSxp)
                {
                    // 双吸泵要按单吸泵来修正, 取点在双吸泵曲线上(流量加倍)
                    vQ *= 2;
                }
                // Sampling stops at the first flow past the curve maximum, so fewer than 21 points
                // may be produced.
                if (vQ > nQMax)
                {
                    break;
                }

                // The factors ramp linearly from 1 at e = 0 to the full coefficient at e = 20. For
                // example, with KQ 0.9 the factor is 0.95 at e = 10. The shut-off point therefore
                // stays uncorrected and the rated point is fully corrected.
                double kq = (1 - e * (1 - visCorCoeff.KQ) / equivalentNumber);
                double kh = (1 - e * (1 - visCorCoeff.KH_Q10) / equivalentNumber);

                // The water head and efficiency are read at the uncorrected flow, before vQ is
                // scaled.
                double vHp = fitCurveQH.GetFitPointY(vQ);
                double eta = fitCurveQE.GetFitPointY(vQ);

                vQ = kq * vQ;
                vH = kh * vHp;
                lstScatterQH.Add(new FeatPoint(vQ, vH));

                // 效率非0时， 计算功率点
                if (eta > 1)
                {
                    vE = visCorCoeff.KE * eta;
                    // Power is computed from the corrected flow, head and efficiency together with
                    // the medium density.
                    vP = PumpParaHelper.CalculateP(vQ, vH, vE, Density);

                    lstScatterQE.Add(new FeatPoint(vQ, vE));
                    lstScatterQP.Add(new FeatPoint(vQ, vP));
                }
            }

            // 添加终止点effeciency和power为0， 
            // 功率取负的线性外插值
            double yp = lstScatterQP[0].Y + (0 - lstScatterQP[0].X) *
                ((lstScatterQP[1].Y - lstScatterQP[0].Y) / (lstScatterQP[1].X - lstScatterQP[0].X));

            // Zero-flow power is extrapolated linearly from the first two power points. For
            // example, (5, 10) and (10, 12) give a slope of 0.4 and a value of 8. At least two
            // points with efficiency above 1 are required, otherwise indexing throws.
            lstScatterQP.Insert(0, new FeatPoint(0, yp));
            // Efficiency is pinned to zero at zero flow.
            lstScatterQE.Insert(0, new FeatPoint(0, 0));
            #endregion

            #region 然后对额定点及其后6等分再进行一次离散化
            // This comparison uses the unhalved RatedQ. For example, with a maximum of 160 and a
            // rated flow of 100, the step is 10 and points are added at 110 to 160 using the full
            // coefficients, with no efficiency filter.
            if (RatedQ < nQMax)
            {
                QValue = (nQMax - RatedQ) / 6;
                for (int d = 1; d <= 6; d++)
                {
                    vQ = QValue * d + RatedQ;

                    double vHp = fitCurveQH.GetFitPointY(vQ);
                    double eta = fitCurveQE.GetFitPointY(vQ);

                    vQ = visCorCoeff.KQ * vQ;
                    vH = visCorCoeff.KH_Q10 * vHp;
                    lstScatterQH.Add(new FeatPoint(vQ, vH));

                    vE = visCorCoeff.KE * eta;
                    vP = PumpParaHelper.CalculateP(vQ, vH, vE, Density);

                    lstScatterQE.Add(new FeatPoint(vQ, vE));
                    lstScatterQP.Add(new FeatPoint(vQ, vP));
                }
            }
            #endregion

            // 莫忘了再按Q从小到大重排
            FeatPoint.Comparer comparer = new FeatPoint.Comparer(FeatPoint.eSortType.BigValue2SmallValue);
            // The points past the rated flow are appended after the ramped ones, and scaling can
            // move flows, so each list is sorted with the same comparer before fitting.
            lstScatterQH.Sort(comparer);
            lstScatterQE.Sort(comparer);
            lstScatterQP.Sort(comparer);

            // The viscous group carries no NPSH or NPSHmin curves.
            return new MelvetiaCurveGroupExpress()
            {
                CurveExpressQH = new CurveExpress(lstScatterQH),
                CurveExpressQE = new CurveExpress(lstScatterQE),
                CurveExpressQP = new CurveExpress(lstScatterQP)
            };
        }

        /// <summary>
        /// 水性性能曲线 ==> 粘性性能曲线
        /// </summary>
        /// <param name="RatedQ">额定流量</param>
        /// <param name="RatedH">额定扬程</param>
        /// <param name="Viscosity">介质粘度(mm2/s)</param>
        /// <param name="Density">介质比重(kg/m³)</param>
        /// <param name="Speed">额定转速</param>
        /// <param name="WaterCurveGrp">水性性能曲线组</param>
        /// <param name="waterCoeffViscoPt">计算水性性能曲线的介质参考点</param>
        /// <param name="visCorCoeff">粘度特性换算系数</param >
        /// <returns>高粘度介质特性曲线组</returns>
        public override MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH,
            double Viscosity, double Density, double Speed, MelvetiaCurveGroupExpress WaterCurveGrp,
            FeatPoint waterCoeffViscoPt, ViscosityCorrectCoeff visCorCoeff)
        {
            // A null coefficient returns the input group itself, not a copy.
            if (visCorCoeff == null)
            {
                return WaterCurveGrp;
            }

            FitCurveHelper fitCurveQH = new FitCurveHelper(WaterCurveGrp.CurveExpressQH);
            FitCurveHelper fitCurveQE = new FitCurveHelper(WaterCurveGrp.CurveExpressQE);

            List<FeatPoint> lstScatterQH = new List<FeatPoint>();
            List<FeatPoint> lstScatterQE = new List<FeatPoint>();
            List<FeatPoint> lstScatterQP = new List<FeatPoint>();

            // Unlike the core routine, no stage or double-suction adjustment is made here, and
            // density affects only power.
            double nQMax = WaterCurveGrp.CurveExpressQH.RangeMax;
            double nQMin = WaterCurveGrp.CurveExpressQH.RangeMin;

            double vQ = 0;
            double vH = 0;
            double vE = 0;
            double vP = 0;

            // 1.首先取20等分曲线点
            int equivalentNumber = 20;

            // 在A附录的曲线对比软件中会从自身的曲线上指定某点作为计算粘度曲线
            // 的依据， 所以步进值需要用用户指定值来计算
            double QValue = (nQMax - nQMin) / equivalentNumber;
            if (waterCoeffViscoPt != null)
            {
                // The ramp reaches the full coefficients at the reference flow instead of at
                // nQMax. For example, with a range of 0 to 200 and a reference X of 120, the step
                // is 6.
                QValue = (waterCoeffViscoPt.X - nQMin) / equivalentNumber;
            }

            for (int e = 0; e <= equivalentNumber; e++)
            {
                vQ = QValue * e + nQMin;
                // Without a reference point the ramp spans the whole curve range, so only the last
                // point is fully corrected.
                if (vQ > nQMax)
                {
                    break;
                }

                double kq = (1 - e * (1 - visCorCoeff.KQ) / equivalentNumber);
                double kh = (1 - e * (1 - visCorCoeff.KH_Q10) / equivalentNumber);

                double vHp = fitCurveQH.GetFitPointY(vQ);
                double eta = fitCurveQE.GetFitPointY(vQ);

                vQ = kq * vQ;
                vH = kh * vHp;
                lstScatterQH.Add(new FeatPoint(vQ, vH));

                // 效率非0时， 计算功率点
                if (eta > 1)
                {
                    vE = visCorCoeff.KE * eta;
                    vP = PumpParaHelper.CalculateP(vQ, vH, vE, Density);

                    lstScatterQE.Add(new FeatPoint(vQ, vE));
                    lstScatterQP.Add(new FeatPoint(vQ, vP));
                }
            }

            // 添加终止点effeciency和power为0， 
            // 功率取负的线性外插值
            double yp = lstScatterQP[0].Y + (0 - lstScatterQP[0].X) *
                ((lstScatterQP[1].Y - lstScatterQP[0].Y) / (lstScatterQP[1].X - lstScatterQP[0].X));
            lstScatterQP.Insert(0, new FeatPoint(0, yp));
            lstScatterQE.Insert(0, new FeatPoint(0, 0));

            // 2.然后对详细输入点及其后6等分再进行一次离散化
            if (waterCoeffViscoPt != null && waterCoeffViscoPt.X < nQMax)
            {
                // The second pass only runs when there is a reference point below the curve
                // maximum, and it then adds six fully corrected points from there to nQMax.
                double startQ = waterCoeffViscoPt.X;
                QValue = (nQMax - startQ) / 6;
                for (int d = 1; d <= 6; d++)
                {
                    vQ = QValue * d + startQ;
                    double vHp = fitCurveQH.GetFitPointY(vQ);
                    double eta = fitCurveQE.GetFitPointY(vQ);

                    vQ = visCorCoeff.KQ * vQ;
                    vH = visCorCoeff.KH_Q10 * vHp;
                    lstScatterQH.Add(new FeatPoint(vQ, vH));

                    vE = visCorCoeff.KE * eta;
                    vP = PumpParaHelper.CalculateP(vQ, vH, vE, Density);

                    lstScatterQE.Add(new FeatPoint(vQ, vE));
                    lstScatterQP.Add(new FeatPoint(vQ, vP));
                }
            }

            // As in the core routine, the appended points are merged by sorting each list with the
            // shared comparer.
            FeatPoint.Comparer comparer = new FeatPoint.Comparer(FeatPoint.eSortType.BigValue2SmallValue);
            lstScatterQH.Sort(comparer);
            lstScatterQE.Sort(comparer);
            lstScatterQP.Sort(comparer);

            // As in the core routine, no NPSH curves are produced.
            return new MelvetiaCurveGroupExpress()
            {
                CurveExpressQH = new CurveExpress(lstScatterQH),
                CurveExpressQE = new CurveExpress(lstScatterQE),
                CurveExpressQP = new CurveExpress(lstScatterQP)
            };
        }
    }
}
