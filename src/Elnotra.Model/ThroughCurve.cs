/*
 * Stores a curve drawn through a list of points, with a display tension and closed flag, and
 * converts it to and from a comma-separated string. The string holds tension, closed flag, point
 * count, then X and Y for each point, with numbers in invariant culture. ThroughParaCurve extends
 * this with a parameter field, and CombineCurve uses this form as the tail of its through curves.
 * A missing or short string flags the curve through isNull instead of throwing.
 */
namespace Elnotra.Model
{
    using Elnotra.Common;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;

    [DataContract]
    public class ThroughCurve : ICloneable
    {
        public bool _isClosed;
        public FeatPointList _pointInfo;
        /// <summary>
        /// Set by the string constructors of this class and its subclass when the input holds no
        /// usable curve; read through IsNull.
        /// </summary>
        protected bool isNull;
        private float _dispTension = 0.5f;

        public ThroughCurve()
        {
        }

        /// <summary>
        /// Example: "0.5,False,2,1,2,3,4" gives tension 0.5, an open curve and points (1,2) and
        /// (3,4). Fewer than four fields or a count of 0 flags the curve null. A count larger than
        /// the fields supply throws IndexOutOfRangeException, and a non-boolean second field makes
        /// bool.Parse throw FormatException.
        /// </summary>
        public ThroughCurve(string strPara)
        {
            if (string.IsNullOrEmpty(strPara))
            {
                this.isNull = true;
            }
            else
            {
                string[] strArray = strPara.Split(new char[] { ',' });
                if (strArray.Count() < 4)
                {
                    this.isNull = true;
                }
                else
                {
                    this.DispTension = float.Parse(strArray[0], CultureInfo.InvariantCulture);
                    this.IsClosed = bool.Parse(strArray[1]);
                    int pointCount = Convert.ToInt32(strArray[2]);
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
                                X = Convert.ToDouble(strArray[3 + (i * 2)], CultureInfo.InvariantCulture),
                                Y = Convert.ToDouble(strArray[3 + (2 * i) + 1], CultureInfo.InvariantCulture)
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the null flag with the values and takes the point list through
        /// FeatPointList.Clone, so the copy gets its own list object.
        /// </summary>
        public ThroughCurve(ThroughCurve rhs)
        {
            this.DispTension = rhs.DispTension;
            this.IsClosed = rhs.IsClosed;
            this.isNull = rhs.isNull;
            if (rhs.PointInfo != null)
            {
                this.PointInfo = rhs.PointInfo.Clone();
            }
        }

        public ThroughCurve Clone()
        {
            return new ThroughCurve(this);
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Gives null when there are no points; otherwise the point list works out the Y values at
        /// x.
        /// </summary>
        public List<double> GetInterPointY(double x)
        {
            if (this._pointInfo == null)
            {
                return null;
            }
            return this._pointInfo.GetInterPointY(x);
        }

        public string ToDsString()
        {
            return ToDsString(this);
        }

        /// <summary>
        /// The bool is appended as True or False, which bool.Parse in the constructor reads back. A
        /// curve without points gives null rather than an empty string.
        /// </summary>
        public static string ToDsString(ThroughCurve curve)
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
            builder.Append(curve.PointInfo.Count);
            foreach (FeatPoint point in curve.PointInfo)
            {
                builder.AppendFormat(CultureInfo.InvariantCulture, ",{0},{1}", point.X, point.Y);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Unlike CombineCurve.toM3H there is no early return for a source already in M3H, so every
        /// X goes through UnitQHelper.toM3H. The result is a clone with a new point list, or the
        /// input itself when it has no points.
        /// </summary>
        public static ThroughParaCurve toM3H(UnitQ unit, ThroughParaCurve curvePara)
        {
            if (curvePara == null)
            {
                return null;
            }
            if (curvePara.PointInfo == null)
            {
                return curvePara;
            }
            ThroughParaCurve curve = curvePara.Clone();
            curve.PointInfo = new FeatPointList();
            for (int i = 0; i < curvePara.PointInfo.Count; i++)
            {
                FeatPoint point = curvePara.PointInfo[i];
                curve.PointInfo.Add(new FeatPoint(UnitQHelper.toM3H(unit, point.X), point.Y));
            }
            return curve;
        }

        /// <summary>
        /// Converts each curve in order; null entries stay null because toM3H returns null for
        /// them.
        /// </summary>
        public static List<ThroughParaCurve> toM3H(UnitQ unit, List<ThroughParaCurve> curvePara)
        {
            if (curvePara == null)
            {
                return null;
            }
            List<ThroughParaCurve> list = new List<ThroughParaCurve>();
            foreach (ThroughParaCurve para in curvePara)
            {
                list.Add(toM3H(unit, para));
            }
            return list;
        }

        public bool IsNull
        {
            get
            {
                return this.isNull;
            }
        }

        [DataMember]
        public float DispTension
        {
            get
            {
                return this._dispTension;
            }
            set
            {
                this._dispTension = value;
            }
        }

        [DataMember]
        public bool IsClosed
        {
            get
            {
                return this._isClosed;
            }
            set
            {
                this._isClosed = value;
            }
        }

        public FeatPointList PointInfo
        {
            get
            {
                return this._pointInfo;
            }
            set
            {
                this._pointInfo = value;
            }
        }
    }
}
