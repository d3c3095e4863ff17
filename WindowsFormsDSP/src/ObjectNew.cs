/*
 * Holds an output channel's DSP parameters and moves them between objects and a flat byte block,
 * alongside a small gain-control panel, a page key and a base parameter package. OutPutPara writes
 * its blocks in a fixed order: gain, PEQ filters, two high/low-pass filters, optional FIR, DEQ
 * filters, optional RMS limiter, shaping filters, optional peak limiter and optional damping.
 * Length, GetBytes and ArryToData all follow that order and its block sizes, so changing one means
 * changing all three. The Set family copies another OutPutPara's values into this object's
 * existing filters, fitting them into whatever slots this channel has and reporting mismatches as
 * tip text. PanelGain lays out mute, phase and volume controls and shows a MixerIn's state, while
 * ParaAreaBass holds naming, lock, mode and raw sector data for a parameter area.
 */
using SyveTro;
using DPAM_SDK;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows.Forms;

namespace WindowsFormsDSP
{
    /// <summary>
    /// 输出通道
    /// </summary>
    public class OutPutPara : ChanPara
    {
        /// <summary>
        /// Code here reads entries 0 and 1 directly, so Length, GetBytes, ArryToData, ToString and
        /// GetPEQBytes need a two-entry array. Its element type, FilterHLC1 or FilterHLC2, picks
        /// how SetPEQ lays out the PEQ slots.
        /// </summary>
        public FilterHLCBass[] FtArryHL;    //高低通滤波器
        /// <summary>
        /// A null fir, rmsl, peak or damp means that block is absent. It adds nothing to Length or
        /// GetBytes, and ArryToData skips it without moving the offset.
        /// </summary>
        public FilterFir fir;               //FIR
        public FilterDEQ[] FtArryDEQ;        //DEQ滤波器
        public LimiterRms rmsl;         //均方限幅器
        /// <summary>
        /// Sized through CountFtRms, and null when that count is zero.
        /// </summary>
        public FilterIIR[] FtArryRms;       //频响成形（均方限幅后）
        public LimiterPeak peak;        //峰值限幅
        public Damp damp;               //阻尼



        /// <summary>
        /// Byte size of the whole block as GetBytes writes it. It counts 20 bytes per PEQ and
        /// shaping filter, 36 per DEQ filter, and 18, 14 and 6 for the RMS limiter, peak limiter
        /// and damping, plus the lengths that gain, the HL filters and the FIR report. Example: 10
        /// PEQ filters, 2 shaping filters, 4 DEQ filters, all three optional blocks and no FIR give
        /// gain.Length + 200 + 40 + HL lengths + 144 + 38.
        /// </summary>
        public override int Length
        {
            get
            {
                return gain.Length + CountFt * 20 + CountFtRms * 20 + (FtArryHL[0].Length + FtArryHL[1].Length) + (fir == null ? 0 : fir.Length) + CountFtDEQ * 36
                    + (rmsl == null ? 0 : 18) + (peak == null ? 0 : 14) + (damp == null ? 0 : 6);
            }
        }

        /// <summary>
        /// Leaves every block null, so CountFtDEQ and CountFtRms read as zero until they are set.
        /// </summary>
        public OutPutPara()
        {
        }

