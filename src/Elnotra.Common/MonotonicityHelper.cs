/*
 * Classifies a point sequence as increasing, decreasing or neither, on X or on Y, while tolerating
 * a given number of out-of-order steps, and trims a sequence down to its trailing non-rising run.
 * CheckXorY tries CheckX first and falls back to CheckY. CheckX and CheckY each make two
 * independent passes: one that tests for an increase, then one that tests for a decrease. The
 * methods are stateless and can be called in any order.
 */
using alglib;
using Elnotra.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elnotra.Common
{
    /// <summary>
    /// 曲线拟合 趋势，特定拟合空间
    /// </summary>
    public static class MonotonicityHelper
    {
        /// <summary>
        /// Returns the trailing run whose Y never rises, starting at the last peak. For example, Y
        /// = 1,3,5,4,2 keeps 2, 4 and 5, stops at 3 because 3 &lt; 5, and yields 5,4,2. Equal
        /// neighbouring Y values stay in the run.
        /// </summary>
        public static FeatPointList CutHumpSmall(List<FeatPoint> originPoints)
        {
            if(originPoints ==null)
            {
                return null;
            }
            int cnt = originPoints.Count;
            // Lists of one or two points are copied unchanged without checking Y, and an empty
            // list gives an empty result.
            if (cnt < 3)
            {
                return new FeatPointList(originPoints);
            }
            FeatPointList ret = new FeatPointList();
            ret.Add(originPoints[cnt - 1]);
            // The scan walks backward from the next-to-last point, so the last point is always
            // kept. The loop stops at the first point that is lower than its successor.
            for (int i = cnt - 2; i >= 0; i--)
            {
                if (originPoints[i].Y < originPoints[i + 1].Y)
                {
                    break;
                }
                else
                {
                    ret.Add(originPoints[i]);
                }
            }
            // The points were collected last-to-first, so reversing restores the original X order.
            ret.Reverse();
            return ret;
        }


        /// <summary>
        /// X takes precedence: if X alone is ordered, Y is never examined, even when Y is also
        /// ordered. A Decrease result does not say which axis produced it.
        /// </summary>
        public static eMonotonicity CheckXorY(List<FeatPoint> points, int ignorePointNum = 0)
        {
            eMonotonicity ret_x = CheckX(points, ignorePointNum);
            if (ret_x != eMonotonicity.Chaos)
            {
                return ret_x;
            }
            eMonotonicity ret_y = CheckY(points, ignorePointNum);
            if (ret_y != eMonotonicity.Chaos)
            {
                return ret_y;
            }
            return eMonotonicity.Chaos;
        }

        /// <summary>
        /// 检查曲线的单调性
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static eMonotonicity CheckX(List<FeatPoint> points, int ignorePointNum = 0)
        {
            if (points == null)
            {
                return eMonotonicity.Chaos;
            }
            int point_count = points.Count;
            if (point_count == 0 || point_count == 1)
            {
                return eMonotonicity.Chaos;
            }
            int i = 0;
            // Equal neighbours count as neither a rise nor a fall, so a constant or all-equal
            // sequence passes this first pass and reports Increase.
            bool isUP = true;
            int try_num = 0;
            for (i = 0; i < point_count - 1; i++)
            {
                if (points[i].X > points[i + 1].X)
                {
                    // Only drops beyond ignorePointNum fail the pass. For example, X = 1,2,1.5,3
                    // with ignorePointNum 1 has one drop, so try_num reaches 1, which is not > 1,
                    // and the result is Increase.
                    try_num++;
                    if (try_num > ignorePointNum)
                    {
                        isUP = false;
                        break;
                    }
                }
            }
            if (isUP)
            {
                return eMonotonicity.Increase;
            }
            // The decreasing pass starts again from zero tolerance use. Rises are counted the same
            // way, up to ignorePointNum.
            bool isDown = true;
            try_num = 0;
            for (i = 0; i < point_count - 1; i++)
            {
                if (points[i].X < points[i + 1].X)
                {
                    try_num++;
                    if (try_num > ignorePointNum)
                    {
                        isDown = false;
                        break;
                    }
                }
            }
            if (isDown)
            {
                return eMonotonicity.Decrease;
            }
            return eMonotonicity.Chaos;
        }


        /// <summary>
        /// Same two-pass test as CheckX, applied to Y. Null or single-point input gives Chaos, and
        /// equal neighbours favour Increase.
        /// </summary>
        public static eMonotonicity CheckY(List<FeatPoint> points, int ignorePointNum = 0)
        {
            if (points == null)
            {
                return eMonotonicity.Chaos;
            }
            int point_count = points.Count;
            if (point_count == 0 || point_count == 1)
            {
                return eMonotonicity.Chaos;
            }
            int i = 0;
            bool isUP = true;
            int try_num = 0;
            for (i = 0; i < point_count - 1; i++)
            {
                if (points[i].Y > points[i + 1].Y)
                {
                    try_num++;
                    if (try_num > ignorePointNum)
                    {
                        isUP = false;
                        break;
                    }
                }
            }
            if (isUP)
            {
                return eMonotonicity.Increase;
            }
            bool isDown = true;
            try_num = 0;
            for (i = 0; i < point_count - 1; i++)
            {
                if (points[i].Y < points[i + 1].Y)
                {
                    try_num++;
                    if (try_num > ignorePointNum)
                    {
                        isDown = false;
                        break;
                    }
                }
            }
            if (isDown)
            {
                return eMonotonicity.Decrease;
            }
            return eMonotonicity.Chaos;
        }
    }
}
