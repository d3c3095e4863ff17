/*
 * Holds a six-byte record of a start marker byte, an enable byte and a four-byte float rstc in
 * machine byte order, and converts it to and from byte arrays. ArryToData parses a record and, on
 * failure, fills Error with a message or a hex dump of the record; GetBytes writes the same layout
 * back. Set, Equals and GetHashCode work on enable and rstc only.
 */
using System;
namespace WindowsFormsDSP
{
    public class Damp
    {
        /// <summary>
        /// Marker every parsed record must begin with; GetBytes writes it back at offset 0.
        /// </summary>
        public byte start = 1;
        public const int Length = 6;
        public byte enable;
        public float rstc;
        private int addr;
        private string error;

        public int Addr { get { return addr; } }
        public string Error { get { return error; } }


        public Damp()
        {
            rstc = 0;
        }

        public bool ArryToData(byte[] data, int index)
        {
            bool rs = true;
            error = null;
            // A too-short array returns before addr or any field changes, e.g. index 10 on a
            // 14-byte array needs 16 bytes.
            if (index + Length > data.Length)
            {
                error += string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, Length);
                return false;
            }
            addr = index;

            // A wrong marker does not stop parsing: enable and rstc are still updated, but the
            // call returns false.
            if (data[index] != start)
            {
                rs = false;
            }
            enable = data[index + 1];
            try
            {
                rstc = BitConverter.ToSingle(data, index + 2);
            }
            catch
            {
                rs = false;
            }
            if (!rs)
            {
                error += "Array = ";
                for (int i = 0; i < Length; i++)
                {
                    error += string.Format("{0:X2} ", data[index + i]);
                }
            }
            return rs;
        }

        /// <summary>
        /// Same parse from offset 0, but addr is left unchanged and the length message reads as a
        /// mismatch.
        /// </summary>
        public bool ArryToData(byte[] data)
        {
            bool rs = true;
            error = null;
            if (Length > data.Length)
            {
                error += string.Format("Array.Length({0})!={1}", data.Length, Length);
                return false;
            }
            if (data[0] != start)
            {
                rs = false;
            }
            enable = data[1];
            try
            {
                rstc = BitConverter.ToSingle(data, 2);
            }
            catch
            {
                rs = false;
            }
            if (!rs)
            {
                error += "Array = ";
                for (int i = 0; i < Length; i++)
                {
                    error += string.Format("{0:X2} ", data[i]);
                }
            }
            return rs;
        }

        public byte[] GetBytes()
        {
            byte[] rtn = new byte[Length];
            rtn[0] = start;
            rtn[1] = enable;
            Array.Copy(BitConverter.GetBytes(rstc), 0, rtn, 2, 4);
            return rtn;
        }

        public override string ToString()
        {
            return string.Format("start:{0} enable:{1} resitance:{2}", start, enable, rstc);
        }

        /// <summary>
        /// A null source resets enable and rstc to zero; start is never copied, and the returned
        /// error is always null.
        /// </summary>
        public string Set(Damp ps) {
            string error = null;
            if (ps == null) {
                enable = 0;
                rstc = 0;
                return error;
            }
            this.enable = ps.enable;
            this.rstc = ps.rstc;
            return error;
        }

        public object Clone() {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// start and addr are ignored, so two records differing only in offset compare equal.
        /// </summary>
        public override bool Equals(object obj) {
            var ps2 = obj as Damp;
            return !ReferenceEquals(ps2, null) && this.enable == ps2.enable && this.rstc == ps2.rstc;
        }

        public override int GetHashCode() {
            // Equal enable and rstc give equal hashes, matching Equals; enable fills the top byte
            // before the XOR.
            return (enable << 24) ^ rstc.GetHashCode();
        }
    }
}
