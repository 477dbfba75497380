/*
 * Describes one spectrum region as four point lists (base, similar, and left and right parabola
 * boundaries) plus its display style, colours and boundary width. The copy constructor and Clone
 * duplicate each list through FeatPointList.Clone and copy the display settings. ResetPointInfo
 * copies only the four lists and keeps the receiver's display settings.
 */
using System;
using System.Drawing;

namespace Elnotra.Model
{
    /// <summary>
    /// 离心泵系列型谱
    /// </summary>
    [Serializable]
    public class MelvetiaSpectrumShape : ICloneable
    {
        /// <summary>
        /// 基础曲线
        /// </summary>
        public FeatPointList BasePoints = null;

        /// <summary>
        /// 相似曲线
        /// </summary>
        public FeatPointList SimularPoints = null;

        /// <summary>
        /// 左侧抛物线点的坐标
        /// </summary>
        public FeatPointList LeftParabolaPoints = null;

        /// <summary>
        /// 右侧抛物线点的坐标
        /// </summary>
        public FeatPointList RightParabolaPoints = null;

        /// <summary>
        /// 背景的显示样式
        /// </summary>        
        public eSpectrumDispStyle SpectrumDispStyle = eSpectrumDispStyle.Solid; 

        /// <summary>
        /// 背景的颜色
        /// </summary>
        public Color BackColor = Color.White;

        /// <summary>
        /// 边界的颜色
        /// </summary>
        public Color BoudaryColor = Color.Yellow;

        /// <summary>
        /// 边界的线宽
        /// </summary>
        public float BoudaryWidth = 2;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MelvetiaSpectrumShape() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MelvetiaSpectrumShape(MelvetiaSpectrumShape rhs)
        {
            // A null source leaves the defaults: null lists, white background, yellow boundary of
            // width 2, and Solid style. A non-null source must have all four lists set, because
            // each is cloned without a null check.
            if (rhs == null)
            {
                return;
            }

            // 基础曲线
            this.BasePoints = rhs.BasePoints.Clone();
            // 相似曲线
            this.SimularPoints = rhs.SimularPoints.Clone();
            // 左侧抛物线点的坐标
            this.LeftParabolaPoints = rhs.LeftParabolaPoints.Clone();
            // 右侧抛物线点的坐标
            this.RightParabolaPoints = rhs.RightParabolaPoints.Clone();

            // 设置背景的颜色
            this.BackColor = rhs.BackColor;

            // 设置边界的颜色
            this.BoudaryColor = rhs.BoudaryColor;

            // 设置边界的线宽
            this.BoudaryWidth = rhs.BoudaryWidth;

            // 更新背景的显示样式
            this.SpectrumDispStyle = rhs.SpectrumDispStyle;
        }

        /// <summary>
        /// 只重置相应的点
        /// </summary>
        public void ResetPointInfo(MelvetiaSpectrumShape rhs)
        {
            // The same non-null-list requirement applies here; the colours, width and style of
            // this instance are left unchanged.
            if (rhs == null)
            {
                return;
            }

            // 基础曲线
            this.BasePoints = rhs.BasePoints.Clone();
            // 相似曲线
            this.SimularPoints = rhs.SimularPoints.Clone();
            // 左侧抛物线点的坐标
            this.LeftParabolaPoints = rhs.LeftParabolaPoints.Clone();
            // 右侧抛物线点的坐标
            this.RightParabolaPoints = rhs.RightParabolaPoints.Clone();
        }

        /// <summary>
        /// 提供克隆
        /// </summary>
        /// <returns></returns>
        public MelvetiaSpectrumShape Clone()
        {
            // Returns an independent copy by way of the copy constructor, so later edits to either
            // shape's lists do not affect the other.
            return new MelvetiaSpectrumShape(this);
        }

        #region 克隆接口的实现

        /// <summary>
        /// The explicit ICloneable implementation returns the typed copy from Clone.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

    }
}
