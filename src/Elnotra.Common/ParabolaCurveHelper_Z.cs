/*
 * Models the parabola y = k·x² through the origin and one given point, and measures arc length
 * along it numerically. Arc lengths are sums of chord lengths over evenly spaced x steps.
 * CalcPointPosiByX finds a point from a fraction of arc length in two passes: it measures the
 * total, then walks until that fraction is exceeded. CalcPointRatio goes the other way, dividing
 * the length to x_center by the full length.
 */
using System;
using Elnotra.Model;

namespace Elnotra.Common
{
    public class ParabolaCurveHelper_Z
    {
        /// <summary>
        /// Set only by the constructors, so each instance describes one fixed parabola.
        /// </summary>
        private double _k;

        /// <summary>
        /// 返回 y=kx*x 曲线中的 k
        /// </summary>
        public double GetK()
        {
            return _k;
        }

        /// <summary>
        /// 过已知点的拋物线: y=kx*x
        /// </summary>
        public ParabolaCurveHelper_Z(FeatPoint pt)
        {
            // For example, point (10, 50) gives k = 50/100 = 0.5. An x of 0 makes k infinite or
            // NaN under double arithmetic.
            _k = pt.Y / pt.X / pt.X;

        }
        /// <summary>
        /// 过已知点的拋物线: y=kx*x
        /// </summary>
        public ParabolaCurveHelper_Z(double x, double y)
        {
            _k = y / x / x;

        }
        public double GetY(double x)
        {
            return x * x * _k;
        }

        public double GetX(double y)
        {
            // Returns only the non-negative root; y/k below zero yields NaN.
            return Math.Sqrt(y / _k);
        }

        /// <summary>
        /// 计算曲线长度
        /// </summary>
        public double CalcCurveLengthByX(double pt1_x, double pt2_x)
        {
            double x1 = pt1_x;
            double x2 = pt2_x;

            // The ends are swapped if needed, so the result does not depend on argument order and
            // is never negative.
            if (pt1_x > pt2_x)
            {
                x1 = pt2_x;
                x2 = pt1_x;
            }
            // Uses 1200 chords; the chord sum approaches the true arc length as the count grows.
            const int COUNT = 1200;
            double offset_x = (x2 - x1) / COUNT;
            double X_old = x1;
            double Y_old = GetY(x1);
            double length = 0;

            for (int i = 1; i <= COUNT; i++)
            {
                double X_new = x1 + offset_x * i;
                double Y_new = GetY(X_new);

                double d = Math.Sqrt((X_new - X_old) * (X_new - X_old) + (Y_new - Y_old) * (Y_new - Y_old));
                X_old = X_new;
                Y_old = Y_new;

                length += d;
            }

            return length;
        }

        /// <summary>
        /// 根据点距离左侧曲线长度与左右侧曲线长总长度的比例计算点的位置.
        /// </summary>
        /// <param name="length_ratio">点距离左侧曲线长度与曲线总长度的比例</param>        
        public FeatPoint CalcPointPosiByX(double x1, double x2, double length_ratio)
        {
            // A fraction under 0.001 returns the start point without sampling.
            if (length_ratio < 0.001)
            {
                return new FeatPoint(x1, GetY(x1));
            }
            // Unlike CalcCurveLengthByX, the ends are not swapped; with x2 < x1 the steps are
            // negative and the walk runs from x1 toward x2.
            const int COUNT = 1800;
            double offset_x = (x2 - x1) / COUNT;

            double X_old = x1;
            double Y_old = GetY(x1);
            double length_all = 0;

            for (int i = 1; i <= COUNT; i++)
            {
                double X_new = x1 + offset_x * i;
                double Y_new = GetY(X_new);

                double d = Math.Sqrt((X_new - X_old) * (X_new - X_old) + (Y_new - Y_old) * (Y_new - Y_old));

                X_old = X_new;
                Y_old = Y_new;

                length_all += d;
            }

            double length_target = length_all * length_ratio;
            double length_curr = 0;
            X_old = x1;
            Y_old = GetY(x1);

            for (int i = 1; i <= COUNT; i++)
            {
                double X_new = x1 + offset_x * i;
                double Y_new = GetY(X_new);

                double d = Math.Sqrt((X_new - X_old) * (X_new - X_old) + (Y_new - Y_old) * (Y_new - Y_old));

                X_old = X_new;
                Y_old = Y_new;

                length_curr += d;

                // Returns the first sample past the target, so the answer is snapped to the (x2 −
                // x1)/1800 grid rather than interpolated.
                if (length_curr > length_target)
                {
                    return new FeatPoint(X_new, Y_new);
                }
            }
            // Reached when the target is never exceeded, as with a fraction of 1 or more; the end
            // point is returned.
            return new FeatPoint(x2, GetY(x2));
        }

        /// <summary>
        /// 根据点距离左侧曲线长度与左右侧曲线长总长度的比例计算点的位置.
        /// </summary>
        public FeatPoint CalcPointPosi(FeatPoint pt1, FeatPoint pt2, double length_ratio)
        {
            return CalcPointPosiByX(pt1.X, pt2.X, length_ratio);
        }

        /// <summary>
        /// 根据X坐标计算该点距离左侧曲线长度与左右侧曲线长总长度的比例.
        /// </summary>        
        public double CalcPointRatioByX(double x1, double x2, double x_center)
        {
            // Because CalcCurveLengthByX swaps its ends, a point left of x1 still yields a
            // positive left length. Equal x1 and x2 give 0/0, which is NaN.
            double curve_lenth = CalcCurveLengthByX(x1, x2);
            double curve_lenth_left = CalcCurveLengthByX(x1, x_center);
            return curve_lenth_left / curve_lenth;
        }
        /// <summary>
        /// 根据X坐标计算点距离左侧曲线长度与左右侧曲线长总长度的比例.
        /// </summary>        
        public double CalcPointRatio(FeatPoint pt1, FeatPoint pt2, double x_center)
        {
            // Same as CalcPointRatioByX, taking the end X values from points.
            double curve_lenth = CalcCurveLengthByX(pt1.X, pt2.X);
            double curve_lenth_left = CalcCurveLengthByX(pt1.X, x_center);
            return curve_lenth_left / curve_lenth;
        }
    }

}
