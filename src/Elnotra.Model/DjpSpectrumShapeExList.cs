/*
 * Holds DjpSpectrumShapeEx records as a list with copying, lookup by curve name or ID, and a
 * comparer for sorting. Copies are made by adding a Clone of every item, so a copied list does not
 * hold its source's item references. The nested Comparer fixes one of four orderings when it is
 * constructed: display layer, right-top corner, left-bottom corner or mean top-curve Y. It can
 * then be passed to List.Sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnotra.Common;

namespace Elnotra.Model
{
    /// <summary>
    /// DJP_SPECTRUM_SHAPE_EX表的对应集合
    /// </summary>
    [Serializable]
    public class DjpSpectrumShapeExList : List<DjpSpectrumShapeEx>, ICloneable
    {
        #region 构造
        public DjpSpectrumShapeExList()
        {
        }
        /// <summary>
        /// Adds a Clone of each item rather than the item itself.
        /// </summary>
        public DjpSpectrumShapeExList(DjpSpectrumShapeExList rhs)
        {
            foreach (var item in rhs)
            {
                this.Add(item.Clone());
            }
        }

        public DjpSpectrumShapeExList(IEnumerable<DjpSpectrumShapeEx> rhs)
        {
            foreach (var item in rhs)
            {
                this.Add(item.Clone());
            }
        }
       #endregion
        #region 方法
        /// <summary>
        /// Explicit ICloneable member, so callers of the typed Clone get a DjpSpectrumShapeExList
        /// without casting.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Goes through the copy constructor, so it clones every item as well.
        /// </summary>
        public DjpSpectrumShapeExList Clone()
        {
            return new DjpSpectrumShapeExList(this);
        }


        /// <summary>
        /// 得到某个曲线的索引
        /// </summary>
        /// <param name="name">曲线名称</param>
        /// <returns>索引。不存在则返回-1</returns>
        public int IndexOf(string name)
        {
            int i = 0;
            foreach (var item in this)
            {
                if (string.Compare(item.CurveName, name, true) == 0)
                {
                    return i;
                }
                i++;
            }
            return -1;
        }
        /// <summary>
        /// 按照曲线ID查询索引
        /// </summary>
        /// <param name="id">曲线ID</param>
        /// <returns>索引。不存在则返回-1</returns>
        public int IndexOf(long id)
        {
            int i = 0;
            foreach (var item in this)
            {
                if (item.ID == id)
                {
                    return i;
                }
                i++;
            }
            return -1;
        }
      #endregion

        #region 内部类
        /// <summary>
        /// 本类提供的排序方法类型
        /// </summary>
        public enum SortType
        {
            /// <summary>
            /// 按照显示层，从小到大
            /// </summary>
            Layer,
            /// <summary>
            /// 按照曲线右上角点，先X后Y排序
            /// </summary>
            RightTop,
            /// <summary>
            /// 按照曲线下方点，从小到大
            /// </summary>
            LeftBotton,
            /// <summary>
            /// 按照原始曲线从小到大排序，就是比较Y的平均值
            /// </summary>
            OriCurve
        }

        /// <summary>
        /// 比较器
        /// </summary>
        public class Comparer : IComparer<DjpSpectrumShapeEx>
        {
            /// <summary>
            /// RightTop is the default, but the only constructor always overwrites it.
            /// </summary>
            private SortType sortType = SortType.RightTop;

            public Comparer(SortType sortType)
            {
                this.sortType = sortType;

            }
            /// <summary>
            /// Any value other than RightTop, LeftBotton or OriCurve falls through to the layer
            /// order.
            /// </summary>
            public int Compare(DjpSpectrumShapeEx left, DjpSpectrumShapeEx right)
            {
                if (sortType == SortType.RightTop) return Compare_RightTop(left, right);
                else if (sortType == SortType.LeftBotton) return Compare_LeftBotton(left, right);
                else if (sortType == SortType.OriCurve) return Compare_OriCurve(left,right);
                else return Compare_Layer(left, right);
            }

            /// <summary>
            /// 比较方法，根据曲线的物理意义来进行
            /// </summary>
            /// <param name="left">左曲线</param>
            /// <param name="right">右曲线</param>
            /// <returns>左曲线小-1，左曲线大1，相对两条曲线位置关系无法确定0。</returns>
            public int Compare_OriCurve(DjpSpectrumShapeEx left, DjpSpectrumShapeEx right)
            {
                if (left == null && right == null) return 0;
                if (left == null && right != null) return -1;
                if (left != null && right == null) return 1;
                if (left.TopCurvePoints == null && right.TopCurvePoints == null) return 0;
                if (left.TopCurvePoints == null && right.TopCurvePoints != null) return 1;
                if (left.TopCurvePoints != null && right.TopCurvePoints == null) return -1;

                double av1 = left.TopCurvePoints.Select(x => x.Y).Average();
                double av2 = right.TopCurvePoints.Select(x => x.Y).Average();
                if (Math.Abs(av1 - av2) < 0.001) return 0;
                else if (av1 > av2)
                    return 1;
                else return -1;


            }
            /// <summary>
            /// 比较方法，根据和效率曲线重合方向的曲线X右上角位置进行比较，然后比较Y
            /// </summary>
            /// <param name="left">左曲线</param>
            /// <param name="right">右曲线</param>
            /// <returns>左曲线小-1，左曲线大1，相对两条曲线位置关系无法确定0。</returns>
            public int Compare_RightTop(DjpSpectrumShapeEx left, DjpSpectrumShapeEx right)
            {
                if (left == null && right == null) return 0;
                if (left == null && right != null) return -1;
                if (left != null && right == null) return 1;

                // First and Last are read directly, so every shape compared here needs a non-empty
                // TopCurvePoints.
                double deltX = Math.Abs(left.TopCurvePoints.Last().X - left.TopCurvePoints.First().X) / 30.0;//差值取曲线X上下界的30等分，左右曲线角点x的差值范围内，认为x坐标相同。
                double x1 = left.TopCurvePoints.Last().X;
                double x2 = right.TopCurvePoints.Last().X;
                
                if (Math.Abs(x1 - x2) < 0.001) return 0;
                else if (Math.Abs(x1 - x2) < deltX)
                {
                    double y1 = left.TopCurvePoints.Last().Y;
                    double y2 = right.TopCurvePoints.Last().Y;
                    if (Math.Abs(y1 - y2) < 0.001) return 0;
                    else if (y1 > y2) return 1;
                    else return -1;

                }
                else if (x1 > x2) return 1;
                else return -1;
            }
 /// <summary>
            /// 比较方法，根据和效率曲线反方向的曲线X左下角位置进行比较，然后比较Y
            /// </summary>
            /// <param name="left">左曲线</param>
            /// <param name="right">右曲线</param>
            /// <returns>左曲线小-1，左曲线大1，相对两条曲线位置关系无法确定0。</returns>
            public int Compare_LeftBotton(DjpSpectrumShapeEx left, DjpSpectrumShapeEx right)
            {
                if (left == null && right == null) return 0;
                if (left == null && right != null) return -1;
                if (left != null && right == null) return 1;

                double deltX = Math.Abs(left.TopCurvePoints.Last().X - left.TopCurvePoints.First().X) / 30.0;//差值取曲线X上下界的30等分，左右曲线角点x的差值范围内，认为x坐标相同。
                // Both shapes also need a non-empty BottomCurvePoints here.
                double x1 = left.BottomCurvePoints.First().X;
                double x2 = right.BottomCurvePoints.First().X;
                
                if (Math.Abs(x1 - x2) < 0.001) return 0;
                else if (Math.Abs(x1 - x2) < deltX)
                {
                    double y1 = left.BottomCurvePoints.First().Y;
                    double y2 = right.BottomCurvePoints.First().Y;
                    if (Math.Abs(y1 - y2) < 0.001) return 0;
                    else if (y1 > y2) return 1;
                    else return -1;

                }
                else if (x1 > x2) return 1;
                else return -1;
            }
            /// <summary>
            /// 比较方法，根据图层号来进行比较
            /// </summary>
            /// <param name="left">左曲线</param>
            /// <param name="right">右曲线</param>
            /// <returns>左曲线小-1，左曲线大1，相对两条曲线位置关系无法确定0。</returns>
            public int Compare_Layer(DjpSpectrumShapeEx left, DjpSpectrumShapeEx right)
            {
                if (left == null && right == null) return 0;
                if (left == null && right != null) return -1;
                if (left != null && right == null) return 1;
                if (left.DispLayer == right.DispLayer) return 0;
                else if (left.DispLayer > right.DispLayer) return 1;
                else return -1;
            }
        }

        #endregion
    }
}
