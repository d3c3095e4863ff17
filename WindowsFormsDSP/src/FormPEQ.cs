/*
 * Edits one channel's gain block (gain, delay, mute, phase, latency, bypass) and its filter chain,
 * held in ei, and draws the resulting response curves from sumWave into pw. Edits from the panels,
 * buttons, list box and mouse drags on pw all go through the Set* methods. Each Set* method
 * updates ei, the curve data and the paired controls, pushes the change to Device, and can
 * broadcast it over MessageEvent. MessageProcess feeds changes from other pages back into the same
 * methods with EventSource.Msg. Most filter-specific work is left to virtual hooks that are empty
 * here, and every method that touches controls marshals itself onto the UI thread with Invoke.
 */
using SyveTro;
using DPAM_SDK;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;
using wf = System.Windows.Forms;

namespace WindowsFormsDSP
{
    public partial class FormPEQ : FormBase
    {
        /// <summary>
        /// Supplies the sample rate, ParaArea and link groups. ParaUpdata can run while it is null,
        /// but then it keeps the previous SampleRate and hides the link buttons.
        /// </summary>
        protected ProductDspBase product = null;
        /// <summary>
        /// Sent as the source of every P2P this page creates. It also decides whether the channel
        /// link buttons are shown (IntMidPEQ or OutPutPEQ only).
        /// </summary>
        protected MsgSource MsgSource;
        /// <summary>
        /// Group handle passed unchanged to every Device update and to product.Link calls.
        /// </summary>
        protected DestGrop dest;
        /// <summary>
        /// Cleared by ParaUpdata just before GetSame runs. While it is false, MessageProcess
        /// rejects the negative filter indices that address the slots after the IIR filters, and
        /// imports are parsed with !isOutPara.
        /// </summary>
        protected bool isOutPara = false;
        /// <summary>
        /// Taken from product.ParaArea on every ParaUpdata. BtnLink1_Click reads CountOutPut from
        /// it.
        /// </summary>
        protected ModePara modePara = null;

        /// <summary>
        /// Bounds handed to sumWave.Cursor_Move when a filter is dragged. CheckHLPSlope also uses
        /// sa.step as the slope grid.
        /// </summary>
        protected FilterLimit ftLimit = new FilterLimit();
        /// <summary>
        /// The channel's parameters. Filter slots 0..CountFt-1 are IIR filters in FtArryIIR,
        /// CountFt and CountFt+1 are the HL slots, and CountFt+2 is the FIR slot of an OutPutPara.
        /// ParaUpdata refreshes the controls only when this is non-null.
        /// </summary>
        protected ChanPara ei = null;
        /// <summary>
        /// Kept from the previous call when product is null. It is passed by ref to ImportFIR, so
        /// an import can change it.
        /// </summary>
        protected int SampleRate;
        /// <summary>
        /// Selected filter slot in the internal numbering (see ei), with -1 for none. SetPast and
        /// SetPastPEQ reuse it as a loop counter and leave it at -1.
        /// </summary>
        protected int TimeIndex = -1;
        /// <summary>
        /// View options shared with FormViewOption. It is created on the first ParaUpdata and reset
        /// with Set(chmax, chan) on each one.
        /// </summary>
        public EQOPtionSum eo = null;

