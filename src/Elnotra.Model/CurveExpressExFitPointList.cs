/*
 * Holds CurveExpressExFitPoint items and converts them to and from one '|'-separated string, where
 * each segment is a curve string parsed by the item's string constructor. Fit points are not
 * written into the string. When the string is parsed they are sampled again with the pointNum
 * passed to the constructor. Copying clones every item. IndexOf and the nested Comparer match
 * CurvePara values within 0.0001.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq.Expressions;

#endregion

namespace Elnotra.Model
{
    /// <summary>
    /// CurveExpressExFitPoint 列表
    /// </summary>
    [Serializable]
    public class CurveExpressExFitPointList : List<CurveExpressExFitPoint>, ICloneable
    {
        /// <summary>
        ///默认的构造。
        /// </summary>
        public CurveExpressExFitPointList()
        {
        }
        /// <summary>
        /// 有参数
        /// </summary>
        /// <param name="strExpressList"></param>
        /// <param name="pointNum"></param>
        public CurveExpressExFitPointList(string strExpressList, int pointNum = 8)
        {
            //必须处理参数为null的情况
            if (string.IsNullOrEmpty(strExpressList))
            {
                // Null or empty input leaves the list empty instead of throwing.
                return;
            }



            // Empty segments are dropped, so "a||b" and "a|b|" both yield the same two segments.
            String[] aryExpress =
                strExpressList.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

            if (aryExpress == null ||
                aryExpress.Count() == 0)
            {
                return;
            }


            //转化成列表
            foreach (string express in aryExpress)
            {

                // Every item is sampled with the same pointNum, which is 8 unless the caller
                // passes another count.
                CurveExpressExFitPoint item = new CurveExpressExFitPoint(express,pointNum);

                // Segments that fail to parse are skipped without an error, so the list can be
                // shorter than the number of segments.
                if (!item.IsNull)
                {
                    this.Add(item);
                }

            }

        }

        /// <summary>
        /// 深度克隆
        /// </summary>
        /// <param name="rhs"></param>
        public CurveExpressExFitPointList(CurveExpressExFitPointList rhs)
        {
            // Each item is cloned, so editing an item in the copy leaves the source list
            // unchanged; a null element would throw a NullReferenceException here.
            foreach (CurveExpressExFitPoint express in rhs)
            {

                this.Add(express.Clone());
            }

        }
        public CurveExpressExFitPointList(IEnumerable<CurveExpressExFitPoint> rhs )
        {
            foreach (CurveExpressExFitPoint express in rhs)
            {

                // Accepts any sequence, such as a filtered query over another list; every element
                // is cloned, so each one must be non-null.
                this.Add(express.Clone());
            }

        }

        #region ICloneable 成员

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public new CurveExpressExFitPointList Clone()
        {
            return new CurveExpressExFitPointList(this);
        }

        #endregion

        /// <summary>
        /// 排序比较, 比如水力参数， 点都可以用
        /// </summary>
        public new class Comparer : IComparer<CurveExpressExFitPoint>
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


                // Uses the same tolerance rule as the item's own Comparer, with this class's
                // ignorePara: 2.00003 against 2.0 gives 0.
                if (Math.Abs(left.CurvePara - right.CurvePara) < CurveExpressExFitPointList.ignorePara)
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


        /// <summary>
        /// （不一样的梯度），比较特殊
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public int IndexOf(double para)
        {
            // A linear scan that returns the first position whose CurvePara is within 0.0001 of
            // para. For CurvePara values 0.9, 1.0 and 1.1, IndexOf(1.00003) returns 1 and
            // IndexOf(1.05) returns -1.
            int Num = 0;
            foreach (CurveExpressExFitPoint item in this)
            {
                if (Math.Abs(item.CurvePara - para) < ignorePara)
                {
                    return Num;
                }

                Num++;

            }
            return -1;
        }

        #region 转换

        /// <summary>
        /// To
        /// </summary>
        /// <returns></returns>
        public string ToDsString()
        {
            return ToDsString(this);
        }


        /// <summary>
        /// To
        /// </summary>
        /// <param name="express"></param>
        /// <returns></returns>
        public static string ToDsString(CurveExpressExFitPointList express)
        {
            // Null or empty lists give null rather than an empty string.
            if (express == null ||
                express.Count == 0)
            {
                return null;
            }

            // Each item goes through CurveExpressExPara.ToDsString, which writes the curve and its
            // CurvePara but none of the fit points. That call returns null for items marked null,
            // and String.Join writes such a null as an empty segment. The string constructor then
            // drops that empty segment.
            IEnumerable<String> fe = express.Select(x => CurveExpressExPara.ToDsString(x));
            return String.Join("|", fe);
        }

        #endregion

    }
}
