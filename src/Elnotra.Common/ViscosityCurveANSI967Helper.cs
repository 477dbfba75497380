/*
 * Converts a clear-water pump curve group (head, efficiency and power against flow) into curves
 * for a viscous liquid. The overloads that take a forced point call the core overload first and
 * then reshape only its QH curve through that point. The core overload builds correction factors
 * from viscosity, per-stage head, rated flow and speed, then samples the water curves up to and
 * past rated flow. At each sample it scales flow, head and efficiency and recomputes power, then
 * sorts each list by flow. Below 20 viscosity only density is corrected. A separate overload
 * applies coefficients that were worked out earlier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnotra.Model;

namespace Elnotra.Common
{
    /// <summary>
    /// ViscosityCurveHelper.Build returns this class for ANSI_967_83; every overload here overrides
    /// a base virtual that otherwise returns null.
    /// </summary>
    class ViscosityCurveANSI967Helper : ViscosityCurveHelper
    {
        public override MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH, double Viscosity, double Density, double Speed, MelvetiaCurveGroupExpress WaterCurveGrp, FeatPoint forceViscoPt, int PumpStageNumber, bool IsSxp)
        {
            // The forced point changes only the QH curve; QE, QP and NPSH are reused from the core
            // result, and NPSHmin is not carried into the new group.
            MelvetiaCurveGroupExpress result0 = Water2NianDu(RatedQ, RatedH, Viscosity, Density, Speed, WaterCurveGrp, PumpStageNumber, IsSxp);
            if (forceViscoPt == null || result0 == null)
            {
                return result0;
            }
            else
            {
                // AmendCurveHelper reshapes the corrected QH curve using forceViscoPt; a null core
                // result is returned before this, so it is never dereferenced here.
                CurveExpress tmpAmend = AmendCurveHelper.ByOnePointY1(result0.CurveExpressQH, forceViscoPt, 100);
                return new MelvetiaCurveGroupExpress()
                {
                    CurveExpressQH = new CurveExpress(tmpAmend),
                    CurveExpressQE = result0.CurveExpressQE,
                    CurveExpressQP = result0.CurveExpressQP,
                    CurveExpressNPSH = result0.CurveExpressNPSH,
                };
            }
        }


        
        public override MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH, double Viscosity, double Density, double Speed, MelvetiaCurveGroupExpress WaterCurveGrp, FeatPoint forceViscoPt, int pumpStageNumber, bool IsSxp, out ViscosityCorrectCoeff visCorCoeff)
        {
            // visCorCoeff reports the factors from the core calculation; the QH amendment below
            // does not change them.
            MelvetiaCurveGroupExpress result0 = Water2NianDu(RatedQ, RatedH, Viscosity, Density, Speed, WaterCurveGrp, pumpStageNumber, IsSxp, out visCorCoeff);
            if (forceViscoPt == null || result0 == null)
            {
                return result0;
            }
            else
            {
                CurveExpress tmpAmend = AmendCurveHelper.ByOnePointY1(result0.CurveExpressQH, forceViscoPt, 100);
                return new MelvetiaCurveGroupExpress()
                {
                    CurveExpressQH = new CurveExpress(tmpAmend),
                    CurveExpressQE = result0.CurveExpressQE,
                    CurveExpressQP = result0.CurveExpressQP,
                    CurveExpressNPSH = result0.CurveExpressNPSH,
                };
            }

        }



        #region 

        /// <summary>
        /// Same as the overload below, but the correction factors are discarded.
        /// </summary>
        public override MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH, double Viscosity, double Density, double Speed, MelvetiaCurveGroupExpress WaterCurveGrp, int pumpStageNumber, bool IsSxp)
        {
            ViscosityCorrectCoeff visCorCoeff=null;
            return Water2NianDu(RatedQ, RatedH, Viscosity, Density, Speed, WaterCurveGrp, pumpStageNumber, IsSxp, out visCorCoeff);
        }

        public override MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH, double Viscosity, double Density, double Speed, MelvetiaCurveGroupExpress WaterCurveGrp, int pumpStageNumber, bool IsSxp, out ViscosityCorrectCoeff visCorCoeff)
        {
            // visCorCoeff stays null on a null input group and on the low-viscosity branch, so a
            // null result tells callers that no viscous factors were computed.
            visCorCoeff = null;
            if (WaterCurveGrp == null)
            {
                return null;
            }
            // A zero or negative stage count is treated as one stage, so the per-stage head below
            // never divides by zero.
            if (pumpStageNumber <= 0)
            {
                pumpStageNumber = 1;
            }
            // Speeds below 10 are replaced with 2900, which keeps Speed^0.25 in the Ayu
            // denominator from being zero.
            if (Speed < 10)
            {
                Speed = 2900;
            }
            // Head per stage, e.g. RatedH 120 with 4 stages gives H1 = 30.
            double H1 = RatedH / pumpStageNumber;
            double RatedQ1 = RatedQ;
            // With IsSxp the rated flow used for Ayu and for the first sampling step is halved;
            // the sample flows are doubled again at each step so they stay on the full-flow scale.
            if (IsSxp)
            {
                RatedQ1 = RatedQ1 * 0.5;
            }
            #region 高于20Cst特性矫正

            // From 20 upward the full correction applies; below it only density is handled.
            if (Viscosity >= 20)
            {
                List<FeatPoint> tmpQH = new List<FeatPoint>();
                List<FeatPoint> tmpQE = new List<FeatPoint>();
                List<FeatPoint> tmpQP = new List<FeatPoint>();
                FitCurveHelper checkCurveQH = new FitCurveHelper(WaterCurveGrp.CurveExpressQH);
                FitCurveHelper checkCurveQE = new FitCurveHelper(WaterCurveGrp.CurveExpressQE);

                //特性矫正计算                                
                double Ayu = 16.5 * Math.Pow(Viscosity, 0.5) * Math.Pow(H1, 0.0625) / (Math.Pow(RatedQ1, 0.375) * Math.Pow(Speed, 0.25));
                // Ayu combines viscosity, per-stage head, rated flow and speed. Kq is 1 (no flow
                // correction) when Ayu <= 1; otherwise it falls as Ayu grows, e.g. Ayu 10 gives
                // log10 = 1 and Kq = e^-0.165 ≈ 0.848.
                double Kq = Ayu > 1 ? Math.Pow(2.71828, -0.165 * Math.Pow(Math.Log10(Ayu), 3.15)) : 1;
                #region 小于1.0的形式
                //计算不同系数
                double KH_Q06 = 1 - (1 - Kq) * Math.Pow(0.6, 0.75);
                // Head factors at 0.6, 0.8, 1.0 and 1.2 of rated flow all follow 1 - (1 -
                // Kq)(Q/Qr)^0.75; with Kq 0.848, KH_Q06 ≈ 0.896.
                double KH_Q08 = 1 - (1 - Kq) * Math.Pow(0.8, 0.75);
                // Because 1^0.75 = 1, KH_Q10 always equals Kq.
                double KH_Q10 = 1 - (1 - Kq) * Math.Pow(1, 0.75);
                double KH_Q12 = 1 - (1 - Kq) * Math.Pow(1.2, 0.75);
                #endregion
                // Efficiency factor: 1 when Ayu <= 1; Ayu 10 gives 10^(-0.0547·10^0.69) ≈ 0.540.
                double KE = Ayu > 1 ? Math.Pow(Ayu, -0.0547 * Math.Pow(Ayu, 0.69)) : 1;
                visCorCoeff = new ViscosityCorrectCoeff();
                // Values are stored rounded to three places; the upper-range loop uses these
                // rounded KQ and KE, while the lower-range flow scaling uses the unrounded Kq.
                visCorCoeff.KQ = Math.Round(Kq, 3);
                visCorCoeff.KH_Q06 = Math.Round(KH_Q06, 3);
                visCorCoeff.KH_Q08 = Math.Round(KH_Q08, 3);
                visCorCoeff.KH_Q10 = Math.Round(KH_Q10, 3);
                visCorCoeff.KH_Q12 = Math.Round(KH_Q12, 3);
                visCorCoeff.KE = Math.Round(KE, 3);

                //根据特性系数计算曲线
                //1.从0到0.6Q
                double Qmax = WaterCurveGrp.CurveExpressQH.RangeMax;
                double Qmin = WaterCurveGrp.CurveExpressQH.RangeMin;
                
                double Qtmp = 0;
                double Qhtmp = 0;
                double Qetmp = 0;
                double Qqq = 0;
                double Qhcoef = 0;
                double Qecoef = 0;
                double Qpecoef = 0;

                int StepQ = 10;
                // Eleven samples start at Qmin and step by RatedQ1/10, e.g. Qmin 0 and RatedQ 100
                // gives 0, 10, ... 100; sampling stops early once a flow passes Qmax.
                double cha = (RatedQ1 - 0) / StepQ;
                for (int i = 0; i <= StepQ; i++)
                {
                    Qtmp = cha * i + Qmin;
                    if (IsSxp)
                    {
                        Qtmp = Qtmp * 2;
                    }
                    if (Qtmp > Qmax)
                    {
                        break;
                    }
                    //根据经验公式计算流量系数
                    Qhcoef = 1 - (1 - Kq) * Math.Pow(Qtmp / RatedQ, 0.75);

                    Qhtmp = checkCurveQH.GetFitPointY(Qtmp);
                    Qetmp = checkCurveQE.GetFitPointY(Qtmp);
                    // Each QH point is (Kq·Q, factor·H), where the head factor is 1 at zero flow
                    // and equals Kq at rated flow.
                    Qqq = Kq * Qtmp;
                    Qpecoef = Qhcoef * Qhtmp;

                    tmpQH.Add(new FeatPoint(Qqq, Qpecoef));

                    // Efficiency and power points are added only where the water efficiency
                    // exceeds 1, so low-flow samples can appear in QH but not in QE or QP; power
                    // comes from the corrected flow, head, efficiency and density.
                    if (Qetmp > 1)
                    {
                        Qecoef = visCorCoeff.KE * Qetmp;
                        double tmpP = PumpParaHelper.CalculateP(Qqq, Qpecoef, Qecoef, Density);
                        tmpQE.Add(new FeatPoint(Qqq, Qecoef));
                        tmpQP.Add(new FeatPoint(Qqq, tmpP));
                    }
                }

                //=========2.特性修正结束,补全前面部分与本身H Q曲线作一体

                double Yzero = tmpQP[0].Y + (0 - tmpQP[0].X) * (tmpQP[1].Y - tmpQP[0].Y) / (tmpQP[1].X - tmpQP[0].X);
                // The power at zero flow is extrapolated linearly from the first two QP points, so
                // at least two QP points with different flows must exist.
                tmpQP.Insert(0, new FeatPoint(0, Yzero));
                // Efficiency is pinned to zero at zero flow.
                tmpQE.Insert(0, new FeatPoint(0, 0));

                //补充完Q0~0.6Q的点,接下来继续增加0.6Q~Qmax的点


                int k;
                double Qecoef1;

                // The upper range spans six equal steps from RatedQ (not RatedQ1) to Qmax, e.g.
                // RatedQ 100 and Qmax 160 gives 110 ... 160; no efficiency filter is applied here.
                if (RatedQ1 < Qmax)
                {
                    cha = (Qmax - RatedQ) / 6;
                    for (k = 1; k <= 6; k++)
                    {
                        Qtmp = cha * k + RatedQ;
                        Qhtmp = checkCurveQH.GetFitPointY(Qtmp);
                        Qetmp = checkCurveQE.GetFitPointY(Qtmp);
                        Qqq = visCorCoeff.KQ * Qtmp;
                        Qpecoef = 1 - (1 - Kq) * Math.Pow(Qtmp / RatedQ, 0.75);
                        Qecoef1 = Qpecoef * Qhtmp;

                        tmpQH.Add(new FeatPoint(Qqq, Qecoef1));

                        Qecoef = visCorCoeff.KE * Qetmp;
                        double P = PumpParaHelper.CalculateP(Qqq, Qecoef1, Qecoef, Density);
                        tmpQE.Add(new FeatPoint(Qqq, Qecoef));
                        tmpQP.Add(new FeatPoint(Qqq, P));
                    }
                }

                //--------按流量由低到高排序一次        
                FeatPoint.Comparer comparer = new FeatPoint.Comparer(FeatPoint.eSortType.X);
                // Sorting is needed because the inserted zero points and the two loops can leave
                // flows out of order, and with IsSxp the ranges can overlap.
                tmpQH.Sort(comparer);
                tmpQE.Sort(comparer);
                tmpQP.Sort(comparer);

                // The high-viscosity result carries no NPSH curves.
                return new MelvetiaCurveGroupExpress()
                {
                    CurveExpressQH = new CurveExpress(tmpQH),
                    CurveExpressQE = new CurveExpress(tmpQE),
                    CurveExpressQP = new CurveExpress(tmpQP),
                };
            }

            #endregion
            #region 小于20Cst简单矫正

            else
            {
                // When density is within 10 of water density, the input group object itself is
                // returned, so callers share it rather than getting a copy.
                if (Math.Abs(Density - ConstantParas.WaterDensity) < 10)
                {
                    return WaterCurveGrp;
                }
                else
                {
                    // QH is copied unchanged, QP is scaled by Density / WaterDensity, and QE is
                    // recomputed from those two so that efficiency matches the scaled power.
                    MelvetiaCurveGroupExpress result = new MelvetiaCurveGroupExpress();
                    //原流量扬程曲线并未改变
                    result.CurveExpressQH = new CurveExpress(WaterCurveGrp.CurveExpressQH);

                    //功率曲线改变
                    result.CurveExpressQP = new CurveExpress(WaterCurveGrp.CurveExpressQP, Density / ConstantParas.WaterDensity);

                    //效率曲线需要重新计算
                    result.CurveExpressQE = MelvetiaFeatCurveHelper.CalculateE(result.CurveExpressQH, result.CurveExpressQP, Density);

                    if (WaterCurveGrp.CurveExpressNPSH != null)
                    {
                        result.CurveExpressNPSH = new CurveExpressStartLine(WaterCurveGrp.CurveExpressNPSH);
                    }
                    // NPSHmin is copied only when NPSH is also present.
                    if (WaterCurveGrp.CurveExpressNPSHmin != null && WaterCurveGrp.CurveExpressNPSH != null)
                    {
                        result.CurveExpressNPSHmin = new CurveExpressStartLine(WaterCurveGrp.CurveExpressNPSHmin);
                    }

                    return result;
                } 
            }

            #endregion
        }



		/// <summary>
		/// Applies coefficients that were worked out earlier instead of deriving them from Ayu; if
		/// none are given, the water group is returned unchanged.
		/// </summary>
		public override MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH, double Viscosity, double Density, double Speed,
                                                MelvetiaCurveGroupExpress WaterCurveGrp,
                                                FeatPoint waterCoeffViscoPt, ViscosityCorrectCoeff visCorCoeff)
        {
            if (visCorCoeff == null)
            {
                return WaterCurveGrp;
            }
            //以下为计算自身
            //-----拟合清水扬程曲线
            FitCurveHelper checkCurveQH = new FitCurveHelper(WaterCurveGrp.CurveExpressQH);
            FitCurveHelper checkCurveQE = new FitCurveHelper(WaterCurveGrp.CurveExpressQE);
            List<FeatPoint> tmpQH = new List<FeatPoint>();
            List<FeatPoint> tmpQE = new List<FeatPoint>();
            List<FeatPoint> tmpQP = new List<FeatPoint>();

            //应该按使用矫正系数关键点来计算 
            double Qmax = WaterCurveGrp.CurveExpressQH.RangeMax;
            double Qmin = WaterCurveGrp.CurveExpressQH.RangeMin;
            double Qtmp = 0;
            double Qhtmp = 0;
            double Qetmp = 0;
            double Qqq = 0;
            double Qecoef = 0;
            double Qpecoef = 0;

            //=从0到点Q
            int StepQ = 10;
            // The lower range runs from Qmin to waterCoeffViscoPt.X in ten steps, or to Qmax when
            // no point is given.
            double cha = (Qmax - Qmin) / StepQ;
            if (waterCoeffViscoPt != null)
            {
                cha = (waterCoeffViscoPt.X - Qmin) / StepQ;
            }
            for (int i = 0; i <= StepQ; i++)
            {
                // The flow factor ramps linearly from 1 at the first sample to KQ at the tenth,
                // e.g. KQ 0.85 at i = 5 gives 0.925, unlike the core overload, which uses Kq for
                // every sample.
                Qtmp = cha * i + Qmin;
                if (Qtmp > Qmax)
                {
                    break;
                }

                //根据经验公式计算流量系数
                double KQH = 1 - i * (1 - visCorCoeff.KQ) / StepQ;

                double tmpInFactorQH = 1;

                //此处Q为任意无量纲流量，非x对应值，只用做输入
                //基于RatedQ=1开发
                if (RatedQ > 1)
                {
                    // When RatedQ > 1 the head factor uses the 0.75-power form; otherwise it ramps
                    // linearly from 1 to KH_Q10.
                    tmpInFactorQH = 1 - (1 - visCorCoeff.KQ) * Math.Pow(Qtmp / RatedQ, 0.75);
                }

                else
                {
                    tmpInFactorQH = 1 - i * (1 - visCorCoeff.KH_Q10) / StepQ;
                }

                Qhtmp = checkCurveQH.GetFitPointY(Qtmp);
                Qetmp = checkCurveQE.GetFitPointY(Qtmp);
                Qqq = KQH * Qtmp;
                Qpecoef = tmpInFactorQH * Qhtmp;

                tmpQH.Add(new FeatPoint(Qqq, Qpecoef));

                // As in the core overload, QE and QP points are added only where the water
                // efficiency exceeds 1.
                if (Qetmp > 1)
                {
                    Qecoef = visCorCoeff.KE * Qetmp;
                    double tmpP = PumpParaHelper.CalculateP(Qqq, Qpecoef, Qecoef, Density);

                    tmpQE.Add(new FeatPoint(Qqq, Qecoef));
                    tmpQP.Add(new FeatPoint(Qqq, tmpP));
                }
            }




            #region--20140227 补全起点
            //--------先补全起点
            double Yzero = tmpQP[0].Y + (0 - tmpQP[0].X) * (tmpQP[1].Y - tmpQP[0].Y) / (tmpQP[1].X - tmpQP[0].X);
            // The same two-point extrapolation to zero flow applies here and also needs two QP
            // points.
            tmpQP.Insert(0, new FeatPoint(0, Yzero));
            tmpQE.Insert(0, new FeatPoint(0, 0));
            #endregion

            //=补充完Q0~0.6Q的点,接下来继续增加0.6Q~Qmax的点
            //清水泵的额定点
            if (waterCoeffViscoPt != null && waterCoeffViscoPt.X < Qmax)
            {
                //高粘度泵的额定点
                double QRateViscoH = waterCoeffViscoPt.X;

                // The upper range is added only when a point is given and lies below Qmax; it uses
                // six steps from that point's flow to Qmax.
                cha = (Qmax - QRateViscoH) / 6;
                for (int k = 1; k <= 6; k++)
                {
                    Qtmp = cha * k + QRateViscoH;
                    //from hte checkcurve
                    Qhtmp = checkCurveQH.GetFitPointY(Qtmp);
                    Qetmp = checkCurveQE.GetFitPointY(Qtmp);
                    
                    Qqq = visCorCoeff.KQ * Qtmp;
                    double Qpecoef1 = 1.0;
                    //for kh pt
                    if (RatedQ > 1)
                    {
                        Qpecoef1 = 1 - (1 - visCorCoeff.KQ) * Math.Pow(Qtmp / RatedQ, 0.75);
                    }
                    else
                    {
                        // For RatedQ <= 1 every upper-range sample uses the constant KH_Q10.
                        Qpecoef1 = visCorCoeff.KH_Q10;
                    }
                    Qecoef = Qpecoef1 * Qhtmp;

                    tmpQH.Add(new FeatPoint(Qqq, Qecoef));

                    double KEE = visCorCoeff.KE * Qetmp;
                    double P = PumpParaHelper.CalculateP(Qqq, Qecoef, KEE, Density);

                    tmpQE.Add(new FeatPoint(Qqq, KEE));
                    tmpQP.Add(new FeatPoint(Qqq, P));

                }
            }


            //-[原来数据重新排序][Q H]
            FeatPoint.Comparer comparer = new FeatPoint.Comparer(FeatPoint.eSortType.X);
            tmpQH.Sort(comparer);
            tmpQE.Sort(comparer);
            tmpQP.Sort(comparer);
            // As in the core overload, NPSH curves are not included.
            return new MelvetiaCurveGroupExpress()
            {
                CurveExpressQH = new CurveExpress(tmpQH),
                CurveExpressQE = new CurveExpress(tmpQE),
                CurveExpressQP = new CurveExpress(tmpQP),
            };

        }
        #endregion
    }
}
