/*
 * Converts flow values between units through m3/h as the common unit. It also converts head
 * between metres of clear water and MPa, using the water density and gravity constants.
 */
using Elnotra.Model;

namespace Elnotra.Common
{
    /// <summary>
    /// 流量单位换算
    /// </summary>
    public static class UnitQHelper
    {
        /// <summary>
        /// 1个单位合多少m3/h
        /// </summary>
        static double ToM3HRatio(UnitQ unit)
        {
            // 1 L/s is 3.6 m3/h and 1 m3/s is 3600 m3/h; any other unit counts as m3/h.
            switch (unit)
            {
                case UnitQ.LS: return 3.6;
                case UnitQ.M3_S: return 3600;
                default: return 1;
            }
        }

        public static double toM3H(UnitQ unit, double value)
        {
            return value * ToM3HRatio(unit);
        }

        public static double toLS(UnitQ unit, double value)
        {
            return Convert(unit, UnitQ.LS, value);
        }

        public static double Convert(UnitQ fromUnit, UnitQ toUnit, double value)
        {
            // Example: 0.01 m3/s to L/s is 0.01 × 3600 / 3.6 = 10.
            return value * ToM3HRatio(fromUnit) / ToM3HRatio(toUnit);
        }
    }

    /// <summary>
    /// 扬程单位换算(按清水)
    /// </summary>
    public static class UnitHHelper
    {
        /// <summary>
        /// 1MPa合多少m水柱
        /// </summary>
        const double MPa2M = 1e6 / (ConstantParas.WaterDensity * PumpParaHelper.Gravity);

        public static double toM(UnitH unit, double value)
        {
            // MPa2M is 1e6 / (1000 × 9.81), about 101.94 m per MPa; any other unit is taken as
            // metres already.
            return unit == UnitH.MPa ? value * MPa2M : value;
        }

        public static double toMPa(UnitH unit, double value)
        {
            return unit == UnitH.MPa ? value : value / MPa2M;
        }
    }
}
