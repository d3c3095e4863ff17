/*
 * Holds a 32 KB DSP scheme image and converts between it and its parts: identity names, a
 * compression flag, the function list, a register table, and the Program and data-memory blocks.
 * UpDataToArry lays these parts out at the offsets in DsppSchmeTable, checks that they fit, stamps
 * the CRCs, and only then swaps the new image into arry. CheckArry and ArryToData validate an
 * image, and ArryToData also decodes it back into the same objects. EnComp chooses between two
 * layouts: zero gives four blocks sized by SizeI, and any other value gives six blocks, with the
 * data memories sized by SizeE. GetParameter reads single values out of the loaded data memories.
 */
using System;

namespace WindowsFormsDSP {
    /// <summary>
    /// DSP音频方案存储区
    /// </summary>
    public class DsppSchmeArea : SchmeAreaBass {
        /// <summary>
        /// Every image buffer and both CRC spans use this length, and UpDataToArry rejects any
        /// layout whose end reaches it.
        /// </summary>
        public static readonly int Size = 0x8000;    // 存储区大小
        /// <summary>
        /// Zero selects the uncompressed layout at adsiz0, with InvArry/SizeI data blocks. Any
        /// other value selects the layout at adsiz1, with EnvArry/SizeE and the two upper data
        /// memories. The flag is stored as 4 bytes at encomp.
        /// </summary>
        public int EnComp;                                  // 是否压缩
        /// <summary>
        /// In both layouts it is written first in the payload, directly after the size header, and
        /// ArryToData fills it back through Set.
        /// </summary>
        public RegisterTable regTable = new RegisterTable();
        /// <summary>
        /// Program
        /// </summary>
        public DMx Program = new DMx();
        /// <summary>
        /// 数据存储器0低位
        /// </summary>
        public DMx DM0L = new DMx();
        /// <summary>
        /// 数据存储器1低位
        /// </summary>
        public DMx DM1L = new DMx();
        /// <summary>
        /// 数据存储器0高位
        /// </summary>
        public DMx DM0H = new DMx();
        /// <summary>
        /// 数据存储器1高位
        /// </summary>
        public DMx DM1H = new DMx();


        /// <summary>
        /// 构造方法
        /// </summary>
        public DsppSchmeArea() {
            // The image starts zero-filled and has no valid marker or CRC until UpDataToArry runs
            // or an image is copied in.
            arry = new byte[Size];
        }

        /// <summary>
        /// Sets fixed identity strings in the four name fields; UpDataToArry later cuts each one to
        /// its DsppSchmeTable width, for example name1 to 50 bytes.
        /// </summary>
        public void SetIdent() {
            name0 = "AP v1.0.0.0";
#pragma warning disable CA1305 // 指定 IFormatProvider
            name1 = "|DPAM IDL|DSP-PRO|";
            name2 = "ADAU1452|96KHz|4IN-4OUT";
            name3 = "DSP-PRO 4IN-4OUTM";
#pragma warning restore CA1305 // 指定 IFormatProvider
        }

