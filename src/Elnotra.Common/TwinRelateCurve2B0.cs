/*
 * Fits the even quadratic y = S·x² + H0 (no linear term) to points by least squares, and evaluates
 * or samples it. The fit can be stored in a CurveExpress, with H0 in Index0 and S in Index2, and
 * rebuilt from one through the express constructor. GetFitPoints turns a stored express back into
 * evenly spaced points over a given X range.
 */
using Elnotra.Model;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Elnotra.Common
{
    public class TwinRelateCurve2B0_elnotra:IGetFitPointYFunc
    {
        private double m_fS;
        private double m_fH0;

        public TwinRelateCurve2B0_elnotra()
        {
        }
        public TwinRelateCurve2B0_elnotra(List<FeatPoint> pointsInfoList)
        {
            InitFunction(pointsInfoList);
        }
        public TwinRelateCurve2B0_elnotra(CurveExpress express)
        {
            m_fH0 = express.Index0;
            m_fS = express.Index2;
        }
        /// <summary>
        /// Solves the two normal equations of the least-squares fit in closed form. Example:
        /// (0,1),(1,3),(2,9) give n=3, Σx²=5, Σx⁴=17, Σy=13, Σyx²=39 and a denominator of
        /// 25−51=−26. Then S=(65−117)/−26=2 and H0=(195−221)/−26=1, which is y=2x²+1. Returns false
        /// and leaves both coefficients at 0 for null input or fewer than two points.
        /// </summary>
        internal bool InitFunction(List<FeatPoint> pointsInfoList)
        {
            if (pointsInfoList == null)
            {
                return false;
            }
            int count = pointsInfoList.Count();
            if (count < 2)
            {
                return false;
            }

            double dSumY = 0, dSumYX2 = 0, dSumX2 = 0, dSumX4 = 0;
            for (int k = 0; k < count; k++)
            {
                dSumY += pointsInfoList[k].Y;
                dSumYX2 += pointsInfoList[k].Y * pointsInfoList[k].X * pointsInfoList[k].X;
                dSumX2 += pointsInfoList[k].X * pointsInfoList[k].X;
                dSumX4 += Math.Pow(pointsInfoList[k].X, 4);
            }

            m_fS = (dSumY * dSumX2 - count * dSumYX2) / (dSumX2 * dSumX2 - count * dSumX4);
            m_fH0 = (dSumX2 * dSumYX2 - dSumX4 * dSumY) / (dSumX2 * dSumX2 - count * dSumX4);
            return true;
        }
        /// <summary>
        /// get Y for any X
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double GetFitPointY(double x)
        {
            return m_fS * x * x + m_fH0;
        }

        /// <summary>
        /// S=(sum(y)*sum(x^2)-n*sum(y*x^2))/(sum(x^2)*sum(x^2)-n*sum(x^4))
        /// a0=(sum(x^2)*sum(y*x^2)-sum(x^4)*sum(y))/(sum(x^2)*sum(x^2)-n*sum(x^4))
        /// y=s*x^2+a0
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        internal static CurveExpress BuildCurveExpress(List<FeatPoint> points, bool isSavePointInfo)
        {
            // Needs at least three points, although InitFunction itself accepts two.
            if (points == null || points.Count() < 3)
            {
                return null;
            }
            CurveExpress express = new CurveExpress();
            if (isSavePointInfo)
            {
                // The source points are kept on the express only when asked, so they can be
                // recovered alongside the coefficients.
                express.DefinePoints = new FeatPointList(points);
            }
            double[] xInfo = points.Select(x => x.X).ToArray();
            double[] yInfo = points.Select(x => x.Y).ToArray();
            double dxMin = xInfo.Min();
            double dxMax = xInfo.Max();
            TwinRelateCurve2B0_elnotra fitTrait = new TwinRelateCurve2B0_elnotra(points);
            express.CurvePow = 2;
            express.CurveFitType = eCurveFitType.ConicCurveB0;
            // The valid X range is the span of the input X values, and GetFitPoints(express, n)
            // samples over it.
            express.RangeMin = xInfo.Min();
            express.RangeMax = xInfo.Max();
            express.Index0 = fitTrait.m_fH0;
            // The slots for the linear and cubic terms are zeroed, since this curve type has only
            // the x² and constant terms.
            express.Index1 = 0;
            express.Index2 = fitTrait.m_fS;
            express.Index3 = 0;
            return express;
        }

        /// <summary>
        /// 由给定的点构造拟合的曲线一系列的点；
        /// </summary>
        /// <param name="express">曲线表达式；</param>
        /// <param name="pointNumber">需要生成的结果点的数目；</param>
        /// <returns>构造的点；</returns>
        internal static FeatPointList GetFitPoints(CurveExpress express, int pointNumber)
        {
            return GetFitPoints(express, express.RangeMin, express.RangeMax, pointNumber);
        }

        /// <summary>
        /// 由给定的点构造拟合的曲线一系列的点；
        /// </summary>
        /// <param name="express">曲线表达式；</param>
        /// <param name="xMin">x方向起始点；</param>
        /// <param name="xMax">x方向终止点；</param>
        /// <param name="pointNumber">需要生成的结果点的数目；</param>
        /// <returns>构造的点；</returns>
        internal static FeatPointList GetFitPoints(CurveExpress express, double xMin, double xMax, int pointNumber)
        {
            if (express == null)
            {
                return null;
            }
            // Point counts below 2 fall back to 12 and counts above 10000 are capped, which keeps
            // the divisor pointNumber−1 at least 1.
            if (pointNumber < 2)
            {
                pointNumber = 12;
            }
            if (pointNumber > 10000)
            {
                pointNumber = 10000;
            }
            TwinRelateCurve2B0_elnotra fitTrait = new TwinRelateCurve2B0_elnotra(express);
            double dStep = (xMax - xMin) / (pointNumber - 1);
            // A reversed, empty or very narrow range returns null. Example: xMin 0, xMax 10 and 11
            // points give a step of 1 and X values 0,1,…,10.
            if (dStep < 0.0001)
            {
                return null;
            }
            FeatPointList points = new FeatPointList();

            for (int k = 0; k < pointNumber; k++)
            {
                double dXnew = dStep * k + xMin;
                double dYnew = fitTrait.GetFitPointY(dXnew);
                points.Add(new FeatPoint(dXnew, dYnew));
            }
            return points;
        }
    }


}
