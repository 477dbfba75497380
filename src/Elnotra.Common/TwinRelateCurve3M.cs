/*
 * Fits a cubic to points with MathNet's least-squares polynomial fit, or rebuilds one from a
 * CurveExpress's Index0–Index3. It evaluates the cubic, samples it into evenly spaced points, and
 * finds its highest sampled point. The CurveExpressStartLine overloads can put a flat lead-in
 * segment at StartLineY1 before the cubic begins. GetMaxPoint works by sampling rather than by
 * solving for a derivative root, so its accuracy depends on the sample count.
 */
using Elnotra.Model;
using MathNet.Numerics.Interpolation;

using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace Elnotra.Common
{
    public class TwinRelateCurve3M:IGetFitPointYFunc
    {
        /// <summary>
        /// result y = Res[3]*x^3+Res[2]*x^2+Res[1]*x+Res[0]
        /// </summary>
        double[] res;
        /// <summary>
        /// get Y for any X
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double GetFitPointY(double x)
        {
            // An unset fit (the list constructor given fewer than four points) evaluates to 0
            // everywhere instead of throwing.
            if (res == null || res.Count() <= 2)
            {
                return 0;
            }
            return res[3] * x * x * x + res[2] * x * x + res[1] * x + res[0];
        }


        public static FeatPointList GetFitPoints(CurveExpress express, int pointNumber)
        {
            return GetFitPoints(express, express.RangeMin, express.RangeMax, pointNumber);
        }

        /// <summary>
        /// Resolves to the CurveExpressStartLine overload below, so the start-line lead-in is
        /// applied over RangeMin..RangeMax.
        /// </summary>
        public static FeatPointList GetFitPoints(CurveExpressStartLine express, int pointNumber)
        {
            return GetFitPoints(express, express.RangeMin, express.RangeMax, pointNumber);
        }

        /// <summary>
        /// build Function from pointsInfoList
        /// </summary>
        /// <param name="pointsInfoList">source points</param>
        public TwinRelateCurve3M(List<FeatPoint>pointsInfoList)
        {
            // A cubic has four coefficients, so four points are required. Below that res stays
            // null.
            if(pointsInfoList==null ||pointsInfoList.Count<4)
            {
                return;
            }
            double[] xInfo = pointsInfoList.Select(x => x.X).ToArray();
            double[] yInfo = pointsInfoList.Select(x => x.Y).ToArray();
            res = MathNet.Numerics.Fit.Polynomial(xInfo, yInfo, 3);
        }

        /// <summary>
        /// build Function from express
        /// </summary>
        /// <param name="express">curve express</param>
        public TwinRelateCurve3M(CurveExpress express)
        {
            res = new double[4];
            res[0]= express.Index0;
            res[1] = express.Index1;
            res[2] = express.Index2;
            res[3] = express.Index3;
        }

        public static FeatPointList GetFitPoints(CurveExpress express, double xMin, double xMax, int pointNumber)
        {
            if (express == null)
            {
                return null;
            }
            TwinRelateCurve3M fitTrait = new TwinRelateCurve3M(express);

            // Same point-count clamping as in the quadratic curve: below 2 becomes 12, above 10000
            // becomes 10000.
            if (pointNumber < 2)
            {
                pointNumber = 12;
            }
            if (pointNumber > 10000)
            {
                pointNumber = 10000;
            }
            // 通过散点构造差值函数 x,y;

            // 由差值函数在最小的起点和终点之间按照等间距方式到插值函数上面去取点；
            double dStep = (xMax - xMin) / (pointNumber - 1);
            // A reversed or near-zero range returns null instead of producing a list of points.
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


        public static FeatPointList GetFitPoints(CurveExpressStartLine express, double xMin, double xMax, int pointNumber)
        {
            if (express == null)
            {
                return null;
            }
            if (pointNumber < 2)
            {
                pointNumber = 12;
            }
            if (pointNumber > 10000)
            {
                pointNumber = 10000;
            }
            // 通过散点构造差值函数 x,y;

            // 由差值函数在最小的起点和终点之间按照等间距方式到插值函数上面去取点；
            FeatPointList points = new FeatPointList();
            // The lead-in is used only when the start line is set, runs forward, and begins to the
            // right of xMin. StartLineX1 is used only in this test. The flat segment always starts
            // at xMin.
            if (express.IsHaveStartLine() && express.StartLineX2 > express.StartLineX1 && xMin < express.StartLineX2)
            {
                // Four flat points at StartLineY1 are placed at xMin and at the quarter, half and
                // three-quarter points toward StartLineX2. Example: xMin 0 and StartLineX2 8 give
                // X values 0, 2, 4 and 6.
                double initXMax = (xMin + express.StartLineX2) * 0.5;
                points.Add(new FeatPoint(xMin, express.StartLineY1));
                points.Add(new FeatPoint((xMin + initXMax) * 0.5, express.StartLineY1));
                points.Add(new FeatPoint(initXMax, express.StartLineY1));
                points.Add(new FeatPoint((initXMax + express.StartLineX2) * 0.5, express.StartLineY1));
                double xMinNew = express.StartLineX2;
                TwinRelateCurve3M fitTrait1 = new TwinRelateCurve3M(express);
                // The cubic part starts exactly at StartLineX2 and still uses pointNumber samples,
                // so this branch returns pointNumber+4 points.
                double dStep0 = (xMax - xMinNew) / (pointNumber - 1);
                if (dStep0 < 0.0001)
                {
                    return null;
                }

                for (int k = 0; k < pointNumber; k++)
                {
                    double dXnew = dStep0 * k + xMinNew;
                    double dYnew = fitTrait1.GetFitPointY(dXnew);
                    points.Add(new FeatPoint(dXnew, dYnew));
                }
                return points;
            }
            TwinRelateCurve3M fitTrait = new TwinRelateCurve3M(express);
            double dStep = (xMax - xMin) / (pointNumber - 1);
            if (dStep < 0.0001)
            {
                return null;
            }

            for (int k = 0; k < pointNumber; k++)
            {
                double dXnew = dStep * k + xMin;
                double dYnew = fitTrait.GetFitPointY(dXnew);
                points.Add(new FeatPoint(dXnew, dYnew));
            }
            return points;
        }

        /// <summary>
        /// 获取T曲线的峰值点；
        /// </summary>
        /// <param name="pointNumber">计算峰值点时平均分割计算X轴计算点的数目；</param>
        /// <returns>当前曲线的峰值点；</returns>
        public static FeatPoint GetMaxPoint(List<FeatPoint> pointsInfoList, int pointNumber = 200)
        {
            // Fits a cubic to the points and returns the largest value among pointNumber evenly
            // spaced samples between the smallest and largest input X. The result starts at
            // double.MinValue, so the first finite sample always replaces it. Example: X from 0 to
            // 199 with 200 samples gives a step of 1.
            if (pointsInfoList == null || pointsInfoList.Count < 4)
            {
                return null;
            }
            if (pointNumber < 2)
            {
                pointNumber = 12;
            }
            if (pointNumber > 10000)
            {
                pointNumber = 10000;
            }
            TwinRelateCurve3M fitTrait = new TwinRelateCurve3M(pointsInfoList);
            if (fitTrait == null)
            {
                return null;
            }

            // 通过散点构造差值函数 x,y;
            double[] xInfo = pointsInfoList.Select(p => p.X).ToArray();
            double[] yInfo = pointsInfoList.Select(p => p.Y).ToArray();

            double dMinValue = xInfo.Min();
            // Despite its name, this holds the sampling step, not a maximum.
            double dMaxValue = (xInfo.Max() - dMinValue) / (pointNumber - 1);
            FeatPoint maxPoint = new FeatPoint(0, double.MinValue);
            for (int k = 0; k < pointNumber; k++)
            {
                double dStepX = dMinValue + dMaxValue * k;
                double dStepY = fitTrait.GetFitPointY(dStepX);
                if (maxPoint.Y < dStepY)
                    {
                        maxPoint.X = dStepX;
                        maxPoint.Y = dStepY;
                    }
                }
            return maxPoint;
        }

        public static FeatPoint GetMaxPoint(CurveExpress express, int pointNumber = 200)
        {
            if (express == null)
            {
                return null;
            }
            if (pointNumber < 2)
            {
                pointNumber = 12;
            }
            if (pointNumber > 10000)
            {
                pointNumber = 10000;
            }
            TwinRelateCurve3M fitTrait = new TwinRelateCurve3M(express);
            if (fitTrait == null)
            {
                return null;
            }
            // The express range is sampled first. Its first and last X values (RangeMin, and
            // RangeMax up to rounding) set the search range, and a null result for a too-narrow
            // range returns null here.
            FeatPointList pointsInfoList = GetFitPoints(express, pointNumber);
            if (pointsInfoList == null)
            {
                return null;
            }
            // 通过散点构造差值函数 x,y;
            double[] xInfo = pointsInfoList.Select(p => p.X).ToArray();
            double[] yInfo = pointsInfoList.Select(p => p.Y).ToArray();
            double dMinValue = xInfo.Min();
            double dMaxValue = (xInfo.Max() - dMinValue) / (pointNumber - 1);
            FeatPoint maxPoint = new FeatPoint(0, double.MinValue);
            for (int k = 0; k < pointNumber; k++)
            {
                double dStepX = dMinValue + dMaxValue * k;
                // The sample X values match those from GetFitPoints, so the result is the highest
                // of those fitted points.
                double dStepY = fitTrait.GetFitPointY(dStepX);
                if (maxPoint.Y < dStepY)
                {
                    maxPoint.X = dStepX;
                    maxPoint.Y = dStepY;
                }
            }
            return maxPoint;
        }
    }





}
