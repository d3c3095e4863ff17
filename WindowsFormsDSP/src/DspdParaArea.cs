/*
 * Converts a DSP-D parameter area between its 11872-byte storage image and editable objects.
 * ArryToData checks the image CRC, then splits the image into names, lock and link data, delays,
 * the DSP program, the parameter RAM, the control register, the function address list and the mode
 * parameters. Before the mode parameters fill them, InitFromAddrList builds the channel objects
 * from the address list. UpDataToParameter works the edited settings into 28-bit fixed-point
 * parameter words at addresses found in the address list, and UpDataToArry packs every part into a
 * new image with a trailing CRC. InitFromAddrList reads mixer gains from the parameter RAM, so the
 * RAM must be loaded first.
 */
using System;
using System.Text;

namespace WindowsFormsDSP
{
    // DSPD产品处理区
    public class DspdParaArea : ParaAreaBass
    {
        /// <summary>
        /// Two sample counts stored at Table.dely; UpDataToParameter fills them only when the
        /// address list has no input delay block.
        /// </summary>
        public ushort[] delay;
        /// <summary>
        /// Written unchanged to the two bytes at Table.type and read back by ArryToData.
        /// </summary>
        public UInt16 iccode = 1;

        /// <summary>
        /// 5120 bytes of DSP program, filling Table.prog exactly; ToString shows them as 1024
        /// five-byte words.
        /// </summary>
        public byte[] program;
        /// <summary>
        /// Parameter RAM of 1024 four-byte words, most significant byte first, addressed by word
        /// index 0..1023 as returned by funcList.FindAddr.
        /// </summary>
        public byte[] parameter;
        /// <summary>
        /// 19 bytes, the exact length of Table.regt.
        /// </summary>
        public byte[] controlRegister;


        /// <summary>
        /// Image length: the sections in Table end at 11870 (0x2E5E), and the 2-byte CRC follows.
        /// </summary>
        public static readonly int Size = 11872;
        /// <summary>
        /// Byte offset and length of each section inside the image. The offsets chain: prog 587 +
        /// 0x1400 = 0x164B starts sram, 0x164B + 0x1000 = 0x264B starts regt, and so on up to para,
        /// which ends at Size-2. Byte 167 and bytes 184..580 belong to no section and are written
        /// as zero.
        /// </summary>
        public class Table
        {
            public static readonly TableRecord name0 = new TableRecord(0, 30);
            public static readonly TableRecord name1 = new TableRecord(30, 50);
            public static readonly TableRecord name2 = new TableRecord(80, 50);
            public static readonly TableRecord name3 = new TableRecord(130, 30);
            public static readonly TableRecord look = new TableRecord(160, 7);
            public static readonly TableRecord link = new TableRecord(168, 16);
            public static readonly TableRecord dely = new TableRecord(581, 4);
            public static readonly TableRecord type = new TableRecord(585, 2);
            public static readonly TableRecord prog = new TableRecord(587, 0x1400);
            public static readonly TableRecord sram = new TableRecord(0x164B, 0x1000);
            public static readonly TableRecord regt = new TableRecord(0x264B, 0x13);
            public static readonly TableRecord list = new TableRecord(0x265E, 0x200);
            public static readonly TableRecord para = new TableRecord(0x285E, 0x600);

            /// <summary>
            /// The CRC takes the last two bytes, outside every other section.
            /// </summary>
            public static readonly TableRecord crcs = new TableRecord(Size - 2, 2);
        }

        /////////////////////////////////////////////////////////
        public ushort crcArea;
        /// <summary>
        /// Section CRCs of the last image packed or loaded. crcStop is the stored whole-image CRC,
        /// and crcArea continues that CRC over its own two bytes.
        /// </summary>
        public ushort crcProg;
        public ushort crcPara;
        public ushort crcMode;
        public ushort crcStop;
        /////////////////////////////////////////////////////////

        public DspdParaArea()
        {
            // Allocates every buffer at the size its Table section needs, so UpDataToArry and
            // ArryToData can copy fixed lengths.
            delay = new ushort[2];
            program = new byte[5120];
            parameter = new byte[4096];
            controlRegister = new byte[19];

            locked = new DspdLocked();
            Link = new LinkTurn(2, 4);
            funcList = new FuncList();
            modePara = new ModePara();
            arry = new byte[Size];
            cache = new byte[Table.para.length];
        }


        /// <summary>
        /// Copies the names, the two delays and clones of locked, Link, funcList and modePara.
        /// program, parameter, controlRegister, arry and cache stay null, so the copy can't go
        /// through UpDataToArry, ArryToData or UpDataToParameter until they are set.
        /// </summary>
        public DspdParaArea(DspdParaArea source)
        {
            name0 = source.name0.Clone() as string;
            name1 = source.name1.Clone() as string;
            name2 = source.name2.Clone() as string;
            name3 = source.name3.Clone() as string;
            delay = new ushort[2];
            Array.Copy(source.delay, delay, 2);
            locked = source.locked.Clone();
            Link = source.Link.Clone();
            funcList = source.funcList.Clone();
            modePara = source.modePara.Clone();
        }

        /// <summary>
        /// With write true, only arry and cache are made, for an area that just carries a raw image
        /// (ProductDspd keeps its stored presets this way); with false it matches the default
        /// constructor.
        /// </summary>
        public DspdParaArea(bool write)
        {
            if (!write)
            {
                delay = new ushort[2];
                program = new byte[5120];
                parameter = new byte[4096];
                controlRegister = new byte[19];
                locked = new DspdLocked();
                Link = new LinkTurn(2, 4);
                funcList = new FuncList();
                modePara = new ModePara();
            }
            arry = new byte[Size];
            cache = new byte[Table.para.length];
        }


