/*
 * Holds one FIR gain point, a frequency f0 and a gain in dB, together with the start, flag and
 * enable fields from FilterBase. It serialises to and from a 10-byte frame. Default_x5 builds the
 * five descriptors that FirAlgorithm.CalcHn reads as p[0..4], and FixedF supplies their
 * frequencies.
 */
using System;
using System.Text;

namespace WindowsFormsDSP
{
    public class FirDescribe : FilterBase
    {
        /// <summary>
        /// 频率点
        /// </summary>
        public float f0;
        /// <summary>
        /// 增益
        /// </summary>
        public float gain;

        /// <summary>
        /// FirAlgorithm passes ABshow of the fifth descriptor to WaveFltr.CalcMageAtW as an extra
        /// response.
        /// </summary>
        public HLPab[] ABshow;
        protected int addr;
        public int Addr { get => addr; }
        /// <summary>
        /// Frame size in bytes: start, flag, f0 as a float at offset 2, gain as a float at offset
        /// 6.
        /// </summary>
        public new const int Length = 10;
        /// <summary>
        /// Column 0 gives the f0 of each Default_x5 entry. Rows 0–2, columns 1–4, repeat the
        /// breakpoints that FirAlgorithm.CalcHn hard-codes, so editing one does not change the
        /// other.
        /// </summary>
        public static float[,] FixedF = new float[5, 5] {
            {	1250,   465,   840,  1580,  1780},
            {	2500,  1580,  1780,  4200,  6090},
            {	7500,  4200,  6090, 10000, 14250},
            {  20000, 10000, 14250, 23500, 24000},
            {  10000, 30000, 36000, 42000, 48000}
        };

        public FirDescribe()
        {
            start = 1;
            enable = 0;
            gain = 0;
        }
        public FirDescribe(float f0) : base()
        {
            start = 1;//帧头，可固定可变，可辨认指令类型
            enable = 0;//帧模式，取值0/1/2
            this.f0 = f0;
            this.gain = 0;
        }

        /// <summary>
        /// 默认设置0db
        /// </summary>
        /// <returns></returns>
        public static FirDescribe[] Default_x5()
        {
            return new FirDescribe[5] {
                        new FirDescribe(FirDescribe.FixedF[0,0]),
                        new FirDescribe(FirDescribe.FixedF[1,0]),
                        new FirDescribe(FirDescribe.FixedF[2,0]),
                        new FirDescribe(FirDescribe.FixedF[3,0]),
                        new FirDescribe(FirDescribe.FixedF[4,0])
                    };
        }

        /// <summary>
        /// f0 is passed as both frequency bounds. The 10000 Hz descriptor gets different gain
        /// arguments from the others.
        /// </summary>
        public override void GetParaLimit(FilterLimit ftLimit)
        {
            ftLimit.Setfa(f0, f0, 0f);
            if (f0 != 10000)
                ftLimit.Setgain(6, -15, 0.1f);
            else
                ftLimit.Setgain(15, 0, 0.1f);
            ftLimit.Setsa(10, 0.01f, 0.01f);
        }

        protected string error;
        public string Error { get => error; }

        /// <summary>
        /// Parses a frame starting at index and records index in addr. A wrong start byte makes the
        /// result false, but f0 and gain are still overwritten, and error then holds a hex dump of
        /// the frame.
        /// </summary>
        public virtual bool ArryToData(byte[] data, int index)
        {
            bool ret = true;
            error = null;
            if (index + Length > data.Length)
            {
                error += string.Format("Array.Length({0}) < index({1})+ size({2})",
                    data.Length, index, Length);
                return false;
            }

            this.addr = index;
            if (data[index] != start)
            {
                ret = false;
            }
            flag = data[index + 1];//不做判断
            try
            {
                f0 = BitConverter.ToSingle(data, index + 2);
            }
            catch
            {
                ret = false;
            }
            try
            {
                gain = BitConverter.ToSingle(data, index + 6);
            }
            catch
            {
                ret = false;
            }
            if (!ret)
            {
                error += string.Format("Array[{0}] = ", index);
                for (int i = 0; i < Length; i++)
                    error += string.Format("{0:X2} ", data[index + i]);
            }
            return ret;
        }

        /// <summary>
        /// Same as the overload above, but data must be exactly one frame long.
        /// </summary>
        public virtual bool ArryToData(byte[] data)
        {
            bool ret = true;
            error = null;
            if (Length != data.Length)
            {
                error += string.Format("Array.Length({0})!={1}", data.Length, Length);
                return false;
            }

            if (data[0] != start)
            {
                ret = false;
            }
            flag = data[1];//不做判断
            try
            {
                f0 = BitConverter.ToSingle(data, 2);
            }
            catch
            {
                ret = false;
            }
            try
            {
                gain = BitConverter.ToSingle(data, 6);
            }
            catch
            {
                ret = false;
            }
            if (!ret)
            {
                error += "Array = ";
                for (int i = 0; i < Length; i++)
                    error += string.Format("{0:X2} ", data[i]);
            }

            return ret;
        }

        /// <summary>
        /// Writes the same layout that ArryToData reads, using BitConverter's machine byte order.
        /// </summary>
        public override byte[] GetBytes()
        {
            byte[] bytes = new byte[Length];
            bytes[0] = start;
            bytes[1] = flag;
            Array.Copy(BitConverter.GetBytes(f0), 0, bytes, 2, 4);
            Array.Copy(BitConverter.GetBytes(gain), 0, bytes, 6, 4);
            return bytes;
        }
        public override string GetBtnText()
        {
            string txt;
            // The descriptor whose f0 equals FixedF[4,0] (10000) is labelled AIR.
            if (f0 != FirDescribe.FixedF[4, 0])
                txt = string.Format("FIR\n{0:0.#}\n  \n{1:0.##}", f0, gain);
            else
                txt = string.Format("AIR\n{0:0.#}\n  \n{1:0.##}", f0, gain);
            return txt;
        }

        public override string ToString()
        {
            return string.Format("start:{0} enable:{1} f0:{2} gain:{3}", this.start,enable, this.f0, this.gain);
        }
        /// <summary>
        /// Copies enable, f0 and gain only, not start or flag. A null argument disables this
        /// descriptor and zeroes its gain but keeps f0. The return value is always null.
        /// </summary>
        public string Set(FirDescribe fs)
        {
            if (fs==null)
            {
                this.enable = 0;
                this.gain = 0;
                return null;
            }
            this.enable = fs.enable;
            this.f0 = fs.f0;
            this.gain = fs.gain;
            return null;
        }
        /// <summary>
        /// The copy gets start = 1 from the constructor and enable, f0 and gain from Set.
        /// </summary>
        public object Clone()
        {
            FirDescribe firDescribe = new FirDescribe();
            firDescribe.Set(this);
            return firDescribe;
        }

        /// <summary>
        /// f0 is kept.
        /// </summary>
        public override void Reset()
        {
            enable = 0;
            gain = 0;
        }

        /// <summary>
        /// Compares floats exactly, so a gain that differs only by rounding counts as a different
        /// descriptor.
        /// </summary>
        public override bool Equals(object obj)
        {
            var fd = obj as FirDescribe;
            if (fd==null) return false;
            return (f0 == fd.f0 && gain== fd.gain&& enable== fd.enable);
        }

        public override int GetHashCode()
        {
            // Combines the same fields that Equals compares, so equal objects give equal hashes.
            unchecked
            {
                int h = f0.GetHashCode();
                h = h * 31 + gain.GetHashCode();
                h = h * 31 + enable.GetHashCode();
                return h;
            }
        }

    }
}
