namespace Elnotra.Model
{
    /// <summary>
    /// 定义曲线拟合的方式
    /// </summary>
    public enum eCurveFitType
    {
        /// <summary>
        /// 不拟合,直接进行数据连接
        /// </summary>
        ThroughPoint = -1,

        /// <summary>
        /// 增加的拟合曲线
        /// </summary>
        CubicCurve = 0,

        /// <summary>
        /// 相似系数计算使用的拟合曲线,最常用
        /// </summary>
        ConicCurve = 1,

        /// <summary>
        /// 选型画图使用的拟合曲线,常用
        /// </summary>
        ConicCurveB0 = 2,

        /// <summary>
        /// 直线拟合
        /// </summary>
        LinearCurve = 3,

        /// <summary>
        /// 三个参数的拟合
        /// </summary>
        FourM = 4
    }

    /// <summary>
    /// 过流部件的变换方法
    /// </summary>
    public enum eSimuStageCutMethod
    {
        /// <summary>
        /// 各级均匀切割
        /// </summary>
        各级均匀切割 = 0,

        /// <summary>
        /// 只切割首级叶轮
        /// </summary>
        只切割首级叶轮 = 1
    }

    /// <summary>
    /// 过流部件的变换方法
    /// </summary>
    public enum eSimuCalcMethod
    {
        /// <summary>
        /// 转速变换
        /// </summary>
        StdSpeed1 = 0,

        /// <summary>
        /// 一次方切割
        /// </summary>
        StdCut1 = 1,

        /// <summary>
        /// 高比速常规切割(动)
        /// </summary>
        GxfCutDx = 2,

        /// <summary>
        /// 高比速常规切割(双)
        /// </summary>
        GxfCutSx = 3,

        /// <summary>
        /// 比转数切割
        /// </summary>
        SesCut1 = 4
    }

    /// <summary>
    /// 过流部件的变换方法
    /// </summary>
    public enum eSimuCalcEtaMethod
    {
        /// <summary>
        /// 等效线优先,用功率点计算
        /// </summary>
        等效线优先_用功率线计算 = 0,

        /// <summary>
        /// 等效线优先,用相似换算
        /// </summary>
        等效线优先_相似换算 = 1,

        /// <summary>
        /// 用功率点计算
        /// </summary>
        用功率线计算 = 2,

        /// <summary>
        /// 用相似换算
        /// </summary>
        相似换算 = 3,

        /// <summary>
        /// 不计算
        /// </summary>
        无 = 4,
    }

    /// <summary>
    /// 过流部件的变换方法
    /// </summary>
    public enum eSimuCalcPowerMethod
    {
        /// <summary>
        /// 插值法计算
        /// </summary>
        插值法 = 0,
    }

    /// <summary>
    /// 过流部件的变换方法
    /// </summary>
    public enum eSimuCalcNpshMethod
    {
        /// <summary>
        /// 插值法计算
        /// </summary>
        最大最小汽蚀插值法 = 0,

        /// <summary>
        /// 最大汽蚀线切除
        /// </summary>
        最大汽蚀线切除 = 1,

        /// <summary>
        /// 一次方换算
        /// </summary>
        一次方换算 = 2
    }

    /// <summary>
    /// 切割线的选取方法
    /// </summary>
    public enum eSimuCurveSelectMethod
    {
        /// <summary>
        /// 任意
        /// </summary>
        任意 = 0,

        /// <summary>
        /// 切割线优先
        /// </summary>
        切割线优先 = 1,

        /// <summary>
        /// 必须选择切割线
        /// </summary>
        必须切割线 = 2,

        /// <summary>
        /// 包含满足要求的泵曲线
        /// </summary>
        包络法选型 = 4
    }

    /// <summary>
    /// 切割不到时，最近参考曲线的选择方法
    /// </summary>
    public enum eSimuCurveMissSelMethod
    {
        /// <summary>
        /// 就近选择
        /// </summary>
        就近选择 = 0,

        /// <summary>
        /// 靠上选择
        /// </summary>
        靠上选择 = 1
    }

    /// <summary>
    /// 判断离心泵等效是否等效成功的方式
    /// </summary>
    public enum eSimuJudgeMethod
    {
        /// <summary>
        /// 通过插值计算得到
        /// </summary>
        插值计算 = 0,

        /// <summary>
        /// 通过就近参考线变换得到
        /// </summary>
        就近变换 = 1,

        /// <summary>
        /// 通过大的参考泵切割到小的泵线得到
        /// </summary>
        大往小变换 = 2
    }

    /// <summary>
    /// 型谱的显示样式
    /// </summary>
    public enum eSpectrumDispStyle
    {
        /// <summary>
        /// 边界
        /// </summary>
        Boundary,