        #region SET GET Paramers

        /// <summary>
        /// Fills the four identity texts with fixed values; UpDataToArry writes name3, trailing
        /// spaces included, into its 30-byte field.
        /// </summary>
        public void SetIdent()
        {
            name0 = "AP v1.0.0.0";
            name1 = "Garsalin|DigiMod-X|DigiModXnnnn";
            name2 = "||";
            name3 = "DM3004P4_2IN-3OUT4D           ";
        }


        /// <summary>
        /// Stores a raw 32-bit value at word regaddr, used for sample counts such as delay, hold,
        /// attack and release. On a little-endian machine pat[3] is the most significant byte, so
        /// the word is stored most significant byte first.
        /// </summary>
        public void SetParameter(int regaddr, UInt32 data)
        {
            regaddr = regaddr * 4;
            byte[] pat = BitConverter.GetBytes(data);
            parameter[regaddr] = pat[3];
            parameter[regaddr + 1] = pat[2];
            parameter[regaddr + 2] = pat[1];
            parameter[regaddr + 3] = pat[0];
        }
        /// <summary>
        /// Converts to fixed point with 23 fraction bits and keeps the low 28 bits, giving a range
        /// of about -16 to +16. Example: 1.0 becomes 0x00800000, stored as 00 80 00 00; -1.0
        /// becomes 0xFF800000, masked to 0x0F800000.
        /// </summary>
        public void SetParameter(int regaddr, float data)
        {
            regaddr = regaddr * 4;
            // The cast truncates toward zero, so 0.1 becomes 838860 (0x000CCCCC) instead of
            // 838860.8.
            int int_data = (int)(data * Math.Pow(2, 23));
            UInt32 pri_data = (UInt32)(int_data) & 0x0fffffff;
            byte[] pat = BitConverter.GetBytes(pri_data);
            parameter[regaddr] = pat[3];
            parameter[regaddr + 1] = pat[2];
            parameter[regaddr + 2] = pat[1];
            parameter[regaddr + 3] = pat[0];
        }
        /// <summary>
        /// Same encoding as the float overload, used for the double coefficients from
        /// DspAlgorithm.CalcAB.
        /// </summary>
        public void SetParameter(int regaddr, double data)
        {
            regaddr = regaddr * 4;
            int int_data = (int)(data * Math.Pow(2, 23));
            UInt32 pri_data = (UInt32)(int_data) & 0x0fffffff;
            byte[] pat = BitConverter.GetBytes(pri_data);
            parameter[regaddr] = pat[3];
            parameter[regaddr + 1] = pat[2];
            parameter[regaddr + 2] = pat[1];
            parameter[regaddr + 3] = pat[0];
        }
        /// <summary>
        /// Returns num words starting at regaddr, each reversed back into machine order so
        /// BitConverter.ToInt32 can read it; the raw bits are not sign-extended here.
        /// </summary>
        public byte[] GetParameter(int regaddr, int num)
        {
            byte[] value = new byte[num * 4];
            regaddr = regaddr * 4;
            for (int i = 0; i < num; i++)
            {
                int n = i * 4;
                value[n] = parameter[regaddr + 3];
                value[n + 1] = parameter[regaddr + 2];
                value[n + 2] = parameter[regaddr + 1];
                value[n + 3] = parameter[regaddr];
                regaddr += 4;
            }
            return value;
        }
        /// <summary>
        /// Inverse of SetParameter(float). Bit 27 is the sign of the 28-bit word, so it is extended
        /// into the top four bits before scaling: stored 0x0F800000 becomes 0xFF800000 = -8388608,
        /// which scales to -1.0.
        /// </summary>
        public float GetParameter(int regaddr)
        {
            byte[] pat = GetParameter(regaddr, 1);
            int value = BitConverter.ToInt32(pat, 0);
            if ((value & 0x08000000) != 0)
            {
                value |= unchecked((int)0xf0000000);
            }
            return (float)(value / Math.Pow(2, 23));
        }
        /// <summary>
        /// Raw word as an int, with no sign extension or scaling, for values written with
        /// SetParameter(int, UInt32).
        /// </summary>
        public int GetParameterInt(int regaddr)
        {
            byte[] pat = GetParameter(regaddr, 1);
            int value = BitConverter.ToInt32(pat, 0);
            return value;
        }
        #endregion SET GET Paramers

        #region 模式初始化函数

