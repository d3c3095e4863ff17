/*
 * Vertical fader that maps a float in [Min, Max] to a knob position and back. ChangeSub sizes the
 * knob and places the track, tick and label columns from the control size, and SetFaderLocation
 * puts the knob at the current value. ReDraw caches the scale in BackgroundImage and the knob in
 * Image; OnPaint draws both directly only until that cache exists. A left press on the knob starts
 * a drag, and each move turns the knob offset into a stepped value through ValueAt and stores it
 * through Value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SyveTro
{
    /// <summary>
    /// Vertical fader over the whole height, drawn as PictureBoxFaderGain draws its scale and knob.
    /// Dragging the knob reports the new value through ValueChange with Code; setting Value does not.
    /// </summary>
    public class PictureBoxFader : PictureBox
    {
        /// <summary>
        /// Cached scale bitmap shown as BackgroundImage; once it is non-null, Value and OnResize
        /// redraw through ReDraw and OnPaint stops drawing directly.
        /// </summary>
        private Bitmap BackImage;
        /// <summary>
        /// Transparent full-size layer holding only the knob, shown as Image above the scale and
        /// rebuilt on every ReDraw.
        /// </summary>
        private Bitmap MidlImage;
        private Bitmap FaderImage;
        protected Rectangle Fader;
        /// <summary>
        /// StarY is the highest knob top, StopY the lowest knob top and LineY the bottom of the
        /// track, so the knob's bottom edge reaches LineY at Min.
        /// </summary>
        private int StarY;
        private int StopY;
        private int LineY;
        /// <summary>
        /// x columns: ColX the 4 px track under the knob, LinX1 and LinX2 the starts of long and
        /// short ticks, LinX3 their common end, StrX the label text.
        /// </summary>
        protected int ColX, LinX1, LinX2, LinX3, StrX;
        public int Code;
        public float Max = 6.0f;
        public float Min = -40.0f;
        public float Step = 0.1f;
        private float value;
        /// <summary>
        /// SetMaxMin leaves at most one of these set: ShowValue for labels at scale values,
        /// ShowText for a top and a bottom label.
        /// </summary>
        private float[] ShowValue;
        private string[] ShowText;
        private string Unit;
        private bool ReDrawBack;
        /// <summary>
        /// Moving is true from a left press on the knob until release; PointStar and FaderY keep
        /// the mouse Y and the knob top at that press.
        /// </summary>
        protected bool Moving;
        protected int PointStar;
        protected int FaderY;
        public UionValueChange ValueChange;
        private float bili = 1.0f;
        /// <summary>
        /// Extra scale factor on the knob and ticks; setting it lays the fader out again.
        /// </summary>
        public float Bili { get { return bili; } set { bili = value; ChangeSub(); } }

        public PictureBoxFader()
        {
            this.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.ForeColor = Color.LightGray;
            this.BackColor = UserColor.BackDefault;
            // ChangeSub returns early while MinimumSize is zero, so this must be set before the
            // call below; it is also the reference size the scale factor divides by.
            this.MinimumSize = new Size(80, 152);
            this.TabStop = true;
            ChangeSub();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ChangeSub();
            if (BackImage != null)
                ReDraw();
        }

        protected void ChangeSub()
        {
            if ((this.MinimumSize.Width == 0) || (this.MinimumSize.Height == 0))
                return;
            // Scale factor: for 160x228 against 80x152, f1 = 2 and f2 = 1.5, so f = 1.5 (at Bili
            // 1), the knob is 18x48 and ticks are 13 px long.
            float f1 = (float)Width / MinimumSize.Width;
            float f2 = (float)Height / MinimumSize.Height;
            float f = (f1 < f2 ? f1 : f2) * Bili;
            Fader.Width = (int)(12 * f + 0.5);
            Fader.Height = (int)(32 * f + 0.5);
            int k1 = (int)(9 * f);
            SizeF szName;
            using (Graphics g = this.CreateGraphics())
                szName = g.MeasureString("00000", this.Font);
            int minw = Fader.Width + 2 + k1 + 2 + (int)szName.Width;
            // Knob, ticks and a five-digit label are centred as one block.
            int dx1 = (Width - minw) >> 1;
            Fader.X = dx1;
            ColX = Fader.X + (Fader.Width >> 1) - 2;
            LinX1 = dx1 + Fader.Width + 2;
            LinX3 = LinX1 + k1;
            LinX2 = LinX1 + (int)(4 * f);
            StrX = LinX3 + 2;
            StarY = 10;
            LineY = Height - 10;
            StopY = LineY - Fader.Height;
            // Column positions changed, so the next ReDraw repaints the scale; CreatFader rebuilds
            // the knob bitmap only when its size changed.
            ReDrawBack = true;
            CreatFader();
            if (Max > Min)
                SetFaderLocation();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            // After the first ReDraw, scale and knob come from BackgroundImage and Image, so
            // painting them here as well would draw them twice.
            if (BackImage == null)
            {
                DrawBack(pe.Graphics);
                DrawFader(pe.Graphics);
            }
        }

        /// <summary>
        /// Clamped to [Min, Max]; moves the knob without reporting.
        /// </summary>
        public float Value
        {
            get { return value; }
            set
            {
                if (value > Max)
                    value = Max;
                if (value < Min)
                    value = Min;
                this.value = value;
                SetFaderLocation();
                if (this.BackImage != null)
                    ReDraw();
            }
        }

        /// <summary>
        /// Range and step, with a label at the top and at the bottom of the scale.
        /// </summary>
        public void SetMaxMin(float max, float min, float step, string top, string bottom)
        {
            SetMaxMin(max, min, step);
            ShowValue = null;
            ShowText = new string[] { top, bottom };
        }

        /// <summary>
        /// Range and step, with a label at each scale value that lies inside the range.
        /// </summary>
        public void SetMaxMin(float max, float min, float step, float[] scale, string unit)
        {
            SetMaxMin(max, min, step);
            ShowValue = scale;
            ShowText = null;
            Unit = unit;
        }

        private void SetMaxMin(float max, float min, float step)
        {
            Max = max;
            Min = min;
            Step = step;
            ReDrawBack = true;
            // Re-clamps the stored value into the new range and moves the knob; ReDrawBack makes
            // the scale repaint on the next ReDraw.
            Value = value;
        }

        private void SetFaderLocation()
        {
            if (Max <= Min) return;
            // 0 at Max (top), 1 at Min (bottom).
            float y = (Max - value) / (Max - Min);
            // With StarY 10, StopY 100, Max 6, Min -40 and value 0: y = 6/46 ≈ 0.130, 90 × 0.130 +
            // 0.5 ≈ 12.2, so Fader.Y = 22.
            Fader.Y = StarY + (int)((StopY - StarY) * y + 0.5f);
        }

        /// <summary>
        /// The value at knob top y, rounded half away from zero to a multiple of Step.
        /// </summary>
        protected float ValueAt(int y)
        {
            if (y < StarY) y = StarY;
            if (y > StopY) y = StopY;
            // Inverse of SetFaderLocation. With StarY 10, StopY 100, Max 6, Min -40, Step 0.1 and
            // y 22: v ≈ -0.133, v/Step - 0.5 ≈ -1.83 truncates to -1, giving -0.1.
            float v = Max - (float)(y - StarY) / (StopY - StarY) * (Max - Min);
            if (Step > 0)
                v = Step * (int)(v / Step + (v > 0 ? 0.5f : -0.5f));
            // Rounding to a step can pass an end when the range is not a whole number of steps,
            // hence the clamp after it.
            if (v > Max) v = Max;
            if (v < Min) v = Min;
            return v;
        }

        protected void DrawBack(Graphics backGrap)
        {
            Pen pen = new Pen(Color.DarkGray, 1.0f);
            backGrap.DrawRectangle(pen, new Rectangle(0, 0, Width - 1, Height - 1));
            pen.Dispose();

            pen = new Pen(Color.FromArgb(240, 237, 224), 1f);
            SolidBrush brush = new SolidBrush(Color.DarkGray);
            backGrap.FillRectangle(brush, new Rectangle(ColX, StarY, 4, LineY - StarY));
            brush.Dispose();
            // Ticks are shifted by half the knob height so each lands on the knob's centre line at
            // that value, where CreatFader draws its white mark.
            int half = Fader.Height >> 1;
            // Without scale values, 41 ticks with every fifth long; with them, one tick a unit and
            // long ones at the ends and at multiples of 6.
            if (ShowValue == null || Max <= Min)
            {
                for (int i = 0; i <= 40; i++)
                {
                    int x = (i % 5) == 0 ? LinX1 : LinX2;
                    int y = StarY + half + (StopY - StarY) * i / 40;
                    backGrap.DrawLine(pen, x, y, LinX3, y);
                }
            }
            else
            {
                // Steps by 1 from Max; Min gets its own tick only when Max - Min is whole. For Max
                // 6 and Min -40, long ticks fall at 6, 0, -6 ... -36 and -40.
                for (float v = Max; v >= Min; v--)
                {
                    int x = (v == Max) || (v == Min) || ((v % 6) == 0) ? LinX1 : LinX2;
                    int y = (int)(StarY + half + (Max - v) / (Max - Min) * (StopY - StarY));
                    backGrap.DrawLine(pen, x, y, LinX3, y);
                }
            }
            pen.Dispose();

            brush = new SolidBrush(Color.FromArgb(240, 237, 224));
            for (int i = 0; (Max > Min) && (ShowValue != null) && (i < ShowValue.Length); i++)
            {
                if ((ShowValue[i] > Max) || (ShowValue[i] < Min))
                    continue;
                int y = (int)(StarY + half - 10 + ((double)Max - ShowValue[i]) / (Max - Min) * (StopY - StarY));
                backGrap.DrawString(ShowValue[i].ToString() + Unit, this.Font, brush, StrX, y);
            }
            if (ShowText != null)
            {
                backGrap.DrawString(ShowText[0], this.Font, brush, StrX, StarY + half - 10);
                backGrap.DrawString(ShowText[1], this.Font, brush, StrX, StopY + half - 10);
            }
            brush.Dispose();
        }

        protected void CreatFader()
        {
            // Too small for the 1 px inset; any earlier bitmap is kept and DrawFader scales it
            // into Fader.
            if (Fader.Width <= 2 || Fader.Height <= 2)
                return;
            if ((FaderImage != null) && FaderImage.Size == Fader.Size)
                return;
            FaderImage = new Bitmap(Fader.Width, Fader.Height);
            Graphics faderGrap = Graphics.FromImage(FaderImage);
            faderGrap.Clear(Color.Transparent);
            float[] pos = { 0.0f, 0.083333336f, 0.13333334f, 0.16666667f, 0.26666668f, 0.5f, 0.8333333f, 0.9f, 0.96666664f, 1.0f };
            Color[] colors = {
                Color.FromArgb(59, 73, 100), Color.FromArgb(118, 132, 159), Color.FromArgb(197, 211, 238),
                Color.FromArgb(128, 142, 169), Color.FromArgb(45, 59, 86), Color.FromArgb(123, 134, 154),
                Color.FromArgb(204, 218, 245), Color.FromArgb(112, 126, 153), Color.FromArgb(31, 45, 71),
                Color.FromArgb(31, 45, 71),
            };
            System.Drawing.Drawing2D.ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend();
            blend.Colors = colors;
            blend.Positions = pos;
            Rectangle border = new Rectangle(1, 1, Fader.Width - 2, Fader.Height - 2);
            System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(border, Color.Transparent, Color.Transparent, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
            brush.InterpolationColors = blend;
            faderGrap.FillRectangle(brush, border);
            brush.Dispose();
            int y0 = Fader.Height >> 1;
            Pen pen = new Pen(Color.White, 1.0f);
            faderGrap.DrawLine(pen, 2, y0, Fader.Width - 3, y0);
            faderGrap.DrawLine(pen, 2, y0 + 1, Fader.Width - 3, y0 + 1);
            pen.Dispose();
            faderGrap.Dispose();
        }

        protected void DrawFader(Graphics g)
        {
            if (FaderImage != null)
                g.DrawImage(FaderImage, Fader);
        }

        /// <summary>
        /// Redraws the scale when the size or range changed, and the knob every time.
        /// </summary>
        public void ReDraw()
        {
            if (Width <= 0 || Height <= 0)
                return;
            if ((BackImage == null) || (BackImage.Size != this.Size) || ReDrawBack)
            {
                ReDrawBack = false;
                BackImage = new Bitmap(Width, Height);
                Graphics backGrap = Graphics.FromImage(BackImage);
                backGrap.Clear(BackColor);
                DrawBack(backGrap);
                backGrap.Dispose();
            }
            if (BackgroundImage != BackImage)
            {
                Image img = BackgroundImage;
                BackgroundImage = BackImage;
                if (img != null)
                    img.Dispose();
            }
            // The knob layer is rebuilt each call, so every Value change shows the knob at its new
            // Fader.Y.
            MidlImage = new Bitmap(Width, Height);
            Graphics mideGrap = Graphics.FromImage(MidlImage);
            mideGrap.Clear(Color.Transparent);
            DrawFader(mideGrap);
            mideGrap.Dispose();
            if (Image != MidlImage)
            {
                Image img = Image;
                Image = MidlImage;
                if (img != null)
                    img.Dispose();
            }
            this.Refresh();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Moving = false;
            if (e.Button != MouseButtons.Left)
                return;
            PointStar = e.Y;
            // Only a press on the knob starts a drag.
            if (Fader.Contains(e.Location))
            {
                Moving = true;
                FaderY = Fader.Y;
                this.Focus();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!Moving)
                return;
            // New knob top is the knob top at press plus the mouse travel: pressed at y 40 with
            // Fader.Y 22 and now at 52, ValueAt gets 34.
            float v = ValueAt(FaderY + e.Y - PointStar);
            // Only a change of the stepped value is stored and reported, so ValueChange fires once
            // per step, not once per pixel.
            if (value != v)
            {
                Value = v;
                // Before the first ReDraw the setter does not repaint, so OnPaint is driven from
                // here.
                if (BackImage == null)
                    Refresh();
                if (ValueChange != null)
                    ValueChange(Code, v);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Moving = false;
        }
    }
}
