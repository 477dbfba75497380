/*
 * Converts a group of QH, QE, QP, NPSH and NPSHmin curves between point lists, curve expressions,
 * a stored string and a MelvetiaCurveGroupExpress. Each method forwards to
 * MelvetiaCurveGroupExpress. Each ToParameter overload returns null instead of a group for which
 * IsEmpty is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Elnotra.Model;

namespace Elnotra.Common
{
    /// <summary>
    /// 机组曲线组
    /// </summary>
    public class MelvetiaCurveGroupExpressConver
    {
        public static string ToDsString(List<FeatPoint> pointInfoQH, List<FeatPoint> pointInfoQE, List<FeatPoint> pointInfoQP,
            List<FeatPoint> pointInfoNPSH, List<FeatPoint> pointInfoNPSHmin)
        {
            return MelvetiaCurveGroupExpress.ToDsString(pointInfoQH, pointInfoQE, pointInfoQP, pointInfoNPSH, pointInfoNPSHmin);
        }
        public static string ToDsString(CurveExpress pointInfoQH, CurveExpress pointInfoQE, CurveExpress pointInfoQP,
            CurveExpressStartLine pointInfoNPSH, CurveExpressStartLine pointInfoNPSHmin)
        {
            // The group method takes a sixth argument here, which this overload always passes as
            // null.
            return MelvetiaCurveGroupExpress.ToDsString(pointInfoQH, pointInfoQE, pointInfoQP, pointInfoNPSH, pointInfoNPSHmin, null);
        }
        /// <summary>
        /// Unlike the list and expression overloads, this one checks for a null group itself before
        /// forwarding.
        /// </summary>
        public static string ToDsString(MelvetiaCurveGroupExpress express)
        {
            if (express == null) return null;
            return MelvetiaCurveGroupExpress.ToDsString(express);
        }
        public static MelvetiaCurveGroupExpress ToParameter(List<GroupPoint> points)
        {
            // Needs at least three group points before the group is built.
            if (points == null || points.Count < 3) return null;
            MelvetiaCurveGroupExpress ex = new MelvetiaCurveGroupExpress(points);
            if (ex.IsEmpty()) return null;
            return ex;
        }

        public static MelvetiaCurveGroupExpress ToParameter(List<FeatPoint> pointInfoQH, List<FeatPoint> pointInfoQE, List<FeatPoint> pointInfoQP,
           List<FeatPoint> pointInfoNPSH, List<FeatPoint> pointInfoNPSHmin = null)
        {
            // Only the QH list is checked. The other lists go to the constructor as given,
            // including null, and NPSHmin defaults to null.
            if (pointInfoQH == null || pointInfoQH.Count < 3) return null;
            MelvetiaCurveGroupExpress ex = new MelvetiaCurveGroupExpress( pointInfoQH,  pointInfoQE,  pointInfoQP,  pointInfoNPSH,  pointInfoNPSHmin);
            if (ex.IsEmpty()) return null;
            return ex;
        }

        /// <summary>
        /// Takes a fit type for each curve, except that NPSH and NPSHmin share fitTypeNPSH.
        /// </summary>
        public static MelvetiaCurveGroupExpress ToParameter(
            List<FeatPoint> pointInfoQH, eCurveFitType fitTypeQH, List<FeatPoint> pointInfoQE, eCurveFitType fitTypeQE,
            List<FeatPoint> pointInfoQP, eCurveFitType fitTypeQP, List<FeatPoint> pointInfoNPSH, List<FeatPoint> pointInfoNPSHmin ,eCurveFitType fitTypeNPSH)
        {
            if (pointInfoQH == null || pointInfoQH.Count < 3) return null;
            MelvetiaCurveGroupExpress ex = new MelvetiaCurveGroupExpress(pointInfoQH, fitTypeQH, pointInfoQE, fitTypeQE, pointInfoQP, fitTypeQP, pointInfoNPSH, pointInfoNPSHmin, fitTypeNPSH);
            if (ex.IsEmpty()) return null;
            return ex;
        }


        /// <summary>
        /// Parses the stored string form; null or empty text returns null without parsing.
        /// </summary>
        public static MelvetiaCurveGroupExpress ToParameter(string strGroup)
        {
            if (string.IsNullOrEmpty(strGroup)) return null;
            MelvetiaCurveGroupExpress ex = new MelvetiaCurveGroupExpress(strGroup);
            if (ex.IsEmpty()) return null;
            return ex;
        }
    }

}
