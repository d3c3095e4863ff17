/*
 * Holds a peak limiter's settings and converts them to and from a 14-byte block. The block holds a
 * start marker and an enable flag, then threshold voltage, release and hold as 4-byte floats at
 * offsets 2, 6 and 10. ArryToData reads a block either at an offset inside a larger buffer or from
 * the start of an array, putting a hex dump of the block into Error when a check fails. GetBytes
 * writes the same layout back, and Set copies values from another instance or restores the
 * defaults.
 */
using System;
using System.Text;

namespace WindowsFormsDSP
{
    /// <summary>
    /// 峰值限幅器参数
    /// </summary>
    public class LimiterPeak
    {
        public int Addr { get { return addr; } }
        public string Error { get { return error; } }
        /// <summary>
        /// 起始标志
        /// </summary>
        public byte start = 0x01;
        /// <summary>
        /// 是否使能
        /// </summary>
        public byte enable;
        /// <summary>
        /// 阈值电平
        /// </summary>
        public float volt;
        /// <summary>
        /// 释放时间
        /// </summary>
        public float rels;
        /// <summary>
        /// 保持时间
        /// </summary>
        public float hold;

        /// <summary>
        /// Offset of the last block read by the offset overload of ArryToData; the other overload
        /// leaves it unchanged.
        /// </summary>
        private int addr;
        /// <summary>
        /// Text describing the last failed parse; it is reset to null at the start of each
        /// ArryToData call.
        /// </summary>
        private string error;
        public const int Length = 14;
        public LimiterPeak()
        {
            volt = (float)20;
            rels = (float)2;
            hold = (float)0.5;
        }
        /// <summary>
        /// Reads the block starting at index and returns false with a length message, before
        /// touching any field, when fewer than 14 bytes remain; volt, rels and hold are still
        /// assigned when the start byte does not match.
        /// </summary>
        public bool ArryToData(byte[] data, int index)
        {
            bool ok = true;
            error = null;
            if (index + LimiterPeak.Length > data.Length)
            {
                error += string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, LimiterPeak.Length);
                return false;
            }
            addr = index;
            if (data[index] != start)
            {
                ok = false;
            }
            if (data[index] <= 1)
            {
                enable = data[index + 1];
            }
            else
            {
                ok = false;
            }
            try
            {
                // BitConverter reads in the machine's byte order, the same order that GetBytes
                // writes.
                volt = BitConverter.ToSingle(data, index + 2);
            }
            catch
            {
                ok = false;
            }
            try
            {
                rels = BitConverter.ToSingle(data, index + 6);
            }
            catch
            {
                ok = false;
            }
            try
            {
                hold = BitConverter.ToSingle(data, index + 10);
            }
            catch
            {
                ok = false;
            }
            // Example: a block at index 5 whose first byte is 0x02 gives an Error of "Array[5] =
            // 02 " followed by the remaining 13 bytes in hex.
            if (!ok)
            {
                error += string.Format("Array[{0}] = ", index);
                for (int i = 0; i < LimiterPeak.Length; i++)
                {
                    error += string.Format("{0:X2} ", data[index + i]);
                }
            }
            return ok;
        }
        /// <summary>
        /// Parses a block from the start of data; any bytes after the first 14 are ignored.
        /// </summary>
        public bool ArryToData(byte[] data)
        {
            bool ok = true;
            error = null;
            if (LimiterPeak.Length > data.Length)
            {
                error += string.Format("Array.Length({0})!={1}", data.Length, LimiterPeak.Length);
                return false;
            }
            if (data[0] != start)
            {
                ok = false;
            }
            enable = data[1];
            try
            {
                volt = BitConverter.ToSingle(data, 2);
            }
            catch
            {
                ok = false;
            }
            try
            {
                rels = BitConverter.ToSingle(data, 6);
            }
            catch
            {
                ok = false;
            }
            try
            {
                hold = BitConverter.ToSingle(data, 10);
            }
            catch
            {
                ok = false;
            }
            if (!ok)
            {
                error += "Array = ";
                for (int i = 0; i < LimiterPeak.Length; i++)
                {
                    error += string.Format("{0:X2} ", data[i]);
                }
            }
            return ok;
        }
        /// <summary>
        /// Builds a new 14-byte array in the layout ArryToData expects, so GetBytes followed by
        /// ArryToData gives back the same values.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] arry = new byte[LimiterPeak.Length];
            arry[0] = start;
            arry[1] = enable;
            Array.Copy(BitConverter.GetBytes(volt), 0, arry, 2, sizeof(float));
            Array.Copy(BitConverter.GetBytes(rels), 0, arry, 6, sizeof(float));
            Array.Copy(BitConverter.GetBytes(hold), 0, arry, 10, sizeof(float));
            return arry;
        }
        public override string ToString()
        {
            return string.Format("start:{0} enable:{1} voltage:{2} release:{3} hold:{4}", start, enable, volt, rels, hold);
        }
        /// <summary>
        /// Copies enable and the three values but not start; a null source resets to disabled with
        /// the constructor defaults. It returns null in both cases.
        /// </summary>
        public string Set(LimiterPeak ps)
        {
            string str = null;
            if (ps == null)
            {
                enable = 0;
                volt = 20f;
                rels = 2f;
                hold = 0.5f;
                return str;
            }
            enable = ps.enable;
            volt = ps.volt;
            rels = ps.rels;
            hold = ps.hold;
            return str;

        }
        /// <summary>
        /// A shallow copy is enough, because every field is a value type or a string.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        /// <summary>
        /// Compares enable and the three float values; start, addr and error are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            LimiterPeak para = obj as LimiterPeak;
            return (para != null) && (enable == para.enable) && (volt == para.volt) && (rels == para.rels) && (hold == para.hold);
        }
        public override int GetHashCode()
        {
            // Combines the fields compared by Equals, so equal objects get equal hash codes.
            return unchecked(((enable * 31 + volt.GetHashCode()) * 31 + rels.GetHashCode()) * 31 + hold.GetHashCode());
        }
    }
}
