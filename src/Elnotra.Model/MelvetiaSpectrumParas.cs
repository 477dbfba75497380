/*
 * Holds the flow coverage range and change-ratio limits of a pump series spectrum, and converts
 * them to and from a comma-separated string. The string constructor parses six or seven fields,
 * and ToDsString always writes seven, using −1 when no valid maximum exists, so a written string
 * parses back to the same values. ToParameter returns null for empty or invalid input.
 * ToMelvetiaPerformParas returns null for empty input or an ID of 0, and otherwise maps the flow
 * range onto performance regions.
 */
using System;
using System.Globalization;
using System.Linq;

using Elnotra.Common;

namespace Elnotra.Model
{
    /// <summary>
    /// 离心泵系列曲线参数
    /// </summary>
    [Serializable]
    public class MelvetiaSpectrumParas
    {
        /// <summary>
        /// 是否为无效参数
        /// </summary>
        public bool IsEmpty = false;

        /// <summary>
        /// 参考泵的ID
        /// </summary>
        public long ID = 0;

        /// <summary>
        /// 系列型谱的类型(转速/切割)
        /// </summary>
        public int SpectrumType = (int)eSpectrumType.Speed ;

        /// <summary>
        /// 计算类型(详细计算、快速计算)
        /// </summary>
        public int CalculateType = 200;

        /// <summary>
        /// 覆盖范围的最小流量
        /// </summary>
        public double RangeMinQ = 0.0;

        /// <summary>
        /// 覆盖范围的最大流量
        /// </summary>
        public double RangeMaxQ = 0.0;

        /// <summary>
        ///  变换区间的最小比例 
        ///  转速比ns/ns min 或直径比D2/D2 min
        /// </summary>
        public double ChangeMin = 0.0;

        /// <summary>
        ///  变换区间的最大比例 
        ///  转速比ns/ns max 或直径比D2/D2 max
        /// </summary>
        public double? ChangeMax = null;

