using System;
using System.Collections.Generic;
using System.Linq;

namespace WindowsFormsDSP
{
    public class FormGroupOutPut : FormGroupPEQBass
    {
        /// <summary>
        /// Output-channel parameters that every handler here reads and writes. Button indices map
        /// onto them this way: 0..CountFt-1 are the IIR filters, CountFt and CountFt+1 are the two
        /// FtArryHL cut filters, and CountFt+2 is the FIR when fir is not null. Example: CountFt 10
        /// gives IIR 0–9, HLC 10–11 and FIR 12.
        /// </summary>
        protected OutPutPara chanPara;

        /// <summary>
        /// Binds the form to the group's OutPutPara entry, fills the controls through ParaUpdata
        /// and then shows the form. The group is taken by ref but is only stored.
        /// </summary>
        public FormGroupOutPut(ref GroupBase group)
        {
            this.group = group;
            this.dest = DestGrop.OutMid;  //只是用来传递命令
            this.MsgSource = WindowsFormsDSP.UserMessage.MsgSource.OutPutPEQ;
            this.Text = group.Ident;

            // Takes the first OutPutPara in chanParas. If the group has none, chanPara is null and
            // the later member accesses fail.
            chanPara = this.group.chanParas.Find(a => a is OutPutPara) as OutPutPara;
            this.chanPara = chanPara;

            // This runs after chanPara is set, because the overridden InitPanelFilter and
            // InitSumWave that it relies on read chanPara.
            ParaUpdata();
            this.Show();
        }

        protected override void InitPanelFilter()
        {
            // The store button is shown for output channels.
            btnStore.Visible = true;
            bool hasFir = chanPara.fir != null;
            // The FIR button is added only when the channel carries a FIR, so the button count
            // matches the index layout described on chanPara.
            panelFilter.SetFilterNum(chanPara.CountFt, true, true, hasFir);
            panelFilter.SetFilterBtn(ButtonFilter_Click, ButtonFirlter_MouseMove);
            // Labels each button from its filter's current state, going from the last index down
            // to 0.
            for (int i = panelFilter.CountBt - 1; i >= 0; i--)
            {
                ChangeBtnTextOrg(i);
            }
        }

        protected override void InitSumWave()
        {
            //传入滤波器数量 通道数 通道 位置，曲线图背景和运算Eo对象
            if (sumWave == null)
                sumWave = new SumWave();

            // There is one wave per IIR, plus two for the cut filters, plus one when a FIR exists.
            // Example: CountFt 10 with a FIR gives 13 waves.
            int count = chanPara.CountFt + 2;
            if (chanPara.fir != null)
                count = count + 1;

            sumWave.EnSum = true;
            sumWave.EnPolygon = true;
            // Sets up a single channel drawn at index chan, with no extra background, and uses eo
            // for the calculations.
            sumWave.Set(count, 1, chan, pw, null, eo);
            sumWave.WaveCh[chan].AvGain_ = chanPara.gain.gain;
            sumWave.WaveCh[chan].AvDelay = chanPara.gain.delay;
            // Bypass is on only when the gain object is a GainBypass whose bypass value is above
            // zero.
            sumWave.Bypass =
                (chanPara.gain is GainBypass) && ((chanPara.gain as GainBypass).bypass > 0);

            // Computes each IIR's coefficients at the current sample rate and then its response
            // curve. Each IIR is first marked as not occupied; the FilterHLC1 branch below may
            // claim some of them again.
            for (int i = 0; i < chanPara.CountFt; i++)
            {
                //存入虚拟频率
                DspAlgorithm.CalcAB(chanPara.FtArryIIR[i], this.SampleRate);
                sumWave.WaveFt[i].CalcGain(chanPara.FtArryIIR[i]);
                chanPara.FtArryIIR[i].occupy = false;
            }
            int count_org = chanPara.CountFt;
            // The cut filters come in two kinds. A FilterHLC1 is built from IIR slots that it
            // borrows, while a FilterHLC2 computes its own coefficients without using any IIR
            // slots.
            FilterHLC1[] ft_hl = chanPara.FtArryHL as FilterHLC1[];
            if (ft_hl != null)
            {
                // FilterHLC1 coefficients are written into the shared FtArryIIR entries that the
                // filter occupies. This is why the IIR array is passed by ref.
                DspAlgorithm.CalcAB(ft_hl[0], ref chanPara.FtArryIIR, this.SampleRate);
                DspAlgorithm.CalcAB(ft_hl[1], ref chanPara.FtArryIIR, this.SampleRate);
                sumWave.WaveFt[count_org].CalcHLCGain(ft_hl[0], chanPara.FtArryIIR, ref sumWave);
                sumWave.WaveFt[count_org + 1].CalcHLCGain(ft_hl[1], chanPara.FtArryIIR, ref sumWave);

                // Collects the up to eight IIR slot indices that the two cut filters occupy.
                List<int> list = new List<int> { ft_hl[0].occupy1, ft_hl[0].occupy2, ft_hl[0].occupy3, ft_hl[0].occupy4, ft_hl[1].occupy1, ft_hl[1].occupy2, ft_hl[1].occupy3, ft_hl[1].occupy4 };
                // Entries equal to 255 do not point at an IIR slot and are dropped. Duplicates are
                // then removed. Example: {3,4,255,255,4,5,255,255} becomes {3,4,5}.
                list.RemoveAll(b => b == 255);
                list = list.Distinct().ToList();

                //占用IIR
                for (int i = 0; i < chanPara.CountFt; i++)
                {
                    // An IIR slot used by a cut filter is marked occupied and its button is
                    // disabled. All other IIR buttons are re-enabled.
                    bool ret = list.Contains(i);
                    chanPara.FtArryIIR[i].occupy = ret;
                    panelFilter.SetBtn(i, !ret);
                }
                OccupyHLBtn();
            }
            else
            {
                FilterHLC2[] ft_hls = chanPara.FtArryHL as FilterHLC2[];
                if (ft_hls != null)
                {
                    DspAlgorithm.CalcAB(ft_hls[0], this.SampleRate);
                    DspAlgorithm.CalcAB(ft_hls[1], this.SampleRate);
                    sumWave.WaveFt[count_org].CalcHLCGain(ft_hls[0]);
                    sumWave.WaveFt[count_org + 1].CalcHLCGain(ft_hls[1]);
                }
            }

            if (chanPara.fir != null)
            {
                //滤波器结尾Fir
                count_org = chanPara.CountFt;
                // The FIR wave sits at index CountFt+2, after the two cut-filter waves.
                sumWave.WaveFt[count_org + 2].CalcGain(chanPara.fir, this.SampleRate);
            }
        }

