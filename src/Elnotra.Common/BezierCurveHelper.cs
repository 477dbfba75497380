/*
 * Fits chains of cubic Bézier segments through ordered feature points and answers geometric
 * queries on them. CreateOpenCurves joins n points (at least four) with n-1 segments whose inner
 * control points come from neighbouring points. CreateCloseCurves wraps around to join the last
 * point back to the first. Most point-list helpers build an open chain first, but the
 * exact-three-point case goes to BezierCurve2 in several of them. Line intersections by X or Y use
 * a nested 0.1/0.01/0.001 parameter scan per segment. The static methods keep no shared state, and
 * each call rebuilds its curves from the points it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnotra.Model;

namespace Elnotra.Common
{
    /// <summary>
    /// 贝塞尔曲线拟合算法
    /// </summary>
    public class BezierCurveHelper
    {
        #region 原始曲线的 创建 贝塞尔曲线数据集
        /// <summary>
        /// 根据原始点生成可控的贝塞尔曲线的,创建开放曲线集
        /// </summary>
        /// <param name="originPoint"></param>
        /// <returns></returns>
        public static List<BezierCurve> CreateOpenCurves(FeatPoint[] originPoint)
        {
            // Needs at least four points; a null or shorter array returns null. Several callers in
            // this class send exactly three points to BezierCurve2 instead.
            if (originPoint == null || originPoint.Count() < 4) return null;

            //公式：LIU Y, LU ZiMing, LIU MinZhi. "B-Control Points of B-Spline Curves Based on Even Number Points Interpolation" . Journal of Mechanical Engineering Vol. 49, No. 3, Feb. 1 2013. p173-178.

            int num = originPoint.Count();
            // aa scales the tangent that places each segment's first inner control point, and bb
            // the one that places its second; both are 0.25.
            double aa = 0.25;//通过调整aa、bb可以调整论文中的κ参数
            double bb = 0.25;

            List<BezierCurve> curveList = new List<BezierCurve>();

            // n points give n-1 segments, with segment i running from P[i] to P[i+1]. The
            // endpoints are the input point objects themselves, so neighbouring segments share the
            // same instance at their joint.
            for (int i = 0; i < num - 1; i++)
            {
                BezierCurve curve = new BezierCurve();
                curve.Point0 = originPoint[i];
                // The first segment has no P[i-1], so its control point sits a quarter of the way
                // along the chord P0→P1. Every other segment steps from P[i] along the chord
                // P[i-1]→P[i+1]. Example with (0,0),(1,1),(3,1),(4,0) at i=1:
                // (1,1)+0.25·((3,1)-(0,0)) = (1.75,1.25).
                if (i == 0)
                {
                    //共有n+1组贝塞尔曲线需要调整,pi:，那么有三个点(x0,y0)、(x1,y1)、(x2,y2)均位于一条直线上
                    double xa0 = originPoint[i].X + aa * (originPoint[i + 1].X - originPoint[i].X);
                    double ya0 = originPoint[i].Y + aa * (originPoint[i + 1].Y - originPoint[i].Y);
                    curve.Point1 = new FeatPoint(xa0, ya0);
                }
                else
                {
                    //第i段任曲线位与P(i-1)Pi之间,其中i=1,2,3,... ,n。则控制点坐标可以表示为
                    double xa = originPoint[i].X + aa * (originPoint[i + 1].X - originPoint[i - 1].X);
                    double ya = originPoint[i].Y + aa * (originPoint[i + 1].Y - originPoint[i - 1].Y);
                    curve.Point1 = new FeatPoint(xa, ya);
                }

                // The last segment has no P[i+2], so its second control point lies a quarter back
                // along P[n-1]→P[n-2]. Otherwise the point is P[i+1]-bb·(P[i+2]-P[i]). In the
                // example, segment 0 gets (1,1)-0.25·(3,1) = (0.25,0.75), the mirror of
                // (1.75,1.25) about (1,1). Because aa equals bb, the joint's two control points
                // are collinear and equidistant, so the tangent carries across.
                if(i==num-2)
                {
                    //第n-1段任曲线位与P(n-1)Pn之间,其中i=1,2,3,... ,n。则控制点坐标可以表示为
                    //共有n+1组贝塞尔曲线需要调整,pn，那么有三个点(xn,yn)、(x(n-1),y(n-1))、(x(n-2),y(n-2))均位于一条直线上
                    double xbn = originPoint[i + 1].X - bb * (originPoint[i + 1].X - originPoint[i].X);
                    double ybn = originPoint[i + 1].Y - bb * (originPoint[i + 1].Y - originPoint[i].Y);
                    curve.Point2 = new FeatPoint(xbn, ybn);
                }
                else
                {
                    //第n-1段任曲线位与P(n-1)Pn之间,其中i=1,2,3,... ,n。则控制点坐标可以表示为
                    double xb = originPoint[i + 1].X - bb * (originPoint[i + 2].X - originPoint[i].X);
                    double yb = originPoint[i + 1].Y - bb * (originPoint[i + 2].Y - originPoint[i].Y);
                    curve.Point2 = new FeatPoint(xb, yb);
                }
                
                // Sharing P[i+1] as this end and as the next segment's start keeps the chain
                // connected.
                curve.Point3 = originPoint[i + 1];

                curveList.Add(curve);
            }

            return curveList;
        }
        #endregion

        #region 封闭曲线的 创建 贝塞尔曲线数据集
        /// <summary>
        /// 根据原始点生成可控的贝塞尔曲线的,创建封闭曲线
        /// </summary>
        /// <param name="originPoint"></param>
        /// <returns></returns>
        public static List<BezierCurve> CreateCloseCurves(FeatPoint[] originPoint)
        {
            // Unlike CreateOpenCurves, there is no minimum count here, and a null array makes
            // Count() throw ArgumentNullException.
            int oriCnt = originPoint.Count();
            // Each control point lands at vertex + t·(translated midpoint − vertex), so t=0 puts
            // it on the vertex and t=1 leaves it on the translated midpoint segment.
            float t = 0.6f; //调整可以改变 贝塞尔曲线控制点和点之间的距离,数越大越远 缺省为0.5 返回0则为circular Spline curve 0.5为 polygon 在以上中间为 
            FeatPointList l = new FeatPointList();
            for (int i = 0; i < oriCnt; i++)
            {
                // j wraps to 0 for the last vertex, so l also holds the midpoint of the closing
                // edge from the last point back to the first.
                int j = (i + 1) % oriCnt;

                double tpX = (originPoint[i].X + originPoint[j].X) / 2.0;
                double tpY = (originPoint[i].Y + originPoint[j].Y) / 2.0;

                l.Add(new FeatPoint(tpX, tpY));
            }

            // c holds two control points per vertex: c[2i] on the side toward the previous vertex
            // and c[2i+1] on the side toward the next. It is pre-filled so the loop below can
            // assign through the indexer.
            FeatPointList c = new FeatPointList();
            for (int i = 0; i < oriCnt * 2; i++)
            {
                c.Add(new FeatPoint(0, 0));
            }

            for (int i = 0; i < oriCnt; i++)
            {
                // Adding oriCnt before subtracting keeps the index non-negative, so vertex 0 pairs
                // with the last edge midpoint.
                int ir = (i + oriCnt - 1) % oriCnt;

                FeatPoint counter = new FeatPoint();
                // counter is the midpoint of the two edge midpoints that flank vertex i.
                counter.X = (l[i].X + l[ir].X) / 2.0;
                counter.Y = (l[i].Y + l[ir].Y) / 2.0;

                //open [2]

                double offsetX = originPoint[i].X - counter.X;
                double offsetY = originPoint[i].Y - counter.Y;

                // The offset shifts the segment l[ir]–l[i] so that its midpoint lands on P[i].
                // c[2i] and c[2i+1] are then mirror images about P[i], which gives the joint one
                // shared tangent.
                int nIndex = 2 * i;

                c[nIndex].X = l[ir].X + offsetX;
                c[nIndex].Y = l[ir].Y + offsetY;

                // Square example (0,0),(2,0),(2,2),(0,2) at i=0: l[3]=(0,1), l[0]=(1,0),
                // counter=(0.5,0.5), offset=(-0.5,-0.5). c[0]=(-0.5,0.5) then becomes (-0.3,0.3)
                // after scaling by t=0.6.
                double deltaX = (c[nIndex].X - originPoint[i].X) * t;
                double deltaY = (c[nIndex].Y - originPoint[i].Y) * t;
                c[nIndex].X = originPoint[i].X + deltaX;
                c[nIndex].Y = originPoint[i].Y + deltaY;
                //close [2]

                //open [3]
                int nIndex2 = (nIndex + 1) % (2 * oriCnt);   // 然后 di+1 -> ci, ci的位置需要特殊处理
                // Same translation and scaling on the forward side; in the square example c[1]
                // becomes (0.3,-0.3).
                c[nIndex2].X = l[i].X + offsetX;
                c[nIndex2].Y = l[i].Y + offsetY;

                deltaX = (c[nIndex2].X - originPoint[i].X) * t;
                deltaY = (c[nIndex2].Y - originPoint[i].Y) * t;
                c[nIndex2].X = originPoint[i].X + deltaX;
                c[nIndex2].Y = originPoint[i].Y + deltaY;
                // close [3]
            }

            List<BezierCurve> curveList = new List<BezierCurve>();

            // Segment i uses the forward control of vertex i, c[2i+1], and the backward control of
            // vertex i+1, c[2i+2]. For the last vertex that index wraps to c[0]. This yields
            // oriCnt segments, the last of which ends at P[0].
            for (int i = 0; i < oriCnt; i++)
            {
                BezierCurve curve = new BezierCurve();
                curve.Point0 = originPoint[i];

                int tmpi = 2 * i;
                curve.Point1 = c[tmpi + 1];
                int tmpip1 = (tmpi + 2) % (2 * oriCnt);
                curve.Point2 = c[tmpip1];
                int tmpnext = (i + 1) % oriCnt;
                curve.Point3 = originPoint[tmpnext];

                curveList.Add(curve);
            }

            return curveList;
        }
        #endregion

        #region 已知x值，求该贝塞尔曲线与竖直线x的交点
        /// <summary>
        /// 获取贝塞尔曲线与竖直线x的交点
        /// </summary>
        /// <param name="allBeziers">贝塞尔曲线集</param>
        /// <param name="x">水平方向x，求与直线x的交点</param>
        /// <returns></returns>
        public static FeatPointList GetSectPointsByX(List<BezierCurve> allBeziers, double x)
        {
            // A null or empty list returns null, while a list with no hits returns an empty list.
            if (allBeziers == null || allBeziers.Count() == 0) return null;

            //已知x值，求贝塞尔曲线的y

            FeatPointList sectList = new FeatPointList();

            double lastUU;

            foreach (var item in allBeziers)
            {
                // Endpoints within 0.0001 of x are taken directly, and the else-if means Point3 is
                // tested only when Point0 missed. At a shared joint both neighbours match the same
                // object, and the Contains check stops the second add.
                if (Math.Abs(x - item.Point0.X) < 0.0001)
                {
                    if (!sectList.Contains(item.Point0)) sectList.Add(item.Point0);
                }
                else if (Math.Abs(x - item.Point3.X) < 0.0001)
                {
                    if (!sectList.Contains(item.Point3)) sectList.Add(item.Point3);
                }
                else if ((x <= item.Point0.X && x >= item.Point3.X) || (x >= item.Point0.X && x <= item.Point3.X))
                {
                    // Only segments whose end X values bracket x are searched, and the helper adds
                    // at most one point per segment.
                    lastUU = -1;
                    GetSectPointsByX(item, x, ref sectList, out lastUU);
                }
            }
            return sectList;
        }

        /// <summary>
        /// 获取贝塞尔曲线与竖直线x的交点, 加入单调判断，节省10倍的计算时间
        /// </summary>
        /// <param name="allBeziers">贝塞尔曲线集</param>
        /// <param name="x">水平方向x，求与直线x的交点</param>
        /// <returns></returns>
        public static FeatPointList GetSectPointsByX_monotonous(List<BezierCurve> allBeziers, double x)
        {
            if (allBeziers == null || allBeziers.Count() == 0) return null;
            // These early returns rely on X increasing along the chain. An x at or beyond the
            // first start or the last end (within 0.00001) returns just that endpoint.
            if (x < allBeziers.First().Point0.X + 0.00001) return new FeatPointList(allBeziers.First().Point0);
            if (x > allBeziers.Last().Point3.X - 0.00001) return new FeatPointList(allBeziers.Last().Point3);
            //已知x值，求贝塞尔曲线的y

            FeatPointList sectList = new FeatPointList();

            double lastUU;

            foreach (var item in allBeziers)
            {
                // There is no endpoint tolerance or Contains check here, so an x lying exactly on
                // a joint can yield one point from each neighbouring segment.
                if ((x <= item.Point0.X && x >= item.Point3.X) || (x >= item.Point0.X && x <= item.Point3.X))
                {
                    lastUU = -1;
                    GetSectPointsByX(item, x, ref sectList, out lastUU);
                }
            }
            return sectList;
        }

        /// <summary>
        /// 已知x，求解贝塞尔曲线上的y坐标
        /// </summary>
        /// <param name="bezeir"></param>
        /// <param name="x"></param>
        /// <param name="points_sect_list"></param>
        /// <param name="lastUU"></param>
        /// <returns></returns>
        private static bool GetSectPointsByX(BezierCurve bezeir, double x, ref FeatPointList points_sect_list, out double lastUU)
        {
            // lastUU stays -1 unless a point is found, and callers read it as the parameter of the
            // hit.
            lastUU = -1;
            //
            // Ratio=10 0.1
            //   Ratio2=10 0.01
            //      Ratio3=10 0.001
            //
            for (int i = 0; i < 10; i++)
            {
                // Level one samples GetX at u steps of 0.1, and both values compared are X
                // coordinates. The bracket test accepts X rising or falling across the interval.
                double pointU_1 = i * 0.1;
                double pointU_2 = pointU_1 + 0.1;
                double y = bezeir.GetX(pointU_1);
                double y1 = bezeir.GetX(pointU_2);
                if ((x <= y && x >= y1) || (x >= y && x <= y1))
                {
                    // Only the first bracketing 0.1 interval is refined, into ten 0.01 steps, and
                    // then likewise into 0.001 steps.
                    for (int j = 0; j < 10; j++)
                    {
                        double pointU2_1 = pointU_1 + j * 0.01;
                        double pointU2_2 = pointU2_1 + 0.01;
                        double x2 = bezeir.GetX(pointU2_1);
                        double x21 = bezeir.GetX(pointU2_2);
                        if ((x <= x2 && x >= x21) || (x >= x2 && x <= x21))
                        {
                            for (int k = 0; k < 10; k++)
                            {
                                double pointU3_1 = pointU2_1 + k * 0.001;
                                double pointU3_2 = pointU3_1 + 0.001;
                                double x3 = bezeir.GetX(pointU3_1);
                                double x31 = bezeir.GetX(pointU3_2);
                                if ((x <= x3 && x >= x31) || (x >= x3 && x <= x31))
                                {
                                    //average
                                    double lastValueU = (pointU3_1 + pointU3_2) / 2;
                                    // The parameter is the midpoint of the 0.001 bracket, for
                                    // example [0.347,0.348] gives 0.3475, so it is within 0.0005
                                    // of the bracket ends. The stored X is the curve's X at that
                                    // u, which is close to but not exactly the requested x.
                                    double realX = bezeir.GetX(lastValueU);
                                    double realY = bezeir.GetY(lastValueU);
                                    var item = new FeatPoint(realX, realY);

                                    // Because the list is passed by ref, a list created here is
                                    // seen by the caller.
                                    if (points_sect_list == null)
                                    {
                                        points_sect_list = new FeatPointList();
                                    }

                                    lastUU = lastValueU;
                                    points_sect_list.Add(item);
                                    // Every path returns true, so success shows only as a new list
                                    // entry and lastUU ≠ -1.
                                    return true;
                                }
                            }
                            // Reached when a finer level finds no bracket inside a coarser one,
                            // for example through rounding of the summed u values; nothing is
                            // added in that case.
                            return true;
                        }
                    }
                    return true;
                }
            }
            return true;
        }
        #endregion

        #region 已知y值，求该贝塞尔曲线与水平线y的交点
        /// <summary>
        /// 已知y值，求该贝塞尔曲线与水平线y的交点
        /// </summary>
        /// <param name="allBeziers">贝塞尔曲线集</param>
        /// <param name="y">水平方向y，求与直线y的交点</param>
        /// <returns></returns>
        public static FeatPointList GetSectPointsByY(List<BezierCurve> allBeziers, double y)
        {
            // A null or empty list returns null.
            if (allBeziers == null || allBeziers.Count() == 0) return null;

            //已知y值，求贝塞尔曲线的x

            FeatPointList sectList = new FeatPointList();
            foreach (var item in allBeziers)
            {
                // Same endpoint tolerance and de-duplication as the X version, applied to Y.
                if (Math.Abs(y - item.Point0.Y) < 0.0001)
                {
                    if (!sectList.Contains(item.Point0)) sectList.Add(item.Point0);
                }
                else if (Math.Abs(y - item.Point3.Y) < 0.0001)
                {
                    if (!sectList.Contains(item.Point3)) sectList.Add(item.Point3);
                }
                else if ((y <= item.Point0.Y && y >= item.Point3.Y) || (y >= item.Point0.Y && y <= item.Point3.Y))
                {
                    // The same three-level scan on GetY is written inline. Each break exits after
                    // the first bracket at its level, so at most one point is added per segment.
                    for (int i = 0; i < 10; i++)
                    {
                        double pointU_1 = i * 0.1;
                        double pointU_2 = pointU_1 + 0.1;
                        double y1 = item.GetY(pointU_1);
                        double y1_1 = item.GetY(pointU_2);
                        if ((y <= y1 && y >= y1_1) || (y >= y1 && y <= y1_1))
                        {
                            for (int j = 0; j < 10; j++)
                            {
                                double pointU2_1 = pointU_1 + j * 0.01;
                                double pointU2_2 = pointU2_1 + 0.01;
                                double y2 = item.GetY(pointU2_1);
                                double y2_1 = item.GetY(pointU2_2);
                                if ((y <= y2 && y >= y2_1) || (y >= y2 && y <= y2_1))
                                {
                                    for (int k = 0; k < 10; k++)
                                    {
                                        double pointU3_1 = pointU2_1 + k * 0.001;
                                        double pointU3_2 = pointU3_1 + 0.001;
                                        double y3 = item.GetY(pointU3_1);
                                        double y3_1 = item.GetY(pointU3_2);
                                        if ((y <= y3 && y >= y3_1) || (y >= y3 && y <= y3_1))
                                        {
                                            // The point is evaluated at the midpoint of the 0.001
                                            // bracket, so its Y is approximately y.
                                            double realX = item.GetX((pointU3_1 + pointU3_2) / 2);
                                            double realY = item.GetY((pointU3_1 + pointU3_2) / 2);
                                            var point = new FeatPoint(realX, realY);
                                            sectList.Add(point);
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
            }
            return sectList;
        }
        #endregion

        #region 与直线的交点
        /// <summary>
        /// 曲线与薄板包围盒交点
        /// </summary>
        /// <param name="allBeziers">贝塞尔曲线集</param>
        /// <param name="curve">直线，y=ax+b</param>
        /// <returns></returns>
        public static FeatPointList GetCrossPoint(List<BezierCurve> allBeziers, CurveExpress curve)
        {
            // A null or empty list returns null, and segments whose GetCrossPoint returns null are
            // skipped.
            if (allBeziers == null || allBeziers.Count() == 0) return null;

            FeatPointList cPointList = new FeatPointList();
            foreach (var item in allBeziers)
            {
                var cPoint = item.GetCrossPoint(curve);
                if (cPoint != null) cPointList.Add(cPoint);
            }

            return cPointList;
        }

        /// <summary>
        /// 曲线与薄板包围盒交点
        /// </summary>
        /// <param name="originPoint"></param>
        /// <param name="curve"></param>
        /// <returns></returns>
        public static FeatPointList GetCrossPoint(List<FeatPoint> originPoint, CurveExpress curve)
        {
            if (originPoint == null) return null;
            // Two or fewer points give null rather than a straight-line intersection.
            if (originPoint.Count() <= 2) return null;

            //cubic
            if (originPoint.Count() == 3)
            {
                // Exactly three points use a single BezierCurve2, and the method returns null when
                // it has no cross point.
                var bezier = new BezierCurve2(originPoint.ToArray());
                var cPoint = bezier.GetCrossPoint(curve);
                if (cPoint == null) return null;
                return new FeatPointList(cPoint);
            }
            // Four or more points are turned into an open chain and tested segment by segment, so
            // the result can hold several points.
            var allBeziers = CreateOpenCurves(originPoint.ToArray());

            FeatPointList cPointList = new FeatPointList();
            foreach (var item in allBeziers)
            {
                var cPoint = item.GetCrossPoint(curve);
                if (cPoint != null) cPointList.Add(cPoint);
            }

            return cPointList;
        }
        #endregion

        #region Scale 1:10
        /// <summary>
        /// 对原始点进行插值，增加点的数量（返回的点中仍然原始点）,将原始点集密化，1:10
        /// </summary>
        /// <param name="originPoint">原始点集合</param>
        /// <param name="MultiplyRatio">密化倍数，number = MultiplyRatio*原始点集数量-原始点集数量</param>
        /// <returns></returns>
        public static FeatPointList GetMultiplyPoints(List<FeatPoint> originPoint, int MultiplyRatio)
        {
            // Null input or three or fewer points come back unchanged in a new FeatPointList.
            if (originPoint == null) return new FeatPointList(originPoint);
            if (originPoint.Count() <= 2) return new FeatPointList(originPoint);

            //cubic
            if (originPoint.Count() == 3) return new FeatPointList(originPoint);

            var allBeziers = CreateOpenCurves(originPoint.ToArray());

            FeatPointList points = new FeatPointList();
            // Each segment is sampled at u = 0, dU, …, MultiplyRatio·dU, leaving out u=1 so joints
            // are not repeated. Example: 5 points and ratio 9 give dU=0.1 and 4·10+1 = 41 points.
            double dU = 1.0 / (MultiplyRatio + 1);
            foreach (var curve in allBeziers)
            {
                for (int i = 0; i <= MultiplyRatio; i++)
                {
                    var point = curve.GetByU(dU * i);
                    if (point != null) points.Add(point);
                }
            }
            // The one u=1 sample taken is the end of the whole chain.
            points.Add(allBeziers.Last().GetByU(1));
            return points;
        }
        #endregion

        #region 根据给定的原始点取出适合范围的数据点 包括在门洞两端的点
        /// <summary>
        /// 根据给定的原始点取出适合范围的数据点 包括在门洞两端的点
        /// 如果坝的两端直接都在包络域内，则x方向上要求minX<max;
        /// 君曲线的两端有一端在包络域外，则要求min>max;
        /// 而java程序里是按照min<max去掉包络域外得点的方式计算的
        /// </summary>
        /// <param name="originPoint">原始点集合</param>
        /// <param name="minX">最小的x，一般是包络域</param>
        /// <param name="maxX">最大的x，一般是包络域</param>
        /// <returns></returns>
        public static FeatPointList GetFitPointsByRange(List<FeatPoint> originPoint, double minX, double maxX)
        {
            // Null input or three or fewer points come back as a copy, without trimming.
            if (originPoint == null) return new FeatPointList(originPoint);
            if (originPoint.Count() <= 2) return new FeatPointList(originPoint);

            //cubic
            if (originPoint.Count() == 3) return new FeatPointList(originPoint);

            var allBeziers = CreateOpenCurves(originPoint.ToArray());

            if (allBeziers == null || allBeziers.Count() == 0) return null;

            FeatPointList resultPoints = new FeatPointList();
            //minX ~ maxX
            bool isAddLastPoint = false;
            // minXCross tracks whether the walk has entered the range; segments before the one
            // crossing minX add nothing.
            bool minXCross = false;
            foreach (var curve in allBeziers)
            {
                if (minXCross == false)
                {
                    // A segment is searched only if its end X values bracket minX, and the first
                    // hit found is used.
                    if ((minX <= curve.Point0.X && minX >= curve.Point3.X) || (minX >= curve.Point0.X && minX <= curve.Point3.X))
                    {
                        double lastU = -1;
                        FeatPointList curvePoints = new FeatPointList();
                        GetSectPointsByX(curve, minX, ref curvePoints, out lastU);

                        if (curvePoints.Count > 0)
                        {
                            minXCross = true;
                            resultPoints.Add(curvePoints.Last());
                            // After the minX crossing, the point halfway in parameter between the
                            // crossing and u=1 is added as a mid-sample.
                            resultPoints.Add(curve.GetByU((lastU + 1) / 2.0));

                            // continue skips the maxX test for this segment, so a maxX inside the
                            // same segment is looked for only in later segments.
                            continue;
                        }
                    }
                }

                if (minXCross == true)
                {
                    // Once inside the range, the first later segment whose ends bracket maxX ends
                    // the walk.
                    if ((maxX <= curve.Point0.X && maxX >= curve.Point3.X) || (maxX >= curve.Point0.X && maxX <= curve.Point3.X))
                    {
                        double lastU = -1;
                        FeatPointList curvePoints = new FeatPointList();
                        GetSectPointsByX(curve, maxX, ref curvePoints, out lastU);

                        if (curvePoints.Count > 0)
                        {
                            isAddLastPoint = true;
                            // The sample at half of lastU is added before the crossing point,
                            // keeping the output ordered along the segment.
                            resultPoints.Add(curve.GetByU(lastU / 2.0));
                            resultPoints.Add(curvePoints.Last());
                            break;
                        }
                        else
                        {
                            // If the bracket holds but the scan finds nothing, the walk stops
                            // without setting isAddLastPoint, so the chain end is appended below.
                            break;
                        }
                    }
                    else
                    {
                        // Each fully inside segment contributes its start and its u=0.5 point,
                        // giving two samples per segment.
                        resultPoints.Add(curve.Point0);
                        resultPoints.Add(curve.GetByU(0.5));
                    }
                }
            }
            if (isAddLastPoint == false)
            {
                // This runs when maxX was never reached; if minX was never crossed either, the
                // result holds only this point.
                resultPoints.Add(allBeziers.Last().Point3);
            }

            return resultPoints;
        }

        /// <summary>
        /// 根据给定的原始点取出适合范围的数据点 包括在门洞两端的点
        /// 如果坝的两端直接都在包络域内，则x方向上要求minX<max;
        /// 君曲线的两端有一端在包络域外，则要求min>max;
        /// 而java程序里是按照min<max去掉包络域外得点的方式计算的
        /// </summary>
        /// <param name="originPoint">原始点集合</param>
        /// <param name="minX">最小的x，一般是包络域</param>
        /// <param name="maxX">最大的x，一般是包络域</param>
        /// <returns></returns>
        public static FeatPointList GetFitPointsByRange(List<FeatPoint> originPoint, double? minX, double? maxX)
        {
            if (originPoint == null) return new FeatPointList(originPoint);
            if (originPoint.Count() <= 2) return new FeatPointList(originPoint);

            //cubic
            if (originPoint.Count() == 3) return new FeatPointList(originPoint);

            var allBeziers = CreateOpenCurves(originPoint.ToArray());

            if (allBeziers == null || allBeziers.Count() == 0) return null;

            FeatPointList resultPoints = new FeatPointList();
            //minX ~ maxX
            bool isAddLastPoint = false;
            bool minXCross = false;
            foreach (var curve in allBeziers)
            {
                // A null minX skips the lower trim, so the walk starts with the first segment.
                if (minX != null)
                {
                    if (minXCross == false)//把minX的内部点都添加进入resultPoints中
                    {
                        if ((minX <= curve.Point0.X && minX >= curve.Point3.X) || (minX >= curve.Point0.X && minX <= curve.Point3.X))
                        {
                            double lastU = -1;
                            FeatPointList curvePoints = new FeatPointList();
                            GetSectPointsByX(curve, minX.Value, ref curvePoints, out lastU);

                            if (curvePoints.Count > 0)
                            {
                                minXCross = true;
                                resultPoints.Add(curvePoints.Last());
                                resultPoints.Add(curve.GetByU((lastU + 1) / 2.0));

                                continue;
                            }
                        }
                    }
                    // While minX is set but not yet crossed, segments are dropped.
                    if (!minXCross)
                    {
                        continue;
                    }
                }

                // A null maxX means no upper trim, and every remaining segment is kept through to
                // the chain end.
                if (maxX != null)
                {
                    if ((maxX <= curve.Point0.X && maxX >= curve.Point3.X) || (maxX >= curve.Point0.X && maxX <= curve.Point3.X))
                    {
                        double lastU = -1;
                        FeatPointList curvePoints = new FeatPointList();
                        GetSectPointsByX(curve, maxX.Value, ref curvePoints, out lastU);

                        if (curvePoints.Count > 0)
                        {
                            isAddLastPoint = true;
                            resultPoints.Add(curve.GetByU(lastU / 2.0));
                            resultPoints.Add(curvePoints.Last());
                            break;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                // Inside segments add their start and their u=0.5 point, as in the double
                // overload.
                resultPoints.Add(curve.Point0);
                resultPoints.Add(curve.GetByU(0.5));
            }
            if (isAddLastPoint == false)
            {
                resultPoints.Add(allBeziers.Last().Point3);
            }

            return resultPoints;
        }
        #endregion

        #region 获取曲面到点的距离
        /// <summary>
        /// 获取曲面到点的距离
        /// </summary>
        /// <param name="curvePoints"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static double GetDistance(List<FeatPoint> curvePoints, FeatPoint point)
        {
            // A null or empty curve returns 0, not an error value.
            if (curvePoints == null || curvePoints.Count() == 0) return 0;

            if (curvePoints.Count() == 1)
            {
                var point0 = curvePoints.First();
                // A single point gives the plain Euclidean distance.
                return Math.Sqrt((point0.X - point.X) * (point0.X - point.X) + (point0.Y - point.Y) * (point0.Y - point.Y));
            }
            else if (curvePoints.Count() == 2)
            {
                var p0 = curvePoints.First();
                var p1 = curvePoints.Last();
                // Two points are handled by LineHelper.DistancePointToLine.
                return LineHelper.DistancePointToLine(p0, p1, point);
            }
            else if (curvePoints.Count() == 3)
            {
                //cubic
                var bezier = new BezierCurve2(curvePoints.ToArray());
                // Three points use one BezierCurve2.
                return bezier.GetDistance(point);
            }
            else//大于等于4个点的曲线生成贝塞尔曲线,可信度比较低
            {
                var allBeziers = CreateOpenCurves(curvePoints.ToArray());

                // farest starts at Double.MaxValue and keeps the smallest per-segment distance, so
                // the result is the distance to the nearest segment.
                double farest = Double.MaxValue;
                foreach (var curve in allBeziers)
                {
                    var opPoint = curve.GetDistance(point);
                    farest = Math.Min(farest, opPoint);
                }
                return farest;
            }
        }

        /// <summary>
        /// 获取曲面到点的距离
        /// </summary>
        /// <param name="boundary">包围盒</param>
        /// <param name="curve_real">贝塞尔曲线集</param>
        /// <param name="point_real"></param>
        /// <returns></returns>
        public static double GetDistance(Boundary boundary, List<FeatPoint> curve_real, FeatPoint point_real)
        {
            if (curve_real == null || curve_real.Count() == 0) return 0;

            // Without a boundary, the distance is taken in the original coordinates.
            if (boundary == null)//无包围盒，直接考验求贝塞尔器的距离公式
            {
                return GetDistance(curve_real, point_real);
            }

            //计算比例
            //将真实的折线数据转化为 0~100之间
            // (Xi - Xmin) * x/(Xmax-Xmin) = 100
            double xtotalWithContrlLimit = 0;
            // Each axis is scaled separately so the boundary spans 0..100. Example: MinX=10,
            // MaxX=60 gives 2, so X=35 maps to 50.
            if (boundary.MaxX == boundary.MinX)//避免除数出现0
            {
                // For a zero-width box, 100/MaxX is used instead, which maps a coordinate equal to
                // MaxX to 0.
                xtotalWithContrlLimit = 100 / boundary.MaxX;
            }
            else
            {
                xtotalWithContrlLimit = 100 / (boundary.MaxX - boundary.MinX);
            }
            double ytotalWithContrlLimit = 0;
            if (boundary.MaxY == boundary.MinY)
            {
                ytotalWithContrlLimit = 100 / boundary.MaxY;
            }
            else
            {
                ytotalWithContrlLimit = 100 / (boundary.MaxY - boundary.MinY);
            }
            // The query point gets the same shift and scale as the curve points.
            FeatPoint point = new FeatPoint()
            {
                X = (point_real.X - boundary.MinX) * xtotalWithContrlLimit,
                Y = (point_real.Y - boundary.MinY) * ytotalWithContrlLimit
            };

            List<FeatPoint> curve = new List<FeatPoint>();
            foreach (var point1 in curve_real)
            {
                FeatPoint tempPoint = new FeatPoint()
                {
                    X = (point1.X - boundary.MinX) * xtotalWithContrlLimit,
                    Y = (point1.Y - boundary.MinY) * ytotalWithContrlLimit
                };

                curve.Add(tempPoint);
            }

            // All distances from here are in the normalized 0..100 units, and when the X and Y
            // spans differ they weigh the two axes differently.
            if (curve.Count() == 1)
            {
                var point0 = curve.First();
                return Math.Sqrt((point0.X - point.X) * (point0.X - point.X) + (point0.Y - point.Y) * (point0.Y - point.Y));
            }
            else if (curve.Count() == 2)
            {
                var p0 = curve.First();
                var p1 = curve.Last();
                return LineHelper.DistancePointToLine(p0, p1, point);
            }
            else if (curve.Count() == 3)
            {
                //cubic
                var bezier = new BezierCurve2(curve.ToArray());
                return bezier.GetDistance(point);
            }
            else//大于等于4个点的曲线生成贝塞尔曲线,可信度比较低
            {
                var allBeziers = CreateOpenCurves(curve.ToArray());
                
                double farest = Double.MaxValue;
                foreach (var curve0 in allBeziers)
                {
                    var opPoint = curve0.GetDistance(point);
                    farest = Math.Min(farest, opPoint);
                }
                return farest;
            }
        }
        #endregion

        #region 
        /// <summary>
        /// 获取飞行包线点
        /// </summary>
        /// <param name="allBeziers">贝塞尔曲线组合</param>
        /// <param name="pointNumber">每一组曲线等分的份数</param>
        /// <returns></returns>
        public static FeatPointList GetApexPoints(List<BezierCurve> allBeziers, int pointNumber)
        {
            // There is no null check. Each segment gives pointNumber+1 samples including both u=0
            // and u=1, so the total is segments·(pointNumber+1).
            FeatPointList apexPoints = new FeatPointList();
            foreach (var curve in allBeziers)
            {
                for (int i = 0; i <= pointNumber; i++)
                {
                    // 1.0 forces floating division; with pointNumber 4 the u values are 0, 0.25,
                    // 0.5, 0.75 and 1.
                    double dU = (i * 1.0 / pointNumber);
                    double b0x = curve.GetX(dU);
                    double b0y = curve.GetY(dU);
                    apexPoints.Add(new FeatPoint(b0x, b0y));
                }
            }

            return apexPoints;
        }
        /// <summary>
        /// 获得飞行限界点
        /// </summary>
        /// <param name="originPoint"></param>
        /// <param name="pointNumber"></param>
        /// <returns></returns>
        public static FeatPointList GetApexPoints(List<FeatPoint> originPoint, int pointNumber)
        {
            // Null or two or fewer points return null.
            if (originPoint == null) return null;
            if (originPoint.Count() <= 2) return null;

            //cubic
            if (originPoint.Count() == 3)
            {
                // Three points delegate sampling to BezierCurve2.GetApexPoints.
                var bezier = new BezierCurve2(originPoint.ToArray());
                return bezier.GetApexPoints(pointNumber);
            }
            // Four or more points are sampled the same way as the overload that takes curves.
            var allBeziers = CreateOpenCurves(originPoint.ToArray());

            FeatPointList apexPoints = new FeatPointList();
            foreach (var curve in allBeziers)
            {
                for (int i = 0; i <= pointNumber; i++)
                {
                    double dU = (i * 1.0 / pointNumber);
                    double b0x = curve.GetX(dU);
                    double b0y = curve.GetY(dU);
                    apexPoints.Add(new FeatPoint(b0x, b0y));
                }
            }

            return apexPoints;
        }
        #endregion

        #region 获得贝塞尔中x坐标最小的那一个点，用于取非溢流表面球坐标原点，为了和全局坐标原点区分
        /// <summary>
        /// 获得贝塞尔中x坐标最小的那一个点，用于取非溢流表面球坐标原点，为了和全局坐标原点区分
        /// </summary>
        /// <param name="originPoint"></param>
        /// <param name="pointNumber"></param>
        /// <returns></returns>
        public static FeatPoint GetMinPointX(List<FeatPoint> originPoint, int pointNumber = 100)
        {
            if (originPoint == null) return null;
            // Only null and two or fewer points are screened here, and there is no separate branch
            // for three points.
            if (originPoint.Count() <= 2) return null;
            // A fresh point is returned, not one of the input objects, and it keeps its default
            // coordinates if no sample is taken.
            FeatPoint minPoint = new FeatPoint();
            Double minValue = Double.MaxValue;
            var allBeziers = CreateOpenCurves(originPoint.ToArray());

            foreach (var curve in allBeziers)
            {
                for (int i = 0; i <= pointNumber; i++)
                {
                    double dU = (i * 1.0 / pointNumber);
                    double b0x = curve.GetX(dU);

                    // Strict < keeps the earliest sample when several share the smallest X, and Y
                    // is evaluated only when X improves.
                    if (b0x < minValue)
                    {
                        minValue = b0x;
                        minPoint.X = b0x;
                        minPoint.Y = curve.GetY(dU);
                    }
                }
            }

            return minPoint;
        }
        #endregion

        #region 贝塞尔曲线公式及求解

        //贝塞尔曲线公式，三阶，本类中取的是三阶曲线
        double bezier3funcX(double uu, FeatPoint[] controlP)
        {
            // Cubic Bernstein form weighted so that uu=0 yields controlP[3] and uu=1 yields
            // controlP[0]. At uu=0.5 the weights are 1/8, 3/8, 3/8 and 1/8, which always sum to 1.
            double part0 = controlP[0].X * uu * uu * uu;
            double part1 = 3 * controlP[1].X * uu * uu * (1 - uu);
            double part2 = 3 * controlP[2].X * uu * (1 - uu) * (1 - uu);
            double part3 = controlP[3].X * (1 - uu) * (1 - uu) * (1 - uu);

            return part0 + part1 + part2 + part3;
        }

        //y的数值
        double bezier3funcY(double uu, FeatPoint[] controlP)
        {
            // Same weights applied to Y, so both coordinates share one parameter direction.
            double part0 = controlP[0].Y * uu * uu * uu;
            double part1 = 3 * controlP[1].Y * uu * uu * (1 - uu);
            double part2 = 3 * controlP[2].Y * uu * (1 - uu) * (1 - uu);
            double part3 = controlP[3].Y * (1 - uu) * (1 - uu) * (1 - uu);

            return part0 + part1 + part2 + part3;
        }
        #endregion
    }
}