        /// <summary>
        /// Rebuilds the channel objects from the address list. Each IntputGain channel gives an
        /// input and each OutputGain channel an output, the PEQ unit counts become band counts, and
        /// limiter, damp and mixer objects exist only where their blocks do. Every channel object
        /// is replaced, so earlier settings are lost; ArryToData calls this before
        /// modePara.ArryToData refills them.
        /// </summary>
        public void InitFromAddrList()
        {
            #region 输入

            int count_inpart = funcList.FindChan(FuncName.IntputGain);
            if (count_inpart == 0)
            {
                modePara.IntPutPart = null;
            }
            else
            {
                // The array is reallocated only when the channel count changes, but each entry is
                // replaced anyway.
                if (modePara.CountIntMid != count_inpart)
                {
                    modePara.IntPutPart = new ChanPara[count_inpart];
                }
                for (int chan = 0; chan < count_inpart; chan++)
                {
                    modePara.IntPutPart[chan] = new InAPara();
                    modePara.IntPutPart[chan].GainType = GainType.Gain;
                    modePara.IntPutPart[chan].gain.start = 1;
                    // Channels are numbered from 1 in the address list, so array index chan looks
                    // up chan + 1.
                    int count = funcList.FindUnit(FuncName.IntputPEQ, chan + 1);
                    modePara.IntPutPart[chan].CountFt = count;
                }
            }
            #endregion 输入
            #region 输出
            int count_outpart = funcList.FindChan(FuncName.OutputGain);
            if (count_outpart == 0)
            {
                modePara.OutPutPart = null;
            }
            else
            {
                if (count_outpart != modePara.CountOutPut)
                {
                    modePara.OutPutPart = new OutPutPara[count_outpart];
                }
                for (int chan = 0; chan < count_outpart; chan++)
                {
                    // Each output is built whole and always gets two high/low-cut objects, indexes
                    // 0 and 1, which UpDataToParameter and the filter index after the PEQ bands
                    // rely on.
                    OutPutPara Part = new OutPutPara();
                    Part.GainType = GainType.Gain;
                    Part.gain.start = 2;
                    int count_of_filter = funcList.FindUnit(FuncName.OutputPEQ, chan + 1);
                    Part.CountFt = count_of_filter;
                    // # HPL/LC
                    Part.FtArryHL = new FilterHLC1[2] { new FilterHLC1(0), new FilterHLC1(1) };

                    // Either RMS compressor block variant gives the channel an RMS limiter.
                    if (-1 != funcList.FindAddr(FuncName.FRmsCompress08, chan + 1) || -1 != funcList.FindAddr(FuncName.RmsCompress0C, chan + 1))
                    {
                        Part.rmsl = new LimiterRms();
                    }

                    // The shaping filter count comes from the A block; UpDataToParameter writes
                    // the same coefficients into the B block as well.
                    count_of_filter = funcList.FindUnit(FuncName.FRmsLimiterAPEQ, chan + 1);
                    Part.CountFtRms = count_of_filter;


                    if (-1 != funcList.FindAddr(FuncName.PeakCompress, chan + 1))
                    {
                        Part.peak = new LimiterPeak();
                    }

                    if (-1 != funcList.FindAddr(FuncName.Damp, chan + 1))
                    {
                        Part.damp = new Damp();
                    }
                    modePara.OutPutPart[chan] = Part;
                }
            }
            #endregion 输出
            #region 混音模式初始化
            // An A/B mixer needs both of its blocks; failing that, an NxM block makes a
            // cross-point mixer, and with neither there is no mixer.
            if (-1 != funcList.FindAddr(FuncName.MixerA, 0) &&
                -1 != funcList.FindAddr(FuncName.MixerB, 0))
            {
                modePara.mixer = new MixerAB();
            }
            else if (-1 != funcList.FindAddr(FuncName.MixerNxM, 0))
            {
                // An existing NxM mixer is kept only when it already has inputs × outputs points;
                // for example 2 inputs and 3 outputs need 6.
                if (modePara.mixer == null || (modePara.mixer as MixerNM) == null || !((modePara.mixer as MixerNM).mixer.Length == count_inpart * count_outpart))
                {
                    modePara.mixer = new MixerNM(count_inpart, count_outpart);
                }
                MixerNM pmixer = modePara.mixer as MixerNM;
                int start = funcList.FindAddr(FuncName.MixerNxM, 0);
                // Cross point i is parameter word start + i, so the parameter RAM must already
                // hold the loaded image.
                for (int i = 0; i < pmixer.mixer.Length; i++, start++)
                {
                    float ckv = GetParameter(start);
                    // A zero word reads back as mute, since UpDataToParameter writes 0 for a muted
                    // point.
                    if (ckv == 0)
                    {
                        pmixer.mixer[i].mute = 1;
                        pmixer.mixer[i].phase = 0;
                        pmixer.mixer[i].gain = 0;
                    }
                    else
                    {
                        if (ckv < 0)
                        {
                            ckv = Math.Abs(ckv);
                            pmixer.mixer[i].phase = 1;
                        }
                        else
                        {
                            pmixer.mixer[i].phase = 0;
                        }
                        pmixer.mixer[i].mute = 0;
                        // Gain in dB, truncated toward zero to 0.1 dB: 0.5 gives -6.0206 dB, then
                        // -60.206, then -60, then -6.0.
                        pmixer.mixer[i].gain = (float)((int)(20 * Math.Log10(ckv) * 10)) / 10;
                    }
                }
            }
            else
            {
                modePara.mixer = null;
            }
            #endregion 混音模式初始化
        }


        #endregion 模式初始化函数

