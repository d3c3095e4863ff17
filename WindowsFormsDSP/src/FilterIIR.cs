/*
 * Holds one parametric IIR filter band and converts it to and from a fixed 20-byte record. The
 * byte layout is start byte, flag byte, a 2-byte code, then the floats f0, slope, q and gain.
 * ArryToData fills the fields from a received buffer, and GetBytes writes the same layout back.
 * code selects which of slope or q is shown and edited, whether gain applies, and which ranges
 * GetParaLimit writes into a FilterLimit. Set, Clone, Reset, Equals and GetHashCode copy, restore
 * or compare the editable fields.
 */
using System;
using System.Text;

namespace WindowsFormsDSP
{
    public class FilterIIR : FilterBase
    {
        /// <summary>
        /// Filter type as a PEQcode value; it also indexes the FilterName tables, so GetName and
        /// GetSimple throw IndexOutOfRangeException when it is 18 or more.
        /// </summary>
        public ushort code;
        public float f0;
        /// <summary>
        /// slope is used by the two shelving codes and q by every other code; SlopeOrQ picks
        /// between them, but GetBytes writes both.
        /// </summary>
        public float slope;
        public float q;
        public float gain;
        protected int addr;
        /// <summary>
        /// Record size in bytes: 1 start + 1 flag + 2 code + 4 floats × 4 = 20.
        /// </summary>
        public const int Length = 20;
        /// <summary>
        /// Offset of the last record read by ArryToData(data, index); it keeps its old value when
        /// the length check fails, and the one-argument overload never changes it.
        /// </summary>
        public int Addr
        {
            get
            {
                return addr;
            }
        }
        /// <summary>
        /// Copied by Set and cleared by Set(null), but it is not serialized, compared by Equals or
        /// touched by Reset.
        /// </summary>
        public bool occupy;
        protected string error;
        public string Error
        {
            get
            {
                return error;
            }
        }
        public HLPab ABdsp_ = new HLPab();
        public HLPab ABshow = new HLPab();

        /// <summary>
        /// start = 1 is the marker byte that ArryToData expects at the head of every record.
        /// </summary>
        public FilterIIR()
        {
            start = 1;
            enable = 0;
            code = 0;
            f0 = 1000;
            slope = 1.00f;
            q = 1.41f;
            gain = 0;
        }

        public string GetName()
        {
            return FilterName.GetName(code);
        }

        public string GetSimple()
        {
            return FilterName.Simple[code];
        }

        /// <summary>
        /// Reads or writes slope for LowShelving and HighShelving, and q for every other code, so
        /// one UI control can edit whichever parameter the current type uses.
        /// </summary>
        public float SlopeOrQ
        {
            get
            {
                if ((PEQcode)code == PEQcode.LowShelving || (PEQcode)code == PEQcode.HighShelving)
                    return slope;
                else
                    return q;
            }
            set
            {
                if ((PEQcode)code == PEQcode.LowShelving || (PEQcode)code == PEQcode.HighShelving)
                    slope = value;
                else
                    q = value;
            }
        }

        public bool IsUseSlop()
        {
            if ((PEQcode)code == PEQcode.LowShelving || (PEQcode)code == PEQcode.HighShelving)
                return true;
            return false;
        }
        /// <summary>
        /// Only BandPass, HighShelving, LowShelving and Peaking report a gain; GetBtnText hides
        /// gain for the rest.
        /// </summary>
        public bool IsUseGain()
        {
            PEQcode c = (PEQcode)code;

            if (c == PEQcode.BandPass || c == PEQcode.HighShelving || c == PEQcode.LowShelving || c == PEQcode.Peaking)
                return true;

            return false;
        }

