/*
 * xUnit tests for the curve library: Bezier chains, monotonicity and hump cutting, parabolas and
 * system curves, spectrum shapes and thumbnails, and axial pump selection by blade angle. They
 * also cover XML curve files, chart curve groups and several text forms. AxialQH makes one Q-H
 * curve per blade angle, EtaC makes C-shaped equal-efficiency lines around (1000, 8.5), and
 * CutSpectrum supplies a shared spectrum set-up. When the third argument of Assert.Equal is an
 * int, it is a number of decimal places to round to. When it is a double, it is an absolute
 * tolerance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Elnotra.Common;
using Elnotra.Model;
using Xunit;

namespace Elnotra.Curve.Tests
{
    /// <summary>
    /// Bezier曲线、单调性、抛物线与管路曲线、型谱、缩略图、轴流泵选型、曲线文件、显示曲线、变频参数、等参数曲线
    /// </summary>
    public class ChartTests
    {
        /// <summary>
        /// Duty point Q 90, H 36, used with a static head of 10 in the system curve test.
        /// </summary>
        static readonly FeatPoint Duty = new FeatPoint(90, 36);

        /// <summary>
        /// 轴流泵各叶片角度(-4..4度)的Q-H曲线
        /// </summary>
        static CombineCurveList AxialQH(bool descending = false)
        {
            var list = new CombineCurveList();
            var angles = new[] { -4.0, -2, 0, 2, 4 };
            // descending feeds the angles from 4 down to -4, so the selection tests can show that
            // the result does not depend on curve order.
            foreach (double a in descending ? angles.Reverse() : angles)
            {
                var pts = new List<FeatPoint>();
                foreach (double q in new[] { 600.0, 800, 1000, 1200, 1400 })
                {
                    // Base curve H = 14 - 5.5e-6 Q², scaled by 1 + 0.06a in Q and 1 + 0.05a in H.
                    // Example: angle 0 at Q 1000 gives H 14 - 5.5 = 8.5.
                    pts.Add(new FeatPoint(q * (1 + 0.06 * a), (14 - 0.0000055 * q * q) * (1 + 0.05 * a)));
                }
                list.Add(new CombineCurve(new CurveExpressExPara(pts, a), 12));
            }
            return list;
        }

        /// <summary>
        /// C形等效率线 70, 75, 80 (中心 1000 m3/h, 8.5 m)
        /// </summary>
        internal static CombineCurveList EtaC()
        {
            var list = new CombineCurveList();
            foreach (var (e, r) in new[] { (70.0, 1.0), (75.0, 0.7), (80.0, 0.4) })
            {
                var pts = new List<FeatPoint>();
                for (int k = 0; k <= 8; k++)
                {
                    // Nine points from 60° to 300° in 30° steps leave each arc open on the
                    // high-flow side. Horizontal radius 500r and vertical radius 4r put the 70
                    // line's point at 180° on Q 500, and the 80 line (r 0.4) encloses (1000, 8.5).
                    double t = (60 + 240.0 * k / 8) * Math.PI / 180;
                    pts.Add(new FeatPoint(1000 + 500 * r * Math.Cos(t), 8.5 + 4 * r * Math.Sin(t)));
                }
                list.Add(new CombineCurve(e, pts, false, 0.5f));
            }
            return list;
        }

        static MelvetiaSpectrumParas CutSpectrum()
        {
            // RangeMinQ and RangeMaxQ bound the flow range. The tests scale points by ChangeMin
            // over the 230 passed alongside, 190 / 230 ≈ 0.826.
            return new MelvetiaSpectrumParas { ID = 7, SpectrumType = 1, CalculateType = 1, RangeMinQ = 60, RangeMaxQ = 110, ChangeMin = 190 };
        }

        // ---- Bezier曲线 ----

        [Fact]
        public void Bezier_OpenChain_PassesPointsAndCuts()
        {
            var qh = PumpData.QH();
            var curves = BezierCurveHelper.CreateOpenCurves(qh.ToArray());

            // Five pieces are expected for QH, and the first ends at X 25.
            Assert.Equal(5, curves.Count);
            Assert.Equal(25, curves[0].GetByU(1).X, 9);
            Assert.Equal(52.5, BezierCurveHelper.GetSectPointsByX(curves, 50).First().Y, 3);
            var atY = BezierCurveHelper.GetSectPointsByY(curves, 50).First();
            // Finding the crossing at Y 50 and reading Y back at that X must return 50, so the two
            // searches are inverses.
            Assert.Equal(50, BezierCurveHelper.GetSectPointsByX(curves, atY.X).Single().Y, 2);
            var line = new CurveExpress(new List<FeatPoint> { new FeatPoint(0, 20), new FeatPoint(50, 30), new FeatPoint(100, 40), new FeatPoint(125, 45) });
            var cross = BezierCurveHelper.GetCrossPoint(qh, line).Single();
            // The crossing with the straight line through (0,20) and (125,45) must lie on that
            // line, and the bundle form must find the same X.
            Assert.Equal(line.GetFitPointY(cross.X), cross.Y, 1);
            Assert.Equal(cross.X, new BezierCurveBundle(qh, true).GetCrossPoint(line).Single().X, 6);

            var dense = BezierCurveHelper.GetMultiplyPoints(qh, 2);
            Assert.True(dense.Count > qh.Count);
            // The densified points keep the original nodes, for example (75, 48).
            Assert.Contains(dense, p => p.X == 75 && p.Y == 48);
            var clipped = BezierCurveHelper.GetFitPointsByRange(qh, 30, 90);
            Assert.Equal(30, clipped.First().X, 1);
            Assert.Equal(90, clipped.Last().X, 1);
        }

        [Fact]
        public void Bezier_ClosedChain_Length_AndDistance()
        {
            var loop = EtaC()[0].PointInfo;
            var closed = BezierCurveHelper.CreateCloseCurves(loop.ToArray());
            // A closed chain has one piece per point, and the last piece ends back at the first
            // point.
            Assert.Equal(loop.Count, closed.Count);
            Assert.Equal(loop.First().Y, closed.Last().GetByU(1).Y, 6);
            // The 70 line's point at 180° has X 1000 - 500 = 500.
            Assert.Equal(500, BezierCurveHelper.GetMinPointX(loop).X, 0);

            var open = BezierCurveHelper.CreateOpenCurves(PumpData.QH().ToArray());
            double length = BezierCurve.CalcLength(open);
            // sqrt(125² + 24²) ≈ 127.3 is a straight-line length, and a curve between the same
            // ends cannot be shorter; 130 is a loose upper bound.
            Assert.InRange(length, Math.Sqrt(125 * 125 + 24 * 24), 130);
            Assert.Equal(0, BezierCurveHelper.GetDistance(PumpData.QH(), new FeatPoint(75, 48)), 3);
            // The chain passes (50, 52.5), so (50, 56.5) lies 4 above it.
            Assert.Equal(4, BezierCurveHelper.GetDistance(PumpData.QH(), new FeatPoint(50, 56.5)), 1);
            // 端点在坐标轴上的竖线与横线
            var onAxisY = new List<FeatPoint> { new FeatPoint(0, 0), new FeatPoint(0, 3), new FeatPoint(0, 6), new FeatPoint(0, 10) };
            // A vertical chain on the Y axis from 0 to 10 is 3 away from (3,5). Dropping the first
            // point, so the chain starts at (0,3), must not change that.
            Assert.Equal(3, BezierCurveHelper.GetDistance(onAxisY, new FeatPoint(3, 5)), 2);
            Assert.Equal(3, BezierCurveHelper.GetDistance(onAxisY.Skip(1).ToList(), new FeatPoint(3, 5)), 2);
            var onAxisX = onAxisY.Select(p => new FeatPoint(p.Y, p.X)).ToList();
            // The same check with X and Y swapped: a horizontal chain and the point (5,4),
            // distance 4.
            Assert.Equal(4, BezierCurveHelper.GetDistance(onAxisX, new FeatPoint(5, 4)), 2);
            Assert.Equal(4, BezierCurveHelper.GetDistance(onAxisX.Skip(1).ToList(), new FeatPoint(5, 4)), 2);
            // A single cubic piece whose control points are collinear on an axis.
            var bezier3 = new BezierCurve3 { Point0 = onAxisY[0], Point1 = onAxisY[1], Point2 = onAxisY[2], Point3 = onAxisY[3] };
            Assert.Equal(3, bezier3.GetDistance(new FeatPoint(3, 5)), 2);
            bezier3 = new BezierCurve3 { Point0 = onAxisX[0], Point1 = onAxisX[1], Point2 = onAxisX[2], Point3 = onAxisX[3] };
            Assert.Equal(4, bezier3.GetDistance(new FeatPoint(5, 4)), 2);

            // With control points (0,0), (1,2), (2,1), X(u) = 2u, so x = 1 falls at u = 0.5. There
            // Y = 2·0.5·0.5·2 + 0.25·1 = 1.25. x = 3 lies past the end at X 2, so no crossing is
            // found.
            var quad = new BezierCurve2(new[] { new FeatPoint(0, 0), new FeatPoint(1, 2), new FeatPoint(2, 1) });
            double y;
            Assert.True(quad.GetSectPointYByX(1, out y));
            Assert.Equal(quad.GetY(0.5), y, 2);
            Assert.False(quad.GetSectPointYByX(3, out y));
        }

        // ---- 单调性与驼峰 ----

        [Fact]
        public void Monotonicity_AndHumpCut()
        {
            Assert.Equal(eMonotonicity.Increase, MonotonicityHelper.CheckX(PumpData.QH()));
            Assert.Equal(eMonotonicity.Decrease, MonotonicityHelper.CheckY(PumpData.QH()));
            Assert.Equal(eMonotonicity.Chaos, MonotonicityHelper.CheckY(PumpData.QE()));

            // Head rises from 50 to 52 at Q 20 and falls after that. Cutting the hump is expected
            // to start the curve at that peak and leave it decreasing.
            var hump = new List<FeatPoint> { new FeatPoint(0, 50), new FeatPoint(20, 52), new FeatPoint(40, 51), new FeatPoint(60, 48), new FeatPoint(80, 43), new FeatPoint(100, 36) };
            var cut = MonotonicityHelper.CutHumpSmall(hump);
            Assert.Equal(20, cut.First().X);
            Assert.Equal(eMonotonicity.Decrease, MonotonicityHelper.CheckY(cut));
        }

        // ---- 抛物线与管路特性曲线 ----

        [Fact]
        public void Parabolas_ThroughOriginAndPoint()
        {
            var z = new ParabolaCurveHelper_Z(new FeatPoint(100, 40));
            // Through the origin and (100, 40), k = 40 / 100² = 0.004. So Y at 50 is 0.004 × 2500
            // = 10, and X at 10 is sqrt(10 / 0.004) = 50.
            Assert.Equal(0.004, z.GetK(), 12);
            Assert.Equal(10, z.GetY(50), 9);
            Assert.Equal(50, z.GetX(10), 9);
            var mid = z.CalcPointPosiByX(0, 100, 0.5);
            Assert.Equal(z.GetY(mid.X), mid.Y, 6);
            // The point at ratio 0.5 must also split the arc length from 0 to 100 in half;
            // precision 0 rounds both sides to whole units.
            Assert.Equal(z.CalcCurveLengthByX(0, mid.X), z.CalcCurveLengthByX(0, 100) / 2, 0);
            Assert.Equal(0.5, z.CalcPointRatioByX(0, 100, mid.X), 2);

            var chart = new ParabolaCurveHelper_Z_4Chart(new FeatPoint(100, 40));
            Assert.Equal(10, chart.GetY(50), 9);
            Assert.Equal(0.5, chart.CalcPointRatio(new FeatPoint(0, 0), new FeatPoint(100, 40), chart.CalcPointPosiByX(0, 100, 0.5).X), 2);

            double k, b;
            // k and b define y = kx² + bx through the origin, checked at both given points.
            Assert.True(ParabolaCurveHelper_E.GetCurvePara(new FeatPoint(50, 60), new FeatPoint(100, 70), out k, out b));
            Assert.Equal(60, k * 50 * 50 + b * 50, 9);
            Assert.Equal(70, k * 100 * 100 + b * 100, 9);
            double bepEta;
            ParabolaCurveHelper_E.GetCurveParaByBEP(new FeatPoint(50, 60), 90, out bepEta, out k, out b);
            Assert.Equal(60, k * 50 * 50 + b * 50, 9);
            // The slope 2kx + b is zero at 90, so the curve peaks at the given best-efficiency
            // flow.
            Assert.Equal(0, 2 * k * 90 + b, 9);
        }

        [Fact]
        public void SystemCurve_MeetsPumpCurve()
        {
            var qh = new CurveExpress(PumpData.QH());
            var sect = ParabolaCurveHelper_H.GetSectPoint(qh, Duty, 10);
            Assert.Equal(qh.GetFitPointY(sect.X), sect.Y, 1);
            // The system curve is H = 10 + kQ² through Duty, with k = (36 - 10) / 90² ≈ 0.00321.
            // The crossing with the pump curve must share that k.
            Assert.Equal((Duty.Y - 10) / Duty.X / Duty.X, (sect.Y - 10) / sect.X / sect.X, 6);

            FeatPoint equipSect;
            var equip = EquipCurveHelper.CalcEquipCurve(qh, Duty, 10, out equipSect);
            Assert.Equal(10, equip.ZeroPointH);
            Assert.Equal((Duty.Y - 10) / Duty.X / Duty.X, equip.ParabolaCoeff, 6);
            // At Q 50: 10 + 0.00321 × 2500 ≈ 18.0.
            Assert.Equal(10 + equip.ParabolaCoeff * 50 * 50, equip.CurveExpress.GetFitPointY(50), 6);
            // The equipment curve is expected to end at its crossing with the pump curve.
            Assert.Equal(equipSect.X, equip.CurveInfo.Last().X, 9);
        }

        // ---- 型谱 ----

        [Fact]
        public void Spectrum_BoundaryShapeAndInner()
        {
            var qh = new CurveExpress(PumpData.QH());
            var para = CutSpectrum();
            FeatPoint a = new FeatPoint(), b = new FeatPoint(), c = new FeatPoint(), d = new FeatPoint();
            Assert.True(MelvetiaSpectrumHelper.CalcBoundaryPoints(qh, para, 230, ref a, ref b, ref c, ref d));
            // Cut ratio r = 190 / 230 ≈ 0.826: flow scales by r and head by r². Example: c.X = 60
            // × r ≈ 49.6.
            double r = 190.0 / 230;
            Assert.Equal(60, a.X);
            Assert.Equal(qh.GetFitPointY(110), b.Y, 9);
            Assert.Equal(60 * r, c.X, 9);
            Assert.Equal(b.Y * r * r, d.Y, 9);

            var min = MelvetiaSpectrumHelper.GetMinCurveQH(qh, para, 230);
            Assert.Equal(qh.GetFitPointY(100) * r * r, min.GetFitPointY(100 * r), 3);

            var shape = MelvetiaSpectrumHelper.CreateShape(qh, para, 230);
            Assert.Equal(a.X, shape.BasePoints.First().X, 9);
            Assert.Equal(d.X, shape.SimularPoints.Last().X, 9);
            Assert.Equal(c.Y, shape.LeftParabolaPoints.First().Y, 9);

            // (80, 40) is expected inside the shape, and the same flow at H 60 and at H 20 is
            // expected outside.
            Assert.True(MelvetiaSpectrumHelper.IsInner(qh, para, new FeatPoint(80, 40), 230));
            Assert.False(MelvetiaSpectrumHelper.IsInner(qh, para, new FeatPoint(80, 60), 230));
            Assert.False(MelvetiaSpectrumHelper.IsInner(qh, para, new FeatPoint(80, 20), 230));
            // Without spectrum parameters no boundary is produced.
            Assert.False(MelvetiaSpectrumHelper.CalcBoundaryPoints(qh, null, 230, ref a, ref b, ref c, ref d));

            // 变速型谱(最高转速3200): 高效区按最高转速, 低效区由原曲线按最低转速
            var speed = new MelvetiaSpectrumParas { SpectrumType = 1, CalculateType = 0, RangeMinQ = 60, RangeMaxQ = 110, ChangeMin = 2400, ChangeMax = 3200 };
            var cutList = new SubSimuCurveParaGrpList { new SubSimuCurveParaGrp(PumpData.QH(), PumpData.QE(), PumpData.QP(), 230, "P", "D230") };
            Assert.True(MelvetiaSpectrumHelper.CalcBoundaryPoints(qh, null, 230, speed, 2900, cutList, ref a, ref b, ref c, ref d));
            // Scaling from 2900 rpm gives 60 × 3200 / 2900 ≈ 66.2 on the high-speed side and 60 ×
            // 2400 / 2900 ≈ 49.7 on the low-speed side.
            Assert.Equal(60 * 3200 / 2900.0, a.X, 9);
            Assert.Equal(60 * 2400 / 2900.0, c.X, 9);
            var cutWithMax = new MelvetiaSpectrumParas { SpectrumType = 2, CalculateType = 1, RangeMinQ = 60, RangeMaxQ = 110, ChangeMin = 190, ChangeMax = 240 };
            Assert.True(MelvetiaSpectrumHelper.CalcBoundaryPoints(qh, cutWithMax, 230, speed, 2900, ref a, ref b, ref c, ref d));
            // With both cut and speed parameters, the top-left corner is still expected to follow
            // the highest speed.
            Assert.Equal(60 * 3200 / 2900.0, a.X, 9);
        }

        [Fact]
        public void SpectrumParas_TextForm()
        {
            var para = CutSpectrum();
            para.ChangeMax = 240;
            // The round trip through text keeps CalculateType, RangeMaxQ and the ChangeMax set
            // just above.
            var back = MelvetiaSpectrumParas.ToParameter(para.ToDsString());
            Assert.Equal(1, back.CalculateType);
            Assert.Equal(110, back.RangeMaxQ);
            Assert.Equal(240, back.ChangeMax);
            // CutSpectrum leaves ChangeMax unset, so the converter round trip is expected to give
            // null.
            Assert.Null(MelvetiaSpectrumParasConver.ToParameter(MelvetiaSpectrumParasConver.ToDsString(CutSpectrum()))?.ChangeMax);
            // Too few fields give null.
            Assert.Null(MelvetiaSpectrumParas.ToParameter("1,2,3"));
            var perform = MelvetiaSpectrumParas.ToMelvetiaPerformParas(para.ToDsString());
            Assert.Equal(60, perform.AllowableRegionMin);
            // The calculator chosen from the text must be the same instance as the one for
            // StdCut1.
            Assert.Same(SimularHelper.GetCalculater(eSimuCalcMethod.StdCut1), SimularHelper.GetCalculater(para.ToDsString()));
        }

        [Fact]
        public void SpectrumShapes_CloneAndSort()
        {
            var shape = MelvetiaSpectrumHelper.CreateShape(new CurveExpress(PumpData.QH()), CutSpectrum(), 230);
            var big = new MelvetiaSpectrumShapeEx(1, "big", 2, new RatedParas { Q = 100, H = 41 }, shape);
            var small = new MelvetiaSpectrumShapeEx(2, "small", 1, new RatedParas { Q = 50, H = 20 }, shape);
            var list = new MelvetiaSpectrumShapeExList { big, small };

            big.OriLayer = 3;
            var clone = list.Clone();
            // Changing a cloned point must leave the original at 60, so Clone copies the points;
            // OriLayer must be copied as well.
            clone[0].BasePoints[0].X = -1;
            Assert.Equal(60, list[0].BasePoints[0].X);
            Assert.Equal(3, clone[0].OriLayer);
            Assert.Equal(1, list.IndexOf("small"));
            // Sorting by Layer puts small (layer 1) before big (layer 2).
            list.Sort(new MelvetiaSpectrumShapeExList.Comparer(MelvetiaSpectrumShapeExList.SortType.Layer));
            Assert.Equal("small", list[0].PumpName);

            // 按原始曲线(上边界Y的平均值)排序
            var high = new DjpSpectrumShapeEx { ID = 5, CurveName = "high", TopCurvePoints = new FeatPointList(PumpData.QH()), BottomCurvePoints = new FeatPointList(PumpData.QP()) };
            var low = new DjpSpectrumShapeEx { ID = 6, CurveName = "low", TopCurvePoints = new FeatPointList(PumpData.QP()), BottomCurvePoints = new FeatPointList(PumpData.QP()) };
            var djpList = new DjpSpectrumShapeExList { high, low };
            high.OriLayer = 4;
            var djpClone = djpList.Clone();
            djpClone[0].TopCurvePoints[0].Y = -1;
            Assert.Equal(56, high.TopCurvePoints[0].Y);
            Assert.Equal(4, djpClone[0].OriLayer);
            // low, whose top curve is the lower QP data, is expected first, so IndexOf(6) is 0.
            djpList.Sort(new DjpSpectrumShapeExList.Comparer(DjpSpectrumShapeExList.SortType.OriCurve));
            Assert.Equal(0, djpList.IndexOf(6));

            // 角点X相差超过X跨度的1/30时按X排序
            var left = new DjpSpectrumShapeEx { TopCurvePoints = new FeatPointList(PumpData.QH()), BottomCurvePoints = new FeatPointList(PumpData.QP().Select(p => new FeatPoint(p.X + 50, p.Y))) };
            var right = new DjpSpectrumShapeEx { TopCurvePoints = new FeatPointList(PumpData.QH().Select(p => new FeatPoint(p.X * 1.1, p.Y - 10))), BottomCurvePoints = new FeatPointList(PumpData.QP().Select(p => new FeatPoint(p.X + 55, p.Y - 1))) };
            // Both corner comparers are expected to put left first.
            Assert.Equal(-1, new DjpSpectrumShapeExList.Comparer(DjpSpectrumShapeExList.SortType.RightTop).Compare(left, right));
            Assert.Equal(-1, new DjpSpectrumShapeExList.Comparer(DjpSpectrumShapeExList.SortType.LeftBotton).Compare(left, right));
        }

        // ---- 型谱缩略图 ----

        [Fact]
        public void Thumbnail_DrawsCurveAndDesignPoint()
        {
            // The background colour is static state shared by later calls, so it is set before the
            // image is made.
            SpectrumThumbnailHelper.SetImageBackgroudColor(Color.White);
            Boundary bd;
            using (var img = (Bitmap)SpectrumThumbnailHelper.CreateImage(new CurveExpress(PumpData.QH()), CutSpectrum(), 230, null, out bd))
            {
                // Expected width 120, and the boundary must reach past Q 125 and below H 26.
                Assert.Equal(120, img.Width);
                Assert.True(bd.MaxX > 125 && bd.MinY < 26);
                int dark = CountPixels(img, c => c.R < 100 && c.G < 100 && c.B < 100);
                Assert.True(dark > 50);
                // No red pixel may exist before a design point is added, so the later red checks
                // can only come from the marker.
                Assert.Equal(0, CountPixels(img, IsRed));

                var design = new FeatPoint(80, 40);
                Assert.True(SpectrumThumbnailHelper.AddDesignPoint(img, bd, design, eDesignPointDispType.FlowPoint));
                // The test's chart-to-pixel mapping is 120 pixels across and 70 down, with Y
                // flipped because image rows grow downward.
                int x = (int)((design.X - bd.MinX) * 120 / (bd.MaxX - bd.MinX));
                int y = (int)(70 - (design.Y - bd.MinY) * 70 / (bd.MaxY - bd.MinY));
                // The marker must reach at least 3 pixels to the left of the point's pixel and 3
                // pixels below it.
                Assert.True(IsRed(img.GetPixel(x - 3, y)));
                Assert.True(IsRed(img.GetPixel(x, y + 3)));
                // Q 500 lies outside the boundary, so the marker is refused.
                Assert.False(SpectrumThumbnailHelper.AddDesignPoint(img, bd, new FeatPoint(500, 40), eDesignPointDispType.FlowPoint));
            }
            // 下边界留出余量: 谱型最低点在图内
            var narrow = CutSpectrum();
            narrow.ChangeMin = 210;
            SpectrumThumbnailHelper.CreateImage(new CurveExpress(PumpData.QH()), narrow, 230, null, out bd).Dispose();
            // With ChangeMin 210, the boundary's lower edge is expected below the shape's lowest
            // point, leaving a margin.
            Assert.True(bd.MinY < MelvetiaSpectrumHelper.CreateShape(new CurveExpress(PumpData.QH()), narrow, 230, 5, 4).SimularPoints.Min(p => p.Y));
        }

        static bool IsRed(Color c)
        {
            // Thresholds rather than exact values, so near-red shades also count.
            return c.R > 180 && c.G < 90 && c.B < 90;
        }

        static int CountPixels(Bitmap img, Func<Color, bool> test)
        {
            int n = 0;
            for (int x = 0; x < img.Width; x++)
                for (int y = 0; y < img.Height; y++)
                    if (test(img.GetPixel(x, y))) n++;
            return n;
        }

        // ---- 轴流泵(叶片角度)选型 ----

        [Fact]
        public void AxialPump_DesignPoint_GivesAngleCurveEfficiencyPower()
        {
            var zlp = new ZlpSpectrumHelper(AxialQH(), EtaC());
            string err = null;
            var duty = new FeatPoint(1300, 6);
            // Duty (1300, 6) at 980 rpm, with no cross-point tolerance.
            var result = zlp.SetDesignPoint(duty, 980, null, ref err);

            Assert.InRange(result.PlaceAngle, 0, 2);
            Assert.Equal(duty.Y, result.WorkCurve.GetFitPointY(duty.X), 0.2);
            Assert.Equal(70, result.WorkPoint.E, 1);
            // Power must follow P = ρgQH / η for clear water. For E 70: 1000 × 9.81 × 1300 × 6 /
            // 3600 / 1000 / 0.7 ≈ 30.4 kW.
            Assert.Equal(PumpParaHelper.CalculateP(1300, 6, result.WorkPoint.E), result.WorkPoint.P, 9);
            Assert.Equal(980, result.WorkSpeed);

            var recalc = zlp.ReCalcCurveByWrkDegree(duty, result.PlaceAngle);
            Assert.Equal(duty.Y, recalc.GetFitPointY(duty.X), 0);
            // Q 3000 is beyond every curve, whose largest X is 1736, so no result is returned and
            // an error message is set.
            Assert.Null(zlp.SetDesignPoint(new FeatPoint(3000, 6), 980, null, ref err));
            Assert.NotNull(err);
        }

        [Fact]
        public void AxialPump_SelectsCurveByMethod()
        {
            var duty = new FeatPoint(1300, 6);
            string err = null;
            // 靠上选择: 取工况点之上的最小角度曲线, 与曲线的排列顺序无关
            var up = new ZlpSpectrumHelper(AxialQH(true), EtaC());
            up.SetSelectPara(eZlpCurveJudgeMethod.靠上选择);
            var upResult = up.SetDesignPoint(duty, 980, null, ref err);
            // By the generating formula, the 0° curve gives about 4.7 at Q 1300 and the 2° curve
            // about 7.25. So 2° is the smallest angle above H 6.
            Assert.Equal(2, upResult.PlaceAngle);
            Assert.True(upResult.WorkCurve.GetFitPointY(duty.X) >= duty.Y);

            // 工况点交叉: 取容差范围内交到工况点的曲线
            var onZero = new FeatPoint(1000, 8.5);
            // (1000, 8.5) is a node of the 0° curve and the center of the efficiency lines. The
            // VAL02AB range around it is Q 920..1080, H 8.075..8.925.
            var cross = new ZlpSpectrumHelper(AxialQH(), EtaC());
            cross.SetSelectPara(eZlpCurveSelectMethod.使用工况点交叉方式确定所在曲线);
            Assert.Equal(0, cross.SetDesignPoint(onZero, 980, new CrossPoint(onZero, eToleranceGrade.VAL02AB), ref err).PlaceAngle);
        }

        [Fact]
        public void AxialPump_PointEfficiencyFromEqualEfficiencyLines()
        {
            var zlp = new ZlpSpectrumHelper(AxialQH(), EtaC());
            string err = null;
            double e = 0;
            // (1000, 8.5) lies inside the innermost line, the 80 line.
            Assert.True(zlp.CalculatePointEta(new FeatPoint(1000, 8.5), (double?)null, ref e, ref err));
            Assert.InRange(e, 80, 81);
            Assert.True(zlp.CalculatePointEta(new FeatPoint(1300, 6), (double?)null, ref e, ref err));
            Assert.InRange(e, 70, 75);
            // Q 5000 lies outside all lines: the call fails, and e is expected to hold 70.
            Assert.False(zlp.CalculatePointEta(new FeatPoint(5000, 6), (double?)null, ref e, ref err));
            Assert.Equal(70, e);
            // A helper built without curves cannot compute any efficiency.
            Assert.False(new ZlpSpectrumHelper().CalculatePointEta(new FeatPoint(1000, 8.5), (double?)null, ref e, ref err));

            // 没有C形线, 两条线都归入下侧(70为最高效率线, 60在下且只到950)
            var lines = new CombineCurveList
            {
                new CombineCurve(70, new List<FeatPoint> { new FeatPoint(500, 10.4), new FeatPoint(900, 10.1), new FeatPoint(1300, 9.8), new FeatPoint(1700, 9.5) }, false, 0.5f),
                new CombineCurve(60, new List<FeatPoint> { new FeatPoint(500, 5.3), new FeatPoint(650, 5.2), new FeatPoint(800, 5.1), new FeatPoint(950, 5.0) }, false, 0.5f)
            };
            var down = new ZlpSpectrumHelper(AxialQH(), lines);
            // (800, 12) lies above the 70 line, the highest one. The expected 70.1 becomes 70 once
            // IsLargeMaxEtaCurveEnable is off.
            Assert.True(down.CalculatePointEta(new FeatPoint(800, 12), (double?)null, ref e, ref err));
            Assert.Equal(70.1, e, 9);
            // 两线之间(60线的左右延长线之上), 工作曲线只与70线相交时, 按下侧的两线插值
            Assert.True(down.CalculatePointEta(new FeatPoint(470, 7.5), (double?)null, ref e, ref err));
            Assert.InRange(e, 62, 68);
            Assert.True(down.CalculatePointEta(new FeatPoint(1100, 7.35), AxialQH()[2].FitCurvePara, ref e, ref err));
            Assert.InRange(e, 62, 68);
            // 最低线之下: 同样深度的点, 在线下与在其延长线下效率相近
            double underLine = 0;
            // The 60 line is about 5.17 at Q 700, so (700, 4) is about 1.17 below it. Q 1500 lies
            // past the line's end at 950 and is judged against its extension, compared with
            // tolerance 2.0.
            Assert.True(down.CalculatePointEta(new FeatPoint(700, 4), (double?)null, ref underLine, ref err));
            Assert.True(down.CalculatePointEta(new FeatPoint(1500, 4), (double?)null, ref e, ref err));
            Assert.Equal(underLine, e, 2.0);
            down.IsLargeMaxEtaCurveEnable = false;
            Assert.True(down.CalculatePointEta(new FeatPoint(800, 12), (double?)null, ref e, ref err));
            Assert.Equal(70, e, 9);
        }

        // ---- 保存曲线文件 ----

        [Fact]
        public void CurveFile_SavesGb2312Xml_WithCurveValues()
        {
            // A unique temp file name; the finally block deletes the file even when an assertion
            // fails.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                var group = PumpData.Group();
                Assert.True(CurveFileHelper.SaveCurveFile(file, group.ToGroupPoints(6), "型号A"));
                var doc = new XmlDocument();
                doc.Load(file);
                Assert.Equal("gb2312", ((XmlDeclaration)doc.FirstChild).Encoding);
                Assert.Equal("型号A", doc.SelectSingleNode("/root/Properties/@Note").Value);
                var qh = doc.SelectNodes("/root/Curve[@Name='QH']/Point");
                // Ten points are expected on the saved QH curve, the last at Q 125 with Y taken
                // from the fitted curve.
                Assert.Equal(10, qh.Count);
                var last = (XmlElement)qh[qh.Count - 1];
                Assert.Equal(125, double.Parse(last.GetAttribute("X")), 6);
                Assert.Equal(group.CurveExpressQH.GetFitPointY(125), double.Parse(last.GetAttribute("Y")), 3);

                Assert.True(CurveFileHelper.SaveCurveFile(file, group.CurveExpressQP, "QP"));
                doc.Load(file);
                var express = (XmlElement)doc.SelectSingleNode("/root/Curve[@Name='QP']/Express");
                Assert.Equal(group.CurveExpressQP.Index1, double.Parse(express.GetAttribute("Index1")), 9);
                // An empty point list is not saved.
                Assert.False(CurveFileHelper.SaveCurveFile(file, new List<FeatPoint>()));
            }
            finally
            {
                File.Delete(file);
            }
        }

        // ---- 图表显示曲线 ----

        [Fact]
        public void ChartCurveGroup_FromGroupAndBack()
        {
            var group = PumpData.Group();
            group.Name = "D230";
            var chart = new MelvetiaFeatChartCurveGroup(group, "230.0mm", "D230");

            // "230.0mm" is expected to become "230mm", while "212.05mm" stays as given.
            Assert.Equal("230mm", chart.CurvePara);
            Assert.Equal("212.05mm", new MelvetiaFeatChartCurveGroup(group, "212.05mm", "D212").CurvePara);
            Assert.Equal(16, chart.FeatCurveQH.CurveInfo.Count);
            Assert.Equal(0, chart.FeatCurveQE.CurveInfo[0].Y, 0.1);
            // Converting back must give a group equal to the source, and rebuilding from it must
            // give an equal chart group.
            Assert.True(group.IsEqual(chart.ToCurveGroup()));
            Assert.True(chart.IsEqual(new MelvetiaFeatChartCurveGroup(chart.ToCurveGroup(), "230mm", "D230")));

            Assert.Equal(230, new CurveDispParasEx { CurvePara = "230mm" }.GetCurveDoublePara());
            Assert.Equal(8.5, new CurveDispParasEx { CurvePara = "8.5\"" }.GetCurveDoublePara());
            // The leading number is read before the unit, and text without a number gives 0.
            Assert.Equal(0, new CurveDispParasEx { CurvePara = "abc" }.GetCurveDoublePara());
        }

        // ---- 变频曲线参数 ----

        [Fact]
        public void FrequencyParas_TextRoundTrip()
        {
            var list = new List<FrequenceCurveParas>
            {
                new FrequenceCurveParas { Name = "50Hz", Fr = 50, Speed = 2900, PtQ = "0,50,100", PtH = "56,52.5,41" },
                new FrequenceCurveParas { Name = "40Hz", Fr = 40, Speed = 2320, PtQ = "0,40,80", PtH = "35.8,33.6,26.2" }
            };
            var back = FrequenceCurveParas.ToParamenters(FrequenceCurveParas.ToDsString(list));

            Assert.Equal(2, back.Count);
            Assert.Equal(2320, back[1].Speed);
            Assert.Equal(40, back[1].Fr);
            Assert.Equal("35.8,33.6,26.2", back[1].PtH);
            // A single set's text reads back to an object whose ToString is its speed.
            Assert.Equal("2900", FrequenceCurveParas.ToParamenter(FrequenceCurveParas.ToDsString(list[0])).ToString());
            Assert.Null(FrequenceCurveParas.ToParamenters(""));
            // Empty text gives null, and a malformed string leaves Name unset.
            Assert.Null(new FrequenceCurveParas("a::b").Name);
        }

        // ---- 等参数曲线 ----

        [Fact]
        public void EqualParaCurves_TextCloneSortAndRead()
        {
            var curve = new ThroughParaCurve(65, PumpData.QH(), false, 0.5f);
            var back = EqualParaCurveConver.ToParameter(EqualParaCurveConver.ToDsString(curve));
            Assert.Equal(65, back.CurvePara);
            Assert.Equal(52.5, back.PointInfo[2].Y);
            // Empty text gives null.
            Assert.Null(EqualParaCurveConver.ToParameter(""));

            // 小数点为逗号的区域设置下, 文本照样读回
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // Comma as the decimal separator, the same character as the field separator, so any
            // culture-dependent formatting would break the round trip.
            comma.NumberFormat.NumberDecimalSeparator = ",";
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // CurrentCulture is per thread, so the finally block restores it and later tests
                // on this thread are not affected.
                CultureInfo.CurrentCulture = comma;
                var decimals = new ThroughParaCurve(65.5, PumpData.QH(), false, 0.5f);
                var decimalsBack = new ThroughParaCurve(decimals.ToDsString());
                Assert.Equal(65.5, decimalsBack.CurvePara);
                Assert.Equal(0.5f, decimalsBack.DispTension);
                Assert.Equal(52.5, decimalsBack.PointInfo[2].Y);
                Assert.Equal(52.5, new ThroughCurve(((ThroughCurve)decimals).ToDsString()).PointInfo[2].Y);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            var list = new ThroughParaCurveList { new ThroughParaCurve(70, PumpData.QH(), false, 0.5f), new ThroughParaCurve(60, PumpData.QP(), true, 0.5f) };
            var listBack = new ThroughParaCurveList(list.ToDsString());
            Assert.True(listBack[1].IsClosed);
            Assert.Equal(16.6, listBack[1].PointInfo[4].Y);
            // The default sort is by CurvePara ascending, so 60 comes first and 70 ends up at
            // index 1.
            list.Sort(new ThroughParaCurveList.Comparer());
            Assert.Equal(60, list[0].CurvePara);
            Assert.Equal(1, list.IndexOf(70));

            var through = new ThroughCurve(new ThroughCurve { PointInfo = new FeatPointList(PumpData.QH()), DispTension = 0.5f }.ToDsString());
            Assert.Equal(50.7, through.GetInterPointY(60).Single(), 9);
            var id = new ThroughParaIdCurve(curve) { DispName = "η65" };
            Assert.Equal("η65", id.ToString());
            Assert.Equal("η65", id.Clone().ToString());
            // The clone keeps the same GID and display name.
            Assert.Equal(id.GID, id.Clone().GID);
        }

        [Fact]
        public void CombineCurves_TextCloneBoundary()
        {
            var fit = new CombineCurve(new CurveExpressExPara(PumpData.QH(), 230), 6);
            var through = new CombineCurve(200, PumpData.QP(), false, 0.5f);
            var list = new CombineCurveList { fit, through };

            var back = CombineCurveList.ToParameter(list.ToDsString());
            // Fit and through curves keep their type through the text form, and the fit curve must
            // give the same Y at Q 60 to 3 decimals.
            Assert.Equal(eCurveDrawType.Fit, back[0].CurveType);
            Assert.Equal(fit.FitCurvePara.GetFitPointY(60), back[0].FitCurvePara.GetFitPointY(60), 3);
            Assert.Equal(eCurveDrawType.Through, back[1].CurveType);
            Assert.Equal(16.6, back[1].PointInfo[4].Y);

            var clone = list.Clone();
            clone[1].PointInfo[0].Y = -1;
            // Deep clone: changing the clone's first point leaves the original at 6.5.
            Assert.Equal(6.5, list[1].PointInfo[0].Y);
            var bd = AxialQH().GetBoundaryPoint();
            // The smallest X comes from angle -4 at Q 600: 600 × 0.76 = 456. The largest comes
            // from angle 4 at Q 1400: 1400 × 1.24 = 1736.
            Assert.Equal(600 * 0.76, bd.MinX, 9);
            Assert.Equal(1400 * 1.24, bd.MaxX, 9);

            var two = new CombineCurve2(fit);
            Assert.Equal(230, two.CurvePara);
            // Converting to CombineCurve2 and back keeps CurvePara and the fitted curve.
            Assert.Equal(fit.FitCurvePara.GetFitPointY(60), new CombineCurve(two).FitCurvePara.GetFitPointY(60), 6);
        }
    }
}
