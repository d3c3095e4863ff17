namespace WindowsFormsDSP
{
    /// <summary>
    /// CRCs processed MSB first, no reflection and no final XOR, so the seed carries a running
    /// value: CRC16_1021(CRC16_1021(0, a, 0, n), a, n, m) equals CRC16_1021(0, a, 0, n + m).
    /// </summary>
    public static class CRC
    {
        /// <summary>
        /// Polynomial 0x1021; seed 0 gives CRC-16/XMODEM ("123456789" -> 0x31C3).
        /// </summary>
        public static ushort CRC16_1021(ushort crc, byte[] data, int offset, long count)
        {
            for (long i = 0; i < count; i++)
            {
                crc ^= (ushort)(data[offset + i] << 8);
                for (int b = 0; b < 8; b++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            return crc;
        }

        /// <summary>
        /// Polynomial 0x04C11DB7; seed 0xFFFFFFFF gives CRC-32/MPEG-2 ("123456789" -> 0x0376E6E7).
        /// </summary>
        public static uint CRC32_04C11DB7(uint crc, byte[] data, int offset, long count)
        {
            for (long i = 0; i < count; i++)
            {
                crc ^= (uint)data[offset + i] << 24;
                for (int b = 0; b < 8; b++)
                {
                    crc = (crc & 0x80000000) != 0 ? (crc << 1) ^ 0x04C11DB7 : crc << 1;
                }
            }
            return crc;
        }
    }
}
