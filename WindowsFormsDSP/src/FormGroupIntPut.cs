/*
 * A window for editing the gain and parametric IIR filters of one input channel parameter set,
 * taken from a group and shown as soon as it is built. TimeIndex holds the selected filter: -1
 * means none is selected, values below chanPara.CountFt select an IIR filter, and higher values
 * are ignored by every handler here. Each setter first moves itself onto the UI thread, then
 * changes the selected FilterIIR and ends in GetCurve. GetCurve recomputes the coefficients and
 * curves, redraws, and sends that filter through group.UpdataFilter. The paste and reset handlers
 * send the gain and every filter in one pass, then leave nothing selected.
 */
using SyveTro;
using DPAM_SDK;
using System.Windows.Forms;

namespace WindowsFormsDSP
{
    /// <summary>
    /// 输入端参数
    /// 用在端口或者通道PEQ配置
    /// </summary>
    public class FormGroupIntPut : FormGroupPEQBass
    {
        /// <summary>
        /// Hides the base field with the input-specific type, so every member here reads the
        /// InAPara found in the group rather than the base one.
        /// </summary>
        protected new InAPara chanPara;

        /// <summary>
        /// Takes the first InAPara in group.chanParas; if the group holds none the cast yields
        /// null. ParaUpdata runs before Show, so the window first appears with the loaded values.
        /// </summary>
        public FormGroupIntPut(ref GroupBase group)
        {
            this.group = group;
            dest = DestGrop.IntMid;
            MsgSource = UserMessage.MsgSource.IntMidPEQ;
            this.Text = group.Ident;
            chanPara = (InAPara)group.chanParas.Find(a => a is InAPara);
            this.chanPara = chanPara;
            ParaUpdata();
            Show();
        }

        protected override void InitPanelFilter()
        {
            btnStore.Visible = true;
            panelFilter.SetFilterNum(chanPara.CountFt);
            panelFilter.SetFilterBtn(ButtonFilter_Click, ButtonFirlter_MouseMove);
            // Walks the buttons from last to first, giving each one the text and enabled state of
            // its IIR filter.
            for (int i = panelFilter.CountBt - 1; i >= 0; i--)
            {
                ChangeBtnTextOrg(i);
            }
        }

        protected override void InitSumWave()
        {
            if (sumWave == null)
            {
                sumWave = new SumWave();
            }
            int n = chanPara.CountFt;
            sumWave.EnSum = true;
            sumWave.EnPolygon = true;
            // Sizes the summed display for CountFt filter curves on this channel before the
            // per-filter waves are indexed below.
            sumWave.Set(n, 1, chan, pw, null, eo);
            sumWave.WaveCh[chan].AvGain_ = chanPara.gain.gain;
            sumWave.WaveCh[chan].AvDelay = chanPara.gain.delay;
            // Bypass is true only when the gain object is a GainBypass with bypass above zero; any
            // other gain type shows as not bypassed.
            sumWave.Bypass = sumWave.Bypass =
                chanPara.gain is GainBypass a && a.bypass > 0;

            for (int i = 0; i < chanPara.CountFt; i++)
            {
                // Coefficients must exist at the current SampleRate before CalcGain can build that
                // filter's response.
                DspAlgorithm.CalcAB(chanPara.FtArryIIR[i], SampleRate);
                sumWave.WaveFt[i].CalcGain(chanPara.FtArryIIR[i]);
                //载入滤波器参数，ab转数组，清除标记
                chanPara.FtArryIIR[i].occupy = false;
            }
        }

