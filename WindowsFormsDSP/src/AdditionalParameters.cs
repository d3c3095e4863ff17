namespace WindowsFormsDSP
{
    /// <summary>
    /// 附加设置
    /// </summary>
    public class AdditionalParameters
    {
        /// <summary>
        /// 指示参数是否已从字节数组中读取
        /// </summary>
        public bool active = false;
        /// <summary>
        /// 噪声信号
        /// </summary>
        public SignalSelect signal;
        /// <summary>
        /// 噪声的音量
        /// </summary>
        public sbyte noise = -80;

        /// <summary>
        /// 产生数据的缓冲区
        /// </summary>
        public byte[] array = new byte[16];

        /// <summary>
        /// 更新字节数组，将本类的属性更新到字节数组中
        /// </summary>
        public void UpDataToArry()
        {
            // Clears the whole 16-byte buffer so only bytes 0 and 1 carry data.
            for (int i = 0; i < array.Length; i++)
                array[i] = 0;
            array[0] = (byte)(signal);
            // The signed level is stored as its two's-complement byte: the default -80 becomes
            // 0xB0 and reads back as -80.
            array[1] = (byte)(noise);
        }

        /// <summary>
        /// 将字节数组的内容分解到属性中
        /// </summary>
        public string ArryToData()
        {
            // Any byte value is accepted, including values that are not defined members of
            // SignalSelect.
            signal = (SignalSelect)array[0];
            noise  = (sbyte)array[1];
            active = true;
            return null;
        }

        /// <summary>
        /// 输出字符串表示
        /// </summary>
        public override string ToString()
        {
            return string.Format("AdditionalParameters：{0}, Noise={1}", signal, noise);
        }
    }
}
