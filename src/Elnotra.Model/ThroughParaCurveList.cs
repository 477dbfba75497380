/*
 * Holds a list of ThroughParaCurve items that can be parsed from, and written back to, one
 * '|'-separated string. Parsing skips empty segments and any curve whose IsNull is true, and
 * ToDsString joins each curve's own string form with '|'. Curves are matched and ordered by
 * CurvePara within a 0.0001 tolerance, which the nested Comparer and IndexOf both use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elnotra.Model
{
    /// <summary>
    /// 多配管参数曲线列表
    /// </summary>
    [Serializable]
    public class ThroughParaCurveList : List<ThroughParaCurve>, ICloneable
    {
        public ThroughParaCurveList()
        {

        }
        public ThroughParaCurveList(string strExpressList)
        {
            if(string.IsNullOrEmpty(strExpressList))
            {
                return;
            }

            var plist = strExpressList.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            if(plist == null || plist.Count() == 0)
            {
                return;
            }

            foreach(var item in plist)
            {
                ThroughParaCurve con = new ThroughParaCurve(item);
                if(con.IsNull == true)
                {
                    continue;
                }

                Add(con);
            }

        }

        /// <summary>
        /// Each item is added through its own Clone rather than by reference.
        /// </summary>
        public ThroughParaCurveList(ThroughParaCurveList rhs)
        {
            foreach (var item in rhs)
            {
                Add(item.Clone());
            }
        }

        public ThroughParaCurveList(IEnumerable<ThroughParaCurve> rhs)
        {
            foreach (var item in rhs)
            {
                Add(item.Clone());
            }
        }

        #region CLONE
        object ICloneable.Clone()
        {
            return Clone();
        }
        public ThroughParaCurveList Clone()
        {
            return new ThroughParaCurveList(this);
        }
        #endregion



        /// <summary>
        /// Two CurvePara values closer than this are treated as equal.
        /// </summary>
        static double ignorePara = 0.0001;

        public class Comparer : IComparer<ThroughParaCurve>
        {
            public Comparer()
            {
            }
            /// <summary>
            /// Null sorts before any curve. Values within the tolerance compare as equal, so
            /// 1.00000 and 1.00005 tie, while 1.0 and 1.001 order normally.
            /// </summary>
            public int Compare(ThroughParaCurve left, ThroughParaCurve right)
            {
                if(left == null && right == null)
                {
                    return 0;
                }
                if(left == null && right != null)
                {
                    return -1;
                }
                if (left != null && right == null)
                {
                    return 1;
                }

                if(Math.Abs(left.CurvePara - right.CurvePara) < ignorePara)
                {
                    return 0;
                }

                if(left.CurvePara > right.CurvePara)
                {
                    return 1;
                }

                return -1;
            }
        }


        /// <summary>
        /// Linear search that returns the first curve whose CurvePara lies within tolerance of
        /// para, or -1 if none does; with near-duplicate values, the earliest one wins.
        /// </summary>
        public int IndexOf(double para)
        {
            int index = 0;

            foreach(var item in this)
            {
                if(Math.Abs(item.CurvePara - para) < ignorePara)
                {
                    return index;
                }

                index++;
            }

            return -1;
        }





        #region 辅助
        public string ToDsString()
        {
            return ToDsString(this);
        }
        /// <summary>
        /// Returns null, not an empty string, for a null or empty list.
        /// </summary>
        public static string ToDsString(ThroughParaCurveList  express)
        {
            if (express == null || express.Count == 0)
            {
                return null;
            }
            var v = express.Select(x => x.ToDsString());

            return String.Join("|", v);
        }
        #endregion

    }
}
