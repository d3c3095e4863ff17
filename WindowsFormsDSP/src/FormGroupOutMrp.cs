using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Morphing of a group's output pre-EQ: slot 0 the loudness contour, slot 1 the zoom factor.
    /// A change rebuilds the pre-EQ FIR of the template, which the group copies on.
    /// </summary>
    public class FormGroupOutMrp : FormGroupPEQBass
    {
        public FormGroupOutMrp(ref GroupBase group)
        {
            this.group = group;
            dest = DestGrop.OutPre;
            MsgSource = MsgSource.OutPreMRP;
            this.Text = group.Ident;
            ParaUpdata();
            Show();
        }
        private OutPrePara Pre { get { return (OutPrePara)chanPara; } }
        protected override int CountBands { get { return 0; } }
        protected override int CountExtra { get { return Pre.CountFM; } }
        protected override FilterBase Extra(int n)
        {
            return n == 0 ? (FilterBase)Pre.Contour : Pre.Factor;
        }
        protected override void CalcExtra(int n)
        {
            if (n == 0) sumWave.WaveFt[0].CalcGain(Pre.Contour);
            else sumWave.WaveFt[1].CalcGain(Pre.Factor);
        }
        protected override void ChangeDelExtra(int n)
        {
            if (n == 0) ChangeDelContour(Pre.Contour);
            else ChangeDelFactor(Pre.Factor);
        }
        protected override bool SetExtra(int n, PEQOPerator op, float val)
        {
            if (n == 0)
            {
                FilterLFContour c = Pre.Contour;
                if (op == PEQOPerator.Freq && c.f0 != val) { c.f0 = val; return true; }
                if (op == PEQOPerator.Gain && c.gain != val) { c.gain = val; return true; }
                return false;
            }
            if (op != PEQOPerator.Gain || Pre.Factor.ratio == val) return false;
            Pre.Factor.ratio = val;
            return true;
        }
        protected override void GetLimit()
        {
            base.GetLimit();
            // The factor keeps its range in the sa slot and is shown in the gain panel.
            if (TimeIndex == 1)
            {
                panelGain.SetMaxMin(ftLimit.sa.max, ftLimit.sa.min, ftLimit.sa.step);
                ftLimit.gain.max = ftLimit.sa.max;
                ftLimit.gain.min = ftLimit.sa.min;
            }
        }
        protected override bool MoveExtra(int n, MouseEventArgs e)
        {
            if (n == 0) return Contr_Move_Contour(e, Pre.Contour);
            return Contr_Move_Factor(e, Pre.Factor);
        }
        /// <summary>
        /// The contour and factor follow the band points in the template's filter indexes.
        /// </summary>
        protected override void SendExtra(int n)
        {
            group.UpdataFilter(dest, 0, chan, Pre.CountFt + Pre.CountFD + n);
            FormGroupOutPre.SendFir(group, dest, SampleRate);
        }
    }
}