        /// <summary>
        /// 实心
        /// </summary>
        Solid,

        /// <summary>
        /// 边界实心
        /// </summary>
        BoundarySolid,

        /// <summary>
        /// 网格线
        /// </summary>
        Hatch45
    }

    /// <summary>
    /// 系列型谱是转速或者切割
    /// </summary>
    public enum eSpectrumType
    {
        /// <summary>
        /// 转速型谱
        /// </summary>
        Speed = 1,

        /// <summary>
        /// 切割型谱
        /// </summary>
        Cut
    }

    /// <summary>
    /// 执行比较的方式
    /// </summary>
    public enum eZlpCurveJudgeMethod
    {
        /// <summary>
        /// 就近选择
        /// </summary>
        就近选择 = 0,

        /// <summary>
        /// 靠上选择
        /// </summary>
        靠上选择 = 1
    }

    /// <summary>
    /// 执行比较的方式
    /// </summary>
    public enum eZlpCurveSelectMethod
    {
        /// <summary>
        /// 角度线优先
        /// </summary>
        角度线优先 = 0,

        /// <summary>
        /// 必须严格过
        /// </summary>
        必须严格过 = 1,

        /// <summary>
        /// 使用工况点交叉方式确定所在曲线
        /// </summary>
        使用工况点交叉方式确定所在曲线 = 2
    }

    /// <summary>
    /// 曲线并联和串联的类型
    /// </summary>
    public enum eConnectType
    {
        /// <summary>
        /// 并联曲线
        /// </summary>
        Parallel = 0,

        /// <summary>
        /// 串联曲线
        /// </summary>
        Series = 1,
    }

    /// <summary>
    /// 获取拟合曲线上的点的方式
    /// </summary>
    public enum eFitCurveObtainType
    {
        /// <summary>
        /// 用所有的输入点参与运算，得到拟合曲线上的点
        /// </summary>
        AllPoint = 0,

        /// <summary>
        /// 按照跨距分段计算，得到拟合曲线上的点
        /// </summary>
        SplitSpan = 1,
    }

    /// <summary>
    /// 单调性
    /// </summary>
    public enum eMonotonicity
    {
        /// <summary>
        /// 单增
        /// </summary>
        Increase = 0,

        /// <summary>
        /// 单减
        /// </summary>
        Decrease = 1,

        /// <summary>
        /// 混沌
        /// </summary>
        Chaos = 2
    }

    /// <summary>
    /// 3个主要的特征曲线
    /// </summary>
    public enum eFeatCurveType
    {
        /// <summary>QH</summary>
        QH = 1,

        /// <summary>QE</summary>
        QE = 2,

        /// <summary>QP</summary>
        QP = 3,

        /// <summary>QNPSH</summary>
        QNPSH = 4,

        /// <summary>QNPSHmin</summary>
        QNPSHmin = 5,
    }

    /// <summary>
    /// 绘制曲线的方式
    /// </summary>
    public enum eCurveDrawType
    {
        /// <summary>按点绘制</summary>
        Through = 0,
        /// <summary>拟合曲线绘制</summary>
        Fit = 1
    }

    /// <summary>
    /// 文字对齐的参考点
    /// </summary>
    public enum eTextAligment
    {
        /// <summary>
        /// As the value 0, this is also the default of the type, so an unset field reads as
        /// RightTop.
        /// </summary>
        RightTop = 0
    }

    /// <summary>
    /// 设计点的显示方式
    /// </summary>
    public enum eDesignPointDispType
    {
        /// <summary>流量点</summary>
        FlowPoint = 0
    }

    /// <summary>
    /// 选型计算方法
    /// </summary>
    public enum eXlxpCalcMethod
    {
    }

    /// <summary>
    /// 流量单位
    /// </summary>
    public enum UnitQ
    {
        /// <summary>m3/h</summary>
        M3H = 0,
        /// <summary>L/s</summary>
        LS = 1,
        /// <summary>m3/s</summary>
        M3_S = 2
    }

    /// <summary>
    /// 扬程单位
    /// </summary>
    public enum UnitH
    {
        /// <summary>m</summary>
        M = 0,
        /// <summary>MPa</summary>
        MPa = 1
    }

    /// <summary>
    /// 压力单位
    /// </summary>
    public enum UnitP
    {
        /// <summary>
        /// As the value 0, this is also the default of the type, so an unset field reads as MPa.
        /// </summary>
        MPa = 0
    }

    /// <summary>
    /// 粘度换算方法
    /// </summary>
    public enum eViscosityCorrectMethod
    {
        /// <summary>SH/T 3014-2010</summary>
        SH3014 = 0,
        /// <summary>HI/ANSI 9.6.7</summary>
        ANSI_967_83 = 1
    }
}
