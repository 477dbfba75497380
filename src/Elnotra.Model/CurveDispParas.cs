/*
 * Holds the display settings for one drawn curve. These are visibility of the curve, name and
 * parameter text (all on by default), label positions, the curve's point list, color, thickness
 * (default 2), dash style (default 1), and a free tag and flag. ToString gives the label text, and
 * GetCurveDoublePara reads a number out of the parameter text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Elnotra.Model
{
    public class CurveDispParas
    {
        public eFeatCurveType CurveType { get; set; }

        protected bool _isDispCurve = true;
        public bool IsDispCurve
        {
            get { return _isDispCurve; }
            set { _isDispCurve = value; }
        }

        protected bool _isDispName = true;
        public bool IsDispName
        {
            get { return _isDispName; }
            set { _isDispName = value; }
        }

        protected bool _isDispPara = true;
        public bool IsDispPara
        {
            get { return _isDispPara; }
            set { _isDispPara = value; }
        }

        protected FeatPoint _curveNamePosition;
        public FeatPoint LabelPosiName
        {
            get { return _curveNamePosition; }
            set { _curveNamePosition = value; }
        }
        protected FeatPoint _paraLabelPosi;
        public FeatPoint LabelPosiPara
        {
            get { return _paraLabelPosi; }
            set { _paraLabelPosi = value; }
        }
        protected List<FeatPoint> _curveInfo;
        /// <summary>
        /// The setter stores the caller's list reference, so later changes to that list show
        /// through here.
        /// </summary>
        public List<FeatPoint> CurveInfo
        {
            get { return _curveInfo; }
            set { _curveInfo = value; }
        }

        public string CurvePara
        {
            get { return _strCurvePara; }
            set { _strCurvePara = value; }
        }
        /// <summary>
        /// Removes every "mm" and double quote character, then parses with the current culture.
        /// Example: "12.5mm" gives 12.5. Empty or unparsable text gives 0, which cannot be told
        /// apart from a real zero.
        /// </summary>
        public double GetCurveDoublePara()
        {
            if (string.IsNullOrEmpty(_strCurvePara))
            {
                return 0;
            }
            string s = _strCurvePara.Replace("mm", "").Replace("\"", "");
            double d = 0;
            bool b= double.TryParse(s, out d);
            if (!b)
            {
                return 0;
            }
            return d;
        }
        protected string _strCurvePara;
        public string CurveName
        {
            get { return _strCurveName; }
            set { _strCurveName = value; }
        }
        protected string _strCurveName;

        protected Color _curveColor;
        public Color CurveColor
        {
            get { return _curveColor; }
            set { _curveColor = value; }
        }
        protected int _curveThickness = 2;
        public int CurveThickness
        {
            get { return _curveThickness; }
            set { _curveThickness = value; }
        }

        /// <summary>
        /// The style is a plain int code, and its meaning is set by whatever code draws the curve.
        /// </summary>
        protected int _dashStyle = 1;
        public int CurveDashStyle
        {
            get { return _dashStyle; }
            set { _dashStyle = value; }
        }

        protected object _curveTag;
        public object CurveTag
        {
            get { return _curveTag; }
            set { _curveTag = value; }
        }
        protected string _strCurveFlag;
        public string CurveFlag
        {
            get { return _strCurveFlag; }
            set { _strCurveFlag = value; }
        }
        /// <summary>
        /// The label falls back from the curve name, to the parameter text, to the CurveType enum
        /// name.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(_strCurveName))
            {
                return _strCurveName;
            }
            if (!string.IsNullOrEmpty(_strCurvePara))
            {
                return _strCurvePara;
            }
            return CurveType.ToString();
        }
    }
}
