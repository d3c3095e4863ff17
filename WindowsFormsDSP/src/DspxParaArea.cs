/*
 * Maps a parameter block to and from a fixed 32768-byte image. UpDataToArry writes the start
 * marker, four names, lock data, link data and mode parameters at the offsets in
 * DsppParaArea.Table, then stores a CRC-16 taken over byte 6 onward. CheckArry and ArryToData
 * check size, marker and CRC, and ArryToData then parses the fields back. InitFromAddrList
 * rebuilds the shape of the mode parameters (output stages, mixer, calibration) from what funcList
 * reports for each channel. locked, Link and modePara are read by every path, so they must exist
 * before serialising, parsing or printing.
 */
using System;
using System.Text;
using System.Linq;

namespace WindowsFormsDSP
{
    public class DspxParaArea : ParaAreaBass
    {
        /// <summary>
        /// CRC-16 of bytes 6 to the end of the image. UpDataToArry sets it while building, and
        /// ArryToData sets it from a validated array.
        /// </summary>
        public ushort dacrc;
        /// <summary>
        /// UpDataToArry writes it into its table slot, and ArryToData reads it back from offset 6,
        /// which lies inside the range the data CRC covers.
        /// </summary>
        public ushort shcrc;

        /// <summary>
        /// 缺省构造
        /// </summary>
        public DspxParaArea()
        {
            locked = new DsppLocked();
            Link = new LinkTurn(4, 4);
            modePara = new ModePara();

            // The buffer is allocated at full Size so ClearArray can fill it. UpDataToArry later
            // replaces it with a freshly built array.
            arry = new byte[Size];
        }
        public DspxParaArea(bool write)
        {
            // Only a read instance (write false) creates locked, Link and modePara here. With
            // write true they stay unset until assigned elsewhere, yet UpDataToArry, ArryToData
            // and ToString all dereference them.
            if(!write)
            {
                locked = new DsppLocked();
                Link = new LinkTurn(4, 4);
                modePara = new ModePara();
            }
            arry = new byte[Size];
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <param name="source"></param>
        public DspxParaArea(DspxParaArea source)
        {
            // Each name and part is taken through its Clone method, so the source names must be
            // non-null. No image buffer is allocated, so arry stays unset until UpDataToArry
            // assigns one, and ClearArray needs it.
            name0 = source.name0.Clone() as string;
            name1 = source.name1.Clone() as string;
            name2 = source.name2.Clone() as string;
            name3 = source.name3.Clone() as string;

            locked = source.locked.Clone();
            Link = source.Link.Clone();
            modePara = source.modePara.Clone();
        }

        #region 自定义接口

        /// <summary>
        /// Fixed identification strings. UpDataToArry cuts each one to its table field length,
        /// counted in UTF-8 bytes.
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
            // A fresh zeroed buffer means bytes covered by no field, and the tail of each short
            // name, stay zero. ArryToData strips those zeros when it reads the names back.
            byte[] tmpArry = new byte[Size];
            byte[] bytes;

            int dstLen;

            bytes = BitConverter.GetBytes(StartBlock);
            // The marker goes first, because CheckArry and ArryToData read it as a UInt32 at
            // offset 0.
            dstLen = DsppParaArea.Table.start.length;
            Buffer.BlockCopy(bytes, 0, tmpArry, DsppParaArea.Table.start.addres, dstLen);

            byte[] bytes2 = BitConverter.GetBytes(shcrc);
            Array.Copy(bytes2, 0, tmpArry, (int)DsppParaArea.Table.shcrc.addres, (int)DsppParaArea.Table.shcrc.length);

            bytes = Encoding.UTF8.GetBytes(name0);
            dstLen = DsppParaArea.Table.name0.length;
            // A name longer than its field is cut at the field length in bytes, which can split a
            // multi-byte UTF-8 character. The reader removes the replacement characters this
            // produces.
            if (dstLen > bytes.Length) dstLen = bytes.Length;
            Buffer.BlockCopy(bytes, 0, tmpArry, DsppParaArea.Table.name0.addres, dstLen);
            bytes = Encoding.UTF8.GetBytes(name1);
            dstLen = DsppParaArea.Table.name1.length;
            if (dstLen > bytes.Length) dstLen = bytes.Length;
            Buffer.BlockCopy(bytes, 0, tmpArry, DsppParaArea.Table.name1.addres, dstLen);
            bytes = Encoding.UTF8.GetBytes(name2);
            dstLen = DsppParaArea.Table.name2.length;
            if (dstLen > bytes.Length) dstLen = bytes.Length;
            Buffer.BlockCopy(bytes, 0, tmpArry, DsppParaArea.Table.name2.addres, dstLen);
            bytes = Encoding.UTF8.GetBytes(name3);
            dstLen = (int)DsppParaArea.Table.name3.length;
            if (dstLen > bytes.Length) dstLen = bytes.Length;
            Buffer.BlockCopy(bytes, 0, tmpArry, (int)DsppParaArea.Table.name3.addres, dstLen);


            bytes = locked.GetBytes();
            // Exactly the table length is copied, so locked.GetBytes() must return at least that
            // many bytes or BlockCopy throws.
            dstLen = (int)DsppParaArea.Table.look.length;
            Buffer.BlockCopy(bytes, 0, tmpArry, (int)DsppParaArea.Table.look.addres, dstLen);

            dstLen = (int)DsppParaArea.Table.link.length;
            bytes = Link.GetBytes();
            Buffer.BlockCopy(bytes, 0, tmpArry, (int)DsppParaArea.Table.link.addres, dstLen);

            var para_addr = DsppParaArea.Table.para.addres;

       
            bytes = modePara.GetBytes();
            // The mode parameters are copied at their full serialised length with no table limit.
            // ToString reports para.addres plus this length as the end of the written data.
            Buffer.BlockCopy(bytes, 0, tmpArry, (int)DsppParaArea.Table.para.addres, bytes.Length);

            // The CRC is computed last, once every field is in place, over bytes 6 through Size-1
            // (32762 bytes). The marker and the CRC slot are outside that range, so storing the
            // CRC does not change it.
            dacrc = CRC.CRC16_1021(0, tmpArry, 6, (uint)(Size - 6));
            #region 存储区CRC
            // 存储区CRC WORD(2)
            bytes = BitConverter.GetBytes(dacrc);
            Array.Copy(bytes, 0, tmpArry, (int)DsppParaArea.Table.dacrc.addres, (int)DsppParaArea.Table.dacrc.length);
            #endregion
            // The object's image is replaced only after it is complete.
            arry = tmpArry;
        }
        /// <summary>
        /// 校验数组有效性
        /// </summary>
        /// <param name="arry"></param>
        /// <returns></returns>
        public static string CheckArry(byte[] arry)
        {
            // The checks run in the order size, start marker, CRC, and the first failure's message
            // is returned. Null means the array is valid. Only the array is inspected; no field is
            // changed.
            if (arry == null || arry.Length != Size)
            {
                return "参数存储区大小错误\n";
            }
            UInt32 startBlk = BitConverter.ToUInt32(arry, 0);
            if (startBlk != StartBlock)
            {
                return "参数存储区起始标识错误\n";
            }
            // This covers the same range as UpDataToArry. The CRC over bytes 6..Size-1 must equal
            // the UInt16 stored at offset 4.
            ushort crcVal = CRC.CRC16_1021(0, arry, 6, (uint)(Size - 6));
            ushort crcArry = BitConverter.ToUInt16(arry, 4);
            if (crcVal != crcArry)
            {
                return "参数存储区CRC校验错误\n";
            }
            return null;
        }
        /// <summary>
        /// 将存储区数组转换成参数数据
        /// </summary>
        public string ArryToData()
        {
            // ArryToData runs the same size, marker and CRC checks as CheckArry. On any failure no
            // field is touched and the error text is returned.
            if (arry == null || arry.Length != Size)
            {
                return "参数数组错误\n";
            }
            ushort crcVal = CRC.CRC16_1021(0, arry, 6, (uint)(Size - 6));
            UInt32 startBlk = BitConverter.ToUInt32(arry, 0);
            if (startBlk != StartBlock)
            {
                return "参数存储区起始标识错误\n";
            }
            ushort crcArry = BitConverter.ToUInt16(arry, 4);
            if (crcVal != crcArry)
            {
                return "参数存储区CRC校验错误\n";
            }
            startBlock = StartBlock;
            dacrc = crcVal;
            shcrc = BitConverter.ToUInt16(arry, 6);

            string tips;

            int len = DsppParaArea.Table.name0.length;
            byte[] tmp = new byte[len];
            Buffer.BlockCopy(arry, DsppParaArea.Table.name0.addres, tmp, 0, len);
            name0 = System.Text.Encoding.UTF8.GetString(tmp);
            // Zero padding, U+F8F5 and U+FFFD replacement characters are removed from the decoded
            // name.
            name0 = System.Text.RegularExpressions.Regex.Replace(name0, @"\0|\uF8F5|�", "");

            len = (int)DsppParaArea.Table.name1.length;
            tmp = new byte[len];
            Buffer.BlockCopy(arry, DsppParaArea.Table.name1.addres, tmp, 0, len);
            name1 = System.Text.Encoding.UTF8.GetString(tmp);
            name1 = System.Text.RegularExpressions.Regex.Replace(name1, @"\0|\uF8F5|�", "");

            len = (int)DsppParaArea.Table.name2.length;
            tmp = new byte[len];
            Buffer.BlockCopy(arry, DsppParaArea.Table.name2.addres, tmp, 0, len);
            name2 = System.Text.Encoding.UTF8.GetString(tmp);
            name2 = System.Text.RegularExpressions.Regex.Replace(name2, @"\0|\uF8F5|�", "");

            len = (int)DsppParaArea.Table.name3.length;
            tmp = new byte[len];
            Buffer.BlockCopy(arry, (int)DsppParaArea.Table.name3.addres, tmp, 0, len);
            name3 = System.Text.Encoding.UTF8.GetString(tmp);
            name3 = System.Text.RegularExpressions.Regex.Replace(name3, @"\0|\uF8F5|�", "");


            // A non-empty message from locked.Set stops parsing here. Link and modePara then keep
            // their old values, while the names and CRCs are already updated.
            tips = locked.Set(arry, DsppParaArea.Table.look.addres);
            if (!string.IsNullOrEmpty(tips)) return tips;

            len = (int)DsppParaArea.Table.link.length;
            tmp = new byte[len];
            Buffer.BlockCopy(arry, (int)DsppParaArea.Table.link.addres, tmp, 0, len);

            Link.ArryToData(tmp);

            var para_addr = (int)(DsppParaArea.Table.para.addres);
            // The mode parameter parser's message becomes the result of the whole method.
            return modePara.ArryToData(arry, para_addr);
        }