        /// <summary>
        /// Channel count for link buttons: CH1 and CH2 need 2 or more, CH3 needs 3, CH4 needs 4.
        /// </summary>
        protected int chmax = 1;
        /// <summary>
        /// Stays null unless InitBtnLatency provides one. While it is null, UpdataBtnLatency does
        /// nothing and the mute button gets the full localized text instead of "M".
        /// </summary>
        protected ButtonCheck btnLatency = null;
        /// <summary>
        /// Per-channel (WaveCh, indexed by channel) and per-filter (WaveFt) curve data.
        /// ControlUpdata stops early while it is null, but ReDraw and the Set* methods use it
        /// without a check.
        /// </summary>
        public SumWave sumWave = null;
        /// <summary>
        /// Current channel. It indexes sumWave.WaveCh, is the first value of every outgoing PEQ
        /// message and is used to look up this page's link group.
        /// </summary>
        protected int chan = 0;
        /// <summary>
        /// Upper bound for the fader and the gain panel. ParaUpdata sets it to 6 before GetSame, so
        /// an override in GetSame is what SetMaxMin receives.
        /// </summary>
        protected float gain_max = 6;
        /// <summary>
        /// Upper bound for both delay panels; the lower bound is 0.
        /// </summary>
        protected float delay_max;
        /// <summary>
        /// ReDraw returns at once while this is false; a size change sets it back to true.
        /// </summary>
        protected bool enReDraw = true;
        /// <summary>
        /// Receives the changes: the product, or in a group page the group of linked devices.
        /// </summary>
        protected virtual ProductInterface Device { get { return product; } }
        /// <summary>
        /// All setup lives in _init so it can be called again on an existing instance.
        /// </summary>
        public FormPEQ()
        {
            _init();
        }
        /// <summary>
        /// InitializeComponent must run first, because the handlers and panel settings below act on
        /// the controls it creates. The second SetTabIndex argument of each panel, together with
        /// panelFadr.Code 105, matches one of the codes that ChangeObj dispatches on (100, 103,
        /// 104, 105, 200, 201, 202). That is how each panel's ValueChange reaches the right Set*
        /// method.
        /// </summary>
        public void _init()
        {
            Location = new Point(0, 0);
            TopLevel = false;
            InitializeComponent();
            pw.MouseDown += Contr_MouseDown;
            pw.MouseMove += Contr_MouseMove;
            pw.MouseUp += Contr_MouseUp;
            pw.YLEn = true;
            pw.YREn = true;
            panelAv__.SetTabIndex(100, 100, "{0:0.#}{1}", "dB");
            panelDelS.SetTabIndex(101, 103, "{0:0.##}{1}", "mS");
            panelDelM.SetTabIndex(104, 104, "{0}{1}", "m");
            panelFreq.SetTabIndex(300, 200, "{0}", null);
            panelQSlp.SetTabIndex(301, 201, "{0}", null);
            panelGain.SetTabIndex(302, 202, "{0}", null);
            panelFadr.Code = 105;
            panelFadr.ValueChange += ChangeObj;
            panelAv__.ValueChange += ChangeObj;
            panelDelS.ValueChange += ChangeObj;
            panelDelM.ValueChange += ChangeObj;
            panelFreq.ValueChange += ChangeObj;
            panelQSlp.ValueChange += ChangeObj;
            panelGain.ValueChange += ChangeObj;
            // The designer gives every panel StepType 0; only the frequency panel is switched to
            // 1.
            panelFreq.StepType = 1;
            // No filter is selected after setup, so ControlUpdata skips GetLimit until SetIndex
            // picks a slot.
            TimeIndex = -1;
        }
        protected virtual void GetSame()
        {
        }
        protected virtual void InitPanelFilter()
        {
        }
        protected virtual void InitBtnLatency()
        {
        }
        protected virtual void InitSumWave()
        {
        }
        /// <summary>
        /// Recomputes the combined curve through sumWave.CalcSum. ControlUpdata calls it before
        /// CalcSumOther.
        /// </summary>
        protected virtual void CalcSumCurrent()
        {
            sumWave.CalcSum();
        }
        /// <summary>
        /// Recomputes the summed curve of every other channel and skips chan. With 4 channels and
        /// chan 1, channels 0, 2 and 3 are recalculated.
        /// </summary>
        protected virtual void CalcSumOther()
        {
            for (int i = 0; i < sumWave.WaveCh.Count; i++)
            {
                if (i != chan)
                {
                    sumWave.WaveCh[i].CalcSumChan();
                }
            }
        }
        protected virtual void SetLatencyPanel()
        {

        }
        /// <summary>
        /// Parameterless callback used to re-enter methods on the UI thread.
        /// </summary>
        delegate void CallBackPara();
        /// <summary>
        /// Full reload from product and ei. Invoke blocks until the UI thread has run the call, and
        /// the return after it keeps the body from running twice.
        /// </summary>
        public void ParaUpdata()
        {
            if (InvokeRequired == true)
            {
                CallBackPara callBack = new CallBackPara(ParaUpdata);
                Invoke(callBack);
                return;
            }
            isOutPara = false;
            SampleRate = product == null ? SampleRate : product.SampleRate;
            var paraArea = product?.ParaArea;
            modePara = paraArea == null ? null : paraArea.modePara;
            gain_max = 6;
            // Runs after isOutPara and gain_max are reset and before chmax, chan and gain_max are
            // read below. A derived page can set them here.
            GetSame();
            // Link buttons appear only on the two PEQ page kinds with a product. With chmax 3, CH1
            // to CH3 are shown and CH4 is hidden; with chmax 1, none are shown.
            if ((MsgSource == MsgSource.IntMidPEQ || MsgSource == MsgSource.OutPutPEQ) && product != null)
            {
                btnLink1.Visible = chmax >= 2;
                btnLink2.Visible = chmax >= 2;
                btnLink3.Visible = chmax >= 3;
                btnLink4.Visible = chmax >= 4;
                BtnLink_Set();
            }
            else
            {
                btnLink1.Visible = false;
                btnLink2.Visible = false;
                btnLink3.Visible = false;
                btnLink4.Visible = false;
            }
            eo = eo == null ? new EQOPtionSum() : eo;
            eo.Set(chmax, chan);

            // Fader range runs from gain_max down to -40 dB in 0.1 steps, with the listed scale
            // marks.
            panelFadr.SetMaxMin(gain_max, -40f, 0.1f, new float[] { 12, 6, 0, -6, -12, -18, -24, -30, -36, -40 }, "dB");
            panelAv__.SetMaxMin(gain_max, -40f, 0.1f);
            panelDelS.SetMaxMin(delay_max, 0f, 0.00001f);
            panelDelM.SetMaxMin(delay_max, 0f, 0.00001f);
            // Both delay panels receive the same ei.gain.delay value in UpDataDelay. They differ
            // only in this Av factor and in the unit set in _init (mS and m).
            panelDelS.Av = 1000.0f;
            panelDelM.Av = 343f;
            // InitBtnLatency must come before UpdataBtnLatency. InitPanelFilter and InitSumWave
            // must come before ControlUpdata, which needs sumWave to compute curves.
            if (ei != null)
            {
                InitBtnLatency();
                UpdataGain();
                UpDataDelay();
                UpdataBtnPhase();
                UpdataBtnMute();
                UpdataBtnLatency();
                UpdataBtnBypass();
                InitPanelFilter();
                InitSumWave();
                ControlUpdata();
                ChangeLanguage();
            }
            // Paste is enabled only if the stored object exists and has exactly the runtime type
            // of ei.
            object o = GetPast();
            btnPast.Enabled = o != null && ei != null && o.GetType() == ei.GetType();
        }
        delegate void CallBackParaInt(int ch);
        /// <summary>
        /// Lays out the controls for the current form size, then recomputes and redraws all curves.
        /// </summary>
        private void ControlUpdata()
        {
            if (InvokeRequired == true)
            {
                CallBackPara callBack = new CallBackPara(ControlUpdata);
                Invoke(callBack);
                return;
            }
            // The fader and the mute meter fill the height above panelLeft. For example, with
            // Height 590 and panelLeft 282 the height is 590 - 282 - 19 = 289.
            int height = Height - panelLeft.Height - 5 - 10 - 4;
            panelFadr.Bili = 1.25f;
            panelFadr.Location = new Point(8, 5);
            panelFadr.Size = new Size(113, height);
            panelFadr.ReDraw();
            muteAV1.Location = new Point(127, 5);
            muteAV1.Size = new Size(112, height);

            panelLeft.Location = new Point(5, Height - panelLeft.Height - 4);
            // The plot gets the form size minus 260 by 160. A 1010 by 590 form gives 750 by 430.
            pw.Set(new Point(250, 5), Size - new Size(260, 160));
            // Limits depend on the selected slot, so they are only refreshed when a filter is
            // selected.
            if (TimeIndex >= 0) GetLimit();

            // The filter button strip is centred under the plot box and stacked directly above
            // groupBoxDel, which sits at the bottom edge of the form.
            int X = pw.Boxer.X + pw.Boxer.Width / 2 - panelFilter.Size.Width / 2;
            int Y = Height - groupBoxDel.Height - groupBoxDel.Margin.Top - groupBoxDel.Margin.Bottom - panelFilter.Height - panelFilter.Margin.Top - panelFilter.Margin.Bottom;
            panelFilter.Location = new Point(X, Y);
            X = pw.Boxer.X + pw.Boxer.Width / 2 - groupBoxDel.Size.Width / 2;
            Y = Height - groupBoxDel.Height - groupBoxDel.Margin.Top - groupBoxDel.Margin.Bottom;
            groupBoxDel.Location = new Point(X, Y);
            // Layout alone is done when the curve data does not exist yet.
            if (sumWave == null) return;

            // Order matters: the per-filter curves first, then the sums built from them, then the
            // detail panel, the cursor and the drawing.
            for (int i = 0; i < sumWave.WaveFt.Count; i++)
            {
                sumWave.WaveFt[i].CalcCurveMage();
            }
            CalcSumCurrent();
            CalcSumOther();
            ChangeDel();
            ChangeCur();
            ReDraw();
        }
        public void UpOutMode()
        {

        }
        /// <summary>
        /// Asks the message handler synchronously for the stored copy. The handler fills msg.value,
        /// which stays null when there is no handler or no copy.
        /// </summary>
        private object GetPast()
        {
            P2P p2p = new P2P(this.MsgSource);
            var msg = new OneValueMessage<object>(null);
            this.MessageEvent?.Invoke(p2p, MSG_TYPE.PAST_REQUEST, msg);
            return msg.value;
        }
        /// <summary>
        /// Reapplies localized texts and re-centres the filter labels over their controls.
        /// </summary>
        private void ChangeLanguage()
        {
            labelDelay.Text = Resource.Delay;
            btnMute.Text = btnLatency == null?Resource.Mute:"M";
            btnReset.Text = Resource.Reset;
            btnExpt.Text = Resource.OpExport;
            btnImpt.Text = Resource.OpImport;
            btnCopy.Text = Resource.OpCopy;
            btnPast.Text = Resource.OpPaste;
            btnViewSet.Text = Resource.ViewSet;
            btnViewOption.Text = Resource.ViewOption;
            btn_enable.TextArray = new string[] { Resource.Disable, Resource.Enabled };
            btn_enable.Checked = btn_enable.Checked;
            btn_fcode.Text = GetFilterName();
            btnFIRImpt.Text = "FIR " + Resource.Setting;
            labelType.Text = Resource.Type;
            labelFreq.Text = Resource.Frequency + " Hz";
            labelGain.Text = Resource.Gain + " dB";
            labelQVal.Text = Resource.QValue;
            labelSlop.Text = Resource.Slope;
            // Each label is centred with >> 1 as halving. For example, panelFreq at Left 315,
            // width 113 and a 32-wide label gives 315 + (81 >> 1) = 355.
            labelType.Left = btn_fcode.Left + ((btn_fcode.Width - labelType.Width) >> 1);
            labelFreq.Left = panelFreq.Left + ((panelFreq.Width - labelFreq.Width) >> 1);
            labelGain.Left = panelGain.Left + ((panelGain.Width - labelGain.Width) >> 1);
            labelQVal.Left = panelQSlp.Left + ((panelQSlp.Width - labelQVal.Width) >> 1);
            // Slope and Q labels share panelQSlp; ChangeDelIIR decides which of them is visible.
            labelSlop.Left = panelQSlp.Left + ((panelQSlp.Width - labelSlop.Width) >> 1);
            // The mute button font drops to 10 when its text equals "Mute"; any other text uses
            // 14.25.
            btnMute.Font= new Font("宋体", btnMute.Text == "Mute"? 10f: 14.25f);
            // Child windows exist only after their buttons were used, hence the null checks.
            formViewSet?.MessageProcess(null, MSG_TYPE.Language, null);
            formViewOption?.MessageProcess(null, MSG_TYPE.Language, null);
            formFirSet?.MessageProcess(null, MSG_TYPE.Language, null);
        }

