/*
 * Groups three CurveExpress curves, QH, QE and QP, with one CurvePara value, a pump code and a
 * part number. The point lists act as a lazy cache: GetPointInfoQH, GetPointInfoQE and
 * GetPointInfoQP fill them on their first call, ResetAllPoints refills all three, and the Set and
 * Clear methods replace or drop them. Copying, speed scaling and unit conversion each give a group
 * whose cache is empty. ToDsString writes the fields as para|pump|part|QH|QE|QP, and the string
 * constructor or ToParameter reads that string back. The nested Comparer orders groups by
 * CurvePara within 0.0001.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Elnotra.Model;
using Elnotra.Common;

#endregion

namespace Elnotra.Model
{
    /// <summary>
    /// 流量参数组
    /// </summary>
    public class SubSimuCurveParaGrp : ICloneable
    {
        /// <summary>
        /// 是否空
        /// </summary>
        public bool IsNull = false;
        #region Parameter

        /// <summary>
        /// H流量参数
        /// </summary>
        private CurveExpress _curveExpressQH;

        /// <summary>
        /// E流量参数
        /// </summary>
        private CurveExpress _curveExpressQE;

        /// <summary>
        /// P流量参数
        /// </summary>
        private CurveExpress _curveExpressQP;

        /// <summary>
        /// C流量参数
        /// </summary>
        private double _curvePara;

        /// <summary>
        /// 泵型
        /// </summary>
        private string _pumpCode;

        /// <summary>
        /// 零件号
        /// </summary>
        private string _partNo;
        #endregion

        #region 点，保存节约空间？ 通过参数获得


        /// <summary>
        /// 模拟用的点Q 和H
        /// </summary>
        private List<FeatPoint> _pointQH;
        /// <summary>
        /// Cached sample points for QE, filled by GetPointInfoQE or ResetAllPoints and set directly
        /// by SetPointInfoQE; null means they have not been computed yet.
        /// </summary>
        private List<FeatPoint> _pointQE;
        /// <summary>
        /// Cached sample points for QP, governed by the same rules as the QE cache.
        /// </summary>
        private List<FeatPoint> _pointQP;

        #endregion

        #region Construction

        public SubSimuCurveParaGrp()
        {

        }

        /// <summary>
        /// Clones each non-null curve so the copy can be changed independently. The cached point
        /// lists are not copied, so the copy samples its curves again on the first GetPointInfo
        /// call.
        /// </summary>
        public SubSimuCurveParaGrp(SubSimuCurveParaGrp rhs)
        {

            if (rhs._curveExpressQH != null)
            {
                this._curveExpressQH = rhs._curveExpressQH.Clone();
            }

            if (rhs._curveExpressQE != null)
            {
                this._curveExpressQE = rhs._curveExpressQE.Clone();
            }

            if (rhs._curveExpressQP != null)
            {
                this._curveExpressQP = rhs._curveExpressQP.Clone();
            }


            this.CurvePara = rhs.CurvePara;
            this.PumpCode = rhs.PumpCode;
            this.PartN0 = rhs.PartN0;

        }


        /// <summary>
        /// 通过文件来
        /// </summary>
        /// <param name="strStore"></param>
        public SubSimuCurveParaGrp(string strStore)
        {

            // Empty input returns with every field at its default and IsNull still false;
            // ToParameter rejects such strings before they reach this constructor.
            if (string.IsNullOrEmpty(strStore))
            {
                return;
            }

            // StringSplitOptions.None keeps empty fields, so a curve that was not written keeps
            // its slot. For example, "1.0|P1|X||q|r" has an empty QH field and leaves
            // CurveExpressQH null. Because '|' separates the fields, curve strings must not
            // contain it.
            String[] aryStore =
                strStore.Split(new char[] { '|' }, StringSplitOptions.None);

            int nLength = aryStore.Count();

            // Fewer than six fields marks the group null; fields after the sixth are ignored.
            if (nLength < 6)
            {

                this.IsNull = true;
                return;
            }

            this.CurvePara = Convert.ToDouble(aryStore[0]);
            this.PumpCode = aryStore[1];
            this.PartN0 = aryStore[2];

            if (!string.IsNullOrEmpty(aryStore[3]))
            {
                this.CurveExpressQH = new CurveExpress(aryStore[3]);
            }

            if (!string.IsNullOrEmpty(aryStore[4]))
            {
                this.CurveExpressQE = new CurveExpress(aryStore[4]);
            }

            if (!string.IsNullOrEmpty(aryStore[5]))
            {
                this.CurveExpressQP = new CurveExpress(aryStore[5]);
            }

        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pointInfoQH"></param>
        /// <param name="pointInfoQE"></param>
        /// <param name="pointInfoQP"></param>
        /// <param name="CurvePara"></param>
        /// <param name="PumpCode"></param>
        /// <param name="PartN0"></param>
        public SubSimuCurveParaGrp(List<FeatPoint> pointInfoQH, List<FeatPoint> pointInfoQE,
         List<FeatPoint> pointInfoQP, double CurvePara, string PumpCode, string PartN0, int cutMethod = 0)
        {

            // Each point list is fitted into a curve by CurveExpressConver.ToParameter without a
            // fit type given.
            this.CurveExpressQH =
                CurveExpressConver.ToParameter(pointInfoQH);

            this.CurveExpressQE =
                CurveExpressConver.ToParameter(pointInfoQE);

            this.CurveExpressQP =
                CurveExpressConver.ToParameter(pointInfoQP);

            this.CurvePara = CurvePara;
            this.PumpCode = PumpCode;
            this.PartN0 = PartN0;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pointInfoQH"></param>
        /// <param name="fitTypeQH"></param>
        /// <param name="pointInfoQE"></param>
        /// <param name="fitTypeQE"></param>
        /// <param name="pointInfoQP"></param>
        /// <param name="fitTypeQP"></param>
        /// <param name="CurvePara"></param>
        /// <param name="PumpCode"></param>
        /// <param name="PartN0"></param>
        public SubSimuCurveParaGrp(List<FeatPoint> pointInfoQH, eCurveFitType fitTypeQH, List<FeatPoint> pointInfoQE, eCurveFitType fitTypeQE,
                List<FeatPoint> pointInfoQP, eCurveFitType fitTypeQP, double CurvePara, string PumpCode, string PartN0, int cutMethod = 0)
        {

            // Works like the constructor above, except that each curve is fitted with the
            // eCurveFitType passed for it.
            this.CurveExpressQH =
                CurveExpressConver.ToParameter(pointInfoQH, fitTypeQH);

            this.CurveExpressQE =
                CurveExpressConver.ToParameter(pointInfoQE, fitTypeQE);

            this.CurveExpressQP =
                CurveExpressConver.ToParameter(pointInfoQP, fitTypeQP);

            this.CurvePara = CurvePara;
            this.PumpCode = PumpCode;
            this.PartN0 = PartN0;

        }



        #endregion

        #region 属性和方法

        /// <summary>
        /// 取流量参数
        /// </summary>
        [DataMember]
        public CurveExpress CurveExpressQH
        {
            get
            {

                return this._curveExpressQH;
            }
            // Assigning a new curve leaves _pointQH as it is, so call ClearPointInfoQH or
            // ResetAllPoints afterwards; otherwise GetPointInfoQH keeps returning points sampled
            // from the old curve.
            set
            {
                this._curveExpressQH = value;
            }
        }

        /// <summary>
        /// 取流量参数
        /// </summary>
        [DataMember]
        public CurveExpress CurveExpressQE
        {
            get
            {

                return this._curveExpressQE;
            }
            // As with QH, a new QE curve does not clear _pointQE; clear or reset the cache after
            // assigning it.
            set
            {
                this._curveExpressQE = value;
            }
        }
        /// <summary>
        /// 取流量参数
        /// </summary>
        [DataMember]
        public CurveExpress CurveExpressQP
        {
            get
            {

                return this._curveExpressQP;
            }
            // As with QH, a new QP curve does not clear _pointQP; clear or reset the cache after
            // assigning it.
            set
            {
                this._curveExpressQP = value;
            }
        }
        /// <summary>
        /// 清除点信息
        /// </summary>
        public void ClearPointInfo()
        {


            // Drops all three caches, so the next GetPointInfo call for each curve samples it
            // again from its current expression.
            _pointQH = null;
            _pointQE = null;
            _pointQP = null;

        }
        /// <summary>
        /// 清除点信息
        /// </summary>
        public void ClearPointInfoQH()
        {


            _pointQH = null;
        }
        /// <summary>
        /// 清除点信息
        /// </summary>
        public void ClearPointInfoQE()
        {

            _pointQE = null;
        }
        /// <summary>
        /// 清除点信息
        /// </summary>
        public void ClearPointInfoQP()
        {

            _pointQP = null;
        }
        /// <summary>
        /// 重设点信息
        /// </summary>
        /// <param name="points"></param>
        public void SetPointInfoQH(List<FeatPoint> points)
        {


            // Stores the caller's list reference itself, so edits the caller makes later show
            // through GetPointInfoQH until the cache is cleared or reset.
            _pointQH = points;

        }
        /// <summary>
        /// 重设点信息
        /// </summary>
        /// <param name="points"></param>
        public void SetPointInfoQE(List<FeatPoint> points)
        {
            _pointQE = points;
        }
        /// <summary>
        /// 重设点信息
        /// </summary>
        /// <param name="points"></param>
        public void SetPointInfoQP(List<FeatPoint> points)
        {


            _pointQP = points;

        }

        /// <summary>
        /// 重新计算 所有点
        /// </summary>
        /// <param name="pointNumber"></param>
        public void ResetAllPoints(int pointNumber)
        {

            // Refills all three caches through FitCurveHelper with a count the caller chooses,
            // unlike the GetPointInfo methods, which fix the count at 12. The results replace any
            // points set earlier.
            _pointQH = FitCurveHelper.GetFitOrDefinePoints(CurveExpressQH, pointNumber);
            _pointQE = FitCurveHelper.GetFitOrDefinePoints(CurveExpressQE, pointNumber);
            _pointQP = FitCurveHelper.GetFitOrDefinePoints(CurveExpressQP, pointNumber);
        }

        /// <summary>
        /// 取拟合的点，为了管理需要全部放在在块状流量上
        /// 修改以前做保存量产班，拟合不同，点不定，有可能需要修改 
        /// </summary>
        /// <returns></returns>
        public List<FeatPoint> GetFitOrDefinePointQH()
        {
            // A missing QH curve gives null.
            if (this._curveExpressQH == null)
            {
                return null;


            }



            // ThroughPoint curves return their DefinePoints, and every other fit type is sampled
            // at 12 points. Nothing is cached here, so each call samples again and leaves _pointQH
            // untouched.
            if (this._curveExpressQH.CurveFitType == eCurveFitType.ThroughPoint)
            {

                return this._curveExpressQH.DefinePoints;


            }
            else
            {

                return this._curveExpressQH.ToPoints(12);


            }



        }
        /// <summary>
        /// 取拟合的点，为了管理需要全部放在在块状流量上
        /// 修改以前做保存量产班，拟合不同，点不定，有可能需要修改 
        /// </summary>
        /// <returns></returns>
        public List<FeatPoint> GetFitOrDefinePointQE()
        {
            // Same rule as GetFitOrDefinePointQH, applied to the QE curve.
            if (this._curveExpressQE == null)
            {
                return null;


            }



            if (this._curveExpressQE.CurveFitType == eCurveFitType.ThroughPoint)
            {

                return this._curveExpressQE.DefinePoints;


            }
            else
            {

                return this._curveExpressQE.ToPoints(12);


            }



        }
        /// <summary>
        /// 取拟合的点，为了管理需要全部放在在块状流量上
        /// 修改以前做保存量产班，拟合不同，点不定，有可能需要修改 
        /// </summary>
        /// <returns></returns>
        public List<FeatPoint> GetFitOrDefinePointQP()
        {
            // Same rule as GetFitOrDefinePointQH, applied to the QP curve.
            if (this._curveExpressQP == null)
            {
                return null;


            }



            if (this._curveExpressQP.CurveFitType == eCurveFitType.ThroughPoint)
            {

                return this._curveExpressQP.DefinePoints;


            }
            else
            {

                return this._curveExpressQP.ToPoints(12);


            }



        }

        /// <summary>
        /// 取曲线的 量产点 或者定义点
        /// </summary>
        /// <returns></returns>
        public List<FeatPoint> GetPointInfoQH()
        {

            if (this._curveExpressQH == null)
            {
                return null;
            }

            // A cached list is returned even if CurveExpressQH was replaced after the list was
            // filled.
            if (this._pointQH != null)
            {
                return this._pointQH;
            }

            // On a cache miss, the same rule as GetFitOrDefinePointQH picks the defining points or
            // 12 samples, and the result is kept for later calls.
            if (this._curveExpressQH.CurveFitType == eCurveFitType.ThroughPoint)
            {
                this._pointQH = this._curveExpressQH.DefinePoints;

            }
            else
            {
                this._pointQH = this._curveExpressQH.ToPoints(12);
            }

            return this._pointQH;
        }
        /// <summary>
        /// 取曲线的 量产点 或者定义点
        /// </summary>
        /// <returns></returns>
        public List<FeatPoint> GetPointInfoQE()
        {

            if (this._curveExpressQE == null)
            {
                return null;
            }

            // Same caching rule as GetPointInfoQH: a stored list is returned as it is.
            if (this._pointQE != null)
            {
                return this._pointQE;
            }

            if (this._curveExpressQE.CurveFitType == eCurveFitType.ThroughPoint)
            {
                this._pointQE = this._curveExpressQE.DefinePoints;

            }
            else
            {
                this._pointQE = this._curveExpressQE.ToPoints(12);
            }

            return this._pointQE;
        }

        /// <summary>
        /// 取曲线的 量产点 或者定义点
        /// </summary>
        /// <returns></returns>
        public List<FeatPoint> GetPointInfoQP()
        {

            if (this._curveExpressQP == null)
            {
                return null;
            }

            // Same caching rule as GetPointInfoQH: a stored list is returned as it is.
            if (this._pointQP != null)
            {
                return this._pointQP;
            }

            if (this._curveExpressQP.CurveFitType == eCurveFitType.ThroughPoint)
            {
                this._pointQP = this._curveExpressQP.DefinePoints;

            }
            else
            {
                this._pointQP = this._curveExpressQP.ToPoints(12);
            }

            return this._pointQP;
        }

        /// <summary>
        /// 取流量参数
        /// </summary>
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
        /// <summary>
        /// 泵型号
        /// </summary>
        [DataMember]
        public string PumpCode
        {
            get
            {
                return this._pumpCode;
            }
            set
            {
                this._pumpCode = value;
            }
        }
        /// <summary>
        /// 零件号
        /// </summary>
        [DataMember]
        public string PartN0
        {
            get
            {
                return this._partNo;
            }
            set
            {
                this._partNo = value;
            }
        }

        #endregion

        #region ICloneable 成员

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public SubSimuCurveParaGrp Clone()
        {
            return new SubSimuCurveParaGrp(this);
        }

        #endregion



        #region Static Method

        /// <summary>
        /// 单位转化
        /// </summary>
        /// <param name="unitQ"></param>
        /// <param name="grp"></param>
        /// <returns></returns>
        public static SubSimuCurveParaGrp toM3H(UnitQ unitQ, SubSimuCurveParaGrp grp)
        {

            // When the unit is already M3H, the same instance is returned, not a copy, so changing
            // the result changes grp.
            if (unitQ == UnitQ.M3H)
            {
                return grp;
            }


            // A null group passes through as null.
            if (grp == null || unitQ == UnitQ.M3H)
            {

                return grp;


            }


            //新的反过来
            return new SubSimuCurveParaGrp()
            {


                CurvePara = grp.CurvePara,
                PumpCode = grp.PumpCode,
                PartN0 = grp.PartN0,
                CurveExpressQH = CurveExpress.toM3H(unitQ, grp.CurveExpressQH),
                CurveExpressQE = CurveExpress.toM3H(unitQ, grp.CurveExpressQE),
                CurveExpressQP = CurveExpress.toM3H(unitQ, grp.CurveExpressQP)



            };



        }

        /// <summary>
        /// 单位转化
        /// </summary>
        /// <param name="unitQ"></param>
        /// <param name="grp"></param>
        /// <returns></returns>
        public static SubSimuCurveParaGrp toLS(UnitQ unitQ, SubSimuCurveParaGrp grp)
        {


            // When the unit is already LS, the same instance is returned, not a copy.
            if (unitQ == UnitQ.LS)
            {
                return grp;
            }

            // A null group passes through as null; any other group becomes a new group whose
            // curves are converted and whose point caches are empty.
            if (grp == null || unitQ == UnitQ.LS)//无效
            {

                return grp;


            }



            //新的反过来
            return new SubSimuCurveParaGrp()
            {


                CurvePara = grp.CurvePara,
                PumpCode = grp.PumpCode,
                PartN0 = grp.PartN0,
                CurveExpressQH = CurveExpress.toLS(unitQ, grp.CurveExpressQH),
                CurveExpressQE = CurveExpress.toLS(unitQ, grp.CurveExpressQE),
                CurveExpressQP = CurveExpress.toLS(unitQ, grp.CurveExpressQP)



            };

        }






        /// <summary>
        /// 比较器
        /// </summary>
        public class Comparer : IComparer<SubSimuCurveParaGrp>
        {
            public int Compare(SubSimuCurveParaGrp left, SubSimuCurveParaGrp right)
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


                // Values closer than ignorePara count as equal: 1.00005 against 1.0 gives 0, and
                // 1.0002 against 1.0 gives 1. Null sorts before any instance.
                if (Math.Abs(left.CurvePara - right.CurvePara) < SubSimuCurveParaGrp.ignorePara)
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



        #region 

        /// <summary>
        /// Scales every curve by the speed ratio 1.2, which equals 60 divided by 50.
        /// </summary>
        public SubSimuCurveParaGrp From50to60HZ()
        {

            return this.SimuBySpeed(1.2);
        }
        /// <summary>
        /// 按照速度模拟
        /// </summary>
        /// <param name="speed_ratio"></param>
        /// <returns></returns>
        public SubSimuCurveParaGrp SimuBySpeed(double speed_ratio)
        {
            // The copy constructor already clones the curves and copies the scalar fields. The
            // curves are then replaced by speed-scaled ones, each scaled as its own
            // eFeatCurveType, so the result shares no curve with this group.
            SubSimuCurveParaGrp grp = new SubSimuCurveParaGrp(this);

            grp.CurvePara = this.CurvePara;
            grp.PumpCode = this.PumpCode;
            grp.PartN0 = this.PartN0;

            //通过参数拼合点
            if (this.CurveExpressQH != null)
            {

                // A null curve stays null in the result, and the source group is not changed.
                grp.CurveExpressQH = this.CurveExpressQH.SimuBySpeed(eFeatCurveType.QH, speed_ratio);

            }
            if (this.CurveExpressQE != null)
            {

                //设置
                grp.CurveExpressQE = this.CurveExpressQE.SimuBySpeed(eFeatCurveType.QE, speed_ratio);
            }
            if (this.CurveExpressQP != null)
            {
                //设置
                grp.CurveExpressQP = this.CurveExpressQP.SimuBySpeed(eFeatCurveType.QP, speed_ratio);
            }
            return grp;
        }

        #endregion

        #region


        /// <summary>
        /// 单位转化
        /// </summary>
        /// <param name="unitQ"></param>
        /// <returns></returns>
        public SubSimuCurveParaGrp toM3H(UnitQ unitQ)
        {

            // Converts this group; when unitQ is already M3H the result is this same instance.
            return toM3H(unitQ, this);


        }

        #endregion

        #region 转换为字符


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
        public static string ToDsString(SubSimuCurveParaGrp express)
        {
            // A null group gives null. Any other group always gives six fields, even when its
            // curves are null, so the string constructor's six-field check passes on read-back.
            if (express == null)
            {
                return null;
            }

            StringBuilder builder = new StringBuilder();

            builder.Append(express.CurvePara);
            builder.Append("|");
            builder.Append(express.PumpCode);
            builder.Append("|");
            builder.Append(express.PartN0);
            builder.Append("|");
            builder.Append(CurveExpressConver.ToDsString(express.CurveExpressQH));
            builder.Append("|");
            builder.Append(CurveExpressConver.ToDsString(express.CurveExpressQE));
            builder.Append("|");
            builder.Append(CurveExpressConver.ToDsString(express.CurveExpressQP));



            return builder.ToString();
        }

        /// <summary>
        /// 从字符转
        /// </summary>

        /// <returns></returns>
        public static SubSimuCurveParaGrp ToParameter(string strStore)
        {

            // Empty input and strings with fewer than six fields both give null.
            if (string.IsNullOrEmpty(strStore))
            {
                return null;
            }

            SubSimuCurveParaGrp result = new SubSimuCurveParaGrp(strStore);

            if (result.IsNull)
            {
                return null;
            }

            return result;
        }
        #endregion

    }
}
