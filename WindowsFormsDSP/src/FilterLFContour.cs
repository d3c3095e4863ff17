/*
 * Holds the low-frequency contour setting: a corner frequency f0 and a gain. It converts these to
 * and from a 10-byte record: start byte, flag byte, then f0 and gain as 4-byte floats. ArryToData
 * parses a received buffer and reports problems through Error. GetBytes writes the same layout,
 * and GetParaLimit limits f0 to 35–180 Hz and gain to -15 to 10 dB.
 */
using System;
using System.Text;

namespace WindowsFormsDSP
{
    public class FilterLFContour : FilterBase
    {
        public float f0;
        public float gain;
        /// <summary>
        /// 1 start + 1 flag + 2 floats × 4 = 10 bytes.
        /// </summary>
        public const int Length = 10;

        public FilterLFContour()
        {
            start = 1;
            enable = 0;
            // 180 is the top of the f0 range that GetParaLimit allows; Reset returns to the same
            // value.
            f0 = 180;
            gain = 0;
        }

        public override void GetParaLimit(FilterLimit ftLimit)
        {
            // Frequency step 0 and gain step 0.1 dB; sa and sb are left untouched because this
            // filter has neither.
            ftLimit.Setfa(180, 35, 0);
            ftLimit.Setgain(10, -15, 0.1f);
        }
        private int addr;
        public int Addr
        {
            get
            {
                return addr;
            }
        }
        private string error;
        public string Error
        {
            get
            {
                return error;
            }
        }

        /// <summary>
        /// Reads f0 and gain starting at index and records index in Addr. A short buffer fails
        /// before anything changes; a wrong start byte still lets the floats be read and then
        /// appends a hex dump of all 10 bytes to Error. Example: index 5 in a 12-byte buffer fails
        /// because 5 + 10 &gt; 12.
        /// </summary>
        public bool ArryToData(byte[] data, int index)
        {
            bool b = true;
            this.error = null;

            if (index + Length > data.Length)
            {
                this.error += string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, FilterLFContour.Length);
                return false;
            }

            this.addr = index;
            if (data[index] != (byte)this.start)
                b = false;

            this.flag = data[index + 1];
            try
            {
                this.f0 = BitConverter.ToSingle(data, index + 2);
            }
            catch { b = false; }

            try
            {
                this.gain = BitConverter.ToSingle(data, index + 6);
            }
            catch { b = false; }

            if (b == false)
            {
                this.error += string.Format("Array[{0}] = ", index);
                for (int i = 0; i < FilterLFContour.Length; i++)
                {
                    this.error += string.Format("{0:X2} ", data[index + i]);
                }
            }
            return b;
        }

        /// <summary>
        /// The buffer must be exactly 10 bytes, and Addr is not updated.
        /// </summary>
        public bool ArryToData(byte[] data)
        {
            bool b = true;
            this.error = null;

            if (FilterLFContour.Length != data.Length)
            {
                this.error += string.Format("Array.Length({0})!={1}", data.Length, FilterLFContour.Length);
                return false;
            }

            if (data[0] != (byte)this.start)
                b = false;

            this.flag = data[1];
            try
            {
                this.f0 = BitConverter.ToSingle(data, 2);
            }
            catch { b = false; }

            try
            {
                this.gain = BitConverter.ToSingle(data, 6);
            }
            catch { b = false; }

            if (b == false)
            {
                this.error += "Array = ";
                for (int i = 0; i < FilterLFContour.Length; i++)
                {
                    this.error += string.Format("{0:X2} ", data[i]);
                }
            }

            return b;
        }

        /// <summary>
        /// enable is not written; only start, flag, f0 and gain make up the record.
        /// </summary>
        public override byte[] GetBytes()
        {
            byte[] buf = new byte[Length];
            buf[0] = (byte)this.start;
            buf[1] = flag;
            Array.Copy(BitConverter.GetBytes(this.f0), 0, buf, 2, 4);
            Array.Copy(BitConverter.GetBytes(this.gain), 0, buf, 6, 4);
            return buf;
        }

        public override string GetBtnText()
        {
            // The empty third line keeps gain on the same row as the fourth line of the other
            // filters' captions.
            return string.Format("LFC\n{0:0.##}\n\n{1:0.##}", this.f0, this.gain);
        }

        public override string ToString()
        {
            return string.Format("start:{0} enable:{1} f0:{2} gain:{3}", this.start, this.enable, this.f0, this.gain);
        }

        /// <summary>
        /// With null, only enable and gain are reset, and f0 keeps its value; Reset restores f0 to
        /// 180 as well. Returns null in every case.
        /// </summary>
        public string Set(FilterLFContour fs)
        {
            if (fs == null)
            {
                this.enable = 0;
                this.gain = 0;
            }
            else
            {
                this.enable = fs.enable;
                this.f0 = fs.f0;
                this.gain = fs.gain;
            }
            return null;
        }

        public object Clone()
        {
            FilterLFContour f = new FilterLFContour();
            f.Set(this);
            return f;
        }

        public override void Reset()
        {
            this.enable = 0;
            this.f0 = 180;
            this.gain = 0;
        }
    }
};
