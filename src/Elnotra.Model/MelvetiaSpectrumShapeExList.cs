/*
 * A list of extended spectrum shapes that deep-copies its entries when built from another
 * collection, and looks up positions by pump name or ID. The nested Comparer picks one of five
 * orderings at construction time: display layer, rated-point distance, last base point, first
 * similar point, or average base Y. Each branch sorts null shapes first and then applies a small
 * tolerance before ordering ascending.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Elnotra.Model
{
    /// <summary>
    /// 可克隆离心泵解析型线列表
    /// </summary>
    [Serializable]
    public class MelvetiaSpectrumShapeExList : List<MelvetiaSpectrumShapeEx>, ICloneable
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MelvetiaSpectrumShapeExList()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="rhs"></param>
        public MelvetiaSpectrumShapeExList(MelvetiaSpectrumShapeExList rhs)
        {
            // Each element is cloned, so the new list shares no shapes with rhs. A null rhs or a
            // null element throws.
            foreach (var C in rhs)
            {
                this.Add(C.Clone());
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="rhs"></param>
        public MelvetiaSpectrumShapeExList(IEnumerable<MelvetiaSpectrumShapeEx> rhs)
        {
            // Accepts any sequence and clones each element the same way.
            foreach (var C in rhs)
            {
                this.Add(C.Clone());
            }
        }

        #region 克隆接口的实现

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// 提供克隆
        /// </summary>
        /// <returns></returns>
        public MelvetiaSpectrumShapeExList Clone()
        {
            // Clone goes through the copy constructor, so every shape and its point lists are
            // duplicated.
            return new MelvetiaSpectrumShapeExList(this);
        }

        #endregion

        /// <summary>
        /// 以名称获得序号
        /// </summary>
        /// <returns></returns>
        public int IndexOf(string name)
        {
            // The comparison ignores case under the current culture, and the first match wins.
            // Example: "pump-a" finds "Pump-A" at index 0. With no match the result is −1, and a
            // null name matches the first entry whose PumpName is null.
            var retValue = 0;
            foreach (var P in this)
            {
                if (string.Compare(P.PumpName, name, true) == 0)
                {
                    return retValue;
                }
                retValue++;
            }
            return -1;
        }

        /// <summary>
        /// 以ID获得序号
        /// </summary>
        /// <returns></returns>
        public int IndexOf(long id)
        {
            // Returns the index of the first shape with this PumpID, so with duplicate IDs later
            // ones are never found; the result is −1 when none matches.
            var retValue = 0;
            foreach (var P in this)
            {
                if (P.PumpID == id)
                {
                    return retValue;
                }
                retValue++;
            }
            return -1;
        }

        /// <summary>
        /// 排序类型
        /// </summary>
        public enum SortType
        {
            /// <summary>
            /// 按照层排序
            /// </summary>
            Layer = 0,

            /// <summary>
            /// 按照额定参数点距离原点的大小排序
            /// </summary>
            RatedParas,

            /// <summary>
            /// 按照右上角排序
            /// </summary>
            RightTop,

            /// <summary>
            /// 按照左下角排序
            /// </summary>
            LeftBotton,

            /// <summary>
            /// 原始曲线序号
            /// </summary>
            OriCurve
        }

        /// <summary>
        /// 比较
        /// </summary>
        public class Comparer : IComparer<MelvetiaSpectrumShapeEx>
        {
            /// <summary>
            /// 排序类型
            /// </summary>
            private SortType sortType = SortType.RightTop;

            /// <summary>
            /// 构造函数
            /// </summary>
            public Comparer(SortType sortType)
            {
                // The constructor always overwrites the RightTop default, so sortType is whatever
                // the caller passed.
                this.sortType = sortType;
            }

            /// <summary>
            /// 实现比较器
            /// </summary>
            public int Compare(MelvetiaSpectrumShapeEx left, MelvetiaSpectrumShapeEx right)
            {
                // Layer, and any value outside the five named members, falls through to
                // Compare_Layer.
                if (sortType == SortType.RatedParas)
                {
                    return Compare_RatedParas(left, right);
                }
                if (sortType == SortType.RightTop)
                {
                    return Compare_RightTop(left, right);
                }

                if (sortType == SortType.LeftBotton)
                {
                    return Compare_LeftBotton(left, right);
                }
                if (sortType == SortType.OriCurve)
                {
                    return Compare_OriCurve(left, right);
                }
                return Compare_Layer(left, right);
            }

            /// <summary>
            /// 按照原始曲线排序
            /// </summary>
            public int Compare_OriCurve(MelvetiaSpectrumShapeEx left, MelvetiaSpectrumShapeEx right)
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

                // Unlike null shapes, which sort first, shapes with null BasePoints sort last
                // here.
                if ((left.BasePoints == null) && (right.BasePoints == null))
                {
                    return 0;
                }
                if ((left.BasePoints == null) && (right.BasePoints != null))
                {
                    return 1;
                }
                if ((left.BasePoints != null) && (right.BasePoints == null))
                {
                    return -1;
                }

                // An empty BasePoints list makes Average throw. Example: average Y values of 20.0
                // and 20.0005 differ by less than 0.001 and compare as 0.
                var left_coeeY_avg = left.BasePoints.Select(x => x.Y).Average();
                var right_coeeY_avg = right.BasePoints.Select(x => x.Y).Average();
                if (Math.Abs(left_coeeY_avg - right_coeeY_avg) < 0.001)
                {
                    return 0;
                }
                if (left_coeeY_avg > right_coeeY_avg)
                {
                    return 1;
                }
                return -1;
            }

            /// <summary>
            /// 按照额定参数排序
            /// </summary>
            public int Compare_RatedParas(MelvetiaSpectrumShapeEx left, MelvetiaSpectrumShapeEx right)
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

                // Shapes without rated parameters sort after those that have them.
                if ((left.RatedParas == null) && (right.RatedParas == null))
                {
                    return 0;
                }
                if ((left.RatedParas == null) && (right.RatedParas != null))
                {
                    return 1;
                }
                if ((left.RatedParas != null) && (right.RatedParas == null))
                {
                    return -1;
                }

                // This compares the squared distance of the rated point from the origin. Example:
                // Q 100 with H 50 gives 12500, and Q 90 with H 60 gives 11700, so the first shape
                // sorts after the second.
                var left_distance_power = (left.RatedParas.Q * left.RatedParas.Q + left.RatedParas.H * left.RatedParas.H);
                var right_distance_power = (right.RatedParas.Q * right.RatedParas.Q + right.RatedParas.H * right.RatedParas.H);
                if (Math.Abs(left_distance_power - right_distance_power) < 0.001)
                {
                    return 0;
                }
                if (left_distance_power > right_distance_power)
                {
                    return 1;
                }
                return -1;
            }

            /// <summary>
            /// 按照右上角排序
            /// </summary>
            public int Compare_RightTop(MelvetiaSpectrumShapeEx left, MelvetiaSpectrumShapeEx right)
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

                // 只用X坐标进行排序
                // X坐标相同则看Y坐标
                var valueLength = Math.Abs(left.BasePoints.Last().X - left.BasePoints.First().X) / 30;
                // Both shapes must have non-empty base lists, because First and Last throw on an
                // empty one.
                var left_X = left.BasePoints.Last().X;
                var right_X = right.BasePoints.Last().X;
                if (Math.Abs(left_X - right_X) < 0.001)
                {
                    return 0;
                }
                // The X tolerance is right_X divided by one-thirtieth of the left shape's X span,
                // so it changes when the arguments swap. Example: a left span of 0 to 300 gives
                // valueLength 10, and right_X 150 gives a tolerance of 15, so left_X 160 is close
                // enough to fall back to comparing Y. A zero left span makes the tolerance
                // infinite for positive right_X, so every such pair is compared by Y.
                if (Math.Abs(left_X - right_X) < (right_X / valueLength))
                {
                    var left_Y = left.BasePoints.Last().Y;
                    var right_Y = right.BasePoints.Last().Y;
                    if (Math.Abs(left_Y - right_Y) < 0.001)
                    {
                        return 0;
                    }
                    if (left_Y > right_Y)
                    {
                        return 1;
                    }
                    return -1;
                }
                if (left_X > right_X)
                {
                    return 1;
                }
                return -1;
            }

            /// <summary>
            /// 按照左下角排序
            /// </summary>
            public int Compare_LeftBotton(MelvetiaSpectrumShapeEx left, MelvetiaSpectrumShapeEx right)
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

                // 只用X坐标进行排序
                // X坐标相同则看Y坐标
                var valueLength = Math.Abs(left.BasePoints.Last().X - left.BasePoints.First().X) / 30;
                // The span still comes from the left BasePoints, but the compared coordinates are
                // the first SimularPoints, so both shapes need non-empty similar lists as well.
                var left_X = left.SimularPoints.First().X;
                var right_X = right.SimularPoints.First().X;

                if (Math.Abs(left_X - right_X) < 0.001)
                {
                    return 0;
                }
                // The same tolerance rule as Compare_RightTop applies, here to the first similar
                // points. Example: a left span of 300 and right_X 20 give a tolerance of 2, so X
                // values 21 and 20 are ordered by Y.
                if (Math.Abs(left_X - right_X) < (right_X / valueLength))
                {
                    var left_Y = left.SimularPoints.First().Y;
                    var right_Y = right.SimularPoints.First().Y;
                    if (Math.Abs(left_Y - right_Y) < 0.001)
                    {
                        return 0;
                    }
                    if (left_Y > right_Y)
                    {
                        return 1;
                    }
                    return -1;
                }
                if (left_X > right_X)
                {
                    return 1;
                }
                return -1;
            }

            /// <summary>
            /// 按照层排序
            /// </summary>
            public int Compare_Layer(MelvetiaSpectrumShapeEx left, MelvetiaSpectrumShapeEx right)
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

                // 层越大，则排序越靠后
                if (left.DispLayer == right.DispLayer)
                {
                    // Ascending order by DispLayer, so higher layers come later in the sort; equal
                    // layers compare as 0.
                    return 0;
                }
                if (left.DispLayer > right.DispLayer)
                {
                    return 1;
                }
                return -1;
            }
        }
    }
}
