/*
 * Holds the lower and upper point lists of a result-curve tolerance band, together with its
 * display style, fill color, boundary color and boundary width. Copying goes through the copy
 * constructor, which clones both point lists and copies the style values.
 */
using System;
using System.Drawing;
using Elnotra.Model;
using Elnotra.Common;

namespace Elnotra.Model
{
    /// <summary>
    /// 结果曲线容差带的参数
    /// </summary>
    [Serializable]
    public class ToleranceCurveParas : ICloneable
    {
        /// <summary>
        /// 性能数据下限点列
        /// </summary>
        public FeatPointList DownPoints;
        /// <summary>
        /// 性能数据上限点列
        /// </summary>
        public FeatPointList UpPoints;

        //显示样式的参数
        public eSpectrumDispStyle SpectrumDispStyle = eSpectrumDispStyle.Solid;


        /// <summary>
        /// 背景颜色
        /// </summary>
        public Color BackColor = Color.White;

        /// <summary>
        /// 边界颜色
        /// </summary>
        public Color BoudaryColor = Color.Yellow;

        /// <summary>
        /// 边界宽度
        /// </summary>
        public float BoudaryWidth = 2f;

        #region 构造
        /// <summary>
        /// 无参构造
        /// </summary>
        public ToleranceCurveParas() { }

        /// <summary>
        /// 克隆构造
        /// </summary>
        /// <param name="rhs">被克隆对象</param>
        public ToleranceCurveParas(ToleranceCurveParas rhs)
        {
            // Both point lists are cloned rather than shared, so rhs must have non-null DownPoints
            // and UpPoints.
            this.DownPoints = rhs.DownPoints.Clone();
            this.UpPoints = rhs.UpPoints.Clone();
            // Color and the enum are value types, so plain assignment gives the copy its own
            // values.
            this.BackColor = rhs.BackColor;
            this.BoudaryColor = rhs.BoudaryColor;
            this.BoudaryWidth = rhs.BoudaryWidth;
            this.SpectrumDispStyle = rhs.SpectrumDispStyle;
        }

        #endregion

        #region 方法
        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns>数值类型相同，部分对象指向同一空间</returns>
        public ToleranceCurveParas Clone()
        {
            return new ToleranceCurveParas(this);
        }


        /// <summary>
        /// 克隆接口方法
        /// </summary>
        /// <returns>克隆的副本</returns>
        object ICloneable.Clone()
        {
            // The explicit interface form returns the same copy as the typed Clone.
            return this.Clone();
        }
        #endregion
    }

}
