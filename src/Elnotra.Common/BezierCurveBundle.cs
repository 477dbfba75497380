/*
 * Wraps a chain of Bezier curves built from feature points, open or closed, and answers Y-for-X
 * lookups and crossings with a curve expression. Both constructors keep the source points, since Y
 * lookups fall back to them when no curve reaches the requested X.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Elnotra.Model;

namespace Elnotra.Common
{
    public class BezierCurveBundle : List<BezierCurve>, IGetFitPointYFunc
    {
        private List<BezierCurve> _bCurveList;

        private FeatPointList _points;

        public BezierCurveBundle(FeatPointList points, bool isOpen)
        {
            _points = points;
            // Curves are built once, from an array copy of the points; every later query reuses
            // this list.
            _bCurveList = isOpen ? BezierCurveHelper.CreateOpenCurves(points.ToArray()) : BezierCurveHelper.CreateCloseCurves(points.ToArray());
        }

        public BezierCurveBundle(List<FeatPoint> points, bool isOpen)
        {
            _points = new FeatPointList(points);
            _bCurveList = isOpen ? BezierCurveHelper.CreateOpenCurves(points.ToArray()) : BezierCurveHelper.CreateCloseCurves(points.ToArray());
        }

        public double GetFitPointY(double x)
        {
            var list = BezierCurveHelper.GetSectPointsByX(_bCurveList, x);
            if (list != null && list.Count > 0)
            {
                // When several segments cross x, the last intersection found supplies the Y.
                return list.Last().Y;
            }

            // No curve covers x, so Y comes from extending the raw points; a null result gives 0.
            var expList = FitCurveHelper.GetInterPointY_Extend(_points, x);
            if (expList == null)
            {
                return 0;
            }

            return expList.First().Y;
        }

        public FeatPointList GetCrossPoint(CurveExpress curve)
        {
            return BezierCurveHelper.GetCrossPoint(_bCurveList, curve);
        }

        public FeatPointList GetSectPoint(CurveExpress curve)
        {
            // Runs the same crossing search as GetCrossPoint.
            return BezierCurveHelper.GetCrossPoint(_bCurveList, curve);
        }
    }
}
