/*
 * Holds CurveExpressExPara items and converts them to and from one string. The string constructor
 * splits on '|' and parses each segment with the item's string constructor. ToDsString joins each
 * item's string with '|'. Copy constructors and Clone clone every item. IndexOf and the nested
 * Comparer match CurvePara values within 0.0001.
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
    /// CurveExpressExPara 列表
    /// </summary>
    [Serializable]
    public class CurveExpressExParaList : List<CurveExpressExPara>, ICloneable
    {
        /// <summary>
        ///默认的构造。
        /// </summary>
        public CurveExpressExParaList()
        {
        }
        /// <summary>
        /// 有参数
        /// </summary>
        /// <param name="strExpressList"></param>
        public CurveExpressExParaList(string strExpressList)
        {
            //必须处理参数为null的情况
            if (string.IsNullOrEmpty(strExpressList))
            {
                // Null or empty input leaves the list empty.
                return;
            }



            // Empty segments are removed, so the null item strings that ToDsString writes as empty
            // segments never reach the item parser.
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

                CurveExpressExPara item = new CurveExpressExPara(express);

                // Segments that fail to parse are skipped, so parsing a string and writing it back
                // can drop entries.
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
        public CurveExpressExParaList(CurveExpressExParaList rhs)
        {
            // Deep copy: every element is cloned, and a null element would throw a
            // NullReferenceException.
            foreach (CurveExpressExPara express in rhs)
            {

                this.Add(express.Clone());
            }

        }
        public CurveExpressExParaList(IEnumerable<CurveExpressExPara> rhs )
        {
            foreach (CurveExpressExPara express in rhs)
            {

                // Accepts any sequence, such as a filtered query over another list, and clones
                // each element, so the new list shares no items with the source.
                this.Add(express.Clone());
            }

        }

        #region ICloneable 成员

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public new CurveExpressExParaList Clone()
        {
            return new CurveExpressExParaList(this);
        }

        #endregion

        /// <summary>
        /// 排序比较, 比如水力参数， 点都可以用
        /// </summary>
        public new class Comparer : IComparer<CurveExpressExPara>
        {
            public int Compare(CurveExpressExPara left, CurveExpressExPara right)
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


                // Same tolerance rule as CurveExpressExPara.Comparer: 1.00005 against 1.0 gives 0,
                // and 1.0002 against 1.0 gives 1.
                if (Math.Abs(left.CurvePara - right.CurvePara) < CurveExpressExParaList.ignorePara)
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
            // Returns the first position whose CurvePara is within 0.0001 of para, or -1 if there
            // is none. For values 0.9, 1.0 and 1.1, IndexOf(1.1) returns 2 and IndexOf(1.2)
            // returns -1.
            int Num = 0;
            foreach (CurveExpressExPara item in this)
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
        public static string ToDsString(CurveExpressExParaList express)
        {
            // Null or empty lists give null, not an empty string.
            if (express == null ||
                express.Count == 0)
            {
                return null;
            }

            // Calls the instance ToDsString on each element, so a null element throws here; items
            // marked null by IsNull produce empty segments instead.
            IEnumerable<String> fe = express.Select(x => x.ToDsString());
            return String.Join("|", fe);
        }

        #endregion

    }
}