        #region UpDataToArry
        /// <summary>
        /// 将参数空间数据写入存储区数组中
        /// </summary>
        public void UpDataToArry()
        {
            // A fresh zeroed image, so short names and unused bytes end up zero-filled.
            byte[] pat = new byte[Size];
            // 名称
            byte[] name = Encoding.UTF8.GetBytes(name0);
            int length = Table.name0.length;
            // UTF-8 bytes beyond the field are cut off, which can split a multi-byte character.
            if (length > name.Length)
            {
                length = name.Length;
            }
            Buffer.BlockCopy(name, 0, pat, Table.name0.addres, length);
            name = Encoding.UTF8.GetBytes(name1);
            length = Table.name1.length;
            if (length > name.Length)
            {
                length = name.Length;
            }
            Buffer.BlockCopy(name, 0, pat, Table.name1.addres, length);
            name = Encoding.UTF8.GetBytes(name2);
            length = Table.name2.length;
            if (length > name.Length)
            {
                length = name.Length;
            }
            Buffer.BlockCopy(name, 0, pat, Table.name2.addres, length);
            name = Encoding.UTF8.GetBytes(name3);
            length = Table.name3.length;
            if (length > name.Length)
            {
                length = name.Length;
            }
            Buffer.BlockCopy(name, 0, pat, Table.name3.addres, length);
            // 服务端锁定部分
            length = Table.look.length;
            // Exactly Table.look.length (7) bytes are copied, so locked.GetBytes has to return at
            // least that many.
            name = locked.GetBytes();
            Buffer.BlockCopy(name, 0, pat, Table.look.addres, length);
            // 连接
            length = Table.link.length;
            name = Link.GetBytes();
            Buffer.BlockCopy(name, 0, pat, Table.link.addres, length);

            // 延时
            Buffer.BlockCopy(BitConverter.GetBytes(delay[0]), 0, pat, Table.dely.addres, 2);
            // Delays and iccode are written in machine byte order by BitConverter, unlike the
            // big-endian parameter words.
            Buffer.BlockCopy(BitConverter.GetBytes(delay[1]), 0, pat, Table.dely.addres + 2, 2);
            // 类型
            Buffer.BlockCopy(BitConverter.GetBytes(iccode), 0, pat, Table.type.addres, 2);
            // DSP程序
            int start = Table.prog.addres;
            // The program and parameter buffers are copied whole, 0x1400 and 0x1000 bytes,
            // matching their Table lengths.
            Buffer.BlockCopy(program, 0, pat, start, 0x1400);
            // DSP参数
            start = Table.sram.addres;
            Buffer.BlockCopy(parameter, 0, pat, start, 0x1000);
            // 控制寄存器
            byte[] data = controlRegister;
            length = Table.regt.length;
            Buffer.BlockCopy(data, 0, pat, Table.regt.addres, length);
            // 地址表 
            start = Table.list.addres;
            length = Table.list.length;
            data = funcList.ToBytes();
            // The address list is cut to 0x200 bytes, and a shorter list leaves the rest of the
            // section zero.
            if (length > data.Length)
            {
                length = data.Length;
            }
            Buffer.BlockCopy(data, 0, pat, start, length);
            // 模式参数
            start = Table.para.addres;
            data = modePara.GetBytes();
            // Copied at full length, so modePara.GetBytes must return no more than 0x600 bytes to
            // stay inside the para section.
            Buffer.BlockCopy(data, 0, pat, start, data.Length);
            // ＣＲＣ校验
            Array.Copy(BitConverter.GetBytes(CRC.CRC16_1021(0, pat, 0, Size - 2)), 0, pat, Size - 2, 2);
            // The section CRCs come from the finished image, so they match what ArryToData
            // computes from the same bytes.
            crcStop = BitConverter.ToUInt16(pat, Size - 2);
            crcProg = CRC.CRC16_1021(0, pat, Table.prog.addres, Table.prog.length);
            crcPara = CRC.CRC16_1021(0, pat, Table.sram.addres, Table.sram.length);
            crcMode = CRC.CRC16_1021(0, pat, Table.para.addres, Table.para.length);
            // The second call is seeded with the whole-image CRC and runs over the two stored CRC
            // bytes.
            crcArea = CRC.CRC16_1021(crcStop, pat, Size - 2, 2);
            // The new image replaces arry only once it is complete.
            arry = pat;
        }

        #endregion UpDataToArry