        /// <summary>
        /// 获取对应地址的参数值
        /// </summary>
        /// <param name="addr"></param>
        /// <returns></returns>
        public byte[] GetParameterByte(UInt32 addr) {
            // Bits 16-23 choose the bank: 0 reads a lower (L) block and any other value an upper
            // (H) block. The low 16 bits are a word address, with addresses below 0x6000 going to
            // DM0 and the rest to DM1.
            UInt32 i = (addr >> 16) & 0xff;
            UInt32 a = addr & 0xffff;
            byte[] val = new byte[4];
            DMx t;
            if(a < 0x6000) {
                t = (i == 0) ? DM0L : DM0H;
            } else {
                t = (i == 0) ? DM1L : DM1H;
            }
            if(t == null)
                return val;
            // Turns the word address into a word index within the block. SizeI counts bytes, so
            // SizeI / 4 words are valid, and an out-of-range address returns four zero bytes.
            // Example: addr 0x6010 with DM1L.Addr_ 0x6000 gives index 0x10 and byte offset 0x40.
            a -= (uint)(t.Addr_);
            if((a < 0) ||
                (a >= (t.SizeI / 4))) {
                return val;
            }
            a *= 4;
            // Reverses the InvArry byte order: the last byte of each word becomes the first, least
            // significant byte that BitConverter.ToInt32 reads on a little-endian machine.
            val[0] = t.InvArry[a + 3];
            val[1] = t.InvArry[a + 2];
            val[2] = t.InvArry[a + 1];
            val[3] = t.InvArry[a];
            return val;
        }
        /// <summary>
        /// 获取对应地址的参数值
        /// </summary>
        /// <param name="addr"></param>
        /// <returns></returns>
        public float GetParameter(UInt32 addr) {
            byte[] val = GetParameterByte(addr);
            // Treats the word as signed fixed point with 24 fractional bits: 0x01000000 gives 1.0,
            // 0x00800000 gives 0.5 and 0xFF000000 gives -1.0. Addresses outside any block read as
            // 0.
            return (float)(BitConverter.ToInt32(val, 0) / Math.Pow(2, 24));
        }
        /// <summary>
        /// 将数剧写入数组
        /// </summary>
        public void UpDataToArry() {
            // 先在一个新array中构建数据,再替代arry
            var arry_new = new byte[Size];

            // 起始符
            byte[] buf = BitConverter.GetBytes(StartBlock);
            // StartBlock is inherited; the marker fills the first 4 bytes, which CheckArry and
            // ArryToData compare with StartBlock.
            int data_len = DsppSchmeTable.start.length;
            Buffer.BlockCopy(buf, 0, arry_new, DsppSchmeTable.start.addres, data_len);

            // 四个ASCII名称
            buf = System.Text.Encoding.UTF8.GetBytes(name0);
            data_len = DsppSchmeTable.name0.length;
            // A name longer than its field is cut to the field width. A shorter one leaves the
            // rest of the field zero, and ArryToData strips those zeros when reading.
            if(data_len > buf.Length)
                data_len = buf.Length;
            Buffer.BlockCopy(buf, 0, arry_new, DsppSchmeTable.name0.addres, data_len);
            buf = System.Text.Encoding.UTF8.GetBytes(name1);
            data_len = DsppSchmeTable.name1.length;
            if(data_len > buf.Length)
                data_len = buf.Length;
            Buffer.BlockCopy(buf, 0, arry_new, DsppSchmeTable.name1.addres, data_len);
            buf = System.Text.Encoding.UTF8.GetBytes(name2);
            data_len = DsppSchmeTable.name2.length;
            if(data_len > buf.Length)
                data_len = buf.Length;
            Buffer.BlockCopy(buf, 0, arry_new, DsppSchmeTable.name2.addres, data_len);
            buf = System.Text.Encoding.UTF8.GetBytes(name3);
            data_len = DsppSchmeTable.name3.length;
            if(data_len > buf.Length)
                data_len = buf.Length;
            Buffer.BlockCopy(buf, 0, arry_new, DsppSchmeTable.name3.addres, data_len);

            // 是否压缩
            buf = BitConverter.GetBytes(EnComp);
            data_len = DsppSchmeTable.encomp.length;
            // BitConverter gives the 4 bytes of the int, which matches the 4-byte width of encomp.
            Buffer.BlockCopy(buf, 0, arry_new, DsppSchmeTable.encomp.addres, data_len);
            // 功能模块列表
            int st = DsppSchmeTable.fulst.addres;
            data_len = DsppSchmeTable.fulst.length;
            // The serialized function list is cut to the 768 bytes of fulst if it is longer.
            buf = funcList.ToBytes();
            if(data_len > buf.Length)
                data_len = buf.Length;
            Buffer.BlockCopy(buf, 0, arry_new, st, data_len);

            // Uncompressed layout: four address/size pairs at adsiz0, then the register table,
            // Program, DM0L and DM1L payloads back to back from 0x420.
            if(EnComp == 0) {
                string tstr = "";
                if(Program == null)
                    tstr += "Program is null\n";
                if(DM0L == null)
                    tstr += "DM0L is null\n";
                if(DM1L == null)
                    tstr += "DM1L is null\n";
                // This is the end offset of the payload. It must stay below Size, so an image
                // ending exactly at 0x8000 is rejected too. Example: register 0x100, Program
                // 0x2000, DM0 0x3000 and DM1 0x2C00 give 0x420 + 0x7D00 = 0x8120, so the sizes are
                // shown and nothing is written.
                int baseaddr = DsppSchmeTable.adsiz0.addres + DsppSchmeTable.adsiz0.length + regTable.Size + Program.SizeI + DM0L.SizeI + DM1L.SizeI;
                if(baseaddr >= arry_new.Length) {
#pragma warning disable CA1305 // 指定 IFormatProvider
                    tstr += string.Format("超过数组长度\n");
                    tstr += string.Format("Register:0x{0:X4}\n", regTable.Size);
                    tstr += string.Format("Program :0x{0:X4}\n", Program.SizeI);
                    tstr += string.Format("DM0     :0x{0:X4}\n", DM0L.SizeI);
                    tstr += string.Format("DM1     :0x{0:X4}\n", DM1L.SizeI);
                    tstr += string.Format("Sum     :0x{0:X4}\n", baseaddr);
#pragma warning restore CA1305 // 指定 IFormatProvider
                }
                // Any collected message aborts before arry is replaced, so the previous image
                // stays in place.
                if(!string.IsNullOrEmpty(tstr)) {
                    MessageBoxEx.Show(tstr);
                    return;
                }

                // 声明数据长度
                st = DsppSchmeTable.adsiz0.addres;
                // Each header entry is a 4-byte little-endian address followed by a size, in the
                // same order as the payload; ArryToData reads them back at the same offsets.
                Buffer.BlockCopy(BitConverter.GetBytes(regTable.Addr), 0, arry_new, st, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(regTable.Size), 0, arry_new, 4 + st, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(Program.Addr_), 0, arry_new, 8 + st, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(Program.SizeI), 0, arry_new, 12 + st, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(DM0L.Addr_), 0, arry_new, 16 + st, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(DM0L.SizeI), 0, arry_new, 20 + st, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(DM1L.Addr_), 0, arry_new, 24 + st, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(DM1L.SizeI), 0, arry_new, 28 + st, 4);
                // 写入内容
                st = DsppSchmeTable.adsiz0.addres + DsppSchmeTable.adsiz0.length;
                buf = regTable.ToBytes();
                Buffer.BlockCopy(buf, 0, arry_new, st, buf.Length);
                // Advances by the size recorded in the header, so ArryToData, which steps by that
                // stored length, finds each next block at the same offset.
                st += regTable.Size;
                Buffer.BlockCopy(Program.InvArry, 0, arry_new, st, Program.SizeI);
                st += Program.SizeI;
                Buffer.BlockCopy(DM0L.InvArry, 0, arry_new, st, DM0L.SizeI);
                st += DM0L.SizeI;
                Buffer.BlockCopy(DM1L.InvArry, 0, arry_new, st, DM1L.SizeI);
                st += DM1L.SizeI;
            } else {
                // Compressed layout: six address/size pairs at adsiz1 (48 of its 64 bytes), with
                // the payload from 0x440. Program still uses InvArry/SizeI, while the four data
                // memories use EnvArry/SizeE.
                string tstr = "";
                if(Program == null)
                    tstr += "Program is null\n";
                if(DM0L == null)
                    tstr += "DM0L is null\n";
                if(DM1L == null)
                    tstr += "DM1L is null\n";
                // Same fit check as in the uncompressed branch, using the 64-byte header and the
                // compressed sizes.
                int baseaddr = DsppSchmeTable.adsiz1.addres + DsppSchmeTable.adsiz1.length;
                baseaddr += regTable.Size + Program.SizeI + DM0L.SizeE + DM1L.SizeE + DM0H.SizeE + DM1H.SizeE;
                if(baseaddr >= arry_new.Length) {
                    tstr += string.Format("超过数组长度\n");
                    tstr += string.Format("Register:0x{0:X4}\n", regTable.Size);
                    tstr += string.Format("Program :0x{0:X4}\n", Program.SizeI);
                    tstr += string.Format("DM0L    :0x{0:X4}\n", DM0L.SizeE);
                    tstr += string.Format("DM1L    :0x{0:X4}\n", DM1L.SizeE);
                    tstr += string.Format("DM0H    :0x{0:X4}\n", DM0H.SizeE);
                    tstr += string.Format("DM1H    :0x{0:X4}\n", DM1H.SizeE);
                    tstr += string.Format("Sum     :0x{0:X4}\n", baseaddr);
                }
                if(!string.IsNullOrEmpty(tstr)) {
                    MessageBoxEx.Show(tstr);
                    return;
                }

                // 声明数据长度
                st = DsppSchmeTable.adsiz1.addres;
                Buffer.BlockCopy(BitConverter.GetBytes(regTable.Addr), 0, arry_new, st, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(regTable.Size), 0, arry_new, 4 + st, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(Program.Addr_), 0, arry_new, 8 + st, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(Program.SizeI), 0, arry_new, 12 + st, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(DM0L.Addr_), 0, arry_new, 16 + st, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(DM0L.SizeE), 0, arry_new, 20 + st, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(DM1L.Addr_), 0, arry_new, 24 + st, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(DM1L.SizeE), 0, arry_new, 28 + st, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(DM0H.Addr_), 0, arry_new, 32 + st, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(DM0H.SizeE), 0, arry_new, 36 + st, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(DM1H.Addr_), 0, arry_new, 40 + st, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(DM1H.SizeE), 0, arry_new, 44 + st, 4);
                // 写入内容
                st = DsppSchmeTable.adsiz1.addres + DsppSchmeTable.adsiz1.length;
                buf = regTable.ToBytes();
                Buffer.BlockCopy(buf, 0, arry_new, st, buf.Length);
                st += regTable.Size;
                Buffer.BlockCopy(Program.InvArry, 0, arry_new, st, Program.SizeI);
                st += Program.SizeI;
                Buffer.BlockCopy(DM0L.EnvArry, 0, arry_new, st, DM0L.SizeE);
                st += DM0L.SizeE;
                Buffer.BlockCopy(DM1L.EnvArry, 0, arry_new, st, DM1L.SizeE);
                st += DM1L.SizeE;
                // An upper memory with SizeE 0 adds no payload, but its header entry still records
                // its address and a size of 0.
                if(DM0H.SizeE != 0) {
                    Buffer.BlockCopy(DM0H.EnvArry, 0, arry_new, st, DM0H.SizeE);
                    st += DM0H.SizeE;
                }
                if(DM1H.SizeE != 0) {
                    Buffer.BlockCopy(DM1H.EnvArry, 0, arry_new, st, DM1H.SizeE);
                    st += DM1H.SizeE;
                }
            }

            // CRC校验
            crcData = (UInt16)CRC.CRC16_1021(0, arry_new, 6, Size - 6);
            // crcData is computed just above with seed 0 over bytes 6 to the end, covering
            // everything after the marker and this field. It is stored at offset 4 before crcArea
            // is taken, so crcArea, over all Size bytes, includes it.
            Array.Copy(BitConverter.GetBytes(crcData), 0, arry_new, DsppSchmeTable.dacrc.addres, DsppSchmeTable.dacrc.length);

            crcArea = (UInt16)CRC.CRC16_1021(0, arry_new, 0, Size);

            // 最后入列表
            arry = arry_new;
        }
        /// <summary>
        /// 校验的方法
        /// </summary>
        /// <param name="arry"></param>
        /// <returns></returns>
        public static string CheckArry(byte[] arry) {
            // Validates an image without changing any state: it returns null on success and
            // otherwise the message of the first failing check. It reads Size bytes from offset 0,
            // so arry is expected to be a full image.
            UInt16 crc = (UInt16)CRC.CRC16_1021(0, arry, 6, Size - 6);
            if(StartBlock != BitConverter.ToUInt32(arry, 0))
                return "方案存储区起始标识错误\n";
            if(crc != BitConverter.ToUInt16(arry, 4))
                return "方案存储区CRC校验错误\n";
            return null;
        }

