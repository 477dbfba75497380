/*
 * Adds a CurvePara value to CurveExpress and gives it three ways in and out. The string
 * constructor parses a comma-separated string and ToDsString writes one. GetObjectData and the
 * protected constructor handle ISerializable. The copy constructors back Clone. ToParameter wraps
 * the string constructor and turns a string that fails to parse into null. The nested Comparer
 * orders by CurvePara, treating values within 0.0001 as equal.
 */
#define TraceError

#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Elnotra.Model;
using Elnotra.Common;

#endregion

namespace Elnotra.Model
{
    /// <summary>
    /// 带流量参数的曲线表达式
    /// </summary>
    [DataContract]
    public class CurveExpressExPara : CurveExpress, ICloneable, IGetFitPointYFunc
    {

        /// <summary>
        /// C流量参数
        /// </summary>
        private double _curvePara;

        #region Construction


        public CurveExpressExPara() { }

        public CurveExpressExPara(CurveExpressExPara rhs)
            : base(rhs)
        {


            this.CurvePara = rhs.CurvePara;

        }

        public CurveExpressExPara(CurveExpress rhs, double CurvePara)
            : base(rhs)
        {
            this.CurvePara = CurvePara;

        }

        /// <summary>
        /// Builds the base curve from the points through CurveExpress(points) before storing
        /// CurvePara.
        /// </summary>
        public CurveExpressExPara(List<FeatPoint> points, double CurvePara) :
            this(new CurveExpress(points), CurvePara)
        {
            this.CurvePara = CurvePara;

        }


        public CurveExpressExPara(string strStore)
        {
            //必须处理参数为null的情况
            if (string.IsNullOrEmpty(strStore))
            {
                // Null or empty input marks the object as null instead of throwing; callers check
                // IsNull or go through ToParameter.
                isNull = true;
                return;
            }

            String[] aryStore =
                strStore.Split(new char[] { ',' });

            int nLength = aryStore.Count();

            // Both layouts need at least eight comma fields; a string with fewer marks the object
            // null and leaves every value at its default.
            if (nLength < 8)
            {

                isNull = true;

                return;
            }


            // A first field starting with "S" selects the tagged layout. CurveExpress parses the
            // whole string, ResetCurve copies that result into this object, and CurvePara is then
            // taken from a "CurvePara:" field.
            if (aryStore[0].StartsWith("S"))
            {

                //中间源过渡转折
                CurveExpress curveExpress = new CurveExpress(strStore);
                ResetCurve(curveExpress);

                //取有效值
                for (int i = 7; i < nLength; i++)
                {

                    // The tag can sit in any field from index 7 onward. If it appears more than
                    // once the last one wins, and if it is absent CurvePara stays 0.
                    if (aryStore[i].StartsWith("CurvePara:"))
                    {

                        this.CurvePara = Convert.ToDouble(aryStore[i].Replace("CurvePara:", ""));
                    }
                }

                return;

            }

            // Positional layout: the power, the range minimum and maximum, four coefficients, then
            // CurvePara at index 7; fields after index 7 are ignored. For example,
            // "2,0,100,50,0.1,-0.01,0,1.0" gives power 2, range 0 to 100 and CurvePara 1.0. A
            // field that is not numeric throws FormatException.
            this.curvePow = Convert.ToInt32(aryStore[0]);
            this.RangeMin = Convert.ToDouble(aryStore[1]);
            this.RangeMax = Convert.ToDouble(aryStore[2]);
            this.Index0 = Convert.ToDouble(aryStore[3]);
            this.Index1 = Convert.ToDouble(aryStore[4]);
            this.Index2 = Convert.ToDouble(aryStore[5]);
            this.Index3 = Convert.ToDouble(aryStore[6]);
            this.CurvePara = Convert.ToDouble(aryStore[7]);

        }




        #endregion

        #region Property

        /// <summary>
        /// 查询用的裁削参数
        /// </summary>
        [DataMember]
        public double CurvePara
        {
            get
            {
                return this._curvePara;
            }
            set
            {
                this._curvePara = value;
            }
        }