        #region UpDataToParameter
        /// <summary>
        /// Turns the channel settings into parameter words. Each block is found through
        /// funcList.FindAddr and written only when its address is a valid word index (0..1023), so
        /// a missing block (-1) is skipped. Gains become linear factors, delays become 48 kHz
        /// sample counts, filters become 5-word biquads and limiter times become constants; product
        /// supplies the per-channel limits used for limiter scaling.
        /// </summary>
        public void UpDataToParameter(ProductDspBase product)
        {
            // 输入
            for (int chn = 0; chn < modePara.CountIntMid; chn++)
            {
                int addr;
                // 增益
                addr = funcList.FindAddr(FuncName.IntputGain, chn + 1);
                if (addr >= 0 && addr < 1024)
                {
                    // dB to a linear factor, where mute forces 0 and phase inverts the sign: 0 dB
                    // gives 1.0 (0x00800000), and inverted it gives -1.0.
                    float ckv = (float)Math.Pow(10, (modePara.IntPutPart[chn].gain.gain / 20));
                    if (modePara.IntPutPart[chn].gain.mute == 1)
                    {
                        ckv = 0;
                    }
                    if (modePara.IntPutPart[chn].gain.phase == 1)
                    {
                        ckv *= -1;
                    }
                    SetParameter(addr, ckv);
                }

                // 延时
                addr = funcList.FindAddr(FuncName.IntputDelay, chn + 1);
                if (addr >= 0 && addr < 1024)
                {
                    // Seconds to samples plus 1.5, then truncated: 0.001 s gives 48 + 1.5 = 49.5,
                    // which truncates to 49.
                    UInt32 value = (UInt32)(modePara.IntPutPart[chn].gain.delay * 48000 + 1.5);
                    SetParameter(addr, value);
                }
                else
                {
                    // Without a delay block the input delay goes into the delay words. With a
                    // single input it is halved into both: 0.002 s gives 0.001 × 48000 + 1.5,
                    // which is 49 in each.
                    if (modePara.CountIntMid == 1)
                    {
                        // 2路 1路模式
                        delay[0] = (ushort)(modePara.IntPutPart[chn].gain.delay / 2 * 48000 + 1.5);
                        delay[1] = (ushort)(modePara.IntPutPart[chn].gain.delay / 2 * 48000 + 1.5);
                    }
                    else
                    {
                        // delay has two entries, so this path covers only channels 0 and 1.
                        delay[chn] = (ushort)(modePara.IntPutPart[chn].gain.delay * 48000 + 1.5);
                    }
                }
                // Each band takes 5 words, so band 2 of a PEQ block at word 100 starts at word 110
                // and holds b0, b1, b2, -a1, -a2.
                for (int index = 0; index < modePara.IntPutPart[chn].CountFt; index++)
                {
                    FilterIIR filter = modePara.IntPutPart[chn].FtArryIIR[index];
                    int bass = funcList.FindAddr(FuncName.IntputPEQ, chn + 1);
                    if (bass >= 0 && bass < 1024)
                    {
                        bass += index * 5;
                        DspAlgorithm.CalcAB(filter, 48000);
                        double[] a = filter.ABdsp_.a;
                        double[] b = filter.ABdsp_.b;
                        SetParameter(bass, b[0]);
                        SetParameter(bass + 1, b[1]);
                        SetParameter(bass + 2, b[2]);
                        // The feedback coefficients are written negated.
                        SetParameter(bass + 3, -a[1]);
                        SetParameter(bass + 4, -a[2]);
                    }
                }
            }
            // 输出
            for (int chn = 0; chn < modePara.CountOutPut; chn++)
            {
                int addr = funcList.FindAddr(FuncName.OutputGain, chn + 1);

                if (addr >= 0 && addr < 1024)
                {
                    float ckv = (float)Math.Pow(10, (modePara.OutPutPart[chn].gain.gain / 20));
                    if (modePara.OutPutPart[chn].gain.mute == 1)
                    {
                        ckv = 0;
                    }
                    if (modePara.OutPutPart[chn].gain.phase == 1)
                    {
                        ckv *= -1;
                    }
                    SetParameter(addr, ckv);
                }

                // 延时
                addr = funcList.FindAddr(FuncName.OutputDelay, chn + 1);
                if (addr >= 0 && addr < 1024)
                {
                    UInt32 value = (UInt32)(modePara.OutPutPart[chn].gain.delay * 48000 + 1.5);
                    SetParameter(addr, value);
                }

                // PEQ 巴特串
                for (int index = 0; index < modePara.OutPutPart[chn].CountFt; index++)
                {
                    FilterIIR filter = modePara.OutPutPart[chn].FtArryIIR[index];
                    int bass = funcList.FindAddr(FuncName.OutputPEQ, chn + 1);

                    if (bass >= 0 && bass < 1024)
                    {
                        bass += index * 5;
                        DspAlgorithm.CalcAB(filter, 48000);
                        double[] a = filter.ABdsp_.a;
                        double[] b = filter.ABdsp_.b;
                        SetParameter(bass, b[0]);
                        SetParameter(bass + 1, b[1]);
                        SetParameter(bass + 2, b[2]);
                        SetParameter(bass + 3, -a[1]);
                        SetParameter(bass + 4, -a[2]);
                    }
                }
                // HPL/LC
                for (int index = 0; index < modePara.OutPutPart[chn].FtArryHL.Length; index++)
                {
                    // Each high/low cut is turned into sections inside the channel's PEQ band
                    // array. occupy1..occupy4 name the bands it uses, with 255 meaning none, and
                    // each used band is rewritten at its own 5-word slot.
                    FilterHLC1 filter = modePara.OutPutPart[chn].FtArryHL[index] as FilterHLC1;
                    int bass = funcList.FindAddr(FuncName.OutputPEQ, chn + 1);
                    if (bass >= 0 && bass < 1024)
                    {
                        // Running after the PEQ loop lets the cut's sections overwrite the bands
                        // it occupies; CalcAB gets FtArryIIR by ref to fill them.
                        DspAlgorithm.CalcAB(filter, ref modePara.OutPutPart[chn].FtArryIIR, 48000);
                        for (int j = 0; j < 4; j++)
                        {
                            int occ = 0;
                            if (j == 0) occ = filter.occupy1;
                            if (j == 1) occ = filter.occupy2;
                            if (j == 2) occ = filter.occupy3;
                            if (j == 3) occ = filter.occupy4;
                            if (occ != 255)
                            {
                                double[] a = modePara.OutPutPart[chn].FtArryIIR[occ].ABdsp_.a;
                                double[] b = modePara.OutPutPart[chn].FtArryIIR[occ].ABdsp_.b;
                                SetParameter(bass + occ * 5, b[0]);
                                SetParameter(bass + occ * 5 + 1, b[1]);
                                SetParameter(bass + occ * 5 + 2, b[2]);
                                SetParameter(bass + occ * 5 + 3, -a[1]);
                                SetParameter(bass + occ * 5 + 4, -a[2]);
                            }
                        }
                    }
                }
                // RMS
                LimiterRms rmsl = modePara.OutPutPart[chn].rmsl;
                // A disabled limiter is replaced by a fresh LimiterRms holding the channel's off
                // power, so the device still gets every word; its times then come from that new
                // object.
                if (rmsl != null)
                {
                    if (rmsl.enable == 0)
                    {
                        rmsl = new LimiterRms();
                        rmsl.powr = product.limits[chn].OffRmsPower;
                    }
                    // Threshold factor = √power / RmsK, and its reciprocal goes to the PowerR
                    // word: power 100 with RmsK 5 gives 10 / 5 = 2, and 0.5.
                    float probk = (float)(Math.Sqrt(rmsl.powr) / product.limits[chn].RmsK);
                    // Times are rounded to constants. Hold 0.01 s gives 480.5, which becomes 480;
                    // release 0.5 gives 7.848 / 0.5 + 0.5 = 16.196, which becomes 16; attack uses
                    // 181.1 the same way.
                    UInt32 atck = (UInt32)(181.1 / rmsl.atck + 0.5);
                    UInt32 hold = (UInt32)(48000 * rmsl.hold + 0.5);
                    UInt32 rels = (UInt32)(7.848 / rmsl.rels + 0.5);

                    int value = funcList.FindAddr(FuncName.FRmsCompress08, chn + 1);
                    if (value >= 0 && value < 1024)
                    {
                        // Attack, hold and release sit at words 34, 35 and 36 of the compressor
                        // block, and both compressor variants use the same offsets.
                        SetParameter(value + 34, atck);
                        SetParameter(value + 35, hold);
                        SetParameter(value + 36, rels);
                        // The power words are written only when this variant's compressor block
                        // exists.
                        value = funcList.FindAddr(FuncName.FRmsLimiterPower, chn + 1);
                        if (value >= 0 && value < 1024)
                        {
                            SetParameter(value, probk);
                        }
                        value = funcList.FindAddr(FuncName.FRmsLimiterPowerR, chn + 1);
                        if (value >= 0 && value < 1024)
                        {
                            SetParameter(value, 1 / probk);
                        }
                    }
                    value = funcList.FindAddr(FuncName.RmsCompress0C, chn + 1);
                    if (value >= 0 && value < 1024)
                    {
                        SetParameter(value + 34, atck);
                        SetParameter(value + 35, hold);
                        SetParameter(value + 36, rels);
                        value = funcList.FindAddr(FuncName.RmsLimiterPower, chn + 1);
                        if (value >= 0 && value < 1024)
                        {
                            SetParameter(value, probk);
                        }
                        value = funcList.FindAddr(FuncName.RmsLimiterPowerR, chn + 1);
                        if (value >= 0 && value < 1024)
                        {
                            SetParameter(value, 1 / probk);
                        }
                    }
                }
                // Each RMS shaping filter goes to both the A and B PEQ blocks at index × 5. A
                // missing A block is skipped, and a missing B block ends that iteration.
                if (modePara.OutPutPart[chn].FtArryRms != null)
                {
                    for (int index = 0; index < modePara.OutPutPart[chn].FtArryRms.Length; index++)
                    {
                        FilterIIR filter = modePara.OutPutPart[chn].FtArryRms[index];
                        DspAlgorithm.CalcAB(filter, 48000);
                        double[] a = filter.ABdsp_.a;
                        double[] b = filter.ABdsp_.b;
                        addr = funcList.FindAddr(FuncName.FRmsLimiterAPEQ, chn + 1);
                        if (addr >= 0 && addr < 1024)
                        {
                            addr += index * 5;
                            SetParameter(addr, b[0]);
                            SetParameter(addr + 1, b[1]);
                            SetParameter(addr + 2, b[2]);
                            SetParameter(addr + 3, -a[1]);
                            SetParameter(addr + 4, -a[2]);
                        }
                        addr = funcList.FindAddr(FuncName.FRmsLimiterBPEQ, chn + 1);
                        if (addr < 0 || addr >= 1024)
                        {
                            continue;
                        }
                        addr += index * 5;
                        SetParameter(addr, b[0]);
                        SetParameter(addr + 1, b[1]);
                        SetParameter(addr + 2, b[2]);
                        SetParameter(addr + 3, -a[1]);
                        SetParameter(addr + 4, -a[2]);
                    }
                }
                // PK
                LimiterPeak npeak = modePara.OutPutPart[chn].peak;
                // Same disabled handling as the RMS limiter, here with the off peak voltage.
                if (npeak != null)
                {
                    if (npeak.enable == 0)
                    {
                        npeak = new LimiterPeak();
                        npeak.volt = product.limits[chn].OffPeakVolt;
                    }
                    // Factor = volt / PeakK, with its reciprocal in the PowerR word; hold and
                    // release go to words 33 and 34 of the peak compressor block.
                    float probk = npeak.volt / product.limits[chn].PeakK;
                    int value = funcList.FindAddr(FuncName.PeakLimiterPower, chn + 1);
                    if (value >= 0 && value < 1024)
                    {
                        SetParameter(value, probk);
                    }
                    value = funcList.FindAddr(FuncName.PeakLimiterPowerR, chn + 1);
                    if (value >= 0 && value < 1024)
                    {
                        SetParameter(value, 1 / probk);
                    }
                    UInt32 hold = (UInt32)(48000 * npeak.hold + 0.5);
                    // Release 0.5 gives 5.915 / 0.5 + 0.5 = 12.33, which becomes 12.
                    UInt32 reles = (UInt32)(5.915 / npeak.rels + 0.5);
                    value = funcList.FindAddr(FuncName.PeakCompress, chn + 1);
                    if (value >= 0 && value < 1024)
                    {
                        SetParameter(value + 33, hold);
                        SetParameter(value + 34, reles);
                    }

                }


                // DamP
                if (modePara.OutPutPart[chn].damp != null)
                {
                    int value = funcList.FindAddr(FuncName.Damp, chn + 1);
                    if (value >= 0 && value < 1024)
                    {
                        float ckv = 0;
                        // Disabled damping writes 0; rstc 0.5 when enabled gives -0.6.
                        if (modePara.OutPutPart[chn].damp.enable == 1)
                        {
                            // 数据为负值*1.2
                            ckv = -1.2f * modePara.OutPutPart[chn].damp.rstc;
                        }
                        SetParameter(value, ckv);
                    }
                }
            }
            //# Mixer
            if (modePara.mixer != null)
            {
                // An A/B mixer writes the same two-word pair to both blocks: (0, 1) when enabled
                // and (1, 0) when disabled.
                MixerAB pmixer = modePara.mixer as MixerAB;
                if (pmixer != null)
                {
                    int addr0a = funcList.FindAddr(FuncName.MixerA, 0);
                    int addr0b = funcList.FindAddr(FuncName.MixerB, 0);
                    if (addr0a >= 0 && addr0a < 1024 &&
                        addr0b >= 0 && addr0b < 1024)
                    {
                        float ckva, ckvb;
                        if (pmixer.enable != 0)
                        {
                            ckva = 0;
                            ckvb = 1;
                        }
                        else
                        {
                            ckva = 1;
                            ckvb = 0;
                        }
                        SetParameter(addr0a, ckva);
                        SetParameter(addr0a + 1, ckvb);
                        SetParameter(addr0b, ckva);
                        SetParameter(addr0b + 1, ckvb);
                    }
                }
                else
                {
                    MixerNM pmixer_ = modePara.mixer as MixerNM;
                    if (pmixer_ != null)
                    {
                        int addr = funcList.FindAddr(FuncName.MixerNxM, 0);
                        if (addr >= 0 && addr < 1024)
                        {
                            // Cross point ck is word addr + ck and follows the same dB, mute and
                            // phase rules as the channel gains; InitFromAddrList reads them back
                            // the same way.
                            for (int ck = 0; ck < pmixer_.mixer.Length; ck++)
                            {
                                MixerIn pin = pmixer_.mixer[ck];
                                float ckv = (float)Math.Pow(10, (pin.gain / 20));
                                if (pin.mute == 1)
                                {
                                    ckv = 0;
                                }
                                if (pin.phase == 1)
                                {
                                    ckv *= -1;
                                }
                                SetParameter(addr + ck, ckv);
                            }
                        }
                    }
                }
            }
        }
        #endregion UpDataToParameter

