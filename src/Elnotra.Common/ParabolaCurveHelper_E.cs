using Elnotra.Model;

namespace Elnotra.Common
{
    public class ParabolaCurveHelper_E
    {

        #region 根据 H-Q 曲线计算 Hobj
        ///// <summary>
        ///// 计算特性曲线 K. 过简化点， H = F(Q) 为二元一次
        ///// 有两种情况
        ///// 方程式为  H = K*Q*Q; 
        ///// 方程式为  H = K*Q*Q -2*K*pt.X*Q; 
        ///// </summary>
        public static bool GetCurvePara(FeatPoint pt1, FeatPoint pt2, out double K, out double B)
        {
            //H = K*Q*Q  + B*Q;
            double H1 = pt1.Y;
            double Q1 = pt1.X;
            double H2 = pt2.Y;
            double Q2 = pt2.X;

            // Fits H = K*Q^2 + B*Q through two points. Q1 and Q2 must be nonzero and distinct, or
            // the division gives Infinity or NaN while the method still returns true.
            K = (H1 * Q2 - H2 * Q1) / (Q1 * Q1 * Q2 - Q2 * Q2 * Q1);
            B = (H1 * Q2 * Q2 - H2 * Q1 * Q1) / (Q1 * Q2 * Q2 - Q2 * Q1 * Q1);
            return true;
        }


        public static bool GetCurveParaByBEP(FeatPoint wrkPt, double bep_q, out double bep_eta, out double K, out double B)
        {
            //H = K*Q*Q  + B*Q;
            K = wrkPt.Y / (wrkPt.X * wrkPt.X - 2 * bep_q * wrkPt.X);
            B = -2 * K * bep_q;
            bep_eta = K * bep_q * bep_q + B * bep_q;
            return true;
        }
        #endregion ##################################################################

    }
}
