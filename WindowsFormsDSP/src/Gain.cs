/*
 * Holds one gain block's settings: gain and delay as floats plus mute and phase bytes. It converts
 * them to and from an 11-byte layout with the start byte at 0, gain at 1-4, delay at 5-8, mute at
 * 9 and phase at 10. ArryToData fills the object from received bytes and leaves a hex dump in
 * Error when a check fails. GetBytes writes the same layout back, and Set copies values from any
 * other GainBass. Bypass, bypass2, latency and modebtl read as 0 and ignore writes here.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Xml.Serialization;

namespace WindowsFormsDSP
{
    public class Gain : GainBass
    {
        /// <summary>
        /// These are backing fields that GetBytes writes directly; ArryToData only stores 0 or 1 in
        /// them.
        /// </summary>
        public byte _mute;
        public byte _phase;

        public Gain()
        {
            // Length drives the bounds checks in ArryToData and the array size in GetBytes.
            length = 11;
        }

        // 多フラグは基クラスを継承するが、6769以下フラグ有りは基クラス破棄後の動作になるのでオーバーライド
        public override byte mute { get { return _mute; } set { _mute = value; } }
        public override byte phase { get { return _phase; } set { _phase = value; } }
        // 6769以下
        public override byte bypass { get { return 0; } set { } }
        public override byte bypass2 { get { return 0; } set { } }
        public override byte latency { get { return 0; } set { } }
        public override byte modebtl { get { return 0; } set { } }
        /// <summary>
        /// Reads the block at index in a larger buffer and remembers index in Addr. The start byte
        /// is compared with the current start, not read into it. Fields are written as each check
        /// passes, so after a failure the object may hold a mix of new and old values. A mute or
        /// phase byte above 1 leaves that field unchanged.
        /// </summary>
        public override bool ArryToData(byte[] data, int index)
        {
            bool res = true;
            error = null;
            if (index + Length > data.Length)
            {
                error = error + string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, Length);
                return false;
            }
            addr = index;
            if (start != data[index]) res = false;
            try
            {
                gain = BitConverter.ToSingle(data, index + 1);
            }
            catch { res = false; }
            try
            {
                delay = BitConverter.ToSingle(data, index + 5);
            }
            catch { res = false; }
            if (data[index + 9] <= 1)
            {
                mute = data[index + 9];
            }
            else { res = false; }
            if (data[index + 10] <= 1)
            {
                phase = data[index + 10];
            }
            else { res = false; }
            if (!res)
            {
                error = error + string.Format("Array[{0}] = ", index);
                for (int i = 0; i < Length; i++)
                {
                    error = error + string.Format("{0:X2} ", data[index + i]);
                }
            }
            return res;
        }
        /// <summary>
        /// Decodes the same way as the indexed form, but the array must be exactly 11 bytes, and
        /// Addr is left as it was.
        /// </summary>
        public override bool ArryToData(byte[] data)
        {
            bool res = true;
            error = null;
            if (Length != data.Length)
            {
                error = error + string.Format("Array.Length({0})!={1}", data.Length, Length);
                return false;
            }
            if (start != data[0]) res = false;
            try
            {
                gain = BitConverter.ToSingle(data, 1);
            } catch { res = false; }
            try
            {
                delay = BitConverter.ToSingle(data, 5);
            }
            catch { res = false; }
            if (data[9] <= 1)
            {
                mute = data[9];
            } else { res = false; }
            if (data[10] <= 1)
            {
                phase = data[10];
            } else { res = false; }
            if (!res)
            {
                error = error + "Array = ";
                for (int i = 0; i < Length; i++)
                {
                    error = error + string.Format("{0:X2} ", data[i]);
                }
            }
            return res;
        }
        public override byte[] GetBytes()
        {
            byte[] value = new byte[Length];

            value[0] = start;
            Array.Copy(BitConverter.GetBytes(gain), 0, value, 1, 4);
            Array.Copy(BitConverter.GetBytes(delay), 0, value, 5, 4);
            value[9] = _mute;
            value[10] = _phase;
            return value;
        }
        public override string ToString()
        {
            return string.Format("start:{0} gain:{1} delay:{2} mute:{3} phase:{4}", start, gain, delay, mute, phase);
        }
        public override object Clone()
        {
            return (object) MemberwiseClone(); // 浅いコピー
        }
        public override void Reset() // 初期化
        {
            gain = 0.0F;
            delay = 0.0F;
            mute = 0;
            phase = 0;
        }
        /// <summary>
        /// A null source resets the four values as Reset does. Any GainBass source supplies gain,
        /// delay, mute and phase through its properties. The method always returns null.
        /// </summary>
        public override string Set(GainBass ps)
        {
            if (ps == null)
            {
                gain = 0.0F;
                delay = 0.0F;
                mute = 0;
                phase = 0;
            }
            else
            {
                gain = ps.gain;
                delay = ps.delay;
                mute = ps.mute;
                phase = ps.phase;
            }
            return null;
        }
        public override bool Equals(object obj) // windows clipbord setdataに必要
        {
            // Only another Gain can match, so a GainBypass or GainMultFlag with the same values
            // compares unequal.
            Gain type = obj as Gain;
            return type != null && gain == type.gain
                && mute == type.mute && delay == type.delay
                && phase == type.phase;
        }
    }
}
