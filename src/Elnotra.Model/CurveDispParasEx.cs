/*
 * Builds the display data for a pump's performance chart. MelvetiaFeatChartCurveGroup takes a
 * MelvetiaCurveGroupExpress and shortens the parameter label text. For each curve the group holds
 * (QH, QE, QP, NPSH), it creates a CurveDispParasEx that carries both the curve expression and a
 * point list for drawing. ToCurveGroup reverses this by gathering the stored expressions back into
 * a group. IsEqual compares two display groups by the protocol strings of those rebuilt groups, so
 * the comparison depends only on the expressions and the name, not on the drawn points or label
 * settings.
 */
#region 引用
using System;
using System.Collections.Generic;
using Elnotra.Common;
using Elnotra.Model;
#endregion

namespace Elnotra.Model
{
    /// <summary>
    /// Display settings for a single curve: the base display parameters plus the curve expression,
    /// a per-instance identifier, an optional group identifier, a curve number, and the alignment
    /// of its two labels.
    /// </summary>
    public class CurveDispParasEx : CurveDispParas
    {
        //协议
        public CurveExpress _curveExpress;
        /// <summary>
        /// Backing field of IsDispNO; it is false until set.
        /// </summary>
        protected bool _isDispNO;
        
        // 标签坐标与文字的参考点
        private eTextAligment _labelPosiParaAligment = eTextAligment.RightTop; // 参数标签坐标
        private eTextAligment _labelPosiNameAligment = eTextAligment.RightTop; // 名称标签坐标
        

        #region 参数

        public CurveDispParasEx()
        {
            // Every instance gets a fresh CurveID, so two objects built from the same curve
            // expression still have different identifiers.
            this.CurveID = Guid.NewGuid(); 
        }
        //组ID，
        public Guid GroupID
        {
            get;set;
        }
        public Guid CurveID
        {
            get;set;
        }

        public eTextAligment LabelPosiParaAligment
        {
            get { return _labelPosiParaAligment; }
            set { _labelPosiParaAligment = value; }
        }


        public eTextAligment LabelPosiNameAligment
        {
            get { return _labelPosiNameAligment; }
            set { _labelPosiNameAligment = value; }
        }

        /// <summary>
        /// Reads and writes the public field _curveExpress, so a value set through either the field
        /// or this property is seen by the other.
        /// </summary>
        public CurveExpress CurveExpress
        {
            get
            {
                return _curveExpress;
            }
            set
            {
                _curveExpress = value;
            }
        }

        public bool IsDispNO
        {
            get
            {
                return _isDispNO;
            }
            set
            {
                _isDispNO = value;
            }
        }

        /// <summary>
        /// 当前性能曲线编号
        /// </summary>
        public int CurveNO { get; set; }

        #endregion
    }

    /// <summary>
    /// 特性图
    /// </summary>
    public class MelvetiaFeatChartCurveGroup
    {
        public MelvetiaFeatChartCurveGroup()
        {
        }

