/*
 * Picks a shared similarity-conversion calculator for a calculation type and blends two NPSH
 * curves by a ratio. The GetCalculater overloads narrow a parameter object or parameter string
 * down to a calculation type and return one cached calculator instance per type. GetSimuPointNPSH
 * samples both curves at the same X positions and interpolates between them.
 */
namespace Elnotra.Common
{
    using Elnotra.Model;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class SimularHelper
    {
        /// <summary>
        /// The standard cut and speed calculators are built when the class initializes. The other
        /// three are built on first request and then reused, so every caller gets the same instance
        /// for a given type.
        /// </summary>
        private static SimuSpeedStdCalcer theSimuSpeedStdCalcer = new SimuSpeedStdCalcer();
        private static SimuCutStdCalcer theSimuCutStdCalcer = new SimuCutStdCalcer();
        private static SimuCutSesCalcer theSimuCutSes1Calcer = null;
        private static SimuCutGxfDxCalcer theSimuCutGxf1Calcer = null;
        private static SimuCutGxfSxCalcer theSimuCutGxf2Calcer = null;

        /// <summary>
        /// A null parameter object yields null; otherwise the call is dispatched on its
        /// CalculateType.
        /// </summary>
        public static SimuBaseCalculater GetCalculater(MelvetiaSpectrumParas spectrumParas)
        {
            if (spectrumParas == null)
            {
                return null;
            }
            return GetCalculater(spectrumParas.CalculateType);
        }

        /// <summary>
        /// The string is parsed with ToParameter. An empty string or a parse that yields null
        /// returns null rather than throwing.
        /// </summary>
        public static SimuBaseCalculater GetCalculater(string spectrumParas)
        {
            if (string.IsNullOrEmpty(spectrumParas))
            {
                return null;
            }
            MelvetiaSpectrumParas para = MelvetiaSpectrumParas.ToParameter(spectrumParas);
            return ((para == null) ? null : GetCalculater(para.CalculateType));
        }

        /// <summary>
        /// Any integer other than the five listed method values throws. Unlike the wrapper
        /// overloads, an unknown type here does not return null.
        /// </summary>
        public static SimuBaseCalculater GetCalculater(int calculateType)
        {
            if (calculateType == (int)eSimuCalcMethod.StdCut1)
            {
                return theSimuCutStdCalcer;
            }
            if (calculateType == (int)eSimuCalcMethod.StdSpeed1)
            {
                return theSimuSpeedStdCalcer;
            }
            if (calculateType == (int)eSimuCalcMethod.SesCut1)
            {
                if (theSimuCutSes1Calcer == null)
                {
                    theSimuCutSes1Calcer = new SimuCutSesCalcer();
                }
                return theSimuCutSes1Calcer;
            }
            if (calculateType == (int)eSimuCalcMethod.GxfCutDx)
            {
                if (theSimuCutGxf1Calcer == null)
                {
                    theSimuCutGxf1Calcer = new SimuCutGxfDxCalcer();
                }
                return theSimuCutGxf1Calcer;
            }
            if (calculateType != (int)eSimuCalcMethod.GxfCutSx)
            {
                throw new Exception("相似换算类型无法识别! Error:21");
            }
            if (theSimuCutGxf2Calcer == null)
            {
                theSimuCutGxf2Calcer = new SimuCutGxfSxCalcer();
            }
            return theSimuCutGxf2Calcer;
        }

        /// <summary>
        /// Same mapping as the integer overload, keyed directly on the enum.
        /// </summary>
        public static SimuBaseCalculater GetCalculater(eSimuCalcMethod calculateType)
        {
            if (calculateType == eSimuCalcMethod.StdCut1)
            {
                return theSimuCutStdCalcer;
            }
            if (calculateType == eSimuCalcMethod.StdSpeed1)
            {
                return theSimuSpeedStdCalcer;
            }
            if (calculateType == eSimuCalcMethod.SesCut1)
            {
                if (theSimuCutSes1Calcer == null)
                {
                    theSimuCutSes1Calcer = new SimuCutSesCalcer();
                }
                return theSimuCutSes1Calcer;
            }
            if (calculateType == eSimuCalcMethod.GxfCutDx)
            {
                if (theSimuCutGxf1Calcer == null)
                {
                    theSimuCutGxf1Calcer = new SimuCutGxfDxCalcer();
                }
                return theSimuCutGxf1Calcer;
            }
            if (calculateType != eSimuCalcMethod.GxfCutSx)
            {
                throw new Exception("相似换算类型无法识别! Error:21");
            }
            if (theSimuCutGxf2Calcer == null)
            {
                theSimuCutGxf2Calcer = new SimuCutGxfSxCalcer();
            }
            return theSimuCutGxf2Calcer;
        }

        /// <summary>
        /// Each result point's Y is the min curve's Y plus (max minus min) times ratio at the same
        /// X, so ratio 0 follows the min curve and ratio 1 follows the max curve.
        /// </summary>
        public static List<FeatPoint> GetSimuPointNPSH(List<FeatPoint> PointsNPSHmax, List<FeatPoint> PointsNPSHmin, double ratio)
        {
            if (PointsNPSHmax == null)
            {
                return null;
            }
            // Without a usable min curve, including one with fewer than three points, the max
            // curve is returned unchanged.
            if (PointsNPSHmin == null)
            {
                return PointsNPSHmax;
            }
            if ((PointsNPSHmax.Count < 3) || (PointsNPSHmin.Count < 3))
            {
                return PointsNPSHmax;
            }
            List<FeatPoint> fitPts = new List<FeatPoint>();
            // Sampling starts at the larger of the two first X values and ends at the min curve's
            // last X, in five equal steps. For example, s=10 and endX=60 give step 10 and samples
            // at 10, 20, …, 60.
            double s = Math.Max(PointsNPSHmax.First().X, PointsNPSHmin.First().X);
            double endX = PointsNPSHmin.Last().X;
            double step = (endX - s) / 5.0;
            double x = s;
            // The 0.01 tolerance keeps the last sample from being dropped when repeated additions
            // of step land just above endX.
            while (x < (endX + 0.01))
            {
                double fitPointYMax = FitCurveHelper.GetFitPointY(PointsNPSHmax, x);
                double fitPointYMin = FitCurveHelper.GetFitPointY(PointsNPSHmin, x);
                fitPts.Add(new FeatPoint(x, fitPointYMin + ((fitPointYMax - fitPointYMin) * ratio)));
                x += step;
            }
            // A final point is built from both curves' last points with the same ratio, before the
            // whole set is refitted.
            fitPts.Add(LineHelper.GetInnerPoint(PointsNPSHmin.Last(), PointsNPSHmax.Last(), ratio));
            return FitCurveHelper.GetFitPoints(fitPts, 0);
        }
    }
}
