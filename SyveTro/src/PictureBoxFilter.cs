/*
 * Frequency response chart built on PictureBoxOscope's layout fields: Boxer gives the control's
 * bounds and curve the plot area inside it. DrawLine paints the gradient plot area, six gain and
 * phase grid bands with their labels, and a line at every 1 to 9 times a decade. ReDraw repaints
 * that grid only when the size changes or ReLine is set, then draws the caller's curve bitmap onto
 * a copy shown as BackgroundImage.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SyveTro
{
    /// <summary>
    /// Frequency response chart: log frequency axis from AxisMin to AxisMax, gain on the left scale
    /// and phase on the right. The grid is cached in lineImage; each ReDraw lays the curve over it.
    /// </summary>
    public class PictureBoxFilter : PictureBoxOscope
    {
        /// <summary>
        /// The curves are computed at xnum+1 log-spaced points from FrequStar to FrequStop.
        /// </summary>
        public static int FrequStar = 20;
        /// <summary>
        /// These limits and xnum are static and shared by every chart.
        /// </summary>
        public static int FrequStop = 20000;
        public static int xnum = 300;

        /// <summary>
        /// Gradient stops for the plot area, darkest at the top and bottom edges.
        /// </summary>
        static readonly float[] points = { 0f, 0.25f, 0.5f, 0.75f, 1f };
        static readonly Color[] colors = {
            Color.FromArgb(28, 27, 23), Color.FromArgb(49, 49, 47), Color.FromArgb(35, 35, 35),
            Color.FromArgb(49, 49, 47), Color.FromArgb(28, 27, 23),
        };

        public PictureBoxFilter()
        {
            ylMin = -15f;
            ylMax = 15f;
            yStep = 5f;
            yrMin = -180f;
            yrMax = 180f;
            // The axis runs from 10 Hz to 25 kHz, a margin around the 20 Hz to 20 kHz curve range.
            axisMin = 10f;
            axisMax = 25000f;
        }

        /// <summary>
        /// x of frequency f inside Curve; the same log mapping the curve points use.
        /// </summary>
        protected float FreqToX(double f)
        {
            // f must be above 0. With the default axis and a 600 px plot, f = 1000 gives (3 - 1) /
            // (4.398 - 1) × 600 ≈ 353.
            double b1 = Math.Log10(axisMin);
            return (float)((Math.Log10(f) - b1) / (Math.Log10(axisMax) - b1) * curve.Width);
        }

        protected void DrawLine(Graphics g)
        {
            // Clears the whole bitmap so the margins outside curve show BackColor.
            g.Clear(this.BackColor);
            ColorBlend blend = new ColorBlend();
            blend.Colors = colors;
            blend.Positions = points;
            LinearGradientBrush ug = new LinearGradientBrush(curve, Color.Transparent, Color.Transparent, LinearGradientMode.Vertical);
            ug.InterpolationColors = blend;
            g.FillRectangle(ug, curve);
            ug.Dispose();

            Pen pen = new Pen(Color.FromArgb(76, 76, 76), 1.0f);
            Pen penDec = new Pen(Color.FromArgb(100, 100, 100), 1.0f);
            SolidBrush brsText = new SolidBrush(Color.Gray);
            Font fontText = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            if (Boder)
                g.DrawRectangle(pen, 0, 0, Boxer.Width - 1, Boxer.Height - 1);

            // Six bands on both scales: ±15 dB gives 5 dB lines, ±180° gives 60°.
            int steps = 6;
            for (int i = 0; i <= steps; i++)
            {
                int y = curve.Top + curve.Height * i / steps;
                // When a side scale is shown, its lines run 5 px into that margin as ticks.
                g.DrawLine(pen, curve.Left - (YLEn ? 5 : 0), y, curve.Right + (YREn ? 5 : 0), y);
                if (YLEn)
                {
                    // With YLMax 15 and YLMin -15, i = 1 labels 10 and i = 6 labels -15.
                    string s = string.Format("{0:0.#}{1}", YLMax - (YLMax - YLMin) * i / steps, YLUnit);
                    SizeF sz = g.MeasureString(s, fontText);
                    g.DrawString(s, fontText, brsText, curve.Left - 5 - sz.Width, y - sz.Height * 0.5f);
                }
                if (YREn)
                {
                    string s = string.Format("{0:0.#}{1}", YRMax - (YRMax - YRMin) * i / steps, YRUnit);
                    SizeF sz = g.MeasureString(s, fontText);
                    g.DrawString(s, fontText, brsText, curve.Right + 5, y - sz.Height * 0.5f);
                }
            }
            // A line at every 1..9 times a decade; labels at 1, 2 and 5 (20, 50, 100, ... 20k).
            if (axisMin > 0 && axisMax > axisMin)
            {
                // Starts at the power of ten at or below axisMin: axisMin 15 gives dec 10, whose m
                // = 1 line is skipped while m = 2 draws 20.
                for (double dec = Math.Pow(10, Math.Floor(Math.Log10(axisMin))); dec <= axisMax; dec *= 10)
                {
                    for (int m = 1; m <= 9; m++)
                    {
                        double f = dec * m;
                        if (f < axisMin || f > axisMax) continue;
                        int x = curve.Left + (int)(FreqToX(f) + 0.5f);
                        g.DrawLine(m == 1 ? penDec : pen, x, curve.Top, x, curve.Bottom);
                        if (XEn && (m == 1 || m == 2 || m == 5))
                        {
                            // Values from 1000 up are shown in k, so 20000 reads 20k.
                            string s = f >= 1000 ? string.Format("{0}k{1}", f / 1000, AxisUnit) : string.Format("{0}{1}", f, AxisUnit);
                            SizeF sz = g.MeasureString(s, fontText);
                            // Labels are centred under their line in the bottom text band.
                            g.DrawString(s, fontText, brsText, x - sz.Width * 0.5f, Boxer.Height - TextHeigh + 2);
                        }
                    }
                }
            }
            g.DrawRectangle(pen, curve);
            pen.Dispose();
            penDec.Dispose();
            brsText.Dispose();
            fontText.Dispose();
        }

        /// <summary>
        /// Draws curveImage (Curve.Width+1 by Curve.Height+1) over the grid at Curve's corner.
        /// </summary>
        public void ReDraw(Bitmap curveImage)
        {
            // A chart that was never placed takes its designer bounds.
            if (Boxer.Width <= 0 || Boxer.Height <= 0)
                Set(Location, Size);
            // A new size needs a new grid bitmap, so the grid is forced to redraw.
            if (lineImage == null || lineImage.Size != Boxer.Size)
            {
                if (lineImage != null) lineImage.Dispose();
                lineImage = new Bitmap(Boxer.Width, Boxer.Height);
                ReLine = true;
            }
            if (ReLine)
            {
                ReLine = false;
                Graphics lineGrap = Graphics.FromImage(lineImage);
                DrawLine(lineGrap);
                lineGrap.Dispose();
            }
            // The curve goes onto a copy, so the cached grid never holds a curve; the copy
            // replaces BackgroundImage and the old one is disposed.
            backImage = lineImage.Clone() as Bitmap;
            Graphics graphics = Graphics.FromImage(backImage);
            graphics.SmoothingMode = SmoothingMode.HighSpeed;
            // A null curve shows the grid alone.
            if (curveImage != null)
                graphics.DrawImage(curveImage, curve.Left, curve.Top);
            graphics.Dispose();
            if (BackgroundImage != backImage)
            {
                Image image = BackgroundImage;
                BackgroundImage = backImage;
                if (image != null) image.Dispose();
            }
            // The control itself is moved and sized to Boxer only after the image is ready.
            if (Location != Boxer.Location)
                Location = Boxer.Location;
            if (Size != Boxer.Size)
                Size = Boxer.Size;
            Refresh();
        }
    }
}
