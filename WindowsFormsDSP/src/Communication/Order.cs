using System;
using System.Net.Sockets;

namespace WindowsFormsDSP.Communication
{
    /// <summary>
    /// Order対象設備命令
    /// </summary>
    public class Order
    {
        /// <summary>
        /// 命令域 該位置的作用 
        /// </summary>
        public byte opCode;

        /// <summary>
        /// 地址域 該“命令”預期的作用
        /// </summary>
        public uint opAddr;

        /// <summary>
        /// 命令对应地址域的基址
        /// </summary>
        public uint opBase;

        /// <summary>
        /// 长度域
        /// </summary>
        public UInt16 nums;

        /// <summary>
        /// 數據域 詳細的數據表示
        /// </summary>
        public byte[] data;
    }
}
