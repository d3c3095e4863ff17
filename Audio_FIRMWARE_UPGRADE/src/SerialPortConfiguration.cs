using System.IO.Ports;

namespace Audio_FIRMWARE_UPGRADE
{
    /// <summary>
    /// 串口默认配置
    /// </summary>
    public sealed class SerialPortConfiguration
    {
        /// <summary>
        /// 默认串口波特率
        /// </summary>
        public int DefaultBaudRate { get; set; } = 115200;

        /// <summary>
        /// 数据位
        /// </summary>
        public int DataBits { get; set; } = 8;

        /// <summary>
        /// 校验位
        /// </summary>
        public System.IO.Ports.Parity Parity { get; set; }

        /// <summary>
        /// 停止位
        /// </summary>
        public System.IO.Ports.StopBits StopBits { get; set; } = System.IO.Ports.StopBits.One;

        /// <summary>
        /// 握手模式
        /// </summary>
        public System.IO.Ports.Handshake Handshake { get; set; }

        /// <summary>
        /// 打开串口后默认拉高 DTR
        /// </summary>
        public bool DtrEnable { get; set; } = true;

        /// <summary>
        /// 打开串口后默认拉高 RTS
        /// </summary>
        public bool RtsEnable { get; set; } = true;

        /// <summary>
        /// 串口读超时时间（毫秒）
        /// </summary>
        public int ReadTimeout { get; set; } = 1000;

        /// <summary>
        /// 串口写超时时间（毫秒）
        /// </summary>
        public int WriteTimeout { get; set; } = 1000;
    }
}
