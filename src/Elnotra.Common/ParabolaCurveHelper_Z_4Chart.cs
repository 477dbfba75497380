/*
 * Offers the same arc-length operations as ParabolaCurveHelper_Z, but measures in a 1000×600 chart
 * space instead of real units, so lengths follow the curve's drawn shape. The constructors scale
 * the given point onto the chart corner (1000, 600) and fix the chart parabola k = 600/1000²,
 * which passes through that corner. Real x values are multiplied by _ratio_scale_x before
 * sampling. Points found in chart space are divided back by both ratios in FromChartToReal.
 */
using System;
using Elnotra.Model;

namespace Elnotra.Common
{
    public class ParabolaCurveHelper_Z_4Chart
    {
        /// <summary>
        ///  真实值Y 得到系数K
        /// </summary>
        private double GetK()
        {
            return _k;
        }
        /// <summary>
        /// All scale fields start at 1, so a null point in the constructor leaves identity scales
        /// and k = 1.
        /// </summary>
        private double _k = 1;
        /// <summary>
        /// 图表框宽度
        /// </summary>
        private double _chartWidth = 1000;
        /// <summary>
        /// 图表框高度
        /// </summary>
        private double _chartHeight = 600;

        /// <summary>
        /// 缩放因子
        /// </summary>
        private double _ratio_scale_x = 1;
        /// <summary>
        /// 缩放因子
        /// </summary>
        private double _ratio_scale_y = 1;


        #region 构造函数
        public ParabolaCurveHelper_Z_4Chart(FeatPoint pt)
        {
            if (pt == null)
            {
                return;
            }
            // For example, pt (200, 30) gives ratio_x 5 and ratio_y 20. Chart x 1000 then maps to
            // chart y 600 and real y 600/20 = 30, so the parabola passes through pt.
            _ratio_scale_x = _chartWidth / pt.X;
            _ratio_scale_y = _chartHeight / pt.Y;
            _k = _chartHeight / _chartWidth / _chartWidth;
        }

        /// <summary>
        /// Has no null guard; an x or y of 0 makes the matching scale infinite.
        /// </summary>
        public ParabolaCurveHelper_Z_4Chart(double x, double y)
        {
            _ratio_scale_x = _chartWidth / x;
            _ratio_scale_y = _chartHeight / y;
            _k = _chartHeight / _chartWidth / _chartWidth;
        }

        #endregion
        #region 求解
        /// <summary>
        /// 根据过ＺＥＲＯ点并且通过一点的曲线计算方程式。 Y = kX*X
        /// </summary>
        private double GetY_chart(double x)
        {
            ///计算曲线高度 Y 
            return x * x * _k;
        }

        /// <summary>
        /// 根据过ＺＥＲＯ点并且通过一点的曲线计算方程式。 Y = kX*X
        /// 如果使用图表坐标，得到的X坐标值为用户传入值的　_ratio_scale 倍
        /// </summary>
        private double GetX_chart(double y)
        {
            return Math.Sqrt(y / _k);
        }

        /// <summary>
        /// 根据过ＺＥＲＯ点并且通过一点的曲线计算方程式。 Y = kX*X
        /// 用于返回多项式的 Y 坐标值
        /// </summary>
        public double GetY(double x)
        {
            // Equivalent to y_pt·(x/x_pt)². For example, x=100 maps to chart 500, then 150, then
            // real 7.5, which is 30·0.25.
            double x_chart = x * _ratio_scale_x;
            double y_chart = x_chart * x_chart * _k;
            return y_chart / _ratio_scale_y;
        }
        /// <summary>
        /// 计算曲线长度
        /// </summary>
        public double CalcCurveLengthByX(double real_x_1, double real_x_2)
        {
            //图表系数
            double pt1_x = real_x_1 * _ratio_scale_x;
            // The returned length is in chart units, so it is meaningful only when compared with
            // other lengths from the same instance.
            double pt2_x = real_x_2 * _ratio_scale_x;

            double x1 = pt1_x;
            double x2 = pt2_x;

            // The ends are swapped after scaling, so argument order does not matter.
            if (pt1_x > pt2_x)
            {
                x1 = pt2_x;
                x2 = pt1_x;
            }
            const int COUNT = 1200;
            double offset_x = (x2 - x1) / COUNT;
            double X_old = x1;
            double Y_old = GetY_chart(x1);
            double length = 0;

            for (int i = 1; i <= COUNT; i++)
            {
                double X_new = x1 + offset_x * i;
                double Y_new = GetY_chart(X_new);

                double d = Math.Sqrt((X_new - X_old) * (X_new - X_old) + (Y_new - Y_old) * (Y_new - Y_old));
                X_old = X_new;
                Y_old = Y_new;

                length += d;
            }

            return length;
        }

