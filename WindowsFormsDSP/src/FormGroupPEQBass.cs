/*
 * Turns the single-channel PEQ page into an editor for a group template. GetSame picks the
 * template from dest and points the base page's ei at it, and Device returns the group, so the
 * base class's sends go to the group. Filter slots are numbered with the IIR bands first (0 to
 * CountBands - 1) and the page's extra slots after them; subclasses override Bands, CountBands,
 * BandIndex and the Extra hooks to change what those slots hold. Each edit path (enable, code,
 * value, drag, reset) changes the filter object in the template, then GetCurve recalculates that
 * slot, redraws and sends it to the group. TimeIndex, the selected slot, decides every branch; -1
 * means none.
 */
using System.Drawing;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Group twin of FormPEQ: edits the channel template of a GroupBase, which copies each change
    /// to the linked channels of its devices. Gain, delay, mute, phase, bypass and paste are
    /// FormPEQ's own code, sent to the group through Device. The bands (IIR) come first, then the
    /// page's own slots (Extra); FormGroupIntPut and FormGroupOutPut override all of this.
    /// </summary>
    public class FormGroupPEQBass : FormPEQ
    {
        /// <summary>
        /// Set by the subclass constructors before they call ParaUpdata.
        /// </summary>
        protected GroupBase group;
        /// <summary>
        /// The template picked by GetSame; Bands, CountBands and the subclasses' casts all read it.
        /// </summary>
        protected ChanPara chanPara;
        protected Button btnStore;

        public FormGroupPEQBass()
        {
            // Stores the current preset of every linked device; it takes the place of the link
            // buttons, which a group page does not show.
            btnStore = new Button();
            btnStore.BackColor = Color.FromArgb(76, 83, 95);
            btnStore.FlatAppearance.BorderSize = 0;
            btnStore.FlatStyle = FlatStyle.Flat;
            btnStore.Font = new Font("微软雅黑", 11.25F);
            btnStore.ForeColor = Color.LightGray;
            btnStore.Location = new Point(2, 254);
            btnStore.Name = "btnStore";
            btnStore.Size = new Size(233, 25);
            btnStore.TabIndex = 124;
            btnStore.UseVisualStyleBackColor = false;
            btnStore.Visible = false;
            btnStore.Click += BtnStore_Click;
            panelLeft.Controls.Add(btnStore);
        }
        protected override ProductInterface Device { get { return group; } }
        /// <summary>
        /// Any dest other than IntEnv, IntMid and OutPre falls through to the output template, as
        /// DestGrop.OutMid does for the dynamic EQ page. The base page's ei and isOutPara follow
        /// the chosen template, and delay_max is taken from the group for this dest and channel.
        /// </summary>
        protected override void GetSame()
        {
            switch (dest)
            {
                case DestGrop.IntEnv: chanPara = group.env; break;
                case DestGrop.IntMid: chanPara = group.InA; break;
                case DestGrop.OutPre: chanPara = group.pre; break;
                default: chanPara = group.put; break;
            }
            ei = chanPara;
            isOutPara = chanPara is OutPutPara;
            delay_max = group.GetDelayMax(dest, 0, chan);
            // The linked devices share one sample rate; 48 kHz is the devices' own value.
            SampleRate = group.link.Count > 0 ? group.link[0].prod.SampleRate : 48000;
            btnStore.Text = Resource.SavePreset;
        }
        private void BtnStore_Click(object sender, System.EventArgs e)
        {
            group.StorePreset();
        }

        #region Bands and the page's own slots
        /// <summary>
        /// Defaults to the template's IIR array; a subclass can return another array, e.g. the
        /// dynamic EQ bands.
        /// </summary>
        protected virtual FilterIIR[] Bands { get { return chanPara.FtArryIIR; } }
        protected virtual int CountBands { get { return chanPara.CountFt; } }
        /// <summary>Filter index of band n as GroupBase.UpdataFilter takes it.</summary>
        protected virtual int BandIndex(int n) { return n; }
        /// <summary>
        /// Zero by default, so a page without overrides has band slots only.
        /// </summary>
        protected virtual int CountExtra { get { return 0; } }
        protected virtual FilterBase Extra(int n) { return null; }
        protected virtual void CalcExtra(int n) { }
        /// <summary>
        /// With no override, selecting an extra slot just hides the detail controls.
        /// </summary>
        protected virtual void ChangeDelExtra(int n) { ChangeDelAllHide(); }
        protected virtual bool SetExtra(int n, PEQOPerator op, float val) { return false; }
        protected virtual bool MoveExtra(int n, MouseEventArgs e) { return false; }
        /// <summary>
        /// Extras are sent after the template's own IIR count (chanPara.CountFt, not CountBands):
        /// with CountFt 10, extra 2 goes out as filter index 12.
        /// </summary>
        protected virtual void SendExtra(int n) { group.UpdataFilter(dest, 0, chan, chanPara.CountFt + n); }
        /// <summary>Slot of TimeIndex after the bands, or -1 when it is a band or none.</summary>
        private int ExtraNo { get { int n = TimeIndex - CountBands; return TimeIndex >= 0 && n >= 0 && n < CountExtra ? n : -1; } }
        /// <summary>
        /// With 10 bands and 4 extras, TimeIndex 3 is a band, TimeIndex 12 gives ExtraNo 2, and
        /// TimeIndex 14 or -1 is neither, so every handler then does nothing.
        /// </summary>
        private bool IsBand { get { return TimeIndex >= 0 && TimeIndex < CountBands; } }
        #endregion

        protected override void InitPanelFilter()
        {
            // One button per slot, bands first, then extras; the loop below fills in their texts
            // and lit state.
            panelFilter.SetFilterNum(CountBands + CountExtra);
            panelFilter.SetFilterBtn(ButtonFilter_Click, ButtonFirlter_MouseMove);
            for (int i = panelFilter.CountBt - 1; i >= 0; i--)
            {
                ChangeBtnTextOrg(i);
            }
        }

        /// <summary>
        /// The SumWave is created once and reused. Set sizes it to one wave per slot, and the
        /// channel's gain, delay and bypass come from the template.
        /// </summary>
        protected override void InitSumWave()
        {
            if (sumWave == null)
            {
                sumWave = new SumWave();
            }
            sumWave.EnSum = true;
            sumWave.EnPolygon = true;
            sumWave.Set(CountBands + CountExtra, 1, chan, pw, null, eo);
            sumWave.WaveCh[chan].AvGain_ = chanPara.gain.gain;
            sumWave.WaveCh[chan].AvDelay = chanPara.gain.delay;
            // Only a gain block of type GainBypass with bypass > 0 shows as bypassed; any other
            // gain type shows as active.
            sumWave.Bypass = chanPara.gain is GainBypass a && a.bypass > 0;
            for (int i = 0; i < CountBands; i++)
            {
                // Coefficients are recomputed at the page's SampleRate before the band's curve is
                // taken; occupy is cleared for every band.
                DspAlgorithm.CalcAB(Bands[i], SampleRate);
                sumWave.WaveFt[i].CalcGain(Bands[i]);
                Bands[i].occupy = false;
            }
            for (int n = 0; n < CountExtra; n++)
            {
                CalcExtra(n);
            }
        }

        /// <summary>
        /// Maps a slot index to a band or an extra; a negative index or one past both ranges
        /// changes nothing. A button is lit only when enable is 1.
        /// </summary>
        protected override void ChangeBtnTextOrg(int index)
        {
            if (index < 0) return;
            if (index < CountBands)
            {
                panelFilter.SetBtn(index, Bands[index].GetBtnText(), Bands[index].enable == 1);
                return;
            }
            int n = index - CountBands;
            if (n < CountExtra)
            {
                FilterBase f = Extra(n);
                panelFilter.SetBtn(index, f.GetBtnText(), f.enable == 1);
            }
        }

        /// <summary>
        /// Only bands and FilterHLCBass extras get a cursor; other extras, and no selection, set
        /// the cursor count to 0.
        /// </summary>
        protected override void ChangeCur()
        {
            if (IsBand)
            {
                FilterIIR iir = Bands[TimeIndex];
                sumWave.GetOrg(ref iir);
                return;
            }
            FilterHLCBass hlc = ExtraNo < 0 ? null : Extra(ExtraNo) as FilterHLCBass;
            if (hlc != null)
            {
                sumWave.GetOrg(ref hlc);
                return;
            }
            sumWave.cursor.Count = 0;
        }

        protected override void ChangeDel()
        {
            if (IsBand)
            {
                // ChangeDelIIR reads ei.FtArryIIR; a page with other bands puts its own band in.
                FilterIIR data = Bands[TimeIndex];
                ChangeDelIIR();
                // A filter shows either the slope label or the Q label, never both.
                labelSlop.Visible = data.IsUseSlop();
                labelQVal.Visible = !data.IsUseSlop();
                panelGain.Visible = labelGain.Visible = data.IsUseGain();
                btn_enable.Checked = data.enable == 1;
                btn_fcode.Text = data.GetName();
                panelFreq.Value = data.f0;
                panelQSlp.Value = data.SlopeOrQ;
                panelGain.Value = data.gain;
            }
            else if (ExtraNo >= 0)
            {
                ChangeDelExtra(ExtraNo);
            }
            else
            {
                ChangeDelAllHide();
            }
            // Runs after whichever branch was taken, including the one that hides everything.
            ChangeDelRefresh();
        }

        protected override string GetFilterName()
        {
            if (IsBand) return Bands[TimeIndex].GetName();
            FilterHLCBass hlc = ExtraNo < 0 ? null : Extra(ExtraNo) as FilterHLCBass;
            return hlc == null ? "" : hlc.GetName();
        }

        /// <summary>
        /// With nothing selected, it returns before touching the panels, so they keep their last
        /// ranges. The frequency panel's step is always 0.
        /// </summary>
        protected override void GetLimit()
        {
            if (IsBand)
            {
                Bands[TimeIndex].GetParaLimit(ftLimit);
            }
            else if (ExtraNo >= 0)
            {
                Extra(ExtraNo).GetParaLimit(ftLimit);
            }
            else
            {
                return;
            }
            panelFreq.SetMaxMin(ftLimit.fa.max, ftLimit.fa.min, 0);
            panelQSlp.SetMaxMin(ftLimit.sa.max, ftLimit.sa.min, ftLimit.sa.step);
            panelGain.SetMaxMin(ftLimit.gain.max, ftLimit.gain.min, ftLimit.gain.step);
        }

        /// <summary>
        /// The one path from a changed slot to the device: refresh the button, recompute the slot's
        /// curve, its magnitude and the sum, move the cursor, redraw, then send. A band is sent at
        /// BandIndex, e.g. on the dynamic EQ page with CountFt 10, band 1 goes out as index 10 + 3
        /// + 1 = 14; an extra goes through SendExtra.
        /// </summary>
        protected override void GetCurve()
        {
            ChangeBtnTextOrg(TimeIndex);
            int n = ExtraNo;
            if (IsBand)
            {
                FilterIIR filter = Bands[TimeIndex];
                DspAlgorithm.CalcAB(filter, SampleRate);
                sumWave.WaveFt[TimeIndex].CalcGain(filter);
            }
            else if (n >= 0)
            {
                CalcExtra(n);
            }
            else
            {
                return;
            }
            // Uses WaveFt[TimeIndex] for extras too, which is slot CountBands + n, so CalcExtra
            // must fill that same wave.
            sumWave.WaveFt[TimeIndex].CalcCurveMage();
            sumWave.CalcSum();
            ChangeCur();
            ReDraw();
            if (n >= 0)
                SendExtra(n);
            else
                group.UpdataFilter(dest, 0, chan, BandIndex(TimeIndex));
        }

        /// <summary>
        /// Calls from another thread are re-run on the UI thread. Only the low bit of val counts: 3
        /// enables, 2 disables.
        /// </summary>
        protected override void SetEnab(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                Invoke(new DelegateFloat(SetEnab), es, val);
                return;
            }
            byte v = (byte)((int)val & 0x01);
            if (IsBand)
                Bands[TimeIndex].enable = v;
            else if (ExtraNo >= 0)
                Extra(ExtraNo).enable = v;
            else
                return;
            btn_enable.Checked = v > 0;
            GetCurve();
        }

        /// <summary>
        /// Order matters: GetLimit first sets the panel ranges for the new filter type, ChangeDel
        /// then shows the values within them, and GetCurve recalculates and sends. Only bands and
        /// FilterHLCBass extras take a code; anything else returns unchanged.
        /// </summary>
        protected override void SetCode(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                Invoke(new DelegateFloat(SetCode), es, val);
                return;
            }
            FilterHLCBass hlc = ExtraNo < 0 ? null : Extra(ExtraNo) as FilterHLCBass;
            if (IsBand)
                Bands[TimeIndex].code = (ushort)val;
            else if (hlc != null)
                hlc.code = (ushort)val;
            else
                return;
            GetLimit();
            ChangeDel();
            GetCurve();
        }

        /// <summary>
        /// Sets one value of the selected slot; an unchanged value sends nothing.
        /// </summary>
        private void SetValue(EventSource es, PEQOPerator op, float val, SyveTro.PanelBtnUion panel)
        {
            // A band compares its old value and returns on no change. An extra leaves that test to
            // SetExtra, whose false result (unchanged, or a value the slot has none of) also stops
            // here.
            if (IsBand)
            {
                FilterIIR f = Bands[TimeIndex];
                float old = op == PEQOPerator.Freq ? f.f0 : op == PEQOPerator.QSlp ? f.SlopeOrQ : f.gain;
                if (old == val) return;
                if (op == PEQOPerator.Freq) f.f0 = val;
                else if (op == PEQOPerator.QSlp) f.SlopeOrQ = val;
                else f.gain = val;
            }
            else if (ExtraNo < 0 || !SetExtra(ExtraNo, op, val))
            {
                return;
            }
            // The panel is written back for every source except EventSource.First_.
            if (es != EventSource.First_)
                panel.Value = val;
            GetCurve();
        }

        protected override void SetFreq(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                Invoke(new DelegateFloat(SetFreq), es, val);
                return;
            }
            SetValue(es, PEQOPerator.Freq, val, panelFreq);
        }

        protected override void SetQSlp(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                Invoke(new DelegateFloat(SetQSlp), es, val);
                return;
            }
            SetValue(es, PEQOPerator.QSlp, val, panelQSlp);
        }

        /// <summary>
        /// Gain is clamped to the selected slot's limits before the change test, e.g. with a
        /// maximum of 12, a request of 15 is stored and sent as 12.
        /// </summary>
        protected override void SetGain(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                Invoke(new DelegateFloat(SetGain), es, val);
                return;
            }
            if (val > ftLimit.gain.max) val = ftLimit.gain.max;
            if (val < ftLimit.gain.min) val = ftLimit.gain.min;
            SetValue(es, PEQOPerator.Gain, val, panelGain);
        }

        /// <summary>
        /// Resets the gain block and sends it once with GainOp.OpAll__. Then it walks TimeIndex
        /// over every slot, so each reset filter is recalculated and sent by its own GetCurve call;
        /// 10 bands and 2 extras make 12 sends. The selection ends at -1, leaving no slot focused.
        /// </summary>
        protected override void SetRest(EventSource es, float val)
        {
            if (InvokeRequired)
            {
                Invoke(new DelegateFloat(SetRest), es, val);
                return;
            }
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
            for (int i = 0; i < CountBands + CountExtra; i++)
            {
                if (i < CountBands)
                    Bands[i].Reset();
                else
                    Extra(i - CountBands).Reset();
                TimeIndex = i;
                GetCurve();
            }
            TimeIndex = -1;
            panelFilter.FocusBtn(TimeIndex);
            ChangeCur();
            ChangeDel();
            ReDraw();
        }

        /// <summary>
        /// A mouse drag recalculates and sends only when the band or extra handler reports that it
        /// moved something.
        /// </summary>
        protected override void Contr_Move(object sender, MouseEventArgs e)
        {
            bool moved = false;
            if (IsBand)
                moved = Contr_Move_IIR(e, Bands[TimeIndex]);
            else if (ExtraNo >= 0)
                moved = MoveExtra(ExtraNo, e);
            if (moved)
                GetCurve();
        }
    }
}
