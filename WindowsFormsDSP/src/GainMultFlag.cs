/*
 * Holds gain block settings whose mute, phase, bypass, bypass2, latency and BTL-mode flags are
 * bits of one flag word rather than separate bytes. The 12-byte layout has the start byte at 0,
 * byte 1 left at 0, the flag word at 2-3, gain at 4-7 and delay at 8-11. Each flag property masks
 * its own bit in and out of _flag, so ArryToData, GetBytes and all the properties share that one
 * field.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Xml.Serialization;

namespace WindowsFormsDSP
{
    public class GainMultFlag : GainBass
    {
        /// <summary>
        /// Decoding stores all 16 bits, but every property setter casts the result to byte, so any
        /// write through a property clears the high byte.
        /// </summary>
        public ushort _flag; // 使われるのは下位byte

        [Flags]
        public enum Flag : UInt16
        {
            /// <summary>
            /// This is bit 0, and bits 1 to 5 follow in the order the properties below read them.
            /// </summary>
            Mute = 0b0000_0000_0000_0001,
            Phase = 0b0000_0000_0000_0010,
            Bypass = 0b0000_0000_0000_0100,
            Bypass2 = 0b0000_0000_0000_1000,
            Latency = 0b0000_0000_0001_0000,
            ModeBTL = 0b0000_0000_0010_0000
        }

        public GainMultFlag()
        {
            length = 12;
        }
        public override byte mute
        {
            get
            {
                // Returns 0 or 1, since Mute is bit 0.
                return (byte)(_flag & (byte)Flag.Mute);
            }
            set
            {
                // Clears the bit, then sets it for any nonzero value. With _flag at 0x05, mute = 0
                // gives 0x04 and mute = 7 gives 0x05.
                _flag = (byte)(_flag & ~(byte)Flag.Mute);
                _flag |= (byte)((value == 0) ? 0 : Flag.Mute);
            }
        }
        public override byte phase
        {
            get
            {
                // Shifts the bit down so the result is 0 or 1; for example, 0x06 gives 1.
                return (byte)((_flag >> 1) & 1);
            }
            set
            {
                _flag = (byte)(_flag & ~(byte)Flag.Phase);
                _flag = (byte)(_flag | ((value == 0) ? 0 : (int)Flag.Phase));
            }
        }
        public override byte bypass
        {
            get
            {
                return (byte)((_flag >> 2) & 1);
            }
            set
            {
                _flag = (byte)(_flag & ~(byte)Flag.Bypass);
                _flag = (byte)(_flag | ((value == 0) ? 0 : (int)Flag.Bypass));
            }
        }
        public override byte bypass2
        {
            get
            {
                return (byte)((_flag >> 3) & 1);
            }
            set
            {
                _flag = (byte)(_flag & ~(byte)Flag.Bypass2);
                _flag = (byte)(_flag | ((value == 0) ? 0 : (int)Flag.Bypass2));
            }
        }
        public override byte latency
        {
            get
            {
                return (byte)((_flag >> 4) & 1);
            }
            set
            {
                _flag = (byte)(_flag & ~(byte)Flag.Latency);
                _flag = (byte)(_flag | ((value == 0) ? 0 : (int)Flag.Latency));
            }
        }
        public override byte modebtl
        {
            get
            {
                return (byte)((_flag >> 5) & 1);
            }
            set
            {
                _flag = (byte)(_flag & ~(byte)Flag.ModeBTL);
                _flag = (byte)(_flag | ((value == 0) ? 0 : (int)Flag.ModeBTL));
            }
        }
        /// <summary>
        /// Flag bits are taken as read with no 0-or-1 check, and byte 1 is not read; only the start
        /// byte and the float reads can fail. Addr is set to index, and Error stays null only when
        /// those checks pass.
        /// </summary>
        public override bool ArryToData(byte[] data, int index)
        {
            error = null;
            bool res = true;
            if (index + Length > data.Length)
            {
                error = error + string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, Length);
                return false;
            }
            addr = index;
            if (start != data[index]) res = false;
            // The flag word comes before gain here, so gain and delay sit three bytes later than
            // in Gain.
            _flag = BitConverter.ToUInt16(data, index + 2);
            try
            {
                gain = BitConverter.ToSingle(data, index + 4);
            }
            catch { res = false; }
            try
            {
                delay = BitConverter.ToSingle(data, index + 8);
            }
            catch { res = false; }
            if (!res)
            {
                error = error + string.Format("Array[{0}] = ", index);
                for (int i = 0; i < Length; i++)
                {
                    error = error + string.Format("{0:X2} ", data[index + i]);
                }
            }
            return true; // 2025/03/15 servermode より 呼び出された場合、これでは受信
        }
        /// <summary>
        /// The array must be exactly 12 bytes, and Addr is left unchanged.
        /// </summary>
        public override bool ArryToData(byte[] data)
        {
            error = null;
            bool res = true;
            if (Length != data.Length)
            {
                error = error + string.Format("Array.Length({0})!={1}", data.Length, Length);
                return false;
            }
            if (start != data[0]) res = false;

            _flag = BitConverter.ToUInt16(data, 2);
            try
            {
                gain = BitConverter.ToSingle(data, 4);
            }
            catch { res = false; }
            try
            {
                delay = BitConverter.ToSingle(data, 8);
            }
            catch { res = false; }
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
            // A new array starts zeroed, which is what fills byte 1.
            byte[] value = new byte[Length];

            value[0] = start;
            Array.Copy(BitConverter.GetBytes(_flag), 0, value, 2, 2);
            Array.Copy(BitConverter.GetBytes(gain), 0, value, 4, 4);
            Array.Copy(BitConverter.GetBytes(delay), 0, value, 8, 4);
            return value;
        }
        public override string ToString()
        {
            // The flag prints as four hex digits; with mute and bypass set it shows 0005.
            return string.Format($"start:{start} gain:{gain} delay:{delay} flag:{_flag:X4}");
        }
        public override object Clone()
        {
            return (object)MemberwiseClone(); // 浅いコピー
        }
        /// <summary>
        /// The bypass2, latency and modebtl bits keep their values.
        /// </summary>
        public override void Reset() // 初期化
        {
            gain = 0.0F;
            delay = 0.0F;
            mute = 0;
            phase = 0;
            bypass = 0;
        }
        /// <summary>
        /// Bypass is copied from the source; a Gain has none, so it becomes 0. Bypass2, latency
        /// and modebtl are left as they are.
        /// </summary>
        public override string Set(GainBass gs)
        {
            if (gs == null)
            {
                gain = 0.0F;
                delay = 0.0F;
                mute = 0;
                phase = 0;
                bypass = 0;
            }
            else
            {
                gain = gs.gain;
                delay = gs.delay;
                mute = gs.mute;
                phase = gs.phase;
                // Read through the virtual property, so a GainBypass or GainMultFlag source
                // supplies its real flag.
                bypass = gs.bypass;
            }
            return null;
        }
        public override bool Equals(object obj) // windows clipbord setdataに必要
                                                // 多フラグは基クラスを継承するが、多フラグbypass有りは基クラス破棄後の動作になるのでオーバーライド
        {
            // Any GainBass with the same gain, delay, mute and phase is considered; bypass2,
            // latency and modebtl never take part in the comparison.
            GainBass o = obj as GainBass;
            if (o == null) return false;
            if (gain != o.gain) return false;
            if (mute != o.mute) return false;
            if (delay != o.delay) return false;
            if (phase != o.phase) return false;
            GainMultFlag m = obj as GainMultFlag;
            if (m != null)
                return bypass == m.bypass;
            GainBypass g = obj as GainBypass;
            if (g != null)
                return bypass == g.bypass;
            // A Gain lands here, so it matches only while this bypass is 0.
            return bypass == 0;
        }
    }
}
