/*
 * Extends the fitted curve expression with an optional horizontal start line: a flat segment from
 * (StartLineX1, StartLineY1) to (StartLineX2, StartLineY2). The point-list constructors detect
 * that segment as the leading run of points whose Y stays within 0.01 of the first point's Y.
 * ToDsString writes the curve as a comma-separated string led by an "S{pow}T{fitType}" header,
 * with marked start-line and define-point sections. The string constructor and ToParameter(string)
 * read that format and an older unmarked one. Equality compares these strings. SimuBySpeed
 * resamples the curve and scales X by a speed ratio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnotra.Common;

namespace Elnotra.Model
{
    /// <summary>
    /// 特征曲线表达式，带起始线
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CurveExpressStartLine : CurveExpress, ICloneable
    {

        #region    ====    字段及属性  ================================================================================

        /// <summary>
        ///起始线点1数据X
        /// </summary>
        private double _startLineX1;

        /// <summary>
        ///起始线点1数据X
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public double StartLineX1
        {
            // All four start-line values stay 0 when no flat leading run is found. IsHaveStartLine
            // treats that as having no start line, because X1 is then not less than X2.
            get { return _startLineX1; }
            set { _startLineX1 = value; }
        }

        /// <summary>
        ///起始线点2数据X
        /// </summary>
        private double _startLineX2;

        /// <summary>
        ///起始线点2数据X
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public double StartLineX2
        {
            get { return _startLineX2; }
            set { _startLineX2 = value; }
        }

        /// <summary>
        ///起始线点1数据Y
        /// </summary>
        private double _startLineY1;

        /// <summary>
        ///起始线点1数据Y
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public double StartLineY1
        {
            get { return _startLineY1; }
            set { _startLineY1 = value; }
        }

        /// <summary>
        ///起始线点2数据Y
        /// </summary>
        private double _startLineY2;

        /// <summary>
        ///起始线点2数据Y
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public double StartLineY2
        {
            get { return _startLineY2; }
            set { _startLineY2 = value; }
        }

        #endregion

        #region    ====    构造函数  ==================================================================================

        public CurveExpressStartLine()
        {
        }

        /// <summary>
        /// 拷贝构造
        /// </summary>
        /// <param name="rhs"></param>
        public CurveExpressStartLine(CurveExpressStartLine rhs)
        {
            // Copies the fit description, the start line and DefinePoints field by field. Clone
            // relies on this constructor.
            CurvePow = rhs.CurvePow;
            CurveFitType = rhs.CurveFitType;
            RangeMin = rhs.RangeMin;
            RangeMax = rhs.RangeMax;
            Index0 = rhs.Index0;
            Index1 = rhs.Index1;
            Index2 = rhs.Index2;
            Index3 = rhs.Index3;
            StartLineX1 = rhs.StartLineX1;
            StartLineY1 = rhs.StartLineY1;
            StartLineX2 = rhs.StartLineX2;
            StartLineY2 = rhs.StartLineY2;
            DefinePoints = rhs.DefinePoints;
        }

        public CurveExpressStartLine(CurveExpress rhs)
        {
            // With a null source the object keeps its default values.
            if (rhs == null)
            {
                return;
            }
            this.CurvePow = rhs.CurvePow;
            this.CurveFitType = rhs.CurveFitType;
            this.RangeMin = rhs.RangeMin;
            this.RangeMax = rhs.RangeMax;
            Index0 = rhs.Index0;
            Index1 = rhs.Index1;
            Index2 = rhs.Index2;
            Index3 = rhs.Index3;
            // Only a CurveExpressStartLine source carries a start line. A plain CurveExpress
            // produces all-zero start-line values.
            if (rhs is CurveExpressStartLine)
            {
                CurveExpressStartLine rhsStart = rhs as CurveExpressStartLine;
                StartLineX1 = rhsStart.StartLineX1;
                StartLineY1 = rhsStart.StartLineY1;
                StartLineX2 = rhsStart.StartLineX2;
                StartLineY2 = rhsStart.StartLineY2;
            }
            else
            {
                StartLineX1 = 0;
                StartLineY1 = 0;
                StartLineX2 = 0;
                StartLineY2 = 0;
            }
            DefinePoints = rhs.DefinePoints;
        }



        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pointInfo"></param>
        public CurveExpressStartLine(List<FeatPoint> pointInfo)
            : base(pointInfo)
        {
            // Lists with fewer than 4 points get only the base construction, with no start-line
            // detection.
            if (pointInfo == null || pointInfo.Count() < 4)
            {
                return;
            }

            StartLineX1 = 0;
            StartLineY1 = 0;
            StartLineX2 = 0;
            StartLineY2 = 0;
            double startlineY = pointInfo.First().Y;
            int iIndex = 0;
            // Each point is compared against the first point's Y, not its neighbour's, so a slow
            // drift cannot extend the run. Example: Y values 2.00, 2.005, 2.008, 3.1 stop at index
            // 2, giving a start line from X[0] to X[2] at Y=2.00.
            for (int i = 1; i < pointInfo.Count; i++)
            {
                if (Math.Abs(pointInfo[i].Y - startlineY) < 0.01)
                {
                    iIndex = i;
                }
                else
                {
                    break;
                }
            }
            // The second point already differs, so there is no start line. In that case
            // DefinePoints and the range are left to the base constructor.
            if (iIndex == 0)
            {
                return;
            }
            StartLineX1 = pointInfo[0].X;
            StartLineY1 = startlineY;
            StartLineX2 = pointInfo[iIndex].X;
            StartLineY2 = startlineY;
            DefinePoints = new FeatPointList(pointInfo);
            // For through-point fitting, the range is taken from the first and last input X. This
            // only happens when a start line was found.
            if (_fitType == eCurveFitType.ThroughPoint && pointInfo != null && pointInfo.Count > 0)
            {
                RangeMin = pointInfo.First().X;
                RangeMax = pointInfo.Last().X;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pointInfo"></param>
        public CurveExpressStartLine(List<FeatPoint> pointInfo, eCurveFitType fitType)
            : base(pointInfo, fitType)
        {
            if (pointInfo == null || pointInfo.Count() < 4)
            {
                return;
            }

            StartLineX1 = 0;
            StartLineY1 = 0;
            StartLineX2 = 0;
            StartLineY2 = 0;
            // This follows the same detection as the single-argument constructor. The only
            // difference is that the fit type is passed to the base.
            double startlineY = pointInfo.First().Y;
            int iIndex = 0;
            for (int i = 1; i < pointInfo.Count; i++)
            {
                if (Math.Abs(pointInfo[i].Y - startlineY) < 0.01)
                {
                    iIndex = i;
                }
                else
                {
                    break;
                }
            }
            if (iIndex == 0)
            {
                return;
            }
            StartLineX1 = pointInfo[0].X;
            StartLineY1 = startlineY;
            StartLineX2 = pointInfo[iIndex].X;
            StartLineY2 = startlineY;
            DefinePoints = new FeatPointList(pointInfo);
            if (_fitType == eCurveFitType.ThroughPoint && pointInfo != null && pointInfo.Count > 0)
            {
                RangeMin = pointInfo.First().X;
                RangeMax = pointInfo.Last().X;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strExpress"></param>
        public CurveExpressStartLine(string strExpress)
        {
            // An empty string or one with fewer than 7 fields marks the object null.
            // ToParameter(string) then returns null.
            if (string.IsNullOrEmpty(strExpress))
            {
                this.isNull = true;
                return;
            }

            string[] strspilt = strExpress.Split(',');

            int n = strspilt.Count();
            if (n < 7)
            {
                this.isNull = true;
                return;
            }
            else
            {
                this.isNull = false;
            }
            if (strspilt[0].StartsWith("S"))
            {
                // The header "S2T0", for example, gives CurvePow 2 and fit type 0.
                string subCurveType = strspilt[0].Remove(0, 1);
                string[] subs = subCurveType.Split(new char[] { 'T' });
                CurvePow = Convert.ToInt32(subs[0]);
                this._fitType = (eCurveFitType)Convert.ToInt32(subs[1]);

                RangeMin = Convert.ToDouble(strspilt[1]);
                RangeMax = Convert.ToDouble(strspilt[2]);

                Index0 = Convert.ToDouble(strspilt[3]);
                Index1 = Convert.ToDouble(strspilt[4]);
                Index2 = Convert.ToDouble(strspilt[5]);
                Index3 = Convert.ToDouble(strspilt[6]);
                // The search starts at field 6, which holds Index3. A marker can therefore only be
                // matched from field 7 onward. The four fields after "StartLineStart" are X1, Y1,
                // X2, Y2.
                for (int i = 6; i < n; i++)
                {
                    if (strspilt[i] == "StartLineStart")
                    {
                        StartLineX1 = Convert.ToDouble(strspilt[i + 1]);
                        StartLineY1 = Convert.ToDouble(strspilt[i + 2]);
                        StartLineX2 = Convert.ToDouble(strspilt[i + 3]);
                        StartLineY2 = Convert.ToDouble(strspilt[i + 4]);
                        break;
                    }
                    else if (strspilt[i] == "StartLineEnd")
                    {
                        break;
                    }
                }
                for (int i = 6; i < n; i++)
                {
                    if (strspilt[i] == "DefinePointsStart")
                    {
                        DefinePoints = new FeatPointList();
                        // Values are read as X,Y pairs until "DefinePointsEnd" appears in either
                        // slot of the next pair.
                        for (int j = i + 1; j < n; j += 2)
                        {
                            if (strspilt[j] == "DefinePointsEnd" || strspilt[j + 1] == "DefinePointsEnd")
                            {
                                break;
                            }
                            DefinePoints.Add(new FeatPoint(Convert.ToDouble(strspilt[j]), Convert.ToDouble(strspilt[j + 1])));
                        }


                        // A stored RangeMax near zero is replaced by the X extent of the define
                        // points.
                        if (RangeMax < 0.001)
                        {
                            RangeMax = DefinePoints.Select(x => x.X).Max();
                            RangeMin = DefinePoints.Select(x => x.X).Min();
                        }
                        break;
                    }
                    else if (strspilt[i] == "DefinePointsEnd")
                    {
                        break;
                    }
                }

                // For through-point fitting, the first and last define point override any range
                // read earlier.
                if (_fitType == eCurveFitType.ThroughPoint && DefinePoints != null && DefinePoints.Count > 0)
                {
                    RangeMin = DefinePoints.First().X;
                    RangeMax = DefinePoints.Last().X;
                }
            }
            else
            {
                // This is the older format without the "S" header. It has seven numeric fields,
                // and the start line is read from fields 7–10 only when more than 10 fields are
                // present.
                CurvePow = Convert.ToInt32(strspilt[0]);
                RangeMin = Convert.ToDouble(strspilt[1]);
                RangeMax = Convert.ToDouble(strspilt[2]);
                Index0 = Convert.ToDouble(strspilt[3]);
                Index1 = Convert.ToDouble(strspilt[4]);
                Index2 = Convert.ToDouble(strspilt[5]);
                Index3 = Convert.ToDouble(strspilt[6]);
                if (strspilt.Count() > 10)
                {
                    StartLineX1 = Convert.ToDouble(strspilt[7]);
                    StartLineY1 = Convert.ToDouble(strspilt[8]);
                    StartLineX2 = Convert.ToDouble(strspilt[9]);
                    StartLineY2 = Convert.ToDouble(strspilt[10]);
                }
                else
                {
                    StartLineX1 = 0;
                    StartLineY1 = 0;
                    StartLineX2 = 0;
                    StartLineY2 = 0;
                }
            }
        }

        #endregion

        /// <summary>
        /// 转换特征曲线为特征曲线点
        /// </summary>
        /// <param name="pointInfoH"></param>
        public static CurveExpressStartLine ToParameter(List<FeatPoint> pointInfoNPSH)
        {
            // At least 3 points are required. The inner test below is therefore always true once
            // this guard passes.
            if (pointInfoNPSH == null || pointInfoNPSH.Count < 3)
            {
                return null;
            }

            //插值点为3个点时，转换为5个点来计算
            if (pointInfoNPSH != null && pointInfoNPSH.Count >= 3)
            {
                if (pointInfoNPSH.Count == 3)
                {
                    // Exactly 3 points are expanded to five first. Otherwise the constructor's
                    // 4-point minimum would skip start-line detection.
                    List<FeatPoint> pointList = MelvetiaFeatCurveHelper.ToFivePoints(pointInfoNPSH);
                    return new CurveExpressStartLine(pointList);
                }
                return new CurveExpressStartLine(pointInfoNPSH);
            }
            return null;
        }

        /// <summary>
        /// 转换特征曲线为特征曲线点
        /// </summary>
        /// <param name="pointInfoH"></param>
        public static CurveExpressStartLine ToParameter(List<FeatPoint> pointInfoNPSH, eCurveFitType fitType)
        {
            if (pointInfoNPSH == null || pointInfoNPSH.Count < 3)
            {
                return null;
            }
            // Through-point fitting skips the 3-to-5 expansion. A 3-point list therefore gets no
            // start-line detection.
            if (fitType == eCurveFitType.ThroughPoint)
            {
                return new CurveExpressStartLine(pointInfoNPSH, fitType);
            }
            //插值点为3个点时，转换为5个点来计算
            if (pointInfoNPSH != null && pointInfoNPSH.Count >= 3)
            {
                if (pointInfoNPSH.Count == 3)
                {
                    List<FeatPoint> pointList = MelvetiaFeatCurveHelper.ToFivePoints(pointInfoNPSH);
                    return new CurveExpressStartLine(pointList, fitType);
                }
                return new CurveExpressStartLine(pointInfoNPSH, fitType);
            }
            return null;
        }

        /// <summary>
        /// 判断是否具有起始线
        /// </summary>
        /// <returns></returns>
        public bool IsHaveStartLine()
        {
            // Example: Y1=Y2=1.5, X1=0, X2=4 and RangeMax=30 give true. If X2 were 31, or X1 were
            // 4, the result would be false. The Y tolerance here, 0.05, is looser than the 0.01
            // used for detection.
            if (Math.Abs(this.StartLineY1 - this.StartLineY2) < 0.05)
            {
                if (this.StartLineX2 <= this.RangeMax)
                {
                    if (this.StartLineX1 < this.StartLineX2)
                        return true;
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        #region ICloneable 成员

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public CurveExpressStartLine Clone()
        {
            CurveExpressStartLine result = new CurveExpressStartLine(this);
            return result;
        }

        #endregion
        public string ToDsString()
        {
            return CurveExpressStartLine.ToDsString(this);
        }

        /// <summary>
        /// Lists with fewer than 3 points yield null. Otherwise the list is converted through
        /// ToParameter(list) before being written.
        /// </summary>
        public static string ToDsString(List<FeatPoint> points)
        {
            if (points == null || points.Count < 3)
            {
                return null;
            }

            CurveExpressStartLine para = ToParameter(points);

            return ToDsString(para);
        }

        public static string ToDsString(CurveExpressStartLine express)
        {
            if (express == null)
            {
                return null;
            }
            if (express.IsNull == true)
            {
                return null;
            }
            // The start-line section is written only when IsHaveStartLine accepts it. Both
            // branches use the "S" header, so the string constructor always reads this output
            // through its header branch.
            if (express.IsHaveStartLine() == true)
            {
                List<string> strspilt = new List<string>();
                strspilt.Add(string.Format("S{0}T{1}", express.CurvePow, (int)express.CurveFitType));
                strspilt.Add(express.RangeMin.ToString());
                strspilt.Add(express.RangeMax.ToString());
                strspilt.Add(express.Index0.ToString());
                // The coefficients are written with fixed decimals: 5 for Index1, 10 for Index2
                // and 14 for Index3. A round trip can round them, and values that differ only
                // beyond those places serialize identically.
                strspilt.Add(express.Index1.ToString("0.00000"));
                strspilt.Add(express.Index2.ToString("0.0000000000"));
                strspilt.Add(express.Index3.ToString("0.00000000000000"));
                strspilt.Add("StartLineStart");
                strspilt.Add(express.StartLineX1.ToString());
                strspilt.Add(express.StartLineY1.ToString());
                strspilt.Add(express.StartLineX2.ToString());
                strspilt.Add(express.StartLineY2.ToString());
                strspilt.Add("StartLineEnd");
                // Define points are written only when there are at least two of them.
                if (express.DefinePoints != null && express.DefinePoints.Count > 1)
                {
                    strspilt.Add("DefinePointsStart");
                    foreach (FeatPoint p in express.DefinePoints)
                    {
                        strspilt.Add(p.X.ToString());
                        strspilt.Add(p.Y.ToString());
                    }

                    strspilt.Add("DefinePointsEnd");
                }
                return string.Join(",", strspilt);
            }
            else
            {
                List<string> strspilt = new List<string>();
                strspilt.Add(string.Format("S{0}T{1}", express.CurvePow, (int)express.CurveFitType));
                strspilt.Add(express.RangeMin.ToString());
                strspilt.Add(express.RangeMax.ToString());
                strspilt.Add(express.Index0.ToString());
                strspilt.Add(express.Index1.ToString("0.00000"));
                strspilt.Add(express.Index2.ToString("0.0000000000"));
                strspilt.Add(express.Index3.ToString("0.00000000000000"));
                if (express.DefinePoints != null && express.DefinePoints.Count > 1)
                {
                    strspilt.Add("DefinePointsStart");
                    foreach (FeatPoint p in express.DefinePoints)
                    {
                        strspilt.Add(p.X.ToString());
                        strspilt.Add(p.Y.ToString());
                    }

                    strspilt.Add("DefinePointsEnd");
                }
                return string.Join(",", strspilt);
            }
        }

        public static CurveExpressStartLine ToParameter(string strExpress)
        {
            if (string.IsNullOrEmpty(strExpress))
            {
                return null;
            }
            // Returns null instead of an object marked null, so callers only need a null check.
            CurveExpressStartLine p = new CurveExpressStartLine(strExpress);
            if (p.IsNull == true)
            {
                return null;
            }
            return p;
        }

        public bool IsEuqal(CurveExpressStartLine rhs)
        {
            if (rhs == null)
            {
                return false;
            }
            // Equality is string equality of the serialized forms. Two null-marked curves both
            // serialize to null and therefore compare equal.
            string rhs_str = rhs.ToDsString();
            string lhs_str = this.ToDsString();
            if (rhs_str == lhs_str)
            {
                return true;
            }
            return false;
        }

        public bool IsNoEuqal(CurveExpressStartLine rhs)
        {
            // A null argument counts as not equal. This is the reverse of IsEuqal's result in
            // every case.
            if (rhs == null)
            {
                return true;
            }
            string rhs_str = rhs.ToDsString();
            string lhs_str = this.ToDsString();
            if (rhs_str == lhs_str)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 按50HZ计算60Hz参数
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public CurveExpressStartLine From50to60HZ(eFeatCurveType type)
        {
            return SimuBySpeed(type, 1.2);//50Hz到60Hz,速比为1.2
        }

        /// <summary>
        /// 特性曲线按指定的速度进行仿真
        /// </summary>
        /// <param name="type"></param>
        /// <param name="speed_ratio">速比</param>
        /// <returns></returns>
        public CurveExpressStartLine SimuBySpeed(eFeatCurveType type, double speed_ratio)
        {
            // Example: RangeMin 0 and RangeMax 30 give a step of 30/15=2, so X runs 0, 2, …, 30.
            // With ratio 1.2 these become 0 to 36, while Y stays unchanged.
            int c = 16;
            double xx = (this.RangeMax - this.RangeMin) / (c - 1);
            List<FeatPoint> pList = new List<FeatPoint>();
            for (int i = 0; i < c; i++)
            {
                double X = xx * i + this.RangeMin;
                double Y = FitCurveHelper.GetFitPointY4Npsh(this, X);
                FeatPoint p = new FeatPoint
                {
                    X = X * speed_ratio,
                    Y = Y
                };
                pList.Add(p);
            }

            // Sixteen points pass the 4-point minimum, so start-line detection runs on the
            // resampled curve.
            CurveExpressStartLine express = new CurveExpressStartLine(pList);
            // Any DefinePoints set by the constructor are replaced with this curve's define
            // points, with X scaled and Y kept.
            if (this.DefinePoints != null && this.DefinePoints.Count > 0)
            {
                express.DefinePoints = new FeatPointList();
                foreach (FeatPoint p in this.DefinePoints)
                {
                    express.DefinePoints.Add(new FeatPoint { X = p.X * speed_ratio, Y = p.Y });
                }
            }
            return express;
        }
    }
}
