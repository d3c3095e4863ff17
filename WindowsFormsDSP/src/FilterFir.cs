/*
 * Holds an FIR tap set as two double arrays: HnDsp in device order and HnCac in reverse order. It
 * converts the set to and from a byte block made of a start byte, a flag byte and one 4-byte float
 * per tap. The Count setter, the constructors and the reset methods allocate or reseed both arrays
 * together. The loaders and SetHnDsp write each tap into both arrays, so HnCac[Count-1-k] keeps
 * matching HnDsp[k]. Blocks are read whole with ArryToData(data, index) or in slices with
 * ArryToData(index, data), and written with GetBytes, HnGetBytes or the sliced HnGetBytes.
 */
using System;

using System.Text;

namespace WindowsFormsDSP
{
    /// <summary>
    /// FIR滤波器
    /// </summary>
    public class FilterFir : FilterBase
    {
        /// <summary>
        /// DSP系数
        /// </summary>
        public double[] HnDsp;

        /// <summary>
        /// 缓存系数,复数形式
        /// </summary>
        public double[] HnCac;

        /// <summary>
        /// Offset into the source array where ArryToData(data, index) last read the block; the
        /// other loaders leave it unchanged.
        /// </summary>
        private int addr;

        /// <summary>
        /// 地址
        /// </summary>
        public int Addr { get { return addr; } }

        /// <summary>
        /// Text built by the whole-block loaders. It is null after a clean parse; otherwise it
        /// holds a size message or hex dumps of the header and the first bad tap.
        /// </summary>
        private string error;
        /// <summary>
        /// 转换错误
        /// </summary>
        public string Error { get { return error; } }



        /// <summary>
        /// 抽头数
        /// </summary>
        public int Count
        {
            get
            {
                if (HnDsp != null)
                    return HnDsp.Length;
                return 0;
            }
            // Any nonzero count allocates fresh arrays, discarding the previous taps, and seeds a
            // unit impulse. For Count 4, HnDsp = {0,0,0,1} and HnCac = {1,0,0,0}: the same tap,
            // mirrored.
            set
            {
                // Zero sets both arrays to null, after which Count reads 0 and Length reads 2.
                if (value == 0)
                {
                    HnDsp = null;
                    HnCac = null;
                    return;
                }
                HnDsp = new double[value];
                HnCac = new double[value];
                HnDsp[value - 1] = 1;
                HnCac[0] = 1;
            }
        }

        /// <summary>
        /// 字节数
        /// </summary>
        public int Length { get { return Count * 4 + 2; } }



        /// <summary>
        /// 新建一个FIR实例,数据不全,无效
        /// </summary>
        public FilterFir()
        {

        }

        /// <summary>
        /// 新建一个FIR实例
        /// </summary>
        /// <param name="num">抽头数</param>
        public FilterFir(int num)
        {
            // Same impulse seeding as the Count setter; num 0 leaves both arrays null.
            if (num != 0)
            {
                HnDsp = new double[num];
                HnCac = new double[num];
                HnDsp[num - 1] = 1;
                HnCac[0] = 1;
            }
        }


        /// <summary>
        /// 恢复为未使能,FIR的初始值
        /// </summary>
        public override void Reset()
        {
            // Clears every tap and puts the impulse back at the last HnDsp tap and the first HnCac
            // tap, matching a freshly sized filter; enable goes to 0.
            enable = 0;
            for (int i = 0; i < Count; i++)
            {
                HnDsp[i] = 0;
                HnCac[i] = 0;
            }
            HnDsp[Count - 1] = 1;
            HnCac[0] = 1;

        }

        /// <summary>
        /// 设置只有延时不变幅,FIR的初始值
        /// </summary>
        public void ResetDelay()
        {
            enable = 0;
            for (int i = 0; i < Count; i++)
            {
                HnDsp[i] = 0;
                HnCac[i] = 0;
            }
            // Puts the impulse on the middle tap, e.g. Count 8 gives center 4, so HnDsp[4] = 1 and
            // HnCac[3] = 1.
            int center = Count / 2;
            HnDsp[center] = 1;
            // HnCac takes the mirrored index so the pair stays reversed; with an odd Count such as
            // 7, both land on tap 3.
            HnCac[Count - 1 - center] = 1;
        }

        /// <summary>
        /// 获取名称
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            return "FIR";
        }
        /// <summary>
        /// 获取参数取值范围
        /// </summary>
        /// <param name="ftLimit"></param>
        public override void GetParaLimit(FilterLimit ftLimit)
        {
            ftLimit.Setfa(20000, 10, 0);
        }