        protected override void SetPast(EventSource es, object val)
        {
            string msg1, msg2;
            if (InvokeRequired)
            {
                CallBackArry call = new CallBackArry(SetPast);
                Invoke(call, es, val);
                return;
            }
            if (val == null) { return; }
            // Pasted data is accepted only when its runtime type matches exactly, so a different
            // ChanPara subclass is dropped silently.
            if (val.GetType() != chanPara.GetType())
            {
                return;
            }
            chanPara.SetGainAndPEQ(val as ChanPara, out msg1, out msg2);
            // Both warning strings are joined, and one box is shown only if either is non-empty.
            msg2 = msg1 + msg2;
            if (!string.IsNullOrEmpty(msg2))
            {
                MessageBoxEx.Show(msg2);
            }
            ParaUpdata();
            group.UpdataGain(dest, 0, chan, GainOp.OpAll__);   //下发增益状态
            TimeIndex = 0;
            // TimeIndex doubles as the loop counter passed to UpdataFilter, so each button's
            // filter is sent in turn; resetting it to -1 afterwards leaves no filter selected.
            while (TimeIndex < panelFilter.CountBt)
            {
                group.UpdataFilter(dest, 0, chan, TimeIndex);
                TimeIndex++;   //线程传下的数据下发，此处的滤波器总数可能与主界面选择的滤波器数目不一致
            }
            TimeIndex = -1;
        }

        protected override void SetPastPEQ(EventSource es, object val)
        {
            string msg1, msg2;
            if (InvokeRequired)
            {
                CallBackArry call = new CallBackArry(SetPastPEQ);
                Invoke(call, es, val);
                return;
            }
            if (val == null) { return; }
            if (val.GetType() != chanPara.GetType()) { return; }
            // Copies only the PEQ part of the pasted channel, unlike SetPast, which also copies
            // gain.
            chanPara.SetPEQ(val as ChanPara, out msg1, out msg2);
            msg2 = msg1 + msg2;
            if (!string.IsNullOrEmpty(msg2))
            {
                MessageBoxEx.Show(msg2);
            }
            ParaUpdata();
            group.UpdataGain(dest, 0, chan, GainOp.OpAll__);   //下发增益状态
            TimeIndex = 0;
            while (TimeIndex < panelFilter.CountBt)
            {
                group.UpdataFilter(dest, 0, chan, TimeIndex);
                TimeIndex++;   //线程传下的数据下发，此处的滤波器总数可能与主界面选择的滤波器数目不一致
            }
            // The FIR block is sent too, after all IIR filters.
            group.UpdataFir(dest, 0, chan, 1);
            TimeIndex = -1;
        }

        /// <summary>
        /// 重置选中的IIR
        /// </summary>
        /// <param name="val"></param>
        protected override void SetRest(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                DelegateFloat call = new DelegateFloat(SetRest);
                Invoke(call, es, val);
                return;
            }
            // Gain, delay and bypass are cleared in the model and in the display, and the gain
            // state is sent before any filter is reset.
            chanPara.gain.Reset();
            sumWave.WaveCh[chan].AvGain_ = 0;
            sumWave.WaveCh[chan].AvDelay = 0;
            sumWave.Bypass = false;
            UpdataGain();
            UpDataDelay();
            UpdataBtnMute();
            UpdataBtnPhase();
            UpdataBtnBypass();
            group.UpdataGain(dest, 0, chan, GainOp.OpAll__);   //下发增益状态

            TimeIndex = -1;
            // Loops over the whole IIR array rather than CountFt; buttons beyond CountFt are not
            // touched by ChangeBtnTextOrg. TimeIndex is set to i because UpdataFilter sends the
            // filter at that index.
            for (int i = 0; i < chanPara.FtArryIIR.Length; i++)
            {
                FilterIIR filterIIR = chanPara.FtArryIIR[i];
                filterIIR.Reset();
                ChangeBtnTextOrg(i);
                TimeIndex = i;
                DspAlgorithm.CalcAB(filterIIR, SampleRate);
                sumWave.WaveFt[TimeIndex].CalcGain(filterIIR);
                sumWave.WaveFt[TimeIndex].CalcCurveMage();
                group.UpdataFilter(dest, 0, chan, TimeIndex);
            }
            // The sum is rebuilt once after all filters are recomputed; afterwards the cursor is
            // cleared and the detail controls are hidden, because TimeIndex is -1 again.
            sumWave.CalcSum();
            TimeIndex = -1;
            panelFilter.FocusBtn(TimeIndex);
            ChangeCur();
            ChangeDel();
            ReDraw();
        }