        #region 深克隆
        /// <summary>
        /// 深克隆
        /// </summary>
        /// <returns></returns>
        public OutPutPara(OutPutPara sour)
        {
            // Counts are copied before the loops. Assigning CountFtDEQ and CountFtRms builds new
            // arrays of default filters, which the loops then overwrite with clones, so the copy's
            // DEQ and shaping filters are separate objects from the source's.
            this.gainType = sour.gainType;
            this.gain = sour.gain.Clone() as GainBass;
            this.CountFt = sour.CountFt;
            this.CountFtDEQ = sour.CountFtDEQ;
            this.CountFtRms = sour.CountFtRms;
            this.fir = sour.fir == null ? null : sour.fir.Clone() as FilterFir;
            this.rmsl = sour.rmsl == null ? null : sour.rmsl.Clone() as LimiterRms;
            this.peak = sour.peak == null ? null : sour.peak.Clone() as LimiterPeak;
            this.damp = sour.damp == null ? null : sour.damp.Clone() as Damp;
            for (int i = 0; i < CountFt; i++)
            {
                // Indexes FtArryIIR up to CountFt, so this object's array must already hold that
                // many entries when this runs.
                this.FtArryIIR[i] = sour.FtArryIIR[i].Clone() as FilterIIR;
            }
            for (int i = 0; i < CountFtDEQ; i++)
            {
                FtArryDEQ[i] = sour.FtArryDEQ[i].Clone() as FilterDEQ;
            }
            for (int i = 0; i < CountFtRms; i++)
            {
                FtArryRms[i] = sour.FtArryRms[i].Clone() as FilterIIR;
            }
            if (sour.FtArryHL == null)
            {

            }
            else
            {
                // The new array keeps the source's element type because SetPEQ tests for
                // FilterHLC1[] or FilterHLC2[] to choose its layout. A plain FilterHLCBass[] would
                // match neither test.
                if (sour.FtArryHL is FilterHLC1[])
                {
                    // hl refers to the array just stored in FtArryHL, so filling hl fills the
                    // field.
                    FilterHLCBass[] hl = FtArryHL = new FilterHLC1[2];
                    hl[0] = sour.FtArryHL[0].Clone() as FilterHLC1;
                    hl[1] = sour.FtArryHL[1].Clone() as FilterHLC1;
                }
                else if (sour.FtArryHL is FilterHLC2[])
                {
                    FilterHLCBass[] hl = FtArryHL = new FilterHLC2[2];
                    hl[0] = sour.FtArryHL[0].Clone() as FilterHLC2;
                    hl[1] = sour.FtArryHL[1].Clone() as FilterHLC2;
                }
            }
        }
        #endregion







        /// <summary>
        /// Reads as the DEQ array length, with null counted as zero.
        /// </summary>
        public int CountFtDEQ
        {
            get
            {
                if (FtArryDEQ == null)
                {
                    return 0;
                }
                return FtArryDEQ.Length;
            }
            set
            {
                // Setting the current count keeps the existing filters and their values. Any other
                // count discards them.
                if (CountFtDEQ == value)
                {
                    return;
                }
                // Zero stores null rather than an empty array. The getter and SetDEQ both treat
                // null as no DEQ filters.
                if (value == 0)
                {
                    FtArryDEQ = null;
                    return;
                }
                // Every slot gets a fresh default FilterDEQ, so growing from 4 to 6 resets all six
                // filters, not just the two new ones. A negative value throws OverflowException
                // here.
                FtArryDEQ = new FilterDEQ[value];
                for (int i = 0; i < value; i++)
                {
                    FtArryDEQ[i] = new FilterDEQ();
                }
            }
        }
        /// <summary>
        /// Works like CountFtDEQ for the shaping filters: null counts as zero, setting the same
        /// count does nothing, zero nulls the array, and any other count rebuilds it with default
        /// FilterIIR objects.
        /// </summary>
        public int CountFtRms
        {
            get
            {
                if (FtArryRms == null)
                {
                    return 0;
                }
                return FtArryRms.Length;
            }
            set
            {
                if (CountFtRms == value)
                {
                    return;
                }
                if (value == 0)
                {
                    FtArryRms = null;
                    return;
                }
                FtArryRms = new FilterIIR[value];
                for (int i = 0; i < value; i++)
                {
                    FtArryRms[i] = new FilterIIR();
                }
            }
        }

        #region > 字节串

        /// <summary>
        /// 获取字节串
        /// </summary>
        /// <returns></returns>
        public override byte[] GetBytes()
        {
            // Appends each block in the order ArryToData reads them. The result's length matches
            // Length as long as each block's GetBytes writes the size Length counts for it.
            List<byte> list = new List<byte>();
            list.AddRange(gain.GetBytes());
            for (int i = 0; i < CountFt; i++)
            {
                list.AddRange(FtArryIIR[i].GetBytes());
            }
            list.AddRange(FtArryHL[0].GetBytes());
            list.AddRange(FtArryHL[1].GetBytes());
            if (fir != null)
            {
                list.AddRange(fir.GetBytes());
            }
            for (int i = 0; i < CountFtDEQ; i++)
            {
                list.AddRange(FtArryDEQ[i].GetBytes());
            }
            if (rmsl != null)
            {
                list.AddRange(rmsl.GetBytes());
            }

            // The shaping filters sit between the RMS limiter and the peak limiter, not next to
            // the PEQ filters. ArryToData reads them at this same position.
            for (int i = 0; i < CountFtRms; i++)
            {
                list.AddRange(FtArryRms[i].GetBytes());
            }
            if (peak != null)
            {
                list.AddRange(peak.GetBytes());
            }
            if (damp != null)
            {
                list.AddRange(damp.GetBytes());
            }
            return list.ToArray();
        }
        #endregion

