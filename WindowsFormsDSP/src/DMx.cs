/*
 * Holds one named block of DSP data as raw bytes (InvArry) and in a packed form (EnvArry), and
 * converts between them: EnvCompress packs InvArry, InvCompress unpacks EnvArry, and StrintToArry,
 * SetInv and SetEnv load either side. Both directions treat the data as 4-byte words and share one
 * layout. It is a header word holding the header length in words and a CRC.CRC16_1021 value of
 * that length, then 8-byte DM0Record entries, then the kept words. The records say to zero-fill
 * the whole area, to restore runs of a fixed five-word block, or to copy kept words into place.
 * The ToString methods print either form word by word.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace WindowsFormsDSP
{
    /// <summary>
    /// 压缩算法记录结构
    /// </summary>
    public class DM0Record
    {
        /// <summary>
        /// Addresses and sizes count 4-byte words. Their meaning depends on DataType as EnvCompress
        /// writes it: 0 zero-fills RegsSize words, 1 restores five-word marker blocks over RegsSize
        /// words from RegsAddr, and 0xFFFF copies RegsSize words from word DataAddr of the packed
        /// buffer to word RegsAddr.
        /// </summary>
        public ushort DataAddr;
        public ushort DataType;
        public ushort RegsAddr;
        public ushort RegsSize;

        public DM0Record(ushort addr, ushort type, ushort regs, ushort size)
        {
            DataAddr = addr;
            DataType = type;
            RegsAddr = regs;
            RegsSize = size;
        }

        /// <summary>
        /// Two bytes per field, in declaration order and host byte order; InvCompress and
        /// EnvToString read them back at the same offsets.
        /// </summary>
        public byte[] ToBytes()
        {
            byte[] grage = new byte[8];
            Array.Copy(BitConverter.GetBytes(DataAddr), 0, grage, 0, 2);
            Array.Copy(BitConverter.GetBytes(DataType), 0, grage, 2, 2);
            Array.Copy(BitConverter.GetBytes(RegsAddr), 0, grage, 4, 2);
            Array.Copy(BitConverter.GetBytes(RegsSize), 0, grage, 6, 2);
            return grage;
        }
    }

    public class DMx
    {
        public string Name;//该数据属性名称
        public int Addr_; //数据对应DM的开始地址
        public int SizeI; //当前InvArry的数据量
        public int SizeE; //当前EnvArry的数据量
        public byte[] InvArry;//未压缩的数据
        public byte[] EnvArry;//压缩后的数据
        public List<DM0Record> Records;//未压缩的数据中产出的记录链
        /// <summary>
        /// 输入未压缩的数据，可以是字符串形式
        /// </summary>
        /// <param name="addr">字符串数据理论物理地址</param>
        /// <param name="size">字符串数据序列个数</param>
        /// <param name="name">字符串数据属性</param>
        /// <param name="msg">字符串形式的数据列表，每个数据一个空格</param>
        public void StrintToArry(int addr, int size, string name, string msg)
        {
            Addr_ = addr;
            SizeI = size;
            Name = name;
            InvArry = new byte[size];
            for (int i = 0; i < size; i++)
            {
                // Each byte takes a 6-character slot whose hex digits sit at offsets 2 and 3 of
                // the slot, e.g. "0x1F, " gives 0x1F; msg needs at least 6*size-2 characters or
                // Substring throws.
                InvArry[i] = Byte.Parse(msg.Substring(2 + i * 6, 2), System.Globalization.NumberStyles.HexNumber);
            }
        }

        /// <summary>
        /// 未压缩数据转换为压缩格式数据
        /// </summary>
        public void EnvCompress()
        {
            byte[] Invreg = InvArry;
            // Only whole words are handled; bytes after the last full word are neither recorded
            // nor copied.
            int[] data = new int[Invreg.Length / 4];
            byte[] grage = new byte[4];
            UInt16 crc__ = CRC.CRC16_1021(0xffff, InvArry, 0, InvArry.Length);
            List<DM0Record> Rlist_ = new List<DM0Record>();
            // The zero-fill record comes first and carries the total word count, which InvCompress
            // allocates before applying any other record.
            Rlist_.Add(new DM0Record(0, 0, 0, (ushort)data.Length));
            ushort len = 0;
            int RunOne__ = -1;//标记记录的0为开始地址

            for (int i = 0; i < data.Length; i++)
            {
                // Reversing the bytes makes the first byte the most significant on a little-endian
                // host: 01 00 00 00 gives 0x01000000.
                grage[0] = Invreg[i * 4 + 3];
                grage[1] = Invreg[i * 4 + 2];
                grage[2] = Invreg[i * 4 + 1];
                grage[3] = Invreg[i * 4];
                data[i] = BitConverter.ToInt32(grage, 0);
            }

            RunOne__ = -1;
            int RunEnd__ = 0;
            // First pass: merges back-to-back blocks 0, 0, 0x01000000, 0, 0 into type-1 records; a
            // block is only tested when it starts below index data.Length-5.
            for (int i = 0; i < data.Length - 5; i++)
            {
                if (data[i] == 0 &&
                    data[i + 1] == 0 &&
                    data[i + 2] == 1 << 24 &&
                    data[i + 3] == 0 &&
                    data[i + 4] == 0)
                {
                    // Zeroing the middle word lets the second pass treat the whole block as zeros
                    // and skip it; the type-1 record restores it.
                    data[i + 2] = 0;
                    if (RunOne__ == -1)
                    {
                        RunOne__ = i;
                    }
                    i += 4;
                    RunEnd__ = i + 1;
                }
                else if (RunOne__ != -1)
                {
                    ushort t = (ushort)(i - RunOne__);
                    Rlist_.Add(new DM0Record(0, 1, (ushort)RunOne__, t));
                    RunOne__ = -1;
                }
            }
            // A run still open at the end uses RunEnd__: blocks at words 0 and 5 followed by one
            // more word give the record (0, 1, 0, 10).
            if (RunOne__ != -1)
            {
                Rlist_.Add(new DM0Record(0, 1, (ushort)RunOne__, (ushort)(RunEnd__ - RunOne__)));
            }

            RunOne__ = -1;
            // Second pass: cuts the nonzero data into stretches that end where three zero words in
            // a row begin; one or two zeros stay inside a stretch, and ei counts the current zero
            // run.
            int ei = 0;
            //大于3将从记录链中剥离
            for (int i = 0; i < data.Length; i++)
            {
                if (RunOne__ == -1)//记录计算实际地址开始
                {
                    if (data[i] != 0)
                    {
                        RunOne__ = i;
                    }
                    if (i != data.Length - 1) continue;
                }
                if (data[i] != 0)//非0归0
                {
                    ei = 0;
                }
                else//0进行累加计算
                {
                    ei++;
                }

                if ((ei == 3))//大于3的时候
                {
                    // The three zeros are left out: 5, 0, 0, 6, 0, 0, 0 closes at i = 6 with t =
                    // 6-3+1-0 = 4, covering 5, 0, 0, 6.
                    ushort t = (ushort)(i - ei + 1 - RunOne__);
                    Rlist_.Add(new DM0Record(len, 0xFFFF, (ushort)RunOne__, t));
                    ei = 0;
                    RunOne__ = -1;
                    //计算当dataAddr的长度
                    len += t;
                }
                if (i == data.Length - 1)
                {
                    if (RunOne__ != -1)
                    {
                        // On the last word an open stretch is closed without its trailing zeros.
                        ushort t = (ushort)(i - ei + 1 - RunOne__);
                        Rlist_.Add(new DM0Record(len, 0xFFFF, (ushort)RunOne__, t));
                        //计算当dataAddr的长度
                        len += t;
                    }
                }
            }
            //创建一个新的byte数组
            ushort sizet = (ushort)(1 + Rlist_.Count * 2);
            // Header size in words is one for length and CRC plus two per record, so three records
            // give 7 words and kept data starts at byte 28; the CRC covers only these two length
            // bytes.
            UInt16 crc__1 = CRC.CRC16_1021(0xffff, BitConverter.GetBytes(sizet), 0, 2);
            grage = new byte[(sizet + len) * 4];
            Buffer.BlockCopy(BitConverter.GetBytes(sizet), 0, grage, 0, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(crc__1), 0, grage, 2, 2);
            for (int i = 0; i < Rlist_.Count; i++)
            {
                DM0Record re = Rlist_[i];
                // Makes the offset count from the start of the output; the type-0 and type-1
                // records also end up holding the header size here.
                re.DataAddr += sizet;
                Buffer.BlockCopy(re.ToBytes(), 0, grage, i * 8 + 4, 8);
                if (re.DataType == 0xFFFF)
                {
                    // Kept words come from the original bytes, so their byte order is unchanged.
                    int sourcet = re.RegsAddr * 4;
                    int destt = re.DataAddr * 4;
                    int copyt = re.RegsSize * 4;
                    Buffer.BlockCopy(Invreg, sourcet, grage, destt, copyt);
                }
            }
            SizeE = grage.Length;
            EnvArry = grage;
        }

        /// <summary>
        /// 压缩后的数据解压
        /// </summary>
        public void InvCompress()
        {
            byte[] grage = EnvArry;
            byte[] gragei = null;
            List<DM0Record> Rlist_ = new List<DM0Record>();
            UInt16 size_len = BitConverter.ToUInt16(grage, 0);//数据索引信息长度
            UInt16 crc__1 = BitConverter.ToUInt16(grage, 2);
            // On a CRC mismatch InvArry and SizeI stay as they were, and nothing signals the
            // failure.
            if (crc__1 != CRC.CRC16_1021(0xffff, grage, 0, 2)) return;

            // Record k starts at byte 4 + 8k, i.e. word 1 + 2k, up to the header size just read.
            for (int i = 1; i < size_len; i += 2)
            {
                ushort dataAddr = (ushort)BitConverter.ToUInt16(grage, i * 4);
                ushort dataType = (ushort)BitConverter.ToUInt16(grage, i * 4 + 2);
                ushort regsAddr = (ushort)BitConverter.ToUInt16(grage, i * 4 + 4);
                ushort regsSize = (ushort)BitConverter.ToUInt16(grage, i * 4 + 6);
                Rlist_.Add(new DM0Record(dataAddr, dataType, regsAddr, regsSize));
            }
            //填写根据记录产生的数据
            for (int i = 0; i < Rlist_.Count; i++)
            {
                DM0Record re = Rlist_[i];
                switch (re.DataType)
                {
                    case 0://分配地址填充0
                        // Later cases write into this buffer, so they need the type-0 record
                        // first, as EnvCompress writes it.
                        int alent = re.RegsSize *4;
                        if (gragei == null || gragei.Length != alent)
                        {
                            gragei = new byte[alent];
                        }
                        Array.Clear(gragei, 0, alent);
                        break;
                    case 1://分配地址填充空值
                        for (int j = 0; j < re.RegsSize; j += 5)
                        {
                            // Sets the first byte of each block's middle word back to 1; the rest
                            // of the block stays zero.
                            int ad = ((re.RegsAddr + j + 2) * 4);
                            gragei[ad] = 1;
                        }
                        break;
                    case 0xffff://直接搬运数据
                        // E.g. the record (7, 0xFFFF, 0, 4) copies bytes 28..43 to bytes 0..15.
                        int sourcet = re.DataAddr * 4;
                        int destt = re.RegsAddr * 4;
                        int copyt = re.RegsSize * 4;
                        Buffer.BlockCopy(grage, sourcet, gragei, destt, copyt);
                        break;
                    default:
                        break;
                }
            }
            if (InvArry != null)//判断数据是否发生变化以及发生变化后如何处理的地方
            {
                CRC.CRC16_1021(0xffff, InvArry, 0, InvArry.Length);
                CRC.CRC16_1021(0xffff, gragei, 0, gragei.Length);
            }
            // EnvArry is kept, so both forms are present afterwards.
            SizeI = gragei.Length;
            InvArry = gragei;
            return;
        }

        /// <summary>
        /// 直接在数据实例内设置正常数据
        /// </summary>
        public void SetInv(byte[] arry, int indexer, int nums, int addr)
        {
            Addr_ = addr;
            SizeI = nums;
            // Loading raw data drops the packed form; EnvCompress rebuilds it.
            SizeE = 0;
            EnvArry = null;
            if (nums == 0)
            {
                InvArry = null;
                return;
            }
            // A same-length array is reused, so holders of the old reference see the new bytes.
            if (InvArry == null || InvArry.Length != nums)
            {
                InvArry = new byte[nums];
            }
            Buffer.BlockCopy(arry, indexer, InvArry, 0, nums);
            return;
        }

        /// <summary>
        /// 直接在数据实例内设置压缩数据
        /// </summary>
        public void SetEnv(byte[] arry, int indexer, int nums, int addr)
        {
            Addr_ = addr;
            SizeE = nums;
            // Loading packed data drops the raw form; InvCompress rebuilds it.
            SizeI = 0;
            InvArry = null;
            if (nums == 0)
            {
                EnvArry = null;
                return;
            }
            if (EnvArry == null || EnvArry.Length != nums)
            {
                EnvArry = new byte[nums];
            }
            Buffer.BlockCopy(arry, indexer, EnvArry, 0, nums);
            return;
        }

        /// <summary>
        /// 以 ProgramToString 为中心搭建字符串导出通路
        /// </summary>
        /// <returns></returns>
        public string ProgramToString()
        {
            var ArrayI = InvArry;
            string ls = "Program:\n";
            // Counts words from SizeI, not InvArry.Length, so SizeI must match the array; bytes
            // print in storage order.
            for (int i = 0; i < SizeI/4; i++)
            {
                string msg = i.ToString("D4") + ":0x" + i.ToString("X4") + ": ";
                msg = msg + ArrayI[i * 4].ToString("X2") + " ";//注意大小端变化
                msg = msg + ArrayI[i * 4 + 1].ToString("X2") + " ";
                msg = msg + ArrayI[i * 4 + 2].ToString("X2") + " ";
                msg = msg + ArrayI[i * 4 + 3].ToString("X2") + " ";
                msg = msg + "\n";
                ls = ls + msg;
            }
            return ls;
        }

        public string InvToString()
        {
            string ls = "DSP " + Name + ":\n";
            byte[] ArrayI = InvArry;
            byte[] grage = new byte[4];
            for (int i = 0; i < ArrayI.Length / 4; i++)
            {
                string msg = i.ToString("D4") + ":0x" + i.ToString("X3") + ": ";
                msg = msg + ArrayI[i * 4].ToString("X2") + " ";//注意大小端变化
                msg = msg + ArrayI[i * 4 + 1].ToString("X2") + " ";
                msg = msg + ArrayI[i * 4 + 2].ToString("X2") + " ";
                msg = msg + ArrayI[i * 4 + 3].ToString("X2") + " ";
                grage[0] = ArrayI[i * 4 + 3];
                grage[1] = ArrayI[i * 4 + 2];
                grage[2] = ArrayI[i * 4 + 1];
                grage[3] = ArrayI[i * 4];
                // Signed fixed point with 24 fraction bits: bytes 01 00 00 00 print 1 and FF 80 00
                // 00 print -0.5.
                msg += ((float)(((BitConverter.ToInt32(grage, 0)) / Math.Pow(2, 24))));
                msg = msg + "\n";
                ls = ls + msg;
            }
            return ls;
        }

        public string EnvToString()
        {
            string ls = "DSP " + Name + ":\n";
            byte[] grage0 = EnvArry;
            byte[] grage = new byte[4];
            List<DM0Record> Rlist_ = new List<DM0Record>();
            UInt16 size_len = BitConverter.ToUInt16(grage0, 0);//数据索引信息长度
            UInt16 crc__1 = BitConverter.ToUInt16(grage0, 2);
            ls += String.Format("CompressRecord DataIndex=0x{0:X4} CRC=0x{1:X4}\n", size_len,crc__1);
            // On a mismatch only the header line and an error line are returned.
            if (crc__1 != CRC.CRC16_1021(0xffff, grage0, 0, 2)) return ls + "InvCompress CRC校验错误\n";
            for (int i = 1; i < size_len; i += 2)
            {
                ushort dataAddr = (ushort)BitConverter.ToUInt16(grage0, i * 4);
                ushort dataType = (ushort)BitConverter.ToUInt16(grage0, i * 4 + 2);
                ushort regsAddr = (ushort)BitConverter.ToUInt16(grage0, i * 4 + 4);
                ushort regsSize = (ushort)BitConverter.ToUInt16(grage0, i * 4 + 6);
                Rlist_.Add(new DM0Record(dataAddr, dataType, regsAddr, regsSize));
                string msgs = String.Format("Record {0:X4}:{1:X4}:{2:X4}:{3:X4}\n",dataAddr, dataType, regsAddr, regsSize);
                ls += msgs;
            }
            //填写根据记录产生的数据
            for (int i = 0; i < Rlist_.Count; i++)
            {
                DM0Record re = Rlist_[i];
                switch (re.DataType)
                {
                    // Kept words are printed straight from the packed buffer; zero-filled words
                    // and marker blocks are not listed, and j is the unpacked word index.
                    case 0xffff: //分配地址填充数据
                        int indexer = re.DataAddr * 4;
                        for (int j = re.RegsAddr; j < re.RegsAddr+re.RegsSize; j++)
                        {
                            grage[0] = grage0[indexer + 3];
                            grage[1] = grage0[indexer + 2];
                            grage[2] = grage0[indexer + 1];
                            grage[3] = grage0[indexer + 0];
                            indexer+=4;
                            float t = (float)(((BitConverter.ToInt32(grage, 0)) / Math.Pow(2, 24)));
                            string msgs = String.Format("{0:D4}:{0:X3} {1:X2}{2:X2}{3:X2}{4:X2} {5}\n",j, grage[3],grage[2],grage[1], grage[0],t);
                            ls += msgs;
                        }
                        break;
                    default:
                        break;
                }
            }
            return ls;
        }

        override public string ToString()
        {
            // Name "Program" beats the sizes, and the packed form wins whenever SizeE is nonzero,
            // even if InvArry also holds data.
            if (Name == "Program") return ProgramToString();
            else if (SizeE > 0) return EnvToString();
            else if (SizeI > 0) return InvToString();
            else return "Null";
        }
    }
}
