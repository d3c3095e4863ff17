/*
 * Adds environment-channel slots after the IIR bands that FormPEQIntPut handles. Extra slot n is
 * band point FdArry[n] while n < CountFD; the slot after them is LowCut, when there is one. Extra
 * slot n draws into sumWave.WaveFt[CountFt + n] and has button CountFt + n. The base page calls
 * the overridden hooks with n already offset, so each hook only has to tell a band point from the
 * low cut.
 */
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Environment input EQ of one channel (EnvPara): the IIR bands, then the FIR band points
    /// (FdArry), then the low cut. The band points are turned into the channel's FIR.
    /// </summary>
    public class FormPEQIntEnv : FormPEQIntPut
    {
        protected EnvPara envPara;

        /// <summary>
        /// The fields are set before ParaUpdata, because GetSame and the slot hooks read product
        /// and chan.
        /// </summary>
        public FormPEQIntEnv(ref ProductDspBase prod, int ch)
        {
            product = prod;
            MsgSource = MsgSource.IntEnvPEQ;
            chan = ch;
            ParaUpdata();
            Show();
        }
        protected override void GetSame()
        {
            // The same EnvPara also serves as chanPara and ei, so the inherited IIR, gain and
            // delay code works on the environment channel.
            envPara = modePara.IntEnvPart[chan];
            chanPara = envPara;
            ei = envPara;
            dest = DestGrop.IntEnv;
            chmax = modePara.CountIntEnv;
            delay_max = product.GetDelayMax(dest, 0, chan);
        }
        /// <summary>
        /// Example: five band points and a low cut give six extra slots, numbered 0 to 4 for the
        /// points and 5 for the low cut.
        /// </summary>
        protected override int CountExtra { get { return envPara.CountFD + (envPara.LowCut == null ? 0 : 1); } }
        private FilterBase Extra(int n)
        {
            // Any n at or past CountFD yields LowCut, so callers must keep n below CountExtra.
            return n < envPara.CountFD ? (FilterBase)envPara.FdArry[n] : envPara.LowCut;
        }
        protected override void CalcExtra(int n)
        {
            WaveFltr wf = sumWave.WaveFt[chanPara.CountFt + n];
            if (n < envPara.CountFD)
            {
                wf.CalcGain(envPara.FdArry[n]);
                return;
            }
            // The low cut's coefficients are calculated before its gain curve, which reads them.
            DspAlgorithm.CalcAB(envPara.LowCut, SampleRate);
            wf.CalcHLCGain(envPara.LowCut);
        }
        protected override void ChangeBtnExtra(int n)
        {
            FilterBase f = Extra(n);
            panelFilter.SetBtn(chanPara.CountFt + n, f.GetBtnText(), f.enable == 1);
        }
        protected override void ChangeDelExtra(int n)
        {
            if (n < envPara.CountFD) ChangeDelFirDescribe(envPara.FdArry[n]);
            else ChangeDelHLC(envPara.LowCut);
        }
        protected override void GetLimitExtra(int n)
        {
            Extra(n).GetParaLimit(ftLimit);
        }
        protected override void ResetExtra()
        {
            for (int n = 0; n < CountExtra; n++)
                Extra(n).Reset();
        }
        protected override bool SetEnabExtra(int n, byte v)
        {
            Extra(n).enable = v;
            return true;
        }
        protected override bool SetExtra(int n, PEQOPerator op, float val)
        {
            if (n < envPara.CountFD)
            {
                FirDescribe fd = envPara.FdArry[n];
                // Band points take only gain; frequency and Q changes return false, so the base
                // setter neither redraws nor sends.
                if (op != PEQOPerator.Gain || fd.gain == val) return false;
                fd.gain = val;
                return true;
            }
            FilterHLCBass hlc = envPara.LowCut;
            // An unchanged value returns false, so nothing is redrawn or sent.
            if (op == PEQOPerator.Freq && hlc.f0 != val) { hlc.f0 = val; return true; }
            if (op == PEQOPerator.QSlp && hlc.slope != val) { hlc.slope = val; return true; }
            return false;
        }
        protected override bool MoveExtra(int n, MouseEventArgs e)
        {
            if (n < envPara.CountFD) return Contr_Move_FirDescribe(e, envPara.FdArry[n]);
            return Contr_Move_HLC(e, envPara.LowCut);
        }
        /// <summary>
        /// A band point rebuilds the FIR from all five points and sends it; the low cut is sent as
        /// the filter of its slot.
        /// </summary>
        protected override void SendExtra(int n)
        {
            if (n >= envPara.CountFD)
            {
                product.UpdataFilter(dest, 0, chan, chanPara.CountFt + n);
                return;
            }
            // With no FIR or fewer than five band points nothing is sent, even though the curve
            // has already been redrawn.
            if (envPara.fir == null || envPara.CountFD < 5) return;
            FirAlgorithm.CalcHn(ref envPara.fir.HnDsp, SampleRate, envPara.FdArry);
            product.UpdataFir(dest, 0, chan, 1);
        }
    }
}
