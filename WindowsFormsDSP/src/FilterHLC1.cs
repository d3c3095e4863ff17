/*
 * Models a high-pass or low-pass filter that can take up to four numbered slots, stored in occupy1
 * to occupy4, with 0xFF marking an empty slot. It is serialized as a 17-byte block: start, flag, a
 * 2-byte code, the hlc byte, f0 and slope as floats, then the four slot bytes. Set(fs, no)
 * renumbers the slots from a starting number, while Set(fs) copies them as they are. For a
 * FilterHLC2 source, which has no slots, Set(fs, no) derives slots from its slope and Set(fs)
 * empties them.
 */
using System;
using System.Collections.Generic;

using System.Text;

namespace WindowsFormsDSP
{
    /// <summary>
    /// 高通滤波，低通滤波
    /// </summary>
    public class FilterHLC1 : FilterHLCBass
    {
        /// <summary>
        /// 占用个数
        /// </summary>
        public byte occupy1, occupy2, occupy3, occupy4;

        /// <summary>
        /// 字节个数 start、enable、code、h_nlp、f0、slope、occugy1~4
        /// </summary>
        public override int Length { get { return 17; } }
        /// <summary>
        /// 记录上一个的占用个数,这个数据可以当成DSP用,保存到工程文件,,没用
        /// </summary>
        public byte[] occupy_old = new byte[4];


        /// <summary>
        /// 新建高通滤波器
        /// </summary>
        /// <param name="l_nhp">高通:0,低通:1</param>
        public FilterHLC1(byte l_nhp)
        {
            // Every slot starts empty (0xFF), both the current ones and those in occupy_old.
            start = 1;
            enable = 0;
            code = 0;
            hlc = l_nhp;
            f0 = 1000;
            slope = 24;
            occupy1 = 0xFF;
            occupy2 = 0xFF;
            occupy3 = 0xFF;
            occupy4 = 0xFF;

            for (int i = 0; i < 4; i++)
                occupy_old[i] = 0xFF;
        }
 
        /// <summary>
        /// 占用实际数目
        /// </summary>
        /// <returns></returns>
        public override int GetOccupyCount()
        {
            // Counts slots that are not 0xFF; used slots need not be contiguous, so {4, 0xFF, 5,
            // 0xFF} gives 2.
            int count = 0;
            if (occupy1 != 0xFF)
                count++;
            if (occupy2 != 0xFF)
                count++;
            if (occupy3 != 0xFF)
                count++;
            if (occupy4 != 0xFF)
                count++;
            return count;
        }

        /// <summary>
        /// 占用实际数目
        /// </summary>
        /// <returns></returns>
        public override int[] GetOccupyNo()
        {
            // Returns the used slot numbers in slot order: {4, 0xFF, 5, 0xFF} gives [4, 5], and
            // all empty gives an empty array.
            List<int> occupy = new List<int>();
            if (occupy1 != 0xFF)
                occupy.Add(occupy1);
            if (occupy2 != 0xFF)
                occupy.Add(occupy2);
            if (occupy3 != 0xFF)
                occupy.Add(occupy3);
            if (occupy4 != 0xFF)
                occupy.Add(occupy4);
            return occupy.ToArray();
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
            // The block needs 17 bytes from index, so index 20 requires data.Length of at least
            // 37.
            if (index + Length > data.Length)
            {
                error += string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, Length);
                return false;
            }
            addr = index;

            // A start mismatch or an hlc byte above 1 marks the result false without stopping. A
            // rejected hlc byte leaves the previous hlc in place, while code, f0, slope and the
            // slot bytes are still taken.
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
            // Slot bytes are taken raw, 0xFF for empty slots included.
            occupy1 = data[index + 13];
            occupy2 = data[index + 14];
            occupy3 = data[index + 15];
            occupy4 = data[index + 16];

            // On failure, the whole 17-byte block is dumped in hex after its offset.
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
            // This overload needs an array of exactly 17 bytes and reads from offset 0; addr is
            // not updated.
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
            occupy1 = data[13];
            occupy2 = data[14];
            occupy3 = data[15];
            occupy4 = data[16];

            if (!ret)
            {
                error += "Array = ";
                for (int i = 0; i < Length; i++)
                    error += string.Format("{0:X2} ", data[i]);
            }
            return ret;
        }


        /// <summary>
        /// 有效位数 = start + flag + code +hlc +f0 + slope+occupy
        /// </summary>
        /// <returns></returns>
        public override byte[] GetBytes()
        {
            // Writes each field back at the offset ArryToData reads it from, so a parsed and
            // regenerated block keeps its layout.
            byte[] res = new byte[Length];

            res[0] = start;
            res[1] = flag;

            Array.Copy(BitConverter.GetBytes(code), 0, res, 2, 2);
            res[4] = hlc;
            Array.Copy(BitConverter.GetBytes(f0), 0, res, 5, 4);
            Array.Copy(BitConverter.GetBytes(slope), 0, res, 9, 4);
            res[13] = occupy1;
            res[14] = occupy2;
            res[15] = occupy3;
            res[16] = occupy4;

            return res;
        }


        public override string ToString()
        {
            // code is cast to HLCCode for display, and the slot bytes print as hex.
            return string.Format("start:{0} enable:{1} code:{2} h_nlp:{3} f0:{4} slope:{5}",
                     start, enable, (HLCCode)code, hlc, f0, slope) +
                    string.Format(" occupy:0x{0:X2} 0x{1:X2} 0x{2:X2} 0x{3:X2}",
                    occupy1, occupy2, occupy3, occupy4);
        }


