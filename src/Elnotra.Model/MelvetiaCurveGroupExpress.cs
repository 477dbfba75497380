/*
 * Holds one pump's fitted curves, namely QH, QE and QP plus the NPSH and NPSHmin start-line
 * curves, together with a type flag and a name. It converts this set to and from several forms: a
 * pipe-separated protocol string, discrete sampled points, serialization entries and deep copies.
 * ToDsString writes the string, the string constructor reads it by field position, and IsEqual
 * compares groups through that same string, so the writer and the parser must keep the same field
 * order. The point-list constructors and SetCurveInfo fit new expressions and set Type to 1.
 * SimuBySpeed derives a group for another speed, and AlignMaxFlowByQH clips other curves to the QH
 * flow range.
 */
#region 引用
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using Elnotra.Common;
#endregion


namespace Elnotra.Model
{
    //压缩各个小曲线类型
    //for Package
    public class MelvetiaCurveGroupExpress : ICloneable
    {
        /// <summary>
        /// Written as the "schema" entry by GetObjectData; the serialization constructor shown does
        /// not read it back.
        /// </summary>
        public const int schema = 11;
        public MelvetiaCurveGroupExpress()
        {
        }
        /// <summary>
        /// Copy constructor: each non-null curve is cloned, so later changes to the source curves
        /// do not reach this copy; Type and Name are copied as well.
        /// </summary>
        public MelvetiaCurveGroupExpress(MelvetiaCurveGroupExpress rhs)
        {
            if (rhs._curveExpressQH != null)
            {
                _curveExpressQH = rhs._curveExpressQH.Clone();
            }
            if (rhs._curveExpressQE != null)
            {
                _curveExpressQE = rhs._curveExpressQE.Clone();
            }
            if (rhs._curveExpressQP != null)
            {
                _curveExpressQP = rhs._curveExpressQP.Clone();
            }
            if (rhs._curveExpressNPSH != null)
            {
                _curveExpressNPSH = rhs._curveExpressNPSH.Clone();
            }
            if (rhs._curveExpressNPSHmin != null)
            {
                _curveExpressNPSHmin = rhs._curveExpressNPSHmin.Clone();
            }
            Type = rhs.Type;
            Name = rhs.Name;
        }

        /// <summary>
        /// 取曲线中的某一部分，用于泵的3层应用软件的曲线拆分
        /// </summary>
        public MelvetiaCurveGroupExpress(SubSimuCurveParaGrp rhs)
        {
            if (rhs.CurveExpressQH != null)
            {
                _curveExpressQH = rhs.CurveExpressQH.Clone();
            }
            if (rhs.CurveExpressQE != null)
            {
                _curveExpressQE = rhs.CurveExpressQE.Clone();
            }
            if (rhs.CurveExpressQP != null)
            {
                _curveExpressQP = rhs.CurveExpressQP.Clone();
            }
            Name = rhs.PumpCode;
        }

        /// <summary>
        /// 重置此曲线为 取曲线中的某一部分，用于泵的3层应用软件的曲线拆分
        /// </summary>
        public void Reset(SubSimuCurveParaGrp rhs)
        {
            // Clears all five curves first so that NPSH or NPSHmin from the previous contents
            // cannot survive, since the source has none. Type is not changed.
            _curveExpressQH = _curveExpressQE = _curveExpressQP = null;
            _curveExpressNPSH = _curveExpressNPSHmin = null;
            if (rhs.CurveExpressQH != null)
            {
                _curveExpressQH = rhs.CurveExpressQH.Clone();
            }
            if (rhs.CurveExpressQE != null)
            {
                _curveExpressQE = rhs.CurveExpressQE.Clone();
            }
            if (rhs.CurveExpressQP != null)
            {
                _curveExpressQP = rhs.CurveExpressQP.Clone();
            }
            Name = rhs.PumpCode;
        }