        #region > 数组转数据
        /// <summary>
        /// 数组转数据
        /// </summary>
        /// <param name="arry">输入通道数组</param>
        /// <param name="indexer">起始位置</param>
        /// <returns>错误信息</returns>
        public override List<string> ArryToData(byte[] arry, int indexer)
        {
            // Walks the bytes from indexer in GetBytes order. A failing sub-block adds a message
            // and parsing goes on, and the offset advances by that block's size either way so
            // later blocks stay aligned. An empty list means every sub-block's ArryToData returned
            // true.
            List<string> errstrs = new List<string>();
            if (gain.ArryToData(arry, indexer) == false)
            {
                errstrs.Add("gain " + gain.Error);
            }
            indexer += gain.Length;

            for (int i = 0; i < CountFt; i++)
            {
                if (FtArryIIR[i].ArryToData(arry, indexer) == false)
                {
                    errstrs.Add(string.Format("FtArry[{0}] {1}", i, FtArryIIR[i].Error));
                }
                // Advances by the fixed 20 bytes per PEQ filter that Length counts.
                indexer += 20;
            }
            for (int i = 0; i < 2; i++)
            {
                if (this.FtArryHL[i].ArryToData(arry, indexer) == false)
                {
                    errstrs.Add(string.Format("FtArryHL[{0}] {1}", i, FtArryHL[i].Error));
                }
                // Each HL filter advances by the Length it reports, the same term Length adds.
                indexer += this.FtArryHL[i].Length;
            }
            if (this.fir != null)
            {
                if (fir.ArryToData(arry, indexer) == false)
                {
                    errstrs.Add("fir " + fir.Error);
                }
                indexer += fir.Length;
            }
            for (int i = 0; i < CountFtDEQ; i++)
            {
                if (this.FtArryDEQ[i].ArryToData(arry, indexer) == false)
                {
                    errstrs.Add(string.Format("FtArryDEQ[{0}] {1}", i, FtArryDEQ[i].Error));
                }
                indexer += 36;
            }
            if (rmsl != null)
            {
                if (rmsl.ArryToData(arry, indexer) == false)
                {
                    errstrs.Add("rmsl " + rmsl.Error);
                }
                indexer += 18;
            }
            if (CountFtRms != 0)
            {
                for (int i = 0; i < CountFtRms; i++)
                {
                    if (FtArryRms[i].ArryToData(arry, indexer) == false)
                    {
                        errstrs.Add(string.Format("FtArryHL[{0}] {1}", i, FtArryRms[i].Error));
                    }
                    indexer += 20;
                }
            }
            if (peak != null)
            {
                if (peak.ArryToData(arry, indexer) == false)
                {
                    errstrs.Add("peak " + peak.Error);
                }
                indexer += 14;
            }
            if (damp != null)
            {
                if (damp.ArryToData(arry, indexer) == false)
                {
                    errstrs.Add("damp" + damp.Error);
                }
                indexer += 6;
            }
            return errstrs;
        }
        #endregion

        #region > 打印
        /// <summary>
        /// 打印
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Builds one line per block in GetBytes order, labelling PEQ and DEQ slots with
            // two-digit indexes such as PEQ[03]. Absent optional blocks produce no line.
            string str = string.Format("Gain {0}", gain.ToString());
            for (int i = 0; i < CountFt; i++)
            {
                str += string.Format("\nPEQ[{0:D2}] {1}", i, FtArryIIR[i]);
            }
            str += string.Format("\nHLP[0] {0}", FtArryHL[0]);
            str += string.Format("\nHLP[1] {0}", FtArryHL[1]);
            if (fir != null)
            {
                str += string.Format("\nFir {0}", fir);
            }
            for (int i = 0; i < CountFtDEQ; i++)
            {
                str += string.Format("\nDEQ[{0:D2}] {1}", i, FtArryDEQ[i]);
            }
            if (rmsl != null)
            {
                str += string.Format("\nRmsl {0}", rmsl);
            }
            for (int i = 0; i < CountFtRms; i++)
            {
                str += string.Format("\nRmslPEQ[{0}] {1}", i, FtArryRms[i]);
            }
            if (peak != null)
            {
                str += string.Format("\nPeak {0}", peak);
            }
            if (damp != null)
            {
                str += string.Format("\nDamp {0}", damp);
            }
            return str;
        }
        #endregion