        /// <summary>
        /// Leaves the field defaults in place (IsEmpty false, ID 0, ChangeMax null); Clone uses
        /// this constructor before assigning every field.
        /// </summary>
        public MelvetiaSpectrumParas() { }
        /// <summary>
        /// 构造函数
        /// </summary>
        public MelvetiaSpectrumParas(string strPara)
        {
            // A null or empty string returns with the defaults, so IsEmpty stays false while ID
            // stays 0; callers such as ToParameter therefore also test ID.
            if (string.IsNullOrEmpty(strPara))
            {
                return;
            }

            // 解析参数的值
            var allValues = strPara.Split(',');
            var Count = allValues.Count();
            // With fewer than six fields the object is marked empty. Example: "5,1,200,10,100" has
            // five fields, so the result is IsEmpty true and ID 0.
            if (Count < 6)
            {
                IsEmpty = true;
                ID = 0;
                return;
            }

            IsEmpty = false;
            // Non-numeric fields make Convert throw. The three integers use the current culture,
            // but the doubles use the invariant culture, so "0.8" parses the same under any
            // locale.
            ID = Convert.ToInt64(allValues[0]);
            SpectrumType = Convert.ToInt32(allValues[1]);
            CalculateType = Convert.ToInt32(allValues[2]);
            RangeMinQ = Convert.ToDouble(allValues[3], CultureInfo.InvariantCulture);
            RangeMaxQ = Convert.ToDouble(allValues[4], CultureInfo.InvariantCulture);
            ChangeMin = Convert.ToDouble(allValues[5], CultureInfo.InvariantCulture);

            // Only exactly seven fields supply a maximum, and more than seven leave it null. A
            // seventh value not above ChangeMin, such as the "−1" written by ToDsString with a
            // positive ChangeMin, keeps ChangeMax null.
            if (Count == 7)
            {
                double dMax = Convert.ToDouble(allValues[6], CultureInfo.InvariantCulture);
                if (dMax > ChangeMin)
                {
                    ChangeMax = dMax;
                }
            }
            else
            {
                ChangeMax = null;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MelvetiaSpectrumParas(MelvetiaSpectrumParas rhs)
        {
            // A null source yields an empty instance with ID 0 and the other fields at their
            // defaults.
            if (rhs == null)
            {
                IsEmpty = true;
                ID = 0;
                return;
            }

            IsEmpty = rhs.IsEmpty;

            ID = rhs.ID;
            SpectrumType = rhs.SpectrumType;
            CalculateType = rhs.CalculateType;
            RangeMinQ = rhs.RangeMinQ;
            RangeMaxQ = rhs.RangeMaxQ;
            ChangeMin = rhs.ChangeMin;
            ChangeMax = rhs.ChangeMax;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public MelvetiaSpectrumParas Clone()
        {
            // Copies the same eight fields as the copy constructor.
            return new MelvetiaSpectrumParas()
            {
                IsEmpty = IsEmpty,
                ID = ID,
                SpectrumType = SpectrumType,
                CalculateType = CalculateType,
                RangeMinQ = RangeMinQ,
                RangeMaxQ = RangeMaxQ,
                ChangeMin = ChangeMin,
                ChangeMax = ChangeMax
            };
        }

        /// <summary>
        /// 转变为数据库的字符串格式
        /// </summary>
        public string ToDsString()
        {
            // Mirrors the parser: a maximum is written only when it exceeds ChangeMin. Example
            // output without one: "12,1,200,10.5,100,0.8,−1", which parses back with ChangeMax
            // null as long as ChangeMin is at least −1.
            if (ChangeMax != null && ChangeMax.Value > ChangeMin)
            {
                return string.Join(",", new string[] {
                    ID.ToString(),SpectrumType.ToString() , CalculateType.ToString(),
                    RangeMinQ.ToString(CultureInfo.InvariantCulture), RangeMaxQ.ToString(CultureInfo.InvariantCulture),
                    ChangeMin.ToString(CultureInfo.InvariantCulture) ,ChangeMax.Value.ToString(CultureInfo.InvariantCulture) });
            }
            else
            {
                return string.Join(",", new string[] {
                    ID.ToString(),SpectrumType.ToString() , CalculateType.ToString(),
                    RangeMinQ.ToString(CultureInfo.InvariantCulture), RangeMaxQ.ToString(CultureInfo.InvariantCulture),
                    ChangeMin.ToString(CultureInfo.InvariantCulture) , "-1"});
            }
        }

        /// <summary>
        /// 由当前字符串格式转换为型谱参数
        /// </summary>
        /// <param name="strPara"></param>
        /// <returns></returns>
        public static MelvetiaSpectrumParas ToParameter(string strPara)
        {
            // Returns null for empty text, for fewer than six fields (IsEmpty), or for an ID of 0.
            if (string.IsNullOrEmpty(strPara))
            {
                return null;
            }

            var ret = new MelvetiaSpectrumParas(strPara);
            if (ret.ID == 0 || ret.IsEmpty)
            {
                return null;
            }
            return ret;
        }

        /// <summary>
        /// 由当前字符串格式转换为性能参数
        /// </summary>
        /// <returns></returns>
        public static MelvetiaPerformParas ToMelvetiaPerformParas(string strPara)
        {
            if (string.IsNullOrEmpty(strPara))
            {
                return null;
            }

            var ret = new MelvetiaSpectrumParas(strPara);
            // Only ID is tested here; the constructor sets ID to 0 whenever it marks the object
            // empty, so empty input also ends up null.
            if (ret.ID == 0)
            {
                return null;
            }

            // Both the allowable and the preferred regions take the same flow range; ChangeMin,
            // ChangeMax and the type fields are not used.
            return new MelvetiaPerformParas()
            {
                AllowableRegionMin = ret.RangeMinQ,
                AllowableRegionMax = ret.RangeMaxQ,

                PreferredRegionMin = ret.RangeMinQ,
                PreferredRegionMax = ret.RangeMaxQ
            } ;
        }
    }
}
