/*
 * Builds the gain and phase curves of a channel for drawing. Per-sample gain and phase arrays,
 * optionally combined with an average gain and a delay-derived phase, are mapped onto the
 * log-frequency x axis and the two linear y scales of the PictureBoxFilter curve area. CalcSumChan
 * fills local lists first and swaps them into gain_Line and phaseLine under one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using SyveTro;

namespace WindowsFormsDSP
{
    public class WaveChan
    {
        private EQOPtionOne eo;
        private PictureBoxFilter co;
        public float AvGain_;
        public float AvDelay;
        public double[] FtGain_;
        public double[] FtPhase;
        public List<PointF> gain_Line = new List<PointF>();
        public List<PointF> phaseLine = new List<PointF>(); 
        protected object lock_gain_line = new object();

        public WaveChan(PictureBoxFilter c, EQOPtionOne e)
        {
            co = c;
            eo = e;
            AvGain_ = 0; AvDelay = 0;
            // Sized xnum+1 because CalcSumChan samples i = 0..xnum inclusive.
            FtGain_ = new double[PictureBoxFilter.xnum+1];
            FtPhase = new double[PictureBoxFilter.xnum+1];
        }

        public void CalcSumChan()
        {
            // Pixel row of value zero on each scale: height 300 with range -20..10 gives 10 px per
            // unit, so zero sits at row 100.
            double Ba = (double)co.Curve.Height / (co.YLMax - co.YLMin) * co.YLMax;
            double Bk = (double)co.Curve.Height / (co.YRMax - co.YRMin) * co.YRMax;
            double XK = (double)co.Curve.Height / (co.YLMax - co.YLMin);
            double XZ = (double)co.Curve.Height / (co.YRMax - co.YRMin);
            double YK = co.Curve.Width / (double)PictureBoxFilter.xnum;
            double As = Math.Log10(PictureBoxFilter.FrequStop);
            double Ae = Math.Log10(PictureBoxFilter.FrequStar);
            double ti = (As - Ae) / PictureBoxFilter.xnum;
            double B1 = Math.Log10(co.AxisMin);
            double B2 = (Math.Log10(co.AxisMax) - B1) / co.Curve.Width;

            List<PointF> PLs = new List<PointF>();
            List<PointF> PRs = new List<PointF>();

            for (int i = 0; i <= PictureBoxFilter.xnum; i++)
            {

                // Pixel column is the sample's log-frequency offset from AxisMin divided by the
                // log span per pixel (B2).
                double x = (Math.Log10(PictureBoxFilter.FrequStar) + ti * i - Math.Log10(co.AxisMin)) / B2;
                double f = Math.Pow(10, Ae + ti * i);

                // Phase of a pure delay in radians, growing more negative with frequency.
                double y1 = -2 * Math.PI * f * AvDelay;
                double y2;

                // Average gain and delay phase are added only when eo exists and its matching flag
                // is set.
                double sum1 = FtGain_[i] + (eo != null && eo.AvGain_ ? AvGain_ : 0);
                double sum2 = FtPhase[i] + (eo != null && eo.AvDelay ? y1 : 0);

                double p1 = Ba - sum1 * XK;
                PLs.Add(new PointF((float)x, (float)p1));

                
                // Radians to degrees; C# % keeps the sign, so the next line lifts negatives into
                // 0..360.
                double temp=(double)sum2 / (2 * Math.PI / 360) % 360;

                if (temp < 0) temp += 360;

                if (co.YRMax - co.YRMin >= 360)
                {
                    if (temp > co.YRMax)
                        temp -= 360;
                    if (temp < co.YRMin)
                        temp += 360;
                }
                else
                {
                    // For a phase axis narrower than 360, the uncovered gap is split evenly: YRMax
                    // 90, YRMin -90 gives wrap limits 180 and -180.
                    int tempMax = (int)co.YRMax + (360 - (int)co.YRMax + (int)co.YRMin) / 2;
                    int tempMin = (int)co.YRMin - (360 - (int)co.YRMax + (int)co.YRMin) / 2;

                    if (temp > tempMax)
                        temp -= 360;
                    if (temp < tempMin)
                        temp += 360;
                }               
                y2 = temp;

                double p2 = Bk - y2* XZ;
                PRs.Add(new PointF((float)x, (float)p2));
         
            }

            // Lists are replaced together so a reader holding this lock sees matching, complete
            // curves.
            lock (lock_gain_line)
            {               
                gain_Line.Clear();
                gain_Line.AddRange(PLs.ToArray());

                phaseLine.Clear();
                phaseLine.AddRange(PRs.ToArray());
            }
        }
    }

}
