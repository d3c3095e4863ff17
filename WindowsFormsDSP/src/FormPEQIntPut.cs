/*
 * Edits one channel's EQ through numbered slots: 0 to CountFt - 1 are the IIR bands, and the slots
 * after them are the extras a subclass exposes through CountExtra and the virtual hooks. TimeIndex
 * is the selected slot, and -1 means none. Each setter moves to the UI thread and writes the
 * selected slot's model. GetCurve then recalculates and redraws that slot and sends it to the
 * device, and SendFt tells the linked pages. A subclass must set product, chan and its source
 * before ParaUpdata, because GetSame fixes chanPara, dest and the channel limits for everything
 * else.
 */
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Input EQ page of one channel: gain, delay and the IIR bands of IntPutPart[chan]. The
    /// IIR handling here is shared by the environment and output pre-EQ pages, which add their
    /// own slots after the IIR bands.
    /// </summary>
    public class FormPEQIntPut : FormPEQ
    {
        /// <summary>
        /// The channel whose IIR bands, gain and delay this page edits; subclasses point it at
        /// their own channel data.
        /// </summary>
        protected ChanPara chanPara;

        public FormPEQIntPut(ref ProductDspBase prod, int ch)
        {
            product = prod;
            MsgSource = MsgSource.IntMidPEQ;
            chan = ch;
            ParaUpdata();
            Show();
        }
        /// <summary>
        /// For the subclasses, which set their own source before ParaUpdata.
        /// </summary>
        protected FormPEQIntPut()
        {
        }
        protected override void GetSame()
        {
            chanPara = modePara.IntPutPart[chan];
            ei = chanPara;
            dest = DestGrop.IntMid;
            chmax = modePara.CountIntMid;
            delay_max = product.GetDelayMax(dest, 0, chan);
        }
        /// <summary>
        /// Number of slots after the IIR bands; the IIR slots come first.
        /// </summary>
        protected virtual int CountExtra { get { return 0; } }
        protected override void InitPanelFilter()
        {
            // There is one button per slot, extras included, so button index equals slot index.
            panelFilter.SetFilterNum(chanPara.CountFt + CountExtra);
            panelFilter.SetFilterBtn(ButtonFilter_Click, ButtonFirlter_MouseMove);
            for (int i = panelFilter.CountBt - 1; i >= 0; i--)
                ChangeBtnTextOrg(i);
        }
        protected override void InitSumWave()
        {
            if (sumWave == null) sumWave = new SumWave();
            sumWave.EnSum = true; sumWave.EnPolygon = true;
            // The wave array is sized to all slots, so extra slot n draws into WaveFt[CountFt +
            // n].
            sumWave.Set(chanPara.CountFt + CountExtra, chmax, chan, pw, null, eo);
            sumWave.WaveCh[chan].AvGain_ = chanPara.gain.gain;
            sumWave.WaveCh[chan].AvDelay = chanPara.gain.delay;
            // Bypass is shown only when the channel gain is a GainBypass with a nonzero bypass.
            sumWave.Bypass = chanPara.gain is GainBypass a && a.bypass > 0;
            for (int j = 0; j < chanPara.CountFt; j++)
            {
                DspAlgorithm.CalcAB(chanPara.FtArryIIR[j], SampleRate);
                sumWave.WaveFt[j].CalcGain(chanPara.FtArryIIR[j]);
                // The occupy flag of every IIR band is cleared when the curves are rebuilt.
                chanPara.FtArryIIR[j].occupy = false;
            }
            for (int j = 0; j < CountExtra; j++)
                CalcExtra(j);
        }
        #region 扩展槽位 (子类)
        protected virtual void CalcExtra(int n) { }
        protected virtual void ChangeBtnExtra(int n) { }
        protected virtual void ChangeDelExtra(int n) { ChangeDelAllHide(); }
        protected virtual void ResetExtra() { }
        protected virtual bool SetEnabExtra(int n, byte v) { return false; }
        protected virtual bool SetExtra(int n, PEQOPerator op, float val) { return false; }
        protected virtual bool MoveExtra(int n, MouseEventArgs e) { return false; }
        protected virtual void SendExtra(int n) { }
        #endregion
        protected override void ChangeBtnTextOrg(int index)
        {
            if (index < 0) return;
            if (index < chanPara.CountFt)
            {
                FilterIIR fa = chanPara.FtArryIIR[index];
                panelFilter.SetBtn(index, fa.GetBtnText(), fa.enable == 1);
            }
            else if (index < chanPara.CountFt + CountExtra)
                ChangeBtnExtra(index - chanPara.CountFt);
        }
        protected override void ChangeCur()
        {
            // The cursor is drawn only for an IIR band; with an extra slot or nothing selected its
            // count is set to 0.
            if (TimeIndex >= 0 && TimeIndex < chanPara.CountFt)
            {
                FilterIIR filte = chanPara.FtArryIIR[TimeIndex];
                sumWave.GetOrg(ref filte);
            }
            else sumWave.cursor.Count = 0;
        }
        protected override void ChangeDel()
        {
            if (TimeIndex < 0) ChangeDelAllHide();
            else if (TimeIndex < chanPara.CountFt) ChangeDelIIR();
            else ChangeDelExtra(TimeIndex - chanPara.CountFt);
            ChangeDelRefresh();
        }
        protected override string GetFilterName()
        {
            // Extra slots and no selection return an empty name.
            if (TimeIndex < 0 || TimeIndex >= chanPara.CountFt) return "";
            return chanPara.FtArryIIR[TimeIndex].GetName();
        }
        protected override void GetLimit()
        {
            if (TimeIndex < 0) return;
            if (TimeIndex < chanPara.CountFt)
                chanPara.FtArryIIR[TimeIndex].GetParaLimit(ftLimit);
            else if (TimeIndex < chanPara.CountFt + CountExtra)
                GetLimitExtra(TimeIndex - chanPara.CountFt);
            else return;
            // The frequency panel gets a step of 0, unlike the other two panels.
            panelFreq.SetMaxMin(ftLimit.fa.max, ftLimit.fa.min, 0);
            panelQSlp.SetMaxMin(ftLimit.sa.max, ftLimit.sa.min, ftLimit.sa.step);
            panelGain.SetMaxMin(ftLimit.gain.max, ftLimit.gain.min, ftLimit.gain.step);
        }
        protected virtual void GetLimitExtra(int n) { }
        /// <summary>
        /// Recalculates the selected slot, redraws and sends that slot to the device.
        /// </summary>
        protected override void GetCurve()
        {
            // Runs before the TimeIndex check; with no slot selected it returns at once.
            ChangeBtnTextOrg(TimeIndex);
            if (TimeIndex < 0) return;
            if (TimeIndex < chanPara.CountFt)
            {
                FilterIIR fa = chanPara.FtArryIIR[TimeIndex];
                DspAlgorithm.CalcAB(fa, SampleRate);
                sumWave.WaveFt[TimeIndex].CalcGain(fa);
                sumWave.WaveFt[TimeIndex].CalcCurveMage();
            }
            else
            {
                CalcExtra(TimeIndex - chanPara.CountFt);
                sumWave.WaveFt[TimeIndex].CalcCurveMage();
            }
            // Only the selected slot's curve is recalculated; the sum reuses the stored curves of
            // the others.
            sumWave.CalcSum();
            ChangeCur();
            ReDraw();
            SentWaveChan(3);
            if (TimeIndex < chanPara.CountFt)
                product.UpdataFilter(dest, 0, chan, TimeIndex);
            else
                SendExtra(TimeIndex - chanPara.CountFt);
        }
        /// <summary>
        /// Passes a change made on this page on to the linked pages; one that came in as a message
        /// is not sent back, so linked pages do not echo it between them.
        /// </summary>
        protected void SendFt(EventSource es, MSG_TYPE cmd, float val)
        {
            if (es == EventSource.Msg) return;
            ThreeValueMessage<int, int, float> m3 = new ThreeValueMessage<int, int, float>(chan, TimeIndex, val);
            // The message carries the channel, the selected slot and the value, and is posted
            // without waiting.
            MessageEvent?.BeginInvoke(new P2P(MsgSource), cmd, m3, null, null);
        }
        protected override void SetRest(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                // Invoke waits, so the reset is complete when a background caller returns.
                Invoke(new DelegateFloat(SetRest), es, val);
                return;
            }
            chanPara.gain.Reset();
            sumWave.WaveCh[chan].AvGain_ = sumWave.WaveCh[chan].AvDelay = 0;
            sumWave.Bypass = false;
            UpdataGain();
            UpDataDelay();
            UpdataBtnPhase();
            UpdataBtnMute();
            UpdataBtnBypass();
            // Gain, delay and the related flags go to the device in one call after being reset.
            product.UpdataGain(dest, 0, chan, GainOp.OpAll__);
            // The extras are reset before the loops, so CalcExtra and SendExtra below work on the
            // reset values.
            ResetExtra();
            for (int i = 0; i < chanPara.CountFt; i++)
            {
                FilterIIR fa = chanPara.FtArryIIR[i];
                fa.Reset();
                ChangeBtnTextOrg(i);
                // TimeIndex walks every slot, and the extra loop indexes WaveFt through it; it is
                // set back to -1 afterwards.
                TimeIndex = i;
                DspAlgorithm.CalcAB(fa, SampleRate);
                sumWave.WaveFt[i].CalcGain(fa);
                sumWave.WaveFt[i].CalcCurveMage();
                product.UpdataFilter(dest, 0, chan, i);
            }
            for (int i = 0; i < CountExtra; i++)
            {
                TimeIndex = chanPara.CountFt + i;
                ChangeBtnTextOrg(TimeIndex);
                CalcExtra(i);
                sumWave.WaveFt[TimeIndex].CalcCurveMage();
                SendExtra(i);
            }
            sumWave.CalcSum();
            // Ends with nothing selected, so ChangeCur hides the cursor and ChangeDel hides the
            // slot details.
            TimeIndex = -1;
            panelFilter.FocusBtn(TimeIndex);
            ChangeCur();
            ChangeDel();
            ReDraw();
            // A reset that came in as a message is not passed on, so linked pages do not echo it.
            if (es != EventSource.Msg)
            {
                TwoValueMessage<int, float> m2 = new TwoValueMessage<int, float>(chan, val);
                MessageEvent?.BeginInvoke(new P2P(MsgSource), MSG_TYPE.PEQ_REST, m2, null, null);
            }
            SentWaveChan(0);
        }
        protected override void SetEnab(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                Invoke(new DelegateFloat(SetEnab), es, val);
                return;
            }
            // Only the lowest bit counts. Example: 3 enables the slot and 2 disables it.
            byte v = (byte)((int)val & 1);
            if (TimeIndex < 0) return;
            if (TimeIndex < chanPara.CountFt)
                chanPara.FtArryIIR[TimeIndex].enable = v;
            else if (!SetEnabExtra(TimeIndex - chanPara.CountFt, v))
                return;
            btn_enable.Checked = v > 0;
            GetCurve();
            SendFt(es, MSG_TYPE.PEQ_FTEN, val);
        }
        protected override void SetCode(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                Invoke(new DelegateFloat(SetCode), es, val);
                return;
            }
            // Only IIR bands have a filter type; extra slots ignore the change.
            if (TimeIndex < 0 || TimeIndex >= chanPara.CountFt) return;
            chanPara.FtArryIIR[TimeIndex].code = (ushort)val;
            // The limits and details are refreshed before the curve, so the panels follow the new
            // filter type.
            GetLimit();
            ChangeDel();
            GetCurve();
            SendFt(es, MSG_TYPE.PEQ_FTCO, val);
        }
        protected override void SetFreq(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                Invoke(new DelegateFloat(SetFreq), es, val);
                return;
            }
            if (TimeIndex < 0) return;
            if (TimeIndex < chanPara.CountFt)
            {
                FilterIIR fa = chanPara.FtArryIIR[TimeIndex];
                // An unchanged value returns before any redraw, send or SendFt.
                if (fa.f0 == val) return;
                fa.f0 = val;
            }
            else if (!SetExtra(TimeIndex - chanPara.CountFt, PEQOPerator.Freq, val))
                return;
            // For every source except First_, the panel is set to the new value.
            if (es != EventSource.First_) panelFreq.Value = val;
            GetCurve();
            SendFt(es, MSG_TYPE.PEQ_FTF0, val);
        }
        protected override void SetQSlp(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                Invoke(new DelegateFloat(SetQSlp), es, val);
                return;
            }
            if (TimeIndex < 0) return;
            if (TimeIndex < chanPara.CountFt)
            {
                FilterIIR fa = chanPara.FtArryIIR[TimeIndex];
                if (fa.SlopeOrQ == val) return;
                fa.SlopeOrQ = val;
            }
            else if (!SetExtra(TimeIndex - chanPara.CountFt, PEQOPerator.QSlp, val))
                return;
            if (es != EventSource.First_) panelQSlp.Value = val;
            GetCurve();
            SendFt(es, MSG_TYPE.PEQ_FTQS, val);
        }
        protected override void SetGain(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                Invoke(new DelegateFloat(SetGain), es, val);
                return;
            }
            // The gain is clamped before the comparison. Example: with a maximum of 12, a value of
            // 15 is handled as 12 and is skipped if the band is already at 12.
            if (val > ftLimit.gain.max) val = ftLimit.gain.max;
            if (val < ftLimit.gain.min) val = ftLimit.gain.min;
            if (TimeIndex < 0) return;
            if (TimeIndex < chanPara.CountFt)
            {
                FilterIIR fa = chanPara.FtArryIIR[TimeIndex];
                if (fa.gain == val) return;
                fa.gain = val;
            }
            else if (!SetExtra(TimeIndex - chanPara.CountFt, PEQOPerator.Gain, val))
                return;
            if (es != EventSource.First_) panelGain.Value = val;
            GetCurve();
            SendFt(es, MSG_TYPE.PEQ_FTGA, val);
        }
        protected override void Contr_Move(object sender, MouseEventArgs e)
        {
            if (TimeIndex < 0) return;
            // A drag goes to the IIR band or to the extra slot, and the curve is recalculated only
            // when that handler reports a change.
            bool isOk = TimeIndex < chanPara.CountFt
                ? Contr_Move_IIR(e, chanPara.FtArryIIR[TimeIndex])
                : MoveExtra(TimeIndex - chanPara.CountFt, e);
            if (isOk) GetCurve();
        }
    }
}
