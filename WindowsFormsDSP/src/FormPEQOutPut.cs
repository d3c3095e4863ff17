/*
 * Edits the parametric EQ of one output channel: its IIR filters, a pair of high/low-cut filters,
 * an optional FIR stage and the channel gain, drawing their summed response and sending every
 * change to the device. A filter slot is picked by TimeIndex, which all handlers share: 0 to
 * CountFt-1 are IIR filters, CountFt and CountFt+1 are the two cut filters, CountFt+2 is the FIR,
 * and -1 means nothing is selected. Each setter writes the model, calls GetCurve to recompute
 * coefficients, redraw and push to the product, and then raises MessageEvent unless the source is
 * EventSource.First_. Calls from other threads are marshalled onto the UI thread first.
 */
using SyveTro;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;
using DPAM_SDK;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Output-channel version of the PEQ form, bound to OutPutPara and the DestGrop.OutMid
    /// destination.
    /// </summary>
    public class FormPEQOutPut : FormPEQ
    {
        /// <summary>
        /// Parameter object of this channel, taken from modePara.OutPutPart in GetSame; since
        /// OutPutPara is a reference type, edits made through it change the mode data directly.
        /// </summary>
        protected OutPutPara chanPara;

        #region 构造  
        /// <summary>
        /// Stores the product and channel before ParaUpdata runs, because the overrides that build
        /// the UI read product, chan and chanPara.
        /// </summary>
        public FormPEQOutPut(ref ProductDspBase prod, int ch)
        {
            product = prod;
            MsgSource = MsgSource.OutPutPEQ;
            chan = ch;
            ParaUpdata();
            Show();
        }
        /// <summary>
        /// Binds the shared base fields (ei, dest, chmax, delay limit) to this output channel; the
        /// other overrides index chanPara, so it must run before them.
        /// </summary>
        protected override void GetSame()
        {
            chanPara = modePara.OutPutPart[chan];
            ei = chanPara;
            dest = DestGrop.OutMid;
            chmax = modePara.CountOutPut;
            isOutPara = true;
            delay_max = product.GetDelayMax(dest, 0, chan);
        }
        /// <summary>
        /// Adds or removes the latency toggle to match the gain type; each branch runs only when
        /// the button's presence differs from what the gain type needs, so repeated calls change
        /// nothing.
        /// </summary>
        protected override void InitBtnLatency()//不同的增益模式，部分功能有区别
        {
            // Multi-flag gain needs three toggles in the row, so Mute and Phase are narrowed to 35
            // px and relabelled M and P, with L placed between them.
            if (chanPara.GainType == GainType.GainMultFlag && btnLatency == null)
            {
                //创建
                btnLatency = new ButtonCheck();
                btnLatency.BackColor = Color.FromArgb(76, 83, 95);
                btnLatency.Checked = false;
                btnLatency.CheckedColor = Color.FromArgb(0, 127, 0);
                btnLatency.FlatAppearance.BorderColor = Color.FromArgb(94, 93, 70);
                btnLatency.FlatAppearance.BorderSize = 0;
                btnLatency.FlatAppearance.MouseDownBackColor = Color.FromArgb(94, 93, 70);
                btnLatency.FlatAppearance.MouseOverBackColor = Color.FromArgb(94, 93, 70);
                btnLatency.FlatStyle = FlatStyle.Flat;
                btnLatency.Font = new Font("宋体", 16F);
                btnLatency.ForeColor = Color.LightGray;
                btnLatency.Location = new Point(60, 71);
                btnLatency.Name = "btnLatency";
                btnLatency.Size = new Size(55, 35);
                btnLatency.TabIndex = 103;
                btnLatency.Text = "L";
                btnLatency.UnCheckColor = Color.FromArgb(76, 83, 95);
                btnLatency.UseVisualStyleBackColor = false;
                btnLatency.Click += ButtonLatency_Click;
                panelLeft.Controls.Add(btnLatency);
                //修改
                btnMute.Text = "M";
                btnPhase.Text = "P";
                btnMute.Width = 35;
                btnPhase.Width = 35;

                btnLatency.Width = 35;

                // Lays the row out left to right with 3 px gaps; e.g. if Mute sits at Left 2 it
                // ends at 37, L spans 40 to 75 and P starts at 78.
                btnLatency.Top = btnMute.Top;
                btnLatency.Left = btnMute.Right + 3;
                btnPhase.Left = btnLatency.Right + 3;
            }
            else if (chanPara.GainType != GainType.GainMultFlag && btnLatency != null)
            {
                panelLeft.Controls.Remove(btnLatency);
                btnLatency.Dispose();
                btnLatency = null;
                btnMute.Text = Resource.Mute;
                btnPhase.Text = "Φ";
                btnMute.Size = new Size(55, 35);
                btnPhase.Size = new Size(55, 35);
                btnMute.Location = new Point(2, 71);
                btnPhase.Location = new Point(60, 71);
            }
        }
        /// <summary>
        /// Sizes the filter button panel for the IIR count, the cut pair and the FIR slot when
        /// chanPara.fir exists, then relabels every button from last to first.
        /// </summary>
        protected override void InitPanelFilter()
        {
            bool isFir = chanPara.fir != null;
            panelFilter.SetFilterNum(chanPara.CountFt, true, true, isFir);
            panelFilter.SetFilterBtn(ButtonFilter_Click, ButtonFirlter_MouseMove);
            for (int i = panelFilter.CountBt - 1; i >= 0; i--)
                ChangeBtnTextOrg(i);
        }
        /// <summary>
        /// Rebuilds the summed-response display from chanPara: one curve per IIR filter, two for
        /// the cut filters, and one more when a FIR exists.
        /// </summary>
        protected override void InitSumWave()
        {
            OutPutPara outPara = chanPara;
            if (sumWave == null) sumWave = new SumWave();
            bool isFir = outPara.fir != null;
            // Curve count, e.g. CountFt 10 with a FIR gives 10 + 2 + 1 = 13 curves.
            int all = outPara.CountFt + 2 + (isFir ? 1 : 0);
            sumWave.EnSum = true; sumWave.EnPolygon = true;
            sumWave.Set(all, chmax, chan, pw, null, eo);
            sumWave.WaveCh[chan].AvGain_ = outPara.gain.gain;
            sumWave.WaveCh[chan].AvDelay = outPara.gain.delay;
            // Bypass is shown only when the gain object is a GainBypass with a positive bypass
            // value; any other gain type leaves it off.
            sumWave.Bypass = (outPara.gain as GainBypass) != null && (outPara.gain as GainBypass).bypass > 0;
            //处理滤波器
            for (int j = 0; j < outPara.CountFt; j++)
            {
                DspAlgorithm.CalcAB(outPara.FtArryIIR[j], SampleRate);
                sumWave.WaveFt[j].CalcGain(outPara.FtArryIIR[j]);
                // Clears every occupy flag; for FilterHLC1 the loop below sets them again from the
                // slots the cut filters really use.
                outPara.FtArryIIR[j].occupy = false;
            }
            //滤波器
            int num = outPara.CountFt;
            // FilterHLC1 cut filters have no coefficients of their own: CalcAB builds them in IIR
            // slots, and occupy1 to occupy4 hold the slot numbers borrowed.
            if (outPara.FtArryHL is FilterHLC1[] hLC1s)
            {
                DspAlgorithm.CalcAB(hLC1s[0], ref chanPara.FtArryIIR, SampleRate);
                DspAlgorithm.CalcAB(hLC1s[1], ref chanPara.FtArryIIR, SampleRate);
                sumWave.WaveFt[num].CalcHLCGain(hLC1s[0], chanPara.FtArryIIR, ref sumWave);
                sumWave.WaveFt[num + 1].CalcHLCGain(hLC1s[1], chanPara.FtArryIIR, ref sumWave);
                List<int> list = new List<int>() { (int)hLC1s[0].occupy1, (int)hLC1s[0].occupy2, (int)hLC1s[0].occupy3, (int)hLC1s[0].occupy4, (int)hLC1s[1].occupy1, (int)hLC1s[1].occupy2, (int)hLC1s[1].occupy3, (int)hLC1s[1].occupy4 };
                // 255 marks an unused occupy entry, and Distinct keeps a slot shared by both cut
                // filters from being counted twice.
                list.RemoveAll((int b) => b == 255);
                list = list.Distinct().ToList();
                for (int j = 0; j < outPara.CountFt; j++)
                {
                    // Each IIR slot borrowed by a cut filter is flagged occupied and its button
                    // gets the negated flag, so the panel shows which slots are taken.
                    bool v = list.Contains(j);
                    chanPara.FtArryIIR[j].occupy = v;
                    panelFilter.SetBtn(j, !v);
                }
                OccupyHLBtn();
            }
            else if (outPara.FtArryHL is FilterHLC2[] hLC2s)
            {
                DspAlgorithm.CalcAB(hLC2s[0], SampleRate);
                DspAlgorithm.CalcAB(hLC2s[1], SampleRate);
                sumWave.WaveFt[num].CalcHLCGain(hLC2s[0]);
                sumWave.WaveFt[num + 1].CalcHLCGain(hLC2s[1]);
            }
            //Fir滤波器
            if (outPara.fir != null)
            {
                num = chanPara.CountFt;
                // The FIR curve sits after the two cut-filter curves, at index CountFt + 2.
                sumWave.WaveFt[num + 2].CalcGain(outPara.fir, SampleRate);
            }
            //处理保护，显示标记
            int ecx = (int)product.limits[0].MaxPeakCurr;
            int edx = (int)product.limits[0].MaxPeakVolt;
            bool enShowMute = true;
            // Bridged or parallel schemes double the current limit, e.g. MaxPeakCurr 20 becomes 40
            // in 1xPBTL; some schemes hide the meter on channels that are not driven on their own.
            switch (product.SchmeMode)
            {
                case "1xPBTL": ecx <<= 1; break;
                case "2xPTL": ecx <<= 1; break;
                case "2xBTL": if (chan != 1) break; enShowMute = false; break;
                // In 4xSE, channels 2 and 3 hide the meter only on ProductDspd devices; other
                // product types keep it.
                case "4xSE": bool isnDs = !(product is ProductDspd);
                    if (chan == 2) enShowMute = isnDs;
                    if (chan == 3) enShowMute = isnDs;
                    break;
                case "2xSE+1xBTL": if (chan == 2) enShowMute = false; break;
                default: break;
            }
            muteAV1.SetLimit(ecx, 1, edx, 2);
            muteAV1.Visible = enShowMute;
        }
        #endregion
        #region 实时数据刷新
        /// <summary>
        /// Updates the current/voltage meter from device state; the call is posted to the UI thread
        /// without waiting.
        /// </summary>
        public override void RefreshAV()
        {
            if (InvokeRequired) { BeginInvoke(new Action(RefreshAV)); return; }
            // Only DSPD products on channels 0 and 1 give readings; raw values are scaled by 0.1,
            // e.g. iout1 125 shows as 12.5. Other cases do nothing.
            if (product.DspClass == DspClass.DSPD)
            {
                ProductDspd prd = (ProductDspd)product;
                if (isOutPara)
                {
                    if (chan == 0)
                        muteAV1.SetSignal(prd.state.iout1 * 0.1f, prd.state.vout1 * 0.1f);
                    if (chan == 1)
                        muteAV1.SetSignal(prd.state.iout2 * 0.1f, prd.state.vout2 * 0.1f);
                    return;
                }
            }
        }
        #endregion
        #region 数据和界面更新       
        /// <summary>
        /// Relabels the panel button for a slot index, using the same layout as TimeIndex: IIR,
        /// then the two cut filters, then the FIR at CountFt + 2.
        /// </summary>
        protected override void ChangeBtnTextOrg(int index)//PanelFilter按键文字更新
        {
            int numBtFt = index - chanPara.CountFt;
            if (index < chanPara.CountFt)//IIR
            {
                FilterIIR fa = chanPara.FtArryIIR[index];
                panelFilter.SetBtn(index, fa.GetBtnText(), fa.enable == 1);
            }
            else if (numBtFt < 2)//HL
            {
                FilterHLCBass hlc = chanPara.FtArryHL[numBtFt];
                panelFilter.SetBtn(index, hlc.GetBtnText(), hlc.enable == 1);
            }
            else if (numBtFt == 2)//EQ
            {
                FilterFir fir = chanPara.fir;
                panelFilter.SetBtn(index, fir.GetBtnText(), fir.enable == 1);
            }
        }
        /// <summary>
        /// Points the graph cursor at the selected IIR or cut filter; with no selection or the FIR
        /// selected the cursor is cleared.
        /// </summary>
        protected override void ChangeCur()//光标
        {
            int n = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0) { sumWave.cursor.Count = 0; return; }
            if (TimeIndex < chanPara.CountFt) { FilterIIR filte = chanPara.FtArryIIR[TimeIndex]; sumWave.GetOrg(ref filte); }
            else if (n < 2) { FilterHLCBass hlc = chanPara.FtArryHL[n]; sumWave.GetOrg(ref hlc); }
            else sumWave.cursor.Count = 0;
        }
        /// <summary>
        /// Resets the whole channel: gain, both cut filters, every IIR filter and the FIR, sends
        /// each part to the product, and redraws. Calls from other threads wait on the UI thread
        /// through Invoke.
        /// </summary>
        protected override void SetRest(EventSource es, float val)//滤波器复位
        {
            if (InvokeRequired)
            {
                DelegateFloat d = new DelegateFloat(SetRest);
                Invoke(d, new object[] { es, val });
                return;
            }

            chanPara.gain.Reset();
            // Zeroes the displayed channel gain and delay and clears bypass to match the reset
            // gain before the gain controls are refreshed.
            sumWave.WaveCh[chan].AvGain_ = sumWave.WaveCh[chan].AvDelay = 0;
            sumWave.Bypass = false;
            UpdataGain();
            UpDataDelay();
            UpdataBtnPhase();
            UpdataBtnMute();
            UpdataBtnBypass();
            product.UpdataGain(dest, 0, chan, GainOp.OpAll__);
            TimeIndex = -1;
            // Each cut filter goes back to disabled, code 0, 1000 Hz and slope 24; TimeIndex is
            // moved to its slot because the curve index and UpdataFilter index follow it.
            for (int i = 0; i < 2; i++)
            {
                FilterHLCBass hLC = chanPara.FtArryHL[i];
                hLC.enable = 0;
                hLC.code = 0;
                hLC.f0 = 1000;
                hLC.slope = 24;
                ChangeBtnTextOrg(chanPara.CountFt + i);
                TimeIndex = chanPara.CountFt + i;
                if (hLC is FilterHLC1 fmode1)
                {
                    // OccupyManage runs before CalcAB so the reset FilterHLC1 gives back or
                    // re-takes IIR slots before its coefficients are written into them.
                    DspAlgorithm.OccupyManage(ref fmode1, ref chanPara.FtArryIIR);
                    DspAlgorithm.CalcAB(fmode1, ref chanPara.FtArryIIR, SampleRate);
                    sumWave.WaveFt[TimeIndex].CalcHLCGain(fmode1, chanPara.FtArryIIR, ref sumWave);
                    sumWave.WaveFt[TimeIndex].CalcCurveMage();
                    product.UpdataFilter(dest, 0, chan, TimeIndex);
                    OccupyBtn();
                }
                else if (hLC is FilterHLC2 fmode2)
                {
                    DspAlgorithm.CalcAB(fmode2, SampleRate);
                    sumWave.WaveFt[TimeIndex].CalcHLCGain(fmode2);
                    sumWave.WaveFt[TimeIndex].CalcCurveMage();
                    product.UpdataFilter(dest, 0, chan, TimeIndex);
                }
            }
            // IIR filters are reset after the cut filters, so any IIR slot a cut filter had
            // borrowed is reset and recalculated here.
            for (int i = 0; i < chanPara.CountFt; i++)
            {
                FilterIIR fa = chanPara.FtArryIIR[i];
                fa.Reset();
                ChangeBtnTextOrg(i);
                TimeIndex = i;
                DspAlgorithm.CalcAB(fa, SampleRate);
                sumWave.WaveFt[TimeIndex].CalcGain(fa);
                sumWave.WaveFt[TimeIndex].CalcCurveMage();
                product.UpdataFilter(dest, 0, chan, TimeIndex);
            }
            if (chanPara.fir != null)
            {
                // The FIR enable is read before Reset; the FIR curve is recomputed only if it was
                // enabled, and the FIR is sent to the product either way.
                bool enable = false;
                if (chanPara.fir.enable != 0) enable = true;
                chanPara.fir.Reset();
                ChangeBtnTextOrg(chanPara.CountFt + 2);
                TimeIndex = chanPara.FtArryIIR.Length + 2;
                if (enable)
                {
                    sumWave.WaveFt[TimeIndex].CalcGain(chanPara.fir, SampleRate);
                    sumWave.WaveFt[TimeIndex].CalcCurveMage();
                }
                product.UpdataFir(dest, 0, chan, 1);
            }
            sumWave.CalcSum();
            // Clears the selection so the cursor, delay panel and focused button show no filter
            // after the reset.
            TimeIndex = -1;
            panelFilter.FocusBtn(TimeIndex);
            ChangeCur();
            ChangeDel();
            ReDraw();
            // The reset is broadcast with the channel and value only when the source is not
            // EventSource.First_.
            if (es != EventSource.First_)
            {
                TwoValueMessage<int, float> m2 = new TwoValueMessage<int, float>(chan, val);
                P2P sr = new P2P(MsgSource);
                MessageEvent?.BeginInvoke(sr, MSG_TYPE.PEQ_REST, m2, null, null);
            }
            SentWaveChan(0);
        }
        /// <summary>
        /// Restores gain and PEQ from a backup object; null or an object of another exact type is
        /// ignored.
        /// </summary>
        protected override void SetPast(EventSource es, object val)//PEQ恢复备份
        {
            string v1, v2;
            if (InvokeRequired)
            {
                CallBackArry d = new CallBackArry(SetPast);
                Invoke(d, new object[] { es, val });
                return;
            }
            if (val == null) return;
            if (val.GetType() != chanPara.GetType()) return;
            // SetGainAndPEQ returns two message strings; both are joined and shown only when the
            // result is not empty.
            chanPara.SetGainAndPEQ(val as OutPutPara, out v1, out v2);
            v2 = v1 + v2;
            if (!string.IsNullOrEmpty(v2))
                MessageBoxEx.Show(v2);
            ParaUpdata(); SentWaveChan(0);
            product.UpdataGain(dest, 0, chan, GainOp.OpAll__);
            // TimeIndex is reused as the loop counter to send every filter slot, which leaves it
            // at CountBt, so it is set to -1 at the end.
            for (TimeIndex = 0; TimeIndex < panelFilter.CountBt; TimeIndex++)
                product.UpdataFilter(dest, 0, chan, TimeIndex);
            product.UpdataFir(dest, 0, chan, 1);
            TwoValueMessage<int, float> m2 = new TwoValueMessage<int, float>(chan, chanPara.gain.mute);
            P2P p2p = new P2P(MsgSource);
            // The restored mute state is broadcast every time, whatever the event source.
            MessageEvent?.BeginInvoke(p2p, MSG_TYPE.PEQ_MUTE, m2, null, null);
            TimeIndex = -1;
        }
        /// <summary>
        /// Like SetPast but restores only the filters: gain is not sent and no mute message is
        /// raised.
        /// </summary>
        protected override void SetPastPEQ(EventSource es, object val)//PEQ恢复备份
        {
            string v1, v2;
            if (InvokeRequired)
            {
                CallBackArry d = new CallBackArry(SetPastPEQ);
                Invoke(d, new object[] { es, val });
                return;
            }
            if (val == null) return;
            if (val.GetType() != chanPara.GetType()) return;
            chanPara.SetPEQ(val as OutPutPara, out v1, out v2);
            v2 = v1 + v2;
            if (!string.IsNullOrEmpty(v2))
                MessageBoxEx.Show(v2);
            ParaUpdata(); SentWaveChan(0);
            for (TimeIndex = 0; TimeIndex < panelFilter.CountBt; TimeIndex++)
                product.UpdataFilter(dest, 0, chan, TimeIndex);
            product.UpdataFir(dest, 0, chan, 1);
            TimeIndex = -1;
        }
        /// <summary>
        /// Turns the selected filter on or off; only the lowest bit of val counts, e.g. 3 enables
        /// and 2 disables.
        /// </summary>
        protected override void SetEnab(EventSource es, float val)//滤波器使能
        {
            byte v = (byte)((int)val & 1);
            if (InvokeRequired)
            {
                DelegateFloat d = new DelegateFloat(SetEnab);
                Invoke(d, new object[] { es, val });
                return;
            }
            int numBtFt = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0) return;
            if (TimeIndex < chanPara.CountFt)
                chanPara.FtArryIIR[TimeIndex].enable = v;
            else if (numBtFt < 2)
                chanPara.FtArryHL[numBtFt].enable = v;
            else if (numBtFt == 2)
            {
                chanPara.fir.enable = v;
                // The FIR enable is sent to the product here with flag 0, while GetCurve sends the
                // selected slot through UpdataFilter.
                product.UpdataFir(dest, 0, chan, 0);
            }
            btn_enable.Checked = v > 0;
            GetCurve();
            if (es != EventSource.First_)
            {
                // Outgoing index keeps IIR positions as they are and maps the rest to negatives:
                // with CountFt 10, slot 10 becomes -1, slot 11 becomes -2 and the FIR at 12
                // becomes -3.
                int indx = TimeIndex < chanPara.CountFt ? TimeIndex : -(TimeIndex + 1) + chanPara.CountFt;
                ThreeValueMessage<int, int, float> m3 = new ThreeValueMessage<int, int, float>(chan, indx, val);
                P2P sr = new P2P(MsgSource);
                MessageEvent?.BeginInvoke(sr, MSG_TYPE.PEQ_FTEN, m3, null, null);
            }
        }
        /// <summary>
        /// Sets the filter type of the selected IIR or cut filter; the FIR has no type and is
        /// ignored.
        /// </summary>
        protected override void SetCode(EventSource es, float val)//滤波器类型
        {
            if (InvokeRequired)
            {
                DelegateFloat d = new DelegateFloat(SetCode);
                Invoke(d, new object[] { es, val });
                return;
            }

            int numBtFt = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0) return;
            if (TimeIndex < chanPara.CountFt)
                chanPara.FtArryIIR[TimeIndex].code = (ushort)val;
            else if (numBtFt > 1) return;
            else chanPara.FtArryHL[numBtFt].code = (ushort)val;
            // Limits are reloaded before the curve because the allowed frequency, Q/slope and gain
            // ranges depend on the type.
            GetLimit();
            ChangeDel();
            GetCurve();
            if (es != EventSource.First_)
            {
                int indx = TimeIndex < chanPara.CountFt ? TimeIndex : -(TimeIndex + 1) + chanPara.CountFt;
                ThreeValueMessage<int, int, float> m3 = new ThreeValueMessage<int, int, float>(chan, indx, val);
                P2P sr = new P2P(MsgSource);
                MessageEvent?.BeginInvoke(sr, MSG_TYPE.PEQ_FTCO, m3, null, null);
            }
        }
        /// <summary>
        /// Sets the centre or cut-off frequency of the selected IIR or cut filter; an unchanged
        /// value returns early, so nothing is recomputed or broadcast.
        /// </summary>
        protected override void SetFreq(EventSource es, float val)//频率
        {
            if (InvokeRequired)
            {
                DelegateFloat d = new DelegateFloat(SetFreq);
                Invoke(d, new object[] { es, val });
                return;
            }

            int numBtFt = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0) return;
            if (TimeIndex < chanPara.CountFt)
            {
                FilterIIR fa = chanPara.FtArryIIR[TimeIndex];
                if (fa.f0 == val) return;
                fa.f0 = val;
            }
            else if (numBtFt > 1) return;
            else
            {
                FilterHLCBass hlc = chanPara.FtArryHL[numBtFt];
                if (hlc.f0 == val) return;
                hlc.f0 = val;
            }
            if (es != EventSource.First_) panelFreq.Value = val;
            GetCurve();
            if (es != EventSource.First_)
            {
                int indx = TimeIndex < chanPara.CountFt ? TimeIndex : -(TimeIndex + 1) + chanPara.CountFt;
                ThreeValueMessage<int, int, float> m3 = new ThreeValueMessage<int, int, float>(chan, indx, val);
                P2P sr = new P2P(MsgSource);
                MessageEvent?.BeginInvoke(sr, MSG_TYPE.PEQ_FTF0, m3, null, null);
            }
        }
        /// <summary>
        /// Sets Q for an IIR filter or slope for a cut filter; the slope is passed through
        /// CheckHLPSlope before comparing, so the stored and broadcast value is the adjusted one.
        /// </summary>
        protected override void SetQSlp(EventSource es, float val)//Q or Slope
        {
            if (InvokeRequired)
            {
                DelegateFloat d = new DelegateFloat(SetQSlp);
                Invoke(d, new object[] { es, val });
                return;
            }

            int numBtFt = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0) return;
            if (numBtFt < 0)
            {
                FilterIIR fa = chanPara.FtArryIIR[TimeIndex];
                if (fa.SlopeOrQ == val) return;
                fa.SlopeOrQ = val;
            }
            else if (numBtFt > 1) return;
            else
            {
                FilterHLCBass hlc = chanPara.FtArryHL[numBtFt];
                val = CheckHLPSlope(val);
                if (hlc.slope == val) return;
                hlc.slope = val;
            }
            if (es != EventSource.First_) panelQSlp.Value = val;
            GetCurve();
            if (es != EventSource.First_)
            {
                int indx = TimeIndex < chanPara.CountFt ? TimeIndex : -(TimeIndex + 1) + chanPara.CountFt;
                ThreeValueMessage<int, int, float> m3 = new ThreeValueMessage<int, int, float>(chan, indx, val);
                P2P sr = new P2P(MsgSource);
                MessageEvent?.BeginInvoke(sr, MSG_TYPE.PEQ_FTQS, m3, null, null);
            }
        }
        /// <summary>
        /// Sets the gain of the selected IIR filter, clamped to ftLimit first, e.g. 20 with a max
        /// of 15 becomes 15; cut filters and the FIR have no gain and return.
        /// </summary>
        protected override void SetGain(EventSource es, float val)//增益
        {
            if (InvokeRequired)
            {
                DelegateFloat d = new DelegateFloat(SetGain);
                Invoke(d, new object[] { es, val });
                return;
            }

            if (val > ftLimit.gain.max) val = ftLimit.gain.max;
            if (val < ftLimit.gain.min) val = ftLimit.gain.min;
            int numBtFt = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0) return;
            if (numBtFt >= 0) return;
            FilterIIR fa = chanPara.FtArryIIR[TimeIndex];
            if (fa.gain == val) return;
            fa.gain = val;
            if (es != EventSource.First_) panelGain.Value = val;
            GetCurve();
            if (es != EventSource.First_)
            {
                int indx = TimeIndex < chanPara.CountFt ? TimeIndex : -(TimeIndex + 1) + chanPara.CountFt;
                ThreeValueMessage<int, int, float> m3 = new ThreeValueMessage<int, int, float>(chan, indx, val);
                P2P sr = new P2P(MsgSource);
                MessageEvent?.BeginInvoke(sr, MSG_TYPE.PEQ_FTGA, m3, null, null);
            }
        }
        /// <summary>
        /// Loads FIR coefficients; a length that differs from HnDsp is ignored, otherwise they are
        /// copied into the existing array.
        /// </summary>
        protected override void SetFirHn(EventSource es, double[] val)//Fir参数
        {
            if (InvokeRequired)
            {
                CallBackDoubleArry d = new CallBackDoubleArry(SetFirHn);
                Invoke(d, new object[] { es, val });
                return;
            }
            FilterFir fir = chanPara.fir;
            if (val.Length != fir.HnDsp.Length) return;
            Array.Copy(val, fir.HnDsp, val.Length);
            // Recomputes the curve at the current TimeIndex slot, then the sum, and sends the FIR
            // to the product before redrawing.
            sumWave.WaveFt[TimeIndex].CalcGain(chanPara.fir, SampleRate);
            sumWave.WaveFt[TimeIndex].CalcCurveMage();
            sumWave.CalcSum();
            product.UpdataFir(dest, 0, chan, 1);
            ReDraw();
            if (es != EventSource.First_)
            {
                int indx = TimeIndex < chanPara.CountFt ? TimeIndex : -(TimeIndex + 1) + chanPara.CountFt;
                ThreeValueMessage<int, int, double[]> m3 = new ThreeValueMessage<int, int, double[]>(chan, indx, val);
                P2P sr = new P2P(MsgSource.OutPutPEQ);
                MessageEvent?.BeginInvoke(sr, MSG_TYPE.PEQ_FTRC, m3, null, null);
            }
        }
        /// <summary>
        /// Shows the delay panel for the selected kind of filter, or hides it when nothing is
        /// selected; the panel is refreshed in every case.
        /// </summary>
        protected override void ChangeDel()//Pane延时控件值
        {
            OutPutPara outPara = chanPara;
            int num = TimeIndex - outPara.CountFt;
            if (TimeIndex < 0) ChangeDelAllHide();
            else if (num < 0) ChangeDelIIR();
            else if (num < 2) ChangeDelHLC(outPara.FtArryHL[num]);
            else if (num == 2) ChangeDelFir(outPara.fir);
            ChangeDelRefresh();
        }
        /// <summary>
        /// Returns the selected IIR or cut filter's name; with no selection or the FIR selected it
        /// returns an empty string.
        /// </summary>
        protected override string GetFilterName()
        {
            string s = "";
            OutPutPara outPara = chanPara;
            int num = TimeIndex - outPara.CountFt;
            if (TimeIndex < 0) { return s; }
            if (num < 0)
            { return outPara.FtArryIIR[TimeIndex].GetName(); }
            if (num < 2)
            { return outPara.FtArryHL[TimeIndex - chanPara.CountFt].GetName(); }
            return s;
        }
        /// <summary>
        /// Loads the allowed ranges of the selected filter into ftLimit and the three input panels;
        /// the FIR and no selection leave them untouched.
        /// </summary>
        protected override void GetLimit()//获取界面允许控制范围
        {
            int n = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0) return;
            if (n < 0)
                chanPara.FtArryIIR[TimeIndex].GetParaLimit(ftLimit);
            else if (n < 2)
            {
                FilterHLCBass hLC = chanPara.FtArryHL[n];
                hLC.GetParaLimit(ftLimit);
                // For cut filters the slope maximum is 48 passed through CheckHLPSlope, and the
                // stored slope is brought into the allowed set at the same time.
                ftLimit.sa.max = CheckHLPSlope(48);
                hLC.slope = CheckHLPSlope(hLC.slope);
            }
            else return;
            panelFreq.SetMaxMin(ftLimit.fa.max, ftLimit.fa.min, 0);
            panelQSlp.SetMaxMin(ftLimit.sa.max, ftLimit.sa.min, ftLimit.sa.step);
            panelGain.SetMaxMin(ftLimit.gain.max, ftLimit.gain.min, ftLimit.gain.step);
        }
        /// <summary>
        /// Central recompute after any edit: rebuilds the selected filter's coefficients and curve,
        /// then the sum, cursor and graph, and sends the slot to the product.
        /// </summary>
        protected override void GetCurve()//获取对应的某个滤波器的Org数据
        {
            ChangeBtnTextOrg(TimeIndex);
            int n = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0) return;
            if (n < 0)
            {
                FilterIIR fa = chanPara.FtArryIIR[TimeIndex];
                DspAlgorithm.CalcAB(fa, SampleRate);
                sumWave.WaveFt[TimeIndex].CalcGain(fa);
                sumWave.WaveFt[TimeIndex].CalcCurveMage();
                // An IIR change can affect slots the cut filters use, so the occupied-slot buttons
                // are refreshed.
                OccupyHLBtn();
            }
            else if (n < 2)
            {
                if (chanPara.FtArryHL[n] is FilterHLC1 fmode1)
                {
                    // A FilterHLC1 edit may change how many IIR slots it needs, so slots are
                    // reassigned before coefficients are written into them and the buttons are
                    // updated after.
                    DspAlgorithm.OccupyManage(ref fmode1, ref chanPara.FtArryIIR);
                    DspAlgorithm.CalcAB(fmode1, ref chanPara.FtArryIIR, SampleRate);
                    sumWave.WaveFt[TimeIndex].CalcHLCGain(fmode1, chanPara.FtArryIIR, ref sumWave);
                    sumWave.WaveFt[TimeIndex].CalcCurveMage();
                    OccupyBtn(); OccupyHLBtn();
                }
                else if (chanPara.FtArryHL[n] is FilterHLC2 fmode2)
                {
                    DspAlgorithm.CalcAB(fmode2, SampleRate);
                    sumWave.WaveFt[TimeIndex].CalcHLCGain(fmode2);
                    sumWave.WaveFt[TimeIndex].CalcCurveMage();
                }
            }
            else if (n == 2)
            {
                sumWave.WaveFt[TimeIndex].CalcGain(chanPara.fir, SampleRate);
                sumWave.WaveFt[TimeIndex].CalcCurveMage();
            }
            sumWave.CalcSum();
            ChangeCur();
            ReDraw();
            SentWaveChan(3);
            product.UpdataFilter(dest, 0, chan, TimeIndex);
        }
        #endregion
        /// <summary>
        /// Mouse drag on the graph edits the selected IIR or cut filter; the FIR and no selection
        /// are ignored, and the curve is recomputed only when the helper reports a change.
        /// </summary>
        protected override void Contr_Move(object sender, MouseEventArgs e)//滤波器控制
        {
            int n = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0) return;
            bool isOk;
            if (n < 0)
                isOk = Contr_Move_IIR(e, chanPara.FtArryIIR[TimeIndex]);
            else if (n < 2)
                isOk = Contr_Move_HLC(e, chanPara.FtArryHL[n]);
            else
                return;
            if (isOk) GetCurve();
        }
    }
}
