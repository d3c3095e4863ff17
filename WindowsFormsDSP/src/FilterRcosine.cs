/*
 * Describes a raised-cosine equalizer band in octave space. Edge frequencies fa and fb have
 * transition widths sa and sb, and code chooses the curve shape. CalcFandW converts the edges to
 * log2 values, and CalcMageAtW then gives the gain at any log2 frequency; CalcFc gives the centre
 * of a Mesa plateau. GetParaLimit keeps the Mesa parameters mutually consistent. GetBytes and
 * ArryToData use a 24-byte record: start, flag, code, then fa, fb, sa, sb and gain as floats.
 */
using System;
using System.Text;

namespace WindowsFormsDSP
{
    public class FilterRcosine : FilterBase
    {
        public ushort code;
        /// <summary>
        /// Not serialized and not set by the constructor, so it stays 0 until CalcFc runs.
        /// </summary>
        public float fc;
        public float fa;
        public float fb;
        public float sa;
        public float sb;
        public float gain;
        /// <summary>
        /// 1 start + 1 flag + 2 code + 5 floats × 4 = 24 bytes.
        /// </summary>
        public const int Length = 6 * 4;
        private int addr;
        public int Addr
        {
            get
            {
                return addr;
            }
        }
        private string error;
        public string Error
        {
            get
            {
                return error;
            }
        }

        /// <summary>
        /// Cached values in log2 units, used by CalcMageAtW. They must be refreshed with CalcFandW
        /// after fa, fb, sa or sb change, or the curve uses the old values.
        /// </summary>
        public double Fa;
        public double Fb;
        public double Wa10;
        public double Wa05;
        public double Wb10;
        public double Wb05;

        /// <summary>
        /// Fa and Fb are the edge frequencies in octaves; for example, fa = 1024 gives Fa = 10. A
        /// non-positive fa or fb gives NaN or negative infinity. Each W*05 value is half its width,
        /// so a transition spans ±half a width around its edge.
        /// </summary>
        public void CalcFandW()
        {
            this.Fa = Math.Log(this.fa, 2);
            this.Fb = Math.Log(this.fb, 2);
            this.Wa10 = this.sa;
            this.Wa05 = this.sa * 0.5;
            this.Wb10 = this.sb;
            this.Wb05 = this.sb * 0.5;
        }

        /// <summary>
        /// Fk is a frequency in log2 units, matching Fa and Fb. Clamping Da to ±Wa05 limits the
        /// sine's argument to ±π/2, so each transition moves smoothly between 0 and gain over sa
        /// octaves and stays flat beyond. Codes not listed return 0.
        /// </summary>
        public double CalcMageAtW(double Fk)
        {
            double Dk = 0.0;
            double Da = Fk - Fa;
            double Db = Fk - Fb;
            double width;
            switch ((PEQcode)this.code)
            {
                case PEQcode.LowShelving:
                case PEQcode.HighPass:
                    {
                        // Example for LowShelving with gain 6 and sa 1: at Fk = Fa the result is 6
                        // × 0.5 = 3; at Fa + 0.5 or above, sin(π/2) = 1 gives 0; at Fa − 0.5 or
                        // below it gives 6.
                        if (Da < -this.Wa05)
                            Da = -this.Wa05;
                        if (Da > this.Wa05)
                            Da = this.Wa05;

                        width = this.Wa10;
                        Dk = this.gain * (0.5 - 0.5 * Math.Sin(Math.PI * (Da / width)));

                    }
                    break;
                case PEQcode.HighShelving:
                // Mirror of the previous case: 0 below the transition and full gain above it.
                case PEQcode.Low_Pass:
                    {
                        if (Da < -this.Wa05)
                            Da = -this.Wa05;
                        if (Da > this.Wa05)
                            Da = this.Wa05;

                        width = this.Wa10;
                        Dk = this.gain * (0.5 + 0.5 * Math.Sin(Math.PI * (Da / width)));
                    }
                    break;
                case PEQcode.Mesa:
                    {
                        if (Da < -this.Wa05)
                            Da = -this.Wa05;
                        if (Da > this.Wa05)
                            Da = this.Wa05;
                        if (Db < -this.Wb05)
                            Db = -this.Wb05;
                        if (Db > this.Wb05)
                            Db = this.Wb05;
                        // The rising edge around fa wins when the two transitions overlap.
                        // Otherwise the falling edge around fb applies, and gain holds on the
                        // plateau between them.
                        if (Fk <= Fa + Wa05)
                        {
                            double width2 = this.Wa10;
                            Dk = this.gain * (0.5 + 0.5 * Math.Sin(Math.PI * (Da / width2)));
                        }
                        else if (Fk >= Fb - Wb05)
                        {
                            width = this.Wb10;
                            Dk = this.gain * (0.5 - 0.5 * Math.Sin(Math.PI * (Db / width)));
                        }
                        else
                            Dk = this.gain;
                    }
                    break;
                case PEQcode.Peaking:
                    {
                        {
                            // Peaking clamps to the full width ±Wa10, so the cosine runs from -π
                            // to π. This gives gain at fa, half gain at ±sa/2 octaves and 0 from
                            // ±sa octaves outward.
                            if (Da < -this.Wa10)
                                Da = -this.Wa10;

                            if (Da > this.Wa10)
                                Da = this.Wa10;

                            width = this.Wa10;
                            Dk = this.gain * (0.5 + 0.5 * Math.Cos(Math.PI * (Da / width)));
                        }
                    }
                    break;
            }


            return Dk;
        }