        #region > 设置
        /// <summary>
        /// 设置增益
        /// </summary>
        /// <param name="source">数据块</param>
        /// <param name="tips">提示信息</param>
        /// <param name="errr">错误信息</param>
        public override void SetGain(object source, out string tips, out string errr)
        {
            // Copies only the gain. A source of another type, or null, leaves this object
            // unchanged and returns an error text.
            tips = null;
            errr = null;
            if (!(source is OutPutPara))
            {
                errr = "类型不正确\n";
                return;
            }
            OutPutPara chan = source as OutPutPara;
            this.gain.Set(chan.gain);
        }
        /// <summary>
        /// 设置均衡
        /// </summary>
        /// <param name="ptr">数据块</param>
        /// <param name="tips">提示信息</param>
        /// <param name="errr">错误信息</param>
        public override void SetPEQ(object source, out string tips, out string errr)
        {
            tips = null;
            errr = null;
            if (!(source is OutPutPara))
            {
                errr = "类型不正确\n";
                return;
            }
            OutPutPara chan = source as OutPutPara;

            // The HL element type decides the layout. With FilterHLC1, the two HL filters are
            // placed at the start and the sorted PEQ filters are packed after the slots they
            // occupy. With FilterHLC2, the PEQ filters start at slot 0. With no HL array, only the
            // FIR is copied.
            if (this.FtArryHL != null)
            {
                if (this.FtArryHL is FilterHLC1[])
                {
                    this.FtArryHL[0].Set(chan.FtArryHL[0], 0);
                    // The offset passed is the number of slots HL[0] reports as occupied after its
                    // own Set, so this call must follow the one above.
                    this.FtArryHL[1].Set(chan.FtArryHL[1], FtArryHL[0].GetOccupyCount());

                    List<FilterIIR> li = new List<FilterIIR>();
                    // Sorting this list reorders references only; the source channel's FtArryIIR
                    // keeps its order.
                    li.AddRange(chan.FtArryIIR);
                    li.Sort((FilterIIR a, FilterIIR b) =>
                    {
                        // Enabled filters sort first, and each group is ordered by rising f0.
                        // Example: a has enable 1 and f0 1000, b has enable 0 and f0 100, giving
                        // -1*2 + 1 = -1, so a comes first despite its higher frequency.
                        return b.enable.CompareTo(a.enable) * 2 + a.f0.CompareTo(b.f0);
                    });
                    int count = li.FindAll((FilterIIR a) => { return a.enable == 1; })
                        .Count;
                    int rest = this.CountFt;
                    // Number of leading PEQ slots taken by the two HL filters.
                    int index = FtArryHL[0].GetOccupyCount() + FtArryHL[1].GetOccupyCount();
                    for (int i = 0; i < rest; i++)
                    {
                        // Slots below index, and slots past the end of the sorted list, get null;
                        // each slot i from index onward takes li[i - index]. With CountFt 10 and
                        // HL filters occupying 2 and 2 slots, slots 4 to 9 take the first six
                        // sorted filters.
                        FtArryIIR[i].Set(i >= index && i - index < li.Count ? li[i - index] : null);
                    }
                    // Warns when the enabled filters do not fit. With 7 enabled, index 4 and 10
                    // slots, 11 > 10, so the seventh enabled filter is dropped.
                    if (this.CountFt < count + index)
                    {
                        tips += "滤波器不够用\n";
                    }
                }
                else if (this.FtArryHL is FilterHLC2[])
                {
                    List<FilterIIR> li = new List<FilterIIR>();
                    li.AddRange(chan.FtArryIIR);
                    li.Sort(delegate (FilterIIR a, FilterIIR b)
                     {
                         return b.enable.CompareTo(a.enable) * 2 + a.f0.CompareTo(b.f0);
                     });
                    int count = li.FindAll((FilterIIR a) => { return a.enable == 1; })
                        .Count;
                    int rest = this.CountFt;
                    for (int i = 0; i < rest; i++)
                    {
                        // Same sorted fill, but starting at slot 0; the HL filters are then set
                        // without a slot offset.
                        FtArryIIR[i].Set(i < li.Count ? li[i] : null);
                    }
                    if (this.CountFt < count)
                    {
                        tips += "滤波器不够用\n";
                    }
                    FtArryHL[0].Set(chan.FtArryHL[0]);
                    FtArryHL[1].Set(chan.FtArryHL[1]);
                }
            }
            // The FIR is copied only when this channel has one.
            fir?.Set(chan?.fir);
            //DEQ的不设置
        }

