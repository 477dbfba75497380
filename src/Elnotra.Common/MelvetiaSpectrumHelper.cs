using System;
using System.Collections.Generic;
using System.Linq;
using Elnotra.Model;

namespace Elnotra.Common
{
    /// <summary>
    /// 零效率曲线帮助类
    /// </summary>
    public class MelvetiaSpectrumHelper
    {
        #region "--------------------------------  CalcBoundaryPoints(计算零效率边界点)  --------------------------------"
        /// <summary>
        /// 计算零效率边界点
        /// </summary>
        /// <param name="curveQH">
        /// 曲线（曲线定义方式为拟合型）
        /// </param>
        /// <param name="spectrumParas">
        /// 零效率参数
        /// </param>
        /// <param name="maxCurveStartPt">
        /// 原始零效率曲线起点
        /// </param>
        /// <param name="maxCurveEndPt">
        /// 原始零效率曲线终点
        /// </param>
        /// <param name="minCurveStartPt">
        /// 效率下降后零效率曲线起点
        /// </param>
        /// <param name="minCurveEndPt">
        /// 效率下降后零效率曲线终点
        /// </param>
        /// <param name="origin">
        /// origin的情况为：
        /// (1) 对于等速零效率，origin表示性能表转速；
        /// (2) 对于等切零效率，origin表示性能表直径；
        /// (3) 对于等速边界处性能参数，origin表示性能表转速；
        /// (4) 对于等切边界处性能参数，origin表示性能表直径。
        /// </param>
        /// <returns>
        /// 返回 true 表示成功， false 表示失败
        /// </returns>
        public static bool CalcBoundaryPoints(
            List<FeatPoint> curveQH,
            MelvetiaSpectrumParas spectrumParas,
            double origin,
            ref FeatPoint maxCurveStartPt,
            ref FeatPoint maxCurveEndPt,
            ref FeatPoint minCurveStartPt,
            ref FeatPoint minCurveEndPt)
        {
            // A list with fewer than four points returns false before any conversion. All four ref
            // points then keep whatever values the caller passed in, so the caller must check the
            // result before reading them.
            if (curveQH == null || curveQH.Count() < 4)
            {
                return false;
            }
            // Converts the point list to a CurveExpress and hands everything to the CurveExpress
            // overload. That overload does the remaining checks on the parameters and the origin,
            // and computes all four corners.
            return CalcBoundaryPoints(
                CurveExpressConver.ToParameter(curveQH),
                spectrumParas,
                origin,
                ref maxCurveStartPt,
                ref maxCurveEndPt,
                ref minCurveStartPt,
                ref minCurveEndPt);
        }

