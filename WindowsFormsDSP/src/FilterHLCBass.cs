namespace WindowsFormsDSP
{
    /// <summary>
    /// 高通，低通基础类
    /// </summary>
    public abstract class FilterHLCBass : FilterBase
    {
        public ushort code;
        /// <summary>
        /// 高通:0,低通:1
        /// </summary>
        public byte hlc;
        /// <summary>
        /// 频率
        /// </summary>
        public float f0;
        /// <summary>
        /// 斜坡 dB/10N
        /// </summary>
        public float slope;

        /// <summary>
        /// 地址
        /// </summary>
        protected int addr;
  
        /// <summary>
        /// 地址
        /// </summary>
        public int Addr { get { return addr; } }
  
        /// <summary>
        /// 字节个数
        /// </summary>
        public virtual int Length
        {
            // The base reports zero bytes; each subclass gives its real packet size.
            get { return 0; }
        }

        /// <summary>异常信息 </summary>
        protected string error;

        public string Error
        {
            get { return error; }
        }


        /// <summary>
        /// 获取名称,代码转名称
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            return FilterName.GetHLCName(code);
        }

        /// <summary>
        /// 获取名称,代码转名称
        /// </summary>
        /// <returns></returns>
        public string GetSimple()
        {
            // code is used directly as an index into FilterName.Simple_HLC.
            return FilterName.Simple_HLC[code];
        }



        /// <summary>
        /// 获取参数取值范围
        /// </summary>
        /// <param name="ftLimit"></param>
        public override void GetParaLimit(FilterLimit ftLimit)
        {
            ftLimit.Setfa(20000, 10, 0);
            ftLimit.Setsa(48, 6, 6);
            // Code 2 replaces the slope limits with the 12-based set.
            if (code == 2)
                ftLimit.Setsa(48, 12, 12);

        }

        /// <summary>
        /// 获取按钮显示内容
        /// </summary>
        /// <returns></returns>
        public override string GetBtnText()
        {
            return string.Format("{0}\n{1}\n{2:0.##}", GetSimple(), f0, this.slope);
        }

        /// <summary>
        /// 占用实际数目
        /// </summary>
        /// <returns></returns>
        public virtual int GetOccupyCount()
        {
            return 0;
        }

        /// <summary>
        /// 占用实际数目
        /// </summary>
        /// <returns></returns>
        public virtual int[] GetOccupyNo()
        {
            return null;
        }

        /// <summary>
        /// 从字节数从转换,产生属性
        /// </summary>
        /// <param name="data">字节数</param>
        /// <param name="index">转换位置</param>
        public virtual bool ArryToData(byte[] data, int index)
        {
            // The base always reports a parse failure; subclasses supply real parsing.
            return false;
        }

        /// <summary>
        /// 从字节数从转换,产生属性
        /// </summary>
        /// <param name="data">字节数</param>
        public virtual bool ArryToData(byte[] data)
        {
            return false;
        }

        /// <summary>
        /// 复制数据
        /// </summary>
        /// <param name="fs">源</param>
        /// <param name="no">开始编号</param>
        public virtual string Set(FilterHLCBass fs, int no)
        {
            return null;
        }

        /// <summary>
        /// 复制数据
        /// </summary>
        /// <param name="fs"></param>
        public virtual string Set(FilterHLCBass fs)
        {
            return null;
        }

        /// <summary>
        /// 完全复制
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            // The base returns null; subclasses create the copy.
            return null;
        }

        protected FilterHLCBass()
        {

        }
    }




}
