/*
 * Turns filter settings into normalized biquad coefficients and manages which slots of a shared
 * FilterIIR array a cut filter borrows. The private FilterIIR overload holds the per-type
 * formulas, and each public overload fills two sets: ABdsp_ at the caller's sample rate and ABshow
 * at a fixed 96000 Hz. A high/low cut is split by the FilterHLCBass overload into second-order
 * stages, plus a first-order stage for some odd slopes. Those stages are then copied either into
 * borrowed array slots (FilterHLC1) or into the filter's own arrays (FilterHLC2). For FilterHLC1,
 * OccupyManage runs before CalcAB, because CalcAB reads the occupy_old list it records.
 */
using System;
using System.Windows.Forms;
using static System.Math;
using System.Collections.Generic;
using System.Linq;

namespace WindowsFormsDSP
{
    public class DspAlgorithm
    {
        /// <summary>
        /// Per-stage frequency multipliers for the Bessel cut. The column is the order minus one
        /// (slope/6 − 1) and the row is the stage. Example: slope 24 uses column 3, so a HiCut
        /// places its two stages at f0×1.22 and f0×1.94.
        /// </summary>
        static double[,] BesselAv = { 
            {1, 1.265822785,1.27,1.22,1.65,1.6,1.8,1.8},
            {1, 1,   1.99,1.94,1.75,1.7,1.9,1.9},
            {1, 1,   1,   1,   1.85,1.8,2,  2},
            {1, 1,   1,   1,   1,   1,  2.1,2.1}
        };
        /// <summary>
        /// Q shared by every stage of a Bessel cut, indexed by order minus one; slope 24 uses 0.65.
        /// </summary>
        static double[] BesselQ = { 0.577350269,0.577350269,0.65,0.65,0.65,0.65,0.65,0.64 };
        /// <summary>
        /// Copies element by element into the existing destination arrays, so each array must hold
        /// at least three entries.
        /// </summary>
        private static void CopyAB(ref double[] sa, ref double[] sb, ref double[] da, ref double[] db)
        {
            for (int L = 0; L < 3; L++) { da[L] = sa[L]; db[L] = sb[L]; }
        }
        /// <summary>
        /// Writes denominator coefficients into ca and numerator coefficients into cb, with ca[0] =
        /// 1. k is the square root of the linear gain, 10^(gain/40), and w0 is the normalized
        /// angular frequency. A disabled filter or an unmatched code gets the pass-through set
        /// {1,0,0}.
        /// </summary>
        private static void CalcAB(FilterIIR p, int fs, ref double[] ca, ref double[] cb)
        {
            double k = Pow(10, p.gain / 40);
            double w0 = 2 * Math.PI * p.f0 / fs;
            double w = Sin(w0);
            double c = Cos(w0);

            if (p.enable == 0)
            {
                Array.Copy(new double[] { 1, 0, 0 }, ca, 3);
                Array.Copy(new double[] { 1, 0, 0 }, cb, 3);
                return;
            }
            switch ((PEQcode)p.code)
            {
                case PEQcode.Peaking:
                    // a = sin(w0)/(2q), and every tap is divided by a0 = 1 + a/k. At gain 0, k is
                    // 1, so cb equals ca and the response is flat.
                    double a = w / (2 * p.q);
                    double m = Pow(1 + a / k, -1);
                    ca[0] = 1;
                    ca[1] = -m * 2 * c;
                    ca[2] = m * (1 - a / k);
                    cb[0] = m * (1 + a * k);
                    cb[1] = -m * 2 * c;
                    cb[2] = m * (1 - a * k);
                    break;
                // Leaves ca and cb holding whatever they held before.
                case PEQcode.RaisedCosine:
                    break;
                case PEQcode.LowShelving:
                    {

                        double ka1 = Sqrt(k);
                        // Shelf-slope form of the bandwidth term; slope 1 makes the root √2. b1 is
                        // 1/a0, and the numerator taps carry an extra factor k.
                        double sbsl1 = w * 0.5 * Math.Sqrt((k + 1 / k) * (1 / p.slope - 1) + 2);
                        double b1 = Pow(k + 1 + (k - 1) * c + 2 * ka1 * sbsl1, -1);
                        ca[0] = 1;
                        ca[1] = -b1 * 2 * ((k - 1) + (k + 1) * c);
                        cb[1] = b1 * 2 * ((k - 1) - (k + 1) * c) * k;
                        ca[2] = b1 * 1 * ((k + 1) + (k - 1) * c - 2 * ka1 * sbsl1);
                        cb[0] = b1 * 1 * ((k + 1) - (k - 1) * c + 2 * ka1 * sbsl1) * k;
                        cb[2] = b1 * 1 * ((k + 1) - (k - 1) * c - 2 * ka1 * sbsl1) * k;
                        break;
                    }
                case PEQcode.HighShelving:
                    {

                        double ka1 = Sqrt(k);
                        double sbsl1 = w * 0.5 * Math.Sqrt((k + 1 / k) * (1 / p.slope - 1) + 2);
                        // Flipping the sign of the (k−1)·c terms moves the shelf from DC to
                        // Nyquist.
                        double b1 = Pow(k + 1 - (k - 1) * c + 2 * ka1 * sbsl1, -1);
                        ca[0] = 1;
                        ca[1] = b1 * 2 * ((k - 1) - (k + 1) * c);
                        cb[1] = -b1 * 2 * ((k - 1) + (k + 1) * c) * k;
                        ca[2] = b1 * 1 * ((k + 1) - (k - 1) * c - 2 * ka1 * sbsl1);
                        cb[0] = b1 * 1 * ((k + 1) + (k - 1) * c + 2 * ka1 * sbsl1) * k;
                        cb[2] = b1 * 1 * ((k + 1) + (k - 1) * c - 2 * ka1 * sbsl1) * k;
                        break;
                    }
                case PEQcode.Low_Pass://2阶低通
                    {

                        // ww = sin(w0)/(2q) and Qq = 1/(1+ww) normalizes a0. The numerator taps
                        // sum to the denominator's at DC (gain 1) and cancel at Nyquist.
                        double ww = w / (2 * p.q);
                        double Qq = Pow(1 + ww, -1);
                        ca[0] = 1;
                        ca[1] = -Qq * 2 * c;
                        ca[2] = Qq * (1 - ww);
                        cb[0] = Qq * (1 - c) * 0.5;
                        cb[1] = Qq * (1 - c);
                        cb[2] = Qq * (1 - c) * 0.5;
                        break;
                    }
                case PEQcode.HighPass://2阶高通
                    {

                        double ww = w / (2 * p.q);
                        double Qq = Pow(1 + ww, -1);
                        ca[0] = 1;
                        ca[1] = -Qq * 2 * c;
                        ca[2] = Qq * (1 - ww);
                        cb[0] = Qq * (1 + c) * 0.5;
                        cb[1] = -Qq * (1 + c);
                        cb[2] = Qq * (1 + c) * 0.5;
                        break;
                    }
                case PEQcode.BandPass:
                    {
                        // Here k is the full linear gain, 10^(gain/20), which scales the band-pass
                        // peak.
                        k = Pow(10, p.gain / 20);//-- boost
                        double Q_II = Pow(p.q, 2);
                        // Converts Q to bandwidth in octaves. For q = 1: _bw0 = 1.5, _bw2 ≈ 2.618,
                        // and b1 = log2(2.618) ≈ 1.39.
                        double _bw0 = (2 * Q_II + 1) / (2 * Q_II);
                        double _bw2 = _bw0 + Sqrt(Pow(_bw0, 2) - 1);
                        double b1 = Log10(_bw2) / Log10(2);

                        // Bandwidth form of the alpha term. An f0 of 0 makes w0/w equal 0/0, so
                        // every coefficient becomes NaN.
                        double Qb = w * Sinh(Log(2) * 0.5 * b1 * w0 / w);
                        double Qq = Pow(1 + Qb, -1);
                        ca[0] = 1;
                        ca[1] = -Qq * 2 * c;
                        ca[2] = Qq * (1 - Qb);
                        cb[0] = Qq * k * Qb;
                        cb[1] = 0;
                        cb[2] = -Qq * k * Qb;
                        break;
                    }
                case PEQcode.BandStop:
                    {
                        // Same Q-to-bandwidth path as BandPass, but gain is ignored. The numerator
                        // [1, −2c, 1] puts a zero exactly at w0.
                        double Q_II = Pow(p.q, 2);
                        double _bw0 = (2 * Q_II + 1) / (2 * Q_II);
                        double _bw2 = _bw0 + Sqrt(Pow(_bw0, 2) - 1);
                        double b1 = Log10(_bw2) / Log10(2);

                        double Qb = w * Sinh(Log(2) * 0.5 * b1 * w0 / w);
                        double Qq = Pow(1 + Qb, -1);
                        ca[0] = 1;
                        ca[1] = -Qq * 2 * c;
                        ca[2] = Qq * (1 - Qb);
                        cb[0] = Qq * 1;
                        cb[1] = -Qq * 2 * c;
                        cb[2] = Qq * 1;
                    }
                    break;
                case PEQcode.All_Pass:
                    // Only a FilterDEQ applies its gain here, as a flat factor on the numerator;
                    // other filters use k = 1.
                    k = p is FilterDEQ ? Pow(10, p.gain / 20) : 1;
                    {

                        double Qb = w / (2 * p.q);
                        double Qq = Pow(1 + Qb, -1);
                        ca[0] = 1;
                        ca[1] = -Qq * 2 * c;
                        ca[2] = Qq * (1 - Qb);
                        // The numerator taps are the unnormalized denominator reversed, so the
                        // magnitude is k at every frequency and only the phase changes.
                        cb[0] = Qq * (1 - Qb) * k;
                        cb[1] = -Qq * 2 * c * k;
                        cb[2] = Qq * (1 + Qb) * k;
                    }
                    break;
                // First-order all-pass. The numerator [−p, 1] mirrors the denominator [1, −p] with
                // p = 2.7^(−w0), and the third taps are zeroed.
                case PEQcode.All_Pass1st: {
                        ca[0] = 1;
                        ca[1] = - Pow(2.7, -w0);
                        ca[2] = 0;
                        cb[0] = -Pow(2.7, -w0);
                        cb[1] = 1;
                        cb[2] = 0;
                    }
                    break;
                case PEQcode.BaseBoost: {//低频提升
                        // tw = tan(w0/2) is the bilinear prewarp. The numerator is the denominator
                        // with tw replaced by k·tw, so the gain is k² = 10^(gain/20) at DC and 1
                        // at Nyquist; gain 6 gives about 2× at DC.
                        double tw = Tan(  w0*0.5);
                        k = Pow(10, p.gain / 40);
                        double Qb = Pow(p.q, -1);
                        double Qq = Pow(1 + Qb * tw + tw * tw, -1);
                        ca[0] = 1;
                        ca[1] = Qq * 2 * (tw * tw - 1);
                        ca[2] = Qq * (1 - Qb * tw + tw * tw);
                        cb[0] = Qq * (1 + Qb * k * tw + k * k * tw * tw);
                        cb[2] = Qq * (1 - Qb * k * tw + k * k * tw * tw);
                        cb[1] = Qq * (2 * (k * k * tw * tw - 1));
                    }
                    break;
                case PEQcode.BaseCut: {//低频削减
                        double tw = Tan(w0 * 0.5);
                        k = Pow(10, p.gain / 40);
                        double Qb = Pow(p.q, -1);
                        // Swaps BaseBoost's polynomials, so the DC gain is 1/k² and the Nyquist
                        // gain is 1.
                        double Qq = Pow(1 + Qb * k* tw + k*k*tw*tw, -1);
                        ca[0] = 1;
                        ca[1] = Qq * 2 * (k*k*tw*tw-1);
                        ca[2] = Qq * (1 - Qb * k*tw + k * k * tw * tw);
                        cb[0] = Qq * (1 + Qb * tw + tw * tw);
                        cb[2] = Qq * (1 - Qb * tw + tw * tw);
                        cb[1] = Qq * (2 *  (tw*tw-1)); 
                    }
                    break;
                case PEQcode.TrebleBoost: {//高频提升
                        double tw = Tan(w0 * 0.5);
                        k = Pow(10, p.gain / 40);
                        double Qb = Pow(p.q, -1);
                        double Qq = Pow(1 + Qb * tw + tw * tw, -1);
                        ca[0] = 1;
                        // Here k² replaces the constant terms of the numerator, giving gain 1 at
                        // DC and k² at Nyquist.
                        cb[0] = Qq * (k*k+Qb*k*tw + tw*tw);
                        cb[2] = Qq * (k * k - Qb * k * tw + tw * tw);
                        cb[1] = Qq * (2 * (tw*tw-k*k));
                        ca[1] = Qq * (2 *  (tw*tw-1)); 
                        ca[2] = Qq * (1 - Qb * tw + tw * tw);
                    }
                    break;
                case PEQcode.TrebleCut: {//高频削减
                        double tw = Tan(w0 * 0.5);
                        k = Pow(10, p.gain / 40);
                        double Qb = Pow(p.q, -1);
                        // Qq is the reciprocal of the boosted polynomial. ca[1] and ca[2] divide
                        // that same polynomial through by k², which is the same normalization. DC
                        // gain is 1 and Nyquist gain is 1/k².
                        double Qq = Pow(k*k+Qb*k*tw + tw*tw, -1);
                        ca[0] = 1;
                        cb[0] = Qq * (1+Qb*tw + tw * tw);
                        cb[2] = Qq * (1 - Qb * tw + tw * tw);
                        cb[1] = Qq * (2 * (tw*tw-1));
                        ca[1] = 2*((tw*tw/(k*k)-1))/(1+Qb/k*tw+tw*tw/(k*k));
                        ca[2] = (1 - Qb / k * tw + tw * tw / (k * k))/(1 + Qb / k * tw + tw * tw / (k * k));
                    }
                    break;
                case PEQcode.LowShelvingML: {
                        // Builds the unnormalized denominator, adds A-weighted terms to form the
                        // numerator, then scales all six by 1/fh0 so that ca[0] becomes 1. Summing
                        // taps gives DC gain (1+A)² = 10^(gain/80), so gain 8 gives about 1.26.
                        // The added terms cancel at Nyquist, where the gain is 1.
                        k = Pow(10, p.gain / 40);
                        double tw = Tan(  w0*0.5);
                        double A = Pow(k, 0.25) - 1f;//计算A FH1
                        double fh0 = 1f + 2f * tw * c + tw * tw;
                        double fh3 = Pow(fh0, -1);

                        ca[0] = fh0;
                        ca[1] = 2f * tw * tw - 2f;
                        ca[2] = 1f - 2f * tw * c + tw * tw;

                        double fh1 = 2f * A * tw;
                        double fh2 = A * A * tw * tw;

                        cb[0] = ca[0] + (tw + c) * fh1 + (1f) * fh2;
                        cb[1] = ca[1] + (tw + tw) * fh1 + (2f) * fh2;
                        cb[2] = ca[2] + (tw - c) * fh1 + (1f) * fh2;

                        ca[0] *= fh3;
                        ca[1] *= fh3;
                        ca[2] *= fh3;
                        cb[0] *= fh3;
                        cb[1] *= fh3;
                        cb[2] *= fh3;
                    }
                    break;
                case PEQcode.LowShelvingMH: {
                        double tw = Tan(  w0*0.5);
                        k = Pow(10, p.gain / 40);
                        double k1 = Pow(k, 0.5) - 1f;
                        double w1 =1;
                        // With w1 = 1, the denominator is (1+tw)², 2tw²−2, (1−tw)², scaled by xx.
                        // Adding fh2·[1,2,1] cancels at Nyquist, so the Nyquist gain is 1 and the
                        // DC gain is 1+(√k−1)². Gain 0 makes k1 zero and the stage flat.
                        double xx = Pow(1f + 2f * tw * w1 + tw * tw, -1);

                        ca[0] = 1;
                        ca[1] = (2f * tw * tw - 2f) * xx;
                        ca[2] = (1f - 2f * tw * w1 + tw * tw) * xx;

                        double fh2 = k1 * k1 * tw * tw * xx;
                        cb[0] = ca[0] + 1f * fh2;
                        cb[1] = ca[1] + 2f * fh2;
                        cb[2] = ca[2] + 1f * fh2;
                    }
                    break;
                case PEQcode.Low_Pass1st: {
                        // Equal numerator taps cancel at Nyquist, and the taps sum to give DC gain
                        // 1; the third taps are zeroed.
                        double ww = Pow(w + c + 1f, -1);
                        ca[0] = 1;
                        ca[1] = (w - c - 1f) * ww;
                        ca[2] = 0;

                        cb[0] = w * ww;
                        cb[1] = cb[0];
                        cb[2] = 0;
                    }
                    break;
                case PEQcode.HighPass1st: {
                        double ww = Pow(w + c + 1f, -1);
                        ca[0] = 1;
                        ca[1] = (w - c - 1f) * ww;
                        ca[2] = 0;

                        // Opposite-sign taps cancel at DC, and the Nyquist gain works out to 1.
                        cb[0] = (1 + c) * ww;
                        cb[1] = -cb[0];
                        cb[2] = 0;
                    }
                    break;
                default:
                    Array.Copy(new double[] { 1, 0, 0 }, ca, 3);
                    Array.Copy(new double[] { 1, 0, 0 }, cb, 3);
                    break;
            }
        }

