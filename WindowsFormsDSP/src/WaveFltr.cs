/*
 * Computes and draws the frequency response of one filter stage on a display. The CalcGain and
 * CalcHLCGain overloads fill gain_ (dB) and phase (radians) with xnum+1 points, log-spaced between
 * PictureBoxFilter.FrequStar and FrequStop. They do this either by evaluating IIR sections
 * B(z)/A(z) at a fixed 96000 Hz rate, or FIR taps at a given rate, or by building piecewise-linear
 * gain curves in log-frequency. CalcCurveMage then turns those arrays into pixel polylines for the
 * PictureBoxFilter given at construction, closing the gain shape according to region.
 * CalcCurveTaps plots FIR taps on the PictureBoxFir.
 */
using SyveTro;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace WindowsFormsDSP
{
    public class WaveFltr
    {
        /// <summary>
        /// Target box for gain/phase curves; CalcCurveMage dereferences it, so it must be set when
        /// enable is true.
        /// </summary>
        private PictureBoxFilter co;
        /// <summary>
        /// Target box for the tap plot; only the two-argument constructor sets it, and
        /// CalcCurveTaps needs it.
        /// </summary>
        private PictureBoxFir pt;

        /// <summary>
        /// Whether CalcCurveMage builds curves at all; most CalcGain overloads set it from the
        /// filter's enable flag being 1.
        /// </summary>
        public bool enable;

        public bool enable_gain;

        public bool enable_phas;

        public bool enable_taps;

        /// <summary>
        /// Selects how CalcCurveMage closes the gain polyline: 1 closes it along the 0 dB line, 2
        /// along the bottom edge, 0 (or any other value) leaves it open.
        /// </summary>
        public int region;

        /// <summary>
        /// Pixel points built by CalcCurveMage: xnum+1 curve points plus up to two closing corners.
        /// </summary>
        public List<PointF> gain_Line = new List<PointF>();

        public List<PointF> phaseLine = new List<PointF>();

        /// <summary>
        /// Pixel points for FIR taps, rebuilt by CalcCurveTaps.
        /// </summary>
        public List<PointF> Taps = new List<PointF>();

        /// <summary>
        /// Created on first use by CalcGain(FilterLFContour, FilterZoomFactor); GetGainAtLnF reads
        /// it and fails if that call has not run yet.
        /// </summary>
        protected KCAM kcAM;

        /// <summary>
        /// Gain in dB at each grid point; length xnum+1 once any calculation has run, null before.
        /// </summary>
        public double[] gain_;

        /// <summary>
        /// Phase in radians at each grid point, same length as gain_.
        /// </summary>
        public double[] phase;

        public WaveFltr(PictureBoxFilter c)
        {
            // gain_ and phase stay null here; a CalcGain call must allocate them before
            // CalcCurveMage is used.
            enable = false;
            region = 0;
            if (c != null)
            {
                co = c;
            }
        }

        public WaveFltr(PictureBoxFilter c, PictureBoxFir t)
        {
            enable = false;
            region = 0;
            if (c != null)
            {
                co = c;
            }
            if (t != null)
            {
                pt = t;
            }
        }

        /// <summary>
        /// Fills hn with a Hamming-windowed impulse response at a fixed 96000 Hz rate. hn is
        /// replaced when its length differs from fir.Count; since it is passed by ref, a field
        /// passed in (such as HnCac) then points to the new array.
        /// </summary>
        private void CalcHn(ref FilterFirWindows fir, ref double[] hn)
        {
            int num = 96000;
            int count = fir.Count;
            if (hn == null || hn.Length != count)
            {
                hn = new double[count];
            }
            // Disabled filter: a single 1.0 at the last index, so the response is flat 0 dB;
            // fir.Count must be at least 1.
            if (fir.enable == 0)
            {
                for (int i = 0; i < count; i++)
                {
                    hn[i] = 0.0;
                }
                hn[count - 1] = 1.0;
            }
            else
            {
                if (fir.code == FIRcode.HighPass || fir.code == FIRcode.LowPass)
                {
                    // High- and low-pass use f0 as both edges of the design.
                    FirAlgorithm.Unit_Impulse_Response(count, fir.code, WindowsName.Hamming, ref hn, 1.0, num, (int)fir.f0, (int)fir.f0);
                    return;
                }
                // Other codes clamp the lower edge to 20..2000 and put the upper edge a decade
                // higher: f0=500 gives 500 and 5000, f0=10 gives 20 and 200, f0=3000 gives 2000
                // and 20000.
                double num2 = (fir.f0 > 20f) ? ((int)fir.f0) : 20;
                num2 = ((fir.f0 < 2000f) ? num2 : 2000.0);
                double num3 = Math.Pow(10.0, Math.Log10(num2) + 1.0);
                FirAlgorithm.Unit_Impulse_Response(count, fir.code, WindowsName.Hamming, ref hn, 1.0, num, (int)num2, (int)num3);
            }
        }

        /// <summary>
        /// Evaluates H = B/A at angular frequency w, with gb the numerator and ga the denominator,
        /// using real arithmetic. The division multiplies B by the conjugate of A and divides by
        /// |A|², so both arrays need an element 0.
        /// </summary>
        private Complex CalcMageAtW1(double w, double[] ga, double[] gb)
        {
            double num = Math.Cos(0.0 - w);
            double num2 = Math.Sin(0.0 - w);
            double num3 = 0.0;
            double num4 = 0.0;
            // Horner form with z⁻¹ = cos(-w) + i·sin(-w): each step adds the next coefficient and
            // rotates by z⁻¹, leaving Σ gb[k]·z⁻ᵏ for k≥1; gb[0] is added afterwards.
            for (int num5 = gb.Length - 1; num5 > 0; num5--)
            {
                double num6 = num3;
                double num7 = num4;
                num3 = (num6 + gb[num5]) * num - num7 * num2;
                num4 = (num6 + gb[num5]) * num2 + num7 * num;
            }
            double num8 = 0.0;
            double num9 = 0.0;
            for (int num10 = ga.Length - 1; num10 > 0; num10--)
            {
                double num11 = num8;
                double num12 = num9;
                num8 = (num11 + ga[num10]) * num - num12 * num2;
                num9 = (num11 + ga[num10]) * num2 + num12 * num;
            }
            num3 += gb[0];
            num8 += ga[0];
            // Real and imaginary parts of B·conj(A); dividing by |A|² gives B/A. A zero |A|²
            // yields infinities or NaN.
            double num13 = num8 * num3 + num9 * num4;
            double num14 = num8 * num4 - num9 * num3;
            double num15 = num8 * num8 + num9 * num9;
            double num16 = num13 / num15;
            double num17 = num14 / num15;
            return new Complex(num16, num17);
        }

        /// <summary>
        /// Product form: treats each entry as a root, multiplying (1 − r·z⁻¹) over gb for the
        /// numerator and over ga for the denominator.
        /// </summary>
        private Complex CalcMageAtW2(double w, double[] ga, double[] gb)
        {
            Complex value = new Complex(Math.Cos(w), (0.0 - Math.Sin(w)));
            Complex one = Complex.One;
            foreach (double item in gb)
            {
                one = one * (Complex.One - value * item);
            }
            Complex one2 = Complex.One;
            foreach (double item2 in ga)
            {
                one2 = one2 * (Complex.One - value * item2);
            }
            return one / one2;
        }

        /// <summary>
        /// Same result as CalcMageAtW1 using Complex operators; gb is the numerator, ga the
        /// denominator, and both need an element 0.
        /// </summary>
        public static Complex CalcMageAtW(double w, double[] ga, double[] gb)
        {
            Complex complex = new Complex(Math.Cos(w), (0.0 - Math.Sin(w)));
            Complex a = new Complex(0.0, 0.0);
            Complex b = new Complex(0.0, 0.0);
            for (int num = gb.Length - 1; num > 0; num--)
            {
                b = (b + gb[num]) * complex;
            }
            for (int num2 = ga.Length - 1; num2 > 0; num2--)
            {
                a = (a + ga[num2]) * complex;
            }
            a += ga[0];
            b += gb[0];
            return b / a;
        }

        /// <summary>
        /// One biquad packed in five values: ba[0..2] is the numerator b0 + b1·z⁻¹ + b2·z⁻², and
        /// ba[3], ba[4] form the denominator 1 + ba[3]·z⁻¹ + ba[4]·z⁻², with a0 fixed at 1.
        /// </summary>
        public static Complex CalcMageAtW(double w, double[] ba)
        {
            Complex value = new Complex(Math.Cos(w), (0.0 - Math.Sin(w)));
            Complex a = new Complex(0.0, 0.0);
            Complex zero = Complex.Zero;
            zero = (zero + ba[2]) * value + ba[1];
            zero = zero * value + ba[0];
            // Builds ba[4]·z⁻² + ba[3]·z⁻¹ before the constant 1 is added.
            a = (a + ba[4]) * value;
            a = (a + ba[3]) * value;
            a += 1.0;
            return zero / a;
        }

        /// <summary>
        /// Cascade response is the product of the section responses; a null or empty array gives 1,
        /// which is 0 dB and zero phase.
        /// </summary>
        public static Complex CalcMageAtW(double w, HLPab[] ab)
        {
            Complex complex = new Complex(1.0, 0.0);
            if (ab != null)
            {
                for (int i = 0; i < ab.Length; i++)
                {
                    complex *= CalcMageAtW(w, ab[i].a, ab[i].b);
                }
            }
            return complex;
        }

        /// <summary>
        /// Samples B/A for a single section on the display grid. Point i sits at
        /// 10^(log10(FrequStar) + i·step), so i=0 is FrequStar and i=xnum is FrequStop.
        /// </summary>
        private void CalcGainPhase(double[] ga, double[] gb)
        {
            double num = 96000.0;
            int num2 = PictureBoxFilter.xnum + 1;
            if (gain_ == null || gain_.Length != num2)
            {
                gain_ = new double[num2];
            }
            if (phase == null || phase.Length != num2)
            {
                phase = new double[num2];
            }
            double num3 = Math.Log10((double)PictureBoxFilter.FrequStar);
            // Log-frequency step per point. With a hypothetical FrequStar 20, FrequStop 20000 and
            // xnum 300, the step is 3/300 = 0.01 decades.
            double num4 = (Math.Log10((double)PictureBoxFilter.FrequStop) - num3) / (double)PictureBoxFilter.xnum;
            for (int i = 0; i < num2; i++)
            {
                double num5 = Math.Pow(10.0, num3 + num4 * (double)i);
                // Normalised angular frequency 2π·f/96000; the sample rate is fixed here, not
                // taken from the filter.
                Complex complex = CalcMageAtW(6.2831853071795862 * num5 / num, ga, gb);
                // Zero magnitude gives log10(0) = −∞ dB.
                gain_[i] = Math.Log10(complex.Modul) * 20.0;
                phase[i] = complex.Angle;
            }
        }

        /// <summary>
        /// Sums the responses of six consecutive sections Ftarry[index..index+5], so index+5 must
        /// be inside the array. Adding dB values and angles is the same as multiplying the complex
        /// responses.
        /// </summary>
        private void CalcGainPhase(FilterIIR[] Ftarry, int index)
        {
            double num = 96000.0;
            int num2 = PictureBoxFilter.xnum + 1;
            if (gain_ == null || gain_.Length != num2)
            {
                gain_ = new double[num2];
            }
            if (phase == null || phase.Length != num2)
            {
                phase = new double[num2];
            }
            double num3 = Math.Log10((double)PictureBoxFilter.FrequStar);
            double num4 = (Math.Log10((double)PictureBoxFilter.FrequStop) - num3) / (double)PictureBoxFilter.xnum;
            for (int i = 0; i < num2; i++)
            {
                double num5 = Math.Pow(10.0, num3 + num4 * (double)i);
                double w = 6.2831853071795862 * num5 / num;
                double num6 = 0.0;
                double num7 = 0.0;
                for (int j = index; j < index + 6; j++)
                {
                    Complex complex = CalcMageAtW(w, Ftarry[j].ABshow.a, Ftarry[j].ABshow.b);
                    num6 += Math.Log10(complex.Modul) * 20.0;
                    num7 += complex.Angle;
                }
                gain_[i] = num6;
                phase[i] = num7;
            }
        }

        /// <summary>
        /// Same cascade sum over every section in ab; ab must not be null, and an empty array
        /// yields flat 0 dB.
        /// </summary>
        private void CalcGainPhase(HLPab[] ab)
        {
            double num = 96000.0;
            int num2 = PictureBoxFilter.xnum + 1;
            if (gain_ == null || gain_.Length != num2)
            {
                gain_ = new double[num2];
            }
            if (phase == null || phase.Length != num2)
            {
                phase = new double[num2];
            }
            double num3 = Math.Log10((double)PictureBoxFilter.FrequStar);
            double num4 = (Math.Log10((double)PictureBoxFilter.FrequStop) - num3) / (double)PictureBoxFilter.xnum;
            for (int i = 0; i < num2; i++)
            {
                double num5 = Math.Pow(10.0, num3 + num4 * (double)i);
                double w = 6.2831853071795862 * num5 / num;
                double num6 = 0.0;
                double num7 = 0.0;
                for (int j = 0; j < ab.Length; j++)
                {
                    Complex complex = CalcMageAtW(w, ab[j].a, ab[j].b);
                    num6 += Math.Log10(complex.Modul) * 20.0;
                    num7 += complex.Angle;
                }
                gain_[i] = num6;
                phase[i] = num7;
            }
        }

        /// <summary>
        /// Draws a trapezoid-shaped target curve in log-frequency rather than evaluating a filter,
        /// with phase set to zero everywhere. The row of FirDescribe.FixedF whose column 0 equals
        /// p.f0 supplies four corner frequencies (columns 1–4).
        /// </summary>
        private void CalcGainPhase(FirDescribe p)
        {
            int num2 = PictureBoxFilter.xnum + 1;
            if (gain_ == null || gain_.Length != num2)
            {
                gain_ = new double[num2];
            }
            if (phase == null || phase.Length != num2)
            {
                phase = new double[num2];
            }
            double num3 = Math.Log10((double)PictureBoxFilter.FrequStar);
            double num4 = (Math.Log10((double)PictureBoxFilter.FrequStop) - num3) / (double)PictureBoxFilter.xnum;
            double[] array = new double[4];
            double[] array2 = new double[4];
            double[] array3 = new double[4];
            int num5 = 0;
            // Linear search for the matching row; if none matches, num5 ends at 4 and that row
            // index is used.
            while (num5 < 4 && p.f0 != (double)FirDescribe.FixedF[num5, 0])
            {
                num5++;
            }
            array[0] = Math.Log10((double)FirDescribe.FixedF[num5, 1]);
            array[1] = Math.Log10((double)FirDescribe.FixedF[num5, 2]);
            array[2] = Math.Log10((double)FirDescribe.FixedF[num5, 3]);
            array[3] = Math.Log10((double)FirDescribe.FixedF[num5, 4]);
            array2[0] = 0.0;
            // A disabled band contributes 0 dB, so the whole curve becomes flat.
            array2[1] = ((p.enable != 0) ? p.gain : 0f);
            array2[2] = ((p.enable != 0) ? p.gain : 0f);
            // Rows 0–2 fall back to 0 dB after the last corner (band shape); row 3 and beyond keep
            // the gain (shelf shape).
            array2[3] = ((num5 < 3) ? 0.0 : array2[2]);
            // Slopes in dB per decade for the rising and falling ramps; the middle segment is
            // flat, so it needs no slope.
            array3[0] = (array2[1] - array2[0]) / (array[1] - array[0]);
            array3[2] = (array2[3] - array2[2]) / (array[3] - array[2]);
            // Hypothetical example: corners 100, 200, 400, 800 Hz and gain 6. A point at 141 Hz
            // (log 2.15, halfway between 2.0 and 2.30) gets 3 dB, 300 Hz gets 6 dB, and anything
            // above 800 Hz gets 0 for rows 0–2.
            for (int i = 0; i < num2; i++)
            {
                double num6 = num3 + num4 * (double)i;
                if (num6 > array[3])
                {
                    gain_[i] = array2[3];
                }
                else if (num6 > array[2])
                {
                    gain_[i] = array2[2] + array3[2] * (num6 - array[2]);
                }
                else if (num6 > array[1])
                {
                    gain_[i] = array2[1];
                }
                else if (num6 > array[0])
                {
                    gain_[i] = array2[0] + array3[0] * (num6 - array[0]);
                }
                else
                {
                    gain_[i] = array2[0];
                }
                phase[i] = 0.0;
            }
        }

        /// <summary>
        /// Approximates the band at f0 10000 with a real cascade. A FilterHLC2 (four sections) and
        /// one FilterIIR (code 0) have their parameters set as straight lines in p.gain, with each
        /// KC giving value = gain·k + c. The result is stored into p.ABshow and evaluated with
        /// CalcGainPhase(HLPab[]).
        /// </summary>
        private void CalcGainPhase(FirDescribe p, string code)
        {
            int num = 96000;
            FilterIIR filterIIR = new FilterIIR();
            FilterHLC2 filterHLC = new FilterHLC2(1);
            if (p.enable != 0)
            {
                // Below 7.5 dB one set of lines is used. Example for gain 5: f0 ≈ 13600, q ≈ 1.0,
                // section gain 5, HLC f0 ≈ 20357, slope 24.
                if (p.gain < 7.5)
                {
                    KC kC = new KC(-451.8461608886719, 15859.23046875);
                    KC kC2 = new KC(-0.03507692366838455, 1.1753846406936646);
                    KC kC3 = new KC(1.0, 0.0);
                    filterIIR.enable = p.enable;
                    filterIIR.code = 0;
                    filterIIR.f0 = (float)(((double)p.gain * kC.k) + kC.c);
                    filterIIR.q = (float)(((double)p.gain * kC2.k) + kC2.c);
                    filterIIR.gain = (float)(((double)p.gain * kC3.k) + kC3.c);
                    KC kC4 = new KC(-1410.769287109375, 27410.76953125);
                    KC kC5 = new KC(0.0, 24.0);
                    filterHLC.enable = p.enable;
                    filterHLC.code = 0;
                    filterHLC.f0 = (float)(((double)p.gain * kC4.k) + kC4.c);
                    filterHLC.slope = (float)(((double)p.gain * kC5.k) + kC5.c);
                    // Rounds the slope to the nearest multiple of 6 (adding 3 before the integer
                    // divide). Here 24 stays 24, since (27/6)·6 = 24.
                    filterHLC.slope = ((int)(filterHLC.slope + 3f) / 6) * 6;
                }
                else
                {
                    KC kC6 = new KC(-454.6666564941406, 16202.0);
                    KC kC7 = new KC(-0.03959999978542328, 1.184000015258789);
                    KC kC8 = new KC(0.7333333492279053, 2.0);
                    filterIIR.enable = p.enable;
                    filterIIR.code = 0;
                    filterIIR.f0 = (float)(((double)p.gain * kC6.k) + kC6.c);
                    filterIIR.q = (float)(((double)p.gain * kC7.k) + kC7.c);
                    filterIIR.gain = (float)(((double)p.gain * kC8.k) + kC8.c);
                    KC kC9 = new KC(-869.3333129882812, 23350.0);
                    KC kC10 = new KC(1.600000023841858, 12.0);
                    filterHLC.enable = p.enable;
                    filterHLC.code = 0;
                    filterHLC.f0 = (float)(((double)p.gain * kC9.k) + kC9.c);
                    filterHLC.slope = (float)(((double)p.gain * kC10.k) + kC10.c);
                    // Rounds up to a multiple of 6 for most fractions (adds 5): gain 10 gives
                    // slope 28, which becomes (33/6)·6 = 30.
                    filterHLC.slope = ((int)(filterHLC.slope + 5f) / 6) * 6;
                }
            }
            // Coefficients are computed even when p is disabled; the filters then keep their
            // default settings.
            DspAlgorithm.CalcAB(filterIIR, num);
            DspAlgorithm.CalcAB(filterHLC, num);
            if (p.ABshow == null)
            {
                // An existing ABshow is reused and must have at least five slots; slots 0–3 take
                // the HLC sections and slot 4 the peaking section.
                p.ABshow = new HLPab[5];
            }
            p.ABshow[0] = filterHLC.ABshow[0];
            p.ABshow[1] = filterHLC.ABshow[1];
            p.ABshow[2] = filterHLC.ABshow[2];
            p.ABshow[3] = filterHLC.ABshow[3];
            p.ABshow[4] = filterIIR.ABshow;
            CalcGainPhase(p.ABshow);
        }

        /// <summary>
        /// Combines four bands into one curve with ten corners in log-frequency, so p needs at
        /// least four elements. Rows 0–2 of FixedF give a rising ramp (columns 1–2), and row 3
        /// gives all four of its corners.
        /// </summary>
        private void CalcGainPhase(FirDescribe[] p)
        {
            int num2 = PictureBoxFilter.xnum + 1;
            if (gain_ == null || gain_.Length != num2)
            {
                gain_ = new double[num2];
            }
            if (phase == null || phase.Length != num2)
            {
                phase = new double[num2];
            }
            double num3 = Math.Log10((double)PictureBoxFilter.FrequStar);
            double num4 = (Math.Log10((double)PictureBoxFilter.FrequStop) - num3) / (double)PictureBoxFilter.xnum;
            double[] array = new double[10];
            double[] array2 = new double[10];
            double[] array3 = new double[10];
            array[0] = Math.Log10((double)FirDescribe.FixedF[0, 1]);
            array[1] = Math.Log10((double)FirDescribe.FixedF[0, 2]);
            array[2] = Math.Log10((double)FirDescribe.FixedF[1, 1]);
            array[3] = Math.Log10((double)FirDescribe.FixedF[1, 2]);
            array[4] = Math.Log10((double)FirDescribe.FixedF[2, 1]);
            array[5] = Math.Log10((double)FirDescribe.FixedF[2, 2]);
            array[6] = Math.Log10((double)FirDescribe.FixedF[3, 1]);
            array[7] = Math.Log10((double)FirDescribe.FixedF[3, 2]);
            array[8] = Math.Log10((double)FirDescribe.FixedF[3, 3]);
            array[9] = Math.Log10((double)FirDescribe.FixedF[3, 4]);
            // Pairs of equal levels: each band's gain (0 if disabled) is held across its two
            // corners.
            array2[0] = 0.0;
            array2[1] = ((p[0].enable != 0) ? p[0].gain : 0f);
            array2[2] = ((p[0].enable != 0) ? p[0].gain : 0f);
            array2[3] = ((p[1].enable != 0) ? p[1].gain : 0f);
            array2[4] = ((p[1].enable != 0) ? p[1].gain : 0f);
            array2[5] = ((p[2].enable != 0) ? p[2].gain : 0f);
            array2[6] = ((p[2].enable != 0) ? p[2].gain : 0f);
            array2[7] = ((p[3].enable != 0) ? p[3].gain : 0f);
            array2[8] = ((p[3].enable != 0) ? p[3].gain : 0f);
            // The last level repeats array2[8], so the curve stays at band 3's gain above its
            // final corner.
            array2[9] = array2[8];
            // Slopes are set only for even segments, which ramp from one level to the next. Odd
            // segments keep the default 0, which makes them flat at array2[odd].
            array3[0] = (array2[1] - array2[0]) / (array[1] - array[0]);
            array3[2] = (array2[3] - array2[2]) / (array[3] - array[2]);
            array3[4] = (array2[5] - array2[4]) / (array[5] - array[4]);
            array3[6] = (array2[7] - array2[6]) / (array[7] - array[6]);
            array3[8] = (array2[9] - array2[8]) / (array[9] - array[8]);
            // Example: between array[2] and array[3] the curve ramps from p[0]'s gain to p[1]'s.
            // Between array[3] and array[4] it holds p[1]'s gain.
            for (int i = 0; i < num2; i++)
            {
                double num5 = num3 + num4 * (double)i;
                if (num5 <= array[0])
                {
                    gain_[i] = array2[0];
                }
                else if (num5 >= array[9])
                {
                    gain_[i] = array2[9];
                }
                else
                {
                    // Binary search keeps array[num8] ≤ x < array[num9]; the checks above make
                    // this true at the start, and it relies on the corners being ascending. It
                    // ends with num8 as the segment holding x.
                    int num8 = 0;
                    int num9 = 9;
                    int num10;
                    do
                    {
                        num10 = (num8 + num9) >> 1;
                        if (num5 >= array[num10])
                        {
                            num8 = num10;
                        }
                        if (num5 < array[num10])
                        {
                            num9 = num10;
                        }
                    }
                    while (num8 + 1 != num9);
                    num10 = num8;
                    gain_[i] = array2[num10] + array3[num10] * (num5 - array[num10]);
                }
                phase[i] = 0.0;
            }
        }

        /// <summary>
        /// Single-section IIR response. Code 17 closes the curve to the 0 dB line only for a
        /// FilterDEQ; the listed codes close to 0 dB, and all other codes close to the bottom edge.
        /// </summary>
        public void CalcGain(FilterIIR p)
        {
            enable = (p.enable == 1);
            CalcGainPhase(p.ABshow.a, p.ABshow.b);
            switch (p.code)
            {
                case 17:
                    region = ((p is FilterDEQ) ? 1 : 0);
                    break;
                case 65532:
                case 65533:
                case 0:
                case 11:
                case 12:
                    region = 1;
                    break;
                default:
                    region = 2;
                    break;
            }
        }

        /// <summary>
        /// Response is the sum of the six sections of FtArry starting at index, while enable and
        /// region come from highFilter. Here code 17 always leaves the curve open.
        /// </summary>
        public void CalcGain(FilterHigh highFilter, FilterIIR[] FtArry, int index)
        {
            enable = (highFilter.enable == 1);
            CalcGainPhase(FtArry, index);
            switch (highFilter.code)
            {
                case 65532:
                case 65533:
                case 0:
                case 11:
                case 12:
                    region = 1;
                    break;
                case 17:
                    region = 0;
                    break;
                default:
                    region = 2;
                    break;
            }
        }

        /// <summary>
        /// Calls p.CalcFandW before sampling, then takes the gain directly from p.CalcMageAtW with
        /// phase set to zero. The grid is built in log2 instead of log10, but it has the same
        /// endpoints and spacing per point.
        /// </summary>
        public void CalcGain(FilterRcosine p)
        {
            p.CalcFandW();
            enable = (p.enable == 1);
            region = 1;
            int num = PictureBoxFilter.xnum + 1;
            if (gain_ == null || gain_.Length != num)
            {
                gain_ = new double[num];
            }
            if (phase == null || phase.Length != num)
            {
                phase = new double[num];
            }
            double num2 = Math.Log((double)PictureBoxFilter.FrequStar, 2.0);
            double num3 = (Math.Log((double)PictureBoxFilter.FrequStop, 2.0) - num2) / (double)PictureBoxFilter.xnum;
            for (int i = 0; i < num; i++)
            {
                double x = num2 + num3 * (double)i;
                gain_[i] = p.CalcMageAtW(x);
                phase[i] = 0.0;
            }
        }

        /// <summary>
        /// aaa 0 evaluates the single ABshow section and aaa 1 the ABshowN cascade. Any other value
        /// leaves gain_ and phase as they were, while region is still updated.
        /// </summary>
        public void CalcGain(FilterRcosine p, int aaa)
        {
            enable = (p.enable == 1);
            if (aaa == 0)
            {
                CalcGainPhase(p.ABshow.a, p.ABshow.b);
            }
            if (aaa == 1)
            {
                CalcGainPhase(p.ABshowN);
            }
            switch (p.code)
            {
                case 65532:
                case 65533:
                case 0:
                case 11:
                case 12:
                    region = 1;
                    break;
                case 17:
                    region = 0;
                    break;
                default:
                    region = 2;
                    break;
            }
        }

        /// <summary>
        /// Models the contour as a shelf (code 11, slope 0.5) at 96000 Hz. Its corner is moved up
        /// by 10^(|gain|/40): f0 100 with gain ±6 gives about 141 Hz.
        /// </summary>
        public void CalcGain(FilterLFContour p)
        {
            enable = (p.enable == 1);
            region = 1;
            FilterIIR filterIIR = new FilterIIR();
            filterIIR.enable = p.enable;
            filterIIR.f0 = (float)((double)p.f0 * Math.Pow(10.0, (double)(Math.Abs(p.gain) / 40f)));
            filterIIR.gain = p.gain;
            filterIIR.code = 11;
            filterIIR.slope = 0.5f;
            DspAlgorithm.CalcAB(filterIIR, 96000);
            CalcGainPhase(filterIIR.ABshow.a, filterIIR.ABshow.b);
        }

        /// <summary>
        /// Draws the zoom ratio as a gain of 20·log10(ratio) dB. The low end is held at that gain
        /// and the curve returns to 0 dB toward high frequencies.
        /// </summary>
        public void CalcGain(FilterZoomFactor p)
        {
            enable = (p.enable == 1);
            region = 1;
            double num = 20.0 * Math.Log10((double)p.ratio);
            int num2 = PictureBoxFilter.xnum + 1;
            if (gain_ == null || gain_.Length != num2)
            {
                gain_ = new double[num2];
            }
            if (phase == null || phase.Length != num2)
            {
                phase = new double[num2];
            }
            // Ratio above 1: constant gain up to log f = 3 (1000 Hz), then falling 10 dB per
            // decade, then 0. The line num − 10x + 30 meets num at x = 3 and reaches zero at x =
            // (num+30)/10; ratio 2 gives 6.02 dB, falling to 0 near 4000 Hz.
            if (p.ratio > 1.0)
            {
                double num4 = -10.0;
                double num5 = 30.0;
                double num6 = (0.0 - num - num5) / num4;
                double num7 = Math.Log10((double)PictureBoxFilter.FrequStar);
                double num8 = (Math.Log10((double)PictureBoxFilter.FrequStop) - num7) / (double)PictureBoxFilter.xnum;
                for (int i = 0; i < num2; i++)
                {
                    double num9 = num7 + num8 * (double)i;
                    if (num9 < 3.0)
                    {
                        gain_[i] = num;
                    }
                    else if (num9 < num6)
                    {
                        gain_[i] = num + num9 * num4 + num5;
                    }
                    else
                    {
                        gain_[i] = 0.0;
                    }
                    phase[i] = 0.0;
                }
            }
            else if (p.ratio == 1.0)
            {
                for (int j = 0; j < num2; j++)
                {
                    gain_[j] = 0.0;
                    phase[j] = 0.0;
                }
            }
            else
            {
                // Ratio below 1 is evaluated as a real shelf (code 11) at 1000·ratio Hz with the
                // negative dB gain. Its slope is linear in ratio: 0.5 gives f0 500, gain −6.02 and
                // slope ≈ 0.761.
                FilterIIR filterIIR = new FilterIIR();
                float num11 = 1.1968595f;
                float num12 = 0.1621984f;
                filterIIR.enable = p.enable;
                filterIIR.f0 = 1000f * p.ratio;
                filterIIR.gain = (float)num;
                filterIIR.code = 11;
                filterIIR.slope = p.ratio * num11 + num12;
                DspAlgorithm.CalcAB(filterIIR, 96000);
                CalcGainPhase(filterIIR.ABshow.a, filterIIR.ABshow.b);
            }
        }

        /// <summary>
        /// Builds the combined contour-plus-zoom curve from piecewise-linear pieces in log10
        /// frequency, and keeps those pieces in kcAM for GetGainAtLnF. The loop below sums Contour,
        /// Factor and, when both are enabled, an Error correction. It does not add the KCAM.Base
        /// line, which GetGainAtLnF does add.
        /// </summary>
        public void CalcGain(FilterLFContour Contour, FilterZoomFactor Factor)
        {
            // Enable flags are ints, so the OR is 1 when either flag is 1.
            enable = ((Contour.enable | Factor.enable) == 1);
            region = 1;
            int num = PictureBoxFilter.xnum + 1;
            if (gain_ == null || gain_.Length != num)
            {
                gain_ = new double[num];
            }
            if (phase == null || phase.Length != num)
            {
                phase = new double[num];
            }
            if (kcAM == null)
            {
                kcAM = new KCAM();
            }
            double num2 = Math.Log10((double)PictureBoxFilter.FrequStar);
            double num3 = (Math.Log10((double)PictureBoxFilter.FrequStop) - num2) / (double)PictureBoxFilter.xnum;
            // The contour ramps from its own gain at log f0 to 0 dB one decade higher: Contour is
            // held at y0 below x0, k·x+c up to x1, and y1 above.
            double num4 = Math.Log10((double)Contour.f0);
            double num5 = num4 + 1.0;
            double num6 = Math.Log10((double)Factor.ratio);
            // num7 is the log-frequency end of the zoom shape, linear in log10(ratio) through
            // KCAM.LnF.
            double num7 = num6 * KCAM.LnF.k + KCAM.LnF.c;
            kcAM.EnContour = Contour.enable;
            kcAM.Contour = new Unit(num4, num5, (double)Contour.gain, 0.0);
            kcAM.EnFactor = Factor.enable;
            // Ratio above 1: corners at the contour start (or KCAM.LN35 when the contour is off),
            // KCAM.LN1000 and num7. The first level grows with log10(ratio) as 15/KCAM.LN5R62 per
            // unit.
            if (Factor.ratio > 1f)
            {
                double num8 = (Contour.enable != 0) ? num4 : KCAM.LN35;
                double num9 = num8 * KCAM.Base.k + KCAM.Base.c;
                double num10 = KCAM.LN1000 * KCAM.Base.k + KCAM.Base.c;
                double num11 = 15.0 / KCAM.LN5R62 * num6;
                Unit unit = new Unit(num8, num7, num9 + num11, KCAM.Base.y1);
                // The level at LN1000 is the offset between the ramp unit and the KCAM.Base line
                // at that point, so Factor matches that shape there.
                double num12 = KCAM.LN1000 * unit.k + unit.c - num10;
                kcAM.Factor = new UnitMult(new double[3]
                {
                    num8,
                    KCAM.LN1000,
                    num7
                }, new double[3]
                {
                    num11,
                    num12,
                    0.0
                });
            }
            else if (Factor.ratio == 1f)
            {
                kcAM.Factor = new UnitMult(new double[3]
                {
                    KCAM.LN35,
                    KCAM.LN1000,
                    KCAM.LN4600
                }, new double[3]
                {
                    0.0,
                    0.0,
                    0.0
                });
            }
            else
            {
                // Ratio below 1: the first level is the Base line's offset from Base.y1 at the
                // start corner, negated and scaled by log10(ratio)/KCAM.LN0R18. At num7 the level
                // cancels the Base line's offset from Base.y1.
                double num13 = (Contour.enable != 0) ? num4 : KCAM.LN35;
                double num14 = (0.0 - (num13 * KCAM.Base.k + KCAM.Base.c - KCAM.Base.y1)) / KCAM.LN0R18 * num6;
                double num15 = 0.0 - (num7 * KCAM.Base.k + KCAM.Base.c - KCAM.Base.y1);
                kcAM.Factor = new UnitMult(new double[3]
                {
                    num13,
                    num7,
                    KCAM.LN1000
                }, new double[3]
                {
                    num14,
                    num15,
                    0.0
                });
            }
            // Bitwise AND of the two int flags; GetGainAtLnF applies Error only when this is 1.
            kcAM.EnError = (Contour.enable & Factor.enable);
            // Ratio 1 and above: only a single bump at the contour's upper end (num5) is used, and
            // only when that end lies below num7. Its height runs from 4 at the contour start
            // KCAM.LN35 to 6 at KCAM.LN180, scaled by where num7 sits between LN1000 and LN4600.
            if (Factor.ratio >= 1f)
            {
                if (num5 < num7)
                {
                    double num16 = 2.0 / (KCAM.LN180 - KCAM.LN35) * (num4 - KCAM.LN35) + 4.0;
                    num16 = num16 / (KCAM.LN4600 - KCAM.LN1000) * (num7 - KCAM.LN1000);
                    if (num5 > KCAM.LN1000)
                    {
                        // When the contour end is above LN1000, the bump is rescaled by where num7
                        // sits between num5 and LN4600.
                        num16 = num16 / (KCAM.LN4600 - num5) * (num7 - num5);
                    }
                    kcAM.Error = new UnitMult(new double[4]
                    {
                        KCAM.LN20,
                        num4,
                        num5,
                        num7
                    }, new double[4]
                    {
                        0.0,
                        0.0,
                        num16,
                        0.0
                    });
                }
                else
                {
                    kcAM.Error = new UnitMult(new double[4]
                    {
                        KCAM.LN20,
                        num4,
                        num5,
                        num7
                    }, new double[4]
                    {
                        0.0,
                        0.0,
                        0.0,
                        0.0
                    });
                }
            }
            else if (Factor.ratio == 1f)
            {
                kcAM.Error = new UnitMult(new double[4]
                {
                    KCAM.LN20,
                    num4,
                    num5,
                    num7
                }, new double[4]
                {
                    0.0,
                    0.0,
                    0.0,
                    0.0
                });
            }
            else
            {
                // Ratio below 1: correction levels at the contour start (num18) and end (num20)
                // that grow with the contour's position past KCAM.LN35 and with log10(ratio).
                double num17 = 0.0 - 7.0 / (KCAM.LN180 - KCAM.LN35) * (num4 - KCAM.LN35) / KCAM.LN0R18 * num6;
                double num18 = 6.5 / (KCAM.LN180 - KCAM.LN35) * (num4 - KCAM.LN35);
                double num19 = num4 * KCAM.Base.k + KCAM.Base.c + num4 * kcAM.Factor.k[0] + kcAM.Factor.c[0] - KCAM.Base.y1;
                num18 = num18 / KCAM.LN5R62 * num6;
                // Acts as a max: num18 is raised to −num19 if needed, so Base + Factor + Error at
                // the contour start does not drop below Base.y1.
                num18 = ((num18 > 0.0 - num19) ? num18 : (0.0 - num19));
                double num20 = 4.0 / (KCAM.LN180 - KCAM.LN35) * (num4 - KCAM.LN35) + 4.0;
                num20 = num20 / (KCAM.LN4600 - KCAM.LN1000) * (num7 - KCAM.LN1000);
                double num21 = num5 * KCAM.Base.k + KCAM.Base.c + num5 * kcAM.Factor.k[0] + kcAM.Factor.c[0] - KCAM.Base.y1;
                // The same floor is applied at the contour end num5.
                num20 = ((num20 > 0.0 - num21) ? num20 : (0.0 - num21));
                if (num5 < num7)
                {
                    kcAM.Error = new UnitMult(new double[4]
                    {
                        KCAM.LN20,
                        num4,
                        num5,
                        num7
                    }, new double[4]
                    {
                        num17,
                        num18,
                        num20,
                        0.0
                    });
                }
                else
                {
                    // When the contour end is at or past num7, the third corner is set to num7, so
                    // the segment between the last two corners has zero width.
                    kcAM.Error = new UnitMult(new double[4]
                    {
                        KCAM.LN20,
                        num4,
                        num7,
                        num7
                    }, new double[4]
                    {
                        num17,
                        num18,
                        0.0,
                        0.0
                    });
                }
            }
            // Each grid point adds the enabled pieces: below a piece's first corner its first
            // level, between corners that segment's k·x+c, and past the last corner its last
            // level.
            for (int i = 0; i < num; i++)
            {
                double num22 = 0.0;
                double num23 = num2 + num3 * (double)i;
                if (Contour.enable == 1)
                {
                    if (num23 < kcAM.Contour.x0)
                    {
                        num22 += kcAM.Contour.y0;
                    }
                    else if (num23 < kcAM.Contour.x1)
                    {
                        num22 += kcAM.Contour.k * num23 + kcAM.Contour.c;
                    }
                    else
                    {
                        num22 += kcAM.Contour.y1;
                    }
                }
                if (Factor.enable == 1)
                {
                    if (num23 < kcAM.Factor.x[0])
                    {
                        num22 += kcAM.Factor.y[0];
                    }
                    else if (num23 < kcAM.Factor.x[1])
                    {
                        num22 += kcAM.Factor.k[0] * num23 + kcAM.Factor.c[0];
                    }
                    else if (num23 < kcAM.Factor.x[2])
                    {
                        num22 += kcAM.Factor.k[1] * num23 + kcAM.Factor.c[1];
                    }
                    else
                    {
                        num22 += kcAM.Factor.y[2];
                    }
                }
                if (Contour.enable == 1 && Factor.enable == 1)
                {
                    if (num23 < kcAM.Error.x[0])
                    {
                        num22 += kcAM.Error.y[0];
                    }
                    else if (num23 < kcAM.Error.x[1])
                    {
                        num22 += num23 * kcAM.Error.k[0] + kcAM.Error.c[0];
                    }
                    else if (num23 < kcAM.Error.x[2])
                    {
                        num22 += num23 * kcAM.Error.k[1] + kcAM.Error.c[1];
                    }
                    else if (num23 < kcAM.Error.x[3])
                    {
                        num22 += num23 * kcAM.Error.k[2] + kcAM.Error.c[2];
                    }
                    else
                    {
                        num22 += kcAM.Error.y[3];
                    }
                }
                phase[i] = 0.0;
                gain_[i] = num22;
            }
        }

        /// <summary>
        /// Dispatches on the runtime type. The checks are independent, so an object matching
        /// several runs each matching overload in turn and the last one sets the result; an object
        /// matching none changes nothing.
        /// </summary>
        public void CalcGain(FilterBase p)
        {
            if (p is FilterIIR)
            {
                CalcGain((FilterIIR)p);
            }
            if (p is FilterRcosine)
            {
                CalcGain((FilterRcosine)p);
            }
            if (p is FilterLFContour)
            {
                CalcGain((FilterLFContour)p);
            }
            if (p is FilterZoomFactor)
            {
                CalcGain((FilterZoomFactor)p);
            }
        }

        /// <summary>
        /// Base line in log10 frequency, held at Base.y1 from Base.x1 upward.
        /// </summary>
        public double GetBaseGainAtF(double f0)
        {
            double num = Math.Log10(f0);
            if (num >= KCAM.Base.x1)
            {
                return KCAM.Base.y1;
            }
            return num * KCAM.Base.k + KCAM.Base.c;
        }

        /// <summary>
        /// e is log10 frequency. Returns the Base line plus the contour, zoom and error pieces
        /// stored in kcAM by the last CalcGain(FilterLFContour, FilterZoomFactor), each added only
        /// if its flag is 1.
        /// </summary>
        public double GetGainAtLnF(double e)
        {
            double num = 0.0;
            if (e < KCAM.Base.x1)
            {
                num += KCAM.Base.k * e + KCAM.Base.c;
            }
            else
            {
                num += KCAM.Base.y1;
            }
            if (kcAM.EnContour == 1)
            {
                if (e < kcAM.Contour.x0)
                {
                    num += kcAM.Contour.y0;
                }
                else if (e < kcAM.Contour.x1)
                {
                    num += kcAM.Contour.k * e + kcAM.Contour.c;
                }
                else
                {
                    num += kcAM.Contour.y1;
                }
            }
            if (kcAM.EnFactor == 1)
            {
                if (e < kcAM.Factor.x[0])
                {
                    num += kcAM.Factor.y[0];
                }
                else if (e < kcAM.Factor.x[1])
                {
                    num += kcAM.Factor.k[0] * e + kcAM.Factor.c[0];
                }
                else if (e < kcAM.Factor.x[2])
                {
                    num += kcAM.Factor.k[1] * e + kcAM.Factor.c[1];
                }
                else
                {
                    num += kcAM.Factor.y[2];
                }
            }
            if (kcAM.EnError == 1)
            {
                if (e < kcAM.Error.x[0])
                {
                    num += kcAM.Error.y[0];
                }
                else if (e < kcAM.Error.x[1])
                {
                    num += kcAM.Error.k[0] * e + kcAM.Error.c[0];
                }
                else if (e < kcAM.Error.x[2])
                {
                    num += kcAM.Error.k[1] * e + kcAM.Error.c[1];
                }
                else if (e < kcAM.Error.x[3])
                {
                    num += kcAM.Error.k[2] * e + kcAM.Error.c[2];
                }
                else
                {
                    num += kcAM.Error.y[3];
                }
            }
            return num;
        }

        /// <summary>
        /// Sets enable whether or not type is recognised. For an unknown type the arrays are only
        /// allocated, keeping earlier values, and region is never changed.
        /// </summary>
        public void CalcGain(string type)
        {
            enable = true;
            int num = PictureBoxFilter.xnum + 1;
            if (gain_ == null || gain_.Length != num)
            {
                gain_ = new double[num];
            }
            if (phase == null || phase.Length != num)
            {
                phase = new double[num];
            }
            // Draws the KCAM.Base line, rising as k·x+c and flat at y1 from x1 on.
            if (type == "ArrayMorphing")
            {
                double num2 = Math.Log10((double)PictureBoxFilter.FrequStar);
                double num3 = (Math.Log10((double)PictureBoxFilter.FrequStop) - num2) / (double)PictureBoxFilter.xnum;
                for (int i = 0; i < num; i++)
                {
                    double num4 = num2 + num3 * (double)i;
                    gain_[i] = ((num4 < KCAM.Base.x1) ? (num4 * KCAM.Base.k + KCAM.Base.c) : KCAM.Base.y1);
                    phase[i] = 0.0;
                }
            }
            else
            {
                if (!(type == "EQ"))
                {
                    return;
                }
                for (int j = 0; j < num; j++)
                {
                    gain_[j] = 0.0;
                    phase[j] = 0.0;
                }
            }
        }

        /// <summary>
        /// Evaluates one section with numerator gb and denominator ga, and leaves the curve open;
        /// enable is not changed.
        /// </summary>
        public void CalcGain(double[] ga, double[] gb)
        {
            CalcGainPhase(ga, gb);
            region = 0;
        }

        /// <summary>
        /// An f0 of exactly 10000 uses the filter-cascade model; every other f0 uses the trapezoid
        /// lookup in FixedF.
        /// </summary>
        public void CalcGain(FirDescribe p)
        {
            enable = (p.enable == 1);
            if (p.f0 != 10000.0)
            {
                CalcGainPhase(p);
            }
            else
            {
                CalcGainPhase(p, "Air");
            }
            region = 1;
        }

        /// <summary>
        /// Enabled when any of the bands is enabled, but p must still hold at least four entries
        /// for the curve.
        /// </summary>
        public void CalcGain(FirDescribe[] p)
        {
            enable = false;
            FirDescribe[] array = p;
            foreach (FirDescribe firDescribe in array)
            {
                enable |= (firDescribe.enable == 1);
            }
            CalcGainPhase(p);
            region = 1;
        }

        /// <summary>
        /// HnCac is rebuilt as HnDsp in reverse order before the response is computed at rate fs,
        /// so the two arrays always hold the same taps in opposite order.
        /// </summary>
        public void CalcGain(FilterFir fir, int fs)
        {
            int num = PictureBoxFilter.xnum + 1;
            if (gain_ == null || gain_.Length != num)
            {
                gain_ = new double[num];
            }
            if (phase == null || phase.Length != num)
            {
                phase = new double[num];
            }
            enable = (fir.enable == 1);
            if (fir.HnCac == null || fir.HnCac.Length != fir.Count)
            {
                fir.HnCac = new double[fir.Count];
            }
            for (int i = 0; i < fir.Count; i++)
            {
                fir.HnCac[i] = fir.HnDsp[fir.Count - 1 - i];
            }
            FirAlgorithm.CalcGainPhaseParallel(ref fir.HnCac, fs, PictureBoxFilter.FrequStar, PictureBoxFilter.FrequStop, PictureBoxFilter.xnum, ref gain_, ref phase);
            region = 2;
        }

        public void CalcGain(FilterFirWindows fir, int fs)
        {
            int num = PictureBoxFilter.xnum + 1;
            if (gain_ == null || gain_.Length != num)
            {
                gain_ = new double[num];
            }
            if (phase == null || phase.Length != num)
            {
                phase = new double[num];
            }
            // With enable set, CalcHn may replace fir.HnCac; the copy back into HnDsp needs HnDsp
            // to hold at least Count entries.
            enable = (fir.enable == 1);
            // When enabled, the computed response goes to gain_/phase, and HnDsp is refreshed,
            // reversed.
            if (enable)
            {
                CalcHn(ref fir, ref fir.HnCac);
                FirAlgorithm.CalcGainPhaseParallel(ref fir.HnCac, fs, PictureBoxFilter.FrequStar, PictureBoxFilter.FrequStop, PictureBoxFilter.xnum, ref gain_, ref phase);
                for (int i = 0; i < fir.Count; i++)
                {
                    fir.HnDsp[i] = fir.HnCac[fir.Count - 1 - i];
                }
            }
            else
            {
                // Disabled: a scratch buffer receives the pass-through impulse (resized to Count
                // if needed), so the plotted response is flat. fir.HnDsp is left untouched.
                double[] hn = new double[1024];
                CalcHn(ref fir, ref hn);
                FirAlgorithm.CalcGainPhaseParallel(ref hn, fs, PictureBoxFilter.FrequStar, PictureBoxFilter.FrequStop, PictureBoxFilter.xnum, ref gain_, ref phase);
            }
            region = 2;
        }

        /// <summary>
        /// Disabled: returns without changing gain_, phase or region. Otherwise the response is the
        /// sum of the FtArry sections named by occupy1–occupy4, with 255 marking an empty slot.
        /// </summary>
        public void CalcHLCGain(FilterHLC1 p, FilterIIR[] FtArry, ref SumWave sum)
        {
            enable = (p.enable == 1);
            if (p.enable == 0)
            {
                return;
            }
            HLPab hLPab = new HLPab();
            // Its values are overwritten in the loop below; the call ensures gain_ and phase exist
            // with xnum+1 entries.
            CalcGainPhase(hLPab.a, hLPab.b);
            int num = 0;
            List<int> list = new List<int>();
            for (int i = 0; i < 4; i++)
            {
                if (i == 0)
                {
                    num = p.occupy1;
                }
                if (i == 1)
                {
                    num = p.occupy2;
                }
                if (i == 2)
                {
                    num = p.occupy3;
                }
                if (i == 3)
                {
                    num = p.occupy4;
                }
                if (num != 255)
                {
                    // Also overwrites the response of that slot's entry in sum.WaveFt and sets its
                    // region to 0.
                    sum.WaveFt[num].CalcGain(FtArry[num].ABshow.a, FtArry[num].ABshow.b);
                    list.Add(num);
                }
            }
            // Grid points are reset to zero and then accumulate the dB and phase of each used
            // slot; with no slot used the curve is flat 0 dB.
            num = list.Count;
            for (int j = 0; j <= PictureBoxFilter.xnum; j++)
            {
                gain_[j] = 0.0;
                phase[j] = 0.0;
                for (int k = 0; k < num; k++)
                {
                    WaveFltr waveFltr = sum.WaveFt[list[k]];
                    gain_[j] += waveFltr.gain_[j];
                    phase[j] += waveFltr.phase[j];
                }
            }
            region = 1;
        }

        /// <summary>
        /// Disabled leaves gain_, phase and region untouched; otherwise evaluates the HLC sections
        /// as a cascade.
        /// </summary>
        public void CalcHLCGain(FilterHLC2 p)
        {
            enable = (p.enable == 1);
            if (p.enable == 0)
            {
                return;
            }
            CalcGainPhase(p.ABshow);
            region = 1;
        }

        /// <summary>
        /// Converts gain_ and phase into pixel coordinates on co. It needs both arrays to hold
        /// xnum+1 values, so some CalcGain must have run since they were last resized.
        /// </summary>
        public void CalcCurveMage()
        {
            if (enable)
            {
                // Pixel row of 0 dB on the left axis. With a hypothetical height 300, YLMin −40
                // and YLMax 20, this gives 5 px per dB, so 0 dB sits at y 100 and +6 dB at y 70.
                double num = (double)co.Curve.Height / (double)(co.YLMax - co.YLMin) * (double)co.YLMax;
                double num2 = (double)co.Curve.Height / (double)(co.YRMax - co.YRMin) * (double)co.YRMax;
                double num3 = (double)co.Curve.Height / (double)(co.YLMax - co.YLMin);
                double num4 = (double)co.Curve.Height / (double)(co.YRMax - co.YRMin);
                gain_Line.Clear();
                phaseLine.Clear();
                double num5 = Math.Log10((double)PictureBoxFilter.FrequStop);
                double num6 = Math.Log10((double)PictureBoxFilter.FrequStar);
                double num7 = (num5 - num6) / (double)PictureBoxFilter.xnum;
                double num8 = Math.Log10((double)co.AxisMin);
                // Decades per pixel for the visible axis; grid points outside AxisMin..AxisMax
                // fall outside the box width.
                double num9 = (Math.Log10((double)co.AxisMax) - num8) / (double)co.Curve.Width;
                for (int i = 0; i <= PictureBoxFilter.xnum; i++)
                {
                    double num10 = (num6 + num7 * (double)i - num8) / num9;
                    double num11 = gain_[i];
                    num11 = num - num11 * num3;
                    gain_Line.Add(new PointF((float)num10, (float)num11));
                    // Radians to degrees; C# % keeps the sign, so negative results are moved into
                    // 0..360.
                    num11 = phase[i] / Math.PI * 180.0 % 360.0;
                    if (num11 < 0.0)
                    {
                        num11 += 360.0;
                    }
                    // A right axis spanning at least 360° needs at most one shift of 360 to bring
                    // the phase inside YRMin..YRMax.
                    if ((double)co.YRMax - (double)co.YRMin >= 360.0)
                    {
                        if (num11 > (double)co.YRMax)
                        {
                            num11 -= 360.0;
                        }
                        if (num11 < (double)co.YRMin)
                        {
                            num11 += 360.0;
                        }
                    }
                    else
                    {
                        // Narrower axis: the 360° not shown is split evenly above and below. For
                        // YRMin −90 and YRMax 90, the limits become 180 and −180, so 270° is drawn
                        // as −90°.
                        int num12 = (int)co.YRMax + (360 - (int)co.YRMax + (int)co.YRMin) / 2;
                        int num13 = (int)co.YRMin - (360 - (int)co.YRMax + (int)co.YRMin) / 2;
                        if (num11 > (double)num12)
                        {
                            num11 -= 360.0;
                        }
                        if (num11 < (double)num13)
                        {
                            num11 += 360.0;
                        }
                    }
                    num11 = num2 - num11 * num4;
                    phaseLine.Add(new PointF((float)num10, (float)num11));
                }
                // Closing corners turn the gain curve into a shape filled toward the 0 dB line
                // (region 1) or the bottom edge (region 2).
                if (region == 1)
                {
                    gain_Line.Add(new PointF((float)co.Curve.Width, (float)num));
                    gain_Line.Add(new PointF(0f, (float)num));
                }
                else if (region == 2)
                {
                    gain_Line.Add(new PointF((float)co.Curve.Width, (float)co.Curve.Height));
                    gain_Line.Add(new PointF(0f, (float)co.Curve.Height));
                }
                // The phase curve is always closed along the 0° row.
                phaseLine.Add(new PointF((float)co.Curve.Width, (float)num2));
                phaseLine.Add(new PointF(0f, (float)num2));
            }
        }

        /// <summary>
        /// Plots fir.HnDsp in reverse order, which matches HnCac's order. pt must be set, so the
        /// two-argument constructor is required.
        /// </summary>
        public void CalcCurveTaps(ref FilterFir fir, int fs)
        {
            Taps.Clear();
            int width = pt.Curve.Width;
            int height = pt.Curve.Height;
            int count = fir.Count;
            for (int i = 0; i < count; i++)
            {
                double num = fir.HnDsp[count - 1 - i];
                // AxisMax is in milliseconds: tap i lies at 1000·i/fs ms. With fs 48000, AxisMax
                // 10 and width 480, tap 48 (1 ms) lands at x 48.
                double x = (double)width * (double)i / ((double)fs * (double)pt.AxisMax * 0.001);
                // Zero sits at mid-height, and each unit of tap value moves height/(YLMax−YLMin)
                // pixels upward.
                double y = (double)height * 0.5 - num * (double)height / ((double)pt.YLMax - (double)pt.YLMin);
                Taps.Add(new PointF((float)x, (float)y));
            }
        }
    }
}
