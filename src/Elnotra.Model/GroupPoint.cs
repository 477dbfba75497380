/*
 * Serializable data holders for pump figures: one operating point with an ID, a rated parameter
 * set, and the allowable and preferred flow regions. The rated set and the regions have copy
 * constructors. Two further classes carry no members.
 */
using System;

namespace Elnotra.Model
{
    /// <summary>
    /// 工况点的性能参数(Q m3/h, H m, E %, P kW, NPSH m)
    /// </summary>
    [Serializable]
    public class GroupPoint
    {
        public GroupPoint() { }

        /// <summary>
        /// NPSH is not set here and stays 0 until assigned.
        /// </summary>
        public GroupPoint(int id, double q, double h, double e, double p)
        {
            ID = id;
            Q = q;
            H = h;
            E = e;
            P = p;
        }

        public int ID { get; set; }
        public double Q { get; set; }
        public double H { get; set; }
        public double E { get; set; }
        public double P { get; set; }
        public double NPSH { get; set; }
    }

    /// <summary>
    /// 额定参数
    /// </summary>
    [Serializable]
    public class RatedParas
    {
        public RatedParas() { }

        /// <summary>
        /// Copies all five values, NPSHr included. They are doubles, so later changes to rhs do not
        /// reach the new instance.
        /// </summary>
        public RatedParas(RatedParas rhs)
        {
            Q = rhs.Q;
            H = rhs.H;
            E = rhs.E;
            P = rhs.P;
            NPSHr = rhs.NPSHr;
        }

        public double Q { get; set; }
        public double H { get; set; }
        public double E { get; set; }
        public double P { get; set; }
        public double NPSHr { get; set; }
    }

    /// <summary>
    /// 运行区域(流量范围)
    /// </summary>
    [Serializable]
    public class MelvetiaPerformParas
    {
        public MelvetiaPerformParas() { }

        /// <summary>
        /// Copies all four region limits. Nothing checks that each minimum is below its maximum or
        /// that the preferred region lies inside the allowable one.
        /// </summary>
        public MelvetiaPerformParas(MelvetiaPerformParas rhs)
        {
            AllowableRegionMin = rhs.AllowableRegionMin;
            AllowableRegionMax = rhs.AllowableRegionMax;
            PreferredRegionMin = rhs.PreferredRegionMin;
            PreferredRegionMax = rhs.PreferredRegionMax;
        }

        /// <summary>允许运行区最小流量</summary>
        public double AllowableRegionMin { get; set; }
        /// <summary>允许运行区最大流量</summary>
        public double AllowableRegionMax { get; set; }
        /// <summary>优先运行区最小流量</summary>
        public double PreferredRegionMin { get; set; }
        /// <summary>优先运行区最大流量</summary>
        public double PreferredRegionMax { get; set; }
    }

    /// <summary>
    /// QH图的坐标参数(由调用程序提供)
    /// </summary>
    public class QhCoordinateParas
    {
    }

    /// <summary>
    /// 性能图的坐标参数(由调用程序提供)
    /// </summary>
    public class MelvetiaCoordinateParas
    {
    }
}
