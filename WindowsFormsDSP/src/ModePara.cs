/*
 * Holds one mode's full parameter set for the DSP device and converts it to and from the device's
 * byte stream. GetBytes writes a 0x01 header byte and then the input channels, pre-output
 * channels, output channels, mixer, calibration and output-mode blocks, in that order. ArryToData
 * reads them back in the same order into parts that must already exist with the right counts,
 * because the counts come from the arrays and not from the bytes. Both methods record the total
 * size in Length. Set merges a source mode into this one channel by channel, returning mismatches
 * as tips and failures as errors, and Clone copies the parts through the copy constructor.
 */
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Text;
using static WindowsFormsDSP.Dspp25DevicArea;

namespace WindowsFormsDSP
{
    public class ModePara
    {

        /// <summary>
        /// Header byte of the stream. Both constructors set it to 0x01, and ArryToData forces it
        /// back to 0x01 when the stream holds another value.
        /// </summary>
        public byte start;
        public EnvPara[] IntEnvPart;
        public Dspp25DevicArea.DeviceChan[] DevGain;
        public ChanPara[] IntPutPart;
        public OutPrePara[] OutPrePart;
        public OutPutPara[] OutPutPart;
        public MixerBass mixer;
        public Calibration calibration;
        public DspOutMode outMode;


        ///判断模式是否存在此段数据
        public bool ExternIntEnv;
        /// <summary>
        /// When true, GetBytes, ArryToData and ToString all skip the pre-output channels, so the
        /// stream carries no pre-output section even if OutPrePart is filled.
        /// </summary>
        public bool ExternOutPre;
        /// <summary>
        /// When true, the calibration block is likewise left out of GetBytes, ArryToData and
        /// ToString.
        /// </summary>
        public bool ExternCalibration;


        /// <summary>
        /// Returns -1 until GetBytes or ArryToData has run. After that it holds the byte count the
        /// last of those calls produced or consumed.
        /// </summary>
        public int Length { get { return length; } }
        /// <summary>
        /// Each count returns 0 for a null array, so loops bounded by these counts simply skip
        /// absent sections.
        /// </summary>
        public int CountIntEnv { get { return IntEnvPart == null ? 0 : IntEnvPart.Length; } }
        public int CountDevGain { get { return DevGain == null ? 0 : DevGain.Length; } }
        public int CountIntMid { get { return IntPutPart == null ? 0 : IntPutPart.Length;  } }
        public int CountOutPre { get { return OutPrePart == null ? 0 : OutPrePart.Length; } }
        public int CountOutPut { get { return OutPutPart == null ? 0 : OutPutPart.Length; } }

        /// <summary>
        /// True as soon as any output channel reports at least one DEQ filter, and false when there
        /// are no output channels.
        /// </summary>
        public bool HasDEQ
        {
            get
            {
                if (OutPutPart == null) { return false; }
                foreach (OutPutPara para in OutPutPart)
                {
                    if (para.CountFtDEQ > 0) { return true; }
                }
                return false;
            }
        }

        int length = -1;


