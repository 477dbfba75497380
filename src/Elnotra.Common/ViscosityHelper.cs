/*
 * Estimates viscosity correction factors at a pump's best efficiency point. The rated flow and
 * head are converted to US units and folded with the kinematic viscosity into one parameter. Each
 * factor is a quadratic in that parameter, clamped to a fixed range. The second class forwards to
 * the first.
 */
using System;
using Elnotra.Model;

namespace Elnotra.Common
{
    /// <summary>
    /// 粘度换算系数: 美国水力协会(HI)粘度换算图在最高效率点的系数,
    /// 采用Turzo, Takacs, Zsuga(2000)的拟合公式(流量gpm, 扬程ft, 运动粘度cSt)
    /// </summary>
    public static class ViscosityHelper
    {
        /// <summary>
        /// 求换算系数
        /// </summary>
        /// <param name="ratedQ">单级最高效率点流量 m3/h</param>
        /// <param name="ratedH">单级最高效率点扬程 m</param>
        /// <param name="viscosity">运动粘度 cSt(mm2/s)</param>
        public static ViscosityCorrectCoeff GetCoefficient(double ratedQ, double ratedH, double viscosity)
        {
            // 4.402868 US gpm per m3/h and 0.3048 m per ft give the units the fitted formula
            // expects.
            double q_gpm = ratedQ * 4.402868;
            double h_ft = ratedH / 0.3048;
            double y = -7.5946 + 6.6504 * Math.Log(h_ft) + 12.8429 * Math.Log(q_gpm);
            // Math.Log needs positive arguments, so ratedQ, ratedH and viscosity must all be above
            // zero.
            double qs = Math.Exp((39.5276 + 26.5605 * Math.Log(viscosity) - y) / 51.6565);

            return new ViscosityCorrectCoeff()
            {
                KQ = Limit(1.0 - 4.0327e-3 * qs - 1.724e-4 * qs * qs),
                KE = Limit(1.0 - 3.3075e-2 * qs + 2.8875e-4 * qs * qs),
                KH_Q06 = Limit(1.0 - 3.68e-3 * qs - 4.36e-5 * qs * qs),
                KH_Q08 = Limit(1.0 - 4.4723e-3 * qs - 4.18e-5 * qs * qs),
                KH_Q10 = Limit(1.0 - 7.00763e-3 * qs - 1.41e-5 * qs * qs),
                KH_Q12 = Limit(1.0 - 9.01e-3 * qs + 1.31e-5 * qs * qs),
            };
        }

        /// <summary>
        /// 系数限定在(0, 1]
        /// </summary>
        static double Limit(double k)
        {
            // Clamps to [0.01, 1], so a factor never exceeds 1 and never reaches zero.
            return Math.Min(1.0, Math.Max(0.01, k));
        }
    }

    /// <summary>
    /// 按换算标准求粘度换算系数
    /// </summary>
    public static class ViscosityHelper_Water2NianDu
    {
        /// <summary>
        /// SH/T 3014采用HI粘度换算图的系数(与密度、转速无关)
        /// </summary>
        public static ViscosityCorrectCoeff GetCoefficient(eViscosityCorrectMethod method, double q, double h, double viscosity, double density, double speed)
        {
            // method, density and speed are not read; the result depends only on q, h and
            // viscosity.
            return ViscosityHelper.GetCoefficient(q, h, viscosity);
        }
    }
}
