/*
 * Holds a curve of Y against flow Q, either as polynomial coefficients up to the fourth power over
 * a Q range, or as a list of defining points that the curve passes through. A curve is built in
 * one of four ways: by parsing the comma-separated string that ToDsString writes, by copying
 * another curve, or by fitting a point list through ResetCurve. ResetCurve hands the points to a
 * TwinRelateCurve builder and copies the builder's range and coefficients. GetFitPointY evaluates
 * the curve, choosing a formula from CurvePow first and the fit type second, so the two fields
 * must stay consistent (CheckFitTypePow tests this). Unit conversion and speed scaling sample the
 * curve to points, transform them and refit. Other members render the polynomial as text or as a
 * bitmap, and test whether a design point lies on the curve within a tolerance box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Drawing;
using Elnotra.Common;

namespace Elnotra.Model
{
    /// <summary>
    /// 曲线表达式
    /// </summary>
    [DataContract()]
    public class CurveExpress : ICloneable, IGetFitPointYFunc
    {
        /// <summary>
        /// Format number that GetObjectData writes under the "schema" key; the serialization
        /// constructor reads it back as version.
        /// </summary>
        public const int schema = 11;

        /// <summary>
        /// Points the curve was fitted from, or, when CurvePow is zero or below, the curve itself;
        /// GetFitPointY then interpolates through them. It may be null.
        /// </summary>
        private FeatPointList _definePoints;

        /// <summary>
        /// 拟合方式
        /// </summary>
        protected eCurveFitType _fitType;

        /// <summary>
        /// Degree selector read before the fit type in GetFitPointY: 2 forces the plain quadratic
        /// formula, and zero or below switches to point interpolation when points exist.
        /// </summary>
        protected int curvePow = 3;

        /// <summary>
        /// 曲线Q最小值
        /// </summary>
        protected double rangeMin;

        /// <summary>
        /// 曲线Q最大值
        /// </summary>
        protected double rangeMax;

        /// <summary>
        /// 系数0
        /// </summary>
        protected double index0;

        /// <summary>
        /// 系数1
        /// </summary>
        protected double index1;

        /// <summary>
        /// 系数2
        /// </summary>
        protected double index2;

        /// <summary>
        /// 系数3
        /// </summary>
        protected double index3;

        /// <summary>
        /// 系数4
        /// </summary>
        protected double index4;

        /// <summary>
        /// Set by the string constructor on empty or too-short input and by ResetCurve when a
        /// builder returns null; ToPoints and ToDsString then return null.
        /// </summary>
        protected bool isNull;

        /// <summary>
        /// Leaves every coefficient and both range bounds at zero, CurvePow at 3, no defining
        /// points, and isNull false.
        /// </summary>
        public CurveExpress() { }

        /// <summary>
        /// 字符串构造
        /// </summary>
        /// <param name="strStore"></param>
        public CurveExpress(string strStore)
        {
            // A null or empty string yields an empty curve instead of an exception; ToParameter
            // turns this into a null result.
            if (string.IsNullOrEmpty(strStore))
            {
                isNull = true;
                return;
            }

            string[] strParameters = strStore.Split(new char[] { ',' });
            // Splitting on commas keeps empty entries, so a trailing comma adds one empty field to
            // nCount; fewer than seven fields cannot hold the header, the range and Index0 to
            // Index3.
            int nCount = strParameters.Count();
            //至少需要指数0，1，2，3，4
            if (nCount < 7)
            {
                isNull = true;
                return;
            }

            //拟合类型和次数
            if (strParameters[0].StartsWith("S"))
            {
                // Header written as "S{power}T{type}": "S3T2" loses the S to become "3T2", which
                // splits on T into CurvePow 3 and the fit type whose integer value is 2.
                string strSubValue = strParameters[0].Remove(0, 1); //Format("S{0}T{1}"
                string[] strSubParameters = strSubValue.Split(new char[] { 'T' });
                CurvePow = Convert.ToInt32(strSubParameters[0]);
                _fitType = (eCurveFitType)Convert.ToInt32(strSubParameters[1]);
            }
            else if (strParameters[0] == "3")
            {
                // A bare "3" header means a cubic fit.
                CurvePow = 3;
                _fitType = eCurveFitType.CubicCurve;
            }
            else if (strParameters[0] == "0")
            {
                // A bare "0" header means a curve that passes through its defining points.
                CurvePow = 0;
                _fitType = eCurveFitType.ThroughPoint;
            }
            else if (strParameters[0].Contains("T"))
            {
                // Same power and type pair as the S form but without the prefix, e.g. "2T1" gives
                // CurvePow 2 and the fit type whose integer value is 1.
                string[] strSubParameters = strParameters[0].Split(new char[] { 'T' });
                CurvePow = Convert.ToInt32(strSubParameters[0]);
                _fitType = (eCurveFitType)Convert.ToInt32(strSubParameters[1]);
            }
            else
            {
                // Any other header text falls back to a cubic fit; the text itself is not used.
                CurvePow = 3;
                _fitType = eCurveFitType.CubicCurve;
            }

            //七个参数
            RangeMin = Convert.ToDouble(strParameters[1]);
            RangeMax = Convert.ToDouble(strParameters[2]);
            Index0 = Convert.ToDouble(strParameters[3]);
            Index1 = Convert.ToDouble(strParameters[4]);
            Index2 = Convert.ToDouble(strParameters[5]);
            Index3 = Convert.ToDouble(strParameters[6]);
            // The quartic coefficient is zero unless a FourM string supplies field 7.
            Index4 = 0.0;
            //如果有参数，说明是四次拟合或者插值拟合
            if (nCount > 7)
            {
                //FourM，字符串格式 "S4T4,90,130,39.9905,0.104046,0,0,-0.0000011793,DefinePointsStart,90,39,130.400010,0,DefinePointsEnd,"
                if (_fitType == eCurveFitType.FourM)
                {
                    // ToDsString always writes field 7, as Index4 for FourM and "0" otherwise, so
                    // the point block starts at field 8 in strings it produces.
                    Index4 = Convert.ToDouble(strParameters[7]);
                }

                // Both markers must appear somewhere in the fields; otherwise any extra fields
                // after field 7 are ignored.
                if (strParameters.Contains("DefinePointsStart") && strParameters.Contains("DefinePointsEnd"))
                {
                    // The list is replaced even when the markers enclose no pairs, leaving an
                    // empty list.
                    DefinePoints = new FeatPointList();
                    //解析当前曲线表达式包含几个点以及最近一个点的位置
                    for (int i = 7; i < nCount; i++)
                    {
                        if (strParameters[i] == "DefinePointsStart")
                        {
                            // Reads X,Y pairs after the start marker, two fields at a time. For
                            // "...,DefinePointsStart,90,39,130.4,0,DefinePointsEnd" it adds
                            // (90,39) and (130.4,0), then stops when j lands on the end marker.
                            // Checking j + 1 as well keeps a lone X from being parsed with the
                            // marker as its Y.
                            for (int j = i + 1; j < nCount; j += 2)//下一个点
                            {
                                if (strParameters[j] == "DefinePointsEnd" || strParameters[j + 1] == "DefinePointsEnd")//碰到最后一个，结束,有时结束点放置在点对象集的第一个，实际的情况不正确，否则会产生数据溢出
                                {
                                    break;
                                }
                                DefinePoints.Add(new FeatPoint(Convert.ToDouble(strParameters[j]), Convert.ToDouble(strParameters[j + 1])));
                            }
                            // Only the first start marker is read.
                            break;
                        }
                    }
                }
            }

            //如果是插值拟合，则特殊赋值
            if (_fitType == eCurveFitType.ThroughPoint)
            {
                // For point-through curves the stored RangeMax is replaced by the X of the last
                // defining point, in list order.
                if (DefinePoints != null && DefinePoints.Count > 0)
                {
                    RangeMax = DefinePoints.Last().X;
                    // When both leading coefficients read as zero and there are more than four
                    // points, a cubic fit of the points (through the List constructor, which calls
                    // ResetCurve with power 3) supplies RangeMin and every coefficient. RangeMax,
                    // the fit type and CurvePow keep the values set above.
                    if (index0 == 0 && index1 == 0 && DefinePoints.Count > 4)
                    {
                        //以下代码防止用户保存错误的值，造成读取后的参数异常
                        CurveExpress ce = new CurveExpress(DefinePoints);
                        RangeMin = ce.RangeMin;
                        Index0 = ce.Index0;
                        Index1 = ce.Index1;
                        Index2 = ce.Index2;
                        Index3 = ce.Index3;
                        Index4 = ce.Index4;
                    }
                }



            }
            // Reaching this line means the string parsed; every early exit above sets isNull to
            // true.
            isNull = false;
        }

        /// <summary>
        /// 复制构造
        /// </summary>
        /// <param name="rhs"></param>
        public CurveExpress(CurveExpress rhs)
        {
            // Copies every coefficient and the range; the points go through FeatPointList.Clone
            // rather than sharing the source list reference.
            CurvePow = rhs.CurvePow;
            CurveFitType = rhs.CurveFitType;
            RangeMin = rhs.RangeMin;
            RangeMax = rhs.RangeMax;
            Index0 = rhs.Index0;
            Index1 = rhs.Index1;
            Index2 = rhs.Index2;
            Index3 = rhs.Index3;
            Index4 = rhs.Index4;
            DefinePoints = rhs.DefinePoints == null ? null : rhs.DefinePoints.Clone();
        }

        /// <summary>
        /// 复制构造 为保持Q/H比曲线不变， 将Y值拟合到流量为X的
        /// </summary>
        public CurveExpress(CurveExpress rhs, double ratio_y)
        {
            // Ratios below 0.001, zero and negatives included, become 1, which gives a plain copy.
            // Because the curve is linear in its coefficients, scaling each one by ratio_y scales
            // every Y by the same factor: with ratio 1.2, a Y of 40 at some X becomes 48 at the
            // same X. The range and all X values stay as they were.
            if (ratio_y < 0.001) ratio_y = 1;

            CurvePow = rhs.CurvePow;
            CurveFitType = rhs.CurveFitType;
            RangeMin = rhs.RangeMin;
            RangeMax = rhs.RangeMax;
            Index0 = rhs.Index0 * ratio_y;
            Index1 = rhs.Index1 * ratio_y;
            Index2 = rhs.Index2 * ratio_y;
            Index3 = rhs.Index3 * ratio_y;
            Index4 = rhs.Index4 * ratio_y;
            if (rhs.DefinePoints != null)
            {
                DefinePoints = new FeatPointList();
                foreach (var p in rhs.DefinePoints)
                {
                    DefinePoints.Add(new FeatPoint(p.X, p.Y * ratio_y));
                }
            }
        }

        /// <summary>
        /// 复制构造
        /// </summary>
        public CurveExpress(CurveExpressExPara rhs)
        {
            // Copies from the extended-parameter type; defining points are rebuilt one FeatPoint
            // at a time into a new list.
            CurvePow = rhs.CurvePow;
            CurveFitType = rhs.CurveFitType;
            RangeMin = rhs.RangeMin;
            RangeMax = rhs.RangeMax;
            Index0 = rhs.Index0;
            Index1 = rhs.Index1;
            Index2 = rhs.Index2;
            Index3 = rhs.Index3;
            Index4 = rhs.Index4;
            if (rhs.DefinePoints != null)
            {
                DefinePoints = new FeatPointList();
                foreach (var p in rhs.DefinePoints)
                {
                    DefinePoints.Add(new FeatPoint(p.X, p.Y));
                }
            }
        }

        /// <summary>
        /// 点集合构造
        /// </summary>
        /// <param name="points"></param>
        public CurveExpress(List<FeatPoint> points)
        {
            // Cubic fit without keeping the input points; see ResetCurve for what happens on empty
            // input.
            ResetCurve(points, 3, false);
        }

        /// <summary>
        /// 点集合构造
        /// </summary>
        /// <param name="points"></param>
        public CurveExpress(List<FeatPoint> points, bool isSavePointInfo)
        {
            // Cubic fit; isSavePointInfo decides whether the input points are kept as
            // DefinePoints.
            ResetCurve(points, 3, isSavePointInfo);
        }

        /// <summary>
        /// 点集合构造
        /// </summary>
        /// <param name="points"></param>
        public CurveExpress(List<FeatPoint> points, int curvePower)
        {
            // Picks the fit from the power: 4, 3 and 2 fit polynomials, above 4 falls back to
            // cubic, and 1 or below stores the points as a point-through curve.
            ResetCurve(points, curvePower, false);
        }

        /// <summary>
        /// 点集合构造
        /// </summary>
        /// <param name="points"></param>
        public CurveExpress(List<FeatPoint> points, int curvePower, bool isSavePointInfo)
        {
            // Power-selected fit with optional saving of the input points.
            ResetCurve(points, curvePower, isSavePointInfo);
        }



        /// <summary>
        /// 点集合构造
        /// </summary>
        /// <param name="points"></param>
        public CurveExpress(List<FeatPoint> points, eCurveFitType CurveFitType)
        {
            // Fit selected by type rather than power; types without a builder store the points as
            // given.
            ResetCurve(points, CurveFitType, false);
        }

        /// <summary>
        /// 点集合构造
        /// </summary>
        /// <param name="points"></param>
        public CurveExpress(List<FeatPoint> points, eCurveFitType CurveFitType, bool isSavePointInfo)
        {
            // Type-selected fit with optional saving of the input points.
            ResetCurve(points, CurveFitType, isSavePointInfo);
        }

        #region 重置曲线
        /// <summary>
        /// 比较不同的拟合方式下所采用的功率因子
        /// </summary>
        public void ResetCurvePowerByFitType()
        {
            // Sets curvePow from the fit type so the two agree again. Only one test can match, and
            // a type not listed here leaves curvePow unchanged.
            if (_fitType == eCurveFitType.FourM)
            {
                curvePow = 4;
            }
            if (_fitType == eCurveFitType.CubicCurve)
            {
                curvePow = 3;
            }
            if (_fitType == eCurveFitType.ConicCurveB0 || _fitType == eCurveFitType.ConicCurve)
            {
                curvePow = 2;
            }
            if (_fitType == eCurveFitType.LinearCurve)
            {
                curvePow = 1;
            }
            if (_fitType == eCurveFitType.ThroughPoint)
            {
                curvePow = 0;
            }
        }

        /// <summary>
        /// 检查拟合方式下所采用的功率因子是否合格
        /// </summary>
        public bool CheckFitTypePow()
        {
            // Returns false only when a listed fit type carries the wrong power; any other type
            // passes whatever its power.
            if (_fitType == eCurveFitType.FourM)
            {
                if (curvePow != 4)
                {
                    return false;
                }
            }
            if (_fitType == eCurveFitType.CubicCurve)
            {
                if (curvePow != 3)
                {
                    return false;
                }
            }
            if (_fitType == eCurveFitType.ConicCurveB0 || _fitType == eCurveFitType.ConicCurve)
            {
                if (curvePow != 2)
                {
                    return false;
                }
            }
            if (_fitType == eCurveFitType.LinearCurve)
            {
                if (curvePow != 1)
                {
                    return false;
                }
            }
            if (_fitType == eCurveFitType.ThroughPoint)
            {
                if (curvePow != 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 重置曲线对象为指定曲线对象。
        /// </summary>
        public virtual void ResetCurve(CurveExpress rhs)
        {
            // A null source leaves this curve untouched.
            if (rhs == null) return;

            CurvePow = rhs.CurvePow;
            CurveFitType = rhs.CurveFitType;
            RangeMin = rhs.RangeMin;
            RangeMax = rhs.RangeMax;
            Index0 = rhs.Index0;
            Index1 = rhs.Index1;
            Index2 = rhs.Index2;
            Index3 = rhs.Index3;
            Index4 = rhs.Index4;
           
            // Cleared first, so a source with null or empty points leaves null here rather than an
            // empty list.
            DefinePoints = null;
            if (rhs.DefinePoints != null && rhs.DefinePoints.Count > 0)
            {
                DefinePoints = new FeatPointList();
                foreach (var point in rhs.DefinePoints)
                {
                    DefinePoints.Add(new FeatPoint(point.X, point.Y));
                }
            }
        }

        /// <summary>
        /// 重置曲线对象为指定曲线对象。
        /// </summary>
        public virtual void ResetCurve(List<FeatPoint> points, int curvePower, bool isSavePointInfo)
        {
            // Null input, empty input, or an invalid first point returns at once and leaves every
            // field, isNull included, as it was.
            if (points == null) return;
            if (points.Count() == 0) return;
            if (points[0].IsInvalid()) return;

            CurveExpress newCurve = null;

            //使用四次拟合
            if (curvePower == 4)
            {
                //保存拟合所用的点，用于修改使用
                if (isSavePointInfo)
                {
                    //保存拟合所用的点
                    DefinePoints = new FeatPointList(points);
                }
                // The fit type is assigned before the builder runs, so it is already FourM when a
                // null result marks the curve null below.
                CurveFitType = eCurveFitType.FourM;
                
                // Only the range and coefficients of the builder's result are copied afterwards;
                // its own points and fit type are not used.
                newCurve = TwinRelateCurve4M.BuildCurveExpress(points, isSavePointInfo);
            }
            //使用三次拟合
            else if (curvePower == 3)
            {
                //保存拟合所用的点，用于修改使用
                if (isSavePointInfo)
                {
                    //保存拟合所用的点
                    DefinePoints = new FeatPointList(points);
                }
                CurveFitType = eCurveFitType.CubicCurve;
                
                newCurve = TwinRelateCurve3A.BuildCurveExpress(points, isSavePointInfo);
            }
            //二次拟合，此处项数一般为大于3项的抛物线。
            else if (curvePower == 2)
            {
                //保存拟合所用的点，用于修改使用
                if (isSavePointInfo)
                {
                    //保存拟合所用的点
                    DefinePoints = new FeatPointList(points);
                }
                CurveFitType = eCurveFitType.ConicCurve;
                Index3 = 0;
                
                // The quadratic builder's Index3 is copied over this curve's Index3 below.
                newCurve = TwinRelateCurve2M.BuildCurveExpress(points, isSavePointInfo);
            }
            else if (curvePower > 4)
            {
                //保存拟合所用的点，用于修改使用
                if (isSavePointInfo)
                {
                    //保存拟合所用的点
                    DefinePoints = new FeatPointList(points);
                }
                // Powers above four fit with the cubic builder and the CubicCurve type.
                CurveFitType = eCurveFitType.CubicCurve;
                
                newCurve = TwinRelateCurve3A.BuildCurveExpress(points, isSavePointInfo);
            }
            else if(curvePower<=0)
            {
                // Powers of zero and below keep the points as the curve, whatever isSavePointInfo
                // says. The range follows list order: points with X 10, 50, 30 give RangeMin 10
                // and RangeMax 30.
                DefinePoints = new FeatPointList(points);
                CurveFitType = eCurveFitType.ThroughPoint;
                CurvePow = 0;

                if (points != null && points.Count>0)
                {
                    RangeMin = points.First().X;
                    RangeMax = points.Last().X;
                }
                return;
            }
            else
            {
                //试验用的，只显示点，对于效率等数据没有拟合成曲线，而是RangeMin==RangeMax，以Y值的算术平均值充当
                if (points != null && points.Count > 0)
                {
                    // Only power 1 reaches this branch, since every other integer is handled
                    // above; it is stored the same way as a point-through curve.
                    RangeMin = points.First().X;
                    RangeMax = points.Last().X;
                }
                DefinePoints = new FeatPointList(points);
                CurvePow = 0;
                CurveFitType = eCurveFitType.ThroughPoint;
                return;
            }
            // On a null builder result the old range and coefficients remain, but the curve is
            // flagged null.
            if (newCurve == null) { isNull = true; return; }
            // CurvePow takes the requested power, and the coefficients come from the fitted curve.
            CurvePow = curvePower;
            RangeMin = newCurve.RangeMin;
            RangeMax = newCurve.RangeMax;
            Index0 = newCurve.Index0;
            Index1 = newCurve.Index1;
            Index2 = newCurve.Index2;
            Index3 = newCurve.Index3;
            Index4 = newCurve.Index4;
        }

        /// <summary>
        /// 重置曲线对象为指定拟合曲线。指定是否保存选点集。
        /// </summary>
        /// <param name="points"></param>
        /// <param name="fitType"></param>
        /// <param name="isSavePointInfo"></param>
        public virtual void ResetCurve(List<FeatPoint> points, eCurveFitType fitType, bool isSavePointInfo)
        {
            // Same guards as the power-based overload: nothing changes for null, empty, or an
            // invalid first point.
            if (points == null) return;
            if (points.Count() == 0) return;
            if (points[0].IsInvalid()) return;

            CurveExpress newCurve = null;

            if (fitType == eCurveFitType.FourM)
            {
                //保存拟合所用的点，用于修改使用
                if (isSavePointInfo) DefinePoints = new FeatPointList(points);
                // Here CurvePow changes before the builder runs, but the fit type is assigned only
                // after a successful fit.
                CurvePow = 4;
                newCurve = TwinRelateCurve4M.BuildCurveExpress(points, isSavePointInfo);
                if (newCurve == null) { isNull = true; return; }
            }
            else if (fitType == eCurveFitType.CubicCurve)
            {
                //保存拟合所用的点，用于修改使用
                if (isSavePointInfo) DefinePoints = new FeatPointList(points);
                CurvePow = 3;
                newCurve = TwinRelateCurve3A.BuildCurveExpress(points, isSavePointInfo);
                if (newCurve == null) { isNull = true; return; }
                // Zeroes the builder's quartic term so that a cubic fit never carries a fourth
                // coefficient.
                newCurve.index4 = 0;
                
            }
            else if (fitType == eCurveFitType.ConicCurve)
            {
                //保存拟合所用的点，用于修改使用
                if (isSavePointInfo) DefinePoints = new FeatPointList(points);
                CurvePow = 2;
                newCurve = TwinRelateCurve2M.BuildCurveExpress(points, isSavePointInfo);
                // Only the quadratic part of the builder's result is kept.
                newCurve.Index3 = 0;
                newCurve.index4 = 0;
            }
            else if (fitType == eCurveFitType.ConicCurveB0)
            {
                //保存拟合所用的点，用于修改使用
                if (isSavePointInfo) DefinePoints = new FeatPointList(points);
                CurvePow = 2;
                // The linear term is also zeroed, which leaves Y = Index0 + Index2 * x²;
                // GetFitPointY's power-2 formula evaluates exactly this.
                newCurve = TwinRelateCurve2B0_elnotra.BuildCurveExpress(points, isSavePointInfo);
                newCurve.Index1 = 0;
                newCurve.Index3 = 0;
                newCurve.index4 = 0;
            }
            else
            {
                // Any other type, ThroughPoint and LinearCurve included, stores the points as the
                // curve with CurvePow 0 but keeps the given fit type and leaves the coefficients
                // unchanged.
                CurvePow = 0;
                CurveFitType = fitType;
                DefinePoints = new FeatPointList(points);
                //判断，如果没有数据，设置为默认值
                if (points != null && points.Count > 0)
                {
                    RangeMin = points.First().X;
                    RangeMax = points.Last().X;
                }
                return;
            }

            // Reached only after a builder produced a curve; its range and coefficients replace
            // the current ones.
            CurveFitType = fitType;
            RangeMin = newCurve.RangeMin;
            RangeMax = newCurve.RangeMax;
            Index0 = newCurve.Index0;
            Index1 = newCurve.Index1;
            Index2 = newCurve.Index2;
            Index3 = newCurve.Index3;
            Index4 = newCurve.Index4;
        }

        #endregion

        #region 曲线拟合方式设置
        /// <summary>
        /// 重新设置拟合方式
        /// </summary>
        public void ResetFiteType(eCurveFitType curveFitType)
        {
            // Asking for the current type does nothing, so the coefficients are not refitted.
            if (curveFitType == this.CurveFitType)
            {
                return;
            }

            //1.设置抛物线拟合方式：3次
            if (curveFitType == eCurveFitType.CubicCurve)
            {
                // Power and type change first; with fewer than four defining points the old
                // coefficients and range stay as they were under the new type.
                CurvePow = 3;
                CurveFitType = curveFitType;
                
                //无拟合点，则无法进行插值处理,抛物线拟合需要4个拟合点
                if (DefinePoints == null || DefinePoints.Count() < 4) return;

                // The refit does not save points, so DefinePoints stays the list the fit was made
                // from.
                CurveExpress newCurve = TwinRelateCurve3A.BuildCurveExpress(DefinePoints, false);
                RangeMin = newCurve.RangeMin;
                RangeMax = newCurve.RangeMax;
                Index0 = newCurve.Index0;
                Index1 = newCurve.Index1;
                Index2 = newCurve.Index2;
                Index3 = newCurve.Index3;
                // A cubic curve never keeps a quartic coefficient.
                Index4 = 0;

                return;
            }
            //2.设置抛物线拟合方式：4次
            if (curveFitType == eCurveFitType.FourM)
            {
                // Switches to quartic first; five defining points are needed before the
                // coefficients are refitted.
                CurvePow = 4;
                CurveFitType = curveFitType;
                
                //无拟合点，则无法进行插值处理，四次拟合需要5个拟合点
                if (DefinePoints == null || DefinePoints.Count() < 5) return;

                CurveExpress newCurve = TwinRelateCurve4M.BuildCurveExpress(DefinePoints, false);
                RangeMin = newCurve.RangeMin;
                RangeMax = newCurve.RangeMax;
                Index0 = newCurve.Index0;
                Index1 = newCurve.Index1;
                Index2 = newCurve.Index2;
                Index3 = newCurve.Index3;
                Index4 = newCurve.Index4;

                return;
            }
            //3.设置二次拟合方式
            if (curveFitType == eCurveFitType.ConicCurve)
            {
                // Switches to quadratic first; with fewer than four defining points the
                // coefficients are not refitted.
                CurvePow = 2;
                CurveFitType = curveFitType;
                
                //无拟合点，则无法进行插值处理，二次拟合需要4个拟合点
                if (DefinePoints == null || DefinePoints.Count() < 4) return;

                CurveExpress newCurve = TwinRelateCurve2M.BuildCurveExpress(DefinePoints, false);
                newCurve.Index3 = 0;
                RangeMin = newCurve.RangeMin;
                RangeMax = newCurve.RangeMax;
                Index0 = newCurve.Index0;
                Index1 = newCurve.Index1;
                Index2 = newCurve.Index2;
                // Cubic and quartic terms are cleared, so only the quadratic coefficients remain.
                Index3 = 0;
                Index4 = 0;

                return;
            }
            //4.过原点二次拟合方式
            if (curveFitType == eCurveFitType.ConicCurveB0)
            {
                //无拟合点，则无法进行插值处理，二次拟合需要3个拟合点
                if (DefinePoints == null || DefinePoints.Count() < 3) return;

                CurvePow = 2;
                CurveFitType = curveFitType;

                CurveExpress newCurve = TwinRelateCurve2B0_elnotra.BuildCurveExpress(DefinePoints, false);
                newCurve.Index1 = 0;
                newCurve.Index3 = 0;
                RangeMin = newCurve.RangeMin;
                RangeMax = newCurve.RangeMax;
                Index0 = newCurve.Index0;
                Index1 = newCurve.Index1;
                Index2 = newCurve.Index2;
                Index3 = 0;
                Index4 = 0;

                return;

            }
            //5.插值拟合：点拟合，没有曲线，只有一些离散点
            if (curveFitType == eCurveFitType.ThroughPoint)
            {
                //拟合点不足3个时，由当前曲线生成拟合点
                if (DefinePoints == null || DefinePoints.Count() < 3)
                {
                    // Fewer than three defining points: 12 points are sampled from the current
                    // polynomial. This happens before CurvePow becomes 0, so the sampling still
                    // uses the old formula rather than the point list it is replacing.
                    DefinePoints = FitCurveHelper.GetFitPoints(this, 12); 
                }

                CurvePow = 0;
                CurveFitType = curveFitType;

            }
            else
            {
                // Other types, such as LinearCurve, only set power 0 and the type; the points and
                // coefficients are left alone.
                CurvePow = 0;
                CurveFitType = curveFitType;
            }
        }

        #endregion

        #region 单位转换

        /// <summary>
        /// 进行单位转换
        /// </summary>
        /// <param name="thisUnit"></param>
        /// <param name="toUnit"></param>
        /// <returns></returns>
        public CurveExpress TransUnitQ(UnitQ thisUnit, UnitQ toUnit)
        {
            // Samples 16 points (or takes the defining points when CurvePow is zero or below),
            // converts only X from one flow unit to the other, and refits at the same power. Power
            // 0 therefore gives a new point-through curve of the converted points. The original
            // curve is not changed.
            FeatPointList points = ToPoints(16);
            List<FeatPoint> newPoints = new List<FeatPoint>();
            foreach (var point in points)
            {
                newPoints.Add(new FeatPoint(UnitQHelper.Convert(thisUnit, toUnit, point.X), point.Y));
            }
            return new CurveExpress(newPoints, this.CurvePow);
        }
        #endregion

        #region 曲线属性

        /// <summary>
        /// Serialized as a data member alongside the fit type; GetFitPointY reads the backing field
        /// before it looks at the fit type.
        /// </summary>
        [DataMember()]
        public int CurvePow
        {
            get { return curvePow; }
            set { curvePow = value; }
        }
        /// <summary>
        /// 曲线拟合方式
        /// </summary>
        [DataMember]
        public eCurveFitType CurveFitType
        {
            get { return _fitType; }
            set { _fitType = value; }
        }

        /// <summary>
        /// 曲线Q最小值
        /// </summary>
        [DataMember]
        public double RangeMin
        {
            get { return rangeMin; }
            set { rangeMin = value; }
        }

        /// <summary>
        /// 曲线Q最大值
        /// </summary>
        [DataMember]
        public double RangeMax
        {
            get { return rangeMax; }
            set { rangeMax = value; }
        }

        /// <summary>
        /// 系数0
        /// </summary>
        [DataMember]
        public double Index0
        {
            get { return index0; }
            set { index0 = value; }
        }

        /// <summary>
        /// 系数1
        /// </summary>
        [DataMember]
        public double Index1
        {
            get { return index1; }
            set { index1 = value; }
        }

        /// <summary>
        /// 系数2
        /// </summary>
        [DataMember]
        public double Index2
        {
            get { return index2; }
            set { index2 = value; }
        }

        /// <summary>
        /// 系数3
        /// </summary>
        [DataMember]
        public double Index3
        {
            get { return index3; }
            set { index3 = value; }
        }

        /// <summary>
        /// 系数4
        /// </summary>
        [DataMember]
        public double Index4
        {
            get { return index4; }
            set { index4 = value; }
        }

        /// <summary>
        /// 曲线拟合选择的点集
        /// </summary>
        [DataMember]
        public FeatPointList DefinePoints
        {
            // Returned and stored by reference, so changes a caller makes to the list change this
            // curve's point data.
            get { return _definePoints; }
            set { _definePoints = value; }
        }

        #endregion

        /// <summary>
        /// 获取曲线拟合所用的方式
        /// </summary>
        /// <returns></returns>
        public eCurveFitType GetFitType()
        {
            // Same value as the CurveFitType property.
            return _fitType;
        }

        /// <summary>
        /// 复制曲线对象
        /// </summary>
        /// <returns></returns>
        object ICloneable.Clone()
        {
            // Explicit ICloneable implementation that forwards to the typed Clone, so both paths
            // run the copy constructor.
            return this.Clone();
        }

        /// <summary>
        /// 复制当前曲线对象返回一个新的曲线对象
        /// </summary>
        /// <returns></returns>
        public CurveExpress Clone()
        {
            CurveExpress express = new CurveExpress(this);
            return express;
        }

        /// <summary>
        /// 输出为字符串
        /// </summary>
        /// <returns></returns>
        public string ToDsString()
        {
            // Instance form of the static writer; a curve flagged null gives null.
            return CurveExpress.ToDsString(this);
        }

        public bool IsNull
        {
            get
            {
                // True when the string constructor rejected its input or a fit builder returned
                // null.
                return isNull;
            }
        }

        /// <summary>
        /// 输出为字符串
        /// </summary>
        /// <returns></returns>
        public static string ToDsString(CurveExpress express)
        {
            // Null or flagged-null curves give null rather than an empty string, and ToParameter
            // maps a null or empty string back to a null curve.
            if (express == null)
            {
                return null;
            }
            if (express.IsNull)
            {
                return null;
            }
            //拟合类型+曲线次数,参数0,参数1,参数2,参数3,参数4,定点数1,定如此1,定点数2,定如此2
            //3,-0.047577,0.255276,-0.000387,0.000210,0.000000,,3.500035,63.599998,58.800003,25.900000,83.000000,14.700000,95.709999,8.440000,99.000000,7.530000,103.830002,5.418000,117.139999,3.610000,126.413330,0.900000,130.735344,0.100000,
            List<String> lstString = new List<string>();
            // The header carries both the power and the fit type's integer value, and the string
            // constructor's S branch parses it; FourM at power 4 writes "S4T" followed by that
            // integer.
            lstString.Add(string.Format("S{0}T{1}", express.CurvePow, (int)express.CurveFitType));
            // RangeMin, RangeMax and Index0 use default formatting, and the other coefficients use
            // fixed or capped decimals. Index1 is rounded to six places (0.1040461 becomes
            // "0.104046"), Index2 keeps at most 15 decimals and Index3 at most 25, with trailing
            // zeros dropped.
            lstString.Add(express.RangeMin.ToString());
            lstString.Add(express.RangeMax.ToString());
            lstString.Add(express.Index0.ToString());
            lstString.Add(express.Index1.ToString("0.000000"));
            lstString.Add(express.Index2.ToString("0." + new String('#', 15)));
            lstString.Add(express.Index3.ToString("0." + new String('#', 25)));
            // Only a FourM curve writes its quartic coefficient, with up to 35 decimals.
            if (express.CurveFitType == eCurveFitType.FourM)
            {
                lstString.Add(express.Index4.ToString("0." + new String('#', 35)));
            }
            else
            {
                // Other types write "0" so the field layout stays the same, with the point block
                // always starting at the ninth field.
                lstString.Add("0");
            }

            //如果曲线拟合点不为空，进行包含操作
            if (express.DefinePoints != null && express.DefinePoints.Count > 1)
            {
                lstString.Add("DefinePointsStart");
                foreach (var point in express.DefinePoints)
                {
                    lstString.Add(point.X.ToString());
                    lstString.Add(point.Y.ToString());
                }
                lstString.Add("DefinePointsEnd");
            }
           
            // String.Join puts no comma after the end marker; the parser accepts strings with or
            // without one.
            return String.Join(",", lstString);
        }

        #region 插值

        /// <summary>
        /// 获取指定独立变量为x的拟合值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double GetFitPointY(double x)
        {
            //快速计算
            if (curvePow == 2)
            {
                // CurvePow 2 is tested before the fit type, so every power-2 curve uses raw x with
                // no Index3 term and no RangeMin offset. For Index0 40, Index1 0.1, Index2 -0.001
                // and x 100: 40 + 10 - 10 = 40.
                return index0 + index1 * x + index2 * x * x;
            }

            // A point curve with more than four points is first evaluated as open Bezier segments
            // through the points, returning the Y of the last crossing at x. With fewer points, or
            // no crossing, it falls back to DefinePoints.GetInterPointY and takes the first value,
            // or 0 when none is found. A point curve without points falls through to the
            // polynomial forms below.
            if (curvePow <= 0 && DefinePoints != null)
            {
                if (DefinePoints.Count > 4)
                {
                    var curves = BezierCurveHelper.CreateOpenCurves(DefinePoints.ToArray());
                    var sectPoints = BezierCurveHelper.GetSectPointsByX(curves, x);
                    if (sectPoints != null && sectPoints.Count > 0) return sectPoints.Last().Y;
                }

                var y = DefinePoints.GetInterPointY(x);
                if (y == null) return 0;
                return y.First();
            }
            //四次拟合
            if (_fitType == eCurveFitType.FourM)
            {
                // Quartic form in raw x, used when the fit type is FourM and the power is not 2 or
                // below.
                return index0 + index1 * x + index2 * x * x + index3 * x * x * x + index4 * x * x * x * x;
            }
            //二次拟合方式
            else if (_fitType == eCurveFitType.ConicCurve)
            {
                // The shifted form measures x from RangeMin: with RangeMin 90 and x 100 the
                // polynomial is evaluated at 10. It is reached only for ConicCurve curves whose
                // CurvePow is not 2.
                double newValue = x - rangeMin;
                return index0 + index1 * newValue + index2 * newValue * newValue + index3 * newValue * newValue * newValue;
            }
            //三次项拟合方式
            else
            {
                // Every remaining case, CubicCurve and LinearCurve included, uses the cubic form
                // in raw x.
                double newValue = x;
                return index0 + index1 * newValue + index2 * newValue * newValue + index3 * newValue * newValue * newValue;
            }
        }

        #endregion

        /// <summary>
        /// 单位由L/s 转为 m3/h
        /// </summary>
        /// <param name="unitQ"></param>
        /// <returns></returns>
        public static CurveExpress toM3H(UnitQ unitQ, CurveExpress curvePara)
        {
            // Returns the same instance, not a copy, when the curve is null or already in cubic
            // metres per hour. Otherwise it samples 15 points, converts their X, and refits as a
            // cubic whatever the original power; the defining points are converted separately and
            // attached to the result.
            if (curvePara == null || unitQ == UnitQ.M3H) return curvePara;

            List<FeatPoint> points = new List<FeatPoint>();
            FeatPointList FitPoints = curvePara.ToPoints(15);
            for (int i = 0; i < FitPoints.Count; i++)
            {
                FeatPoint point = FitPoints[i];
                points.Add(new FeatPoint(UnitQHelper.toM3H(unitQ, point.X), point.Y));
            }
            CurveExpress newCurve = new CurveExpress(points);
            if (curvePara.DefinePoints != null)
            {
                newCurve.DefinePoints = new FeatPointList();
                foreach (var point in curvePara.DefinePoints)
                {
                    newCurve.DefinePoints.Add(new FeatPoint(UnitQHelper.toM3H(unitQ, point.X), point.Y));
                }
            }
            return newCurve;
        }

        /// <summary>
        /// 单位由m3/h 转为 L/s
        /// </summary>
        /// <param name="unitQ"></param>
        /// <returns></returns>
        public static CurveExpress toLS(UnitQ unitQ, CurveExpress curvePara)
        {
            // Mirror of toM3H: returns the same instance when the curve is null or already in
            // litres per second, otherwise converts the X values and refits as a cubic.
            if (curvePara == null || unitQ == UnitQ.LS) return curvePara;

            List<FeatPoint> points = new List<FeatPoint>();
            FeatPointList FitPoints = curvePara.ToPoints(15);
            for (int i = 0; i < FitPoints.Count; i++)
            {
                FeatPoint point = FitPoints[i];
                points.Add(new FeatPoint(UnitQHelper.toLS(unitQ, point.X), point.Y));
            }
            CurveExpress newCurve = new CurveExpress(points);
            if (curvePara.DefinePoints != null)
            {
                newCurve.DefinePoints = new FeatPointList();
                foreach (var point in curvePara.DefinePoints)
                {
                    newCurve.DefinePoints.Add(new FeatPoint(UnitQHelper.toLS(unitQ, point.X), point.Y));
                }
            }
            return newCurve;
        }

        /// <summary>
        /// 单位由Ls 转为 m3/h
        /// </summary>
        /// <param name="unitQ"></param>
        /// <returns></returns>
        public CurveExpress toM3H(UnitQ unitQ)
        {
            // Forwards to the static conversion, so an already-converted curve returns this same
            // instance.
            return toM3H(unitQ, this);
        }

        public CurveExpress From50to60HZ(eFeatCurveType type)
        {
            // A speed ratio of 1.2 equals 60 / 50.
            return SimuBySpeed(type, 1.2);
        }

        /// <summary>
        /// 模拟的新的变速后的曲线， 其中流量的对应比是1.2，曲线类型决定Y转换的比值关系
        /// </summary>
        /// <param name="type">转换的曲线类型</param>
        /// <param name="speed_ratio">速比, 例如从50转为60，为1.2</param>
        /// <returns></returns>
        public CurveExpress SimuBySpeed(eFeatCurveType type, double speed_ratio)
        {
            // Samples 16 evenly spaced Q values from RangeMin to RangeMax: a range of 90 to 130
            // gives a step of 40 / 15, about 2.667. When RangeMin equals RangeMax every sample
            // lands on the same Q.
            int fitNum = 16; //重新归一化 采样点的个数
            double stepQ = (this.RangeMax - this.RangeMin) / (fitNum - 1);
            // Each sample's Q is multiplied by the ratio, and the Y scaling depends on the curve
            // type. Head scales by the ratio squared: at ratio 1.2, (100, 40) becomes (120, 57.6).
            // Every result is refitted as a cubic.
            if (type == eFeatCurveType.QH)
            {
                //新建的数据点集
                List<FeatPoint> points = new List<FeatPoint>();
                for (int i = 0; i < fitNum; i++)
                {
                    double oldQ = stepQ * i + this.RangeMin;
                    double newQ = oldQ * speed_ratio;
                    double oldY = FitCurveHelper.GetFitPointY(this, oldQ);
                    // Y comes from FitCurveHelper at the old Q, before the new X is applied.
                    points.Add(new FeatPoint() { X = newQ, Y = oldY * speed_ratio * speed_ratio });
                }
                CurveExpress newCurve = new CurveExpress(points);
                // The defining points get the same X and Y scaling as the samples, so they stay on
                // the scaled curve.
                if (DefinePoints != null && DefinePoints.Count > 0)
                {
                    newCurve.DefinePoints = new FeatPointList();
                    foreach (var fp in DefinePoints)
                        newCurve.DefinePoints.Add(new FeatPoint() { X = fp.X * speed_ratio, Y = fp.Y * speed_ratio * speed_ratio });
                }
                return newCurve;
            }
            else if (type == eFeatCurveType.QE)
            {
                //新建的数据点集
                List<FeatPoint> points = new List<FeatPoint>();
                for (int i = 0; i < fitNum; i++)
                {
                    double oldQ = stepQ * i + this.RangeMin;
                    double newQ = oldQ * speed_ratio;
                    double oldY = FitCurveHelper.GetFitPointY(this, oldQ);
                    points.Add(new FeatPoint() { X = newQ, Y = oldY });
                }
                CurveExpress newCurve = new CurveExpress(points);
                if (DefinePoints != null && DefinePoints.Count > 0)
                {
                    newCurve.DefinePoints = new FeatPointList();
                    foreach (var fp in DefinePoints)
                        newCurve.DefinePoints.Add(new FeatPoint() { X = fp.X * speed_ratio, Y = fp.Y });
                }
                return newCurve;
            }
            else if (type == eFeatCurveType.QP)
            {
                //新建的数据点集
                List<FeatPoint> points = new List<FeatPoint>();
                for (int i = 0; i < fitNum; i++)
                {
                    double oldQ = stepQ * i + this.RangeMin;
                    double newQ = oldQ * speed_ratio;
                    double oldY = FitCurveHelper.GetFitPointY(this, oldQ);
                    points.Add(new FeatPoint() { X = newQ, Y = oldY * speed_ratio * speed_ratio * speed_ratio });
                }
                CurveExpress newCurve = new CurveExpress(points);
                if (DefinePoints != null && DefinePoints.Count > 0)
                {
                    newCurve.DefinePoints = new FeatPointList();
                    foreach (var fp in DefinePoints)
                        newCurve.DefinePoints.Add(new FeatPoint() { X = fp.X * speed_ratio, Y = fp.Y * speed_ratio * speed_ratio * speed_ratio });
                }
                return newCurve;
            }
            else
            {
                //新建的数据点集
                List<FeatPoint> points = new List<FeatPoint>();
                for (int i = 0; i < fitNum; i++)
                {
                    double oldQ = stepQ * i + this.RangeMin;
                    double newQ = oldQ * speed_ratio;
                    double oldY = FitCurveHelper.GetFitPointY(this, oldQ);
                    points.Add(new FeatPoint() { X = newQ, Y = oldY });
                }
                CurveExpress newCurve = new CurveExpress(points);
                if (DefinePoints != null && DefinePoints.Count > 0)
                {
                    newCurve.DefinePoints = new FeatPointList();
                    foreach (var fp in DefinePoints)
                        newCurve.DefinePoints.Add(new FeatPoint() { X = fp.X * speed_ratio, Y = fp.Y});
                }
                return newCurve;
            }
        }
        #region 静态方法

        /// <summary>
        /// 将字符串转化为表达式
        /// </summary>
        /// <param name="strExpress"></param>
        /// <returns></returns>
        public static CurveExpress ToParameter(string strExpress)
        {
            // Returns null instead of a flagged-null object, for both empty input and strings the
            // constructor rejects.
            if (String.IsNullOrEmpty(strExpress))
            {
                return null;
            }
            CurveExpress express = new CurveExpress(strExpress);
            if (express.IsNull)
            {
                return null;
            }
            return express;
        }

        /// <summary>
        /// Null for a flagged-null curve. Point curves (power zero or below) return a new list
        /// built from the defining points and ignore PointNum; polynomial curves are sampled by
        /// FitCurveHelper.
        /// </summary>
        public FeatPointList ToPoints(int PointNum)
        {
            if (isNull)
            {
                return null;
            }

            if (curvePow <= 0)
            {
                return new FeatPointList(_definePoints);
            }

            return FitCurveHelper.GetFitPoints(this, PointNum);
        }

        /// <summary>
        /// Point curves ignore xMin, xMax and PointNum and return their defining points; polynomial
        /// curves are sampled over the given range.
        /// </summary>
        public FeatPointList ToPoints(double xMin, double xMax, int PointNum)
        {
            if (isNull)
            {
                return null;
            }

            if (curvePow <= 0)
            {
                return new FeatPointList(_definePoints);
            }

            return FitCurveHelper.GetFitPointsByRange(this, xMin, xMax, PointNum);
        }

        /// <summary>
        /// 是否在曲线结束范围
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public bool IsInterior(double x)
        {
            // Both bounds are inclusive: for a range of 90 to 130, both 90 and 130 are inside and
            // 130.01 is not.
            if (x < rangeMin)
            {
                return false;
            }
            if (x > rangeMax)
            {
                return false;
            }
            return true;
        }

        public FeatPoint GetFirstPoint()
        {
            // Evaluated through FitCurveHelper at the stored range ends, so point curves get the
            // range that ResetCurve or the parser set.
            return new FeatPoint(this.rangeMin, FitCurveHelper.GetFitPointY(this, rangeMin));
        }

        public FeatPoint GetLastPoint()
        {
            return new FeatPoint(this.rangeMax, FitCurveHelper.GetFitPointY(this, rangeMax));
        }

        /// <summary>
        /// 获取零点处的H
        /// </summary>
        /// <returns></returns>
        public static double GetZeroPointY(CurveExpress curve)
        {
            // Index0 is the curve's Y at x = 0 only in the raw-x formulas; in the shifted
            // ConicCurve form it is the Y at RangeMin, and point curves do not use it.
            return curve.Index0;
        }

        /// <summary>
        /// 获取零点处的H
        /// </summary>
        /// <returns></returns>
        public double GetZeroPointY()
        {
            return Index0;
        }
        /// <summary>
        /// 获取曲线函数字符串
        /// </summary>
        /// <param name="xName">自变量名称</param>
        /// <returns></returns>
        public string GetCurveFunction(string xName = "Q")
        {
            // Writes the first four coefficients with fixed decimals and the signs moved out
            // front, and never includes the quartic term. Index0 39.9905, Index1 0.104046, Index2
            // -0.00105 and Index3 0.0000011793 give "39.99 + 0.1040 * Q - 0.001050000 * Q^2   +
            // 0.000001179300 * Q^3 ".
            var sb = new StringBuilder();
            sb.Append(index0.ToString("0.00"));
            if (index1 > 0) sb.Append(" + "); else sb.Append(" - ");
            sb.Append(Math.Abs(index1).ToString("0.0000"));
            sb.Append(" * ");
            sb.Append(xName);
            if (index2 > 0) sb.Append(" + "); else sb.Append(" - ");
            sb.Append(Math.Abs(index2).ToString("0.000000000"));
            sb.Append(" * ");
            sb.Append(xName);
            sb.Append("^2 ");
            if (index3 > 0) sb.Append("  +  "); else sb.Append("  -  ");
            sb.Append(Math.Abs(index3).ToString("0.000000000000"));
            sb.Append(" * ");
            sb.Append(xName);
            sb.Append("^3 ");

            return sb.ToString();
        }

        public Image GetCurveFunctionImg(string xName = "Q")
        {
            // Draws the same four coefficients as GetCurveFunction; the caller owns the returned
            // image.
            return CreatImage(index0, index1, index2, index3, xName);
        }

        /// <summary>
        /// Draws the cubic on a white 900 by 45 bitmap, left to right. Each coefficient is shown
        /// either as a plain number or as a mantissa followed by "× 10" and a smaller raised
        /// exponent, and each string is measured to place the next one. The caller owns and
        /// disposes the returned Bitmap.
        /// </summary>
        public static Image CreatImage(double firstCoefficient, double secondCoefficient, double thirdCoefficient, double lastCoefficient, string Variable = "Q")
        {
            //Q-H\Q-P\Q-Npsh\Q-e

            int imageWidth = 900; //图片宽度
            int imageHeight = 45; //图片高度

            Bitmap bmp = new Bitmap(imageWidth, imageHeight);//画布

            Graphics g = Graphics.FromImage(bmp);//画笔
            g.Clear(Color.White);//清屏，设置背景色

            Color color_Line = Color.Brown;//线条颜色
            float lineSize = 2;//线条粗细

            Font Font1 = new Font("宋体", 16);//文字字体“0.04732 + 3.3164E-3 * Q^2”

            Brush Brush1 = new SolidBrush(Color.Brown);

            Font Font2 = new Font("宋体", 10);//文字字体“0.04732 + 3.3164E-3 * Q^2”

            string strFirstCoefficientSign = "";   //正负号
            string strSecondCoefficientSign = "";  //正负号
            string strThirdCoefficientSign = "";   //正负号
            string strValue = "";                  //数字部分
            double firstCoefficientSign = 0;
            int firstCoefficientIndex = 0;
            double secondCoefficientSign = 0;
            int secondCoefficientIndex = 0;
            double ThirdCoefficientSign = 0;
            int ThirdCoefficientIndex = 0;
            double LastCoefficientSign = 0;
            int LastCoefficientIndex = 0;

            // Splits each coefficient into mantissa and exponent, using a different number of
            // mantissa digits for each term.
            GetFuncScientificValue(0, firstCoefficient, out firstCoefficientSign, out firstCoefficientIndex);
            GetFuncScientificValue(1, secondCoefficient, out secondCoefficientSign, out secondCoefficientIndex);
            GetFuncScientificValue(2, thirdCoefficient, out ThirdCoefficientSign, out ThirdCoefficientIndex);
            GetFuncScientificValue(3, lastCoefficient, out LastCoefficientSign, out LastCoefficientIndex);


            // Exponents 0 and 1 print the coefficient plainly: 39.9905 formats as mantissa 3.999
            // with exponent 1 and shows " 39.99". Exponent 2 or higher, or any negative exponent,
            // uses the "× 10" form: 0.0047 gives mantissa 4.700 with exponent -3 and shows " 4.70
            // × 10" with a raised -3.
            if (firstCoefficientSign >= 0)
            {
                if (firstCoefficientIndex > 1 || firstCoefficientIndex <= -1)
                {
                    strValue = " " + firstCoefficientSign.ToString("0.00") + " × 10";
                }

                if (firstCoefficientIndex == 0 || firstCoefficientIndex == 1)
                {
                    strValue = " " + firstCoefficient.ToString("0.00");
                }
            }
            else
            {
                if (firstCoefficientIndex > 1 || firstCoefficientIndex <= -1)
                {
                    strValue = " - " + (firstCoefficientSign * -1).ToString("0.00") + " × 10";
                }

                if (firstCoefficientIndex == 0 || firstCoefficientIndex == 1)
                {
                    strValue = " - " + (firstCoefficient * -1).ToString("0.00");
                }
            }

            if (secondCoefficient >= 0)
            {
                if (secondCoefficientIndex > 1 || secondCoefficientIndex <= -1)
                {
                    strFirstCoefficientSign = " + " + secondCoefficientSign.ToString("0.00000") + " × 10";
                }

                if (secondCoefficientIndex == 0 || secondCoefficientIndex == 1)
                {
                    strFirstCoefficientSign = " + " + secondCoefficientSign.ToString("0.00000");
                }
            }
            else
            {
                if (secondCoefficientIndex > 1 || secondCoefficientIndex <= -1)
                {
                    strFirstCoefficientSign = " - " + (secondCoefficientSign * -1).ToString("0.00000") + " × 10";
                }

                if (secondCoefficientIndex == 0 || secondCoefficientIndex == 1)
                {
                    strFirstCoefficientSign = " - " + (secondCoefficientSign * -1).ToString("0.00000");
                }
            }

            // The third and fourth mantissas are joined with default formatting, so they keep
            // every digit the formats above produced: -0.00105 shows " - 1.05 × 10" with a raised
            // -3.
            if (thirdCoefficient >= 0)
            {
                if (ThirdCoefficientIndex > 1 || ThirdCoefficientIndex <= -1)
                {
                    strSecondCoefficientSign = " + " + ThirdCoefficientSign + " × 10";
                }

                if (ThirdCoefficientIndex == 0 || ThirdCoefficientIndex == 1)
                {
                    strSecondCoefficientSign = " + " + ThirdCoefficientSign;
                }
            }
            else
            {
                if (ThirdCoefficientIndex > 1 || ThirdCoefficientIndex <= -1)
                {
                    strSecondCoefficientSign = " - " + (ThirdCoefficientSign * -1) + " × 10";
                }

                if (ThirdCoefficientIndex == 0 || ThirdCoefficientIndex == 1)
                {
                    strSecondCoefficientSign = " - " + (ThirdCoefficientSign * -1);
                }
            }

            if (lastCoefficient >= 0)
            {
                if (LastCoefficientIndex > 1 || LastCoefficientIndex <= -1)
                {
                    strThirdCoefficientSign = " + " + LastCoefficientSign + " × 10";
                }

                if (LastCoefficientIndex == 0 || LastCoefficientIndex == 1)
                {
                    strThirdCoefficientSign = " + " + LastCoefficientSign;
                }
            }
            else
            {
                if (LastCoefficientIndex > 1 || LastCoefficientIndex <= -1)
                {
                    strThirdCoefficientSign = " - " + (LastCoefficientSign * -1) + " × 10";
                }

                if (LastCoefficientIndex == 0 || LastCoefficientIndex == 1)
                {
                    strThirdCoefficientSign = " - " + (LastCoefficientSign * -1);
                }
            }
            // Every anchor starts at (0,0); further down, an X still at zero shows that no
            // exponent was drawn at that slot.
            PointF firstPoint;
            PointF secondPoint;
            PointF thirdPoint;
            PointF fourthPoint;
            PointF fifthPoint;
            PointF sixthPoint;
            PointF seventhPoint;
            PointF eighthPoint;
            PointF ninthPoint;
            PointF tenthPoint;
            PointF elevenPoint;
            PointF twelfthPoint;
            firstPoint = new PointF();
            secondPoint = new PointF();
            thirdPoint = new PointF();
            fourthPoint = new PointF();
            fifthPoint = new PointF();
            sixthPoint = new PointF();
            seventhPoint = new PointF();
            eighthPoint = new PointF();
            ninthPoint = new PointF();
            tenthPoint = new PointF();
            elevenPoint = new PointF();
            twelfthPoint = new PointF();

            Pen pen = new Pen(color_Line, lineSize);

            try
            {
                //显示的第一个坐标点
                firstPoint.X = 5;
                // Centres the large font vertically; Font.Height is an int, so both halves use
                // integer division.
                firstPoint.Y = (imageHeight / 2) - (Font1.Height / 2);

                secondPoint.X = firstPoint.X - (Font1.Height / 4);
                secondPoint.Y = firstPoint.Y;

                g.DrawString(strValue, Font1, Brush1, secondPoint);
                SizeF sizeStr = g.MeasureString(strValue, Font1);

                float firstX = 0;

                //如果有指数部分
                if (firstCoefficientIndex > 1 || firstCoefficientIndex <= -1)
                {
                    // The exponent is pulled left by half the small font's height and raised by
                    // half of it, so it sits as a superscript after "× 10".
                    thirdPoint.X = (secondPoint.X + sizeStr.Width) - (Font2.Height / 2);
                    thirdPoint.Y = (secondPoint.Y) - (Font2.Height / 2);

                    g.DrawString(firstCoefficientIndex.ToString(), Font2, Brush1, thirdPoint);
                    SizeF sizeIndex = g.MeasureString(firstCoefficientIndex.ToString(), Font2);
                    firstX = sizeIndex.Width;
                }

                float secondX = 0;
                // A non-zero X means the first exponent was drawn, so the next term starts after
                // it; otherwise it starts after the first string.
                if (thirdPoint.X > 0)
                {
                    fourthPoint.X = (thirdPoint.X) + firstX - (Font1.Height / 4);
                    fourthPoint.Y = secondPoint.Y;

                    g.DrawString(strFirstCoefficientSign, Font1, Brush1, fourthPoint);
                    SizeF sizeStr1stSign = g.MeasureString(strFirstCoefficientSign.ToString(), Font1);

                    secondX = sizeStr1stSign.Width;
                }
                else
                {
                    fourthPoint.X = (secondPoint.X) + (sizeStr.Width) - (Font2.Height / 2) + firstX - (Font1.Height / 4);
                    fourthPoint.Y = secondPoint.Y;

                    g.DrawString(strFirstCoefficientSign, Font1, Brush1, fourthPoint);
                    SizeF sizeStr1 = g.MeasureString(strFirstCoefficientSign.ToString(), Font1);

                    secondX = sizeStr1.Width;
                }

                float thirdX = 0;
                if (secondCoefficientIndex > 1 || secondCoefficientIndex <= -1)
                {
                    fifthPoint.X = (fourthPoint.X) + secondX - (Font2.Height / 2);
                    fifthPoint.Y = (secondPoint.Y) - (Font2.Height / 2);

                    g.DrawString(secondCoefficientIndex.ToString(), Font2, Brush1, fifthPoint);
                    SizeF sizeIndex = g.MeasureString(secondCoefficientIndex.ToString(), Font2);
                    thirdX = sizeIndex.Width;
                }

                // The variable follows the second coefficient's exponent when one was drawn,
                // otherwise the coefficient text.
                if (fifthPoint.X > 0)
                {
                    sixthPoint.X = (fifthPoint.X) + thirdX - (Font1.Height / 2) + (Font2.Height / 2);
                    sixthPoint.Y = firstPoint.Y;

                    g.DrawString(Variable, Font1, Brush1, sixthPoint);
                }
                else
                {
                    sixthPoint.X = (fourthPoint.X) + secondX + thirdX - (Font1.Height / 2) + (Font2.Height / 4);
                    sixthPoint.Y = firstPoint.Y;

                    g.DrawString(Variable, Font1, Brush1, sixthPoint);
                }
                SizeF sizeVariable1st = g.MeasureString(Variable, Font1);

                seventhPoint.X = (sixthPoint.X) + sizeVariable1st.Width - (Font1.Height / 4);
                seventhPoint.Y = sixthPoint.Y;

                // The third coefficient follows the first variable, pulled left by a quarter of
                // the large font's height.
                g.DrawString(strSecondCoefficientSign, Font1, Brush1, seventhPoint);
                SizeF sizeStrSecondSign = g.MeasureString(strSecondCoefficientSign, Font1);

                float fX = 0;
                if (ThirdCoefficientIndex <= -1 || ThirdCoefficientIndex > 1)
                {
                    eighthPoint.X = (seventhPoint.X) + sizeStrSecondSign.Width - (Font2.Height / 2);
                    eighthPoint.Y = (secondPoint.Y) - (Font2.Height / 2);

                    g.DrawString(ThirdCoefficientIndex.ToString(), Font2, Brush1, eighthPoint);

                    SizeF sizeIndexSecond = g.MeasureString(ThirdCoefficientIndex.ToString(), Font2);
                    fX = sizeIndexSecond.Width;
                }

                // Same test for the third coefficient's exponent before the second variable is
                // placed.
                if (eighthPoint.X > 0)
                {
                    ninthPoint.X = (eighthPoint.X) + fX - (Font1.Height / 2) + (Font2.Height / 2);
                    ninthPoint.Y = seventhPoint.Y;

                    g.DrawString(Variable, Font1, Brush1, ninthPoint);
                }
                else
                {
                    ninthPoint.X = (seventhPoint.X) + sizeStrSecondSign.Width + fX - (Font1.Height / 2) + (Font2.Height / 4);
                    ninthPoint.Y = seventhPoint.Y;

                    g.DrawString(Variable, Font1, Brush1, ninthPoint);
                }
                SizeF sizeVariableSecond = g.MeasureString(Variable, Font1);

                tenthPoint.X = (ninthPoint.X) + sizeVariableSecond.Width - (Font2.Height / 3);
                tenthPoint.Y = (secondPoint.Y) - (Font2.Height / 2);

                // Fixed superscript 2 after the second variable, placed like the exponents.
                g.DrawString("2", Font2, Brush1, tenthPoint);
                SizeF sizeStr2nd = g.MeasureString("2", Font2);

                elevenPoint.X = (tenthPoint.X) + sizeStr2nd.Width - (Font1.Height / 4);
                elevenPoint.Y = sixthPoint.Y;

                g.DrawString(strThirdCoefficientSign, Font1, Brush1, elevenPoint);
                SizeF sizeStrThirdSign = g.MeasureString(strThirdCoefficientSign, Font1);

                float tX = 0;
                if (LastCoefficientIndex > 1 || LastCoefficientIndex <= -1)
                {
                    twelfthPoint.X = (elevenPoint.X) + sizeStrThirdSign.Width - (Font2.Height / 2);
                    twelfthPoint.Y = (secondPoint.Y) - (Font2.Height / 2);

                    g.DrawString(LastCoefficientIndex.ToString(), Font2, Brush1, twelfthPoint);
                    sizeStr = g.MeasureString(LastCoefficientIndex.ToString(), Font2);
                    tX = sizeStr.Width;
                }

                // fifthPoint and sixthPoint are reused here for the last variable and its
                // superscript 3.
                if (twelfthPoint.X > 0)
                {
                    fifthPoint.X = (twelfthPoint.X) + tX - (Font1.Height / 2) + (Font2.Height / 2);
                    fifthPoint.Y = (elevenPoint.Y);

                    g.DrawString(Variable, Font1, Brush1, fifthPoint);
                }
                else
                {
                    fifthPoint.X = (elevenPoint.X) + sizeStrThirdSign.Width + tX - (Font1.Height / 2) + (Font2.Height / 4);
                    fifthPoint.Y = (elevenPoint.Y);

                    g.DrawString(Variable, Font1, Brush1, fifthPoint);
                }
                SizeF sizeVariableThird = g.MeasureString(Variable, Font1);

                sixthPoint.X = (fifthPoint.X) + sizeVariableThird.Width - (Font2.Height / 3);
                sixthPoint.Y = (secondPoint.Y) - (Font2.Height / 2);

                g.DrawString("3", Font2, Brush1, sixthPoint);
                SizeF sizeStr3rd = g.MeasureString("3", Font2);
            }
            finally
            {
                // The pen is released even when drawing throws.
                if (pen != null) pen.Dispose();
            }

            // Graphics, fonts and brush are released after drawing; the bitmap is returned
            // undisposed.
            g.Dispose();
            Font1.Dispose();
            Brush1.Dispose();
            Font2.Dispose();

            return bmp;
        }

        /// <summary>
        /// 将系数拆分为科学计数法的有效值和指数
        /// </summary>
        /// <param name="FunctionIndex"></param>
        /// <param name="FunctionCoeff"></param>
        /// <param name="signValue"></param>
        /// <param name="indexValue"></param>
        private static void GetFuncScientificValue(int FunctionIndex, double FunctionCoeff, out double signValue, out int indexValue)
        {
            // Formats the coefficient in scientific notation, then splits at "e": 0.0047 with
            // "0.000e+000" gives "4.700e-003", which yields 4.7 and -3. The first two terms use
            // fixed mantissa digits; terms 2 and 3 use optional digits, so trailing zeros are
            // dropped.
            string sciString = "";

            if (FunctionIndex == 0)
            {
                sciString = FunctionCoeff.ToString("0.000e+000");
            }
            else if (FunctionIndex == 1)
            {
                sciString = FunctionCoeff.ToString("0.000000e+000");
            }
            else if (FunctionIndex == 2)
            {
                sciString = FunctionCoeff.ToString("#.#########e+000");
            }
            else if (FunctionIndex == 3)
            {
                sciString = FunctionCoeff.ToString("#.############e+000");
            }

            string[] strArry = null;

            strArry = sciString.Split('e');

            // Parsed with the current culture, as ToString formatted it, so the decimal separator
            // matches.
            signValue = Convert.ToDouble(strArry[0]);//有效值

            indexValue = Convert.ToInt32(strArry[1]);//指数
        }

        #endregion

        #region 判断函数

        /// <summary>
        /// 判断checkPoint是不是位于当前曲线,TRUE在曲线位置，FALSE不在曲线位置
        /// </summary>
        /// <param name="DesignPoint"></param>
        /// <param name="ToleranceParas"></param>
        /// <returns></returns>
        public bool IsCrossDesign(FeatPoint DesignPoint, PointToleranceParas ToleranceParas)
        {
            // Builds the tolerance box around the design point from the tolerance parameters, then
            // runs the box test.
            return IsCrossDesign(DesignPoint, new CrossPoint(DesignPoint, ToleranceParas));
        }

        /// <summary>
        /// 判断checkPoint是不是位于当前曲线,TRUE在曲线位置，FALSE不在曲线位置
        /// </summary>
        /// <param name="DesignPoint"></param>
        /// <param name="CrossPoint"></param>
        /// <returns></returns>
        public bool IsCrossDesign(FeatPoint DesignPoint, CrossPoint CrossPoint)
        {
            //求出以DesignPoint为Q时的Y值
            double pointY = FitCurveHelper.GetFitPointY(this, DesignPoint.X);
            // First test: is the curve's Y at the design X inside [MinY, MaxY], bounds included?
            // If not, the curve's X values at the design Y are found and any one inside [MinX,
            // MaxX] counts as a hit.
            if (pointY <= CrossPoint.MaxY && pointY >= CrossPoint.MinY) return true;
            //求出以DesignPoint为Y值时的Q值
            FeatPointList points1 = FitCurveHelper.GetInterPointX(this, DesignPoint.Y, 50);
            if (points1 == null || points1.Count() == 0)
            {
                return false;
            }

            foreach (var point in points1)
            {
                if (point.X <= CrossPoint.MaxX && point.X >= CrossPoint.MinX)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 判断checkPoint是不是位于当前曲线,TRUE在曲线位置，FALSE不在曲线位置
        /// </summary>
        /// <param name="DesignPoint"></param>
        /// <returns></returns>
        public bool IsCrossDesign(FeatPoint DesignPoint, CrossPoint CrossPoint, out FeatPoint IntersectionPoint)
        {
            // Same two tests, but with strict bounds, so a value exactly on a box edge does not
            // match here. For design point (100, 40), a curve Y of 40.5 at Q 100 and a box from 39
            // to 41 give true and an intersection at (100, 40.5).
            IntersectionPoint = null;
            //求出以DesignPoint为Q时的Y值
            double pointY = FitCurveHelper.GetFitPointY(this, DesignPoint.X);

            if (pointY < CrossPoint.MaxY && pointY > CrossPoint.MinY)
            {
                IntersectionPoint = new FeatPoint(DesignPoint.X, pointY);
                return true;
            }
            //求出以DesignPoint为Y值时的Q值
            FeatPointList points1 = FitCurveHelper.GetInterPointX(this, DesignPoint.Y, 50);
            if (points1 == null || points1.Count() == 0)
            {
                return false;
            }

            foreach (var point in points1)
            {
                if (point.X < CrossPoint.MaxX && point.X > CrossPoint.MinX)
                {
                    // In the horizontal test the reported point keeps the design Y and takes the
                    // curve's X.
                    IntersectionPoint = new FeatPoint(point.X, DesignPoint.Y);
                    return true;
                }
            }
            return false;
        }

        public FeatPoint GetSectPoint(FeatPoint DesignPoint)
        {
            if (DesignPoint == null) return null;
            // Samples the curve through GetFitPointsByExtend and passes the points with the design
            // point to the parabola helper, which finds the intersection.
            FeatPointList points = FitCurveHelper.GetFitPointsByExtend(this, 1.2, 50);
            return ParabolaCurveHelper_H.GetSectPoint(points, DesignPoint, 0);
        }

        /// <summary>
        /// Compares the strings from ToDsString, so equality follows its rounding: Index1 values of
        /// 0.1040461 and 0.1040464 both write "0.104046" and compare equal. Defining points, when
        /// there are two or more, must match too.
        /// </summary>
        public bool IsEquals(CurveExpress rhs)
        {
            if (rhs == null)
            {
                return false;
            }
            else
            {
                if (rhs.ToDsString().Equals(this.ToDsString()))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Negation of IsEquals; a null argument counts as not equal.
        /// </summary>
        public bool IsNoEquals(CurveExpress rhs)
        {
            if (rhs == null)
            {
                return true;
            }
            else
            {
                if (rhs.ToDsString().Equals(this.ToDsString()))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 是否空表达式
        /// </summary>
        /// <returns></returns>
        public bool IsZeroExpress()
        {
            // Only Index0 to Index3 are checked, so a quartic term or a set of defining points
            // does not stop a curve from counting as zero.
            if (index0 != 0)
            {
                return false;
            }
            if (index1 != 0)
            {
                return false;
            }
            if (index2 != 0)
            {
                return false;
            }
            if (index3 != 0)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region

        /// <summary>
        /// Restores the power, the fit type (stored as an int), the range and the first four
        /// coefficients from the keys GetObjectData writes; GetInt32 and GetDouble throw
        /// SerializationException when a key is absent.
        /// </summary>
        protected CurveExpress(SerializationInfo info, StreamingContext context)
        {
            int version = info.GetInt32("schema");

            CurvePow = info.GetInt32("CurvePow");
            CurveFitType = (eCurveFitType)info.GetInt32("CurveFitType");
            RangeMin = info.GetDouble("RangeMin");
            RangeMax = info.GetDouble("RangeMax");
            Index0 = info.GetDouble("Index0");
            Index1 = info.GetDouble("Index1");
            Index2 = info.GetDouble("Index2");
            Index3 = info.GetDouble("Index3");
        }
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the schema number first, then the same keys the serialization constructor
            // reads, with the fit type as its integer value.
            info.AddValue("schema", schema);
            info.AddValue("CurvePow", CurvePow);
            info.AddValue("CurveFitType", (int)CurveFitType);
            info.AddValue("RangeMin", RangeMin);
            info.AddValue("RangeMax", RangeMax);
            info.AddValue("Index0", Index0);
            info.AddValue("Index1", Index1);
            info.AddValue("Index2", Index2);
            info.AddValue("Index3", Index3);
        }

        #endregion
    }

}