        /// <summary>
        /// 生成性能曲线对应的参数显示函数, 还需要设置绘制类型
        /// </summary>
        /// <param name="curveGroup"></param>
        /// <param name="curvePara">去掉末位的0.0</param>
        public MelvetiaFeatChartCurveGroup(MelvetiaCurveGroupExpress curveGroup, string curvePara, string curveName)
        {
            // A null group returns at once, so CurvePara, CurveName and all four curve properties
            // stay null.
            if (curveGroup == null)
            {
                return;
            }
            // Strings of two characters or fewer are kept unchanged, so a bare ".0" is not trimmed
            // to an empty string.
            if (!string.IsNullOrEmpty(curvePara) && curvePara.Length > 2)
            {
                if (curvePara.EndsWith("mm"))
                {
                    // Replace acts on every ".0mm" in the text, not only the ending, for example
                    // "125.0mm" becomes "125mm".
                    curvePara = curvePara.Replace(".0mm", "mm");
                }
                else if (curvePara.EndsWith("\""))
                {
                    // Same trimming for a trailing inch mark, for example "4.0\"" becomes "4\"".
                    curvePara = curvePara.Replace(".0\"", "\""); ;
                }
                else if (curvePara.EndsWith(".0"))
                {
                    // Drops the last two characters, for example "1450.0" becomes "1450";
                    // "1450.05" does not end in ".0" and is kept.
                    curvePara = curvePara.Substring(0, curvePara.Length - 2);
                }
            }
            CurvePara = curvePara;
            CurveName = curveName;
            if (curveGroup.CurveExpressQH != null)
            {
                this.FeatCurveQH = new CurveDispParasEx();
                this.FeatCurveQH.CurveExpress = curveGroup.CurveExpressQH;
                // The expression is stored next to its drawn points so that ToCurveGroup and
                // IsEqual can work from the expression alone.
                this.FeatCurveQH.CurveInfo = CurveExpressConver.ToPoints(curveGroup.CurveExpressQH, 16);
            }

            if (curveGroup.CurveExpressQE != null)
            {
                this.FeatCurveQE = new CurveDispParasEx();
                this.FeatCurveQE.CurveExpress = curveGroup.CurveExpressQE;
                List<FeatPoint> pointInfoE = CurveExpressConver.ToPoints(curveGroup.CurveExpressQE, 16);
                // ByZeroPointY is given pointInfoE[3].X, so the converted list must hold at least
                // four points or indexing throws.
                this.FeatCurveQE.CurveInfo = AmendCurveHelper.ByZeroPointY(pointInfoE, pointInfoE[3].X, 0, curveGroup.CurveExpressQE.CurveFitType); //向下平移数据
            }

            if (curveGroup.CurveExpressQP != null)
            {
                this.FeatCurveQP = new CurveDispParasEx();
                this.FeatCurveQP.CurveExpress = curveGroup.CurveExpressQP;
                this.FeatCurveQP.CurveInfo = CurveExpressConver.ToPoints(curveGroup.CurveExpressQP, 16);
            }

            if (curveGroup.CurveExpressNPSH != null)
            {
                this.FeatCurveNPSH = new CurveDispParasEx();
                this.FeatCurveNPSH.CurveExpress = curveGroup.CurveExpressNPSH;
                // NPSH points come from GetFitPoints4Npsh rather than ToPoints, with its own two
                // numeric arguments.
                this.FeatCurveNPSH.CurveInfo = FitCurveHelper.GetFitPoints4Npsh(curveGroup.CurveExpressNPSH, 8, 5);
            }

        }

        #region Property
        public string CurvePara
        { get; set; }

        public string CurveName
        { get; set; }

        // 单曲线参数
        public CurveDispParasEx FeatCurveQH
        { get; set; }

        public CurveDispParasEx FeatCurveQE
        { get; set; }

        public CurveDispParasEx FeatCurveQP
        { get; set; }

        public CurveDispParasEx FeatCurveNPSH
        { get; set; }
        #endregion
        /// <summary>
        /// A null argument gives false; otherwise both sides are rebuilt with ToCurveGroup and
        /// their protocol strings are compared, so the name and all four expressions must match as
        /// text.
        /// </summary>
        public bool IsEqual(MelvetiaFeatChartCurveGroup rhs)
        {
            if (rhs == null)
            {
                return false;
            }

            // 通过通信协议比较。
            return this.ToCurveGroup().ToDsString().Equals(rhs.ToCurveGroup().ToDsString());
        }


        /// <summary>
        /// QE, QP and NPSH are copied only when their display object exists; QH is read without a
        /// check. The QH, QE and QP expressions are shared by reference, while NPSH is always
        /// wrapped in a new CurveExpressStartLine: the copy constructor if it already is one,
        /// otherwise the conversion from a plain CurveExpress. Type is left at its default.
        /// </summary>
        public MelvetiaCurveGroupExpress ToCurveGroup()
        {
            MelvetiaCurveGroupExpress curveGroup = new MelvetiaCurveGroupExpress();
            curveGroup.Name = this.CurveName;
            curveGroup.CurveExpressQH = this.FeatCurveQH.CurveExpress;
            if (FeatCurveQE != null)
            {
                curveGroup.CurveExpressQE = this.FeatCurveQE.CurveExpress;
            }
            if (FeatCurveQP != null)
            {
                curveGroup.CurveExpressQP = this.FeatCurveQP.CurveExpress;
            }
            if (FeatCurveNPSH != null)
            {
                if (FeatCurveNPSH.CurveExpress is CurveExpressStartLine)
                {
                    curveGroup.CurveExpressNPSH = new CurveExpressStartLine(FeatCurveNPSH.CurveExpress as CurveExpressStartLine);
                }
                else
                {
                    curveGroup.CurveExpressNPSH = new CurveExpressStartLine(FeatCurveNPSH.CurveExpress);
                }
            }

            return curveGroup;
        }
    }
}
