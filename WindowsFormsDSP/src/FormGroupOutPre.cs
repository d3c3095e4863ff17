using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Output pre-EQ of a group (OutPrePara): the IIR bands, then the FIR band points. A band
    /// point rebuilds the template's FIR with the morphing values; the group copies it on.
    /// </summary>
    public class FormGroupOutPre : FormGroupPEQBass
    {
        public FormGroupOutPre(ref GroupBase group)
        {
            this.group = group;
            dest = DestGrop.OutPre;
            MsgSource = MsgSource.OutPrePEQ;
            this.Text = group.Ident;
            ParaUpdata();
            Show();
        }
        private OutPrePara Pre { get { return (OutPrePara)chanPara; } }
        protected override int CountExtra { get { return Pre.CountFD; } }
        protected override FilterBase Extra(int n)
        {
            return Pre.FdArry[n];
        }
        protected override void CalcExtra(int n)
        {
            sumWave.WaveFt[chanPara.CountFt + n].CalcGain(Pre.FdArry[n]);
        }
        protected override void ChangeDelExtra(int n)
        {
            ChangeDelFirDescribe(Pre.FdArry[n]);
        }
        protected override bool SetExtra(int n, PEQOPerator op, float val)
        {
            FirDescribe fd = Pre.FdArry[n];
            if (op != PEQOPerator.Gain || fd.gain == val) return false;
            fd.gain = val;
            return true;
        }
        protected override bool MoveExtra(int n, MouseEventArgs e)
        {
            return Contr_Move_FirDescribe(e, Pre.FdArry[n]);
        }
        protected override void SendExtra(int n)
        {
            base.SendExtra(n);
            SendFir(group, DestGrop.OutPre, SampleRate);
        }
        /// <summary>
        /// Rebuilds the pre-EQ FIR of the group template from its band points and morphing pair
        /// and sends it to the group; the morphing page calls it too.
        /// </summary>
        internal static void SendFir(GroupBase group, DestGrop dest, int sampleRate)
        {
            OutPrePara pre = group.pre;
            if (pre == null || pre.fir == null || pre.Factor == null || pre.CountFD < 4) return;
            FirAlgorithm.CalcHn(pre.fir, sampleRate, pre, pre.gain.latency);
            group.UpdataFir(dest, 0, 0, 1);
        }
    }
}
