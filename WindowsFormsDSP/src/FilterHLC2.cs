/*
 * Holds the same high-pass/low-pass parameters as FilterHLC1 but no slot bytes. It is serialized
 * as a 13-byte block: start, flag, a 2-byte code, the hlc byte, then f0 and slope as floats. It
 * reports no slots: GetOccupyCount gives 0 and GetOccupyNo gives null. Both Set overloads copy
 * only the fields shared through FilterHLCBass, so a FilterHLC1 source is accepted too.
 */
using System;

using System.Text;

namespace WindowsFormsDSP
{
    /// <summary>
    /// 占用四个
    /// </summary>
    public class FilterHLC2 : FilterHLCBass
    {
        public HLPab[] ABdsp_ = new HLPab[] { new HLPab(), new HLPab(), new HLPab(), new HLPab() };

        public HLPab[] ABshow = new HLPab[] { new HLPab(), new HLPab(), new HLPab(), new HLPab() };

        /// <summary>
        /// 字节个数 start、enable、code、h_nlp、f0、slope
        /// </summary>
        public override int Length { get { return 13; } }

        /// <summary>
        /// 新建高通滤波器
        /// </summary>
        /// <param name="l_nhp">高通:0,低通:1</param>
        public FilterHLC2(byte l_nhp)
        {
            // Same defaults as FilterHLC1, apart from the slot fields, which this type does not
            // have.
            start = 1;
            enable = 0;
            code = 0;
            hlc = l_nhp;
            f0 = 1000;
            slope = 24;
        }
       

        public override int GetOccupyCount()
        {
            return 0;
        }

 
        public override int[] GetOccupyNo()
        {
            // Callers get null here rather than an empty array.
            return null;
        }


        /// <summary>
        /// 从字节数从转换,产生属性
        /// </summary>
        /// <param name="data">字节数</param>
        /// <param name="index">转换位置</param>
        public override bool ArryToData(byte[] data, int index)
        {
            bool ret = true;
            error = null;
            // The block needs 13 bytes from index, so index 4 requires data.Length of at least 17.
            if (index + Length > data.Length)
            {
                error += string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, Length);
                return false;
            }
            addr = index;

            // A start mismatch or an hlc byte above 1 sets the result false, but parsing goes on;
            // a rejected hlc keeps its earlier value.
            if (data[index] != start)
                ret = false;
            flag = data[index + 1];

            code = BitConverter.ToUInt16(data, index + 2);
            if (data[index + 4] <= 1)
                hlc = data[index + 4];
            else
                ret = false;
            try { f0 = BitConverter.ToSingle(data, index + 5); } catch { ret = false; }
            try { slope = BitConverter.ToSingle(data, index + 9); } catch { ret = false; }

            // On failure, the 13 bytes from index are dumped in hex.
            if (!ret)
            {
                error += string.Format("Array[{0}] = ", index);
                for (int i = 0; i < Length; i++)
                    error += string.Format("{0:X2} ", data[index + i]);
            }
            return ret;
        }

        /// <summary>
        /// 从字节数从转换,产生属性
        /// </summary>
        /// <param name="data">字节数</param>
        public override bool ArryToData(byte[] data)
        {
            bool ret = true;
            error = null;
            // This overload takes only an array of exactly 13 bytes, read from offset 0, and
            // leaves addr unchanged.
            if (Length != data.Length)
            {
                error += string.Format("Array.Length({0})!={1}", data.Length, Length);
                return false;
            }
            if (data[0] != start)
                ret = false;
            flag = data[1];

            code = BitConverter.ToUInt16(data, 2);
            if (data[4] <= 1)
                hlc = data[4];
            else
                ret = false;
            try { f0 = BitConverter.ToSingle(data, 5); } catch { ret = false; }
            try { slope = BitConverter.ToSingle(data, 9); } catch { ret = false; }

            if (!ret)
            {
                error += "Array = ";
                for (int i = 0; i < Length; i++)
                    error += string.Format("{0:X2} ", data[i]);
            }
            return ret;
        }


        /// <summary>
        /// 有效位数 = start + flag + code +hlc +f0 + slope
        /// </summary>
        /// <returns></returns>
        public override byte[] GetBytes()
        {
            // The offsets match those read by ArryToData and the first 13 bytes of a FilterHLC1
            // block.
            byte[] res = new byte[Length];

            res[0] = start;
            res[1] = flag;

            Array.Copy(BitConverter.GetBytes(code), 0, res, 2, 2);
            res[4] = hlc;
            Array.Copy(BitConverter.GetBytes(f0), 0, res, 5, 4);
            Array.Copy(BitConverter.GetBytes(slope), 0, res, 9, 4);

            return res;
        }


        public override string ToString()
        {
            return string.Format("start:{0} enable:{1} code:{2} h_nlp:{3} f0:{4} slope:{5}",
                     start, enable, (HLCCode)code, hlc, f0, slope);
        }

        /// <summary>
        /// 复制数据
        /// </summary>
        /// <param name="fs">源</param>
        /// <param name="no">开始编号</param>
        public override string Set(FilterHLCBass fs, int no)
        {
            // no is ignored, since this filter has no slots to number. A null source restores the
            // defaults, except start and hlc.
            if (fs == null)
            {
                enable = 0;
                code = 0;
                f0 = 1000;
                slope = 24;
            }
            else
            {
                enable = fs.enable;
                code = fs.code;
                hlc = fs.hlc;
                f0 = fs.f0;
                slope = fs.slope;
            }
            return null;
        }

        /// <summary>
        /// 复制数据
        /// </summary>
        /// <param name="fs"></param>
        public override string Set(FilterHLCBass fs)
        {
            // Same copy as Set(fs, no).
            if (fs == null)
            {
                enable = 0;
                code = 0;
                f0 = 1000;
                slope = 24;
            }
            else
            {
                enable = fs.enable;
                code = fs.code;
                hlc = fs.hlc;
                f0 = fs.f0;
                slope = fs.slope;
            }
            return null;
        }

        /// <summary>
        /// 完全复制
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Set copies hlc, so the 0 passed here is replaced.
            FilterHLC2 ret = new FilterHLC2(0);
            ret.Set(this);
            return ret;
        }

        /// <summary>
        /// 恢复初始值
        /// </summary>
        public override void Reset()
        {
            // hlc is left as it is.
            start = 1;
            enable = 0;
            code = 0;
            f0 = 1000;
            slope = 24;
        }

        /// <summary>
        /// 判断整个滤波器相等
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // hlc, start and flag are not compared.
            FilterHLC2 fs = obj as FilterHLC2;
            if (fs == null)
                return false;
            return enable == fs.enable && code == fs.code && f0 == fs.f0 && slope == fs.slope ;
        }

        /// <summary>
        /// 获取数据哈希码
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // unchecked lets the multiply-by-31 steps wrap on overflow instead of throwing, even
            // in a checked build.
            unchecked
            {
                int h = enable.GetHashCode();
                h = h * 31 + code.GetHashCode();
                h = h * 31 + f0.GetHashCode();
                h = h * 31 + slope.GetHashCode();
                return h;
            }
        }
    }
}
