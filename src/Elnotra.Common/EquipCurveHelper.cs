/*
 * Finds where an H-Q curve meets the parabola through a design point and builds an EquipCurveParas
 * ending at that meeting point. The shorter CalcEquipCurve overloads supply defaults (zero-flow
 * head 0, no extension, 11 fit points) and all lead to the full overload. That overload asks
 * GetSectPoint for the intersection. GetSectPoint hands the search to ParabolaCurveHelper_H on the
 * curve extended by a ratio, 1.15 unless a ratio is given. It turns a failed or out-of-range hit
 * into null, which CalcEquipCurve passes on as a null result.
 */
using Elnotra.Model;

namespace Elnotra.Common
{
    public class EquipCurveHelper
    {
        /// <summary>
        /// 计算设备特性曲线 H-Q
        /// </summary>
        public static EquipCurveParas CalcEquipCurve( CurveExpress CurveExpressQH, FeatPoint designPoint, out FeatPoint sectPoint)
        {
            return CalcEquipCurve(CurveExpressQH, designPoint, 0, false, 11, out sectPoint);
        }
        public static EquipCurveParas CalcEquipCurve(CurveExpress CurveExpressQH, FeatPoint designPoint, double equipCurveZeroH, out FeatPoint sectPoint)
        {
            return CalcEquipCurve(CurveExpressQH, designPoint, equipCurveZeroH, false, 11, out sectPoint);
        }
        public static EquipCurveParas CalcEquipCurve(CurveExpress CurveExpressQH, FeatPoint designPoint, double equipCurveZeroH, bool isExendCurve, int fitPointNum, out FeatPoint sectPoint)
        {
            // sectPoint is assigned before the null check, so the out parameter is always set, to
            // null when no intersection was found.
            sectPoint = GetSectPoint(CurveExpressQH, designPoint, equipCurveZeroH);
            if (sectPoint == null)
            {
                return null;
            }

            if (isExendCurve)
            {
                //特性曲线为 1.15 的 CurveExpressQH.RangeMax , 小于设计点，所以调整
                //截取点在设计点左侧，为了避免出现反曲线，则以设计点为特性曲线截止点。

                FeatPoint calcPoint = designPoint;
                // With extension, the point with the larger X becomes the curve end. For example,
                // an intersection at Q=80 with a design point at Q=100 builds the curve up to the
                // design point.
                if (sectPoint.X > designPoint.X)
                {
                    calcPoint = sectPoint;
                }
                else
                {
                    calcPoint = designPoint;
                }
                EquipCurveParas equip_curve = new EquipCurveParas(equipCurveZeroH, calcPoint, fitPointNum);
                return equip_curve;
            }
            else
            {
                // Without extension the curve always ends at the intersection, even when it lies
                // left of the design point.
                EquipCurveParas equip_curve = new EquipCurveParas(equipCurveZeroH, sectPoint, fitPointNum);
                return equip_curve;

            }
        }

        /// <summary>
        /// 计算特性曲线计算长度, 在默认情况下，从曲线极限点 延长 15% 进行计算。
        /// </summary>
        /// <param name="CurveExpressQH"></param>
        /// <param name="designPoint"></param>
        /// <param name="equipCurveZeroH"></param>
        public static FeatPoint GetSectPoint(CurveExpress CurveExpressQH, FeatPoint designPoint, double equipCurveZeroH)
        {
            double ratioExtend = 1.15;
            FeatPoint skEquipCurve = ParabolaCurveHelper_H.GetSectPoint(CurveExpressQH, designPoint, equipCurveZeroH, ratioExtend);

            //取点失败
            if (skEquipCurve == null || skEquipCurve.IsZeroPt())
            { 
                // ParabolaCurveHelper_H reports a miss as a (0,0) point, so both null and a zero
                // point count as failure here.
                return null;
            }

            //取点超过设计范围
            if (skEquipCurve.X > CurveExpressQH.RangeMax * ratioExtend)
            {
                // Rejects hits past the extended range. With RangeMax 100 and ratio 1.15, an
                // intersection at Q=120 exceeds 115 and returns null.
                return null;
            }

            return skEquipCurve;
        }
        /// <summary>
        /// Same checks as the 1.15 overload, but the caller's ratio sets both how far the curve is
        /// extended and the upper X limit.
        /// </summary>
        public static FeatPoint GetSectPoint(CurveExpress CurveExpressQH, FeatPoint DesignPoint, double equipCurveZeroH, double ratioExtend)
        {
            FeatPoint skEquipCurve = ParabolaCurveHelper_H.GetSectPoint(CurveExpressQH, DesignPoint, equipCurveZeroH, ratioExtend);

            //取点失败
            if (skEquipCurve == null || skEquipCurve.IsZeroPt())
            {
                return null;
            }

            //取点超过设计范围
            if (skEquipCurve.X > CurveExpressQH.RangeMax * ratioExtend)
            {
                return null;
            }
            return skEquipCurve;
        }
    }
}