        protected override void SetPast(EventSource es, object val)
        {
            // Called from a non-UI thread, the method re-enters itself on the UI thread and
            // returns. The same pattern opens every handler below.
            if (this.InvokeRequired)
            {
                CallBackArry tbb = new CallBackArry(SetPast);
                this.Invoke(tbb, new object[] { es, val });
                return;
            }
            if (val == null)
            {
                return;
            }
            // Only a paste of exactly the same parameter type is accepted. Anything else is
            // ignored silently.
            if (val.GetType() != chanPara.GetType())
            {
                return;
            }
            string outt;
            string outt_limit;

            // Copies both the gain and the filters from the pasted parameters. The two returned
            // messages are joined and shown together when either one is non-empty.
            chanPara.SetGainAndPEQ(val as ChanPara, out outt, out outt_limit);
            outt_limit = outt + outt_limit;
            if (!string.IsNullOrEmpty(outt_limit))
                MessageBoxEx.Show(outt_limit);

            ParaUpdata();
            // After the copy, the gain, each filter button index and then the FIR are pushed out
            // through the group.
            group.UpdataGain(dest, 0, chan, GainOp.OpAll__);
            TimeIndex = 0;
            // The loop borrows TimeIndex as its counter, so the selection is overwritten.
            // TimeIndex = -1 afterwards leaves no filter selected.
            while (TimeIndex < panelFilter.CountBt)
            {
                group.UpdataFilter(dest, 0, chan, TimeIndex);
                ++TimeIndex;
            }
            group.UpdataFir(dest, 0, chan, 1);
            TimeIndex = -1;
        }

        protected override void SetPastPEQ(EventSource es, object val)
        {
            if (this.InvokeRequired)
            {
                CallBackArry tbb = new CallBackArry(SetPastPEQ);
                this.Invoke(tbb, new object[] { es, val });
                return;
            }
            if (val == null)
            {
                return;
            }
            if (val.GetType() != chanPara.GetType())
            {
                return;
            }

            string outt;
            string outt_limit;
            // Same flow as SetPast, but only the filter settings are copied. The gain, all filters
            // and the FIR are still pushed out afterwards.
            chanPara.SetPEQ(val as ChanPara, out outt, out outt_limit);
            outt_limit = outt + outt_limit;
            if (!string.IsNullOrEmpty(outt_limit)) 
                MessageBoxEx.Show(outt_limit);

            ParaUpdata();
            group.UpdataGain(dest, 0, chan, GainOp.OpAll__);
            TimeIndex = 0;
            while (TimeIndex < panelFilter.CountBt)
            {
                group.UpdataFilter(dest, 0, chan, TimeIndex);
                ++TimeIndex;
            }
            group.UpdataFir(dest, 0, chan, 1);
            TimeIndex = -1;
        }

