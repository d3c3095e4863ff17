/*
 * Provides base-10 logarithm constants and two shared Unit values, Base and LnF, built from those
 * constants, plus per-instance contour, factor and error settings with enable flags.
 */
using System;

namespace WindowsFormsDSP
{
    public class KCAM
    {
        public static double LN20= Math.Log10(20);
        public static double LN35 = Math.Log10(35);
        public static double LN180 = Math.Log10(180);
        public static double LN1000 = Math.Log10(1000);
        public static double LN4600 = Math.Log10(4600);
        public static double LN0R18 = Math.Log10(0.18);
        public static double LN0R38 = Math.Log10(0.38);
        public static double LN5R62 = Math.Log10(5.62);

        private static bool IsInit = false;
        public static Unit Base;
        public static Unit LnF;
        public Unit Contour;
        public UnitMult Factor;
        public UnitMult Error;
        public int EnContour, EnFactor, EnError;
        /// <summary>
        /// Builds Base and LnF on the first call only; both stay null until Init runs, so it must
        /// be called before either one is read.
        /// </summary>
        public static void Init()
        {
            if (IsInit)
            {
                return;
            }
            Base = new Unit(LN20, LN1000, 16.75, -0.45);
            LnF = new Unit(0, LN5R62, LN1000, LN4600);
            IsInit = true;
        }
    }
}