        /// <summary>
        /// Dispatches incoming commands and always returns 0. Changes coming from other pages are
        /// applied with EventSource.Msg, which tells the Set* methods the change did not start
        /// here.
        /// </summary>
        public override int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            switch (cmd)
            {
                case MSG_TYPE.Language:
                    ChangeLanguage();
                    break;
                case MSG_TYPE.FIND: break;
                case MSG_TYPE.MCUEN: break;
                // A ThreeValueMessage<DestGrop, DestFunc, int> refreshes only the gain-block
                // controls from ei. Any other payload reloads everything and broadcasts the whole
                // wave with code 0.
                case MSG_TYPE.UPDATAUI:
                    if (msg is ThreeValueMessage<DestGrop, DestFunc, int>)
                    {
                        panelAv__.Value = (float)ei.gain.gain;
                        panelDelS.Value = ei.gain.delay;
                        panelDelM.Value = ei.gain.delay;
                        btnMute.Checked = ei.gain.mute > 0;
                        btnPhase.Checked = ei.gain.phase > 0;
                        break;
                    }
                    ParaUpdata();
                    SentWaveChan(0);
                    break;
                case MSG_TYPE.COPY:
                    // Only copies announced by Main affect the paste button. A null value, a
                    // different payload type or a type that does not match ei leaves paste
                    // disabled, because the catch block swallows the cast errors.
                    if (p.source == MsgSource.Main)
                    {
                        bool en = false;
                        try
                        {
                            if (((OneValueMessage<object>)msg).value.GetType() == ei.GetType())
                            {
                                en = true;
                            }
                        }
                        catch
                        {

                        }
                        SetBtnPast(en);
                    }
                    break;
                case MSG_TYPE.PAST:
                    try
                    {
                        SetPast(EventSource.Msg, ((OneValueMessage<object>)msg).value);
                    }
                    catch
                    {

                    }
                    break;
                case MSG_TYPE.PAST_PEQ:
                    try
                    {
                        SetPastPEQ(EventSource.Msg, ((OneValueMessage<object>)msg).value);
                    }
                    catch
                    {

                    }
                    break;
                case MSG_TYPE.LINK_GROUP:
                    // Grouping changed on another channel's page. The broadcast this page sends
                    // itself carries its own chan and is ignored here.
                    var tldh = msg as OneValueMessage<int>;
                    if (tldh != null)
                    {
                        if (tldh.value != chan)
                        {
                            BtnLink_Set();
                        }
                    }
                    break;
                case MSG_TYPE.VIEW_SET_PARA:
                    // The same command travels both ways. With dest Main it comes from
                    // FormViewSet, whose MessageEvent points here, and is passed up. With source
                    // Main the new axis ranges are applied and every curve is recomputed for them.
                    if (!(msg is OneValueMessage<ViewSetPara> viewSet)) break;
                    if (p.dest == MsgSource.Main)
                    {
                        this.MessageEvent(p, cmd, msg);
                    }
                    else if (p.source == MsgSource.Main)
                    {
                        var para = viewSet.value;
                        pw.YLMax = para.Gain_Max;
                        pw.YLMin = para.Gain_Min;
                        pw.YRMax = para.PhaseMax;
                        pw.YRMin = para.PhaseMin;
                        pw.AxisMax = para.FrequMax;
                        pw.AxisMin = para.FrequMin;
                        GetLimit();
                        sumWave.CalcAllCurveMage();
                        CalcSumOther();
                        ChangeCur();
                        ReDraw();
                    }

                    break;
                case MSG_TYPE.M_PACK: break;
                case MSG_TYPE.M_PACK_STRING: break;
                case MSG_TYPE.M_DEBUG_STRING: break;
                case MSG_TYPE.M_PRODUCT_ADD: break;
                case MSG_TYPE.M_PRODUCT_DEL: break;
                case MSG_TYPE.M_PRODUCT_SHOW: break;
                case MSG_TYPE.M_PRODUCT_IDENT: break;
                case MSG_TYPE.M_PRODUCT_SELECT: break;
                case MSG_TYPE.M_WORK_ADD: break;
                case MSG_TYPE.M_SCAN_DELING: break;
                case MSG_TYPE.M_SCAN_DELTED: break;
                case MSG_TYPE.M_SCAN_SETTING: break;
                case MSG_TYPE.M_SCAN_CONSOLE: break;
                case MSG_TYPE.M_SCAN_ENDS: break;
                case MSG_TYPE.PAGE_JUMP: break;
                case MSG_TYPE.SCH_MODE: break;
                case MSG_TYPE.PEQ_GAIN: break;
                case MSG_TYPE.PEQ_REST:
                case MSG_TYPE.PEQ_AV__:
                case MSG_TYPE.PEQ_MUTE:
                case MSG_TYPE.PEQ_POLA:
                case MSG_TYPE.PEQ_DELY:
                case MSG_TYPE.PEQ_PASS:
                case MSG_TYPE.PEQ_INDE:
                    {
                        // For all these commands, value2 carries the new value.
                        if (!(msg is TwoValueMessage<int, float> ops)) break;
                        if (cmd == MSG_TYPE.PEQ_AV__) SetAv__(EventSource.Msg, ops.value2);
                        if (cmd == MSG_TYPE.PEQ_DELY) SetDely(EventSource.Msg, ops.value2);
                        if (cmd == MSG_TYPE.PEQ_MUTE) SetMute(EventSource.Msg, ops.value2);
                        if (cmd == MSG_TYPE.PEQ_POLA) SetPhas(EventSource.Msg, ops.value2);
                        if (cmd == MSG_TYPE.PEQ_PASS)
                        {
                            // A bypass reported by OutPreMRP only changes the display, through
                            // Up_Pass. ei and the device are left untouched.
                            if (p.source == MsgSource.OutPreMRP)
                            {
                                Up_Pass(EventSource.Msg, ops.value2);
                            }
                            else
                            {
                                SetPass(EventSource.Msg, ops.value2);
                            }
                        }

                        if (cmd == MSG_TYPE.PEQ_REST) SetRest(EventSource.Msg, ops.value2);
                        if (cmd == MSG_TYPE.PEQ_INDE)
                        {
                            int idx = (int)ops.value2;
                            // External negative indices address the slots after the IIR filters:
                            // -1 gives CountFt, -2 gives CountFt+1 and -3 gives CountFt+2. With
                            // CountFt 10, -3 selects 12, the FIR slot, which is accepted only when
                            // ei has a FIR. The cast to OutPutPara runs only for that slot.
                            int index = (idx < 0) ? (ei.CountFt + (-idx - 1)) : (idx);
                            if (index != (ei.CountFt + 2) || (((OutPutPara)ei).fir != null))
                            {
                                if (index != TimeIndex)
                                    SetIndex(EventSource.Msg, index);
                            }


                        }
                        break;
                    }
                case MSG_TYPE.PEQ_LATE:
                    SetLatencyPanel();
                    break;
                case MSG_TYPE.PEQ_FTEN:
                case MSG_TYPE.PEQ_FTCO:
                case MSG_TYPE.PEQ_FTF0:
                case MSG_TYPE.PEQ_FTQS:
                case MSG_TYPE.PEQ_FTGA:
                    {
                        if (!(msg is ThreeValueMessage<int, int, float> ops)) break;
                        // Non-negative indices must be IIR slots, and negative ones are allowed
                        // only on output pages. The filter is selected before the value is applied
                        // because the Set* hooks act on TimeIndex.
                        if ((ops.value2 >= ei.CountFt) || ((ops.value2 < 0) && !isOutPara)) break;
                        int index = (ops.value2 < 0) ? (ei.CountFt + (-ops.value2 - 1)) : (ops.value2);
                        if (index == (ei.CountFt + 2) && (((OutPutPara)ei).fir == null)) break;
                        if (index != TimeIndex)
                            SetIndex(EventSource.Msg, index);


                        // Enable changes from the FIR settings window use EventSource.Second
                        // rather than Msg.
                        if (cmd == MSG_TYPE.PEQ_FTEN) SetEnab(p.source == MsgSource.FirSetting ? EventSource.Second : EventSource.Msg, ops.value3);
                        if (cmd == MSG_TYPE.PEQ_FTCO) SetCode(EventSource.Msg, ops.value3);
                        if (cmd == MSG_TYPE.PEQ_FTF0) SetFreq(EventSource.Msg, ops.value3);
                        if (cmd == MSG_TYPE.PEQ_FTQS) SetQSlp(EventSource.Msg, ops.value3);
                        if (cmd == MSG_TYPE.PEQ_FTGA)
                        {
                            SetGain(EventSource.Msg, ops.value3);
                        }

                        break;
                    }
                case MSG_TYPE.PEQ_FTRC:
                    {
                        if (!(msg is ThreeValueMessage<int, int, double[]> ops)) break;
                        if ((ops.value2 >= ei.CountFt) || ((ops.value2 < 0) && !isOutPara)) break;
                        int index = (ops.value2 < 0) ? (ei.CountFt + (-ops.value2 - 1)) : (ops.value2);
                        // Coefficient arrays are accepted only for the FIR slot (external -3) when
                        // a FIR exists.
                        if (index != (ei.CountFt + 2) || (((OutPutPara)ei).fir == null)) break;
                        if (index != TimeIndex)
                            SetIndex(EventSource.Msg, index);

                        SetFirHn(p.source == MsgSource.FirSetting ? EventSource.Second : EventSource.Msg, ops.value3);
                        break;
                    }
                case MSG_TYPE.PEQ_MORP:
                    SentEvent_CalcHn();
                    break;
                case MSG_TYPE.PEQ_WAVE:
                    {
                        if (!(msg is ThreeValueMessage<int, int, WaveChan> ops)) break;
                        ThreeValueMessage<int, int, WaveChan> threeValue = (ThreeValueMessage<int, int, WaveChan>)msg;
                        // value2 tells what changed on another channel: 0 everything, 1 average
                        // gain, 2 delay, 3 filter curve. These match the codes that SentWaveChan
                        // receives from ParaUpdata, SetAv__, SetDely and SetPass. This page's own
                        // broadcasts carry chan and are skipped.
                        if (chan != threeValue.value1)
                        {
                            if (threeValue.value2 == 0) sumWave.SetAll(threeValue.value1, threeValue.value3.AvGain_, threeValue.value3.AvDelay, threeValue.value3.FtGain_, threeValue.value3.FtPhase);
                            if (1 == threeValue.value2) sumWave.SetAvGain_(threeValue.value1, threeValue.value3.AvGain_);
                            if (2 == threeValue.value2) sumWave.SetAvDelay(threeValue.value1, threeValue.value3.AvDelay);
                            if (3 == threeValue.value2) sumWave.SetWaveFt(threeValue.value1, threeValue.value3.FtGain_, threeValue.value3.FtPhase);
                            ReDraw();
                        }
                        break;
                    }
                default:
                    break;
            }
            return 0;
        }
        public virtual void RefreshAV()
        {
        }
        /// <summary>
        /// Renders all curves into a bitmap one pixel wider and taller than pw.Curve and hands it
        /// to pw. The bitmap is disposed as soon as pw.ReDraw returns.
        /// </summary>
        protected void ReDraw()
        {
            if (InvokeRequired == true)
            {
                CallBackPara callBack = new CallBackPara(ReDraw);
                Invoke(callBack);
                return;
            }
            if (!enReDraw) return;
            Bitmap bitmap = new Bitmap(pw.Curve.Width + 1, pw.Curve.Height + 1);
            Graphics graphics = Graphics.FromImage(bitmap);
            sumWave.DrawMage(graphics, TimeIndex, chan);
            pw.ReDraw(bitmap);
            graphics.Dispose();
            bitmap.Dispose();
        }
        /// <summary>
        /// Callback given to FormViewOption. It recomputes one channel's summed curve and redraws.
        /// </summary>
        protected void Draw(int ch)
        {
            if (InvokeRequired == true)
            {
                CallBackParaInt callBack = new CallBackParaInt(Draw);
                Invoke(callBack, ch);
                return;
            }
            sumWave.WaveCh[ch].CalcSumChan();
            ReDraw();
        }
        /// <summary>
        /// Maps panel codes to setters. First_ and Second name which of two paired controls made
        /// the change, so only the other one is written back. Code 100 (panelAv__) updates
        /// panelFadr, and 105 (the fader) updates panelAv__. Likewise 103 (panelDelS) updates
        /// panelDelM, and 104 (panelDelM) updates panelDelS.
        /// </summary>
        protected void ChangeObj(int code, float value)
        {
            if (code == 100) SetAv__(EventSource.First_, value);
            if (code == 105) SetAv__(EventSource.Second, value);
            if (code == 103) SetDely(EventSource.First_, value);
            if (code == 104) SetDely(EventSource.Second, value);
            if (code == 200) SetFreq(EventSource.First_, value);
            if (code == 202) SetGain(EventSource.First_, value);
            if (code == 201) SetQSlp(EventSource.First_, value);
        }