        public HLPab ABshow = new HLPab();
        /// <summary>
        /// Left null here; nothing shown allocates it.
        /// </summary>
        public HLPab[] ABshowN;

        public FilterRcosine()
        {
            start = 1;
            enable = 0;
            code = 0;
            fa = 1000;
            sa = 1.00f;
            fb = 1000;
            sb = 1.00f;
            gain = 0;
        }

        /// <summary>
        /// fc and the cached log2 values are not written; the field order matches ArryToData.
        /// </summary>
        public override byte[] GetBytes()
        {
            byte[] buf = new byte[Length];
            buf[0] = (byte)this.start;
            buf[1] = flag;
            Array.Copy(BitConverter.GetBytes(this.code), 0, buf, 2, 2);
            Array.Copy(BitConverter.GetBytes(this.fa), 0, buf, 4, 4);
            Array.Copy(BitConverter.GetBytes(this.fb), 0, buf, 8, 4);
            Array.Copy(BitConverter.GetBytes(this.sa), 0, buf, 12, 4);
            Array.Copy(BitConverter.GetBytes(this.sb), 0, buf, 16, 4);
            Array.Copy(BitConverter.GetBytes(this.gain), 0, buf, 20, 4);
            return buf;
        }

        /// <summary>
        /// Centre of the Mesa plateau in octaves: the midpoint between fa + sa/2 and fb − sb/2.
        /// Example: fa 500, fb 2000 and sa = sb = 1 give 0.5 × (8.966 + 0.5 − 0.5 + 10.966) ≈
        /// 9.966, so fc ≈ 1000 Hz.
        /// </summary>
        public void CalcFc()
        {
            double log2fa = Math.Log(fa, 2);
            double log2fb = Math.Log(fb, 2);
            double fc = 0.5 * (log2fa + 0.5 * sa - 0.5 * sb + log2fb);
            this.fc = (float)(Math.Pow(2, fc));
        }

        public string GetName()
        {
            return FilterName.GetName(code);
        }

        public string GetNames()
        {
            return FilterName.Simple[(int)code];
        }

        /// <summary>
        /// The number of decimals for fa shrinks as it grows: 63.5 → "63.50", 250 → "250.0", 4000 →
        /// "4000".
        /// </summary>
        public override string GetBtnText()
        {
            string str;
            if (fa < 100)
            {
                str = string.Format("{0}\n{1:F2}\n{2:0.##}\n{3:0.##}", GetNames(), this.fa, this.sa, this.gain);
            }
            else if (fa < 1000)
            {
                str = string.Format("{0}\n{1:F1}\n{2:0.##}\n{3:0.##}", GetNames(), this.fa, this.sa, this.gain);
            }
            else
            {
                str = string.Format("{0}\n{1:F0}\n{2:0.##}\n{3:0.##}", GetNames(), this.fa, this.sa, this.gain);
            }

            return str;
        }

