/*
 * Keeps a fixed-size byte image of a DSP parameter store in step with the object model that
 * describes it. The Table offsets lay out the image: a start mark, a data CRC, a schema CRC, four
 * name strings, lock and link blocks, and the mode parameters from byte 256 onward. UpDataToArry
 * serialises the fields into a fresh image and stamps the CRCs. ArryToData validates an image and
 * parses it back into those fields. InitFromAddrList shapes modePara from the function list,
 * choosing a single-chip or multi-chip layout, and InitFromDM0 then fills FIR, mixer and
 * calibration values from a schema area, so it needs that layout built first.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace WindowsFormsDSP
{
    public class DsppParaArea : ParaAreaBass
    {
        /// <summary>
        /// Start mark stored little-endian (via BitConverter on the usual little-endian hosts) in
        /// bytes 0..3 of every valid image.
        /// </summary>
        public static readonly uint StartBlock = 0xAC1F0200;
        /// <summary>
        /// Image sizes in bytes for the three device variants: 12288, 20480 and 16384. CheckArry
        /// accepts only these lengths.
        /// </summary>
        public static readonly int SizeT = 12 * 1024;
        public static readonly int SizeP = 20 * 1024;
        public static readonly int SizeP25 = 16 * 1024;
        /// <summary>
        /// CRC-16 over the whole image, bytes 0..Size-1, including the stored data CRC. It is kept
        /// only in memory and is not written into the image.
        /// </summary>
        public ushort crcArea;
        /// <summary>
        /// CRC-16 over bytes 6..Size-1, stored at offset 4. The range starts after this field, so
        /// the stored schema CRC at offset 6 is covered but the start mark is not.
        /// </summary>
        public ushort crcData;
        /// <summary>
        /// CRC of the schema area this store was built against, stored at offset 6. InitFromDM0
        /// sets it from the schema area's data CRC.
        /// </summary>
        public ushort crcSche;

        /// <summary>
        /// Fixed at construction and used both to allocate the image and as the CRC range end.
        /// </summary>
        public int Size { get; }

        /// <summary>
        /// Byte offset and length of each field in the image. Bytes from 192 up to 255 are not
        /// written by UpDataToArry and stay zero there. The para entry has length 0 because its
        /// real length comes from modePara.
        /// </summary>
        public class Table
        {
            public static readonly TableRecord start = new TableRecord(           0, 4);
            public static readonly TableRecord dacrc = new TableRecord(           4, 2);
            public static readonly TableRecord shcrc = new TableRecord(           6, 2);
            public static readonly TableRecord name0 = new TableRecord(           8, 30);
            public static readonly TableRecord name1 = new TableRecord(         38, 50);
            public static readonly TableRecord name2 = new TableRecord(         88, 50);
            public static readonly TableRecord name3 = new TableRecord(       138, 30);
            public static readonly TableRecord look = new TableRecord(          168, 7);
            public static readonly TableRecord link = new TableRecord(          175, 16);
            public static readonly TableRecord mode = new TableRecord(          191, 1);
            public static readonly TableRecord para = new TableRecord(          256, 0);
        }

        /// <summary>
        /// Factory methods pick the image size per device variant. The write flag is passed
        /// straight to the constructor.
        /// </summary>
        public static DsppParaArea CreatDspp(bool write = false)
        {
            return new DsppParaArea(SizeP, write);
        }

        public static DsppParaArea CreatDspp25(bool write = false)
        {
            return new DsppParaArea(SizeP25, write);
        }

        public static DsppParaArea CreatDspt(bool write = false)
        {
            return new DsppParaArea(SizeT, write);
        }

        /// <summary>
        /// When write is false, fresh lock, link (4 by 4) and mode parts are created. When write is
        /// true they are not created here, so callers must supply them before serialising or
        /// parsing. The image starts zero-filled.
        /// </summary>
        public DsppParaArea(int size, bool write = false) : base()
        {
            if (!write)
            {
                locked = new DsppLocked();
                Link = new LinkTurn(4, 4);
                modePara = new ModePara();
            }
            Size = size;
            arry = new byte[Size];
        }

        /// <summary>
        /// Clones the names and the lock, link and mode parts, but the new object gets a zeroed
        /// image of the same size rather than the source bytes. The CRC fields also stay at zero,
        /// so UpDataToArry must run before the image is used.
        /// </summary>
        public DsppParaArea(DsppParaArea source) : base()
        {
            this.name0 = (string)source.name0.Clone();
            this.name1 = (string)source.name1.Clone();
            this.name2 = (string)source.name2.Clone();
            this.name3 = (string)source.name3.Clone();
            this.locked = source.locked.Clone();
            this.Link = source.Link.Clone();
            this.modePara = source.modePara.Clone();
            Size = source.Size;
            arry = new byte[Size];
        }

        /// <summary>
        /// The four identity strings fit their fields (30, 50, 50 and 30 bytes). Longer text would
        /// be cut at the field length when serialised.
        /// </summary>
        public void DsppSetIdent()
        {
            name0 = "AP v1.0.0.0";
            name1 = "|DPAM IDL|DSP-PRO|";
            name2 = "ADAU1452|96KHz|4IN-4OUT";
            name3 = "DSP-PRO 4IN-4OUTM";
        }

        public void Dspp25SetIdent()
        {
            name0 = "AP v1.0.0.0";
            name1 = "|DPAM IDL|DSP-PRO+|";
            name2 = "ADAU1452|96KHz|4IN-4OUT";
            name3 = "DSP-PRO+ 4IN-4OUTM";
        }

        public void DsptSetIdent()
        {
            name0 = "AP v1.0.0.0";
            name1 = "|DPAM IDL|DSP-T|";
            name2 = "ADAU|96KHz|2IN-4OUT";
            name3 = "DSP-T 2IN-4OUTM";
        }

        /// <summary>
        /// Static pre-check of a raw image; it returns null when valid, otherwise an error message.
        /// The checks run in order: null, length equal to one of the three sizes, start mark, then
        /// a CRC over bytes 6..end compared with the value at offset 4. It does not check that the
        /// length matches any particular instance's Size.
        /// </summary>
        public static string CheckArry(byte[] arry)
        {
            if (arry == null) return "参数存储区大小错误\n";
            if (arry.Length != SizeP && arry.Length != SizeP25 && arry.Length != SizeT) return "参数存储区大小错误\n";
            if (StartBlock != BitConverter.ToUInt32(arry, 0)) return "参数存储区起始标识错误\n";
            if (CRC.CRC16_1021(0, arry, 6, arry.Length - 6) != BitConverter.ToUInt16(arry, 4)) return "参数存储区CRC校验错误\n";
            return null;
        }

        /// <summary>
        /// Builds a new zeroed image and swaps it into arry only at the end, so the old image stays
        /// intact if a copy throws. The fields are written before the CRCs because the data CRC
        /// covers them, and the area CRC is computed last because it covers the data CRC.
        /// </summary>
        public void UpDataToArry()
        {
            byte[] arry = new byte[Size];
            byte[] buffer;
            int len;

            buffer = BitConverter.GetBytes(StartBlock);
            len = Table.start.length;
            Buffer.BlockCopy(buffer, 0, arry, Table.start.addres, len);

            // Written before the data CRC is computed because offset 6 falls inside the CRC range.
            Array.Copy(BitConverter.GetBytes(crcSche), 0, arry, Table.shcrc.addres, Table.shcrc.length);

            // Each name is UTF-8 encoded and copied up to its field length. Shorter names leave
            // zero padding, which ArryToData strips. A name longer than the field is cut at the
            // byte limit, so a multi-byte character split there decodes back as U+FFFD.
            buffer = Encoding.UTF8.GetBytes(name0);
            len = Table.name0.length;
            if (len > buffer.Length) len = buffer.Length;
            Buffer.BlockCopy(buffer, 0, arry, Table.name0.addres, len);

            buffer = Encoding.UTF8.GetBytes(name1);
            len = Table.name1.length;
            if (len > buffer.Length) len = buffer.Length;
            Buffer.BlockCopy(buffer, 0, arry, Table.name1.addres, len);

            buffer = Encoding.UTF8.GetBytes(name2);
            len = Table.name2.length;
            if (len > buffer.Length) len = buffer.Length;
            Buffer.BlockCopy(buffer, 0, arry, Table.name2.addres, len);

            buffer = Encoding.UTF8.GetBytes(name3);
            len = Table.name3.length;
            if (len > buffer.Length) len = buffer.Length;
            Buffer.BlockCopy(buffer, 0, arry, Table.name3.addres, len);

            // Exactly 7 bytes are copied here, so locked.GetBytes must return at least that many,
            // or BlockCopy throws.
            buffer = locked.GetBytes();
            len = Table.look.length;
            Buffer.BlockCopy(buffer, 0, arry, Table.look.addres, len);

            len = Table.link.length;
            buffer = Link.GetBytes();
            Buffer.BlockCopy(buffer, 0, arry, Table.link.addres, len);

            // The mode block is copied in full from offset 256, so it must fit in Size - 256
            // bytes. For the 12288-byte variant that is 12032 bytes; anything larger makes
            // BlockCopy throw.
            buffer = modePara.GetBytes();
            Buffer.BlockCopy(buffer, 0, arry, Table.para.addres, buffer.Length);

            // The CRC is computed over the full Size, including the zero padding after the mode
            // block. Any later change to arry outside this method invalidates it.
            crcData = CRC.CRC16_1021(0, arry, 6, Size - 6);
            Array.Copy(BitConverter.GetBytes(crcData), 0, arry, Table.dacrc.addres, Table.dacrc.length);

            crcArea = CRC.CRC16_1021(0, arry, 0, Size);
            this.arry = arry;
        }

        /// <summary>
        /// Reverse of UpDataToArry. It returns null or an empty string on success, otherwise an
        /// error message. Unlike CheckArry, the length must equal this instance's Size. The CRC is
        /// computed before the start-mark check but compared after it, so a bad start mark is
        /// reported first.
        /// </summary>
        public string ArryToData()
        {
            if (arry == null || arry.Length != Size) return "参数数组错误\n";

            ushort calculatedCRC = CRC.CRC16_1021(0, arry, 6, arry.Length - 6);
            if (StartBlock != BitConverter.ToUInt32(arry, 0)) return "参数存储区起始标识错误\n";
            if (calculatedCRC != BitConverter.ToUInt16(arry, 4)) return "参数存储区CRC校验错误\n";

            // CRC fields are refreshed only after validation, so a rejected image leaves them
            // unchanged.
            this.startBlock = DsppParaArea.StartBlock;
            this.crcData = calculatedCRC;
            // crcSche is read from the image rather than recomputed, because it belongs to the
            // schema area and cannot be derived from these bytes.
            this.crcSche = BitConverter.ToUInt16(arry, 6);
            this.crcArea = CRC.CRC16_1021(0, arry, 0, arry.Length);

            int len;
            byte[] buffer;

            len = Table.name0.length;
            buffer = new byte[len];
            Buffer.BlockCopy(arry, Table.name0.addres, buffer, 0, len);
            // UTF-8 decoding of the whole field, then removal of NUL padding, the U+F8F5 character
            // and U+FFFD, so a name shorter than its field comes back without trailing padding.
            name0 = Regex.Replace(Encoding.UTF8.GetString(buffer), "\0|\uF8F5|�", "");

            len = Table.name1.length;
            buffer = new byte[len];
            Buffer.BlockCopy(arry, Table.name1.addres, buffer, 0, len);
            name1 = Regex.Replace(Encoding.UTF8.GetString(buffer), "\0|\uF8F5|�", "");

            len = Table.name2.length;
            buffer = new byte[len];
            Buffer.BlockCopy(arry, Table.name2.addres, buffer, 0, len);
            name2 = Regex.Replace(Encoding.UTF8.GetString(buffer), "\0|\uF8F5|�", "");

            len = Table.name3.length;
            buffer = new byte[len];
            Buffer.BlockCopy(arry, Table.name3.addres, buffer, 0, len);
            name3 = Regex.Replace(Encoding.UTF8.GetString(buffer), "\0|\uF8F5|�", "");

            // A lock-block error stops parsing here. The names are already updated, but the link
            // and mode parts keep their old values.
            string res = locked.Set(arry, Table.look.addres);
            if (!string.IsNullOrEmpty(res)) return res;

            len = Table.link.length;
            buffer = new byte[len];
            Buffer.BlockCopy(arry, Table.link.addres, buffer, 0, len);
            Link.ArryToData(buffer);

            // Whatever modePara reports for the block at offset 256 becomes the result, so its
            // errors reach the caller unchanged.
            int offset = Table.para.addres;
            return modePara.ArryToData(arry, offset);
        }

        /// <summary>
        /// Single-chip layout: sizes each modePara section from the channel counts in funcList and
        /// resets every entry to defaults. Arrays are reallocated only when the count differs, but
        /// each slot is overwritten with a new part either way, so earlier settings are not kept. A
        /// section whose gain block is absent (count 0) is set to null. FindUnit and FindAddr take
        /// 1-based channel numbers, hence i + 1 throughout, and FindAddr returns -1 when a block is
        /// absent.
        /// </summary>
        protected void InitFromAddrList_Once()
        {
            int iEnv, iMid, iPre, iOut;

            iEnv = funcList.FindChan(FuncName.IntEnvGain);
            if (iEnv != 0)
            {
                if (modePara.CountIntEnv != iEnv)
                {
                    modePara.IntEnvPart = new EnvPara[iEnv];
                }

                for (int i = 0; i < iEnv; i++)
                {

                    EnvPara envPart = new EnvPara();
                    envPart.GainType = GainType.GainBypass;
                    envPart.gain.start = 1;

                    // The PEQ unit count for channel i + 1 becomes the filter count, while the FIR
                    // length comes from a separate lookup of the FIR block.
                    int iFt = funcList.FindUnit(FuncName.IntEnvPEQ, i + 1);
                    envPart.CountFt = iFt;

                    envPart.FdArry = FirDescribe.Default_x5();
                    envPart.LowCut = new FilterHLC2(0);

                    iFt = funcList.FindUnit(FuncName.IntEnvFIR, i + 1);
                    envPart.fir = new FilterFir(iFt);
                    envPart.fir.enable = 1;

                    modePara.IntEnvPart[i] = envPart;
                }
            }
            else modePara.IntEnvPart = null;

            iMid = funcList.FindChan(FuncName.IntputGain);
            if (iMid != 0)
            {
                if (modePara.CountIntMid != iMid)
                {
                    modePara.IntPutPart = new ChanPara[iMid];
                }

                for (int i = 0; i < iMid; i++)
                {
                    int iFt = funcList.FindUnit(FuncName.IntputPEQ, i + 1);
                    // The PEQ unit count picks the input part type: 15 or fewer units gives
                    // InAPara with that count; more gives InBPara with the count divided by 12,
                    // for example 60 units gives CountFt 5.
                    if (iFt <= 15)
                    {
                        InAPara inaPart = new InAPara();
                        inaPart.GainType = GainType.GainBypass;
                        inaPart.gain.start = 1;
                        inaPart.CountFt = iFt;
                        modePara.IntPutPart[i] = inaPart;
                        continue;
                    }
                    else
                    {
                        InBPara inbPart = new InBPara();
                        inbPart.GainType = GainType.GainBypass;
                        inbPart.gain.start = 1;
                        inbPart.CountFt = iFt / 12;
                        modePara.IntPutPart[i] = inbPart;
                        continue;
                    }
                }
            }
            else modePara.IntPutPart = null;

            iPre = funcList.FindChan(FuncName.OutPreGain);
            if (iPre != 0)
            {
                if (modePara.CountOutPre != iPre)
                {
                    modePara.OutPrePart = new OutPrePara[iPre];
                }

                for (int i = 0; i < iPre; i++)
                {
                    OutPrePara preChan = new OutPrePara();
                    preChan.GainType = GainType.GainBypass;
                    preChan.gain.start = 2;

                    int iFt = funcList.FindUnit(FuncName.OutPrePEQ, i + 1);
                    // The filter count is capped at 8, so 10 PEQ units still give 8 filters.
                    // ResetIIR runs after CountFt is set so the reset uses that count.
                    preChan.CountFt = iFt < 8 ? iFt : 8;
                    preChan.ResetIIR();

                    iFt = funcList.FindUnit(FuncName.OutPreFIR, i + 1);
                    // FIR description and filter are created only when the channel has FIR units.
                    // Otherwise they keep the OutPrePara defaults.
                    if (iFt != 0)
                    {
                        preChan.CountFM = 2;
                        preChan.FdArry = FirDescribeSimp.Default_x5();
                        preChan.fir = new FilterFir(iFt);
                    }

                    modePara.OutPrePart[i] = preChan;
                }
            }
            else modePara.OutPrePart = null;

            iOut = funcList.FindChan(FuncName.OutputGain);
            if (iOut != 0)
            {
                if (modePara.CountOutPut != iOut)
                {
                    modePara.OutPutPart = new OutPutPara[iOut];
                }

                for (int i = 0; i < iOut; i++)
                {
                    OutPutPara outChan = new OutPutPara();

                    outChan.GainType = GainType.GainBypass;
                    outChan.gain.start = 2;

                    int iFt = funcList.FindUnit(FuncName.OutputPEQ, i + 1);

                    outChan.CountFt = iFt;
                    // The high/low-cut filter type follows whether an OutputPEQCut block exists
                    // for the channel: FilterHLC1 without it, FilterHLC2 with it. Both arrays hold
                    // a pair of filters built with 0 and 1.
                    if (funcList.FindAddr(FuncName.OutputPEQCut, i + 1) == -1)
                    {
                        outChan.FtArryHL = new FilterHLC1[] { new FilterHLC1(0), new FilterHLC1(1) };

                    }
                    else
                    {
                        outChan.FtArryHL = new FilterHLC2[] { new FilterHLC2(0), new FilterHLC2(1) };
                    }

                    iFt = funcList.FindAddr(FuncName.OutputFIR, i + 1);
                    if (iFt != -1)
                    {
                        iFt = funcList.FindUnit(FuncName.OutputFIR, i + 1);
                        outChan.fir = new FilterFir(iFt);
                    }

                    // Either compressor block enables the RMS limiter. The RMS limiter PEQ count
                    // is taken separately and may be 0.
                    if (funcList.FindAddr(FuncName.FRmsCompress08, i + 1) != -1 ||
                        funcList.FindAddr(FuncName.RmsCompress0C, i + 1) != -1)
                    {
                        outChan.rmsl = new LimiterRms();
                    }

                    iFt = funcList.FindUnit(FuncName.FRmsLimiterAPEQ, i + 1);
                    outChan.CountFtRms = iFt;

                    if (funcList.FindAddr(FuncName.PeakCompress, i + 1) != -1)
                    {
                        outChan.peak = new LimiterPeak();
                    }
                    if (funcList.FindAddr(FuncName.Damp, i + 1) != -1)
                    {
                        outChan.damp = new Damp();
                    }
                    modePara.OutPutPart[i] = outChan;
                }
            }
            else modePara.OutPutPart = null;

            // Mixer shape: with input channels, it is inputs by outputs, for example 4 by 4 gives
            // 16 cells. Without inputs, the input count is derived from the mixer unit count, for
            // example 32 units over 4 outputs gives 8 inputs. An existing MixerNM with the same
            // cell count is reused, so its settings survive.
            if (funcList.FindAddr(FuncName.MixerNxM, 0) != -1)
            {
                if (modePara.CountIntMid != 0)
                {
                    int mixIn = modePara.CountIntMid;
                    int mixOut = modePara.CountOutPut;
                    if (modePara.mixer == null || !(modePara.mixer is MixerNM) || ((MixerNM)modePara.mixer).mixer.Length != mixIn * mixOut)
                    {
                        modePara.mixer = new MixerNM(mixIn, mixOut);
                    }
                }
                else
                {
                    int mixIn = funcList.FindUnit(FuncName.MixerNxM, 0) / modePara.CountOutPut;
                    int mixOut = modePara.CountOutPut;
                    if (modePara.mixer == null || !(modePara.mixer is MixerNM) || ((MixerNM)modePara.mixer).mixer.Length != mixIn * mixOut)
                    {
                        modePara.mixer = new MixerNM(mixIn, mixOut);
                    }
                }

            }
            else modePara.mixer = null;

            // Calibration is built when either level or delay blocks exist. The loop probes
            // channels 1..8, and only the channels found get a level (default 18.0) or a delay
            // (default 0.0), so the others keep whatever Calibration(4, 4) gives them.
            bool iLevel = funcList.FindChan(FuncName.CalibrationLevel) != 0;

            iMid = funcList.FindChan(FuncName.CalibrationDelay);
            if ((iLevel ? 1 : 0) + iMid != 0)
            {
                modePara.calibration = new Calibration(4, 4);
                modePara.calibration.type = Calibration.AtType.AtParaArea;
                for (int i = 0; i < 8; i++)
                {
                    int iA = funcList.FindAddr(FuncName.CalibrationLevel, i + 1);
                    int iD = funcList.FindAddr(FuncName.CalibrationDelay, i + 1);
                    if (iA != -1)
                    {
                        modePara.calibration.calichan[i].caliLevel = new CaliLevel(18.0f);
                    }
                    if (iD != -1)
                    {
                        modePara.calibration.calichan[i].caliDelay = new CaliDelay(0.0f);
                    }
                }
            }
            else modePara.calibration = null;

            // outMode is created when a second mixer block (index 1) exists. When it does not,
            // outMode is left as it was rather than cleared.
            if (funcList.FindAddr(FuncName.MixerNxM, 1) != -1)
            {
                modePara.outMode = new DspOutMode();
            }

        }
        /// <summary>
        /// Multi-chip layout: the input sections are cleared, the pre-stage and calibration are
        /// marked external, and each output channel template is replicated once per chip. The chip
        /// count comes from the ICx unit count and is treated as 1 when that count is 0.
        /// </summary>
        protected void InitFromAddrList_Mult()
        {
            int iMid, iPre, iOut;
            modePara.IntEnvPart = null;
            modePara.IntPutPart = null;
            modePara.ExternOutPre = true;
            modePara.ExternCalibration = true;
            int iDev = funcList.FindUnit(FuncName.ICx, 0, 1);
            iDev = iDev == 0 ? 1 : iDev;

            modePara.mixer = null;

            if (funcList.FindAddr(FuncName.MixerNxM, 0) != -1)
            {
                int iOP = funcList.FindChan(FuncName.OutPreGain);
                int mixIn = funcList.FindUnit(FuncName.MixerNxM, 0) / iOP;

                // With several chips the mixer is a routing table sized by the pre-stage channel
                // count. It is recreated unless it is already a MixerRoute with that output count.
                if (modePara.mixer == null || !(modePara.mixer is MixerRoute) || ((MixerRoute)modePara.mixer).CountOut != iOP)
                {
                    modePara.mixer = new MixerRoute(iOP);
                }
            }
            else modePara.mixer = null;

            bool iLevel = funcList.FindChan(FuncName.CalibrationLevel) != 0;

            iMid = funcList.FindChan(FuncName.CalibrationDelay);
            // Same probing as the single-chip case, but the calibration is marked global and the
            // level default is 23.0 instead of 18.0.
            if ((iLevel ? 1 : 0) + iMid != 0)
            {
                modePara.calibration = new Calibration(4, 4);
                modePara.calibration.type = Calibration.AtType.AtGlobal;
                for (int i = 0; i < 8; i++)
                {
                    int iA = funcList.FindAddr(FuncName.CalibrationLevel, i + 1);
                    int iD = funcList.FindAddr(FuncName.CalibrationDelay, i + 1);
                    if (iA != -1)
                    {
                        modePara.calibration.calichan[i].caliLevel = new CaliLevel(23.0f);
                    }
                    if (iD != -1)
                    {
                        modePara.calibration.calichan[i].caliDelay = new CaliDelay(0.0f);
                    }
                }
            }
            else modePara.calibration = null;

            // One device gain entry per pre-stage channel, each reset with start 2. The array is
            // reallocated only when the count changes.
            iPre = funcList.FindChan(FuncName.OutPreGain);
            if (iPre != 0)
            {
                if (modePara.CountDevGain != iPre)
                {
                    modePara.DevGain = new Dspp25DevicArea.DeviceChan[iPre];
                }

                for (int i = 0; i < iPre; i++)
                {
                    Dspp25DevicArea.DeviceChan devChan = new Dspp25DevicArea.DeviceChan();
                    devChan.start = 2;
                    modePara.DevGain[i] = devChan;
                }
            }
            else modePara.DevGain = null;

            iPre = funcList.FindChan(FuncName.OutPreGain);
            if (iPre != 0)
            {
                if (modePara.CountOutPre != iPre)
                {
                    modePara.OutPrePart = new OutPrePara[iPre];
                }

                for (int i = 0; i < iPre; i++)
                {
                    OutPrePara preChan = new OutPrePara();
                    // Pre-stage and output parts use GainMultFlag here rather than GainBypass as
                    // in the single-chip layout.
                    preChan.GainType = GainType.GainMultFlag;
                    preChan.gain.start = 2;

                    int iFt = funcList.FindUnit(FuncName.OutPrePEQ, i + 1);
                    preChan.CountFt = iFt < 8 ? iFt : 8;
                    preChan.ResetIIR();

                    iFt = funcList.FindUnit(FuncName.OutPreFIR, i + 1);
                    if (iFt != 0)
                    {
                        preChan.CountFM = 2;
                        preChan.FdArry = FirDescribeSimp.Default_x5();
                        preChan.fir = new FilterFir(iFt);
                    }

                    modePara.OutPrePart[i] = preChan;
                }
            }
            else modePara.OutPrePart = null;

            iPre = funcList.FindChan(FuncName.OutputGain);
            // Output slots are the per-chip channel count times the chip count. For example, 4
            // channels on 2 chips give 8 slots, and each template is built once per channel.
            iOut = iPre * iDev;

            if (iOut != 0)
            {
                if (modePara.CountOutPut != iOut)
                {
                    modePara.OutPutPart = new OutPutPara[iOut];
                }

                for (int i = 0; i < iPre; i++)
                {
                    OutPutPara outChan = new OutPutPara();

                    outChan.GainType = GainType.GainMultFlag;
                    outChan.gain.start = 2;

                    int iFt = funcList.FindUnit(FuncName.OutputPEQ, i + 1);

                    outChan.CountFt = iFt;
                    if (funcList.FindAddr(FuncName.OutputPEQCut, i + 1) == -1)
                    {
                        outChan.FtArryHL = new FilterHLC1[] { new FilterHLC1(0), new FilterHLC1(1) };

                    }
                    else
                    {
                        outChan.FtArryHL = new FilterHLC2[] { new FilterHLC2(0), new FilterHLC2(1) };
                    }

                    iFt = funcList.FindUnit(FuncName.OutputFIR, i + 1);
                    // FIR presence is tested by unit count here, whereas the single-chip layout
                    // tests the block address.
                    if (iFt != 0)
                    {
                        outChan.fir = new FilterFir(iFt);
                    }

                    // A DEQ block gives the channel three DEQ filters. This is set only in the
                    // multi-chip layout.
                    if (funcList.FindAddr(FuncName.OutputDEQ_IIR, i + 1) != -1)
                    {
                        outChan.CountFtDEQ = 3;
                    }

                    if (funcList.FindAddr(FuncName.FRmsCompress08, i + 1) != -1 ||
                        funcList.FindAddr(FuncName.RmsCompress0C, i + 1) != -1)
                    {
                        outChan.rmsl = new LimiterRms();
                    }

                    iFt = funcList.FindUnit(FuncName.FRmsLimiterAPEQ, i + 1);
                    outChan.CountFtRms = iFt;

                    if (funcList.FindAddr(FuncName.PeakCompress, i + 1) != -1)
                    {
                        outChan.peak = new LimiterPeak();
                    }
                    if (funcList.FindAddr(FuncName.Damp, i + 1) != -1)
                    {
                        outChan.damp = new Damp();
                    }
                    // Chip-major layout: chip j's copy of channel i sits at iPre*j + i. With 4
                    // channels, channel 1 fills slots 1 and 5. InitFromDM0 relies on this order.
                    // Each slot receives its own clone, so the chips can be edited independently.
                    for (int j = 0; j < iDev; j++)
                    {
                        modePara.OutPutPart[iPre * j + i] = (OutPutPara)outChan.Clone();
                    }
                }
            }
            else modePara.OutPutPart = null;

            if (funcList.FindAddr(FuncName.MixerNxM, 1) != -1)
            {
                modePara.outMode = new DspOutMode();
            }

        }
        /// <summary>
        /// Chooses the layout from the ICx channel count: 0 means a single chip; anything else
        /// means the multi-chip layout.
        /// </summary>
        public void InitFromAddrList()
        {
            int iIC1 = funcList.FindChan(FuncName.ICx);

            if (iIC1 == 0)
            {
                InitFromAddrList_Once();
            }
            else
            {
                InitFromAddrList_Mult();
            }
        }

        /// <summary>
        /// Pulls values from the schema area into the parts built by InitFromAddrList, which must
        /// run first so that the counts and arrays match funcList. Each value sits at the 32-bit
        /// address (page &lt;&lt; 16) + addr + k; for example, page 1, addr 0x100, k 2 gives
        /// 0x10102. The schema CRC is recorded so the stored image points back to this schema.
        /// </summary>
        public void InitFromDM0(DsppSchmeArea area)
        {
            crcSche = area.crcData;


            int iDev = funcList.FindUnit(FuncName.ICx, 0);
            int devMax = iDev == 0 ? 1 : iDev;
            // The output FIR loop walks only the per-chip channel count and fans each value out to
            // every chip copy.
            int chans = funcList.FindChan(FuncName.OutputGain);

            // FIR coefficients are written into the HnDsp array of each channel that has a FIR,
            // one value per tap.
            for (int i = 0; i < modePara.CountIntEnv; i++)
            {
                if (modePara.IntEnvPart[i].fir != null)
                {
                    int len = modePara.IntEnvPart[i].fir.Count;
                    FuncRecord rcd = funcList.Find(FuncName.IntEnvFIR, i + 1);
                    double[] dArry = modePara.IntEnvPart[i].fir.HnDsp;
                    for (int k = 0; k < len; k++)
                    {
                        dArry[k] = area.GetParameter((((uint)rcd.page) << 16) + (uint)(rcd.addr + k));
                    }
                }
            }

            for (int i = 0; i < modePara.CountOutPre; i++)
            {
                if (modePara.OutPrePart[i].fir != null)
                {
                    int len = modePara.OutPrePart[i].fir.Count;
                    FuncRecord rcd = funcList.Find(FuncName.OutPreFIR, i + 1);
                    for (int k = 0; k < len; k++)
                    {
                        double val = area.GetParameter((((uint)rcd.page) << 16) + (uint)(rcd.addr + k));
                        // The pre-stage holds one part per channel shared by every chip, so the
                        // coefficient read for channel i goes to that channel's part.
                        modePara.OutPrePart[i].fir.HnDsp[k] = val;
                    }
                }
            }

            for (int i = 0; i < chans; i++)
            {
                if (modePara.OutPutPart[i].fir != null)
                {
                    int len = modePara.OutPutPart[i].fir.Count;
                    FuncRecord rcd = funcList.Find(FuncName.OutputFIR, i + 1);
                    for (int k = 0; k < len; k++)
                    {
                        double val = area.GetParameter((((uint)rcd.page) << 16) + (uint)(rcd.addr + k));
                        // Matches the chip-major order from InitFromAddrList_Mult, so one
                        // coefficient read at chans*j + i reaches chip j's copy of channel i.
                        for (int j = 0; j < devMax; j++)
                        {
                            modePara.OutPutPart[chans * j + i].fir.HnDsp[k] = val;
                        }
                    }
                }
            }

            // Only a MixerNM is filled here. A MixerRoute or a missing mixer is skipped.
            MixerNM mNM = modePara.mixer as MixerNM;

            if (mNM != null)
            {
                FuncRecord rcd = funcList.Find(FuncName.MixerNxM, 0);

                // The mixer array is split into devMax equal blocks. One schema value is read per
                // cell of a block and applied to the matching cell of each block, at
                // Length/devMax*k + j.
                for (int j = 0; j < mNM.mixer.Length / devMax; j++)
                {
                    float val = area.GetParameter((((uint)rcd.page) << 16) + (uint)(rcd.addr + j));


                    for (int k = 0; k < devMax; k++)
                    {
                        MixerIn mix = mNM.mixer[mNM.mixer.Length / devMax * k + j];
                        // Zero means mute. Otherwise the sign gives the phase, and the gain in dB
                        // is 20*log10 of the magnitude, truncated toward zero to 0.1 dB. For
                        // example, 0.5 gives -60.206 tenths before the int cast, so -6.0.
                        if (val == 0)
                        {
                            mix.mute = 1;
                            mix.phase = 0;
                            mix.gain = 0;
                        }
                        else
                        {
                            mix.phase = (byte)(val < 0 ? 1 : 0);
                            val = Math.Abs(val);
                            mix.mute = 0;
                            mix.gain = (int)(Math.Log10(val) * 20.0f * 10.0f) / 10.0f;
                        }
                    }
                }
            }

            if (modePara.calibration != null)
            {
                for (int i = 0; i < modePara.calibration.calichan.Length; i++)
                {

                    FuncRecord rcd = funcList.Find(FuncName.CalibrationLevel, i + 1);
                    // Only channels that have a level record are read. A stored 0 is treated as 1
                    // (0 dB), so it maps to the 18.0 default; a value of 2 gives 6.02 + 18 =
                    // 24.02.
                    if (rcd != null)
                    {
                        double value = area.GetParameter((((uint)rcd.page) << 16) + (uint)(rcd.addr));
                        if (value == 0) value = 1.0;
                        modePara.calibration.calichan[i].caliLevel.value = (float)(Math.Log10(value) * 20.0f + 18.0f);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the whole current image with one byte without touching the CRC fields, so the
        /// image no longer passes CheckArry unless it is rebuilt.
        /// </summary>
        public void ClearArray(byte value)
        {
            for (int i = 0; i < arry.Length; i++)
            {
                arry[i] = value;
            }
        }

        /// <summary>
        /// Text dump of the fields, ending with the offset one past the mode block, computed as 256
        /// plus modePara.Length.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("startBlock={0:X8} daCrc={1:X4} shCrc={2:X4}\n",
                DsppParaArea.StartBlock, crcData, crcSche));
            sb.Append("Name0:" + name0 + "\n");
            sb.Append("Name1:" + name1 + "\n");
            sb.Append("Name2:" + name2 + "\n");
            sb.Append("Name3:" + name3 + "\n");
            sb.Append(locked.ToString() + "\n");
            sb.Append(Link.ToString() + "\n");
            sb.Append(modePara.ToString() + "\n");
            int endPos = Table.para.addres + modePara.Length;
            sb.Append(string.Format("存储区已写入0x{0:X4}.\n", endPos));
            return sb.ToString();
        }

        /// <summary>
        /// Copies only name2, name3, the lock block and the mode parameters from another area;
        /// name0, name1 and the link stay as they are. Lock and mode parts that are null on this
        /// side are skipped. Because null strings concatenate to empty, tips and errr come back as
        /// empty strings rather than null when there is nothing to report.
        /// </summary>
        public override void Set(ParaAreaBass area, out string tips, out string errr)
        {
            tips = null; errr = null;
            string t1 = null, e1 = null;
            name2 = (string)area.name2.Clone();
            name3 = (string)area.name3.Clone();
            locked?.Set(area.locked);
            modePara?.Set(area.modePara, out t1, out e1);
            tips += t1; errr += e1;
        }

        /// <summary>
        /// Delegates to the copy constructor, so the clone's image is zeroed and must be rebuilt
        /// with UpDataToArry.
        /// </summary>
        public DsppParaArea Clone()
        {
            return new DsppParaArea(this);
        }



    }
}
