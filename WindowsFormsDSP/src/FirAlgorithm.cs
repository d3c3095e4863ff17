/*
 * Designs and analyses FIR filters. It computes window functions, builds windowed-sinc low, high,
 * band-pass and band-stop impulse responses, and turns target magnitude curves into taps by an
 * inverse DFT. It offers several transforms: a 1-based interleaved radix-2 FFT, an in-place
 * Complex FFT, and direct O(n²) DFTs, one of which is spread over Parallel.For. The CalcHn
 * overloads build a per-bin target gain, mirror it, inverse-transform it and swap the halves so
 * the largest tap sits near the centre. CalcGainPhaseAnyW and CalcGainPhaseParallel evaluate taps
 * at log-spaced frequencies and take the CalcDelay estimate out of the phase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WindowsFormsDSP
{
    /// <summary>
    /// 滤音器设计算法
    /// </summary>
    public class FirAlgorithm
    {
        /// <summary>
        /// Normalised sinc, sin(πn)/(πn); n = 0 returns the limit 1 instead of 0/0.
        /// </summary>
        private double sinc(double n)
        {
            if (0 == n)
                return 1;

            return Math.Sin(Math.PI * n) / (Math.PI * n);
        }

        /// <summary>
        /// Zeroth-order modified Bessel function I0 from its power series: b holds (x/2)^k/k!, and
        /// its square is each term. The loop stops after 25 terms or once a term drops below 1e-8
        /// of the running sum. For x = 0 the first term is 0, so the result is 1.
        /// </summary>
        static private double bessel0(double x)
        {
            double a = x / 2;
            double Sum = 1;
            double b = 1;
            double k;
            for (k = 1; k <= 25; k++)
            {
                b = b * a / k;
                double m = b * b;
                Sum += m;
                if (m < Sum * 1e-8) break;
            }
            return Sum;
        }

        // Kaiser窗函数
        static private double kaiser(int i, int n, double beta)
        { //n : 窗函数长度(整数)，beta: 形状参数(beta > 0)
            // Dividing by I0(beta) makes the centre tap exactly 1. b maps i from 0..n-1 onto -1..1
            // and is then squared, so the ends get I0(0)/I0(beta). With beta = 0 every value is 1,
            // the same as a rectangular window.
            double a = bessel0(beta);
            double b = (2 * i) / (n - 1.0) - 1.0;
            b *= b;
            return bessel0(beta * Math.Sqrt(1 - b)) / a;
        }

        /// <summary>
        /// Returns coefficient i (expected 0..N-1) of an N-point window. N must be at least 2,
        /// because the cosine forms divide by N-1. Enum values without a case get 1.0, which is a
        /// rectangular window.
        /// </summary>
        static public double window(WindowsName type, int N, int i, double beta)
        {
            double pi = 4 * Math.Atan(1);
            double w = 1.0;
            switch (type)
            {
                case WindowsName.ExactBlackman: //严格布莱克曼（Blackman）窗,为常量: a0 = 0.42659071, a1 = 0.49656062, a2 = 0.07684867，需要专门查表获得
                    w = 0.4265907136715391
                      - 0.4965606190885641 * Math.Cos(2 * i * pi / (N - 1))
                      + 0.07684866723989682 * Math.Cos(4 * i * pi / (N - 1)); break;
                case WindowsName.Hanning:
                    w = 0.5 * (1 - Math.Cos(2 * i * pi / (N - 1))); break;
                case WindowsName.Hamming:
                    w = 0.54 - 0.46 * Math.Cos(2 * i * pi / (N - 1)); break;
                default:
                    w = 1.0; break;
                case WindowsName.Kaiser: //凯塞窗（Kaiser）: beta值范围0-20，I0修正零阶贝塞尔函数
                    w = kaiser(i, N, beta); break;
                case WindowsName.Tukey: //图基窗（Tukey）
                    // M uses integer division. Only indices 0..M get the rising cosine half; every
                    // later index keeps the initial 1.0. Example: N = 64 gives M = 6, so w(0) = 0
                    // and w(6) ≈ 0.95.
                    int M = (N - 2) / 10;
                    if (i <= M)
                        w = 0.5 * (1 - Math.Cos(i * pi / (M + 1))); break;
                case WindowsName.Triangular: //三角窗（Triangular）
                    // Zero at both ends and 1 at the centre index (N-1)/2.
                    w = 1.0 - Math.Abs(1.0 - (2.0 * i) / (N - 1)); break;
                case WindowsName.Blackman:
                    w = 0.42 - 0.5 * Math.Cos(2 * i * pi / (N - 1))
                      + 0.08 * Math.Cos(4 * i * pi / (N - 1)); break;
            }
            return w;
        }

        /// <summary>
        /// 使用单位冲击响应法设计FIR
        /// </summary>
        /// <param name="N">滤波器长度</param>
        /// <param name="code">滤波器类型</param>
        /// <param name="wn">窗口名称</param>
        /// <param name="kaiser">凯塞窗beta参数</param>
        /// <param name="fs">采样频率</param>
        public static void Unit_Impulse_Response(
                int N, FIRcode code,
                WindowsName wn, ref double[] h,
                double kaiser,
                int fs, int fln, int fhn)
        {
            // h must already hold at least N elements, because both halves are written through the
            // index N-1-i. fln and fhn are cutoffs in Hz, and mid1 and mid2 turn them into radians
            // per sample. Example: fs = 48000 and fhn = 12000 give mid2 = π/2.
            double pi = 4.0 * Math.Atan(1.0);
            // The loop runs i = 0..m, which covers the left half and, for odd N, the centre. x is
            // the offset from the centre; it is a half-integer for even N and never zero. For odd
            // N it is 0 at i = m, where the formula gives 0/0, so the centre value is overwritten
            // after the loop.
            int m = (N - 1) >> 1;
            double mid = (N - 1) / 2.0;
            double mid1 = 2.0 * pi * fln / fs;
            double mid2 = 2.0 * pi * fhn / fs;

            switch (code)
            {
                case FIRcode.BandPass:// 带通滤波器设计		
                    for (int i = 0; i <= m; i++)
                    {
                        double x = i - mid;
                        // A band-pass response is the difference of two ideal low-pass responses,
                        // cut at fhn and at fln.
                        h[i] = (Math.Sin(mid2 * x) - Math.Sin(mid1 * x)) / (pi * x);
                        h[i] *= window(wn, N, i, kaiser);
                        h[N - 1 - i] = h[i];  // 偶对称		
                    }
                    if ((N & 1) != 0)     // 滤波器长度N为奇数，i==m时，参数x值为0
                        h[m] = (mid2 - mid1) / pi;
                    break;
                case FIRcode.BandStop:// 带阻滤波器设计		
                    for (int i = 0; i <= m; i++)
                    {
                        double x = i - mid;
                        // A band-stop response is low-pass at fln, plus the all-pass term
                        // sin(πx)/(πx), minus low-pass at fhn.
                        h[i] = (Math.Sin(mid1 * x)
                              + Math.Sin(pi * x)
                              - Math.Sin(mid2 * x)) / (pi * x);
                        h[i] *= window(wn, N, i, kaiser);
                        h[N - 1 - i] = h[i];
                    }
                    if ((N & 1) != 0)
                        h[m] = (mid1 + pi - mid2) / pi;
                    break;
                case FIRcode.HighPass:// 高通滤波器设计		
                    for (int i = 0; i <= m; i++)
                    {
                        double x = i - mid;
                        // A high-pass response is the all-pass term minus low-pass at fln. LowPass
                        // below uses only fhn.
                        h[i] = (Math.Sin(pi * x) - Math.Sin(mid1 * x)) / (pi * x);
                        h[i] *= window(wn, N, i, kaiser);
                        h[N - 1 - i] = h[i];
                    }

                    if ((N & 1) != 0)
                        h[m] = (pi - mid1) / pi;
                    break;
                case FIRcode.LowPass:// 低通滤波器设计	
                    for (int i = 0; i <= m; i++)
                    {
                        double x = i - mid;
                        h[i] = Math.Sin(mid2 * x) / (pi * x);
                        h[i] *= window(wn, N, i, kaiser);

                        // 利用对称性计算余下的一半窗口系数	
                        h[N - 1 - i] = h[i];
                    }
                    if ((N & 1) != 0)       // 滤波器长度N为奇数，i==m时，参数x值为0
                        h[m] = mid2 / pi;
                    break;
            }
        }

        /// <summary>
        /// 快速傅氏变换
        /// </summary>
        /// <param name="data">一个复数，实部虚部交替存储。估计传入数组长度应=(2个数字/复数)*(n个复数)*(2倍以上冗余)</param>
        /// <param name="n">复数个数</param>
        /// <param name="isign">1：FFT；-1：IFFT</param>
        public static void Four1(double[] data, int n, int isign)
        {
            // data is 1-based: complex k has its real part in data[2k+1] and its imaginary part in
            // data[2k+2], and data[0] is never touched. n must be a power of two. This first loop
            // applies the bit-reversal permutation; i is the reversed partner of k, and the swap
            // only happens when i > k so each pair is exchanged once.
            int nn = n << 1;
            int i = 1, j;
            for (int k = 1; k < nn; k += 2)
            {
                if (i > k)
                {
                    double dt = data[i];//实部交换
                    data[i] = data[k];
                    data[k] = dt;
                    dt = data[i + 1];//虚部交换
                    data[i + 1] = data[k + 1];
                    data[k + 1] = dt;
                }
                j = nn >> 1;
                while (j >= 2 && i > j)
                {
                    i -= j;
                    j >>= 1;
                }
                i += j;
            }

            // Butterfly stages: k is the sub-transform size in doubles (two per complex), and li =
            // 2k is the stride between butterflies of the same twiddle.
            for (int k = 2; nn > k; k <<= 1)
            {
                int li = 2 * k;
                double wtemp, wpi, wpr, wr, wi, wjr, wji;
                double theta = 2 * Math.PI / (isign * k);
                wtemp = Math.Sin(0.5 * theta);
                // wpr = cosθ - 1 and wpi = sinθ. The twiddle advances by w += w·(wpr + j·wpi),
                // which multiplies it by e^{jθ} without calling sin or cos for each step.
                wpr = -2.0 * wtemp * wtemp;
                wpi = Math.Sin(theta);
                wr = 1.0;
                wi = 0.0;
                for (int k1 = 1; k1 < k; k1 += 2)
                {
                    for (int k2 = k1; k2 <= nn; k2 += li)
                    {
                        i = k2 + k;
                        wjr = wr * data[i] - wi * data[i + 1];
                        wji = wr * data[i + 1] + wi * data[i];

                        data[i] = data[k2] - wjr;
                        data[i + 1] = data[k2 + 1] - wji;

                        data[k2] += wjr;
                        data[k2 + 1] += wji;
                    }
                    wr = (wtemp = wr) * wpr - wi * wpi + wr;
                    wi = wi * wpr + wtemp * wpi + wi;
                }
            }
            if (isign == -1)
            {
                // For the inverse, every value in data[1..2n] is divided by n.
                nn = n * 2 + 1;
                for (int k = 1; k < nn; k++)
                {
                    data[k] /= n;
                }
            }
        }

        /// <summary>
        /// 离散傅氏变换
        /// </summary>
        public static void DFT(double[] x, double[] y, double[] a, double[] b, int n, int sign)
        {
            double pi2 = 2.0 * Math.PI;

            // Computes (a + jb)[k] = Σ (x + jy)[i] · e^{-j·sign·2πik/n} directly in O(n²). a and b
            // must not be the same arrays as x and y, because a[k] and b[k] are zeroed before the
            // inputs are read.
            double pi2n = pi2 / n;
            for (int k = 0; k < n; k++)
            {
                double pi2nk = k * pi2n;
                a[k] = b[k] = 0.0;

                for (int i = 0; i < n; i++)
                {
                    double pi2nki = i * pi2nk;
                    double Solution = Math.Cos(pi2nki);
                    // With sign = 1 the factor is e^{-jθ} (forward); with sign = -1 it is e^{+jθ}
                    // (inverse).
                    double Statute = Math.Sin(pi2nki) * -sign;

                    a[k] += Solution * x[i] - Statute * y[i];
                    b[k] += Solution * y[i] + Statute * x[i];
                }
            }

            //对于逆变换得除以N
            if (sign == -1)
            {
                double n1 = 1.0 / n;
                for (int i = 0; i < n; i++)
                {
                    a[i] = n1 * a[i];
                    b[i] = n1 * b[i];
                }
            }
        }

        /// <summary>
        /// 离散傅氏变换
        /// </summary>
        public static void DFTParallel(
            double[] x,
            double[] y,
            double[] a,
            double[] b,
            int n,
            int sign)
        {
            // Gives the same sums as DFT, with each k on its own Parallel.For iteration. Each
            // iteration writes only a[k] and b[k], so the iterations share no output, but a and b
            // must still be separate from x and y.
            double pi2n = 2.0 * Math.PI / n;

            Parallel.For(0, n, k => {
                double pi2nk = k * pi2n;
                double sumA = 0.0;
                double sumB = 0.0;

                for (int i = 0; i < n; i++)
                {
                    double pi2nki = i * pi2nk;
                    double solution = Math.Cos(pi2nki);
                    double statute = Math.Sin(pi2nki) * -sign;

                    // 累加时分开实部和虚部
                    sumA += solution * x[i] - statute * y[i];
                    sumB += solution * y[i] + statute * x[i];
                }

                // 更新数组索引 k
                a[k] = sumA;
                b[k] = sumB;
            });

            // 对于逆变换，结果除以 N
            if (sign == -1)
            {
                // Parallel.For has returned, so all n outputs exist before they are scaled.
                double nInv = 1.0 / n;
                for (int i = 0; i < n; i++)
                {
                    a[i] *= nInv;
                    b[i] *= nInv;
                }
            }
        }

        /// <summary>
        /// 离散傅氏变换，复数值版本
        /// </summary>
        public static void DFT(Complex[] x, Complex[] y, int n, int sign)
        {
            double n1 = 1d / n;
            double pi2n = 2.0 * Math.PI / n;
            for (int k = 0; k < n; k++)
            {
                double pi2nk = k * pi2n;
                // Each y[k] is cleared with Set, then accumulated. Any element of x that also lies
                // in y would be overwritten before it is read.
                y[k].Set(0, 0);

                for (int i = 0; i < n; i++)
                {
                    double pi2nki = i * pi2nk;
                    Complex complex = new Complex(Math.Cos(pi2nki), Math.Sin(pi2nki) * -sign);
                    y[k] += x[i] * complex;
                }
            }

            //对于逆变换得除以N
            if (sign == -1)
            {
                for (int i = 0; i < n; i++)
                {
                    y[i] *= n1;
                }
            }
        }

        /// <summary>
        /// 快速傅氏变换的位置变换
        /// </summary>
        private static void Change(Complex[] A, int len)
        {
            int n = (int)Math.Log(len, 2);
            // i holds the bit-reversed index of k, starting from len/2 for k = 1; the inner loop
            // carries the reversed increment. The swap happens only when k < i, so each pair is
            // swapped once. With len = 8 the swaps are 1↔4 and 3↔6.
            int k = 1;
            int i = len / 2;
            while (k < len - 1)
            {
                if (k < i)
                {
                    Complex temp = A[k];
                    A[k] = A[i];
                    A[i] = temp;
                }
                int j = len / 2;
                while (i >= j)
                {
                    i = i - j;
                    j = j / 2;
                }
                i = i + j;
                k++;
            }
        }

        /// <summary>
        /// In-place iterative radix-2 transform. N must be a power of two and A must hold at least
        /// N elements. Change must run first so the butterflies read their inputs in bit-reversed
        /// order.
        /// </summary>
        public static void FFT(Complex[] A, int N, bool IFFT)
        {
            Change(A, N);
            // h is the butterfly span. The loop condition is h <= N.
            for (int h = 2; h <= N; h <<= 1)
            {
                // The forward transform uses W = e^{+j2π/h}; IFFT uses e^{-j2π/h} and then divides
                // by N. This sign runs opposite to DFT's; for real input the magnitudes are the
                // same either way.
                double n = (IFFT == true ? -1 : 1) * 2 * Math.PI / h;
                Complex W_h_N = new Complex(Math.Cos(n), Math.Sin(n));
                // j steps by h.
                for (int j = 0; j < N; j += h)
                {
                    Complex W = new Complex(1, 0);
                    for (int k = j; k < j + h / 2; ++k)
                    {
                        Complex U = A[k];        //Uk=xk
                        Complex u = A[k + h / 2] * W;   //uk=W^k*X(k+1/2)N
                        A[k] = U + u;    //Xk=Ak+Wmk*Bk
                        A[k + h / 2] = U - u; //Xk+m/2=Ak-Wmk*Bk,m=0,1,……,2^l-1
                        // W steps through W_h_N^0 … W_h_N^{h/2-1} along one butterfly group and is
                        // reset for each j.
                        W *= W_h_N;
                    }
                }
            }
            if (IFFT)
            {
                double n1 = 1d / N;
                for (int i = 0; i < N; i++)
                {
                    A[i] *= n1;
                }
            }
        }

        /// <summary>
        /// Replaces hn with taps for a fixed 1–10 kHz band-pass at 48 kHz. The length comes from hn
        /// itself; the taps are built from an ideal response with softened edges, a linear-phase
        /// term and an inverse DFT.
        /// </summary>
        public static void Calc(ref double[] hn)
        {
            int fs = 48000;
            int len = hn.Length;//FFTLength
            int FFTLength_2 = len;
            int HzStao = 1000;
            int HzStop = 10000;

            double[] fr = new double[len];
            double[] re = new double[len];
            double[] im = new double[len];
            double[] dftout_re = new double[len];
            double[] dftout_im = new double[len];

            // fs*i/len uses integer division. With len = 1024, bin 21 maps to 984 Hz and bin 22 to
            // 1031 Hz, so bin 22 is the first bin set to 1. Each set bin is mirrored to len-i-1.
            for (int i = 0; i < (FFTLength_2 + 1) / 2; i++)
            {
                if (fs * i / len > HzStao && fs * i / len < HzStop)
                {
                    fr[i] = 1.0;
                    fr[len - i - 1] = 1.0;
                }
            }

            //陡峭边缘变缓算法
            for (int i = 0; i < len / 2; i++)
            {
                // Each 1→0 or 0→1 step is replaced by four ramp values (0.8…0.2 or 0.2…0.8)
                // starting at i, and the mirror entries get the same values. The new values are
                // neither exactly 0 nor 1, so a ramp is not matched again.
                if (fr[i] == 1.0 && fr[i + 1] == 0.0)
                {
                    fr[i] = 0.8;
                    fr[len - i - 1] = 0.8;
                    fr[i + 1] = 0.6;
                    fr[len - i - 2] = 0.6;
                    fr[i + 2] = 0.4;
                    fr[len - i - 3] = 0.4;
                    fr[i + 3] = 0.2;
                    fr[len - i - 4] = 0.2;
                }
                else if (fr[i] == 0.0 && fr[i + 1] == 1.0)
                {
                    fr[i] = 0.2;
                    fr[len - i - 1] = 0.2;
                    fr[i + 1] = 0.4;
                    fr[len - i - 2] = 0.4;
                    fr[i + 2] = 0.6;
                    fr[len - i - 3] = 0.6;
                    fr[i + 3] = 0.8;
                    fr[len - i - 4] = 0.8;
                }
            }

            // 傅里叶逆变换到时域
            for (int i = 0; i < len; i++)
            {
                // Multiplies by e^{-jπ(L-1)i/L}, a linear-phase term; its cos and sin are first
                // rounded to float.
                re[i] = fr[i] * (float)Math.Cos((FFTLength_2 - 1.0) / FFTLength_2 * Math.PI * i);
                im[i] = fr[i] * (float)Math.Sin(-(FFTLength_2 - 1.0) / FFTLength_2 * Math.PI * i);
            }
            DFT(re, im, dftout_re, dftout_im, len, -1);

            //系数对换
            for (int i = 0; i < len / 2; i++)
            {
                // Swaps the two halves so the peak that the inverse DFT puts near index 0 moves to
                // the middle.
                double tmp = dftout_re[i];
                dftout_re[i] = dftout_re[len / 2 + i];
                dftout_re[len / 2 + i] = tmp;
            }

            Array.Copy(dftout_re, 0, hn, 0, len);
        }

        /// <summary>
        /// Dot product of b with Input_Data read backwards: b[0] is paired with
        /// Input_Data[b_Lenth-1], so the newest sample is expected last.
        /// </summary>
        private double Real_Time_FIR_Filter(double[] b, int b_Lenth, double[] Input_Data)
        {
            double x = 0;
            int i;
            for (i = 0; i < b_Lenth; i++)
            {
                x += b[i] * Input_Data[b_Lenth - 1 - i];
            }
            return x;
        }

        /// <summary>
        /// Marked obsolete with error set to true, so the compiler rejects any call to this method.
        /// </summary>
        [Obsolete("该方法已弃用，请使用 CalcGainPhaseParallel 代替。", true)]
        public static void CalcGainPhase(ref double[] hn, int fs, int star, int stop, int xnum,
            ref double[] gain, ref double[] phase)
        {
            int len = 8192;

            List<double> xFre = new List<double>();
            List<double> xGain = new List<double>();

            var ComFFT = new Complex[len];

            for (int i = 0; i < len; i++)
            {
                // Zero-pads hn into 8192 complex points; taps beyond 8192 are ignored.
                ComFFT[i] = new Complex(i < hn.Length ? hn[i] : 0, 0);
            }

            FFT(ComFFT, len, false);

            double xst, xgap;
            xst = Math.Log10(star);
            xgap = (Math.Log10(stop) - xst) / xnum;

            for (int i = 0; i < len; i++)
            {
                //进行精确化求曲线拟合
                double f = (i == 0) ? 1 : (fs * i / len);
                if (f > 30000) break;
                // The bin's log frequency expressed as an index on the xnum-step grid, which then
                // becomes the bin's Real part, with its power in dB as Imag.
                double l10 = (Math.Log10(f) - xst) / xgap;
                double xx = ComFFT[i].Real;
                double yy = ComFFT[i].Imag;
                ComFFT[i].Imag = 10 * Math.Log10(xx * xx + yy * yy);
                ComFFT[i].Real = l10;
            }

            Curve4Point2 fun = new Curve4Point2(ComFFT[0], ComFFT[1]);

            for (int i = 0; i <= len; i++)
            {
                //插值，添加下一个
                fun.AddPoint(ComFFT[i + 2]);

                int k0 = (int)fun.P1.Real;          //起始就+1了
                int k1 = (int)fun.P2.Real;
                int k = k0 + 1;
                for (; k <= k1; k++)
                {
                    if (k < 0) continue;
                    if (k > fun.P1.Real && k < (fun.P1.Real + 0.1))
                    {
                        gain[k] = fun.P1.Imag; phase[k] = 0;
                    }
                    else if (k<fun.P2.Real && k > (fun.P2.Real - 0.1))
                    {
                        gain[k] = fun.P2.Imag; phase[k] = 0;
                    }
                    else
                    {
                        double pmin = 0.0;
                        double pmax = 1.0;
                        Complex interX;
                        double lx;
                        do
                        {
                            // Bisects the curve parameter until the interpolated x lands within
                            // 1e-9 above the integer grid index k.
                            double pmid = (pmin + pmax) / 2;
                            interX = fun.InterpolateCardinalSpline(pmid);
                            lx = interX.Real;
                            if (lx > k) pmax = pmid;
                            else pmin = pmid;
                        } while ((lx < k) || (lx > (k + 0.000000001)));
                        gain[k] = interX.Imag; phase[k] = 0;
                    }
                }
                if (k > xnum) break;
            }
        }

        [Obsolete("该方法已弃用，请使用 CalcGainPhaseParallel 代替。", false)]
        public static void CalcGainPhaseAnyW(ref double[] hn, int fs, int star, int stop, int xnum, ref double[] gain, ref double[] phase)
        {
            // The points are log-spaced: f_k = 10^(log10(star) + k·step) for k = 0..xnum, so gain
            // and phase need xnum + 1 entries. Example: star = 20, stop = 20000 and xnum = 300
            // give step = 0.01, f_100 = 200 Hz and f_300 = 20000 Hz.
            double p0 = Math.Log10(star);
            double step = (Math.Log10(stop) - p0) / xnum;

            //计算小数点延时
            double group_delay = CalcDelay(hn, fs);

            Complex complex = new Complex();
            int N = hn.Length;
            for (int k = 0; k <= xnum; k++)
            {
                //f、w：频率量纲转换
                double f = Math.Pow(10, p0 + step * k);
                // Radians per sample; the sum below is H(e^{jw}) = Σ h[i]·e^{-jwi}.
                double w = 2 * Math.PI * f / fs;//映射到 0 ~2π
                //sin，cos的输入变量是弧度/radiu

                complex.Set(0, 0);
                for (int i = 0; i < N; ++i)          //信号值
                {
                    complex += new Complex(Math.Cos(w * i), -Math.Sin(w * i)) * hn[i];//乘以e^jwn					
                }

                // Subtracting whf adds back 2πf·delay, which removes the linear phase of a peak at
                // index delay·fs. The result is not rewrapped into ±π.
                double whf = -2 * Math.PI * f * group_delay;

                gain[k] = Math.Log10(complex.Modul) * 20;
                phase[k] = complex.Angle - whf;
            }
        }

        /// <summary>
        /// 多线程计算幅度和相位
        /// </summary>
        public static void CalcGainPhaseParallel(ref double[] hn, int fs, int star, int stop, int xnum, ref double[] gain, ref double[] phase)
        {
            // 使用局部变量提高访问速度
            double[] Hn = hn;
            // Lambdas cannot capture ref parameters, so the arrays are copied into locals for the
            // Parallel.For body.
            double[] Gain = gain;
            double[] Phase = phase;
            double power = Math.Log10(star);
            double step = (Math.Log10(stop) - power) / xnum;
            int N = hn.Length;

            // 预先计算群延迟
            double group_delay = CalcDelay(hn, fs);

            // 配置并行选项
            ParallelOptions parallelOptions = new ParallelOptions();
            parallelOptions.MaxDegreeOfParallelism = Environment.ProcessorCount;

            // Each k writes only gain[k] and phase[k], so the iterations share no output.
            Parallel.For(0, xnum + 1, k => {
                ProcessK(k, Hn, fs, power, step, N, Gain, Phase, group_delay);
            });
        }

        // 计算群延迟的静态方法
        private static double CalcDelay(double[] hn, int fs)
        {
            // Returns the index of the largest |h| divided by fs, in seconds. Ties keep the first
            // index, and all-zero taps give 0. Example: a peak at index 64 with fs = 48000 gives
            // about 1.33 ms.
            double max = 0;
            int maxindex = 0;
            for (int i = 0; i < hn.Length; i++)
            {
                var v = Math.Abs(hn[i]);
                if (max < v)
                {
                    max = v;
                    maxindex = i;
                }
            }
            return maxindex / (double)fs;
        }

        // 单个k值处理的静态方法
        private static void ProcessK(int k, double[] hn, int fs, double power, double step,
                                     int N, double[] gain, double[] phase, double group_delay)
        {
            // 计算频率
            double exponent = power + step * k;
            double frequency = Math.Pow(10, exponent);

            // 角频率
            double w = 2 * Math.PI * frequency / fs;

            // 计算频域响应
            double real = 0, imag = 0;
            // After i steps current_angle equals i·w, built by addition instead of multiplication.
            double current_angle = 0; // 使用累加器减少计算

            for (int i = 0; i < N; i++)
            {
                real += Math.Cos(current_angle) * hn[i];
                imag -= Math.Sin(current_angle) * hn[i];
                current_angle += w;
            }

            // 计算幅度和相位
            double magnitude = Math.Sqrt(real * real + imag * imag);
            // Atan2 gives a value in (-π, π]; after compensation the phase can leave that range.
            double phase_angle = Math.Atan2(imag, real);

            // 补偿群延迟
            double compensation = -2 * Math.PI * frequency * group_delay;

            // 写入结果
            gain[k] = 20 * Math.Log10(magnitude);
            // A magnitude of exactly 0 makes the gain -∞ dB, since Math.Log10(0) returns negative
            // infinity.
            phase[k] = phase_angle - compensation;
        }

        // 计算特定W频率下的增益
        public static Complex CalcGainPhaseAtW(ref double[] hn, double ω)
        {
            // ω is in radians per sample. Returns the complex response Σ h[i]·e^{-jωi}; hn is only
            // read.
            Complex value = new Complex();

            int N = hn.Length;

            for (int i = 0; i < N; i++)
            {
                value += new Complex(Math.Cos(ω * i), -Math.Sin(ω * i)) * hn[i];//乘以e^jwn					
            }

            return value;
        }

        /// <summary>
        /// 保留用作升级维护、算法更新
        /// </summary>
        public static void CalcHn(ref double[] hn, int fs, List<FilterBase> Filters)
        {
            // DftOut stores, for each bin, dB in Real and phase in Imag. IIR and raised-cosine
            // contributions are added in that log form, then converted to a rectangular spectrum
            // and inverse-transformed.
            int L = hn.Length;
            double _L = 1.0 / L;
            Complex[] StackOut = new Complex[L];
            Complex[] DftOut = new Complex[L];

            // The target delay in seconds is L/2 - 1 samples. Example: L = 1024 and fs = 48000
            // give about 10.65 ms.
            double group = (L / 2 - 1) / (double)fs;
            bool PhaseLinear = true;
            // CalcFandW is called on every FilterRcosine before the magnitude loop asks it for
            // CalcMageAtW.
            for (int i = 0; i < Filters.Count(); i++)
            {
                if (Filters[i] is FilterRcosine _F)
                {
                    _F.CalcFandW();
                }
            }

            for (int i = 0; i < L; i++)
            {
                DftOut[i] = new Complex();
                StackOut[i] = new Complex();
            }
            //附加增益G表
            for (int i = 0; i < L; i++)
            {
                // d is the bin frequency as a fraction of fs, so w runs from 0 up to just under 2π
                // across all L bins.
                double d = i * _L;// fs / N;
                double w = 2 * Math.PI * d;
                double iirDealy = 0, firDeal = 0;
                for (int j = 0; j < Filters.Count; j++)
                {
                    if (Filters[j].enable == 0) continue;
                    if (Filters[j] is FilterIIR f)
                    {
                        // Each enabled IIR filter adds its gain in dB and subtracts its angle from
                        // the bin's phase.
                        var v = WaveFltr.CalcMageAtW(w, f.ABdsp_.a, f.ABdsp_.b);
                        iirDealy += Math.Log10(v.Modul) * 20;
                        firDeal -= v.Angle;
                    }
                }
                DftOut[i] += new Complex(iirDealy, firDeal);
            }

            for (int j = 0; j < (L + 1) / 2; j++)
            {
                // x is log2 of the bin frequency in Hz; for j = 0 it is -∞.
                double x = Math.Log(j * _L * fs, 2);//去对数
                double mage = 0, phase = 0;

                for (int i = 0; i < Filters.Count; i++)
                {
                    if (Filters[i].enable == 0) continue;
                    {
                        if (Filters[i] is FilterRcosine p)
                        {
                            mage += p.CalcMageAtW(x);
                        }
                    }
                }
                DftOut[j] += new Complex(mage, phase);
                // The raised-cosine dB is mirrored to L-j-1.
                DftOut[L - j - 1] += new Complex(mage, phase);
            }

            //DftOut合成总增益的对数体系
            if (PhaseLinear)
                for (int i = 0; i < L; i++)
                {
                    double hz = i * _L * fs;
                    double phase = 0;
                    phase += DftOut[i].Imag;
                    phase += -2 * Math.PI * hz * group;
                    // Wraps the phase into [-π, π] after adding the linear term -2π·hz·group.
                    phase %= 2.0 * Math.PI;
                    if (phase > Math.PI) phase -= 2.0 * Math.PI;
                    if (phase < -Math.PI) phase += 2.0 * Math.PI;
                    // Converts dB to linear with 10^(dB/20); ToCartesian is then applied to the
                    // (magnitude, phase) pair.
                    DftOut[i].Real = Math.Pow(10, DftOut[i].Real * 0.05);
                    DftOut[i].Imag = PhaseLinear ? phase : 0f;
                    DftOut[i] = DftOut[i].ToCartesian();
                }

            //实虚小逆变换
            DFT(DftOut, StackOut, L, -1);

            // PhaseLinear is set to true above, so this half swap is skipped; the linear phase
            // term has already placed the peak.
            if (!PhaseLinear)
                for (int i = 0; i < L / 2; i++)
                {
                    Complex mid = StackOut[i];
                    StackOut[i] = StackOut[L / 2 + i];//系数对换
                    StackOut[L / 2 + i] = mid;
                }

            for (int i = 0; i < L; i++)
            {
                // Only the real part of the inverse DFT becomes the taps.
                hn[i] = StackOut[i].Real;
            }
        }

        #region 计算系数

        /// <summary>
        /// 此方法计算时，小数点延时会导致相位误差，用于存储量化后的数据
        /// </summary>
        public static void CalcHn(ref double[] hn, int fs, FirDescribe[] p)
        {
            // p must have at least five entries: p[0..3] set gains at the breakpoints and p[4]
            // adds an edge response. hn's length sets the DFT size L.
            int L = hn.Length;//fftlen
            double[] HzDft = new double[L];
            double[] DftIN_Re = new double[L];
            double[] DftIN_Im = new double[L];
            double[] DftOut_Re = new double[L];
            double[] DftOut_Im = new double[L];
            // Breakpoints in natural log of Hz. The curve is 0 dB below 465 Hz, ramps to p[0].gain
            // by 840 Hz and stays flat to 1580 Hz, and the same pattern continues for p[1], p[2]
            // and p[3]. A disabled entry contributes 0 dB.
            double[] plotF0 = new double[8]
            {
                Math.Log(465),
                Math.Log(840),
                Math.Log(1580),
                Math.Log(1780),
                Math.Log(4200),
                Math.Log(6090),
                Math.Log(10000),
                Math.Log(14250)
            };
            double[] plotDB = new double[8]
            {
                0.0,
                p[0].enable == 0 ? 0.0f : p[0].gain,
                p[0].enable == 0 ? 0.0f : p[0].gain,
                p[1].enable == 0 ? 0.0f : p[1].gain,
                p[1].enable == 0 ? 0.0f : p[1].gain,
                p[2].enable == 0 ? 0.0f : p[2].gain,
                p[2].enable == 0 ? 0.0f : p[2].gain,
                p[3].enable == 0 ? 0.0f : p[3].gain
            };
            // Slopes in dB per unit of ln f for the four ramps; the flat stretches have slope 0.
            double[] plotK = new double[8]
            {
                (plotDB[1]-plotDB[0])/(plotF0[1] - plotF0[0]),
                0,
                (plotDB[3]-plotDB[2])/(plotF0[3] - plotF0[2]),
                0,
                (plotDB[5]-plotDB[4])/(plotF0[5] - plotF0[4]),
                0,
                (plotDB[7]-plotDB[6])/(plotF0[7] - plotF0[6]),
                0
            };

            if (p[0].enable == 0 && p[1].enable == 0 && p[2].enable == 0 && p[3].enable == 0 && p[4].enable == 0)
            {
                //附加算法，无增益查表系数直接生成（不启动算法）
                for (int i = 0; i < L; i++)
                    hn[i] = 0;
                // With all five entries disabled, the taps become a single 1 at the last index, a
                // pure delay of L-1 samples, and the DFT is skipped.
                hn[L - 1] = 1;
                return;
            }

            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            for (int i = 0; i < (L + 1) / 2; i++)
            {
                double hz = i / (double)L * fs;
                // For i = 0, hz = 0 and Math.Log gives -∞, which is above no breakpoint, so DC
                // gets plotDB[0] = 0 dB.
                double pp = Math.Log(hz);
                double l10;

                // Example: with p[0].gain = 6, 625 Hz lies halfway in ln f between 465 and 840 Hz,
                // so it gets 3 dB.
                if (pp > plotF0[7]) l10 = plotDB[7];
                else if (pp > plotF0[6]) l10 = plotDB[6] + (pp - plotF0[6]) * plotK[6];
                else if (pp > plotF0[5]) l10 = plotDB[5];
                else if (pp > plotF0[4]) l10 = plotDB[4] + (pp - plotF0[4]) * plotK[4];
                else if (pp > plotF0[3]) l10 = plotDB[3];
                else if (pp > plotF0[2]) l10 = plotDB[2] + (pp - plotF0[2]) * plotK[2];
                else if (pp > plotF0[1]) l10 = plotDB[1];
                else if (pp > plotF0[0]) l10 = plotDB[0] + (pp - plotF0[0]) * plotK[0];
                else l10 = plotDB[0];


                //fir合成
                


                double x = l10;
                //添加EdgeFIR
                var v = WaveFltr.CalcMageAtW(2 * Math.PI * hz / 96000, p[4].ABshow);
                // p[4]'s response is evaluated with the frequency normalised to 96000 Hz, not to
                // fs, and added in dB.
                x += Math.Log10(v.Modul) * 20;
                //removed0.5，求平方根
                double DftIn_b = Math.Pow(10, x * 0.05);//希望目标幅度频响
                HzDft[i] = HzDft[L - i - 1] = DftIn_b;                                  //对称赋值
                double nDft = DftIn_b * 1d;//额外1.0转换也可以让倒序FIR起效，先保留，以防万一;//转成相位参与系数计算，相位为线性
                double dDft = DftIn_b * 0d;
                // A real, zero-imaginary spectrum mirrored to L-i-1 gives zero-phase taps whose
                // peak sits around index 0.
                DftIN_Re[i] = DftIN_Re[L - i - 1] = nDft;
                DftIN_Im[i] = DftIN_Im[L - i - 1] = dDft;
            }

            DFTParallel(DftIN_Re, DftIN_Im, DftOut_Re, DftOut_Im, L, -1);//算实虚小逆变换
            // The half swap moves that peak to the middle, which gives a causal, roughly
            // linear-phase filter.
            for (int i = 0; i < L / 2; i++)
            {
                double vv = DftOut_Re[i];
                DftOut_Re[i] = DftOut_Re[L / 2 + i];//系数对换
                DftOut_Re[L / 2 + i] = vv;
            }

            Array.Copy(DftOut_Re, 0, hn, 0, L);
        }


        /// <summary>
        /// Fills fir.HnDsp like the FirDescribe[] overload above, except that its breakpoints are
        /// in log10 (so slopes are per decade) and it adds the para.Factor boost. Any nonzero
        /// latency, including the default 1, only resets fir and returns.
        /// </summary>
        public static void CalcHn(FilterFir fir, int fs, OutPrePara para, byte latency = 1)
        {
            FirDescribe[] p = para.FdArry;
            int L = fir.HnDsp.Length;//fftlen

            double[] HzDft = new double[L];
            double[] DftIN_Re = new double[L];
            double[] DftIN_Im = new double[L];
            double[] DftOut_Re = new double[L];
            double[] DftOut_Im = new double[L];
            double[] plotF0 = new double[8]
            {
                Math.Log10(465),
                Math.Log10(840),
                Math.Log10(1580),
                Math.Log10(1780),
                Math.Log10(4200),
                Math.Log10(6090),
                Math.Log10(10000),
                Math.Log10(14250)
            };
            double[] plotDB = new double[8]
            {
                0.0,
                p[0].enable == 0 ? 0.0f : p[0].gain,
                p[0].enable == 0 ? 0.0f : p[0].gain,
                p[1].enable == 0 ? 0.0f : p[1].gain,
                p[1].enable == 0 ? 0.0f : p[1].gain,
                p[2].enable == 0 ? 0.0f : p[2].gain,
                p[2].enable == 0 ? 0.0f : p[2].gain,
                p[3].enable == 0 ? 0.0f : p[3].gain
            };
            double[] plotK = new double[8]
            {
                (plotDB[1]-plotDB[0])/(plotF0[1] - plotF0[0]),
                0,
                (plotDB[3]-plotDB[2])/(plotF0[3] - plotF0[2]),
                0,
                (plotDB[5]-plotDB[4])/(plotF0[5] - plotF0[4]),
                0,
                (plotDB[7]-plotDB[6])/(plotF0[7] - plotF0[6]),
                0
            };
            // Boost in dB, 20·log10(ratio), applied only when Factor is enabled with ratio > 1;
            // otherwise 0.
            double[] Oc_bs = new double[2]
            {
                para.Factor.enable == 1 && para.Factor.ratio > 1 ? 20 * Math.Log10(para.Factor.ratio) : 0,
                0
            };
            // P_bs[1] = (Oc + 30)/10 is the log10 frequency where the boost has faded to 0 dB.
            // Example: ratio = 2 gives 6.02 dB and P_bs[1] ≈ 3.60, about 4 kHz.
            double[] P_bs = new double[2]
            {
                Math.Log10(1000),
                (0 - Oc_bs[0] - 30) / (-30 + 20)
            };

            if (latency != 0)
            {
                fir.Reset();
                return;
            }
            else if (p[0].enable == 0 && p[1].enable == 0 && p[2].enable == 0 && p[3].enable == 0 && p[4].enable == 0)
            {
                // With every entry disabled, the filter is kept only if the Factor boost is
                // active; otherwise ResetDelay is called and the method returns.
                if (para.Factor.enable == 0 || para.Factor.ratio <= 1)
                {
                    fir.ResetDelay();
                    return;
                }
            }

            fir.enable = 1;
            for (int i = 0; i < (L + 1) / 2; i++)
            {
                double hz = i / (double)(L) * fs;
                double pp = Math.Log10(hz);
                double l10;

                if (pp > plotF0[7]) l10 = plotDB[7];
                else if (pp > plotF0[6]) l10 = plotDB[6] + (pp - plotF0[6]) * plotK[6];
                else if (pp > plotF0[5]) l10 = plotDB[5];
                else if (pp > plotF0[4]) l10 = plotDB[4] + (pp - plotF0[4]) * plotK[4];
                else if (pp > plotF0[3]) l10 = plotDB[3];
                else if (pp > plotF0[2]) l10 = plotDB[2] + (pp - plotF0[2]) * plotK[2];
                else if (pp > plotF0[1]) l10 = plotDB[1];
                else if (pp > plotF0[0]) l10 = plotDB[0] + (pp - plotF0[0]) * plotK[0];
                else l10 = plotDB[0];

                //fir合成
                double x = l10;
                var v = WaveFltr.CalcMageAtW(2 * Math.PI * hz / 96000, p[4].ABshow);
                x += Math.Log10(v.Modul) * 20;

                //OPTFIR
                if (para.Factor.enable == 1 && para.Factor.ratio > 1)
                {
                    // The full boost applies below 1 kHz. Between log10 = 3 and P_bs[1] the value
                    // Oc - 10·pp + 30 falls linearly from Oc to 0, and above that nothing is
                    // added.
                    if (pp < P_bs[0]) x += Oc_bs[0];
                    else if (pp < P_bs[1]) { x += Oc_bs[0] + pp * -10f + 30; }
                }

                //removed0.5
                double DftIn_b = Math.Pow(10, x * 0.05);//希望目标幅度频响
                HzDft[i] = HzDft[L - i - 1] = DftIn_b;                                  //对称赋值
                double nDft = DftIn_b * 1d;//额外1.0转换也可以让倒序FIR起效，先保留，以防万一;//转成相位参与系数计算，相位为线性
                double dDft = DftIn_b * 0d;
                DftIN_Re[i] = DftIN_Re[L - i - 1] = nDft;
                DftIN_Im[i] = DftIN_Im[L - i - 1] = dDft;
            }

            // Uses the single-threaded DFT; the result is half-swapped and copied into fir.HnDsp.
            DFT(DftIN_Re, DftIN_Im, DftOut_Re, DftOut_Im, L, -1);//算实虚小逆变换
            for (int i = 0; i < L / 2; i++)
            {
                double vv = DftOut_Re[i];
                DftOut_Re[i] = DftOut_Re[L / 2 + i];//系数对换
                DftOut_Re[L / 2 + i] = vv;
            }

            Array.Copy(DftOut_Re, 0, fir.HnDsp, 0, L);

        }
        private static void Log(string txt)
        {
        }
        #endregion
    }
}
