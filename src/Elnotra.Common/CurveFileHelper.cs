/*
 * Writes pump-style performance curves to an XML file whose declaration names gb2312, in one of
 * two layouts: sampled points (SaveType "Point") or expression coefficients (SaveType "Express").
 * Each public SaveCurveFile checks its input, has a private NewXmlFile overload build the whole
 * document, then saves it to the given path. Every document has the same shape: a root element, a
 * Properties element whose CurveNum matches the number of Curve elements, then the Curve elements
 * themselves. The NewCurveXmlNode overloads build those Curve elements.
 */
using System.Collections.Generic;
using System.Xml;
using Elnotra.Common;
using Elnotra.Model;

namespace Elnotra.Common
{
    public class CurveFileHelper
    {
        /// <summary>
        /// A static constructor runs once, before the first SaveCurveFile call. So the code-page
        /// provider is registered before any document declaring gb2312 is saved.
        /// </summary>
        static CurveFileHelper()
        {
            //文件声明为gb2312编码, 需注册代码页编码
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// 保存曲线文件
        /// </summary>
        /// <param name="strFile">文件路径</param>
        /// <param name="points">按流量分组的性能点</param>
        /// <param name="strNote">文件备注信息</param>
        public static bool SaveCurveFile(string strFile, List<GroupPoint> points, string strNote)
        {
            // Null or empty input returns false before any document is built, so no file is
            // created or overwritten.
            if (points == null || points.Count == 0)
            {
                return false;
            }
            XmlDocument xmldoc = NewXmlFile(points, strNote);
            // The file is written in the encoding named in the declaration. Exceptions from Save
            // are not caught, so true means the write finished.
            xmldoc.Save(strFile);
            return true;
        }

        /// <summary>
        /// 保存曲线函数
        /// </summary>
        /// <param name="points">曲线点集合</param>
        /// <param name="strCurveName">节点名称</param>
        public static bool SaveCurveFile(string strFile, List<FeatPoint> points, string strCurveName = "QH")
        {
            if (points == null || points.Count == 0)
            {
                return false;
            }
            // The default "QH" ends up as the Name attribute of the single Curve element.
            XmlDocument xmldoc = NewXmlFile(points, strCurveName);
            xmldoc.Save(strFile);
            return true;
        }

        /// <summary>
        /// 保存曲线函数数据
        /// </summary>
        /// <param name="curve">曲线表达式</param>
        /// <param name="strCurveName">节点名称</param>
        public static bool SaveCurveFile(string strFile, CurveExpress curve, string strCurveName = "QH")
        {
            // Only null is rejected. The coefficient and range values are written as they are.
            if (curve == null)
            {
                return false;
            }
            XmlDocument xmldoc = NewXmlFile(curve, strCurveName);
            xmldoc.Save(strFile);
            return true;
        }

        #region 生成XML文件

        /// <summary>
        /// Each GroupPoint is split into three (Q, value) pairs, kept in input order. For example,
        /// Q=10, H=30, E=0.7, P=5 gives QH (10,30), QE (10,0.7) and QP (10,5).
        /// </summary>
        private static XmlDocument NewXmlFile(List<GroupPoint> pointInfo, string strNote)
        {
            List<FeatPoint> listQH = new List<FeatPoint>();
            List<FeatPoint> listQE = new List<FeatPoint>();
            List<FeatPoint> listQP = new List<FeatPoint>();
            foreach (GroupPoint pMain in pointInfo)
            {
                listQH.Add(new FeatPoint(pMain.Q, pMain.H));
                listQE.Add(new FeatPoint(pMain.Q, pMain.E));
                listQP.Add(new FeatPoint(pMain.Q, pMain.P));
            }
            // The file gets whatever FitCurveHelper.GetFitPoints returns for each list with
            // argument 10, not the raw pairs. PointNum therefore follows that returned count.
            var listQH1 = FitCurveHelper.GetFitPoints(listQH, 10);
            var listQE1 = FitCurveHelper.GetFitPoints(listQE, 10);
            var listQP1 = FitCurveHelper.GetFitPoints(listQP, 10);

            XmlDocument xmldoc = new XmlDocument();
            // Every builder starts from this template so the gb2312 declaration and the root
            // element are always present. The root is then fetched to append children to.
            xmldoc.LoadXml("<?xml version=\"1.0\" encoding=\"gb2312\" ?><root></root>");
            XmlNode xn = xmldoc.SelectSingleNode("/root");

            XmlElement xe = xmldoc.CreateElement("Properties");
            // "3" matches the three Curve elements appended below. The Note attribute is left out
            // when strNote is null or empty.
            xe.SetAttribute("CurveNum", "3");
            if (!string.IsNullOrEmpty(strNote))
            {
                xe.SetAttribute("Note", strNote);
            }
            xn.AppendChild(xe);

            // The curves are appended in the fixed order QH, QE, QP.
            var xeQH = NewCurveXmlNode(xmldoc, listQH1, "QH");
            xn.AppendChild(xeQH);
            var xeQE = NewCurveXmlNode(xmldoc, listQE1, "QE");
            xn.AppendChild(xeQE);
            var xeQP = NewCurveXmlNode(xmldoc, listQP1, "QP");
            xn.AppendChild(xeQP);
            return xmldoc;
        }

        /// <summary>
        /// Same layout as the GroupPoint overload, but each point list comes from one of the
        /// group's three expressions, and no Note attribute is written.
        /// </summary>
        private static XmlDocument NewXmlFile(MelvetiaCurveGroupExpress curveGroup)
        {
            var listQH = FitCurveHelper.GetFitPoints(curveGroup.CurveExpressQH, 10);
            var listQE = FitCurveHelper.GetFitPoints(curveGroup.CurveExpressQE, 10);
            var listQP = FitCurveHelper.GetFitPoints(curveGroup.CurveExpressQP, 10);

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml("<?xml version=\"1.0\" encoding=\"gb2312\" ?><root></root>");
            XmlNode xn = xmldoc.SelectSingleNode("/root");

            XmlElement xe = xmldoc.CreateElement("Properties");
            xe.SetAttribute("CurveNum", "3");
            xn.AppendChild(xe);

            var xeQH = NewCurveXmlNode(xmldoc, listQH, "QH");
            xn.AppendChild(xeQH);
            var xeQE = NewCurveXmlNode(xmldoc, listQE, "QE");
            xn.AppendChild(xeQE);
            var xeQP = NewCurveXmlNode(xmldoc, listQP, "QP");
            xn.AppendChild(xeQP);
            return xmldoc;
        }

        private static XmlDocument NewXmlFile(List<FeatPoint> points, string strCurveName)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml("<?xml version=\"1.0\" encoding=\"gb2312\" ?><root></root>");
            XmlNode xn = xmldoc.SelectSingleNode("/root");

            XmlElement xe = xmldoc.CreateElement("Properties");
            // A single Curve is written, so CurveNum is "1" and the element is named by
            // strCurveName.
            xe.SetAttribute("CurveNum", "1");
            xn.AppendChild(xe);

            XmlElement xeQH = NewCurveXmlNode(xmldoc, points, strCurveName);
            xn.AppendChild(xeQH);

            return xmldoc;
        }

