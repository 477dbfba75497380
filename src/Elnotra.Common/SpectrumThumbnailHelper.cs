/*
 * Draws small GDI+ thumbnail bitmaps of performance curves and then lets callers overlay a red
 * marker on an image that was already drawn. Each CreateImage overload first finds a data range,
 * either from the sampled main curve plus an optional spectrum shape, or from all given curves. It
 * maps every point into pixels with the same scale, draws the main curves in black and an optional
 * translucent fill, then draws the equal-parameter curves in gray. The range comes back through
 * the out Boundary, and AddDesignPoint and AddDesignPointGB must receive that same boundary and
 * the same width and height to land on the right pixel. Size, colours and pen widths are static
 * fields shared by every call.
 */
using Elnotra.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Elnotra.Common
{
    /// <summary>
    /// 产品选型仪生中的缩略图辅助生成helper
    /// 每次生成缩略图，外部先判定下曲线范围，生成后再次判定中是否有那条曲线
    /// 再绘图
    /// </summary>
    public class SpectrumThumbnailHelper
    {
        /// <summary>
        /// Default pixel size for the overloads without width and height; a marker drawn with these
        /// defaults only lines up if the image was also created with them.
        /// </summary>
        private static int _imageWidth = 120;
        private static int _imageHeight = 70;

        /// <summary>
        /// Static and shared, so a change made through SetImageBackgroudColor applies to every
        /// image created afterwards, by any caller.
        /// </summary>
        private static Color ImageBackgroudColor = Color.Transparent;

        private static Color FeatCurveColor = Color.Black;
        private static Color EqualCurveEColor = Color.Gray;
        /// <summary>
        /// Alpha 40 of 255 keeps the fill faint, so the black main curve drawn before it still
        /// shows through.
        /// </summary>
        private static Color ImageSpectrumColor = Color.FromArgb(40, Color.Yellow);

        private static float FeatCurveWidth = 1f;
        private static float EqualCurveEWidth = 0.5f;
        private static float WorkPointWidth = 2f;

        /// <summary>
        /// 设置背景色
        /// </summary>
        /// <param name="color"></param>
        public static void SetImageBackgroudColor(Color color)
        {
            ImageBackgroudColor = color;
        }


        /// <summary>
        /// 根据性能曲线绘制缩略图信息
        /// </summary>
        /// <param name="maxCurveQH"></param>
        /// <param name="spectrumParas"></param>
        /// <param name="OriginValue"></param>
        /// <param name="equalParaCurvesE"></param>
        /// <param name="boundary"></param>
        /// <returns></returns>
        public static Image CreateImage(CurveExpress maxCurveQH, MelvetiaSpectrumParas spectrumParas, double OriginValue, CombineCurveList equalParaCurvesE, out Boundary boundary)
        {
            // Same as the sized overload, using the 120 by 70 default.
            return CreateImage(maxCurveQH, spectrumParas, OriginValue, equalParaCurvesE, _imageWidth, _imageHeight, out boundary);
        }


        /// <summary>
        /// 根据性能曲线绘制缩略图信息
        /// </summary>
        /// <param name="maxCurveQH"></param>
        /// <param name="spectrumParas"></param>
        /// <param name="OriginValue"></param>
        /// <param name="equalParaCurvesE"></param>
        /// <param name="ImageWidth"></param>
        /// <param name="ImageHeight"></param>
        /// <param name="boundary"></param>
        /// <returns></returns>
        public static Image CreateImage(CurveExpress maxCurveQH, MelvetiaSpectrumParas spectrumParas, double OriginValue, CombineCurveList equalParaCurvesE, int ImageWidth, int ImageHeight, out Boundary boundary)
        {
            // The out parameter must be set before the early returns; a null image always comes
            // with a null boundary.
            boundary = null;
            if (maxCurveQH == null) { return null; }

            // The fitted curve is turned into a list of points; the right edge of the range is
            // taken from the last point's X, so that list is expected to end at its largest X.
            List<FeatPoint> FeatPoints = FitCurveHelper.GetFitPoints(maxCurveQH, 10);
            MelvetiaSpectrumShape shape = null;
            double minX, minY, maxX, maxY;
            if (spectrumParas != null)
            {
                // When shape parameters are given, an origin value below 5 produces no image at
                // all rather than an image without the shape.
                if (OriginValue < 5) { return null; }
                // The shape's SimularPoints widen the Y range below, and its four point lists form
                // the filled region drawn later.
                shape = MelvetiaSpectrumHelper.CreateShape(maxCurveQH, spectrumParas, OriginValue, 5, 4);
                minX = 0;
                // The range is cast to int after adding or subtracting 1, which truncates.
                // Example: last X 37.6 gives 38, top Y 52.3 gives 53, bottom Y 10.7 gives 9.
                maxX = (int)(FeatPoints.Last().X + 1);
                maxY = (int)(Math.Max(FeatPoints.Select(x => x.Y).Max(), shape.SimularPoints.Select(x => x.Y).Max()) + 1);
                minY = (int)(Math.Min(FeatPoints.Select(x => x.Y).Min(), shape.SimularPoints.Select(x => x.Y).Min()) - 1);
            }
            else
            {
                //不画谱型
                minX = 0;
                maxX = (int)(FeatPoints.Last().X + 1);
                maxY = (int)(FeatPoints.Select(x => x.Y).Max() + 1);
                minY = (int)(FeatPoints.Select(x => x.Y).Min() - 1);
            }
            // Margins are multiplicative. Continuing the example: X stays 0 to 39.9 (0 times 0.95
            // is still 0), Y becomes 8.55 to 55.65.
            minX *= 0.95;
            maxX *= 1.05;
            minY *= 0.95;
            maxY *= 1.05;
            // This padded range is what the marker methods map against, so it must be passed to
            // them unchanged.
            boundary = new Boundary(minX, maxX, minY, maxY);

            // Pixels per data unit. Example: width 120 over range 39.9 gives about 3.0, height 70
            // over 47.1 gives about 1.49.
            double disX = ImageWidth / (maxX - minX);
            double disY = ImageHeight / (maxY - minY);

            //创建原型
            Bitmap img = new Bitmap(ImageWidth, ImageHeight);
            // The Graphics is released at the end of the method; the bitmap is returned to the
            // caller, who owns it.
            Graphics gp = Graphics.FromImage(img);
            gp.Clear(ImageBackgroudColor);
            
            List<Point> listPoints = null;

            //画性能曲线
            listPoints = new List<Point>();
            for (int i = 0; i < FeatPoints.Count; i++)
            {
                double tmpX = (FeatPoints[i].X - minX) * disX;
                // Screen Y grows downward, so Y is flipped: a point at minY lands on row
                // ImageHeight and larger values rise toward row 0.
                double tmpY = ImageHeight - (FeatPoints[i].Y - minY) * disY;
                var tmpPoint = new Point((int)tmpX, (int)tmpY);
                listPoints.Add(tmpPoint);
            }
            using (var pen = new Pen(FeatCurveColor, FeatCurveWidth))
            {
                // Distinct drops every repeat of a pixel anywhere in the list, keeping first
                // occurrences in order, so samples that round to the same pixel do not feed the
                // spline twice.
                Point[] points = listPoints.Distinct().ToArray();
                gp.DrawCurve(pen, points, 0.5f);
            }
            //画谱型
            if (shape != null)
            {
                // One path collects four segments: base, right and simulated points walked
                // backwards, then left points forwards. Each AddCurve continues the same figure,
                // so this order and these directions set the outline that is filled.
                var tmpPath = new GraphicsPath();

                //基准抛物线
                listPoints.Clear();
                for (int i = 0; i < shape.BasePoints.Count; i++)
                {
                    double tmpX = (shape.BasePoints[i].X - minX) * disX;
                    double tmpY = ImageHeight - (shape.BasePoints[i].Y - minY) * disY;
                    var tmpPoint = new Point((int)tmpX, (int)tmpY);
                    listPoints.Add(tmpPoint);
                }
                Point[] baseCurve = listPoints.Distinct().ToArray();
                // A segment with two or fewer distinct pixels is left out of the path instead of
                // being added as a curve.
                if (baseCurve.Length > 2)
                {
                    tmpPath.AddCurve(baseCurve);
                }

                //右边线
                listPoints.Clear();
                // Walked from last to first, unlike the base segment.
                for (int i = shape.RightParabolaPoints.Count() - 1; i > -1; i--)
                {
                    double tmpX = (shape.RightParabolaPoints[i].X - minX) * disX;
                    double tmpY = ImageHeight - (shape.RightParabolaPoints[i].Y - minY) * disY;
                    var tmpPoint = new Point((int)tmpX, (int)tmpY);
                    listPoints.Add(tmpPoint);
                }
                baseCurve = listPoints.Distinct().ToArray();
                if (baseCurve.Length > 2)
                {
                    tmpPath.AddCurve(baseCurve);
                }

                listPoints.Clear();
                // Also walked from last to first before joining the path.
                for (int i = shape.SimularPoints.Count() - 1; i > -1; i--)
                {
                    double tmpX = (shape.SimularPoints[i].X - minX) * disX;
                    double tmpY = ImageHeight - (shape.SimularPoints[i].Y - minY) * disY;
                    var tmpPoint = new Point((int)tmpX, (int)tmpY);
                    listPoints.Add(tmpPoint);
                }
                baseCurve = listPoints.Distinct().ToArray();
                if (baseCurve.Length > 2)
                {
                    tmpPath.AddCurve(baseCurve);
                }

                listPoints.Clear();
                // Walked forwards; this is the last segment, and filling the region closes the
                // outline back to the start.
                for (int i = 0; i < shape.LeftParabolaPoints.Count; i++)
                {
                    double tmpX = (shape.LeftParabolaPoints[i].X - minX) * disX;
                    double tmpY = ImageHeight - (shape.LeftParabolaPoints[i].Y - minY) * disY;
                    var tmpPoint = new Point((int)tmpX, (int)tmpY);
                    listPoints.Add(tmpPoint);
                }
                baseCurve = listPoints.Distinct().ToArray();
                if (baseCurve.Length > 2)
                {
                    tmpPath.AddCurve(baseCurve);
                }

                using (SolidBrush brush = new SolidBrush(ImageSpectrumColor))
                {
                    // The fill is painted over the main curve but under the equal-parameter curves
                    // drawn next.
                    Region region = new Region(tmpPath);
                    gp.FillRegion(brush, region);
                }
            }

            //画等比曲线----------------------------------------------------------------------
            if (equalParaCurvesE != null)
            {
                // One thin gray pen is shared by all equal-parameter curves.
                using (var pen = new Pen(EqualCurveEColor, EqualCurveEWidth))
                {
                    foreach (var curve in equalParaCurvesE)
                    {
                        listPoints = new List<Point>();
                        for (int i = 0; i < curve.PointInfo.Count; i++)
                        {
                            double tmpX = (curve.PointInfo[i].X - minX) * disX;
                            double tmpY = ImageHeight - (curve.PointInfo[i].Y - minY) * disY;
                            var tmpPoint = new Point((int)tmpX, (int)tmpY);
                            listPoints.Add(tmpPoint);
                        }
                        Point[] points = listPoints.Distinct().ToArray();
                        // More than two distinct pixels give a spline with the curve's own
                        // tension, closed or open by IsClosed; exactly two give a straight line;
                        // fewer draw nothing.
                        if (points.Length > 2)
                        {
                            if (curve.IsClosed)
                            {
                                System.Drawing.Drawing2D.FillMode mode = FillMode.Alternate;
                                gp.DrawClosedCurve(pen, points, curve.DispTension, mode);
                            }
                            else
                            {
                                gp.DrawCurve(pen, points, curve.DispTension);
                            }
                        }
                        else if (points.Length == 2)
                        {
                            gp.DrawLine(pen, points[0], points[1]);
                        }
                    }
                }
            }

            gp.Dispose();
            return img;
        }

        /// <summary>
        /// 设计点
        /// </summary>
        /// <param name="image"></param>
        /// <param name="imageBoundaryPara"></param>
        /// <param name="designPoint"></param>
        /// <returns></returns>
        public static bool AddDesignPoint(Image image, Boundary imageBoundaryPara, FeatPoint designPoint, eDesignPointDispType designPointDispType)
        {
            // Uses the default size, which must match the size the image was created with.
            return AddDesignPoint(image, imageBoundaryPara, designPoint, designPointDispType, _imageWidth, _imageHeight);
        }

        /// <summary>
        /// 设计点
        /// </summary>
        /// <param name="image"></param>
        /// <param name="imageBoundaryPara"></param>
        /// <param name="designPoint"></param>
        /// <returns></returns>
        public static bool AddDesignPoint(Image image, Boundary imageBoundaryPara, FeatPoint designPoint, eDesignPointDispType designPointDispType, int ImageWidth, int ImageHeight)
        {
            // Points outside the boundary, limits included as inside, return false and leave the
            // image untouched.
            if (designPoint.X > imageBoundaryPara.MaxX || designPoint.X < imageBoundaryPara.MinX) { return false; }
            if (designPoint.Y > imageBoundaryPara.MaxY || designPoint.Y < imageBoundaryPara.MinY) { return false; }

            // The scale is rebuilt from the boundary exactly as CreateImage built it, which is why
            // the boundary and size must match.
            double disX = ImageWidth / (imageBoundaryPara.MaxX - imageBoundaryPara.MinX);
            double disY = ImageHeight / (imageBoundaryPara.MaxY - imageBoundaryPara.MinY);
            // FlowPoint draws an L of two arms running into the point from the left and from
            // below; any other type draws a full cross. Arm length is a tenth of the image in
            // integer pixels: 120/10 = 12 and 70/10 = 7.
            if (designPointDispType == eDesignPointDispType.FlowPoint)
            {
                double tmpX = (designPoint.X - imageBoundaryPara.MinX) * disX;
                double tmpY = ImageHeight - (designPoint.Y - imageBoundaryPara.MinY) * disY;
                Point tmpPoint = new Point((int)tmpX, (int)tmpY);
                // Example: a point at pixel (60,35) gets a left end at (48,35) and a lower end at
                // (60,42); the left end is held at column 0 or more and the lower end at row
                // ImageHeight or less.
                Point leftPoint = new Point(Math.Max(0, tmpPoint.X - ImageWidth / 10), tmpPoint.Y);
                Point downPoint = new Point(tmpPoint.X, Math.Min(ImageHeight, tmpPoint.Y + ImageHeight / 10));

                using (var pen = new Pen(Color.Red, WorkPointWidth))
                {
                    Graphics gp = Graphics.FromImage(image);

                    gp.DrawLine(pen, leftPoint, tmpPoint);
                    gp.DrawLine(pen, downPoint, tmpPoint);
                    gp.Dispose();
                }
            }
            else
            {
                double tmpX = (designPoint.X - imageBoundaryPara.MinX) * disX;
                double tmpY = ImageHeight - (designPoint.Y - imageBoundaryPara.MinY) * disY;
                Point tmpPoint = new Point((int)tmpX, (int)tmpY);
                Point leftPoint = new Point(Math.Max(0, tmpPoint.X - ImageWidth / 10), tmpPoint.Y);
                // The cross spans 12 pixels each side horizontally and 7 each side vertically by
                // default; parts past the bitmap edge are clipped by GDI+ when drawn.
                Point rightPoint = new Point(Math.Max(0, tmpPoint.X + ImageWidth / 10), tmpPoint.Y);
                Point downPoint = new Point(tmpPoint.X, Math.Min(ImageHeight, tmpPoint.Y + ImageHeight / 10));
                Point upPoint = new Point(tmpPoint.X, Math.Min(ImageHeight, tmpPoint.Y - ImageHeight / 10));

                using (var pen = new Pen(Color.Red, WorkPointWidth))
                {
                    Graphics gp = Graphics.FromImage(image);

                    gp.DrawLine(pen, leftPoint, rightPoint);
                    gp.DrawLine(pen, downPoint, upPoint);
                    gp.Dispose();
                }
            }
            // True means a marker was drawn.
            return true;
        }

        /// <summary>
        /// 国标点
        /// </summary>
        /// <param name="image"></param>
        /// <param name="imageBoundaryPara"></param>
        /// <param name="designPoint"></param>
        /// <returns></returns>
        public static bool AddDesignPointGB(Image image, Boundary imageBoundaryPara, FeatPoint designPoint, eDesignPointDispType designPointDispType)
        {
            // Uses the default size, which must match the image's size.
            return AddDesignPointGB(image, imageBoundaryPara, designPoint, designPointDispType, _imageWidth, _imageHeight);
        }

        /// <summary>
        /// 国标点
        /// </summary>
        /// <param name="image"></param>
        /// <param name="imageBoundaryPara"></param>
        /// <param name="designPoint"></param>
        /// <param name="designPointDispType"></param>
        /// <param name="ImageWidth"></param>
        /// <param name="ImageHeight"></param>
        /// <returns></returns>
        public static bool AddDesignPointGB(Image image, Boundary imageBoundaryPara, FeatPoint designPoint, eDesignPointDispType designPointDispType, int ImageWidth, int ImageHeight)
        {
            // Same inside-the-boundary rule as AddDesignPoint, but the arm lengths here are set in
            // data units, so they grow with the point's value instead of staying a fixed number of
            // pixels.
            if (designPoint.X > imageBoundaryPara.MaxX || designPoint.X < imageBoundaryPara.MinX) { return false; }
            if (designPoint.Y > imageBoundaryPara.MaxY || designPoint.Y < imageBoundaryPara.MinY) { return false; }

            double disX = ImageWidth / (imageBoundaryPara.MaxX - imageBoundaryPara.MinX);
            double disY = ImageHeight / (imageBoundaryPara.MaxY - imageBoundaryPara.MinY);

            double tmpX, tmpY;
            if (designPointDispType == eDesignPointDispType.FlowPoint)
            {
                tmpX = (designPoint.X - imageBoundaryPara.MinX) * disX;
                tmpY = ImageHeight - (designPoint.Y - imageBoundaryPara.MinY) * disY;
                Point tmpPoint = new Point((int)tmpX, (int)tmpY);

                // The left arm starts at 92 percent of X. Example: X 40 gives a left end at 36.8,
                // about 3.2 units or roughly 9.6 pixels at a scale of 3.0.
                tmpX = (designPoint.X*0.92 - imageBoundaryPara.MinX) * disX;
                tmpY = ImageHeight - (designPoint.Y - imageBoundaryPara.MinY) * disY;
                Point leftPoint = new Point((int)tmpX, (int)tmpY);

                tmpX = (designPoint.X - imageBoundaryPara.MinX) * disX;
                // The lower arm starts at 95 percent of Y. Example: Y 20 gives a lower end at 19.
                tmpY = ImageHeight - (designPoint.Y*0.95 - imageBoundaryPara.MinY) * disY;
                Point downPoint = new Point((int)tmpX, (int)tmpY);

                using (var pen = new Pen(Color.Red, WorkPointWidth))
                {
                    Graphics gp = Graphics.FromImage(image);

                    gp.DrawLine(pen, leftPoint, tmpPoint);
                    gp.DrawLine(pen, downPoint, tmpPoint);
                    gp.Dispose();
                }
            }
            else
            {
                // In the cross form this point is the right end, at 108 percent of X, not the
                // design point itself; the horizontal bar runs from 108 to 92 percent of X.
                tmpX = (designPoint.X * 1.08 - imageBoundaryPara.MinX) * disX;
                tmpY = ImageHeight - (designPoint.Y - imageBoundaryPara.MinY) * disY;
                Point tmpPoint = new Point((int)tmpX, (int)tmpY);

                tmpX = (designPoint.X * 0.92 - imageBoundaryPara.MinX) * disX;
                tmpY = ImageHeight - (designPoint.Y - imageBoundaryPara.MinY) * disY;
                Point leftPoint = new Point((int)tmpX, (int)tmpY);

                tmpX = (designPoint.X - imageBoundaryPara.MinX) * disX;
                tmpY = ImageHeight - (designPoint.Y * 0.95 - imageBoundaryPara.MinY) * disY;
                Point downPoint = new Point((int)tmpX, (int)tmpY);

                tmpX = (designPoint.X - imageBoundaryPara.MinX) * disX;
                // The vertical bar runs from 95 to 105 percent of Y. These ends are not clamped
                // and can fall outside the boundary, where GDI+ clips them.
                tmpY = ImageHeight - (designPoint.Y * 1.05 - imageBoundaryPara.MinY) * disY;
                Point upPoint = new Point((int)tmpX, (int)tmpY);

                using (var pen = new Pen(Color.Red, WorkPointWidth))
                {
                    Graphics gp = Graphics.FromImage(image);
                    gp.DrawLine(pen, tmpPoint, leftPoint);
                    gp.DrawLine(pen, downPoint, upPoint);
                    gp.Dispose();
                }
            }
            return true;
        }


        /// <summary>
        /// 根据性能曲线绘制缩略图信息
        /// </summary>
        /// <param name="CurveInfoQH"></param>
        /// <param name="EqualCurveE"></param>
        /// <param name="boundary"></param>
        /// <returns></returns>
        public static Image CreateImage(CombineCurveList CurveInfoQH, CombineCurveList EqualCurveE, out Boundary boundary)
        {
            // Uses the default 120 by 70 size.
            return CreateImage(CurveInfoQH, EqualCurveE, _imageWidth, _imageHeight, out boundary);

        }

        /// <summary>
        /// 根据性能曲线绘制缩略图信息
        /// </summary>
        /// <param name="CurveInfoQH"></param>
        /// <param name="EqualCurveE"></param>
        /// <param name="ImageWidth"></param>
        /// <param name="ImageHeight"></param>
        /// <param name="boundary"></param>
        /// <returns></returns>
        public static Image CreateImage(CombineCurveList CurveInfoQH, CombineCurveList EqualCurveE, int ImageWidth, int ImageHeight, out Boundary boundary)
        {
            boundary = null;
            // A null curve list returns null with a null boundary; an empty list, or a curve
            // without points, makes Max throw, because LINQ's Max rejects an empty sequence.
            if (CurveInfoQH == null) { return null; }
            int i = 0;

            // The first curve seeds the range and the loop widens it with each further curve, so
            // the main curves need at least one entry.
            double maxX = CurveInfoQH[0].PointInfo.Select(x => x.X).Max();
            double minX = CurveInfoQH[0].PointInfo.Select(x => x.X).Min();
            double maxY = CurveInfoQH[0].PointInfo.Select(x => x.Y).Max();
            double minY = CurveInfoQH[0].PointInfo.Select(x => x.Y).Min();
            for (i = 1; i < CurveInfoQH.Count(); i++)
            {
                maxX = Math.Max(maxX, CurveInfoQH[i].PointInfo.Select(x => x.X).Max());
                minX = Math.Min(minX, CurveInfoQH[i].PointInfo.Select(x => x.X).Min());
                maxY = Math.Max(maxY, CurveInfoQH[i].PointInfo.Select(x => x.Y).Max());
                minY = Math.Min(minY, CurveInfoQH[i].PointInfo.Select(x => x.Y).Min());
            }
            // Equal-parameter curves also widen the range, so they always fit inside the image.
            if (EqualCurveE != null)
            {
                for (i = 0; i < EqualCurveE.Count(); i++)
                {
                    maxX = Math.Max(maxX, EqualCurveE[i].PointInfo.Select(x => x.X).Max());
                    minX = Math.Min(minX, EqualCurveE[i].PointInfo.Select(x => x.X).Min());
                    maxY = Math.Max(maxY, EqualCurveE[i].PointInfo.Select(x => x.Y).Max());
                    minY = Math.Min(minY, EqualCurveE[i].PointInfo.Select(x => x.Y).Min());
                }
            }

            // Unlike the other CreateImage, this boundary is the raw extent with no margin, so the
            // outermost points sit on the image edges.
            boundary = new Boundary(minX, maxX, minY, maxY);

            // Example: X from 0 to 100 at width 120 gives 1.2 pixels per unit.
            double disX = ImageWidth / (maxX - minX);
            double disY = ImageHeight/ (maxY - minY);

            //创建原型
            Bitmap img = new Bitmap(ImageWidth, ImageHeight);
            Graphics gp = Graphics.FromImage(img);
            gp.Clear(ImageBackgroudColor);
            //画性能曲线

            List<Point> listPoints = null;

            // Each main curve is a separate spline with tension 0.5, drawn with one shared black
            // pen.
            using (var pen = new Pen(FeatCurveColor, FeatCurveWidth))
            {
                foreach (var curve in CurveInfoQH)
                {
                    listPoints = new List<Point>();
                    for (i = 0; i < curve.PointInfo.Count; i++)
                    {
                        double tmpX = (curve.PointInfo[i].X - minX) * disX;
                        double tmpY = ImageHeight - (curve.PointInfo[i].Y - minY) * disY;
                        var tmpPoint = new Point((int)tmpX, (int)tmpY);
                        listPoints.Add(tmpPoint);
                    }
                    // Repeated pixels are removed before drawing, as in the other overload.
                    Point[] points = listPoints.Distinct().ToArray();
                    gp.DrawCurve(pen, points, 0.5f);
                }
            }
            //画等比曲线----------------------------------------------------------------------
            if (EqualCurveE != null)
            {
                using (var pen = new Pen(EqualCurveEColor, EqualCurveEWidth))
                {
                    foreach (var curve in EqualCurveE)
                    {
                        listPoints = new List<Point>();
                        for (i = 0; i < curve.PointInfo.Count; i++)
                        {
                            double tmpX = (curve.PointInfo[i].X - minX) * disX;
                            double tmpY = ImageHeight - (curve.PointInfo[i].Y - minY) * disY;
                            var tmpPoint = new Point((int)tmpX, (int)tmpY);
                            listPoints.Add(tmpPoint);
                        }
                        Point[] points = listPoints.Distinct().ToArray();
                        // Same drawing rule as above: more than two pixels give a spline, closed
                        // or open by IsClosed, two give a line, fewer draw nothing.
                        if (points.Length > 2)
                        {
                            if (curve.IsClosed)
                            {
                                System.Drawing.Drawing2D.FillMode mode = FillMode.Alternate;
                                gp.DrawClosedCurve(pen, points, curve.DispTension, mode);
                            }
                            else
                            {
                                gp.DrawCurve(pen, points, curve.DispTension);
                            }
                        }
                        else if (points.Length == 2)
                        {
                            gp.DrawLine(pen, points[0], points[1]);
                        }
                    }
                }
            }

            // The Graphics is released here and the bitmap passes to the caller, who owns it.
            gp.Dispose();
            return img;

        }
    }
}
