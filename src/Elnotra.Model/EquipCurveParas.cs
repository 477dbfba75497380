/*
 * Holds an equipment's performance curve as a parabola y = coeff·x² + zeroPointH that passes
 * through a point at x = 0 and an end point. SetParabolaPoints stores those two origin points.
 * ResetCurveInfo or ResetCurveInfoByMinY then samples the parabola into CurveInfo, and only
 * ResetCurveInfo also refreshes CurveExpress. Both reset methods do nothing unless Type is 0 and
 * exactly two origin points exist, which is why the parameterised constructor sets the points
 * before resetting.
 */
using System;
using Elnotra.Common;
using System.Collections.Generic;

namespace Elnotra.Model
{
    /// <summary>
    /// 用于表明管路输入的设备的实际表现
    /// </summary>
    public class EquipCurveParas : ICloneable
    {
        private int type = 0; // 0: 抛物线扬程  1: 关系曲线 目前就这两种类型
        
        private List<FeatPoint> _originPoints;
        private List<FeatPoint> _curveInfo; // 抛物线的列表

        /// <summary>
        /// Public field that backs the CurveExpress property, so writes through either one change
        /// the same value.
        /// </summary>
        public CurveExpress _curveExpress;

        public EquipCurveParas()
        {
            
        }
        public EquipCurveParas( double zeroPointH, FeatPoint endPoint, int fitPointNum = 12 ) 
        {
            type = 0;
            SetParabolaPoints( zeroPointH, endPoint );
            ResetCurveInfo( fitPointNum );
        }
        /// <summary>
        /// Shallow copy: the point lists and the CurveExpress object are the same instances as in
        /// rhs, so editing a list through the copy also changes the source.
        /// </summary>
        public EquipCurveParas( EquipCurveParas rhs )
        {
            this.Type = rhs.type;
            this.OriginPoints = rhs.OriginPoints;
            this.CurveInfo = rhs.CurveInfo;
            this.CurveExpress = rhs.CurveExpress;
        }



        #region 基础数据 直接对外接口
        public int Type
        {
            get { return type; }
            set { type = value; }
        }
        public List<FeatPoint> OriginPoints
        {
            get { return _originPoints; }
            set { _originPoints = value; }
        }
        public List<FeatPoint> CurveInfo
        {
            get { return _curveInfo; }
            set { _curveInfo = value; }
        }
        public CurveExpress CurveExpress
        {
            get { return _curveExpress; }
            set { _curveExpress = value; }
        }
        #endregion

        public double ZeroPointH
        {
            // Reads the first origin point's Y and throws when OriginPoints is null or empty, so
            // SetParabolaPoints must run first.
            get { return this.OriginPoints[0].Y; }
        }
        public void SetParabolaPoints( double zeroPointH, FeatPoint endPoint )
        {
            this.type = 0;
            
            OriginPoints = new List<FeatPoint>();
            // Fixing the first point at x = 0 lets the curve use y = coeff·x² + zeroPointH with no
            // linear term.
            OriginPoints.Add( new FeatPoint( 0, zeroPointH ) );
            OriginPoints.Add( endPoint );

        }
        public void ResetCurveInfo( int fitPointNum )
        {
            if( type != 0)
            {
                return;
            }
            if( OriginPoints == null || OriginPoints.Count != 2)
            {
                return;
            }
            double minY = OriginPoints[0].Y;
            FeatPoint fp = OriginPoints[1];


            List<FeatPoint> points = new List<FeatPoint>();
            
            // For example, a zero-point head of 50 and an end point of (10, 30) give coeff = -0.2,
            // so y = -0.2x² + 50 passes through both points.
            double coeff = (fp.Y - minY) / ( fp.X * fp.X);
            
            double xStart = 0;
            double xEnd = fp.X;

            // Samples fitPointNum points from 0 to the end point's x inclusive; fitPointNum must
            // be at least 2 for the step to be finite.
            double step = (xEnd - xStart) / ( fitPointNum - 1 );
            for (int i = 0; i < fitPointNum; i++)
            {
                double x = step * i + xStart ;
                double y = coeff * x * x + minY;

                points.Add(new FeatPoint(x, y));
            }


            CurveInfo = points;
            CurveExpress = CurveExpressConver.ToParameter(points); 

        }
        /// <summary>
        /// Returns the same coefficient that ResetCurveInfo computes, without sampling, and 0 when
        /// the origin points are not set.
        /// </summary>
        public double ParabolaCoeff
        {
            get
            {
                if (OriginPoints == null || OriginPoints.Count != 2)
                {
                    return 0;
                }
                double minY = OriginPoints[0].Y;
                FeatPoint fp = OriginPoints[1];


                List<FeatPoint> points = new List<FeatPoint>();
                
                return (fp.Y - minY) / (fp.X * fp.X);
            }
        }

        public void ResetCurveInfoByMinY(int fitPointNum, double minY)
        {
            if (type != 0)
            {
                return;
            }
            // A minY below 0.01 falls back to the full curve starting at x = 0.
            if (minY <0.01)
            {
                ResetCurveInfo(fitPointNum);
                return;
            }

            if (OriginPoints == null || OriginPoints.Count != 2)
            {
                return;
            }


            double yStart = OriginPoints[0].Y;
            FeatPoint fp = OriginPoints[1];


            List<FeatPoint> points = new List<FeatPoint>();


            double coeff = (fp.Y - yStart) / (fp.X * fp.X);

            double xStart = 0;

            // Sampling starts where the parabola reaches minY, found by solving coeff·x² + yStart
            // = minY. For example, yStart 20, coeff 0.5 and minY 28 give xStart = sqrt(16) = 4.
            if(minY > yStart)
            {
                xStart = Math.Sqrt((minY - yStart)/ coeff);
            }

            double xEnd = fp.X;

            double step = (xEnd - xStart) / (fitPointNum - 1);
            for (int i = 0; i < fitPointNum; i++)
            {
                double x = step * i + xStart;
                double y = coeff * x * x + yStart;

                points.Add(new FeatPoint(x, y));
            }


            CurveInfo = points;

        }




        #region Clone
        object ICloneable.Clone()
        {
            return Clone();
        }
        public EquipCurveParas Clone()
        {
            return new EquipCurveParas(this);
        }
        #endregion 
    }
}
