using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Output pre-EQ of one channel (OutPrePara): the IIR bands, then the FIR band points
    /// (FdArry). The FIR is built from the band points together with the morphing values that
    /// the morphing page edits (PEQ_MORP).
    /// </summary>
    public class FormPEQOutPre : FormPEQIntPut
    {
        protected OutPrePara prePara;

        public FormPEQOutPre(ref ProductDspBase prod, int ch)
        {
            product = prod;
            MsgSource = MsgSource.OutPrePEQ;
            chan = ch;
            ParaUpdata();
            Show();
        }
        protected override void GetSame()
        {
            prePara = modePara.OutPrePart[chan];
            chanPara = prePara;
            ei = prePara;
            dest = DestGrop.OutPre;
            chmax = modePara.CountOutPre;
            delay_max = product.GetDelayMax(dest, 0, chan);
        }
        protected override int CountExtra { get { return prePara.CountFD; } }
        protected override void CalcExtra(int n)
        {
            sumWave.WaveFt[chanPara.CountFt + n].CalcGain(prePara.FdArry[n]);
        }
        protected override void ChangeBtnExtra(int n)
        {
            FirDescribeSimp fd = prePara.FdArry[n];
            panelFilter.SetBtn(chanPara.CountFt + n, fd.GetBtnText(), fd.enable == 1);
        }
        protected override void ChangeDelExtra(int n)
        {
            ChangeDelFirDescribe(prePara.FdArry[n]);
        }
        protected override void GetLimitExtra(int n)
        {
            prePara.FdArry[n].GetParaLimit(ftLimit);
        }
        protected override void ResetExtra()
        {
            for (int n = 0; n < prePara.CountFD; n++)
                prePara.FdArry[n].Reset();
        }
        protected override bool SetEnabExtra(int n, byte v)
        {
            prePara.FdArry[n].enable = v;
            return true;
        }
        protected override bool SetExtra(int n, PEQOPerator op, float val)
        {
            FirDescribeSimp fd = prePara.FdArry[n];
            if (op != PEQOPerator.Gain || fd.gain == val) return false;
            fd.gain = val;
            return true;
        }
        protected override bool MoveExtra(int n, MouseEventArgs e)
        {
            return Contr_Move_FirDescribe(e, prePara.FdArry[n]);
        }
        protected override void SendExtra(int n)
        {
            CalcFir();
        }
        /// <summary>
        /// Rebuilds the FIR from the band points, the zoom factor and the latency flag, and sends
        /// it. Needs the four band points and the morphing pair the FIR method reads.
        /// </summary>
        private void CalcFir()
        {
            if (prePara.fir == null || prePara.Factor == null || prePara.CountFD < 4) return;
            FirAlgorithm.CalcHn(prePara.fir, SampleRate, prePara, prePara.gain.latency);
            product.UpdataFir(dest, 0, chan, 1);
        }
        /// <summary>
        /// The morphing page changed the contour or factor of this channel.
        /// </summary>
        protected override void SentEvent_CalcHn()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(SentEvent_CalcHn));
                return;
            }
            CalcFir();
        }
        protected override void SetLatencyPanel()
        {
            SentEvent_CalcHn();
        }
    }
}
