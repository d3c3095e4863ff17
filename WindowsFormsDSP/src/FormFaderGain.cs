/*
 * Builds a scrolling row of faders, one for each channel of the four groups in the product's
 * current ModePara, in the order environment input, input, output pre-EQ and output. A fader
 * reports group, channel, code and value. FaderChange finds the ChanPara, lets Apply write the
 * field and choose the command and GainOp, pushes the change with product.UpdataGain and raises
 * MessageEvent. Incoming messages only redraw faders from ChanPara, because the sender has already
 * written it. Subclasses replace InitFader, ShowFader and Apply, as the delay page does.
 */
using SyveTro;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Gain page: one fader with mute and phase for every channel of every group the mode has
    /// (environment input, input, output pre-EQ, output). A fader carries its group in Group and
    /// its channel in Chan; its codes are PEQOPerator Av__, Mute and Pola, and a change goes out
    /// as FourValueMessage(group, channel, code, value) from OnlyGain.
    /// </summary>
    public class FormFaderGain : FormBase
    {
        private delegate void ModifyPara();
        protected ProductDspBase product;
        protected ModePara modePara;
        /// <summary>
        /// A subclass sets this in its constructor, after the base constructor has built the
        /// faders; it is read only in FaderChange.
        /// </summary>
        protected MsgSource msgSource = MsgSource.OnlyGain;
        protected readonly List<PictureBoxFaderGain> faders = new List<PictureBoxFaderGain>();
        protected FlowLayoutPanel panelFader;

        public FormFaderGain(ref ProductDspBase prod)
        {
            Location = new Point(0, 0);
            FormBorderStyle = FormBorderStyle.None;
            Dock = DockStyle.Fill;
            TopLevel = false;
            BackColor = Color.FromArgb(28, 27, 23);
            ForeColor = Color.LightGray;
            Font = new Font("宋体", 9F);
            panelFader = new FlowLayoutPanel();
            panelFader.Dock = DockStyle.Fill;
            panelFader.AutoScroll = true;
            panelFader.WrapContents = false;
            Controls.Add(panelFader);
            product = prod;
            // During this call the virtual InitFader and ShowFader already run in a subclass's
            // overrides, before that subclass's constructor body.
            ParaUpdata();
            Show();
        }

        /// <summary>
        /// The channel data of a fader; null when the group has no such channel.
        /// </summary>
        protected ChanPara Part(DestGrop group, int ch)
        {
            ChanPara[] parts = Parts(group);
            // Returns null for an unknown group or a channel out of range; callers then skip the
            // fader.
            return parts == null || ch < 0 || ch >= parts.Length ? null : parts[ch];
        }
        private ChanPara[] Parts(DestGrop group)
        {
            if (modePara == null) return null;
            switch (group)
            {
                case DestGrop.IntEnv: return modePara.IntEnvPart;
                case DestGrop.IntMid: return modePara.IntPutPart;
                case DestGrop.OutPre: return modePara.OutPrePart;
                case DestGrop.OutMid: return modePara.OutPutPart;
                default: return null;
            }
        }
        /// <summary>
        /// groups and groupText are matched by index.
        /// </summary>
        private static readonly DestGrop[] groups = { DestGrop.IntEnv, DestGrop.IntMid, DestGrop.OutPre, DestGrop.OutMid };
        private static readonly string[] groupText = { "ENV", "IN", "PRE", "OUT" };

        /// <summary>
        /// Builds the faders again from the product's current mode.
        /// </summary>
        public void ParaUpdata()
        {
            if (InvokeRequired)
            {
                // Invoke waits, so the faders are rebuilt when this returns.
                Invoke(new ModifyPara(ParaUpdata));
                return;
            }
            ParaAreaBass paraArea = product.ParaArea;
            modePara = paraArea == null ? null : paraArea.modePara;
            panelFader.SuspendLayout();
            // Old faders are removed and disposed, together with their FaderChange handlers,
            // before the new set is built.
            panelFader.Controls.Clear();
            foreach (PictureBoxFaderGain f in faders) f.Dispose();
            faders.Clear();
            for (int g = 0; g < groups.Length; g++)
            {
                ChanPara[] parts = Parts(groups[g]);
                for (int ch = 0; parts != null && ch < parts.Length; ch++)
                {
                    PictureBoxFaderGain f = new PictureBoxFaderGain();
                    f.Group = (int)groups[g];
                    f.Chan = ch;
                    f.Text = groupText[g];
                    f.BackColor = BackColor;
                    f.Size = new Size(113, 420);
                    f.Margin = new Padding(5);
                    // The range is set before the first value, and ValueChange is attached only
                    // after both.
                    InitFader(f);
                    ShowFader(f);
                    f.ValueChange += FaderChange;
                    faders.Add(f);
                    panelFader.Controls.Add(f);
                }
            }
            panelFader.ResumeLayout(true);
            ChangeLanguage();
        }
        protected virtual void InitFader(PictureBoxFaderGain f)
        {
            f.Code = (int)PEQOPerator.Av__;
            // Gain runs from −40 to 6 dB in 0.1 dB steps.
            f.SetMaxMin(6, -40, 0.1f, f.Code, "{0:0.#}{1}", "dB", "dB");
            f.SetKeDuLine(new float[] { 6, 0, -6, -12, -18, -24, -30, -36, -40 });
            f.VisibleB = false;
        }
        /// <summary>
        /// Sets the fader from the channel data.
        /// </summary>
        protected virtual void ShowFader(PictureBoxFaderGain f)
        {
            ChanPara cp = Part((DestGrop)f.Group, f.Chan);
            if (cp == null) return;
            f.Value = cp.gain.gain;
            f.Mute = cp.gain.mute;
            f.Phase = cp.gain.phase;
        }
        private void ChangeLanguage()
        {
            foreach (PictureBoxFaderGain f in faders) f.MuteText = Resource.Mute;
        }
        /// <summary>
        /// Writes a change into the channel data, sends it to the device and reports it to the
        /// page, which hands it on to the EQ pages and the linked channels.
        /// </summary>
        protected void FaderChange(int group, int chan, int code, float value)
        {
            ChanPara cp = Part((DestGrop)group, chan);
            // A fader whose channel no longer exists in the mode is ignored.
            if (cp == null) return;
            MSG_TYPE cmd;
            GainOp op = Apply(cp, code, value, out cmd);
            product.UpdataGain((DestGrop)group, 0, chan, op);
            FourValueMessage<int, int, int, float> msg = new FourValueMessage<int, int, int, float>(group, chan, code, value);
            MessageEvent?.BeginInvoke(new P2P(msgSource), cmd, msg, null, null);
        }
        /// <summary>
        /// Any code other than Mute and Pola counts as gain. Mute and phase are cast to byte, so
        /// 1.0 stores 1.
        /// </summary>
        protected virtual GainOp Apply(ChanPara cp, int code, float value, out MSG_TYPE cmd)
        {
            switch ((PEQOPerator)code)
            {
                case PEQOPerator.Mute:
                    cp.gain.mute = (byte)value;
                    cmd = MSG_TYPE.PEQ_MUTE;
                    return GainOp.OpMute_;
                case PEQOPerator.Pola:
                    cp.gain.phase = (byte)value;
                    cmd = MSG_TYPE.PEQ_POLA;
                    return GainOp.OpPhase;
                default:
                    cp.gain.gain = value;
                    cmd = MSG_TYPE.PEQ_AV__;
                    return GainOp.OpGain_;
            }
        }
        private delegate void CallBackFader(int group, int chan);
        /// <summary>
        /// Shows the data of one fader again; the sender has already written it.
        /// </summary>
        private void UpFader(int group, int chan)
        {
            if (InvokeRequired)
            {
                Invoke(new CallBackFader(UpFader), group, chan);
                return;
            }
            // A fader that is not found, such as after a rebuild with fewer channels, is ignored.
            PictureBoxFaderGain f = faders.Find(a => a.Group == group && a.Chan == chan);
            if (f != null) ShowFader(f);
        }
        private void UpAll()
        {
            if (InvokeRequired)
            {
                Invoke(new ModifyPara(UpAll));
                return;
            }
            foreach (PictureBoxFaderGain f in faders) ShowFader(f);
        }

        public override int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            switch (cmd)
            {
                case MSG_TYPE.Language:
                    ChangeLanguage();
                    break;
                case MSG_TYPE.UPDATAUI:
                    UpAll();
                    break;
                case MSG_TYPE.PEQ_REST:
                case MSG_TYPE.PEQ_AV__:
                case MSG_TYPE.PEQ_MUTE:
                case MSG_TYPE.PEQ_POLA:
                case MSG_TYPE.PEQ_DELY:
                    // All five commands must carry a FourValueMessage with group in value1 and
                    // channel in value2; any other payload is ignored.
                    FourValueMessage<int, int, int, float> fv = msg as FourValueMessage<int, int, int, float>;
                    if (fv != null) UpFader(fv.value1, fv.value2);
                    break;
                default:
                    break;
            }
            return 0;
        }
    }
}
