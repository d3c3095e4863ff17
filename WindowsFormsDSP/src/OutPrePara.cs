/*
 * Holds one pre-output channel: a gain block and an IIR filter bank from ChanPara, optional FIR
 * description entries, an optional pair of loudness contour and zoom factor, and an optional FIR
 * filter. GetBytes, ArryToData, ToString and Length all walk these parts in the same order with
 * the same fixed sizes, so a change to one must be matched in the others. SetGain, SetPEQ and Set
 * copy values from another OutPrePara into this channel's existing parts. They report a type
 * mismatch or a shortage of filters instead of resizing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WindowsFormsDSP
{
    public class OutPrePara : ChanPara
    {
        public FirDescribeSimp[] FdArry;
        /// <summary>
        /// Slot 0 holds the contour and slot 1 the zoom factor, and the Contour and Factor getters
        /// read those slots by position.
        /// </summary>
        public FilterBase[] FmArry;
        public FilterFir fir;
        #region 参数获取接口
        /// <summary>
        /// 响度补偿
        /// </summary>
        public FilterLFContour Contour { get { return FmArry == null ? null : FmArry[0] as FilterLFContour; } }
        /// <summary>
        /// 缩放因子
        /// </summary>
        public FilterZoomFactor Factor { get { return FmArry == null ? null : FmArry[1] as FilterZoomFactor; } }
        public int CountFD { get { return FdArry == null ? 0 : FdArry.Length; } }
        public int CountFM
        {
            get { return FmArry == null ? 0 : FmArry.Length; }
            // The setter acts only for the value 2, and only when the count differs, building a
            // fresh contour and zoom factor. Any other value, including 0, is ignored, so the pair
            // cannot be removed this way.
            set
            {
                if (value == CountFM) { return; }
                if (value != 2) { return; }
                FmArry = new FilterBase[] { new FilterLFContour(), new FilterZoomFactor() };
            }
        }
        /// <summary>
        /// Default centre values that ResetIIR assigns by filter index. There are eight entries.
        /// </summary>
        public static readonly float[] F0 = new float[]
        { 32, 50, 80, 125, 200, 320, 500, 800 };
        #endregion
        /// <summary>
        /// Must match GetBytes: 20 bytes per IIR filter, 6 per FIR description, 10 for the contour
        /// and 6 for the zoom factor. For example, eight IIR filters with both contour and factor,
        /// and with no FIR descriptions or FIR, add 160 + 16 bytes to the gain's length.
        /// </summary>
        public override int Length { get { return gain.Length + 20 * CountFt + 6 * CountFD + // PEQ   Part 
                        ( Contour == null ? 0 : 10 ) + ( Factor == null ? 0 : 6 ) + // CORX  Part
                        ( fir == null ? 0 : fir.Length ); } }
        #region 构造函数
        public OutPrePara() { }
        public OutPrePara(OutPrePara para)
        {
            gainType = para.gainType;
            gain = para.gain.Clone() as GainBass;

            FtArryIIR = new FilterIIR[para.CountFt];
            for (int i = 0; i < CountFt; i++)
            {
                FtArryIIR[i] = para.FtArryIIR[i].Clone() as FilterIIR;
            }
            if (para.CountFD > 0)
            {
                FdArry = new FirDescribeSimp[para.CountFD];
                for (int i = 0; i < CountFD; i++)
                {
                    FdArry[i] = para.FdArry[i].Clone() as FirDescribeSimp;
                }
            }
            // Set before the slots are filled, so that FmArry exists to receive the clones.
            CountFM = para.CountFM;
            if (para.Contour != null)
            {
                FmArry[0] = para.Contour.Clone() as FilterLFContour;
            }
            if (para.Factor != null)
            {
                FmArry[1] = para.Factor.Clone() as FilterZoomFactor;
            }
            if (para.fir != null)
            {
                fir = para.fir == null ? null : para.fir.Clone() as FilterFir;
            }
        }
        #endregion
        /// <summary>
        /// Resets every IIR filter and gives filter n the centre F0[n] with q 1.732. F0 has eight
        /// entries, so the channel must hold no more than eight filters.
        /// </summary>
        public void ResetIIR()
        {
            for (int n = 0; n < CountFt; n++)
            {
                FilterIIR peq = FtArryIIR[n];
                peq.Reset();
                peq.f0 = F0[n];
                peq.q = 1.732f;
            }
        }
        /// <summary>
        /// Writes the gain, IIR filters, FIR descriptions, contour, factor and FIR in the order
        /// ArryToData reads them.
        /// </summary>
        public override byte[] GetBytes()
        {
            List<byte> arry = new List<byte>();
            arry.AddRange(gain.GetBytes());
            for (int i = 0; i < CountFt; i++)
            { arry.AddRange(FtArryIIR[i].GetBytes()); }
            for (int i = 0; i < CountFD; i++)
            { arry.AddRange(FdArry[i].GetBytes()); }
            if (Contour != null) { arry.AddRange(Contour.GetBytes()); }
            if (Factor != null) { arry.AddRange(Factor.GetBytes()); }
            if (fir != null) { arry.AddRange(fir.GetBytes()); }
            return arry.ToArray();
        }

        /// <summary>
        /// Parses each part from indexer onward and advances by the fixed size even when a part
        /// fails, so the later parts stay aligned. Returns the errors as a list, which is empty
        /// rather than null when every part parses.
        /// </summary>
        public override List<string> ArryToData(byte[] arry, int indexer)
        {
            List<string> stampEror = new List<string>();
            if (!gain.ArryToData(arry, indexer))
            {
                stampEror.Add("gain " + gain.Error);
            }
            indexer += gain.Length;
            for (int i = 0; i < CountFt; i++)
            {
                if (!FtArryIIR[i].ArryToData(arry, indexer))
                {
                    stampEror.Add(string.Format("FtArry[{0}] {1}", i, FtArryIIR[i].Error));
                }
                indexer += 20;
            }
            for (int i = 0; i < CountFD; i++)
            {
                if (!FdArry[i].ArryToData(arry, indexer))
                {
                    stampEror.Add(string.Format("FdArry[{0}] {1}", i, FdArry[i].Error));
                }
                indexer += 6;
            }
            if (Contour != null)
            {
                if (!Contour.ArryToData(arry, indexer))
                {
                    stampEror.Add(string.Format("Contour {0}", Contour.Error));
                }
                indexer += 10;
            }
            if (Factor != null)
            {
                if (!Factor.ArryToData(arry, indexer))
                {
                    stampEror.Add(string.Format("Factor {0}", Factor.Error));
                }
                indexer += 6;
            }
            if (fir != null)
            {
                if (!fir.ArryToData(arry, indexer))
                {
                    stampEror.Add("fir " + fir.Error);
                }
                indexer += fir.Length;
            }
            return stampEror;
        }
        public override string ToString()
        {
            string stamp = string.Format("Gain   {0}", gain.ToString());
            for (int i = 0; i < CountFt; i++)
            { stamp += string.Format("\nPEQ[{0}] {1}", i, FtArryIIR[i]); }
            for (int i = 0; i < CountFD; i++)
            { stamp += string.Format("\nFirDescribe[{0}] {1}", i, FdArry[i]); }
            if (Contour != null)
            { stamp += string.Format("\nContour {0}", Contour); }
            if (Factor != null)
            { stamp += string.Format("\nFactor  {0}", Factor); }
            if (fir != null)
            { stamp += string.Format("\nFir {0}", fir); }
            return stamp;
        }
        public override void SetGain(object source, out string tips, out string errr)
        {
            tips = null;
            errr = null;
            // Reports an error for any source that is not an OutPrePara and leaves the gain
            // unchanged.
            OutPrePara para = source as OutPrePara;
            if (para == null)
            { errr = "类型不正确\n"; return; }
            gain.Set(para.gain);
        }
        public override void SetPEQ(object source, out string tips, out string errr)
        {
            tips = null;
            errr = null;

            OutPrePara para = source as OutPrePara;

            if (para == null)
            { errr += "类型不正确\n"; return; }

            List<FilterIIR> peqs = new List<FilterIIR>();
            peqs.AddRange(para.FtArryIIR);
            // Puts enabled source filters first and orders each group by rising f0. The enable
            // comparison is doubled so it outweighs the f0 term. For enable values 0 and 1,
            // enabled filters at 500 and 200 and a disabled one at 100 come out as 200, 500, 100.
            peqs.Sort((a, b) => { return b.enable.CompareTo(a.enable) * 2 + a.f0.CompareTo(b.f0); });
            // Counts the enabled source filters, to detect when this channel has too few slots.
            int acc = peqs.FindAll((a) => { return a.enable == 0x01; }).Count;

            for (int n = 0, count = CountFt; n < count; n++)
            {
                // Slot n takes the nth sorted source filter, or null once the source runs out.
                // Enabled filters beyond CountFt are not copied.
                FtArryIIR[n].Set(n < peqs.Count ? peqs[n] : null);
            }

            // For example, 10 enabled source filters going into 8 slots add this tip.
            if (CountFt < acc)
            {
                tips += "滤波器不够用\n";
            }


            // The contour, zoom factor and FIR are copied only into parts this channel already
            // has.
            FilterLFContour contour = Contour;
            if (contour != null)
            {
                contour.Set(para.Contour);
            }
            FilterZoomFactor factor = Factor;
            if (factor != null)
            {
                factor.Set(para.Factor);
            }
            FilterFir fir1 = fir;
            if (fir1 == null) { return; }
            fir1.Set(para.fir);
        }

        /// <summary>
        /// Checks the source type, then runs SetGain and SetPEQ and joins their tips and errors.
        /// </summary>
        public override void Set(object source, out string tips, out string errr)
        {
            tips = null;
            errr = null;
            OutPrePara para = source as OutPrePara;
            if (para == null)
            { errr = "数据源类型不正确\n"; return; }

            SetGain(para, out string staip, out string errt);
            tips += staip;
            errr += errt;
            SetPEQ(para, out staip, out errt);
            tips += staip;
            errr += errt;
        }

        /// <summary>
        /// Builds the copy through the copy constructor.
        /// </summary>
        public override object Clone()
        { return new OutPrePara(this); }
    }
}