        /// <summary>
        /// ABshow is always designed at 96000 Hz, whatever fs is.
        /// </summary>
        public static void CalcAB(FilterIIR p, int fs)
        {
            CalcAB(p, fs, ref p.ABdsp_.a, ref p.ABdsp_.b);
            CalcAB(p, 96000, ref p.ABshow.a, ref p.ABshow.b);
        }

        /// <summary>
        /// Fills six consecutive slots from index, so index+5 must be in range. Each slot is
        /// enabled with the shared frequency and code, a sixth of the gain and a slope scaled by
        /// sn. Cascading adds the stages' dB gains, so gain 12 becomes six 2 dB stages. q is left
        /// as it was.
        /// </summary>
        public static void CalcAB(FilterHigh highFilter, FilterIIR[] FtArry, int index, int fs)//index占用第一个
        {
            float[] sn = { 24.73f, 3.36f, 1.346f, 0.796f, 0.588f, 0.51f };
            for (int L = 0; L < 6; L++)
            {
                var EQ = FtArry[index + L];
                EQ.enable = 1;
                EQ.f0 = highFilter.fa;
                EQ.code = highFilter.code;
                EQ.gain = highFilter.gain / 6;
                EQ.slope = highFilter.sa * sn[L];
                CalcAB(EQ, fs, ref EQ.ABdsp_.a, ref EQ.ABdsp_.b);
                CalcAB(EQ, 96000, ref EQ.ABshow.a, ref EQ.ABshow.b);
            }
        }
        /// <summary>
        /// Designs n = slope/12 second-order stages into ab; for codes 0 and 1, a slope that is not
        /// a multiple of 12 adds one more stage in slot n. A disabled filter returns with ab
        /// untouched.
        /// </summary>
        private static void CalcAB(FilterHLCBass p, int fs, ref HLPab[] ab)
        {
            var hlc = (HLCut)p.hlc;
            if (p.enable == 0)
                return;
            int n = (int)p.slope / 12;
            FilterIIR p0 = new FilterIIR() { code = (ushort)(hlc == HLCut.HiCut ? (ushort)14 : (ushort)13), enable = 1 };

            switch (p.code)
            {
                case 0:
                    {
                        // n1 is the overall order, and the stage Qs are 1/(2·sin(π/n1·(i+0.5))).
                        // Slope 24 gives Qs ≈ 1.307 and 0.541; slope 18 gives one stage with Q = 1
                        // plus the extra stage.
                        int n1 = (int)p.slope / 6;
                        p0.f0 = p.f0;
                        int iL = 0;
                        for (; iL < n; iL++)
                        {
                            p0.q = (float)(1f / (2f * Sin(Math.PI / n1 * (iL + 0.5f))));
                            CalcAB(p0, fs, ref ab[iL].a, ref ab[iL].b);
                        }
                        if ((int)p.slope % 12 != 0)
                        {
                            p0.code = (ushort)(hlc == HLCut.HiCut ? (ushort)0xFFFF : (ushort)0xFFFE);
                            CalcAB(p0, fs, ref ab[iL].a, ref ab[iL].b);
                        }
                        break;
                    }
                case 1:
                    {
                        // Bessel: every stage shares one Q and gets its own frequency. A stage
                        // scaled above 0.495·fs is disabled and so designs as pass-through.
                        // Example: slope 24, HiCut, f0 1000 gives stages at 1220 and 1940 Hz.
                        int n1 = (int)p.slope / 6 - 1;
                        p0.q = (float)BesselQ[n1];
                        int iL = 0;
                        for (; iL < n; iL++)
                        {
                            p0.f0 = (float)(p.f0 * (hlc == HLCut.HiCut ? BesselAv[iL, n1] : 1f / BesselAv[iL, n1]));
                            if (p0.f0 > fs * 0.495)
                            {
                                p0.enable = 0;
                            }
                            CalcAB(p0, fs, ref ab[iL].a, ref ab[iL].b);
                        }
                        if ((int)p.slope % 12 != 0)
                        {
                            p0.f0 = (float)(p.f0 * (hlc == HLCut.HiCut ? BesselAv[iL, n1] : 1f / BesselAv[iL, n1]));
                            p0.code = (ushort)(hlc == HLCut.HiCut ? (ushort)0xFFFF : (ushort)0xFFFE);
                            if (p0.f0 > fs * 0.495)
                            {
                                p0.enable = 0;
                            }
                            CalcAB(p0, fs, ref ab[iL].a, ref ab[iL].b);
                        }
                        break;
                    }
                case 2:
                    {
                        // Using half the order makes each Q appear twice. Slope 24 gives two
                        // stages of Q ≈ 0.707, like two cascaded second-order Butterworth
                        // sections. No extra stage is added for odd multiples of 6.
                        int i = ((int)p.slope) / 12;
                        p0.f0 = p.f0;
                        for (int l = 0; l < n; l++)
                        {
                            p0.q = (float)(1f / (2f * Math.Sin(Math.PI / i * (l + 0.5f))));
                            CalcAB(p0, fs, ref ab[l].a, ref ab[l].b);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// First redesigns the previously borrowed slots (0xFF = none) from each slot's own
        /// settings. Then, if enabled, it designs up to four stages and copies stage k into
        /// occupy1..occupy4. Restoring comes first, so a slot that is both old and new ends up
        /// holding the cut stage.
        /// </summary>
        public static void CalcAB(FilterHLC1 p, ref FilterIIR[] FtArry, int fs)
        {
            if (p.occupy_old[0] != 0xFF) CalcAB(FtArry[p.occupy_old[0]], fs);
            if (p.occupy_old[1] != 0xFF) CalcAB(FtArry[p.occupy_old[1]], fs);
            if (p.occupy_old[2] != 0xFF) CalcAB(FtArry[p.occupy_old[2]], fs);
            if (p.occupy_old[3] != 0xFF) CalcAB(FtArry[p.occupy_old[3]], fs);
            if (p.enable == 0)
                return;

            HLPab[] hInds = { new HLPab(), new HLPab(), new HLPab(), new HLPab() };
            HLPab[] hInds0 = { new HLPab(), new HLPab(), new HLPab(), new HLPab() };

            CalcAB((FilterHLCBass)p, fs, ref hInds);
            CalcAB((FilterHLCBass)p, 96000, ref hInds0);
            int occupy = 0xff;
            for (int k = 0; k < 4; k++)
            {
                if (k == 0)
                    occupy = p.occupy1;
                if (k == 1)
                    occupy = p.occupy2;
                if (k == 2)
                    occupy = p.occupy3;
                if (k == 3)
                    occupy = p.occupy4;
                if (occupy != 0xFF)
                {
                    CopyAB(ref hInds[k].a, ref hInds[k].b, ref FtArry[occupy].ABdsp_.a, ref FtArry[occupy].ABdsp_.b);
                    CopyAB(ref hInds0[k].a, ref hInds0[k].b, ref FtArry[occupy].ABshow.a, ref FtArry[occupy].ABshow.b);
                }
            }
        }
        public static void CalcAB(FilterHLC2 p, int fs)
        {
            // Resets every entry of both arrays first, so stages beyond the current slope, or all
            // of them when disabled, keep no coefficients from an earlier setting.
            HLPab hab = new HLPab();
            for (int i = 0; i < p.ABdsp_.Length; i++)
            {
                p.ABdsp_[i].Set(hab);
                p.ABshow[i].Set(hab);
            }
            CalcAB((FilterHLCBass)p, fs, ref p.ABdsp_);
            CalcAB((FilterHLCBass)p, 96000, ref p.ABshow);
        }
        public static void CalcAB(FilterRcosine p, int fs)
        {

        }
        /// <summary>
        /// Indices, in ascending order, of slots that are neither enabled nor borrowed.
        /// </summary>
        private static List<int> GetSpaceNo(FilterIIR[] FtArry)
        {
            List<int> list = new List<int>();
            for (int i = 0; i < FtArry.Length; i++)
            {
                if (FtArry[i].enable == 0 && !FtArry[i].occupy)
                    list.Add(i);
            }
            return list;
        }
        public static int GetSpaceCount(FilterIIR[] FtArry)
        {
            int count = 0;
            for (int i = 0; i < FtArry.Length; i++)
            {
                if (FtArry[i].enable == 0 && !FtArry[i].occupy)
                    count++;
            }
            return count;
        }
        /// <summary>
        /// Candidates are the free slots plus the filter's current ones, sorted so that the lowest
        /// indices win. countall = (slope+6)/12, so slope 18 or 24 needs 2 slots and a disabled
        /// filter needs 0. occupy_old is recorded before any change. With too few candidates, the
        /// occupy fields stay as they were. Example: free {3,7}, held {5}, slope 24 → slots 3 and
        /// 5.
        /// </summary>
        public static void OccupyManage(ref FilterHLC1 filter, ref FilterIIR[] FtArry)
        {
            List<int> list = GetSpaceNo(FtArry);
            list.Add(filter.occupy1);
            list.Add(filter.occupy2);
            list.Add(filter.occupy3);
            list.Add(filter.occupy4);
            list.RemoveAll((int b) => b == 255);
            list.Sort((int x, int y) => x.CompareTo(y));

            filter.occupy_old[0] = filter.occupy1;
            filter.occupy_old[1] = filter.occupy2;
            filter.occupy_old[2] = filter.occupy3;
            filter.occupy_old[3] = filter.occupy4;

            int countall = filter.enable == 0 ? 0 : ((int)filter.slope + 6) / 12;
            if (countall > list.Count)
            {
                return;
            }
            else
            {
                // The released slots are already in the candidate list, so they can be handed
                // straight back.
                if (filter.occupy1 != 255)
                {
                    FtArry[filter.occupy1].occupy = false;
                    filter.occupy1 = 255;
                }
                if (filter.occupy2 != 255)
                {
                    FtArry[filter.occupy2].occupy = false;
                    filter.occupy2 = 255;
                }
                if (filter.occupy3 != 255)
                {
                    FtArry[filter.occupy3].occupy = false;
                    filter.occupy3 = 255;
                }
                if (filter.occupy4 != 255)
                {
                    FtArry[filter.occupy4].occupy = false;
                    filter.occupy4 = 255;
                }
                if (countall >= 1)
                {
                    filter.occupy1 = (byte)(list[0]);
                    FtArry[filter.occupy1].occupy = true;
                }
                if (countall >= 2)
                {
                    filter.occupy2 = (byte)(list[1]);
                    FtArry[filter.occupy2].occupy = true;
                }
                if (countall >= 3)
                {
                    filter.occupy3 = (byte)(list[2]);
                    FtArry[filter.occupy3].occupy = true;
                }
                if (countall >= 4)
                {
                    filter.occupy4 = (byte)(list[3]);
                    FtArry[filter.occupy4].occupy = true;
                }
            }
        }
    }
}
