using System;

namespace Elnotra.Model
{
    /// <summary>
    /// 过流部件曲线的改变事件
    /// </summary>
    public class CurveEventArgs : EventArgs
    {
        /// <summary>
        /// 曲线属性
        /// </summary>
        CurveExpress curve;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="c"></param>
        public CurveEventArgs(CurveExpress c)
        {
            // The curve is stored as given with no null check, and GetCurve hands back this same
            // value.
            curve = c;
        }

        /// <summary>
        /// 获取事件中的曲线
        /// </summary>
        /// <returns></returns>
        public CurveExpress GetCurve()
        {
            return curve;
        }
    }

    /// <summary>
    /// 过流部件曲线的改变事件
    /// </summary>
    public delegate void CurveEventHandler(Object sender, CurveEventArgs e);
}
