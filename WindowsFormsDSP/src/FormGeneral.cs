/*
 * Shows one MuteAV control per product output channel. Their count, limits, signal visibility and
 * mute state follow the product's output parameters and its scheme mode. ParaUpdata rebuilds them
 * on the UI thread, and ReChangeControls lays them out in a row with the group box and safe button
 * to the right; it runs again on every resize. Mute changes pass through SetMute in two
 * directions: message-sourced calls set the control, while clicks on a control are forwarded as
 * PEQ_MUTE messages. RefreshAV shows live current and voltage readings, but only for DSPD
 * products.
 */
using SyveTro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    public partial class FormGeneral : FormBase
    {
        /// <summary>
        /// Set only in the runtime branch of the constructor; ParaUpdataDsp and RefreshAV read it.
        /// </summary>
        private ProductDspBase product;
        private delegate void ModifyPara();
        private bool safe;
        /// <summary>
        /// Starts with the designer's muteAV1 at index 0; each list index is the channel number
        /// passed to SetMuteAV and SetMute.
        /// </summary>
        private List<MuteAV> mutes = new List<MuteAV>();

        /// <summary>
        /// 窗口初始化
        /// </summary>
        public FormGeneral(ref ProductDspBase prod)
        {
            // In the designer, only the controls are built and no product is read.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                InitializeComponent();
                mutes.Add(muteAV1);
            }
            else
            {

                this.Location = new Point(0, 0);
                this.FormBorderStyle = FormBorderStyle.None;
                this.Dock = DockStyle.Fill;
                // A non-top-level form can be placed inside another control, where it fills its
                // parent.
                TopLevel = false;
#pragma warning disable   WFDEV003
                InitializeComponent();
                mutes.Add(muteAV1);

                product = prod;
                // Channel controls are built before the form is shown.
                ParaUpdata();
                Show();
            }
        }

        /// <summary>
        /// 更新通道静音显示
        /// </summary>
        private void ParaUpdataDsp()
        {
            // If ParaArea is missing, the existing controls are left unchanged.
            OutPutPara[] po = product.ParaArea?.modePara.OutPutPart;
            if (po == null)
            {
                return;
            }

            // Each pass adds or removes at most one control until the count equals the number of
            // outputs. For example, one control and four outputs take three passes, each adding
            // one.
            do
            {
                if (mutes.Count < po.Length)
                {
                    MuteAV mav = new MuteAV();
                    Controls.Add(mav);
                    mutes.Add(mav);
                }

                // Removal is from the end, so muteAV1 at index 0 is kept.
                if (mutes.Count > po.Length)
                {
                    Controls.Remove(mutes[mutes.Count - 1]);
                    mutes.RemoveAt(mutes.Count - 1);
                }
            } while (mutes.Count != po.Length);

            // The first limit entry supplies the limits for every channel.
            int maxIC = (int)product.limits[0].MaxPeakCurr;
            int maxVC = (int)product.limits[0].MaxPeakVolt;

            // The mode sets each channel's limits and visibility. Parallel modes double the
            // current limit; for example, maxIC 20 becomes 40 in 1xPBTL. Channels the mode does
            // not list keep their earlier settings, and an unknown mode changes none.
            switch (product.SchmeMode)
            {
                case "1xPBTL":
                    SetMuteAV(0, po[0].gain.mute, maxIC * 2, maxVC, true);
                    break;
                case "1xBTL":
                    SetMuteAV(0, po[0].gain.mute, maxIC, maxVC, true);
                    break;
                case "2xBTL":
                    SetMuteAV(0, po[0].gain.mute, maxIC, maxVC, true);
                    SetMuteAV(1, po[1].gain.mute, maxIC, maxVC, false);
                    break;
                case "2xPTL":
                    SetMuteAV(0, po[0].gain.mute, maxIC * 2, maxVC, true);
                    SetMuteAV(1, po[1].gain.mute, maxIC * 2, maxVC, true);
                    break;
                case "2xSE":
                    SetMuteAV(0, po[0].gain.mute, maxIC, maxVC, true);
                    SetMuteAV(1, po[1].gain.mute, maxIC, maxVC, true);
                    break;
                case "4xSE":
                    // DSPD products hide the signal on channels 2 and 3.
                    bool vis = product is ProductDspd ? false : true;
                    SetMuteAV(0, po[0].gain.mute, maxIC, maxVC, true);
                    SetMuteAV(1, po[1].gain.mute, maxIC, maxVC, true);
                    SetMuteAV(2, po[2].gain.mute, maxIC, maxVC, vis);
                    SetMuteAV(3, po[3].gain.mute, maxIC, maxVC, vis);
                    break;
                case "2xSE+1xBTL":
                    SetMuteAV(0, po[0].gain.mute, maxIC, maxVC, true);
                    SetMuteAV(1, po[1].gain.mute, maxIC, maxVC, true);
                    SetMuteAV(2, po[2].gain.mute, maxIC, maxVC * 2, false);
                    break;
                default:
                    break;
            }

            ReChangeControls();
            ChangeLanguage();
        }
        public void ParaUpdata()
        {
            // Invoke blocks the calling thread until the rebuild finishes on the UI thread.
            if (InvokeRequired)
            {
                ModifyPara cb = new ModifyPara(ParaUpdata);
                Invoke(cb);
            }
            else
            {
                ParaUpdataDsp();
            }
        }

        public void UpOutMode()
        {
        }

        private void SetMuteAV(int chan, byte m, int a, int v, bool visible)
        {
            MuteAV mav = mutes[chan];
            mav.Margin = new Padding(10);
            mav.Chan = chan;
            mav.SignalVisible = visible;
            mav.SetLimit(a, 1, v, 2);
            // Removing the handler before adding it keeps exactly one ChangeMute subscription
            // however often the parameters are refreshed.
            mav.StatusChanged -= ChangeMute;
            mav.StatusChanged += ChangeMute;
            // Using the Msg source only updates the display, so loading parameters sends no mute
            // message back out.
            SetMute(EventSource.Msg, chan, m);
        }
        private void ReChangeControls()
        {
            int spacing = 20;
            // For example, Width 814 with two controls gives 814 / 3 - 40 = 231; anything below
            // 124 is raised to 124.
            int w = (Width) / (mutes.Count + 1) - (spacing + spacing);
            int h = Height - 50;

            if (w < 124)
            {
                w = 124;
            }

            Size s1 = MuteAV.GetSize(new Size(w, h));

            int x;

            for (int i = 0; i < mutes.Count; i++)
            {
                MuteAV a = mutes[i];
                a.Size = s1;
                // Uses each control's actual width after GetSize, so for widths of 200 the
                // controls sit at x = 10, 230, 450.
                x = spacing / 2 + (a.Width + spacing) * i;
                a.Location = new Point(x, 25);
            }

            // All controls share one size, so muteAV1's width places the group box and button just
            // right of the last control.
            x = spacing / 2 + (muteAV1.Width + spacing) * mutes.Count;

            groupBox1.Location = new Point(x, 25);
            btnSafe.Location = new Point(x, 135);
        }
        private void ChangeLanguage()
        {
            foreach (var mav in mutes)
            {
                mav.Text = Resource.Mute;
            }
        }

        public override int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            switch (cmd)
            {
                case MSG_TYPE.Language:
                    ChangeLanguage();
                    break;
                case MSG_TYPE.PEQ_MUTE:
                    // Payloads of any other type are ignored.
                    if (msg is TwoValueMessage<int, float>)
                    {
                        TwoValueMessage<int, float> twv = msg as TwoValueMessage<int, float>;
                        SetMute(EventSource.Msg, twv.value1, twv.value2);
                    }
                    break;
                default:
                    break;
            }

            return 0;
        }

        delegate void CallBackMute(EventSource es, int ch, float val);
        public void RefreshAV()
        {
            if (InvokeRequired)
            {
                // Unlike ParaUpdata, this does not wait for the UI thread.
                BeginInvoke(new Action(RefreshAV));
            }
            else
            {
                var dspClass = product.DspClass;

                // The cast below depends on this check.
                if (dspClass != DspClass.DSPD)
                {
                    return;
                }

                ProductDspd prod = (ProductDspd)product;

                switch (product.SchmeMode)
                {
                    // Bridged modes show the larger of the two raw readings, and all readings are
                    // divided by 10. For example, vout1 120 and vout2 150 in 1xPBTL show 150 * 2 /
                    // 10 = 30.
                    case "1xPBTL":
                        short v1 = prod.state.vout2 > prod.state.vout1 ? prod.state.vout2 : prod.state.vout1;
                        short a1 = prod.state.iout2 > prod.state.iout1 ? prod.state.iout2 : prod.state.iout1;
                        mutes[0].SetSignal(a1 * 2 / 10.0f, v1 * 2 / 10.0f);
                        break;

                    case "1xBTL":
                        short v2 = prod.state.vout2 > prod.state.vout1 ? prod.state.vout2 : prod.state.vout1;
                        short a2 = prod.state.iout2 > prod.state.iout1 ? prod.state.iout2 : prod.state.iout1;
                        mutes[0].SetSignal(a2 / 10.0f, v2 * 2 / 10.0f);
                        break;

                    case "2xBTL":
                        short v3 = prod.state.vout2 > prod.state.vout1 ? prod.state.vout2 : prod.state.vout1;
                        short a3 = prod.state.iout2 > prod.state.iout1 ? prod.state.iout2 : prod.state.iout1;
                        mutes[0].SetSignal(a3 / 10.0f, v3 * 2 / 10.0f);
                        break;

                    case "2xPTL":
                        mutes[0].SetSignal(prod.state.iout1 * 2 / 10.0f, prod.state.vout1 / 10.0f);
                        mutes[1].SetSignal(prod.state.iout2 * 2 / 10.0f, prod.state.vout2 / 10.0f);
                        break;

                    case "2xSE":
                    // Only the first two channels are updated, so the third control keeps its last
                    // reading.
                    case "2xSE+1xBTL":
                        mutes[0].SetSignal(prod.state.iout1 / 10.0f, prod.state.vout1 / 10.0f);
                        mutes[1].SetSignal(prod.state.iout2 / 10.0f, prod.state.vout2 / 10.0f);
                        break;

                    default:
                        break;
                }
            }
        }
        void ChangeMute(int ch, bool val)
        {
            // A click is sent out as a message rather than applied directly here.
            SetMute(EventSource.First_, ch, val ? 1 : 0);
        }
        private void SetMute(EventSource es, int ch, float val)
        {
            if (InvokeRequired)
            {
                CallBackMute cb = new CallBackMute(SetMute);
                Invoke(cb, es, ch, val);
            }
            else
            {
                // Channels outside the list are ignored in both directions.
                if (ch < 0)
                {
                    return;
                }

                if (ch >= mutes.Count)
                {
                    return;
                }

                if (es == EventSource.Msg)
                {
                    mutes[ch].Mute = val != 0;
                }
                else
                {
                    TwoValueMessage<int, float> tfm = new TwoValueMessage<int, float>(ch, val);
                    // BeginInvoke on the delegate queues the notification without waiting for the
                    // handlers.
                    MessageEvent?.BeginInvoke(new P2P(MsgSource.General), MSG_TYPE.PEQ_MUTE, tfm, null, null);
                }
            }
        }

        private void ButtonSafe_Click(object sender, EventArgs e)
        {
            Button b = (Button)sender;
            // The flag only toggles the button colour.
            safe = !safe;

            Color color = Color.FromArgb(93, 80, 57);
            if (safe)
            {
                color = Color.FromArgb(198, 147, 36);
            }

            b.BackColor = color;
            b.FlatAppearance.MouseDownBackColor = color;
            b.FlatAppearance.MouseOverBackColor = color;
        }
        private void FormGeneral_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void FormGeneral_Resize(object sender, EventArgs e)
        {
            ReChangeControls();
        }
    }
}
