/*
 * Holds the 8 KB user (environment) area and converts between its bytes and a header, two names
 * and an array of EnvPara parts. UpDataToArry builds a 0xFF-filled image with the start marker,
 * the names, the parts packed back to back from para__, and a CRC, then copies it into arry.
 * ArryToData reads the same layout back, giving each part its own slice. It also sets HasChange by
 * comparing the data CRC with the one stored in arry_block.
 */
using System;
using System.Collections.Generic;

namespace WindowsFormsDSP {
    /// <summary>
    /// DSP用户(环境)存储区
    /// </summary>
    public class DsptEnvrArea {
        public static readonly UInt16 StartBlock = 0x21FA;
        public static readonly int Size = 0x2000;    // 存储区大小

        public UInt16 startBlock;        //起始标识
        public UInt16 crcArea;      // 全区CRC
        public UInt16 crcData;      //CRC校验值     
        public bool HasChange;    // CRC 的值和数据 相比是否有变化
        public string file;
        public byte[] arry;
        /// <summary>
        /// When set, its bytes 2-3 supply the earlier data CRC that ArryToData compares against.
        /// </summary>
        public byte[] arry_block;
        public String name1 = "|ADAU1466|96KHz|2CH|";
        public String name2 = "Default";
        /// <summary>
        /// 数组总长度
        /// </summary>
        public int Length {
            get {
                // Counts the two name fields plus the Length of each part; the parts are packed
                // after the names with no gaps.
                int len = DsptEnvrTable.name1.length + DsptEnvrTable.name2.length;
                for(int i = 0; i < Count; i++) {
                    len += IntEnvPart[i].Length;
                }
                return len;
            }
        }
        /// <summary>
        /// 内部部件数量
        /// </summary>
        public int Count {
            get {
                if(IntEnvPart != null)
                    return IntEnvPart.Length;
                return 0;
            }
        }
        public EnvPara[] IntEnvPart;
        /// <summary>
        /// 构造方法
        /// </summary>
        public DsptEnvrArea() {
            // Every byte starts at 0xFF, the same fill UpDataToArry uses for unused space.
            arry = new byte[Size];
            DPAM_SDK.ByteArray.ArraySet(arry, 0xff);
            IntEnvPart = null;
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        public DsptEnvrArea(bool write) {
            if(!write) {
                IntEnvPart = null;
            }
            arry = new byte[Size];
            DPAM_SDK.ByteArray.ArraySet(arry, 0xff);
        }

        /// <summary>
        /// Clears the file name and the marker and refills arry with 0xFF; the names, the CRCs and
        /// IntEnvPart are kept.
        /// </summary>
        public void ArrayReset() {
            file = null;
            startBlock = 0;
            if(arry == null) {
                return;
            }
            DPAM_SDK.ByteArray.ArraySet(arry, 0xff);
        }
        /// <summary>
        /// 将数组转换为数据
        /// </summary>
        public string ArryToData() {
            List<string> failList = new List<string>();
            // Rejects arrays shorter than Length before anything is read.
            if(arry.Length < Length) {// 检查总长度
                return "数组长度小于实际需要的长度，取消转换\n";
            }
            startBlock = BitConverter.ToUInt16(arry, 0);
            crcData = BitConverter.ToUInt16(arry, 2);
            // These CRCs use seed 0xFFFF, unlike the scheme area. crcget covers bytes 4 to the
            // end, the same span UpDataToArry stores at offset 2.
            crcArea = (UInt16)CRC.CRC16_1021(0xffff, arry, 0, Size);
            UInt16 crcget = (UInt16)CRC.CRC16_1021(0xffff, arry, 4, (Size - 4));
            // Without arry_block, oldcrc is crcget + 1, so HasChange is true. The 16-bit cast
            // wraps, for example 0xFFFF becomes 0x0000, which still differs.
            UInt16 oldcrc = (UInt16)(crcget + 1);
            // 判定是否重复校验
            if(arry_block != null) {
                oldcrc = BitConverter.ToUInt16(arry_block, 2);
            }
            HasChange = (oldcrc != crcget) ? true : false;
            int data_len;
            byte[] buf;
            data_len = DsptEnvrTable.name1.length;
            buf = new byte[data_len];
            Buffer.BlockCopy(arry, DsptEnvrTable.name1.addres, buf, 0, data_len);
            // Unused name bytes are 0xFF from the fill. UTF-8 decoding turns them into U+FFFD,
            // which this replacement removes along with NUL and U+F8F5.
            name1 = System.Text.RegularExpressions.Regex.Replace(System.Text.Encoding.UTF8.GetString(buf), "\0|\uF8F5|�", "");//除去 \0的方法
            data_len = DsptEnvrTable.name2.length;
            buf = new byte[data_len];
            Buffer.BlockCopy(arry, DsptEnvrTable.name2.addres, buf, 0, data_len);
            name2 = System.Text.RegularExpressions.Regex.Replace(System.Text.Encoding.UTF8.GetString(buf), "\0|\uF8F5|�", "");//除去 \0的方法
            int catAddr = DsptEnvrTable.para__.addres;
            // Parts are decoded in order, each at a running offset that advances by its Length. A
            // failing part adds its index followed by its messages, and later parts are still
            // decoded.
            for(int i = 0; i < Count; i++) {
                List<string> tres = IntEnvPart[i].ArryToData(arry, catAddr);
                if(tres != null && tres.Count > 0) {
                    failList.Add(string.Format("IntUsePart[{0}]", i));
                    failList.AddRange(tres);
                }
                catAddr += IntEnvPart[i].Length;
            }
            // Stays null when nothing failed, so a null return means success.
            string tstr = null;
            foreach(string var in failList) {
                if(!string.IsNullOrEmpty(var)) {
                    tstr += var + "\n";
                }
            }
            return tstr;
        }

        /// <summary>
        /// 将数剧写入数组
        /// </summary>
        public void UpDataToArry() {
            // 先在一个新array中构建数据,再替代arry
            var arry_new = new byte[Size];
            DPAM_SDK.ByteArray.ArraySet(arry_new, 0xff);
            int st = DsptEnvrTable.start.addres;
            int data_len = DsptEnvrTable.start.length;
            byte[] buf = BitConverter.GetBytes(StartBlock);
            Buffer.BlockCopy(buf, 0, arry_new, st, data_len);
            // 写名称
            st = DsptEnvrTable.name1.addres;
            data_len = DsptEnvrTable.name1.length;
            buf = System.Text.Encoding.UTF8.GetBytes(name1);
            if(data_len > buf.Length)
                data_len = buf.Length;
            Buffer.BlockCopy(buf, 0, arry_new, st, data_len);

            buf = System.Text.Encoding.UTF8.GetBytes(name2);
            st = DsptEnvrTable.name2.addres;
            data_len = DsptEnvrTable.name2.length;
            if(data_len > buf.Length)
                data_len = buf.Length;
            Buffer.BlockCopy(buf, 0, arry_new, st, data_len);
            // IntEnvPart的数据转换方法
            st = DsptEnvrTable.para__.addres;
            List<byte> lb = new List<byte>();
            for(int i = 0; i < Count; i++) {
                lb.AddRange(IntEnvPart[i].GetBytes());
            }
            buf = lb.ToArray();
            // The concatenated parts are copied from 0x34, and the bytes after them stay 0xFF.
            Buffer.BlockCopy(buf, 0, arry_new, st, buf.Length);
            // CRC校验
            st = DsptEnvrTable.dacrc.addres;
            data_len = DsptEnvrTable.dacrc.length;
            // Computed after all data is in place and before crcArea, so crcArea includes the
            // stored value.
            crcData = (UInt16)CRC.CRC16_1021(0xffff, arry_new, 4, (Size - 4));
            Array.Copy(BitConverter.GetBytes(crcData), 0, arry_new, st, data_len);

            // crcArea covers every byte. The image is then copied into the existing arry instead
            // of replacing it, so arry must hold at least Size bytes.
            crcArea = (UInt16)CRC.CRC16_1021(0xffff, arry_new, 0, Size);
            // 最后入列表
            Buffer.BlockCopy(arry_new, 0, arry, 0, Size);
        }
        public override string ToString() {
            string tstr = "";
            tstr += string.Format("startBlock=0x{0:X4} daCrc=0x{1:X4}\n", StartBlock, crcData);
            tstr += string.Format("Name0:{0}\n", name1);
            tstr += string.Format("Name1:{0}\n", name2);
            for(int i = 0; i < Count; i++) {
                string tstr1 = IntEnvPart[i] == null ? "is null" : IntEnvPart[i].ToString();
                tstr += string.Format("IntUsePart[{0}] {1}\n", i, tstr1);
            }
            tstr += string.Format("用户(环境)存储区已写入0x{0:X4}\n", Length);
            return tstr;
        }
    }
}
