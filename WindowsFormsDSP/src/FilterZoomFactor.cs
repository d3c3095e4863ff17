/*
 * Holds a single scaling ratio and converts it to and from a 6-byte record: start byte, flag byte,
 * then the ratio as a 4-byte float. ArryToData parses either a slice of a larger buffer or an
 * exact 6-byte buffer, and reports failures through Error with a hex dump. GetBytes writes the
 * same layout back. GetParaLimit exposes the ratio's range through the sa slot of FilterLimit,
 * since there is no separate slot for it.
 */
using System;
using System.Text;

namespace WindowsFormsDSP
{
    public class FilterZoomFactor : FilterBase
    {
        public float ratio;
        /// <summary>
        /// 1 start + 1 flag + one 4-byte float = 6 bytes.
        /// </summary>
        public const int Length = 6;

        public FilterZoomFactor()
        {
            start = 1;
            enable = 0;
            ratio = 1;
        }

        public override void GetParaLimit(FilterLimit ftLimit)
        {
            // Only sa is set, to 0.18–5.62 in 0.01 steps; every other FilterLimit slot keeps its
            // previous values.
            ftLimit.Setsa(5.62f, 0.18f, 0.01f);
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
        /// Reads the ratio at index + 2 and stores index in Addr. Example: index 10 in a 14-byte
        /// buffer fails because 10 + 6 &gt; 14, and Addr keeps its old value.
        /// </summary>
        public bool ArryToData(byte[] data, int index)
        {
            bool b = true;
            this.error = null;

            if (index + FilterZoomFactor.Length > data.Length)
            {
                this.error += string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, FilterZoomFactor.Length);
                return false;
            }

            this.addr = index;
            // A wrong start byte only marks the result false; the ratio is still read, and the
            // dump below records the raw bytes.
            if (data[index] != (byte)this.start)
                b = false;

            this.flag = data[index + 1];

            try
            {
                this.ratio = BitConverter.ToSingle(data, index + 2);
            }
            catch { b = false; }

            if (b == false)
            {
                this.error += string.Format("Array[{0}] = ", index);

                for (int i = 0; i < FilterZoomFactor.Length; i++)
                {
                    this.error += string.Format("{0:X2} ", data[index + i]);
                }
            }

            return b;
        }

        /// <summary>
        /// The buffer must be exactly 6 bytes; Addr is not changed by this overload.
        /// </summary>
        public bool ArryToData(byte[] data)
        {
            bool b = true;
            this.error = null;

            if (FilterZoomFactor.Length != data.Length)
            {
                this.error += string.Format("Array.Length({0})!={1}", data.Length, FilterZoomFactor.Length);
                return false;
            }

            if (data[0] != (byte)this.start)
                b = false;

            this.flag = data[1];

            try
            {
                this.ratio = BitConverter.ToSingle(data, 2);
            }
            catch { b = false; }

            if (b == false)
            {
                this.error += "Array = ";
                for (int i = 0; i < FilterZoomFactor.Length; i++)
                {
                    this.error += string.Format("{0:X2} ", data[i]);
                }
            }

            return b;
        }
        public override byte[] GetBytes()
        {
            byte[] buf = new byte[Length];
            buf[0] = (byte)this.start;
            buf[1] = flag;
            Array.Copy(BitConverter.GetBytes(this.ratio), 0, buf, 2, 4);
            return buf;
        }

        public override string GetBtnText()
        {
            // The blank second line places the value on the third line of the caption.
            return string.Format("Factor\n\n{0:0.##}\n", this.ratio);
        }

        public override string ToString()
        {
            return string.Format("start:{0} enable:{1} factor:{2}", this.start, this.enable, this.ratio);
        }

        /// <summary>
        /// With null, enable becomes 0 and ratio becomes 0, whereas Reset and the constructor use
        /// 1. Returns null in every case.
        /// </summary>
        public string Set(FilterZoomFactor fs)
        {
            if (fs == null)
            {
                this.enable = 0;
                this.ratio = 0;
            }
            else
            {
                this.enable = fs.enable;
                this.ratio = fs.ratio;
            }
            return null;
        }

        /// <summary>
        /// The copy has start = 1 from the constructor; flag is not copied.
        /// </summary>
        public object Clone()
        {
            FilterZoomFactor f = new FilterZoomFactor();
            f.Set(this);
            return f;
        }

        public override void Reset()
        {
            this.enable = 0;
            this.ratio = 1;
        }
    }
};
