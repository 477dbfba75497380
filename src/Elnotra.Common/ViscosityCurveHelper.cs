/*
 * Base class and factory for viscosity correction of pump curves. Build picks the subclass for a
 * correction method. Every virtual overload here returns null (and null coefficients), so only the
 * overloads a subclass overrides produce curves. The last overload runs the coefficient-based
 * overload and then amends its QH curve at a second point.
 */
using Elnotra.Model;

namespace Elnotra.Common
{
    public class ViscosityCurveHelper
    {
        /// <summary>
        /// The protected constructor means instances come only from Build or from subclasses.
        /// </summary>
        protected ViscosityCurveHelper() { }
        /// <summary>
        /// SH3014 is also returned for any method other than ANSI_967_83.
        /// </summary>
        public static ViscosityCurveHelper Build(eViscosityCorrectMethod method)
        {
            if (method == eViscosityCorrectMethod.SH3014)
            {
                return new ViscosityCurveSH3014Helper();
            }
            else if (method == eViscosityCorrectMethod.ANSI_967_83)
            {
                return new ViscosityCurveANSI967Helper();
            }
            return new ViscosityCurveSH3014Helper();
        }


        public virtual MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH, double Viscosity, double Density, double Speed, MelvetiaCurveGroupExpress WaterCurveGrp, FeatPoint ForceViscoPt, int PumpStageNumber, bool IsSxp)
        {
            return null;
        }
        public virtual MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH, double Viscosity, double Density, double Speed, MelvetiaCurveGroupExpress WaterCurveGrp, FeatPoint forceViscoPt, int PumpStageNumber, bool IsSxp, out ViscosityCorrectCoeff visCorCoeff)
        {
            visCorCoeff = null;
            return null;
        }

 
        public virtual MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH, double Viscosity, double Density, double Speed, MelvetiaCurveGroupExpress WaterCurveGrp, int PumpStageNumber, bool IsSxp)
        {
            return null;
        }
        public virtual MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH, double Viscosity, double Density, double Speed, MelvetiaCurveGroupExpress WaterCurveGrp, int PumpStageNumber, bool IsSxp, out ViscosityCorrectCoeff visCorCoeff)
        {
            visCorCoeff = null;
            return null;
        }

        public virtual MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH, double Viscosity, double Density, double Speed, MelvetiaCurveGroupExpress WaterCurveGrp, FeatPoint waterCoeffViscoPt, ViscosityCorrectCoeff visCorCoeff)
        {
            return null;
        }

        public virtual MelvetiaCurveGroupExpress Water2NianDu(double RatedQ, double RatedH, double Viscosity, double Density, double Speed, MelvetiaCurveGroupExpress WaterCurveGrp,
            FeatPoint waterCoeffPt, FeatPoint jiezhiCoeffPt, ViscosityCorrectCoeff visCorCoeff)
        {
            // This is a virtual call, so a subclass override of the coefficient overload produces
            // the result that is amended here.
            MelvetiaCurveGroupExpress result = Water2NianDu(RatedQ, RatedH, Viscosity, Density, Speed, WaterCurveGrp, waterCoeffPt, visCorCoeff);
            if (jiezhiCoeffPt == null)
            {
                return result;
            }
            else
            {
                // Only QH is amended; QE, QP and NPSH pass through, and NPSHmin is not copied.
                CurveExpress tmpAmend = AmendCurveHelper.ByOnePointY1(result.CurveExpressQH, jiezhiCoeffPt, 100);
                return new MelvetiaCurveGroupExpress()
                {
                    CurveExpressQH = new CurveExpress(tmpAmend),
                    CurveExpressQE = result.CurveExpressQE,
                    CurveExpressQP = result.CurveExpressQP,
                    CurveExpressNPSH = result.CurveExpressNPSH,
                };
            }
        }



    }
}
