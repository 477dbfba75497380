using System.Collections.Generic;

namespace Elnotra.Model
{
    /// <summary>
    /// 获得离心泵的点
    /// </summary>
    public interface IZlpChartPoint
    {
        /// <summary>
        /// 得到特征曲线的点坐标
        /// 由于包含效率点,故按照飞机坐标系进行了扩充
        /// </summary>
        /// <param name="featCurvesQH">QH正常曲线和拟合曲线</param>
        /// <param name="equalCurveE">等效效率曲线</param>
        void GetPointInfo(out CombineCurveList featCurvesQH, out CombineCurveList equalCurveE);

        /// <summary>
        /// 获取坐标
        /// </summary>
        /// <returns></returns>
        QhCoordinateParas GetCoordinateParas();
    }

    /// <summary>
    /// 获得离心泵的点
    /// </summary>
    public interface IMelvetiaChartPoint
    {
        /// <summary>
        /// 得到特征曲线的点坐标
        /// </summary>
        /// <param name="pointsQH">QH曲线的点坐标</param>
        /// <param name="pointsQE">QE曲线的点坐标</param>
        /// <param name="pointsQP">QP曲线的点坐标</param>
        /// <param name="pointsNPSH">NPSH曲线的点坐标</param>
        /// <returns>返回是否有效以及文字信息</returns>
        bool GetPointInfo(
            out List<FeatPoint> pointsQH
            , out List<FeatPoint> pointsQE
            , out List<FeatPoint> pointsQP
            , out List<FeatPoint> pointsNPSH
            );

        /// <summary>
        /// 获得坐标
        /// </summary>
        /// <param name="melvetiaCoordinateParas"></param>
        void GetCoordinate(out MelvetiaCoordinateParas melvetiaCoordinateParas);
    }

    /// <summary>
    /// 获得离心泵的点
    /// </summary>
    public interface INpshMinPoint
    {
        /// <summary>
        /// 得到特征曲线的点坐标
        /// </summary>
        /// <param name="pointsNPSHmin">NPSH曲线的点坐标</param>
        /// <returns>返回是否有效</returns>
        bool GetNpshMinPointInfo(
            out List<FeatPoint> pointsNPSHmin
            );
    }

    /// <summary>
    /// 获得等效线的点
    /// </summary>
    public interface IPointInfoAble
    {
        /// <summary>
        /// 得到特征曲线的点坐标
        /// </summary>
        /// <param name="pointsQH">QH曲线的点坐标</param>
        /// <param name="pointsQE">QE曲线的点坐标</param>
        /// <param name="pointsQP">QP曲线的点坐标</param>
        /// <param name="pointsNPSH">NPSH曲线的点坐标</param>
        void GetPointInfo(out List<FeatPoint> pointsQH, out List<FeatPoint> pointsQE
            , out List<FeatPoint> pointsQP, out List<FeatPoint> pointsNPSH);

        /// <summary>
        /// 得到等效线的点坐标
        /// </summary>
        /// <param name="equalParasE">等效曲线的点坐标</param>
        void GetEqualInfo(out List<ThroughParaCurve> equalParasE);
    }

    /// <summary>
    /// 获得离心泵的点
    /// </summary>
    public interface ISpectrumParasAble
    {
        /// <summary>
        /// 得到特征曲线变换的所有点坐标
        /// </summary>
        /// <param name="para">系列参数</param>
        void GetSpectrumParas(out MelvetiaSpectrumParas para);
    }

    /// <summary>
    /// 求拟合曲线上的Y值
    /// </summary>
    public interface IGetFitPointYFunc
    {
        /// <summary>
        /// 根据X值求得拟合曲线上的Y值
        /// </summary>
        /// <param name="x">X坐标</param>
        /// <returns>Y坐标</returns>
        double GetFitPointY(double x);
    }
}
