/*
 * Lays out and converts a 1024-byte scheme image. DspxSchmeTable gives each field's offset and
 * length. DspxSchmeArea fills a fresh buffer with the start marker, four UTF-8 names and the
 * serialised function list, then stores a CRC-16 taken over byte 6 onward. ArryToData checks the
 * marker and CRC, then parses the names and function list back, so funcList is the state both
 * directions share.
 */
using System;
using System.Text;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Each record is an offset and length within the 1024-byte image. The marker takes 0..3, the
    /// CRC 4..5 and the reserved field 6..7. The names start at 8, 38, 88 and 138 and end at byte
    /// 167, and the function list runs from 256 to 1023, the image's last byte. No field covers
    /// bytes 168..255.
    /// </summary>
    public class DspxSchmeTable
    {
        public DspxSchmeTable()
        {
        }
        /// <summary>
        /// 存储区起始标识
        /// </summary>
        public static readonly TableRecord start = new TableRecord(0, 4);
        /// <summary>
        /// 当前设置方案CRC校验
        /// </summary>
        public static readonly TableRecord dacrc = new TableRecord(4, 2);
        /// <summary>
        /// 保留字段
        /// </summary>
        public static readonly TableRecord shcrc = new TableRecord(6, 2);
        /// <summary>
        /// 版本描述符 0 (30)
        /// </summary>
        public static readonly TableRecord name0 = new TableRecord(8, 30);
        /// <summary>
        /// 版本描述符 1 (50)
        /// </summary>
        public static readonly TableRecord name1 = new TableRecord(38, 50);
        /// <summary>
        /// 版本描述符 2 (50)
        /// </summary>
        public static readonly TableRecord name2 = new TableRecord(88, 50);
        /// <summary>
        /// 版本描述符 3
        /// 
        /// </summary>
        public static readonly TableRecord name3 = new TableRecord(138, 30);
        /// <summary>
        /// 功能ID列表
        /// </summary>
        public static readonly TableRecord fulst = new TableRecord(256, 768);
    }

    public class DspxSchmeArea
    {
        /// <summary>
        /// 存储区起始标识
        /// </summary>
        public static readonly UInt32 StartBlock = 139180;
        /// <summary>
        /// Image length; the function-list record ends exactly at this size.
        /// </summary>
        public static readonly int Size = 1024;


        public UInt32 startBlock;
        public UInt16 dacrc;
        /// <summary>
        /// This field is readonly and never assigned in this class, so it stays 0. ToString prints
        /// it as 0000, and UpDataToArry leaves its slot zero.
        /// </summary>
        public readonly UInt16 shcrc;
        public string name0;
        public string name1;
        public string name2;
        public string name3;
        public string file;
        #region 数据

        /// <summary>
        /// UpDataToArry writes this list out, and ArryToData replaces it from the image.
        /// </summary>
        public FuncList funcList = new FuncList();
        public byte[] arry = new byte[Size];

        #endregion




        #region 自定义接口

        /// <summary>
        /// 初始化版本标识符
        /// </summary>
        public void SetIdent()
        {
            name0 = "AP v1.0.0.0";
            name1 = "|DPAM IDL|DSP-X|";
            name2 = "ADSP-21489|96KHz|4IN-4OUT";
            name3 = "DSP-X 4IN-4OUTM";
        }


        public void UpDataToArry()
        {
            // A fresh zeroed buffer means name padding, the reserved bytes, the gap after the
            // names and any unused tail of the function list stay zero.
            byte[] tmpArry = new byte[Size];
            byte[] bytes;

            int dstLen;

            bytes = BitConverter.GetBytes(StartBlock);
            dstLen = DspxSchmeTable.start.length;
            Buffer.BlockCopy(bytes, 0, tmpArry, DspxSchmeTable.start.addres, dstLen);
            bytes = Encoding.UTF8.GetBytes(name0);
            dstLen = DspxSchmeTable.name0.length;
            if (dstLen > bytes.Length) dstLen = bytes.Length;
            Buffer.BlockCopy(bytes, 0, tmpArry, DspxSchmeTable.name0.addres, dstLen);
            bytes = Encoding.UTF8.GetBytes(name1);
            dstLen = DspxSchmeTable.name1.length;
            if (dstLen > bytes.Length) dstLen = bytes.Length;
            Buffer.BlockCopy(bytes, 0, tmpArry, DspxSchmeTable.name1.addres, dstLen);
            bytes = Encoding.UTF8.GetBytes(name2);
            dstLen = DspxSchmeTable.name2.length;
            if (dstLen > bytes.Length) dstLen = bytes.Length;
            Buffer.BlockCopy(bytes, 0, tmpArry, DspxSchmeTable.name2.addres, dstLen);


            bytes = Encoding.UTF8.GetBytes(name3);
            dstLen = DspxSchmeTable.name3.length;
            if (dstLen > bytes.Length) dstLen = bytes.Length;
            Buffer.BlockCopy(bytes, 0, tmpArry, DspxSchmeTable.name3.addres, dstLen);

            var addr_fu = DspxSchmeTable.fulst.addres;
            dstLen = (int)DspxSchmeTable.fulst.length;
            bytes = funcList.ToBytes();
            // A serialised list longer than the field is cut to fit, and a shorter one leaves
            // zeros after it.
            if (dstLen > bytes.Length) dstLen = bytes.Length;
            Buffer.BlockCopy(bytes, 0, tmpArry, addr_fu, dstLen);
    
            // The CRC is computed after every field is written, over bytes 6..1023 (1018 bytes).
            // The marker and the CRC slot fall outside that range.
            dacrc = CRC.CRC16_1021(0, tmpArry, 6, (uint)(Size - 6));
            #region 存储区CRC
            // 存储区CRC WORD(2)
            bytes = BitConverter.GetBytes(dacrc);
            Array.Copy(bytes, 0, tmpArry, (int)DsppSchmeTable.dacrc.addres, (int)DsppSchmeTable.dacrc.length);
            #endregion
            arry = tmpArry;
        }
        /// <summary>
        /// 将数组转换为对象
        /// </summary>
        public string ArryToData()
        {
            // There is no null or length check here, so arry must hold at least Size bytes. The
            // CRC is compared with the UInt16 at offset 4 only after the marker matches.
            ushort crcVal = CRC.CRC16_1021(0, arry, 6, (uint)(Size - 6));
            UInt32 startBlk = BitConverter.ToUInt32(arry, 0);
            if (startBlk != StartBlock)
            {
                return "方案存储区起始标识错误\n";
            }
            ushort crcArry = BitConverter.ToUInt16(arry, 4);
            if (crcVal != crcArry)
            {
                return "方案存储区CRC校验错误\n";
            }
            this.startBlock = StartBlock;
            this.dacrc = crcVal;
            int len = DsppSchmeTable.name0.length;
            byte[] tmp = new byte[len];
            Buffer.BlockCopy(arry, DsppSchmeTable.name0.addres, tmp, 0, len);
            name0 = System.Text.Encoding.UTF8.GetString(tmp);
            // Zero padding and replacement characters left by truncated UTF-8 are stripped.
            name0 = System.Text.RegularExpressions.Regex.Replace(name0, @"\0|\uF8F5|�", "");

            len = (int)DsppSchmeTable.name1.length;
            tmp = new byte[len];
            Buffer.BlockCopy(arry, (int)DsppSchmeTable.name1.addres, tmp, 0, len);
            name1 = System.Text.Encoding.UTF8.GetString(tmp);
            name1 = System.Text.RegularExpressions.Regex.Replace(name1, @"\0|\uF8F5|�", "");

            len = (int)DsppSchmeTable.name2.length;
            tmp = new byte[len];
            Buffer.BlockCopy(arry, (int)DsppSchmeTable.name2.addres, tmp, 0, len);
            name2 = System.Text.Encoding.UTF8.GetString(tmp);
            name2 = System.Text.RegularExpressions.Regex.Replace(name2, @"\0|\uF8F5|�", "");


            len = (int)DsppSchmeTable.name3.length;
            tmp = new byte[len];
            Buffer.BlockCopy(arry, (int)DsppSchmeTable.name3.addres, tmp, 0, len);
            name3 = System.Text.Encoding.UTF8.GetString(tmp);
            name3 = System.Text.RegularExpressions.Regex.Replace(name3, @"\0|\uF8F5|�", "");


            var addr_fu = DsppSchmeTable.fulst.addres;
            // The function list parser receives the inclusive last byte index, addres + length -
            // 1. Any non-empty message it returns becomes the error result.
            var tips = funcList.Set(arry, addr_fu, addr_fu+DsppSchmeTable.fulst.length-1);
            if (!string.IsNullOrEmpty(tips)) return tips;

            return null;
        }
        /// <summary>
        /// 显示数据
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder dst = new StringBuilder();
            dst.Append("start: 0x" + StartBlock.ToString("X8") + " daCrc=0x" + dacrc.ToString("X4")
                 + " shCrc=0x" + shcrc.ToString("X4") + "\n");
            dst.Append("Name0:" + name0 + "\n");
            dst.Append("Name1:" + name1 + "\n");
            dst.Append("Name2:" + name2 + "\n");
            dst.Append("Name3:" + name3 + "\n");
            dst.Append("\n");
            dst.Append("" + funcList.ToString());
            dst.Append("\n");

            return dst.ToString();
        }

        #endregion
    }


}
