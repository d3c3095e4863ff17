/*
 * Lays out one row per preset slot with a name label, four preset buttons and four environment
 * buttons, and routes every click to the delegate handed in for that operation. The wiring is done
 * afterwards through Btn_Click, ParaDelete and EnvrDelete. UpParaPage redraws the names and the
 * current preset, and MessageProcess reruns it or the button labels when a message arrives.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WindowsFormsDSP.SQLite.Dspd;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Preset page. It only offers the operations: the device page hands in its handlers
    /// (Btn_Click, ParaDelete, EnvrDelete), which run each one through PresetOpearDspd on a
    /// worker thread. Each preset slot can be called, saved, imported and exported; a built-in
    /// preset can be loaded by name; the environment slots have the same four operations.
    /// </summary>
    public partial class FormPreset : FormBase
    {
        private delegate void ModifyPara();
        private readonly ProductDspBase product;
        private FuncInt paraCall, paraSave, paraImpt, paraExpt, envrCall, envrSave, envrImpt, envrExpt;
        private FuncStr paraDefault;
        private readonly Label[] labelName = new Label[ProductDspd.ParaMaxSize];
        /// <summary>
        /// Eight buttons per slot: index slot * 8 + k holds the k-th preset operation and slot * 8
        /// + 4 + k the k-th environment operation, so the index also serves as the button's tag.
        /// </summary>
        private readonly Button[] buttons = new Button[ProductDspd.ParaMaxSize * 8];

        public FormPreset(ref ProductDspBase prod)
        {
            Location = new Point(0, 0);
            FormBorderStyle = FormBorderStyle.None;
            Dock = DockStyle.Fill;
            TopLevel = false;
            InitializeComponent();
            product = prod;
            for (int i = 0; i < ProductDspd.ParaMaxSize; i++)
            {
                // Rows are 45 pixels apart, so slot 2 sits at y = 120; its label is 5 pixels lower
                // to line up with the 35-pixel buttons.
                int y = 30 + 45 * i;
                labelName[i] = new Label();
                labelName[i].AutoSize = false;
                labelName[i].Location = new Point(10, y + 5);
                labelName[i].Size = new Size(260, 25);
                groupBoxPara.Controls.Add(labelName[i]);
                for (int k = 0; k < 4; k++)
                {
                    // Preset buttons start at x = 280 and environment buttons at x = 50, 100
                    // apart, so k = 3 lands at 580 and at 350.
                    buttons[i * 8 + k] = SlotButton(groupBoxPara, 280 + 100 * k, y, i * 8 + k);
                    buttons[i * 8 + 4 + k] = SlotButton(groupBoxEnvr, 50 + 100 * k, y, i * 8 + 4 + k);
                }
                Label le = new Label();
                le.AutoSize = true;
                le.Location = new Point(10, y + 5);
                le.Text = (i + 1).ToString();
                groupBoxEnvr.Controls.Add(le);
            }
            // The built-in preset names offered are the ones listed for this product's DSP and
            // amplifier mode.
            comboDefault.Items.AddRange(PresetFilesDspd.GetPresetFileNames(DspAndDeviceName.GetScanKey(product.DspMode, product.AmpMode)));
            // Runs after the loop because it writes the text of every button created there.
            ChangeLanguage();
            UpParaPage();
            Show();
        }
        private Button SlotButton(Control parent, int x, int y, int tag)
        {
            Button b = new Button();
            b.BackColor = Color.FromArgb(76, 83, 95);
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.ForeColor = Color.LightGray;
            b.Location = new Point(x, y);
            b.Size = new Size(90, 35);
            b.Tag = tag;
            b.Click += SlotButton_Click;
            parent.Controls.Add(b);
            return b;
        }

        /// <summary>
        /// The refresh button reads the preset names and state from the device.
        /// </summary>
        public void Btn_Click(EventHandler refresh)
        {
            // Adds to the click event rather than replacing it, so a second call makes each click
            // run both handlers.
            btnRefresh.Click += refresh;
        }
        public void ParaDelete(FuncInt call, FuncInt save, FuncInt impt, FuncInt expt, FuncStr callDefault)
        {
            paraCall = call;
            paraSave = save;
            paraImpt = impt;
            paraExpt = expt;
            paraDefault = callDefault;
        }
        public void EnvrDelete(FuncInt call, FuncInt save, FuncInt impt, FuncInt expt)
        {
            envrCall = call;
            envrSave = save;
            envrImpt = impt;
            envrExpt = expt;
        }

        /// <summary>
        /// Buttons are tagged slot * 8 + k: k 0..3 call, save, import, export a preset, k 4..7 the
        /// same for the environment.
        /// </summary>
        private void SlotButton_Click(object sender, EventArgs e)
        {
            int tag = (int)((Button)sender).Tag;
            int slot = tag / 8;
            // The array is built on each click so that delegates set after construction are used,
            // and a null delegate is skipped; tag 13 gives slot 1 and entry 5, which is
            // envrSave(1).
            FuncInt[] ops = { paraCall, paraSave, paraImpt, paraExpt, envrCall, envrSave, envrImpt, envrExpt };
            ops[tag % 8]?.Invoke(slot);
        }
        private void BtnDefault_Click(object sender, EventArgs e)
        {
            // With no selection nothing is loaded; because the combo is a drop-down list, Text is
            // the selected name.
            if (comboDefault.SelectedIndex < 0) return;
            paraDefault?.Invoke(comboDefault.Text);
        }

        /// <summary>
        /// Shows the slot names and marks the slot in use.
        /// </summary>
        public void UpParaPage()
        {
            // Can also be called from other threads; Invoke runs it on the UI thread and waits for
            // it to finish.
            if (InvokeRequired)
            {
                Invoke(new ModifyPara(UpParaPage));
                return;
            }
            ProductDspd prod = product as ProductDspd;
            ParaAreaBass pa = product.ParaArea;
            // The environment group is shown only when the mode parameters report environment
            // entries.
            groupBoxEnvr.Visible = pa != null && pa.modePara != null && pa.modePara.CountIntEnv != 0;
            for (int i = 0; i < labelName.Length; i++)
            {
                // For a product that is not a ProductDspd, the labels show only the number and
                // none is highlighted.
                string name = prod == null ? null : prod.paraName[i];
                // state.preset is zero-based, so preset 0 lights the label numbered 1.
                bool current = prod != null && prod.state.preset == i;
                labelName[i].Text = string.Format("{0}  {1}", i + 1, name);
                labelName[i].ForeColor = current ? Color.LimeGreen : Color.LightGray;
            }
        }
        private void ChangeLanguage()
        {
            string[] text = { Resource.OpLoad, Resource.OpStore, Resource.OpImport, Resource.OpExport };
            for (int i = 0; i < buttons.Length; i++)
            {
                // Every group of four buttons runs through the operations in the same order, so i
                // % 4 picks the label; button 13 gets Resource.OpStore, matching its envrSave.
                buttons[i].Text = text[i % 4];
            }
            btnRefresh.Text = Resource.Fresh;
            btnDefault.Text = Resource.OpLoad;
            groupBoxPara.Text = Resource.Presets;
            groupBoxEnvr.Text = Resource.IntputEqualizerUse;
        }

        public override int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            switch (cmd)
            {
                case MSG_TYPE.Language:
                    ChangeLanguage();
                    break;
                case MSG_TYPE.PROD_PRESET:
                    UpParaPage();
                    break;
                default:
                    break;
            }
            return 0;
        }
    }
}