        /// <summary>
        /// 将数组转换为数据
        /// </summary>
        public override string ArryToData() {
            // 校验判定
            int data_len;
            int baseaddr;
            int size;
            // Runs the same checks as CheckArry; a failure returns before any field has been
            // changed.
            UInt16 crc = (UInt16)CRC.CRC16_1021(0, arry, 6, Size - 6);
            UInt16 crcget = BitConverter.ToUInt16(arry, 4);
            if(StartBlock != BitConverter.ToUInt32(arry, 0))
                return "方案存储区起始标识错误\n";
            if(crc != crcget)
                return "方案存储区CRC校验错误\n";
            // startBlock and the two CRCs are set only after both checks pass.
            startBlock = StartBlock;
            crcData = crc;
            crcArea = (UInt16)CRC.CRC16_1021(0, arry, 0, Size);
            // 四个ASCII名称
            data_len = DsppSchmeTable.name0.length;
            byte[] buf = new byte[data_len];
            Buffer.BlockCopy(arry, DsppSchmeTable.name0.addres, buf, 0, data_len);
            // Each name field is decoded at full width, then NUL padding, U+FFFD replacement
            // characters and U+F8F5 are removed, so the trailing zeros written by UpDataToArry
            // vanish.
            name0 = System.Text.RegularExpressions.Regex.Replace(System.Text.Encoding.UTF8.GetString(buf), "\0|\uF8F5|�", "");//除去 \0的方法
            data_len = DsppSchmeTable.name1.length;
            buf = new byte[data_len];
            Buffer.BlockCopy(arry, DsppSchmeTable.name1.addres, buf, 0, data_len);
            name1 = System.Text.RegularExpressions.Regex.Replace(System.Text.Encoding.UTF8.GetString(buf), "\0|\uF8F5|�", "");//除去 \0的方法
            data_len = DsppSchmeTable.name2.length;
            buf = new byte[data_len];
            Buffer.BlockCopy(arry, DsppSchmeTable.name2.addres, buf, 0, data_len);
            name2 = System.Text.RegularExpressions.Regex.Replace(System.Text.Encoding.UTF8.GetString(buf), "\0|\uF8F5|�", "");//除去 \0的方法
            data_len = DsppSchmeTable.name3.length;
            buf = new byte[data_len];
            Buffer.BlockCopy(arry, DsppSchmeTable.name3.addres, buf, 0, data_len);
            name3 = System.Text.RegularExpressions.Regex.Replace(System.Text.Encoding.UTF8.GetString(buf), "\0|\uF8F5|�", "");//除去 \0的方法

            data_len = DsppSchmeTable.encomp.length;
            buf = new byte[data_len];
            Buffer.BlockCopy(arry, DsppSchmeTable.encomp.addres, buf, 0, data_len);
            // Read before the blocks because it decides which header layout follows.
            EnComp = BitConverter.ToInt32(buf, 0);

            int st = DsppSchmeTable.fulst.addres;
            // The end index passed is the last byte of fulst (0x3FF). A non-empty result is
            // returned as the error, and the blocks are left undecoded.
            string sh = funcList.Set(arry, st, st + DsppSchmeTable.fulst.length - 1);
            if(!string.IsNullOrEmpty(sh))
                return sh;

            if(EnComp == 0) {
                //---------------------------------------------------------------------
                st = DsppSchmeTable.adsiz0.addres;
                // In each header pair the first int is the address of the block, held in size, and
                // the second is its byte length, held in data_len. The length also advances
                // baseaddr to the next block.
                size = BitConverter.ToInt32(arry, st);      // 取得数据长度
                data_len = BitConverter.ToInt32(arry, st + 4);
                baseaddr = DsppSchmeTable.adsiz0.addres + DsppSchmeTable.adsiz0.length;
                regTable.Set(arry, baseaddr, data_len, size);
                baseaddr += data_len;
                size = BitConverter.ToInt32(arry, st + 8);      // 取得数据长度
                data_len = BitConverter.ToInt32(arry, st + 12);
                Program.Name = "Program";
                Program.SetInv(arry, baseaddr, data_len, size);
                baseaddr += data_len;
                size = BitConverter.ToInt32(arry, st + 16);     // 取得数据长度
                data_len = BitConverter.ToInt32(arry, st + 20);
                DM0L.Name = "DM0 Data";
                // DM0 is decoded with SetEnv when the 16-bit value at baseaddr + 2 equals the CRC
                // (seed 0xFFFF) of the two bytes at baseaddr, and with SetInv otherwise. DM1 is
                // always decoded with SetInv in this layout.
                if(BitConverter.ToUInt16(arry, baseaddr + 2) != CRC.CRC16_1021(0xffff, arry, baseaddr, 2))
                    DM0L.SetInv(arry, baseaddr, data_len, size);
                else
                    DM0L.SetEnv(arry, baseaddr, data_len, size);
                baseaddr += data_len;
                size = BitConverter.ToInt32(arry, st + 24);     // 取得数据长度
                data_len = BitConverter.ToInt32(arry, st + 28);
                DM1L.Name = "DM1 Data";
                DM1L.SetInv(arry, baseaddr, data_len, size);
                baseaddr += data_len;
                // 完成
                return null;
            } else {
                // 四个数据存储区
                int adsiz0 = DsppSchmeTable.adsiz1.addres;
                // Compressed layout: the header is at adsiz1 (held in the local adsiz0) and the
                // payload starts at 0x440. All four data memories are decoded with SetEnv, in the
                // order UpDataToArry wrote them.
                int totsiz = DsppSchmeTable.adsiz1.addres + DsppSchmeTable.adsiz1.length;
                size = BitConverter.ToInt32(arry, adsiz0);      // 取得数据长度
                data_len = BitConverter.ToInt32(arry, adsiz0 + 4);
                regTable.Set(arry, totsiz, data_len, size);
                totsiz += data_len;
                size = BitConverter.ToInt32(arry, adsiz0 + 8);      // 取得数据长度
                data_len = BitConverter.ToInt32(arry, adsiz0 + 12);
                Program.Name = "Program";
                Program.SetInv(arry, totsiz, data_len, size);
                totsiz += data_len;
                size = BitConverter.ToInt32(arry, adsiz0 + 16);     // 取得数据长度
                data_len = BitConverter.ToInt32(arry, adsiz0 + 20);
                DM0L.Name = "DM0 Lower";
                DM0L.SetEnv(arry, totsiz, data_len, size);
                totsiz += data_len;
                size = BitConverter.ToInt32(arry, adsiz0 + 24);     // 取得数据长度
                data_len = BitConverter.ToInt32(arry, adsiz0 + 28);
                DM1L.Name = "DM1 Lower";
                DM1L.SetEnv(arry, totsiz, data_len, size);
                totsiz += data_len;
                size = BitConverter.ToInt32(arry, adsiz0 + 32);     // 取得数据长度
                data_len = BitConverter.ToInt32(arry, adsiz0 + 36);
                DM0H.Name = "DM0 Upper";
                DM0H.SetEnv(arry, totsiz, data_len, size);
                totsiz += data_len;
                size = BitConverter.ToInt32(arry, adsiz0 + 40);     // 取得数据长度
                data_len = BitConverter.ToInt32(arry, adsiz0 + 44);
                DM1H.Name = "DM1 Upper";
                DM1H.SetEnv(arry, totsiz, data_len, size);
                totsiz += data_len;
                // 完成
                return null;
            }
        }

