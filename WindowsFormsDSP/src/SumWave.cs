/*
 * Draws and edits the frequency-response curves of one EQ chart. Set sizes the lists and stores
 * the chart boxes and display options, which every later call reads through the coordinate
 * helpers. Curve data flows from the filters in WaveFt through CalcSum into the current channel's
 * WaveChan, and the Set… methods feed the other channels their gain, delay and filter sums. The
 * mouse handlers use the same screen mapping in both directions: FindCursor or FindFt on press,
 * Cursor_Move while dragging (it writes back into the filter passed by ref and moves the cursors),
 * and Cursor_MouseUp on release. The DrawMage, DrawMageFir and DrawTaps methods only read the
 * computed lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SyveTro;

namespace WindowsFormsDSP
{
    /// <summary>
    /// The curves of one EQ chart: one WaveFltr per filter slot, one WaveChan per channel (the sum
    /// of the filters plus gain and delay) and the drag cursors of the selected filter. Set must
    /// be called before the other methods.
    /// cursor.list[0] is the filter's point (f0, gain); list[1] and list[2] are its bandwidth
    /// handles.
    /// </summary>
    public class SumWave
    {
        /// <summary>
        /// Chart box of the response curves; its axes and Curve rectangle drive every coordinate
        /// conversion below.
        /// </summary>
        private PictureBoxFilter co;
        /// <summary>
        /// Box of the FIR taps plot, read only by DrawTaps.
        /// </summary>
        private PictureBoxFir pt;
        /// <summary>
        /// Per-channel display options; GetOption treats a null value or a missing entry as no
        /// options.
        /// </summary>
        private EQOPtionSum eo;
        /// <summary>
        /// Index into WaveCh of the channel being edited; Set makes sure that entry exists.
        /// </summary>
        private int chan;
        public List<WaveFltr> WaveFt = new List<WaveFltr>();
        public List<WaveChan> WaveCh = new List<WaveChan>();
        public CursorMult cursor = new CursorMult();
        public bool Bypass;
        public bool EnSum;          // 画通道合成曲线
        public bool EnPolygon;      // 填充滤波器曲线
        public bool EnColor;        // 每个滤波器一种颜色
        private const int CursorSize = 5;

        /// <summary>
        /// num filters are created anew each call, so earlier filter curves are dropped. The
        /// cursors are hidden until GetOrg places them again.
        /// </summary>
        public void Set(int num, int chmax, int chan, PictureBoxFilter co, PictureBoxFir pt = null, EQOPtionSum eo = null)
        {
            this.co = co;
            this.pt = pt;
            this.eo = eo;
            this.chan = chan;
            WaveFt.Clear();
            for (int i = 0; i < num; i++)
            {
                WaveFt.Add(new WaveFltr(co, pt));
            }
            // The other channels keep what they were sent; the list always holds chan.
            List<WaveChan> old = new List<WaveChan>(WaveCh);
            WaveCh.Clear();
            // With chmax 2 and chan 3 this gives 4 channels, so WaveCh[chan] in CalcSum never runs
            // past the end.
            int count = Math.Max(chmax, chan + 1);
            for (int i = 0; i < count; i++)
            {
                WaveChan wc = new WaveChan(co, GetOption(i));
                if (i < old.Count)
                {
                    wc.AvGain_ = old[i].AvGain_;
                    wc.AvDelay = old[i].AvDelay;
                    // Only the overlapping part is copied when the old and new arrays differ in
                    // length; the rest keeps the new channel's starting values.
                    Array.Copy(old[i].FtGain_, wc.FtGain_, Math.Min(old[i].FtGain_.Length, wc.FtGain_.Length));
                    Array.Copy(old[i].FtPhase, wc.FtPhase, Math.Min(old[i].FtPhase.Length, wc.FtPhase.Length));
                }
                WaveCh.Add(wc);
            }
            cursor.Count = 0;
        }

        private EQOPtionOne GetOption(int ch)
        {
            if (eo == null || ch >= eo.everyone.Count)
                return null;
            return eo.everyone[ch];
        }

        #region 计算
        /// <summary>
        /// Sums the enabled filters into the current channel and recalculates its curve.
        /// </summary>
        public void CalcSum()
        {
            // Each point j adds the values of every enabled filter at that point. A filter with no
            // computed data, or one shorter than the channel, adds nothing there.
            WaveChan wc = WaveCh[chan];
            for (int j = 0; j < wc.FtGain_.Length; j++)
            {
                double g = 0, p = 0;
                foreach (WaveFltr wf in WaveFt)
                {
                    if (!wf.enable || wf.gain_ == null || wf.phase == null || j >= wf.gain_.Length)
                        continue;
                    g += wf.gain_[j];
                    p += wf.phase[j];
                }
                wc.FtGain_[j] = g;
                wc.FtPhase[j] = p;
            }
            // The channel then recalculates its own curve from these sums and its gain and delay.
            wc.CalcSumChan();
        }

        /// <summary>
        /// Recalculates every screen curve, after the axes changed.
        /// </summary>
        public void CalcAllCurveMage()
        {
            foreach (WaveFltr wf in WaveFt)
            {
                // Filters that were never calculated are skipped, since they have no data to map.
                if (wf.gain_ != null)
                    wf.CalcCurveMage();
            }
            if (WaveCh.Count == 0)
                return;
            // CalcSum already recalculates the current channel's curve, so the loop below leaves
            // it out.
            CalcSum();
            for (int i = 0; i < WaveCh.Count; i++)
            {
                if (i != chan)
                    WaveCh[i].CalcSumChan();
            }
        }

        public void CalcAllCurveTaps(List<FilterFir> firs, int fs)
        {
            // Filters and FIR designs are paired by index, up to the shorter of the two lists.
            for (int i = 0; i < WaveFt.Count && i < firs.Count; i++)
            {
                FilterFir fir = firs[i];
                WaveFt[i].CalcCurveTaps(ref fir, fs);
            }
        }

        public void SetAvGain_(int ch, float gain)
        {
            // Channels past the end of the list are ignored. The same holds for the three methods
            // below.
            if (ch >= WaveCh.Count) return;
            WaveCh[ch].AvGain_ = gain;
            WaveCh[ch].CalcSumChan();
        }

        public void SetAvDelay(int ch, float delay)
        {
            if (ch >= WaveCh.Count) return;
            WaveCh[ch].AvDelay = delay;
            WaveCh[ch].CalcSumChan();
        }

        public void SetWaveFt(int ch, double[] gain, double[] phase)
        {
            if (ch >= WaveCh.Count) return;
            WaveChan wc = WaveCh[ch];
            // A longer input is cut to the channel's length; a shorter one leaves the tail of the
            // channel's arrays as it was.
            Array.Copy(gain, wc.FtGain_, Math.Min(gain.Length, wc.FtGain_.Length));
            Array.Copy(phase, wc.FtPhase, Math.Min(phase.Length, wc.FtPhase.Length));
            wc.CalcSumChan();
        }

        public void SetAll(int ch, float gain, float delay, double[] ftGain, double[] ftPhase)
        {
            if (ch >= WaveCh.Count) return;
            WaveCh[ch].AvGain_ = gain;
            WaveCh[ch].AvDelay = delay;
            // SetWaveFt recalculates the curve, so gain and delay are set before it and the work
            // is done once.
            SetWaveFt(ch, ftGain, ftPhase);
        }
        #endregion

        #region 坐标
        // Screen mapping of the chart, the same as WaveFltr.CalcCurveMage: log frequency on x,
        // gain on the left axis on y, both relative to co.Curve.
        private float FreqToX(double f)
        {
            // Example: with axes 20 to 20000 Hz and a 300-pixel curve, 632 Hz (the log midpoint)
            // maps to x 150.
            double b1 = Math.Log10(co.AxisMin);
            return (float)((Math.Log10(f) - b1) / (Math.Log10(co.AxisMax) - b1) * co.Curve.Width);
        }

        private double XToFreq(float x)
        {
            double b1 = Math.Log10(co.AxisMin);
            return Math.Pow(10, b1 + x * (Math.Log10(co.AxisMax) - b1) / co.Curve.Width);
        }

        private float GainToY(double g)
        {
            // Example: with YLMax 20, YLMin -20 and a 200-pixel height, 0 dB maps to y 100 and 20
            // dB to y 0.
            return (float)((co.YLMax - g) * co.Curve.Height / (co.YLMax - co.YLMin));
        }

        private double YToGain(float y)
        {
            return co.YLMax - y * (co.YLMax - co.YLMin) / co.Curve.Height;
        }

        private Point ToCurve(MouseEventArgs e)
        {
            return new Point(e.X - co.Curve.X, e.Y - co.Curve.Y);
        }

        /// <summary>
        /// The value is rounded to the step first, so 3.26 with step 0.5 becomes 3.5. max is tested
        /// before min, so min wins if the two cross.
        /// </summary>
        private static float Clamp(double val, Limit lm)
        {
            if (lm.step > 0)
                val = Math.Round(val / lm.step) * lm.step;
            if (val > lm.max) val = lm.max;
            if (val < lm.min) val = lm.min;
            return (float)val;
        }

        /// <summary>
        /// The pixel area that the filter's frequency and gain limits cover; a filter without gain
        /// stays on the 0 dB row.
        /// </summary>
        public ConAreaLimit GetConAreaLimit(PEQcode code, ref FilterLimit ftLimit)
        {
            // Only these four filter types take a gain. For the others the area collapses to the y
            // of 0 dB.
            bool useGain = code == PEQcode.BandPass || code == PEQcode.HighShelving || code == PEQcode.LowShelving || code == PEQcode.Peaking;
            ConAreaLimit area = new ConAreaLimit();
            // mainOrg is the top-left corner (lowest frequency, highest gain) and mainEnd the
            // bottom-right.
            area.mainOrg = new Point((int)FreqToX(ftLimit.fa.min), (int)GainToY(useGain ? ftLimit.gain.max : 0));
            area.mainEnd = new Point((int)FreqToX(ftLimit.fa.max), (int)GainToY(useGain ? ftLimit.gain.min : 0));
            return area;
        }
        #endregion

        #region 光标
        private void SetCursor(int i, double f, double g)
        {
            // Cursor locations are in pixels relative to co.Curve, the same frame ToCurve gives
            // the mouse.
            cursor.list[i].Set(default(CursorType), (int)FreqToX(f), (int)GainToY(g));
        }

        /// <summary>
        /// Places the cursors on an IIR filter: its point, and for Q filters the band edges.
        /// </summary>
        public void GetOrg(ref FilterIIR filter)
        {
            // A filter that takes no gain has its point drawn on the 0 dB row.
            double g = filter.IsUseGain() ? filter.gain : 0;
            SetCursor(0, filter.f0, g);
            cursor.Count = 1;
            // Slope filters and a Q of zero or below get no bandwidth handles, and Count stays 1.
            if (!filter.IsUseSlop() && filter.q > 0)
            {
                // Half the bandwidth in octaves of a band with this Q.
                double half = Asinh(1 / (2.0 * filter.q)) / Math.Log(2);
                SetCursor(1, filter.f0 / Math.Pow(2, half), g);
                SetCursor(2, filter.f0 * Math.Pow(2, half), g);
                cursor.Count = 3;
            }
        }

        /// <summary>
        /// High/low cut filters have only a frequency, so their cursor stays on the 0 dB row.
        /// </summary>
        public void GetOrg(ref FilterHLCBass filter)
        {
            SetCursor(0, filter.f0, 0);
            cursor.Count = 1;
        }

        private static double Asinh(double x)
        {
            return Math.Log(x + Math.Sqrt(x * x + 1));
        }

        /// <summary>
        /// Starts dragging the cursor under the mouse.
        /// </summary>
        public bool Cursor_MouseDown_FindCursor(MouseEventArgs e)
        {
            Point p = ToCurve(e);
            // The search runs from the last cursor back, so a bandwidth handle wins over the point
            // where they overlap. A hit lies within 6 pixels on each axis.
            for (int i = cursor.Count - 1; i >= 0; i--)
            {
                Cursor c = cursor.list[i];
                if (c.Enable && Math.Abs(c.Location.X - p.X) <= CursorSize + 1 && Math.Abs(c.Location.Y - p.Y) <= CursorSize + 1)
                {
                    c.Moving = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The enabled filter whose curve passes nearest the mouse, or -1 when none is within a
        /// few pixels.
        /// </summary>
        public int Cursor_MouseDown_FindFt(MouseEventArgs e)
        {
            Point p = ToCurve(e);
            double f = XToFreq(p.X);
            if (f < PictureBoxFilter.FrequStar || f > PictureBoxFilter.FrequStop)
                return -1;
            // ti is the log10 step between two of the xnum+1 curve samples; j is the sample
            // nearest the mouse frequency.
            double ti = (Math.Log10(PictureBoxFilter.FrequStop) - Math.Log10(PictureBoxFilter.FrequStar)) / PictureBoxFilter.xnum;
            int j = (int)Math.Round((Math.Log10(f) - Math.Log10(PictureBoxFilter.FrequStar)) / ti);
            int index = -1;
            // The starting distance of 8 pixels is the pick range. Because the test is strict, an
            // earlier filter wins a tie.
            double best = 8;
            for (int i = 0; i < WaveFt.Count; i++)
            {
                WaveFltr wf = WaveFt[i];
                if (!wf.enable || wf.gain_ == null || j >= wf.gain_.Length)
                    continue;
                double d = Math.Abs(GainToY(wf.gain_[j]) - p.Y);
                if (d < best)
                {
                    best = d;
                    index = i;
                }
            }
            return index;
        }

        public void Cursor_MouseUp()
        {
            // All cursors are cleared, not only the first Count, so a hidden cursor cannot stay
            // moving.
            foreach (Cursor c in cursor.list)
            {
                c.Moving = false;
            }
        }

        private int MovingCursor()
        {
            // Only the first Count cursors are searched, so a hidden handle cannot drive a drag.
            for (int i = 0; i < cursor.Count; i++)
            {
                if (cursor.list[i].Moving && cursor.list[i].Enable)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Drags the filter with the moving cursor: the point sets f0 and gain, a band edge sets
        /// Q. True when the filter changed.
        /// </summary>
        public bool Cursor_Move(ref FilterIIR filter, FilterLimit limit, MouseEventArgs e)
        {
            int m = MovingCursor();
            if (m < 0 || limit == null)
                return false;
            Point p = ToCurve(e);
            float f0 = filter.f0, gain = filter.gain, q = filter.q;
            if (m == 0)
            {
                // The frequency is rounded to whole hertz before it is clamped to the filter's
                // limits.
                f0 = Clamp(Math.Round(XToFreq(p.X)), limit.fa);
                if (filter.IsUseGain())
                    gain = Clamp(YToGain(p.Y), limit.gain);
            }
            else
            {
                // Q of the band whose edge lies at the mouse.
                double half = Math.Abs(Math.Log(XToFreq(p.X) / filter.f0, 2));
                // The floor keeps the Q finite when the mouse is right at f0.
                if (half < 0.001) half = 0.001;
                // This is the inverse of the GetOrg formula. Example: f0 1000 Hz with the mouse at
                // 2000 Hz gives half 1 and Q about 0.667, before the sa limits apply.
                q = Clamp(1 / (2 * Math.Sinh(half * Math.Log(2))), limit.sa);
            }
            // A drag that lands on the same clamped values reports no change, so no redraw or send
            // is triggered.
            if (f0 == filter.f0 && gain == filter.gain && q == filter.q)
                return false;
            filter.f0 = f0;
            filter.gain = gain;
            filter.q = q;
            // GetOrg moves every cursor to the new values, so a handle follows Q and the other
            // handle mirrors it.
            GetOrg(ref filter);
            // The dragged cursor is marked as moving again, so the next move still finds it.
            cursor.list[m].Moving = true;
            return true;
        }

        public bool Cursor_Move(ref FilterHLCBass filter, FilterLimit limit, MouseEventArgs e)
        {
            if (MovingCursor() < 0 || limit == null)
                return false;
            // Only the x position counts, and the cursor stays on the 0 dB row.
            float f0 = Clamp(Math.Round(XToFreq(ToCurve(e).X)), limit.fa);
            if (f0 == filter.f0)
                return false;
            filter.f0 = f0;
            SetCursor(0, f0, 0);
            return true;
        }

        public bool Cursor_Move(ref FirDescribe filter, FilterLimit limit, MouseEventArgs e)
        {
            if (MovingCursor() < 0 || limit == null)
                return false;
            // Only the height counts; the cursor keeps the filter's f0.
            float gain = Clamp(YToGain(ToCurve(e).Y), limit.gain);
            if (gain == filter.gain)
                return false;
            filter.gain = gain;
            SetCursor(0, filter.f0, gain);
            return true;
        }

        public bool Cursor_Move(ref FilterLFContour filter, FilterLimit limit, MouseEventArgs e)
        {
            if (MovingCursor() < 0 || limit == null)
                return false;
            Point p = ToCurve(e);
            float f0 = Clamp(Math.Round(XToFreq(p.X)), limit.fa);
            float gain = Clamp(YToGain(p.Y), limit.gain);
            if (f0 == filter.f0 && gain == filter.gain)
                return false;
            filter.f0 = f0;
            filter.gain = gain;
            SetCursor(0, f0, gain);
            return true;
        }

        /// <summary>
        /// The height is read as a gain in dB and set as its ratio.
        /// </summary>
        public bool Cursor_Move(ref FilterZoomFactor filter, FilterLimit limit, MouseEventArgs e)
        {
            if (MovingCursor() < 0 || limit == null)
                return false;
            Point p = ToCurve(e);
            // Example: a height that reads 6 dB gives a ratio of about 1.995, then rounded and
            // bounded by sa.
            float ratio = Clamp(Math.Pow(10, YToGain(p.Y) / 20), limit.sa);
            if (ratio == filter.ratio)
                return false;
            filter.ratio = ratio;
            // The cursor follows the mouse on x and the clamped ratio on y, so it stops at the
            // limit.
            cursor.list[0].Set(default(CursorType), p.X, (int)GainToY(20 * Math.Log10(ratio)));
            return true;
        }
        #endregion

        #region 绘制
        // Points beyond the bitmap are pulled in so that GDI+ can draw them (a zero gain gives
        // -Infinity dB).
        private static PointF[] Clip(List<PointF> line, int count, int height)
        {
            // Only the first count points are used, which lets callers leave out any points stored
            // beyond the curve.
            PointF[] pts = new PointF[Math.Min(count, line.Count)];
            for (int i = 0; i < pts.Length; i++)
            {
                float y = line[i].Y;
                // NaN is treated like a point far below the chart. The bounds of 4 and -3 heights
                // keep every point well off the bitmap.
                if (float.IsNaN(y) || y > height * 4) y = height * 4;
                if (y < -height * 3) y = -height * 3;
                pts[i] = new PointF(line[i].X, y);
            }
            return pts;
        }

        private static Color ChanColor(int i)
        {
            // The double modulo keeps the index non-negative: -1 with 8 colours gives index 7.
            return UserColor.Chan[((i % UserColor.Chan.Length) + UserColor.Chan.Length) % UserColor.Chan.Length];
        }

        /// <summary>
        /// Draws the filters of the channel (the selected one stronger), the channel sums that the
        /// options show and the cursors. A bypassed channel is drawn dashed.
        /// </summary>
        public void DrawMage(Graphics grap, int index, int ch)
        {
            grap.Clear(Color.Transparent);
            grap.SmoothingMode = SmoothingMode.AntiAlias;
            // xnum is the number of intervals, so a full curve has xnum + 1 points; a filter with
            // fewer is not drawn.
            int n = PictureBoxFilter.xnum + 1;
            int height = co.Curve.Height;
            Color cc = ChanColor(ch);
            EQOPtionOne op = GetOption(ch);
            for (int i = 0; i < WaveFt.Count; i++)
            {
                WaveFltr wf = WaveFt[i];
                if (!wf.enable || wf.gain_Line.Count < n)
                    continue;
                Color c = EnColor ? ChanColor(i) : cc;
                if (EnPolygon && !Bypass && wf.region != 0)
                {
                    // The fill uses every stored point of the line, while the outline below uses
                    // only the first n.
                    using (Brush br = new SolidBrush(Color.FromArgb(i == index ? 0x70 : 0x30, c)))
                        grap.FillPolygon(br, Clip(wf.gain_Line, wf.gain_Line.Count, height));
                }
                using (Pen pn = new Pen(Color.FromArgb(i == index ? 0xFF : 0x80, c), i == index ? 2 : 1))
                {
                    if (Bypass) pn.DashStyle = DashStyle.Dash;
                    grap.DrawLines(pn, Clip(wf.gain_Line, n, height));
                    if (op != null && op.FtPhase && wf.phaseLine.Count >= n)
                        grap.DrawLines(pn, Clip(wf.phaseLine, n, height));
                }
            }
            if (EnSum)
            {
                for (int i = 0; i < WaveCh.Count; i++)
                {
                    EQOPtionOne o = GetOption(i);
                    // Without options only the current channel's gain sum is shown; its phase sum
                    // needs an option.
                    bool showGain = o == null ? i == ch : o.SumGain_;
                    bool showPhase = o != null && o.SumPhase;
                    if (!showGain && !showPhase)
                        continue;
                    WaveChan wc = WaveCh[i];
                    using (Pen pn = new Pen(ChanColor(i), i == ch ? 2 : 1))
                    {
                        if (Bypass && i == ch) pn.DashStyle = DashStyle.Dash;
                        if (showGain && wc.gain_Line.Count > 1)
                            grap.DrawLines(pn, Clip(wc.gain_Line, wc.gain_Line.Count, height));
                        // Dot is set after the gain line, so the phase sum is always dotted.
                        pn.DashStyle = DashStyle.Dot;
                        if (showPhase && wc.phaseLine.Count > 1)
                            grap.DrawLines(pn, Clip(wc.phaseLine, wc.phaseLine.Count, height));
                    }
                }
            }
            DrawCursor(grap, cc);
        }

        private void DrawCursor(Graphics grap, Color c)
        {
            for (int i = 0; i < cursor.Count; i++)
            {
                Cursor cr = cursor.list[i];
                if (!cr.Enable)
                    continue;
                // The point cursor is drawn as a circle and the handles as squares, 10 pixels
                // across, centred on the location.
                Rectangle r = new Rectangle(cr.Location.X - CursorSize, cr.Location.Y - CursorSize, CursorSize * 2, CursorSize * 2);
                using (Pen pn = new Pen(Color.White, 1))
                {
                    if (i == 0)
                        grap.DrawEllipse(pn, r);
                    else
                        grap.DrawRectangle(pn, r);
                }
                // A cursor being dragged is filled in the channel colour, partly transparent.
                if (cr.Moving)
                {
                    using (Brush br = new SolidBrush(Color.FromArgb(0xA0, c)))
                        grap.FillEllipse(br, r);
                }
            }
        }

        /// <summary>
        /// FIR page: magnitude and/or phase of each filter as its check boxes choose.
        /// </summary>
        public void DrawMageFir(Graphics grap, int index, int ch)
        {
            grap.Clear(Color.Transparent);
            grap.SmoothingMode = SmoothingMode.AntiAlias;
            int n = PictureBoxFilter.xnum + 1;
            int height = co.Curve.Height;
            for (int i = 0; i < WaveFt.Count; i++)
            {
                WaveFltr wf = WaveFt[i];
                // The filter's enable flag is not checked here; each curve shows only when its own
                // check box is set.
                using (Pen pn = new Pen(EnColor ? ChanColor(i) : ChanColor(ch), i == index ? 2 : 1))
                {
                    if (wf.enable_gain && wf.gain_Line.Count >= n)
                        grap.DrawLines(pn, Clip(wf.gain_Line, n, height));
                    pn.DashStyle = DashStyle.Dot;
                    if (wf.enable_phas && wf.phaseLine.Count >= n)
                        grap.DrawLines(pn, Clip(wf.phaseLine, n, height));
                }
            }
        }

        /// <summary>
        /// FIR page: the taps of each filter whose taps box is checked.
        /// </summary>
        public void DrawTaps(Graphics grap, int index)
        {
            grap.Clear(Color.Transparent);
            grap.SmoothingMode = SmoothingMode.AntiAlias;
            // The taps are clipped against the taps box, not the response chart.
            int height = pt.Curve.Height;
            for (int i = 0; i < WaveFt.Count; i++)
            {
                WaveFltr wf = WaveFt[i];
                if (!wf.enable_taps || wf.Taps.Count < 2)
                    continue;
                // Without per-filter colours the taps take the colour of channel 0, not of the
                // current channel.
                using (Pen pn = new Pen(EnColor ? ChanColor(i) : ChanColor(0), i == index ? 2 : 1))
                    grap.DrawLines(pn, Clip(wf.Taps, wf.Taps.Count, height));
            }
        }
        #endregion
    }
}
