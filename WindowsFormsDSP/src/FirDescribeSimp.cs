using System;
using System.Text;

namespace WindowsFormsDSP
{
    public class FirDescribeSimp : FirDescribe
    {
        /// <summary>
        /// Serialized size in bytes: one start byte, one flag byte and four bytes of the
        /// single-precision gain, so 1 + 1 + 4 = 6.
        /// </summary>
        public const int Length = 6;

        /// <summary>
        /// 数据长度6:start,flag,gain 
        /// </summary>
        public FirDescribeSimp()
        {
            start = 1;
            enable = 0;
            gain = 0f;
        }

        /// <summary>
        /// Uses the same defaults as the parameterless constructor and also sets f0 from the
        /// caller.
        /// </summary>
        public FirDescribeSimp(float f0)
        {
            start = 1;
            enable = 0;
            this.f0 = f0;
            gain = 0f;
        }
        /// <summary>
        /// Builds five entries, each taking its f0 from column 0 of FixedF rows 0 to 4, with enable
        /// 0 and gain 0.
        /// </summary>
        public static FirDescribeSimp[] Default_x5()
        {
            return new FirDescribeSimp[]
            {
                new FirDescribeSimp(FirDescribe.FixedF[0,0]),
                new FirDescribeSimp(FirDescribe.FixedF[1,0]),
                new FirDescribeSimp(FirDescribe.FixedF[2,0]),
                new FirDescribeSimp(FirDescribe.FixedF[3,0]),
                new FirDescribeSimp(FirDescribe.FixedF[4,0]),
            };
        }
        /// <summary>
        /// 为某些数组数据赋值
        /// </summary>
        /// <param name="data">给定数组</param>
        /// <param name="index">指定数据偏移</param>
        /// <returns></returns>
        public override bool ArryToData(byte[] data, int index)
        {
            bool ret = true;

            error = null;
            // Bounds check before any read: with data.Length 10 and index 5, 5 + 6 = 11 > 10, so
            // it returns false without touching any field.
            if (index + Length > data.Length)
            {
                error += string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, Length);
                return false;
            }
            // Records the offset the record was read from, even when the later checks fail.
            addr = index;

            // A mismatched first byte only marks the result false; parsing continues, so flag and
            // gain are still overwritten.
            if (data[index] != start) { ret = false; }
            flag = data[index + 1];
            // Gain is decoded from bytes index+2 to index+5 in the machine's byte order, the
            // inverse of GetBytes.
            try { gain = BitConverter.ToSingle(data, index + 2); } catch { ret = false; }
            // On failure, a hex dump of all six bytes is appended to the error text, such as
            // "Array[0] = 01 00 00 00 80 3F ".
            if (!ret)
            {
                error += string.Format("Array[{0}] = ", index);
                for (int i = 0; i < Length; i++) { error += string.Format("{0:X2} ", data[index + i]); }
            }

            return ret;
        }

        /// <summary>
        /// 为某些数组数据赋值
        /// </summary>
        /// <param name="data">给定数组</param>
        /// <returns></returns>
        public override bool ArryToData(byte[] data)
        {
            bool ret = true;

            error = null;
            // Unlike the offset overload, the array must be exactly six bytes long, and addr is
            // left unchanged.
            if (Length != data.Length)
            {
                error += string.Format("Array.Length({0})!={1}", data.Length,  Length);
                return false;
            }
            if (data[0] != start) { ret = false; }
            flag = data[1];
            try { gain = BitConverter.ToSingle(data, 2); } catch { ret = false; }
            if (!ret)
            {
                error += "Array = ";
                for (int i = 0; i < Length; i++) { error += string.Format("{0:X2} ", data[i]); }
            }

            return ret;
        }

        /// <summary>
        /// 为某些数组数据赋值
        /// </summary>
        /// <returns></returns>
        public override byte[] GetBytes()
        {
            byte[] d = new byte[Length];
            d[0] =  start;
            d[1] = flag;
            // Gain fills bytes 2 to 5, so the array produced here reads back through ArryToData
            // when start is unchanged.
            Array.Copy(BitConverter.GetBytes(gain), 0, d, 2, 4);
            return d;
        }
        public override string GetBtnText()
        {
            string txt;
            // Only the fifth FixedF frequency is labelled AIR. f0 shows at most one decimal and
            // gain at most two, so 1000 and 3.456 give "FIR\n1000\n  \n3.46".
            if (f0 != FirDescribe.FixedF[4,0])
                txt = string.Format("FIR\n{0:0.#}\n  \n{1:0.##}", f0, gain);
            else
                txt = string.Format("AIR\n{0:0.#}\n  \n{1:0.##}", f0, gain);
            return txt;
        }
        public override string ToString()
        {
            return $"start:{start} enable:{enable} f0:{f0} gain:{gain}";
        }

        public string Set(FirDescribeSimp fs)
        {
            // A null source clears enable and gain as Reset does, but leaves f0 as it was.
            if (fs == null)
            {
                enable = 0;
                gain = 0;
            }
            else
            {
                // Only enable, f0 and gain are copied; start and flag keep this object's own
                // values.
                enable = fs.enable;
                f0 = fs.f0;
                gain = fs.gain;
            }

            return null;
        }

        /// <summary>
        /// 返回该对象的复制对象
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // start comes from the parameterless constructor, and Set does not copy flag.
            FirDescribeSimp des = new FirDescribeSimp();
            des.Set(this);
            return des;
        }
        /// <summary>
        /// 清除对象
        /// </summary>
        public override void Reset()
        {
            enable = 0;
            gain = 0;
        }

        /// <summary>
        /// 比较对象的内容,忽略备注\出错情况
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Any FirDescribe matches, not just this subclass; f0 and gain are compared as exact
            // float values.
            FirDescribe d = obj as FirDescribe;
            if (d == null) return false;

            return  this.f0 == d.f0 && this.gain == d.gain && this.enable == d.enable;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

}
