/*
 * Adds a curve parameter to a through curve, kept as CurvePara with -1 as its starting value. It
 * reads and writes a string form that carries the parameter as a third field. The nested Comparer
 * sorts curves by CurvePara and then by mean Y, and EqualComparer matches them by CurvePara within
 * a tolerance. CombineCurve builds on this class and repeats the same comparison rules.
 */
namespace Elnotra.Model
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;

    [Serializable]
    public class ThroughParaCurve : ThroughCurve, ICloneable
    {
        public double _curvePara = -1.0;

        public ThroughParaCurve()
        {
        }

        /// <summary>
        /// The format is tension, closed flag, CurvePara, point count, then X and Y per point, e.g.
        /// "0.5,True,30,1,2,3" gives one point (2,3) at parameter 30. Fewer than five fields only
        /// sets isNull. A count of 0 also sets it, but the fields already read stay set. Too few
        /// coordinate fields for the count throw IndexOutOfRangeException.
        /// </summary>
        public ThroughParaCurve(string strPara)
        {
            if (string.IsNullOrEmpty(strPara))
            {
                this.isNull = true;
            }
            else
            {
                string[] strArray = strPara.Split(new char[] { ',' });
                if (strArray.Count() < 5)
                {
                    this.isNull = true;
                }
                else
                {
                    this.DispTension = float.Parse(strArray[0], CultureInfo.InvariantCulture);
                    this.IsClosed = bool.Parse(strArray[1]);
                    this.CurvePara = Convert.ToDouble(strArray[2], CultureInfo.InvariantCulture);
                    int pointCount = Convert.ToInt32(strArray[3]);
                    if (pointCount == 0)
                    {
                        this.isNull = true;
                    }
                    else
                    {
                        this.PointInfo = new FeatPointList();
                        for (int i = 0; i < pointCount; i++)
                        {
                            this.PointInfo.Add(new FeatPoint { 
                                X = Convert.ToDouble(strArray[4 + (i * 2)], CultureInfo.InvariantCulture),
                                Y = Convert.ToDouble(strArray[4 + (2 * i) + 1], CultureInfo.InvariantCulture)
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same copy rules as the ThroughCurve copy constructor, plus CurvePara.
        /// </summary>
        public ThroughParaCurve(ThroughParaCurve rhs)
        {
            this.DispTension = rhs.DispTension;
            this.IsClosed = rhs.IsClosed;
            this.CurvePara = rhs.CurvePara;
            this.isNull = rhs.isNull;
            if (rhs.PointInfo != null)
            {
                this.PointInfo = rhs.PointInfo.Clone();
            }
        }

        /// <summary>
        /// The given list is wrapped in a new FeatPointList; the defaults give an open curve with
        /// tension 0.5.
        /// </summary>
        public ThroughParaCurve(double para, List<FeatPoint> curveInfo, bool isClosed = false, float tension = 0.5f)
        {
            this.CurvePara = para;
            this.PointInfo = new FeatPointList(curveInfo);
            this.IsClosed = isClosed;
            this.DispTension = tension;
        }

        public ThroughParaCurve Clone()
        {
            return new ThroughParaCurve(this);
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public string ToDsString()
        {
            return ToDsString(this);
        }

        /// <summary>
        /// Hides ThroughCurve.ToDsString instead of overriding it, so the format depends on the
        /// static type at the call site. A curve held as ThroughCurve writes no CurvePara, and that
        /// is what lets CombineCurve produce a tail its string constructor can parse.
        /// </summary>
        public static string ToDsString(ThroughParaCurve curve)
        {
            if ((curve == null) || (curve.PointInfo == null))
            {
                return null;
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(curve.DispTension.ToString(CultureInfo.InvariantCulture));
            builder.Append(",");
            builder.Append(curve.IsClosed);
            builder.Append(",");
            builder.Append(curve.CurvePara.ToString(CultureInfo.InvariantCulture));
            builder.Append(",");
            builder.Append(curve.PointInfo.Count);
            foreach (FeatPoint point in curve.PointInfo)
            {
                builder.AppendFormat(CultureInfo.InvariantCulture, ",{0},{1}", point.X, point.Y);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Returns null for any input that leaves the curve flagged null, so callers get either a
        /// parsed curve or null.
        /// </summary>
        public static ThroughParaCurve ToParameter(string strPara)
        {
            ThroughParaCurve curve = new ThroughParaCurve(strPara);
            if (curve.IsNull)
            {
                return null;
            }
            return curve;
        }

        [DataMember]
        public double CurvePara
        {
            get
            {
                return this._curvePara;
            }
            set
            {
                this._curvePara = value;
            }
        }

        public class Comparer : IComparer<ThroughParaCurve>
        {
            private double ignoreDis = 0.001;

            public Comparer()
            {
            }

            /// <summary>
            /// CurvePara 20 against 25 gives -1 and the reverse gives 1. Within 0.001 the mean Y
            /// decides, with means within 0.01 giving 0. A null or empty point list makes that tie
            /// step throw.
            /// </summary>
            int IComparer<ThroughParaCurve>.Compare(ThroughParaCurve obj1, ThroughParaCurve obj2)
            {
                if (Math.Abs(obj1.CurvePara - obj2.CurvePara) < this.ignoreDis)
                {
                    double avgY1 = obj1.PointInfo.Select(x => x.Y).Average();
                    double avgY2 = obj2.PointInfo.Select(x => x.Y).Average();
                    if (Math.Abs(avgY1 - avgY2) < 0.01)
                    {
                        return 0;
                    }
                    if (avgY1 > avgY2)
                    {
                        return 1;
                    }
                    return -1;
                }
                if (obj1.CurvePara > obj2.CurvePara)
                {
                    return 1;
                }
                return -1;
            }
        }

        /// <summary>
        /// Matches curves whose CurvePara values differ by less than ignoreDis, 0.001 by default;
        /// points are not compared.
        /// </summary>
        public class EqualComparer : IEqualityComparer<ThroughParaCurve>
        {
            private double ignoreDis = 0.001;

            public EqualComparer()
            {
                this.ignoreDis = 0.001;
            }

            public EqualComparer(double dis)
            {
                this.ignoreDis = dis;
            }

            public bool Equals(ThroughParaCurve lhs, ThroughParaCurve rhs)
            {
                if (Math.Abs(lhs.CurvePara - rhs.CurvePara) < this.ignoreDis)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// A constant hash makes hash-based collections test each pair with Equals, so the
            /// tolerance alone decides matches.
            /// </summary>
            public int GetHashCode(ThroughParaCurve obj)
            {
                return 0;
            }
        }
    }
}
