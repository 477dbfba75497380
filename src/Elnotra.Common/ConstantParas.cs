namespace Elnotra.Common
{
    /// <summary>
    /// 常量
    /// </summary>
    public static class ConstantParas
    {
        /// <summary>
        /// 清水密度 kg/m3
        /// </summary>
        public const double WaterDensity = 1000;
    }
}