        /// <summary>
        /// 设置均衡 DEQ
        /// </summary>
        /// <param name="source">数据块</param>
        /// <param name="tips">提示信息</param>
        /// <param name="errr">错误信息</param>
        public void SetDEQ(object source, out string tips, out string errr)
        {
            // Takes a bare FilterDEQ array rather than a channel and copies pairwise up to the
            // shorter length. A 6-entry source into a 4-filter channel sets 4 filters and ignores
            // the last 2. A channel with no DEQ filters copies nothing.
            tips = null;
            errr = null;
            if (!(source is FilterDEQ[]))
            {
                errr = "类型不正确\n";
                return;
            }
            FilterDEQ[] eqData = source as FilterDEQ[];
            FilterDEQ[] feqData = this.FtArryDEQ;
            int count = feqData == null ? 0 : (eqData.Length < feqData.Length ? eqData.Length : feqData.Length);
            for (int i = 0; i < count; i++)
            {
                feqData[i].Set(eqData[i]);
            }
        }
        /// <summary>
        /// 设置增益和均衡
        /// </summary>
        /// <param name="ptr">数据块</param>
        /// <param name="tips">提示信息</param>
        /// <param name="errr">错误信息</param>
        public override void SetGainAndPEQ(object source, out string tips, out string errr)
        {
            // Runs SetGain then SetPEQ and joins their texts; adding null adds nothing, so tips
            // and errr stay null when neither step reports. A source of the wrong type yields the
            // type error twice, once from each step.
            tips = null;
            errr = null;
            string t, e;
            SetGain(source, out t, out e);
            tips += t;
            errr += e;
            SetPEQ(source, out t, out e);
            tips += t;
            errr += e;
        }
        /// <summary>
        /// 设置均方限幅阻尼
        /// </summary>
        /// <param name="source">数据块</param>
        /// <param name="tips">提示信息</param>
        /// <param name="errr">错误信息</param>
        public override void SetLimitAndDamp(object source, out string tips, out string errr)
        {
            // The same rule applies to the RMS limiter, the shaping filters, the peak limiter and
            // the damping. A presence mismatch adds a tip, and a block this channel lacks is never
            // created. A block it has is copied from the source, or reset to a new default object
            // when the source lacks it.
            tips = null;
            errr = null;
            if (!(source is OutPutPara))
            {
                errr = "类型不正确\n";
                return;
            }
            OutPutPara chan = source as OutPutPara;
            bool srcLmtRms = chan.rmsl != null;
            bool dstLmtRms = this.rmsl != null;
            if (dstLmtRms != srcLmtRms)
            {
                tips += string.Format("RMS限幅器 源={0} 目标={1}\n", srcLmtRms ? "有" : "无", dstLmtRms ? "有" : "无");
            }
            if (dstLmtRms == true)
            {
                rmsl.Set(srcLmtRms ? chan.rmsl : new LimiterRms());
            }

            srcLmtRms = chan.FtArryRms != null;
            dstLmtRms = this.FtArryRms != null;
            if (dstLmtRms != srcLmtRms)
            {
                tips += string.Format("频率成形 源={0} 目标={1}\n", srcLmtRms ? "有" : "无", dstLmtRms ? "有" : "无");
            }
            if (dstLmtRms == true)
            {
                if (srcLmtRms == true)
                {
                    // Shaping filters are ordered like the PEQ filters, enabled first and then by
                    // f0, and only the first two are copied. Both channels therefore need at least
                    // two shaping filters here, and any further target slots are left unchanged.
                    List<FilterIIR> li = new List<FilterIIR>();
                    li.AddRange(chan.FtArryRms);
                    li.Sort(delegate (FilterIIR a, FilterIIR b)
                    {
                        return b.enable.CompareTo(a.enable) * 2 + a.f0.CompareTo(b.f0);
                    });
                    FtArryRms[0].Set(li[0]);
                    FtArryRms[1].Set(li[1]);
                }
                else
                {
                    FtArryRms[0].Set(new FilterIIR());
                    FtArryRms[1].Set(new FilterIIR());
                }

            }


            srcLmtRms = chan.peak != null;
            dstLmtRms = peak != null;
            if (dstLmtRms != srcLmtRms)
            {
                tips += string.Format("峰值限幅 源={0} 目标={1}\n", srcLmtRms ? "有" : "无", dstLmtRms ? "有" : "无");
            }

            if (dstLmtRms == true)
            {
                peak.Set(srcLmtRms ? chan.peak : new LimiterPeak());
            }

            srcLmtRms = chan.damp != null;
            dstLmtRms = damp != null;
            if (dstLmtRms != srcLmtRms)
            {
                tips += string.Format("阻尼     源={0} 目标={1}\n", srcLmtRms ? "有" : "无", dstLmtRms ? "有" : "无");
            }
            if (dstLmtRms == true)
            {
                damp.Set(srcLmtRms ? chan.damp : new Damp());
            }
        }
        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="source">源数据</param>
        /// <param name="tips">提示信息</param>
        /// <param name="errr">错误信息</param>
        public override void Set(object source, out string tips, out string errr)
        {
            // Checks the type once, so a wrong source gives a single error, then applies gain,
            // PEQ, and limiter and damping in turn, gathering each step's texts. DEQ filters are
            // not copied here; they go through SetDEQ.
            tips = null;
            errr = null;
            if (!(source is OutPutPara))
            {
                errr = "数据源类型不正确\n";
                return;
            }
            OutPutPara chan = source as OutPutPara;
            string t, e;
            SetGain(chan, out t, out e);
            tips += t;
            errr += e;
            SetPEQ(chan, out t, out e);
            tips += t;
            errr += e;
            SetLimitAndDamp(chan, out t, out e);
            tips += t;
            errr += e;
        }