        /// <summary>
        /// 复制数据
        /// </summary>
        /// <param name="fs">源</param>
        /// <param name="no">开始编号</param>
        public override string Set(FilterHLCBass fs, int no)
        {
            // A null source restores the constructor defaults, except start and hlc, and empties
            // every slot.
            if (fs == null)
            {
                enable = 0;
                code = 0;
                f0 = 1000;
                slope = 24;
                occupy1 = 0xFF;
                occupy2 = 0xFF;
                occupy3 = 0xFF;
                occupy4 = 0xFF;
            }
            else
            {
                enable = fs.enable;
                code = fs.code;
                hlc = fs.hlc;
                f0 = fs.f0;
                slope = fs.slope;
                // An HLC1 source keeps its pattern of used slots, renumbered by position from no:
                // with no = 5, slots {9, 0xFF, 10, 0xFF} become {5, 0xFF, 7, 0xFF}. Sources of any
                // other type copy only the shared fields.
                FilterHLC1 f1 = fs as FilterHLC1;
                if (f1 != null)
                {
                    occupy1 = f1.occupy1 == 0xFF ? (byte)0xFF : (byte)no;
                    occupy2 = f1.occupy2 == 0xFF ? (byte)0xFF : (byte)(no + 1);
                    occupy3 = f1.occupy3 == 0xFF ? (byte)0xFF : (byte)(no + 2);
                    occupy4 = f1.occupy4 == 0xFF ? (byte)0xFF : (byte)(no + 3);
                }
                else if(fs is FilterHLC2)
                {
                    // Uses the enable just copied from fs. The slot count is the slope rounded to
                    // the nearest multiple of 12: slope 24 gives (24 + 6) / 12 = 2, so slots no
                    // and no+1 are used. Slope 48 gives 4, and a disabled filter gives none.
                    int slopes = (enable == 0 ? 0 : ((int)slope + 6) / 12);
                    occupy1 = slopes > 0 ? (byte)no : (byte)0xFF;
                    occupy2 = slopes > 1 ? (byte)(no + 1) : (byte)0xFF;
                    occupy3 = slopes > 2 ? (byte)(no + 2) : (byte)0xFF;
                    occupy4 = slopes > 3 ? (byte)(no + 3) : (byte)0xFF;
                }
            }
            return null;
        }

        /// <summary>
        /// 复制数据
        /// </summary>
        /// <param name="fs"></param>
        public override string Set(FilterHLCBass fs)
        {
            // A null source resets the fields the same way as in Set(fs, no).
            if (fs == null)
            {
                enable = 0;
                code = 0;
                f0 = 1000;
                slope = 24;
                occupy1 = 0xFF;
                occupy2 = 0xFF;
                occupy3 = 0xFF;
                occupy4 = 0xFF;
            }
            else
            {
                enable = fs.enable;
                code = fs.code;
                hlc = fs.hlc;
                f0 = fs.f0;
                slope = fs.slope;
                FilterHLC1 f1 = fs as FilterHLC1;
                // An HLC1 source is copied slot for slot, occupy_old included, with no
                // renumbering.
                if (f1 != null)
                {
                    occupy1 = f1.occupy1;
                    occupy2 = f1.occupy2;
                    occupy3 = f1.occupy3;
                    occupy4 = f1.occupy4;
                    occupy_old[0] = f1.occupy_old[0];
                    occupy_old[1] = f1.occupy_old[1];
                    occupy_old[2] = f1.occupy_old[2];
                    occupy_old[3] = f1.occupy_old[3];
                }
                else if(fs is FilterHLC2)
                {
                    // An HLC2 source has no slots, so this filter is disabled and every slot is
                    // emptied; any other source type leaves the slots untouched.
                    enable = 0;
                    occupy1 = 0xFF;
                    occupy2 = 0xFF;
                    occupy3 = 0xFF;
                    occupy4 = 0xFF;
                }
                
            }
            return null;
        }

        /// <summary>
        /// 完全复制
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The hlc argument is overwritten by Set, which copies hlc from this instance.
            FilterHLC1 ret = new FilterHLC1(0);
            ret.Set(this);
            return ret;
        }

        /// <summary>
        /// 恢复初始值
        /// </summary>
        public override void Reset()
        {
            // hlc is kept, so a reset filter stays high-pass or low-pass.
            start = 1;
            enable = 0;
            code = 0;
            f0 = 1000;
            slope = 24;
            occupy1 = 0xFF;
            occupy2 = 0xFF;
            occupy3 = 0xFF;
            occupy4 = 0xFF;

            for (int i = 0; i < 4; i++)
                occupy_old[i] = 0xFF;
        }

        /// <summary>
        /// 判断整个滤波器相等
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // hlc, start, flag and occupy_old are not part of the comparison.
            FilterHLC1 fs = obj as FilterHLC1;
            if (fs == null)
                return false;
            return enable == fs.enable && code == fs.code && f0 == fs.f0 && slope == fs.slope &&
                occupy1 == fs.occupy1 && occupy2 == fs.occupy2 && occupy3 == fs.occupy3 && occupy4 == fs.occupy4;
        }

        /// <summary>
        /// 获取数据哈希码
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The four slot bytes are packed into one int, one per byte, and XORed with the hashes
            // of the numeric fields.
            return enable.GetHashCode() ^ (code.GetHashCode() << 8) ^ f0.GetHashCode() ^ (slope.GetHashCode() * 31) ^
                (occupy1 | (occupy2 << 8) | (occupy3 << 16) | (occupy4 << 24));
        }
    }
}
