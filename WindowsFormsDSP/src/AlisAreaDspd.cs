/*
 * Maps a 3072-byte alias block to a device name and a one-bit key direction flag at fixed offsets
 * from the nested Table. The Alias1 setter writes the name into arry at once, UpDataToArry writes
 * both values into arry, and ArryToData reads them back from bytes already placed in arry.
 */
using System;
using System.Text;
using System.Net.Sockets;

namespace WindowsFormsDSP
{
    /// <summary>
    /// 别名区
    /// </summary>
    public class AlisAreaDspd : AlisAreaBase
    {
        public AlisAreaDspd()
        {
            arry = new byte[Size];
        }

        public byte keyDir;
        public static int Size
        {
            get { return 3072; }
        }

        /// <summary>
        /// Byte offsets and lengths inside arry: the name takes bytes 0 to 14, storeg bytes 15 to
        /// 19, and the flag the last byte, 3071.
        /// </summary>
        public class Table
        {
            public static readonly TableRecord alias1 = new TableRecord(0, 15);
            public static readonly TableRecord storeg = new TableRecord(15, 5);
            public static readonly TableRecord keydir = new TableRecord(3071, 1);
        }

        /// <summary>
        /// 1号通到设备名称
        /// </summary>
        public override string Alias1
        {
            get
            {
                return alias1;
            }
            set {
                alias1 = value;
                // 数据放入arry中
                byte[] var = Encoding.UTF8.GetBytes(alias1);
                TableRecord rec = Table.alias1;
                int min = (rec.length < var.Length) ? rec.length : var.Length;
                // alias1 只能15个字符，不够的设置空
                System.Buffer.BlockCopy(var, 0, arry, rec.addres, min);
                // Example: a 4-byte UTF-8 name fills bytes 0 to 3 and this loop zeroes bytes 4 to
                // 14, so nothing of a longer earlier name remains.
                for (; min < rec.length; min++)
                {
                    arry[rec.addres + min] = 0;
                }
            }
        }

        public void UpDataToArry()
        {
            // 数据放入arry中
            TableRecord rec = Table.alias1;
            byte[] var = Encoding.UTF8.GetBytes(alias1);
            int min = (rec.length < var.Length) ? rec.length : var.Length;
            ///  别名1
            System.Buffer.BlockCopy(var, 0, arry, rec.addres, min);
            // Only the lowest bit of keyDir is stored, so a value of 3 is written as 1.
            arry[Table.keydir.addres] = (byte)(keyDir & 1);
        }

        public void ArryToData()
        {
            // 从arry中读取参数
            TableRecord rec = Table.alias1;
            int len = 0;
            // Reading stops at the first zero byte or after 15 bytes.
            while (len < rec.length && arry[rec.addres + len] != 0)
                len++;
            alias1 = Encoding.UTF8.GetString(arry, rec.addres, len);
            keyDir = (byte)(arry[Table.keydir.addres] & 1);
        }
    }
}
