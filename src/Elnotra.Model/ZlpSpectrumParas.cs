namespace Elnotra.Model
{
    /// <summary>
    /// 轴流泵的一些参数
    /// </summary>
    public class ZlpSpectrumParas
    {
        /// <summary>
        /// 实测的曲线组
        /// </summary>
        private CombineCurveList _curveInfoQH;

        /// <summary>
        /// 与y=F(x)曲线对应的数组，其中x是转速，y是叶片角度
        /// </summary>
        private CombineCurveList _equalCurveE;

        /// <summary>
        /// 组合曲线
        /// </summary>
        public CombineCurveList CurveInfoQH
        {
            // This is a plain accessor, and the setter stores the value as is, null included, with
            // no checks.
            get { return _curveInfoQH; }
            set { _curveInfoQH = value; }
        }

    

        /// <summary>
        /// 与y=F(x)曲线对应的数组，其中x是转速，y是叶片角度
        /// </summary>
        public CombineCurveList EqualCurveE
        {
            // Same as CurveInfoQH: no validation, and null is kept.
            get { return _equalCurveE; }
            set { _equalCurveE = value; }
        }
    }

}
