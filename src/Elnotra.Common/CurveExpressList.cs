/*
 * Holds a list of curve expressions and converts it to and from one '|' separated storage string
 * whose first field is the item count. ToDsString writes the count and then each item's
 * CurveExpressConver text. The string constructor, reached through ToParameter, splits that text
 * and parses every field after the first. The copy constructors and Clone clone each item, so a
 * copy shares no CurveExpress instances with its source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Elnotra.Model;

namespace Elnotra.Common
{
    /// <summary>
    /// 功能曲线表达式列表；
    /// </summary>
    public class CurveExpressList : List<CurveExpress>, ICloneable
    {
        /// <summary>
        /// 构造函数；
        /// </summary>
        public CurveExpressList()
            : base() { }
        /// <summary>
        /// Parses the form written by ToDsString. Empty pieces are dropped and piece 0 (the count)
        /// is skipped. Pieces that parse to null are left out, and the count prefix is never
        /// checked against what was added, so "2|a|b" yields at most two items.
        /// </summary>
        public CurveExpressList(string strExpressList)
        {
            if (string.IsNullOrEmpty(strExpressList))
            {
                return;
            }
            string[] sList = strExpressList.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            int sCount = sList.Count();
            // A single piece can only be the count prefix, so there is nothing to parse and the
            // list stays empty.
            if(sCount<2)
            {
                return;
            }
            for(int k=1;k<sCount;k++)
            {
                CurveExpress op = CurveExpressConver.ToParameter(sList[k]);
                if(op==null)
                {
                    continue;
                }
                this.Add(op);
            }
        }

        /// <summary>
        /// 拷贝构造函数；
        /// </summary>
        /// <param name="rhs">等号右边；</param>
        public CurveExpressList(CurveExpressList rhs)
        {
            // Each item is cloned, so editing an item in the copy does not change rhs.
            foreach (CurveExpress item in rhs)
            {
                this.Add(item.Clone());
            }
        }

        /// <summary>
        /// 拷贝构造函数；
        /// </summary>
        /// <param name="rhs">等号右边；</param>
        public CurveExpressList(IEnumerable<CurveExpress> rhs)
        {
            foreach (CurveExpress item in rhs)
            {
                this.Add(item.Clone());
            }
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public CurveExpressList Clone()
        {
            return new CurveExpressList(this);
        }

        /// <summary>
        /// 转换为数据库存储格式字符串；
        /// </summary>
        /// <returns>转换后的字符串；</returns>
        public static string ToDsString(CurveExpressList pointss)
        {
            // Null and empty input both give an empty string, which ToParameter turns back into
            // null.
            if (pointss == null || pointss.Count == 0)
            {
                return string.Empty;
            }
            StringBuilder strB = new StringBuilder();
            strB.Append(pointss.Count);
            for (int k = 0; k < pointss.Count; k++)
            {
                strB.Append("|");
                strB.Append(CurveExpressConver.ToDsString(pointss[k]));
            }
            return strB.ToString();
        }

        /// <summary>
        /// 数据库存储格式字符串转换到点数组；
        /// </summary>
        /// <param name="strPara">数据库存储格式字符串；</param>
        /// <returns>转换后创建的点数组；</returns>
        public static CurveExpressList ToParameter(string strPara)
        {
            if (string.IsNullOrEmpty(strPara))
            {
                return null;
            }
            // An input whose pieces all fail to parse produces an empty list, which is reported as
            // null so callers see a single "nothing" result.
            CurveExpressList points = new CurveExpressList(strPara);
            if (points == null || points.Count==0)
            {
                return null;
            }
            return points;
        }

    }
}