        /// <summary>
        /// 协议串解析
        /// </summary>
        public MelvetiaCurveGroupExpress(string strGroup)
        {
            if (string.IsNullOrEmpty(strGroup))
            {
                return;
            }
            string[] strArray = strGroup.Split('|');
            int total = strArray.Count();
            // Null, empty or short strings leave the object empty with Type 0, so IsEmpty then
            // reports true.
            if (total < 5)
            {
                return;
            }
            this.Type = 1;
            // An empty field between pipes means that curve is absent and its property stays null.
            if (!string.IsNullOrEmpty(strArray[2]))
            {
                this.CurveExpressQH = new CurveExpress(strArray[2]);
            }
            if (!string.IsNullOrEmpty(strArray[3]))
            {
                this.CurveExpressQE = new CurveExpress(strArray[3]);
            }
            if (!string.IsNullOrEmpty(strArray[4]))
            {
                this.CurveExpressQP = new CurveExpress(strArray[4]);
            }
            if (total >= 6 && !string.IsNullOrEmpty(strArray[5]))
            {
                this.CurveExpressNPSH = new CurveExpressStartLine(strArray[5]);
            }
            if (strArray.Count() >= 7)
            {
                if (!string.IsNullOrEmpty(strArray[6]))
                {
                    this.CurveExpressNPSHmin = new CurveExpressStartLine(strArray[6]);
                }
            }
            if (strArray.Count() >= 8)
            {
                // Goes through the Name setter, so an empty last field gives a null name.
                Name = strArray[7];
            }
        }

        /// <summary>
        /// 离散点集合拟合
        /// </summary>
        public MelvetiaCurveGroupExpress(List<GroupPoint> points)
        {
            if (points == null || points.Count < 3)
            {
                return;
            }
            List<FeatPoint> pointInfoQH = new List<FeatPoint>();
            List<FeatPoint> pointInfoQE = new List<FeatPoint>();
            List<FeatPoint> pointInfoQP = new List<FeatPoint>();
            List<FeatPoint> pointInfoNPSH = new List<FeatPoint>();

            for (int i = 0; i < points.Count; i++)
            {
                GroupPoint point = points[i];
                pointInfoQH.Add(new FeatPoint(point.Q, point.H));
                // QE and QP take every point with a non-negative value, while NPSH needs a
                // strictly positive value; a zero NPSH is therefore left out.
                if (point.E >= 0)
                {
                    pointInfoQE.Add(new FeatPoint(point.Q, point.E));
                }

                if (point.P >= 0)
                {
                    pointInfoQP.Add(new FeatPoint(point.Q, point.P));
                }

                if (point.NPSH > 0)
                {
                    pointInfoNPSH.Add(new FeatPoint(point.Q, point.NPSH));
                }
            }
            // With fewer than three usable NPSH points, null is passed instead, so only QH, QE and
            // QP are fitted from the data.
            if (pointInfoNPSH.Count < 3)
            {
                this.SetCurveInfo(pointInfoQH, pointInfoQE, pointInfoQP, null);
            }
            else
            {
                this.SetCurveInfo(pointInfoQH, pointInfoQE, pointInfoQP, pointInfoNPSH);
            }
        }

        public MelvetiaCurveGroupExpress(List<FeatPoint> pointInfoQH,
                                    List<FeatPoint> pointInfoQE,
                                    List<FeatPoint> pointInfoQP,
                                    List<FeatPoint> pointInfoNPSH,
                                    List<FeatPoint> pointInfoNPSHmin = null)
        {
            this.SetCurveInfo(pointInfoQH, pointInfoQE, pointInfoQP, pointInfoNPSH, pointInfoNPSHmin);
        }

        public MelvetiaCurveGroupExpress(List<FeatPoint> pointInfoQH, eCurveFitType fitTypeQH,
                                    List<FeatPoint> pointInfoQE, eCurveFitType fitTypeQE,
                                    List<FeatPoint> pointInfoQP, eCurveFitType fitTypeQP,
                                    List<FeatPoint> pointInfoNPSH, List<FeatPoint> pointInfoNPSHmin, eCurveFitType fitTypeNPSH)
        {
            this.SetCurveInfo(pointInfoQH, fitTypeQH, pointInfoQE, fitTypeQE, pointInfoQP, fitTypeQP, pointInfoNPSH, pointInfoNPSHmin, fitTypeNPSH);
        }