        /// <summary>
        /// Sets the base ranges first; Mesa then overrides them so that the edges and widths cannot
        /// cross each other.
        /// </summary>
        public override void GetParaLimit(FilterLimit limit)
        {
            limit.Setfc(20000, 20, 0);
            limit.Setfa(20000, 20, 0);
            limit.Setfb(20000, 20, 0);
            limit.Setsa(10, 0.1f, 0.01f);
            limit.Setsb(10, 0.1f, 0.01f);

            switch ((PEQcode)code)
            {
                case PEQcode.Mesa:
                    {
                        limit.Setgain(15, -15, 0.1f);
                        double log2 = Math.Log(20000, 2);
                        double log3 = Math.Log(20, 2);
                        double log4 = Math.Log(fa, 2);
                        double log5 = Math.Log(fb, 2);
                        // hfl is the plateau width in octaves. fc_max and fc_min are the highest
                        // and lowest plateau centres that keep the outer transitions within
                        // 20–20000 Hz, truncated to 0.01. Example: fa 500, fb 2000, sa = sb = 1
                        // gives hfl = 1, fc_max ≈ 10000 and fc_min ≈ 40.
                        double undle = log2 - sb * 0.5;
                        double hfl = log5 - log4 - sa * 0.5 - sb * 0.5;
                        float fc_max = (int)(Math.Pow(2, undle - hfl * 0.5) * 100.0) * 0.01f;
                        float fc_min = (int)(Math.Pow(2, log3 + sa * 0.5 + hfl * 0.5) * 100.0) * 0.01f;
                        limit.Setfc(fc_max, fc_min, 0);

                        // fa may rise to fb less (sa + sb)/2 octaves, and fb may fall to fa plus
                        // the same, each rounded to 0.01. In the example above both limits are
                        // 1000 Hz.
                        fc_max = (int)(Math.Pow(2, log5 - sa * 0.5 - sb * 0.5) * 100.0 + 0.5) * 0.01f;
                        limit.Setfa(fc_max, 20.0f, 0);
                        fc_min = (int)(Math.Pow(2, log4 + sa * 0.5 + sb * 0.5) * 100.0 + 0.5) * 0.01f;
                        limit.Setfb(20000.0f, fc_min, 0);

                        // Each width may grow until the plateau closes, capped at 10. In the
                        // example, sa max = 2 × (2 − 0.5) = 3.
                        fc_max = (float)(log5 - log4 - sb * 0.5) * 2.0f;
                        limit.Setsa(fc_max < 10 ? fc_max : 10, 0.1f, 0.01f);

                        fc_max = (float)(log5 - log4 - sa * 0.5) * 2.0f;
                        limit.Setsb(fc_max < 10 ? fc_max : 10, 0.1f, 0.01f);
                        break;
                    }
                case PEQcode.Low_Pass:
                    {
                        limit.Setgain(0, -30, 0.1f);
                        break;
                    }
                case PEQcode.HighPass:
                    {
                        limit.Setgain(0, -40, 0.1f);
                        break;
                    }
                default:
                    {
                        limit.Setgain(15, -15, 0.1f);
                        break;
                    }
            }
        }

        /// <summary>
        /// Looser ranges with no Mesa coupling, and fc is not set. Only gain depends on code, with
        /// the same bounds per type as GetParaLimit but a 0.01 step.
        /// </summary>
        public void GetParaLimit_Not(FilterLimit limit)
        {
            limit.Setfa(20000, 20, 0);
            limit.Setfb(20000, 20, 0);
            switch ((PEQcode)code)
            {
                case PEQcode.Low_Pass:
                    {
                        limit.Setgain(0, -30, 0.01f);
                        break;
                    }
                case PEQcode.HighPass:
                    {
                        limit.Setgain(0, -40, 0.01f);
                        break;
                    }
                default:
                    {
                        limit.Setgain(15, -15, 0.01f);
                        break;
                    }
            }

            limit.Setsa(100, 0.001f, 0.001f);
            limit.Setsb(100, 0.001f, 0.001f);
        }

        /// <summary>
        /// Same flow as the other filters: a short buffer fails without changing anything, and
        /// otherwise every field is read and a bad marker appends a 24-byte hex dump to Error. fc
        /// and the cached log2 values are not recomputed here.
        /// </summary>
        public bool ArryToData(byte[] data, int index)
        {
            bool b = true;
            this.error = null;

            if (index + Length > data.Length)
            {
                this.error += string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, FilterRcosine.Length);
                return false;
            }

            this.addr = index;
            if (data[index] != (byte)this.start)
                b = false;
            this.flag = data[index + 1];
            this.code = BitConverter.ToUInt16(data, index + 2);
            try
            {
                this.fa = BitConverter.ToSingle(data, index + 4);
            }
            catch { b = false; }

            try
            {
                this.fb = BitConverter.ToSingle(data, index + 8);
            }
            catch
            {
                b = false;
            }

            try
            {
                this.sa = BitConverter.ToSingle(data, index + 12);
            }
            catch { b = false; }

            try
            {
                this.sb = BitConverter.ToSingle(data, index + 16);
            }
            catch
            {
                b = false;
            }

            try
            {
                this.gain = BitConverter.ToSingle(data, index + 20);
            }
            catch { b = false; }
            if (b == false)
            {
                this.error += string.Format("Array[{0}] = ", index);
                for (int i = 0; i < FilterRcosine.Length; i++)
                {
                    this.error += string.Format("{0:X2} ", data[index + i]);
                }
            }
            return b;
        }

        /// <summary>
        /// Unlike the other filters' Reset, this also restores start to 1.
        /// </summary>
        public override void Reset()
        {
            start = 1;
            enable = 0;
            code = 0;
            fa = 1000;
            sa = 1.00f;
            fb = 1000;
            sb = 1.00f;
            gain = 0;
        }
    }
};