        protected void SetAv__(EventSource es, float val)
        {
            if (InvokeRequired == true)
            {
                DelegateFloat callBack = new DelegateFloat(SetAv__);
                Invoke(callBack, es, val);
                return;
            }
            // An unchanged value returns before anything is sent, so a repeated value reaches
            // neither the device nor the other pages.
            if (ei.gain.gain == val) return;
            ei.gain.gain = val;
            sumWave.SetAvGain_(chan, val);
            if (es != EventSource.First_) panelAv__.Value = val;
            if (es != EventSource.Second) panelFadr.Value = val;
            ReDraw();
            // The device is updated after ei, because it is told only which field changed
            // (OpGain_) and which channel.
            Device.UpdataGain(dest, 0, chan, GainOp.OpGain_);
            // Broadcasting is skipped when es is the zero EventSource value. MessageProcess passes
            // EventSource.Msg for changes that arrive from other pages.
            if (es != 0)
            {
                var tvf = new TwoValueMessage<int, float>(chan, val);
                var p2p0 = new P2P(MsgSource);
                MessageEvent?.BeginInvoke(p2p0, MSG_TYPE.PEQ_AV__, tvf, null, null);
            }
            // The wave update (code 1) is sent for every source, including message-driven ones.
            SentWaveChan(1);
        }
        /// <summary>
        /// Same flow as SetAv__, with code 2 for the wave update. The one delay value feeds both
        /// delay panels.
        /// </summary>
        protected void SetDely(EventSource es, float val)
        {
            if (InvokeRequired == true)
            {
                DelegateFloat callBack = new DelegateFloat(SetDely);
                Invoke(callBack, es, val);
                return;
            }
            if (ei.gain.delay == val) return;
            ei.gain.delay = val;
            sumWave.SetAvDelay(chan, val);
            if (es != EventSource.First_) panelDelS.Value = val;
            if (es != EventSource.Second) panelDelM.Value = val;
            ReDraw();
            Device.UpdataGain(dest, 0, chan, GainOp.OpDelay);
            if (es != 0)
            {
                var tvf = new TwoValueMessage<int, float>(chan, val);
                var p2p0 = new P2P(MsgSource);
                MessageEvent?.BeginInvoke(p2p0, MSG_TYPE.PEQ_DELY, tvf, null, null);
            }
            SentWaveChan(2);
        }
        /// <summary>
        /// No equality check here. The float is truncated to a byte, so 1.0 gives 1, and
        /// UpdataBtnMute checks for exactly 1.
        /// </summary>
        protected void SetMute(EventSource es, float val)
        {
            if (InvokeRequired == true)
            {
                DelegateFloat callBack = new DelegateFloat(SetMute);
                Invoke(callBack, es, val);
                return;
            }
            ei.gain.mute = (byte)val;
            UpdataBtnMute();
            Device.UpdataGain(dest, 0, chan, GainOp.OpMute_);
            if (es != 0)
            {
                var tvf = new TwoValueMessage<int, float>(chan, val);
                var p2p0 = new P2P(MsgSource);
                MessageEvent?.BeginInvoke(p2p0, MSG_TYPE.PEQ_MUTE, tvf, null, null);
            }

        }
        /// <summary>
        /// Same flow as SetMute, for polarity.
        /// </summary>
        protected void SetPhas(EventSource es, float val)
        {
            if (InvokeRequired == true)
            {
                DelegateFloat callBack = new DelegateFloat(SetPhas);
                Invoke(callBack, es, val);
                return;
            }
            ei.gain.phase = (byte)(val);
            UpdataBtnPhase();
            Device.UpdataGain(dest, 0, chan, GainOp.OpPhase);
            if (es != 0)
            {
                var tvf = new TwoValueMessage<int, float>(chan, val);
                var p2p0 = new P2P(MsgSource);
                MessageEvent?.BeginInvoke(p2p0, MSG_TYPE.PEQ_POLA, tvf, null, null);
            }
        }
        /// <summary>
        /// The broadcast carries only the channel, and receivers rebuild from SetLatencyPanel
        /// rather than from a value.
        /// </summary>
        protected void SetLatency(EventSource es, float val)
        {
            if (InvokeRequired == true)
            {
                DelegateFloat callBack = new DelegateFloat(SetLatency);
                Invoke(callBack, es, val);
                return;
            }
            ei.gain.latency = (byte)(val);
            UpdataBtnLatency();
            Device.UpdataGain(dest, 0, chan, GainOp.OpLatency);
            if (es != 0)
            {
                var tvf = new OneValueMessage<int>(chan);
                var p2p0 = new P2P(MsgSource);
                MessageEvent?.BeginInvoke(p2p0, MSG_TYPE.PEQ_LATE, tvf, null, null);
            }

        }
        /// <summary>
        /// Any nonzero val draws the bypassed curve, while ei stores the truncated byte. After the
        /// device update the change is broadcast and the wave is sent with code 3.
        /// </summary>
        protected void SetPass(EventSource es, float val)
        {
            if (InvokeRequired == true)
            {
                DelegateFloat callBack = new DelegateFloat(SetPass);
                Invoke(callBack, es, val);
                return;
            }
            ei.gain.bypass = (byte)(val);
            sumWave.Bypass = !(val == 0);
            UpdataBtnBypass();
            Device.UpdataGain(dest, 0, chan, GainOp.OpBypass);
            ReDraw();
            if (es != 0)
            {
                var tvf = new TwoValueMessage<int, float>(chan, val);
                var p2p0 = new P2P(MsgSource);
                MessageEvent?.BeginInvoke(p2p0, MSG_TYPE.PEQ_PASS, tvf, null, null);
            }
            SentWaveChan(3);
        }
        /// <summary>
        /// Display-only bypass: the curve and the button follow val, and ei and the device are not
        /// changed.
        /// </summary>
        protected void Up_Pass(EventSource es, float val)
        {
            if (InvokeRequired == true)
            {
                DelegateFloat callBack = new DelegateFloat(Up_Pass);
                Invoke(callBack, es, val);
                return;
            }
            sumWave.Bypass = !(val == 0);
            UpdataBtnBypass();
            ReDraw();
        }
        protected virtual void SetRest(EventSource es, float val)
        {

        }
        /// <summary>
        /// Selects a filter slot: it focuses its button, reloads its limits, the detail controls
        /// and the cursor, then redraws.
        /// </summary>
        protected void SetIndex(EventSource es, float val)
        {
            if (InvokeRequired == true)
            {
                DelegateFloat callBack = new DelegateFloat(SetIndex);
                Invoke(callBack, es, val);
                return;
            }
            TimeIndex = (int)val;
            panelFilter.FocusBtn((int)val);
            GetLimit();

            ChangeDel();
            ChangeCur();
            ReDraw();
            if (es != 0)
            {
                // Converts back to the external numbering used by MessageProcess. With CountFt 10,
                // slot 10 becomes -1 and slot 12 becomes -10 - 2 = ... that is, -12 - 1 + 10 = -3.
                int index = (TimeIndex < ei.CountFt) ? TimeIndex : (-TimeIndex - 1 + ei.CountFt);
                var tvf = new TwoValueMessage<int, float>(chan, index);
                var p2p0 = new P2P(MsgSource);
                MessageEvent?.BeginInvoke(p2p0, MSG_TYPE.PEQ_INDE, tvf, null, null);
            }
        }
        protected virtual void SetEnab(EventSource es, float val)
        {

        }
        protected virtual void SetCode(EventSource es, float val)
        {

        }
        protected virtual void SetFreq(EventSource es, float val)
        {

        }
        protected virtual void SetQSlp(EventSource es, float val)
        {

        }
        protected virtual void SetGain(EventSource es, float val)
        {

        }
        protected delegate void CallBackDoubleArry(EventSource es, double[] val);
        protected delegate void CallBackFloatArry(EventSource es, float[] val);
        protected virtual void SetFirHn(EventSource es, double[] val)
        {

        }
        protected virtual void SentEvent_CalcHn()
        {

        }
        protected void SetBtnPast(bool en)
        {
            if (InvokeRequired == true)
            {
                CallBackBool callBack = new CallBackBool(SetBtnPast);
                Invoke(callBack, en);
                return;
            }
            btnPast.Enabled = en;
        }
        /// <summary>
        /// Applies a pasted copy of gain and filters. Objects of another runtime type are ignored.
        /// The two texts from SetGainAndPEQ are joined and shown in one box if either is non-empty.
        /// </summary>
        protected virtual void SetPast(EventSource es, object val)
        {
            if (InvokeRequired == true)
            {
                CallBackArry callBack = new CallBackArry(SetPast);
                Invoke(callBack, es, val);
                return;
            }
            if (val == null) return;
            if (val.GetType() != ei.GetType()) return;

            ei.SetGainAndPEQ(val as ChanPara, out string txt, out string txt1);
            txt1 = txt + txt1;
            if (!string.IsNullOrEmpty(txt1)) MessageBoxEx.Show(txt1);

            ParaUpdata();
            SentWaveChan(0);
            // After the reload, the whole gain block is pushed, then every filter slot one by one.
            // TimeIndex serves as the counter over panelFilter.CountBt, then the FIR is pushed.
            Device.UpdataGain(dest, 0, chan, GainOp.OpAll__);
            TimeIndex = 0;
            while (TimeIndex < panelFilter.CountBt)
            {
                Device.UpdataFilter(dest, 0, chan, TimeIndex);
                ++TimeIndex;
            }
            Device.UpdataFir(dest, 0, chan, 1);
            // On output pages the mute state is broadcast explicitly, because it changed without
            // going through SetMute.
            if (isOutPara)
            {
                var tvf1 = new TwoValueMessage<int, float>(chan, ei.gain.mute);
                var p2p1 = new P2P(MsgSource);
                MessageEvent?.BeginInvoke(p2p1, MSG_TYPE.PEQ_MUTE, tvf1, null, null);
            }
            // The loop moved the selection, so it is cleared and no filter is selected afterwards.
            TimeIndex = -1;
        }
        /// <summary>
        /// Like SetPast but for filters only: the gain block is neither pushed nor is mute
        /// broadcast.
        /// </summary>
        protected virtual void SetPastPEQ(EventSource es, object val)
        {
            if (InvokeRequired == true)
            {
                CallBackArry callBack = new CallBackArry(SetPastPEQ);
                Invoke(callBack, es, val);
                return;
            }
            if (val == null) return;
            if (val.GetType() != ei.GetType()) return;

            ei.SetPEQ(val as ChanPara, out string txt, out string txt1);
            txt1 = txt + txt1;
            if (!string.IsNullOrEmpty(txt1)) MessageBoxEx.Show(txt1);
            ParaUpdata();
            SentWaveChan(0);

            TimeIndex = 0;
            while (TimeIndex < panelFilter.CountBt)
            {
                Device.UpdataFilter(dest, 0, chan, TimeIndex);
                ++TimeIndex;
            }
            Device.UpdataFir(dest, 0, chan, 1);
            TimeIndex = -1;
        }
        /// <summary>
        /// The fader and the gain panel both show the same gain value.
        /// </summary>
        protected void UpdataGain()
        {
            panelFadr.Value = ei.gain.gain;
            panelAv__.Value = ei.gain.gain;
        }
        protected void UpDataDelay()
        {
            panelDelS.Value = ei.gain.delay;
            panelDelM.Value = ei.gain.delay;
        }
        protected void UpdataBtnPhase()
        {
            // Only a stored value of exactly 1 shows as checked.
            btnPhase.Checked = (ei.gain.phase == 1);
        }
        public void UpdataBtnMute()
        {
            btnMute.Checked = (ei.gain.mute == 1);
        }