        public void SetCurveInfo(List<FeatPoint> pointInfoQH,
                                 List<FeatPoint> pointInfoQE,
                                 List<FeatPoint> pointInfoQP,
                                 List<FeatPoint> pointInfoNPSH,
                                 List<FeatPoint> pointInfoNPSHmin = null)
        {
            // Replaces all five curves at once, so any curve whose list is null or short gets
            // whatever ToParameter returns for it.
            this.Type = 1;
            this.CurveExpressQH = CurveExpressConver.ToParameter(pointInfoQH);
            this.CurveExpressQE = CurveExpressConver.ToParameter(pointInfoQE);
            this.CurveExpressQP = CurveExpressConver.ToParameter(pointInfoQP);
            this.CurveExpressNPSH = CurveExpressStartLine.ToParameter(pointInfoNPSH);
            this.CurveExpressNPSHmin = CurveExpressStartLine.ToParameter(pointInfoNPSHmin);
        }

        public void SetCurveInfo(List<FeatPoint> pointInfoQH, eCurveFitType fitTypeQH,
                                    List<FeatPoint> pointInfoQE, eCurveFitType fitTypeQE,
                                    List<FeatPoint> pointInfoQP, eCurveFitType fitTypeQP,
                                    List<FeatPoint> pointInfoNPSH, List<FeatPoint> pointInfoNPSHmin, eCurveFitType fitTypeNPSH)
        {
            this.Type = 1;
            this.CurveExpressQH = CurveExpressConver.ToParameter(pointInfoQH, fitTypeQH);
            this.CurveExpressQE = CurveExpressConver.ToParameter(pointInfoQE, fitTypeQE);
            this.CurveExpressQP = CurveExpressConver.ToParameter(pointInfoQP, fitTypeQP);
            this.CurveExpressNPSH = CurveExpressStartLine.ToParameter(pointInfoNPSH, fitTypeNPSH);
            // NPSHmin is fitted with the same fit type as NPSH; there is no separate setting for
            // it.
            this.CurveExpressNPSHmin = CurveExpressStartLine.ToParameter(pointInfoNPSHmin, fitTypeNPSH);
        }

        /// <summary>
        /// Unlike the SubSimuCurveParaGrp constructor above, this one shares the QH, QE and QP
        /// objects with CutCurve instead of cloning them, so a change to one affects both. The
        /// plain NPSH expression is converted into a new CurveExpressStartLine.
        /// </summary>
        public MelvetiaCurveGroupExpress(SubSimuCurveParaGrp CutCurve, CurveExpress CurveExpressNPSH)
        {
            this.Type = 1;
            this._curveExpressQH = CutCurve.CurveExpressQH;
            this._curveExpressQE = CutCurve.CurveExpressQE;
            this._curveExpressQP = CutCurve.CurveExpressQP;
            this._curveExpressNPSH = new CurveExpressStartLine(CurveExpressNPSH);
        }
        /// <summary>
        /// Stores the given start-line object as it is, shared with the caller, and leaves NPSHmin
        /// null.
        /// </summary>
        public MelvetiaCurveGroupExpress(SubSimuCurveParaGrp CutCurve, CurveExpressStartLine CurveExpressNPSH)
        {
            this.Type = 1;
            this._curveExpressQH = CutCurve.CurveExpressQH;
            this._curveExpressQE = CutCurve.CurveExpressQE;
            this._curveExpressQP = CutCurve.CurveExpressQP;
            this._curveExpressNPSH = CurveExpressNPSH;
        }

        #region Property


