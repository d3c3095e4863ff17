/*
 * Base class for one channel's parameters: a gain object whose concrete class follows GainType,
 * and an array of IIR filters sized through CountFt. The serialization members (Length, GetBytes,
 * ArryToData) and the Set hooks are virtual; here they only return 0 or null, or clear their
 * outputs. Clone makes a deep copy through the copy constructor.
 */
using DPAM_SDK;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

/*
 * 用来存储和处理更加底层的数据
 * 会被上层调用
 */
namespace WindowsFormsDSP
{
    public class ChanPara
    {
        protected GainType gainType;//增益类型
        public GainType GainType
        {
            get { return gainType; }
            // Every assignment, even of the same type, replaces gain with a new default object and
            // loses its settings. A type other than the three handled here keeps the old gain
            // object.
            set
            {
                gainType = value;
                if (gainType == GainType.GainBasic)
                {
                    gain = new Gain();
                }
                if (gainType == GainType.GainBypass)
                {
                    gain = new GainBypass();
                }
                if (gainType == GainType.GainMultFlag)
                {
                    gain = new GainMultFlag();
                }
            }
        }

        public GainBass gain;//增益

        public FilterIIR[] FtArryIIR = null;//生成指定长度类的数组
        public int CountFt
        {
            get
            {
                if (FtArryIIR != null)
                {
                    return FtArryIIR.Length;
                }
                return 0;
            }
            set
            {
                // An unchanged count keeps the existing filters. Any other count discards them all
                // and fills in new defaults, and 0 sets the array to null. A negative count throws
                // OverflowException when the array is created.
                if (CountFt == value)
                    return;

                if (value == 0)
                {
                    FtArryIIR = null;
                    return;
                }


                FtArryIIR = new FilterIIR[value];
                for (int i = 0; i < value; i++)
                {
                    FtArryIIR[i] = new FilterIIR();
                }
            }
        }

        public virtual int Length
        {
            get
            {
                return 0;
            }
        }

        public ChanPara()
        {

        }
        /// <summary>
        /// Copies gain and filters deeply; para.gain must not be null. A source with a null filter
        /// array yields an empty array here, which CountFt still reports as 0.
        /// </summary>
        public ChanPara(ChanPara para)
        {
            gainType = para.gainType;
            gain = para.gain.Clone() as GainBass;

            FtArryIIR = new FilterIIR[para.CountFt];
            for (int i = 0; i < CountFt; i++)
            {
                FtArryIIR[i] = para.FtArryIIR[i].Clone() as FilterIIR;
            }
        }

        //把对象的值转换成一个byte数组
        public virtual byte[] GetBytes()
        {
            // The base returns null, as ArryToData below does, so callers holding a plain ChanPara
            // must handle null.
            return null;
        }
        //把数组转换成值
        public virtual List<String> ArryToData(byte[] arry, int indexer)
        {
            return null;
        }

        #region 设置
        public virtual void SetGain(object source, out string tips, out string errr)
        {
            // Each Set hook in the base only clears both outputs to null and copies nothing.
            tips = null;
            errr = null;

        }
        public virtual void SetPEQ(object source, out string tips, out string errr)
        {
            tips = null;
            errr = null;
        }
        public virtual void SetGainAndPEQ(object source, out string tips, out string errr)
        {
            tips = null;
            errr = null;
        }
        public virtual void SetLimitAndDamp(object source, out string tips, out string errr)
        {
            tips = null;
            errr = null;
        }
        public virtual void Set(object source, out string tips, out string errr)
        {
            tips = null;
            errr = null;
        }
        #endregion
        //===========================================
        public virtual object Clone()
        {
            // Constructs a plain ChanPara, so a subclass that does not override this clones to the
            // base type and loses its own fields.
            return new ChanPara(this);
        }
    }
}
