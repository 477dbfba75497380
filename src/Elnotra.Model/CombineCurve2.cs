/*
 * Flat form of a CombineCurve with public fields behind its properties. The CombineCurve
 * constructor here fills it, and CombineCurve(CombineCurve2) turns it back into a curve. For a fit
 * curve both lists are samples, 12 points in CurveInfo and 8 in PointInfo; for a through curve
 * both hold the through points, and tension and closed flag come along.
 */
namespace Elnotra.Model
{
    public class CombineCurve2
    {
        public FeatPointList _fitpointInfo;
        public FeatPointList _throughtpointInfo;
        public bool _isClosed;
        private eCurveDrawType _curveType = eCurveDrawType.Fit;
        public double _curvePara = -1.0;
        private float _dispTension = 0.5f;

        public CombineCurve2()
        {
        }

        /// <summary>
        /// CurveType and CurvePara are copied for both forms. For a through curve CurveInfo is a
        /// clone while PointInfo is the source curve's own list, so edits to PointInfo reach the
        /// source.
        /// </summary>
        public CombineCurve2(CombineCurve curve)
        {
            this.CurveType = curve.CurveType;
            this.CurvePara = curve.CurvePara;
            if (this.CurveType == eCurveDrawType.Fit)
            {
                // A fit curve flagged null yields null lists here, since ToPoints returns null for
                // it.
                this.CurveInfo = curve.ToPoints(12);
                this.PointInfo = curve.ToPoints(8);
            }
            else
            {
                this.CurveInfo = curve.PointInfo.Clone();
                this.PointInfo = curve.PointInfo;
                this.DispTension = curve.DispTension;
                this.IsClosed = curve.IsClosed;
            }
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

        public FeatPointList CurveInfo
        {
            get
            {
                return this._fitpointInfo;
            }
            set
            {
                this._fitpointInfo = value;
            }
        }

        public FeatPointList PointInfo
        {
            get
            {
                return this._throughtpointInfo;
            }
            set
            {
                this._throughtpointInfo = value;
            }
        }

        public double CurvePara
        {
            get
            {
                return this._curvePara;
            }
            set
            {
                this._curvePara = value;
            }
        }

        public float DispTension
        {
            get
            {
                return this._dispTension;
            }
            set
            {
                this._dispTension = value;
            }
        }

        public bool IsClosed
        {
            get
            {
                return this._isClosed;
            }
            set
            {
                this._isClosed = value;
            }
        }

        public override string ToString()
        {
            return this.CurvePara.ToString();
        }
    }
}