        /// <summary>
        /// Frequency range is 20–20000 Hz and gain range is -15 to 15 dB in 0.1 steps for all
        /// codes. The sa range depends on type: 0.01–10 for Peaking, AllPass, BandPass and
        /// BandStop, 0.01–5 for LowPass and HighPass, and 0.5–1.25 for the shelving codes. Any
        /// other code leaves ftLimit.sa as it was.
        /// </summary>
        public override void GetParaLimit(FilterLimit ftLimit)
        {
            ftLimit.Setfa(20000, 20, 0);
            ftLimit.Setgain(15, -15, 0.1f);
            if (this.code == (ushort)PEQcode.Peaking || code == (ushort)PEQcode.AllPass || code == (ushort)PEQcode.BandPass || code == (ushort)PEQcode.BandStop)
                ftLimit.Setsa(10, 0.01f, 0.01f);
            else if (code == (ushort)PEQcode.LowPass || code == (ushort)PEQcode.HighPass)
                ftLimit.Setsa(5, 0.01f, 0.01f);
            else if (code == (ushort)PEQcode.HighShelving || code == (ushort)PEQcode.LowShelving)
                ftLimit.Setsa(1.25f, 0.5f, 0.01f);
        }
        /// <summary>
        /// Same frequency range as GetParaLimit, but with a finer 0.01 gain step and a
        /// type-independent sa range of 0.001–100.
        /// </summary>
        public void GetParaLimit_Not(FilterLimit ftLimit)
        {
            ftLimit.Setfa(20000, 20, 0);
            ftLimit.Setgain(15, -15, 0.01f);
            ftLimit.Setsa(100, 0.001f, 0.001f);
        }

        /// <summary>
        /// Parses one record starting at index. It returns false at once if the buffer is too
        /// short. Otherwise it parses every field even after a fault, so that Error can list the
        /// raw bytes. Error is set to null first and then built with +=, which treats null as empty
        /// text.
        /// </summary>
        public bool ArryToData(byte[] data, int index)
        {
            bool b = true;
            this.error = null;

            // Example: index 40 with a 50-byte buffer needs bytes 40..59, and 60 > 50, so it fails
            // before any field is touched.
            if (index + Length > data.Length)
            {
                this.error += string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, FilterIIR.Length);
                return false;
            }

            this.addr = index;

            // A wrong marker byte only marks the result false; the fields are still overwritten
            // from the buffer.
            if (data[index] != (byte)this.start)
                b = false;

            // BitConverter uses the machine's byte order, which is the same order GetBytes writes
            // in.
            this.flag = data[index + 1];
            this.code = BitConverter.ToUInt16(data, index + 2);
            try
            {
                this.f0 = BitConverter.ToSingle(data, index + 4);
            }
            catch { b = false; }

            try
            {
                this.slope = BitConverter.ToSingle(data, index + 8);
            }
            catch { b = false; }

            try
            {
                this.q = BitConverter.ToSingle(data, index + 12);
            }
            catch { b = false; }

            try
            {
                this.gain = BitConverter.ToSingle(data, index + 16);
            }
            catch { b = false; }

            // On failure Error ends with the 20 bytes as two-digit hex, for example "Array[0] = 01
            // 00 00 00 ...".
            if (b == false)
            {
                this.error += string.Format("Array[{0}] = ", index);
                for (int i = 0; i < FilterIIR.Length; i++)
                {
                    this.error += string.Format("{0:X2} ", data[index + i]);
                }
            }
            return b;
        }

        /// <summary>
        /// Like the indexed overload, but the buffer must be exactly 20 bytes, and Addr is left
        /// unchanged.
        /// </summary>
        public bool ArryToData(byte[] data)
        {
            bool b = true;
            this.error = null;

            if (FilterIIR.Length != data.Length)
            {
                this.error += string.Format("Array.Length({0})!={1}", data.Length, FilterIIR.Length);
                return false;
            }

            if (data[0] != (byte)this.start)
                b = false;

            this.flag = data[1];
            this.code = BitConverter.ToUInt16(data, 2);
            try
            {
                this.f0 = BitConverter.ToSingle(data, 4);
            }
            catch { b = false; }

            try
            {
                this.slope = BitConverter.ToSingle(data, 8);
            }
            catch { b = false; }

            try
            {
                this.q = BitConverter.ToSingle(data, 12);
            }
            catch { b = false; }

            try
            {
                this.gain = BitConverter.ToSingle(data, 16);
            }
            catch { b = false; }

            if (b == false)
            {
                this.error += "Array = ";
                for (int i = 0; i < FilterIIR.Length; i++)
                {
                    this.error += string.Format("{0:X2} ", data[i]);
                }
            }

            return b;
        }