        #endregion

        #region ICloneable 成员

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Clones through the copy constructor, which copies the base curve data and CurvePara into
        /// a new instance.
        /// </summary>
        public new CurveExpressExPara Clone()
        {
            return new CurveExpressExPara(this);
        }

        #endregion

        #region Static Method

        public class Comparer : IComparer<CurveExpressExPara>
        {
            public int Compare(CurveExpressExPara left, CurveExpressExPara right)
            {

                if (left == null && right == null)
                {
                    return 0;
                }

                if (left == null && right != null)
                {
                    return -1;
                }

                if (left != null && right == null)
                {
                    return 1;
                }


                // Values closer than ignorePara count as equal: 0.50005 against 0.5 gives 0, while
                // 0.5002 against 0.5 gives 1. Null sorts before any instance.
                if (Math.Abs(left.CurvePara - right.CurvePara) < CurveExpressExPara.ignorePara)
                {
                    return 0;
                }

                if (left.CurvePara > right.CurvePara)
                {
                    return 1;
                }

                return -1;
            }
        }



        private static double ignorePara = 0.0001;


        #endregion

        /// <summary>
        /// 转成字符
        /// </summary>
        /// <returns></returns>
        public string ToDsString()
        {
            return ToDsString(this);
        }

        /// <summary>
        /// 转成字符
        /// </summary>
        /// <param name="express"></param>
        /// <returns></returns>
        public static string ToDsString(CurveExpressExPara express)
        {
            if (express == null)
            {
                return null;
            }


            // Curves marked null give null, which the list writers turn into empty segments that
            // their parsers then drop.
            if (express.IsNull)
            {

                return null;

            }


            // Appends a field tagged "CurvePara:" to the base curve string, which is the same tag
            // the "S" branch of the string constructor looks for when reading.
            return string.Format("{0},CurvePara:{1}", CurveExpress.ToDsString(express), express.CurvePara);
        }

        /// <summary>
        /// 从字符转
        /// </summary>

        /// <returns></returns>
        public static CurveExpressExPara ToParameter(string strExpress)
        {

            // Empty input and strings that parse as null both give null, so a caller needs only a
            // null check.
            if (string.IsNullOrEmpty(strExpress))
            {
                return null;
            }

            CurveExpressExPara result = new CurveExpressExPara(strExpress);

            if (result.IsNull)
            {
                return null;
            }

            return result;
        }

        #region 序列化与反序列化

        protected CurveExpressExPara(SerializationInfo info, StreamingContext context)
        {
            // Reads the schema number that GetObjectData writes first. Every name below must match
            // an AddValue name exactly, or GetInt32 or GetDouble throws SerializationException.
            int schemaVersion = info.GetInt32("schema");
            this.CurvePow = info.GetInt32("CurvePow");
            this.RangeMin = info.GetDouble("RangeMin");
            this.RangeMax = info.GetDouble("RangeMax");
            this.Index0 = info.GetDouble("Index0");
            this.Index1 = info.GetDouble("Index1");
            this.Index2 = info.GetDouble("Index2");
            this.Index3 = info.GetDouble("Index3");
            this.CurvePara = info.GetDouble("CurvePara");




        }

        [System.Security.Permissions.SecurityPermission(
        System.Security.Permissions.SecurityAction.Demand,
        Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            //当前Form已经添加了版本号，反序列化时先判断
            info.AddValue("schema", 11);//版本11


            // Writes, by name, the same eight values that the positional string layout holds; keep
            // this list and the protected constructor in step.
            info.AddValue("CurvePow", CurvePow);
            info.AddValue("RangeMin", RangeMin);
            info.AddValue("RangeMax", RangeMax);
            info.AddValue("Index0", Index0);
            info.AddValue("Index1", Index1);
            info.AddValue("Index2", Index2);
            info.AddValue("Index3", Index3);
            info.AddValue("CurvePara", CurvePara);
        }


        #endregion


    }
}
