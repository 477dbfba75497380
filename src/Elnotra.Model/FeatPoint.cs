/*
 * A serializable X/Y point with checks for the origin and for NaN or infinite values. It carries a
 * comparer that sorts by X alone, ascending or descending. It also carries an equality comparer
 * for removing duplicates within a tolerance, optionally on X alone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Elnotra.Model
{
    /// <summary>
    /// 特征点(X,Y)
    /// </summary>
    [Serializable]
    [DataContract]
    public class FeatPoint
    {
        /// <summary>
        /// 排序方式
        /// </summary>
        public enum eSortType
        {
            /// <summary>
            /// 按X从小到大
            /// </summary>
            X,
            /// <summary>
            /// 按X从大到小
            /// </summary>
            BigValue2SmallValue
        }

        /// <summary>
        /// 比较方式
        /// </summary>
        public enum eCompareType
        {
            X
        }

        public FeatPoint() { }

        public FeatPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        [DataMember]
        public double X { get; set; }

        [DataMember]
        public double Y { get; set; }

        /// <summary>
        /// 是否为零点
        /// </summary>
        public bool IsZeroPt()
        {
            // The comparison is exact, so a rounding residue such as 1e-15 is not a zero point.
            return X == 0 && Y == 0;
        }

        /// <summary>
        /// 是否为无效点(非数值或无穷)
        /// </summary>
        public bool IsInvalid()
        {
            return double.IsNaN(X) || double.IsNaN(Y) || double.IsInfinity(X) || double.IsInfinity(Y);
        }

        /// <summary>
        /// 排序比较
        /// </summary>
        public class Comparer : IComparer<FeatPoint>
        {
            eSortType _sortType;

            public Comparer(eSortType sortType)
            {
                _sortType = sortType;
            }

            public int Compare(FeatPoint x, FeatPoint y)
            {
                if (_sortType == eSortType.BigValue2SmallValue)
                {
                    // The arguments are swapped for descending order. Y never takes part, so
                    // points with equal X keep whatever order the sort produces.
                    return y.X.CompareTo(x.X);
                }
                return x.X.CompareTo(y.X);
            }
        }

        /// <summary>
        /// 相等比较(用于去重)
        /// </summary>
        public class EqualComparer : IEqualityComparer<FeatPoint>
        {
            double _tolerance;
            bool _onlyX;

            /// <summary>
            /// The default instance has tolerance 0 and compares both X and Y exactly.
            /// </summary>
            public EqualComparer() { }

            public EqualComparer(double tolerance, eCompareType compareType)
            {
                _tolerance = tolerance;
                _onlyX = compareType == eCompareType.X;
            }

            public bool Equals(FeatPoint a, FeatPoint b)
            {
                // Two nulls are equal, and a null and a point are not.
                if (a == null || b == null) return a == b;
                if (Math.Abs(a.X - b.X) > _tolerance) return false;
                return _onlyX || Math.Abs(a.Y - b.Y) <= _tolerance;
            }

            /// <summary>
            /// Giving every point the same hash under a tolerance keeps points that are equal
            /// within tolerance in one bucket, at the cost of linear lookups.
            /// </summary>
            public int GetHashCode(FeatPoint obj)
            {
                //容差比较时不能按值散列
                if (_tolerance > 0) return 0;
                // With tolerance 0 the hash follows the compared fields: X alone when only X is
                // compared, otherwise X and Y combined.
                return _onlyX ? obj.X.GetHashCode() : obj.X.GetHashCode() ^ obj.Y.GetHashCode();
            }
        }
    }
}
