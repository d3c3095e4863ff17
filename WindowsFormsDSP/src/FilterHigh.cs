/*
 * Holds a filter's code, two frequencies fa and fb, two slopes sa and sb, and a gain. These are
 * serialized as a fixed 24-byte block: start, flag, a 2-byte code at offset 2, then fa, fb, sa, sb
 * and gain as floats at offsets 4, 8, 12, 16 and 20. ArryToData reads the block at a given offset,
 * and GetBytes writes it back in the same layout. The constructor, Reset and Set(null) share one
 * set of defaults for code and the float fields.
 */
using System;

using System.Text;

namespace WindowsFormsDSP
{
    /// <summary>
    /// 滤波器参数
    /// </summary>
    public class FilterHigh : FilterBase
    {
        public ushort code;
        /// <summary>
        /// 频率
        /// </summary>
        public float fa;
        /// <summary>
        /// 基础频率
        /// </summary>
        public float fb;
        /// <summary>
        /// 斜率
        /// </summary>
        public float sa;
        /// <summary>
        /// 基础斜率
        /// </summary>
        public float sb;
        /// <summary>
        /// 四阶高通滤波器 dB
        /// </summary>
        public float gain;
        /// <summary>
        /// 异常信息
        /// </summary>
        public string error;

        /// <summary>
        /// 占用字节 start+flag+code+fa+fb+sa+sb+gain
        /// </summary>
        public const int Length = 24;

        /// <summary>
        /// Offset at which ArryToData last read this filter's block.
        /// </summary>
        private int addr;
        /// <summary>
        /// 地址
        /// </summary>
        public int Addr
        {
            get { return addr; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public FilterHigh()
        {
            // These defaults are repeated in Set(null) and Reset, so all three must change
            // together.
            start = 1;
            enable = 0;
            code = 0;
            fa = 1000;
            fb = 1000;
            sa = 1;
            sb = 1.41f;
            gain = 0.0f;
        }

        /// <summary>
        /// 有效位数 = start + flag + fa*4 + fb*4 +ca*4+ cb*4+gain*4
        /// </summary>
        /// <returns></returns>
        public override byte[] GetBytes()
        {
            // Length is a constant, so the block is 24 bytes whatever the code.
            byte[] res = new byte[Length];
            res[0] = start;
            res[1] = flag;

            Array.Copy(BitConverter.GetBytes(code), 0, res, 2, 2);
            Array.Copy(BitConverter.GetBytes(fa), 0, res, 4, 4);
            Array.Copy(BitConverter.GetBytes(fb), 0, res, 8, 4);
            Array.Copy(BitConverter.GetBytes(sa), 0, res, 12, 4);
            Array.Copy(BitConverter.GetBytes(sb), 0, res, 16, 4);
            Array.Copy(BitConverter.GetBytes(gain), 0, res, 20, 4);

            return res;
        }


        /// <summary>
        /// 获取名称,代码转名称
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            return FilterName.GetName(code);
        }

        /// <summary>
        /// 获取简易名称,代码转名称
        /// </summary>
        /// <returns></returns>
        public string GetSimple()
        {
            return FilterName.Simple[code];
        }



        /// <summary>
        /// 获取参数取值范围
        /// </summary>
        /// <param name="ftLimit"></param>
        public override void GetParaLimit(FilterLimit ftLimit)
        {
        }


        /// <summary>
        /// 从字节数从转换,产生属性,不包含命令和滤波器代码
        /// </summary>
        /// <param name="data">字节数</param>
        /// <param name="index">转换位置</param>
        public bool ArryToData(byte[] data, int index)
        {
            bool ret = true;
            error = null;
            // Needs 24 bytes from index, so index 8 requires data.Length of at least 32. Unlike
            // the HLC loaders, no field value is range-checked.
            if (index + Length > data.Length)
            {
                error += string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, Length);
                return false;
            }
            addr = index;

            // A start mismatch sets the result false, but every field is still loaded.
            if (data[index] != start)
                ret = false;
            flag = data[index + 1];

            code = BitConverter.ToUInt16(data, index + 2);

            try { fa = BitConverter.ToSingle(data, index + 4); } catch { ret = false; }
            try { fb = BitConverter.ToSingle(data, index + 8); } catch { ret = false; }
            try { sa = BitConverter.ToSingle(data, index + 12); } catch { ret = false; }
            try { sb = BitConverter.ToSingle(data, index + 16); } catch { ret = false; }
            try { gain = BitConverter.ToSingle(data, index + 20); } catch { ret = false; }

            // On failure, the full 24-byte block is dumped in hex after its offset.
            if(!ret)
            {
                error += string.Format("Array[{0}] = ", index);
                for (int i = 0; i < Length; i++)
                    error += string.Format("{0:X2} ", data[index+i]);
            }
            return ret;
        }

        /// <summary>
        /// 获取按钮显示内容
        /// </summary>
        /// <returns></returns>
        public override string GetBtnText()
        {
            string str;
            // Code 0 shows fa, sa and gain, with the decimals of sa depending on fa: up to two
            // below 100, up to one below 1000, otherwise exactly one. For example, sa 1 shows
            // "1.0" when fa is 2000 but "1" when fa is 500.
            if (code == 0)
            {
                if (fa < 100)
                    str = string.Format("{0}\n{1:0.#}\n{2:0.##}\n{3:0.##}",
                    GetSimple(), fa, sa, gain);
                else if (fa < 1000)
                    str = string.Format("{0}\n{1:0.#}\n{2:0.#}\n{3:0.##}",
                        GetSimple(), fa, sa, gain);
                else
                    str = string.Format("{0}\n{1:0.#}\n{2:0.0}\n{3:0.##}",
                        GetSimple(), fa, sa, gain);
            }
            else
            {
                // Other codes show fa and fb unformatted, and sa, sb and gain with up to two
                // decimals.
                str = string.Format("{0}\n{1}\n{2}\n{3:0.##}\n{4:0.##}\n{5:0.##}",
                   GetSimple(), fa, fb, sa, sb, gain);
            }
            return str;
        }

        /// <summary>
        /// debug
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // code is cast to PEQcode so the code prints by name.
            return string.Format("start:{0} enable:{1} code:{2} fa:{3} fb:{4} sa={5} sb={6} gain:{7}",
                 start, enable, (PEQcode)code, fa, fb, sa, sb, gain);
        }

        /// <summary>
        /// 复制数据
        /// </summary>
        /// <param name="fs">源</param>
        public string Set(FilterHigh fs)
        {
            if (fs == null)
            {
                // A null source restores the defaults but leaves start as it is.
                enable = 0;
                code = 0;
                fa = 1000;
                fb = 1000;
                sa = 1;
                sb = 1.41f;
                gain = 0.0f;
            }
            else
            {
                enable = fs.enable;
                code = fs.code;
                fa = fs.fa;
                fb = fs.fb;
                sa = fs.sa;
                sb = fs.sb;
                gain = fs.gain;
            }
            return null;
        }

        /// <summary>
        /// 完全复制
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Set copies every parameter field; start keeps the constructor's value rather than
            // this instance's.
            FilterHigh ret = new FilterHigh();
            ret.Set(this);
            return ret;
        }

        /// <summary>
        /// 恢复初始值
        /// </summary>
        public override void Reset()
        {
            // Same defaults as the constructor, start included.
            start = 1;
            enable = 0;
            code = 0;
            fa = 1000;
            fb = 1000;
            sa = 1;
            sb = 1.41f;
            gain = 0.0f;
        }
    }
}