        public void UpdataBtnLatency()
        {
            if (btnLatency == null) return;
            btnLatency.Checked = (ei.gain.latency == 1);
        }
        /// <summary>
        /// Sends the opposite of the button's current Checked state. The button is then set from ei
        /// by UpdataBtnPhase, and the same holds for the mute, latency and bypass handlers.
        /// </summary>
        protected void ButtonPhase_Click(object sender, EventArgs e)
        {
            SetPhas(EventSource.First_, (((ButtonCheck)sender).Checked) ? 0 : 1);
        }
        protected void ButtonMute_Click(object sender, EventArgs e)
        {
            SetMute(EventSource.First_, (((ButtonCheck)sender).Checked) ? 0 : 1);
        }
        protected void ButtonLatency_Click(object sender, EventArgs e)
        {
            SetLatency(EventSource.First_, (((ButtonCheck)sender).Checked) ? 0 : 1);
        }
        protected void BtnBypass_Click(object sender, EventArgs e)
        {
            SetPass(EventSource.First_, (((ButtonCheck)sender).Checked) ? 0 : 1);
        }
        protected void UpdataBtnBypass()
        {
            ButtonCheck ctrl = btnBypass;
            // The is-check also matches types derived from Gain. For those the button is disabled
            // and its Checked state is left as it was.
            if (ei.gain is Gain)
            {
                ctrl.Enabled = false;
            }
            else
            {
                ctrl.Checked = (ei.gain.bypass == 1);
                ctrl.Enabled = true;
            }
        }
        /// <summary>
        /// Reset is entirely up to the SetRest override; the base does nothing.
        /// </summary>
        protected void BtnReset_Click(object sender, EventArgs e)
        {
            SetRest(EventSource.First_, 1);
        }
        /// <summary>
        /// Empties the detail strip, leaving no filter controls visible.
        /// </summary>
        protected void ChangeDelAllHide()
        {
            btn_enable.Hide();
            btn_fcode.Hide();
            btnFIRImpt.Hide();
            btnFIRExpt.Hide();
            panelFreq.Hide();
            panelQSlp.Hide();
            panelGain.Hide();
            labelType.Hide();
            labelFreq.Hide();
            labelSlop.Hide();
            labelQVal.Hide();
            labelGain.Hide();
        }
        /// <summary>
        /// Reads FtArryIIR[TimeIndex], so TimeIndex must be an IIR slot. panelQSlp stays shown in
        /// every case, with the slope label when the filter type uses a slope and the Q label
        /// otherwise. The gain panel and its label appear only for types that use gain.
        /// </summary>
        protected void ChangeDelIIR()
        {
            btn_enable.Show();
            btn_fcode.Show();
            btnFIRImpt.Hide();
            btnFIRExpt.Hide();
            panelFreq.Show();
            panelQSlp.Show();
            labelType.Show();
            labelFreq.Show();
            FilterIIR data = ei.FtArryIIR[TimeIndex];
            labelSlop.Visible = data.IsUseSlop();
            labelQVal.Visible = !(data.IsUseSlop());
            panelGain.Visible = data.IsUseGain();
            labelGain.Visible = data.IsUseGain();

            btn_enable.Checked = (data.enable == 1);
            btn_fcode.Text = data.GetName();
            panelFreq.Value = data.f0;
            panelQSlp.Value = data.SlopeOrQ;
            panelGain.Value = data.gain;
        }
        /// <summary>
        /// HL filters edit frequency and slope only; gain is hidden.
        /// </summary>
        protected void ChangeDelHLC(FilterHLCBass filter)
        {
            btn_enable.Show();
            btn_fcode.Show();
            btnFIRImpt.Hide();
            btnFIRExpt.Hide();
            panelFreq.Show();
            panelQSlp.Show();
            panelGain.Hide();
            labelType.Show();
            labelFreq.Show();
            labelSlop.Show();
            labelQVal.Hide();
            labelGain.Hide();

            btn_enable.Checked = (filter.enable == 1);
            btn_fcode.Text = filter.GetName();
            panelFreq.Value = filter.f0;
            panelQSlp.Value = filter.slope;
        }
        /// <summary>
        /// A FIR slot shows only enable and the FIR button, whose click opens the FIR settings
        /// window.
        /// </summary>
        protected void ChangeDelFir(FilterFir filter)
        {
            btnFIRImpt.Show();
            btnFIRExpt.Hide();
            btn_enable.Show();
            btn_fcode.Hide();
            panelFreq.Hide();
            panelQSlp.Hide();
            panelGain.Hide();
            labelType.Hide();
            labelFreq.Hide();
            labelSlop.Hide();
            labelQVal.Hide();
            labelGain.Hide();

            btn_enable.Checked = (filter.enable == 1);
        }
        /// <summary>
        /// Shows enable and a gain value only.
        /// </summary>
        protected void ChangeDelFirDescribe(FirDescribe filter)
        {
            btnFIRImpt.Hide();
            btnFIRExpt.Hide();
            btn_enable.Show();
            btn_fcode.Hide();
            panelFreq.Hide();
            panelQSlp.Hide();
            panelGain.Show();
            labelType.Hide();
            labelFreq.Hide();
            labelSlop.Hide();
            labelQVal.Hide();
            labelGain.Show();

            btn_enable.Checked = (filter.enable == 1);
            panelGain.Value = filter.gain;
        }
        /// <summary>
        /// Shows enable, frequency and gain, with no type or slope.
        /// </summary>
        protected void ChangeDelContour(FilterLFContour filter)
        {
            btnFIRImpt.Hide();
            btnFIRExpt.Hide();
            btn_enable.Show();
            btn_fcode.Hide();
            panelFreq.Show();
            panelQSlp.Hide();
            panelGain.Show();
            labelType.Hide();
            labelFreq.Show();
            labelSlop.Hide();
            labelQVal.Hide();
            labelGain.Show();

            btn_enable.Checked = (filter.enable == 1);
            panelFreq.Value = filter.f0;
            panelGain.Value = filter.gain;
        }
        /// <summary>
        /// panelGain is reused to show ratio, with the gain label.
        /// </summary>
        protected void ChangeDelFactor(FilterZoomFactor filter)
        {
            btnFIRImpt.Hide();
            btnFIRExpt.Hide();
            btn_enable.Show();
            btn_fcode.Hide();
            panelFreq.Hide();
            panelQSlp.Hide();
            panelGain.Show();
            labelType.Hide();
            labelFreq.Hide();
            labelSlop.Hide();
            labelQVal.Hide();
            labelGain.Show();

            btn_enable.Checked = (filter.enable == 1);
            panelGain.Value = filter.ratio;
        }
        /// <summary>
        /// Forces an immediate repaint of the detail controls.
        /// </summary>
        protected void ChangeDelRefresh()
        {
            btn_enable.Refresh();
            btn_fcode.Refresh();
            panelFreq.Refresh();
            panelQSlp.Refresh();
            panelGain.Refresh();
            labelType.Refresh();
            labelFreq.Refresh();
            labelSlop.Refresh();
            labelQVal.Refresh();
            labelGain.Refresh();
        }
        protected virtual void ChangeDel() { }
        protected virtual string GetFilterName()
        {
            return "";
        }
        protected virtual void ChangeBtnTextOrg(int no)
        {

        }
        protected virtual void ChangeCur()
        {

        }
        /// <summary>
        /// Applies only to output parameters whose HL filters are not FilterHLC2. When
        /// GetSpaceCount reports 0 for the IIR array, a disabled HL filter's button (slot CountFt
        /// or CountFt+1) is turned off; otherwise both HL buttons are enabled.
        /// </summary>
        protected void OccupyHLBtn()
        {
            OutPutPara cdh = ei as OutPutPara;
            if (cdh == null) return;
            if (cdh.FtArryHL == null) return;
            if (cdh.FtArryHL.Length == 0) return;
            if (cdh.FtArryHL[0] is FilterHLC2) return;
            int idx = ei.CountFt;
            if (DspAlgorithm.GetSpaceCount(ei.FtArryIIR) == 0)
            {
                if (!sumWave.WaveFt[idx].enable) panelFilter.SetBtn(idx, false);
                if (!sumWave.WaveFt[(idx + 1)].enable) panelFilter.SetBtn((idx + 1), false);
            }
            else
            {
                panelFilter.SetBtn(idx, true);
                panelFilter.SetBtn(idx + 1, true);
            }
        }
        /// <summary>
        /// Same precondition as OccupyHLBtn. Each IIR button is enabled unless that IIR filter is
        /// marked occupy.
        /// </summary>
        protected void OccupyBtn()
        {
            OutPutPara cdh = ei as OutPutPara;
            if (cdh == null) return;
            if (cdh.FtArryHL == null) return;
            if (cdh.FtArryHL.Length == 0) return;
            if (cdh.FtArryHL[0] is FilterHLC2) return;
            for (int i = 0; i < ei.CountFt; i++)
            {
                panelFilter.SetBtn(i, !ei.FtArryIIR[i].occupy);
            }
        }
        /// <summary>
        /// Limits an HL slope. It is clamped to 6..48 and needs one unit per 12 dB, with slopeCount
        /// = (slope + 6) / 12 (6 gives 1, 18 gives 2, 48 gives 4). Units available are those this
        /// HL filter holds plus the free IIR ones. With 2 available, 48 becomes 24. With enough
        /// units, a slope off the ftLimit step grid is rounded: with step 12, 18 becomes 24.
        /// TimeIndex must be an HL slot, because index = TimeIndex - CountFt picks FtArryHL.
        /// </summary>
        protected float CheckHLPSlope(float slope)
        {
            OutPutPara cdh = ei as OutPutPara;
            if (cdh == null) return slope;
            if (cdh.FtArryHL == null) return slope;
            if (cdh.FtArryHL.Length == 0) return slope;
            if (cdh.FtArryHL[0] is FilterHLC2) return slope;
            if (slope > 48) slope = 48;
            if (slope < 6) slope = 6;
            int index = TimeIndex - ei.CountFt;
            int occupy = cdh.FtArryHL[index].GetOccupyCount() + DspAlgorithm.GetSpaceCount(ei.FtArryIIR);
            int slopeCount = ((int)slope + 6) / 12;
            if (occupy < slopeCount)
            {
                slope = occupy * 12;
            }
            else if ((int)slope % (int)ftLimit.sa.step != 0)
            {
                slope = slopeCount * 12;
            }
            return slope;
        }
        protected virtual void GetLimit()
        {

        }
        protected virtual void GetCurve()
        {

        }

