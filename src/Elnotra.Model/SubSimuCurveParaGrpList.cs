/*
 * Holds SubSimuCurveParaGrp groups and converts them to and from a '#'-separated string that
 * starts with a "T0" header. The list can be sorted by CurvePara from largest to smallest, and
 * every group can be scaled by a speed ratio into a new list. GetOptCurveOnlyInCutCurve picks the
 * group whose QH curve to use for a design point. It walks the list in index order, comparing each
 * group with the one before it.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Elnotra.Model;
using Elnotra.Common;
using System.Linq.Expressions;

#endregion

namespace Elnotra.Model
{
    /// <summary>
    /// 流量参数组列表
    /// </summary>
    public class SubSimuCurveParaGrpList : List<SubSimuCurveParaGrp>
    {
        /// <summary>
        ///默认的构造。
        /// </summary>
        public SubSimuCurveParaGrpList()
        {
        }

        /// <summary>
        /// 复制列表
        /// </summary>
        /// <param name="list"></param>
        public SubSimuCurveParaGrpList(SubSimuCurveParaGrpList list)
            : base(list)
        {

        }

        #region 转换

        /// <summary>
        /// SubSimuCurveParaGrpList 类型 To  string
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static string ToDsString(SubSimuCurveParaGrpList list)
        {
            // Null or empty lists give null.
            if (
                list == null ||
                  list.Count() == 0)
            {
                return null;
            }

            List<string> strs = new List<string>();

            // The "T0" token takes slot 0, and ToParameter skips that slot when reading; two
            // groups give "T0#<group1>#<group2>".
            strs.Add("T0");

            //依次添加串
            foreach (SubSimuCurveParaGrp item in list)
            {
                // A null element throws here, since ToDsString is called on each item.
                strs.Add(item.ToDsString());
            }

            return String.Join("#", strs);
        }

        /// <summary>
        /// To
        /// </summary>
        /// <returns></returns>
        public string ToDsString()
        {
            return ToDsString(this);
        }

        /// <summary>
        /// string 类型  To SubSimuCurveParaGrpList
        /// </summary>
        /// <param name="strStore"></param>
        /// <returns></returns>
        public static SubSimuCurveParaGrpList ToParameter(string strStore)
        {
            if (string.IsNullOrEmpty(strStore))
            {
                return null;
            }

            // Group strings use '|' inside, so '#' is the only separator at this level, and no
            // group string may contain '#'.
            String[] aryStore =
                strStore.Split('#');


            //转换为迭达
            if (aryStore.Count() < 2)
            {
                // A string without '#' has no group slots after the header and gives null; slot 0
                // is skipped whatever it holds.
                return null;
            }

            SubSimuCurveParaGrpList result = new SubSimuCurveParaGrpList();

            //从头一直到尾部
            for (int i = 1; i < aryStore.Count(); i++)
            {

                //单个解码
                SubSimuCurveParaGrp point = SubSimuCurveParaGrp.ToParameter(aryStore[i]);

                // Groups that fail to parse are dropped, so the result can be empty even though it
                // is not null.
                if (point != null)
                {
                    result.Add(point);
                }



            }

            return result;
        }
        #endregion



        #region 排序

        /// <summary>
        /// 排序  从大到小
        /// </summary>
        public void SortByPara()
        {


            // List.Sort with the tolerance comparer gives ascending CurvePara, and Reverse flips
            // that to descending. For example, 1.0, 1.2 and 0.8 end up as 1.2, 1.0 and 0.8. Values
            // within 0.0001 compare equal, and because List.Sort is unstable their relative order
            // is not fixed.
            this.Sort(new SubSimuCurveParaGrp.Comparer());

            this.Reverse();
        }
        #endregion

        #region


        public SubSimuCurveParaGrpList From50to60HZ()
        {

            // A ratio of 1.2 equals 60 divided by 50.
            return this.SimuBySpeed(1.2);
        }
        /// <summary>
        /// 按照速度模拟
        /// </summary>
        /// <param name="speed_ratio"></param>
        /// <returns></returns>
        public SubSimuCurveParaGrpList SimuBySpeed(double speed_ratio)
        {

            // Builds a new list of scaled copies and leaves this list and its groups unchanged.
            SubSimuCurveParaGrpList listNew = new SubSimuCurveParaGrpList();


            foreach (SubSimuCurveParaGrp grp in this)
            {

                listNew.Add(grp.SimuBySpeed(speed_ratio));

            }


            return listNew;

        }

        #endregion



        /// <summary>
        /// 修正曲线
        /// </summary>
        public int GetOptCurveOnlyInCutCurve(CurveExpress maxCurveExpressQH, FeatPoint DesignPoint, CrossPoint CrossPoint,int isMissCurveSelCurveType)
        {

            // Returns the index of the group whose QH curve to use for DesignPoint. It returns -1
            // for maxCurveExpressQH, -100 when the point is at or above the max curve without
            // crossing it, and -101 when no curve fits. When no CrossPoint is given, one is built
            // from the design point with grade VAL02AB.
            if (CrossPoint == null)
            {
                CrossPoint = new CrossPoint(DesignPoint, eToleranceGrade.VAL02AB);
            }
                        
            // Gives the max curve's Y at the design point's X; a design Y at or above it settles
            // the answer against the max curve alone.
            double dblHp = FitCurveHelper.GetFitPointY(maxCurveExpressQH, DesignPoint.X);

            if (DesignPoint.Y >=dblHp)//不低于切割曲线
            {
                if (maxCurveExpressQH.IsCrossDesign(DesignPoint, CrossPoint) == true)
                {
                    return -1;
                }
                else
                {
                    return -100;
                }
            }

            // Squared distance of the design point from the origin, compared squared throughout so
            // no square roots are taken; a design point at (3, 4) gives 25.
            double n = DesignPoint.X * DesignPoint.X + DesignPoint.Y * DesignPoint.Y;
            // this[0] is read unconditionally, so the list must hold at least one group; an empty
            // list throws ArgumentOutOfRangeException.
            FeatPoint mP = Elnotra.Common.SimuBaseCalculater.GetSectPointParabola(this[0].CurveExpressQH, DesignPoint);//第一条和最大的交点

            //设计点离原点距离 >= 第一条等效曲线交点离原点的距离
            double minPCCV = mP.X * mP.X + mP.Y * mP.Y;  //排序后已经确定最小曲线设计点离原点的距离

            // The design point lies at least as far out as the first curve's intersection point,
            // so the choice is between that curve and the max curve.
            if (n >= minPCCV)
            {

                bool inside_d = this[0].CurveExpressQH.IsCrossDesign(DesignPoint, CrossPoint);
                bool above = maxCurveExpressQH.IsCrossDesign(DesignPoint, CrossPoint);
                // If exactly one of the two curves crosses the design point, that curve decides
                // the result; if both or neither do, the mode rule below is used.
                if ((inside_d) && (!above))//在等校曲线内部，不在切割曲线内部
                {
                    return 0;//返回小流量
                }
                else if ((!inside_d) && (above))//不在等校曲线内部，在切割曲线y值上方
                {
                    return -1;    //返回最大
                }


                // In mode 0 the nearer intersection wins. For example, n = 25, minPCCV = 20 and
                // maxPCCV = 28 give 5 > 3, so the result is -1; a tie gives 0. Any other mode
                // picks the max curve.
                if (isMissCurveSelCurveType == 0)
                {
                    FeatPoint master = Elnotra.Common.SimuBaseCalculater.GetSectPointParabola(maxCurveExpressQH, DesignPoint);

                    double maxPCCV = master.X * master.X + master.Y * master.Y;

                    if (Math.Abs(n - minPCCV) > Math.Abs(n - maxPCCV))//在等效曲线内部，但不交等效曲线
                    {
                        return -1;//使用切割曲线
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return -1;//使用切割曲线
                }
            }

            //任意点
            double lastPCCV = minPCCV;
            int count = this.Count;

            // Walks the remaining curves, with lastPCCV holding the previous curve's squared
            // distance, so each step compares curve i with curve i - 1.
            for (int i = 1; i < count; i++)
            {
                FeatPoint point = Elnotra.Common.SimuBaseCalculater.GetSectPointParabola(this[i].CurveExpressQH, DesignPoint); //临时交点， 取出来的是交点的拟合 
                double curPCCV = point.X * point.X + point.Y * point.Y;//临时交点离原点的距离

                //设计点离原点距离 >= 临时交点离原点的距离
                if (n >= curPCCV)
                {

                    // Once the design point is at least as far out as curve i's intersection, it
                    // lies between curves i - 1 and i, and every path in this branch returns.
                    bool inside_d = this[i].CurveExpressQH.IsCrossDesign(DesignPoint, CrossPoint);
                    bool inside_u = this[i - 1].CurveExpressQH.IsCrossDesign(DesignPoint, CrossPoint);
                    if ((inside_d) && (!inside_u))//i在内部 (i-1)不在内部，所以没问题
                    {
                        return i;//返回小流量
                    }
                    else if ((!inside_d) && (inside_u))//大的没包含小流量，最是灭有，所以没问题
                    {
                        return (i - 1);
                    }


                    // In mode 0, the curve whose intersection distance is nearer n wins, and curve
                    // i wins a tie; other modes pick i - 1.
                    if (isMissCurveSelCurveType == 0)//仅仅是交点在边界，不在内部  两种可能，包含 或者 不包含
                    {
                        if (Math.Abs(n - curPCCV) > Math.Abs(n - lastPCCV))
                        {
                            return (i - 1);
                        }
                        else
                        {

                            return i;

                        }
                    }
                    else
                    {
                        return (i - 1);
                    }
                }

                // Reached only while the design point is still nearer the origin than curve i's
                // intersection.
                lastPCCV = curPCCV;

            }

            // The design point is nearer the origin than every intersection, so the last curve is
            // chosen only if it crosses the design point.
            if (this[count - 1].CurveExpressQH.IsCrossDesign(DesignPoint, CrossPoint))
            {
                return count - 1;
            }
            return -101;

        }
    }

}
