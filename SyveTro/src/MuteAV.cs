using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SyveTro
{
    /// <summary>
    /// Output meter: a current bar and a voltage bar over a mute button. A click on the button
    /// turns Mute over and reports the new state through StatusChanged.
    /// </summary>
    public class MuteAV : UserControl
    {
        public delegate void StatusChangedHandler(int chan, bool mute);
        public event StatusChangedHandler StatusChanged;

        public int Chan;
        private bool mute;
        private bool muteVisible = true;
        private bool signalVisible = true;
        private int maxA = 100, digitA = 1;
        private int maxV = 100, digitV = 1;
        private float amps, volts;
        private string text = "Mute";

        // Bar gradient from the top (full scale, red) down to green.
        private static readonly float[] points = { 0f, 0.15f, 0.4f, 1f };
        private static readonly Color[] colors = { Color.FromArgb(210, 40, 40), Color.FromArgb(230, 180, 0), Color.FromArgb(150, 200, 0), Color.FromArgb(0, 160, 0) };

        public MuteAV()
        {
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.BackColor = UserColor.BackDefault;
            this.ForeColor = Color.LightGray;
            this.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.Size = new Size(112, 300);
        }

        public bool Mute
        {
            get { return mute; }
            set { mute = value; Invalidate(); }
        }

        public bool MuteVisible
        {
            get { return muteVisible; }
            set { muteVisible = value; Invalidate(); }
        }

        public bool SignalVisible
        {
            get { return signalVisible; }
            set { signalVisible = value; Invalidate(); }
        }

        /// <summary>
        /// Caption of the mute button.
        /// </summary>
        public override string Text
        {
            get { return text; }
            set { text = value; Invalidate(); }
        }

        /// <summary>
        /// Full scale of each bar and the decimals shown with its reading.
        /// </summary>
        public void SetLimit(int maxA, int digitA, int maxV, int digitV)
        {
            this.maxA = maxA;
            this.digitA = digitA;
            this.maxV = maxV;
            this.digitV = digitV;
            Invalidate();
        }

        public void SetSignal(float amps, float volts)
        {
            this.amps = amps;
            this.volts = volts;
            Invalidate();
        }

        /// <summary>
        /// Size of a meter for the space s: the full height, and no wider than half of it.
        /// </summary>
        public static Size GetSize(Size s)
        {
            return new Size(Math.Min(s.Width, s.Height / 2), s.Height);
        }

        protected Rectangle MuteRect
        {
            get { return new Rectangle(4, Height - 4 - 35, Width - 8, 35); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            Pen pen = new Pen(Color.FromArgb(76, 76, 76), 1f);
            g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            int bottom = muteVisible ? MuteRect.Top - 6 : Height - 6;
            if (signalVisible)
            {
                int w = (Width - 3 * 12) / 2;
                DrawBar(g, pen, new Rectangle(12, 24, w, bottom - 24 - 18), amps, maxA, digitA, "A");
                DrawBar(g, pen, new Rectangle(24 + w, 24, w, bottom - 24 - 18), volts, maxV, digitV, "V");
            }
            if (muteVisible)
            {
                Rectangle r = MuteRect;
                SolidBrush back = new SolidBrush(mute ? Color.FromArgb(192, 43, 45) : Color.FromArgb(88, 53, 53));
                g.FillRectangle(back, r);
                back.Dispose();
                SizeF sz = g.MeasureString(text, Font);
                SolidBrush fore = new SolidBrush(ForeColor);
                g.DrawString(text, Font, fore, r.X + (r.Width - sz.Width) * 0.5f, r.Y + (r.Height - sz.Height) * 0.5f);
                fore.Dispose();
            }
            pen.Dispose();
        }

        /// <summary>
        /// One bar filled from the bottom by value/max, reading above and unit below, ticks at
        /// every tenth.
        /// </summary>
        private void DrawBar(Graphics g, Pen pen, Rectangle r, float value, int max, int digit, string unit)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            SolidBrush fore = new SolidBrush(ForeColor);
            string s = value.ToString("F" + Math.Max(0, digit)) + unit;
            SizeF sz = g.MeasureString(s, Font);
            g.DrawString(s, Font, fore, r.X + (r.Width - sz.Width) * 0.5f, r.Y - sz.Height - 2);
            sz = g.MeasureString(unit, Font);
            g.DrawString(unit, Font, fore, r.X + (r.Width - sz.Width) * 0.5f, r.Bottom + 2);
            fore.Dispose();

            float k = max > 0 ? value / max : 0;
            if (k > 1) k = 1;
            if (k > 0)
            {
                ColorBlend blend = new ColorBlend();
                blend.Colors = colors;
                blend.Positions = points;
                // The gradient spans the whole bar, so the colour tells how near full scale it is.
                LinearGradientBrush brush = new LinearGradientBrush(r, Color.Transparent, Color.Transparent, LinearGradientMode.Vertical);
                brush.InterpolationColors = blend;
                int h = (int)(r.Height * k + 0.5f);
                g.FillRectangle(brush, r.X, r.Bottom - h, r.Width, h);
                brush.Dispose();
            }
            for (int i = 1; i < 10; i++)
            {
                int y = r.Bottom - r.Height * i / 10;
                g.DrawLine(pen, r.X, y, r.X + (i == 5 ? r.Width / 2 : r.Width / 4), y);
            }
            g.DrawRectangle(pen, r);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // The page mirrors a general-page mute to the linked channels only, not back to this one.
            if (muteVisible && e.Button == MouseButtons.Left && MuteRect.Contains(e.Location))
            {
                Mute = !mute;
                StatusChanged?.Invoke(Chan, mute);
            }
        }
    }
}
