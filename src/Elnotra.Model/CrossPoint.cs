/*
 * Turns a design point and relative flow and head tolerances into a rectangle around that point.
 * The tolerances come either from explicit values or from an acceptance grade.
 */
using System;

namespace Elnotra.Model
{
    /// <summary>
    /// 验收等级(GB/T 3216, ISO 9906)
    /// </summary>
    public enum eToleranceGrade
    {
        /// <summary>
        /// 2B级: 流量±8%, 扬程±5%
        /// </summary>
        VAL02AB = 0
    }

    /// <summary>
    /// 工况点的容差(相对值)
    /// </summary>
    [Serializable]
    public class PointToleranceParas
    {
        /// <summary>
        /// 流量容差
        /// </summary>
        public double ToleranceQ { get; set; }

        /// <summary>
        /// 扬程容差
        /// </summary>
        public double ToleranceH { get; set; }
    }

    /// <summary>
    /// 工况点的容差范围
    /// </summary>
    public class CrossPoint
    {
        public CrossPoint(FeatPoint designPoint, PointToleranceParas toleranceParas)
        {
            SetRange(designPoint, toleranceParas.ToleranceQ, toleranceParas.ToleranceH);
        }

        public CrossPoint(FeatPoint designPoint, eToleranceGrade toleranceGrade)
        {
            // The grade value is not read: every grade gives ±8% flow and ±5% head. Example:
            // design (100, 40) gives X 92..108 and Y 38..42.
            SetRange(designPoint, 0.08, 0.05);
        }

        void SetRange(FeatPoint designPoint, double toleranceQ, double toleranceH)
        {
            // Tolerances are fractions, so 0.08 means 8%. For a negative coordinate the minimum
            // ends up above the maximum.
            MinX = designPoint.X * (1 - toleranceQ);
            MaxX = designPoint.X * (1 + toleranceQ);
            MinY = designPoint.Y * (1 - toleranceH);
            MaxY = designPoint.Y * (1 + toleranceH);
        }

        public double MinX { get; set; }
        public double MaxX { get; set; }
        public double MinY { get; set; }
        public double MaxY { get; set; }
    }
}