        /// <summary>
        /// Backing fields, each of which may be null; a null curve is written as an empty field by
        /// ToDsString and GetObjectData.
        /// </summary>
        private CurveExpress _curveExpressQH;
        private CurveExpress _curveExpressQE;
        private CurveExpress _curveExpressQP;
        private CurveExpressStartLine _curveExpressNPSH;
        private CurveExpressStartLine _curveExpressNPSHmin;
        private int _type;
        private string _name;


        [DataMember()]
        public int Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        [DataMember()]
        public CurveExpress CurveExpressQH
        {
            get
            {
                return _curveExpressQH;
            }
            set
            {
                _curveExpressQH = value;
            }
        }

        [DataMember()]
        public CurveExpress CurveExpressQE
        {
            get
            {
                return _curveExpressQE;
            }
            set
            {
                _curveExpressQE = value;
            }
        }

        [DataMember()]
        public CurveExpress CurveExpressQP
        {
            get
            {
                return _curveExpressQP;
            }
            set
            {
                _curveExpressQP = value;
            }
        }

        [DataMember()]
        public CurveExpressStartLine CurveExpressNPSH
        {
            get
            {
                return _curveExpressNPSH;
            }
            set
            {
                _curveExpressNPSH = value;
            }
        }

        [DataMember()]
        public CurveExpressStartLine CurveExpressNPSHmin
        {
            get
            {
                return _curveExpressNPSHmin;
            }
            set
            {
                _curveExpressNPSHmin = value;
            }
        }

