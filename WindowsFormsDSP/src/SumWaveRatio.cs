/*
 * Builds and draws a piecewise linear input-to-output level curve for a FilterDEQ inside the curve
 * area of a PictureBoxRatio. Set must run first, because CalcBase, CalcAction and DrawMage all
 * read co for sizes and axis ranges. CalcAction derives the slope k, offset c and the knee range
 * [min, max] from the filter's threshold, gain and ratio, and samples the curve once per axis
 * unit. DrawMage then reuses those same fields to place dots for the current level and for a peak
 * that the Level setter holds for up to five seconds.
 */
using System;
using System.Collections.Generic;
using SyveTro;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace WindowsFormsDSP
{
    public class SumWaveRatio
    {
        private PictureBoxRatio co;
        private List<PointF> WaveBase = new List<PointF>();
        private List<PointF> WaveAction = new List<PointF>();
        private float k = 1;
        private float c;
        private float min = -22, max = 22;
        private float gain;
        public CursorMult cursor;
        public bool Bypass;
        private float level;
        private float level_peak;
        private int tick;

        /// <summary>
        /// Write-only. Each write stores the live level and may also refresh the held peak.
        /// </summary>
        public float Level
        {
            set
            {
                level = value;

                // A higher value replaces the peak at once. Otherwise the peak is kept until 5000
                // ms of Environment.TickCount have passed, and then the current value replaces it
                // even if it is lower.
                if (level_peak < value || Environment.TickCount - tick >= 5000)
                {
                    level_peak = value;
                    tick = Environment.TickCount;
                }
            }
        }

        public void Set(PictureBoxRatio co)
        {
            this.co = co;
            
        }
        /// <summary>
        /// 计算基线
        /// </summary>
        public void CalcBase()
        {
            WaveBase.Clear();
            // Pixel y grows downward, so this diagonal runs from bottom-left to top-right and is
            // the output-equals-input reference line.
            WaveBase.Add(new PointF( 0, co.Curve.Height));
            WaveBase.Add(new PointF(co.Curve.Width, 0));
        }
        /// <summary>
        /// 计算曲线
        /// </summary>
        public void CalcAction(FilterDEQ p)
        {
            WaveAction.Clear();
            if (p == null)
            {
                // With no filter the curve is just the reference diagonal, so DrawMage still has
                // points to draw.
                WaveAction.Add(new PointF(0, co.Curve.Height));
                WaveAction.Add(new PointF(co.Curve.Width, 0));
                return;
            }

            float width = co.Curve.Width;
            int height = co.Curve.Height;

            // Pixels per axis unit. For example, a 440 px wide area over an axis from -40 to 4
            // gives 10 px per unit.
            float xdir = width / (co.AxisMax - co.AxisMin);
            float ydir = height / (co.YLMax - co.YLMin);
            float xv = 0, yv = 0;
            min = p.threshold;
            gain = p.gain;
            // When the filter is disabled or has zero gain the curve is the identity: k = 1, c =
            // 0, and min = max = threshold, so every branch of the formula returns the input
            // unchanged.
            if (p.enable == 0 || gain == 0)
            {
                k = 1;
                c = 0;
                min = max = p.threshold;
                gain = 0;
            }
            else if (gain < 0)
            {
                k = 1 / p.ratio;
                // c is chosen so the middle segment starts on the diagonal, because min*k + c
                // equals min.
                c = min - min * k;
                // max is where the middle segment meets the line xw + gain, solved from xw*k + c =
                // xw + gain. Example: threshold -10, ratio 2, gain -5 gives k = 0.5, c = -5 and
                // max = 0, and at 0 both lines give -5. If k is 1 the lines are parallel, so 25 is
                // used instead of dividing by zero.
                max = k == 1 ? 25 : (gain - c) / (k - 1);
            }
            else
            {
                k = p.ratio;
                c = min - min * k;
                // Example: threshold -10, ratio 2, gain 5 gives k = 2, c = 10 and max = -5. At -5
                // both 2*(-5)+10 and -5+5 equal 0, so the segments join without a step.
                max = k == 1 ? 25 : (gain - c) / (k - 1);
            }

            // One point per whole axis unit, from AxisMin to AxisMax inclusive.
            for (float xw = co.AxisMin; xw <= co.AxisMax; xw++)
            {
                // Three segments: unchanged below min, slope k between min and max, and shifted by
                // gain above max.
                float tmpV = xw < min ? xw : xw <= max ? (xw * k + c) : xw + gain;
                xv = xdir * (xw - co.AxisMin);
                // YLMax maps to the top edge, so larger output levels are drawn higher up.
                yv = ydir * (co.YLMax - tmpV);
                WaveAction.Add(new PointF(xv, yv));
            }

        }

        /// <summary>
        /// Redraws the whole overlay with channel ch's colour. It needs CalcBase and CalcAction to
        /// have filled the point lists, and it uses k, c, min, max and gain as CalcAction last left
        /// them.
        /// </summary>
        public void DrawMage(Graphics grap, int ch)
        {
            //屏幕上的坐标点
            PointF[] MsnGhp = new PointF[PictureBoxFilter.xnum];
            // Clearing to transparent lets whatever lies beneath this drawing surface show
            // through.
            grap.Clear(Color.Transparent);
            grap.SmoothingMode = SmoothingMode.AntiAlias; //开启反锯齿
            Pen pn;

            ///绘制基线
            if (!Bypass)
            {
                // When not bypassed, the reference diagonal is drawn as a thin dashed guide behind
                // the curve.
                grap.DrawLines(new Pen(UserColor.Chan[ch], 1)
                {
                    DashStyle = DashStyle.Custom,
                    DashPattern = new float[] { 5, 2, 5, 2 },
                }, WaveBase.ToArray());
            }

            ///绘制曲线
            if(WaveAction.Count != 0)
            {
                pn = new Pen(UserColor.Chan[ch], 2);
                grap.DrawLines(pn, WaveAction.ToArray());
            }

            // When bypassed, the diagonal is drawn as a solid 2 px line after the curve, so it
            // lies on top of it.
            if(Bypass)
            {
                pn = new Pen(UserColor.Chan[ch], 2);
                grap.DrawLines(pn, WaveBase.ToArray());
            }

            // AD is the dot radius, so each marker circle is 6 px across.
            float AD = 3.0f;

            float width = co.Curve.Width;
            int height = co.Curve.Height;
            // A half-alpha 4 px pen makes the markers stand out from the 2 px curve.
            Pen pnc = new Pen(Color.FromArgb(0x80, UserColor.Chan[ch]), 4.0f);
            float xdir = width / (co.AxisMax - co.AxisMin);
            float ydir = height / (co.YLMax - co.YLMin);
            float tmpV, xv, yv;

            // This is the same piecewise formula as the sampling loop in CalcAction, so the
            // live-level dot sits on the drawn curve.
            tmpV = level < min ? level : level <= max ? (level * k + c) : level + gain;
            xv = xdir * (level - co.AxisMin);
            yv = ydir * (co.YLMax - tmpV);
            grap.DrawArc(pnc, (float)(xv - AD), (float)(yv - AD), AD + AD, AD + AD, 0, 360);

            // The held peak is placed with the same formula, giving a second dot that lags behind
            // the live one.
            tmpV = level_peak < min ? level_peak : level_peak <= max ? (level_peak * k + c) : level_peak + gain;
            xv = xdir * (level_peak - co.AxisMin);
            yv = ydir * (co.YLMax - tmpV);
            grap.DrawArc(pnc, (float)(xv - AD), (float)(yv - AD), AD + AD, AD + AD, 0, 360);
        }
    }
}
