/*
 * Converts a ThroughParaCurve to and from its stored string form. It returns null for null or
 * empty input, for a curve without point data, or for text that parses to a curve reporting
 * IsNull.
 */
using Elnotra.Model;
namespace Elnotra.Common
{
    public class EqualParaCurveConver
    {
        public static string ToDsString(ThroughParaCurve curve)
        {
            if (curve == null || curve.PointInfo == null) return null;
            return curve.ToDsString();
        }

        public static ThroughParaCurve ToParameter(string strPara)
        {
            if (string.IsNullOrEmpty(strPara)) return null;
            ThroughParaCurve retCurve = new ThroughParaCurve(strPara);
            if (retCurve.IsNull) return null;
            return retCurve;
        }
    }

}
