/*
 * Holds a spectrum region as up to four point lists (top, bottom, left and right), together with a
 * name, an ID and display settings. A subclass adds a display layer and an original layer. The
 * region constructor picks the top and bottom lists from a set of curves, and the copy
 * constructors, which Clone calls, duplicate each non-null point list through that list's own
 * Clone. Serialization stores only the four point lists, as ToDsString text. The nested Comparer
 * orders layered shapes by the last X of their top curve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Elnotra.Model
{
      /// <summary>
    /// 描述谱的形状
    /// </summary>
    [Serializable]
    public class DjpSpectrumShape : ICloneable
    {
        /// <summary>
        /// GetObjectData writes this under the key "schema", but the deserializing constructor
        /// never reads it back.
        /// </summary>
        public const int schema = 11;

        /// <summary>
        /// 谱的显示样式
        /// </summary>
        public eSpectrumDispStyle SpectrumDispStyle = eSpectrumDispStyle.Solid;

        /// <summary>
        /// 谱的背景色
        /// </summary>
        public System.Drawing.Color BackColor = System.Drawing.Color.White;

        /// <summary>
        /// 区域边界色
        /// </summary>
        public System.Drawing.Color BoudaryColor = System.Drawing.Color.Yellow;
        /// <summary>
        /// Both copy constructors copy this, but it is not serialized.
        /// </summary>
        public float BoudaryWidth = 2;

        public DjpSpectrumShape()
        {

        }
        /// <summary>
        /// Needs at least 3 curves; with fewer, or null, every point list stays null. The top curve
        /// is the one whose first point has the highest Y, and the bottom curve the one with the
        /// lowest. Strict comparisons keep the earlier curve on ties. For first Y values 5, 9 and
        /// 2, top is index 1 and bottom is index 2. Left and right lists are not set here.
        /// </summary>
        public DjpSpectrumShape(List<CurveNameID> regionCurves)
        {
            if (regionCurves == null || regionCurves.Count() < 3)
            {
                return;
            }
            int indexMaxHgtNo = 0;
            int indexMinHgtNo = 0;

            for (int i = 1; i < regionCurves.Count; i++)
            {
                CurveNameID c = regionCurves[i];
                if (c.Points.First().Y > regionCurves[indexMaxHgtNo].Points.First().Y)
                {
                    indexMaxHgtNo = i;
                }
                if (c.Points.First().Y < regionCurves[indexMinHgtNo].Points.First().Y)
                {
                    indexMinHgtNo = i;
                }
            }

            TopCurvePoints = new FeatPointList(regionCurves[indexMaxHgtNo].Points);
            BottomCurvePoints = new FeatPointList(regionCurves[indexMinHgtNo].Points);
        }
        /// <summary>
        /// 克隆构造
        /// </summary>
        /// <param name="rhs"></param>
        public DjpSpectrumShape(DjpSpectrumShape rhs)
        {
            // A null source leaves default colors, style and width and null point lists.
            if (rhs == null)
            {
                return;
            }
            ID = rhs.ID;
            CurveName = rhs.CurveName;
            if (rhs.TopCurvePoints != null)
            {
                TopCurvePoints = rhs.TopCurvePoints.Clone();
            }
            if (rhs.BottomCurvePoints != null)
            {
                BottomCurvePoints = rhs.BottomCurvePoints.Clone();
            }
            if (rhs.LeftCurvePoints != null)
            {
                LeftCurvePoints = rhs.LeftCurvePoints.Clone();
            }
            if (rhs.RightCurvePoints != null)
            {
                RightCurvePoints = rhs.RightCurvePoints.Clone();
            }
            this.BackColor = rhs.BackColor;
            this.BoudaryColor = rhs.BoudaryColor;
            this.BoudaryWidth = rhs.BoudaryWidth;
            this.SpectrumDispStyle = rhs.SpectrumDispStyle;

        }

        public FeatPointList TopCurvePoints
        {
            get;
            set;
        }
        public FeatPointList BottomCurvePoints
        {
            get;
            set;
        }

        public FeatPointList LeftCurvePoints
        {
            get;
            set;
        }

        public FeatPointList RightCurvePoints
        {
            get;
            set;
        }

        public string CurveName
        {
            get;
            set;
        }
        public long ID
        {
            get;
            set;
        }



        #region ICloneable 成员

        public DjpSpectrumShape Clone()
        {
            return new DjpSpectrumShape(this);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion


        #region ISerializable 成员
        /// <summary>
        /// Reads top, bottom, left and right from the keys BasePts, SimularPts, LeftParabolaPts and
        /// RightParabolaPts, which must match GetObjectData. ID, name, colors, style and width stay
        /// at their defaults.
        /// </summary>
        protected DjpSpectrumShape(SerializationInfo info, StreamingContext context)
        {

            TopCurvePoints = new FeatPointList(info.GetString("BasePts"));
            BottomCurvePoints = new FeatPointList(info.GetString("SimularPts"));
            LeftCurvePoints = new FeatPointList(info.GetString("LeftParabolaPts"));
            RightCurvePoints = new FeatPointList(info.GetString("RightParabolaPts"));
        }

        /// <summary>
        /// Writes schema and the four point lists as ToDsString text. ID, name, colors, style and
        /// width are not stored.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("schema", schema);
            info.AddValue("BasePts", TopCurvePoints.ToDsString());
            info.AddValue("SimularPts", BottomCurvePoints.ToDsString());
            info.AddValue("LeftParabolaPts", LeftCurvePoints.ToDsString());
            info.AddValue("RightParabolaPts", RightCurvePoints.ToDsString());

        }

        #endregion

    }
    /// <summary>
    /// 单层的谱曲线数据，附加层级信息
    /// </summary>
    [Serializable]
    public class DjpSpectrumShapeEx : DjpSpectrumShape, ICloneable
    {
        /// <summary>
        /// 层级
        /// </summary>
        public int DispLayer;

        /// <summary>
        /// 原始层级,设计数据编辑色谱界面用
        /// </summary>
        public int OriLayer;

        public DjpSpectrumShapeEx()
        {

        }
        /// <summary>
        /// Repeats the base copy field by field instead of calling the base copy constructor, and
        /// also copies DispLayer and OriLayer. Any change to the base copy must therefore be made
        /// here as well.
        /// </summary>
        public DjpSpectrumShapeEx(DjpSpectrumShapeEx rhs)
        {
            this.ID = (rhs).ID;
            this.CurveName = (rhs).CurveName;
            if ((rhs).TopCurvePoints != null)
            {
                this.TopCurvePoints = (rhs).TopCurvePoints.Clone();
            }
            if ((rhs).BottomCurvePoints != null)
            {
                this.BottomCurvePoints = (rhs).BottomCurvePoints.Clone();
            }
            if ((rhs).LeftCurvePoints != null)
            {
                LeftCurvePoints = (rhs).LeftCurvePoints.Clone();
            }
            if ((rhs).RightCurvePoints != null)
            {
                RightCurvePoints = (rhs).RightCurvePoints.Clone();
            }
            this.DispLayer = (rhs).DispLayer;
            this.OriLayer = (rhs).OriLayer;
            this.BackColor = rhs.BackColor;
            this.BoudaryColor = rhs.BoudaryColor;
            this.BoudaryWidth = rhs.BoudaryWidth;
            this.SpectrumDispStyle = rhs.SpectrumDispStyle;

        }

        /// <summary>
        /// Copies only the base fields, so DispLayer and OriLayer stay 0.
        /// </summary>
        public DjpSpectrumShapeEx(DjpSpectrumShape rhs)
            : base(rhs as DjpSpectrumShape)
        {

        }

        #region ICloneable 成员

        public DjpSpectrumShapeEx Clone()
        {
            return new DjpSpectrumShapeEx(this);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
        /// <summary>
        /// Sorts ascending by the last X of TopCurvePoints and treats differences under 0.0001 as
        /// equal. A null shape sorts before any non-null one. For last X values 10.00005 and 10,
        /// Compare returns 0.
        /// </summary>
        public class Comparer : IComparer<DjpSpectrumShapeEx>
        {
            #region IComparer<DjpSpectrumShapeEx> 成员

            int IComparer<DjpSpectrumShapeEx>.Compare(DjpSpectrumShapeEx left, DjpSpectrumShapeEx right)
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
                    return +1;
                }

                if (Math.Abs(left.TopCurvePoints.Last().X - right.TopCurvePoints.Last().X) < 0.0001)
                {
                    return 0;
                }

                if (left.TopCurvePoints.Last().X > right.TopCurvePoints.Last().X)
                {
                    return 1;
                }
                return -1;
            }

            #endregion
        }
    }
}