        public ModePara()
        {
            start = 0x01;
        }
        /// <summary>
        /// Copies the input, pre-output and output channels by cloning each element, clones the
        /// mixer and calibration, rebuilds the output mode from its code, and carries over the
        /// ExternOutPre and ExternCalibration flags. A source array that is null or empty leaves
        /// the matching array null.
        /// </summary>
        public ModePara(ModePara mode)
        {
            start = 0x01;
            if (mode.CountIntMid == 0) { IntPutPart = null; }
            else
            {
                // On a freshly built object this count is 0, so a new array is allocated whenever
                // the source has channels.
                if (CountIntMid != mode.CountIntMid) 
                { IntPutPart = new ChanPara[mode.CountIntMid]; }
                for (int i = 0; i < mode.CountIntMid; i++)
                {
                    IntPutPart[i] = mode.IntPutPart[i].Clone() as ChanPara;
                }
            }
            ExternOutPre = mode.ExternOutPre;

            if (mode.CountOutPre == 0) { OutPrePart = null; }
            else
            {
                if (CountOutPre != mode.CountOutPre) 
                { OutPrePart = new OutPrePara[mode.CountOutPre]; }
                for (int i = 0; i < CountOutPre; i++)
                {
                    OutPrePart[i] = mode.OutPrePart[i].Clone() as OutPrePara;
                }
            }

            if (mode.CountOutPut == 0) { OutPutPart = null; }
            else
            {
                if (CountOutPut != mode.CountOutPut) 
                { OutPutPart = new OutPutPara[mode.CountOutPut]; }
                for (int i = 0; i < CountOutPut; i++)
                {
                    OutPutPart[i] = mode.OutPutPart[i].Clone() as OutPutPara;
                }

            }

            if (mode.mixer != null)
            { mixer = mode.mixer.Clone() as MixerBass; }


            if (mode.calibration != null)
            { calibration = mode.calibration.Clone() as Calibration; }
            ExternCalibration = mode.ExternCalibration;
            if (mode.outMode != null)
            { outMode = new DspOutMode { Code = mode.outMode.Code }; }

            return;
        }

        /// <summary>
        /// Applies a fixed preset to the first eight IIR filters of every output channel, so each
        /// channel must hold at least eight filters or the indexing throws. Only the listed fields
        /// change, and slots 1 and 2 are the ones switched on.
        /// </summary>
        public void Userdefine()
        { 
            for (int i=0;i<CountOutPut; i++)
            {
                OutPutPart[i].FtArryIIR[0].code = 0;
                OutPutPart[i].FtArryIIR[1].code = 14;
                OutPutPart[i].FtArryIIR[2].code = 13;
                OutPutPart[i].FtArryIIR[3].code = 12;
                OutPutPart[i].FtArryIIR[4].code = 11;
                OutPutPart[i].FtArryIIR[5].code = 15;
                OutPutPart[i].FtArryIIR[6].code = 16;
                OutPutPart[i].FtArryIIR[7].code = 17;
                OutPutPart[i].FtArryIIR[0].f0 = 200;
                OutPutPart[i].FtArryIIR[0].gain = 6;
                OutPutPart[i].FtArryIIR[1].enable = 0x01;
                OutPutPart[i].FtArryIIR[1].f0 = 20;
                OutPutPart[i].FtArryIIR[1].q = 0.7f;
                OutPutPart[i].FtArryIIR[2].enable = 0x01;
                OutPutPart[i].FtArryIIR[2].f0 = 15000;
                OutPutPart[i].FtArryIIR[2].q = 0.7f;
                OutPutPart[i].FtArryIIR[3].gain = 6;
                OutPutPart[i].FtArryIIR[4].gain = 6;
            }

        }

