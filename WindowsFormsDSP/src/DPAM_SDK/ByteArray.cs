namespace DPAM_SDK
{
    /// <summary>
    /// Byte-array helpers used by the parameter areas.
    /// </summary>
    public static class ByteArray
    {
        /// <summary>
        /// Sets every byte of arry to value.
        /// </summary>
        public static void ArraySet(byte[] arry, byte value)
        {
            for (int i = 0; i < arry.Length; i++)
            {
                arry[i] = value;
            }
        }
    }
}
