/*
 * Defines a complex-number value type and a small holder for two screen points. Complex keeps real
 * and imaginary doubles. Each operator forwards to the matching Add, Substract, Multiply or
 * Division method, which returns a new value, while Set changes the value in place. Modulus via an
 * overflow-avoiding Hypot, squared magnitude, angle, conjugate, exponential and polar conversions
 * are computed on request. The decimal format used by ToString is one static field shared by every
 * instance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DPAM_SDK;

namespace WindowsFormsDSP
{
    public struct Complex
    {
        /// <summary>
        /// Static, so it is shared by all Complex values: setting Fmt on any one of them changes
        /// how every value prints.
        /// </summary>
        private static string fmt = "F6";
        private double real;
        private double imag;

        public double Real
        {
            get
            {
                return real;
            }

            set
            {
                real = value;
            }
        }

        public double Imag
        {
            get
            {
                return imag;
            }

            set
            {
                imag = value;
            }
        }

        public string Fmt
        {
            get
            {
                return fmt;
            }

            set
            {
                fmt = value;
            }
        }

        /// <summary>实数一半的复数构造函数（虚数为0.0的复数） </summary>
        /// <param name="dbreal">实数一半</param>
        public Complex(double dbreal) : this(dbreal, 0.0)
        {
        }
        /// <summary>用已知的实数和虚数构造一个复数。 </summary>
        /// <param name="real">实数部分</param>
        /// <param name="imag">虚数部分</param>
        public Complex(double real, double imag)
        {
            this.real = real;
            this.imag = imag;
        }
        /// <summary>已知复数的拷贝构造函数</summary>
        /// <param name="other"></param>
        public Complex(Complex other)
        {
            this.real = other.real;
            this.imag = other.imag;
        }
        /// <summary>运算符"+",对两个复数进行加法运算</summary>
        /// <param name="comp1"> 复数1</param>
        /// <param name="comp2"> 复数2</param>
        /// <returns></returns>
        public static Complex operator +(Complex comp1, Complex comp2)
        {
            return comp1.Add(comp2);
        }

        /// <summary>运算符"+"，一个复数和一个实数的运算</summary>
        /// <param name="comp1">复数</param>
        /// <param name="re">实数</param>
        /// <returns></returns>
        public static Complex operator +(Complex comp1, double re)
        {
            return comp1.Add(re);
        }
        /// <summary>运算符"-",对两个复数进行减法运算</summary>
        /// <param name="comp1">复数1</param>
        /// <param name="comp2">复数2</param>
        /// <returns></returns>
        public static Complex operator -(Complex comp1, Complex comp2)
        {
            return comp1.Substract(comp2);
        }
        /// <summary>运算符"-",一个复数和一个实数的运算</summary>
        /// <param name="comp1">复数</param>
        /// <param name="re">实数</param>
        /// <returns></returns>
        public static Complex operator -(Complex comp1, double re)
        {
            return comp1.Substract(re);
        }
        /// <summary>运算符"*",对两个复数进行乘法运算</summary>
        /// <param name="comp1">复数1</param>
        /// <param name="comp2">复数2</param>
        /// <returns></returns>
        public static Complex operator *(Complex comp1, Complex comp2)
        {
            return comp1.Multiply(comp2);
        }
        /// <summary>运算符"*",一个复数和一个实数的乘法运算</summary>
        /// <param name="comp1">复数</param>
        /// <param name="n">实数/double-type</param>
        /// <returns></returns>
        public static Complex operator *(Complex comp1, double n)
        {
            return comp1.Multiply(n);
        }
        /// <summary>运算符"/",对两个复数进行除法运算</summary>
        /// <param name="comp1"></param>
        /// <param name="comp2"></param>
        /// <returns></returns>
        public static Complex operator /(Complex comp1, Complex comp2)
        {
            return comp1.Division(comp2);
        }
        /// <summary>运算符"/",一个复数和一个实数的除法运算</summary>
        /// <param name="comp1">复数</param>
        /// <param name="n">实数/double-type</param>
        /// <returns></returns>
        public static Complex operator /(Complex comp1, double n)
        {
            return comp1.Division(n);
        }
        /// <summary>运算符"==",判断两个复数值是否相等</summary>
        /// <param name="z1"></param>
        /// <param name="z2"></param>
        /// <returns></returns>
        public static bool operator ==(Complex z1, Complex z2)
        {
            // Compares both parts exactly. NaN never compares equal, so a value holding NaN is not
            // == to itself.
            return z1.real == z2.real && z1.imag == z2.imag;
        }
        /// <summary>运算符"!=",判断两个复数值是否不等</summary>
        /// <param name="z1"></param>
        /// <param name="z2"></param>
        /// <returns></returns>
        public static bool operator !=(Complex z1, Complex z2)
        {
            return z1.real != z2.real || z1.imag != z2.imag;
        }
        /// <summary>用字符串表示复数</summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Prints the signs explicitly: a non-negative real part gets a leading space, and the
            // imaginary part gets +i or -i before its magnitude. With the default F6, (1.5, -2)
            // prints as " 1.500000 -i2.000000".
            return (this.real >= 0.0 ? " " + this.real.ToString(fmt) : "-" + (-this.real).ToString(fmt)) + (this.imag >= 0.0 ? " +i" + this.imag.ToString(fmt) : " -i" + (-this.imag).ToString(fmt));
        }
        /// <summary>用字符串表示复数</summary>
        /// <param name="fmtn">小数格式，例如"F3"，小数格式不存在时使用复数的默认小数格式</param>
        /// <returns></returns>
        public string ToString(string fmtn)
        {
            // A null or empty format falls back to the shared default format.
            string formt = (string.IsNullOrEmpty(fmtn)) ? fmt : fmtn;
            return (this.real >= 0.0 ? " " + this.real.ToString(formt) : "-" + (-this.real).ToString(formt)) + (this.imag >= 0.0 ? " +i" + this.imag.ToString(formt) : " -i" + (-this.imag).ToString(formt));
        }
        /// <summary>复数与复数进行加法运算</summary>
        /// <param name="comp"></param>
        /// <returns></returns>
        public Complex Add(Complex comp)
        {
            double re = this.real + comp.real;
            double im = this.imag + comp.imag;
            return new Complex(re, im);
        }
        /// <summary>复数与实数进行加法运算</summary>
        /// <param name="re"></param>
        /// <returns></returns>
        public Complex Add(double re)
        {
            double newReal = this.real + re;
            double newImag = this.imag;
            return new Complex(newReal, newImag);
        }
        /// <summary>复数与复数进行减法运算</summary>
        /// <param name="comp"></param>
        /// <returns></returns>
        public Complex Substract(Complex comp)
        {
            double re = this.real - comp.real;
            double im = this.imag - comp.imag;
            return new Complex(re, im);
        }
        /// <summary>复数与实数进行减法运算</summary>
        /// <param name="re"></param>
        /// <returns></returns>
        public Complex Substract(double re)
        {
            double newReal = this.real - re;
            double newImag = this.imag;
            return new Complex(newReal, newImag);
        }
        /// <summary>复数与复数进行乘法运算</summary>
        /// <param name="comp"></param>
        /// <returns></returns>
        public Complex Multiply(Complex comp)
        {
            // Computes (a+bi)(c+di) = (ac-bd) + (ad+bc)i; for example, (1+2i)(3+4i) = -5+10i.
            double re = this.real * comp.real - this.imag * comp.imag;
            double im = this.real * comp.imag + this.imag * comp.real;
            return new Complex(re, im);
        }
        /// <summary>复数与实数进行乘法运算</summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public Complex Multiply(double n)
        {
            double re = this.real * n;
            double im = this.imag * n;
            return new Complex(re, im);
        }
        /// <summary>复数与实数进行除法运算</summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public Complex Division(double n)
        {
            // Dividing by 0 follows double rules and yields infinities or NaN rather than an
            // exception.
            double re = this.real / n;
            double im = this.imag / n;
            return new Complex(re, im);
        }
        /// <summary>复数与复数进行除法运算</summary>
        /// <param name="comp"></param>
        /// <returns></returns>
        public Complex Division(Complex comp)
        {
            this.Equals(comp);

            double a = this.real, b = this.imag;
            double c = comp.real, d = comp.imag;
            // Multiplies by the conjugate of the divisor and divides by its squared modulus:
            // (1+2i)/(3+4i) = (3+8)/25 + (6-4)/25 i = 0.44+0.08i. A zero divisor gives infinities
            // or NaN, not an exception.
            double re = (a * c + b * d) / (c * c + d * d);
            double im = (b * c - a * d) / (c * c + d * d);

            return new Complex(re, im);
        }
        /// <summary>替换复数值</summary>
        /// <param name="real">实数部分替换</param>
        /// <param name="imag">虚数部分替换</param>
        public void Set(double real, double imag)
        {
            // Changes the value in place. Because Complex is a struct, calling Set on a copy, such
            // as a value read from a property, leaves the original unchanged.
            this.real = real;
            this.imag = imag;
        }
        /// <summary>替换复数值</summary>
        /// <param name="other">以具体的复数为参数 </param>
        public void Set(Complex other)
        {
            this.real = other.real;
            this.imag = other.imag;
        }
        /// <summary>复数是否定义为相等（Override基类Equals(object)）</summary>
        /// <param name="obje"></param>
        /// <returns></returns>
        public override bool Equals(object obje)
        {
            if (obje == null || !(obje is Complex))
                return false;

            Complex comp = (Complex)obje;
            return this.Real == comp.Real && this.Imag == comp.Imag;
        }
        /// <summary>复数是否定义为相等</summary>
        /// <param name="comp"></param>
        /// <returns></returns>
        public bool Equals(Complex comp)
        {
            return this.Real == comp.Real && this.Imag == comp.Imag;
        }
        /// <summary>获得复数哈希值（Override基类GetHashCode()）</summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Built from the same two parts that Equals compares, so equal values hash alike.
            return this.Real.GetHashCode() ^ (this.Imag.GetHashCode() * 397);
        }
        /// <summary>计算两个实数的平方和再开平方根（避免a*a+b*b的溢出）</summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private static double Hypot(double a, double b)
        {
            // Factors out the larger magnitude so that only ratio*ratio, at most 1, is squared.
            // For 3 and 4, the ratio 0.75 gives 4 * sqrt(1.5625) = 5.
            a = Math.Abs(a);
            b = Math.Abs(b);
            double small, large;
            if (a < b)
            {
                small = a;
                large = b;
            }
            else
            {
                small = b;
                large = a;
            }
            // A zero smaller side needs no scaling; this also avoids 0/0 when both sides are zero.
            if (small == 0.0)
            {
                return large;
            }
            else if (double.IsPositiveInfinity(large) && !double.IsNaN(small))
            {
                return double.PositiveInfinity;
            }
            else
            {
                double ratio = small / large;
                return large * Math.Sqrt(1.0 + ratio * ratio);
            }
        }
        /// <summary>复数的模</summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double Abs(Complex value)
        {
            return Hypot(value.real, value.imag);
        }
        /// <summary>复数的模计算</summary>
        /// <returns></returns>
        public double Modul
        {
            get
            {
                return Complex.Abs(this);
            }
        }
        /// <summary>复数的功率</summary>
        /// <returns></returns>
        public double Power
        {
            get
            {
                // Squared modulus with no square root: 3+4i gives 25, while Modul gives 5.
                return this.real * this.real + this.imag * this.imag;
            }
        }
        /// <summary>复数的角度（反正切函数）</summary>
        /// <returns></returns>
        public double Angle
        {
            get
            {
                // Atan2 gives radians from -π to π and handles a zero real part; for example,
                // (0,1) gives π/2.
                return Math.Atan2(imag, real);
            }
        }
        /// <summary>复数的ToCartesian极坐标</summary>
        /// <returns></returns>
        public Complex ToCartesian()
        {
            // Reads the value as polar, with real as the modulus and imag as the angle in radians,
            // which undoes ToPolar: (1, π/2) gives roughly (0, 1).
            return new Complex(this.real * Math.Cos(this.imag), this.real * Math.Sin(this.imag));
        }
        /// <summary>复数的Convert to Polar极坐标</summary>
        /// <returns></returns>
        public Complex ToPolar()
        {
            // The result stores the modulus in its real part and the angle in its imaginary part,
            // so (3,4) becomes about (5, 0.9273).
            return new Complex(this.Modul, this.Angle);
        }
        /// <summary>复数的共轭</summary>
        /// <returns></returns>
        public Complex Conjugate
        {
            get
            {
                return new Complex(this.real, -this.imag);
            }
        }
        /// <summary>复数的指数</summary>
        /// <returns></returns>
        public Complex Exp
        {
            get
            {
                // Computes e^(a+bi) = e^a(cos b + i sin b); for (0, π) this is about (-1, 0).
                double e = Math.Exp(this.real);
                double are = e * Math.Cos(imag);
                double aim = e * Math.Sin(imag);
                return new Complex(are, aim);
            }
        }
        /// <summary>其模为1的单位复数</summary>
        /// <returns></returns>
        public static Complex One
        {
            get
            {
                // Each access builds a new value, so nothing done to the result affects later
                // reads.
                return new Complex(1.0);
            }
        }
        public static Complex Zero
        {
            get
            {
                return new Complex(0.0);
            }
        }
    }
    /// <summary>
    /// Stores the top-left and bottom-right corners of a main area. Both points default to (0,0),
    /// and nothing checks that mainOrg lies above and to the left of mainEnd.
    /// </summary>
    public class ConAreaLimit
    {
        /// <summary>
        /// mainOrg主区域左上角的位置坐标点
        /// mainEnd主区域右下角的位置坐标点
        /// </summary>
        public Point mainOrg, mainEnd;
        public ConAreaLimit()
        {
        }
    }
}