        /// <summary>
        /// Merges ms into this mode. Channels are set pairwise up to the smaller of the two counts,
        /// and any count or type mismatch is reported in tips instead of failing. Messages from
        /// each channel are prefixed with its one-based number. For example, 4 target inputs and 6
        /// source inputs give the tip 源=6 目标=4, and only source inputs 1 to 4 are copied.
        /// </summary>
        public void Set(ModePara ms, out string tips, out string errr)
        {
            tips = null;
            errr = null;

            if (CountIntMid != ms.CountIntMid)
            { tips += string.Format("输入通道     源={0} 目标={1}\n", ms.CountIntMid, CountIntMid); }

            // Takes the smaller of the two counts, so neither array is indexed past its end.
            int offset = CountIntMid < ms.CountIntMid ? CountIntMid : ms.CountIntMid;

            for (int n = 0; n < offset; n++)
            {
                IntPutPart[n].Set(ms.IntPutPart[n], out string atip, out string aerr);
                if (!string.IsNullOrEmpty(atip))
                { tips += string.Format("输入通道{0}:\n {1}", n + 1, atip); }
                if (!string.IsNullOrEmpty(aerr))
                { errr += string.Format("输入通道{0}:\n {1}", n + 1, aerr); }
            }



            if (CountOutPut != ms.CountOutPut)
            { tips += string.Format("输出通道     源={0} 目标={1}\n", ms.CountOutPut, CountOutPut); }

            // The same pairwise rule as for the inputs applies to the output channels.
            offset = CountOutPut < ms.CountOutPut ? CountOutPut : ms.CountOutPut;

            for (int n = 0; n < offset; n++)
            {
                OutPutPart[n].Set(ms.OutPutPart[n], out string atip, out string aerr);
                if (!string.IsNullOrEmpty(atip))
                { tips += string.Format("输出通道{0}\n {1}", n + 1, atip); }
                if (!string.IsNullOrEmpty(aerr))
                { errr += string.Format("输出通道{0}\n {1}", n + 1, aerr); }
            }

            // The mixer is merged only when both sides hold the same one of the three mixer kinds.
            // The first pair in which both as-casts succeed is used. If no pair matches, the tip
            // reports both runtime types.
            MixerAB fora = ms.mixer as MixerAB;
            MixerAB mixer1 = this.mixer as MixerAB;
            MixerNM forn = ms.mixer as MixerNM;
            MixerNM mixern = this.mixer as MixerNM;
            MixerRoute mixerr = this.mixer as MixerRoute;
            MixerRoute formn = ms.mixer as MixerRoute;
            if (fora != null && mixer1 != null)
            { mixer1.Set(fora); }
            else if (forn != null && mixern != null)
            {
                mixern.Set(forn, out string mat, out string mat2);
                tips += mat;
                errr += mat2;
            }
            else if (formn != null && mixerr != null)
            { mixerr.Set(formn, out string mat, out string eat); tips += mat; errr += eat; }
            else
            { tips += string.Format("混音器/信号路由 源={0} 目标={1}\n", ms.mixer?.GetType(), mixer?.GetType()); }

            // odd marks a source calibration and even marks a target calibration. A tip is added
            // when only one side has one, and values are copied only when both do.
            bool odd = ms.calibration != null;
            bool even = this.calibration != null;
            if (odd != even)
            { tips += string.Format("输入补偿     源={0} 目标={1}\n",odd?"有":"无",even?"有":"无"); }

            if (odd && even)
            {
                calibration.Set(ms.calibration, out string mat1, out string err1);
                tips += mat1;
                errr += err1;
            }
        }
        /// <summary>
        /// Writes the 0x01 header, then the input channels, the pre-output channels unless
        /// ExternOutPre is set, the output channels, the mixer if present, the calibration unless
        /// ExternCalibration is set or it is null, and the output mode if present. ArryToData reads
        /// this same order, so the two methods must change together.
        /// </summary>
        public byte[] GetBytes()
        {
            List<byte> arry = new List<byte>();
            arry.Add(start);
            for (int i = 0; i < CountIntMid; i++)
            { arry.AddRange(IntPutPart[i].GetBytes()); }

            if (!ExternOutPre)
            {
                for (int i = 0; i < CountOutPre; i++)
                { arry.AddRange(OutPrePart[i].GetBytes()); }
            }

            for (int i = 0; i < CountOutPut; i++)
            { arry.AddRange(OutPutPart[i].GetBytes()); }

            if (mixer != null)
            { arry.AddRange(mixer.GetBytes()); }


            if (!ExternCalibration && calibration != null)
            { arry.AddRange(calibration.GetBytes()); }

            if (outMode != null)
            { arry.AddRange(outMode.GetBytes()); }

            // Caches the serialized size for Length.
            length = arry.Count;
            return arry.ToArray(); 
        }