        protected override void SetRest(EventSource es, float val)
        {
            if (this.InvokeRequired)
            {
                DelegateFloat tf = new DelegateFloat(SetRest);
                this.Invoke(tf, new object[] { es, val });
                return;
            }
            //增益
            chanPara.gain.Reset();
            sumWave.WaveCh[chan].AvGain_ = 0;
            sumWave.WaveCh[chan].AvDelay = 0;
            sumWave.Bypass = false;
            UpdataGain();
            UpDataDelay();
            UpdataBtnMute();
            UpdataBtnPhase();
            UpdataBtnBypass();
            group.UpdataGain(dest, 0, chan, GainOp.OpAll__);

            //HLC
            TimeIndex = -1;
            // Each cut filter returns to disabled, code 0, 1000 at f0 and slope 24. It is then
            // recalculated and pushed out. TimeIndex tracks the index being updated.
            for (int i = 0; i < 2; i++)
            {
                FilterHLCBass fhlc = chanPara.FtArryHL[i];
                fhlc.enable = 0;
                fhlc.code = 0;
                fhlc.f0 = 1000;
                fhlc.slope = 24;

                ChangeBtnTextOrg(chanPara.CountFt + i);
                TimeIndex = chanPara.CountFt + i;
                if (fhlc is FilterHLC1)
                {
                    FilterHLC1 hl = fhlc as FilterHLC1;
                    // OccupyManage updates which IIR slots this FilterHLC1 claims under its new
                    // settings, before coefficients are written into those slots.
                    DspAlgorithm.OccupyManage(ref hl, ref chanPara.FtArryIIR);
                    DspAlgorithm.CalcAB(hl, ref chanPara.FtArryIIR, this.SampleRate);
                    sumWave.WaveFt[TimeIndex].CalcHLCGain(hl, chanPara.FtArryIIR, ref sumWave);
                    sumWave.WaveFt[TimeIndex].CalcCurveMage();
                    group.UpdataFilter(dest, 0, chan, TimeIndex);
                    // Refreshes the IIR buttons so they reflect the new occupancy.
                    OccupyBtn();
                }
                else if (fhlc is FilterHLC2)
                {
                    FilterHLC2 hl = fhlc as FilterHLC2;
                    DspAlgorithm.CalcAB(hl, this.SampleRate);
                    sumWave.WaveFt[TimeIndex].CalcHLCGain(hl);
                    sumWave.WaveFt[TimeIndex].CalcCurveMage();
                    group.UpdataFilter(dest, 0, chan, TimeIndex);
                }
            }

            //Fir
            if (chanPara.fir != null)
            {
                // The FIR's enable state is recorded before Reset. Its curve is recomputed only if
                // it was enabled before the reset, while the FIR itself is still pushed out in
                // both cases.
                bool flag = false;
                if (chanPara.fir.enable != 0)
                    flag = true;

                chanPara.fir.Reset();
                ChangeBtnTextOrg(chanPara.CountFt + 2);
                // The FIR wave index is taken as the IIR array length plus the two cut-filter
                // slots.
                TimeIndex = chanPara.FtArryIIR.Length + 2;
                if (flag)
                {
                    sumWave.WaveFt[TimeIndex].CalcGain(chanPara.fir, this.SampleRate);
                    sumWave.WaveFt[TimeIndex].CalcCurveMage();
                }
                group.UpdataFir(dest, 0, chan, 1);
            }

            //IIR
            for (int i = 0; i < chanPara.FtArryIIR.Length; i++)
            {
                // Resets every IIR entry, recomputes its coefficients and curve, and sends it
                // through the group.
                FilterIIR fii = chanPara.FtArryIIR[i];
                fii.Reset();

                ChangeBtnTextOrg(i);
                TimeIndex = i;
                DspAlgorithm.CalcAB(fii, this.SampleRate);
                sumWave.WaveFt[TimeIndex].CalcGain(fii);
                sumWave.WaveFt[TimeIndex].CalcCurveMage();

                group.UpdataFilter(dest, 0, chan, TimeIndex);
            }
            // Rebuilds the summed curve. The selection is then cleared, which also hides the
            // detail panel and the cursor, and the graph is redrawn.
            sumWave.CalcSum();
            TimeIndex = -1;
            panelFilter.FocusBtn(TimeIndex);
            ChangeCur();
            ChangeDel();
            ReDraw();
        }

