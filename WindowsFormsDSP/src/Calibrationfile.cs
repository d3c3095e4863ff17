/*
 * Holds input calibration values, an optional level and an optional delay per channel, and maps
 * them to and from a byte block. The block is an optional start byte, present in the AtParaArea
 * form, followed by each channel's level float then its delay float, skipping absent values.
 * Length, ArryToData and GetBytes all walk this same layout, so they must change together.
 * ArryToData also stores each value's byte offset in its Addr, and Set copies values between
 * calibrations whose shapes may differ, reporting mismatches as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace WindowsFormsDSP
{
    /// <summary>
    /// The channel count is fixed at construction as digital plus analog. Which values each channel
    /// has depends on whoever assigns caliLevel and caliDelay.
    /// </summary>
    public class Calibration
    {
        public enum AtType
        {
            AtParaArea,
            AtGlobal
        }

        /// <summary>
        /// Left unset, it is AtParaArea, the enum's first member, so by default the start byte is
        /// expected.
        /// </summary>
        public AtType type;
        /// <summary>
        /// Byte expected at the block's first position in the AtParaArea form; GetBytes writes it
        /// and ArryToData compares against it.
        /// </summary>
        public byte start = 3;
        public CaliChan[] calichan;
        public int CountDigital { get; }
        public int CountAnalog { get; }
        /// <summary>
        /// Offset of the start byte in the array last parsed; it is assigned only in the AtParaArea
        /// form.
        /// </summary>
        private int addr;
        public int Addr { get { return addr; } }
        /// <summary>
        /// Messages from the last ArryToData call; null when nothing went wrong.
        /// </summary>
        private string error;
        public string Error { get { return error; } }

        /// <summary>
        /// One extra byte is counted for the start marker in the parameter-area form. With 2 channels that both have level and
        /// delay, the total is 1 + 2*8 = 17 bytes.
        /// </summary>
        public int Length
        {
            get
            {
                int size = type == AtType.AtParaArea ? 1 : 0;
                for (int i = 0; i < calichan.Length; i++)
                {
                    size += calichan[i].Length;
                }

                return size;
            }
        }
        /// <summary>
        /// Every channel starts with neither value, so Length is only the start byte (or 0 in the
        /// global form) until values are attached.
        /// </summary>
        public Calibration(int digital, int analog)
        {
            CountDigital = digital;
            CountAnalog = analog;
            calichan = new CaliChan[digital + analog];
            for (int i = 0; i < calichan.Length; i++)
            {
                calichan[i] = new CaliChan();
            }
        }
        /// <summary>
        /// Makes a deep copy in which each channel is cloned, so changing the copy leaves the
        /// source alone. Addr and Error are not carried over.
        /// </summary>
        public Calibration(Calibration source)
        {
            CountDigital = source.CountDigital;
            CountAnalog = source.CountAnalog;
            type = source.type;
            start = source.start;
            calichan = new CaliChan[CountDigital + CountAnalog];
            for (int i = 0; i < source.calichan.Length; i++)
            {
                calichan[i] = (CaliChan)source.calichan[i].Clone();
            }
        }
        /// <summary>
        /// Uses a flat index with two slots per channel: even indices give the level and odd
        /// indices the delay of channel Index &gt;&gt; 1. For example, Index 5 gives channel 2's
        /// delay. Returns null past the end or when that value is absent.
        /// </summary>
        public CaliValue Get(int Index)
        {
            if (calichan == null)
                return null;
            if (Index >= calichan.Length * 2)
                return null;

            if ((Index & 0x01) == 0)
                return calichan[Index >> 1].caliLevel;
            return calichan[Index >> 1].caliDelay;
        }



        /// <summary>
        /// Reads values from data starting at index and returns false if anything failed, with
        /// details in Error. A short array stops it before any value changes; a wrong start byte is
        /// reported but parsing still goes on.
        /// </summary>
        public bool ArryToData(byte[] data, int index)
        {
            bool check = true;
            error = null;
            // Length is computed from the channels' current values, so the values must be attached
            // before parsing.
            if (index + Length > data.Length)
            {
                error += string.Format("Array.Length({0}) < index({1})+ size({2})", data.Length, index, Length);
                return false;
            }

            if (type == AtType.AtParaArea)
            {
                if (data[index] != start)
                {
                    check = false;
                    error += string.Format("Array[{0}] = {1}", index, data[index]);
                }
                // Records the start byte's offset, then moves index past it to the first value.
                addr = index++;
            }

            for (int i = 0; i < calichan.Length; i++)
            {
                CaliChan cali = calichan[i];
                if (cali.caliLevel != null)
                {
                    try
                    {
                        // Reads 4 bytes in machine byte order. If the read throws, the value keeps
                        // its previous content and its four bytes are logged in hex.
                        cali.caliLevel.value = BitConverter.ToSingle(data, index);
                    }
                    catch
                    {
                        check = false;
                        error += string.Format("cali[{0}].caliLevel Array = ", i);
                        for (int j = 0; j < 4; j++)
                        {
                            error += string.Format("{0:X2} ", data[index + j]);
                        }
                    }

                    // Addr is recorded and index advanced by 4 whether or not the read worked, so
                    // later values stay at their proper offsets. In the AtParaArea form from index
                    // 0 with two full channels, the start byte is at 0, the levels at 1 and 9 and
                    // the delays at 5 and 13.
                    cali.caliLevel.Addr = (ushort)index;
                    index += 4;
                }

                if (cali.caliDelay != null)
                {
                    try
                    {
                        cali.caliDelay.value = BitConverter.ToSingle(data, index);
                    }
                    catch
                    {
                        check = false;
                        error += string.Format("cali[{0}].caliDelay Array = ", i);
                        for (int j = 0; j < 4; j++)
                        {
                            error += string.Format("{0:X2} ", data[index + j]);
                        }
                    }
                    cali.caliDelay.Addr = (ushort)index;
                    index += 4;
                }

            }
            return check;
        }

        /// <summary>
        /// Writes the layout that ArryToData reads, so the result has Length bytes; channels with
        /// no values add nothing because their GetBytes returns null.
        /// </summary>
        public byte[] GetBytes()
        {
            List<byte> d = new List<byte>();
            if (type == AtType.AtParaArea)
            {
                d.Add(start);
            }

            for (int i = 0; i < calichan.Length; i++)
            {
                var x = calichan[i].GetBytes();
                if (x != null)
                {
                    d.AddRange(x);
                }
            }
            return d.ToArray();
        }

        public override string ToString()
        {
            // Prints a header with the start byte, then one line per channel; channels with no
            // values get an empty tail.
            string rs = string.Format("Input Calibration start:{0}", start);
            for (int i = 0; i < calichan.Length; i++)
            {
                rs += string.Format("\nInput[{0}] {1}", i, calichan[i].ToString());
            }
            return rs;
        }
        /// <summary>
        /// Copies values from cs over the channel indices both have and leaves extra channels on
        /// either side untouched. tips collects count mismatches, 1-based channel numbers present
        /// on one side only, and each channel's own mismatch text. errr is always null.
        /// </summary>
        public void Set(Calibration cs, out string tips, out string errr)
        {
            tips = null;
            errr = null;

            if (cs.CountAnalog != CountAnalog)
            {
                tips += string.Format("输入补偿模拟 源={0} 目标={1}\n", cs.CountAnalog, CountAnalog);
            }
            if (cs.CountDigital != CountDigital)
            {
                tips += string.Format("输入补偿数字 源={0} 目标={1}\n", cs.CountDigital, CountDigital);
            }

            int count;
            // count is the larger channel count, so every channel on either side is visited once.
            if (cs.calichan.Length > calichan.Length)
                count = cs.calichan.Length;
            else
                count = calichan.Length;
            for (int i = 0; i < count; i++)
            {
                if (i >= cs.calichan.Length)
                {
                    tips += string.Format("  源没有输入补偿[{0}]\n", i + 1);
                }
                else if (i >= calichan.Length)
                {
                    tips += string.Format("目标没有输入补偿[{0}]\n", i + 1);
                }
                else
                {
                    string t = calichan[i].Set(cs.calichan[i]);
                    if (t != null && t != "")
                    {
                        
                        tips +=string.Format("输入补偿[{0}] {1}\n", i + 1, t);
                    }
                }

            }
        }

        public object Clone()
        {
            // Makes a deep copy through the copy constructor.
            return new Calibration(this);
        }
    }

    /// <summary>
    /// One channel's calibration: caliLevel and caliDelay are each optional, and null means the
    /// channel has no such value in the byte block.
    /// </summary>
    public class CaliChan
    {
        public CaliLevel caliLevel;
        public CaliDelay caliDelay;
        /// <summary>
        /// Counts 4 bytes per present value, so the result is 0, 4 or 8.
        /// </summary>
        public int Length
        {
            get
            {
                int size = 0;
                if (caliLevel != null)
                {
                    size += 4;
                }
                if (caliDelay != null)
                {
                    size += 4;
                }
                return size;
            }
        }
        /// <summary>
        /// Number of values present, from 0 to 2.
        /// </summary>
        public int Count
        {
            get
            {
                int count = 0;
                if (caliLevel != null)
                {
                    count += 1;
                }
                if (caliDelay != null)
                {
                    count += 1;
                }
                return count;
            }
        }
        public CaliChan()
        {
        }
        /// <summary>
        /// Clones each present value, so the copy shares no CaliValue objects with the source.
        /// </summary>
        public CaliChan(CaliChan source)
        {
            if (source.caliLevel != null)
            {
                caliLevel = source.caliLevel.Clone() as CaliLevel;
            }

            if (source.caliDelay != null)
            {
                caliDelay = source.caliDelay.Clone() as CaliDelay;
            }
        }
        /// <summary>
        /// Copies a value only when both sides have it; this channel's Addr and func stay as they
        /// were. Returns null when both channels have the same values present; otherwise it returns
        /// the mismatch notes joined with no separator.
        /// </summary>
        public string Set(CaliChan cs)
        {
            string reuslt = null;
            if (caliLevel != null)
            {
                if (cs.caliLevel == null)
                    reuslt += string.Format("源 未找到 电平补偿");
            }
            else
            {
                if (cs.caliLevel != null)
                    reuslt += string.Format("目标 未找到 电平补偿");
            }
            if (caliLevel != null && cs.caliLevel != null)
                caliLevel.value = cs.caliLevel.value;

            if (caliDelay != null)
            {
                if (cs.caliDelay == null)
                    reuslt += string.Format("源 未找到 延时补偿");
            }
            else
            {
                if (cs.caliDelay != null)
                    reuslt += string.Format("目标 未找到 延时补偿");
            }
            if (caliDelay != null && cs.caliDelay != null)
                caliDelay.value = cs.caliDelay.value;

            return reuslt;
        }
        public byte[] GetBytes()
        {
            // Returns null rather than an empty array when nothing is present. The level comes
            // before the delay, the order ArryToData reads them in.
            if (Length == 0)
                return null;

            List<byte> d = new List<byte>();
            if (caliLevel != null)
            {
                d.AddRange(BitConverter.GetBytes(caliLevel.value));
            }
            if (caliDelay != null)
            {
                d.AddRange(BitConverter.GetBytes(caliDelay.value));
            }
            return d.ToArray();
        }
        public override string ToString()
        {
            string rs = "";
            if (caliLevel != null)
            {
                rs += " " + caliLevel.ToString();
            }
            if (caliDelay != null)
            {
                rs += " " + caliDelay.ToString();
            }
            return rs;
        }

        public object Clone()
        {
            return new CaliChan(this);
        }

    }
    /// <summary>
    /// Base for one calibration number. Addr is its offset in the block last parsed, set by
    /// Calibration.ArryToData.
    /// </summary>
    public abstract class CaliValue
    {
        public FuncName func;
        public float value;
        public ushort Addr;

        public abstract string GetLable();
        /// <summary>
        /// GetFormat is a composite format string with {0} for the value and {1} for the unit; with
        /// the level format, 12.34 and dBu give 12.3dBu.
        /// </summary>
        public abstract string GetFormat { get; }
        public abstract string GetUnit { get; }


        public abstract object Clone();
    }
    public class CaliLevel : CaliValue
    {
        public CaliLevel()
        {
            func = FuncName.CalibrationLevel;
        }
        public CaliLevel(float v)
        {
            func = FuncName.CalibrationLevel;
            value = v;
        }
        public override string GetLable()
        {
            return "0dBFS =";
        }

        public override string ToString()
        {
            // Prints one decimal place: 12.34 prints as Level =12.3dBu.
            return string.Format("Level ={0:F1}dBu", value);
        }
        public override string GetFormat { get { return "{0:0.#}{1}"; } }
        public override string GetUnit { get { return "dBu"; } }
        public override object Clone()
        {
            // Shallow copy of func, value and Addr.
            return this.MemberwiseClone();
        }
    }
    public class CaliDelay : CaliValue
    {
        public CaliDelay()
        {
            func = FuncName.CalibrationDelay;
        }
        public CaliDelay(float v)
        {
            func = FuncName.CalibrationDelay;
            value = v;
        }
        public override string GetLable()
        {
            return "  Delay";
        }
        public override string ToString()
        {
            // Multiplies the value by 1000 before printing it with the mS unit: 0.0025 prints as
            // Delay =2.50mS.
            return string.Format("Delay ={0:F2}mS", value * 1000);
        }
        public override string GetFormat { get { return "{0:0.##}{1}"; } }
        public override string GetUnit { get { return "mS"; } }

        public override object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