        [DataMember()]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Empty input is stored as null. Otherwise every "|" and "," is removed, so a name
                // cannot add extra pipe-separated fields to the protocol string, for example
                // "P|1,2" becomes "P12".
                if (string.IsNullOrEmpty(value))
                {
                    _name = null;
                }
                else
                {
                    _name = value.Replace("|", "").Replace(",", "");
                }
            }
        }
        #endregion


        /// <summary>
        /// 取离散点集合
        /// </summary>
        /// <param name="PointNumber">取点数量</param>
        public List<GroupPoint> ToGroupPoints(int PointNumber)
        {
            // PointNumber should be at least 2. For example, QH range 0 to 150 with 16 points
            // gives a step of 10 and Q = 0, 10, …, 150. QE and QP are evaluated at the same Q
            // values even if their own ranges differ.
            double step = (CurveExpressQH.RangeMax - CurveExpressQH.RangeMin) / (PointNumber - 1);
            List<GroupPoint> groupPoints = new List<GroupPoint>();
            for (int i = 0; i < PointNumber; i++)
            {
                double Q = step * i + CurveExpressQH.RangeMin;
                double H = FitCurveHelper.GetFitPointY(CurveExpressQH, Q);
                double E = FitCurveHelper.GetFitPointY(CurveExpressQE, Q);
                double P = FitCurveHelper.GetFitPointY(CurveExpressQP, Q);
                // The first argument is always 0; NPSH is not sampled into these points.
                groupPoints.Add(new GroupPoint(0, Q, H, E, P));
            }

            return groupPoints;
        }

        /// <summary>
        /// Static form of the method that returns null for a null group instead of throwing.
        /// </summary>
        public static List<GroupPoint> ToGroupPoints(MelvetiaCurveGroupExpress curve, int PointNumber)
        {
            if (curve == null)
            {
                return null;
            }
            return curve.ToGroupPoints(PointNumber);
        }

        /// <summary>
        /// 50Hz 到 60HZ
        /// </summary>
        public MelvetiaCurveGroupExpress From50to60HZ()
        {
            // Delegates to SimuBySpeed with a ratio of 6/5 = 1.2.
            return this.SimuBySpeed(6d / 5);
        }

        #region 泵曲线仿真
        /// <summary>
        /// Samples 16 evenly spaced Q values over the QH range and rescales them by the pump
        /// affinity relations: Q times r, H times r², P times r³, efficiency unchanged. With r =
        /// 1.2, the point Q=100, H=30, P=10 becomes Q=120, H=43.2, P=17.28. The new curves are
        /// refitted from these points. QH, QE and QP must be non-null here.
        /// </summary>
        public MelvetiaCurveGroupExpress SimuBySpeed(double speed_ratio)
        {
            // 新生成拟合曲线
            int nPointNumber = 16;
            double step = (CurveExpressQH.RangeMax - CurveExpressQH.RangeMin) / (nPointNumber - 1);
            List<FeatPoint> pointInfoQH = new List<FeatPoint>();// curveQx对应
            List<FeatPoint> pointInfoQE = new List<FeatPoint>();// curveQy对应
            List<FeatPoint> pointInfoQP = new List<FeatPoint>();// curveQP对应
            for (int i = 0; i < nPointNumber; i++)
            {
                double Q = step * i + CurveExpressQH.RangeMin;
                double H = FitCurveHelper.GetFitPointY(CurveExpressQH, Q);
                double E = FitCurveHelper.GetFitPointY(CurveExpressQE, Q);
                double P = FitCurveHelper.GetFitPointY(CurveExpressQP, Q);

                double exQ = Q * speed_ratio;
                double exH = H * speed_ratio * speed_ratio;
                double exE = E;
                double exP = P * speed_ratio * speed_ratio * speed_ratio;

                pointInfoQH.Add(new FeatPoint { X = exQ, Y = exH });
                pointInfoQE.Add(new FeatPoint { X = exQ, Y = exE });
                pointInfoQP.Add(new FeatPoint { X = exQ, Y = exP });
            }
            {
                // The result keeps the default Type 0 and a null Name; neither is copied from this
                // group.
                MelvetiaCurveGroupExpress curveGroup = new MelvetiaCurveGroupExpress();
                curveGroup.CurveExpressQH = new CurveExpress(pointInfoQH);
                curveGroup.CurveExpressQE = new CurveExpress(pointInfoQE);
                curveGroup.CurveExpressQP = new CurveExpress(pointInfoQP);
                if (CurveExpressNPSH != null)
                {
                    // NPSH curves are scaled by their own SimuBySpeed rather than resampled here,
                    // and each one only if present.
                    curveGroup.CurveExpressNPSH = CurveExpressNPSH.SimuBySpeed(eFeatCurveType.QNPSH, speed_ratio);
                }
                if (CurveExpressNPSHmin != null)
                {
                    curveGroup.CurveExpressNPSHmin = CurveExpressNPSHmin.SimuBySpeed(eFeatCurveType.QNPSH, speed_ratio);
                }
                return curveGroup;
            }
        }
        #endregion


        #region ICloneable 成员

        /// <summary>
        /// Deep copy equivalent to the copy constructor; Name passes through the setter again,
        /// which leaves an already cleaned name unchanged.
        /// </summary>
        public MelvetiaCurveGroupExpress Clone()
        {
            MelvetiaCurveGroupExpress curveGroup = new MelvetiaCurveGroupExpress();
            curveGroup.Type = this._type;
            curveGroup.Name = this._name;
            if (_curveExpressQH != null)
            {
                curveGroup.CurveExpressQH = this._curveExpressQH.Clone();
            }
            if (_curveExpressQE != null)
            {
                curveGroup.CurveExpressQE = this._curveExpressQE.Clone();
            }
            if (_curveExpressQP != null)
            {
                curveGroup.CurveExpressQP = this._curveExpressQP.Clone();
            }
            if (_curveExpressNPSH != null)
            {
                curveGroup.CurveExpressNPSH = this._curveExpressNPSH.Clone();
            }
            if (_curveExpressNPSHmin != null)
            {
                curveGroup.CurveExpressNPSHmin = this._curveExpressNPSHmin.Clone();
            }
            return curveGroup;
        }

        /// <summary>
        /// The non-generic interface version goes through the copy constructor and returns the same
        /// deep copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return new MelvetiaCurveGroupExpress(this);
        }

        #endregion

        #region IDsString 成员
        /// <summary>
        /// 通信协议
        /// </summary>
        public string ToDsString()
        {
            // An empty group gives null rather than a string, so two empty groups compare as equal
            // in IsEqual.
            if (IsEmpty())
            {
                return null;
            }
            return ToDsString(this);
        }

        public static string ToDsString(
                   CurveExpress pointInfoQH,
                   CurveExpress pointInfoQE,
                   CurveExpress pointInfoQP,
                   CurveExpressStartLine pointInfoNPSH,
                   CurveExpressStartLine pointInfoNPSHmin, string name)
        {
            StringBuilder strBuilder = new StringBuilder();

            // Writes the two leading fields "1|1" that the string constructor skips.
            strBuilder.Append("1" + "|");
            strBuilder.Append(1);
            if (pointInfoQH == null)
            {
                // A missing QH yields null even though the leading fields were already appended,
                // because the string is discarded.
                return null;
            }
            strBuilder.Append("|");
            strBuilder.Append(pointInfoQH.ToDsString());
            strBuilder.Append("|");
            if (pointInfoQE != null)
            {
                strBuilder.Append(pointInfoQE.ToDsString());
            }

            strBuilder.Append("|");
            if (pointInfoQP != null)
            {
                strBuilder.Append(pointInfoQP.ToDsString());
            }
            strBuilder.Append("|");
            if (pointInfoNPSH != null)
            {
                strBuilder.Append(pointInfoNPSH.ToDsString());
            }
            strBuilder.Append("|");
            if (pointInfoNPSHmin != null)
            {
                strBuilder.Append(pointInfoNPSHmin.ToDsString());
            }
            // The name field is always written, even when empty, so a full string has eight fields
            // and the parser's check of at least eight fields finds it.
            strBuilder.Append("|");
            if (!string.IsNullOrEmpty(name))
            {
                strBuilder.Append(name);
            }
            return strBuilder.ToString();
        }

        public static string ToDsString(MelvetiaCurveGroupExpress express)
        {
            if (express == null)
            {
                return null;
            }
            return ToDsString(express.CurveExpressQH, express.CurveExpressQE, express.CurveExpressQP, express.CurveExpressNPSH, express.CurveExpressNPSHmin, express.Name);
        }

        /// <summary>
        /// Writes only seven fields with no name, and a missing or empty curve is written as
        /// whatever the helper returns for it. QH needs at least three points or the result is
        /// null.
        /// </summary>
        public static string ToDsString(List<FeatPoint> pointInfoQH,
            List<FeatPoint> pointInfoQE,
            List<FeatPoint> pointInfoQP,
            List<FeatPoint> pointInfoNPSH,
            List<FeatPoint> pointInfoNPSHmin)
        {
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.Append("1" + "|");
            strBuilder.Append(1);
            if (pointInfoQH == null || pointInfoQH.Count < 3)
            {
                return null;
            }
            strBuilder.Append("|");
            strBuilder.Append(CurveExpressConver.ToDsString(pointInfoQH));
            strBuilder.Append("|");
            strBuilder.Append(CurveExpressConver.ToDsString(pointInfoQE));

            strBuilder.Append("|");
            strBuilder.Append(CurveExpressConver.ToDsString(pointInfoQP));
            strBuilder.Append("|");
            strBuilder.Append(CurveExpressStartLine.ToDsString(pointInfoNPSH));
            strBuilder.Append("|");
            strBuilder.Append(CurveExpressStartLine.ToDsString(pointInfoNPSHmin));
            return strBuilder.ToString();
        }
        #endregion

        #region ISerializable 成员

        /// <summary>
        /// 二进制序列化构造函数
        /// </summary>
        protected MelvetiaCurveGroupExpress(SerializationInfo info, StreamingContext context)
        {
            this.Type = info.GetInt32("Type");
            string strQH = info.GetString("QH");
            if (!string.IsNullOrEmpty(strQH))
            {
                CurveExpressQH = new CurveExpress(strQH);
            }
            string strQE = info.GetString("QE");
            if (!string.IsNullOrEmpty(strQE))
            {
                CurveExpressQE = new CurveExpress(strQE);
            }
            string strQP = info.GetString("QP");
            if (!string.IsNullOrEmpty(strQP))
            {
                CurveExpressQP = new CurveExpress(strQP);
            }
            string strQNPSH = info.GetString("NPSH");
            if (!string.IsNullOrEmpty(strQNPSH))
            {
                CurveExpressNPSH = new CurveExpressStartLine(strQNPSH);
            }

            string strQNPSHmin = info.GetString("NPSHmin");
            if (!string.IsNullOrEmpty(strQNPSHmin))
            {
                CurveExpressNPSHmin = new CurveExpressStartLine(strQNPSHmin);
            }

            Name = info.GetString("Name");
        }

        /// <summary>
        /// 二进制序列化写函数
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Each curve is stored as its protocol string, with "" for null, matching what the
            // reading constructor checks for.
            info.AddValue("schema", schema);
            info.AddValue("Type", this.Type);
            info.AddValue("QH", CurveExpressQH == null ? "" : CurveExpressQH.ToDsString());
            info.AddValue("QE", CurveExpressQE == null ? "" : CurveExpressQE.ToDsString());
            info.AddValue("QP", CurveExpressQP == null ? "" : CurveExpressQP.ToDsString());
            info.AddValue("NPSH", CurveExpressNPSH == null ? "" : CurveExpressNPSH.ToDsString());
            info.AddValue("NPSHmin", CurveExpressNPSHmin == null ? "" : CurveExpressNPSHmin.ToDsString());
            info.AddValue("Name", Name);
        }

        #endregion

        public bool IsEmpty()
        {
            // NPSHmin and Name are not checked, so a group holding only NPSHmin still counts as
            // empty.
            if (_curveExpressQH == null && _curveExpressQE == null && _curveExpressQP == null && _curveExpressNPSH == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否相等
        /// </summary>
        public bool IsEqual(MelvetiaCurveGroupExpress rhs)
        {
            if (rhs == null)
            {
                return false;
            }

            // 通过通信协议比较。
            return string.Equals(this.ToDsString(), rhs.ToDsString());
        }

        /// <summary>
        /// 根据性能曲线 获取 对齐 流量最大值，  第xx版本
        /// 1. 效率曲线的 RangeMax >　流量曲线的RangeMax则赋值
        /// 2. ＮＰＳＨ曲线的　RangeMax >　流量曲线的RangeMax则赋值
        /// </summary>
        public void AlignMaxFlowByQH()
        {
            // Does nothing without QH or when QH is fitted through its points.
            if (_curveExpressQH == null)
            {
                return;
            }
            if (_curveExpressQH.CurveFitType == eCurveFitType.ThroughPoint)
            {
                return; //  过点拟合曲线 暂时不计算。
            }
            // Only curves fitted as ConicCurve whose RangeMax is above this value are lowered, for
            // example QH max 200 with QE max 220 sets QE to 200. Smaller ranges are never raised,
            // and NPSHmin is left as it is.
            double rangeMax = this._curveExpressQH.RangeMax;

            if (_curveExpressQE != null && _curveExpressQE.CurveFitType == eCurveFitType.ConicCurve && this._curveExpressQE.RangeMax > rangeMax)
            {
                this._curveExpressQE.RangeMax = rangeMax;
            }

            if (_curveExpressQP != null && _curveExpressQP.CurveFitType == eCurveFitType.ConicCurve && this._curveExpressQP.RangeMax > rangeMax)
            {
                this._curveExpressQP.RangeMax = rangeMax;
            }

            if (_curveExpressNPSH != null && _curveExpressNPSH.CurveFitType == eCurveFitType.ConicCurve && this._curveExpressNPSH.RangeMax > rangeMax)
            {
                this._curveExpressNPSH.RangeMax = rangeMax;
            }



        }

    }


}
