/*
 * Holds a channel whose gain block is followed by CountFt FilterRcosine entries of 24 bytes each,
 * the order that GetBytes and ArryToData use. SetNewFc spreads the filters' centre frequencies
 * evenly on a logarithmic scale between two frequencies.
 */
using System;
using System.Collections.Generic;

namespace WindowsFormsDSP
{
    public class InBPara : ChanPara
    {
        public FilterRcosine[] FtArryRcos;
        public override int Length
        {
            get { return gain.Length + 24 * CountFt; }
        }
        /// <summary>
        /// The filter count is the array length; setting a different count replaces the array with
        /// new default filters and drops earlier settings, and setting 0 makes the array null.
        /// </summary>
        public int CountFt
        {
            get
            {
                if (FtArryRcos != null)
                {
                    return FtArryRcos.Length;
                }
                return 0;
            }
            set
            {
                if (CountFt == value)
                {
                    return;
                }
                if (value == 0)
                {
                    FtArryRcos = null;
                    return;
                }
                FtArryRcos = new FilterRcosine[value];
                for (int i = 0; i < value; i++)
                {
                    FtArryRcos[i] = new FilterRcosine();
                }
            }
        }
        /// <summary>
        /// Splits log2(star)..log2(stop) into CountFt equal bands of s octaves and sets each fa to
        /// its band centre and each sa to s rounded to 0.001. Example: 20 to 20480 Hz with 10
        /// filters gives s = 1, fa[0] = 20*2^0.5 = 28.284 and fa[5] = 905.10.
        /// </summary>
        public void SetNewFc(double star, double stop)
        {
            double m0 = Math.Log(star, 2);
            double s = (Math.Log(stop, 2) - m0) / CountFt;
            for (int i = 0; i < CountFt; i++)
            {
                double m = m0 + s * (i + 0.5);
                double f = Math.Pow(2, m);
                // The rounding step grows with frequency: 0.001 below 100, 0.01 below 1000, 0.1
                // below 10000, otherwise 1; adding 0.5 before the int cast rounds halves up for
                // positive values.
                if (f < 100)
                {
                    f = (int)(f / 0.001 + 0.5) * 0.001;
                }
                else if (f < 1000)
                {
                    f = (int)(f / 0.01 + 0.5) * 0.01;
                }
                else if (f < 10000)
                {
                    f = (int)(f / 0.1 + 0.5) * 0.1;
                }
                else
                {
                    f = (int)(f / 1 + 0.5) * 1;
                }
                FtArryRcos[i].fa = (float)(f);
                FtArryRcos[i].sa = (float)((int)(s * 1 / 0.001 + 0.5) * 0.001);
            }
        }
        public override byte[] GetBytes()
        {
            List<byte> list = new List<byte>();
            list.AddRange(gain.GetBytes());
            for (int i = 0; i < CountFt; i++)
            {
                list.AddRange(FtArryRcos[i].GetBytes());
            }
            return list.ToArray();
        }

        /// <summary>
        /// Uses the same scheme as the input channel, stepping 24 bytes per filter after the gain
        /// block.
        /// </summary>
        public override List<string> ArryToData(byte[] arry, int indexer)
        {
            List<string> list = new List<string>();
            if (!gain.ArryToData(arry, indexer))
            {
                list.Add("gain " + gain.Error);
            }

            indexer += gain.Length;
            for (int i = 0; i < CountFt; i++)
            {
                if (!FtArryRcos[i].ArryToData(arry, indexer))
                {
                    list.Add(string.Format("FtHighArry[{0:D2}] {1}", i, FtArryRcos[i].Error));
                }
                indexer += 24;
            }
            return list;
        }
        public override string ToString()
        {
            string str = string.Format("Gain {0}", gain);
            for (int i = 0; i < CountFt; i++)
            {
                str += string.Format("\nHPEQ[{0}] {1}", i, FtArryRcos[i]);
            }
            return str;
        }
    }
}
