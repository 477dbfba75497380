/*
 * Converts between curve expressions, their stored comma-separated string form, fitted point
 * lists, and a function text or image. Each method checks its input and returns null on null,
 * short or unusable input. Otherwise it hands the work to CurveExpress or FitCurveHelper, and the
 * point-based methods first build a CurveExpress and then read from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnotra.Model;
namespace Elnotra.Common
{
    /// <summary>
    /// 曲线表达和函数及表达之间的转换
    /// </summary>
    public class CurveExpressConver
    {        
        /// <summary>
        /// Requires at least seven comma-separated fields before parsing; for example "1,2,3"
        /// splits into three fields and yields null.
        /// </summary>
        public static CurveExpress ToParameter(string strExpress)
        {
            if (string.IsNullOrEmpty(strExpress)) return null;
            var paras = strExpress.Split(',');
            if (paras.Count() < 7) return null;
            return new CurveExpress(strExpress);
        }

        public static string ToDsString(CurveExpress express)
        {
            if (express == null) return null;
            return express.ToDsString();
        }
        /// <summary>
        /// Builds a cubic expression first. The inner ToParameter needs four points, so a list of
        /// exactly three passes this check but still yields null.
        /// </summary>
        public static string ToDsString(List<FeatPoint> points)
        {
            if (points == null || points.Count < 3) return null;
            var ex = ToParameter(points, 3);
            return ToDsString(ex);
        }

        /// <summary>
        /// Uses a curve power of 3 and returns null when the built expression reports IsNull.
        /// </summary>
        public static CurveExpress ToParameter(List<FeatPoint> points)
        {
            if (points == null || points.Count < 4) return null;
            var ex = new CurveExpress(points, 3);
            if (ex.IsNull) return null;
            return ex;
        }
        public static CurveExpress ToParameter(List<FeatPoint> points, int curvePower)
        {
            if (points == null || points.Count < 4) return null;
            var ex = new CurveExpress(points, curvePower);
            if (ex.IsNull) return null;
            return ex;
        }


        /// <summary>
        /// Builds the expression by fit type instead of power, with the same four-point minimum and
        /// IsNull check.
        /// </summary>
        public static CurveExpress ToParameter(List<FeatPoint> points, eCurveFitType fitType)
        {
            if (points == null || points.Count < 4) return null;
            var ex = new CurveExpress(points, fitType);
            if (ex.IsNull) return null;
            return ex;
        }
        public static List<FeatPoint> ToPoints(CurveExpress express, int point_number)
        {
            if (express == null || express.IsNull) return null;
            // Dispatches on the runtime type so that a start-line expression reaches the overload
            // that handles its start line.
            if (express is CurveExpressStartLine)
            {
                return FitCurveHelper.GetFitPoints(express as CurveExpressStartLine, point_number);
            }
            else
            {
                return FitCurveHelper.GetFitPoints(express, point_number);
            }
        }
        public static string ToCurveFunction(CurveExpress express, string xName = "Q")
        {
            if (express == null || express.IsNull) return null;
            return express.GetCurveFunction(xName);
        }

        public static System.Drawing.Image ToCurveFuncImage(CurveExpress express, string xName = "Q")
        {
            if (express == null || express.IsNull) return null;
            return express.GetCurveFunctionImg(xName);
        }

        /// <summary>
        /// As with ToDsString, three points pass this check, but the cubic build needs four, so
        /// null comes back.
        /// </summary>
        public static string ToCurveFunction(List<FeatPoint> points, string xName = "Q")
        {
            if (points == null || points.Count < 3) return null;
            var ex = ToParameter(points, 3);
            if (ex == null) return null;
            return ex.GetCurveFunction(xName);
        }

        public static System.Drawing.Image ToCurveFuncImage(List<FeatPoint> points, string xName = "Q")
        {
            if (points == null || points.Count < 3) return null;
            var ex = ToParameter(points, 3);
            if (ex == null) return null;
            return ex.GetCurveFunctionImg(xName);
        }

    }
}
