/*
 * Turns a set of rated values into head, efficiency, power and NPSH point lists by scaling
 * built-in percentage tables. The table pair is chosen by an index ns computed from the speed n,
 * ratedParas.Q and ratedParas.H, and values between two tables are linearly interpolated. Create
 * builds the raw lists: it first halves the flow for a double-suction pump and divides the head by
 * the stage count, then undoes both on the finished points. The public CalcPoints overloads call
 * Create, lift the head curve when it falls short of the rated head, and move the efficiency peak
 * onto the rated flow. The K0 overload then refits the head curve to a new zero-flow head, and the
 * CreateNPSH overloads build only the NPSH list from fixed multiples of the rated flow and of
 * NPSHr.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnotra.Model;

namespace Elnotra.Common
{
    /// <summary>
    /// 无量纲曲线特性
    /// </summary>
    public class DimensionlessCurvesHelper
    {
        /// <summary>
        /// Each table holds percentages of a rated value: Create multiplies an entry by the rated
        /// flow, head, efficiency or power and divides by 100. In every group index 10 is 100 in
        /// all four tables, so the point at q = 100 reproduces the rated values exactly. The number
        /// after the prefix is the ns at which Create uses that group unblended. Between two such
        /// numbers it mixes the neighbouring pair, so at ns = 35 only the 35 group counts.
        /// </summary>
        static double[] h35 = new double[] { 106.48, 107.45, 108.14, 108.45, 108.4, 108.12, 107.43, 106.22, 104.69, 102.55, 100, 96.31, 91.62, 85.72, 82.32 };
        /// <summary>
        /// The q grid runs 0, 10, …, 130, 135, which is 15 entries. Create builds each X as Q * q /
        /// 100, so with Q = 100 the X values are 0 to 135 and the rated flow sits at index 10.
        /// </summary>
        static double[] q35 = new double[] { 0, 10.00, 20.00, 30.00, 40.00, 50.00, 60.00, 70.00, 80.00, 90.00, 100.00, 110.00, 120.00, 130.00, 135.00 };
        static double[] p35 = new double[] { 29.35, 36.95, 44.29, 51.63, 59.05, 66.29, 73.53, 80.30, 87.16, 93.57, 100.00, 106.03, 111.56, 116.53, 118.91 };
        /// <summary>
        /// Every efficiency table starts with 0 at q = 0, so each generated efficiency curve starts
        /// at zero efficiency at zero flow.
        /// </summary>
        static double[] ef35 = new double[] { 0.0000, 32.0160, 51.9786, 66.5992, 77.5766, 85.9643, 92.2565, 96.3363, 98.7294, 99.7017, 100.0000, 99.2818, 97.2984, 93.5774, 91.1162 };

        static double[] npsh35y = new double[] { 8.13, 7.78, 7.75 };
        static double[] npsh35x = new double[] { 3.02, 5.56, 7.002 };

        /// <summary>
        /// This q grid has the same 15 entries as q35. Create reads X from the lower table of each
        /// band, so any of these identical grids gives the same flows.
        /// </summary>
        static double[] q50 = new double[] { 0, 10.00, 20.00, 30.00, 40.00, 50.00, 60.00, 70.00, 80.00, 90.00, 100.00, 110.00, 120.00, 130.00, 135.00 };
        static double[] h50 = new double[] { 107.74, 108.68, 109.21, 109.35, 109.31, 108.93, 108.16, 107.01, 105.37, 103.07, 100.00, 95.70, 90.43, 84.41, 81.03 };
        static double[] p50 = new double[] { 31.00, 38.73, 46.27, 53.73, 60.90, 68.04, 74.89, 81.73, 87.93, 93.91, 100.00, 105.78, 111.04, 115.82, 118.09 };
        static double[] ef50 = new double[] { 0.0000, 31.1710, 50.2947, 64.4423, 75.5681, 84.4261, 91.0346, 95.6539, 98.5048, 99.8446, 100.0000, 99.1393, 96.7859, 92.7320, 90.1212 };

        static double[] npsh50x = new double[] { 8.32, 13.9, 16.68 };
        static double[] npsh50y = new double[] { 8.50, 7.60, 5.60 };

        static double[] h70 = new double[] { 109.98, 110.47, 110.88, 111.04, 111.00, 110.40, 109.50, 107.98, 106.03, 103.38, 100.00, 95.35, 89.62, 83.27, 78.73 };
        static double[] q70 = new double[] { 0, 10.00, 20.00, 30.00, 40.00, 50.00, 60.00, 70.00, 80.00, 90.00, 100.00, 110.00, 120.00, 130.00, 135.00 };
        static double[] p70 = new double[] { 32.95, 40.60, 48.06, 55.35, 62.20, 68.96, 75.62, 82.10, 88.09, 93.94, 100.00, 105.34, 110.45, 115.04, 117.17 };
        static double[] ef70 = new double[] { 0.0000, 29.3813, 48.6052, 62.9238, 74.3451, 83.2073, 89.9250, 94.9372, 98.3296, 99.7797, 100.0000, 99.0413, 96.2992, 91.8033, 89.0156 };

        static double[] npsh70x = new double[] { 1.6, 3, 3.9 };
        static double[] npsh70y = new double[] { 6.6, 6.7, 6 };

        static double[] h85 = new double[] { 112.00, 112.51, 112.79, 112.75, 112.36, 111.62, 110.58, 108.95, 106.76, 103.82, 100.00, 95.02, 89.19, 82.22, 78.27 };
        static double[] q85 = new double[] { 0, 10.00, 20.00, 30.00, 40.00, 50.00, 60.00, 70.00, 80.00, 90.00, 100.00, 110.00, 120.00, 130.00, 135.00 };
        static double[] p85 = new double[] { 35.35, 42.54, 49.40, 56.33, 63.13, 69.85, 76.41, 82.59, 88.61, 94.38, 100.00, 105.15, 109.83, 114.25, 116.26 };
        static double[] ef85 = new double[] { 0.0000, 27.9416, 46.7210, 61.3700, 72.9100, 81.9000, 88.8200, 94.1319, 97.9261, 99.6572, 100.0000, 98.8662, 95.8912, 91.0496, 88.0017 };

        static double[] npsh85x = new double[] { 30.6, 47.2, 55.6 };
        static double[] npsh85y = new double[] { 6.6, 5.9, 5.2 };

        static double[] h100 = new double[] { 114.50, 114.41, 114.26, 114.02, 113.54, 112.77, 111.47, 109.67, 107.37, 103.87, 100.00, 94.55, 87.95, 80.00, 75.78 };
        static double[] q100 = new double[] { 0, 10.00, 20.00, 30.00, 40.00, 50.00, 60.00, 70.00, 80.00, 90.00, 100.00, 110.00, 120.00, 130.00, 135.00 };
        static double[] p100 = new double[] { 37.83, 44.66, 51.51, 58.26, 64.74, 71.18, 77.41, 83.40, 89.02, 94.71, 100.00, 104.96, 109.34, 113.25, 115.10 };
        static double[] ef100 = new double[] { 0.0000, 26.4816, 45.1972, 60.0000, 71.7881, 80.8615, 87.9351, 93.4970, 97.6170, 99.5495, 100.0000, 98.6925, 95.3254, 90.2162, 87.1612 };

        static double[] npsh100x = new double[] { 27.5, 45, 67.5 };
        static double[] npsh100y = new double[] { 8.5, 8, 7.5 };

        static double[] h130 = new double[] { 116.70, 116.49, 116.13, 115.64, 114.92, 113.79, 112.38, 110.51, 107.80, 104.20, 100.00, 93.98, 86.55, 78.18, 73.52 };
        static double[] q130 = new double[] { 0, 10.00, 20.00, 30.00, 40.00, 50.00, 60.00, 70.00, 80.00, 90.00, 100.00, 110.00, 120.00, 130.00, 135.00 };
        static double[] p130 = new double[] { 40.45, 47.29, 53.97, 60.50, 67.00, 73.14, 78.98, 84.54, 89.91, 94.75, 100.00, 104.52, 108.62, 111.91, 113.49 };
        static double[] ef130 = new double[] { 0.0000, 23.9926, 42.4301, 57.3886, 69.6333, 79.2200, 86.7537, 92.6697, 97.0876, 99.4481, 100.0000, 98.6268, 94.9244, 89.3389, 85.8424 };


        static double[] npsh130x = new double[] { 22.5, 40, 50 };
        static double[] npsh130y = new double[] { 8, 7.50, 7.02 };

        static double[] h150 = new double[] { 119.43, 118.96, 118.50, 117.82, 116.75, 115.37, 113.64, 111.30, 108.29, 104.61, 100.00, 93.73, 85.72, 76.43, 71.17 };
        static double[] q150 = new double[] { 0, 10.00, 20.00, 30.00, 40.00, 50.00, 60.00, 70.00, 80.00, 90.00, 100.00, 110.00, 120.00, 130.00, 135.00 };
        static double[] p150 = new double[] { 44.65, 51.28, 57.80, 63.98, 70.12, 76.04, 81.70, 86.72, 91.46, 95.94, 100.00, 103.66, 106.94, 109.48, 110.71 };
        static double[] ef150 = new double[] { 0.0000, 21.2608, 39.5384, 54.7678, 67.4627, 77.7696, 85.8892, 92.3006, 96.9549, 99.3641, 100.0000, 98.5555, 94.4991, 87.9610, 84.0969 };

        static double[] npsh150x = new double[] { 79.2, 73, 62.4 };
        static double[] npsh150y = new double[] { 6.37, 6.50, 6.79 };

        static double[] h180 = new double[] { 124.19, 123.69, 122.80, 121.60, 120.05, 118.14, 115.76, 113.02, 109.58, 105.30, 100.00, 92.81, 84.49, 74.32, 68.43 };
        static double[] q180 = new double[] { 0, 10.00, 20.00, 30.00, 40.00, 50.00, 60.00, 70.00, 80.00, 90.00, 100.00, 110.00, 120.00, 130.00, 135.00 };
        static double[] p180 = new double[] { 48.77, 54.89, 60.84, 66.52, 72.50, 78.17, 83.44, 88.16, 92.64, 96.74, 100.00, 102.56, 104.96, 106.90, 107.72 };
        static double[] ef180 = new double[] { 0.0000, 19.3777, 37.2247, 52.6365, 65.4778, 76.2215, 84.9525, 91.7184, 96.6465, 99.2273, 100.0000, 98.3910, 93.9028, 86.7286, 82.3607 };

        static double[] npsh180x = new double[] { 18, 25, 30.60 };
        static double[] npsh180y = new double[] { 5.50, 6.00, 6.60 };

        static double[] h200 = new double[] { 130.34, 129.52, 128.50, 127.08, 125.32, 123.04, 119.98, 116.18, 111.88, 106.52, 100.00, 91.84, 82.68, 71.57, 65.09 };
        static double[] q200 = new double[] { 0, 10.00, 20.00, 30.00, 40.00, 50.00, 60.00, 70.00, 80.00, 90.00, 100.00, 110.00, 120.00, 130.00, 135.00 };
        static double[] p200 = new double[] { 52.27, 58.05, 63.79, 69.42, 74.91, 80.20, 85.25, 89.91, 93.89, 97.40, 100.00, 101.92, 103.39, 104.50, 104.97 };
        static double[] ef200 = new double[] { 0.0000, 18.2632, 35.3759, 50.7000, 63.6248, 75.0000, 84.1399, 91.2574, 96.4082, 99.0917, 100.0000, 98.2559, 93.4036, 86.7286, 82.3607 };

        static double[] npsh200x = new double[] { 50.06, 76.64, 92 };
        static double[] npsh200y = new double[] { 5.65, 6.29, 7.16 };


        /// <summary>
        /// The 281 group has only 13 entries ending at 120. The band that pairs it with the 200
        /// group takes Math.Min of the lengths, so only the first 13 entries of the 200 tables are
        /// read and the curves stop at 120 per cent of the flow. That count of 13 also picks the
        /// NPSH tail at 1.05 and 1.1 times the flow.
        /// </summary>
        static double[] h281 = new double[] { 152.50, 150.47, 148.14, 145.17, 141.39, 136.75, 131.22, 124.79, 117.49, 109.27, 100.00, 81.43, 62.75 };
        static double[] q281 = new double[] { 0, 10.00, 20.00, 30.00, 40.00, 50.00, 60.00, 70.00, 80.00, 90.00, 100.00, 110.00, 120.00 };
        static double[] p281 = new double[] { 90.50, 90.88, 91.40, 92.20, 93.32, 94.52, 95.58, 96.62, 97.86, 99.13, 100.00, 99.97, 99.95 };
        static double[] ef281 = new double[] { 0.0000, 16.6501, 32.5298, 47.0981, 60.0777, 71.3750, 80.9615, 88.7511, 94.8283, 98.8591, 100.0000, 97.5118, 91.1817 };

        static double[] npsh281x = new double[] { 50.06, 76.64, 92 };
        static double[] npsh281y = new double[] { 5.65, 6.29, 7.16 };



        static double[] h401 = new double[] {197.50, 189.21, 180.68, 171.67, 162.17, 152.50, 142.93, 133.24, 123.10, 112.17, 100.00, 85.93, 69.24 };
        static double[] q401 = new double[] { 0, 10.00, 20.00, 30.00, 40.00, 50.00, 60.00, 70.00, 80.00, 90.00, 100.00, 110.00, 120.00 };
        static double[] p401 = new double[] { 189.00, 171.97, 155.93, 141.55, 129.84, 121.50, 115.98, 111.86, 108.15, 104.31, 100.00, 94.96, 89.39 };
        static double[] ef401 = new double[] { 0.0000, 11.8388, 23.8006, 36.2394, 48.6959, 60.5000, 71.1767, 81.0133, 90.3310, 97.5211, 100.0000, 96.6122, 86.3745 };

        static double[] npsh401x = new double[] { 50.06, 76.64, 92 };
        static double[] npsh401y = new double[] { 5.65, 6.29, 7.16 };

        /// <summary>
        /// Create uses the 642 group on its own for any ns of 642.1 or more. In that case power is
        /// scaled straight from p642 instead of being derived from head and efficiency.
        /// </summary>
        static double[] h642 = new double[] { 290.00, 272.00, 252.00, 232.00, 212.00, 192.91, 174.04, 155.29, 136.77, 118.40, 100.00, 81.43, 62.75 };
        static double[] q642 = new double[] { 0, 10.00, 20.00, 30.00, 40.00, 50.00, 60.00, 70.00, 80.00, 90.00, 100.00, 110.00, 120.00 };
        static double[] p642 = new double[] { 219.60, 219.60, 219.60, 219.60, 196.61, 177.50, 161.78, 147.30, 132.44, 116.55, 100.00, 83.25, 66.42 };
        static double[] ef642 = new double[] { 0.0000, 10.5237, 21.1346, 31.9149, 42.8347, 53.7500, 64.6001, 75.7284, 87.3088, 96.8113, 100.0000, 93.9925, 76.3024 };

        static double[] npsh642x = new double[] { 50.06, 76.64, 92 };
        static double[] npsh642y = new double[] { 5.65, 6.29, 7.16 };

        /// <summary>
        /// 计算各特性点
        /// </summary>
        /// <param name="ratedParas">额定参数</param>
        /// <param name="n">额定转速</param>
        /// <param name="pointsQH"></param>
        /// <param name="pointsQE"></param>
        /// <param name="pointsQP"></param>
        /// <param name="pointsNPSH"></param>
        /// <param name="isSxp">是否是双吸泵</param>
        /// <param name="stageNumber">级数</param>
        /// <returns>true:能计算    false:不能计算</returns>
        public static bool CalcPoints(RatedParas ratedParas,
                                      double n,
                                      ref List<FeatPoint> pointsQH,
                                      ref List<FeatPoint> pointsQE,
                                      ref List<FeatPoint> pointsQP,
                                      ref List<FeatPoint> pointsNPSH,
                                      bool isSxp,
                                      int stageNumber)
        {
            // Create fills all four lists. If it fails, nothing else runs and the lists stay as
            // Create left them, which is null when ratedParas is null.
            if (!Create(ratedParas, n, ref pointsQH, ref pointsQE, ref pointsQP, ref pointsNPSH, isSxp, stageNumber))
            {
                return false;
            }

            //用目前的pointsQH计算额定点的H是否走过驼峰了，如果走过了就要根据偏移量移动驼峰到额定点对应的流量处
            CurveExpress curveExpressQH = CurveExpressConver.ToParameter(pointsQH);
            // CurveExpressConver.ToParameter turns the head points into a curve expression, so the
            // head can be read at any flow and not only at grid points. fity is the head at the
            // rated flow.
            double fity = FitCurveHelper.GetFitPointY(curveExpressQH, ratedParas.Q);//根据己知条件计算出的扬程value，用它来比较额定点的扬程
            // The curve must reach at least 1.002 times the rated head at the rated flow; if it
            // does not, the whole head curve is lifted. Example: a rated head of 50 needs a fitted
            // head of at least 50.1 there.
            if (fity < ratedParas.H * 1.002)
            {
                // nType is the number of decimals used to round the recomputed power. ratedParas.P
                // below 2 gives 4 decimals, below 5 gives 3, below 20 gives 2, and anything else
                // gives 1, so small powers keep more digits.
                int nType = 1;
                if (ratedParas.P < 2)
                {
                    nType = 4;
                }
                else if (ratedParas.P < 5)
                {
                    nType = 3;
                }
                else if (ratedParas.P < 20)
                {
                    nType = 2;
                }
                // The lift covers the shortfall plus one per cent. Example: H = 50 and fity = 49.9
                // give (50.1 - 49.9) * 1.01 = 0.202, which is added to every point.
                double yy = (ratedParas.H * 1.002 - fity) * 1.01;  //要求额定点大于 ratedParas.H体现在这里

                List<FeatPoint> positionsQH = new List<FeatPoint>();
                List<FeatPoint> positionsQP = new List<FeatPoint>();
                // Each point is re-read on the fitted curve at its own X rounded to three decimals
                // and then shifted by yy. Power is rebuilt from that head and the efficiency at
                // the same index, so pointsQE must be as long as pointsQH. Create keeps them equal
                // by always adding to both lists together.
                for (int i = 0; i < pointsQH.Count; i++)
                {
                    double x = Math.Round(pointsQH[i].X, 3);
                    double y = Math.Round(FitCurveHelper.GetFitPointY(curveExpressQH, x), 3);
                    double y1 = y + yy;

                    // The grid point at the rated flow is pinned to exactly ratedParas.H instead
                    // of the lifted value, so the rated point stays on the curve while every other
                    // point carries the lift.
                    if (Math.Abs(x - ratedParas.Q) < 0.0001)
                    {
                        y1 = ratedParas.H;
                    }

                    positionsQH.Add(new FeatPoint() { X = x, Y = y1 });

                    // Power comes from the flow, the lifted head and the unchanged efficiency
                    // through PumpParaHelper.CalculateP, rounded to the nType decimals chosen
                    // above.
                    double zy = PumpParaHelper.CalculateP(x, y1, pointsQE[i].Y);
                    positionsQP.Add(new FeatPoint() { X = x, Y = Math.Round(zy, nType) });
                }

                // The zero-flow power keeps the X of the first power point from before the lift.
                double featx0 = pointsQP[0].X;
                // Its Y is replaced by the value LineHelper.GetYbyX returns at X = 0 for the
                // second and third recomputed power points.
                double featy0 = LineHelper.GetYbyX(positionsQP[1].X, positionsQP[1].Y, positionsQP[2].X, positionsQP[2].Y, 0);
                // The start value is capped at 98% of the second power point. Example: if GetYbyX
                // returns 31 and the second point is 30, the start becomes 29.4; a return of 27 is
                // kept.
                if (featy0 > positionsQP[1].Y * 0.98)
                {
                    featy0 = positionsQP[1].Y * 0.98;
                }
                positionsQP[0] = new FeatPoint(featx0, featy0);

                // Only the head and power lists are swapped for the lifted versions; efficiency
                // and NPSH keep what Create built.
                pointsQH = positionsQH;
                pointsQP = positionsQP;
            }

            // The efficiency points are fitted into a dense list, requested at 500 points, so the
            // peak can fall between grid points. MelvetiaFeatCurveHelper.GetMaxPointY then gives
            // the point with the highest efficiency.
            FeatPointList pointsQEFits = FitCurveHelper.GetFitPoints(pointsQE, 500);
            var maxEtaPoint = MelvetiaFeatCurveHelper.GetMaxPointY(pointsQEFits);
            // A peak more than 2% of the rated flow away from ratedParas.Q is moved. Example: a
            // peak at 95 with a rated flow of 100 gives |95 - 100| / 100 = 0.05, which is over
            // 0.02, so the curve is remapped; a peak at 99 gives 0.01 and is left alone.
            if (Math.Abs(maxEtaPoint.X - ratedParas.Q) / ratedParas.Q > 0.02)//效率峰对不到额定点
            {
                // GetMoveBSP shifts the dense fitted points so the old peak flow lands on
                // ratedParas.Q, and the moved points become a new curve expression to sample.
                var maybe_move_bsp = GetMoveBSP(maxEtaPoint.X, ratedParas.Q, pointsQEFits);
                CurveExpress maybe_move_bsp_curveExpress = new CurveExpress(maybe_move_bsp);

                // The existing efficiency points are changed in place, so their X grid stays the
                // same and only Y is re-read from the moved curve, rounded to three decimals.
                foreach (FeatPoint point in pointsQE)
                {
                    // Points below a flow of 0.1 are forced to zero, so the curve still starts at
                    // zero efficiency even though the moved curve may give another value there.
                    if (point.X < 0.1)
                    {
                        point.Y = 0;
                    }
                    else
                    {
                        point.Y = Math.Round(FitCurveHelper.GetFitPointY(maybe_move_bsp_curveExpress, point.X), 3);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 将全BSP向额定点对齐
        /// </summary>
        /// <param name="maxEtaQ_old"></param>
        /// <param name="maxEtaQ_new"></param>
        /// <param name="points_curve_old"></param>
        /// <returns></returns>
        static List<FeatPoint> GetMoveBSP(double maxEtaQ_old, double maxEtaQ_new, List<FeatPoint> points_curve_old)
        {
            // Points left of the old peak are scaled in proportion, so X = 0 stays 0. Points at or
            // right of the peak are shifted by a constant, so the peak lands exactly on
            // maxEtaQ_new and the gaps beyond it keep their width. Y values are copied unchanged.
            List<FeatPoint> points_curve_new = new List<FeatPoint>();
            if (maxEtaQ_new < maxEtaQ_old)
            {
                foreach (FeatPoint point in points_curve_old)
                {
                    double x = 0;

                    // Example: old peak 95 and new peak 100 turn X = 50 into 50 * 100 / 95 =
                    // 52.63. The same mapping applies whichever way the peak moves.
                    if (point.X < maxEtaQ_old)
                    {
                        x = point.X * maxEtaQ_new / maxEtaQ_old;
                    }
                    else
                    {
                        // Example: with the same peaks, X = 95 becomes 100 and X = 120 becomes
                        // 125.
                        x = point.X - maxEtaQ_old + maxEtaQ_new;
                    }
                    points_curve_new.Add(new FeatPoint(x, point.Y));
                }
            }
            else
            {
                foreach (FeatPoint point in points_curve_old)
                {
                    double x = 0;

                    if (point.X < maxEtaQ_old)
                    {
                        x = point.X * maxEtaQ_new / maxEtaQ_old;
                    }
                    else
                    {
                        x = point.X - maxEtaQ_old + maxEtaQ_new;
                    }
                    points_curve_new.Add(new FeatPoint(x, point.Y));
                }

            }
            return points_curve_new;
        }







        /// <summary>
        /// 获取无量纲曲线点(分组轻量级点,组数=点数)
        /// </summary>
        /// <param name="ratedParas">额定参数</param>
        /// <param name="n">转速</param>
        /// <param name="correctPoints">修正后的点</param>
        /// <returns></returns>
        public static bool CalcPoints(RatedParas ratedParas,
                                      double n,
                                      ref List<GroupPoint> correctPoints
            , bool isSxp
            , int stageNumber)
        {
            // The four lists start null and the main overload fills them. The NPSH list is built
            // there but is not carried into the grouped result.
            List<FeatPoint> pointsQH = null;
            List<FeatPoint> pointsQE = null;
            List<FeatPoint> pointsQP = null;
            List<FeatPoint> pointsNPSH = null;

            // A false result means ratedParas was null, and correctPoints is then left untouched.
            bool hasData = CalcPoints(ratedParas,
                                      n,
                                      ref pointsQH,
                                      ref pointsQE,
                                      ref pointsQP,
                                      ref pointsNPSH,
                                      isSxp,
                                      stageNumber);
            if (!hasData)
            {
                return false;
            }

            // The result holds one GroupPoint per head point, with ID set to the index. E and P
            // are read at the same index, so this relies on the head, efficiency and power lists
            // having equal counts.
            int len = pointsQH.Count;
            correctPoints = new List<GroupPoint>();

            for (int i = 0; i < len; i++)
            {
                // Each group gathers the flow and head of one head point with the efficiency and
                // power stored at the same position.
                correctPoints.Add(new GroupPoint()
                {
                    ID = i,
                    Q = pointsQH[i].X,
                    H = pointsQH[i].Y,
                    E = pointsQE[i].Y,
                    P = pointsQP[i].Y
                });
            }

            return true;
        }

        /// <summary>
        /// 获取无量纲曲线点
        /// </summary>
        /// <param name="ratedParas">额定参数</param>
        /// <param name="n">转速</param>
        /// <param name="K0">K0</param>
        /// <param name="pointsQH"></param>
        /// <param name="pointsQE"></param>
        /// <param name="pointsQP"></param>
        /// <param name="pointsNPSH"></param>
        /// <param name="isSxp">是否是双吸泵</param>
        /// <param name="stageNumber">级数</param>
        public static bool CalcPoints(RatedParas ratedParas,
                                      double n,
                                      double? K0,
                                      ref List<FeatPoint> pointsQH,
                                      ref List<FeatPoint> pointsQE,
                                      ref List<FeatPoint> pointsQP,
                                      ref List<FeatPoint> pointsNPSH
            , bool isSxp
            , int stageNumber)
        {
            // The base curves are computed first. K0 only reshapes the head curve and then the
            // power curve derived from it.
            bool ret = CalcPoints(ratedParas,
                                  n,
                                  ref pointsQH,
                                  ref pointsQE,
                                  ref pointsQP,
                                  ref pointsNPSH
            , isSxp
            , stageNumber);
            // On failure the lists are left as the base overload set them.
            if (!ret)
            {
                return false;
            }

            // A missing K0 returns the base curves unchanged.
            if (!K0.HasValue)
            {
                return ret;
            }

            // A K0 below 1.001 also keeps the base curves, so a value such as 1.0005 changes
            // nothing.
            if ((double)K0 < 1.001 || (double)K0 == 1)
            {
                return ret;
            }

            // oldPoints is still read for its X grid after pointsQH is replaced below.
            List<FeatPoint> oldPoints = pointsQH;
            // aH is the zero-flow head of the base curve.
            double aH = oldPoints[0].Y;
            // Example: K0 = 1.1 and a rated head of 50 give a target zero-flow head of 55.
            double targetH = (double)K0 * ratedParas.H;

            // Points 0 to 2 are dropped and replaced by a single point at X = 0 carrying the old
            // zero-flow head. This lets the fit, not the tabulated values, shape the low-flow
            // part. A list needs at least three points or GetRange throws.
            int dropCount = 3;
            List<FeatPoint> keepPoints = oldPoints.GetRange(dropCount, oldPoints.Count - dropCount);
            keepPoints.Insert(0, new FeatPoint(0, aH));

            // Example: 15 points keep 12, become 13 with the inserted start, and are refitted back
            // to 15 points.
            FeatPointList newPointsFits = FitCurveHelper.GetFitPoints(keepPoints, oldPoints.Count);

            // AmendCurveHelper.ByZeroPointY reshapes the fitted curve with a cubic fit from the
            // rated flow and targetH. The result is only sampled afterwards.
            Elnotra.Model.FeatPointList amendPoints
                = AmendCurveHelper.ByZeroPointY(newPointsFits, ratedParas.Q, targetH, eCurveFitType.CubicCurve);

            List<FeatPoint> ps = new List<FeatPoint>();
            // The new head list keeps the old X grid. Every point that is neither at zero flow nor
            // near the rated flow takes the amended curve value, rounded to three decimals.
            foreach (FeatPoint point in oldPoints)
            {
                // Zero flow gets targetH exactly, whatever the amended curve gives there.
                if (point.X == 0)
                {
                    ps.Add(new FeatPoint() { X = point.X, Y = targetH });
                }
                else if (Math.Abs(point.X - ratedParas.Q) < ratedParas.Q / 20)
                {
                    // A point within 5% of the rated flow is snapped to the exact rated flow and
                    // head. Example: with a rated flow of 100 the window is 95 to 105, so only the
                    // grid point at 100 is snapped, since its neighbours sit at 90 and 110.
                    ps.Add(new FeatPoint() { X = ratedParas.Q, Y = ratedParas.H });
                }
                else
                {
                    ps.Add(new FeatPoint()
                    {
                        X = point.X,
                        Y = Math.Round(FitCurveHelper.GetFitPointY(amendPoints, point.X), 3)
                    });
                }
            }
            pointsQH = ps;
            // Power is recomputed from the new head and the unchanged efficiency.
            pointsQP = MelvetiaFeatCurveHelper.CalculateP(pointsQH, pointsQE);
            // The recomputed power points are rounded in place: X to three decimals and Y to four.
            foreach (FeatPoint point in pointsQP)
            {
                point.X = Math.Round(point.X, 3);
                point.Y = Math.Round(point.Y, 4);
            }

            return true;
        }



        /// <summary>
        /// Rebuilds the low-flow part of an efficiency list. Points 0 to 4 are dropped, (0, 0) is
        /// inserted, and one curve is fitted to that list before any more inserts. Positions 1 to 4
        /// are then refilled with fitted values at the input's own X values. Example: 15 points
        /// keep 10, become 11 with the origin, and end as 15 on the same X grid. The input needs at
        /// least five points.
        /// </summary>
        private static List<FeatPoint> AmendPointQE(List<FeatPoint> pointsQE)
        {
            int dropCount = 5;
            List<FeatPoint> keepPoints = pointsQE.GetRange(dropCount, pointsQE.Count - dropCount);
            keepPoints.Insert(0, new FeatPoint(0, 0));
            CurveExpress curveExpress = CurveExpressConver.ToParameter(keepPoints);
            // Inserting in rising index order puts each refilled point directly after the previous
            // one, so the X values stay in order.
            for (int i = 1; i < dropCount; i++)
            {
                keepPoints.Insert(i, new FeatPoint(pointsQE[i].X, FitCurveHelper.GetFitPointY(curveExpress, pointsQE[i].X)));
            }

            return keepPoints;
        }




        /// <summary>
        /// 创建曲线数据(也可用来初步地修改H)
        /// </summary>
        /// <param name="ratedParas1"></param>
        /// <param name="n"></param>
        /// <param name="pointsQH"></param>
        /// <param name="pointsQE"></param>
        /// <param name="pointsQP"></param>
        /// <param name="pointsNPSH"></param>
        /// <param name="isSxp">是否是双吸泵</param>
        /// <param name="stageNumber">级数</param>
        /// <returns></returns>
        private static bool Create(RatedParas ratedParas1,
                                   double n,
                                   ref List<FeatPoint> pointsQH,
                                   ref List<FeatPoint> pointsQE,
                                   ref List<FeatPoint> pointsQP,
                                   ref List<FeatPoint> pointsNPSH
        , bool isSxp
        , int stageNumber)
        {
            // All four out lists are nulled first, so a false return for a null ratedParas hands
            // back nulls whatever the caller passed in.
            pointsQH = null;
            pointsQE = null;
            pointsQP = null;
            pointsNPSH = null;
            if (ratedParas1 == null)
            {
                return false;
            }
            // A stage count below 1 is treated as a single stage, which keeps the head division
            // below from dividing by zero or flipping the sign.
            if (stageNumber < 1)
            {
                stageNumber = 1;
            }

            pointsQH = new List<FeatPoint>();
            pointsQE = new List<FeatPoint>();
            pointsQP = new List<FeatPoint>();
            pointsNPSH = new List<FeatPoint>();

            double xvalue = 0.0;
            double yvalue = 0.0;
            double yE = 0.0;
            double yP = 0.0;
            int len = 0;
            int i = 0;

            // Q and H are per-side and per-stage values: a double-suction flow is halved and the
            // head is split evenly over the stages. Both are restored at the end. Example: a rated
            // flow of 200 on a double-suction pump and a rated head of 150 over 3 stages give Q =
            // 100 and H = 50.
            double P = ratedParas1.P;
            double E = ratedParas1.E;
            double Q = ratedParas1.Q;
            if (isSxp)
            {
                Q = ratedParas1.Q / 2;
            }

            double H = ratedParas1.H / stageNumber;
            // Example: n = 2900, Q = 100 and H = 50 give 3.65 * 2900 * sqrt(100 / 3600) = 1764.2
            // and 50^0.75 = 18.80, so ns = 93.8. That value falls in the band below 100.1.
            double ns = 3.65 * n * Math.Sqrt(Q / 3600.0) / Math.Pow(H, 0.75);

            double yi;//线性插值法求y值

            // Below 35.1 the 35 tables are used alone. Values are not rounded and power is scaled
            // straight from p35. A point whose head is under 0.1 is skipped in all three lists
            // together, so their indexes stay aligned.
            if (ns < 35.1)
            {
                len = q35.Count();
                i = 0;
                for (; i < len; i++)
                {
                    xvalue = Q * q35[i] / 100.0;
                    yvalue = H * h35[i] / 100.0;
                    yE = E * ef35[i] / 100.0;
                    yP = P * p35[i] / 100;

                    if (yvalue >= 0.1)
                    {
                        pointsQH.Add(new FeatPoint(xvalue, yvalue));
                        pointsQP.Add(new FeatPoint(xvalue, yP));
                        pointsQE.Add(new FeatPoint(xvalue, yE));
                    }
                }
            }
            else if (ns < 50.1)
            {
                len = Math.Min(q35.Count(), q50.Count());
                // yi is the blend weight between the two neighbouring tables: 0 at the lower ns
                // and 1 at the upper. Because the band runs up to 50.1, yi can reach about 1.007.
                yi = (ns - 35) / 15.0;
                i = 0;
                for (; i < len; i++)
                {
                    //H-Q
                    xvalue = Math.Round(Q * q35[i] / 100.0, 3);
                    // Head is blended in percent first, then scaled by H and rounded to three
                    // decimals. No point is skipped in the interpolating bands, so all len points
                    // are added.
                    yvalue = h35[i] + (h50[i] - h35[i]) * yi;
                    yvalue = Math.Round(yvalue * H / 100.0, 3);
                    pointsQH.Add(new FeatPoint(xvalue, yvalue));

                    //E-Q
                    yE = ef35[i] + (ef50[i] - ef35[i]) * yi;
                    // Efficiency is blended the same way but rounded to two decimals.
                    yE = Math.Round(yE * E / 100.0, 2);
                    pointsQE.Add(new FeatPoint(xvalue, yE));

                    //P-Q
                    yP = Math.Round(PumpParaHelper.CalculateP(xvalue, yvalue, yE), 4);
                    // Power is derived from the rounded flow, head and efficiency through
                    // PumpParaHelper.CalculateP and rounded to four decimals, so it agrees with
                    // the other two curves.
                    pointsQP.Add(new FeatPoint(xvalue, yP));
                }
            }
            else if (ns < 70.1)
            {
                len = Math.Min(q50.Count(), q70.Count());
                yi = (ns - 50) / 20.0;
                i = 0;
                for (; i < len; i++)
                {
                    //H-Q
                    xvalue = Math.Round(Q * q50[i] / 100.0, 3);
                    yvalue = h50[i] + (h70[i] - h50[i]) * yi;
                    yvalue = Math.Round(yvalue * H / 100.0, 3);
                    pointsQH.Add(new FeatPoint(xvalue, yvalue));

                    //E-Q
                    yE = ef50[i] + (ef70[i] - ef50[i]) * yi;
                    yE = Math.Round(yE * E / 100.0, 2);
                    pointsQE.Add(new FeatPoint(xvalue, yE));

                    //P-Q
                    yP = Math.Round(PumpParaHelper.CalculateP(xvalue, yvalue, yE), 4);
                    pointsQP.Add(new FeatPoint(xvalue, yP));
                }
            }
            else if (ns < 85.1)
            {
                len = Math.Min(q70.Count(), q85.Count());
                yi = (ns - 70) / 15.0;
                i = 0;
                for (; i < len; i++)
                {
                    //H-Q
                    xvalue = Math.Round(Q * q70[i] / 100.0, 3);
                    yvalue = h70[i] + (h85[i] - h70[i]) * yi;
                    yvalue = Math.Round(yvalue * H / 100.0, 3);
                    pointsQH.Add(new FeatPoint(xvalue, yvalue));

                    //E-Q
                    yE = ef70[i] + (ef85[i] - ef70[i]) * yi;
                    yE = Math.Round(yE * E / 100.0, 2);
                    pointsQE.Add(new FeatPoint(xvalue, yE));

                    //P-Q
                    yP = Math.Round(PumpParaHelper.CalculateP(xvalue, yvalue, yE), 4);
                    pointsQP.Add(new FeatPoint(xvalue, yP));
                }
            }
            else if (ns < 100.1)
            {
                len = Math.Min(q85.Count(), q100.Count());
                // Example: ns = 93.8 gives yi = (93.8 - 85) / 15 = 0.587. The first head entry is
                // then 112 + (114.5 - 112) * 0.587 = 113.47%, which is 56.73 when H = 50.
                yi = (ns - 85) / 15.0;
                i = 0;
                for (; i < len; i++)
                {
                    //H-Q
                    xvalue = Math.Round(Q * q85[i] / 100.0, 3);
                    yvalue = h85[i] + (h100[i] - h85[i]) * yi;
                    yvalue = Math.Round(yvalue * H / 100.0, 3);
                    pointsQH.Add(new FeatPoint(xvalue, yvalue));

                    //E-Q
                    yE = ef85[i] + (ef100[i] - ef85[i]) * yi;
                    yE = Math.Round(yE * E / 100.0, 2);
                    pointsQE.Add(new FeatPoint(xvalue, yE));

                    //P-Q
                    yP = Math.Round(PumpParaHelper.CalculateP(xvalue, yvalue, yE), 4);
                    pointsQP.Add(new FeatPoint(xvalue, yP));
                }
            }
            else if (ns < 130.1)
            {
                len = Math.Min(q100.Count(), q130.Count());
                // The divisor is always the width of the band: 30 between 100 and 130 here, and 15
                // or 20 in the narrower bands.
                yi = (ns - 100) / 30.0;
                i = 0;
                for (; i < len; i++)
                {
                    //H-Q
                    xvalue = Math.Round(Q * q100[i] / 100.0, 3);
                    yvalue = h100[i] + (h130[i] - h100[i]) * yi;
                    yvalue = Math.Round(yvalue * H / 100.0, 3);
                    pointsQH.Add(new FeatPoint(xvalue, yvalue));

                    //E-Q
                    yE = ef100[i] + (ef130[i] - ef100[i]) * yi;
                    yE = Math.Round(yE * E / 100.0, 2);
                    pointsQE.Add(new FeatPoint(xvalue, yE));

                    //P-Q
                    yP = Math.Round(PumpParaHelper.CalculateP(xvalue, yvalue, yE), 4);
                    pointsQP.Add(new FeatPoint(xvalue, yP));
                }
            }
            else if (ns < 150.1)
            {
                len = Math.Min(q130.Count(), q150.Count());
                yi = (ns - 130) / 20.0;
                i = 0;
                for (; i < len; i++)
                {
                    //H-Q
                    xvalue = Math.Round(Q * q130[i] / 100.0, 3);
                    yvalue = h130[i] + (h150[i] - h130[i]) * yi;
                    yvalue = Math.Round(yvalue * H / 100.0, 3);
                    pointsQH.Add(new FeatPoint(xvalue, yvalue));

                    //E-Q
                    yE = ef130[i] + (ef150[i] - ef130[i]) * yi;
                    yE = Math.Round(yE * E / 100.0, 2);
                    pointsQE.Add(new FeatPoint(xvalue, yE));

                    //P-Q
                    yP = Math.Round(PumpParaHelper.CalculateP(xvalue, yvalue, yE), 4);
                    pointsQP.Add(new FeatPoint(xvalue, yP));
                }
            }
            else if (ns < 180.1)
            {
                len = Math.Min(q150.Count(), q180.Count());
                yi = (ns - 150) / 30.0;
                i = 0;
                for (; i < len; i++)
                {
                    //H-Q
                    xvalue = Math.Round(Q * q150[i] / 100.0, 3);
                    yvalue = h150[i] + (h180[i] - h150[i]) * yi;
                    yvalue = Math.Round(yvalue * H / 100.0, 3);
                    pointsQH.Add(new FeatPoint(xvalue, yvalue));

                    //E-Q
                    yE = ef150[i] + (ef180[i] - ef150[i]) * yi;
                    yE = Math.Round(yE * E / 100.0, 2);
                    pointsQE.Add(new FeatPoint(xvalue, yE));

                    //P-Q
                    yP = Math.Round(PumpParaHelper.CalculateP(xvalue, yvalue, yE), 4);
                    pointsQP.Add(new FeatPoint(xvalue, yP));
                }
            }
            else if (ns < 200.1)
            {
                // The 180 to 200 band takes its X values from q180; both tables have 15 entries,
                // so len is 15.
                len = Math.Min(q200.Count(), q180.Count());
                yi = (ns - 180) / 20.0;
                i = 0;
                for (; i < len; i++)
                {
                    //H-Q
                    xvalue = Math.Round(Q * q180[i] / 100.0, 3);
                    yvalue = h180[i] + (h200[i] - h180[i]) * yi;
                    yvalue = Math.Round(yvalue * H / 100.0, 3);
                    pointsQH.Add(new FeatPoint(xvalue, yvalue));

                    //E-Q
                    yE = ef180[i] + (ef200[i] - ef180[i]) * yi;
                    yE = Math.Round(yE * E / 100.0, 2);
                    pointsQE.Add(new FeatPoint(xvalue, yE));

                    //P-Q
                    yP = Math.Round(PumpParaHelper.CalculateP(xvalue, yvalue, yE), 4);
                    pointsQP.Add(new FeatPoint(xvalue, yP));
                }
            }
            else if (ns < 281.1)
            {
                // From this band on len is 13, because the 281 and larger tables are shorter. The
                // curves end at 120% of the flow, and the NPSH tail below uses 1.05 and 1.1 times
                // the flow.
                len = Math.Min(q200.Count(), q281.Count());
                // 81 is the band width from 200 to 281.
                yi = (ns - 200) / 81.0;
                i = 0;
                for (; i < len; i++)
                {
                    //H-Q
                    xvalue = Math.Round(Q * q200[i] / 100.0, 3);
                    yvalue = h200[i] + (h281[i] - h200[i]) * yi;
                    yvalue = Math.Round(yvalue * H / 100.0, 3);
                    pointsQH.Add(new FeatPoint(xvalue, yvalue));

                    //E-Q
                    yE = ef200[i] + (ef281[i] - ef200[i]) * yi;
                    yE = Math.Round(yE * E / 100.0, 2);
                    pointsQE.Add(new FeatPoint(xvalue, yE));

                    //P-Q
                    yP = Math.Round(PumpParaHelper.CalculateP(xvalue, yvalue, yE), 4);
                    pointsQP.Add(new FeatPoint(xvalue, yP));
                }
            }
            else if (ns < 401.1)
            {
                // Both tables have 13 entries, and X comes from q281.
                len = Math.Min(q401.Count(), q281.Count());
                yi = (ns - 281) / 120.0;
                i = 0;
                for (; i < len; i++)
                {
                    //H-Q
                    xvalue = Math.Round(Q * q281[i] / 100.0, 3);
                    yvalue = h281[i] + (h401[i] - h281[i]) * yi;
                    yvalue = Math.Round(yvalue * H / 100.0, 3);
                    pointsQH.Add(new FeatPoint(xvalue, yvalue));

                    //E-Q
                    yE = ef281[i] + (ef401[i] - ef281[i]) * yi;
                    yE = Math.Round(yE * E / 100.0, 2);
                    pointsQE.Add(new FeatPoint(xvalue, yE));

                    //P-Q
                    yP = Math.Round(PumpParaHelper.CalculateP(xvalue, yvalue, yE), 4);
                    pointsQP.Add(new FeatPoint(xvalue, yP));
                }
            }
            else if (ns < 642.1)
            {
                len = Math.Min(q401.Count(), q642.Count());
                // 241 is the band width from 401 to 642.
                yi = (ns - 401) / 241.0;
                i = 0;
                for (; i < len; i++)
                {
                    //H-Q
                    xvalue = Math.Round(Q * q401[i] / 100.0, 3);
                    yvalue = h401[i] + (h642[i] - h401[i]) * yi;
                    yvalue = Math.Round(yvalue * H / 100.0, 3);
                    pointsQH.Add(new FeatPoint(xvalue, yvalue));

                    //E-Q
                    yE = ef401[i] + (ef642[i] - ef401[i]) * yi;
                    yE = Math.Round(yE * E / 100.0, 2);
                    pointsQE.Add(new FeatPoint(xvalue, yE));

                    //P-Q
                    yP = Math.Round(PumpParaHelper.CalculateP(xvalue, yvalue, yE), 4);
                    pointsQP.Add(new FeatPoint(xvalue, yP));
                }
            }
            else
            {
                // At 642.1 and above the 642 tables are scaled directly, as in the lowest band,
                // including power from p642. The head filter applies here too.
                len = q642.Count();
                i = 0;
                for (; i < len; i++)
                {
                    //H-Q
                    xvalue = Math.Round(Q * q642[i] / 100.0, 3);
                    yvalue = Math.Round(H * h642[i] / 100.0, 3);

                    //E-Q
                    yE = Math.Round(E * ef642[i] / 100.0, 2);

                    //P-Q
                    yP = Math.Round(P * p642[i] / 100.0, 4);
                    // Points are added to all three lists only when the head is at least 0.1, so
                    // the indexes stay matched.
                    if (yvalue >= 0.1)
                    {
                        pointsQH.Add(new FeatPoint(xvalue, yvalue));
                        pointsQE.Add(new FeatPoint(xvalue, yE));
                        pointsQP.Add(new FeatPoint(xvalue, yP));
                    }
                }
            }

            //升级无量纲曲线数据
            //起点数据
            double z = pointsQP[0].X;
            // At least three power points are needed. The zero-flow power is replaced in the same
            // way CalcPoints does after lifting the head: GetYbyX at X = 0 from points 1 and 2,
            // limited to 98% of point 1.
            double zz = LineHelper.GetYbyX(pointsQP[1].X, pointsQP[1].Y, pointsQP[2].X, pointsQP[2].Y, 0);
            if (zz > pointsQP[1].Y * 0.98)
            {
                zz = pointsQP[1].Y * 0.98;
            }
            pointsQP[0] = new FeatPoint(z, zz);

            //NPSH
            if (ratedParas1.NPSHr > 0.1)
            {
                // The NPSH curve is built only when NPSHr is above 0.1. It has six points tied to
                // the per-side flow. Example: Q = 100 and NPSHr = 4 give (60, 3.8), (80, 3.8),
                // (90, 3.92), (100, 4), and then the tail.
                double zQ = Q * 0.6;
                double zNPSH = ratedParas1.NPSHr * 0.95;
                pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

                zQ = Q * 0.8;
                zNPSH = ratedParas1.NPSHr * 0.95;
                pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

                zQ = Q * 0.9;
                zNPSH = ratedParas1.NPSHr * 0.98;
                pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

                zQ = Q * 1.0;
                zNPSH = ratedParas1.NPSHr * 1.0;
                pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

                // The tail depends on the table length of the chosen band. With 15 points it adds
                // (1.1Q, 1.1 NPSHr) and (1.2Q, 1.2 NPSHr), for example (110, 4.4) and (120, 4.8).
                // With 13 points it adds (1.05Q, 1.1 NPSHr) and (1.1Q, 1.2 NPSHr).
                if (len == 15)
                {
                    zQ = Q * 1.1;
                    zNPSH = ratedParas1.NPSHr * 1.1;
                    pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

                    zQ = Q * 1.2;
                    zNPSH = ratedParas1.NPSHr * 1.2;
                    pointsNPSH.Add(new FeatPoint(zQ, zNPSH));
                }
                else
                {
                    zQ = Q * 1.05;
                    zNPSH = ratedParas1.NPSHr * 1.1;
                    pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

                    zQ = Q * 1.1;
                    zNPSH = ratedParas1.NPSHr * 1.2;
                    pointsNPSH.Add(new FeatPoint(zQ, zNPSH));
                }
            }


            //双吸泵
            if (isSxp)
            {
                // The halved flow is restored by doubling the X of the head and efficiency points.
                // The power list is then recomputed from them by
                // MelvetiaFeatCurveHelper.CalculateP, so it matches the doubled flows.
                if (pointsQH != null && pointsQE != null)
                {
                    foreach (FeatPoint point in pointsQH)
                    {
                        point.X = point.X * 2;
                    }
                    foreach (FeatPoint point in pointsQE)
                    {
                        point.X = point.X * 2;
                    }
                    pointsQP = MelvetiaFeatCurveHelper.CalculateP(pointsQH, pointsQE);
                }

                if (pointsNPSH != null)
                {
                    // The NPSH flows are doubled the same way. An empty NPSH list, made when NPSHr
                    // is 0.1 or less, just stays empty.
                    foreach (FeatPoint point in pointsNPSH)
                    {
                        point.X = point.X * 2;
                    }
                }
            }

            //多级泵
            if (stageNumber > 1)
            {
                // For more than one stage the head Y values are multiplied back by the stage
                // count, while efficiency and NPSH are not scaled. Example: 50 per stage times 3
                // gives 150. This runs after the double-suction step, so the power recomputed here
                // reflects both changes.
                if (pointsQH != null && pointsQE != null)
                {
                    foreach (FeatPoint point in pointsQH)
                    {
                        point.Y = point.Y * stageNumber;
                    }

                    pointsQP = MelvetiaFeatCurveHelper.CalculateP(pointsQH, pointsQE);
                }
            }

            return true;
        }

        /// <summary>
        /// 创建静吸程
        /// </summary>
        /// <param name="ratedParas1"></param>
        /// <param name="n"></param>
        /// <param name="isSxp">是否是双吸泵</param>
        /// <param name="stageNumber">级数</param>
        /// <param name="pointsNPSH"></param>
        /// <returns></returns>
        /// <remarks>creat parameter Q-NPSH curve</remarks>
        public static bool CreateNPSH(RatedParas ratedParas1,
                                      double n,
                                      bool isSxp,
                                      int stageNumber,
                                      ref List<FeatPoint> pointsNPSH)
        {
            // A null ratedParas returns false before pointsNPSH is touched, so in that case the
            // caller's list is left unchanged. Every other false result leaves it null.
            if (ratedParas1 == null)
            {
                return false;
            }

            pointsNPSH = null;

            // An NPSHr of exactly 0.1 is accepted here, whereas Create needs more than 0.1.
            if (ratedParas1.NPSHr < 0.1)
            {
                return false;
            }

            if (stageNumber < 1)
            {
                stageNumber = 1;
            }

            pointsNPSH = new List<FeatPoint>();

            int len = 0;

            // The flow is halved for a double-suction pump, as in Create, and the points are
            // doubled back at the end.
            double Q = ratedParas1.Q;
            if (isSxp)
            {
                Q = ratedParas1.Q / 2;
            }

            double H = ratedParas1.H / stageNumber;
            // ns is computed only to find the same table length Create would use, because that
            // length decides the two points above the rated flow. The speed and stage count affect
            // nothing else here.
            double ns = 3.65 * n * Math.Sqrt(Q / 3600.0) / Math.Pow(H, 0.75);

            if (ns < 35.1)
            {
                len = q35.Count();
            }
            else if (ns < 50.1)
            {
                len = Math.Min(q35.Count(), q50.Count());
            }
            else if (ns < 70.1)
            {
                len = Math.Min(q50.Count(), q70.Count());
            }
            else if (ns < 85.1)
            {
                len = Math.Min(q70.Count(), q85.Count());
            }
            else if (ns < 100.1)
            {
                len = Math.Min(q85.Count(), q100.Count());
            }
            else if (ns < 130.1)
            {
                len = Math.Min(q100.Count(), q130.Count());
            }
            else if (ns < 150.1)
            {
                len = Math.Min(q130.Count(), q150.Count());
            }
            else if (ns < 180.1)
            {
                len = Math.Min(q150.Count(), q180.Count());
            }
            else if (ns < 200.1)
            {
                len = Math.Min(q200.Count(), q180.Count());
            }
            else if (ns < 281.1)
            {
                len = Math.Min(q200.Count(), q281.Count());
            }
            else if (ns < 401.1)
            {
                len = Math.Min(q401.Count(), q281.Count());
            }
            else if (ns < 642.1)
            {
                len = Math.Min(q401.Count(), q642.Count());
            }
            else
            {
                len = q642.Count();
            }

            //NPSH-Q
            double zQ = Q * 0.6;
            double zNPSH = ratedParas1.NPSHr * 0.95;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

            zQ = Q * 0.8;
            zNPSH = ratedParas1.NPSHr * 0.95;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

            zQ = Q * 0.9;
            zNPSH = ratedParas1.NPSHr * 0.98;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

            zQ = Q * 1.0;
            zNPSH = ratedParas1.NPSHr * 1.0;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

            // Fifteen points give the 1.1 and 1.2 flow tail, while the 13-point bands give 1.05
            // and 1.1, matching Create.
            if (len == 15)
            {
                zQ = Q * 1.1;
                zNPSH = ratedParas1.NPSHr * 1.1;
                pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

                zQ = Q * 1.2;
                zNPSH = ratedParas1.NPSHr * 1.2;
                pointsNPSH.Add(new FeatPoint(zQ, zNPSH));
            }
            else
            {
                zQ = Q * 1.05;
                zNPSH = ratedParas1.NPSHr * 1.1;
                pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

                zQ = Q * 1.1;
                zNPSH = ratedParas1.NPSHr * 1.2;
                pointsNPSH.Add(new FeatPoint(zQ, zNPSH));
            }


            // Only the flow is restored for a double-suction pump. The NPSH values are not scaled
            // by the stage count.
            if (isSxp)
            {
                if (pointsNPSH != null)
                {
                    foreach (FeatPoint point in pointsNPSH)
                    {
                        point.X = point.X * 2;
                    }
                }
            }


            return true;
        }

        /// <summary>
        /// 创建静吸程
        /// </summary>
        /// <param name="ratedQ"></param>
        /// <param name="ratedParasNPSHr"></param>
        /// <param name="pointsNPSH"></param>
        /// <returns></returns>
        /// <remarks>creat parameter Q-NPSH curve</remarks>
        public static bool CreateNPSH(double ratedQ,
                                      double ratedParasNPSHr,
                                      ref List<FeatPoint> pointsNPSH)
        {
            // This overload uses ratedQ as given, with no double-suction or stage handling. It
            // always builds six points with the 1.05 and 1.1 flow tail, and below an NPSHr of 0.1
            // it returns false with a null list.
            pointsNPSH = null;
            if (ratedParasNPSHr < 0.1)
            {
                return false;
            }

            pointsNPSH = new List<FeatPoint>();

            double Q = ratedQ;

            //NPSH-Q
            double zQ = Q * 0.6;
            double zNPSH = ratedParasNPSHr * 0.95;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

            zQ = Q * 0.8;
            zNPSH = ratedParasNPSHr * 0.95;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

            zQ = Q * 0.9;
            zNPSH = ratedParasNPSHr * 0.98;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

            zQ = Q * 1.0;
            zNPSH = ratedParasNPSHr * 1.0;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

            // Example: ratedQ = 100 and NPSHr = 4 end the curve at (105, 4.4) and (110, 4.8).
            zQ = Q * 1.05;
            zNPSH = ratedParasNPSHr * 1.1;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

            zQ = Q * 1.1;
            zNPSH = ratedParasNPSHr * 1.2;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));
            return true;
        }



        /// <summary>
        /// 构造最大流量大于1.05QBEP 的npsh曲线
        /// </summary>
        /// <param name="ratedParas1"></param>
        /// <param name="maxNpsh_flow"></param>
        /// <param name="n"></param>
        /// <param name="isSxp"></param>
        /// <param name="stageNumber"></param>
        /// <param name="pointsNPSH"></param>
        /// <returns></returns>
        public static bool CreateNPSH(RatedParas ratedParas1,
                                    double maxNpsh_flow,
                                      double n,
                                      bool isSxp,
                                      int stageNumber,
                                      ref List<FeatPoint> pointsNPSH)
        {
            // Here the curve is stretched so its last point sits at maxNpsh_flow, which is given
            // as a full flow in the same units as ratedParas1.Q.
            if (ratedParas1 == null)
            {
                return false;
            }

            //修正
            if (maxNpsh_flow <= ratedParas1.Q * 1.05)
            {
                // A maximum no more than 5% above the rated flow falls back to the fixed-multiple
                // overload, which sets pointsNPSH itself.
                return CreateNPSH(ratedParas1, n, isSxp, stageNumber, ref pointsNPSH);
            }


            // pointsNPSH is nulled only after the null check above, so a null ratedParas leaves
            // the caller's list untouched.
            pointsNPSH = null;

            if (ratedParas1.NPSHr < 0.1)
            {
                return false;
            }

            pointsNPSH = new List<FeatPoint>();

            // The flow is halved for a double-suction pump, and the points are doubled back at the
            // end.
            double Q = ratedParas1.Q;
            if (isSxp)
            {
                Q = ratedParas1.Q / 2;
            }

            //NPSH-Q

            double maxQ = Q * maxNpsh_flow / ratedParas1.Q;
            double zQ;
            double zNPSH;
            // maxQ is the per-side maximum flow: Q * maxNpsh_flow / ratedParas1.Q. z mirrors it to
            // the same distance below Q, with a floor of 30% of Q. Example: Q = 100 and a maximum
            // of 150 give z = 50. A maximum of 200 gives 0, which is raised to 30. Double suction
            // with a rated flow of 200 and a maximum of 300 gives Q = 100 and maxQ = 150.
            double z = Q - (maxQ - Q);
            if (z < Q * 0.3)
            {
                z = Q * 0.3;
            }
            // The mirrored point is added only when it lies left of the 0.6Q point. A maximum of
            // 150 adds (50, 0.95 NPSHr), for seven points, while a maximum of 130 gives z = 70 and
            // only six points.
            if (z < Q * 0.6)
            {
                zQ = z;
                zNPSH = ratedParas1.NPSHr * 0.95;
                pointsNPSH.Add(new FeatPoint(zQ, zNPSH));
            }


            zQ = Q * 0.6;
            zNPSH = ratedParas1.NPSHr * 0.95;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

            zQ = Q * 0.8;
            zNPSH = ratedParas1.NPSHr * 0.95;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

            zQ = Q * 0.9;
            zNPSH = ratedParas1.NPSHr * 0.98;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

            zQ = Q * 1.0;
            zNPSH = ratedParas1.NPSHr * 1.0;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

            // The tail is placed at the midpoint and at the maximum flow instead of at fixed
            // multiples. Example: Q = 100, maxQ = 150 and NPSHr = 4 give (125, 4.4) and (150,
            // 4.8).
            zQ = (Q + maxQ) * 0.5;
            zNPSH = ratedParas1.NPSHr * 1.1;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

            zQ = maxQ;
            zNPSH = ratedParas1.NPSHr * 1.2;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));
            
            // Doubling for double suction brings every flow back to the full scale. Example: a
            // per-side maximum of 150 becomes 300, equal to maxNpsh_flow.
            if (isSxp)
            {
                if (pointsNPSH != null)
                {
                    foreach (FeatPoint point in pointsNPSH)
                    {
                        point.X = point.X * 2;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 创建静吸程
        /// </summary>
        /// <param name="ratedQ"></param>
        /// <param name="ratedParasNPSHr"></param>
        /// <param name="pointsNPSH"></param>
        /// <returns></returns>
        /// <remarks>creat parameter Q-NPSH curve</remarks>
        public static bool CreateNPSH(double ratedQ,
                                      double ratedParasNPSHr,
                                      ref List<FeatPoint> pointsNPSH,
                                               double maxNpsh_flow)
        {
            //最大能量流量大于1.05qbep时,因为最大能量流量对应的npsh值比较大,为了保证这个点在不气蚀区
            if (maxNpsh_flow <= ratedQ * 1.05)
            {
                // When maxNpsh_flow is no more than 5% above ratedQ, the six fixed-multiple points
                // are used unchanged.
                return CreateNPSH(ratedQ, ratedParasNPSHr, ref pointsNPSH);
            }

            // Unlike the ratedParas overload, this one adds no mirrored low-flow point and does no
            // double-suction scaling, so it always returns six points.
            pointsNPSH = null;
            if (ratedParasNPSHr < 0.1)
            {
                return false;
            }

            pointsNPSH = new List<FeatPoint>();

            double Q = ratedQ;
            //NPSH-Q
            double zQ = Q * 0.6;
            double zNPSH = ratedParasNPSHr * 0.95;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

            zQ = Q * 0.8;
            zNPSH = ratedParasNPSHr * 0.95;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

            zQ = Q * 0.9;
            zNPSH = ratedParasNPSHr * 0.98;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

            zQ = Q * 1.0;
            zNPSH = ratedParasNPSHr * 1.0;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

            // Example: ratedQ = 100, maxNpsh_flow = 140 and NPSHr = 4 give a midpoint of (120,
            // 4.4).
            zQ = (maxNpsh_flow + Q) * 0.5;
            zNPSH = ratedParasNPSHr * 1.1;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));

            // The last point sits exactly at maxNpsh_flow with 1.2 NPSHr, here (140, 4.8).
            zQ = (maxNpsh_flow );
            zNPSH = ratedParasNPSHr * 1.2;
            pointsNPSH.Add(new FeatPoint(zQ, zNPSH));
            return true;
        }
    }
}
