using System;

namespace Elnotra.Model
{
    /// <summary>
    /// 粘度换算系数(最高效率点, 单级)
    /// </summary>
    [Serializable]
    public class ViscosityCorrectCoeff
    {
        /// <summary>流量系数</summary>
        public double KQ { get; set; }
        /// <summary>效率系数</summary>
        public double KE { get; set; }
        /// <summary>0.6倍流量处扬程系数</summary>
        public double KH_Q06 { get; set; }
        /// <summary>0.8倍流量处扬程系数</summary>
        public double KH_Q08 { get; set; }
        /// <summary>1.0倍流量处扬程系数</summary>
        public double KH_Q10 { get; set; }
        /// <summary>1.2倍流量处扬程系数</summary>
        public double KH_Q12 { get; set; }
    }
}