        /// <summary>
        /// 将图表坐标转为真实坐标
        /// </summary>
        private FeatPoint FromChartToReal(double chart_pt_x, double chart_pt_y)
        {
            return new FeatPoint(chart_pt_x / _ratio_scale_x, chart_pt_y / _ratio_scale_y);
        }
        /// <summary>
        /// 根据点距离左侧曲线长度与左右侧曲线长总长度的比例计算点的位置.
        /// </summary>
        /// <param name="length_ratio">点距离左侧曲线长度与曲线总长度的比例</param>        
        public FeatPoint CalcPointPosiByX(double real_x_1, double real_x_2, double length_ratio)
        {

            //图表系数
            double pt1_x = real_x_1 * _ratio_scale_x;
            // No swap here; the walk runs from the first end toward the second, whichever is
            // larger.
            double pt2_x = real_x_2 * _ratio_scale_x;

            // Tiny fractions return the start point, converted back to real units.
            if (length_ratio < 0.001)
            {
                return FromChartToReal(pt1_x, GetY_chart(pt1_x));
            }
            const int COUNT = 1800;
            double offset_x = (pt2_x - pt1_x) / COUNT;

            double X_old = pt1_x;
            double Y_old = GetY_chart(pt1_x);
            double length_all = 0;

            for (int i = 1; i <= COUNT; i++)
            {
                double X_new = pt1_x + offset_x * i;
                double Y_new = GetY_chart(X_new);

                double d = Math.Sqrt((X_new - X_old) * (X_new - X_old) + (Y_new - Y_old) * (Y_new - Y_old));

                X_old = X_new;
                Y_old = Y_new;

                length_all += d;
            }

            double length_target = length_all * length_ratio;
            double length_curr = 0;
            X_old = pt1_x;
            Y_old = GetY_chart(pt1_x);

            for (int i = 1; i <= COUNT; i++)
            {
                double X_new = pt1_x + offset_x * i;
                double Y_new = GetY_chart(X_new);

                double d = Math.Sqrt((X_new - X_old) * (X_new - X_old) + (Y_new - Y_old) * (Y_new - Y_old));

                X_old = X_new;
                Y_old = Y_new;

                length_curr += d;

                // The first sample past the target is converted back to real coordinates, so the
                // result is snapped to the 1800-step chart grid.
                if (length_curr > length_target)
                {
                    return FromChartToReal(X_new, Y_new);
                }
            }
            // Reached when the fraction is 1 or more; the end point is returned.
            return FromChartToReal(pt2_x, GetY_chart(pt2_x));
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
            // Both lengths are chart-space lengths. When the axes scale differently, this ratio
            // generally differs from ParabolaCurveHelper_Z's real-space ratio for the same points.
            double curve_lenth = CalcCurveLengthByX(x1, x2);
            double curve_lenth_left = CalcCurveLengthByX(x1, x_center);
            return curve_lenth_left / curve_lenth;
        }
        /// <summary>
        /// 根据X坐标计算点距离左侧曲线长度与左右侧曲线长总长度的比例.
        /// </summary>        
        public double CalcPointRatio(FeatPoint pt1, FeatPoint pt2, double x_center)
        {
            // Same computation as CalcPointRatioByX, taking the end X values from points.
            double curve_lenth = CalcCurveLengthByX(pt1.X, pt2.X);
            double curve_lenth_left = CalcCurveLengthByX(pt1.X, x_center);
            return curve_lenth_left / curve_lenth;
        }
        #endregion
    }

}
