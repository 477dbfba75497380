/*
 * Adds a Guid and an optional display name to a ThroughParaCurve so it can be identified and shown
 * by name. Building from a curve copies its fields and assigns a new Guid, and Clone then
 * overwrites that Guid to keep the source's identity.
 */
using System;
using Elnotra.Common;

namespace Elnotra.Model
{
    /// <summary>
    /// 带Id的判断
    /// </summary>
    [Serializable]
    public class ThroughParaIdCurve : ThroughParaCurve, ICloneable
    {
        public Guid GID;
        public string DispName;

        public ThroughParaIdCurve()
            : base()
        {

        }
        public ThroughParaIdCurve(ThroughParaCurve curve)
            : this()
        {
            GID = Guid.NewGuid();
            CurvePara = curve.CurvePara;
            PointInfo = curve.PointInfo;
            IsClosed = curve.IsClosed;
            DispTension = curve.DispTension;
        }


        public override string ToString()
        {
            if(!string.IsNullOrEmpty(DispName))
            {
                return DispName;
            }

            // Without a display name, CurvePara is formatted with one decimal and group separators
            // in the current culture; for example, 1234.56 becomes 1,234.6 in an English culture.
            return CurvePara.ToString("N1");
        }

        public new ThroughParaIdCurve Clone()
        {
            return new ThroughParaIdCurve(this) { GID = GID, DispName = DispName };
        }
        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