        private static XmlDocument NewXmlFile(CurveExpress curve, string strCurveName)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml("<?xml version=\"1.0\" encoding=\"gb2312\" ?><root></root>");
            XmlNode xn = xmldoc.SelectSingleNode("/root");

            XmlElement xe = xmldoc.CreateElement("Properties");
            xe.SetAttribute("CurveNum", "1");
            xn.AppendChild(xe);

            XmlElement xeQH = NewCurveXmlNode(xmldoc, curve, strCurveName);
            xn.AppendChild(xeQH);

            return xmldoc;
        }

        private static XmlElement NewCurveXmlNode(XmlDocument xmldoc, List<FeatPoint> points, string strCurveName)
        {
            XmlElement xeQH = xmldoc.CreateElement("Curve");
            xeQH.SetAttribute("Name", strCurveName);
            // PointNum equals the number of Point children added by the loop, and they follow the
            // order of the list.
            xeQH.SetAttribute("PointNum", points.Count.ToString());
            xeQH.SetAttribute("SaveType", "Point");
            for (int i = 0; i < points.Count; i++)
            {
                XmlElement xel = xmldoc.CreateElement("Point");
                // X and Y are written with ToString() under the current culture.
                xel.SetAttribute("X", points[i].X.ToString());
                xel.SetAttribute("Y", points[i].Y.ToString());
                xeQH.AppendChild(xel);
            }
            return xeQH;
        }

        private static XmlElement NewCurveXmlNode(XmlDocument xmldoc, CurveExpress curve, string strCurveName)
        {
            XmlElement xeQH = xmldoc.CreateElement("Curve");
            xeQH.SetAttribute("Name", strCurveName);
            // This Curve element has no PointNum. Its data is one Express child instead of Point
            // children.
            xeQH.SetAttribute("SaveType", "Express");

            XmlElement xel = xmldoc.CreateElement("Express");
            // The Express element gets seven attributes: the power, the range bounds and Index0 to
            // Index3, each written with ToString().
            xel.SetAttribute("CurvePow", curve.CurvePow.ToString());
            xel.SetAttribute("RangeMin", curve.RangeMin.ToString());
            xel.SetAttribute("RangeMax", curve.RangeMax.ToString());
            xel.SetAttribute("Index0", curve.Index0.ToString());
            xel.SetAttribute("Index1", curve.Index1.ToString());
            xel.SetAttribute("Index2", curve.Index2.ToString());
            xel.SetAttribute("Index3", curve.Index3.ToString());
            xeQH.AppendChild(xel);
            return xeQH;
        }
        #endregion
    }
}
