/*
 * Holds a fitted work-point curve together with an angle, a speed and a work point.
 */
namespace Elnotra.Model
{
    public class ZlpWorkCurveParas
    {
        /// <summary>
        /// 工况点拟合后的曲线
        /// </summary>
        public CurveExpress WorkCurve;

        public double PlaceAngle;

        public double WorkSpeed;

        public GroupPoint WorkPoint;
    }
}