        /// <summary>
        /// Reshapes modePara from funcList. For each function group, a channel count or a
        /// per-channel address lookup decides whether a part exists, and FindUnit results become
        /// filter counts. A -1 from FindAddr is treated as the function being absent for that
        /// channel. Values are reset to defaults rather than kept.
        /// </summary>
        public void InitFromAddrList()
        {
            int count;
            #region 输出前级增益
            count = funcList.FindChan(FuncName.OutPreGain);
            if(count == 0)
            {
                modePara.OutPrePart = null;
            }
            else 
            {
                // The array is reused when its length already matches, but every slot still gets a
                // new default channel, so existing values are not kept.
                if(modePara.OutPrePart == null || modePara.OutPrePart.Length != count)
                {
                    modePara.OutPrePart = new OutPrePara[count];
                }
                for (int outCh=0; outCh< count; outCh++)
                {
                    var ch=new OutPrePara();
                    ch.GainType =  GainType.GainBypass;
                    ch.gain.start = 2;
                    int fi = funcList.FindUnit(FuncName.OutPrePEQ, outCh+1);
                    ch.CountFt = fi;
                    ch.CountFM = 2;
                    ch.FdArry = FirDescribeSimp.Default_x5();
                    fi = funcList.FindUnit(FuncName.OutPreFIR, outCh + 1);
                    ch.fir = new FilterFir(fi);
                    ch.fir.enable = 0;

                    modePara.OutPrePart[outCh] = ch;
                }
            }
            #endregion

            #region 输出通道增益
            count = funcList.FindChan(FuncName.OutputGain);
            if (count == 0)
            {
                modePara.OutPutPart = null;
            }
            else 
            { 
                // Reallocation depends on modePara.CountOutPut. Either way, each slot is filled
                // with a new default channel below.
                if (count != modePara.CountOutPut)
                {
                    modePara.OutPutPart = new OutPutPara[count];
                }
                for (int outCh = 0; outCh < count; outCh++)
                {
                    var ch = new OutPutPara();
                    ch.GainType = GainType.GainBypass;
                    ch.gain.start = 2;

                    int fi = funcList.FindUnit(FuncName.OutputPEQ, outCh + 1);
                    ch.CountFt = fi;

                    // With no OutputPEQCut function the two cut slots use FilterHLC1, otherwise
                    // FilterHLC2, built with indices 0 and 1.
                    if (-1 == funcList.FindAddr(FuncName.OutputPEQCut, outCh + 1))
                    {
                        ch.FtArryHL = new FilterHLC1[2] { new FilterHLC1(0), new FilterHLC1(1) };
                    }
                    else
                    {
                        ch.FtArryHL = new FilterHLC2[2] { new FilterHLC2(0), new FilterHLC2(1) };
                    }

                    // A FIR is created only when FindAddr locates the function, and its size then
                    // comes from FindUnit.
                    fi = funcList.FindAddr(FuncName.OutputFIR, outCh + 1);
                    if (-1 != fi)
                    {
                        fi = funcList.FindUnit(FuncName.OutputFIR, outCh + 1);
                        ch.fir = new FilterFir(fi);
                    }

                    // An RMS limiter is created when either compress function exists for the
                    // channel.
                    if (-1 != funcList.FindAddr(FuncName.FRmsCompress08, outCh + 1) ||
                        -1 != funcList.FindAddr(FuncName.RmsCompress0C, outCh + 1))
                    {
                        ch.rmsl = new LimiterRms();
                    }
                    fi = funcList.FindUnit(FuncName.FRmsLimiterAPEQ, outCh + 1);
                    ch.CountFtRms = fi;

                    if (-1 != funcList.FindAddr(FuncName.PeakCompress, outCh + 1))
                    {
                        ch.peak = new LimiterPeak();
                    }

                    if (-1 != funcList.FindAddr(FuncName.Damp, outCh + 1))
                    {
                        ch.damp = new Damp();
                    }
                    modePara.OutPutPart[outCh] = ch;
                }
            }
            #endregion

            #region Mixer
            if(-1 == funcList.FindAddr(FuncName.MixerNxM, 0))
            {
                modePara.mixer = null;
            }
            else
            {
                // The mixer is square in the output-gain channel count found above. With 4
                // channels, an existing MixerNM is kept only if it has 16 cells; otherwise a new
                // 4x4 mixer replaces it. MixerNxM is probed with channel 0.
                int outCount = count;
                bool keepMixer = false;
                if (modePara.mixer != null)
                {
                    MixerNM tmpMix = modePara.mixer as MixerNM;
                    if (tmpMix != null)
                    {
                        if ((tmpMix.mixer.Length) == (count * outCount)) keepMixer = true;
                    }
                }
                if (!keepMixer)
                {
                    modePara.mixer = new MixerNM(outCount, count);
                }
            }
            #endregion

            #region 校准
            {
                // Calibration exists when either function reports any channel. The level count
                // adds only 0 or 1, while the delay count adds its full value.
                bool calOne = (funcList.FindChan(FuncName.CalibrationLevel) != 0); 
                int calTwo = funcList.FindChan(FuncName.CalibrationDelay);

                if((calOne?1:0) + calTwo == 0)
                {
                    modePara.calibration = null;
                }
                else
                {
                    modePara.calibration = new Calibration(4, 4);
                    modePara.calibration.type = Calibration.AtType.AtGlobal;
                    // Input channels 1 to 8 are probed. Each channel with a level function gets a
                    // level of 18, and each with a delay function gets a delay of 0.
                    for(int inCh = 0; inCh < 8; inCh++)
                    {
                        int fi2 = funcList.FindAddr(FuncName.CalibrationLevel, inCh + 1);
                        int fi3 = funcList.FindAddr(FuncName.CalibrationDelay, inCh + 1);
                        if(-1 != fi2)
                        {
                            modePara.calibration.calichan[inCh].caliLevel = new CaliLevel(18f);
                        }
                        if (-1 != fi3)
                        {
                            modePara.calibration.calichan[inCh].caliDelay = new CaliDelay(0f);
                        }
                    }
                }
            }
            #endregion
        }


  