        #region Static Interface

        /// <summary>
        /// Checks a raw image before use, first for null or wrong length and then against the
        /// trailing CRC; it returns an error text, or null when both checks pass.
        /// </summary>
        public static string CheckArry(byte[] arry)
        {
            if (arry == null || arry.Length != Size)
            {
                return "数组错误";
            }
            ushort CheckArea = CRC.CRC16_1021(0, arry, 0, (int)(Size - 2));
            if (BitConverter.ToUInt16(arry, (int)(Size - 2)) != CheckArea)
            {
                return "存储区CRC校验错误";
            }
            return null;
        }

        #endregion Static Interface

        #region ArryToData
        /// <summary>
        /// Loads arry into the objects, and a CRC mismatch returns an error text before any field
        /// changes. Names, lock, link, delays and raw buffers load first, then the address list.
        /// InitFromAddrList then builds the channels, reading the NxM mixer from the parameter
        /// words loaded just before, and modePara.ArryToData fills them and gives the result.
        /// </summary>
        public string ArryToData()
        {
            ushort CheckArea = CRC.CRC16_1021(0, arry, 0, (int)(Size - 2));


            if (BitConverter.ToUInt16(arry, (int)(Size - 2)) != CheckArea)
            {
                return "存储区CRC校验错误";
            }

            crcStop = BitConverter.ToUInt16(arry, (int)(Size - 2));
            crcProg = CRC.CRC16_1021(0, arry, Table.prog.addres, Table.prog.length);
            crcPara = CRC.CRC16_1021(0, arry, Table.sram.addres, Table.sram.length);
            crcMode = CRC.CRC16_1021(0, arry, Table.para.addres, Table.para.length);

            crcArea = CRC.CRC16_1021(crcStop, arry, Size - 2, 2);
            // 名称
            int length = Table.name0.length;
            byte[] pat = new byte[length];
            Buffer.BlockCopy(arry, Table.name0.addres, pat, 0, length);
            // Decoded from the full fixed field, with NUL padding and two further characters
            // removed, so a name shorter than its field comes back without padding.
            name0 = System.Text.RegularExpressions.Regex.Replace(Encoding.UTF8.GetString(pat), "\0|\uF8F5|�", "");

            length = Table.name1.length;
            pat = new byte[length];
            Buffer.BlockCopy(arry, Table.name1.addres, pat, 0, length);
            name1 = System.Text.RegularExpressions.Regex.Replace(Encoding.UTF8.GetString(pat), "\0|\uF8F5|�", "");

            length = Table.name2.length;
            pat = new byte[length];
            Buffer.BlockCopy(arry, Table.name2.addres, pat, 0, length);
            name2 = System.Text.RegularExpressions.Regex.Replace(Encoding.UTF8.GetString(pat), "\0|\uF8F5|�", "");

            length = Table.name3.length;
            pat = new byte[length];
            Buffer.BlockCopy(arry, Table.name3.addres, pat, 0, length);
            name3 = System.Text.RegularExpressions.Regex.Replace(Encoding.UTF8.GetString(pat), "\0|\uF8F5|�", "");
            // 服务端锁定部分

            string result = locked.Set(arry, Table.look.addres);
            // 连接
            length = Table.link.length;
            pat = new byte[length];
            Buffer.BlockCopy(arry, Table.link.addres, pat, 0, length);
            // Link gets exactly its 16-byte slice.
            Link.ArryToData(pat);
            // 延时
            delay[0] = BitConverter.ToUInt16(arry, Table.dely.addres);
            delay[1] = BitConverter.ToUInt16(arry, Table.dely.addres + 2);
            iccode = BitConverter.ToUInt16(arry, Table.type.addres);
            // DSP程序
            int start = Table.prog.addres;
            Buffer.BlockCopy(arry, start, program, 0, 0x1400);
            // DSP参数
            start = Table.sram.addres;
            Buffer.BlockCopy(arry, start, parameter, 0, 0x1000);
            // 控制寄存器
            length = Table.regt.length;
            start = Table.regt.addres;
            Buffer.BlockCopy(arry, start, controlRegister, 0, length);
            // 地址表 
            start = Table.list.addres;
            // The end index is the last byte of the list section, inclusive; an error here stops
            // loading before any channels are built.
            result = funcList.Set(arry, start, start + Table.list.length - 1);
            if (result != null)
            {
                return result;
            }
            InitFromAddrList();
            // 模式参数
            start = Table.para.addres;
            return modePara.ArryToData(arry, start);

        }

