using System;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Two-byte output routing mode, read and written as a little-endian ushort on this platform.
    /// </summary>
    public class DspOutMode
    {
        public const int Length = 2;

        public OutMode.Code Code = 0;

        public string Name => OutMode.Name[(int)Code];

        public void ArryToData(byte[] data, int index)
        {
            Code = (OutMode.Code)BitConverter.ToUInt16(data, index);
            // Unknown codes fall back to Schme_4xSE___ so Name and ToString can index
            // OutMode.Name; the one-argument overload below applies the same fallback.
            if (!Enum.IsDefined(typeof(OutMode.Code), Code))
                Code = OutMode.Code.Schme_4xSE___;
        }

        public void ArryToData(byte[] data)
        {
           Code = (OutMode.Code)BitConverter.ToUInt16(data, 0);
            if (!Enum.IsDefined(typeof(OutMode.Code), Code))
                Code = OutMode.Code.Schme_4xSE___;
        }

        public byte[] GetBytes()
        {
            return BitConverter.GetBytes((ushort)Code);
        }

        public override string ToString()
        {
            return "OutMode:" + OutMode.Name[(int)Code];
        }
    }
}