        /// <summary>
        /// 获取PEQ参数
        /// </summary>
        /// <returns></returns>
        public byte[] GetPEQBytes()
        {
            // Returns the leading part of GetBytes, from the gain through the FIR, leaving off the
            // DEQ, limiter, shaping and damping bytes.
            List<byte> list = new List<byte>();
            list.AddRange(gain.GetBytes());
            for (int i = 0; i < CountFt; i++)
            {
                list.AddRange(FtArryIIR[i].GetBytes());
            }
            list.AddRange(FtArryHL[0].GetBytes());
            list.AddRange(FtArryHL[1].GetBytes());
            if (fir != null)
            {
                list.AddRange(fir.GetBytes());
            }

            return list.ToArray();
        }


        #endregion

        /// <summary>
        /// 深度克隆
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Goes through the copy constructor, so the result is a new OutPutPara holding cloned
            // blocks.
            return new OutPutPara(this);
        }
    }

    /// <summary>
    /// Pairs a ButtonFuncCode with a channel number, both fixed by the constructor.
    /// </summary>
    public class PageClass
    {
        public ButtonFuncCode name;
        public int ch;
        public PageClass(ButtonFuncCode name, int ch)
        {
            this.name = name;
            this.ch = ch;
        }
    }

    /// <summary>
    /// A 113 by 65 panel with mute and phase buttons on top and a volume row beneath: decrement
    /// button, value box and increment button.
    /// </summary>
    public class PanelGain : Panel
    {

        public readonly static int TabIndexStart = 30;
        public readonly static int TabIndexStep = 5;
        public ButtonMP mute;                   //输入通道静音按钮
        public ButtonMP phase;                  //输入通道相位按钮
        ButtonNc btnNc;
        public ButtonChange btnDec;             //输入通道减音量按钮 <
        public ButtonChange btnInc;             //输入通道加音量按钮 >
        public TextBoxValue textbx;             //输入通道音量数值框

        public PanelGain()
        {
            Size = new Size(113, 65);
            this.TabStop = false;
            mute = new ButtonMP();
            phase = new ButtonMP();
            btnNc = new ButtonNc();
            btnDec = new ButtonChange();
            btnInc = new ButtonChange();
            textbx = new TextBoxValue();

            mute.Location = new Point(0, 0);
            phase.Location = new Point(59, 0);
            btnNc.Location = new Point(27, 30);
            btnDec.Location = new Point(0, 30);
            btnInc.Location = new Point(86, 30);
            // The value box sits 5 pixels below btnNc at the same x, between the two arrow
            // buttons.
            textbx.Location = new Point(27, 35);

            mute.SetColorMute(false);
            phase.SetColorPhase(false);
            mute.Text = "Mute";
            phase.Text = "  0°";
            btnDec.Text = "<";
            btnInc.Text = ">";
            Controls.Add(mute);
            Controls.Add(phase);
            Controls.Add(btnDec);
            Controls.Add(btnInc);
            Controls.Add(textbx);
            Controls.Add(btnNc);
            // With AutoSize off, the panel keeps the fixed size set above.
            this.AutoSize = false;
        }
        public void SetTabIndex(int i)
        {
            // Each panel gets a block of TabIndexStep indexes starting at TabIndexStart, so panel
            // 2 gets 40 to 44 in the order mute, phase, decrement, value box, increment. btnNc is
            // given no index.
            int s = TabIndexStart + TabIndexStep * i;
            mute.TabIndex = s;
            phase.TabIndex = s + 1;
            btnDec.TabIndex = s + 2;
            textbx.TabIndex = s + 3;
            btnInc.TabIndex = s + 4;
        }
        /// <summary>
        /// A flag value of 1 means on for both mute and phase. The gain is shown with one decimal
        /// and a dB suffix, so 6 becomes 6.0dB.
        /// </summary>
        public void Set(MixerIn mix)
        {
            mute.SetColorMute(mix.mute == 1);
            phase.SetColorPhase(mix.phase == 1);
            string str = mix.phase == 1 ? "180°" : "  0°";
            phase.Text = str;
            textbx.Text = mix.gain.ToString("0.0") + "dB";
        }
    }


    /// <summary>
    /// 参数包
    /// </summary>
    public class ParaAreaBass
    {
        public uint startBlock;
        public string name0;
        public string name1;
        public string name2;
        public string name3;
        public Locked locked;       //锁定
        public LinkTurn Link;       //连接声道
        public FuncList funcList;   //功能列表
        public ModePara modePara;   //模式参数
        public string file;         //源文件路径 保存到矩阵时使用
        public string schmemode;    //矩阵板原理图型号 型号不一致时，不从参数解析矩阵

        /// <summary>
        /// The sector image that ArrayReset zeroes in place; code here never touches cache.
        /// </summary>
        public byte[] arry;         //扇区
        public byte[] cache;

        /// <summary>
        /// 重置
        /// </summary>
        public void ArrayReset()
        {
            // Clears the file path and start block, then zeroes arry in place, keeping the same
            // array and length. With no array, only those two fields are cleared; names, cache and
            // the other members keep their values.
            file = null;
            startBlock = 0;
            if (arry == null)
            {
                return;
            }
            for (int i = 0; i < arry.Length; i++)
            {
                arry[i] = 0;
            }
        }

        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="ss">数据源</param>
        /// <param name="tips">信息</param>
        /// <param name="errr">错误</param>
        public virtual void Set(ParaAreaBass ss, out string tips, out string errr)
        {
            // Copies name3 but not name0 to name2, plus the lock state and mode parameters.
            // ss.name3 must not be null because Clone is called on it. A null locked or modePara
            // on this object skips that part. Virtual, so derived areas can copy their own members
            // too.
            tips = null;
            errr = null;
            string t = null;
            string e = null;
            name3 = ss.name3.Clone() as string;
            locked?.Set(ss.locked);

            modePara?.Set(ss.modePara, out t, out e);
            tips += t;
            errr += e;
        }
    }
}