        #endregion ArryToData

        #region PlanText

        /// <summary>
        /// Plain-text dump of the CRCs, names, lock, link and delays, then every program and
        /// parameter word, the control register, the address list and the mode parameters.
        /// </summary>
        public override string ToString()
        {
            string result = "";
            result += string.Format("crcArea:{0:X4} crcStop:{1:X4} crcProg:{2:X4} crcPara:{3:X4} crcMode:{4:X4}\n",
                crcArea, crcStop, crcProg, crcPara, crcMode);
            result += "Name0:" + name0 + "\n";
            result += "Name1:" + name1 + "\n";
            result += "Name2:" + name2 + "\n";
            result += "Name3:" + name3 + "\n";
            result += locked.ToString() + "\n";
            result += Link.ToString() + "\n";
            result += "Delay :" + delay[0].ToString() + " " + delay[1].ToString() + "\n";
            result += "ICcode:" + iccode.ToString() + "\n";

            result += "DSP ProgramData:\n";
            byte[] pat = program;
            // Program bytes are grouped as 1024 five-byte words, covering all 5120.
            for (int i = 0; i < (1024); i++)
            {
                string h = i.ToString("D4") + ":0x" + i.ToString("X3") + ": ";
                h += pat[i * 5].ToString("X2") + " ";
                h += pat[i * 5 + 1].ToString("X2") + " ";
                h += pat[i * 5 + 2].ToString("X2") + " ";
                h += pat[i * 5 + 3].ToString("X2") + " ";
                h += pat[i * 5 + 4].ToString("X2") + " ";
                h += "\n";
                result += h;
            }

            result += "DSP Parameter:\n";
            pat = parameter;
            byte[] cv = new byte[4];
            for (int i = 0; i < (1024); i++)
            {
                string h = i.ToString("D4") + ":0x" + i.ToString("X3") + ": ";
                h += pat[i * 4].ToString("X2") + " ";
                h += pat[i * 4 + 1].ToString("X2") + " ";
                h += pat[i * 4 + 2].ToString("X2") + " ";
                h += pat[i * 4 + 3].ToString("X2") + " ";
                cv[0] = pat[i * 4 + 3];
                cv[1] = pat[i * 4 + 2];
                cv[2] = pat[i * 4 + 1];
                cv[3] = pat[i * 4];
                // Decoded as in GetParameter(int), so each line shows the raw bytes and the value.
                int decv = BitConverter.ToInt32(cv, 0);
                if ((decv & 0x08000000) != 0)
                {
                    decv |= unchecked((int)0xf0000000);
                }
                h += ((float)(decv / System.Math.Pow(2, 23))).ToString() + "\n";
                result += h;
            }
            result += "controlRegister:\n";
            int length = controlRegister.Length;
            for (int i = 0; i < length; i++)
            {
                string h = "0x" + controlRegister[i].ToString("X2") + " ";
                result += h;
            }
            result += "\n";

            result += funcList.ToString();
            result += "\n";

            result += modePara.ToString() + "\n";

            return result;
        }

