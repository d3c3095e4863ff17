using DPAM_SDK;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using WindowsFormsDSP.Communication;
using WindowsFormsDSP.SQLite.Dspd;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// DSP-D device: one working parameter area, the names and CRCs of its stored presets, status,
    /// alias and calibration blocks. Changes are sent as safe-load writes of the DSP parameters
    /// and mirrored into the device cache.
    /// </summary>
    public class ProductDspd : ProductDspBase
    {
        /// <summary>
        /// Presets a user can store; area ParaMaxSize (4) is the staging area.
        /// </summary>
        public const int ParaMaxSize = 4;

        public DspdParaArea paraArea;
        /// <summary>
        /// Copies of the stored areas, used while presets are read or written as a whole.
        /// </summary>
        public DspdParaArea[] paraArry;
        public string[] paraName;
        public ushort[] paraPcrc;
        public StateDspd state;
        public AlisAreaDspd alisArea;
        public CalcParaDspd calcPara;
        public ProductMcu mcu;
        /// <summary>
        /// True: area reads fill paraArry instead of paraArea.
        /// </summary>
        public bool isReadWrite;

        /// <summary>
        /// Polls the status while the device is in the workspace.
        /// </summary>
        private System.Threading.Timer timerStatus;
        private int statusWait;

        public ProductDspd()
        {
            DspClass = DspClass.DSPD;
            paraArea = new DspdParaArea();
            paraName = new string[ParaMaxSize + 1];
            paraPcrc = new ushort[ParaMaxSize + 1];
            alisArea = new AlisAreaDspd();
            calcPara = new CalcParaDspd();
            // The coefficients are worked out for 48 kHz (DspdParaArea.UpDataToParameter).
            SampleRate = 48000;
        }

        public override LinkTurn Link
        {
            get { return paraArea.Link; }
        }

        public override ParaAreaBass ParaArea
        {
            get { return paraArea; }
        }

        public override string Alias
        {
            get { return alisArea.Alias1; }
            set { alisArea.Alias1 = value; }
        }

        /// <summary>
        /// Makes sure paraArry[no] exists; -1 makes every area.
        /// </summary>
        public void ParaArraySet(int no)
        {
            if (paraArry == null)
            {
                paraArry = new DspdParaArea[ParaMaxSize + 1];
            }
            for (int i = 0; i < paraArry.Length; i++)
            {
                if ((no < 0 || no == i) && paraArry[i] == null)
                {
                    paraArry[i] = new DspdParaArea(true);
                }
            }
        }

        /// <summary>
        /// Takes the limits of the scheme that the preset database gives for the loaded program.
        /// </summary>
        public void CheckLimit()
        {
            string schme = PresetFilesDspd.GetPresetSchme(paraArea.crcProg);
            if (string.IsNullOrEmpty(schme))
            {
                SetLimit();
            }
            else
            {
                SchmeMode = schme;
            }
        }

        public void BusyShow()
        {
            Interlocked.Increment(ref BusyCount);
            if (form is FormDSP f && !f.IsDisposed)
            {
                f.BusyShow();
            }
            LineChanged();
        }

        /// <summary>
        /// PresetOpearDspd may hide without a show (a cancelled dialog), so the count stops at 0.
        /// </summary>
        public void BusyHide()
        {
            if (BusyCount > 0)
            {
                Interlocked.Decrement(ref BusyCount);
            }
            if (BusyCount == 0 && form is FormDSP f && !f.IsDisposed)
            {
                f.BusyHide();
            }
            LineChanged();
        }

        private bool Online
        {
            get { return EntityState == EntityState.Remote; }
        }

        /// <summary>
        /// The channel's parameters: a DSP-D has inputs (IntMid) and outputs, which also hold the
        /// limiters.
        /// </summary>
        private ChanPara ChanParaOf(DestGrop dest, int chan)
        {
            ModePara mode = paraArea.modePara;
            ChanPara[] part = null;
            if (dest == DestGrop.IntMid)
            {
                part = mode.IntPutPart;
            }
            else if (dest == DestGrop.OutMid || dest == DestGrop.Limitr)
            {
                part = mode.OutPutPart;
            }
            if (part == null || chan < 0 || chan >= part.Length)
            {
                return null;
            }
            return part[chan];
        }

        /// <summary>
        /// Mirrors a block of the mode parameters into the device cache; a pending write of the
        /// same block is replaced.
        /// </summary>
        private void CacheWrite(int addr, byte[] data)
        {
            int offset = addr - DspdParaArea.Table.para.addres;
            if (data == null || offset < 0 || offset + data.Length > DspdParaArea.Table.para.length)
            {
                return;
            }
            PackDspd.NewPackCacheWrite(this, (uint)offset, data, 200);
        }

        #region ProductInterface
        /// <summary>
        /// The delay line of a channel holds unit samples, one of them the fixed offset; without a
        /// delay block the input delay goes into a 16-bit word.
        /// </summary>
        public override float GetDelayMax(DestGrop dest, int mod_id, int chan)
        {
            FuncName fn = dest <= DestGrop.OUT1_LINE2 ? FuncName.IntputDelay : FuncName.OutputDelay;
            int unit = paraArea.funcList.FindUnit(fn, chan + 1);
            if (unit == 0)
            {
                unit = ushort.MaxValue;
            }
            return (unit - 1) / (float)SampleRate;
        }

        public override void UpdataGain(DestGrop dest, int mod_id, int chan, GainOp op)
        {
            ChanPara para = ChanParaOf(dest, chan);
            if (para == null)
            {
                return;
            }
            paraArea.UpDataToParameter(this);
            if (!Online)
            {
                return;
            }
            bool output = dest != DestGrop.IntMid;
            int t = TimeMs.Get();
            if (op == GainOp.OpAll__ || op == GainOp.OpGain_ || op == GainOp.OpMute_ || op == GainOp.OpPhase)
            {
                PackDspd.NewPackGain(this, output ? FuncName.OutputGain : FuncName.IntputGain, chan + 1, t);
            }
            if (op == GainOp.OpAll__ || op == GainOp.OpDelay)
            {
                FuncName fd = output ? FuncName.OutputDelay : FuncName.IntputDelay;
                if (paraArea.funcList.FindAddr(fd, chan + 1) >= 0)
                {
                    PackDspd.NewPackInSideDelay(this, fd, chan + 1, t);
                }
                else if (!output)
                {
                    PackDspd.NewPackOutSideDelay(this, t);
                }
            }
            CacheWrite(para.gain.Addr, para.gain.GetBytes());
        }

        /// <summary>
        /// FtIndex below CountFt is a PEQ band, then come the two high/low cuts; for Limitr it is
        /// the RMS shaping filter, sent to both of its blocks.
        /// </summary>
        public override void UpdataFilter(DestGrop dest, int mod_id, int chan, int FtIndex)
        {
            ChanPara para = ChanParaOf(dest, chan);
            if (para == null || FtIndex < 0)
            {
                return;
            }
            paraArea.UpDataToParameter(this);
            if (!Online)
            {
                return;
            }
            int t = TimeMs.Get();
            OutPutPara put = para as OutPutPara;
            if (dest == DestGrop.Limitr)
            {
                if (put == null || put.FtArryRms == null || FtIndex >= put.FtArryRms.Length)
                {
                    return;
                }
                PackDspd.NewPackFilter(this, FuncName.FRmsLimiterAPEQ, chan + 1, FtIndex, t);
                PackDspd.NewPackFilter(this, FuncName.FRmsLimiterBPEQ, chan + 1, FtIndex, t);
                CacheWrite(put.FtArryRms[FtIndex].Addr, put.FtArryRms[FtIndex].GetBytes());
                return;
            }
            FuncName peq = dest == DestGrop.IntMid ? FuncName.IntputPEQ : FuncName.OutputPEQ;
            if (FtIndex < para.CountFt)
            {
                PackDspd.NewPackFilter(this, peq, chan + 1, FtIndex, t);
                CacheWrite(para.FtArryIIR[FtIndex].Addr, para.FtArryIIR[FtIndex].GetBytes());
                return;
            }
            int hl = FtIndex - para.CountFt;
            if (put == null || put.FtArryHL == null || hl >= put.FtArryHL.Length)
            {
                return;
            }
            FilterHLCBass hlc = put.FtArryHL[hl];
            CacheWrite(hlc.Addr, hlc.GetBytes());
            FilterHLC1 hlc1 = hlc as FilterHLC1;
            if (hlc1 == null)
            {
                return;
            }
            // A first-order cut runs in PEQ bands: the bands it takes and those it gave back are
            // sent (0xFF is no band).
            List<byte> occ = new List<byte>(hlc1.occupy_old) { hlc1.occupy1, hlc1.occupy2, hlc1.occupy3, hlc1.occupy4 };
            foreach (byte b in occ.Where(x => x < para.CountFt).Distinct())
            {
                PackDspd.NewPackFilter(this, peq, chan + 1, b, t);
                CacheWrite(para.FtArryIIR[b].Addr, para.FtArryIIR[b].GetBytes());
            }
        }

        /// <summary>
        /// DSP-D presets hold no FIR block (DspdParaArea), so nothing is sent.
        /// </summary>
        public override void UpdataFir(DestGrop dest, int mod_id, int chan, int op)
        {
        }

        public override void UpdataRmsl(int mod_id, int chan)
        {
            OutPutPara put = ChanParaOf(DestGrop.Limitr, chan) as OutPutPara;
            if (put == null || put.rmsl == null)
            {
                return;
            }
            paraArea.UpDataToParameter(this);
            if (!Online)
            {
                return;
            }
            // A preset holds one of the two RMS limiters; the other builder finds no block.
            int t = TimeMs.Get();
            PackDspd.NewPackLimitFRms(this, chan + 1, t);
            PackDspd.NewPackLimitRms(this, chan + 1, t);
            CacheWrite(put.rmsl.Addr, put.rmsl.GetBytes());
        }

        public override void UpdataPeak(int mod_id, int chan)
        {
            OutPutPara put = ChanParaOf(DestGrop.Limitr, chan) as OutPutPara;
            if (put == null || put.peak == null)
            {
                return;
            }
            paraArea.UpDataToParameter(this);
            if (!Online)
            {
                return;
            }
            PackDspd.NewPackLimitPeak(this, chan + 1, TimeMs.Get());
            CacheWrite(put.peak.Addr, put.peak.GetBytes());
        }

        public override void UpdataDamp(int mod_id, int chan)
        {
            OutPutPara put = ChanParaOf(DestGrop.Limitr, chan) as OutPutPara;
            if (put == null || put.damp == null)
            {
                return;
            }
            paraArea.UpDataToParameter(this);
            if (!Online)
            {
                return;
            }
            PackDspd.NewPackGain(this, FuncName.Damp, chan + 1, TimeMs.Get());
            CacheWrite(put.damp.Addr, put.damp.GetBytes());
        }

        /// <summary>
        /// An A/B mixer is sent whole; of an NxM mixer, cross point no.
        /// </summary>
        public override void UpdataMixer(int mod_id, int no)
        {
            MixerBass mixer = paraArea.modePara.mixer;
            if (mixer == null)
            {
                return;
            }
            paraArea.UpDataToParameter(this);
            if (!Online)
            {
                return;
            }
            int t = TimeMs.Get();
            if (mixer is MixerAB)
            {
                PackDspd.NewPackMixerAB(this, t);
            }
            else
            {
                PackDspd.NewPackMixerNxM(this, FuncName.MixerNxM, no, t);
            }
            CacheWrite(mixer.Addr, mixer.GetBytes());
        }

        /// <summary>
        /// DSP-D presets hold no calibration block, so nothing is sent.
        /// </summary>
        public override void UpdataCali(int mod_id, int no)
        {
        }

        /// <summary>
        /// Sleep is the remote mute (remoteMute).
        /// </summary>
        public override void UpdataSleep()
        {
            if (Online)
            {
                PackDspd.NewPackWriteMute(this);
            }
        }

        /// <summary>
        /// Standby is the remote power switch (remotePower).
        /// </summary>
        public override void UpdataStandby()
        {
            if (Online)
            {
                PackDspd.NewPackWriteSDPSW(this);
            }
        }

        public override void UpdataEnvIdent()
        {
        }

        /// <summary>
        /// Unbinds the device: polling stops and its queued packs are dropped.
        /// </summary>
        public override void RemoteToVirtual()
        {
            timerStatus?.Dispose();
            timerStatus = null;
            PublicVar.devices?.Find(io)?.RemovePack(this);
        }

        public override void Identify()
        {
            if (Online)
            {
                PackDspd.NewPackIdentify(this);
            }
        }

        /// <summary>
        /// Reads a firmware image for a later write to the device.
        /// </summary>
        public override bool ImportMcu()
        {
            ImExportBinary ee = new ImExportBinary();
            if (ee.ImportHex() != ImExResult.OK)
            {
                return false;
            }
            mcu = new McuUpdata(McuFlag.APP_PUBLIC) { arry_mcu = ee.tag as byte[] };
            return true;
        }
        #endregion

        public override int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            base.MessageProcess(p, cmd, msg);
            if (cmd == MSG_TYPE.PROD_INIT && timerStatus == null)
            {
                timerStatus = new System.Threading.Timer(PollStatus, null, 1000, 1000);
            }
            if (cmd == MSG_TYPE.M_PACK)
            {
                Pack pack = (msg as OneValueMessage<Pack>)?.value;
                Order order = pack?.sendPart?.Orders.FirstOrDefault();
                if (order != null && (order.opAddr & ~0x00F00000u) == PackDspd.AddrStatus)
                {
                    statusWait = 0;
                    if (pack.Error == PackError.None && form is FormDSP f && f.IsHandleCreated && !f.IsDisposed)
                    {
                        f.BeginInvoke(new MethodInvoker(f.UpStatus));
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// One status read at a time, and none while an operation runs or before the first read.
        /// </summary>
        private void PollStatus(object o)
        {
            if (!Online || !IsInited || BusyCount != 0)
            {
                return;
            }
            if (Interlocked.Exchange(ref statusWait, 1) == 1)
            {
                return;
            }
            if (PackDspd.NewPackStatus(this)[0] == null)
            {
                statusWait = 0;
            }
        }

        protected override void ParaPasted()
        {
            paraArea.UpDataToParameter(this);
            if (Online)
            {
                // The pasted area goes to the current preset and is recalled there.
                paraName[state.preset] = paraArea.name3;
                StartOpear(state.preset, ParaOpCode.SaCaPreset, null, null, Resource.ImportPreset);
            }
            else if (form is FormDSP f && !f.IsDisposed)
            {
                f.ParaUpdata();
            }
        }

        #region XML
        /// <summary>
        /// Device node of a backup: identity texts, the stored presets and the firmware image.
        /// </summary>
        public override void Export(ImExportXml ex)
        {
            XmlNode node = ex.XMLDom.CreateElement("Device");
            ex.XMLDom.DocumentElement.AppendChild(node);
            ex.AddTextNode(node, "DeviceType", GetType().FullName);
            ex.AddTextNode(node, "Ident1", Ident1 ?? "");
            ex.AddTextNode(node, "Ident2", Ident2 ?? "");
            ex.AddTextNode(node, "Sn", sn.ToString());
            ex.AddTextNode(node, "Alias", Alias ?? "");
            ex.AddTextNode(node, "Build", Build.build ?? "");
            if (paraArry == null)
            {
                ex.AddArrayNode(node, "Para" + state.preset, paraArea.arry);
            }
            else
            {
                for (int i = 0; i < ParaMaxSize; i++)
                {
                    ex.AddArrayNode(node, "Para" + i, paraArry[i]?.arry);
                }
            }
            ex.AddArrayNode(node, "Mcu", mcu?.arry_mcu);
        }

        /// <summary>
        /// Reads a backup made by Export into paraArry and mcu; returns the errors, or null.
        /// </summary>
        public override string Import(XmlNode node)
        {
            string err = null;
            Ident1 = ImExportXml.ReadXmlNodeText(node, "Ident1") ?? "";
            Ident2 = ImExportXml.ReadXmlNodeText(node, "Ident2") ?? "";
            if (ImExportXml.ReadXmlNode2UInt(node, "Sn", out uint s))
            {
                SnSet(s);
            }
            Alias = ImExportXml.ReadXmlNodeText(node, "Alias") ?? "";
            string build = ImExportXml.ReadXmlNodeText(node, "Build");
            if (!string.IsNullOrEmpty(build))
            {
                Build.build = build;
            }
            isReadWrite = true;
            ParaArraySet(-1);
            for (int i = 0; i < ParaMaxSize; i++)
            {
                byte[] arry = ImExportXml.ReadXmlNodeArry(node, "Para" + i);
                if (arry == null)
                {
                    continue;
                }
                string e = DspdParaArea.CheckArry(arry);
                if (e != null)
                {
                    err += string.Format("Para{0}: {1}\n", i, e);
                    continue;
                }
                Buffer.BlockCopy(arry, 0, paraArry[i].arry, 0, DspdParaArea.Size);
                paraName[i] = System.Text.Encoding.UTF8.GetString(arry, DspdParaArea.Table.name3.addres, DspdParaArea.Table.name3.length).Replace("\0", "");
            }
            byte[] firm = ImExportXml.ReadXmlNodeArry(node, "Mcu");
            if (firm != null)
            {
                mcu = new McuUpdata(McuFlag.APP_PUBLIC) { arry_mcu = firm };
            }
            return err;
        }
        #endregion
    }
}
