/*
 * A plain axis-aligned rectangle given by its X and Y limits; nothing checks that each minimum is
 * below its maximum.
 */
using System;

namespace Elnotra.Model
{
    /// <summary>
    /// 边界范围
    /// </summary>
    [Serializable]
    public class Boundary
    {
        public Boundary() { }

        public Boundary(double minX, double maxX, double minY, double maxY)
        {
            MinX = minX;
            MaxX = maxX;
            MinY = minY;
            MaxY = maxY;
        }

        public double MinX { get; set; }
        public double MaxX { get; set; }
        public double MinY { get; set; }
        public double MaxY { get; set; }
    }
}
