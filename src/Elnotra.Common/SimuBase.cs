using Elnotra.Model;
using Elnotra.Common;

namespace Elnotra.Common
{
    /// <summary>
    /// 切削的比例公式
    /// </summary>
    /// <param name="originValue">计算参数</param>
    /// <param name="origin">原始参数</param>
    /// <param name="change">改变后的参数</param>
    /// <returns>结果</returns>
    public delegate double GetSimuValue(double originValue, double origin, double change);

    /// <summary>
    /// 根据流量值求出扬程①=>②的公式
    /// </summary>
    /// <param name="q">流量点</param>
    /// <param name="constQ">原点流量值</param>
    /// <param name="constH">原点扬程值</param>
    /// <returns>查找得到的扬程值</returns>
    public delegate double GetConnCurveY(double q, double constQ, double constH);
}
