/*
 * Abstract base for filter records: a leading start byte and a flag byte whose bit 0 is enable and
 * bit 1 is bypass. Subclasses must serialize, label, limit and reset themselves.
 */
namespace WindowsFormsDSP
{
    /// <summary>
    /// 滤波器基类
    /// </summary>
    public abstract class FilterBase
    {
        public byte start = 1;
        /// <summary>
        /// 滤波器是否启用
        /// </summary>
        public byte enable
        {
            get { return (byte)(flag & 0b0000_0001); }
            set
            {
                if (value != 0) { flag |= 0b0000_0001; }
                else { flag &= 0b1111_1110; }
            }
        }

        /// <summary>
        /// The enable and bypass setters touch only their own bit, so other bits survive: flag 0b10
        /// with enable = 1 becomes 0b11.
        /// </summary>
        public byte flag;
        /// <summary>
        /// 滤波器是否旁路
        /// </summary>
        public byte bypass
        {
            get { return (byte)((flag & 0b0000_0010) >> 1); }
            set
            {
                if (value != 0) { flag |= 0b0000_0010; }
                else { flag &= 0b1111_1101; }
            }
        }



        public abstract byte[] GetBytes();
        public abstract string GetBtnText();
        public abstract void GetParaLimit(FilterLimit limit);
        public abstract void Reset();
    }
}
