using System;
using System.Text;

namespace WindowsFormsDSP
{
    /// <summary>
    /// The register block of a scheme area: its DSP start address and its raw bytes.
    /// </summary>
    public class RegisterTable
    {
        public int Addr;
        public int Size;
        public byte[] Arry = new byte[0];

        /// <summary>
        /// Takes nums bytes of arry from indexer; addr is the block's DSP address.
        /// </summary>
        public void Set(byte[] arry, int indexer, int nums, int addr)
        {
            Addr = addr;
            Size = nums;
            Arry = new byte[nums];
            Buffer.BlockCopy(arry, indexer, Arry, 0, nums);
        }

        public byte[] ToBytes()
        {
            byte[] buf = new byte[Size];
            Buffer.BlockCopy(Arry, 0, buf, 0, Math.Min(Size, Arry.Length));
            return buf;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("Register:\n");
            for (int i = 0; i < Size && i < Arry.Length; i++)
            {
                sb.Append(Arry[i].ToString("X2")).Append((i % 16 == 15) ? "\n" : " ");
            }
            return sb.ToString();
        }
    }
}
