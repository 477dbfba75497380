namespace Elnotra.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class CombineCurveList : List<CombineCurve>, ICloneable
    {
        public CombineCurveList()
        {
        }

        /// <summary>
        /// Curves are separated by '|'. Null or empty input gives an empty list, and segments that
        /// parse as null curves (such as the empty middle of "a||b") are dropped.
        /// </summary>
        public CombineCurveList(string strExpressList, int pointNum = 8)
        {
            if (!string.IsNullOrEmpty(strExpressList))
            {
                string[] strArray = strExpressList.Split(new string[] { "|" }, StringSplitOptions.None);
                if ((strArray != null) && (strArray.Count() != 0))
                {
                    foreach (string str in strArray)
                    {
                        CombineCurve item = new CombineCurve(str, pointNum);
                        if (!item.IsNull)
                        {
                            base.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deep copy: every curve is cloned, so edits do not reach rhs.
        /// </summary>
        public CombineCurveList(CombineCurveList rhs)
        {
            if (rhs != null)
            {
                foreach (CombineCurve curve in rhs)
                {
                    base.Add(curve.Clone());
                }
            }
        }

        public CombineCurveList(IEnumerable<CombineCurve> rhs)
        {
            if (rhs != null)
            {
                foreach (CombineCurve curve in rhs)
                {
                    base.Add(curve.Clone());
                }
            }
        }

        /// <summary>
        /// Each source curve is wrapped as a Through curve with no fit expression.
        /// </summary>
        public CombineCurveList(IEnumerable<ThroughParaCurve> rhs)
        {
            if (rhs != null)
            {
                foreach (ThroughParaCurve curve in rhs)
                {
                    base.Add(new CombineCurve(curve));
                }
            }
        }

        public CombineCurveList From50to60HZ()
        {
            return this.SimuBySpeed(1.2);
        }

        public CombineCurveList SimuBySpeed(double speed_ratio)
        {
            CombineCurveList list = new CombineCurveList();
            foreach (CombineCurve curve in this)
            {
                list.Add(curve.SimuBySpeed(speed_ratio));
            }
            return list;
        }

        public string ToDsString()
        {
            return ToDsString(this);
        }

        /// <summary>
        /// An empty or null list serializes to null, not an empty string.
        /// </summary>
        public static string ToDsString(CombineCurveList express)
        {
            if ((express == null) || (express.Count == 0))
            {
                return null;
            }
            IEnumerable<string> values = express.Select(x => x.ToDsString());
            return string.Join("|", values);
        }

        /// <summary>
        /// Empty input gives null rather than an empty list, unlike the string constructor.
        /// </summary>
        public static CombineCurveList ToParameter(string strStore)
        {
            if (string.IsNullOrEmpty(strStore))
            {
                return null;
            }
            return new CombineCurveList(strStore, 8);
        }

        #region ICloneable 成员

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public CombineCurveList Clone()
        {
            return new CombineCurveList(this);
        }

        #endregion

        /// <summary>
        /// Bounding box over all stored points. On an empty list the outputs stay at
        /// MaxValue/MinValue, so min &gt; max. A curve with null or empty PointInfo throws.
        /// </summary>
        public void GetBoundaryPoint(out double boudary_min_x, out double boudary_max_x, out double boudary_min_y, out double boudary_max_y)
        {
            boudary_min_x = double.MaxValue;
            boudary_max_x = double.MinValue;
            boudary_min_y = double.MaxValue;
            boudary_max_y = double.MinValue;
            foreach (CombineCurve setCurve in this)
            {
                boudary_min_x = Math.Min(boudary_min_x, setCurve.PointInfo.Select(p => p.X).Min());
                boudary_max_x = Math.Max(boudary_max_x, setCurve.PointInfo.Select(p => p.X).Max());
                boudary_min_y = Math.Min(boudary_min_y, setCurve.PointInfo.Select(p => p.Y).Min());
                boudary_max_y = Math.Max(boudary_max_y, setCurve.PointInfo.Select(p => p.Y).Max());
            }
        }

        /// <summary>
        /// Same rules as the out-parameter version, returned as a Boundary.
        /// </summary>
        public Boundary GetBoundaryPoint()
        {
            double min_x = double.MaxValue;
            double max_x = double.MinValue;
            double min_y = double.MaxValue;
            double max_y = double.MinValue;
            foreach (CombineCurve setCurve in this)
            {
                min_x = Math.Min(min_x, setCurve.PointInfo.Select(p => p.X).Min());
                max_x = Math.Max(max_x, setCurve.PointInfo.Select(p => p.X).Max());
                min_y = Math.Min(min_y, setCurve.PointInfo.Select(p => p.Y).Min());
                max_y = Math.Max(max_y, setCurve.PointInfo.Select(p => p.Y).Max());
            }
            return new Boundary(min_x, max_x, min_y, max_y);
        }
    }
}