        protected override void SetEnab(EventSource es, float val)
        {
            if (this.InvokeRequired)
            {
                DelegateFloat tf = new DelegateFloat(SetEnab);
                this.Invoke(tf, new object[] { es, val });
                return;
            }
            // Only the lowest bit of val is used. Example: 3 gives 1, and 2 gives 0.
            byte by = (byte)((int)val & 0x1);
            //IIR-0 HLC-1 Fir-2
            int org = TimeIndex - chanPara.CountFt;

            // With nothing selected (TimeIndex below 0) nothing changes. Otherwise org selects the
            // IIR, cut filter or FIR region.
            if (TimeIndex < 0)
            {
                return;
            }
            else if (org < 0)
            {
                chanPara.FtArryIIR[TimeIndex].enable = by;
            }
            else if (org < 2)
            {
                chanPara.FtArryHL[org].enable = by;
            }
            else if (org == 2)
            {
                chanPara.fir.enable = by;
                // Only the FIR is pushed out here. The IIR and cut-filter changes are sent by
                // GetCurve below.
                group.UpdataFir(dest, 0, chan, 0);
            }
            btn_enable.Checked = by > 0;
            GetCurve();
        }

        protected override void SetCode(EventSource es, float val)
        {
            if (this.InvokeRequired)
            {
                DelegateFloat tf = new DelegateFloat(SetCode);
                this.Invoke(tf, new object[] { es, val });
                return;
            }
            // The filter type code applies to IIR and cut filters only. A FIR or no selection
            // leaves the method early.
            int org = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0)
            {
                return;
            }
            else if (org < 0)
            {
                chanPara.FtArryIIR[TimeIndex].code = (ushort)val;
            }
            else if (org < 2)
            {
                chanPara.FtArryHL[org].code = (ushort)val;
            }
            else
            {
                return;
            }
            // A new type can change the allowed ranges, so the limits are reloaded first. The
            // detail panel is rebuilt before the curve is recomputed.
            GetLimit();
            ChangeDel();
            GetCurve();
        }

        protected override void SetFreq(EventSource es, float val)
        {
            if (this.InvokeRequired)
            {
                DelegateFloat tf = new DelegateFloat(SetFreq);
                this.Invoke(tf, new object[] { es, val });
                return;
            }
            // Writes the new frequency into the selected IIR or cut filter.
            int org = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0)
            {
                return;
            }
            else if (org < 0)
            {
                FilterIIR fil = chanPara.FtArryIIR[TimeIndex];
                // Returning when the value is unchanged skips a needless recompute and send.
                if (fil.f0 == val)
                {
                    return;
                }
                fil.f0 = val;
            }
            else if (org < 2)
            {
                FilterHLCBass fil = chanPara.FtArryHL[org];
                if (fil.f0 == val)
                {
                    return;
                }
                fil.f0 = val;
            }
            else
            {
                return;
            }
            // Unless the event source is EventSource.First_, the frequency control is updated to
            // match.
            if (es != EventSource.First_)
                panelFreq.Value = val;