        /// <summary>
        /// Fills the first Size bytes of arry with value, so arry must already hold Size bytes. The
        /// two non-copy constructors allocate it.
        /// </summary>
        public void ClearArray(byte value)
        {
            for (int i = 0; i < Size; i++)
            {
                arry[i] = value;
            }
        }

        public override string ToString()
        {
            var str = new StringBuilder();
            str.Append($"startBlock={StartBlock:X8} daCrc={dacrc:X4} shCrc={shcrc:X4}\n");
            str.Append("Name0:" + name0 + "\n");
            str.Append("Name1:" + name1 + "\n");
            str.Append("Name2:" + name2 + "\n");
            str.Append("Name3:" + name3 + "\n");
            str.Append("" + locked.ToString() + "\n");
            str.Append("" + Link.ToString() + "\n");
            str.Append("" + modePara.ToString() + "\n");

            // para.addres plus modePara.Length marks where the data written by UpDataToArry ends,
            // shown in hex.
            int reArrAddr = DsppParaArea.Table.para.addres + this.modePara.Length;
            str.Append($"存储区已写入0x{reArrAddr:X4}.\n");
            return str.ToString();
        }

        public override void Set(ParaAreaBass area, out string tips, out string errr)
        {
            // area must be a DspxParaArea, because the as-cast yields null otherwise and
            // source.name2 throws. Only name2, name3, the lock data and the mode parameters are
            // copied; name0, name1 and Link keep their values.
            DspxParaArea source = area as DspxParaArea;
            tips = null;
            errr = null;

            string tip2 = null;
            string errr2 = null;
            name2 = source.name2.Clone() as string;
            name3 = source.name3.Clone() as string;
            var tmpLock = locked;
            if (tmpLock != null)
            {
                tmpLock.Set(source.locked);
            }
            var tmpPara = modePara;
            if (tmpPara != null)
            {
                tmpPara.Set(source.modePara, out tip2, out errr2);
            }
            // Concatenating null strings gives an empty string, so tips and errr return as empty
            // strings rather than null when nothing was reported.
            tips += tip2;
            errr += errr2;
        }

        public DspxParaArea Clone()
        {
            return new DspxParaArea(this);
        }

        #endregion


        #region 属性

        /// <summary>
        /// 存储区起始标识
        /// </summary>
        public static readonly UInt32 StartBlock = 0xAC1F_0200;
        /// <summary>
        /// 32 * 1024 = 32768 bytes. CheckArry and ArryToData reject an array of any other length.
        /// </summary>
        public static readonly int Size = 32 * 1024;

        #endregion
    }
}
