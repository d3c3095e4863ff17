/*
 * Extends the IIR filter record with threshold, ratio, atck and rels, and converts it to and from
 * a fixed 36-byte array. GetBytes writes the layout both ArryToData overloads read: start byte,
 * flag byte, ushort code, then eight floats at offsets 4 to 32. Defaults come from the
 * constructor, Reset and Set(null), and Clone builds a default instance and copies through Set.
 * Equals and GetHashCode cover enable, code and the eight floats.
 */
using System;
using System.Text;

namespace WindowsFormsDSP
{
    public class FilterDEQ : FilterIIR
    {
        public float threshold;
        public float ratio;
        public float atck;
        public float rels;

        /// <summary>
        /// 可调增益滤波器
        /// </summary>
        public FilterDEQ()
        {
            start = 1;
            enable = 0;
            code = (ushort)PEQcode.PK;
            f0 = 1000;
            slope = 1;
            q = 1.41f;
            gain = 0;
            threshold = 0;// db;
            ratio = 1;
            atck = 0.011f;//ms
            rels = 0.512f;//ms
        }
        /// <summary>
        /// Record size: 1 start + 1 flag + 2 code + 8 floats × 4 bytes = 36.
        /// </summary>
        public const int Length = 36;
        public bool ArryToData(byte[] data, int index)
        {
            bool returnValue = true;
            error = null;
            // Reads a record embedded at index in a larger buffer, and fails without touching any
            // field when fewer than 36 bytes remain. For example, data.Length 40 with index 5
            // needs 41.
            if (index + Length > data.Length)
            {
                error += string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, Length);
                return false;
            }
            // Stores the source offset in addr.
            this.addr = index;
            // A wrong start byte only marks the result false. Parsing continues, so the fields are
            // still overwritten and the bytes end up in the error dump.
            if (data[index] != start) { returnValue = false; }
            flag = data[index + 1];
            code = BitConverter.ToUInt16(data, index + 2);
            try { f0 = BitConverter.ToSingle(data, index + 4); } catch { returnValue = false; }
            try { slope = BitConverter.ToSingle(data, index + 8); } catch { returnValue = false; }
            try { q = BitConverter.ToSingle(data, index + 12); } catch { returnValue = false; }
            try { gain = BitConverter.ToSingle(data, index + 16); } catch { returnValue = false; }
            try { threshold = BitConverter.ToSingle(data, index + 20); } catch { returnValue = false; }
            try { ratio = BitConverter.ToSingle(data, index + 24); } catch { returnValue = false; }
            try { atck = BitConverter.ToSingle(data, index + 28); } catch { returnValue = false; }
            try { rels = BitConverter.ToSingle(data, index + 32); } catch { returnValue = false; }
            // On failure, error receives the 36 bytes in hex for diagnosis.
            if (!returnValue)
            {
                error += string.Format("Array[{0}] = ", index);
                for (int i = 0; i < Length; i++) { error += string.Format("{0:X2} ", data[index + i]); }
            }
            return returnValue;
        }
        public bool ArryToData(byte[] data)
        {
            bool returnValue = true;
            error = null;
            // This overload needs an array of exactly 36 bytes, the size GetBytes returns.
            if (Length != data.Length)
            {
                error += string.Format("Array.Length({0})!={1}", data.Length, Length);
                return false;
            }
            if (data[0] != start) { returnValue = false; }
            flag = data[1];
            code = BitConverter.ToUInt16(data, 2);
            try { f0 = BitConverter.ToSingle(data, 4); } catch { returnValue = false; }
            try { slope = BitConverter.ToSingle(data, 8); } catch { returnValue = false; }
            try { q = BitConverter.ToSingle(data, 12); } catch { returnValue = false; }
            try { gain = BitConverter.ToSingle(data, 16); } catch { returnValue = false; }
            try { threshold = BitConverter.ToSingle(data, 20); } catch { returnValue = false; }
            try { ratio = BitConverter.ToSingle(data, 24); } catch { returnValue = false; }
            try { atck = BitConverter.ToSingle(data, 28); } catch { returnValue = false; }
            try { rels = BitConverter.ToSingle(data, 32); } catch { returnValue = false; }
            if (!returnValue)
            {
                error += "Array = ";
                for (int i = 0; i < Length; i++) { error += string.Format("{0:X2} ", data[i]); }
            }
            return returnValue;
        }

        /// <summary>
        /// 获取滤波器值的数组
        /// </summary>
        /// <returns></returns>
        public override byte[] GetBytes()
        {
            // Uses BitConverter's platform byte order, the same order ArryToData reads with.
            byte[] bytes = new byte[Length];
            bytes[0] = start;
            bytes[1] = this.flag;
            Array.Copy(BitConverter.GetBytes(this.code), 0, bytes, 2, sizeof(ushort));
            Array.Copy(BitConverter.GetBytes(this.f0), 0, bytes, 4, sizeof(float));
            Array.Copy(BitConverter.GetBytes(this.slope), 0, bytes, 8, sizeof(float));
            Array.Copy(BitConverter.GetBytes(this.q), 0, bytes, 12, sizeof(float));
            Array.Copy(BitConverter.GetBytes(this.gain), 0, bytes, 16, sizeof(float));
            Array.Copy(BitConverter.GetBytes(this.threshold), 0, bytes, 20, sizeof(float));
            Array.Copy(BitConverter.GetBytes(this.ratio), 0, bytes, 24, sizeof(float));
            Array.Copy(BitConverter.GetBytes(this.atck), 0, bytes, 28, sizeof(float));
            Array.Copy(BitConverter.GetBytes(this.rels), 0, bytes, 32, sizeof(float));
            return bytes;
        }