            GetCurve();
        }

        protected override void SetQSlp(EventSource es, float val)
        {
            if (this.InvokeRequired)
            {
                DelegateFloat tf = new DelegateFloat(SetQSlp);
                this.Invoke(tf, new object[] { es, val });
                return;
            }
            // An IIR stores the value as SlopeOrQ. A cut filter stores it as slope, after passing
            // it through CheckHLPSlope.
            int org = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0)
            {
                return;
            }
            else if (org < 0)
            {
                FilterIIR fil = chanPara.FtArryIIR[TimeIndex];
                if (fil.SlopeOrQ == val)
                {
                    return;
                }
                fil.SlopeOrQ = val;
            }
            else if (org < 2)
            {
                FilterHLCBass fil = chanPara.FtArryHL[org];
                // The slope is adjusted by CheckHLPSlope before comparing, so input that maps to
                // the current slope causes no recompute.
                val = CheckHLPSlope(val);

                //同步 如果滤波器为截止类型，要根据滤波器阶数变化
                if (fil.slope == val)
                {
                    return;
                }
                fil.slope = val;
            }
            else
            {
                return;
            }
            if (es != EventSource.First_)
                panelQSlp.Value = val;

            GetCurve();
        }

        protected override void SetGain(EventSource es, float val)
        {
            if (this.InvokeRequired)
            {
                DelegateFloat tf = new DelegateFloat(SetGain);
                this.Invoke(tf, new object[] { es, val });
                return;
            }
            // Clamps to the gain range that GetLimit last loaded for the selected filter. Example:
            // with a max of 15, an input of 20 becomes 15.
            if (val > ftLimit.gain.max)
                val = ftLimit.gain.max;
            if (val < ftLimit.gain.min)
                val = ftLimit.gain.min;

            // Only IIR filters take a gain. Cut filters, the FIR and no selection all return here.
            int org = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0)
            {
                return;
            }
            else if (org < 0)
            {
                FilterIIR fil = chanPara.FtArryIIR[TimeIndex];
                if (fil.gain == val)
                {
                    return;
                }
                fil.gain = val;
            }
            else
            {
                return;
            }
            if (es != EventSource.First_)
                panelGain.Value = val;

            GetCurve();
        }

        protected override void SetFirHn(EventSource es, double[] val)
        {
            if (this.InvokeRequired)
            {
                CallBackDoubleArry tdf = new CallBackDoubleArry(SetFirHn);
                this.Invoke(tdf, new object[] { es, val });
                return;
            }

            // New coefficients are accepted only when their count matches HnDsp exactly. Otherwise
            // they are ignored.
            FilterFir fil = chanPara.fir;
            if (val.Length != fil.HnDsp.Length)
                return;

            Array.Copy(val, fil.HnDsp, val.Length);

            // The curve at the selected button index is recomputed from the FIR. The sum is
            // rebuilt and the FIR is pushed out.
            sumWave.WaveFt[TimeIndex].CalcGain(chanPara.fir, this.SampleRate);
            sumWave.WaveFt[TimeIndex].CalcCurveMage();
            sumWave.CalcSum();
            ReDraw();
            group.UpdataFir(dest, 0, chan, 1);
        }

        protected override void ChangeDel()
        {
            //IIR-0 HLC-1 Fir-2
            int org = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0)
            {
                ChangeDelAllHide();
            }
            else if (org < 0)
            {
                ChangeDelIIR();
            }
            else if (org < 2)
            {
                ChangeDelHLC(chanPara.FtArryHL[org]);
            }
            else if (org == 2)
            {
                ChangeDelFir(chanPara.fir);
            }
            else
            {
                ChangeDelAllHide();
            }
            ChangeDelRefresh();
        }

        protected override string GetFilterName()
        {
            // Returns an empty name when nothing is selected and for the FIR region.
            string str = "";
            int org = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0)  //非Filter按钮
            {
                return str;
            }
            if (org < 0)
            {
                str = chanPara.FtArryIIR[TimeIndex].GetName();   //IIR区
            }
            else if (org < 2)
            {
                str = chanPara.FtArryHL[org].GetName();   //HLC区
            }
            return str;
        }

        protected override void ChangeBtnTextOrg(int index)
        {
            // Sets one button's text and enabled-look from its filter. A negative index, or one
            // past the FIR, changes nothing.
            int org = index - chanPara.CountFt;
            if (index >= 0)
            {

                if (org < 0)  //IIR区
                {
                    FilterIIR fil = chanPara.FtArryIIR[index];
                    panelFilter.SetBtn(index, fil.GetBtnText(), fil.enable == 1);
                    return;
                }
                if (org < 2)  //HLC
                {
                    FilterHLCBass fil = chanPara.FtArryHL[org];
                    panelFilter.SetBtn(index, fil.GetBtnText(), fil.enable == 1);
                    return;
                }
                if (org == 2)  //Fir
                {
                    FilterFir fil = chanPara.fir;
                    panelFilter.SetBtn(index, fil.GetBtnText(), fil.enable == 1);
                    return;
                }
            }
        }

        protected override void ChangeCur()
        {
            int org = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0)
            {
                // A cursor count of zero means no cursor is drawn.
                sumWave.cursor.Count = 0;
                return;
            }
            if (org < 0)   //IIR区
            {
                FilterIIR fil = chanPara.FtArryIIR[TimeIndex];
                sumWave.GetOrg(ref fil);
                return;
            }
            if (org < 2)  //HLC区
            {
                // The index TimeIndex - CountFt is the same as org, the slot of the cut filter.
                FilterHLCBass fil = chanPara.FtArryHL[TimeIndex - chanPara.CountFt];
                sumWave.GetOrg(ref fil);
                return;
            }
            //Fir没光标
            sumWave.cursor.Count = 0;
        }

        protected override void GetLimit()
        {
            //IIR-0 HLC-1 Fir-2
            int org = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0)
            {
                return;
            }
            if (org < 0)   // IIR
            {
                chanPara.FtArryIIR[TimeIndex].GetParaLimit(ftLimit);
            }
            else if (org < 2)   //HLC
            {
                // For a cut filter, the slope maximum is 48 passed through CheckHLPSlope. The
                // stored slope is also passed through CheckHLPSlope, so it stays inside the new
                // range.
                FilterHLCBass fil = chanPara.FtArryHL[org];
                fil.GetParaLimit(ftLimit);
                ftLimit.sa.max = CheckHLPSlope(48);
                fil.slope = CheckHLPSlope(fil.slope);
            }
            else if (org == 2) //Fir
            {
                FilterFir fil = chanPara.fir;
                if (fil == null)
                    return;
                fil.GetParaLimit(ftLimit);
            }
            else
            {
                return;
            }
            // The frequency control gets no step value. The slope/Q and gain controls use the step
            // from the limits.
            panelFreq.SetMaxMin(ftLimit.fa.max, ftLimit.fa.min, 0);
            panelQSlp.SetMaxMin(ftLimit.sa.max, ftLimit.sa.min, ftLimit.sa.step);
            panelGain.SetMaxMin(ftLimit.gain.max, ftLimit.gain.min, ftLimit.gain.step);
        }

        protected override void GetCurve()
        {
            // Every edit goes through here to refresh the selected filter's button, coefficients
            // and curve, then the sum, cursor and graph, and finally to send the filter out.
            ChangeBtnTextOrg(TimeIndex);
            //IIR-0 HLC-1 Fir-2
            int org = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0)
            {
                return;
            }
            else if (org < 0)  //IIR区
            {
                FilterIIR fil = chanPara.FtArryIIR[TimeIndex];
                DspAlgorithm.CalcAB(fil, this.SampleRate);
                sumWave.WaveFt[TimeIndex].CalcGain(fil);
                // Changing an IIR calls OccupyHLBtn to refresh the cut-filter buttons, since the
                // two kinds share IIR slots.
                OccupyHLBtn();
            }
            else if (org < 2)  //HLC区
            {
                FilterHLCBass fil = chanPara.FtArryHL[org];
                if (fil is FilterHLC1)
                {
                    FilterHLC1 hl = fil as FilterHLC1;
                    // OccupyManage runs before CalcAB because a FilterHLC1 writes its coefficients
                    // into the IIR slots it has just claimed.
                    DspAlgorithm.OccupyManage(ref hl, ref chanPara.FtArryIIR);
                    DspAlgorithm.CalcAB(hl, ref chanPara.FtArryIIR, this.SampleRate);
                    sumWave.WaveFt[TimeIndex].CalcHLCGain(hl, chanPara.FtArryIIR, ref sumWave);
                    OccupyBtn();
                    OccupyHLBtn();
                }
                else if (fil is FilterHLC2)
                {
                    FilterHLC2 hl = fil as FilterHLC2;
                    DspAlgorithm.CalcAB(hl, this.SampleRate);
                    sumWave.WaveFt[TimeIndex].CalcHLCGain(hl);
                }
            }
            else if (org == 2) //Fir区
            {
                sumWave.WaveFt[TimeIndex].CalcGain(chanPara.fir, this.SampleRate);
            }
            else
            {
                return;
            }


            sumWave.WaveFt[TimeIndex].CalcCurveMage();
            sumWave.CalcSum();
            ChangeCur();
            ReDraw();
            // The selected index goes out through UpdataFilter in every region, the FIR included.
            group.UpdataFilter(dest, 0, chan, TimeIndex);
        }

        protected override void Contr_Move(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            //IIR-0 HLC-1 Fir-2
            int org = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0)
            {
                return;
            }
            bool flag;
            if (org < 0)  //IIR区
            {
                flag = Contr_Move_IIR(e, chanPara.FtArryIIR[TimeIndex]);
            }
            else if (org < 2)  //HLC区
            {
                FilterHLCBass fil = chanPara.FtArryHL[org];
                flag = Contr_Move_HLC(e, fil);
            }
            else return;

            // The helpers report whether the drag changed the filter. Only then is the curve
            // recomputed and sent.
            if (flag)
                GetCurve();
        }
    }
}
