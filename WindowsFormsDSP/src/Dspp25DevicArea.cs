/*
 * Holds the device channel block of a DSP parameter set as a 52-byte buffer and decodes or encodes
 * it channel by channel. Count sizes chanPara; ArryToData reads each 12-byte channel out of arry
 * and collects any error text, and UpDataToArry packs the channels back into a fresh buffer. The
 * two directions only meet through arry, so edits to chanPara reach arry only after UpDataToArry
 * is called.
 */
using System;
using System.Text;

namespace WindowsFormsDSP
{
    public class Dspp25DevicArea
    {
        /// <summary>
        /// 设备增益
        /// </summary>
        public class DeviceChan
        {
            /// <summary>
            /// 固定0x01前
            /// </summary>
            public byte start;

            public byte route;

            /// <summary>
            /// flags参数
            /// </summary>
            public enum Flags : ushort
            {
                Mute = 0x0001,
                Ploarity = 0x0002,
            }

            public ushort flags;

            public float gain;

            public float delay;

            public const int Length = 12;

            /// <summary>
            /// Bit 0 of flags; the setter keeps the other bits, so flags 0x0003 with mute = 0
            /// becomes 0x0002.
            /// </summary>
            public byte mute
            {
                get { return (byte)(flags & 1); }
                set { flags = (ushort)((flags & (~1)) | (value & 1)); }
            }

            /// <summary>
            /// Bit 1 of flags; only the low bit of value is used, so ploarity = 3 still just sets
            /// 0x0002.
            /// </summary>
            public byte ploarity
            {
                get { return (byte)((flags & 2) >> 1); }
                set { flags = (ushort)((flags & (~2)) | ((value & 1) << 1)); }
            }

            /// <summary>
            /// 数组转换成数值
            /// </summary>
            public string ArryToData(byte[] data, int offset)
            {
                // Stays null when every check passes, which is why callers test it with
                // IsNullOrEmpty; a wrong start byte is reported but still stored.
                string state = null;
                if (data[offset] != 0X01)
                    state += " star != 0x01";
                start = data[offset];
                route = data[offset + 1];
                flags = BitConverter.ToUInt16(data, offset + 2);
                // A failed float conversion sets the field to zero and appends a note instead of
                // throwing; flags is read without this guard.
                try
                {
                    gain = BitConverter.ToSingle(data, offset + 4);
                }
                catch
                {
                    gain = 0;
                    state += " gain conver fail";
                }
                try
                {
                    delay = BitConverter.ToSingle(data, offset + 8);
                }
                catch
                {
                    delay = 0;
                    state += " delay conver fail";
                }
                return state;
            }

            /// <summary>
            /// 数值转换成数组
            /// </summary>
            public byte[] GetBytes()
            {
                // Layout mirrors ArryToData: start at 0, route at 1, flags at 2, gain at 4 and
                // delay at 8, in BitConverter's host byte order.
                var data = new byte[Length];
                data[0] = start;
                data[1] = route;
                Array.Copy(BitConverter.GetBytes(flags), 0, data, 2, 2);
                Array.Copy(BitConverter.GetBytes(gain), 0, data, 4, 4);
                Array.Copy(BitConverter.GetBytes(delay), 0, data, 8, 4);
                return data;
            }

            public override string ToString()
            {
                return string.Format(string.Format("start:{0} gain:{1} delay:{2} route{3} flag:{4:X4}", start, gain, delay, route, flags));
            }
        }

        public const int Size = 52;

        public ushort dacrc;

        public ushort preset;

        public DeviceChan[] chanPara;

        public int Count
        {
            get
            {
                if (chanPara != null)
                    return chanPara.Length;
                return 0;
            }
            set
            {
                // Setting the same count keeps the existing channels; any other count throws them
                // away and creates new zeroed channels.
                if (Count == value)
                    return;
                if (value == 0)
                {
                    chanPara = null;
                    return;
                }
                chanPara = new DeviceChan[value];
                for (int i = 0; i < value; i++)
                    chanPara[i] = new DeviceChan();
            }
        }

        public byte[] arry = new byte[Size];

        public string ArryToData()
        {
            if (arry == null)
                return "DeviceGain.arry is null";
            if (arry.Length != Size)
                return string.Format("DeviceGain.arry.Length:{0} != Length:{1}", arry.Length, Size);
            var count = Count;
            var offset = 0;
            string state = null;
            // Channel i starts at byte 12 * i, so channel 3 reads bytes 36 to 47.
            for (int i = 0; i < count; i++)
            {
                var str = chanPara[i].ArryToData(arry, offset);
                if (!string.IsNullOrEmpty(str))
                    state += (string.Format("DeviceGain.chanpara[{0}].gain {1}", i, str));
                offset += 12;
            }
            return state;
        }

        public void UpDataToArry()
        {
            // Builds a new zeroed buffer and swaps the reference, so with four channels bytes 48
            // to 51 end up zero, and code still holding the old arry keeps the old contents.
            var arry = new byte[Size];
            var count = Count;
            var offset = 0;
            for (int i = 0; i < count; i++)
            {
                Array.Copy(chanPara[i].GetBytes(), 0, arry, offset, 12);
                offset += 12;
            }
            this.arry = arry;
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            for (int i = 0; i < Count; i++)
                builder.Append(string.Format("gain[{0}] {1}\n", i, chanPara[i]));
            return builder.ToString();
        }
    }
}
