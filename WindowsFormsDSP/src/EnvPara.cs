/*
 * Holds one environment channel's parameters: gain, PEQ filters, FIR descriptors, an optional low
 * cut and an optional FIR. GetBytes and ArryToData handle them in the same fixed order, and Length
 * sums the same parts. The Set methods copy from another EnvPara, sorting the source PEQ filters
 * so the enabled ones come first in frequency order. EQOPtionSum keeps a list of EQOPtionOne flag
 * sets sized to a channel count, and its Set marks one chosen channel.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;

namespace WindowsFormsDSP
{
    public class EnvPara : ChanPara
    {
        /// <summary>
        /// FIR数量
        /// </summary>
        public int CountFD => FdArry == null ? 0 : FdArry.Length;
        /// <summary>
        /// 均衡参数
        /// </summary>
        public FirDescribe[] FdArry;
        /// <summary>
        /// 低切参数
        /// </summary>
        public FilterHLC2 LowCut;
        /// <summary>
        /// FIR参数
        /// </summary>
        public FilterFir fir;

        /// <summary>
        /// 数组长度
        /// </summary>
        public override int Length => gain.Length + 20 * CountFt
                                + 10 * CountFD + (LowCut == null ? 0 : LowCut.Length)
                                + (fir == null ? 0 : fir.Length);

        #region 自定义接口
        /// <summary>
        /// 缺省构造
        /// </summary>
        public EnvPara()
        {
        }
        /// <summary>
        /// 克隆函数
        /// </summary>
        /// <param name="para">源</param>
        public EnvPara(EnvPara para)
        {
            // Each part is copied through its Clone method, and a null low cut or FIR stays null.
            gainType = para.gainType;
            gain = para.gain.Clone() as GainBass;
            FtArryIIR = new FilterIIR[para.CountFt];
            for (int i = 0; i < CountFt; i++)
            {
                FtArryIIR[i] = para.FtArryIIR[i].Clone() as FilterIIR;
            }

            FdArry = new FirDescribe[para.CountFD];
            for (int i = 0; i < CountFD; i++)
            {
                FdArry[i] = para.FdArry[i].Clone() as FirDescribe;
            }
            LowCut = para.LowCut == null ? null : para.LowCut.Clone() as FilterHLC2;

            fir = para.fir == null ? null : para.fir.Clone() as FilterFir;
        }
        /// <summary>
        /// 将对象实例转换成字节数组
        /// </summary>
        /// <returns>字节数组</returns>
        public override byte[] GetBytes()
        {
            // The order is gain, PEQ filters, FIR descriptors, low cut, FIR. ArryToData reads in
            // this order, and Length counts 20 bytes per PEQ and 10 per descriptor. For example, 3
            // PEQs and 2 descriptors occupy 80 bytes after the gain.
            List<byte> dst = new List<byte>();
            dst.AddRange(gain.GetBytes());
            for (int i = 0; i < CountFt; i++)
            {
                dst.AddRange(FtArryIIR[i].GetBytes());
            }
            for (int i = 0; i < CountFD; i++)
            {
                dst.AddRange(FdArry[i].GetBytes());
            }
            if(LowCut != null)
            {
                dst.AddRange(LowCut.GetBytes());
            }
            if(fir != null)
            {
                dst.AddRange(fir.GetBytes());
            }

            return dst.ToArray();
        }

        /// <summary>
        /// 将数组转换为对象
        /// </summary>
        /// <param name="arry">字节数组</param>
        /// <param name="indexer">处理位置</param>
        /// <returns>错误信息列表</returns>
        public override List<string> ArryToData(byte[] arry, int indexer)
        {
            // A part that fails adds a message, but parsing continues and indexer still advances
            // by that part's size, so later parts keep their offsets. An empty list means success.
            List<string> dst = new List<string>();
            if (!gain.ArryToData(arry, indexer))
            {
                dst.Add("gain " + gain.Error);
            }
            indexer += gain.Length;
            for (int i = 0; i < CountFt; i++)
            {
                if (!FtArryIIR[i].ArryToData(arry, indexer))
                {
                    dst.Add($"FtArry[{i}] {FtArryIIR[i].Error}");
                }
                // Fixed 20-byte stride per PEQ filter, matching Length.
                indexer += 20;
            }
            for (int i = 0; i < CountFD; i++)
            {
                if (!FdArry[i].ArryToData(arry, indexer))
                {
                    dst.Add($"FdArry[{i}] {FdArry[i].Error}");
                }
                indexer += 10;
            }
            if(LowCut != null)
            {
                if (!LowCut.ArryToData(arry, indexer))
                {
                    dst.Add($"LowCut {LowCut.Error}");
                }
                indexer += LowCut.Length;
            }
            if (fir != null)
            {
                if (!fir.ArryToData(arry, indexer))
                {
                    dst.Add("fir " + fir.Error);
                }
                indexer += fir.Length;
            }

            return dst;
        }
        public override string ToString()
        {
            string dst = $"Gain {gain.ToString()}";
            for (int i = 0; i < CountFt; i++)
            {
                dst += $"\nPEQ[{i:D2}] {FtArryIIR[i].ToString()}";
            }
            for (int i = 0; i < CountFD; i++)
            {
                dst += $"\nFirDescribe[{i:D2}] {FdArry[i].ToString()}";
            }
            if(LowCut != null)
            {
                dst += $"\nLowCut {LowCut.ToString()}";
            }
            if(fir != null)
            {
                dst += $"\nFir {fir.ToString()}";
            }
            return dst;
        }

        public override void SetGain(object source, out string tips, out string errr)
        {
            tips = null;
            errr = null;
            if (!(source is EnvPara))
            {
                errr = "数据源类型不正确\n";
                return;
            }
            var one = source as EnvPara;
            gain.Set(one.gain);
        }
        public override void SetPEQ(object source, out string tips, out string errr)
        {
            tips = null;
            errr = null;
            if (!(source is EnvPara))
            {
                errr = "数据源类型不正确\n";
                return;
            }
            var one = source as EnvPara;
            List<FilterIIR> everyone = new List<FilterIIR>();
            everyone.AddRange(one.FtArryIIR);
            everyone.Sort((FilterIIR a, FilterIIR b) =>
            {
                // Enabled filters sort first, then by ascending f0. With CompareTo results of -1,
                // 0 or 1, the doubled enable term (±2) outweighs the f0 term (±1). For example,
                // enabled 100 and 1000 filters come in that order, ahead of every disabled one.
                return (b.enable.CompareTo(a.enable)) * 2 + a.f0.CompareTo(b.f0);
            });
            int one_ena = everyone.FindAll(a => a.enable == 1).Count;
            // If the source has more enabled filters than this channel has slots, a warning is
            // added and the enabled filters with the highest f0 are left out.
            if (CountFt < one_ena)
            {
                tips += "滤波器不够用\n";
            }
            int dstCou = CountFt;
            for (int i = 0; i < dstCou; i++)
            {
                // Slots beyond the source's filter count are set from null.
                FtArryIIR[i].Set(i < everyone.Count ? everyone[i] : null);
            }

            dstCou = CountFD;
            for (int i = 0; i < dstCou; i++)
            {
                // Descriptors are copied by index without sorting, and extra slots are set from
                // null.
                FdArry[i].Set(i < one.CountFD ? one.FdArry[i] : null);
            }
            // The low cut and the FIR block are copied only when present here; a missing one
            // is skipped.
            LowCut?.Set(one.LowCut);
            fir?.Set(one.fir);
        }
        public override void SetGainAndPEQ(object source, out string tips, out string errr)
        {
            tips = null;
            errr = null;
            SetGain(source, out var tip1, out var errr1);
            tips += tip1;
            errr += errr1;
            SetPEQ(source, out tip1, out errr1);
            tips += tip1;
            errr += errr1;
        }
        public override void Set(object source, out string tips, out string errr)
        {
            tips = null;
            errr = null;
            // This repeats the steps of SetGainAndPEQ. A wrong source type makes both SetGain and
            // SetPEQ report it, so errr holds the message twice.
            SetGain(source, out var tip1, out var errr1);
            tips += tip1;
            errr += errr1;
            SetPEQ(source, out tip1, out errr1);
            tips += tip1;
            errr += errr1;
        }



        public override object Clone()
        {
            return new EnvPara(this);
        }
        #endregion
    }


    /// <summary>
    /// 环境选项之一
    /// </summary>
    public class EQOPtionOne
    {
        public bool SumGain_, AvGain_;
        public bool SumPhase, FtPhase;
        public bool AvDelay;
    }
    /// <summary>
    /// 环境选项数组
    /// </summary>
    public class EQOPtionSum
    {
        /// <summary>
        /// With the parameterless constructor, count and index stay 0 and the list is empty.
        /// </summary>
        private int count;
        public int Count => count;
        private int index;
        public int Index => index;
        public List<EQOPtionOne> everyone = new List<EQOPtionOne>();
        public EQOPtionSum() { }
        /// <summary>
        /// Every entry gets SumGain_ set, and index -1 means no single channel is chosen.
        /// </summary>
        public EQOPtionSum(int num)
        {
            count = num;
            index = -1;
            for (int i = 0; i < num; i++)
            {
                var one = new EQOPtionOne();
                one.SumGain_ = true;
                everyone.Add(one);
            }
        }
        /// <summary>
        /// Only entry ch gets SumGain_ and AvGain_, so a ch outside 0..num-1 marks none.
        /// </summary>
        public EQOPtionSum(int num, int ch)
        {
            count = num;
            index = ch;
            for (int i = 0; i < num; i++)
            {
                var one = new EQOPtionOne();
                if (i == ch)
                {
                    one.SumGain_ = true;
                    one.AvGain_ = true;
                }
                everyone.Add(one);
            }
        }
        /// <summary>
        /// Grows the list with blank entries or trims it from the end to num, then clears all flags
        /// and sets SumGain_ and AvGain_ only on entry index. For example, Set(4, 2) leaves four
        /// entries with only [2] marked, and index -1 marks none.
        /// </summary>
        public void Set(int num, int index)
        {
            count = num;
            this.index = index;
            while (everyone.Count < num)
            {
                everyone.Add(new EQOPtionOne());
            }
            while (everyone.Count > num)
            {
                everyone.RemoveAt(everyone.Count - 1);
            }
            for (int i = 0; i < num; i++)
            {
                everyone[i].SumGain_ = i == index;
                everyone[i].SumPhase = false;
                everyone[i].AvGain_ = i == index;
                everyone[i].AvDelay = false;
                everyone[i].FtPhase = false;
            }
        }
    }
}