        #endregion PlanText
        #region SET
        /// <summary>
        /// Copies name3, the lock state, the delays and the mode parameters from another area,
        /// leaving names 0..2, the program, the parameters and the address list as they are. A
        /// source whose name0 is null counts as empty and only sets errr; otherwise tips and errr
        /// gather the texts from modePara.Set.
        /// </summary>
        public override void Set(ParaAreaBass area, out string tips, out string errr)
        {
            DspdParaArea area_ = area as DspdParaArea;
            tips = null;
            errr = null;
            string strtips = null;
            string strerrr = null;
            if (area_.name0 == null)
            {
                errr += "源未定义数据\n";
                return;
            }
            name3 = area_.name3.Clone() as string;

            Locked _locked = locked;
            if (_locked != null)
            {
                _locked.Set(area_.locked);
            }

            Array.Copy(area_.delay, delay, 2);
            ModePara _modePara = modePara;
            if (_modePara != null)
            {
                _modePara.Set(area_.modePara, out strtips, out strerrr);
            }
            tips += strtips;
            errr += strerrr;
        }

        #endregion SET
        #region CLONE
        /// <summary>
        /// A partial copy made through the copy constructor.
        /// </summary>
        public DspdParaArea Clone()
        {
            return new DspdParaArea(this);
        }
        #endregion
    }
}
