/*
 * Edits the dynamic EQ bands of one output channel on the FormPEQ page, and redirects the base
 * page's band hooks from the IIR array to chanPara.FtArryDEQ. InitDyn builds four dynamics panels
 * that replace the gain fader; panel, label and dynCmd entry i all refer to the same parameter.
 * Each edit writes the selected FilterDEQ, then GetCurve rebuilds its curve and pushes the band to
 * the product at FtIndex. After that the change is raised on MessageEvent unless it came in as a
 * message (EventSource.Msg), so incoming changes are not echoed back. MessageProcess turns
 * DEQ_THRS/RATO/ATCK/RELS messages into SetDyn calls and passes every other command to FormPEQ.
 */
using SyveTro;
using System.Drawing;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Dynamic EQ page of one output channel: the FtArryDEQ bands of OutPutPart[chan], each an IIR
    /// band with threshold, ratio, attack and release. Those four sit where the EQ pages have their
    /// fader and travel as DEQ_THRS / DEQ_RATO / DEQ_ATCK / DEQ_RELS.
    /// </summary>
    public class FormDEQ : FormPEQ
    {
        /// <summary>
        /// Set in GetSame and read by every override, so it is null until GetSame has run.
        /// </summary>
        protected OutPutPara chanPara;
        private GroupBoxEx groupBoxDyn;
        private readonly PanelBtnUion[] panelDyn = new PanelBtnUion[4];
        private readonly Label[] labelDyn = new Label[4];
        /// <summary>
        /// MessageProcess takes the parameter number from a command's position here, so the order
        /// must match SetDyn's no (0 threshold … 3 release).
        /// </summary>
        private static readonly MSG_TYPE[] dynCmd = { MSG_TYPE.DEQ_THRS, MSG_TYPE.DEQ_RATO, MSG_TYPE.DEQ_ATCK, MSG_TYPE.DEQ_RELS };

        public FormDEQ(ref ProductDspBase prod, int ch)
        {
            product = prod;
            MsgSource = MsgSource.OutPutDEQ;
            chan = ch;
            // InitDyn fills labelDyn and panelDyn, which DynLanguage and ChangeDel index into, so
            // it runs before ParaUpdata.
            InitDyn();
            ParaUpdata();
            Show();
        }
        private void InitDyn()
        {
            groupBoxDyn = new GroupBoxEx();
            groupBoxDyn.BorderColor = Color.Gray;
            groupBoxDyn.ForeColor = Color.LightGray;
            groupBoxDyn.Location = new Point(8, 5);
            groupBoxDyn.Size = new Size(113, 260);
            string[] fmt = { "{0:0.#}{1}", "{0:0.#}{1}", "{0:0.#}{1}", "{0:0.#}{1}" };
            string[] unit = { "dB", ":1", "mS", "mS" };
            for (int i = 0; i < 4; i++)
            {
                labelDyn[i] = new Label();
                labelDyn[i].AutoSize = true;
                labelDyn[i].ForeColor = Color.LightGray;
                labelDyn[i].Location = new Point(4, 15 + 60 * i);
                panelDyn[i] = new PanelBtnUion();
                panelDyn[i].BackColor = Color.FromArgb(76, 83, 85);
                panelDyn[i].ForeColor = SystemColors.ControlLightLight;
                panelDyn[i].Location = new Point(0, 35 + 60 * i);
                panelDyn[i].Size = new Size(113, 35);
                panelDyn[i].SetTabIndex(400 + i, i, fmt[i], unit[i]);
                // DynChange passes the code it receives straight to SetDyn as the parameter
                // number, so panel i must report code i.
                panelDyn[i].ValueChange += DynChange;
                groupBoxDyn.Controls.Add(labelDyn[i]);
                groupBoxDyn.Controls.Add(panelDyn[i]);
            }
            // Stored in seconds, shown in milliseconds.
            panelDyn[2].Av = 1000f;
            panelDyn[3].Av = 1000f;
            // Ranges in stored units: threshold −60 to 30 dB in 0.5 steps, ratio 1 to 20, attack
            // 0.001 to 0.5 s (1 to 500 mS shown), release 0.01 to 5 s (10 to 5000 mS shown).
            panelDyn[0].SetMaxMin(30, -60, 0.5f);
            panelDyn[1].SetMaxMin(20, 1, 0.1f);
            panelDyn[2].SetMaxMin(0.5f, 0.001f, 0.001f);
            panelDyn[3].SetMaxMin(5, 0.01f, 0.001f);
            Controls.Add(groupBoxDyn);
            // The box sits over the base page's controls at the same spot, so it is brought to the
            // front.
            groupBoxDyn.BringToFront();
            // The dynamics take the place of the gain fader, which the output EQ page has.
            panelFadr.Visible = false;
        }
        protected override void GetSame()
        {
            chanPara = modePara.OutPutPart[chan];
            // Pointing the base's ei at the same OutPutPara lets inherited code work on this
            // output channel.
            ei = chanPara;
            dest = DestGrop.OutMid;
            chmax = modePara.CountOutPut;
            isOutPara = true;
            delay_max = product.GetDelayMax(dest, 0, chan);
            DynLanguage();
        }
        private void DynLanguage()
        {
            labelDyn[0].Text = Resource.Threshold;
            labelDyn[1].Text = Resource.Rate;
            labelDyn[2].Text = Resource.TimeAttack;
            labelDyn[3].Text = Resource.TimeRele;
        }
        /// <summary>
        /// The device index of a DEQ band: the bands follow the IIR bands, the two cuts and the
        /// FIR, as in OutPutPara's byte layout.
        /// </summary>
        private int FtIndex(int n)
        {
            // With CountFt 10, DEQ band 0 goes to index 13 and band 2 to index 15.
            return chanPara.CountFt + 3 + n;
        }
        protected override void InitPanelFilter()
        {
            panelFilter.SetFilterNum(chanPara.CountFtDEQ);
            panelFilter.SetFilterBtn(ButtonFilter_Click, ButtonFirlter_MouseMove);
            for (int i = panelFilter.CountBt - 1; i >= 0; i--)
                ChangeBtnTextOrg(i);
        }
        protected override void InitSumWave()
        {
            // The existing SumWave is reused; it is sized by CountFtDEQ, so WaveFt[j] belongs to
            // FtArryDEQ[j].
            if (sumWave == null) sumWave = new SumWave();
            sumWave.EnSum = true; sumWave.EnPolygon = true;
            sumWave.Set(chanPara.CountFtDEQ, chmax, chan, pw, null, eo);
            sumWave.WaveCh[chan].AvGain_ = chanPara.gain.gain;
            sumWave.WaveCh[chan].AvDelay = chanPara.gain.delay;
            for (int j = 0; j < chanPara.CountFtDEQ; j++)
            {
                // Each band is recalculated at the current SampleRate before its curve is built;
                // GetCurve uses the same order.
                DspAlgorithm.CalcAB(chanPara.FtArryDEQ[j], SampleRate);
                sumWave.WaveFt[j].CalcGain(chanPara.FtArryDEQ[j]);
            }
            int ecx = (int)product.limits[0].MaxPeakCurr;
            int edx = (int)product.limits[0].MaxPeakVolt;
            muteAV1.SetLimit(ecx, 1, edx, 2);
        }
        public override void RefreshAV()
        {
            // Only a ProductDspd has readings; only channels 0 and 1 have them, and the raw values
            // are scaled by 0.1 (an iout1 of 25 shows 2.5).
            if (InvokeRequired) { BeginInvoke(new System.Action(RefreshAV)); return; }
            ProductDspd prd = product as ProductDspd;
            if (prd == null) return;
            if (chan == 0) muteAV1.SetSignal(prd.state.iout1 * 0.1f, prd.state.vout1 * 0.1f);
            if (chan == 1) muteAV1.SetSignal(prd.state.iout2 * 0.1f, prd.state.vout2 * 0.1f);
        }
        protected override void ChangeBtnTextOrg(int index)
        {
            if (index < 0 || index >= chanPara.CountFtDEQ) return;
            FilterDEQ fa = chanPara.FtArryDEQ[index];
            panelFilter.SetBtn(index, fa.GetBtnText(), fa.enable == 1);
        }
        protected override void ChangeCur()
        {
            // With no band selected, the cursor is cleared instead of read from a band.
            if (TimeIndex < 0 || TimeIndex >= chanPara.CountFtDEQ) { sumWave.cursor.Count = 0; return; }
            FilterIIR filte = chanPara.FtArryDEQ[TimeIndex];
            sumWave.GetOrg(ref filte);
        }
        protected override void ChangeDel()
        {
            bool sel = TimeIndex >= 0 && TimeIndex < chanPara.CountFtDEQ;
            // The dynamics box shows only while a DEQ band is selected.
            groupBoxDyn.Visible = sel;
            if (!sel) ChangeDelAllHide();
            else
            {
                FilterDEQ fa = chanPara.FtArryDEQ[TimeIndex];
                // As ChangeDelIIR, which reads ei.FtArryIIR instead of the DEQ bands.
                ChangeDelAllHide();
                btn_enable.Show();
                btn_fcode.Show();
                panelFreq.Show();
                panelQSlp.Show();
                labelType.Show();
                labelFreq.Show();
                // A band shows either slope or Q, never both, depending on its type.
                labelSlop.Visible = fa.IsUseSlop();
                labelQVal.Visible = !fa.IsUseSlop();
                panelGain.Visible = labelGain.Visible = fa.IsUseGain();
                btn_enable.Checked = fa.enable == 1;
                btn_fcode.Text = fa.GetName();
                panelFreq.Value = fa.f0;
                panelQSlp.Value = fa.SlopeOrQ;
                panelGain.Value = fa.gain;
                panelDyn[0].Value = fa.threshold;
                panelDyn[1].Value = fa.ratio;
                panelDyn[2].Value = fa.atck;
                panelDyn[3].Value = fa.rels;
            }
            ChangeDelRefresh();
        }
        protected override string GetFilterName()
        {
            if (TimeIndex < 0 || TimeIndex >= chanPara.CountFtDEQ) return "";
            return chanPara.FtArryDEQ[TimeIndex].GetName();
        }
        protected override void GetLimit()
        {
            if (TimeIndex < 0 || TimeIndex >= chanPara.CountFtDEQ) return;
            chanPara.FtArryDEQ[TimeIndex].GetParaLimit(ftLimit);
            panelFreq.SetMaxMin(ftLimit.fa.max, ftLimit.fa.min, 0);
            panelQSlp.SetMaxMin(ftLimit.sa.max, ftLimit.sa.min, ftLimit.sa.step);
            panelGain.SetMaxMin(ftLimit.gain.max, ftLimit.gain.min, ftLimit.gain.step);
        }
        /// <summary>
        /// Order: button text, coefficients, the band's curve, the sum, the cursor, a redraw, then
        /// the upload. ChangeBtnTextOrg ignores an invalid index itself, so it runs before the
        /// range check.
        /// </summary>
        protected override void GetCurve()
        {
            ChangeBtnTextOrg(TimeIndex);
            if (TimeIndex < 0 || TimeIndex >= chanPara.CountFtDEQ) return;
            FilterDEQ fa = chanPara.FtArryDEQ[TimeIndex];
            DspAlgorithm.CalcAB(fa, SampleRate);
            sumWave.WaveFt[TimeIndex].CalcGain(fa);
            sumWave.WaveFt[TimeIndex].CalcCurveMage();
            sumWave.CalcSum();
            ChangeCur();
            ReDraw();
            product.UpdataFilter(dest, 0, chan, FtIndex(TimeIndex));
        }
        private FilterDEQ Selected()
        {
            return TimeIndex < 0 || TimeIndex >= chanPara.CountFtDEQ ? null : chanPara.FtArryDEQ[TimeIndex];
        }
        /// <summary>
        /// Msg changes are not sent again. The message carries channel, band index and value and is
        /// raised asynchronously through BeginInvoke.
        /// </summary>
        private void Send(EventSource es, MSG_TYPE cmd, float val)
        {
            if (es == EventSource.Msg) return;
            ThreeValueMessage<int, int, float> m3 = new ThreeValueMessage<int, int, float>(chan, TimeIndex, val);
            MessageEvent?.BeginInvoke(new P2P(MsgSource), cmd, m3, null, null);
        }
        protected override void SetEnab(EventSource es, float val)
        {
            if (InvokeRequired) { Invoke(new DelegateFloat(SetEnab), es, val); return; }
            FilterDEQ fa = Selected();
            if (fa == null) return;
            // Only bit 0 is kept: a value of 3 enables the band, and 2 disables it.
            fa.enable = (byte)((int)val & 1);
            btn_enable.Checked = fa.enable > 0;
            GetCurve();
            Send(es, MSG_TYPE.PEQ_FTEN, val);
        }
        protected override void SetCode(EventSource es, float val)
        {
            if (InvokeRequired) { Invoke(new DelegateFloat(SetCode), es, val); return; }
            FilterDEQ fa = Selected();
            if (fa == null) return;
            fa.code = (ushort)val;
            // The new type's limits are loaded before ChangeDel writes the panel values, so the
            // panels take the right ranges.
            GetLimit();
            ChangeDel();
            GetCurve();
            Send(es, MSG_TYPE.PEQ_FTCO, val);
        }
        protected override void SetFreq(EventSource es, float val)
        {
            if (InvokeRequired) { Invoke(new DelegateFloat(SetFreq), es, val); return; }
            FilterDEQ fa = Selected();
            // An unchanged value returns early, so no curve is rebuilt and nothing is sent.
            if (fa == null || fa.f0 == val) return;
            fa.f0 = val;
            // For a First_ change the panel is not written back.
            if (es != EventSource.First_) panelFreq.Value = val;
            GetCurve();
            Send(es, MSG_TYPE.PEQ_FTF0, val);
        }
        protected override void SetQSlp(EventSource es, float val)
        {
            if (InvokeRequired) { Invoke(new DelegateFloat(SetQSlp), es, val); return; }
            FilterDEQ fa = Selected();
            if (fa == null || fa.SlopeOrQ == val) return;
            fa.SlopeOrQ = val;
            if (es != EventSource.First_) panelQSlp.Value = val;
            GetCurve();
            Send(es, MSG_TYPE.PEQ_FTQS, val);
        }
        protected override void SetGain(EventSource es, float val)
        {
            if (InvokeRequired) { Invoke(new DelegateFloat(SetGain), es, val); return; }
            FilterDEQ fa = Selected();
            // The value is clamped to the limits from the last GetLimit before the compare. With a
            // maximum of 15, a 20 becomes 15, and if the band already holds 15 nothing happens.
            if (val > ftLimit.gain.max) val = ftLimit.gain.max;
            if (val < ftLimit.gain.min) val = ftLimit.gain.min;
            if (fa == null || fa.gain == val) return;
            fa.gain = val;
            if (es != EventSource.First_) panelGain.Value = val;
            GetCurve();
            Send(es, MSG_TYPE.PEQ_FTGA, val);
        }
        private void DynChange(int code, float value)
        {
            SetDyn(EventSource.Second, code, value);
        }
        private delegate void DelegateDyn(EventSource es, int no, float val);
        /// <summary>
        /// no: 0 threshold, 1 ratio, 2 attack, 3 release of the selected band.
        /// </summary>
        protected void SetDyn(EventSource es, int no, float val)
        {
            if (InvokeRequired) { Invoke(new DelegateDyn(SetDyn), es, no, val); return; }
            FilterDEQ fa = Selected();
            if (fa == null) return;
            // no 0 to 2 pick threshold, ratio and attack; 3 picks release.
            float old = no == 0 ? fa.threshold : no == 1 ? fa.ratio : no == 2 ? fa.atck : fa.rels;
            if (old == val) return;
            if (no == 0) fa.threshold = val;
            else if (no == 1) fa.ratio = val;
            else if (no == 2) fa.atck = val;
            else fa.rels = val;
            // Only an incoming message writes the panel; a panel change already shows its value.
            if (es == EventSource.Msg) panelDyn[no].Value = val;
            GetCurve();
            if (es != EventSource.Msg)
            {
                ThreeValueMessage<int, int, float> m3 = new ThreeValueMessage<int, int, float>(chan, TimeIndex, val);
                MessageEvent?.BeginInvoke(new P2P(MsgSource), dynCmd[no], m3, null, null);
            }
        }
        public override int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            // Language is not in dynCmd, so after DynLanguage it still reaches FormPEQ below.
            if (cmd == MSG_TYPE.Language) DynLanguage();
            int no = System.Array.IndexOf(dynCmd, cmd);
            if (no < 0) return base.MessageProcess(p, cmd, msg);
            ThreeValueMessage<int, int, float> m3 = msg as ThreeValueMessage<int, int, float>;
            // Messages with a missing payload or a band index outside the DEQ bands are dropped.
            if (m3 == null || m3.value2 < 0 || m3.value2 >= chanPara.CountFtDEQ) return 0;
            // The message's band is selected first, so Selected() inside SetDyn returns it.
            if (m3.value2 != TimeIndex) SetIndex(EventSource.Msg, m3.value2);
            SetDyn(EventSource.Msg, no, m3.value3);
            return 0;
        }
        protected override void SetRest(EventSource es, float val)
        {
            if (InvokeRequired) { Invoke(new DelegateFloat(SetRest), es, val); return; }
            // Each band is reset and made current in turn, so GetCurve recalculates and uploads
            // it. The selection is cleared afterwards, which hides the detail panels.
            for (int i = 0; i < chanPara.CountFtDEQ; i++)
            {
                chanPara.FtArryDEQ[i].Reset();
                TimeIndex = i;
                GetCurve();
            }
            TimeIndex = -1;
            panelFilter.FocusBtn(TimeIndex);
            ChangeCur();
            ChangeDel();
            ReDraw();
            if (es != EventSource.Msg)
            {
                // The reset message carries only the channel and val, with no band index.
                TwoValueMessage<int, float> m2 = new TwoValueMessage<int, float>(chan, val);
                MessageEvent?.BeginInvoke(new P2P(MsgSource), MSG_TYPE.PEQ_REST, m2, null, null);
            }
        }
        /// <summary>
        /// Pastes only the DEQ bands of the copied output channel.
        /// </summary>
        protected override void SetPast(EventSource es, object val)
        {
            if (InvokeRequired) { Invoke(new CallBackArry(SetPast), es, val); return; }
            OutPutPara src = val as OutPutPara;
            // The exact type must match; a source with fewer DEQ bands leaves the remaining bands
            // Set(null).
            if (src == null || val.GetType() != chanPara.GetType()) return;
            for (int i = 0; i < chanPara.CountFtDEQ; i++)
            {
                chanPara.FtArryDEQ[i].Set(i < src.CountFtDEQ ? src.FtArryDEQ[i] : null);
                // Every pasted band is uploaded at its device index before the page is rebuilt.
                product.UpdataFilter(dest, 0, chan, FtIndex(i));
            }
            ParaUpdata();
            TimeIndex = -1;
        }
        protected override void SetPastPEQ(EventSource es, object val)
        {
            SetPast(es, val);
        }
        protected override void Contr_Move(object sender, MouseEventArgs e)
        {
            FilterDEQ fa = Selected();
            // A drag acts only on a selected band, and the curve is rebuilt only when
            // Contr_Move_IIR reports a change.
            if (fa != null && Contr_Move_IIR(e, fa)) GetCurve();
        }
    }
}
