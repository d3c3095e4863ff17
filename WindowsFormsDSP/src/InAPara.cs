/*
 * Holds one input channel's parameters: a gain block followed by CountFt IIR filters, with each
 * filter taking 20 bytes in the byte layout. GetBytes and ArryToData write and read that layout in
 * the same order. The Set methods copy gain and filter settings from another InAPara, reordering
 * the source filters before copying them.
 */
using System;
using System.Collections.Generic;

namespace WindowsFormsDSP
{
    public class InAPara : ChanPara
    {
        public InAPara() : base() { }
        /// <summary>
        /// Deep copy in which the gain and each filter are cloned, so later changes to the copy do
        /// not reach para.
        /// </summary>
        public InAPara(InAPara para)
        {
            gainType = para.gainType;
            gain = para.gain.Clone() as GainBass;
            FtArryIIR = new FilterIIR[para.CountFt];
            for (int i = 0; i < CountFt; i++)
            {
                FtArryIIR[i] = para.FtArryIIR[i].Clone() as FilterIIR;
            }
        }
        public override int Length
        {
            // Byte size of the layout; for example a channel with 10 filters takes gain.Length +
            // 200 bytes.
            get { return gain.Length + 20 * CountFt; }
        }

        public override byte[] GetBytes()
        {
            List<byte> list = new List<byte>();
            list.AddRange(gain.GetBytes());
            for (int i = 0; i < CountFt; i++)
            {
                list.AddRange(FtArryIIR[i].GetBytes());
            }
            return list.ToArray();
        }

        /// <summary>
        /// Reads the gain at indexer and then each filter 20 bytes apart, collecting one text for
        /// each block that failed; an empty list means every block parsed.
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
                if (!FtArryIIR[i].ArryToData(arry, indexer))
                {
                    list.Add(string.Format("FtArry[{0}] {1}", i, FtArryIIR[i].Error));
                }
                indexer += 20;
            }
            return list;
        }
        public override string ToString()
        {
            string str = string.Format("Gain {0}", gain.ToString());
            for (int i = 0; i < CountFt; i++)
            {
                str += string.Format("\nPEQ[{0:D2}] {1}", i, FtArryIIR[i]);
            }
            return str;
        }
        /// <summary>
        /// Copies only the gain; a source that is not an InAPara sets errr and changes nothing.
        /// </summary>
        public override void SetGain(object source, out string tips, out string errr)
        {
            tips = null;
            errr = null;
            if (!(source is InAPara))
            {
                errr = "数据源类型不正确\n";
                return;
            }
            InAPara para = source as InAPara;
            gain.Set(para.gain);
        }
        public override void SetPEQ(object source, out string tips, out string errr)
        {
            tips = null;
            errr = null;
            if (!(source is InAPara))
            {
                errr = "数据源类型不正确\n";
                return;
            }
            InAPara para = source as InAPara;
            List<FilterIIR> list = new List<FilterIIR>();
            list.AddRange(para.FtArryIIR);
            // Enabled filters (larger enable) sort first and, within equal enable, by rising f0,
            // because the doubled enable comparison outweighs a frequency comparison of -1, 0 or
            // 1.
            list.Sort((FilterIIR a, FilterIIR b) => b.enable.CompareTo(a.enable) * 2 + a.f0.CompareTo(b.f0));
            int index = list.FindAll((FilterIIR a) => a.enable == 1).Count;
            // Example: 11 enabled source filters with CountFt 10 adds the tip, and the enabled
            // filter with the highest f0 is not copied.
            if (CountFt < index)
            {
                tips = tips + "滤波器不够用\n";
            }
            int len = CountFt;
            for (int i = 0; i < len; i++)
            {
                // Target slots past the end of the source list are given null.
                FtArryIIR[i].Set(i < list.Count ? list[i] : null);
            }
            return;
        }
        /// <summary>
        /// Concatenating onto null yields an empty string, so tips and errr come back as "" rather
        /// than null when neither call reports anything.
        /// </summary>
        public override void SetGainAndPEQ(object source, out string tips, out string errr)
        {
            tips = null;
            errr = null;
            string s1, s2;
            SetGain(source, out s1, out s2);
            tips = tips + s1;
            errr = errr + s2;
            SetPEQ(source, out s1, out s2);
            tips = tips + s1;
            errr = errr + s2;
        }
        /// <summary>
        /// Runs the same two steps as SetGainAndPEQ, gain first and then the filters.
        /// </summary>
        public override void Set(object source, out string tips, out string errr)
        {
            tips = null;
            errr = null;
            string s1, s2;
            SetGain(source, out s1, out s2);
            tips = tips + s1;
            errr = errr + s2;

            SetPEQ(source, out s1, out s2);
            tips = tips + s1;
            errr = errr + s2;
        }
        public override object Clone()
        {
            InAPara para = new InAPara(this);
            return para;
        }
    }
}
