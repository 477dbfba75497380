/*
 * Holds a characteristic curve in one of two forms chosen by CurveType. In the fit form the
 * CurveExpress parameters are the source and PointInfo is a sampled copy. In the through form the
 * points inherited from ThroughParaCurve are the source. Constructors build either form from fit
 * parameters, plain points, another curve, a CombineCurve2 or a comma-separated string, and
 * ToDsString writes that string back. SimuBySpeed, TransUnitQ, toM3H and toLS build their result
 * on a copy, and the static Standard methods set a fixed point order.
 */
namespace Elnotra.Model
{
    using Elnotra.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public class CombineCurve : ThroughParaCurve, ICloneable
    {
        /// <summary>
        /// Fit parameters, which are the source of the points in the Fit form. The
        /// ThroughParaCurve-based constructors leave this null, but the string and CombineCurve2
        /// constructors build it from the points for through curves.
        /// </summary>
        private CurveExpress _fitCurvePara;
        /// <summary>
        /// Defaults to Fit, so the parameterless constructor gives a fit-form curve that has no
        /// parameters yet.
        /// </summary>
        private eCurveDrawType _curveType = eCurveDrawType.Fit;

        public CombineCurve()
        {
        }

        /// <summary>
        /// Builds a fit-form curve: the parameters are stored through Clone, and PointInfo is
        /// sampled from the stored copy at pointNum points.
        /// </summary>
        public CombineCurve(CurveExpressExPara curvePara, int pointNum)
        {
            this.CurveType = eCurveDrawType.Fit;
            base.CurvePara = curvePara.CurvePara;
            this.FitCurvePara = curvePara.Clone();
            base.PointInfo = this.FitCurvePara.ToPoints(pointNum);
        }

        /// <summary>
        /// Like the sampling constructor, but PointInfo is taken from the given points instead of
        /// being sampled, so the points and parameters agree only as far as the caller makes them.
        /// </summary>
        public CombineCurve(CurveExpressExPara curvePara, List<FeatPoint> pointPara)
        {
            this.CurveType = eCurveDrawType.Fit;
            base.CurvePara = curvePara.CurvePara;
            this.FitCurvePara = curvePara.Clone();
            base.PointInfo = new FeatPointList(pointPara);
        }

        /// <summary>
        /// Changes the flow unit on a copy: fit parameters go through CurveExpress.TransUnitQ, and
        /// PointInfo is rebuilt with each X passed through UnitQHelper.Convert while Y is kept.
        /// </summary>
        public CombineCurve TransUnitQ(UnitQ thisUnit, UnitQ toUnit)
        {
            CombineCurve curve = new CombineCurve(this);
            if (this.FitCurvePara != null)
            {
                curve.FitCurvePara = this.FitCurvePara.TransUnitQ(thisUnit, toUnit);
            }
            if (base.PointInfo != null)
            {
                curve.PointInfo = new FeatPointList();
                foreach (FeatPoint point in base.PointInfo)
                {
                    curve.PointInfo.Add(new FeatPoint(UnitQHelper.Convert(thisUnit, toUnit, point.X), point.Y));
                }
            }
            return curve;
        }

        /// <summary>
        /// Wraps a through curve: the base copy constructor copies tension, closed flag, CurvePara
        /// and points, and no fit parameters are kept.
        /// </summary>
        public CombineCurve(ThroughParaCurve curvePara) : base(curvePara)
        {
            this.CurveType = eCurveDrawType.Through;
            this.FitCurvePara = null;
        }

        public CombineCurve(double para, List<FeatPoint> curveInfo, bool isClosed, float tension) : base(para, curveInfo, isClosed, tension)
        {
            this.CurveType = eCurveDrawType.Through;
            this.FitCurvePara = null;
        }

        /// <summary>
        /// Reads the ToDsString form. Field 0 is the CurveType number and field 1 is CurvePara,
        /// both read with the current culture. The rest is rejoined with commas and handed to
        /// CurveExpress for Fit, or to ThroughCurve for any other type number. A null or empty
        /// string only sets isNull.
        /// </summary>
        public CombineCurve(string rhs, int pointNum = 12)
        {
            if (string.IsNullOrEmpty(rhs))
            {
                this.isNull = true;
            }
            else
            {
                string[] source = rhs.Split(new string[] { "," }, StringSplitOptions.None);
                this.CurveType = (eCurveDrawType)Convert.ToInt32(source[0]);
                base.CurvePara = Convert.ToDouble(source[1]);
                if (this.CurveType == eCurveDrawType.Fit)
                {
                    this.CurveType = eCurveDrawType.Fit;
                    // Joining from index 2 for Length minus 2 items rebuilds the tail exactly,
                    // e.g. fields t,p,a,b give "a,b".
                    this.FitCurvePara = new CurveExpress(string.Join(",", source, 2, source.Count() - 2));
                    base.PointInfo = this.FitCurvePara.ToPoints(pointNum);
                }
                else
                {
                    this.FitCurvePara = null;
                    this.CurveType = eCurveDrawType.Through;
                    // ThroughCurve reads tension, closed flag, count and points; CurvePara is not
                    // in this tail because field 1 already carried it.
                    ThroughCurve curve = new ThroughCurve(string.Join(",", source, 2, source.Count() - 2));
                    base.DispTension = curve.DispTension;
                    base.IsClosed = curve.IsClosed;
                    base.PointInfo = curve.PointInfo;
                    // A through curve read from a string also gets fit parameters built from its
                    // points with the ThroughPoint fit type, unlike the through constructors
                    // above.
                    this.FitCurvePara = new CurveExpress(curve.PointInfo, eCurveFitType.ThroughPoint);
                }
            }
        }

        /// <summary>
        /// Copy constructor used by Clone and the conversions. Parameters and points are copied
        /// with Clone when present; tension and closed flag are copied only for through curves, so
        /// a fit copy keeps the base defaults.
        /// </summary>
        public CombineCurve(CombineCurve rhs)
        {
            this.CurveType = rhs.CurveType;
            base.CurvePara = rhs.CurvePara;
            if (this.CurveType == eCurveDrawType.Fit)
            {
                if (rhs.FitCurvePara != null)
                {
                    this.FitCurvePara = rhs.FitCurvePara.Clone();
                }
                if (rhs.PointInfo != null)
                {
                    base.PointInfo = rhs.PointInfo.Clone();
                }
            }
            else
            {
                if (rhs.FitCurvePara != null)
                {
                    this.FitCurvePara = rhs.FitCurvePara.Clone();
                }
                base.DispTension = rhs.DispTension;
                base.IsClosed = rhs.IsClosed;
                if (rhs.PointInfo != null)
                {
                    base.PointInfo = rhs.PointInfo.Clone();
                }
            }
        }

        /// <summary>
        /// Rebuilds a curve from its flat CombineCurve2 form. For Fit, CurveExpress is constructed
        /// from the sampled CurveInfo points; for Through, it is built from the same points with
        /// the ThroughPoint fit type, and only when CurveInfo is set. PointInfo is cloned in both
        /// cases.
        /// </summary>
        public CombineCurve(CombineCurve2 rhs)
        {
            this.CurveType = rhs.CurveType;
            base.CurvePara = rhs.CurvePara;
            if (this.CurveType == eCurveDrawType.Fit)
            {
                this.FitCurvePara = new CurveExpress(rhs.CurveInfo);
                if (rhs.PointInfo != null)
                {
                    base.PointInfo = rhs.PointInfo.Clone();
                }
            }
            else
            {
                if (rhs.CurveInfo != null)
                {
                    this.FitCurvePara = new CurveExpress(rhs.CurveInfo, eCurveFitType.ThroughPoint);
                }
                base.DispTension = rhs.DispTension;
                base.IsClosed = rhs.IsClosed;
                if (rhs.PointInfo != null)
                {
                    base.PointInfo = rhs.PointInfo.Clone();
                }
            }
        }

        /// <summary>
        /// A change from 50 Hz to 60 Hz is a speed ratio of 60/50 = 1.2.
        /// </summary>
        public CombineCurve From50to60HZ()
        {
            return this.SimuBySpeed(1.2);
        }

        /// <summary>
        /// Scales for a speed ratio: each X is multiplied by the ratio and each Y by its square, so
        /// with ratio 1.2 the point (10, 50) becomes (12, 72). Fit parameters are scaled by
        /// CurveExpress.SimuBySpeed with the QH curve kind, and the result is a copy holding a new
        /// point list.
        /// </summary>
        public CombineCurve SimuBySpeed(double speed_ratio)
        {
            CombineCurve curve = new CombineCurve(this);
            curve.CurvePara = base.CurvePara;
            curve.CurveType = this.CurveType;
            curve.DispTension = base.DispTension;
            if (this.FitCurvePara != null)
            {
                curve.FitCurvePara = this.FitCurvePara.SimuBySpeed(eFeatCurveType.QH, speed_ratio);
            }
            curve.IsClosed = base.IsClosed;
            if (base.PointInfo != null)
            {
                List<FeatPoint> list = new List<FeatPoint>();
                for (int i = 0; i < base.PointInfo.Count; i++)
                {
                    double x = base.PointInfo[i].X;
                    double y = base.PointInfo[i].Y;
                    list.Add(new FeatPoint { X = x * speed_ratio, Y = y * speed_ratio * speed_ratio });
                }
                curve.PointInfo = new FeatPointList(list);
            }
            return curve;
        }

        public eCurveDrawType CurveType
        {
            get
            {
                return this._curveType;
            }
            set
            {
                this._curveType = value;
            }
        }

        public CurveExpress FitCurvePara
        {
            get
            {
                return this._fitCurvePara;
            }
            set
            {
                this._fitCurvePara = value;
            }
        }

        #region ICloneable 成员

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public CombineCurve Clone()
        {
            return new CombineCurve(this);
        }

        /// <summary>
        /// Samples the given parameters at pointNumber points and loads them into the existing
        /// point list. For a fit curve it then refits the stored parameters to those points, using
        /// the given parameters' fit type; the passed CurveExpress itself is not kept. _pointInfo,
        /// and for Fit also _fitCurvePara, must already be set.
        /// </summary>
        public void ResetCurve(CurveExpress CurveExpress, int pointNumber)
        {
            FeatPointList fitPoints = FitCurveHelper.GetFitPoints(CurveExpress, pointNumber);
            this._pointInfo.ResetCurve(fitPoints);
            if (this._curveType == eCurveDrawType.Fit)
            {
                this._fitCurvePara.ResetCurve(fitPoints, CurveExpress.CurveFitType, false);
            }
        }

        /// <summary>
        /// Loads the points into the existing point list and, for a fit curve, refits the stored
        /// parameters to them with fit type 3. Both fields must already be set.
        /// </summary>
        public void ResetCurve(List<FeatPoint> points)
        {
            this._pointInfo.ResetCurve(points);
            if (this._curveType == eCurveDrawType.Fit)
            {
                this._fitCurvePara.ResetCurve(points, 3, false);
            }
        }

        /// <summary>
        /// Refits the stored parameters to the current points; through curves are left unchanged.
        /// </summary>
        public void ResetCurve()
        {
            if (this._curveType == eCurveDrawType.Fit)
            {
                this._fitCurvePara.ResetCurve(this._pointInfo, 3, false);
            }
        }

        /// <summary>
        /// A fit curve is sampled afresh at PointNum points on each call, so the count can differ
        /// from PointInfo. A through curve returns a clone of its points and ignores PointNum. A
        /// curve flagged null gives null.
        /// </summary>
        public FeatPointList ToPoints(int PointNum)
        {
            if (this.isNull)
            {
                return null;
            }
            if (this._curveType == eCurveDrawType.Fit)
            {
                return FitCurveHelper.GetFitPoints(this._fitCurvePara, PointNum);
            }
            return this._pointInfo.Clone();
        }

        /// <summary>
        /// Replaces PointInfo of a fit curve with a new sample at PointNum points; null-flagged and
        /// through curves are untouched.
        /// </summary>
        public void ReClacPoint(int PointNum)
        {
            if (!this.isNull && (this._curveType == eCurveDrawType.Fit))
            {
                this._pointInfo = FitCurveHelper.GetFitPoints(this._fitCurvePara, PointNum);
            }
        }

        public string ToDsString()
        {
            return ToDsString(this);
        }

        /// <summary>
        /// Writes "type,CurvePara,tail", where the tail comes from CurveExpress for Fit or from
        /// ThroughCurve for Through, matching what the string constructor reads. Null and
        /// null-flagged curves give null.
        /// </summary>
        public static string ToDsString(CombineCurve curve)
        {
            if (curve == null)
            {
                return null;
            }
            if (curve.IsNull)
            {
                return null;
            }
            if (curve.CurveType == eCurveDrawType.Fit)
            {
                return string.Format("{0},{1},{2}", (int)curve.CurveType, curve.CurvePara, curve.FitCurvePara.ToDsString());
            }
            // The cast picks ThroughCurve.ToDsString, whose tail has no CurvePara field.
            // ThroughParaCurve's version would add one, and the string constructor would then read
            // that parameter as the point count.
            return string.Format("{0},{1},{2}", (int)curve.CurveType, curve.CurvePara, ((ThroughCurve)curve).ToDsString());
        }

        #endregion

        public override string ToString()
        {
            return base.CurvePara.ToString();
        }

        /// <summary>
        /// Normalizes a curve for the QH characteristic. A fit curve's points are replaced by a
        /// 6-point sample, and a through curve is reversed when its first X exceeds its last X, so
        /// X rises. Null curves and empty or missing point lists are left alone.
        /// </summary>
        public static void Standard4FeatCurveQH(ref CombineCurve curve)
        {
            if (curve != null)
            {
                if ((curve.PointInfo != null) && (curve.PointInfo.Count != 0))
                {
                    if (curve.CurveType == eCurveDrawType.Fit)
                    {
                        curve.PointInfo = curve.ToPoints(6);
                    }
                    else if (curve.PointInfo.First().X > curve.PointInfo.Last().X)
                    {
                        curve.PointInfo.Reverse();
                    }
                }
            }
        }

        /// <summary>
        /// Normalizes point order for an E curve. Fit curves are resampled at 6 points and closed
        /// through curves are left as they are. An open curve that
        /// EqualParaCurveEListHelper.IsShapeC accepts is put in rising X order; any other open
        /// curve is put in falling Y order, so first Y 3 and last Y 7 leads to a reverse.
        /// </summary>
        public static void Standard4EqualCurveE(ref CombineCurve curve)
        {
            if (curve != null)
            {
                if ((curve.PointInfo != null) && (curve.PointInfo.Count != 0))
                {
                    if (curve.CurveType == eCurveDrawType.Fit)
                    {
                        curve.PointInfo = curve.ToPoints(6);
                    }
                    else
                    {
                        if (curve.IsClosed)
                        {
                            return;
                        }
                        FeatPointList pointInfo = curve.PointInfo;
                        if (EqualParaCurveEListHelper.IsShapeC(pointInfo))
                        {
                            if (pointInfo.First().X > pointInfo.Last().X)
                            {
                                pointInfo.Reverse();
                            }
                        }
                        else if (pointInfo.First().Y < pointInfo.Last().Y)
                        {
                            pointInfo.Reverse();
                        }
                        curve.PointInfo = pointInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the same instance when the unit is already M3H or there are no points. Otherwise
        /// it returns a clone with converted parameters and each X passed through
        /// UnitQHelper.toM3H, with Y unchanged.
        /// </summary>
        public static CombineCurve toM3H(UnitQ unit, CombineCurve curvePara)
        {
            if (unit == UnitQ.M3H)
            {
                return curvePara;
            }
            if (curvePara == null)
            {
                return null;
            }
            if (curvePara.PointInfo == null)
            {
                return curvePara;
            }
            CombineCurve curve = curvePara.Clone();
            if (curvePara.FitCurvePara != null)
            {
                curve.FitCurvePara = curvePara.FitCurvePara.TransUnitQ(unit, UnitQ.M3H);
            }
            curve.PointInfo = new FeatPointList();
            for (int i = 0; i < curvePara.PointInfo.Count; i++)
            {
                FeatPoint point = curvePara.PointInfo[i];
                curve.PointInfo.Add(new FeatPoint(UnitQHelper.toM3H(unit, point.X), point.Y));
            }
            return curve;
        }

        /// <summary>
        /// Same steps as toM3H, with LS as the target unit and UnitQHelper.toLS for each X.
        /// </summary>
        public static CombineCurve toLS(UnitQ unit, CombineCurve curvePara)
        {
            if (unit == UnitQ.LS)
            {
                return curvePara;
            }
            if (curvePara == null)
            {
                return null;
            }
            if (curvePara.PointInfo == null)
            {
                return curvePara;
            }
            CombineCurve curve = curvePara.Clone();
            if (curvePara.FitCurvePara != null)
            {
                curve.FitCurvePara = curvePara.FitCurvePara.TransUnitQ(unit, UnitQ.LS);
            }
            curve.PointInfo = new FeatPointList();
            for (int i = 0; i < curvePara.PointInfo.Count; i++)
            {
                FeatPoint point = curvePara.PointInfo[i];
                curve.PointInfo.Add(new FeatPoint(UnitQHelper.toLS(unit, point.X), point.Y));
            }
            return curve;
        }

        /// <summary>
        /// Orders curves by CurvePara, treating values closer than 0.001 as a tie that the mean Y
        /// then settles, with means within 0.01 counted equal. For example, CurvePara 30 and
        /// 30.0005 with mean Y 40 and 42 give -1. In a tie, a null PointInfo throws, and an empty
        /// one makes Average throw InvalidOperationException.
        /// </summary>
        public class Comparer : IComparer<CombineCurve>
        {
            private double ignoreDis = 0.001;

            public Comparer()
            {
            }

            int IComparer<CombineCurve>.Compare(CombineCurve obj1, CombineCurve obj2)
            {
                if (Math.Abs(obj1.CurvePara - obj2.CurvePara) < this.ignoreDis)
                {
                    double avgY1 = obj1.PointInfo.Select(x => x.Y).Average();
                    double avgY2 = obj2.PointInfo.Select(x => x.Y).Average();
                    if (Math.Abs(avgY1 - avgY2) < 0.01)
                    {
                        return 0;
                    }
                    if (avgY1 > avgY2)
                    {
                        return 1;
                    }
                    return -1;
                }
                if (obj1.CurvePara > obj2.CurvePara)
                {
                    return 1;
                }
                // Outside the tolerance the result is never 0, so curves with different CurvePara
                // are not reported equal.
                return -1;
            }
        }

        /// <summary>
        /// Treats curves as equal when their CurvePara values differ by less than ignoreDis, which
        /// is 0.001 unless given.
        /// </summary>
        public class EqualComparer : IEqualityComparer<CombineCurve>
        {
            private double ignoreDis = 0.001;

            public EqualComparer()
            {
                this.ignoreDis = 0.001;
            }

            public EqualComparer(double dis)
            {
                this.ignoreDis = dis;
            }

            public bool Equals(CombineCurve lhs, CombineCurve rhs)
            {
                if (Math.Abs(lhs.CurvePara - rhs.CurvePara) < this.ignoreDis)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// A constant hash puts every curve in one bucket, so hash-based collections call
            /// Equals for each pair and the tolerance test decides matches.
            /// </summary>
            public int GetHashCode(CombineCurve obj)
            {
                return 0;
            }
        }
    }
}
