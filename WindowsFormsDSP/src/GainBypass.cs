/*
 * Holds gain block settings with a bypass flag in a 12-byte layout: Gain's 11 bytes plus bypass at
 * byte 11. ArryToData decodes received bytes and builds a hex dump in Error when a check fails,
 * and GetBytes encodes the same layout. Set and Equals work across GainBass types and treat a
 * source without a GainBypass bypass flag as 0. Bypass2, latency and modebtl read as 0 and ignore
 * writes.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Xml.Serialization;

namespace WindowsFormsDSP
{
    public class GainBypass : GainBass
    {
        public byte _mute;
        public byte _phase;
        /// <summary>
        /// Stored only when the received byte is 0 or 1; GetBytes writes it to byte 11.
        /// </summary>
        public byte _bypass;
        public GainBypass()
        {
            length = 12;
        }
        public override byte mute { get { return _mute; } set { _mute = value; } }
        public override byte phase { get { return _phase; } set { _phase = value; } }
        public override byte bypass { get { return _bypass; } set { _bypass = value; } }
        // 6769以下
        public override byte bypass2 { get { return 0; } set { } }
        public override byte latency { get { return 0; } set { } }
        public override byte modebtl { get { return 0; } set { } }
        /// <summary>
        /// Checks the start byte against the current start and each flag byte for 0 or 1, writing
        /// fields as it goes and noting index in Addr. Error stays null only when every check
        /// passes; otherwise it holds a hex dump of the 12 bytes from index.
        /// </summary>
        public override bool ArryToData(byte[] data, int index)
        {
            bool res = true;
            error = null;
            // Example: a 20-byte array with index 10 needs 22 bytes, so decoding stops here before
            // any field changes.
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
            if (data[index + 11] <= 1)
            {
                bypass = data[index + 11];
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
            return true; // 2025/03/15 servermode より 呼び出された場合、これでは受信
        }
        /// <summary>
        /// The whole array must be exactly the 12-byte block. The result is false when any check
        /// fails, and Addr is not updated.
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
            }
            catch { res = false; }
            try
            {
                delay = BitConverter.ToSingle(data, 5);
            }
            catch { res = false; }
            if (data[9] <= 1)
            {
                mute = data[9];
            }
            else { res = false; }
            if (data[10] <= 1)
            {
                phase = data[10];
            }
            else { res = false; }
            if (data[11] <= 1)
            {
                bypass = data[11];
            }
            else { res = false; }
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
            value[11] = _bypass;
            return value;
        }
        public override string ToString()
        {
            return string.Format("start:{0} gain:{1} delay:{2} mute:{3} phase:{4} bypass:{5}", start, gain, delay, mute, phase, bypass);
        }
        public override object Clone()
        {
            return (object)MemberwiseClone(); // 浅いコピー
        }
        public override void Reset() // 初期化
        {
            gain = 0.0F;
            delay = 0.0F;
            mute = 0;
            phase = 0;
            bypass = 0;
        }
        /// <summary>
        /// A null source clears all five values. A GainBypass source passes its bypass, while a
        /// Gain or GainMultFlag source gives 0, because neither casts to GainBypass.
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
                bypass = (byte)(((gs as GainBypass) != null) ? (gs as GainBypass).bypass : 0);
            }
            return null;
        }
        public override bool Equals(object obj) // windows clipbord setdataに必要
                                                        // 多フラグは基クラスを継承するが、多フラグbypass有りは基クラス破棄後の動作になるのでオーバーライド
        {
            // Any GainBass with equal gain, delay, mute and phase gets past these checks; the
            // bypass test then depends on the other object's type.
            GainBass o = obj as GainBass;
            if (o == null) return false;
            if (gain != o.gain) return false;
            if (mute != o.mute) return false;
            if (delay != o.delay) return false;
            if (phase != o.phase) return false;
            GainBypass g = obj as GainBypass;
            if(g != null)
                return bypass == g.bypass;
            // A Gain or a GainMultFlag lands here, so it matches only while this bypass is 0, and
            // a GainMultFlag's own bypass bit is not compared.
            return bypass == 0;
        }
    }
}