        /// <summary>
        /// 从字节数从转换,产生属性
        /// </summary>
        /// <param name="data">字节数</param>
        /// <param name="index">转换位置</param>
        public bool ArryToData(byte[] data, int index)
        {
            // i remembers the first tap whose conversion threw, so the error text can dump that
            // tap's four bytes; -1 means no tap failed.
            int i = -1;
            bool ret = true;
            error = null;
            // The block needs Length bytes from index. With Count 8 it is 2 + 8*4 = 34 bytes, so
            // index 10 requires data.Length of at least 44.
            if (index + Length > data.Length)
            {
                error += string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, Length);
                return false;
            }
            addr = index;

            // A mismatched start byte marks the result false, but parsing continues, so flag and
            // the taps are still loaded.
            if (data[index] != start)
                ret = false;
            flag = data[index + 1];


            for (int k = 0; k < Count; k++)
            {
                try
                {
                    // Tap k sits at index + 2 + 4k. The float is widened to double, stored in
                    // HnDsp[k] and mirrored into HnCac[Count-1-k].
                    float x = System.BitConverter.ToSingle(data, index + 2 + k * 4);
                    HnDsp[k] = x;
                    HnCac[Count - 1 - k] = x;

                }
                catch
                {
                    if (i < 0)
                        i = k;
                    ret = false;
                }
            }
            // Whenever any check failed, the dump starts with the two header bytes, start and
            // flag.
            if (!ret)
            {
                error += string.Format("Array[{0}] = ", index);
                for (int k = 0; k < 2; k++)
                    error += string.Format("{0:X2} ", data[index + k]);
            }

