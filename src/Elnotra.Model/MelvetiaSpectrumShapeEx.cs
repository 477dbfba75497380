/*
 * Extends the spectrum shape with a pump ID, name, display layer, original layer and rated
 * parameters. Both constructors clone the four point lists and copy the display settings, while
 * RatedParas is assigned rather than cloned. The nested Comparer orders shapes by the X of their
 * last base point.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elnotra.Model
{
    /// <summary>
    /// 离心泵系列型谱
    /// </summary>
    [Serializable]
    public class MelvetiaSpectrumShapeEx : MelvetiaSpectrumShape, ICloneable
    {
        /// <summary>
        /// ID
        /// </summary>
        public long PumpID = 0;

        /// <summary>
        /// Name
        /// </summary>
        public string PumpName;

        /// <summary>
        /// 显示层级
        /// </summary>
        public int DispLayer = 0;

        /// <summary>
        /// 原始层级
        /// </summary>
        public int OriLayer = 0;

        /// <summary>
        /// 参考性能参数
        /// </summary>
        public RatedParas RatedParas = null;

        #region 构造和重设函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public MelvetiaSpectrumShapeEx() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MelvetiaSpectrumShapeEx(MelvetiaSpectrumShapeEx rhs)
        {
            // There is no null check, so rhs and its four point lists must all be non-null.
            PumpID = rhs.PumpID;
            PumpName = rhs.PumpName;

            // 基础曲线
            this.BasePoints = rhs.BasePoints.Clone();
            // 相似曲线
            this.SimularPoints = rhs.SimularPoints.Clone();
            // 左侧抛物线点的坐标
            this.LeftParabolaPoints = rhs.LeftParabolaPoints.Clone();
            // 右侧抛物线点的坐标
            this.RightParabolaPoints = rhs.RightParabolaPoints.Clone();

            // 设置层级
            this.DispLayer = rhs.DispLayer;
            // OriLayer is copied here, but the five-argument constructor below never sets it, so
            // it stays 0 there.
            this.OriLayer = rhs.OriLayer;

            // 设置背景的颜色
            this.BackColor = rhs.BackColor;

            // 设置边界的颜色
            this.BoudaryColor = rhs.BoudaryColor;

            // 设置边界的线宽
            this.BoudaryWidth = rhs.BoudaryWidth;

            // 更新背景的显示样式
            this.SpectrumDispStyle = rhs.SpectrumDispStyle;

            // 参考性能参数
            this.RatedParas = rhs.RatedParas;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MelvetiaSpectrumShapeEx(long id, string name,int layer, RatedParas RatedParas, MelvetiaSpectrumShape rhs)
        {
            // layer becomes DispLayer only. rhs must be non-null with all four lists set, and the
            // passed RatedParas is stored as given.
            PumpID = id;
            PumpName = name;

            // 基础曲线
            this.BasePoints = rhs.BasePoints.Clone();
            // 相似曲线
            this.SimularPoints = rhs.SimularPoints.Clone();
            // 左侧抛物线点的坐标
            this.LeftParabolaPoints = rhs.LeftParabolaPoints.Clone();
            // 右侧抛物线点的坐标
            this.RightParabolaPoints = rhs.RightParabolaPoints.Clone();

            // 设置层级
            this.DispLayer = layer;
            
            // 设置背景的颜色
            this.BackColor = rhs.BackColor;

            // 设置边界的颜色
            this.BoudaryColor = rhs.BoudaryColor;

            // 设置边界的线宽
            this.BoudaryWidth = rhs.BoudaryWidth;

            // 更新背景的显示样式
            this.SpectrumDispStyle = rhs.SpectrumDispStyle;

            // 设置性能参数
            this.RatedParas = RatedParas;
        }

        /// <summary>
        /// 提供克隆
        /// </summary>
        /// <returns></returns>
        public MelvetiaSpectrumShapeEx Clone()
        {
            // Returns a MelvetiaSpectrumShapeEx copy that includes the pump fields, instead of the
            // base type returned by the inherited Clone.
            return new MelvetiaSpectrumShapeEx(this);
        }

        #endregion

        #region 克隆接口的实现

        /// <summary>
        /// Reimplementing ICloneable here makes a cast to ICloneable return the extended copy,
        /// including the ID, name and layers.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        #region 重载

        /// <summary>
        /// 重载toString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Example output: "ID:5   Name:P1   Layer:2".
            return string.Format("ID:{0}   Name:{1}   Layer:{2}", PumpID, PumpName,DispLayer);
        }
        #endregion

        /// <summary>
        /// 比较
        /// </summary>
        public class Comparer : IComparer<MelvetiaSpectrumShapeEx>
        {
            /// <summary>
            /// Null sorts before non-null. Non-null shapes must have non-empty base lists, since
            /// Last() throws on an empty one.
            /// </summary>
            int IComparer<MelvetiaSpectrumShapeEx>.Compare(MelvetiaSpectrumShapeEx left, MelvetiaSpectrumShapeEx right)
            {
                if ((left == null) && (right == null))
                {
                    return 0;
                }
                if ((left == null) && (right != null))
                {
                    return -1;
                }
                if ((left != null) && (right == null))
                {
                    return 1;
                }

                // Last-point X values within 0.0001 count as equal. Example: 100.00005 and 100
                // compare as 0.
                if (Math.Abs(left.BasePoints.Last().X - right.BasePoints.Last().X) < 0.0001)
                {
                    return 0;
                }
                if (left.BasePoints.Last().X > right.BasePoints.Last().X)
                {
                    return 1;
                }
                return -1;
            }
        }
    }
}
