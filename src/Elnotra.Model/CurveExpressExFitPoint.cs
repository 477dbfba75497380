/*
 * Adds a list of sampled fit points to the flow-parameter curve. The string constructor and the
 * copy constructor both build that list by calling ToPoints with FitPointNum, and ReClacPoint
 * replaces the count and the list together. FitPoints and ToEqualParaCurve hand the list out to
 * callers. The nested Comparer orders curves by CurvePara, treating values within 0.0001 of each
 * other as equal.
 */
#define TraceError

#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Elnotra.Model;
using Elnotra.Common;

#endregion

namespace Elnotra.Model
{
    /// <summary>
    /// 带拟合点的流量参数曲线
    /// FitPoints只读，应外界查询需要
    /// </summary>
    [DataContract]
    public class CurveExpressExFitPoint : CurveExpressExPara, ICloneable
    {

        /// <summary>
        /// 拟合点
        /// </summary>
        protected FeatPointList _fitPoints;

        /// <summary>
        /// 拟合点个数，预留。
        /// </summary>
        private int _fitPointNum = 10;

        #region Construction


        /// <summary>
        /// Leaves _fitPoints null and FitPointNum at its default of 10, so callers get no points
        /// until ReClacPoint samples the curve.
        /// </summary>
        public CurveExpressExFitPoint()
        {
        }

        public CurveExpressExFitPoint(string strStore, int PointNumber)
            : base(strStore)
        {
            this.FitPointNum = PointNumber;
            // The points are sampled once, here, with the count just stored; they stay as they are
            // until ReClacPoint runs again.
            this._fitPoints = this.ToPoints(PointNumber);

        }

        public CurveExpressExFitPoint(CurveExpressExFitPoint rhs)
            : base(rhs)
        {
            this.FitPointNum = rhs.FitPointNum;
            // Samples rhs again with its own count instead of taking rhs's list, so the copy holds
            // whatever list this ToPoints call returns.
            this._fitPoints = rhs.ToPoints(rhs.FitPointNum);

        }



        #endregion

        #region Property

        /// <summary>
        /// 临时数据，中间产品
        /// </summary>
        public int FitPointNum
        {
            get
            {
                return this._fitPointNum;
            }
            set
            {

                this._fitPointNum = value;
            }
        }


        #endregion
        /// <summary>
        /// 临时数据。 定制而用，不能缓存
        /// </summary>
        public FeatPointList FitPoints
        {
            get
            {
                // A curve marked null, for example one whose string had fewer than eight fields,
                // reports no points even if _fitPoints holds a list.
                if (this.isNull)
                {
                    return null;
                }



                return this._fitPoints;
            }
        }
        /// <summary>
        /// 重新计算返回点
        /// </summary>
        /// <param name="PointNum"></param>
        /// <returns></returns>
        public FeatPointList ReClacPoint(int PointNum)
        {
            // The count is stored before sampling so that FitPointNum and FitPoints stay in step;
            // a later copy or Clone samples again with this same count.
            this.FitPointNum = PointNum;
            this._fitPoints = this.ToPoints(PointNum);
            return this._fitPoints;
        }


        public ThroughParaCurve ToEqualParaCurve()
        {

            // PointInfo gets the _fitPoints reference itself, together with tension 0.5 and an
            // open curve, so the result is null when no points have been sampled.
            return new ThroughParaCurve()
            {


                DispTension = 0.5F,
                PointInfo = this._fitPoints,
                IsClosed = false


            };
        }




        #region ICloneable 成员

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        ///  深度克隆
        /// </summary>
        /// <returns></returns>
        public new CurveExpressExFitPoint Clone()
        {
            // Goes through the copy constructor, so the clone's points are sampled again rather
            // than copied.
            return new CurveExpressExFitPoint(this);
        }

        #endregion

        #region Static Method

        /// <summary>
        /// 比较器
        /// </summary>
        public class Comparer : IComparer<CurveExpressExFitPoint>
        {
            public int Compare(CurveExpressExFitPoint left, CurveExpressExFitPoint right)
            {

                if (left == null && right == null)
                {
                    return 0;
                }

                if (left == null && right != null)
                {
                    return -1;
                }

                if (left != null && right == null)
                {
                    return 1;
                }


                // Values closer than ignorePara count as equal. For example, 1.00005 against 1.0
                // gives 0, and 1.0002 against 1.0 gives 1. Null sorts before any instance, and two
                // nulls are equal.
                if (Math.Abs(left.CurvePara - right.CurvePara) < CurveExpressExFitPoint.ignorePara)
                {
                    return 0;
                }

                if (left.CurvePara > right.CurvePara)
                {
                    return 1;
                }

                return -1;
            }
        }



        private static double ignorePara = 0.0001;


        #endregion


    }
}
