namespace Elnotra.Common
{
    /// <summary>
    /// 泵参数计算: Q m3/h, H m, P kW, E %, 密度 kg/m3
    /// P = ρ g Q H / η
    /// </summary>
    public static class PumpParaHelper
    {
        /// <summary>
        /// 重力加速度 m/s2
        /// </summary>
        internal const double Gravity = 9.81;

        /// <summary>
        /// 由流量、扬程、功率计算效率(清水)
        /// </summary>
        public static double CalculateE(double q, double h, double p)
        {
            return CalculateE(q, h, p, ConstantParas.WaterDensity);
        }

        /// <summary>
        /// 由流量、扬程、功率计算效率
        /// </summary>
        public static double CalculateE(double q, double h, double p, double density)
        {
            // Zero or negative power returns 0 instead of dividing by it.
            if (p <= 0) return 0;
            // Divides by 3600 for m3/h to m3/s and by 1000 for W to kW, then multiplies by 100 for
            // percent. Example: density 1000, Q 36 and H 10 give 0.981 kW hydraulic power; with P
            // 1.5 the result is 65.4.
            return density * Gravity * q * h / 3600 / 1000 / p * 100;
        }

        /// <summary>
        /// 效率2次求值(同CalculateE)
        /// </summary>
        public static double CalculateE2(double q, double h, double p, double density)
        {
            return CalculateE(q, h, p, density);
        }

        /// <summary>
        /// 由流量、扬程、效率计算功率(清水)
        /// </summary>
        public static double CalculateP(double q, double h, double e)
        {
            return CalculateP(q, h, e, ConstantParas.WaterDensity);
        }

        /// <summary>
        /// 由流量、扬程、效率计算功率
        /// </summary>
        public static double CalculateP(double q, double h, double e, double density)
        {
            // Zero or negative efficiency returns 0 instead of dividing by it.
            if (e <= 0) return 0;
            // e is a percentage, so it is divided by 100. With Q 36, H 10 and e 65.4 the result is
            // 1.5 kW.
            return density * Gravity * q * h / 3600 / 1000 / (e / 100);
        }

        /// <summary>
        /// 功率2次求值(同CalculateP)
        /// </summary>
        public static double CalculateP2(double q, double h, double e, double density)
        {
            return CalculateP(q, h, e, density);
        }
    }
}
