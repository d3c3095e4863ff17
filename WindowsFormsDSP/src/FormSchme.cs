/*
 * Shows a DSP product's signal flow as block buttons joined by drawn lines. Setting Product or
 * calling ParaUpdata runs BuildingSchemeButton. It reads the product's ModePara, decides which
 * block types exist, gives each a column, recreates the buttons and calls ChangeSchemeButton. That
 * method picks one Scheme layout by input and output counts, positions the buttons and redraws the
 * lines into a bitmap behind them. Resizing reruns only the layout. Clicks open dialogs, toggle
 * the AB mixer or ask the host to change page through jumpPage. The right-click menu on speaker
 * buttons exchanges channel data through MessageEvent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    public partial class FormSchme : FormBase
    {

        /// <summary>
        /// Parameterless delegate that exists so ParaUpdata can hand itself to Invoke when it is
        /// called from a thread other than the UI thread.
        /// </summary>
        private delegate void ModifyPara();
        /// <summary>
        /// Backing field for Product. It is passed by ref to FormParaSet and FormInput, so those
        /// dialogs get a reference to this field, not to a local copy.
        /// </summary>
        private ProductDspBase product;  
        /// <summary>
        /// ModePara cached from the product's parameter area by BuildingSchemeButton. Every layout
        /// method and every menu handler reads channel counts and OutPutPart entries from it, and
        /// ChangeSchemeButton throws while it is still null.
        /// </summary>
        private ModePara modepara;
        /// <summary>
        /// Extra signal-source and noise settings. BuildingSchemeButton sets this to null for DSPD
        /// products, and every reader or writer here checks for null first.
        /// </summary>
        private AdditionalParameters additional;
        /// <summary>
        /// True when the product's function list has an address for SignalSelect; ChangeAddiai
        /// shows the signal-source label and combo box only in that case.
        /// </summary>
        private bool EnSource;
        /// <summary>
        /// True when the function list has an address for NoiseLimit; ChangeAddiai shows the noise
        /// label and pbuNoise only in that case.
        /// </summary>
        private bool EnNoise;
        /// <summary>
        /// Created in code rather than by the designer. ChangeSchemeButton adds it to Controls
        /// after the buttons, it carries schMap as its background, and a double-click on it opens
        /// the parameter window.
        /// </summary>
        private PictureBox pictureBoxScheme;
        /// <summary>
        /// Bitmap that every layout method clears and draws into. It is reused across layouts and
        /// replaced only when the form's Size differs from the bitmap's size.
        /// </summary>
        private Bitmap schMap;
        private readonly Color lineColor = Color.Gray;
        /// <summary>
        /// Callback supplied by the host to switch to a detail page. BtnSch_Click passes it the
        /// block type and a zero-based channel, and skips the call when it is unset.
        /// </summary>
        public JumpPage jumpPage;
        FormParaSet FormParaSet;
        FormInput formInput;
        /// <summary>
        /// Divisor that turns a column number into an x position: x = width * col / visual.
        /// BuildingSchemeButton overwrites the initial 5 with the speaker column plus one, so the
        /// rightmost column sits one column width from the right edge.
        /// </summary>
        private int visual = 5;
        /// <summary>
        /// One unit per possible block type, each holding an enable flag and a column number.
        /// BuildingSchemeButton sets both, and the layouts take button and line x positions from
        /// these columns.
        /// </summary>
        private SchmeFuncUnit ENSignal = new SchmeFuncUnit();
        private SchmeFuncUnit ENIntEnv = new SchmeFuncUnit();
        private SchmeFuncUnit ENIntPre = new SchmeFuncUnit();
        private SchmeFuncUnit ENIntMid = new SchmeFuncUnit();
        private SchmeFuncUnit ENIntPst = new SchmeFuncUnit();
        private SchmeFuncUnit ENMixAB_ = new SchmeFuncUnit();
        private SchmeFuncUnit ENMixNM_ = new SchmeFuncUnit();
        private SchmeFuncUnit ENOutPre = new SchmeFuncUnit();
        private SchmeFuncUnit ENOutPut = new SchmeFuncUnit();
        private SchmeFuncUnit ENLimit_ = new SchmeFuncUnit();
        private SchmeFuncUnit ENDamp__ = new SchmeFuncUnit();
        private SchmeFuncUnit ENSpeake = new SchmeFuncUnit();
        /// <summary>
        /// Base for button TabIndex values. Per-channel buttons use BtnIndexStart + 10 * channel +
        /// a per-type offset, so tabbing walks channel by channel.
        /// </summary>
        private int BtnIndexStart = 10;

        /// <summary>
        /// Zero-based channel of the button last right-clicked; the copy, paste, import and export
        /// handlers use it to index OutPutPart.
        /// </summary>
        protected int MenuChan;
        /// <summary>
        /// Context menu for speaker buttons, created on the first right-click. Its items sit at
        /// fixed indices 0 to 3 (copy, paste, import, export), which ControlLanguage and
        /// BtnSch_MouseDown rely on.
        /// </summary>
        protected SyveTro.RightMenu menu;

        /// <summary>
        /// Every block button currently on the form, owned by this form. BuildingSchemeButton
        /// removes and disposes them before building a new set, and each layout method walks the
        /// list in creation order.
        /// </summary>
        private List<ButtonMode> listButtonMode = new List<ButtonMode>();
        public ProductDspBase Product
        {
            get
            {
                return product;
            }
            set
            {
                // Reference comparison: assigning the same product object again skips the rebuild.
                // Call ParaUpdata to refresh after the product's contents change.
                if (product == value)
                    return;
               
                product = value;
                ParaUpdata(); 
            }
        }  
        

        /// <summary>
        /// prod must be non-null, because ParaUpdata reads Product.ParaArea. Location, border,
        /// docking and TopLevel are set before InitializeComponent so the form can be embedded
        /// inside another container.
        /// </summary>
        public FormSchme(ref ProductDspBase prod)
        {
            Location = new Point(0, 0);
            FormBorderStyle = FormBorderStyle.None;
            Dock = DockStyle.Fill;
            TopLevel = false;           
            InitializeComponent();   
         
            // The picture box only enters Controls in ChangeSchemeButton, so it is never shown
            // before a layout has drawn its bitmap.
            pictureBoxScheme = new PictureBox();
            pictureBoxScheme.Location = new Point(0, 0);
            pictureBoxScheme.MouseDoubleClick += Form_MouseDoubleClick;  

            // Swaps the designer captions for resource strings. It runs before the product is set,
            // so only the fixed controls, and a menu if one exists, are translated here.
            ControlLanguage();
            pbuNoise.ValueChange += ChangeVaule;
            // Noise threshold control: value changes go to ChangeVaule, the value is shown with a
            // dB unit, and it is bounded by -80 and -120.
            pbuNoise.SetTabIndex(100, 300, "{0}{1}","dB");
            pbuNoise.SetMaxMin(-80, -120, 1);

            // product is still null here, so the setter rebuilds the scheme. The explicit
            // ParaUpdata below then rebuilds it a second time, so construction builds and lays out
            // the buttons twice.
            Product = prod;
            // Closing this page also closes any open parameter window through Form_Close.
            FormClosing += Form_Close;
            ParaUpdata();
            Show();
        }
        /// <summary>
        /// Opens the parameter-setting window when the scheme picture is double-clicked. An
        /// existing window that is not disposed is brought to the front instead, so at most one
        /// window exists.
        /// </summary>
        private void Form_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (FormParaSet != null && !FormParaSet.IsDisposed)
            {
                FormParaSet.BringToFront();
                return;
            }
            // Only ProductDspd products whose name1 contains the series marker are handled. Any
            // other product ignores the double-click without a message.
            ProductDspd prod = Product as ProductDspd;
            if (prod == null)
                return;
            if (!prod.paraArea.name1.Contains("LiteMod-SeriesMini"))
                return;
            // name0 must equal the one accepted preset identifier exactly, using ordinal string
            // Equals. Any other preset gets a tips message box that includes its name0.
            if (!"AP v1.0.0.3".Equals(prod.paraArea.name0))
            {
                MessageBoxEx.Show("此版本的预设不支持参数设置\n" + prod.paraArea.name0, Resource.Tips, MessageBoxButtons.OK);
                return;
            }
            // The window is modeless, so the reference is kept for three uses: reuse on the next
            // double-click, forwarding from ParaUpdata, and closing in Form_Close.
            FormParaSet = new FormParaSet(ref product);
            Form Parent = TopLevelControl as Form;            
            System.Drawing.Point level = new System.Drawing.Point();
            // Centers the window over the top-level form: half the size difference via >> 1, plus
            // the form's position. Example: a 1200-wide form at X 100 and a 400-wide window give
            // ((1200 - 400) >> 1) + 100 = 500.
            level.X = ((Parent.Width  - FormParaSet.Width ) >> 1) + Parent.Location.X ;
            level.Y = ((Parent.Height - FormParaSet.Height) >> 1) + Parent.Location.Y ;
            FormParaSet.Location = level;
            FormParaSet.Show();
        }
        /// <summary>
        /// Closes and disposes the modeless parameter window together with this page. The reference
        /// is then cleared so later null checks see no window.
        /// </summary>
        private void Form_Close(object sender, FormClosingEventArgs e)
        {
            if (FormParaSet != null && !FormParaSet.IsDisposed)
            {
                FormParaSet.Close();
                FormParaSet.Dispose();
                FormParaSet = null;
            }
        }

        /// <summary>
        /// Public entry point to rebuild the scheme from the current product, for example after its
        /// parameters change. It may be called from any thread.
        /// </summary>
        public void ParaUpdata()
        {
            // Controls may only be touched on the UI thread, so an off-thread call re-enters
            // through Invoke, which blocks until the rebuild has run there.
            if (InvokeRequired)
            {
                ModifyPara temp = ParaUpdata;
                Invoke(temp);
                return;
            }
            BuildingSchemeButton();
            // The open parameter window, if any, is refreshed after the scheme, so both show the
            // same product data.
            if (FormParaSet == null)
                return;
            FormParaSet.ParaUpdata();
        }

        /// <summary>
        /// Works out which blocks exist from ModePara, assigns columns, recreates all buttons and
        /// lays them out. It throws for any DspClass other than DSPD before touching a control,
        /// which leaves the previous buttons in place.
        /// </summary>
        private void BuildingSchemeButton()
        {
            ParaAreaBass area = Product.ParaArea;
            if (product.DspClass == DspClass.DSPD)
                additional = null;
            else
                throw new Exception(string.Format("未能处理的DSP型号:{0}", product.DspClass));
            modepara = area.modePara;
            // FindAddr returns -1 when a function is absent. These two flags drive only the
            // visibility of the bottom-panel controls in ChangeAddiai.
            EnSource = area.funcList.FindAddr(FuncName.SignalSelect) != -1;
            EnNoise = area.funcList.FindAddr(FuncName.NoiseLimit) != -1;


            // Each enable flag decides both whether the block takes a column and whether its
            // buttons are built. Calibration data means an input-signal block, MixerAB means an AB
            // mixer, MixerNM or MixerRoute means a routing block, and a nonzero count means a
            // per-channel block.
            ENSignal.enable = modepara.calibration != null;
            ENMixAB_.enable = modepara.mixer is MixerAB;
            ENMixNM_.enable = modepara.mixer is MixerNM || modepara.mixer is MixerRoute;
            ENIntEnv.enable = modepara.CountIntEnv != 0;
            ENIntMid.enable = modepara.CountIntMid != 0;
            ENOutPre.enable = modepara.CountOutPre != 0;
            ENOutPut.enable = modepara.CountOutPut != 0;         
            ENLimit_.enable = false;
            ENDamp__.enable = false;
            // Limiter and damping each get a column if at least one output channel has rmsl/peak
            // or damp data. Channels without that data get no button in the column.
            for (int i = 0; i < modepara.CountOutPut; i++)
            {
                if (modepara.OutPutPart[i].rmsl != null || modepara.OutPutPart[i].peak != null)
                    ENLimit_.enable = true;
                if (modepara.OutPutPart[i].damp != null)
                    ENDamp__.enable = true;
            }
            
            // The speaker column is always present, one per output channel.
            ENSpeake.enable = true;
            // Columns count from 1, left to right. An enabled unit advances the counter; a
            // disabled one reuses the previous column, where it places no button. ENSignal keeps
            // column 1 even when disabled, and the input labels take that spot. Example: with only
            // ENSignal, ENIntEnv, ENMixNM_ and ENOutPut enabled, the columns are 1, 2, 3 and 4,
            // the speakers get 5 and visual ends at 6.
            visual = 1;
            ENSignal.col = visual;
            visual += ENMixAB_.enable ? 1 : 0;
            ENMixAB_.col = visual;
            visual += ENIntEnv.enable ? 1 : 0;
            ENIntEnv.col = visual;
            visual += ENIntPre.enable ? 1 : 0;
            ENIntPre.col = visual;
            visual += ENIntMid.enable ? 1 : 0;
            ENIntMid.col = visual;
            visual += ENIntPst.enable ? 1 : 0;
            ENIntPst.col = visual;
            visual += ENMixNM_.enable ? 1 : 0;
            ENMixNM_.col = visual;
            visual += ENOutPre.enable ? 1 : 0;
            ENOutPre.col = visual;
            visual += ENOutPut.enable ? 1 : 0;
            ENOutPut.col = visual;
            visual += ENLimit_.enable ? 1 : 0;
            ENLimit_.col = visual;
            visual += ENDamp__.enable ? 1 : 0;
            ENDamp__.col = visual;
            // The final increment leaves visual one past the speaker column. With visual 6 and
            // width 1000, the speaker centers fall at 1000 * 5 / 6 = 833.
            ++visual;
            ENSpeake.col = visual;
            ++visual;

            // Old buttons are taken from the end of the list, removed from Controls and disposed
            // before new ones are made. A rebuild therefore never leaves stale or duplicate
            // buttons or their handlers behind.
            while (listButtonMode.Count > 0)
            {
                int pos = listButtonMode.Count - 1;
                Controls.Remove(listButtonMode[pos]);
                listButtonMode[pos].Dispose();
                listButtonMode.RemoveAt(pos);
            }
            // Single-instance blocks (input signal, AB mixer, routing) use Chan 0. Per-channel
            // blocks use a 1-based Chan, which BtnSch_Click and the context menu turn back into
            // 0-based indices.
            if (ENSignal.enable)
            {
                ButtonMode buttonmode = new ButtonMode();
                buttonmode.Col = ENSignal.col;
                buttonmode.Chan = 0;
                buttonmode.Func = ButtonFuncCode.IntSignal;
                // Fixed tab slots just below the per-channel range: the AB mixer gets 8 and the
                // input signal 9, so both come before channel 1's env button at 10.
                buttonmode.TabIndex = BtnIndexStart - 1;
                buttonmode.Text = BtnSignalName;
                listButtonMode.Add(buttonmode);
            }
            if (ENMixAB_.enable)
            {
                ButtonMode buttonmode = new ButtonMode();
                buttonmode.Col = ENMixAB_.col;
                buttonmode.Chan = 0;
                buttonmode.Func = ButtonFuncCode.MixAB;
                buttonmode.TabIndex = BtnIndexStart - 2;
                buttonmode.Text = BtnMixerName;
                listButtonMode.Add(buttonmode);
            }
            // Per-channel TabIndex is 10 + 10 * i + offset, where the offset is 0 for env, 2 for
            // mid, 5 for output pre and output, 6 for limiter, 7 for damp and 8 for speaker.
            // Example: the second channel (i = 1) gets output 25, limiter 26 and speaker 28.
            for (int i = 0; i < modepara.CountIntEnv; i++)
            {
                ButtonMode buttonmode = new ButtonMode();
                buttonmode.Col = ENIntEnv.col;
                buttonmode.Chan = i + 1;
                buttonmode.Func = ButtonFuncCode.IntEnv;
                buttonmode.TabIndex = BtnIndexStart + 10 * i + 0;
                buttonmode.Text = BtnIntUseName;
                listButtonMode.Add(buttonmode);
            }
            for (int i = 0; i < modepara.CountIntMid; i++)
            {
                ButtonMode buttonmode = new ButtonMode();
                buttonmode.Col = ENIntMid.col;
                buttonmode.Chan = i + 1;
                buttonmode.Func = ButtonFuncCode.IntMid;
                buttonmode.TabIndex = BtnIndexStart + 10 * i + 2;
                buttonmode.Text = BtnIntputName;
                listButtonMode.Add(buttonmode);
            }
            if (ENMixNM_.enable)
            {
                ButtonMode buttonmode = new ButtonMode();
                buttonmode.Col = ENMixNM_.col;
                buttonmode.Chan = 0;
                buttonmode.Func = ButtonFuncCode.MixNM;
                // Routing gets TabIndex 14, inside channel 1's range between its mid button (12)
                // and its output buttons (15).
                buttonmode.TabIndex = BtnIndexStart + 4;
                buttonmode.Text = BtnRouteName;
                listButtonMode.Add(buttonmode);
            }
            for (int i = 0; i < modepara.CountOutPre; i++)
            {
                ButtonMode buttonmode = new ButtonMode();
                buttonmode.Col = ENOutPre.col;
                buttonmode.Chan = i + 1;
                buttonmode.Func = ButtonFuncCode.OutPre;
                buttonmode.TabIndex = BtnIndexStart + 10 * i + 5;
                buttonmode.Text = BtnOutPreName;
                listButtonMode.Add(buttonmode);
            }
            for (int i = 0; i < modepara.CountOutPut; i++)
            {
                ButtonMode buttonmode = new ButtonMode();
                buttonmode.Col = ENOutPut.col;
                buttonmode.Chan = i + 1;
                buttonmode.Func = ButtonFuncCode.OutPut;
                buttonmode.TabIndex = BtnIndexStart + 10 * i + 5;
                buttonmode.Text = BtnOutputName;
                listButtonMode.Add(buttonmode);
            }
            // Limiter and damping buttons exist only for channels that have the data, so their
            // Chan values may skip numbers.
            for (int i = 0; i < modepara.CountOutPut; i++)
            {
                if (modepara.OutPutPart[i].rmsl != null || modepara.OutPutPart[i].peak != null)
                {
                    ButtonMode buttonmode = new ButtonMode();
                    buttonmode.Col = ENLimit_.col;
                    buttonmode.Chan = i + 1;
                    buttonmode.Func = ButtonFuncCode.Limiter;
                    buttonmode.TabIndex = BtnIndexStart + 10 * i + 6;
                    buttonmode.Text = BtnLimitName;
                    listButtonMode.Add(buttonmode);
                }
            }

            for (int i = 0; i < modepara.CountOutPut; i++)
            {
                if (modepara.OutPutPart[i].damp != null)
                {
                    ButtonMode buttonmode = new ButtonMode();
                    buttonmode.Col = ENDamp__.col;
                    buttonmode.Chan = i + 1;
                    buttonmode.Func = ButtonFuncCode.Damp;
                    buttonmode.TabIndex = BtnIndexStart + 10 * i + 7;
                    buttonmode.Text = BtnDampName;
                    listButtonMode.Add(buttonmode);
                }
            }
            // Speaker buttons use the ButtonSpeaker subtype and are the only buttons that open the
            // right-click menu. Their caption is the output resource followed by the 1-based
            // channel number.
            for (int i = 0; i < modepara.CountOutPut; i++)
            {
                ButtonMode buttonmode = new ButtonSpeaker();
                buttonmode.Col = ENSpeake.col;
                buttonmode.Chan = i + 1;
                buttonmode.Func = ButtonFuncCode.Speaker;
                buttonmode.TabIndex = BtnIndexStart + 10 * i + 8;
                buttonmode.Text = Resource.Output + (i + 1).ToString();
                listButtonMode.Add(buttonmode);
            }
            // Handlers are attached and controls added in one pass after the list is complete, so
            // every button, including speakers, gets the same Click and MouseDown handling.
            for (int i = 0; i < listButtonMode.Count; i++)
            {
                ButtonMode buttonmode = listButtonMode[i];              
                buttonmode.Click += BtnSch_Click;
                buttonmode.MouseDown += BtnSch_MouseDown;
                Controls.Add(buttonmode);         
            }
            // The new buttons have no position until ChangeSchemeButton runs a layout.
            // ChangeAddiai then places the bottom panel, and Refresh repaints everything.
            ChangeSchemeButton();
            ChangeAddiai();
            Refresh();
        }

        /// <summary>
        /// Chooses and runs one layout method from the mid-input count im, the output count om, the
        /// mixer kind and the output mode, then puts the picture box back behind the buttons. It
        /// runs on rebuild, on resize and on an AB mixer toggle, and it throws while modepara is
        /// null.
        /// </summary>
        private void ChangeSchemeButton()
        {
            if (modepara == null)
                throw new Exception("Modepara is null");            
            ProductDspd prod = Product as ProductDspd;
            // isMini uses the same name1 series marker check as Form_MouseDoubleClick. It only
            // separates the two single-input, three-output layouts.
            bool isMini = prod != null && prod.paraArea.name1.Contains("LiteMod-SeriesMini");
            // mixer is 0 for no mixer or a MixerRoute, 1 for MixerAB and 2 for MixerNM. The
            // two-input layouts pick their AB or NxM variant from it. Example: im 2, om 3 and a
            // MixerAB select Scheme2_3_AB.
            int mixer = 0;
            if (modepara.mixer is MixerAB) mixer = 1;
            if (modepara.mixer is MixerNM) mixer = 2;
            int eu = modepara.CountIntEnv, im = modepara.CountIntMid, om = modepara.CountOutPut;
            // Layout is suspended while every button is moved and resized, then performed once at
            // the end.
            SuspendLayout();
            // The first matching case wins. With im 2 and om 4, an AB mixer selects Scheme2_4_AB,
            // and every other mixer value falls to Scheme2_4_NxM.
            if (im == 1 && om == 1)
                Scheme1_1();
            else if (im == 1 && om == 2)
                Scheme1_2();
            else if (im == 1 && om == 4)
                Scheme1_4();
            else if (im == 1 && om == 3 && !isMini)
                Scheme1_3();
            else if (im == 1 && om == 3 && isMini)
                Scheme1_3_Mini();
            else if (im == 2 && om == 2 && mixer == 0)
                Scheme2_2();
            else if (im == 2 && om == 2 && mixer == 1)
                Scheme2_2_AB();
            else if (im == 2 && om == 2 && mixer == 2)
                Scheme2_2_NxM();
            else if (im == 2 && om == 3 && mixer == 0)
                Scheme2_3();
            else if (im == 2 && om == 3 && mixer == 1)
                Scheme2_3_AB();
            else if (im == 2 && om == 3 && mixer == 2)
                Scheme2_3_NxM();
            else if (im == 2 && om == 4 && mixer == 1)
                Scheme2_4_AB();
            else if (im == 2 && om == 4)
                Scheme2_4_NxM();
            else if (im == 4 && om == 4)
                Scheme4_4_NxM();
            else
            {
                // When im fits no case above, the env count eu and the output mode decide instead
                // of the physical output count. Example: eu 1, om 4 and Schme_2xSE_BT draw the
                // single-input, three-output scheme. eu 2 uses the NxM variants, and any other eu
                // with om 4 uses the four-by-four scheme. If nothing matches, no layout runs and
                // buttons keep their current Location.
                if (eu == 1 && om == 4)
                {
                    switch (modepara.outMode.Code)
                    {
                        case OutMode.Code.Schme_4xSE___: Scheme1_4(); break;
                        case OutMode.Code.Schme_2xSE_BT: Scheme1_3(); break;
                        case OutMode.Code.Schme_2xSE___: Scheme1_2(); break;
                        case OutMode.Code.Schme_2xPTL__: Scheme1_2(); break;
                        case OutMode.Code.Schme_2xBTL__: Scheme1_2(); break;
                        case OutMode.Code.Schme_1xBTL__: Scheme1_1(); break;
                        case OutMode.Code.Schme_1xPBTL_: Scheme1_1(); break;
                        case OutMode.Code.Schme_1xSE___: Scheme1_1(); break;
                    }
                }
                else if (eu == 2 && om == 4)
                {
                    switch (modepara.outMode.Code)
                    {
                        case OutMode.Code.Schme_4xSE___: Scheme2_4_NxM(); break;
                        case OutMode.Code.Schme_2xSE_BT: Scheme2_3_NxM(); break;
                        case OutMode.Code.Schme_2xSE___: Scheme2_2_NxM(); break;
                        case OutMode.Code.Schme_2xPTL__: Scheme2_2_NxM(); break;
                        case OutMode.Code.Schme_2xBTL__: Scheme2_2_NxM(); break;
                        case OutMode.Code.Schme_1xBTL__: Scheme2_1_NxM(); break;
                        case OutMode.Code.Schme_1xPBTL_: Scheme2_1_NxM(); break;
                        case OutMode.Code.Schme_1xSE___: Scheme2_1_NxM(); break;
                    }
                }
                else if (om == 4)
                {
                    Scheme4_4_NxM();
                }
            }
            // Removing and re-adding puts the picture box last in Controls, which is the back of
            // the z-order, so the drawn lines stay behind the buttons and labels.
            Controls.Remove(pictureBoxScheme);
            Controls.Add(pictureBoxScheme);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// One input to one output on a single row. The grid has len = 3 rows, and buttons are
        /// centered on x = X * Col / visual and y = Y * Chan / len. Example: on a 1000x600 form the
        /// row is at 200, buttons get y 170 and the one line is drawn at y 200.
        /// </summary>
        private void Scheme1_1()
        {
            // Uses the form's full Size, and the bitmap and picture box are sized to that same
            // value.
            Point formSize = new Point(Size.Width, Size.Height);
            Size btnSize = new System.Drawing.Size(100, 60);
            int lenI = 1, lenO = 1;
            int len = (lenI > lenO ? lenI : lenO) + 2;            
            // The input label sits at column 1 and is shown only when no input-signal button
            // occupies that spot.
            labelIn1.Location = new Point((formSize.X / visual) - (btnSize.Width / 2), formSize.Y / len - 25);
            labelIn1.Visible = !ENSignal.enable;

            labelIn2.Hide();
            labelIn3.Hide();
            labelIn4.Hide();
            int y;
            for (int i = 0; i < listButtonMode.Count; i++)
            {
                ButtonMode btn = listButtonMode[i];
                btn.Visible = true;
                if (btn.Func == ButtonFuncCode.IntSignal)
                {
                    int x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                    y = (formSize.Y / len) - (btnSize.Height / 2);
                    btn.Location = new Point(x, y);
                    continue;
                }                              
                {
                    // Buttons with Chan above lenO are hidden, so output channels beyond what this
                    // scheme shows do not appear.
                    int x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                    y = (formSize.Y * btn.Chan / len) - (btnSize.Height / 2);
                    btn.Location = new Point(x, y);
                    btn.Visible = btn.Chan <= lenO;
                }             
            }
            // The bitmap is replaced only on a size change, and the picture box adopts it as
            // background. The Clear below wipes the previous drawing, so each layout fully redraws
            // it.
            if (schMap == null || schMap.Size != Size)
                schMap = new Bitmap(formSize.X, formSize.Y);
            if (pictureBoxScheme.Size != Size)
                pictureBoxScheme.Size = Size;
            if (pictureBoxScheme.BackgroundImage != schMap)
                pictureBoxScheme.BackgroundImage = schMap;
            Graphics graphics = Graphics.FromImage(schMap);
            Pen pen = new Pen(lineColor, 3);
            graphics.Clear(BackColor);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // Lines start at the signal button's center when it exists, otherwise 50 px from the
            // left edge near the labels. They end at the center of the speaker column.
            int inln = ENSignal.enable ? formSize.X / visual : 50;
            int outln = formSize.X * ENSpeake.col / visual;
            y = formSize.Y / (lenO + 2);
            graphics.DrawLine(pen, inln, y, outln, y);
            // Pen and Graphics are disposed after drawing, and Refresh then repaints the picture
            // box from the updated bitmap. Every layout method below follows the same sequence.
            pen.Dispose();
            graphics.Dispose();
            pictureBoxScheme.Refresh();
        }
        /// <summary>
        /// One input fanned out to two outputs. With len = 4, the input blocks sit at row 1.5,
        /// halfway between output rows 1 and 2.
        /// </summary>
        private void Scheme1_2()
        {
            Point formSize = new Point(Size.Width, Size.Height);
            Size btnSize = new System.Drawing.Size(100, 60);
            int lenI = 1, lenO = 2;
            int len = (lenI > lenO ? lenI : lenO) + 2;
            int x = (formSize.X / visual) - (btnSize.Width / 2);
            labelIn1.Location = new Point(x, (int)(formSize.Y * 1.5 / len) - 25);
            labelIn1.Visible = !ENSignal.enable;
            labelIn2.Hide();
            labelIn3.Hide();
            labelIn4.Hide();
            int y;
            for (int i = 0; i < listButtonMode.Count; i++)
            {
                ButtonMode btn = listButtonMode[i];
                btn.Visible = true;
                switch (btn.Func)
                {
                    case ButtonFuncCode.IntSignal:
                    case ButtonFuncCode.IntEnv:
                    case ButtonFuncCode.MixAB:
                    case ButtonFuncCode.MixNM:
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        // Integer arithmetic: with Y 600, Y * 3 / 2 / len = 1800 / 2 / 4 = 225,
                        // the midpoint of rows 150 and 300.
                        y = formSize.Y * 3 / 2 / len - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    default:
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = formSize.Y * btn.Chan / len - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        btn.Visible = btn.Chan <= lenO;
                        break;
                }
            }
            if (schMap == null || schMap.Size != Size)
                schMap = new Bitmap(formSize.X, formSize.Y);
            if (pictureBoxScheme.Size != Size)
                pictureBoxScheme.Size = Size;
            if (pictureBoxScheme.BackgroundImage != schMap)
                pictureBoxScheme.BackgroundImage = schMap;
            Graphics graphics = Graphics.FromImage(schMap);
            Pen pen = new Pen(lineColor, 3);
            graphics.Clear(BackColor);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int inln = ENSignal.enable ? formSize.X / visual : 50;
            int outln = formSize.X * ENSpeake.col / visual;
            int H = formSize.Y / (lenO + 2), L = formSize.Y * lenO / (lenO + 2);
            // dxln lies half a column left of the output EQ column. The input trunk ends there on
            // a vertical bar from H to L, and each output row runs from dxln to the speakers.
            int dxln = (int)(formSize.X * (ENOutPut.col - 0.5) / visual);
            y = (int)(formSize.Y * 1.5) / (lenO + 2);
            graphics.DrawLine(pen, inln, y, dxln, y);
            graphics.DrawLine(pen, dxln, H, outln, H);
            graphics.DrawLine(pen, dxln, L, outln, L);
            graphics.DrawLine(pen, dxln, H, dxln, L);
            pen.Dispose();
            graphics.Dispose();
            pictureBoxScheme.Refresh();
        }
        /// <summary>
        /// One input to three outputs, with channel 3 on the middle row. Channels 1, 2 and 3 take
        /// rows 1, 3 and 2 of len = 5, and the input blocks share row 2 with channel 3.
        /// </summary>
        private void Scheme1_3()
        {
            Point formSize = new Point(Size.Width, Size.Height);
            Size btnSize = new System.Drawing.Size(100, 60);
            int lenI = 1, lenO = 3;
            int len = (lenI > lenO ? lenI : lenO) + 2;
            int x = (formSize.X / visual) - (btnSize.Width / 2);
            labelIn1.Location = new Point(x, (formSize.Y * 2 / len) - 25);
            labelIn1.Visible = !ENSignal.enable;
            labelIn2.Hide();
            labelIn3.Hide();
            labelIn4.Hide();
            int y;
            for (int i = 0; i < listButtonMode.Count; i++)
            {
                ButtonMode btn = listButtonMode[i];
                btn.Visible = true;
                switch (btn.Func)
                {
                    case ButtonFuncCode.IntSignal:
                    case ButtonFuncCode.IntEnv:
                    case ButtonFuncCode.MixAB:
                    case ButtonFuncCode.MixNM:
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = (formSize.Y * 2 / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    default:
                        y = 0;
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        // y starts at 0, so a button whose Chan is not 1 to 3 ends up at the top
                        // edge.
                        if (btn.Chan == 1) y = (formSize.Y / len) - (btnSize.Height / 2);
                        if (btn.Chan == 2) y = (formSize.Y * 3 / len) - (btnSize.Height / 2);
                        if (btn.Chan == 3) y = (formSize.Y * 2 / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        btn.Visible = btn.Chan <= lenO;
                        break;
                }
            }
            if (schMap == null || schMap.Size != Size)
                schMap = new Bitmap(formSize.X, formSize.Y);
            if (pictureBoxScheme.Size != Size)
                pictureBoxScheme.Size = Size;
            if (pictureBoxScheme.BackgroundImage != schMap)
                pictureBoxScheme.BackgroundImage = schMap;
            Graphics graphics = Graphics.FromImage(schMap);
            Pen pen = new Pen(lineColor, 3);
            graphics.Clear(BackColor);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int inln = ENSignal.enable ? formSize.X / visual : 50;
            int outln = formSize.X * ENSpeake.col / visual;
            int H = formSize.Y / (lenO + 2), L = formSize.Y * lenO / (lenO + 2);
            int dxln = (int)(formSize.X * (ENOutPut.col - 0.5) / visual);
            // The middle row runs unbroken from input to speaker, while rows H and L branch off
            // the bar at dxln. Example: Y 600 gives rows 120, 240 and 360.
            y = formSize.Y * 2 / (lenO + 2);
            graphics.DrawLine(pen, dxln, H, outln, H);
            graphics.DrawLine(pen, inln, y, outln, y);
            graphics.DrawLine(pen, dxln, L, outln, L);
            graphics.DrawLine(pen, dxln, H, dxln, L);
            pen.Dispose();
            graphics.Dispose();
            pictureBoxScheme.Refresh();
        }
        /// <summary>
        /// Variant of the single-input, three-output scheme sized from the actual CountIntMid and
        /// CountOutPut. Button visibility is left untouched and the input label is always shown.
        /// IntSignal buttons fall into the default case and are placed by their Chan.
        /// </summary>
        private void Scheme1_3_Mini()
        {
            Point formSize = new Point(Size.Width, Size.Height);
            Size btnSize = new System.Drawing.Size(100, 60);
            int lenI = modepara.CountIntMid, lenO = modepara.CountOutPut;
            int len = (lenI > lenO ? lenI : lenO) + 2;
            int x = (formSize.X / visual) - (btnSize.Width / 2);
            labelIn1.Location = new Point(x, (formSize.Y * 2 / len) - 25);
            labelIn1.Show();
            labelIn2.Hide();
            labelIn3.Hide();
            labelIn4.Hide();
            int y;
            for (int i = 0; i < listButtonMode.Count; i++)
            {
                ButtonMode btn = listButtonMode[i];
                switch (btn.Func)
                {
                    case ButtonFuncCode.IntEnv:
                    case ButtonFuncCode.MixAB:
                    case ButtonFuncCode.MixNM:
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = (formSize.Y * 2 / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    default:
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = (formSize.Y * btn.Chan / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                }
            }
            if (schMap == null || schMap.Size != Size)
                schMap = new Bitmap(formSize.X, formSize.Y);
            if (pictureBoxScheme.Size != Size)
                pictureBoxScheme.Size = Size;
            if (pictureBoxScheme.BackgroundImage != schMap)
                pictureBoxScheme.BackgroundImage = schMap;
            Graphics graphics = Graphics.FromImage(schMap);
            Pen pen = new Pen(lineColor, 3);
            graphics.Clear(BackColor);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // Lines start at x 50 whatever the signal state. The middle row runs through. Row 3
            // branches at cross, half a column before the IntMid column, and row 1 branches later
            // at dxln, half a column before the output column.
            int inln = 50;
            int outln = formSize.X * ENSpeake.col / visual;
            int H = formSize.Y / (lenO + 2), L = formSize.Y * lenO / (lenO + 2), cross = (int)(formSize.X * (ENIntMid.col - 0.5) / visual);
            int dxln = (int)(formSize.X * (ENOutPut.col - 0.5) / visual);        
            y = formSize.Y * 2 / (lenO + 2);
            graphics.DrawLine(pen, dxln, H, outln, H);
            graphics.DrawLine(pen, inln, y, outln, y);
            graphics.DrawLine(pen, cross, L, outln, L);
            graphics.DrawLine(pen, dxln, H, dxln, y);
            graphics.DrawLine(pen, cross, y + 0, cross, L);
            pen.Dispose();
            graphics.Dispose();
            pictureBoxScheme.Refresh();
        }
        /// <summary>
        /// One input to four outputs on rows 1 to 4 of len = 6, with the input blocks at row 2.5
        /// between outputs 2 and 3. Example: Y 600 gives output rows 100, 200, 300 and 400, and the
        /// input row at 250.
        /// </summary>
        private void Scheme1_4()
        {
            Point formSize = new Point(Size.Width, Size.Height);
            Size btnSize = new System.Drawing.Size(100, 60);
            int lenI = 1, lenO = 4;
            int len = (lenI > lenO ? lenI : lenO) + 2;
            int x = (formSize.X / visual) - (btnSize.Width / 2);
            labelIn1.Location = new Point(x, (int)(formSize.Y * 2.5) / len - 25);
            labelIn1.Visible = !ENSignal.enable;
            labelIn2.Hide();
            labelIn3.Hide();
            labelIn4.Hide();
            int y;
            for (int i = 0; i < listButtonMode.Count; i++)
            {
                ButtonMode btn = listButtonMode[i];
                btn.Visible = true;
                switch (btn.Func)
                {
                    case ButtonFuncCode.IntSignal:
                    case ButtonFuncCode.IntEnv:
                    case ButtonFuncCode.MixAB:
                    case ButtonFuncCode.MixNM:
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = (formSize.Y * 5 / 2) / len - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    default:
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = (formSize.Y * btn.Chan) / len - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        btn.Visible = btn.Chan <= lenO;
                        break;
                }
            }
            if (schMap == null || schMap.Size != Size)
                schMap = new Bitmap(formSize.X, formSize.Y);
            if (pictureBoxScheme.Size != Size)
                pictureBoxScheme.Size = Size;
            if (pictureBoxScheme.BackgroundImage != schMap)
                pictureBoxScheme.BackgroundImage = schMap;
            Graphics graphics = Graphics.FromImage(schMap);
            Pen pen = new Pen(lineColor, 3);
            graphics.Clear(BackColor);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int inln = ENSignal.enable ? formSize.X / visual : 50;
            int outln = formSize.X * ENSpeake.col / visual;
            // The trunk stops at dxln, where a vertical bar from H to L feeds four horizontal
            // branches to the speakers.
            int H = formSize.Y / (lenO + 2), L = formSize.Y * lenO / (lenO + 2);
            int dxln = (int)(formSize.X * (ENOutPut.col - 0.5) / visual);
            y = (int)(formSize.Y * 2.5) / (lenO + 2);
            int rr = formSize.Y * 2 / (lenO + 2);
            int dd = formSize.Y * 3 / (lenO + 2);
            graphics.DrawLine(pen, inln, y, dxln, y);
            graphics.DrawLine(pen, dxln, H, outln, H);
            graphics.DrawLine(pen, dxln, rr, outln, rr);
            graphics.DrawLine(pen, dxln, dd, outln, dd);
            graphics.DrawLine(pen, dxln, L, outln, L);
            graphics.DrawLine(pen, dxln, H, dxln, L);
            pen.Dispose();
            graphics.Dispose();
            pictureBoxScheme.Refresh();
        }
        /// <summary>
        /// Two inputs straight to two outputs with no mixer. Every button sits on the row of its
        /// Chan, and two unbroken lines join input and speaker.
        /// </summary>
        private void Scheme2_2()
        {
            Point formSize = new Point(Size.Width, Size.Height);
            Size btnSize = new System.Drawing.Size(100, 60);
            int e = (modepara.CountIntEnv > modepara.CountIntMid ? modepara.CountIntEnv : modepara.CountIntMid);
            int o = modepara.CountOutPut;
            int len = (e > o ? e : o) + 2; 
            int x = (formSize.X / visual) - (btnSize.Width / 2);
            labelIn1.Location = new Point(x, (formSize.Y / len) - 25);
            labelIn2.Location = new Point(x, (formSize.Y * 2 / len) - 25);
            labelIn1.Show();
            labelIn2.Show();
            labelIn3.Hide();
            labelIn4.Hide();
            int y;
            for (int i = 0; i < listButtonMode.Count; i++)
            {
                ButtonMode btn = listButtonMode[i];
                x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                y = (formSize.Y * btn.Chan / len) - (btnSize.Height / 2);
                btn.Location = new Point(x, y);                
            }
            if (schMap == null || schMap.Size != Size)
                schMap = new Bitmap(formSize.X, formSize.Y);
            if (pictureBoxScheme.Size != Size)
                pictureBoxScheme.Size = Size;
            if (pictureBoxScheme.BackgroundImage != schMap)
                pictureBoxScheme.BackgroundImage = schMap;
            Graphics graphics = Graphics.FromImage(schMap);
            Pen pen = new Pen(lineColor, 3);
            graphics.Clear(BackColor);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int inln = 50;
            int outln = formSize.X * ENSpeake.col / visual;
            // The lines use o + 2 while the buttons use len; the two grids match as long as the
            // input count e does not exceed o.
            int H = formSize.Y / (o + 2), L = formSize.Y * o / (o + 2);           
            graphics.DrawLine(pen, inln, H, outln, H);
            graphics.DrawLine(pen, inln, L, outln, L);
            pen.Dispose();
            graphics.Dispose();
            pictureBoxScheme.Refresh();
        }
        /// <summary>
        /// Two inputs and two outputs with an AB mixer whose button shape and lines follow
        /// mixer.enable.
        /// </summary>
        private void Scheme2_2_AB()
        {
            Point formSize = new Point(Size.Width, Size.Height);
            Size btnSize = new System.Drawing.Size(100, 60);
            int mid = modepara.CountIntMid, o = modepara.CountOutPut;
            int e = mid > o ? mid : o;
            int len = e + 2;
            int x = (formSize.X / visual) - (btnSize.Width / 2);
            labelIn1.Location = new Point(x, (formSize.Y / len) - 25);
            labelIn2.Location = new Point(x, (formSize.Y * 2 / len) - 25);
            labelIn1.Show();
            labelIn2.Show();
            labelIn3.Hide();
            labelIn4.Hide();
            MixerAB mixer = (MixerAB)modepara.mixer;
            int y;
            for (int i = 0; i < listButtonMode.Count; i++)
            {
                ButtonMode btn = listButtonMode[i];
                if(btn.Func == ButtonFuncCode.MixAB)
                {
                    // When enabled, the mixer button is stretched over rows 1 to e with height 60
                    // + Y * (e - 1) / len. Example: Y 600 and e 2 give len 4, height 210 and top
                    // 120, covering the button rows at 150 and 300. It uses column 2, the column
                    // ENMixAB_ gets when enabled, right after column 1.
                    if(mixer.enable == 1)
                    {
                        btn.Size = new System.Drawing.Size(btnSize.Width, btnSize.Height + (formSize.Y * (e - 1) / len));
                        x = (formSize.X * 2 / visual) - (btnSize.Width / 2);
                        y = (formSize.Y / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                    }
                    else
                    {
                        // When disabled, the Size is reset to a normal button, because an earlier
                        // enabled layout may have stretched it. The button then sits at row 1.5,
                        // between the inputs.
                        btn.Size = btnSize;
                        x = (formSize.X * 2 / visual) - (btnSize.Width / 2);
                        y = (int)(formSize.Y * 1.5 / len - (btnSize.Height / 2));
                        btn.Location = new Point(x, y);
                    }                    
                }
                else
                {
                    x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                    y = (formSize.Y * btn.Chan / len) - (btnSize.Height / 2);
                    btn.Location = new Point(x, y);
                }
            }
            if (schMap == null || schMap.Size != Size)
                schMap = new Bitmap(formSize.X, formSize.Y);
            if (pictureBoxScheme.Size != Size)
                pictureBoxScheme.Size = Size;
            if (pictureBoxScheme.BackgroundImage != schMap)
                pictureBoxScheme.BackgroundImage = schMap;
            Graphics graphics = Graphics.FromImage(schMap);
            Pen pen = new Pen(lineColor, 3);
            graphics.Clear(BackColor);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int inln = 50;
            int outln = formSize.X * ENSpeake.col / visual;
            int H = formSize.Y / (o + 2), L = formSize.Y * o / (o + 2);
            // Disabled: two straight lines. Enabled: both inputs stop at mix1, a single segment at
            // mid height joins mix1 to mix2, and a vertical bar at mix2 fans back out to both
            // rows.
            if (mixer.enable == 0)
            {
                graphics.DrawLine(pen, inln, H, outln, H);
                graphics.DrawLine(pen, inln, L, outln, L);
            }
            else
            {
                int mix1 = (int)(formSize.X * 2.0 / visual);
                int mix2 = (int)(formSize.X * 2.5 / visual);
                graphics.DrawLine(pen, inln, H, mix1, H);
                graphics.DrawLine(pen, inln, L, mix1, L);
                graphics.DrawLine(pen, mix2, H, outln, H);
                graphics.DrawLine(pen, mix2, L, outln, L);
                graphics.DrawLine(pen, mix1, (H + L) / 2, mix2, (H + L) / 2);
                graphics.DrawLine(pen, mix2, H, mix2, L);
            }
            pen.Dispose();
            graphics.Dispose();
            pictureBoxScheme.Refresh();
        }
        /// <summary>
        /// Two inputs to two outputs through the routing block. o is fixed at 2, so when the
        /// output-mode fallback reaches this with four physical outputs, channels above 2 are
        /// hidden.
        /// </summary>
        private void Scheme2_2_NxM()
        {
            Point formSize = new Point(Size.Width, Size.Height);
            Size btnSize = new System.Drawing.Size(100, 60);
            int e = (modepara.CountIntEnv > modepara.CountIntMid ? modepara.CountIntEnv : modepara.CountIntMid);
            int o = 2;
            int len = (e > o ? e : o) + 2;
            int x = (formSize.X / visual) - (btnSize.Width / 2);
            labelIn1.Location = new Point(x, (formSize.Y / len) - 25);
            labelIn2.Location = new Point(x, (formSize.Y * 2 / len) - 25);
            labelIn1.Visible = !ENSignal.enable;
            labelIn2.Visible = !ENSignal.enable;
            labelIn3.Hide();
            labelIn4.Hide();
            int y;
            for (int i = 0; i < listButtonMode.Count; i++)
            {
                ButtonMode btn = listButtonMode[i];
                // Visibility comes from Chan for every button, so Chan 0 blocks stay visible and
                // channels above o are hidden.
                btn.Visible = btn.Chan <= o;
                switch (btn.Func)
                {
                    case ButtonFuncCode.MixNM:
                        // Routing and input-signal buttons are stretched over rows 1 to e, at the
                        // fixed columns 3 and 1.
                        btn.Size = new System.Drawing.Size(btnSize.Width, btnSize.Height + (formSize.Y * (e - 1) / len));
                        x = (formSize.X * 3 / visual) - (btnSize.Width / 2);
                        y = (formSize.Y / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    case ButtonFuncCode.IntSignal:
                        btn.Size = new System.Drawing.Size(btnSize.Width, btnSize.Height + (formSize.Y * (e - 1) / len));
                        x = (formSize.X / visual) - (btnSize.Width / 2);
                        y = (formSize.Y / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    default:
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = (formSize.Y * btn.Chan / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                }
            }
            if (schMap == null || schMap.Size != Size)
                schMap = new Bitmap(formSize.X, formSize.Y);
            if (pictureBoxScheme.Size != Size)
                pictureBoxScheme.Size = Size;
            if (pictureBoxScheme.BackgroundImage != schMap)
                pictureBoxScheme.BackgroundImage = schMap;
            Graphics graphics = Graphics.FromImage(schMap);
            Pen pen = new Pen(lineColor, 3);
            graphics.Clear(BackColor);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int inln = ENSignal.enable ? formSize.X / visual : 50;
            int outln = formSize.X * ENSpeake.col / visual;
            int H = formSize.Y / (o + 2), L = formSize.Y * o / (o + 2);
            graphics.DrawLine(pen, inln, H, outln, H);
            graphics.DrawLine(pen, inln, L, outln, L);
            pen.Dispose();
            graphics.Dispose();
            pictureBoxScheme.Refresh();
        }
        /// <summary>
        /// Two inputs mixed down to one output. Output-side buttons sit at row Chan + 0.5, which
        /// puts output 1 halfway between the two input rows.
        /// </summary>
        private void Scheme2_1_NxM()
        {
            Point formSize = new Point(Size.Width, Size.Height);
            Size btnSize = new System.Drawing.Size(100, 60);
            int e = (modepara.CountIntEnv > modepara.CountIntMid ? modepara.CountIntEnv : modepara.CountIntMid);
            int o = 1;
            int len = (e > o ? e : o) + 2;
            int x = (formSize.X / visual) - (btnSize.Width / 2);
            labelIn1.Location = new Point(x, (formSize.Y / len) - 25);
            labelIn2.Location = new Point(x, (formSize.Y * 2 / len) - 25);
            labelIn1.Visible = !ENSignal.enable;
            labelIn2.Visible = !ENSignal.enable;
            labelIn3.Hide();
            labelIn4.Hide();
            int y;
            for (int i = 0; i < listButtonMode.Count; i++)
            {
                ButtonMode btn = listButtonMode[i];
                // All buttons are made visible first; only the output-side default case hides
                // channels above o.
                btn.Visible = true;
                switch (btn.Func)
                {
                    case ButtonFuncCode.IntSignal:
                        btn.Size = new System.Drawing.Size(btnSize.Width, btnSize.Height + (formSize.Y * (e - 1) / len));
                        x = (formSize.X / visual) - (btnSize.Width / 2);
                        y = (formSize.Y / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    case ButtonFuncCode.MixNM:
                        btn.Size = new System.Drawing.Size(btnSize.Width, btnSize.Height + (formSize.Y * (e - 1) / len));
                        x = (formSize.X * 3 / visual) - (btnSize.Width / 2);
                        y = (formSize.Y / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    case ButtonFuncCode.IntEnv:
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = (formSize.Y * btn.Chan / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    default:
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        // Example: Y 600 and e 2 give len 4, so y = 600 * 1.5 / 4 - 30 = 195,
                        // which centers the button on 225.
                        y = (int)(formSize.Y * (btn.Chan + 0.5) / len - (btnSize.Height / 2));
                        btn.Location = new Point(x, y);
                        btn.Visible = btn.Chan <= o;
                        break;
                }
            }
            if (schMap == null || schMap.Size != Size)
                schMap = new Bitmap(formSize.X, formSize.Y);
            if (pictureBoxScheme.Size != Size)
                pictureBoxScheme.Size = Size;
            if (pictureBoxScheme.BackgroundImage != schMap)
                pictureBoxScheme.BackgroundImage = schMap;
            Graphics graphics = Graphics.FromImage(schMap);
            Pen pen = new Pen(lineColor, 3);
            graphics.Clear(BackColor);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int inln = ENSignal.enable ? formSize.X / visual : 50;
            // Both inputs run on rows H1 and H3 only as far as the routing column mixO. The single
            // output line starts there at the middle height H2.
            int mixO = formSize.X * ENMixNM_.col / visual;
            int outln = formSize.X * ENSpeake.col / visual;
            int H1 = formSize.Y / (e + 2);
            int H2 = (int)(formSize.Y * 1.5 / (e + 2));
            int H3 = formSize.Y * 2 / (e + 2);
            graphics.DrawLine(pen, inln, H1, mixO, H1);
            graphics.DrawLine(pen, inln, H3, mixO, H3);
            graphics.DrawLine(pen, mixO, H2, outln, H2);
            pen.Dispose();
            graphics.Dispose();
            pictureBoxScheme.Refresh();
        }
        /// <summary>
        /// Two inputs to three outputs without a mixer. Input 1's trunk at row 1.5 splits at dxln
        /// into rows 1 and 2, while input 2 runs straight along row 3.
        /// </summary>
        private void Scheme2_3()
        {
            Point formSize = new Point(Size.Width, Size.Height);
            Size btnSize = new System.Drawing.Size(100, 60);
            int e = modepara.CountIntMid, o = modepara.CountOutPut;
            int len = (e > o ? e : o) + 2;
            int x = (formSize.X / visual) - (btnSize.Width / 2);
            labelIn1.Location = new Point(x, (int)(formSize.Y * 1.5 / len - 25));
            labelIn2.Location = new Point(x, (formSize.Y * 3 / len) - 25);
            labelIn1.Show();
            labelIn2.Show();
            labelIn3.Hide();
            labelIn4.Hide();
            int y;
            for (int i = 0; i < listButtonMode.Count; i++)
            {
                ButtonMode btn = listButtonMode[i];
                switch (btn.Func)
                {
                    case ButtonFuncCode.IntEnv:
                    case ButtonFuncCode.MixAB:
                    case ButtonFuncCode.MixNM:
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        // Env and mixer buttons use Chan * 1.5, which puts channels 1 and 2 on
                        // rows 1.5 and 3.0. Every other block uses its plain Chan row.
                        y = (int)(formSize.Y * btn.Chan * 1.5 / len - btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    default:
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = (formSize.Y * btn.Chan / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                }
            }
            if (schMap == null || schMap.Size != Size)
                schMap = new Bitmap(formSize.X, formSize.Y);
            if (pictureBoxScheme.Size != Size)
                pictureBoxScheme.Size = Size;
            if (pictureBoxScheme.BackgroundImage != schMap)
                pictureBoxScheme.BackgroundImage = schMap;
            Graphics graphics = Graphics.FromImage(schMap);
            Pen pen = new Pen(lineColor, 3);
            graphics.Clear(BackColor);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int inln = 50;
            int outln = formSize.X * ENSpeake.col / visual;
            int H = formSize.Y / (o + 2), L = formSize.Y * o / (o + 2);
            int dxln = (int)(formSize.X * (ENOutPut.col - 0.5) / visual);
            int H1 = (int)(formSize.Y * 1.5 / (o + 2));
            int H2 = (int)(formSize.Y * 2.0 / (o + 2));
            graphics.DrawLine(pen, inln, H1, dxln, H1);
            graphics.DrawLine(pen, dxln, H, outln, H);
            graphics.DrawLine(pen, dxln, H2, outln, H2);
            graphics.DrawLine(pen, inln, L, outln, L);
            graphics.DrawLine(pen, dxln, H, dxln, H2);
            pen.Dispose();
            graphics.Dispose();
            pictureBoxScheme.Refresh();
        }
        /// <summary>
        /// Two inputs on rows 1 and 3, with output 3 on row 2 fed by a summing node drawn at column
        /// 3.5.
        /// </summary>
        private void Scheme2_3_AB()
        {
            Point formSize = new Point(Size.Width, Size.Height);
            Size btnSize = new System.Drawing.Size(100, 60);
            int mid = modepara.CountIntMid, o = modepara.CountOutPut;
            int e = mid > o ? mid : o;
            int len = e + 2;
            int x = (formSize.X / visual) - (btnSize.Width / 2);
            labelIn1.Location = new Point(x, (formSize.Y / len) - 25);
            labelIn2.Location = new Point(x, (formSize.Y * 3 / len) - 25);
            labelIn1.Show();
            labelIn2.Show();
            labelIn3.Hide();
            labelIn4.Hide();
            MixerAB mixer = (MixerAB)modepara.mixer;
            int y;
            for (int i = 0; i < listButtonMode.Count; i++)
            {
                ButtonMode btn = listButtonMode[i];
                switch (btn.Func)
                {
                    case ButtonFuncCode.IntEnv:
                    case ButtonFuncCode.MixNM:
                        y = 0;
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        if (btn.Chan == 1) y = (formSize.Y / len) - (btnSize.Height / 2);
                        if (btn.Chan == 2) y = (formSize.Y * 3 / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    case ButtonFuncCode.MixAB:
                        // The enabled mixer spans rows 1 to e from column 2. A disabled mixer is a
                        // normal button on row 2 between the inputs.
                        if(mixer.enable == 1)
                        {
                            btn.Size = new System.Drawing.Size(btnSize.Width, btnSize.Height + (formSize.Y * (e - 1) / len));
                            x = (formSize.X * 2 / visual) - (btnSize.Width / 2);
                            y = (formSize.Y / len) - (btnSize.Height / 2);
                            btn.Location = new Point(x, y);
                        }
                        else
                        {
                            btn.Size = btnSize;
                            x = (formSize.X * 2 / visual) - (btnSize.Width / 2);
                            y = (formSize.Y * 2 / len) - (btnSize.Height / 2);
                            btn.Location = new Point(x, y);
                        }  
                        break;
                    default:
                        y = 0;
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        if (btn.Chan == 1) y = (formSize.Y / len) - (btnSize.Height / 2);
                        if (btn.Chan == 2) y = (formSize.Y * 3 / len) - (btnSize.Height / 2);
                        if (btn.Chan == 3) y = (formSize.Y * 2 / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                }
            }
            if (schMap == null || schMap.Size != Size)
                schMap = new Bitmap(formSize.X, formSize.Y);
            if (pictureBoxScheme.Size != Size)
                pictureBoxScheme.Size = Size;
            if (pictureBoxScheme.BackgroundImage != schMap)
                pictureBoxScheme.BackgroundImage = schMap;
            Graphics graphics = Graphics.FromImage(schMap);
            Pen pen = new Pen(lineColor, 3);
            graphics.Clear(BackColor);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int inln = 50;
            int outln = formSize.X * ENSpeake.col / visual;
            int H = formSize.Y / (o + 2), L = formSize.Y * o / (o + 2);
            int mix1 = formSize.X * 2 / visual;
            int mix2 = (int)(formSize.X * 2.5 / visual);
            int mix3 = (int)(formSize.X * 3.5 / visual);
            y = formSize.Y * 2 / (o + 2);
            // With the mixer enabled, both inputs break at mix1 and rejoin at mix2 through a
            // segment on row 2 and a vertical bar. With it disabled, they run straight through.
            if (mixer.enable == 1)
            {
                graphics.DrawLine(pen, inln, H, mix1, H);
                graphics.DrawLine(pen, mix2, H, outln, H);
                graphics.DrawLine(pen, mix1, y, mix2, y);
                graphics.DrawLine(pen, mix3 + 10, y, outln, y);
                graphics.DrawLine(pen, inln, L, mix1, L);
                graphics.DrawLine(pen, mix2, L, outln, L);
                graphics.DrawLine(pen, mix2, H, mix2, L);
                graphics.DrawLine(pen, mix3, H, mix3, y - 10);
                graphics.DrawLine(pen, mix3, L, mix3, y + 10);
            }
            else
            {
                graphics.DrawLine(pen, inln, H, outln, H);
                graphics.DrawLine(pen, mix3 + 10, y, outln, y);
                graphics.DrawLine(pen, inln, L, outln, L);
                graphics.DrawLine(pen, mix3, H, mix3, y - 10);
                graphics.DrawLine(pen, mix3, L, mix3, y + 10);
            }
            // Drawn in both cases: a 20 px circle with a plus sign centered at (mix3, y). The
            // vertical lines from rows H and L stop 10 px short of it, and output 3's line starts
            // at its right edge, mix3 + 10.
            graphics.DrawArc(pen, mix3 - 10, y - 10, 20, 20, 0, 360);
            graphics.DrawLine(pen, mix3 - 5, y, mix3 + 5, y);
            graphics.DrawLine(pen, mix3, y - 5, mix3, y + 5);
            pen.Dispose();
            graphics.Dispose();
            pictureBoxScheme.Refresh();
        }
        /// <summary>
        /// Three outputs through the routing block, using the same row order (1, 3, 2) as
        /// Scheme2_3_AB. o is fixed at 3, so channels above 3 are hidden.
        /// </summary>
        private void Scheme2_3_NxM()
        {
            Point formSize = new Point(Size.Width, Size.Height);
            Size btnSize = new System.Drawing.Size(100, 60);
            int e = (modepara.CountIntEnv > modepara.CountIntMid ? modepara.CountIntEnv : modepara.CountIntMid);
            int o = 3;
            int len = (e > o ? e : o) + 2;
            int x = (formSize.X / visual) - (btnSize.Width / 2);
            labelIn1.Location = new Point(x, (formSize.Y / len) - 25);
            labelIn2.Location = new Point(x, (formSize.Y * 3 / len) - 25);
            labelIn1.Visible = !ENSignal.enable;
            labelIn2.Visible = !ENSignal.enable;
            labelIn3.Hide();
            labelIn4.Hide();
            int y;
            for (int i = 0; i < listButtonMode.Count; i++)
            {
                ButtonMode btn = listButtonMode[i];
                btn.Visible = btn.Chan <= o;
                switch (btn.Func)
                {
                    case ButtonFuncCode.MixNM:
                        btn.Size = new System.Drawing.Size(btnSize.Width, btnSize.Height + (formSize.Y * (e - 1) / len));
                        x = (formSize.X * 3 / visual) - (btnSize.Width / 2);
                        y = (formSize.Y / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    case ButtonFuncCode.IntSignal:
                        btn.Size = new System.Drawing.Size(btnSize.Width, btnSize.Height + (formSize.Y * (e - 1) / len));
                        x = (formSize.X / visual) - (btnSize.Width / 2);
                        y = (formSize.Y / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    default:
                        y = 0;
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        if (btn.Chan == 1) y = (formSize.Y / len) - (btnSize.Height / 2);
                        if (btn.Chan == 2) y = (formSize.Y * 3 / len) - (btnSize.Height / 2);
                        if (btn.Chan == 3) y = (formSize.Y * 2 / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                }
            }
            if (schMap == null || schMap.Size != Size)
                schMap = new Bitmap(formSize.X, formSize.Y);
            if (pictureBoxScheme.Size != Size)
                pictureBoxScheme.Size = Size;
            if (pictureBoxScheme.BackgroundImage != schMap)
                pictureBoxScheme.BackgroundImage = schMap;
            Graphics graphics = Graphics.FromImage(schMap);
            Pen pen = new Pen(lineColor, 3);
            graphics.Clear(BackColor);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int inln = ENSignal.enable ? formSize.X / visual : 50;
            int outln = formSize.X * ENSpeake.col / visual;
            int H1 = formSize.Y / (o + 2), L = formSize.Y * o / (o + 2);
            int mixO = formSize.X * 3 / visual;
            int mixH = formSize.Y * 2 / (o + 2);
            // Rows 1 and 3 run from input to speaker; output 3 on row 2 starts at the routing
            // column mixO.
            graphics.DrawLine(pen, inln, H1, outln, H1);
            graphics.DrawLine(pen, mixO, mixH, outln, mixH);
            graphics.DrawLine(pen, inln, L, outln, L);
            pen.Dispose();
            graphics.Dispose();
            pictureBoxScheme.Refresh();
        }
        /// <summary>
        /// Two inputs on rows 2 and 3 feeding four outputs on rows 1 to 4. Labels 3 and 4 are
        /// positioned but kept hidden.
        /// </summary>
        private void Scheme2_4_AB()
        {
            Point formSize = new Point(Size.Width, Size.Height);
            Size btnSize = new System.Drawing.Size(100, 60);
            int mid = modepara.CountIntMid, o = modepara.CountOutPut;
            int e = mid > o ? mid : o;
            int len = e + 2;
            int x = (formSize.X / visual) - (btnSize.Width / 2);
            labelIn1.Location = new Point(x, (formSize.Y * 2 / len) - 25);
            labelIn2.Location = new Point(x, (formSize.Y * 3 / len) - 25);
            labelIn3.Location = new Point(x, (formSize.Y / len) - 25);
            labelIn4.Location = new Point(x, (formSize.Y * 4 / len) - 25);
            labelIn1.Visible = !ENSignal.enable;
            labelIn2.Visible = !ENSignal.enable;
            labelIn3.Hide();
            labelIn4.Hide();
            MixerAB mixer = (MixerAB)modepara.mixer;
            int y;
            for (int i = 0; i < listButtonMode.Count; i++)
            {
                ButtonMode btn = listButtonMode[i];
                switch (btn.Func)
                {
                    case ButtonFuncCode.IntEnv:
                    case ButtonFuncCode.MixNM:
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = 0;
                        if (btn.Chan == 1) y = (formSize.Y * 2 / len) - (btnSize.Height / 2);
                        if (btn.Chan == 2) y = (formSize.Y * 3 / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    case ButtonFuncCode.MixAB:
                        if(mixer.enable == 1)
                        {
                            // Enabled: height 60 + Y * (e - 3) / len spans rows 2 and 3 when e is
                            // 4. Example: Y 600 and len 6 give 160 px from 170 to 330, covering
                            // buttons centered at 200 and 300. Disabled: a normal button at row
                            // 2.5.
                            btn.Size = new System.Drawing.Size(btnSize.Width, btnSize.Height + (int)(formSize.Y * (e - 3) / len));
                            x = (formSize.X * 2 / visual) - (btnSize.Width / 2);
                            y = (formSize.Y * 2 / len) - (btnSize.Height / 2);
                            btn.Location = new Point(x, y);
                        }
                        else
                        {
                            btn.Size = btnSize;
                            x = (int)(formSize.X * 2f / visual) - (btnSize.Width / 2);
                            y = (int)(formSize.Y * 2.5f / len - (btnSize.Height / 2));
                            btn.Location = new Point(x, y);
                        }                        
                        break;
                    default:
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = (formSize.Y * btn.Chan / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                }
            }
            if (schMap == null || schMap.Size != Size)
                schMap = new Bitmap(formSize.X, formSize.Y);
            if (pictureBoxScheme.Size != Size)
                pictureBoxScheme.Size = Size;
            if (pictureBoxScheme.BackgroundImage != schMap)
                pictureBoxScheme.BackgroundImage = schMap;
            Graphics graphics = Graphics.FromImage(schMap);
            Pen pen = new Pen(lineColor, 3);
            graphics.Clear(BackColor);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int inln = ENSignal.enable ? formSize.X / visual : 50;
            int outln = formSize.X * ENSpeake.col / visual;
            int H = formSize.Y / (o + 2), L = formSize.Y * o / (o + 2);
            int mix1 = formSize.X * 2 / visual;
            int mix2 = (int)(formSize.X * 2.5 / visual);
            int dxln = (int)(formSize.X * (ENOutPut.col - 0.5f) / visual);
            int p1 = formSize.Y * 2 / (o + 2);
            int p2 = formSize.Y * 3 / (o + 2);
            // px is the midpoint of the two input rows, where the enabled mixer's single joining
            // segment runs.
            int px = (p1 + p2) / 2;
            // At dxln each input row splits: row p1 feeds outputs on H and p1, and row p2 feeds
            // outputs on p2 and L. 6 px circles mark the junctions.
            graphics.DrawLine(pen, dxln, H, outln, H);
            graphics.DrawLine(pen, dxln, p1, outln, p1);
            graphics.DrawLine(pen, dxln, p2, outln, p2);
            graphics.DrawLine(pen, dxln, L, outln, L);
            graphics.DrawLine(pen, dxln, H, dxln, p1);
            graphics.DrawLine(pen, dxln, p2, dxln, L);
            graphics.DrawArc(pen, dxln - 3, p1 - 3, 6, 6, 0, 360);
            graphics.DrawArc(pen, dxln - 3, p2 - 3, 6, 6, 0, 360);
            graphics.DrawLine(pen, mix2, p1, dxln, p1);
            graphics.DrawLine(pen, mix2, p2, dxln, p2);
            graphics.DrawLine(pen, inln, p1, mix1, p1);
            graphics.DrawLine(pen, inln, p2, mix1, p2);
            if (mixer.enable == 1)
            {
                graphics.DrawLine(pen, mix1, px, mix2, px);
                graphics.DrawLine(pen, mix2, p1, mix2, p2);
                graphics.DrawArc(pen, mix2 - 3, px - 3, 6, 6, 0, 360);
            }
            else
            {
                graphics.DrawLine(pen, mix1, p1, mix2, p1);
                graphics.DrawLine(pen, mix1, p2, mix2, p2);
            }

            pen.Dispose();
            graphics.Dispose();
            pictureBoxScheme.Refresh();
        }
        /// <summary>
        /// Two inputs on rows 1 and 4 feeding four outputs through routing. Rows 1 and 4 run from
        /// input to speaker, while rows 2 and 3 start at the routing column.
        /// </summary>
        private void Scheme2_4_NxM()
        {
            Point formSize = new Point(Size.Width, Size.Height);
            Size btnSize = new System.Drawing.Size(100, 60);
            int e = (modepara.CountIntEnv > modepara.CountIntMid ? modepara.CountIntEnv : modepara.CountIntMid);
            int o = modepara.CountOutPut;
            int len = (e > o ? e : o) + 2;
            int x = (formSize.X / visual) - (btnSize.Width / 2);
            labelIn1.Location = new Point(x, (formSize.Y / len) - 25);
            labelIn2.Location = new Point(x, (formSize.Y * 4 / len) - 25);
            labelIn3.Location = new Point(x, (formSize.Y * 2 / len) - 25);
            labelIn4.Location = new Point(x, (formSize.Y * 3 / len) - 25);
            labelIn1.Visible = !ENSignal.enable;
            labelIn2.Visible = !ENSignal.enable;
            labelIn3.Hide();
            labelIn4.Hide();
            int y;
            for (int i = 0; i < listButtonMode.Count; i++)
            {
                ButtonMode btn = listButtonMode[i];
                btn.Visible = true;
                switch (btn.Func)
                {
                    case ButtonFuncCode.IntSignal:
                        btn.Size = new System.Drawing.Size(btnSize.Width, btnSize.Height + (int)(formSize.Y * (e - 1) / len));
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = (formSize.Y / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    case ButtonFuncCode.IntEnv:
                        y = 0;
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        // Env channel 2 goes to row 4, the row of labelIn2. Env channel 1 stays on
                        // row 1.
                        if (btn.Chan == 1) y = (formSize.Y / len) - (btnSize.Height / 2);
                        if (btn.Chan == 2) y = (formSize.Y * 4 / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    case ButtonFuncCode.MixNM:
                        btn.Size = new System.Drawing.Size(btnSize.Width, btnSize.Height + (int)(formSize.Y * (e - 1) / len));
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = (formSize.Y / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    case ButtonFuncCode.MixAB:
                    default:
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = (formSize.Y * btn.Chan / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                }
            }
            if (schMap == null || schMap.Size != Size)
                schMap = new Bitmap(formSize.X, formSize.Y);
            if (pictureBoxScheme.Size != Size)
                pictureBoxScheme.Size = Size;
            if (pictureBoxScheme.BackgroundImage != schMap)
                pictureBoxScheme.BackgroundImage = schMap;
            Graphics graphics = Graphics.FromImage(schMap);
            Pen pen = new Pen(lineColor, 3);
            graphics.Clear(BackColor);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int inln = ENSignal.enable ? formSize.X / visual : 50;
            int outln = formSize.X * ENSpeake.col / visual;
            int H = formSize.Y / (o + 2);
            int L = formSize.Y * o / (o + 2);
            int mixO = formSize.X * ENMixNM_.col / visual;
            int y1 = formSize.Y * 2 / (o + 2);
            int y2 = formSize.Y * 3 / (o + 2);
            graphics.DrawLine(pen, inln, H, outln, H);
            graphics.DrawLine(pen, mixO, y1, outln, y1);
            graphics.DrawLine(pen, mixO, y2, outln, y2);
            graphics.DrawLine(pen, inln, L, outln, L);
            pen.Dispose();
            graphics.Dispose();
            pictureBoxScheme.Refresh();
        }
        /// <summary>
        /// Four inputs straight to four outputs. All four input labels follow ENSignal, and four
        /// unbroken lines run from input to speaker.
        /// </summary>
        private void Scheme4_4_NxM()
        {
            Point formSize = new Point(Size.Width, Size.Height);
            Size btnSize = new System.Drawing.Size(100, 60);
            int e = (modepara.CountIntEnv > modepara.CountIntMid ? modepara.CountIntEnv : modepara.CountIntMid);
            int o = modepara.CountOutPut;
            int len = (e > o ? e : o) + 2;
            int x = (formSize.X / visual) - (btnSize.Width / 2);
            labelIn1.Location = new Point(x, (formSize.Y / len) - 25);
            labelIn2.Location = new Point(x, (formSize.Y * 2 / len) - 25);
            labelIn3.Location = new Point(x, (formSize.Y * 3 / len) - 25);
            labelIn4.Location = new Point(x, (formSize.Y * 4 / len) - 25);
            labelIn1.Visible = !ENSignal.enable;
            labelIn2.Visible = !ENSignal.enable;
            labelIn3.Visible = !ENSignal.enable;
            labelIn4.Visible = !ENSignal.enable;
            int y;
            for (int i = 0; i < listButtonMode.Count; i++)
            {
                ButtonMode btn = listButtonMode[i];
                switch (btn.Func)
                {
                    case ButtonFuncCode.MixNM:
                        btn.Size = new System.Drawing.Size(btnSize.Width, btnSize.Height + (int)(formSize.Y * (e - 1) / len));
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = (formSize.Y / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    case ButtonFuncCode.IntSignal:
                        btn.Size = new System.Drawing.Size(btnSize.Width, btnSize.Height + (int)(formSize.Y * (e - 1) / len));
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = (formSize.Y / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    default:
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = (formSize.Y * btn.Chan / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                }
            }
            if (schMap == null || schMap.Size != Size)
                schMap = new Bitmap(formSize.X, formSize.Y);
            if (pictureBoxScheme.Size != Size)
                pictureBoxScheme.Size = Size;
            if (pictureBoxScheme.BackgroundImage != schMap)
                pictureBoxScheme.BackgroundImage = schMap;
            Graphics graphics = Graphics.FromImage(schMap);
            Pen pen = new Pen(lineColor, 3);
            graphics.Clear(BackColor);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int inln = ENSignal.enable ? formSize.X / visual : 50;
            int outln = formSize.X * ENSpeake.col / visual;
            int H = formSize.Y / (o + 2), L = formSize.Y * o / (o + 2);
            int y1 = formSize.Y * 2 / (o + 2);
            int y2 = formSize.Y * 3 / (o + 2);
            graphics.DrawLine(pen, inln, H, outln, H);
            graphics.DrawLine(pen, inln, y1, outln, y1);
            graphics.DrawLine(pen, inln, y2, outln, y2);
            graphics.DrawLine(pen, inln, L, outln, L);
            pen.Dispose();
            graphics.Dispose();
            pictureBoxScheme.Refresh();
        }
        /// <summary>
        /// Places buttons and draws lines exactly as Scheme2_4_NxM does, but leaves each button's
        /// visibility unchanged.
        /// </summary>
        private void Scheme2Env_4xSE_NxM()
        {
            Point formSize = new Point(Size.Width, Size.Height);
            Size btnSize = new System.Drawing.Size(100, 60);
            int e = (modepara.CountIntEnv > modepara.CountIntMid ? modepara.CountIntEnv : modepara.CountIntMid);
            int o = modepara.CountOutPut;
            int len = (e > o ? e : o) + 2;
            int x = (formSize.X / visual) - (btnSize.Width / 2);
            labelIn1.Location = new Point(x, (formSize.Y / len) - 25);
            labelIn2.Location = new Point(x, (formSize.Y * 4 / len) - 25);
            labelIn3.Location = new Point(x, (formSize.Y * 2 / len) - 25);
            labelIn4.Location = new Point(x, (formSize.Y * 3 / len) - 25);
            labelIn1.Visible = !ENSignal.enable;
            labelIn2.Visible = !ENSignal.enable;
            labelIn3.Hide();
            labelIn4.Hide();
            int y;
            for (int i = 0; i < listButtonMode.Count; i++)
            {
                ButtonMode btn = listButtonMode[i];
                switch (btn.Func)
                {
                    case ButtonFuncCode.IntSignal:
                        btn.Size = new System.Drawing.Size(btnSize.Width, btnSize.Height + (int)(formSize.Y * (e - 1) / len));
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = (formSize.Y / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    case ButtonFuncCode.IntEnv:
                        y = 0;
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        if (btn.Chan == 1) y = (formSize.Y / len) - (btnSize.Height / 2);
                        if (btn.Chan == 2) y = (formSize.Y * 4 / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    case ButtonFuncCode.MixNM:
                        btn.Size = new System.Drawing.Size(btnSize.Width, btnSize.Height + (int)(formSize.Y * (e - 1) / len));
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = (formSize.Y / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                    case ButtonFuncCode.OutPre:
                    case ButtonFuncCode.MixAB:
                    default:
                        x = (formSize.X * btn.Col / visual) - (btnSize.Width / 2);
                        y = (formSize.Y * btn.Chan / len) - (btnSize.Height / 2);
                        btn.Location = new Point(x, y);
                        break;
                }
            }
            if (schMap == null || schMap.Size != Size)
                schMap = new Bitmap(formSize.X, formSize.Y);
            if (pictureBoxScheme.Size != Size)
                pictureBoxScheme.Size = Size;
            if (pictureBoxScheme.BackgroundImage != schMap)
                pictureBoxScheme.BackgroundImage = schMap;
            Graphics graphics = Graphics.FromImage(schMap);
            Pen pen = new Pen(lineColor, 3);
            graphics.Clear(BackColor);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int inln = ENSignal.enable ? formSize.X / visual : 50;
            int outln = formSize.X * ENSpeake.col / visual;
            int H = formSize.Y / (o + 2), L = formSize.Y * o / (o + 2);
            int mixO = formSize.X * ENMixNM_.col / visual;
            int y1 = formSize.Y * 2 / (o + 2);
            int y2 = formSize.Y * 3 / (o + 2);
            graphics.DrawLine(pen, inln, H, outln, H);
            graphics.DrawLine(pen, mixO, y1, outln, y1);
            graphics.DrawLine(pen, mixO, y2, outln, y2);
            graphics.DrawLine(pen, inln, L, outln, L);
            pen.Dispose();
            graphics.Dispose();
            pictureBoxScheme.Refresh();
        }

        /// <summary>
        /// A resize reruns only the layout and the bottom panel placement; the button set stays. It
        /// relies on modepara already being set, since ChangeSchemeButton throws while it is null.
        /// </summary>
        private void FormSchme_SizeChanged(object sender, EventArgs e)
        {           
            ChangeSchemeButton();
            ChangeAddiai();
        }

        /// <summary>
        /// Each caption is read from Resource on every access, so ChangeLanguage picks up the
        /// current language.
        /// </summary>
        string BtnSignalName
        {
            get
            {
                return Resource.IntputSignal;
            }
        }
        string BtnIntUseName
        {
            get
            {
                return Resource.IntputEqualizerUse;
            }
        }
        string BtnIntPreName
        {
            get
            {
                return Resource.IntputEqualizerPre;
            }
        }
        string BtnIntputName
        {
            get
            {
                return Resource.IntputEqualizer;
            }
        }
        string BtnIntPstName
        {
            get
            {
                return Resource.IntputEqualizerPst;
            }
        }
        string BtnOutPreName
        {
            get
            {
                return Resource.OutputEqualizerPre;
            }
        }
        string BtnOutputName
        {
            get
            {
                return Resource.OutputEqualizer;
            }
        }
        string BtnLimitName
        {
            get
            {
                return Resource.Limiter;
            }
        }
        string BtnDampName
        {
            get
            {
                return Resource.Damp;
            }
        }
        string BtnRouteName
        {
            get
            {
                return Resource.SignalRoute;
            }
        }
        string BtnMixerName
        {
            get
            {
                return Resource.Mixer;
            }
        }


        /// <summary>
        /// Applies the current resource strings to the fixed labels, buttons, combo box and menu.
        /// </summary>
        private void ControlLanguage()
        {
            labelIn1.Text = BtnSignalName + 1.ToString();
            labelIn2.Text = BtnSignalName + 2.ToString();
            labelIn3.Text = BtnSignalName + 3.ToString();
            labelIn4.Text = BtnSignalName + 4.ToString();
            labelSignal.Text = Resource.SignalSource;
            labelNoise.Text = Resource.NoiseThreshold;
            btnLock.Text = Resource.Locking;
            btnLink.Text = Resource.LinkGroup;

            // Labels are right-aligned 5 px left of their controls. This runs after the texts are
            // set because AutoSize labels take their new width from the text.
            labelSignal.Left = cbSignal.Left - labelSignal.Width - 5;
            labelNoise.Left = pbuNoise.Left - labelNoise.Width - 5;

            if (cbSignal.Visible)
            {
                // Removing then re-adding the handler keeps exactly one subscription, and keeps
                // the item rewrite away from CbSignal_SelectedIndexChanged.
                cbSignal.SelectedIndexChanged -= CbSignal_SelectedIndexChanged;
                cbSignal.Items[0] = Resource.OnlyAnalog;
                cbSignal.Items[1] = Resource.OnlyDigital;
                cbSignal.Items[2] = Resource.MasterAnalog;
                cbSignal.Items[3] = Resource.MasterDigital;
                cbSignal.SelectedIndexChanged += CbSignal_SelectedIndexChanged;
            }

            // Menu items are addressed by fixed index in the order BtnSch_MouseDown added them.
            if (menu != null && !menu.IsDisposed)
            {
                menu.Items[0].Text = Resource.OpCopy;
                menu.Items[1].Text = Resource.OpPaste;
                menu.Items[2].Text = Resource.OpImport;
                menu.Items[3].Text = Resource.OpExport;
            }
        }
        /// <summary>
        /// Recaptions every existing button by its Func, then the fixed controls, then passes the
        /// Language message to the input dialog so it switches too.
        /// </summary>
        private void ChangeLanguage()
        {
            for (int i = 0; i < listButtonMode.Count; i++)
            {
                ButtonMode btn = listButtonMode[i];
                switch (btn.Func)
                {
                    case ButtonFuncCode.IntSignal:
                        btn.Text = BtnSignalName;
                        break;
                    case ButtonFuncCode.MixAB:
                        btn.Text = BtnMixerName;
                        break;
                    case ButtonFuncCode.MixNM:
                        btn.Text = BtnRouteName;
                        break;
                    case ButtonFuncCode.IntEnv:
                        btn.Text = BtnIntUseName;
                        break;
                    case ButtonFuncCode.IntPre:
                        btn.Text = BtnIntPreName;
                        break;
                    case ButtonFuncCode.IntMid:
                        btn.Text = BtnIntputName;
                        break;
                    case ButtonFuncCode.IntPst:
                        btn.Text = BtnIntPstName;
                        break;
                    case ButtonFuncCode.Limiter:
                        btn.Text = BtnLimitName;
                        break;
                    case ButtonFuncCode.Damp:
                        btn.Text = BtnDampName;
                        break;
                    case ButtonFuncCode.Speaker:
                        btn.Text = Resource.Output + btn.Chan.ToString();
                        break;
                    case ButtonFuncCode.OutPut:
                        btn.Text = BtnOutputName;
                        break;
                    case ButtonFuncCode.OutPre:
                        btn.Text = BtnOutPreName;
                        break;
                    default:
                        break;
                }
            }
            ControlLanguage();
            if (formInput != null)
                formInput.MessageProcess(null, MSG_TYPE.Language, null);
        }
        /// <summary>
        /// Language retranslates this page. LINK_GROUP goes on to this form's own MessageEvent
        /// subscriber; BtnLink_Click routes the link dialog's messages here, so they reach the host
        /// this way. Always returns 0.
        /// </summary>
        public override int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {       
            switch (cmd)
            {
                case MSG_TYPE.Language:
                    ChangeLanguage();
                    break;
                case MSG_TYPE.LINK_GROUP:
                    {
                        UserBaseMsgEvent handle = MessageEvent;
                        if (handle != null)
                            handle(p, cmd, msg);
                    }
                    break;
            }
            return 0;
        }
        /// <summary>
        /// Dispatches a block button by its Func. chan converts Chan to a 0-based index; it is -1
        /// for Chan 0 blocks, which do not use it.
        /// </summary>
        private void BtnSch_Click(object sender, EventArgs e)
        {           
            ButtonMode m = (ButtonMode)sender;
            int chan = m.Chan - 1;
            switch (m.Func)
            {
                case ButtonFuncCode.IntSignal:
                    {
                        // The input dialog is modal and disposed once it closes, so the next click
                        // creates a new one.
                        if (formInput == null || formInput.IsDisposed)
                            formInput = new FormInput(ref product);
                        Form pa = TopLevelControl as Form;                        
                        Point pl = pa.Location;
                        formInput.Location = new Point(((pa.Width - formInput.Width) >> 1) + pl.X, ((pa.Height - formInput.Height) >> 1) + pl.Y);
                        formInput.ShowDialog();
                        formInput.Dispose();
                    }                   
                    break;
                case ButtonFuncCode.MixAB:
                    // Toggles the AB mixer; XOR with 1 turns 0 into 1 and 1 into 0. The layout is
                    // redone first so the button and lines show the new state, and then the
                    // product's UpdataMixer is called.
                    if (!(modepara.mixer is MixerAB mixer))
                        return;
                    if (!(Product is ProductDspd prod))
                        return;
                    mixer.enable ^= 1;
                    ChangeSchemeButton();
                    prod.UpdataMixer(0, 0);                
                    break;
                case ButtonFuncCode.MixNM:
                    // The routing page is only requested when a mixer object exists.
                    if (modepara.mixer == null)
                        return;
                    else
                        jumpPage?.Invoke(new PageClass(ButtonFuncCode.MixNM, 0));
                    break;
                case ButtonFuncCode.IntEnv:
                    jumpPage?.Invoke(new PageClass(ButtonFuncCode.IntEnv, chan));
                    break;
                case ButtonFuncCode.IntPre:
                    jumpPage?.Invoke(new PageClass(ButtonFuncCode.IntPre, chan));
                    break;
                case ButtonFuncCode.IntMid:
                    jumpPage?.Invoke(new PageClass(ButtonFuncCode.IntMid, chan));
                    break;
                case ButtonFuncCode.IntPst:
                    jumpPage?.Invoke(new PageClass(ButtonFuncCode.IntPst, chan));
                    break;
                case ButtonFuncCode.OutPre:
                    jumpPage?.Invoke(new PageClass(ButtonFuncCode.OutPre, chan));
                    break;
                // Damping buttons open the Limiter page for their channel, the same page the
                // limiter button opens.
                case ButtonFuncCode.Damp:
                    jumpPage?.Invoke(new PageClass(ButtonFuncCode.Limiter, chan));
                    break;
                case ButtonFuncCode.Limiter:
                    jumpPage?.Invoke(new PageClass(ButtonFuncCode.Limiter, chan));
                    break;
                case ButtonFuncCode.OutPut:
                    jumpPage?.Invoke(new PageClass(ButtonFuncCode.OutPut, chan));
                    break;
                default: break;
            }
        }
        private void BtnSelect_Click(object sender, EventArgs e)
        {           
            
        }  
        /// <summary>
        /// Asks the host synchronously for the object held for pasting; the subscriber is expected
        /// to fill msg.value. Returns null when there is no subscriber or it sets nothing.
        /// </summary>
        private object GetPast()
        {
            P2P p = new P2P(MsgSource.Schme);
            OneValueMessage<Object> msg = new OneValueMessage<Object>(null);
            UserBaseMsgEvent handle = MessageEvent;
            if (handle != null)
                handle(p, MSG_TYPE.PAST_REQUEST, msg);
            return msg.value;
        }
        /// <summary>
        /// MenuChan is recorded for any right-clicked button, but the menu only opens for speaker
        /// buttons.
        /// </summary>
        private void BtnSch_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;           
            ButtonMode btn = (ButtonMode)sender;
            MenuChan = btn.Chan - 1;
            if (btn.Func != ButtonFuncCode.Speaker)
                return;
            // The menu is built on first use and again after disposal; item order fixes the
            // indices used elsewhere.
            if (menu == null || menu.IsDisposed)
            {
                menu = new SyveTro.RightMenu();
                menu.Add(Resource.OpCopy, MenuCopy);
                menu.Add(Resource.OpPaste, MenuPase);
                menu.Add(Resource.OpImport, MenuImpt);
                menu.Add(Resource.OpExport, MenuExpt);
            }
            object p = GetPast();
            // Paste is enabled only when the object held by the host is an OutPutPara.
            menu.Items[1].Enabled = p is OutPutPara;
            // e is relative to the button, so adding the button's Location gives the position in
            // this form's coordinates.
            menu.Show(this, new Point(e.X + btn.Location.X, e.Y + btn.Location.Y));
        }
        /// <summary>
        /// Posts the Clone() of the channel's output parameters rather than the live object.
        /// BeginInvoke runs the subscriber asynchronously, so the menu does not wait.
        /// </summary>
        private void MenuCopy(object sender, EventArgs e)
        {
            P2P p = new P2P(MsgSource.Schme);
            UserBaseMsgEvent handle = MessageEvent;
            if (handle == null)
                return;
            handle.BeginInvoke(p, MSG_TYPE.COPY, new OneValueMessage<object>(modepara.OutPutPart[MenuChan].Clone()), null, null);
        }
        /// <summary>
        /// Only the target channel index is posted; the data to paste is not sent from here.
        /// </summary>
        private void MenuPase(object sender, EventArgs e)
        {
            P2P p = new P2P(MsgSource.Schme);
            UserBaseMsgEvent handle = MessageEvent;
            if (handle == null)
                return;
            handle.BeginInvoke(p, MSG_TYPE.PAST, new OneValueMessage<int>(MenuChan), null, null);
        }
        /// <summary>
        /// Imports a binary block into the right-clicked output channel. GetType fills the expected
        /// file type from the current channel. The import stops on a false Import result, a null
        /// tag, or data that does not convert to OutPutPara.
        /// </summary>
        private void MenuImpt(object sender, EventArgs e)
        {
            ImExportBinary ieb = new ImExportBinary();
            ExportBlock.GetType(modepara.OutPutPart[MenuChan], true, ref ieb.type);
            if (!ieb.Import())
                return;
            if (ieb.tag == null)
                return;
            ChanPara newData = ExportBlock.ArrayToData((byte[])ieb.tag, false);
            if (!(newData is OutPutPara))
                return;
            P2P p = new P2P(MsgSource.Schme);
            UserBaseMsgEvent handle = MessageEvent;
            if (handle == null)
                return;
            // The channel index and the converted data are posted asynchronously to the host.
            handle.BeginInvoke(p, MSG_TYPE.IMPORT, new TwoValueMessage<int, Object>(MenuChan, newData), null, null);
        }
        /// <summary>
        /// Serializes the channel's output parameters, together with its index, into bytes and
        /// hands them to the exporter through tag.
        /// </summary>
        private void MenuExpt(object sender, EventArgs e)
        {
            byte[] bytes = null;           
            ImExportBinary ieb = new ImExportBinary();
            ExportBlock.GetBytes((ChanPara)modepara.OutPutPart[MenuChan], MenuChan, true, ref bytes, ref ieb.type);
            ieb.tag = bytes;
            ieb.Export();
        }

        /// <summary>
        /// Places the bottom panel and shows or hides the signal-source and noise controls
        /// according to EnSource and EnNoise.
        /// </summary>
        private void ChangeAddiai()
        {
            // The panel is centered horizontally and sits 50 px above the bottom edge. Example: a
            // 1037x635 form with the 880x45 panel gives x (1037 - 880) >> 1 = 78 and y 635 - 45 -
            // 50 = 540.
            panelLock.Location = new System.Drawing.Point((Width - panelLock.Width) >> 1, Height - panelLock.Height - 50);
            if (EnSource)
            {
                labelSignal.Show();
                cbSignal.Show();
                // The handler is detached while the four items are relabelled and re-attached
                // once, as in ControlLanguage.
                cbSignal.SelectedIndexChanged -= CbSignal_SelectedIndexChanged;

                cbSignal.Items[0] = Resource.OnlyAnalog;
                cbSignal.Items[1] = Resource.OnlyDigital;
                cbSignal.Items[2] = Resource.MasterAnalog;
                cbSignal.Items[3] = Resource.MasterDigital;

                cbSignal.SelectedIndexChanged += CbSignal_SelectedIndexChanged;
                labelSignal.Focus();
            }
            else
            {
                labelSignal.Hide();
                cbSignal.Hide();
            }
            
            if (EnNoise)
            {
                labelNoise.Show();
                pbuNoise.Show();
                // pbuNoise shows the stored threshold only when additional data exists; otherwise
                // it keeps its current value.
                if (additional != null)
                    pbuNoise.Value = (float)additional.noise;
            }
            else
            {
                labelNoise.Hide();
                pbuNoise.Hide();
            }
        }    

        /// <summary>
        /// Stores the selected index as a SignalSelect value, so the enum order must match the four
        /// combo box items, then pushes the change.
        /// </summary>
        private void CbSignal_SelectedIndexChanged(object sender, EventArgs e)
        {
            labelSignal.Focus();
            if (additional != null)
                additional.signal = (SignalSelect)cbSignal.SelectedIndex;
            UpdataAdditi();
        }
        private void ComboBoxModeInt_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        private void ComboBoxModeOut_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Link-group dialog; it is disposed after each modal showing, so it is recreated on every
        /// click.
        /// </summary>
        FormLink formLink;
        /// <summary>
        /// Handler for pbuNoise. An unchanged value is ignored to avoid a redundant push. The float
        /// is cast to sbyte, which truncates toward zero, so -95.7 becomes -95.
        /// </summary>
        private void ChangeVaule(int code, float temp)
        {
            if (additional == null)
                return;
            if (additional.noise == temp)
                return;
            additional.noise = (sbyte)temp;
            UpdataAdditi();
        }

        /// <summary>
        /// Pushes the additional settings through UpDataToArry, and does nothing when there are
        /// none.
        /// </summary>
        private void UpdataAdditi()
        {   
           additional?.UpDataToArry();
        }

        /// <summary>
        /// Opens the link-group dialog modally, centered on the top-level form. Its MessageEvent is
        /// routed back to MessageProcess, and before showing it receives the product's link input
        /// count, output count and bytes in a LINK_GROUP message.
        /// </summary>
        private void BtnLink_Click(object sender, EventArgs e)
        {
            if (formLink == null || formLink.IsDisposed)
                formLink = new FormLink();
            Form pa = TopLevelControl as Form;
            Point pl = pa.Location;
            formLink.Location = new Point(((pa.Width - formLink.Width) >> 1) + pl.X, ((pa.Height - formLink.Height) >> 1) + pl.Y);
            formLink.MessageEvent = MessageProcess;
            ThreeValueMessage<int, int, byte[]> msg = new ThreeValueMessage<int, int, byte[]>(product.Link.CountInt, product.Link.CountOut, product.Link.GetBytes());
            formLink.MessageProcess(new P2P(MsgSource.Schme), MSG_TYPE.LINK_GROUP, msg);
            // ShowDialog blocks until the dialog closes, and it is disposed right after.
            formLink.ShowDialog();
            formLink.Dispose();
        }

        /// <summary>
        /// Lock dialog, handled the same way as the link dialog: recreated whenever the previous
        /// one is disposed.
        /// </summary>
        FormLocked formLocked;
        /// <summary>
        /// Creates the lock dialog if needed, centers it, gives it the product through Set, shows
        /// it modally and disposes it after closing.
        /// </summary>
        private void BtnLock_Click(object sender, EventArgs e)
        {
            if (formLocked == null || formLocked.IsDisposed)
                formLocked = new FormLocked();
            Form pa = TopLevelControl as Form;
            Point pl = pa.Location;
            formLocked.Location = new Point(((pa.Width - formLocked.Width) >> 1) + pl.X, ((pa.Height - formLocked.Height) >> 1) + pl.Y);
            formLocked.Set(Product);
            formLocked.ShowDialog();
            formLocked.Dispose();
        }
    }

    
}