        protected override void SetEnab(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                DelegateFloat call = new DelegateFloat(SetEnab);
                Invoke(call, es, val);
                return;
            }
            // Only the lowest bit of the integer value counts: for example 3.0 gives 1 (enabled)
            // and 2.0 gives 0 (disabled).
            byte temp = (byte)((int)val & 0x01);
            int index = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0)
            {
                return;
            }
            //参数为IIR
            if (index < 0)
            {
                chanPara.FtArryIIR[TimeIndex].enable = temp;
                btn_enable.Checked = temp > 0;
                // GetCurve also refreshes the button, so the new enabled state appears on it and
                // is sent with the filter.
                GetCurve();
                return;
            }
        }

        protected override void SetCode(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                DelegateFloat call = new DelegateFloat(SetCode);
                Invoke(call, es, val);
                return;
            }
            int index = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0)
            {
                return;
            }
            //参数为IIR
            if (index < 0)
            {
                // The float is truncated to ushort. The order that follows matters: limits for the
                // new type are loaded first, then the matching controls are shown, then the curve
                // is rebuilt with those values.
                chanPara.FtArryIIR[TimeIndex].code = (ushort)val;
                GetLimit();
                ChangeDel();
                GetCurve();
                return;
            }
        }

        protected override void SetFreq(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                DelegateFloat call = new DelegateFloat(SetFreq);
                Invoke(call, es, val);
                return;
            }
            int index = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0)
            {
                return;
            }
            //参数为IIR
            if (index < 0)
            {
                FilterIIR filter = chanPara.FtArryIIR[TimeIndex];
                // An exactly equal value returns early, which skips a redundant recompute and
                // send.
                if (filter.f0 == val) { return; }
                filter.f0 = val;
                // For any source other than First_, the frequency panel is moved to show the new
                // value.
                if (es != EventSource.First_)
                { panelFreq.Value = val; }
                GetCurve();
            }
            else
            {
                //FIR
                return;
            }
        }

        protected override void SetQSlp(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                DelegateFloat call = new DelegateFloat(SetQSlp);
                Invoke(call, es, val);
                return;
            }
            int index = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0)
            {
                return;
            }
            //参数为IIR
            if (index < 0)
            {
                FilterIIR filter = chanPara.FtArryIIR[TimeIndex];
                // An unchanged slope or Q is ignored; otherwise the Q/slope panel is synced unless
                // the source is First_.
                if (filter.SlopeOrQ == val) { return; }
                filter.SlopeOrQ = val;
                if (es != EventSource.First_)
                { panelQSlp.Value = val; }
                GetCurve();
            }
            else
            {
                //FIR
                return;
            }
        }

        protected override void SetGain(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                DelegateFloat call = new DelegateFloat(SetGain);
                Invoke(call, es, val);
                return;
            }
            // Clamps to the limits that GetLimit loaded for the selected filter type: with max 15,
            // an input of 20 becomes 15. Clamping happens before the selection check.
            if (val > ftLimit.gain.max) { val = ftLimit.gain.max; }
            if (val < ftLimit.gain.min) { val = ftLimit.gain.min; }
            int index = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0)
            {
                return;
            }
            //参数为IIR
            if (index < 0)
            {
                FilterIIR filter = chanPara.FtArryIIR[TimeIndex];
                if (filter.gain == val) { return; }
                filter.gain = val;
                if (es != EventSource.First_)
                { panelGain.Value = val; }
                GetCurve();
            }
            else
            {
                //FIR
                return;
            }
        }

        /// <summary>
        /// Picks which detail controls to show: the IIR set only when an IIR filter is selected,
        /// otherwise all are hidden. A refresh always follows.
        /// </summary>
        protected override void ChangeDel()
        {
            int index = TimeIndex - chanPara.CountFt;
            //全通
            if (TimeIndex < 0)
            {
                ChangeDelAllHide();
            }
            //IIR
            else if (index < 0)
            {
                ChangeDelIIR();
            }
            //延时
            else
            {
                ChangeDelAllHide();
            }
            ChangeDelRefresh();
        }

        /// <summary>
        /// Returns an empty string when nothing is selected or the index is past the IIR range.
        /// </summary>
        protected override string GetFilterName()
        {
            string name = "";
            int index = TimeIndex - chanPara.CountFt;
            //参数为全通
            if (TimeIndex < 0)
            {
                return name;
            }
            //参数为IIR
            if (index < 0)
            {
                name = chanPara.FtArryIIR[TimeIndex].GetName();
            }
            return name;
        }

        /// <summary>
        /// 采用默认按钮文字
        /// </summary>
        protected override void ChangeBtnTextOrg(int index)
        {
            // Only indexes in [0, CountFt) update a button: with CountFt 8, both -1 and 8 are
            // skipped.
            int i = index - chanPara.CountFt;
            if (index >= 0 && i < 0)
            {
                FilterIIR iir = chanPara.FtArryIIR[index];
                panelFilter.SetBtn(index, iir.GetBtnText(), iir.enable == 1);
            }
        }

        /// <summary>
        /// The cursor is cleared unless an IIR filter is selected; in that case sumWave takes it
        /// from that filter.
        /// </summary>
        protected override void ChangeCur()
        {
            int index = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0)
            {
                sumWave.cursor.Count = 0;
                return;
            }
            if (index < 0)
            {
                FilterIIR iir = chanPara.FtArryIIR[TimeIndex];
                sumWave.GetOrg(ref iir);
            }
            else
            {
                sumWave.cursor.Count = 0;
            }
        }

        /// <summary>
        /// 获取范围限制时调整按钮样式
        /// </summary>
        protected override void GetLimit()
        {
            // When nothing is selected, or the index is beyond the IIR range, ftLimit and the
            // panels keep their previous ranges.
            if (TimeIndex < 0)
            {
                return;
            }
            int index = TimeIndex - chanPara.CountFt;
            if (TimeIndex >= 0)
            {
                if (index < 0)
                {
                    chanPara.FtArryIIR[TimeIndex].GetParaLimit(ftLimit);
                }
                else
                {
                    return;
                }
            }
            // The frequency panel gets no step, unlike the Q/slope and gain panels.
            panelFreq.SetMaxMin(ftLimit.fa.max, ftLimit.fa.min);
            panelQSlp.SetMaxMin(ftLimit.sa.max, ftLimit.sa.min, ftLimit.sa.step);
            panelGain.SetMaxMin(ftLimit.gain.max, ftLimit.gain.min, ftLimit.gain.step);
        }

        /// <summary>
        /// 滤波器曲线刷新
        /// </summary>
        protected override void GetCurve()
        {
            // Runs before the selection check; ChangeBtnTextOrg ignores negative indexes itself.
            ChangeBtnTextOrg(TimeIndex);//按钮文本和按钮使能状态刷新
            int index = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0)
            {
                return;
            }
            //参数为IIR
            if (index < 0)
            {
                //数据处理显示，计算A,B和相应幅频相频，并转换成绘图数组
                FilterIIR filter = chanPara.FtArryIIR[TimeIndex];
                // Each edit is recomputed in this order: coefficients, this filter's curve, the
                // summed curve, cursor, redraw, and finally the send to the device through the
                // group.
                DspAlgorithm.CalcAB(filter, SampleRate);
                sumWave.WaveFt[TimeIndex].CalcGain(filter);
                sumWave.WaveFt[TimeIndex].CalcCurveMage();
                sumWave.CalcSum();
                ChangeCur();
                ReDraw();
                group.UpdataFilter(dest, 0, chan, TimeIndex);
                return;
            }
        }

        protected override void Contr_Move(object sender, MouseEventArgs e)
        {
            int index = TimeIndex - chanPara.CountFt;
            if (TimeIndex < 0)
            {
                return;
            }
            if (index < 0)
            {
                // Dragging on the graph edits only the selected IIR filter, and only a reported
                // change triggers the recompute and send.
                if (Contr_Move_IIR(e, chanPara.FtArryIIR[TimeIndex]))
                { GetCurve(); }  //返回true代表有变动，更新滤波器界面
                return;
            }
        }
    }
}
