using System;

namespace MatrixUpdate
{
    /// <summary>
    /// One frame to a hub: CC 20 03, total length (2 bytes, high first), app ID (2), device ID (2),
    /// command (2), data, a check byte (XOR of every byte before it) and 55.
    /// </summary>
    public class LCommand
    {
        public int ID_Machine;
        public int Device_ID;
        private int totalLen;
        private int cmd;

        public LCommand(int totalLen, int cmd)
        {
            this.totalLen = totalLen;
            this.cmd = cmd;
        }

        /// <summary>
        /// Bytes free for data between the 11 header bytes and the check and end bytes.
        /// </summary>
        private int dataLen
        {
            get { return totalLen - FinalConst.MIN_LEN_PACK; }
        }

        public byte[] getPackage_withoutDataArray()
        {
            return build(new byte[0]);
        }

        public byte[] getPackage_withDataArray(byte[] data)
        {
            return build(data);
        }

        /// <summary>
        /// A firmware segment: its index as two base-100 digits (as the device asks for it),
        /// then the segment's bytes.
        /// </summary>
        public byte[] getPackage_withDataArray(byte[] segment, int index)
        {
            byte[] data = new byte[2 + segment.Length];
            data[0] = (byte)(index / 100);
            data[1] = (byte)(index % 100);
            Array.Copy(segment, 0, data, 2, segment.Length);
            return build(data);
        }

        /// <summary>
        /// A memory package as stored from an export, header included: its data part is sent
        /// again under this frame's IDs and command.
        /// </summary>
        public byte[] getPackage_withDataMemory(byte[] package)
        {
            int n = Math.Min(dataLen, package.Length - 11);
            byte[] data = new byte[Math.Max(n, 0)];
            Array.Copy(package, 11, data, 0, data.Length);
            return build(data);
        }

        private byte[] build(byte[] data)
        {
            byte[] frame = new byte[totalLen];
            frame[0] = FinalConst.UTRAL_H0;
            frame[1] = FinalConst.UTRAL_H1;
            frame[2] = FinalConst.UTRAL_H2;
            frame[3] = (byte)(totalLen >> 8);
            frame[4] = (byte)totalLen;
            frame[5] = (byte)(ID_Machine >> 8);
            frame[6] = (byte)ID_Machine;
            frame[7] = (byte)(Device_ID >> 8);
            frame[8] = (byte)Device_ID;
            frame[9] = (byte)(cmd >> 8);
            frame[10] = (byte)cmd;
            Array.Copy(data, 0, frame, 11, Math.Min(data.Length, dataLen));
            byte check = 0;
            for (int i = 0; i < totalLen - 2; i++)
                check ^= frame[i];
            frame[totalLen - 2] = check;
            frame[totalLen - 1] = FinalConst.UTRAL_End;
            return frame;
        }
    }
}