        /// <summary>
        /// 获取滤波器按钮显示的文字
        /// </summary>
        public override string GetBtnText()
        {
            // Lines are the short name, f0 to one decimal and SlopeOrQ to three; f0 1234.56 shows
            // as 1234.6. Gain is appended only when IsUseGain of this class says so.
            string x = string.Format("{0}\n{1:0.#}\n{2:0.###}", GetSimple(), f0, SlopeOrQ);
            if (this.IsUseGain())
            {
                //保留小数点后两位
                x += string.Format("\n{0:0.##}", gain);
            }
            return x;
        }


        public override string ToString()
        {
            return string.Format(
                "start:{0} enable:{1} code:{2} f0:{3} slope:{4} q={5} gain:{6} atck:{7} rels:{8} thres:{9} ratio:{10}",
                start, enable, (PEQcode)code, f0, slope, q, gain, atck, rels, threshold, ratio);
        }

        /// <summary>
        /// Copies enable through its property, so only bit 0 of flag changes; bypass and start are
        /// kept. With null it loads defaults, but threshold becomes 22 here while the constructor
        /// and Reset use 0. Always returns null.
        /// </summary>
        public string Set(FilterDEQ fs)
        {
            if (fs == null)
            {
                this.enable = 0;
                this.code = (ushort)PEQcode.PK;
                this.f0 = 1000;
                this.slope = 1;
                this.q = 1.41f;
                this.gain = 0;
                threshold = 22;
                ratio = 1;
                atck = 0.011f;
                rels = 0.512f;
            }
            else
            {
                this.enable = fs.enable;
                this.code = fs.code;
                this.f0 = fs.f0;
                this.slope = fs.slope;
                this.q = fs.q;
                this.gain = fs.gain;
                threshold = fs.threshold;
                ratio = fs.ratio;
                atck = fs.atck;
                rels = fs.rels;
            }
            return null;
        }

        public object Clone()
        {
            // Starts from constructor defaults, then Set copies every value field except start and
            // the bypass bit.
            FilterDEQ clone = new FilterDEQ();
            clone.Set(this);
            return clone;
        }


        public bool IsUseGain()
        {
            // Treats code RE as using gain, in addition to whatever FilterIIR.IsUseGain accepts.
            return (PEQcode)code == PEQcode.RE || base.IsUseGain();
        }

        public override void GetParaLimit(FilterLimit ftLimit)
        {
            // Frequency and gain limits are the same for every code. The slope/Q limits depend on
            // code: LP, HP, RE and PK get (10, 0.01, 0.01), BL and BP get (5, 0.01, 0.01), BT and
            // TR get (1.25, 0.5, 0.01). Any other code leaves them unchanged.
            ftLimit.Setfa(20000, 20, 0);
            ftLimit.Setgain(15, -15, 0.1f);
            if (this.code == (ushort)PEQcode.LP || this.code == (ushort)PEQcode.HP || this.code == (ushort)PEQcode.RE || this.code == (ushort)PEQcode.PK)
            {
                ftLimit.Setsa(10, 0.01f, 0.01f);
            }
            if (this.code == (ushort)PEQcode.BL || this.code == (ushort)PEQcode.BP)
            {
                ftLimit.Setsa(5, 0.01f, 0.01f);
            }
            if (this.code == (ushort)PEQcode.BT || this.code == (ushort)PEQcode.TR)
            {
                ftLimit.Setsa(1.25f, 0.5f, 0.01f);
            }
        }
        public override bool Equals(object obj)
        {
            // start and the bypass bit are not compared. Floats use ==, so a NaN field makes two
            // otherwise equal filters unequal.
            FilterDEQ p = obj as FilterDEQ;
            if (p == null) return false;
            bool x = true;
            x &= this.q == p.q;
            x &= this.f0 == p.f0;
            x &= this.code == p.code;
            x &= this.gain == p.gain;
            x &= this.slope == p.slope;
            x &= this.enable == p.enable;
            x &= this.threshold == p.threshold;
            x &= this.ratio == p.ratio;
            x &= this.atck == p.atck;
            x &= this.rels == p.rels;
            return x;
        }

        public override int GetHashCode()
        {
            // Hashes the same fields that Equals compares, so equal filters get the same hash code.
            unchecked
            {
                int h = code.GetHashCode();
                h = h * 31 + enable.GetHashCode();
                h = h * 31 + q.GetHashCode();
                h = h * 31 + f0.GetHashCode();
                h = h * 31 + gain.GetHashCode();
                h = h * 31 + slope.GetHashCode();
                h = h * 31 + threshold.GetHashCode();
                h = h * 31 + ratio.GetHashCode();
                h = h * 31 + atck.GetHashCode();
                h = h * 31 + rels.GetHashCode();
                return h;
            }
        }

        public override void Reset()
        {
            // The base resets the shared IIR fields, then the extra fields return to the
            // constructor values.
            base.Reset();
            threshold = 0;// db;
            ratio = 1;
            atck = 0.011f;//ms
            rels = 0.512f;//ms
        }
    }
}