        /// <summary>
        /// Writes the layout ArryToData reads. enable and occupy are not part of the record.
        /// </summary>
        public override byte[] GetBytes()
        {
            byte[] buf = new byte[Length];
            buf[0] = (byte)this.start;
            buf[1] = flag;
            Array.Copy(BitConverter.GetBytes(this.code), 0, buf, 2, 2);
            Array.Copy(BitConverter.GetBytes(this.f0), 0, buf, 4, 4);
            Array.Copy(BitConverter.GetBytes(this.slope), 0, buf, 8, 4);
            Array.Copy(BitConverter.GetBytes(this.q), 0, buf, 12, 4);
            Array.Copy(BitConverter.GetBytes(this.gain), 0, buf, 16, 4);
            return buf;
        }

        /// <summary>
        /// Example: Peaking with f0 1000, q 1.41 and gain 3 gives "PEQ\n1000\n1.41\n3", one value
        /// per line for a button caption.
        /// </summary>
        public override string GetBtnText()
        {
            string s = string.Format("{0}\n{1:0.#}\n{2:0.###}", GetSimple(), this.f0, this.SlopeOrQ);
            if (IsUseGain())
            {
                s += string.Format("\n{0:0.##}", this.gain);
            }
            return s;
        }

        public override string ToString()
        {
            return string.Format("start:{0} enable:{1} code:{2} f0:{3} slope:{4} q={5} gain:{6}", this.start, this.enable, (PEQcode)code, this.f0, this.slope, this.q, this.gain);
        }

        /// <summary>
        /// Copies the editable fields and occupy, but not start or flag. A null argument restores
        /// the constructor defaults and also clears occupy. It always returns null.
        /// </summary>
        public string Set(FilterIIR fs)
        {
            if (fs == null)
            {
                this.enable = 0;
                this.code = 0;
                this.f0 = 1000;
                this.slope = 1.00f;
                this.q = 1.41f;
                this.gain = 0;
                this.occupy = false;
            }
            else
            {
                this.enable = fs.enable;
                this.code = fs.code;
                this.f0 = fs.f0;
                this.slope = fs.slope;
                this.q = fs.q;
                this.gain = fs.gain;
                this.occupy = fs.occupy;
            }
            return null;
        }

        /// <summary>
        /// The copy keeps start = 1 from the constructor, and its flag stays at its default because
        /// Set does not copy flag.
        /// </summary>
        public object Clone()
        {
            FilterIIR f = new FilterIIR();
            f.Set(this);
            return f;
        }

        /// <summary>
        /// Restores the constructor defaults except start; unlike Set(null), it leaves occupy
        /// alone.
        /// </summary>
        public override void Reset()
        {
            this.enable = 0;
            this.code = 0;
            this.f0 = 1000;
            this.slope = 1.00f;
            this.q = 1.41f;
            this.gain = 0;
        }

        /// <summary>
        /// Compares only the filter parameters and enable; start, flag, occupy and Addr do not
        /// affect equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            FilterIIR f = obj as FilterIIR;
            if (f == null)
                return false;

            return this.q == f.q && this.f0 == f.f0 && this.code == f.code && this.gain == f.gain && this.slope == f.slope && this.enable == f.enable;
        }
        /// <summary>
        /// Hashes the same fields Equals compares, so equal filters give the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            // unchecked lets the repeated *31 wrap on overflow instead of throwing in a checked
            // build.
            unchecked
            {
                int h = this.code.GetHashCode() * 31 + this.enable.GetHashCode();
                h = h * 31 + this.f0.GetHashCode();
                h = h * 31 + this.slope.GetHashCode();
                h = h * 31 + this.q.GetHashCode();
                h = h * 31 + this.gain.GetHashCode();
                return h;
            }
        }
    }
};
