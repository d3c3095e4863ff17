using System;

namespace WindowsFormsDSP
{
    public class CalcParaBase
    {
        /// <summary>
        /// Fixed block number for this data, shared by all instances.
        /// </summary>
        public static readonly uint startBlock = 0x158E3;
        /// <summary>
        /// 存在存储段的最后
        /// </summary>
        public UInt16 crc;

        /// <summary>
        /// 增益系数 a 的误差系数
        /// </summary>
        public Int16 vpeak_a;
        /// <summary>
        /// 增益系数 b 的误差系数
        /// </summary>
        public Int16 vpeak_b;
        /// <summary>
        /// 电流的误差系数 A
        /// </summary>
        public Int16 ipeak_a;
        /// <summary>
        /// 电流的误差系数 B
        /// </summary>
        public Int16 ipeak_b;
        /// <summary>
        /// 温度：保护的温度
        /// </summary>
        public Int16 temp_a;
        /// <summary>
        /// 温度：温控的温度
        /// </summary>
        public Int16 temp_b;
        /// <summary>
        /// 辅助电压误差系数
        /// </summary>
        public Int16 paux_a;
        public Int16 paux_b;
        /// <summary>
        /// -12v辅助电压
        /// </summary>
        public Int16 naux_a;
        /// <summary>
        /// -12v辅助电压
        /// </summary>
        public Int16 naux_b;
        /// <summary>
        /// 负载(单位：0.1欧姆)
        /// </summary>
        public Int16 z_a;
        /// <summary>
        /// Load in units of 0.1 ohm, so a value of 80 means 8.0 ohms.
        /// </summary>
        public Int16 z_b;
        /// <summary>
        /// 具体参照 DACConfig 构造对象
        /// </summary>
        public float S1E_weight;

        /// <summary>
        /// The fields from S1E to S2E mostly pair a hexadecimal prefix with a name; keep their
        /// order, since it may follow a stored layout.
        /// </summary>
        public Int16 S22_temp_75;

        public Int16 S24_temp_80;

        public Int16 S26_temp_85;

        public Int16 S28_temp_hold;

        public Int16 S2A_fan_80;

        public Int16 S2C_fan_hold;

        public float S2E_weight;

        // DSPP 新增
        public Int16 rload_limit_max;
        public Int16 vout_limit_min;
        public Int16 p12v_min;
        public Int16 p12v_max;
        public Int16 n12v_min;
        public Int16 n12v_max;
    }
}