        /// <summary>
        /// 计算零效率边界点
        /// </summary>
        /// <param name="max_curveQH">
        /// 遮断曲线
        /// </param>
        /// <param name="spectrumParas">
        /// 零效率参数
        /// </param>
        /// <param name="maxCurveStartPt">
        /// 原始零效率曲线的中止线端点
        /// </param>
        /// <param name="maxCurveEndPt">
        /// 原始零效率曲线的中止线端点
        /// </param>
        /// <param name="minCurveStartPt">
        /// 效率下降后零效率曲线的中止线端点
        /// </param>
        /// <param name="minCurveEndPt">
        /// 效率下降后零效率曲线的中止线端点
        /// </param>
        /// <param name="origin">
        /// origin的情况为：
        /// (1) 对于等速零效率，origin表示性能表转速；
        /// (2) 对于等切零效率，origin表示性能表直径；
        /// (3) 对于等速边界处性能参数，origin表示性能表转速；
        /// (4) 对于等切边界处性能参数，origin表示性能表直径。
        /// </param>
        /// <returns>
        /// 返回 true 表示成功， false 表示失败
        /// </returns>
        public static bool CalcBoundaryPoints(
            CurveExpress max_curveQH,
            MelvetiaSpectrumParas spectrumParas,
            double origin,
            ref FeatPoint maxCurveStartPt,
            ref FeatPoint maxCurveEndPt,
            ref FeatPoint minCurveStartPt,
            ref FeatPoint minCurveEndPt)
        {
            // Each guard returns false without writing any ref point. A false result therefore
            // says nothing about the contents of the four points.
            if (max_curveQH == null)
            {
                return false;
            }
            if (spectrumParas == null)
            {
                return false;
            }
            // This overload rejects an origin below 2. The GetMinCurveQH and IsInner paths in this
            // class use 10 as their floor instead.
            if (origin < 2d)
            {
                return false;
            }
            // The ChangeMax branch runs only when ChangeMax has a value strictly greater than
            // origin; a ChangeMax equal to origin takes the plain branch. In this branch the upper
            // corners are moved from origin to ChangeMax. The lower corners are moved from origin
            // to ChangeMin, starting from the same unmoved range-end points, not from the moved
            // upper corners.
            if (spectrumParas.ChangeMax.HasValue == true
                && spectrumParas.ChangeMax.Value > origin)
            {
                // One calculator, chosen from spectrumParas, converts both the upper and the lower
                // corners. Both therefore follow the same kind of mapping.
                SimuBaseCalculater calc = SimularHelper.GetCalculater(spectrumParas);
                double changeMax = spectrumParas.ChangeMax.Value;
                // 高效率边界点
                double maxAreaStartQ = spectrumParas.RangeMinQ;
                // The heads at both range ends are read off the fitted curve before any mapping.
                // These two unmoved (Q, H) pairs are the single source for all four corners in
                // this branch.
                double maxAreaStartH = FitCurveHelper.GetFitPointY(max_curveQH, maxAreaStartQ);
                double maxAreaEndQ = spectrumParas.RangeMaxQ;
                double maxAreaEndH = FitCurveHelper.GetFitPointY(max_curveQH, maxAreaEndQ);
                // GetQ and GetH take the base value, the origin and the target value. With
                // changeMax as the target they give the corners of the upper curve after it is
                // moved.
                maxCurveStartPt.X = calc.GetQ(maxAreaStartQ, origin, changeMax);
                maxCurveStartPt.Y = calc.GetH(maxAreaStartH, origin, changeMax);
                maxCurveEndPt.X = calc.GetQ(maxAreaEndQ, origin, changeMax);
                maxCurveEndPt.Y = calc.GetH(maxAreaEndH, origin, changeMax);
                // 低效率边界点
                minCurveStartPt.X = calc.GetQ(maxAreaStartQ, origin, spectrumParas.ChangeMin);
                // The lower corners reuse the unmoved base pairs with ChangeMin as the target.
                // Example: the base start pair is mapped once to changeMax for maxCurveStartPt,
                // and separately to ChangeMin for minCurveStartPt.
                minCurveStartPt.Y = calc.GetH(maxAreaStartH, origin, spectrumParas.ChangeMin);
                minCurveEndPt.X = calc.GetQ(maxAreaEndQ, origin, spectrumParas.ChangeMin);
                minCurveEndPt.Y = calc.GetH(maxAreaEndH, origin, spectrumParas.ChangeMin);
                // The early return keeps the code below from running. That code would overwrite
                // the upper corners with unmoved values.
                return true;
            }
            // 高效率边界点
            maxCurveStartPt.X = spectrumParas.RangeMinQ;
            // Without a usable ChangeMax, the upper corners sit on the fitted curve itself: X is
            // RangeMinQ or RangeMaxQ, and Y is the curve's head at that X.
            maxCurveStartPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveStartPt.X);
            maxCurveEndPt.X = spectrumParas.RangeMaxQ;
            maxCurveEndPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveEndPt.X);
            // The lower corners are the upper corners mapped from origin to ChangeMin, both X and
            // Y, through GetQ and GetH. No second curve is consulted here.
            SimuBaseCalculater calc2 = SimularHelper.GetCalculater(spectrumParas);
            minCurveStartPt.X = calc2.GetQ(maxCurveStartPt.X, origin, spectrumParas.ChangeMin);
            minCurveStartPt.Y = calc2.GetH(maxCurveStartPt.Y, origin, spectrumParas.ChangeMin);
            minCurveEndPt.X = calc2.GetQ(maxCurveEndPt.X, origin, spectrumParas.ChangeMin);
            minCurveEndPt.Y = calc2.GetH(maxCurveEndPt.Y, origin, spectrumParas.ChangeMin);
            return true;
        }

        /// <summary>
        /// 计算零效率边界点
        /// </summary>
        /// <param name="max_curveQH">
        /// 遮断曲线
        /// </param>
        /// <param name="spectrumParas">
        /// 零效率参数
        /// </param>
        /// <param name="subSimuCurveList">
        /// 仿真分段曲线参数
        /// </param>
        /// <param name="maxCurveStartPt">
        /// 原始零效率曲线的中止线端点
        /// </param>
        /// <param name="maxCurveEndPt">
        /// 原始零效率曲线的中止线端点
        /// </param>
        /// <param name="minCurveStartPt">
        /// 效率下降后零效率曲线的中止线端点
        /// </param>
        /// <param name="minCurveEndPt">
        /// 效率下降后零效率曲线的中止线端点
        /// </param>
        /// <returns>
        /// 返回 true 表示成功， false 表示失败
        /// </returns>
        public static bool CalcBoundaryPoints(
            CurveExpress max_curveQH,
            MelvetiaSpectrumParas spectrumParas,
            SubSimuCurveParaGrpList subSimuCurveList,
            double origin,
            ref FeatPoint maxCurveStartPt,
            ref FeatPoint maxCurveEndPt,
            ref FeatPoint minCurveStartPt,
            ref FeatPoint minCurveEndPt)
        {
            // With a null or empty group list this overload gives exactly what the overload
            // without a list gives. It delegates, and that overload does the guards.
            if (subSimuCurveList == null || subSimuCurveList.Count() == 0)
            {
                return CalcBoundaryPoints(
                    max_curveQH,
                    spectrumParas,
                    origin,
                    ref maxCurveStartPt,
                    ref maxCurveEndPt,
                    ref minCurveStartPt,
                    ref minCurveEndPt);
            }
            // The guards are repeated because the delegating branch above is skipped whenever the
            // list has entries.
            if (max_curveQH == null)
            {
                return false;
            }
            if (spectrumParas == null)
            {
                return false;
            }
            if (origin < 2d)
            {
                return false;
            }
            // The upper corners are computed exactly as in the overload without a list. Only the
            // way the lower corners get their heads can differ.
            if (spectrumParas.ChangeMax.HasValue == true
                && spectrumParas.ChangeMax.Value > origin)
            {
                double changeMax = spectrumParas.ChangeMax.Value;
                SimuBaseCalculater calc = SimularHelper.GetCalculater(spectrumParas);
                // 高效率边界点
                double maxAreaStartQ = spectrumParas.RangeMinQ;
                double maxAreaStartH = FitCurveHelper.GetFitPointY(max_curveQH, maxAreaStartQ);
                double maxAreaEndQ = spectrumParas.RangeMaxQ;
                double maxAreaEndH = FitCurveHelper.GetFitPointY(max_curveQH, maxAreaEndQ);
                maxCurveStartPt.X = calc.GetQ(maxAreaStartQ, origin, changeMax);
                maxCurveStartPt.Y = calc.GetH(maxAreaStartH, origin, changeMax);
                maxCurveEndPt.X = calc.GetQ(maxAreaEndQ, origin, changeMax);
                maxCurveEndPt.Y = calc.GetH(maxAreaEndH, origin, changeMax);
                // 低效率边界点
                if (spectrumParas.ChangeMin >= subSimuCurveList.Last().CurvePara)
                {
                    // Only the last group in the list is compared. When ChangeMin is at or above
                    // its CurvePara, the lower corners keep X from GetQ but take Y from that last
                    // group's own curve. Example: last CurvePara 200 with ChangeMin 200 or 210
                    // takes this path; ChangeMin 190 falls through to the GetH mapping below.
                    var cutCurveQH = subSimuCurveList.Last().CurveExpressQH;
                    minCurveStartPt.X = calc.GetQ(maxAreaStartQ, origin, spectrumParas.ChangeMin);
                    // The head is read from cutCurveQH at the already mapped Q. The lower start
                    // corner therefore lies on that group's curve rather than on a GetH result.
                    minCurveStartPt.Y = FitCurveHelper.GetFitPointY(cutCurveQH, minCurveStartPt.X);

                    minCurveEndPt.X = calc.GetQ(maxAreaEndQ, origin, spectrumParas.ChangeMin);
                    minCurveEndPt.Y = FitCurveHelper.GetFitPointY(cutCurveQH, minCurveEndPt.X);
                    return true;
                }
                // Below the last group's CurvePara, the lower corners are mapped with GetQ and
                // GetH from the unmoved range-end pairs, as in the overload without a list.
                minCurveStartPt.X = calc.GetQ(maxAreaStartQ, origin, spectrumParas.ChangeMin);
                minCurveStartPt.Y = calc.GetH(maxAreaStartH, origin, spectrumParas.ChangeMin);
                minCurveEndPt.X = calc.GetQ(maxAreaEndQ, origin, spectrumParas.ChangeMin);
                minCurveEndPt.Y = calc.GetH(maxAreaEndH, origin, spectrumParas.ChangeMin);
                return true;
            }
            // 高效率边界点
            maxCurveStartPt.X = spectrumParas.RangeMinQ;
            // Without a usable ChangeMax, the upper corners are read straight off the fitted curve
            // at the two range ends.
            maxCurveStartPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveStartPt.X);
            maxCurveEndPt.X = spectrumParas.RangeMaxQ;
            maxCurveEndPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveEndPt.X);
            // 低效率边界点
            if (spectrumParas.ChangeMin >= subSimuCurveList.Last().CurvePara)
            {
                // This is the same last-group test as in the ChangeMax branch. Here X comes from
                // mapping the unmoved upper corners, and Y is read from the last group's curve at
                // that X.
                var cutCurveQH = subSimuCurveList.Last().CurveExpressQH;
                SimuBaseCalculater calc = SimularHelper.GetCalculater(spectrumParas);
                minCurveStartPt.X = calc.GetQ(maxCurveStartPt.X, origin, spectrumParas.ChangeMin);
                minCurveStartPt.Y = FitCurveHelper.GetFitPointY(cutCurveQH, minCurveStartPt.X);
                minCurveEndPt.X = calc.GetQ(maxCurveEndPt.X, origin, spectrumParas.ChangeMin);
                minCurveEndPt.Y = FitCurveHelper.GetFitPointY(cutCurveQH, minCurveEndPt.X);
                return true;
            }
            // Fallback when ChangeMin is below the last group's CurvePara: both coordinates of the
            // lower corners are GetQ/GetH mappings of the upper corners.
            SimuBaseCalculater calc2 = SimularHelper.GetCalculater(spectrumParas);
            minCurveStartPt.X = calc2.GetQ(maxCurveStartPt.X, origin, spectrumParas.ChangeMin);
            minCurveStartPt.Y = calc2.GetH(maxCurveStartPt.Y, origin, spectrumParas.ChangeMin);
            minCurveEndPt.X = calc2.GetQ(maxCurveEndPt.X, origin, spectrumParas.ChangeMin);
            minCurveEndPt.Y = calc2.GetH(maxCurveEndPt.Y, origin, spectrumParas.ChangeMin);
            return true;
        }

        /// <summary>
        /// 计算零效率边界点
        /// </summary>
        /// <param name="max_curveQH">遮断曲线</param>
        /// <param name="min_curveQH">允许下降后的遮断曲线</param>
        /// <param name="spectrumParas">
        /// 零效率参数
        /// </param>
        /// <param name="origin">等速的话就是速度，等切的话就是切割直径</param>
        /// <param name="maxCurveStartPt">原始零效率曲线的中止线端点</param>
        /// <param name="maxCurveEndPt">原始零效率曲线的中止线端点</param>
        /// <param name="minCurveStartPt">效率下降后零效率曲线的中止线端点</param>
        /// <param name="minCurveEndPt">效率下降后零效率曲线的中止线端点</param>
        /// <returns>
        /// 返回 true 表示成功， false 表示失败
        /// </returns>
        public static bool CalcBoundaryPoints(
            CurveExpress max_curveQH,
            CurveExpress min_curveQH,
            MelvetiaSpectrumParas spectrumParas,
            double origin,
            ref FeatPoint maxCurveStartPt,
            ref FeatPoint maxCurveEndPt,
            ref FeatPoint minCurveStartPt,
            ref FeatPoint minCurveEndPt)
        {
            // This overload has no lower bound on origin, and min_curveQH may be null. A null
            // lower curve switches the lower corners to plain GetQ/GetH mapping.
            if (max_curveQH == null)
            {
                return false;
            }
            if (spectrumParas == null)
            {
                return false;
            }
            // One calculator is built up front and serves both the ChangeMax branch and the plain
            // branch.
            SimuBaseCalculater calc = SimularHelper.GetCalculater(spectrumParas);
            // This is the same ChangeMax test as in the other overloads: ChangeMax must exist and
            // be strictly greater than origin.
            if (spectrumParas.ChangeMax.HasValue == true
                && spectrumParas.ChangeMax.Value > origin)
            {
                // 高效率边界点
                double changeMax = spectrumParas.ChangeMax.Value;
                // The range ends and their heads on max_curveQH are taken before mapping. They
                // feed both the upper corners and the X of the lower corners.
                double maxAreaStartQ = spectrumParas.RangeMinQ;
                double maxAreaStartH = FitCurveHelper.GetFitPointY(max_curveQH, maxAreaStartQ);
                double maxAreaEndQ = spectrumParas.RangeMaxQ;
                double maxAreaEndH = FitCurveHelper.GetFitPointY(max_curveQH, maxAreaEndQ);
                // The upper corners are the unmoved range-end pairs mapped from origin to
                // changeMax.
                maxCurveStartPt.X = calc.GetQ(maxAreaStartQ, origin, changeMax);
                maxCurveStartPt.Y = calc.GetH(maxAreaStartH, origin, changeMax);
                maxCurveEndPt.X = calc.GetQ(maxAreaEndQ, origin, changeMax);
                maxCurveEndPt.Y = calc.GetH(maxAreaEndH, origin, changeMax);
                // 低效率边界点
                if (min_curveQH != null)
                {
                    // When a lower curve is supplied, X comes from GetQ and Y is min_curveQH
                    // evaluated at that X. The lower corners then lie exactly on the supplied
                    // curve, which IsInner relies on when it passes the same curve to its floor
                    // checks.
                    minCurveStartPt.X = calc.GetQ(maxAreaStartQ, origin, spectrumParas.ChangeMin);
                    minCurveStartPt.Y = FitCurveHelper.GetFitPointY(min_curveQH, minCurveStartPt.X);
                    minCurveEndPt.X = calc.GetQ(maxAreaEndQ, origin, spectrumParas.ChangeMin);
                    minCurveEndPt.Y = FitCurveHelper.GetFitPointY(min_curveQH, minCurveEndPt.X);
                    return true;
                }
                // With no lower curve, the lower corners fall back to GetQ/GetH mappings of the
                // unmoved range-end pairs.
                minCurveStartPt.X = calc.GetQ(maxAreaStartQ, origin, spectrumParas.ChangeMin);
                minCurveStartPt.Y = calc.GetH(maxAreaStartH, origin, spectrumParas.ChangeMin);
                minCurveEndPt.X = calc.GetQ(maxAreaEndQ, origin, spectrumParas.ChangeMin);
                minCurveEndPt.Y = calc.GetH(maxAreaEndH, origin, spectrumParas.ChangeMin);
                return true;
            }
            // 高效率边界点
            maxCurveStartPt.X = spectrumParas.RangeMinQ;
            // Plain branch: the upper corners are the fitted curve's points at RangeMinQ and
            // RangeMaxQ.
            maxCurveStartPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveStartPt.X);
            maxCurveEndPt.X = spectrumParas.RangeMaxQ;
            maxCurveEndPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveEndPt.X);
            // 低效率边界点
            if (min_curveQH != null)
            {
                // The lower X values are the upper corners' Q mapped to ChangeMin, and the heads
                // are read from min_curveQH at those X values.
                minCurveStartPt.X = calc.GetQ(maxCurveStartPt.X, origin, spectrumParas.ChangeMin);
                minCurveStartPt.Y = FitCurveHelper.GetFitPointY(min_curveQH, minCurveStartPt.X);
                minCurveEndPt.X = calc.GetQ(maxCurveEndPt.X, origin, spectrumParas.ChangeMin);
                minCurveEndPt.Y = FitCurveHelper.GetFitPointY(min_curveQH, minCurveEndPt.X);
                return true;
            }
            // Without a lower curve, both coordinates of the lower corners are mapped from the
            // upper corners.
            minCurveStartPt.X = calc.GetQ(maxCurveStartPt.X, origin, spectrumParas.ChangeMin);
            minCurveStartPt.Y = calc.GetH(maxCurveStartPt.Y, origin, spectrumParas.ChangeMin);
            minCurveEndPt.X = calc.GetQ(maxCurveEndPt.X, origin, spectrumParas.ChangeMin);
            minCurveEndPt.Y = calc.GetH(maxCurveEndPt.Y, origin, spectrumParas.ChangeMin);
            return true;
        }

        /// <summary>
        /// 计算零效率边界点
        /// </summary>
        /// <param name="max_curveQH">最高效率曲线（拟合曲线）</param>
        /// <param name="spectrumParas">零效率参数</param>
        /// <param name="origin">等速的话就是速度，等切的话就是切割直径</param>
        /// <param name="cutCurveList">被切割的性能输入参数</param>
        /// <param name="maxCurveStartPt">原始零效率曲线的中止线端点</param>
        /// <param name="maxCurveEndPt">原始零效率曲线的中止线端点</param>
        /// <param name="minCurveStartPt">效率下降后零效率曲线的中止线端点</param>
        /// <param name="minCurveEndPt">效率下降后零效率曲线的中止线端点</param>
        /// <returns>
        /// 返回 true 表示成功， false 表示失败
        /// </returns>
        public static bool CalcBoundaryPoints(
            CurveExpress max_curveQH,
            MelvetiaSpectrumParas spectrumParas,
            double origin,
            SubSimuCurveParaGrpList cutCurveList,
            ref FeatPoint maxCurveStartPt,
            ref FeatPoint maxCurveEndPt,
            ref FeatPoint minCurveStartPt,
            ref FeatPoint minCurveEndPt)
        {
            // A null or empty cut list makes this overload identical to the one without it.
            if (cutCurveList == null || cutCurveList.Count == 0)
            {
                return CalcBoundaryPoints(
                    max_curveQH,
                    spectrumParas,
                    origin,
                    ref maxCurveStartPt,
                    ref maxCurveEndPt,
                    ref minCurveStartPt,
                    ref minCurveEndPt);
            }
            // The guards match the single-parameter overloads and return false before any ref
            // point is written.
            if (max_curveQH == null)
            {
                return false;
            }
            if (spectrumParas == null)
            {
                return false;
            }
            // As in the other CalcBoundaryPoints overloads, an origin below 2 is rejected.
            if (origin < 2d)
            {
                return false;
            }
            // The calculator is created once and used for the corner mapping, the curve mapping
            // and the intersections.
            SimuBaseCalculater calc = SimularHelper.GetCalculater(spectrumParas);
            if (spectrumParas.ChangeMax.HasValue == true
                && spectrumParas.ChangeMax.Value > origin)
            {
                // 高效率边界点
                double changeMax = spectrumParas.ChangeMax.Value;
                // The range-end pairs come from the unmoved max_curveQH before mapping to
                // changeMax.
                double maxAreaStartQ = spectrumParas.RangeMinQ;
                double maxAreaStartH = FitCurveHelper.GetFitPointY(max_curveQH, maxAreaStartQ);
                double maxAreaEndQ = spectrumParas.RangeMaxQ;
                double maxAreaEndH = FitCurveHelper.GetFitPointY(max_curveQH, maxAreaEndQ);
                // The upper corners are moved from origin to changeMax, as in the other overloads.
                maxCurveStartPt.X = calc.GetQ(maxAreaStartQ, origin, changeMax);
                maxCurveStartPt.Y = calc.GetH(maxAreaStartH, origin, changeMax);
                maxCurveEndPt.X = calc.GetQ(maxAreaEndQ, origin, changeMax);
                maxCurveEndPt.Y = calc.GetH(maxAreaEndH, origin, changeMax);
                // 低效率边界点
                var minCurveQH = calc.GetSimuPointQH(
                    max_curveQH,
                    origin,
                    spectrumParas.ChangeMin,
                    eSimuCurveSelectMethod.任意,
                    cutCurveList);
                // The lower curve is the unmoved max_curveQH mapped from origin to ChangeMin by
                // GetSimuPointQH, with select method 任意 and the cut list. Each lower corner is the
                // GetSectPoint of that curve with an upper corner. GetSectPoint returns a whole
                // FeatPoint that replaces the ref value.
                minCurveStartPt = calc.GetSectPoint(minCurveQH, maxCurveStartPt);
                // The end corner uses the same lower curve as the start corner, so both lower
                // corners lie on one curve.
                minCurveEndPt = calc.GetSectPoint(minCurveQH, maxCurveEndPt);
                return true;
            }
            // 高效率边界点
            maxCurveStartPt.X = spectrumParas.RangeMinQ;
            // Plain branch: the upper corners lie on the fitted curve at the range ends.
            maxCurveStartPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveStartPt.X);
            maxCurveEndPt.X = spectrumParas.RangeMaxQ;
            maxCurveEndPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveEndPt.X);
            // 低效率边界点
            var minCurveQH2 = calc.GetSimuPointQH(
                max_curveQH,
                origin,
                spectrumParas.ChangeMin,
                eSimuCurveSelectMethod.任意,
                cutCurveList);
            // Both lower corners are GetSectPoint results for the mapped lower curve, one for each
            // unmoved upper corner.
            minCurveStartPt = calc.GetSectPoint(minCurveQH2, maxCurveStartPt);
            minCurveEndPt = calc.GetSectPoint(minCurveQH2, maxCurveEndPt);
            return true;
        }

        #region -- 根据最大效率曲线拟合式和零效率边界点计算两条规格化的零效率曲线 --

        /// <summary>
        /// 根据最大效率曲线拟合式和零效率边界点计算两条规格化的零效率曲线
        /// </summary>
        /// <param name="max_curveQH">最高效率曲线</param>
        /// <param name="spectParasCut">等切相似参数</param>
        /// <param name="maxD2">最大切割直径</param>
        /// <param name="spectParasSpeed">等速相似参数</param>
        /// <param name="maxSpeed">最大速度</param>
        /// <param name="maxCurveStartPt">最高效率零效率曲线起始点</param>
        /// <param name="maxCurveEndPt">最高效率零效率曲线终止点</param>
        /// <param name="minCurveStartPt">允许最低效率零效率曲线起始点</param>
        /// <param name="minCurveEndPt">允许最低效率零效率曲线终止点</param>
        /// <returns>
        /// 返回 true 表示成功， false 表示失败
        /// </returns>
        public static bool CalcBoundaryPoints(
            List<FeatPoint> max_curveQH,
            MelvetiaSpectrumParas spectParasCut,
            double maxD2,
            MelvetiaSpectrumParas spectParasSpeed,
            double maxSpeed,
            ref FeatPoint maxCurveStartPt,
            ref FeatPoint maxCurveEndPt,
            ref FeatPoint minCurveStartPt,
            ref FeatPoint minCurveEndPt)
        {
            // Converts the list without a point-count check and delegates to the two-parameter
            // CurveExpress overload. That overload does all the null and type checks.
            return CalcBoundaryPoints(
                CurveExpressConver.ToParameter(max_curveQH),
                spectParasCut,
                maxD2,
                spectParasSpeed,
                maxSpeed,
                ref maxCurveStartPt,
                ref maxCurveEndPt,
                ref minCurveStartPt,
                ref minCurveEndPt);
        }

        /// <summary>
        /// 根据最大效率曲线拟合式和零效率边界点计算两条规格化的零效率曲线
        /// </summary>
        /// <param name="max_curveQH">最大效率曲线</param>
        /// <param name="spectrumParas">单一零效率参数</param>
        /// <param name="maxD2">不切割时最大直径</param>
        /// <param name="spectParasSpeed">单一零效率参数</param>
        /// <param name="originSpeed">不改变速度时的标准速度直径</param>
        /// <param name="maxCurveStartPt">最高效率零效率曲线起始点</param>
        /// <param name="maxCurveEndPt">最高效率零效率曲线终止点</param>
        /// <param name="minCurveStartPt">允许最低效率零效率曲线起始点</param>
        /// <param name="minCurveEndPt">允许最低效率零效率曲线终止点</param>
        /// <returns>
        /// 返回 true 表示成功， false 表示失败
        /// </returns>
        public static bool CalcBoundaryPoints(
            CurveExpress max_curveQH,
            MelvetiaSpectrumParas spectrumParas,
            double maxD2,
            MelvetiaSpectrumParas spectParasSpeed,
            double originSpeed,
            ref FeatPoint maxCurveStartPt,
            ref FeatPoint maxCurveEndPt,
            ref FeatPoint minCurveStartPt,
            ref FeatPoint minCurveEndPt)
        {
            // A null curve returns false before any branch is chosen.
            if (max_curveQH == null)
            {
                return false;
            }
            // At least one parameter set must be given. The three branches below handle speed
            // only, cut only, and both.
            if (spectParasSpeed == null && spectrumParas == null)
            {
                return false;
            }
            if (spectParasSpeed != null && spectrumParas == null)
            {
                // Speed only: the set must carry the Speed type tag and originSpeed must be at
                // least 10. Otherwise false is returned and no point is written.
                if (spectParasSpeed.SpectrumType != (int)eSpectrumType.Speed)
                {
                    return false;
                }
                if (originSpeed < 10d)
                {
                    return false;
                }
                // Speed-only ChangeMax test: ChangeMax must exist and exceed originSpeed. When it
                // does, the upper corners are moved to ChangeMax and the lower corners to
                // ChangeMin, both from the unmoved range-end pairs.
                if (spectParasSpeed.ChangeMax.HasValue == true
                    && spectParasSpeed.ChangeMax.Value > originSpeed)
                {
                    SimuBaseCalculater calc = SimularHelper.GetCalculater(spectParasSpeed);
                    // 高效率边界点
                    double changeMax = spectParasSpeed.ChangeMax.Value;
                    // In the speed-only case the flow range comes from the speed set itself.
                    double maxAreaStartQ = spectParasSpeed.RangeMinQ;
                    double maxAreaStartH = FitCurveHelper.GetFitPointY(max_curveQH, maxAreaStartQ);
                    double maxAreaEndQ = spectParasSpeed.RangeMaxQ;
                    double maxAreaEndH = FitCurveHelper.GetFitPointY(max_curveQH, maxAreaEndQ);
                    // GetQ/GetH move the base pairs from originSpeed to changeMax to form the
                    // upper corners.
                    maxCurveStartPt.X = calc.GetQ(maxAreaStartQ, originSpeed, changeMax);
                    maxCurveStartPt.Y = calc.GetH(maxAreaStartH, originSpeed, changeMax);
                    maxCurveEndPt.X = calc.GetQ(maxAreaEndQ, originSpeed, changeMax);
                    maxCurveEndPt.Y = calc.GetH(maxAreaEndH, originSpeed, changeMax);
                    // 低效率边界点
                    minCurveStartPt.X = calc.GetQ(maxAreaStartQ, originSpeed, spectParasSpeed.ChangeMin);
                    // The lower corners use the same base pairs with the speed set's ChangeMin as
                    // the target.
                    minCurveStartPt.Y = calc.GetH(maxAreaStartH, originSpeed, spectParasSpeed.ChangeMin);
                    minCurveEndPt.X = calc.GetQ(maxAreaEndQ, originSpeed, spectParasSpeed.ChangeMin);
                    minCurveEndPt.Y = calc.GetH(maxAreaEndH, originSpeed, spectParasSpeed.ChangeMin);
                }
                else
                {
                    // 高效率边界点
                    maxCurveStartPt.X = spectParasSpeed.RangeMinQ;
                    // Without a usable ChangeMax, the upper corners sit on the fitted curve at the
                    // speed set's range ends.
                    maxCurveStartPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveStartPt.X);
                    maxCurveEndPt.X = spectParasSpeed.RangeMaxQ;
                    maxCurveEndPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveEndPt.X);
                    SimuBaseCalculater calc = SimularHelper.GetCalculater(spectParasSpeed);
                    // The lower corners are the upper corners mapped from originSpeed to
                    // ChangeMin.
                    minCurveStartPt.X = calc.GetQ(maxCurveStartPt.X, originSpeed, spectParasSpeed.ChangeMin);
                    minCurveStartPt.Y = calc.GetH(maxCurveStartPt.Y, originSpeed, spectParasSpeed.ChangeMin);
                    minCurveEndPt.X = calc.GetQ(maxCurveEndPt.X, originSpeed, spectParasSpeed.ChangeMin);
                    minCurveEndPt.Y = calc.GetH(maxCurveEndPt.Y, originSpeed, spectParasSpeed.ChangeMin);
                }
                // Both sub-branches of the speed-only case finish here with true.
                return true;
            }
            else if (spectParasSpeed == null && spectrumParas != null)
            {
                // Cut only: the set must carry the Cut type tag and maxD2 must be at least 10.
                // This branch never consults the cut set's ChangeMax, so the upper corners stay on
                // the fitted curve.
                if (spectrumParas.SpectrumType != (int)eSpectrumType.Cut)
                {
                    return false;
                }
                if (maxD2 < 10d)
                {
                    return false;
                }
                // 高效率边界点
                maxCurveStartPt.X = spectrumParas.RangeMinQ;
                // The upper corners are read from the fitted curve at the cut set's range ends.
                maxCurveStartPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveStartPt.X);
                maxCurveEndPt.X = spectrumParas.RangeMaxQ;
                maxCurveEndPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveEndPt.X);
                SimuBaseCalculater calc2 = SimularHelper.GetCalculater(spectrumParas);
                // The lower corners are the upper corners mapped from maxD2 to the cut set's
                // ChangeMin.
                minCurveStartPt.X = calc2.GetQ(maxCurveStartPt.X, maxD2, spectrumParas.ChangeMin);
                minCurveStartPt.Y = calc2.GetH(maxCurveStartPt.Y, maxD2, spectrumParas.ChangeMin);
                minCurveEndPt.X = calc2.GetQ(maxCurveEndPt.X, maxD2, spectrumParas.ChangeMin);
                minCurveEndPt.Y = calc2.GetH(maxCurveEndPt.Y, maxD2, spectrumParas.ChangeMin);
                return true;
            }
            else
            {
                // Reaching this branch means both sets are non-null, and each must carry its own
                // type tag.
                if (spectParasSpeed.SpectrumType != (int)eSpectrumType.Speed)
                {
                    return false;
                }
                if (spectrumParas.SpectrumType != (int)eSpectrumType.Cut)
                {
                    return false;
                }
                // Both reference values must be at least 10. Either one being too small returns
                // false.
                if (maxD2 < 10d || originSpeed < 10d)
                {
                    return false;
                }
                // Only the speed set's ChangeMax decides whether the upper corners are moved. The
                // flow range, however, comes from the cut set's RangeMinQ and RangeMaxQ.
                if (spectParasSpeed.ChangeMax.HasValue == true
                    && spectParasSpeed.ChangeMax.Value > originSpeed)
                {
                    // Two calculators are kept: one for the speed change and one for the diameter
                    // change. The lower corners pass through both of them in turn.
                    SimuBaseCalculater calcSpeed = SimularHelper.GetCalculater(spectParasSpeed);
                    SimuBaseCalculater calcCut = SimularHelper.GetCalculater(spectrumParas);
                    // 高效率边界点
                    double changeMax = spectParasSpeed.ChangeMax.Value;
                    // The range-end pairs use the cut set's Q limits on the unmoved fitted curve.
                    double maxAreaStartQ = spectrumParas.RangeMinQ;
                    double maxAreaStartH = FitCurveHelper.GetFitPointY(max_curveQH, maxAreaStartQ);
                    double maxAreaEndQ = spectrumParas.RangeMaxQ;
                    double maxAreaEndH = FitCurveHelper.GetFitPointY(max_curveQH, maxAreaEndQ);
                    // The upper corners are moved by speed only, from originSpeed to changeMax. No
                    // diameter mapping is applied to them.
                    maxCurveStartPt.X = calcSpeed.GetQ(maxAreaStartQ, originSpeed, changeMax);
                    maxCurveStartPt.Y = calcSpeed.GetH(maxAreaStartH, originSpeed, changeMax);
                    maxCurveEndPt.X = calcSpeed.GetQ(maxAreaEndQ, originSpeed, changeMax);
                    maxCurveEndPt.Y = calcSpeed.GetH(maxAreaEndH, originSpeed, changeMax);
                    // 低效率边界点
                    minCurveStartPt.X = calcSpeed.GetQ(maxAreaStartQ, originSpeed, spectParasSpeed.ChangeMin);
                    // Step one for the lower corners: move the base pairs by speed from
                    // originSpeed to the speed set's ChangeMin.
                    minCurveStartPt.Y = calcSpeed.GetH(maxAreaStartH, originSpeed, spectParasSpeed.ChangeMin);
                    minCurveEndPt.X = calcSpeed.GetQ(maxAreaEndQ, originSpeed, spectParasSpeed.ChangeMin);
                    minCurveEndPt.Y = calcSpeed.GetH(maxAreaEndH, originSpeed, spectParasSpeed.ChangeMin);
                    // Step two feeds each speed-mapped value back in as the base for a diameter
                    // mapping from maxD2 to the cut set's ChangeMin. Example: a start Q becomes
                    // calcSpeed.GetQ(Q, originSpeed, speedMin) first, and that result is then
                    // passed to calcCut.GetQ with maxD2.
                    minCurveStartPt.X = calcCut.GetQ(minCurveStartPt.X, maxD2, spectrumParas.ChangeMin);
                    // The heads go through the same two steps, so X and Y of a lower corner stay
                    // paired.
                    minCurveStartPt.Y = calcCut.GetH(minCurveStartPt.Y, maxD2, spectrumParas.ChangeMin);
                    minCurveEndPt.X = calcCut.GetQ(minCurveEndPt.X, maxD2, spectrumParas.ChangeMin);
                    minCurveEndPt.Y = calcCut.GetH(minCurveEndPt.Y, maxD2, spectrumParas.ChangeMin);
                }
                else
                {
                    // 高效率边界点
                    maxCurveStartPt.X = spectrumParas.RangeMinQ;
                    // Without a usable speed ChangeMax, the upper corners lie on the fitted curve
                    // at the cut set's range ends.
                    maxCurveStartPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveStartPt.X);
                    maxCurveEndPt.X = spectrumParas.RangeMaxQ;
                    maxCurveEndPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveEndPt.X);
                    // Both calculators are again needed, because the lower corners are mapped by
                    // speed first and then by diameter.
                    SimuBaseCalculater calcSpeed = SimularHelper.GetCalculater(spectParasSpeed);
                    SimuBaseCalculater calcCut = SimularHelper.GetCalculater(spectrumParas);
                    // First the speed mapping of the upper corners to the speed set's ChangeMin.
                    minCurveStartPt.X = calcSpeed.GetQ(maxCurveStartPt.X, originSpeed, spectParasSpeed.ChangeMin);
                    minCurveStartPt.Y = calcSpeed.GetH(maxCurveStartPt.Y, originSpeed, spectParasSpeed.ChangeMin);
                    minCurveEndPt.X = calcSpeed.GetQ(maxCurveEndPt.X, originSpeed, spectParasSpeed.ChangeMin);
                    minCurveEndPt.Y = calcSpeed.GetH(maxCurveEndPt.Y, originSpeed, spectParasSpeed.ChangeMin);
                    // Then the diameter mapping of those results from maxD2 to the cut set's
                    // ChangeMin. Swapping the two steps would change the base each one sees.
                    minCurveStartPt.X = calcCut.GetQ(minCurveStartPt.X, maxD2, spectrumParas.ChangeMin);
                    minCurveStartPt.Y = calcCut.GetH(minCurveStartPt.Y, maxD2, spectrumParas.ChangeMin);
                    minCurveEndPt.X = calcCut.GetQ(minCurveEndPt.X, maxD2, spectrumParas.ChangeMin);
                    minCurveEndPt.Y = calcCut.GetH(minCurveEndPt.Y, maxD2, spectrumParas.ChangeMin);
                }
                // Both sub-branches of the combined case return true once all four corners are
                // written.
                return true;
            }
        }
        
        /// <summary>
        /// 根据最大效率曲线拟合式和零效率边界点计算两条规格化的零效率曲线
        /// </summary>
        /// <param name="max_curveQH">最大效率曲线</param>
        /// <param name="spectParasCut">单一零效率参数</param>
        /// <param name="maxD2">不切割时最大直径</param>
        /// <param name="spectParasSpeed">单一零效率参数</param>
        /// <param name="originSpeed">不改变速度时的标准速度直径</param>
        /// <param name="cutCurveList">被切割的性能输入参数</param>
        /// <param name="maxCurveStartPt">最高效率零效率曲线起始点</param>
        /// <param name="maxCurveEndPt">最高效率零效率曲线终止点</param>
        /// <param name="minCurveStartPt">允许最低效率零效率曲线起始点</param>
        /// <param name="minCurveEndPt">允许最低效率零效率曲线终止点</param>
        /// <returns>
        /// 返回 true 表示成功， false 表示失败
        /// </returns>
        public static bool CalcBoundaryPoints(
            CurveExpress max_curveQH,
            MelvetiaSpectrumParas spectParasCut,
            double maxD2,
            MelvetiaSpectrumParas spectParasSpeed,
            double originSpeed,
            SubSimuCurveParaGrpList cutCurveList,
            ref FeatPoint maxCurveStartPt,
            ref FeatPoint maxCurveEndPt,
            ref FeatPoint minCurveStartPt,
            ref FeatPoint minCurveEndPt)
        {
            // A null or empty cut list delegates to the two-parameter overload without a list.
            if (cutCurveList == null || cutCurveList.Count == 0)
            {
                return CalcBoundaryPoints(
                    max_curveQH,
                    spectParasCut,
                    maxD2,
                    spectParasSpeed,
                    originSpeed,
                    ref maxCurveStartPt,
                    ref maxCurveEndPt,
                    ref minCurveStartPt,
                    ref minCurveEndPt);
            }
            // The guards mirror the overload without a list.
            if (max_curveQH == null)
            {
                return false;
            }
            if (spectParasSpeed == null && spectParasCut == null)
            {
                return false;
            }
            // In the speed-only case the cut list plays no part, and the results equal those of
            // the overload without a list.
            if (spectParasSpeed != null && spectParasCut == null)
            {
                if (spectParasSpeed.SpectrumType != (int)eSpectrumType.Speed)
                {
                    return false;
                }
                // Speed-only input needs originSpeed of at least 10.
                if (originSpeed < 10d)
                {
                    return false;
                }
                // Same speed-only ChangeMax handling: corners are mapped from the unmoved
                // range-end pairs to changeMax and ChangeMin.
                if (spectParasSpeed.ChangeMax.HasValue == true
                    && spectParasSpeed.ChangeMax.Value > originSpeed)
                {
                    // The calculator comes from the speed set.
                    SimuBaseCalculater calc = SimularHelper.GetCalculater(spectParasSpeed);
                    // 高效率边界点
                    double changeMax = spectParasSpeed.ChangeMax.Value;
                    double maxAreaStartQ = spectParasSpeed.RangeMinQ;
                    double maxAreaStartH = FitCurveHelper.GetFitPointY(max_curveQH, maxAreaStartQ);
                    double maxAreaEndQ = spectParasSpeed.RangeMaxQ;
                    double maxAreaEndH = FitCurveHelper.GetFitPointY(max_curveQH, maxAreaEndQ);
                    // The upper corners are moved to changeMax.
                    maxCurveStartPt.X = calc.GetQ(maxAreaStartQ, originSpeed, changeMax);
                    maxCurveStartPt.Y = calc.GetH(maxAreaStartH, originSpeed, changeMax);
                    maxCurveEndPt.X = calc.GetQ(maxAreaEndQ, originSpeed, changeMax);
                    maxCurveEndPt.Y = calc.GetH(maxAreaEndH, originSpeed, changeMax);
                    // 低效率边界点
                    minCurveStartPt.X = calc.GetQ(maxAreaStartQ, originSpeed, spectParasSpeed.ChangeMin);
                    // The lower corners are moved to the speed set's ChangeMin from the same base
                    // pairs.
                    minCurveStartPt.Y = calc.GetH(maxAreaStartH, originSpeed, spectParasSpeed.ChangeMin);
                    minCurveEndPt.X = calc.GetQ(maxAreaEndQ, originSpeed, spectParasSpeed.ChangeMin);
                    minCurveEndPt.Y = calc.GetH(maxAreaEndH, originSpeed, spectParasSpeed.ChangeMin);
                }
                else
                {
                    // 高效率边界点
                    maxCurveStartPt.X = spectParasSpeed.RangeMinQ;
                    // Without a usable ChangeMax, the upper corners lie on the fitted curve.
                    maxCurveStartPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveStartPt.X);
                    maxCurveEndPt.X = spectParasSpeed.RangeMaxQ;
                    maxCurveEndPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveEndPt.X);
                    SimuBaseCalculater calc = SimularHelper.GetCalculater(spectParasSpeed);
                    // The lower corners are the upper corners mapped by speed to ChangeMin.
                    minCurveStartPt.X = calc.GetQ(maxCurveStartPt.X, originSpeed, spectParasSpeed.ChangeMin);
                    minCurveStartPt.Y = calc.GetH(maxCurveStartPt.Y, originSpeed, spectParasSpeed.ChangeMin);
                    minCurveEndPt.X = calc.GetQ(maxCurveEndPt.X, originSpeed, spectParasSpeed.ChangeMin);
                    minCurveEndPt.Y = calc.GetH(maxCurveEndPt.Y, originSpeed, spectParasSpeed.ChangeMin);
                }
                // The speed-only case ends here with true.
                return true;
            }
            else if (spectParasSpeed == null && spectParasCut != null)
            {
                // In the cut-only case the cut set's ChangeMax is not consulted. The upper corners
                // always come straight from the fitted curve.
                if (spectParasCut.SpectrumType != (int)eSpectrumType.Cut)
                {
                    return false;
                }
                // The cut-only case needs maxD2 of at least 10.
                if (maxD2 < 10d)
                {
                    return false;
                }
                // 高效率边界点
                maxCurveStartPt.X = spectParasCut.RangeMinQ;
                // The upper corners are read from the fitted curve at the cut set's range ends.
                maxCurveStartPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveStartPt.X);
                maxCurveEndPt.X = spectParasCut.RangeMaxQ;
                maxCurveEndPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveEndPt.X);
                SimuBaseCalculater calc2 = SimularHelper.GetCalculater(spectParasCut);
                // The lower curve is the fitted curve mapped from maxD2 to the cut set's
                // ChangeMin, through GetSimuPointQH with select method 任意 and the cut list.
                CurveExpress minCurveQH = calc2.GetSimuPointQH(
                    max_curveQH,
                    maxD2,
                    spectParasCut.ChangeMin,
                    eSimuCurveSelectMethod.任意,
                    cutCurveList);
                // The lower corners are where GetSectPoint places each upper corner against that
                // mapped curve.
                minCurveStartPt = calc2.GetSectPoint(minCurveQH, maxCurveStartPt);
                minCurveEndPt = calc2.GetSectPoint(minCurveQH, maxCurveEndPt);
                return true;
            }
            else
            {
                // Combined case: both type tags must match before anything is computed.
                if (spectParasSpeed.SpectrumType != (int)eSpectrumType.Speed)
                {
                    return false;
                }
                if (spectParasCut.SpectrumType != (int)eSpectrumType.Cut)
                {
                    return false;
                }
                // Both reference values must be at least 10.
                if (maxD2 < 10d || originSpeed < 10d)
                {
                    return false;
                }
                // 高效率边界点
                maxCurveStartPt.X = spectParasCut.RangeMinQ;
                // In this overload the combined case never moves the upper corners by ChangeMax.
                // They are read off the fitted curve over the cut set's Q range.
                maxCurveStartPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveStartPt.X);
                maxCurveEndPt.X = spectParasCut.RangeMaxQ;
                maxCurveEndPt.Y = FitCurveHelper.GetFitPointY(max_curveQH, maxCurveEndPt.X);
                // Separate speed and cut calculators are needed for the two-stage lower curve.
                SimuBaseCalculater calcSpeed = SimularHelper.GetCalculater(spectParasSpeed);
                SimuBaseCalculater calcCut = SimularHelper.GetCalculater(spectParasCut);
                // The speed-mapped lower corners are computed from the upper corners with the
                // speed set's ChangeMin.
                minCurveStartPt.X = calcSpeed.GetQ(maxCurveStartPt.X, originSpeed, spectParasSpeed.ChangeMin);
                minCurveStartPt.Y = calcSpeed.GetH(maxCurveStartPt.Y, originSpeed, spectParasSpeed.ChangeMin);
                minCurveEndPt.X = calcSpeed.GetQ(maxCurveEndPt.X, originSpeed, spectParasSpeed.ChangeMin);
                minCurveEndPt.Y = calcSpeed.GetH(maxCurveEndPt.Y, originSpeed, spectParasSpeed.ChangeMin);
                // The lower curve is built in two stages. First the fitted curve is mapped by
                // speed to the speed set's ChangeMin, with 12 as the extra argument. Then that
                // curve is mapped by diameter to the cut set's ChangeMin, using the cut list.
                CurveExpress minCurveQH = calcSpeed.GetSimuPointQH(max_curveQH, originSpeed, spectParasSpeed.ChangeMin, 12);
                CurveExpress minCurveQH2 = calcCut.GetSimuPointQH(minCurveQH, maxD2, spectParasCut.ChangeMin, eSimuCurveSelectMethod.任意, cutCurveList);
                // The final lower corners are assigned from GetSectPoint of the two-stage curve
                // with each upper corner.
                minCurveStartPt = calcCut.GetSectPoint(minCurveQH2, maxCurveStartPt);
                minCurveEndPt = calcCut.GetSectPoint(minCurveQH2, maxCurveEndPt);
                return true;
            }
        }

        #endregion

        #endregion

        #region "--------------------------------  GetMinCurveQH(获取相似的最小效率曲线)  --------------------------------"

        /// <summary>
        /// 获取相似的最小效率曲线
        /// </summary>
        /// <param name="curveQH">最大相似曲线</param>
        /// <param name="spectrumParas">零效率参数</param>
        /// <param name="origin">
        /// origin的情况为：
        /// 等速的话就是速度，等切的话就是切割直径
        /// </param>
        /// <returns>最小的一条相似曲线</returns>
        public static List<FeatPoint> GetMinCurveQH(
            List<FeatPoint> curveQH,
            MelvetiaSpectrumParas spectrumParas,
            double origin)
        {
            // Returns null for fewer than four points, a null parameter set, or an origin below
            // 10. Callers must null-check the result.
            if (curveQH == null || curveQH.Count() < 4)
            {
                return null;
            }
            if (spectrumParas == null)
            {
                return null;
            }
            if (origin < 10d)
            {
                return null;
            }
            // The calculator kind follows the parameter set, so the same call serves speed and cut
            // parameters.
            SimuBaseCalculater calc = SimularHelper.GetCalculater(spectrumParas);
            // The point-list overload of GetSimuPointQH maps every point from origin to ChangeMin.
            // The result is a point list, not a curve.
            var minCurveQH = calc.GetSimuPointQH(curveQH, origin, spectrumParas.ChangeMin);
            return minCurveQH;
        }

        /// <summary>
        /// 获取相似的最小效率曲线
        /// </summary>
        /// <param name="curveQH">最大效率曲线</param>
        /// <param name="spectrumParas">零效率参数</param>
        /// <param name="origin">
        /// origin的情况为：
        /// 等速的话就是速度，等切的话就是切割直径
        /// </param>
        /// <returns>最小的一条效率相似曲线</returns>
        public static CurveExpress GetMinCurveQH(
            CurveExpress curveQH,
            MelvetiaSpectrumParas spectrumParas,
            double origin)
        {
            // Same guards as the list version, except that no point count applies to a
            // CurveExpress.
            if (curveQH == null)
            {
                return null;
            }
            if (spectrumParas == null)
            {
                return null;
            }
            if (origin < 10d)
            {
                return null;
            }
            // The calculator is taken from the parameter set.
            var calc = SimularHelper.GetCalculater(spectrumParas);
            // The curve overload of GetSimuPointQH is called with 12 as its fourth argument. This
            // is the same call shape IsInner uses to build its shifted curve.
            var minCurveQH = calc.GetSimuPointQH(curveQH, origin, spectrumParas.ChangeMin, 12);
            return minCurveQH;
        }

        /// <summary>
        /// 获取相似的最小效率曲线
        /// </summary>
        /// <param name="curveQH">最大效率曲线</param>
        /// <param name="spectrumParas">零效率参数</param>
        /// <param name="origin">
        /// origin的情况为：
        /// 等速的话就是速度，等切的话就是切割直径
        /// </param>
        /// <param name="cutCurveList">被切割的性能输入参数</param>
        /// <returns>最小的一条效率相似曲线</returns>
        public static CurveExpress GetMinCurveQH(
            CurveExpress curveQH,
            MelvetiaSpectrumParas spectrumParas,
            double origin,
            SubSimuCurveParaGrpList cutCurveList)
        {
            // Guards match the other GetMinCurveQH overloads and return null on failure.
            if (curveQH == null)
            {
                return null;
            }
            if (spectrumParas == null)
            {
                return null;
            }
            if (origin < 10d)
            {
                return null;
            }
            // The calculator is taken from the parameter set.
            var calc = SimularHelper.GetCalculater(spectrumParas);
            // The cut list and select method 任意 are forwarded to GetSimuPointQH. Unlike the other
            // overloads, this one does not fall back when the list is null or empty; the list is
            // passed on as it is.
            var minCurveQH = calc.GetSimuPointQH(
                curveQH,
                origin,
                spectrumParas.ChangeMin,
                eSimuCurveSelectMethod.任意,
                cutCurveList);
            return minCurveQH;
        }

        #endregion

        #region "--------------------------------  IsInner(判断设计点是否在先噢是范围内)  --------------------------------"
        /// <summary>
        /// 判断设计点是否在先噢是范围内
        /// </summary>
        /// <param name="curveQH">曲线</param>
        /// <param name="spectrumParas">零效率参数</param>
        /// <param name="designPoint">设计点</param>
        /// <param name="origin">
        /// origin的情况为：
        /// 等速的话就是速度，等切的话就是切割直径
        /// </param>
        /// <returns>
        /// 返回 true 表示成功， false 表示失败
        /// </returns>
        public static bool IsInner(
            List<FeatPoint> curveQH,
            MelvetiaSpectrumParas spectrumParas,
            FeatPoint designPoint,
            double origin)
        {
            // Fewer than four points returns false. The isOver flag set by the full overload is
            // dropped here, so callers cannot tell a too-high point from a too-low one.
            if (curveQH == null || curveQH.Count() < 4)
            {
                return false;
            }
            // The local flag only satisfies the ref parameter, and its value is discarded.
            bool isOver = true;
            return IsInner(
                CurveExpressConver.ToParameter(curveQH),
                spectrumParas,
                designPoint,
                origin,
                ref isOver);
        }

        /// <summary>
        /// 判断设计点是否在先噢是范围内
        /// </summary>
        /// <param name="curveQH">曲线（经过规格化的）</param>
        /// <param name="spectrumParas">零效率参数</param>
        /// <param name="designPoint">设计点</param>
        /// <param name="origin">
        /// origin的情况为：
        /// 等速的话就是速度，等切的话就是切割直径
        /// </param>
        /// <returns>
        /// 返回 true 表示成功， false 表示失败
        /// </returns>
        public static bool IsInner(
            CurveExpress curveQH, 
            MelvetiaSpectrumParas spectrumParas, 
            FeatPoint designPoint, 
            double origin)
        {
            // Wrapper for callers that need only the yes/no answer and not the over/under flag.
            bool isOver = true;
            return IsInner(curveQH, spectrumParas, designPoint, origin, ref isOver);
        }

        /// <summary>
        /// 判断设计点是否在先噢是范围内
        /// </summary>
        /// <param name="origin_curve_qh">性能表曲线</param>
        /// <param name="origin_spectrum_paras">相似零效率参数</param>
        /// <param name="design_point">设计点</param>
        /// <param name="origin_value">
        /// origin的情况为：
        /// 等速的话就是速度，等切的话就是切割直径
        /// </param>
        /// <param name="isOver">
        /// 任意效率点获取失败时，标识工况点效率过大还是过小，
        /// 默认为true，效率过大
        /// </param>
        /// <returns>
        /// 返回 true 表示成功， false 表示失败
        /// </returns>
        public static bool IsInner(
            CurveExpress origin_curve_qh,
            MelvetiaSpectrumParas origin_spectrum_paras,
            FeatPoint design_point,
            double origin_value,
            ref bool isOver)
        {
            // isOver is reset to true first, so every guard failure below leaves it true, just
            // like a point judged too high.
            isOver = true;
            if (origin_curve_qh == null)
            {
                return false;
            }
            if (origin_spectrum_paras == null)
            {
                return false;
            }
            // An origin below 10 or a design flow below 1 is rejected. Neither case reaches the
            // region checks.
            if (origin_value < 10d || design_point.X < 1)
            {
                return false;
            }
            // 此处进行等效处理
            // 对于等切，转化为在等切参数改变状态下的最高效率曲线
            // 对于等速不需要转化。
            CurveExpress curve_qh = null;
            MelvetiaSpectrumParas simu_paras = null;
            // When ChangeMax exceeds the origin, the test runs in a shifted frame. The curve is
            // mapped to changeMax, the Q range ends are mapped with GetQ, and a new parameter
            // object built from the original has ChangeMax cleared. That cleared ChangeMax makes
            // the later GetMinCurveQH and CalcBoundaryPoints calls take their plain branches
            // instead of moving the data a second time.
            if (origin_spectrum_paras.ChangeMax.HasValue == true
                && origin_spectrum_paras.ChangeMax.Value > origin_value)
            {
                double changeMax = origin_spectrum_paras.ChangeMax.Value;
                var calc = SimularHelper.GetCalculater(origin_spectrum_paras);
                // The curve overload of GetSimuPointQH is called with 12 as the fourth argument.
                // The shifted curve replaces the original one for every later check.
                curve_qh = calc.GetSimuPointQH(origin_curve_qh, origin_value, changeMax, 12);
                // The caller's parameter object is not changed; only the new object gets the
                // cleared ChangeMax and the mapped range.
                simu_paras = new MelvetiaSpectrumParas(origin_spectrum_paras);
                simu_paras.ChangeMax = null;
                // Example: with RangeMinQ 50 the new RangeMinQ is GetQ(50, origin_value,
                // changeMax). The start corner is then read from the shifted curve at that Q.
                simu_paras.RangeMinQ = calc.GetQ(origin_spectrum_paras.RangeMinQ, origin_value, changeMax);
                simu_paras.RangeMaxQ = calc.GetQ(origin_spectrum_paras.RangeMaxQ, origin_value, changeMax);
            }
            else
            {
                // Without a usable ChangeMax, the caller's curve and parameters are used exactly
                // as given.
                curve_qh = origin_curve_qh;
                simu_paras = origin_spectrum_paras;
            }
            // 获取最小零效率曲线
            var min_curveQH = GetMinCurveQH(curve_qh, simu_paras, origin_value);

            // 计算边界点
            FeatPoint maxCurveStartPt = new FeatPoint(0, 0);
            // The corners start at zero and are filled by CalcBoundaryPoints through ref.
            FeatPoint maxCurveEndPt = new FeatPoint(0, 0);
            FeatPoint minCurveStartPt = new FeatPoint(0, 0);
            FeatPoint minCurveEndPt = new FeatPoint(0, 0);
            // The lower curve here comes from GetMinCurveQH. The lower corners come from the
            // overload that maps with GetQ/GetH, so they are not read from min_curveQH. A false
            // return passes straight through with isOver still true.
            if (!CalcBoundaryPoints(
                curve_qh,
                simu_paras,
                origin_value,
                ref maxCurveStartPt,
                ref maxCurveEndPt,
                ref minCurveStartPt,
                ref minCurveEndPt))
            {
                return false;
            }
            // Each limit comparison below is loosened by 1%: upper limits are multiplied by 1.01
            // and lower limits by 0.99. Example: with maxCurveEndPt.X 200, a point at Q 201.9
            // passes the right-edge test and Q 202.1 fails it. The choice of left, middle or right
            // region uses exact Q values.
            double up = 1.01;
            double down = 0.99;
            // 判断工况点
            // 最左
            if (design_point.X < minCurveStartPt.X * down
                || design_point.Y < minCurveEndPt.Y * down)
            {
                // A point left of 99% of the lower start Q, or below 99% of the lower end head, is
                // reported as too low (isOver false).
                isOver = false;
                return false;
            }
            // 最右最上
            if (design_point.X > maxCurveEndPt.X * up
                || design_point.Y > maxCurveStartPt.Y * up)
            {
                // A point right of 101% of the upper end Q, or above 101% of the upper start head,
                // is reported as too high. The box treats the upper start head as the ceiling and
                // the lower end head as the floor.
                isOver = true;
                return false;
            }
            // 判断两条边界
            // 左半边
            if (design_point.X < maxCurveStartPt.X)
            {
                // Left of the upper start corner, the ceiling is GetConnCurveY evaluated at the
                // point's Q. The connecting curve is anchored on the upper start corner.
                SimuBaseCalculater calc = SimularHelper.GetCalculater(simu_paras);
                // 左树枝抛物线
                double result = calc.GetConnCurveY(design_point.X,
                    maxCurveStartPt.X, maxCurveStartPt.Y);
                // 工况点是否在左树枝抛物线下面
                if (design_point.Y > result * up)
                {
                    // A point above 101% of the connecting-curve head is too high.
                    isOver = true;
                    return false;
                }
                // 取零效率曲线上对应的点
                var fit_point = FitCurveHelper.GetFitPointY(min_curveQH, design_point.X);
                // 工况点是否在零效率范围内
                if (design_point.Y < fit_point * down)
                {
                    // The left floor is min_curveQH at the point's Q. A point below 99% of it is
                    // too low.
                    isOver = false;
                    return false;
                }
            }
            // 中间部分
            else if (design_point.X < minCurveEndPt.X)
            {
                // 取效率相似曲线点
                var fit_point = FitCurveHelper.GetFitPointY(curve_qh, design_point.X);
                // 工况点是否在零效率范围内
                if (design_point.Y > fit_point * up)
                {
                    // Between the upper start Q and the lower end Q, the ceiling is the (possibly
                    // shifted) max curve. A point more than 1% above it is too high.
                    isOver = true;
                    return false;
                }
                // 取零效率曲线上对应的点
                var fit_point2 = FitCurveHelper.GetFitPointY(min_curveQH, design_point.X);
                // 工况点是否在零效率范围内
                if (design_point.Y < fit_point2 * down)
                {
                    // The middle floor is min_curveQH at the point's Q, checked with 1% slack.
                    isOver = false;
                    return false;
                }
            }
            // 右边树枝抛物线部分
            else
            {
                // 取效率相似曲线点
                var fit_point = FitCurveHelper.GetFitPointY(curve_qh, design_point.X);
                // 工况点是否在零效率范围内
                if (design_point.Y > fit_point * up)
                {
                    // From the lower end Q rightward, the ceiling is still the max curve.
                    isOver = true;
                    return false;
                }
                // 右树枝抛物线
                SimuBaseCalculater calc = SimularHelper.GetCalculater(simu_paras);
                // The right floor is the connecting curve anchored on the upper end corner. A
                // point more than 1% below it is too low.
                double result = calc.GetConnCurveY(design_point.X, maxCurveEndPt.X, maxCurveEndPt.Y);
                // 工况点是否在右树枝抛物线上面
                if (design_point.Y < result * down)
                {
                    isOver = false;
                    return false;
                }
            }
            // Every applicable check passed. isOver keeps the true set at entry, but it carries no
            // meaning on a true result.
            return true;
        }

        /// <summary>
        /// 判断设计点是否在先噢是范围内
        /// </summary>
        /// <param name="curveQH">曲线（经过规格化的）</param>
        /// <param name="spectrumParas">零效率参数</param>
        /// <param name="cutCurveList">被切割的性能输入参数</param>
        /// <param name="designPoint">设计点</param>
        /// <param name="origin">
        /// origin的情况为：
        /// 等速的话就是速度，等切的话就是切割直径
        /// </param>
        /// <returns>
        /// 返回 true 表示成功， false 表示失败
        /// </returns>
        public static bool IsInner(
            CurveExpress curveQH,
            MelvetiaSpectrumParas spectrumParas,
            SubSimuCurveParaGrpList cutCurveList,
            FeatPoint designPoint,
            double origin)
        {
            // Wrapper that drops the over/under flag of the cut-list variant.
            bool isOver = true;
            return IsInner(curveQH, spectrumParas, cutCurveList, designPoint, origin, ref isOver);
        }

        /// <summary>
        /// 判断设计点是否在先噢是范围内
        /// </summary>
        /// <param name="origin_curve_qh">性能表曲线</param>
        /// <param name="origin_spectrum_paras">相似零效率参数</param>
        /// <param name="cutCurveList">被切割的性能输入参数</param>
        /// <param name="design_point">设计点</param>
        /// <param name="origin_value">
        /// origin的情况为：
        /// 等速的话就是速度，等切的话就是切割直径
        /// </param>
        /// <param name="isOver">
        /// 任意效率点获取失败时，标识工况点效率过大还是过小，
        /// 默认为true，效率过大
        /// </param>
        /// <returns>
        /// 返回 true 表示成功， false 表示失败
        /// </returns>
        public static bool IsInner(
            CurveExpress origin_curve_qh,
            MelvetiaSpectrumParas origin_spectrum_paras,
            SubSimuCurveParaGrpList cutCurveList,
            FeatPoint design_point,
            double origin_value,
            ref bool isOver)
        {
            // isOver is reset before the fallback, so the delegated call and the guards here start
            // from the same state.
            isOver = true;
            // A null or empty cut list makes this identical to the variant without a list.
            if (cutCurveList == null || cutCurveList.Count() == 0)
            {
                return IsInner(
                    origin_curve_qh,
                    origin_spectrum_paras,
                    design_point,
                    origin_value,
                    ref isOver);
            }
            // Guard failures return false with isOver left true.
            if (origin_curve_qh == null)
            {
                return false;
            }
            if (origin_spectrum_paras == null)
            {
                return false;
            }
            // The same floor of 10 on the origin and of 1 on the design flow as the variant
            // without a list.
            if (origin_value < 10d || design_point.X < 1)
            {
                return false;
            }
            // 此处进行等效处理
            // 对于等切，转化为在等切参数改变状态下的最高效率曲线
            // 对于等速不需要转化。
            CurveExpress curve_qh = null;
            MelvetiaSpectrumParas simu_paras = null;
            // Same shifted-frame step: the curve and the Q range are moved to changeMax, and
            // ChangeMax is cleared on a new parameter object so later calls do not move them
            // again.
            if (origin_spectrum_paras.ChangeMax.HasValue == true
                && origin_spectrum_paras.ChangeMax.Value > origin_value)
            {
                double changeMax = origin_spectrum_paras.ChangeMax.Value;
                var calc = SimularHelper.GetCalculater(origin_spectrum_paras);
                // The shifted curve becomes the ceiling and the base for the lower curve.
                curve_qh = calc.GetSimuPointQH(origin_curve_qh, origin_value, changeMax, 12);
                simu_paras = new MelvetiaSpectrumParas(origin_spectrum_paras);
                simu_paras.ChangeMax = null;
                simu_paras.RangeMinQ = calc.GetQ(origin_spectrum_paras.RangeMinQ, origin_value, changeMax);
                simu_paras.RangeMaxQ = calc.GetQ(origin_spectrum_paras.RangeMaxQ, origin_value, changeMax);
            }
            else
            {
                // Without a usable ChangeMax, the caller's objects are used directly.
                curve_qh = origin_curve_qh;
                simu_paras = origin_spectrum_paras;
            }
            // 获取最小零效率曲线
            var min_curveQH = GetMinCurveQH(curve_qh, simu_paras, origin_value, cutCurveList);

            // 计算边界点
            FeatPoint maxCurveStartPt = new FeatPoint(0, 0);
            // The corners start at zero and are filled by the call below.
            FeatPoint maxCurveEndPt = new FeatPoint(0, 0);
            FeatPoint minCurveStartPt = new FeatPoint(0, 0);
            FeatPoint minCurveEndPt = new FeatPoint(0, 0);
            // min_curveQH, which was built with the cut list, is passed in. The lower corners are
            // therefore read from the same curve that the floor checks below use.
            if (!CalcBoundaryPoints(
                curve_qh,
                min_curveQH,
                simu_paras,
                origin_value,
                ref maxCurveStartPt,
                ref maxCurveEndPt,
                ref minCurveStartPt,
                ref minCurveEndPt))
            {
                return false;
            }
            // The same 1% slack on each limit, with exact region boundaries.
            double up = 1.01;
            double down = 0.99;
            // 判断工况点
            // 最左
            if (design_point.X < minCurveStartPt.X * down
                || design_point.Y < minCurveEndPt.Y * down)
            {
                // Outside the lower-left part of the box means the point is too low.
                isOver = false;
                return false;
            }
            // 最右最上
            if (design_point.X > maxCurveEndPt.X * up
                || design_point.Y > maxCurveStartPt.Y * up)
            {
                // Outside the upper-right part of the box means the point is too high.
                isOver = true;
                return false;
            }
            // 判断两条边界
            // 左半边
            if (design_point.X < maxCurveStartPt.X)
            {
                // The region checks mirror the variant without a list; only the lower curve and
                // the lower corners differ. This calculator gives the left connecting curve.
                SimuBaseCalculater calc = SimularHelper.GetCalculater(simu_paras);
                // 左树枝抛物线
                double result = calc.GetConnCurveY(design_point.X,
                    maxCurveStartPt.X, maxCurveStartPt.Y);
                // 工况点是否在左树枝抛物线下面
                if (design_point.Y > result * up)
                {
                    // Above the left connecting curve by more than 1% means too high.
                    isOver = true;
                    return false;
                }
                // 取零效率曲线上对应的点
                var fit_point = FitCurveHelper.GetFitPointY(min_curveQH, design_point.X);
                // 工况点是否在零效率范围内
                if (design_point.Y < fit_point * down)
                {
                    // Below the cut-list lower curve by more than 1% means too low.
                    isOver = false;
                    return false;
                }
            }
            // 中间部分
            else if (design_point.X < minCurveEndPt.X)
            {
                // 取效率相似曲线点
                var fit_point = FitCurveHelper.GetFitPointY(curve_qh, design_point.X);
                // 工况点是否在零效率范围内
                if (design_point.Y > fit_point * up)
                {
                    // In the middle band the ceiling is the shifted or original max curve.
                    isOver = true;
                    return false;
                }
                // 取零效率曲线上对应的点
                var fit_point2 = FitCurveHelper.GetFitPointY(min_curveQH, design_point.X);
                // 工况点是否在零效率范围内
                if (design_point.Y < fit_point2 * down)
                {
                    // In the middle band the floor is the cut-list lower curve.
                    isOver = false;
                    return false;
                }
            }
            // 右边树枝抛物线部分
            else
            {
                // 取效率相似曲线点
                var fit_point = FitCurveHelper.GetFitPointY(curve_qh, design_point.X);
                // 工况点是否在零效率范围内
                if (design_point.Y > fit_point * up)
                {
                    // On the right the ceiling is the max curve.
                    isOver = true;
                    return false;
                }
                // 右树枝抛物线
                SimuBaseCalculater calc = SimularHelper.GetCalculater(simu_paras);
                // The connecting curve is anchored on the upper end corner and acts as the right
                // floor.
                double result = calc.GetConnCurveY(design_point.X, maxCurveEndPt.X, maxCurveEndPt.Y);
                // 工况点是否在右树枝抛物线上面
                if (design_point.Y < result * down)
                {
                    isOver = false;
                    return false;
                }
            }
            // All applicable checks passed.
            return true;
        }

        /// <summary>
        /// 判断设计点是否在先噢是范围内
        /// </summary>
        /// <param name="curveQH">最大曲线参数</param>
        /// <param name="spectParasCut">等切零效率参数</param>
        /// <param name="maxD2">最大切割直径</param>
        /// <param name="spectParasSpeed">等速零效率参数</param>
        /// <param name="maxSpeed">最高效率曲线速度</param>
        /// <param name="wrkPoint">工况点</param>
        /// <param name="cutCurveList">切割系数集合</param>
        /// <returns>
        /// 返回 true 表示成功， false 表示失败
        /// </returns>
        public static bool IsInner(
            List<FeatPoint> curveQH,
            MelvetiaSpectrumParas spectParasCut,
            double maxD2,
            MelvetiaSpectrumParas spectParasSpeed,
            double maxSpeed,
            GroupPoint wrkPoint,
            SubSimuCurveParaGrpList cutCurveList = null)
        {
            // A null work point returns false; otherwise its Q and H become a FeatPoint for the
            // next overload.
            if (wrkPoint == null)
            {
                return false;
            }
            return IsInner(
                curveQH,
                spectParasCut,
                maxD2,
                spectParasSpeed,
                maxSpeed,
                new FeatPoint(wrkPoint.Q, wrkPoint.H),
                cutCurveList);
        }

        /// <summary>
        /// 判断设计点是否在先噢是范围内
        /// </summary>
        /// <param name="curveQH">最大曲线参数（拟合式曲线）</param>
        /// <param name="spectParasCut">等切零效率参数</param>
        /// <param name="maxD2">最大切割直径</param>
        /// <param name="spectParasSpeed">等速零效率参数</param>
        /// <param name="maxSpeed">最高效率曲线速度</param>
        /// <param name="wrkPoint">工况点</param>
        /// <param name="cutCurveList">切割系数集合</param>
        /// <returns>
        /// 返回 true 表示成功， false 表示失败
        /// </returns>
        public static bool IsInner(
            List<FeatPoint> curveQH,
            MelvetiaSpectrumParas spectParasCut,
            double maxD2,
            MelvetiaSpectrumParas spectParasSpeed,
            double maxSpeed,
            FeatPoint wrkPoint,
            SubSimuCurveParaGrpList cutCurveList = null)
        {
            // Fewer than four points returns false before the list is converted to a CurveExpress.
            if (curveQH == null || curveQH.Count() < 4)
            {
                return false;
            }
            return IsInner(
                CurveExpressConver.ToParameter(curveQH),
                spectParasCut,
                maxD2,
                spectParasSpeed,
                maxSpeed,
                wrkPoint,
                cutCurveList);
        }

        /// <summary>
        /// 判断设计点是否在先噢是范围内
        /// </summary>
        /// <param name="curveQH">最大曲线参数（拟合式曲线）</param>
        /// <param name="spectParasCut">等切零效率参数</param>
        /// <param name="maxD2">最大切割直径</param>
        /// <param name="spectParasSpeed">等速零效率参数</param>
        /// <param name="maxSpeed">最高效率曲线速度</param>
        /// <param name="wrkPoint">工况点</param>
        /// <param name="cutCurveList">切割系数集合</param>
        /// <returns>
        /// 返回 true 表示成功， false 表示失败
        /// </returns>
        public static bool IsInner(
            CurveExpress curveQH,
            MelvetiaSpectrumParas spectParasCut,
            double maxD2,
            MelvetiaSpectrumParas spectParasSpeed,
            double maxSpeed,
            FeatPoint wrkPoint,
            SubSimuCurveParaGrpList cutCurveList = null)
        {
            // This overload has no over/under output, so every rejection is a plain false. A flow
            // below 1 is rejected first.
            if (wrkPoint.X < 1)
            {
                return false;
            }
            // With neither parameter set there is nothing to test against.
            if (spectParasCut == null && spectParasSpeed == null)
            {
                return false;
            }
            if (spectParasSpeed != null && spectParasCut == null)
            {
                // Speed only: the set must carry the Speed type tag and maxSpeed must be at least
                // 10.
                if (spectParasSpeed.SpectrumType != (int)eSpectrumType.Speed)
                {
                    return false;
                }
                if (maxSpeed < 10d)
                {
                    return false;
                }
                // Speed-only input delegates with maxSpeed as origin to the IsInner variant
                // without a list. cutCurveList is not used on this path.
                return IsInner(curveQH, spectParasSpeed, wrkPoint, maxSpeed);
            }
            else if (spectParasSpeed == null && spectParasCut != null)
            {
                // Cut only: the set must carry the Cut type tag and maxD2 must be at least 10.
                if (spectParasCut.SpectrumType != (int)eSpectrumType.Cut)
                {
                    return false;
                }
                if (maxD2 < 10d)
                {
                    return false;
                }
                // Cut-only input delegates with maxD2 as origin to the cut-list variant. A null
                // cutCurveList makes that call fall back to the variant without a list.
                return IsInner(curveQH, spectParasCut, cutCurveList, wrkPoint, maxD2);
            }
            // Combined case: both reference values must be at least 10 and both type tags must
            // match.
            if (maxD2 < 10d || maxSpeed < 10d)
            {
                return false;
            }
            if (spectParasSpeed.SpectrumType != (int)eSpectrumType.Speed)
            {
                return false;
            }
            if (spectParasCut.SpectrumType != (int)eSpectrumType.Cut)
            {
                return false;
            }
            // 计算边界点
            FeatPoint maxCurveStartPt = new FeatPoint(0, 0);
            // The corners start at zero and are filled by the call below.
            FeatPoint maxCurveEndPt = new FeatPoint(0, 0);
            FeatPoint minCurveStartPt = new FeatPoint(0, 0);
            FeatPoint minCurveEndPt = new FeatPoint(0, 0);
            // The corners come from the two-parameter overload without a cut list. That overload
            // moves the upper corners by the speed ChangeMax when it applies, and maps the lower
            // corners by speed, then by diameter.
            if (!CalcBoundaryPoints(
                curveQH,
                spectParasCut,
                maxD2,
                spectParasSpeed,
                maxSpeed,
                ref maxCurveStartPt,
                ref maxCurveEndPt,
                ref minCurveStartPt,
                ref minCurveEndPt))
            {
                // Failure to build the corners is reported as not inside.
                return false;
            }
            // The same 1% slack factors as the single-parameter tests. Here the region boundaries
            // are loosened as well.
            double up = 1.01;
            double down = 0.99;
            // 判断工况点
            CurveExpress curveQH2 = GetMinCurveQH(curveQH, spectParasSpeed, maxSpeed);
            // The floor curve is built in two stages, each through GetMinCurveQH: the max curve
            // mapped by speed to the speed ChangeMin, then by diameter to the cut ChangeMin. The
            // cut list is not used here.
            CurveExpress curveQH3 = GetMinCurveQH(curveQH2, spectParasCut, maxD2);
            // Box test: left of 99% of the lower start Q, or below 99% of the lower end head,
            // returns false.
            if (wrkPoint.X < minCurveStartPt.X * down
                || wrkPoint.Y < minCurveEndPt.Y * down)
            {
                return false;
            }
            // 最右最上
            if (wrkPoint.X > maxCurveEndPt.X * up
                || wrkPoint.Y > maxCurveStartPt.Y * up)
            {
                // Right of 101% of the upper end Q, or above 101% of the upper start head, returns
                // false.
                return false;
            }
            // 判断两条边界
            // 左半边
            if (wrkPoint.X < maxCurveStartPt.X * up)
            {
                // 直线（只有等速时才有这种情况)左树枝直线(新建一个计算效率的类)
                double result = LineHelper.GetYbyX(maxCurveStartPt.X, maxCurveStartPt.Y,
                    minCurveStartPt.X, minCurveStartPt.Y, wrkPoint.X);
               
                // 工况点是否在左树枝抛物线下面
                if (wrkPoint.Y > result * up)
                {
                    // The left zone reaches 1% past the upper start Q. Its ceiling is the straight
                    // line through the upper and lower start corners, evaluated with
                    // LineHelper.GetYbyX, rather than a connecting curve.
                    return false;
                }
                // 取零效率曲线上对应的点
                var fit_point = FitCurveHelper.GetFitPointY(curveQH3, wrkPoint.X);
                // 工况点是否在零效率范围内
                if (wrkPoint.Y < fit_point * down)
                {
                    // The left floor is the two-stage lower curve at the point's Q.
                    return false;
                }
            }
            // 中间部分
            else if (wrkPoint.X < minCurveEndPt.X * down)
            {
                // 取效率相似曲线点
                var fit_point = FitCurveHelper.GetFitPointY(curveQH, wrkPoint.X);
                // 工况点是否在零效率范围内
                if (wrkPoint.Y > fit_point * up)
                {
                    // The middle zone ends at 99% of the lower end Q. Its ceiling is curveQH as
                    // passed in, without the ChangeMax move that the corners may carry.
                    return false;
                }
                // 取零效率曲线上对应的点
                var fit_point2 = FitCurveHelper.GetFitPointY(curveQH3, wrkPoint.X);
                // 工况点是否在零效率范围内
                if (wrkPoint.Y < fit_point2 * down)
                {
                    // The middle floor is the two-stage lower curve.
                    return false;
                }
            }
            // 右边树枝抛物线部分
            else
            {
                // 取效率相似曲线点
                var fit_point = FitCurveHelper.GetFitPointY(curveQH, wrkPoint.X);
                // 工况点是否在零效率范围内
                if (wrkPoint.Y > fit_point * up)
                {
                    // On the right the ceiling is again curveQH at the point's Q.
                    return false;
                }
                // 右树枝抛物线

                SimuBaseCalculater calc = SimularHelper.GetCalculater(spectParasSpeed);
                // The right floor is the connecting curve anchored on the upper end corner,
                // computed with the speed calculator.
                double result = calc.GetConnCurveY(wrkPoint.X, maxCurveEndPt.X, maxCurveEndPt.Y);
                // 工况点是否在右树枝抛物线上面
                if (wrkPoint.Y < result * down)
                {
                    return false;
                }
            }
            // Every applicable check passed.
            return true;
        }
        #endregion

        #region "--------------------------------  CreateShape(创建零效率曲线) --------------------------------"

        /// <summary>
        /// 根据最大效率曲线拟合式和零效率边界点计算两条规格化的零效率曲线
        /// </summary>
        /// <param name="OriginCurveQH">原始效率曲线</param>
        /// <param name="SpectrumParas">零效率参数</param>
        /// <param name="OriginValue">不改变速度或直径的性能表参考速度值或参考直径值</param>
        /// <param name="BasePointNum">基本点数（默认是8）</param>
        /// <param name="ConnPointNum">切换点数（默认是6）</param>
        /// <returns>
        /// 返回一个 MelvetiaSpectrumShape 对象。
        /// </returns>
        public static MelvetiaSpectrumShape CreateShape(
            CurveExpress OriginCurveQH,
            MelvetiaSpectrumParas SpectrumParas,
            double OriginValue,
            int BasePointNum = 8,
            int ConnPointNum = 6)
        {
            // Any exception inside is written to the console and turned into a null result.
            // Callers see null for both bad input and failed computation.
            try
            {
                // A missing curve or parameter set returns null.
                if (OriginCurveQH == null || SpectrumParas == null)
                {
                    return null;
                }
                // OriginValue below 5 returns null; this is the lowest reference-value floor in
                // the class.
                if (OriginValue < 5d)
                {
                    return null;
                }
                // A RangeMinQ below 0.1 is replaced on the caller's own parameter object by 5% of
                // RangeMaxQ, so the change outlives the call. Example: RangeMaxQ 300 sets
                // RangeMinQ to 15.
                if (SpectrumParas.RangeMinQ < 0.1)
                {
                    SpectrumParas.RangeMinQ = SpectrumParas.RangeMaxQ * 0.05;
                }
                // The calculator is taken from the parameter set after RangeMinQ may have been
                // replaced.
                var calc = SimularHelper.GetCalculater(SpectrumParas);
                var curve = OriginCurveQH;
                // A ThroughPoint curve is rebuilt from its DefinePoints with the CurveExpress
                // constructor before sampling. Fewer than four define points returns null.
                if (OriginCurveQH.CurveFitType == eCurveFitType.ThroughPoint)
                {
                    if (OriginCurveQH.DefinePoints == null || OriginCurveQH.DefinePoints.Count() < 4)
                    {
                        return null;
                    }
                    curve = new CurveExpress(OriginCurveQH.DefinePoints);
                }
                if (SpectrumParas.ChangeMax.HasValue == true
                    && SpectrumParas.ChangeMax.Value > OriginValue)
                {
                    // BrokenLevel is ChangeMax, and it is used only when ChangeMax exceeds
                    // OriginValue.
                    double BrokenLevel = SpectrumParas.ChangeMax.Value;
                    // 添加拟合点
                    FeatPointList Fit_BasePoints = FitCurveHelper.GetFitPointsByRange(curve,
                        SpectrumParas.RangeMinQ, SpectrumParas.RangeMaxQ,
                        BasePointNum);
                    // BasePointNum samples across the Q range form the starting set. A null result
                    // from sampling ends the method with null.
                    if (Fit_BasePoints == null)
                    {
                        return null;
                    }
                    // 添加的向下或向上移动的基本点
                    List<FeatPoint> SimularPts = calc.GetSimuPointQH(
                        Fit_BasePoints,
                        OriginValue, BrokenLevel);
                    // The samples mapped to ChangeMax become this branch's BasePoints. The same
                    // samples mapped to ChangeMin become SimularPoints.
                    int i = 0;
                    {
                        // 添加拟合点
                        List<FeatPoint> Fit_BasePoints2 = calc.GetSimuPointQH(
                            Fit_BasePoints,
                            OriginValue,
                            SpectrumParas.ChangeMin);
                        // 两条切换连线上的点,创建点数
                        FeatPointList leftPts = new FeatPointList();
                        // The left connecting line runs from the first ChangeMin point to the
                        // first ChangeMax point in ConnPointNum evenly spaced X values. Heads come
                        // from GetConnCurveY anchored on the first ChangeMax point.
                        double x = Fit_BasePoints2.First().X;
                        // Example: ConnPointNum 6, start X 40 and end X 50 give a step of 2 and
                        // the X values 40, 42, 44, 46, 48, 50. With ConnPointNum 1 the step
                        // divides by zero, but only the start point is added, so that step is
                        // never used.
                        double p = (SimularPts.First().X - Fit_BasePoints2.First().X) / (ConnPointNum - 1);
                        for (i = 0; i < ConnPointNum; i++)
                        {
                            double y = calc.GetConnCurveY(x,
                                SimularPts.First().X, SimularPts.First().Y);
                            leftPts.Add(new FeatPoint(x, y));
                            x = p + x;
                        }
                        FeatPointList rightPts = new FeatPointList();
                        // The right connecting line runs the same way, from the last ChangeMin
                        // point to the last ChangeMax point, anchored on the last ChangeMax point.
                        x = Fit_BasePoints2.Last().X;
                        p = (SimularPts.Last().X - Fit_BasePoints2.Last().X) / (ConnPointNum - 1);
                        for (i = 0; i < ConnPointNum; i++)
                        {
                            double y = calc.GetConnCurveY(x, SimularPts.Last().X, SimularPts.Last().Y);
                            rightPts.Add(new FeatPoint(x, y));
                            x = p + x;
                        }
                        // In this branch BasePoints holds the ChangeMax-mapped samples and
                        // SimularPoints the ChangeMin-mapped samples, each wrapped in a new
                        // FeatPointList.
                        return new MelvetiaSpectrumShape
                        {
                            BasePoints = new FeatPointList(SimularPts),
                            SimularPoints = new FeatPointList(Fit_BasePoints2),
                            LeftParabolaPoints = leftPts,
                            RightParabolaPoints = rightPts
                        };
                    }
                }
                else
                {
                    // Without a usable ChangeMax, BasePoints are the samples on the curve itself,
                    // and SimularPoints are those samples mapped to ChangeMin.
                    List<FeatPoint> Fit_BasePoints = null;
                    Fit_BasePoints = FitCurveHelper.GetFitPointsByRange(curve,
                        SpectrumParas.RangeMinQ, SpectrumParas.RangeMaxQ, BasePointNum);
                    if (Fit_BasePoints == null)
                    {
                        return null;
                    }
                    {
                        int i = 0;
                        {
                            List<FeatPoint> SimularPts = null;
                            // The samples are mapped from OriginValue to ChangeMin to form the
                            // lower set.
                            SimularPts = calc.GetSimuPointQH(
                                Fit_BasePoints,
                                OriginValue,
                                SpectrumParas.ChangeMin);
                            {
                                FeatPointList leftPts = new FeatPointList();
                                {
                                    // The left line starts at the first ChangeMin point and ends
                                    // at the first sample. Heads come from the connecting curve
                                    // anchored on that sample.
                                    double x = SimularPts.First().X;
                                    {
                                        // The step is the X gap divided into ConnPointNum − 1
                                        // equal parts, so the last point added lands on the
                                        // sample's X.
                                        double p = (Fit_BasePoints.First().X - SimularPts.First().X) / (ConnPointNum - 1);
                                        i = 0;
                                        {
                                            for (i = 0; i < ConnPointNum; i++)
                                            {
                                                double y = calc.GetConnCurveY(x,
                                                    Fit_BasePoints.First().X, Fit_BasePoints.First().Y);
                                                leftPts.Add(new FeatPoint(x, y));
                                                x = p + x;
                                            }
                                            {
                                                FeatPointList rightPts = new FeatPointList();
                                                // The right line starts at the last ChangeMin point
                                                // and ends at the last sample, anchored on that
                                                // sample.
                                                x = SimularPts.Last().X;
                                                // The step is the X gap divided into ConnPointNum −
                                                // 1 equal parts, as on the left.
                                                p = (Fit_BasePoints.Last().X - SimularPts.Last().X) / (ConnPointNum - 1);
                                                i = 0;
                                                {
                                                    for (i = 0; i < ConnPointNum; i++)
                                                    {
                                                        double y = calc.GetConnCurveY(x,
                                                            Fit_BasePoints.Last().X, Fit_BasePoints.Last().Y);
                                                        rightPts.Add(new FeatPoint(x, y));
                                                        x = p + x;
                                                    }
                                                    // The result pairs the unmoved samples as BasePoints
                                                    // with their ChangeMin mappings as SimularPoints.
                                                    return new MelvetiaSpectrumShape
                                                    {
                                                        BasePoints = new FeatPointList(Fit_BasePoints),
                                                        SimularPoints = new FeatPointList(SimularPts),
                                                        LeftParabolaPoints = leftPts,
                                                        RightParabolaPoints = rightPts
                                                    };
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message goes to the console, and the caller receives null.
                Console.Write(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 根据最大效率曲线拟合式和允许最低效率下降的零效率边界点计算两条规格化的零效率曲线
        /// </summary>
        /// <param name="OriginCurveQH">原始效率曲线</param>
        /// <param name="SpectrumParas">零效率参数</param>
        /// <param name="OriginValue">不改变速度或直径的性能表参考速度值或参考直径值</param>
        /// <param name="cutCurveList">被切割的性能输入参数</param>
        /// <param name="BasePointNum">基本点数</param>
        /// <param name="ConnPointNum">切换点数</param>
        /// <returns>
        /// 返回 MelvetiaSpectrumShape 对象
        /// </returns>
        public static MelvetiaSpectrumShape CreateShape(
            CurveExpress OriginCurveQH,
            MelvetiaSpectrumParas SpectrumParas,
            double OriginValue,
            SubSimuCurveParaGrpList cutCurveList,
            int BasePointNum = 8,
            int ConnPointNum = 6)
        {
            // A null or empty cut list builds exactly what the overload without a list builds.
            if (cutCurveList == null || cutCurveList.Count() < 1)
            {
                return CreateShape(OriginCurveQH, SpectrumParas, OriginValue, BasePointNum, ConnPointNum);
            }
            try
            {
                // A missing curve or parameter set returns null.
                if (OriginCurveQH == null || SpectrumParas == null)
                {
                    return null;
                }
                // Same floor of 5 on OriginValue as the overload without a list.
                if (OriginValue < 5d)
                {
                    return null;
                }
                // As above, a RangeMinQ below 0.1 is written back on the caller's object as 5% of
                // RangeMaxQ.
                if (SpectrumParas.RangeMinQ < 0.1)
                {
                    SpectrumParas.RangeMinQ = SpectrumParas.RangeMaxQ * 0.05;
                }
                // ThroughPoint input is rebuilt from at least four define points before use.
                var curve = OriginCurveQH;
                if (OriginCurveQH.CurveFitType == eCurveFitType.ThroughPoint)
                {
                    if (OriginCurveQH.DefinePoints == null || OriginCurveQH.DefinePoints.Count() < 4)
                    {
                        return null;
                    }
                    curve = new CurveExpress(OriginCurveQH.DefinePoints);
                }
                // One calculator handles the point mapping, the curve mapping with the cut list,
                // and the intersections.
                SimuBaseCalculater calc = SimularHelper.GetCalculater(SpectrumParas);
                if (SpectrumParas.ChangeMax.HasValue == true
                    && SpectrumParas.ChangeMax.Value > OriginValue)
                {
                    // BrokenLevel is the ChangeMax value used to move the samples.
                    double BrokenLevel = SpectrumParas.ChangeMax.Value;
                    // 添加拟合点
                    FeatPointList Fit_BasePoints = FitCurveHelper.GetFitPointsByRange(curve,
                        SpectrumParas.RangeMinQ, SpectrumParas.RangeMaxQ,
                        BasePointNum);
                    // A null sample list ends the method with null.
                    if (Fit_BasePoints == null)
                    {
                        return null;
                    }
                    // 添加的向下或向上移动的基本点
                    List<FeatPoint> SimularPts = calc.GetSimuPointQH(
                        Fit_BasePoints,
                        OriginValue,
                        BrokenLevel);
                    // A null ChangeMax mapping also ends the method with null.
                    if (SimularPts == null)
                    {
                        return null;
                    }
                    // 添加拟合点
                    CurveExpress curve2 = calc.GetSimuPointQH(
                        curve,
                        OriginValue,
                        SpectrumParas.ChangeMin,
                        eSimuCurveSelectMethod.任意,
                        cutCurveList);
                    // The lower curve is the whole curve mapped to ChangeMin with select method 任意
                    // and the cut list. A ThroughPoint result is rebuilt from its DefinePoints, or
                    // rejected with fewer than four.
                    if (curve2.CurveFitType == eCurveFitType.ThroughPoint)
                    {
                        if (curve2.DefinePoints == null || curve2.DefinePoints.Count() < 4)
                        {
                            return null;
                        }
                        curve2 = new CurveExpress(curve2.DefinePoints);
                    }
                    int i = 0;
                    {
                        // The connecting lines start where GetSectPoint places the first and last
                        // unmoved samples against the lower curve. The right call passes 1.3 as an
                        // extra argument.
                        FeatPoint bfSection = calc.GetSectPoint(curve2, Fit_BasePoints.First());
                        FeatPoint bfSection_y = calc.GetSectPoint(curve2, Fit_BasePoints.Last(), 1.3);
                        // A zero section point on either side makes the whole shape null.
                        if (bfSection.IsZeroPt())
                        {
                            return null;
                        }
                        if (bfSection_y.IsZeroPt())
                        {
                            return null;
                        }
                        // 两条切换连线上的点,创建点数
                        FeatPointList leftPts = new FeatPointList();
                        // The left line runs from the left section X to the first ChangeMax point.
                        // Example: section X 38, ChangeMax X 48 and ConnPointNum 6 give the X
                        // values 38, 40, 42, 44, 46, 48.
                        double x = bfSection.X;
                        double p = (SimularPts.First().X - bfSection.X) / (ConnPointNum - 1);
                        for (i = 0; i < ConnPointNum; i++)
                        {
                            double y = calc.GetConnCurveY(x,
                                SimularPts.First().X, SimularPts.First().Y);
                            leftPts.Add(new FeatPoint(x, y));
                            x = p + x;
                        }
                        FeatPointList rightPts = new FeatPointList();
                        // The right line runs from the right section X to the last ChangeMax
                        // point, anchored on that point.
                        x = bfSection_y.X;
                        p = (SimularPts.Last().X - bfSection_y.X) / (ConnPointNum - 1);
                        for (i = 0; i < ConnPointNum; i++)
                        {
                            double y = calc.GetConnCurveY(x, SimularPts.Last().X, SimularPts.Last().Y);
                            rightPts.Add(new FeatPoint(x, y));
                            x = p + x;
                        }
                        // SimularPoints are BasePointNum samples of the cut-list lower curve
                        // between the two section X values, rather than direct mappings of the
                        // base samples.
                        FeatPointList Fit_SimularPoints = FitCurveHelper.GetFitPointsByRange(curve2,
                            bfSection.X, bfSection_y.X, BasePointNum);
                        // BasePoints holds the ChangeMax-mapped samples, matching the overload
                        // without a list.
                        return new MelvetiaSpectrumShape
                        {
                            BasePoints = new FeatPointList(SimularPts),
                            SimularPoints = Fit_SimularPoints,
                            LeftParabolaPoints = leftPts,
                            RightParabolaPoints = rightPts
                        };
                    }
                }
                else
                {
                    // Without a usable ChangeMax, the base samples stay on the curve itself and
                    // the lower curve is built with the cut list.
                    List<FeatPoint> Fit_BasePoints = null;
                    Fit_BasePoints = FitCurveHelper.GetFitPointsByRange(curve,
                        SpectrumParas.RangeMinQ, SpectrumParas.RangeMaxQ, BasePointNum);
                    // A null sample list ends the method with null.
                    if (Fit_BasePoints == null)
                    {
                        return null;
                    }
                    {
                        // 添加拟合点
                        CurveExpress curve2 = calc.GetSimuPointQH(
                        curve,
                        OriginValue,
                        SpectrumParas.ChangeMin,
                        eSimuCurveSelectMethod.任意,
                        cutCurveList);
                        // A ThroughPoint result from the mapping is rebuilt from its DefinePoints,
                        // or rejected with fewer than four.
                        if (curve2.CurveFitType == eCurveFitType.ThroughPoint)
                        {
                            if (curve2.DefinePoints == null || curve2.DefinePoints.Count() < 4)
                            {
                                return null;
                            }
                            curve2 = new CurveExpress(curve2.DefinePoints);
                        }
                        int i = 0;
                        {
                            // The section points on the lower curve are taken from the first and
                            // last unmoved samples, with 1.3 passed on the right side.
                            FeatPoint bfSection = calc.GetSectPoint(curve2, Fit_BasePoints.First());
                            FeatPoint bfSection_y = calc.GetSectPoint(curve2, Fit_BasePoints.Last(), 1.3);
                            // Either section point being zero makes the shape null.
                            if (bfSection.IsZeroPt())
                            {
                                return null;
                            }
                            if (bfSection_y.IsZeroPt())
                            {
                                return null;
                            }
                            // 两条切换连线上的点,创建点数
                            FeatPointList leftPts = new FeatPointList();
                            {
                                double x = bfSection.X;
                                {
                                    // The left line steps from the left section X to the first
                                    // sample in ConnPointNum evenly spaced X values.
                                    double p = (Fit_BasePoints.First().X - bfSection.X) / (ConnPointNum - 1);
                                    i = 0;
                                    {
                                        for (i = 0; i < ConnPointNum; i++)
                                        {
                                            double y = calc.GetConnCurveY(x,
                                                Fit_BasePoints.First().X, Fit_BasePoints.First().Y);
                                            leftPts.Add(new FeatPoint(x, y));
                                            x = p + x;
                                        }
                                        {
                                            // 右转换线
                                            FeatPointList rightPts = new FeatPointList();
                                            x = bfSection_y.X;
                                            // The right line steps from the right section X to the
                                            // last sample, anchored on that sample.
                                            p = (Fit_BasePoints.Last().X - bfSection_y.X) / (ConnPointNum - 1);
                                            i = 0;
                                            {
                                                for (i = 0; i < ConnPointNum; i++)
                                                {
                                                    double y = calc.GetConnCurveY(x,
                                                        Fit_BasePoints.Last().X, Fit_BasePoints.Last().Y);
                                                    rightPts.Add(new FeatPoint(x, y));
                                                    x = p + x;
                                                }
                                                // The lower-curve samples span the two section X
                                                // values, so the lower edge meets both connecting
                                                // lines at their start points.
                                                FeatPointList Fit_SimularPoints = FitCurveHelper.GetFitPointsByRange(
                                                    curve2,
                                                    bfSection.X, bfSection_y.X, BasePointNum);
                                                // The result pairs the unmoved samples with the
                                                // cut-list lower-curve samples.
                                                return new MelvetiaSpectrumShape
                                                {
                                                    BasePoints = new FeatPointList(Fit_BasePoints),
                                                    SimularPoints = Fit_SimularPoints,
                                                    LeftParabolaPoints = leftPts,
                                                    RightParabolaPoints = rightPts
                                                };
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message goes to the console, and the caller receives null.
                Console.Write(ex.Message);
                return null;
            }
        }
        #endregion
    }
}
