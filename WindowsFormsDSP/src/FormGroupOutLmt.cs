/*
 * Edits the RMS and peak limiter of a group's output template through seven value panels and two
 * toggle buttons. The constructor lays out the controls. ParaUpdata then reads the template's
 * LimiterRms and LimiterPeak, takes the panel ranges from the first linked device's first
 * ChannelLimit and loads the values. Each panel edit or button click writes straight into the
 * template object, then asks the group to push the whole block with UpdataRmsl or UpdataPeak.
 * Panel indexes 0 to 3 belong to the RMS limiter and 4 to 6 to the peak limiter, and the layout,
 * the enable rule and ValueChange all keep that split.
 */
using SyveTro;
using System;
using System.Drawing;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// RMS and peak limiter of a group's output template; the group copies each change to the
    /// linked channels. The ranges are those of the first linked device; with no device linked
    /// the values cannot be changed.
    /// </summary>
    public class FormGroupOutLmt : FormBase
    {
        /// <summary>
        /// Set once in the constructor; Put goes through it on every read, so the template is never
        /// cached here.
        /// </summary>
        private GroupBase group;
        private readonly ButtonCheck btnRmsl = new ButtonCheck();
        private readonly ButtonCheck btnPeak = new ButtonCheck();
        // RMS: power, attack, hold, release; peak: voltage, hold, release.
        private readonly PanelBtnUion[] panels = new PanelBtnUion[7];
        /// <summary>
        /// One caption per panel in the same index order; ChangeLanguage fills in the texts.
        /// </summary>
        private readonly Label[] labels = new Label[7];

        public FormGroupOutLmt(ref GroupBase group)
        {
            this.group = group;
            this.Text = group.Ident;
            TopLevel = false;
            BackColor = Color.FromArgb(28, 27, 23);
            Font = new Font("微软雅黑", 9F);
            // Indexed like panels: power and voltage (0 and 4) use the plain "{0}" form, and the
            // five times show at most three decimals with the unit appended, e.g. 0.25 shows as
            // "0.25S" and 1.5 as "1.5S".
            string[] fmt = { "{0}{1}", "{0:0.###}{1}", "{0:0.###}{1}", "{0:0.###}{1}", "{0}{1}", "{0:0.###}{1}", "{0:0.###}{1}" };
            string[] unit = { "W", "S", "S", "S", "V", "S", "S" };
            for (int i = 0; i < panels.Length; i++)
            {
                // Panels 0 to 3 form a row at y 60 and 4 to 6 a row at y 200, each 130 px apart
                // from x 20, e.g. panel 5 gets x = 20 + 130 * 1 = 150; its caption sits 20 px
                // above it.
                int x = i < 4 ? 20 + 130 * i : 20 + 130 * (i - 4);
                int y = i < 4 ? 60 : 200;
                labels[i] = new Label { AutoSize = true, ForeColor = Color.LightGray, Location = new Point(x, y) };
                panels[i] = new PanelBtnUion();
                panels[i].BackColor = Color.FromArgb(76, 83, 85);
                panels[i].ForeColor = SystemColors.ControlLightLight;
                panels[i].Location = new Point(x, y + 20);
                panels[i].Size = new Size(113, 35);
                // The second argument is the panel's index, the same numbering ValueChange
                // switches on.
                panels[i].SetTabIndex(100 + i, i, fmt[i], unit[i]);
                panels[i].ValueChange += ValueChange;
                Controls.Add(labels[i]);
                Controls.Add(panels[i]);
            }
            InitButton(btnRmsl, new Point(20, 20));
            InitButton(btnPeak, new Point(20, 160));
            btnRmsl.Click += BtnRmsl_Click;
            btnPeak.Click += BtnPeak_Click;
            // Runs only after all panels and buttons exist, because it sets their ranges, values
            // and Enabled state.
            ParaUpdata();
            ChangeLanguage();
            Show();
        }
        private void InitButton(ButtonCheck btn, Point location)
        {
            btn.BackColor = Color.FromArgb(76, 83, 95);
            btn.CheckedColor = Color.FromArgb(0, 127, 0);
            btn.UnCheckColor = Color.FromArgb(76, 83, 95);
            btn.FlatStyle = FlatStyle.Flat;
            btn.FlatAppearance.BorderSize = 0;
            btn.ForeColor = Color.LightGray;
            btn.Location = location;
            btn.Size = new Size(243, 30);
            Controls.Add(btn);
        }
        private OutPutPara Put { get { return group.put; } }

        /// <summary>
        /// Reloads ranges, enable state and values from the template; it can be called again
        /// whenever the template or the device links change.
        /// </summary>
        public void ParaUpdata()
        {
            LimiterRms rmsl = Put.rmsl;
            LimiterPeak peak = Put.peak;
            // With no linked device, or a device whose limits array is null, limit stays null.
            // Both buttons and all seven panels are then disabled, though the values are still
            // loaded below.
            ProductDspBase prod = group.link.Count > 0 ? group.link[0].prod : null;
            ChannelLimit limit = prod == null || prod.limits == null ? null : prod.limits[0];
            if (limit != null)
            {
                // The third argument is the step: 1 for power and voltage, 0.01 for RMS hold,
                // 0.001 for the other times. Without a limit, the panels keep whatever ranges they
                // had.
                panels[0].SetMaxMin(limit.MaxRmslPowr, limit.MinRmslPowr, 1f);
                panels[1].SetMaxMin(limit.MaxRmslAttc, limit.MinRmslAttc, 0.001f);
                panels[2].SetMaxMin(limit.MaxRmslHold, limit.MinRmslHold, 0.01f);
                panels[3].SetMaxMin(limit.MaxRmslRele, limit.MinRmslRele, 0.001f);
                panels[4].SetMaxMin(limit.MaxPeakVolt, limit.MinPeakVolt, 1f);
                panels[5].SetMaxMin(limit.MaxPeakHold, limit.MinPeakHold, 0.001f);
                panels[6].SetMaxMin(limit.MaxPeakRele, limit.MinPeakRele, 0.001f);
            }
            btnRmsl.Enabled = rmsl != null && limit != null;
            btnPeak.Enabled = peak != null && limit != null;
            for (int i = 0; i < panels.Length; i++)
            {
                // Panels 0 to 3 follow the RMS button and 4 to 6 the peak button.
                panels[i].Enabled = (i < 4 ? btnRmsl.Enabled : btnPeak.Enabled);
            }
            if (rmsl != null)
            {
                btnRmsl.Checked = rmsl.enable != 0;
                panels[0].Value = rmsl.powr;
                panels[1].Value = rmsl.atck;
                panels[2].Value = rmsl.hold;
                panels[3].Value = rmsl.rels;
            }
            if (peak != null)
            {
                btnPeak.Checked = peak.enable != 0;
                panels[4].Value = peak.volt;
                panels[5].Value = peak.hold;
                panels[6].Value = peak.rels;
            }
        }
        /// <summary>
        /// The code is the panel index. Codes 0 to 3 change the RMS block and the others the peak
        /// block; e.g. code 5 with 0.2 sets peak.hold to 0.2, then the group pushes the peak block.
        /// </summary>
        private void ValueChange(int code, float value)
        {
            if (code < 4)
            {
                LimiterRms rmsl = Put.rmsl;
                if (code == 0) rmsl.powr = value;
                if (code == 1) rmsl.atck = value;
                if (code == 2) rmsl.hold = value;
                if (code == 3) rmsl.rels = value;
                group.UpdataRmsl(EffectBuilding.Envir, 0);
            }
            else
            {
                LimiterPeak peak = Put.peak;
                if (code == 4) peak.volt = value;
                if (code == 5) peak.hold = value;
                if (code == 6) peak.rels = value;
                group.UpdataPeak(EffectBuilding.Envir, 0);
            }
        }
        private void BtnRmsl_Click(object sender, EventArgs e)
        {
            // The new enable byte is the inverse of what the button showed. The button is then set
            // again from the stored byte, so it shows the template's state whatever its own click
            // handling did.
            Put.rmsl.enable = (byte)(btnRmsl.Checked ? 0 : 1);
            btnRmsl.Checked = Put.rmsl.enable != 0;
            group.UpdataRmsl(EffectBuilding.Envir, 0);
        }
        private void BtnPeak_Click(object sender, EventArgs e)
        {
            Put.peak.enable = (byte)(btnPeak.Checked ? 0 : 1);
            btnPeak.Checked = Put.peak.enable != 0;
            group.UpdataPeak(EffectBuilding.Envir, 0);
        }
        private void ChangeLanguage()
        {
            btnRmsl.Text = Resource.LimiterRms;
            btnPeak.Text = Resource.LimiterPeak;
            string[] text = { Resource.Threshold, Resource.TimeAttack, Resource.TimeHold, Resource.TimeRele,
                Resource.Threshold, Resource.TimeHold, Resource.TimeRele };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].Text = text[i];
            }
        }
        /// <summary>
        /// Only a language change is handled here; values are reloaded only through ParaUpdata. It
        /// always returns 0.
        /// </summary>
        public override int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            if (cmd == MSG_TYPE.Language)
            {
                ChangeLanguage();
            }
            return 0;
        }
    }
}