        /// <summary>
        /// Parses arry from offset into the existing parts in GetBytes order, advancing by each
        /// part's Length. Parsing carries on past a bad part. It returns every problem found, one
        /// per line, under a header naming the part, or null when no problem was logged.
        /// </summary>
        public string ArryToData(byte[] arry, int offset)
        {
            int begin = offset;
            List<string> stampEror = new List<string>();
            start = arry[offset];
            // A header other than 0x01 is logged with the value read and then replaced.
            if (start != 0x01)
            {
                start = 0x01;
                stampEror.Add(string.Format("modePara.start = {0}", arry[offset]));
            }


            offset += 1;

            for (int i = 0; i < CountIntMid; i++)
            {
                List<string> por = IntPutPart[i].ArryToData(arry, offset);
                if (por != null && por.Count > 0)
                {
                    stampEror.Add(string.Format("IntMidPart[{0}]", i));
                    stampEror.AddRange(por);
                }
                // Advances by the channel's own size so the next part starts where this one ended.
                offset += IntPutPart[i].Length;
            }
            for (int i = 0; i < CountOutPre && !ExternOutPre; i++)
            {
                List<string> por = OutPrePart[i].ArryToData(arry, offset);
                if (por != null && por.Count > 0)
                {
                    stampEror.Add(string.Format("PreOutPart[{0}]", i));
                    stampEror.AddRange(por);
                }
                offset += OutPrePart[i].Length;

            }
            for (int i = 0; i < CountOutPut; i++)
            {
                List<string> por = OutPutPart[i].ArryToData(arry, offset);
                if (por != null && por.Count > 0)
                {
                    stampEror.Add(string.Format("OutPart[{0}]", i));
                    stampEror.AddRange(por);
                }
                offset += OutPutPart[i].Length;
            }
            if (mixer != null)
            {
                if (!mixer.ArryToData(arry, offset))
                {
                    // The label mixerNxM is used whatever the mixer's type.
                    stampEror.Add(string.Format("mixerNxM {0}", mixer.Error));
                }
                offset += mixer.Length;
            }

            if (!ExternCalibration && calibration != null)
            {
                // The size is taken before parsing, and the offset moves by it even when parsing
                // fails.
                int len = calibration.Length;
                if (!calibration.ArryToData(arry, offset))
                {
                    stampEror.Add(string.Format("calibration {0}", calibration.Error));
                }
                offset += len;
            }
            if (outMode != null)
            {
                // The output-mode block is always taken as 2 bytes.
                int len = 2;
                outMode.ArryToData(arry, offset);
                offset += len;
            }

            // Bytes consumed. For example, starting at offset 10 and ending at 310 gives a Length
            // of 300.
            length = offset - begin;
            string atip = null; ;
            foreach (string str in stampEror)
            {
                // Empty entries add nothing, and every other entry ends with a newline.
                atip += string.IsNullOrEmpty(str) ? null : str + "\n";
            }
            return atip;
        }

        /// <summary>
        /// Lists the same sections, under the same Extern and null conditions, that GetBytes
        /// writes.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("ModePara start:{0}\n", start));
            for (int i = 0; i < CountIntMid; i++)
            { sb.Append(string.Format("IntMidPart[{0}] {1}\n", i, IntPutPart[i])); }
            if (!ExternOutPre)
            {
                for (int i = 0; i < CountOutPre; i++)
                { sb.Append(string.Format("OutPrePart[{0}] {1}\n", i, OutPrePart[i])); }
            }
            for (int i = 0; i < CountOutPut; i++)
            { sb.Append(string.Format("OutPutPart[{0}] {1}\n", i, OutPutPart[i])); }
            if (mixer != null) { sb.Append(string.Format("{0}\n", mixer)); }
            if (!ExternCalibration && calibration != null)
            { sb.Append(string.Format("{0}\n", calibration)); }
            if (outMode != null) { sb.Append(string.Format("{0}\n", outMode)); }
            return sb.ToString();
        }
        /// <summary>
        /// Builds the copy through the copy constructor.
        /// </summary>
        public ModePara Clone()
        { return new ModePara(this); }
    }

}
