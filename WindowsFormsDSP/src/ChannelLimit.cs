/*
 * Holds one channel's limits: bounds for RMS limiter power and its attack, release and hold times,
 * and for peak voltage with its release and hold. It also holds a damping range, a peak current
 * maximum, shutdown values and two protection constants. The caller supplies only the power, peak
 * voltage and current maxima, the shutdown values, the two constants and BTL. Every time bound,
 * the damping range and all minima are fixed in the constructor. GetMax and GetMin expose eight of
 * these bounds by a shared index, so paired limits can be looked up together.
 */
using DPAM_SDK;
using System.Windows.Forms;

/*
 * 各个通道能级限制数值
 * 输入功率最大值，输入电压限幅最大值，输出电流限幅最大值
 */


namespace WindowsFormsDSP
{
    /// <summary>
    /// 通道的设定信息
    /// </summary>
    public class ChannelLimit
    {
        #region 定义成员
        /// <summary>
        /// 最大可设置有效值功率(W)
        /// </summary>
        public float MaxRmslPowr { get; }
        /// <summary>
        /// 最大限幅启Attack时间(s)
        /// </summary>
        public float MaxRmslAttc { get; }
        /// <summary>
        /// 最大限幅释放Release时间(s)
        /// </summary>
        public float MaxRmslRele { get; }
        /// <summary>
        /// 最大限幅持续Hold时间(s)
        /// </summary>
        public float MaxRmslHold { get; }
        /// <summary>
        /// 最小可设置有效值功率(W)
        /// </summary>
        public float MinRmslPowr { get; }
        /// <summary>
        /// 最小限幅启Attack时间(s)
        /// </summary>
        public float MinRmslAttc { get; }
        /// <summary>
        /// 最小限幅释放Release时间(s)
        /// </summary>
        public float MinRmslRele { get; }
        /// <summary>
        /// 最小限幅持续Hold时间(s)
        /// </summary>
        public float MinRmslHold { get; }

        /// <summary>
        /// 最大电压峰值(V)
        /// </summary>
        public float MaxPeakVolt { get; }
        /// <summary>
        /// 最大峰值电压限幅释放Release时间(s)
        /// </summary>
        public float MaxPeakRele { get; }
        /// <summary>
        /// 最大峰值电压限幅持续Hold时间(s)
        /// </summary>
        public float MaxPeakHold { get; }
        /// <summary>
        /// 最大电流峰值(V)
        /// </summary>
        public float MaxPeakCurr { get; }
        /// <summary>
        /// 最小电压峰值(V)
        /// </summary>
        public float MinPeakVolt { get; }
        /// <summary>
        /// 最小峰值电压限幅释放Release时间(s)
        /// </summary>
        public float MinPeakRele { get; }
        /// <summary>
        /// 最小峰值电压限幅持续Hold时间(s)
        /// </summary>
        public float MinPeakHold { get; }

        /// <summary>
        /// 最大阻尼(Ω)
        /// </summary>
        public float MaxDampRes { get; }

        /// <summary>
        /// 最小阻尼(Ω)
        /// </summary>
        public float MinDampRes { get; }

        /// <summary>
        /// 套件关机时有效值功率(W)
        /// </summary>
        public float OffRmsPower { get; }
        /// <summary>
        /// 套件关机时电压峰值(V)
        /// </summary>
        public float OffPeakVolt { get; }
        /// <summary>
        /// 保护电阻
        /// </summary>
        public float RmsK { get; }
        /// <summary>
        /// 电流保护电阻
        /// </summary>
        public float PeakK { get; }
        /// <summary>
        /// 桥约束
        /// </summary>
        public int BTL;
        #endregion

        /// <summary>
        /// Every property except BTL is get-only, so the values set here cannot change after
        /// construction.
        /// </summary>
        public ChannelLimit(float maxRP, float maxPV, float maxPC, float offRP, float offPV,
            float rmsK, float peakK, int btl)
        {
            MaxRmslPowr = maxRP;
            MaxRmslAttc = 4.5f;
            MaxRmslRele = 4.5f;
            MaxRmslHold = 1;

            MaxPeakVolt = maxPV;
            MaxPeakRele = 2;
            MaxPeakHold = 2;
            MaxPeakCurr = maxPC;

            OffRmsPower = offRP;
            OffPeakVolt = offPV;
            // Damping is allowed on both sides of zero, from -2 to 2 Ω.
            MaxDampRes = 2;
            MinDampRes = -2;

            MinRmslPowr = 10;
            MinRmslAttc = 0.002f;
            MinRmslRele = 0.004f;
            MinRmslHold = 0.001f;
            MinPeakVolt = 10;
            MinPeakRele = 0.001f;
            MinPeakHold = 0.001f;
            RmsK = rmsK;
            PeakK = peakK;


            // BTL is a public field, the only member that can change after construction.
            BTL = btl;

        }
        #region 外部实例化主要方法
        /// <summary>
        /// Index order is 0 RMS power, 1 attack, 2 hold, 3 release, 4 peak voltage, 5 peak hold, 6
        /// peak release and 7 damping; hold comes before release. Any other index returns 0.
        /// MaxPeakCurr and the shutdown values are not reachable here.
        /// </summary>
        public float GetMax(int no)
        {
            switch (no)
            {
                case 0:
                    return MaxRmslPowr;
                case 1:
                    return MaxRmslAttc;
                case 2:
                    return MaxRmslHold;
                case 3:
                    return MaxRmslRele;
                case 4:
                    return MaxPeakVolt;
                case 5:
                    return MaxPeakHold;
                case 6:
                    return MaxPeakRele;
                case 7:
                    return MaxDampRes;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// 获取极限值的数据
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public float GetMin(int no)
        {
            // Uses the same index order as GetMax, so GetMin(n) and GetMax(n) bound one setting.
            // For example, n = 1 gives attack from 0.002 to 4.5 s, and n = 7 gives damping from -2
            // to 2 Ω. Out-of-range indices return 0 here too.
            switch (no)
            {
                case 0:
                    return MinRmslPowr;
                case 1:
                    return MinRmslAttc;
                case 2:
                    return MinRmslHold;
                case 3:
                    return MinRmslRele;
                case 4:
                    return MinPeakVolt;
                case 5:
                    return MinPeakHold;
                case 6:
                    return MinPeakRele;
                case 7:
                    return MinDampRes;

                default:
                    return 0;
            }
        }
        #endregion
    }
}
