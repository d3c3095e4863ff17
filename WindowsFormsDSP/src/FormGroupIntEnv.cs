/*
 * Adds the environment input's extra filters after the IIR bands of FormGroupPEQBass. Extra index
 * n below CountFD is FIR band point FdArry[n], and n equal to CountFD is LowCut, which counts only
 * when present. The overrides route each base hook (curve, detail panel, edit, drag, send) to the
 * matching filter by this split.
 */
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Environment input EQ of a group (EnvPara): the IIR bands, the FIR band points and the low
    /// cut. A band point rebuilds the template's FIR, which the group copies to its devices.
    /// </summary>
    public class FormGroupIntEnv : FormGroupPEQBass
    {
        public FormGroupIntEnv(ref GroupBase group)
        {
            this.group = group;
            dest = DestGrop.IntEnv;
            MsgSource = MsgSource.IntEnvPEQ;
            this.Text = group.Ident;
            ParaUpdata();
            Show();
        }
        private EnvPara Env { get { return (EnvPara)chanPara; } }
        /// <summary>
        /// With CountFD 5 and a LowCut there are 6 extras: n 0–4 are points and n 5 is the low cut.
        /// </summary>
        protected override int CountExtra { get { return Env.CountFD + (Env.LowCut == null ? 0 : 1); } }
        protected override FilterBase Extra(int n)
        {
            return n < Env.CountFD ? (FilterBase)Env.FdArry[n] : Env.LowCut;
        }
        protected override void CalcExtra(int n)
        {
            // Extra curves follow the IIR curves in WaveFt, at index CountFt + n.
            WaveFltr wf = sumWave.WaveFt[chanPara.CountFt + n];
            if (n < Env.CountFD)
            {
                wf.CalcGain(Env.FdArry[n]);
                return;
            }
            DspAlgorithm.CalcAB(Env.LowCut, SampleRate);
            wf.CalcHLCGain(Env.LowCut);
        }
        protected override void ChangeDelExtra(int n)
        {
            if (n < Env.CountFD) ChangeDelFirDescribe(Env.FdArry[n]);
            else ChangeDelHLC(Env.LowCut);
        }
        protected override bool SetExtra(int n, PEQOPerator op, float val)
        {
            if (n < Env.CountFD)
            {
                FirDescribe fd = Env.FdArry[n];
                // Only a band point's gain can be edited; false for any other operation or an
                // unchanged value.
                if (op != PEQOPerator.Gain || fd.gain == val) return false;
                fd.gain = val;
                return true;
            }
            FilterHLCBass hlc = Env.LowCut;
            if (op == PEQOPerator.Freq && hlc.f0 != val) { hlc.f0 = val; return true; }
            if (op == PEQOPerator.QSlp && hlc.slope != val) { hlc.slope = val; return true; }
            return false;
        }
        protected override bool MoveExtra(int n, MouseEventArgs e)
        {
            if (n < Env.CountFD) return Contr_Move_FirDescribe(e, Env.FdArry[n]);
            return Contr_Move_HLC(e, Env.LowCut);
        }
        protected override void SendExtra(int n)
        {
            base.SendExtra(n);
            // The FIR is rebuilt only after a band point change, when fir exists and there are at
            // least five points.
            if (n >= Env.CountFD || Env.fir == null || Env.CountFD < 5) return;
            FirAlgorithm.CalcHn(ref Env.fir.HnDsp, SampleRate, Env.FdArry);
            group.UpdataFir(dest, 0, chan, 1);
        }
    }
}
