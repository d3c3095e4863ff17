/*
 * Shows a device's mixer from product.ParaArea.modePara.mixer and rebuilds every control whenever
 * ParaUpdata runs, which happens on construction and on the Language and UPDATAUI messages. Each
 * control carries the index of what it edits: a cross point number for MixerNM or an output number
 * for MixerRoute. Its handler writes the new value into the model, then sends that index to the
 * device through UpdataMixer. Every handler first checks that the mixer still has the expected
 * type and that the route is not locked.
 */
using SyveTro;
using System;
using System.Drawing;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Router page. A MixerNM is shown as a grid, one row per output and one column per input,
    /// each cross point with its gain, mute and phase; a MixerRoute as one source choice per
    /// output. A change goes to the device as UpdataMixer(0, cross point or output). Clicking an
    /// input or output caption jumps to that channel's EQ page. A locked route stays read-only.
    /// </summary>
    public class FormMixerNM : FormBase
    {
        /// <summary>
        /// Lets ParaUpdata re-run itself on the UI thread through Invoke.
        /// </summary>
        private delegate void ModifyPara();
        private readonly ProductDspBase product;
        /// <summary>
        /// Captured by ParaUpdata; the handlers edit this object, so a new mixer in the model is
        /// used only after the next rebuild.
        /// </summary>
        private MixerBass mixer;
        /// <summary>
        /// Set by the owner; while it is null, clicking a caption does nothing.
        /// </summary>
        public JumpPage jumpPage;
        private Panel panelGrid;

        public FormMixerNM(ref ProductDspBase prod)
        {
            Location = new Point(0, 0);
            FormBorderStyle = FormBorderStyle.None;
            TopLevel = false;
            BackColor = Color.FromArgb(28, 27, 23);
            ForeColor = Color.LightGray;
            Font = new Font("宋体", 9F);
            panelGrid = new Panel();
            panelGrid.Dock = DockStyle.Fill;
            panelGrid.AutoScroll = true;
            Controls.Add(panelGrid);
            product = prod;
            ParaUpdata();
            Show();
        }

        /// <summary>
        /// False when the page has no parameter area or no lock data.
        /// </summary>
        private bool Locked
        {
            get
            {
                ParaAreaBass pa = product.ParaArea;
                return pa != null && pa.locked != null && pa.locked.Route;
            }
        }

        public void ParaUpdata()
        {
            if (InvokeRequired)
            {
                // Invoke waits, so when a caller on another thread returns, the rebuild is
                // complete.
                Invoke(new ModifyPara(ParaUpdata));
                return;
            }
            ParaAreaBass pa = product.ParaArea;
            mixer = pa == null || pa.modePara == null ? null : pa.modePara.mixer;
            panelGrid.SuspendLayout();
            // The controls are copied out first, because disposing a control removes it from
            // panelGrid.Controls and would change the collection during the loop.
            Control[] old = new Control[panelGrid.Controls.Count];
            panelGrid.Controls.CopyTo(old, 0);
            panelGrid.Controls.Clear();
            foreach (Control c in old) c.Dispose();
            // A mixer of neither type, or no mixer at all, leaves the page empty.
            if (mixer is MixerNM nm) BuildNM(nm);
            else if (mixer is MixerRoute mr) BuildRoute(mr);
            panelGrid.ResumeLayout(true);
        }
        private LabelMixer Caption(string text, int x, int y, ButtonFuncCode code, int ch)
        {
            LabelMixer l = new LabelMixer(text);
            l.Font = new Font("宋体", 14F, FontStyle.Bold);
            l.Location = new Point(x, y);
            l.Cursor = Cursors.Hand;
            // Each caption's lambda keeps its own code and channel, so the click jumps to that
            // input or output page.
            l.Click += (s, e) => jumpPage?.Invoke(new PageClass(code, ch));
            panelGrid.Controls.Add(l);
            return l;
        }
        /// <summary>
        /// Grid layout in pixels. Example: output 2 and input 3 (o = 1, i = 2) place the gain at
        /// (90 + 130 * 2, 40 + 80 * 1) = (350, 120), mute at (350, 158) and phase at (408, 158).
        /// </summary>
        private const int cellW = 130, cellH = 80, left = 90, top = 40;
        private void BuildNM(MixerNM nm)
        {
            for (int i = 0; i < nm.CountInt; i++)
                Caption("IN" + (i + 1), left + cellW * i + 30, 5, ButtonFuncCode.IntMid, i);
            for (int o = 0; o < nm.CountOut; o++)
            {
                Caption("OUT" + (o + 1), 5, top + cellH * o + 20, ButtonFuncCode.OutPut, o);
                for (int i = 0; i < nm.CountInt; i++)
                {
                    // The cross points are stored row by row per output. Example: with CountInt 4,
                    // OUT2/IN3 (o = 1, i = 2) is entry 1 * 4 + 2 = 6.
                    int no = o * nm.CountInt + i;
                    MixerIn mi = nm.mixer[no];
                    int x = left + cellW * i, y = top + cellH * o;
                    PanelBtnUion gain = new PanelBtnUion();
                    gain.BackColor = Color.FromArgb(76, 83, 85);
                    gain.ForeColor = SystemColors.ControlLightLight;
                    gain.Location = new Point(x, y);
                    gain.Size = new Size(113, 35);
                    // The cross point number is passed here as well; GainChange uses the code it
                    // receives as the index into nm.mixer.
                    gain.SetTabIndex(100 + no, no, "{0:0.##}{1}", "dB");
                    // The gain runs from -60 to 12 dB in steps of 0.1.
                    gain.SetMaxMin(12, -60, 0.1f);
                    // The value is set before ValueChange is subscribed, so building the page
                    // sends nothing to the device.
                    gain.Value = mi.gain;
                    gain.ValueChange += GainChange;
                    panelGrid.Controls.Add(gain);
                    panelGrid.Controls.Add(CheckButton(Resource.Mute, x, y + 38, mi.mute == 1, no, Color.FromArgb(192, 43, 45), MuteClick));
                    panelGrid.Controls.Add(CheckButton("Φ", x + 58, y + 38, mi.phase == 1, no, Color.FromArgb(182, 186, 64), PhaseClick));
                }
            }
        }
        private ButtonCheck CheckButton(string text, int x, int y, bool check, int no, Color color, EventHandler click)
        {
            ButtonCheck b = new ButtonCheck();
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.UnCheckColor = Color.FromArgb(76, 83, 95);
            b.CheckedColor = color;
            b.ForeColor = Color.LightGray;
            b.Location = new Point(x, y);
            b.Size = new Size(55, 30);
            b.Text = text;
            // SetFlag reads the cross point number back from Tag.
            b.Tag = no;
            b.Checked = check;
            b.Click += click;
            return b;
        }
        private void BuildRoute(MixerRoute mr)
        {
            for (int o = 0; o < mr.CountOut; o++)
            {
                Caption("OUT" + (o + 1), 5, top + 45 * o, ButtonFuncCode.OutPut, o);
                ComboBox cb = new ComboBox();
                cb.DropDownStyle = ComboBoxStyle.DropDownList;
                // The items are the numbers 0 to 8, so a selected index equals the route value.
                for (int v = 0; v <= 8; v++) cb.Items.Add(v);
                cb.Location = new Point(left, top + 45 * o);
                // A stored route above 8 is shown as 8 without changing the model. Example: a
                // route of 12 appears as 8.
                cb.SelectedIndex = mr.route[o] > 8 ? 8 : mr.route[o];
                cb.Tag = o;
                // Subscribed after SelectedIndex is set, so the initial selection is not sent.
                cb.SelectedIndexChanged += RouteChange;
                panelGrid.Controls.Add(cb);
            }
        }
        private void GainChange(int code, float value)
        {
            MixerNM nm = mixer as MixerNM;
            // Locked, out of range or unchanged gains leave the model alone and send nothing.
            if (nm == null || code >= nm.mixer.Length || Locked || nm.mixer[code].gain == value) return;
            nm.mixer[code].gain = value;
            product.UpdataMixer(0, code);
        }
        private void MuteClick(object sender, EventArgs e)
        {
            SetFlag((ButtonCheck)sender, true);
        }
        private void PhaseClick(object sender, EventArgs e)
        {
            SetFlag((ButtonCheck)sender, false);
        }
        private void SetFlag(ButtonCheck b, bool mute)
        {
            MixerNM nm = mixer as MixerNM;
            if (nm == null || Locked) return;
            int no = (int)b.Tag;
            // The new flag is the opposite of what the button shows: a checked button gives 0, and
            // the button is then set to match the flag.
            byte v = (byte)(b.Checked ? 0 : 1);
            if (mute) nm.mixer[no].mute = v;
            else nm.mixer[no].phase = v;
            b.Checked = v == 1;
            product.UpdataMixer(0, no);
        }
        private void RouteChange(object sender, EventArgs e)
        {
            MixerRoute mr = mixer as MixerRoute;
            ComboBox cb = (ComboBox)sender;
            int o = (int)cb.Tag;
            // When SelectedIndex is set back below, the change event fires again and stops here
            // because the index and route now match.
            if (mr == null || mr.route[o] == cb.SelectedIndex) return;
            if (Locked)
            {
                // A locked route puts the combo back on the stored value.
                cb.SelectedIndex = mr.route[o];
                return;
            }
            mr.route[o] = (byte)cb.SelectedIndex;
            product.UpdataMixer(0, o);
        }

        /// <summary>
        /// Only Language and UPDATAUI rebuild the page; every other message is ignored.
        /// </summary>
        public override int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            switch (cmd)
            {
                case MSG_TYPE.Language:
                case MSG_TYPE.UPDATAUI:
                    ParaUpdata();
                    break;
                default:
                    break;
            }
            return 0;
        }
    }
}