        /// <summary>
        /// Tells other pages this channel's curve data changed. cmd is the change code that
        /// PEQ_WAVE receivers read.
        /// </summary>
        protected void SentWaveChan(int cmd)
        {
            ThreeValueMessage<int, int, WaveChan> threeValue = new ThreeValueMessage<int, int, WaveChan>(chan, cmd, sumWave.WaveCh[chan]);
            MessageEvent?.BeginInvoke(new P2P(MsgSource), MSG_TYPE.PEQ_WAVE, threeValue, null, null);
        }
        protected void ButtonFilter_Click(int index)
        {
            // Moves focus away from the clicked control before the selection changes.
            labelDelay.Focus();
            SetIndex(EventSource.First_, index);
        }
        /// <summary>
        /// index is not used; the enable state of the current selection follows en with source
        /// Second.
        /// </summary>
        protected void ButtonFirlter_MouseMove(int index, bool en)
        {
            SetEnab(EventSource.Second, (en) ? 1 : 0);
        }
        protected void Btn_enable_Click(object sender, EventArgs e)
        {
            SetEnab(EventSource.First_, (((ButtonCheck)sender).Checked) ? 0 : 1);
        }
        /// <summary>
        /// Fills the type list for the selected slot: eight IIR types, three HLC types for the HL
        /// slots, four types for the FIR slot. Other slots show nothing.
        /// </summary>
        protected void Btn_code_Click(object sender, EventArgs e)
        {
            object[] arry = null;
            if (TimeIndex < ei.CountFt)
            {
                arry = new object[]
                {
                   FilterName.GetName(17),
                   FilterName.GetName(15),
                   FilterName.GetName(16),
                   FilterName.GetName(14),
                   FilterName.GetName(12),
                   FilterName.GetName(13),
                   FilterName.GetName(11),
                   FilterName.GetName(0)
                };
            }
            else if (TimeIndex < ei.CountFt + 2 && ei is OutPutPara)
            {
                arry = new object[]
                {
                    FilterName.GetHLCName(1),
                    FilterName.GetHLCName(0),
                    FilterName.GetHLCName(2),
                };

            }
            else if (TimeIndex == ei.CountFt + 2 && ei is OutPutPara)
            {
                arry = new object[]
                {
                   FilterName.GetName(15),
                   FilterName.GetName(16),
                   FilterName.GetName(14),
                   FilterName.GetName(13),
                };
            }
            if (arry == null) return;
            listBox_code.Items.Clear();
            listBox_code.Items.AddRange(arry);
            listBox_code.Size = new Size(110, listBox_code.ItemHeight * listBox_code.Items.Count);
            // The list opens upward so its bottom edge lands 28 px into groupBoxDel, where
            // btn_fcode starts. With 8 items at 19 px, the top is groupBoxDel.Y - 124.
            listBox_code.Location = new Point(groupBoxDel.Location.X + btn_fcode.Location.X, groupBoxDel.Location.Y - listBox_code.ItemHeight * listBox_code.Items.Count + 28);
            listBox_code.Show();
            listBox_code.BringToFront();
        }
        protected void BtnFIRImport_Click(object sender, EventArgs e)
        {
            if (!isOutPara || ((OutPutPara)ei).fir == null) return;
            FilterFir data = ((OutPutPara)ei).fir;
            ImExportBinary impExp = new ImExportBinary();
            int cot = data.Count;
            // Count and SampleRate are passed by ref, so the file can change the sample rate this
            // page uses.
            var re = impExp.ImportFIR(ref cot, ref SampleRate);
            switch (re)
            {

                case ImExResult.OK:
                    double d = Math.Pow(2, 24);
                    double[] Hn = (double[])impExp.tag;
                    double[] Hf = new double[data.Count];
                    // Copies the imported taps right-aligned into an array of data.Count, leaving
                    // leading zeros when Hn is shorter. Each tap is rounded onto a 1/2^24 grid:
                    // 0.1 gives 1677721.6 + 0.5, truncated to 1677722, about 0.10000002.
                    for (int i = 0; i < Hn.Length; i++)
                    {
                        int ia = Hn.Length - 1 - i;
                        int ib = Hf.Length - 1 - i;
                        int j = (int)(Hn[ia] * d + 0.5);
                        Hf[ib] = (float)(j / d);
                    }
                    SetFirHn(EventSource.First_, Hf);
                    break;
                case ImExResult.Error:
                    MessageBoxEx.Show(impExp.message);
                    break;
                default:
                    break;

            }
        }
        /// <summary>
        /// Writes the FIR's current coefficients together with the page's sample rate.
        /// </summary>
        protected void BtnFIRExport_Click(object sender, EventArgs e)
        {
            double[] data = ((OutPutPara)ei).fir.HnDsp;
            ImExportBinary impExp = new ImExportBinary();
            impExp.tag = data;
            impExp.ExportFIR(SampleRate);
        }
        /// <summary>
        /// The window is created once and reused until it is closed. Its MessageEvent is subscribed
        /// to MessageProcess only on creation, so its PEQ_FTEN and PEQ_FTRC messages arrive with
        /// source FirSetting.
        /// </summary>
        protected void BtnFirSetting_Click(object sender, EventArgs e)
        {
            if (formFirSet == null || formFirSet.IsDisposed)
            {
                FilterFir data = ((OutPutPara)ei).fir;
                formFirSet = new FormFirSet(data.HnDsp, data.Count, SampleRate);
                formFirSet.MessageEvent += this.MessageProcess;
            }
            Form formParent = this.TopLevelControl as Form;
            // Centres the window over the top-level form, using >> 1 as halving.
            int X = formParent.Location.X + ((formParent.Width - formFirSet.Width) >> 1);
            int Y = formParent.Location.Y + ((formParent.Height - formFirSet.Height) >> 1);
            formFirSet.Location = new Point(X, Y);
            formFirSet.TopLevel = true;
            formFirSet.Show();
            formFirSet.BringToFront();
        }
        /// <summary>
        /// Hides the list, then converts the chosen name to a code for the selected slot's family.
        /// With no slot selected nothing is applied. For a slot outside the three ranges, value
        /// stays 0 and SetCode still receives 0.
        /// </summary>
        protected void ListBox_fcode_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListBox ctrl = (ListBox)sender;
            btn_fcode.Focus();
            ctrl.Hide();
            ctrl.Refresh();
            if (TimeIndex < 0) return;
            float value = 0;
            string name = listBox_code.Text;
            if (TimeIndex < ei.CountFt)
            {
                value = (int)FilterName.NameToCode(name);
            }
            else if (TimeIndex < ei.CountFt + 2 && ei is OutPutPara)
            {
                value = (int)FilterName.NameToHLCCode(name);
            }
            else if (TimeIndex == ei.CountFt + 2 && ei is OutPutPara)
            {
                value = (int)FilterName.NameToCode(name);
            }
            SetCode(EventSource.First_, value);
        }
        /// <summary>
        /// Closes the list without a change once the mouse leaves it.
        /// </summary>
        protected void ListBox_focde_MouseLeave(object sender, EventArgs e)
        {
            ListBox ctrl = (ListBox)sender;
            btn_fcode.Focus();
            ctrl.Hide();
            ctrl.Refresh();
        }
        /// <summary>
        /// A right click opens a Copy and Paste menu at the click point in form coordinates. Paste
        /// is enabled only when the stored object matches ei's type. A left click first tries to
        /// grab the cursor and otherwise selects the filter under the mouse.
        /// </summary>
        protected void Contr_MouseDown(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.Right:
                    Point point = new Point(0, 0);
                    point.Offset(e.Location); point.Offset(pw.Location);
                    RightMenu rightMenu = new RightMenu();
                    rightMenu.Add(Resource.OpCopy, Menu_Click);
                    rightMenu.Add(Resource.OpPaste, Menu_Click);
                    P2P p2p = new P2P(MsgSource);
                    OneValueMessage<object> pst = new OneValueMessage<object>(null);
                    this.MessageEvent?.Invoke(p2p, MSG_TYPE.PAST_REQUEST, pst);
                    rightMenu.Items[1].Enabled = pst.value == null ? false : ei.GetType() == pst.value.GetType();
                    rightMenu.Show(this, point);
                    break;
                case MouseButtons.Left:

                    if (sumWave.Cursor_MouseDown_FindCursor(e))
                    {
                        ReDraw();
                        break;
                    }
                    int index = sumWave.Cursor_MouseDown_FindFt(e);
                    if (index != -1)
                    {
                        labelDelay.Focus();
                        SetIndex(EventSource.First_, index);
                        break;
                    }
                    break;
            }
        }
        /// <summary>
        /// Applies the last position before the cursor is released, then redraws.
        /// </summary>
        protected void Contr_MouseUp(object sender, MouseEventArgs e)
        {
            Contr_Move(sender, e);
            sumWave.Cursor_MouseUp();
            ReDraw();
        }
        protected void Contr_MouseMove(object sender, MouseEventArgs e)
        {
            Contr_Move(sender, e);
        }
        protected virtual void Contr_Move(object sender, MouseEventArgs e)
        {

        }
        /// <summary>
        /// Cursor_Move may change filter through ref. When it reports a change, the panels show the
        /// new values and frequency, gain and Q or slope are broadcast with the external index.
        /// </summary>
        protected bool Contr_Move_IIR(MouseEventArgs e, FilterIIR filter)
        {
            bool en = sumWave.Cursor_Move(ref filter, ftLimit, e);
            if (en)
            {
                panelFreq.Value = filter.f0;
                panelGain.Value = filter.gain;
                panelQSlp.Value = filter.SlopeOrQ;
                int index = (TimeIndex < ei.CountFt) ? TimeIndex : (-TimeIndex - 1 + ei.CountFt);
                P2P p2p = new P2P(MsgSource);
                var td = new ThreeValueMessage<int, int, float>(chan, index, filter.f0);
                MessageEvent?.BeginInvoke(p2p, MSG_TYPE.PEQ_FTF0, td, null, null);
                td = new ThreeValueMessage<int, int, float>(chan, index, filter.gain);
                MessageEvent?.BeginInvoke(p2p, MSG_TYPE.PEQ_FTGA, td, null, null);
                td = new ThreeValueMessage<int, int, float>(chan, index, filter.SlopeOrQ);
                MessageEvent?.BeginInvoke(p2p, MSG_TYPE.PEQ_FTQS, td, null, null);
            }
            return en;
        }
        /// <summary>
        /// Only frequency is dragged for HL filters, so only PEQ_FTF0 is sent.
        /// </summary>
        protected bool Contr_Move_HLC(MouseEventArgs e, FilterHLCBass filter)
        {
            bool en = sumWave.Cursor_Move(ref filter, ftLimit, e);
            if (en)
            {
                panelFreq.Value = filter.f0;
                int index = (TimeIndex < ei.CountFt) ? TimeIndex : (-TimeIndex - 1 + ei.CountFt);
                P2P p2p = new P2P(MsgSource);
                var td = new ThreeValueMessage<int, int, float>(chan, index, filter.f0);
                MessageEvent?.BeginInvoke(p2p, MSG_TYPE.PEQ_FTF0, td, null, null);
            }
            return en;
        }
        /// <summary>
        /// Only gain is dragged and sent. The index is TimeIndex as it stands, with no external
        /// conversion.
        /// </summary>
        protected bool Contr_Move_FirDescribe(MouseEventArgs e, FirDescribe filter)
        {
            bool en = sumWave.Cursor_Move(ref filter, ftLimit, e);
            if (en)
            {
                panelGain.Value = filter.gain;
                int index = TimeIndex;
                P2P p2p = new P2P(MsgSource);
                var td = new ThreeValueMessage<int, int, float>(chan, index, filter.gain);
                MessageEvent?.BeginInvoke(p2p, MSG_TYPE.PEQ_FTGA, td, null, null);
            }
            return en;
        }
        /// <summary>
        /// Frequency and gain panels are both updated, but only gain is broadcast.
        /// </summary>
        protected bool Contr_Move_Contour(MouseEventArgs e, FilterLFContour filter)
        {
            bool en = sumWave.Cursor_Move(ref filter, ftLimit, e);
            if (en)
            {
                panelFreq.Value = filter.f0;
                panelGain.Value = filter.gain;
                int index = TimeIndex;
                P2P p2p = new P2P(MsgSource);
                var td = new ThreeValueMessage<int, int, float>(chan, index, filter.gain);
                MessageEvent?.BeginInvoke(p2p, MSG_TYPE.PEQ_FTGA, td, null, null);
            }
            return en;
        }
        protected bool Contr_Move_Factor(MouseEventArgs e, FilterZoomFactor filter)
        {
            bool en = sumWave.Cursor_Move(ref filter, ftLimit, e);
            if (en)
            {
                panelGain.Value = filter.ratio;
                int index = TimeIndex;
                P2P p2p = new P2P(MsgSource);
                var td = new ThreeValueMessage<int, int, float>(chan, index, filter.ratio);
                MessageEvent?.BeginInvoke(p2p, MSG_TYPE.PEQ_FTGA, td, null, null);
            }
            return en;
        }
        /// <summary>
        /// Tells the items apart by comparing their text with the current resource strings. Copy
        /// sends a clone of ei. Paste sends the channel as PAST_PEQ, the filters-only paste, unlike
        /// btnPast, which sends PAST.
        /// </summary>
        protected void Menu_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menu = (ToolStripMenuItem)sender;
            P2P p2p = new P2P(MsgSource);
            if (menu.Text == Resource.OpCopy)
            {
                ChanPara copy = ei.Clone() as ChanPara;
                MessageEvent?.Invoke(p2p, MSG_TYPE.COPY, new OneValueMessage<object>(copy));
            }
            else if (menu.Text == Resource.OpPaste)
            {
                var cd = new OneValueMessage<int>(chan);
                MessageEvent?.Invoke(p2p, MSG_TYPE.PAST_PEQ, cd);
            }
        }
        /// <summary>
        /// Re-enables drawing and lays the form out again for the new size.
        /// </summary>
        protected void Form1_SizeChanged(object sender, EventArgs e)
        {
            enReDraw = true;
            ControlUpdata();
        }
        protected FormFirSet formFirSet = null;
        /// <summary>
        /// Serializes the channel into bytes and a file type, then writes them out.
        /// </summary>
        private void BtnExpt_Click(object sender, EventArgs e)
        {
            byte[] bt = null;
            ImExportBinary dsk = new ImExportBinary();
            ExportBlock.GetBytes(ei, chan, false, ref bt, ref dsk.type);
            dsk.tag = bt;
            dsk.Export();
        }
        /// <summary>
        /// Restricts the file type to this kind of channel and parses the bytes. Instead of
        /// applying the result, it sends IMPORT with the channel, so the receiver applies it.
        /// </summary>
        protected virtual void BtnImpt_Click(object sender, EventArgs e)
        {
            ImExportBinary dsk = new ImExportBinary();
            ExportBlock.GetType(ei, false, ref dsk.type);
            if (!dsk.Import()) return;
            if (dsk.tag == null) return;
            ChanPara tchk = ExportBlock.ArrayToData((byte[])dsk.tag, !isOutPara);
            if (tchk == null) return;
            P2P p2p = new P2P(MsgSource);
            var too = new TwoValueMessage<int, ChanPara>(chan, tchk);
            MessageEvent?.Invoke(p2p, MSG_TYPE.IMPORT, too);
        }
        private void BtnCopy_Click(object sender, EventArgs e)
        {
            P2P p2p = new P2P(MsgSource);
            MessageEvent?.Invoke(p2p, MSG_TYPE.COPY, new OneValueMessage<object>(ei.Clone()));
        }
        /// <summary>
        /// Sends only the channel; the receiver supplies the stored copy.
        /// </summary>
        private void BtnPast_Click(object sender, EventArgs e)
        {
            P2P p2p = new P2P(MsgSource);
            var cd = new OneValueMessage<int>(chan);
            MessageEvent?.Invoke(p2p, MSG_TYPE.PAST, cd);
        }
        FormViewSet formViewSet = null;
        /// <summary>
        /// Reuses the window until it is closed and centres it over the top-level control. The
        /// current axis ranges are sent as ints, so 25000 stays 25000 and a fractional bound is
        /// cut. MessageEvent is assigned rather than added, so reopening does not stack handlers.
        /// </summary>
        private void BtnViewSet_Click(object sender, EventArgs e)
        {
            if (formViewSet == null || formViewSet.IsDisposed)
            {
                formViewSet = new FormViewSet();
            }
            int X = this.TopLevelControl.Location.X + ((this.TopLevelControl.Width - formViewSet.Width) >> 1);
            int Y = this.TopLevelControl.Location.Y + ((this.TopLevelControl.Height - formViewSet.Height) >> 1);
            formViewSet.Location = new Point(X, Y);
            formViewSet.TopMost = true;
            var opp = new OneValueMessage<ViewSetPara>(new ViewSetPara()
            {
                Gain_Max = (int)pw.YLMax,
                Gain_Min = (int)pw.YLMin,
                PhaseMax = (int)pw.YRMax,
                PhaseMin = (int)pw.YRMin,
                FrequMax = (int)pw.AxisMax,
                FrequMin = (int)pw.AxisMin,
            });
            formViewSet.MessageProcess(null, MSG_TYPE.VIEW_SET_PARA, opp);
            formViewSet.MessageEvent = MessageProcess;
            formViewSet.Show();
        }
        FormViewOption formViewOption = null;
        /// <summary>
        /// Shows the options as a child control of this form. Its bottom edge is placed at y = 517
        /// + 74 = 591.
        /// </summary>
        private void BtnViewOption_Click(object sender, EventArgs e)
        {
            if (formViewOption == null || formViewOption.IsDisposed)
            {
                formViewOption = new FormViewOption(eo, Draw);

            }
            formViewOption.Location = new Point(8, 517 + 74 - formViewOption.Size.Height);
            formViewOption.TopLevel = false;
            formViewOption.Parent = this;
            formViewOption.BringToFront();
            formViewOption.Show();
        }
        /// <summary>
        /// Disposes the options window and clears the field, so the next click creates a new one.
        /// </summary>
        void FormViewOptionLeave(object sender, EventArgs e)
        {
            formViewOption.Dispose();
            formViewOption = null;
        }
        /// <summary>
        /// Shared by all four link buttons. Designer TabIndex 120..123 gives channels 0..3, and
        /// clicking this page's own channel does nothing. On an output page with three outputs,
        /// channel index 2 cannot be linked, in either direction.
        /// </summary>
        private void BtnLink1_Click(object sender, EventArgs e)
        {
            ButtonCheck btn = (ButtonCheck)sender;
            bool old = btn.Checked;
            int ch = btn.TabIndex - 120;
            if (ch != chan)
            {
                if (((isOutPara) && modePara.CountOutPut == 3) && (ch == 2 || chan == 2))
                {
                    return;
                }
                // Linking (button currently unchecked) asks for confirmation first. The message
                // warns that the other channel's parameters are discarded and replaced by this
                // channel's; Cancel aborts with nothing changed.
                if (!old)
                {
                    string str = $"是否确定将通道{ch + 1}与通道{chan + 1}关联?\n" +
                        $"通道{ch + 1}的参数将被丢弃,无法找回。\n" +
                        $"通道{chan + 1}的参数将复制到通道{ch + 1}。";
                    if (MessageBoxEx.Show(((Form)this.TopLevelControl).Bounds, str, Resource.Tips,
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                    {
                    }
                    else
                    {
                        return;
                    }

                }
                // Toggles the link, refreshes the buttons and tells the other pages. If the button
                // ends up checked, a clone of ei is sent to the product as PAST_PEQPAGE for the
                // newly linked channel.
                product.Link.Change(dest, !old, chan, ch);
                this.BtnLink_Set();
                bool ew = btn.Checked;
                var p2p = new P2P(MsgSource);
                var msg = new OneValueMessage<int>(chan);
                MessageEvent?.Invoke(p2p, MSG_TYPE.LINK_GROUP, msg);
                if (ew==true)
                {
                    var tre = new FourValueMessage<DestGrop, int, int, object>(dest,0,ch, this.ei.Clone());
                    product.MessageProcess(p2p, MSG_TYPE.PAST_PEQPAGE, tre);
                }
            }
        }
        /// <summary>
        /// A group of one or none leaves every button unchecked, this channel's own included.
        /// Otherwise each button shows whether its channel is in the group.
        /// </summary>
        private void BtnLink_Set()
        {
            int[] grp = product.Link.GetGroup(dest, this.chan);
            btnLink1.Checked = grp.Length <= 1 ? false : grp.Contains(0);
            btnLink2.Checked = grp.Length <= 1 ? false : grp.Contains(1);
            btnLink3.Checked = grp.Length <= 1 ? false : grp.Contains(2);
            btnLink4.Checked = grp.Length <= 1 ? false : grp.Contains(3);
        }
        private void FormPEQ_Click(object sender, EventArgs e)
        {
            // Clicking the form background moves focus onto the delay label.
            labelDelay.Focus();
        }
        protected virtual void Log(string txt)
        {

        }
    }
}
