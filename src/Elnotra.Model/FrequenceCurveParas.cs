/*
 * Holds a name, Fr, Speed and two strings, PtQ and PtH, and converts them to and from text. One
 * record is its five fields joined by "::", and a list joins records with "||". The string
 * constructor and ToParamenters parse what the ToDsString overloads produce.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.Serialization;
using Elnotra.Common;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra.Double.Factorization;

namespace Elnotra.Model
{
    /// <summary>
    /// 不同频率下的基准修正参数
    /// </summary>
    [Serializable]
    [DataContract]
    public class FrequenceCurveParas
    {
        public double _fr;
        private double _speed;

        public FrequenceCurveParas()
        {

        }
        /// <summary>
        /// 拷贝构造
        /// </summary>
        /// <param name="rhs"></param>
        public FrequenceCurveParas(FrequenceCurveParas rhs)
        {
            // Copies all five properties, so rhs must not be null.
            Name = rhs.Name;
            Fr = rhs.Fr;
            PtQ = rhs.PtQ;
            PtH = rhs.PtH;
            Speed = rhs.Speed;
        }
        /// <summary>
        /// 由数据库字段构造
        /// </summary>
        /// <param name="strPara"></param>
        public FrequenceCurveParas(string strPara)
        {
            if (string.IsNullOrEmpty(strPara))
            {
                return;
            }

            string[] strs = strPara.Split(new string[] { "::" }, StringSplitOptions.None);
            if (strs.Count() < 5)
            {
                return;
            }
            this.Name = strs[0];
            this.Fr = Convert.ToDouble(strs[1]);
            this.Speed = Convert.ToDouble(strs[2]);
            this.PtQ = strs[3];
            this.PtH = strs[4];
        }

        /// <summary>
        /// Null or empty input gives null, not an object with default values.
        /// </summary>
        public static FrequenceCurveParas ToParamenter(string strStore)
        {
            if (string.IsNullOrEmpty(strStore))
            {
                return null;
            }
            return new FrequenceCurveParas(strStore);
        }
        public static List<FrequenceCurveParas> ToParamenters(string strStore)
        {
            if (string.IsNullOrEmpty(strStore))
            {
                return null;
            }

            // Empty segments, such as one left by a trailing "||", are skipped, and each remaining
            // segment is parsed by the string constructor.
            string[] strs = strStore.Split(new string[] { "||" }, StringSplitOptions.None);
            List<FrequenceCurveParas> list = new List<FrequenceCurveParas>();
            foreach (var str in strs)
            {
                if (string.IsNullOrEmpty(str))
                {
                    continue;
                }
                list.Add(new FrequenceCurveParas(str));
            }
            return list;
        }

        public static string ToDsString(FrequenceCurveParas model)
        {
            if (model == null)
            {
                return "";
            }
            // The field order must match the string constructor: Name, Fr, Speed, PtQ, PtH. A
            // field that contains "::" would shift the fields when parsed.
            return string.Format("{0}::{1}::{2}::{3}::{4}",
                                  model.Name,
                                 model.Fr,
                                  model.Speed,
                                  model.PtQ,
                                  model.PtH);
        }
        /// <summary>
        /// A null or empty list gives "", which ToParamenters turns back into null rather than an
        /// empty list.
        /// </summary>
        public static string ToDsString(List<FrequenceCurveParas> models)
        {
            if (models == null || models.Count() == 0)
            {
                return "";
            }
            List<string> strItems = new List<string>();
            foreach (var item in models)
            {
                strItems.Add(string.Format("{0}::{1}::{2}::{3}::{4}",
                                            item.Name,
                                 item.Fr,
                                  item.Speed,
                                  item.PtQ,
                                  item.PtH));
            }
            return string.Join("||", strItems);
        }
        [DataMember]
        public string Name
        {
            get;
            set;
        }
        [DataMember]
        public double Fr
        {
            get { return _fr; }
            set { _fr = value; }
        }
        [DataMember]
        public double Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }
        [DataMember]
        public string PtQ { get; set; }
        [DataMember]
        public string PtH { get; set; }


        /// <summary>
        /// Shows only Speed, so two entries with equal speeds display the same.
        /// </summary>
        public override string ToString()
        {
            return _speed.ToString();
        }

    }
}
