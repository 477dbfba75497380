/*
 * Data holder pairing a working curve group with its calculation method and the WorkD2 and
 * WorkSpeed values, with no logic of its own.
 */
namespace Elnotra.Model
{
    public class MelvetiaWorkCurveParas
    {
        public eXlxpCalcMethod CalcMethod { get; set; }
        public MelvetiaCurveGroupExpress WorkCurveGroup;

        public double WorkD2;
        public double WorkSpeed;
    }
}
