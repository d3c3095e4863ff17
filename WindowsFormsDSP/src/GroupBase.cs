/*
 * Holds one group's own channel parameters and copies changes to them out to the DSP devices
 * linked to the group. Each Updata method first picks the group's source ChanPara by DestGrop,
 * then finds the matching per-channel array in each linked device's ParaArea. It copies the
 * changed part into every channel flagged in that device's chanFlag and asks the device to apply
 * that channel. CreatDefaultPara fills chanParas with an output preset set and an output set.
 * StorePreset asks the user to confirm and sends STORE to each remote device; CountBusy counts the
 * replies still due, and DspBusyEnd counts them down under CountLock to hide the busy display.
 */
using DPAM_SDK;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Base for group objects; MessageProcess and the device-level hooks do nothing here and are
    /// meant to be overridden.
    /// </summary>
    public class GroupBase : ProductInterface       //组对象基类
    {
        /// <summary>
        /// Each constructor call increments Count and nothing here decrements it, so it counts
        /// groups created so far, not groups still alive.
        /// </summary>
        public static int Count = 0;
        public GroupType Type = GroupType.None;     //类型
        public string Ident;
        public MsgSource MsgSource;
        /// <summary>
        /// GetDelayMax returns this for every destination, module and channel; it stays 0 unless
        /// set from outside.
        /// </summary>
        public float DelayMax = 0;
        /// <summary>
        /// Devices driven by the group; bit n of a device's chanFlag set means channel n of that
        /// device follows the group.
        /// </summary>
        public List<LinkDevice> link = new List<LinkDevice>();
        // Empty until a template is made (an input group has none), so the part getters find nothing.
        public List<ChanPara> chanParas = new List<ChanPara>();
        /// <summary>
        /// Receives BusyShow from StorePreset and BusyHide from DspBusyEnd, so it must be assigned
        /// before StorePreset runs.
        /// </summary>
        public FormGroup form;
        public UserBaseMsgEvent MessageEvent;//重新绑定 
        /// <summary>
        /// Serialises DspBusyEnd's decrement and zero test, so only the caller that brings the
        /// count to zero hides the busy display.
        /// </summary>
        public object CountLock = new object();
        /// <summary>
        /// Number of STORE requests sent by StorePreset whose completion callback has not yet run.
        /// </summary>
        public int CountBusy = 0;
        public GroupBase()
        {
            Count++;
        }
        /// <summary>
        /// Each part getter returns the first entry of that runtime type, or null; after
        /// CreatDefaultPara only pre and put exist, so env and InA are null.
        /// </summary>
        public EnvPara env
        {
            get { return chanParas.Find(a => a is EnvPara) as EnvPara; }
        }
        public InAPara InA
        {
            get { return chanParas.Find(a => a is InAPara) as InAPara; }
        }
        public OutPrePara pre
        {
            get { return chanParas.Find(a => a is OutPrePara) as OutPrePara; }
        }
        public OutPutPara put
        {
            get { return chanParas.Find(a => a is OutPutPara) as OutPutPara; }
        }
        /// <summary>
        /// Replaces the contents of chanParas with a fresh output preset set followed by an output
        /// set; the getters search by type, so order matters only if two entries share a type.
        /// </summary>
        public void CreatDefaultPara()
        {
            OutPrePara prep = new OutPrePara();
            prep.GainType = GainType.GainMultFlag;
            prep.gain.start = 2;
            // In UpdataFilter an FtIndex below CountFt addresses FtArryIIR, so with 5 the indices
            // 0 to 4 are IIR bands and FtIndex 5 becomes FeIndex 0 into FdArry.
            prep.CountFt = 5;
            prep.CountFM = 2;                                       //拥有平坦位置数量
            prep.FdArry = FirDescribeSimp.Default_x5();
            prep.fir = new FilterFir(768);
            prep.ResetIIR();

            OutPutPara put = new OutPutPara();
            put.GainType = GainType.GainMultFlag;
            put.gain.start = 2;
            // With CountFt 15, FtIndex 0 to 14 are IIR bands and 15 and 16 become FeIndex 0 and 1,
            // selecting the two FtArryHL entries created on the next line.
            put.CountFt = 15;
            put.FtArryHL = new FilterHLC2[2] { new FilterHLC2(0), new FilterHLC2(1) };
            put.fir = new FilterFir(768);
            put.CountFtDEQ = 3;
            put.rmsl = new LimiterRms();
            put.peak = new LimiterPeak();

            // The field initialiser makes the list non-null, so this branch only runs if the field
            // was set to null later.
            if (chanParas == null)
            {
                chanParas = new List<ChanPara>();
            }
            // Clearing first makes a repeat call replace the two entries rather than append, so
            // the getters cannot find an older entry ahead of the new one.
            if (chanParas.Count != 0)
            {
                chanParas.Clear();
            }
            chanParas.Add(prep);
            chanParas.Add(put);
        }

        /// <summary>
        /// The base ignores every message and reports 0.
        /// </summary>
        public virtual int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            return 0;
        }
        /// <summary>
        /// Maps a destination to the group's own source parameters by type; Limitr and OutMid both
        /// resolve to the OutPutPara. It returns null for other destinations or when no entry of
        /// that type is held.
        /// </summary>
        protected ChanPara GetChanPara(DestGrop dest)
        {
            switch (dest)
            {
                case DestGrop.IntEnv: return chanParas.Find(a => a is EnvPara);
                case DestGrop.IntMid: return chanParas.Find(a => a is InAPara);
                case DestGrop.OutPre: return chanParas.Find(a => a is OutPrePara);
                case DestGrop.OutMid: return chanParas.Find(a => a is OutPutPara);
                case DestGrop.Limitr: return chanParas.Find(a => a is OutPutPara);
                default: break;
            }
            return null;
        }
        /// <summary>
        /// Returns the device's per-channel array for the same destination; callers index it by
        /// channel number and cast each entry to the type of the group's source.
        /// </summary>
        protected ChanPara[] GetChanPara(DestGrop dest, ProductDspBase prod)
        {
            ModePara dat = prod.ParaArea.modePara;
            switch (dest)
            {
                case DestGrop.IntEnv: return dat.IntEnvPart;
                case DestGrop.IntMid: return dat.IntPutPart;
                case DestGrop.OutPre: return dat.OutPrePart;
                case DestGrop.OutMid: return dat.OutPutPart;
                case DestGrop.Limitr: return dat.OutPutPart;
                default: break;
            }
            return null;
        }
        public float GetDelayMax(DestGrop dest, int mod_id, int chan)
        {
            return DelayMax;
        }
        //2.1增益
        public virtual void UpdataGain(DestGrop dest, int mod_id, int chan, GainOp op)
        {
            ChanPara para_src = GetChanPara(dest);
            for (int idx = 0; idx < link.Count; idx++)
            {
                LinkDevice dev = link[idx];
                ChanPara[] para_dst = GetChanPara(dest, dev.prod);
                for (int chan2 = 0; chan2 < LinkDevice.chanNums; chan2++)
                {
                    if ((dev.chanFlag & (1 << chan2)) != 0)
                    {
                        GainBass vad = para_dst[chan2].gain;
                        GainBass vas = para_src.gain;
                        switch (op)
                        {
                            // OpAll__ copies every field, including both bypass flags, which
                            // OpBypass also copies together.
                            case GainOp.OpAll__:
                                vad.gain = vas.gain;
                                vad.delay = vas.delay;
                                vad.mute = vas.mute;
                                vad.phase = vas.phase;
                                vad.bypass = vas.bypass;
                                vad.bypass2 = vas.bypass2;
                                break;
                            case GainOp.OpGain_:
                                vad.gain = vas.gain;
                                break;
                            case GainOp.OpDelay:
                                vad.delay = vas.delay;
                                break;
                            case GainOp.OpPhase:
                                vad.phase = vas.phase;
                                break;
                            case GainOp.OpMute_:
                                vad.mute = vas.mute;
                                break;
                            case GainOp.OpBypass:
                                vad.bypass = vas.bypass;
                                vad.bypass2 = vas.bypass2;
                                break;
                            default:
                                break;
                        }
                        // The device update runs once per flagged channel after its fields are
                        // copied, including for an op value that copied nothing.
                        dev.prod.UpdataGain(dest, mod_id, chan2, op);
                    }
                }
            }
        }
        //2.2滤波器 
        public virtual void UpdataFilter(DestGrop dest, int mod_id, int chan, int FtIndex)
        {
            ChanPara para_src = GetChanPara(dest);
            for (int idx = 0; idx < link.Count; idx++)
            {
                LinkDevice dev = link[idx];
                ChanPara[] para_all = GetChanPara(dest, dev.prod);
                // The source is tested against each type in turn; a source has one runtime type,
                // so at most one of the blocks below copies anything.
                EnvPara env_src = para_src as EnvPara;
                if (env_src != null)    //EnvPara
                {
                    int FeIndex = FtIndex - env_src.CountFt;
                    for (int chan2 = 0; chan2 < LinkDevice.chanNums; chan2++)
                    {
                        if ((dev.chanFlag & (1 << chan2)) != 0)
                        {
                            // A device may have fewer channels than chanNums; only flagged ones are read.
                            EnvPara env = (EnvPara)para_all[chan2];
                            // A negative FtIndex copies nothing and sends nothing to the device.
                            if (FtIndex >= 0)
                            {
                                if (FeIndex < 0)    //Ln
                                {
                                    FilterIIR iir_ = env.FtArryIIR[FtIndex];
                                    FilterIIR iir_src = env_src.FtArryIIR[FtIndex];
                                    // The band is set first, then both of its coefficient sets,
                                    // ABdsp_ and ABshow, are set explicitly from the source's.
                                    iir_.Set(iir_src);
                                    iir_.ABdsp_.Set(iir_src.ABdsp_);
                                    iir_.ABshow.Set(iir_src.ABshow);
                                }
                                else if (FeIndex < env_src.CountFD)    //Fe
                                {
                                    FirDescribe fd = env.FdArry[FeIndex];
                                    FirDescribe fd_src = env_src.FdArry[FeIndex];
                                    fd.Set(fd_src);
                                }
                                else if (FeIndex == env_src.CountFD) //HLC
                                {
                                    FilterHLC2 hlc = env.LowCut;
                                    FilterHLC2 hlc_new = env_src.LowCut;
                                    hlc.Set(hlc_new);
                                }
                                else
                                {
                                    // Indices beyond the last known filter skip the device call
                                    // and move on to the next channel.
                                    continue;
                                }
                                dev.prod.UpdataFilter(dest, mod_id, chan2, FtIndex);
                            }
                        }
                    }
                }
                InAPara in_src = para_src as InAPara;
                if (in_src != null) //InAPara
                {
                    // Only IIR bands are linked for an input set, so an FtIndex at or above
                    // CountFt copies nothing and sends nothing.
                    int FeIndex = FtIndex - in_src.CountFt;
                    for (int chan2 = 0; chan2 < LinkDevice.chanNums; chan2++)
                    {
                        if ((dev.chanFlag & (1 << chan2)) != 0)
                        {
                            if (FtIndex >= 0)
                            {
                                InAPara in_ = (InAPara)para_all[chan2];
                                if (FeIndex < 0)    //Ln
                                {
                                    FilterIIR iir_ = in_.FtArryIIR[FtIndex];
                                    FilterIIR iir_src = in_src.FtArryIIR[FtIndex];
                                    iir_.Set(iir_src);
                                    iir_.ABdsp_.Set(iir_src.ABdsp_);
                                    iir_.ABshow.Set(iir_src.ABshow);
                                    dev.prod.UpdataFilter(dest, mod_id, chan2, FtIndex);
                                }
                            }
                        }
                    }
                }
                OutPrePara pre_src = para_src as OutPrePara;
                if (pre_src != null)    //OutPrePara
                {
                    int FeIndex = FtIndex - pre_src.CountFt;
                    for (int chan2 = 0; chan2 < LinkDevice.chanNums; chan2++)
                    {
                        if ((dev.chanFlag & (1 << chan2)) != 0)
                        {
                            OutPrePara pre = (OutPrePara)para_all[chan2];
                            if (FtIndex >= 0)
                            {
                                if (FeIndex < 0) // Ln
                                {
                                    FilterIIR iir_ = pre.FtArryIIR[FtIndex];
                                    FilterIIR iir_src = pre_src.FtArryIIR[FtIndex];
                                    iir_.Set(iir_src);
                                    iir_.ABdsp_.Set(iir_src.ABdsp_);
                                    iir_.ABshow.Set(iir_src.ABshow);
                                }
                                else if (FeIndex < pre_src.CountFD) //Fe
                                {
                                    // The device entry is a FirDescribeSimp while the source entry
                                    // is a FirDescribe.
                                    FirDescribeSimp fd = pre.FdArry[FeIndex];
                                    FirDescribe fd_src = pre_src.FdArry[FeIndex];
                                    fd.Set(fd_src);
                                }
                                else if (FeIndex < pre_src.CountFD + 1) //Contour
                                {
                                    FilterLFContour cur = pre.Contour;
                                    FilterLFContour cur_src = pre_src.Contour;
                                    cur.Set(cur_src);
                                }
                                else if (FeIndex < pre_src.CountFD + 2) //Factor
                                {
                                    FilterZoomFactor fa = pre.Factor;
                                    FilterZoomFactor fa_src = pre_src.Factor;
                                    fa.Set(fa_src);
                                }
                                else
                                {
                                    continue;
                                }
                                dev.prod.UpdataFilter(dest, mod_id, chan2, FtIndex);
                            }
                        }
                    }
                }
                OutPutPara put_src = para_src as OutPutPara;
                if (put_src != null)    //OutPutPara
                {
                    for (int chan2 = 0; chan2 < LinkDevice.chanNums; chan2++)
                    {
                        if ((dev.chanFlag & (1 << chan2)) != 0)
                        {
                            OutPutPara put = (OutPutPara)para_all[chan2];
                            // The output set serves two destinations: OutMid handles IIR bands and
                            // the two cut filters, while Limitr handles the RMS filter array.
                            if (dest == DestGrop.OutMid)  //OutputGroup
                            {
                                int FeIndex = FtIndex - put_src.CountFt;
                                if (FtIndex >= 0)
                                {
                                    if (FeIndex < 0) // Ln
                                    {
                                        FilterIIR iir_ = put.FtArryIIR[FtIndex];
                                        FilterIIR iir_src = put_src.FtArryIIR[FtIndex];
                                        iir_.Set(iir_src);
                                        iir_.ABdsp_.Set(iir_src.ABdsp_);
                                        iir_.ABshow.Set(iir_src.ABshow);
                                    }
                                    else if (FeIndex < 2)
                                    {
                                        FilterIIR[] ftm_ = put.FtArryIIR;
                                        FilterIIR[] ftm_src = put_src.FtArryIIR;
                                        FilterHLCBass ft_ = put.FtArryHL[FeIndex];
                                        FilterHLCBass ft_src = put_src.FtArryHL[FeIndex];
                                        ft_.Set(ft_src);
                                        // When the cut filter is a FilterHLC1, the IIR bands it
                                        // lists in occupy_old and occupy1 to occupy4 also get
                                        // their occupy value and both coefficient sets copied, so
                                        // the device's band slots match the group's.
                                        FilterHLC1 hlc1 = ft_ as FilterHLC1;
                                        if (hlc1 != null)
                                        {
                                            List<byte> occ = new List<byte>() { hlc1.occupy_old[0], hlc1.occupy_old[1], hlc1.occupy_old[2], hlc1.occupy_old[3], hlc1.occupy1, hlc1.occupy2, hlc1.occupy3, hlc1.occupy4 };
                                            // Entries of 0xff are dropped before the rest are used
                                            // as band indices, and Distinct copies each band once.
                                            // For example, {3, 4, 0xff, 0xff, 3, 4, 0xff, 0xff}
                                            // copies bands 3 and 4.
                                            occ.RemoveAll(b => b == 0xff);
                                            var func = occ.Distinct().ToList();
                                            foreach (byte occ_idx in func)
                                            {
                                                ftm_[occ_idx].occupy = ftm_src[occ_idx].occupy;
                                                ftm_[occ_idx].ABdsp_.Set(ftm_src[occ_idx].ABdsp_);
                                                ftm_[occ_idx].ABshow.Set(ftm_src[occ_idx].ABshow);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                    dev.prod.UpdataFilter(dest, mod_id, chan2, FtIndex);
                                }
                            }
                            // This branch copies FtArryRms[FtIndex] and does not call the device's
                            // UpdataFilter.
                            if (dest == DestGrop.Limitr)  //Limiter
                            {
                                FilterIIR r_src = put_src.FtArryRms[FtIndex];
                                FilterIIR r = put.FtArryRms[FtIndex];
                                r.Set(r_src);
                            }
                        }
                    }
                }
            }
        }
        //2.3Fir
        public virtual void UpdataFir(DestGrop dest, int mod_id, int chan, int op)
        {
            ChanPara para_src = GetChanPara(dest);
            for (int idx = 0; idx < link.Count; idx++)
            {
                LinkDevice dev = link[idx];
                ChanPara[] para_all = GetChanPara(dest, dev.prod);
                EnvPara env = para_src as EnvPara;
                if (env != null)    //EnvPara
                {
                    for (int chan2 = 0; chan2 < LinkDevice.chanNums; chan2++)
                    {
                        if ((dev.chanFlag & (1 << chan2)) != 0)
                        {
                            FilterFir fir = ((EnvPara)para_all[chan2]).fir;
                            FilterFir fir_src = env.fir;
                            if (fir != null)
                            {
                                if (op == 0)
                                    fir.enable = fir_src.enable;
                                if (op == 1)
                                    Array.Copy(fir_src.HnDsp, fir.HnDsp, fir.Count);
                                dev.prod.UpdataFir(dest, mod_id, chan2, op);
                            }
                        }
                    }
                }
                OutPrePara prep = para_src as OutPrePara;
                if (prep != null)    //OutPrePara
                {
                    for (int chan2 = 0; chan2 < LinkDevice.chanNums; chan2++)
                    {
                        if ((dev.chanFlag & (1 << chan2)) != 0)
                        {
                            FilterFir fir = ((OutPrePara)para_all[chan2]).fir;
                            FilterFir fir_src = prep.fir;
                            if (fir != null)
                            {
                                if (op == 0)
                                    fir.enable = fir_src.enable;
                                if (op == 1)
                                    Array.Copy(fir_src.HnDsp, fir.HnDsp, fir.Count);
                                dev.prod.UpdataFir(dest, mod_id, chan2, op);
                            }
                        }
                    }
                }
                OutPutPara put = para_src as OutPutPara;
                if (put != null)    //OutPutPara
                {
                    for (int chan2 = 0; chan2 < LinkDevice.chanNums; chan2++)
                    {
                        if ((dev.chanFlag & (1 << chan2)) != 0)
                        {
                            FilterFir fir = ((OutPutPara)para_all[chan2]).fir;
                            FilterFir fir_src = put.fir;
                            if (fir != null)
                            {
                                if (op == 0)
                                    fir.enable = fir_src.enable;
                                if (op == 1)
                                    Array.Copy(fir_src.HnDsp, fir.HnDsp, fir.Count);
                                dev.prod.UpdataFir(dest, mod_id, chan2, op);
                            }
                        }
                    }
                }
            }
        }
        //2.4Limiter
        public virtual void UpdataRmsl(int mod_id, int chan)
        {
            ChanPara para_src = GetChanPara(DestGrop.Limitr);
            for (int idx = 0; idx < link.Count; idx++)
            {
                LinkDevice dev = link[idx];
                ChanPara[] para_all = GetChanPara(DestGrop.Limitr, dev.prod);
                for (int chan2 = 0; chan2 < LinkDevice.chanNums; chan2++)
                {
                    if ((dev.chanFlag & (1 << chan2)) != 0)
                    {
                        LimiterRms rms = ((OutPutPara)para_all[chan2]).rmsl;
                        LimiterRms rms_src = ((OutPutPara)para_src).rmsl;
                        rms.Set(rms_src);
                        dev.prod.UpdataRmsl(mod_id, chan2);
                    }
                }
            }
        }
        //2.5Peak
        public virtual void UpdataPeak(int mod_id, int chan)
        {
            ChanPara para_src = GetChanPara(DestGrop.Limitr);
            for (int idx = 0; idx < link.Count; idx++)
            {
                LinkDevice dev = link[idx];
                ChanPara[] para_all = GetChanPara(DestGrop.Limitr, dev.prod);
                for (int chan2 = 0; chan2 < LinkDevice.chanNums; chan2++)
                {
                    if ((dev.chanFlag & (1 << chan2)) != 0)
                    {
                        LimiterPeak peak = ((OutPutPara)para_all[chan2]).peak;
                        LimiterPeak peak_src = ((OutPutPara)para_src).peak;
                        peak.Set(peak_src);
                        dev.prod.UpdataPeak(mod_id, chan2);                          
                    }
                }
            }
        }
        //2.6阻尼 
        public virtual void UpdataDamp(int mod_id, int chan)
        {
        }
        //2.7Mixer
        public virtual void UpdataMixer(int mod_id, int no)
        {
        }
        //2.8Cali_
        public virtual void UpdataCali(int mod_id, int no)
        {
        }
        #region Dev
        //3.1 睡眠模式
        public virtual void UpdataSleep()
        {
        }
        //3.2 待机模式
        public virtual void UpdataStandby()
        {
        }
        //3.3 识别终端
        public virtual void UpdataEnvIdent()
        {
        }
        //3.4 节点解绑
        public virtual void RemoteToVirtual()
        {
        }
        //3.5 绑定闪
        public virtual void Identify()
        {
        }
        #endregion
        /// <summary>
        /// The group has no parameter area of its own.
        /// </summary>
        public ParaAreaBass ParaArea()
        {
            return null;
        }
        /// <summary>
        /// Lists each remote device in a confirmation box and returns on No. Otherwise it sends
        /// each remote device a STORE message that carries the target preset and DspBusyEnd as the
        /// completion callback. The busy display is shown only when at least one message went out.
        /// </summary>
        public virtual void StorePreset()
        {
            string caption = Resource.SavePreset;
            string content = Resource.PresetGroupWriteSure + "\n";
            foreach (LinkDevice dev in link)
            {
                if (dev.prod.EntityState == EntityState.Remote)
                {
                    // The alias is shown in parentheses only when it is non-empty and differs from
                    // AmpMode; for example, alias "A" with mode "B" gives "(A)", and alias "B"
                    // gives nothing.
                    string mode = string.Equals(dev.prod.Alias, dev.prod.AmpMode) || string.IsNullOrEmpty(dev.prod.Alias) ? "" : "(" + dev.prod.Alias + ")";
                    content += string.Format("\n {0} {1}", dev.prod.NameDspAmpSn, mode);
                }
            }
            if (MessageBoxEx.Show(content, caption, MessageBoxButtons.YesNo) == DialogResult.No)
                return;
            // The count restarts at zero and is incremented after each send, so every callback has
            // a matching increment.
            CountBusy = 0;
            foreach (LinkDevice dev in link)
            {
                if (dev.prod.EntityState == EntityState.Remote)
                {
                    // A device that is not a ProductDspd stores to preset 0; a ProductDspd stores
                    // to its current state.preset.
                    int preset = 0;
                    ProductDspd dsp = dev.prod as ProductDspd;
                    if (dsp != null)
                    {
                        preset = dsp.state.preset;
                    }
                    dev.prod.MessageProcess(
                        new P2P(MsgSource.GroupPEQ),
                        MSG_TYPE.STORE,
                        new TwoValueMessage<int, VoidFuncVoidEvent>(preset, DspBusyEnd));
                    CountBusy++;
                }
            }
            if (CountBusy != 0)
            {
                form.BusyShow();
            }
        }
        /// <summary>
        /// Runs once per completed STORE; the call that brings CountBusy back to zero hides the
        /// busy display.
        /// </summary>
        protected void DspBusyEnd()
        {
            lock (CountLock)
            {
                CountBusy--;
                if (CountBusy == 0)
                {
                    form.BusyHide();
                }
            }
        }
        public bool ImportMcu()
        {
            // The base never imports.
            return false;
        }
        public enum GroupType
        {
            None,
            Intput,     //前端
            Output,     //输出
        };
    }
}
