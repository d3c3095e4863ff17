/*
 * Hosts a window that plots the magnitude, phase and coefficient curves of one or more FIR
 * filters, and sends a selected filter's coefficients or an on/off flag out through MessageEvent.
 * Filters live in three lists kept index-aligned: Firs holds the coefficients, sumWave.WaveFt the
 * computed curves, and PanelFirs the selector rows, whose No equals that shared index. Filter 0 is
 * built in the constructor from the given coefficients and is refreshed by SHOW_FIR_HN messages.
 * Further filters come from imported files and can be removed again. TimeIndex records the
 * selected row, and ParaUpdata followed by ControlUpdata lays out the controls, computes every
 * curve and redraws both plots.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace WindowsFormsDSP
{
    /// <summary>
    /// Filter 0 is permanent: it can only be reset, never removed, so each list always holds at
    /// least one entry.
    /// </summary>
    public class FormFirSet : UserMessage.FormBase
    {
        /// <summary>
        /// Delegate types that let the UI methods below re-run themselves on the form's thread
        /// through Invoke.
        /// </summary>
        private delegate void CallBackPara();
        private delegate void CallBackParaDoubleArry(int samplerate, double[] hn);
        private delegate void CallBackParaInt(int ch);

        private int Taps;                                   // 滤波器抽头数
        private int SampleRate;                             // 采样率

        /// <summary>
        /// Indexes Firs, sumWave.WaveFt and PanelFirs at once, so any value other than -1 must be a
        /// valid index in all three.
        /// </summary>
        int TimeIndex = -1;                                 // 滤波器索引 -1-未选择  0~n-滤波器
        bool enReDraw = true;                             // 绘制响应允许
        /// <summary>
        /// Entry i describes the same filter as sumWave.WaveFt[i] and PanelFirs[i]; every add or
        /// remove must touch all three lists.
        /// </summary>
        private System.Collections.Generic.List<FilterFir> Firs;
        private System.Collections.Generic.List<SyveTro.PanelFir2> PanelFirs;

        /// <summary>
        /// Created by the first ParaUpdata call; SetHn, the combo handlers and the redraw methods
        /// use it without a null check, so they rely on the constructor having run FormInit.
        /// </summary>
        public SumWave sumWave;                             // 滤波器响应曲线
        int chan;                                           // 当前选择通道

        System.Windows.Forms.FormWindowState state;         // 当前窗口状态
        #region 界面设计
        private SyveTro.ButtonCheck btnEnable;
        private SyveTro.PictureBoxFilter pbMage;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnFIRImport;
        private System.Windows.Forms.Button btnFIRExport;
        private System.Windows.Forms.Label RangeTaps;
        private System.Windows.Forms.Panel panelFIR;
        private SyveTro.PictureBoxFir pbTaps;
        private System.Windows.Forms.Button btnReMove;
        private SyveTro.LabelAngle labelMagn;
        private SyveTro.LabelAngle labelTaps;
        private SyveTro.LabelAngle labelRate;
        private SyveTro.LabelAngle labelPhas;
        private SyveTro.PanelFir2 panelFir0;
        private System.Windows.Forms.ComboBox cbMage;
        private System.Windows.Forms.ComboBox cbTaps;
        private System.Windows.Forms.Label RangeMage;
        private System.ComponentModel.IContainer components = null;
        #endregion

        /// <summary>
        /// Indexed directly by cbMage.SelectedIndex; index 0 gives the ±15 dB range that FormInit
        /// also sets on pbMage.
        /// </summary>
        private static readonly float[] DefaultMage = new float[] { 15, 30, 45, 60, 80 };
        /// <summary>
        /// Indexed directly by cbTaps.SelectedIndex; SetComboBox selects index 4, which matches the
        /// ±1 range that FormInit sets on pbTaps.
        /// </summary>
        private static readonly float[] DefaultTaps = new float[] { 0.01f, 0.05f, 0.1f, 0.5f, 1f };
        #region 初始化
        /// <summary>
        /// 初始化窗口 FormFirSet
        /// </summary>
        public FormFirSet()
        {
            #region VS窗体
            InitializeComponent();
            this.labelMagn.AAutoSize = true;
            this.labelPhas.AAutoSize = true;
            this.labelTaps.AAutoSize = true;
            this.labelRate.AAutoSize = true;
            #endregion
            // Taps and SampleRate must be set before FormInit, which sizes filter 0 and the time
            // axis from them.
            this.Taps = 384;
            this.SampleRate = 48000;
            // With the default 384 taps at 48000 Hz, the tap plot's axis in FormInit spans 384 *
            // 1000 / 48000 = 8 mS.
            FormInit(null);
        }
        public FormFirSet(double[] hn, int taps, int rate)
        {
            #region VS窗体
            InitializeComponent();
            this.labelMagn.AAutoSize = true;
            this.labelPhas.AAutoSize = true;
            this.labelTaps.AAutoSize = true;
            this.labelRate.AAutoSize = true;
            #endregion
            // Unlike the default constructor, this one starts filter 0 from the caller's
            // coefficients, tap count and sample rate.
            this.Taps = taps;
            this.SampleRate = rate;
            FormInit(hn);
        }
        /// <summary>
        /// 装载窗口，加载默认滤波器参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormFilterSet_Load(object sender, EventArgs e)
        {
            this.Icon = PublicVar.Icon_Big;
            ChangeLanguage();
            // The export button stays hidden, and its click handler does nothing.
            btnFIRExport.Visible = false;
            // Fills the range combo boxes only once the form loads; their handlers touch sumWave,
            // which FormInit has already created by then.
            SetComboBox();
        }
        private void FormFirSet_Click(object sender, EventArgs e)
        {
            // Clicking the form background clears the selection. Focus moves to a label, the old
            // row gets the form's background colour back, the buttons that need a selection are
            // disabled, and both plots are redrawn with no filter highlighted.
            RangeMage.Focus();
            if ((TimeIndex >= 0) && (TimeIndex < PanelFirs.Count))
                PanelFirs[TimeIndex].BackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            btnReMove.Enabled = false;
            btnApply.Enabled = false;
            TimeIndex = -1;
            ReDrawMage();
            ReDrawTaps();
        }
        /// <summary>
        /// 初始化所有控件
        /// </summary>
        private void FormInit(double[] hn)
        {
            // Filter 0 gets the current Taps length and is loaded with the supplied coefficients;
            // Firs is rebuilt here, so this list holds only filter 0 afterwards.
            FilterFir fir0 = new FilterFir(Taps);
            fir0.Reset();
            fir0.SetHnDsp(hn);
            fir0.enable = 1;
            Firs = new System.Collections.Generic.List<FilterFir>();
            Firs.Add(fir0);

            // panelFir0 comes from the designer and is registered only once, the first time
            // PanelFirs is built; its rate label shows kHz, so 48000 gives 48.
            if (PanelFirs == null)
            {
                this.panelFir0.Set("Custom", SampleRate / 1000, this.PanelFir_Click, this.PanelFirCheckBox_Click);
                this.panelFir0.No = 0;
                PanelFirs = new System.Collections.Generic.List<SyveTro.PanelFir2>();
                PanelFirs.Add(this.panelFir0);
            }

            TimeIndex = -1;
            this.pbMage.YLMax = 15;
            this.pbMage.YLMin = -15;
            this.pbMage.YLEn = true;
            this.pbMage.YREn = true;
            this.pbTaps.YLMax = 1;
            this.pbTaps.YLMin = -1;
            this.pbTaps.YLEn = true;
            this.pbTaps.YREn = false;
            this.pbTaps.AxisMin = 0;
            // Axis in milliseconds: Taps samples at SampleRate Hz last Taps * 1000 / SampleRate
            // mS.
            this.pbTaps.AxisMax = Taps * 1000f / SampleRate;
            this.pbTaps.AxisAv = 1;
            this.pbTaps.AxisUnit = "mS";
            // Builds the curve objects and runs the first layout and draw; both buttons start
            // disabled because nothing is selected yet.
            ParaUpdata();
            btnApply.Enabled = false;
            btnReMove.Enabled = false;
        }
        /// <summary>
        /// 改变语言
        /// </summary>
        private void ChangeLanguage()
        {
            RangeMage.Text = Resource.Magnitude;
            RangeMage.Left = 10;
            // Label and combo positions are chained from each control's Right edge plus its
            // margin, so the row reflows when translated text changes the auto-sized label widths.
            cbMage.Left = RangeMage.Right + cbMage.Margin.Left;

            RangeTaps.Text = Resource.Taps;
            RangeTaps.Left = cbMage.Right + RangeTaps.Margin.Left;
            cbTaps.Left = RangeTaps.Right + cbTaps.Margin.Left;

            this.labelMagn.Text = Resource.Magnitude;
            this.labelPhas.Text = Resource.Phase;
            this.labelTaps.Text = Resource.Taps;
            this.labelRate.Text = Resource.Rate;
            // The four rotated column headers are bottom-aligned at y = 97, just above the first
            // selector row, which sits at y = 100.
            int y = 97;
            this.labelMagn.Top = y - this.labelMagn.Height;
            this.labelPhas.Top = y - this.labelPhas.Height;
            this.labelTaps.Top = y - this.labelTaps.Height;
            this.labelRate.Top = y - this.labelRate.Height;

            btnFIRImport.Text = Resource.OpImport;
            btnFIRExport.Text = Resource.OpExport;
            btnReMove.Text = Resource.ReMove;
            btnApply.Text = Resource.Apply;
            btnEnable.Text = Resource.Enabled;
        }
        /// <summary>
        /// 消息处理
        /// </summary>
        /// <param name="p">消息来源</param>
        /// <param name="cmd">消息</param>
        /// <param name="msg">消息载体</param>
        /// <returns>0</returns>
        public override int MessageProcess(UserMessage.P2P p, UserMessage.MSG_TYPE cmd, UserMessage.BaseMessage msg)
        {
            // Only language changes and new coefficients for filter 0 are handled; every other
            // message type is ignored, and 0 is returned in every case.
            switch (cmd)
            {
                case UserMessage.MSG_TYPE.Language:
                    if (!this.IsDisposed) ChangeLanguage();
                    break;
                case UserMessage.MSG_TYPE.SHOW_FIR_HN:    // 滤波器参数发生变化
                    // value1 carries the sample rate and value2 the coefficient array, matching
                    // SetHn's parameters; a message of any other shape is dropped.
                    UserMessage.TwoValueMessage<int, double[]> hn = msg as UserMessage.TwoValueMessage<int, double[]>;
                    if (hn != null)
                        SetHn(hn.value1, hn.value2);
                    break;
            }
            return 0;
        }
        #endregion
        /// <summary>
        /// 参数变更，更新界面
        /// </summary>
        public void ParaUpdata()
        {
            // Re-enters itself on the UI thread, because it reads controls and rebuilds sumWave.
            if (this.InvokeRequired)
            {
                CallBackPara cb = new CallBackPara(ParaUpdata);
                this.Invoke(cb);
            }
            else
            {
                if (sumWave == null) sumWave = new SumWave();

                // Sizes sumWave for the current number of filters and binds it to both picture
                // boxes. Each filter then gets its gain computed, with magnitude and tap curves
                // shown and phase hidden.
                sumWave.Set(Firs.Count, 1, 0, this.pbMage, this.pbTaps, null);
                sumWave.EnSum = false;
                sumWave.EnPolygon = false;
                sumWave.EnColor = true;
                for (int i = 0; i < Firs.Count; i++)
                {
                    FilterFir fir = Firs[i];
                    sumWave.WaveFt[i].CalcGain(fir, SampleRate);
                    sumWave.WaveFt[i].enable_gain = true;
                    sumWave.WaveFt[i].enable_phas = false;
                    sumWave.WaveFt[i].enable_taps = true;
                }
                // Curve point lists are not computed here; ControlUpdata does that after laying
                // out the plots.
                ControlUpdata();//计算滤波器曲线
            }
        }
        /// <summary>
        /// 更新控件
        /// </summary>
        public void ControlUpdata()
        {
            if (this.InvokeRequired)
            {
                CallBackPara cb = new CallBackPara(ControlUpdata);
                this.Invoke(cb);
            }
            else
            {
                #region 界面控件坐标计算
                int v1 = 30;                                                    // 顶部行位置
                // The button strip is pinned 2 px above the client bottom, and the plots fill the
                // space between y = 30 and 2 px above that strip.
                int v2 = this.ClientSize.Height - panelFIR.Height - 2;        // 底部行位置
                panelFIR.Location = new System.Drawing.Point(5, v2);          // 底部操作行
                v2 -= 2;                                                        // FIR容器的底部
                int YS;

                // 显示幅频响应
                int w1 = ClientSize.Width - 5 - 5 - 200;                 // 窗口宽度(除去右侧板子)
                // The vertical space is split 300 : 190 out of 492 between the two plots. With the
                // initial 784 x 562 client area, v2 = 562 - 25 - 2 - 2 = 533, so the magnitude
                // plot is (533 - 30) * 300 / 492 = 306 px high and 784 - 210 = 574 px wide.
                int h1 = (v2 - v1) * 300 / 492;
                this.pbMage.Set(new System.Drawing.Point(5, v1), new System.Drawing.Size(w1, h1));
                // 显示Taps响应
                w1 = ClientSize.Width - 5 - 5 - 200;                     // 窗口宽度(除去右侧板子)
                h1 = (v2 - v1) * 190 / 492;
                // The tap plot is bottom-anchored at v2; in the same example it is 503 * 190 / 492
                // = 194 px high, with integer division truncating.
                this.pbTaps.Set(new System.Drawing.Point(5, v2 - h1), new System.Drawing.Size(w1, h1));

                // 右侧设置板
                YS = ClientSize.Width - 200;
                for (int i = 0; i < PanelFirs.Count; i++)
                {
                    // Selector rows form a 200 px column on the right, 25 px apart starting at y =
                    // 100; import and remove use the same spacing.
                    PanelFirs[i].Location = new System.Drawing.Point(YS, 100 + 25 * i);
                }
                // 绘制右侧文字
                this.labelMagn.Left = YS + 47;
                // Column headers are offset 20 px apart around YS + 47, so that they line up over
                // the selector rows.
                this.labelPhas.Left = YS + 47 + 20;
                this.labelTaps.Left = YS + 47 + 40;
                this.labelRate.Left = YS + 47 - 20;

                // 数据刷新
                for (int i = 0; i < Firs.Count; i++)
                {
                    FilterFir Fir = Firs[i];
                    // Curves are recomputed for every filter after the plots have been resized, so
                    // each layout pass also refreshes all curve data.
                    sumWave.WaveFt[i].CalcCurveTaps(ref Fir, SampleRate);
                    sumWave.WaveFt[i].CalcCurveMage();
                }
                ReDrawMage();
                ReDrawTaps();
                #endregion
            }
        }
        public void SetHn(int samplerate, double[] hn)
        {
            // Returns quietly if the window has already closed, since messages can still arrive
            // after that.
            if (this.IsDisposed) { return; }

            if (SampleRate != samplerate)
                SampleRate = samplerate;

            FilterFir fir0 = Firs[0];
            // 抽头变更
            if (Taps != hn.Length)
            {
                Taps = hn.Length;
                fir0.Count = hn.Length;
            }
            fir0.SetHnDsp(hn);
            // Curve math for filter 0 runs on the calling thread; only the rate label and the
            // redraws are marshalled through Invoke.
            sumWave.WaveFt[0].CalcGain(fir0, SampleRate);
            sumWave.WaveFt[0].CalcCurveTaps(ref fir0, SampleRate);
            sumWave.WaveFt[0].CalcCurveMage();

            this.Invoke(new Action(() =>
            {
                PanelFirs[0].SetRate(SampleRate);
                ReDrawMage();
                ReDrawTaps();
            }));
        }
        /// <summary>
        /// 重新绘制滤波器幅频响应
        /// </summary>
        private void ReDrawMage()
        {
            if (this.InvokeRequired)
            {
                CallBackPara cb = new CallBackPara(ReDrawMage);
                this.Invoke(cb);
            }
            else
            {
                // Skipped while enReDraw is false, which Form_ResizeBegin sets during a resize
                // drag.
                if (enReDraw == false) return;
                // The bitmap is one pixel larger than the curve area in each direction. It and its
                // Graphics are disposed as soon as ReDraw returns; TimeIndex lets the drawing set
                // apart the selected filter.
                Bitmap bmp = new Bitmap(pbMage.Curve.Width + 1, pbMage.Curve.Height + 1);
                Graphics g = Graphics.FromImage(bmp);
                sumWave.DrawMageFir(g, TimeIndex, chan);
                pbMage.ReDraw(bmp);
                g.Dispose();
                bmp.Dispose();
            }
        }
        /// <summary>
        /// 根据通道重画图像
        /// </summary>
        /// <param name="ch">通道</param>
        private void Draw(int ch)
        {
            if (this.InvokeRequired)
            {
                CallBackParaInt cb = new CallBackParaInt(Draw);
                // Marshals to the UI thread and then redraws the magnitude plot.
                this.Invoke(cb, ch);
            }
            else
            {
                ReDrawMage();
            }
        }
        private void ReDrawTaps()
        {
            if (this.InvokeRequired)
            {
                CallBackPara cb = new CallBackPara(ReDrawTaps);
                this.Invoke(cb);
            }
            else
            {
                // Same pattern as ReDrawMage, but it draws without checking enReDraw.
                Bitmap bmp = new Bitmap(pbTaps.Curve.Width + 1, pbTaps.Height + 1);
                Graphics g = Graphics.FromImage(bmp);
                sumWave.DrawTaps(g, TimeIndex);
                pbTaps.ReDraw(bmp);
                g.Dispose();
                bmp.Dispose();
            }
        }
        /// <summary>
        /// 离散傅里叶变换DFT算法
        /// DFT: 有限长序列离散傅里叶变换(Discrete Fourier Transform, DFT)
        /// </summary>
        /// <param name="fir">滤波器参数</param>
        private void Test_DFFT(FilterFir fir)
        {
            // Takes a forward DFT (direction 1) of HnCac, rewraps the phase, and then takes an
            // inverse DFT (direction -1) into x2.
            int N = fir.Count;
            Complex[] x = new Complex[N];
            Complex[] X = new Complex[N];
            Complex[] x2 = new Complex[N];
            Complex[] N2 = new Complex[N];
            for (int i = 0; i < N; i++)
            {
                x[i] = new Complex(fir.HnCac[i], 0);
                X[i] = new Complex();
                x2[i] = new Complex();
            }
            FirAlgorithm.DFT(x, X, N, 1);

            // Ts is the delay of the (N/2 - 1)th sample; with N = 384 at 48000 Hz it is 191 /
            // 48000 ≈ 3.98 ms. Bin i sits at i / N * SampleRate Hz, for example 125 Hz for i = 1.
            double Ts = (double)(N / 2 - 1) / SampleRate;
            for (int i = 0; i < N; i++)
            {
                // The polar form is used with Real as magnitude and Imag as angle, as the rebuild
                // through ToCartesian below shows.
                N2[i] = X[i].ToPolar();

            }
            // 调整相位持续性
            for (int i = 0; i < N; i++)
            {
                // Removes the linear phase -2π·f·Ts of that delay. Because C# % keeps the
                // dividend's sign, the remainder lies in (-2π, 2π), and the two checks fold it
                // into [-π, π].
                double ph = N2[i].Imag - (-2 * System.Math.PI * (i / (double)N * SampleRate) * Ts);
                ph %= (2 * System.Math.PI);
                if (ph > System.Math.PI)
                    ph -= 2 * System.Math.PI;
                if (ph < -System.Math.PI)
                    ph += 2 * System.Math.PI;
                N2[i].Imag = ph;
            }
            for (int i = 0; i < N; i++)
            {
                // Adds the same linear phase back and wraps it again, and then rebuilds each bin
                // from magnitude and angle.
                double ph = N2[i].Imag + (-2 * System.Math.PI * (i / (double)N * SampleRate) * Ts);
                ph %= (2 * System.Math.PI);
                if (ph > System.Math.PI)
                    ph -= 2 * System.Math.PI;
                if (ph < -System.Math.PI)
                    ph += 2 * System.Math.PI;
                X[i] = new Complex(N2[i].Real, ph).ToCartesian();
            }
            FirAlgorithm.DFT(X, x2, N, -1);
        }
        /// <summary>
        /// Fir滤波器选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PanelFir_Click(object sender, EventArgs e)
        {
            // panel.No is the shared list index, so it selects the matching filter and curve as
            // well as the row.
            SyveTro.PanelFir2 panel = (SyveTro.PanelFir2)sender;
            if ((TimeIndex >= 0) && (TimeIndex < PanelFirs.Count))
                PanelFirs[TimeIndex].BackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            TimeIndex = panel.No;

            // The selected row is highlighted in dark grey, and the previous one got the form
            // background back above; Apply and Remove are enabled only while a row is selected.
            PanelFirs[TimeIndex].BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            ReDrawMage();
            ReDrawTaps();
            btnApply.Enabled = true;
            btnReMove.Enabled = true;
        }
        /// <summary>
        /// 滤波器开关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PanelFirCheckBox_Click(object sender, SyveTro.CheckArgs e)
        {
            // e.No picks the filter and e.Index the checkbox. Gain and phase share the magnitude
            // plot, so both redraw it, while the tap flag redraws only the tap plot; any other
            // index does nothing.
            switch (e.Index)
            {
                case 0:         // 显示幅度
                    sumWave.WaveFt[e.No].enable_gain = e.Checked;
                    ReDrawMage();
                    break;
                case 1:         // 显示相位
                    sumWave.WaveFt[e.No].enable_phas = e.Checked;
                    ReDrawMage();
                    break;
                case 2:         // 显示Taps
                    sumWave.WaveFt[e.No].enable_taps = e.Checked;
                    ReDrawTaps();
                    break;
            }
        }

        /// <summary>
        /// 导入FIR滤波器(二进制文件)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnFIRImport_Click(object sender, EventArgs e)
        {
            #region 读取二进制文件
            int rate = SampleRate;
            int taps = Taps;
            ImExportBinary imex = new ImExportBinary();
            // taps and rate go in as the current values and may be changed by the import; the new
            // row's rate label uses the returned rate.
            DPAM_SDK.ImExResult result = imex.ImportFIR(ref taps, ref rate);
            switch (result)
            {
                case DPAM_SDK.ImExResult.Success:
                    {
                        double[] b = (double[])imex.tag;
                        // 判断滤波器参数
                        if (b.Length > Taps)
                        {
                            MessageBoxEx.Show(String.Format("抽头太多\nTaps = {0}", b.Length), "提示", MessageBoxButtons.OK);
                            return;
                        }

                        // 1 创建新滤波器
                        FilterFir fir = new FilterFir(Taps);
                        // Each coefficient is rounded to a multiple of 1/2^24 before it is stored
                        // as float. For example, 0.1 * 16777216 = 1677721.6, plus 0.5 truncates to
                        // 1677722, giving ≈ 0.10000002.
                        double div = Math.Pow(2, 24);
                        for (int i = 0; i < b.Length; i++)
                        {
                            // The coefficients are right-aligned: b's last value goes into HnDsp's
                            // last slot, so a short array fills only the tail, and the leading
                            // slots keep whatever FilterFir's constructor left there.
                            int d = (int)(b[b.Length - 1 - i] * div + 0.5);
                            fir.HnDsp[fir.Count - 1 - i] = (float)(d / div);
                        }
                        fir.enable = 1;
                        Firs.Add(fir);

                        // 2 创建新滤波器参数曲线
                        if ((TimeIndex >= 0) && (TimeIndex < PanelFirs.Count))
                            PanelFirs[TimeIndex].BackColor = System.Drawing.Color.FromArgb(28, 27, 23);
                        // The index is taken before Add, so it equals the new curve's position and
                        // also matches the filter just appended to Firs.
                        TimeIndex = sumWave.WaveFt.Count;
                        sumWave.WaveFt.Add(new WaveFltr(pbMage, pbTaps));
                        sumWave.WaveFt[TimeIndex].CalcGain(fir, SampleRate);
                        sumWave.WaveFt[TimeIndex].CalcCurveTaps(ref fir, SampleRate);
                        sumWave.WaveFt[TimeIndex].CalcCurveMage();
                        sumWave.WaveFt[TimeIndex].enable_gain = true;
                        sumWave.WaveFt[TimeIndex].enable_phas = false;
                        sumWave.WaveFt[TimeIndex].enable_taps = true;
                        ReDrawMage();
                        ReDrawTaps();

                        // 3 创建新滤波器选择控件
                        SyveTro.PanelFir2 panelFir = new SyveTro.PanelFir2();
                        // The row label is the imported file name cut at its last dot, and the
                        // rate is shown in kHz.
                        panelFir.Set(imex.name.Substring(0, imex.name.LastIndexOf(".")), rate / 1000, this.PanelFir_Click, this.PanelFirCheckBox_Click);
                        // No and position follow the current count, keeping No equal to the list
                        // index and the row 25 px below the previous one. The new row starts
                        // highlighted because it becomes the selection.
                        panelFir.No = PanelFirs.Count;
                        panelFir.Location = new System.Drawing.Point(
                            this.ClientRectangle.Width - 200,
                            100 + 25 * PanelFirs.Count);
                        panelFir.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
                        PanelFirs.Add(panelFir);
                        this.Controls.Add(panelFir);
                    }
                    break;
                case DPAM_SDK.ImExResult.Error:
                    MessageBoxEx.Show(imex.message);
                    break;
                case DPAM_SDK.ImExResult.Cancel:
                    break;
            }
            #endregion
        }
        private void BtnFIRExport_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// 移除或复位滤波器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnReMove_Click(object sender, EventArgs e)
        {
            // Needs a valid selection; TimeIndex is -1 whenever nothing is selected.
            if ((TimeIndex < 0) || (TimeIndex >= Firs.Count))
            {
                MessageBoxEx.Show(this.Bounds, "请选择一个FIR滤波器.", Resource.Tips);
                return;
            }
            if (TimeIndex == 0)          // 第一个滤波器不能移除，只能复位
            {
                if (System.Windows.Forms.DialogResult.OK == MessageBoxEx.Show(this.Bounds, "第一个FIR滤波器不能移除.\n只能复位.\n确定要复位吗?", Resource.Tips, System.Windows.Forms.MessageBoxButtons.OKCancel))
                {
                    FilterFir fir0 = Firs[0];
                    // Resetting filter 0 needs confirmation; its curves are then recomputed in
                    // place and nothing is removed.
                    fir0.Reset();
                    fir0.enable = 1;
                    sumWave.WaveFt[TimeIndex].CalcGain(fir0, SampleRate);
                    sumWave.WaveFt[TimeIndex].CalcCurveTaps(ref fir0, SampleRate);
                    sumWave.WaveFt[TimeIndex].CalcCurveMage();
                    ReDrawMage();
                    ReDrawTaps();
                }
            }
            else                        // 可以移除滤波器
            {
                int index = TimeIndex;
                SyveTro.PanelFir2 panel = PanelFirs[index];      // 需要移除的面板
                this.Controls.Remove(panel);                      // 将面板移除
                // The same index is removed from all three lists, so they stay aligned.
                PanelFirs.RemoveAt(index);                            // 面板列表
                Firs.RemoveAt(index);                                 // 滤波器列表
                sumWave.WaveFt.RemoveAt(index);                       // 滤波器曲线列表

                for (int i = index; i < PanelFirs.Count; i++)
                {
                    // Rows after the removed one shift down by one index and up 25 px. For
                    // example, removing row 1 of 3 turns the old row 2 into No 1 at y = 125.
                    PanelFirs[i].No--;
                    PanelFirs[i].Top -= 25;
                }
                // The panel is disposed only after it has been taken out of Controls and the list;
                // the selection is then cleared, since its index no longer exists.
                panel.Dispose();
                TimeIndex = -1;
                ReDrawMage();
                ReDrawTaps();
                btnApply.Enabled = false;
                btnReMove.Enabled = false;
            }
        }
        /// <summary>
        /// 应用滤波器参数到芯片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnApply_Click(object sender, EventArgs e)
        {
            if ((TimeIndex < 0) || (TimeIndex >= Firs.Count))
            {
                MessageBoxEx.Show(this.Bounds, "请选择一个FIR滤波器抽头!", Resource.Tips);
                return;
            }

            // Copies the selected filter's first Count HnDsp values, widening float to double, so
            // the message carries its own array.
            int count = Firs[TimeIndex].Count;
            double[] hn = new double[count];
            Array.Copy(Firs[TimeIndex].HnDsp, hn, count);

            UserMessage.P2P p2p = new UserMessage.P2P(UserMessage.MsgSource.FirSetting);
            UserMessage.ThreeValueMessage<int, int, double[]> msg = new UserMessage.ThreeValueMessage<int, int, double[]>(0, -3, hn);
            // Sent synchronously, and only if a handler is attached; the 0 and -3 values are
            // passed as they stand.
            this.MessageEvent?.Invoke(p2p, UserMessage.MSG_TYPE.PEQ_FTRC, msg);
        }
        /// <summary>
        /// 启用FIR滤波器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnEnable_Click(object sender, EventArgs e)
        {
            SyveTro.ButtonCheck bt = (SyveTro.ButtonCheck)sender;
            // The checked state is toggled here by hand, and the new state is sent as 1 or 0.
            bt.Checked = !bt.Checked;

            #region 发送数据到D3芯片
            UserMessage.P2P p2p = new UserMessage.P2P(UserMessage.MsgSource.FirSetting);
            UserMessage.ThreeValueMessage<int, int, float> msg = new UserMessage.ThreeValueMessage<int, int, float>(0, -3, bt.Checked ? 1 : 0);
            // Unlike Apply, this sends through the delegate's BeginInvoke, so the handler runs
            // asynchronously and the click returns at once.
            this.MessageEvent?.BeginInvoke(p2p, UserMessage.MSG_TYPE.PEQ_FTEN, msg, null, null);
            #endregion
        }
        /// <summary>
        /// 设置下拉框内容
        /// </summary>
        private void SetComboBox()
        {
            System.Collections.Generic.List<string> strs = new System.Collections.Generic.List<string>();
            // 设置幅频响应
            strs.Clear();
            for (int i = 0; i < DefaultMage.Length; i++)
            {
                strs.Add(string.Format("+{0} --- -{0}dB", DefaultMage[i]));
            }
            // Handlers are detached while items are refilled and a default selected, so that
            // setting SelectedIndex does not trigger a rescale and redraw.
            cbMage.SelectedIndexChanged -= this.CbMage_SelectedIndexChanged;
            cbMage.Items.Clear();
            cbMage.Items.AddRange(strs.ToArray());
            cbMage.SelectedIndex = 0;
            cbMage.SelectedIndexChanged += this.CbMage_SelectedIndexChanged;
            // 设置Taps
            strs.Clear();
            for (int i = 0; i < DefaultTaps.Length; i++)
            {
                // Shows two decimals, so 0.05 becomes "+0.05 --- -0.05".
                strs.Add(string.Format("+{0:F2} --- -{0:F2}", DefaultTaps[i]));
            }
            cbTaps.SelectedIndexChanged -= this.CbTaps_SelectedIndexChanged;
            cbTaps.Items.Clear();
            cbTaps.Items.AddRange(strs.ToArray());
            cbTaps.SelectedIndex = 4;
            cbTaps.SelectedIndexChanged += this.CbTaps_SelectedIndexChanged;
        }
        /// <summary>
        /// 改变幅频响应量程大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbMage_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            // Sets a symmetric ±val dB range and recomputes every magnitude curve, because the
            // curve points depend on the plot's range.
            float val = DefaultMage[cb.SelectedIndex];
            pbMage.YLMax = val;
            pbMage.YLMin = -val;
            sumWave.CalcAllCurveMage();
            ReDrawMage();
        }
        /// <summary>
        /// 改变Taps参数量程大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbTaps_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            // Sets the tap plot's symmetric range and recomputes every tap curve from Firs before
            // redrawing.
            float val = DefaultTaps[cb.SelectedIndex];
            pbTaps.YLMax = val;
            pbTaps.YLMin = -val;
            sumWave.CalcAllCurveTaps(Firs, SampleRate);
            ReDrawTaps();
        }
        #region 窗口大小改变
        public void Form_ResizeBegin(object sender, EventArgs e)
        {
            // Pauses magnitude redraws until Form_ReSizeEnd turns them back on.
            enReDraw = false;
        }
        public void Form_ReSizeEnd(object sender, EventArgs e)
        {
            this.labelMagn.Focus();      // 设置焦点，否则控爆掉
            enReDraw = true;                    // 允许绘制滤波器响应
            // A single full relayout and redraw runs once the drag ends.
            ControlUpdata();
        }
        public void Form1_SizeChanged(object sender, EventArgs e)
        {
            // Maximising or restoring relays out at once and re-enables drawing.
            if (this.WindowState == System.Windows.Forms.FormWindowState.Maximized)
            {
                state = this.WindowState;
                enReDraw = true;
                ControlUpdata();
            }
            else if (this.WindowState == System.Windows.Forms.FormWindowState.Minimized)
            {
                // When minimised, only the state is recorded, with no layout, since the client
                // area has no usable size then.
                state = this.WindowState;
            }
            else
            {
                state = System.Windows.Forms.FormWindowState.Normal;
                enReDraw = true;
                ControlUpdata();
            }
        }
        #endregion

        #region 界面
        /// <summary>
        /// Disposes designer components along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the controls at their designer sizes and wires the button, load, resize and click
        /// handlers; ControlUpdata later overrides the plot and panel positions.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnFIRImport = new System.Windows.Forms.Button();
            this.btnFIRExport = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.RangeTaps = new System.Windows.Forms.Label();
            this.panelFIR = new System.Windows.Forms.Panel();
            this.btnReMove = new System.Windows.Forms.Button();
            this.btnEnable = new SyveTro.ButtonCheck();
            this.cbMage = new System.Windows.Forms.ComboBox();
            this.cbTaps = new System.Windows.Forms.ComboBox();
            this.panelFir0 = new SyveTro.PanelFir2();
            this.labelPhas = new SyveTro.LabelAngle();
            this.labelRate = new SyveTro.LabelAngle();
            this.labelTaps = new SyveTro.LabelAngle();
            this.labelMagn = new SyveTro.LabelAngle();
            this.pbTaps = new SyveTro.PictureBoxFir();
            this.pbMage = new SyveTro.PictureBoxFilter();
            this.RangeMage = new System.Windows.Forms.Label();
            this.panelFIR.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbTaps)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbMage)).BeginInit();
            this.SuspendLayout();
            // 
            // btnFIRImport
            // 
            this.btnFIRImport.BackColor = System.Drawing.Color.FromArgb(76, 83, 95);
            this.btnFIRImport.FlatAppearance.BorderSize = 0;
            this.btnFIRImport.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(56, 63, 75);
            this.btnFIRImport.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(76, 83, 95);
            this.btnFIRImport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFIRImport.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnFIRImport.ForeColor = System.Drawing.Color.LightGray;
            this.btnFIRImport.Location = new System.Drawing.Point(0, 0);
            this.btnFIRImport.Name = "btnFIRImport";
            this.btnFIRImport.Size = new System.Drawing.Size(100, 25);
            this.btnFIRImport.TabIndex = 64;
            this.btnFIRImport.Text = "导入";
            this.btnFIRImport.UseVisualStyleBackColor = false;
            this.btnFIRImport.Click += new System.EventHandler(this.BtnFIRImport_Click);
            // 
            // btnFIRExport
            // 
            this.btnFIRExport.BackColor = System.Drawing.Color.FromArgb(76, 83, 95);
            this.btnFIRExport.FlatAppearance.BorderSize = 0;
            this.btnFIRExport.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(56, 63, 75);
            this.btnFIRExport.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(76, 83, 95);
            this.btnFIRExport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFIRExport.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnFIRExport.ForeColor = System.Drawing.Color.LightGray;
            this.btnFIRExport.Location = new System.Drawing.Point(120, 0);
            this.btnFIRExport.Name = "btnFIRExport";
            this.btnFIRExport.Size = new System.Drawing.Size(100, 25);
            this.btnFIRExport.TabIndex = 64;
            this.btnFIRExport.Text = "导出";
            this.btnFIRExport.UseVisualStyleBackColor = false;
            this.btnFIRExport.Click += new System.EventHandler(this.BtnFIRExport_Click);
            // 
            // btnApply
            // 
            this.btnApply.BackColor = System.Drawing.Color.FromArgb(76, 83, 95);
            this.btnApply.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(76, 83, 95);
            this.btnApply.FlatAppearance.BorderSize = 0;
            this.btnApply.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnApply.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnApply.ForeColor = System.Drawing.Color.LightGray;
            this.btnApply.Location = new System.Drawing.Point(555, 0);
            this.btnApply.Margin = new System.Windows.Forms.Padding(0);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(100, 25);
            this.btnApply.TabIndex = 31;
            this.btnApply.Text = "应用";
            this.btnApply.UseVisualStyleBackColor = false;
            this.btnApply.Click += new System.EventHandler(this.BtnApply_Click);
            // 
            // RangeTaps
            // 
            this.RangeTaps.AutoSize = true;
            this.RangeTaps.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.RangeTaps.ForeColor = System.Drawing.Color.LightGray;
            this.RangeTaps.Location = new System.Drawing.Point(224, 5);
            this.RangeTaps.Name = "RangeTaps";
            this.RangeTaps.Size = new System.Drawing.Size(40, 20);
            this.RangeTaps.TabIndex = 69;
            this.RangeTaps.Text = "Taps";
            // 
            // panelFIR
            // 
            this.panelFIR.Controls.Add(this.btnReMove);
            this.panelFIR.Controls.Add(this.btnFIRImport);
            this.panelFIR.Controls.Add(this.btnFIRExport);
            this.panelFIR.Controls.Add(this.btnApply);
            this.panelFIR.Controls.Add(this.btnEnable);
            this.panelFIR.Location = new System.Drawing.Point(5, 534);
            this.panelFIR.Name = "panelFIR";
            this.panelFIR.Padding = new System.Windows.Forms.Padding(5);
            this.panelFIR.Size = new System.Drawing.Size(780, 25);
            this.panelFIR.TabIndex = 70;
            // 
            // btnReMove
            // 
            this.btnReMove.BackColor = System.Drawing.Color.FromArgb(76, 83, 95);
            this.btnReMove.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(76, 83, 95);
            this.btnReMove.FlatAppearance.BorderSize = 0;
            this.btnReMove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReMove.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnReMove.ForeColor = System.Drawing.Color.LightGray;
            this.btnReMove.Location = new System.Drawing.Point(435, 0);
            this.btnReMove.Margin = new System.Windows.Forms.Padding(0);
            this.btnReMove.Name = "btnReMove";
            this.btnReMove.Size = new System.Drawing.Size(100, 25);
            this.btnReMove.TabIndex = 65;
            this.btnReMove.Text = "移除";
            this.btnReMove.UseVisualStyleBackColor = false;
            this.btnReMove.Click += new System.EventHandler(this.BtnReMove_Click);
            // 
            // btnEnable
            // 
            this.btnEnable.BackColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btnEnable.Checked = false;
            this.btnEnable.CheckedColor = System.Drawing.Color.FromArgb(0, 127, 0);
            this.btnEnable.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btnEnable.FlatAppearance.BorderSize = 0;
            this.btnEnable.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btnEnable.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btnEnable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEnable.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnEnable.ForeColor = System.Drawing.Color.LightGray;
            this.btnEnable.Location = new System.Drawing.Point(675, 0);
            this.btnEnable.Margin = new System.Windows.Forms.Padding(0);
            this.btnEnable.Name = "btnEnable";
            this.btnEnable.Size = new System.Drawing.Size(100, 25);
            this.btnEnable.TabIndex = 49;
            this.btnEnable.Text = "启用";
            this.btnEnable.UnCheckColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btnEnable.UseVisualStyleBackColor = false;
            this.btnEnable.Click += new System.EventHandler(this.BtnEnable_Click);
            // 
            // cbMage
            // 
            this.cbMage.BackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            this.cbMage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbMage.Font = new System.Drawing.Font("微软雅黑", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cbMage.ForeColor = System.Drawing.Color.LightGray;
            this.cbMage.FormattingEnabled = true;
            this.cbMage.Location = new System.Drawing.Point(94, 3);
            this.cbMage.Name = "cbMage";
            this.cbMage.Size = new System.Drawing.Size(110, 24);
            this.cbMage.TabIndex = 80;
            this.cbMage.Text = "+15 --- -15dB";
            // 
            // cbTaps
            // 
            this.cbTaps.BackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            this.cbTaps.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbTaps.Font = new System.Drawing.Font("微软雅黑", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cbTaps.ForeColor = System.Drawing.Color.LightGray;
            this.cbTaps.FormattingEnabled = true;
            this.cbTaps.Location = new System.Drawing.Point(264, 3);
            this.cbTaps.Name = "cbTaps";
            this.cbTaps.Size = new System.Drawing.Size(110, 24);
            this.cbTaps.TabIndex = 81;
            this.cbTaps.Text = "+0.01  ---  -0.01";
            // 
            // panelFir0
            // 
            this.panelFir0.BackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            this.panelFir0.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.panelFir0.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.panelFir0.Location = new System.Drawing.Point(605, 100);
            this.panelFir0.Name = "panelFir0";
            this.panelFir0.No = 0;
            this.panelFir0.Size = new System.Drawing.Size(190, 25);
            this.panelFir0.TabIndex = 79;
            // 
            // labelPhas
            // 
            this.labelPhas.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.labelPhas.BackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            this.labelPhas.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelPhas.ForeColor = System.Drawing.Color.LightGray;
            this.labelPhas.Location = new System.Drawing.Point(691, 58);
            this.labelPhas.Margin = new System.Windows.Forms.Padding(2);
            this.labelPhas.Name = "labelPhas";
            this.labelPhas.Rotate = SyveTro.RotateAngle.Angle270;
            this.labelPhas.Size = new System.Drawing.Size(18, 39);
            this.labelPhas.TabIndex = 78;
            this.labelPhas.Text = "Phase";
            // 
            // labelRate
            // 
            this.labelRate.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.labelRate.BackColor = System.Drawing.Color.Black;
            this.labelRate.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelRate.ForeColor = System.Drawing.Color.LightGray;
            this.labelRate.Location = new System.Drawing.Point(735, 66);
            this.labelRate.Margin = new System.Windows.Forms.Padding(2);
            this.labelRate.Name = "labelRate";
            this.labelRate.Rotate = SyveTro.RotateAngle.Angle270;
            this.labelRate.Size = new System.Drawing.Size(18, 31);
            this.labelRate.TabIndex = 77;
            this.labelRate.Text = "Rate";
            // 
            // labelTaps
            // 
            this.labelTaps.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.labelTaps.BackColor = System.Drawing.Color.Black;
            this.labelTaps.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelTaps.ForeColor = System.Drawing.Color.LightGray;
            this.labelTaps.Location = new System.Drawing.Point(711, 65);
            this.labelTaps.Margin = new System.Windows.Forms.Padding(2);
            this.labelTaps.Name = "labelTaps";
            this.labelTaps.Rotate = SyveTro.RotateAngle.Angle270;
            this.labelTaps.Size = new System.Drawing.Size(18, 32);
            this.labelTaps.TabIndex = 76;
            this.labelTaps.Text = "Taps";
            // 
            // labelMagn
            // 
            this.labelMagn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.labelMagn.BackColor = System.Drawing.Color.Black;
            this.labelMagn.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelMagn.ForeColor = System.Drawing.Color.LightGray;
            this.labelMagn.Location = new System.Drawing.Point(673, 28);
            this.labelMagn.Margin = new System.Windows.Forms.Padding(2);
            this.labelMagn.Name = "labelMagn";
            this.labelMagn.Rotate = SyveTro.RotateAngle.Angle270;
            this.labelMagn.Size = new System.Drawing.Size(18, 69);
            this.labelMagn.TabIndex = 74;
            this.labelMagn.Text = "Magnitude";
            // 
            // pbTaps
            // 
            this.pbTaps.AxisAv = 0F;
            this.pbTaps.AxisMax = 25000F;
            this.pbTaps.AxisMin = 10F;
            this.pbTaps.AxisUnit = null;
            this.pbTaps.Location = new System.Drawing.Point(5, 337);
            this.pbTaps.Name = "pbTaps";
            this.pbTaps.Size = new System.Drawing.Size(600, 190);
            this.pbTaps.TabIndex = 72;
            this.pbTaps.TabStop = false;
            this.pbTaps.YLEn = false;
            this.pbTaps.YLMax = 15F;
            this.pbTaps.YLMin = -15F;
            this.pbTaps.YLUnit = null;
            this.pbTaps.YREn = false;
            this.pbTaps.YRMax = 180F;
            this.pbTaps.YRMin = -180F;
            this.pbTaps.YRUnit = null;
            // 
            // pbMage
            // 
            this.pbMage.AxisAv = 0F;
            this.pbMage.AxisMax = 25000F;
            this.pbMage.AxisMin = 10F;
            this.pbMage.AxisUnit = null;
            this.pbMage.Location = new System.Drawing.Point(5, 30);
            this.pbMage.Name = "pbMage";
            this.pbMage.Size = new System.Drawing.Size(600, 300);
            this.pbMage.TabIndex = 60;
            this.pbMage.TabStop = false;
            this.pbMage.YLEn = false;
            this.pbMage.YLMax = 15F;
            this.pbMage.YLMin = -15F;
            this.pbMage.YLUnit = null;
            this.pbMage.YREn = false;
            this.pbMage.YRMax = 180F;
            this.pbMage.YRMin = -180F;
            this.pbMage.YRUnit = null;
            this.pbMage.Boder = true;
            // 
            // RangeMage
            // 
            this.RangeMage.AutoSize = true;
            this.RangeMage.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.RangeMage.ForeColor = System.Drawing.Color.LightGray;
            this.RangeMage.Location = new System.Drawing.Point(10, 5);
            this.RangeMage.Name = "RangeMage";
            this.RangeMage.Size = new System.Drawing.Size(84, 20);
            this.RangeMage.TabIndex = 82;
            this.RangeMage.Text = "Magnitude";
            // 
            // FormFirSet
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(784, 562);
            this.Controls.Add(this.RangeMage);
            this.Controls.Add(this.cbTaps);
            this.Controls.Add(this.cbMage);
            this.Controls.Add(this.panelFir0);
            this.Controls.Add(this.RangeTaps);
            this.Controls.Add(this.labelPhas);
            this.Controls.Add(this.labelRate);
            this.Controls.Add(this.labelTaps);
            this.Controls.Add(this.labelMagn);
            this.Controls.Add(this.pbTaps);
            this.Controls.Add(this.panelFIR);
            this.Controls.Add(this.pbMage);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.ForeColor = System.Drawing.Color.DarkGray;
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "FormFirSet";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Tag = "";
            this.Text = "Fir Setting";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FormFilterSet_Load);
            this.ResizeBegin += new System.EventHandler(this.Form_ResizeBegin);
            this.ResizeEnd += new System.EventHandler(this.Form_ReSizeEnd);
            this.SizeChanged += new System.EventHandler(this.Form1_SizeChanged);
            this.Click += new System.EventHandler(this.FormFirSet_Click);
            this.panelFIR.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbTaps)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbMage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