            if (i >= 0)
            {
                error += string.Format(",HnDsp[{0}] Array = ", i);
                for (int k = 0; k < 4; k++)
                    error += string.Format("{0:X2} ", data[index + 2 + i * 4 + k]);
            }
            return ret;
        }

        /// <summary>
        /// 系数数据转换位置参数
        /// </summary>
        /// <param name="index">起始位置</param>
        /// <param name="data">数据</param>
        public bool ArryToData(int index, byte[] data)
        {
            // Loads a slice of taps without a header: data.Length / 4 floats go to taps index,
            // index+1 and onward, so index 16 with 32 bytes fills taps 16 to 23. Bytes past a
            // multiple of four are ignored, and start, flag, addr and error are untouched.
            bool ret = true;
            int end = index + (data.Length >> 2);
            int k = 0;
            while (index < end)
            {
                try
                {
                    float x = System.BitConverter.ToSingle(data, k << 2);
                    HnDsp[index] = x;
                    HnCac[Count - 1 - index] = x;

                }
                catch
                {
                    ret = false;
                }
                index++;
                k++;
            }
            return ret;
        }

        /// <summary>
        /// 从字节数从转换,产生属性
        /// </summary>
        /// <param name="data">字节数</param>
        public bool ArryToData(byte[] data)
        {
            // Same parse as ArryToData(data, index), with the block taken to begin at offset 0;
            // addr is not updated.
            int index = 0;
            int i = -1;
            bool ret = true;
            error = null;
            if (index + Length > data.Length)
            {
                error += string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, Length);
                return false;
            }

            if (data[index] != start)
                ret = false;
            flag = data[index + 1];


            for (int k = 0; k < Count; k++)
            {
                try
                {
                    float x = System.BitConverter.ToSingle(data, index + 2 + k * 4);
                    HnDsp[k] = x;
                    HnCac[Count - 1 - k] = x;

                }
                catch
                {
                    if (i < 0)
                        i = k;
                    ret = false;
                }
            }
            if (!ret)
            {
                error += string.Format("Array[{0}] = ", index);
                for (int k = 0; k < 2; k++)
                    error += string.Format("{0:X2} ", data[index + k]);
            }

            if (i >= 0)
            {
                error += string.Format(",HnDsp[{0}] Array = ", i);
                for (int k = 0; k < 4; k++)
                    error += string.Format("{0:X2} ", data[index + 2 + i * 4 + k]);
            }
            return ret;
        }
        /// <summary>
        /// 有效位数 = start + flag + 系数个数*sizeof(float)
        /// </summary>
        /// <returns></returns>
        public override byte[] GetBytes()
        {
            // Coefficients are narrowed from double to float here, so a value sent through the
            // bytes and read back can differ from the double held before.
            byte[] res = new byte[Length];
            res[0] = start;
            res[1] = flag;

            for (int i = 0; i < Count; i++)
                Array.Copy(BitConverter.GetBytes((float)HnDsp[i]), 0, res, 2 + i * 4, 4);

            return res;
        }

        /// <summary>
        /// 使能设置数据,2个字节
        /// </summary>
        /// <returns></returns>
        public byte[] EnableGetBytes()
        {
            // Only the two header bytes, without any taps.
            return new byte[] { start, flag };
        }

        /// <summary>
        /// 返回滤波器参数 float*Count
        /// </summary>
        /// <returns></returns>
        public byte[] HnGetBytes()
        {
            // Length - 2 equals Count * 4: the tap bytes without the header.
            byte[] ret = new byte[Length - 2];
            for (int i = 0; i < Count; i++)
                Array.Copy(BitConverter.GetBytes((float)HnDsp[i]), 0, ret, i * 4, 4);
            return ret;
        }

        /// <summary>
        /// 返回滤波器参数 float
        /// </summary>
        /// <returns></returns>
        public byte[] HnGetBytes(int index,int len)
        {
            // Inverse of ArryToData(index, data): len / 4 taps starting at index are packed from
            // offset 0. When len is not a multiple of four, the trailing bytes stay zero.
            byte[] ret = new byte[len];
            int end = index + (len >> 2);
            for (int i = index; i <end; i++)
                Array.Copy(BitConverter.GetBytes((float)HnDsp[i]), 0, ret, (i - index) * 4, 4);
            return ret;
        }

        /// <summary>
        /// 获取按钮显示内容
        /// </summary>
        /// <returns></returns>
        public override string GetBtnText()
        {
            return "FIR";
        }


        /// <summary>
        /// 调试内容
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Only nonzero taps are printed, each index in three hex digits. After each group of
            // four taps, a newline is added only if that group printed something, so runs of zero
            // taps leave no blank lines.
            string str = string.Format("start:{0} enable:{1} Count:{2}\n", start, enable, Count);
            bool iscret = false;
            for (int i = 0; i < Count; i++)
            {
                if (HnDsp[i] != 0)
                {
                    iscret = true;
                    str += string.Format("[{0:X3}]={1:E} ", i, HnDsp[i]);
                }
                if ((i & 3) == 3)
                {
                    if (iscret)
                        str += "\n";
                    iscret = false;
                }
            }
            return str;
        }

        /// <summary>
        /// 复制数据, 公式数据不管,FIR参数
        /// </summary>
        /// <param name="fs">源</param>
        public string Set(FilterFir fs)
        {
            // Copies only when the source has the same tap count. A null source or a count
            // mismatch disables this filter, leaves its taps as they were and returns a message;
            // success returns null.
            string ret = null;
            if (fs == null)
            {
                ret += "FIR源数据为空\n";
                enable = 0;
            }
            else if (Count != fs.Count)
            {
                ret += string.Format("FIR抽头 源={0} 目标={1}", fs.Count, Count);
                enable = 0;
            }
            else
            {
                enable = fs.enable;
                // Both arrays are copied as they stand, so the reversed pairing carries over from
                // the source.
                for (int i = 0; i < Count; i++)
                {
                    HnDsp[i] = fs.HnDsp[i];
                    HnCac[i] = fs.HnCac[i];
                }
            }
            return ret;
        }
        /// <summary>
        /// 新建系数
        /// </summary>
        /// <param name="hndsp"></param>
        public void SetHnDsp(double[] hndsp)
        {
            // A null argument leaves the filter as it is. When the length differs, the Count
            // setter reallocates both arrays, and then every entry is overwritten, so the seeded
            // impulse does not survive.
            if (hndsp == null)
                return;
            if (hndsp.Length != Count)
                Count = hndsp.Length;
            for(int i = 0;i < Count;i++)
            {
                HnDsp[i] = hndsp[i];
                HnCac[Count - 1 - i] = hndsp[i];
            }
        }
        /// <summary>
        /// 完全复制
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The new instance has the same Count, so Set takes its copying branch.
            FilterFir ret = new FilterFir(Count);
            ret.Set(this);
            return ret;
        }

        /// <summary>
        /// 判断整个滤波器相等
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Compares enable, tap count and HnDsp values; HnCac, start and flag are not compared.
            FilterFir fs = obj as FilterFir;
            if (fs == null)
                return false;
            if (enable != fs.enable)
                return false;
            if (Count != fs.Count)
                return false;
            for (int k = 0; k < Count; k++)
                if (HnDsp[k] != fs.HnDsp[k])
                    return false;
            return true;
        }

        /// <summary>
        /// 选择两个系数
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>0=不等,1=相等,-1=Obj不是FIR</returns>
        public int CompHn(object obj)
        {
            // Unlike Equals, this ignores enable; a non-FIR object and a different tap count both
            // give -1.
            FilterFir fs = obj as FilterFir;
            if (fs == null)
                return -1;
            if (Count != fs.Count)
                return -1;
            for (int k = 0; k < Count; k++)
                if (HnDsp[k] != fs.HnDsp[k])
                    return 0;
            return 1;
        }

        /// <summary>
        /// 获取数据哈希码
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Built only from Count and HnDsp, both of which Equals also checks, so filters that
            // compare equal hash alike.
            int hash = Count;
            for (int k = 0; k < Count; k++)
                hash = hash * 31 + HnDsp[k].GetHashCode();
            return hash;
        }
    }
}