        /// <summary>
        /// 转换为字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // Builds a readable summary: marker, CRCs, names, compression state, function list,
            // the block address/size table and each block's own text.
            string Tr = "";
            Tr += "start: 0x" + DsppSchmeArea.StartBlock.ToString("X8");
            Tr += " daCrc=0x" + crcData.ToString("X4");
            Tr += " shCrc=0x" + crcNull.ToString("X4") + "\n";
            Tr += "Name0:" + name0 + "\n";
            Tr += "Name1:" + name1 + "\n";
            Tr += "Name2:" + name2 + "\n";
            Tr += "Name3:" + name3 + "\n";
            if(EnComp == 0)
                Tr += "未压缩";
            else
                Tr += "已压缩";
            Tr += "\n";
            Tr += funcList.ToString() + "\n";
            if(EnComp == 0) {
#pragma warning disable CA1305 // 指定 IFormatProvider
                Tr += string.Format("Register  Addr = 0x{0:X4} Size = 0x{1:X4}\n", regTable.Addr, regTable.Size);
                Tr += string.Format("Program   Addr = 0x{0:X4} Size = 0x{1:X4}\n", Program.Addr_, Program.SizeI);
                Tr += string.Format("DM0 Data  Addr = 0x{0:X4} Size = 0x{1:X4}\n", DM0L.Addr_, DM0L.SizeI);
                Tr += string.Format("DM1 Data  Addr = 0x{0:X4} Size = 0x{1:X4}\n", DM1L.Addr_, DM1L.SizeI);
#pragma warning restore CA1305 // 指定 IFormatProvider
                Tr += "\n";
                Tr += regTable + "\n";
                Tr += Program + "\n";
                Tr += DM0L + "\n";
                Tr += DM1L + "\n";
                // Adds the header end and the block sizes to report the offset where the written
                // data ends.
                int Vatotaddr = DsppSchmeTable.adsiz0.addres + DsppSchmeTable.adsiz0.length + regTable.Size + Program.SizeI + DM0L.SizeI + DM1L.SizeI;
#pragma warning disable CA1305 // 指定 IFormatProvider
                Tr += string.Format("存储区已写入0x{0:X4}.\n", Vatotaddr);
#pragma warning restore CA1305 // 指定 IFormatProvider
            } else {
#pragma warning disable CA1305 // 指定 IFormatProvider
                Tr += string.Format("Register  Addr = 0x{0:X4} Size = 0x{1:X4}\n", regTable.Addr, regTable.Size);
                Tr += string.Format("Program   Addr = 0x{0:X4} Size = 0x{1:X4}\n", Program.Addr_, Program.SizeI);
                Tr += string.Format("DM0L Data Addr = 0x{0:X4} Size = 0x{1:X4}\n", DM0L.Addr_, DM0L.SizeE);
                Tr += string.Format("DM1L Data Addr = 0x{0:X4} Size = 0x{1:X4}\n", DM1L.Addr_, DM1L.SizeE);
                Tr += string.Format("DM0H Data Addr = 0x{0:X4} Size = 0x{1:X4}\n", DM0H.Addr_, DM0H.SizeE);
                Tr += string.Format("DM1H Data Addr = 0x{0:X4} Size = 0x{1:X4}\n", DM1H.Addr_, DM1H.SizeE);
#pragma warning restore CA1305 // 指定 IFormatProvider
                Tr += "\n";
                Tr += regTable + "\n";
                Tr += Program + "\n";
                Tr += DM0L + "\n";
                Tr += DM1L + "\n";
                Tr += DM0H + "\n";
                Tr += DM1H + "\n";
                int Vatotaddr = DsppSchmeTable.adsiz0.addres + DsppSchmeTable.adsiz0.length + regTable.Size + Program.SizeI + DM0L.SizeE + DM1L.SizeE + DM0H.SizeE + DM1H.SizeE;
#pragma warning disable CA1305 // 指定 IFormatProvider
                Tr += string.Format("存储区已写入0x{0:X4}.\n", Vatotaddr);
#pragma warning restore CA1305 // 指定 IFormatProvider
            }
            return Tr;
        }
    }
}
