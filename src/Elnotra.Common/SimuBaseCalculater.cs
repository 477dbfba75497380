/*
 * Converts pump performance data (head, efficiency, power and NPSH against flow) from a reference
 * speed or impeller diameter to another value, and finds the value that puts a curve through a
 * requested duty point. The scaling members GetQ, GetH, GetE, GetP, GetSimuByH and GetSectPoint
 * are virtual; in this class they pass inputs through or return the zero point, so a derived
 * calculator supplies the actual laws and everything else builds on them. GetSimuValue finds a
 * target value by intersecting a curve along the path through the duty point and converting that
 * head pair. GetSimularCurve then builds the curve group at the target, either by scaling the max
 * curve or by interpolating between reference curves taken as ordered from largest to smallest
 * CurvePara. NPSH always goes through SimuNpshCalcer. IsEtaCorrect and the tolerance set by
 * SetCurveParasIgnoreValue are instance state shared by all of these calls.
 */
using Elnotra.Model;
using MathNet.Numerics;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.LinearAlgebra.Double;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Elnotra.Common
{
    /// <summary>
    /// 性能曲线和调速切割曲线变换
    /// </summary>
    public class SimuBaseCalculater
    {
        protected bool _isCutSimu;
        /// <summary>
        /// Default for efficiency correction in every GetSimuPointQE overload. When false,
        /// efficiency Y values are kept as they are and only their flow is scaled. The bool?
        /// overloads can override it per call.
        /// </summary>
        protected bool _isEtaCorrect = true;
        /// <summary>
        /// Tolerance used by the main curve-group GetSimularCurve to treat a target as equal to the
        /// max value or a reference value, and then copy that curve instead of interpolating.
        /// Example: with 0.5, a target of 2599.7 against a reference at 2600 copies the reference
        /// curve. Changed only through SetCurveParasIgnoreValue.
        /// </summary>
        protected double ignore_between_curve_para = 0.5;
        /// <summary>
        /// 是否修正效率
        /// </summary>
        public bool IsEtaCorrect
        {
            get { return _isEtaCorrect; }
            set { _isEtaCorrect = value; }
        }
        /// <summary>
        /// 流量指数
        /// </summary>
        /// <returns></returns>
        public virtual double GetIndexQ()
        {
            // Base value 1. The result is passed to every SimuNpshCalcer created here, so an
            // override also changes how NPSH is converted.
            return 1;
        }
        /// <summary>
        /// 扬程指数
        /// </summary>
        /// <returns></returns>
        public virtual double GetIndexH()
        {
            return 2;
        }
        /// <summary>
        /// 获取变换后的流量
        /// </summary>
        /// <param name="originQ">原工况点流量</param>
        /// <param name="originValue">原工况转速或者叶轮直径</param>
        /// <param name="changeValue">变换后的转速或者叶轮直径</param>
        /// <returns></returns>
        public virtual double GetQ(double originQ, double originValue, double changeValue)
        {
            // Identity in this class. The scaling helpers send every flow through here, so an
            // override decides how flow moves from originValue to changeValue. With the base
            // version, scaled curves equal their sources.
            return originQ;
        }
        /// <summary>
        /// 获取变换后的扬程
        /// </summary>
        /// <param name="originQ">原工况点流量</param>
        /// <param name="originValue">原工况转速或者叶轮直径</param>
        /// <param name="changeValue">变换后的转速或者叶轮直径</param>
        /// <returns></returns>
        public virtual double GetH(double originH, double originValue, double changeValue)
        {
            // Identity here. Every head scaled by the QH helpers passes through this method.
            return originH;
        }
        /// <summary>
        /// 获取变换后的效率
        /// </summary>
        /// <param name="originQ">原工况点流量</param>
        /// <param name="originValue">原工况转速或者叶轮直径</param>
        /// <param name="changeValue">变换后的转速或者叶轮直径</param>
        /// <returns></returns>
        public virtual double GetE(double originE, double originValue, double changeValue)
        {
            // Identity here. It is called only when efficiency correction is enabled and the
            // curve's peak efficiency is at least 30.
            return originE;
        }
        /// <summary>
        /// 获取变换后的功率
        /// </summary>
        /// <param name="originP">原功率值</param>
        /// <param name="originValue">原工况转速或者叶轮直径</param>
        /// <param name="changeValue">变换后的转速或者叶轮直径</param>
        /// <returns></returns>
        public virtual double GetP(double originP, double originValue, double changeValue)
        {
            // Identity here. Besides scaling QP samples, it converts the original zero-flow power
            // that replaces the first derived power point in the group conversions.
            return originP;
        }
        /// <summary>
        /// 获取高度变换后的转速或者叶轮直径
        /// </summary>
        /// <param name="originH">目标扬程</param>
        /// <param name="originValue">原工况转速或者叶轮直径</param>
        /// <param name="changeValue">最大性能线扬程值</param>
        /// <returns></returns>
        public virtual double GetSimuByH(double originValue, double originH, double changeH)
        {
            // Returns originValue here. GetSimuValue calls it with the head where the reference
            // curve meets the path through the duty point, and then the duty head. An override
            // turns that head pair into the target speed or diameter.
            return originValue;
        }
        /// <summary>
        /// 计算连接曲线Y值
        /// </summary>
        /// <param name="q">流量</param>
        /// <param name="constQ">常数流量</param>
        /// <param name="constH">常数扬程</param>
        /// <returns></returns>
        public virtual double GetConnCurveY(double q, double constQ, double constH)
        {
            // The base version ignores q and constQ and returns constH for every flow.
            return constH;
        }
        /// <summary>
        /// 获取交点
        /// </summary>
        /// <param name="curveExpressQH">曲线地址</param>
        /// <param name="simularPoint">要寻找的工况点</param>
        /// <returns></returns>
        public virtual FeatPoint GetSectPoint(CurveExpress curveExpressQH, FeatPoint simularPoint)
        {
            // Returns the zero point. GetSimuValue treats that as no intersection (-5), and the
            // interpolation routines drop it through their 0.1 checks. So conversions that need an
            // intersection yield nothing until an override supplies one.
            return new FeatPoint(0, 0);
        }
        /// <summary>
        /// 获取交点
        /// </summary>
        /// <param name="curveExpressQH">曲线地址</param>
        /// <param name="simularPoint">要寻找的工况点</param>
        /// <returns></returns>
        public virtual FeatPoint GetSectPoint(CurveExpress curveExpressQH, FeatPoint simularPoint, double ratioIgnore)
        {
            // Form with an extension ratio. The interpolation helpers pass 1.2 and GetSimuValue
            // passes its extendRatio. The base version also returns the zero point.
            return new FeatPoint(0, 0);
        }
        /// <summary>
        /// 获取转换后的数值
        /// </summary>
        /// <param name="curveExpressQH">曲线地址</param>
        /// <param name="simularPoint">要寻找的工况点</param>
        /// <param name="originValue">原分析值</param>
        /// <returns></returns>
        public double GetSimuValue(CurveExpress curveExpressQH, FeatPoint simularPoint, double originValue, double extendRatio = 1)
        {
            // Failure codes are negative, so callers can test the result against 1. The codes are:
            // -3 for no curve, -2 for a duty flow or head under 0.1, -4 for a flow beyond the
            // extended range, and -5 for no intersection.
            if (curveExpressQH == null) { return -3; }
            if (simularPoint.X < 0.1 || simularPoint.Y < 0.1) { return -2; }
            // Example: RangeMax 100 with extendRatio 1.2 gives a limit of 100 × 1.2 × 1.5 = 180,
            // so a duty flow of 190 returns -4.
            if (simularPoint.X > curveExpressQH.RangeMax * extendRatio * 1.5) { return -4; }
            // The same ratio goes to GetSectPoint, so the intersection search may reach past the
            // curve's own range.
            FeatPoint sectPoint = GetSectPoint(curveExpressQH, simularPoint, extendRatio);
            if (sectPoint == null || PointHelper.IsZeroPoint(sectPoint)) { return -5; }
            // Argument order matters: the intersection head is passed as originH and the duty head
            // as changeH.
            return GetSimuByH(originValue, sectPoint.Y, simularPoint.Y);
        }
        /// <summary>
        /// 获取转换后的数值(高级方法：根据过滤和切割点进行调速)
        /// </summary>
        /// <param name="curveExpressQH">曲线地址</param>
        /// <param name="simularPoint">要寻找的工况点</param>
        /// <param name="crossPoint">过滤切割点</param>
        /// <param name="originValue">原分析值</param>
        /// <returns></returns>
        public virtual double GetSimuValue(CurveExpress curveExpressQH, FeatPoint simularPoint, CrossPoint crossPoint, double originValue, SubSimuCurveParaGrpList subSimuCuveList, eSimuCurveSelectMethod simuCurveSelectMethod, ref eSimuJudgeMethod simuJudgeMethod, eSimuCurveMissSelMethod missCurveSelMethod)
        {
            // With 包络法选型 the max value is returned unchanged and no reference curve is consulted.
            if (simuCurveSelectMethod == eSimuCurveSelectMethod.包络法选型) { return originValue; }
            // With no reference curves, the plain intersection-based value is returned, along with
            // its failure codes.
            if (subSimuCuveList == null || subSimuCuveList.Count() == 0)
            {
                return GetSimuValue(curveExpressQH, simularPoint, originValue);
            }
            if (curveExpressQH == null) { return -3; }
            if (simularPoint.X < 0.1 || simularPoint.Y < 0.1) { return -2; }
            // 必须切割线 is delegated before the range check below, so it applies its own check.
            if (simuCurveSelectMethod == eSimuCurveSelectMethod.必须切割线)
            {
                return GetSimuValue只能切割线(curveExpressQH, simularPoint, crossPoint, originValue, subSimuCuveList, missCurveSelMethod);
            }
            // Unlike the plain overload, this range limit has no extension ratio: RangeMax 100
            // allows flows up to 150.
            if (simularPoint.X > curveExpressQH.RangeMax * 1.5) { return -4; }
            int subSimuCurveCount = subSimuCuveList.Count;
            // With 切割线优先, a point accepted by IsCrossDesign on the max curve keeps the max value.
            // Otherwise the first reference curve whose IsCrossDesign accepts the point returns
            // its CurvePara, with no conversion. The count test always holds here, because empty
            // lists returned above.
            if (subSimuCurveCount > 0 && simuCurveSelectMethod == eSimuCurveSelectMethod.切割线优先)//过滤线
            {
                if (curveExpressQH.IsCrossDesign(simularPoint, crossPoint)) { return originValue; }
                for (int i = 0; i < subSimuCurveCount; i++)
                {
                    if (subSimuCuveList[i].CurveExpressQH == null) { continue; }
                    FeatPoint joinPoint = null;
                    if (subSimuCuveList[i].CurveExpressQH.IsCrossDesign(simularPoint, crossPoint, out joinPoint))
                    {
                        return subSimuCuveList[i].CurvePara;
                    }
                }
            }
            // The max-curve conversion is tried next, and a result of at least 99.5% of the max
            // value is kept. Example: a max of 2900 gives a threshold of 2885.5, so 2890 is
            // returned and 2800 goes on to the reference curves. Negative failure codes always go
            // on.
            double originSimuValue = GetSimuValue(curveExpressQH, simularPoint, originValue);
            if (originSimuValue >= originValue * 0.995)
            {
                return originSimuValue;
            }
            // Each reference curve is converted from its own value with a 1.2 extension. A result
            // within 0.5 of that curve's value means the point lies on it, and the converted value
            // is returned.
            for (int i = 0; i < subSimuCurveCount; i++)
            {
                if (subSimuCuveList[i].CurveExpressQH == null) { continue; }
                double testValue = GetSimuValue(subSimuCuveList[i].CurveExpressQH, simularPoint, subSimuCuveList[i].CurvePara, 1.2);
                if (Math.Abs(testValue - subSimuCuveList[i].CurvePara) < 0.5)
                {
                    return testValue;
                }
                else if (testValue > subSimuCuveList[i].CurvePara)
                {
                    // A result above the curve's value puts the point between this curve and the
                    // next larger one, which is the max curve when i is 0. simuJudgeMethod then
                    // picks one of three rules: interpolate, convert from the larger curve, or use
                    // the nearest-curve rule. The nearest-curve rule may switch the caller's
                    // variable to 插值计算 through the ref.
                    if (i == 0)
                    {
                        if (simuJudgeMethod == eSimuJudgeMethod.插值计算)
                        {
                            return GetSimuValue插值法(curveExpressQH, originValue,
                                subSimuCuveList[0].CurveExpressQH, subSimuCuveList[0].CurvePara, simularPoint);
                        }
                        else if (simuJudgeMethod == eSimuJudgeMethod.大往小变换)
                        {
                            return GetSimuValue(curveExpressQH, simularPoint, originValue);
                        }
                        else
                        {
                            return GetSimuValue谁近用谁法(curveExpressQH, originValue,
                                subSimuCuveList[0].CurveExpressQH, subSimuCuveList[0].CurvePara
                                , simularPoint, ref simuJudgeMethod);
                        }
                    }
                    else
                    {
                        // Same three choices, with entry i-1 in place of the max curve.
                        if (simuJudgeMethod == eSimuJudgeMethod.插值计算)
                        {
                            return GetSimuValue插值法(subSimuCuveList[i - 1].CurveExpressQH, subSimuCuveList[i - 1].CurvePara,
                                subSimuCuveList[i].CurveExpressQH, subSimuCuveList[i].CurvePara, simularPoint);
                        }
                        else if (simuJudgeMethod == eSimuJudgeMethod.大往小变换)
                        {
                            return GetSimuValue(subSimuCuveList[i - 1].CurveExpressQH, simularPoint, subSimuCuveList[i - 1].CurvePara);
                        }
                        else
                        {
                            return GetSimuValue谁近用谁法(subSimuCuveList[i - 1].CurveExpressQH, subSimuCuveList[i - 1].CurvePara,
                                subSimuCuveList[i].CurveExpressQH, subSimuCuveList[i].CurvePara
                                , simularPoint, ref simuJudgeMethod);
                        }
                    }
                }
            }
            // Reached when every converted result fell below its curve's value, so the point lies
            // below the smallest reference curve. The last entry converts it without extension. A
            // null last curve yields -3.
            return GetSimuValue(subSimuCuveList[subSimuCurveCount - 1].CurveExpressQH, simularPoint,
                subSimuCuveList[subSimuCurveCount - 1].CurvePara, 1);//按最小切割曲线返回值
        }
        /// <summary>
        /// 获取转换后的性能值(高级方法：根据过滤和切割点进行调速)
        /// </summary>
        /// <param name="curveExpressQH">曲线地址</param>
        /// <param name="simularPoint">要寻找的工况点</param>
        /// <param name="crossPoint">过滤切割点</param>
        /// <param name="originValue">原分析值</param>
        /// <returns></returns>
        public double GetSimuValue只能切割线(CurveExpress curveExpressQH, FeatPoint simularPoint,
            CrossPoint CrossPoint, double originValue, SubSimuCurveParaGrpList subSimuCuveList, eSimuCurveMissSelMethod missCurveSelMethod)
        {
            // Same empty-list fallback and failure codes as the advanced overload. The tests below
            // compare squared distances from the origin instead of converted values.
            if (subSimuCuveList == null || subSimuCuveList.Count() == 0)
            {
                return GetSimuValue(curveExpressQH, simularPoint, originValue);
            }
            if (curveExpressQH == null) { return -3; }
            if (simularPoint.X < 0.1 || simularPoint.Y < 0.1) { return -2; }
            if (simularPoint.X > curveExpressQH.RangeMax * 1.5) { return -4; }
            // len is the duty point's squared distance from the origin. Comparing it with the
            // squared distance of each curve's intersection on the same path tells whether the
            // point is inside or outside that curve. Example: point (60, 80) gives 10000 and an
            // intersection at (66, 88) gives 12100, so the point is inside.
            double len = simularPoint.X * simularPoint.X + simularPoint.Y * simularPoint.Y;
            // This uses the two-argument GetSectPoint. A curve with no intersection gives the zero
            // point and a squared length of 0, which any duty point exceeds, so the max value is
            // returned.
            FeatPoint sectPoint = GetSectPoint(curveExpressQH, simularPoint);
            double maxLen = sectPoint.X * sectPoint.X + sectPoint.Y * sectPoint.Y;
            // The 0.999999 factor absorbs rounding, so a point lying on the max curve keeps the
            // max value.
            if (len >= maxLen * 0.999999)
            {
                return originValue;
            }
            // curveLen holds the squared length of the previous non-null curve, starting with the
            // max curve. Null entries leave it unchanged.
            double curveLen = maxLen;
            int subSimuCurveCount = subSimuCuveList.Count;
            for (int i = 0; i < subSimuCurveCount; i++)
            {
                if (subSimuCuveList[i].CurveExpressQH == null) { continue; }
                FeatPoint sectPoint2 = GetSectPoint(subSimuCuveList[i].CurveExpressQH, simularPoint);
                double maxLen2 = sectPoint2.X * sectPoint2.X + sectPoint2.Y * sectPoint2.Y;
                // A match within 1e-6 means the point lies on this reference curve, and its value
                // is returned unconverted.
                if (Math.Abs(maxLen2 - len) < 0.000001) { return subSimuCuveList[i].CurvePara; }
                // The point is outside this curve, so it lies between this curve and the previous
                // one. The first entry pairs with the max curve.
                if (len > maxLen2)
                {
                    if (i == 0)
                    {
                        // With a design cross point, IsCrossDesign decides first. If only the
                        // smaller curve accepts the point, the smaller value is returned; if only
                        // the larger one does, the max value is returned. If both or neither
                        // accept it, the missing-curve rule below decides.
                        if (CrossPoint != null)
                        {
                            bool crosiDesign2 = subSimuCuveList[i].CurveExpressQH.IsCrossDesign(simularPoint, CrossPoint);
                            bool crosiDesign1 = curveExpressQH.IsCrossDesign(simularPoint, CrossPoint);
                            if (crosiDesign2 && !crosiDesign1)
                            {
                                return subSimuCuveList[i].CurvePara;
                            }
                            else if (!crosiDesign2)
                            {
                                if (crosiDesign1) return originValue;
                            }
                        }
                        // 就近选择 returns the value of the bounding curve whose squared length is
                        // closer to len; other methods return the larger value. Example: len 100,
                        // max 110, this curve 81. Since 19 exceeds 10, the max value is returned.
                        if (missCurveSelMethod == eSimuCurveMissSelMethod.就近选择)
                        {
                            if (Math.Abs(len - maxLen2) > Math.Abs(len - maxLen))
                            {
                                return originValue;
                            }
                            return subSimuCuveList[i].CurvePara;
                        }
                        else
                        {
                            return originValue;
                        }
                    }
                    else
                    {
                        // Same rules with the previous entry as the larger curve. Its QH is
                        // null-checked here because skipped entries may precede this one.
                        if (CrossPoint != null)
                        {
                            bool crosiDesign2 = subSimuCuveList[i].CurveExpressQH.IsCrossDesign(simularPoint, CrossPoint);
                            bool crosiDesign1 = subSimuCuveList[i - 1].CurveExpressQH != null && subSimuCuveList[i - 1].CurveExpressQH.IsCrossDesign(simularPoint, CrossPoint);
                            if (crosiDesign2 && !crosiDesign1)
                            {
                                return subSimuCuveList[i].CurvePara;
                            }
                            else if (!crosiDesign2)
                            {
                                if (crosiDesign1) return subSimuCuveList[i - 1].CurvePara;
                            }
                        }
                        // On the first pass curveLen equals maxLen, so this is the same nearest
                        // test, made against the previous non-null curve.
                        if (missCurveSelMethod == eSimuCurveMissSelMethod.就近选择)
                        {
                            if (Math.Abs(len - maxLen2) > Math.Abs(len - curveLen))
                            {
                                return subSimuCuveList[i - 1].CurvePara;
                            }
                            return subSimuCuveList[i].CurvePara;
                        }
                        else
                        {
                            return subSimuCuveList[i - 1].CurvePara;
                        }
                    }
                }
                // Only a point still inside this curve gets here, so the next entry is compared
                // against this one.
                curveLen = maxLen2;
            }
            // The point is inside every reference curve, so the smallest curve's value is returned
            // unconverted.
            return subSimuCuveList[subSimuCurveCount - 1].CurvePara;//按最小切割曲线返回值
        }
        /// <summary>
        /// 获取变换后的曲线,返回布尔值=true则是新生成了曲线;否则没有新生成曲线,或者是在原始曲线上进行了转换
        /// </summary>
        /// <param name="originCurveQH">原曲线QH</param>
        /// <param name="originCurveQE">原曲线QE</param>
        /// <param name="originCurveQP">原曲线QP</param>
        /// <param name="maxValue">原转速或刀直径</param>
        /// <param name="changeValue">变换后的转速或刀直径</param>
        /// <param name="minValue">最小转速或刀直径</param>
        /// <param name="simularCurveQH">转换后的QH曲线</param>
        /// <param name="simularCurveQE">转换后的QE曲线</param>
        /// <param name="simularCurveQP">转换后的QP曲线</param>
        /// <returns>是否调整了曲线模型</returns>
        public bool GetSimularCurve(List<FeatPoint> originCurveQH, List<FeatPoint> originCurveQE, List<FeatPoint> originCurveQP, List<FeatPoint> originCurveNPSH, List<FeatPoint> originCurveNPSHmin,
            double maxValue, double changeValue, double minValue, eSimuCalcPowerMethod PowerSimuCalcMethod, eSimuCalcEtaMethod EtaSimuCalcMethod, eSimuCalcNpshMethod NpshSimuCalcMethod,
            ref List<FeatPoint> simularCurveQH, ref List<FeatPoint> simularCurveQE, ref List<FeatPoint> simularCurveQP, ref List<FeatPoint> simularCurveNPSH)
        {
            // The flag is false only when the source lists themselves are handed back.
            bool isNewCurve = true;
            //最大值,就修改为引用
            if (Math.Abs(changeValue - maxValue) < 1)
            {
                isNewCurve = false;
                simularCurveQH = originCurveQH;
                simularCurveQE = originCurveQE;
                simularCurveQP = originCurveQP;
                simularCurveNPSH = originCurveNPSH;
            }
            else
            {
                isNewCurve = true;
                // QH and QE are scaled point by point. QP is rebuilt from the scaled QH and QE,
                // not scaled, so power follows the new head and efficiency.
                simularCurveQH = GetSimuPointQH(originCurveQH, maxValue, changeValue); //计算QH曲线
                simularCurveQE = GetSimuPointQE(originCurveQE, maxValue, changeValue);               //计算QE曲线
                simularCurveQP = MelvetiaFeatCurveHelper.CalculateP(simularCurveQH, simularCurveQE);   //计算QP曲线
                // When efficiency starts below flow 1, the first power point is replaced by the
                // original first power value scaled with GetP, placed at flow 0. The original
                // power list must be non-empty for First to succeed.
                if (simularCurveQE.First().X < 1)
                {
                    simularCurveQP[0] = new FeatPoint() { X = 0, Y = GetP(originCurveQP.First().Y, maxValue, changeValue) };
                }
                // The NPSH calculator receives the method, the three values, the scaled QH's last
                // flow and the GetIndexQ exponent. It then takes both the NPSH list and the
                // minimum-NPSH list.
                SimuNpshCalcer SimuNpshCalcer = new SimuNpshCalcer(NpshSimuCalcMethod, maxValue, changeValue, minValue, simularCurveQH.Last().X, GetIndexQ());
                simularCurveNPSH = SimuNpshCalcer.GetSimuParas(originCurveNPSH, originCurveNPSHmin);
            }
            return isNewCurve;
        }
        /// <summary>
        /// 获取变换后的曲线,返回估算的曲线组,所有曲线都有
        /// </summary>
        /// <param name="originCurveQH">原曲线QH</param>
        /// <param name="originCurveQE">原曲线QE</param>
        /// <param name="originCurveQP">原曲线QP</param>
        /// <param name="maxValue">原转速或刀直径</param>
        /// <param name="changeValue">变换后的转速或刀直径</param>
        /// <param name="minValue">最小转速或刀直径</param>
        /// <returns>是否调整了曲线模型</returns>
        public MelvetiaCurveGroupExpress GetSimularCurve(MelvetiaCurveGroupExpress maxCurveGroup, double maxValue, double changeValue, double minValue, eSimuCalcPowerMethod PowerSimuCalcMethod, eSimuCalcEtaMethod EtaSimuCalcMethod, eSimuCalcNpshMethod NpshSimuCalcMethod)
        {
            if (maxCurveGroup == null) return null;
            // Returns null for a missing group or for a target of 1 or less.
            if (changeValue <= 1) return null;
            //最大值,就修改为引用
            if (Math.Abs(changeValue - maxValue) < 2)
            {
                MelvetiaCurveGroupExpress simulargpCurves_return = new MelvetiaCurveGroupExpress(maxCurveGroup);
                simulargpCurves_return.Name = "MAX";
                return simulargpCurves_return;
            }
            //创建返回值,
            MelvetiaCurveGroupExpress simulargpCurves = new MelvetiaCurveGroupExpress();
            //1:计算QH曲线
            simulargpCurves.CurveExpressQH = GetSimuPointQH(maxCurveGroup.CurveExpressQH, maxValue, changeValue, 12);
            //2:计算QE曲线
            double changeValue远小于最大值 = maxValue * 1.02;
            // QH is scaled from 12 samples first. If the target is more than 2% above the max
            // value (above 2958 for a max of 2900), QP is scaled and QE is derived from head and
            // power at water density. Otherwise the order is reversed: QE is scaled and QP is
            // derived.
            if (changeValue > changeValue远小于最大值)
            {
                simulargpCurves.CurveExpressQP = GetSimuPointQP(maxCurveGroup.CurveExpressQP, maxValue, changeValue, 12);
                simulargpCurves.CurveExpressQE = MelvetiaFeatCurveHelper.CalculateE(maxCurveGroup.CurveExpressQE.CurveFitType, simulargpCurves.CurveExpressQH, simulargpCurves.CurveExpressQP, ConstantParas.WaterDensity);
            }
            else
            {
                simulargpCurves.CurveExpressQE = GetSimuPointQE(maxCurveGroup.CurveExpressQE, maxValue, changeValue, 12);
                //3:计算P曲线
                CurveExpress mpCurveExpress = MelvetiaFeatCurveHelper.CalculateP(simulargpCurves.CurveExpressQH, simulargpCurves.CurveExpressQE);
                // The derived power curve is resampled at 15 points so its zero-flow point can be
                // replaced. If sampling fails, the group is returned early with no QP and no NPSH.
                List<FeatPoint> PQpoints = CurveExpressConver.ToPoints(mpCurveExpress, 15);
                if (PQpoints == null) { return simulargpCurves; }
                // The refit uses the max group's QP fit type when a QP exists, and its QH fit type
                // otherwise.
                eCurveFitType qhCurveFitType = maxCurveGroup.CurveExpressQH.CurveFitType;
                if (maxCurveGroup.CurveExpressQP != null)
                {
                    qhCurveFitType = maxCurveGroup.CurveExpressQP.CurveFitType;
                }
                //取原始曲线的0点
                if (simulargpCurves.CurveExpressQE.RangeMin < 0.5 && qhCurveFitType != eCurveFitType.ThroughPoint && maxCurveGroup.CurveExpressQP != null)
                {
                    // This replacement needs scaled efficiency starting below 0.5, a fit type
                    // other than through-point, and an original QP. The first power point then
                    // becomes the original QP's Index0 scaled by GetP, at flow 0.
                    PQpoints[0] = new FeatPoint() { X = 0, Y = GetP(maxCurveGroup.CurveExpressQP.Index0, maxValue, changeValue) };
                }
                simulargpCurves.CurveExpressQP = CurveExpressConver.ToParameter(PQpoints, qhCurveFitType);
            }
            //4:计算其他曲线：NPSH等
            SimuNpshCalcer SimuNpshCalcer = new SimuNpshCalcer(NpshSimuCalcMethod, maxValue, changeValue, minValue, simulargpCurves.CurveExpressQH.RangeMax, GetIndexQ());
            // The calculator fills the new group's NPSH curves through the ref parameter.
            // AlignMaxFlowByQH runs last, after every curve has been set.
            SimuNpshCalcer.GetSimuParas(maxCurveGroup, ref simulargpCurves);
            simulargpCurves.AlignMaxFlowByQH();
            return simulargpCurves;
        }

        /// <summary>
        /// 获取变换后的曲线,返回估算的曲线组,所有曲线都有
        /// </summary>
        /// <param name="maxCurveGroup">原曲线(一般是最大叶轮)</param>
        /// <param name="maxValue">原转速或刀直径</param>
        /// <param name="changeValue">变换后的转速或刀直径</param>
        /// <param name="minValue">最小转速或刀直径</param>
        /// <param name="subSimuCuveList">切割参考曲线</param>
        /// <param name="simuJudgeMethod">变换后同时存在多条曲线时的判断方法</param>
        /// <returns></returns>
        public MelvetiaCurveGroupExpress GetSimularCurve(MelvetiaCurveGroupExpress maxCurveGroup, double maxValue,
            double changeValue, double minValue, List<SubSimuCurveParaGrp> subSimuCuveList, eSimuJudgeMethod simuJudgeMethod, eSimuCalcPowerMethod PowerSimuCalcMethod, eSimuCalcEtaMethod EtaSimuCalcMethod, eSimuCalcNpshMethod NpshSimuCalcMethod)
        {
            // Passes null for the equal-efficiency curves and discards the defining points.
            // Efficiency therefore comes from scaling or from head and power.
            List<FeatPoint> definePoints_qh = null;
            List<FeatPoint> definePoints_qe = null;
            List<FeatPoint> definePoints_qp = null;
            return GetSimularCurve(maxCurveGroup, maxValue, changeValue, minValue, subSimuCuveList, null, simuJudgeMethod, PowerSimuCalcMethod, EtaSimuCalcMethod, NpshSimuCalcMethod, out definePoints_qh, out definePoints_qe, out definePoints_qp);
        }
        /// <summary>
        /// 获取变换后的曲线,返回估算的曲线组,所有曲线都有
        /// </summary>
        /// <param name="maxCurveGroup">原曲线(一般是最大叶轮)</param>
        /// <param name="maxValue">原转速或刀直径</param>
        /// <param name="changeValue">变换后的转速或刀直径</param>
        /// <param name="minValue">最小转速或刀直径</param>
        /// <param name="subSimuCuveList">切割参考曲线</param>
        /// <param name="simuJudgeMethod">变换后同时存在多条曲线时的判断方法</param>
        /// <returns></returns>
        public MelvetiaCurveGroupExpress GetSimularCurve(MelvetiaCurveGroupExpress maxCurveGroup, double maxValue,
            double changeValue, double minValue, List<SubSimuCurveParaGrp> subSimuCuveList, CombineCurveList equalParaCurvesE, eSimuJudgeMethod simuJudgeMethod, eSimuCalcPowerMethod PowerSimuCalcMethod, eSimuCalcEtaMethod EtaSimuCalcMethod, eSimuCalcNpshMethod NpshSimuCalcMethod)
        {
            // Same as the main overload, with the defining points discarded.
            List<FeatPoint> definePoints_qh = null;
            List<FeatPoint> definePoints_qe = null;
            List<FeatPoint> definePoints_qp = null;
            return GetSimularCurve(maxCurveGroup, maxValue, changeValue, minValue, subSimuCuveList, equalParaCurvesE, simuJudgeMethod, PowerSimuCalcMethod, EtaSimuCalcMethod, NpshSimuCalcMethod, out definePoints_qh, out definePoints_qe, out definePoints_qp);
        }
        public void SetCurveParasIgnoreValue(double v)
        {
            // Sets the tolerance the main overload uses to match a target to an existing curve. A
            // larger value makes more targets copy a curve instead of being interpolated. The
            // value persists on the instance for later calls.
            ignore_between_curve_para = v;
        }
        /// <summary>
        /// 获取变换后的曲线,返回估算的曲线组,所有曲线都有
        /// </summary>
        /// <param name="maxCurveGroup">原曲线(一般是最大叶轮)</param>
        /// <param name="maxValue">原转速或刀直径</param>
        /// <param name="changeValue">变换后的转速或刀直径</param>
        /// <param name="minValue">最小转速或刀直径</param>
        /// <param name="subSimuCuveList">切割参考曲线</param>
        /// <param name="simuJudgeMethod">变换后同时存在多条曲线时的判断方法</param>
        /// <returns></returns>
        public MelvetiaCurveGroupExpress GetSimularCurve(MelvetiaCurveGroupExpress maxCurveGroup, double maxValue,
            double changeValue, double minValue, List<SubSimuCurveParaGrp> subSimuCuveList, CombineCurveList equalParaCurvesE, eSimuJudgeMethod simuJudgeMethod, eSimuCalcPowerMethod PowerSimuCalcMethod, eSimuCalcEtaMethod EtaSimuCalcMethod, eSimuCalcNpshMethod NpshSimuCalcMethod,
            out List<FeatPoint> definePoints_qh, out List<FeatPoint> definePoints_qe, out List<FeatPoint> definePoints_qp)
        {
            // The out lists are cleared first, so every early return leaves them null. Only the
            // interpolation paths fill them.
            definePoints_qh = null;
            definePoints_qe = null;
            definePoints_qp = null;
            if (maxCurveGroup == null) { return null; }
            if (maxValue <= 0) { return null; }
            // Falls back to plain scaling of the max group when there are no reference curves, or
            // when the target is above the max minus 1. Example: max 2900 and target 2899.5
            // exceeds 2899, so it is scaled directly.
            if (subSimuCuveList == null || subSimuCuveList.Count() < 1 || changeValue > maxValue - 1)
            {
                return GetSimularCurve(maxCurveGroup, maxValue, changeValue, minValue, PowerSimuCalcMethod, EtaSimuCalcMethod, NpshSimuCalcMethod);
            }
            MelvetiaCurveGroupExpress simulargpCurves_return = null;
            // Only gaps of at least 1 reach this point, so this copy applies only when the
            // tolerance has been raised to 1 or more. The copy is named "MAX" and aligned.
            if (Math.Abs(changeValue - maxValue) <= ignore_between_curve_para)
            {
                simulargpCurves_return = new MelvetiaCurveGroupExpress(maxCurveGroup);
                simulargpCurves_return.Name = "MAX";
                simulargpCurves_return.AlignMaxFlowByQH();
                return simulargpCurves_return;
            }
            else if (subSimuCuveList.Count() == 1)
            {
                // A single reference curve is not used for interpolation; the max group is scaled
                // instead.
                return GetSimularCurve(maxCurveGroup, maxValue, changeValue, minValue, PowerSimuCalcMethod, EtaSimuCalcMethod, NpshSimuCalcMethod);
            }
            // One NPSH calculator, built from the max group's QH range, serves every branch below.
            SimuNpshCalcer simuNpshCalcer = new SimuNpshCalcer(NpshSimuCalcMethod, maxValue, changeValue, minValue, maxCurveGroup.CurveExpressQH.RangeMax, GetIndexQ());
            simulargpCurves_return = new MelvetiaCurveGroupExpress();
            int subSimuCurveCount = subSimuCuveList.Count;
            // Entries are taken as ordered from the largest CurvePara, and entries with a null QH
            // are skipped.
            for (int i = 0; i < subSimuCurveCount; i++)
            {
                if (subSimuCuveList[i].CurveExpressQH != null)
                {
                    // A target within the tolerance of a reference value gets new curves built
                    // from that entry's QH, QP and QE. The name is the entry's PumpCode, or
                    // "COPYINDEX" plus its position.
                    if (Math.Abs(changeValue - subSimuCuveList[i].CurvePara) < ignore_between_curve_para)
                    {
                        simulargpCurves_return.CurveExpressQH = new CurveExpress(subSimuCuveList[i].CurveExpressQH);
                        simulargpCurves_return.CurveExpressQP = new CurveExpress(subSimuCuveList[i].CurveExpressQP);
                        simulargpCurves_return.CurveExpressQE = new CurveExpress(subSimuCuveList[i].CurveExpressQE);
                        if (!string.IsNullOrEmpty(subSimuCuveList[i].PumpCode))
                        {
                            simulargpCurves_return.Name = subSimuCuveList[i].PumpCode;
                        }
                        else
                        {
                            simulargpCurves_return.Name = "COPYINDEX" + i;
                        }
                        // NPSH still comes from the max group. For the last entry, if its value
                        // minus minValue rounds below 1 and a minimum-NPSH curve exists, NPSH
                        // becomes a clone of that curve. Example: 2000.3 against 2000 rounds to 0
                        // and qualifies; 2000.6 rounds to 1 and does not.
                        simuNpshCalcer.GetSimuParas(maxCurveGroup, ref simulargpCurves_return);
                        if (i == subSimuCurveCount - 1 && Math.Round(subSimuCuveList[i].CurvePara - minValue) < 1 && maxCurveGroup.CurveExpressNPSHmin != null)
                        {
                            simulargpCurves_return.CurveExpressNPSH = maxCurveGroup.CurveExpressNPSHmin.Clone();
                        }
                        simulargpCurves_return.AlignMaxFlowByQH();
                        return simulargpCurves_return;
                    }
                    else if (changeValue > subSimuCuveList[i].CurvePara)
                    {
                        // The target lies between the max curve and the first reference curve. QH
                        // and QP are interpolated between them under simuJudgeMethod, and their
                        // defining points go to the out lists.
                        if (i == 0)
                        {
                            //1:计算QH曲线
                            simulargpCurves_return.CurveExpressQH = GetSimuCurveQH(maxCurveGroup.CurveExpressQH, maxValue,
                                subSimuCuveList[i].CurveExpressQH, subSimuCuveList[i].CurvePara, changeValue, simuJudgeMethod, out definePoints_qh);
                            simulargpCurves_return.CurveExpressQP = GetSimuCurveQP(maxCurveGroup.CurveExpressQP, maxValue,
                                subSimuCuveList[i].CurveExpressQP, subSimuCuveList[i].CurvePara, changeValue, simuJudgeMethod, out definePoints_qp);

                            if (simulargpCurves_return.CurveExpressQP != null)
                            {
                                // QH and QP are both stretched to the larger of their end flows. A
                                // through-point curve that ends short gets one more point
                                // evaluated at that flow. For QH the point is added only when its
                                // head is below the current last head, so head keeps falling.
                                double maxFlow = Math.Max(simulargpCurves_return.CurveExpressQH.RangeMax, simulargpCurves_return.CurveExpressQP.RangeMax);
                                if (simulargpCurves_return.CurveExpressQH.CurveFitType == eCurveFitType.ThroughPoint
                                    && simulargpCurves_return.CurveExpressQH.RangeMax < maxFlow)
                                {
                                    double y = FitCurveHelper.GetFitPointY(simulargpCurves_return.CurveExpressQH.DefinePoints, maxFlow);
                                    if (y < simulargpCurves_return.CurveExpressQH.DefinePoints.Last().Y)
                                    {
                                        simulargpCurves_return.CurveExpressQH.DefinePoints.Add(new FeatPoint(maxFlow, y));
                                    }
                                }
                                simulargpCurves_return.CurveExpressQH.RangeMax = maxFlow;

                                if (simulargpCurves_return.CurveExpressQP.CurveFitType == eCurveFitType.ThroughPoint
                                    && simulargpCurves_return.CurveExpressQP.RangeMax < maxFlow)
                                {
                                    double y = FitCurveHelper.GetFitPointY(simulargpCurves_return.CurveExpressQP.DefinePoints, maxFlow);
                                    simulargpCurves_return.CurveExpressQP.DefinePoints.Add(new FeatPoint(maxFlow, y));
                                }
                                simulargpCurves_return.CurveExpressQP.RangeMax = maxFlow;
                            }
                            // With more than four equal-efficiency curves, 无 and 等效线优先_相似换算 read
                            // efficiency off those curves along the new QH.
                            if (equalParaCurvesE != null && equalParaCurvesE.Count > 4)
                            {
                                if (EtaSimuCalcMethod == eSimuCalcEtaMethod.无 || EtaSimuCalcMethod == eSimuCalcEtaMethod.等效线优先_相似换算)
                                {
                                    simulargpCurves_return.CurveExpressQE = EqualParaCurveEListHelper.CalcCurveQE4Middle(equalParaCurvesE, simulargpCurves_return.CurveExpressQH, simulargpCurves_return.CurveExpressQE, 0, out definePoints_qe);
                                    if (simulargpCurves_return.CurveExpressQE != null)
                                    {
                                        // If that efficiency curve ends before the shorter of QP
                                        // and QH, a point is appended at that curve's end flow,
                                        // with efficiency from PumpParaHelper.CalculateE. The
                                        // other curve supplies head or power by evaluation at that
                                        // flow. A first point below flow 1 gets efficiency 0, and
                                        // the curve is rebuilt from the points.
                                        var pxp = simulargpCurves_return.CurveExpressQP.GetLastPoint();
                                        var pxh = simulargpCurves_return.CurveExpressQH.GetLastPoint();
                                        var maxQqh = Math.Min(pxp.X, pxh.X);
                                        if (simulargpCurves_return.CurveExpressQE.GetLastPoint().X < maxQqh)
                                        {
                                            if (pxp.X < pxh.X)
                                            {
                                                double eqh = PumpParaHelper.CalculateE(maxQqh, FitCurveHelper.GetFitPointY(simulargpCurves_return.CurveExpressQH, maxQqh), pxp.Y);
                                                var pointss = FitCurveHelper.GetFitPoints(simulargpCurves_return.CurveExpressQE);
                                                if(pointss.First().X<1)
                                                {
                                                    pointss[0].Y = 0;
                                                }
                                                pointss.Add(new FeatPoint(pxp.X, eqh));
                                                simulargpCurves_return.CurveExpressQE = new CurveExpress(pointss);
                                            }
                                            else
                                            {
                                                double eqh = PumpParaHelper.CalculateE(maxQqh, pxh.Y, FitCurveHelper.GetFitPointY(simulargpCurves_return.CurveExpressQP, maxQqh));
                                                var pointss = FitCurveHelper.GetFitPoints(simulargpCurves_return.CurveExpressQE);
                                                if (pointss.First().X < 1)
                                                {
                                                    pointss[0].Y = 0;
                                                }
                                                pointss.Add(new FeatPoint(pxh.X, eqh));
                                                simulargpCurves_return.CurveExpressQE = new CurveExpress(pointss);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // With enough equal-efficiency curves but another method,
                                    // 用功率线计算 derives efficiency from head and power, and any other
                                    // method scales the max QE.
                                    if (EtaSimuCalcMethod == eSimuCalcEtaMethod.用功率线计算)
                                    {
                                        simulargpCurves_return.CurveExpressQE = MelvetiaFeatCurveHelper.CalculateE(maxCurveGroup.CurveExpressQE.CurveFitType, simulargpCurves_return.CurveExpressQH, simulargpCurves_return.CurveExpressQP, ConstantParas.WaterDensity);
                                    }
                                    else
                                    {
                                        simulargpCurves_return.CurveExpressQE = GetSimuPointQE(maxCurveGroup.CurveExpressQE, maxValue, changeValue, 12);
                                    }
                                }
                            }
                            else
                            {
                                // Without equal-efficiency curves, 无 and 用功率线计算 derive efficiency
                                // from head and power, and other methods scale the max QE.
                                if (EtaSimuCalcMethod == eSimuCalcEtaMethod.无 || EtaSimuCalcMethod == eSimuCalcEtaMethod.用功率线计算)
                                {
                                    simulargpCurves_return.CurveExpressQE = MelvetiaFeatCurveHelper.CalculateE(maxCurveGroup.CurveExpressQE.CurveFitType, simulargpCurves_return.CurveExpressQH, simulargpCurves_return.CurveExpressQP, ConstantParas.WaterDensity);
                                }
                                else
                                {
                                    simulargpCurves_return.CurveExpressQE = GetSimuPointQE(maxCurveGroup.CurveExpressQE, maxValue, changeValue, 12);
                                }
                            }
                            // Any path that left QE null falls back to scaling the max QE from 12
                            // samples.
                            if (simulargpCurves_return.CurveExpressQE == null)
                            {
                                simulargpCurves_return.CurveExpressQE = GetSimuPointQE(maxCurveGroup.CurveExpressQE, maxValue, changeValue, 12);
                            }

                            // QE's range end is first set from QP and then overwritten from QH
                            // when QH exists, so QH's end flow wins.
                            if (simulargpCurves_return.CurveExpressQP != null && simulargpCurves_return.CurveExpressQE != null)
                                simulargpCurves_return.CurveExpressQE.RangeMax = simulargpCurves_return.CurveExpressQP.RangeMax;
                            if (simulargpCurves_return.CurveExpressQH != null && simulargpCurves_return.CurveExpressQE != null)
                                simulargpCurves_return.CurveExpressQE.RangeMax = simulargpCurves_return.CurveExpressQH.RangeMax;

                            // The name records the nearer bounding value. Example: max 2900, first
                            // reference 2600, target 2800. The reference is 200 away and the max
                            // is 100 away, so the name is "SIMUMAX".
                            if (Math.Abs(changeValue - subSimuCuveList[i].CurvePara) > Math.Abs(changeValue - maxValue))
                            {
                                simulargpCurves_return.Name = "SIMUMAX";
                            }
                            else
                            {
                                simulargpCurves_return.Name = "SIMUINDEX0";
                            }
                            //计算其他曲线：NPSH等
                            simuNpshCalcer.GetSimuParas(maxCurveGroup, ref simulargpCurves_return);
                           
                            //最后校正
                            simulargpCurves_return.AlignMaxFlowByQH();
                            return simulargpCurves_return;
                        }

                        //1:计算QH曲线
                        simulargpCurves_return.CurveExpressQH = GetSimuCurveQH(subSimuCuveList[i - 1].CurveExpressQH, subSimuCuveList[i - 1].CurvePara,
                            subSimuCuveList[i].CurveExpressQH, subSimuCuveList[i].CurvePara, changeValue, simuJudgeMethod, out definePoints_qh);
                        // Between two reference curves, the previous entry takes the max curve's
                        // role and the steps follow the first gap. The differences are that the
                        // extra QH point skips the falling-head check, QP's range is not widened,
                        // and scaled efficiency starts from the previous entry.
                        simulargpCurves_return.CurveExpressQP = GetSimuCurveQP(subSimuCuveList[i - 1].CurveExpressQP, subSimuCuveList[i - 1].CurvePara,
                            subSimuCuveList[i].CurveExpressQP, subSimuCuveList[i].CurvePara, changeValue, simuJudgeMethod, out definePoints_qp);

                        if (simulargpCurves_return.CurveExpressQP != null)
                        {
                            // Only QH's range end is widened here.
                            double maxFlow = Math.Max(simulargpCurves_return.CurveExpressQH.RangeMax, simulargpCurves_return.CurveExpressQP.RangeMax);
                            if (simulargpCurves_return.CurveExpressQH.CurveFitType == eCurveFitType.ThroughPoint
                                && simulargpCurves_return.CurveExpressQH.RangeMax < maxFlow)
                            {
                                double y = FitCurveHelper.GetFitPointY(simulargpCurves_return.CurveExpressQH.DefinePoints, maxFlow);
                                simulargpCurves_return.CurveExpressQH.DefinePoints.Add(new FeatPoint(maxFlow, y));
                            }
                            simulargpCurves_return.CurveExpressQH.RangeMax = maxFlow;

                            if (simulargpCurves_return.CurveExpressQP.CurveFitType == eCurveFitType.ThroughPoint
                                && simulargpCurves_return.CurveExpressQP.RangeMax < maxFlow)
                            {
                                double y = FitCurveHelper.GetFitPointY(simulargpCurves_return.CurveExpressQP.DefinePoints, maxFlow);
                                simulargpCurves_return.CurveExpressQP.DefinePoints.Add(new FeatPoint(maxFlow, y));
                            }
                        }
                        // Efficiency follows the same method rules as the first gap.
                        if (equalParaCurvesE != null && equalParaCurvesE.Count > 4)
                        {
                            if (EtaSimuCalcMethod == eSimuCalcEtaMethod.无 || EtaSimuCalcMethod == eSimuCalcEtaMethod.等效线优先_相似换算)
                            {
                                simulargpCurves_return.CurveExpressQE =
                                    EqualParaCurveEListHelper.CalcCurveQE4Middle(equalParaCurvesE, simulargpCurves_return.CurveExpressQH,
                                        simulargpCurves_return.CurveExpressQE, 0, out definePoints_qe);
                                if (simulargpCurves_return.CurveExpressQE != null)
                                {
                                    var pxp = simulargpCurves_return.CurveExpressQP.GetLastPoint();
                                    var pxh = simulargpCurves_return.CurveExpressQH.GetLastPoint();
                                    var maxQqh = Math.Min(pxp.X, pxh.X);
                                    if (simulargpCurves_return.CurveExpressQE.GetLastPoint().X < maxQqh)
                                    {
                                        if (pxp.X < pxh.X)
                                        {
                                            double eqh = PumpParaHelper.CalculateE(maxQqh, FitCurveHelper.GetFitPointY(simulargpCurves_return.CurveExpressQH, maxQqh), pxp.Y);
                                            var pointss = FitCurveHelper.GetFitPoints(simulargpCurves_return.CurveExpressQE);
                                            if (pointss.First().X < 1)
                                            {
                                                pointss[0].Y = 0;
                                            }
                                            pointss.Add(new FeatPoint(pxp.X, eqh));
                                            simulargpCurves_return.CurveExpressQE = new CurveExpress(pointss);
                                        }
                                        else
                                        {
                                            double eqh = PumpParaHelper.CalculateE(maxQqh, pxh.Y, FitCurveHelper.GetFitPointY(simulargpCurves_return.CurveExpressQP, maxQqh));
                                            var pointss = FitCurveHelper.GetFitPoints(simulargpCurves_return.CurveExpressQE);
                                            if (pointss.First().X < 1)
                                            {
                                                pointss[0].Y = 0;
                                            }
                                            pointss.Add(new FeatPoint(pxh.X, eqh));
                                            simulargpCurves_return.CurveExpressQE = new CurveExpress(pointss);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (EtaSimuCalcMethod == eSimuCalcEtaMethod.用功率线计算)
                                {
                                    simulargpCurves_return.CurveExpressQE =
                                    MelvetiaFeatCurveHelper.CalculateE(maxCurveGroup.CurveExpressQE.CurveFitType, simulargpCurves_return.CurveExpressQH,
                                        simulargpCurves_return.CurveExpressQP, ConstantParas.WaterDensity);
                                }
                                else
                                {
                                    // Scaling starts from the previous reference curve's QE and
                                    // value, not from the max group.
                                    simulargpCurves_return.CurveExpressQE =
                                        GetSimuPointQE(subSimuCuveList[i - 1].CurveExpressQE, subSimuCuveList[i - 1].CurvePara,
                                            changeValue, 12);
                                }
                            }
                        }
                        else
                        {
                            if (EtaSimuCalcMethod == eSimuCalcEtaMethod.无 || EtaSimuCalcMethod == eSimuCalcEtaMethod.用功率线计算)
                            {
                                simulargpCurves_return.CurveExpressQE =
                                    MelvetiaFeatCurveHelper.CalculateE(maxCurveGroup.CurveExpressQE.CurveFitType, simulargpCurves_return.CurveExpressQH,
                                        simulargpCurves_return.CurveExpressQP, ConstantParas.WaterDensity);
                            }
                            else
                            {
                                simulargpCurves_return.CurveExpressQE =
                                    GetSimuPointQE(subSimuCuveList[i - 1].CurveExpressQE, subSimuCuveList[i - 1].CurvePara,
                                        changeValue, 12);
                            }
                        }
                        // The null fallback also scales the previous entry's QE.
                        if (simulargpCurves_return.CurveExpressQE == null)
                        {
                            simulargpCurves_return.CurveExpressQE =
                                GetSimuPointQE(subSimuCuveList[i - 1].CurveExpressQE, subSimuCuveList[i - 1].CurvePara,
                                    changeValue, 12);
                        }

                        if (simulargpCurves_return.CurveExpressQP != null && simulargpCurves_return.CurveExpressQE != null)
                            simulargpCurves_return.CurveExpressQE.RangeMax = simulargpCurves_return.CurveExpressQP.RangeMax;
                        if (simulargpCurves_return.CurveExpressQH != null && simulargpCurves_return.CurveExpressQE != null)
                            simulargpCurves_return.CurveExpressQE.RangeMax = simulargpCurves_return.CurveExpressQH.RangeMax;

                        // The name is "SIMUINDEX" plus the index of the nearer bounding entry.
                        // Example: entries 2600 and 2400 with target 2550. The distances are 50
                        // against 150, so the index is i-1.
                        if (Math.Abs(changeValue - subSimuCuveList[i].CurvePara) >
                            Math.Abs(changeValue - subSimuCuveList[i - 1].CurvePara))
                        {
                            simulargpCurves_return.Name = "SIMUINDEX" + (i - 1);
                        }
                        else
                        {
                            simulargpCurves_return.Name = "SIMUINDEX" + i;
                        }

                        //计算其他曲线：NPSH等
                        simuNpshCalcer.GetSimuParas(maxCurveGroup, ref simulargpCurves_return);
                        //最后校正
                        simulargpCurves_return.AlignMaxFlowByQH();
                        return simulargpCurves_return;
                    }
                }
            }
            // The target is below every reference curve. The smallest entry is scaled down to the
            // target, and the name uses the entry count, one past the last index.
            simulargpCurves_return.Name = "SIMUINDEX" + subSimuCurveCount;
            //1:计算QH曲线
            simulargpCurves_return.CurveExpressQH = GetSimuPointQH(subSimuCuveList[subSimuCurveCount - 1].CurveExpressQH,
                subSimuCuveList[subSimuCurveCount - 1].CurvePara, changeValue);
            // A null scaled QH, for example from a null last entry, makes the whole result null.
            if (simulargpCurves_return.CurveExpressQH == null) { return null; }
            //2:计算QE曲线

            simulargpCurves_return.CurveExpressQE = GetSimuPointQE(subSimuCuveList[subSimuCurveCount - 1].CurveExpressQE,
                subSimuCuveList[subSimuCurveCount - 1].CurvePara, changeValue);
            // With 无 or 用功率线计算, QP is scaled and QE is rebuilt from head and power, replacing the
            // scaled QE. This call passes no density argument.
            if (EtaSimuCalcMethod == eSimuCalcEtaMethod.无 || EtaSimuCalcMethod == eSimuCalcEtaMethod.用功率线计算)
            {
                simulargpCurves_return.CurveExpressQP = GetSimuPointQP(subSimuCuveList[subSimuCurveCount - 1].CurveExpressQP,
                    subSimuCuveList[subSimuCurveCount - 1].CurvePara, changeValue);
                simulargpCurves_return.CurveExpressQE = MelvetiaFeatCurveHelper.CalculateE(maxCurveGroup.CurveExpressQE.CurveFitType, simulargpCurves_return.CurveExpressQH,
                    simulargpCurves_return.CurveExpressQP);
            }
            else
            {
                // Other methods keep the scaled QE and widen QH and QE to the larger end flow. QP
                // is then derived and resampled at 10 points. When efficiency starts below flow
                // 0.5, the zero-flow power is the smallest entry's QP Index0 scaled by GetP.
                if (simulargpCurves_return.CurveExpressQE != null)
                {
                    double maxFlow = Math.Max(simulargpCurves_return.CurveExpressQH.RangeMax, simulargpCurves_return.CurveExpressQE.RangeMax);
                    simulargpCurves_return.CurveExpressQH.RangeMax = maxFlow;
                    simulargpCurves_return.CurveExpressQE.RangeMax = maxFlow;
                }
                simulargpCurves_return.CurveExpressQP = MelvetiaFeatCurveHelper.CalculateP(simulargpCurves_return.CurveExpressQH, simulargpCurves_return.CurveExpressQE);
                if (simulargpCurves_return.CurveExpressQP != null)
                {
                    var pointsP = FitCurveHelper.GetFitPoints(simulargpCurves_return.CurveExpressQP, 10);
                    //取原始曲线的0点
                    if (simulargpCurves_return.CurveExpressQE.RangeMin < 0.5)
                    {
                        pointsP[0] = new FeatPoint() { X = 0, Y = GetP(subSimuCuveList[subSimuCurveCount - 1].CurveExpressQP.Index0, subSimuCuveList[subSimuCurveCount - 1].CurvePara, changeValue) };
                    }
                    simulargpCurves_return.CurveExpressQP = CurveExpressConver.ToParameter(pointsP);
                    // After the refit, QP's range end is tied to QE's.
                    simulargpCurves_return.CurveExpressQP.RangeMax = simulargpCurves_return.CurveExpressQE.RangeMax;
                }
            }
            //4:计算其他曲线：NPSH等
            simuNpshCalcer.GetSimuParas(maxCurveGroup, ref simulargpCurves_return);
            //最后校正
            simulargpCurves_return.AlignMaxFlowByQH();
            return simulargpCurves_return;
        }
        /// <summary>
        /// 获取调速曲线
        /// </summary>
        /// <param name="originCurves"></param>
        /// <param name="origin"></param>
        /// <param name="change"></param>
        /// <returns></returns>
        public ThroughParaCurve GetSimularCurve(ThroughParaCurve originCurves, double origin, double change)
        {
            // Returns null for null input, missing points, or a target under 5. Display tension,
            // the closed flag and CurvePara are copied unchanged; only the points are scaled
            // through GetQ and GetH.
            if (originCurves == null || originCurves.PointInfo == null) return null;
            if (change < 5) return null;
            return new ThroughParaCurve()
            {
                DispTension = originCurves.DispTension,
                IsClosed = originCurves.IsClosed,
                CurvePara = originCurves.CurvePara,
                PointInfo = new FeatPointList(GetSimuPointQH(originCurves.PointInfo, origin, change))
            };
        }
        /// <summary>
        /// 获取调速曲线
        /// </summary>
        /// <param name="originCurves"></param>
        /// <param name="origin"></param>
        /// <param name="change"></param>
        /// <returns></returns>
        public ThroughParaCurveList GetSimularCurve(List<ThroughParaCurve> originCurves, double origin, double change)
        {
            // Returns null for a null or empty list or a target under 5. Entries are converted one
            // by one, so an entry without points becomes a null element.
            if (originCurves == null || originCurves.Count == 0) return null;
            if (change < 5) return null;
            ThroughParaCurveList simulargpCurves = new ThroughParaCurveList();
            foreach (var curves in originCurves)
            {
                simulargpCurves.Add(GetSimularCurve(curves, origin, change));
            }
            return simulargpCurves;
        }
        /// <summary>
        /// 获取调速曲线
        /// </summary>
        /// <param name="originCurves"></param>
        /// <param name="origin"></param>
        /// <param name="change"></param>
        /// <returns></returns>
        public CombineCurveList GetSimularCurve(List<CombineCurve> originCurves, double origin, double change)
        {
            if (originCurves == null || originCurves.Count == 0) return null;
            if (change < 5) return null;
            CombineCurveList simulargpCurves = new CombineCurveList();
            foreach (var curves in originCurves)
            {
                // Each entry is cast to ThroughParaCurve, converted, and wrapped in a new
                // CombineCurve.
                simulargpCurves.Add(new CombineCurve(GetSimularCurve((ThroughParaCurve)curves, origin, change)));
            }
            return simulargpCurves;
        }

        /// <summary>
        /// 获取变换后的曲线,返回估算的曲线组(切割/等效拉杆)
        /// </summary>
        /// <param name="oriCurveGroup"></param>
        /// <param name="maxValue"></param>
        /// <param name="changeValue"></param>
        /// <returns></returns>
        public SubSimuCurveParaGrp GetSimularCurve(SubSimuCurveParaGrp oriCurveGroup, double maxValue, double changeValue)
        {
            // Returns null for a null group or a target of 1 or less.
            if (oriCurveGroup == null) return null;
            if (changeValue <= 1) return null;
            //最大值,就修改为引用
            if (Math.Abs(changeValue - maxValue) < 2)
            {
                // Within 2 the same instance is returned, so a converted list shares this group
                // with its source.
                return oriCurveGroup;
            }

            SubSimuCurveParaGrp simulargpCurves = new SubSimuCurveParaGrp();

            //1:计算切割和参数值
            simulargpCurves.CurvePara = oriCurveGroup.CurvePara;
            // Like CurvePara above, the code and part fields are carried over unchanged. Only the
            // curves are scaled, so the group still reports its original value.
            simulargpCurves.PumpCode = oriCurveGroup.PumpCode;
            simulargpCurves.PartN0 = oriCurveGroup.PartN0;
            //2:计算QH曲线
            simulargpCurves.CurveExpressQH = GetSimuPointQH(oriCurveGroup.CurveExpressQH, maxValue, changeValue, 12);
            //计算QE曲线
            simulargpCurves.CurveExpressQE =
                GetSimuPointQE(oriCurveGroup.CurveExpressQE, maxValue, changeValue, 12);
            //计算P曲线
            List<FeatPoint> mpPoints = CurveExpressConver.ToPoints(simulargpCurves.CurveExpressQH, 15);
            // QP is rebuilt from 15 samples each of the scaled QH and QE. If that yields null, the
            // group is returned with no QP.
            var mqPoints = CurveExpressConver.ToPoints(simulargpCurves.CurveExpressQE, 15);
            List<FeatPoint> PQpoints = MelvetiaFeatCurveHelper.CalculateP(mpPoints, mqPoints);
            if (PQpoints == null) { return simulargpCurves; }
            //取原始曲线的0点
            if (simulargpCurves.CurveExpressQE.RangeMin < 0.5)
            {
                // The zero-flow power is replaced as in the other group conversions, using the
                // original QP's Index0. The refit uses the default fit type.
                PQpoints[0] = new FeatPoint() { X = 0, Y = GetP(oriCurveGroup.CurveExpressQP.Index0, maxValue, changeValue) };
            }
            simulargpCurves.CurveExpressQP = CurveExpressConver.ToParameter(PQpoints);
            return simulargpCurves;
        }

        /// <summary>
        /// 获取调速曲线
        /// </summary>
        /// <param name="originCurves"></param>
        /// <param name="origin"></param>
        /// <param name="change"></param>
        /// <returns></returns>
        public SubSimuCurveParaGrpList GetSimularCurve(SubSimuCurveParaGrpList originCurves, double origin, double change)
        {
            // A target under 1 returns null; the through-curve lists use 5 instead. Each group is
            // converted on its own.
            if (originCurves == null || originCurves.Count == 0) return null;
            if (change < 1) return null;
            SubSimuCurveParaGrpList simulargpCurves = new SubSimuCurveParaGrpList();
            foreach (var curves in originCurves)
            {
                simulargpCurves.Add(GetSimularCurve(curves, origin, change));
            }
            return simulargpCurves;
        }
        /// <summary>
        /// 获取变换后的Q-H关键点
        /// </summary>
        /// <param name="PointsH"></param>
        /// <param name="origin"></param>
        /// <param name="change"></param>
        /// <returns></returns>
        public List<FeatPoint> GetSimuPointQH(List<FeatPoint> PointsQH, double origin, double change)
        {
            // Returns null for null or empty input or a target under 1.
            if (PointsQH == null || PointsQH.Count == 0) { return null; }
            if (change < 1) { return null; }
            // Within 0.1 the input list itself is returned. Example: origin 2900 and change
            // 2900.05.
            if (Math.Abs(origin - change) < 0.1) return PointsQH;
            List<FeatPoint> points_return = new List<FeatPoint>();
            foreach (var point in PointsQH)
            {
                points_return.Add(new FeatPoint(GetQ(point.X, origin, change), GetH(point.Y, origin, change)));
            }
            return points_return;
        }
        /// <summary>
        /// 获取变换后的Q-H关键点
        /// </summary>
        /// <param name="PointsH"></param>
        /// <param name="origin"></param>
        /// <param name="change"></param>
        /// <returns></returns>
        public FeatPointList GetSimuPointQH(FeatPointList PointsQH, double origin, double change)
        {
            // Same rules as the List overload, with FeatPointList in and out.
            if (PointsQH == null || PointsQH.Count == 0) { return null; }
            if (change < 1) { return null; }
            if (Math.Abs(origin - change) < 0.1) return PointsQH;
            FeatPointList points_return = new FeatPointList();
            foreach (var point in PointsQH)
            {
                points_return.Add(new FeatPoint(GetQ(point.X, origin, change), GetH(point.Y, origin, change)));
            }
            return points_return;
        }
        /// <summary>
        /// 获取变换后的Q-H曲线
        /// </summary>
        /// <param name="PointsH"></param>
        /// <param name="origin"></param>
        /// <param name="change"></param>
        /// <returns></returns>
        public CurveExpress GetSimuPointQH(CurveExpress curveMaxExpress, double curveMaxPara, double changeValue,
            eSimuCurveSelectMethod simuCurveSelectMethod, SubSimuCurveParaGrpList subSimuCuveList)
        {
            // With 包络法选型 the max curve is returned as it is.
            if (simuCurveSelectMethod == eSimuCurveSelectMethod.包络法选型) { return curveMaxExpress; }
            if (Math.Abs(curveMaxPara - changeValue) < 0.1) { return curveMaxExpress; }
            // With no reference curves, or a target above the max minus 2, the max curve is
            // scaled. Example: max 2900 and target 2899 exceeds 2898.
            if (subSimuCuveList == null || subSimuCuveList.Count() == 0 || changeValue > curveMaxPara - 2)
            {
                return GetSimuPointQH(curveMaxExpress, curveMaxPara, changeValue, 12);
            }
            bool isMissingCurve = false;
            // Under 必须切割线, the chosen existing curve is returned unscaled instead of being
            // converted.
            if (simuCurveSelectMethod == eSimuCurveSelectMethod.必须切割线)
            {
                isMissingCurve = true;
            }
            int subSimuCurveCount = subSimuCuveList.Count;
            for (int i = 0; i < subSimuCurveCount; i++)
            {
                if (subSimuCuveList[i].CurveExpressQH == null) { continue; }
                // Within 2 of a reference value, that reference curve instance is returned.
                if (Math.Abs(changeValue - subSimuCuveList[i].CurvePara) < 2)
                {
                    return subSimuCuveList[i].CurveExpressQH;
                }
                else if (changeValue > subSimuCuveList[i].CurvePara)
                {
                    if (i == 0)
                    {
                        // Between the max curve and the first reference curve, the nearer value's
                        // curve is used. Example: max 2900, reference 2600, target 2700. The
                        // reference is 100 away against 200, so the reference curve is scaled from
                        // 2600 to 2700.
                        if (Math.Abs(changeValue - subSimuCuveList[i].CurvePara) > Math.Abs(changeValue - curveMaxPara))
                        {
                            if (isMissingCurve)
                            {
                                return curveMaxExpress;
                            }
                            return GetSimuPointQH(curveMaxExpress, curveMaxPara,
                                changeValue, 12);
                        }
                        else
                        {
                            if (isMissingCurve)
                            {
                                return subSimuCuveList[i].CurveExpressQH;
                            }
                            return GetSimuPointQH(subSimuCuveList[i].CurveExpressQH, subSimuCuveList[i].CurvePara,
                                changeValue, 12);
                        }
                    }
                    else
                    {
                        // Between two reference curves, the nearer one is chosen the same way.
                        if (Math.Abs(changeValue - subSimuCuveList[i].CurvePara) >
                            Math.Abs(changeValue - subSimuCuveList[i - 1].CurvePara))
                        {
                            if (isMissingCurve)
                            {
                                return subSimuCuveList[i - 1].CurveExpressQH;
                            }
                            return GetSimuPointQH(subSimuCuveList[i - 1].CurveExpressQH, subSimuCuveList[i - 1].CurvePara,
                                changeValue, 12);
                        }
                        else
                        {
                            if (isMissingCurve)
                            {
                                return subSimuCuveList[i].CurveExpressQH;
                            }
                            return GetSimuPointQH(subSimuCuveList[i].CurveExpressQH, subSimuCuveList[i].CurvePara,
                                changeValue, 12);
                        }
                    }
                }
            }
            // Below every reference curve, the smallest is copied under 必须切割线 and scaled down
            // otherwise.
            if (isMissingCurve)
            {
                return new CurveExpress(subSimuCuveList[subSimuCurveCount - 1].CurveExpressQH);
            }
            return GetSimuPointQH(subSimuCuveList[subSimuCurveCount - 1].CurveExpressQH, subSimuCuveList[subSimuCurveCount - 1].CurvePara,
                changeValue, 12);
        }
        /// <summary>
        /// 获取变换后的Q-H曲线
        /// </summary>
        /// <param name="PointsH"></param>
        /// <param name="origin"></param>
        /// <param name="change"></param>
        /// <returns></returns>
        public CurveExpress GetSimuPointQH(CurveExpress OriginExpress, double origin, double change, int pointNum = 12)
        {
            if (OriginExpress == null) { return null; }
            if (change < 1) { return null; }
            // Within 0.1 the input instance is returned. Otherwise pointNum samples are scaled and
            // refitted with the original fit type.
            if (Math.Abs(origin - change) < 0.1) return OriginExpress;
            List<FeatPoint> points_return = new List<FeatPoint>();
            foreach (var point in CurveExpressConver.ToPoints(OriginExpress, pointNum))
            {
                points_return.Add(new FeatPoint(GetQ(point.X, origin, change), GetH(point.Y, origin, change)));
            }

            return CurveExpressConver.ToParameter(points_return, OriginExpress.CurveFitType);
        }
        /// <summary>
        /// 插值法获取扬程为0时的性能值
        /// </summary>
        /// <param name="curveMaxExpress">原转速或刀直径曲线</param>
        /// <param name="curveMaxPara">原转速或刀直径</param>
        /// <param name="curveMinExpress">最接近的切割曲线</param>
        /// <param name="curveMinPara">最接近的切割</param>
        /// <param name="simuPosi">目标工况点</param>
        /// <returns></returns>
        public double GetSimuValue插值法(CurveExpress curveMaxExpress, double curveMaxPara,
            CurveExpress curveMinExpress, double curveMinPara, FeatPoint simuPosi)
        {
            // Both curves are intersected along the path through simuPosi, with a 1.2 extension.
            // If the larger curve has no hit, its value is returned; the same follows for the
            // smaller curve.
            FeatPoint pntMax = GetSectPoint(curveMaxExpress, simuPosi, 1.2);
            if (pntMax == null || pntMax.IsZeroPt()) { return curveMaxPara; }
            FeatPoint pntMIN = GetSectPoint(curveMinExpress, simuPosi, 1.2);
            if (pntMIN == null || pntMIN.IsZeroPt()) { return curveMinPara; }
            {
                ParabolaCurveHelper_Z_4Chart parabolacurve = new ParabolaCurveHelper_Z_4Chart(simuPosi);
                double ratio = parabolacurve.CalcPointRatio(pntMax, pntMIN, simuPosi.X);//验证方法
                // The parabola helper's ratio blends the two values linearly. Example: 2900 and
                // 2600 with ratio 0.4 give 2900 + (2600 − 2900) × 0.4 = 2780.
                return curveMaxPara + (curveMinPara - curveMaxPara) * ratio;
            }
        }
        /// <summary>
        /// 谁近用谁法获取扬程为0时的性能值
        /// </summary>
        /// <param name="curveMaxExpress">原转速或刀直径曲线</param>
        /// <param name="curveMaxPara">原转速或刀直径</param>
        /// <param name="curveMinExpress">最接近的切割曲线</param>
        /// <param name="curveMinPara">最接近的切割</param>
        /// <param name="simuPosi">目标工况点</param>
        /// <returns></returns>
        public double GetSimuValue谁近用谁法(CurveExpress curveMaxExpress, double curveMaxPara,
            CurveExpress curveMinExpress, double curveMinPara, FeatPoint simuPosi, ref eSimuJudgeMethod simuJudgeMethod)
        {
            // Same intersection fallbacks as the interpolation method.
            FeatPoint pntMax = GetSectPoint(curveMaxExpress, simuPosi, 1.2);
            if (pntMax == null || pntMax.IsZeroPt()) { return curveMaxPara; }
            FeatPoint pntMIN = GetSectPoint(curveMinExpress, simuPosi, 1.2);
            if (pntMIN == null || pntMIN.IsZeroPt()) { return curveMinPara; }
            {
                ParabolaCurveHelper_Z_4Chart parabolacurve = new ParabolaCurveHelper_Z_4Chart(simuPosi);
                // As named, curveLen_MIN is the path length from the duty point to the larger
                // curve's hit, and curveLen_MAX is the length from the smaller curve's hit to the
                // point. Only their magnitudes are compared.
                double curveLen_MIN = parabolacurve.CalcCurveLengthByX(simuPosi.X, pntMax.X);
                double curveLen_MAX = parabolacurve.CalcCurveLengthByX(pntMIN.X, simuPosi.X);

                double curveMinSimuValue = 0;
                // A longer path to the larger curve means the smaller curve is nearer, so the
                // value is converted from it. It is kept if it lies closer to the smaller value.
                // Example: 2900 and 2600 with result 2650: 250 exceeds 50, so it is kept.
                if (Math.Abs(curveLen_MIN) > Math.Abs(curveLen_MAX))
                {
                    curveMinSimuValue = GetSimuValue(curveMinExpress, simuPosi, curveMinPara);
                    if (Math.Abs(curveMaxPara - curveMinSimuValue) > Math.Abs(curveMinSimuValue - curveMinPara))
                    {
                        return curveMinSimuValue;
                    }
                    else
                    {
                        // Otherwise the caller's simuJudgeMethod becomes 插值计算 through the ref, so
                        // later steps that read it also interpolate.
                        simuJudgeMethod = eSimuJudgeMethod.插值计算;
                        return GetSimuValue插值法(curveMaxExpress, curveMaxPara,
                            curveMinExpress, curveMinPara, simuPosi);
                    }
                }
                else
                {
                    // Here the larger curve is nearer. Its converted value is kept if closer to
                    // the larger value. Example: a result of 2850 is 50 from 2900 against 250 from
                    // 2600, so it is kept.
                    double curveMaxSimuValue = GetSimuValue(curveMaxExpress, simuPosi, curveMaxPara);
                    if (Math.Abs(curveMaxPara - curveMaxSimuValue) < Math.Abs(curveMaxSimuValue - curveMinPara))
                    {
                        return curveMaxSimuValue;
                    }
                    else
                    {
                        simuJudgeMethod = eSimuJudgeMethod.插值计算;
                        return GetSimuValue插值法(curveMaxExpress, curveMaxPara,
                            curveMinExpress, curveMinPara, simuPosi);
                    }
                }
            }
        }
        /// <summary>
        /// 获取变换后的Q-H曲线
        /// </summary>
        /// <param name="curveMaxExpress">原曲线</param>
        /// <param name="curveMaxPara">原参数</param>
        /// <param name="curveMinExpress">变换后的切割曲线</param>
        /// <param name="curveMinPara">变换后的切割参数</param>
        /// <param name="simuPara">变换后的参数</param>
        /// <returns></returns>
        public CurveExpress GetSimuCurveQH(CurveExpress curveMaxExpress, double curveMaxPara, CurveExpress curveMinExpress, double curveMinPara, double simuPara, eSimuJudgeMethod calcMethod)
        {
            //检查边界条件,最下切割曲线为0,就按变换曲线计算
            if (curveMinExpress == null || curveMinPara < 0.1)
            {
                // With no smaller curve, or a smaller value under 0.1, the larger curve is scaled.
                return GetSimuPointQH(curveMaxExpress, curveMaxPara, simuPara, 12);
            }
            //检查边界条件,输入值与原始值一致
            if (Math.Abs(simuPara - curveMaxPara) < 0.1)
            {
                // Values matching within 0.1 return new copies of the bounding curve, whereas the
                // out overload returns the instances themselves.
                return new CurveExpress(curveMaxExpress);
            }
            //检查边界条件,输入值与切割值一致
            if (Math.Abs(simuPara - curveMinPara) < 0.1)
            {
                return new CurveExpress(curveMinExpress);
            }
            // The discarded out list holds the interpolated defining points.
            return GetSimuCurveQH(curveMaxExpress, curveMaxPara, curveMinExpress, curveMinPara, simuPara, calcMethod, out List<FeatPoint> pointss);
        }
        /// <summary>
        /// 获取变换后的Q-H曲线
        /// </summary>
        /// <param name="curveMaxExpress">原曲线</param>
        /// <param name="curveMaxPara">原参数</param>
        /// <param name="curveMinExpress">变换后的切割曲线</param>
        /// <param name="curveMinPara">变换后的切割参数</param>
        /// <param name="simuPara">变换后的参数</param>
        /// <returns></returns>
        public CurveExpress GetSimuCurveQH(CurveExpress curveMaxExpress, double curveMaxPara, CurveExpress curveMinExpress, 
            double curveMinPara, double simuPara, eSimuJudgeMethod calcMethod, out List<FeatPoint> points)
        {
            // points stays null on every path that does not interpolate.
            points = null;
            //检查边界条件,最下切割曲线为0,就按变换曲线计算
            if (curveMinExpress == null || curveMinPara < 0.1)
            {
                return GetSimuPointQH(curveMaxExpress, curveMaxPara, simuPara, 12);
            }
            // 大往小变换 always scales the larger curve, and 就近变换 scales whichever value is closer. Any
            // other method interpolates below.
            if (calcMethod == eSimuJudgeMethod.大往小变换)
            {
                return GetSimuPointQH(curveMaxExpress, curveMaxPara, simuPara, 12);
            }
            else if (calcMethod == eSimuJudgeMethod.就近变换)//谁近用谁法
            {
                if (Math.Abs(simuPara - curveMaxPara) < Math.Abs(simuPara - curveMinPara))//则取大曲线变换公式
                {
                    return GetSimuPointQH(curveMaxExpress, curveMaxPara, simuPara, 12);
                }
                else
                {
                    return GetSimuPointQH(curveMinExpress, curveMinPara, simuPara, 12);
                }
            }
            //开始计算插值
            if (curveMaxExpress == null) { return curveMinExpress; }
            // Matching values return the bounding curve instance. Equal bounding values return the
            // larger curve, which also keeps simuPara1 from dividing by zero.
            if (Math.Abs(simuPara - curveMaxPara) < 0.1) { return curveMaxExpress; } //检查边界条件,输入值与原始值一致
            if (Math.Abs(simuPara - curveMinPara) < 0.1) { return curveMinExpress; } //检查边界条件,输入值与切割值一致
            if (Math.Abs(curveMaxPara - curveMinPara) < 0.1) { return curveMaxExpress; } //检查边界条件,最大切割曲线值与最小切割曲线值一致
            // Through-point curves, or curves with a CurvePow of 0 or less, use the define point
            // count plus 2 as the sample count, or 20 without define points. Other curves use 30
            // positions.
            if (curveMaxExpress.CurvePow <= 0 || curveMaxExpress.CurveFitType == eCurveFitType.ThroughPoint)
            {
                int pointNumber = 20;
                if (curveMaxExpress.DefinePoints != null)
                {
                    pointNumber = curveMaxExpress.DefinePoints.Count + 2;
                }
                points = new List<FeatPoint>(pointNumber + 2);
                double rangeMax = curveMaxExpress.RangeMax;
                double rangeMin = curveMaxExpress.RangeMin;
                double step = (rangeMax - rangeMin) / (pointNumber - 1);
                // simuPara1 is the target's fraction between the two values: 0 at the smaller and
                // 1 at the larger. Example: 2600 and 2900 with target 2750 give 0.5.
                double simuPara1 = (simuPara - curveMinPara) / (curveMaxPara - curveMinPara);
                double qx = 0;
                // The zero-flow point blends the two curves' Index0 linearly by simuPara1.
                double hx = curveMinExpress.Index0 + (curveMaxExpress.Index0 - curveMinExpress.Index0) * simuPara1;
                points.Add(new FeatPoint(qx, hx));
                // Interior samples stop one step short of the range end. For each sample on the
                // larger curve, the smaller curve's hit along the same path is found, and the
                // parabola helper places a point between the two at simuPara1. Samples or hits
                // with a coordinate under 0.1 are dropped.
                for (int i = 1; i < pointNumber - 1; i++)
                {
                    double qt = rangeMin + step * i;
                    double ht = FitCurveHelper.GetFitPointY(curveMaxExpress, qt);
                    FeatPoint pt = new FeatPoint(qt, ht);
                    if (pt.X < 0.1 || pt.Y < 0.1)
                        continue;
                    FeatPoint ptc = GetSectPoint(curveMinExpress, pt);
                    if (ptc.X < 0.1 || ptc.Y < 0.1) continue;
                    ParabolaCurveHelper_Z_4Chart parabolacurve = new ParabolaCurveHelper_Z_4Chart(pt);
                    FeatPoint pto = parabolacurve.CalcPointPosi(ptc, pt, simuPara1);//验证方法

                    points.Add(pto);
                }
                FeatPoint pp1 = curveMaxExpress.GetLastPoint();
                FeatPoint pp2 = curveMinExpress.GetLastPoint();
                // pp1k and pp2k are the end points' Y/X² ratios. The path runs through the end
                // with the larger ratio, and the other curve is intersected along it. Example:
                // ends (100, 20) and (90, 18) give 0.002 against about 0.00222, so the smaller
                // curve's end drives the path.
                double pp1k = pp1.Y / pp1.X / pp1.X;
                double pp2k = pp2.Y / pp2.X / pp2.X;
                if (pp1k > pp2k)
                {
                    FeatPoint pp2pIntersectp1 = GetSectPoint(curveMinExpress, pp1);
                    if (pp2pIntersectp1.X > 0.1 && pp2pIntersectp1.Y > 0.1)
                    {
                        ParabolaCurveHelper_Z_4Chart parabolacurve = new ParabolaCurveHelper_Z_4Chart(pp1);
                        FeatPoint ptpo = parabolacurve.CalcPointPosi(pp2pIntersectp1, pp1, simuPara1);//验证方法
                        points.Add(ptpo);
                    }
                    else
                    {
                        // If the smaller curve has no hit, the reverse path is tried. As a last
                        // resort, a straight blend of the two ends is appended, but only if it
                        // continues to higher flow and lower head.
                        FeatPoint pp1pIntersectp2 = GetSectPoint(curveMaxExpress, pp2);
                        if (pp1pIntersectp2.X > 0.1 && pp1pIntersectp2.Y > 0.1)
                        {
                            ParabolaCurveHelper_Z_4Chart parabolacurve = new ParabolaCurveHelper_Z_4Chart(pp2);
                            FeatPoint ptpo = parabolacurve.CalcPointPosi(pp2, pp1pIntersectp2, simuPara1);
                            points.Add(ptpo);
                        }
                        else
                        {
                            FeatPoint innerPoint = LineHelper.GetInnerPoint(pp2, pp1, simuPara1);
                            if (innerPoint.X > points.Last().X && innerPoint.Y < points.Last().Y)
                            {
                                points.Add(innerPoint);
                            }
                        }
                    }
                }
                else
                {
                    FeatPoint pp1pIntersectp2 = GetSectPoint(curveMaxExpress, pp2);
                    if (pp1pIntersectp2.X > 0.1 && pp1pIntersectp2.Y > 0.1)
                    {
                        ParabolaCurveHelper_Z_4Chart parabolacurve = new ParabolaCurveHelper_Z_4Chart(pp2);
                        FeatPoint ptpo = parabolacurve.CalcPointPosi(pp2, pp1pIntersectp2, simuPara1);//验证方法
                        points.Add(ptpo);
                    }
                }
                // The result is rebuilt from the points with the larger curve's fit type.
                return new CurveExpress(points, curveMaxExpress.CurveFitType);
                
            }
            else
            {
                // Fitted curves use 29 steps. The loop ends at index 28, so the range end is
                // covered by the end-point step after it.
                points = new List<FeatPoint>(31);
                double rangeMax = curveMaxExpress.RangeMax;
                double rangeMin = curveMaxExpress.RangeMin;
                double step = (rangeMax - rangeMin) / 29;
                double simuPara1 = (simuPara - curveMinPara) / (curveMaxPara - curveMinPara);
                double qx = 0;
                double hx = curveMinExpress.Index0 + (curveMaxExpress.Index0 - curveMinExpress.Index0) * simuPara1;
                points.Add(new FeatPoint(qx, hx));
                for (int i = 1; i < 29; i++)
                {
                    double qt = rangeMin + step * i;
                    double ht = FitCurveHelper.GetFitPointY(curveMaxExpress, qt);
                    FeatPoint pt = new FeatPoint(qt, ht);
                    if (pt.X < 0.1 || pt.Y < 0.1)
                        continue;
                    FeatPoint ptc = GetSectPoint(curveMinExpress, pt);
                    if (ptc.X < 0.1 || ptc.Y < 0.1) continue;
                    ParabolaCurveHelper_Z_4Chart parabolacurve = new ParabolaCurveHelper_Z_4Chart(pt);
                    FeatPoint pto = parabolacurve.CalcPointPosi(ptc, pt, simuPara1);//验证方法
                    points.Add(pto);
                }
                FeatPoint pp1 = curveMaxExpress.GetLastPoint();
                FeatPoint pp2 = curveMinExpress.GetLastPoint();
                double pp1k = pp1.Y / pp1.X / pp1.X;
                double pp2k = pp2.Y / pp2.X / pp2.X;
                if (pp1k > pp2k)
                {
                    FeatPoint pp2pIntersectp1 = GetSectPoint(curveMinExpress, pp1);
                    if (pp2pIntersectp1.X > 0.1 && pp2pIntersectp1.Y > 0.1)
                    {
                        ParabolaCurveHelper_Z_4Chart parabolacurve = new ParabolaCurveHelper_Z_4Chart(pp1);
                        FeatPoint ptpo = parabolacurve.CalcPointPosi(pp2pIntersectp1, pp1, simuPara1);//验证方法
                        points.Add(ptpo);
                    }
                }
                else
                {
                    FeatPoint pp1pIntersectp2 = GetSectPoint(curveMaxExpress, pp2);
                    if (pp1pIntersectp2.X > 0.1 && pp1pIntersectp2.Y > 0.1)
                    {
                        ParabolaCurveHelper_Z_4Chart parabolacurve = new ParabolaCurveHelper_Z_4Chart(pp2);
                        FeatPoint ptpo = parabolacurve.CalcPointPosi(pp2, pp1pIntersectp2, simuPara1);//验证方法
                        points.Add(ptpo);
                    }
                }
                CurveExpress cp = new CurveExpress(points, curveMaxExpress.CurveFitType);
                // For CurvePow 3 or 4, the range end moves to where the line joining the original
                // ends crosses the line through the last two new points, when that lies beyond the
                // fitted range.
                if (curveMaxExpress.CurvePow == 3 || curveMaxExpress.CurvePow == 4)
                {
                    var p1 = LineHelper.GetCrossPoint(pp1, pp2, points[points.Count - 2], points[points.Count - 1]);
                    if (p1.X > cp.RangeMax) { cp.RangeMax = p1.X; }
                }
                return cp;
            }
        }
        /// <summary>
        /// 获取变换后的Q-H曲线
        /// </summary>
        /// <param name="curveMaxExpress">原曲线</param>
        /// <param name="curveMaxPara">原参数</param>
        /// <param name="curveMinExpress">变换后的切割曲线</param>
        /// <param name="curveMinPara">变换后的切割参数</param>
        /// <param name="simuPara">变换后的参数</param>
        /// <returns></returns>
        public CurveExpress GetSimuCurveQP(CurveExpress curveMaxExpress, double curveMaxPara, CurveExpress curveMinExpress, double curveMinPara, double simuPara, eSimuJudgeMethod calcMethod, out List<FeatPoint> points)
        {
            points = null;
            //检查边界条件,切割无曲线,就按原曲线计算
            if (curveMinExpress == null)
            {
                // With no smaller curve, the larger one is scaled. With no larger curve, the
                // smaller one is returned unchanged.
                return GetSimuPointQP(curveMaxExpress, curveMaxPara, simuPara, 12);
            }
            if (curveMaxExpress == null) { return curveMinExpress; }
            // Through-point power curves need at least three define points on each side; with
            // fewer, the other curve is returned. This path runs before any method choice.
            if (curveMaxExpress.CurveFitType == eCurveFitType.ThroughPoint)
            {
                if (curveMaxExpress.DefinePoints == null || curveMaxExpress.DefinePoints.Count() < 3) return curveMinExpress;
                if (curveMinExpress.DefinePoints == null || curveMinExpress.DefinePoints.Count() < 3) return curveMaxExpress;
                return GetSimuCurveQP_ThroughPoint(curveMaxExpress.DefinePoints, curveMaxPara, curveMinExpress.DefinePoints, curveMinPara, simuPara, out points);
            }
            //检查边界条件,输入值与原始值一致
            if (Math.Abs(simuPara - curveMaxPara) < 0.1) { return curveMaxExpress; }
            //检查边界条件,输入值与切割值一致
            if (Math.Abs(simuPara - curveMinPara) < 0.1) { return curveMinExpress; }
            //检查边界条件,最大切割曲线值与最小切割曲线值一致
            if (Math.Abs(curveMaxPara - curveMinPara) < 0.1) { return curveMaxExpress; }
            //开始计算插值
            if (calcMethod == eSimuJudgeMethod.大往小变换)
            {
                // 大往小变换 and 就近变换 pick one curve to scale, as in the QH overload.
                return GetSimuPointQP(curveMaxExpress, curveMaxPara, simuPara);
            }
            else if (calcMethod == eSimuJudgeMethod.就近变换)//谁近用谁法
            {
                if (Math.Abs(simuPara - curveMaxPara) < Math.Abs(simuPara - curveMinPara))//则取大曲线变换公式
                {
                    return GetSimuPointQP(curveMaxExpress, curveMaxPara, simuPara);
                }
                else
                {
                    return GetSimuPointQP(curveMinExpress, curveMinPara, simuPara);
                }
            }
            points = new List<FeatPoint>();
            if (curveMaxExpress.CurveFitType == eCurveFitType.ThroughPoint && curveMaxExpress.DefinePoints != null &&
                curveMaxExpress.DefinePoints.Count > 3)
            {
                int pointNumber = 20;
                if (curveMaxExpress.DefinePoints != null)
                {
                    pointNumber = curveMaxExpress.DefinePoints.Count + 2;
                }
                double rangeMax = curveMaxExpress.RangeMax;
                double rangeMin = curveMaxExpress.RangeMin;
                double step = (rangeMax - rangeMin) / (pointNumber - 1);
                double simuPara1 = (simuPara - curveMinPara) / (curveMaxPara - curveMinPara);
                double qx = 0;
                double hx = curveMinExpress.Index0 + (curveMaxExpress.Index0 - curveMinExpress.Index0) * simuPara1;
                points.Add(new FeatPoint(qx, hx));
                for (int i = 1; i < pointNumber - 1; i++)
                {
                    double qt = rangeMin + step * i;
                    double ht = FitCurveHelper.GetFitPointY(curveMaxExpress, qt);
                    FeatPoint pt = new FeatPoint(qt, ht);
                    if (pt.X < 0.1 || pt.Y < 0.1)
                        continue;
                    FeatPoint ptc = GetSectPoint(curveMinExpress, pt);
                    if (ptc.X < 0.1 || ptc.Y < 0.1) continue;
                    ParabolaCurveHelper_Z_4Chart parabolacurve = new ParabolaCurveHelper_Z_4Chart(pt);
                    FeatPoint pto = parabolacurve.CalcPointPosi(ptc, pt, simuPara1);//验证方法
                    points.Add(pto);
                }
                FeatPoint pp1 = curveMaxExpress.GetLastPoint();
                FeatPoint pp2 = curveMinExpress.GetLastPoint();
                double pp1k = pp1.Y / pp1.X / pp1.X;
                double pp2k = pp2.Y / pp2.X / pp2.X;
                if (pp1k > pp2k)
                {
                    FeatPoint pp2pIntersectp1 = GetSectPoint(curveMinExpress, pp1);
                    if (pp2pIntersectp1.X > 0.1 && pp2pIntersectp1.Y > 0.1)
                    {
                        ParabolaCurveHelper_Z_4Chart parabolacurve = new ParabolaCurveHelper_Z_4Chart(pp1);
                        FeatPoint ptpo = parabolacurve.CalcPointPosi(pp2pIntersectp1, pp1, simuPara1);//验证方法
                        points.Add(ptpo);
                    }
                }
                else
                {
                    FeatPoint pp1pIntersectp2 = GetSectPoint(curveMaxExpress, pp2);
                    if (pp1pIntersectp2.X > 0.1 && pp1pIntersectp2.Y > 0.1)
                    {
                        ParabolaCurveHelper_Z_4Chart parabolacurve = new ParabolaCurveHelper_Z_4Chart(pp2);
                        FeatPoint ptpo = parabolacurve.CalcPointPosi(pp2, pp1pIntersectp2,
                                simuPara1); //验证方法
                        points.Add(ptpo);
                    }
                }
                CurveExpress cp1 = new CurveExpress(points, curveMaxExpress.CurveFitType);
                return cp1;
            }
            else
            {
                // Fitted power curves use the same 30-position sampling, Index0 blend at zero
                // flow, end-point rule and range extension as the QH interpolation.
                double rangeMax = curveMaxExpress.RangeMax;
                double rangeMin = curveMaxExpress.RangeMin;
                double step = (rangeMax - rangeMin) / 29;
                double simuPara1 = (simuPara - curveMinPara) / (curveMaxPara - curveMinPara);
                double qx = 0;
                double hx = curveMinExpress.Index0 + (curveMaxExpress.Index0 - curveMinExpress.Index0) * simuPara1;
                points.Add(new FeatPoint(qx, hx));
                for (int i = 1; i < 29; i++)
                {
                    double qt = rangeMin + step * i;
                    double ht = FitCurveHelper.GetFitPointY(curveMaxExpress, qt);
                    FeatPoint pt = new FeatPoint(qt, ht);
                    if (pt.X < 0.1 || pt.Y < 0.1)
                        continue;
                    FeatPoint ptc = GetSectPoint(curveMinExpress, pt);
                    if (ptc.X < 0.1 || ptc.Y < 0.1) continue;
                    ParabolaCurveHelper_Z_4Chart parabolacurve = new ParabolaCurveHelper_Z_4Chart(pt);
                    FeatPoint pto = parabolacurve.CalcPointPosi(ptc, pt, simuPara1);//验证方法
                    points.Add(pto);
                }
                FeatPoint pp1 = curveMaxExpress.GetLastPoint();
                FeatPoint pp2 = curveMinExpress.GetLastPoint();
                double pp1k = pp1.Y / pp1.X / pp1.X;
                double pp2k = pp2.Y / pp2.X / pp2.X;
                if (pp1k > pp2k)
                {
                    FeatPoint pp2pIntersectp1 = GetSectPoint(curveMinExpress, pp1);
                    if (pp2pIntersectp1.X > 0.1 && pp2pIntersectp1.Y > 0.1)
                    {
                        ParabolaCurveHelper_Z_4Chart parabolacurve = new ParabolaCurveHelper_Z_4Chart(pp1);
                        FeatPoint ptpo = parabolacurve.CalcPointPosi(pp2pIntersectp1, pp1, simuPara1);//验证方法
                        points.Add(ptpo);
                    }
                }
                else
                {
                    FeatPoint pp1pIntersectp2 = GetSectPoint(curveMaxExpress, pp2);
                    if (pp1pIntersectp2.X > 0.1 && pp1pIntersectp2.Y > 0.1)
                    {
                        ParabolaCurveHelper_Z_4Chart parabolacurve = new ParabolaCurveHelper_Z_4Chart(pp2);
                        FeatPoint ptpo = parabolacurve.CalcPointPosi(pp2, pp1pIntersectp2,
                                simuPara1); //验证方法
                        points.Add(ptpo);
                    }
                }
                CurveExpress cp = new CurveExpress(points, curveMaxExpress.CurveFitType);
                if (curveMaxExpress.CurvePow == 3 || curveMaxExpress.CurvePow == 4)
                {
                    var p1 = LineHelper.GetCrossPoint(pp1, pp2, points[points.Count - 2],
                        points[points.Count - 1]);
                    if (p1.X > cp.RangeMax) { cp.RangeMax = p1.X; }
                }
                return cp;
            }
        }
        /// <summary>
        /// 获取变换后的Q-H曲线
        /// </summary>
        /// <param name="curveMaxExpress">原曲线</param>
        /// <param name="curveMaxPara">原参数</param>
        /// <param name="curveMinExpress">变换后的切割曲线</param>
        /// <param name="curveMinPara">变换后的切割参数</param>
        /// <param name="simuPara">变换后的参数</param>
        /// <returns></returns>
        private CurveExpress GetSimuCurveQP_ThroughPoint(List<FeatPoint> curveMaxExpress, double curveMaxPara, List<FeatPoint> curveMinExpress, double curveMinPara, double simuPara, out List<FeatPoint> points)
        {
            points = null;
            //检查边界条件,切割无曲线,就按原曲线计算
            if (curveMaxExpress == null)
            {
                return new CurveExpress(){ CurveFitType = eCurveFitType.ThroughPoint, DefinePoints = new FeatPointList( curveMaxExpress),
                };
            }
            //检查边界条件,输入值与原始值一致
            if (Math.Abs(simuPara - curveMaxPara) < 0.1)
            {
                // A matching value returns a new through-point curve whose define points are built
                // from the matching list.
                return new CurveExpress()
                {
                    CurveFitType = eCurveFitType.ThroughPoint,
                    DefinePoints = new FeatPointList(curveMaxExpress),
                };
            }
            //检查边界条件,输入值与切割值一致
            if (Math.Abs(simuPara - curveMinPara) < 0.1)
            {
                return new CurveExpress()
                {
                    CurveFitType = eCurveFitType.ThroughPoint,
                    DefinePoints = new FeatPointList(curveMinExpress),
                };
            }
            //检查边界条件,最大切割曲线值与最小切割曲线值一致
            if (Math.Abs(curveMaxPara - curveMinPara) < 0.1)
            {
                // This check also keeps the blend fractions below from dividing by zero.
                return new CurveExpress()
                {
                    CurveFitType = eCurveFitType.ThroughPoint,
                    DefinePoints = new FeatPointList(curveMaxExpress),
                };
            }
            //开始计算插值
            points = new List<FeatPoint>();
            // The first point takes the larger curve's first flow and a linear blend of the two
            // first Y values. Example: 30 and 20 with the target midway give 25.
            double qx = curveMaxExpress.First().X;
            double hx = curveMinExpress.First().Y + (curveMaxExpress.First().Y - curveMinExpress.First().Y) * (simuPara - curveMinPara) / (curveMaxPara - curveMinPara);
            points.Add(new FeatPoint(qx, hx));

            // Open Bezier curves through each point set are cut at 14 flows, spaced by one
            // fifteenth of the larger curve's flow span. The last hit on each curve is blended
            // linearly; flows where either curve has no hit are skipped.
            var qhpCurveOriginalMax = BezierCurveHelper.CreateOpenCurves(curveMaxExpress.ToArray());
            var qhpCurveOriginalMin = BezierCurveHelper.CreateOpenCurves(curveMinExpress.ToArray());
            double stepx = (curveMaxExpress.Last().X - curveMaxExpress.First().X) / 15;
            double rangeMin = curveMaxExpress.First().X;
            for (int i = 1; i < 15; i++)
            {
                double qt = rangeMin + stepx * i;
                FeatPointList fpsMaX = BezierCurveHelper.GetSectPointsByX(qhpCurveOriginalMax, qt);
                if (fpsMaX == null || fpsMaX.Count() == 0)
                {
                    continue;
                }
                var ht = fpsMaX.Last().Y;
                FeatPointList fpsMiN = BezierCurveHelper.GetSectPointsByX(qhpCurveOriginalMin, qt);
                if (fpsMiN == null || fpsMiN.Count() == 0)
                {
                    continue;
                }
                var htc = fpsMiN.Last().Y;
                double h_return = htc + (ht - htc) * (simuPara - curveMinPara) / (curveMaxPara - curveMinPara);
                var pt2 = new FeatPoint(qt, h_return);
                points.Add(pt2);
            }

            // The end point blends both X and Y of the two last define points by the same
            // fraction.
            FeatPoint pp1 = curveMaxExpress.Last();
            FeatPoint pp2 = curveMinExpress.Last();
            var p1 = pp2.X + (pp1.X - pp2.X) * (simuPara - curveMinPara) / (curveMaxPara - curveMinPara);
            var p2 = pp2.Y + (pp1.Y - pp2.Y) * (simuPara - curveMinPara) / (curveMaxPara - curveMinPara);
            FeatPoint pp22 = new FeatPoint(p1, p2);
            points.Add(pp22);

            // The constructor and the initializer both set the through-point type and define
            // points from the same list.
            var cp2 = new CurveExpress(points, eCurveFitType.ThroughPoint) { CurveFitType = eCurveFitType.ThroughPoint, DefinePoints = new FeatPointList(points), };
            return cp2;

        }
        /// <summary>
        /// 获取变换后的Q-P曲线
        /// </summary>
        /// <param name="points"></param>
        /// <param name="origin"></param>
        /// <param name="change"></param>
        /// <returns></returns>
        public List<FeatPoint> GetSimuPointQE(List<FeatPoint> PointsQE, double origin, double change)
        {
            // Returns null for null or empty input or a target under 1. Within 0.1 the input list
            // itself is returned.
            if (PointsQE == null || PointsQE.Count == 0 || change < 1) { return null; }
            if (Math.Abs(origin - change) < 0.1) return PointsQE;
            // Correction follows IsEtaCorrect but is turned off when the largest efficiency is
            // under 30. Example: a curve peaking at 25 is never corrected.
            double maxEta = PointsQE.Select(x => x.Y).Max();
            bool FixedEta = IsEtaCorrect;
            if (maxEta < 30) FixedEta = false;
            List<FeatPoint> points_return;
            points_return = new List<FeatPoint>();
            foreach (var point in PointsQE)
            {
                // Points below flow 0.5 become (0, 0) whatever their efficiency.
                if (point.X < 0.5)
                {
                    points_return.Add(new FeatPoint(0, 0));
                    continue;
                }
                double simular_Q = GetQ(point.X, origin, change);
                double simular_E = point.Y;
                if (FixedEta)
                {
                    simular_E = GetE(point.Y, origin, change);
                }
                // Efficiencies under 0.01 are stored as 0.
                if (simular_E < 0.01) simular_E = 0;
                points_return.Add(new FeatPoint(simular_Q, simular_E));
            }
            return points_return;
        }
        /// <summary>
        /// 获取变换后的Q-P曲线
        /// </summary>
        /// <param name="points"></param>
        /// <param name="origin"></param>
        /// <param name="change"></param>
        /// <returns></returns>
        public List<FeatPoint> GetSimuPointQE(List<FeatPoint> PointsQE, double origin, double change, bool? correctEta)
        {
            // There is no shortcut for equal values here, so the points are always rebuilt. A
            // non-null correctEta replaces IsEtaCorrect, but the under-30 rule still wins.
            if (PointsQE == null || PointsQE.Count == 0 || change < 1) { return null; }
            double maxEta = PointsQE.Select(x => x.Y).Max();
            bool FixedEta = IsEtaCorrect;
            if (correctEta != null)
                FixedEta = correctEta.Value;
            if (maxEta < 30) FixedEta = false;
            List<FeatPoint> points_return;
            points_return = new List<FeatPoint>();
            foreach (var point in PointsQE)
            {
                if (point.X < 0.5)
                {
                    points_return.Add(new FeatPoint(0, 0));
                    continue;
                }
                double simular_Q = GetQ(point.X, origin, change);
                double simular_E = point.Y;
                if (FixedEta)
                {
                    simular_E = GetE(point.Y, origin, change);
                }
                if (simular_E < 0.01) simular_E = 0;
                points_return.Add(new FeatPoint(simular_Q, simular_E));
            }
            return points_return;
        }
        /// <summary>
        /// 获取变换后的曲线
        /// </summary>
        /// <param name="points"></param>
        /// <param name="origin"></param>
        /// <param name="change"></param>
        /// <param name="correctEta"></param>
        /// <returns></returns>
        public CurveExpress GetSimuPointQE(CurveExpress OriginExpress, double origin, double change, int pointNum = 12)
        {
            // There is no target-under-1 check here, unlike the list overloads.
            if (OriginExpress == null) return null;
            if (Math.Abs(origin - change) < 0.1) return OriginExpress;
            //取12个点和原始值进行拟合曲线
            List<FeatPoint> points_return = new List<FeatPoint>();
            bool hasZero = false;
            List<FeatPoint> PointsQE = CurveExpressConver.ToPoints(OriginExpress, pointNum);
            double maxEta = PointsQE.Select(x => x.Y).Max();
            bool FixedEta = IsEtaCorrect;
            if (maxEta < 30) FixedEta = false;
            foreach (var point in PointsQE)
            {
                // The zero-flow test is relative: below 0.5% of the range end. Example: RangeMax
                // 200 gives 1.0, so a sample at 0.8 becomes (0, 0).
                if (point.X < OriginExpress.RangeMax * 0.005)
                {
                    hasZero = true;
                    points_return.Add(new FeatPoint(0, 0));
                    continue;
                }
                double simular_Q = GetQ(point.X, origin, change);
                double simular_E = point.Y;
                if (FixedEta)
                {
                    simular_E = GetE(point.Y, origin, change);
                }
                // The zero floor here is 0.001, tighter than the list overloads' 0.01.
                if (simular_E < 0.001) simular_E = 0;
                points_return.Add(new FeatPoint(simular_Q, simular_E));
            }
            if (hasZero)
            {
                // When a zero point was produced, the points are resampled to 12.
                // AmendCurveHelper.ByZeroPointY then gets the sixth sample's flow and a zero value
                // before the refit, so GetFitPoints must return at least six points.
                FeatPointList PointToFit = FitCurveHelper.GetFitPoints(points_return, 12);
                points_return = AmendCurveHelper.ByZeroPointY(PointToFit, PointToFit[5].X, 0, OriginExpress.CurveFitType);
                return CurveExpressConver.ToParameter(points_return, OriginExpress.CurveFitType);
            }

            return CurveExpressConver.ToParameter(points_return, OriginExpress.CurveFitType);
        }
        /// <summary>
        /// 获取变换后的曲线
        /// </summary>
        /// <param name="points"></param>
        /// <param name="origin"></param>
        /// <param name="change"></param>
        /// <param name="correctEta"></param>
        /// <returns></returns>
        public CurveExpress GetSimuPointQE(CurveExpress OriginExpress, double origin, double change, int pointNum, bool? correctEta)
        {
            // Same as the previous overload, except that a non-null correctEta replaces
            // IsEtaCorrect before the under-30 rule.
            if (OriginExpress == null) return null;
            if (Math.Abs(origin - change) < 0.1) return OriginExpress;
            //取12个点和原始值进行拟合曲线
            List<FeatPoint> points_return = new List<FeatPoint>();
            bool hasZero = false;
            List<FeatPoint> PointsQE = CurveExpressConver.ToPoints(OriginExpress, pointNum);
            double maxEta = PointsQE.Select(x => x.Y).Max();
            bool FixedEta = IsEtaCorrect;
            if (correctEta != null)
                FixedEta = correctEta.Value;
            if (maxEta < 30) FixedEta = false;
            foreach (var point in PointsQE)
            {
                if (point.X < OriginExpress.RangeMax * 0.005)
                {
                    hasZero = true;
                    points_return.Add(new FeatPoint(0, 0));
                    continue;
                }
                double simular_Q = GetQ(point.X, origin, change);
                double simular_E = point.Y;
                if (FixedEta)
                {
                    simular_E = GetE(point.Y, origin, change);
                }
                if (simular_E < 0.001) simular_E = 0;
                points_return.Add(new FeatPoint(simular_Q, simular_E));
            }
            if (hasZero)
            {
                FeatPointList PointToFit = FitCurveHelper.GetFitPoints(points_return, 12);
                points_return = AmendCurveHelper.ByZeroPointY(PointToFit, PointToFit[5].X, 0, OriginExpress.CurveFitType);
                return CurveExpressConver.ToParameter(points_return, OriginExpress.CurveFitType);
            }

            return CurveExpressConver.ToParameter(points_return, OriginExpress.CurveFitType);
        }
        /// <summary>
        /// 获取变换后的曲线
        /// </summary>
        /// <param name="OriginExpress"></param>
        /// <param name="origin"></param>
        /// <param name="change"></param>
        /// <returns></returns>
        public CurveExpress GetSimuPointQP(CurveExpress OriginExpress, double origin, double change, int pointNum = 12)
        {
            if (OriginExpress == null) return null;
            // Within 0.1 the input instance is returned. Otherwise samples are scaled through GetQ
            // and GetP and refitted with the original fit type.
            if (Math.Abs(origin - change) < 0.1) return OriginExpress;
            List<FeatPoint> points_return = new List<FeatPoint>();
            foreach (var point in CurveExpressConver.ToPoints(OriginExpress, pointNum))
            {
                points_return.Add(new FeatPoint(GetQ(point.X, origin, change), GetP(point.Y, origin, change)));
            }

            return CurveExpressConver.ToParameter(points_return, OriginExpress.CurveFitType);
        }
        /// <summary>
        /// 获取变换后的Q-P曲线
        /// </summary>
        /// <param name="PointsQP"></param>
        /// <param name="origin"></param>
        /// <param name="change"></param>
        /// <returns></returns>
        public List<FeatPoint> GetSimuPointQP(List<FeatPoint> PointsQP, double origin, double change)
        {
            // Fewer than two points returns null, whereas the QH and QE lists accept a single
            // point.
            if (PointsQP == null || PointsQP.Count < 2 || change < 1) { return null; }
            if (Math.Abs(origin - change) < 0.1) return PointsQP;
            List<FeatPoint> points_return = new List<FeatPoint>();
            foreach (var point in PointsQP)
            {
                points_return.Add(new FeatPoint(GetQ(point.X, origin, change), GetP(point.Y, origin, change)));
            }
            return points_return;
        }
        /// <summary>
        /// 获取变换后的Q-P曲线
        /// </summary>
        /// <param name="PointsQP"></param>
        /// <param name="origin"></param>
        /// <param name="change"></param>
        /// <returns></returns>
        public FeatPointList GetSimuPointQP(FeatPointList PointsQP, double origin, double change)
        {
            // Same rules as the List overload, with FeatPointList in and out.
            if (PointsQP == null || PointsQP.Count < 2 || change < 1) { return null; }
            if (Math.Abs(origin - change) < 0.1) return PointsQP;
            FeatPointList points_return = new FeatPointList();
            foreach (var point in PointsQP)
            {
                points_return.Add(new FeatPoint(GetQ(point.X, origin, change), GetP(point.Y, origin, change)));
            }
            return points_return;
        }
        /// <summary>
        /// 获取变换后的工况点
        /// </summary>
        /// <param name="originCurve">原始曲线组</param>
        /// <param name="Q">原始流量</param>
        /// <param name="H">原始扬程</param>
        /// <param name="maxValue">原始转速或叶轮直径</param>
        /// <param name="minValue">最小转速或叶轮直径</param>
        /// <returns></returns>
        public GroupPoint GetSimuPoint(MelvetiaCurveGroupExpress originCurve, double Q, double H, double maxValue, double minValue, eSimuCalcPowerMethod PowerSimuCalcMethod, eSimuCalcEtaMethod EtaSimuCalcMethod, eSimuCalcNpshMethod NpshSimuCalcMethod)
        {
            // Discards the target value found along the way.
            double changeValue = 0;
            GroupPoint newPoint = GetSimuPoint(originCurve, Q, H, maxValue, minValue, PowerSimuCalcMethod, EtaSimuCalcMethod, NpshSimuCalcMethod, out changeValue);
            return newPoint;
        }
        /// <summary>
        /// 获取变换后的工况点
        /// </summary>
        /// <param name="originCurve">原始曲线组</param>
        /// <param name="Q">原始流量</param>
        /// <param name="H">原始扬程</param>
        /// <param name="maxValue">原始转速或叶轮直径</param>
        /// <param name="minValue">最小转速或叶轮直径</param>
        /// <returns></returns>
        public GroupPoint GetSimuPoint(MelvetiaCurveGroupExpress originCurve, double Q, double H, double maxValue, double minValue, eSimuCalcPowerMethod PowerSimuCalcMethod, eSimuCalcEtaMethod EtaSimuCalcMethod, eSimuCalcNpshMethod NpshSimuCalcMethod, out double changeValue)
        {
            FeatPoint simuPoint = new FeatPoint(Q, H);
            // The target comes from the plain intersection-based GetSimuValue on the max QH. Every
            // failure code is below 1 and returns null.
            changeValue = GetSimuValue(originCurve.CurveExpressQH, simuPoint, maxValue);
            if (changeValue < 1) return null;
            // The whole group is converted to that value. Efficiency, power and, when present,
            // NPSH are then read at the duty flow, while Q and H are stored as given rather than
            // read from the converted QH.
            MelvetiaCurveGroupExpress simularCurves = GetSimularCurve(originCurve, maxValue, changeValue, minValue, PowerSimuCalcMethod, EtaSimuCalcMethod, NpshSimuCalcMethod);
            GroupPoint newPoint = new GroupPoint();
            newPoint.Q = Q;
            newPoint.H = H;
            newPoint.E = FitCurveHelper.GetFitPointY(simularCurves.CurveExpressQE, simuPoint.X);
            newPoint.P = FitCurveHelper.GetFitPointY(simularCurves.CurveExpressQP, simuPoint.X);
            if (simularCurves.CurveExpressNPSH != null)
            {
                newPoint.NPSH = FitCurveHelper.GetFitPointY((CurveExpress)simularCurves.CurveExpressNPSH, simuPoint.X);
            }
            return newPoint;
        }

        /// <summary>
        /// Scales flow, head and efficiency, then recomputes power from the three scaled values
        /// with PumpParaHelper.CalculateP instead of scaling it. NPSH is carried over unchanged. A
        /// null point or a target under 1 gives null.
        /// </summary>
        public GroupPoint GetSimuParas(GroupPoint originPoint, double originD, double changeD)
        {
            if (originPoint == null || changeD < 1) return null;
            return new GroupPoint()
            {
                Q = this.GetQ(originPoint.Q, originD, changeD),
                H = this.GetH(originPoint.H, originD, changeD),
                E = this.GetE(originPoint.E, originD, changeD),
                P = PumpParaHelper.CalculateP(this.GetQ(originPoint.Q, originD, changeD), this.GetH(originPoint.H, originD, changeD), this.GetE(originPoint.E, originD, changeD)),
                NPSH = originPoint.NPSH,
            };
        }

        /// <summary>
        /// Same as the group-point overload, starting from the RatedParas copy constructor so other
        /// fields are kept. NPSHr is carried over.
        /// </summary>
        public RatedParas GetSimuParas(RatedParas originPoint, double originD, double changeD)
        {
            if (originPoint == null || changeD < 1) return null;
            RatedParas newPoint = new RatedParas(originPoint);
            newPoint.Q = this.GetQ(originPoint.Q, originD, changeD);
            newPoint.H = this.GetH(originPoint.H, originD, changeD);
            newPoint.E = this.GetE(originPoint.E, originD, changeD);
            newPoint.P = PumpParaHelper.CalculateP(newPoint.Q, newPoint.H, newPoint.E);
            newPoint.NPSHr = originPoint.NPSHr;
            return newPoint;
        }
        /// <summary>
        /// Scales the four bounds of the allowed and preferred regions through GetQ. A target under
        /// 5 gives null, and other fields come from the copy constructor.
        /// </summary>
        public MelvetiaPerformParas GetSimuParas(MelvetiaPerformParas originRegion, double originD, double changeD)
        {
            if (originRegion == null || changeD < 5) { return null; }
            return new MelvetiaPerformParas(originRegion)
            {
                AllowableRegionMin = GetQ(originRegion.AllowableRegionMin, originD, changeD),
                AllowableRegionMax = GetQ(originRegion.AllowableRegionMax, originD, changeD),
                PreferredRegionMin = GetQ(originRegion.PreferredRegionMin, originD, changeD),
                PreferredRegionMax = GetQ(originRegion.PreferredRegionMax, originD, changeD),
            };
        }



        /// <summary>
        /// Moves each bound along the path through its own point. The head at the bound is read
        /// from the original QH, and the new bound is the flow where that path meets the converted
        /// QH. A bound with no hit becomes 0. Missing inputs return the original instance.
        /// </summary>
        public MelvetiaPerformParas GetSimuParas(MelvetiaPerformParas originRegion, CurveExpress originCurveQH, CurveExpress simuCurveQH)
        {
            if (originRegion == null || originCurveQH == null || simuCurveQH == null) return originRegion;
            double qh_allMinY = FitCurveHelper.GetFitPointY(originCurveQH, originRegion.AllowableRegionMin);
            double qh_allMaxY = FitCurveHelper.GetFitPointY(originCurveQH, originRegion.AllowableRegionMax);
            double qh_preMinY = FitCurveHelper.GetFitPointY(originCurveQH, originRegion.PreferredRegionMin);
            double qh_preMaxY = FitCurveHelper.GetFitPointY(originCurveQH, originRegion.PreferredRegionMax);

            MelvetiaPerformParas newRegion = new MelvetiaPerformParas(originRegion);
            var p1 = GetSectPoint(simuCurveQH, new FeatPoint(originRegion.AllowableRegionMin, qh_allMinY));
            newRegion.AllowableRegionMin = p1.X;

            var p2 = GetSectPoint(simuCurveQH, new FeatPoint(originRegion.AllowableRegionMax, qh_allMaxY));
            newRegion.AllowableRegionMax = p2.X;

            var p3 = GetSectPoint(simuCurveQH, new FeatPoint(originRegion.PreferredRegionMin, qh_preMinY));
            newRegion.PreferredRegionMin = p3.X;

            var p4 = GetSectPoint(simuCurveQH, new FeatPoint(originRegion.PreferredRegionMax, qh_preMaxY));
            newRegion.PreferredRegionMax = p4.X;

            return newRegion;

        }
        /// <summary>
        /// Delegates to ParabolaCurveHelper_H with a third argument of 0.
        /// </summary>
        public static FeatPoint GetSectPointParabola(List<FeatPoint> CurvePoints, FeatPoint simularPoint)
        {
            return ParabolaCurveHelper_H.GetSectPoint(CurvePoints, simularPoint, 0);
        }
        /// <summary>
        /// Through-point curves are densified fourfold with Bezier points. Fitted curves are
        /// sampled at 50 points over 1.2 times their range, so hits slightly past the range end are
        /// found. A null curve gives the zero point.
        /// </summary>
        public static FeatPoint GetSectPointParabola(CurveExpress CurveExpress, FeatPoint simularPoint)
        {
            FeatPoint p = new FeatPoint(0, 0);
            if (CurveExpress == null) { return p; }
            if (CurveExpress.CurveFitType == eCurveFitType.ThroughPoint)
            {
                return GetSectPointParabola(BezierCurveHelper.GetMultiplyPoints(CurveExpress.DefinePoints, 4), simularPoint);
            }
            else
                return GetSectPointParabola(FitCurveHelper.GetFitPointsByExtend(CurveExpress, 1.2, 50), simularPoint);
        }
        /// <summary>
        /// 寻找符合工况点的曲线的交点,校正 20170916
        /// </summary>
        /// <param name="CurvePoints">曲线点</param>
        /// <param name="simularPoint">工况点</param>
        /// <returns></returns>
        protected static FeatPoint GetSectPointLine(List<FeatPoint> CurvePoints, FeatPoint simularPoint)
        {
            // Intersects the straight line through the origin and the duty point with the
            // polyline, and the first matching segment from the start wins. Flows under 1, slopes
            // under 0.0001, fewer than two points, or no hit give the zero point.
            FeatPoint p = new FeatPoint(0, 0);
            if (CurvePoints == null || CurvePoints.Count < 2) { return p; }
            if (simularPoint.X < 1) { return p; }
            double k2 = simularPoint.Y / simularPoint.X;
            if (k2 < 0.0001) { return p; }
            double k1, b1;
            for (int i = 0; i < CurvePoints.Count - 1; i++)
            {
                LineHelper.GetKandB(CurvePoints[i], CurvePoints[i + 1], out k1, out b1);
                // Near-parallel segments, with a slope difference under 0.001, are skipped.
                if (Math.Abs(k2 - k1) < 0.001)
                    continue;
                // Solves k2·x = k1·x + b1. Example: point (50, 100) gives k2 = 2, and segment (40,
                // 120)–(60, 100) gives k1 = −1, b1 = 160. Then x = 160 / 3 ≈ 53.33 and y ≈ 106.67,
                // which lies inside 40..60.
                double x = b1 / (k2 - k1);
                if (PointHelper.IsMiddlePt(CurvePoints[i].X, CurvePoints[i + 1].X, x))
                {
                    p.X = x;
                    p.Y = k2 * x;
                    return p;
                }
            }
            return p;
        }
        /// <summary>
        /// 寻找符合工况点的曲线的交点,校正 20170916
        /// </summary>
        /// <param name="CurvePoints">曲线点</param>
        /// <param name="simularPoint">工况点</param>
        /// <returns></returns>
        protected static FeatPoint GetSectPointLine(CurveExpress CurveExpress, FeatPoint simularPoint)
        {
            FeatPoint p = new FeatPoint(0, 0);
            if (CurveExpress == null) { return p; }
            if (simularPoint.X < 1) { return p; }
            double k2 = simularPoint.Y / simularPoint.X;
            if (k2 < 0.0001) { return p; }
            // Samples 100 points of the fitted curve before the segment search.
            return GetSectPointLine(CurveExpressConver.ToPoints(CurveExpress, 100), simularPoint);
        }
        /// <summary>
        /// 寻找符合工况点的曲线的交点,校正 20170916
        /// </summary>
        /// <param name="CurvePoints">曲线点</param>
        /// <param name="simularPoint">工况点</param>
        /// <returns></returns>
        protected static FeatPoint GetSectPointGeneral(List<FeatPoint> CurvePoints, FeatPoint simularPoint, double index)
        {
            // Exponents 1 and 2 go to the line and parabola searches. Other exponents march from
            // the duty flow toward the last point in 1200 steps, stopping at the first sample
            // where Y/x^index is no longer above the duty ratio.
            FeatPoint pointSect = new FeatPoint(0, 0);
            if (CurvePoints == null || CurvePoints.Count < 2) { return pointSect; }
            if (simularPoint.X < 0.1) { return pointSect; }


            if (Math.Abs(index - 1) < 0.01)
            {
                return GetSectPointLine(CurvePoints, simularPoint);
            }
            else if (Math.Abs(index - 2) < 0.01)
            {
                return GetSectPointParabola(CurvePoints, simularPoint);
            }
            double sourceIndex = simularPoint.Y / Math.Pow(simularPoint.X, index);
            if (sourceIndex < 0.000001)
            {
                return pointSect;
            }
            double step = (CurvePoints.Last().X - simularPoint.X) / 1200.0;
            double x2 = simularPoint.X;
            double interPointY = 0;
            while (true)
            {
                x2 = x2 + step;
                interPointY = 0;
                // The march also stops when interpolation fails, such as past the last point.
                if (!FitCurveHelper.GetInterPointY(CurvePoints, x2, out interPointY)) { break; }
                double curveIndex2 = interPointY / Math.Pow(x2, index);
                if (!(curveIndex2 > sourceIndex)) { break; }
            }
            pointSect.X = x2;
            pointSect.Y = interPointY;
            return pointSect;
        }
        /// <summary>
        /// 寻找符合工况点的曲线的交点,校正 20180320
        /// </summary>
        /// <param name="CurveExpress">曲线地址</param>
        /// <param name="simularPoint">工况点</param>
        /// <returns></returns>
        protected static FeatPoint GetSectPointGeneral(CurveExpress CurveExpress, FeatPoint simularPoint, double index)
        {
            // A null curve or a flow under 1 gives the zero point.
            FeatPoint pointSect = new FeatPoint(0, 0);
            if (CurveExpress == null) { return pointSect; }
            if (simularPoint.X < 1) { return pointSect; }
            double maxSectionQ = CurveExpress.RangeMax;
            double maxSectionH = FitCurveHelper.GetFitPointY(CurveExpress, maxSectionQ);
            double maxCurveIndex = maxSectionH / Math.Pow(maxSectionQ, index);
            double sourceIndex = simularPoint.Y / Math.Pow(simularPoint.X, index);
            // If the curve's ratio at its range end is above the duty ratio, the path meets beyond
            // the range and the zero point is returned. Example with index 2: end (100, 20) gives
            // 0.002, and duty point (50, 4) gives 0.0016, so there is no hit.
            if (maxCurveIndex > sourceIndex)
            {
                return pointSect;
            }
            if (Math.Abs(index - 1) < 0.01)
            {
                return GetSectPointLine(CurveExpress, simularPoint);
            }
            else if (Math.Abs(index - 2) < 0.01)
            {
                return GetSectPointParabola(CurveExpress, simularPoint);
            }
            if (sourceIndex < 0.000001)
            {
                return pointSect;
            }
            // Marches in 1000 steps toward RangeMax and returns the first sample at or below the
            // duty ratio, so the result is accurate to one step.
            double step = (CurveExpress.RangeMax - simularPoint.X) / 1000.0;
            double x2 = simularPoint.X;
            double interPointY = 0;
            while (true)
            {
                x2 = x2 + step;
                interPointY = FitCurveHelper.GetFitPointY(CurveExpress, x2);
                double curveIndex2 = interPointY / Math.Pow(x2, index);
                if (!(curveIndex2 > sourceIndex)) { break; }
            }
            pointSect.X = x2;
            pointSect.Y = interPointY;
            return pointSect;
        }
        /// <summary>
        /// 寻找符合工况点的曲线的交点,校正 20180320
        /// </summary>
        /// <param name="CurveExpress">曲线地址</param>
        /// <param name="simularPoint">工况点</param>
        /// <returns></returns>
        protected static FeatPoint GetSectPointGeneral(CurveExpress curveExpress, FeatPoint simularPoint, double index, double ratioIgnore)
        {
            FeatPoint pointSect = new FeatPoint(0, 0);
            if (curveExpress == null) { return pointSect; }
            // A flow under 1 returns the zero-flow point: the first define point for through-point
            // curves, and otherwise the fitted head at flow 0.
            if (simularPoint.X < 1)
            {
                if (curveExpress.CurveFitType == eCurveFitType.ThroughPoint)
                {
                    return curveExpress.DefinePoints.First();
                }
                return new FeatPoint(0, FitCurveHelper.GetFitPointY(curveExpress, 0.0));
            }
            // A head under 0.1 returns the last define point for through-point curves, and the
            // zero point otherwise.
            if (simularPoint.Y < 0.1)
            {
                if (curveExpress.CurveFitType == eCurveFitType.ThroughPoint)
                {
                    return curveExpress.DefinePoints.Last();
                }
                return pointSect;
            }
            // Works on a new CurveExpress built from the input. When the path meets beyond the
            // range, only that object's RangeMax is multiplied by ratioIgnore. Example: 100 with
            // 1.2 becomes 120 before the search.
            var cert = new CurveExpress(curveExpress);
            double maxSectionQ = cert.RangeMax;
            double maxSectionH = FitCurveHelper.GetFitPointY(cert, maxSectionQ);
            double maxCurveIndex = maxSectionH / Math.Pow(maxSectionQ, index);
            double sourceIndex = simularPoint.Y / Math.Pow(simularPoint.X, index);
            if (maxCurveIndex > sourceIndex)
            {
                cert.RangeMax = cert.RangeMax * ratioIgnore;
            }
            if (Math.Abs(index - 1) < 0.01)
            {
                return GetSectPointLine(cert, simularPoint);
            }
            else if (Math.Abs(index - 2) < 0.01)
            {
                return GetSectPointParabola(cert, simularPoint);
            }
            if (sourceIndex < 0.000001)
            {
                return pointSect;
            }
            double step = (cert.RangeMax - simularPoint.X) / 1000.0;
            double x2 = simularPoint.X;
            double interPointY = 0;
            while (true)
            {
                x2 = x2 + step;
                interPointY = FitCurveHelper.GetFitPointY(cert, x2);
                double curveIndex2 = interPointY / Math.Pow(x2, index);
                if (!(curveIndex2 > sourceIndex)) { break; }
            }
            pointSect.X = x2;
            pointSect.Y = interPointY;
            return pointSect;
        }

        /// <summary>
        /// Builds a parabola through the QH point at the given flow. It is sampled at pointNumber
        /// even flows, from that flow scaled by GetQ from max_d2 to min_d2 up to the given flow,
        /// with both ends included. Example: 100 scaled to 80 with 12 points gives a step of 20 /
        /// 11 ≈ 1.82.
        /// </summary>
        public virtual FeatPointList GetMinFlowCurve(CurveExpress qh_curve, double min_flow_in_origin_curve_q, double max_d2, double min_d2, int pointNumber = 12)
        {
            double h = FitCurveHelper.GetFitPointY(qh_curve, min_flow_in_origin_curve_q);
            ParabolaCurveHelper_Z_4Chart parabola = new ParabolaCurveHelper_Z_4Chart(min_flow_in_origin_curve_q, h);
            FeatPointList newQHPoints = new FeatPointList();
            double newMaxQ=  this.GetQ(min_flow_in_origin_curve_q, max_d2, min_d2);
            var step = (min_flow_in_origin_curve_q - newMaxQ) / (pointNumber - 1);
            for (int i = 0; i < pointNumber; i++)
            {
                var qi = newMaxQ + step * i;
                var hi = parabola.GetY(qi);
                newQHPoints.Add(new FeatPoint(qi, hi));
            }
            return newQHPoints;
        }
    }
}
