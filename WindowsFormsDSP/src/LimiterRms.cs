/*
 * Holds an RMS limiter's settings and converts them to and from an 18-byte block. The block holds
 * a start marker and an enable flag, then power threshold, attack, release and hold as 4-byte
 * floats at offsets 2, 6, 10 and 14. The offset overload of ArryToData reads a block inside a
 * larger buffer and records its offset, while the other overload needs an array of exactly 18
 * bytes. GetBytes writes the same layout, and Set copies from another instance or restores the
 * defaults and reports the missing source.
 */
using System;
using System.Text;

namespace WindowsFormsDSP
{
    /// <summary>
    /// RMS限幅器参数
    /// </summary>
    public class LimiterRms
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
        /// 功率阈值
        /// </summary>
        public float powr;
        /// <summary>
        /// 启动时间
        /// </summary>
        public float atck;
        /// <summary>
        /// 释放时间
        /// </summary>
        public float rels;
        /// <summary>
        /// 保持时间
        /// </summary>
        public float hold;

        /// <summary>
        /// Offset recorded by the offset overload of ArryToData once its length check passes.
        /// </summary>
        private int addr;
        /// <summary>
        /// Text describing the last failed parse, cleared at the start of each ArryToData call.
        /// </summary>
        private string error;
        public const int Length = 18;
        public LimiterRms()
        {
            powr = 13f;
            atck = 2f;
            rels = 2.5f;
            hold = 0.5f;
        }
        /// <summary>
        /// Returns false with a length message when fewer than 18 bytes follow index; otherwise
        /// every field is read, and a start byte that differs from start only makes the result
        /// false and adds a hex dump of the block to Error.
        /// </summary>
        public bool ArryToData(byte[] data, int index)
        {
            bool ok = true;
            error = null;
            if (index + Length > data.Length)
            {
                error += string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, Length);
                return false;
            }
            addr = index;
            if (data[index] != start)
            {
                ok = false;
            }
            // enable is taken as it is, with any byte value accepted.
            enable = data[index + 1];
            try
            {
                powr = BitConverter.ToSingle(data, index + 2);
            }
            catch
            {
                ok = false;
            }
            try
            {
                atck = BitConverter.ToSingle(data, index + 6);
            }
            catch
            {
                ok = false;
            }
            try
            {
                rels = BitConverter.ToSingle(data, index + 10);
            }
            catch
            {
                ok = false;
            }
            try
            {
                hold = BitConverter.ToSingle(data, index + 14);
            }
            catch
            {
                ok = false;
            }
            // Example: at index 0 with a first byte of 0x00 the result is false and Error reads
            // "Array[0] = 00 " followed by the other 17 bytes in hex.
            if (!ok)
            {
                error += string.Format("Array[{0}] = ", index);
                for (int i = 0; i < Length; i++)
                {
                    error += string.Format("{0:X2} ", data[index + i]);
                }
            }
            return ok;
        }
        /// <summary>
        /// Unlike the offset overload, this one needs an array of exactly 18 bytes; a 20-byte array
        /// is rejected with "Array.Length(20)!=18".
        /// </summary>
        public bool ArryToData(byte[] data)
        {
            bool ok = true;
            error = null;
            if (Length != data.Length)
            {
                error += string.Format("Array.Length({0})!={1}", data.Length, Length);
                return false;
            }
            if (data[0] != start)
            {
                ok = false;
            }
            enable = data[1];
            try
            {
                powr = BitConverter.ToSingle(data, 2);
            }
            catch
            {
                ok = false;
            }
            try
            {
                atck = BitConverter.ToSingle(data, 6);
            }
            catch
            {
                ok = false;
            }
            try
            {
                rels = BitConverter.ToSingle(data, 10);
            }
            catch
            {
                ok = false;
            }
            try
            {
                hold = BitConverter.ToSingle(data, 14);
            }
            catch
            {
                ok = false;
            }
            if (!ok)
            {
                error += "Array = ";
                for (int i = 0; i < Length; i++)
                {
                    error += string.Format("{0:X2} ", data[i]);
                }
            }
            return ok;
        }
        /// <summary>
        /// Writes the 18-byte layout that ArryToData reads, with the floats in the machine byte
        /// order that BitConverter uses.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] arry = new byte[Length];
            arry[0] = start;
            arry[1] = enable;
            Array.Copy(BitConverter.GetBytes(powr), 0, arry, 2, sizeof(float));
            Array.Copy(BitConverter.GetBytes(atck), 0, arry, 6, sizeof(float));
            Array.Copy(BitConverter.GetBytes(rels), 0, arry, 10, sizeof(float));
            Array.Copy(BitConverter.GetBytes(hold), 0, arry, 14, sizeof(float));
            return arry;
        }
        public override string ToString()
        {
            return string.Format("start:{0} enable:{1} power:{2} attack:{3} release:{4} hold:{5}", start, enable, powr, atck, rels, hold);
        }
        /// <summary>
        /// A null source sets enable to 0, restores the constructor defaults and returns a message
        /// saying the source is empty; otherwise every value except start is copied and null is
        /// returned.
        /// </summary>
        public string Set(LimiterRms ps)
        {
            string str = null;
            if (ps == null)
            {
                str += "源数据为空";
                enable = 0;
                powr = 13f;
                atck = 2f;
                rels = 2.5f;
                hold = 0.5f;
            }
            else
            {
                enable = ps.enable;
                powr = ps.powr;
                atck = ps.atck;
                rels = ps.rels;
                hold = ps.hold;
            }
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
        /// start, addr and error take no part in equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            LimiterRms para = obj as LimiterRms;
            return (para != null) && (enable == para.enable) && (powr == para.powr) && (atck == para.atck) && (rels == para.rels) && (hold == para.hold);
        }
        public override int GetHashCode()
        {
            // Hash of the same fields Equals compares; start is left out.
            unchecked
            {
                int h = enable;
                h = h * 31 + powr.GetHashCode();
                h = h * 31 + atck.GetHashCode();
                h = h * 31 + rels.GetHashCode();
                h = h * 31 + hold.GetHashCode();
                return h;
            }
        }
    }
}
