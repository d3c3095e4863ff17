/*
 * Morphing page for the two slots of one output pre-EQ channel. The constructor binds the page to
 * a channel, loads its data and shows it. Each setter follows the same path. A call from another
 * thread is re-invoked on the UI thread. A slot that is out of range, or a value that has not
 * changed, returns early. The new value is stored in the slot. The panel is updated unless the
 * panel made the change. GetCurve redraws and asks for the FIR rebuild. SendFt forwards the change
 * unless it came as a message. TimeIndex is the focused slot, -1 when none.
 */
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Morphing page of one output pre-EQ channel: slot 0 is the loudness contour, slot 1 the
    /// zoom factor (OutPrePara.FmArry). A change is handed to the pre-EQ page of the channel with
    /// PEQ_MORP, which rebuilds and sends the FIR.
    /// </summary>
    public class FormArrayMorphing : FormPEQ
    {
        /// <summary>
        /// The channel's OutPrePara, set in GetSame; every slot read or write goes through it.
        /// </summary>
        protected OutPrePara prePara;

        public FormArrayMorphing(ref ProductDspBase prod, int ch)
        {
            product = prod;
            MsgSource = MsgSource.OutPreMRP;
            chan = ch;
            ParaUpdata();
            Show();
        }
        /// <summary>
        /// Binds the shared page state to this channel's pre part: ei is the same object as
        /// prePara, so the base gain code edits it.
        /// </summary>
        protected override void GetSame()
        {
            prePara = modePara.OutPrePart[chan];
            ei = prePara;
            dest = DestGrop.OutPre;
            chmax = modePara.CountOutPre;
            delay_max = product.GetDelayMax(dest, 0, chan);
        }
        /// <summary>
        /// Any n other than 0 gives Factor, so Slot(1) and Slot(5) both return it; callers check n
        /// against CountFM first.
        /// </summary>
        private FilterBase Slot(int n)
        {
            return n == 0 ? (FilterBase)prePara.Contour : prePara.Factor;
        }
        protected override void InitPanelFilter()
        {
            panelFilter.SetFilterNum(prePara.CountFM);
            panelFilter.SetFilterBtn(ButtonFilter_Click, ButtonFirlter_MouseMove);
            // One button per slot, each labelled from its filter's text and enable flag.
            for (int i = panelFilter.CountBt - 1; i >= 0; i--)
                ChangeBtnTextOrg(i);
        }
        protected override void InitSumWave()
        {
            if (sumWave == null) sumWave = new SumWave();
            sumWave.EnSum = true; sumWave.EnPolygon = true;
            sumWave.Set(prePara.CountFM, chmax, chan, pw, null, eo);
            sumWave.WaveCh[chan].AvGain_ = prePara.gain.gain;
            sumWave.WaveCh[chan].AvDelay = prePara.gain.delay;
            // Bypass shows only when the gain block is a GainBypass with bypass above 0; a plain
            // gain block never shows it.
            sumWave.Bypass = prePara.gain is GainBypass a && a.bypass > 0;
            for (int i = 0; i < prePara.CountFM; i++)
                CalcSlot(i);
        }
        private void CalcSlot(int n)
        {
            // Slot 0 feeds WaveFt[0] and every other n feeds WaveFt[1].
            if (n == 0) sumWave.WaveFt[0].CalcGain(prePara.Contour);
            else sumWave.WaveFt[1].CalcGain(prePara.Factor);
        }
        protected override void ChangeBtnTextOrg(int index)
        {
            // Also called with TimeIndex -1 when no slot is focused; it then changes nothing.
            if (index < 0 || index >= prePara.CountFM) return;
            FilterBase f = Slot(index);
            panelFilter.SetBtn(index, f.GetBtnText(), f.enable == 1);
        }
        protected override void ChangeCur()
        {
            sumWave.cursor.Count = 0;
        }
        protected override void ChangeDel()
        {
            // Shows the contour or factor controls for the focused slot, and hides them all for
            // -1.
            if (TimeIndex == 0) ChangeDelContour(prePara.Contour);
            else if (TimeIndex == 1) ChangeDelFactor(prePara.Factor);
            else ChangeDelAllHide();
            ChangeDelRefresh();
        }
        protected override void GetLimit()
        {
            if (TimeIndex < 0 || TimeIndex >= prePara.CountFM) return;
            Slot(TimeIndex).GetParaLimit(ftLimit);
            if (TimeIndex == 0)
            {
                panelFreq.SetMaxMin(ftLimit.fa.max, ftLimit.fa.min, 0);
                panelGain.SetMaxMin(ftLimit.gain.max, ftLimit.gain.min, ftLimit.gain.step);
            }
            else
            {
                // The factor keeps its range in the sa slot and is shown in the gain panel.
                panelGain.SetMaxMin(ftLimit.sa.max, ftLimit.sa.min, ftLimit.sa.step);
                // The sa range is copied into gain, so SetGain clamps a factor by the factor's own
                // limits and not by the contour's.
                ftLimit.gain.max = ftLimit.sa.max;
                ftLimit.gain.min = ftLimit.sa.min;
            }
        }
        /// <summary>
        /// Recalculates the slot, redraws and asks the pre-EQ page to rebuild the FIR.
        /// </summary>
        protected override void GetCurve()
        {
            // Runs before the range check; it checks the range itself.
            ChangeBtnTextOrg(TimeIndex);
            if (TimeIndex < 0 || TimeIndex >= prePara.CountFM) return;
            CalcSlot(TimeIndex);
            sumWave.WaveFt[TimeIndex].CalcCurveMage();
            sumWave.CalcSum();
            ReDraw();
            // The rebuild request is sent asynchronously, after the local curve and sum are
            // recalculated and redrawn.
            SentWaveChan(3);
            MessageEvent?.BeginInvoke(new P2P(MsgSource), MSG_TYPE.PEQ_MORP, new OneValueMessage<int>(chan), null, null);
        }
        private void SendFt(EventSource es, MSG_TYPE cmd, float val)
        {
            // A change that arrived as a message is not sent out again. The payload is channel,
            // slot and value.
            if (es == EventSource.Msg) return;
            ThreeValueMessage<int, int, float> m3 = new ThreeValueMessage<int, int, float>(chan, TimeIndex, val);
            MessageEvent?.BeginInvoke(new P2P(MsgSource), cmd, m3, null, null);
        }
        protected override void SetEnab(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                Invoke(new DelegateFloat(SetEnab), es, val);
                return;
            }
            if (TimeIndex < 0 || TimeIndex >= prePara.CountFM) return;
            // Only the lowest bit counts: 3 enables the slot and 2 disables it.
            byte v = (byte)((int)val & 1);
            Slot(TimeIndex).enable = v;
            btn_enable.Checked = v > 0;
            GetCurve();
            SendFt(es, MSG_TYPE.PEQ_FTEN, val);
        }
        protected override void SetFreq(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                Invoke(new DelegateFloat(SetFreq), es, val);
                return;
            }
            // Only the contour has a frequency; with the factor focused, or an unchanged value,
            // nothing happens.
            if (TimeIndex != 0 || prePara.Contour.f0 == val) return;
            prePara.Contour.f0 = val;
            if (es != EventSource.First_) panelFreq.Value = val;
            GetCurve();
            SendFt(es, MSG_TYPE.PEQ_FTF0, val);
        }
        protected override void SetGain(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                Invoke(new DelegateFloat(SetGain), es, val);
                return;
            }
            if (TimeIndex < 0 || TimeIndex >= prePara.CountFM) return;
            // The value is clamped to the limits from GetLimit, so with max 12 a value of 15 is
            // stored as 12.
            if (val > ftLimit.gain.max) val = ftLimit.gain.max;
            if (val < ftLimit.gain.min) val = ftLimit.gain.min;
            if (TimeIndex == 0)
            {
                if (prePara.Contour.gain == val) return;
                prePara.Contour.gain = val;
            }
            else
            {
                if (prePara.Factor.ratio == val) return;
                prePara.Factor.ratio = val;
            }
            // The panel is not written back when it made the change itself (First_).
            if (es != EventSource.First_) panelGain.Value = val;
            GetCurve();
            SendFt(es, MSG_TYPE.PEQ_FTGA, val);
        }
        protected override void SetRest(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                Invoke(new DelegateFloat(SetRest), es, val);
                return;
            }
            prePara.gain.Reset();
            sumWave.WaveCh[chan].AvGain_ = sumWave.WaveCh[chan].AvDelay = 0;
            sumWave.Bypass = false;
            UpdataGain();
            UpDataDelay();
            UpdataBtnPhase();
            UpdataBtnMute();
            UpdataBtnBypass();
            product.UpdataGain(dest, 0, chan, GainOp.OpAll__);
            // Each slot is focused in turn so that GetCurve recalculates it and sends its own
            // PEQ_MORP.
            for (int i = 0; i < prePara.CountFM; i++)
            {
                Slot(i).Reset();
                TimeIndex = i;
                GetCurve();
            }
            // Afterwards no slot is focused, so the slot controls are hidden.
            TimeIndex = -1;
            panelFilter.FocusBtn(TimeIndex);
            ChangeDel();
            ReDraw();
            if (es != EventSource.Msg)
            {
                TwoValueMessage<int, float> m2 = new TwoValueMessage<int, float>(chan, val);
                MessageEvent?.BeginInvoke(new P2P(MsgSource), MSG_TYPE.PEQ_REST, m2, null, null);
            }
            SentWaveChan(0);
        }
        protected override void Contr_Move(object sender, MouseEventArgs e)
        {
            // Dragging on the graph edits only the focused slot; the curve is rebuilt only when
            // the move helper reports a change.
            bool isOk = false;
            if (TimeIndex == 0) isOk = Contr_Move_Contour(e, prePara.Contour);
            else if (TimeIndex == 1) isOk = Contr_Move_Factor(e, prePara.Factor);
            if (isOk) GetCurve();
        }
    }
}
